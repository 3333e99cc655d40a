/*
 * Sets the name-length limit for phase 2 entries and updates their links to policies and to phase
 * 1 entries. Each update visits every entry in every outer group of FWCollection.
 */
using System.Collections.Generic;

namespace DalneTec.Model.Tuning
{
    public class VPNPhase2Collection : BaseVPNCollection<VPNPh2>
    {
        public VPNPhase2Collection(Dictionary<string, VPNPh2> c) : base(c)
        {
            this.FWObjNameLen = Constants.GALDAVIA_VPN_P2_NAME_LEN;
        }
        public void ClearPolicyReference()
        {
            foreach (var kvPair in FWCollection)
            {
                foreach (var kvPair2 in kvPair.Value)
                {
                    kvPair2.Value.ClearReferencePolicy();
                }
            }
        }
        public void UpdatePolicyReference(string package, PolicyOrg p)
        {
            foreach (var kvPair in FWCollection)
            {
                foreach (var kvPair2 in kvPair.Value)
                {
                    // The policy decides for each entry: a tunnel it references gains the policy
                    // under this package and the current domain, and any other tunnel loses it.
                    // One call therefore brings every entry in line with p.
                    if (p.HasReferenceVPNTunnel(kvPair2.Key))
                    {
                        kvPair2.Value.AddReferencePolicy(package, p, ConverterManager.Instance.GetCurrentDomain());
                    }
                    else
                    {
                        kvPair2.Value.DeleteReferencedPolicy(package, p.nIndex, ConverterManager.Instance.GetCurrentDomain(), p.gLocation);
                    }
                }
            }
        }
        public void UpdateForMemberPKEdit(string FWType, string oldPK, string newPK)
        {
            foreach (var kvPair in FWCollection)
            {
                foreach (var kvPair2 in kvPair.Value)
                {
                    // Exact, case-sensitive match, and FWType is not used. For example, renaming
                    // "gw1" to "gw2" updates only the entries whose Phase1 is "gw1".
                    if (oldPK == kvPair2.Value.Phase1)
                    {
                        kvPair2.Value.Phase1 = newPK;
                    }
                }
            }
        }
    }
}
