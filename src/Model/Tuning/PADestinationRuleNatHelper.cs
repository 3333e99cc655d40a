/*
 * Decides whether a PA destination NAT rule (natRule) overlaps a converted firewall policy
 * (fwRule). When it does, the policy is rewritten or cloned so that its destination names a
 * generated VIP. A set of private predicates each tests one numbered matching case, and only if
 * that case label appears in the helper option for destination rules. The predicates compare
 * source addresses, destination addresses and service, each case with a different strictness.
 * CheckOverlap only reports whether any case matches. ApplyDestinationNatByRuleSet first creates
 * the VIP and source address objects in natBase, then runs the Apply methods in a fixed order and
 * stops at the first that fires; both entry points first require the zone checks on the policy's
 * interfaces to pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DalneTec.Utils;
namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Each instance pairs one NAT rule with one policy through fields inherited from
    /// PARuleNatHelper, so a new helper is needed for every pair.
    /// </summary>
    public class PADestinationRuleNatHelper : PARuleNatHelper
    {
        /// <summary>
        /// Base must be a NATTuningPAN: otherwise the as-cast yields null and reading
        /// PANatMergeDepth below throws. The policy's address lists are later modified in place by
        /// the Apply methods.
        /// </summary>
        public PADestinationRuleNatHelper(PARuleNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natRule = nat;
            fwRule = policy;
            natBase = Base as NATTuningPAN;
            // Starts empty; ApplyDestinationNatByRuleSet returns this same list on every path.
            listNatPolicy = new List<PolicyOrg>();
            natMergeDepth = natBase.PANatMergeDepth[NATType.PaloaltoRule];
        }

        /// <summary>
        /// Case 1.1 is the strictest. TuningUtil.ListEqual must find the source lists equal and the
        /// destination lists equal, and the NAT rule's single service must appear in the policy's
        /// service list. Returns false when the option does not list 1.1.
        /// </summary>
        bool DestinationRuleNat_Policy_1_1()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoDestinationRule].Contains("1.1"))
            {
                bool m_SrcAddr = TuningUtil.ListEqual(fwRule.listSrcAddr, natRule.SrcAddr);
                bool m_DstAddr = TuningUtil.ListEqual(fwRule.listDstAddr, natRule.DstAddr);
                bool m_Service = fwRule.listService.Contains(natRule.Service);
                // The nested ifs act as an AND of the three flags; all must be true to return
                // true.
                if (m_SrcAddr)
                {
                    if (m_DstAddr)
                    {
                        if (m_Service)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Case 2.1 keeps the exact address match of 1.1 but loosens the service test. Any one of
        /// three passes it: a policy service of "ANY", a NAT service equal to "any", or a positive
        /// CheckServiceName. Because || short-circuits, CheckServiceName runs only when the first
        /// two tests fail.
        /// </summary>
        bool DestinationRuleNat_Policy_2_1()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoDestinationRule].Contains("2.1"))
            {
                bool m_SrcAddr = TuningUtil.ListEqual(fwRule.listSrcAddr, natRule.SrcAddr);
                bool m_DstAddr = TuningUtil.ListEqual(fwRule.listDstAddr, natRule.DstAddr);
                // The policy side is tested for "ANY" and the NAT side for "any". The comparisons
                // are case-sensitive, so each spelling only matches on its own side.
                bool m_Service = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (m_SrcAddr)
                {
                    if (m_DstAddr)
                    {
                        if (m_Service)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Case 2.2 accepts a wildcard source on either side but still requires equal destination
        /// lists.
        /// </summary>
        bool DestinationRuleNat_Policy_2_2()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoDestinationRule].Contains("2.2"))
            {
                // When the current conversion job asks for restricted address matching, cases 2.2
                // through 2.5 return false before any address is compared.
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }
                // A policy source list holding "all", or a NAT source list holding "any", is
                // enough, whatever the other side contains.
                bool m_SrcAddr = fwRule.listSrcAddr.Contains("all") || natRule.SrcAddr.Contains("any");
                bool m_DstAddr = TuningUtil.ListEqual(fwRule.listDstAddr, natRule.DstAddr);
                bool m_Service = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (m_SrcAddr)
                {
                    if (m_DstAddr)
                    {
                        if (m_Service)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Case 2.3 is 2.2 with the destination test handed to CheckAddressName, which gets the NAT
        /// destinations first and the policy destinations second.
        /// </summary>
        bool DestinationRuleNat_Policy_2_3()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoDestinationRule].Contains("2.3"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }
                bool m_SrcAddr = fwRule.listSrcAddr.Contains("all") || natRule.SrcAddr.Contains("any");
                bool m_DstAddr = CheckAddressName(natRule.DstAddr, fwRule.listDstAddr);
                bool m_Service = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (m_SrcAddr)
                {
                    if (m_DstAddr)
                    {
                        if (m_Service)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        bool DestinationRuleNat_Policy_2_4()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoDestinationRule].Contains("2.4"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }
                bool m_SrcAddr = fwRule.listSrcAddr.Contains("all") || natRule.SrcAddr.Contains("any");
                bool m_DstAddr = fwRule.listDstAddr.Contains("all") && !natRule.DstAddr.Contains("any");
                bool m_Service = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (m_SrcAddr)
                {
                    if (m_DstAddr)
                    {
                        if (m_Service)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Case 2.5 checks the source by name through CheckAddressName and keeps the catch-all
        /// destination rule of 2.4. Its service fallback is CheckServiceContent instead of
        /// CheckServiceName.
        /// </summary>
        bool DestinationRuleNat_Policy_2_5()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoDestinationRule].Contains("2.5"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }
                bool m_SrcAddr = CheckAddressName(natRule.SrcAddr, fwRule.listSrcAddr);
                bool m_DstAddr = fwRule.listDstAddr.Contains("all") && !natRule.DstAddr.Contains("any");
                bool m_Service = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceContent();
                if (m_SrcAddr)
                {
                    if (m_DstAddr)
                    {
                        if (m_Service)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Case 2.6 compares both addresses through CheckAddressName and the service through
        /// CheckServiceContent. Unlike 2.2 to 2.5, it is not turned off by RestrictedAddressMatch.
        /// </summary>
        bool DestinationRuleNat_Policy_2_6()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoDestinationRule].Contains("2.6"))
            {
                bool m_SrcAddr = CheckAddressName(natRule.SrcAddr, fwRule.listSrcAddr);
                bool m_DstAddr = CheckAddressName(natRule.DstAddr, fwRule.listDstAddr);
                bool m_Service = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceContent();
                if (m_SrcAddr)
                {
                    if (m_DstAddr)
                    {
                        if (m_Service)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Case 2.7 uses CheckAddressContent for the source and CheckAddressName for the
        /// destination, with CheckServiceName as the service fallback. It ignores
        /// RestrictedAddressMatch.
        /// </summary>
        bool DestinationRuleNat_Policy_2_7()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoDestinationRule].Contains("2.7"))
            {
                bool m_SrcAddr = CheckAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
                bool m_DstAddr = CheckAddressName(natRule.DstAddr, fwRule.listDstAddr);
                bool m_Service = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (m_SrcAddr)
                {
                    if (m_DstAddr)
                    {
                        if (m_Service)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Case 2.8 is the reverse of 2.7: name test for the source, content test for the
        /// destination.
        /// </summary>
        bool DestinationRuleNat_Policy_2_8()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoDestinationRule].Contains("2.8"))
            {
                bool m_SrcAddr = CheckAddressName(natRule.SrcAddr, fwRule.listSrcAddr);
                bool m_DstAddr = CheckAddressContent(natRule.DstAddr, fwRule.listDstAddr);
                bool m_Service = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (m_SrcAddr)
                {
                    if (m_DstAddr)
                    {
                        if (m_Service)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Case 3.1 uses CheckAddressContent for both source and destination.
        /// </summary>
        bool DestinationRuleNat_Policy_3_1()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoDestinationRule].Contains("3.1"))
            {
                bool m_SrcAddr = CheckAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
                bool m_DstAddr = CheckAddressContent(natRule.DstAddr, fwRule.listDstAddr);
                bool m_Service = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (m_SrcAddr)
                {
                    if (m_DstAddr)
                    {
                        if (m_Service)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tests the enabled cases from 1.1 to 3.1 and returns true at the first match, changing
        /// nothing. ApplyDestinationNatByRuleSet applies only cases 1.1 to 2.6. A pair matched only
        /// by 2.7, 2.8 or 3.1 is therefore reported here but gets no rewrite there.
        /// </summary>
        public override bool CheckOverlap()
        {
            bool m_ignoreZone = CheckFromZone(fwRule.listSrcIntf);
            bool o_ignoreZone = CheckToZone(fwRule.listDstIntf);
            // Both zone checks must pass, the from-zone check on the policy's source interfaces
            // and the to-zone check on its destination interfaces. If either fails, no case is
            // tried.
            if (!m_ignoreZone || !o_ignoreZone)
            {
                return false;
            }
            bool has = DestinationRuleNat_Policy_1_1();
            if (has)
            {
                return true;
            }
            has = DestinationRuleNat_Policy_2_1();
            if (has)
            {
                return true;
            }
            has = DestinationRuleNat_Policy_2_2();
            if (has)
            {
                return true;
            }
            has = DestinationRuleNat_Policy_2_3();
            if (has)
            {
                return true;
            }
            has = DestinationRuleNat_Policy_2_4();
            if (has)
            {
                return true;
            }
            has = DestinationRuleNat_Policy_2_5();
            if (has)
            {
                return true;
            }
            has = DestinationRuleNat_Policy_2_6();
            if (has)
            {
                return true;
            }
            has = DestinationRuleNat_Policy_2_7();
            if (has)
            {
                return true;
            }
            has = DestinationRuleNat_Policy_2_8();
            if (has)
            {
                return true;
            }
            has = DestinationRuleNat_Policy_3_1();
            if (has)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Maps a zone name to an interface through the zone table of the natBase argument; this
        /// parameter hides the field of the same name. The argument must be a NATTuningPAN, or the
        /// cast leaves null and the lookup throws.
        /// </summary>
        public string GetInterfaceFromZone(string zone, NATTuningBase natBase)
        {
            string intf = "";
            List<string> interfaces = new List<string>();
            NATTuningPAN natBasePAN = natBase as NATTuningPAN;
            // ContainsKey is checked before indexing, so an unknown zone returns an empty string
            // instead of throwing.
            if (natBasePAN.PANatZone.ContainsKey(zone))
            {
                interfaces = natBasePAN.PANatZone[zone].MappedIntf;
                // A null or empty MappedIntf list also yields an empty string; otherwise only the
                // first mapped interface is returned.
                if (interfaces != null && interfaces.Count > 0)
                {
                    intf = interfaces[0];
                }
            }
            return intf;
        }
        public string GenerateVIP()
        {
            ////////////////////////////Ext-range
            List<string> l_ExtRange = new List<string>();
            // Needs at least one NAT destination; only DstAddr[0] is converted. A bare IP becomes
            // a range with itself at both ends.
            if (TuningUtil.IsIPAddress(natRule.DstAddr[0]))
            {
                l_ExtRange.Add(natRule.DstAddr[0] + "-" + natRule.DstAddr[0]);
            }
            else if (TuningUtil.IsSubnet(natRule.DstAddr[0]))
            {
                string[] d_IpSlash = natRule.DstAddr[0].Split('/');
                if (d_IpSlash.Length == 2)
                {
                    // A /32 prefix is a single host, so it is written as ip-ip without calling
                    // GetIPRange. Other lengths are turned into a netmask and passed to
                    // GetIPRange. Convert.ToInt32 throws if the text after the slash is not an
                    // integer.
                    int m_Len = Convert.ToInt32(d_IpSlash[1]);
                    if (m_Len == 32)
                    {
                        l_ExtRange.Add(d_IpSlash[0] + "-" + d_IpSlash[0]);
                    }
                    else
                    {
                        string m_NetMask = TuningUtil.LenToMask(m_Len);
                        l_ExtRange.Add(TuningUtil.GetIPRange(d_IpSlash[0], m_NetMask));
                    }
                }
            }
            else if (natBase._FWAddressCollections.CheckPKConstrain(natRule.DstAddr[0]))
            {
                ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address not found.\r\n");
            }
            else
            {
                l_ExtRange = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.DstAddr[0]);
            }

            List<string> l_MappedRange = new List<string>();
            // The translated address is converted the same way, except that a prefix longer than
            // 32 matches neither branch. Nothing is then added and no VIP is built.
            if (TuningUtil.IsIPAddress(natRule.DstTransAddr))
            {
                l_MappedRange.Add(natRule.DstTransAddr + "-" + natRule.DstTransAddr);
            }
            else if (TuningUtil.IsSubnet(natRule.DstTransAddr))
            {
                string[] d_IpSlash = natRule.DstTransAddr.Split('/');
                if (d_IpSlash.Length == 2)
                {
                    int m_Len = Convert.ToInt32(d_IpSlash[1]);
                    if (m_Len < 32)
                    {
                        string m_NetMask = TuningUtil.LenToMask(m_Len);
                        l_MappedRange.Add(TuningUtil.GetIPRange(d_IpSlash[0], m_NetMask));
                    }
                    else if (m_Len == 32)
                    {
                        l_MappedRange.Add(d_IpSlash[0] + "-" + d_IpSlash[0]);
                    }
                }
            }
            else if (natBase._FWAddressCollections.CheckPKConstrain(natRule.DstTransAddr))
            {
                ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address not found.\r\n");
            }
            else
            {
                l_MappedRange = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.DstTransAddr);
            }
            // Both range lists must be non-empty; if either is empty, the format error is logged
            // and an empty string is returned.
            if (l_ExtRange.Count > 0 && l_MappedRange.Count > 0)
            {
                string[] extRange = l_ExtRange[0].Split('-');
                string[] mappedRange = l_MappedRange[0].Split('-');
                // Each first range must split on '-' into exactly two parts. Otherwise no VIP is
                // built, and unlike the empty case nothing is logged.
                if (extRange.Length == 2 && mappedRange.Length == 2)
                {
                    // Equal ends mean a single external address. Only this branch sets
                    // ExtInterface: with exactly one NAT source zone it is that zone's first
                    // interface, otherwise "any".
                    if (extRange[0] == extRange[1])
                    {
                        if (TuningUtil.IsIPAddress(extRange[0]))
                        {
                            VIP m_VIP = new VIP();
                            m_VIP.Name = "vip-" + natRule.DstAddr[0];
                            m_VIP.ExtIPStart = extRange[0];
                            m_VIP.ExtIPEnd = extRange[0];
                            // Only the start of the mapped range is used; its second part is never
                            // read.
                            m_VIP.MappedIPStart = mappedRange[0];
                            if (natRule.From.Count == 1)
                            {
                                m_VIP.ExtInterface = GetInterfaceFromZone(natRule.From[0], natBase);
                            }
                            else
                            {
                                m_VIP.ExtInterface = "any";
                            }

                            // The Apply methods build this same name, "vip-" plus the first NAT
                            // destination, on their own. Policy references therefore match the
                            // inserted VIP even though ApplyDestinationNatByRuleSet discards this
                            // return value.
                            natBase.InsertNatVIP(m_VIP.Name, m_VIP);
                            return m_VIP.Name;
                        }
                        else
                        {
                            ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for destination nat");
                        }
                    }
                    else
                    {
                        // Different ends give a range VIP. Both ends must be IP addresses, and no
                        // external interface is set on this path.
                        if (TuningUtil.IsIPAddress(extRange[0]) && TuningUtil.IsIPAddress(extRange[1]))
                        {
                            VIP m_VIP = new VIP();
                            m_VIP.Name = "vip-" + natRule.DstAddr[0];
                            m_VIP.ExtIPStart = extRange[0];
                            m_VIP.ExtIPEnd = extRange[1];
                            m_VIP.MappedIPStart = mappedRange[0];
                            natBase.InsertNatVIP(m_VIP.Name, m_VIP);
                            return m_VIP.Name;
                        }
                        else
                        {
                            ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for destination nat");
                        }
                    }
                }
            }
            else
            {
                ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address format not recognized.\r\n");
            }
            return "";
        }

        /// <summary>
        /// Creates address objects for the NAT rule's literal source addresses; nothing is done
        /// when the sources contain "any".
        /// </summary>
        public void GenerateSourceAddress()
        {
            if (natRule.SrcAddr.Contains("any"))
            {
                return;
            }
            foreach (string name in natRule.SrcAddr)
            {
                if (natBase._FWAddressCollections.CheckPKConstrain(name))
                {
                    if (TuningUtil.IsSubnet(name))
                    {
                        Address newAddr = new Address();
                        string[] addr = name.Split('/');
                        newAddr.Name = name;
                        newAddr.IP = addr[0];
                        newAddr.Netmask = TuningUtil.LenToMask(Convert.ToInt32(addr[1]));
                        natBase.InsertNatAddressIP(newAddr.Name, newAddr);
                    }
                    else if (TuningUtil.IsIPAddress(name))
                    {
                        // A plain IP is stored as a host address with mask 255.255.255.255.
                        Address newAddr = new Address();
                        newAddr.Name = name;
                        newAddr.IP = name;
                        newAddr.Netmask = "255.255.255.255";
                        natBase.InsertNatAddressIP(newAddr.Name, newAddr);
                    }
                }
            }
        }

        /// <summary>
        /// Applies case 1.1 and returns whether it matched. With exactly one policy destination,
        /// that entry is overwritten with the VIP name. Otherwise the policy is cloned, the clone's
        /// destinations become the VIP alone, and the clone is inserted with the original policy
        /// name. No ApplyRuleNat_Service call is made; the 1.1 predicate already requires the NAT
        /// service to be among the policy's services.
        /// </summary>
        public bool ApplyDestinationExactly_1_1(string package)
        {
            /*
             * 1) Every setting of <from-zone|to-zone|source|destination|application|static_nat> of a PAN rule must match 
             * with corresponding one in its FG rule.
             */
            bool has = DestinationRuleNat_Policy_1_1();
            if (has)
            {
                // Both branches give the same name, which is the one GenerateVIP registers.
                string vipName = "";
                if (fwRule.listDstAddr.Count == 1)
                {
                    vipName = "vip-" + natRule.DstAddr[0];
                }
                else
                {
                    vipName = "vip-" + natRule.DstAddr[0];
                }

                if (fwRule.listDstAddr.Count == 1)
                {
                    // Writes into the caller's policy. ApplyDestinationNatByRuleSet stops after
                    // the first successful case, so no later case sees the changed list.
                    fwRule.listDstAddr[0] = vipName;
                }
                else
                {
                    PolicyOrg newPolicy = new PolicyOrg();
                    newPolicy = fwRule.Clone();
                    // The clone takes the NAT rule's From and To zones when the NAT rule has a
                    // different number of source zones than the policy, or when the policy's first
                    // source interface is "any". Otherwise it keeps the policy's interfaces. With
                    // equal counts, index [0] is read, so both lists being empty would throw.
                    if (natRule.From.Count != newPolicy.listSrcIntf.Count || newPolicy.listSrcIntf[0].Equals("any"))
                    {
                        newPolicy.listSrcIntf = natRule.From;
                        newPolicy.listDstIntf = natRule.To;
                    }
                    newPolicy.listDstAddr.Clear();
                    newPolicy.listDstAddr.Add(vipName);
                    // GetAutoGenComment labels the clone; on this path the original policy itself
                    // is left unchanged.
                    newPolicy.strAutoGenComment = GetAutoGenComment();
                    InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
                }
            }
            return has;
        }

        /// <summary>
        /// Case 2.1 rewrites exactly as 1.1, except that a clone is also passed to
        /// ApplyRuleNat_Service before insertion. The in-place single-destination path does not
        /// call it.
        /// </summary>
        public bool ApplyDestinationExactly_2_1(string package)
        {
            //2.1
            //  All the items of<from-zone|to-zone|source|destination > must match. And the <application|static_nat> of PAN rule
            //must be coverd by the ones of FG rule.
            bool has = DestinationRuleNat_Policy_2_1();
            if (has)
            {
                string vipName = "";
                if (fwRule.listDstAddr.Count == 1)
                {
                    vipName = "vip-" + natRule.DstAddr[0];
                }
                else
                {
                    vipName = "vip-" + natRule.DstAddr[0];
                }

                if (fwRule.listDstAddr.Count == 1)
                {
                    fwRule.listDstAddr[0] = vipName;
                }
                else
                {
                    PolicyOrg newPolicy = new PolicyOrg();
                    newPolicy = fwRule.Clone();
                    if (natRule.From.Count != newPolicy.listSrcIntf.Count || newPolicy.listSrcIntf[0].Equals("any"))
                    {
                        newPolicy.listSrcIntf = natRule.From;
                        newPolicy.listDstIntf = natRule.To;
                    }
                    newPolicy.listDstAddr.Clear();
                    newPolicy.listDstAddr.Add(vipName);
                    newPolicy.strAutoGenComment = GetAutoGenComment();
                    ApplyRuleNat_Service(newPolicy);
                    InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
                }
            }
            return has;
        }

        /// <summary>
        /// Case 2.2 uses the same rewrite as 2.1. On the single-destination path the policy keeps
        /// its wildcard source and only its destination is overwritten.
        /// </summary>
        public bool ApplyDestinationPartially_2_2(string package)
        {
            bool has = DestinationRuleNat_Policy_2_2();
            if (has)
            {
                string vipName = "";
                if (fwRule.listDstAddr.Count == 1)
                {
                    vipName = "vip-" + natRule.DstAddr[0];
                }
                else
                {
                    vipName = "vip-" + natRule.DstAddr[0];
                }
                if (fwRule.listDstAddr.Count == 1)
                {
                    fwRule.listDstAddr[0] = vipName;
                }
                else
                {
                    PolicyOrg newPolicy = new PolicyOrg();
                    newPolicy = fwRule.Clone();
                    if (natRule.From.Count != newPolicy.listSrcIntf.Count || newPolicy.listSrcIntf[0].Equals("any"))
                    {
                        newPolicy.listSrcIntf = natRule.From;
                        newPolicy.listDstIntf = natRule.To;
                    }
                    newPolicy.listDstAddr.Clear();
                    newPolicy.listDstAddr.Add(vipName);
                    newPolicy.strAutoGenComment = GetAutoGenComment();
                    ApplyRuleNat_Service(newPolicy);
                    InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
                }
            }
            return has;
        }
        /// <summary>
        /// Case 2.3 overwrites in place only when the policy's single destination is literally the
        /// NAT rule's first destination. A match found by CheckAddressName without literal equality
        /// takes the clone path.
        /// </summary>
        public bool ApplyDestinationPartially_2_3(string package)
        {
            bool has = DestinationRuleNat_Policy_2_3();
            if (has)
            {
                string vipName = "";
                if (fwRule.listDstAddr.Count == 1)
                {
                    vipName = "vip-" + natRule.DstAddr[0];
                }
                else
                {
                    vipName = "vip-" + natRule.DstAddr[0];
                }
                if (fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr.Contains(natRule.DstAddr[0]))
                {
                    fwRule.listDstAddr[0] = vipName;
                }
                else
                {
                    PolicyOrg newPolicy = new PolicyOrg();
                    newPolicy = fwRule.Clone();
                    if (natRule.From.Count != newPolicy.listSrcIntf.Count || newPolicy.listSrcIntf[0].Equals("any"))
                    {
                        newPolicy.listSrcIntf = natRule.From;
                        newPolicy.listDstIntf = natRule.To;
                    }
                    newPolicy.listDstAddr.Clear();
                    newPolicy.listDstAddr.Add(vipName);
                    newPolicy.strAutoGenComment = GetAutoGenComment();
                    ApplyRuleNat_Service(newPolicy);
                    InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
                }
            }
            return has;
        }
        /// <summary>
        /// The 2.4 predicate already required "all" among the policy destinations. The in-place
        /// test below therefore fails after a match, and the policy is cloned.
        /// </summary>
        public bool ApplyDestinationContent_2_4(string package)
        {
            bool has = DestinationRuleNat_Policy_2_4();
            if (has)
            {
                string vipName = "";
                if (fwRule.listDstAddr.Count == 1)
                {
                    vipName = "vip-" + natRule.DstAddr[0];
                }
                else
                {
                    vipName = "vip-" + natRule.DstAddr[0];
                }
                if (fwRule.listDstAddr.Count == 1 && !fwRule.listDstAddr.Contains("all") &&
                    TuningUtil.ListEqual(fwRule.listSrcAddr, natRule.SrcAddr))
                {
                    fwRule.listDstAddr[0] = vipName;
                }
                else
                {
                    PolicyOrg newPolicy = new PolicyOrg();
                    newPolicy = fwRule.Clone();
                    if (natRule.From.Count != newPolicy.listSrcIntf.Count || newPolicy.listSrcIntf[0].Equals("any"))
                    {
                        newPolicy.listSrcIntf = natRule.From;
                        newPolicy.listDstIntf = natRule.To;
                    }
                    // If the policy source holds "all", it is replaced by the NAT sources.
                    // Otherwise, unless the NAT sources contain "any", the clone keeps only the
                    // names both lists share, from GetListNameOverlap. With "any" among the NAT
                    // sources, the cloned sources stay as they were.
                    if (fwRule.listSrcAddr.Contains("all"))
                    {
                        newPolicy.listSrcAddr = natRule.SrcAddr;
                    }
                    else if (!natRule.SrcAddr.Contains("any"))
                    {
                        newPolicy.listSrcAddr = TuningUtil.GetListNameOverlap(fwRule.listSrcAddr, natRule.SrcAddr);
                    }
                    newPolicy.listDstAddr.Clear();
                    newPolicy.listDstAddr.Add(vipName);
                    newPolicy.strAutoGenComment = GetAutoGenComment();
                    ApplyRuleNat_Service(newPolicy);
                    InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
                }
            }
            return has;
        }

        /// <summary>
        /// Case 2.5 shares 2.4's destination rule, so a match also always takes the clone path.
        /// Source narrowing is skipped when CheckGeographyName reports names from natBase's
        /// geography address book among the policy sources.
        /// </summary>
        public bool ApplyDestinationContent_2_5(string package)
        {
            bool has = DestinationRuleNat_Policy_2_5();
            if (has)
            {
                string vipName = "";
                if (fwRule.listDstAddr.Count == 1)
                {
                    vipName = "vip-" + natRule.DstAddr[0];
                }
                else
                {
                    vipName = "vip-" + natRule.DstAddr[0];
                }
                if (fwRule.listDstAddr.Count == 1 && !fwRule.listDstAddr.Contains("all") &&
                    TuningUtil.ListEqual(fwRule.listSrcAddr, natRule.SrcAddr))
                {
                    fwRule.listDstAddr[0] = vipName;
                }
                else
                {
                    PolicyOrg newPolicy = new PolicyOrg();
                    newPolicy = fwRule.Clone();
                    List<string> keys = new List<string>(natBase.GeographyAddressBook.Keys);
                    if (natRule.From.Count != newPolicy.listSrcIntf.Count || newPolicy.listSrcIntf[0].Equals("any"))
                    {
                        newPolicy.listSrcIntf = natRule.From;
                        newPolicy.listDstIntf = natRule.To;
                    }
                    if (!CheckGeographyName(fwRule.listSrcAddr, keys))
                    {
                        if (fwRule.listSrcAddr.Contains("all"))
                        {
                            newPolicy.listSrcAddr = natRule.SrcAddr;
                        }
                        else if (!CheckGeographyName(fwRule.listSrcAddr, keys))
                        {
                            newPolicy.listSrcAddr = TuningUtil.GetListNameOverlap(fwRule.listSrcAddr, natRule.SrcAddr);
                        }
                    }
                    newPolicy.listDstAddr.Clear();
                    newPolicy.listDstAddr.Add(vipName);
                    newPolicy.strAutoGenComment = GetAutoGenComment();
                    ApplyRuleNat_Service(newPolicy);
                    InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
                }
            }
            return has;
        }
        /// <summary>
        /// Case 2.6 can match without "all" in the destinations. In-place rewriting is possible
        /// here when the policy has one non-"all" destination and its sources equal the NAT
        /// sources.
        /// </summary>
        public bool ApplyDestinationContent_2_6(string package)
        {
            bool has = DestinationRuleNat_Policy_2_6();
            if (has)
            {
                string vipName = "";
                if (fwRule.listDstAddr.Count == 1)
                {
                    vipName = "vip-" + natRule.DstAddr[0];
                }
                else
                {
                    vipName = "vip-" + natRule.DstAddr[0];
                }
                if (fwRule.listDstAddr.Count == 1 && !fwRule.listDstAddr.Contains("all") &&
                   TuningUtil.ListEqual(fwRule.listSrcAddr, natRule.SrcAddr))
                {
                    fwRule.listDstAddr[0] = vipName;
                }
                else
                {
                    PolicyOrg newPolicy = new PolicyOrg();
                    newPolicy = fwRule.Clone();
                    List<string> keys = new List<string>(natBase.GeographyAddressBook.Keys);
                    if (natRule.From.Count != newPolicy.listSrcIntf.Count || newPolicy.listSrcIntf[0].Equals("any"))
                    {
                        newPolicy.listSrcIntf = natRule.From;
                        newPolicy.listDstIntf = natRule.To;
                    }
                    if (!CheckGeographyName(fwRule.listSrcAddr, keys))
                    {
                        if (fwRule.listSrcAddr.Contains("all"))
                        {
                            newPolicy.listSrcAddr = natRule.SrcAddr;
                        }
                        else if (!CheckGeographyName(fwRule.listSrcAddr, keys))
                        {
                            newPolicy.listSrcAddr = TuningUtil.GetListNameOverlap(fwRule.listSrcAddr, natRule.SrcAddr);
                        }
                    }
                    // Unless the NAT service contains the substring "any" (a case-sensitive test),
                    // the clone's services are replaced by the NAT rule's single service before
                    // ApplyRuleNat_Service runs.
                    if (!natRule.Service.Contains("any"))
                    {
                        newPolicy.listService.Clear();
                        newPolicy.listService.Add(natRule.Service);
                    }
                    newPolicy.listDstAddr.Clear();
                    newPolicy.listDstAddr.Add(vipName);
                    newPolicy.strAutoGenComment = GetAutoGenComment();
                    ApplyRuleNat_Service(newPolicy);
                    InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
                }
            }
            return has;
        }

        /// <summary>
        /// After the zone checks, always generates the VIP and source addresses, whether or not a
        /// case applies later. It then tries the Apply methods from 1.1 to 2.6 and stops at the
        /// first that returns true. Every path returns listNatPolicy, the list the constructor
        /// created.
        /// </summary>
        public List<PolicyOrg> ApplyDestinationNatByRuleSet(string package)
        {
            bool m_ignoreZone = CheckFromZone(fwRule.listSrcIntf);
            bool o_ignoreZone = CheckToZone(fwRule.listDstIntf);
            // When a zone check fails, nothing is generated and the list is returned as it stands.
            if (!m_ignoreZone || !o_ignoreZone)
            {
                return listNatPolicy;
            }
            //VIP generation must be placed before 1.1. Otherwise, the sign of fwRule.listDstAddr 
            //may be changed by 1.1 which will make 2.1~2.6 fail.
            GenerateVIP();
            // Source addresses are also created before any rewrite, so cloned policies can refer
            // to them by name.
            GenerateSourceAddress();

            bool has = ApplyDestinationExactly_1_1(package);
            if (has)
            {
                return listNatPolicy;
            }
            has = ApplyDestinationExactly_2_1(package);
            if (has)
            {
                return listNatPolicy;
            }
            has = ApplyDestinationPartially_2_2(package);
            if (has)
            {
                return listNatPolicy;
            }
            has = ApplyDestinationPartially_2_3(package);
            if (has)
            {
                return listNatPolicy;
            }
            has = ApplyDestinationContent_2_4(package);
            if (has)
            {
                return listNatPolicy;
            }
            has = ApplyDestinationContent_2_5(package);
            if (has)
            {
                return listNatPolicy;
            }
            has = ApplyDestinationContent_2_6(package);
            if (has)
            {
                return listNatPolicy;
            }
            // No case matched, so the policy is unchanged, but the VIP and address inserts made
            // above are not undone.
            return listNatPolicy;
        }
    }
}
