/*
 * Defines the base contract for policy optimizers, which keep a working list of PolicyOrg rules
 * and return an optimized list, plus a Stonesoft implementation. At construction the Stonesoft
 * optimizer fills its own list with a Clone of each input policy and keeps the tuning base cast to
 * NATTuningSS. Its OptimizePolicy returns that copied list as is.
 */
using System;
using System.Collections.Generic;
using NLog;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public abstract class PolicyOptimizer
    {
        public List<PolicyOrg> listPolicy;

        public abstract List<PolicyOrg> OptimizePolicy();
    }

    public class SSPolicyOptimizer : PolicyOptimizer
    {
        NATTuningSS natBase;
        public SSPolicyOptimizer(List<PolicyOrg> listInput , NATTuningBase Base)
        {
            try
            {
                this.listPolicy = new List<PolicyOrg>();
                if (this.listPolicy != null && listInput.Count > 0)
                {
                    PolicyOrg policy;
                    foreach (PolicyOrg pl in listInput)
                    {
                        policy = new PolicyOrg();
                        policy = pl.Clone();
                        this.listPolicy.Add(policy);
                    }
                }
                // The as-cast yields null instead of throwing when Base is not a NATTuningSS.
                natBase = Base as NATTuningSS;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Stonesoft Policy Optimization initiation failed: " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Exact, case-sensitive match on the literal rule-kind text; a null argument throws.
        /// </summary>
        public bool IsFirewallPolicy(string Original)
        {

            if (Original.Equals("firewall rule"))
            {
                return true;
            }
            return false;
        }

        public bool IsNatPolicy(string Original)
        {
            if (Original.Equals("nat rule"))
            {
                return true;
            }
            return false;
        }

        public override List<PolicyOrg> OptimizePolicy()
        {
            return listPolicy;
        }
    }
}
