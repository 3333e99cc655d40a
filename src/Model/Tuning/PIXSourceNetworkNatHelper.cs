/*
 * Decides whether a firewall rule's source addresses overlap the real address of a PIX dynamic
 * source NAT, and if they do, builds a NAT policy from a clone of that rule. The constructor
 * expands the rule's first source address into range strings and fills in the NAT's real range and
 * name. CheckOverlap and ApplyNetworkNatByRuleSet run the same ordered tests, Policy_1 to
 * Policy_6, both gated by natMergeDepth. This lets a rule accepted by CheckOverlap reach the
 * matching apply branch. Name depth tries only the exact-match tests 1 and 2, while Content depth
 * adds containment, partial overlap and "all".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;
using NLog;


namespace DalneTec.Model.Tuning
{
    public class PIXSourceNetworkNatHelper : PIXSourceNatHelper
    {
        /// <summary>
        /// Range-format strings for the rule's first source address only; a group address expands
        /// to several entries.
        /// </summary>
        private List<string> listSrcAddrRange;
        /// <summary>
        /// Policies 1, 3 and 4 require a single range, and Policy 2 requires a group.
        /// </summary>
        private bool bSrcAddrIsGroup;

        public PIXSourceNetworkNatHelper(CiscoPIXSourceNat nat, PolicyOrg policy, NATTuningBase Base)
            :base(nat, policy, Base)
        {
            // Only listSrcAddr[0] is expanded; any further source addresses on the rule take no
            // part in the matching.
            listSrcAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(fwRule.listSrcAddr[0]);
            bSrcAddrIsGroup = (listSrcAddrRange.Count > 1);

            // This helper always uses the merge depth configured for dynamic NAT.
            natMergeDepth = natBase.PIXNatMergeDepth[CiscoPIXNATType.DynamicNat];
            natSource.RealAddrRange = natSource.GetRealAddrRange(natBase);
            // An IP literal is looked up to get an address name; anything else is taken as already
            // being a name and used as is.
            natSource.RealAddrName = TuningUtil.IsIPAddress(natSource.RealAddr) ? natSource.GetRealAddrName(natBase) : natSource.RealAddr;
        }

        /// <summary>
        /// Matches when the rule's source list holds the literal "all". It is tried last, so every
        /// more specific match wins first.
        /// </summary>
        private bool NetworkSourceNat_Policy_6()
        {
            if (fwRule.listSrcAddr.Contains("all"))
                return true;

            return false;
        }

        /// <summary>
        /// Matches a single-range source that equals the NAT real range exactly. An empty expansion
        /// fails the Count check.
        /// </summary>
        private bool NetworkSourceNat_Policy_1()
        {
            if (bSrcAddrIsGroup)
                return false;

            if (listSrcAddrRange.Count == 1 && listSrcAddrRange.Contains(natSource.RealAddrRange))
                return true;

            return false; 
        }

        /// <summary>
        /// Matches a group whose ranges include the NAT real range exactly. The apply step then
        /// narrows the source to the real address name alone.
        /// </summary>
        private bool NetworkSourceNat_Policy_2()
        {
            if (!bSrcAddrIsGroup)
                return false;

            if (listSrcAddrRange.Contains(natSource.RealAddrRange))
                return true;

            return false;
        }

        private bool NetworkSourceNat_Policy_3()
        {
            if (bSrcAddrIsGroup)
                return false;

            if (listSrcAddrRange.Count > 0)
            {
                // When the overlap comes back as the rule's own range, that range lies within the
                // NAT real range, so the rule's source can be kept as it is.
                string overlap = TuningUtil.GetRangeOverlap(natSource.RealAddrRange, listSrcAddrRange[0], true);
                if (overlap == listSrcAddrRange[0])
                    return true;
            }
   
            return false;
        }

        private bool NetworkSourceNat_Policy_4()
        {
            if (bSrcAddrIsGroup)
                return false;

            if (listSrcAddrRange.Count > 0)
            {
                string overlap = TuningUtil.GetRangeOverlap(natSource.RealAddrRange, listSrcAddrRange[0], true);
                // This is the reverse of Policy_3: the NAT real range lies within the rule's
                // range, so the source is narrowed to the real address.
                if (overlap == natSource.RealAddrRange)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Succeeds when any of the rule's ranges overlaps the real range, grouped or not. Because
        /// it runs after tests 1 to 4, it in effect catches partial overlaps.
        /// </summary>
        private bool NetworkSourceNat_Policy_5()
        {
            List<string> list = new List<string>() { natSource.RealAddrRange };
            int count = TuningUtil.CheckListRangeOverlap(listSrcAddrRange, list, true);
            return (count > 0);
        }

        /// <summary>
        /// The gates run in order: merge depth Off, source interface, destination interface,
        /// restricted "all". Only then do the depth-gated address tests run, so an interface
        /// mismatch rejects the rule before any address work.
        /// </summary>
        public override bool CheckOverlap()
        {
            if (natMergeDepth == NATMergeDepth.Off)
                return false;

            bool ret = natSource.CheckSrcIntfMatch(fwRule, natSource.RealIF, natBase);
            if (!ret)
                return false;

            ret = natSource.CheckDstIntfMatch(fwRule, natSource.MappedIF, natBase);
            if (!ret)
                return false;

            // In restricted mode an "all" source is refused here, so Policy_6 can only succeed
            // when restriction is off.
            bool restrictedMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            if (restrictedMatch && fwRule.listSrcAddr.Contains("all"))
                return false;

            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                ret = NetworkSourceNat_Policy_1();
                if (ret)
                    return true;

                ret = NetworkSourceNat_Policy_2();
                if (ret)
                    return true;

                if (natMergeDepth == NATMergeDepth.Content)
                {
                    ret = NetworkSourceNat_Policy_3();
                    if (ret)
                        return true;

                    ret = NetworkSourceNat_Policy_4();
                    if (ret)
                        return true;

                    ret = NetworkSourceNat_Policy_5();
                    if (ret)
                        return true;
               
                    ret = NetworkSourceNat_Policy_6();
                    if (ret)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// An "ippool" type appends the pool name, creating the list if it is null; "interface"
        /// sets an interface SNAT; any other mapped type leaves the NAT type untouched.
        /// </summary>
        private void UpdatePolicyNatType(PolicyOrg natpolicy)
        {
            if (natSource.MappedType == "ippool")
            {
                if(natpolicy.listPoolName == null)
                    natpolicy.listPoolName = new List<string>();      
                natpolicy.listPoolName.Add(natSource.IPPoolName);
                natpolicy.UpdateNATType(true, false, SNATType.IPPool);
            }
            else if (natSource.MappedType == "interface")
            {
                natpolicy.UpdateNATType(true, false, SNATType.Interface);
            }
        }

        /// <summary>
        /// Replaces the cloned rule's source with just the NAT real address name.
        /// </summary>
        private void ApplySourceNat_ExactRealAddr(string package, PolicyOrg natpolicy)
        {
            natpolicy.listSrcAddr.Clear();
            natpolicy.listSrcAddr.Add(natSource.RealAddrName);
            InsertNatPolicy( package, fwRule.strOrigName, natpolicy, natBase);
        }

        /// <summary>
        /// Keeps the cloned rule's source addresses unchanged.
        /// </summary>
        private void ApplySourceNat_ExactPolicySrcAddr(string package, PolicyOrg natpolicy)
        {
            InsertNatPolicy(package, fwRule.strOrigName, natpolicy, natBase);
        }

        /// <summary>
        /// Replaces the source with address objects built only from the overlapping ranges.
        /// </summary>
        private void ApplySourceNat_Partial(string package,  PolicyOrg natpolicy)
        {
            natpolicy.listSrcAddr = GetOverlapAddress();
            InsertNatPolicy(package, fwRule.strOrigName, natpolicy, natBase);
        }

        public List<string> GetOverlapAddress()
        {
            List<string> listSource = new List<string>();
            listSource.Add(natSource.RealAddrRange);

            // Re-expands listSrcAddr[0] rather than reusing listSrcAddrRange, although both come
            // from the same address.
            List<string> listPolicy = natBase._FWAddressCollections.GetRangeFormatAddress(fwRule.listSrcAddr[0]);
            List<string> listOverlap = TuningUtil.GetListRangeOverlap(listSource, listPolicy, true);

            List<string> listSrcAddr=new List<string>();
            foreach (string range in listOverlap)
            {
                // Each overlap range becomes an address entry produced by natSource from that
                // range.
                string address = natSource.GenerateAddressFromRange(range, natBase);
                listSrcAddr.Add(address);
            }

            return listSrcAddr;
        }

        public List<PolicyOrg> ApplyNetworkNatByRuleSet(string package)
        {
            // Work is done on a clone so fwRule itself is not altered by interface merging or
            // source rewriting.
            PolicyOrg natpolicy = fwRule.Clone();

            natSource.MergeInterface(natpolicy, natSource.RealIF, natSource.MappedIF, natBase); 

            UpdatePolicyNatType(natpolicy);

            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                bool ret = NetworkSourceNat_Policy_1();
                if (ret)
                {
                    ApplySourceNat_ExactPolicySrcAddr(package, natpolicy);
                    return listNatPolicy;
                }

                ret = NetworkSourceNat_Policy_2();
                if (ret)
                {
                    ApplySourceNat_ExactRealAddr(package, natpolicy);
                    return listNatPolicy;
                }

                if (natMergeDepth == NATMergeDepth.Content)
                {
                    ret = NetworkSourceNat_Policy_3();
                    if (ret)
                    {
                        ApplySourceNat_ExactPolicySrcAddr(package, natpolicy);
                        return listNatPolicy;
                    }

                    ret = NetworkSourceNat_Policy_4();
                    if (ret)
                    {
                        ApplySourceNat_ExactRealAddr(package, natpolicy);
                        return listNatPolicy;
                    }

                    ret = NetworkSourceNat_Policy_5();
                    if (ret)
                    {
                        ApplySourceNat_Partial(package, natpolicy);
                        return listNatPolicy;
                    }
                 
                    ret = NetworkSourceNat_Policy_6();
                    if (ret)
                    {
                        ApplySourceNat_ExactRealAddr(package, natpolicy);
                        return listNatPolicy;
                    }
                }
            }

            // If no test matches, listNatPolicy is returned without an InsertNatPolicy call.
            return listNatPolicy;
        }
    }
}
