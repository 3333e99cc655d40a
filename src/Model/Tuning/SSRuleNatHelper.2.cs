/*
 * Compares one NAT rule (natRule) with one firewall rule (fwRule) and builds the address and
 * service lists for the policy entries that result, using natBase's address and service
 * collections. Host, CIDR and range strings are turned into named Address or AddressRange objects
 * that are registered with natBase and then flattened, so they can be compared by name or by IP
 * range. The Check* methods answer overlap questions, CalculateAddress and CalculateAddressContent
 * derive the address list a NAT rule applies to, ApplyRuleNatService narrows a policy's services,
 * and InsertNatPolicy numbers a policy and appends it to listNatPolicy. The public fields must be
 * set before any method runs, and CheckAddressName caches flattened address sets on the rule
 * objects it is given. The nested MatchCondition classes wrap a predicate and its arguments so
 * that it is evaluated at most once, and they return false early when a prerequisite has already
 * evaluated to false.
 */
using DalneTec.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Subclasses supply CheckOverlap. The other members are shared helpers that read the five
    /// public fields rather than taking the rules as arguments, except CheckAddressName,
    /// CheckAddressContent and the CalculateAddress methods.
    /// </summary>
    public abstract class SSRuleNatHelper
    {
        /// <summary>
        /// The NAT rule under evaluation. Its Service, SrcAddr/DstAddr, Name and nIndex are read
        /// here.
        /// </summary>
        public SSRuleNat natRule;
        /// <summary>
        /// The firewall rule being compared. Its listService, address lists and flattened address
        /// caches are read and filled here.
        /// </summary>
        public PolicyOrg fwRule;
        /// <summary>
        /// Supplies the address and service collections and the nSeq counter, and receives every
        /// address object the Generate* methods create.
        /// </summary>
        public NATTuningSS natBase;
        /// <summary>
        /// InsertNatPolicy appends to this list, so it must be non-null before that call.
        /// </summary>
        public List<PolicyOrg> listNatPolicy;
        public NATMergeDepth natMergeDepth;

        public abstract bool CheckOverlap();

        /// <summary>
        /// Joins the NAT rule name and the firewall rule name into a fixed sentence, e.g. "R1 apply
        /// to firewall rule P5".
        /// </summary>
        public string GetAutoGenComment()
        {
            string autoTxt = natRule.Name + " apply to firewall rule " + fwRule.strName;
            return autoTxt;
        }

        public string GenerateAddressIP(string strAddr)
        {
            string[] tokens = strAddr.Split('/');
            // An empty string also lands here as one empty token and then falls through to the ""
            // result.
            if (tokens.Length == 1)
            {
                if (!String.IsNullOrEmpty(strAddr) && TuningUtil.IsIPAddress(strAddr))
                {
                    Address addr = new Address();
                    addr.Name = "h-" + strAddr;
                    addr.IP = strAddr;
                    addr.Netmask = "255.255.255.255";
                    this.natBase.InsertNatAddressIP(addr.Name, addr);
                    return addr.Name;
                }
            }
            else if (tokens.Length == 2)
            {
                int mask = Convert.ToInt32(tokens[1]);
                if (TuningUtil.IsIPAddress(tokens[0]) && (mask >= 0) && (mask <= 32))
                {
                    if (mask == 32)
                    {
                        Address addr = new Address();
                        addr.Name = "h-" + tokens[0]; ;
                        addr.IP = tokens[0];
                        addr.Netmask = "255.255.255.255";
                        this.natBase.InsertNatAddressIP(addr.Name, addr);
                        return addr.Name;
                    }

                    if (mask == 0 && tokens[0].Equals("0.0.0.0"))
                    {
                        return "all";
                    }

                    Address netAddr = new Address();
                    netAddr.Name = "n-" + tokens[0] + "_" + Convert.ToString(mask);
                    netAddr.IP = tokens[0];
                    netAddr.Netmask = TuningUtil.LenToMask(mask);
                    this.natBase.InsertNatAddressIP(netAddr.Name, netAddr);
                    return netAddr.Name;
                }
            }
            // Reached for more than one '/', an invalid IP, or a mask outside 0..32. Callers such
            // as CheckAddressContent skip empty names.
            return "";
        }

        /// <summary>
        /// Builds a list in input order. Entries for which CheckPKConstrain returns false are
        /// copied unchanged. Entries for which it returns true are converted by GenerateAddressIP
        /// if they look like an IP or subnet, and are otherwise dropped from the result.
        /// </summary>
        public List<string> GenerateAddressIPList(List<string> AddrList)
        {
            List<string> listAddress = new List<string>();
            foreach (string rAddr in AddrList)
            {
                if (this.natBase._FWAddressCollections.CheckPKConstrain(rAddr))
                {
                    if (TuningUtil.IsSubnet(rAddr) || TuningUtil.IsIPAddress(rAddr))
                    {
                        string genAddr = GenerateAddressIP(rAddr);
                        listAddress.Add(genAddr);
                    }
                }
                else
                {
                    listAddress.Add(rAddr);
                }
            }

            return listAddress;
        }

        /// <summary>
        /// Flattens the chosen side (Src or Dst) of both rules into name sets and returns true if
        /// the sets share any name. The natRule and fwRule parameters hide the fields of the same
        /// name, so the caches are read from and written to the objects passed in.
        /// </summary>
        public bool CheckAddressName(SSRuleNat natRule, string natTarget, PolicyOrg fwRule, string fwTarget)
        {
            try
            {
                HashSet<string> natAddrFlat;
                if (natTarget == "Src")
                {
                    // The flattened list doubles as a cache: it is filled only while empty. If
                    // flattening yields nothing, the work is repeated on every call.
                    if (natRule.listNatSrcAddr.Count() == 0)
                    {
                        List<string> natAddr = GenerateAddressIPList(natRule.SrcAddr);
                        foreach (string natAddrTmp in natAddr)
                        {
                            // FlatAddress expands a name into member names, so groups and single
                            // addresses compare on the same footing.
                            natRule.listNatSrcAddr.AddRange(this.natBase._FWAddressCollections.FlatAddress(natAddrTmp));
                        }
                        natRule.hashSetNatSrcAddr = new HashSet<string>(natRule.listNatSrcAddr);
                    }
                    natAddrFlat = natRule.hashSetNatSrcAddr;
                }
                else if (natTarget == "Dst")
                {
                    if (natRule.listNatDstAddr.Count() == 0)
                    {
                        List<string> natAddr = GenerateAddressIPList(natRule.DstAddr);
                        foreach (string natAddrTmp in natAddr)
                        {
                            natRule.listNatDstAddr.AddRange(this.natBase._FWAddressCollections.FlatAddress(natAddrTmp));
                        }
                        natRule.hashSetNatDstAddr = new HashSet<string>(natRule.listNatDstAddr);
                    }
                    natAddrFlat = natRule.hashSetNatDstAddr;
                }
                else
                {
                    // Any target other than "Src" or "Dst" throws. The catch below logs the
                    // message and throws again.
                    throw new System.InvalidOperationException("natTarget must be \"Src\" or \"Dst\"");
                }

                // With no NAT addresses there can be no overlap, so the firewall side is never
                // flattened or cached in this case.
                if (natAddrFlat.Count() == 0) return false;

                HashSet<string> fwAddrFlat;
                if (fwTarget == "Src")
                {
                    // Same empty-means-not-yet-built caching as on the NAT side, stored on the
                    // firewall rule.
                    if (fwRule.flatListSrcAddr.Count() == 0)
                    {
                        foreach (string nfwAddr in fwRule.listSrcAddr)
                        {
                            fwRule.flatListSrcAddr.AddRange(this.natBase._FWAddressCollections.FlatAddress(nfwAddr));
                        }
                        fwRule.flatHashListSrcAddr = new HashSet<string>(fwRule.flatListSrcAddr);
                    }
                    fwAddrFlat = fwRule.flatHashListSrcAddr;
                }
                else if (fwTarget == "Dst")
                {
                    if (fwRule.flatListDstAddr.Count() == 0)
                    {
                        foreach (string nfwAddr in fwRule.listDstAddr)
                        {
                            fwRule.flatListDstAddr.AddRange(this.natBase._FWAddressCollections.FlatAddress(nfwAddr));
                        }
                        fwRule.flatHashListDstAddr = new HashSet<string>(fwRule.flatListDstAddr);
                    }
                    fwAddrFlat = fwRule.flatHashListDstAddr;
                }
                else
                {
                    throw new System.InvalidOperationException("fwTarget must be \"Src\" or \"Dst\"");
                }
                // Overlap is plain string equality on the flattened names. Comparing by IP content
                // is the job of CheckAddressContent.
                return natAddrFlat.Overlaps(fwAddrFlat);
            }
            catch (Exception e)
            {
                // Logs only the message, then passes the exception on to the caller.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Converts only the NAT list with GenerateAddressIPList and returns true on the first
        /// NAT/firewall pair that natBase.CheckAddressContent accepts. Empty names on either side,
        /// including "" from failed conversions, are skipped, and empty lists give false.
        /// </summary>
        public bool CheckAddressContent(List<string> natAddressList, List<string> fwAddressList)
        {
            try
            {
                List<string> natAddr = GenerateAddressIPList(natAddressList);
                foreach (string natAddrTmp in natAddr)
                {
                    if (!String.IsNullOrEmpty(natAddrTmp))
                    {
                        foreach (string fwAddrTmp in fwAddressList)
                        {
                            if (!String.IsNullOrEmpty(fwAddrTmp) && this.natBase.CheckAddressContent(natAddrTmp, fwAddrTmp))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }

            return false;
        }

        /// <summary>
        /// Returns true at the first firewall service that equals natRule.Service (case-sensitive)
        /// or that natBase.CheckServiceName accepts with the NAT service first. An empty service
        /// list gives false.
        /// </summary>
        public bool CheckServiceName()
        {
            try
            {
                foreach (string serviceTmp in fwRule.listService)
                {
                    if (!String.IsNullOrEmpty(serviceTmp))
                    {
                        if (serviceTmp.Equals(this.natRule.Service))
                        {
                            return true;
                        }
                        else if (this.natBase.CheckServiceName(this.natRule.Service, serviceTmp))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }

            return false;
        }


        /// <summary>
        /// Same scan as CheckServiceName, but the fallback test is natBase.CheckServiceContent.
        /// </summary>
        public bool CheckServiceContent()
        {
            try
            {
                foreach (string serviceTmp in fwRule.listService)
                {
                    if (!String.IsNullOrEmpty(serviceTmp))
                    {
                        if (serviceTmp.Equals(this.natRule.Service))
                        {
                            return true;
                        }
                        else if (this.natBase.CheckServiceContent(this.natRule.Service, serviceTmp))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }

            return false;
        }

        /// <summary>
        /// Names the policy with the current natBase.nSeq and then increments it, so nSeq 7 gives
        /// the name "7" and leaves the counter at 8. The policy is tied back to the NAT rule
        /// through nNatIndex and NATTag, and nIndex is reset to 0.
        /// </summary>
        public void InsertNatPolicy(string package, String strPolicyToken, PolicyOrg natpolicy)
        {
            natpolicy.strName = Convert.ToString(this.natBase.nSeq++);
            natpolicy.strOriginal = "nat rule";
            natpolicy.nNatIndex = natRule.nIndex;
            natpolicy.nIndex = 0;

            natpolicy.NATTag = this.natRule;
            listNatPolicy.Add(natpolicy);
        }

        /// <summary>
        /// natpolicy.listService is left as it is when the NAT service is "ANY" or when the
        /// firewall rule has exactly that one service.
        /// </summary>
        public void ApplyRuleNatService(PolicyOrg natpolicy)
        {
            if (natRule.Service == "ANY" || (fwRule.listService.Count == 1 && fwRule.listService[0] == natRule.Service))
            {
                return;
            }

            // If the firewall allows "ANY" or already lists the NAT service, the policy is
            // narrowed to just the NAT service. For example, firewall [HTTP, DNS] with NAT DNS
            // gives [DNS].
            if (fwRule.listService.Contains("ANY") ||
                fwRule.listService.Contains(natRule.Service))
            {
                natpolicy.listService.Clear();
                natpolicy.listService.Add(natRule.Service);
            }
            else
            {
                // Otherwise both sides are flattened into member services and intersected by name.
                List<string> listPolicyService = new List<string>();
                foreach (String strService in fwRule.listService)
                {
                    List<String> ret = natBase._FWServiceCollections.FlatService(strService);
                    listPolicyService.AddRange(ret);
                }

                List<string> natServiceFlat = natBase._FWServiceCollections.FlatService(natRule.Service);
                List<string> overlap = TuningUtil.GetListNameOverlap(listPolicyService, natServiceFlat);
                {
                    // When the NAT service's members all fall inside the overlap, the single NAT
                    // service name is used. When the overlap is only part of the firewall's
                    // members, the overlap list replaces the policy's list. When the overlap is
                    // all of them, the list is left unchanged.
                    if (TuningUtil.ListEqual(natServiceFlat, overlap))
                    {
                        natpolicy.listService.Clear();
                        natpolicy.listService.Add(natRule.Service);
                    }
                    else if (!TuningUtil.ListEqual(listPolicyService, overlap))
                    {
                        natpolicy.listService = overlap;
                    }
                }
            }
        }

        public string GenerateAddressRange(string strRange)
        {
            string addrName = "";
            string[] tokens = strRange.Split('-');
            if (tokens.Length == 2)
            {
                if (tokens[0] == tokens[1])
                {
                    Address addr = new Address();
                    addr.Name = "h-" + tokens[0];
                    addr.IP = tokens[0];
                    addr.Netmask = "255.255.255.255";
                    this.natBase.InsertNatAddressIP(addr.Name, addr);
                    addrName = addr.Name;
                }
                else
                {
                    AddressRange addrRange = new AddressRange();
                    addrRange.Name = "range-" + strRange;
                    addrRange.IPStart = tokens[0];
                    addrRange.IPEnd = tokens[1];
                    this.natBase.InsertNatAddressRange(addrRange.Name, addrRange);
                    addrName = addrRange.Name;
                }
            }
            return addrName;
        }


        /// <summary>
        /// Returns true when one side's ranges lie entirely inside the other's. bUseNatAddr then
        /// tells which side to keep: true means the NAT address is contained, false means the
        /// policy addresses are. Only the first range of the NAT address, natAddrFlat[0], is tested
        /// for containment.
        /// </summary>
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, out bool bUseNatAddr)
        {
            // The out value stays true on every false return, so callers must test the return
            // value first.
            bUseNatAddr = true;
            List<String> natAddrFlat = this.natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);

            List<String> policyAddrFlat = new List<string>();
            foreach (string policyAddr in listPolicyAddr)
            {
                List<String> retAddrFlat = this.natBase._FWAddressCollections.GetRangeFormatAddress(policyAddr);
                policyAddrFlat.AddRange(retAddrFlat);
            }

            List<string> overlap = TuningUtil.GetListRangeOverlap(natAddrFlat, policyAddrFlat, true);
            if (overlap.Count == 0) return false;
            if (overlap.Count == 1)
            {
                // A single overlap equal to the NAT range means the whole NAT range is covered.
                if (natAddrFlat[0] == overlap[0])
                {
                    bUseNatAddr = true;
                    return true;
                }
                else if (policyAddrFlat.Count == 1 && policyAddrFlat[0] == overlap[0])
                {
                    bUseNatAddr = false;
                    return true;
                }
            }
            else if (overlap.Count > 1)
            {
                // The overlap pieces are merged first, so a NAT range covered by several adjacent
                // policy ranges can still match as one piece.
                List<string> mergeRange = TuningUtil.MergeListRangeOverlap(overlap);
                if (mergeRange.Count > 0)
                {
                    foreach (string strValue in mergeRange)
                    {
                        string overlapValue = TuningUtil.GetRangeOverlap(
                            strValue,
                            natAddrFlat[0],
                            true);
                        if (natAddrFlat[0].Equals(overlapValue))
                        {
                            bUseNatAddr = true;
                            return true;
                        }
                    }
                }

                // When every flattened policy range shows up by name among the overlap pieces, the
                // policy side is the contained one.
                List<string> retStr = TuningUtil.GetListNameOverlap(policyAddrFlat, overlap);
                if (retStr.Count == policyAddrFlat.Count)
                {
                    bUseNatAddr = false;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true if any range of the NAT address intersects any policy range. It is only
        /// consulted after CheckAddressFullInclusive has failed, so in that case true means a
        /// partial overlap.
        /// </summary>
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr)
        {
            List<String> natAddrFlat = this.natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);

            List<String> policyAddrFlat = new List<string>();
            foreach (string policyAddr in listPolicyAddr)
            {
                policyAddrFlat.AddRange(this.natBase._FWAddressCollections.GetRangeFormatAddress(policyAddr));
            }

            List<string> overlap = TuningUtil.GetListRangeOverlap(natAddrFlat, policyAddrFlat, true);
            if (overlap.Count == 0) return false;

            return true;
        }

        /// <summary>
        /// Works through each NAT address in three cases: full inclusion adds either the NAT name
        /// or the whole policy list, a partial overlap adds names for just the intersecting pieces,
        /// and no overlap adds nothing. The result can hold duplicates, for example when several
        /// NAT addresses each select the full policy list.
        /// </summary>
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr)
        {
            List<string> listAddrRet = new List<string>();
            foreach (string natAddr in listNatAddr)
            {
                bool bUseNatAddr = true;
                if (CheckAddressFullInclusive(natAddr, listPolicyAddr, out bUseNatAddr))
                {
                    string policyAddresses = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + natAddr + " and policy address " + policyAddresses);
                    if (bUseNatAddr)
                    {
                        listAddrRet.Add(natAddr);
                    }
                    else
                    {
                        listAddrRet.AddRange(listPolicyAddr);
                    }
                }
                else if (CheckAddressPartialOverlap(natAddr, listPolicyAddr))
                {
                    string policyAddresses = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + natAddr + " and policy address " + policyAddresses);

                    List<String> natAddrFlat = this.natBase._FWAddressCollections.GetRangeFormatAddress(natAddr);

                    // Maps each flattened range back to the policy name that produced it, so an
                    // intersecting piece that equals an existing policy range reuses that name.
                    Dictionary<String, String> policyAddrMap = new Dictionary<string, string>();
                    List<String> policyAddrFlat = new List<string>();
                    foreach (string policyAddr in listPolicyAddr)
                    {
                        List<string> ret = this.natBase._FWAddressCollections.GetRangeFormatAddress(policyAddr);
                        foreach (string iPAddr in ret)
                        {
                            // When two policy names flatten to the same range, the first one
                            // listed wins.
                            if (!policyAddrMap.ContainsKey(iPAddr))
                            {
                                policyAddrMap.Add(iPAddr, policyAddr);
                            }
                            policyAddrFlat.Add(iPAddr);
                        }
                    }

                    List<String> listResult = TuningUtil.GetListRangeOverlap(natAddrFlat, policyAddrFlat, true);
                    if (listResult.Count > 0)
                    {
                        foreach (string strValue in listResult)
                        {
                            if (policyAddrMap.ContainsKey(strValue))
                            {
                                listAddrRet.Add(policyAddrMap[strValue]);
                            }
                            else
                            {
                                // An intersecting piece that matches no existing policy range
                                // becomes a new object through GenerateAddressRange, which also
                                // registers it with natBase.
                                string rangeName = GenerateAddressRange(strValue);
                                listAddrRet.Add(rangeName);
                            }
                        }
                    }
                }
                else
                {
                    // A NAT address with no overlap only produces a debug log entry.
                    string policyAddresses = string.Join(",", listPolicyAddr.ToArray());
                    ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + natAddr + " and policy address " + policyAddresses);
                }
            }

            return listAddrRet;
        }

        /// <summary>
        /// Works out which addresses a NAT address applies to within a firewall address list. A
        /// firewall entry of "all" returns just the NAT address at once. Otherwise it takes the
        /// names the two sides share after flattening, then adds content-based matches for the
        /// firewall members that were left over.
        /// </summary>
        public List<string> CalculateAddress(string NatSrcAddr, List<string> listSrcAddr)
        {
            List<String> retAddr = new List<string>();
            List<String> listAddr = new List<string>();
            List<String> listNatAddr = new List<string>();
            foreach (string addrTmp in listSrcAddr)
            {
                if (addrTmp.Equals("all"))
                {
                    retAddr.Add(NatSrcAddr);
                    return retAddr;
                }
                else
                {
                    listAddr.AddRange(this.natBase._FWAddressCollections.FlatAddress(addrTmp));
                }
            }

            listNatAddr.AddRange(this.natBase._FWAddressCollections.FlatAddress(NatSrcAddr));

            // This replaces the empty list created above with the shared flattened names.
            retAddr = TuningUtil.GetListNameOverlap(listAddr, listNatAddr);
            if (retAddr.Count > 0)
            {
                // Firewall members not matched by name are still compared by IP content, so ranges
                // that overlap without sharing a name are not lost.
                List<string> firewallRemaind = new List<string>();
                foreach (string policyAddrTmp in listAddr)
                {
                    if (!retAddr.Contains(policyAddrTmp))
                    {
                        firewallRemaind.Add(policyAddrTmp);
                    }
                }

                if (firewallRemaind.Count > 0)
                {
                    List<string> subnetShifting = CalculateAddressContent(listNatAddr, firewallRemaind);
                    if (subnetShifting.Count > 0)
                    {
                        retAddr.AddRange(subnetShifting);
                    }
                }
            }
            else
            {
                // With no name in common, the whole flattened firewall list is compared by
                // content.
                List<string> listValue = CalculateAddressContent(listNatAddr, listAddr);
                if (listValue.Count > 0)
                {
                    retAddr.AddRange(listValue);
                }
            }

            return retAddr;
        }

        /// <summary>
        /// Holds the cached result and an optional prerequisite for the MatchCondition classes.
        /// conditionSatisfied starts false, and conditionCalculated records whether isTrue has
        /// already run.
        /// </summary>
        public class MatchBase
        {
            protected bool conditionSatisfied;
            /// <summary>
            /// The classes here set this only to true, so each instance evaluates its function at
            /// most once.
            /// </summary>
            protected bool conditionCalculated;

            /// <summary>
            /// When this has already evaluated to false, the dependent condition skips its own
            /// function and yields false.
            /// </summary>
            protected MatchBase PrerequisiteCondition;

            public MatchBase()
            {
                this.conditionCalculated = false;
                this.PrerequisiteCondition = null;
            }

            /// <summary>
            /// True only after an evaluation that came out false. A prerequisite that has not run
            /// yet reads false here, so it does not block the dependent condition.
            /// </summary>
            public bool isCalculatedAndFalse() { return conditionCalculated && !conditionSatisfied; }

            /// <summary>
            /// Must be set before the first isTrue call, because a result that is already cached
            /// ignores it.
            /// </summary>
            public void setPrerequisiteCondition(MatchBase PrerequisiteCondition)
            {
                this.PrerequisiteCondition = PrerequisiteCondition;
            }

            protected void setCondition(bool condition)
            {
                this.conditionSatisfied = condition;
            }
        }

        /// <summary>
        /// Binds a one-argument predicate and its argument at construction. For reference-type
        /// arguments, changes made before the first isTrue call are seen by the function, but later
        /// changes are not, because the result is cached.
        /// </summary>
        public class MatchCondition1Arg<T> : MatchBase
        {
            private Func<T, bool> conditionActionOneArgument;
            private T firstParam;

            public MatchCondition1Arg(Func<T, bool> conditionActionOneArgument, T firstParam) :
                base()
            {
                this.conditionActionOneArgument = conditionActionOneArgument;
                this.firstParam = firstParam;
            }
            /// <summary>
            /// The first call decides and caches the result, and later calls return the cached
            /// value. For example, if prerequisite A has evaluated to false, B.isTrue returns false
            /// without calling B's function, but if B runs before A, B's own function decides.
            /// </summary>
            public bool isTrue()
            {
                if (!this.conditionCalculated)
                {
                    bool result;

                    // A null function throws before anything is cached, so a later call tries
                    // again.
                    if (this.PrerequisiteCondition != null && this.PrerequisiteCondition.isCalculatedAndFalse()) result = false;
                    else if (this.conditionActionOneArgument != null) result = this.conditionActionOneArgument(firstParam);
                    else throw new InvalidOperationException("Match condition is called before its function and arguments are set");

                    this.conditionCalculated = true;
                    this.setCondition(result);
                }
                return this.conditionSatisfied;
            }
        }

        /// <summary>
        /// The two-argument form of MatchCondition1Arg, with the same caching and prerequisite
        /// rules.
        /// </summary>
        public class MatchCondition2Arg<T, U> : MatchBase
        {
            private Func<T, U, bool> conditionActionTwoArgument;
            private T firstParam;
            private U secondParam;

            public MatchCondition2Arg(Func<T, U, bool> conditionActionTwoArgument, T firstParam, U secondParam) : 
                base()
            {
                this.conditionActionTwoArgument = conditionActionTwoArgument;
                this.firstParam = firstParam;
                this.secondParam = secondParam;
            }

            public bool isTrue()
            {
                if (!this.conditionCalculated)
                {
                    bool result;

                    // Prerequisite false first, then the function, then an exception for a null
                    // function, in that order.
                    if (this.PrerequisiteCondition != null && this.PrerequisiteCondition.isCalculatedAndFalse()) result = false;
                    else if (this.conditionActionTwoArgument != null) result = this.conditionActionTwoArgument(firstParam, secondParam);
                    else throw new InvalidOperationException("Match condition is called before its function and arguments are set");

                    this.conditionCalculated = true;
                    this.setCondition(result);
                }
                return this.conditionSatisfied;
            }
        }

        /// <summary>
        /// The three-argument form, with the same caching and prerequisite rules.
        /// </summary>
        public class MatchCondition3Arg<T, U, V> : MatchBase
        {
            private Func<T, U, V, bool> conditionActionThreeArgument;
            private T firstParam;
            private U secondParam;
            private V thirdParam;

            public MatchCondition3Arg(Func<T, U, V, bool> conditionActionThreeArgument, T firstParam, U secondParam, V thirdParam) :
                base()
            {
                this.conditionActionThreeArgument = conditionActionThreeArgument;
                this.firstParam = firstParam;
                this.secondParam = secondParam;
                this.thirdParam = thirdParam;
            }

            public bool isTrue()
            {
                if (!this.conditionCalculated)
                {
                    bool result;

                    // The result is cached only after a value is produced. An exception leaves the
                    // condition unevaluated.
                    if (this.PrerequisiteCondition != null && this.PrerequisiteCondition.isCalculatedAndFalse()) result = false;
                    else if (this.conditionActionThreeArgument != null) result = this.conditionActionThreeArgument(firstParam, secondParam, thirdParam);
                    else throw new InvalidOperationException("Match condition is called before its function and arguments are set");

                    this.conditionCalculated = true;
                    this.setCondition(result);
                }
                return this.conditionSatisfied;
            }
        }

        /// <summary>
        /// The four-argument form, with the same caching and prerequisite rules.
        /// </summary>
        public class MatchCondition4Arg<T, U, V, W> : MatchBase
        {
            private Func<T, U, V, W, bool> conditionActionFourArgument;
            private T firstParam;
            private U secondParam;
            private V thirdParam;
            private W fourthParam;

            public MatchCondition4Arg(Func<T, U, V, W, bool> conditionActionFourArgument, T firstParam, U secondParam, V thirdParam, W fourthParam) :
                base()
            {
                this.conditionActionFourArgument = conditionActionFourArgument;
                this.firstParam = firstParam;
                this.secondParam = secondParam;
                this.thirdParam = thirdParam;
                this.fourthParam = fourthParam;
            }

            public bool isTrue()
            {
                if (!this.conditionCalculated)
                {
                    bool result;

                    // The same three-way decision as the other forms, using all four arguments
                    // stored at construction.
                    if (this.PrerequisiteCondition != null && this.PrerequisiteCondition.isCalculatedAndFalse()) result = false;
                    else if (this.conditionActionFourArgument != null) result = this.conditionActionFourArgument(firstParam, secondParam, thirdParam, fourthParam);
                    else throw new InvalidOperationException("Match condition is called before its function and arguments are set");

                    this.conditionCalculated = true;
                    this.setCondition(result);
                }
                return this.conditionSatisfied;
            }
        }

    }
}
