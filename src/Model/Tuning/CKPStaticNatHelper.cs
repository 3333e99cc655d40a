/*
 * Abstract base for static NAT helpers. It holds the static NAT rule, the policy, the Checkpoint
 * tuning context, the output list and the merge depth in public fields that subclasses must fill.
 * It matches a NAT address against each entry of a policy address list, by name or content through
 * natBase. InsertNatPolicy numbers a generated policy from natBase's sequence and appends it.
 */
using System;
using System.Collections.Generic;
using DalneTec.Model;
using DalneTec.Utils;


namespace DalneTec.Model.Tuning
{
    public abstract class CKPStaticNatHelper
    {
        protected CKPStaticNatHelper()
        {
        }

        /// <summary>
        /// Nothing here assigns these fields. natBase and listNatPolicy must be set before matching
        /// or inserting, or those calls dereference null.
        /// </summary>
        public CKPStaticNat natStatic;
        public PolicyOrg fwRule;
        public NATTuningCheckpoint natBase;
        public List<PolicyOrg> listNatPolicy;
        public NATMergeDepth natMergeDepth;

        public abstract bool CheckOverlap();
        
        /// <summary>
        /// Central NAT needs both the job option and target firmware at OS52 or later.
        /// </summary>
        public bool UseCentralNat
        {
            get
            {
                // Read from the current job on every access. The job must be a
                // CheckpointConvertJob, or the as-cast gives null and the access throws.
                return (ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob).EnableCentralNATMerge &&
                       ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= GaldaviaOSVersion.OS52;
            }
        }

        /// <summary>
        /// Empty entries are skipped. Plain equality is tried before asking natBase, and an empty
        /// list gives false.
        /// </summary>
        public bool CheckAddressName(string natAddress, List<string> fwAddress)
        {
            try
            {
                foreach (string aToken in fwAddress)
                {
                    if (string.IsNullOrEmpty(aToken))
                    {
                        continue;
                    }

                    if (aToken.Equals(natAddress))
                    {
                        return true;
                    }

                    if (natBase.CheckAddressName(natAddress, aToken))
                    {
                        return true;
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
        /// Unlike the name check there is no equality shortcut, so every non-empty entry goes to
        /// natBase's content check.
        /// </summary>
        public bool CheckAddressContent(string natAddress, List<string> fwAddress)
        {
            try
            {
                foreach (string aToken in fwAddress)
                {
                    if (string.IsNullOrEmpty(aToken))
                    {
                        continue;
                    }

                    if (natBase.CheckAddressContent(natAddress, aToken))
                    {
                        return true;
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

        public void InsertNatPolicy(string package, string strPolicyToken, PolicyOrg natpolicy)
        {
            // Post-increment takes the current sequence and advances the shared counter, so
            // policies inserted through the same natBase get distinct numbers as both name and
            // original name.
            int seq = natBase.nSeq++;
            natpolicy.strName = Convert.ToString(seq);
            natpolicy.strOrigName = Convert.ToString(seq);
            natpolicy.strOriginal = "nat rule";
            natpolicy.nNatIndex = natStatic.nIndex;
            natpolicy.nIndex = 0;
            natpolicy.NATTag = natStatic;

            listNatPolicy.Add(natpolicy);
        }
    }
}
