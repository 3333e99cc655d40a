/*
 * Matches one Sonicwall NAT rule against one firewall policy and rewrites the policy so it carries
 * that translation. Each helper works against a NATTuningSonicwall base, which holds the interface
 * zone table, the address and service comparisons, the stores for address, VIP, VIP group and IP
 * pool objects, and the nSeq counter used to name new policies. CheckOverlap first requires both
 * interfaces to match, then tries numbered match levels in order. Each level is switched on by the
 * helper option for its rule kind, and every level beyond 1.1 returns false when the job sets
 * RestrictedAddressMatch. The ByRuleSet method of each kind runs the apply step of the first level
 * that holds: destination levels 1.1 and 2.1 and double level 1.1 edit the policy in place, and
 * the other levels add an edited clone to the returned list. The destination and double kinds
 * build their VIP object first, double NAT also attaches IP pools for the translated source, and
 * the identical kind only checks level 1.1.
 */
using DalneTec.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Holds the NAT rule, the firewall policy and the base for one pairing, plus the checks the
    /// destination, double and identical helpers share. Each subclass constructor fills the fields;
    /// nothing in this class sets them.
    /// </summary>
    public abstract class SWRuleNatHelper
    {
        /// <summary>
        /// The NAT rule being applied. Its original source, destination and service are compared
        /// with the policy, and its translated addresses feed the VIP and IP pool objects.
        /// </summary>
        public SWRuleNat natRule;
        /// <summary>
        /// The firewall policy under test. In-place levels change this object directly; cloning
        /// levels edit a Clone of it instead.
        /// </summary>
        public PolicyOrg fwRule;
        /// <summary>
        /// The base passed to a constructor must be a NATTuningSonicwall: every constructor casts
        /// it with as and then reads SWNatMergeDepth from the result.
        /// </summary>
        public NATTuningSonicwall natBase;
        /// <summary>
        /// Receives the policies added through InsertNatPolicy. Each helper starts with an empty
        /// list, and levels that edit fwRule in place add nothing to it.
        /// </summary>
        public List<PolicyOrg> listNatPolicy;
        /// <summary>
        /// Every constructor in this file reads it from the base's SWNatMergeDepth table under
        /// NATType.SonicwallRule.
        /// </summary>
        public NATMergeDepth natMergeDepth;

        /// <summary>
        /// Each subclass returns true only when both interfaces pass CheckInterface and at least
        /// one of its enabled match levels holds for natRule and fwRule.
        /// </summary>
        abstract public bool CheckOverlap();

        /// <summary>
        /// Example: a NAT rule whose AutoGenComment is X, paired with policy P, gives "X apply to
        /// firewall rule P".
        /// </summary>
        public string GetAutoGenComment()
        {
            string comment = natRule.AutoGenComment + " apply to firewall rule " + fwRule.strName;

            return comment;
        }

        /// <summary>
        /// Intf is the NAT rule's interface and Zone the policy's zone. "any" matches every zone.
        /// Any other interface must be in SWNatIF with a non-empty zone equal to Zone, compared
        /// case-sensitively. An interface missing from the table, or a null table, gives false.
        /// </summary>
        public bool CheckInterface(string Intf, string Zone)
        {
            if (Intf.Equals("any"))
            {
                return true;
            }

            string rulezone = "";
            if (natBase.SWNatIF != null && natBase.SWNatIF.ContainsKey(Intf))
            {
                rulezone = natBase.SWNatIF[Intf].Zone;
                if (string.IsNullOrEmpty(rulezone))
                {
                    return false;
                }

                if (rulezone.Equals(Zone))
                {
                    return true;
                }
            }

            return false;
        }

        public string GenerateAddressIP(string strAddr)
        {
            // Splitting on '/' leaves one part for a bare address and two for address/prefix.
            // Three or more parts fall through to "".
            string[] addr = strAddr.Split('/');
            if (addr.Length == 1)
            {
                // An empty string also splits into one part, so the null-or-empty check sends it
                // to the "" result.
                if (!string.IsNullOrEmpty(strAddr) && TuningUtil.IsIPAddress(strAddr))
                {
                    Address PolicyAddr = new Address();
                    PolicyAddr.Name = "h-" + strAddr;
                    PolicyAddr.IP = strAddr;
                    PolicyAddr.Netmask = "255.255.255.255";

                    natBase.InsertNatAddressIP(PolicyAddr.Name, PolicyAddr);

                    return PolicyAddr.Name;
                }
            }
            else if (addr.Length == 2)
            {
                // Convert.ToInt32 throws on a non-numeric prefix, so such input raises an
                // exception instead of returning "".
                int prefix = Convert.ToInt32(addr[1]);
                if (TuningUtil.IsIPAddress(addr[0]) && (prefix >= 0) && (prefix <= 32))
                {
                    Address PolicyAddr;
                    // A /32 is stored the same way as a bare host, so both forms share one "h-"
                    // name.
                    if (prefix == 32)
                    {
                        PolicyAddr = new Address();
                        PolicyAddr.Name = "h-" + addr[0];
                        PolicyAddr.IP = addr[0];
                        PolicyAddr.Netmask = "255.255.255.255";

                        natBase.InsertNatAddressIP(PolicyAddr.Name, PolicyAddr);

                        return PolicyAddr.Name;
                    }
                    else if (prefix == 0 && addr[0].Equals("0.0.0.0"))
                    {
                        return "all";
                    }

                    PolicyAddr = new Address();
                    PolicyAddr.Name = "n-" + addr[0] + "_" + Convert.ToString(prefix);
                    PolicyAddr.IP = addr[0];
                    PolicyAddr.Netmask = TuningUtil.LenToMask(prefix);

                    natBase.InsertNatAddressIP(PolicyAddr.Name, PolicyAddr);

                    return PolicyAddr.Name;
                }
            }

            // Reached for unparsable addresses, for prefixes outside 0 to 32 such as /33, and for
            // strings with more than one '/'.
            return "";
        }

        /// <summary>
        /// Maps each entry to an address name and keeps the order. Entries for which the
        /// collection's CheckPKConstrain is true are rebuilt through GenerateAddressIP when they
        /// are an IP or subnet, and are dropped otherwise. Entries for which it is false are copied
        /// unchanged.
        /// </summary>
        public List<string> GenerateAddressIPList(List<string> AddrList)
        {
            List<string> IPListAddr = new List<string>();

            foreach (string strAddr in AddrList)
            {
                if (natBase._FWAddressCollections.CheckPKConstrain(strAddr))
                {
                    if (TuningUtil.IsSubnet(strAddr) || TuningUtil.IsIPAddress(strAddr))
                    {
                        string ipaddr = GenerateAddressIP(strAddr);
                        IPListAddr.Add(ipaddr);
                    }
                }
                else
                {
                    IPListAddr.Add(strAddr);
                }
            }

            return IPListAddr;
        }

        /// <summary>
        /// Returns true when, after skipping empty entries, natAddress equals one of the policy
        /// addresses or natBase.CheckAddressName accepts the pair in the order (nat, fw). An empty
        /// natAddress gives false without reading the list. Exceptions are logged through the
        /// current logger and thrown again.
        /// </summary>
        public bool CheckAddressName(string natAddress, List<string> fwAddressList)
        {
            try
            {
                if (!string.IsNullOrEmpty(natAddress))
                {
                    foreach (string fwAddress in fwAddressList)
                    {
                        if (string.IsNullOrEmpty(fwAddress))
                        {
                            continue;
                        }

                        if (fwAddress.Equals(natAddress))
                        {
                            return true;
                        }

                        if (natBase.CheckAddressName(natAddress, fwAddress))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DalneTec.ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
            return false;
        }

        /// <summary>
        /// Works like CheckAddressName, but every non-empty entry goes to
        /// natBase.CheckAddressContent and there is no direct equality step, so a match depends
        /// entirely on the base's comparison. The levels that match by content use this, and their
        /// apply steps repeat the same per-entry test to find the index to replace.
        /// </summary>
        public bool CheckAddressContent(string natAddress, List<string> fwAddressList)
        {
            try
            {
                if (!string.IsNullOrEmpty(natAddress))
                {
                    foreach (string fwAddress in fwAddressList)
                    {
                        if (string.IsNullOrEmpty(fwAddress))
                        {
                            continue;
                        }

                        if (natBase.CheckAddressContent(natAddress, fwAddress))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DalneTec.ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
            return false;
        }

        /// <summary>
        /// Compares natRule.OrigService with each non-empty policy service, first by exact name and
        /// then through natBase.CheckServiceName. It reads both sides from the fields, so it takes
        /// no arguments. Destination level 2.2 uses it.
        /// </summary>
        public bool CheckServiceName()
        {
            try
            {
                foreach (string fwService in fwRule.listService)
                {
                    if (string.IsNullOrEmpty(fwService))
                    {
                        continue;
                    }

                    if (fwService.Equals(natRule.OrigService))
                    {
                        return true;
                    }

                    if (natBase.CheckServiceName(natRule.OrigService, fwService))
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                DalneTec.ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
            return false;
        }

        /// <summary>
        /// Same loop as CheckServiceName, with natBase.CheckServiceContent as the second test. A
        /// policy service equal to OrigService still returns true before the base is asked.
        /// </summary>
        public bool CheckServiceContent()
        {
            try
            {
                foreach (string fwService in fwRule.listService)
                {
                    if (string.IsNullOrEmpty(fwService))
                    {
                        continue;
                    }

                    if (fwService.Equals(natRule.OrigService))
                    {
                        return true;
                    }

                    if (natBase.CheckServiceContent(natRule.OrigService, fwService))
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                DalneTec.ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
            return false;
        }

        /// <summary>
        /// Registers a policy produced by a cloning level. The name is the base's nSeq value before
        /// the post-increment: with nSeq at 7 this policy is named "7" and the next one "8". The
        /// counter lives on the base, not on this helper. nNatIndex keeps the NAT rule's index,
        /// nIndex is reset to 0, and NATTag points back at natRule.
        /// </summary>
        public void InsertNatPolicy(string package, string strPolicyToken, PolicyOrg natpolicy)
        {
            natpolicy.strName = Convert.ToString(natBase.nSeq++);
            natpolicy.strOriginal = "nat rule";
            natpolicy.nNatIndex = natRule.nIndex;
            natpolicy.nIndex = 0;
            natpolicy.NATTag = natRule;

            listNatPolicy.Add(natpolicy);

            return;
        }
    }

    /// <summary>
    /// Applies a destination-only NAT rule by replacing the policy destination that matches the
    /// NAT's original destination with a VIP that maps it to the translated address. Levels run
    /// from 1.1, an exact single-entry match, to 2.3, a content match with service "ANY".
    /// CheckOverlap tests them, and ApplyDestinationNatByRuleSet evaluates them again when it acts.
    /// </summary>
    public class SWDestinationRuleNatHelper : SWRuleNatHelper
    {
        /// <summary>
        /// ApplyDestinationNatByRuleSet sets this from GenerateVIP before any apply step runs. The
        /// apply methods write it into destination lists, so calling them before it is set would
        /// write null.
        /// </summary>
        private string vipName;

        /// <summary>
        /// Base must be a NATTuningSonicwall: it is cast with as, and the merge-depth lookup below
        /// reads the result.
        /// </summary>
        public SWDestinationRuleNatHelper(SWRuleNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natRule = nat;
            fwRule = policy;
            natBase = Base as NATTuningSonicwall;
            listNatPolicy = new List<PolicyOrg>();
            natMergeDepth = natBase.SWNatMergeDepth[NATType.SonicwallRule];
        }

        /// <summary>
        /// Exact match: the policy has one source, one destination and one service, each equal by
        /// name to the NAT's original source, destination and service. It runs only when the
        /// destination-rule option contains "1.1", and RestrictedAddressMatch does not affect it.
        /// </summary>
        bool DestinationRuleNat_Policy_1_1()
        {
            if (natBase.SWNatHelperOption[SonicWALLNATHelper.SonicWALLDestinationRule].Contains("1.1"))
            {
                bool srccond = fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr);
                bool dstcond = fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr.Contains(natRule.DstOrigAddr);
                bool servicecond = fwRule.listService.Count == 1 && fwRule.listService.Contains(natRule.OrigService);
                if (srccond && dstcond && servicecond)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Like 1.1, but for a NAT rule whose source is "all", so the policy's sources are not
        /// compared. Destination and service still need exactly one matching entry each.
        /// </summary>
        bool DestinationRuleNat_Policy_2_1()
        {
            if (natBase.SWNatHelperOption[SonicWALLNATHelper.SonicWALLDestinationRule].Contains("2.1"))
            {
                if (DalneTec.ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }
                bool srccond = natRule.SrcOrigAddr.Equals("all");
                bool dstcond = fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr.Contains(natRule.DstOrigAddr);
                bool servicecond = fwRule.listService.Count == 1 && fwRule.listService.Contains(natRule.OrigService);
                if (srccond && dstcond && servicecond)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Requires a NAT source of "all", the NAT's original destination anywhere in the policy's
        /// destination list, and a policy service that CheckServiceName matches. The policy may
        /// carry other destinations and services, and the apply step narrows the clone to the NAT's
        /// service.
        /// </summary>
        bool DestinationRuleNat_Policy_2_2()
        {
            if (natBase.SWNatHelperOption[SonicWALLNATHelper.SonicWALLDestinationRule].Contains("2.2"))
            {
                if (DalneTec.ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }
                bool srccond = natRule.SrcOrigAddr.Equals("all");
                bool dstcond = fwRule.listDstAddr.Contains(natRule.DstOrigAddr);
                bool servicecond = CheckServiceName();
                if (srccond && dstcond && servicecond)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The broadest destination level. The NAT source and one of the policy's sources must both
        /// be "all", and the NAT service must be exactly "ANY" (case-sensitive). The destination
        /// only has to match by content through CheckAddressContent, not by name.
        /// </summary>
        bool DestinationRuleNat_Policy_2_3()
        {
            if (natBase.SWNatHelperOption[SonicWALLNATHelper.SonicWALLDestinationRule].Contains("2.3"))
            {
                if (DalneTec.ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }
                bool srccond = natRule.SrcOrigAddr.Equals("all") && fwRule.listSrcAddr.Contains("all");
                bool dstcond = CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
                bool servicecond = natRule.OrigService.Equals("ANY");
                if (srccond && dstcond && servicecond)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only the first source interface and the first destination interface of the policy are
        /// compared, so each list needs at least one entry. Levels run in the same order as in
        /// ApplyDestinationNatByRuleSet, so the first level that is true here is the one the apply
        /// pass picks, provided GenerateVIP returns a name.
        /// </summary>
        override public bool CheckOverlap()
        {
            bool InterfaceCheck = CheckInterface(natRule.FromIF, fwRule.listSrcIntf[0]);
            bool DstInterfaceCheck = CheckInterface(natRule.ToIF, fwRule.listDstIntf[0]);

            if (!InterfaceCheck || !DstInterfaceCheck)
            {
                return false;
            }

            bool bOverlap;

            bOverlap = DestinationRuleNat_Policy_1_1();
            if (bOverlap)
            {
                return true;
            }

            bOverlap = DestinationRuleNat_Policy_2_1();
            if (bOverlap)
            {
                return true;
            }

            bOverlap = DestinationRuleNat_Policy_2_2();
            if (bOverlap)
            {
                return true;
            }

            bOverlap = DestinationRuleNat_Policy_2_3();
            if (bOverlap)
            {
                return true;
            }

            return false;
        }

        public string GenerateVIP()
        {
            try
            {
                List<string> OrigAddressRange = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.DstOrigAddr);
                List<string> TransAddressRange = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.DstTransAddr);

                if (TransAddressRange.Count > 0 && OrigAddressRange.Count > 0)
                {
                    string mappedRange = TransAddressRange[0];

                    string[] mappedIP = mappedRange.Split('-');
                    // A translated range that is not start-end is only logged. Processing
                    // continues and still reads mappedIP[0].
                    if (mappedIP.Length != 2)
                    {
                        DalneTec.ConverterManager.Instance.CurrentLogger.Error("Illegal original destination address " + natRule.DstOrigAddr +
                            " and translated destination address " + natRule.DstTransAddr + "\r\n");
                    }

                    if (OrigAddressRange.Count == 1)
                    {
                        string origRange = OrigAddressRange[0];

                        string[] origIP = origRange.Split('-');
                        if (origIP.Length != 2)
                        {
                            DalneTec.ConverterManager.Instance.CurrentLogger.Error("Illegal original destination address " + natRule.DstOrigAddr +
                                " and translated destination address " + natRule.DstTransAddr + "\r\n");
                        }

                        VIP vip = new VIP();
                        vip.Name = "vip-" + natRule.DstOrigAddr;
                        vip.ExtIPStart = origIP[0];
                        vip.ExtIPEnd = origIP[1];
                        // Every VIP built here uses external interface "any"; the NAT rule's
                        // interfaces are not copied into it.
                        vip.ExtInterface = "any";

                        vip.MappedIPStart = mappedIP[0];
                        natBase.InsertNatVIP(vip.Name, vip);

                        return vip.Name;
                    }
                    else
                    {
                        VIPGroup vipgroup = new VIPGroup();
                        vipgroup.Name = "vipgroup-" + natRule.DstOrigAddr;
                        vipgroup.MemberList = new List<string>();

                        // FlatAddress splits the original destination into members. Each member is
                        // resolved again, and only its first range is used.
                        List<string> split_addr = natBase._FWAddressCollections.FlatAddress(natRule.DstOrigAddr);

                        foreach (string addr in split_addr)
                        {
                            OrigAddressRange = natBase._FWAddressCollections.GetRangeFormatAddress(addr);
                            string origRange = OrigAddressRange[0];

                            string[] origIP = origRange.Split('-');
                            // A member without a start-end range is logged and left out, so the
                            // group can end up with fewer members than FlatAddress returned.
                            if (origIP.Length != 2)
                            {
                                DalneTec.ConverterManager.Instance.CurrentLogger.Error("Illegal original destination address " + addr +
                                    " and translated destination address " + natRule.DstTransAddr + "\r\n");
                            }
                            else
                            {
                                VIP vip = new VIP();
                                vip.Name = "vip-" + addr;
                                vip.ExtIPStart = origIP[0];
                                vip.ExtIPEnd = origIP[1];
                                vip.ExtInterface = "any";

                                vip.MappedIPStart = mappedIP[0];
                                natBase.InsertNatVIP(vip.Name, vip);

                                vipgroup.MemberList.Add(vip.Name);
                            }
                        }

                        // The group is registered even when members were skipped.
                        natBase.InsertNatVIPGroup(vipgroup.Name, vipgroup);

                        return vipgroup.Name;
                    }
                }

                return "";
            }
            catch (Exception e)
            {
                DalneTec.ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Edits fwRule in place. Level 1.1 guarantees a single destination entry, so index 0 is
        /// the one that matched.
        /// </summary>
        public bool ApplyDestinationExactly_1_1(string package)
        {
            bool exec = DestinationRuleNat_Policy_1_1();
            if (exec)
            {
                // The name is the one GenerateVIP returned.
                fwRule.listDstAddr[0] = vipName;

                // The source NAT settings are passed back unchanged; only the second flag is set
                // to true.
                fwRule.UpdateNATType(fwRule.SourceNATEnable, true, fwRule.SourceNATType);
                // The NAT rule's comment replaces the policy comment rather than being merged with
                // it.
                fwRule.strComment = natRule.Comment;
                // The generated comment grows with each applied NAT rule: the first gives "P
                // applied by A", and a second gives "P applied by A and B". When listGenComment
                // exists it is reduced to that one line.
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

            return exec;
        }

        /// <summary>
        /// Also edits fwRule in place. At level 2.1 the destination list has exactly one entry, so
        /// index 0 is the match. The policy's sources stay as they were, because only the NAT
        /// source was checked.
        /// </summary>
        public bool ApplyDestinationExactly_2_1(string package)
        {
            bool exec = DestinationRuleNat_Policy_2_1();
            if (exec)
            {
                fwRule.listDstAddr[0] = vipName;

                fwRule.UpdateNATType(fwRule.SourceNATEnable, true, fwRule.SourceNATType);
                fwRule.strComment = natRule.Comment;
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

            return exec;
        }

        public bool ApplyDestinationExactly_2_2(string package)
        {
            bool exec = DestinationRuleNat_Policy_2_2();
            if (exec)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                // Works on a Clone of fwRule and adds it through InsertNatPolicy. The 2.2
                // condition checked that listDstAddr contains DstOrigAddr, so the IndexOf below
                // finds an entry; it picks the first occurrence.
                natpolicy = fwRule.Clone();

                // Only the matching destination entry is replaced by the VIP. Any other destinations
                // the clone lists are kept.
                natpolicy.listDstAddr[natpolicy.listDstAddr.IndexOf(natRule.DstOrigAddr)] = vipName;

                natpolicy.UpdateNATType(natpolicy.SourceNATEnable, true, natpolicy.SourceNATType);

                // The clone's services are narrowed to the NAT service alone, even when
                // CheckServiceName matched through a differently named policy service.
                natpolicy.listService.Clear();
                natpolicy.listService.Add(natRule.OrigService);

                natpolicy.strComment = natRule.Comment;
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    if (natpolicy.strAutoGenComment.Contains("applied by"))
                    {
                        natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                    }
                    else
                    {
                        natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    }
                    if (natpolicy.listGenComment != null)
                    {
                        natpolicy.listGenComment.Clear();
                        natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                    }
                }

                InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            }

            return exec;
        }

        /// <summary>
        /// Level 2.3 clones the policy with the VIP in place of the matching destination and keeps the policy's
        /// own services. The NAT service is "ANY" at this level.
        /// </summary>
        public bool ApplyDestinationExactly_2_3(string package)
        {
            bool exec = DestinationRuleNat_Policy_2_3();
            if (exec)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();

                // FindIndex applies the same per-entry test as CheckAddressContent in the 2.3
                // condition, so it returns the first destination that matched by content, and only
                // that entry is replaced.
                natpolicy.listDstAddr[natpolicy.listDstAddr.FindIndex(a => !string.IsNullOrEmpty(a) && natBase.CheckAddressContent(natRule.DstOrigAddr, a))] = vipName;

                // The clone keeps the policy's own source list, which contains "all" at this
                // level. Apart from the comments, only the destination and the NAT flag change.
                natpolicy.UpdateNATType(natpolicy.SourceNATEnable, true, natpolicy.SourceNATType);
                natpolicy.strComment = natRule.Comment;
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    if (natpolicy.strAutoGenComment.Contains("applied by"))
                    {
                        natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                    }
                    else
                    {
                        natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    }
                    if (natpolicy.listGenComment != null)
                    {
                        natpolicy.listGenComment.Clear();
                        natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                    }
                }

                InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            }

            return exec;
        }

        public List<PolicyOrg> ApplyDestinationNatByRuleSet(string package)
        {
            // The returned name is the one the apply steps use. Nothing is applied when no VIP
            // object was created.
            string AddressName = GenerateVIP();
            if (string.IsNullOrEmpty(AddressName))
            {
                return listNatPolicy;
            }
            vipName = AddressName;

            // Levels run from 1.1 to 2.3, and the first that applies ends the run. Levels 1.1 and
            // 2.1 change fwRule and leave listNatPolicy empty; 2.2 and 2.3 add one clone.
            // Interfaces are not checked here.
            bool bExec = ApplyDestinationExactly_1_1(package);
            if (bExec)
            {
                return listNatPolicy;
            }

            bExec = ApplyDestinationExactly_2_1(package);
            if (bExec)
            {
                return listNatPolicy;
            }

            bExec = ApplyDestinationExactly_2_2(package);
            if (bExec)
            {
                return listNatPolicy;
            }

            bExec = ApplyDestinationExactly_2_3(package);
            if (bExec)
            {
                return listNatPolicy;
            }

            // Reached when GenerateVIP gave a name but no level applied. Nothing here removes the
            // VIP objects already inserted into the base.
            return listNatPolicy;
        }
    }

    /// <summary>
    /// Applies a NAT rule that translates both source and destination. The destination becomes a
    /// VIP as in the destination helper, and GenerateIPPool attaches IP pools for the translated
    /// source. It has three levels, 1.1, 2.1 and 2.2, each switched on by the double-rule option.
    /// </summary>
    public class SWDoubleRuleNatHelper : SWRuleNatHelper
    {
        /// <summary>
        /// ApplyDoubleNatByRuleSet sets this before the apply steps, which write it into
        /// destination lists.
        /// </summary>
        private string vipName;
        public SWDoubleRuleNatHelper(SWRuleNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natRule = nat;
            fwRule = policy;
            natBase = Base as NATTuningSonicwall;
            listNatPolicy = new List<PolicyOrg>();
            natMergeDepth = natBase.SWNatMergeDepth[NATType.SonicwallRule];
        }

        /// <summary>
        /// Same exact single-entry match as destination level 1.1. It reads the double-rule option,
        /// and RestrictedAddressMatch does not affect it.
        /// </summary>
        bool DoubleRuleNat_Policy_1_1()
        {
            if (natBase.SWNatHelperOption[SonicWALLNATHelper.SonicWALLDoubleRule].Contains("1.1"))
            {
                bool srccond = fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr);
                bool dstcond = fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr.Contains(natRule.DstOrigAddr);
                bool servicecond = fwRule.listService.Count == 1 && fwRule.listService.Contains(natRule.OrigService);
                if (srccond && dstcond && servicecond)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The policy's source list must contain "all", whatever the NAT source is, while
        /// destination and service must each be a single exact entry. The apply step then narrows
        /// the clone's source to the NAT source.
        /// </summary>
        bool DoubleRuleNat_Policy_2_1()
        {
            if (natBase.SWNatHelperOption[SonicWALLNATHelper.SonicWALLDoubleRule].Contains("2.1"))
            {
                if (DalneTec.ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }
                bool srccond = fwRule.listSrcAddr.Contains("all");
                bool dstcond = fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr.Contains(natRule.DstOrigAddr);
                bool servicecond = fwRule.listService.Count == 1 && fwRule.listService.Contains(natRule.OrigService);
                if (srccond && dstcond && servicecond)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Requires a policy source of "all" while the NAT source is a specific address, a NAT
        /// service of exactly "ANY", and a destination that matches by content. This level never
        /// applies when the NAT source is "all".
        /// </summary>
        bool DoubleRuleNat_Policy_2_2()
        {
            if (natBase.SWNatHelperOption[SonicWALLNATHelper.SonicWALLDoubleRule].Contains("2.2"))
            {
                if (DalneTec.ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }
                bool srccond = fwRule.listSrcAddr.Contains("all") && !natRule.SrcOrigAddr.Equals("all");
                bool dstcond = CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
                bool servicecond = natRule.OrigService.Equals("ANY");
                if (srccond && dstcond && servicecond)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same interface check as the destination helper, on the first entry of each interface
        /// list. It then tries levels 1.1, 2.1 and 2.2 in the order ApplyDoubleNatByRuleSet uses.
        /// </summary>
        override public bool CheckOverlap()
        {
            bool InterfaceCheck = CheckInterface(natRule.FromIF, fwRule.listSrcIntf[0]);
            bool DstInterfaceCheck = CheckInterface(natRule.ToIF, fwRule.listDstIntf[0]);

            if (!InterfaceCheck || !DstInterfaceCheck)
            {
                return false;
            }

            bool bOverlap;

            bOverlap = DoubleRuleNat_Policy_1_1();
            if (bOverlap)
            {
                return true;
            }

            bOverlap = DoubleRuleNat_Policy_2_1();
            if (bOverlap)
            {
                return true;
            }

            bOverlap = DoubleRuleNat_Policy_2_2();
            if (bOverlap)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same VIP construction as SWDestinationRuleNatHelper.GenerateVIP: the first translated
        /// start becomes MappedIPStart, one original range gives a single VIP, several give a VIP
        /// group over the FlatAddress members, and the result is "" when either address has no
        /// range.
        /// </summary>
        public string GenerateVIP()
        {
            try
            {
                List<string> OrigAddressRange = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.DstOrigAddr);
                List<string> TransAddressRange = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.DstTransAddr);

                if (TransAddressRange.Count > 0 && OrigAddressRange.Count > 0)
                {
                    string mappedRange = TransAddressRange[0];

                    string[] mappedIP = mappedRange.Split('-');
                    if (mappedIP.Length != 2)
                    {
                        DalneTec.ConverterManager.Instance.CurrentLogger.Error("Illegal original destination address " + natRule.DstOrigAddr +
                            " and translated destination address " + natRule.DstTransAddr + "\r\n");
                    }

                    if (OrigAddressRange.Count == 1)
                    {
                        string origRange = OrigAddressRange[0];

                        string[] origIP = origRange.Split('-');
                        if (origIP.Length != 2)
                        {
                            DalneTec.ConverterManager.Instance.CurrentLogger.Error("Illegal original destination address " + natRule.DstOrigAddr +
                                " and translated destination address " + natRule.DstTransAddr + "\r\n");
                        }

                        VIP vip = new VIP();
                        vip.Name = "vip-" + natRule.DstOrigAddr;
                        vip.ExtIPStart = origIP[0];
                        vip.ExtIPEnd = origIP[1];
                        vip.ExtInterface = "any";

                        vip.MappedIPStart = mappedIP[0];
                        natBase.InsertNatVIP(vip.Name, vip);

                        return vip.Name;
                    }
                    else
                    {
                        VIPGroup vipgroup = new VIPGroup();
                        vipgroup.Name = "vipgroup-" + natRule.DstOrigAddr;
                        vipgroup.MemberList = new List<string>();

                        List<string> split_addr = natBase._FWAddressCollections.FlatAddress(natRule.DstOrigAddr);

                        foreach (string addr in split_addr)
                        {
                            OrigAddressRange = natBase._FWAddressCollections.GetRangeFormatAddress(addr);
                            string origRange = OrigAddressRange[0];

                            string[] origIP = origRange.Split('-');
                            if (origIP.Length != 2)
                            {
                                DalneTec.ConverterManager.Instance.CurrentLogger.Error("Illegal original destination address " + addr +
                                    " and translated destination address " + natRule.DstTransAddr + "\r\n");
                            }
                            else
                            {
                                VIP vip = new VIP();
                                vip.Name = "vip-" + addr;
                                vip.ExtIPStart = origIP[0];
                                vip.ExtIPEnd = origIP[1];
                                vip.ExtInterface = "any";

                                vip.MappedIPStart = mappedIP[0];
                                natBase.InsertNatVIP(vip.Name, vip);

                                vipgroup.MemberList.Add(vip.Name);
                            }
                        }

                        natBase.InsertNatVIPGroup(vipgroup.Name, vipgroup);

                        return vipgroup.Name;
                    }
                }

                return "";
            }
            catch (Exception e)
            {
                DalneTec.ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }

        public void GenerateIPPool(PolicyOrg natpolicy)
        {
            // listPoolName may be null on a policy, so it is created here before pool names are
            // appended.
            if (natpolicy.listPoolName == null)
            {
                natpolicy.listPoolName = new List<string>();
            }

            List<string> TransAddressRange = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.SrcTransAddr);

            foreach (string strRange in TransAddressRange)
            {
                string[] mappedIP = strRange.Split('-');
                if (mappedIP.Length == 2)
                {
                    IPPool ippool = new IPPool();
                    ippool.Type = "overload";

                    if (mappedIP[0].Equals(mappedIP[1]))
                    {
                        ippool.Name = "ippool-" + mappedIP[0];
                        ippool.StartIP = mappedIP[0];
                        ippool.EndIP = mappedIP[0];
                    }
                    else
                    {
                        ippool.Name = "ippool-" + strRange;
                        ippool.StartIP = mappedIP[0];
                        ippool.EndIP = mappedIP[1];
                    }

                    // The pool is handed to the base for every range, even when its name is
                    // already on this policy.
                    natBase.InsertNatIPPool(ippool.Name, ippool);

                    // A name already on the policy is not added twice. Each newly added pool calls
                    // UpdateNATType(true, false, SNATType.IPPool); the apply steps follow it with
                    // a call that sets the second flag back to true.
                    if ((natpolicy.listPoolName.Count == 0) || (!natpolicy.listPoolName.Contains(ippool.Name)))
                    {
                        natpolicy.listPoolName.Add(ippool.Name);
                        natpolicy.UpdateNATType(true, false, SNATType.IPPool);
                    }
                }
            }
        }

        /// <summary>
        /// Level 1.1 changes the policy in place. The destination becomes the VIP, and IP pools
        /// carry the source translation.
        /// </summary>
        public bool ApplyDoubleExactly_1_1(string package)
        {
            bool exec = DoubleRuleNat_Policy_1_1();
            if (exec)
            {
                // Level 1.1 has exactly one destination, so index 0 is replaced.
                fwRule.listDstAddr[0] = vipName;

                // The pools go onto fwRule itself, because this level adds no clone.
                GenerateIPPool(fwRule);

                // Passes back the source NAT settings that GenerateIPPool just set and turns the
                // second flag on again. If this ran before GenerateIPPool, an added pool would
                // leave that flag false.
                fwRule.UpdateNATType(fwRule.SourceNATEnable, true, fwRule.SourceNATType);

                fwRule.strComment = natRule.Comment;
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

            return exec;
        }

        /// <summary>
        /// Works on a Clone. The policy's "all" source is replaced by the NAT source, so the clone
        /// covers only the sources the NAT rule translates.
        /// </summary>
        public bool ApplyDoubleExactly_2_1(string package)
        {
            bool exec = DoubleRuleNat_Policy_2_1();
            if (exec)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();

                natpolicy.listSrcAddr.Clear();
                natpolicy.listSrcAddr.Add(natRule.SrcOrigAddr);

                // This is a single-destination level, so index 0 is the matched entry.
                natpolicy.listDstAddr[0] = vipName;

                // This must run after GenerateIPPool. The pool step resets the destination NAT,
                // and the source NAT it sets is kept here.
                GenerateIPPool(natpolicy);

                natpolicy.UpdateNATType(natpolicy.SourceNATEnable, true, natpolicy.SourceNATType);

                natpolicy.strComment = natRule.Comment;
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    if (natpolicy.strAutoGenComment.Contains("applied by"))
                    {
                        natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                    }
                    else
                    {
                        natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    }
                    if (natpolicy.listGenComment != null)
                    {
                        natpolicy.listGenComment.Clear();
                        natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                    }
                }

                InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            }

            return exec;
        }

        /// <summary>
        /// Clone-based like 2.1. The source is narrowed to the specific NAT source, the first
        /// destination that matches by content becomes the VIP, and the policy's services are kept
        /// because the NAT service is "ANY".
        /// </summary>
        public bool ApplyDoubleExactly_2_2(string package)
        {
            bool exec = DoubleRuleNat_Policy_2_2();
            if (exec)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();

                natpolicy.listSrcAddr.Clear();
                natpolicy.listSrcAddr.Add(natRule.SrcOrigAddr);

                // FindIndex repeats the per-entry test that CheckAddressContent used in the 2.2
                // condition, so an index is found and only the first content match is replaced.
                natpolicy.listDstAddr[natpolicy.listDstAddr.FindIndex(a => !string.IsNullOrEmpty(a) && natBase.CheckAddressContent(natRule.DstOrigAddr, a))] = vipName;

                GenerateIPPool(natpolicy);

                natpolicy.UpdateNATType(natpolicy.SourceNATEnable, true, natpolicy.SourceNATType);

                natpolicy.strComment = natRule.Comment;
                if (!string.IsNullOrEmpty(natRule.AutoGenComment))
                {
                    if (natpolicy.strAutoGenComment.Contains("applied by"))
                    {
                        natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
                    }
                    else
                    {
                        natpolicy.strAutoGenComment = natpolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
                    }
                    if (natpolicy.listGenComment != null)
                    {
                        natpolicy.listGenComment.Clear();
                        natpolicy.listGenComment.Add(natpolicy.strAutoGenComment);
                    }
                }

                InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            }

            return exec;
        }

        /// <summary>
        /// Creates the VIP first and returns the empty list when GenerateVIP gives "". After that,
        /// the first level that applies ends the run: 1.1 edits fwRule and adds nothing to the
        /// list, while 2.1 and 2.2 each add one clone. Interfaces are not checked again here.
        /// </summary>
        public List<PolicyOrg> ApplyDoubleNatByRuleSet(string package)
        {
            string strVIPName = GenerateVIP();
            if (string.IsNullOrEmpty(strVIPName))
            {
                return listNatPolicy;
            }
            vipName = strVIPName;

            bool bExec = ApplyDoubleExactly_1_1(package);
            if (bExec)
            {
                return listNatPolicy;
            }

            bExec = ApplyDoubleExactly_2_1(package);
            if (bExec)
            {
                return listNatPolicy;
            }

            bExec = ApplyDoubleExactly_2_2(package);
            if (bExec)
            {
                return listNatPolicy;
            }

            return listNatPolicy;
        }
    }

    /// <summary>
    /// Handles an identical NAT rule. Only level 1.1 exists, switched on by the identical-rule
    /// option, and a match changes no policy.
    /// </summary>
    public class SWIdenticalRuleNatHelper : SWRuleNatHelper
    {
        public SWIdenticalRuleNatHelper(SWRuleNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natRule = nat;
            fwRule = policy;
            natBase = Base as NATTuningSonicwall;
            listNatPolicy = new List<PolicyOrg>();
            natMergeDepth = natBase.SWNatMergeDepth[NATType.SonicwallRule];
        }

        /// <summary>
        /// Exact single-entry match of source, destination and service, as in the other helpers'
        /// level 1.1.
        /// </summary>
        bool IdenticalRuleNat_Policy_1_1()
        {
            if (natBase.SWNatHelperOption[SonicWALLNATHelper.SonicWALLIdenticalRule].Contains("1.1"))
            {
                bool srccond = fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr);
                bool dstcond = fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr.Contains(natRule.DstOrigAddr);
                bool servicecond = fwRule.listService.Count == 1 && fwRule.listService.Contains(natRule.OrigService);
                if (srccond && dstcond && servicecond)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the first source and first destination interface, then tries level 1.1 only.
        /// </summary>
        override public bool CheckOverlap()
        {
            bool InterfaceCheck = CheckInterface(natRule.FromIF, fwRule.listSrcIntf[0]);
            bool DstInterfaceCheck = CheckInterface(natRule.ToIF, fwRule.listDstIntf[0]);

            if (!InterfaceCheck || !DstInterfaceCheck)
            {
                return false;
            }

            bool bOverlap;

            bOverlap = IdenticalRuleNat_Policy_1_1();
            if (bOverlap)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only evaluates the 1.1 condition. It writes nothing to fwRule and adds nothing to
        /// listNatPolicy.
        /// </summary>
        public bool ApplyIdenticalExactly_1_1(string package)
        {
            bool exec = IdenticalRuleNat_Policy_1_1();

            return exec;
        }

        /// <summary>
        /// Both branches return listNatPolicy, which nothing in this class adds to, so callers get
        /// the same list whichever way the check goes. Exceptions are logged and thrown again.
        /// </summary>
        public List<PolicyOrg> ApplyIdentityNatByRuleSet(string package)
        {
            try
            {
                bool bExec = ApplyIdenticalExactly_1_1(package);
                if (bExec)
                {
                    return listNatPolicy;
                }

                return listNatPolicy;
            }
            catch (Exception e)
            {
                DalneTec.ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }
    }
}
