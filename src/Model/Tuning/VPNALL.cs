/*
 * Combines a phase 1 collection and a phase 2 collection behind one collection interface, and
 * forwards each call to P1, P2 or both. Calls that name an object kind pick the collection by the
 * exact strings "VPNPhase1" and "VPNPhase2", while Add picks it by the object's runtime type.
 * Reference upkeep walks every phase 2 entry: UpdateGroupReferenceALL passes each one to P1, and
 * policy and key-rename updates go to P2 alone.
 */
using System;
using System.Collections.Generic;

namespace DalneTec.Model.Tuning
{
    public class VPNALL : BaseALLCollection, IFWGroupObjectCollection, IFWObjectCollection
    {
        /// <summary>
        /// Stores both collections as given; the forwarding methods dereference them, so both must
        /// be set before use.
        /// </summary>
        public VPNALL(VPNPhase1Collection p1, VPNPhase2Collection p2)
        {
            this.P1 = p1;
            this.P2 = p2;
        }
        public VPNPhase1Collection P1
        {
            get;
            set;
        }
        public VPNPhase2Collection P2
        {
            get;
            set;
        }
        /// <summary>
        /// True only when both collections accept the key; the &amp;&amp; skips P2 once P1 returns
        /// false.
        /// </summary>
        public bool CheckPKConstrain(string key)
        {
            return P1.CheckPKConstrain(key) && P2.CheckPKConstrain(key);
        }

        public bool CheckPKObjNameLen(int len)
        {
            return P1.CheckPKObjNameLen(len) && P2.CheckPKObjNameLen(len);
        }
        public override List<string> FindUndefinedObject(List<string> listObj)
        {
            List<string> vResult = new List<string>();
            foreach (string item in listObj)
            {
                // An entry is reported when it is not the literal "all" and both collections
                // accept it under CheckPKConstrain. For example, ["all", "t1", "t1"] can yield
                // ["t1", "t1"], because duplicates are neither merged nor skipped.
                if (item != "all" && CheckPKConstrain(item))
                {
                    vResult.Add(item);
                }
            }
    
            return vResult;
        }
        public void TrimObjectName()
        {
            // P1 is trimmed first and is handed P2, so its work runs before P2 trims its own
            // names.
            P1.TrimObjectName(P2);
            P2.TrimObjectName();
        }
        public void ClearPolicyReference()
        {
            try
            {
                P2.ClearPolicyReference();
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }
        public void UpdatePolicyReference(string package, PolicyOrg p)
        {
            try
            {
                P2.UpdatePolicyReference(package, p);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void UpdateGroupReferenceALL()
        {
            // FWCollection is two levels deep; the inner loop reaches each phase 2 object in every
            // outer group.
            foreach (var kvPair in P2.FWCollection)
            {
                foreach (var kvPair2 in kvPair.Value)
                {
                    P1.UpdatePhase2Reference(kvPair2.Value);
                }
            }
        }
        public void UpdateForMemberPKEdit(string FWType, string oldPK, string newPK)
        {
            P2.UpdateForMemberPKEdit(FWType, oldPK, newPK);
        }
        public void CleanupByPolicyReference()
        {
            P1.CleanupByPolicyReference();
            P2.CleanupByPolicyReference();
        }
        public override List<string> GetToolTipString(List<string> names)
        {
            List<string> list = new List<string>();
            return list;
        }
        /// <summary>
        /// Routes by runtime type; an object that is neither VPNPh1 nor VPNPh2 is dropped without
        /// error.
        /// </summary>
        public void Add<T>(string key, T obj) where T : BaseFWObject
        {
            if (obj is VPNPh1)
            {
                P1.Add<T>(key, obj);
            }
            else if (obj is VPNPh2)
            {
                P2.Add<T>(key, obj);
            }
        }
        public BaseFWObject Edit(string objName, object PK, string property, object oldValue, object newValue, bool isPKEdit)
        {
            // Case-sensitive match on the kind name; any other name returns null and edits
            // nothing.
            switch (objName)
            {
                case "VPNPhase1":
                    return P1.Edit(objName, PK, property, oldValue, newValue, isPKEdit);
                case "VPNPhase2":
                    return P2.Edit(objName, PK, property, oldValue, newValue, isPKEdit);
                default:
                    return null;
            }
        }
        public void Delete(string objName, object PK)
        {
        }
        protected override IFWObjectCollection GetColectionByName(string objName)
        {
            switch (objName)
            {
                case "VPNPhase1":
                    return P1;
                case "VPNPhase2":
                    return P2;
                default:
                    return null;
            }
        }
        public override void GetConversionStatistics(Dictionary<String, int> sDict)
        {
        }
    }
}
