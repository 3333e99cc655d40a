/*
 * Matches one source NAT rule against one firewall policy and merges the NAT into the policy. It
 * either edits the policy in place or adds a narrowed clone that carries the source NAT.
 * CheckOverlap only reports whether any pattern applies, while ApplySourceNatByRuleSet walks
 * nearly the same patterns in a fixed order and acts on the first that matches. Name patterns
 * compare object names, and content patterns also compare the address and port ranges behind those
 * names. The rule, the policy and the NAT base are fields shared by every method, and each Apply
 * step writes into that same policy object. Address and service helpers expand names to ranges,
 * work out overlaps and register new host, range, service and IP pool objects with the NAT base
 * when no existing name fits.
 */
using DalneTec.Model.Tuning;
using DalneTec.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Source NAT variant of the rule-to-policy matcher. The fields natRule, fwRule, natBase,
    /// listNatPolicy and natMergeDepth are not declared here, nor are the name and content tests
    /// CheckAddressName, CheckAddressContent, CheckServiceName, the UseCentralNat flag and
    /// InsertNatPolicy, so the base class supplies them. One helper works on exactly one policy and
    /// one NAT rule.
    /// </summary>
    public class CKPSourceRuleNatHelper : CKPRuleNatHelper
    {
        /// <summary>
        /// Binds the helper to one NAT rule and one policy for a round of matching. Every test
        /// reads these fields, and every Apply method writes back into this same policy object.
        /// </summary>
        public CKPSourceRuleNatHelper(CKPRuleNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            this.natRule = nat;
            this.fwRule = policy;
            // The as cast yields null for any base that is not a NATTuningCheckpoint, and the
            // merge-depth lookup two lines down would then throw, so callers must pass that type.
            this.natBase = Base as NATTuningCheckpoint;
            // Starts empty for each helper; ApplySourceNatByRuleSet hands this list back when its
            // chain ends, whether or not a rule matched.
            listNatPolicy = new List<PolicyOrg>();
            // The merge depth is read once, here, from the CheckpointRule entry. A later change to
            // the NAT base's setting does not reach a helper that already exists.
            natMergeDepth = natBase.CKPNatMergeDepth[NATType.CheckpointRule];

            // Only an empty listOrigSrcAddr is filled, so the first snapshot of the policy sources
            // is kept for any later helpers on the same policy. Because a new list is built, edits
            // to listSrcAddr, such as ApplySourceContentMatch_2_4 removing the NAT source, leave
            // the snapshot alone. listOrigSrcAddr must not be null when the constructor runs.
            if (fwRule.listOrigSrcAddr.Count == 0)
            {
                fwRule.listOrigSrcAddr = new List<string>(fwRule.listSrcAddr);
            }

        }
        
        /// <summary>
        /// Strictest pattern, an exact name match on all three fields. The policy must hold exactly
        /// one source, one destination and one service, each equal by name to the NAT rule's
        /// original value. List.Contains on strings is ordinal and case-sensitive, so a policy
        /// source "host1" does not match a NAT source "Host1".
        /// </summary>
        private bool SourceRuleNat_Policy_1_1()
        {
            bool matchSrc = fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr);
            bool matchDst = fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr.Contains(natRule.DstOrigAddr);
            bool matchServ = fwRule.listService.Count == 1 && fwRule.listService.Contains(natRule.OrigService);

            if (matchSrc && matchDst && matchServ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same one-element exact-name test as 1_1 for source and destination. The service side
        /// only needs a wildcard on either side, spelled "ANY" in policy lists and "Any" on the NAT
        /// rule.
        /// </summary>
        private bool SourceRuleNat_Policy_2_1()
        {
            bool matchSrc = fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr) && fwRule.listSrcAddr.Count == 1;
            bool matchDst = fwRule.listDstAddr.Contains(natRule.DstOrigAddr) && fwRule.listDstAddr.Count == 1;
            // Either wildcard is enough. A NAT service "Any" matches a policy with any service
            // list, and a policy holding "ANY" matches any NAT service.
            bool matchServ = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any");

            if (matchSrc && matchDst && matchServ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The source must be the NAT source alone, but the destination goes to the base's
        /// CheckAddressContent against the whole destination list. No count limit is placed on the
        /// destinations here.
        /// </summary>
        private bool SourceRuleNat_Policy_2_2()
        {
            bool matchSrc = fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr) && fwRule.listSrcAddr.Count == 1;
            bool matchDst = CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool matchServ = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any");

            if (matchSrc && matchDst && matchServ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Destination wildcard test: the policy holds "all" or the NAT destination is "Any". The
        /// policy's address wildcard is spelled "all" and the NAT rule's "Any", and both spellings
        /// are compared case-sensitively.
        /// </summary>
        private bool SourceRuleNat_Policy_2_3()
        {
            bool matchSrc = fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr);
            // The check is symmetric. A policy "all" against a specific NAT destination passes,
            // and so does a specific policy destination against a NAT "Any".
            bool matchDst = fwRule.listDstAddr.Contains("all") || natRule.DstOrigAddr.Equals("Any");
            bool matchServ = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any");
            if (matchSrc && matchDst && matchServ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Source matched by the base's CheckAddressName with no count check; the destination and
        /// service take the wildcard tests of 2_3.
        /// </summary>
        private bool SourceRuleNat_Policy_2_4()
        {
            bool matchSrc = CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool matchDst = fwRule.listDstAddr.Contains("all") || natRule.DstOrigAddr.Equals("Any");
            bool matchServ = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any");

            if (matchSrc && matchDst && matchServ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Source matched by the base's CheckAddressContent against the whole source list; the
        /// destination and service take the wildcard tests.
        /// </summary>
        private bool SourceRuleNat_Policy_2_5()
        {
            bool matchSrc = CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool matchDst = fwRule.listDstAddr.Contains("all") || natRule.DstOrigAddr.Equals("Any");
            bool matchServ = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any");

            if (matchSrc && matchDst && matchServ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both addresses go through the base's CheckAddressName. CheckOverlap uses this bare test,
        /// but ApplySourceNameMatch_2_6 also needs both NAT names literally listed in the policy
        /// before it changes anything.
        /// </summary>
        private bool SourceRuleNat_Policy_2_6()
        {
            bool matchSrc = CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool matchDst = CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool matchServ = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any");

            if (matchSrc && matchDst && matchServ)
            {

                return true;
            }
            return false;
        }

        /// <summary>
        /// Source matched by name, destination matched by content, service wildcard.
        /// </summary>
        private bool SourceRuleNat_Policy_2_7()
        {
            bool matchSrc = CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool matchDst = CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool matchServ = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any");


            if (matchSrc && matchDst && matchServ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Source matched by content, destination matched by name, service wildcard; the mirror
        /// image of 2_7.
        /// </summary>
        private bool SourceRuleNat_Policy_2_8()
        {
            bool matchSrc = CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool matchDst = CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool matchServ = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any");

            if (matchSrc && matchDst && matchServ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Source wildcard on either side. The destination only has to appear somewhere in the
        /// policy list, with no one-element limit as in 2_1.
        /// </summary>
        private bool SourceRuleNat_Policy_2_9()
        {
            bool matchSrc = fwRule.listSrcAddr.Contains("all") || natRule.SrcOrigAddr.Equals("Any");
            bool matchDst = fwRule.listDstAddr.Contains(natRule.DstOrigAddr);
            bool matchServ = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any");

            if (matchSrc && matchDst && matchServ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only a policy source of "all" counts here, not a NAT source of "Any". The destination
        /// passes on a NAT "Any" or on the base's name test, and a policy destination of "all" is
        /// not tested directly.
        /// </summary>
        private bool SourceRuleNat_Policy_2_10()
        {
            bool matchSrc = fwRule.listSrcAddr.Contains("all");
            bool matchDst = natRule.DstOrigAddr.Equals("Any") || CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool matchServ = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any");

            if (matchSrc && matchDst && matchServ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The 3_x tests repeat the address tests of 2_1 to 2_10 but replace the service wildcard
        /// with the base's CheckServiceName. This one pairs it with the one-element source and
        /// destination names of 2_1.
        /// </summary>
        private bool SourceRuleNat_Policy_3_1()
        {
            bool matchSrc = fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr) && fwRule.listSrcAddr.Count == 1;
            bool matchDst = fwRule.listDstAddr.Contains(natRule.DstOrigAddr) && fwRule.listDstAddr.Count == 1;
            // CheckServiceName takes no arguments, so it works from the shared fields; every 3_x
            // and 4_2 test calls it the same way.
            bool matchServ = CheckServiceName();

            if (matchSrc && matchDst && matchServ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Single exact source name, destination by content, service by name test.
        /// </summary>
        private bool SourceRuleNat_Policy_3_2()
        {

            bool matchSrc = fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr) && fwRule.listSrcAddr.Count == 1;
            bool matchDst = CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool matchServ = CheckServiceName();

            if (matchSrc && matchDst && matchServ)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Single exact source name, destination wildcard on either side, service by name test.
        /// </summary>
        private bool SourceRuleNat_Policy_3_3()
        {
            bool matchSrc = fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr);
            bool matchDst = fwRule.listDstAddr.Contains("all") || natRule.DstOrigAddr.Equals("Any");
            bool matchServ = CheckServiceName();

            if (matchSrc && matchDst && matchServ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Source by name test, destination wildcard, service by name test.
        /// </summary>
        private bool SourceRuleNat_Policy_3_4()
        {
            bool matchSrc = CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool matchDst = fwRule.listDstAddr.Contains("all") || natRule.DstOrigAddr.Equals("Any");
            bool matchServ = CheckServiceName();

            if (matchSrc && matchDst && matchServ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Source by content, destination wildcard, service by name test.
        /// </summary>
        private bool SourceRuleNat_Policy_3_5()
        {
            bool matchSrc = CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool matchDst = fwRule.listDstAddr.Contains("all") || natRule.DstOrigAddr.Equals("Any");
            bool matchServ = CheckServiceName();

            if (matchSrc && matchDst && matchServ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both addresses and the service by name tests; ApplySourceNameMatch_3_6 adds the literal
        /// Contains checks on top.
        /// </summary>
        private bool SourceRuleNat_Policy_3_6()
        {
            bool matchSrc = CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool matchDst = CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool matchServ = CheckServiceName();

            if (matchSrc && matchDst && matchServ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Source by name, destination by content, service by name. Besides CheckOverlap,
        /// ApplySourceContentMatch_4_2 also fires on this test.
        /// </summary>
        private bool SourceRuleNat_Policy_3_7()
        {
            bool matchSrc = CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool matchDst = CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool matchServ = CheckServiceName();

            if (matchSrc && matchDst && matchServ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Source by content, destination by name, service by name. Like 3_7, it is one of the
        /// extra triggers of ApplySourceContentMatch_4_2.
        /// </summary>
        private bool SourceRuleNat_Policy_3_8()
        {
            bool matchSrc = CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool matchDst = CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool matchServ = CheckServiceName();

            if (matchSrc && matchDst && matchServ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Source wildcard on either side, destination listed anywhere in the policy, service by
        /// name. ApplySourceContentMatch_3_10 also fires on this test.
        /// </summary>
        private bool SourceRuleNat_Policy_3_9()
        {
            bool matchSrc = fwRule.listSrcAddr.Contains("all") || natRule.SrcOrigAddr.Equals("Any");
            bool matchDst = fwRule.listDstAddr.Contains(natRule.DstOrigAddr);
            bool matchServ = CheckServiceName();

            if (matchSrc && matchDst && matchServ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A policy source of "all" only, destination "Any" or the name test, and service by name.
        /// </summary>
        private bool SourceRuleNat_Policy_3_10()
        {
            bool matchSrc = fwRule.listSrcAddr.Contains("all");
            bool matchDst = natRule.DstOrigAddr.Equals("Any") || CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool matchServ = CheckServiceName();

            if (matchSrc && matchDst && matchServ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both addresses by content, service wildcard; the loosest address test paired with the
        /// loosest service test.
        /// </summary>
        private bool SourceRuleNat_Policy_4_1()
        {
            bool matchSrc = CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool matchDst = CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool matchServ = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any");

            if (matchSrc && matchDst && matchServ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both addresses by content, service by name. It is the last pattern tried in both
        /// CheckOverlap and the apply chain.
        /// </summary>
        private bool SourceRuleNat_Policy_4_2()
        {
            bool matchSrc = CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool matchDst = CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool matchServ = CheckServiceName();

            if (matchSrc && matchDst && matchServ)
            {
                return true;
            }
            return false;
        }
        

        /// <summary>
        /// Reports whether the NAT rule can merge into this policy at the configured depth, without
        /// changing anything. It tries the patterns from strict to loose and stops at the first
        /// hit, so it costs at most one pass of each test. Off returns false at once, and any depth
        /// other than Name or Content also ends with false.
        /// </summary>
        public override bool CheckOverlap()
        {
            if (natMergeDepth == NATMergeDepth.Off)
            {
                return false;
            }
            // A policy source of "all" against a specific NAT source is refused when the current
            // job asks for restricted address matching. With that flag off, such pairs go on to
            // the wildcard patterns such as 2_10. ApplySourceNatByRuleSet repeats neither this
            // gate nor the Off check.
            if (fwRule.listSrcAddr.Contains("all") && natRule.SrcOrigAddr != "Any")
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }
            }
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                // Name stage: 1_1, 2_1, 2_6, 3_1 and 3_6 compare object names and run at both Name
                // and Content depth.
                bool bMatch = SourceRuleNat_Policy_1_1();
                if (bMatch)
                {
                    return true;
                }

                bMatch = SourceRuleNat_Policy_2_1();
                if (bMatch)
                {
                    return true;
                }
                bMatch = SourceRuleNat_Policy_2_6();
                if (bMatch)
                {
                    return true;
                }

                bMatch = SourceRuleNat_Policy_3_1();
                if (bMatch)
                {
                    return true;
                }
                bMatch = SourceRuleNat_Policy_3_6();
                if (bMatch)
                {
                    return true;
                }

                // Content stage, reached only after every name pattern failed. It tests 3_7, 3_8
                // and 3_9 on their own, while the apply chain reaches those three only through
                // ApplySourceContentMatch_4_2 and ApplySourceContentMatch_3_10.
                if (natMergeDepth == NATMergeDepth.Content)
                {

                    bMatch = SourceRuleNat_Policy_2_2();
                    if (bMatch)
                    {
                        return true;
                    }
                    bMatch = SourceRuleNat_Policy_2_3();
                    if (bMatch)
                    {
                        return true;
                    }
                    bMatch = SourceRuleNat_Policy_2_4();
                    if (bMatch)
                    {
                        return true;
                    }
                    bMatch = SourceRuleNat_Policy_2_5();
                    if (bMatch)
                    {
                        return true;
                    }
                    bMatch = SourceRuleNat_Policy_2_7();
                    if (bMatch)
                    {
                        return true;
                    }
                    bMatch = SourceRuleNat_Policy_2_8();
                    if (bMatch)
                    {
                        return true;
                    }
                    bMatch = SourceRuleNat_Policy_2_9();
                    if (bMatch)
                    {
                        return true;
                    }
                    bMatch = SourceRuleNat_Policy_2_10();
                    if (bMatch)
                    {
                        return true;
                    }
                    bMatch = SourceRuleNat_Policy_3_2();
                    if (bMatch)
                    {
                        return true;
                    }
                    bMatch = SourceRuleNat_Policy_3_3();
                    if (bMatch)
                    {
                        return true;
                    }
                    bMatch = SourceRuleNat_Policy_3_4();
                    if (bMatch)
                    {
                        return true;
                    }
                    bMatch = SourceRuleNat_Policy_3_5();
                    if (bMatch)
                    {
                        return true;
                    }
                    bMatch = SourceRuleNat_Policy_3_7();
                    if (bMatch)
                    {
                        return true;
                    }
                    bMatch = SourceRuleNat_Policy_3_8();
                    if (bMatch)
                    {
                        return true;
                    }
                    bMatch = SourceRuleNat_Policy_3_9();
                    if (bMatch)
                    {
                        return true;
                    }
                    bMatch = SourceRuleNat_Policy_3_10();
                    if (bMatch)
                    {
                        return true;
                    }
                    bMatch = SourceRuleNat_Policy_4_1();
                    if (bMatch)
                    {
                        return true;
                    }
                    bMatch = SourceRuleNat_Policy_4_2();
                    if (bMatch)
                    {
                        return true;
                    }
                }
            }
            // Also reached at Name depth when no name pattern matched.
            return false;
        }

        /// <summary>
        /// Builds one IP pool per range of the NAT's translated source and attaches each pool name
        /// to the given policy, which is either fwRule itself or a clone. The ranges come from the
        /// NAT base's address collection, and each entry is used only if it splits at '-' into
        /// exactly two parts.
        /// </summary>
        public void GenerateIPPool(PolicyOrg natpolicy)
        {
            // A null pool list is replaced so the checks below can run. Clone paths already pass a
            // fresh list, but in-place paths pass fwRule, whose list may still be null.
            if (natpolicy.listPoolName == null)
            {
                natpolicy.listPoolName = new List<String>();
            }
            // One translated address can expand to several ranges, each giving its own pool, so a
            // policy can end up with several pool names from one NAT rule.
            List<String> listAddr = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.SrcTransAddr);
            foreach (string rangeAddr in listAddr)
            {
                // This exact range creates no pool. If the policy's nNATType is still 0 it is set
                // to interface source NAT; any other NAT type is left as it is. The loop then goes
                // on to the next range.
                if (rangeAddr == "0.0.0.0-0.0.0.0")
                {
                    if (natpolicy.nNATType == 0)
                    {
                        natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    }
                    continue;
                }
                // create new ippool 
                string[] tmp = rangeAddr.Split('-');
                // Entries that do not split into exactly two parts are skipped, with no pool and
                // no log entry.
                if (tmp.Length == 2)
                {
                    IPPool ippool = new IPPool();
                    ippool.Type = "overload";
                    // Worked names: a single address a arrives as "a-a" and gives pool "ippool-a",
                    // from a to a. A range a-b gives "ippool-a-b", from a to b. The name depends
                    // only on the range, so NAT rules translating to the same range produce the
                    // same pool name.
                    if (tmp[0].Equals(tmp[1]))
                    {
                        ippool.Name = "ippool-" + tmp[0];
                        ippool.StartIP = tmp[0];
                        ippool.EndIP = tmp[0];
                    }
                    else
                    {
                        ippool.Name = "ippool-" + rangeAddr;
                        ippool.StartIP = tmp[0];
                        ippool.EndIP = tmp[1];
                    }
                    // create a new ippool in NATTuningCheckpoint
                    natBase.InsertNatIPPool(ippool.Name, ippool);
                    //associate the ippool to the natrules/policies 
                    if (natpolicy.listPoolName.Count == 0 ||
                        !natpolicy.listPoolName.Contains(ippool.Name))
                    {
                        // The pool is registered with the NAT base on every call, but the policy
                        // lists each pool name once. Only a newly added name switches the policy
                        // to IP pool source NAT, which overrides an interface type the caller set
                        // just before.
                        natpolicy.listPoolName.Add(ippool.Name);
                        // change source NAT type to IP Pool
                        natpolicy.UpdateNATType(true, false, SNATType.IPPool);
                    }
                }
            }
        }
        
        public string GenerateAddressRange(string strRange)
        {
            string strAddr = "";
            string[] tmp = strRange.Split('-');
            if (tmp.Length == 2)
            {
                // Equal ends make a single host rather than a one-address range object.
                if (tmp[0] == tmp[1])
                {
                    Address addr = new Address();
                    addr.Name = "h-" + tmp[0];
                    addr.IP = tmp[0];
                    addr.Netmask = "255.255.255.255";
                    natBase.InsertNatAddressIP(addr.Name, addr);
                    strAddr = addr.Name;
                }
                else
                {
                    AddressRange addrrange = new AddressRange();
                    addrrange.Name = "range-" + strRange;
                    addrrange.IPStart = tmp[0];
                    addrrange.IPEnd = tmp[1];
                    natBase.InsertNatAddressRange(addrrange.Name, addrrange);
                    strAddr = addrrange.Name;
                }
            }
            return strAddr;
        }

        /// <summary>
        /// Decides whether one side wholly covers the overlap, and reports through bUseNatAddr
        /// which names to keep: true keeps the NAT address, false keeps the policy addresses. The
        /// NAT address and every policy address are expanded to ranges, the policy ranges joined
        /// into one list. TuningUtil.GetListRangeOverlap then produces the overlapping pieces. On a
        /// false return bUseNatAddr is left true.
        /// </summary>
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, out bool bUseNatAddr)
        {
            bUseNatAddr = true;
            List<string> listNatData = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
            List<string> listPolData = new List<string>();
            foreach (string policyaddr in listPolicyAddr)
            {
                List<string> format_addr = natBase._FWAddressCollections.GetRangeFormatAddress(policyaddr);
                listPolData.AddRange(format_addr);
            }
            List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNatData, listPolData, true);
            // No piece overlaps, so this is not full inclusion; CalculateAddressContent then tries
            // a partial overlap.
            if (listOverlap.Count == 0)
            {
                return false;
            }
            else if (listOverlap.Count == 1)
            {
                // With one overlap piece, the NAT address is kept if the piece is exactly its
                // first range. The policy side can win only when the policy expands to a single
                // range equal to that piece. In this branch and the next, a NAT address with
                // several ranges is judged by its first range alone.
                if (listNatData[0] == listOverlap[0])
                {
                    bUseNatAddr = true;
                    return true;
                }
                // Reached when the NAT range is larger than the piece. Example: NAT a-z and a
                // single policy range c-d whose overlap is c-d keeps the policy names.
                if (listPolData.Count == 1 && listPolData[0] == listOverlap[0])
                {
                    bUseNatAddr = false;
                    return true;
                }
            }
            else if (listOverlap.Count > 1)
            {
                // With several pieces, they are merged first. If any merged piece, passed with the
                // NAT's first range to GetRangeOverlap, gives back that range unchanged, the NAT
                // address is kept.
                List<string> listOverlapMerged = TuningUtil.MergeListRangeOverlap(listOverlap);
                if (listOverlapMerged.Count > 0)
                {
                    foreach (string merged in listOverlapMerged)
                    {
                        string strOverlap = TuningUtil.GetRangeOverlap(merged, listNatData[0], true);
                        if (listNatData[0].Equals(strOverlap))
                        {
                            bUseNatAddr = true;
                            return true;
                        }
                    }
                }
                // Otherwise the policy side wins only when GetListNameOverlap finds as many
                // entries as the policy has ranges, meaning each policy range appears among the
                // overlap pieces.
                List<string> listOverlapName = TuningUtil.GetListNameOverlap(listPolData, listOverlap);
                if (listOverlapName.Count == listPolData.Count)
                {
                    bUseNatAddr = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when any range of the NAT address overlaps any range of the listed policy
        /// addresses. CalculateAddressContent calls it only after CheckAddressFullInclusive
        /// returned false, so true there means a partial overlap.
        /// </summary>
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr)
        {
            List<string> listNatData = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
            List<string> listPolData = new List<string>();
            foreach (string policyaddr in listPolicyAddr)
            {
                List<string> format_addr = natBase._FWAddressCollections.GetRangeFormatAddress(policyaddr);
                listPolData.AddRange(format_addr);
            }
            List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNatData, listPolData, true);
            if (listOverlap.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// For each NAT address name, works out which address names describe its overlap with the
        /// policy addresses, and returns them joined in NAT order. Full inclusion adds either that
        /// NAT name or every policy name. A partial overlap adds one name per overlap piece, and no
        /// overlap adds nothing and only logs. Names can repeat: two NAT names each inside the
        /// policy with bUseNatAddr false add the policy names twice.
        /// </summary>
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr)
        {
            List<string> listIP = new List<string>();
            foreach (string strAddr in listNatAddr)
            {
                bool bUseNatAddr = true;
                if (CheckAddressFullInclusive(strAddr, listPolicyAddr, out bUseNatAddr))
                {
                    // The joined policy names serve only the debug message. They are built in each
                    // branch, so a maintainer changing the log text must change three places.
                    string strNatAddr = String.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address "
                        + strAddr + " and policy address " + strNatAddr);
                    if (bUseNatAddr)
                    {
                        listIP.Add(strAddr);
                    }
                    else
                    {
                        // All policy names are added, not just the ones that overlap, because
                        // CheckAddressFullInclusive reported that the policy side lies wholly
                        // within the overlap.
                        listIP.AddRange(listPolicyAddr);
                    }
                }
                else if (CheckAddressPartialOverlap(strAddr, listPolicyAddr))
                {
                    string strPolicyAddr = String.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address "
                        + strAddr + " and policy address " + strPolicyAddr);

                    // The ranges are expanded again rather than reused from the two tests, because
                    // this branch also records which policy name produced each range.
                    List<string> natrangeaddr = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                    Dictionary<string, string> polrangeaddr_name = new Dictionary<string, string>();
                    List<string> polrangeaddr = new List<string>();
                    foreach (string policyaddr in listPolicyAddr)
                    {
                        List<string> format_addr = natBase._FWAddressCollections.GetRangeFormatAddress(policyaddr);
                        foreach (string range in format_addr)
                        {
                            // When two policy names expand to the same range, the first name in
                            // listPolicyAddr keeps it. Later duplicates still go into
                            // polrangeaddr, so the overlap computation sees every range.
                            if (!polrangeaddr_name.ContainsKey(range))
                            {
                                polrangeaddr_name.Add(range, policyaddr);
                            }
                            polrangeaddr.Add(range);
                        }
                    }
                    List<string> listOverlap = TuningUtil.GetListRangeOverlap(natrangeaddr, polrangeaddr, true);

                    if (listOverlap.Count > 0)
                    {
                        foreach (string strRange in listOverlap)
                        {
                            // An overlap piece identical to a whole policy range reuses that
                            // policy's name, and any other piece becomes a new object through
                            // GenerateAddressRange. Example: for a piece x-y, a policy name
                            // expanding exactly to x-y is reused. Otherwise "range-x-y" is
                            // created, or "h-x" when x equals y.
                            if (polrangeaddr_name.ContainsKey(strRange))
                            {
                                listIP.Add(polrangeaddr_name[strRange]);
                            }
                            else
                            {
                                // A malformed piece makes GenerateAddressRange return the empty
                                // string, and that empty string is still added to the result.
                                string generated = GenerateAddressRange(strRange);
                                listIP.Add(generated);
                            }
                        }
                    }
                }
                else
                {
                    // A NAT name with no overlap adds nothing to the result, so the returned list
                    // can be empty even when listNatAddr was not.
                    string strPolicyAddr = String.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + strAddr
                        + " and policy address " + strPolicyAddr);
                }
            }
            return listIP;
        }

        /// <summary>
        /// Narrows a policy address list, source or destination, to what a NAT address shares with
        /// it, preferring names that already exist. It returns the NAT name alone, the policy list
        /// unchanged, or shared member names plus generated range objects. Several branches return
        /// listSrcAddr itself, not a copy, so a caller that stores the result on a clone shares
        /// that list object with the original policy.
        /// </summary>
        public List<string> CalculateAddress(string NatSrcAddr, List<string> listSrcAddr)
        {
            List<string> listFlatNatAddr = new List<string>();
            List<string> listFlatPolAddr = new List<string>();
            List<string> listIP = new List<string>();
            // A policy "all" anywhere in the list gives the NAT name alone. Example: policy [all,
            // net1] with NAT name n returns [n], and the members after "all" are never flattened.
            foreach (string srcaddr in listSrcAddr)
            {
                if (srcaddr.Equals("all"))
                {
                    listIP.Add(NatSrcAddr);
                    return listIP;
                }
                // Flattening expands each policy name through the address collection's
                // FlatAddress, so group members can be compared by name with the NAT side.
                listFlatPolAddr.AddRange(natBase._FWAddressCollections.FlatAddress(srcaddr));
            }

            listFlatNatAddr.AddRange(natBase._FWAddressCollections.FlatAddress(NatSrcAddr));
            // listIP now holds the flattened names that both sides share, as found by
            // GetListNameOverlap.
            listIP = TuningUtil.GetListNameOverlap(listFlatPolAddr, listFlatNatAddr);
            if (listIP.Count > 0)
            {
                // Every flattened NAT member is shared by name, so the NAT name alone describes
                // the common set and is returned in a new list.
                if (TuningUtil.ListEqual(listIP, listFlatNatAddr))
                {
                    List<string> names = new List<string>() { NatSrcAddr };
                    return names;
                }
                // Collects the policy members that the NAT shares by name with none; only these
                // still need a range comparison.
                List<string> listNonOverlapPol = new List<string>();
                foreach (string poladdr in listFlatPolAddr)
                {
                    if (!listIP.Contains(poladdr))
                    {
                        listNonOverlapPol.Add(poladdr);
                    }
                }
                if (listNonOverlapPol.Count > 0)
                {
                    // Range overlap between all flattened NAT members and the unmatched policy
                    // members, using the same full and partial rules as elsewhere.
                    List<string> listNonOverlapNat = CalculateAddressContent(listFlatNatAddr, listNonOverlapPol);
                    if (listNonOverlapNat.Count > 0)
                    {
                        // If the first policy name and the NAT name expand, after merging, to the
                        // same ranges, the policy list is returned unchanged. Only listSrcAddr[0]
                        // takes part, so with several policy names this compares just the first.
                        // Otherwise the content names are appended after the shared names.
                        List<string> listPolAddrIP = natBase._FWAddressCollections.GetRangeFormatAddress(listSrcAddr[0]);
                        if (listPolAddrIP.Count > 1)
                        {
                            listPolAddrIP = TuningUtil.MergeListRangeOverlap(listPolAddrIP);
                        }
                        List<string> listNatAddrIP = natBase._FWAddressCollections.GetRangeFormatAddress(NatSrcAddr);
                        if (listNatAddrIP.Count > 1)
                        {
                            listNatAddrIP = TuningUtil.MergeListRangeOverlap(listNatAddrIP);
                        }
                        if (TuningUtil.ListEqual(listPolAddrIP, listNatAddrIP))
                        {
                            return listSrcAddr;
                        }
                        listIP.AddRange(listNonOverlapNat);
                    }
                }
                else if (listNonOverlapPol.Count == 0)
                {
                    // Every flattened policy member is shared by name with the NAT, so the policy
                    // list already describes the overlap and is returned as it is.
                    return listSrcAddr;
                }
            }
            else
            {
                // No shared names: range overlap of all flattened members decides. The NAT name is
                // used when the result equals the NAT's members, the original policy list when it
                // equals the policy's members, and the result names otherwise.
                List<string> listOverlapContent = CalculateAddressContent(listFlatNatAddr, listFlatPolAddr);
                if (listOverlapContent.Count > 0)
                {
                    if (TuningUtil.ListEqual(listFlatNatAddr, listOverlapContent))
                    {
                        listIP.Add(NatSrcAddr);
                    }
                    else if (TuningUtil.ListEqual(listFlatPolAddr, listOverlapContent))
                    {
                        listIP.AddRange(listSrcAddr);
                    }
                    else
                    {
                        listIP.AddRange(listOverlapContent);
                    }
                }
            }
            // Returns the shared names alone when content added nothing, the shared names plus
            // content names, the content names after no name match, or an empty list when the
            // sides share neither names nor ranges.
            return listIP;
        }

        /// <summary>
        /// Creates and registers a service object for one overlap range from
        /// CalculateServiceContent and returns its name. A protocol type other than "tcp", "udp",
        /// "icmp" or "ip", compared case-sensitively, creates nothing and returns the empty string.
        /// </summary>
        public string GenerateService(ServiceValueRange serv)
        {
            string strServ = "";
            if (serv.strType.Equals("tcp"))
            {
                ServiceTCPUDP service = new ServiceTCPUDP();
                // The name holds only the destination ports, destination first and source after
                // ":". Example: destination "80" with source "1024-2048" gives name "TCP-80" and
                // TCPPort "80:1024-2048". Ranges that differ only in source ports therefore get
                // the same name.
                service.Name = "TCP-" + serv.strDstPortRange;
                service.Type = "tcp";
                if (string.IsNullOrEmpty(serv.strSrcPortRange))
                {
                    service.TCPPort = serv.strDstPortRange;
                }
                else
                {
                    service.TCPPort = serv.strDstPortRange + ":" + serv.strSrcPortRange;
                }
                natBase.InsertNatServiceTCPUDP(service.Name, service);
                strServ = service.Name;
            }
            else if (serv.strType.Equals("udp"))
            {
                ServiceTCPUDP service = new ServiceTCPUDP();
                // Same naming scheme as TCP, stored in UDPPort. A UDP and a TCP range with the
                // same destination ports still get different names through the prefix.
                service.Name = "UDP-" + serv.strDstPortRange;
                service.Type = "udp";
                if (string.IsNullOrEmpty(serv.strSrcPortRange))
                {
                    service.UDPPort = serv.strDstPortRange;
                }
                else
                {
                    service.UDPPort = serv.strDstPortRange + ":" + serv.strSrcPortRange;
                }
                natBase.InsertNatServiceTCPUDP(service.Name, service);
                strServ = service.Name;
            }
            else if (serv.strType.Equals("icmp"))
            {
                ServiceICMP service = new ServiceICMP();
                // An empty type range still gives the name "ICMP-". Type and code are set only
                // when present, so an ICMP range without them registers an object with neither
                // field set.
                service.Name = "ICMP-" + serv.strICMPTypeRange;
                if (!string.IsNullOrEmpty(serv.strICMPTypeRange))
                {
                    service.ICMPType = serv.strICMPTypeRange;
                }
                if (!string.IsNullOrEmpty(serv.strICMPCodeRange))
                {
                    service.ICMPCode = serv.strICMPCodeRange;
                }
                natBase.InsertNatServiceICMP(service.Name, service);
                strServ = service.Name;
            }
            else if (serv.strType.Equals("ip"))
            {
                ServiceOther service = new ServiceOther();
                // Other IP protocols are named by their protocol range, e.g. protocol range p
                // gives "IP-p", with the same value in Protocol.
                service.Name = "IP-" + serv.strProtoRange;
                service.Protocol = serv.strProtoRange;
                natBase.InsertNatServiceProtocol(service.Name, service);
                strServ = service.Name;
            }
            return strServ;
        }

        /// <summary>
        /// Service counterpart of CheckAddressFullInclusive, without the out flag. It is true only
        /// when the NAT service's first range is covered, and CalculateServiceContent then keeps
        /// the NAT service name. No branch keeps the policy services whole.
        /// </summary>
        public bool CheckServiceFullInclusive(string strServ, List<string> listPolicyServ)
        {
            try
            {
                // A NAT service with several ranges is judged by its first range only in the
                // checks below.
                List<ServiceValueRange> listNatData = natBase._FWServiceCollections.GetRangeFormatService(strServ);
                List<ServiceValueRange> listPolData = new List<ServiceValueRange>();
                foreach (string policyserv in listPolicyServ)
                {
                    List<ServiceValueRange> format_serv = natBase._FWServiceCollections.GetRangeFormatService(policyserv);
                    listPolData.AddRange(format_serv);
                }
                List<ServiceValueRange> listOverlap = TuningUtil.GetListServiceOverlap(listNatData, listPolData);
                if (listOverlap.Count == 0)
                {
                    return false;
                }
                else if (listOverlap.Count == 1)
                {
                    // Range objects are compared with ==, so whether two equal-valued ranges count
                    // as the same depends on how ServiceValueRange defines equality.
                    if (listNatData[0] == listOverlap[0])
                    {
                        return true;
                    }
                }
                else if (listOverlap.Count > 1)
                {
                    // Several pieces are merged first. Each merged piece is passed with the NAT's
                    // first range to GetServiceOverlap, and a result equal to that range counts as
                    // full inclusion.
                    List<ServiceValueRange> listOverlapMerged = TuningUtil.MergeListServiceOverlap(listOverlap);
                    if (listOverlapMerged.Count > 0)
                    {
                        foreach (ServiceValueRange merged in listOverlapMerged)
                        {
                            ServiceValueRange strOverlap = TuningUtil.GetServiceOverlap(merged, listNatData[0]);
                            if (listNatData[0] == strOverlap)
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                // Logs the message through the converter's logger and rethrows the same exception
                // object, so the caller still sees the failure.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// True when any range of the NAT service overlaps any range of the listed policy services.
        /// CalculateServiceContent calls it only after full inclusion failed.
        /// </summary>
        public bool CheckServicePartialOverlap(string strServ, List<string> listPolicyServ)
        {
            try
            {
                List<ServiceValueRange> listNatData = natBase._FWServiceCollections.GetRangeFormatService(strServ);
                List<ServiceValueRange> listPolData = new List<ServiceValueRange>();
                foreach (string policyserv in listPolicyServ)
                {
                    List<ServiceValueRange> format_serv = natBase._FWServiceCollections.GetRangeFormatService(policyserv);
                    listPolData.AddRange(format_serv);
                }
                List<ServiceValueRange> listOverlap = TuningUtil.GetListServiceOverlap(listNatData, listPolData);
                if (listOverlap.Count == 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }
        /// <summary>
        /// For each NAT service: full inclusion keeps the NAT name, a partial overlap creates one
        /// service per overlap piece through GenerateService, and no overlap only logs. Unlike the
        /// address version, a piece is never mapped back to an existing policy service, so a new
        /// object is created even when a piece equals a policy service.
        /// </summary>
        public List<string> CalculateServiceContent(List<string> listNatServ, List<string> listPolicyServ)
        {
            try
            {
                List<string> listName = new List<string>();
                foreach (string strServ in listNatServ)
                {
                    if (CheckServiceFullInclusive(strServ, listPolicyServ))
                    {
                        string strPolicyServ = String.Join(",", listPolicyServ.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect service full inclusive between nat service "
                            + strServ + " and policy service " + strPolicyServ);
                        listName.Add(strServ);
                    }
                    else if (CheckServicePartialOverlap(strServ, listPolicyServ))
                    {
                        string strPolicyServ = String.Join(",", listPolicyServ.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect service partial overlap between nat service "
                            + strServ + " and policy service " + strPolicyServ);

                        // Ranges are expanded again for the partial case; both sides go through
                        // GetRangeFormatService exactly as in the two tests.
                        List<ServiceValueRange> natrangeserv = natBase._FWServiceCollections.GetRangeFormatService(strServ);
                        List<ServiceValueRange> polrangeserv = new List<ServiceValueRange>();
                        foreach (string policyserv in listPolicyServ)
                        {
                            List<ServiceValueRange> format_serv = natBase._FWServiceCollections.GetRangeFormatService(policyserv);
                            polrangeserv.AddRange(format_serv);
                        }
                        List<ServiceValueRange> listOverlap = TuningUtil.GetListServiceOverlap(natrangeserv, polrangeserv);

                        if (listOverlap.Count > 0)
                        {
                            foreach (ServiceValueRange strRange in listOverlap)
                            {
                                // An unrecognised protocol type makes GenerateService return the
                                // empty string, which is still added to the result.
                                string generated = GenerateService(strRange);
                                listName.Add(generated);
                            }

                        }
                    }
                    else
                    {
                        string strPolicyServ = String.Join(",", listPolicyServ.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug("Detect service no overlap between nat service " + strServ
                            + " and policy service " + strPolicyServ);
                    }
                }
                return listName;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }

        }

        /// <summary>
        /// Narrows the policy's service list to what the NAT service shares with it, by name first
        /// and by port ranges second. The result goes onto a cloned policy. A NAT "Any" returns
        /// listServ itself, not a copy.
        /// </summary>
        public List<string> CalculateService(string NatServ, List<string> listServ)
        {
            try
            {
                List<string> listName = new List<string>();
                List<string> listFlatPolServ = new List<string>();
                List<string> listFlatNatServ = new List<string>();
                if (NatServ.Equals("Any"))
                {
                    return listServ;
                }
                foreach (string natServ in listServ)
                {
                    // A policy "ANY" anywhere stops the loop at once. Example: [http, ANY] with
                    // NAT service s returns [s], with no flattening of the other entries.
                    if (natServ.Equals("ANY"))
                    {
                        listName.Add(NatServ);
                        return listName;
                    }
                    listFlatPolServ.AddRange(natBase._FWServiceCollections.FlatService(natServ));
                }

                // Flattening through FlatService expands groups so their members can be compared
                // by name.
                listFlatNatServ.AddRange(natBase._FWServiceCollections.FlatService(NatServ));
                // listName now holds the flattened names both sides share, as found by
                // GetListNameOverlap.
                listName = TuningUtil.GetListNameOverlap(listFlatPolServ, listFlatNatServ);
                if (listName.Count > 0)
                {
                    // Counts, not contents, decide here. If the shared list is as long as the
                    // flattened policy list, listServ is returned, and if it is as long as the
                    // NAT's, the NAT name alone is returned. The policy test comes first, so when
                    // both flatten to the same set, the policy list wins.
                    if (listName.Count == listFlatPolServ.Count)
                    {
                        return listServ;
                    }
                    if (listName.Count == listFlatNatServ.Count)
                    {
                        listName.Clear();
                        listName.Add(NatServ);
                        return listName;
                    }
                    List<string> listNonOverlapNat = new List<string>();
                    List<string> listNonOverlapPol = new List<string>();
                    // The unmatched NAT and policy members are passed in the order
                    // CalculateServiceContent expects, NAT first.
                    foreach (string natserv in listFlatNatServ)
                    {
                        if (!listName.Contains(natserv))
                        {
                            listNonOverlapNat.Add(natserv);
                        }
                    }
                    foreach (string polserv in listFlatPolServ)
                    {
                        if (!listName.Contains(polserv))
                        {
                            listNonOverlapPol.Add(polserv);
                        }
                    }
                    // Ranges are compared only when unmatched members remain on both sides. The
                    // generated or kept names are appended after the shared names, so the result
                    // mixes member names and new service objects.
                    if (listNonOverlapNat.Count > 0 && listNonOverlapPol.Count > 0)
                    {
                        List<string> listOverlapContent = CalculateServiceContent(listNonOverlapNat, listNonOverlapPol);
                        if (listOverlapContent.Count > 0)
                        {
                            listName.AddRange(listOverlapContent);
                        }
                    }
                }
                else
                {
                    // No shared names: ranges of all flattened members are compared, and the
                    // result is the content names only, never the original policy or NAT name.
                    List<string> listOverlapContent = CalculateServiceContent(listFlatNatServ, listFlatPolServ);
                    if (listOverlapContent.Count > 0)
                    {
                        listName.AddRange(listOverlapContent);
                    }
                }
                return listName;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// True when the NAT's original and translated sources each expand to exactly one range and
        /// both ranges are single addresses, e.g. "a-a" with "t-t". "a-a" translated to "t-u", or
        /// an original source of two ranges, gives false. In-place Apply paths use it to choose
        /// between a VIP from natRule.GenerateVIP and IP pools.
        /// </summary>
        public bool IsSrcOneToOneMapping
        {
            get
            {
                List<string> listOrig = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.SrcOrigAddr);
                List<string> listTrans = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.SrcTransAddr);
                if (listOrig.Count == 1 && listTrans.Count == 1)
                {
                    string strOrig = listOrig[0];
                    string strTrans = listTrans[0];
                    string[] tmpOrig = strOrig.Split('-');
                    string[] tmpTrans = strTrans.Split('-');
                    if (tmpOrig.Length == 2 && tmpTrans.Length == 2
                        && tmpOrig[0] == tmpOrig[1] && tmpTrans[0] == tmpTrans[1])
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Acts on the same exact three-name match as SourceRuleNat_Policy_1_1. Because the policy
        /// already covers exactly the NAT's traffic, it edits fwRule in place instead of cloning
        /// it, and no policy is inserted.
        /// </summary>
        public bool ApplySourceNameMatch_1_1(string package)
        {
            bool matchSrc = fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr);
            bool matchDst = fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr.Contains(natRule.DstOrigAddr);
            bool matchServ = fwRule.listService.Count == 1 && fwRule.listService.Contains(natRule.OrigService);
            if (matchSrc && matchDst && matchServ)
            {
                // With central NAT, the policy gets interface source NAT. The central NAT's pool,
                // original and destination address names are then appended to listImpliedObject,
                // and no pool or VIP is generated here.
                if (UseCentralNat)
                {
                    fwRule.UpdateNATType(true, false, SNATType.Interface);
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                    // bPurgeNatMerge is set only on a policy not already marked bRevised. Paths
                    // that rewrite the policy's addresses, as 2_3 does, set bRevised first and so
                    // skip this flag.
                    if (!fwRule.bRevised)
                    {
                        fwRule.bPurgeNatMerge = true;
                    }
                }
                else
                {
                    // Interface type is set only when source NAT is off, so an existing source NAT
                    // setting survives. A later GenerateIPPool can still switch the type to IP
                    // pool.
                    if (!fwRule.SourceNATEnable)
                    {
                        // set source nat type to interface                                 
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                    }
                    // A single address translated to a single address gets a VIP, whose name goes
                    // into listImpliedObject when non-empty. Any other mapping becomes IP pools on
                    // the policy itself.
                    if (IsSrcOneToOneMapping)
                    {
                        if (fwRule.listImpliedObject == null)
                        {
                            fwRule.listImpliedObject = new List<string>();
                        }
                        string vip_name = natRule.GenerateVIP(natBase);
                        if (!string.IsNullOrEmpty(vip_name))
                        {
                           fwRule.listImpliedObject.Add(vip_name);
                        }
                    }
                    else
                    {
                        GenerateIPPool(fwRule);
                    }
                    if (!fwRule.bRevised)
                    {
                        fwRule.bPurgeNatMerge = true;
                    }
                }
                // Comments build up across NAT rules merged into the same policy. An empty policy
                // comment takes the NAT comment, and otherwise a non-empty NAT comment is appended
                // after ", ".
                if (string.IsNullOrEmpty(fwRule.strComment))
                {
                    fwRule.strComment = natRule.Comment;
                }
                else
                {
                    if (!string.IsNullOrEmpty(natRule.Comment))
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
                // true ends ApplySourceNatByRuleSet's chain, with listNatPolicy unchanged by this
                // path.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same in-place handling as 1_1, for a policy whose single source and destination match
        /// the NAT by name while either side's service is a wildcard. The policy's services are
        /// left as they are.
        /// </summary>
        public bool ApplySourceNameMatch_2_1(string package)
        {
            bool matchSrc = fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr) && fwRule.listSrcAddr.Count == 1;
            bool matchDst = fwRule.listDstAddr.Contains(natRule.DstOrigAddr) && fwRule.listDstAddr.Count == 1;
            // Because of the wildcard, the policy may still allow more services than the NAT rule
            // names; the in-place edit keeps that wider service list.
            bool matchServ = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any");
            if (matchSrc && matchDst && matchServ)
            {
                if (UseCentralNat)
                {
                    fwRule.UpdateNATType(true, false, SNATType.Interface);
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                    if (!fwRule.bRevised)
                    {
                        fwRule.bPurgeNatMerge = true;
                    }
                }
                else
                {
                    if (!fwRule.SourceNATEnable)
                    {
                        // set source nat type to interface                                 
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                    }
                    if (IsSrcOneToOneMapping)
                    {
                        if (fwRule.listImpliedObject == null)
                        {
                            fwRule.listImpliedObject = new List<string>();
                        }
                        string vip_name = natRule.GenerateVIP(natBase);
                        if (!string.IsNullOrEmpty(vip_name))
                        {
                            fwRule.listImpliedObject.Add(vip_name);
                        }
                    }
                    else
                    {
                        GenerateIPPool(fwRule);
                    }
                    if (!fwRule.bRevised)
                    {
                        fwRule.bPurgeNatMerge = true;
                    }
                }
                if (string.IsNullOrEmpty(fwRule.strComment))
                {
                    fwRule.strComment = natRule.Comment;
                }
                else
                {
                    if (!string.IsNullOrEmpty(natRule.Comment))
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
                return true;
            }
            return false;
        }

        /// <summary>
        /// Single matching source, destination matched by content. The policy stays as it is, and a
        /// clone with narrowed destinations is added through InsertNatPolicy.
        /// </summary>
        public bool ApplySourceContentMatch_2_2(string package)
        {
            bool matchSrc = fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr) && fwRule.listSrcAddr.Count == 1;
            bool matchDst = CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool matchServ = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any");
            if (matchSrc && matchDst && matchServ)
            {
                // With central NAT on a policy that already does source NAT, only the central NAT
                // objects are recorded on fwRule and no clone is made. 2_1, by contrast, edits the
                // policy for central NAT whether or not source NAT was already on.
                if (UseCentralNat && fwRule.SourceNATEnable)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                    return true;
                }
                // From here on only the clone changes, apart from what Clone shares with fwRule.
                // listSelfTrafficAddr is cleared on the clone, and its destinations come from
                // CalculateAddress, which may hand back fwRule's own destination list.
                PolicyOrg policy_tmp = fwRule.Clone();
                policy_tmp.listSelfTrafficAddr = null;
                policy_tmp.listDstAddr = CalculateAddress(natRule.DstOrigAddr, fwRule.listDstAddr);
                if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                { 
                    // With interface generation on, the clone's source interfaces follow the NAT
                    // source address rather than the policy's.
                    policy_tmp.listSrcIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.SrcOrigAddr);
                }
                // A fresh pool list means GenerateIPPool below lists only this NAT rule's pools on
                // the clone, whatever pool names fwRule carried.
                policy_tmp.listPoolName = new List<string>();
                if (UseCentralNat)
                {
                    policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    if (policy_tmp.listImpliedObject == null)
                    {
                        policy_tmp.listImpliedObject = new List<string>();
                    }
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                }
                else
                {
                    if (!policy_tmp.SourceNATEnable)
                    {
                        // set source nat type to interface
                        policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    }
                    GenerateIPPool(policy_tmp);
                }                
                // Unlike the in-place paths, the clone's comment is replaced by the NAT comment,
                // even when that is null or empty.
                policy_tmp.strComment = natRule.Comment;
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    // Any earlier " applied by" suffix is cut off so the clone names only this NAT
                    // rule, e.g. "r1 applied by n1 and n2" becomes "r1 applied by n3".
                    int index = policy_tmp.strAutoGenComment.IndexOf(" applied by");
                    if (index >= 0)
                    {
                        policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment.Remove(index);
                    }
                    policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    if (policy_tmp.listGenComment != null)
                    {
                        policy_tmp.listGenComment.Clear();
                        policy_tmp.listGenComment.Add(policy_tmp.strAutoGenComment);
                    }
                }
                // The clone is handed over with the package name and the original policy's
                // strOrigName.
                InsertNatPolicy(package, fwRule.strOrigName, policy_tmp);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Single matching source with wildcard destination and service, handled in place like 1_1.
        /// The difference is that a policy destination of "all" may first be narrowed to the NAT
        /// destination.
        /// </summary>
        public bool ApplySourceContentMatch_2_3(string package)
        {
            bool matchSrc = fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr);
            bool matchDst = fwRule.listDstAddr.Contains("all") || natRule.DstOrigAddr.Equals("Any");
            bool matchServ = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any");
            if (matchSrc && matchDst && matchServ)
            {
                // The central NAT branch does not narrow the destination, so "all" stays on the
                // policy there.
                if (UseCentralNat)
                {
                    fwRule.UpdateNATType(true, false, SNATType.Interface);
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                    if (!fwRule.bRevised)
                    {
                        fwRule.bPurgeNatMerge = true;
                    }
                }
                else
                {
                    // A policy destination of "all" with a specific NAT destination is replaced on
                    // the policy itself. bRevised is set, which in turn keeps bPurgeNatMerge off
                    // below.
                    if (fwRule.listDstAddr.Contains("all") && !natRule.DstOrigAddr.Equals("Any"))
                    {
                        fwRule.listDstAddr.Clear();
                        fwRule.listDstAddr.Add(natRule.DstOrigAddr);
                        fwRule.bRevised = true;
                    }
                    if (!fwRule.SourceNATEnable)
                    {
                        // set source nat type to interface                                 
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                    }
                    if (IsSrcOneToOneMapping)
                    {
                        if (fwRule.listImpliedObject == null)
                        {
                            fwRule.listImpliedObject = new List<string>();
                        }
                        string vip_name = natRule.GenerateVIP(natBase);
                        if (!string.IsNullOrEmpty(vip_name))
                        {
                            fwRule.listImpliedObject.Add(vip_name);
                        }
                    }
                    else
                    {
                        GenerateIPPool(fwRule);
                    }
                    if (!fwRule.bRevised)
                    {
                        fwRule.bPurgeNatMerge = true;
                    }
                }
                if (string.IsNullOrEmpty(fwRule.strComment))
                {
                    fwRule.strComment = natRule.Comment;
                }
                else
                {
                    if (!string.IsNullOrEmpty(natRule.Comment))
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
                return true;
            }
            return false;
        }

        /// <summary>
        /// Name-matched source with wildcard destination and service, split by the shape of the
        /// policy's source list: one source that differs from the NAT's, several sources including
        /// the NAT's, or anything else. It edits in place when the computed source equals the
        /// policy's or no narrower source applies, and otherwise adds a clone. The multi-source
        /// case also removes the NAT source from the policy.
        /// </summary>
        public bool ApplySourceContentMatch_2_4(string package)
        {
            bool matchSrc = CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool matchDst = fwRule.listDstAddr.Contains("all") || natRule.DstOrigAddr.Equals("Any");
            bool matchServ = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any");
            if (matchSrc && matchDst && matchServ)
            {
                // Computed before any edit. It is true when the policy destination is "all" while
                // the NAT names a destination, and that destination then replaces "all" wherever
                // the policy or a clone is updated below.
                bool bChangeToAny = fwRule.listDstAddr.Contains("all") && !natRule.DstOrigAddr.Equals("Any");
                // A single policy source that differs by name from the NAT source:
                // CalculateAddress works out what the two share.
                if (fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr[0] != natRule.SrcOrigAddr)
                {
                    List<string> listsrcNatVal = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                    // The computed source equals the policy's own list, possibly the same object,
                    // so the policy already covers the NAT source and is edited in place as in
                    // 2_3.
                    if (TuningUtil.ListEqual(listsrcNatVal, fwRule.listSrcAddr))  //policy == nat
                    {
                        if (UseCentralNat)
                        {
                            fwRule.UpdateNATType(true, false, SNATType.Interface);
                            if (fwRule.listImpliedObject == null)
                            {
                                fwRule.listImpliedObject = new List<string>();
                            }
                            fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                            fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                            fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                            if (!fwRule.bRevised)
                            {
                                fwRule.bPurgeNatMerge = true;
                            }
                        }
                        else
                        {
                            if (bChangeToAny)
                            {
                                fwRule.listDstAddr.Clear();
                                fwRule.listDstAddr.Add(natRule.DstOrigAddr);
                                fwRule.bRevised = true;
                            }
                            if (!fwRule.SourceNATEnable)
                            {
                                // set source nat type to interface
                                fwRule.UpdateNATType(true, false, SNATType.Interface);
                            }
                            if (IsSrcOneToOneMapping)
                            {
                                if (fwRule.listImpliedObject == null)
                                {
                                    fwRule.listImpliedObject = new List<string>();
                                }
                                string vip_name = natRule.GenerateVIP(natBase);
                                if (!string.IsNullOrEmpty(vip_name))
                                { 
                                    fwRule.listImpliedObject.Add(vip_name);
                                }
                            }
                            else
                            {
                                GenerateIPPool(fwRule);
                            }
                            if (!fwRule.bRevised)
                            {
                                fwRule.bPurgeNatMerge = true;
                            }
                        }
                        if (string.IsNullOrEmpty(fwRule.strComment))
                        {
                            fwRule.strComment = natRule.Comment;
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(natRule.Comment))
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
                        return true;
                    }
                    else if (listsrcNatVal.Count > 0)    //policy > nat,  policy=any, nat=host to subnet
                    {
                        // Only part of the policy source is covered. The policy is kept, and a
                        // clone narrowed to the shared source is added.
                        if (UseCentralNat && fwRule.SourceNATEnable)
                        {
                            if (fwRule.listImpliedObject == null)
                            {
                                fwRule.listImpliedObject = new List<string>();
                            }
                            fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                            fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                            fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                            return true;
                        }
                        PolicyOrg policy_tmp = fwRule.Clone();                        
                        policy_tmp.listSelfTrafficAddr = null;
                        // When the computed list names the NAT source, that single name is used.
                        // Otherwise the computed names, which may include generated ranges, become
                        // the clone's source.
                        if (listsrcNatVal.Contains(natRule.SrcOrigAddr))  //nat
                        {
                            policy_tmp.listSrcAddr.Clear();
                            policy_tmp.listSrcAddr.Add(natRule.SrcOrigAddr);
                        }
                        else
                        {
                            policy_tmp.listSrcAddr = listsrcNatVal;
                        }
                        if (bChangeToAny)
                        {
                            policy_tmp.listDstAddr.Clear();
                            policy_tmp.listDstAddr.Add(natRule.DstOrigAddr);
                        }
                        if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                        {
                            policy_tmp.listSrcIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.SrcOrigAddr);
                            // If exactly one source interface also appears among several
                            // destination interfaces, it is removed from the destinations. With a
                            // single destination interface, nothing is removed, so the destination
                            // list never becomes empty here.
                            if (policy_tmp.listSrcIntf.Count == 1 && policy_tmp.listDstIntf.Count > 1 && policy_tmp.listDstIntf.Contains(policy_tmp.listSrcIntf[0]))
                            {
                                policy_tmp.listDstIntf.Remove(policy_tmp.listSrcIntf[0]);
                            }
                        }
                        policy_tmp.listPoolName = new List<string>();
                        if (UseCentralNat)
                        {
                            policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                            if (policy_tmp.listImpliedObject == null)
                            {
                                policy_tmp.listImpliedObject = new List<string>();
                            }
                            policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                            policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                            policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                        }
                        else
                        {
                            if (!policy_tmp.SourceNATEnable)
                            {
                                // set source nat type to interface
                                policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                            }
                            GenerateIPPool(policy_tmp);
                        }
                        policy_tmp.strComment = natRule.Comment;
                        if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                        {
                            int index = policy_tmp.strAutoGenComment.IndexOf(" applied by");
                            if (index >= 0)
                            {
                                policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment.Remove(index);
                            }
                            policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                            if (policy_tmp.listGenComment != null)
                            {
                                policy_tmp.listGenComment.Clear();
                                policy_tmp.listGenComment.Add(policy_tmp.strAutoGenComment);
                            }
                        }
                        InsertNatPolicy(package, fwRule.strOrigName, policy_tmp);
                        return true;
                    }
                }
                else if (fwRule.listSrcAddr.Count > 1 && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr))     //policy > nat,  policy=sub2 to host2
                {
                    // Several policy sources including the NAT source: the NAT source is split off
                    // into a clone and removed from the policy, with the central NAT short path as
                    // before.
                    if (UseCentralNat && fwRule.SourceNATEnable)
                    {
                        if (fwRule.listImpliedObject == null)
                        {
                            fwRule.listImpliedObject = new List<string>();
                        }
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                        return true;
                    }
                    PolicyOrg policy_tmp = fwRule.Clone();
                    policy_tmp.listSelfTrafficAddr = null;
                    // The clone carries only the NAT source name, so the other sources stay with
                    // the original policy.
                    policy_tmp.listSrcAddr.Clear();
                    policy_tmp.listSrcAddr.Add(natRule.SrcOrigAddr);
                    if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                    {
                        policy_tmp.listSrcIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.SrcOrigAddr);
                        if (policy_tmp.listSrcIntf.Count == 1 && policy_tmp.listDstIntf.Count > 1 && policy_tmp.listDstIntf.Contains(policy_tmp.listSrcIntf[0]))
                        {
                            policy_tmp.listDstIntf.Remove(policy_tmp.listSrcIntf[0]);
                        }
                    }
                    if (bChangeToAny)
                    {
                        policy_tmp.listDstAddr.Clear();
                        policy_tmp.listDstAddr.Add(natRule.DstOrigAddr);
                    }
                    // The NAT's translated source address is dropped from the clone's destinations
                    // when listed there.
                    if (policy_tmp.listDstAddr.Contains(natRule.SrcTransAddr))
                    {
                        policy_tmp.listDstAddr.Remove(natRule.SrcTransAddr);
                    }
                    policy_tmp.listPoolName = new List<string>();
                    if (UseCentralNat)
                    {
                        policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                        if (policy_tmp.listImpliedObject == null)
                        {
                            policy_tmp.listImpliedObject = new List<string>();
                        }
                        policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                        policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                        policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                    }
                    else
                    {
                        if (!policy_tmp.SourceNATEnable)
                        {
                            // set source nat type to interface
                            policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                        }
                        GenerateIPPool(policy_tmp);
                    }
                    policy_tmp.strComment = natRule.Comment;
                    if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                    {
                        int index = policy_tmp.strAutoGenComment.IndexOf(" applied by");
                        if (index >= 0)
                        {
                            policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment.Remove(index);
                        }
                        policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                        if (policy_tmp.listGenComment != null)
                        {
                            policy_tmp.listGenComment.Clear();
                            policy_tmp.listGenComment.Add(policy_tmp.strAutoGenComment);
                        }
                    }
                    // Insertion happens before fwRule is edited, so the clone keeps the full
                    // source list that Clone copied only if Clone copies lists. The edits below
                    // change fwRule.listSrcAddr directly.
                    InsertNatPolicy(package, fwRule.strOrigName, policy_tmp);
                    // After the clone is inserted, the NAT source leaves the policy's own list and
                    // bRevised is set. listOrigSrcAddr keeps the snapshot taken in the
                    // constructor.
                    if (fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr))
                    {
                        fwRule.listSrcAddr.Remove(natRule.SrcOrigAddr);
                        fwRule.bRevised = true;
                    }
                    // With one source left, the policy's source interfaces are recomputed from it
                    // when interface generation is on. With two or more left, they stay unchanged.
                    if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf && fwRule.listSrcAddr.Count == 1)
                    {
                        fwRule.listSrcIntf = natBase._FWAddressCollections.GetAssociatedIntf(fwRule.listSrcAddr[0]);
                    }
                    return true;
                }
                else  // src address overlap could not found
                {
                    // Any other source shape, such as a single source equal to the NAT source, is
                    // handled in place like 2_3.
                    if (UseCentralNat)
                    {
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                        if (fwRule.listImpliedObject == null)
                        {
                            fwRule.listImpliedObject = new List<string>();
                        }
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                        fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                        if (!fwRule.bRevised)
                        {
                            fwRule.bPurgeNatMerge = true;
                        }

                    }
                    else
                    {
                        if (bChangeToAny)
                        {
                            fwRule.listDstAddr.Clear();
                            fwRule.listDstAddr.Add(natRule.DstOrigAddr);
                            fwRule.bRevised = true;
                        }
                        if (!fwRule.SourceNATEnable)
                        {
                            // set source nat type to interface                                 
                            fwRule.UpdateNATType(true, false, SNATType.Interface);
                        }
                        if (IsSrcOneToOneMapping)
                        {
                            if (fwRule.listImpliedObject == null)
                            {
                                fwRule.listImpliedObject = new List<string>();
                            }
                            string vip_name = natRule.GenerateVIP(natBase);
                            if (!string.IsNullOrEmpty(vip_name))
                            {
                                fwRule.listImpliedObject.Add(vip_name);
                            }
                        }
                        else
                        {
                            GenerateIPPool(fwRule);
                        }
                        if (!fwRule.bRevised)
                        {
                            fwRule.bPurgeNatMerge = true;
                        }
                    }
                    if (string.IsNullOrEmpty(fwRule.strComment))
                    {
                        fwRule.strComment = natRule.Comment;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(natRule.Comment))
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
                    return true;
                }
                // Reached only when a single differing source gives an empty CalculateAddress
                // result. The rule is reported as matched although nothing changed, which ends
                // ApplySourceNatByRuleSet's chain.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Content-matched source with wildcard destination and service. Apart from the central NAT
        /// short path, it always clones: the source is narrowed by CalculateAddress and a
        /// destination of "all" by the NAT destination, and fwRule is left as it is.
        /// </summary>
        public bool ApplySourceContentMatch_2_5(string package)
        {
            bool matchSrc = CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool matchDst = fwRule.listDstAddr.Contains("all") || natRule.DstOrigAddr.Equals("Any");
            bool matchServ = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any");
            if (matchSrc && matchDst && matchServ)
            {
                if (UseCentralNat && fwRule.SourceNATEnable)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                    return true;
                }
                PolicyOrg policy_tmp = fwRule.Clone();
                policy_tmp.listSelfTrafficAddr = null;
                // The clone's source is whatever CalculateAddress returns, which may be the NAT
                // name, fwRule's own source list or generated range names.
                policy_tmp.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);                
                if (fwRule.listDstAddr.Contains("all") && !natRule.DstOrigAddr.Equals("Any"))
                {
                    policy_tmp.listDstAddr.Clear();
                    policy_tmp.listDstAddr.Add(natRule.DstOrigAddr);
                }
                if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                {    
                    policy_tmp.listSrcIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.SrcOrigAddr);
                }
                policy_tmp.listPoolName = new List<string>();
                if (UseCentralNat)
                {
                    policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    if (policy_tmp.listImpliedObject == null)
                    {
                        policy_tmp.listImpliedObject = new List<string>();
                    }
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                }
                else
                {
                    if (!policy_tmp.SourceNATEnable)
                    {
                        // set source nat type to interface
                        policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    }
                    GenerateIPPool(policy_tmp);
                }
                policy_tmp.strComment = natRule.Comment;
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    int index = policy_tmp.strAutoGenComment.IndexOf(" applied by");
                    if (index >= 0)
                    {
                        policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment.Remove(index);
                    }
                    policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    if (policy_tmp.listGenComment != null)
                    {
                        policy_tmp.listGenComment.Clear();
                        policy_tmp.listGenComment.Add(policy_tmp.strAutoGenComment);
                    }
                }
                InsertNatPolicy(package, fwRule.strOrigName, policy_tmp);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Acts only when the name tests pass and the NAT source and destination are also literally
        /// listed in the policy. The clone then carries exactly those two names and keeps the
        /// policy's services.
        /// </summary>
        public bool ApplySourceNameMatch_2_6(string package)
        {
            bool matchSrc = CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool matchDst = CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool matchServ = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any");
            if (matchSrc && matchDst && matchServ && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr) && fwRule.listDstAddr.Contains(natRule.DstOrigAddr))
            {
                if (UseCentralNat && fwRule.SourceNATEnable)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                    return true;
                }
                PolicyOrg policy_tmp = fwRule.Clone();
                policy_tmp.listSelfTrafficAddr = null;
                policy_tmp.listSrcAddr.Clear();
                policy_tmp.listSrcAddr.Add(natRule.SrcOrigAddr);
                policy_tmp.listDstAddr.Clear();
                policy_tmp.listDstAddr.Add(natRule.DstOrigAddr);
                if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                {
                    policy_tmp.listSrcIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.SrcOrigAddr);
                }
                policy_tmp.listPoolName = new List<string>();
                if (UseCentralNat)
                {
                    policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    if (policy_tmp.listImpliedObject == null)
                    {
                        policy_tmp.listImpliedObject = new List<string>();
                    }
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                }
                else
                {
                    // source nat configure
                    if (!policy_tmp.SourceNATEnable)
                    {
                        policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    }
                    GenerateIPPool(policy_tmp);
                }
                policy_tmp.strComment = natRule.Comment;
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    int index = policy_tmp.strAutoGenComment.IndexOf(" applied by");
                    if (index >= 0)
                    {
                        policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment.Remove(index);
                    }
                    policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    if (policy_tmp.listGenComment != null)
                    {
                        policy_tmp.listGenComment.Clear();
                        policy_tmp.listGenComment.Add(policy_tmp.strAutoGenComment);
                    }
                }
                InsertNatPolicy(package, fwRule.strOrigName, policy_tmp);
                return true;
            }
            // When the name tests pass but the literal Contains checks fail, true is still
            // returned without any change. That stops ApplySourceNatByRuleSet before any content
            // pattern runs.
            return matchSrc && matchDst && matchServ;
        }

        /// <summary>
        /// Name-matched source, content-matched destination: the clone's source becomes the NAT
        /// source and its destination is computed by CalculateAddress.
        /// </summary>
        public bool ApplySourceContentMatch_2_7(string package)
        {
            bool matchSrc = CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool matchDst = CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool matchServ = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any");
            if (matchSrc && matchDst && matchServ)
            {
                if (UseCentralNat && fwRule.SourceNATEnable)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                    return true;
                }
                PolicyOrg policy_tmp = fwRule.Clone();
                policy_tmp.listSelfTrafficAddr = null;
                policy_tmp.listSrcAddr.Clear();
                policy_tmp.listSrcAddr.Add(natRule.SrcOrigAddr);
                policy_tmp.listDstAddr = CalculateAddress(natRule.DstOrigAddr, fwRule.listDstAddr);
                if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                {    
                    policy_tmp.listSrcIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.SrcOrigAddr);
                }
                policy_tmp.listPoolName = new List<string>();
                if (UseCentralNat)
                {
                    policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    if (policy_tmp.listImpliedObject == null)
                    {
                        policy_tmp.listImpliedObject = new List<string>();
                    }
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                }
                else
                {
                    if (!policy_tmp.SourceNATEnable)
                    {
                        // set source nat type to interface
                        policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    }
                    GenerateIPPool(policy_tmp);
                }
                policy_tmp.strComment = natRule.Comment;
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    int index = policy_tmp.strAutoGenComment.IndexOf(" applied by");
                    if (index >= 0)
                    {
                        policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment.Remove(index);
                    }
                    policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    if (policy_tmp.listGenComment != null)
                    {
                        policy_tmp.listGenComment.Clear();
                        policy_tmp.listGenComment.Add(policy_tmp.strAutoGenComment);
                    }
                }
                InsertNatPolicy(package, fwRule.strOrigName, policy_tmp);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Content source, name destination: the clone gets a computed source and the NAT
        /// destination name. The NAT service replaces the policy's services unless it is "Any".
        /// </summary>
        public bool ApplySourceContentMatch_2_8(string package)
        {
            bool matchSrc = CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool matchDst = CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool matchServ = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any");
            if (matchSrc && matchDst && matchServ)
            {
                if (UseCentralNat && fwRule.SourceNATEnable)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                    return true;
                }
                PolicyOrg policy_tmp = fwRule.Clone();
                policy_tmp.listSelfTrafficAddr = null;
                policy_tmp.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                policy_tmp.listDstAddr.Clear();
                policy_tmp.listDstAddr.Add(natRule.DstOrigAddr);
                // Since the service test passed, a NAT service other than "Any" means the policy
                // listed "ANY", and the clone swaps it for the NAT's service.
                if (!natRule.OrigService.Equals("Any"))
                {
                    policy_tmp.listService.Clear();
                    policy_tmp.listService.Add(natRule.OrigService);
                }
                if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                {    
                    policy_tmp.listSrcIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.SrcOrigAddr);
                }
                policy_tmp.listPoolName = new List<string>();
                if (UseCentralNat)
                {
                    policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    if (policy_tmp.listImpliedObject == null)
                    {
                        policy_tmp.listImpliedObject = new List<string>();
                    }
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                }
                else
                {
                    if (!policy_tmp.SourceNATEnable)
                    {
                        // set source nat type to interface
                        policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    }
                    GenerateIPPool(policy_tmp);
                }
                policy_tmp.strComment = natRule.Comment;
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    int index = policy_tmp.strAutoGenComment.IndexOf(" applied by");
                    if (index >= 0)
                    {
                        policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment.Remove(index);
                    }
                    policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    if (policy_tmp.listGenComment != null)
                    {
                        policy_tmp.listGenComment.Clear();
                        policy_tmp.listGenComment.Add(policy_tmp.strAutoGenComment);
                    }
                }
                InsertNatPolicy(package, fwRule.strOrigName, policy_tmp);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Wildcard source, destination listed in the policy: the clone takes the NAT's source and
        /// destination names outright, and the service as in 2_8.
        /// </summary>
        public bool ApplySourceContentMatch_2_9(string package)
        {
            bool matchSrc = fwRule.listSrcAddr.Contains("all") || natRule.SrcOrigAddr.Equals("Any");
            bool matchDst = fwRule.listDstAddr.Contains(natRule.DstOrigAddr);
            bool matchServ = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any");
            if (matchSrc && matchDst && matchServ)
            {
                if (UseCentralNat && fwRule.SourceNATEnable)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                    return true;
                }
                PolicyOrg policy_tmp = fwRule.Clone();
                policy_tmp.listSelfTrafficAddr = null;
                policy_tmp.listSrcAddr.Clear();
                policy_tmp.listSrcAddr.Add(natRule.SrcOrigAddr);
                policy_tmp.listDstAddr.Clear();
                policy_tmp.listDstAddr.Add(natRule.DstOrigAddr);
                if (!natRule.OrigService.Equals("Any"))
                {
                    policy_tmp.listService.Clear();
                    policy_tmp.listService.Add(natRule.OrigService);
                }
                if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                { 
                    policy_tmp.listSrcIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.SrcOrigAddr);
                }
                policy_tmp.listPoolName = new List<string>();   
                if (UseCentralNat)
                {
                    policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    if (policy_tmp.listImpliedObject == null)
                    {
                        policy_tmp.listImpliedObject = new List<string>();
                    }
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                }
                else
                {
                    if (!policy_tmp.SourceNATEnable)
                    {
                        // set source nat type to interface
                        policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    }
                    GenerateIPPool(policy_tmp);
                }
                policy_tmp.strComment = natRule.Comment;
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    int index = policy_tmp.strAutoGenComment.IndexOf(" applied by");
                    if (index >= 0)
                    {
                        policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment.Remove(index);
                    }
                    policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    if (policy_tmp.listGenComment != null)
                    {
                        policy_tmp.listGenComment.Clear();
                        policy_tmp.listGenComment.Add(policy_tmp.strAutoGenComment);
                    }
                }
                InsertNatPolicy(package, fwRule.strOrigName, policy_tmp);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Policy source "all": the clone keeps "all" only for a NAT source of "Any". It takes a
        /// computed destination only when the NAT names one that passes the name test, and narrows
        /// "ANY" service as in 2_8.
        /// </summary>
        public bool ApplySourceContentMatch_2_10(string package)
        {
            bool matchSrc = fwRule.listSrcAddr.Contains("all");
            bool matchDst = natRule.DstOrigAddr.Equals("Any") || CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool matchServ = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any");
            if (matchSrc && matchDst && matchServ)
            {
                if (UseCentralNat && fwRule.SourceNATEnable)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                    return true;
                }
                PolicyOrg policy_tmp = fwRule.Clone();
                policy_tmp.listSelfTrafficAddr = null;
                if (!natRule.SrcOrigAddr.Equals("Any"))
                {
                    policy_tmp.listSrcAddr.Clear();
                    policy_tmp.listSrcAddr.Add(natRule.SrcOrigAddr);
                }
                // For a NAT destination of "Any", or one that fails the name test, the clone keeps
                // the policy's destinations.
                if (!natRule.DstOrigAddr.Equals("Any") && CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr))
                {
                    policy_tmp.listDstAddr.Clear();
                    policy_tmp.listDstAddr = CalculateAddress(natRule.DstOrigAddr, fwRule.listDstAddr);
                }
                if (!natRule.OrigService.Equals("Any"))
                {
                    policy_tmp.listService.Clear();
                    policy_tmp.listService.Add(natRule.OrigService);
                }
                policy_tmp.listPoolName = new List<string>();
                if (UseCentralNat)
                {
                    policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    if (policy_tmp.listImpliedObject == null)
                    {
                        policy_tmp.listImpliedObject = new List<string>();
                    }
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                }
                else
                {
                    // set source nat type to interface
                    if (!policy_tmp.SourceNATEnable)
                    {
                        policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    }
                    GenerateIPPool(policy_tmp);
                }
                policy_tmp.strComment = natRule.Comment;
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    int index = policy_tmp.strAutoGenComment.IndexOf(" applied by");
                    if (index >= 0)
                    {
                        policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment.Remove(index);
                    }
                    policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    if (policy_tmp.listGenComment != null)
                    {
                        policy_tmp.listGenComment.Clear();
                        policy_tmp.listGenComment.Add(policy_tmp.strAutoGenComment);
                    }
                }
                // Interface generation runs after the comment handling here, later than in the
                // other clone paths. The result is the same because nothing in between reads the
                // interfaces.
                if (ConverterManager.Instance.CurrentConvertJob.AutoGenPolicyIntf)
                {
                    policy_tmp.listSrcIntf = natBase._FWAddressCollections.GetAssociatedIntf(natRule.SrcOrigAddr);
                }
                InsertNatPolicy(package, fwRule.strOrigName, policy_tmp);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Single source and destination equal to the NAT's, service matched by CheckServiceName:
        /// only the service list changes on the clone.
        /// </summary>
        public bool ApplySourceNameMatch_3_1(string package)
        {
            bool matchSrc = fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr);
            bool matchDst = fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr.Contains(natRule.DstOrigAddr);
            bool matchServ = CheckServiceName();
            if (matchSrc && matchDst && matchServ)
            {
                if (UseCentralNat && fwRule.SourceNATEnable)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                    return true;
                }
                PolicyOrg policy_tmp = fwRule.Clone();
                policy_tmp.listSelfTrafficAddr = null;
                // If the policy lists the NAT service by name, that service alone is kept.
                // Otherwise CalculateService derives the shared services, e.g. NAT service s
                // against a policy without "ANY" is narrowed by name and then by ports.
                if (fwRule.listService.Contains(natRule.OrigService))
                {
                    policy_tmp.listService.Clear();
                    policy_tmp.listService.Add(natRule.OrigService);
                }
                else
                {
                    policy_tmp.listService = CalculateService(natRule.OrigService, fwRule.listService);
                }
                policy_tmp.listPoolName = new List<string>(); 
                if (UseCentralNat)
                {
                    policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    if (policy_tmp.listImpliedObject == null)
                    {
                        policy_tmp.listImpliedObject = new List<string>();
                    }
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                }
                else
                {
                    if (!policy_tmp.SourceNATEnable)
                    {
                        // Here and in the other 3_x clones except 3_10, as well as 4_2, the
                        // clone's current DstNATEnable is passed instead of false.
                        policy_tmp.UpdateNATType(true, policy_tmp.DstNATEnable, SNATType.Interface);
                    }
                    GenerateIPPool(policy_tmp);
                }
                policy_tmp.strComment = natRule.Comment;
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    int index = policy_tmp.strAutoGenComment.IndexOf(" applied by");
                    if (index >= 0)
                    {
                        policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment.Remove(index);
                    }
                    policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    if (policy_tmp.listGenComment != null)
                    {
                        policy_tmp.listGenComment.Clear();
                        policy_tmp.listGenComment.Add(policy_tmp.strAutoGenComment);
                    }
                }
                InsertNatPolicy(package, fwRule.strOrigName, policy_tmp);
                return true;
            }
            return false;
        }
         
        /// <summary>
        /// Single exact source, destination by content, service by name. Unlike the other clones,
        /// destination and service narrowing happen only without central NAT, so a central NAT
        /// clone keeps the policy's destinations and services.
        /// </summary>
        public bool ApplySourceContentMatch_3_2(string package)
        {
            bool matchSrc = fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr) && fwRule.listSrcAddr.Count == 1;
            bool matchDst = CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool matchServ = CheckServiceName();
            if (matchSrc && matchDst && matchServ)
            {
                if (UseCentralNat && fwRule.SourceNATEnable)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                    return true;
                }
                PolicyOrg policy_tmp = fwRule.Clone();
                policy_tmp.listSelfTrafficAddr = null;
                policy_tmp.listPoolName = new List<string>();
                if (UseCentralNat)
                {
                    policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    if (policy_tmp.listImpliedObject == null)
                    {
                        policy_tmp.listImpliedObject = new List<string>();
                    }
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                }
                else
                {
                    // The destination is computed by CalculateAddress, and the service is picked
                    // as in 3_1.
                    policy_tmp.listDstAddr = CalculateAddress(natRule.DstOrigAddr, fwRule.listDstAddr);
                    if (fwRule.listService.Contains(natRule.OrigService))
                    {
                        policy_tmp.listService.Clear();
                        policy_tmp.listService.Add(natRule.OrigService);
                    }
                    else
                    {
                        policy_tmp.listService = CalculateService(natRule.OrigService, fwRule.listService);
                    }
                    if (!policy_tmp.SourceNATEnable)
                    {
                        policy_tmp.UpdateNATType(true, policy_tmp.DstNATEnable, SNATType.Interface);
                    }
                    GenerateIPPool(policy_tmp);
                }
                policy_tmp.strComment = natRule.Comment;
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    int index = policy_tmp.strAutoGenComment.IndexOf(" applied by");
                    if (index >= 0)
                    {
                        policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment.Remove(index);
                    }
                    policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    if (policy_tmp.listGenComment != null)
                    {
                        policy_tmp.listGenComment.Clear();
                        policy_tmp.listGenComment.Add(policy_tmp.strAutoGenComment);
                    }
                }
                InsertNatPolicy(package, fwRule.strOrigName, policy_tmp);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Single exact source, wildcard destination, service by name. As in 3_2, narrowing happens
        /// only in the non-central branch.
        /// </summary>
        public bool ApplySourceContentMatch_3_3(string package)
        {
            bool matchSrc = fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr);
            bool matchDst = fwRule.listDstAddr.Contains("all") || natRule.DstOrigAddr.Equals("Any");
            bool matchServ = CheckServiceName();
            if (matchSrc && matchDst && matchServ)
            {
                if (UseCentralNat && fwRule.SourceNATEnable)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                    return true;
                }
                PolicyOrg policy_tmp = fwRule.Clone();
                policy_tmp.listSelfTrafficAddr = null;
                policy_tmp.listPoolName = new List<string>();
                if (UseCentralNat)
                {
                    policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    if (policy_tmp.listImpliedObject == null)
                    {
                        policy_tmp.listImpliedObject = new List<string>();
                    }
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                }
                else
                {
                    // Checks the clone's list, which at this point still holds what Clone copied
                    // from fwRule, so the result matches testing fwRule.
                    if (policy_tmp.listDstAddr.Contains("all") && !natRule.DstOrigAddr.Equals("Any"))
                    {
                        policy_tmp.listDstAddr.Clear();
                        policy_tmp.listDstAddr.Add(natRule.DstOrigAddr);
                    }
                    if (fwRule.listService.Contains(natRule.OrigService))
                    {
                        policy_tmp.listService.Clear();
                        policy_tmp.listService.Add(natRule.OrigService);
                    }
                    else
                    {
                        policy_tmp.listService = CalculateService(natRule.OrigService, fwRule.listService);
                    }
                    if (!policy_tmp.SourceNATEnable)
                    {
                        policy_tmp.UpdateNATType(true, policy_tmp.DstNATEnable, SNATType.Interface);
                    }
                    GenerateIPPool(policy_tmp);
                }
                policy_tmp.strComment = natRule.Comment;
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    int index = policy_tmp.strAutoGenComment.IndexOf(" applied by");
                    if (index >= 0)
                    {
                        policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment.Remove(index);
                    }
                    policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    if (policy_tmp.listGenComment != null)
                    {
                        policy_tmp.listGenComment.Clear();
                        policy_tmp.listGenComment.Add(policy_tmp.strAutoGenComment);
                    }
                }
                InsertNatPolicy(package, fwRule.strOrigName, policy_tmp);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Name-matched source, wildcard destination, service by name. Both addresses go through
        /// CalculateAddress, so a policy destination of "all" becomes the NAT destination alone.
        /// </summary>
        public bool ApplySourceContentMatch_3_4(string package)
        {
            bool matchSrc = CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool matchDst = fwRule.listDstAddr.Contains("all") || natRule.DstOrigAddr.Equals("Any");
            bool matchServ = CheckServiceName();
            if (matchSrc && matchDst && matchServ)
            {
                if (UseCentralNat && fwRule.SourceNATEnable)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                    return true;
                }
                PolicyOrg policy_tmp = fwRule.Clone();
                policy_tmp.listSelfTrafficAddr = null;
                policy_tmp.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                policy_tmp.listDstAddr = CalculateAddress(natRule.DstOrigAddr, fwRule.listDstAddr);
                if (fwRule.listService.Contains(natRule.OrigService))
                {
                    policy_tmp.listService.Clear();
                    policy_tmp.listService.Add(natRule.OrigService);
                }
                else
                {
                    policy_tmp.listService = CalculateService(natRule.OrigService, fwRule.listService);
                }
                policy_tmp.listPoolName = new List<string>();
                if (UseCentralNat)
                {
                    policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    if (policy_tmp.listImpliedObject == null)
                    {
                        policy_tmp.listImpliedObject = new List<string>();
                    }
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                }
                else
                {
                    if (!policy_tmp.SourceNATEnable)
                    {
                        policy_tmp.UpdateNATType(true, policy_tmp.DstNATEnable, SNATType.Interface);
                    }
                    GenerateIPPool(policy_tmp);
                }
                policy_tmp.strComment = natRule.Comment;
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    int index = policy_tmp.strAutoGenComment.IndexOf(" applied by");
                    if (index >= 0)
                    {
                        policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment.Remove(index);
                    }
                    policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    if (policy_tmp.listGenComment != null)
                    {
                        policy_tmp.listGenComment.Clear();
                        policy_tmp.listGenComment.Add(policy_tmp.strAutoGenComment);
                    }
                }
                InsertNatPolicy(package, fwRule.strOrigName, policy_tmp);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Content-matched source, wildcard destination, service by name. The source is computed,
        /// "all" destinations are narrowed directly, and the service is picked as in 3_1.
        /// </summary>
        public bool ApplySourceContentMatch_3_5(string package)
        {
            bool matchSrc = CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool matchDst = fwRule.listDstAddr.Contains("all") || natRule.DstOrigAddr.Equals("Any");
            bool matchServ = CheckServiceName();
            if (matchSrc && matchDst && matchServ)
            {

                if (UseCentralNat && fwRule.SourceNATEnable)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                    return true;
                }
                PolicyOrg policy_tmp = fwRule.Clone();
                policy_tmp.listSelfTrafficAddr = null;
                policy_tmp.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);                
                if (fwRule.listDstAddr.Contains("all") && !natRule.DstOrigAddr.Equals("Any"))
                {
                    policy_tmp.listDstAddr.Clear();
                    policy_tmp.listDstAddr.Add(natRule.DstOrigAddr);
                }
                if (fwRule.listService.Contains(natRule.OrigService))
                {
                    policy_tmp.listService.Clear();
                    policy_tmp.listService.Add(natRule.OrigService);
                }
                else
                {
                    policy_tmp.listService = CalculateService(natRule.OrigService, fwRule.listService);
                }
                policy_tmp.listPoolName = new List<string>();
                if (UseCentralNat)
                {
                    policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    if (policy_tmp.listImpliedObject == null)
                    {
                        policy_tmp.listImpliedObject = new List<string>();
                    }
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                }
                else
                {
                    if (!policy_tmp.SourceNATEnable)
                    {
                        policy_tmp.UpdateNATType(true, policy_tmp.DstNATEnable, SNATType.Interface);
                    }
                    GenerateIPPool(policy_tmp);
                }
                policy_tmp.strComment = natRule.Comment;
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    int index = policy_tmp.strAutoGenComment.IndexOf(" applied by");
                    if (index >= 0)
                    {
                        policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment.Remove(index);
                    }
                    policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    if (policy_tmp.listGenComment != null)
                    {
                        policy_tmp.listGenComment.Clear();
                        policy_tmp.listGenComment.Add(policy_tmp.strAutoGenComment);
                    }
                }
                InsertNatPolicy(package, fwRule.strOrigName, policy_tmp);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Service variant of 2_6: it acts only when both NAT names are literally in the policy,
        /// and the clone carries those names plus a narrowed service list.
        /// </summary>
        public bool ApplySourceNameMatch_3_6(string package)
        {
            bool matchSrc = CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool matchDst = CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool matchServ = CheckServiceName();
            if (matchSrc && matchDst && matchServ && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr) && fwRule.listDstAddr.Contains(natRule.DstOrigAddr))
            {
                if (UseCentralNat && fwRule.SourceNATEnable)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                    return true;
                }
                PolicyOrg policy_tmp = fwRule.Clone();
                policy_tmp.listSelfTrafficAddr = null;
                policy_tmp.listSrcAddr.Clear();
                policy_tmp.listSrcAddr.Add(natRule.SrcOrigAddr);
                policy_tmp.listDstAddr.Clear();
                policy_tmp.listDstAddr.Add(natRule.DstOrigAddr);
                if (fwRule.listService.Contains(natRule.OrigService))
                {
                    policy_tmp.listService.Clear();
                    policy_tmp.listService.Add(natRule.OrigService);
                }
                else
                {
                    policy_tmp.listService = CalculateService(natRule.OrigService, fwRule.listService);
                }
                policy_tmp.listPoolName = new List<string>();
                if (UseCentralNat)
                {
                    policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    if (policy_tmp.listImpliedObject == null)
                    {
                        policy_tmp.listImpliedObject = new List<string>();
                    }
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                }
                else
                {
                    // source nat type 
                    if (!policy_tmp.SourceNATEnable)
                    {
                        policy_tmp.UpdateNATType(true, policy_tmp.DstNATEnable, SNATType.Interface);
                    }
                    GenerateIPPool(policy_tmp);
                }
                policy_tmp.strComment = natRule.Comment;
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    int index = policy_tmp.strAutoGenComment.IndexOf(" applied by");
                    if (index >= 0)
                    {
                        policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment.Remove(index);
                    }
                    policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    if (policy_tmp.listGenComment != null)
                    {
                        policy_tmp.listGenComment.Clear();
                        policy_tmp.listGenComment.Add(policy_tmp.strAutoGenComment);
                    }
                }
                InsertNatPolicy(package, fwRule.strOrigName, policy_tmp);
                return true;
            }
            // As in 2_6, a name-test match without the literal Contains checks returns true with
            // no change and ends the chain.
            return matchSrc && matchDst && matchServ;
        }

        /// <summary>
        /// Policy source "all" with destination "Any" or a name match and a service name match. The
        /// existing trigger comment covers 3_9.
        /// </summary>
        public bool ApplySourceContentMatch_3_10(string package)
        {
            bool matchSrc = fwRule.listSrcAddr.Contains("all");
            bool matchDst = natRule.DstOrigAddr.Equals("Any") || CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool matchServ = CheckServiceName();
            // 3_9 takes this clone too: a NAT source of "Any" keeps the policy source.
            if ((matchSrc && matchDst && matchServ) || SourceRuleNat_Policy_3_9())
            {
                if (UseCentralNat && fwRule.SourceNATEnable)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                    return true;
                }
                PolicyOrg policy_tmp = fwRule.Clone();
                policy_tmp.listSelfTrafficAddr = null;
                // A NAT source of "Any" leaves the clone's source as copied, which is "all" on the
                // 3_10 path and whatever the policy lists on the 3_9 path.
                if (!natRule.SrcOrigAddr.Equals("Any"))
                {
                    policy_tmp.listSrcAddr.Clear();
                    policy_tmp.listSrcAddr.Add(natRule.SrcOrigAddr);
                }
                // On the 3_9 path the destination was matched by Contains, and the name test here
                // decides whether CalculateAddress narrows it further.
                if (!natRule.DstOrigAddr.Equals("Any") && CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr))
                {
                    policy_tmp.listDstAddr.Clear();
                    policy_tmp.listDstAddr = CalculateAddress(natRule.DstOrigAddr, fwRule.listDstAddr);
                }
                if (fwRule.listService.Contains(natRule.OrigService))
                {
                    policy_tmp.listService.Clear();
                    policy_tmp.listService.Add(natRule.OrigService);
                }
                else
                {
                    policy_tmp.listService = CalculateService(natRule.OrigService, fwRule.listService);
                }
                policy_tmp.listPoolName = new List<string>();
                if (UseCentralNat)
                {
                    policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    if (policy_tmp.listImpliedObject == null)
                    {
                        policy_tmp.listImpliedObject = new List<string>();
                    }
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                }
                else
                {
                    // source nat type 
                    if (!policy_tmp.SourceNATEnable)
                    {
                        policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    }
                    GenerateIPPool(policy_tmp);
                }
                policy_tmp.strComment = natRule.Comment;
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    int index = policy_tmp.strAutoGenComment.IndexOf(" applied by");
                    if (index >= 0)
                    {
                        policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment.Remove(index);
                    }
                    policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    if (policy_tmp.listGenComment != null)
                    {
                        policy_tmp.listGenComment.Clear();
                        policy_tmp.listGenComment.Add(policy_tmp.strAutoGenComment);
                    }
                }
                InsertNatPolicy(package, fwRule.strOrigName, policy_tmp);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both addresses content-matched, service wildcard: both addresses are computed with
        /// CalculateAddress, and the services stay as cloned.
        /// </summary>
        public bool ApplySourceContentMatch_4_1(string package)
        {
            bool matchSrc = CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool matchDst = CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool matchServ = fwRule.listService.Contains("ANY") || natRule.OrigService.Equals("Any");
            if (matchSrc && matchDst && matchServ)
            {
                if (UseCentralNat && fwRule.SourceNATEnable)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                    return true;
                }
                PolicyOrg policy_tmp = fwRule.Clone();
                policy_tmp.listSelfTrafficAddr = null;
                policy_tmp.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                policy_tmp.listDstAddr = CalculateAddress(natRule.DstOrigAddr, fwRule.listDstAddr);
                policy_tmp.listPoolName = new List<string>();
                if (UseCentralNat)
                {
                    policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    if (policy_tmp.listImpliedObject == null)
                    {
                        policy_tmp.listImpliedObject = new List<string>();
                    }
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                }
                else
                {
                    // source nat type 
                    if (!policy_tmp.SourceNATEnable)
                    {
                        policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    }
                    GenerateIPPool(policy_tmp);
                }
                policy_tmp.strComment = natRule.Comment;
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    int index = policy_tmp.strAutoGenComment.IndexOf(" applied by");
                    if (index >= 0)
                    {
                        policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment.Remove(index);
                    }
                    policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    if (policy_tmp.listGenComment != null)
                    {
                        policy_tmp.listGenComment.Clear();
                        policy_tmp.listGenComment.Add(policy_tmp.strAutoGenComment);
                    }
                }
                InsertNatPolicy(package, fwRule.strOrigName, policy_tmp);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both addresses by content plus service by name, also fired by the 3_7 and 3_8 tests. It
        /// is the final step of the apply chain.
        /// </summary>
        public bool ApplySourceContentMatch_4_2(string package)
        {
            bool matchSrc = CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);
            bool matchDst = CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
            bool matchServ = CheckServiceName();
            // 3_7 and 3_8 differ from 4_2 only for a name-matched address with no range (a domain).
            if ((matchSrc && matchDst && matchServ) || SourceRuleNat_Policy_3_7() || SourceRuleNat_Policy_3_8())
            {
                if (UseCentralNat && fwRule.SourceNATEnable)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    fwRule.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                    return true;
                }
                PolicyOrg policy_tmp = fwRule.Clone();
                policy_tmp.listSelfTrafficAddr = null;
                policy_tmp.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
                policy_tmp.listDstAddr = CalculateAddress(natRule.DstOrigAddr, fwRule.listDstAddr);
                policy_tmp.listPoolName = new List<string>();
                if (UseCentralNat)
                {
                    policy_tmp.UpdateNATType(true, false, SNATType.Interface);
                    if (policy_tmp.listImpliedObject == null)
                    {
                        policy_tmp.listImpliedObject = new List<string>();
                    }
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.NATIPPool);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.OrigAddr);
                    policy_tmp.listImpliedObject.AddRange(natRule.centralNAT.DstAddr);
                }
                else
                {
                    if (!policy_tmp.SourceNATEnable)
                    {
                        policy_tmp.UpdateNATType(true, policy_tmp.DstNATEnable, SNATType.Interface);
                    }
                    GenerateIPPool(policy_tmp);
                    // Services are narrowed only without central NAT, and always through
                    // CalculateService, even when the policy lists the NAT service by name.
                    policy_tmp.listService = CalculateService(natRule.OrigService, fwRule.listService);
                }
                policy_tmp.strComment = natRule.Comment;
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    int index = policy_tmp.strAutoGenComment.IndexOf(" applied by");
                    if (index >= 0)
                    {
                        policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment.Remove(index);
                    }
                    policy_tmp.strAutoGenComment = policy_tmp.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    if (policy_tmp.listGenComment != null)
                    {
                        policy_tmp.listGenComment.Clear();
                        policy_tmp.listGenComment.Add(policy_tmp.strAutoGenComment);
                    }
                }
                InsertNatPolicy(package, fwRule.strOrigName, policy_tmp);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the Apply methods in a fixed order and stops at the first that returns true. A step
        /// that returns false has made no change, so the order alone decides which merge shape
        /// applies. The name stage runs at any natMergeDepth, Off included, and the content stage
        /// only at Content. The same listNatPolicy is returned whether or not anything matched.
        /// </summary>
        public List<PolicyOrg> ApplySourceNatByRuleSet(string package)
        {
            try
            {
            // Exact and name-based steps come first, so a policy that matches by name is never
            // split by a content step.
            bool bMatch = ApplySourceNameMatch_1_1(package);
            if (bMatch)
            {
                return listNatPolicy;
            }
            bMatch = ApplySourceNameMatch_2_1(package);
            if (bMatch)
            {
                return listNatPolicy;
            }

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

            // Content steps: the order follows CheckOverlap's content stage, except that the chain
            // has no separate steps for 3_7, 3_8 and 3_9.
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
                // This step also covers the 3_9 pattern, and 4_2 below covers 3_7 and 3_8.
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
                bMatch = ApplySourceContentMatch_4_2(package);
                if (bMatch)
                {
                    return listNatPolicy;
                }
            }
            }
            catch (Exception e)
            {
                // Logs and rethrows, so a failure inside any step reaches the caller after that
                // step's partial edits to fwRule.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
            // Reached when no step matched, or after the last content step failed; listNatPolicy
            // is then returned as it stood.
            return listNatPolicy;

        }

    }
}
