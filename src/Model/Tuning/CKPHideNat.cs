/*
 * Holds one hide NAT entry read from configuration and turns it into firewall policies, IP pools
 * and central NAT rows. Fields marked JsonIgnore are set or looked up at run time and are not
 * written back to JSON. ApplyNatToPolicy filters out policies it cannot apply to, then picks a
 * helper class by ObjectType. GenerateIPPool and GenerateCentralNAT register their results in the
 * shared natBase. GetRelatedOriginalPolicy uses CheckSrcAddrMatch to test source overlap. Merge
 * summaries go into NATTuningCheckpoint.CKPHideNatMergeSummary, keyed by package, policy ID and
 * nIndex.
 */
using DalneTec.Model.Tuning;
using DalneTec.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;


namespace DalneTec.Model.Tuning
{
    [Serializable]
    public class CKPHideNat : CKPNAT
    {
        /*not for serialization*/
        [JsonIgnore]
        public CentralNAT centralNAT;
        /// <summary>
        /// GenerateCentralNAT reads this pool's Name when MappedType is "ippool", so it must be
        /// assigned before then.
        /// </summary>
        [JsonIgnore]
        public IPPool IPPool;
        /// <summary>
        /// Backing cache for listRealAddrRange; null means it has not been looked up yet.
        /// </summary>
        [JsonIgnore]
        public List<string> _listRealAddrRange;
        
        public string ObjectName { get; set; }
        public string ObjectType { get; set; }
        public string RealAddr { get; set; }
        public string MappedType { get; set; }
        public string MappedAddr { get; set; }
        public string Comment { get; set; }


        public string AutoGenComment { get; set; }

        /// <summary>
        /// Looked up lazily from the current tuning job's address collection on first read, then
        /// cached. A later change to ObjectName does not refresh it, and a null lookup result is
        /// queried again on every read.
        /// </summary>
        [JsonIgnore]
        public List<string> listRealAddrRange {
            get
            {
                if (_listRealAddrRange == null)
                {
                    NATTuningBase natBase = ConverterManager.Instance.CurrentTuningJob.NatBase;
                    _listRealAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(this.ObjectName);
                }
                return _listRealAddrRange;
            }
        }

        /// <summary>
        /// InsertNatMergeSummary clones this, so it must be non-null before that call.
        /// </summary>
        public NATMergeSummary Summary { get; set; }

        /// <summary>
        /// Returns an empty list, meaning no generated policies, for deny, disabled or VPN
        /// policies, for any negated field, for the excluded pool object, for non-IPv4 policies and
        /// for unknown object types. Otherwise the host, network or range helper builds the list.
        /// </summary>
        public override List<PolicyOrg> ApplyNatToPolicy( string package, PolicyOrg policy, NATTuningBase natBase)
        {

            if (policy.strAction.Equals("deny") || policy.strStatus.Equals("disable") || natBase.IsVPNPolicy(policy.strOriginal))
                return new List<PolicyOrg>();

            if (policy.bSrcNegate || policy.bDstNegate || policy.bServiceNegate)
                return new List<PolicyOrg>();

            // Excluded by exact name match only.
            if (ObjectName == "CP_default_Office_Mode_addresses_pool")
                return new List<PolicyOrg>();
            

            if(policy.nIPvType != PolicyIPvType.Policy4)
                return new List<PolicyOrg>();

            // The comparison is case-sensitive, so "Host" falls to the default branch.
            switch (ObjectType)
            {
                case "host":
                    CKPHostHideNatHelper hostHelper = new CKPHostHideNatHelper(this, policy, natBase);
                    return hostHelper.ApplyHostNatByRuleSet(package);

                case "network":
                    CKPNetworkHideNatHelper networkHelper = new CKPNetworkHideNatHelper(this, policy, natBase);
                    return networkHelper.ApplyNetworkNatByRuleSet(package);

                case "range":
                    CKPRangeHideNatHelper rangeHelper = new CKPRangeHideNatHelper(this, policy, natBase);
                    return rangeHelper.ApplyRangeNatByRuleSet(package);

                default:
                    return new List<PolicyOrg>();
            }
        }

        /*actually, It's used to generate local ippool*/
        public IPPool GenerateIPPool(NATTuningBase natBase)
        {
            if (TuningUtil.IsIPAddress(MappedAddr))
            {
                IPPool ipPool = new IPPool();
                ipPool.Name = "ippool-" + MappedAddr;
                ipPool.Type = "overload";
                ipPool.StartIP = this.MappedAddr;
                ipPool.EndIP = this.MappedAddr;

                natBase.InsertNatIPPool(ipPool.Name, ipPool);

                return ipPool;

            }
            else
            {
                ConverterManager.Instance.CurrentLogger.Error("Checkpoint Hide Nat " + this.ObjectName + " Mapped to non-IP " + MappedAddr );
                return null;
            }


        }

