/*
 * Merges one NAT rule with one matching firewall policy. A set of numbered cases decides whether
 * the two overlap, and the first case that matches rewrites a clone of the policy so that its
 * destinations point at VIP objects and its source NAT uses an interface, an IP pool or a source
 * VIP. The constructor binds the NAT rule, the policy and the tuning base, and every method reads
 * them through shared fields. ApplyDoubleNatByRuleSet is the entry point: it checks zones, builds
 * the destination VIP with GenerateVIP, then tries cases 1.1 and 2.1 to 2.8 in that order and
 * stops at the first hit. The apply methods only build VIP names as text ("vip-" plus an address
 * name), so they depend on the naming that GenerateVIP uses when it registers the VIP.
 */
using System;
using System.Collections.Generic;
using System.Linq;



using DalneTec.Model;
using DalneTec.Utils;
using DalneTec.View;


namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Holds one NAT rule (natRule), one firewall policy (fwRule) and the PAN tuning base (natBase)
    /// in inherited fields. A helper instance stays bound to that one pair for its whole life, and
    /// listNatPolicy is the list that ApplyDoubleNatByRuleSet hands back.
    /// </summary>
    public class PADoubleRuleNatHelper : PARuleNatHelper
    {
        /// <summary>
        /// Base must be a NATTuningPAN. The as-cast gives null for any other type, and the
        /// merge-depth lookup on the last line then throws. listNatPolicy starts empty for every
        /// new helper.
        /// </summary>
        public PADoubleRuleNatHelper(PARuleNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            this.natRule = nat;
            this.fwRule = policy;
            this.natBase = Base as NATTuningPAN;
            this.listNatPolicy = new List<PolicyOrg>();
            this.natMergeDepth = this.natBase.PANatMergeDepth[NATType.PaloaltoRule];
        }

        #region Checkout
        /// <summary>
        /// Each case first looks up its own id ("1.1", "2.1" and so on) in the helper options under
        /// the PaloAltoDoubleRule key, and returns false when the id is absent. Case 1.1 is the
        /// strictest case and, like 3.1, it ignores RestrictedAddressMatch. The service test is
        /// membership of the one NAT service name, so a policy whose only service is "ANY" fails
        /// unless the NAT service is literally "ANY".
        /// </summary>
        private bool DoubleRuleNat_Policy_1_1()
        {
            /*
             * Policy 1.1
             * Policy's srcaddress/dstaddr are all equal to Nat rule's srcadr/dstaddr,  service contain nat service
             */
            if (this.natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoDoubleRule].Contains("1.1"))
            {
                // TuningUtil.ListEqual decides list equality; the policy list is always passed
                // first and the NAT list second.
                bool b1 = TuningUtil.ListEqual(fwRule.listSrcAddr, natRule.SrcAddr);
                bool b2 = TuningUtil.ListEqual(fwRule.listDstAddr, natRule.DstAddr);
                bool b3 = fwRule.listService.Contains(natRule.Service);

                if (b1 && b2 && b3)
                    return true;
            }


            return false;
        }

        private bool DoubleRuleNat_Policy_2_1()
        {
            /*
             * Policy's srcaddress is 'any', dst address = nat dst
             */
            if (this.natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoDoubleRule].Contains("2.1"))
            {
                // Cases 2.1 to 2.8 all return false up front while the current convert job has
                // RestrictedAddressMatch set. Only 1.1 and 3.1 are free of this check.
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch) return false;

                // The policy side spells the wildcard address "all" while the NAT side spells it
                // "any". List.Contains compares exactly, so a different spelling or casing does
                // not count as a wildcard here.
                bool b1 = fwRule.listSrcAddr.Contains("all");
                bool b2 = TuningUtil.ListEqual(fwRule.listDstAddr, natRule.DstAddr);
                // The NAT service must still be listed by name in the policy. From 2.2 onward a
                // policy service of "ANY" is also accepted, but not here.
                bool b3 = fwRule.listService.Contains(natRule.Service);
                if (b1 && b2 && b3)
                    return true;
            }

            return false;
        }

        private bool DoubleRuleNat_Policy_2_2()
        {
            /*
             * Policy's srcaddress or nat src is 'any', dst address = nat dst
             */
            if (this.natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoDoubleRule].Contains("2.2"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch) return false;

                bool b1 = fwRule.listSrcAddr.Contains("all") || natRule.SrcAddr.Contains("any");
                bool b2 = TuningUtil.ListEqual(fwRule.listDstAddr, natRule.DstAddr);
                // This service test is shared by every case from 2.2 to 3.1 except 2.8. It passes
                // on a policy service of "ANY", on a NAT service equal to "any" (string.Equals, so
                // exact and case-sensitive), or when CheckServiceName accepts the concrete names.
                // The cheap wildcard tests run first, so CheckServiceName is only called when both
                // of them fail.
                bool b3 = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (b1 && b2 && b3)
                    return true;
            }

            return false;
        }

        private bool DoubleRuleNat_Policy_2_3()
        {
            /*
             * Policy's srcaddress is 'any', dst address belongs to nat dst
             */
            if (this.natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoDoubleRule].Contains("2.3"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch) return false;

                bool b1 = fwRule.listSrcAddr.Contains("all") || natRule.SrcAddr.Contains("any");
                // The destination no longer needs exact list equality; CheckAddressName decides
                // instead. As in every case, the NAT list is the first argument and the policy
                // list the second.
                bool b2 = CheckAddressName(natRule.DstAddr, fwRule.listDstAddr);
                bool b3 = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (b1 && b2 && b3)
                    return true;
            }

            return false;
        }

        private bool DoubleRuleNat_Policy_2_4()
        {
            /*
             * Policy's srcaddress/dstaddr same as nat src/dst name 
             */
            if (this.natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoDoubleRule].Contains("2.4"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch) return false;

                // Both address sides go through CheckAddressName with no wildcard shortcut. A
                // policy source of "all" therefore passes only if CheckAddressName itself accepts
                // it.
                bool b1 = CheckAddressName(natRule.SrcAddr, fwRule.listSrcAddr);
                bool b2 = CheckAddressName(natRule.DstAddr, fwRule.listDstAddr);
                bool b3 = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (b1 && b2 && b3)
                    return true;
            }

            return false;
        }

        private bool DoubleRuleNat_Policy_2_5()
        {
            /*
             * Policy's dstaddr is 'any', nat dst address is not 'any', source address is bound with nat's
             */
            if (this.natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoDoubleRule].Contains("2.5"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch) return false;

                // The source must equal the NAT source exactly. The destination needs a wildcard
                // in the policy and a concrete NAT destination: policy destination ["all"] with
                // NAT destination ["srv-web"] passes, while NAT destination ["any"] fails.
                bool b1 = TuningUtil.ListEqual(fwRule.listSrcAddr, natRule.SrcAddr);
                bool b2 = fwRule.listDstAddr.Contains("all") && (!natRule.DstAddr.Contains("any"));
                bool b3 = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (b1 && b2 && b3)
                    return true;
            }

            return false;
        }

        private bool DoubleRuleNat_Policy_2_6()
        {
            /*
             * Policy's dstaddr is 'any', or nat dst is 'any', source address is bound with nat's
             */
            if (this.natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoDoubleRule].Contains("2.6"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch) return false;

                bool b1 = TuningUtil.ListEqual(fwRule.listSrcAddr, natRule.SrcAddr);
                // This line is the only difference from 2.5: either side being a wildcard is
                // enough. So policy destination ["all"] with NAT destination ["any"] now passes.
                bool b2 = fwRule.listDstAddr.Contains("all") || natRule.DstAddr.Contains("any");
                bool b3 = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (b1 && b2 && b3)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// This case works like 2.6, but the source side goes through CheckAddressName instead of
        /// exact list equality.
        /// </summary>
        private bool DoubleRuleNat_Policy_2_7()
        {

            if (this.natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoDoubleRule].Contains("2.7"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch) return false;

                bool b1 = CheckAddressName(natRule.SrcAddr, fwRule.listSrcAddr);
                bool b2 = fwRule.listDstAddr.Contains("all") || natRule.DstAddr.Contains("any");
                bool b3 = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (b1 && b2 && b3)
                    return true;
            }

            return false;
        }

        private bool DoubleRuleNat_Policy_2_8()
        {
            /*
             * Policy's dstaddr is 'any', or nat dst is not 'any', source addr belongs to nat src
             */

            if (this.natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoDoubleRule].Contains("2.8"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch) return false;

                // This is the loosest case. The source passes on a wildcard on either side, or
                // when CheckAddressName accepts it.
                bool b1 = fwRule.listSrcAddr.Contains("all") || natRule.SrcAddr.Contains("any") || CheckAddressName(natRule.SrcAddr, fwRule.listSrcAddr);
                // Any NAT rule whose destination list lacks "any" passes this line at once.
                // CheckAddressName therefore only runs when the NAT destination is "any" and the
                // policy destination is not "all". For example, NAT destination ["any"] with
                // policy destination ["srv-web"] falls through to CheckAddressName.
                bool b2 = fwRule.listDstAddr.Contains("all") || !natRule.DstAddr.Contains("any") || CheckAddressName(natRule.DstAddr, fwRule.listDstAddr);
                // This is the only case that checks services with CheckServiceContent instead of
                // CheckServiceName.
                bool b3 = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceContent();

                if (b1 && b2 && b3)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// This case uses CheckAddressContent on both address sides. Like 1.1, it is not disabled
        /// by RestrictedAddressMatch.
        /// </summary>
        private bool DoubleRuleNat_Policy_3_1()
        {
            /*
            * Policy's  srcaddress belongs to nat src, dst address belongs to nat dst
            */
            if (this.natBase.PANatHelperOption[PaloAltoNATHelper.PaloAltoDoubleRule].Contains("3.1"))
            {
                bool b1 = CheckAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
                bool b2 = CheckAddressContent(natRule.DstAddr, fwRule.listDstAddr);
                bool b3 = fwRule.listService.Contains("ANY") || natRule.Service.Equals("any") || CheckServiceName();
                if (b1 && b2 && b3)
                    return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Reports whether this NAT rule and policy overlap, without changing either of them. The
        /// policy's source interfaces must pass CheckFromZone and its destination interfaces
        /// CheckToZone. After that only case 1.1 is consulted, so a pair that a looser 2.x case
        /// would accept during ApplyDoubleNatByRuleSet still reports false here.
        /// </summary>
        public override bool CheckOverlap()
        {
            // Both zone checks run before either result is tested, so CheckToZone is called even
            // when the source zone has already failed.
            bool b1 = this.CheckFromZone(this.fwRule.listSrcIntf);
            bool b2 = this.CheckToZone(this.fwRule.listDstIntf);

            if (!b1)
                return false;
            if (!b2)
                return false;

            bool bRet = DoubleRuleNat_Policy_1_1();
            if (bRet)
                return true;


            return false;
        }

        /// <summary>
        /// Maps a zone name to the first interface recorded for it in the PAN base's zone table. It
        /// returns "" when the zone is unknown or has no mapped interfaces, and it ignores any
        /// further interfaces. The natBase parameter hides the field of the same name, and it must
        /// be a NATTuningPAN or the cast gives null and the lookup throws.
        /// </summary>
        public string GetInterfaceFromZone(string zone, NATTuningBase natBase)
        {
            string name = "";
            List<string> mappedIntfs = new List<string>();
            NATTuningPAN pan = natBase as NATTuningPAN;
            if (pan.PANatZone.ContainsKey(zone))
            {
                mappedIntfs = pan.PANatZone[zone].MappedIntf;
                if (mappedIntfs != null && mappedIntfs.Count > 0)
                    name = mappedIntfs[0];
            }
            return name;
        }

        /// <summary>
        /// Builds and registers the destination VIP for this NAT rule and returns its name, or ""
        /// when either side cannot be turned into an address range. The external side comes from
        /// the rule's first destination and the mapped side from its translated destination. Both
        /// sides go through the same three-way parse: a literal IP becomes "ip-ip", a literal
        /// subnet becomes a range, and anything else is looked up as a named address object.
        /// </summary>
        public string GenerateVIP()
        {
            #region Ext IP
            List<string> IPRangeList = new List<string>();
            // natRule.DstAddr must hold at least one entry, because index 0 is read without a
            // count check here and wherever this class reads it later.
            if (TuningUtil.IsIPAddress(natRule.DstAddr[0]))
            {
                IPRangeList.Add(natRule.DstAddr[0] + "-" + natRule.DstAddr[0]);
            }
            else if (TuningUtil.IsSubnet(natRule.DstAddr[0]))
            {
                // Subnet text is split at '/'. Anything other than exactly two parts leaves the
                // list empty, which ends in the format error at the bottom.
                string[] sArray = natRule.DstAddr[0].Split('/');
                if (sArray.Length == 2)
                {
                    int subLen = Convert.ToInt32(sArray[1]);
                    // A /32 is written directly as a one-host range. Other prefixes go through
                    // LenToMask and GetIPRange, and that result is split at '-' further down.
                    if (subLen == 32)
                    {
                        IPRangeList.Add(sArray[0] + "-" + sArray[0]);
                    }
                    else
                    {
                        string subMask = TuningUtil.LenToMask(subLen);
                        IPRangeList.Add(TuningUtil.GetIPRange(sArray[0], subMask));
                    }
                }
            }
            else
            {
                // The value is not a literal address, so it is treated as an address-object name.
                // A true result from CheckPKConstrain takes the branch that logs "address not
                // found"; otherwise the object's ranges are fetched from the address collection.
                if (natBase._FWAddressCollections.CheckPKConstrain(natRule.DstAddr[0]))
                {
                    ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address not found.\r\n");
                }
                else
                {
                    // The empty list is replaced by the collection's own list of ranges, and only
                    // its first element is used below.
                    IPRangeList = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.DstAddr[0]);
                }
            }
            #endregion

            #region Mapped IP
            List<string> mappedRangeList = new List<string>();
            // The mapped side gets the same parse, applied to the single translated destination
            // string rather than to a list.
            if (TuningUtil.IsIPAddress(natRule.DstTransAddr))
            {
                mappedRangeList.Add(natRule.DstTransAddr + "-" + natRule.DstTransAddr);
            }
            else if (TuningUtil.IsSubnet(natRule.DstTransAddr))
            {
                string[] sArray = natRule.DstTransAddr.Split('/');
                if (sArray.Length == 2)
                {
                    int subLen = Convert.ToInt32(sArray[1]);
                    {
                        // On the mapped side a /32 maps to that single host, as on the external side.
                        if (subLen == 32)
                        {
                            mappedRangeList.Add(sArray[0] + "-" + sArray[0]);
                        }
                        else if (subLen < 32)
                        {
                            string subMask = TuningUtil.LenToMask(subLen);
                            mappedRangeList.Add(TuningUtil.GetIPRange(sArray[0], subMask));
                        }
                    }
                }
            }
            else
            {
                if (natBase._FWAddressCollections.CheckPKConstrain(natRule.DstTransAddr))
                {
                    ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address not found.\r\n");
                }
                else
                {
                    mappedRangeList = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.DstTransAddr);
                }
            }
            #endregion

            // Both sides must have produced at least one range; otherwise one error is logged and
            // "" is returned. Only the first range of each side is read, so an address group that
            // resolves to several ranges contributes just its first.
            if (IPRangeList.Count > 0 && mappedRangeList.Count > 0)
            {
                string[] range = IPRangeList[0].Split('-');
                string[] mappedrange = mappedRangeList[0].Split('-');
                // If either first range does not split into exactly two parts, nothing is logged
                // and the method falls through to return "".
                if (range.Length == 2 && mappedrange.Length == 2)
                {
                    if (range[0] == range[1])
                    {
                        if (TuningUtil.IsIPAddress(range[0]))
                        {
                            VIP v = new VIP();
                            // The name is "vip-" plus the raw first NAT destination, not the
                            // resolved IP. The ApplyDoubleExactly methods build this same text
                            // when they point policy destinations at the VIP, so the two must stay
                            // in step.
                            v.Name = "vip-" + natRule.DstAddr[0];
                            v.ExtIPStart = range[0];
                            v.ExtIPEnd = range[0];
                            v.MappedIPStart = mappedrange[0];
                            // The external interface is only set when the NAT rule has exactly one
                            // source zone, using that zone's first mapped interface (which may be
                            // ""). Several zones, or none, give "any".
                            if (this.natRule.From.Count == 1)
                            {
                                v.ExtInterface = this.GetInterfaceFromZone(this.natRule.From[0], this.natBase);
                            }
                            else
                            {
                                v.ExtInterface = "any";
                            }

                            // The VIP is stored in the tuning base under its name, and that name
                            // is the return value.
                            this.natBase.InsertNatVIP(v.Name, v);
                            return v.Name;
                        }
                        else
                            ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for destination nat");

                    }
                    else
                    {
                        // For a multi-host external range, both ends must parse as IPs. Only the
                        // mapped start address is set, and unlike the single-host branch no
                        // external interface is assigned.
                        if (TuningUtil.IsIPAddress(range[0]) && TuningUtil.IsIPAddress(range[1]))
                        {
                            VIP v = new VIP();
                            v.Name = "vip-" + natRule.DstAddr[0];
                            v.ExtIPStart = range[0];
                            v.ExtIPEnd = range[1];
                            v.MappedIPStart = mappedrange[0];
                            this.natBase.InsertNatVIP(v.Name, v);
                            return v.Name;
                        }
                        else
                            ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for destination nat");
                    }
                }
            }
            else
            {
                ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address format not recognized.\r\n");
            }

            // Every failure path ends here, so callers get "" instead of a VIP name.
            return "";
        }

        /// <summary>
        /// Builds a source-NAT VIP for a static-ip NAT rule and attaches it to natpolicy. The
        /// external side comes from SrcStaticTransAddr and the mapped side from the first NAT
        /// source, parsed as in GenerateVIP. If a local VIP with the same name already exists, it
        /// is only flagged for source NAT and is not added to the policy's implied objects again.
        /// </summary>
        public void GenerateSrcNatVIP(PolicyOrg natpolicy)
        {
            // A policy without source NAT enabled is first given interface-type source NAT through
            // UpdateNATType. A policy that already has source NAT keeps its current type.
            if (!natpolicy.SourceNATEnable)
                natpolicy.UpdateNATType(true, false, SNATType.Interface);

            #region Ext IP
            List<string> IPRangeList = new List<string>();
            if (TuningUtil.IsIPAddress(natRule.SrcStaticTransAddr))
            {
                IPRangeList.Add(natRule.SrcStaticTransAddr + "-" + natRule.SrcStaticTransAddr);
            }
            else if (TuningUtil.IsSubnet(natRule.SrcStaticTransAddr))
            {
                string[] sArray = natRule.SrcStaticTransAddr.Split('/');
                if (sArray.Length == 2)
                {
                    int subLen = Convert.ToInt32(sArray[1]);
                    if (subLen == 32)
                    {
                        IPRangeList.Add(sArray[0] + "-" + sArray[0]);
                    }
                    else
                    {
                        string subMask = TuningUtil.LenToMask(subLen);
                        IPRangeList.Add(TuningUtil.GetIPRange(sArray[0], subMask));
                    }
                }
            }
            else
            {
                if (natBase._FWAddressCollections.CheckPKConstrain(natRule.SrcStaticTransAddr))
                {
                    ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address not found.\r\n");
                }
                else
                {
                    IPRangeList = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.SrcStaticTransAddr);
                }
            }
            #endregion

            #region Mapped IP
            List<string> mappedRangeList = new List<string>();
            // The mapped side reads natRule.SrcAddr[0], so the NAT rule must have at least one
            // source.
            if (TuningUtil.IsIPAddress(natRule.SrcAddr[0]))
            {
                mappedRangeList.Add(natRule.SrcAddr[0] + "-" + natRule.SrcAddr[0]);
            }
            else if (TuningUtil.IsSubnet(natRule.SrcAddr[0]))
            {
                string[] sArray = natRule.SrcAddr[0].Split('/');
                if (sArray.Length == 2)
                {
                    int subLen = Convert.ToInt32(sArray[1]);
                    {
                        // Only prefixes shorter than 32 add a range here. A /32 source therefore
                        // leaves the mapped list empty and no VIP is made, unlike the /32 handling
                        // on the external side.
                        if (subLen < 32)
                        {
                            string subMask = TuningUtil.LenToMask(subLen);
                            mappedRangeList.Add(TuningUtil.GetIPRange(sArray[0], subMask));
                        }
                    }
                }
            }
            else
            {
                if (natBase._FWAddressCollections.CheckPKConstrain(natRule.SrcAddr[0]))
                {
                    ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address not found.\r\n");
                }
                else
                {
                    mappedRangeList = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.SrcAddr[0]);
                }
            }
            #endregion

            if (IPRangeList.Count > 0 && mappedRangeList.Count > 0)
            {
                string _extMappedIPStart = "";
                string _extMappedIPEnd = "";
                string _extIPStart = "";
                string[] range = IPRangeList[0].Split('-');
                string[] mappedrange = mappedRangeList[0].Split('-');

                #region ext ip
                // A range with two parts supplies both start and end. Anything else is used whole
                // as both start and end.
                if (range.Length == 2)
                {
                    _extMappedIPStart = range[0];
                    _extMappedIPEnd = range[1];
                }
                else
                {
                    _extMappedIPStart = IPRangeList[0];
                    _extMappedIPEnd = IPRangeList[0];
                }
                #endregion

                #region extip
                // Only the start of the source range is passed on. A mapped entry without '-' is
                // used whole.
                if (mappedrange.Length == 2)
                {
                    _extIPStart = mappedrange[0];
                }
                else
                {
                    _extIPStart = mappedRangeList[0];
                }
                #endregion

                VIP v = new VIP("any", _extMappedIPStart, _extMappedIPEnd, _extIPStart, "");
                // The VIP is named after the translated address text, so every NAT rule that
                // translates to the same static address shares one VIP name.
                v.Name = "vip-" + natRule.SrcStaticTransAddr;

                // On the reuse path, an existing local VIP of this name only gets NatSrcVIP set to
                // "enable". natpolicy's implied objects are not touched, so only the policy that
                // created the VIP lists it.
                if (this.natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local].ContainsKey(v.Name))
                {
                    VIP result = this.natBase._FWAddressCollections.VIPC.FWCollection[ScopeType.Local][v.Name];
                    result.NatSrcVIP = "enable";
                }
                else
                {
                    v.NatSrcVIP = "enable";
                    this.natBase.InsertNatVIP(v.Name, v);
                    // listImpliedObject may still be null on a fresh policy, so it is created on
                    // first use before the new VIP name is appended.
                    if (natpolicy.listImpliedObject == null)
                    {
                        natpolicy.listImpliedObject = new List<string>();
                    }
                    natpolicy.listImpliedObject.Add(v.Name);
                }
            }
        }

        /// <summary>
        /// Turns every translated source address of the NAT rule into "overload" IP pools and sets
        /// them as natpolicy's pool list. The NAT type is switched to IP pool first, so a rule
        /// whose addresses yield no pools still ends with pool-type source NAT and an empty pool
        /// list.
        /// </summary>
        public void GenerateDynamicIPPool(PolicyOrg natpolicy)
        {
            natpolicy.UpdateNATType(true, false, SNATType.IPPool);
            List<string> pools = new List<string>();

            foreach (string source in natRule.SrcTransAddr)
            {
                // A name that is not a known address object (true from CheckPKConstrain) is only
                // used when it is a plain IP. That gives a one-address pool named "ippool-" plus
                // the IP. A literal subnet or range on this path makes no pool and logs nothing.
                if (natBase._FWAddressCollections.CheckPKConstrain(source))
                {
                    if (TuningUtil.IsIPAddress(source))
                    {
                        IPPool ippool = new IPPool();
                        ippool.Name = "ippool-" + source;
                        ippool.Type = "overload";
                        ippool.StartIP = source;
                        ippool.EndIP = source;
                        natBase.InsertNatIPPool(ippool.Name, ippool);
                        pools.Add(ippool.Name);
                    }
                }
                else
                {
                    List<string> sourcetmp = new List<string>();
                    // Named objects, groups included, are flattened to member names, and each
                    // member contributes a pool built from its first range only.
                    sourcetmp = natBase._FWAddressCollections.FlatAddress(source);
                    foreach (string str in sourcetmp)
                    {
                        List<string> IPRangeList = new List<string>();
                        IPRangeList = natBase._FWAddressCollections.GetRangeFormatAddress(str);
                        if (IPRangeList.Count > 0)
                        {
                            string[] range = IPRangeList[0].Split('-');
                            if (range.Length == 2)
                            {
                                if (range[0] == range[1])
                                {
                                    if (TuningUtil.IsIPAddress(range[0]))
                                    {
                                        IPPool ippool = new IPPool();
                                        ippool.Name = "ippool-" + range[0];
                                        ippool.Type = "overload";
                                        ippool.StartIP = range[0];
                                        ippool.EndIP = range[0];
                                        natBase.InsertNatIPPool(ippool.Name, ippool);
                                        pools.Add(ippool.Name);
                                    }
                                    else
                                        ConverterManager.Instance.CurrentLogger.Error("Generate IP Pool failed for source nat");

                                }
                                else
                                {
                                    if (TuningUtil.IsIPAddress(range[0]) && TuningUtil.IsIPAddress(range[1]))
                                    {
                                        IPPool ippool = new IPPool();
                                        ippool.Name = "ippool-" + range[0] + "-" + range[1];
                                        ippool.Type = "overload";
                                        ippool.StartIP = range[0];
                                        ippool.EndIP = range[1];
                                        natBase.InsertNatIPPool(ippool.Name, ippool);
                                        pools.Add(ippool.Name);
                                    }
                                    else
                                        ConverterManager.Instance.CurrentLogger.Error("Generate IP Pool failed for source nat");
                                }
                            }
                        }
                    }
                }
            }

            // The list is assigned, not merged, so a second call on the same policy discards the
            // pool names from the first.
            natpolicy.listPoolName = pools;
        }

        /// <summary>
        /// Builds one "overload" IP pool from the NAT rule's interface address and makes it
        /// natpolicy's only pool. Only a literal subnet that is not an address-object name
        /// qualifies. Otherwise the policy is still switched to pool-type NAT, but its pool list
        /// becomes empty.
        /// </summary>
        public void GenerateInterfaceIPPool(PolicyOrg natpolicy)
        {
            natpolicy.UpdateNATType(true, false, SNATType.IPPool);

            List<string> pools = new List<string>();

            if (natBase._FWAddressCollections.CheckPKConstrain(natRule.IntfAddr) && TuningUtil.IsSubnet(natRule.IntfAddr))
            {
                string[] sArray = natRule.IntfAddr.Split('/');
                if (sArray.Length == 2)
                {
                    IPPool ippool = new IPPool();
                    int mask = Convert.ToInt32(sArray[1]);
                    if (mask == 32)
                    {
                        ippool.Name = "ippool-" + sArray[0];
                        ippool.Type = "overload";
                        ippool.StartIP = sArray[0];
                        ippool.EndIP = sArray[0];
                    }
                    else
                    {
                        string subMask = TuningUtil.LenToMask(mask);
                        string iprange = TuningUtil.GetIPRange(sArray[0], subMask);

                        ippool.Name = "ippool-" + sArray[0] + "_" + sArray[1];
                        ippool.Type = "overload";
                        string[] range = iprange.Split('-');
                        // If the GetIPRange result does not split into two parts, the pool is
                        // still inserted, but with no start or end set.
                        if (range.Length == 2)
                        {
                            ippool.StartIP = range[0];
                            ippool.EndIP = range[1];
                        }

                    }
                    natBase.InsertNatIPPool(ippool.Name, ippool);
                    pools.Add(ippool.Name);
                }
            }

            natpolicy.listPoolName = pools;
        }


        /// <summary>
        /// Applies source NAT for cases 2.4 to 2.8, rewriting the policy's sources from the NAT
        /// rule's sources before NAT is set. Both branches test the source count of the original
        /// fwRule but write to natpolicy, the clone passed in. When fwRule has no sources, nothing
        /// is changed.
        /// </summary>
        private void ApplyDoubleRuleNat_SrcAddr(PolicyOrg natpolicy)
        {
            if (fwRule.listSrcAddr.Count == 1)
            {
                // A single source that is a geography name, checked against the keys of
                // GeographyAddressBook, is kept as cloned. Only other sources are rewritten.
                List<string> geographyNames = new List<string>(natBase.GeographyAddressBook.Keys);
                if (!CheckGeographyName(fwRule.listSrcAddr, geographyNames))
                {
                    // NAT sources are expanded by GenerateAddressIPList and then narrowed to the
                    // names that also appear in the policy's source list. If nothing overlaps, the
                    // whole expanded list is used.
                    List<string> tmplist = GenerateAddressIPList(natRule.SrcAddr);
                    List<string> nameOverlap = TuningUtil.GetListNameOverlap(tmplist, fwRule.listSrcAddr);
                    if (nameOverlap.Count > 0)
                        natpolicy.listSrcAddr = nameOverlap;
                    else
                        natpolicy.listSrcAddr = tmplist;
                }

                // Hide-behind-interface with no interface address uses interface source NAT, and
                // with an address it becomes an interface IP pool. Any other value, including
                // "no", goes to dynamic IP pools built from the translated sources.
                if (natRule.HideBehindIntf.CompareTo("yes") == 0)
                {
                    if (string.IsNullOrEmpty(natRule.IntfAddr))
                    {
                        natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    }
                    else
                    {
                        this.GenerateInterfaceIPPool(natpolicy);
                    }
                }
                else
                {
                    GenerateDynamicIPPool(natpolicy);
                }
                natpolicy.strAutoGenComment = this.GetAutoGenComment();


                // dynamic-ip-and-port clears fixed port and dynamic-ip sets it. Any other type,
                // static-ip included, leaves bFixedPort as cloned from the policy.
                if (natRule.SrcNatType == "dynamic-ip-and-port")
                {
                    natpolicy.bFixedPort = false;
                }
                else if (natRule.SrcNatType == "dynamic-ip")
                {
                    natpolicy.bFixedPort = true;
                }
            }
            else if (fwRule.listSrcAddr.Count > 1)
            {
                // With several sources the geography check is skipped, so the sources are always
                // rewritten. The NAT and fixed-port steps below mirror the single-source branch.
                List<string> tmplist = GenerateAddressIPList(natRule.SrcAddr);
                List<string> nameOverlap = TuningUtil.GetListNameOverlap(tmplist, fwRule.listSrcAddr);
                if (nameOverlap.Count > 0)
                    natpolicy.listSrcAddr = nameOverlap;
                else
                    natpolicy.listSrcAddr = tmplist;
                if (natRule.HideBehindIntf.CompareTo("yes") == 0)
                {
                    if (string.IsNullOrEmpty(natRule.IntfAddr))
                    {
                        natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    }
                    else
                    {
                        this.GenerateInterfaceIPPool(natpolicy);
                    }
                }
                else
                {
                    GenerateDynamicIPPool(natpolicy);

                }
                natpolicy.strAutoGenComment = this.GetAutoGenComment();
                if (natRule.SrcNatType == "dynamic-ip-and-port")
                {
                    natpolicy.bFixedPort = false;
                }
                else if (natRule.SrcNatType == "dynamic-ip")
                {
                    natpolicy.bFixedPort = true;
                }
            }
        }

        /// <summary>
        /// Applies source NAT for cases 1.1 to 2.3 without touching natpolicy's source addresses.
        /// The NAT rule's source-NAT type picks the method: the two dynamic types use interface NAT
        /// or IP pools, static-ip builds a source VIP, and any other type changes nothing.
        /// </summary>
        private void ApplyDoubleRuleNat_ExactSrcAddr(PolicyOrg natpolicy)
        {
            if (natRule.SrcNatType.Equals("dynamic-ip-and-port") || natRule.SrcNatType.Equals("dynamic-ip"))
            {
                if (natRule.HideBehindIntf.CompareTo("yes") == 0)
                {
                    // Unlike ApplyDoubleRuleNat_SrcAddr, hide-behind-interface does nothing here
                    // unless HideIntf is set. With an empty HideIntf the policy's NAT stays as
                    // cloned, though the fixed-port flag below is still updated.
                    if (!string.IsNullOrEmpty(natRule.HideIntf))
                    {
                        if (string.IsNullOrEmpty(natRule.IntfAddr))
                        {
                            natpolicy.UpdateNATType(true, false, SNATType.Interface);
                        }
                        else
                        {
                            this.GenerateInterfaceIPPool(natpolicy);
                        }
                    }
                }
                else
                {
                    GenerateDynamicIPPool(natpolicy);
                }


                if (natRule.SrcNatType == "dynamic-ip-and-port")
                {
                    natpolicy.bFixedPort = false;
                }
                else if (natRule.SrcNatType == "dynamic-ip")
                {
                    natpolicy.bFixedPort = true;
                }
            }
            else if (natRule.SrcNatType.Equals("static-ip"))
            {
                // static-ip rules get a source VIP instead of a pool, and their fixed-port flag is
                // left unchanged.
                GenerateSrcNatVIP(natpolicy);
            }
        }
        /// <summary>
        /// Runs case 1.1 and, on a match, points the destinations at VIPs and applies source NAT.
        /// With exactly one policy destination it edits fwRule itself in place, not a clone, and
        /// inserts nothing. With several destinations it works on a clone and hands that clone to
        /// InsertNatPolicy. The return value tells the caller whether the case matched, so it can
        /// stop trying later cases.
        /// </summary>
        public bool ApplyDoubleExactly_1_1(string package)
        {
            bool b = DoubleRuleNat_Policy_1_1();
            if (b)
            {
                string lstr_vip_name = "";
                lstr_vip_name = "vip-" + natRule.DstAddr[0];

                if (fwRule.listDstAddr.Count == 1)
                {
                    // The single destination is replaced with "vip-" plus the first NAT
                    // destination, the same name GenerateVIP registered.
                    fwRule.listDstAddr[0] = lstr_vip_name;

                    ApplyDoubleRuleNat_ExactSrcAddr(fwRule);
                }
                else
                {
                    PolicyOrg policy = new PolicyOrg();
                    policy = fwRule.Clone();
                    ApplyDoubleRuleNat_ExactSrcAddr(policy);
                    policy.listDstAddr.Clear();
                    lstr_vip_name = "";
                    // Each original destination is prefixed with "vip-", so ["web1","web2"]
                    // becomes ["vip-web1","vip-web2"].
                    foreach (string str in fwRule.listDstAddr)
                    {
                        lstr_vip_name = "vip-" + str;
                        policy.listDstAddr.Add(lstr_vip_name);
                        policy.strAutoGenComment = this.GetAutoGenComment();
                    }

                    // Interfaces are taken from the NAT rule's zones when the zone counts differ
                    // or the policy's first source interface is "any". The count test comes first,
                    // so listSrcIntf[0] is only read when the counts match.
                    if (natRule.From.Count != policy.listSrcIntf.Count || policy.listSrcIntf[0] == "any")
                    {
                        policy.listSrcIntf = natRule.From;
                        policy.listDstIntf = natRule.To;
                    }
                    // The clone is inserted under the package given by the caller and the original
                    // policy's strOrigName.
                    this.InsertNatPolicy(package, fwRule.strOrigName, policy);
                }
            }
            return b;
        }

        /// <summary>
        /// Case 2.1 always works on a clone and always inserts it, on both the one-destination and
        /// the many-destination path. The computed VIP name is "vip-" plus the first NAT
        /// destination whichever branch runs.
        /// </summary>
        public bool ApplyDoubleExactly_2_1(string package)
        {
            bool b = DoubleRuleNat_Policy_2_1();
            if (b)
            {
                PolicyOrg policy = new PolicyOrg();
                policy = fwRule.Clone();

                string lstr_vip_name = "";
                if (fwRule.listDstAddr.Count == 1)
                {
                    lstr_vip_name = "vip-" + natRule.DstAddr[0];
                }
                else
                {
                    lstr_vip_name = "vip-" + natRule.DstAddr[0];
                }

                if (fwRule.listDstAddr.Count == 1)
                {
                    policy.listDstAddr[0] = lstr_vip_name;
                    ApplyDoubleRuleNat_ExactSrcAddr(policy);
                }
                else
                {
                    ApplyDoubleRuleNat_ExactSrcAddr(policy);
                    policy.listDstAddr.Clear();
                    lstr_vip_name = "";
                    foreach (string str in fwRule.listDstAddr)
                    {
                        lstr_vip_name = "vip-" + str;
                        policy.listDstAddr.Add(lstr_vip_name);
                    }

                    policy.strAutoGenComment = this.GetAutoGenComment();

                }
                // Here the interface override follows both destination paths, whereas in 1.1 it
                // only follows the cloned path.
                if (natRule.From.Count != policy.listSrcIntf.Count || policy.listSrcIntf[0] == "any")
                {
                    policy.listSrcIntf = natRule.From;
                    policy.listDstIntf = natRule.To;
                }
                this.InsertNatPolicy(package, fwRule.strOrigName, policy);
            }
            return b;
        }

        /// <summary>
        /// Case 2.2 clones the policy and picks a destination name as the comment below describes.
        /// It then applies exact source NAT, the interface override and insertion in the same way
        /// as 2.1.
        /// </summary>
        public bool ApplyDoubleExactly_2_2(string package)
        {
            bool b = DoubleRuleNat_Policy_2_2();
            if (b)
            {
                PolicyOrg policy = new PolicyOrg();
                policy = fwRule.Clone();

                string lstr_vip_name = "";
                // "vip-all" is never built. When the policy's destination is "all" and the NAT
                // destination is concrete, the NAT VIP is used. In the opposite case the policy's
                // first destination is used. When neither side is all/any, the NAT VIP is used.
                // Otherwise the destination stays "all".
                if (fwRule.listDstAddr.Contains("all") && (!natRule.DstAddr.Contains("any")))
                {
                    lstr_vip_name = "vip-" + natRule.DstAddr[0];
                }
                else if ((!fwRule.listDstAddr.Contains("all")) && natRule.DstAddr.Contains("any"))
                {
                    lstr_vip_name = "vip-" + fwRule.listDstAddr[0];
                }
                else if ((!fwRule.listDstAddr.Contains("all")) && (!natRule.DstAddr.Contains("any")))
                {
                    lstr_vip_name = "vip-" + natRule.DstAddr[0];
                }
                else
                {
                    lstr_vip_name = "all";
                }

                // For a single destination the chosen name is written in, so it can be "all" when
                // both sides are wildcards. With several destinations that choice is discarded and
                // every policy destination is prefixed with "vip-" instead.
                if (fwRule.listDstAddr.Count == 1)
                {
                    policy.listDstAddr[0] = lstr_vip_name;
                    ApplyDoubleRuleNat_ExactSrcAddr(policy);
                }
                else
                {
                    ApplyDoubleRuleNat_ExactSrcAddr(policy);
                    policy.listDstAddr.Clear();
                    lstr_vip_name = "";
                    foreach (string str in fwRule.listDstAddr)
                    {
                        lstr_vip_name = "vip-" + str;
                        policy.listDstAddr.Add(lstr_vip_name);
                    }

                    policy.strAutoGenComment = this.GetAutoGenComment();
                }
                if (natRule.From.Count != policy.listSrcIntf.Count || policy.listSrcIntf[0] == "any")
                {
                    policy.listSrcIntf = natRule.From;
                    policy.listDstIntf = natRule.To;
                }

                this.InsertNatPolicy(package, fwRule.strOrigName, policy);
            }
            return b;
        }

        /// <summary>
        /// Case 2.3 keeps only the policy destinations that also appear in the NAT destination
        /// list, each as its VIP name. The exception is a policy with exactly one destination equal
        /// to the first NAT destination, which is mapped to that destination's VIP directly.
        /// </summary>
        public bool ApplyDoubleExactly_2_3(string package)
        {
            bool b = DoubleRuleNat_Policy_2_3();
            if (b)
            {
                PolicyOrg policy = new PolicyOrg();
                policy = fwRule.Clone();

                string lstr_vip_name = "";
                // For example, policy destinations ["web1","web2","db"] with NAT destinations
                // ["web2","web1"] rebuild the list as ["vip-web1","vip-web2"], in the policy's
                // order. If no names are shared, the list ends up empty.
                if (fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr.Contains(natRule.DstAddr[0]))
                {
                    lstr_vip_name = "vip-" + natRule.DstAddr[0];
                }
                else
                {
                    policy.listDstAddr.Clear();
                    foreach (string dst in fwRule.listDstAddr)
                    {
                        foreach (string ndst in natRule.DstAddr)
                        {
                            if (dst == ndst)
                            {
                                lstr_vip_name = "vip-" + ndst;
                                policy.listDstAddr.Add(lstr_vip_name);
                            }
                        }
                    }
                }

                // This test must stay identical to the one above: its else branch cleared the
                // list, so writing index 0 after a different test could hit an empty list.
                if (fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr.Contains(natRule.DstAddr[0]))
                {
                    policy.listDstAddr[0] = lstr_vip_name;
                    ApplyDoubleRuleNat_ExactSrcAddr(policy);
                }
                else
                {
                    ApplyDoubleRuleNat_ExactSrcAddr(policy);
                    if (natRule.From.Count != policy.listSrcIntf.Count || policy.listSrcIntf[0] == "any")
                    {
                        policy.listSrcIntf = natRule.From;
                        policy.listDstIntf = natRule.To;
                    }

                    policy.strAutoGenComment = this.GetAutoGenComment();
                }

                this.InsertNatPolicy(package, fwRule.strOrigName, policy);
            }
            return b;
        }

        /// <summary>
        /// Case 2.4 uses the rewriting source path (ApplyDoubleRuleNat_SrcAddr) and, when the NAT
        /// service is concrete, narrows the policy's services to it. Destinations that are
        /// geography names are left as cloned, and other destinations get the same VIP mapping as
        /// 2.3.
        /// </summary>
        public bool ApplyDoubleExactly_2_4(string package)
        {
            bool b = DoubleRuleNat_Policy_2_4();
            if (b)
            {
                PolicyOrg policy = new PolicyOrg();
                policy = fwRule.Clone();

                List<string> geographyNames = new List<string>(natBase.GeographyAddressBook.Keys);
                // CheckGeographyName is given the whole destination list. When it reports a
                // geography name, the VIP mapping is skipped entirely.
                if (!CheckGeographyName(fwRule.listDstAddr, geographyNames))
                {
                    string lstr_vip_name = "";
                    if (fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr.Contains(natRule.DstAddr[0]))
                    {
                        lstr_vip_name = "vip-" + natRule.DstAddr[0];
                    }
                    else
                    {
                        policy.listDstAddr.Clear();
                        foreach (string dst in fwRule.listDstAddr)
                        {
                            foreach (string ndst in natRule.DstAddr)
                            {
                                if (dst == ndst)
                                {
                                    lstr_vip_name = "vip-" + ndst;
                                    policy.listDstAddr.Add(lstr_vip_name);
                                }
                            }
                        }
                    }

                    if (fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr.Contains(natRule.DstAddr[0]))
                    {
                        policy.listDstAddr[0] = lstr_vip_name;
                        ApplyDoubleRuleNat_SrcAddr(policy);
                    }
                    else
                    {
                        ApplyDoubleRuleNat_SrcAddr(policy);
                        if (natRule.From.Count != policy.listSrcIntf.Count || policy.listSrcIntf[0] == "any")
                        {
                            policy.listSrcIntf = natRule.From;
                            policy.listDstIntf = natRule.To;
                        }

                        policy.strAutoGenComment = this.GetAutoGenComment();
                    }
                }
                else
                {
                    ApplyDoubleRuleNat_SrcAddr(policy);
                    if (natRule.From.Count != policy.listSrcIntf.Count || policy.listSrcIntf[0] == "any")
                    {
                        policy.listSrcIntf = natRule.From;
                        policy.listDstIntf = natRule.To;
                    }

                    policy.strAutoGenComment = this.GetAutoGenComment();
                }

                // This is string.Contains on the single NAT service name, so any name that
                // contains "any" as a substring also keeps the policy's service list. Otherwise
                // the list is replaced by the NAT service alone.
                if (!natRule.Service.Contains("any"))
                {
                    policy.listService.Clear();
                    policy.listService.Add(natRule.Service);
                }

                this.InsertNatPolicy(package, fwRule.strOrigName, policy);

            }
            return b;
        }

        /// <summary>
        /// Case 2.5 maps destinations like 2.3, but its single-destination path depends on the
        /// count alone. The case check required "all" in the policy destinations, so a lone
        /// destination here is "all", and it becomes "vip-" plus the first NAT destination.
        /// </summary>
        public bool ApplyDoubleExactly_2_5(string package)
        {
            bool b = DoubleRuleNat_Policy_2_5();
            if (b)
            {
                PolicyOrg policy = new PolicyOrg();
                policy = fwRule.Clone();

                string lstr_vip_name = "";
                if (fwRule.listDstAddr.Count == 1)
                {
                    lstr_vip_name = "vip-" + natRule.DstAddr[0];
                }
                else
                {
                    // With several destinations, only those equal to a NAT destination survive, as
                    // VIP names. The "all" entry is dropped unless the NAT list also holds "all".
                    policy.listDstAddr.Clear();
                    foreach (string dst in fwRule.listDstAddr)
                    {
                        foreach (string ndst in natRule.DstAddr)
                        {
                            if (dst == ndst)
                            {
                                lstr_vip_name = "vip-" + ndst;
                                policy.listDstAddr.Add(lstr_vip_name);
                            }
                        }
                    }
                }

                if (fwRule.listDstAddr.Count == 1)
                {
                    policy.listDstAddr[0] = lstr_vip_name;
                    ApplyDoubleRuleNat_SrcAddr(policy);
                }
                else
                {
                    ApplyDoubleRuleNat_SrcAddr(policy);
                    if (natRule.From.Count != policy.listSrcIntf.Count || policy.listSrcIntf[0] == "any")
                    {
                        policy.listSrcIntf = natRule.From;
                        policy.listDstIntf = natRule.To;
                    }

                    policy.strAutoGenComment = this.GetAutoGenComment();
                }

                this.InsertNatPolicy(package, fwRule.strOrigName, policy);

            }
            return b;
        }

        /// <summary>
        /// Case 2.6 leaves destinations as cloned. It rewrites sources, applies source NAT, sets
        /// interfaces and the comment, and then inserts the clone.
        /// </summary>
        public bool ApplyDoubleExactly_2_6(string package)
        {
            bool b = DoubleRuleNat_Policy_2_6();
            if (b)
            {
                PolicyOrg policy = new PolicyOrg();
                policy = fwRule.Clone();
                ApplyDoubleRuleNat_SrcAddr(policy);
                if (natRule.From.Count != policy.listSrcIntf.Count || policy.listSrcIntf[0] == "any")
                {
                    policy.listSrcIntf = natRule.From;
                    policy.listDstIntf = natRule.To;
                }

                policy.strAutoGenComment = this.GetAutoGenComment();

                this.InsertNatPolicy(package, fwRule.strOrigName, policy);
            }

            return b;
        }

        /// <summary>
        /// Case 2.7 maps destinations like 2.5, then rewrites sources and narrows services like
        /// 2.4.
        /// </summary>
        public bool ApplyDoubleExactly_2_7(string package)
        {
            bool b = DoubleRuleNat_Policy_2_7();
            if (b)
            {
                PolicyOrg policy = new PolicyOrg();
                policy = fwRule.Clone();

                string lstr_vip_name = "";
                if (fwRule.listDstAddr.Count == 1)
                {
                    lstr_vip_name = "vip-" + natRule.DstAddr[0];
                }
                else
                {
                    policy.listDstAddr.Clear();
                    foreach (string dst in fwRule.listDstAddr)
                    {
                        foreach (string ndst in natRule.DstAddr)
                        {
                            if (dst == ndst)
                            {
                                lstr_vip_name = "vip-" + ndst;
                                policy.listDstAddr.Add(lstr_vip_name);
                            }
                        }
                    }

                }
                // When the NAT destination is concrete, index 0 is overwritten with lstr_vip_name.
                // For one destination that is the VIP of the first NAT destination; for several it
                // is the VIP of the last match found in the loop. When the NAT destination is
                // "any", a single destination such as "all" stays as cloned.
                if (!natRule.DstAddr.Contains("any"))
                {
                    policy.listDstAddr[0] = lstr_vip_name;
                }


                ApplyDoubleRuleNat_SrcAddr(policy);
                if (natRule.From.Count != policy.listSrcIntf.Count || policy.listSrcIntf[0] == "any")
                {
                    policy.listSrcIntf = natRule.From;
                    policy.listDstIntf = natRule.To;
                }
                policy.strAutoGenComment = this.GetAutoGenComment();
                if (!natRule.Service.Contains("any"))
                {
                    policy.listService.Clear();
                    policy.listService.Add(natRule.Service);

                }
                this.InsertNatPolicy(package, fwRule.strOrigName, policy);
            }

            return b;
        }

        /// <summary>
        /// Case 2.8 is tried last. It maps destinations like 2.5 and applies the rewriting source
        /// path and service narrowing like 2.7.
        /// </summary>
        public bool ApplyDoubleExactly_2_8(string package)
        {
            bool b = DoubleRuleNat_Policy_2_8();
            if (b)
            {
                PolicyOrg policy = new PolicyOrg();
                policy = fwRule.Clone();

                string lstr_vip_name = "";
                if (fwRule.listDstAddr.Count == 1)
                {
                    lstr_vip_name = "vip-" + natRule.DstAddr[0];
                }
                else
                {
                    policy.listDstAddr.Clear();
                    foreach (string dst in fwRule.listDstAddr)
                    {
                        foreach (string ndst in natRule.DstAddr)
                        {
                            if (dst == ndst)
                            {
                                lstr_vip_name = "vip-" + ndst;
                                policy.listDstAddr.Add(lstr_vip_name);
                            }
                        }
                    }
                }
                // Index 0 is only overwritten when the policy's destination list contains "all";
                // otherwise the mapping above stands.
                if (fwRule.listDstAddr.Contains("all"))
                {
                    policy.listDstAddr[0] = lstr_vip_name;
                }
                if (natRule.From.Count != policy.listSrcIntf.Count || policy.listSrcIntf[0] == "any")
                {
                    policy.listSrcIntf = natRule.From;
                    policy.listDstIntf = natRule.To;
                }
                ApplyDoubleRuleNat_SrcAddr(policy);

                policy.strAutoGenComment = this.GetAutoGenComment();
                if (!natRule.Service.Contains("any"))
                {
                    policy.listService.Clear();
                    policy.listService.Add(natRule.Service);

                }
                this.InsertNatPolicy(package, fwRule.strOrigName, policy);

            }

            return b;
        }

        /// <summary>
        /// Entry point for merging the pair. It returns listNatPolicy on every path: when a zone
        /// check fails, when a case matches and when none does. A failed zone check returns before
        /// any VIP is built.
        /// </summary>
        public List<PolicyOrg> ApplyDoubleNatByRuleSet(string package)
        {
            bool b1 = this.CheckFromZone(this.fwRule.listSrcIntf);
            bool b2 = this.CheckToZone(this.fwRule.listDstIntf);

            if (!b1)
                return listNatPolicy;
            if (!b2)
                return listNatPolicy;

            // Runs before any case, so the VIP named "vip-" plus the first NAT destination exists
            // when a case writes that name into a policy. The returned name is not used, and the
            // VIP stays registered even when no case matches afterwards.
            GenerateVIP();

            // Cases are tried in order from 1.1 to 2.8, and the first match ends the search, so
            // only one case ever rewrites the policy. Moving a case earlier changes which rewrite
            // a pair receives.
            bool bRet = ApplyDoubleExactly_1_1(package);
            if (bRet)
                return listNatPolicy;

            bRet = ApplyDoubleExactly_2_1(package);
            if (bRet)
                return listNatPolicy;

            bRet = ApplyDoubleExactly_2_2(package);
            if (bRet)
                return listNatPolicy;

            bRet = ApplyDoubleExactly_2_3(package);
            if (bRet)
                return listNatPolicy;

            bRet = ApplyDoubleExactly_2_4(package);
            if (bRet)
                return listNatPolicy;

            bRet = ApplyDoubleExactly_2_5(package);
            if (bRet)
                return listNatPolicy;

            bRet = ApplyDoubleExactly_2_6(package);
            if (bRet)
                return listNatPolicy;

            bRet = ApplyDoubleExactly_2_7(package);
            if (bRet)
                return listNatPolicy;

            bRet = ApplyDoubleExactly_2_8(package);
            if (bRet)
                return listNatPolicy;

            return listNatPolicy;


        }


    }
}
