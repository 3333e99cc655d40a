/*
 * Abstract base for NAT review sets: subclasses gather NAT entries for one system name from a
 * tuning object and expose them as a table keyed by category, then by rule set.
 */
using System;
using System.Collections.Generic;

namespace DalneTec.Model.Tuning
{
    public abstract class BaseNATReviewSet
    {
        protected Dictionary<String, Dictionary<String, List<BaseNAT>>> TableContent;
        protected static string NullRuleSet = "NullRuleSet";

        public abstract void GetNat(String Lsys, NATTuningBase natBase);

        public abstract void Clear();

        public virtual Dictionary<String, Dictionary<String, List<BaseNAT>>> GetTableContent()
        {
            return TableContent;
        }

        public abstract void FillTableContent();

        public abstract List<string> GetColName(string NatName);
    }
}
