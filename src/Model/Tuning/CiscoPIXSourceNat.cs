/*
 * Models one source NAT rule from a Cisco PIX configuration and merges it into converted firewall
 * policies. ApplyNatToPolicy is the entry point: it skips deny, disabled, VPN and exempted
 * policies, then takes either the central-NAT path or the per-policy path through the ACL and
 * network helper classes. The central-NAT path is used when the current job enables central NAT
 * merge and the target OS version is at least 1. Overlap checks compare the rule's real interface,
 * addresses and ports with a policy's first source, destination and service entries; merges clone
 * the policy, narrow it, attach an IP pool or interface NAT type and register it through
 * InsertNatPolicy. IP pools, NAT addresses and central NAT entries are recorded on the shared
 * NATTuningBase, and ACLIndex and TempACL hold the ACL item last merged for later review output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using DalneTec.Utils;
using NLog;


namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Clone copies the whole rule through BinaryFormatter, which needs this attribute; every
    /// object reachable from the fields must also be serializable, or Clone throws.
    /// </summary>
    [Serializable]
    public class CiscoPIXSourceNat : PIXNAT
    {
        /// <summary>
        /// Matched against the policy source interface by CheckSrcIntfMatch, and mapped through
        /// PIXNatIF in MergeInterface, where the value "any" leaves the source interfaces
        /// untouched.
        /// </summary>
        public string RealIF { get; set; }
        /// <summary>
        /// When MappedType is "interface", the IP and mask of this interface in PIXNatIF give the
        /// mapped address range.
        /// </summary>
        public string MappedIF { get; set; }
        /// <summary>
        /// The value "0" makes every overlap check return false and sends network merges to the
        /// Nat0 helper; GenerateCentralNatACL parses it with Convert.ToInt32, so it must be numeric
        /// there.
        /// </summary>
        public string NatID { get; set; }
        /// <summary>
        /// Any value other than these two makes ApplyNatToPolicy return an empty list, and makes
        /// the review column and row lists empty.
        /// </summary>
        public string RealType { get; set; }    //acl / network
        /// <summary>
        /// Key into the PIXNatACL dictionary of NATTuningCiscoPIX; each key maps to a list of ACL
        /// items, and each item is checked separately.
        /// </summary>
        public string ACLName { get; set; }
        /// <summary>
        /// Holds either a dotted IP address, which is combined with RealMask, or an address object
        /// name, which is resolved through _FWAddressCollections.
        /// </summary>
        public string RealAddr { get; set; }
        public string RealAddrRange;
        public string RealAddrName;
        public string RealMask { get; set; }
        /// <summary>
        /// Compared only with "ippool" and "interface"; any other value gives an empty mapped
        /// range, so GenerateIPPool returns null.
        /// </summary>
        public string MappedType { get; set; }
        /// <summary>
        /// Joined with MappedEndIP as "start-end" to form the pool range; when the two are equal,
        /// the review row shows a single address.
        /// </summary>
        public string MappedStartIP { get; set; }
        public string MappedEndIP { get; set; }
        /// <summary>
        /// Only the first and last entries are used for comments; how a count of zero or of three
        /// or more is handled differs between GetAutoGenComment and InsertNatPolicy.
        /// </summary>
        public List<string> CommentLine { get; set; }
        /// <summary>
        /// Set by ApplyNatToPolicy before the overlap helpers run, and kept across ACL items, so
        /// several merged items share one pool name.
        /// </summary>
        public string IPPoolName;
        /// <summary>
        /// Index and item of the ACL entry currently being merged in ApplyCentralNatACLToPolicy;
        /// TempACL is read later by GetRelatedOriginalPolicy and GetNatReviewRowContent.
        /// </summary>
        public int ACLIndex;
        public PIXNatACL TempACL;
        /// <summary>
        /// Stays null until the first central entry is generated; it then acts as a guard, so
        /// entries are generated only once for this rule, whatever the number of policies
        /// processed.
        /// </summary>
        public List<CentralNAT> Central { get; set; }
        public NATMergeSummary Summary { get; set; }
        /// <summary>
        /// Evaluated on every access from the current convert job, which must be a CiscoConvertJob;
        /// GaldaviaOSVer is compared as an integer, so only values of 1 or more enable central NAT.
        /// </summary>
        public bool UseCentralNat { get { return (ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob).EnableCentralNATMerge && (int)ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= 1; } }

        /// <summary>
        /// Returns the new NAT policies derived from one policy, or an empty list when the policy
        /// is filtered out or nothing overlaps.
        /// </summary>
        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            List<PolicyOrg> newPolicyList = new List<PolicyOrg>();
            NATTuningCiscoPIX pixBase = natBase as NATTuningCiscoPIX;

            // Deny, disabled and VPN policies never receive source NAT, so they stop here before
            // any pool is created.
            if (policy.strAction.Equals("deny") || policy.strStatus.Equals("disable") || natBase.IsVPNPolicy(policy.strOriginal))
            {
                return newPolicyList;
            }

            // Policies listed by name as NAT-exempted on the PIX tuning base are skipped in the
            // same way.
            if (pixBase.NatExemptedPolicies != null && pixBase.NatExemptedPolicies.Contains(policy.strName))
            {
                return newPolicyList;
            }

            // The central path returns its own result. If RealType is neither "acl" nor "network",
            // control falls through to the per-policy path below.
            if (UseCentralNat)
            {
                if (!string.IsNullOrEmpty(RealType) && RealType.Equals("acl"))
                {
                    return ApplyCentralNatACLToPolicy(package, policy, natBase);
                }
                else if (!string.IsNullOrEmpty(RealType) && RealType.Equals("network"))
                {
                    return ApplyCentralNatNetworkToPolicy(package, policy, natBase);
                }
            }

            // The pool is registered before any overlap check, so it exists on natBase even when
            // no ACL item or network matches; if the mapped range is empty, IPPoolName is null.
            if (MappedType == "ippool")
            {
                IPPoolName = GenerateIPPool(natBase);
            }

            if (RealType.Equals("acl"))
            {
                Dictionary<string, List<PIXNatACL>> PIXNatACL = pixBase.PIXNatACL;
                // An ACL name with no entries falls through to the final return and yields an
                // empty list.
                if (PIXNatACL != null && PIXNatACL.ContainsKey(ACLName))
                {
                    // Each ACL item gets its own helper, and the results are concatenated, so one
                    // policy can produce several NAT policies, one for each overlapping item.
                    foreach (PIXNatACL NatACL in PIXNatACL[ACLName])
                    {
                        PIXSourceACLNatHelper aclNatHelper = new PIXSourceACLNatHelper(this, policy, natBase, NatACL);

                        if (aclNatHelper.CheckOverlap())
                        {
                            // 複數ACL merge的時候保留IPPool Name
                            if (MappedType == "ippool" && string.IsNullOrEmpty(IPPoolName))
                            {
                                IPPoolName = GenerateIPPool(natBase);
                            }
                            List<PolicyOrg> tmpPolicyList = aclNatHelper.ApplyACLNatByRuleSet(package);
                            newPolicyList.AddRange(tmpPolicyList);
                        }
                    }

                    return newPolicyList;
                }
            }
            else if (RealType.Equals("network") && NatID != "0")
            {
                PIXSourceNetworkNatHelper natHelper = new PIXSourceNetworkNatHelper(this, policy, natBase);
                
                if (natHelper.CheckOverlap())
                {

                    if (MappedType == "ippool" && string.IsNullOrEmpty(IPPoolName))
                    {
                        IPPoolName = GenerateIPPool(natBase);
                    }
                    return natHelper.ApplyNetworkNatByRuleSet(package);
                }
            }

            return newPolicyList;
        }

        /// <summary>
        /// Returns a range string for the real side: from RealAddr and RealMask when both are IP
        /// addresses, otherwise from the address object. An object that resolves to zero ranges or
        /// to more than one gives "".
        /// </summary>
        public string GetRealAddrRange(NATTuningBase natBase)
        {
            string addrRange = "";
            if (TuningUtil.IsIPAddress(RealAddr) && 
                TuningUtil.IsIPAddress(RealMask))
            {
                addrRange = TuningUtil.GetIPRange(RealAddr, RealMask);
            }
            else 
            {
                var ranges = natBase._FWAddressCollections.GetRangeFormatAddress(RealAddr);
                if (ranges.Count == 1)
                {
                    addrRange = ranges[0];
                }
            }

            return addrRange;
        }

        public string GetRealAddrName(NATTuningBase natBase)
        {
            // ACL rules have no single real address, so they get no name.
            if (RealType == "acl")
            {
                return "";
            }

            if (!TuningUtil.IsIPAddress(RealAddr))
            {
                // An object name is already usable as an address name and is returned without
                // being registered again.
                return RealAddr;
            }

            Address ipAddress = new Address();
            ipAddress.IP = RealAddr;
            ipAddress.Netmask = RealMask;

            if (RealMask == "255.255.255.255")
            {
                ipAddress.Name = ("h-" + RealAddr); // host format
            }
            else
            {
                int maskLen = TuningUtil.MaskToLen(RealMask);
                // A zero-length mask covers every address, so the built-in "all" name is returned,
                // and no address is inserted.
                if (maskLen == 0)
                {
                    ipAddress.Name = "all";
                    return ipAddress.Name;
                }
                
                ipAddress.Name = string.Format("n-{0}_{1}", RealAddr, maskLen);
            }

            // Registering the address through InsertNatAddressIP makes the generated name
            // resolvable wherever the merged policy refers to it.
            natBase.InsertNatAddressIP(ipAddress.Name, ipAddress);

            return ipAddress.Name;
        }

        /// <summary>
        /// True when at least one item under ACLName overlaps the policy; a missing ACL gives
        /// false. Exceptions are logged and then rethrown to the caller.
        /// </summary>
        public bool CheckACLOverlap(PolicyOrg p, NATTuningBase natBase)
        {
            try
            {
                var pixBase = natBase as NATTuningCiscoPIX;
                Dictionary<string, List<PIXNatACL>> PIXNatACL = pixBase.PIXNatACL;
                
                if (PIXNatACL != null && PIXNatACL.ContainsKey(ACLName))
                {
                    foreach (PIXNatACL NatACL in PIXNatACL[ACLName])
                    {
                        if (CheckACLItemOverlap(NatACL, p, natBase))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            } 
        }

        /// <summary>
        /// An ACL item overlaps only when four tests all pass, in this order: source interface,
        /// source address, destination address and service. Each test uses the first entry of the
        /// policy's source, destination and service lists.
        /// </summary>
        public bool CheckACLItemOverlap(PIXNatACL NatACL, PolicyOrg policy, NATTuningBase natBase)
        {
            if (NatID == "0")
            {
                return false;
            }

            if (CheckSrcIntfMatch(policy, RealIF, natBase))
            {
                if (CheckACLAddrOverlap(NatACL.SrcAddr, policy.listSrcAddr[0], natBase))
                {
                    if (CheckACLAddrOverlap(NatACL.DstAddr, policy.listDstAddr[0], natBase))
                    {
                        ServiceValueRange aclService = GetACLService(NatACL, natBase);
                        if (CheckACLServiceOverlap(aclService, policy.listService[0], natBase))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike the ACL check, a network rule is matched only on source interface and source
        /// address; the policy's destination and service are not considered.
        /// </summary>
        public bool CheckNetworkOverlap(PolicyOrg p, NATTuningBase natBase)
        {
            try
            {
                if (NatID == "0")
                {
                    return false;
                }

                if (CheckSrcIntfMatch(p, RealIF, natBase))
                {
                    if (CheckNetworkSrcAddrOverlap(p.listSrcAddr[0], natBase))
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            } 
        }

        /// <summary>
        /// An empty or "all" ACL address matches any policy address. Otherwise the policy address
        /// must be "all", the same name, or one whose content CheckAddressContent accepts. An empty
        /// policy address gives false.
        /// </summary>
        public bool CheckACLAddrOverlap(string strACLNatAddr, string strPolicyAddr, NATTuningBase natBase)
        {
            try
            {
                if (string.IsNullOrEmpty(strACLNatAddr) || strACLNatAddr.Equals("all"))
                {
                    return true;
                }

                if (!string.IsNullOrEmpty(strPolicyAddr))
                {
                    if (strPolicyAddr.Equals("all") || strPolicyAddr.Equals(strACLNatAddr))
                    {
                        return true;
                    }
                    else
                    {
                        if (natBase.CheckAddressContent(strACLNatAddr, strPolicyAddr))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            } 
        }

        public bool CheckACLServiceOverlap(ServiceValueRange ACLService, string strPolicyServ, NATTuningBase natBase)
        {
            // The else branch below also covers an empty policy service, not only a missing ACL
            // protocol.
            if (!string.IsNullOrEmpty(ACLService.strType) && !string.IsNullOrEmpty(strPolicyServ))
            {
                // The "ip" protocol covers every service, and a policy service of ANY or ALL
                // covers every ACL protocol, so no range comparison is needed in either case.
                if (ACLService.strType.Equals("ip") || strPolicyServ.Equals("ANY") || strPolicyServ.Equals("ALL"))
                {
                    return true;
                }
                else
                {   
                    List<ServiceValueRange> objServList = new List<ServiceValueRange>();
                    objServList.Add(ACLService);
                    // The policy service name is expanded to ranges. A predefined service that
                    // yields no ranges is looked up in DefaultService instead; if both are empty,
                    // the result is false.
                    List<ServiceValueRange> nSvcList = natBase._FWServiceCollections.GetRangeFormatService(strPolicyServ);

                    if (nSvcList.Count == 0 && natBase._FWServiceCollections.DefaultService.ContainsKey(strPolicyServ))
                    {
                        nSvcList = natBase._FWServiceCollections.DefaultService[strPolicyServ];
                    }

                    if (objServList.Count > 0 && nSvcList.Count > 0)
                    {
                        if (TuningUtil.CheckListServiceOverlap(objServList, nSvcList) > 0)
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                return true;  //Src Nat沒有提供protocol, 會作用於使用此Src Nat的policy上
            }
            return false;
        }

        /// <summary>
        /// Builds a single service range from an ACL item. Single ports are widened to a one-port
        /// range, for example "80" becomes "80-80", while "1000-2000" is kept as it is; a missing
        /// port becomes the full range.
        /// </summary>
        public ServiceValueRange GetACLService(PIXNatACL natACL, NATTuningBase natBase)
        {
            ServiceValueRange service = new ServiceValueRange();
            service.strType = natACL.Protocol;
            if (!string.IsNullOrEmpty(natACL.SrcPort))
            {
                service.strSrcPortRange = natACL.SrcPort.Contains("-") ? natACL.SrcPort : natACL.SrcPort + "-" + natACL.SrcPort;
            }
            else
            {
                service.strSrcPortRange = "1-65535"; // defualt ANY value
            }
            if (!string.IsNullOrEmpty(natACL.DstPort))
            {
                service.strDstPortRange = natACL.DstPort.Contains("-") ? natACL.DstPort : natACL.DstPort + "-" + natACL.DstPort;
            }
            else
            {
                service.strDstPortRange = "1-65535"; // defualt ANY value
            }
            return service;
        }

        /// <summary>
        /// True when the rule's real network overlaps the policy source. A source of "all" always
        /// matches, while an empty source or a real address that resolves to no range gives false.
        /// </summary>
        public bool CheckNetworkSrcAddrOverlap(string strPolicySrcAddr, NATTuningBase natBase)
        {
            if (!string.IsNullOrEmpty(strPolicySrcAddr))
            {
                if (strPolicySrcAddr.Equals("all"))
                {
                    return true;
                }

                List<string> NatSrcAddrRangeList = new List<string>();
                if (TuningUtil.IsIPAddress(RealAddr) && TuningUtil.IsIPAddress(RealMask))
                {
                    string addrRange = TuningUtil.GetIPRange(RealAddr, RealMask);
                    if (!string.IsNullOrEmpty(addrRange))
                    {
                        NatSrcAddrRangeList.Add(addrRange);
                    }
                }
                else
                {
                    // get all ip range according to object name 
                    NatSrcAddrRangeList = natBase._FWAddressCollections.GetRangeFormatAddress(RealAddr);

                    // apply mask to match Nat result
                    NatSrcAddrRangeList = TuningUtil.ApplyMaskToRangeList(NatSrcAddrRangeList, RealMask);
                }

                if (NatSrcAddrRangeList.Count == 0)
                {
                    return false;
                }

                // The policy source is always resolved through the address collection, even when
                // it looks like a plain IP address.
                List<string> PolicySrcAddrRangeList = natBase._FWAddressCollections.GetRangeFormatAddress(strPolicySrcAddr);

                if (NatSrcAddrRangeList.Count > 0 && PolicySrcAddrRangeList.Count > 0)
                {
                    if (TuningUtil.CheckListRangeOverlap(NatSrcAddrRangeList, PolicySrcAddrRangeList, true) > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Applies every item of the ACL to each policy in the list, through the same
        /// overlap-then-merge helper as ApplyNatToPolicy. Unlike that method, it returns nothing,
        /// so any effect comes from the helper itself.
        /// </summary>
        public void ApplyNatACLToPolicy(string package, List<PolicyOrg> policyList, NATTuningBase natBase)
        {
            NATTuningCiscoPIX pixBase = natBase as NATTuningCiscoPIX;
            var PIXNatACL = pixBase.PIXNatACL;
            if (PIXNatACL == null || !PIXNatACL.ContainsKey(ACLName))
            {
                return;
            }

            foreach (PolicyOrg p in policyList)
            {
                foreach (PIXNatACL NatACL in PIXNatACL[ACLName])
                {
                    PIXSourceACLNatHelper natHelper = new PIXSourceACLNatHelper(this, p, natBase, NatACL);

                    if (natHelper.CheckOverlap())
                    {
                        natHelper.ApplyACLNatByRuleSet(package);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the network helpers on every policy without an overlap check first. Rules with
        /// NatID "0" go to the Nat0 helper, and all others go to the regular network helper.
        /// </summary>
        public void ApplyNatNetworkToPolicy(string package, List<PolicyOrg> policyList, NATTuningBase natBase)
        {
            try 
            {
                foreach (PolicyOrg p in policyList)
                {
                    if (NatID != "0")
                    {
                        PIXSourceNetworkNatHelper natHelper = new PIXSourceNetworkNatHelper(this, p, natBase);
                        natHelper.ApplyNetworkNatByRuleSet(package);
                    }
                    else
                    {
                        PIXSourceNat0NetworkHelper natHelper = new PIXSourceNat0NetworkHelper(this, p, natBase);
                        natHelper.ApplyNetworkNatByRuleSet(package);
                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            }  
        }

        /// <summary>
        /// Central-NAT form of the ACL merge. For each overlapping ACL item, it clones the policy,
        /// narrows its interfaces, addresses and services to that item, tags the clone and
        /// registers it. Afterwards it creates central NAT entries for the matched items.
        /// </summary>
        public List<PolicyOrg> ApplyCentralNatACLToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            try
            {
                List<PolicyOrg> newPolicyList = new List<PolicyOrg>();
                var pixBase = natBase as NATTuningCiscoPIX;
                Dictionary<string, List<PIXNatACL>> PIXNatACL = pixBase.PIXNatACL;
                if (PIXNatACL == null || !PIXNatACL.ContainsKey(ACLName))
                {
                    return newPolicyList;
                }

                // The index-keyed map records which ACL items matched; GenerateCentralNatACL later
                // reads it by position against the same list.
                var matchedACL = InitDicMatchedACL(PIXNatACL[ACLName].Count);

                int index = 0;
                foreach (PIXNatACL NatACL in PIXNatACL[ACLName])
                {
                    if (CheckACLItemOverlap(NatACL, policy, natBase))
                    {
                        matchedACL[index] = true;

                        PolicyOrg tmpPolicy = policy.Clone();
                        
                        // The comment is set here from the rule and the ACL item, but
                        // InsertNatPolicy later replaces strAutoGenComment with its own joined
                        // comment.
                        tmpPolicy.strAutoGenComment = GetAutoGenComment(NatACL);

                        // These fields must be set before InsertNatPolicy, because that method
                        // stores a Clone of this rule as the policy's NATTag, and the copy then
                        // keeps this item.
                        ACLIndex = index;
                        TempACL = NatACL;
                        
                        MergeInterface(tmpPolicy, RealIF, MappedIF, natBase);

                        MergeACLAddr(tmpPolicy, NatACL, natBase);

                        MergeACLService(tmpPolicy, NatACL, natBase);

                        if (tmpPolicy.listImpliedObject == null)
                        {
                            tmpPolicy.listImpliedObject = new List<string>();
                        }
                        // The ACL source is always recorded as an implied object; the destination
                        // is recorded only when it names something narrower than "all".
                        tmpPolicy.listImpliedObject.Add(NatACL.SrcAddr);
                        
                        if (NatACL.DstAddr != "all" && !string.IsNullOrEmpty(NatACL.DstAddr))
                        {
                            tmpPolicy.listImpliedObject.Add(NatACL.DstAddr);
                        }

                        tmpPolicy.UpdateNATType(true, false, SNATType.Interface);

                        // insert modified policy.
                        InsertNatPolicy(package, policy.strOrigName, tmpPolicy, natBase);
                        
                        newPolicyList.Add(tmpPolicy);
                    }

                    index++;
                }

                // Entries come only from the items matched by the first policy that reaches this
                // point, because Central is non-null afterwards. Interface-mapped rules never get
                // central entries.
                if (Central == null && MappedType != "interface")
                {
                    Central = GenerateCentralNatACL(matchedACL, PIXNatACL[ACLName], natBase);
                }

                return newPolicyList;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            } 
        }

        /// <summary>
        /// Pre-fills keys 0 to ACLCount-1 with false, so GenerateCentralNatACL can index every
        /// position without a missing-key exception.
        /// </summary>
        public Dictionary<int, bool> InitDicMatchedACL(int ACLCount)
        {
            Dictionary<int, bool> matchedACL = new Dictionary<int, bool>();
            for (int i = 0; i < ACLCount; i++)
            {
                matchedACL[i] = false;
            }
            return matchedACL;
        }

        /// <summary>
        /// Creates one central NAT entry per matched ACL item and appends the whole batch to
        /// natBase._CentralNATTable. Each entry is named NatID*100 plus the item index; for
        /// example, NatID "3" with index 2 gives "302".
        /// </summary>
        public List<CentralNAT> GenerateCentralNatACL(Dictionary<int, bool> MatchedACL, List<PIXNatACL> listACL, NATTuningBase natBase)
        {
            List<CentralNAT> newCentralNAT = new List<CentralNAT>();
            for (int i = 0; i < listACL.Count; i++)
            {
                if (MatchedACL[i])
                {
                    PIXNatACL natACL = listACL[i];
                    
                    CentralNAT cnat = new CentralNAT();
                    int baseNum = Convert.ToInt32(NatID);
                    cnat.Name = (baseNum * 100 + i).ToString();
                    cnat.OrigAddr.Add(natACL.SrcAddr);
                    
                    // The same mapped range yields the same pool name, so every entry of this rule
                    // points to one pool, re-registered through InsertNatIPPool on each call.
                    string ippool = GenerateIPPool(natBase);
                    cnat.NATIPPool.Add(ippool);
                    
                    string dst = string.IsNullOrEmpty(natACL.DstAddr) ? "all" : natACL.DstAddr;
                    cnat.DstAddr.Add(dst);

                    // Uses the IP protocol numbers 6 for TCP, 17 for UDP and 1 for ICMP; any other
                    // protocol leaves Protocol at the CentralNAT default.
                    if (natACL.Protocol == "tcp")
                    {
                        cnat.Protocol = 6;
                    }
                    else if (natACL.Protocol == "udp")
                    {
                        cnat.Protocol = 17;
                    }
                    else if (natACL.Protocol == "icmp")
                    {
                        cnat.Protocol = 1; //icmp
                    }

                    // Only a source port narrower than the full range is copied. For "1000-2000",
                    // OrigPort becomes "1000" and NATPort becomes "1000-2000"; for "80", both
                    // become "80".
                    if (!string.IsNullOrEmpty(natACL.SrcPort) && natACL.SrcPort != "1-65535")
                    {
                        string[] portRange = natACL.SrcPort.Split('-');
                        if (portRange.Length == 2)
                        {
                            cnat.OrigPort = portRange[0];
                        }
                        else
                        {
                            cnat.OrigPort = natACL.SrcPort;
                        }
                        
                        cnat.NATPort = natACL.SrcPort;
                    }

                    // The shared table is created lazily, so the AddRange below can rely on it
                    // whenever at least one entry was built.
                    if (natBase._CentralNATTable == null)
                    {
                        natBase._CentralNATTable = new List<CentralNAT>();
                    }
                    newCentralNAT.Add(cnat);
                }
            }

            if (newCentralNAT.Count > 0)
            {
                natBase._CentralNATTable.AddRange(newCentralNAT);
            }

            return newCentralNAT;
        }

        /// <summary>
        /// Central-NAT form of the network merge. It produces at most one policy: a clone of the
        /// overlapping policy with narrowed interfaces and source address. On the first match it
        /// also creates the rule's single central NAT entry.
        /// </summary>
        public List<PolicyOrg> ApplyCentralNatNetworkToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            try
            {
                List<PolicyOrg> newPolicyList = new List<PolicyOrg>();

                if (CheckNetworkOverlap(policy, natBase))
                {
                    PolicyOrg tmpPolicy = policy.Clone();

                    tmpPolicy.strAutoGenComment = GetAutoGenComment();

                    MergeInterface(tmpPolicy, RealIF, MappedIF, natBase);

                    MergeNetworkSrcAddr(tmpPolicy, natBase);

                    tmpPolicy.UpdateNATType(true, false, SNATType.Interface);
                    
                    if (Central == null && MappedType != "interface")
                    {
                        if (tmpPolicy.listImpliedObject == null)
                        {
                            tmpPolicy.listImpliedObject = new List<string>();
                        }

                        CentralNAT newCentralNat = GenerateCentralNatNetwork(natBase);

                        // The original addresses of the new entry become implied objects only on
                        // the call that creates Central; later merged policies do not get them.
                        tmpPolicy.listImpliedObject.AddRange(newCentralNat.OrigAddr);
                        
                        Central = new List<CentralNAT>();
                        Central.Add(newCentralNat);
                    }
                    
                    // insert modified policy.
                    InsertNatPolicy(package, policy.strOrigName, tmpPolicy, natBase);
          
                    newPolicyList.Add(tmpPolicy);
                }

                return newPolicyList;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            } 
        }

        /// <summary>
        /// Builds and registers the central entry for a network rule. Its name is the NatID itself,
        /// its destination is "all" and its pool comes from GenerateIPPool.
        /// </summary>
        public CentralNAT GenerateCentralNatNetwork(NATTuningBase natBase)
        {
            CentralNAT cnat = new CentralNAT();
            cnat.Name = NatID; // 直接以Cisco Nat的ID作為此Central Nat id
            
            // Original Source
            if (TuningUtil.IsIPAddress(RealAddr))
            {
                string ipRange = TuningUtil.GetIPRange(RealAddr, RealMask);
                string addr = GenerateAddressFromRange(ipRange, natBase);
                cnat.OrigAddr.Add(addr);
            }
            else
            {
                // For an object name, only the first masked range is used. If the object resolves
                // to nothing, an empty original address is stored.
                var ranges = natBase._FWAddressCollections.GetRangeFormatAddress(RealAddr);
                ranges = TuningUtil.ApplyMaskToRangeList(ranges, RealMask);
                string addr = ranges.Count > 0 ? GenerateAddressFromRange(ranges[0], natBase) : "";
                cnat.OrigAddr.Add(addr);
            }

            // Destination
            cnat.DstAddr.Add("all");

            // Mapped IPPool
            string ippool = GenerateIPPool(natBase);
            cnat.NATIPPool.Add(ippool);

            if (natBase._CentralNATTable == null)
            {
                natBase._CentralNATTable = new List<CentralNAT>();
            }

            natBase._CentralNATTable.Add(cnat);

            return cnat;
        }

        /// <summary>
        /// Replaces the policy's source and destination interfaces with the names mapped in
        /// PIXNatIF. A side given as "any" is left unchanged, an unknown interface becomes "any",
        /// and nothing changes when PIXNatIF is null.
        /// </summary>
        public void MergeInterface(PolicyOrg natpolicy, string strFromIntf, string strToIntf, NATTuningBase natBase)
        {
            NATTuningCiscoPIX pixBase = natBase as NATTuningCiscoPIX;
            Dictionary<string, PIXNatIF> PIXNatIF = pixBase.PIXNatIF;
            if (PIXNatIF != null)
            {
                if (!strFromIntf.Equals("any"))
                {
                    natpolicy.listSrcIntf.Clear();

                    var srcIntf = PIXNatIF.ContainsKey(strFromIntf) ? PIXNatIF[strFromIntf].MappedName : "any";
                    natpolicy.listSrcIntf.Add(srcIntf);
                }

                if (!strToIntf.Equals("any"))
                {
                    natpolicy.listDstIntf.Clear();
                    var dstIntf = PIXNatIF.ContainsKey(strToIntf) ? PIXNatIF[strToIntf].MappedName : "any";
                    natpolicy.listDstIntf.Add(dstIntf);
                }
            }
        }

        /// <summary>
        /// Sets the NAT type from MappedType, adding the pool name for "ippool". It then narrows
        /// the policy source to its overlap with the ACL source, and narrows the destination only
        /// when the ACL names one.
        /// </summary>
        public void MergeACLAddr(PolicyOrg natpolicy, PIXNatACL ACL, NATTuningBase natBase)
        {
            if (MappedType == "ippool")
            {
                string ippool = GenerateIPPool(natBase);
                if (natpolicy.listPoolName == null)
                {
                    natpolicy.listPoolName = new List<string>();
                }
                natpolicy.listPoolName.Add(ippool);
                natpolicy.UpdateNATType(true, false, SNATType.IPPool);
            }
            else if (MappedType == "interface")
            {
                natpolicy.UpdateNATType(true, false, SNATType.Interface);
            }

            natpolicy.listSrcAddr = GetOverlapAddress(natpolicy.listSrcAddr[0], ACL.SrcAddr, natBase);

            if (!string.IsNullOrEmpty(ACL.DstAddr) && ACL.DstAddr != "all")
            {
                natpolicy.listDstAddr = GetOverlapAddress(natpolicy.listDstAddr[0], ACL.DstAddr, natBase);
            }
        }

        /// <summary>
        /// An ACL item without a protocol, or with "ip", puts no limit on services, so the policy
        /// keeps its own list.
        /// </summary>
        public void MergeACLService(PolicyOrg natpolicy, PIXNatACL natACL, NATTuningBase natBase)
        {
            if (string.IsNullOrEmpty(natACL.Protocol) || natACL.Protocol == "ip")
            {
                return;
            }

            List<ServiceValueRange> NatServRangeList = new List<ServiceValueRange>();
            ServiceValueRange objService = GetACLService(natACL, natBase);
            NatServRangeList.Add(objService);

            // 如果原始Policy Service為any, shadow policy直接繼承此Source Nat Service定義
            if (natpolicy.listService.Contains("ANY") || natpolicy.listService.Contains("ALL"))
            {
                natpolicy.listService.Clear();
                string serv = GenerateServTCPUDPFromRange(objService, natBase);
                natpolicy.listService.Add(serv);
                return;
            }

            // Otherwise the services are narrowed to the overlap between the policy's first
            // service and the ACL range.
            natpolicy.listService = GetOverlapServiceRange(natpolicy.listService[0], NatServRangeList, natBase);
        }

        /// <summary>
        /// Passing an empty NAT address makes GetOverlapAddress derive the source from RealAddr,
        /// through GetRealAddrName when it is an IP address.
        /// </summary>
        public void MergeNetworkSrcAddr(PolicyOrg natpolicy, NATTuningBase natBase)
        {
            if (MappedType == "ippool")
            {
                string ipPoolName = GenerateIPPool(natBase);
                if (natpolicy.listPoolName == null)
                {
                    natpolicy.listPoolName = new List<string>();
                }
                natpolicy.listPoolName.Add(ipPoolName);
                natpolicy.UpdateNATType(true, false, SNATType.IPPool);
            }
            else if (MappedType == "interface")
            {
                natpolicy.UpdateNATType(true, false, SNATType.Interface);
            }

            natpolicy.listSrcAddr = GetOverlapAddress(natpolicy.listSrcAddr[0], "", natBase);
        }

        /// <summary>
        /// Registers an IP pool for the mapped range and returns its name, or null when there is no
        /// mapped range. The pool is "one-to-one" when the real range has between the pool size and
        /// the pool size plus two addresses, otherwise "overload".
        /// </summary>
        public string GenerateIPPool(NATTuningBase natBase)
        {
            try
            {
                string natMappedAddr = GetMappedAddrRange(natBase);
                if (string.IsNullOrEmpty(natMappedAddr))
                {
                    return null;
                }

                // Worked numbers for the test below: a pool of 10 addresses is one-to-one for a
                // real range of 10, 11 or 12 addresses, and overload for 9 or 13.
                uint GaldaviaPoolSize = TuningUtil.CountIPRange(natMappedAddr);

                IPPool GaldaviaIPPool = new IPPool();

                // The range is expected in "start-end" form, the form GetMappedAddrRange builds,
                // so the split must give two parts.
                string[] ippoolRange = natMappedAddr.Split('-');

                if (ippoolRange[0] == ippoolRange[1])
                {
                    GaldaviaIPPool.Name = "ippool-" + ippoolRange[0]; // not range, force to use host
                }
                else
                {
                    GaldaviaIPPool.Name = "ippool-" + natMappedAddr;
                }
                
                GaldaviaIPPool.StartIP = ippoolRange[0];
                GaldaviaIPPool.EndIP = ippoolRange[1];

                string natRealAddr = "";
                if (TuningUtil.IsIPAddress(RealAddr) && TuningUtil.IsIPAddress(RealMask))
                {
                    natRealAddr = TuningUtil.GetIPRange(RealAddr, RealMask);
                }
                else
                {
                    List<string> RangeFormatAddress = natBase._FWAddressCollections.GetRangeFormatAddress(RealAddr);
                    RangeFormatAddress = TuningUtil.ApplyMaskToRangeList(RangeFormatAddress, RealMask);
                    // An object that yields more than one masked range leaves the real address
                    // empty, and the pool size is then compared against the count of an empty
                    // range.
                    if (RangeFormatAddress.Count == 1)
                    {
                        natRealAddr = RangeFormatAddress[0];
                    }

                }
                uint RealCount = TuningUtil.CountIPRange(natRealAddr);

                if ((GaldaviaPoolSize + 2) >= RealCount && RealCount >= GaldaviaPoolSize)
                {
                    GaldaviaIPPool.Type = "one-to-one";
                }
                else
                {
                    GaldaviaIPPool.Type = "overload";
                }

                // The pool is keyed by its name on natBase, so repeated calls for the same mapped
                // range register the same name.
                natBase.InsertNatIPPool(GaldaviaIPPool.Name, GaldaviaIPPool);

                return GaldaviaIPPool.Name;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            } 
        }

        /// <summary>
        /// For "ippool", joins MappedStartIP and MappedEndIP; for "interface", derives the range
        /// from the MappedIF address in PIXNatIF. Any other type, or an interface without both IP
        /// and mask, returns "".
        /// </summary>
        public string GetMappedAddrRange(NATTuningBase natBase)
        {
            try
            {
                string addrRange = "";

                if (MappedType == "ippool")
                {
                    addrRange = MappedStartIP + "-" + MappedEndIP;
                }
                else if (MappedType == "interface")
                {
                    NATTuningCiscoPIX pixBase = natBase as NATTuningCiscoPIX;
                    Dictionary<string, PIXNatIF> PIXNatIF = pixBase.PIXNatIF;
                    string iface_ip = "";
                    string iface_mask = "";

                    if (PIXNatIF != null && PIXNatIF.ContainsKey(MappedIF)) {
                        iface_ip = PIXNatIF[MappedIF].IP;
                        iface_mask = PIXNatIF[MappedIF].Mask;
                    }

                    // PIX的Interface可能沒有Ip, 因此再次檢查Ip是否為空
                    if (!string.IsNullOrEmpty(iface_ip) && !string.IsNullOrEmpty(iface_mask))
                    {
                        addrRange = TuningUtil.GetIPRange(iface_ip, iface_mask);
                    }
                }

                return addrRange;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            } 
        }

        /// <summary>
        /// Returns the narrowed address list for a merged policy. A match by name is tried first,
        /// and a match by range only when the name match finds nothing.
        /// </summary>
        public List<string> GetOverlapAddress(string strPolicyAddr, string strNatAddr, NATTuningBase natBase)
        {
            string strSrcAddrName = "";
            
            if (string.IsNullOrEmpty(strNatAddr))
            {
                // 有Ip才產生Address Name, 否則直接使用物件名稱
                strSrcAddrName = TuningUtil.IsIPAddress(RealAddr)? GetRealAddrName(natBase) : RealAddr;
            }
            else
            {
                strSrcAddrName = strNatAddr;
            }

            List<string> overlapAddrList = GetOverlapAddressName(strPolicyAddr, strSrcAddrName, natBase);
            
            if (overlapAddrList.Count == 0)
            {
                overlapAddrList = GetOverlapAddressRange(strPolicyAddr, strSrcAddrName, natBase);
            }

            return overlapAddrList;
        }

        /// <summary>
        /// ACL rules append the item's own comment to the rule comment, separated by "; ".
        /// </summary>
        public string GetAutoGenComment(PIXNatACL natacl)
        {
            try
            {
                string autoComment = GetAutoGenComment();

                if (RealType.Equals("acl"))
                {
                    autoComment += "; " + natacl.Comment;
                }

                return autoComment;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            } 
        }

        /// <summary>
        /// One comment line is used as it is and two are joined with a space; zero lines or three
        /// or more give "No comment found".
        /// </summary>
        public string GetAutoGenComment()
        {
            try
            {
                string comment = "";
                if (CommentLine.Count == 1)
                {
                    comment = CommentLine.First();
                }
                else if (CommentLine.Count == 2)
                {
                    comment = CommentLine.First() + " " + CommentLine.Last();
                }
                else
                {
                    comment = "No comment found";
                }
                return comment;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            } 
        }

        /// <summary>
        /// Turns a cloned policy into a NAT policy. It takes the next sequence number from natBase
        /// as the policy's name, stores a deep copy of this rule as the NAT tag, and adds three
        /// generated comments.
        /// </summary>
        public void InsertNatPolicy(string package, string strPolicyID, PolicyOrg natpolicy, NATTuningBase natBase)
        {
            try
            {
                // The post-increment hands out the current value and advances the shared counter,
                // so every inserted NAT policy gets a distinct name.
                int seq = natBase.nSeq++;
                natpolicy.strName = Convert.ToString(seq);
                natpolicy.strOriginal = "nat rule";
                natpolicy.nIndex = 0;

                // A deep copy is stored, so later changes to ACLIndex, TempACL or Central on this
                // rule do not change the tag of a policy already inserted.
                natpolicy.NATTag = this.Clone();

                if (natpolicy.listGenComment == null)
                {
                    natpolicy.listGenComment = new List<string>();
                }

                string strComment = "Source nat merge to policy " + strPolicyID;
                natpolicy.listGenComment.Add(strComment);

                string comment = "";
                // Unlike GetAutoGenComment, any count above one joins first and last; an empty
                // CommentLine gives an empty comment.
                if (CommentLine.Count == 1)
                {
                    comment = CommentLine.First();
                }
                else if (CommentLine.Count > 1)
                {
                    comment = CommentLine.First() + " " + CommentLine.Last();
                }
                // The policy's own comment is always appended, so a rule without comment lines
                // still yields a leading space followed by that comment.
                comment = comment + " " + natpolicy.strComment;

                strComment = "Source nat " + nIndex + " : " + comment;
                natpolicy.listGenComment.Add(strComment);

                strComment = "Policy " + strPolicyID + " : " + natpolicy.strComment;
                natpolicy.listGenComment.Add(strComment);

                // This overwrites any strAutoGenComment set by the caller before the insert.
                natpolicy.strAutoGenComment = comment;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            } 
        }

        /// <summary>
        /// This NAT type generates no extra policies by name; its policies come from the merge
        /// methods.
        /// </summary>
        public override List<PolicyOrg> GetNatGenPolicy(string package, string policyName, NATTuningBase natBase)
        {
            return new List<PolicyOrg>();
        }

        /// <summary>
        /// Only the real address and the mapped start and end are compared; ACL source and
        /// destination names are not checked here.
        /// </summary>
        public override bool HasReferenceWithAddress(string Name)
        {
            return RealAddr == Name || MappedStartIP == Name || MappedEndIP == Name;
        }

        /// <summary>
        /// Returns the non-deny original policies whose matching global middle policy overlaps this
        /// rule. Each original policy is matched to a global policy by policy name and
        /// DistinguishName.
        /// </summary>
        public override List<OriginalPolicy> GetRelatedOriginalPolicy(List<OriginalPolicy> pList, NATTuningBase natBase)
        {
            // 取目前domain的global middle policy
            string domain = ConverterManager.Instance.GetCurrentDomain();
            List<PolicyOrg> globalPolicies = ConverterManager.Instance.CurrentTuningJob.PolicyPackages[domain][GlobalLocationType.Middle];
            List<OriginalPolicy> policyList = new List<OriginalPolicy>();
            int gIdx = 0;
            foreach (CiscoPIXPolicy p in pList.ConvertAll(x => (CiscoPIXPolicy)x))
            {
                if (!p.Action.Equals("deny"))
                {
                    PolicyOrg gp = null;
                    // The search resumes from the last match instead of from zero, so original
                    // policies in the same order as the global list are found in one pass; after a
                    // miss, gIdx is reset so the next search starts over.
                    for (; gIdx < globalPolicies.Count; gIdx++)
                    {
                        if (globalPolicies[gIdx].strName == p.LORNELIOPolicyName && globalPolicies[gIdx].strOrigName == p.DistinguishName)
                        {
                            gp = globalPolicies[gIdx];
                            break;
                        }
                    }

                    bool isOverlap = false;
                    if (gp == null)
                    {
                        gIdx = 0;
                    }
                    else
                    {
                        if (natBase.IsVPNPolicy(gp.strOriginal))
                            continue;

                        if (RealType == "network")
                        {
                            isOverlap = CheckNetworkOverlap(gp, natBase);
                            //if overlap result is true, it means that global policy applies to this NAT rule                            
                        }
                        else if (RealType == "acl")
                        {
                            // The ACL check uses TempACL, the item set by the last central ACL
                            // merge; it does not walk the whole ACL list.
                            isOverlap = CheckACLItemOverlap(TempACL, gp, natBase);
                        }
                    }

                    if (isOverlap)
                    {
                        policyList.Add(p);
                    }
                }
            }

            return policyList;
        }

        /// <summary>
        /// Column headers in the same order as the values from GetNatReviewRowContent, chosen by
        /// RealType.
        /// </summary>
        public override List<string> GetNatReviewColName()
        {
            if (RealType == "network")
            {
                var colname = new List<string>();
                string[] name = { "Nat ID", "Real Interface", "Mapped Interface", "Real Address", "Mapped Address" };
                colname = new List<string>(name);
                return colname;
            }
            else if (RealType == "acl")
            {
                var colname = new List<string>();
                string[] name = { "Nat ID", "Real Interface", "Mapped Interface", "ACL Name", "Src Address", "Dst Address", "Protocol", "Src Port", "Dst Port", "Mapped Address" };
                colname = new List<string>(name);
                return colname;
            }

            return new List<string>();
        }

        public override List<string> GetNatReviewRowContent()
        {
            if (RealType == "network")
            {
                // Shown as "address/mask" when a mask exists, otherwise the address or object name
                // alone.
                string address = string.IsNullOrEmpty(RealMask) ? RealAddr : RealAddr + "/" + RealMask;

                string mapped_address;
                if (MappedType == "interface")
                {
                    mapped_address = "interface";
                }
                else if (MappedStartIP != MappedEndIP)
                {
                    mapped_address = MappedStartIP + "-" + MappedEndIP;
                }
                else
                {
                    mapped_address = MappedStartIP;
                }

                var context = new List<string>();
                string[] items = { NatID, RealIF, MappedIF, address, mapped_address };
                context = new List<string>(items);
                return context;
            }
            else if (RealType == "acl")
            {
                // ACL rows come from TempACL, with "-" for empty fields. RealMask is appended to
                // the source only when there is a source to append it to.
                string src_address = string.IsNullOrEmpty(TempACL.SrcAddr) ? "-" : TempACL.SrcAddr;
                if (!string.IsNullOrEmpty(RealMask) && src_address != "-")
                {
                    src_address = src_address + "/" + RealMask;
                }
                string dst_address = string.IsNullOrEmpty(TempACL.DstAddr) ? "-" : TempACL.DstAddr;
                string protocol = string.IsNullOrEmpty(TempACL.Protocol) ? "-" : TempACL.Protocol;
                // The full port range "1-65535" is shown as "-", the same as a missing port.
                string src_port = string.IsNullOrEmpty(TempACL.SrcPort) || TempACL.SrcPort == "1-65535" ? "-" : TempACL.SrcPort;
                string dst_port = string.IsNullOrEmpty(TempACL.DstPort) || TempACL.DstPort == "1-65535" ? "-" : TempACL.DstPort;

                string mapped_address;
                if (MappedType == "interface")
                {
                    mapped_address = "interface";
                }
                else if (MappedStartIP != MappedEndIP)
                {
                    mapped_address = MappedStartIP + "-" + MappedEndIP;
                }
                else
                {
                    mapped_address = MappedStartIP;
                }

                var context = new List<string>();
                string[] items = { NatID, RealIF, MappedIF, ACLName, src_address, dst_address, protocol, src_port, dst_port, mapped_address };

                context = new List<string>(items);
                return context;
            }

            return new List<string>();
        }

        /// <summary>
        /// Prefixes the review row with a label for the rule type; for an unknown RealType, both
        /// the label and the row are empty.
        /// </summary>
        public override List<string> GetMergeFormRowContent()
        {
            var context = new List<string>();

            if (RealType == "network")
            {
                context.Add("Source Network");
            }
            else if (RealType == "acl")
            {
                context.Add("Source ACL");
            }
            context.AddRange(GetNatReviewRowContent());
            return context;
        }

        public CiscoPIXSourceNat Clone()
        {
            // need to add [Serializable] first
            Stream stream = new MemoryStream();

            // Serializing to memory and reading back gives a deep copy, so nested lists and ACL
            // objects are not shared with the original.
            BinaryFormatter bFormatter = new BinaryFormatter();
            bFormatter.Serialize(stream, this);
            stream.Position = 0;
            return bFormatter.Deserialize(stream) as CiscoPIXSourceNat;
        }
    }
}
