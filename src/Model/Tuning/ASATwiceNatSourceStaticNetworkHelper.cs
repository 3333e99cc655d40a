/*
 * Decides whether a firewall policy is affected by one twice-static NAT rule and, if it is,
 * rewrites the policy to carry that translation. Each TwiceNat_Policy predicate compares the
 * policy's interface, addresses and first service with the NAT rule, in one direction and at one
 * strictness. CheckOverlap and ApplyTwiceNatByRuleSet walk the same predicates in the same order,
 * gated by the merge depth read in the constructor. The apply step clones or edits the policy,
 * merges interfaces, narrows addresses and sets the NAT type. It creates VIP objects through the
 * GenerateVIP helpers, which register them in natBase.
 */
using System;
using System.Collections.Generic;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Works on state held by the base class: fwRule is the policy under test, natTwice the NAT
    /// rule, natBase the shared address, service and VIP collections, and natMergeDepth how loose a
    /// match may be. The Apply methods and VIP builders write to the policy, to
    /// natTwice.CentralVIPItem and to natBase.
    /// </summary>
    public class ASATwiceNatSourceStaticNetworkHelper : ASATwiceNatHelper
    {
        public ASATwiceNatSourceStaticNetworkHelper(CiscoASATwiceNat nat, PolicyOrg policy, NATTuningBase Base) : base(nat, policy, Base)
        {
             // The depth is looked up once, for the TwiceStaticNat type, and stays fixed for this
             // helper. Off disables CheckOverlap, and only Content unlocks the containment and
             // overlap predicates and appliers.
             natMergeDepth = natBase.ASANatMergeDepth[CiscoASANATType.TwiceStaticNat];
        }    

        #region overlap
        /*
       a: Src interface = MappedIF
       b: Srouce: list_of_Memebrs_SRCip = VPN ip name
       c: destination: real ip/name = 'ANY'
       d: service : real-service = 'Any'
         */
        bool TwiceNat_Policy_1_1()
        {
            // Forward exact match. The policy's source interface is checked against the NAT's real
            // interface, and it must hold exactly one source address equal to SrcRealAddr. The NAT
            // must have no destination, and its real service must overlap the policy's first
            // service. A policy with two source addresses fails even when one of them equals
            // SrcRealAddr, because bj is only computed when Count == 1.
            bool bi = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.RealIF, natBase);
            bool bj = false;
            if (fwRule.listSrcAddr.Count == 1)
            {
                bj = fwRule.listSrcAddr.Contains(natTwice.SrcRealAddr);
            }
            bool bk = false;
            // An empty or null DstRealAddr means the NAT rule translates only the source. The 1_1
            // to 1_4 predicates require this, and the 2_x predicates require the opposite.
            if (string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                bk = true;
            }
            // Only the policy's first service is compared, so listService is read as if it always
            // holds at least one entry.
            bool bl = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);
           

            // All four flags are computed before this test, so every helper call runs even when an
            // earlier flag is already false.
            if(bi && bj && bk && bl)
            {
                return true;
            }

            return false;
        }
        /*
        a : interface ok 
        b: SRC: list-of-members-SRC-IP (names) -  NAT-SRC   name only / content is  different 
        c: destination 'any' -NAT'DST'is'ANY'
        d: service - 'any'
        */
        bool TwiceNat_Policy_1_2()
        {
            // Same shape as TwiceNat_Policy_1_1, but the single source address is compared with
            // CheckAddressName instead of list membership. This is the name-level step between the
            // exact match and the content checks of 1_3 and 1_4.
            bool bi = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.RealIF, natBase);
            bool bj = false;
            if (fwRule.listSrcAddr.Count == 1)
            {
                bj = CheckAddressName(natTwice.SrcRealAddr, this.fwRule.listSrcAddr);
            }
            bool bk = false;
            if (string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                bk = true;
            }
            bool bl = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);


            if (bi && bj && bk && bl)
            {
                return true;
            }

            return false;
        }
        /*
        a : interface ok
        b: SRC: list-of-members-SRC-IP (contained by) -  NAT-SRC   containe
        c: destination 'any' -NAT'DST'is'ANY'
        d: service - 'any'
        */
        bool TwiceNat_Policy_1_3()
        {
            // Content-level variant. The single source address passes when
            // NatAddrContainsPolicyAddr finds its ranges inside the ranges of SrcRealAddr.
            // CheckOverlap and ApplyTwiceNatByRuleSet only reach it at Content depth.
            bool bi = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.RealIF, natBase);
            bool bj = false;
            if (fwRule.listSrcAddr.Count == 1)
            {
                bj = NatAddrContainsPolicyAddr(natTwice.SrcRealAddr,fwRule.listSrcAddr);
            }
            bool bk = false;
            if (string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                bk= true;
            }
            bool bl = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);


            if (bi && bj && bk && bl)
            {
                return true;
            }

            return false;
        }     
        /*
        a : interface ok
        b: SRC:  list-of-members-SRC-IP Overlap with NAT-SRC  content
        c: destination 'any' -NAT'DST'is'ANY'
        d: service - 'any'
        */
        bool TwiceNat_Policy_1_4()
        {
            // With RestrictedAddressMatch on, a policy whose sources include "all" is refused
            // outright. With it off, the "all" entry is accepted below as overlapping any NAT
            // source. Example: flag off and sources {"all"} give bj = true without any content
            // check.
            if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch && fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }

            bool bi = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.RealIF, natBase);
            bool bj = false;
            if (fwRule.listSrcAddr.Count == 1)
            {
                // Overlap
                if (fwRule.listSrcAddr.Contains("all"))
                {
                    bj = true;
                }
                else
                {
                    // Any other single source passes on content overlap with SrcRealAddr, which is
                    // the loosest source test in the forward group.
                    bj = CheckAddressContent(natTwice.SrcRealAddr, fwRule.listSrcAddr);
                }
            }

            bool bk = false;
            if (string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                bk = true;
            }
            bool bl = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (bi && bj && bk && bl)
            {
                return true;
            }
            return false;
        }
        /*
       a : interface ok 
       b: SRC: list-of-members-SRC-IP (names) -  NAT-SRC  is name only
       c: destination:  list-of-members  dst-ip names  - NAT'DST'is named/nameonly
       d: service - 'any'
        */
        bool TwiceNat_Policy_2_1()
        {
            // Forward match for a NAT rule that also translates the destination. The single source
            // must equal SrcRealAddr exactly. The single destination may pass by any of the staged
            // tests below.
            bool bi = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.RealIF, natBase);
            bool bj = false;
            if (fwRule.listSrcAddr.Count == 1)
            {
                bj = fwRule.listSrcAddr.Contains(natTwice.SrcRealAddr);
            }
            bool bk = false;
            // The destination test runs only when the policy has one destination and the NAT rule
            // has a destination. With no NAT destination this predicate is always false, which
            // leaves that case to 1_1 to 1_4.
            if (fwRule.listDstAddr.Count == 1 && !string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                // The first hit sets bk and skips the later helpers. The order is wildcards, exact
                // membership, CheckAddressName, containment and finally content overlap. A policy
                // destination of "all" or a NAT destination of "any" passes without any address
                // lookup.
                if (fwRule.listDstAddr[0] == "all" || natTwice.DstRealAddr == "any")
                {
                    bk = true;
                }
                else if (fwRule.listDstAddr.Contains(natTwice.DstRealAddr))
                {
                    bk = true;
                }
                else if (CheckAddressName(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    bk = true;
                }
                else if (NatAddrContainsPolicyAddr(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    bk = true;
                }
                else if (CheckAddressContent(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    bk = true;
                }
            }
            bool bl = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (bi && bj && bk && bl)
            {
                return true;
            }

            return false;
        }

        /*
      a : interface ok 
      b: SRC: list-of-members-SRC-IP (names) -  NAT-SRC  is name 
      c: destination:  list-of-members  dst-ip ...  - NAT'DST'is same name/content-different
      d: service - 'any'
       */
        bool TwiceNat_Policy_2_2()
        {
            // Uses the same destination cascade as 2_1. Only the source test differs: the single
            // source address goes through CheckAddressName against SrcRealAddr.
            bool bi = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.RealIF, natBase);
            bool bj = false;
            if (fwRule.listSrcAddr.Count == 1)
            {
                bj = CheckAddressName(natTwice.SrcRealAddr, fwRule.listSrcAddr);
            }
            bool bk = false;
            if (fwRule.listDstAddr.Count == 1 && !string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                if (fwRule.listDstAddr[0] == "all" || natTwice.DstRealAddr == "any")
                {
                    bk = true;
                }
                else if (fwRule.listDstAddr.Contains(natTwice.DstRealAddr))
                {
                    bk = true;
                }
                else if (CheckAddressName(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    bk = true;
                }
                else if (NatAddrContainsPolicyAddr(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    bk = true;
                }
                else if (CheckAddressContent(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    bk = true;
                }
            }
            bool bl = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (bi && bj && bk && bl)
            {
                return true;
            }

            return false;
        }

        /*
     a : interface ok 
     b: SRC: list-of-members-SRC-IP (contained by) -  NAT-SRC containe
     c: destination:  list-of-members  dst-ip ...  - NAT'DST'is same name/content-different
     d: service - 'any'
      */
        bool TwiceNat_Policy_2_3()
        {
            // Same as 2_2, except that the source passes when its ranges lie inside SrcRealAddr,
            // as decided by NatAddrContainsPolicyAddr.
            bool bi = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.RealIF, natBase);
            bool bj = false;
            if (fwRule.listSrcAddr.Count == 1)
            {
                bj = NatAddrContainsPolicyAddr(natTwice.SrcRealAddr,fwRule.listSrcAddr);
            }
            bool bk = false;
            if (fwRule.listDstAddr.Count == 1 && !string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                if(fwRule.listDstAddr[0] == "all" || natTwice.DstRealAddr == "any")
                {
                    bk = true; 
                }
                else if (fwRule.listDstAddr.Contains(natTwice.DstRealAddr))
                {
                    bk = true;
                }
                else if (CheckAddressName(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    bk = true;
                }
                else if (NatAddrContainsPolicyAddr(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    bk = true;
                }
                else if (CheckAddressContent(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    bk = true;
                }
            }
            bool bl = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);


            if (bi && bj && bk && bl)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Forward overlap for a NAT with a destination. The source passes on "all" or on content
        /// overlap, the destination uses the shared cascade, and the service must overlap. The ai
        /// to al flags play the same roles as bi to bl in the other predicates.
        /// </summary>
        bool TwiceNat_Policy_2_4()
        {
            // When RestrictedAddressMatch is set, a source list containing "all" rejects the
            // policy before any interface or address work is done.
            if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch && fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }

            bool ai = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.RealIF, natBase);
            bool aj = false;
            if (fwRule.listSrcAddr.Count == 1)
            {
                // Overlap
                if (fwRule.listSrcAddr.Contains("all"))
                {
                    aj = true;
                }
                else
                {
                    aj = CheckAddressContent(natTwice.SrcRealAddr, fwRule.listSrcAddr);
                }
            }

            bool ak = false;
            if (fwRule.listDstAddr.Count == 1 && !string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                if (fwRule.listDstAddr[0] == "all" || natTwice.DstRealAddr == "any")
                {
                    ak = true;
                }
                else if (fwRule.listDstAddr.Contains(natTwice.DstRealAddr))
                {
                    ak = true;
                }
                else if (CheckAddressName(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    ak = true;
                }
                else if (NatAddrContainsPolicyAddr(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    ak = true;
                }
                else if (CheckAddressContent(natTwice.DstRealAddr, fwRule.listDstAddr))
                {
                    ak = true;
                }
            }
            bool al = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (ai && aj && ak && al)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reverse exact match. The policy's source interface is checked against the NAT's mapped
        /// interface, and its single destination must equal the NAT's real source. No service is
        /// compared.
        /// </summary>
        bool TwiceNat_Policy_1_5()
        {
            if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch && fwRule.listDstAddr.Contains("all"))
            {
                return false;
            }

            // A NAT whose source maps to an interface never matches in the reverse direction. Only
            // address-mapped NATs reach ApplySourceContent_1_5 to 1_8, which build VIPs from the
            // mapped address.
            if (natTwice.SrcMappedType == "interface")
            {
                return false;
            }
            // apply dst nat
            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                // A NAT that also translates the destination is left to the 2_5 to 2_8 predicates.
                return false;
            }

            // check src interface
            bool src_int_check = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.MappedIF, natBase);
            bool dst_real_check = false;

            if (fwRule.listDstAddr.Count == 1)
            {
                // exact match, name and content
                dst_real_check = fwRule.listDstAddr.Contains(natTwice.SrcRealAddr);
            }

            // There is no service test here, unlike the forward group, so any service on the
            // policy passes.
            if (src_int_check && dst_real_check)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reverse name match. Same gates as 1_5, but the single destination is compared with
        /// CheckAddressName against SrcRealAddr.
        /// </summary>
        bool TwiceNat_Policy_1_6()
        {
            if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch && fwRule.listDstAddr.Contains("all"))
            {
                return false;
            }

            if (natTwice.SrcMappedType == "interface")
            {
                return false;
            }
            // apply dst nat
            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                return false;
            }

            // check src interface
            bool src_int_check = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.MappedIF, natBase);
            bool dst_real_check = false;

            if (fwRule.listDstAddr.Count == 1)
            {
                dst_real_check = CheckAddressName(natTwice.SrcRealAddr, this.fwRule.listDstAddr);
            }

            if (src_int_check && dst_real_check)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reverse containment match. The single destination passes when its ranges lie inside
        /// SrcRealAddr. It is only reached at Content depth.
        /// </summary>
        bool TwiceNat_Policy_1_7()
        {
            if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch && fwRule.listDstAddr.Contains("all"))
            {
                return false;
            }

            if (natTwice.SrcMappedType == "interface")
            {
                return false;
            }
            // apply dst nat
            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                return false;
            }

            // check src interface
            bool src_int_check = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.MappedIF, natBase);
            bool dst_real_check = false;

            if (fwRule.listDstAddr.Count == 1)
            {
                dst_real_check = NatAddrContainsPolicyAddr(natTwice.SrcRealAddr, this.fwRule.listDstAddr);
            }

            if (src_int_check && dst_real_check)
            {
                return true;
            }
            return false;
        }
        /*
        a : interface ok 
        b: DST: list of members DST IP  all 
        c: destination:  'all' -NAT'DST'is 'all'    
        d: service 'any'
        */
        bool TwiceNat_Policy_1_8()
        {
            // Loosest reverse test. With RestrictedAddressMatch on, a destination of "all" is
            // refused at the top, so the branch below that accepts "all" only runs with the flag
            // off. Any other single destination needs content overlap with SrcRealAddr.
            if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch && fwRule.listDstAddr.Contains("all"))
            {
                return false;
            }

            if (natTwice.SrcMappedType == "interface")
            {
                return false;
            }
            // apply dst nat
            if (!string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                return false;
            }

            // check src interface
            bool src_int_check = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.MappedIF, natBase);
            bool dst_real_check = false;

            if (fwRule.listDstAddr.Count == 1)
            {
                // overlap
                if (fwRule.listDstAddr.Contains("all"))
                {
                    dst_real_check = true;
                }
                else
                {
                    dst_real_check = CheckAddressContent(natTwice.SrcRealAddr, fwRule.listDstAddr);
                }

            }

            if (src_int_check && dst_real_check)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reverse match for a NAT with a destination. The policy's source is matched against the
        /// NAT's real destination with the same five-step cascade used for destinations in 2_1. The
        /// policy's destination must equal SrcRealAddr exactly, and the service must overlap as in
        /// the forward group.
        /// </summary>
        bool TwiceNat_Policy_2_5()
        {
            if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch && fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }

            bool ai = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.MappedIF, natBase);
            bool aj = false;
            // A NAT without a destination leaves aj false, so this reverse group never matches
            // destination-less NATs; those are handled by 1_5 to 1_8.
            if (fwRule.listSrcAddr.Count == 1
                && !string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                if (fwRule.listSrcAddr[0] == "all" || natTwice.DstRealAddr == "any")
                {
                    aj = true;
                }
                else if (fwRule.listSrcAddr.Contains(natTwice.DstRealAddr))
                {
                    aj = true;
                }
                else if (CheckAddressName(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    aj = true;
                }
                else if (NatAddrContainsPolicyAddr(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    aj = true;
                }
                else if (CheckAddressContent(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    aj = true;
                }
            }

            bool ak = false;
            if (fwRule.listDstAddr.Count == 1)
            {
                ak = fwRule.listDstAddr.Contains(natTwice.SrcRealAddr);
            }
            bool al = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);

            if (ai && aj &&  ak && al)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same as 2_5, except that the single destination is compared with CheckAddressName
        /// against SrcRealAddr.
        /// </summary>
        bool TwiceNat_Policy_2_6()
        {
            if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch && fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }

            bool ai = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.MappedIF, natBase);
            bool aj = false;
            if (fwRule.listSrcAddr.Count == 1
                && !string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                if (fwRule.listSrcAddr[0] == "all" || natTwice.DstRealAddr == "any")
                {
                    aj = true;
                }
                else if (fwRule.listSrcAddr.Contains(natTwice.DstRealAddr))
                {
                    aj = true;
                }
                else if (CheckAddressName(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    aj = true;
                }
                else if (NatAddrContainsPolicyAddr(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    aj = true;
                }
                else if (CheckAddressContent(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    aj = true;
                }
            }

            bool ak = false;
            if (fwRule.listDstAddr.Count == 1)
            {
                ak = CheckAddressName(natTwice.SrcRealAddr, this.fwRule.listDstAddr);
            }
            bool al = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);


            if (ai && aj && ak && al)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same as 2_5, except that the single destination passes when its ranges lie inside
        /// SrcRealAddr.
        /// </summary>
        bool TwiceNat_Policy_2_7()
        {
            if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch && fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }

            bool ai = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.MappedIF, natBase);
            bool aj = false;
            if (fwRule.listSrcAddr.Count == 1
                && !string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                if (fwRule.listSrcAddr[0] == "all" || natTwice.DstRealAddr == "any")
                {
                    aj = true;
                }
                else if (fwRule.listSrcAddr.Contains(natTwice.DstRealAddr))
                {
                    aj = true;
                }
                else if (CheckAddressName(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    aj = true;
                }
                else if (NatAddrContainsPolicyAddr(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    aj = true;
                }
                else if (CheckAddressContent(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    aj = true;
                }
            }

            bool ak = false;
            if (fwRule.listDstAddr.Count == 1)
            {
                ak = NatAddrContainsPolicyAddr(natTwice.SrcRealAddr, this.fwRule.listDstAddr);
            }
            bool al = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);


            if (ai && aj && ak && al)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loosest reverse test for a NAT with a destination. With RestrictedAddressMatch set,
        /// "all" on either side rejects the policy. Otherwise a destination of "all" passes, and
        /// any other destination needs content overlap with SrcRealAddr.
        /// </summary>
        bool TwiceNat_Policy_2_8()
        {
            if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
            {
                if (fwRule.listSrcAddr.Contains("all") || fwRule.listDstAddr.Contains("all"))
                {
                    return false;
                }
            }

            bool ai = natTwice.CheckSrcIntfMatch(this.fwRule, natTwice.MappedIF, natBase);
            bool aj = false;
            if (fwRule.listSrcAddr.Count == 1
                && !string.IsNullOrEmpty(natTwice.DstRealAddr))
            {
                if (fwRule.listSrcAddr[0] == "all" || natTwice.DstRealAddr == "any")
                {
                    aj = true;
                }
                else if (fwRule.listSrcAddr.Contains(natTwice.DstRealAddr))
                {
                    aj = true;
                }
                else if (CheckAddressName(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    aj = true;
                }
                else if (NatAddrContainsPolicyAddr(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    aj = true;
                }
                else if (CheckAddressContent(natTwice.DstRealAddr, fwRule.listSrcAddr))
                {
                    aj = true;
                }
            }

            bool ak = false;
            if (fwRule.listDstAddr.Count == 1)
            {
                if (fwRule.listDstAddr.Contains("all"))
                {
                    ak = true;
                }
                else
                {
                    ak = CheckAddressContent(natTwice.SrcRealAddr, this.fwRule.listDstAddr);
                }
            }
            bool al = CheckServiceOverlap(natTwice.DstRealServ, fwRule.listService[0]);


            if (ai && aj && ak && al)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Treats the policy addresses as contained in NatAddr when their overlap equals the full
        /// policy range list. Both sides are expanded to range strings by GetRangeFormatAddress,
        /// with the policy side concatenated over all its entries. A policy list holding "all" is
        /// refused, and either side expanding to nothing gives false.
        /// </summary>
        public bool NatAddrContainsPolicyAddr(string NatAddr, List<string> PolicyAddr)
        {
            if (PolicyAddr.Contains("all"))
            {
                return false;
            }

            List<string> NatAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(NatAddr);
            List<string> PolicyAddrRange = new List<string>();

            foreach(string address in PolicyAddr)
            {
                List<string> ListTemp = natBase._FWAddressCollections.GetRangeFormatAddress(address);
                PolicyAddrRange.AddRange(ListTemp);
            }

            if (NatAddrRange.Count > 0 && PolicyAddrRange.Count > 0)
            {
                List<string> overlap = TuningUtil.GetListRangeOverlap(NatAddrRange, PolicyAddrRange, true);
                // The overlap is compared with the policy ranges as a whole. Any policy range that
                // does not come back unchanged in the overlap makes the result false.
                return TuningUtil.ListEqual(overlap, PolicyAddrRange);
            }

            return false;
        }
        #endregion
 
        /// <summary>
        /// Reports whether any predicate allowed at the current merge depth matches. Name depth
        /// tries the exact and name predicates of both directions, and Content depth adds the
        /// containment and overlap predicates after them. The order matches ApplyTwiceNatByRuleSet,
        /// so when this returns true, the same predicate will let an applier there run.
        /// </summary>
        public override bool CheckOverlap()
        {
            if (natMergeDepth == NATMergeDepth.Off)
            {
                return false;
            }


            // A real source of "any" is excluded before any predicate runs. Depths other than Name
            // and Content also fall through to false.
            if (natTwice.SrcRealAddr.Equals("any"))
            {
                return false;
            }



            // Both Name and Content should support.
            if (natMergeDepth == NATMergeDepth.Name
                 || natMergeDepth == NATMergeDepth.Content)
            {
                // Source Exactly
                if (TwiceNat_Policy_1_1())
                {
                    return true;
                }

                if (TwiceNat_Policy_1_2())
                {
                    return true;
                }

                if (TwiceNat_Policy_1_5())
                {
                    return true;
                }

                if (TwiceNat_Policy_1_6())
                {
                    return true;
                }

                // Source & Destination Exactly
                if (TwiceNat_Policy_2_1())
                {
                    return true;
                }

                if (TwiceNat_Policy_2_2())
                {
                    return true;
                }

                if (TwiceNat_Policy_2_5())
                {
                    return true;
                }

                if (TwiceNat_Policy_2_6())
                {
                    return true;
                }

                // Content-level predicates are tried only after every name-level one has failed,
                // so a policy that would match both ways is claimed by the stricter check.
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    if (TwiceNat_Policy_1_3())
                    {
                        return true;
                    }
                    if (TwiceNat_Policy_1_4())
                    {
                        return true;
                    }
                    if (TwiceNat_Policy_1_7())
                    {
                        return true;
                    }
                    if (TwiceNat_Policy_1_8())
                    {
                        return true;
                    }

                    if (TwiceNat_Policy_2_3())
                    {
                        return true;
                    }
                    if (TwiceNat_Policy_2_4())
                    {
                        return true;
                    }
                    if (TwiceNat_Policy_2_7())
                    {
                        return true;
                    }
                    if (TwiceNat_Policy_2_8())
                    {
                        return true;
                    }
                    
                }                              
            } // Both Name and Content 

            return false;
        }

        // 通常Real/Mapped的Dst都为主机IP, 反向NAT需要根据Dst生成vip-1.1.1.1
        public string GenerateVIPMapped2Real()
        {
            // Builds, registers and returns the VIP that maps the NAT's mapped source back to its
            // real source, and keeps it as natTwice.CentralVIPItem. Only the first range of each
            // side is used: the external range comes from the mapped range, and the internal start
            // from the real range's start. When the NAT has real and mapped services of the same
            // protocol, the VIP also forwards ports. Any exception is logged and thrown again.
            try
            {
                List<string> listRealRange =
                    natBase._FWAddressCollections.GetRangeFormatAddress(natTwice.SrcRealAddr);

                List<string> listMappedRange =
                    natTwice.GetMappedAddrRange(natTwice.SrcMappedAddr, natTwice.SrcMappedType, natBase);

                // Each range is expected in "start-end" form. Only element 0 of each list is read,
                // so a multi-range object contributes just its first range.
                String[] mappedIPRange = listMappedRange[0].Split('-');
                String[] realIPRange = listRealRange[0].Split('-');

                UInt32 mappedStartIP = 0;
                if (TuningUtil.IsIPAddress(mappedIPRange[0]))
                {
                    mappedStartIP = TuningUtil.IP2Int(mappedIPRange[0]);
                }

                UInt32 realStartIP = 0;
                if (TuningUtil.IsIPAddress(realIPRange[0]))
                {
                    realStartIP = TuningUtil.IP2Int(realIPRange[0]);
                }

                // Returns the mapped name unchanged, with no VIP built, when the real range starts
                // at the same address as the mapped start. If an IP is not parsable its start
                // stays 0, so the comparison is against 0 or against the other start.
                if (realStartIP == mappedStartIP)
                {
                    return natTwice.SrcMappedAddr;
                }

                // The new VIP is assigned to natTwice before the name check below, so
                // CentralVIPItem is replaced even when that check returns early.
                natTwice.CentralVIPItem = new VIP();
                // Name example: a mapped object "web" with mapped service "https" gives
                // "vip-web_https", and without a mapped service the name is "vip-web". The same
                // name is used for the check below and for the insert.
                natTwice.CentralVIPItem.Name = "vip-" + natTwice.SrcMappedAddr;
                if (!string.IsNullOrEmpty(natTwice.DstMappedServ))
                {
                    natTwice.CentralVIPItem.Name += "_" + natTwice.DstMappedServ;
                }

                // When CheckPKConstrain returns false for this name, the name is returned at once.
                // In that case no addresses are filled in and nothing is inserted.
                if (!natBase._FWAddressCollections.VIPC.CheckPKConstrain(natTwice.CentralVIPItem.Name))
                {
                    return natTwice.CentralVIPItem.Name;
                }
                natTwice.CentralVIPItem.ExtIPStart = mappedIPRange[0];
                natTwice.CentralVIPItem.ExtIPEnd = mappedIPRange[1];
                natTwice.CentralVIPItem.MappedIPStart = realIPRange[0];

                // The external interface is set only when natBase holds an entry for the mapped
                // interface; otherwise ExtInterface keeps its default.
                Dictionary<String, ASANatIF> M = natBase.ASANatIF;
                if (M != null && M.ContainsKey(natTwice.MappedIF))
                {
                    natTwice.CentralVIPItem.ExtInterface = M[natTwice.MappedIF].MappedName;
                }

                // Port forwarding is configured only when both services are set and the first
                // range of each has the same protocol type. Otherwise the VIP maps addresses only.
                if (!string.IsNullOrEmpty(natTwice.DstRealServ) && !string.IsNullOrEmpty(natTwice.DstMappedServ))
                {
                    List<ServiceValueRange> listRealService = natBase._FWServiceCollections.GetRangeFormatService(natTwice.DstRealServ);
                    List<ServiceValueRange> listMappedService = natBase._FWServiceCollections.GetRangeFormatService(natTwice.DstMappedServ);

                    if (listRealService[0].strType == listMappedService[0].strType)
                    {
                        String[] srcPortRange = listMappedService[0].strDstPortRange.Split('-');
                        String[] dstPortRange = listRealService[0].strDstPortRange.Split('-');
                        // By default the destination port ranges of each service are used. When
                        // both the mapped and real destination ranges are full (0-65535 or
                        // 1-65535), the source port ranges are used instead. Example: mapped dst
                        // 0-65535 with src 2000-2000, and real dst 1-65535 with src 3000-3000,
                        // give external ports 2000-2000 and mapped ports 3000-3000.
                        if ((listMappedService[0].strDstPortRange == "0-65535"
                                || listMappedService[0].strDstPortRange == "1-65535")
                           )
                        {
                            if (listRealService[0].strDstPortRange == "0-65535"
                                || listRealService[0].strDstPortRange == "1-65535")
                            {
                                srcPortRange = listMappedService[0].strSrcPortRange.Split('-');
                                dstPortRange = listRealService[0].strSrcPortRange.Split('-');
                            }
                        }
                        
                        natTwice.CentralVIPItem.Protocol = listRealService[0].strType;
                        // External ports come from the mapped service and internal ports from the
                        // real service, and each range string is read as two parts.
                        natTwice.CentralVIPItem.ExtPortStart = srcPortRange[0];
                        natTwice.CentralVIPItem.ExtPortEnd = srcPortRange[1];
                        natTwice.CentralVIPItem.MappedPortStart = dstPortRange[0];
                        natTwice.CentralVIPItem.MappedPortEnd = dstPortRange[1];
                        natTwice.CentralVIPItem.PortForward = "enable";
                    }
                }
                // NatSrcVIP is enabled on every VIP that reaches this point, whether or not ports
                // were set.
                natTwice.CentralVIPItem.NatSrcVIP = "enable";

                // insert
                natBase.InsertNatVIP(natTwice.CentralVIPItem.Name, natTwice.CentralVIPItem);
                return natTwice.CentralVIPItem.Name;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }                    
        #region TwiceNatApply
        /*
        a : interface ok 
        b: SRC: list-of-members-SRC-IP (names) -  NAT-SRC   is name only      
        c: destination 'any' -NAT'DST'is'ANY'
        d: service 'any'
         */
        public bool ApplySourceExactly_1_1(String package)
        {           
            // Each Apply method first reruns its predicate and returns false when it does not
            // match, so ApplyTwiceNatByRuleSet can try them in turn. This one works on a clone,
            // which leaves fwRule untouched and adds the translated copy through InsertNatPolicy
            // under the original rule's name.
            if (!TwiceNat_Policy_1_1())
            {
                return false;
            }
            PolicyOrg clone = fwRule.Clone();
            
            // Forward appliers merge from the real interface to the mapped one. The reverse
            // appliers pass the two interfaces the other way round.
            MergeInterface(clone, natTwice.RealIF, natTwice.MappedIF, true);

            // Both branches set the same source-NAT type. An address-mapped NAT also gets its VIP
            // built and listed as an implied object of the clone.
            if (natTwice.SrcMappedType == "interface")
            {
                clone.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                
                String vip = GenerateVIPMapped2Real();
                clone.UpdateNATType(true, false, SNATType.Interface);
                // listImpliedObject can be null on a clone, so it is created before the VIP name
                // is added.
                if (clone.listImpliedObject == null)
                {
                    clone.listImpliedObject = new List<String>();
                }
                clone.listImpliedObject.Add(vip);
            }
            
            // The NAT's real destination service is passed to MergeService for the clone.
            MergeService(clone, natTwice.DstRealServ);
            
            // The generated comment keeps the policy's own comment and appends the NAT rule's
            // comment, for example "allow web applied by nat1".
            clone.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, clone);
            return true;

        }
        /*
               a : interface ok 
               b: SRC: list-of-members-SRC-IP (names) -  NAT-SRC   name only / content is  different 
               c: destination 'any' -NAT'DST'is'ANY'
               d: service 'any'
         */
        public bool ApplySourceExactly_1_2(String package)
        {
           
            if (!TwiceNat_Policy_1_2())
            {
                return false;
            }

            // Unlike 1_1, the clone's source is then replaced by GetOverlapAddressName for
            // SrcRealAddr and the single source name, since the predicate matched only by name.
            PolicyOrg clone = fwRule.Clone();

            // interface
            MergeInterface(clone, natTwice.RealIF, natTwice.MappedIF, true);
           
            // src address
            clone.listSrcAddr = GetOverlapAddressName(natTwice.SrcRealAddr, clone.listSrcAddr[0]);
            
            // dst interface/address/service
            // no dst address
            if (natTwice.SrcMappedType == "interface")
            {
                clone.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                String vip = GenerateVIPMapped2Real();
                clone.UpdateNATType(true, false, SNATType.Interface);
                if (clone.listImpliedObject == null)
                {
                    clone.listImpliedObject = new List<String>();
                }
                clone.listImpliedObject.Add(vip);
            }
            MergeService(clone, natTwice.DstRealServ);

            clone.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, clone);
            return true;
        }
        /*
         a : interface ok
         b: SRC: list-of-members-SRC-IP (contained by) -  NAT-SRC   containe
         c: destination 'any' -NAT'DST'is'ANY'
         d: service 'any'
         */
        public bool ApplySourceContent_1_3(String package)
        {
            // Containment case: the clone keeps its own source addresses because they already lie
            // inside SrcRealAddr. Only the interfaces, NAT type and service change.
            if (!TwiceNat_Policy_1_3())
            {
                return false;
            }

            PolicyOrg clone = fwRule.Clone();

            // interface
            MergeInterface(clone, natTwice.RealIF, natTwice.MappedIF, true);

            // dst interface/address/service
            // no dst address
            if (natTwice.SrcMappedType == "interface")
            {
                clone.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                String vip = GenerateVIPMapped2Real();
                clone.UpdateNATType(true, false, SNATType.Interface);
                if (clone.listImpliedObject == null)
                {
                    clone.listImpliedObject = new List<String>();
                }
                clone.listImpliedObject.Add(vip);
            }
            MergeService(clone, natTwice.DstRealServ);

            clone.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, clone);
            return true;
        }
        /*
         a : interface ok
         b: SRC:  list-of-members-SRC-IP Overlap with NAT-SRC  content
         c: destination 'any' -NAT'DST'is'ANY'
         d: service 'any'
         */
        public bool ApplySourceContent_1_4(String package)
        {
            if (!TwiceNat_Policy_1_4())
            {
                return false;
            }

            PolicyOrg clone = fwRule.Clone();

            // interface
            MergeInterface(clone, natTwice.RealIF, natTwice.MappedIF, true);
            // A source of "all" is replaced by the NAT's real source, which narrows the clone to
            // exactly what the NAT covers. Any other source is narrowed by CalculateAddress
            // against SrcRealAddr.
            if (!clone.listSrcAddr.Contains("all"))
            {
                clone.listSrcAddr = CalculateAddress(natTwice.SrcRealAddr, clone.listSrcAddr);
            }
            else
            {
                clone.listSrcAddr.Clear();
                clone.listSrcAddr.Add(natTwice.SrcRealAddr);
            }
            // no dst address
            if (natTwice.SrcMappedType == "interface")
            {
                clone.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                String vip = GenerateVIPMapped2Real();
                clone.UpdateNATType(true, false, SNATType.Interface);
                if (clone.listImpliedObject == null)
                {
                    clone.listImpliedObject = new List<String>();
                }
                clone.listImpliedObject.Add(vip);
            }
            MergeService(clone, natTwice.DstRealServ);

            clone.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, clone);

            return true;
        }
        /*
         a : interface ok 
         b: DST: list of members DST IP Exactly to NAT'SRC' interface - Forward NAT       
         c: destination:  'all' -NAT'DST'is 'all'    
         d: service 'any'
        */
        public bool ApplySourceContent_1_5(String package)
        {
            // The exact reverse match edits fwRule itself instead of a clone and inserts nothing.
            // Its destination becomes the VIP from GenerateVIPMapped2Real, and its NAT type is
            // updated with SNATType.Non.
            if (!TwiceNat_Policy_1_5())
            {
                return false;
            }

            // Reverse direction: the interfaces are merged from mapped to real.
            MergeInterface(fwRule, natTwice.MappedIF, natTwice.RealIF, true);

            // interface/address/service
            // no dst address
            String vip = GenerateVIPMapped2Real();

            // update dstaddr
            fwRule.listDstAddr.Clear();
            // The whole destination list is replaced by the one VIP name. The predicate allowed
            // exactly one destination, and that destination was the NAT's real source.
            fwRule.listDstAddr.Add(vip);

            // try Non SNAT
            fwRule.UpdateNATType(false, true, SNATType.Non);

            fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            return true;
        }
        /*
         a : interface ok 
         b: DST: list of members DST IP Overlap to NAT'SRC' interface - 
         c: destination:  'all' -NAT'DST'is 'all'    
         d: service 'any'
        */
        public bool ApplySourceContent_1_6(String package)
        {
         
            if (!TwiceNat_Policy_1_6())
            {
                return false;
            }

            // Reverse name match: the same edits as 1_5, but made on a clone that is inserted as a
            // new policy, so the original rule stays as it was.
            PolicyOrg clone = fwRule.Clone();

            MergeInterface(clone, natTwice.MappedIF, natTwice.RealIF, true);

            String vip = GenerateVIPMapped2Real();
            clone.listDstAddr.Clear();
            clone.listDstAddr.Add(vip);

            // try Non SNAT
            clone.UpdateNATType(false, true, SNATType.Non);

            clone.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, clone);

            return true;
        }

        // To generate mapped address for calculation
        public String[] CalculateMappedAddress(String[] startEndAddr) // mapped/real NAT Offset
        {
            // Shifts a real start-end range into the mapped space by the offset between the first
            // real address and the first mapped address. Example, with addresses written as
            // integers: a real object starting at 1000 and a mapped object starting at 5000 turn
            // input 1005-1009 into 5005-5009. If either NAT object has other than one range, or a
            // range lacks '-', the input comes back unchanged.
            List<String> listRealRange
           = natBase._FWAddressCollections.GetRangeFormatAddress(natTwice.SrcRealAddr);
            List<String> listMappedRange =
                natBase._FWAddressCollections.GetRangeFormatAddress(natTwice.SrcMappedAddr);
            if (listRealRange.Count == 1
                && listMappedRange.Count == 1)
            {
                String realAddr = listRealRange[0];
                String mappedAddr = listMappedRange[0];

                String[] realIPRange = realAddr.Split('-');
                String[] mappedIPRange = mappedAddr.Split('-');

                if (realIPRange.Length == 2 && mappedIPRange.Length == 2)
                {
                    UInt32 realStartIP = TuningUtil.IP2Int(realIPRange[0]);
                    UInt32 mappedStartIP = TuningUtil.IP2Int(mappedIPRange[0]);

                    // The arithmetic is on UInt32. In the default unchecked context, subtracting
                    // first can wrap below zero, but adding the mapped start wraps back. The
                    // result is the same as applying the signed offset, provided it fits in 32
                    // bits.
                    UInt32 newStartIP = TuningUtil.IP2Int(startEndAddr[0]) - realStartIP + mappedStartIP;
                    UInt32 newEndIP = TuningUtil.IP2Int(startEndAddr[1]) - realStartIP + mappedStartIP;

                    String newStartEnd = TuningUtil.Int2IP(newStartIP)
                        + "-" + TuningUtil.Int2IP(newEndIP);

                    // Joining and splitting again yields a new two-element array in the same shape
                    // as the input.
                    return newStartEnd.Split('-');

                }
            }
            return startEndAddr;
        }

        // To set Mapped-Address-Name = Mapped-Address-IP
        public string GenerateVIPFirewallPolicyDstAddr()
        {
            // Turns the policy's first destination into VIPs. Their external addresses are shifted
            // by CalculateMappedAddress and their internal start is the real address. A
            // multi-range destination yields one VIP per flattened member inside a VIP group, a
            // single range yields one VIP, and anything else returns an empty string. It reads
            // fwRule, not a clone, so it uses fwRule's current first destination and first source
            // interface.
            try
            {
                // check dst range 
                List<String> listPolicyDstRealRange
                = natBase._FWAddressCollections.GetRangeFormatAddress(fwRule.listDstAddr[0]);
                // More than one range means the destination holds several ranges, so its flattened
                // members are turned into VIPs one by one.
                if (listPolicyDstRealRange.Count > 1)
                {
                    VIPGroup vipGroup = new VIPGroup();
                    vipGroup.Name = "vipgroup-" + fwRule.listDstAddr[0];
                    vipGroup.MemberList = new List<String>();
                    // we should not apply any or policy interface to VIP
                    vipGroup.ExtIntf = "any";

                    List<String> listPolicyDstRealFlat
                        = natBase._FWAddressCollections.FlatAddress(fwRule.listDstAddr[0]);
                    foreach (String addr in listPolicyDstRealFlat)
                    {// for each flat addr
                        List<String> listTmp
                            = natBase._FWAddressCollections.GetRangeFormatAddress(addr);
                        String realAddr = listTmp[0];
                        String[] realIPRange = realAddr.Split('-');
                        // A member that does not split into a start-end pair is logged and
                        // skipped. The group can therefore end up with fewer members than the
                        // object, or with none.
                        if (realIPRange.Length != 2)
                        {
                            ConverterManager.Instance.CurrentLogger
                                        .Error("Illegal destination address " + addr + "\r\n");
                            continue;
                        }

                        String[] newIPRangeString = CalculateMappedAddress(realIPRange);
                        
                        VIP vip = new VIP();
                        // The VIP name is built only from the shifted start address.
                        vip.Name = "vip-" + newIPRangeString[0];
                        vip.ExtIPStart = newIPRangeString[0];
                        vip.ExtIPEnd = newIPRangeString[1];
                        // The external interface is the policy's first source interface.
                        vip.ExtInterface = fwRule.listSrcIntf[0];
                        vip.MappedIPStart = realIPRange[0];

                        // Going by the branch below, CheckDuplicateVIP returns an existing VIP's
                        // name on a match and an empty string otherwise. On a match, that existing
                        // name goes into the group and no new VIP is inserted.
                        String strCheckVIP = natBase.CheckDuplicateVIP(vip);// object is duplicated
                        if(string.IsNullOrEmpty(strCheckVIP))
                        {
                            natBase.InsertNatVIP(vip.Name, vip);
                            vipGroup.MemberList.Add(vip.Name);
                        }
                        else
                        {
                            vipGroup.MemberList.Add(strCheckVIP);
                        }
                        
                    }
                    // The group is inserted even when every member was skipped.
                    natBase.InsertNatVIPGroup(vipGroup.Name, vipGroup);
                    return vipGroup.Name;
                }
                else if (listPolicyDstRealRange.Count == 1)
                {
                    // A single range produces one VIP and returns its name, or the name of the
                    // duplicate that was found.
                    String realAddr = listPolicyDstRealRange[0];
                    String[] realIPRange = realAddr.Split('-');
                    if (realIPRange.Length == 2)
                    {
                        String[] newIPRangeString = CalculateMappedAddress(realIPRange);
                      
                        VIP vip = new VIP();
                        vip.Name = "vip-" + newIPRangeString[0];
                        vip.ExtIPStart = newIPRangeString[0];
                        vip.ExtIPEnd = newIPRangeString[1];    
                        vip.ExtInterface = fwRule.listSrcIntf[0];
                        vip.MappedIPStart = realIPRange[0];

                        String strCheckVIP = natBase.CheckDuplicateVIP(vip); // object i duplicated

                        if (string.IsNullOrEmpty(strCheckVIP))
                        {
                            natBase.InsertNatVIP(vip.Name, vip);
                            return vip.Name;
                        }
                        else
                        {
                            return strCheckVIP;
                        }
                    }
                }
                // Reached when the destination expands to no ranges, or its single range has no
                // '-'. The callers in this class then place this empty string in the destination
                // list.
                return "";
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Builds one VIP per overlap range, mapped through CalculateMappedAddress, and returns
        /// their names in input order. Where CheckDuplicateVIP finds a duplicate, its name is
        /// reused. Malformed ranges are logged and skipped, so the result can be shorter than the
        /// input, and an empty input returns an empty list.
        /// </summary>
        public List<String> GenerateVIPOverlap(List<String> overlap)
        {
            try
            {
                List<String> listVIP = new List<string>();

                foreach(String rangeAddr in overlap)
                {                                        
                    List<String> listTmp
                            = natBase._FWAddressCollections.GetRangeFormatAddress(rangeAddr);
                    // Only the first range of each entry is used.
                    String realAddr = listTmp[0];
                    String[] realIPRange = realAddr.Split('-');
                    if (realIPRange.Length != 2)
                    {
                        ConverterManager.Instance.CurrentLogger
                                    .Error("Illegal destination address " + rangeAddr + "\r\n");
                        continue;
                    }

                    String[] newIPRangeString = CalculateMappedAddress(realIPRange);
                    
                    VIP vip = new VIP();
                    vip.Name = "vip-" + newIPRangeString[0];
                    vip.ExtIPStart = newIPRangeString[0];
                    vip.ExtIPEnd = newIPRangeString[1];
                    vip.ExtInterface = fwRule.listSrcIntf[0];
                    vip.MappedIPStart = realIPRange[0];

                    String strCheckVIP = natBase.CheckDuplicateVIP(vip);// object is duplicated
                    if (string.IsNullOrEmpty(strCheckVIP))
                    {
                        natBase.InsertNatVIP(vip.Name, vip);
                        listVIP.Add(vip.Name);
                    }
                    else
                    {
                        listVIP.Add(strCheckVIP);
                    }
                }
                return listVIP;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

        /*
         a : interface ok 
         b: DST: list of members DST IP  ALl  
         c: destination:  'all' -NAT'DST'is 'all'    
         d: service 'any'*/

        public bool ApplySourceContent_1_7(String package)
        {

            // Reverse containment match. It edits fwRule in place with no insert, replacing its
            // destination with the VIP or VIP group built for that destination. The interfaces are
            // merged on fwRule before the VIP call, so GenerateVIPFirewallPolicyDstAddr reads the
            // rule after the merge.
            if (!TwiceNat_Policy_1_7())
            {
                return false;
            }

            MergeInterface(fwRule, natTwice.MappedIF, natTwice.RealIF, true);


            // No UpdateNATType call is made on this path, unlike 1_5 and 1_6.
            String vipGroup = GenerateVIPFirewallPolicyDstAddr();
            fwRule.listDstAddr.Clear();
            fwRule.listDstAddr.Add(vipGroup);
            
            fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;

            return true;
        }
        /*
         a : interface ok 
         b: DST: list of members DST IP not equal with any/all/overlap
         c: destination:  any - NAT'DST'is 'all'    
         d: service any
        */
        public bool ApplySourceContent_1_8(String package)
        {
            if (!TwiceNat_Policy_1_8())
            {
                return false;
            }

            // Reverse overlap match. It works on a clone and chooses how to build the destination
            // by case below.
            PolicyOrg clone = fwRule.Clone();

            MergeInterface(clone, natTwice.MappedIF, natTwice.RealIF, true);

            // dispatch real-range and all-range
            String tmp = "";
            // A destination of "all" only gets here when RestrictedAddressMatch is off, and it is
            // replaced by the NAT's central VIP.
            if (clone.listDstAddr.Contains("all"))
            {
                tmp = GenerateVIPMapped2Real();
                clone.listDstAddr.Clear();
                clone.listDstAddr.Add(tmp);
                clone.UpdateNATType(false, true, SNATType.Non);
            }
            else
            {
                // CalculateAddress narrows the destination against SrcRealAddr. If the result
                // still names SrcRealAddr, the whole NAT object is covered and its central VIP is
                // used. If the result equals the current destination list, per-range VIPs come
                // from GenerateVIPFirewallPolicyDstAddr. Otherwise each overlap piece gets its own
                // VIP.
                List<string> overlap = CalculateAddress(natTwice.SrcRealAddr, clone.listDstAddr);
                if(overlap.Contains(natTwice.SrcRealAddr))
                {
                    tmp = GenerateVIPMapped2Real();
                    clone.listDstAddr.Clear();
                    clone.listDstAddr.Add(tmp);
                    clone.UpdateNATType(false, true, SNATType.Non);
                }
                else if (TuningUtil.ListEqual(overlap, clone.listDstAddr))
                {
                    // This branch leaves the NAT type untouched. It builds from fwRule's first
                    // destination and first source interface, not from the clone's.
                    tmp = GenerateVIPFirewallPolicyDstAddr();
                    clone.listDstAddr.Clear();
                    clone.listDstAddr.Add(tmp);
                }
                else
                {
                    clone.listDstAddr = GenerateVIPOverlap(overlap);
                    clone.UpdateNATType(false, true, SNATType.Non);
                }
            }
            

            clone.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;

            InsertNatPolicy(package, fwRule.strOrigName, clone);

            return true;
        }


        /*
         a : interface ok
          b: SRC: list-of-members-SRC-IP (names) -  NAT-SRC  is name only
          c: destination:  list-of-members  dst-ip names  - NAT'DST'is named/nameonly
          d: service 'any'
         */
        public bool ApplySourceExact_2_1(String package)
        {
            // Forward match with a NAT destination. The clone's source stays as it was matched
            // exactly, and its destination is narrowed by CalculateAddress against DstRealAddr.
            if (!TwiceNat_Policy_2_1())
            {
                return false;
            }

            PolicyOrg clone = fwRule.Clone();
         
            // interface
            MergeInterface(clone, natTwice.RealIF, natTwice.MappedIF, true);
            // src address & dst address
            clone.listDstAddr = CalculateAddress(natTwice.DstRealAddr, clone.listDstAddr);
            if (natTwice.SrcMappedType == "interface")
            {
                clone.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                String vip = GenerateVIPMapped2Real();
                clone.UpdateNATType(true, false, SNATType.Interface);
                if (clone.listImpliedObject == null)
                {
                    clone.listImpliedObject = new List<String>();
                }
                clone.listImpliedObject.Add(vip);
            }

            MergeService(clone, natTwice.DstRealServ);

            clone.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, clone);
            return true;
        }
        /*
         a : interface ok 
         b: SRC: list-of-members-SRC-IP (names) -  NAT-SRC  is name  same name/content-different
         c: destination:  list-of-members  dst-ip ...  - NAT'DST'is same name/content-different
         d: service 'any'
          */
        public bool ApplySourceExact_2_2(String package)
        {
           
            // Name match: the source is replaced by GetOverlapAddressName for SrcRealAddr and the
            // single source name, and the destination is narrowed against DstRealAddr.
            if (!TwiceNat_Policy_2_2())
            {
                return false;
            }

            PolicyOrg clone = fwRule.Clone();

            // interface           
            MergeInterface(clone, natTwice.RealIF, natTwice.MappedIF, true);
            // src address & dst address
            clone.listSrcAddr = GetOverlapAddressName(natTwice.SrcRealAddr, clone.listSrcAddr[0]);
            clone.listDstAddr = CalculateAddress(natTwice.DstRealAddr, clone.listDstAddr);
            if (natTwice.SrcMappedType == "interface")
            {
                clone.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                String vip = GenerateVIPMapped2Real();
                clone.UpdateNATType(true, false, SNATType.Interface);
                if (clone.listImpliedObject == null)
                {
                    clone.listImpliedObject = new List<String>();
                }
                clone.listImpliedObject.Add(vip);
            }
            MergeService(clone, natTwice.DstRealServ);

            clone.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, clone);

            return true;
        }
        /*
        a : interface ok
        b: SRC: list-of-members-SRC-IP (contained by) -  NAT-SRC containe
        c: destination:  list-of-members  dst-ip ...  - NAT'DST'is same name/content-different
        d: service 'any'
         */
        public bool ApplySourceContent_2_3(String package)
        { 
            // A contained source is kept as it is, and only the destination is narrowed against
            // DstRealAddr.
            if (!TwiceNat_Policy_2_3())
            {
                return false;
            }

            PolicyOrg clone = fwRule.Clone();

            // interface           
            MergeInterface(clone, natTwice.RealIF, natTwice.MappedIF, true);
            // src address & dst address
            clone.listDstAddr = CalculateAddress(natTwice.DstRealAddr, clone.listDstAddr);
            if (natTwice.SrcMappedType == "interface")
            {
                clone.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                String vip = GenerateVIPMapped2Real();
                clone.UpdateNATType(true, false, SNATType.Interface);
                if (clone.listImpliedObject == null)
                {
                    clone.listImpliedObject = new List<String>();
                }
                clone.listImpliedObject.Add(vip);
            }
            MergeService(clone, natTwice.DstRealServ);

            clone.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, clone);

            return true;
        }

        /*
         a : interface ok
         b: SRC:  list-of-members-SRC-IP Overlap with NAT-SRC  content
         c: destination:  list-of-members  dst-ip ...  - NAT'DST'is same name/content-different
         d: service 'any'
         */
        public bool ApplySourceContent_2_4(String package)
        {
            // When RestrictedAddressMatch is set, a source of "all" has already been rejected by
            // the predicate. Otherwise CalculateAddress receives the source list as it is,
            // including "all".
            if (!TwiceNat_Policy_2_4())
            {
                return false;
            }

            PolicyOrg clone = fwRule.Clone();

            MergeInterface(clone, natTwice.RealIF, natTwice.MappedIF, true);
            // The source is narrowed against SrcRealAddr and the destination against
            // DstRealAddr.
            clone.listSrcAddr = CalculateAddress(natTwice.SrcRealAddr, clone.listSrcAddr);
            clone.listDstAddr = CalculateAddress(natTwice.DstRealAddr, clone.listDstAddr);
            if (natTwice.SrcMappedType == "interface")
            {
                clone.UpdateNATType(true, false, SNATType.Interface);
            }
            else
            {
                String vip = GenerateVIPMapped2Real();
                clone.UpdateNATType(true, false, SNATType.Interface);
                if (clone.listImpliedObject == null)
                {
                    clone.listImpliedObject = new List<String>();
                }
                clone.listImpliedObject.Add(vip);
            }
            MergeService(clone, natTwice.DstRealServ);

            clone.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;

            InsertNatPolicy(package, fwRule.strOrigName, clone);

            return true;
        }

        /*
         a : interface ok 
         b: SRC: list-of-members-SRC-IP (names) -  NAT-SRC  is name  same name/content-different
         c: destination:  list-of-members  dst-ip ...  - NAT'DST'is same name/content-different
         d: service 'any'
          */
        public bool ApplySourceContent_2_5(String package)
        {
    
            // Reverse match with a NAT destination. When the policy source names DstRealAddr
            // exactly, fwRule is edited in place and nothing is inserted. Otherwise a clone with
            // its source narrowed against DstRealAddr is inserted. Both paths point the
            // destination at the central VIP and use SNATType.Non.
            if (!TwiceNat_Policy_2_5())
            {
                return false;
            }
            // Exact list membership is checked again here, because the predicate's cascade can
            // also pass on "all", "any", names, containment or overlap.
            if (fwRule.listSrcAddr.Contains(natTwice.DstRealAddr))
            {
                MergeInterface(fwRule, natTwice.MappedIF, natTwice.RealIF, true);
                String vip = GenerateVIPMapped2Real();
                fwRule.listDstAddr.Clear();
                fwRule.listDstAddr.Add(vip);
                fwRule.UpdateNATType(false, true, SNATType.Non);
                fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            }
            else
            {
                PolicyOrg clone = fwRule.Clone();

                MergeInterface(clone, natTwice.MappedIF, natTwice.RealIF, true);
                clone.listSrcAddr = CalculateAddress(natTwice.DstRealAddr, clone.listSrcAddr);
                String vip = GenerateVIPMapped2Real();
                clone.listDstAddr.Clear();
                clone.listDstAddr.Add(vip);
                clone.UpdateNATType(false, true, SNATType.Non);
                clone.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment; 
                InsertNatPolicy(package, fwRule.strOrigName, clone);
            }
            return true;
        }
        /*
        a : interface ok
        b: SRC: list-of-members-SRC-IP (names) -  NAT-SRC  is name  same name/content-different
        c: destination:  list-of-members  dst-ip ...  - NAT'DST'is same name/content-different
        d: service 'any'
         */
        public bool ApplySourceContent_2_6(String package)
        {
            // Always works on a clone: the source is narrowed against DstRealAddr and the
            // destination is pointed at the central VIP.
            if (!TwiceNat_Policy_2_6())
            {
                return false;
            }

            PolicyOrg clone = fwRule.Clone();

            MergeInterface(clone, natTwice.MappedIF, natTwice.RealIF, true);
            clone.listSrcAddr = CalculateAddress(natTwice.DstRealAddr, clone.listSrcAddr);
            String vip = GenerateVIPMapped2Real();
            clone.listDstAddr.Clear();
            clone.listDstAddr.Add(vip);
            // try Non SNAT
            clone.UpdateNATType(false, true, SNATType.Non);
            clone.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, clone);
            
            return true;
        }
        /*
        a : interface ok
        b: SRC: list-of-members-SRC-IP (names) -  NAT-SRC containe
        c: destination:  list-of-members  dst-ip names  - NAT'DST'is ANY;
        d: service 'any'
         */
        public bool ApplySourceContent_2_7(String package)
        {
            // Edits fwRule in place with no insert. The source is narrowed against DstRealAddr,
            // and the destination is replaced by the VIP or VIP group built from the rule's first
            // destination. The NAT type is not updated.
            if (!TwiceNat_Policy_2_7())
            {
                return false;
            }

            MergeInterface(fwRule, natTwice.MappedIF, natTwice.RealIF, true);
            fwRule.listSrcAddr = CalculateAddress(natTwice.DstRealAddr, fwRule.listSrcAddr);
            String vip = GenerateVIPFirewallPolicyDstAddr();
            fwRule.listDstAddr.Clear();
            fwRule.listDstAddr.Add(vip);
            fwRule.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            return true;
        }

        /*
         a : interface ok
         b: SRC:  list-of-members-SRC-IP Overlap with NAT-SRC  content;
         c: destination:  list-of-members  dst-ip ...  - NAT'DST'is any
         d: service 'any'
         */
        public bool ApplySourceContent_2_8(String package)
        {
          
            // Clones the policy and narrows its source. A destination of "all" gets the central
            // VIP and SNATType.Non. Any other destination gets VIPs built from fwRule's first
            // destination, with the NAT type left untouched.
            if (!TwiceNat_Policy_2_8())
            {
                return false;
            }

            PolicyOrg clone = fwRule.Clone();

            MergeInterface(clone, natTwice.MappedIF, natTwice.RealIF, true);
            clone.listSrcAddr = CalculateAddress(natTwice.DstRealAddr, clone.listSrcAddr);
            String vip = "";
            if (clone.listDstAddr.Contains("all"))
            {
                vip = GenerateVIPMapped2Real();
                clone.UpdateNATType(false, true, SNATType.Non);
            }
            else
            {
                vip = GenerateVIPFirewallPolicyDstAddr();
            }
            clone.listDstAddr.Clear();
            clone.listDstAddr.Add(vip);

            clone.strAutoGenComment = fwRule.strComment + " applied by " + natTwice.Comment;
            InsertNatPolicy(package, fwRule.strOrigName, clone);

            return true;
        }
        #endregion
        #region twice_nat_processing
        /// <summary>
        /// Tries the appliers in the same order that CheckOverlap tests the predicates, stops at
        /// the first one that returns true and returns listNatPolicy. This method does not itself
        /// test for Off or an "any" real source; those gates are in CheckOverlap. The name-level
        /// appliers run at any depth. If none applies, listNatPolicy is returned as it is.
        /// </summary>
        public List<PolicyOrg> ApplyTwiceNatByRuleSet(String package)
        {
            try{

                // apply 
                // Both Name and Content support
                // Source Exactly
                
                if (ApplySourceExactly_1_1(package))
                {
                    // Returning at the first success means one NAT rule rewrites the policy at
                    // most once per call. The in-place paths (1_5, 1_7, the exact branch of 2_5,
                    // and 2_7) change fwRule and call no InsertNatPolicy.
                    return listNatPolicy;
                }

                if (ApplySourceExactly_1_2(package))
                {
                    return listNatPolicy;

                }

                if (ApplySourceContent_1_5(package))
                {
                    return listNatPolicy;
                }
                if (ApplySourceContent_1_6(package))
                {
                    return listNatPolicy;
                }
                            
                // Source && Destination Exactly               
                if (ApplySourceExact_2_1(package))
                {
                    return listNatPolicy;
                }

                if (ApplySourceExact_2_2(package))
                {
                    return listNatPolicy;
                }

                if (ApplySourceContent_2_5(package))
                {
                    return listNatPolicy;
                }
                if (ApplySourceContent_2_6(package))
                {
                    return listNatPolicy;
                }

                // Name && Content

                if (natMergeDepth == NATMergeDepth.Content)
                {                    
                    // Content-level appliers run only at Content depth and only after every
                    // name-level applier has returned false, as in CheckOverlap.
                    if (ApplySourceContent_1_3(package))
                    {
                        return listNatPolicy;
                    }
                    if (ApplySourceContent_1_4(package))
                    {
                        return listNatPolicy;
                    }
                    if (ApplySourceContent_1_7(package))
                    {
                        return listNatPolicy;
                    }
                    if (ApplySourceContent_1_8(package))
                    {
                        return listNatPolicy;
                    }


                    if (ApplySourceContent_2_3(package))
                    {
                        return listNatPolicy;
                    }
                    if (ApplySourceContent_2_4(package))
                    {
                        return listNatPolicy;
                    }
                    if (ApplySourceContent_2_7(package))
                    {
                        return listNatPolicy;
                    }
                    if (ApplySourceContent_2_8(package))
                    {
                        return listNatPolicy;
                    }            
                        
                }
        
            }
            catch (Exception ex)
            {
                // Exceptions from any applier or VIP builder are logged here and thrown again. An
                // applier that had already merged interfaces on fwRule before the failure leaves
                // that change in place.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
                        
            return listNatPolicy;
        }
        #endregion
    }
}