        /// <summary>
        /// Creates the table on first use. The counter is incremented before it becomes the name,
        /// so the first row is named "1". Each call appends a new row that maps ObjectName to any
        /// destination.
        /// </summary>
        public CentralNAT GenerateCentralNAT( NATTuningBase natBase)
        {
            if (natBase._CentralNATTable == null)
            {
                natBase._CentralNATTable = new List<CentralNAT>();
            }

            CentralNAT central = new CentralNAT();
            natBase.nCentralNatSeq++;
            central.OrigAddr.Add(ObjectName);
            central.DstAddr.Add("all");
            central.Name = natBase.nCentralNatSeq.ToString();
            if( MappedType.Equals( "ippool"))
            {
                central.NATIPPool.Add(this.IPPool.Name);
            }

            natBase._CentralNATTable.Add(central);

            return central;
        }
        
       
        /// <summary>
        /// Three stages. Any "all" source matches at once. Otherwise both sides are flattened and
        /// compared by name overlap, then by CheckAddressContent for each flattened member of this
        /// object. Exceptions are logged and rethrown.
        /// </summary>
        public bool CheckSrcAddrMatch(List<string> listPolicySource, NATTuningBase natBase)
        {
            try
            {
                List<string> flatSrcList = new List<string>();
                List<string> flatOrigList = new List<string>();
                List<string> intersectList = new List<string>();

                foreach (string srcName in listPolicySource)
                {
                    if (srcName.Equals("all"))
                        return true;

                    flatSrcList.AddRange(natBase._FWAddressCollections.FlatAddress(srcName));
                }

                flatOrigList.AddRange(natBase._FWAddressCollections.FlatAddress(this.ObjectName));
                intersectList = TuningUtil.GetListNameOverlap(flatSrcList, flatOrigList);

                if (intersectList.Count > 0)
                    return true;

                // Name overlap failed, so each flattened member of this object is checked against
                // the flattened source list. The first true result ends the search.
                foreach (string singlename in flatOrigList)
                {
                    if (natBase.CheckAddressContent(singlename, flatSrcList))
                        return true;
                }
                
                return false;
            }
            catch( Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " +  e.Message);
                throw e;
            }
           
            
        }

        /// <summary>
        /// Every element must be a CKPPolicy or the cast throws. Drop, reject and unconverted
        /// policies are skipped.
        /// </summary>
        public override List<OriginalPolicy> GetRelatedOriginalPolicy(List<OriginalPolicy> pList, NATTuningBase natBase)
        {
            List<OriginalPolicy> relatedList = new List<OriginalPolicy>();

            List<CKPPolicy> CPPolicyList = pList.ConvertAll((x) => { return (CKPPolicy)x; }); //convert Check Point Policy List
            foreach (CKPPolicy PC in CPPolicyList)
            {
                if ( PC.Action == "drop" ||  PC.Action == "reject") continue;
                if (!PC.Converted) continue;
                // A match without negation is included, and so is a non-match with "not in". A
                // match under "not in" is excluded.
                if ( CheckSrcAddrMatch(PC.SourceAddress, natBase)  ^ (PC.SourceNegate == "not in" )) //XOR: either one of them but not both
                    relatedList.Add(PC);
            }
            return relatedList;
        }

        /// <summary>
        /// Hide NAT adds no separate policies through this path.
        /// </summary>
        public override List<PolicyOrg> GetNatGenPolicy(string package, string policyName, NATTuningBase natBase)
        {
            return new List<PolicyOrg>();
        }
        public override List<string> GetNatReviewColName()
        {
            string[] ret = { "Name", "Real Address", "Mapped Address" };
            return new List<string>(ret);
        }

        public override List<string> GetNatReviewRowContent()
        {
            // The mapped column shows the literal "interface" when translation uses the interface
            // address.
            string mapped_ip = (MappedType == "interface") ? "interface" : MappedAddr;
            string[] ret = { ObjectName, RealAddr, mapped_ip };
            return new List<string>(ret);
        }

        public override List<string> GetMergeFormRowContent()
        {
            List<string> ret = new List<string>();

            // Every non-host type, including range, is labelled "Hide Network".
            if (ObjectType == "host") ret.Add("Hide Host");
            else  ret.Add("Hide Network");

            ret.AddRange(GetNatReviewRowContent());
            
            return ret;
        }
        /// <summary>
        /// natBase must be a NATTuningCheckpoint, or the as-cast gives null and the next line
        /// throws. Missing dictionary levels are created on demand. Repeated calls with the same
        /// keys append further entries.
        /// </summary>
        public void InsertNatMergeSummary(string package, string strPolicyID, NATTuningBase natBase)
        {
            NATTuningCheckpoint ckNatTuning = natBase as NATTuningCheckpoint;

            if (!ckNatTuning.CKPHideNatMergeSummary.ContainsKey(package))
            {
                ckNatTuning.CKPHideNatMergeSummary[package] = new Dictionary<string, Dictionary<int, List<NATMergeSummary>>>();
            }

            if (!ckNatTuning.CKPHideNatMergeSummary[package].ContainsKey(strPolicyID))
            {
                ckNatTuning.CKPHideNatMergeSummary[package][strPolicyID] = new Dictionary<int, List<NATMergeSummary>>();
            }


            if (!ckNatTuning.CKPHideNatMergeSummary[package][strPolicyID].ContainsKey(this.nIndex))
            {
                ckNatTuning.CKPHideNatMergeSummary[package][strPolicyID][this.nIndex] = new List<NATMergeSummary>();
            }

            NATMergeSummary summary = this.Summary.Clone();
            ckNatTuning.CKPHideNatMergeSummary[package][strPolicyID][this.nIndex].Add(summary);

        }

        /// <summary>
        /// Returns the stored list itself when all three keys exist, so callers that modify it
        /// change the stored summaries. Otherwise returns a new empty list.
        /// </summary>
        public override List<NATMergeSummary> GetNatMergeSummary(string package, string policyName, NATTuningBase natBase)
        {
            List<NATMergeSummary> retList = new List<NATMergeSummary>();
            NATTuningCheckpoint ckNatTuning = natBase as NATTuningCheckpoint;

            if (ckNatTuning.CKPHideNatMergeSummary.ContainsKey(package) &&
                ckNatTuning.CKPHideNatMergeSummary[package].ContainsKey(policyName) &&
            ckNatTuning.CKPHideNatMergeSummary[package][policyName].ContainsKey(this.nIndex) )
            {
              
                 retList = ckNatTuning.CKPHideNatMergeSummary[package][policyName][this.nIndex];
            }


            return retList;
        }
    }

}
