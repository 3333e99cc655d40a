/*
 * Decides whether a PIX dynamic source NAT entry can merge into a firewall policy and, at Content
 * merge depth, turns the policy into NAT policies. The network helper's constructor resolves the
 * policy's first source address into range strings and takes the merge depth configured for
 * dynamic NAT. It also stores the real address range and name on the NAT entry. CheckOverlap
 * filters on merge depth, interface match and the restricted-address setting, then tries three
 * matchers. ApplyNetworkNatByRuleSet reuses those matchers in the same order to choose how the
 * cloned policy's source is rewritten, and every insertion is collected in listNatPolicy.
 */
namespace DalneTec.Model.Tuning
{
    using DalneTec.Utils;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public abstract class PIXSourceNatHelper
    {
        public CiscoPIXSourceNat natSource;
        public PolicyOrg fwRule;
        public NATTuningCiscoPIX natBase;
        public List<PolicyOrg> listNatPolicy;
        public NATMergeDepth natMergeDepth;

        public abstract bool CheckOverlap();

        public PIXSourceNatHelper(CiscoPIXSourceNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natSource = nat;
            fwRule = policy;
            natBase = Base as NATTuningCiscoPIX;
            listNatPolicy = new List<PolicyOrg>();
        }

        /// <summary>
        /// Forwards to the NAT entry using fwRule.strOrigName as the policy name, then records the
        /// policy so ApplyNetworkNatByRuleSet can return it.
        /// </summary>
        public virtual void InsertNatPolicy(string package, string strPolicyID, PolicyOrg natpolicy, NATTuningBase natBase)
        {
            natSource.InsertNatPolicy(package, fwRule.strOrigName, natpolicy, natBase);
            listNatPolicy.Add(natpolicy);
        }

        /// <summary>
        /// Same matching as the Nat0 helper: an exact string match or a natBase name match on any
        /// non-empty entry; an empty list gives false.
        /// </summary>
        public bool CheckAddressName(string natAddress, List<string> fwAddress)
        {
            try
            {
                foreach (string listItem in fwAddress)
                {
                    if (string.IsNullOrEmpty(listItem))
                        continue;
                    if (listItem.Equals(natAddress))
                    {
                        return true;
                    }
                    if (natBase.CheckAddressName(natAddress, listItem))
                    {
                        return true;
                    }
                }
            }
            catch (Exception exp)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + exp.Message);
                throw exp;
            }
            return false;
        }

        /// <summary>
        /// Content matching only; null or empty entries are skipped.
        /// </summary>
        public bool CheckAddressContent(string natAddress, List<string> fwAddress)
        {
            try
            {
                foreach (string listItem in fwAddress)
                {
                    if (string.IsNullOrEmpty(listItem))
                        continue;
                    if (natBase.CheckAddressContent(natAddress, listItem))
                    {
                        return true;
                    }
                }
            }
            catch (Exception exp)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + exp.Message);
                throw exp;
            }
            return false;
        }
    }

    public class PIXSourceNat0NetworkHelper : PIXSourceNatHelper
    {
        /// <summary>
        /// Range strings for the policy's first source address only; later source addresses are not
        /// resolved here.
        /// </summary>
        private List<string> listSrcAddrRange = null;
        /// <summary>
        /// True when that first address resolves to more than one range, so the policy is treated
        /// as a group.
        /// </summary>
        private bool bSrcAddrIsGroup = false;

        public PIXSourceNat0NetworkHelper(CiscoPIXSourceNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // Requires fwRule.listSrcAddr to have at least one entry, or indexing it throws.
            listSrcAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(fwRule.listSrcAddr[0]);
            bSrcAddrIsGroup = (listSrcAddrRange.Count > 1) ? true : false;
            natMergeDepth = natBase.PIXNatMergeDepth[CiscoPIXNATType.DynamicNat];

            // Policies are matched by real address, so compute the real address range and name for merging.
            natSource.RealAddrRange = natSource.GetRealAddrRange(natBase);
            // An IP-style real address is looked up to get an address name; any other value is
            // already a name and is used as it is.
            natSource.RealAddrName = (TuningUtil.IsIPAddress(natSource.RealAddr)) ?
                natSource.GetRealAddrName(natBase) : natSource.RealAddr;
        }

        /// <summary>
        /// True when the policy source address is "all".
        /// </summary>
        /// <returns></returns>
        private bool NetworkSourceNat_Policy_3()
        {
            // Checks the whole source list, not just the first entry that the range matchers use.
            if (fwRule.listSrcAddr.Contains("all"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Single-range match: if the first source resolves to [R] and RealAddrRange is R, this
        /// returns true; [R, S] returns false here and is left to Policy_2.
        /// </summary>
        private bool NetworkSourceNat_Policy_1()
        {
            // The policy source address is compared in range format with the real address range.
            if (bSrcAddrIsGroup)
                return false;
            else
            {
                if (listSrcAddrRange.Count == 1)
                {
                    if (listSrcAddrRange.Contains(natSource.RealAddrRange))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Matching when the policy source address is a group.
        /// </summary>
        /// <returns></returns>
        private bool NetworkSourceNat_Policy_2()
        {
            // A group has more than one range; it matches when one of them equals the real
            // address range.
            if (!bSrcAddrIsGroup)
                return false;
            else
            {
                if (listSrcAddrRange.Count > 1)
                {
                    if (listSrcAddrRange.Contains(natSource.RealAddrRange))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Checks run cheapest-first: merge depth, then interface, then the address rules; the
        /// first failure returns false.
        /// </summary>
        public override bool CheckOverlap()
        {
            //merge-depth = Off.
            if (natMergeDepth == NATMergeDepth.Off)
                return false;

            // interface match.
            bool b = natSource.CheckSrcIntfMatch(fwRule, natSource.RealIF, natBase);
            if (!b)
            {
                return false;
            }

            // With RestrictedAddressMatch set, a policy whose source includes "all" never counts
            // as overlapping, even at Content depth.
            if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
            {
                // Do not include address "all" when check overlapping
                if (fwRule.listSrcAddr.Contains("all"))
                {
                    return false;
                }
            }

            // Name and Content depth both accept an exact or group range match; only Content also
            // accepts a source of "all". Any other depth returns false.
            if (natMergeDepth.Equals(NATMergeDepth.Name) || natMergeDepth.Equals(NATMergeDepth.Content))
            {
                bool b1 = NetworkSourceNat_Policy_1();
                if (b1)
                {
                    return true;
                }

                b1 = NetworkSourceNat_Policy_2();
                if (b1)
                {
                    return true;
                }

                if (natMergeDepth.Equals(NATMergeDepth.Content))
                {
                    b1 = NetworkSourceNat_Policy_3();
                    if (b1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// An "ippool" mapping adds the pool name, creating the list if needed. An "interface"
        /// mapping sets the interface NAT type. Any other mapped type leaves the NAT type
        /// unchanged.
        /// </summary>
        private void UpdatePolicyNatType(PolicyOrg natpolicy)
        {
            if (natSource.MappedType == "ippool")
            {
                if (natpolicy.listPoolName == null)
                {
                    natpolicy.listPoolName = new List<string>();
                }
                natpolicy.listPoolName.Add(natSource.IPPoolName);
                natpolicy.UpdateNATType(true, false, SNATType.IPPool);
            }
            else if (natSource.MappedType == "interface")
            {
                natpolicy.UpdateNATType(true, false, SNATType.Interface);
            }
        }

        /// <summary>
        /// Used when the policy source is "all": the source is narrowed to the real address name
        /// alone.
        /// </summary>
        private void ApplySourceNat_ExactRealAddr(string package, PolicyOrg natpolicy)
        {
            // Replace the source address with the real address name.
            natpolicy.listSrcAddr.Clear();
            natpolicy.listSrcAddr.Add(natSource.RealAddrName);
            InsertNatPolicy(package, fwRule.strOrigName, natpolicy, natBase);
        }

        /// <summary>
        /// The policy source already equals the real range, so the source list is inserted
        /// unchanged.
        /// </summary>
        private void ApplySourceNat_ExactPolicySrcAddr(string package, PolicyOrg natpolicy)
        {
            InsertNatPolicy(package, fwRule.strOrigName, natpolicy, natBase);
        }

        /// <summary>
        /// Group case: the whole source list is replaced by names for the ranges shared with the
        /// real address range.
        /// </summary>
        private void ApplySourceNat_Partial(string package, PolicyOrg natpolicy)
        {
            natpolicy.listSrcAddr = GetOverlapAddress();

            InsertNatPolicy(package, fwRule.strOrigName, natpolicy, natBase);
        }

        /// <summary>
        /// Overlaps the single real address range with the ranges of the first source address, then
        /// turns each overlapping range into an address name through GenerateAddressFromRange,
        /// keeping the order of the overlap list.
        /// </summary>
        public List<string> GetOverlapAddress()
        {
            List<string> nataddr = new List<string>() { natSource.RealAddrRange };

            List<string> srcaddr = natBase._FWAddressCollections.GetRangeFormatAddress(fwRule.listSrcAddr[0]);

            List<string> overlap = TuningUtil.GetListRangeOverlap(nataddr, srcaddr, true);

            List<string> newOverlap = new List<string>();

            string addrName;

            foreach (string item in overlap)
            {
                addrName = natSource.GenerateAddressFromRange(item, natBase);

                newOverlap.Add(addrName);
            }

            return newOverlap;
        }

        /// <summary>
        /// Generates source nat policies for merge-depth content.
        /// </summary>
        /// <returns></returns>
        public List<PolicyOrg> ApplyNetworkNatByRuleSet(string package)
        {
            // Only Content depth produces policies here; at other depths the list stays empty.
            if (natMergeDepth.Equals(NATMergeDepth.Content))
            {
                // All changes below go to the object returned by fwRule.Clone(), and that object
                // is what gets inserted.
                PolicyOrg natpolicy = fwRule.Clone();

                // sync interface.
                natSource.MergeInterface(natpolicy, natSource.RealIF, natSource.MappedIF, natBase);

                // The NAT type is set before matching, so whichever branch inserts the policy
                // inserts it with the type already applied; if no branch matches, the clone is
                // dropped.
                UpdatePolicyNatType(natpolicy);

                // The branch order follows CheckOverlap; Policy_1 and Policy_2 exclude each other
                // through bSrcAddrIsGroup, and "all" is tried only when neither matches.
                if (NetworkSourceNat_Policy_1())
                {
                    ApplySourceNat_ExactPolicySrcAddr(package, natpolicy);
                }
                else if (NetworkSourceNat_Policy_2())
                {
                    ApplySourceNat_Partial(package, natpolicy);
                }
                else if (NetworkSourceNat_Policy_3())
                {
                    ApplySourceNat_ExactRealAddr(package, natpolicy);
                }
            }

            // The list keeps everything inserted through this helper, so calling this again
            // appends to the earlier results instead of replacing them.
            return listNatPolicy;
        }

    }
}
