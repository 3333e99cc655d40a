/*
 * Base for helpers that test a Junos source NAT rule against one firewall policy and collect the
 * NAT policies built from it. Subclasses supply CheckOverlap. This class provides the interface
 * checks, which resolve zones to their original interfaces through natBase, and address checks
 * that defer to natBase. InsertNatPolicy numbers each new policy from the shared natBase.nSeq
 * counter and appends it to listNatPolicy.
 */
using DalneTec.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public abstract class JOSSourceNatHelper
    {
        /// <summary>
        /// The rule, the policy it is tested against and the tuning context are what every check
        /// reads.
        /// </summary>
        public JunosSourceNat natSource;
        public PolicyOrg fwRule;
        public NATTuningJunOS natBase;

        /// <summary>
        /// Holds the policies added by InsertNatPolicy; starts empty for each helper. natMergeDepth
        /// below is not assigned by this constructor.
        /// </summary>
        public List<PolicyOrg> listNatPolicy;
        public NATMergeDepth natMergeDepth;
        public abstract bool CheckOverlap();

        public JOSSourceNatHelper(JunosSourceNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natSource = nat;
            fwRule = policy;
            // The as-cast yields null when Base is not a NATTuningJunOS, and members that later
            // use natBase then throw NullReferenceException.
            natBase = Base as NATTuningJunOS;

            listNatPolicy = new List<PolicyOrg>();
        }

        /// <summary>
        /// True only when the current job has EnableCentralNATMerge set, the target version is at
        /// least v5_4, and the rule's translation type is not "interface". The cast makes this
        /// throw NullReferenceException when the current job is not a JuniperConvertJob.
        /// </summary>
        public bool UseCentralNat
        {
            get
            {
                return (ConverterManager.Instance.CurrentConvertJob as JuniperConvertJob).EnableCentralNATMerge && (ConverterManager.Instance.CurrentConvertJob.FortiOSVer >= FortiOSVersion.v5_4) && natSource.TransSrcAddrType != "interface"; //Use vip to replace original address
            }
        }
        /// <summary>
        /// Matches the policy's source interfaces against the rule's From list. A policy "any"
        /// always matches and "routing-instance" never does. For "interface", each policy source
        /// zone in this logical system's zone map is expanded to its original interfaces and
        /// compared by name with From; zone "trust" with original interface "if1" matches From
        /// ["if1"]. For "zone", From is compared directly with the policy's source zones. Any other
        /// type returns false.
        /// </summary>
        public bool CheckFromInterface()
        {
            if (fwRule.listSrcIntf.Contains("any"))
            {
                return true;
            }

            if (natSource.FromType.Equals("routing-instance"))
            {
                return false;
            }

            if (natSource.FromType.Equals("interface"))
            {
                if (natBase.JOSNatZone != null && natBase.JOSNatZone.ContainsKey(natSource.LogicalSystem))
                {
                    Dictionary<string, JOSNatZone> jOSNatZones = natBase.JOSNatZone[natSource.LogicalSystem];
                    if (jOSNatZones != null)
                    {
                        foreach (string formIf in fwRule.listSrcIntf)
                        {                           
                            if (jOSNatZones.ContainsKey(formIf))
                            {
                                List<string> listOrigIF = jOSNatZones[formIf].listOrigIF;
                                if (listOrigIF != null  && listOrigIF.Count > 0)
                                {
                                    List<string> newListMatch = TuningUtil.GetListNameOverlap(natSource.From, listOrigIF);
                                    if (newListMatch.Count > 0)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                    
                }

            }
            else if (natSource.FromType.Equals("zone"))
            {
                List<string> newListMatch = TuningUtil.GetListNameOverlap(natSource.From, fwRule.listSrcIntf);
                if (newListMatch.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Mirror of CheckFromInterface for destinations, comparing the rule's To list with
        /// listDstIntf.
        /// </summary>
        public bool CheckToInterface()
        {
            if (fwRule.listDstIntf.Contains("any"))
            {
                return true;
            }

            if (natSource.ToType.Equals("routing-instance"))
            {
                return false;
            }

            if (natSource.ToType.Equals("interface"))
            {
                if (natBase.JOSNatZone != null && natBase.JOSNatZone.ContainsKey(natSource.LogicalSystem))
                {
                    Dictionary<string, JOSNatZone> jOSNatZones = natBase.JOSNatZone[natSource.LogicalSystem];

                    if (jOSNatZones != null)
                    {
                        foreach (string destinationIf in fwRule.listDstIntf)
                        {

                            if (jOSNatZones.ContainsKey(destinationIf))
                            {
                                List<string> listOrigIF = jOSNatZones[destinationIf].listOrigIF;
                                if (listOrigIF != null && listOrigIF.Count > 0)
                                {
                                    List<string> newListMatch = TuningUtil.GetListNameOverlap(natSource.To, listOrigIF);
                                    if (newListMatch.Count > 0)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (natSource.ToType.Equals("zone"))
            {
                List<string> newListMatch = TuningUtil.GetListNameOverlap(natSource.To, fwRule.listDstIntf);
                if (newListMatch.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when any non-empty policy address equals the NAT address string or
        /// natBase.CheckAddressName accepts the pair; an empty policy list gives false.
        /// </summary>
        public bool CheckAddressName(string natAddress, List<string> fwAddress)
        {
            try
            {
                foreach (string strFwAddr in fwAddress)
                {
                    if (!string.IsNullOrEmpty(strFwAddr))
                    {
                        if (strFwAddr.Equals(natAddress))
                        {
                            return true;
                        }
                        else if (natBase.CheckAddressName(natAddress, strFwAddr))
                        {
                            return true;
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
        /// Content-only counterpart of CheckAddressName: each non-empty policy address is passed
        /// with the NAT address to natBase.CheckAddressContent, with no string-equality shortcut.
        /// </summary>
        public bool CheckAddressContent(string natAddress, List<string> fwAddress)
        {
            try
            {
                foreach (string strFwAddr in fwAddress)
                {
                    if (!string.IsNullOrEmpty(strFwAddr))
                    {                        
                        if (natBase.CheckAddressContent(natAddress, strFwAddr))
                        {
                            return true;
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

        public void InsertNatPolicy(string package, string strPolicyID, PolicyOrg natpolicy)
        {
            try
            {
                //Insert nat policy

                var index = 0;
                // The post-increment takes the current counter value and advances the shared
                // sequence: with nSeq at 7 this policy is named "7" and the next one gets "8".
                index = natBase.nSeq++;

                natpolicy.strName = Convert.ToString(index);
                natpolicy.strOriginal = "nat rule";

                natpolicy.nNatIndex = natSource.nIndex;
                // nIndex is reset to 0, while nNatIndex and NATTag tie the policy back to the
                // source rule.
                natpolicy.nIndex = 0;

                natpolicy.NATTag = natSource;

                listNatPolicy.Add(natpolicy);
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
        }

    }
}
