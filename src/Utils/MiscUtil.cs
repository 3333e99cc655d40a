/*
 * General helpers: URI pattern matching, vendor display and virtual-system names, character
 * removal, list joining and splitting, and merging dictionaries without overwriting. The string
 * helpers treat null or empty input as a case with its own return value, noted on each method.
 */
using DalneTec.Model;
using DalneTec.View;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DalneTec.Utils
{
    public static class MiscUtil
    {
        /// <summary>
        /// Accepts an optional scheme, a host of dot-separated labels, an optional port and an optional
        /// path, anchored at both ends.
        /// </summary>
        public static string Uri_Regex_string = @"^([\w-]+://)?([\w-]+\.)*[\w-]+(:\d+)?(/[\w- ./?%&=]*)?$";
        /// <summary>
        /// Regex.IsMatch throws on a null value.
        /// </summary>
        public static bool IsUri(string val)
        {
            return Regex.IsMatch(val, Uri_Regex_string);
        }
        /// <summary>
        /// Display name for a vendor; every Vendors member is listed, and any other value gives
        /// null, which callers must handle.
        /// </summary>
        public static string GetVendorStr(Vendors vd)
        {
            switch (vd)
            {
                case Vendors.Cisco:
                    return "Cisco";
                case Vendors.Juniper:
                    return "Juniper";
                case Vendors.Checkpoint:
                    return "Check Point";
                case Vendors.Sonicwall:
                    return "SonicWall";
                case Vendors.Snort:
                    return "Snort";
                case Vendors.Lucent:
                    return "Lucent";
                case Vendors.PAN:
                    return "PaloAlto";
                case Vendors.Garleto:
                    return "Garleto";
                case Vendors.McAfee:
                    return "McAfee";
                case Vendors.TippingPoint:
                    return "TippingPoint";
                default: break;
            }
            return null;
        }
        /// <summary>
        /// Vendors not listed below fall through to "VDOM".
        /// </summary>
        public static string GetVendorVFName(Vendors v,VendorModels m)
        {
            switch (v)
            {
                case Vendors.Checkpoint:
                    return "";
                case Vendors.Cisco:
                    return "Virtual Context";
                case Vendors.Garleto:
                    return "VDOM";
                case Vendors.Juniper:
                    // Only the JunOS model gives "LSYS"; every other Juniper model gives "VSYS".
                    if (m == VendorModels.JunOS)
                    {
                        return "LSYS";
                    }
                    else
                    {
                        return "VSYS";
                    }
                // Checkpoint, Lucent and Snort give an empty string instead of a name.
                case Vendors.Lucent:
                    return "";
                case Vendors.PAN:
                    return "VSYS";
                case Vendors.Snort:
                    return "";
                case Vendors.Sonicwall:
                    return "VSYS";
                default:
                    break;
            }
            return "VDOM";
        }
        /// <summary>
        /// Null or empty input is returned as is; otherwise every occurrence of ch is dropped.
        /// </summary>
        public static string RemoveCharFromStr(string input, char ch)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }
            StringBuilder sb = new StringBuilder();
            foreach (char s in input)
            {
                if (!s.Equals(ch))
                {
                    sb.Append(s);
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Items after the first are indented by spaceCount spaces and each ends with ";\n"; the
        /// final two characters are cut, so ["a","b"] with 2 gives "a;\n  b".
        /// </summary>
        public static string StringListCatSummaryFormat(List<string> list, int spaceCount)
        {
            if (list == null || list.Count == 0)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(new string(' ', spaceCount));
                }
                sb.Append(list[i]);
                sb.Append(";\n");
            }
            string SourceStr = sb.ToString();
            return SourceStr.Remove(SourceStr.Length - 2, 2);
        }
        /// <summary>
        /// Appends the separator after every item and then cuts the last one off, so ["a","b"]
        /// gives "a; b".
        /// </summary>
        public static string StringListCat(List<string> list, string separation = "; ")
        {
            if (list == null)
            {
                return "";
            }
            if (list.Count == 0)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < list.Count; i++)
            {
                sb.Append(list[i]);
                sb.Append(separation);
            }
            string strCat = sb.ToString();
            return strCat.Remove(strCat.Length - separation.Length, separation.Length);
        }
        /// <summary>
        /// Null is returned for empty input or separator; empty entries are dropped, so "a;;b" on
        /// ";" gives ["a","b"].
        /// </summary>
        public static List<string> ConvertToList(string orig, string separator)
        {
            if (string.IsNullOrEmpty(orig) || string.IsNullOrEmpty(separator))
            {
                return null;
            }
            string[] tmpA = orig.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries);
            if (tmpA != null)
            {
                return new List<string>(tmpA);
            }
            return null;
        }
        /// <summary>
        /// Adds only keys the target lacks, so existing target values are never overwritten.
        /// </summary>
        public static void DictionaryAddRange<T>(Dictionary<string, T> TargetDic, Dictionary<string, T> SourceDic)
        {
            if (TargetDic == null)
            {
                TargetDic = new Dictionary<string, T>();
            }
            if (SourceDic == null || SourceDic.Count == 0)
            {
                return;
            }
            foreach (var val in SourceDic)
            {
                if (!TargetDic.ContainsKey(val.Key))
                {
                    TargetDic.Add(val.Key, val.Value);
                }
            }
        }
    }
}
