/*
 * Matches one destination NAT rule against one firewall policy and rewrites the policy so traffic
 * to the original destination goes to the translated address or to a generated VIP. CheckOverlap
 * and ApplyDestinationNatByRuleSet walk the same ladder of match predicates in the same order,
 * from exact single-object matches through name-based to content-based address matching, and the
 * merge depth read in the constructor decides how far down the ladder they go. For the first
 * predicate that holds, the matching Apply method either edits fwRule in place or clones it into a
 * new policy passed to InsertNatPolicy. The address helpers convert NAT and policy addresses into
 * range form, compute overlaps, and create new host or range objects in natBase when an overlap
 * matches no existing object. All methods share natRule, fwRule and natBase, and the Apply methods
 * store the generated VIP name on natRule, so later calls reuse it.
 */
using DalneTec.Model.Tuning;
using DalneTec.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
  /// <summary>
  /// Pairs one destination NAT rule with one firewall policy. The private predicates only read
  /// state, while the public Apply methods change fwRule, natRule and natBase, so CheckOverlap is
  /// the side-effect-free way to test for a match.
  /// </summary>
  public class CKPDestinationRuleNatHelper : CKPRuleNatHelper
  {
        /// <summary>
        /// Base must be a NATTuningCheckpoint. The "as" cast otherwise leaves natBase null, and
        /// reading CKPNatMergeDepth on the next lines then throws.
        /// </summary>
        public CKPDestinationRuleNatHelper(CKPRuleNat nat, PolicyOrg policy, NATTuningBase Base)
        {
          natRule = nat;
          fwRule = policy;
          natBase = Base as NATTuningCheckpoint;
          listNatPolicy = new List<PolicyOrg>();
          // The depth is read once here. CheckOverlap and ApplyDestinationNatByRuleSet both branch
          // on it: Off stops at once, Name runs the first five predicates, and Content runs all
          // eight.
          natMergeDepth = natBase.CKPNatMergeDepth[NATType.CheckpointRule];
        }

        /// <summary>
        /// Exact match: the policy has exactly one source, one destination and one service, and
        /// they are the NAT rule's original source, destination and service objects.
        /// </summary>
        private bool DestinationRuleNat_Policy_1_1()
        {
          bool cond1, cond2, cond3;
          // Containment alone is not enough. A policy listing the NAT source together with other
          // sources fails this test and is left to the looser predicates further down.
          cond1 = fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr) && fwRule.listSrcAddr.Count == 1;
          cond2 = fwRule.listDstAddr.Contains(natRule.DstOrigAddr) && fwRule.listDstAddr.Count == 1;
          cond3 = fwRule.listService.Contains(natRule.OrigService) && fwRule.listService.Count == 1;
          if (cond1 && cond2 && cond3)
          {
            return true;
          }

          return false;
        }

        /// <summary>
        /// Same single source and single destination as the exact test, but the service only has to
        /// be compatible rather than identical.
        /// </summary>
        private bool DestinationRuleNat_Policy_2_1()
        {
          bool cond1, cond2, cond3;
          cond1 = fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr) && fwRule.listSrcAddr.Count == 1;
          cond2 = fwRule.listDstAddr.Contains(natRule.DstOrigAddr) && fwRule.listDstAddr.Count == 1;
          // The wildcard spellings differ by side and are compared case-sensitively: the policy
          // service must be "ANY" and the NAT service "Any", and policy addresses use "all"
          // elsewhere. A policy listing "any" would fall through to CheckServiceName.
          cond3 = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any") || CheckServiceName();
          if (cond1 && cond2 && cond3)
          {
            return true;
          }

          return false;
        }

        /// <summary>
        /// The source is a wildcard on either side, and the destination is still exactly the NAT's
        /// single original destination.
        /// </summary>
        private bool DestinationRuleNat_Policy_2_2()
        {
          bool cond1, cond2, cond3;
          // This passes if the policy sources include "all" anywhere in the list, even alongside
          // other objects, or if the NAT source is "Any" whatever the policy lists.
          cond1 = fwRule.listSrcAddr.Contains("all") || natRule.SrcOrigAddr.Equals("Any");
          cond2 = fwRule.listDstAddr.Contains(natRule.DstOrigAddr) && fwRule.listDstAddr.Count == 1;
          cond3 = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any") || CheckServiceName();
          if (cond1 && cond2 && cond3)
          {
            return true;
          }

          return false;
        }

        /// <summary>
        /// The source is a wildcard, and the destination is matched by CheckAddressName instead of
        /// by being the sole destination, so multi-destination policies can qualify.
        /// </summary>
        private bool DestinationRuleNat_Policy_2_3()
        {
          bool cond1, cond2, cond3;
          cond1 = fwRule.listSrcAddr.Contains("all") || natRule.SrcOrigAddr.Equals("Any");
          cond2 = CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);
          cond3 = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any") || CheckServiceName();
          if (cond1 && cond2 && cond3)
          {
            return true;
          }

          return false;
        }

        /// <summary>
        /// Both source and destination are matched by CheckAddressName, with no wildcard short-cut
        /// on either side.
        /// </summary>
        private bool DestinationRuleNat_Policy_2_4()
        {
          bool cond1, cond2, cond3;
          cond1 = CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
          cond2 = CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);
          cond3 = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any") || CheckServiceName();
          if (cond1 && cond2 && cond3)
          {
            return true;
          }

          return false;
        }

        /// <summary>
        /// The source is matched by address content and the destination by name. This predicate is
        /// only reachable at the Content merge depth.
        /// </summary>
        private bool DestinationRuleNat_Policy_2_5()
        {
          bool cond1, cond2, cond3;
          cond1 = CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);
          cond2 = CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);
          cond3 = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any") || CheckServiceName();          
          if (cond1 && cond2 && cond3)
          {
            return true;
          }

          return false;
        }

        /// <summary>
        /// The mirror of 2_5: the source is matched by name and the destination by address content.
        /// </summary>
        private bool DestinationRuleNat_Policy_2_6()
        {
          bool cond1, cond2, cond3;
          cond1 = CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
          cond2 = CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
          cond3 = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any") || CheckServiceName();          
          if (cond1 && cond2 && cond3)
          {
            return true;
          }

          return false;
        }

        /// <summary>
        /// This is the loosest test. Each address side passes on "all" or on a content match, so a
        /// policy whose source and destination are both "all" matches any NAT rule whose service
        /// test passes.
        /// </summary>
        private bool DestinationRuleNat_Policy_3_1()
        {
          bool cond1, cond2, cond3;
          // The "all" test comes first, so CheckAddressContent is skipped for wildcard policies.
          cond1 = fwRule.listSrcAddr.Contains("all") || CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);
          cond2 = fwRule.listDstAddr.Contains("all") || CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
          cond3 = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any") || CheckServiceName();
          
          if (cond1 && cond2 && cond3)
          {
            return true;
          }

          return false;
        }

        /// <summary>
        /// Returns true as soon as any predicate allowed by the merge depth holds. The order
        /// matches ApplyDestinationNatByRuleSet, so a true result here means that method's first
        /// successful step is the same predicate.
        /// </summary>
        public override bool CheckOverlap()
        {
          if (natMergeDepth == NATMergeDepth.Off)
          {
            return false;
          }
          // A policy open to every destination would otherwise match any specific NAT destination.
          // When the job requests restricted address matching, such pairs are rejected before any
          // predicate runs.
          if (fwRule.listDstAddr.Contains("all") && natRule.DstOrigAddr != "Any")
          {
            bool bRestrict = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            if (bRestrict)
            {
              return false;
            }
          }
          // Name depth also covers Content, because the Content block below only adds the
          // content-based predicates after these five have failed.
          if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
          {
            bool bResult;
            bResult = DestinationRuleNat_Policy_1_1();
            if (bResult)
            {
              return true;
            }

            bResult = DestinationRuleNat_Policy_2_1();
            if (bResult)
            {
              return true;
            }

            bResult = DestinationRuleNat_Policy_2_2();
            if (bResult)
            {
              return true;
            }

            bResult = DestinationRuleNat_Policy_2_3();
            if (bResult)
            {
              return true;
            }

            bResult = DestinationRuleNat_Policy_2_4();
            if (bResult)
            {
              return true;
            }
          }
          // Only the Content depth reaches these three content-based predicates.
          if (natMergeDepth == NATMergeDepth.Content)
          {
            bool bResult;
            bResult = DestinationRuleNat_Policy_2_5();
            if (bResult)
            {
              return true;
            }

            bResult = DestinationRuleNat_Policy_2_6();
            if (bResult)
            {
              return true;
            }

            bResult = DestinationRuleNat_Policy_3_1();
            if (bResult)
            {
              return true;
            }
          }

          // This is reached when every allowed predicate fails, and also for any merge depth other
          // than Off, Name or Content.
          return false;
        }

        /// <summary>
        /// Takes a range string "start-end" and registers a matching address object in natBase. It
        /// returns the object's name, or an empty string when the input does not split into exactly
        /// two parts, for example with no hyphen or with extra hyphens.
        /// </summary>
        public string GenerateAddressRange(string strRange)
        {
          string AddrName = "";

          string[] listInput = strRange.Split('-');
          if (listInput.Length == 2)
          {
            if (listInput[0] == listInput[1])
            {
              Address addr = new Address();
              addr.Name = "h-" + listInput[0];
              addr.IP = listInput[0];
              addr.Netmask = "255.255.255.255";
              natBase.InsertNatAddressIP(addr.Name, addr);
              AddrName = addr.Name;
            }
            else
            {
              // Distinct ends become a range object whose name embeds the whole input. For
              // example, "X-Y" is named "range-X-Y", with start X and end Y.
              AddressRange addr = new AddressRange();
              addr.Name = "range-" + strRange;
              addr.IPStart = listInput[0];
              addr.IPEnd = listInput[1];
              natBase.InsertNatAddressRange(addr.Name, addr);
              AddrName = addr.Name;
            }
          }

          return AddrName;
        }

        /// <summary>
        /// Decides whether one address fully contains the other. It returns true when the NAT
        /// address lies inside the policy addresses, with bUseNatAddr true, or when the policy
        /// addresses lie inside the NAT address, with bUseNatAddr false.
        /// </summary>
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, out bool bUseNatAddr)
        {
          // The out value starts as true and stays true on every false return, so callers must
          // look at the return value before trusting it.
          bUseNatAddr = true;
          // Both sides are expanded into range-format strings, and all policy ranges go into one
          // flat list, so overlaps are computed range by range rather than per policy object.
          List<string> listNatAddr = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
          List<string> listPolicyAddrName = new List<string>();
          foreach (string policyAddr in listPolicyAddr)
          {
            List<string> listRange = natBase._FWAddressCollections.GetRangeFormatAddress(policyAddr);
            listPolicyAddrName.AddRange(listRange);
          }

          List<string> listRangeOverlap = TuningUtil.GetListRangeOverlap(listNatAddr, listPolicyAddrName, true);
          if (listRangeOverlap.Count == 0)
          {//no overlap at all
            return false;
          }
          // With one overlap, containment is tested by string equality. Only the first NAT range
          // is compared, so a NAT address that expands to several ranges can satisfy this with its
          // first range alone.
          if (listRangeOverlap.Count == 1)
          {//single overlap
            if (listNatAddr[0] == listRangeOverlap[0])
            {
              bUseNatAddr = true;
              return true;
            }
            else if (listPolicyAddrName.Count == 1 && listPolicyAddrName[0] == listRangeOverlap[0])
            {
              // The policy side counts as contained only when it expands to exactly one range and
              // that range is the whole overlap.
              bUseNatAddr = false;
              return true;
            }
          }
          else if(listRangeOverlap.Count > 1)
          {//multi overlap
            // Several overlapping pieces are first merged. If any merged piece covers the first
            // NAT range completely, meaning their overlap equals that range, the NAT address is
            // treated as contained.
            List<string> listMerge = TuningUtil.MergeListRangeOverlap(listRangeOverlap);
            if (listMerge.Count > 0)
            {
              foreach (string merge in listMerge)
              {
                string strOverlap = TuningUtil.GetRangeOverlap(merge, listNatAddr[0], true);
                if (listNatAddr[0].Equals(strOverlap))
                {
                  bUseNatAddr = true;
                  return true;
                }
              }
            }

            // Failing that, the policy is contained when every one of its ranges appears among the
            // overlap pieces by name.
            List<string> listNameOverlap = TuningUtil.GetListNameOverlap(listPolicyAddrName, listRangeOverlap);
            if (listNameOverlap.Count == listPolicyAddrName.Count)
            {
              bUseNatAddr = false;
              return true;
            }
          }

          // This covers a single overlap that matches neither side, and multiple overlaps where
          // neither side is fully covered.
          return false;
        }
        /// <summary>
        /// Reports whether the NAT address and the policy addresses share any range at all, using
        /// the same expansion and overlap call as CheckAddressFullInclusive but without the
        /// containment tests.
        /// </summary>
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr)
        {
          List<string> listNatAddr = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
          List<string> listPolicyAddrName = new List<string>();
          foreach (string policyAddr in listPolicyAddr)
          {
            List<string> listRange = natBase._FWAddressCollections.GetRangeFormatAddress(policyAddr);
            listPolicyAddrName.AddRange(listRange);
          }

          List<string> listRangeOverlap = TuningUtil.GetListRangeOverlap(listNatAddr, listPolicyAddrName, true);
          if (listRangeOverlap.Count == 0)
          {//no overlap at all
            return false;
          }

          return true;
        }

        /// <summary>
        /// Builds the address list a new policy should use, one NAT address at a time. Each NAT
        /// address contributes itself, all of the policy addresses, reused policy object names, new
        /// range objects, or nothing, and the pieces are appended to a single result.
        /// </summary>
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr)
        {
          List<string> listNewAddr = new List<string>();
          foreach (string nataddr in listNatAddr)
          {
            bool bUseNatAddr = true;
            // Full containment is checked before partial overlap, because a containment result can
            // reuse an existing object name without creating new ones.
            if (CheckAddressFullInclusive(nataddr, listPolicyAddr, out bUseNatAddr))
            {
              string strPolicyAddrName = string.Join(",", listPolicyAddr.ToArray());
              ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + nataddr + " and policy address " + strPolicyAddrName);
              if (bUseNatAddr)
              {
                listNewAddr.Add(nataddr);
              }
              else
              {
                // When the policy side is the smaller one, the whole policy list is appended. This
                // happens again for every NAT address that gets this result, so names can repeat
                // in the returned list.
                listNewAddr.AddRange(listPolicyAddr);
              }
            }
            else if (CheckAddressPartialOverlap(nataddr, listPolicyAddr))
            {
              string strPolicyAddrName = string.Join(",", listPolicyAddr.ToArray());
              ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + nataddr + " and policy address " + strPolicyAddrName);

              List<string> listNatAddrName = natBase._FWAddressCollections.GetRangeFormatAddress(nataddr);

              // The dictionary maps each range string back to the policy object that produced it.
              // This lets an overlap piece that equals a whole policy range reuse that policy
              // object's name instead of creating a new object.
              Dictionary<string, string> dicAddr = new Dictionary<string, string>();
              List<string> listPolicyIPName = new List<string>();
              foreach (string policyAddr in listPolicyAddr)
              {
                List<string> listRange = natBase._FWAddressCollections.GetRangeFormatAddress(policyAddr);
                foreach (string range in listRange)
                {
                  // When two policy objects expand to the same range, the first one listed keeps
                  // the mapping.
                  if (!dicAddr.ContainsKey(range))
                  {
                    dicAddr.Add(range, policyAddr);
                  }
                  listPolicyIPName.Add(range);
                }
              }

              List<string> listRangeOverlap = TuningUtil.GetListRangeOverlap(listNatAddrName, listPolicyIPName, true);
              if (listRangeOverlap.Count > 0)
              {
                foreach (string range in listRangeOverlap)
                {
                  // Overlap pieces that are not exactly a policy range become new host or range
                  // objects. For example, a piece "X-X" is registered and added as "h-X".
                  if (dicAddr.ContainsKey(range))
                  {
                    listNewAddr.Add(dicAddr[range]);
                  }
                  else
                  {
                    string strNewAddr = GenerateAddressRange(range);
                    listNewAddr.Add(strNewAddr);
                  }
                }
              }
            }
            else
            {
              // A NAT address with no overlap contributes nothing and is only logged at debug
              // level.
              string strPolicyAddrName = string.Join(",", listPolicyAddr.ToArray());
              ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + nataddr + " and policy address " + strPolicyAddrName);
            }
          }
          // The list can be empty when no NAT address overlaps the policy, and it can hold the
          // same name more than once.
          return listNewAddr;
        }

        /// <summary>
        /// Computes the source list for a policy cloned for this NAT rule. Depending on how the NAT
        /// source and the policy sources relate, it returns the NAT source, the policy's own list,
        /// a wildcard, or a mix of shared and newly built address objects.
        /// </summary>
        public List<string> CalculateAddress(string NatSrcAddr, List<string> listSrcAddr)
        {
          List<string> result = new List<string>();
          List<string> listPolicyAddr = new List<string>();
          List<string> listNatAddr = new List<string>();
          foreach (string src in listSrcAddr)
          {
            // The sources are scanned in order and the method returns on the first "all". A policy
            // wildcard becomes "all" again when the NAT source is "Any", and becomes the NAT
            // source otherwise.
            if (src.Equals("all"))
            {
              if (NatSrcAddr == "Any")
              {
                result.Add("all");
              }
              else
              {
                result.Add(NatSrcAddr);
              }
              return result;
            }
            // FlatAddress expands each policy object, so groups are compared by their members
            // rather than by the group name.
            listPolicyAddr.AddRange(natBase._FWAddressCollections.FlatAddress(src));
          }
          listNatAddr.AddRange(natBase._FWAddressCollections.FlatAddress(NatSrcAddr));
          // result now holds the flattened member names that appear on both sides.
          result = TuningUtil.GetListNameOverlap(listPolicyAddr, listNatAddr);
          if (result.Count > 0)
          {//name overlap
            // If the shared names are exactly the NAT members, the NAT source itself is the
            // narrower match and is returned as a single name.
            if (TuningUtil.ListEqual(result, listNatAddr))
            {
              return new List<string>() { NatSrcAddr };
            }

            // The policy members not shared by name are checked for content overlap with the NAT
            // members, so that addresses defined differently but covering the same IPs are still
            // found.
            List<string> listPolicyLeft = new List<string>();
            foreach (string policyaddr in listPolicyAddr)
            {
              if (!result.Contains(policyaddr))
              {
                listPolicyLeft.Add(policyaddr);
              }
            }
            if (listPolicyLeft.Count > 0)
            {
              List<string> listAddr = CalculateAddressContent(listNatAddr, listPolicyLeft);
              if (listAddr.Count > 0)
              {
                // Only the first policy source is compared by merged range form. When it covers
                // the same ranges as the NAT source, the policy's list is returned unchanged
                // rather than the computed pieces.
                List<string> listPolicyAddrObjRange = natBase._FWAddressCollections.GetRangeFormatAddress(listSrcAddr[0]);
                if (listPolicyAddrObjRange.Count > 1)
                {
                  listPolicyAddrObjRange = TuningUtil.MergeListRangeOverlap(listPolicyAddrObjRange);
                }
                List<string> listNatAddrObjRange = natBase._FWAddressCollections.GetRangeFormatAddress(NatSrcAddr);
                if (listNatAddrObjRange.Count > 1)
                {
                  listNatAddrObjRange = TuningUtil.MergeListRangeOverlap(listNatAddrObjRange);
                }
                if (TuningUtil.ListEqual(listPolicyAddrObjRange, listNatAddrObjRange))
                {
                  return listSrcAddr;
                }
                result.AddRange(listAddr);
              }
            }
            else if (listPolicyLeft.Count == 0)
            {
              // Every policy member matched by name, so the policy's own list is already the
              // intersection. The returned object is the caller's list itself, not a copy.
              return listSrcAddr;
            }
          }
          else
          {
            // With no shared names, the result comes only from content overlap. It is collapsed
            // back to the NAT source or to the policy's list when it equals either side's
            // flattened members.
            List<string> listAddr = CalculateAddressContent(listNatAddr, listPolicyAddr);
                      
            if (listAddr.Count > 0)
            {
              if (TuningUtil.ListEqual(listNatAddr, listAddr))
              {
                result.Add(NatSrcAddr);
              }
              else if (TuningUtil.ListEqual(listPolicyAddr, listAddr))
              {
                result.AddRange(listSrcAddr);
              }
              else
              {
                result.AddRange(listAddr);
              }             
            }
             
          }

          // The result can be empty when neither names nor content overlap. When the name-overlap
          // branch finds no further content, it holds only the shared member names.
          return result;
        }

        /// <summary>
        /// Applies the exact-match case. It returns false without changing anything when predicate
        /// 1_1 fails, so the dispatcher can move on to the next strategy.
        /// </summary>
        public bool ApplyDestinationExactly_1_1(string package)
        {      
          bool bResult = DestinationRuleNat_Policy_1_1();
          if (bResult)
          {            
            // The VIP is created at most once per NAT rule. Later Apply calls reuse
            // natRule.VIPName instead of generating another object.
            if (string.IsNullOrEmpty(natRule.VIPName))
            {//Create VIP instance
              natRule.VIPName = natRule.GenerateVIP(natBase);
              if (string.IsNullOrEmpty(natRule.VIPName))
              {//Create VIP fail
                // A false return here is seen by the dispatcher as "no match", so it goes on to
                // the next strategy, which tries GenerateVIP again.
                return false;
              }
            }

            // With central NAT, the policy refers to the translated address directly. Otherwise it
            // refers to the VIP object just ensured above.
            string strVIP = UseCentralNat ? natRule.DstTransAddr : natRule.VIPName;
            if (fwRule.listDstAddr.Count == 1)
            {//update policy directly
              // The single destination is replaced in place, so the policy keeps its position and
              // name.
              fwRule.listDstAddr[0] = strVIP;
            }
            else if (fwRule.bDstAllStatic)
            {
              fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
              fwRule.listDstAddr.Add(strVIP);
              fwRule.bRevised = true;
            }
            else
            {//insert new policy and replace fw rule
              PolicyOrg newPolicy = new PolicyOrg();
              newPolicy = fwRule.Clone();
              newPolicy.listSelfTrafficAddr = null;

              newPolicy.listDstAddr.Clear();
              newPolicy.listDstAddr.Add(strVIP);
              if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
              {
                newPolicy.listDstIntf.Clear();
                newPolicy.listDstIntf.AddRange(natRule.DstTransIntf);
                //check dup intf
                if (TuningUtil.ListEqual(newPolicy.listDstIntf, newPolicy.listSrcIntf))
                {
                  return bResult;
                }
              }
              newPolicy.strComment = natRule.Comment;
              if (!string.IsNullOrEmpty(natRule.AutoGenComment))
              {
                if (newPolicy.strAutoGenComment.Contains("applied by"))
                {
                  newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                }
                else
                {
                  newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                }
                if (newPolicy.listGenComment != null)
                {
                  newPolicy.listGenComment.Clear();
                  newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
                }
              }
              InsertNatPolicy(package, fwRule.strOrigName, newPolicy);

              if (fwRule.listDstAddr.Contains(natRule.DstOrigAddr))
              {
                fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                fwRule.bRevised = true;
              }
            }
            // The policy's outgoing interfaces become the NAT rule's translated-destination
            // interfaces, replacing whatever it had.
            if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
            {
              fwRule.listDstIntf.Clear();
              fwRule.listDstIntf.AddRange(natRule.DstTransIntf);
            }
          }

          return bResult;
        }

        /// <summary>
        /// Applies the single-source, single-destination case with a compatible rather than
        /// identical service. The VIP and interface handling are the same as the exact case.
        /// </summary>
        public bool ApplyDestinationExactly_2_1(string package)
        {
          bool bResult = DestinationRuleNat_Policy_2_1();
          if (bResult)
          {
            if (string.IsNullOrEmpty(natRule.VIPName))
            {//Create VIP instance
              natRule.VIPName = natRule.GenerateVIP(natBase);
              if (string.IsNullOrEmpty(natRule.VIPName))
              {//Create VIP fail
                return false;
              }
            }
            // Central NAT needs both the job's merge option and a GaldaviaOSVer value of at least
            // 1. The "as" cast assumes the current job is a CheckpointConvertJob and throws
            // otherwise.
            bool bCentralNat = (ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob).EnableCentralNATMerge && (int)ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= 1;
            string strVIP = bCentralNat ? natRule.DstTransAddr : natRule.VIPName;
            if (fwRule.listDstAddr.Count == 1)
            {//update policy directly
              fwRule.listDstAddr[0] = strVIP;
            }
            else if (fwRule.bDstAllStatic)
            {
              fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
              fwRule.listDstAddr.Add(strVIP);
              fwRule.bRevised = true;
            }
            else
            {//insert new policy and replace fw rule
              PolicyOrg newPolicy = new PolicyOrg();
              newPolicy = fwRule.Clone();
              newPolicy.listSelfTrafficAddr = null;
              newPolicy.listDstAddr.Clear();
              newPolicy.listDstAddr.Add(strVIP);
              if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
              {
                newPolicy.listDstIntf.Clear();
                newPolicy.listDstIntf.AddRange(natRule.DstTransIntf);
                //check dup intf
                if (TuningUtil.ListEqual(newPolicy.listDstIntf, newPolicy.listSrcIntf))
                {
                  return bResult;
                }
              }

              newPolicy.strComment = natRule.Comment;
              if (!string.IsNullOrEmpty(natRule.AutoGenComment))
              {
                if (newPolicy.strAutoGenComment.Contains("applied by"))
                {
                  newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                }
                else
                {
                  newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                }
                if (newPolicy.listGenComment != null)
                {
                  newPolicy.listGenComment.Clear();
                  newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
                }
              }
              InsertNatPolicy(package, fwRule.strOrigName, newPolicy);

              if (fwRule.listDstAddr.Contains(natRule.DstOrigAddr))
              {
                fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                fwRule.bRevised = true;
              }
            }
            if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
            {
              fwRule.listDstIntf.Clear();
              fwRule.listDstIntf.AddRange(natRule.DstTransIntf);
            }
          }

          return bResult;
        }

        /// <summary>
        /// Applies the wildcard-source case. When the services line up, the single destination is
        /// rewritten in place; otherwise a clone narrowed to the NAT's service is inserted and the
        /// original policy is kept.
        /// </summary>
        public bool ApplyDestinationPartially_2_2(string package)
        {
          bool bResult = DestinationRuleNat_Policy_2_2();
          if (bResult)
          {
            if (string.IsNullOrEmpty(natRule.VIPName))
            {//Create VIP instance
              natRule.VIPName = natRule.GenerateVIP(natBase);
              if (string.IsNullOrEmpty(natRule.VIPName))
              {//Create VIP fail
                return false;
              }
            }
            bool bCentralNat = (ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob).EnableCentralNATMerge && (int)ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= 1;
            string strVIP = bCentralNat ? natRule.DstTransAddr : natRule.VIPName;            
            if (fwRule.listDstAddr.Count == 1)
            {
              // In-place rewriting is only done when the policy carries no service beyond the
              // NAT's, so traffic on other services keeps going to the original destination.
              if (natRule.OrigService == "Any" || (fwRule.listService.Count == 1 && fwRule.listService[0] == natRule.OrigService))
              {
                //update policy directly
                fwRule.listDstAddr[0] = strVIP;
                if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                {
                  // The interfaces are replaced by those associated with the translated address,
                  // not by natRule.DstTransIntf as in the exact cases.
                  fwRule.listDstIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.DstTransAddr);
                }
                // A policy not already revised by an earlier NAT is marked for purge when this NAT
                // has a specific source, because the rewritten policy keeps its wider wildcard
                // source.
                if (!fwRule.bRevised && natRule.SrcOrigAddr != "Any")
                {
                  fwRule.bPurgeNatMerge = true;
                }
                return bResult;
              }
            }
            if (fwRule.bDstAllStatic)
            {
              if (natRule.OrigService == "Any" || (fwRule.listService.Count == 1 && fwRule.listService[0] == natRule.OrigService))
              {
                fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                fwRule.listDstAddr.Add(strVIP);
                fwRule.bRevised = true;
                if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                {
                  List<string> listDstIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.DstTransAddr);
                  if (listDstIntf.Count > 0)
                  {
                    foreach (string intf in listDstIntf)
                    {
                      if (!intf.Equals("any") && !fwRule.listDstIntf.Contains(intf))
                      {
                        fwRule.listDstIntf.Add(intf);
                      }
                    }
                  }
                }
                return bResult;
              }
            }
            {
              //insert new policy and replace fw rule
              PolicyOrg newPolicy = new PolicyOrg();
              // The clone starts from every field of fwRule and then gets only the VIP as
              // destination. The self-traffic address list is not carried over.
              newPolicy = fwRule.Clone();
              newPolicy.listSelfTrafficAddr = null;
              newPolicy.listDstAddr.Clear();
              newPolicy.listDstAddr.Add(strVIP);
              if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
              {
                // If the new destination interfaces equal the source interfaces and are not "any",
                // the clone is dropped and true is still returned. The NAT then counts as applied
                // even though no policy was inserted.
                newPolicy.listDstIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.DstTransAddr);
                //check dup intf
                if (TuningUtil.ListEqual(newPolicy.listDstIntf, newPolicy.listSrcIntf) && !newPolicy.listDstIntf.Contains("any"))
                {
                  return bResult;
                }
              }

              // When the translated address also appears as a source of the clone, it is taken out
              // of the sources together with its associated interfaces, skipping "any".
              if (newPolicy.listSrcAddr.Contains(natRule.DstTransAddr))
              {//SNAT address to DNAT address
                newPolicy.listSrcAddr.Remove(natRule.DstTransAddr);
                if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                {
                  List<string> listSrcIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.DstTransAddr);
                  if (listSrcIntf.Count > 0)
                  {
                    foreach (string intf in listSrcIntf)
                    {
                      if (!intf.Equals("any"))
                      {
                        newPolicy.listSrcIntf.Remove(intf);
                      }
                    }
                  }
                }
              }

              // When the service test passed through CheckServiceName, the clone is limited to the
              // NAT's original service.
              if (CheckServiceName())
              {
                newPolicy.listService = new List<string>() { natRule.OrigService };
              }
              newPolicy.strComment = natRule.Comment;
              // Comments build up across NATs. The first NAT appends " applied by N1", a later one
              // appends " and N2", and listGenComment is reset to that single combined string.
              if (!string.IsNullOrEmpty(natRule.AutoGenComment))
              {
                if (newPolicy.strAutoGenComment.Contains("applied by"))
                {
                  newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                }
                else
                {
                  newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                }
                if (newPolicy.listGenComment != null)
                {
                  newPolicy.listGenComment.Clear();
                  newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
                }
              }
              // The clone is handed over together with the package and the original policy's name.
              InsertNatPolicy(package, fwRule.strOrigName, newPolicy);

              if (fwRule.listDstAddr.Contains(natRule.DstOrigAddr))
              {
                if (natRule.OrigService == "Any" || (fwRule.listService.Count == 1 && fwRule.listService[0] == natRule.OrigService))
                {
                  fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                  fwRule.bRevised = true;
                }
              }
            }
          }

          return bResult;
        }

        /// <summary>
        /// Applies the wildcard-source, name-matched destination case. The in-place paths require
        /// the NAT's original destination to be listed in the policy.
        /// </summary>
        public bool ApplyDestinationPartially_2_3(string package)
        {
          bool bResult = DestinationRuleNat_Policy_2_3();
          if (bResult)
          {
            if (string.IsNullOrEmpty(natRule.VIPName))
            {//Create VIP instance
              natRule.VIPName = natRule.GenerateVIP(natBase);
              if (string.IsNullOrEmpty(natRule.VIPName))
              {//Create VIP fail
                return false;
              }
            }
            bool bCentralNat = (ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob).EnableCentralNATMerge && (int)ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= 1;
            string strVIP = bCentralNat ? natRule.DstTransAddr : natRule.VIPName;
            // The policy must have exactly one destination and it must be the NAT's original one.
            // A single destination that only matched by name goes to the clone path.
            if (fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr.Contains(natRule.DstOrigAddr))
            {//update policy directly
              fwRule.listDstAddr[0] = strVIP;
              if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
              {
                fwRule.listDstIntf.Clear();
                fwRule.listDstIntf.AddRange(natRule.DstTransIntf);
              }
            }
            else if (fwRule.bDstAllStatic && fwRule.listDstAddr.Contains(natRule.DstOrigAddr))
            {
              // List.Remove here is guarded by the Contains test above, so the VIP always replaces
              // the original destination instead of being added next to it.
              fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
              fwRule.listDstAddr.Add(strVIP);
              fwRule.bRevised = true;
            }
            else
            {
              //insert new policy and replace fw rule
              PolicyOrg newPolicy = new PolicyOrg();
              // The clone keeps every destination-independent field of fwRule. Only its
              // destination becomes the VIP.
              newPolicy = fwRule.Clone();
              newPolicy.listSelfTrafficAddr = null;
              newPolicy.listDstAddr.Clear();
              newPolicy.listDstAddr.Add(strVIP);
              if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
              {
                newPolicy.listDstIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.DstTransAddr);
                // The associated interfaces are merged into fwRule's interfaces before the
                // duplicate check, so fwRule gains them even if the clone is dropped on the next
                // test.
                foreach (string intf in newPolicy.listDstIntf)
                {
                  if (!fwRule.listDstIntf.Contains(intf))
                  {
                    fwRule.listDstIntf.Add(intf);
                  }
                }
                //check dup intf
                if (TuningUtil.ListEqual(newPolicy.listDstIntf, newPolicy.listSrcIntf) && !newPolicy.listDstIntf.Contains("any"))
                {
                  return bResult;
                }
              }

              newPolicy.strComment = natRule.Comment;
              if (CheckServiceName())
              {
                newPolicy.listService = new List<string>() { natRule.OrigService };
              }
              if (!string.IsNullOrEmpty(natRule.AutoGenComment))
              {
                if (newPolicy.strAutoGenComment.Contains("applied by"))
                {
                  newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                }
                else
                {
                  newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                }
                if (newPolicy.listGenComment != null)
                {
                  newPolicy.listGenComment.Clear();
                  newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
                }
              }
              InsertNatPolicy(package, fwRule.strOrigName, newPolicy);

              // The single-destination case was handled above, so removing the original
              // destination here always leaves fwRule at least one destination.
              if (fwRule.listDstAddr.Contains(natRule.DstOrigAddr))
              {
                if (natRule.OrigService == "Any" || (fwRule.listService.Count == 1 && fwRule.listService[0] == natRule.OrigService))
                {
                  fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
                  fwRule.bRevised = true;
                }
              }
            }
          }

          return bResult;
        }

        /// <summary>
        /// Applies the case where both sides are matched by name, and fills the clone's sources
        /// using CalculateAddress.
        /// </summary>
        public bool ApplyDestinationContent_2_4(string package)
        {
          bool bResult = DestinationRuleNat_Policy_2_4();
          if (bResult)
          {
            if (string.IsNullOrEmpty(natRule.VIPName))
            {//Create VIP instance
              natRule.VIPName = natRule.GenerateVIP(natBase);
              if (string.IsNullOrEmpty(natRule.VIPName))
              {//Create VIP fail
                return false;
              }
            }
            bool bCentralNat = (ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob).EnableCentralNATMerge && (int)ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= 1;
            string strVIP = bCentralNat ? natRule.DstTransAddr : natRule.VIPName;
            // In-place editing needs a destination list marked bDstAllStatic and a policy source
            // that is exactly the NAT source. List.Remove does not throw when the original
            // destination is absent, and the VIP is then added next to the existing destinations.
            if (fwRule.bDstAllStatic && fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr))
            {
              fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
              fwRule.listDstAddr.Add(strVIP);
              fwRule.bRevised = true;
              if (bCentralNat)
              {
                // In central NAT mode, the rewritten policy's NAT type is updated through
                // UpdateNATType with the interface source-NAT kind.
                fwRule.UpdateNATType(true, false, SNATType.Interface);
              }
            }
            else
            {
              //insert new policy and replace fw rule
              PolicyOrg newPolicy = new PolicyOrg();
              newPolicy = fwRule.Clone();
              newPolicy.listSelfTrafficAddr = null;
              // The clone's sources become the overlap of the NAT and policy sources. That list
              // can be empty, and it can be the very list object fwRule holds.
              newPolicy.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
              newPolicy.listDstAddr.Clear();
              newPolicy.listDstAddr.Add(strVIP);
              newPolicy.strComment = natRule.Comment;
              if (!string.IsNullOrEmpty(natRule.AutoGenComment))
              {
                if (newPolicy.strAutoGenComment.Contains("applied by"))
                {
                  newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                }
                else
                {
                  newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                }
                if (newPolicy.listGenComment != null)
                {
                  newPolicy.listGenComment.Clear();
                  newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
                }
              }
              if (bCentralNat)
              {
                newPolicy.UpdateNATType(true, false, SNATType.Interface);
              }
              // On this path fwRule itself keeps its original destinations. Only the inserted
              // clone points at the VIP.
              InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
            }
            // The translated-destination interfaces are added to fwRule on both paths, skipping
            // ones already present. The clone was copied earlier and does not get them here.
            if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
            {
              foreach (string intf in natRule.DstTransIntf)
              {
                if (!fwRule.listDstIntf.Contains(intf))
                {
                  fwRule.listDstIntf.Add(intf);
                }
              }
            }
          }

          return bResult;
        }

        /// <summary>
        /// Applies the content-matched source, name-matched destination case. After the predicate,
        /// the steps are the same as in ApplyDestinationContent_2_4.
        /// </summary>
        public bool ApplyDestinationContent_2_5(string package)
        {
          bool bResult = DestinationRuleNat_Policy_2_5();
          if (bResult)
          {
            if (string.IsNullOrEmpty(natRule.VIPName))
            {//Create VIP instance
              natRule.VIPName = natRule.GenerateVIP(natBase);
              if (string.IsNullOrEmpty(natRule.VIPName))
              {
                //Create VIP fail
                return false;
              }
            }
            bool bCentralNat = (ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob).EnableCentralNATMerge && (int)ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= 1;
            string strVIP = bCentralNat ? natRule.DstTransAddr : natRule.VIPName;
            if (fwRule.bDstAllStatic && fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr))
            {
              fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
              fwRule.listDstAddr.Add(strVIP);
              fwRule.bRevised = true;
              if (bCentralNat)
              {
                fwRule.UpdateNATType(true, false, SNATType.Interface);
              }
            }
            else
            {
              //insert new policy and replace fw rule
              PolicyOrg newPolicy = new PolicyOrg();
              newPolicy = fwRule.Clone();
              newPolicy.listSelfTrafficAddr = null;
              newPolicy.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
              newPolicy.listDstAddr.Clear();
              newPolicy.listDstAddr.Add(strVIP);
              newPolicy.strComment = natRule.Comment;
              if (!string.IsNullOrEmpty(natRule.AutoGenComment))
              {
                if (newPolicy.strAutoGenComment.Contains("applied by"))
                {
                  newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                }
                else
                {
                  newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                }
                if (newPolicy.listGenComment != null)
                {
                  newPolicy.listGenComment.Clear();
                  newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
                }
              }
              if (bCentralNat)
              {
                newPolicy.UpdateNATType(true, false, SNATType.Interface);
              }
              InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
            }
            if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
            {
              foreach (string intf in natRule.DstTransIntf)
              {
                if (!fwRule.listDstIntf.Contains(intf))
                {
                  fwRule.listDstIntf.Add(intf);
                }
              }
            }
          }

          return bResult;
        }


        /// <summary>
        /// Applies the name-matched source, content-matched destination case. After the predicate,
        /// the steps are the same as in ApplyDestinationContent_2_4.
        /// </summary>
        public bool ApplyDestinationContent_2_6(string package)
        {
          bool bResult = DestinationRuleNat_Policy_2_6();
          if (bResult)
          {
            if (string.IsNullOrEmpty(natRule.VIPName))
            {//Create VIP instance
              natRule.VIPName = natRule.GenerateVIP(natBase);
              if (string.IsNullOrEmpty(natRule.VIPName))
              {
                //Create VIP fail
                return false;
              }
            }
            bool bCentralNat = (ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob).EnableCentralNATMerge && (int)ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= 1;
            string strVIP = bCentralNat ? natRule.DstTransAddr : natRule.VIPName;
            if (fwRule.bDstAllStatic && fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr))
            {
              fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
              fwRule.listDstAddr.Add(strVIP);
              fwRule.bRevised = true;
              if (bCentralNat)
              {
                fwRule.UpdateNATType(true, false, SNATType.Interface);
              }
            }
            else
            {
              //insert new policy and replace fw rule
              PolicyOrg newPolicy = new PolicyOrg();
              newPolicy = fwRule.Clone();
              newPolicy.listSelfTrafficAddr = null;
              newPolicy.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
              newPolicy.listDstAddr.Clear();
              newPolicy.listDstAddr.Add(strVIP);
              newPolicy.strComment = natRule.Comment;
              if (!string.IsNullOrEmpty(natRule.AutoGenComment))
              {
                if (newPolicy.strAutoGenComment.Contains("applied by"))
                {
                  newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                }
                else
                {
                  newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                }
                if (newPolicy.listGenComment != null)
                {
                  newPolicy.listGenComment.Clear();
                  newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
                }
              }
              if (bCentralNat)
              {
                newPolicy.UpdateNATType(true, false, SNATType.Interface);
              }
              InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
            }
            if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
            {
              foreach (string intf in natRule.DstTransIntf)
              {
                if (!fwRule.listDstIntf.Contains(intf))
                {
                  fwRule.listDstIntf.Add(intf);
                }
              }
            }
          }

          return bResult;
        }

        /// <summary>
        /// Applies the loosest case, where sources and destinations may be "all" or
        /// content-matched. A policy source of "all" makes CalculateAddress return "all" or the NAT
        /// source for the clone.
        /// </summary>
        public bool ApplyDestinationContent_3_1(string package)
        {
          bool bResult = DestinationRuleNat_Policy_3_1();
          if (bResult)
          {
            if (string.IsNullOrEmpty(natRule.VIPName))
            {//Create VIP instance
              natRule.VIPName = natRule.GenerateVIP(natBase);
              if (string.IsNullOrEmpty(natRule.VIPName))
              {
                //Create VIP fail
                return false;
              }
            }
            bool bCentralNat = (ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob).EnableCentralNATMerge && (int)ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= 1;
            string strVIP = bCentralNat ? natRule.DstTransAddr : natRule.VIPName;
            if (fwRule.bDstAllStatic && fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr))
            {
              fwRule.listDstAddr.Remove(natRule.DstOrigAddr);
              fwRule.listDstAddr.Add(strVIP);
              fwRule.bRevised = true;
              if (bCentralNat)
              {
                fwRule.UpdateNATType(true, false, SNATType.Interface);
              }
            }
            else
            {
              //insert new policy and replace fw rule
              PolicyOrg newPolicy = new PolicyOrg();
              newPolicy = fwRule.Clone();
              newPolicy.listSelfTrafficAddr = null;
              newPolicy.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
              newPolicy.listDstAddr.Clear();
              newPolicy.listDstAddr.Add(strVIP);
              newPolicy.strComment = natRule.Comment;
              if (!string.IsNullOrEmpty(natRule.AutoGenComment))
              {
                if (newPolicy.strAutoGenComment.Contains("applied by"))
                {
                  newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                }
                else
                {
                  newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                }
                if (newPolicy.listGenComment != null)
                {
                  newPolicy.listGenComment.Clear();
                  newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
                }
              }
              if (bCentralNat)
              {
                newPolicy.UpdateNATType(true, false, SNATType.Interface);
              }
              InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
            }
            if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
            {
              foreach (string intf in natRule.DstTransIntf)
              {
                if (!fwRule.listDstIntf.Contains(intf))
                {
                  fwRule.listDstIntf.Add(intf);
                }
              }
            }
          }
          return bResult;
        }

        /// <summary>
        /// Runs the Apply methods in CheckOverlap's order and stops at the first that reports
        /// success. The boolean results only decide when to stop, and the caller always gets
        /// listNatPolicy back.
        /// </summary>
        public List<PolicyOrg> ApplyDestinationNatByRuleSet(string package)
        {
          if (natMergeDepth == NATMergeDepth.Off)
          {
            return listNatPolicy;
          }
          // The first five strategies run at both Name and Content depth, from exact matching down
          // to matching both sides by name.
          if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
          {
            bool bResult;
            bResult = ApplyDestinationExactly_1_1(package);
            if (bResult)
            {
              return listNatPolicy;
            }

            bResult = ApplyDestinationExactly_2_1(package);
            if (bResult)
            {
              return listNatPolicy;
            }

            bResult = ApplyDestinationPartially_2_2(package);
            if (bResult)
            {
              return listNatPolicy;
            }

            bResult = ApplyDestinationPartially_2_3(package);
            if (bResult)
            {
              return listNatPolicy;
            }

            bResult = ApplyDestinationContent_2_4(package);
            if (bResult)
            {
              return listNatPolicy;
            }
          }
          // At Content depth, the content-based strategies are tried only after every name-based
          // one has failed.
          if (natMergeDepth == NATMergeDepth.Content)
          {
            bool bResult;
            bResult = ApplyDestinationContent_2_5(package);
            if (bResult)
            {
              return listNatPolicy;
            }

            bResult = ApplyDestinationContent_2_6(package);
            if (bResult)
            {
              return listNatPolicy;
            }

            bResult = ApplyDestinationContent_3_1(package);
            if (bResult)
            {
              return listNatPolicy;
            }
          }

          // This is reached when no strategy applied, or for a depth other than Off, Name or
          // Content. The returned list is the one created empty in the constructor.
          return listNatPolicy;
        }
  }
}
