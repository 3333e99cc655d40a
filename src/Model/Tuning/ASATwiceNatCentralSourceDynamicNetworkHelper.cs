/*
 * Matches an ASA twice dynamic NAT whose real source is a network against a firewall policy, and
 * rewrites policies so they carry that NAT as a central NAT. CheckOverlap and
 * ApplyTwiceNatByRuleSet run the same six tiers in the same order. First come three name tiers:
 * exact source with a destination that contains the real destination, source by name with that
 * same destination test, and both sides by name. Then, at Content depth, come a containment tier,
 * a content tier and, when the convert job does not restrict address matching, a destination-"all"
 * tier. Tiers 1_1 and 2_1 edit fwRule in place; 1_3, 2_2 and 2_3 insert a narrowed clone; 1_2 does
 * one or the other, depending on whether the computed source equals the policy's. GenerateIPPool
 * turns the NAT's mapped source into overload IP pools registered on the tuning base.
 */
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Uses the same inherited state and helpers as the host helper. Here the destination tests
    /// accept containment, and tier 2_1 requires NatAddrContainsPolicyAddr to hold on both sides.
    /// </summary>
    public class ASATwiceNatCentralSourceDynamicNetworkHelper : ASATwiceNatHelper
    {
        public ASATwiceNatCentralSourceDynamicNetworkHelper(CiscoASATwiceNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // Reads the same twice-dynamic-NAT entry as the host helper, so both helpers follow
            // one setting.
            natMergeDepth = natBase.ASANatMergeDepth[CiscoASANATType.TwiceDynamicNat];
        }

        /// <summary>
        /// Tier 1_1 requires an interface match and an overlap with the first service, as every
        /// tier does. An empty service list makes listService[0] throw.
        /// </summary>
        private bool TwiceNat_Policy_1_1()
        {
            bool InterfaceCondition = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            // The source must be the single real source name. Containing the real destination
            // name is enough.
            bool SrcAddrCondition = (fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natTwice.SrcRealAddr));
            bool DstAddrCondition = (fwRule.listDstAddr.Contains(natTwice.DstRealAddr));
            bool ServCondition = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (InterfaceCondition && SrcAddrCondition && DstAddrCondition && ServCondition)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tier 1_2: the source passes CheckAddressName against the whole list, while the
        /// destination still needs the real destination name literally in the list.
        /// </summary>
        private bool TwiceNat_Policy_1_2()
        {
            bool InterfaceCondition = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool SrcAddrCondition = CheckAddressName(natTwice.SrcRealAddr, fwRule.listSrcAddr);
            bool DstAddrCondition = (fwRule.listDstAddr.Contains(natTwice.DstRealAddr));
            bool ServCondition = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (InterfaceCondition && SrcAddrCondition && DstAddrCondition && ServCondition)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tier 1_3 tests both sides with CheckAddressName.
        /// </summary>
        private bool TwiceNat_Policy_1_3()
        {
            bool InterfaceCondition = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool SrcAddrCondition = CheckAddressName(natTwice.SrcRealAddr, fwRule.listSrcAddr);
            bool DstAddrCondition = CheckAddressName(natTwice.DstRealAddr, fwRule.listDstAddr);
            bool ServCondition = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (InterfaceCondition && SrcAddrCondition && DstAddrCondition && ServCondition)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tier 2_1 requires NatAddrContainsPolicyAddr on both sides, so a policy that uses "all"
        /// on either side never matches here.
        /// </summary>
        private bool TwiceNat_Policy_2_1()
        {
            bool InterfaceCondition = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool SrcAddrCondition = NatAddrContainsPolicyAddr(natTwice.SrcRealAddr, fwRule.listSrcAddr);
            bool DstAddrCondition = NatAddrContainsPolicyAddr(natTwice.DstRealAddr, fwRule.listDstAddr);
            bool ServCondition = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (InterfaceCondition && SrcAddrCondition && DstAddrCondition && ServCondition)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tier 2_2: each side passes with "all" or a CheckAddressContent match, so a policy that
        /// fails 2_1 only because of "all" can match here.
        /// </summary>
        private bool TwiceNat_Policy_2_2()
        {
            bool InterfaceCondition = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool SrcAddrCondition = (fwRule.listSrcAddr.Contains("all") || CheckAddressContent(natTwice.SrcRealAddr, fwRule.listSrcAddr));
            bool DstAddrCondition = (fwRule.listDstAddr.Contains("all") || CheckAddressContent(natTwice.DstRealAddr, fwRule.listDstAddr));
            bool ServCondition = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (InterfaceCondition && SrcAddrCondition && DstAddrCondition && ServCondition)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tier 2_3 requires a source matched by content and a destination of "all". The NAT must
        /// also have a real destination, so the applier can write it in place of "all".
        /// </summary>
        private bool TwiceNat_Policy_2_3()
        {
            bool InterfaceCondition = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool SrcAddrCondition = (CheckAddressContent(natTwice.SrcRealAddr, fwRule.listSrcAddr));
            bool DstAddrCondition = (fwRule.listDstAddr.Contains("all")
                                    && !string.IsNullOrEmpty(natTwice.DstRealAddr));
            bool ServCondition = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (InterfaceCondition && SrcAddrCondition && DstAddrCondition && ServCondition)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Expands the NAT address, and every policy address, through the tuning base's address
        /// collection into range-format strings. It then asks TuningUtil.GetListRangeOverlap for
        /// their overlap, and returns true only when that overlap equals the policy's full range
        /// list. "all" is rejected up front, and an expansion that yields no ranges on either side
        /// returns false.
        /// </summary>
        public bool NatAddrContainsPolicyAddr(string NatAddr, System.Collections.Generic.List<string> PolicyAddr)
        {
            if (PolicyAddr.Contains("all"))
            {
                return false;
            }
            System.Collections.Generic.List<string> NatAddrList = natBase._FWAddressCollections.GetRangeFormatAddress(NatAddr);
            System.Collections.Generic.List<string> PolAddrList = new System.Collections.Generic.List<string>();
            foreach (string PolAddr in PolicyAddr)
            {
                System.Collections.Generic.List<string> temp = natBase._FWAddressCollections.GetRangeFormatAddress(PolAddr);
                // Ranges from all policy entries go into one list, so the policy is judged as a
                // whole rather than entry by entry.
                PolAddrList.AddRange(temp);
            }
            if (NatAddrList.Count > 0 && PolAddrList.Count > 0)
            {

                System.Collections.Generic.List<string> ans = TuningUtil.GetListRangeOverlap(NatAddrList, PolAddrList, true);
                return TuningUtil.ListEqual(ans, PolAddrList);
            }
            return false;

        }

        /// <summary>
        /// Returns true at the first matching tier. Off, or any depth other than Name or Content,
        /// gives false. Name tries 1_1 to 1_3. Content adds 2_1 and 2_2, then 2_3 only while the
        /// current convert job's RestrictedAddressMatch is false.
        /// </summary>
        public override bool CheckOverlap()
        {
            if (natMergeDepth == NATMergeDepth.Off)
                return false;

            if (natMergeDepth == NATMergeDepth.Name
                || natMergeDepth == NATMergeDepth.Content)
            {
                // Source Exactly - Destination Exactly
                bool ans = TwiceNat_Policy_1_1();
                if (ans) return true;

                // Source Name - Destination Exactly
                ans = TwiceNat_Policy_1_2();
                if (ans) return true;

                // Source Name - Destination Name
                ans = TwiceNat_Policy_1_3();
                if (ans) return true;

                if (natMergeDepth == NATMergeDepth.Content)
                {
                    // Source Content - Destination Content
                    ans = TwiceNat_Policy_2_1();
                    if (ans) return true;

                    ans = TwiceNat_Policy_2_2();
                    if (ans) return true;

                    // Source Content - Destination All
                    bool RestrictedAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                    if (RestrictedAddressMatch == false)
                    {
                        ans = TwiceNat_Policy_2_3();
                        if (ans) return true;
                    }
                }
            }
            return false;
        }

        public void GenerateIPPool(PolicyOrg natpolicy)
        {
            if (natpolicy.listPoolName == null)
                natpolicy.listPoolName = new System.Collections.Generic.List<string>();

            System.Collections.Generic.List<string> TempAddrList = natBase._FWAddressCollections.GetRangeFormatAddress(natTwice.SrcMappedAddr);
            foreach (string Addr in TempAddrList)
            {
                string[] strs = Addr.Split(new char[] { '-' });
                // Strings that do not split into exactly two parts on '-' are skipped.
                if (strs.Length == 2)
                {
                    IPPool pool = new IPPool();
                    pool.Type = "overload";
                    if (strs[0].Equals(strs[1])) // Exact IP
                    {
                        pool.Name = "ippool-" + strs[0];
                        pool.StartIP = strs[0];
                        pool.EndIP = strs[0];
                    }
                    else
                    {
                        pool.Name = "ippool-" + Addr;
                        pool.StartIP = strs[0];
                        pool.EndIP = strs[1];
                    }

                    // The pool goes to natBase even when the policy already lists its name; what
                    // happens to a repeated name is decided by InsertNatIPPool.
                    natBase.InsertNatIPPool(pool.Name, pool);

                    // A pool name is added, and the policy flagged for IP-pool source NAT, only
                    // the first time that name appears on the policy.
                    if (natpolicy.listPoolName.Count == 0 || !natpolicy.listPoolName.Contains(pool.Name))
                    {
                        natpolicy.listPoolName.Add(pool.Name);
                        natpolicy.UpdateNATType(true, false, SNATType.IPPool);
                    }
                }
            }
        }

        /// <summary>
        /// The tier 1_1 applier edits fwRule in place, as the host helper does: it merges
        /// interfaces, appends the central NAT item's addresses to the implied objects, flags
        /// interface source NAT and suffixes the comment. Nothing is inserted.
        /// </summary>
        public bool ApplySourceExactly_1_1(string package)
        {
            bool ans = TwiceNat_Policy_1_1();
            if (!ans) return false;

            MergeInterface(fwRule, natTwice.RealIF, natTwice.MappedIF);
            if (natTwice.CentralNatItem == null)
            {
                natTwice.CentralNatItem = natTwice.GenerateCentralNat(natBase);
            }

            if (fwRule.listImpliedObject == null) fwRule.listImpliedObject = new System.Collections.Generic.List<string>();
            fwRule.listImpliedObject.AddRange(natTwice.CentralNatItem.NATIPPool);
            fwRule.listImpliedObject.AddRange(natTwice.CentralNatItem.OrigAddr);
            fwRule.listImpliedObject.AddRange(natTwice.CentralNatItem.DstAddr);
            fwRule.UpdateNATType(true, false, SNATType.Interface);

            fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            return true;
        }

        /// <summary>
        /// The tier 1_2 applier uses CalculateAddress to derive the NAT-covered source from the
        /// policy's sources. If that equals the policy's own list, the rule is edited in place;
        /// otherwise a clone carrying only the computed source is inserted. It returns the
        /// predicate result, so a match reports true whichever branch ran.
        /// </summary>
        public bool ApplySourceExactly_1_2(string package)
        {
            bool ans = TwiceNat_Policy_1_2();
            if (ans)
            {
                System.Collections.Generic.List<string> NewPolicySrcAddr = CalculateAddress(natTwice.SrcRealAddr, fwRule.listSrcAddr);

                // Source Exact Equal
                if (TuningUtil.ListEqual(NewPolicySrcAddr, fwRule.listSrcAddr))
                {
                    if (natTwice.CentralNatItem == null)
                    {
                        natTwice.CentralNatItem = natTwice.GenerateCentralNat(natBase);
                    }

                    if (fwRule.listImpliedObject == null) fwRule.listImpliedObject = new System.Collections.Generic.List<string>();
                    fwRule.listImpliedObject.AddRange(natTwice.CentralNatItem.NATIPPool);
                    fwRule.listImpliedObject.AddRange(natTwice.CentralNatItem.OrigAddr);
                    fwRule.listImpliedObject.AddRange(natTwice.CentralNatItem.DstAddr);
                    fwRule.UpdateNATType(true, false, SNATType.Interface);
                    // Only the in-place branch writes the NAT's index onto the rule.
                    fwRule.nNatIndex = natTwice.nIndex;

                    // Update Interface
                    if (natBase.ASANatIF.ContainsKey(natTwice.MappedIF))
                    {
                        fwRule.listDstIntf.Clear();
                        fwRule.listDstIntf.Add(natBase.ASANatIF[natTwice.MappedIF].MappedName);
                    }

                    fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
                }
                else
                {
                    PolicyOrg NewPolicy = new PolicyOrg();
                    NewPolicy = fwRule.Clone();
                    // Clears the NAT type the clone copied from fwRule before UpdateNATType sets
                    // interface source NAT.
                    NewPolicy.nNATType = 0;

                    NewPolicy.listSrcAddr = NewPolicySrcAddr;

                    if (natTwice.CentralNatItem == null)
                    {
                        natTwice.CentralNatItem = natTwice.GenerateCentralNat(natBase);
                    }

                    if (NewPolicy.listImpliedObject == null) NewPolicy.listImpliedObject = new System.Collections.Generic.List<string>();
                    NewPolicy.listImpliedObject.AddRange(natTwice.CentralNatItem.NATIPPool);
                    NewPolicy.listImpliedObject.AddRange(natTwice.CentralNatItem.OrigAddr);
                    NewPolicy.listImpliedObject.AddRange(natTwice.CentralNatItem.DstAddr);
                    NewPolicy.UpdateNATType(true, false, SNATType.Interface);


                    // Update Interface
                    if (natBase.ASANatIF.ContainsKey(natTwice.MappedIF))
                    {
                        NewPolicy.listDstIntf.Clear();
                        NewPolicy.listDstIntf.Add(natBase.ASANatIF[natTwice.MappedIF].MappedName);
                    }

                    // With a real destination, the clone's destination is recomputed from fwRule's
                    // destination list; otherwise the clone keeps the copied one. Unlike tiers 1_3
                    // and 2_3, this path does no service merge.
                    if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
                    {
                        NewPolicy.listDstAddr = CalculateAddress(natTwice.DstRealAddr, fwRule.listDstAddr);
                    }
                    NewPolicy.strAutoGenComment = natTwice.Comment;
                    NewPolicy.strComment = natTwice.Comment;

                    InsertNatPolicy(package, fwRule.strOrigName, NewPolicy);
                }

            }
            return ans;
        }

        /// <summary>
        /// The tier 1_3 applier clones the policy and merges interfaces. It narrows the source to
        /// one entry's overlap with the real source, and recomputes the destination with
        /// CalculateAddress when the NAT has one. It then merges the NAT's real service and inserts
        /// the clone.
        /// </summary>
        public bool ApplySourceExactly_1_3(string package)
        {
            bool ans = TwiceNat_Policy_1_3();
            if (!ans) return false;

            PolicyOrg NewPolicy = fwRule.Clone();

            MergeInterface(NewPolicy, natTwice.RealIF, natTwice.MappedIF);
            if (natTwice.CentralNatItem == null)
            {
                natTwice.CentralNatItem = natTwice.GenerateCentralNat(natBase);
            }

            if (NewPolicy.listImpliedObject == null) NewPolicy.listImpliedObject = new System.Collections.Generic.List<string>();
            NewPolicy.listImpliedObject.AddRange(natTwice.CentralNatItem.NATIPPool);
            NewPolicy.listImpliedObject.AddRange(natTwice.CentralNatItem.OrigAddr);
            NewPolicy.listImpliedObject.AddRange(natTwice.CentralNatItem.DstAddr);
            NewPolicy.UpdateNATType(true, false, SNATType.Interface);


            // Find picks the first source entry that passes CheckAddressName on its own, and only
            // that entry is intersected. If no single entry passes, Find yields null and that null
            // is passed to GetOverlapAddressName.
            NewPolicy.listSrcAddr = GetOverlapAddressName(NewPolicy.listSrcAddr.Find(s => CheckAddressName(natTwice.SrcRealAddr, new System.Collections.Generic.List<string>() { s })), natTwice.SrcRealAddr);

            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                System.Collections.Generic.List<string> temp = CalculateAddress(natTwice.DstRealAddr, fwRule.listDstAddr);
                NewPolicy.listDstAddr = temp;
            }

            MergeService(NewPolicy, natTwice.DstRealServ);
            NewPolicy.strAutoGenComment = natTwice.Comment;
            NewPolicy.strComment = natTwice.Comment;

            InsertNatPolicy(package, fwRule.strOrigName, NewPolicy);

            return true;
        }

        /// <summary>
        /// Tier 2_1 has already found NatAddrContainsPolicyAddr true on both sides, so fwRule is
        /// adopted in place with the same edits as tier 1_1 and no clone is made.
        /// </summary>
        public bool ApplySourceContent_2_1(string package)
        {
            bool ans = TwiceNat_Policy_2_1();
            if (!ans) return false;

            MergeInterface(fwRule, natTwice.RealIF, natTwice.MappedIF);
            if (natTwice.CentralNatItem == null)
            {
                natTwice.CentralNatItem = natTwice.GenerateCentralNat(natBase);
            }

            if (fwRule.listImpliedObject == null) fwRule.listImpliedObject = new System.Collections.Generic.List<string>();
            fwRule.listImpliedObject.AddRange(natTwice.CentralNatItem.NATIPPool);
            fwRule.listImpliedObject.AddRange(natTwice.CentralNatItem.OrigAddr);
            fwRule.listImpliedObject.AddRange(natTwice.CentralNatItem.DstAddr);
            fwRule.UpdateNATType(true, false, SNATType.Interface);

            fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;

            return true;
        }

        /// <summary>
        /// The tier 2_2 applier works like the clone branch of tier 1_2, but it always recomputes
        /// the source with CalculateAddress. It inserts a clone even when that source equals the
        /// policy's.
        /// </summary>
        public bool ApplySourceContent_2_2(string package)
        {
            bool ans = TwiceNat_Policy_2_2();

            if (ans)
            {
                PolicyOrg NewPolicy = new PolicyOrg();
                NewPolicy = fwRule.Clone();
                // Clears the copied NAT type so that UpdateNATType below starts from zero.
                NewPolicy.nNATType = 0;

                System.Collections.Generic.List<string> NewPolicySrcAddr = CalculateAddress(natTwice.SrcRealAddr, fwRule.listSrcAddr);
                NewPolicy.listSrcAddr = NewPolicySrcAddr;

                if (natTwice.CentralNatItem == null)
                {
                    natTwice.CentralNatItem = natTwice.GenerateCentralNat(natBase);
                }

                if (NewPolicy.listImpliedObject == null) NewPolicy.listImpliedObject = new System.Collections.Generic.List<string>();
                NewPolicy.listImpliedObject.AddRange(natTwice.CentralNatItem.NATIPPool);
                NewPolicy.listImpliedObject.AddRange(natTwice.CentralNatItem.OrigAddr);
                NewPolicy.listImpliedObject.AddRange(natTwice.CentralNatItem.DstAddr);
                NewPolicy.UpdateNATType(true, false, SNATType.Interface);

                // Update Interface
                if (natBase.ASANatIF.ContainsKey(natTwice.MappedIF))
                {
                    NewPolicy.listDstIntf.Clear();
                    NewPolicy.listDstIntf.Add(natBase.ASANatIF[natTwice.MappedIF].MappedName);
                }

                if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
                {
                    NewPolicy.listDstAddr = CalculateAddress(natTwice.DstRealAddr, fwRule.listDstAddr);
                }
                NewPolicy.strAutoGenComment = natTwice.Comment;
                NewPolicy.strComment = natTwice.Comment;

                InsertNatPolicy(package, fwRule.strOrigName, NewPolicy);
            }

            return ans;
        }

        /// <summary>
        /// The tier 2_3 applier matches the host helper's destination-"all" tier. The source is
        /// narrowed from its first entry by name overlap, falling back to range overlap. The
        /// destination is replaced by the single real destination, which tier 2_3 guarantees is
        /// non-empty.
        /// </summary>
        public bool ApplySourceContent_2_3(string package)
        {
            bool ans = TwiceNat_Policy_2_3();
            if (!ans) return false;

            PolicyOrg NewPolicy = fwRule.Clone();

            MergeInterface(NewPolicy, natTwice.RealIF, natTwice.MappedIF);
            if (natTwice.CentralNatItem == null)
            {
                natTwice.CentralNatItem = natTwice.GenerateCentralNat(natBase);
            }

            if (NewPolicy.listImpliedObject == null) NewPolicy.listImpliedObject = new System.Collections.Generic.List<string>();
            NewPolicy.listImpliedObject.AddRange(natTwice.CentralNatItem.NATIPPool);
            NewPolicy.listImpliedObject.AddRange(natTwice.CentralNatItem.OrigAddr);
            NewPolicy.listImpliedObject.AddRange(natTwice.CentralNatItem.DstAddr);
            NewPolicy.UpdateNATType(true, false, SNATType.Interface);


            // Only the first source entry is used; an empty name overlap falls back to
            // GetOverlapAddressRange.
            System.Collections.Generic.List<string> temp = GetOverlapAddressName(NewPolicy.listSrcAddr[0], natTwice.SrcRealAddr);
            if (temp.Count > 0)
            {
                NewPolicy.listSrcAddr = temp;
            }
            else
            {
                NewPolicy.listSrcAddr = GetOverlapAddressRange(NewPolicy.listSrcAddr[0], natTwice.SrcRealAddr);
            }
            NewPolicy.listDstAddr.Clear();
            NewPolicy.listDstAddr.Add(natTwice.DstRealAddr);

            MergeService(NewPolicy, natTwice.DstRealServ);
            NewPolicy.strAutoGenComment = natTwice.Comment;
            NewPolicy.strComment = natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, NewPolicy);

            return true;
        }

        /// <summary>
        /// Runs the six appliers in CheckOverlap's order and stops at the first success, so at most
        /// one tier acts per call. The three name tiers run at every merge depth, including Off.
        /// listNatPolicy is returned whether or not a tier applied, and any exception is logged
        /// with its message and rethrown.
        /// </summary>
        public System.Collections.Generic.List<PolicyOrg> ApplyTwiceNatByRuleSet(string package)
        {
            try
            {
                bool ans = ApplySourceExactly_1_1(package);
                if (ans) return listNatPolicy;

                ans = ApplySourceExactly_1_2(package);
                if (ans) return listNatPolicy;

                ans = ApplySourceExactly_1_3(package);
                if (ans) return listNatPolicy;

                if (natMergeDepth == NATMergeDepth.Content)
                {
                    ans = ApplySourceContent_2_1(package);
                    if (ans) return listNatPolicy;

                    ans = ApplySourceContent_2_2(package);
                    if (ans) return listNatPolicy;

                    bool RestrictedAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                    if (RestrictedAddressMatch == false)
                    {
                        ans = ApplySourceContent_2_3(package);
                        if (ans) return listNatPolicy;
                    }
                }
            }
            catch (System.Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }

            return listNatPolicy;
        }


    }
}
