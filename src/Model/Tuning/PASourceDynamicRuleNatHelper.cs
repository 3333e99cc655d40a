/*
 * Matches one NAT rule against one firewall policy and, on a match, turns the rule's source
 * translation into settings on that policy or on a copy of it. The constructor binds the NAT rule,
 * the policy and the shared tuning base, and every check and apply method reads those fields.
 * Zones are compared first, then one of several numbered predicates compares addresses and
 * services at different looseness. Each predicate runs only when its number appears in the base's
 * option for this helper type. CheckOverlap only reports whether some predicate passes.
 * ApplySourceNatByRuleSet runs the apply step for the first match, which picks interface or
 * IP-pool translation, registers pools with the base and sets the fixed-port flag.
 */
using System;
using System.Collections.Generic;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// One instance handles exactly one NAT rule and one firewall policy pair. A new helper is
    /// needed for each pair because the predicates read only the fields set in the constructor.
    /// </summary>
    public class PASourceDynamicRuleNatHelper : PARuleNatHelper
    {
        /// <summary>
        /// Base must be a NATTuningPAN. Otherwise the as-cast leaves natBase null and the
        /// merge-depth lookup below throws NullReferenceException before the object is usable.
        /// </summary>
        public PASourceDynamicRuleNatHelper(PARuleNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natRule = nat;
            fwRule = policy;
            natBase = Base as NATTuningPAN;
            // Starts empty. ApplySourceNatByRuleSet returns this same list whether or not anything
            // matched.
            listNatPolicy = new List<PolicyOrg>();
            // The merge depth is read once here, keyed by the rule NAT type, so later changes to
            // the base's table do not reach an existing helper.
            natMergeDepth = natBase.PANatMergeDepth[NATType.PaloaltoRule];
        }

        /// <summary>
        /// Strictest check: source and destination lists must be equal as lists, and the policy's
        /// service list must contain the NAT rule's single service name exactly.
        /// </summary>
        private bool SourceRuleNat_Policy_1_1()
        {
            // Every predicate starts with this gate. A check whose number is absent from the
            // option returns false, so the option decides which of the ordered checks can ever
            // succeed.
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceDynamicRule].Contains("1.1"))
            {
                bool bAddrContent = TuningUtil.ListEqual(fwRule.listSrcAddr, natRule.SrcAddr);
                bool bDstContent = TuningUtil.ListEqual(fwRule.listDstAddr, natRule.DstAddr);
                // natRule.Service is one string, not a list, so a multi-service policy still
                // passes as long as one of its entries equals it.
                bool bServiceContent = fwRule.listService.Contains(natRule.Service);

                if (bAddrContent && bDstContent && bServiceContent)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Same address equality as 1.1, but the service test is loosened to wildcards or
        /// CheckServiceName.
        /// </summary>
        private bool SourceRuleNat_Policy_2_1()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceDynamicRule].Contains("2.1"))
            {
                bool bAddrContent = TuningUtil.ListEqual(fwRule.listSrcAddr, natRule.SrcAddr);
                bool bDstContent = TuningUtil.ListEqual(fwRule.listDstAddr, natRule.DstAddr);
                // The two sides spell wildcards differently. The policy uses "ANY" for services,
                // and the NAT rule uses lowercase "any", so each side is tested with its own
                // literal.
                bool bServiceContent = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();

                if (bAddrContent && bDstContent && bServiceContent)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Source lists must be equal, but the destination only has to be a wildcard on either
        /// side.
        /// </summary>
        private bool SourceRuleNat_Policy_2_2()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceDynamicRule].Contains("2.2"))
            {
                // This and 2.3, 2.4, 2.5, 2.8 and 2.9 all bail out when the current job's
                // RestrictedAddressMatch is set. 1.1, 2.1, 2.6, 2.7 and 3.1 ignore that setting.
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                    return false; //do not execute this condition if Restricted Address Value Match is checked

                bool bAddrContent = TuningUtil.ListEqual(fwRule.listSrcAddr, natRule.SrcAddr);
                // Policy addresses use "all" as the wildcard while NAT addresses use "any". Either
                // side being a wildcard is enough here.
                bool bDstContent = fwRule.listDstAddr.Contains("all") || natRule.DstAddr.Contains("any");
                bool bServiceContent = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();

                if (bAddrContent && bDstContent && bServiceContent)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Like 2.2, but the source side only needs CheckAddressName to succeed instead of exact
        /// list equality.
        /// </summary>
        private bool SourceRuleNat_Policy_2_3()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceDynamicRule].Contains("2.3"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                    return false; //do not execute this condition if Restricted Address Value Match is checked

                bool bAddrContent = CheckAddressName(natRule.SrcAddr, fwRule.listSrcAddr);
                bool bDstContent = fwRule.listDstAddr.Contains("all") || natRule.DstAddr.Contains("any");
                bool bServiceContent = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();

                if (bAddrContent && bDstContent && bServiceContent)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Loosens the source test again: a policy source of "all" passes outright, otherwise
        /// CheckAddressContent decides.
        /// </summary>
        private bool SourceRuleNat_Policy_2_4()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceDynamicRule].Contains("2.4"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                    return false; //do not execute this condition if Restricted Address Value Match is checked

                // Order matters for cost only. The "all" literal is tested first so
                // CheckAddressContent runs only for specific policy sources.
                bool bAddrContent = fwRule.listSrcAddr.Contains("all") || CheckAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
                bool bDstContent = fwRule.listDstAddr.Contains("all") || natRule.DstAddr.Contains("any");
                bool bServiceContent = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();

                if (bAddrContent && bDstContent && bServiceContent)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike the other checks, every part here uses &amp;&amp;. It needs the NAT source to
        /// contain "any" while the policy source is not "all", with both destinations and both
        /// services wildcarded.
        /// </summary>
        private bool SourceRuleNat_Policy_2_5()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceDynamicRule].Contains("2.5"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                    return false;

                // Example: NAT source ["any"] with policy source ["net-a"] passes. Policy source
                // ["all"] fails even when the NAT source is "any".
                bool bAddrContent = natRule.SrcAddr.Contains("any") && !fwRule.listSrcAddr.Contains("all");
                bool bDstContent = natRule.DstAddr.Contains("any") && fwRule.listDstAddr.Contains("all");
                // Both service wildcards are required, so a specific service on either side makes
                // 2.5 fail.
                bool bServiceContent = fwRule.listService.Contains("ANY") && natRule.Service.Equals("any");

                if (bAddrContent && bDstContent && bServiceContent)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Compares both source and destination by CheckAddressName, with the usual loose service
        /// test.
        /// </summary>
        private bool SourceRuleNat_Policy_2_6()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceDynamicRule].Contains("2.6"))
            {
                bool bAddrContent = CheckAddressName(natRule.SrcAddr, fwRule.listSrcAddr);
                bool bDstContent = CheckAddressName(natRule.DstAddr, fwRule.listDstAddr);
                bool bServiceContent = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();

                if (bAddrContent && bDstContent && bServiceContent)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Tests the same three conditions as 2.6, differing only in the option number that enables
        /// it.
        /// </summary>
        private bool SourceRuleNat_Policy_2_7()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceDynamicRule].Contains("2.7"))
            {
                bool bAddrContent = CheckAddressName(natRule.SrcAddr, fwRule.listSrcAddr);
                bool bDstContent = CheckAddressName(natRule.DstAddr, fwRule.listDstAddr);
                bool bServiceContent = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();

                if (bAddrContent && bDstContent && bServiceContent)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Source must be a wildcard on either side, while the destination still needs
        /// CheckAddressName to succeed.
        /// </summary>
        private bool SourceRuleNat_Policy_2_8()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceDynamicRule].Contains("2.8"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                    return false; //do not execute this condition if Restricted Address Value Match is checked

                // Either "all" on the policy or "any" in the NAT source list satisfies the source
                // side.
                bool bAddrContent = fwRule.listSrcAddr.Contains("all") || natRule.SrcAddr.Contains("any");
                bool bDstContent = CheckAddressName(natRule.DstAddr, fwRule.listDstAddr);
                bool bServiceContent = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();

                if (bAddrContent && bDstContent && bServiceContent)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Needs a policy source of exactly "all". The destination passes on a NAT "any" or on
        /// CheckAddressName.
        /// </summary>
        private bool SourceRuleNat_Policy_2_9()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceDynamicRule].Contains("2.9"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                    return false; //do not execute this condition if Restricted Address Value Match is checked

                bool bAddrContent = fwRule.listSrcAddr.Contains("all");
                bool bDstContent = natRule.DstAddr.Contains("any") || CheckAddressName(natRule.DstAddr, fwRule.listDstAddr);
                bool bServiceContent = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();

                if (bAddrContent && bDstContent && bServiceContent)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Loosest address test: CheckAddressContent on both source and destination, with no
        /// RestrictedAddressMatch gate.
        /// </summary>
        private bool SourceRuleNat_Policy_3_1()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceDynamicRule].Contains("3.1"))
            {
                bool bAddrContent = CheckAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
                bool bDstContent = CheckAddressContent(natRule.DstAddr, fwRule.listDstAddr);
                bool bServiceContent = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();

                if (bAddrContent && bDstContent && bServiceContent)
                    return true;
            }

            return false;
        }

        /// To check if source nat policy overlaps with security policy
        public override bool CheckOverlap()
        {
            // Both zone checks must pass before any address or service predicate is tried. A zone
            // mismatch ends the search with false.
            bool bMatchFromZone = CheckFromZone(fwRule.listSrcIntf);
            bool bMatchToZone = CheckToZone(fwRule.listDstIntf);

            if (!bMatchFromZone || !bMatchToZone)
                return false;

            // Predicates run in a fixed order and the first that passes ends the search.
            // Reordering changes which numbered case a pair is reported under only when several
            // are enabled.
            bool bMatch = SourceRuleNat_Policy_1_1();
            if (bMatch)
                return true;

            bMatch = SourceRuleNat_Policy_2_1();
            if (bMatch)
                return true;

            bMatch = SourceRuleNat_Policy_2_2();
            if (bMatch)
                return true;

            bMatch = SourceRuleNat_Policy_2_3();
            if (bMatch)
                return true;

            bMatch = SourceRuleNat_Policy_2_4();
            if (bMatch)
                return true;

            bMatch = SourceRuleNat_Policy_2_5();
            if (bMatch)
                return true;

            bMatch = SourceRuleNat_Policy_2_6();
            if (bMatch)
                return true;

            bMatch = SourceRuleNat_Policy_2_7();
            if (bMatch)
                return true;

            bMatch = SourceRuleNat_Policy_2_8();
            if (bMatch)
                return true;

            bMatch = SourceRuleNat_Policy_2_9();
            if (bMatch)
                return true;

            bMatch = SourceRuleNat_Policy_3_1();
            if (bMatch)
                return true;

            return false;
        }

        /// <summary>
        /// Builds one "overload" IP pool per translated source address found in
        /// natRule.SrcTransAddr. It registers each pool with the base by name and stores the names
        /// on natpolicy, replacing any earlier list.
        /// </summary>
        public void GenerateDynamicIPPool(PolicyOrg natpolicy)
        {
            // The NAT type is set to IP-pool mode before any pool is built, so it stays set even
            // when no pool is produced.
            natpolicy.UpdateNATType(true, false, SNATType.IPPool);

            List<string> listPoolName = new List<string>();

            // Names that pass CheckPKConstrain are used directly only if they are literal IP
            // addresses. Other names are flattened through the address collection and converted to
            // ranges.
            foreach (string name in natRule.SrcTransAddr)
            {
                // A name that passes this check but is not a plain IP address produces no pool and
                // no log entry.
                if (natBase._FWAddressCollections.CheckPKConstrain(name))
                {
                    //single ip
                    if (TuningUtil.IsIPAddress(name))
                    {
                        IPPool pool = new IPPool();
                        pool.Name = "ippool-" + name;
                        pool.Type = "overload";
                        pool.StartIP = name;
                        pool.EndIP = name;
                        natBase.InsertNatIPPool(pool.Name, pool);
                        listPoolName.Add(pool.Name);
                    }
                }
                else//check address range
                {
                    // FlatAddress expands the name into its member addresses, and each member is
                    // converted on its own.
                    List<string> listAddr = natBase._FWAddressCollections.FlatAddress(name);
                    foreach (string addr in listAddr)
                    {
                        List<string> listRange = new List<string>();
                        // Only the first range string returned for a member is used. A member with
                        // no range is skipped silently.
                        listRange = natBase._FWAddressCollections.GetRangeFormatAddress(addr);

                        if (listRange.Count > 0)
                        {
                            // Expects a "start-end" form. Any split that does not yield exactly
                            // two parts is skipped without logging.
                            string[] iprange = listRange[0].Split('-');
                            if (iprange.Length == 2)
                            {
                                //The range holds a single address
                                if (iprange[0] == iprange[1])
                                {
                                    // A degenerate range whose halves are equal is named like a
                                    // single IP, so it shares a pool name with the literal-IP
                                    // branch above.
                                    if (TuningUtil.IsIPAddress(iprange[0]))
                                    {
                                        IPPool pool = new IPPool();
                                        pool.Name = "ippool-" + iprange[0];
                                        pool.Type = "overload";
                                        pool.StartIP = iprange[0];
                                        pool.EndIP = iprange[0];
                                        natBase.InsertNatIPPool(pool.Name, pool);
                                        listPoolName.Add(pool.Name);
                                    }
                                    else
                                    {
                                        ConverterManager.Instance.CurrentLogger.Error("Generate IP Pool failed for source nat");
                                    }
                                }
                                else if (TuningUtil.IsIPAddress(iprange[0]) && TuningUtil.IsIPAddress(iprange[1]))
                                {
                                    IPPool pool = new IPPool();
                                    pool.Name = "ippool-" + iprange[0] + "-" + iprange[1];
                                    pool.Type = "overload";
                                    pool.StartIP = iprange[0];
                                    pool.EndIP = iprange[1];
                                    natBase.InsertNatIPPool(pool.Name, pool);
                                    listPoolName.Add(pool.Name);
                                }
                                else
                                {
                                    ConverterManager.Instance.CurrentLogger.Error("Generate IP Pool failed for source nat");
                                }
                            }
                        }
                    }
                }
            }

            // If the same address appears twice, its pool name appears twice in this list and
            // InsertNatIPPool is called twice with that name.
            natpolicy.listPoolName = listPoolName;
        }

        /// <summary>
        /// Builds at most one pool from natRule.IntfAddr and assigns the resulting name list to
        /// natpolicy. An address that fails CheckPKConstrain or is not a subnet leaves the list
        /// empty but the type still set to IP pool.
        /// </summary>
        public void GenerateInterfaceIPPool(PolicyOrg natpolicy)
        {
            natpolicy.UpdateNATType(true, false, SNATType.IPPool);
            List<string> listPoolName = new List<string>();

            //if "intf-address" is either like "interface/subnet" or "ip/len", or "ip" 
            if (natBase._FWAddressCollections.CheckPKConstrain(natRule.IntfAddr))
            {
                // Only the "ip/len" form is handled here. A bare IP or other form that fails
                // IsSubnet adds no pool.
                if (TuningUtil.IsSubnet(natRule.IntfAddr))
                {
                    string[] subnet = natRule.IntfAddr.Split('/');
                    if (subnet.Length == 2)
                    {
                        IPPool pool = new IPPool();
                        // Convert.ToInt32 throws FormatException for a non-numeric prefix length.
                        // ApplySourceNatByRuleSet logs that exception and rethrows it.
                        int pooltype = Convert.ToInt32(subnet[1]);
                        if (pooltype == 32)
                        {
                            pool.Name = "ippool-" + subnet[0];
                            pool.Type = "overload";
                            pool.StartIP = subnet[0];
                            pool.EndIP = subnet[0];
                        }
                        else
                        {
                            string mask = TuningUtil.LenToMask(pooltype);
                            string range = TuningUtil.GetIPRange(subnet[0], mask);

                            pool.Name = "ippool-" + subnet[0] + "_" + subnet[1];
                            pool.Type = "overload";
                            // If GetIPRange's result does not split into exactly two parts, the
                            // pool is still inserted below but without a start or end IP.
                            string[] ipmask = range.Split('-');
                            if (ipmask.Length == 2)
                            {
                                pool.StartIP = ipmask[0];
                                pool.EndIP = ipmask[1];
                            }
                        }

                        // Insertion happens for both the /32 and the masked case, so every subnet
                        // input yields exactly one named pool.
                        natBase.InsertNatIPPool(pool.Name, pool);
                        listPoolName.Add(pool.Name);
                    }
                }
            }

            natpolicy.listPoolName = listPoolName;
        }

        /// <summary>
        /// Applies check 1.1 by changing fwRule itself rather than a copy, since an exact match
        /// needs no separate policy.
        /// </summary>
        public bool ApplySourceExactly_1_1(string package)
        {
            bool bMatch = SourceRuleNat_Policy_1_1();
            if (bMatch)
            {
                // Hide-behind-interface mode uses the interface address directly when IntfAddr is
                // empty. Otherwise it builds a pool from IntfAddr. Any value other than "yes" uses
                // the translated-address pools.
                if (natRule.HideBehindIntf.CompareTo("yes") == 0)
                {
                    // Only 1.1 also requires HideIntf to be non-empty. With "yes" but no HideIntf,
                    // the NAT type is left unchanged while the port flag below is still set.
                    if (!string.IsNullOrEmpty(natRule.HideIntf))
                    {
                        if (string.IsNullOrEmpty(natRule.IntfAddr))
                            fwRule.UpdateNATType(true, false, SNATType.Interface);
                        else
                            GenerateInterfaceIPPool(fwRule);
                    }
                }
                else
                {
                    GenerateDynamicIPPool(fwRule);
                }

                // "dynamic-ip-and-port" clears the fixed-port flag and "dynamic-ip" sets it. Any
                // other value leaves it as it was.
                if (natRule.SrcNatType == "dynamic-ip-and-port")
                    fwRule.bFixedPort = false;
                else if (natRule.SrcNatType == "dynamic-ip")
                    fwRule.bFixedPort = true;
            }

            return bMatch;
        }

        /// <summary>
        /// Applies check 2.1 to fwRule in place. It differs from 1.1 by skipping the HideIntf test
        /// and by copying NAT service handling through ApplyRuleNat_Service.
        /// </summary>
        public bool ApplySourceExactly_2_1(string package)
        {
            bool bMatch = SourceRuleNat_Policy_2_1();
            if (bMatch)
            {
                // A null HideBehindIntf would throw here, because CompareTo is called on it
                // directly.
                if (natRule.HideBehindIntf.CompareTo("yes") == 0)
                {
                    if (string.IsNullOrEmpty(natRule.IntfAddr))
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                    else
                        GenerateInterfaceIPPool(fwRule);
                }
                else
                {
                    GenerateDynamicIPPool(fwRule);
                }

                if (natRule.SrcNatType == "dynamic-ip-and-port")
                    fwRule.bFixedPort = false;
                else if (natRule.SrcNatType == "dynamic-ip")
                    fwRule.bFixedPort = true;

                // Runs last so service changes are applied after the NAT type and port flag are
                // final.
                ApplyRuleNat_Service(fwRule);
            }

            return bMatch;
        }

        /// <summary>
        /// Same in-place handling as 2.1, reached only when 2.1 did not match and check 2.2 does.
        /// </summary>
        public bool ApplySourceExactly_2_2(string package)
        {
            bool bMatch = SourceRuleNat_Policy_2_2();
            if (bMatch)
            {
                if (natRule.HideBehindIntf.CompareTo("yes") == 0)
                {
                    if (string.IsNullOrEmpty(natRule.IntfAddr))
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                    else
                        GenerateInterfaceIPPool(fwRule);
                }
                else
                {
                    GenerateDynamicIPPool(fwRule);
                }

                if (natRule.SrcNatType == "dynamic-ip-and-port")
                    fwRule.bFixedPort = false;
                else if (natRule.SrcNatType == "dynamic-ip")
                    fwRule.bFixedPort = true;

                ApplyRuleNat_Service(fwRule);
            }

            return bMatch;
        }

        /// <summary>
        /// Applies check 2.3 by cloning fwRule, narrowing the clone's zones and source addresses to
        /// the NAT rule, and inserting the clone under the original policy's name. fwRule itself is
        /// not modified.
        /// </summary>
        public bool ApplySourcePartially_2_3(string package)
        {
            bool bMatch = SourceRuleNat_Policy_2_3();
            if (bMatch)
            {
                // With an empty policy source list neither branch runs, yet bMatch is still
                // returned as true.
                if (fwRule.listSrcAddr.Count == 1)
                {
                    PolicyOrg natpolicy = new PolicyOrg();
                    natpolicy = fwRule.Clone();
                    natpolicy.listSrcIntf = natRule.From;
                    natpolicy.listDstIntf = natRule.To;
                    // Only in the single-source branch is a wildcard policy destination narrowed
                    // to the NAT rule's specific destinations. A NAT destination of "any" keeps
                    // the cloned "all".
                    if (fwRule.listDstAddr.Contains("all") && !natRule.DstAddr.Contains("any"))
                    {
                        natpolicy.listDstAddr = natRule.DstAddr;
                    }

                    // Source narrowing is skipped when the policy source names a geography entry
                    // from the base's address book, leaving the cloned geography source as is.
                    List<string> geoNames = new List<string>(natBase.GeographyAddressBook.Keys);
                    if (!CheckGeographyName(fwRule.listSrcAddr, geoNames))
                    {
                        // The NAT sources are expanded to address names, then intersected with the
                        // policy's sources. Example: NAT [h1,h2] against policy [h2,h3] gives
                        // [h2]. An empty overlap falls back to the full NAT list.
                        List<string> listSrcAddrIP = GenerateAddressIPList(natRule.SrcAddr);
                        List<string> listFlatSrcAddr = TuningUtil.GetListNameOverlap(listSrcAddrIP, fwRule.listSrcAddr);
                        if (listFlatSrcAddr.Count > 0)
                        {
                            natpolicy.listSrcAddr = listFlatSrcAddr;
                        }
                        else
                        {
                            natpolicy.listSrcAddr = listSrcAddrIP;
                        }
                    }


                    if (natRule.HideBehindIntf.CompareTo("yes") == 0)
                    {
                        if (string.IsNullOrEmpty(natRule.IntfAddr))
                            natpolicy.UpdateNATType(true, false, SNATType.Interface);
                        else
                            GenerateInterfaceIPPool(natpolicy);
                    }
                    else
                    {
                        GenerateDynamicIPPool(natpolicy);
                    }

                    natpolicy.strAutoGenComment = GetAutoGenComment();

                    if (natRule.SrcNatType == "dynamic-ip-and-port")
                        natpolicy.bFixedPort = false;
                    else if (natRule.SrcNatType == "dynamic-ip")
                        natpolicy.bFixedPort = true;

                    ApplyRuleNat_Service(natpolicy);

                    // The clone is keyed by the original policy name so it can be placed relative
                    // to that policy in the given package.
                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
                else if (fwRule.listSrcAddr.Count > 1)//do source nat merge
                {
                    // Multi-source branch: same steps as above but without the geography test and
                    // without destination narrowing, so destinations stay as cloned.
                    PolicyOrg natpolicy = new PolicyOrg();
                    natpolicy = fwRule.Clone();
                    natpolicy.listSrcIntf = natRule.From;
                    natpolicy.listDstIntf = natRule.To;

                    List<string> listSrcAddrIP = GenerateAddressIPList(natRule.SrcAddr);
                    List<string> listFlatSrcAddr = TuningUtil.GetListNameOverlap(listSrcAddrIP, fwRule.listSrcAddr);
                    if (listFlatSrcAddr.Count > 0)
                    {
                        natpolicy.listSrcAddr = listFlatSrcAddr;
                    }
                    else
                    {
                        natpolicy.listSrcAddr = listSrcAddrIP;
                    }

                    if (natRule.HideBehindIntf.CompareTo("yes") == 0)
                    {
                        if (string.IsNullOrEmpty(natRule.IntfAddr))
                            natpolicy.UpdateNATType(true, false, SNATType.Interface);
                        else
                            GenerateInterfaceIPPool(natpolicy);
                    }
                    else
                    {
                        GenerateDynamicIPPool(natpolicy);
                    }

                    natpolicy.strAutoGenComment = GetAutoGenComment();


                    if (natRule.SrcNatType == "dynamic-ip-and-port")
                        natpolicy.bFixedPort = false;
                    else if (natRule.SrcNatType == "dynamic-ip")
                        natpolicy.bFixedPort = true;

                    ApplyRuleNat_Service(natpolicy);

                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
            }

            return bMatch;
        }

        /// <summary>
        /// Applies check 2.4 to a clone. Zones come from the NAT rule, source addresses are
        /// narrowed unless they are geography names, and the clone is inserted next to the
        /// original.
        /// </summary>
        public bool ApplySourceContent_2_4(string package)
        {
            bool bMatch = SourceRuleNat_Policy_2_4();
            if (bMatch)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();
                natpolicy.listSrcIntf = natRule.From;
                natpolicy.listDstIntf = natRule.To;

                List<string> geoNames = new List<string>(natBase.GeographyAddressBook.Keys);
                if (!CheckGeographyName(fwRule.listSrcAddr, geoNames))
                {
                    // A wildcard policy source is replaced wholesale by a copy of the NAT source
                    // list. Otherwise the expanded overlap is used, falling back to the NAT list
                    // when empty.
                    if (fwRule.listSrcAddr.Contains("all"))
                    {
                        natpolicy.listSrcAddr.Clear();
                        natpolicy.listSrcAddr = new List<string>(natRule.SrcAddr);
                    }
                    else
                    {
                        // The inner geography test repeats the outer one, so within this block the
                        // fallback branch is always taken when the overlap is empty.
                        List<string> listSrcAddrIP = GenerateAddressIPList(natRule.SrcAddr);
                        List<string> listFlatSrcAddr = TuningUtil.GetListNameOverlap(listSrcAddrIP, fwRule.listSrcAddr);
                        if (listFlatSrcAddr.Count > 0)
                        {
                            natpolicy.listSrcAddr = listFlatSrcAddr;
                        }
                        else if (!CheckGeographyName(fwRule.listSrcAddr, geoNames))
                        {
                            natpolicy.listSrcAddr = listSrcAddrIP;
                        }
                    }

                    // A NAT "any" copied into the policy is rewritten to the policy wildcard
                    // "all", so the clone keeps the policy's spelling.
                    if (natpolicy.listSrcAddr.Contains("any"))
                    {
                        natpolicy.listSrcAddr.Clear();
                        natpolicy.listSrcAddr.Add("all");
                    }
                }

                // Translation mode, comment, port flag and service follow the same order as in
                // 2.3.
                if (natRule.HideBehindIntf.CompareTo("yes") == 0)
                {
                    if (string.IsNullOrEmpty(natRule.IntfAddr))
                        natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    else
                        GenerateInterfaceIPPool(natpolicy);
                }
                else
                {
                    GenerateDynamicIPPool(natpolicy);
                }

                natpolicy.strAutoGenComment = GetAutoGenComment();

                if (natRule.SrcNatType == "dynamic-ip-and-port")
                    natpolicy.bFixedPort = false;
                else if (natRule.SrcNatType == "dynamic-ip")
                    natpolicy.bFixedPort = true;

                ApplyRuleNat_Service(natpolicy);

                InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            }

            return bMatch;
        }

        /// <summary>
        /// Applies check 2.5 to a clone. Only interfaces are narrowed, because 2.5 matches only
        /// wildcard destinations and services and a NAT source of "any", so the cloned addresses
        /// are kept.
        /// </summary>
        public bool ApplySourceContent_2_5(string package)
        {
            bool bMatch = SourceRuleNat_Policy_2_5();
            if (bMatch)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();
                // Reads the first entry only, so the policy's interface lists must be non-empty or
                // this throws ArgumentOutOfRangeException. A leading "any" takes the NAT zones
                // whole, otherwise their overlap with the policy's zones is kept.
                if (fwRule.listSrcIntf[0] == "any")
                {
                    natpolicy.listSrcIntf = natRule.From;
                }
                else
                {
                    natpolicy.listSrcIntf = TuningUtil.GetListNameOverlap(natRule.From, fwRule.listSrcIntf);
                }

                if (fwRule.listDstIntf[0] == "any")
                {
                    natpolicy.listDstIntf = natRule.To;
                }
                else
                {
                    natpolicy.listDstIntf = TuningUtil.GetListNameOverlap(natRule.To, fwRule.listDstIntf);
                }

                // From here on the steps match 2.3 and 2.4: choose interface or pool translation,
                // set comment and port flag, apply service, then insert the clone.
                if (natRule.HideBehindIntf.CompareTo("yes") == 0)
                {
                    if (string.IsNullOrEmpty(natRule.IntfAddr))
                        natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    else
                        GenerateInterfaceIPPool(natpolicy);
                }
                else
                {
                    GenerateDynamicIPPool(natpolicy);
                }

                natpolicy.strAutoGenComment = GetAutoGenComment();

                if (natRule.SrcNatType == "dynamic-ip-and-port")
                    natpolicy.bFixedPort = false;
                else if (natRule.SrcNatType == "dynamic-ip")
                    natpolicy.bFixedPort = true;

                ApplyRuleNat_Service(natpolicy);

                InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            }

            return bMatch;
        }

        /// <summary>
        /// Applies check 2.6 to a clone. It combines the interface narrowing of 2.5 with the
        /// source-address narrowing of 2.4, and destinations stay as cloned.
        /// </summary>
        public bool ApplySourceContent_2_6(string package)
        {
            bool bMatch = SourceRuleNat_Policy_2_6();
            if (bMatch)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();
                // Same first-entry rule as 2.5, so an empty interface list on the policy throws
                // here.
                if (fwRule.listSrcIntf[0] == "any")
                {
                    natpolicy.listSrcIntf = natRule.From;
                }
                else
                {
                    natpolicy.listSrcIntf = TuningUtil.GetListNameOverlap(natRule.From, fwRule.listSrcIntf);
                }

                if (fwRule.listDstIntf[0] == "any")
                {
                    natpolicy.listDstIntf = natRule.To;
                }
                else
                {
                    natpolicy.listDstIntf = TuningUtil.GetListNameOverlap(natRule.To, fwRule.listDstIntf);
                }

                List<string> geoNames = new List<string>(natBase.GeographyAddressBook.Keys);
                if (!CheckGeographyName(fwRule.listSrcAddr, geoNames))
                {
                    if (fwRule.listSrcAddr.Contains("all"))
                    {
                        natpolicy.listSrcAddr.Clear();
                        natpolicy.listSrcAddr = new List<string>(natRule.SrcAddr);
                    }
                    else
                    {
                        List<string> listSrcAddrIP = GenerateAddressIPList(natRule.SrcAddr);
                        List<string> listFlatSrcAddr = TuningUtil.GetListNameOverlap(listSrcAddrIP, fwRule.listSrcAddr);
                        if (listFlatSrcAddr.Count > 0)
                        {
                            natpolicy.listSrcAddr = listFlatSrcAddr;
                        }
                        else if (!CheckGeographyName(fwRule.listSrcAddr, geoNames))
                        {
                            natpolicy.listSrcAddr = listSrcAddrIP;
                        }
                    }

                    if (natpolicy.listSrcAddr.Contains("any"))
                    {
                        natpolicy.listSrcAddr.Clear();
                        natpolicy.listSrcAddr.Add("all");
                    }
                }

                if (natRule.HideBehindIntf.CompareTo("yes") == 0)
                {
                    if (string.IsNullOrEmpty(natRule.IntfAddr))
                        natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    else
                        GenerateInterfaceIPPool(natpolicy);
                }
                else
                {
                    GenerateDynamicIPPool(natpolicy);
                }

                natpolicy.strAutoGenComment = GetAutoGenComment();

                if (natRule.SrcNatType == "dynamic-ip-and-port")
                    natpolicy.bFixedPort = false;
                else if (natRule.SrcNatType == "dynamic-ip")
                    natpolicy.bFixedPort = true;

                ApplyRuleNat_Service(natpolicy);

                InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            }

            return bMatch;
        }

        /// <summary>
        /// Applies check 2.7 with the same clone, interface and source narrowing as 2.6. The only
        /// difference is the wildcard case noted below.
        /// </summary>
        public bool ApplySourceContent_2_7(string package)
        {
            bool bMatch = SourceRuleNat_Policy_2_7();
            if (bMatch)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();
                if (fwRule.listSrcIntf[0] == "any")
                {
                    natpolicy.listSrcIntf = natRule.From;
                }
                else
                {
                    natpolicy.listSrcIntf = TuningUtil.GetListNameOverlap(natRule.From, fwRule.listSrcIntf);
                }

                if (fwRule.listDstIntf[0] == "any")
                {
                    natpolicy.listDstIntf = natRule.To;
                }
                else
                {
                    natpolicy.listDstIntf = TuningUtil.GetListNameOverlap(natRule.To, fwRule.listDstIntf);
                }

                List<string> geoNames = new List<string>(natBase.GeographyAddressBook.Keys);
                if (!CheckGeographyName(fwRule.listSrcAddr, geoNames))
                {
                    if (fwRule.listSrcAddr.Contains("all"))
                    {
                        // Unlike 2.4 and 2.6, the clone's list is not cleared first. It is simply
                        // reassigned to a copy of the NAT source list.
                        natpolicy.listSrcAddr = new List<string>(natRule.SrcAddr);
                    }
                    else
                    {
                        List<string> listSrcAddrIP = GenerateAddressIPList(natRule.SrcAddr);
                        List<string> listFlatSrcAddr = TuningUtil.GetListNameOverlap(listSrcAddrIP, fwRule.listSrcAddr);
                        if (listFlatSrcAddr.Count > 0)
                        {
                            natpolicy.listSrcAddr = listFlatSrcAddr;
                        }
                        else if (!CheckGeographyName(fwRule.listSrcAddr, geoNames))
                        {
                            natpolicy.listSrcAddr = listSrcAddrIP;
                        }
                    }

                    if (natpolicy.listSrcAddr.Contains("any"))
                    {
                        natpolicy.listSrcAddr.Clear();
                        natpolicy.listSrcAddr.Add("all");
                    }
                }

                if (natRule.HideBehindIntf.CompareTo("yes") == 0)
                {
                    if (string.IsNullOrEmpty(natRule.IntfAddr))
                        natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    else
                        GenerateInterfaceIPPool(natpolicy);
                }
                else
                {
                    GenerateDynamicIPPool(natpolicy);
                }

                natpolicy.strAutoGenComment = GetAutoGenComment();

                if (natRule.SrcNatType == "dynamic-ip-and-port")
                    natpolicy.bFixedPort = false;
                else if (natRule.SrcNatType == "dynamic-ip")
                    natpolicy.bFixedPort = true;

                ApplyRuleNat_Service(natpolicy);

                InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            }

            return bMatch;
        }

        /// <summary>
        /// https://paloaltonetworks.com/techdocs/en_US/pan-fw-config-gd/nat-configuration-examples/source-nat-examples/source-nat-and-source-and-destination-nat-in-the-same-rule.html#id33aea348-225a-4249-b893-5bc8c96929d5
        /// Source address and port translation (SNAT) and source address translation and destination address translation (SNAT + DNAT) can be put in the same NAT rule, while the destination address port translation (DNAT) is in its own separate NAT rule
        /// </summary>
        public List<PolicyOrg> ApplySourceNatByRuleSet(string package)
        {
            // Zones are checked once here as in CheckOverlap. A mismatch returns the unchanged
            // list without running any apply step.
            bool bMatchFromZone = CheckFromZone(fwRule.listSrcIntf);
            bool bMatchToZone = CheckToZone(fwRule.listDstIntf);

            if (!bMatchFromZone || !bMatchToZone)
                return listNatPolicy;

            // Exceptions from any apply step, such as an empty interface list or a bad prefix
            // length, are logged with their message and then rethrown to the caller.
            try
            {
                // Apply steps run in order and the first that matches stops the chain, so at most
                // one numbered case changes fwRule or inserts a clone. 1.1 to 2.2 change fwRule in
                // place, while 2.3 to 2.7 insert a clone instead.
                bool bMatch = ApplySourceExactly_1_1(package);
                if (bMatch)
                    return listNatPolicy;

                bMatch = ApplySourceExactly_2_1(package);
                if (bMatch)
                    return listNatPolicy;

                bMatch = ApplySourceExactly_2_2(package);
                if (bMatch)
                    return listNatPolicy;

                bMatch = ApplySourcePartially_2_3(package);
                if (bMatch)
                    return listNatPolicy;

                bMatch = ApplySourceContent_2_4(package);
                if (bMatch)
                    return listNatPolicy;

                bMatch = ApplySourceContent_2_5(package);
                if (bMatch)
                    return listNatPolicy;

                bMatch = ApplySourceContent_2_6(package);
                if (bMatch)
                    return listNatPolicy;

                bMatch = ApplySourceContent_2_7(package);
                if (bMatch)
                    return listNatPolicy;

                // Reached when no enabled case matched. Nothing was changed, and the list is
                // returned as built so far.
                return listNatPolicy; 
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

    }
}
