/*
 * Keeps the IPv6 address groups of a tuning job in the per-scope lists that BaseListCollection
 * builds. A group is found by scanning both scopes for a matching Name; there is no lookup cache.
 * Edits set one named property through reflection. Member renames and parent-group links are
 * pushed into the groups themselves. Cleanup removes each group that no policy references and logs
 * it first, and names are limited to 63 characters.
 */
using System;
using System.Collections.Generic;

namespace DalneTec.Model.Tuning
{
    public class AddressGroup6Collection : BaseListCollection<AddressGroup6>, IFWGroupObjectCollection
    {
        public AddressGroup6Collection(List<AddressGroup6> c)
            : base(c)
        {
            // The name limit of 63 is what CheckPKObjNameLen compares against.
            this.FWObjNameLen = 63;
        }

        #region Interface Implementation
        /// <summary>
        /// Returns the first group in either scope whose Name equals PK as a string, or null when
        /// none does. A PK that is not a string becomes null through the as cast, so it can only
        /// match a group whose Name is null.
        /// </summary>
        public override AddressGroup6 GetValueByPK(Object PK)
        {
            foreach (KeyValuePair<ScopeType, List<AddressGroup6>> kpProfileMap in FWCollection)
            {
                foreach (AddressGroup6 grp in kpProfileMap.Value)
                {
                    if (grp.Name == (PK as string))
                    {
                        return grp;
                    }
                }
            }
            return (AddressGroup6)null;
        }

        /// <summary>
        /// Returns true when key is free. Returns false as soon as any group in either scope
        /// already carries that name, so a new or renamed group can be checked for a clash first.
        /// </summary>
        public override Boolean CheckPKConstrain(string key)
        {
            foreach (KeyValuePair<ScopeType, List<AddressGroup6>> kpProfileMap in FWCollection)
            {
                for (int i = 0; i < kpProfileMap.Value.Count; i++)
                {
                    if (kpProfileMap.Value[i].Name == key)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Example: with the limit of 63, a length of 63 passes and 64 fails.
        /// </summary>
        public override Boolean CheckPKObjNameLen(int len)
        {
            return len <= FWObjNameLen;
        }

        public override BaseFWObject Edit(string objName, Object PK, string property, Object oldValue, Object newValue, bool isPKEdit)
        {
            // PK is turned into a string so that a non-string key can still match by Name. The
            // first matching group is changed and returned; null means no group has that name.
            string stringValue = Convert.ToString(PK);
            foreach (KeyValuePair<ScopeType, List<AddressGroup6>> kpProfileMap in FWCollection)
            {
                foreach (AddressGroup6 grp in kpProfileMap.Value)
                {
                    // On a match, property must name a public property of the group's runtime
                    // type, because GetProperty returns null otherwise and the SetValue call then
                    // throws.
                    if (grp.Name == stringValue)
                    {
                        // Update the property
                        grp.GetType().GetProperty(property).SetValue(grp, newValue, null);
                        return grp;
                    }
                }
            }
            return (AddressGroup6)null;
        }

        public override void Delete(string objName, Object PK)
        {
        }

        public override Boolean IsRefrencedByGroup(Object PK, string objName)
        {
            return false;
        }

        public override Boolean IsRefrencedByPolicy(Object PK, string objName)
        {
            return false;
        }
        #endregion
        public List<string> GetRange(string PK, AddressIPCollection AI, AddressRangeCollection AR, AddressDomainCollection AD)
        {
            List<string> range = new List<string>();
            return range;
        }

        public List<string> GetAssociatedIntf(string PK)
        {
            AddressGroup6 addGrp = this.GetValueByPK(PK);
            return addGrp.AssociatedIntf;
        }

        public void UpdatePolicyReference(string package, PolicyOrg p, AddressIPCollection AI, AddressRangeCollection AR, AddressDomainCollection AD)
        {
        }

        private void GetNestedAddrObjs(AddressGroup ap, Dictionary<string, BaseFWObject> objDic, AddressIPCollection AI, AddressRangeCollection AR, AddressDomainCollection AD)
        {
        }

        public List<string> FlatAddress(string PK, AddressIPCollection AI, AddressRangeCollection AR, AddressDomainCollection AD)
        {
            List<string> flatAddresses = new List<string>();
            return flatAddresses;
        }

        /// <summary>
        /// Records grp as a parent, under the current domain, on each IPv6 group that grp lists as
        /// a direct member. Deeper members are not visited.
        /// </summary>
        public void UpdateGroupReference(AddressGroup6 grp)
        {
            foreach (KeyValuePair<ScopeType, List<AddressGroup6>> kpProfileMap in FWCollection)
            {
                foreach (AddressGroup6 addGrp in kpProfileMap.Value)
                {
                    if (grp.HasMember(addGrp.Name))
                    {
                        addGrp.AddReferencedGroup(grp.Name, grp, ConverterManager.Instance.GetCurrentDomain());
                    }
                }
            }
        }

        /// <summary>
        /// Renames a member from oldPK to newPK in every group, in either scope, that lists oldPK,
        /// so membership follows a rename of the member object.
        /// </summary>
        public void UpdateForMemberPKEdit(string FWType, string oldPK, string newPK)
        {
            foreach (KeyValuePair<ScopeType, List<AddressGroup6>> kpProfileMap in FWCollection)
            {
                foreach (AddressGroup6 grp in kpProfileMap.Value)
                {
                    if (grp.HasMember(oldPK))
                    {
                        // update the pk here
                        grp.ReplaceMember(oldPK, newPK);
                    }
                }
            }
        }

        public override void CleanupByPolicyReference()
        {
            foreach (KeyValuePair<ScopeType, List<AddressGroup6>> kpProfileMap in FWCollection)
            {
                List<AddressGroup6> lst_delete = new List<AddressGroup6>();
                // Groups to drop are gathered first and removed after the scan, because removing
                // inside this indexed loop would shift later items down and skip one.
                for (int i = 0; i < kpProfileMap.Value.Count; i++)
                {
                    AddressGroup6 obj = kpProfileMap.Value[i];
                    if (!obj.IsReferencedByPolicy())
                    {
                        obj.LogCleanup();
                        lst_delete.Add(obj);
                    }
                }

                if (lst_delete != null)
                {
                    foreach (AddressGroup6 obj in lst_delete)
                    {
                        kpProfileMap.Value.Remove(obj);
                    }
                }
            }
        }

        /// <summary>
        /// Each non-empty name is trimmed and matched against every group in both scopes, and each
        /// match adds one tip. A name found in both scopes gives two tips and an unknown name gives
        /// none, so the result does not line up with names by position. A null list gives an empty
        /// result.
        /// </summary>
        public override List<string> GetToolTipString(List<string> names)
        {
            List<string> tips = new List<string>();
            if (names != null)
            {
                foreach (string nm in names)
                {
                    if (!string.IsNullOrEmpty(nm))
                    {
                        string strName = nm.Trim();
                        foreach (KeyValuePair<ScopeType, List<AddressGroup6>> kpProfileMap in FWCollection)
                        {
                            foreach (AddressGroup6 obj in kpProfileMap.Value)
                            {
                                if (obj.Name == strName)
                                {
                                    tips.Add(obj.GetToolTipString());
                                }
                            }
                        }
                    }
                }
            }
            return tips;
        }

        public void TrimObjectName()
        {
        }
    }
}
