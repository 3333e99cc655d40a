/*
 * Matches one NAT rule against one firewall policy and, for destination NAT, produces policies
 * whose destination is a generated VIP object. The abstract base holds the rule pair, the
 * NATTuningSS store where new address, range and VIP objects are registered, and the list that
 * collects output policies. Its helpers turn literal IPs and subnets into named objects, compare
 * address and service lists by name or by content through that store, and intersect address lists
 * in "start-end" range form. The derived destination helper tests numbered rules 1.1 to 3.2, each
 * enabled by its label in the StoneSoftDestinationRule option. CheckOverlap only reports whether a
 * rule matches, while ApplyDestinationNatByRuleSet builds the VIP first and then applies the first
 * matching rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;
using NLog;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Shared state and helpers for matching a NAT rule to a firewall policy. A subclass supplies
    /// CheckOverlap and must set all five fields before any method runs, because none of them is
    /// null-checked here.
    /// </summary>
    public abstract class SSRuleNatHelper
    {
        /// <summary>
        /// The NAT rule being applied; its Name, Service, SrcAddr, DstAddr, DstTransAddr and nIndex
        /// are read, and it is attached to every generated policy.
        /// </summary>
        public SSRuleNat natRule;
        /// <summary>
        /// The firewall policy being matched; generated policies are clones of it, and rules 1.1
        /// and 1.2 may change its destination list directly.
        /// </summary>
        public PolicyOrg fwRule;
        /// <summary>
        /// Object store used by every helper: generated address, range and VIP objects are inserted
        /// here, its collections resolve, flatten and compare names, and its nSeq counter names
        /// each new policy.
        /// </summary>
        public NATTuningSS natBase;
        /// <summary>
        /// Collects the policies created by InsertNatPolicy; ApplyDestinationNatByRuleSet returns
        /// this list.
        /// </summary>
        public List<PolicyOrg> listNatPolicy;
        /// <summary>
        /// Decides whether ApplyDestinationNatByRuleSet also tries the content-based rules.
        /// </summary>
        public NATMergeDepth natMergeDepth;
        /// <summary>
        /// True when the NAT rule and the firewall policy overlap enough for one of the subclass's
        /// rules.
        /// </summary>
        public abstract bool CheckOverlap();
        /// <summary>
        /// Comment text for a generated policy; a NAT rule named "n1" and a policy named "p1" give
        /// "n1 apply to firewall rule p1".
        /// </summary>
        public string GetAutoGenComment()
        {
            string autoGenComment = natRule.Name + " apply to firewall rule " + fwRule.strName;
            return autoGenComment;
        }
        public string GenerateAddressIP(string strAddr)
        {
            // The number of parts picks the branch: one part is a host, two parts are address and
            // prefix length, and more than one slash falls through to "".
            string[] tokens = strAddr.Split('/');
            if (tokens.Length == 1)
            {
                // An empty string splits into a single empty token, so this check is what makes
                // empty input return "".
                if (!string.IsNullOrEmpty(strAddr) && TuningUtil.IsIPAddress(strAddr))
                {
                    Address address = new Address();
                    address.Name = "h-" + strAddr;
                    address.IP = strAddr;
                    address.Netmask = "255.255.255.255";
                    natBase.InsertNatAddressIP(address.Name, address);
                    return address.Name;
                }
            }
            else if (tokens.Length == 2)
            {
                int nMask = Convert.ToInt32(tokens[1]);
                if (TuningUtil.IsIPAddress(tokens[0]) && nMask >= 0 && nMask <= 32)
                {
                    // A /32 gets host naming, so one host written with or without "/32" maps to
                    // the same object name.
                    if (nMask == 32)
                    {
                        Address address = new Address();
                        address.Name = "h-" + tokens[0];
                        address.IP = tokens[0];
                        address.Netmask = "255.255.255.255";
                        natBase.InsertNatAddressIP(address.Name, address);
                        return address.Name;
                    }
                    else if (nMask == 0 && tokens[0].Equals("0.0.0.0"))
                    {
                        return "all";
                    }
                    else
                    {
                        Address address = new Address();
                        address.Name = "n-" + tokens[0] + "_" + Convert.ToString(nMask);
                        address.IP = tokens[0];
                        address.Netmask = TuningUtil.LenToMask(nMask);
                        natBase.InsertNatAddressIP(address.Name, address);
                        return address.Name;
                    }
                }
            }
            // Reached for an invalid IP, a prefix length outside 0..32, or more than one slash.
            return "";
        }
        /// <summary>
        /// Maps each entry to an object name. Entries for which CheckPKConstrain is true are
        /// converted only when they are literal IPs or subnets and are otherwise dropped; entries
        /// for which it is false are kept unchanged. The result can therefore be shorter than the
        /// input and can hold "" from GenerateAddressIP.
        /// </summary>
        public List<string> GenerateAddressIPList(List<string> AddrList)
        {
            List<string> listAddr = new List<string>();
            foreach (string strAddr in AddrList)
            {
                if (natBase._FWAddressCollections.CheckPKConstrain(strAddr))
                {
                    if (TuningUtil.IsSubnet(strAddr) || TuningUtil.IsIPAddress(strAddr))
                    {
                        string strAddress = GenerateAddressIP(strAddr);
                        listAddr.Add(strAddress);
                    }
                }
                else
                {
                    listAddr.Add(strAddr);
                }
            }
            return listAddr;
        }
        /// <summary>
        /// Returns true at the first non-empty converted NAT name that equals a firewall name or
        /// that natBase.CheckAddressName matches with one; empty names are skipped, and empty lists
        /// give false. The conversion step registers address objects in natBase even when the
        /// answer is false.
        /// </summary>
        public bool CheckAddressName(List<string> natAddressList, List<string> fwAddressList)
        {
            try
            {
                List<string> natAddressListEx = GenerateAddressIPList(natAddressList);
                foreach (string natAddressName in natAddressListEx)
                {
                    if (!string.IsNullOrEmpty(natAddressName))
                    {
                        foreach (string fwAddressName in fwAddressList)
                        {
                            if (!string.IsNullOrEmpty(fwAddressName))
                            {
                                if (fwAddressName.Equals(natAddressName))
                                {
                                    return true;
                                }
                                else
                                {
                                    if (natBase.CheckAddressName(natAddressName, fwAddressName))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the message before rethrowing, so the failure still reaches the caller.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
            return false;
        }
        /// <summary>
        /// Same scan as CheckAddressName without the plain string-equality shortcut; each pair is
        /// decided only by natBase.CheckAddressContent.
        /// </summary>
        public bool CheckAddressContent(List<string> natAddressList, List<string> fwAddressList)
        {
            try
            {
                List<string> natAddressListEx = GenerateAddressIPList(natAddressList);
                foreach (string natAddressName in natAddressListEx)
                {
                    if (!string.IsNullOrEmpty(natAddressName))
                    {
                        foreach (string fwAddressName in fwAddressList)
                        {
                            if (!string.IsNullOrEmpty(fwAddressName))
                            {
                                if (natBase.CheckAddressContent(natAddressName, fwAddressName))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
            return false;
        }
        /// <summary>
        /// Compares natRule.Service with each non-empty policy service, first by equal strings and
        /// then through natBase.CheckServiceName. An empty policy service list gives false, and
        /// unlike the address checks no names are converted or registered.
        /// </summary>
        public bool CheckServiceName()
        {
            try
            {
                foreach (string fwServiceName in fwRule.listService)
                {
                    if (!string.IsNullOrEmpty(fwServiceName))
                    {
                        if (fwServiceName.Equals(natRule.Service))
                        {
                            return true;
                        }
                        else
                        {
                            if (natBase.CheckServiceName(natRule.Service, fwServiceName))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
            return false;
        }
        /// <summary>
        /// Same loop as CheckServiceName, but unequal names are compared with
        /// natBase.CheckServiceContent.
        /// </summary>
        public bool CheckServiceContent()
        {
            try
            {
                foreach (string fwServiceName in fwRule.listService)
                {
                    if (!string.IsNullOrEmpty(fwServiceName))
                    {
                        if (fwServiceName.Equals(natRule.Service))
                        {
                            return true;
                        }
                        else
                        {
                            if (natBase.CheckServiceContent(natRule.Service, fwServiceName))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
            return false;
        }
        /// <summary>
        /// Finishes a generated policy and appends it to listNatPolicy; the policy's name comes
        /// from the shared counter in natBase, so names stay unique across helpers that share the
        /// same natBase.
        /// </summary>
        public void InsertNatPolicy(string package, string strPolicyToken, PolicyOrg natpolicy)
        {
            // Post-increment: if nSeq is 5, the policy is named "5" and nSeq becomes 6.
            natpolicy.strName = Convert.ToString(natBase.nSeq++);
            natpolicy.strOriginal = "nat rule";
            // Links the generated policy to the NAT rule's index and to the rule itself, and
            // resets its own nIndex to 0.
            natpolicy.nNatIndex = natRule.nIndex;
            natpolicy.nIndex = 0;
            natpolicy.NATTag = natRule;
            listNatPolicy.Add(natpolicy);
        }
        /// <summary>
        /// Narrows the services of a generated policy to what the NAT rule and fwRule share. It
        /// reads fwRule and natRule rather than natpolicy, so edits already made to the clone do
        /// not change the outcome.
        /// </summary>
        public void ApplyRuleNatService(PolicyOrg natpolicy)
        {
            // Nothing to narrow: a NAT service of "ANY" keeps the cloned services, and so does a
            // policy whose only service is the NAT service.
            if ((natRule.Service == "ANY") || (fwRule.listService.Count == 1 && fwRule.listService[0] == natRule.Service))
            {
                return;
            }
            else if (fwRule.listService.Contains("ANY") || fwRule.listService.Contains(natRule.Service))
            {
                natpolicy.listService.Clear();
                natpolicy.listService.Add(natRule.Service);
                return;
            }
            // Otherwise the comparison is made member by member: every policy service and the NAT
            // service are flattened with FlatService, and the flattened names are intersected.
            List<string> fwServiceList = new List<string>();
            foreach (string strFWService in fwRule.listService)
            {
                List<string> listService = natBase._FWServiceCollections.FlatService(strFWService);
                fwServiceList.AddRange(listService);
            }
            {
                List<string> natServiceList = natBase._FWServiceCollections.FlatService(natRule.Service);
                List<string> output = TuningUtil.GetListNameOverlap(fwServiceList, natServiceList);
                // When the intersection equals the NAT service's flattened list, the NAT service
                // is wholly inside the policy, so its own name is used; for example, a policy
                // group flattening to {http, https, dns} and a NAT service flattening to {http,
                // https} give the NAT service name.
                if (TuningUtil.ListEqual(natServiceList, output))
                {
                    natpolicy.listService.Clear();
                    natpolicy.listService.Add(natRule.Service);
                }
                else
                {
                    // When the intersection equals all of the policy's flattened services, the
                    // cloned list already expresses it and is left alone; otherwise the
                    // intersected member names replace it.
                    if (!TuningUtil.ListEqual(fwServiceList, output))
                    {
                        natpolicy.listService = output;
                    }
                }
            }
        }
        public string GenerateAddressRange(string strRange)
        {
            string strAddr = "";
            string[] tokens = strRange.Split('-');
            if (tokens.Length == 2)
            {
                if (tokens[0] == tokens[1])
                {
                    Address address = new Address();
                    address.Name = "h-" + tokens[0];
                    address.IP = tokens[0];
                    address.Netmask = "255.255.255.255";
                    natBase.InsertNatAddressIP(address.Name, address);
                    strAddr = address.Name;
                }
                else
                {
                    AddressRange addressRange = new AddressRange();
                    addressRange.Name = "range-" + strRange;
                    addressRange.IPStart = tokens[0];
                    addressRange.IPEnd = tokens[1];
                    natBase.InsertNatAddressRange(addressRange.Name, addressRange);
                    strAddr = addressRange.Name;
                }
            }
            return strAddr;
        }
        /// <summary>
        /// Tests whether one NAT address and the policy addresses wholly contain one another,
        /// comparing their "start-end" ranges from GetRangeFormatAddress. bUseNatAddr set to true
        /// means the NAT address is the inner side and should be used; false means the policy
        /// addresses are the inner side. Returns false when there is no overlap or only a partial
        /// one.
        /// </summary>
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, out bool bUseNatAddr)
        {
            // The out value must be assigned on every path; true is also what callers see when the
            // method returns false.
            bUseNatAddr = true;
            List<string> ListNatAddressRanges = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
            List<string> ListPolicyAddressRanges = new List<string>();
            foreach(string policyAddress in listPolicyAddr)
            {
                List<string> list = natBase._FWAddressCollections.GetRangeFormatAddress(policyAddress);
                ListPolicyAddressRanges.AddRange(list);
            }
            List<string> listRangeOverlap = TuningUtil.GetListRangeOverlap(ListNatAddressRanges, ListPolicyAddressRanges, true);
            if (listRangeOverlap.Count == 0)
            {
                return false;
            }
            if (listRangeOverlap.Count == 1)
            {
                // A single overlap piece equal to the NAT's first range means the NAT address lies
                // wholly inside the policy. Only the first NAT range is compared, so a NAT address
                // that resolves to several ranges is judged by its first one.
                if (ListNatAddressRanges[0] == listRangeOverlap[0])
                {
                    bUseNatAddr = true;
                    return true;
                }
                else if (ListPolicyAddressRanges.Count == 1 && ListPolicyAddressRanges[0] == listRangeOverlap[0])
                {
                    // A single policy range equal to the only overlap piece means the policy
                    // address lies wholly inside the NAT address.
                    bUseNatAddr = false;
                    return true;
                }
            }
            else if (listRangeOverlap.Count > 1)
            {
                // Several overlap pieces are merged with MergeListRangeOverlap; if overlapping any
                // merged range with the NAT's first range gives that whole range back, the NAT
                // address counts as covered.
                List<string> mergeOverlap = TuningUtil.MergeListRangeOverlap(listRangeOverlap);
                if (mergeOverlap.Count > 0)
                {
                    foreach (string mergeRange in mergeOverlap)
                    {
                        string strRange = TuningUtil.GetRangeOverlap(mergeRange, ListNatAddressRanges[0], true);
                        if (ListNatAddressRanges[0].Equals(strRange))
                        {
                            bUseNatAddr = true;
                            return true;
                        }
                    }
                }
                // Otherwise, when every policy range is also found by name among the overlap
                // pieces, the policy side lies wholly inside the NAT address.
                List<string> names = TuningUtil.GetListNameOverlap(ListPolicyAddressRanges, listRangeOverlap);
                if (names.Count == ListPolicyAddressRanges.Count)
                {
                    bUseNatAddr = false;
                    return true;
                }
            }
            return false;
        }
        //strAddr could be an address object or an internal address
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr)
        {
            // Only reports whether any range overlap exists, without saying which side contains
            // which.
            List<string> ListNatAddressRanges = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
            List<string> ListPolicyAddressRanges = new List<string>();
            foreach (string policyAddress in listPolicyAddr)
            {
                ListPolicyAddressRanges.AddRange(natBase._FWAddressCollections.GetRangeFormatAddress(policyAddress));
            }
            List<string> listRangeOverlap = TuningUtil.GetListRangeOverlap(ListNatAddressRanges, ListPolicyAddressRanges, true);
            if (listRangeOverlap.Count == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds address names for the intersection of two lists. For each entry of the first
        /// list: full inclusion adds either that entry or all of the second list, partial overlap
        /// adds one name per overlap piece, and no overlap adds nothing. Callers pass the lists in
        /// either order, and the output can contain duplicates when several first-list entries are
        /// covered by the same second list.
        /// </summary>
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr)
        {
            List<string> listOutputAddr = new List<string>();
            foreach (string strNatAddr in listNatAddr)
            {
                bool bUseNatAddr = true;
                if (CheckAddressFullInclusive(strNatAddr, listPolicyAddr, out bUseNatAddr))
                {
                    string strTempsPolicyAddr = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + strNatAddr +
                        " and policy address " + strTempsPolicyAddr);
                    if(bUseNatAddr)
                    { 
                        listOutputAddr.Add(strNatAddr);
                    }
                    else
                    {
                        listOutputAddr.AddRange(listPolicyAddr);
                    }
                }
                else if (CheckAddressPartialOverlap(strNatAddr, listPolicyAddr))
                {
                    string strTempsPolicyAddr = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + strNatAddr +
                        " and policy address " + strTempsPolicyAddr);
                    List<string> natRanges = natBase._FWAddressCollections.GetRangeFormatAddress(strNatAddr);
                    // Maps each range back to the first second-list name that produced it, so an
                    // overlap piece identical to a whole policy range reuses that name instead of
                    // creating a new object; on duplicate ranges the first name wins.
                    Dictionary<string, string> listPolicyOriginalRanges = new Dictionary<string, string>();
                    List<string> policyRanges = new List<string>();
                    foreach (string policyAddress in listPolicyAddr)
                    {
                        List<string> list = natBase._FWAddressCollections.GetRangeFormatAddress(policyAddress);
                        foreach (string range in list)
                        {
                            if (listPolicyOriginalRanges.ContainsKey(range) == false)
                            {
                                listPolicyOriginalRanges.Add(range, policyAddress);
                            }
                            policyRanges.Add(range);
                        }
                    }
                    List<string> listRangeOverlap = TuningUtil.GetListRangeOverlap(natRanges, policyRanges, true);
                    if (listRangeOverlap.Count > 0)
                    {
                        foreach (string overlapRange in listRangeOverlap)
                        {
                            if (listPolicyOriginalRanges.ContainsKey(overlapRange))
                            {
                                listOutputAddr.Add(listPolicyOriginalRanges[overlapRange]);
                            }
                            else
                            {
                                // The piece is a cut of a larger range, so a new host or range
                                // object is registered to name it.
                                string strAddrRange = GenerateAddressRange(overlapRange);
                                listOutputAddr.Add(strAddrRange);
                            }
                        }
                    }

                }
                else
                {
                    string strTempsPolicyAddr = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + strNatAddr +
                        " and policy address " + strTempsPolicyAddr);
                }
            }
            return listOutputAddr;
        }
        /// <summary>
        /// Computes the source addresses for a generated policy from one NAT address and a policy
        /// list. Any "all" in the policy list returns just the NAT address at once. Otherwise both
        /// sides are flattened, names found on both sides are kept, and the remaining policy
        /// members are compared by content with the NAT members; for example, policy {A, B} and NAT
        /// {A, C} keep {A} and then add CalculateAddressContent({A, C}, {B}).
        /// </summary>
        public List<string> CalculateAddress(string NatSrcAddr, List<string> listSrcAddr)
        {
            List<string> listOutputSrcAddr = new List<string>();
            List<string> listPolicySrcAddr = new List<string>();
            List<string> listNatSrcAddr = new List<string>();
            foreach (string strPolicyAddress in listSrcAddr)
            {
                if (strPolicyAddress.Equals("all"))
                {
                    listOutputSrcAddr.Add(NatSrcAddr);
                    return listOutputSrcAddr;
                }
	            else
                {
                    listPolicySrcAddr.AddRange(natBase._FWAddressCollections.FlatAddress(strPolicyAddress));
                }
            }
            listNatSrcAddr.AddRange(natBase._FWAddressCollections.FlatAddress(NatSrcAddr));
            listOutputSrcAddr = TuningUtil.GetListNameOverlap(listPolicySrcAddr, listNatSrcAddr);
            if (listOutputSrcAddr.Count > 0)
            {
                List<string> listTemp1 = new List<string>();
                foreach (string policyAddr in listPolicySrcAddr)
                {
                    if (listOutputSrcAddr.Contains(policyAddr) == false)
                    {
                        listTemp1.Add(policyAddr);
                    }
                }
                if (listTemp1.Count > 0)
                {
                    List<string> listTemp2 = CalculateAddressContent(listNatSrcAddr, listTemp1);
                    if (listTemp2.Count > 0)
                    {
                        listOutputSrcAddr.AddRange(listTemp2);
                    }
                }
            }
            else
            {
                // With no names in common, the whole comparison is done by content.
                List<string> listTemp2 = CalculateAddressContent(listNatSrcAddr, listPolicySrcAddr);
                if (listTemp2.Count > 0)
                {
                    listOutputSrcAddr.AddRange(listTemp2);
                }
            }
            return listOutputSrcAddr;
        }
    }

    /// <summary>
    /// Destination-NAT variant: each matching rule replaces the policy's destination with the VIP
    /// named "vip-" plus the NAT rule's first destination.
    /// </summary>
    public class SSDestinationRuleNatHelper : SSRuleNatHelper
    {
        /// <summary>
        /// Base must be a NATTuningSS: the as cast gives null otherwise, and the merge-depth lookup
        /// below would then throw.
        /// </summary>
        public SSDestinationRuleNatHelper(SSRuleNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natRule = nat;
            fwRule = policy;
            natBase = Base as NATTuningSS;
            listNatPolicy = new List<PolicyOrg>();
            // Merge depth is looked up once per helper under NATType.StoneSoftRule; a missing key
            // throws KeyNotFoundException.
            natMergeDepth = natBase.SSNatMergeDepth[NATType.StoneSoftRule];
        }
        /// <summary>
        /// Rule 1.1, enabled only when the option entry for StoneSoftDestinationRule contains
        /// "1.1": sources and destinations equal by ListEqual, and the policy services include the
        /// NAT service.
        /// </summary>
        private bool DestinationRuleNat_Policy_1_1()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftDestinationRule].Contains("1.1"))
            {
                bool bSourceExactly = TuningUtil.ListEqual(fwRule.listSrcAddr, natRule.SrcAddr);
                bool bDestinationExactly = TuningUtil.ListEqual(fwRule.listDstAddr, natRule.DstAddr);
                bool bServiceExactly = fwRule.listService.Contains(natRule.Service);
                if (bSourceExactly && bDestinationExactly && bServiceExactly)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Rule 1.2: the same address equality as 1.1, with a NAT service of "ANY" whatever the
        /// policy's services are.
        /// </summary>
        private bool DestinationRuleNat_Policy_1_2()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftDestinationRule].Contains("1.2"))
            {
                bool bSourceExactly = TuningUtil.ListEqual(fwRule.listSrcAddr, natRule.SrcAddr);
                bool bDestinationExactly = TuningUtil.ListEqual(fwRule.listDstAddr, natRule.DstAddr);
                bool bServiceExactly = (natRule.Service).Equals("ANY");
                if (bSourceExactly && bDestinationExactly && bServiceExactly)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Rule 2.1, skipped when the job's RestrictedAddressMatch is set: sources match by name or
        /// the policy source includes "all", destinations are equal, and the service is compatible,
        /// meaning the policy lists the NAT service or either side is "ANY".
        /// </summary>
        private bool DestinationRuleNat_Policy_2_1()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftDestinationRule].Contains("2.1"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }
                bool bSourceOverlap = (CheckAddressName(natRule.SrcAddr, fwRule.listSrcAddr))
                                || (fwRule.listSrcAddr.Contains("all"));
                bool bDestinationExactly = TuningUtil.ListEqual(fwRule.listDstAddr, natRule.DstAddr);
                bool bServiceExactly = fwRule.listService.Contains(natRule.Service)
                                || (fwRule.listService).Contains("ANY") || (natRule.Service).Equals("ANY");
                if (bSourceOverlap && bDestinationExactly && bServiceExactly)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Rule 2.2: sources and destinations both match by name, with the same service test;
        /// RestrictedAddressMatch is not consulted here.
        /// </summary>
        private bool DestinationRuleNat_Policy_2_2()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftDestinationRule].Contains("2.2"))
            {
                bool bSourceOverlap = CheckAddressName(natRule.SrcAddr, fwRule.listSrcAddr);
                bool bDestinationOverlap = CheckAddressName(natRule.DstAddr, fwRule.listDstAddr);
                bool bServiceExactly = fwRule.listService.Contains(natRule.Service)
                                || (fwRule.listService).Contains("ANY") || (natRule.Service).Equals("ANY");
                if (bSourceOverlap && bDestinationOverlap && bServiceExactly)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Rule 2.3: sources match by name and destinations by content.
        /// </summary>
        private bool DestinationRuleNat_Policy_2_3() 
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftDestinationRule].Contains("2.3"))
            {
                bool bSourceOverlap = CheckAddressName(natRule.SrcAddr, fwRule.listSrcAddr);
                bool bDestinationOverlap = CheckAddressContent(natRule.DstAddr, fwRule.listDstAddr);
                bool bServiceExactly = fwRule.listService.Contains(natRule.Service)
                                || (fwRule.listService).Contains("ANY") || (natRule.Service).Equals("ANY");
                if (bSourceOverlap && bDestinationOverlap && bServiceExactly)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Rule 2.4: sources and destinations both match by content.
        /// </summary>
        private bool DestinationRuleNat_Policy_2_4() 
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftDestinationRule].Contains("2.4"))
            {
                bool bSourceOverlap = CheckAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
                bool bDestinationOverlap = CheckAddressContent(natRule.DstAddr, fwRule.listDstAddr);
                bool bServiceExactly = fwRule.listService.Contains(natRule.Service)
                                || (fwRule.listService).Contains("ANY") || (natRule.Service).Equals("ANY");
                if (bSourceOverlap && bDestinationOverlap && bServiceExactly)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Rule 3.1, skipped under RestrictedAddressMatch: sources match by content and the policy
        /// destination is exactly ["all"].
        /// </summary>
        private bool DestinationRuleNat_Policy_3_1()
        {
            if(natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftDestinationRule].Contains("3.1"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }
                bool bSourceOverlap = CheckAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
                bool bDestinationExactly = fwRule.listDstAddr.Count == 1 && fwRule.listDstAddr[0] == "all";
                bool bServiceExactly = fwRule.listService.Contains(natRule.Service)
                                || (fwRule.listService).Contains("ANY") || (natRule.Service).Equals("ANY");
                if (bSourceOverlap && bDestinationExactly && bServiceExactly)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Rule 3.2, skipped under RestrictedAddressMatch: the policy source is exactly ["all"] and
        /// destinations match by content.
        /// </summary>
        private bool DestinationRuleNat_Policy_3_2()
        {
            if (natBase.SSNatHelperOption[StoneSoftNATHelper.StoneSoftDestinationRule].Contains("3.2"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }
                bool bSourceExactly = fwRule.listSrcAddr.Count == 1 && fwRule.listSrcAddr[0] == "all";
                bool bDestinationOverlap = CheckAddressContent(natRule.DstAddr, fwRule.listDstAddr);
                bool bServiceExactly = fwRule.listService.Contains(natRule.Service)
                                || (fwRule.listService).Contains("ANY") || (natRule.Service).Equals("ANY");
                if (bSourceExactly && bDestinationOverlap && bServiceExactly)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tries the rules in the same order as ApplyDestinationNatByRuleSet and stops at the first
        /// match, but has no merge-depth gate and builds no VIP, so it can return true for a
        /// content rule that the apply path skips.
        /// </summary>
        public override bool CheckOverlap()
        {
            bool bOverlap = false;
            bOverlap = DestinationRuleNat_Policy_1_1();
            if (bOverlap)
            {
                return bOverlap;
            }
            bOverlap = DestinationRuleNat_Policy_1_2();
            if (bOverlap)
            {
                return bOverlap;
            }
            bOverlap = DestinationRuleNat_Policy_2_1();
            if (bOverlap)
            {
                return bOverlap;
            }
            bOverlap = DestinationRuleNat_Policy_2_2();
            if (bOverlap)
            {
                return bOverlap;
            }
            bOverlap = DestinationRuleNat_Policy_2_3();
            if (bOverlap)
            {
                return bOverlap;
            }
            bOverlap = DestinationRuleNat_Policy_2_4();
            if (bOverlap)
            {
                return bOverlap;
            }
            bOverlap = DestinationRuleNat_Policy_3_1();
            if (bOverlap)
            {
                return bOverlap;
            }
            bOverlap = DestinationRuleNat_Policy_3_2();
            if (bOverlap)
            {
                return bOverlap;
            }
            return bOverlap;
        }
        /// <summary>
        /// Builds a VIP from the NAT rule's first destination and its translated destination,
        /// reducing both to "start-end" ranges. The external range comes from the destination, and
        /// the mapped start comes from the start of the first translated range. Returns "vip-" plus
        /// DstAddr[0] after registering it, or "" after logging an error.
        /// </summary>
        public string GenerateVIP()
        {
            List<string> DstRanges = new List<string>();
            // Only DstAddr[0] is used, so DstAddr must be non-empty.
            if (TuningUtil.IsIPAddress(natRule.DstAddr[0]))
            {
                DstRanges.Add(natRule.DstAddr[0] + "-" + natRule.DstAddr[0]);
            }
            else if (TuningUtil.IsSubnet(natRule.DstAddr[0]))
            {
                string[] tokens = natRule.DstAddr[0].Split('/');
                if (tokens.Length == 2)
                {
                    int nMask = Convert.ToInt32(tokens[1]);
                    if (nMask == 32)
                    {
                        DstRanges.Add(tokens[0] + "-" + tokens[0]);
                    }
                    else
                    {
                        string mask = TuningUtil.LenToMask(nMask);
                        DstRanges.Add(TuningUtil.GetIPRange(tokens[0], mask));
                    }
                }
            }
            else if (!natBase._FWAddressCollections.CheckPKConstrain(natRule.DstAddr[0]))
            {
                // A named object resolves to its list of ranges; only the first is used below.
                DstRanges = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.DstAddr[0]);
            }
            else
            {
                ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address not found.\r\n");
            }
            List<string> DstTransRanges = new List<string>();
            if (TuningUtil.IsIPAddress(natRule.DstTransAddr))
            {
                DstTransRanges.Add(natRule.DstTransAddr + "-" + natRule.DstTransAddr);
            }
            else if (TuningUtil.IsSubnet(natRule.DstTransAddr))
            {
                string[] tokens = natRule.DstTransAddr.Split('/');
                if (tokens.Length == 2)
                {
                    int nMask = Convert.ToInt32(tokens[1]);
                    // Prefix lengths above 32 add no translated range, so the final check logs a
                    // format error instead.
                    if (nMask < 32)
                    {
                        string mask = TuningUtil.LenToMask(nMask);
                        DstTransRanges.Add(TuningUtil.GetIPRange(tokens[0], mask));
                    }
                    else if (nMask == 32)
                    {
                        DstTransRanges.Add(tokens[0] + "-" + tokens[0]);
                    }
                }
            }
            else if (!natBase._FWAddressCollections.CheckPKConstrain(natRule.DstTransAddr))
            {
                DstTransRanges = natBase._FWAddressCollections.GetRangeFormatAddress(natRule.DstTransAddr);
            }
            else
            {
                ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address not found.\r\n");
            }
            // Both sides need at least one range before a VIP can be built.
            if (DstRanges.Count > 0 && DstTransRanges.Count > 0)
            {
                string[] dststr = DstRanges[0].Split('-');
                string[] dsttransstr = DstTransRanges[0].Split('-');
                if (dststr.Length == 2 && dsttransstr.Length == 2)
                {
                    if (dststr[0] == dststr[1])
                    {
                        if (TuningUtil.IsIPAddress(dststr[0]))
                        {
                            VIP vip = new VIP();
                            vip.Name = "vip-" + natRule.DstAddr[0];
                            vip.ExtIPStart = dststr[0];
                            vip.ExtIPEnd = dststr[0];
                            vip.MappedIPStart = dsttransstr[0];
                            vip.ExtInterface = "any";
                            natBase.InsertNatVIP(vip.Name, vip);
                            return vip.Name;
                        }
                        else
                        {
                            ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for destination nat");
                        }
                    }
                    else
                    {
                        // An external range keeps both ends; the mapped side still records only
                        // its start address.
                        if (TuningUtil.IsIPAddress(dststr[0]) && TuningUtil.IsIPAddress(dststr[1]))
                        {
                            VIP vip = new VIP();
                            vip.Name = "vip-" + natRule.DstAddr[0];
                            vip.ExtIPStart = dststr[0];
                            vip.ExtIPEnd = dststr[1];
                            vip.MappedIPStart = dsttransstr[0];
                            natBase.InsertNatVIP(vip.Name, vip);
                            return vip.Name;
                        }
                        else
                        {
                            ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for destination nat");
                        }
                    }
                }
            }
            else
            {
                ConverterManager.Instance.CurrentLogger.Error("Generate VIP failed for address format not recognized.\r\n");
            }
            return "";
        }
        /// <summary>
        /// Applies rule 1.1, building the VIP name the same way GenerateVIP does. A
        /// single-destination policy gets the VIP written into fwRule itself and nothing is added
        /// to listNatPolicy; otherwise a clone whose only destination is the VIP is appended.
        /// </summary>
        public bool ApplyDestinationExactly_1_1(string package)
        {
            bool bOverlap = DestinationRuleNat_Policy_1_1();
            if (bOverlap)
            {
                string strVipName = "vip-" + natRule.DstAddr[0];
                if (fwRule.listDstAddr.Count == 1)
                {
                    fwRule.listDstAddr[0] = strVipName;
                }
                else
                {
                    PolicyOrg natpolicy = new PolicyOrg();
                    natpolicy = fwRule.Clone();
                    natpolicy.listDstAddr.Clear();
                    natpolicy.listDstAddr.Add(strVipName);
                    natpolicy.strAutoGenComment = GetAutoGenComment();
                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
            }
            return bOverlap;
        }
        /// <summary>
        /// Applies rule 1.2 with exactly the same rewrite as rule 1.1.
        /// </summary>
        public bool ApplyDestinationExactly_1_2(string package)
        {
            bool bOverlap = DestinationRuleNat_Policy_1_2();
            if (bOverlap)
            {
                string strVipName = "vip-" + natRule.DstAddr[0];
                if (fwRule.listDstAddr.Count == 1)
                {
                    fwRule.listDstAddr[0] = strVipName;
                }
                else
                {
                    PolicyOrg natpolicy = new PolicyOrg();
                    natpolicy = fwRule.Clone();
                    natpolicy.listDstAddr.Clear();
                    natpolicy.listDstAddr.Add(strVipName);
                    natpolicy.strAutoGenComment = GetAutoGenComment();
                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
            }
            return bOverlap;
        }
        /// <summary>
        /// Applies rule 2.1 on a clone: the source becomes the names shared by the policy and the
        /// NAT rule, or the NAT rule's source list when the policy source contains "all"; the
        /// destination becomes the VIP, and the services are narrowed.
        /// </summary>
        public bool ApplyDestinationPartially_2_1(string package)
        {
            bool bOverlap = DestinationRuleNat_Policy_2_1();
            if (bOverlap)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();
                string strVipName = "vip-" + natRule.DstAddr[0];
                if (!fwRule.listSrcAddr.Contains("all"))
                {
                    natpolicy.listSrcAddr.Clear();
                    natpolicy.listSrcAddr = TuningUtil.GetListNameOverlap(fwRule.listSrcAddr, natRule.SrcAddr);
                }
                else
                {
                    // This assigns the NAT rule's list object itself, so later changes to either
                    // list show up in both.
                    natpolicy.listSrcAddr = natRule.SrcAddr;
                }
                natpolicy.listDstAddr.Clear();
                natpolicy.listDstAddr.Add(strVipName);
                natpolicy.strAutoGenComment = GetAutoGenComment();
                // Service narrowing runs after the address edits, but it reads only fwRule and
                // natRule, so this order does not change its result.
                ApplyRuleNatService(natpolicy);
                InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            }
            return bOverlap;
        }
        /// <summary>
        /// Applies rule 2.2: the source is the names shared by both sides, the destination is the
        /// VIP, and the services are narrowed.
        /// </summary>
        public bool ApplyDestinationPartially_2_2(string package)
        {
            bool bOverlap = DestinationRuleNat_Policy_2_2();
            if (bOverlap)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();
                string strVipName = "vip-" + natRule.DstAddr[0];
                natpolicy.listSrcAddr.Clear();
                natpolicy.listSrcAddr = TuningUtil.GetListNameOverlap(fwRule.listSrcAddr, natRule.SrcAddr);
                natpolicy.listDstAddr.Clear();
                natpolicy.listDstAddr.Add(strVipName);
                natpolicy.strAutoGenComment = GetAutoGenComment();
                ApplyRuleNatService(natpolicy);
                InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            }
            return bOverlap;
        }
        /// <summary>
        /// Applies rule 2.3 with the same shaping as 2.2, keeping the source by shared names even
        /// though the destinations matched by content.
        /// </summary>
        public bool ApplyDestinationContent_2_3(string package)
        {
            bool bOverlap = DestinationRuleNat_Policy_2_3();
            if (bOverlap)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();
                string strVipName = "vip-" + natRule.DstAddr[0];
                natpolicy.listSrcAddr.Clear();
                natpolicy.listSrcAddr = TuningUtil.GetListNameOverlap(fwRule.listSrcAddr, natRule.SrcAddr);
                natpolicy.listDstAddr.Clear();
                natpolicy.listDstAddr.Add(strVipName);
                natpolicy.strAutoGenComment = GetAutoGenComment();
                ApplyRuleNatService(natpolicy);
                InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            }
            return bOverlap;
        }
        /// <summary>
        /// Applies rule 2.4 with the source computed by content; the policy sources are passed
        /// first, so a policy address wholly inside the NAT source is kept under its own name.
        /// </summary>
        public bool ApplyDestinationContent_2_4(string package)
        {
            bool bOverlap = DestinationRuleNat_Policy_2_4();
            if (bOverlap)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();
                string strVipName = "vip-" + natRule.DstAddr[0];
                natpolicy.listSrcAddr = CalculateAddressContent(fwRule.listSrcAddr, natRule.SrcAddr);
                natpolicy.listDstAddr.Clear();
                natpolicy.listDstAddr.Add(strVipName);
                natpolicy.strAutoGenComment = GetAutoGenComment();
                ApplyRuleNatService(natpolicy);
                InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            }
            return bOverlap;
        }
        /// <summary>
        /// Applies rule 3.1 with the argument order reversed: NAT sources come first, so a NAT
        /// address wholly inside the policy source is kept under its own name.
        /// </summary>
        public bool ApplyDestinationContent_3_1(string package)
        {
            bool bOverlap = DestinationRuleNat_Policy_3_1();
            if (bOverlap)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();
                string strVipName = "vip-" + natRule.DstAddr[0];
                natpolicy.listSrcAddr = CalculateAddressContent(natRule.SrcAddr, fwRule.listSrcAddr);
                natpolicy.listDstAddr.Clear();
                natpolicy.listDstAddr.Add(strVipName);
                natpolicy.strAutoGenComment = GetAutoGenComment();
                ApplyRuleNatService(natpolicy);
                InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            }
            return bOverlap;
        }
        /// <summary>
        /// Applies rule 3.2: since the policy source is "all", the NAT rule's source list is used
        /// as is, sharing the same list object.
        /// </summary>
        public bool ApplyDestinationContent_3_2(string package)
        {
            bool bOverlap = DestinationRuleNat_Policy_3_2();
            if (bOverlap)
            {
                PolicyOrg natpolicy = new PolicyOrg();
                natpolicy = fwRule.Clone();
                string strVipName = "vip-" + natRule.DstAddr[0];
                natpolicy.listSrcAddr = natRule.SrcAddr;
                natpolicy.listDstAddr.Clear();
                natpolicy.listDstAddr.Add(strVipName);
                natpolicy.strAutoGenComment = GetAutoGenComment();
                ApplyRuleNatService(natpolicy);
                InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            }
            return bOverlap;
        }

        /// <summary>
        /// Registers the VIP first so that the "vip-" name the generated policies refer to exists
        /// in natBase. Rules are tried from strictest to loosest, and the first one that applies
        /// ends the search, so at most one rule shapes the result. The content rules 2.3 to 3.2 run
        /// only at NATMergeDepth.Content. The returned list can be empty for three reasons: the VIP
        /// could not be built, nothing matched, or rule 1.1 or 1.2 rewrote the policy in place.
        /// </summary>
        public List<PolicyOrg> ApplyDestinationNatByRuleSet(string package)
        {
            // If the VIP cannot be built, no rule is tried and the list is returned empty.
            if (string.IsNullOrEmpty(GenerateVIP()))
            {
                return listNatPolicy;
            }
            bool bOverlap = ApplyDestinationExactly_1_1(package);
            if (bOverlap)
            {
                return listNatPolicy;
            }
            bOverlap = ApplyDestinationExactly_1_2(package);
            if (bOverlap)
            {
                return listNatPolicy;
            }
            bOverlap = ApplyDestinationPartially_2_1(package);
            if (bOverlap)
            {
                return listNatPolicy;
            }
            bOverlap = ApplyDestinationPartially_2_2(package);
            if (bOverlap)
            {
                return listNatPolicy;
            }
            // Content rules 2.3 to 3.2 are attempted only at this depth.
            if (natMergeDepth == NATMergeDepth.Content)
            {
                bOverlap = ApplyDestinationContent_2_3(package);
                if (bOverlap)
                {
                    return listNatPolicy;
                }
                bOverlap = ApplyDestinationContent_2_4(package);
                if (bOverlap)
                {
                    return listNatPolicy;
                }
                bOverlap = ApplyDestinationContent_3_1(package);
                if (bOverlap)
                {
                    return listNatPolicy;
                }
                bOverlap = ApplyDestinationContent_3_2(package);
                if (bOverlap)
                {
                    return listNatPolicy;
                }
            }
            return listNatPolicy;
        }
    }
}
