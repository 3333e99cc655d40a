/*
 * Shared machinery for folding NAT rules into firewall policies. A subclass fills NATCollection
 * with rules keyed by NAT type and then by package name. SetRelatedFWCollections must supply the
 * address and service collections before any Check, Insert or VIP method runs, because they all
 * read those fields. DoNatMerge walks a policy list, calls the overridable ApplyNatToPolicy for
 * each policy and reports progress, while ConvertNatToPolicy lets each rule of one type and
 * package produce derived policies. The overlap checks compare NAT and policy objects either by
 * flattened member names or by resolved address and service ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using DalneTec.Utils;
using System.Windows.Forms;

namespace DalneTec.Model.Tuning
{
    public abstract class NATTuningBase
    {
        /// <summary>
        /// Set only by SetRelatedFWCollections or a subclass; every overlap check and Insert method
        /// reads these, so they must be set first.
        /// </summary>
        public AddressALL _FWAddressCollections { get; protected set; }
        public ServiceALL _FWServiceCollections { get; protected set; }
        /// <summary>
        /// Outer key is NAT type, inner key is package name; GetValueByPK and ConvertNatToPolicy
        /// treat a missing type or package as having no rules.
        /// </summary>
        public Dictionary<NATType, Dictionary<string, List<BaseNAT>>> NATCollection { get; protected set; }
        public List<CentralNAT> _CentralNATTable { get; set; }
        /// <summary>
        /// Sequence counter for generated policies: the constructor sets it to 100000, and
        /// CreatePolicyToActivateSrcNatVIP resets it to 100001 before numbering its policies.
        /// </summary>
        public int nSeq;
        /// <summary>
        /// Starts at zero; nothing in this class advances it.
        /// </summary>
        public int nCentralNatSeq;
        /// <summary>
        /// Maps the three merge-depth labels shown to the user onto NATMergeDepth values; any other
        /// label has no entry here.
        /// </summary>
        public static Dictionary<string, NATMergeDepth>
        NATMergeDepthMapping = new Dictionary<string, NATMergeDepth>() { { "Off", NATMergeDepth.Off }, { "Object Names", NATMergeDepth.Name }, { "Object Values", NATMergeDepth.Content } };

        /// <summary>
        /// The configuration argument is not read here; subclasses use it to build NATCollection.
        /// </summary>
        public NATTuningBase(NATConfigurationCollection natConfig)
        {
            nSeq = 100000; /// depend on policy sequence Unique start sequence extend for nat rule as policy 
            nCentralNatSeq = 0;
        }

        /// <summary>
        /// The default returns an empty list, so DoNatMerge on a subclass that does not override
        /// this yields no policies.
        /// </summary>
        public virtual List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy)
        {
            return new List<PolicyOrg>();
        }

        /// <summary>
        /// Returns, in input order, the concatenation of what ApplyNatToPolicy yields for each
        /// policy. Expects the current convert job to be a ConvertJob, and turns its progress bar
        /// on for the loop and off afterwards.
        /// </summary>
        public virtual List<PolicyOrg> DoNatMerge(string package, List<PolicyOrg> pList)
        {
            List<PolicyOrg> retList = new List<PolicyOrg>();
            int i = 0;
            ConvertJob convertJob = ConverterManager.Instance.CurrentConvertJob as ConvertJob;
            convertJob.ShowConversionProgress = true;
            foreach (PolicyOrg p in pList)
            {
                string info;
                int percentage;
                info = GetDisplayInfo(i, pList.Count);
                convertJob.SetConvertJobInfo(info);
                // The percentage uses the index before it is incremented: with 4 policies the bar
                // shows 0, 25, 50, 75 and never 100. An empty list skips the loop, so no division
                // by zero occurs.
                percentage = 100 * (i++) / pList.Count;
                convertJob.SetConversionProgress(percentage);

                //global scope
                List<PolicyOrg> pNatList = ApplyNatToPolicy(package, p);
                retList.AddRange(pNatList);
            }

            //restore the progress bar
            convertJob.ShowConversionProgress = false;

            return retList;
        }

        /// <summary>
        /// The default adds nothing and returns the merged list unchanged; subclasses append extra
        /// policies here.
        /// </summary>
        public virtual List<PolicyOrg> AppendExtraPolicy(List<PolicyOrg>OriginalList, List<PolicyOrg> MergedList)
        {
            return MergedList;
        }

        /// <summary>
        /// Builds one deny policy per external interface. Each lists every local VIP with source
        /// NAT enabled that no policy in OutputPolicy names as a destination address, so such VIPs
        /// are still referenced. The input list itself is not modified.
        /// </summary>
        public List<PolicyOrg> CreatePolicyToActivateSrcNatVIP(List<PolicyOrg> OutputPolicy)
        {
            var tmpList = new List<PolicyOrg>();
            var ExtIf_VIPNames = new Dictionary<String, List<String>>();

            foreach (var v in _FWAddressCollections.VIPC.FWCollection[ScopeType.Local])
            {
                if (v.Value.NatSrcVIP == "enable" && !UsedByAnyPolicy(OutputPolicy, v.Value.Name))
                {
                    if (!ExtIf_VIPNames.ContainsKey(v.Value.ExtInterface))
                    {
                        ExtIf_VIPNames.Add(v.Value.ExtInterface, new List<string>());
                    }

                    ExtIf_VIPNames[v.Value.ExtInterface].Add(v.Value.Name);
                }
            }

            //set seq beyond existing policies
            nSeq = 100001;
            // Example: unused VIPs A and B on port1 and C on port2 give two policies, seq 100001
            // holding A and B and seq 100002 holding C; numbering follows the order in which
            // interfaces were first added.
            foreach (var n in ExtIf_VIPNames)
            {
                var Policy = CreateDummyPolicyForVIP(nSeq++, n.Key, n.Value);
                tmpList.Add(Policy);
            }

            return tmpList;
        }

        /// <summary>
        /// The policy is named after its sequence number as text. Its source interface is the VIPs'
        /// external interface, and its destination list is the passed VIP name list itself,
        /// assigned by reference; traffic logging is enabled.
        /// </summary>
        private PolicyOrg CreateDummyPolicyForVIP(int seqno, string ExtIntf, List<string> VIPNames)
        {
            var pOrg = new PolicyOrg(seqno, GlobalLocationType.Middle);
            pOrg.strName = Convert.ToString(pOrg.nIndex);
            pOrg.listSrcIntf = new List<string>{ExtIntf};
            pOrg.listDstIntf = new List<string> { "any" };
            pOrg.listSrcAddr = new List<string> { "all" };
            pOrg.listDstAddr = VIPNames;
            pOrg.listService = new List<string> { "ALL" };
            pOrg.strLogTraffic = "enable";
            pOrg.strSchedule = "always";
            pOrg.strStatus = "enable";
            pOrg.strAction = "deny";
            pOrg.strOriginal = "firewall rule";
            pOrg.strComment = "This policy is auto-generated by BranoRex to activate static-NAT VIPs that are not referenced in other policies.";
            pOrg.strAutoGenComment = pOrg.strComment;

            return pOrg;
        }

        /// <summary>
        /// Matches exact names in each policy's destination list only; address groups are not
        /// expanded here.
        /// </summary>
        private bool UsedByAnyPolicy(List<PolicyOrg> OutputPolicy, string VIPName)
        {
            foreach (var p in OutputPolicy)
            {
                if (p.listDstAddr.Contains(VIPName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks up a rule by nIndex within one type and package. Returns null when the type,
        /// package or index is absent, and the first match if indexes repeat.
        /// </summary>
        public BaseNAT GetValueByPK(string package, int PK, NATType ntp)
        {
            if (this.NATCollection.ContainsKey(ntp) && this.NATCollection[ntp].ContainsKey(package))
            {
                var target = NATCollection[ntp][package];

                BaseNAT n = target.Find(p => p.nIndex == PK);
                return n;
            }

            return null;
        }

        public void SetRelatedFWCollections(AddressALL addr, ServiceALL serv)
        {
            _FWAddressCollections = addr;
            _FWServiceCollections = serv;
        }

        /// <summary>
        /// This and the next two checks compare the policy origin tag exactly and case-sensitively;
        /// a null argument throws.
        /// </summary>
        public bool IsFirewallPolicy(String Original)
        {
            return Original.Equals("firewall rule");
        }

        public bool IsNatPolicy(string Original)
        {
            return Original.Equals("nat rule");
        }

        public bool IsVPNPolicy(string Original)
        {
            return Original.Equals("vpn rule");
        }

        /// <summary>
        /// True when the two objects, each flattened through FlatAddress into member names, share
        /// at least one name; if either flattens to nothing the result is false.
        /// </summary>
        public bool CheckAddressName(string NatAddr, string PolicyAddr)
        {
            List<string> rNatAddrNames = new List<string>();
            rNatAddrNames = _FWAddressCollections.FlatAddress(NatAddr);
            List<string> rPolicyAddrNames = new List<string>();
            rPolicyAddrNames = _FWAddressCollections.FlatAddress(PolicyAddr);

            if (rNatAddrNames.Count > 0 && rPolicyAddrNames.Count > 0)
            {
                foreach (string lname in rNatAddrNames)
                {
                    if (rPolicyAddrNames.Contains(lname))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same flattening as CheckAddressName but returns every NAT-side name also
        /// present on the policy side, in NAT-side order, keeping NAT-side duplicates.
        /// </summary>
        public List<string> GetOverlapAddressName(string NatAddr, string PolicyAddr)
        {
            List<string> rNatAddrNames = new List<string>();
            rNatAddrNames = _FWAddressCollections.FlatAddress(NatAddr);
            List<string> rPolicyAddrNames = new List<string>();
            rPolicyAddrNames = _FWAddressCollections.FlatAddress(PolicyAddr);
            List<string> rlist = new List<string>();

            if (rNatAddrNames.Count > 0 && rPolicyAddrNames.Count > 0)
            {
                foreach (string lname in rNatAddrNames)
                {
                    if (rPolicyAddrNames.Contains(lname))
                    {
                        rlist.Add(lname);
                    }
                }
            }

            return rlist;
        }

        /// <summary>
        /// True as soon as any policy address matches by name; an empty list gives false without
        /// touching the collections.
        /// </summary>
        public bool CheckAddressName(string NatAddr, List<string> listPolicyAddr)
        {
            if (listPolicyAddr.Count == 0)
            {
                return false;
            }

            foreach (string strPolicyAddr in listPolicyAddr)
            {
                if (CheckAddressName(NatAddr, strPolicyAddr))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Compares by resolved value instead of name. Both objects go through
        /// GetRangeFormatAddress and match when TuningUtil.CheckListRangeOverlap reports a positive
        /// result, so two differently named objects covering the same IPs match.
        /// </summary>
        public bool CheckAddressContent(string NatAddr, string PolicyAddr)
        {
            List<string> rNatAddrNames = new List<string>();
            rNatAddrNames = _FWAddressCollections.GetRangeFormatAddress(NatAddr);
            List<string> rPolicyAddrNames = new List<string>();
            rPolicyAddrNames = _FWAddressCollections.GetRangeFormatAddress(PolicyAddr);

            if (rNatAddrNames.Count > 0 && rPolicyAddrNames.Count > 0)
            {
                int res = TuningUtil.CheckListRangeOverlap(rNatAddrNames, rPolicyAddrNames, true);

                if (res > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Stops at the first policy address whose ranges overlap the NAT address; an empty list
        /// gives false.
        /// </summary>
        public bool CheckAddressContent(string NatAddr, List<string> listPolicyAddr)
        {
            if (listPolicyAddr.Count == 0)
            {
                return false;
            }

            foreach (string strPolicyAddr in listPolicyAddr)
            {
                if (CheckAddressContent(NatAddr, strPolicyAddr))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Service counterpart of CheckAddressName: both services are flattened through FlatService
        /// and tested for a shared member name.
        /// </summary>
        public bool CheckServiceName(string NatService, string PolicyService)
        {
            List<string> rNatServNames = new List<string>();
            rNatServNames = _FWServiceCollections.FlatService(NatService);
            List<string> rPolicyServNames = new List<string>();
            rPolicyServNames = _FWServiceCollections.FlatService(PolicyService);

            if (rNatServNames.Count > 0 && rPolicyServNames.Count > 0)
            {
                foreach (string lname in rNatServNames)
                {
                    if (rPolicyServNames.Contains(lname))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True at the first policy service sharing a flattened name; an empty list gives false.
        /// </summary>
        public bool CheckServiceName(string NatService, List<string> listPolicyService)
        {
            if (listPolicyService.Count == 0)
            {
                return false;
            }

            foreach (string strPolicyServ in listPolicyService)
            {
                if (CheckServiceName(NatService, strPolicyServ))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Service counterpart of CheckAddressContent: both services become ServiceValueRange lists
        /// and match when TuningUtil.GetListServiceOverlap returns at least one range.
        /// </summary>
        public bool CheckServiceContent(string NatService, string PolicyService)
        {
            List<ServiceValueRange> rPolicyServNames = new List<ServiceValueRange>();
            rPolicyServNames = _FWServiceCollections.GetRangeFormatService(PolicyService);
            List<ServiceValueRange> rNatServNames = new List<ServiceValueRange>();
            rNatServNames = _FWServiceCollections.GetRangeFormatService(NatService);

            if (rPolicyServNames.Count > 0 && rNatServNames.Count > 0)
            {
                List<ServiceValueRange> res = TuningUtil.GetListServiceOverlap(rNatServNames, rPolicyServNames);

                if (res.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// An empty list gives false; otherwise true at the first policy service whose ranges
        /// overlap.
        /// </summary>
        public bool CheckServiceContent(string NatService, List<string> listPolicyService)
        {
            if (listPolicyService.Count == 0)
            {
                return false;
            }

            foreach (string strPolicyService in listPolicyService)
            {
                if (CheckServiceContent(NatService, strPolicyService))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This and the other Insert methods add an object only when the matching sub-collection's
        /// CheckPKConstrain passes for the name, and otherwise do nothing. The caller gets no
        /// result saying which happened.
        /// </summary>
        public void InsertNatIPPool(string strPoolName, IPPool pool)
        {
            if (_FWAddressCollections.PoolC.CheckPKConstrain(strPoolName))
            {
                _FWAddressCollections.Add(strPoolName, pool);
            }
        }

        /// <summary>
        /// Deletes any pool with this name and then always adds the new one, so it replaces instead
        /// of skipping as InsertNatIPPool does.
        /// </summary>
        public void UpdateNatIPPool(string strPoolName, IPPool pool)
        {
            _FWAddressCollections.PoolC.Delete("PoolC", strPoolName);
            _FWAddressCollections.Add(strPoolName, pool); 
        }   

        public void InsertNatVIP(string strVIPName, VIP vip)
        {
            if (_FWAddressCollections.VIPC.CheckPKConstrain(strVIPName))
            {
                _FWAddressCollections.Add(strVIPName, vip);
            }
        }

        /// <summary>
        /// Returns the name of the first VIP from GetAllInOne whose external start, external end,
        /// mapped start and external interface all equal the given VIP's, or an empty string when
        /// none matches.
        /// </summary>
        public string CheckDuplicateVIP(VIP vip)
        {
            var all= _FWAddressCollections.VIPC.GetAllInOne();
            foreach (var ele in all)
            {
                if (ele.Value.ExtIPStart == vip.ExtIPStart && ele.Value.ExtIPEnd == vip.ExtIPEnd && ele.Value.MappedIPStart == vip.MappedIPStart && ele.Value.ExtInterface == vip.ExtInterface)
                {
                    return ele.Value.Name;
                }
            }

            return "";
        }

        public void InsertNatVIPGroup(string strVIPName, VIPGroup vipgrp)
        {
            if (_FWAddressCollections.VIPGrp.CheckPKConstrain(strVIPName))
            {
                _FWAddressCollections.Add(strVIPName, vipgrp);
            }
        }

        public void InsertNatAddressIP(string strAddrName, Address addr)
        {
            if (_FWAddressCollections.IC.CheckPKConstrain(strAddrName))
            {
                _FWAddressCollections.Add(strAddrName, addr);
            }
        }

        public void InsertNatAddressRange(string strAddrName, AddressRange addr)
        {
            if (_FWAddressCollections.RC.CheckPKConstrain(strAddrName))
            {
                _FWAddressCollections.Add(strAddrName, addr);
            }
        }

        public void InsertNatAddressDomain(string strAddrName, AddressDomain addr)
        {
            if (_FWAddressCollections.DC.CheckPKConstrain(strAddrName))
            {
                _FWAddressCollections.Add(strAddrName, addr);
            }
        }

        public void InsertNatAddressGroup(string strAddrName, AddressGroup addr)
        {
            if (_FWAddressCollections.GC.CheckPKConstrain(strAddrName))
            {
                _FWAddressCollections.Add(strAddrName, addr);
            }
        }

        public void InsertNatServiceTCPUDP(string strServName, ServiceTCPUDP serv)
        {
            if (_FWServiceCollections.TUC.CheckPKConstrain(strServName))
            {
                _FWServiceCollections.Add(strServName, serv);
            }
        }

        public void InsertNatServiceICMP(string strServName, ServiceICMP serv)
        {
            if (_FWServiceCollections.ICMPC.CheckPKConstrain(strServName))
            {
                _FWServiceCollections.Add(strServName, serv);
            }
        }

        public void InsertNatServiceProtocol(string strServName, ServiceOther serv)
        {
            if (_FWServiceCollections.OTHERC.CheckPKConstrain(strServName))
            {
                _FWServiceCollections.Add(strServName, serv);
            }
        }

        public void InsertNatServiceGroup(string strServName, ServiceGroup serv)
        {
            if (_FWServiceCollections.GROUPC.CheckPKConstrain(strServName))
            {
                _FWServiceCollections.Add(strServName, serv);
            }
        }

        /// <summary>
        /// Readable label used in progress text. A NATType without a case here, including the type
        /// NATTuningSS registers, gets an empty string.
        /// </summary>
        public string GetNatTypeName(NATType ntp)
        {
            string strName = "";
            switch (ntp)
            {
                case NATType.CheckpointHideHost:
                    strName = ("Check Point hide host nat");
                    break;
                case NATType.CheckpointStaticHost:
                    strName = ("Check Point static host nat");
                    break;
                case NATType.CheckpointHideNetwork:
                    strName = ("Check Point hide network nat");
                    break;
                case NATType.CheckpointStaticNetwork:
                    strName = ("Check Point static network nat");
                    break;
                case NATType.CheckpointRule:
                    strName = ("Check Point rule nat");
                    break;
                case NATType.CiscoASADynamic:
                    strName = ("Cisco ASA dynamic nat");
                    break;
                case NATType.CiscoASAStatic:
                    strName = ("Cisco ASA static nat");
                    break;
                case NATType.CiscoASATwice:
                    strName = ("Cisco ASA twice nat");
                    break;
                case NATType.CiscoIOSDynamic:
                    strName = ("Cisco IOS dynamic nat");
                    break;
                case NATType.CiscoIOSStatic:
                    strName = ("Cisco IOS static nat");
                    break;
                case NATType.CiscoPIXDestination:
                    strName = ("Cisco PIX destination nat");
                    break;
                case NATType.CiscoPIXSource:
                    strName = ("Cisco PIX source nat");
                    break;
                case NATType.CiscoPIXNatExemption:
                    strName = ("Cisco PIX nat exemption");
                    break;
                case NATType.CiscoPIXStatic:
                    strName = ("Cisco PIX static nat");
                    break;
                case NATType.JunosDestination:
                    strName = ("Juniper Junos destination nat");
                    break;
                case NATType.JunosSource:
                    strName = ("Juniper Junos source nat");
                    break;
                case NATType.JunosStatic:
                    strName = ("Juniper Junos static nat");
                    break;
                case NATType.SonicwallRule:
                    strName = ("Sonicwall rule nat");
                    break;
                case NATType.PaloaltoRule:
                    strName = ("Paloalto rule nat");
                    break;
                case NATType.UnDefined:
                    strName = ("Undefine nat");
                    break;
            }

            return strName;
        }

        /// <summary>
        /// Builds text such as "Converting &lt;label&gt;(3/10) to policy..." from the type label
        /// and the position/count pair.
        /// </summary>
        public string GetDisplayInfo(NATType ntp, int nSeq, int nCount, BaseNAT Nat)
        {
            string strConvertInfo = "";
            string strType = GetNatTypeName(ntp);
            string nthEntry = nSeq.ToString() + "/" + nCount.ToString();
            strConvertInfo = "Converting " + strType + "(" + nthEntry + ") to policy...";

            return strConvertInfo;
        }

        /// <summary>
        /// Progress text for DoNatMerge, for example index 2 of 10 gives "Merging policy(2/10) with
        /// NAT rules..."; DoNatMerge passes a zero-based index.
        /// </summary>
        public string GetDisplayInfo(int nSeq, int nCount)
        {
            string strConvertInfo = "";
            string nthEntry = nSeq.ToString() + "/" + nCount.ToString();
            strConvertInfo = "Merging policy(" + nthEntry + ") with NAT rules...";

            return strConvertInfo;
        }

        /// <summary>
        /// Collects, in rule order, the policies that every rule of the given type in natPackage
        /// produces from one policy. Other packages under that type are skipped, and an unknown
        /// type yields an empty list.
        /// </summary>
        public List<PolicyOrg> ConvertNatToPolicy(string natPackage, PolicyOrg policy, NATType ntp)
        {
            List<PolicyOrg> listNatPolicy = new List<PolicyOrg>();
            try
            {
                
                if (!NATCollection.ContainsKey(ntp))
                {
                    return listNatPolicy;
                }

                //iterate every package,but only target the natPackage

                foreach (KeyValuePair<string, List<BaseNAT>> k1 in NATCollection[ntp])
                {
                    if (k1.Key != natPackage)
                    {
                        continue;
                    }
                    foreach (BaseNAT natRule in k1.Value)
                    {
                        List<PolicyOrg> listApplied = natRule.ApplyNatToPolicy(natPackage, policy, this);
                        if (listApplied.Count > 0)
                        {
                            foreach (PolicyOrg p in listApplied)
                            {
                                p.strPrevName = "";
                            }

                            listNatPolicy.AddRange(listApplied);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and rethrown, so an error in any single rule aborts
                // conversion of this policy.
                ConverterManager.Instance.CurrentLogger.Error("Generate Nat Policy Failed: " + ex.Message);
                throw ex;
            }

            return listNatPolicy;
        }

        /// <summary>
        /// Renames derived policies to a running number prefixed to the main policy name, counting
        /// from nSeq+1, and records the main name in strOrigName. For example, nSeq 0 and main name
        /// "7" give "17" and "27". The parameter hides the nSeq field, which stays unchanged.
        /// </summary>
        public void ReOrderNatPolicy(List<PolicyOrg> listNatPolicy, string strMainPolicyName, int nSeq)
        {
            string strSeqName = "";
            foreach (PolicyOrg p in listNatPolicy)
            {
                nSeq++;
                strSeqName = nSeq.ToString();
                p.strName = strSeqName + strMainPolicyName;
                p.strOrigName = strMainPolicyName;
            }
        }

        /// <summary>
        /// The default returns an empty list; subclasses that have original policy data override
        /// it.
        /// </summary>
        public virtual List<OriginalPolicy> GetAllOriginalPolicy(string Vdom)
        {
            return new List<OriginalPolicy>();
        }

        /// Check whether the firewall is in the list of scopemember of firewall
        public virtual bool CheckFirewallList(string nodeName)
        {
            return false;
        }

        /// Find the node's public ip address
        public virtual String GetFirewallPublicIP(string nodeName)
        {
            // The default returns the all-zero address for every node.
            return "0.0.0.0";
        }

        /// <summary>
        /// Each subclass supplies its own policy optimization and its own tip lookup.
        /// </summary>
        public abstract List<PolicyOrg> OptimizePolicy(string package, List<PolicyOrg> pList);
        public abstract List<string> GetTipsByName(List<string> names, string FWType);
    }
}
