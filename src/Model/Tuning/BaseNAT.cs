/*
 * Defines the serializable base for NAT rule types used in tuning. Subclasses must supply the
 * policy-generation and merge-summary lists. Every other hook has a default that returns a new
 * empty list or an empty string, so a type that overrides nothing gives callers empty results,
 * never null.
 */
using System;
using System.Collections.Generic;

namespace DalneTec.Model.Tuning
{
    [Serializable]
    public abstract class BaseNAT
    {
        public int nIndex;

        public int nLineNum;

        public abstract List<PolicyOrg> GetNatGenPolicy(string package, string policyName, NATTuningBase natBase);

        public abstract List<NATMergeSummary> GetNatMergeSummary(string package, string policyName, NATTuningBase natBase);

        public virtual List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
        {
            return new List<PolicyOrg>();
        }

        public virtual List<OriginalPolicy> GetRelatedOriginalPolicy(List<OriginalPolicy> pList, NATTuningBase natBase)
        {
            return new List<OriginalPolicy>();
        }

        public virtual List<string> GetNatReviewColName()
        {
            return new List<string>();
        }

        public virtual List<string> GetNatReviewRowContent()
        {
            return new List<string>();
        }

        /// <summary>
        /// The merge form columns are the review columns with a leading "Type" column, so
        /// overriding GetNatReviewColName also changes this result; with no override it is just
        /// ["Type"].
        /// </summary>
        public virtual List<string> GetMergeFormColName()
        {
            List<string> l = new List<string>();
            l.Add("Type");
            l.AddRange(GetNatReviewColName());
            return l;
        }



        public virtual List<string> GetMergeFormRowContent()
        {
            return new List<string>();
        }

        public virtual string GetPanelCaption()
        {
            return "";
        }

    }
}
