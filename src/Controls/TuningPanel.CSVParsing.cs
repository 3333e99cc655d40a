/*
 * Turns one CSV policy line into a PolicyOrg plus its Vdom and Package names.
 * GetCommaSeparatedFields first splits the line on commas, rejoining fields wrapped in triple
 * quotes that contain commas. ParsePolicyFromCSVLine then reads those fields by fixed position. It
 * cleans single values with ParseCSVCellToString and list values with ParseCSVCellToStringList,
 * and throws an exception for malformed records.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;

using DalneTec.Model;
using DalneTec.Model.Tuning;
using DalneTec.Utils;

namespace DalneTec.Controls
{
    public partial class TuningPanel : UserControl, View.ITuningView
    {
        /// <summary>
        /// Trims the cell before handing it to TuningUtil.RemoveQuota; used for single-valued
        /// fields such as name, schedule and NAT type.
        /// </summary>
        string ParseCSVCellToString(string cell)
        {
            return TuningUtil.RemoveQuota(cell.Trim());
        }

        /// <summary>
        /// Turns a list cell into its items; e.g. """x y"" ""z""" loses its outer quotes, is split
        /// on quotes into pieces including "x y", " " and "z", and the blank pieces are dropped,
        /// giving ["x y", "z"].
        /// </summary>
        List<string> ParseCSVCellToStringList(string cell)
        {
            string trimmedCell = cell.Trim();
            if (trimmedCell.Length >= 2 && trimmedCell.First() == '"' && trimmedCell.Last() == '"') //such as "\"any\""
            {
                // Only one pair of outer quotes is stripped, so a cell holding just two quotes
                // becomes empty and yields an empty list below.
                trimmedCell = trimmedCell.Remove(0, 1);
                trimmedCell = trimmedCell.Remove(trimmedCell.Length - 1);
            }
            if (trimmedCell.Length == 0)
            {
                return new List<string>();
            }

            List<string> ret = new List<string>();

            string[] objects;
            // Any remaining quote means items are quoted and may hold spaces, so quotes become the
            // separator and the whitespace between items turns into pieces the loop skips.
            if (trimmedCell.IndexOf('"') >= 0)
            {
                objects = trimmedCell.Split('"');
            }
            else
            {
                // Unquoted items are space-separated; consecutive spaces give empty pieces, which
                // are skipped as well.
                objects = trimmedCell.Split(' ');
            }

            foreach (string e in objects)
            {
                if (string.IsNullOrWhiteSpace(e)) //this case is when user add a space at the beginning of the item string
                {
                    continue;
                }

                ret.Add(e);
            }

            return ret;
        }

        /// <summary>
        /// Splits on every comma, then glues back pieces that belong to a field opened by three
        /// quote characters until a piece ends with three quotes; e.g. a,"""x,y""",b gives a,
        /// """x,y""" and b, with the quotes kept for later cell parsing.
        /// </summary>
        List<string> GetCommaSeparatedFields(string Line)
        {
            List<string> listField = new List<string>();
            string[] arrString = Line.Split(',');
            string strAggregatedByComma = "";
            bool bAggregating = false;
            foreach (string strOne in arrString)
            {
                if (!bAggregating)
                {
                    if (strOne.Length >= 3 && strOne.Substring(0, 3) == @"""""""") // 6 double quotes 
                    {
                        // Requiring length 6 keeps the opening and closing triple quotes from
                        // overlapping; such a piece had no comma inside and is kept whole.
                        if (strOne.Length >= 6 && strOne.Substring(strOne.Length - 3, 3) == @"""""""")
                        {
                            listField.Add(strOne);
                        }
                        else
                        {
                            bAggregating = true;
                            strAggregatedByComma = strOne;
                        }
                    }
                    else
                    {
                        listField.Add(strOne);
                    }
                }
                else
                {
                    // Puts back the comma that Split removed.
                    strAggregatedByComma = strAggregatedByComma + ',' + strOne;
                    if (strOne.Length >= 3 && strOne.Substring(strOne.Length - 3, 3) == @"""""""")
                    {
                        bAggregating = false;
                        listField.Add(strAggregatedByComma);
                    }
                }
            }
            // A field still being aggregated when the line ends is not added, which lowers the
            // field count.
            return listField;
        }

        /// <summary>
        /// Reads fields by fixed position: 28 are required and 28 to 32 are optional trailing ones.
        /// Policy stays null only for an unknown location; other bad input throws.
        /// </summary>
        void ParsePolicyFromCSVLine(string Line, out string Vdom, out string Package, out PolicyOrg policy)
        {
            Vdom = "";
            Package = "";
            policy = null;

            List<string> listFields = GetCommaSeparatedFields(Line);
            if (listFields.Count < 28)
            {
                throw new Exception("Incorrect file format: incomplete record.");
            }

            // Vdom and Package are taken raw, without trimming or quote removal.
            Vdom = listFields[0];
            Package = listFields[1];
            switch (listFields[2])
            {
                case "Middle":
                    policy = new PolicyOrg(0, GlobalLocationType.Middle);
                    break;
                case "Header":
                    policy = new PolicyOrg(0, GlobalLocationType.Header);
                    break;
                case "Footer":
                    policy = new PolicyOrg(0, GlobalLocationType.Footer);
                    break;
                // An unknown location returns without error after Vdom and Package are set, so
                // callers must check policy for null.
                default:
                    return;
            }
            policy.strName = ParseCSVCellToString(listFields[3]);
            policy.strOrigName = ParseCSVCellToString(listFields[4]);
            policy.strOriginal = ParseCSVCellToString(listFields[5]);
            if (policy.strOriginal != "firewall rule" && policy.strOriginal != "nat rule" && policy.strOriginal != "vpn rule")
            {
                throw new Exception("Incorrect file format: " + policy.strOriginal);
            }
            policy.listSrcIntf = ParseCSVCellToStringList(listFields[6]);
            policy.listDstIntf = ParseCSVCellToStringList(listFields[7]);
            policy.listSrcAddr = ParseCSVCellToStringList(listFields[8]);
            // Flags compare the raw cell to "enable" exactly, so padded or quoted text reads as
            // false.
            policy.bSrcNegate = listFields[9] == "enable";
            policy.listDstAddr = ParseCSVCellToStringList(listFields[10]);
            policy.bDstNegate = listFields[11] == "enable";
            policy.listService = ParseCSVCellToStringList(listFields[12]);
            policy.bServiceNegate = listFields[13] == "enable";
            policy.strSchedule = ParseCSVCellToString(listFields[14]);
            policy.listUser = ParseCSVCellToStringList(listFields[15]);
            policy.strLogTraffic = listFields[16];
            policy.strLogTrafficStart = listFields[17];
            policy.strStatus = listFields[18];
            policy.strAction = listFields[19];
            policy.bFixedPort = listFields[20] == "enable";
            string strNAT = ParseCSVCellToString(listFields[21]);
            int nNATType;
            // Only text that int.TryParse rejects throws here; the parsed value is stored as is.
            if (!int.TryParse(strNAT, out nNATType))
            {
                throw new Exception("Incorrect file format: NAT Type should be 0~5");
            }
            policy.nNATType = nNATType;
            // An empty pool or tunnel cell leaves that list at whatever PolicyOrg assigns.
            if (!string.IsNullOrEmpty(listFields[22]))
            {
                policy.listPoolName = ParseCSVCellToStringList(listFields[22]);
            }
            policy.bVPNEnable = listFields[23] == "enable";
            if (!string.IsNullOrEmpty(listFields[24]))
            {
                policy.listVPNTunnel = ParseCSVCellToStringList(listFields[24]);
            }
            policy.strVPNGroup = ParseCSVCellToString(listFields[25]);
            bool bNatOutbound;
            bool bNatInbound;
            bNatOutbound = listFields[26] == "enable";
            bNatInbound = listFields[27] == "enable";
            // Both NAT directions enabled are stored as a pair policy with the two direction flags
            // cleared; otherwise each flag is copied.
            if (bNatOutbound && bNatInbound != false)
            {
                policy.bPairPolicy = true;
                policy.bNATOutbound = false;
                policy.bNATInbound = false;
            }
            else
            {
                policy.bPairPolicy = false;
                policy.bNATOutbound = bNatOutbound;
                policy.bNATInbound = bNatInbound;
            }
            // The count checks let shorter rows omit the trailing NAT IP, mask, label, comment and
            // implied-object columns.
            if (listFields.Count > 28 && !string.IsNullOrEmpty(listFields[28]))
            {
                policy.strNatIP = ParseCSVCellToString(listFields[28]);
            }
            if (listFields.Count > 29 && !string.IsNullOrEmpty(listFields[29]))
            {
                policy.strNatIPMask = ParseCSVCellToString(listFields[29]);
            }
            if (listFields.Count > 30 && !string.IsNullOrEmpty(listFields[30]))
            {
                policy.strLabel = ParseCSVCellToString(listFields[30]);
            }
            if (listFields.Count > 31 && !string.IsNullOrEmpty(listFields[31]))
            {
                policy.strComment = ParseCSVCellToString(listFields[31]);
            }
            if (listFields.Count > 32 && !string.IsNullOrEmpty(listFields[32]))
            {
                policy.listImpliedObject = ParseCSVCellToStringList(listFields[32]);
            }
        }

        /// <summary>
        /// Disposes the components container only when called with disposing true, then lets
        /// UserControl release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
