/*
 * Decides whether a Cisco ASA twice-NAT entry with a static source mapping overlaps one firewall
 * policy, and if it does, rewrites that policy so the translation is folded into it. The private
 * TwiceNat_Policy_* predicates each test one matching case against the shared fwRule and natTwice.
 * CheckOverlap runs them in a fixed order, gated by the merge depth read in the constructor.
 * ApplyTwiceNatByRuleSet walks the same cases in the same order through the Apply* methods; each
 * re-runs its predicate and ends the walk at the first success. Outbound cases add NAT marking to
 * a cloned policy and insert it; inbound cases point the destination at the name returned by
 * GenerateVIPMapped2Real, on a clone or on fwRule itself.
 */
using DalneTec.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// The natTwice, fwRule and natBase members read throughout are not declared here; the
    /// constructor hands nat, policy and Base to the base class. Every predicate and Apply method
    /// reads all three, so one helper instance serves exactly one NAT entry and policy pair.
    /// </summary>
    public class ASATwiceNatSourceStaticHostHelper : ASATwiceNatHelper
    {
        /// <summary>
        /// The merge depth comes from the twice-static entry of natBase.ASANatMergeDepth, so
        /// folding for this NAT kind can be set to Off, Name or Content separately from other NAT
        /// kinds. CheckOverlap and ApplyTwiceNatByRuleSet both branch on it.
        /// </summary>
        public ASATwiceNatSourceStaticHostHelper(CiscoASATwiceNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            natMergeDepth = natBase.ASANatMergeDepth[CiscoASANATType.TwiceStaticNat];
        }

        /// <summary>
        /// Outbound case with the strictest source test. The policy must list exactly one source,
        /// and it must be the NAT's real source name itself. The NAT must have no real destination,
        /// the policy's source interface must match RealIF, and the NAT's real destination service
        /// must overlap the policy's service. A policy with two or more sources fails here whatever
        /// they are.
        /// </summary>
        private bool TwiceNat_Policy_1_1()
        {
            // The interface test is done by the NAT object itself against RealIF, so the outbound
            // cases all look at the NAT's real side.
            bool boolSrcIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool boolSrcAddr = false;
            // Only single-source policies can match; with several sources the flag stays false and
            // the whole predicate returns false.
            if (fwRule.listSrcAddr.Count == 1)
            {
                boolSrcAddr = fwRule.listSrcAddr.Contains(natTwice.SrcRealAddr);
            }
            bool boolDstAddr = false;
            // A NAT that carries a real destination address is left to the 2_x cases, which
            // require one.
            if (string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                boolDstAddr = true;
            }
            // Only the policy's first service entry is compared with the NAT's real destination
            // service.
            bool boolService = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (boolSrcIntf && boolSrcAddr && boolDstAddr && boolService)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same test as 1_1, except the single source is compared by CheckAddressName instead of
        /// exact list membership. It is the Name-depth fallback for a policy that refers to the
        /// same address under another name.
        /// </summary>
        private bool TwiceNat_Policy_1_2()
        {
            bool boolSrcIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool boolSrcAddr = false;
            if (fwRule.listSrcAddr.Count == 1)
            {
                // CheckAddressName receives the whole one-element list, so the comparison is still
                // against exactly one policy source.
                boolSrcAddr = CheckAddressName(natTwice.SrcRealAddr, fwRule.listSrcAddr);
            }
            bool boolDstAddr = false;
            if (string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                boolDstAddr = true;
            }
            bool boolService = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (boolSrcIntf && boolSrcAddr && boolDstAddr && boolService)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Content-depth variant of 1_1. The single policy source passes when
        /// NatAddrContainsPolicyAddr finds all of its ranges inside the NAT's real source. A policy
        /// source of "all" cannot pass this way, because that helper returns false for it.
        /// </summary>
        private bool TwiceNat_Policy_1_3()
        {
            bool boolSrcIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool boolSrcAddr = false;
            if (fwRule.listSrcAddr.Count == 1)
            {
                boolSrcAddr = NatAddrContainsPolicyAddr(natTwice.SrcRealAddr, fwRule.listSrcAddr);
            }
            bool boolDstAddr = false;
            if (string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                boolDstAddr = true;
            }
            bool boolService = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (boolSrcIntf && boolSrcAddr && boolDstAddr && boolService)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Broadest outbound source test. A policy source of "all" passes outright unless the job's
        /// RestrictedAddressMatch flag is set, and any other single source is judged by
        /// CheckAddressContent.
        /// </summary>
        private bool TwiceNat_Policy_1_4()
        {
            bool boolRestrictMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            //if match restriction is TRUE and policy src is any, don't match
            if (boolRestrictMatch && fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }

            bool boolSrcIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool boolSrcAddr = false;
            if (fwRule.listSrcAddr.Count == 1)
            {
                // This branch is reached for "all" only when the restriction flag is off, because
                // the guard above has already returned false otherwise.
                if (fwRule.listSrcAddr.Contains("all"))
                {
                    boolSrcAddr = true;
                }
                else
                {
                    // CheckAddressContent compares address content rather than names, so this is
                    // the last and loosest of the four source tests.
                    boolSrcAddr = CheckAddressContent(natTwice.SrcRealAddr, fwRule.listSrcAddr);
                }
            }
            bool boolDstAddr = false;
            if (string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                boolDstAddr = true;
            }
            bool boolService = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (boolSrcIntf && boolSrcAddr && boolDstAddr && boolService)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Outbound case for a NAT that also has a real destination. The source test is the
        /// exact-name test of 1_1. The policy must then list exactly one destination that passes
        /// the cascade below, and the interface and service rules match 1_1.
        /// </summary>
        private bool TwiceNat_Policy_2_1()
        {
            bool boolSrcIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool boolSrcAddr = false;
            if (fwRule.listSrcAddr.Count == 1)
            {
                boolSrcAddr = fwRule.listSrcAddr.Contains(natTwice.SrcRealAddr);
            }
            bool boolDstAddr = false;
            // The cascade runs as else-if, so each later helper is consulted only when all earlier
            // ones fail. Policy "all" or NAT "any" passes first, then an exact name, then
            // CheckAddressName, then range containment, then content comparison. A NAT destination
            // of "any" passes whatever single destination the policy lists.
            if (fwRule.listDstAddr.Count == 1 && !string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                // Both wildcard spellings are tested: the policy side uses "all" and the NAT side
                // uses "any".
                if (fwRule.listDstAddr[0] == "all" || natTwice.DstRealAddr == "any")
                {
                    boolDstAddr = true;
                }
                else if (fwRule.listDstAddr.Contains(natTwice.DstRealAddr))
                {
                    boolDstAddr = true;
                }
                else if (CheckAddressName(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    boolDstAddr = true;
                }
                else if (NatAddrContainsPolicyAddr(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    boolDstAddr = true;
                }
                else if (CheckAddressContent(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    boolDstAddr = true;
                }
            }
            bool boolService = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (boolSrcIntf && boolSrcAddr && boolDstAddr && boolService)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same destination cascade as 2_1. The single policy source is compared with the NAT's
        /// real source by CheckAddressName.
        /// </summary>
        private bool TwiceNat_Policy_2_2()
        {
            bool boolSrcIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool boolSrcAddr = false;
            if (fwRule.listSrcAddr.Count == 1)
            {
                boolSrcAddr = CheckAddressName(natTwice.SrcRealAddr, fwRule.listSrcAddr);
            }
            bool boolDstAddr = false;
            // A NAT without a real destination always fails this test, which keeps the 2_x cases
            // apart from the 1_x cases.
            if (fwRule.listDstAddr.Count == 1 && !string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                if (fwRule.listDstAddr[0] == "all" || natTwice.DstRealAddr == "any")
                {
                    boolDstAddr = true;
                }
                else if (fwRule.listDstAddr.Contains(natTwice.DstRealAddr))
                {
                    boolDstAddr = true;
                }
                else if (CheckAddressName(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    boolDstAddr = true;
                }
                else if (NatAddrContainsPolicyAddr(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    boolDstAddr = true;
                }
                else if (CheckAddressContent(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    boolDstAddr = true;
                }
            }
            bool boolService = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (boolSrcIntf && boolSrcAddr && boolDstAddr && boolService)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Content-depth variant with the same destination cascade. The single policy source must
        /// lie wholly inside the NAT's real source according to NatAddrContainsPolicyAddr.
        /// </summary>
        private bool TwiceNat_Policy_2_3()
        {
            bool boolSrcIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool boolSrcAddr = false;
            if (fwRule.listSrcAddr.Count == 1)
            {
                boolSrcAddr = NatAddrContainsPolicyAddr(natTwice.SrcRealAddr, fwRule.listSrcAddr);
            }
            bool boolDstAddr = false;
            if (fwRule.listDstAddr.Count == 1 && !string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                if (fwRule.listDstAddr[0] == "all" || natTwice.DstRealAddr == "any")
                {
                    boolDstAddr = true;
                }
                else if (fwRule.listDstAddr.Contains(natTwice.DstRealAddr))
                {
                    boolDstAddr = true;
                }
                else if (CheckAddressName(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    boolDstAddr = true;
                }
                else if (NatAddrContainsPolicyAddr(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    boolDstAddr = true;
                }
                else if (CheckAddressContent(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    boolDstAddr = true;
                }
            }
            bool boolService = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (boolSrcIntf && boolSrcAddr && boolDstAddr && boolService)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loosest of the outbound cases with a destination. The source test is that of 1_4,
        /// including its rejection of "all" under RestrictedAddressMatch, and the destination
        /// cascade is that of 2_1.
        /// </summary>
        private bool TwiceNat_Policy_2_4()
        {
            bool boolRestrictMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            //if match restriction is TRUE and policy src is any, don't match
            if (boolRestrictMatch && fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }

            bool boolSrcIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.RealIF, natBase);
            bool boolSrcAddr = false;
            if (fwRule.listSrcAddr.Count == 1)
            {
                // With the restriction off, a lone "all" source needs no content check.
                if (fwRule.listSrcAddr.Contains("all"))
                {
                    boolSrcAddr = true;
                }
                else
                {
                    boolSrcAddr = CheckAddressContent(natTwice.SrcRealAddr, fwRule.listSrcAddr);
                }
            }
            bool boolDstAddr = false;
            if (fwRule.listDstAddr.Count == 1 && !string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                if (fwRule.listDstAddr[0] == "all" || natTwice.DstRealAddr == "any")
                {
                    boolDstAddr = true;
                }
                else if (fwRule.listDstAddr.Contains(natTwice.DstRealAddr))
                {
                    boolDstAddr = true;
                }
                else if (CheckAddressName(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    boolDstAddr = true;
                }
                else if (NatAddrContainsPolicyAddr(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    boolDstAddr = true;
                }
                else if (CheckAddressContent(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    boolDstAddr = true;
                }
            }
            bool boolService = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (boolSrcIntf && boolSrcAddr && boolDstAddr && boolService)
            {
                return true;
            }
            return false;
        }

        //Twice nat
        //SrcInt:outside SrcReal:SrcAddr DstReal:any SrcMapped:interface DstMapped:any
        //SrcInt:inside  SrcReal:SrcAddr DstReal:any Mapped
        private bool TwiceNat_Policy_1_5()
        {
            //Twice NAT
            bool boolRestrictMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            //if match restriction is TRUE and policy dst is any, don't match
            if (boolRestrictMatch && fwRule.listDstAddr.Contains("all"))
            {
                // Under the restriction a policy destination of "all" is never treated as the
                // NAT's host.
                return false;
            }

            // This reverse case applies only to NATs without a real destination whose source is
            // mapped to something other than the "interface" type.
            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                return false;
            }
            if (natTwice.SrcMappedType == "interface")
            {
                return false;
            }
            // Here the policy's source interface is checked against MappedIF. The policy's
            // destination, not its source, is compared with the NAT's real source address, which
            // matches traffic arriving from the mapped side toward the real host.
            bool boolSrcIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.MappedIF, natBase);
            bool boolSrcAddr = false;
            // Despite its name, this flag holds the result of the policy-destination test. No
            // service overlap is checked in the 1_5 to 1_8 cases, so any service on the policy
            // qualifies.
            if (fwRule.listDstAddr.Count == 1)
            {
                // Exact name match: the single destination must be the NAT's real source object
                // itself.
                boolSrcAddr = fwRule.listDstAddr.Contains(natTwice.SrcRealAddr);
            }
            if (boolSrcIntf && boolSrcAddr)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reverse case like 1_5, but the single policy destination is compared with the NAT's real
        /// source by CheckAddressName.
        /// </summary>
        private bool TwiceNat_Policy_1_6()
        {
            //Twice NAT
            bool boolRestrictMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            //if match restriction is TRUE and policy dst is any, don't match
            if (boolRestrictMatch && fwRule.listDstAddr.Contains("all"))
            {
                return false;
            }

            // Same early exits as 1_5: a real destination on the NAT, or an "interface" mapped
            // type, rules this case out before any address work.
            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                return false;
            }
            if (natTwice.SrcMappedType == "interface")
            {
                return false;
            }

            bool boolSrcIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.MappedIF, natBase);
            bool boolSrcAddr = false;
            if (fwRule.listDstAddr.Count == 1)
            {
                boolSrcAddr = CheckAddressName(natTwice.SrcRealAddr, fwRule.listDstAddr);
            }
            if (boolSrcIntf && boolSrcAddr)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Content-depth reverse case. The single policy destination must lie inside the NAT's real
        /// source according to NatAddrContainsPolicyAddr, so a destination of "all" fails even with
        /// the restriction off.
        /// </summary>
        private bool TwiceNat_Policy_1_7()
        {
            //Twice NAT
            bool boolRestrictMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            //if match restriction is TRUE and policy dst is any, don't match
            if (boolRestrictMatch && fwRule.listDstAddr.Contains("all"))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                return false;
            }
            if (natTwice.SrcMappedType == "interface")
            {
                return false;
            }
            bool boolSrcIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.MappedIF, natBase);
            bool boolSrcAddr = false;
            if (fwRule.listDstAddr.Count == 1)
            {
                boolSrcAddr = NatAddrContainsPolicyAddr(natTwice.SrcRealAddr, fwRule.listDstAddr);
            }
            if (boolSrcIntf && boolSrcAddr)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loosest reverse case without a real destination. The single policy destination is judged
        /// by CheckAddressContent, or passes if it is "all".
        /// </summary>
        private bool TwiceNat_Policy_1_8()
        {
            //Twice NAT
            bool boolRestrictMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            //if match restriction is TRUE and policy dst is any, don't match
            if (boolRestrictMatch && fwRule.listDstAddr.Contains("all"))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                return false;
            }
            if (natTwice.SrcMappedType == "interface")
            {
                return false;
            }
            bool boolSrcIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.MappedIF, natBase);
            bool boolSrcAddr = false;
            if (fwRule.listDstAddr.Count == 1)
            {
                // "all" can only get here when RestrictedAddressMatch is off, because the guard
                // above already rejected it otherwise.
                if (fwRule.listDstAddr.Contains("all"))
                {
                    boolSrcAddr = true;
                }
                else
                {
                    boolSrcAddr = CheckAddressContent(natTwice.SrcRealAddr, fwRule.listDstAddr);
                }
            }
            if (boolSrcIntf && boolSrcAddr)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reverse case for a NAT with a real destination. The policy's single source is matched
        /// against the NAT's real destination using the destination cascade of 2_1. The policy's
        /// single destination must be exactly the NAT's real source name. The interface is checked
        /// against MappedIF and service overlap is required.
        /// </summary>
        private bool TwiceNat_Policy_2_5()
        {
            //Twice nat
            bool boolRestrictMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            //if match restriction is TRUE and policy src is any, don't match
            if (boolRestrictMatch && fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }

            bool boolSrcIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.MappedIF, natBase);
            bool boolSrcAddr = false;
            // A NAT without a real destination fails here, as does any policy with more than one
            // source.
            if (fwRule.listSrcAddr.Count == 1 && !string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                if (fwRule.listSrcAddr[0] == "all" || natTwice.DstRealAddr == "any")
                {
                    boolSrcAddr = true;
                }
                else if (fwRule.listSrcAddr.Contains(natTwice.DstRealAddr))
                {
                    boolSrcAddr = true;
                }
                else if (CheckAddressName(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    boolSrcAddr = true;
                }
                else if (NatAddrContainsPolicyAddr(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    boolSrcAddr = true;
                }
                else if (CheckAddressContent(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    boolSrcAddr = true;
                }
            }
            bool boolDstAddr = false;
            if (fwRule.listDstAddr.Count == 1)
            {
                // The strict part of this case: only an exact name match of the NAT's real source
                // counts for the destination.
                boolDstAddr = fwRule.listDstAddr.Contains(natTwice.SrcRealAddr);
            }
            bool boolService = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (boolSrcIntf && boolSrcAddr && boolDstAddr && boolService)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Like 2_5, but the policy destination is compared with the NAT's real source by
        /// CheckAddressName.
        /// </summary>
        private bool TwiceNat_Policy_2_6()
        {
            //Twice nat
            bool boolRestrictMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            //if match restriction is TRUE and policy src is any, don't match
            if (boolRestrictMatch && fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }

            bool boolSrcIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.MappedIF, natBase);
            bool boolSrcAddr = false;
            if (fwRule.listSrcAddr.Count == 1 && !string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                if (fwRule.listSrcAddr[0] == "all" || natTwice.DstRealAddr == "any")
                {
                    boolSrcAddr = true;
                }
                else if (fwRule.listSrcAddr.Contains(natTwice.DstRealAddr))
                {
                    boolSrcAddr = true;
                }
                else if (CheckAddressName(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    boolSrcAddr = true;
                }
                else if (NatAddrContainsPolicyAddr(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    boolSrcAddr = true;
                }
                else if (CheckAddressContent(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    boolSrcAddr = true;
                }
            }
            bool boolDstAddr = false;
            if (fwRule.listDstAddr.Count == 1)
            {
                // CheckAddressName gets the one-element destination list, mirroring the Name-depth
                // source test of 1_2 but on the destination side.
                boolDstAddr = CheckAddressName(natTwice.SrcRealAddr, fwRule.listDstAddr);
            }
            bool boolService = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (boolSrcIntf && boolSrcAddr && boolDstAddr && boolService)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Content-depth reverse case. The policy's single destination must lie inside the NAT's
        /// real source according to NatAddrContainsPolicyAddr, while the source side uses the same
        /// cascade as 2_5.
        /// </summary>
        private bool TwiceNat_Policy_2_7()
        {
            //Twice nat
            bool boolRestrictMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            //if match restriction is TRUE and policy src is any, don't match
            if (boolRestrictMatch && fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }

            bool boolSrcIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.MappedIF, natBase);
            bool boolSrcAddr = false;
            if (fwRule.listSrcAddr.Count == 1 && !string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                if (fwRule.listSrcAddr[0] == "all" || natTwice.DstRealAddr == "any")
                {
                    boolSrcAddr = true;
                }
                else if (fwRule.listSrcAddr.Contains(natTwice.DstRealAddr))
                {
                    boolSrcAddr = true;
                }
                else if (CheckAddressName(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    boolSrcAddr = true;
                }
                else if (NatAddrContainsPolicyAddr(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    boolSrcAddr = true;
                }
                else if (CheckAddressContent(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    boolSrcAddr = true;
                }
            }
            bool boolDstAddr = false;
            if (fwRule.listDstAddr.Count == 1)
            {
                boolDstAddr = NatAddrContainsPolicyAddr(natTwice.SrcRealAddr, fwRule.listDstAddr);
            }
            bool boolService = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (boolSrcIntf && boolSrcAddr && boolDstAddr && boolService)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loosest reverse case with a real destination. The destination is judged by
        /// CheckAddressContent, or passes if it is "all". Under RestrictedAddressMatch it is the
        /// only case that rejects "all" on either side.
        /// </summary>
        private bool TwiceNat_Policy_2_8()
        {
            //Twice nat
            bool boolRestrictMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
            //if match restriction is TRUE and policy src or dst is any, don't match
            if (boolRestrictMatch)
            {
                if (fwRule.listSrcAddr.Contains("all") || fwRule.listDstAddr.Contains("all"))
                {
                    return false;
                }
            }

            // The interface is checked against MappedIF, as in every reverse case.
            bool boolSrcIntf = natTwice.CheckSrcIntfMatch(fwRule, natTwice.MappedIF, natBase);
            bool boolSrcAddr = false;
            if (fwRule.listSrcAddr.Count == 1 && !string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                if (fwRule.listSrcAddr[0] == "all" || natTwice.DstRealAddr == "any")
                {
                    boolSrcAddr = true;
                }
                else if (fwRule.listSrcAddr.Contains(natTwice.DstRealAddr))
                {
                    boolSrcAddr = true;
                }
                else if (CheckAddressName(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    boolSrcAddr = true;
                }
                else if (NatAddrContainsPolicyAddr(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    boolSrcAddr = true;
                }
                else if (CheckAddressContent(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    boolSrcAddr = true;
                }
            }
            bool boolDstAddr = false;
            if (fwRule.listDstAddr.Count == 1)
            {
                // Reached for "all" only when the restriction flag is off.
                if (fwRule.listDstAddr.Contains("all"))
                {
                    boolDstAddr = true;
                }
                else
                {
                    boolDstAddr = CheckAddressContent(natTwice.SrcRealAddr, fwRule.listDstAddr);
                }
            }
            bool boolService = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (boolSrcIntf && boolSrcAddr && boolDstAddr && boolService)
            {
                return true;
            }
            return false;
        }

        //SrcReal: 1.1.1.1-2.2.2.2
        //PolAddr: any
        public bool NatAddrContainsPolicyAddr(string NatAddr, List<string> PolicyAddr)
        {
            // A policy list containing "all" is rejected before any range work, so "all" never
            // counts as contained, even in a NAT that spans everything.
            if(PolicyAddr.Contains("all"))
            {
                return false;
            }
            // Both sides are expanded to range strings through the shared address collection. The
            // ranges of every policy entry are pooled into one list, so a multi-entry policy is
            // tested as a whole.
            List<string> listNatAddr = natBase._FWAddressCollections.GetRangeFormatAddress(NatAddr);
            List<string> listTemp = new List<string>();
            foreach (string strPAddr in PolicyAddr)
            {
                List<string> tempRange = natBase._FWAddressCollections.GetRangeFormatAddress(strPAddr);
                listTemp.AddRange(tempRange);
            }
            // If either side yields no ranges, for example when GetRangeFormatAddress returns
            // nothing for a name, the answer is false.
            if (listNatAddr.Count > 0 && listTemp.Count > 0)
            {
                List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNatAddr, listTemp, true);
                return TuningUtil.ListEqual(listOverlap, listTemp);
            }
            return false;
        }


        /// <summary>
        /// Returns true as soon as one case matches. Name depth tries the exact and name-based
        /// cases in both directions. Content depth adds the containment and content cases after
        /// them, and any other non-Off depth falls through to false. The order matches
        /// ApplyTwiceNatByRuleSet, so the first case reported here is also the first one tried
        /// there.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                // Depth Off turns folding off for this NAT type, and a source real address of "any"
                // is never folded. Both cases return false before any policy check runs.
                if (natMergeDepth == NATMergeDepth.Off)
                {
                    return false;
                }
                if (natTwice.SrcRealAddr.Equals("any"))
                {
                    return false;
                }

                bool boolPolicyResult = false;
                // The first eight checks are shared by both depths. They alternate outbound
                // (RealIF) and reverse (MappedIF) cases: no-destination cases first, then cases
                // where the NAT has a real destination.
                if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
                {
                    //intf any       SrcReal:SrcAddr_name DstReal:any Mapped
                    //intf Allow     SrcReal:SrcAddr_name DstReal:any Mapped
                    //SrcIntf:   outside
                    //IngressIntf:inside->outside
                    boolPolicyResult = TwiceNat_Policy_1_1();
                    if (boolPolicyResult)
                    {
                        return true;
                    }
                    //SrcIntf:everything
                    //IngressIntf:inside->outside
                    boolPolicyResult = TwiceNat_Policy_1_2();
                    if (boolPolicyResult)
                    {
                        return true;
                    }
                    //SrcIntf:everything
                    //IngressIntf:inside->outside
                    //Twice NAT
                    //SrcInt:outside SrcReal:SrcAddr DstReal:any SrcMapped:interface DstMapped:any
                    boolPolicyResult = TwiceNat_Policy_1_5();
                    if (boolPolicyResult)
                    {
                        return true;
                    }
                    //SrcInt:inside  SrcReal:SrcAddr DstReal:any Mapped
                    boolPolicyResult = TwiceNat_Policy_1_6();
                    if (boolPolicyResult)
                    {
                        return true;
                    }
                    //wan1->wan2
                    //src Addr1->Addr2
                    //PktDestAddr1
                    boolPolicyResult = TwiceNat_Policy_2_1();
                    if (boolPolicyResult)
                    {
                        return true;
                    }
                    //Twice
                    boolPolicyResult = TwiceNat_Policy_2_2();
                    if (boolPolicyResult)
                    {
                        return true;
                    }
                    //Twice nat
                    boolPolicyResult = TwiceNat_Policy_2_5();
                    if (boolPolicyResult)
                    {
                        return true;
                    }
                    boolPolicyResult = TwiceNat_Policy_2_6();
                    if (boolPolicyResult)
                    {
                        return true;
                    }
                    // Content depth only: the looser containment and content-based cases run after
                    // every stricter case has failed, so a policy that matches by name is never
                    // judged by content.
                    if (natMergeDepth == NATMergeDepth.Content)
                    {
                        boolPolicyResult = TwiceNat_Policy_1_3();
                        if (boolPolicyResult)
                        {
                            return true;
                        }
                        boolPolicyResult = TwiceNat_Policy_1_4();
                        if (boolPolicyResult)
                        {
                            return true;
                        }
                        boolPolicyResult = TwiceNat_Policy_1_7();
                        if (boolPolicyResult)
                        {
                            return true;
                        }
                        boolPolicyResult = TwiceNat_Policy_1_8();
                        if (boolPolicyResult)
                        {
                            return true;
                        }
                        boolPolicyResult = TwiceNat_Policy_2_3();
                        if (boolPolicyResult)
                        {
                            return true;
                        }
                        boolPolicyResult = TwiceNat_Policy_2_4();
                        if (boolPolicyResult)
                        {
                            return true;
                        }
                        boolPolicyResult = TwiceNat_Policy_2_7();
                        if (boolPolicyResult)
                        {
                            return true;
                        }
                        boolPolicyResult = TwiceNat_Policy_2_8();
                        if (boolPolicyResult)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                // The error is logged with its message only, then rethrown so the caller still
                // sees the failure.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Returns the address name that inbound cases put into the policy destination. When the
        /// mapped and real ranges start at the same IP, it returns the NAT's own mapped address.
        /// Otherwise it returns the name of a VIP from the mapped range to the real range; it
        /// builds that VIP, stores it in natTwice.CentralVIPItem and inserts it into natBase.
        /// </summary>
        public string GenerateVIPMapped2Real()
        {
            try
            {
                // Only the first range of each side is used below, so a name that expands to
                // several ranges is represented by its first one.
                List<string> realRange = natBase._FWAddressCollections.GetRangeFormatAddress(natTwice.SrcRealAddr);
                List<string> mappedRange = natTwice.GetMappedAddrRange(natTwice.SrcMappedAddr, natTwice.SrcMappedType, natBase);
                // The split arrays are crossed: strRealSplit holds the mapped range and
                // strMappedSplit the real one. So realStart is the mapped start, ExtIPStart and
                // ExtIPEnd below come from the mapped range, and MappedIPStart comes from the real
                // range.
                string[] strRealSplit = mappedRange[0].Split('-');
                string[] strMappedSplit = realRange[0].Split('-');
                uint realStart = 0;
                // A start that is not an IP address (for example an interface-type mapping) leaves
                // the value at 0, so the identity test and the VIP use 0 for that side instead of
                // throwing.
                if (TuningUtil.IsIPAddress(strRealSplit[0]))
                {
                    realStart = TuningUtil.IP2Int(strRealSplit[0]);
                }
                uint mappedStart = 0;
                if (TuningUtil.IsIPAddress(strMappedSplit[0]))
                {
                    mappedStart = TuningUtil.IP2Int(strMappedSplit[0]);
                }
                if (mappedStart == realStart)
                {
                    return natTwice.SrcMappedAddr;
                }

                natTwice.CentralVIPItem = new VIP();
                // The name is "vip-" plus the mapped address name, with "_" and the mapped
                // destination service appended when present. Mapped address "web" with service
                // "web8080" gives "vip-web_web8080".
                natTwice.CentralVIPItem.Name = "vip-" + natTwice.SrcMappedAddr;
                if (!string.IsNullOrEmpty(natTwice.DstMappedServ))
                {
                    natTwice.CentralVIPItem.Name += "_" + natTwice.DstMappedServ;
                }
                // When VIPC.CheckPKConstrain returns false for the name, that name is returned
                // straight away. The new VIP is neither filled nor inserted, and CentralVIPItem
                // keeps an object that carries only its name.
                if (!natBase._FWAddressCollections.VIPC.CheckPKConstrain(natTwice.CentralVIPItem.Name))
                {
                    return natTwice.CentralVIPItem.Name;
                }

                // ExtIPEnd uses the second part of the split, so the mapped range string is
                // expected in "start-end" form.
                natTwice.CentralVIPItem.ExtIPStart = strRealSplit[0];
                natTwice.CentralVIPItem.ExtIPEnd = strRealSplit[1];
                natTwice.CentralVIPItem.MappedIPStart = strMappedSplit[0];
                Dictionary<string, ASANatIF> dictIntf = natBase.ASANatIF;
                // The external interface is set only when MappedIF has an entry in
                // natBase.ASANatIF; otherwise ExtInterface keeps whatever the new VIP starts with.
                if (dictIntf != null && dictIntf.ContainsKey(natTwice.MappedIF))
                {
                    natTwice.CentralVIPItem.ExtInterface = dictIntf[natTwice.MappedIF].MappedName;
                }
                // Port forwarding is configured only when both services are present and the first
                // range of each has the same protocol type; otherwise the VIP maps addresses only.
                if (!string.IsNullOrEmpty(natTwice.DstRealServ) && !string.IsNullOrEmpty(natTwice.DstMappedServ))
                {
                    //tcp/169->tcp/tacacs
                    List<ServiceValueRange> realServiceRange = natBase._FWServiceCollections.GetRangeFormatService(natTwice.DstRealServ);
                    List<ServiceValueRange> mappedServiceRange = natBase._FWServiceCollections.GetRangeFormatService(natTwice.DstMappedServ);
                    if (realServiceRange[0].strType == mappedServiceRange[0].strType)
                    {
                        string[] dPortSplit = mappedServiceRange[0].strDstPortRange.Split('-');
                        string[] orgSplit = realServiceRange[0].strDstPortRange.Split('-');
                        // If both destination port ranges span the full port space (0-65535 or
                        // 1-65535), the source port ranges are used instead. If only one side is
                        // full, the destination ranges stay. Real destination 1-65535 and mapped
                        // destination 0-65535 therefore switch both sides to their source ranges.
                        if (mappedServiceRange[0].strDstPortRange == "0-65535" || mappedServiceRange[0].strDstPortRange == "1-65535")
                        {
                            if (realServiceRange[0].strDstPortRange == "0-65535" || realServiceRange[0].strDstPortRange == "1-65535")
                            {
                                dPortSplit = mappedServiceRange[0].strSrcPortRange.Split('-');
                                orgSplit = realServiceRange[0].strSrcPortRange.Split('-');
                            }
                        }
                        // The protocol is taken from the real service; the equality test above
                        // makes it the same as the mapped one.
                        natTwice.CentralVIPItem.Protocol = realServiceRange[0].strType;
                        // External ports come from the mapped service and mapped ports from the
                        // real one. Mapped "8080-8080" and real "80-80" give ExtPort 8080-8080 and
                        // MappedPort 80-80. Each range string must contain a '-' for index 1 to
                        // exist.
                        natTwice.CentralVIPItem.ExtPortStart = dPortSplit[0];
                        natTwice.CentralVIPItem.ExtPortEnd = dPortSplit[1];
                        natTwice.CentralVIPItem.MappedPortStart = orgSplit[0];
                        natTwice.CentralVIPItem.MappedPortEnd = orgSplit[1];
                        natTwice.CentralVIPItem.PortForward = "enable";
                    }
                }
                // NatSrcVIP is enabled on every VIP built here, with or without port forwarding,
                // and the VIP is inserted under its name.
                natTwice.CentralVIPItem.NatSrcVIP = "enable";
                natBase.InsertNatVIP(natTwice.CentralVIPItem.Name, natTwice.CentralVIPItem);
                return natTwice.CentralVIPItem.Name;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Applies case 1_1. It re-runs the predicate, then works on a clone so fwRule itself is
        /// not changed. It merges interfaces in real-to-mapped order, marks the clone with
        /// UpdateNATType(true, false, SNATType.Interface), merges the NAT's real destination
        /// service and inserts the clone under the policy's original name.
        /// </summary>
        public bool ApplySourceExactly_1_1(string package)
        {
            bool boolTwiceResult = TwiceNat_Policy_1_1();
            if (!boolTwiceResult)
            {
                return false;
            }
            PolicyOrg applyPolicy = fwRule.Clone();

            //interface  --!<outside
            //                               outside
            //SrcInt:outside                 ->any
            //SrcReal:SrcAddr_name
            //DstReal:any
            MergeInterface(applyPolicy, natTwice.RealIF, natTwice.MappedIF, true);
            // Both branches give the clone the same NAT type. For a non-interface mapping, the VIP
            // (or mapped address) name is also recorded in listImpliedObject, which is created on
            // first use.
            if (natTwice.SrcMappedType == "interface")
            {
                //outside
                //SrcInterface(Any)            ->any
                //Addr_name or anr
                applyPolicy.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                //--!<outside
                //create VIP for 2.2.2.2 mapping to 1.1.1.1/32
                //outside
                //SrcInterface(Any)          ->any
                //Addr_name
                string strVIPOut = GenerateVIPMapped2Real();
                applyPolicy.UpdateNATType(true, false, SNATType.Interface);
                //Where to add impliedObject for application, PolicyOrg or PolicyAndAddress
                if (applyPolicy.listImpliedObject == null)
                {
                    applyPolicy.listImpliedObject = new List<string>();
                }
                // The name is appended and not deduplicated, so a clone that already lists it
                // would hold it twice.
                applyPolicy.listImpliedObject.Add(strVIPOut);
            }
            MergeService(applyPolicy, natTwice.DstRealServ);
            // The generated comment has the form "<policy comment> applied by <NAT comment>", the
            // form every Apply method here uses.
            applyPolicy.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            // The clone is keyed by the policy's original name, tying the generated policy back to
            // the rule it came from.
            InsertNatPolicy(package, fwRule.strOrigName, applyPolicy);

            return true;
        }

        /// <summary>
        /// Applies case 1_2 with the same steps as 1_1. Only the predicate differs, so the policy's
        /// source addresses are kept as they are.
        /// </summary>
        public bool ApplySourceExactly_1_2(string package)
        {
            bool boolTwiceResult = TwiceNat_Policy_1_2();
            if (!boolTwiceResult)
            {
                return false;
            }
            PolicyOrg applyPolicy = fwRule.Clone();

            //interface   --!<outside
            //                                outside
            //SrcInt:ANY(insideIntfs)->outside        ->any
            //SrcReal:SrcAddr_name
            //DstReal:any
            MergeInterface(applyPolicy, natTwice.RealIF, natTwice.MappedIF, true);
            // Interface mapping needs no VIP; only the NAT type is set.
            if (natTwice.SrcMappedType == "interface")
            {
                //outside
                //SrcInterface(Any)               ->any
                //Addr_name or anr
                applyPolicy.UpdateNATType(true, false, SNATType.Interface);

            }
            else
            {
                //--!<outside
                //create VIP for 2.2.2.2
                //outside
                //SrcInterface(Any)    ->any
                //Addr_name
                string strVIPOut = GenerateVIPMapped2Real();
                applyPolicy.UpdateNATType(true, false, SNATType.Interface);
                if (applyPolicy.listImpliedObject == null)
                {
                    applyPolicy.listImpliedObject = new List<string>();
                }
                applyPolicy.listImpliedObject.Add(strVIPOut);
            }
            MergeService(applyPolicy, natTwice.DstRealServ);
            applyPolicy.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, applyPolicy);

            return true;
        }

        /// <summary>
        /// Applies case 1_3 with the same steps as 1_1. The policy's sources stay as written, since
        /// the predicate already showed they lie inside the NAT's real source.
        /// </summary>
        public bool ApplySourceContent_1_3(string package)
        {
            bool boolTwiceResult = TwiceNat_Policy_1_3();
            if (!boolTwiceResult)
            {
                return false;
            }
            PolicyOrg applyPolicy = fwRule.Clone();

            //interface  --!<outside
            //                                  outside
            //SrcInt:outside                    ->any
            //SrcReal:any                       ->Addr_name
            //DstReal:any
            MergeInterface(applyPolicy, natTwice.RealIF, natTwice.MappedIF, true);
            if (natTwice.SrcMappedType == "interface")
            {
                applyPolicy.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                // For a non-interface mapping, the VIP (or the mapped address, when real and
                // mapped start alike) is built before the NAT type is set.
                string strVIPOut = GenerateVIPMapped2Real();
                applyPolicy.UpdateNATType(true, false, SNATType.Interface);
                if (applyPolicy.listImpliedObject == null)
                {
                    applyPolicy.listImpliedObject = new List<string>();
                }
                applyPolicy.listImpliedObject.Add(strVIPOut);                
            }
            MergeService(applyPolicy, natTwice.DstRealServ);
            applyPolicy.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;

            InsertNatPolicy(package, fwRule.strOrigName, applyPolicy);

            return true;
        }

        /// <summary>
        /// Applies case 1_4. Besides the steps of 1_1, it rewrites the clone's sources, because a
        /// policy matched only by content or by "all" may reach beyond the NAT's real source.
        /// </summary>
        public bool ApplySourceContent_1_4(string package)
        {
            bool boolTwiceResult = TwiceNat_Policy_1_4();
            if (!boolTwiceResult)
            {
                return false;
            }
            PolicyOrg applyPolicy = fwRule.Clone();

            //interface  --!<outside
            //                               outside
            //SrcInt:ANY                     ->any
            //SrcReal:55.55.55.1-55,55.55.100
            //DstReal:any
            MergeInterface(applyPolicy, natTwice.RealIF, natTwice.MappedIF, true);
            // A specific source list is recomputed by CalculateAddress against the NAT's real
            // source. A source of "all" is replaced by the NAT's real source alone, so the clone
            // covers just the translated addresses.
            if (!applyPolicy.listSrcAddr.Contains("all"))
            {
                applyPolicy.listSrcAddr = CalculateAddress(natTwice.SrcRealAddr, applyPolicy.listSrcAddr);
            }
            else
            {
                applyPolicy.listSrcAddr.Clear();
                applyPolicy.listSrcAddr.Add(natTwice.SrcRealAddr);
            }
            if (natTwice.SrcMappedType == "interface")
            {
                applyPolicy.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                //--!<outside
                string strVIPOut = GenerateVIPMapped2Real();
                applyPolicy.UpdateNATType(true, false, SNATType.Interface);
                if (applyPolicy.listImpliedObject == null)
                {
                    applyPolicy.listImpliedObject = new List<string>();
                }
                applyPolicy.listImpliedObject.Add(strVIPOut);
            }
            MergeService(applyPolicy, natTwice.DstRealServ);
            applyPolicy.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, applyPolicy);

            return true;
        }

        //Twice nat
        //SrcInt:outside SrcReal:SrcAddr DstReal:any SrcMapped:interface DstMapped:any
        //PktSrcAddr1->SrcAddr1
        //decide direction
        public bool ApplySourceContent_1_5(string package)
        {
            // Inbound case that works on fwRule itself: the original policy is rewritten and
            // nothing is inserted. Since the rewrite happens only when this case returns true, no
            // later predicate in the same run sees the changed rule.
            bool boolTwiceResult = TwiceNat_Policy_1_5();
            if (!boolTwiceResult)
            {
                return false;
            }
            //Original Policy FW   --!->IP1                                      --!->IP1
            //[wan1->wan2]         [wan2->IP1/[targetfw]->[wan1]->wan2]          [wan2->VIP1]
            //PktSrcAddr1->SrcAddr-PktSrcAddr1->VIP1_mapped2real->vfwSrcAddr2 -> VIP SrcAddr2
            //                                 snatAddrobj---!>vip1*  wan1
            //                                 listUtilPolicy.IngressBlock.AddPolicy(thisPolicy); vip1 added into ingress block for configuration
            //SrcInt:outside->inside  SrcReal:SrcAddr DstReal:any SrcMapped:1.1.1.1 Mapped:any
            //SrcIntf:inside SrcAddr1->outside VIP1*
            //restriction is false	
            //mapped to real
            MergeInterface(fwRule, natTwice.MappedIF, natTwice.RealIF, true);
            // Interfaces were merged in mapped-to-real order, matching the MappedIF check in the
            // predicate. The destination list is then replaced by the single name from
            // GenerateVIPMapped2Real.
            string strVIPInRe = GenerateVIPMapped2Real();
            fwRule.listDstAddr.Clear();
            fwRule.listDstAddr.Add(strVIPInRe);
            // Inbound cases mark the rule with UpdateNATType(false, true, SNATType.Non), the
            // opposite flag pair to the outbound cases.
            fwRule.UpdateNATType(false, true, SNATType.Non);

            fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;

            return true;
        }

        //Twice nat
        //SrcInt:inside  SrcReal:SrcAddr DstReal:any Mapped
        public bool ApplySourceContent_1_6(string package)
        {
            // Applies case 1_6 like 1_5, but on a clone that is inserted, leaving fwRule
            // untouched.
            bool boolTwiceResult = TwiceNat_Policy_1_6();
            if (!boolTwiceResult)
            {
                return false;
            }
            PolicyOrg applyPolicy = fwRule.Clone();

            //outside->inside
            //1.1.1.1/32-->2.2.2.2-3.3.3.3
            //PktSrcAddr1->SrcAddr1
            //decide direction
            MergeInterface(applyPolicy, natTwice.MappedIF, natTwice.RealIF, true);
            // The VIP is built or fetched before the destinations are replaced, so the clone
            // always ends with exactly one destination name.
            string strVIPInRe = GenerateVIPMapped2Real();
            applyPolicy.listDstAddr.Clear();
            applyPolicy.listDstAddr.Add(strVIPInRe);
            applyPolicy.UpdateNATType(false, true, SNATType.Non);
            applyPolicy.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, applyPolicy);

            return true;
        }

        public string[] CalculateMappedAddress(string[] startEndAddr)
        {
            // Shifts a start/end address pair by the offset between the NAT's real and mapped
            // range starts. If real start (as IP2Int) is 100 and mapped start is 110, the offset
            // is 10 and is added, so input 105..107 becomes 115..117. A real start above the
            // mapped start subtracts the offset instead.
            List<string> realRange = natBase._FWAddressCollections.GetRangeFormatAddress(natTwice.SrcRealAddr);
            List<string> mappedRange = natBase._FWAddressCollections.GetRangeFormatAddress(natTwice.SrcMappedAddr);

            // Any other shape, such as a name that expands to several ranges or a range without
            // exactly one '-', returns the input pair unchanged.
            if (realRange.Count == 1 && mappedRange.Count == 1)
            {
                string strReal = realRange[0];
                string strMapped = mappedRange[0];
                //1.1.1.1-1.1.1.1
                string[] strRealSplit = strReal.Split('-');
                string[] strMappedSplit = strMapped.Split('-');
                if (strRealSplit.Length == 2 && strMappedSplit.Length == 2)
                {
                    UInt32 realStart = TuningUtil.IP2Int(strRealSplit[0]);
                    UInt32 realEnd = TuningUtil.IP2Int(strRealSplit[1]);
                    UInt32 mappedStart = TuningUtil.IP2Int(strMappedSplit[0]);
                    UInt32 mappedEnd = TuningUtil.IP2Int(strMappedSplit[1]);
                    if (realStart < mappedStart)
                    {
                        UInt32 diff = mappedStart - realStart;
                        UInt32 newStart = TuningUtil.IP2Int(startEndAddr[0]) + diff;
                        UInt32 newEnd = TuningUtil.IP2Int(startEndAddr[1]) + diff;
                        // The shifted integers are turned back into dotted form and split again,
                        // so the result has the same two-element shape as the input.
                        string strRange = TuningUtil.Int2IP(newStart) + "-" + TuningUtil.Int2IP(newEnd);
                        return strRange.Split('-');
                    }
                    else
                    {
                        UInt32 diff = realStart - mappedStart;
                        UInt32 newStart = TuningUtil.IP2Int(startEndAddr[0]) - diff;
                        UInt32 newEnd = TuningUtil.IP2Int(startEndAddr[1]) - diff;
                        string strRange = TuningUtil.Int2IP(newStart) + "-" + TuningUtil.Int2IP(newEnd);
                        return strRange.Split('-');
                    }
                }
            }
            return startEndAddr;
        }

        //Twice nat
        //SrcInt:inside  SrcReal:SrcAddr DstReal:any Mapped
        public bool ApplySourceContent_1_7(string package)
        {
            //Twice NAT
            bool boolTwiceResult = TwiceNat_Policy_1_7();
            // Applies case 1_7 on fwRule itself, like 1_5, with nothing inserted.
            if (!boolTwiceResult)
            {
                return false;
            }
            MergeInterface(fwRule, natTwice.MappedIF, natTwice.RealIF, true);
            // The rule's destinations, which the predicate found inside the NAT's real source, are
            // replaced by the single VIP or mapped-address name.
            string strVIPInRe = GenerateVIPMapped2Real();
            fwRule.listDstAddr.Clear();
            fwRule.listDstAddr.Add(strVIPInRe);
            fwRule.UpdateNATType(false, true, SNATType.Non);
            fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;

            return true;
        }

        //Twice nat
        //SrcInt:inside  SrcReal:SrcAddr DstReal:any Mapped
        public bool ApplySourceContent_1_8(string package)
        {
            //Twice nat
            bool boolTwiceResult = TwiceNat_Policy_1_8();
            // Applies case 1_8 on a clone. The method returns true once the predicate matches,
            // even when the destination test below leads to no insertion, so
            // ApplyTwiceNatByRuleSet stops here in either event.
            if (!boolTwiceResult)
            {
                return false;
            }
            //Original Policy FW     --!->IP1             --!->IP1
            //[wan1->wan2]           [wan2->->wan1->wan2] [wan2->->VIP1]
            //PktSrcAddr1->SrcAddr -> PktSrcAddr1-> VIP1 ->SrcAddr2
            //                        snatAddrobj1---!>vip1*  wan1
            //                        listUtilPolicy.IngressBlock.AddPolicy(thisPolicy); vip1 added into ingress block for configuration
            //SrcInt:outside->inside  SrcReal:SrcAddr DstReal:any SrcMapped:interface **DstMapped:any**
            //SrcIntf:inside SrcAddr1->outside VIP1*
            //restriction is false
            PolicyOrg applyPolicy = fwRule.Clone();
            MergeInterface(applyPolicy, natTwice.MappedIF, natTwice.RealIF, true);
            //VIPmapped to real
            //outside->inside
            //1.1.1.1/32-->2.2.2.2-3.3.3.3
            //if inside address match the VIP 2.2.2.2-3.3.3.3--->replace with real
            //if outside address not match 2.2.2.2-3.3.3.3 -->delete this address; if the object is empty, delete policy
            string strVIPInRe = "";
            // A destination of "all" is replaced by the VIP name without further checks; this path
            // is reached only with RestrictedAddressMatch off.
            if (applyPolicy.listDstAddr.Contains("all"))
            {
                //regard dst address as all
                strVIPInRe = GenerateVIPMapped2Real();
                applyPolicy.listDstAddr.Clear();
                applyPolicy.listDstAddr.Add(strVIPInRe);
                applyPolicy.UpdateNATType(false, true, SNATType.Non);
                applyPolicy.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
                InsertNatPolicy(package, fwRule.strOrigName, applyPolicy);
            }
            else
            {
                // For a specific destination list, CalculateAddress is applied against the NAT's
                // real source. The clone is inserted only when the result still lists SrcRealAddr
                // itself; otherwise nothing is added.
                List<string> listDstNonCover = CalculateAddress(natTwice.SrcRealAddr, applyPolicy.listDstAddr);
                if (listDstNonCover.Contains(natTwice.SrcRealAddr))
                {
                    //address cover
                    //applyPolicy can replace SrcRealAddr with strVIPInRe
                    strVIPInRe = GenerateVIPMapped2Real();
                    applyPolicy.listDstAddr.Clear();
                    applyPolicy.listDstAddr.Add(strVIPInRe);

                    applyPolicy.UpdateNATType(false, true, SNATType.Non);
                    applyPolicy.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
                    InsertNatPolicy(package, fwRule.strOrigName, applyPolicy);
                }
            }
            return true;
        }

        public bool ApplySourceExact_2_1(string package)
        {
            // Applies case 2_1, an outbound case with a real destination. The steps follow 1_1,
            // but the clone's destinations are first narrowed against the NAT's real destination.
            bool boolTwiceResult = TwiceNat_Policy_2_1();
            if (!boolTwiceResult)
            {
                return false;
            }
            //Twice nat also dnat
            //UnTrust->Trust, 1.1.1.1/32 -> 2.2.2.2/32 -> 3.3.3.3/24:80
            PolicyOrg applyPolicy = fwRule.Clone();
            //UnTrust->Trust, ALL -> 2.2.2.2/32 -> 3.3.3.3/24:80
            MergeInterface(applyPolicy, natTwice.RealIF, natTwice.MappedIF, true);
            // CalculateAddress replaces the whole destination list, so the clone keeps only what
            // this computation returns.
            applyPolicy.listDstAddr = CalculateAddress(natTwice.DstRealAddr, applyPolicy.listDstAddr);
            if (natTwice.SrcMappedType == "interface")
            {
                //UnTrust->Trust, ALL -> 2.2.2.2/32 -> 3.3.3.3/24:80
                applyPolicy.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                //outside->inside
                //ALL->2.2.2.2
                string strVIPOut = GenerateVIPMapped2Real();
                //WAN(2.2.2.2)(ALL) -> 3.3.3.3/24:80
                applyPolicy.UpdateNATType(true, false, SNATType.Interface);
                if (applyPolicy.listImpliedObject == null)
                {
                    applyPolicy.listImpliedObject = new List<string>();
                }
                applyPolicy.listImpliedObject.Add(strVIPOut);
            }

            MergeService(applyPolicy, natTwice.DstRealServ);
            applyPolicy.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, applyPolicy);

            return true;
        }

        //SrcInt:outside SrcReal:SrcAddr_1 DstReal:DstAddr SrcMapped:interface DstMapped:any
        public bool ApplySourceExact_2_2(string package)
        {
            // Applies case 2_2. The clone's single source is replaced by an overlap name from
            // GetOverlapAddressName, and its destinations are narrowed as in 2_1 before the NAT
            // marking.
            bool boolTwiceResult = TwiceNat_Policy_2_2();
            if (!boolTwiceResult)
            {
                return false;
            }
            //Twice
            //outside->inside
            //(SrcReal) 1.1.1.1/32-->(2.2.2.2)ALL
            //(DstReal) 2.2.2.2-->3.3.3.3
            //(Mapped)  3.3.3.3-->4.4.4.4
            PolicyOrg applyPolicy = fwRule.Clone();

            //--!<outside
            //outside->inside
            //WAN1(ALL)(SrcReal)-->3.3.3.3/24:80(DstMapped)
            MergeInterface(applyPolicy, natTwice.RealIF, natTwice.MappedIF, true);
            //new source overlap address name
            applyPolicy.listSrcAddr = GetOverlapAddressName(natTwice.SrcRealAddr, applyPolicy.listSrcAddr[0]);
            // The destination narrowing uses the NAT's real destination, independent of the source
            // rewrite above.
            applyPolicy.listDstAddr = CalculateAddress(natTwice.DstRealAddr, applyPolicy.listDstAddr);
            if (natTwice.SrcMappedType == "interface")
            {
                //outside->inside
                //WAN1(ALL)(SrcReal/SrcMapped)-->3.3.3.3/24:80(DstMapped)
                applyPolicy.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                //--!<outside ?????? 
                //outside->inside
                //192.168.3.33->1.1.1.1
                //WAN1(ALL)(SrcReal/SrcMapped)-->3.3.3.3/24:80(DstMapped)
                string strVIPOut = GenerateVIPMapped2Real();
                applyPolicy.UpdateNATType(true, false, SNATType.Interface);
                if (applyPolicy.listImpliedObject == null)
                {
                    applyPolicy.listImpliedObject = new List<string>();
                }
                applyPolicy.listImpliedObject.Add(strVIPOut);
            }
            MergeService(applyPolicy, natTwice.DstRealServ);
            applyPolicy.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, applyPolicy);

            return true;
        }

        //SrcInt:outside SrcReal:SrcAddr_1 DstReal:DstAddr SrcMapped:interface DstMapped:any
        public bool ApplySourceContent_2_3(string package)
        {
            // Applies case 2_3. The sources stay as written, because the predicate showed they lie
            // inside the NAT's real source; only the destinations are narrowed.
            bool boolTwiceResult = TwiceNat_Policy_2_3();
            if (!boolTwiceResult)
            {
                return false;
            }
            //Twice
            //outside->inside
            //(SrcReal) 1.1.1.1-1.1.1.5-->(2.2.2.2)ALL
            //(DstReal) 2.2.2.2-->3.3.3.3
            //(Mapped)  3.3.3.3-->4.4.4.4
            PolicyOrg applyPolicy = fwRule.Clone();
            MergeInterface(applyPolicy, natTwice.RealIF, natTwice.MappedIF, true);
            applyPolicy.listDstAddr = CalculateAddress(natTwice.DstRealAddr, applyPolicy.listDstAddr);
            if (natTwice.SrcMappedType == "interface")
            {
                //outside->inside
                //1.1.1.1-1.1.1.3-||-1.1.1.5
                //WAN1(ALL)-->3.3.3.3/24:80(DstMapped)
                applyPolicy.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                //--!<outside ?????? 
                //outside->inside
                //WAN1(ALL)-->3.3.3.3/24:80(DstMapped)
                string strVIPOut = GenerateVIPMapped2Real();
                // The outbound NAT type is the same whether or not a VIP is made; only
                // listImpliedObject differs.
                applyPolicy.UpdateNATType(true, false, SNATType.Interface);
                if (applyPolicy.listImpliedObject == null)
                {
                    applyPolicy.listImpliedObject = new List<string>();
                }
                applyPolicy.listImpliedObject.Add(strVIPOut);
            }

            MergeService(applyPolicy, natTwice.DstRealServ);
            applyPolicy.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, applyPolicy);

            return true;
        }

        //Twice nat
        //SrcInt:outside SrcReal:SrcAddr_1 DstReal:DstAddr SrcMapped:Mapped_Addr Mapped:any
        public bool ApplySourceContent_2_4(string package)
        {
            // Applies case 2_4. Both the clone's sources and destinations are recomputed by
            // CalculateAddress, since the source may have matched only by content or by "all".
            bool boolTwiceResult = TwiceNat_Policy_2_4();
            if (!boolTwiceResult)
            {
                return false;
            }
            //Twice nat also dnat
            //UnTrust->Trust, 1.1.1.1/32 -> 2.2.2.2/32 -> 3.3.3.3/24:80
            //outside->inside
            //1.1.1.1-1.1.1.3-->2.2.2.2
            //WAN1(ALL)-->3.3.3.3/24:80 (mapped real)

            PolicyOrg applyPolicy = fwRule.Clone();
            MergeInterface(applyPolicy, natTwice.RealIF, natTwice.MappedIF, true);
            //input policy to NAT address
            applyPolicy.listSrcAddr = CalculateAddress(natTwice.SrcRealAddr, applyPolicy.listSrcAddr);
            // Destinations are narrowed against the NAT's real destination after the source step;
            // the two computations do not depend on each other.
            applyPolicy.listDstAddr = CalculateAddress(natTwice.DstRealAddr, applyPolicy.listDstAddr);
            if (natTwice.SrcMappedType == "interface")
            {
                //WAN1(ALL)-->3.3.3.3/24:80(DstMapped)
                applyPolicy.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                //--!<outside ?????? 
                //WAN1(ALL)-->3.3.3.3/24:80(DstMapped)
                string strVIPOut = GenerateVIPMapped2Real();
                applyPolicy.UpdateNATType(true, false, SNATType.Interface);
                if (applyPolicy.listImpliedObject == null)
                {
                    applyPolicy.listImpliedObject = new List<string>();
                }
                applyPolicy.listImpliedObject.Add(strVIPOut);
            }

            MergeService(applyPolicy, natTwice.DstRealServ);
            applyPolicy.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, applyPolicy);

            return true;
        }
        //Twice nat
        //SrcInt:outside SrcReal:SrcAddr_1 DstReal:DstAddr SrcMapped:Mapped_Addr Mapped:any
        public bool ApplySourceContent_2_5(string package)
        {
            //Twice nat
            bool boolTwiceResult = TwiceNat_Policy_2_5();
            // Applies case 2_5, an inbound case with a real destination. The outcome depends on
            // whether the policy source literally names the NAT's real destination.
            if (!boolTwiceResult)
            {
                return false;
            }

            // An exact name match lets the original policy be rewritten in place without
            // insertion. Any looser source match goes to a clone whose sources are narrowed first,
            // so fwRule is left as it was.
            if (fwRule.listSrcAddr.Contains(natTwice.DstRealAddr))
            {
                //Twice nat also dnat
                //UnTrust->Trust, 1.1.1.1/32 -> 2.2.2.2/32 -> 3.3.3.3/24:80    ->  src1 ->2.2.2.2 ->dst3
                //outside->inside
                //src1  ->2.2.2.2
                //WAN1(ALL)-->3.3.3.3/24:80 (mapped real)
                //can change the original policy
                MergeInterface(fwRule, natTwice.MappedIF, natTwice.RealIF, true);
                string strVIPOut = GenerateVIPMapped2Real();
                //WAN1(ALL)-->3.3.3.3/24:80
                fwRule.listDstAddr.Clear();
                fwRule.listDstAddr.Add(strVIPOut);
                fwRule.UpdateNATType(false, true, SNATType.Non);
                fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;

            }
            else
            {
                //Twice nat also dnat
                //UnTrust->Trust, 1.1.1.1/32 -> 2.2.2.2/32 -> 3.3.3.3/24:80    ->  PktDestAddr2 -> src1 ->2.2.2.2 ->dst3                    UnTrust->Trust, 1.1.1.1/32 -> 2.2.2.1-2.2.2.2 -> 3.3.3.3/24:80
                //outside->inside
                //3.3.3.3/24 (mapped real)
                //1.1.1.1
                //src1-||-pktdest2-->2.2.2.2
                //cannot change the original policy
                PolicyOrg applyPolicy = fwRule.Clone();
                MergeInterface(applyPolicy, natTwice.MappedIF, natTwice.RealIF, true);
                //change policy address
                applyPolicy.listSrcAddr = CalculateAddress(natTwice.DstRealAddr, applyPolicy.listSrcAddr);
                string strVIPOut = GenerateVIPMapped2Real();
                //3.3.3.3/24:80->
                applyPolicy.listDstAddr.Clear();
                applyPolicy.listDstAddr.Add(strVIPOut);
                applyPolicy.UpdateNATType(false, true, SNATType.Non);
                applyPolicy.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
                InsertNatPolicy(package, fwRule.strOrigName, applyPolicy);
            }

            return true;
        }

        //Twice nat
        //SrcInt:outside SrcReal:SrcAddr_1 DstReal:DstAddr SrcMapped:Mapped_Addr Mapped:any
        public bool ApplySourceContent_2_6(string package)
        {
            //Twice nat
            bool boolTwiceResult = TwiceNat_Policy_2_6();
            // Applies case 2_6, always on a clone. Sources are narrowed against the NAT's real
            // destination, destinations are replaced by the VIP name, and the clone is inserted.
            if (!boolTwiceResult)
            {
                return false;
            }
            //fw->outside
            //dnat
            //UnTrust->Trust, 1.1.1.1/32 -> 2.2.2.2/32 -> 3.3.3.3/24:80     ->
            //outside->inside
            //src1-||-pktdest2-->2.2.2.2
            //0.0.0.0/0
            //src1-||-pktdest2-->2.2.2.2-2.2.2.5
            //3.3.3.3/24(mapped save for dnat)
            //replace original policy
            PolicyOrg applyPolicy = fwRule.Clone();
            MergeInterface(applyPolicy, natTwice.MappedIF, natTwice.RealIF, true);
            // The narrowing runs before GenerateVIPMapped2Real, so a failure in the address step
            // happens before any VIP is inserted.
            applyPolicy.listSrcAddr = CalculateAddress(natTwice.DstRealAddr, applyPolicy.listSrcAddr);
            string strVIPOut = GenerateVIPMapped2Real();
            applyPolicy.listDstAddr.Clear();
            applyPolicy.listDstAddr.Add(strVIPOut);
            applyPolicy.UpdateNATType(false, true, SNATType.Non);
            applyPolicy.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, applyPolicy);

            return true;
        }

        //Twice nat
        //SrcInt:outside SrcReal:SrcAddr_1 DstReal:DstAddr SrcMapped:Mapped_Addr Mapped:any
        public bool ApplySourceContent_2_7(string package)
        {
            //Twice nat
            bool boolTwiceResult = TwiceNat_Policy_2_7();
            // Applies case 2_7 on fwRule itself. The original policy's sources are narrowed and
            // its destinations are replaced in place, and nothing is inserted.
            if (!boolTwiceResult)
            {
                return false;
            }
            //Twice nat also dnat
            //UnTrust->Trust, 1.1.1.1/32 -> 2.2.2.2/32 -> 3.3.3.3/24:80
            //outside->inside
            //2.2.2.2 -||-> 3.3.3.3/32
            //1.1.1.1->3.3.3.3/32
            //3.3.3.3/24(overlap with above policy)
            //2.2.2.2-2.2.2.5 -||-> 3.3.3.3/32
            //mapped address 1.1.1.1->3.3.3.3
            //change the original policy
            MergeInterface(fwRule, natTwice.MappedIF, natTwice.RealIF, true);
            // Narrowing the original's sources changes the rule itself, so the removed addresses
            // are not kept anywhere else by this method.
            fwRule.listSrcAddr = CalculateAddress(natTwice.DstRealAddr, fwRule.listSrcAddr);
            string strVIPOut = GenerateVIPMapped2Real();
            fwRule.listDstAddr.Clear();
            fwRule.listDstAddr.Add(strVIPOut);
            fwRule.UpdateNATType(false, true, SNATType.Non);
            fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;

            return true;
        }
        //Twice nat
        //SrcInt:outside SrcReal:SrcAddr_1 DstReal:DstAddr SrcMapped:Mapped_Addr Mapped:any
        public bool ApplySourceContent_2_8(string package)
        {
            //Twice nat
            bool boolTwiceResult = TwiceNat_Policy_2_8();
            // Applies case 2_8 on a clone with the same steps as 2_6. It differs only in the
            // looser predicate that got it here.
            if (!boolTwiceResult)
            {
                return false;
            }
            //fw->outside
            //UnTrust->Trust, 1.1.1.1/32 -> 2.2.2.2/32 -> 3.3.3.3/24:80     -> dnat
            //outside->inside
            //2.2.2.2 -||-> 3.3.3.3/24
            //src1-||-2.2.2.1-2.2.2.2 -||3.3.3.3   -->1.1.1.1 -||3.3.3.3/24  -->1.1.1.1 (mapped real)
            //src1-||-2.2.2.1-2.2.2.2 -||A  -->0.0.0.0/0 -||3.3.3.3/24  -->1.1.1.1
            //3.3.3.3/24(mapped save for dnat)
            //replace original policy
            PolicyOrg applyPolicy = fwRule.Clone();
            MergeInterface(applyPolicy, natTwice.MappedIF, natTwice.RealIF, true);
            applyPolicy.listSrcAddr = CalculateAddress(natTwice.DstRealAddr, applyPolicy.listSrcAddr);
            string strVIPOut = GenerateVIPMapped2Real();
            applyPolicy.listDstAddr.Clear();
            applyPolicy.listDstAddr.Add(strVIPOut);
            applyPolicy.UpdateNATType(false, true, SNATType.Non);
            applyPolicy.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, applyPolicy);

            return true;
        }

        /// <summary>
        /// Applies the first matching case and returns the inherited listNatPolicy. The order
        /// mirrors CheckOverlap: the eight shared cases come first, and the eight looser ones run
        /// only at Content depth. In-place rewrites happen only in a case that returns true, so no
        /// later predicate sees a changed fwRule.
        /// </summary>
        public List<PolicyOrg> ApplyTwiceNatByRuleSet(string package)
        {
            try
            {
                // Each Apply method re-runs its own predicate, so a case that does not match costs
                // only that test and changes nothing.
                bool boolPolicyResult = ApplySourceExactly_1_1(package);
                //IntfAny                 ->outside
                //SrcAddr1_name           ->any
                //any
                if (boolPolicyResult)
                {
                    return listNatPolicy;
                }
                boolPolicyResult = ApplySourceExactly_1_2(package);
                //IntfEverything->only mappedIntf      ->outside
                //SrcAddr1       ->interface(mapped)   ->any
                //any
                if (boolPolicyResult)
                {
                    return listNatPolicy;
                }
                // The reverse cases for NATs without a real destination come right after the two
                // exact outbound cases, before any case that needs a real destination.
                boolPolicyResult = ApplySourceContent_1_5(package);
                //Twice NAT
                //SrcInt:outside SrcReal:SrcAddr DstReal:any SrcMapped:interface DstMapped:any
                if (boolPolicyResult)
                {
                    return listNatPolicy;
                }
                boolPolicyResult = ApplySourceContent_1_6(package);
                //Twice NAT
                //SrcInt:inside  SrcReal:SrcAddr DstReal:any
                if (boolPolicyResult)
                {
                    return listNatPolicy;
                }
                boolPolicyResult = ApplySourceExact_2_1(package);
                //outside
                //SrcAddr1               ->SrcMapped
                //PktSrcAddr1            ->DstReal  ->DstMapped
                if (boolPolicyResult)
                {
                    return listNatPolicy;
                }
                boolPolicyResult = ApplySourceExact_2_2(package);
                //outside
                //SrcAddr_name           ->anyOverlap 
                //PktSrcAddr1            ->DstReal1  ->DstMapped1
                if (boolPolicyResult)
                {
                    return listNatPolicy;
                }
                //Twice nat
                //SrcInt:outside SrcReal:SrcAddr_1 DstReal:DstAddr SrcMapped:interface DstMapped:any
                boolPolicyResult = ApplySourceContent_2_5(package);
                if (boolPolicyResult)
                {
                    return listNatPolicy;
                }
                //Twice nat
                //SrcInt:outside SrcReal:SrcAddr_1 DstReal:DstAddr SrcMapped:Mapped_Addr Mapped:any
                boolPolicyResult = ApplySourceContent_2_6(package);
                if (boolPolicyResult)
                {
                    return listNatPolicy;
                }
                // At Name depth the method ends after the shared cases. At Off depth it still
                // tries them, because only CheckOverlap refuses to run anything when folding is
                // off.
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    boolPolicyResult = ApplySourceContent_1_3(package);
                    //intf any             SrcReal:Any              ->Mapped_Name DstReal:any SrcMapped:interface DstMapped:any
                    //intf Allow           SrcReal:SrcAddr          ->Mapped_Name DstReal:any SrcMapped:interface Mapped
                    //SrcIntf:   outside
                    //IngressIntf:inside->outside	
                    if (boolPolicyResult)
                    {
                        return listNatPolicy;
                    }
                    boolPolicyResult = ApplySourceContent_1_4(package);
                    //      Any             to any
                    //                      to specific address  
                    if (boolPolicyResult)
                    {
                        return listNatPolicy;
                    }
                    //Twice NAT
                    //SrcInt:inside  SrcReal:SrcAddr DstReal:any 
                    boolPolicyResult = ApplySourceContent_1_7(package);
                    if (boolPolicyResult)
                    {
                        return listNatPolicy;
                    }
                    //Twice NAT
                    //SrcInt:inside  SrcReal:SrcAddr DstReal:any 
                    boolPolicyResult = ApplySourceContent_1_8(package);
                    if (boolPolicyResult)
                    {
                        return listNatPolicy;
                    }

                    boolPolicyResult = ApplySourceContent_2_3(package);
                    //outside
                    //SrcAddr_name           ->anyCovered 
                    //PktSrcAddr to Covered address
                    if (boolPolicyResult)
                    {
                        return listNatPolicy;
                    }
                    boolPolicyResult = ApplySourceContent_2_4(package);
                    //outside
                    //SrcAddr_name           ->any
                    //PktSrcAddr1            ->DstReal    ->DstMapped
                    if (boolPolicyResult)
                    {
                        return listNatPolicy;
                    }
                    //Twice nat
                    //SrcInt:outside SrcReal:SrcAddr_1 DstReal:DstAddr SrcMapped:Mapped_Addr Mapped:any
                    boolPolicyResult = ApplySourceContent_2_7(package);
                    if (boolPolicyResult)
                    {
                        return listNatPolicy;
                    }
                    //Twice nat
                    //SrcInt:outside SrcReal:SrcAddr_1 DstReal:DstAddr SrcMapped:Mapped_Addr Mapped:any
                    boolPolicyResult = ApplySourceContent_2_8(package);
                    if (boolPolicyResult)
                    {
                        return listNatPolicy;
                    }
                }
            }
            catch (Exception e)
            {
                // Logged and rethrown like CheckOverlap, so a failure inside one case is not
                // hidden by returning the list.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
            // Reached when no case applied; the list is returned as it stood, with nothing added
            // by this call.
            return listNatPolicy;
        }
    }
}
