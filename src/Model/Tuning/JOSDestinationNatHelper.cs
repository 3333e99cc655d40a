/*
 * Holds the shared state and checks for helpers that merge Junos destination NAT rules into
 * firewall policies. Each helper is built for one NAT rule, one policy and the Junos NAT tuning
 * base, which is kept through an "as" cast. The from-side check matches the NAT's source zones or
 * interfaces against the policy's source interfaces. The address checks loop over the policy
 * addresses and pass each comparison to the tuning base. Generated policies are numbered from the
 * base's shared sequence and collected in listNatPolicy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public abstract class JOSDestinationNatHelper
    {
        public JunosDestinationNat natDestination;
        public PolicyOrg fwRule;
        public NATTuningJunOS natBase;
        public List<PolicyOrg> listNatPolicy;
        public NATMergeDepth natMergeDepth;
        public abstract bool CheckOverlap();

        public JOSDestinationNatHelper(JunosDestinationNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            this.natDestination = nat;
            this.fwRule = policy;
            natBase = Base as NATTuningJunOS;
            // The constructor does not set natMergeDepth.
            this.listNatPolicy = new List<PolicyOrg>();
        }

        /// <summary>
        /// 2016-09-19 4.4 am2 support central NAT
        /// </summary>
        public bool UseCentralNat
        {
            get
            {
                // True only when central NAT merge is enabled, the OS version is at least OS52,
                // and the translated destination type is not "interface".
                return (ConverterManager.Instance.CurrentConvertJob as JuniperConvertJob).EnableCentralNATMerge
                    && ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= GaldaviaOSVersion.OS52
                    && natDestination.TransDstAddrType != "interface";
            }
        }

        #region from (security zones)
        /// <summary>
        /// Checks whether the NAT's from side covers any of the policy's source interfaces. A
        /// routing-instance source, or any from type other than interface or zone, never matches.
        /// </summary>
        public bool CheckFromInterface()
        {
            //2016-06-22 4.1 pm3 delete from [routing-instance name-of-instance]
            if (natDestination.FromType.Equals("routing-instance"))
            {
                return false;
            }

            if (natDestination.FromType.Equals("interface"))
            {
                // Zones are grouped by logical system. The policy's source interfaces are zone
                // names whose original interfaces are compared with the NAT from list. For
                // example, From ["ge-0/0/0"] matches source "trust" when zone "trust" lists
                // "ge-0/0/0".
                if (natBase.JOSNatZone != null && natBase.JOSNatZone.ContainsKey(natDestination.LogicalSystem))
                {
                    Dictionary<string, JOSNatZone> zones = natBase.JOSNatZone[natDestination.LogicalSystem];
                    if (zones != null)
                    {
                        foreach (string intf in fwRule.listSrcIntf)
                        {
                            if (zones.ContainsKey(intf))
                            {
                                List<string> strInterface = zones[intf].listOrigIF;
                                if (strInterface != null && strInterface.Count > 0)
                                {
                                    List<string> overlap = TuningUtil.GetListNameOverlap(natDestination.From, strInterface);
                                    if (overlap.Count > 0)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (natDestination.FromType.Equals("zone"))
            {
                // For a zone source, the NAT from names are compared directly with the policy's
                // source interfaces.
                List<string> overlap = TuningUtil.GetListNameOverlap(natDestination.From, fwRule.listSrcIntf);
                if (overlap.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region content
        /// <summary>
        /// True on the first non-empty policy address that equals the NAT address exactly or that
        /// the tuning base links to it by name. An empty list returns false.
        /// </summary>
        public bool CheckAddressName(string natAddress, List<string> fwAddress)
        {
            try
            {
                foreach (string address in fwAddress)
                {
                    if (!String.IsNullOrEmpty(address))
                    {
                        if (address.Equals(natAddress))
                        {
                            return true;
                        }
                        if (natBase.CheckAddressName(natAddress, address))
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
        /// Like CheckAddressName, but the tuning base compares address content, and there is no
        /// direct string test first.
        /// </summary>
        public bool CheckAddressContent(string natAddress, List<string> fwAddress)
        {
            try
            {
                foreach (string address in fwAddress)
                {
                    if (!String.IsNullOrEmpty(address))
                    {
                        if (natBase.CheckAddressContent(natAddress, address))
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
        #endregion

        //access-list with nat-tag and nat rule
        public void InsertNatPolicy(string package, string strPolicyID, PolicyOrg natpolicy)
        {
            try
            {
                // Post-increment takes the current value and advances the counter on the shared
                // base, so policies from different helpers on the same base get distinct names.
                int nSeq = natBase.nSeq++;
                natpolicy.strName = Convert.ToString(nSeq);
                natpolicy.strOriginal = "nat rule";
                natpolicy.nNatIndex = natDestination.nIndex;
                natpolicy.nIndex = 0;//will be sorted according to name
                // Tags the generated policy with its source NAT rule, whose index is also copied
                // into nNatIndex.
                natpolicy.NATTag = natDestination;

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
