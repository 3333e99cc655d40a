/*
 * Prepares Cisco IOS NAT settings for policy conversion. The constructor copies the dynamic and
 * static NAT lists into NATCollection, keyed by NAT type and then by entry name. It also keeps the
 * ACL, interface and zone maps for tooltips and reads the merge depths from the current Cisco
 * convert job. ApplyNatToPolicy expands one policy into the policies built from static NAT, then
 * those from dynamic NAT, with the original policy last. A static NAT entry picks a helper by its
 * direction and address kind, and can register a VIP and an address object on the tuning base,
 * returning their names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class NATTuningCiscoIOS : NATTuningBase
    {
        /// <summary>
        /// Identity converters: each lambda returns the same object typed as BaseNAT, so ConvertAll
        /// builds a new list that holds the original entries.
        /// </summary>
        static Converter<CiscoIOSDynamicNat,BaseNAT> ciosdynamic_converter = x => x;
        static Converter<CiscoIOSStaticNat, BaseNAT> ciosstatic_converter = x => x;

        #region -- Ctor --
        public NATTuningCiscoIOS(NATConfigurationCollection natConfig)
            : base(natConfig)
        {
            // An outer key is added only when its type has at least one entry, so a configuration
            // with no static entries has no CiscoIOSStatic key and readers must check ContainsKey.
            this.NATCollection = new Dictionary<NATType, Dictionary<string, System.Collections.Generic.List<BaseNAT>>>();

            foreach (var item in natConfig.IOSDynamic)
            {
                if (!this.NATCollection.ContainsKey(NATType.CiscoIOSDynamic))
                {
                    this.NATCollection[NATType.CiscoIOSDynamic] = new Dictionary<string, List<BaseNAT>>();
                }
                // Keys come from a dictionary, so Add cannot meet a duplicate name within one NAT
                // type.
                this.NATCollection[NATType.CiscoIOSDynamic].Add(item.Key, item.Value.ConvertAll(ciosdynamic_converter));
            }

            foreach (var item in natConfig.IOSStatic)
            {
                if (!this.NATCollection.ContainsKey(NATType.CiscoIOSStatic))
                {
                    this.NATCollection[NATType.CiscoIOSStatic] = new Dictionary<string, List<BaseNAT>>();
                }
                this.NATCollection[NATType.CiscoIOSStatic].Add(item.Key, item.Value.ConvertAll(ciosstatic_converter));
            }
            this.IOSNatACL = natConfig.IOSNatACL;
            this.IOSNatIF = natConfig.IOSNatIF;
            this.IOSNatZone = natConfig.IOSNatZone;
            this.IOSDynamic = natConfig.IOSDynamic;
            this.IOSStatic = natConfig.IOSStatic;
            this.IOSNatMergeDepth = new Dictionary<CiscoIOSNATType,NATMergeDepth>();

            // The current job must be a CiscoConvertJob; otherwise the as-cast yields null and
            // reading the merge depths on the next line throws.
            var job = ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob;
            this.IOSNatMergeDepth[CiscoIOSNATType.DynamicNat] = job.CiscoIOSDynamicNatMergeDepth;
            this.IOSNatMergeDepth[CiscoIOSNATType.StaticNat] = job.CiscoIOSStaticNatMergeDepth;
        }
        #endregion

        #region -- Apply --
        /// <summary>
        /// Result order is static-NAT policies, then dynamic-NAT policies, then the original
        /// policy. For example, two static matches and one dynamic match give four entries, with
        /// the original at index 3; only the natted ones are passed to ReOrderNatPolicy.
        /// </summary>
        public override List<Common.PolicyOrg> ApplyNatToPolicy(string package, Common.PolicyOrg policy)
        {
            try
            {
                #region read
               
                List<Common.PolicyOrg> listPolicy = new List<Common.PolicyOrg>();

                //Apply static nat
                List<PolicyOrg> nattedPolicy_static = this.ConvertNatToPolicy(package, policy, NATType.CiscoIOSStatic);
                listPolicy.AddRange(nattedPolicy_static);
             
                //Apply dynamic nat
                List<PolicyOrg> nattedPolicy_dynamic = this.ConvertNatToPolicy(package, policy, NATType.CiscoIOSDynamic);
                listPolicy.AddRange(nattedPolicy_dynamic);

                // Called before the original is appended, so only the generated policies are
                // handed over for reordering.
                ReOrderNatPolicy(listPolicy, policy.strName, 0);

                listPolicy.Add(policy);

                #endregion

                return listPolicy;

            }
            catch(Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Apply Cisco IOS Nat to Policy Failed: " + ex.Message);
                throw ex;
            }
        }

        public override List<Common.PolicyOrg> AppendExtraPolicy(List<PolicyOrg> OriginalList, List<PolicyOrg> MergedList)
        {
            // Central NAT merge needs both a version of v51 or later and the job flag; below v51
            // the && short-circuits and the CiscoConvertJob cast is never evaluated.
            bool bEnableCentralNAT = (ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= GaldaviaOSVersion.v51 && (ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob).EnableCentralNATMerge);

            if (!bEnableCentralNAT)
            {
                // Without central NAT, the policies that activate source NAT VIPs are appended to
                // the end of the same MergedList instance, which is then returned.
                var s = CreatePolicyToActivateSrcNatVIP(MergedList);
                MergedList.AddRange(s);
            }
             
            return MergedList;
        }

        public override List<Common.PolicyOrg> OptimizePolicy(string package,List<PolicyOrg> pList)
        {
            // The optimizer receives this tuning object along with the list, so it can read the
            // IOS maps and merge depths kept here.
            IOSPolicyOptimizer optimizer = new IOSPolicyOptimizer( pList,this);
            List<PolicyOrg> optimizedList = optimizer.OptimizePolicy();
            
            return optimizedList;
        }

        #endregion

        #region -- Tooltip --
        /// <summary>
        /// FWType selects which source supplies the tips; a null name list or an FWType matching
        /// none of the four cases gives an empty list.
        /// </summary>
        public override List<string> GetTipsByName(List<string> names, string FWType)
        {
            List<string> tips = new List<string>();

            if (names == null)
            {
                return tips;
            }

            if (FWType.Equals("NatAddress"))
            {
                tips = this._FWAddressCollections.GetToolTipString(names);
            }
            else if (FWType.Equals("NatService"))
            {
                tips = this._FWServiceCollections.GetToolTipString(names);
            }
            else if (FWType.Equals("NatInterface"))
            {
                foreach (string item in names)
                {
                    if (string.IsNullOrEmpty(item))
                        continue;
                    // Names are trimmed before lookup; blank or unknown names add no tip, so the
                    // result can be shorter than the input.
                    string name = item.Trim();

                    // Interfaces are checked before zones, so a name present in both yields only
                    // the interface tip.
                    if (this.IOSNatIF.ContainsKey(name))
                    {
                        string tip = string.Format("{0} {1}： {2}/{3}", "Interface",
                            this.IOSNatIF[name].MappedName, this.IOSNatIF[name].IP, this.IOSNatIF[name].Mask);

                        tips.Add(tip);
                    }
                    else if (this.IOSNatZone.ContainsKey(name))
                    {
                        // The zone tip lists the zone's original interface names separated by
                        // single spaces.
                        string tip = string.Format("{0} {1}： {2}", "Zone", this.IOSNatZone[name].Name,
                                                        string.Join(" ", this.IOSNatZone[name].listOrigIF.ToArray()));
                        tips.Add(tip);
                    }
                  
                }
            }
            else if (FWType.Equals("NatACLName"))
            {
                foreach (string item in names)
                {
                    if (string.IsNullOrEmpty(item))
                        continue;
                    string name = item.Trim();

                    if (!this.IOSNatACL.ContainsKey(name)) continue;
                    // One ACL name can map to several entries, and each adds its own
                    // AutoGenComment, so a single name may produce many tips.
                    foreach (IOSNatACL natacl in this.IOSNatACL[name])
                    {
                        tips.Add(natacl.AutoGenComment);
                    }

                }
            }
            return tips;
        }
        #endregion

        /// <summary>
        /// ACL entries grouped by ACL name; read by the NatACLName tooltips.
        /// </summary>
        public Dictionary<string, List<IOSNatACL>> IOSNatACL { get; set; }
        public Dictionary<string, IOSNatIF> IOSNatIF { get; set; }
        public Dictionary<string, IOSNatZone> IOSNatZone { get; set; }
        public Dictionary<string, List<CiscoIOSDynamicNat>> IOSDynamic { get; set; }
        public Dictionary<string, List<CiscoIOSStaticNat>> IOSStatic { get; set; }
        /// <summary>
        /// Merge depth per IOS NAT kind, filled by the constructor from the convert job.
        /// </summary>
        public Dictionary<CiscoIOSNATType, NATMergeDepth> IOSNatMergeDepth { get; set; }
    }

    /// <summary>
    /// One entry of a NAT ACL; AutoGenComment is the text shown as its tooltip.
    /// </summary>
    public class IOSNatACL
    {
        public string ACLName { get; set; }
        public string Action { get; set; }
        public string Log { get; set; }
        public string Status { get; set; }
        public string Schedule{ get; set; }
        public string Comment { get; set; }
        public string AutoGenComment { get; set; }

        public string Service { get; set; }
        public string SrcAddr { get; set; }
        public string DstAddr { get; set; }
    }

    /// <summary>
    /// Interface data for tooltips: MappedName, IP and Mask are printed for the interface.
    /// </summary>
    public class IOSNatIF
    {
        public string Name { get; set; }
        public string Alias { get; set; }
        public string MappedName { get; set; }
        public string IP { get; set; }
        public string Mask { get; set; }
    }

    /// <summary>
    /// Zone membership; listOrigIF supplies the interface names shown in the zone tooltip.
    /// </summary>
    public class IOSNatZone
    {
        public string Name { get; set; }
        public List<string> listMappedIF { get; set; }
        public List<string> listOrigIF { get; set; }
    }

    #region -- Static Nat --

    [Serializable]
    public class CiscoIOSStaticNat : IOSNAT
    {
        #region -- Proc Functions - Policy Part --
        /// <summary>
        /// Deny and disabled policies get no NAT policies. Otherwise Type and LocalType pick one of
        /// four helpers, and its rule set is applied only when CheckOverlap is true; every other
        /// case returns an empty list.
        /// </summary>
        public override List<Common.PolicyOrg> ApplyNatToPolicy(string package, Common.PolicyOrg policy, NATTuningBase natBase)
        {
           
            try
            {
                List<Common.PolicyOrg> listPolicy = new List<Common.PolicyOrg>();

                if (policy.strAction.Equals("deny") || policy.strStatus.Equals("disable"))
                {
                    return listPolicy;
                }
                if (this.Type == "source")
                {
                    if (this.LocalType == "ip")
                    {
                        IOSStaticNatSourceHostHelper helper = new IOSStaticNatSourceHostHelper(this, policy, natBase);
                        if (helper.CheckOverlap())
                        {
                            return helper.ApplyStaticNatByRuleSet(package);
                        }
                    }
                    else if (this.LocalType == "network")
                    {
                        IOSStaticNatSourceNetworkHelper helper = new IOSStaticNatSourceNetworkHelper(this, policy, natBase);
                        if (helper.CheckOverlap())
                        {
                            return helper.ApplyStaticNatByRuleSet(package);
                        }
                    }
                }
                else if (this.Type == "destination")
                {
                    if (this.LocalType == "ip")
                    {
                        IOSStaticNatDestinationHostHelper helper = new IOSStaticNatDestinationHostHelper(this, policy, natBase);
                        if (helper.CheckOverlap())
                        {
                            return helper.ApplyStaticNatByRuleSet(package);
                        }
                    }
                    else if (this.LocalType == "network")
                    {
                        IOSStaticNatDestinationNetworkHelper helper = new IOSStaticNatDestinationNetworkHelper(this, policy, natBase);
                        if (helper.CheckOverlap())
                        {
                            return helper.ApplyStaticNatByRuleSet(package);
                        }
                    }
                }

                return listPolicy;

            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            }
        }
        
        #endregion

        #region -- Proc Functions - VIP Part --

        /// <summary>
        /// Returns the registered VIP name, or an empty string when local and global addresses are
        /// equal and no VIP is needed.
        /// </summary>
        public string GenerateStaticNatVIP(NATTuningBase natBase)
        {
            // Do NOT generate vip if localaddr and globaladdr is the same.
            if (this.LocalAddr.Equals(this.GlobalAddr)) return "";
                       
            string exIP = "";
            string exPort = "";
            string mappedIP = "";
            string mappedPort = "";
            string extIF = "";

            // Source NAT exposes the global side and maps to the local side; destination NAT does
            // the reverse. Any other Type leaves all fields empty.
            if (this.Type.Equals("source"))
            {
                exIP = this.GlobalAddr;
                exPort = this.GlobalPort;
                mappedIP = this.LocalAddr;
                mappedPort = this.LocalPort;
                extIF = "any";
            }
            else if (this.Type.Equals("destination"))
            {
                exIP = this.LocalAddr;
                exPort = this.LocalPort;
                mappedIP = this.GlobalAddr;
                mappedPort = this.GlobalPort;
                extIF = "any";
            }

            string extGIP = "";
            if (this.LocalType.Equals("ip") && this.GlobalType.Equals("ip"))
            {
                extGIP = exIP + "-" + exIP;
            }
            else if (this.LocalType.Equals("network") && this.GlobalType.Equals("network"))
            {
                extGIP = TuningUtil.GetIPRange(exIP,this.Netmask);
            }

            string[] extIPrange = extGIP.Split('-');
            

            VIP vip = new VIP();
            
            if(extIPrange[0].Equals(extIPrange[1]))
            {
                if (string.IsNullOrEmpty(this.Protocol))
                {
                    vip.Name = "vip-" + extIPrange[0];
                }
                else
                {
                    vip.Name = "vip-" + extIPrange[0] + "_" + exPort;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(this.Protocol))
                {
                    vip.Name = "vip-" + extIPrange[0] + "_" + extIPrange[1];
                }
                else
                {
                    vip.Name = "vip-" + extIPrange[0] + "_" + extIPrange[1] + "_" + exPort;
                }
            }
            
            vip.ExtIPStart = extIPrange[0];
            vip.ExtIPEnd = extIPrange[1];
            vip.ExtInterface = extIF;

            //convert host to ip  
            if (TuningUtil.IsIPAddress(mappedIP))
            {
                vip.MappedIPStart = mappedIP;
            }

            // Port forwarding maps exactly one port on each side and is enabled only for tcp or
            // udp; other protocols still put the port in the name but get no port fields.
            if(this.Protocol == "tcp" || this.Protocol == "udp")
            {
                vip.PortForward = "enable";
                vip.ExtPortStart = exPort;
                vip.ExtPortEnd = exPort;
                vip.MappedPortStart = mappedPort;
                vip.MappedPortEnd = mappedPort;
            }
            
            natBase.InsertNatVIP(vip.Name, vip);

            return vip.Name;

        }
        #endregion

        #region -- Proc Functions - IP Address Part --

        /// <summary>
        /// Builds the address object for the local side and returns its name, or an empty string
        /// when the address kinds differ or LocalAddr is not an IP address.
        /// </summary>
        public string GenerateAddressIP(NATTuningBase natBase)
        {
            if (this.LocalType.Equals("ip") && this.GlobalType.Equals("ip"))
            {
                if (!string.IsNullOrEmpty(this.LocalAddr) && TuningUtil.IsIPAddress(this.LocalAddr))
                {
                    Address addr = new Address();
                    addr.Name = "h-" + this.LocalAddr;
                    addr.IP = this.LocalAddr;
                    addr.Netmask = "255.255.255.255";
                    
                    natBase.InsertNatAddressIP(addr.Name, addr);
                    return addr.Name;
                }
            }
            else if(this.LocalType.Equals("network") && this.GlobalType.Equals("network"))
            {
                if (!string.IsNullOrEmpty(this.LocalAddr) && TuningUtil.IsIPAddress(this.LocalAddr))
                {
                    Address addr = new Address();
                    int masklen = TuningUtil.MaskToLen(this.Netmask);
                    addr.Name = "n-" + this.LocalAddr + "_" + Convert.ToString(masklen);
                    addr.IP = this.LocalAddr;
                    addr.Netmask = this.Netmask;
                   
                    natBase.InsertNatAddressIP(addr.Name, addr);
                    return addr.Name;
                }
            }
            return "";
        }

        #endregion

        /// <summary>
        /// Type holds "source" or "destination" and LocalType/GlobalType hold "ip" or "network";
        /// all are compared as exact strings, and an empty Protocol means no port part.
        /// </summary>
        public List<string> Zone { get; set; }
        public string Type { get; set; }
        public string LocalType { get; set; }
        public string LocalAddr { get; set; }
        public string GlobalType { get; set; }
        public string GlobalAddr { get; set; }
        public string Protocol { get; set; }
        public string LocalPort { get; set; }
        public string GlobalPort { get; set; }
        public string Netmask { get; set; }
        public string Comment { get; set; }
    }

    #endregion
}
