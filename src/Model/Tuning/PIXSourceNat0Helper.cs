/*
 * Holds a source NAT entry, a firewall policy and the PIX NAT tuning context, and tests whether a
 * NAT address matches any entry of a policy address list, either by name or by content. Subclasses
 * decide overlap through CheckOverlap, and they must set natMergeDepth themselves because the
 * constructor leaves it at its default.
 */
namespace DalneTec.Model.Tuning
{
    using DalneTec.Utils;
    using System;
    using System.Collections.Generic;

    public abstract class PIXSourceNat0Helper
    {
        public CiscoPIXSourceNat natSource;
        public PolicyOrg fwRule;
        public NATTuningCiscoPIX natBase;
        public NATMergeDepth natMergeDepth;

        public abstract bool CheckOverlap();

        public PIXSourceNat0Helper(CiscoPIXSourceNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natSource = nat;
            fwRule = policy;
            // Base must be a NATTuningCiscoPIX; any other type leaves natBase null, and the
            // address checks below then cannot run.
            natBase = Base as NATTuningCiscoPIX;
        }

        /// <summary>
        /// Returns true at the first entry that equals natAddress exactly or that
        /// natBase.CheckAddressName accepts; null or empty entries are skipped, and an empty list
        /// gives false.
        /// </summary>
        public bool CheckAddressName(string natAddress, List<string> fwAddress)
        {
            try
            {
                foreach (string listItem in fwAddress)
                {
                    if (string.IsNullOrEmpty(listItem))
                        continue;
                    if (listItem.Equals(natAddress))
                    {
                        return true;
                    }
                    if (natBase.CheckAddressName(natAddress, listItem))
                    {
                        return true;
                    }
                }
            }
            catch (Exception exp)
            {
                // Failures are logged with their message and then thrown again, so callers still
                // see the exception.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + exp.Message);
                throw exp;
            }
            return false;
        }

        /// <summary>
        /// Unlike CheckAddressName, there is no exact-string shortcut; every non-empty entry goes
        /// straight to natBase.CheckAddressContent.
        /// </summary>
        public bool CheckAddressContent(string natAddress, List<string> fwAddress)
        {
            try
            {
                foreach (string listItem in fwAddress)
                {
                    if (string.IsNullOrEmpty(listItem))
                        continue;
                    if (natBase.CheckAddressContent(natAddress, listItem))
                    {
                        return true;
                    }
                }
            }
            catch (Exception exp)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + exp.Message);
                throw exp;
            }
            return false;
        }
    }
}
