/*
 * Turns parsed NAT records (hide, static and rule) into firewall policies and keeps the state that
 * conversion needs. The constructor sorts the records into NATCollection by NAT type and then by
 * their outer dictionary key, records a merge depth for each type from the current convert job,
 * and creates empty merge summary tables. ApplyNatToPolicy runs ConvertNatToPolicy once for each
 * NAT type in a fixed order, reorders what those calls produce, and then appends the source
 * policy. CKPHideNat filters a policy and hands it to a host, network or range helper. It also
 * registers IP pools and central NAT entries on the shared tuning base and stores its merge
 * summaries in the nested tables of NATTuningCheckpoint.
 */
using DalneTec.CLI;
using DalneTec.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Hide NAT record. The string properties are serialized with Newtonsoft.Json. The [JsonIgnore]
    /// members hold runtime state: generated objects and a cached address list.
    /// </summary>
    [Serializable]
    public class CKPHideNat : CKPNAT
    {
        public string ObjectName { get; set; }
        public string ObjectType { get; set; }
        /// <summary>
        /// Shown as the "Real Address" column in review rows.
        /// </summary>
        public string RealAddr { get; set; }
        /// <summary>
        /// Compared with "ippool" when building a central NAT entry, and with "interface" when
        /// filling a review row.
        /// </summary>
        public string MappedType { get; set; }
        /// <summary>
        /// Must parse as an IP address for GenerateIPPool to build a pool. It becomes both the
        /// start and the end of that pool.
        /// </summary>
        public string MappedAddr { get; set; }
        public string Comment { get; set; }
        public string AutoGenComment { get; set; }
        [JsonIgnore]
        public CentralNAT centralNAT;
        /// <summary>
        /// Must be assigned before GenerateCentralNAT runs with MappedType "ippool", because that
        /// method reads IPPool.Name.
        /// </summary>
        [JsonIgnore]
        public IPPool IPPool;

        /// <summary>
        /// Cache behind listRealAddrRange. It is null until the first read.
        /// </summary>
        [JsonIgnore]
        public List<string> _listRealAddrRange;

        /// <summary>
        /// Lazily resolved range-format addresses of ObjectName. The lookup goes through the
        /// current tuning job's NatBase, so a job must be active on first read.
        /// </summary>
        [JsonIgnore]
        public List<string> listRealAddrRange
        {
            get
            {
                // A null result from GetRangeFormatAddress leaves the cache null, so the lookup is
                // repeated on the next read.
                if (_listRealAddrRange == null)
                {
                    NATTuningBase nb = ConverterManager.Instance.CurrentTuningJob.NatBase;
                    _listRealAddrRange = nb._FWAddressCollections.GetRangeFormatAddress(this.ObjectName);
                }
                return _listRealAddrRange;
            }
        }

        /// <summary>
        /// Cloned into the merge summary table by InsertNatMergeSummary, so it must be non-null
        /// before that call.
        /// </summary>
        public NATMergeSummary Summary { get; set; }

        /// <summary>
        /// Returns an empty list for any policy that hide NAT must not touch. Otherwise the work
        /// goes to the helper that matches ObjectType, and that helper builds the NAT policies.
        /// </summary>
        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            // Deny, disabled and VPN policies get no NAT. strAction and strStatus must be
            // non-null, because Equals is called on them.
            if (policy.strAction.Equals("deny") || policy.strStatus.Equals("disable") || natBase.IsVPNPolicy(policy.strOriginal))
            {
                return new List<PolicyOrg>();
            }

            // A negated source, destination or service on the policy skips hide NAT entirely.
            if (policy.bSrcNegate || policy.bDstNegate || policy.bServiceNegate)
            {
                return new List<PolicyOrg>();
            }

            // A hide NAT on this one object name never produces policies.
            if (ObjectName == "CP_default_Office_Mode_addresses_pool")
            {
                return new List<PolicyOrg>();
            }

            // Only IPv4 policies are processed. Every other IP version returns empty.
            if (policy.nIPvType != IPvType.IPv4)
            {
                return new List<PolicyOrg>();
            }

            // Each object type has its own helper and entry method. Each helper is built from this
            // record, the policy and the tuning base.
            if (this.ObjectType == "host")
            {
                CKPHostHideNatHelper nh = new CKPHostHideNatHelper(this, policy, natBase);
                return nh.ApplyHostNatByRuleSet(package);
            }
            else if (this.ObjectType == "network")
            {
                CKPNetworkHideNatHelper nh = new CKPNetworkHideNatHelper(this, policy, natBase);
                return nh.ApplyNetworkNatByRuleSet(package);
            }
            else if (this.ObjectType == "range")
            {
                CKPRangeHideNatHelper nh = new CKPRangeHideNatHelper(this, policy, natBase);
                return nh.ApplyRangeNatByRuleSet(package);
            }
            // An ObjectType other than host, network or range yields no policies.
            return new List<PolicyOrg>();
        }

        public IPPool GenerateIPPool(NATTuningBase natBase)
        {
            if (TuningUtil.IsIPAddress(this.MappedAddr))
            {
                IPPool pool = new IPPool();
                pool.Name = "ippool-" + this.MappedAddr;
                pool.Type = "overload";
                pool.StartIP = this.MappedAddr;
                pool.EndIP = this.MappedAddr;

                // The pool is registered under its name, so two records mapped to the same address
                // produce the same key.
                natBase.InsertNatIPPool(pool.Name, pool);

                return pool;
            }
            else
            {
                // A non-IP mapped address is logged and null is returned. Callers must check for
                // null before using the pool.
                ConverterManager.Instance.CurrentLogger.Error("Checkpoint Hide Nat " + this.ObjectName + " Mapped to non-IP " + this.MappedAddr);
                return null;
            }
        }

        /// <summary>
        /// Appends one central NAT entry to natBase's table and returns it. The source is
        /// ObjectName, the destination is "all", and the name is the next sequence number.
        /// </summary>
        public CentralNAT GenerateCentralNAT(NATTuningBase natBase)
        {
            // The table is created on first use, so the first record to generate an entry also
            // initializes it.
            if (natBase._CentralNATTable == null)
            {
                natBase._CentralNATTable = new List<CentralNAT>();
            }

            CentralNAT central_nat = new CentralNAT();
            // The counter is incremented before it is used. With nCentralNatSeq at 0, the first
            // entry is named "1" and the counter is left at 1.
            natBase.nCentralNatSeq++;
            central_nat.OrigAddr.Add(this.ObjectName);
            central_nat.DstAddr.Add("all");
            central_nat.Name = natBase.nCentralNatSeq.ToString();

            // Only an "ippool" mapping attaches a pool name. Other mapped types leave NATIPPool
            // empty. MappedType must be non-null here.
            if (this.MappedType.Equals("ippool"))
            {
                central_nat.NATIPPool.Add(this.IPPool.Name);
            }
            natBase._CentralNATTable.Add(central_nat);
            return central_nat;
        }

        /// <summary>
        /// True when the policy's source addresses reach this NAT object. The test stops at the
        /// first of three checks that succeeds: "all", a shared flattened member name, or a NAT
        /// member whose content is covered by the policy's members.
        /// </summary>
        public bool CheckSrcAddrMatch(List<string> listPolicySource, NATTuningBase natBase)
        {
            try
            {
                List<string> listPolcyAddrs = new List<string>();
                List<string> listNatAddrs = new List<string>();
                List<string> listOverlap = new List<string>();

                // An "all" entry returns true at once, even if earlier entries were already
                // flattened.
                foreach (string addrName in listPolicySource)
                {
                    if (addrName.Equals("all"))
                    {
                        return true;
                    }

                    listPolcyAddrs.AddRange(natBase._FWAddressCollections.FlatAddress(addrName));
                }


                listNatAddrs.AddRange(natBase._FWAddressCollections.FlatAddress(this.ObjectName));

                // Example: a policy source of grp1 flattens to h1 and h2, and the NAT object
                // flattens to h2. The overlap is h2, so the method returns true.
                listOverlap = TuningUtil.GetListNameOverlap(listPolcyAddrs, listNatAddrs);
                if (listOverlap.Count > 0)
                {
                    return true;
                }

                // Falls back to comparing content for each NAT member. This catches addresses that
                // are covered by the policy but have different names.
                foreach (string addrName in listNatAddrs)
                {
                    if (natBase.CheckAddressContent(addrName, listPolcyAddrs))
                    {
                        return true;
                    }
                }
            }
            catch(Exception ex)
            {
                // The exception is logged and then rethrown, so a failure never turns into a false
                // result.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
            

            return false;
        }

        /// <summary>
        /// Picks the source policies whose source side this hide NAT applies to. Each element of
        /// pList must be a CKPPolicy, or the cast throws.
        /// </summary>
        public override List<OriginalPolicy> GetRelatedOriginalPolicy(List<OriginalPolicy> pList, NATTuningBase natBase)
        {
            List<OriginalPolicy> related_original_policy_list = new List<OriginalPolicy>();
            List<CKPPolicy> convert_p_list = pList.ConvertAll<CKPPolicy>(x => (CKPPolicy)x);
            
            foreach (CKPPolicy p in convert_p_list)
            {
                // Drop, reject and unconverted policies are never related.
                if (p.Action == "drop" || p.Action == "reject" || !p.Converted)
                {
                    continue;
                }

                // XOR flips the match for a negated source. A match under "not in" gives false,
                // and no match under "not in" gives true.
                bool bResult = this.CheckSrcAddrMatch(p.SourceAddress, natBase) ^ (p.SourceNegate == "not in");
                if (bResult)
                {
                    related_original_policy_list.Add(p);
                }
            }

            return related_original_policy_list;
        }

        /// <summary>
        /// Hide NAT generates no standalone policies through this path. Its policies come from
        /// ApplyNatToPolicy.
        /// </summary>
        public override List<PolicyOrg> GetNatGenPolicy(string package, string policyName, NATTuningBase natBase)
        {
            return new List<PolicyOrg>();
        }

        /// <summary>
        /// The column order must match the order of the values in GetNatReviewRowContent.
        /// </summary>
        public override List<string> GetNatReviewColName()
        {
            string[] ColName = { "Name", "Real Address", "Mapped Address" };
            return new List<string>(ColName);
        }

        public override List<string> GetNatReviewRowContent()
        {
            // An interface mapping is shown as the word "interface" instead of MappedAddr.
            string mappedAddress = MappedType == "interface" ? "interface" : MappedAddr;
            string[] retStr = { ObjectName, RealAddr, mappedAddress};
            return new List<string>(retStr);
        }

        /// <summary>
        /// Adds a kind label in front of the review row. Every type other than host, including
        /// range, is labelled "Hide Network".
        /// </summary>
        public override List<string> GetMergeFormRowContent()
        {
            List<string> listMergeFormRow = new List<string>();

            if (this.ObjectType == "host")
            {
                listMergeFormRow.Add("Hide Host");
            }
            else
            {
                listMergeFormRow.Add("Hide Network");
            }
            listMergeFormRow.AddRange(GetNatReviewRowContent());

            return listMergeFormRow;
        }

        /// <summary>
        /// Adds a copy of Summary under package, then policy ID, then this record's nIndex. Missing
        /// levels are created on demand, and repeated calls add to the same list.
        /// </summary>
        public void InsertNatMergeSummary(string package, string strPolicyID, NATTuningBase natBase)
        {
            // natBase must be a NATTuningCheckpoint. Otherwise the as-cast yields null and the
            // next line throws.
            NATTuningCheckpoint natbase = natBase as NATTuningCheckpoint;

            if (!natbase.CKPHideNatMergeSummary.ContainsKey(package))
            {
                natbase.CKPHideNatMergeSummary[package] = new Dictionary<string, Dictionary<int, List<NATMergeSummary>>>();
            }

            if (!natbase.CKPHideNatMergeSummary[package].ContainsKey(strPolicyID))
            {
                natbase.CKPHideNatMergeSummary[package][strPolicyID] = new Dictionary<int, List<NATMergeSummary>>();
            }

            if (!natbase.CKPHideNatMergeSummary[package][strPolicyID].ContainsKey(nIndex))
            {
                natbase.CKPHideNatMergeSummary[package][strPolicyID][nIndex] = new List<NATMergeSummary>();
            }

            NATMergeSummary summary = this.Summary.Clone();
            natbase.CKPHideNatMergeSummary[package][strPolicyID][nIndex].Add(summary);
        }

        /// <summary>
        /// Returns the stored list for package, policy name and nIndex when all three keys exist,
        /// otherwise a new empty list. The stored list is returned by reference, so callers that
        /// change it change the table.
        /// </summary>
        public override List<NATMergeSummary> GetNatMergeSummary(string package, string policyName, NATTuningBase natBase)
        {
            List<NATMergeSummary> ret = new List<NATMergeSummary>();
            NATTuningCheckpoint natbase = natBase as NATTuningCheckpoint;
            if (natbase.CKPHideNatMergeSummary.ContainsKey(package) && natbase.CKPHideNatMergeSummary[package].ContainsKey(policyName)
               && natbase.CKPHideNatMergeSummary[package][policyName].ContainsKey(nIndex))
            {
                ret = natbase.CKPHideNatMergeSummary[package][policyName][nIndex];
            }
            return ret;
        }
    }

    /// <summary>
    /// Tuning base for this NAT source format. It holds the parsed NAT, policy and firewall data
    /// plus the merge settings and summaries.
    /// </summary>
    public class NATTuningCheckpoint : NATTuningBase
    {

        /// <summary>
        /// Builds NATCollection from natConfig and reads merge depths from the current convert job.
        /// That job must be a CheckpointConvertJob.
        /// </summary>
        public NATTuningCheckpoint(NATConfigurationCollection natConfig)
            : base(natConfig)
        {
            // Replaces whatever collection the base constructor left, so only the records sorted
            // below are present.
            this.NATCollection = new Dictionary<NATType, Dictionary<string, List<BaseNAT>>>();
            // The outer key of each hide entry is reused as the key inside every type bucket that
            // its records fall into.
            foreach (KeyValuePair<string, List<CKPHideNat>> kvp in natConfig.CKPHide)
            {
                List<CKPHideNat> ckpHideList = kvp.Value.ConvertAll<CKPHideNat>(x => (CKPHideNat)x);
                List<CKPHideNat> ckpHideHostList = new List<CKPHideNat>();
                List<CKPHideNat> ckpHideNetworkList = new List<CKPHideNat>();
                List<CKPHideNat> ckpHideRangeList = new List<CKPHideNat>();

                foreach (CKPHideNat item in ckpHideList)
                {
                    if (item.ObjectType.Equals("host"))
                    {
                        // A type bucket is created only when a record of that type appears, so
                        // NATCollection has no key for types that are absent.
                        if (!this.NATCollection.ContainsKey(NATType.CheckpointHideHost))
                        {
                            this.NATCollection[NATType.CheckpointHideHost] = new Dictionary<string, List<BaseNAT>>();
                        }
                        ckpHideHostList.Add(item);
                    }
                    else if (item.ObjectType.Equals("network"))
                    {
                        if (!this.NATCollection.ContainsKey(NATType.CheckpointHideNetwork))
                        {
                            this.NATCollection[NATType.CheckpointHideNetwork] = new Dictionary<string, List<BaseNAT>>();
                        }
                        ckpHideNetworkList.Add(item);
                    }
                    else if (item.ObjectType.Equals("range"))
                    {
                        if (!this.NATCollection.ContainsKey(NATType.CheckpointHideRange))
                        {
                            this.NATCollection[NATType.CheckpointHideRange] = new Dictionary<string, List<BaseNAT>>();
                        }
                        ckpHideRangeList.Add(item);
                    }
                    else
                    {
                        // A record with an unknown object type is logged and left out of every
                        // bucket.
                        ConverterManager.Instance.CurrentLogger.Error("Invaild hide nat object type\r\n");
                    }
                }

                if (ckpHideHostList.Count > 0)
                {
                    // Dictionary.Add throws if the key is already in the bucket. The outer keys
                    // are unique, so one pass adds each key at most once per bucket.
                    this.NATCollection[NATType.CheckpointHideHost].Add(kvp.Key, ckpHideHostList.ConvertAll<BaseNAT>(x => (BaseNAT)x));
                }

                if (ckpHideNetworkList.Count > 0)
                {
                    this.NATCollection[NATType.CheckpointHideNetwork].Add(kvp.Key, ckpHideNetworkList.ConvertAll<BaseNAT>(x => (BaseNAT)x));
                }

                if (ckpHideRangeList.Count > 0)
                {
                    this.NATCollection[NATType.CheckpointHideRange].Add(kvp.Key, ckpHideRangeList.ConvertAll<BaseNAT>(x => (BaseNAT)x));
                }
            }

            // Static NAT records are sorted into host, network and range buckets in the same way
            // as hide records.
            foreach (KeyValuePair<string, List<CKPStaticNat>> kvp in natConfig.CKPStatic)
            {
                List<CKPStaticNat> ckpStaticList = kvp.Value.ConvertAll<CKPStaticNat>(x => (CKPStaticNat)x);
                List<CKPStaticNat> ckpStaticHostList = new List<CKPStaticNat>();
                List<CKPStaticNat> ckpStaticNetworkList = new List<CKPStaticNat>();
                List<CKPStaticNat> ckpStaticRangeList = new List<CKPStaticNat>();

                foreach (CKPStaticNat item in ckpStaticList)
                {
                    if (item.ObjectType.Equals("host"))
                    {
                        if (!this.NATCollection.ContainsKey(NATType.CheckpointStaticHost))
                        {
                            this.NATCollection[NATType.CheckpointStaticHost] = new Dictionary<string, List<BaseNAT>>();
                        }
                        ckpStaticHostList.Add(item);
                    }
                    else if (item.ObjectType.Equals("network"))
                    {
                        if (!this.NATCollection.ContainsKey(NATType.CheckpointStaticNetwork))
                        {
                            this.NATCollection[NATType.CheckpointStaticNetwork] = new Dictionary<string, List<BaseNAT>>();
                        }
                        ckpStaticNetworkList.Add(item);
                    }
                    else if (item.ObjectType.Equals("range"))
                    {
                        if (!this.NATCollection.ContainsKey(NATType.CheckpointStaticRange))
                        {
                            this.NATCollection[NATType.CheckpointStaticRange] = new Dictionary<string, List<BaseNAT>>();
                        }
                        ckpStaticRangeList.Add(item);
                    }
                    else
                    {
                        ConverterManager.Instance.CurrentLogger.Error("Invaild static nat object type\r\n");
                    }
                }

                if (ckpStaticHostList.Count > 0)
                {
                    this.NATCollection[NATType.CheckpointStaticHost].Add(kvp.Key, ckpStaticHostList.ConvertAll<BaseNAT>(x => (BaseNAT)x));
                }

                if (ckpStaticNetworkList.Count > 0)
                {
                    this.NATCollection[NATType.CheckpointStaticNetwork].Add(kvp.Key, ckpStaticNetworkList.ConvertAll<BaseNAT>(x => (BaseNAT)x));
                }

                if (ckpStaticRangeList.Count > 0)
                {
                    this.NATCollection[NATType.CheckpointStaticRange].Add(kvp.Key, ckpStaticRangeList.ConvertAll<BaseNAT>(x => (BaseNAT)x));
                }
            }

            // Rule NAT records are not split by object type. Every list goes into the single
            // CheckpointRule bucket.
            foreach (KeyValuePair<string, List<CKPRuleNat>> kvp in natConfig.CKPRule)
            {
                if (!this.NATCollection.ContainsKey(NATType.CheckpointRule))
                {
                    this.NATCollection[NATType.CheckpointRule] = new Dictionary<string, List<BaseNAT>>();
                }

                this.NATCollection[NATType.CheckpointRule].Add(kvp.Key, kvp.Value.ConvertAll<BaseNAT>(x=>(BaseNAT)x));
            }

            // The raw collections are kept by reference for later lookups, such as
            // GetAllOriginalPolicy and the firewall queries.
            this.CKPHide = natConfig.CKPHide;

            this.CKPStatic = natConfig.CKPStatic;

            this.CKPRule = natConfig.CKPRule;

            this.CKPPolicy = natConfig.CKPPolicy;

            this.CKPFirewall = natConfig.CKPFirewall;

            // The three hide types share one configured depth, and so do the three static types.
            // Rule NAT has its own depth.
            this.CKPNatMergeDepth = new Dictionary<NATType, NATMergeDepth>();
            // If the current job is not a CheckpointConvertJob, natjob is null and the next line
            // throws.
            CheckpointConvertJob natjob = ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob;
            this.CKPNatMergeDepth[NATType.CheckpointRule] = natjob.CheckPointRuleNatMergeDepth;
            this.CKPNatMergeDepth[NATType.CheckpointHideHost] = natjob.CheckPointHideNatMergeDepth;
            this.CKPNatMergeDepth[NATType.CheckpointHideNetwork] = natjob.CheckPointHideNatMergeDepth;
            this.CKPNatMergeDepth[NATType.CheckpointHideRange] = natjob.CheckPointHideNatMergeDepth;
            this.CKPNatMergeDepth[NATType.CheckpointStaticHost] = natjob.CheckPointStaticNatMergeDepth;
            this.CKPNatMergeDepth[NATType.CheckpointStaticNetwork] = natjob.CheckPointStaticNatMergeDepth;
            this.CKPNatMergeDepth[NATType.CheckpointStaticRange] = natjob.CheckPointStaticNatMergeDepth;

            // Rule summaries store one summary per index. Hide and static summaries store a list
            // per index, matching what InsertNatMergeSummary appends.
            this.CKPRuleNatMergeSummary = new Dictionary<string, Dictionary<string, Dictionary<int, NATMergeSummary>>>();
            this.CKPHideNatMergeSummary = new Dictionary<string, Dictionary<string, Dictionary<int, List<NATMergeSummary>>>>();
            this.CKPStaticNatMergeSummary = new Dictionary<string, Dictionary<string, Dictionary<int, List<NATMergeSummary>>>>();
        }

        /// <summary>
        /// Expands one policy into its NAT-generated policies followed by the policy itself.
        /// Failures are logged and rethrown.
        /// </summary>
        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy)
        {
            try
            {
                // A commented-out policy passes through alone, and no NAT is applied to it.
                if (policy.bCommentOut)
                {
                    List<PolicyOrg> ret = new List<PolicyOrg>() { policy };
                    return ret;
                }


                List<PolicyOrg> ret_list = new List<PolicyOrg>();

                // The order is rule, static host, hide host, static network, hide network, static
                // range, hide range. Generated policies are collected in that order before
                // reordering.
                List<PolicyOrg> rule_generated_policy = this.ConvertNatToPolicy(package, policy, NATType.CheckpointRule);
                ret_list.AddRange(rule_generated_policy);

                List<PolicyOrg> static_host_generated_policy = ConvertNatToPolicy(package, policy, NATType.CheckpointStaticHost);
                ret_list.AddRange(static_host_generated_policy);

                List<PolicyOrg> hide_host_generated_policy = ConvertNatToPolicy(package, policy, NATType.CheckpointHideHost);
                ret_list.AddRange(hide_host_generated_policy);

                List<PolicyOrg> static_network_generated_policy = ConvertNatToPolicy(package, policy, NATType.CheckpointStaticNetwork);
                ret_list.AddRange(static_network_generated_policy);

                List<PolicyOrg> hide_network_generated_policy = ConvertNatToPolicy(package, policy, NATType.CheckpointHideNetwork);
                ret_list.AddRange(hide_network_generated_policy);

                List<PolicyOrg> static_range_generated_policy = ConvertNatToPolicy(package, policy, NATType.CheckpointStaticRange);
                ret_list.AddRange(static_range_generated_policy);

                List<PolicyOrg> hide_range_generated_policy = ConvertNatToPolicy(package, policy, NATType.CheckpointHideRange);
                ret_list.AddRange(hide_range_generated_policy);

                // Only the generated policies are reordered, because the source policy is appended
                // afterwards.
                ReOrderNatPolicy(ret_list, policy.strName, 0);

                // The source policy follows its generated policies, except when it is marked "vpn
                // rule".
                if (!policy.strOriginal.Equals("vpn rule"))
                {
                    ret_list.Add(policy);
                }

                return ret_list;

            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Apply Checkpoint Nat to Policy Failed: " + ex.Message);
                throw ex;
            }


        }

        /// <summary>
        /// Adds VPN policies from OriginalList to the end of MergedList. MergedList is changed in
        /// place and returned.
        /// </summary>
        public override List<PolicyOrg> AppendExtraPolicy(List<PolicyOrg> OriginalList, List<PolicyOrg> MergedList)
        {

            foreach (PolicyOrg p in OriginalList)
            {
                if (IsVPNPolicy(p.strOriginal))
                {
                    MergedList.Add(p);
                }
            }

            // Same condition as UseCentralNat. When it holds, source NAT is merged into central
            // NAT and no activation policies are added.
            bool bMergeToCentralNat = ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= GaldaviaOSVersion.V54 &&
                                      (ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob).EnableCentralNATMerge;

            if (!bMergeToCentralNat)
            {
                // Without central NAT, extra policies are built from the merged list to activate
                // source NAT virtual IPs.
                List<PolicyOrg> ActivateSrcNatVipPolicyList = CreatePolicyToActivateSrcNatVIP(MergedList);
                MergedList.AddRange(ActivateSrcNatVipPolicyList);
            }
            

            return MergedList;
        }

        /// <summary>
        /// Delegates optimization of pList to CKPPolicyOptimizer, with this tuning base as context.
        /// </summary>
        public override List<PolicyOrg> OptimizePolicy(string package, List<PolicyOrg> pList)
        {
            CKPPolicyOptimizer optimizer = new CKPPolicyOptimizer(pList, this);

            List<PolicyOrg> optimized = optimizer.OptimizePolicy();
            return optimized;

        }

        /// <summary>
        /// Returns tooltips for address or service names depending on FWType. A null names list, or
        /// any other FWType, gives an empty list.
        /// </summary>
        public override List<string> GetTipsByName(List<string> names, string FWType)
        {
            List<string> tooltips = new List<string>();
            if (names != null)
            {
                if (FWType.Equals("NatAddress"))
                {
                    tooltips = _FWAddressCollections.GetToolTipString(names);
                    // When the address collection knows none of the names, each name that looks
                    // like a named object gets a placeholder line.
                    if (tooltips.Count() == 0)
                    {
                        foreach (string name in names)
                        {
                            // IP addresses, subnets, "interface", "Any" and empty names get no
                            // placeholder.
                            if (!TuningUtil.IsIPAddress(name) && !TuningUtil.IsSubnet(name) && !name.Equals("interface") && !name.Equals("Any") && !String.IsNullOrEmpty(name))
                            {
                                name.Trim();
                                tooltips.Add("need to figure out what content should be added");
                            }
                        }
                    }

                }
                else if (FWType.Equals("NatService"))
                {
                    tooltips = _FWServiceCollections.GetToolTipString(names);
                }
            }
            return tooltips;
        }

        /// <summary>
        /// Flattens every package's policy list into one list, in dictionary enumeration order.
        /// </summary>
        public override List<OriginalPolicy> GetAllOriginalPolicy(string Vdom)
        {
            List<OriginalPolicy> retList = new List<OriginalPolicy>();
            foreach(KeyValuePair<string, List<CKPPolicy>> kvp in this.CKPPolicy)
            {
                retList.AddRange(kvp.Value.ConvertAll<OriginalPolicy>(x => x));
            }
            return retList;
        }

        /// <summary>
        /// True when any firewall's name equals nodeName. The comparison is exact and
        /// case-sensitive.
        /// </summary>
        public override bool CheckFirewallList(string nodeName)
        {
            foreach (CKPFirewall fw in this.CKPFirewall)
            {
                if (fw.Name.Equals(nodeName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Prefers the firewall's Lead2InternetIP and falls back to its first interface IP. If
        /// neither is set, the search moves on to any later entry with the same name.
        /// </summary>
        public override string GetFirewallPublicIP(string nodeName)
        {
            foreach (CKPFirewall fw in this.CKPFirewall)
            {
                if (fw.Name.Equals(nodeName))
                {
                    if (!String.IsNullOrEmpty(fw.Lead2InternetIP))
                    {
                        return fw.Lead2InternetIP;
                    }

                    if (fw.InterfaceIP != null && fw.InterfaceIP.Count > 0)
                    {
                        return fw.InterfaceIP[0];
                    }
                }
            }

            return "0.0.0.0";

        }

        /// <summary>
        /// Hide, static and rule NAT lists keyed the same way as in natConfig. They are shared with
        /// it, not copied.
        /// </summary>
        public Dictionary<string, List<CKPHideNat>> CKPHide { get; set; }
        public Dictionary<string, List<CKPStaticNat>> CKPStatic { get; set; }
        public Dictionary<string, List<CKPRuleNat>> CKPRule { get; set; }
        public Dictionary<string, List<CKPPolicy>> CKPPolicy { get; set; }
        public List<CKPFirewall> CKPFirewall { get; set; }

        /// <summary>
        /// Keyed by package, then policy ID or name, then NAT index. These tables are filled by the
        /// NAT records during conversion.
        /// </summary>
        public Dictionary<string, Dictionary<string, Dictionary<int, NATMergeSummary>>> CKPRuleNatMergeSummary { get; set; }
        public Dictionary<string, Dictionary<string, Dictionary<int, List<NATMergeSummary>>>> CKPHideNatMergeSummary { get; set; }
        public Dictionary<string, Dictionary<string, Dictionary<int, List<NATMergeSummary>>>> CKPStaticNatMergeSummary { get; set; }

        /// <summary>
        /// Merge depth for each NAT type, set once in the constructor from the convert job.
        /// </summary>
        public Dictionary<NATType, NATMergeDepth> CKPNatMergeDepth { get; set; }

        /// <summary>
        /// Read on every access from the current convert job. Central NAT needs both the merge flag
        /// and OS version V54 or later.
        /// </summary>
        public bool UseCentralNat
        {
            get
            {
                return (ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob).EnableCentralNATMerge &&
                       ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= GaldaviaOSVersion.V54;
            }
        }

    }
}
