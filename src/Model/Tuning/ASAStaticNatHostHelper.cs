/*
 * Matches one firewall policy (fwRule) against one ASA object static NAT of host pattern and, for
 * the first rule that matches, rewrites the policy or adds a derived NAT policy. The private
 * StaticNat_Policy checks look at the policy from two sides. Destination checks compare its source
 * interface, destinations and first service with the NAT's mapped side. Source checks compare them
 * with the real side. CheckOverlap runs the checks alone, while ApplyStaticNatByRuleSet runs the
 * matching Apply methods in the same order and stops at the first success, using GenerateVIP for
 * the VIP each needs.
 */
namespace DalneTec.Model.Tuning
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// natStatic, fwRule and natBase are inherited fields. Every check reads them, and the Apply
    /// methods change fwRule and add VIPs, pools and NAT policies through natBase.
    /// </summary>
    public class ASAStaticNatHostHelper : ASAStaticNatHelper
    {
        public ASAStaticNatHostHelper(CiscoASAStaticNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // The depth is fixed per instance from the ObjectStaticNat entry of natBase's table.
            // It is read after the base constructor has run, because natBase is inherited. It
            // gates CheckOverlap and the content-level rules of ApplyStaticNatByRuleSet.
            natMergeDepth = natBase.ASANatMergeDepth[CiscoASANATType.ObjectStaticNat];
        }

        #region Destination NAT condition

        /// <summary>
        /// Exact destination match has three parts. The policy must come in through the NAT's
        /// mapped interface and list the mapped address itself among its destinations. Its first
        /// service must also overlap the NAT's service in the destination direction (the true
        /// argument). Only listService[0] is compared, so the policy needs at least one service
        /// entry.
        /// </summary>
        private bool StaticNat_Policy_1_1()
        {
            bool bSrcIntfMatch = natStatic.CheckSrcIntfMatch(fwRule, natStatic.MappedIF, natBase);
            // Contains compares list entries as exact strings. Looser forms of the same address
            // are left to the name check of 1_2 and the content check of 1_3.
            bool bDstAddrMap = fwRule.listDstAddr.Contains(natStatic.MappedAddr);
            bool bServMap = natStatic.CheckServiceOverlap(fwRule.listService[0], natBase, true);

            if (bSrcIntfMatch && bDstAddrMap && bServMap)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same as 1_1, except that the mapped address is matched through CheckAddressName instead
        /// of as an exact list entry.
        /// </summary>
        private bool StaticNat_Policy_1_2()
        {
            bool bSrcIntfMatch = natStatic.CheckSrcIntfMatch(fwRule, natStatic.MappedIF, natBase);
            bool bDstAddrMap = CheckAddressName(natStatic.MappedAddr, fwRule.listDstAddr);
            bool bServMap = natStatic.CheckServiceOverlap(fwRule.listService[0], natBase, true);

            if (bSrcIntfMatch && bDstAddrMap && bServMap)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Content-level destination match. When RestrictedAddressMatch is set on the current
        /// convert job, a destination of "all" disqualifies the policy at once. When it is not set,
        /// "all" counts as matching the mapped address on its own. In other cases
        /// CheckAddressContent compares the mapped address with the destination list.
        /// </summary>
        private bool StaticNat_Policy_1_3()
        {
            // The flag is read from the current convert job on every call, so it holds for all
            // policies of that job.
            bool RestrictedAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;

            if (RestrictedAddressMatch)
            {
                if (fwRule.listDstAddr.Contains("all"))
                {
                    return false;
                }
            }

            bool bSrcIntfMatch = natStatic.CheckSrcIntfMatch(fwRule, natStatic.MappedIF, natBase);
            // Example: destinations {"all"} with the flag off give true here without calling
            // CheckAddressContent, because || short-circuits.
            bool bDstAddrMap = fwRule.listDstAddr.Contains("all")
                || CheckAddressContent(natStatic.MappedAddr, fwRule.listDstAddr);
            bool bServMap = natStatic.CheckServiceOverlap(fwRule.listService[0], natBase, true);

            if (bSrcIntfMatch && bDstAddrMap && bServMap)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Matches only when the destination list is exactly one entry equal to the NAT's
        /// ObjectName. For example, {ObjectName, "x"} fails because Count is 2. This single-entry
        /// shape is what lets ApplyDestinationExact_1_4 rewrite the policy in place.
        /// </summary>
        private bool StaticNat_Policy_1_4()
        {
            bool bSrcIntfMatch = natStatic.CheckSrcIntfMatch(fwRule, natStatic.MappedIF, natBase);
            bool bDstAddrMap = fwRule.listDstAddr.Contains(natStatic.ObjectName)
                && (fwRule.listDstAddr.Count == 1);
            bool bServMap = natStatic.CheckServiceOverlap(fwRule.listService[0], natBase, true);

            if (bSrcIntfMatch && bDstAddrMap && bServMap)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Like 1_4, but ObjectName is matched through CheckAddressName and the number of
        /// destinations is not limited.
        /// </summary>
        private bool StaticNat_Policy_1_5()
        {
            bool bSrcIntfMatch = natStatic.CheckSrcIntfMatch(fwRule, natStatic.MappedIF, natBase);
            bool bDstAddrMap = CheckAddressName(natStatic.ObjectName, fwRule.listDstAddr);
            bool bServMap = natStatic.CheckServiceOverlap(fwRule.listService[0], natBase, true);

            if (bSrcIntfMatch && bDstAddrMap && bServMap)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Content check on ObjectName, with the same handling of "all" as 1_3. It is rejected
        /// outright when RestrictedAddressMatch is set and accepted as a match otherwise.
        /// </summary>
        private bool StaticNat_Policy_1_6()
        {
            bool RestrictedAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;

            if (RestrictedAddressMatch)
            {
                if (fwRule.listDstAddr.Contains("all"))
                {
                    return false;
                }
            }

            bool bSrcIntfMatch = natStatic.CheckSrcIntfMatch(fwRule, natStatic.MappedIF, natBase);
            bool bDstAddrMap = fwRule.listDstAddr.Contains("all")
                || CheckAddressContent(natStatic.ObjectName, fwRule.listDstAddr);
            bool bServMap = natStatic.CheckServiceOverlap(fwRule.listService[0], natBase, true);

            if (bSrcIntfMatch && bDstAddrMap && bServMap)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region Source NAT condition

        /// <summary>
        /// Source-side exact match. The policy's source interface is checked against the NAT's real
        /// interface, and its source list must contain the real address. The service overlap is
        /// tested with false, the source direction.
        /// </summary>
        private bool StaticNat_Policy_2_1()
        {
            bool bSrcIntfMatch = natStatic.CheckSrcIntfMatch(fwRule, natStatic.RealIF, natBase);
            bool bSrcAddrMap = fwRule.listSrcAddr.Contains(natStatic.RealAddr);
            bool bServMap = natStatic.CheckServiceOverlap(fwRule.listService[0], natBase, false);

            if (bSrcIntfMatch && bSrcAddrMap && bServMap)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same as 2_1, with the real address matched by CheckAddressName instead of an exact list
        /// entry.
        /// </summary>
        private bool StaticNat_Policy_2_2()
        {
            bool bSrcIntfMatch = natStatic.CheckSrcIntfMatch(fwRule, natStatic.RealIF, natBase);
            bool bSrcAddrMap = CheckAddressName(natStatic.RealAddr, fwRule.listSrcAddr);
            bool bServMap = natStatic.CheckServiceOverlap(fwRule.listService[0], natBase, false);

            if (bSrcIntfMatch && bSrcAddrMap && bServMap)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Content-level source check. "All" in the source list is treated as in 1_3: a rejection
        /// when RestrictedAddressMatch is set, a match otherwise.
        /// </summary>
        private bool StaticNat_Policy_2_3()
        {
            bool RestrictedAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;

            if (RestrictedAddressMatch)
            {
                if (fwRule.listSrcAddr.Contains("all"))
                {
                    return false;
                }
            }

            bool bSrcIntfMatch = natStatic.CheckSrcIntfMatch(fwRule, natStatic.RealIF, natBase);
            bool bSrcAddrMap = fwRule.listSrcAddr.Contains("all")
                || CheckAddressContent(natStatic.RealAddr, fwRule.listSrcAddr);
            bool bServMap = natStatic.CheckServiceOverlap(fwRule.listService[0], natBase, false);

            if (bSrcIntfMatch && bSrcAddrMap && bServMap)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        /*************** Common Behavior ****************/

        #region Overlap Check

        /// <summary>
        /// Check the given nat-policy is matching with object-nat, which pattern is "host".
        /// </summary>
        /// <returns></returns>
        public override bool CheckOverlap()
        {
            // The order of checks must stay the same as in ApplyStaticNatByRuleSet, so that this
            // method answers true when that method would apply some rule (a destination rule
            // still applies nothing when no VIP can be built). Exact and name checks run first,
            // and the content checks run only at Content depth.
            try
            {
                // Off disables every rule, so no policy is reported as overlapping.
                if (natMergeDepth == NATMergeDepth.Off)
                {
                    return false;
                }

                // Any depth other than Name or Content skips all checks and ends at false.
                if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
                {
                    bool bMatch = StaticNat_Policy_1_1();
                    if (bMatch)
                    {
                        return true;
                    }
                    
                    bMatch = StaticNat_Policy_1_2();
                    if (bMatch)
                    {
                        return true;
                    }

                    bMatch = StaticNat_Policy_1_4();
                    if (bMatch)
                    {
                        return true;
                    }
                    
                    bMatch = StaticNat_Policy_1_5();
                    if (bMatch)
                    {
                        return true;
                    }

                    bMatch = StaticNat_Policy_2_1();
                    if (bMatch)
                    {
                        return true;
                    }

                    bMatch = StaticNat_Policy_2_2();
                    if (bMatch)
                    {
                        return true;
                    }

                    // The content checks come last, so an exact or name match is reported before a
                    // looser one.
                    if (natMergeDepth == NATMergeDepth.Content)
                    {
                        bMatch = StaticNat_Policy_1_3();
                        if (bMatch)
                        {
                            return true;
                        }

                        bMatch = StaticNat_Policy_1_6();
                        if (bMatch)
                        {
                            return true;
                        }

                        bMatch = StaticNat_Policy_2_3();
                        if (bMatch)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
            catch (Exception e)
            {
                // The message is logged before the exception is rethrown, so a failure here both
                // reaches the converter log and stops the caller.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }

        #endregion

        #region Behavior

        /// <summary>
        /// Builds one VIP from the NAT's mapped address range, used as the external side, and the
        /// first range of its real address, used as the internal side. It stores the VIP in natBase
        /// and returns its name, or returns an empty string when no VIP is built. Example: mapped
        /// range "A-A", real range "B-B" and a first service of tcp with destination ports "80-80".
        /// These give a VIP named "vip-A_80" with ExtIP A to A, MappedIPStart B and ports 80 to 80
        /// forwarded.
        /// </summary>
        public string GenerateVIP()
        {
            try
            {
                // Stays empty when the mapped side yields more than one range. A multi-range
                // mapping therefore produces no VIP, and the calling destination rules return
                // false.
                string vipEntry = "";

                List<string> listRangedMappedAddr = natStatic.GetMappedAddrRange(
                    natStatic.MappedAddr, natStatic.MappedType, natBase);

                // Only the first real range is used as the internal address. Any further ranges of
                // the real address are not looked at.
                List<string> listRangeddAddr = natBase._FWAddressCollections.GetRangeFormatAddress(
                    natStatic.RealAddr);
                // An empty range list on either side yields "". Callers then leave the policy's
                // destination as it is and add no implied object.
                if (listRangeddAddr.Count == 0 || listRangedMappedAddr.Count == 0)
                {
                    return "";
                }

                string strRangeddAddr = listRangeddAddr[0];
                // Ranges are expected as "start-end". A value without exactly two parts is only
                // logged, and the code goes on with part 0.
                string[] strMappedIPAddr = strRangeddAddr.Split(new char[] { '-' });
                if (strMappedIPAddr.Length != 2)
                {
                    ConverterManager.Instance.CurrentLogger.Error(
                        "Illegal translated destination address " + natStatic.RealAddr + "\r\n");
                }

                // Only a single mapped range is turned into a VIP.
                if (listRangedMappedAddr.Count == 1)
                {
                    string strRangedMappedAddr = listRangedMappedAddr[0];
                    string[] strMappedOrgAddr = strRangedMappedAddr.Split(new char[] { '-' });
                    if (strMappedOrgAddr.Length != 2)
                    {
                        ConverterManager.Instance.CurrentLogger.Error(
                            "Illegal original destination address " + natStatic.MappedAddr + "\r\n");
                    }

                    VIP vip = new VIP();
                    // The name is built from the external start address, so two NAT entries with
                    // the same mapped start and the same port produce the same name.
                    vip.Name = "vip-" + strMappedOrgAddr[0];
                    vip.ExtIPStart = strMappedOrgAddr[0];
                    vip.ExtIPEnd = strMappedOrgAddr[1];
                    // Mapped interfaces not found in ASANatIF get "any" as the external interface.
                    if (natBase.ASANatIF.ContainsKey(natStatic.MappedIF))
                    {
                        vip.ExtInterface = natBase.ASANatIF[natStatic.MappedIF].MappedName;
                    }
                    else
                    {
                        vip.ExtInterface = "any";
                    }
                    vip.MappedIPStart = strMappedIPAddr[0];

                    // Port forwarding is taken only from the first service. It applies only when
                    // the list is non-empty and has no "ALL" entry, and only for tcp or udp with a
                    // two-part destination port range. In every other case the VIP maps the
                    // address alone.
                    if (fwRule.listService.Count > 0 && !fwRule.listService.Contains("ALL"))
                    {
                        List<ServiceValueRange> servRange = natBase._FWServiceCollections.GetRangeFormatService(fwRule.listService[0]);
                        if (servRange.Count > 0)
                        {
                            ServiceValueRange sRange = servRange[0];
                            if (sRange.strType == "tcp" || sRange.strType == "udp")
                            {
                                string[] strDstPortRange = sRange.strDstPortRange.Split(new char[] { '-' });
                                if (strDstPortRange.Length == 2)
                                {
                                    // External and mapped ports are the same range, so the VIP
                                    // forwards ports without translating them.
                                    vip.PortForward = "enable";
                                    vip.Protocol = sRange.strType;
                                    vip.ExtPortStart = strDstPortRange[0];
                                    vip.ExtPortEnd = strDstPortRange[1];
                                    vip.MappedPortStart = strDstPortRange[0];
                                    vip.MappedPortEnd = strDstPortRange[1];
                                    // A single port adds one suffix, for example "80-80" gives
                                    // "_80". A range such as "1000-2000" gives "_1000_2000".
                                    if (strDstPortRange[0] == strDstPortRange[1])
                                    {
                                        vip.Name += "_" + vip.ExtPortStart;
                                    }
                                    else
                                    {
                                        vip.Name += "_" + vip.ExtPortStart + "_" + vip.ExtPortEnd;
                                    }
                                }
                            }
                        }
                    }
                    // The VIP is stored before its name is returned, so callers can refer to it by
                    // that name at once.
                    natBase.InsertNatVIP(vip.Name, vip);
                    return vip.Name;
                }

                return vipEntry;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }

        /// <param name="package"></param>
        /// <returns></returns>
        public bool ApplyDestinationExact_1_1(string package)
        {
            // Checks the exact destination match first and builds a VIP only after it. A false
            // return at either step leaves fwRule unchanged, so ApplyStaticNatByRuleSet can go on
            // to the next rule.
            bool bMatch = StaticNat_Policy_1_1();
            if (!bMatch)
            {
                return false;
            }

            /// Step: insert vip
            string vipEntry = GenerateVIP();
            if (string.IsNullOrEmpty(vipEntry))
            {
                return false;
            }

            /// The VIP object wasn't used by nat-policy, it will be generated by 
            /// global setting "one nat-policy for each vip".
            if (UseCentralNat)
            {
                if (fwRule.listImpliedObject == null)
                {
                    fwRule.listImpliedObject = new List<string>();
                }

                fwRule.listImpliedObject.Add(vipEntry);
            }
            else
            {
                // Without central NAT, a sole destination is replaced in place by the VIP name.
                // For example, {MappedAddr} becomes {"vip-A"}.
                if (fwRule.listDstAddr.Count == 1)
                {
                    fwRule.listDstAddr[0] = vipEntry;
                }
                else
                {
                    /// Step: insert NAT-policy into top of rule list
                    PolicyOrg nat_Org = new PolicyOrg();
                    // With several destinations the policy is split into a clone. The clone keeps
                    // everything except its pool names and gets the VIP as its only destination.
                    // Its destination interfaces become those associated with ObjectName, and it
                    // is added through InsertNatPolicy under the original's strOrigName.
                    nat_Org = fwRule.Clone();
                    nat_Org.listPoolName = new List<string>();
                    nat_Org.listDstAddr.Clear();
                    nat_Org.listDstAddr.Add(vipEntry);
                    nat_Org.listDstIntf = natBase._FWAddressCollections.GetAssociatedIntf(natStatic.ObjectName);

                    InsertNatPolicy(package, fwRule.strOrigName, nat_Org);

                    // The original then drops ObjectName from its destinations and is flagged
                    // bRevised. When ObjectName is not among them, the original stays as it was.
                    if (fwRule.listDstAddr.Contains(natStatic.ObjectName))
                    {
                        fwRule.listDstAddr.Remove(natStatic.ObjectName);
                        fwRule.bRevised = true;
                    }
                }
            }

            return bMatch;
        }

        /// <param name="package"></param>
        /// <returns></returns>
        public bool ApplyDestinationExact_1_2(string package)
        {
            // Name-level destination match that never edits the original policy. Without central
            // NAT, a copy carrying the VIP is added through InsertNatPolicy instead.
            bool bMatch = StaticNat_Policy_1_2();
            if (!bMatch)
            {
                return false;
            }

            /// Step: insert vip
            string vipEntry = GenerateVIP();
            if (string.IsNullOrEmpty(vipEntry))
            {
                return false;
            }

            /// The VIP object wasn't used by nat-policy, it will be generated by 
            /// global setting "one nat-policy for each vip".
            if (UseCentralNat)
            {
                if (fwRule.listImpliedObject == null)
                {
                    fwRule.listImpliedObject = new List<string>();
                }

                fwRule.listImpliedObject.Add(vipEntry);
            }
            else
            {
                /// Step: insert NAT-policy into top of rule list
                PolicyOrg nat_Org = fwRule.Clone();

                // The copy's destination interface becomes the name mapped for the NAT's real
                // interface. When that interface is unknown, the copy keeps the original
                // destination interfaces.
                if (natBase.ASANatIF.ContainsKey(natStatic.RealIF))
                {
                    nat_Org.listDstIntf.Clear();
                    nat_Org.listDstIntf.Add(natBase.ASANatIF[natStatic.RealIF].MappedName);
                }
                nat_Org.listDstAddr.Clear();
                nat_Org.listDstAddr.Add(vipEntry);
                // UpdateNATType(false, true, SNATType.Non) is the same setting every destination
                // rule in this class applies to the policy it produces.
                nat_Org.UpdateNATType(false, true, SNATType.Non);
                // The new comment is the original comment plus the NAT's Comment entries joined by
                // '-'. For example, "web" with entries {"a","b"} gives "web applied by a-b".
                nat_Org.strAutoGenComment = nat_Org.strComment
                    + " applied by " + string.Join("-", natStatic.Comment);

                InsertNatPolicy(package, fwRule.strOrigName, nat_Org);
            }

            return bMatch;
        }

        /// <summary>
        /// Content-level counterpart of 1_2, reached only at Content depth. It builds the same
        /// added copy, so a destination of "all" (when the flag allows it) also gets a copy
        /// pointing at the VIP.
        /// </summary>
        public bool ApplyDestinationContent_1_3(string package)
        {
            bool bMatch = StaticNat_Policy_1_3();
            if (!bMatch)
            {
                return false;
            }

            /// Step: insert vip
            string vipEntry = GenerateVIP();
            if (string.IsNullOrEmpty(vipEntry))
            {
                return false;
            }

            /// The VIP object wasn't used by nat-policy, it will be generated by 
            /// global setting "one nat-policy for each vip".
            if (UseCentralNat)
            {
                if (fwRule.listImpliedObject == null)
                {
                    fwRule.listImpliedObject = new List<string>();
                }

                fwRule.listImpliedObject.Add(vipEntry);
            }
            else
            {
                /// Step: insert NAT-policy into top of rule list
                PolicyOrg nat_Org = fwRule.Clone();

                if (natBase.ASANatIF.ContainsKey(natStatic.RealIF))
                {
                    nat_Org.listDstIntf.Clear();
                    nat_Org.listDstIntf.Add(natBase.ASANatIF[natStatic.RealIF].MappedName);
                }
                nat_Org.listDstAddr.Clear();
                nat_Org.listDstAddr.Add(vipEntry);
                nat_Org.UpdateNATType(false, true, SNATType.Non);
                nat_Org.strAutoGenComment = nat_Org.strComment
                    + " applied by " + string.Join("-", natStatic.Comment);

                InsertNatPolicy(package, fwRule.strOrigName, nat_Org);
            }

            return bMatch;
        }

        /// <summary>
        /// Because 1_4 guarantees that the only destination is ObjectName, this rule edits fwRule
        /// itself instead of adding a copy. The destination interface, destination address, NAT
        /// type and generated comment are all overwritten in place.
        /// </summary>
        public bool ApplyDestinationExact_1_4(string package)
        {
            /// Step 1: check whether the datastructure of nat-policy is exactly matching with static nat rule
            bool bMatch = StaticNat_Policy_1_4();
            if (!bMatch)
            {
                return false;
            }

            /// Step: insert vip
            string vipEntry = GenerateVIP();
            if (string.IsNullOrEmpty(vipEntry))
            {
                return false;
            }

            /// The VIP object wasn't used by nat-policy, it will be generated by 
            /// global setting "one nat-policy for each vip".
            if (UseCentralNat)
            {
                if (fwRule.listImpliedObject == null)
                {
                    fwRule.listImpliedObject = new List<string>();
                }

                fwRule.listImpliedObject.Add(vipEntry);
            }
            else
            {
                if (natBase.ASANatIF.ContainsKey(natStatic.RealIF))
                {
                    fwRule.listDstIntf.Clear();
                    fwRule.listDstIntf.Add(natBase.ASANatIF[natStatic.RealIF].MappedName);
                }
                fwRule.listDstAddr.Clear();
                fwRule.listDstAddr.Add(vipEntry);
                fwRule.UpdateNATType(false, true, SNATType.Non);
                fwRule.strAutoGenComment = fwRule.strComment
                    + " applied by " + string.Join("-", natStatic.Comment);
            }

            return bMatch;
        }

        /// <summary>
        /// Matches ObjectName at name level as 1_4 does, but other destinations may be present. It
        /// therefore adds a copy with the VIP, as 1_2 does, and leaves the original policy
        /// untouched.
        /// </summary>
        public bool ApplyDestinationExact_1_5(string package)
        {
            /// Step 1: check whether the datastructure of nat-policy is exactly matching with static nat rule
            bool bMatch = StaticNat_Policy_1_5();
            if (!bMatch)
            {
                return false;
            }

            /// Step: insert vip
            string vipEntry = GenerateVIP();
            if (string.IsNullOrEmpty(vipEntry))
            {
                return false;
            }

            /// The VIP object wasn't used by nat-policy, it will be generated by 
            /// global setting "one nat-policy for each vip".
            if (UseCentralNat)
            {
                if (fwRule.listImpliedObject == null)
                {
                    fwRule.listImpliedObject = new List<string>();
                }

                fwRule.listImpliedObject.Add(vipEntry);
            }
            else
            {
                /// Step: insert NAT-policy into top of rule list
                PolicyOrg nat_Org = fwRule.Clone();

                if (natBase.ASANatIF.ContainsKey(natStatic.RealIF))
                {
                    nat_Org.listDstIntf.Clear();
                    nat_Org.listDstIntf.Add(natBase.ASANatIF[natStatic.RealIF].MappedName);
                }
                nat_Org.listDstAddr.Clear();
                nat_Org.listDstAddr.Add(vipEntry);
                nat_Org.UpdateNATType(false, true, SNATType.Non);
                nat_Org.strAutoGenComment = nat_Org.strComment
                    + " applied by " + string.Join("-", natStatic.Comment);

                InsertNatPolicy(package, fwRule.strOrigName, nat_Org);
            }

            return bMatch;
        }

        /// <summary>
        /// Construct nat policy include name object "HostName", or
        /// construct nat policy include content object "object-host"
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        public bool ApplyDestinationContent_1_6(string package)
        {
            /// Step 1: check whether the datastructure of nat-policy is exactly matching with static nat rule
            bool bMatch = StaticNat_Policy_1_6();
            if (!bMatch)
            {
                return false;
            }

            /// Step: insert vip
            string vipEntry = GenerateVIP();
            if (string.IsNullOrEmpty(vipEntry))
            {
                return false;
            }

            /// The VIP object wasn't used by nat-policy, it will be generated by 
            /// global setting "one nat-policy for each vip".
            if (UseCentralNat)
            {
                if (fwRule.listImpliedObject == null)
                {
                    fwRule.listImpliedObject = new List<string>();
                }

                fwRule.listImpliedObject.Add(vipEntry);
            }
            else
            {
                // Only the first destination is tested for host type. The in-place rewrite is
                // used only when that destination is the sole one.
                if (fwRule.listDstAddr.Count == 1 && natStatic.IsHostType(natBase,fwRule.listDstAddr[0]))
                {
                    // This branch repeats the in-place rewrite of 1_4, and the else branch below
                    // repeats the added copy of 1_5.
                    if (natBase.ASANatIF.ContainsKey(natStatic.RealIF))
                    {
                        fwRule.listDstIntf.Clear();
                        fwRule.listDstIntf.Add(natBase.ASANatIF[natStatic.RealIF].MappedName);
                    }
                    fwRule.listDstAddr.Clear();
                    fwRule.listDstAddr.Add(vipEntry);
                    fwRule.UpdateNATType(false, true, SNATType.Non);
                    fwRule.strAutoGenComment = fwRule.strComment
                        + " applied by " + string.Join("-", natStatic.Comment);
                }
                else
                {
                    /// Step: insert NAT-policy into top of rule list
                    PolicyOrg nat_Org = fwRule.Clone();

                    if (natBase.ASANatIF.ContainsKey(natStatic.RealIF))
                    {
                        nat_Org.listDstIntf.Clear();
                        nat_Org.listDstIntf.Add(natBase.ASANatIF[natStatic.RealIF].MappedName);
                    }
                    nat_Org.listDstAddr.Clear();
                    nat_Org.listDstAddr.Add(vipEntry);
                    nat_Org.UpdateNATType(false, true, SNATType.Non);
                    nat_Org.strAutoGenComment = nat_Org.strComment
                        + " applied by " + string.Join("-", natStatic.Comment);

                    InsertNatPolicy(package, fwRule.strOrigName, nat_Org);
                }
            }

            return bMatch;
        }

        /// <summary>
        /// Source rule that edits fwRule directly. Its destination interface becomes the mapped
        /// name of the NAT's mapped interface. Its source NAT comes from a VIP under central NAT,
        /// or otherwise from the interface or an IP pool.
        /// </summary>
        public bool ApplySourceExact_2_1(string package)
        {
            bool bMatch = StaticNat_Policy_2_1();
            if (!bMatch)
            {
                return false;
            }

            if (natBase.ASANatIF.ContainsKey(natStatic.MappedIF))
            {
                fwRule.listDstIntf.Clear();
                fwRule.listDstIntf.Add(natBase.ASANatIF[natStatic.MappedIF].MappedName);
            }

            /// Step: enable "set nat enable"
            if (UseCentralNat)
            {
                // With central NAT, the VIP built for the mapping gets NatSrcVIP enabled when it
                // is found in the Local VIP collection. The method still returns true when no VIP
                // name comes back; then only the interface and the comment change.
                string strVipEntry = GenerateVIP();

                if (natBase._FWAddressCollections.VIPC.FWCollection.ContainsKey(ScopeType.Local)
                    && natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local].ContainsKey(strVipEntry))
                {
                    VIP vip = natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local][strVipEntry];
                    vip.NatSrcVIP = "enable";
                }

                if (!string.IsNullOrEmpty(strVipEntry))
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }

                    fwRule.listImpliedObject.Add(strVipEntry);
                    // The central path sets the source NAT type to Interface even though a VIP is
                    // attached.
                    fwRule.UpdateNATType(true, false, SNATType.Interface);
                }
            }
            else
            {
                // MappedType "interface" selects interface source NAT and needs no pool. Any other
                // type turns the mapped range into pools through GenerateIPPool.
                if (natStatic.MappedType == "interface")
                {
                    fwRule.UpdateNATType(true, false, SNATType.Interface);
                }
                else
                {
                    if (fwRule.listPoolName == null)
                    {
                        fwRule.listPoolName = new List<string>();
                    }

                    List<string> listRangedMappedAddr = natStatic.GetMappedAddrRange(
                        natStatic.MappedAddr, natStatic.MappedType, natBase);
                    List<string> poolEntries = natStatic.GenerateIPPool(
                        listRangedMappedAddr, natBase);
                    // AddRange keeps any pool names already on the policy. 2_2 and 2_3 instead
                    // replace the copy's list.
                    fwRule.listPoolName.AddRange(poolEntries);
                    fwRule.UpdateNATType(true, false, SNATType.IPPool);
                }
            }
            // Set whenever the rule matched, whichever NAT branch ran.
            fwRule.strAutoGenComment = fwRule.strComment
                + " applied by " + string.Join("-", natStatic.Comment);

            return bMatch;
        }

        /// <summary>
        /// Name-level source rule that works on a copy of the policy. The copy's source list is
        /// narrowed to the NAT's real address alone. The original keeps all its sources and stays
        /// unchanged, and the copy is added through InsertNatPolicy.
        /// </summary>
        public bool ApplySourceExact_2_2(string package)
        {
            bool bMatch = StaticNat_Policy_2_2();
            if (!bMatch)
            {
                return false;
            }

            PolicyOrg nat_Org = fwRule.Clone();

            if (natBase.ASANatIF.ContainsKey(natStatic.MappedIF))
            {
                nat_Org.listDstIntf.Clear();
                nat_Org.listDstIntf.Add(natBase.ASANatIF[natStatic.MappedIF].MappedName);
            }
            nat_Org.listSrcAddr.Clear();
            nat_Org.listSrcAddr.Add(natStatic.RealAddr);

            if (UseCentralNat)
            {
                string strVipEntry = GenerateVIP();

                if (natBase._FWAddressCollections.VIPC.FWCollection.ContainsKey(ScopeType.Local)
                    && natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local].ContainsKey(strVipEntry))
                {
                    VIP vip = natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local][strVipEntry];
                    vip.NatSrcVIP = "enable";
                }

                if (!string.IsNullOrEmpty(strVipEntry))
                {
                    if (nat_Org.listImpliedObject == null)
                    {
                        nat_Org.listImpliedObject = new List<string>();
                    }

                    nat_Org.listImpliedObject.Add(strVipEntry);
                    nat_Org.UpdateNATType(true, false, SNATType.Interface);
                }
            }
            else
            {
                if (natStatic.MappedType == "interface")
                {
                    nat_Org.UpdateNATType(true, false, SNATType.Interface);
                }
                else
                {
                    List<string> listRangedMappedAddr = natStatic.GetMappedAddrRange(
                        natStatic.MappedAddr, natStatic.MappedType, natBase);
                    // The copy's pool list is replaced, so any pools cloned from the original are
                    // dropped.
                    nat_Org.listPoolName = natStatic.GenerateIPPool(
                        listRangedMappedAddr, natBase);
                    nat_Org.UpdateNATType(true, false, SNATType.IPPool);
                }
            }

            nat_Org.strAutoGenComment = nat_Org.strComment
                + " applied by " + string.Join("-", natStatic.Comment);
            InsertNatPolicy(package, fwRule.strOrigName, nat_Org);

            return bMatch;
        }

        /// <summary>
        /// Content-level counterpart of 2_2, reached only at Content depth. A source list
        /// containing "all" (when RestrictedAddressMatch is off) also yields a copy restricted to
        /// the real address.
        /// </summary>
        public bool ApplySourceContent_2_3(string package)
        {
            bool bMatch = StaticNat_Policy_2_3();
            if (!bMatch)
            {
                return false;
            }

            PolicyOrg nat_Org = fwRule.Clone();

            if (natBase.ASANatIF.ContainsKey(natStatic.MappedIF))
            {
                nat_Org.listDstIntf.Clear();
                nat_Org.listDstIntf.Add(natBase.ASANatIF[natStatic.MappedIF].MappedName);
            }
            nat_Org.listSrcAddr.Clear();
            nat_Org.listSrcAddr.Add(natStatic.RealAddr);

            if (UseCentralNat)
            {
                string strVipEntry = GenerateVIP();

                if (natBase._FWAddressCollections.VIPC.FWCollection.ContainsKey(ScopeType.Local)
                    && natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local].ContainsKey(strVipEntry))
                {
                    VIP vip = natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local][strVipEntry];
                    vip.NatSrcVIP = "enable";
                }

                if (!string.IsNullOrEmpty(strVipEntry))
                {
                    if (nat_Org.listImpliedObject == null)
                    {
                        nat_Org.listImpliedObject = new List<string>();
                    }

                    nat_Org.listImpliedObject.Add(strVipEntry);
                    nat_Org.UpdateNATType(true, false, SNATType.Interface);
                }
            }
            else
            {
                if (natStatic.MappedType == "interface")
                {
                    nat_Org.UpdateNATType(true, false, SNATType.Interface);
                }
                else
                {
                    List<string> listRangedMappedAddr = natStatic.GetMappedAddrRange(
                        natStatic.MappedAddr, natStatic.MappedType, natBase);
                    nat_Org.listPoolName = natStatic.GenerateIPPool(
                        listRangedMappedAddr, natBase);
                    nat_Org.UpdateNATType(true, false, SNATType.IPPool);
                }
            }
            nat_Org.strAutoGenComment = nat_Org.strComment
                + " applied by " + string.Join("-", natStatic.Comment);
            InsertNatPolicy(package, fwRule.strOrigName, nat_Org);

            return bMatch;
        }

        /// <summary>
        /// Runs the rules in the same order as CheckOverlap and stops at the first Apply method
        /// that returns true. Each Apply method returns false only before it has changed anything.
        /// A rule that declines, such as a destination match without a VIP, therefore lets the next
        /// one run on an unchanged policy. Unlike CheckOverlap, this method tests the depth only
        /// for the content rules, so the exact and name rules run at any depth here.
        /// </summary>
        public List<PolicyOrg> ApplyStaticNatByRuleSet(string package)
        {
            try
            {
                bool bMatch = ApplyDestinationExact_1_1(package);
                if (bMatch)
                {
                    return listNatPolicy;
                }

                bMatch = ApplyDestinationExact_1_2(package);
                if (bMatch)
                {
                    return listNatPolicy;
                }

                bMatch = ApplyDestinationExact_1_4(package);
                if (bMatch)
                {
                    return listNatPolicy;
                }

                bMatch = ApplyDestinationExact_1_5(package);
                if (bMatch)
                {
                    return listNatPolicy;
                }

                bMatch = ApplySourceExact_2_1(package);
                if (bMatch)
                {
                    return listNatPolicy;
                }

                bMatch = ApplySourceExact_2_2(package);
                if (bMatch)
                {
                    return listNatPolicy;
                }

                if (natMergeDepth == NATMergeDepth.Content)
                {
                    bMatch = ApplyDestinationContent_1_3(package);
                    if(bMatch)
                    {
                        return listNatPolicy;
                    }
                    
                    bMatch = ApplyDestinationContent_1_6(package);
                    if (bMatch)
                    {
                        return listNatPolicy;
                    }
                    
                    bMatch = ApplySourceContent_2_3(package);
                    if (bMatch)
                    {
                        return listNatPolicy;
                    }
                }
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }

            // The inherited listNatPolicy is returned whether or not a rule applied. The result
            // alone does not show whether fwRule itself was rewritten.
            return listNatPolicy;
        }

        #endregion
    }
}
