/*
 * Decides how one central source-NAT rule applies to one converted firewall policy. It then either
 * edits that policy for interface source NAT or inserts narrowed copies of it. The
 * SourceRuleNat_Policy_* predicates test source, destination and service by name, by wildcard or
 * by content, and change nothing. CheckOverlap runs them only for a yes or no answer.
 * ApplySourceNatByRuleSet runs the paired Apply* methods in a fixed order and stops at the first
 * that returns true. The Calculate* and Generate* helpers narrow address and service lists and
 * register new objects through natBase, using the rule, policy and depth the constructor stores.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using DevComponents.DotNetBar;
using DalneTec.Utils;


namespace DalneTec
{
    namespace Model.Tuning
    {
        /// <summary>
        /// Matches one central source-NAT rule against one converted policy. The policy is updated
        /// in place when it matches whole; otherwise a narrowed clone is inserted. Rule sets are
        /// tried in a fixed order and the first match wins.
        /// </summary>
        public class CKPRuleNatCentralSourceHelper: CKPRuleNatHelper
        {
            /// <summary>
            /// Builds a helper for one rule and policy pair. Base must be a NATTuningCheckpoint.
            /// For any other type the as cast yields null, and the depth lookup below then throws
            /// NullReferenceException. The depth table must also hold an entry for
            /// NATType.CheckpointRule, or the indexer throws KeyNotFoundException before the helper
            /// is usable.
            /// </summary>
            public CKPRuleNatCentralSourceHelper(CKPRuleNat nat, PolicyOrg policy, NATTuningBase Base)
            {
                natRule = nat;
                fwRule = policy;
                // natBase is where every helper below goes for address and service lookups, range
                // conversion and flattening. It is also where they register the pools, hosts,
                // ranges, services and VIPs they generate.
                natBase = Base as NATTuningCheckpoint;
                // Each helper starts with its own empty list. ApplySourceNatByRuleSet hands back
                // this same list object, not a copy, so whatever it holds when that method returns
                // is what the caller sees.
                listNatPolicy = new List<PolicyOrg>();
                // The merge depth is read once here and gates everything else. Unknown disables
                // matching, Name allows only the object-name rule sets, and Content adds the
                // address and service content rule sets.
                natMergeDepth = natBase.CKPNatMergeDepth[NATType.CheckpointRule];

                // The pre-split source list is snapshotted only when nothing was recorded yet.
                // Later split branches remove the NAT source from listSrcAddr, so an earlier
                // snapshot must not be overwritten when another helper is built for the same
                // policy.
                if (fwRule.listOrigSrcAddr.Count == 0)
                {
                    // The List constructor copies the entries, so the snapshot stays intact when
                    // ApplySourceContentMatch_2_4 later removes the NAT source from listSrcAddr.
                    // Example: sources [net-a, net-b] are snapshotted, and after a split leaves
                    // [net-b], listOrigSrcAddr still reads [net-a, net-b].
                    fwRule.listOrigSrcAddr = new List<string>(fwRule.listSrcAddr);
                }
            }

            /// <summary>
            /// First test in both CheckOverlap and ApplySourceNameMatch_1_1. List.Contains compares
            /// strings ordinally, so names that differ only by case do not match. Example: policy
            /// source [web], destination [db] and service [http] against a NAT rule of web, db and
            /// http gives true. Adding a second service to the policy makes the count test fail,
            /// and the method returns false.
            /// </summary>
            private bool SourceRuleNat_Policy_1_1()
            {
                // Rule set 1_1 is an exact match. Source, destination and service each hold
                // exactly one object, and it is the NAT rule's object by name.
                bool bMatchSourceAddr = ((fwRule.listSrcAddr.Count == 1) && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr)) ? true : false;
                // The destination must also be the one NAT destination by name. A policy
                // destination of "all" fails here even when the NAT destination is "Any", since
                // this rule set accepts no wildcard.
                bool bMatchDestAddr = ((fwRule.listDstAddr.Count == 1) && fwRule.listDstAddr.Contains(natRule.DstOrigAddr)) ? true : false;
                // The service needs the same one-object, same-name match, so a NAT service of
                // "Any" fails here and is left to rule set 2_1.
                bool bMatchService = ((fwRule.listService.Count == 1) &&fwRule.listService.Contains(natRule.OrigService)) ? true : false;
                if (bMatchSourceAddr && bMatchDestAddr && bMatchService)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Differs from 1_1 only in the service test. Example: policy service [https] with NAT
            /// service "Any" matches here, and so does policy service [ANY] with NAT service http.
            /// Two specific services that differ, such as https and http, fail here and fall
            /// through to the 3_x tests, which compare services by name.
            /// </summary>
            private bool SourceRuleNat_Policy_2_1()
            {
                // Rule set 2_1 needs single-object source and destination lists that equal the NAT
                // objects by name. Service matches only when either side is a wildcard.
                bool bMatchSourceAddr = ((fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr)) && (fwRule.listSrcAddr.Count == 1)) ? true : false;
                // Same exact destination rule as 1_1: exactly one entry, equal to the NAT
                // destination by name.
                bool bMatchDestAddr = ((fwRule.listDstAddr.Contains(natRule.DstOrigAddr)) && (fwRule.listDstAddr.Count == 1)) ? true : false;
                // The two sides spell wildcards differently. Policy lists use "all" for address
                // and "ANY" for service, while NAT rule fields use "Any". Every wildcard test here
                // checks the right spelling for its side.
                bool bMatchService = ((fwRule.listService.Contains("ANY")) || natRule.OrigService.Equals("Any")) ? true : false;
                if (bMatchSourceAddr && bMatchDestAddr && bMatchService)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Used by CheckOverlap and by ApplySourceContentMatch_2_2, and both reach it only at
            /// Content depth. The source must still be the single NAT source by name, so only the
            /// destination side is loosened.
            /// </summary>
            private bool SourceRuleNat_Policy_2_2()
            {
                bool bMatchSourceAddr = ((fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr)) && (fwRule.listSrcAddr.Count == 1)) ? true : false;
                // Rule set 2_2 relaxes only the destination, which may overlap by address content
                // rather than by name.
                bool bMatchDestAddr = CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
                // This service test is the same wildcard rule used by every 2_x rule set and by
                // 4_1. It passes on a policy "ANY" anywhere in the list, or on a NAT service of
                // exactly "Any".
                bool bMatchService = ((fwRule.listService.Contains("ANY")) || natRule.OrigService.Equals("Any")) ? true : false;
                if (bMatchSourceAddr && bMatchDestAddr && bMatchService)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Used by CheckOverlap and ApplySourceContentMatch_2_3. Example: a policy with source
            /// [web], destination [all] and service [ANY] matches a NAT rule with source web and
            /// destination db, because the policy destination is the wildcard.
            /// </summary>
            private bool SourceRuleNat_Policy_2_3()
            {
                // Count is checked before Contains here, the reverse of 2_1. Both must hold, so
                // the result is the same.
                bool bMatchSourceAddr = ((fwRule.listSrcAddr.Count == 1) && (fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr))) ? true : false;
                // Rule set 2_3 fixes the source by name and accepts a wildcard destination on
                // either side.
                bool bMatchDestAddr = ((fwRule.listDstAddr.Contains("all") || natRule.DstOrigAddr.Equals("Any")) ) ? true : false;
                // Contains("ANY") is true even when "ANY" sits beside other services, so a list
                // such as [ANY, http] still counts as a wildcard.
                bool bMatchService = ((fwRule.listService.Contains("ANY")) || natRule.OrigService.Equals("Any")) ? true : false;
                if (bMatchSourceAddr && bMatchDestAddr && bMatchService)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Used by CheckOverlap and ApplySourceContentMatch_2_4. Unlike 2_3, the policy may
            /// hold several sources. A rule with source net-a can therefore match a policy with
            /// sources [net-a, net-b], destination [all] and service [ANY].
            /// </summary>
            private bool SourceRuleNat_Policy_2_4()
            {
                // Rule set 2_4 needs the NAT source found among the policy sources by name, with a
                // wildcard destination and service.
                bool bMatchSourceAddr = CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                // The destination wildcard accepts either a policy "all" or a NAT destination of
                // "Any". ApplySourceContentMatch_2_4 uses the first case to narrow its clone's
                // destination to the NAT destination.
                bool bMatchDestAddr = ((fwRule.listDstAddr.Contains("all")) || natRule.DstOrigAddr.Equals("Any")) ? true : false;
                bool bMatchService = ((fwRule.listService.Contains("ANY")) || natRule.OrigService.Equals("Any")) ? true : false;
                if (bMatchSourceAddr && bMatchDestAddr && bMatchService)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Used by CheckOverlap and ApplySourceContentMatch_2_5. Because the source was not
            /// matched by name, that method narrows the clone's source with CalculateAddress
            /// instead of copying the NAT source.
            /// </summary>
            private bool SourceRuleNat_Policy_2_5()
            {
                // Rule set 2_5 is like 2_4, but the source matches by address content instead of
                // by name.
                bool bMatchSourceAddr = CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                bool bMatchDestAddr = ((fwRule.listDstAddr.Contains("all")) || natRule.DstOrigAddr.Equals("Any")) ? true : false;
                bool bMatchService = ((fwRule.listService.Contains("ANY")) || natRule.OrigService.Equals("Any")) ? true : false;
                if (bMatchSourceAddr && bMatchDestAddr && bMatchService)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Used by CheckOverlap at both depths and by ApplySourceNameMatch_2_6. Both addresses
            /// go through CheckAddressName, so a match here does not by itself mean either NAT name
            /// is listed directly in the policy. ApplySourceNameMatch_2_6 tests that separately.
            /// </summary>
            private bool SourceRuleNat_Policy_2_6()
            {
                bool bMatchSourceAddr = CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                // Rule set 2_6 matches both addresses by name inside lists that may hold several
                // objects.
                bool bMatchDestAddr = CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);
                bool bMatchService = ((fwRule.listService.Contains("ANY")) || natRule.OrigService.Equals("Any")) ? true : false;
                if (bMatchSourceAddr && bMatchDestAddr && bMatchService)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Source by name, destination by content, wildcard service. Used by CheckOverlap and
            /// ApplySourceContentMatch_2_7, which keeps the NAT source alone and narrows the
            /// destination.
            /// </summary>
            private bool SourceRuleNat_Policy_2_7()
            {
                bool bMatchSourceAddr = CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                bool bMatchDestAddr = CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
                bool bMatchService = ((fwRule.listService.Contains("ANY")) || natRule.OrigService.Equals("Any")) ? true : false;
                if (bMatchSourceAddr && bMatchDestAddr && bMatchService)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// The mirror of 2_7: source by content, destination by name, wildcard service.
            /// ApplySourceContentMatch_2_8 narrows the source and replaces the destination with the
            /// NAT destination.
            /// </summary>
            private bool SourceRuleNat_Policy_2_8()
            {
                bool bMatchSourceAddr = CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                bool bMatchDestAddr = CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);
                bool bMatchService = ((fwRule.listService.Contains("ANY")) || natRule.OrigService.Equals("Any")) ? true : false;
                if (bMatchSourceAddr && bMatchDestAddr && bMatchService)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Used by CheckOverlap and ApplySourceContentMatch_2_9. Example: a policy with source
            /// [all] and destination [db, web] matches a NAT rule whose destination is db, whatever
            /// its source. Contains finds db among several entries.
            /// </summary>
            private bool SourceRuleNat_Policy_2_9()
            {
                // Rule set 2_9 needs a wildcard source on either side and the NAT destination
                // listed by name. The destination list size is not restricted.
                bool bMatchSourceAddr = (fwRule.listSrcAddr.Contains("all") || natRule.SrcOrigAddr.Equals("Any")) ? true : false;
                // A plain Contains, so the NAT destination must appear under its exact name. A
                // policy listing only a group that holds it does not pass here.
                bool bMatchDestAddr = (fwRule.listDstAddr.Contains(natRule.DstOrigAddr)) ? true : false;
                bool bMatchService = ((fwRule.listService.Contains("ANY")) || natRule.OrigService.Equals("Any")) ? true : false;
                if (bMatchSourceAddr && bMatchDestAddr && bMatchService)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Used by CheckOverlap and ApplySourceContentMatch_2_10. Example: a policy with source
            /// [all] and destination [db] matches a NAT rule with source net-a, destination db and
            /// service Any.
            /// </summary>
            private bool SourceRuleNat_Policy_2_10()
            {
                // Rule set 2_10 needs the policy source to be "all". A NAT source of "Any" alone
                // is not enough here, unlike 2_9.
                bool bMatchSourceAddr = fwRule.listSrcAddr.Contains("all");
                // The NAT "Any" test comes first, so CheckAddressName is not called at all when
                // the NAT destination is the wildcard. A policy destination of "all" is not
                // treated as a wildcard in this rule set.
                bool bMatchDestAddr = (natRule.DstOrigAddr.Equals("Any") || CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr)) ? true : false;
                bool bMatchService = ((fwRule.listService.Contains("ANY")) || natRule.OrigService.Equals("Any")) ? true : false;
                if (bMatchSourceAddr && bMatchDestAddr && bMatchService)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Used by CheckOverlap at both depths and by ApplySourceNameMatch_3_1. The addresses
            /// must match exactly as in 1_1 and 2_1. This set therefore catches a policy whose
            /// service list is not the single NAT service but still passes CheckServiceName.
            /// </summary>
            private bool SourceRuleNat_Policy_3_1()
            {
                bool bMatchSourceAddr = ((fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr)) && (fwRule.listSrcAddr.Count == 1)) ? true : false;
                bool bMatchDestAddr = ((fwRule.listDstAddr.Contains(natRule.DstOrigAddr)) && (fwRule.listDstAddr.Count == 1)) ? true : false;
                // The 3_x rule sets mirror the 2_x address tests but require a named service match
                // instead of a wildcard service.
                bool bMatchService = CheckServiceName();
                if (bMatchSourceAddr && bMatchDestAddr && bMatchService)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Like 2_2, with CheckServiceName in place of the service wildcard. Used by
            /// CheckOverlap and ApplySourceContentMatch_3_2.
            /// </summary>
            private bool SourceRuleNat_Policy_3_2()
            {
                bool bMatchSourceAddr = ((fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr)) && (fwRule.listSrcAddr.Count == 1)) ? true : false;
                bool bMatchDestAddr = CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
                bool bMatchService = CheckServiceName();
                if (bMatchSourceAddr && bMatchDestAddr && bMatchService)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Like 2_3, with the named service test. Used by CheckOverlap and
            /// ApplySourceContentMatch_3_3.
            /// </summary>
            private bool SourceRuleNat_Policy_3_3()
            {
                bool bMatchSourceAddr = ((fwRule.listSrcAddr.Count == 1) && (fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr))) ? true : false;
                // As in 2_3, either side may supply the wildcard destination: "all" on the policy
                // or "Any" on the NAT rule.
                bool bMatchDestAddr = ((fwRule.listDstAddr.Contains("all")  || natRule.DstOrigAddr.Equals("Any"))) ? true : false;
                bool bMatchService = CheckServiceName();
                if (bMatchSourceAddr && bMatchDestAddr && bMatchService)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Like 2_4, with the named service test. ApplySourceContentMatch_3_4 narrows the
            /// source, destination and service of its clone.
            /// </summary>
            private bool SourceRuleNat_Policy_3_4()
            {
                bool bMatchSourceAddr = CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                bool bMatchDestAddr = ((fwRule.listDstAddr.Contains("all")) || natRule.DstOrigAddr.Equals("Any")) ? true : false;
                bool bMatchService = CheckServiceName();
                if (bMatchSourceAddr && bMatchDestAddr && bMatchService)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Like 2_5, with the named service test. Used by CheckOverlap and
            /// ApplySourceContentMatch_3_5.
            /// </summary>
            private bool SourceRuleNat_Policy_3_5()
            {
                bool bMatchSourceAddr = CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                bool bMatchDestAddr = ((fwRule.listDstAddr.Contains("all")) || natRule.DstOrigAddr.Equals("Any")) ? true : false;
                bool bMatchService = CheckServiceName();
                if (bMatchSourceAddr && bMatchDestAddr && bMatchService)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Like 2_6, with the named service test. Used by CheckOverlap at both depths and by
            /// ApplySourceNameMatch_3_6.
            /// </summary>
            private bool SourceRuleNat_Policy_3_6()
            {
                bool bMatchSourceAddr = CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                bool bMatchDestAddr = CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);
                bool bMatchService = CheckServiceName();
                if (bMatchSourceAddr && bMatchDestAddr && bMatchService)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Like 2_7, with the named service test. It has no Apply method of its own:
            /// ApplySourceContentMatch_4_2 runs it after its own 4_2 test fails.
            /// </summary>
            private bool SourceRuleNat_Policy_3_7()
            {
                bool bMatchSourceAddr = CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                bool bMatchDestAddr = CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
                bool bMatchService = CheckServiceName();
                if (bMatchSourceAddr && bMatchDestAddr && bMatchService)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Like 2_8, with the named service test. ApplySourceContentMatch_4_2 tries it last,
            /// after 4_2 and 3_7 have both failed.
            /// </summary>
            private bool SourceRuleNat_Policy_3_8()
            {
                bool bMatchSourceAddr = CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                bool bMatchDestAddr = CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);
                bool bMatchService = CheckServiceName();
                if (bMatchSourceAddr && bMatchDestAddr && bMatchService)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Like 2_9, with the named service test. ApplySourceContentMatch_3_10 runs it only
            /// after the 3_10 test fails.
            /// </summary>
            private bool SourceRuleNat_Policy_3_9()
            {
                bool bMatchSourceAddr = (fwRule.listSrcAddr.Contains("all") || natRule.SrcOrigAddr.Equals("Any")) ? true : false;
                bool bMatchDestAddr = (fwRule.listDstAddr.Contains(natRule.DstOrigAddr)) ? true : false;
                bool bMatchService = CheckServiceName();
                if (bMatchSourceAddr && bMatchDestAddr && bMatchService)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Like 2_10, with the named service test. A policy source of "all" is still required,
            /// and a NAT source of "Any" alone does not pass.
            /// </summary>
            private bool SourceRuleNat_Policy_3_10()
            {
                bool bMatchSourceAddr = fwRule.listSrcAddr.Contains("all");
                bool bMatchDestAddr = (natRule.DstOrigAddr.Equals("Any") || CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr)) ? true : false;
                bool bMatchService = CheckServiceName();
                if (bMatchSourceAddr && bMatchDestAddr && bMatchService)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Used by CheckOverlap and ApplySourceContentMatch_4_1. That method narrows both
            /// addresses of its clone and keeps the policy services, since the service side here is
            /// a wildcard.
            /// </summary>
            private bool SourceRuleNat_Policy_4_1()
            {
                // Rule sets 4_1 and 4_2 accept content overlap on both addresses. They are the
                // loosest tests and are tried last.
                bool bMatchSourceAddr = CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                bool bMatchDestAddr = CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
                bool bMatchService = ((fwRule.listService.Contains("ANY")) || natRule.OrigService.Equals("Any")) ? true : false;
                if (bMatchSourceAddr && bMatchDestAddr && bMatchService)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// The loosest test: content on both addresses and the named service test. Used by
            /// CheckOverlap and by ApplySourceContentMatch_4_2, which also tries 3_7 and 3_8 under
            /// the same clone body.
            /// </summary>
            private bool SourceRuleNat_Policy_4_2()
            {
                bool bMatchSourceAddr = CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                bool bMatchDestAddr = CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
                bool bMatchService = CheckServiceName();
                if (bMatchSourceAddr && bMatchDestAddr && bMatchService)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Answers only whether some rule set would match; nothing is changed here. Returns
            /// false for an Unknown depth, and for an "all" source under restricted address
            /// matching.
            /// </summary>
            public override bool CheckOverlap()
            {
                // Off stops every test at once. A depth other than Off, Name or Content skips both
                // blocks below and ends in false.
                if (natMergeDepth == NATMergeDepth.Off)
                {
                    return false;
                }

                // A policy whose source is "all" only meets a NAT rule with a specific source by
                // widening. With restricted matching on, that pairing is refused outright, before
                // any rule set runs.
                if ((fwRule.listSrcAddr.Contains("all")) &&(natRule.SrcOrigAddr != "Any"))
                {
                    // The setting is read from the current convert job on each call, not stored in
                    // the helper. Example: a policy with source [all] and a NAT rule with source
                    // net-a give false here when the setting is on. When it is off, they go on to
                    // the rule sets.
                    bool bRestrictedAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                    if (bRestrictedAddressMatch)
                    {
                        // ApplySourceNatByRuleSet checks neither the Off depth nor this
                        // restriction. A caller that wants both gates applied must ask
                        // CheckOverlap first.
                        return false;
                    }
                }

                // This order must stay in step with ApplySourceNatByRuleSet. The five name checks
                // come first at either depth, and the content checks run only at Content depth.
                if ((natMergeDepth == NATMergeDepth.Name) || (natMergeDepth == NATMergeDepth.Content))
                {
                    // The five name tests run in the same order as their Apply methods in
                    // ApplySourceNatByRuleSet: 1_1, 2_1, 2_6, 3_1, 3_6.
                    if (SourceRuleNat_Policy_1_1())
                    {
                        return true;
                    }
                    if (SourceRuleNat_Policy_2_1())
                    {
                        return true;
                    }
                    if (SourceRuleNat_Policy_2_6())
                    {
                        return true;
                    }
                    if (SourceRuleNat_Policy_3_1())
                    {
                        return true;
                    }
                    if (SourceRuleNat_Policy_3_6())
                    {
                        return true;
                    }
                    // Content depth adds eighteen more predicate tests. 3_7, 3_8 and 3_9 appear
                    // here on their own, while ApplySourceNatByRuleSet reaches them only inside
                    // ApplySourceContentMatch_4_2 and ApplySourceContentMatch_3_10.
                    if (natMergeDepth == NATMergeDepth.Content)
                    {
                        // Each test below returns true on its first hit, so the later, looser
                        // tests are not evaluated.
                        if (SourceRuleNat_Policy_2_2())
                        {
                            return true;
                        }
                        if (SourceRuleNat_Policy_2_3())
                        {
                            return true;
                        }
                        if (SourceRuleNat_Policy_2_4())
                        {
                            return true;
                        }
                        if (SourceRuleNat_Policy_2_5())
                        {
                            return true;
                        }
                        if (SourceRuleNat_Policy_2_7())
                        {
                            return true;
                        }
                        if (SourceRuleNat_Policy_2_8())
                        {
                            return true;
                        }
                        if (SourceRuleNat_Policy_2_9())
                        {
                            return true;
                        }
                        if (SourceRuleNat_Policy_2_10())
                        {
                            return true;
                        }
                        // The named-service 3_x content tests follow the wildcard-service 2_x
                        // ones, as they do in ApplySourceNatByRuleSet.
                        if (SourceRuleNat_Policy_3_2())
                        {
                            return true;
                        }
                        if (SourceRuleNat_Policy_3_3())
                        {
                            return true;
                        }
                        if (SourceRuleNat_Policy_3_4())
                        {
                            return true;
                        }
                        if (SourceRuleNat_Policy_3_5())
                        {
                            return true;
                        }
                        if (SourceRuleNat_Policy_3_7())
                        {
                            return true;
                        }
                        if (SourceRuleNat_Policy_3_8())
                        {
                            return true;
                        }
                        // 3_9 is tested before 3_10 here, while ApplySourceContentMatch_3_10 tries
                        // 3_10 first.
                        if (SourceRuleNat_Policy_3_9())
                        {
                            return true;
                        }
                        if (SourceRuleNat_Policy_3_10())
                        {
                            return true;
                        }
                        if (SourceRuleNat_Policy_4_1())
                        {
                            return true;
                        }
                        if (SourceRuleNat_Policy_4_2())
                        {
                            return true;
                        }
                    }
                }
                // Reached when no rule set matched, or when the depth is none of Off, Name and
                // Content.
                return false;
            }

            /// <summary>
            /// Builds overload IP pools from the NAT translated source and attaches them to the
            /// given policy. A policy with no listPoolName gets an empty list first so the Contains
            /// checks below work.
            /// </summary>
            public void GenerateIPPool(PolicyOrg natpolicy)
            {
                if (natpolicy.listPoolName == null)
                    natpolicy.listPoolName = new List<string>();

                List<string> lstrange = new List<string>();
                lstrange = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.SrcTransAddr);

                foreach (string strRange in lstrange)
                {
                    // This one range value is handled apart from the others and never becomes a
                    // pool. Interface NAT is set for it only while nNATType is still 0. Any other
                    // value leaves the policy's NAT type as it is.
                    if (strRange == "0.0.0.0-0.0.0.0")
                    {
                        if (natpolicy.nNATType == 0)
                        {
                            natpolicy.UpdateNATType(true, false, SNATType.Interface);
                        }
                    }
                    else
                    {
                        string [] lstIP = strRange.Split('-');
                        // Entries that do not split into exactly two parts on '-' are skipped
                        // without creating a pool.
                        if (lstIP.Length == 2)
                        {
                            IPPool ipPool = new IPPool();
                            ipPool.Type = "overload";

                            if (lstIP[0].Equals(lstIP[1]))
                            {
                                ipPool.Name = "ippool-" + lstIP[0];
                                ipPool.StartIP = lstIP[0];
                                ipPool.EndIP = lstIP[0];
                            }
                            else
                            {
                                ipPool.Name = "ippool-" + strRange;
                                ipPool.StartIP = lstIP[0];
                                ipPool.EndIP = lstIP[1];
                            }

                            // The pool is inserted even when the policy already lists it; only the
                            // policy side is kept free of duplicate names.
                            natBase.InsertNatIPPool(ipPool.Name, ipPool);

                            // The pool type is updated only when a new pool name is added, so
                            // repeated ranges do not re-apply it.
                            if ((natpolicy.listPoolName.Count == 0) || (!natpolicy.listPoolName.Contains(ipPool.Name)))
                            {
                                natpolicy.listPoolName.Add(ipPool.Name);
                                natpolicy.UpdateNATType(true, false, SNATType.IPPool);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Turns one "start-end" range string into a named address object, registers it with
            /// natBase and returns its name. Input that does not split into exactly two parts
            /// creates nothing, and the initial value is returned. CalculateAddressContent calls it
            /// for overlap pieces that match no policy range exactly.
            /// </summary>
            public string GenerateAddressRange(string strRange)
            {
                string strAddr = "";
                string[] lstIP = strRange.Split('-');
                if (lstIP.Length == 2)
                {
                    if (lstIP[0].Equals(lstIP[1]))
                    {
                        Address ip = new Address();
                        ip.Name = "h-" + lstIP[0];
                        ip.IP = lstIP[0];
                        ip.Netmask = "255.255.255.255";
                        natBase.InsertNatAddressIP(ip.Name, ip);
                        strAddr = ip.Name;
                    }
                    else
                    {
                        AddressRange range = new AddressRange();
                        range.Name = "range-" + strRange;
                        range.IPStart = lstIP[0];
                        range.IPEnd = lstIP[1];
                        // The name is built only from the range text, so two calls for the same
                        // piece produce the same name.
                        natBase.InsertNatAddressRange(range.Name, range);
                        strAddr = range.Name;
                    }
                }

                return strAddr;
            }

            /// <summary>
            /// Reports whether one side's address ranges fully contain the other's. bUseNatAddr
            /// tells the caller which side to keep: true keeps the NAT address and false keeps the
            /// policy addresses. Only the first range of the NAT address is compared, so NAT
            /// objects that resolve to several ranges are judged by the first.
            /// </summary>
            public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, out bool bUseNatAddr)
            {
                // Default answer. CalculateAddressContent reads it only when the method returns
                // true.
                bUseNatAddr = true;

                List<string> lstrangeNat = new List<string>();
                // Ranges of the NAT object in the "start-end" form. Below, only lstrangeNat[0] is
                // compared against the overlap.
                lstrangeNat = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);

                // Set policy range
                List<string> lstrangePolicy = new List<string>();
                // Ranges from every policy object are pooled into one list, so inclusion is judged
                // against the policy as a whole, not object by object.
                foreach (string s in listPolicyAddr)
                {
                    List<string> range = natBase._FWAddressCollections.GetRangeFormatAddress(s);
                    lstrangePolicy.AddRange(range);
                }

                // Every branch below works from this overlap list, and its size picks the branch:
                // none, one piece, or several.
                List<string> listRangeOverlap = TuningUtil.GetListRangeOverlap(lstrangeNat, lstrangePolicy, true);

                // No overlap at all means no inclusion, and bUseNatAddr stays true although it is
                // not used.
                if (listRangeOverlap.Count == 0)
                {
                    return false;
                }
                else if (listRangeOverlap.Count == 1)
                {
                    if (lstrangeNat[0] == listRangeOverlap[0])
                    {
                        bUseNatAddr = true;
                        return true;
                    }
                    else
                    {
                        // The reverse case holds only when the policy resolves to exactly one
                        // range and that whole range is the overlap. The policy addresses are then
                        // the narrower side.
                        if (lstrangePolicy.Count == 1)
                        {
                            if (lstrangePolicy[0] == listRangeOverlap[0])
                            {
                                bUseNatAddr = false;
                                return true;
                            }
                        }
                    }
                }
                else if (listRangeOverlap.Count > 1)
                {
                    // Merge the overlap range
                    List<string> lstrange = TuningUtil.MergeListRangeOverlap(listRangeOverlap);
                    // Several overlap pieces may join into one span that covers the NAT range. For
                    // example, pieces .0-.9 and .10-.20 merge to .0-.20, which covers a NAT range
                    // of .5-.15.
                    if (lstrange.Count > 0)
                    {
                        // Each merged span is intersected with the first NAT range. If the result
                        // equals that NAT range, the span covers it whole.
                        foreach (string strRangeOverlap in lstrange)
                        {
                            string strUnionRange = TuningUtil.GetRangeOverlap(strRangeOverlap, lstrangeNat[0], true);
                            if (lstrangeNat[0].Equals(strUnionRange))
                            {
                                bUseNatAddr = true;
                                return true;
                            }
                        }
                    }

                    // Otherwise, the policy is inside the NAT only if every policy range appears
                    // among the overlap pieces.
                    List<string> lstrangeName = TuningUtil.GetListNameOverlap(lstrangePolicy, listRangeOverlap);
                    // Example: policy ranges [A, B], both found among the overlap pieces, give 2
                    // == 2, so the policy side is kept. If only A is found, 1 != 2 and the method
                    // falls through to false.
                    if (lstrangeName.Count == lstrangePolicy.Count)
                    {
                        bUseNatAddr = false;
                        return true;
                    }
                }

                // Reached for an overlap that covers neither side whole. For example, a single
                // overlap piece equal to neither the first NAT range nor a lone policy range.
                return false;
            }

            /// <summary>
            /// True when any NAT range meets any policy range, even partly. This is tested only
            /// after full inclusion was ruled out.
            /// </summary>
            public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr)
            {
                // Ranges are gathered the same way as in CheckAddressFullInclusive, so both
                // methods see the same overlap. CalculateAddressContent calls this one only after
                // full inclusion was refused, so true here means some overlap without full
                // inclusion.
                List<string> lstrangeNat = new List<string>();
                lstrangeNat = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);

                // Set policy range
                List<string> lstrangePolicy = new List<string>();
                foreach (string s in listPolicyAddr)
                {
                    lstrangePolicy.AddRange(natBase._FWAddressCollections.GetRangeFormatAddress(s));
                }

                // Any overlap entry at all is enough. Its size and position are not looked at.
                List<string> listRangeOverlap = TuningUtil.GetListRangeOverlap(lstrangeNat, lstrangePolicy, true);
                if (listRangeOverlap.Count == 0)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// For each NAT address, decides which address names a narrowed policy should carry.
            /// With full inclusion it keeps the narrower side. With partial overlap it keeps only
            /// the overlapping pieces. With no overlap it adds nothing, so the result can be empty.
            /// </summary>
            public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr)
            {
                // Results for every NAT address are appended in NAT order, and repeated names are
                // not removed.
                List<string> listCalAddress = new List<string>();

                foreach (string strAddr in listNatAddr)
                {
                    bool bUseNatAddr = true;
                    // bUseNatAddr is read only when this call returns true, so its starting value
                    // is never used.
                    if (CheckAddressFullInclusive(strAddr, listPolicyAddr, out bUseNatAddr))
                    {
                        // Detect address full inclusive
                        string strPolicy = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + strAddr + " and policy address " + strPolicy);
                        if (bUseNatAddr)
                        {
                            listCalAddress.Add(strAddr);
                        }
                        else
                        {
                            // The whole policy list is appended once per NAT address that takes
                            // this branch. With two such NAT members, the same policy names appear
                            // twice.
                            listCalAddress.AddRange(listPolicyAddr);
                        }
                    }
                    else if (CheckAddressPartialOverlap(strAddr, listPolicyAddr))
                    {
                        // Detect address partial overlap
                        string strPolicy = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + strAddr + " and policy address " + strPolicy);
                        // The ranges are rebuilt here, this time with a map from each range back
                        // to the policy object that produced it.
                        List<string> lstrangeNat = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);

                        // Set policy range
                        Dictionary<string, string> rangeDic = new Dictionary<string, string>();
                        List<string> lstrangePolicy = new List<string>();
                        foreach (string s in listPolicyAddr)
                        {
                            List<string> range = natBase._FWAddressCollections.GetRangeFormatAddress(s);
                            foreach (string r in range)
                            {
                                if (!rangeDic.ContainsKey(r))
                                {
                                    rangeDic.Add(r, s);
                                }
                                // lstrangePolicy keeps every range, repeats included, so the
                                // overlap below is computed from the same input as in the two
                                // check methods.
                                lstrangePolicy.Add(r);
                            }
                        }

                        List<string> listRangeOverlap = TuningUtil.GetListRangeOverlap(lstrangeNat, lstrangePolicy, true);
                        if (listRangeOverlap.Count > 0)
                        {
                            // add listRangeOverlap to addr value
                            foreach (string strRange in listRangeOverlap)
                            {
                                // An overlap piece that equals a policy range exactly reuses that
                                // policy object's name instead of creating a new object.
                                if (rangeDic.ContainsKey(strRange))
                                {
                                    listCalAddress.Add(rangeDic[strRange]);
                                }
                                else
                                {
                                    // A piece that matches no policy range exactly is a new
                                    // sub-range, so a host or range object is generated for it.
                                    string strAddress = GenerateAddressRange(strRange);
                                    listCalAddress.Add(strAddress);
                                }
                            }
                        }
                    }
                    else
                    {
                        // No overlap found
                        string strPolicy = string.Join(",", listPolicyAddr.ToArray());
                        // Nothing is added for this NAT address, and the debug line is the only
                        // trace of it.
                        ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + strAddr + " and policy address " + strPolicy);
                    }
                }

                return listCalAddress;
            }

            /// <summary>
            /// Works out the address list for a split policy from a NAT address and a policy
            /// address list. Policy "all" short-circuits to the NAT address alone. Equal flattened
            /// membership returns the policy's own list unchanged.
            /// </summary>
            public List<string> CalculateAddress(string NatSrcAddr, List<string> listSrcAddr)
            {
                // Starts empty. It is returned as it stands from the last branch when neither
                // names nor content overlap.
                List<string> listCalAddress = new List<string>();
                List<string> listPolicyAddr = new List<string>();
                List<string> listNatAddr = new List<string>();

                foreach (string addr in listSrcAddr)
                {
                    // "all" anywhere in the list wins at once, even after earlier entries were
                    // flattened. Example: [h-1, all] with NAT net-a returns [net-a].
                    if (addr.Equals("all"))
                    {
                        listCalAddress.Add(NatSrcAddr);
                        return listCalAddress;
                    }

                    // Groups are flattened to member names, so every comparison below works on
                    // members, not on the names the policy lists.
                    listPolicyAddr.AddRange(natBase._FWAddressCollections.FlatAddress(addr));
                }

                listNatAddr.AddRange(natBase._FWAddressCollections.FlatAddress(NatSrcAddr));

                // Membership is compared after flattening groups, so a group and its members count
                // as the same set.
                if (TuningUtil.ListEqual(listPolicyAddr, listNatAddr))
                {
                    // The caller's own list object comes back, not a copy. A caller that stores it
                    // and later edits it also edits the list it passed in.
                    return listSrcAddr;
                }

                // Name overlap is tried before content overlap, so objects shared by name are kept
                // as they are.
                listCalAddress = TuningUtil.GetListNameOverlap(listPolicyAddr, listNatAddr);
                // Example: policy members [a, b, c] and a NAT group G with members [a, b] share
                // [a, b]. That is not empty, so this branch runs.
                if (listCalAddress.Count > 0)
                {
                    // When the shared members are exactly the NAT members, the NAT object itself
                    // replaces them, keeping a group as one name.
                    if (TuningUtil.ListEqual(listCalAddress, listNatAddr))
                    {
                        // With that example, the shared [a, b] equals G's members, so the result
                        // is [G]: one name in place of the two members.
                        return new List<string>{NatSrcAddr};
                    }

                    // Policy members not shared by name are checked again by content, in case they
                    // overlap the NAT ranges without being the same object.
                    List<string> listPolicyRest = new List<string>();
                    // Another example: NAT members [a, b, d] share [a, b] with policy members [a,
                    // b, c]. That equals neither side, so the leftover policy member c goes on to
                    // the content check.
                    foreach (string s in listPolicyAddr)
                    {
                        if (!listCalAddress.Contains(s))
                        {
                            listPolicyRest.Add(s);
                        }
                    }

                    if (listPolicyRest.Count > 0)
                    {
                        // Content is compared between all NAT members and only the leftover policy
                        // members.
                        List<string> listContent = CalculateAddressContent(listNatAddr, listPolicyRest);
                        if (listContent.Count > 0)
                        {
                            // When the first policy object and the NAT object cover the same
                            // merged ranges, the policy list is kept whole rather than split. Only
                            // listSrcAddr[0] takes part in this comparison.
                            List<string> v1 = natBase._FWAddressCollections.GetRangeFormatAddress(listSrcAddr[0]);
                            if (v1.Count > 1)
                            {
                                // Merging applies only when an object resolves to more than one
                                // range. The two sides are then compared as merged spans, not as
                                // the pieces each object lists.
                                v1 = TuningUtil.MergeListRangeOverlap(v1);
                            }
                            List<string> v2 = natBase._FWAddressCollections.GetRangeFormatAddress(NatSrcAddr);
                            if (v2.Count > 1)
                            {
                                v2 = TuningUtil.MergeListRangeOverlap(v2);
                            }
                            if (TuningUtil.ListEqual(v1, v2))
                            {
                                return listSrcAddr;
                            }
                            // The result is the shared names followed by the content pieces. For
                            // example, [a, b] and then whatever CalculateAddressContent built for
                            // c.
                            listCalAddress.AddRange(listContent);
                        }
                    }
                    else if (listPolicyRest.Count == 0)
                    {
                        // No leftovers means every flattened policy member is also a NAT member.
                        // Example: policy [a] and NAT [a, b] share [a], which is not all of the
                        // NAT, so the policy list itself is returned.
                        return listSrcAddr;
                    }
                }
                else
                {
                    // With no names in common, the result rests only on content. It is the NAT
                    // object when content equals the NAT members, the policy list when it equals
                    // the policy members, and otherwise the pieces as computed. It may be empty.
                    List<string> listContent = CalculateAddressContent(listNatAddr, listPolicyAddr);
                    if (listContent.Count > 0)
                    {
                        if (TuningUtil.ListEqual(listNatAddr, listContent))
                        {
                            // Content equal to the NAT members is replaced by the NAT object name,
                            // keeping one entry for a group.
                            listCalAddress.Add(NatSrcAddr);
                        }
                        else if (TuningUtil.ListEqual(listPolicyAddr, listContent))
                        {
                            // Content equal to the policy members gives back the policy's listed
                            // names, not the flattened member names.
                            listCalAddress.AddRange(listSrcAddr);
                        }
                        else
                        {
                            listCalAddress.AddRange(listContent);
                        }
                    }
                }

                // An empty result can come only from the branch just above, when content finds
                // nothing either. Callers store whatever comes back as the clone's list.
                return listCalAddress;
            }

            /// <summary>
            /// Creates a service object for one overlap range and returns its name, or an empty
            /// string for a type other than tcp, udp, icmp or ip. Names use the destination range,
            /// for example "TCP-80-80". Port strings are written as "dst" or "dst:src".
            /// </summary>
            public string GenerateService(ServiceValueRange serv)
            {
                // Stays empty for any type other than the four handled. The type test is ordinal
                // and case-sensitive, so "TCP" matches none of them.
                string strServ = "";

                if (serv.strType.Equals("tcp"))
                {
                    ServiceTCPUDP tcp = new ServiceTCPUDP();
                    // The name leaves out the source port range, so two ranges with the same
                    // destination but different source ports produce the same name.
                    tcp.Name = "TCP-" + serv.strDstPortRange;
                    tcp.Type = "tcp";
                    if (string.IsNullOrEmpty(serv.strSrcPortRange))
                    {
                        // Example: destination "80-80" with no source range gives TCPPort "80-80".
                        tcp.TCPPort = serv.strDstPortRange;
                    }
                    else
                    {
                        // Example: destination "80-80" and source "1024-65535" give
                        // "80-80:1024-65535", destination first.
                        tcp.TCPPort = serv.strDstPortRange + ":" + serv.strSrcPortRange;
                    }
    
                    // Registered under its name. Because the name leaves out the source range, a
                    // second piece with the same destination produces the same name again.
                    natBase.InsertNatServiceTCPUDP(tcp.Name, tcp);
                    strServ = tcp.Name;
                }
                else if (serv.strType.Equals("udp"))
                {
                    ServiceTCPUDP udp = new ServiceTCPUDP();
                    // UDP follows the TCP layout exactly, with the UDP prefix and the UDPPort
                    // field instead.
                    udp.Name = "UDP-" + serv.strDstPortRange;
                    udp.Type = "udp";
                    if (string.IsNullOrEmpty(serv.strSrcPortRange))
                    {
                        udp.UDPPort = serv.strDstPortRange;
                    }
                    else
                    {
                        udp.UDPPort = serv.strDstPortRange + ":" + serv.strSrcPortRange;
                    }

                    natBase.InsertNatServiceTCPUDP(udp.Name, udp);
                    strServ = udp.Name;
               }
                else if (serv.strType.Equals("icmp"))
                {
                    ServiceICMP icmp = new ServiceICMP();
                    // The ICMP name is built even when the type range is empty, giving "ICMP-".
                    icmp.Name = "ICMP-" + serv.strICMPTypeRange;
                    if (!string.IsNullOrEmpty(serv.strICMPTypeRange))
                    {
                        // Type and code are set only when present, so an empty range leaves that
                        // ICMP field at its default.
                        icmp.ICMPType = serv.strICMPTypeRange;
                    }
                    if (!string.IsNullOrEmpty(serv.strICMPCodeRange))
                    {
                        icmp.ICMPCode = serv.strICMPCodeRange;
                    }

                    natBase.InsertNatServiceICMP(icmp.Name, icmp);
                    strServ = icmp.Name;
                }
                else if (serv.strType.Equals("ip"))
                {
                    ServiceOther other = new ServiceOther();
                    // Other IP protocols are named from the protocol range text, "IP-" followed by
                    // strProtoRange. The same text becomes the Protocol value.
                    other.Name = "IP-" + serv.strProtoRange;
                    other.Protocol = serv.strProtoRange;

                    natBase.InsertNatServiceProtocol(other.Name, other);
                    strServ = other.Name;
                }

                return strServ;
            }

            /// <summary>
            /// Reports whether the policy services fully contain the NAT service. Only the first
            /// resolved range of the NAT service is compared. Unlike the address check, there is no
            /// reverse case where the policy side is kept.
            /// </summary>
            public bool CheckServiceFullInclusive(string strServ, List<string> listPolicyServ)
            {
                // Any exception from the lookups below is logged and then thrown again, so callers
                // still see the failure.
                try
                {
                    // Only lstrangeNat[0] is compared below, so a NAT service that resolves to
                    // several ranges is judged by its first.
                    List<ServiceValueRange> lstrangeNat = natBase._FWServiceCollections.GetRangeFormatService(strServ);

                    // Set policy range
                    List<ServiceValueRange> lstrangePolicy = new List<ServiceValueRange>();
                    // Ranges of every policy service are pooled, so inclusion is judged against
                    // all policy services together.
                    foreach (string s in listPolicyServ)
                    {
                        lstrangePolicy.AddRange(natBase._FWServiceCollections.GetRangeFormatService(s));
                    }

                    List<ServiceValueRange> listServOverlap = TuningUtil.GetListServiceOverlap(lstrangeNat, lstrangePolicy);

                    if (listServOverlap.Count == 0)
                    {
                        return false;
                    }
                    else if (listServOverlap.Count == 1)
                    {
                        // The overlap must be the same range object as the NAT range under
                        // ServiceValueRange equality.
                        if (lstrangeNat[0] == listServOverlap[0])
                        {
                            return true;
                        }
                    }
                    else if (listServOverlap.Count > 1)
                    {
                        // Union overlap range
                        List<ServiceValueRange> lstrange = TuningUtil.MergeListServiceOverlap(listServOverlap);
                        if (lstrange.Count > 0)
                        {
                            foreach (ServiceValueRange serv in lstrange)
                            {
                                ServiceValueRange v = TuningUtil.GetServiceOverlap(serv, lstrangeNat[0]);
                                // A merged piece whose overlap with the NAT range equals the NAT
                                // range itself means the policy covers it whole.
                                if (lstrangeNat[0] == v)
                                {
                                    return true;
                                }
                            }
                        }
                    }

                    // Reached when a single overlap piece differs from the NAT range, or when no
                    // merged piece covers it.
                    return false;
                }
                catch (Exception e)
                {
                    ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                    throw e;
                }
            }

            /// <summary>
            /// True when any NAT service range meets any policy service range.
            /// </summary>
            public bool CheckServicePartialOverlap(string strServ, List<string> listPolicyServ)
            {
                // Builds the same overlap list as CheckServiceFullInclusive.
                // CalculateServiceContent calls this only after that method has said no.
                try
                {
                    List<ServiceValueRange> lstrangeNat = natBase._FWServiceCollections.GetRangeFormatService(strServ);

                    // Set policy range
                    List<ServiceValueRange> lstrangePolicy = new List<ServiceValueRange>();
                    foreach (string s in listPolicyServ)
                    {
                        lstrangePolicy.AddRange(natBase._FWServiceCollections.GetRangeFormatService(s));
                    }

                    List<ServiceValueRange> listServOverlap = TuningUtil.GetListServiceOverlap(lstrangeNat, lstrangePolicy);

                    if (listServOverlap.Count == 0)
                    {
                        return false;
                    }
                    else
                    {
                        // Any overlap entry at all counts as partial overlap.
                        return true;
                    }
                }
                catch (Exception e)
                {
                    ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                    throw e;
                }
            }

            /// <summary>
            /// Builds the service names for a narrowed policy. A fully included NAT service is kept
            /// by name. A partial overlap creates one service object per overlap piece. No overlap
            /// adds nothing.
            /// </summary>
            public List<string> CalculateServiceContent(List<string> listNatServ, List<string> listPolicyServ)
            {
                try
                {
                    // Names for every NAT service are appended in NAT order, and repeats are not
                    // removed.
                    List<string> listCalServ = new List<string>();

                    foreach (string strServ in listNatServ)
                    {
                        if (CheckServiceFullInclusive(strServ, listPolicyServ))
                        {
                            // Detect service full inclusive
                            string strPolicy = string.Join(",", listPolicyServ.ToArray());
                            ConverterManager.Instance.CurrentLogger.Debug("Detect service full inclusive between nat service " + strServ + " and policy service " + strPolicy);
                            // A fully included NAT service is kept under its own name, and no new
                            // object is made.
                            listCalServ.Add(strServ);
                        }
                        else if (CheckServicePartialOverlap(strServ, listPolicyServ))
                        {
                            // Detect service partial overlap
                            string strPolicy = string.Join(",", listPolicyServ.ToArray());
                            ConverterManager.Instance.CurrentLogger.Debug("Detect service partial overlap between nat service " + strServ + " and policy service " + strPolicy);

                            // The overlap is rebuilt here because both check methods return only
                            // true or false.
                            List<ServiceValueRange> lstrangeNat = natBase._FWServiceCollections.GetRangeFormatService(strServ);

                            // Set policy range
                            List<ServiceValueRange> lstrangePolicy = new List<ServiceValueRange>();
                            foreach (string s in listPolicyServ)
                            {
                                lstrangePolicy.AddRange(natBase._FWServiceCollections.GetRangeFormatService(s));
                            }

                            List<ServiceValueRange> listServOverlap = TuningUtil.GetListServiceOverlap(lstrangeNat, lstrangePolicy);
                            if (listServOverlap.Count > 0)
                            {
                                foreach (ServiceValueRange serv in listServOverlap)
                                {
                                    // Each overlap piece becomes its own service object. For
                                    // example, a tcp piece with destination "443-443" gives
                                    // "TCP-443-443", in overlap order.
                                    string strServName = GenerateService(serv);
                                    listCalServ.Add(strServName);
                                }
                            }
                        }
                        else
                        {
                            // No overlap found
                            string strPolicy = string.Join(",", listPolicyServ.ToArray());
                            // Nothing is added for this NAT service.
                            ConverterManager.Instance.CurrentLogger.Debug("Detect service no overlap between nat service " + strServ + " and policy service " + strPolicy);
                        }
                    }

                    return listCalServ;
                }
                catch (Exception e)
                {
                    ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                    throw e;
                }
            }

            /// <summary>
            /// Works out the service list for a split policy. NAT "Any" keeps the policy services,
            /// and policy "ANY" gives the NAT service alone. Otherwise the result uses flattened
            /// name overlap first and then content overlap on what is left.
            /// </summary>
            public List<string> CalculateService(string NatServ, List<string> listServ)
            {
                try
                {
                    List<string> listCalServ = new List<string>();
                    List<string> listPolicyServ = new List<string>();
                    List<string> listNatServ = new List<string>();

                    // A NAT wildcard returns the caller's own list object unchanged. A caller that
                    // stores it shares it with the source policy.
                    if (NatServ.Equals("Any"))
                    {
                        return listServ;
                    }

                    foreach (string serv in listServ)
                    {
                        // A policy "ANY" anywhere in the list returns just the NAT service. For
                        // example, [ssh, ANY] with NAT http gives [http].
                        if (serv.Equals("ANY"))
                        {
                            listCalServ.Add(NatServ);
                            return listCalServ;
                        }

                        // Groups are flattened to member names before any comparison, as
                        // CalculateAddress does for addresses.
                        listPolicyServ.AddRange(natBase._FWServiceCollections.FlatService(serv));
                    }

                    listNatServ.AddRange(natBase._FWServiceCollections.FlatService(NatServ));

                    listCalServ = TuningUtil.GetListNameOverlap(listPolicyServ, listNatServ);

                    if (listCalServ.Count > 0)
                    {
                        // Every policy member is shared, so the policy already lies within the NAT
                        // service and its own list is returned.
                        if (listCalServ.Count == listPolicyServ.Count)
                        {
                            // This test comes before the NAT-count test, so when the shared names
                            // equal both sides, the policy's own list wins. Example: policy [http,
                            // https] and NAT group with members [http, https, ftp] share two
                            // names. That equals the policy's two, so [http, https] is returned.
                            return listServ;
                        }

                        // Every NAT member is shared, so the NAT service object stands in for its
                        // members by one name.
                        if (listCalServ.Count == listNatServ.Count)
                        {
                            // Example: policy [http, ssh] and NAT service web with the single
                            // member http share one name, which equals the NAT count. The shared
                            // names are cleared, so the result is just [web].
                            listCalServ.Clear();
                            listCalServ.Add(NatServ);
                            return listCalServ;
                        }

                        List<string> listNatRest = new List<string>();
                        List<string> listPolicyRest = new List<string>();
                        // Leftovers on each side are the members not shared by name, and only
                        // these reach the content check.
                        foreach (string s in listNatServ)
                        {
                            if (!listCalServ.Contains(s))
                            {
                                listNatRest.Add(s);
                            }
                        }

                        foreach (string s in listPolicyServ)
                        {
                            if (!listCalServ.Contains(s))
                            {
                                listPolicyRest.Add(s);
                            }
                        }

                        // Content is checked only when both sides have leftovers; otherwise there
                        // is nothing left to compare.
                        if ((listNatRest.Count > 0) && (listPolicyRest.Count > 0))
                        {
                            List<string> listContent = CalculateServiceContent(listNatRest, listPolicyRest);
                            if (listContent.Count > 0)
                            {
                                // The result keeps the shared names first and adds the content
                                // pieces after them.
                                listCalServ.AddRange(listContent);
                            }
                        }
                    }
                    else
                    {
                        // With no shared names, the whole flattened lists go to the content check,
                        // and the result may be empty.
                        List<string> listContent = CalculateServiceContent(listNatServ, listPolicyServ);
                        if (listContent.Count > 0)
                        {
                            listCalServ.AddRange(listContent);
                        }
                    }

                    return listCalServ;
                }
                catch (Exception e)
                {
                    ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                    throw e;
                }
            }

            /// <summary>
            /// Builds a virtual IP whose external and mapped address are the same single address.
            /// Port forwarding is set only when both services resolve, and then only from their
            /// first ranges. A protocol other than tcp or udp leaves Protocol unset.
            /// </summary>
            public void GenerateVIP(string strVIPName, string strAddress, string strOrigService, string strTransService)
            {
                // The external range start, end and the mapped start are all set to the one given
                // address, so the VIP maps that address to itself. Only the ports can differ.
                VIP vip = new VIP();
                vip.Name = strVIPName;
                vip.ExtIPStart = strAddress;
                vip.ExtIPEnd = strAddress;
                vip.ExtInterface = "any";
                vip.MappedIPStart = strAddress;
                string strType = "";
                string strPort = "";
                string strTransPort = "";

                List<ServiceValueRange> listOrigServ = natBase._FWServiceCollections.GetRangeFormatService(strOrigService);
                List<ServiceValueRange> listTransServ = natBase._FWServiceCollections.GetRangeFormatService(strTransService);

                // Port forwarding needs both services to resolve. If either list is empty, the VIP
                // is inserted without ports or protocol.
                if ((listOrigServ.Count > 0) && (listTransServ.Count > 0))
                {
                    vip.PortForward = "enable";
                    // Only the first original range decides the protocol and the external port.
                    // Later ranges of a service group are not used.
                    strType = listOrigServ[0].strType;
                    if (strType.Equals("tcp"))
                    {
                        vip.Protocol = "tcp";
                    }
                    else if (strType.Equals("udp"))
                    {
                        vip.Protocol = "udp";
                    }

                    strPort = listOrigServ[0].strDstPortRange;
                    // A one-port range such as "80-80" collapses to "80", while a real range such
                    // as "80-90" is kept as it is.
                    string[] parts = strPort.Split('-');
                    // Example: "80-80" splits into [80, 80] and becomes "80". "80-90" keeps its
                    // dash and is used as it is for both start and end.
                    if ((parts.Length == 2) && parts[0].Equals(parts[1]))
                    {
                        strPort = parts[0];
                    }
                    vip.ExtPortStart = strPort;
                    vip.ExtPortEnd = strPort;

                    // The mapped port comes from the first translated range, collapsed the same
                    // way. Original "80-80" and translated "8080-8080" give external 80 and mapped
                    // 8080.
                    strTransPort = listTransServ[0].strDstPortRange;
                    parts = strTransPort.Split('-');
                    if ((parts.Length == 2) && parts[0].Equals(parts[1]))
                    {
                        strTransPort = parts[0];
                    }
                    vip.MappedPortStart = strTransPort;
                    vip.MappedPortEnd = strTransPort;
                }

                // Inserted in every case, with or without port forwarding.
                natBase.InsertNatVIP(vip.Name, vip);
            }

            /// <summary>
            /// Exact match: the policy itself gains interface source NAT. No clone is made and the
            /// caller returns no new policies.
            /// </summary>
            public bool ApplySourceNameMatch_1_1(string package)
            {
                // The predicate alone decides. With no match, the policy is left untouched and
                // false is returned.
                bool bMatched = SourceRuleNat_Policy_1_1();
                if (bMatched)
                {
                    // Edits the policy object itself. Unlike the methods that make clones, there
                    // is no SourceNATEnable check before the change.
                    fwRule.UpdateNATType(true, false, SNATType.Interface);
                    // listImpliedObject may be null on a policy, so it is created before the NAT
                    // objects are appended.
                    if (fwRule.listImpliedObject == null)
                        fwRule.listImpliedObject = new List<string>();
                    // The NAT rule's pool and addresses are recorded as implied objects, so they
                    // are kept with the policy even when not named in it.
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                    // The purge mark is set only on policies not already revised by an earlier
                    // split, so a policy changed before keeps its revised state.
                    if (!fwRule.bRevised)
                    {
                        // In case policy does not be marked revised before
                        fwRule.bPurgeNatMerge = true;
                    }

                    // Comments are concatenated with ", ", and an empty NAT comment leaves the
                    // policy comment as it is.
                    if (string.IsNullOrEmpty(fwRule.strComment))
                    {
                        // An empty policy comment is replaced by the NAT comment, even when that
                        // is empty too.
                        fwRule.strComment = natRule.Comment;
                    }
                    else if (!string.IsNullOrEmpty(natRule.Comment))
                    {
                        // Example: "allow web" plus NAT comment "nat1" gives "allow web, nat1".
                        fwRule.strComment = fwRule.strComment + ", " + natRule.Comment;
                    }

                    // The auto comment changes only when the NAT rule carries one.
                    // strAutoGenComment must not be null here, since Contains is called on it.
                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        // The first NAT rule adds " applied by X"; later ones add " and Y". For
                        // example, "rule5 applied by nat1 and nat2".
                        if (fwRule.strAutoGenComment.Contains("applied by"))
                        {
                            fwRule.strAutoGenComment = fwRule.strAutoGenComment + " and " + natRule.AutoGenComment;
                        }
                        else
                        {
                            fwRule.strAutoGenComment = fwRule.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                        }

                        // listGenComment is rebuilt to hold only the combined auto comment, so it
                        // stays in step with strAutoGenComment.
                        if (fwRule.listGenComment != null)
                        {
                            fwRule.listGenComment.Clear();
                            fwRule.listGenComment.Add(fwRule.strAutoGenComment);
                        }
                    }
                }
                return bMatched;
            }

            /// <summary>
            /// In-place update for rule set 2_1. Its steps repeat ApplySourceNameMatch_1_1 line for
            /// line. ApplySourceContentMatch_2_3 and two branches of ApplySourceContentMatch_2_4
            /// repeat them too, so a change to this update belongs in all of those places.
            /// </summary>
            public bool ApplySourceNameMatch_2_1(string package)
            {
                bool bMatched = SourceRuleNat_Policy_2_1();
                if (bMatched)
                {
                    // As in 1_1, a policy that already does source NAT is still updated here. The
                    // clone methods instead only record implied objects for such a policy.
                    fwRule.UpdateNATType(true, false, SNATType.Interface);
                    if (fwRule.listImpliedObject == null)
                        fwRule.listImpliedObject = new List<string>();
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                    // bRevised is set by the split branch of ApplySourceContentMatch_2_4, when the
                    // NAT source is removed from this policy.
                    if (!fwRule.bRevised)
                    {
                        // In case policy does not be marked revised before
                        fwRule.bPurgeNatMerge = true;
                    }

                    if (string.IsNullOrEmpty(fwRule.strComment))
                    {
                        fwRule.strComment = natRule.Comment;
                    }
                    else if (!string.IsNullOrEmpty(natRule.Comment))
                    {
                        fwRule.strComment = fwRule.strComment + ", " + natRule.Comment;
                    }

                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        if (fwRule.strAutoGenComment.Contains("applied by"))
                        {
                            fwRule.strAutoGenComment = fwRule.strAutoGenComment + " and " + natRule.AutoGenComment;
                        }
                        else
                        {
                            fwRule.strAutoGenComment = fwRule.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                        }

                        if (fwRule.listGenComment != null)
                        {
                            fwRule.listGenComment.Clear();
                            fwRule.listGenComment.Add(fwRule.strAutoGenComment);
                        }
                    }
                }
                return bMatched;
            }

            /// <summary>
            /// With content match, an existing policy is never widened; a narrowed clone is added
            /// instead.
            /// </summary>
            public bool ApplySourceContentMatch_2_2(string package)
            {
                // The single source was matched by name and the destination by content. A clone is
                // therefore built with a narrowed destination.
                bool bMatched = SourceRuleNat_Policy_2_2();
                if (bMatched)
                {
                    // A policy that already does source NAT is not split again; it only records
                    // the implied objects. Returning true stops any later rule set.
                    if (fwRule.SourceNATEnable)
                    {
                        if (fwRule.listImpliedObject == null)
                            fwRule.listImpliedObject = new List<string>();
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                        return true;
                    }

                    // The clone starts as a full copy. Self-traffic addresses are cleared and the
                    // destination is narrowed to what overlaps the NAT destination.
                    PolicyOrg natpolicy = fwRule.Clone();
                    // Every clone made in this class gets listSelfTrafficAddr set to null right
                    // after Clone.
                    natpolicy.listSelfTrafficAddr = null;
                    // Only the destination is narrowed, and the clone keeps the policy's single
                    // source and its services. Example: policy destination [net-10] with a NAT
                    // destination host-5 inside it can give [host-5].
                    natpolicy.listDstAddr = CalculateAddress(natRule.DstOrigAddr, fwRule.listDstAddr);
                    if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                    {
                        // With the job option on, source interfaces are replaced by those
                        // associated with the NAT source. With it off, the clone keeps the
                        // policy's interfaces.
                        natpolicy.listSrcIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.SrcOrigAddr);
                    }

                    // Pools from the source are dropped so the clone uses interface NAT only.
                    natpolicy.listPoolName = new List<string>();
                    // The NAT type is set after the pool list is emptied, so the clone carries
                    // interface NAT and no pool names.
                    natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    if (natpolicy.listImpliedObject == null)
                        natpolicy.listImpliedObject = new List<string>();
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                    // The clone carries only the NAT comment, not the source policy's comment.
                    natpolicy.strComment = natRule.Comment;

                    // Clones cut at IndexOf with a leading space, " applied by". In-place updates
                    // test Contains("applied by") without it.
                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        // The clone inherits the source's auto comment, so any earlier " applied
                        // by ..." tail is cut off before this rule's name is added. This keeps one
                        // applier per clone. For example, "r1 applied by n1" becomes "r1 applied
                        // by n2".
                        int n = natpolicy.strAutoGenComment.IndexOf(" applied by");
                        if (n >= 0)
                        {
                            natpolicy.strAutoGenComment = natpolicy.strAutoGenComment.Remove(n);
                        }
                        natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;

                        if (natpolicy.listGenComment != null)
                        {
                            natpolicy.listGenComment.Clear();
                            natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                        }
                    }

                    // The clone is inserted relative to the source policy's original name. The
                    // source policy itself is left unchanged.
                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
                return bMatched;
            }

            /// <summary>
            /// Rule set 2_3 updates the policy in place: its single source is already the NAT
            /// source by name, and only the destination is a wildcard. There is no SourceNATEnable
            /// check, unlike the clone-making content rule sets.
            /// </summary>
            public bool ApplySourceContentMatch_2_3(string package)
            {
                bool bMatched = SourceRuleNat_Policy_2_3();
                if (bMatched)
                {
                    fwRule.UpdateNATType(true, false, SNATType.Interface);
                    if (fwRule.listImpliedObject == null)
                        fwRule.listImpliedObject = new List<string>();
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                    if (!fwRule.bRevised)
                    {
                        // In case policy does not be marked revised before
                        fwRule.bPurgeNatMerge = true;
                    }

                    if (string.IsNullOrEmpty(fwRule.strComment))
                    {
                        fwRule.strComment = natRule.Comment;
                    }
                    else if (!string.IsNullOrEmpty(natRule.Comment))
                    {
                        fwRule.strComment = fwRule.strComment + ", " + natRule.Comment;
                    }

                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        if (fwRule.strAutoGenComment.Contains("applied by"))
                        {
                            fwRule.strAutoGenComment = fwRule.strAutoGenComment + " and " + natRule.AutoGenComment;
                        }
                        else
                        {
                            fwRule.strAutoGenComment = fwRule.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                        }

                        if (fwRule.listGenComment != null)
                        {
                            fwRule.listGenComment.Clear();
                            fwRule.listGenComment.Add(fwRule.strAutoGenComment);
                        }
                    }
                }
                return bMatched;
            }

            /// <summary>
            /// Has three outcomes: an in-place update, a narrowed clone, or a split. The split
            /// clones the NAT source out of a multi-source policy and removes it from the original.
            /// Every match returns true, including the path where CalculateAddress finds nothing
            /// and nothing changes.
            /// </summary>
            public bool ApplySourceContentMatch_2_4(string package)
            {
                bool bMatched = SourceRuleNat_Policy_2_4();
                if (bMatched)
                {
                    // The destination is narrowed to the NAT destination only when the policy
                    // allows "all" and the NAT names a specific one.
                    bool bModifyDestAddr = ((fwRule.listDstAddr.Contains("all")) && (!natRule.DstOrigAddr.Equals("Any"))) ? true : false;

                    // With a single source object that differs from the NAT source by name, the
                    // overlap is worked out by content.
                    if ((fwRule.listSrcAddr.Count == 1) && (fwRule.listSrcAddr[0] != natRule.SrcOrigAddr))
                    {
                        // Example: policy source [net-10] and a NAT source host-5 inside it may
                        // give [host-5]. If instead the policy lies inside the NAT source,
                        // CalculateAddress returns the policy list itself, and the test below
                        // picks the in-place path.
                        List<string> listAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                        // When the computed list equals the policy's own source, the policy
                        // already lies inside the NAT source and is updated in place.
                        if (TuningUtil.ListEqual(listAddr, fwRule.listSrcAddr))
                        {
                            // In-place branch: the same update as ApplySourceNameMatch_1_1.
                            fwRule.UpdateNATType(true, false, SNATType.Interface);
                            if (fwRule.listImpliedObject == null)
                                fwRule.listImpliedObject = new List<string>();
                            fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                            fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                            fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                            if (!fwRule.bRevised)
                            {
                                // In case policy does not be marked revised before
                                fwRule.bPurgeNatMerge = true;
                            }

                            if (string.IsNullOrEmpty(fwRule.strComment))
                            {
                                fwRule.strComment = natRule.Comment;
                            }
                            else if (!string.IsNullOrEmpty(natRule.Comment))
                            {
                                fwRule.strComment = fwRule.strComment + ", " + natRule.Comment;
                            }

                            if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                            {
                                if (fwRule.strAutoGenComment.Contains("applied by"))
                                {
                                    fwRule.strAutoGenComment = fwRule.strAutoGenComment + " and " + natRule.AutoGenComment;
                                }
                                else
                                {
                                    fwRule.strAutoGenComment = fwRule.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                                }

                                if (fwRule.listGenComment != null)
                                {
                                    fwRule.listGenComment.Clear();
                                    fwRule.listGenComment.Add(fwRule.strAutoGenComment);
                                }
                            }
                        }
                        else if (listAddr.Count > 0)
                        {
                            // Reached only for a non-empty listAddr that differs from the policy
                            // source. An empty listAddr skips both branches, so nothing changes,
                            // yet a match is still reported. Here a policy already doing source
                            // NAT records the implied objects and is not cloned.
                            if (fwRule.SourceNATEnable)
                            {
                                if (fwRule.listImpliedObject == null)
                                    fwRule.listImpliedObject = new List<string>();
                                fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                                fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                                fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                                return true;
                            }

                            PolicyOrg natpolicy = fwRule.Clone();
                            natpolicy.listSelfTrafficAddr = null;
                            // When the NAT source itself survives in the result, it alone is used.
                            // This avoids mixing it with split pieces.
                            if (listAddr.Contains(natRule.SrcOrigAddr))
                            {
                                natpolicy.listSrcAddr.Clear();
                                natpolicy.listSrcAddr.Add(natRule.SrcOrigAddr);
                            }
                            else
                            {
                                // Otherwise the clone gets exactly the pieces CalculateAddress
                                // produced.
                                natpolicy.listSrcAddr = listAddr;
                            }

                            // bModifyDestAddr was computed before any branch, from the policy's
                            // unchanged destination list.
                            if (bModifyDestAddr)
                            {
                                natpolicy.listDstAddr.Clear();
                                natpolicy.listDstAddr.Add(natRule.DstOrigAddr);
                            }
                            if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                            {
                                natpolicy.listSrcIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.SrcOrigAddr);
                                // The source interface is removed from the destination interfaces
                                // only when more than one remains, so the destination list never
                                // becomes empty here.
                                if ((natpolicy.listSrcIntf.Count == 1) && (natpolicy.listDstIntf.Count > 1) && natpolicy.listDstIntf.Contains(natpolicy.listSrcIntf[0]))
                                {
                                    // Example: source interfaces [port1] and destination
                                    // interfaces [port1, port2] leave [port2]. With destination
                                    // [port1] alone, nothing is removed.
                                    natpolicy.listDstIntf.Remove(natpolicy.listSrcIntf[0]);
                                }
                            }

                            natpolicy.listPoolName = new List<string>();
                            natpolicy.UpdateNATType(true, false, SNATType.Interface);
                            if (natpolicy.listImpliedObject == null)
                                natpolicy.listImpliedObject = new List<string>();
                            natpolicy.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                            natpolicy.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                            natpolicy.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                            natpolicy.strComment = natRule.Comment;

                            if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                            {
                                int n = natpolicy.strAutoGenComment.IndexOf(" applied by");
                                if (n >= 0)
                                {
                                    natpolicy.strAutoGenComment = natpolicy.strAutoGenComment.Remove(n);
                                }
                                natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;

                                if (natpolicy.listGenComment != null)
                                {
                                    natpolicy.listGenComment.Clear();
                                    natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                                }
                            }

                            InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                        }
                    }
                    else if ((fwRule.listSrcAddr.Count > 1) && (fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr)))
                    {
                        /*
                         * Separate policy into two parts
                         * 1. Part 1, use nat impact source if the nat source address is inclusive in policy source address.
                         * 2. Part 2, remove nat source from policy source address
                         */
                        if (fwRule.SourceNATEnable)
                        {
                            if (fwRule.listImpliedObject == null)
                                fwRule.listImpliedObject = new List<string>();
                            fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                            fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                            fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                            return true;
                        }

                        // Split branch, for several sources with the NAT source listed by name
                        // among them. The clone takes that source, and the original keeps the
                        // rest.
                        PolicyOrg natpolicy = fwRule.Clone();
                        natpolicy.listSelfTrafficAddr = null;
                        natpolicy.listSrcAddr.Clear();
                        // The clone carries the NAT source alone, so it covers exactly the traffic
                        // that is removed from the original below.
                        natpolicy.listSrcAddr.Add(natRule.SrcOrigAddr);
                        if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                        {
                            natpolicy.listSrcIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.SrcOrigAddr);
                            if ((natpolicy.listSrcIntf.Count == 1) && (natpolicy.listDstIntf.Count > 1) && natpolicy.listDstIntf.Contains(natpolicy.listSrcIntf[0]))
                            {
                                natpolicy.listDstIntf.Remove(natpolicy.listSrcIntf[0]);
                            }
                        }
                        if (bModifyDestAddr)
                        {
                            natpolicy.listDstAddr.Clear();
                            natpolicy.listDstAddr.Add(natRule.DstOrigAddr);
                        }
                        // Destination address cannot be the same with translated address
                        if (natpolicy.listDstAddr.Contains(natRule.SrcTransAddr))
                        {
                            // List.Remove drops only the first matching entry.
                            natpolicy.listDstAddr.Remove(natRule.SrcTransAddr);
                        }
                        natpolicy.listPoolName = new List<string>();
                        natpolicy.UpdateNATType(true, false, SNATType.Interface);
                        if (natpolicy.listImpliedObject == null)
                            natpolicy.listImpliedObject = new List<string>();
                        natpolicy.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                        natpolicy.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                        natpolicy.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                        natpolicy.strComment = natRule.Comment;

                        if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                        {
                            int n = natpolicy.strAutoGenComment.IndexOf(" applied by");
                            if (n >= 0)
                            {
                                natpolicy.strAutoGenComment = natpolicy.strAutoGenComment.Remove(n);
                            }
                            natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;

                            if (natpolicy.listGenComment != null)
                            {
                                natpolicy.listGenComment.Clear();
                                natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                            }
                        }

                        // The clone is inserted before the original is edited. InsertNatPolicy
                        // gets the original's strOrigName, which the removal below does not
                        // change.
                        InsertNatPolicy(package, fwRule.strOrigName, natpolicy);

                        // Remove nat source from original policy
                        if (fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr))
                        {
                            // Example: sources [net-a, net-b] with NAT source net-a leave [net-b]
                            // on the original, while the clone holds [net-a]. bRevised then keeps
                            // later in-place merges from setting bPurgeNatMerge on this policy.
                            fwRule.listSrcAddr.Remove(natRule.SrcOrigAddr);
                            fwRule.bRevised = true;
                        }
                        // Example: after removal [net-b] remains, so the interfaces become those
                        // associated with net-b. With two or more sources left, the interfaces
                        // stay as they were.
                        if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                        {
                            // Interfaces are recomputed only when one source remains, since a
                            // single address maps to its own interfaces.
                            if (fwRule.listSrcAddr.Count == 1)
                                fwRule.listSrcIntf = natBase._FWAddressCollections.GetAssociatedIntf(fwRule.listSrcAddr[0]);
                        }
                    }
                    else
                    {
                        // Reached when the single source is the NAT source itself, or when several
                        // sources matched by name without the NAT name listed directly. The policy
                        // is then updated in place, as in 1_1.
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                        if (fwRule.listImpliedObject == null)
                            fwRule.listImpliedObject = new List<string>();
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                        if (!fwRule.bRevised)
                        {
                            // In case policy does not be marked revised before
                            fwRule.bPurgeNatMerge = true;
                        }

                        if (string.IsNullOrEmpty(fwRule.strComment))
                        {
                            fwRule.strComment = natRule.Comment;
                        }
                        else if (!string.IsNullOrEmpty(natRule.Comment))
                        {
                            fwRule.strComment = fwRule.strComment + ", " + natRule.Comment;
                        }

                        if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                        {
                            if (fwRule.strAutoGenComment.Contains("applied by"))
                            {
                                fwRule.strAutoGenComment = fwRule.strAutoGenComment + " and " + natRule.AutoGenComment;
                            }
                            else
                            {
                                fwRule.strAutoGenComment = fwRule.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                            }

                            if (fwRule.listGenComment != null)
                            {
                                fwRule.listGenComment.Clear();
                                fwRule.listGenComment.Add(fwRule.strAutoGenComment);
                            }
                        }
                    }
                }
                return bMatched;
            }

            /// <summary>
            /// Clone path for a source matched only by content. The policy itself gains only
            /// implied objects, and only when it already does source NAT.
            /// </summary>
            public bool ApplySourceContentMatch_2_5(string package)
            {
                bool bMatched = SourceRuleNat_Policy_2_5();
                if (bMatched)
                {
                    if (fwRule.SourceNATEnable)
                    {
                        if (fwRule.listImpliedObject == null)
                            fwRule.listImpliedObject = new List<string>();
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                        return true;
                    }

                    PolicyOrg natpolicy = fwRule.Clone();
                    natpolicy.listSelfTrafficAddr = null;
                    // The source is narrowed by content. The destination is narrowed only when the
                    // policy has "all" and the NAT names a specific destination.
                    natpolicy.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                    if ((fwRule.listDstAddr.Contains("all")) && (!natRule.DstOrigAddr.Equals("Any")))
                    {
                        natpolicy.listDstAddr.Clear();
                        natpolicy.listDstAddr.Add(natRule.DstOrigAddr);
                    }
                    if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                    {
                        // Unlike 2_4, interfaces are replaced, but the source interface is not
                        // removed from the destination interfaces.
                        natpolicy.listSrcIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.SrcOrigAddr);
                    }

                    natpolicy.listPoolName = new List<string>();
                    natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    if (natpolicy.listImpliedObject == null)
                        natpolicy.listImpliedObject = new List<string>();
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                    natpolicy.strComment = natRule.Comment;

                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        int n = natpolicy.strAutoGenComment.IndexOf(" applied by");
                        if (n >= 0)
                        {
                            natpolicy.strAutoGenComment = natpolicy.strAutoGenComment.Remove(n);
                        }
                        natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;

                        if (natpolicy.listGenComment != null)
                        {
                            natpolicy.listGenComment.Clear();
                            natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                        }
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
                return bMatched;
            }

            /// <summary>
            /// Clone for rule set 2_6. The clone's source and destination are the two NAT names.
            /// Its services stay as the policy had them, since the service was a wildcard on one
            /// side.
            /// </summary>
            public bool ApplySourceNameMatch_2_6(string package)
            {
                bool bMatched = SourceRuleNat_Policy_2_6();
                if (bMatched)
                {
                    // The name test can succeed without both names being listed directly. A clone
                    // is made only when both NAT objects are listed by name; otherwise the match
                    // is reported but nothing changes.
                    if ((fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr)) && (fwRule.listDstAddr.Contains(natRule.DstOrigAddr)))
                    {
                        if (fwRule.SourceNATEnable)
                        {
                            if (fwRule.listImpliedObject == null)
                                fwRule.listImpliedObject = new List<string>();
                            fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                            fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                            fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                            return true;
                        }

                        PolicyOrg natpolicy = fwRule.Clone();
                        natpolicy.listSelfTrafficAddr = null;
                        natpolicy.listSrcAddr.Clear();
                        natpolicy.listSrcAddr.Add(natRule.SrcOrigAddr);
                        natpolicy.listDstAddr.Clear();
                        natpolicy.listDstAddr.Add(natRule.DstOrigAddr);
                        if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                        {
                            natpolicy.listSrcIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.SrcOrigAddr);
                        }

                        natpolicy.listPoolName = new List<string>();
                        natpolicy.UpdateNATType(true, false, SNATType.Interface);
                        if (natpolicy.listImpliedObject == null)
                            natpolicy.listImpliedObject = new List<string>();
                        natpolicy.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                        natpolicy.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                        natpolicy.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                        natpolicy.strComment = natRule.Comment;

                        if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                        {
                            int n = natpolicy.strAutoGenComment.IndexOf(" applied by");
                            if (n >= 0)
                            {
                                natpolicy.strAutoGenComment = natpolicy.strAutoGenComment.Remove(n);
                            }
                            natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;

                            if (natpolicy.listGenComment != null)
                            {
                                natpolicy.listGenComment.Clear();
                                natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                            }
                        }

                        InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                    }
                }
                // Returns true even when the direct-name test failed and no clone was made.
                // ApplySourceNatByRuleSet then stops here, and later rule sets never see this
                // policy.
                return bMatched;
            }

            /// <summary>
            /// Clone whose source is the NAT source alone and whose destination is narrowed by
            /// CalculateAddress. Services stay as in the policy.
            /// </summary>
            public bool ApplySourceContentMatch_2_7(string package)
            {
                bool bMatched = SourceRuleNat_Policy_2_7();
                if (bMatched)
                {
                    if (fwRule.SourceNATEnable)
                    {
                        if (fwRule.listImpliedObject == null)
                            fwRule.listImpliedObject = new List<string>();
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                        return true;
                    }

                    PolicyOrg natpolicy = fwRule.Clone();
                    natpolicy.listSelfTrafficAddr = null;
                    natpolicy.listSrcAddr.Clear();
                    // The source was matched by name, so the NAT source replaces the whole source
                    // list.
                    natpolicy.listSrcAddr.Add(natRule.SrcOrigAddr);
                    natpolicy.listDstAddr = CalculateAddress(natRule.DstOrigAddr, fwRule.listDstAddr);
                    if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                    {
                        natpolicy.listSrcIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.SrcOrigAddr);
                    }

                    natpolicy.listPoolName = new List<string>();
                    natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    if (natpolicy.listImpliedObject == null)
                        natpolicy.listImpliedObject = new List<string>();
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                    natpolicy.strComment = natRule.Comment;

                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        int n = natpolicy.strAutoGenComment.IndexOf(" applied by");
                        if (n >= 0)
                        {
                            natpolicy.strAutoGenComment = natpolicy.strAutoGenComment.Remove(n);
                        }
                        natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;

                        if (natpolicy.listGenComment != null)
                        {
                            natpolicy.listGenComment.Clear();
                            natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                        }
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
                return bMatched;
            }

            /// <summary>
            /// Clone with the source narrowed by content and the destination set to the NAT
            /// destination. Unless the NAT service is "Any", the service is set to the NAT service
            /// too.
            /// </summary>
            public bool ApplySourceContentMatch_2_8(string package)
            {
                bool bMatched = SourceRuleNat_Policy_2_8();
                if (bMatched)
                {
                    if (fwRule.SourceNATEnable)
                    {
                        if (fwRule.listImpliedObject == null)
                            fwRule.listImpliedObject = new List<string>();
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                        return true;
                    }

                    PolicyOrg natpolicy = fwRule.Clone();
                    natpolicy.listSelfTrafficAddr = null;
                    natpolicy.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                    natpolicy.listDstAddr.Clear();
                    natpolicy.listDstAddr.Add(natRule.DstOrigAddr);
                    // A NAT service of "Any" keeps the policy's services; otherwise the clone
                    // carries just the NAT service.
                    if (!natRule.OrigService.Equals("Any"))
                    {
                        natpolicy.listService.Clear();
                        natpolicy.listService.Add(natRule.OrigService);
                    }
                    if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                    {
                        natpolicy.listSrcIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.SrcOrigAddr);
                    }

                    natpolicy.listPoolName = new List<string>();
                    natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    if (natpolicy.listImpliedObject == null)
                        natpolicy.listImpliedObject = new List<string>();
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                    natpolicy.strComment = natRule.Comment;

                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        int n = natpolicy.strAutoGenComment.IndexOf(" applied by");
                        if (n >= 0)
                        {
                            natpolicy.strAutoGenComment = natpolicy.strAutoGenComment.Remove(n);
                        }
                        natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;

                        if (natpolicy.listGenComment != null)
                        {
                            natpolicy.listGenComment.Clear();
                            natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                        }
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
                return bMatched;
            }

            /// <summary>
            /// Clone that takes the NAT source and destination names as they stand. Unless the NAT
            /// service is "Any", it takes the NAT service too.
            /// </summary>
            public bool ApplySourceContentMatch_2_9(string package)
            {
                bool bMatched = SourceRuleNat_Policy_2_9();
                if (bMatched)
                {
                    if (fwRule.SourceNATEnable)
                    {
                        if (fwRule.listImpliedObject == null)
                            fwRule.listImpliedObject = new List<string>();
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                        return true;
                    }

                    PolicyOrg natpolicy = fwRule.Clone();
                    natpolicy.listSelfTrafficAddr = null;
                    natpolicy.listSrcAddr.Clear();
                    // Source and destination are replaced outright, with no CalculateAddress step.
                    natpolicy.listSrcAddr.Add(natRule.SrcOrigAddr);
                    natpolicy.listDstAddr.Clear();
                    natpolicy.listDstAddr.Add(natRule.DstOrigAddr);
                    if (!natRule.OrigService.Equals("Any"))
                    {
                        natpolicy.listService.Clear();
                        natpolicy.listService.Add(natRule.OrigService);
                    }
                    if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                    {
                        natpolicy.listSrcIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.SrcOrigAddr);
                    }

                    natpolicy.listPoolName = new List<string>();
                    natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    if (natpolicy.listImpliedObject == null)
                        natpolicy.listImpliedObject = new List<string>();
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                    natpolicy.strComment = natRule.Comment;

                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        int n = natpolicy.strAutoGenComment.IndexOf(" applied by");
                        if (n >= 0)
                        {
                            natpolicy.strAutoGenComment = natpolicy.strAutoGenComment.Remove(n);
                        }
                        natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;

                        if (natpolicy.listGenComment != null)
                        {
                            natpolicy.listGenComment.Clear();
                            natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                        }
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
                return bMatched;
            }

            /// <summary>
            /// Clone for a policy whose source is "all". Each field is replaced only when the NAT
            /// side names something specific, and interfaces are set last.
            /// </summary>
            public bool ApplySourceContentMatch_2_10(string package)
            {
                bool bMatched = SourceRuleNat_Policy_2_10();
                if (bMatched)
                {
                    if (fwRule.SourceNATEnable)
                    {
                        if (fwRule.listImpliedObject == null)
                            fwRule.listImpliedObject = new List<string>();
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                        return true;
                    }

                    PolicyOrg natpolicy = fwRule.Clone();
                    natpolicy.listSelfTrafficAddr = null;
                    // A NAT source of "Any" keeps the policy source, which is "all" under this
                    // rule set.
                    if (!natRule.SrcOrigAddr.Equals("Any"))
                    {
                        natpolicy.listSrcAddr.Clear();
                        natpolicy.listSrcAddr.Add(natRule.SrcOrigAddr);
                    }
                    // The destination is recomputed only when it was matched by name, so a NAT
                    // destination of "Any" leaves it as it is.
                    if ((!natRule.DstOrigAddr.Equals("Any")) && (CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr)))
                    {
                        // The clone's list is cleared and then replaced by the computed one.
                        // CalculateAddress reads fwRule.listDstAddr, not the clone's list.
                        natpolicy.listDstAddr.Clear();
                        natpolicy.listDstAddr = CalculateAddress(natRule.DstOrigAddr, fwRule.listDstAddr);
                    }
                    if (!natRule.OrigService.Equals("Any"))
                    {
                        natpolicy.listService.Clear();
                        natpolicy.listService.Add(natRule.OrigService);
                    }

                    natpolicy.listPoolName = new List<string>();
                    natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    if (natpolicy.listImpliedObject == null)
                        natpolicy.listImpliedObject = new List<string>();
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                    natpolicy.strComment = natRule.Comment;

                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        int n = natpolicy.strAutoGenComment.IndexOf(" applied by");
                        if (n >= 0)
                        {
                            natpolicy.strAutoGenComment = natpolicy.strAutoGenComment.Remove(n);
                        }
                        natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;

                        if (natpolicy.listGenComment != null)
                        {
                            natpolicy.listGenComment.Clear();
                            natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                        }
                    }

                    // Here interfaces are set after the comments, unlike the other rule sets; the
                    // result is the same.
                    if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                    {
                        natpolicy.listSrcIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.SrcOrigAddr);
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
                return bMatched;
            }

            /// <summary>
            /// Clone for rule set 3_1. The addresses already equal the single NAT objects, so only
            /// the service list may change.
            /// </summary>
            public bool ApplySourceNameMatch_3_1(string package)
            {
                bool bMatched = SourceRuleNat_Policy_3_1();
                if (bMatched)
                {
                    if (fwRule.SourceNATEnable)
                    {
                        if (fwRule.listImpliedObject == null)
                            fwRule.listImpliedObject = new List<string>();
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                        return true;
                    }

                    PolicyOrg natpolicy = fwRule.Clone();
                    natpolicy.listSelfTrafficAddr = null;
                    // A service listed by name is used directly; otherwise it is computed by
                    // content.
                    if (fwRule.listService.Contains(natRule.OrigService))
                    {
                        natpolicy.listService.Clear();
                        // Example: policy services [http, https] with NAT service http give the
                        // clone [http].
                        natpolicy.listService.Add(natRule.OrigService);
                    }
                    else
                    {
                        // The result can be empty when no service overlaps.
                        natpolicy.listService = CalculateService(natRule.OrigService, fwRule.listService);
                    }

                    natpolicy.listPoolName = new List<string>();
                    natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    if (natpolicy.listImpliedObject == null)
                        natpolicy.listImpliedObject = new List<string>();
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                    natpolicy.strComment = natRule.Comment;

                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        int n = natpolicy.strAutoGenComment.IndexOf(" applied by");
                        if (n >= 0)
                        {
                            natpolicy.strAutoGenComment = natpolicy.strAutoGenComment.Remove(n);
                        }
                        natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;

                        if (natpolicy.listGenComment != null)
                        {
                            natpolicy.listGenComment.Clear();
                            natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                        }
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
                return bMatched;
            }

            /// <summary>
            /// Clone path for rule set 3_2. The clone differs from the policy only in NAT settings,
            /// implied objects and comments.
            /// </summary>
            public bool ApplySourceContentMatch_3_2(string package)
            {
                bool bMatched = SourceRuleNat_Policy_3_2();
                if (bMatched)
                {
                    if (fwRule.SourceNATEnable)
                    {
                        if (fwRule.listImpliedObject == null)
                            fwRule.listImpliedObject = new List<string>();
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                        return true;
                    }

                    // Rule sets 3_2 and 3_3 clone the policy without narrowing any address or
                    // service list.
                    PolicyOrg natpolicy = fwRule.Clone();
                    natpolicy.listSelfTrafficAddr = null;

                    natpolicy.listPoolName = new List<string>();
                    natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    if (natpolicy.listImpliedObject == null)
                        natpolicy.listImpliedObject = new List<string>();
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                    natpolicy.strComment = natRule.Comment;

                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        int n = natpolicy.strAutoGenComment.IndexOf(" applied by");
                        if (n >= 0)
                        {
                            natpolicy.strAutoGenComment = natpolicy.strAutoGenComment.Remove(n);
                        }
                        natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;

                        if (natpolicy.listGenComment != null)
                        {
                            natpolicy.listGenComment.Clear();
                            natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                        }
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
                return bMatched;
            }

            /// <summary>
            /// Same clone as ApplySourceContentMatch_3_2, reached through the 3_3 predicate.
            /// </summary>
            public bool ApplySourceContentMatch_3_3(string package)
            {
                bool bMatched = SourceRuleNat_Policy_3_3();
                if (bMatched)
                {
                    if (fwRule.SourceNATEnable)
                    {
                        if (fwRule.listImpliedObject == null)
                            fwRule.listImpliedObject = new List<string>();
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                        return true;
                    }

                    PolicyOrg natpolicy = fwRule.Clone();
                    natpolicy.listSelfTrafficAddr = null;

                    natpolicy.listPoolName = new List<string>();
                    natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    if (natpolicy.listImpliedObject == null)
                        natpolicy.listImpliedObject = new List<string>();
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                    natpolicy.strComment = natRule.Comment;

                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        int n = natpolicy.strAutoGenComment.IndexOf(" applied by");
                        if (n >= 0)
                        {
                            natpolicy.strAutoGenComment = natpolicy.strAutoGenComment.Remove(n);
                        }
                        natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;

                        if (natpolicy.listGenComment != null)
                        {
                            natpolicy.listGenComment.Clear();
                            natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                        }
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
                return bMatched;
            }

            /// <summary>
            /// Clone for rule set 3_4, with source, destination and service all narrowed toward the
            /// NAT rule.
            /// </summary>
            public bool ApplySourceContentMatch_3_4(string package)
            {
                bool bMatched = SourceRuleNat_Policy_3_4();
                if (bMatched)
                {
                    if (fwRule.SourceNATEnable)
                    {
                        if (fwRule.listImpliedObject == null)
                            fwRule.listImpliedObject = new List<string>();
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                        return true;
                    }
                
                    PolicyOrg natpolicy = fwRule.Clone();
                    natpolicy.listSelfTrafficAddr = null;
                    // Both addresses are recomputed. Under this rule set the destination can be
                    // "all", which CalculateAddress turns into the NAT destination.
                    natpolicy.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                    natpolicy.listDstAddr = CalculateAddress(natRule.DstOrigAddr, fwRule.listDstAddr);
                    // Example: policy services [http, ssh] with NAT service http give [http]. With
                    // a NAT service group web that is not listed by name, CalculateService works
                    // out the list.
                    if (fwRule.listService.Contains(natRule.OrigService))
                    {
                        natpolicy.listService.Clear();
                        natpolicy.listService.Add(natRule.OrigService);
                    }
                    else
                    {
                        natpolicy.listService = CalculateService(natRule.OrigService, fwRule.listService);
                    }

                    natpolicy.listPoolName = new List<string>();
                    natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    if (natpolicy.listImpliedObject == null)
                        natpolicy.listImpliedObject = new List<string>();
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                    natpolicy.strComment = natRule.Comment;

                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        int n = natpolicy.strAutoGenComment.IndexOf(" applied by");
                        if (n >= 0)
                        {
                            natpolicy.strAutoGenComment = natpolicy.strAutoGenComment.Remove(n);
                        }
                        natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;

                        if (natpolicy.listGenComment != null)
                        {
                            natpolicy.listGenComment.Clear();
                            natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                        }
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
                return bMatched;
            }

            /// <summary>
            /// Clone for rule set 3_5. The source is narrowed by content, the destination is
            /// narrowed only from "all", and the service is narrowed toward the NAT service.
            /// </summary>
            public bool ApplySourceContentMatch_3_5(string package)
            {
                bool bMatched = SourceRuleNat_Policy_3_5();
                if (bMatched)
                {
                    if (fwRule.SourceNATEnable)
                    {
                        if (fwRule.listImpliedObject == null)
                            fwRule.listImpliedObject = new List<string>();
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                        return true;
                    }

                    PolicyOrg natpolicy = fwRule.Clone();
                    natpolicy.listSelfTrafficAddr = null;
                    natpolicy.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                    if ((fwRule.listDstAddr.Contains("all")) && (!natRule.DstOrigAddr.Equals("Any")))
                    {
                        natpolicy.listDstAddr.Clear();
                        natpolicy.listDstAddr.Add(natRule.DstOrigAddr);
                    }
                    if (fwRule.listService.Contains(natRule.OrigService))
                    {
                        natpolicy.listService.Clear();
                        natpolicy.listService.Add(natRule.OrigService);
                    }
                    else
                    {
                        natpolicy.listService = CalculateService(natRule.OrigService, fwRule.listService);
                    }

                    natpolicy.listPoolName = new List<string>();
                    natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    if (natpolicy.listImpliedObject == null)
                        natpolicy.listImpliedObject = new List<string>();
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                    natpolicy.strComment = natRule.Comment;

                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        int n = natpolicy.strAutoGenComment.IndexOf(" applied by");
                        if (n >= 0)
                        {
                            natpolicy.strAutoGenComment = natpolicy.strAutoGenComment.Remove(n);
                        }
                        natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;

                        if (natpolicy.listGenComment != null)
                        {
                            natpolicy.listGenComment.Clear();
                            natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                        }
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
                return bMatched;
            }

            /// <summary>
            /// Clone for rule set 3_6, the named-service twin of ApplySourceNameMatch_2_6. It
            /// likewise returns true without a clone when either NAT name is not listed directly.
            /// </summary>
            public bool ApplySourceNameMatch_3_6(string package)
            {
                bool bMatched = SourceRuleNat_Policy_3_6();
                if (bMatched)
                {
                    // As in 2_6, a clone is made only when both NAT objects are listed directly by
                    // name.
                    if ((fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr)) && (fwRule.listDstAddr.Contains(natRule.DstOrigAddr)))
                    {
                    if (fwRule.SourceNATEnable)
                    {
                        if (fwRule.listImpliedObject == null)
                            fwRule.listImpliedObject = new List<string>();
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                        return true;
                    }

                    PolicyOrg natpolicy = fwRule.Clone();
                    natpolicy.listSelfTrafficAddr = null;
                    natpolicy.listSrcAddr.Clear();
                    natpolicy.listSrcAddr.Add(natRule.SrcOrigAddr);
                    natpolicy.listDstAddr.Clear();
                    natpolicy.listDstAddr.Add(natRule.DstOrigAddr);
                    if (fwRule.listService.Contains(natRule.OrigService))
                    {
                        natpolicy.listService.Clear();
                        natpolicy.listService.Add(natRule.OrigService);
                    }
                    else
                    {
                        natpolicy.listService = CalculateService(natRule.OrigService, fwRule.listService);
                    }

                    natpolicy.listPoolName = new List<string>();
                    natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    if (natpolicy.listImpliedObject == null)
                        natpolicy.listImpliedObject = new List<string>();
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                    natpolicy.strComment = natRule.Comment;

                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        int n = natpolicy.strAutoGenComment.IndexOf(" applied by");
                        if (n >= 0)
                        {
                            natpolicy.strAutoGenComment = natpolicy.strAutoGenComment.Remove(n);
                        }
                        natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;

                        if (natpolicy.listGenComment != null)
                        {
                            natpolicy.listGenComment.Clear();
                            natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                        }
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                    }
                }
                return bMatched;
            }

            /// <summary>
            /// Serves rule sets 3_10 and 3_9 with one clone body. Each address is replaced only
            /// when the NAT side names something specific, and the service is narrowed toward the
            /// NAT service.
            /// </summary>
            public bool ApplySourceContentMatch_3_10(string package)
            {
                // 3_9 takes this clone too: a NAT source of "Any" keeps the policy source.
                bool bMatched = SourceRuleNat_Policy_3_10() || SourceRuleNat_Policy_3_9();
                if (bMatched)
                {
                    if (fwRule.SourceNATEnable)
                    {
                        if (fwRule.listImpliedObject == null)
                            fwRule.listImpliedObject = new List<string>();
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                        return true;
                    }

                    PolicyOrg natpolicy = fwRule.Clone();
                    natpolicy.listSelfTrafficAddr = null;
                    if (!natRule.SrcOrigAddr.Equals("Any"))
                    {
                        natpolicy.listSrcAddr.Clear();
                        natpolicy.listSrcAddr.Add(natRule.SrcOrigAddr);
                    }
                    if ((!natRule.DstOrigAddr.Equals("Any")) && (CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr)))
                    {
                        natpolicy.listDstAddr.Clear();
                        natpolicy.listDstAddr = CalculateAddress(natRule.DstOrigAddr, fwRule.listDstAddr);
                    }
                    if (fwRule.listService.Contains(natRule.OrigService))
                    {
                        natpolicy.listService.Clear();
                        natpolicy.listService.Add(natRule.OrigService);
                    }
                    else
                    {
                        natpolicy.listService = CalculateService(natRule.OrigService, fwRule.listService);
                    }

                    natpolicy.listPoolName = new List<string>();
                    natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    if (natpolicy.listImpliedObject == null)
                        natpolicy.listImpliedObject = new List<string>();
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                    natpolicy.strComment = natRule.Comment;

                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        int n = natpolicy.strAutoGenComment.IndexOf(" applied by");
                        if (n >= 0)
                        {
                            natpolicy.strAutoGenComment = natpolicy.strAutoGenComment.Remove(n);
                        }
                        natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;

                        if (natpolicy.listGenComment != null)
                        {
                            natpolicy.listGenComment.Clear();
                            natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                        }
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
                return bMatched;
            }

            /// <summary>
            /// Clone for rule set 4_1, with both addresses narrowed by CalculateAddress. Services
            /// stay as in the policy, since the service side was a wildcard.
            /// </summary>
            public bool ApplySourceContentMatch_4_1(string package)
            {
                bool bMatched = SourceRuleNat_Policy_4_1();
                if (bMatched)
                {
                    if (fwRule.SourceNATEnable)
                    {
                        if (fwRule.listImpliedObject == null)
                            fwRule.listImpliedObject = new List<string>();
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                        return true;
                    }

                    PolicyOrg natpolicy = fwRule.Clone();
                    natpolicy.listSelfTrafficAddr = null;
                    natpolicy.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                    // Either list may come back empty when CalculateAddress finds no overlap, and
                    // the clone stores it as it is.
                    natpolicy.listDstAddr = CalculateAddress(natRule.DstOrigAddr, fwRule.listDstAddr);

                    natpolicy.listPoolName = new List<string>();
                    natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    if (natpolicy.listImpliedObject == null)
                        natpolicy.listImpliedObject = new List<string>();
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                    natpolicy.strComment = natRule.Comment;

                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        int n = natpolicy.strAutoGenComment.IndexOf(" applied by");
                        if (n >= 0)
                        {
                            natpolicy.strAutoGenComment = natpolicy.strAutoGenComment.Remove(n);
                        }
                        natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;

                        if (natpolicy.listGenComment != null)
                        {
                            natpolicy.listGenComment.Clear();
                            natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                        }
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
                return bMatched;
            }

            /// <summary>
            /// Serves rule sets 4_2, 3_7 and 3_8 with one clone body. They are tried in that order
            /// with short-circuit ||, so each later test runs only when the earlier ones fail.
            /// </summary>
            public bool ApplySourceContentMatch_4_2(string package)
            {
                // 3_7 and 3_8 differ from 4_2 only for a name-matched address with no range (a domain).
                bool bMatched = SourceRuleNat_Policy_4_2() || SourceRuleNat_Policy_3_7() || SourceRuleNat_Policy_3_8();
                if (bMatched)
                {
                    if (fwRule.SourceNATEnable)
                    {
                        if (fwRule.listImpliedObject == null)
                            fwRule.listImpliedObject = new List<string>();
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                        return true;
                    }

                    PolicyOrg natpolicy = fwRule.Clone();
                    natpolicy.listSelfTrafficAddr = null;
                    natpolicy.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                    // Unlike the other 3_x clones, the service list is not narrowed here, and the
                    // clone keeps the policy's services.
                    natpolicy.listDstAddr = CalculateAddress(natRule.DstOrigAddr, fwRule.listDstAddr);

                    natpolicy.listPoolName = new List<string>();
                    natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    if (natpolicy.listImpliedObject == null)
                        natpolicy.listImpliedObject = new List<string>();
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    natpolicy.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);

                    natpolicy.strComment = natRule.Comment;

                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        int n = natpolicy.strAutoGenComment.IndexOf(" applied by");
                        if (n >= 0)
                        {
                            natpolicy.strAutoGenComment = natpolicy.strAutoGenComment.Remove(n);
                        }
                        natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;

                        if (natpolicy.listGenComment != null)
                        {
                            natpolicy.listGenComment.Clear();
                            natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                        }
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
                return bMatched;
            }

            /// <summary>
            /// Tries each rule set in turn and stops at the first that reports a match. Reordering
            /// the calls changes which policy is edited or split. The returned list is the one
            /// created in the constructor, holding whatever InsertNatPolicy added during this run.
            /// </summary>
            public List<PolicyOrg> ApplySourceNatByRuleSet(string package)
            {
                bool bMatch = false;

                try
                {
                    // The name rule sets run at any depth here, Off included. This method does not
                    // look at the Off depth or at the restricted-address setting that CheckOverlap
                    // applies.
                    bMatch = ApplySourceNameMatch_1_1(package);
                    if (bMatch)
                    {
                        return listNatPolicy;
                    }

                    bMatch = ApplySourceNameMatch_2_1(package);
                    if (bMatch)
                    {
                        return listNatPolicy;
                    }

                    // A 2_6 match returns here even when no clone was made, and so does 3_6 below.
                    bMatch = ApplySourceNameMatch_2_6(package);
                    if (bMatch)
                    {
                        return listNatPolicy;
                    }

                    bMatch = ApplySourceNameMatch_3_1(package);
                    if (bMatch)
                    {
                        return listNatPolicy;
                    }

                    bMatch = ApplySourceNameMatch_3_6(package);
                    if (bMatch)
                    {
                        return listNatPolicy;
                    }

                    // Content rule sets can create new address, range and service objects, so they
                    // are only attempted when the merge depth allows content matching.
                    if (natMergeDepth == NATMergeDepth.Content)
                    {
                        bMatch = ApplySourceContentMatch_2_2(package);
                        if (bMatch)
                        {
                            return listNatPolicy;
                        }

                        bMatch = ApplySourceContentMatch_2_3(package);
                        if (bMatch)
                        {
                            return listNatPolicy;
                        }

                        bMatch = ApplySourceContentMatch_2_4(package);
                        if (bMatch)
                        {
                            return listNatPolicy;
                        }

                        bMatch = ApplySourceContentMatch_2_5(package);
                        if (bMatch)
                        {
                            return listNatPolicy;
                        }

                        bMatch = ApplySourceContentMatch_2_7(package);
                        if (bMatch)
                        {
                            return listNatPolicy;
                        }

                        bMatch = ApplySourceContentMatch_2_8(package);
                        if (bMatch)
                        {
                            return listNatPolicy;
                        }

                        bMatch = ApplySourceContentMatch_2_9(package);
                        if (bMatch)
                        {
                            return listNatPolicy;
                        }

                        bMatch = ApplySourceContentMatch_2_10(package);
                        if (bMatch)
                        {
                            return listNatPolicy;
                        }

                        bMatch = ApplySourceContentMatch_3_2(package);
                        if (bMatch)
                        {
                            return listNatPolicy;
                        }

                        bMatch = ApplySourceContentMatch_3_3(package);
                        if (bMatch)
                        {
                            return listNatPolicy;
                        }

                        bMatch = ApplySourceContentMatch_3_4(package);
                        if (bMatch)
                        {
                            return listNatPolicy;
                        }

                        bMatch = ApplySourceContentMatch_3_5(package);
                        if (bMatch)
                        {
                            return listNatPolicy;
                        }

                        // 3_10 and then 3_9 are tried together inside this one call.
                        bMatch = ApplySourceContentMatch_3_10(package);
                        if (bMatch)
                        {
                            return listNatPolicy;
                        }

                        bMatch = ApplySourceContentMatch_4_1(package);
                        if (bMatch)
                        {
                            return listNatPolicy;
                        }

                        // The last step tries 4_2, then 3_7, then 3_8, all inside one call.
                        bMatch = ApplySourceContentMatch_4_2(package);
                        if (bMatch)
                        {
                            return listNatPolicy;
                        }
                    }
                }
                catch (Exception e)
                {
                    ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                    // Logged and thrown again, so the caller gets the exception and no list.
                    throw e;
                }
                // Reached when no rule set reported a match.
                return listNatPolicy;
            }
        }
    }
}
