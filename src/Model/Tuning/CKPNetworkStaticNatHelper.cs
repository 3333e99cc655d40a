/*
 * Works out whether one Check Point static network NAT entry touches one firewall policy, and
 * rewrites that policy or inserts cloned policies so that the translation is carried over. The
 * constructor binds the NAT entry, the policy and the Checkpoint tuning base, and reads the merge
 * depth configured for static network NAT. CheckOverlap uses that depth to decide which matching
 * tiers apply, testing destination addresses before source addresses. ApplyNetworkNatByRuleSet
 * first runs the identity step, then tries the apply strategies in a fixed order and stops at the
 * first that matches. fwRule is edited in place, new address objects go into natBase, and every
 * new policy goes through InsertNatPolicy under the policy's original name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Model.Firewall;
using DalneTec.Model.Firewall.FirewallPolicy;
using DalneTec.Model.Firewall.FirewallAttributes;
using DalneTec.Model.Device;
using System.Windows.Forms;
using DalneTec.Model.Option;
using DalneTec.View.Wizard;
using DalneTec.View.ConvertJob;
using DalneTec.Model.Enum;
using DalneTec.Utils;
using DalneTec.ConvertTask;
using DalneTec.Model;
using NLog;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Handles static NAT whose object is a network; each instance serves exactly one NAT/policy
    /// pair, and the Apply methods may change that policy.
    /// </summary>
    public class CKPNetworkStaticNatHelper : CKPStaticNatHelper
    {
        /// <summary>
        /// Base must be a NATTuningCheckpoint: otherwise the as-cast leaves natBase null, and the
        /// depth lookup a few lines down throws.
        /// </summary>
        public CKPNetworkStaticNatHelper(CKPStaticNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natStatic = nat;
            fwRule = policy;
            natBase = Base as NATTuningCheckpoint;

            // Every ApplyNetworkNatByRuleSet path returns this same list instance.
            listNatPolicy = new List<PolicyOrg>();

            natMergeDepth = natBase.CKPNatMergeDepth[NATType.CheckpointStaticNetwork];

            // Saves the source list before any apply step (such as ApplySourceExactly) removes
            // entries from it. Only the first helper built for a policy copies it, because later
            // helpers find the list non-empty.
            if (fwRule.listOrigSrcAddr.Count == 0)
            {
                fwRule.listOrigSrcAddr = new List<string>(fwRule.listSrcAddr);
            }
        }

        /// <summary>
        /// Tier 1.1: the NAT object's name appears literally in the destination list. This is the
        /// test ApplyDestinationExactly keys on.
        /// </summary>
        private bool NetworkStaticNat_Policy_1_1()
        {
            if (fwRule.listDstAddr.Contains(natStatic.ObjectName))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Tier 1.2: delegates to the inherited CheckAddressName against the destination list.
        /// ApplyDestinationPartially keys on this tier.
        /// </summary>
        private bool NetworkStaticNat_Policy_1_2()
        {
            if (CheckAddressName(natStatic.ObjectName, fwRule.listDstAddr))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tier 1.3: delegates to the inherited CheckAddressContent against the destination list.
        /// CheckOverlap tries this tier only at Content depth.
        /// </summary>
        private bool NetworkStaticNat_Policy_1_3()
        {
            if (CheckAddressContent(natStatic.ObjectName, fwRule.listDstAddr))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Tier 1.4: a destination of "all" counts as overlap unless the current convert job sets
        /// RestrictedAddressMatch, in which case "all" never matches here.
        /// </summary>
        private bool NetworkStaticNat_Policy_1_4()
        {
            if (fwRule.listDstAddr.Contains("all"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tier 2.1 mirrors 1.1 on the source list and drives ApplySourceExactly.
        /// </summary>
        private bool NetworkStaticNat_Policy_2_1()
        {
            if (fwRule.listSrcAddr.Contains(natStatic.ObjectName))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Tier 2.2 mirrors 1.2 on the source list and drives ApplySourcePartially.
        /// </summary>
        private bool NetworkStaticNat_Policy_2_2()
        {
            if (CheckAddressName(natStatic.ObjectName, fwRule.listSrcAddr))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tier 2.3 mirrors 1.3 on the source list.
        /// </summary>
        private bool NetworkStaticNat_Policy_2_3()
        {
            if (CheckAddressContent(natStatic.ObjectName, fwRule.listSrcAddr))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Tier 2.4 mirrors 1.4: a source of "all" matches unless the convert job restricts address
        /// matching.
        /// </summary>
        private bool NetworkStaticNat_Policy_2_4()
        {
            if (fwRule.listSrcAddr.Contains("all"))
            {                
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }

                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true on the first tier that matches. At Name depth the order is 1.1, 1.2, 2.1,
        /// 2.2. Content depth adds 1.3 and 1.4 after the destination name tiers and 2.3 and 2.4
        /// after the source name tiers. Example: at Content depth, a policy whose destination is
        /// "all" with no restriction returns true at 1.4, and the source tiers are never evaluated.
        /// </summary>
        public override bool CheckOverlap()
        {
            if (natMergeDepth == NATMergeDepth.NoCheck)
            {
                return false;
            }

            // Any depth other than Name or Content falls past this block and reports no overlap.
            if ((natMergeDepth == NATMergeDepth.Name) ||
                (natMergeDepth == NATMergeDepth.Content))
            {
#region Destination address

                bool bResult = NetworkStaticNat_Policy_1_1();

                if (bResult)
                {
                    return true;
                }

                bResult = NetworkStaticNat_Policy_1_2();
                if (bResult)
                {
                    return true;
                }

                if (natMergeDepth == NATMergeDepth.Content)
                {
                    bResult = NetworkStaticNat_Policy_1_3();
                    if (bResult)
                    {
                        return true;
                    }
                }

                if (natMergeDepth == NATMergeDepth.Content)
                {
                    bResult = NetworkStaticNat_Policy_1_4();
                    if (bResult)
                    {
                        return true;
                    }
                }

#endregion
#region Source address

                bResult = NetworkStaticNat_Policy_2_1();

                if (bResult)
                {
                    return true;
                }

                bResult = NetworkStaticNat_Policy_2_2();
                if (bResult)
                {
                    return true;
                }

                if (natMergeDepth == NATMergeDepth.Content)
                {
                    bResult = NetworkStaticNat_Policy_2_3();
                    if (bResult)
                    {
                        return true;
                    }
                }

                if (natMergeDepth == NATMergeDepth.Content)
                {
                    bResult = NetworkStaticNat_Policy_2_4();
                    if (bResult)
                    {
                        return true;
                    }
                }

#endregion

            }           

            return false;
        }
        public string GenerateAddressRange(string strRange)
        {
            string strName = "";
            string[] items = strRange.Split(new char[] { '-' });
            if (items.Length == 2)
            {
                // When start equals end, a /32 host object is created instead of a one-address
                // range.
                if (items[0] == items[1])
                {
                    Address addr = new Address();
                    addr.Name = "h-" + items[0];
                    addr.IP = items[0];
                    addr.Netmask = "255.255.255.255";

                    natBase.InsertNatAddressIP(addr.Name, addr);
                    strName = addr.Name;
                }
                else
                {
                    AddressRange addr = new AddressRange();
                    addr.Name = "range-" + strRange;
                    addr.IPStart = items[0];
                    addr.IPEnd = items[1];
                    natBase.InsertNatAddressRange(addr.Name, addr);
                    strName = addr.Name;
                }
            }
            return strName;
        }
        /// <summary>
        /// Reports whether the NAT address and the policy addresses, both converted to range
        /// strings, are such that one side fully contains the other. bUseNatAddr tells the caller
        /// which side's names to keep: true keeps the NAT address, false keeps the policy
        /// addresses. bUseNatAddr is left true whenever the method returns false.
        /// </summary>
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, out bool bUseNatAddr)
        {
            bUseNatAddr = true;
            List<string> listNatFormatRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
            List<string> listPolicyFormatRAnge = new List<string>();
            foreach (string s in listPolicyAddr)
            {
                // Policy ranges from every object are pooled into one list, so the tests below see
                // the policy as a single set of ranges.
                List<string> listTmp = natBase._FWAddressCollections.GetRangeFormatAddress(s);
                listPolicyFormatRAnge.AddRange(listTmp);
            }

            List<string> listInclusive = TuningUtil.GetListRangeOverlap(listNatFormatRange, listPolicyFormatRAnge, true);
            if (listInclusive.Count == 0)
            {
                return false;
            }

            // With one overlap: if it equals the NAT's first range, the NAT lies inside the
            // policy. Otherwise, if the policy has exactly one range and the overlap equals it,
            // the policy lies inside the NAT. Any other single overlap is treated as partial and
            // returns false.
            if (listInclusive.Count == 1)
            {
                if (listNatFormatRange[0] == listInclusive[0])
                {
                    bUseNatAddr = true;
                    return true;
                }
                else if ((listPolicyFormatRAnge.Count == 1) && (listPolicyFormatRAnge[0] == listInclusive[0]))
                    {
                        bUseNatAddr = false;
                        return true;
                    }
            }
            else if (listInclusive.Count > 1)
            {
                List<string> listJoined = TuningUtil.MergeListRangeOverlap(listInclusive);
                if (listJoined.Count > 0)
                {
                    foreach (string s in listJoined)
                    {
                        string strResult = TuningUtil.GetRangeOverlap(s, listNatFormatRange[0], true);
                        if (listNatFormatRange[0].Equals(strResult))
                        {
                            bUseNatAddr = true;
                            return true;
                        }
                    }
                }
                
                // Otherwise the policy counts as inside the NAT only when the name overlap between
                // policy ranges and overlap pieces has as many entries as there are policy ranges.
                List<string> listOverlapName = TuningUtil.GetListNameOverlap(listPolicyFormatRAnge, listInclusive);
                if (listOverlapName.Count == listPolicyFormatRAnge.Count)
                {
                    bUseNatAddr = false;
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// True when any range of the NAT address intersects any range from the pooled policy
        /// addresses. CalculateAddressContent calls this only after CheckAddressFullInclusive has
        /// returned false.
        /// </summary>
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr)
        {            
            List<string> listNatFormatRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
            List<string> listPolicyFormatRAnge = new List<string>();
            foreach (string s in listPolicyAddr)
            {
                listPolicyFormatRAnge.AddRange(natBase._FWAddressCollections.GetRangeFormatAddress(s));
            }

            List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNatFormatRange, listPolicyFormatRAnge, true);

            if (listOverlap.Count == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// For each NAT address, builds the names that describe its intersection with the policy
        /// addresses. If one side fully contains the other, the NAT name or all policy names are
        /// added. If they only partly overlap, the overlap pieces are added as names. If they do
        /// not overlap, only a log line is written. The result can repeat a name, because policy
        /// names are added again for each NAT address that needs them.
        /// </summary>
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr)
        {
            List<string> listAddrResult = new List<string>();

            foreach (string s in listNatAddr)
            {
                bool bUseNat = true;
                if (CheckAddressFullInclusive(s, listPolicyAddr, out bUseNat))
                {
                    string strPolicy = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + s + " and policy address " + strPolicy);
                    if (bUseNat)
                    {
                        listAddrResult.Add(s);
                    }
                    else
                    {
                        // The whole policy list is added, not only the objects that matched,
                        // because full inclusion was decided on the pooled ranges.
                        listAddrResult.AddRange(listPolicyAddr);
                    }
                }
                else if (CheckAddressPartialOverlap(s, listPolicyAddr))
                {
                    string strPolicy = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + s + " and policy address " + strPolicy);
                    
                    List<string> listNatFormatRange = natBase._FWAddressCollections.GetRangeFormatAddress(s);

                    // Maps each range string back to the first policy object that produced it, so
                    // that an overlap piece equal to an existing policy range reuses that object's
                    // name instead of creating a new one.
                    Dictionary<string, string> dicTable = new Dictionary<string, string>();
                    List<string> listPolicyFormatRange = new List<string>();
                    foreach (string strPolicyItem in listPolicyAddr)
                    {
                        List<string> listTmp = natBase._FWAddressCollections.GetRangeFormatAddress(strPolicyItem);
                        foreach (string item in listTmp)
                        {
                            if (!dicTable.ContainsKey(item))
                            {
                                dicTable.Add(item, strPolicyItem);
                            }
                            // Every range is added to the pooled list, even one whose key already
                            // exists in the map.
                            listPolicyFormatRange.Add(item);
                        }
                    }
                    List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNatFormatRange, listPolicyFormatRange, true);

                    if (listOverlap.Count > 0)
                    {
                        foreach (string item in listOverlap)
                        {
                            if (dicTable.ContainsKey(item))
                            {
                                listAddrResult.Add(dicTable[item]);
                            }
                            else
                            {
                                // An overlap piece that matches no policy range verbatim becomes a
                                // new host or range object in natBase. This is the one path in
                                // this method that adds objects to natBase.
                                string strNew = GenerateAddressRange(item);
                                listAddrResult.Add(strNew);
                            }
                        }
                    }
                    
                }
                else
                {
                    string strPolicy = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + s + " and policy address " + strPolicy);
                }
            }

            return listAddrResult;
        }
        /// <summary>
        /// Returns the names that stand for the intersection of RealAddr with the listed addresses.
        /// A single "all" entry short-circuits to just RealAddr, and names flattened before that
        /// entry are discarded. Otherwise, names shared after flattening are kept as they are, and
        /// only the leftovers on both sides are compared by content.
        /// </summary>
        public List<string> CalculateRealAddress(string RealAddr, List<string> listAddr)
        {
            List<string> listResult = new List<string>();

            List<string> listAddrName = new List<string>();
            List<string> listRealName = new List<string>();
            
            foreach (string s in listAddr)
            {

               
                if (s.Equals("all"))
                {
                    listResult.Add(RealAddr);
                    return listResult;
                }

                listAddrName.AddRange(natBase._FWAddressCollections.FlatAddress(s));
            }

            listRealName.AddRange(natBase._FWAddressCollections.FlatAddress(RealAddr));

            // Example: if RealAddr flattens to {A,B}, the policy flattens to {A,C}, and the name
            // overlap is {A}, then the residues are {B} and {C}. CalculateAddressContent({B},{C})
            // then appends whatever part of B lies inside C.
            listResult = TuningUtil.GetListNameOverlap(listAddrName, listRealName);
            if (listResult.Count > 0)
            {
                List<string> listNatResidue = new List<string>();
                List<string> listPolicyResidue = new List<string>();
                foreach (string s in listRealName)
                {
                    if (!listResult.Contains(s))
                    {
                        listNatResidue.Add(s);


                    }
                }

                foreach (string s in listAddrName)
                {
                    if (!listResult.Contains(s))
                    {
                        listPolicyResidue.Add(s);
                    }
                }
                // Content comparison runs only when both sides have something left. A fully
                // name-matched side adds nothing more.
                if ((listNatResidue.Count > 0) && (listPolicyResidue.Count > 0))
                {
                    List<string> listTmp = CalculateAddressContent(listNatResidue, listPolicyResidue);
                    if (listTmp.Count > 0)
                    {
                        listResult.AddRange(listTmp);
                    }
                }
            }
            else
            {
                // With no shared names, the whole flattened sets go through content comparison,
                // with the NAT names on the NAT side.
                List<string> listTmp = CalculateAddressContent(listRealName, listAddrName);
                if (listTmp.Count > 0)
                {
                    listResult.AddRange(listTmp);
                }
            }
            return listResult;
        }

        /// <summary>
        /// True only when both the policy source and the policy destination relate to the NAT
        /// object. A side matches if it contains "all", shares a flattened name with the NAT
        /// object, or, failing both, if natBase.CheckAddressContent accepts any flattened NAT
        /// member against that side's names. An exception is logged and then rethrown to the
        /// caller.
        /// </summary>
        public bool CheckIdentityMatch(List<string> listPolicySource, List<string> listPolicyDestination)
        {
            try
            {
                bool bSourceMatch = false;
                bool bDestinationMatch = false;

#region Source
                List<string> listRealAddr = new List<string>();
                // The NAT object is flattened once, and the same list is used for both the source
                // test and the destination test.
                listRealAddr.AddRange(natBase._FWAddressCollections.FlatAddress(natStatic.ObjectName));

                List<string> listSourceName = new List<string>();

                foreach (string s in listPolicySource)
                {
                    if (s.Equals("all"))
                    {
                        bSourceMatch = true;
                        break;
                    }
                    listSourceName.AddRange(natBase._FWAddressCollections.FlatAddress(s));
                }

                if (!bSourceMatch)
                {
                    List<string> listOverlap = TuningUtil.GetListNameOverlap(listSourceName, listRealAddr);
                    if (listOverlap.Count > 0)
                    {
                        bSourceMatch = true;
                    }
                    else
                    {
                        foreach (string item in listRealAddr)
                        {
                            if (natBase.CheckAddressContent(item, listSourceName))
                            {
                                bSourceMatch = true;
                                break;
                            }
                        }
                    }
                }
#endregion

#region Destination
                List<string> listDestinationName = new List<string>();

                foreach (string s in listPolicyDestination)
                {

                    if (s.Equals("all"))
                    {
                        bDestinationMatch = true;
                        break;
                    }
                    listDestinationName.AddRange(natBase._FWAddressCollections.FlatAddress(s));
                }

                if (!bDestinationMatch)
                {
                    List<string> listOverlap = TuningUtil.GetListNameOverlap(listDestinationName, listRealAddr);
                    if (listOverlap.Count > 0)
                    {
                        bDestinationMatch = true;
                    }
                    else
                    {
                        foreach (string item in listRealAddr)
                        {
                            if (natBase.CheckAddressContent(item, listDestinationName))
                            {
                                bDestinationMatch = true;
                                break;
                            }
                        }
                    }
                }
#endregion
                if ((bSourceMatch) && (bDestinationMatch))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw (ex);
            }

            return false;
        }
        /// <summary>
        /// Runs only when the current job, which must be a CheckpointConvertJob for the cast to
        /// yield an object, enables identity matching. On a match, it inserts a clone of the policy
        /// whose source and destination are narrowed to the parts that intersect the NAT object.
        /// The return value is the match result, even when no clone is inserted because one
        /// narrowed list came out empty.
        /// </summary>
        public bool ApplyIdentityNat(string package)
        {
            bool bRet = (ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob).CheckpointEnableIdentityMatch;
            if (!bRet)
                return false;

            bool bResult = CheckIdentityMatch(fwRule.listSrcAddr, fwRule.listDstAddr);
            if (bResult)
            {
                ConverterManager.Instance.CurrentLogger.Info("Identity hide nat " + this.natStatic.nIndex + " and firewall policy " + fwRule.strOrigName + "\r\n");

                               
                // Both sides are narrowed against the same NAT object, so an identity clone keeps
                // only the traffic that stays within the NAT's real addresses on both ends.
                List<string> listRealSourceAddr = CalculateRealAddress(natStatic.ObjectName, fwRule.listSrcAddr);
                List<string> listRealDestinationAddr = CalculateRealAddress(natStatic.ObjectName, fwRule.listDstAddr);

                if ((listRealSourceAddr.Count > 0) && (listRealDestinationAddr.Count > 0))
                {
                    PolicyOrg newPolicy = new PolicyOrg();
                    newPolicy = fwRule.Clone();

#region Set NatPool
                    // The clone gets an empty pool list, so it carries no pool name copied from
                    // fwRule.
                    newPolicy.listPoolName = new List<string>();
#endregion
#region Setup SourceAddr
                    newPolicy.listSrcAddr = listRealSourceAddr;
#endregion
#region Setup DestinationAddr
                    newPolicy.listDstAddr = listRealDestinationAddr;
#endregion

#region Assign Application comments
                    newPolicy.strComment = natStatic.Comment;

                    if (!String.IsNullOrEmpty(natStatic.AutoGenComment))
                    {
                        newPolicy.strAutoGenComment = natStatic.AutoGenComment;
                        if (newPolicy.listGenComment != null)
                        {
                            newPolicy.listGenComment.Clear();
                            newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
                        }
                    }

#endregion

                    InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
                }
            }

            
            return bResult;
        }
        /// <summary>
        /// Acts when tier 1.1 holds. A true result makes ApplyNetworkNatByRuleSet stop, even when
        /// the method only logs a warning and changes nothing.
        /// </summary>
        public bool ApplyDestinationExactly(string package)
        {
            bool bResult = NetworkStaticNat_Policy_1_1();
            if (bResult)
            {
                // The vip name is derived from the NAT object name. This helper never creates an
                // object under that name; it only refers to it.
                string vipName = "vip-" + natStatic.ObjectName;

                // With central NAT, the policy's addresses stay untouched, and the vip is recorded
                // as an implied object of the same policy.
                if (UseCentralNat)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.Add(vipName);
                }
                else
                {
                    // Cases checked in order: a sole destination is swapped for the vip in place;
                    // when bDstAllStatic is set, the NAT name is swapped for the vip and the
                    // policy is marked revised; in every other case the NAT part is split into its
                    // own policy.
                    if (fwRule.listDstAddr.Count == 1)
                    {
                        fwRule.listDstAddr[0] = vipName;
                    }
                    else if (fwRule.bDstAllStatic)
                    {
                        fwRule.listDstAddr.Remove(natStatic.ObjectName);
                        fwRule.listDstAddr.Add(vipName);
                        fwRule.bRevised = true;
                    }
                    else
                    {
                        // Equal source and destination lists skip the split with only a warning,
                        // and the method still returns true.
                        if (TuningUtil.ListEqual(fwRule.listSrcAddr, fwRule.listDstAddr))
                        {
                            ConverterManager.Instance.CurrentLogger.Warn("Check Point Static Nat " + natStatic.ObjectName + " will not apply to firewall rule " + fwRule.strName);
                            return bResult;
                        }

#region Append New Firewall Policy To Separate Nat Rule
                        PolicyOrg separatePolicy = new PolicyOrg();
                        // The clone is made before the NAT name is removed from fwRule, so it
                        // carries every other field of the rule as it was.
                        separatePolicy = fwRule.Clone();

#region Set NatPool
                        separatePolicy.listPoolName = new List<string>();
#endregion
#region Setup DestinationAddr
                        separatePolicy.listDstAddr.Clear();
                        separatePolicy.listDstAddr.Add(vipName);
#endregion

#region Assign Application comments
                        separatePolicy.strComment = natStatic.Comment;

                        if (!String.IsNullOrEmpty(natStatic.AutoGenComment))
                        {
                            separatePolicy.strAutoGenComment = natStatic.AutoGenComment;
                            if (separatePolicy.listGenComment != null)
                            {
                                separatePolicy.listGenComment.Clear();
                                separatePolicy.listGenComment.Add(separatePolicy.strAutoGenComment);
                            }
                        }
#endregion

                        InsertNatPolicy(package, fwRule.strOrigName, separatePolicy);
#endregion

#region Modify Base Firewall Policy
                        // The original keeps its other destinations and loses only the NAT object,
                        // because the NAT traffic is now handled by the inserted clone with the
                        // vip destination.
                        if (fwRule.listDstAddr.Contains(natStatic.ObjectName))
                        {
                            fwRule.listDstAddr.Remove(natStatic.ObjectName);
                            fwRule.bRevised = true;
                        }
#endregion
                    }
                }
              
            }
            return bResult;
        }
        /// <summary>
        /// Acts when tier 1.2 holds. With central NAT it only adds the implied vip. Otherwise it
        /// inserts a clone whose destination is just the vip and leaves the original destinations
        /// unchanged. Unlike ApplyDestinationExactly, it has no source/destination equality check.
        /// </summary>
        public bool ApplyDestinationPartially(string package)
        {
            bool bResult = NetworkStaticNat_Policy_1_2();
            if (bResult)
            {
                string vipName = "vip-" + natStatic.ObjectName;

                if (UseCentralNat)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.Add(vipName);
                }
                else
                {
                    
#region Append New Firewall Policy To Separate Nat Rule
                    PolicyOrg separatePolicy = new PolicyOrg();
                    separatePolicy = fwRule.Clone();

#region Set NatPool
                    separatePolicy.listPoolName = new List<string>();
#endregion
#region Setup DestinationAddr
                    separatePolicy.listDstAddr.Clear();
                    separatePolicy.listDstAddr.Add(vipName);
#endregion

#region Assign Application comments
                    separatePolicy.strComment = natStatic.Comment;

                    if (!String.IsNullOrEmpty(natStatic.AutoGenComment))
                    {
                        separatePolicy.strAutoGenComment = natStatic.AutoGenComment;
                        if (separatePolicy.listGenComment != null)
                        {
                            separatePolicy.listGenComment.Clear();
                            separatePolicy.listGenComment.Add(separatePolicy.strAutoGenComment);
                        }
                    }
#endregion

                    InsertNatPolicy(package, fwRule.strOrigName, separatePolicy);
#endregion
                }

            }
            return bResult;
        }

        public List<string> GetMappedAddrRange(List<string> listOrigRange)
        {
            string[] sItem = natStatic.RealAddr.Split(new char[] { '/' });
            if (sItem.Count() != 2)
            {
                return new List<string>();
            }
            string ipOrigRange = sItem[0];
            string mask = sItem[1];
            string sIPRange = TuningUtil.GetIPRange(ipOrigRange, mask);
            // MappedAddr carries no mask of its own, so the real network's mask also sizes the
            // mapped network.
            string sMappedRange = TuningUtil.GetIPRange(natStatic.MappedAddr, mask);
            sItem = sIPRange.Split(new char[] { '-' });
            uint iIPRangeStart = TuningUtil.IP2Int(sItem[0]);
            sItem = sMappedRange.Split(new char[] { '-' });
            uint iMappedRangeStart = TuningUtil.IP2Int(sItem[0]);

            List<string> listMappedRange = new List<string>();
            foreach (string s in listOrigRange)
            {
                sItem = s.Split(new char[] { '-' });
                if (sItem.Count() == 2)
                {
                    uint iOrigRangeStart = TuningUtil.IP2Int(sItem[0]);
                    uint iOrigRangeEnd = TuningUtil.IP2Int(sItem[1]);

                    string strIPStart = TuningUtil.Int2IP(iOrigRangeStart - iIPRangeStart + iMappedRangeStart);
                    string strIPEnd = TuningUtil.Int2IP(iOrigRangeEnd - iIPRangeStart + iMappedRangeStart); 
                    listMappedRange.Add(strIPStart + "-" + strIPEnd);

                }
            }
            return listMappedRange;
        }
        /// <summary>
        /// Acts when tier 1.3 holds. With central NAT, the destinations that overlap the NAT are
        /// rewritten to translated address objects. Without central NAT, the same vip-destination
        /// clone as the other destination paths is inserted.
        /// </summary>
        public bool ApplyDestinationContent(string package)
        {
            bool bResult = NetworkStaticNat_Policy_1_3();

            if (bResult)
            {
                string vipName = "vip-" + natStatic.ObjectName;

                List<string> listNatFormatRange = natBase._FWAddressCollections.GetRangeFormatAddress(natStatic.ObjectName);
                List<string> listOverlapOrigRange = new List<string>();

                List<string> listPolicyFormatRange = new List<string>();
                // Two lists are kept: every destination range, and, separately, each destination's
                // overlap with the NAT ranges. Comparing them later shows whether the whole
                // destination lies inside the NAT.
                foreach (string s in fwRule.listDstAddr)
                {
                    List<string> listTmp = natBase._FWAddressCollections.GetRangeFormatAddress(s);
                    listPolicyFormatRange.AddRange(listTmp);
                    List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNatFormatRange, listTmp, true);
                    if (listOverlap.Count > 0)
                    {
                        listOverlapOrigRange.AddRange(listOverlap);
                    }
                }

                if (UseCentralNat)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.Add(vipName);
#region Calculate the mapped destination addresses

                    // Only the overlapping real ranges are translated, and each translated range
                    // becomes a host or range object through GenerateAddressRange.
                    List<string> listMappedRange = GetMappedAddrRange(listOverlapOrigRange);
                    List<string> listMappedName = new List<string>();
                    foreach (string strRange in listMappedRange)
                    {
                        string strName = GenerateAddressRange(strRange);
                        listMappedName.Add(strName);
                    }
#endregion
                    // If every destination range equals the overlap, the original destination is
                    // replaced by the mapped names. Otherwise a clone with the mapped names is
                    // inserted, and the original keeps its real destinations for the rest of the
                    // traffic.
                    if (TuningUtil.ListEqual(listPolicyFormatRange, listOverlapOrigRange))
                    {
                        fwRule.listDstAddr = listMappedName;
                    }
                    else
                    {
                        // This clone keeps fwRule's pool list, unlike the other inserted clones in
                        // this class, which reset it.
                        PolicyOrg NewPolicy = fwRule.Clone();
                        NewPolicy.listDstAddr = listMappedName;

                        NewPolicy.strComment = natStatic.Comment;

                        if (!String.IsNullOrEmpty(natStatic.AutoGenComment))
                        {
                            NewPolicy.strAutoGenComment = natStatic.AutoGenComment;
                            if (NewPolicy.listGenComment != null)
                            {
                                NewPolicy.listGenComment.Clear();
                                NewPolicy.listGenComment.Add(NewPolicy.strAutoGenComment);
                            }
                        }
                        InsertNatPolicy(package, fwRule.strOrigName, NewPolicy);
                        
                    }
                }
                else
                {

#region Append New Firewall Policy To Separate Nat Rule
                    PolicyOrg separatePolicy = new PolicyOrg();
                    separatePolicy = fwRule.Clone();

#region Set NatPool
                    separatePolicy.listPoolName = new List<string>();
#endregion
#region Setup DestinationAddr
                    separatePolicy.listDstAddr.Clear();
                    separatePolicy.listDstAddr.Add(vipName);
#endregion

#region Assign Application comments
                    separatePolicy.strComment = natStatic.Comment;

                    if (!String.IsNullOrEmpty(natStatic.AutoGenComment))
                    {
                        separatePolicy.strAutoGenComment = natStatic.AutoGenComment;
                        if (separatePolicy.listGenComment != null)
                        {
                            separatePolicy.listGenComment.Clear();
                            separatePolicy.listGenComment.Add(separatePolicy.strAutoGenComment);
                        }
                    }
#endregion

                    InsertNatPolicy(package, fwRule.strOrigName, separatePolicy);
#endregion
                }
            }
            return bResult;
        }

        /// <summary>
        /// Acts when tier 2.1 holds, giving the NAT's sources source translation. A rule with a
        /// single source is changed in place. A rule with several sources is split, so that only
        /// the NAT object's traffic gets the translated clone.
        /// </summary>
        public bool ApplySourceExactly(string package)
        {
            bool bResult = NetworkStaticNat_Policy_2_1();
            if (bResult)
            {
                string vipName = "vip-" + natStatic.ObjectName;

                if (fwRule.listSrcAddr.Count == 1)
                {
                    // The single-source branch depends only on the list count. Tier 2.1 has
                    // already shown that the lone entry is the NAT object.
                    fwRule.UpdateNATType(true, false, SNATType.Interface);

                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.Add(vipName);
                    // strAutoGenComment must not be null here. The first NAT appends " applied by
                    // X" and later ones append " and Y", so two NATs give " applied by X and Y".
                    if (fwRule.strAutoGenComment.Contains("applied by"))
                    {
                        fwRule.strAutoGenComment += " and " + natStatic.AutoGenComment;
                    }
                    else
                    {
                        fwRule.strAutoGenComment += " applied by " + natStatic.AutoGenComment;
                    }
                }
                else //separate
                {
                    // Equal source and destination lists skip the split with a warning, yet still
                    // return true, which ends ApplyNetworkNatByRuleSet.
                    if (TuningUtil.ListEqual(fwRule.listSrcAddr, fwRule.listDstAddr))
                    {
                        ConverterManager.Instance.CurrentLogger.Warn("Check Point Static Nat " + natStatic.ObjectName + " will not apply to firewall rule " + fwRule.strName);
                        return bResult;
                    }
#region Append New Firewall Policy To Separate Nat Rule
                    PolicyOrg separatePolicy = new PolicyOrg();
                    separatePolicy = fwRule.Clone();

#region Set NatPool
                    separatePolicy.listPoolName = new List<string>();
#endregion
#region Setup SourceAddr
                    // The clone's source becomes just the NAT object, and it gets the same
                    // source-NAT setting and implied vip as the single-source case.
                    separatePolicy.listSrcAddr.Clear();
                    separatePolicy.listSrcAddr.Add(natStatic.ObjectName);
                    separatePolicy.UpdateNATType(true, false, SNATType.Interface);
                    if (separatePolicy.listImpliedObject == null)
                    {
                        separatePolicy.listImpliedObject = new List<string>();
                    }
                    separatePolicy.listImpliedObject.Add(vipName);
#endregion

#region Assign Application comments
                    separatePolicy.strComment = natStatic.Comment;

                    if (!String.IsNullOrEmpty(natStatic.AutoGenComment))
                    {
                        separatePolicy.strAutoGenComment = natStatic.AutoGenComment;
                        if (separatePolicy.listGenComment != null)
                        {
                            separatePolicy.listGenComment.Clear();
                            separatePolicy.listGenComment.Add(separatePolicy.strAutoGenComment);
                        }
                    }
#endregion

                    InsertNatPolicy(package, fwRule.strOrigName, separatePolicy);
#endregion

#region Modify Base Firewall Policy
                    // The NAT object is taken out of the original rule's sources after the clone
                    // is inserted, so the remaining sources keep the rule untranslated.
                    if (fwRule.listSrcAddr.Contains(natStatic.ObjectName))
                    {
                        fwRule.listSrcAddr.Remove(natStatic.ObjectName);
                        fwRule.bRevised = true;
                    }
#endregion
                }
            }
            return bResult;
        }
        /// <summary>
        /// Acts when tier 2.2 holds, with the same single-source and split behaviour as
        /// ApplySourceExactly. In the split case, however, the original rule keeps all its sources,
        /// and there is no equality check between source and destination.
        /// </summary>
        public bool ApplySourcePartially(string package)
        {
            bool bResult = NetworkStaticNat_Policy_2_2();
            if (bResult)
            {
                string vipName = "vip-" + natStatic.ObjectName;

                // Here the sole source may be an object other than the NAT itself, because tier
                // 2.2 is not a literal-name match. The whole rule still gets the source-NAT
                // setting.
                if (fwRule.listSrcAddr.Count == 1)
                {
                    fwRule.UpdateNATType(true, false, SNATType.Interface);

                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.Add(vipName);
                    if (fwRule.strAutoGenComment.Contains("applied by"))
                    {
                        fwRule.strAutoGenComment += " and " + natStatic.AutoGenComment;
                    }
                    else
                    {
                        fwRule.strAutoGenComment += " applied by " + natStatic.AutoGenComment;
                    }
                }
                else //separate
                {
#region Append New Firewall Policy To Separate Nat Rule
                    PolicyOrg separatePolicy = new PolicyOrg();
                    separatePolicy = fwRule.Clone();

#region Set NatPool
                    separatePolicy.listPoolName = new List<string>();
#endregion
#region Setup SourceAddr
                    separatePolicy.listSrcAddr.Clear();
                    separatePolicy.listSrcAddr.Add(natStatic.ObjectName);
                    separatePolicy.UpdateNATType(true, false, SNATType.Interface);
                    if (separatePolicy.listImpliedObject == null)
                    {
                        separatePolicy.listImpliedObject = new List<string>();
                    }
                    separatePolicy.listImpliedObject.Add(vipName);
#endregion

#region Assign Application comments
                    separatePolicy.strComment = natStatic.Comment;

                    if (!String.IsNullOrEmpty(natStatic.AutoGenComment))
                    {
                        separatePolicy.strAutoGenComment = natStatic.AutoGenComment;
                        if (separatePolicy.listGenComment != null)
                        {
                            separatePolicy.listGenComment.Clear();
                            separatePolicy.listGenComment.Add(separatePolicy.strAutoGenComment);
                        }
                    }
#endregion

                    InsertNatPolicy(package, fwRule.strOrigName, separatePolicy);
#endregion
                }
            }
            
            return bResult;
        }
        /// <summary>
        /// The identity step always runs first, and its result is ignored, so it can add a policy
        /// even when no later step applies and even at NoCheck depth. At Name or Content depth, the
        /// strategies run in this order: destination exact, source exact, destination name, source
        /// name, destination content. The first to return true ends the run. Every exit returns the
        /// same listNatPolicy field.
        /// </summary>
        public List<PolicyOrg> ApplyNetworkNatByRuleSet(string package)
        {
            ApplyIdentityNat(package);
            if ((natMergeDepth == NATMergeDepth.Name) ||
                (natMergeDepth == NATMergeDepth.Content))
            {
                bool bResult = ApplyDestinationExactly(package);
                if (bResult)
                {
                    return listNatPolicy;
                }

                bResult = ApplySourceExactly(package);
                if (bResult)
                {
                    return listNatPolicy;
                }

                bResult = ApplyDestinationPartially(package);
                if (bResult)
                {
                    return listNatPolicy;
                }

                bResult = ApplySourcePartially(package);
                if (bResult)
                {
                    return listNatPolicy;
                }


                // The content step here is not gated on Content depth, unlike tier 1.3 in
                // CheckOverlap, so it also runs at Name depth. The "all" tiers and source content
                // have no apply step.
                bResult = ApplyDestinationContent(package);
                if (bResult)
                {
                    return listNatPolicy;
                }
            }
            return listNatPolicy;
        }
    }
}
