/*
 * Keeps the IPv4 address groups of a tuning job in per-scope lists and adds a name-to-group cache
 * for lookups. The cache is filled on first use and emptied by every change that can alter a name
 * or remove a group. Groups can nest other groups, so the range, flattening and policy-reference
 * walks recurse through member names, and each walk guards against cycles. Member names are
 * resolved against the IP, range and domain collections the caller passes in. When a policy names
 * a group, the policy is also recorded on every object nested inside it, and over-long names are
 * shortened with the new name pushed into groups and policies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    public class AddressGroupCollection : BaseListCollection<AddressGroup>, IFWGroupObjectCollection
    {
        /// <summary>
        /// Cache from group name to group, covering both scopes. An empty dictionary means the
        /// cache is not built: GetValueByPK rebuilds it, and Edit, Delete, cleanup and name
        /// trimming clear it.
        /// </summary>
        Dictionary<string, AddressGroup> DictOfFWCollection;
        public AddressGroupCollection(List<AddressGroup> c)
            : base(c)
        {
            this.FWObjNameLen = 63;
            DictOfFWCollection = new Dictionary<string, AddressGroup>();
        }

        #region Interface Implementation
        public override AddressGroup GetValueByPK(Object PK)
        {
            // The cache is rebuilt only when empty. If two groups in different scopes share a
            // name, the indexer keeps only the one met last.
            if (DictOfFWCollection.Count == 0)
            {
                foreach (KeyValuePair<ScopeType, List<AddressGroup>> kpProfileMap in FWCollection)
                {
                    foreach (AddressGroup grp in kpProfileMap.Value)
                    {
                        DictOfFWCollection[grp.Name] = grp;
                    }
                }
            }
            AddressGroup ret;
            // PK must be a non-null string. A null or non-string PK becomes a null key, and
            // TryGetValue throws on a null key.
            if (DictOfFWCollection.TryGetValue(PK as string, out ret))
            {
                return ret;
            }
            return (AddressGroup)null;
        }

        /// <summary>
        /// Returns true when no group in either scope has the name key yet, and false on the first
        /// clash.
        /// </summary>
        public override Boolean CheckPKConstrain(string key)
        {
            foreach (KeyValuePair<ScopeType, List<AddressGroup>> kpProfileMap in FWCollection)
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

        public override Boolean CheckPKObjNameLen(int len)
        {
            return len <= FWObjNameLen;
        }

        public override BaseFWObject Edit(string objName, Object PK, string property, Object oldValue, Object newValue, bool isPKEdit)
        {
            // Finds the first group in either scope whose Name equals PK as a string, sets the
            // named property on it through reflection, and returns it. Null means no group
            // matched.
            string stringValue = Convert.ToString(PK);
            foreach (KeyValuePair<ScopeType, List<AddressGroup>> kpProfileMap in FWCollection)
            {
                foreach (AddressGroup grp in kpProfileMap.Value)
                {
                    if (grp.Name == stringValue)
                    {
                        // Update the property
                        grp.GetType().GetProperty(property).SetValue(grp, newValue, null);
                        // The edited property may be Name, which is the cache key, so the cache is
                        // dropped and rebuilt on the next lookup.
                        DictOfFWCollection.Clear();
                        return grp;
                    }
                }
            }
            return (AddressGroup)null;
        }

        public override void Delete(string objName, Object PK)
        {
            // Removes only the first group named PK, searching both scopes, and then stops; an
            // unknown name changes nothing.
            string stringValue = Convert.ToString(PK);
            foreach (KeyValuePair<ScopeType, List<AddressGroup>> kpProfileMap in FWCollection)
            {
                foreach (AddressGroup grp in kpProfileMap.Value)
                {
                    if (grp.Name == stringValue)
                    {
                        kpProfileMap.Value.Remove(grp);
                        DictOfFWCollection.Clear();
                        // Returning right after Remove keeps the foreach from advancing its
                        // enumerator over a list that has just changed, which would throw.
                        return;
                    }
                }
            }
        }

        public override Boolean IsRefrencedByGroup(Object PK, string objName)
        {
            // Answers for the first group named PK in either scope by asking the group itself; an
            // unknown name gives false.
            string stringValue = Convert.ToString(PK);
            foreach (KeyValuePair<ScopeType, List<AddressGroup>> kpProfileMap in FWCollection)
            {
                foreach (AddressGroup addGrp in kpProfileMap.Value)
                {
                    if (addGrp.Name == stringValue)
                    {
                        return addGrp.IsReferencedByGroup();
                    }
                }
            }

            return false;
        }

        public override Boolean IsRefrencedByPolicy(Object PK, string objName)
        {
            // Same search as IsRefrencedByGroup, but asks the group whether any policy references
            // it.
            string stringValue = Convert.ToString(PK);
            foreach (KeyValuePair<ScopeType, List<AddressGroup>> kpProfileMap in FWCollection)
            {
                foreach (AddressGroup addGrp in kpProfileMap.Value)
                {
                    if (addGrp.Name == stringValue)
                    {
                        return addGrp.IsReferencedByPolicy();
                    }
                }
            }

            return false;
        }
        #endregion
        public List<string> GetRange(string PK, AddressIPCollection AI, AddressRangeCollection AR, AddressDomainCollection AD)
        {
            // Starts the recursive walk with an empty set of groups on the current path.
            return GetRange(PK, AI, AR, AD, new HashSet<string>());
        }

        /// <summary>
        /// For each member of group PK, collects the strings that the IP and range collections
        /// return, then recurses in case the member is itself a group. A name that is not a group
        /// gives an empty list from that call. visited holds only the groups on the current chain,
        /// and PK is taken out again on return. As a result, a group reached through two separate
        /// parents is expanded both times.
        /// </summary>
        private List<string> GetRange(string PK, AddressIPCollection AI, AddressRangeCollection AR, AddressDomainCollection AD, HashSet<string> visited)
        {
            List<string> range = new List<string>();
            // Example: A lists B and B lists A. GetRange(A) adds A, descends into B, then tries A
            // again. Add returns false, that branch yields nothing, and the walk ends.
            if (!visited.Add(PK))
            {
                return range;
            }
            AddressGroup addrGrp = this.GetValueByPK(PK);
            if (addrGrp != null && addrGrp.MemberList != null)
            {
                foreach (string mem in addrGrp.MemberList)
                {
                    string rangeIP = AI.GetRange(mem);
                    if (!string.IsNullOrEmpty(rangeIP))
                        range.Add(rangeIP);

                    string rangeIPRange = AR.GetRange(mem);
                    if (!string.IsNullOrEmpty(rangeIPRange))
                        range.Add(rangeIPRange);

                    string rangeDomain = AD.GetRange(mem);

                    List<string> rangeAddressGroup = this.GetRange(mem, AI, AR, AD, visited);
                    if (rangeAddressGroup.Count > 0)
                    {
                        range.AddRange(rangeAddressGroup);
                    }
                }
            }

            visited.Remove(PK);
            return range;
        }

        public List<string> GetAssociatedIntf(string PK)
        {
            AddressGroup addGrp = this.GetValueByPK(PK);
            return addGrp.AssociatedIntf;
        }

        public void ClearPolicyReference()
        {
            // Asks every group in both scopes to drop its recorded policy references.
            foreach (KeyValuePair<ScopeType, List<AddressGroup>> kpProfileMap in FWCollection)
            {
                foreach (AddressGroup grp in kpProfileMap.Value)
                {
                    grp.ClearReferencePolicy();
                }
            }
        }

        /// <summary>
        /// For each group, checks whether policy p names it. If so, the policy is recorded on the
        /// group and, after the walk, on every object nested inside it at any depth, so a nested
        /// group met later keeps it. If not, any earlier record of p is removed from the group.
        /// </summary>
        public void UpdatePolicyReference(string package, PolicyOrg p, AddressIPCollection AI, AddressRangeCollection AR, AddressDomainCollection AD)
        {
            // search all the embedded members within group and add the referenced policy list
            Dictionary<string, BaseFWObject> objDic = new Dictionary<string, BaseFWObject>();
            foreach (KeyValuePair<ScopeType, List<AddressGroup>> kpProfileMap in FWCollection)
            {
                foreach (AddressGroup grp in kpProfileMap.Value)
                {
                    if(p.HasReferenceAddress(grp.Name))
                    {
                        grp.AddReferencePolicy(package, p, ConverterManager.Instance.GetCurrentDomain());
                        GetNestedAddrObjs(grp, objDic, AI, AR, AD);
                    }
                    else
                    {
                        // When p does not name the group, the group's earlier record of p is
                        // removed. That record is matched by p's nIndex and gLocation under this
                        // package and the current domain.
                        grp.DeleteReferencedPolicy(package, p.nIndex, ConverterManager.Instance.GetCurrentDomain(), p.gLocation);
                    }
                }
            }
            // objDic is shared across every group that p names. An object nested in several of
            // them is therefore in the dictionary once and gets this call once.
            foreach (KeyValuePair<string, BaseFWObject> kp in objDic)
            {
                kp.Value.AddReferencePolicy(package, p, ConverterManager.Instance.GetCurrentDomain());
            }
        }

        /// <summary>
        /// Same pass as the PolicyOrg overload, except that a group not named by the multicast
        /// policy loses the record matched by the policy's strName.
        /// </summary>
        public void UpdatePolicyReference(string package, MulticastPolicy p, AddressIPCollection AI, AddressRangeCollection AR, AddressDomainCollection AD)
        {
            // search all the embedded members within group and add the referenced policy list
            Dictionary<string, BaseFWObject> objDic = new Dictionary<string, BaseFWObject>();
            foreach (KeyValuePair<ScopeType, List<AddressGroup>> kpProfileMap in FWCollection)
            {
                foreach (AddressGroup grp in kpProfileMap.Value)
                {
                    if (p.HasReferenceAddress(grp.Name))
                    {
                        grp.AddReferencePolicy(package, p, ConverterManager.Instance.GetCurrentDomain());
                        GetNestedAddrObjs(grp, objDic, AI, AR, AD);
                    }
                    else
                    {
                        grp.DeleteReferencedMulticastPolicy(package, p.strName, ConverterManager.Instance.GetCurrentDomain());
                    }
                }
            }
            foreach (KeyValuePair<string, BaseFWObject> kp in objDic)
            {
                kp.Value.AddReferencePolicy(package, p, ConverterManager.Instance.GetCurrentDomain());
            }
        }

        /// <summary>
        /// Adds to objDic, keyed by name, each address, range and domain from every scope that ap
        /// lists as a member, then each member group, descending into it. A name already in objDic
        /// is skipped, so the first object found under a name wins across the three collections.
        /// </summary>
        private void GetNestedAddrObjs(AddressGroup ap, Dictionary<string, BaseFWObject> objDic, AddressIPCollection AI, AddressRangeCollection AR, AddressDomainCollection AD)
        {
            foreach (KeyValuePair<ScopeType, Dictionary<string, Address>> kpProfileMap in AI.FWCollection)
            {
                foreach (KeyValuePair<string, Address> kp in kpProfileMap.Value)
                {
                    if (ap.HasMember(kp.Key) && !objDic.ContainsKey(kp.Key))
                    {
                        objDic.Add(kp.Key, kp.Value);
                    }
                }
            }

            foreach (KeyValuePair<ScopeType, Dictionary<string, AddressRange>> kpProfileMap in AR.FWCollection)
            {
                foreach (KeyValuePair<string, AddressRange> kp in kpProfileMap.Value)
                {
                    if (ap.HasMember(kp.Key) && !objDic.ContainsKey(kp.Key))
                    {
                        objDic.Add(kp.Key, kp.Value);
                    }
                }
            }

            foreach (KeyValuePair<ScopeType, Dictionary<string, AddressDomain>> kpProfileMap in AD.FWCollection)
            {
                foreach (KeyValuePair<string, AddressDomain> kp in kpProfileMap.Value)
                {
                    if (ap.HasMember(kp.Key) && !objDic.ContainsKey(kp.Key))
                    {
                        objDic.Add(kp.Key, kp.Value);
                    }
                }
            }

            foreach (KeyValuePair<ScopeType, List<AddressGroup>> kpProfileMap in FWCollection)
            {
                foreach (AddressGroup grp in kpProfileMap.Value)
                {
                    // The group is added before the descent, which stops cycles. If A lists B and
                    // B lists A, GetNestedAddrObjs(A) adds B and descends, adds A and descends
                    // again, finds B already present and ends there. A group can thus end up in
                    // its own nested set.
                    if (ap.HasMember(grp.Name) && !objDic.ContainsKey(grp.Name))
                    {
                        objDic.Add(grp.Name, grp);
                        GetNestedAddrObjs(grp, objDic, AI, AR, AD);
                    }
                }
            }
        }

        public List<string> FlatAddress(string PK, AddressIPCollection AI, AddressRangeCollection AR, AddressDomainCollection AD)
        {
            // Starts flattening with an empty visited set.
            return FlatAddress(PK, AI, AR, AD, new HashSet<string>());
        }

        /// <summary>
        /// Returns the leaf address, range and domain names reachable from group PK. Nested group
        /// names are not returned, only their contents. Unlike GetRange, visited is never cleared,
        /// so each group is flattened at most once per top-level call, which also stops cycles. An
        /// unknown PK gives an empty list.
        /// </summary>
        private List<string> FlatAddress(string PK, AddressIPCollection AI, AddressRangeCollection AR, AddressDomainCollection AD, HashSet<string> visited)
        {
            List<string> flatAddresses = new List<string>();
            AddressGroup grp = this.GetValueByPK(PK);
            if (grp == null)
            {
                return flatAddresses;
            }
            if (!visited.Add(PK))
            {
                return flatAddresses;
            }

            IEnumerable<string> addGrpLst = grp.MemberList.Select(number => number);
            // Members go into a set so that each scope's name set can be intersected with it.
            HashSet<string> addGrpSet = new HashSet<string>(addGrpLst);

            // Filter AddressIP
            foreach (KeyValuePair<ScopeType, Dictionary<string, Address>> kpProfileMap in AI.FWCollection)
            {
                IEnumerable<string> AddIPLst = kpProfileMap.Value.Select(number => number.Key);
                HashSet<string> addIPSet = new HashSet<string>(AddIPLst);

                addIPSet.IntersectWith(addGrpSet);

                flatAddresses.AddRange(addIPSet.ToList());
            }

            // Filter AddressRange
            foreach (KeyValuePair<ScopeType, Dictionary<string, AddressRange>> kpProfileMap in AR.FWCollection)
            {
                IEnumerable<string> AddIRLst = kpProfileMap.Value.Select(number => number.Key);
                HashSet<string> addIRSet = new HashSet<string>(AddIRLst);
                addIRSet.IntersectWith(addGrpSet);

                flatAddresses.AddRange(addIRSet.ToList());
            }

            // Filter IPAddressDomain
            foreach (KeyValuePair<ScopeType, Dictionary<string, AddressDomain>> kpProfileMap in AD.FWCollection)
            {
                IEnumerable<string> AddDomainLst = kpProfileMap.Value.Select(number => number.Key);
                HashSet<string> addDMSet = new HashSet<string>(AddDomainLst);
                addDMSet.IntersectWith(addGrpSet);

                flatAddresses.AddRange(addDMSet.ToList());
            }

            // Filter IPAddressGroup
            foreach (KeyValuePair<ScopeType, List<AddressGroup>> kpProfileMap in FWCollection)
            {
                IEnumerable<string> AddIGLst = kpProfileMap.Value.Select(number => number.Name);
                HashSet<string> addIGSet = new HashSet<string>(AddIGLst);
                addIGSet.IntersectWith(addGrpSet);

                foreach (string memPK in addIGSet)
                {
                    List<string> flats = FlatAddress(memPK, AI, AR, AD, visited);
                    if (flats.Count > 0)
                    {
                        flatAddresses.AddRange(flats);
                    }
                }
            }

            // Example: G lists h1 and G2, and G2 lists r1 and h1, where h1 is an address and r1 a
            // range. G yields h1 and G2 yields h1 and r1, giving h1, h1, r1, which Distinct
            // reduces to h1, r1.
            return flatAddresses.Distinct().ToList();
        }

        /// <summary>
        /// Records grp as a parent on each group that grp lists directly as a member; deeper groups
        /// are not reached from here.
        /// </summary>
        public void UpdateGroupReference(AddressGroup grp)
        {
            foreach (KeyValuePair<ScopeType, List<AddressGroup>> kpProfileMap in FWCollection)
            {
                foreach (AddressGroup addGrp in kpProfileMap.Value)
                {
                    if (grp.HasMember(addGrp.Name))
                    {
                        addGrp.AddReferencedGroup(grp.Name, grp, ConverterManager.Instance.GetCurrentDomain());
                    }
                }
            }
        }

        /// <summary>
        /// Renames member oldPK to newPK in every group in both scopes that lists it.
        /// TrimObjectName calls this after renaming a group, so that parent groups follow the new
        /// name.
        /// </summary>
        public void UpdateForMemberPKEdit(string FWType, string oldPK, string newPK)
        {
            foreach (KeyValuePair<ScopeType, List<AddressGroup>> kpProfileMap in FWCollection)
            {
                foreach (AddressGroup grp in kpProfileMap.Value)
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
            // Drops every group that no policy references and logs each one. Per scope this
            // happens in two steps, gather then remove, because removing inside the indexed loop
            // would skip the item that slides into the freed slot.
            foreach (KeyValuePair<ScopeType, List<AddressGroup>> kpProfileMap in FWCollection)
            {
                List<AddressGroup> lst_delete = new List<AddressGroup>();
                for (int i = 0; i < kpProfileMap.Value.Count; i++)
                {
                    AddressGroup obj = kpProfileMap.Value[i];
                    if (!obj.IsReferencedByPolicy())
                    {
                        obj.LogCleanup();
                        lst_delete.Add(obj);
                    }
                }

                if (lst_delete != null)
                {
                    foreach (AddressGroup obj in lst_delete)
                    {
                        kpProfileMap.Value.Remove(obj);
                        // Each removal empties the name cache, so the next lookup cannot return a
                        // removed group.
                        DictOfFWCollection.Clear();
                    }
                }
            }
        }

        public override List<string> GetToolTipString(List<string> names)
        {
            // Names are trimmed and empty ones skipped, and every matching group in both scopes
            // adds a tip. The result is not aligned with names, and a null list gives an empty
            // result.
            List<string> tips = new List<string>();
            if (names != null)
            {
                foreach (string nm in names)
                {
                    if (!string.IsNullOrEmpty(nm))
                    {
                        string strName = nm.Trim();
                        foreach (KeyValuePair<ScopeType, List<AddressGroup>> kpProfileMap in FWCollection)
                        {
                            foreach (AddressGroup obj in kpProfileMap.Value)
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
            try
            {
                foreach (KeyValuePair<ScopeType, List<AddressGroup>> kpProfileMap in FWCollection)
                {
                    foreach (AddressGroup grp in kpProfileMap.Value)
                    {
                        // Each group whose name is longer than FWObjNameLen gets a shortened name,
                        // and the old name is kept in Comment. The member is then renamed in every
                        // group and in the policies of each policy package of the current tuning
                        // job. Example with the limit of 63: a 70-character name becomes its first
                        // 62 characters plus a tilde, 63 in all.
                        if (grp.Name.Length > FWObjNameLen)
                        {
                            string orgName = grp.Name;
                            grp.Name = this.GetTrimmedName(orgName);
                            grp.Comment = orgName;
                            // The cache is keyed by the old name, so it is cleared before anything
                            // looks the group up again.
                            DictOfFWCollection.Clear();
                            UpdateForMemberPKEdit("AddressALL", orgName, grp.Name);

                            ITuningJob j = ConverterManager.Instance.CurrentTuningJob;

                            // update reference to policy objects
                            List<string> lstPolicyPackage = j.GetPolicyPackageList();
                            foreach (string package in lstPolicyPackage)
                            {
                                PolicyCollection policies = j.GetPolicyCollection(package);
                                policies.UpdateForMemberPKEdit("AddressALL", orgName, grp.Name);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged with its message and then thrown again to the caller.
                ConverterManager.Instance.CurrentLogger.Error("Trim address group object name failed: " + ex.Message);
                throw ex;
            }
        }

        public int GetAddressGroupMaxMember()
        {
            // Returns the largest member count of any group in either scope, or 0 when there are
            // no groups.
            int maxCount = 0;
            foreach (KeyValuePair<ScopeType, List<AddressGroup>> kpProfileMap in FWCollection)
            {
                foreach (AddressGroup grp in kpProfileMap.Value)
                {
                    maxCount = grp.MemberList.Count > maxCount ? grp.MemberList.Count : maxCount;
                }
            }
            return maxCount;
        }
    }
}
