/*
 * Supplies the shared machinery that turns NAT rules into firewall policies during a conversion
 * job. A derived class fills NATCollection, keyed by NAT type and then by package name.
 * SetRelatedFWCollections must supply the address and service collections before any comparator,
 * Insert or VIP helper runs, because all of them read those collections. DoNatMerge walks the
 * policy list, reports progress and hands each policy to the overridable ApplyNatToPolicy. An
 * override such as NATTuningSS.ApplyNatToPolicy calls ConvertNatToPolicy, which lets each stored
 * rule produce policies, and then ReOrderNatPolicy, which names those policies after the main
 * policy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public abstract class NATTuningBase
    {
        /// <summary>
        /// Address objects that the comparators expand and the Insert methods add to. This
        /// constructor does not set it; SetRelatedFWCollections assigns it.
        /// </summary>
        public AddressALL _FWAddressCollections { get; protected set; }
        public ServiceALL _FWServiceCollections { get; protected set; }

        //NATCollection's key is NATType, and value type is <string, List<BaseNAT>>
        //In this dictionary, key is pakcage name, value is BaseNAT list in package
        public Dictionary<NATType, Dictionary<string, List<BaseNAT>>> NATCollection { get; protected set; }
        /// <summary>
        /// Maps merge-depth labels to NATMergeDepth values. The table is static, so every instance
        /// shares one mutable dictionary.
        /// </summary>
        public static Dictionary<string, NATMergeDepth> NATMergeDepthMapping = new Dictionary<string, NATMergeDepth>
            {
                { "Off", NATMergeDepth.Off },
                { "Object Names", NATMergeDepth.Name },
                { "Object Values", NATMergeDepth.Content }
            };

        /// <summary>
        /// Sequence counter for generated policies. The constructor starts it at 100000.
        /// CreatePolicyToActivateSrcNatVIP resets it to 100001 before numbering its VIP policies,
        /// which leaves it one past the last number used.
        /// </summary>
        public int nSeq;

        //add for central nat
        public int nCentralNatSeq;
        public List<CentralNAT> _CentralNATTable { get; set; }

        /// <summary>
        /// Each derived class supplies its own optimization pass over a package's merged policies.
        /// </summary>
        public abstract List<PolicyOrg> OptimizePolicy(string package, List<PolicyOrg> pList);

        public abstract List<string> GetTipsByName(List<string> names, string FWType);

        /// <summary>
        /// natConfig is not used here. The constructor only seeds the two counters; the derived
        /// class fills NATCollection and SetRelatedFWCollections supplies the firewall collections.
        /// </summary>
        public NATTuningBase(NATConfigurationCollection natConfig)
        {
            nSeq = 100000;
            nCentralNatSeq = 0;
        }

        /// <summary>
        /// The default returns no policies, so if a subclass does not override it, DoNatMerge drops
        /// every input policy. Overrides return the NAT-derived policies together with the
        /// original.
        /// </summary>
        public virtual List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy)
        {
            return new List<PolicyOrg>();
        }

        /// <summary>
        /// Concatenates, in input order, the lists that ApplyNatToPolicy returns for each policy,
        /// so one input policy can become several output policies or none.
        /// </summary>
        public virtual List<PolicyOrg> DoNatMerge(string package, List<PolicyOrg> pList)
        {
            List<PolicyOrg> mergedPolicy = new List<PolicyOrg>();
            int nprogressindex=0;
            // Progress is shown on the current conversion job while the loop runs and is hidden
            // again once every policy has been merged.
            ConvertJob convertJob = ConverterManager.Instance.CurrentConvertJob as ConvertJob;
            convertJob.ShowConversionProgress = true;
            string infostr;
            foreach (PolicyOrg policy in pList)
            {
                infostr = GetDisplayInfo(nprogressindex, pList.Count);
                convertJob.SetConvertJobInfo(infostr);
                // The integer percentage is reported before each policy is processed. With 3
                // policies it reports 0, 33 and 66, never 100. An empty list skips the loop, so
                // the division never runs with a zero count.
                convertJob.SetConversionProgress(100 * nprogressindex / pList.Count);
                nprogressindex += 1;
                List<PolicyOrg> listNewPolicy = ApplyNatToPolicy(package, policy);
                mergedPolicy.AddRange(listNewPolicy);
            }
            convertJob.ShowConversionProgress = false;
            return mergedPolicy;
        }

        //for qlsa-2238 feature create policies to make sure central nat work.
        public virtual List<PolicyOrg> AppendExtraPolicy(List<PolicyOrg> OriginalList, List<PolicyOrg> MergedList)//besides vpn
        {
            // Returns the merged list object itself, unchanged.
            return MergedList;//for most other firewalls, no need to override this method
        }

        //collect all vips that are not referenced, generate one policy for each interface (if necessary)
        public List<PolicyOrg> CreatePolicyToActivateSrcNatVIP(List<PolicyOrg> OutputPolicy)
        {
            List<PolicyOrg> addedPolicy = new List<PolicyOrg>();

            //key: interface name, value: vip name list
            Dictionary<string, List<string>> ExtIntf2VIPs = new Dictionary<string, List<string>>();
            // Only VIPs in the local scope are considered. A VIP qualifies when its source NAT is
            // "enable" and no output policy names it directly among its destination addresses.
            // Qualifying VIPs are grouped by external interface.
            foreach (KeyValuePair<string, VIP> vip in _FWAddressCollections.VIPC.FWCollection[ScopeType.Local])
            {
                //for simplicity, only consider active vips
                if (vip.Value.NatSrcVIP == "enable" && !UsedByAnyPolicy(OutputPolicy, vip.Value.Name))
                {
                    if (!ExtIntf2VIPs.ContainsKey(vip.Value.ExtInterface))
                    {
                        ExtIntf2VIPs.Add(vip.Value.ExtInterface, new List<string>());
                    }
                    ExtIntf2VIPs[vip.Value.ExtInterface].Add(vip.Value.Name);
                }
            }
            // Numbering restarts at 100001 on every call and gives one policy per external
            // interface. For example, two interfaces get 100001 and 100002, and nSeq is left at
            // 100003.
            nSeq = 100001;
            foreach (KeyValuePair<string, List<string>> kvp in ExtIntf2VIPs)
            {
                PolicyOrg newpolicy = CreateDummyPolicyForVIP(nSeq++, kvp.Key, kvp.Value);
                addedPolicy.Add(newpolicy);
            }

            return addedPolicy;
        }

        //default values
        private PolicyOrg CreateDummyPolicyForVIP(int seqno, string ExtIntf, List<string> VIPNames)
        {
            //6 important fields: Name, src intf, dst intf, src addr, dst addr, service
            PolicyOrg p = new PolicyOrg(seqno, GlobalLocationType.Middle);

            //6 important feilds
            p.strName = Convert.ToString(p.nIndex);
            // The policy covers traffic that enters on the VIP's external interface, from any
            // source address to the grouped VIPs, for any service. The deny action means it admits
            // no traffic while still referencing the VIPs.
            p.listSrcIntf = new List<string> { ExtIntf };
            p.listDstIntf = new List<string> { "any" };
            p.listSrcAddr = new List<string> { "all" };
            // Uses the caller's list object rather than a copy, so later changes to that list
            // appear in this policy.
            p.listDstAddr = VIPNames;
            p.listService = new List<string> { "ALL" };

            //misc
            p.strLogTraffic = "enable";
            p.strSchedule = "always";
            p.strStatus = "enable";
            p.strAction = "deny";
            // The tag marks the policy as a firewall rule, so IsFirewallPolicy returns true for
            // these generated policies.
            p.strOriginal = "firewall rule";
            p.strComment = "This policy is auto-generated by BranoRex to activate static-NAT VIPs that are not referenced in other policies.";
            p.strAutoGenComment = "This policy is auto-generated by BranoRex to activate static-NAT VIPs that are not referenced in other policies.";
            return p;
        }

        /// <summary>
        /// Matches the VIP name exactly and checks only each policy's destination list. A VIP
        /// reached through a group, or named only in a source list, does not count as used.
        /// </summary>
        private bool UsedByAnyPolicy(List<PolicyOrg> OutputPolicy, string VIPName)
        {
            foreach (PolicyOrg p in OutputPolicy)
            {
                if (p.listDstAddr.Contains(VIPName))
                {
                    return true;
                }              
            }
            return false;
        }

        /// <summary>
        /// Returns the stored rule of that type and package whose nIndex equals PK. The result is
        /// null when the type, the package or a matching index is missing. If several rules share
        /// the index, the first in list order wins.
        /// </summary>
        public BaseNAT GetValueByPK(string package, int PK, NATType ntp)
        {
            if (NATCollection.ContainsKey(ntp) && NATCollection[ntp].ContainsKey(package))
            {
                List<BaseNAT> listBaseNAT = NATCollection[ntp][package];
                return listBaseNAT.Find(p => (p.nIndex == PK));
            }
            return null;
        }

        /// <summary>
        /// Must run before the comparator, Insert and VIP methods, because all of them dereference
        /// these two collections.
        /// </summary>
        public void SetRelatedFWCollections(AddressALL addr, ServiceALL serv)
        {
            _FWAddressCollections = addr;
            _FWServiceCollections = serv;
        }

        #region NATComparator

        /// <summary>
        /// This check and the two below compare a policy's strOriginal tag exactly and
        /// case-sensitively. A null argument throws instead of returning false.
        /// </summary>
        public Boolean IsFirewallPolicy(String Original)
        {
            return Original.Equals("firewall rule");
        }

        public Boolean IsNatPolicy(String Original)
        {
            return Original.Equals("nat rule");
        }

        public Boolean IsVPNPolicy(String Original)
        {
            return Original.Equals("vpn rule");
        }

        /// <summary>
        /// Checks overlap by name. Both names are expanded with FlatAddress, and the result is true
        /// as soon as any member of the NAT expansion appears in the policy expansion. If either
        /// expansion is empty, the result is false.
        /// </summary>
        public Boolean CheckAddressName(String NatAddr, String PolicyAddr)
        {
            List<String> listNatAddr = _FWAddressCollections.FlatAddress(NatAddr);
            List<String> listPolicyAddr = _FWAddressCollections.FlatAddress(PolicyAddr);
            if (listNatAddr.Count > 0 && listPolicyAddr.Count > 0)
            {
                foreach (String strNatAddr in listNatAddr)
                {
                    if (listPolicyAddr.Contains(strNatAddr))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Expands both names the same way as CheckAddressName but collects every NAT-side member
        /// that is also on the policy side, in NAT-side order. Duplicates in the NAT expansion are
        /// kept.
        /// </summary>
        public List<string> GetOverlapAddressName(string NatAddr, string PolicyAddr)
        {
            List<String> listNatAddr = _FWAddressCollections.FlatAddress(NatAddr);
            List<String> listPolicyAddr = _FWAddressCollections.FlatAddress(PolicyAddr);
            List<String> listResult = new List<string>();
            if (listNatAddr.Count > 0 && listPolicyAddr.Count > 0)
            {
                foreach (String strNatAddr in listNatAddr)
                {
                    if (listPolicyAddr.Contains(strNatAddr))
                    {
                        listResult.Add(strNatAddr);
                    }
                }
            }
            return listResult;
        }

        /// <summary>
        /// True when the NAT address overlaps by name with any entry in the policy list. An empty
        /// list gives false.
        /// </summary>
        public Boolean CheckAddressName(String NatAddr, List<String> listPolicyAddr)
        {
            if (listPolicyAddr.Count == 0)
            {
                return false;
            }
            foreach (String strPolicyAddr in listPolicyAddr)
            {
                if (CheckAddressName(NatAddr, strPolicyAddr))
                {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Checks overlap by value. Both names are converted to range strings, and a positive
        /// result from TuningUtil.CheckListRangeOverlap counts as overlap. So two differently named
        /// objects that cover shared addresses still match, while an empty conversion on either
        /// side gives false.
        /// </summary>
        public Boolean CheckAddressContent(String NatAddr, String PolicyAddr)
        {
            List<String> listNatAddr = new List<String>();
            listNatAddr = _FWAddressCollections.GetRangeFormatAddress(NatAddr);
            List<String> listPolicyAddr = new List<String>();
            listPolicyAddr = _FWAddressCollections.GetRangeFormatAddress(PolicyAddr);
            if (listNatAddr.Count > 0 && listPolicyAddr.Count > 0)
            {
                int nResult = TuningUtil.CheckListRangeOverlap(listNatAddr, listPolicyAddr, true);
                if (nResult > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Applies CheckAddressContent to each policy address in turn and stops at the first
        /// overlap. An empty list gives false.
        /// </summary>
        public Boolean CheckAddressContent(String NatAddr, List<String> listPolicyAddr)
        {
            if (listPolicyAddr.Count == 0)
            {
                return false;
            }
            foreach (String strPolicyAddr in listPolicyAddr)
            {
                if (CheckAddressContent(NatAddr, @strPolicyAddr))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Service counterpart of CheckAddressName: expands both names with FlatService and returns
        /// true on the first shared member. An empty expansion on either side gives false.
        /// </summary>
        public Boolean CheckServiceName(String NatService, String PolicyService)
        {
            List<String> listNatService = new List<String>();
            listNatService = _FWServiceCollections.FlatService(NatService);
            List<String> listPolicyService = new List<String>();
            listPolicyService = _FWServiceCollections.FlatService(PolicyService);
            if (listNatService.Count > 0 && listPolicyService.Count > 0)
            {
                foreach (String strNatService in listNatService)
                {
                    if (listPolicyService.Contains(strNatService))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when the NAT service shares a flattened member with any policy service. An empty
        /// list gives false.
        /// </summary>
        public Boolean CheckServiceName(String NatService, List<String> listPolicyService)
        {
            if (listPolicyService.Count == 0)
            {
                return false;
            }
            foreach (String strPolicyService in listPolicyService)
            {
                if (CheckServiceName(NatService, @strPolicyService))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks service overlap by value. Overlap exists when TuningUtil.GetListServiceOverlap
        /// returns at least one range for the two converted range lists.
        /// </summary>
        public Boolean CheckServiceContent(String NatService, String PolicyService)
        {
            List<ServiceValueRange> listPolicyService = new List<ServiceValueRange>();
            listPolicyService = _FWServiceCollections.GetRangeFormatService(PolicyService);
            List<ServiceValueRange> listNatService = new List<ServiceValueRange>();
            listNatService = _FWServiceCollections.GetRangeFormatService(NatService);
            if (listPolicyService.Count > 0 && listNatService.Count > 0)
            {
                List<ServiceValueRange> listResult = TuningUtil.GetListServiceOverlap(listNatService, listPolicyService);
                if (listResult.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Stops at the first policy service that overlaps by value. An empty list gives false.
        /// </summary>
        public Boolean CheckServiceContent(String NatService, List<String> listPolicyService)
        {
            if (listPolicyService.Count == 0)
            {
                return false;
            }
            foreach (String strPolicyService in listPolicyService)
            {
                if (CheckServiceContent(NatService, @strPolicyService))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region ObjectConvert

        /// <summary>
        /// Like every Insert method below, this adds the object only when the matching collection's
        /// CheckPKConstrain accepts the name. Otherwise the call does nothing and reports nothing.
        /// </summary>
        public void InsertNatIPPool(String strPoolName, IPPool pool)
        {
            if (_FWAddressCollections.PoolC.CheckPKConstrain(strPoolName))
            {
                _FWAddressCollections.Add(strPoolName, pool);
            }
        }

        /// <summary>
        /// Deletes any pool under the name first and then adds without checking, so the new pool
        /// replaces the old one.
        /// </summary>
        public void UpdateNatIPPool(String strPoolName, IPPool pool)
        {
            _FWAddressCollections.PoolC.Delete("PoolC", strPoolName);
            _FWAddressCollections.Add(strPoolName, pool);
        }

        public void InsertNatVIP(String strVIPName, VIP vip)
        {
            if (_FWAddressCollections.VIPC.CheckPKConstrain(strVIPName))
            {
                _FWAddressCollections.Add(strVIPName, vip);
            }
        }

        /// <summary>
        /// Looks for an existing VIP with the same external start and end, mapped start and
        /// external interface. The mapped end and the name are not compared. Returns the name of
        /// the first match, or an empty string when nothing matches.
        /// </summary>
        public string CheckDuplicateVIP(VIP vip)
        {
            Dictionary<string, VIP> vips = _FWAddressCollections.VIPC.GetAllInOne();
            foreach (KeyValuePair<string, VIP> kvp in vips)
            {
                if ((kvp.Value.ExtIPStart == vip.ExtIPStart) && (kvp.Value.ExtIPEnd == vip.ExtIPEnd) && (kvp.Value.MappedIPStart == vip.MappedIPStart) && (kvp.Value.ExtInterface == vip.ExtInterface))
                {
                    return kvp.Value.Name;
                }
            }
            return "";
        }

        public void InsertNatVIPGroup(String strVIPName, VIPGroup vipgrp)
        {
            if (_FWAddressCollections.VIPGrp.CheckPKConstrain(strVIPName))
            {
                _FWAddressCollections.Add(strVIPName, vipgrp);
            }
        }

        public void InsertNatAddressIP(String strAddrName, Address addr)
        {
            if (_FWAddressCollections.IC.CheckPKConstrain(strAddrName))
            {
                _FWAddressCollections.Add(strAddrName, addr);
            }
        }

        public void InsertNatAddressRange(String strAddrName, AddressRange addr)
        {
            if (_FWAddressCollections.RC.CheckPKConstrain(strAddrName))
            {
                _FWAddressCollections.Add(strAddrName, addr);
            }
        }

        public void InsertNatAddressDomain(String strAddrName, AddressDomain addr)
        {
            if (_FWAddressCollections.DC.CheckPKConstrain(strAddrName))
            {
                _FWAddressCollections.Add(strAddrName, addr);
            }
        }

        public void InsertNatAddressGroup(String strAddrName, AddressGroup addr)
        {
            if (_FWAddressCollections.GC.CheckPKConstrain(strAddrName))
            {
                _FWAddressCollections.Add(strAddrName, addr);
            }
        }

        public void InsertNatServiceTCPUDP(String strServName, ServiceTCPUDP serv)
        {
            if (_FWServiceCollections.TUC.CheckPKConstrain(strServName))
            {
                _FWServiceCollections.Add(strServName, serv);
            }
        }

        public void InsertNatServiceICMP(String strServName, ServiceICMP serv)
        {
            if (_FWServiceCollections.ICMPC.CheckPKConstrain(strServName))
            {
                _FWServiceCollections.Add(strServName, serv);
            }
        }

        public void InsertNatServiceProtocol(String strServName, ServiceOther serv)
        {
            if (_FWServiceCollections.OTHERC.CheckPKConstrain(strServName))
            {
                _FWServiceCollections.Add(strServName, serv);
            }
        }

        public void InsertNatServiceGroup(String strServName, ServiceGroup serv)
        {
            if (_FWServiceCollections.GROUPC.CheckPKConstrain(strServName))
            {
                _FWServiceCollections.Add(strServName, serv);
            }
        }

        #endregion

        #region NATConvert

        /// <summary>
        /// Get NAT type full name
        /// </summary>
        /// <param name="ntp"></param>
        /// <returns></returns>
        public string GetNatTypeName(NATType ntp)
        {
            string natTypeName = "";
            // Types without a case here, such as NATType.StoneSoftRule used by NATTuningSS, keep
            // the empty name.
            switch (ntp)
            {
                case NATType.CheckpointHideHost:
                    natTypeName = "Check Point hide host nat";
                    break;
                case NATType.CheckpointStaticHost:
                    natTypeName = "Check Point static host nat";
                    break;
                case NATType.CheckpointHideNetwork:
                    natTypeName = "Check Point hide network nat";
                    break;
                case NATType.CheckpointStaticNetwork:
                    natTypeName = "Check Point static network nat";
                    break;
                case NATType.CheckpointRule:
                    natTypeName = "Check Point rule nat";
                    break;
                case NATType.CiscoASADynamic:
                    natTypeName = "Cisco ASA dynamic nat";
                    break;
                case NATType.CiscoASAStatic:
                    natTypeName = "Cisco ASA static nat";
                    break;
                case NATType.CiscoASATwice:
                    natTypeName = "Cisco ASA twice nat";
                    break;
                case NATType.CiscoIOSDynamic:
                    natTypeName = "Cisco IOS dynamic nat";
                    break;
                case NATType.CiscoIOSStatic:
                    natTypeName = "Cisco IOS static nat";
                    break;
                case NATType.CiscoPIXDestination:
                    natTypeName = "Cisco PIX destination nat";
                    break;
                case NATType.CiscoPIXSource:
                    natTypeName = "Cisco PIX source nat";
                    break;
                case NATType.CiscoPIXNatExemption:
                    natTypeName = "Cisco PIX nat exemption";
                    break;
                case NATType.CiscoPIXStatic:
                    natTypeName = "Cisco PIX static nat";
                    break;
                case NATType.JunosDestination:
                    natTypeName = "Juniper Junos destination nat";
                    break;
                case NATType.JunosSource:
                    natTypeName = "Juniper Junos source nat";
                    break;
                case NATType.JunosStatic:
                    natTypeName = "Juniper Junos static nat";
                    break;
                case NATType.SonicwallRule:
                    natTypeName = "Sonicwall rule nat";
                    break;
                case NATType.PaloaltoRule:
                    natTypeName = "Paloalto rule nat";
                    break;
                case NATType.UnDefined:
                    natTypeName = "Undefine nat";
                    break;
            }
            return natTypeName;
        }

        /// <summary>
        /// Get display information
        /// </summary>
        /// <param name="ntp"></param>
        /// <param name="nSeq"></param>
        /// <param name="nCount"></param>
        /// <param name="Nat"></param>
        /// <returns></returns>
        public string GetDisplayInfo(NATType ntp, int nSeq, int nCount, BaseNAT Nat)
        {
            // The Nat argument is not used. For example, UnDefined with 3 and 10 produces
            // "Converting Undefine nat(3/10) to policy...".
            string displayInfo = "";
            string natTypeName = GetNatTypeName(ntp);
            string natIndex = nSeq.ToString() + "/" + nCount.ToString();
            displayInfo = "Converting " + natTypeName + "(" + natIndex + ") to policy...";
            return displayInfo;
        }

        /// <summary>
        /// Progress text for DoNatMerge. DoNatMerge passes a zero-based index, so the first of 5
        /// policies reads "Merging policy(0/5) with NAT rules...".
        /// </summary>
        public string GetDisplayInfo( int nSeq, int nCount)
        {
            string displayInfo = "";
            string policyIndex = nSeq.ToString() + "/" + nCount.ToString();
            displayInfo = "Merging policy(" + policyIndex + ") with NAT rules...";
            return displayInfo;
        }

        /// <summary>
        /// Lets each stored rule of the given type in the named package apply itself to the policy,
        /// passing this object as context. The results are concatenated in rule order. A missing
        /// type or package yields an empty list.
        /// </summary>
        public List<PolicyOrg> ConvertNatToPolicy(string natPackage, PolicyOrg policy, NATType ntp)
        {
            try
            {
                List<PolicyOrg> lstPolicyOrg = new List<PolicyOrg>();
                if (!NATCollection.ContainsKey(ntp))
                {
                    return lstPolicyOrg;
                }
                foreach (KeyValuePair<string, List<BaseNAT>> kvp in NATCollection[ntp])
                {
                    if (kvp.Key != natPackage)
                    {
                        continue;
                    }
                    foreach (var nat in kvp.Value)
                    {
                        List<PolicyOrg> lstNatPolicy = nat.ApplyNatToPolicy(natPackage, policy, this);
                        if (lstNatPolicy.Count > 0)
                        {
                            foreach (PolicyOrg p in lstNatPolicy)
                            {
                                p.strPrevName = "";
                            }
                            lstPolicyOrg.AddRange(lstNatPolicy);
                        }
                    }
                }
                return lstPolicyOrg;
            }
            catch (Exception e)
            {
                // Failures are logged with the exception message and then rethrown to the caller.
                ConverterManager.Instance.CurrentLogger.Error("Generate Nat Policy Failed: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Names generated policies after the main policy with a rising numeric prefix. The counter
        /// is incremented before use, so with nSeq 0 and main name "web", two policies become
        /// "1web" and "2web", and both get strOrigName "web". The nSeq parameter is a copy that
        /// hides the field, so the field is not changed.
        /// </summary>
        public void ReOrderNatPolicy(List<PolicyOrg> listNatPolicy, string strMainPolicyName, int nSeq)
        {
            string strOriIndex = "";
            foreach (PolicyOrg p in listNatPolicy)
            {
                nSeq++;
                strOriIndex = (nSeq).ToString();
                p.strName = strOriIndex + strMainPolicyName;
                p.strOrigName = strMainPolicyName;
            }
        }

        /// <summary>
        /// This method and the two below are defaults that return an empty list, false or a
        /// placeholder address text until a subclass overrides them.
        /// </summary>
        public virtual List<OriginalPolicy> GetAllOriginalPolicy(string Vdom)
        {
            return new List<OriginalPolicy>();
        }

        public virtual bool CheckFirewallList(string nodeName)
        {
            return false;
        }

        public virtual string GetFirewallPublicIP(string nodeName)
        {
            return "0.0.0.0";
        }

        #endregion
    }
}
