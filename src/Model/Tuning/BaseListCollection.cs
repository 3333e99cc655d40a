/*
 * Stores firewall objects of one kind in two lists keyed by scope, built by splitting the
 * constructor's list on each object's objectScope. Subclasses get shared helpers for numbering,
 * name trimming, counting and merging scopes. They supply lookup, editing, deletion and reference
 * checks through the abstract members, and GetSpecBaseFWObject routes through their GetValueByPK.
 * Global objects can be moved out of the Local list and given policy links copied from an assigned
 * global package. When merged with local objects, they can also be filtered by those links.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    public abstract class BaseListCollection<T> : IFWObjectCollection
    where T : ListBaseFWObject
    {
        /// <summary>
        /// Objects whose objectScope is neither Global nor Local are not kept. Both scope keys are
        /// created here, so later code can index either scope directly.
        /// </summary>
        public BaseListCollection(List<T> c)
        {
            FWCollection = new Dictionary<ScopeType, List<T>>();
            FWCollection[ScopeType.Global] = c.Where(obj => obj.objectScope == ScopeType.Global).ToList();
            FWCollection[ScopeType.Local] = c.Where(obj => obj.objectScope == ScopeType.Local).ToList();
        }

        public List<T> GetAllInOne()
        {
            string kpWorkingDomain = ConverterManager.Instance.GetCurrentDomain();
            // When the current domain is Global, or the job is a Provider1 job, every local and
            // global object is returned. Otherwise, only global objects that at least one policy
            // of the domain's assigned global package references are added to the locals. Union
            // also drops objects that compare equal.
            if (kpWorkingDomain == "Global" || ConverterManager.Instance.CurrentConvertJob.VenderSeries == VendorModels.Provider1)
            {
                return FWCollection[ScopeType.Local].Union(FWCollection[ScopeType.Global]).ToList();
            }

            string kpAssignedGlobalPolicyPackage = ConverterManager.Instance.GetLocalAssignedGlobalPlicyPackage(kpWorkingDomain);
            return FWCollection[ScopeType.Local].Union(FWCollection[ScopeType.Global].Where(obj => obj.GetReferencedPolicyCount("Global", kpAssignedGlobalPolicyPackage) > 0)).ToList();
        }

        protected string GetTrimmedName(string strOrigName)
        {
            // Keeps the first FWObjNameLen - 1 characters and appends a tilde, so the result is
            // FWObjNameLen long; with 63, a 70-character name becomes 62 characters plus a tilde.
            return strOrigName.Remove(FWObjNameLen - 1) + "~";
        }
        protected string GetTrimmedName(string strName, int index)
        {
            // Keeps the first FWObjNameLen - 3 characters, then appends an underscore and the
            // index; with 63 and index 7, that is 60 characters plus _7.
            return strName.Remove(FWObjNameLen - 1 - 2) + "_" + index.ToString();
        }

        public virtual void CleanupByPolicyReference() { }

        public BaseFWObject GetSpecBaseFWObject(Object PK, string objName)
        {
            return (BaseFWObject)this.GetValueByPK(PK);
        }

        /// <summary>
        /// Returns one past the highest nIndex in the scope. An empty list gives 0, and a highest
        /// index of 4 gives 5. A highest index of 0 gives 1.
        /// </summary>
        private int GetNextIndex(ScopeType st)
        {
            int nLastIndex = 0;

            foreach (T item in FWCollection[st])
            {
                if (item.nIndex > nLastIndex)
                {
                    nLastIndex = item.nIndex;
                }
            }

            if (FWCollection[st].Count != 0)
                nLastIndex++;

            return nLastIndex;
        }

        public virtual void Add<T1>(string key, T1 obj) where T1 : BaseFWObject
        {
            // obj must be a T. Its own scope picks the list, and it receives the next index in
            // that scope before it is appended.
            T t = obj as T;
            t.nIndex = GetNextIndex(obj.objectScope);
            FWCollection[obj.objectScope].Add(t);
        }

        public virtual void BuildIndex()
        {
            // Renumbers each scope's list from 0 in list order, so after removals the indices run
            // without gaps. The two scopes are numbered independently.
            foreach (KeyValuePair<ScopeType, List<T>> kpProfileMap in FWCollection)
            {
                for (int i = 0; i < kpProfileMap.Value.Count; i++)
                {
                    T obj = kpProfileMap.Value[i];
                    obj.nIndex = i;
                }
            }
        }

        public void SetGlobalPolicyRelation(List<T> globalCollection, List<string> PolicyPackage, string assignedGlobal)
        {
            // For each global object and package name, makes sure the nested entries for the
            // current domain and package exist. It then sets the Header and Footer lists there to
            // the same list objects stored under Global for assignedGlobal, sharing rather than
            // copying them. Each object needs a Global entry in ReferencedPolicy, since that entry
            // is read through the indexer. Finally, the given list replaces the Global scope list.
            string kpWorkingDomain = ConverterManager.Instance.GetCurrentDomain();

            for (int i = 0; i < globalCollection.Count; i++)
            {
                foreach (string strPackageName in PolicyPackage)
                {
                    if (!globalCollection[i].ReferencedPolicy.ContainsKey(kpWorkingDomain))
                    {
                        globalCollection[i].ReferencedPolicy.Add(kpWorkingDomain, new Dictionary<string, Dictionary<GlobalLocationType, List<PolicyOrg>>>());
                    }

                    if (!globalCollection[i].ReferencedPolicy[kpWorkingDomain].ContainsKey(strPackageName))
                    {
                        globalCollection[i].ReferencedPolicy[kpWorkingDomain].Add(strPackageName, new Dictionary<GlobalLocationType, List<PolicyOrg>>());
                    }

                    if (globalCollection[i].ReferencedPolicy["Global"].ContainsKey(assignedGlobal))
                    {
                        if (globalCollection[i].ReferencedPolicy["Global"][assignedGlobal].ContainsKey(GlobalLocationType.Header))
                        {
                            if (!globalCollection[i].ReferencedPolicy[kpWorkingDomain][strPackageName].ContainsKey(GlobalLocationType.Header))
                            {
                                globalCollection[i].ReferencedPolicy[kpWorkingDomain][strPackageName].Add(GlobalLocationType.Header, new List<PolicyOrg>());
                            }
                            globalCollection[i].ReferencedPolicy[kpWorkingDomain][strPackageName][GlobalLocationType.Header] = globalCollection[i].ReferencedPolicy["Global"][assignedGlobal][GlobalLocationType.Header];
                        }

                        if (globalCollection[i].ReferencedPolicy["Global"][assignedGlobal].ContainsKey(GlobalLocationType.Footer))
                        {
                            if (!globalCollection[i].ReferencedPolicy[kpWorkingDomain][strPackageName].ContainsKey(GlobalLocationType.Footer))
                            {
                                globalCollection[i].ReferencedPolicy[kpWorkingDomain][strPackageName].Add(GlobalLocationType.Footer, new List<PolicyOrg>());
                            }
                            globalCollection[i].ReferencedPolicy[kpWorkingDomain][strPackageName][GlobalLocationType.Footer] = globalCollection[i].ReferencedPolicy["Global"][assignedGlobal][GlobalLocationType.Footer];
                        }
                    }
                }
            }

            FWCollection[ScopeType.Global] = globalCollection;
        }

        // one locals to a virtual global
        public void UpdateGlobalStorage()
        {
            // Only Provider1 jobs are reshuffled here: objects in the Local list whose own scope
            // is Global are appended, in order, to the Global list.
            if (ConverterManager.Instance.CurrentConvertJob.VenderSeries == VendorModels.Provider1)
            {
                for (int i = 0; i < FWCollection[ScopeType.Local].Count; ++i)
                {
                    T obj = FWCollection[ScopeType.Local][i];
                    if (obj.objectScope == ScopeType.Global)
                    {
                        FWCollection[ScopeType.Global].Add(obj);
                        // The objects are removed after the loop, because removing from the list
                        // while the for loop walks it would skip items. The removal matches on
                        // objectScope, not on nIndex.
                    }
                }

                FWCollection[ScopeType.Local].RemoveAll(grp => grp.objectScope == ScopeType.Global);
            }
        }     

        public List<T> GetGlobalFWCollection()
        {
            return FWCollection[ScopeType.Global];
        }

        public virtual int GetFWCollectionCount()
        {
            int totalCount = 0;
            // Sums list sizes for each enum value from Global through Local. This relies on Global
            // not being greater than Local and on each value in that span having a list.
            for (ScopeType st = ScopeType.Global; st <= ScopeType.Local; st++)
            {
                totalCount += FWCollection[st].Count;
            }
            return totalCount;
        }

        // functions must be implemented as following
        public abstract Boolean CheckPKConstrain(string key);
        public abstract Boolean CheckPKObjNameLen(int len);
        public abstract BaseFWObject Edit(string objName, Object PK, string property, Object oldValue, Object newValue, bool isPKEdit);
        public abstract void Delete(string objName, Object PK);

        public abstract Boolean IsRefrencedByGroup(Object PK, string objName);
        public abstract Boolean IsRefrencedByPolicy(Object PK, string objName);
        public abstract T GetValueByPK(Object PK);
        public abstract List<string> GetToolTipString(List<string> names);

        /// <summary>
        /// Maps each scope to its objects. The constructor creates both the Global and Local
        /// entries, and only subclasses can replace the whole map.
        /// </summary>
        public Dictionary<ScopeType, List<T>> FWCollection
        {
            get;
            protected set;
        }

        /// <summary>
        /// Name length limit set by subclasses; CheckPKObjNameLen and both GetTrimmedName overloads
        /// depend on it.
        /// </summary>
        public int FWObjNameLen
        {
            get;
            protected set;
        }
    }
}
