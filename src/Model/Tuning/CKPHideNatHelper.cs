/*
 * Decides whether a Check Point hide NAT entry applies to one firewall rule, and if it does, turns
 * that rule or a copy of it into a source-NAT policy. The base class holds the NAT entry, the
 * rule, the tuning context and the list of generated policies. It also supplies name-based and
 * content-based matching rules, plus helpers that set the NAT type, the pool and the comments. The
 * host subclass takes its merge depth from the context when it is built and walks the matching
 * rules in a fixed order in GetSrcAddrOverlap. ApplyHostNatByRuleSet then either edits the rule in
 * place or appends a narrowed clone to listNatPolicy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class CKPHideNatHelper
    {
        /// <summary>
        /// The hide NAT entry being merged. SetupNatObject fills its IPPool and centralNAT on first
        /// need and keeps them on the entry, so later calls reuse them.
        /// </summary>
        public CKPHideNat natHide;
        public PolicyOrg fwRule;
        /// <summary>
        /// Set with an as-cast, so it is null when the context passed in is not a
        /// NATTuningCheckpoint. Every address check and every object insert goes through it.
        /// </summary>
        public NATTuningCheckpoint natBase;
        /// <summary>
        /// Holds only the clones made by ApplyHostNatByRuleSet. It stays empty when the rule itself
        /// is edited in place.
        /// </summary>
        public List<PolicyOrg> listNatPolicy;
        /// <summary>
        /// Left at its default here; the host subclass sets it from the context in its constructor.
        /// </summary>
        public NATMergeDepth natMergeDepth;

        /// <summary>
        /// Cache behind listRangeOverlap; null means it has not been computed yet.
        /// </summary>
        private List<string> _listRangeOverlap = null;

        /// <summary>
        /// The base answer is no overlap; the host subclass overrides it.
        /// </summary>
        public virtual bool CheckOverlap()
        {
            return false;
        }

        /// <summary>
        /// True only when the job enables central NAT merge, targets OS52 or later, and the NAT
        /// maps to something other than an interface. The job must be a CheckpointConvertJob,
        /// because the result of the as-cast is read directly.
        /// </summary>
        protected bool UseCentralNat
        {
            get
            {
                return (((ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob).EnableCentralNATMerge) &&
                    (ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= GaldaviaOSVersion.OS52) &&
                    (natHide.MappedType != "interface"));
            }
        }

        public CKPHideNatHelper(CKPHideNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natHide = nat;
            fwRule = policy;
            natBase = Base as NATTuningCheckpoint;
            listNatPolicy = new List<PolicyOrg>();
        }

        /// <summary>
        /// Returns true if any non-empty firewall address equals the NAT address by name, or if the
        /// context reports a name relation for the pair. Empty entries are skipped, and an empty
        /// list gives false. Exceptions are logged and rethrown.
        /// </summary>
        public bool CheckAddressName(string natAddress, List<string> fwAddress)
        {
            try
            {
                foreach (string strItem in fwAddress)
                {
                    if (string.IsNullOrEmpty(strItem))
                    {
                        continue;
                    }
                    if (strItem.Equals(natAddress))
                    {
                        return true;
                    }
                    if (natBase.CheckAddressName(natAddress, strItem))
                    {
                        return true;
                    }
                }
            }
            catch(Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
            return false;
        }

        /// <summary>
        /// Same loop as CheckAddressName but with no direct string comparison: the context's
        /// content check alone decides each pair.
        /// </summary>
        public bool CheckAddressContent(string natAddress, List<string> fwAddress)
        {
            try
            {
                foreach (string strItem in fwAddress)
                {
                    if (string.IsNullOrEmpty(strItem))
                    {
                        continue;
                    }
                    if (natBase.CheckAddressContent(natAddress, strItem))
                    {
                        return true;
                    }
                }
            }
            catch(Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
            return false;
        }

        /// <summary>
        /// Marks a cloned policy as generated from the NAT rule, copies the NAT entry's index onto
        /// it and tags it with the entry itself.
        /// </summary>
        public void UpdateNatPolicy(PolicyOrg natpolicy)
        {
            natpolicy.strOriginal = "nat rule";
            natpolicy.nIndex = natHide.nIndex;
            natpolicy.NATTag = natHide;
        }

        #region == Hide Nat Name Rule ==

        // NAME
        // rule-1-src == nat-1-addr
        protected List<string> HostHideNat_Name_Rule1()
        {
            // The strictest name rule: the rule must have exactly one source, and that source must
            // be the NAT object. The result then holds that single name.
            List<string> listResult = new List<string>();
            if (fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr[0] == natHide.ObjectName)
            {
                listResult.Add(natHide.ObjectName);
            }
            return listResult;
        }

        // NAME
        // rule-1-withhide = nat-1-addr
        protected List<string> HostHideNat_Name_Rule2()
        {
            List<string> listResult = new List<string>();
            // Looser than Rule1: the NAT object may be one of several sources.
            if (fwRule.listSrcAddr.Contains(natHide.ObjectName))
            {
                listResult.Add(natHide.ObjectName);
            }
            return listResult;
        }

        // NAME
        // rule-1-group = nat-1-addr
        protected List<string> HostHideNat_Name_Rule3()
        {
            List<string> listResult = new List<string>();
            foreach (string strAddr in fwRule.listSrcAddr)
            {
                // Each source, including a group, is expanded into flat member names, so a NAT
                // object nested inside a group still matches. The loop stops at the first source
                // that contains it.
                List<string> listFlatten = natBase._FWAddressCollections.FlatAddress(strAddr);
                if (listFlatten.Contains(natHide.ObjectName))
                {
                    listResult.Add(natHide.ObjectName);
                    return listResult;
                }
            }
            return listResult;
        }
            #endregion

        #region == Hide Nat Content Rule ==
        /// <summary>
        /// Ranges where the rule's source ranges overlap the NAT's real ranges. They are computed
        /// once on first read and then cached, so later changes to either input list are not
        /// reflected.
        /// </summary>
        protected List<string> listRangeOverlap
        {
            get
            {
                if (_listRangeOverlap == null)
                {
                    _listRangeOverlap = TuningUtil.GetListRangeOverlap(fwRule.listSrcAddrRange,
                        natHide.listRealAddrRange, true);
                }
                return _listRangeOverlap;
            }
        }

        protected List<string> HostHideNat_Content_Rule1()
        {
            List<string> listResult = new List<string>();
            // A source of "all" covers every address, so the NAT object matches outright.
            if (fwRule.listSrcAddr.Contains("all"))
            {
                listResult.Add(natHide.ObjectName);
            }
            return listResult;
        }

        protected List<string> HostHideNat_Content_Rule2()
        {
            List<string> listResult = new List<string>();
            // When the overlap equals the NAT's real ranges, those ranges lie wholly inside the
            // rule's sources.
            if (TuningUtil.ListEqual(listRangeOverlap, natHide.listRealAddrRange))
            {
                listResult.Add(natHide.ObjectName);
            }
            return listResult;
        }

        protected List<string> HostHideNat_Content_Rule3()
        {
            // When the overlap equals the rule's own source ranges, the rule's sources are wholly
            // covered by the NAT. The rule's source list object itself is returned in that case.
            if (TuningUtil.ListEqual(listRangeOverlap, fwRule.listSrcAddrRange))
            {
                return fwRule.listSrcAddr;
            }
            return new List<string>();
        }

        protected List<string> HostHideNat_Content_Rule4()
        {
            List<string> listResult = new List<string>();
            // Makes one new address object for each overlapping range.
            foreach (string strRange in listRangeOverlap)
            {
                string strName = GenerateAddressFromRange(strRange);
                listResult.Add(strName);
            }
            return listResult;
        }

        protected string GenerateAddressFromRange(string strRange)
        {
            string[] strVal = strRange.Split('-');
            // h-a
            if (strVal[0] == strVal[1])
            {
                Address newAddress = new Address();
                newAddress.Name = "h-" + strVal[0];
                newAddress.IP = strVal[0];
                newAddress.Netmask = "255.255.255.255";
                natBase.InsertNatAddressIP(newAddress.Name, newAddress);
                return newAddress.Name;
            }
            AddressRange newAddressRange = new AddressRange();
            newAddressRange.Name = "r-" + strRange;
            newAddressRange.IPStart = strVal[0];
            newAddressRange.IPEnd = strVal[1];
            natBase.InsertNatAddressRange(newAddressRange.Name, newAddressRange);
            return newAddressRange.Name;
        }
        #endregion

        protected void SetupNatObject(PolicyOrg natpolicy)
        {
            // An interface-mapped hide NAT uses the outgoing interface, so no pool is built or
            // attached.
            if (natHide.MappedType == "interface")
            {
                natpolicy.UpdateNATType(true, false, SNATType.Interface);
                return;
            }
            // The pool is built once and kept on the NAT entry, because both remaining branches
            // need its name.
            if (natHide.IPPool == null)
            {
                natHide.IPPool = natHide.GenerateIPPool(natBase);
            }
            // With central NAT the policy stays interface type. The pool name and the central
            // NAT's original addresses are recorded as implied objects instead of as a pool
            // reference.
            if (UseCentralNat)
            {
                natpolicy.UpdateNATType(true, false, SNATType.Interface);
                if (natHide.centralNAT == null)
                {
                    natHide.centralNAT = natHide.GenerateCentralNAT(natBase);
                }
                if (natpolicy.listImpliedObject == null)
                {
                    natpolicy.listImpliedObject = new List<string>();
                }
                natpolicy.listImpliedObject.Add(natHide.IPPool.Name);
                natpolicy.listImpliedObject.AddRange(natHide.centralNAT.OrigAddr);
            }
            else
            {
                // Without central NAT, the policy refers to the pool directly by name.
                natpolicy.UpdateNATType(true, false, SNATType.IPPool);
                if (natpolicy.listPoolName == null)
                {
                    natpolicy.listPoolName = new List<string>();
                }
                natpolicy.listPoolName.Add(natHide.IPPool.Name);
            }
        }

        /// <summary>
        /// Comments are copied from the NAT entry only onto a clone; the firewall rule keeps its
        /// own. When an auto comment exists, listGenComment is reset to hold just the policy's
        /// strAutoGenComment. For the in-place rule, that is the rule's existing value.
        /// </summary>
        protected void GenerateComment(PolicyOrg natpolicy)
        {
            if (natpolicy != fwRule)
            {
                natpolicy.strComment = natHide.Comment;
            }
            if (!string.IsNullOrEmpty(natHide.AutoGenComment))
            {
                if (natpolicy != fwRule)
                {
                    natpolicy.strAutoGenComment = natHide.AutoGenComment;
                }
                if (natpolicy.listGenComment != null)
                {
                    natpolicy.listGenComment.Clear();
                    natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                }
            }
        }
    }


    /// <summary>
    /// Host variant: matches the NAT object against the rule's source addresses.
    /// </summary>
    public class CKPHostHideNatHelper : CKPHideNatHelper
    {
        public CKPHostHideNatHelper(CKPHideNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // The merge depth comes from the context's setting for CheckpointHideHost.
            natMergeDepth = natBase.CKPNatMergeDepth[NATType.CheckpointHideHost];
        }

        #region == Host HideNat Check Overlap properities ==
        // POLICY-1-1
        private bool HostHideNat_Policy_1_1()
        {
            // Exact name among the sources.
            bool bFound = fwRule.listSrcAddr.Contains(natHide.ObjectName);
            if (bFound == true)
            {
                return true;
            }
            return false;
        }

        // POLICY-1-2
        private bool HostHideNat_Policy_1_2()
        {
            // Direct name match, or a name relation decided by the context.
            bool bFound = CheckAddressName(natHide.ObjectName, fwRule.listSrcAddr);
            if (bFound == true)
            {
                return true;
            }
            return false;
        }

        // POLICY-1-3
        private bool HostHideNat_Policy_1_3()
        {
            // Content match decided by the context.
            bool bFound = CheckAddressContent(natHide.ObjectName, fwRule.listSrcAddr);
            if (bFound == true)
            {
                return true;
            }
            return false;
        }

        // POLICY-1-4
        private bool HostHideNat_Policy_1_4()
        {
            // Any rule with source "all" overlaps.
            bool bFound = fwRule.listSrcAddr.Contains("all");
            if (bFound == true)
            {
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// return true means overlaped
        /// </summary>
        /// <returns></returns>
        public override bool CheckOverlap()
        {
            // POLICY-CHECK-1
            // NAME
            bool bEdited = HostHideNat_Policy_1_1();
            // Checks run in this order: exact name, name relation, content, then "all". The first
            // hit ends the search. Unlike GetSrcAddrOverlap, this ignores merge depth and
            // restricted matching.
            if (bEdited == true)
            {
                return true;
            }
            bEdited = HostHideNat_Policy_1_2();
            if (bEdited == true)
            {
                return true;
            }

            // CONTENT
            bEdited = HostHideNat_Policy_1_3();
            if (bEdited == true)
            {
                return true;
            }
            bEdited = HostHideNat_Policy_1_4();
            if (bEdited == true)
            {
                return true;
            }
            return false;
        }

        #region == Get Overlaped SrcAddress ==
        // return a list of overlap addresses according to certain rule
        // device-1-nat-host + device-1-policy-1 => nat-list-1
        // device-1-nat-host + device-1-policy-2 => nat-list-2
        // device-1-nat-host + device-1-policy-3 => null
        /// <summary>
        /// detect source objets of fw policy matching nat rule 
        /// </summary>
        /// <returns>list of matching source objects</returns>
        private List<string> GetSrcAddrOverlap()
        {
            // Off disables merging, so nothing overlaps.
            if (natMergeDepth == NATMergeDepth.Off)
            {
                return new List<string>();
            }
            // In restricted mode a rule open to "all" sources is not merged, even though
            // CheckOverlap reports it as overlapping.
            if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch == true)
            {
                if (fwRule.listSrcAddr.Contains("all"))
                {
                    return new List<string>();
                }
            }
            List<string> listResult;
            // Name rules run at both Name and Content depth, and Content depth adds the range
            // rules after them. Every rule reached here yields either the NAT object's name alone
            // or an empty list.
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                listResult = HostHideNat_Name_Rule1();
                if (listResult.Count > 0)
                {
                    return listResult;
                }
                listResult = HostHideNat_Name_Rule2();
                if (listResult.Count > 0)
                {
                    return listResult;
                }
                listResult = HostHideNat_Name_Rule3();
                if (listResult.Count > 0)
                {
                    return listResult;
                }
            }
            if (natMergeDepth == NATMergeDepth.Content)
            {
                listResult = HostHideNat_Content_Rule1();
                if (listResult.Count > 0)
                {
                    return listResult;
                }
                listResult = HostHideNat_Content_Rule2();
                if (listResult.Count > 0)
                {
                    return listResult;
                }
            }
            return new List<string>();
        }
        #endregion

        #region == Policy Manipulation ==
        public List<PolicyOrg> ApplyHostNatByRuleSet(string package)
        {
            List<string> listAddrOverlap = GetSrcAddrOverlap();
            if (listAddrOverlap.Count == 0)
            {
                // With no overlap the rule is left as it is and the list is returned unchanged.
                return listNatPolicy;
            }
            else
            {
                // If the rule's sources equal the overlap, the rule itself becomes the NAT policy;
                // for example, sources ["web1"] with NAT object "web1". Otherwise a clone narrowed
                // to the overlap is made and added to listNatPolicy.
                bool bNeedCopy = !TuningUtil.ListEqual(fwRule.listSrcAddr, listAddrOverlap);
                PolicyOrg natpolicy;
                if (bNeedCopy)
                {
                    natpolicy = fwRule.Clone();
                    // The clone starts with its own empty pool list before SetupNatObject appends
                    // to it.
                    natpolicy.listPoolName = new List<string>();
                    natpolicy.listSrcAddr = listAddrOverlap;
                    UpdateNatPolicy(natpolicy);
                    listNatPolicy.Add(natpolicy);
                }
                else
                {
                    natpolicy =fwRule;
                }
                // Both paths get NAT type, pool and comments. In the in-place case listNatPolicy
                // stays empty, and the change is visible only on fwRule.
                SetupNatObject(natpolicy);
                GenerateComment(natpolicy);
                return listNatPolicy;
            }
        }
        #endregion
    }
}
