/*
 * Holds Check Point data used while tuning NAT: a plain firewall record and a base helper that
 * matches one NAT rule against one firewall policy. The matching methods compare each non-empty
 * firewall address or service with the NAT rule's value. Where it applies, they try an exact name
 * match first and then defer to the shared NATTuningCheckpoint object. That object also hands out
 * sequence numbers when InsertNatPolicy adds a generated policy to listNatPolicy, and subclasses
 * decide overlap through CheckOverlap.
 */
using System;
using System.Collections.Generic;

namespace DalneTec.Model.Tuning
{
    #region CheckPoint
    public class CKPFirewall
    {
        public string Name;
        public string Lead2InternetIP;
        public List<string> InterfaceIP;
    }

    public abstract class CKPRuleNatHelper
    {
        public CKPRuleNat natRule;
        public PolicyOrg fwRule;
        public NATTuningCheckpoint natBase;
        public List<PolicyOrg> listNatPolicy;
        public NATMergeDepth natMergeDepth;

        /// <summary>
        /// True only when the current job is a Check Point job with central NAT merge enabled and
        /// its target OS version, read as an int, is at least 1.
        /// </summary>
        protected bool UseCentralNat
        {
            get { return (ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob).EnableCentralNATMerge && (int)ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= 1; }
        }

        public abstract bool CheckOverlap();

        /// <summary>
        /// Returns true on the first match, and an exact string match short-circuits before natBase
        /// is consulted. Null or empty entries are skipped, so an empty list returns false.
        /// </summary>
        public bool CheckAddressName(string natAddress, List<string> fwAddress)
        {
            try
            {
                foreach (string sAddress in fwAddress)
                {
                    if (string.IsNullOrEmpty(sAddress)) continue;
                    if (sAddress.Equals(natAddress)) return true;
                    if (natBase.CheckAddressName(natAddress, sAddress)) return true;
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
        /// Unlike CheckAddressName, there is no direct string comparison here; every non-empty
        /// entry is passed to natBase.CheckAddressContent.
        /// </summary>
        public bool CheckAddressContent(string natAddress, List<string> fwAddress)
        {
            try
            {
                foreach (string sAddress in fwAddress)
                {
                    if (string.IsNullOrEmpty(sAddress)) continue;
                    if (natBase.CheckAddressContent(natAddress, sAddress)) return true;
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
        /// Compares natRule.OrigService against each service of fwRule, exact name first and then
        /// through natBase. It needs both natRule and fwRule to be set.
        /// </summary>
        public bool CheckServiceName()
        {
            try
            {
                foreach (string sService in fwRule.listService)
                {
                    if (string.IsNullOrEmpty(sService)) continue;
                    if (sService.Equals(natRule.OrigService)) return true;
                    if (natBase.CheckServiceName(natRule.OrigService, sService)) return true;
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }

            return false;
        }

        public void InsertNatPolicy(string package, string strPolicyToken, PolicyOrg natpolicy)
        {
            // only set values here for new natpolicy
            natpolicy.strName = Convert.ToString(natBase.nSeq++);
            natpolicy.strOriginal = "nat rule";
            natpolicy.nNatIndex = natRule.nIndex;
            natpolicy.nIndex = 0;
            // NATTag and nNatIndex tie the generated policy back to the NAT rule it came from.
            natpolicy.NATTag = natRule;
            listNatPolicy.Add(natpolicy);
        }
    }
    #endregion
}
