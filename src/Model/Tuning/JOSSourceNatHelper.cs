/*
 * Base for Junos source-NAT helpers, each pairing one source-NAT entry with one firewall rule.
 * Subclasses implement CheckOverlap. The shared members test whether the rule's source and
 * destination zones meet the entry's from and to context, and they compare addresses by name or
 * content through natBase. They also express the entry's protocols as service ranges and add
 * NAT-tagged rule copies to listNatPolicy, numbered from natBase.nSeq.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Model;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public abstract class JOSSourceNatHelper
    {
        public JunosSourceNat natSource;
        public PolicyOrg fwRule;

        public NATTuningJunOS natBase;

        public List<PolicyOrg> listNatPolicy;

        /// <summary>
        /// Not assigned by this constructor.
        /// </summary>
        public NATMergeDepth natMergeDepth;

        public abstract bool CheckOverlap();

        public JOSSourceNatHelper(JunosSourceNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natSource = nat;
            fwRule = policy;

            // The as cast gives null when Base is not a NATTuningJunOS, and any later use of
            // natBase would then throw NullReferenceException.
            natBase = Base as NATTuningJunOS;

            listNatPolicy = new List<PolicyOrg>();
        }

        /// <summary>
        /// The rule's tcp, udp and icmp protocols, on its port or on all ports, as service ranges;
        /// null when the rule names no protocol, or one of another kind, which can't be compared.
        /// </summary>
        protected List<ServiceValueRange> GetNatServiceRanges()
        {
            if (natSource.Protocol == null)
            {
                return null;
            }
            List<ServiceValueRange> listNatRange = new List<ServiceValueRange>();
            foreach (string proto in natSource.Protocol)
            {
                if (proto != "tcp" && proto != "udp" && proto != "icmp")
                {
                    return null;
                }
                ServiceValueRange range = new ServiceValueRange();
                range.strType = proto;
                range.strSrcPortRange = "0-65535";
                // Example: DstPort "80" gives "80-80", "1000-2000" is kept as is, and a null or
                // empty DstPort gives "0-65535".
                range.strDstPortRange = string.IsNullOrEmpty(natSource.DstPort) ? "0-65535" : natSource.DstPort.Contains("-") ? natSource.DstPort : natSource.DstPort + "-" + natSource.DstPort;
                range.strICMPTypeRange = "0-255";
                range.strICMPCodeRange = "0-255";
                listNatRange.Add(range);
            }
            return listNatRange;
        }

        public bool UseCentralNat
        {
            get
            {
                // True only when the job enables central NAT merge and targets OS52 or later,
                // and the source translation is not interface-based. The cast expects a
                // JuniperConvertJob; any other job type throws here.
                return ((ConverterManager.Instance.CurrentConvertJob as JuniperConvertJob).EnableCentralNATMerge &&
                    ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= GaldaviaOSVersion.OS52 &&
                    natSource.TransSrcAddrType != "interface");
            }
        }

        /// <summary>
        /// Tests whether the rule's source zones fit the entry's from context. A rule zone of "any"
        /// always matches and a routing-instance never does. For "interface", the rule's zones are
        /// mapped to their interfaces in the entry's logical system and compared with the entry's
        /// interfaces. For "zone", the names are compared directly. Any other from type gives
        /// false.
        /// </summary>
        public bool CheckFromInterface()
        {
            if (fwRule.listSrcIntf.Contains("any"))
                return true;

            if (natSource.FromType.Equals("routing-instance"))
            {
                return false;
            }
            else if (natSource.FromType.Equals("interface"))
            {
                // A missing zone table, or no entry for this logical system, ends in false.
                if (natBase.JOSNatZone != null && natBase.JOSNatZone.ContainsKey(natSource.LogicalSystem))
                {
                    Dictionary<string, JOSNatZone> JOSNatZone = natBase.JOSNatZone[natSource.LogicalSystem];
                    if (JOSNatZone != null)
                    {
                        foreach (string strZone in fwRule.listSrcIntf)
                        {
                            if (JOSNatZone.ContainsKey(strZone))
                            {
                                // Only zones with at least one listed interface can match; an
                                // interface shared with natSource.From is enough.
                                List<string> listIntf = JOSNatZone[strZone].listOrigIF;
                                if (listIntf != null && listIntf.Count > 0)
                                {
                                    List<string> listOverlap = TuningUtil.GetListNameOverlap(natSource.From, listIntf);
                                    if (listOverlap.Count > 0)
                                        return true;
                                }//if(listIntf != null && listIntf.Count > 0)
                            }//if(JOSNatZone.ContainsKey(strZone))
                        }//foreach (string strZone in fwRule.listSrcIntf)
                    }//if(JOSNatZone != null)
                }//if(natBase.JOSNatZone.ContainsKey(natSource.LogicalSystem))
            }
            else if (natSource.FromType.Equals("zone"))
            {
                List<string> listOverlap = TuningUtil.GetListNameOverlap(natSource.From, fwRule.listSrcIntf);
                if (listOverlap.Count > 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Mirror of CheckFromInterface that uses the rule's destination zones and the entry's to
        /// context.
        /// </summary>
        public bool CheckToInterface()
        {
            if (fwRule.listDstIntf.Contains("any"))
                return true;

            if (natSource.ToType.Equals("routing-instance"))
            {
                return false;
            }
            else if (natSource.ToType.Equals("interface"))
            {
                if (natBase.JOSNatZone != null && natBase.JOSNatZone.ContainsKey(natSource.LogicalSystem))
                {
                    Dictionary<string, JOSNatZone> JOSNatZone = natBase.JOSNatZone[natSource.LogicalSystem];
                    if (JOSNatZone != null)
                    {
                        foreach (string strZone in fwRule.listDstIntf)
                        {
                            if (JOSNatZone.ContainsKey(strZone))
                            {
                                List<string> listIntf = JOSNatZone[strZone].listOrigIF;
                                if (listIntf != null && listIntf.Count > 0)
                                {
                                    List<string> listOverlap = TuningUtil.GetListNameOverlap(natSource.To, listIntf);
                                    if (listOverlap.Count > 0)
                                        return true;
                                }//if(listIntf != null && listIntf.Count > 0)
                            }//if(JOSNatZone.ContainsKey(strZone))
                        }//foreach (string strZone in fwRule.listDstIntf)
                    }//if(JOSNatZone != null)
                }//if(natBase.JOSNatZone.ContainsKey(natSource.LogicalSystem))
            }
            else if (natSource.ToType.Equals("zone"))
            {
                List<string> listOverlap = TuningUtil.GetListNameOverlap(natSource.To, fwRule.listDstIntf);
                if (listOverlap.Count > 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Matches when any non-empty rule address equals the NAT address or natBase reports the
        /// two names as matching. Empty rule entries are skipped, and an empty list gives false.
        /// </summary>
        public bool CheckAddressName(string natAddress, List<string> fwAddress)
        {
            try
            {
                foreach (string strAddress in fwAddress)
                {
                    if (!string.IsNullOrEmpty(strAddress) && (strAddress.Equals(natAddress) || natBase.CheckAddressName(natAddress, strAddress)))
                        return true;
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
        /// Same loop as CheckAddressName, but each pair is judged only by natBase's content
        /// comparison.
        /// </summary>
        public bool CheckAddressContent(string natAddress, List<string> fwAddress)
        {
            try
            {
                foreach (string strAddress in fwAddress)
                {
                    if (!string.IsNullOrEmpty(strAddress) && natBase.CheckAddressContent(natAddress, strAddress))
                        return true;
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
                int nAddOnSeq;
                // The current sequence number is taken and then incremented. For example, nSeq 7
                // names the copy "7" and leaves nSeq at 8, so copies get consecutive names across
                // helpers that share natBase.
                nAddOnSeq = natBase.nSeq++;

                natpolicy.strName = Convert.ToString(nAddOnSeq);
                natpolicy.strOriginal = "nat rule";

                // nNatIndex and NATTag link the copy back to the source entry, and nIndex is reset
                // to 0.
                natpolicy.nNatIndex = natSource.nIndex;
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
