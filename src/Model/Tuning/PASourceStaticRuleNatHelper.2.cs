/*
 * Decides whether a static source NAT rule overlaps a firewall policy and, for the first matching
 * pattern, rewrites or clones the policy and builds a VIP for the translation. Each private
 * SourceRuleNat_Policy check runs only when its label appears in the helper options. Each check
 * compares zones, addresses and services with its own mix of exact, by-name, by-content and
 * wildcard tests. CheckOverlap tries all eleven checks in order, while ApplyStaticNatByRuleSet
 * tries only the first five and stops at the first hit. The VIP generators turn the translated and
 * original addresses into ranges and register the VIP with the tuning base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Garleto;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Pairs one NAT rule with one firewall rule and the PAN tuning base. The checks read these
    /// three, and the Apply methods either modify the firewall rule or insert clones through
    /// InsertNatPolicy.
    /// </summary>
    public class PASourceStaticRuleNatHelper : PARuleNatHelper
    {
        public PASourceStaticRuleNatHelper(PARuleNat nat, PolicyOrg policy, NATTuningBase Base)
		{
            natRule = nat;
            fwRule = policy;
            // Base must be a NATTuningPAN. Otherwise the as-cast yields null and the
            // PANatMergeDepth lookup on the next line throws.
            natBase = Base as NATTuningPAN;
            listNatPolicy = new List<PolicyOrg>();
            natMergeDepth = natBase.PANatMergeDepth[NATType.PaloaltoRule];
        }

        private bool SourceRuleNat_Policy_1_1()
		{
            // Exact pattern: both zones must match, both address lists must be equal element for
            // element via ListEqual, and the NAT rule's single service must appear in the firewall
            // rule's service list.
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule].Contains("1.1"))
			{
                bool fromMatch = CheckFromZone(fwRule.listSrcIntf);
                bool toMatch = CheckToZone(fwRule.listDstIntf);
                bool srcAddrMatch = TuningUtil.ListEqual(fwRule.listSrcAddr, natRule.SrcAddr);
                bool dstAddrMatch = TuningUtil.ListEqual(fwRule.listDstAddr, natRule.DstAddr);
                bool serviceMatch = fwRule.listService.Contains(natRule.Service);
                if (fromMatch && toMatch && srcAddrMatch && dstAddrMatch && serviceMatch)
				{
                    return true;
				}
            }
            return false;
        }

        private bool SourceRuleNat_Policy_2_1()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule].Contains("2.1"))
            {
                // Patterns that rely on wildcard addresses are turned off when the current job
                // asks for restricted address matching. Patterns 1.1, 2.5, 2.6, 2.7 and 3.1 ignore
                // this flag.
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch == true)
                {
                    return false;
                }
                bool fromMatch = CheckFromZone(fwRule.listSrcIntf);
                bool toMatch = CheckToZone(fwRule.listDstIntf);
                bool srcAddrMatch = TuningUtil.ListEqual(fwRule.listSrcAddr, natRule.SrcAddr);
                // Wildcards are spelled differently on each side: the firewall rule uses "all" for
                // addresses and "ANY" for services, while the NAT rule uses "any". A wildcard on
                // either side counts as a match; otherwise the service falls back to
                // CheckServiceName.
                bool dstAddrMatch = fwRule.listDstAddr.Contains("all") || natRule.DstAddr.Contains("any");
                bool serviceMatch = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (fromMatch && toMatch && srcAddrMatch && dstAddrMatch && serviceMatch)
                {
                    return true;
                }
            }
            return false;
        }

        private bool SourceRuleNat_Policy_2_2()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule].Contains("2.2"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch == true)
                {
                    return false;
                }
                // Reverse direction: the NAT rule's From zone is checked against the policy's
                // destination interfaces and its To zone against the source interfaces. The
                // policy's destinations must include the translated address, so this matches
                // traffic heading back toward the static mapping.
                bool fromMatch = CheckFromZone(fwRule.listDstIntf);
                bool toMatch = CheckToZone(fwRule.listSrcIntf);
                bool srcAddrMatch = fwRule.listSrcAddr.Contains("all") || natRule.DstAddr.Contains("any");
                bool dstAddrMatch = fwRule.listDstAddr.Contains(natRule.SrcStaticTransAddr);
                bool serviceMatch = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (fromMatch && toMatch && srcAddrMatch && dstAddrMatch && serviceMatch)
                {
                    return true;
                }
            }
            return false;
        }

        private bool SourceRuleNat_Policy_2_3()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule].Contains("2.3"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch == true)
                {
                    return false;
                }
                bool fromMatch = CheckFromZone(fwRule.listSrcIntf);
                bool toMatch = CheckToZone(fwRule.listDstIntf);
                // Source addresses are matched by name through CheckAddressName instead of by list
                // equality; the destination is still matched by wildcard.
                bool srcAddrMatch = CheckAddressName(natRule.SrcAddr, fwRule.listSrcAddr);
                bool dstAddrMatch = fwRule.listDstAddr.Contains("all") || natRule.DstAddr.Contains("any");
                bool serviceMatch = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (fromMatch && toMatch && srcAddrMatch && dstAddrMatch && serviceMatch)
                {
                    return true;
                }
            }
            return false;
        }

        private bool SourceRuleNat_Policy_2_4()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule].Contains("2.4"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch == true)
                {
                    return false;
                }
                bool fromMatch = CheckFromZone(fwRule.listSrcIntf);
                bool toMatch = CheckToZone(fwRule.listDstIntf);
                // Same as 2.3, but the source addresses are compared by content through
                // CheckAddressContent.
                bool srcAddrMatch = CheckAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
                bool dstAddrMatch = fwRule.listDstAddr.Contains("all") || natRule.DstAddr.Contains("any");
                bool serviceMatch = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (fromMatch && toMatch && srcAddrMatch && dstAddrMatch && serviceMatch)
                {
                    return true;
                }
            }
            return false;
        }

        private bool SourceRuleNat_Policy_2_5()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule].Contains("2.5"))
            {
                bool fromMatch = CheckFromZone(fwRule.listSrcIntf);
                bool toMatch = CheckToZone(fwRule.listDstIntf);
                // Both address sides are matched by name, with no wildcard allowance for
                // addresses.
                bool srcAddrMatch = CheckAddressName(natRule.SrcAddr, fwRule.listSrcAddr);
                bool dstAddrMatch = CheckAddressName(natRule.DstAddr, fwRule.listDstAddr);
                bool serviceMatch = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (fromMatch && toMatch && srcAddrMatch && dstAddrMatch && serviceMatch)
                {
                    return true;
                }
            }
            return false;
        }

        private bool SourceRuleNat_Policy_2_6()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule].Contains("2.6"))
            {
                bool fromMatch = CheckFromZone(fwRule.listSrcIntf);
                bool toMatch = CheckToZone(fwRule.listDstIntf);
                bool srcAddrMatch = CheckAddressName(natRule.SrcAddr, fwRule.listSrcAddr);
                // Source is matched by name, destination by content.
                bool dstAddrMatch = CheckAddressContent(natRule.DstAddr, fwRule.listDstAddr);
                bool serviceMatch = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (fromMatch && toMatch && srcAddrMatch && dstAddrMatch && serviceMatch)
                {
                    return true;
                }
            }
            return false;
        }

        private bool SourceRuleNat_Policy_2_7()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule].Contains("2.7"))
            {
                bool fromMatch = CheckFromZone(fwRule.listSrcIntf);
                bool toMatch = CheckToZone(fwRule.listDstIntf);
                // Source is matched by content, destination by name.
                bool srcAddrMatch = CheckAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
                bool dstAddrMatch = CheckAddressName(natRule.DstAddr, fwRule.listDstAddr);
                bool serviceMatch = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (fromMatch && toMatch && srcAddrMatch && dstAddrMatch && serviceMatch)
                {
                    return true;
                }
            }
            return false;
        }
        private bool SourceRuleNat_Policy_2_8()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule].Contains("2.8"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch == true)
                {
                    return false;
                }
                bool fromMatch = CheckFromZone(fwRule.listSrcIntf);
                bool toMatch = CheckToZone(fwRule.listDstIntf);
                // Source is a wildcard on either side, and the destination is matched by name.
                bool srcAddrMatch = fwRule.listSrcAddr.Contains("all") || natRule.SrcAddr.Contains("any");
                bool dstAddrMatch = CheckAddressName(natRule.DstAddr, fwRule.listDstAddr);
                bool serviceMatch = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (fromMatch && toMatch && srcAddrMatch && dstAddrMatch && serviceMatch)
                {
                    return true;
                }
            }
            return false;
        }
        private bool SourceRuleNat_Policy_2_9()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule].Contains("2.9"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch == true)
                {
                    return false;
                }
                bool fromMatch = CheckFromZone(fwRule.listSrcIntf);
                bool toMatch = CheckToZone(fwRule.listDstIntf);
                // Only the firewall side's "all" counts as a source wildcard here. The destination
                // matches when the NAT rule says "any" or when CheckAddressName succeeds.
                bool srcAddrMatch = fwRule.listSrcAddr.Contains("all");
                bool dstAddrMatch = natRule.DstAddr.Contains("any") || CheckAddressName(natRule.DstAddr, fwRule.listDstAddr);
                bool serviceMatch = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (fromMatch && toMatch && srcAddrMatch && dstAddrMatch && serviceMatch)
                {
                    return true;
                }
            }
            return false;
        }
        private bool SourceRuleNat_Policy_3_1()
        {
            if (natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoSourceStaticRule].Contains("3.1"))
            {
                bool fromMatch = CheckFromZone(fwRule.listSrcIntf);
                bool toMatch = CheckToZone(fwRule.listDstIntf);
                // Both address sides are compared by content; this is the last pattern
                // CheckOverlap tries.
                bool srcAddrMatch = CheckAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
                bool dstAddrMatch = CheckAddressContent(natRule.DstAddr, fwRule.listDstAddr);
                bool serviceMatch = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (fromMatch && toMatch && srcAddrMatch && dstAddrMatch && serviceMatch)
                {
                    return true;
                }
            }
            return false;
        }

        public override bool CheckOverlap()
        {
            // Checks run in a fixed order and return at the first true, so false means no enabled
            // pattern matched. Unlike ApplyStaticNatByRuleSet, this also covers 2.5 through 3.1.
            bool Overlap = false;
            Overlap = SourceRuleNat_Policy_1_1();
            if (Overlap)
            {
                return true;
            }
            Overlap = SourceRuleNat_Policy_2_1();
            if (Overlap)
            {
                return true;
            }
            Overlap = SourceRuleNat_Policy_2_2();
            if (Overlap)
            {
                return true;
            }
            Overlap = SourceRuleNat_Policy_2_3();
            if (Overlap)
            {
                return true;
            }
            Overlap = SourceRuleNat_Policy_2_4();
            if (Overlap)
            {
                return true;
            }
            Overlap = SourceRuleNat_Policy_2_5();
            if (Overlap)
            {
                return true;
            }
            Overlap = SourceRuleNat_Policy_2_6();
            if (Overlap)
            {
                return true;
            }
            Overlap = SourceRuleNat_Policy_2_7();
            if (Overlap)
            {
                return true;
            }
            Overlap = SourceRuleNat_Policy_2_8();
            if (Overlap)
            {
                return true;
            }
            Overlap = SourceRuleNat_Policy_2_9();
            if (Overlap)
            {
                return true;
            }
            Overlap = SourceRuleNat_Policy_3_1();
            if (Overlap)
            {
                return true;
            }
            return false;
        }

        public void GenerateSrcNatVIP(PolicyOrg natpolicy)
        {
            // The policy is switched to interface-based source NAT only if source NAT is not yet
            // enabled, so an SNAT type already set on the policy is kept.
            if (natpolicy.SourceNATEnable == false)
            {
                natpolicy.UpdateNATType(true, false, SNATType.Interface);
            }
            List<string> StaticAddrRange = new List<string>();
            string[] StaticAddrList;
            if (TuningUtil.IsIPAddress(natRule.SrcStaticTransAddr))
            {
                StaticAddrRange.Add(natRule.SrcStaticTransAddr + "-" + natRule.SrcStaticTransAddr);
            }
            else if (TuningUtil.IsSubnet(natRule.SrcStaticTransAddr))
            {
                StaticAddrList = natRule.SrcStaticTransAddr.Split('/');
                if (StaticAddrList.Length == 2)
                {
                    // Convert.ToInt32 throws on a non-numeric prefix length. Any length other than
                    // 32 is handed to LenToMask and GetIPRange to expand the subnet into a range.
                    int subbitMask = Convert.ToInt32(StaticAddrList[1]);
                    if (subbitMask == 32)
                    {
                        StaticAddrRange.Add(StaticAddrList[0] + "-" + StaticAddrList[0]);
                    }
                    else
                    {
                        string mask = TuningUtil.LenToMask(subbitMask);
                        StaticAddrRange.Add(TuningUtil.GetIPRange(StaticAddrList[0], mask));
                    }
                }
            }
            else if (natBase._FWAddressCollections.CheckPKConstrain(natRule.SrcStaticTransAddr))
            {
                ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address not found.\r\n");
            }
            else
            {
                StaticAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.SrcStaticTransAddr);
            }
            List<string> origSrcAddrRange = new List<string>();
            // Only the first NAT source address is used, so SrcAddr must hold at least one entry
            // or the index throws. Unlike the translated address, a prefix above 32 here leaves
            // the range empty.
            if (TuningUtil.IsIPAddress(natRule.SrcAddr[0]))
            {
                origSrcAddrRange.Add(natRule.SrcAddr[0] + "-" + natRule.SrcAddr[0]);
            }
            else if (TuningUtil.IsSubnet(natRule.SrcAddr[0]))
            {
                StaticAddrList = natRule.SrcAddr[0].Split('/');
                if (StaticAddrList.Length == 2)
                {
                    int subbitMask = Convert.ToInt32(StaticAddrList[1]);
                    if (subbitMask == 32)
                    {
                        origSrcAddrRange.Add(StaticAddrList[0] + "-" + StaticAddrList[0]);
                    }
                    else if (subbitMask < 32)
                    {
                        string mask = TuningUtil.LenToMask(subbitMask);
                        origSrcAddrRange.Add(TuningUtil.GetIPRange(StaticAddrList[0], mask));
                    }
                }
            }
            else if (natBase._FWAddressCollections.CheckPKConstrain(natRule.SrcAddr[0]))
            {
                ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address not found.\r\n");
            }
            else
            {
                origSrcAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.SrcAddr[0]);
            }
            // A VIP is built only when both sides produced a range, and only the first range of
            // each list is used.
            if (StaticAddrRange.Count > 0 && origSrcAddrRange.Count > 0)
            {
                string extintfip = "";
                string mapintfip = "";
                string staticmapintfip = "";
                string[] extintfips = StaticAddrRange[0].Split('-');
                string[] mapintfips = origSrcAddrRange[0].Split('-');
                if (extintfips.Length == 2)
                {
                    extintfip = extintfips[0];
                    mapintfip = extintfips[1];
                }
                else
                {
                    extintfip = StaticAddrRange[0];
                    mapintfip = StaticAddrRange[0];
                }
                if (mapintfips.Length == 2)
                {
                    staticmapintfip = mapintfips[0];
                }
                else
                {
                    staticmapintfip = origSrcAddrRange[0];
                }
                VIP newvip = new VIP("any", extintfip, mapintfip, staticmapintfip);
                newvip.Name = "vip-" + natRule.SrcStaticTransAddr;
                // If a local VIP with that name already exists, it is only flagged for source NAT.
                // The new VIP is discarded and the policy's implied-object list is not extended.
                if (natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local].ContainsKey(newvip.Name))
                {
                    VIP vip = natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local][newvip.Name];
                    vip.NatSrcVIP = "enable";
                }
                else
                {
                    newvip.NatSrcVIP = "enable";
                    natBase.InsertNatVIP(newvip.Name, newvip);
                    // listImpliedObject is created on demand so the new VIP name can be recorded
                    // against the policy.
                    if (natpolicy.listImpliedObject == null)
                    {
                        natpolicy.listImpliedObject = new List<string>();
                    }
                    natpolicy.listImpliedObject.Add(newvip.Name);
                }
            }
        }

        public void GenerateDstNatVIP(PolicyOrg natpolicy)
        {
            // Unlike the source variant, the policy is always set to destination NAT with no SNAT
            // type.
            natpolicy.UpdateNATType(false, true, SNATType.Non);
            List<string> StaticAddrRange = new List<string>();
            string[] StaticAddrList;
            if (TuningUtil.IsIPAddress(natRule.SrcStaticTransAddr))
            {
                StaticAddrRange.Add(natRule.SrcStaticTransAddr + "-" + natRule.SrcStaticTransAddr);
            }
            else if (TuningUtil.IsSubnet(natRule.SrcStaticTransAddr))
            {
                StaticAddrList = natRule.SrcStaticTransAddr.Split('/');
                if (StaticAddrList.Length == 2)
                {
                    int subbitMask = Convert.ToInt32(StaticAddrList[1]);
                    if (subbitMask == 32)
                    {
                        StaticAddrRange.Add(StaticAddrList[0] + "-" + StaticAddrList[0]);
                    }
                    else
                    {
                        string mask = TuningUtil.LenToMask(subbitMask);
                        StaticAddrRange.Add(TuningUtil.GetIPRange(StaticAddrList[0], mask));
                    }
                }
            }
            else if (natBase._FWAddressCollections.CheckPKConstrain(natRule.SrcStaticTransAddr))
            {
                ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address not found.\r\n");
            }
            else
            {
                StaticAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.SrcStaticTransAddr);
            }
            // Reducing the addresses to ranges works as in GenerateSrcNatVIP, including using only
            // the first NAT source entry.
            List<string> origSrcAddrRange = new List<string>();
            if (TuningUtil.IsIPAddress(natRule.SrcAddr[0]))
            {
                origSrcAddrRange.Add(natRule.SrcAddr[0] + "-" + natRule.SrcAddr[0]);
            }
            else if (TuningUtil.IsSubnet(natRule.SrcAddr[0]))
            {
                StaticAddrList = natRule.SrcAddr[0].Split('/');
                if (StaticAddrList.Length == 2)
                {
                    int subbitMask = Convert.ToInt32(StaticAddrList[1]);
                    if (subbitMask == 32)
                    {
                        origSrcAddrRange.Add(StaticAddrList[0] + "-" + StaticAddrList[0]);
                    }
                    else if (subbitMask < 32)
                    {
                        string mask = TuningUtil.LenToMask(subbitMask);
                        origSrcAddrRange.Add(TuningUtil.GetIPRange(StaticAddrList[0], mask));
                    }
                }
            }
            else if (natBase._FWAddressCollections.CheckPKConstrain(natRule.SrcAddr[0]))
            {
                ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address not found.\r\n");
            }
            else
            {
                origSrcAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.SrcAddr[0]);
            }
            if (StaticAddrRange.Count > 0 && origSrcAddrRange.Count > 0)
            {
                string extintfip = "";
                string mapintfip = "";
                string staticmapintfip = "";
                string[] extintfips = StaticAddrRange[0].Split('-');
                string[] mapintfips = origSrcAddrRange[0].Split('-');
                if (extintfips.Length == 2)
                {
                    extintfip = extintfips[0];
                    mapintfip = extintfips[1];
                }
                else 
                {
                    extintfip = StaticAddrRange[0];
                    mapintfip = StaticAddrRange[0];
                }
                if (mapintfips.Length == 2)
                {
                    staticmapintfip = mapintfips[0];
                }
                else
                {
                    staticmapintfip = origSrcAddrRange[0];
                }
                VIP newvip = new VIP("any", extintfip, mapintfip, staticmapintfip);
                newvip.Name = "vip-" + natRule.SrcStaticTransAddr;
                // The VIP is inserted without looking for an existing one of the same name. The
                // policy's destination list is then replaced by the VIP name alone.
                natBase.InsertNatVIP(newvip.Name, newvip);
                natpolicy.listDstAddr.Clear();
                natpolicy.listDstAddr.Add(newvip.Name);
            }
        }

        public bool ApplySourceExactly_1_1(string package)
		{
            // The 1.1 and 2.1 matches modify the firewall rule in place rather than cloning it, so
            // the caller's policy itself gains source NAT and the VIP.
            bool Overlap = SourceRuleNat_Policy_1_1();
            if (Overlap)
			{
                GenerateSrcNatVIP(fwRule);
			}
            return Overlap;
		}

        //src Exactly
        public bool ApplySourceExactly_2_1(string package)
		{
            bool Overlap = SourceRuleNat_Policy_2_1();
            if (Overlap)
			{
                GenerateSrcNatVIP(fwRule);
			}
            return Overlap;
		}

        //dst Exacly
        public bool ApplySourceExactly_2_2(string package)
		{
            bool Overlap = SourceRuleNat_Policy_2_2();
            if (Overlap)
			{
                PolicyOrg newPol = new PolicyOrg();
                newPol = fwRule.Clone();
                newPol.listSrcIntf = natRule.To;
                newPol.listDstIntf = natRule.From;
                newPol.strAutoGenComment = GetAutoGenComment();
                // GenerateDstNatVIP also replaces the clone's destination list with the VIP name,
                // so the clone targets the VIP instead of the translated address.
                GenerateDstNatVIP(newPol);
                InsertNatPolicy(package, fwRule.strOrigName, newPol);
			}
            return Overlap;
		}

        //src Partially
        public bool ApplySourcePartially_2_3(string package)
		{
            bool Overlap = SourceRuleNat_Policy_2_3();
            if (Overlap)
			{
                // With an empty firewall source list neither branch runs, so a match still returns
                // true without generating a policy.
                if (fwRule.listSrcAddr.Count == 1)
                {
                    PolicyOrg newPol = new PolicyOrg();
                    newPol = fwRule.Clone();
                    newPol.listSrcIntf = natRule.From;
                    newPol.listDstIntf = natRule.To;
                    // The clone's source is narrowed to the names shared by the NAT rule's
                    // addresses and the firewall rule's sources. If they share none, the full list
                    // from GenerateAddressIPList is used instead.
                    List<string> listNameTemp = GenerateAddressIPList(natRule.SrcAddr);
                    List<string> listNameOverlap = TuningUtil.GetListNameOverlap(listNameTemp, fwRule.listSrcAddr);
                    if (listNameOverlap.Count > 0)
                    {
                        newPol.listSrcAddr = listNameOverlap;
                    }
                    else
					{
                        newPol.listSrcAddr = listNameTemp;
					}
                    newPol.strAutoGenComment = GetAutoGenComment();
                    GenerateSrcNatVIP(newPol);
                    InsertNatPolicy(package, fwRule.strOrigName, newPol);
                }
                else if (fwRule.listSrcAddr.Count > 1)
                {
                    PolicyOrg newPol = new PolicyOrg();
                    newPol = fwRule.Clone();
                    newPol.listSrcIntf = natRule.From;
                    newPol.listDstIntf = natRule.To;
                    List<string> listNameTemp = GenerateAddressIPList(natRule.SrcAddr);
                    List<string> listNameOverlap = TuningUtil.GetListNameOverlap(listNameTemp, fwRule.listSrcAddr);
                    if (listNameOverlap.Count > 0)
                    {
                        newPol.listSrcAddr = listNameOverlap;
                    }
                    else
                    {
                        newPol.listSrcAddr = listNameTemp;
                    }
                    newPol.strAutoGenComment = GetAutoGenComment();
                    GenerateSrcNatVIP(newPol);
                    InsertNatPolicy(package, fwRule.strOrigName, newPol);
                }
			}
            return Overlap;
		}
        
        //src content
        public bool ApplySourceContent_2_4(string package)
		{
            bool Overlap = SourceRuleNat_Policy_2_4();
            if (Overlap)
			{
                // Uses the same cloning and narrowing as 2.3, applied to a content match and
                // without splitting on the source count.
                PolicyOrg newPol = new PolicyOrg();
                newPol = fwRule.Clone();
                newPol.listSrcIntf = natRule.From;
                newPol.listDstIntf = natRule.To;
                List<string> listNameTemp = GenerateAddressIPList(natRule.SrcAddr);
                List<string> listNameOverlap = TuningUtil.GetListNameOverlap(listNameTemp, fwRule.listSrcAddr);
                if (listNameOverlap.Count > 0)
                {
                    newPol.listSrcAddr = listNameOverlap;
                }
                else
                {
                    newPol.listSrcAddr = listNameTemp;
                }
                newPol.strAutoGenComment = GetAutoGenComment();
                GenerateSrcNatVIP(newPol);
                InsertNatPolicy(package, fwRule.strOrigName, newPol);
            }
            return Overlap;
		}

        public List<PolicyOrg> ApplyStaticNatByRuleSet(string package)
        {
            try
            {
                // Patterns are tried from exact to content-based, and the first one that applies
                // stops the search, so at most one rewrite happens per pairing. Patterns 2.5
                // through 3.1 are never applied here, even though CheckOverlap tests them.
                bool Overlap = ApplySourceExactly_1_1(package);
                if (Overlap)
				{
                    return listNatPolicy;
				}
                Overlap = ApplySourceExactly_2_1(package);
                if (Overlap)
				{
                    return listNatPolicy;
				}
                Overlap = ApplySourceExactly_2_2(package);
                if (Overlap)
				{
                    return listNatPolicy;
				}
                Overlap = ApplySourcePartially_2_3(package);
                if (Overlap)
				{
                    return listNatPolicy;
				}
                Overlap = ApplySourceContent_2_4(package);
                if (Overlap)
				{
                    return listNatPolicy;
				}
            }
            catch (Exception e)
            {
                // Errors are logged with their message and rethrown to the caller.
                ConverterManager.Instance.CurrentLogger.Error("Exception : "+ e.Message);
                throw e;
            }
            // When no pattern matched, nothing was generated here and listNatPolicy is returned as
            // it stands.
            return listNatPolicy;
        }
    }
}
