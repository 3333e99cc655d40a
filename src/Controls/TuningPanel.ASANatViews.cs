/*
 * Fills two SuperGrid tables with Cisco ASA NAT rules, one for static NAT entries and one for
 * twice NAT entries. Each method clears its grid's primary panel first, so every call replaces the
 * previous rows. It then turns each entry's fields into display strings, using "-" where a value
 * is absent, and adds one GridRow per entry. The order of values in each GridRow must match the
 * grid's column order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using DalneTec.Model;

using DalneTec.Model.Tuning;
using DalneTec.View;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Data;

using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;

namespace DalneTec.Controls
{
    public partial class TuningPanel : UserControl, ITuningView
    {
        public void UpdateViewASAStaticNat(List<CiscoASAStaticNat> nList)
        {
            GridPanel panel = this.sgCiscoASAStaticNat.PrimaryGrid;
            // Clearing comes before the null check, so a null or empty list leaves the grid empty
            // instead of showing stale rows.
            panel.Rows.Clear();

            if (nList != null && nList.Count() > 0)
            {
                string mapped, mapprotocol, mappedport, realport;
                foreach (var item in nList)
                {
                    // Joins the first two elements of Comment with a space for the last cell, so
                    // each entry needs at least two of them.
                    mapped = item.Comment[0] + " " + item.Comment[1];
                    mapprotocol = mappedport = realport = "";

                    // With no protocol, all three protocol and port cells read "-", even if the
                    // port fields hold values.
                    if (string.IsNullOrEmpty(item.Protocol))
                    {
                        mapprotocol = "-";
                        realport = "-";
                        mappedport = "-";
                    }
                    else
                    {
                        mapprotocol = item.Protocol;
                        realport = item.RealPort;
                        mappedport = item.MappedPort;
                    }

                    panel.Rows.Add(new GridRow(item.nIndex, item.RealIF, item.MappedIF,
                        item.RealAddr, item.MappedAddr, mapprotocol, realport, mappedport, mapped));
                }
            }
        }

        public void UpdateViewASATwiceNat(List<CiscoASATwiceNat> nList)
        {
            GridPanel panel = this.sgCiscoASATwiceNat.PrimaryGrid;
            panel.Rows.Clear();

            if (nList != null && nList.Count() > 0)
            {
                string srcaddr, dstreal, dstmapaddr, dstmapport, dstrealport;
                foreach (var item in nList)
                {
                    srcaddr = "";
                    // Equals is called on SrcMappedType itself, so a null type throws here. A
                    // value other than the three listed leaves the cell empty. For example, "both"
                    // with SrcMappedAddr "pool1" shows "pool1 plus interface".
                    if (item.SrcMappedType.Equals("interface"))
                    {
                        srcaddr = "interface";
                    }
                    else if (item.SrcMappedType.Equals("ippool"))
                    {
                        srcaddr = item.SrcMappedAddr;
                    }
                    else if (item.SrcMappedType.Equals("both"))
                    {
                        srcaddr = item.SrcMappedAddr + " plus interface";
                    }

                    dstmapaddr = "";
                    // Unlike the source type, a null or empty destination type is handled and
                    // shows "-". An unknown non-empty type leaves the cell empty.
                    if (string.IsNullOrEmpty(item.DstMappedType))
                    {
                        dstmapaddr = "-";
                    }
                    else if (item.DstMappedType.Equals("interface"))
                    {
                        dstmapaddr = "interface";
                    }
                    else if (item.DstMappedType.Equals("ippool"))
                    {
                        dstmapaddr = item.DstMappedAddr;
                    }

                    // This and the two port cells below show "-" when the field is null or empty,
                    // and the field's value otherwise.
                    dstreal = "";
                    if (string.IsNullOrEmpty(item.DstRealAddr))
                    {
                        dstreal = "-";
                    }
                    else
                    {
                        dstreal = item.DstRealAddr;
                    }

                    dstmapport = "";
                    if (string.IsNullOrEmpty(item.DstMappedServ))
                    {
                        dstmapport = "-";
                    }
                    else
                    {
                        dstmapport = item.DstMappedServ;
                    }

                    dstrealport = "";
                    if (string.IsNullOrEmpty(item.DstRealServ))
                    {
                        dstrealport = "-";
                    }
                    else
                    {
                        dstrealport = item.DstRealServ;
                    }

                    // Eleven cells in column order. Comment is passed as it is, unlike the static
                    // NAT grid, which joins two elements.
                    panel.Rows.Add(new GridRow(item.nIndex, item.RealIF, item.MappedIF,
                        item.SrcNatType, item.SrcRealAddr, srcaddr, dstmapaddr, dstreal, dstmapport, dstrealport, item.Comment));
                }
            }
        }
    }
}
