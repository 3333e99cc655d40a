/*
 * Compares and combines address, port and protocol ranges written as text. Addresses are dotted
 * quads that IP2Int turns into 32-bit unsigned integers and Int2IP turns back, so every range test
 * is an integer comparison on closed intervals written "start-end". The single-pair helpers
 * (CheckRangeOverlap, GetRangeOverlap, MergeRangeOverlap) sit under list helpers that pair every
 * entry of one list with every entry of another. The service helpers apply the same range logic
 * field by field to ServiceValueRange records, chosen by protocol type. The rest compares string
 * lists and checks whether the current domain reported by ConverterManager allows an edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Model;

using Newtonsoft.Json;
using System.Windows.Forms;
using DalneTec.Model.Tuning;


namespace DalneTec.Utils
{
    /// <summary>
    /// Every member is static and keeps no state between calls, so the helpers can be called in any
    /// order. Failures inside the range helpers are written to
    /// ConverterManager.Instance.CurrentLogger instead of being thrown.
    /// </summary>
    public class TuningUtil
    {
        /// <summary>
        /// A null list gives an empty result rather than an exception.
        /// </summary>
        public static List<string> GetAllPhyInterfaces(List<FInterface> Interfaces)
        {
            List<string> rst = new List<string>();
            if (Interfaces != null)
            {
                foreach (FInterface item in Interfaces)
                {
                    // The match is exact and case-sensitive, so "Physical" is not collected; the
                    // result holds MappedName, not the interface object.
                    if (item.IType == "physical")
                    {
                        rst.Add(item.MappedName);
                    }
                }
            }

            return rst;
        }

        public static uint GetIPNetworkPart(string strIP, string strNetmask)
        {
            uint ipCode = IP2Int(strIP);
            uint maskCode = IP2Int(strNetmask);

            return ipCode & maskCode;
        }

        public static uint GetIPHostPart(string strIP, string strNetmask)
        {
            uint ipCode     = IP2Int(strIP);
            uint maskCode   = IP2Int(strNetmask);

            return ipCode & (~maskCode);
        }

        public static uint CountIPRange(string strRange)
        {
            uint nCount = 0;
            string[] ipRange = strRange.Split('-');
            if (ipRange.Length == 2)
            {
                if(   IsIPAddress(ipRange[0]) 
                    &&IsIPAddress(ipRange[1]))
                {
                    uint uStart = IP2Int(ipRange[0]);
                    uint uEnd   = IP2Int(ipRange[1]);
                    // The +1 counts both ends, so a range whose two ends are the same address has
                    // a count of 1.
                    nCount      = uEnd - uStart + 1;
                }
                
            }

            return nCount;
        }

        /// <summary>
        /// Turns an address and netmask into the inclusive "first-last" range of the subnet,
        /// written in dotted form.
        /// </summary>
        public static string GetIPRange(string strIP, string strNetmask)
        {
            string rst      = "0.0.0.0-0.0.0.0";
            // Both parts empty is treated as the whole address space.
            if(strIP.Length == 0 && strNetmask.Length == 0)
            {
                rst = "0.0.0.0-255.255.255.255";
                return rst;
            }

            if (strIP.Length == 0 || strNetmask.Length == 0)
            {
                rst = "255.255.255.255-255.255.255.255";
                return rst;
            }

            uint ipCode     = IP2Int(strIP);
            uint maskCode   = IP2Int(strNetmask);

            // A /32 mask returns the input text unchanged at both ends, without reformatting it
            // through Int2IP.
            if (maskCode == uint.MaxValue)
            {
                rst = string.Format("{0}-{1}", strIP, strIP);
            }
            else
            {
                uint uLast  = (ipCode & maskCode) + ~maskCode;
                ipCode      = ipCode & maskCode;

                string strStartIP   = Int2IP(ipCode);
                string strLastIP    = Int2IP(uLast);

                rst = string.Format("{0}-{1}", strStartIP, strLastIP);
            }

            return rst;
        }

        /// <summary>
        /// Checks that a string is a dotted quad with each part from 0 to 255.
        /// </summary>
        public static bool IsIPAddress(string ipStr)
        {
            // Only digits and dots may appear, so spaces, signs and letters fail here before any
            // number is parsed.
            foreach (char c in ipStr)
            {
                if (c != '.' && (c < '0' || c > '9')) return false;
            }
            
            string[] ipLen = ipStr.Split('.');
            // Needs exactly four parts and none empty, so "1..2.3", "1.2.3" and the empty string
            // all return false.
            if (ipLen.Length == 4 && !ipLen.Any(string.IsNullOrEmpty))
            {
                int ipByte1 = System.Convert.ToInt32(ipLen[0]);
                int ipByte2 = System.Convert.ToInt32(ipLen[1]);
                int ipByte3 = System.Convert.ToInt32(ipLen[2]);
                int ipByte4 = System.Convert.ToInt32(ipLen[3]);

                if (   ipByte1 >= 0 && ipByte1 <= 255
                    && ipByte2 >= 0 && ipByte2 <= 255
                    && ipByte3 >= 0 && ipByte3 <= 255
                    && ipByte4 >= 0 && ipByte4 <= 255
                    )
                {
                    return true;
                } 
            }
            
            return false;
        }

        public static bool IsSubnet(string subnetStr)
        {
            string[] strSubnet = subnetStr.Split('/');
            if (strSubnet.Length == 2 && IsIPAddress(strSubnet[0]))
            {
                // A dotted mask is not checked for contiguous one bits here; MaskToLen only counts
                // the leading ones.
                if (IsIPAddress(strSubnet[1]))
                {
                    return true;
                }
                else
                {
                    int maskLen;
                    if (int.TryParse(strSubnet[1], out maskLen) && maskLen >= 0 && maskLen <= 32)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static uint IP2Int(string ipStr)
        {
            uint ipCode = 0;

            string[] ipLen = ipStr.Split('.');
            if (ipLen.Length == 4)
            {
                // Each step clears one byte lane and ORs the shifted octet into it, working from
                // the last octet up to the first.
                ipCode = 0xFF & uint.Parse(ipLen[3]);
                ipCode = (ipCode & (~((uint)0xFF << 8))) | (uint.Parse(ipLen[2]) << 8);
                ipCode = (ipCode & (~((uint)0xFF << 16))) | (uint.Parse(ipLen[1]) << 16);
                ipCode = (ipCode & (~((uint)0xFF << 24))) | (uint.Parse(ipLen[0]) << 24);
            }

            return ipCode;
        }

        public static string Int2IP(uint ipCode)
        {
            string ipStr;

            byte b1 = (byte)((ipCode & ((uint)0xFF << 24)) >> 24);
            byte b2 = (byte)((ipCode & ((uint)0xFF << 16)) >> 16);
            byte b3 = (byte)((ipCode & ((uint)0xFF << 8)) >> 8);
            byte b4 = (byte)(ipCode & (uint)0xFF);

            ipStr = string.Format("{0}.{1}.{2}.{3}", b1, b2, b3, b4);

            return ipStr;
        }


        public static int MaskToLen(string strNetMask)
        {
            int nMaskLen = 0;

            uint uMask = IP2Int(strNetMask);

            while ((uMask & 0x80000000) == 0x80000000)
            {
                nMaskLen++;
                uMask = uMask << 1;
            }

            return nMaskLen;
        }

        /// <summary>
        /// Builds a dotted mask from a prefix length, e.g. 24 gives 0xFFFFFFFF - 0xFF, which is
        /// 255.255.255.0. Lengths outside 1 to 32, including 0, give 0.0.0.0.
        /// </summary>
        public static String LenToMask(int nMaskLen)
        {
            uint uMask = 0;

            if (nMaskLen > 0 && nMaskLen <= 32)
            {
                // The shift stays within range because nMaskLen is at least 1, so the shift is at
                // most 31; for 32 it is 1u << 0, which leaves the full mask 255.255.255.255.
                uMask = 0xFFFFFFFF - ((1u << (32 - nMaskLen)) - 1u);
            }
             

            return Int2IP(uMask);
        }

        /// <summary>
        /// Returns 3 only when nPolicyFlag is 3 and both names resolve through
        /// intfALL.ZC.GetValueByName; every other case, including an unmatched flag, returns 2.
        /// </summary>
        public static int GetVenderType(InterfaceALL intfALL, int nPolicyFlag, string strPolicyFrom, string strPolicyTo)
        {
            if (nPolicyFlag == 0)
            {
                // The "any" test only runs for flag 0, and it gives the same 2 as the fallthrough
                // at the end.
                if (strPolicyFrom.Equals("any", StringComparison.CurrentCultureIgnoreCase) 
                    && strPolicyTo.Equals("any", StringComparison.CurrentCultureIgnoreCase))
                {
                    return 2;
                }
            }
            else if (nPolicyFlag == 3)
            {
                Zone zoneFrom = intfALL.ZC.GetValueByName(strPolicyFrom);
                Zone zoneTo = intfALL.ZC.GetValueByName(strPolicyTo);

                if (zoneFrom != null && zoneTo!=null)
                {
                    return 3;
                }
            }

            return 2;
        }

        /// <summary>
        /// Widens each address range to the whole subnet of strMask when both of its ends fall in
        /// the same subnet; other ranges are copied unchanged.
        /// </summary>
        public static List<string> ApplyMaskToRangeList(List<string> listRange, string strMask)
        {
            List<string> listRst=new List<string>();

            foreach (string strRange in listRange)
            {
                // Empty entries and entries that are not exactly two parts joined by one dash are
                // dropped from the result.
                if (string.IsNullOrEmpty(strRange))
                {
                    continue;
                }

                string[] strTemp = strRange.Split('-');
                if (strTemp.Length == 2)
                {
	                uint start = 0;
	                uint end = 0;
	          
	                start = IP2Int(strTemp[0]);
	                end = IP2Int(strTemp[1]);
	          
	                uint uMask = IP2Int(strMask);
	                if ((start & uMask) == (end & uMask))
	                {
	                    string strNewRange = TuningUtil.GetIPRange(strTemp[0], strMask);
	                    listRst.Add(strNewRange);
	                }
	                else
	                {
	                    listRst.Add(strRange);
	                }
                }
            }

            return listRst;
        }


        /// <summary>
        /// Returns 1 when two closed ranges share at least one value and 0 otherwise. bIP chooses
        /// dotted-address parsing or plain unsigned numbers such as ports.
        /// </summary>
        public static int CheckRangeOverlap(string strRange1, string strRange2, bool bIP)
        {
            try
            {
                string[] strTemp;
                uint startRange1 = 0;
                uint endRange1 = 0;
                uint startRange2 = 0;
                uint endRange2 = 0;
                if (bIP)
                {
                    strTemp = strRange1.Split('-');
                    // A range that does not split into exactly two parts keeps both ends at 0, so
                    // it acts as the single value 0.
                    if (strTemp.Length == 2)
                    {
                        startRange1 = IP2Int(strTemp[0]);
                        endRange1 = IP2Int(strTemp[1]);
                    }

                    strTemp = strRange2.Split('-');
                    if (strTemp.Length == 2)
                    {
                        startRange2 = IP2Int(strTemp[0]);
                        endRange2 = IP2Int(strTemp[1]);
                    }
                }
                else
                {
                    strTemp = strRange1.Split('-');
                    if (strTemp.Length == 2)
                    {
                        startRange1 = Convert.ToUInt32(strTemp[0]);
                        endRange1 = Convert.ToUInt32(strTemp[1]);
                    }

                    strTemp = strRange2.Split('-');
                    if (strTemp.Length == 2)
                    {
                        startRange2 = Convert.ToUInt32(strTemp[0]);
                        endRange2 = Convert.ToUInt32(strTemp[1]);
                    }
                }

                // The ranges are closed, so "10-20" and "20-30" overlap because 20 < 20 is false;
                // only a gap between them returns 0.
                if (endRange1 < startRange2)
                {
                    return 0;
                }
                if (endRange2 < startRange1)
                {
                    return 0;
                }

                return 1;
            }
            catch(Exception ex)
            {
                // A parse failure, such as a non-numeric bound in number mode, is logged and
                // reported as no overlap.
                ConverterManager.Instance.CurrentLogger.Error(
                    "Exception occure when CheckRangeOverlap:" + strRange1+"__"+strRange2+"__"+bIP+"\r\ndeal as no overlap\r\n" + ex.Message);
            }

            return 0;
        }

        /// <summary>
        /// Stops at the first overlapping pair and returns 1; with either list empty the loops
        /// never run and the result is 0.
        /// </summary>
        public static int CheckListRangeOverlap(List<string> listOne, List<string> listTwo, bool bIP)
        {
            int nRst = 0;

            for (int i = 0; i < listOne.Count; i++)
            {
                for (int j = 0; j < listTwo.Count; j++)
                {
                    nRst = CheckRangeOverlap(listOne[i], listTwo[j], bIP);
                    if (nRst > 0)
                    {
                        return nRst;
                    }
                }
            }


            return nRst;
        }

        /// <summary>
        /// Returns 1 as soon as some pair of entries has the same protocol type and overlaps in
        /// every range field of that type; pairs of different types are skipped.
        /// </summary>
        public static int CheckListServiceOverlap(List<ServiceValueRange> listOne, List<ServiceValueRange> listTwo)
        {
            int nRst = 0;

            for (int i = 0; i < listOne.Count; i++)
            {
                for (int j = 0; j < listTwo.Count; j++)
                {
                    // Type names match case-insensitively here. For tcp and udp, both the
                    // source-port and the destination-port ranges must overlap.
                    if (   (listOne[i].strType.Equals("tcp", StringComparison.CurrentCultureIgnoreCase) && listTwo[j].strType.Equals("tcp", StringComparison.CurrentCultureIgnoreCase))
                        || (listOne[i].strType.Equals("udp", StringComparison.CurrentCultureIgnoreCase) && listTwo[j].strType.Equals("udp", StringComparison.CurrentCultureIgnoreCase)))
                    {
                        nRst = CheckRangeOverlap(listOne[i].strSrcPortRange, listTwo[j].strSrcPortRange, false);
                        if (nRst > 0)
                        {
                            nRst = CheckRangeOverlap(listOne[i].strDstPortRange, listTwo[j].strDstPortRange, false);
                            if (nRst > 0)
                            {
                                return nRst;
                            }
                        }

                    }
                    else if ((listOne[i].strType.Equals("icmp", StringComparison.CurrentCultureIgnoreCase) && listTwo[j].strType.Equals("icmp", StringComparison.CurrentCultureIgnoreCase)))
                    {
                        // For icmp, both the type range and the code range must overlap.
                        nRst = CheckRangeOverlap(listOne[i].strICMPTypeRange, listTwo[j].strICMPTypeRange, false);
                        if (nRst > 0)
                        {
                            nRst = CheckRangeOverlap(listOne[i].strICMPCodeRange, listTwo[j].strICMPCodeRange, false);
                            if (nRst > 0)
                            {
                                return nRst;
                            }
                        }
                    }
                    else if ((listOne[i].strType.Equals("ip", StringComparison.CurrentCultureIgnoreCase) && listTwo[j].strType.Equals("ip", StringComparison.CurrentCultureIgnoreCase)))
                    {
                        // Any other type name only counts when both are "ip", and then only the
                        // protocol-number range is compared.
                        nRst = CheckRangeOverlap(listOne[i].strProtoRange, listTwo[j].strProtoRange, false);
                        if (nRst > 0)
                        {
                            return nRst;
                        }
                    }
                }
            }


            return nRst;
        }

        /// <summary>
        /// Returns the intersection of two closed ranges as "start-end", or "" when they do not
        /// meet. The bounds are copied from the input text, so addresses keep the spelling they
        /// were given.
        /// </summary>
        public static string GetRangeOverlap(string strRange1, string strRange2, bool bIP)
        {
            string strRst = "";
            try
            {
                string[] strTemp1;
                string[] strTemp2;
                uint startRange1 = 0;
                uint endRange1 = 0;
                uint startRange2 = 0;
                uint endRange2 = 0;

                if (bIP)
                {
                    strTemp1 = strRange1.Split('-');
                    if (strTemp1.Length == 2)
                    {
                        startRange1 = IP2Int(strTemp1[0]);
                        endRange1 = IP2Int(strTemp1[1]);
                    }

                    strTemp2 = strRange2.Split('-');
                    if (strTemp2.Length == 2)
                    {
                        startRange2 = IP2Int(strTemp2[0]);
                        endRange2 = IP2Int(strTemp2[1]);
                    }
                }
                else
                {
                    strTemp1 = strRange1.Split('-');
                    if (strTemp1.Length == 2)
                    {
                        startRange1 = Convert.ToUInt32(strTemp1[0]);
                        endRange1 = Convert.ToUInt32(strTemp1[1]);
                    }

                    strTemp2 = strRange2.Split('-');
                    if (strTemp2.Length == 2)
                    {
                        startRange2 = Convert.ToUInt32(strTemp2[0]);
                        endRange2 = Convert.ToUInt32(strTemp2[1]);
                    }
                }

                /*
                前小后大，前包容后
                前小后大，后包容前
                后小前大，前包容后
                后小前大，后包容前
                */

                if (startRange2 >= startRange1)
                {
                    if (startRange2 <= endRange1)
                    {
                        if (endRange1 <= endRange2)
                        {
                            strRst = strTemp2[0] + "-" + strTemp1[1];
                        }
                        else
                        {
                            strRst = strTemp2[0] + "-" + strTemp2[1];
                        }
                    }
                }
                else
                {
                    // This is the mirrored case: range 1 starts later, so the intersection starts
                    // at range 1's start, e.g. "15-30" with "10-20" gives "15-20".
                    if (startRange1 <= endRange2)
                    {
                        if (endRange2 <= endRange1)
                        {
                            strRst = strTemp1[0] + "-" + strTemp2[1];
                        }
                        else
                        {
                            strRst = strTemp1[0] + "-" + strTemp1[1];
                        }
                    }
                }

                return strRst;
            }
            catch(Exception ex)
            {
                // Any exception, such as a bad number or a range with no dash reaching the
                // indexing above, is logged and "" is returned.
                ConverterManager.Instance.CurrentLogger.Error(
                    "Exception occure when CheckRangeOverlap:" + strRange1 + "__" + strRange2 + "__" + bIP + "\r\ndeal as no overlap\r\n" + ex.Message);
            }

            return strRst;
        }


        /// <summary>
        /// Collects the intersection of every pair across the two lists, in listOne-major order.
        /// The result can hold duplicates and ranges that overlap each other, which
        /// MergeListRangeOverlap can fold together.
        /// </summary>
        public static List<string> GetListRangeOverlap(List<string> listOne, List<string> listTwo, bool bIP)
        {
            List<string> listRst = new List<string>();

            for (int i = 0; i < listOne.Count; i++)
            {
                for (int j = 0; j < listTwo.Count; j++)
                {
                    string strRange = GetRangeOverlap(listOne[i], listTwo[j], bIP);
                    if (!string.IsNullOrEmpty(strRange))
                    {
                        listRst.Add(strRange);
                    }
                }
            }


            return listRst;
        }

        /// <summary>
        /// Returns the union of two ranges when they overlap, or "" when they do not, e.g. "10-20"
        /// with "15-30" gives "10-30". Touching but separate ranges such as "10-20" and "21-30" are
        /// not joined.
        /// </summary>
        public static string MergeRangeOverlap(string strRange1, string strRange2)
        {
            string strRst = "";
            try
            {
                string[] strTemp1;
                string[] strTemp2;
                uint startRange1 = 0;
                uint endRange1 = 0;
                uint startRange2 = 0;
                uint endRange2 = 0;

                strTemp1 = strRange1.Split('-');
                if (strTemp1.Length == 2)
                {
                    // RangeValue lets one call mix formats: a bound with a dot is read as an
                    // address and a bound without one as a number.
                    startRange1 = RangeValue(strTemp1[0]);
                    endRange1 = RangeValue(strTemp1[1]);
                }

                strTemp2 = strRange2.Split('-');
                if (strTemp2.Length == 2)
                {
                    startRange2 = RangeValue(strTemp2[0]);
                    endRange2 = RangeValue(strTemp2[1]);
                }


                /*
                前小后大，前包容后
                前小后大，后包容前
                后小前大，前包容后
                后小前大，后包容前
                */
                if (startRange2 >= startRange1)
                {
                    if (startRange2 <= endRange1)
                    {
                        if (endRange1 <= endRange2)
                        {
                            strRst = strTemp1[0] + "-" + strTemp2[1];
                        }
                        else
                        {
                            strRst = strTemp1[0] + "-" + strTemp1[1];
                        }
                    }
                }
                else
                {
                    // Range 2 starts first, e.g. "15-30" with "10-20" gives "10-30".
                    if (startRange1 <= endRange2)
                    {
                        if (endRange2 <= endRange1)
                        {
                            strRst = strTemp2[0] + "-" + strTemp1[1];
                        }
                        else
                        {
                            strRst = strTemp2[0] + "-" + strTemp2[1];
                        }
                    }
                }

                return strRst;
            }
            catch(Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error(
                    "Exception occure when CheckRangeOverlap:" + strRange1 + "__" + strRange2 + "\r\ndeal as no overlap\r\n" + ex.Message);
            }
            return strRst;
        }


        private static uint RangeValue(string str)
        {
            return str.Contains(".") ? IP2Int(str) : Convert.ToUInt32(str);
        }

        /// <summary>
        /// Reduces a list of ranges by repeatedly folding everything that overlaps a growing seed
        /// into one range. The entries that do not overlap are passed to a recursive call, so the
        /// result holds one merged range per round.
        /// </summary>
        public static List<string> MergeListRangeOverlap(List<string> listRangeOverlap)
        {
            List<string> listRst = new List<string>();
            string strMergeRange1 = "";
            if (listRangeOverlap.Count > 1)
            {
                // The seed starts as the first entry and grows with each merge, so each later
                // entry is compared once against the range as merged so far.
                strMergeRange1 = listRangeOverlap[0];
                List<string> listNextLoop = new List<string>();

                foreach (string strRange in listRangeOverlap)
                {
                    // An entry whose text equals the current merged range is skipped; it adds
                    // nothing, because the range already covers it.
                    if (strRange == strMergeRange1)
                    {
                        continue;
                    }


                    string strNewMergeRange = MergeRangeOverlap(strMergeRange1, strRange);
                    // A non-overlapping entry is kept for the next round rather than lost, and
                    // each round removes at least its seed, so the recursion ends.
                    if (string.IsNullOrEmpty(strNewMergeRange))//no overlap with strMergeRange1
                    {
                        listNextLoop.Add(strRange);
                    }
                    else
                    {
                        strMergeRange1 = strNewMergeRange;
                    }
                }

                //add [0] to MergeList
                listRst.Add(strMergeRange1);

                if (listNextLoop.Count > 0)
                {
                    listRst.AddRange(MergeListRangeOverlap(listNextLoop));
                }
            }
            else
            {
                // With zero or one entry, the input list instance itself is returned, not a copy.
                listRst = listRangeOverlap;
            }
            return listRst;
        }

        /// <summary>
        /// Merges two services of the same type into one whose ranges are the unions of theirs. A
        /// fresh record with no strType set from the inputs means the two do not overlap, and
        /// callers test that field.
        /// </summary>
        public static ServiceValueRange MergeServiceOverlap(ServiceValueRange ServRange1, ServiceValueRange ServRange2)
        {
            ServiceValueRange serviceRange = new ServiceValueRange();
            try
            {
                
                // Type names are compared case-sensitively here, so "TCP" falls through every
                // branch and yields an unmerged result.
                if (   (   ServRange1.strType.Equals("tcp") 
                        && ServRange2.strType.Equals("tcp"))
                    || (   ServRange1.strType.Equals("udp")
                        && ServRange2.strType.Equals("udp")))
                {


                    // src dst为空的情况暂时不考虑，都是空参数没法比较
                    string strSrcRange = "";
                    if (!string.IsNullOrEmpty(ServRange1.strSrcPortRange) && !string.IsNullOrEmpty(ServRange2.strSrcPortRange))
                    {
                        // GetRangeOverlap is only the overlap test; the stored value comes from
                        // MergeRangeOverlap below, so the result is the union, not the
                        // intersection.
                        strSrcRange = TuningUtil.GetRangeOverlap(ServRange1.strSrcPortRange, ServRange2.strSrcPortRange, false);
                    }
                    else 
                    {
                        ConverterManager.Instance.CurrentLogger.Error(
                      "illegal case that we cannot support for service overlap.\r\n");
                    }

                    // A missing or non-overlapping source range ends the merge before the
                    // destination ports are looked at.
                    if (string.IsNullOrEmpty(strSrcRange))
                    {
                        return serviceRange;
                    }
                    //Already overlap between two
                    strSrcRange = TuningUtil.MergeRangeOverlap(ServRange1.strSrcPortRange, ServRange2.strSrcPortRange);

                    string strDstRange = "";
                    if (!string.IsNullOrEmpty(ServRange1.strDstPortRange) && !string.IsNullOrEmpty(ServRange2.strDstPortRange))
                    {
                        strDstRange = TuningUtil.GetRangeOverlap(ServRange1.strDstPortRange, ServRange2.strDstPortRange, false);
                    }
                    else 
                    {
                        ConverterManager.Instance.CurrentLogger.Error(
                      "illegal case that we cannot support for service overlap.\r\n");
                    }

                    if (string.IsNullOrEmpty(strDstRange))
                    {
                        return serviceRange;
                    }

                    //Already overlap between two
                    strDstRange = TuningUtil.MergeRangeOverlap(ServRange1.strDstPortRange, ServRange2.strDstPortRange);

                    // The fields are only filled once both port checks have passed, so an early
                    // return never leaves a half-filled record.
                    serviceRange.strType = ServRange1.strType;
                    serviceRange.strSrcPortRange = strSrcRange;
                    serviceRange.strDstPortRange = strDstRange;
                }
                else if ((   ServRange1.strType.Equals("icmp") 
                          && ServRange2.strType.Equals("icmp")))
                {
                    string strICMPTypeRange = "";
                    if (!string.IsNullOrEmpty(ServRange1.strICMPTypeRange) && !string.IsNullOrEmpty(ServRange2.strICMPTypeRange))
                    {
                        strICMPTypeRange = TuningUtil.GetRangeOverlap(ServRange1.strICMPTypeRange, ServRange2.strICMPTypeRange, false);
                    }
                    else
                    {
                        ConverterManager.Instance.CurrentLogger.Error(
                      "illegal case that we cannot support for service overlap.\r\n");
                    }
                    
                    if (string.IsNullOrEmpty(strICMPTypeRange))
                    {
                        return serviceRange;
                    }

                    //Already overlap between two
                    strICMPTypeRange = TuningUtil.MergeRangeOverlap(ServRange1.strICMPTypeRange, ServRange2.strICMPTypeRange);

                    // For icmp the type and type range are set before the code range is examined,
                    // so the merge succeeds even when the code ranges are missing or do not
                    // overlap.
                    serviceRange.strType = ServRange1.strType;
                    serviceRange.strICMPTypeRange = strICMPTypeRange;

                    string strICMPCodeRange = "";
                    //both strICMPCodeRange is null is valid for check is valid, cannot return or xml invalid
                    if (!string.IsNullOrEmpty(ServRange1.strICMPCodeRange) && !string.IsNullOrEmpty(ServRange2.strICMPCodeRange))
                    {
                        strICMPCodeRange = TuningUtil.GetRangeOverlap(ServRange1.strICMPCodeRange, ServRange2.strICMPCodeRange, false);
                    }   
                    else
                    {
                        ConverterManager.Instance.CurrentLogger.Error(
                      "illegal case that we cannot support for service overlap.\r\n");
                    }
                    // The code range is stored only when both sides have one and they overlap;
                    // otherwise it is left as the fresh record has it.
                    if (!string.IsNullOrEmpty(strICMPCodeRange))
                    {
                        //Already overlap between two
                        strICMPCodeRange = TuningUtil.MergeRangeOverlap(ServRange1.strICMPCodeRange, ServRange2.strICMPCodeRange);
                        serviceRange.strICMPCodeRange = strICMPCodeRange;
                    }
                }
                else if ((   ServRange1.strType.Equals("ip") 
                          && ServRange2.strType.Equals("ip")))
                {
                    string strProtoRange = "";
                    if (!string.IsNullOrEmpty(ServRange1.strProtoRange) && !string.IsNullOrEmpty(ServRange2.strProtoRange))
                    {
                        strProtoRange = TuningUtil.GetRangeOverlap(ServRange1.strProtoRange, ServRange2.strProtoRange, false);
                    }
                    else
                    {
                        ConverterManager.Instance.CurrentLogger.Error(
                      "illegal case that we cannot support for service overlap.\r\n");
                    }
                    if (string.IsNullOrEmpty(strProtoRange))
                    {
                        return serviceRange;
                    }

                    //Already overlap between two
                    strProtoRange = TuningUtil.MergeRangeOverlap(ServRange1.strProtoRange, ServRange2.strProtoRange);

                    serviceRange.strType = ServRange1.strType;
                    serviceRange.strProtoRange = strProtoRange;
                }

                return serviceRange;
            }
            catch (Exception ex)
            {
                // Only the destination port ranges go into the log line, whatever the service
                // type.
                ConverterManager.Instance.CurrentLogger.Error(
                    "Exception occure when Merge Service Overlap:" + ServRange1.strDstPortRange + "__" + ServRange2.strDstPortRange + "\r\ndeal as no overlap\r\n" + ex.Message);
            }

            return serviceRange;
        }

        /// <summary>
        /// Folds a list of services the same way MergeListRangeOverlap folds ranges: seed with the
        /// first item, absorb each item that merges with it, and recurse on the rest.
        /// </summary>
        public static List<ServiceValueRange> MergeListServiceOverlap(List<ServiceValueRange> listRangeOverlap)
        {
            List<ServiceValueRange> listRst = new List<ServiceValueRange>();
            ServiceValueRange serviceRange1 = new ServiceValueRange();

            if (listRangeOverlap.Count > 1)
            {
                serviceRange1 = listRangeOverlap[0];
                List<ServiceValueRange> listNextLoop = new List<ServiceValueRange>();

                foreach (var serviceRange2 in listRangeOverlap)
                {
                    // The seed is found by reference, not by value. After the first merge the seed
                    // is a new object, so later equal-valued items are still tried against it.
                    if (ReferenceEquals(serviceRange2, serviceRange1))
                    {
                        continue;
                    }

                    ServiceValueRange serviceNewMergeRange = MergeServiceOverlap(serviceRange1, serviceRange2);
                    // An empty strType from MergeServiceOverlap signals no merge, so the item
                    // waits for the next round.
                    if (string.IsNullOrEmpty(serviceNewMergeRange.strType))//no overlap with strMergeRange1
                    {
                        listNextLoop.Add(serviceRange2);
                    }
                    else
                    {
                        serviceRange1 = serviceNewMergeRange;
                    }
                }

                //add [0] to MergeList
                listRst.Add(serviceRange1);

                if (listNextLoop.Count > 0)
                {
                    listRst.AddRange(MergeListServiceOverlap(listNextLoop));
                }
            }
            else
            {
                // With zero or one item, the input list instance is returned as it is.
                listRst = listRangeOverlap;
            }
            return listRst;
        }

        /// <summary>
        /// Builds the intersection of two services of the same type. strType is set only when every
        /// required range intersects, so an empty strType means no common traffic.
        /// </summary>
        public static ServiceValueRange GetServiceOverlap(ServiceValueRange Item1, ServiceValueRange Item2)
        {
            ServiceValueRange serviceRangeOverlap = new ServiceValueRange();
            if (   Item1.strType.Equals("tcp")
                && Item2.strType.Equals("tcp"))
            {
                // For tcp and udp both the source-port and the destination-port intersections must
                // be non-empty, e.g. src "1024-65535" and "0-2000" give "1024-2000".
                serviceRangeOverlap.strSrcPortRange = TuningUtil.GetRangeOverlap(Item1.strSrcPortRange, Item2.strSrcPortRange, false);
                serviceRangeOverlap.strDstPortRange = TuningUtil.GetRangeOverlap(Item1.strDstPortRange, Item2.strDstPortRange, false);
                if (   !string.IsNullOrEmpty(serviceRangeOverlap.strSrcPortRange)
                    && !string.IsNullOrEmpty(serviceRangeOverlap.strDstPortRange))
                {
                    serviceRangeOverlap.strType = Item1.strType;
                }

            }
            else if (   Item1.strType.Equals("udp")
                     && Item2.strType.Equals("udp"))
            {
                serviceRangeOverlap.strSrcPortRange = TuningUtil.GetRangeOverlap(Item1.strSrcPortRange, Item2.strSrcPortRange, false);
                serviceRangeOverlap.strDstPortRange = TuningUtil.GetRangeOverlap(Item1.strDstPortRange, Item2.strDstPortRange, false);
                if (   !string.IsNullOrEmpty(serviceRangeOverlap.strSrcPortRange)
                    && !string.IsNullOrEmpty(serviceRangeOverlap.strDstPortRange))
                {
                    serviceRangeOverlap.strType = Item1.strType;
                }

            }
            else if (   Item1.strType.Equals("icmp")
                     && Item2.strType.Equals("icmp"))
            {
                // For icmp the code ranges must also intersect; if either code range is empty,
                // GetRangeOverlap logs the failure and returns "", so the pair does not match.
                serviceRangeOverlap.strICMPTypeRange = TuningUtil.GetRangeOverlap(Item1.strICMPTypeRange, Item2.strICMPTypeRange, false);
                serviceRangeOverlap.strICMPCodeRange = TuningUtil.GetRangeOverlap(Item1.strICMPCodeRange, Item2.strICMPCodeRange, false);
                if (   !string.IsNullOrEmpty(serviceRangeOverlap.strICMPTypeRange)
                    && !string.IsNullOrEmpty(serviceRangeOverlap.strICMPCodeRange))
                {
                    serviceRangeOverlap.strType = Item1.strType;
                }

            }
            else if (   Item1.strType.Equals("ip")
                     && Item2.strType.Equals("ip"))
            {
                // For ip only the protocol-number range is intersected.
                serviceRangeOverlap.strProtoRange = TuningUtil.GetRangeOverlap(Item1.strProtoRange, Item2.strProtoRange, false);
                if (!string.IsNullOrEmpty(serviceRangeOverlap.strProtoRange))
                {
                    serviceRangeOverlap.strType = Item1.strType;
                }
            }

            return serviceRangeOverlap;
        }

        /// <summary>
        /// Pairs every item of listOne with every item of listTwo and keeps the intersections that
        /// came out typed, in listOne-major order.
        /// </summary>
        public static List<ServiceValueRange> GetListServiceOverlap(List<ServiceValueRange> listOne, List<ServiceValueRange> listTwo)
        {
            List<ServiceValueRange> listRst = new List<ServiceValueRange>();
            if (listOne.Count() == 0 || listTwo.Count() == 0)
            {
                return listRst;
            }

            for (int i = 0; i < listOne.Count; i++)
            {
                for (int j = 0; j < listTwo.Count; j++)
                {
                    ServiceValueRange svrangeTemp = GetServiceOverlap(listOne[i], listTwo[j]);
                    if (!string.IsNullOrEmpty(svrangeTemp.strType))
                    {
                        listRst.Add(svrangeTemp);
                    }
                }
            }


            return listRst;
        }

        //Compare another object, which has the same value
        public static bool ServiceValueRangeEqual(ServiceValueRange Service1, ServiceValueRange Service2)
        {
            // Two nulls count as equal, and exactly one null counts as unequal.
            if (Service1 == null && Service2 == null)
            {
                return true;
            }
            else if (Service1 == null || Service2 == null)
            {
                return false;
            }

            if (Service1.strType == Service2.strType)
            {
                // The fields compared depend on the shared type, and comparisons are ordinal, so
                // "80-80" and "80" differ.
                if (   Service1.strType == "tcp"
                    || Service1.strType == "udp")
                {
                    if (Service1.strSrcPortRange == Service2.strSrcPortRange
                        && Service1.strDstPortRange == Service2.strDstPortRange)
                    {
                        return true;
                    }
                }
                else if (Service1.strType == "icmp")
                {
                    if (Service1.strICMPTypeRange == Service2.strICMPTypeRange
                        && Service1.strICMPCodeRange == Service2.strICMPCodeRange)
                    {
                        return true;
                    }
                }
                else
                {
                    // Every type other than tcp, udp and icmp, including "ip", is compared on
                    // strProtoRange alone.
                    if (Service1.strProtoRange == Service2.strProtoRange)
                    {
                        return true;
                    }
                }
                
            }
            else
            {
                return false;
            }

            return false;
        }


        /// <summary>
        /// Counts matching pairs across the lists and compares the count with listOne.Count. Each
        /// listOne item is added once for every equal item in listTwo, so with distinct entries
        /// true means each listOne item has an equal in listTwo, whatever the order.
        /// </summary>
        public static bool ListServiceValueRangeEqual(List<ServiceValueRange> listOne, List<ServiceValueRange> listTwo)
        {
            if (listOne.Count != listTwo.Count)
            {
                return false;
            }

            List<ServiceValueRange> listRst = new List<ServiceValueRange>();
            foreach (var itemOne in listOne)
            {
                foreach (var itemTwo in listTwo)
                {
                    if (ServiceValueRangeEqual(itemOne,itemTwo))
                    {
                        listRst.Add(itemOne);
                    }
                }
            }

            if (listRst.Count == listOne.Count)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Returns the names present in both lists, in listOne's order and without duplicates;
        /// matching is ordinal and case-sensitive.
        /// </summary>
        public static List<string> GetListNameOverlap(List<string> listOne, List<string> listTwo)
        {
            List<string> listRst = new List<string>();
            foreach (string strOne in listOne)
            {
                if (listTwo.Contains(strOne) && !listRst.Contains(strOne))
                {
                    listRst.Add(strOne);
                }
            }

            return listRst;
        }

        /// <summary>
        /// Treats the lists as equal when they have the same count and every listOne name appears
        /// in listTwo; order is ignored.
        /// </summary>
        public static bool ListEqual(List<string> listOne, List<string> listTwo)
        {
            if (listOne.Count != listTwo.Count)
            {
                return false;
            }

            List<string> listSubtract = ListSubtract(listOne, listTwo);
            if (listSubtract.Count == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Keeps the listOne entries absent from listTwo, in order; a repeated entry in listOne is
        /// kept each time it appears.
        /// </summary>
        public static List<string> ListSubtract(List<string> listOne, List<string> listTwo)
        {
            List<string> listRst = new List<string>();

            foreach (string strOne in listOne)
            {
                if (!listTwo.Contains(strOne))
                {
                    listRst.Add(strOne);
                }
            }

            return listRst;
        }

        /// <summary>
        /// Removes every double-quote character anywhere in the string, not just at the ends.
        /// </summary>
        public static string RemoveQuota(string str)
        {
            return str = str.Replace("\"", "");
        }

        /// <summary>
        /// A Global-scope item can only be changed while the current domain is exactly "Global";
        /// every other scope is always allowed.
        /// </summary>
        public static bool CanScopeModify(DalneTec.Model.ScopeType st)
        {
            if (st == ScopeType.Global && ConverterManager.Instance.GetCurrentDomain() != "Global")
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Only the Middle location may be changed outside the "Global" domain; every other
        /// location needs the current domain to be "Global".
        /// </summary>
        public static bool CanPolicyScopeModify(DalneTec.Model.GlobalLocationType gt)
        {
            if (gt != GlobalLocationType.Middle && ConverterManager.Instance.GetCurrentDomain() != "Global")
            {
                return false;
            }

            return true;
        }

    }

}
