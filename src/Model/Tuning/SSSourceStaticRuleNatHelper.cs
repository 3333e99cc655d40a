/*
 * Matches one source-translation NAT rule against one firewall policy at the same eight levels as
 * the dynamic helper, but folds the translation in through a VIP object instead of an IP pool.
 * GenerateSrcNatVIP turns the rule's translated address and its first source address into ranges,
 * then builds or reuses a VIP named from the translated address and records it on the policy as an
 * implied object. Exact levels apply the VIP to the firewall policy itself. The other levels clone
 * the policy, put the VIP name in place of its source list, set the destinations and hand the copy
 * to InsertNatPolicy. ApplyStaticNatByRuleSet stops at the first level that matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;
using DalneTec.Utils.Logger;

namespace DalneTec.Model.Tuning
{
    public class SSSourceStaticRuleNatHelper : SSRuleNatHelper
    {
        /// <summary>
        /// Base must be a NATTuningSS, because SSNatMergeDepth is read through the cast at once.
        /// The level options read later come from the static-rule entry, while the merge depth
        /// comes from the shared StoneSoftRule entry.
        /// </summary>
        public SSSourceStaticRuleNatHelper(SSRuleNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natRule = nat;
            fwRule = policy;
            natBase = Base as NATTuningSS;

            listNatPolicy = new List<PolicyOrg>();
            natMergeDepth = natBase.SSNatMergeDepth[NATType.StoneSoftRule];
        }


        /// <summary>
        /// Level 1.1, enabled through the StoneSoftSourceStaticRule options: equal address lists,
        /// and the NAT service present among the policy's services.
        /// </summary>
        private bool SourceRuleNat_Policy_1_1()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceStaticRule].Contains("1.1"))
            {
                bool IsSrcAddrMatch = TuningUtil.ListEqual(fwRule.listSrcAddr, natRule.SrcAddr);
                bool IsDstAddrMatch = TuningUtil.ListEqual(fwRule.listDstAddr, natRule.DstAddr);
                bool IsServiceMatch = fwRule.listService.Contains(natRule.Service);
                if (IsSrcAddrMatch && IsDstAddrMatch && IsServiceMatch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Level 1.2: equal address lists and a NAT service of exactly "ANY".
        /// </summary>
        private bool SourceRuleNat_Policy_1_2()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceStaticRule].Contains("1.2"))
            {
                bool IsSrcAddrMatch = TuningUtil.ListEqual(fwRule.listSrcAddr, natRule.SrcAddr);
                bool IsDstAddrMatch = TuningUtil.ListEqual(fwRule.listDstAddr, natRule.DstAddr);
                bool IsServiceMatch = natRule.Service.Equals("ANY");

                if (IsSrcAddrMatch && IsDstAddrMatch && IsServiceMatch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Level 2.1: equal sources, destination by name or by any "all" entry, loose service test;
        /// off whenever the job sets RestrictedAddressMatch.
        /// </summary>
        private bool SourceRuleNat_Policy_2_1()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceStaticRule].Contains("2.1"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }

                bool IsSrcAddrMatch = TuningUtil.ListEqual(fwRule.listSrcAddr, natRule.SrcAddr);
                bool IsDstAddrMatch = CheckAddressName(natRule.DstAddr, fwRule.listDstAddr) || fwRule.listDstAddr.Contains("all");
                bool IsServiceMatch = fwRule.listService.Contains(natRule.Service) || fwRule.listService.Contains("ANY") || natRule.Service.Equals("ANY");

                if (IsSrcAddrMatch && IsDstAddrMatch && IsServiceMatch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Level 2.2: name overlap on both sides, not affected by RestrictedAddressMatch.
        /// </summary>
        private bool SourceRuleNat_Policy_2_2()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceStaticRule].Contains("2.2"))
            {
                bool IsSrcAddrMatch = CheckAddressName(natRule.SrcAddr, fwRule.listSrcAddr);
                bool IsDstAddrMatch = CheckAddressName(natRule.DstAddr, fwRule.listDstAddr);
                bool IsServiceMatch = fwRule.listService.Contains(natRule.Service) || fwRule.listService.Contains("ANY") || natRule.Service.Equals("ANY");

                if (IsSrcAddrMatch && IsDstAddrMatch && IsServiceMatch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Level 2.3: source by content, destination by name.
        /// </summary>
        private bool SourceRuleNat_Policy_2_3()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceStaticRule].Contains("2.3"))
            {
                bool IsSrcAddrMatch = CheckAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
                bool IsDstAddrMatch = CheckAddressName(natRule.DstAddr, fwRule.listDstAddr);
                bool IsServiceMatch = fwRule.listService.Contains(natRule.Service) || fwRule.listService.Contains("ANY") || natRule.Service.Equals("ANY");

                if (IsSrcAddrMatch && IsDstAddrMatch && IsServiceMatch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Level 2.4: address content on both sides.
        /// </summary>
        private bool SourceRuleNat_Policy_2_4()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceStaticRule].Contains("2.4"))
            {
                bool IsSrcAddrMatch = CheckAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
                bool IsDstAddrMatch = CheckAddressContent(natRule.DstAddr, fwRule.listDstAddr);
                bool IsServiceMatch = fwRule.listService.Contains(natRule.Service) || fwRule.listService.Contains("ANY") || natRule.Service.Equals("ANY");

                if (IsSrcAddrMatch && IsDstAddrMatch && IsServiceMatch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Level 3.1: source by content against a policy whose destination is only "all"; blocked
        /// by RestrictedAddressMatch.
        /// </summary>
        private bool SourceRuleNat_Policy_3_1()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceStaticRule].Contains("3.1"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }

                bool IsSrcAddrMatch = CheckAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
                bool IsDstAddrMatch = fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr[0] == "all";
                bool IsServiceMatch = fwRule.listService.Contains(natRule.Service) || fwRule.listService.Contains("ANY") || natRule.Service.Equals("ANY");

                if (IsSrcAddrMatch && IsDstAddrMatch && IsServiceMatch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Level 3.2: policy source only "all", destination by content; blocked by
        /// RestrictedAddressMatch.
        /// </summary>
        private bool SourceRuleNat_Policy_3_2()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftSourceStaticRule].Contains("3.2"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }

                bool IsSrcAddrMatch = fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr[0] == "all";
                bool IsDstAddrMatch = CheckAddressContent(natRule.DstAddr, fwRule.listDstAddr);
                bool IsServiceMatch = fwRule.listService.Contains(natRule.Service) || fwRule.listService.Contains("ANY") || natRule.Service.Equals("ANY");

                if (IsSrcAddrMatch && IsDstAddrMatch && IsServiceMatch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True at the first enabled level that matches; like the dynamic version it ignores
        /// natMergeDepth, so content levels count here at any depth.
        /// </summary>
        public override bool CheckOverlap()
        {
            bool IsOverlap = false;

            IsOverlap = SourceRuleNat_Policy_1_1();
            if (IsOverlap) return true;
            IsOverlap = SourceRuleNat_Policy_1_2();
            if (IsOverlap) return true;
            IsOverlap = SourceRuleNat_Policy_2_1();
            if (IsOverlap) return true;
            IsOverlap = SourceRuleNat_Policy_2_2();
            if (IsOverlap) return true;
            IsOverlap = SourceRuleNat_Policy_2_3();
            if (IsOverlap) return true;
            IsOverlap = SourceRuleNat_Policy_2_4();
            if (IsOverlap) return true;
            IsOverlap = SourceRuleNat_Policy_3_1();
            if (IsOverlap) return true;
            IsOverlap = SourceRuleNat_Policy_3_2();
            if (IsOverlap) return true;

            return false;
        }

        /// <summary>
        /// Builds the VIP for this NAT rule and records it on the given policy. Only
        /// natRule.SrcAddr[0] is read, so an empty source list throws, and only the first range
        /// from each side is used. When either side yields no range nothing is created, and the
        /// void return gives the caller no sign of it.
        /// </summary>
        public void GenerateSrcNatVIP(PolicyOrg natpolicy)
        {
			// A policy without source NAT is switched to interface source NAT first; one that
			// already has it keeps its current type.
			if (!natpolicy.SourceNATEnable)
            {
				natpolicy.UpdateNATType(true, false, SNATType.Interface);
			}

            List<string> listSrcTransRange = new List<string>();
            // A lone IP becomes the one-address range "X-X".
            if (TuningUtil.IsIPAddress(natRule.SrcTransAddr))
            {
                listSrcTransRange.Add(natRule.SrcTransAddr + "-" + natRule.SrcTransAddr);
            }
            else if (TuningUtil.IsSubnet(natRule.SrcTransAddr))
            {
                // CIDR text is split on '/'; /32 is a single address, and any other length is
                // turned into a mask and expanded by GetIPRange.
                string[] splittedFields = natRule.SrcTransAddr.Split(new char[] { '/' });
                if (splittedFields.Length == 2)
                {
                    // A non-numeric prefix length makes Convert.ToInt32 throw a FormatException.
                    int length = Convert.ToInt32(splittedFields[1]);
                    if (length == 32)
                    {
                        listSrcTransRange.Add(splittedFields[0] + "-" + splittedFields[0]);
                    }
                    else
                    {
                        string mask = TuningUtil.LenToMask(length);
                        listSrcTransRange.Add(TuningUtil.GetIPRange(splittedFields[0], mask));
                    }
                }
            }
            else if (natBase._FWAddressCollections.CheckPKConstrain(natRule.SrcTransAddr))
            {
                ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address not found.\r\n");
            }
            else
            {
                // Otherwise the named object is resolved to its range-format entries, which may be
                // several.
                listSrcTransRange = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.SrcTransAddr);
            }

            // Same conversion for the source side, using the first source entry only.
            List<string> listSrcRange = new List<string>();
            if (TuningUtil.IsIPAddress(natRule.SrcAddr[0]))
            {
                listSrcRange.Add(natRule.SrcAddr[0] + "-" + natRule.SrcAddr[0]);
            }
            else if (TuningUtil.IsSubnet(natRule.SrcAddr[0]))
            {
                string[] splittedFields = natRule.SrcAddr[0].Split(new char[] { '/' });
                if (splittedFields.Length == 2)
                {
                    int length = Convert.ToInt32(splittedFields[1]);
                    // Lengths above 32 match neither branch and add no range.
                    if (length < 32)
                    {
                        string mask = TuningUtil.LenToMask(length);
                        listSrcRange.Add(TuningUtil.GetIPRange(splittedFields[0], mask));
                    }
                    else if (length == 32)
                    {
                        listSrcRange.Add(splittedFields[0] + "-" + splittedFields[0]);
                    }
                }
            }
            else if (natBase._FWAddressCollections.CheckPKConstrain(natRule.SrcAddr[0]))
            {
                ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address not found.\r\n");
            }
            else
            {
                listSrcRange = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.SrcAddr[0]);
            }


            // Both sides must have produced a range. For example, translated "A/32" gives begin =
            // end = A, and a source range "S-E" gives extIp = S, so only the start of the private
            // range reaches the VIP.
            if (listSrcTransRange.Count > 0 && listSrcRange.Count > 0)
            {
                string rangebegin = "";
                string rangeend = "";
                string extIp = "";
                string[] tokenTranfer = listSrcTransRange[0].Split(new char[] { '-' });
                string[] tokenPrivate = listSrcRange[0].Split(new char[] { '-' });
                // A range entry that does not split into exactly two parts is used whole as both
                // begin and end.
                if (tokenTranfer.Length == 2)
                {
                    rangebegin = tokenTranfer[0];
                    rangeend = tokenTranfer[1];
                }
                else
                {
                    rangebegin = listSrcTransRange[0];
                    rangeend = listSrcTransRange[0];
                }

                if (tokenPrivate.Length == 2)
                {
                    extIp = tokenPrivate[0];
                }
                else
                {
                    extIp = listSrcRange[0];
                }

                VIP vip = new VIP("any", rangebegin, rangeend, extIp, "");
                // The name is built from the raw translation text, so rules with the same
                // SrcTransAddr share one VIP. The apply methods rebuild this same name and must
                // stay in step with it.
                vip.Name = "vip-" + natRule.SrcTransAddr;

                // An existing local VIP of that name is only flagged with NatSrcVIP "enable"
                // before the early return, so on this path the name is not added to the policy's
                // implied objects.
                if (natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local].ContainsKey(vip.Name))
                {
                    VIP existVIP = natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local][vip.Name];
                    existVIP.NatSrcVIP = "enable";
                    return;
                }
                vip.NatSrcVIP = "enable";
                natBase.InsertNatVIP(vip.Name, vip);
                // The implied-object list is created lazily, keeping any entries already present.
                if (natpolicy.listImpliedObject == null)
                {
                    natpolicy.listImpliedObject = new List<string>();
                }

                natpolicy.listImpliedObject.Add(vip.Name);
            }
        }

        /// <summary>
        /// Exact level 1.1 applies the VIP to the firewall policy itself; since GenerateSrcNatVIP
        /// reports no failure, every match gets the auto comment.
        /// </summary>
        public bool ApplySourceExactly_1_1(string package)
        {
            bool Matched = SourceRuleNat_Policy_1_1();

            if (Matched)
            {
                GenerateSrcNatVIP(fwRule);

                fwRule.strAutoGenComment = GetAutoGenComment();
            }
            return Matched;
        }

        /// <summary>
        /// Same as 1.1, gated by the service-"ANY" test of level 1.2.
        /// </summary>
        public bool ApplySourceExactly_1_2(string package)
        {
            bool Matched = SourceRuleNat_Policy_1_2();
            if (Matched)
            {
                GenerateSrcNatVIP(fwRule);

                fwRule.strAutoGenComment = GetAutoGenComment();
            }
            return Matched;
        }

        /// <summary>
        /// Level 2.1 apply: the clone gets the NAT destinations or their name overlap, the VIP, and
        /// a source list holding only the VIP name. It then goes to InsertNatPolicy with
        /// fwRule.strOrigName.
        /// </summary>
        public bool ApplySourcePartially_2_1(string package)
        {
            bool Matched = SourceRuleNat_Policy_2_1();

            if (Matched)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();

                // Since 2.1 counts "all" anywhere as a match, such a copy takes the NAT rule's
                // destinations instead of an overlap.
                if (fwRule.listDstAddr.Contains("all"))
                {
                    natpolicy.listDstAddr = natRule.DstAddr;
                }
                else
                {
                    natpolicy.listDstAddr = TuningUtil.GetListNameOverlap(fwRule.listDstAddr, natRule.DstAddr);
                }

                GenerateSrcNatVIP(natpolicy);

                // Rebuilds the name GenerateSrcNatVIP gives the VIP so the source list refers to
                // it by name; the name is used even when no VIP was built.
                string vipName = "vip-" + natRule.SrcTransAddr;
                natpolicy.listSrcAddr.Clear();
                natpolicy.listSrcAddr.Add(vipName);

                natpolicy.strAutoGenComment = GetAutoGenComment();

                ApplyRuleNatService(natpolicy);

                InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            }

            return Matched;
        }

        /// <summary>
        /// Level 2.2 apply: the destination is the name overlap alone. An empty overlap leaves the
        /// copy with no destinations, because there is no fallback to the NAT list here.
        /// </summary>
        public bool ApplySourcePartially_2_2(string package)
        {
            bool Matched = SourceRuleNat_Policy_2_2();
            if (Matched)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();

                GenerateSrcNatVIP(natpolicy);

                string vipName = "vip-" + natRule.SrcTransAddr;
                natpolicy.listSrcAddr.Clear();
                natpolicy.listSrcAddr.Add(vipName);

                natpolicy.listDstAddr.Clear();
                natpolicy.listDstAddr = TuningUtil.GetListNameOverlap(fwRule.listDstAddr, natRule.DstAddr);

                natpolicy.strAutoGenComment = GetAutoGenComment();

                ApplyRuleNatService(natpolicy);

                InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            }

            return Matched;
        }

        /// <summary>
        /// Level 2.3 apply, the same shape as 2.2, with the source replaced by the VIP name even
        /// though it was matched by content.
        /// </summary>
        public bool ApplySourceContent_2_3(string package)
        {
            bool Matched = SourceRuleNat_Policy_2_3();

            if (Matched)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();

                GenerateSrcNatVIP(natpolicy);

                string vipName = "vip-" + natRule.SrcTransAddr;
                natpolicy.listSrcAddr.Clear();
                natpolicy.listSrcAddr.Add(vipName);

                natpolicy.listDstAddr.Clear();

                natpolicy.listDstAddr = TuningUtil.GetListNameOverlap(fwRule.listDstAddr, natRule.DstAddr);

                natpolicy.strAutoGenComment = GetAutoGenComment();

                ApplyRuleNatService(natpolicy);

                InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            }
            return Matched;
        }

        /// <summary>
        /// Level 2.4 apply: the VIP name replaces the source, and the destination becomes the
        /// computed content of the policy and NAT destinations.
        /// </summary>
        public bool ApplySourceContent_2_4(string package)
        {
            bool Matched = SourceRuleNat_Policy_2_4();

            if (Matched)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();

                GenerateSrcNatVIP(natpolicy);

                string vipName = "vip-" + natRule.SrcTransAddr;
                natpolicy.listSrcAddr.Clear();
                natpolicy.listSrcAddr.Add(vipName);

                natpolicy.listDstAddr = CalculateAddressContent(fwRule.listDstAddr, natRule.DstAddr);

                natpolicy.strAutoGenComment = GetAutoGenComment();

                ApplyRuleNatService(natpolicy);

                InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            }

            return Matched;
        }

        /// <summary>
        /// Level 3.1 apply: the lone "all" destination gives way to the NAT rule's destination
        /// list, which the copy then shares by reference.
        /// </summary>
        public bool ApplySourceContent_3_1(string package)
        {
            bool Matched = SourceRuleNat_Policy_3_1();
            if (Matched)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();

                GenerateSrcNatVIP(natpolicy);

                string vipName = "vip-" + natRule.SrcTransAddr;
                natpolicy.listSrcAddr.Clear();
                natpolicy.listSrcAddr.Add(vipName);
                natpolicy.listDstAddr.Clear();
                natpolicy.listDstAddr = natRule.DstAddr;

                natpolicy.strAutoGenComment = GetAutoGenComment();

                ApplyRuleNatService(natpolicy);

                InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            }
            return Matched;
        }

        /// <summary>
        /// Level 3.2 apply: the lone "all" source is replaced by the VIP name rather than by the
        /// NAT sources, and the destination by the computed content.
        /// </summary>
        public bool ApplySourceContent_3_2(string package)
        {
            bool Matched = SourceRuleNat_Policy_3_2();

            if (Matched)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();

                GenerateSrcNatVIP(natpolicy);

                string vipName = "vip-" + natRule.SrcTransAddr;
                natpolicy.listSrcAddr.Clear();
                natpolicy.listSrcAddr.Add(vipName);
                natpolicy.listDstAddr.Clear();
                natpolicy.listDstAddr = CalculateAddressContent(natRule.DstAddr, fwRule.listDstAddr);

                natpolicy.strAutoGenComment = GetAutoGenComment();

                ApplyRuleNatService(natpolicy);

                InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            }

            return Matched;
        }

        /// <summary>
        /// Runs the apply levels in order and returns at the first that matched, with content
        /// levels 2.3 to 3.2 tried only at Content merge depth. The list is returned as it stands
        /// whether or not anything matched.
        /// </summary>
        public List<PolicyOrg> ApplyStaticNatByRuleSet(string package)
        {
            try
            {
                bool Applied = ApplySourceExactly_1_1(package);
                if (Applied)
                {
                    return listNatPolicy;
                }

                Applied = ApplySourceExactly_1_2(package);
                if (Applied)
                {
                    return listNatPolicy;
                }

                Applied = ApplySourcePartially_2_1(package);
                if (Applied)
                {
                    return listNatPolicy;
                }

                Applied = ApplySourcePartially_2_2(package);
                if (Applied)
                {
                    return listNatPolicy;
                }
                // Any other merge depth ends after the name-level tries.
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    Applied = ApplySourceContent_2_3(package);
                    if (Applied)
                    {
                        return listNatPolicy;
                    }

                    Applied = ApplySourceContent_2_4(package);
                    if (Applied)
                    {
                        return listNatPolicy;
                    }

                    Applied = ApplySourceContent_3_1(package);
                    if (Applied)
                    {
                        return listNatPolicy;
                    }

                    Applied = ApplySourceContent_3_2(package);
                    if (Applied)
                    {
                        return listNatPolicy;
                    }

                }

                return listNatPolicy;
            }
            catch (Exception e)
            {
                // Logged with its message, then rethrown to the caller.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }
    }
}
