/*
 * Tests one Palo Alto source static NAT rule against one firewall policy and, when they match,
 * builds VIP objects and NAT policies. Eleven private checks compare zones, source and destination
 * addresses and service with different strictness. Each check is active only when its code (1.1,
 * 2.1 … 3.1) appears in the PaloAltoSourceStaticRule helper option, and CheckOverlap asks whether
 * any active check matches. ApplyStaticNatByRuleSet runs the first five checks in a fixed order
 * through Apply wrappers. These wrappers either attach a source VIP to the firewall rule itself
 * (1.1, 2.1) or clone the rule into a new NAT policy with adjusted interfaces and addresses
 * (2.2–2.4).
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class PASourceStaticRuleNatHelper : PARuleNatHelper
    {
        /// <summary>
        /// Base is cast with "as", so anything other than a NATTuningPAN leaves natBase null and
        /// the merge-depth lookup on the next lines throws. listNatPolicy starts empty for each
        /// helper instance.
        /// </summary>
        public PASourceStaticRuleNatHelper(PARuleNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natRule = nat;
            fwRule = policy;
            natBase = Base as NATTuningPAN;
            listNatPolicy = new List<PolicyOrg>();
            natMergeDepth = natBase.PANatMergeDepth[NATType.PaloaltoRule];
        }

        /// <summary>
        /// Strictest check: zones, both address lists (through TuningUtil.ListEqual) and the
        /// service must all agree, and no wildcard counts. All five booleans are computed before
        /// the nested ifs, so CheckFromZone and CheckToZone run even when an earlier comparison
        /// already failed.
        /// </summary>
        private bool SourceRuleNat_Policy_1_1()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule].Contains("1.1"))//rule name, equal; 
            {
                bool from_zone_equal = CheckFromZone(fwRule.listSrcIntf);
                bool to_zone_equal = CheckToZone(fwRule.listDstIntf);
                bool src_addr_equal = TuningUtil.ListEqual(fwRule.listSrcAddr, natRule.SrcAddr);
                bool dst_addr_equal = TuningUtil.ListEqual(fwRule.listDstAddr, natRule.DstAddr);
                // The NAT rule's service name must appear literally in the policy's service list,
                // so a policy listing only "ANY" does not match here.
                bool service_equal = fwRule.listService.Contains(natRule.Service);

                if (from_zone_equal)
                {
                    if (to_zone_equal)
                    {
                        if (src_addr_equal)
                        {
                            if (dst_addr_equal)
                            {
                                if (service_equal)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Requires the same exact source list as 1.1 but lets destination and service be
        /// wildcards. The destination matches when the policy lists "all" or the NAT rule lists
        /// "any". The service matches when the policy lists "ANY", the NAT service equals "any", or
        /// CheckServiceName agrees.
        /// </summary>
        private bool SourceRuleNat_Policy_2_1()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule].Contains("2.1"))//src addr source address name, dst addr any, service any
            {
                // Checks 2.1–2.4, 2.8 and 2.9 return false before comparing anything when the
                // current job sets RestrictedAddressMatch. Checks 1.1, 2.5–2.7 and 3.1 never read
                // this flag.
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }
                bool from_zone_equal = CheckFromZone(fwRule.listSrcIntf);
                bool to_zone_equal = CheckToZone(fwRule.listDstIntf);
                bool src_addr_equal = TuningUtil.ListEqual(fwRule.listSrcAddr, natRule.SrcAddr);
                // The policy side spells its wildcards "all" for addresses and "ANY" for services,
                // while the NAT side uses "any".
                bool dst_addr_equal = fwRule.listDstAddr.Contains("all") || natRule.DstAddr.Contains("any");
                bool service_equal = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();

                if (from_zone_equal)
                {
                    if (to_zone_equal)
                    {
                        if (src_addr_equal)
                        {
                            if (dst_addr_equal)
                            {
                                if (service_equal)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Matches the policy in the reverse direction. The policy's destination interfaces are
        /// checked with CheckFromZone and its source interfaces with CheckToZone. The policy's
        /// destination list must contain the NAT rule's static translated address. The source
        /// passes when the policy lists "all" or the NAT rule's destination list contains "any".
        /// </summary>
        private bool SourceRuleNat_Policy_2_2()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule].Contains("2.2"))//dst addr an also defined in tranlate to destination address, src any, service any
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }
                bool from_zone_equal = CheckFromZone(fwRule.listDstIntf);
                bool to_zone_equal = CheckToZone(fwRule.listSrcIntf);
                bool src_addr_equal = fwRule.listSrcAddr.Contains("all") || natRule.DstAddr.Contains("any");
                bool dst_addr_equal = fwRule.listDstAddr.Contains(natRule.SrcStaticTransAddr);
                bool service_equal = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();

                if (from_zone_equal)
                {
                    if (to_zone_equal)
                    {
                        if (src_addr_equal)
                        {
                            if (dst_addr_equal)
                            {
                                if (service_equal)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same as 2.1, except the source side is tested with CheckAddressName(natRule.SrcAddr,
        /// policy sources) instead of TuningUtil.ListEqual.
        /// </summary>
        private bool SourceRuleNat_Policy_2_3()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule].Contains("2.3"))//ip address exist, dst any, service any
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }

                bool from_zone_equal = CheckFromZone(fwRule.listSrcIntf);
                bool to_zone_equal = CheckToZone(fwRule.listDstIntf);
                bool src_addr_equal = CheckAddressName(natRule.SrcAddr, fwRule.listSrcAddr);
                bool dst_addr_equal = fwRule.listDstAddr.Contains("all") || natRule.DstAddr.Contains("any");
                bool service_equal = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();

                if (from_zone_equal)
                {
                    if (to_zone_equal)
                    {
                        if (src_addr_equal)
                        {
                            if (dst_addr_equal)
                            {
                                if (service_equal)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same as 2.3, except the source side is tested with CheckAddressContent.
        /// </summary>
        private bool SourceRuleNat_Policy_2_4()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule].Contains("2.4"))//ip address contain, dst any, service any
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }

                bool from_zone_equal = CheckFromZone(fwRule.listSrcIntf);
                bool to_zone_equal = CheckToZone(fwRule.listDstIntf);
                bool src_addr_equal = CheckAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
                bool dst_addr_equal = fwRule.listDstAddr.Contains("all") || natRule.DstAddr.Contains("any");
                bool service_equal = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();

                if (from_zone_equal)
                {
                    if (to_zone_equal)
                    {
                        if (src_addr_equal)
                        {
                            if (dst_addr_equal)
                            {
                                if (service_equal)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Uses CheckAddressName for both source and destination and keeps the relaxed service
        /// test. Unlike 2.1–2.4, this check still runs when RestrictedAddressMatch is set.
        /// </summary>
        private bool SourceRuleNat_Policy_2_5()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule].Contains("2.5"))//ip address rule name, dst rule name, service rule name
            {
                bool from_zone_equal = CheckFromZone(fwRule.listSrcIntf);
                bool to_zone_equal = CheckToZone(fwRule.listDstIntf);
                bool src_addr_equal = CheckAddressName(natRule.SrcAddr, fwRule.listSrcAddr);
                bool dst_addr_equal = CheckAddressName(natRule.DstAddr, fwRule.listDstAddr);
                bool service_equal = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();

                if (from_zone_equal)
                {
                    if (to_zone_equal)
                    {
                        if (src_addr_equal)
                        {
                            if (dst_addr_equal)
                            {
                                if (service_equal)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same as 2.5, except the destination side is tested with CheckAddressContent.
        /// </summary>
        private bool SourceRuleNat_Policy_2_6()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule].Contains("2.6"))//ip address rule name, dst IP contain, service rule name
            {
                bool from_zone_equal = CheckFromZone(fwRule.listSrcIntf);
                bool to_zone_equal = CheckToZone(fwRule.listDstIntf);
                bool src_addr_equal = CheckAddressName(natRule.SrcAddr, fwRule.listSrcAddr);
                bool dst_addr_equal = CheckAddressContent(natRule.DstAddr, fwRule.listDstAddr);
                bool service_equal = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();

                if (from_zone_equal)
                {
                    if (to_zone_equal)
                    {
                        if (src_addr_equal)
                        {
                            if (dst_addr_equal)
                            {
                                if (service_equal)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same as 2.5, except the source side is tested with CheckAddressContent.
        /// </summary>
        private bool SourceRuleNat_Policy_2_7()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule].Contains("2.7"))//ip address contains, dst rulename, service rulename
            {
                bool from_zone_equal = CheckFromZone(fwRule.listSrcIntf);
                bool to_zone_equal = CheckToZone(fwRule.listDstIntf);
                bool src_addr_equal = CheckAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
                bool dst_addr_equal = CheckAddressName(natRule.DstAddr, fwRule.listDstAddr);
                bool service_equal = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();

                if (from_zone_equal)
                {
                    if (to_zone_equal)
                    {
                        if (src_addr_equal)
                        {
                            if (dst_addr_equal)
                            {
                                if (service_equal)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The source may be a wildcard ("all" in the policy or "any" in the NAT rule), and the
        /// destination is tested with CheckAddressName.
        /// </summary>
        private bool SourceRuleNat_Policy_2_8()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule].Contains("2.8"))//src addr any, dst addr rulename, service rule name
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }

                bool from_zone_equal = CheckFromZone(fwRule.listSrcIntf);
                bool to_zone_equal = CheckToZone(fwRule.listDstIntf);
                bool src_addr_equal = fwRule.listSrcAddr.Contains("all") || natRule.SrcAddr.Contains("any");
                bool dst_addr_equal = CheckAddressName(natRule.DstAddr, fwRule.listDstAddr);
                bool service_equal = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();

                if (from_zone_equal)
                {
                    if (to_zone_equal)
                    {
                        if (src_addr_equal)
                        {
                            if (dst_addr_equal)
                            {
                                if (service_equal)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        private bool SourceRuleNat_Policy_2_9()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule].Contains("2.9"))//src any, dst any, service rulename
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }

                bool from_zone_equal = CheckFromZone(fwRule.listSrcIntf);
                bool to_zone_equal = CheckToZone(fwRule.listDstIntf);
                // Only a literal "all" in the policy's source list passes here; a NAT-side "any"
                // source is not enough. The destination passes on a NAT-side "any" or on
                // CheckAddressName.
                bool src_addr_equal = fwRule.listSrcAddr.Contains("all");
                bool dst_addr_equal = natRule.DstAddr.Contains("any") || CheckAddressName(natRule.DstAddr, fwRule.listDstAddr);
                bool service_equal = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();

                if (from_zone_equal)
                {
                    if (to_zone_equal)
                    {
                        if (src_addr_equal)
                        {
                            if (dst_addr_equal)
                            {
                                if (service_equal)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Loosest address test: CheckAddressContent on both sides, the relaxed service test, and
        /// no RestrictedAddressMatch gate.
        /// </summary>
        private bool SourceRuleNat_Policy_3_1()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule].Contains("3.1"))//src addr contains, dst addr contains, service rulename
            {
                bool from_zone_equal = CheckFromZone(fwRule.listSrcIntf);
                bool to_zone_equal = CheckToZone(fwRule.listDstIntf);
                bool src_addr_equal = CheckAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
                bool dst_addr_equal = CheckAddressContent(natRule.DstAddr, fwRule.listDstAddr);
                bool service_equal = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();

                if (from_zone_equal)
                {
                    if (to_zone_equal)
                    {
                        if (src_addr_equal)
                        {
                            if (dst_addr_equal)
                            {
                                if (service_equal)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tries the eleven checks from 1.1 to 3.1 and returns true at the first match, so later
        /// checks are skipped. This method only tests and builds nothing. ApplyStaticNatByRuleSet,
        /// by contrast, acts on 1.1 through 2.4 only.
        /// </summary>
        public override bool CheckOverlap()
        {
            bool result = SourceRuleNat_Policy_1_1();
            if (result)
            {
                return true;
            }
            result = SourceRuleNat_Policy_2_1();
            if (result)
            {
                return true;
            }
            result = SourceRuleNat_Policy_2_2();
            if (result)
            {
                return true;
            }
            result = SourceRuleNat_Policy_2_3();
            if (result)
            {
                return true;
            }
            result = SourceRuleNat_Policy_2_4();
            if (result)
            {
                return true;
            }
            result = SourceRuleNat_Policy_2_5();
            if (result)
            {
                return true;
            }
            result = SourceRuleNat_Policy_2_6();
            if (result)
            {
                return true;
            }
            result = SourceRuleNat_Policy_2_7();
            if (result)
            {
                return true;
            }
            result = SourceRuleNat_Policy_2_8();
            if (result)
            {
                return true;
            }
            result = SourceRuleNat_Policy_2_9();
            if (result)
            {
                return true;
            }
            result = SourceRuleNat_Policy_3_1();
            if (result)
            {
                return true;
            }

            return false;
        }

        public void GenerateSrcNatVIP(PolicyOrg natpolicy)
        {
            // Only a policy whose SourceNATEnable is false gets UpdateNATType(true, false,
            // SNATType.Interface); an already enabled policy keeps its settings.
            if (!natpolicy.SourceNATEnable)
            {
                natpolicy.UpdateNATType(true, false, SNATType.Interface);
            }

            List<string> transaddrrange = new List<string>();

            if (TuningUtil.IsIPAddress(natRule.SrcStaticTransAddr))
            {
                transaddrrange.Add(natRule.SrcStaticTransAddr + "-" + natRule.SrcStaticTransAddr);
            }
            else if (TuningUtil.IsSubnet(natRule.SrcStaticTransAddr))
            {
                string[] sLst = natRule.SrcStaticTransAddr.Split('/');
                if (sLst.Length == 2)
                {
                    // A /32 is treated like a bare IP. Every other prefix length, whatever its
                    // value, goes through LenToMask and GetIPRange.
                    int len = Convert.ToInt32(sLst[1]);
                    if (len == 32)
                    {
                        transaddrrange.Add(sLst[0] + "-" + sLst[0]);
                    }
                    else
                    {
                        string netmask = TuningUtil.LenToMask(len);
                        transaddrrange.Add(TuningUtil.GetIPRange(sLst[0], netmask));
                    }
                }
            }
            else if(natBase._FWAddressCollections.CheckPKConstrain(natRule.SrcStaticTransAddr))
            {
                // When CheckPKConstrain returns true, only an error is logged and the range stays
                // empty, which later skips VIP creation.
                ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address not found.\r\n");
            }
            else
            {
                // Any other name is turned into ranges by the address collection; only the first
                // entry is used below.
                transaddrrange = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.SrcStaticTransAddr);
            }

            List<string> orginaladdrrange = new List<string>();
            // Only SrcAddr[0] is read, so further NAT source addresses do not affect the VIP, and
            // an empty SrcAddr fails on this index.
            if (TuningUtil.IsIPAddress(natRule.SrcAddr[0]))
            {
                orginaladdrrange.Add(natRule.SrcAddr[0] + "-" + natRule.SrcAddr[0]);
            }
            else if (TuningUtil.IsSubnet(natRule.SrcAddr[0]))
            {
                string[] sLst = natRule.SrcAddr[0].Split('/');
                if (sLst.Length == 2)
                {
                    int len = Convert.ToInt32(sLst[1]);
                    // A /32 gives a one-address range and lengths below 32 go through LenToMask.
                    // Unlike the translated side, a length above 32 adds nothing and leaves this
                    // range empty.
                    if (len == 32)
                    {
                        orginaladdrrange.Add(sLst[0] + "-" + sLst[0]);
                    }
                    else if (len < 32)
                    {
                        string netmask = TuningUtil.LenToMask(len);
                        orginaladdrrange.Add(TuningUtil.GetIPRange(sLst[0], netmask));
                    }
                }
            }
            else if(natBase._FWAddressCollections.CheckPKConstrain(natRule.SrcAddr[0]))
            {
                ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address not found.\r\n");
            }
            else
            {
                orginaladdrrange = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.SrcAddr[0]);
            }

            // If either range is empty, the method ends without touching the VIP collection or the
            // policy's implied objects.
            if (transaddrrange.Count > 0 && orginaladdrrange.Count > 0)
            {
                string mappedip_start = "";
                string mappedip_end = "";
                string orginalip_start = "";
                // Each range is split on '-'. Exactly two parts give start and end; any other
                // shape is used whole as both ends, or as the original start.
                string[] tin = transaddrrange[0].Split('-');
                string[] oin = orginaladdrrange[0].Split('-');
                if (tin.Length == 2)
                {
                    mappedip_start = tin[0];
                    mappedip_end = tin[1];
                }
                else
                {
                    mappedip_start = transaddrrange[0];
                    mappedip_end = transaddrrange[0];
                }

                if (oin.Length == 2)
                {
                    orginalip_start = oin[0];
                }
                else
                {
                    orginalip_start = orginaladdrrange[0];
                }
                VIP vip = new VIP("any", mappedip_start, mappedip_end, orginalip_start, "");
                vip.Name = "vip-" + natRule.SrcStaticTransAddr;
                // An existing local VIP with this name is only flagged with NatSrcVIP = "enable".
                // The newly built VIP is dropped and nothing is added to the policy's implied
                // objects.
                if (natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local].ContainsKey(vip.Name))
                {
                    VIP VIPReserved = natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local][vip.Name];
                    VIPReserved.NatSrcVIP = "enable";
                }
                else
                {
                    vip.NatSrcVIP = "enable";
                    natBase.InsertNatVIP(vip.Name, vip);
                    
                    // listImpliedObject can be null on a policy, so it is created before the new
                    // VIP name is recorded.
                    if (natpolicy.listImpliedObject == null)
                    {
                        natpolicy.listImpliedObject = new List<string>();
                    }
                    natpolicy.listImpliedObject.Add(vip.Name);
                }
            }
        }

        /// <summary>
        /// Builds a destination-NAT VIP from the same two inputs as GenerateSrcNatVIP and points
        /// the policy's destination at it. The static translated address gives the mapped range,
        /// and the first NAT source address gives the original start.
        /// </summary>
        public void GenerateDstNatVIP(PolicyOrg natpolicy)
        {
            // The NAT type is set to UpdateNATType(false, true, SNATType.Non) on every call, even
            // when no VIP is created below.
            natpolicy.UpdateNATType(false, true, SNATType.Non);

            List<string> toaddrrange = new List<string>();
            if (TuningUtil.IsIPAddress(natRule.SrcStaticTransAddr))
            {
                toaddrrange.Add(natRule.SrcStaticTransAddr + "-" + natRule.SrcStaticTransAddr);
            }
            else if (TuningUtil.IsSubnet(natRule.SrcStaticTransAddr))
            {
                string[] sLst = natRule.SrcStaticTransAddr.Split('/');
                if (sLst.Length == 2)
                {
                    int len = Convert.ToInt32(sLst[1]);
                    if (len == 32)
                    {
                        toaddrrange.Add(sLst[0] + "-" + sLst[0]);
                    }
                    else
                    {
                        string netmask = TuningUtil.LenToMask(len);
                        toaddrrange.Add(TuningUtil.GetIPRange(sLst[0], netmask));
                    }
                }
            }
            else if(natBase._FWAddressCollections.CheckPKConstrain(natRule.SrcStaticTransAddr))
            {
                ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address not found.\r\n");
            }
            else
            {
                toaddrrange = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.SrcStaticTransAddr);
            }

            /* 
             * DstNAT every time only one Addr, there is no multi addr within a FromAddr
            
             */
            List<string> fromaddrrange = new List<string>();
                // Uses the same conversion as the source side. A bare IP or a /32 gives a
                // one-address range, lengths below 32 go through LenToMask and GetIPRange, and
                // lengths above 32 add nothing. When CheckPKConstrain is true, the code only logs
                // an error.
                if (TuningUtil.IsIPAddress(natRule.SrcAddr[0]))
                {
                    fromaddrrange.Add(natRule.SrcAddr[0] + "-" + natRule.SrcAddr[0]);
                }
                else if (TuningUtil.IsSubnet(natRule.SrcAddr[0]))
                {
                    string[] sLst = natRule.SrcAddr[0].Split('/');
                    if (sLst.Length == 2)
                    {
                        int len = Convert.ToInt32(sLst[1]);
                        if (len == 32)
                        {
                            fromaddrrange.Add(sLst[0] + "-" + sLst[0]);
                        }
                        else if (len < 32)
                        {
                            string netmask = TuningUtil.LenToMask(len);
                            fromaddrrange.Add(TuningUtil.GetIPRange(sLst[0], netmask));
                        }
                    }
                }
                else if(natBase._FWAddressCollections.CheckPKConstrain(natRule.SrcAddr[0]))
                {
                    ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address not found.\r\n");
                }
                else
                {
                    fromaddrrange = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.SrcAddr[0]);
                }

            // Nothing below runs unless both ranges are non-empty, so the policy's destination
            // list is left as it was.
            if (toaddrrange.Count > 0 && fromaddrrange.Count > 0)
            {
                string mappedip_start = "";
                string mappedip_end = "";
                string orginalip_start = "";
                string[] tin = toaddrrange[0].Split('-');
                string[] oin = fromaddrrange[0].Split('-');
                if (tin.Length == 2)
                {
                    mappedip_start = tin[0];
                    mappedip_end = tin[1];
                }
                else
                {
                    mappedip_start = toaddrrange[0];
                    mappedip_end = toaddrrange[0];
                }

                if (oin.Length == 2)
                {
                    orginalip_start = oin[0];
                }
                else
                {
                    orginalip_start = fromaddrrange[0];
                }

                VIP vip = new VIP("any", mappedip_start, mappedip_end, orginalip_start, "");
                vip.Name = "vip-" + natRule.SrcStaticTransAddr;
                // Unlike GenerateSrcNatVIP, there is no lookup for an existing VIP of this name,
                // and the name is not added to listImpliedObject.
                natBase.InsertNatVIP(vip.Name, vip);

                // The destination list is replaced by the single VIP name, so the policy targets
                // the VIP instead of its former destinations.
                natpolicy.listDstAddr.Clear();
                natpolicy.listDstAddr.Add(vip.Name);

            }
        }

        /// <summary>
        /// Checks 1.1 and 2.1 attach the VIP to fwRule itself rather than to a clone, and neither
        /// calls InsertNatPolicy.
        /// </summary>
        public bool ApplySourceExactly_1_1(string package)
        {
            bool result = SourceRuleNat_Policy_1_1();
            if (result)
            {
                GenerateSrcNatVIP(fwRule);
            }
            return result;
        }

        public bool ApplySourceExactly_2_1(string package)
        {
            bool result = SourceRuleNat_Policy_2_1();
            if (result)
            {
                GenerateSrcNatVIP(fwRule);
            }
            return result;
        }

        public bool ApplySourceExactly_2_2(string package)
        {
            bool result = SourceRuleNat_Policy_2_2();
            if (result)
            {
                PolicyOrg nat_policy = new PolicyOrg();
                // The freshly created PolicyOrg is replaced by the clone at once, so all later
                // edits go to the clone.
                nat_policy = fwRule.Clone();
                //modify this rule
                nat_policy.listSrcIntf = natRule.To;
                nat_policy.listDstIntf = natRule.From;
                nat_policy.strAutoGenComment = GetAutoGenComment();
                GenerateDstNatVIP(nat_policy);
                InsertNatPolicy(package, fwRule.strOrigName, nat_policy); //destination vip
            }
            return result;
        }

        /// <summary>
        /// The clone takes the NAT rule's from and to interfaces and a source list chosen below,
        /// then gets a source VIP and is inserted under fwRule's original name.
        /// </summary>
        public bool ApplySourcePartially_2_3(string package)
        {
            bool result = SourceRuleNat_Policy_2_3();
            if (result)
            {
                // The single-source and multi-source branches build the policy the same way. With
                // an empty policy source list neither branch runs, so nothing is inserted, yet
                // true is still returned.
                if (fwRule.listSrcAddr.Count == 1)
                {
                    PolicyOrg nat_policy = new PolicyOrg();
                    nat_policy = fwRule.Clone();
                    nat_policy.listSrcIntf = natRule.From;
                    nat_policy.listDstIntf = natRule.To;

                    List<string> origAddr = GenerateAddressIPList(natRule.SrcAddr);
                    // validNames is what TuningUtil.GetListNameOverlap returns for the list built
                    // by GenerateAddressIPList and the policy's sources. When validNames is empty,
                    // the built list is used whole.
                    List<string> validNames = TuningUtil.GetListNameOverlap(origAddr, fwRule.listSrcAddr);
                    if (validNames.Count > 0)
                    {
                        nat_policy.listSrcAddr = validNames;
                    }
                    else
                    {
                        nat_policy.listSrcAddr = origAddr;
                    }

                    nat_policy.strAutoGenComment = GetAutoGenComment();
                    GenerateSrcNatVIP(nat_policy);
                    InsertNatPolicy(package, fwRule.strOrigName, nat_policy);
                }
                else if (fwRule.listSrcAddr.Count > 1)
                {
                    PolicyOrg nat_policy = new PolicyOrg();
                    nat_policy = fwRule.Clone();
                    nat_policy.listSrcIntf = natRule.From;
                    nat_policy.listDstIntf = natRule.To;

                    List<string> origAddr = GenerateAddressIPList(natRule.SrcAddr);
                    List<string> validNames = TuningUtil.GetListNameOverlap(origAddr, fwRule.listSrcAddr);
                    if (validNames.Count > 0)
                    {
                        nat_policy.listSrcAddr = validNames;
                    }
                    else
                    {
                        nat_policy.listSrcAddr = origAddr;
                    }

                    nat_policy.strAutoGenComment = GetAutoGenComment();
                    GenerateSrcNatVIP(nat_policy);
                    InsertNatPolicy(package, fwRule.strOrigName, nat_policy);
                }
            }
            return result;
        }

        /// <summary>
        /// Follows the same clone steps as 2.3 but has no check on the number of policy sources, so
        /// a clone is inserted whenever 2.4 matches.
        /// </summary>
        public bool ApplySourceContent_2_4(string package)
        {
            bool result = SourceRuleNat_Policy_2_4();
            if (result)
            {
                PolicyOrg nat_policy = new PolicyOrg();
                nat_policy = fwRule.Clone();
                nat_policy.listSrcIntf = natRule.From;
                nat_policy.listDstIntf = natRule.To;

                List<string> origAddr = GenerateAddressIPList(natRule.SrcAddr);
                List<string> validNames = TuningUtil.GetListNameOverlap(origAddr, fwRule.listSrcAddr);
                if (validNames.Count > 0)
                {
                    nat_policy.listSrcAddr = validNames;
                }
                else
                {
                    nat_policy.listSrcAddr = origAddr;
                }

                nat_policy.strAutoGenComment = GetAutoGenComment();
                GenerateSrcNatVIP(nat_policy);
                InsertNatPolicy(package, fwRule.strOrigName, nat_policy);
            }
            return result;
        }

        /// <summary>
        /// Runs the apply steps in the fixed order 1.1, 2.1, 2.2, 2.3, 2.4 and stops at the first
        /// that matches; checks 2.5 to 3.1 are never applied here. The same listNatPolicy is
        /// returned on every path, matched or not.
        /// </summary>
        public List<PolicyOrg> ApplyStaticNatByRuleSet(string package)
        {
            try
            {
                bool result = ApplySourceExactly_1_1(package);
                if (result)
                {
                    return listNatPolicy;
                }
                result = ApplySourceExactly_2_1(package);
                if (result)
                {
                    return listNatPolicy;
                }
                result = ApplySourceExactly_2_2(package);
                if (result)
                {
                    return listNatPolicy;
                }
                result = ApplySourcePartially_2_3(package);
                if (result)
                {
                    return listNatPolicy;
                }
                result = ApplySourceContent_2_4(package);
                if (result)
                {
                    return listNatPolicy;
                }
                return listNatPolicy;
            }
            catch (Exception e)
            {
                // Any exception from the checks or builders is logged with its message and thrown
                // on to the caller.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }
    }
}
