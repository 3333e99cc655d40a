/*
 * Keeps firewall objects of one kind in two name-keyed dictionaries, one for Global scope and one
 * for Local, filled by splitting the constructor's input on each object's objectScope. Lookups,
 * edits, deletes and reference checks walk both scopes, while GetAllInOne merges them into one
 * view for the current domain. Several methods read shared state from ConverterManager.Instance
 * (current domain, vendor series, tuning job), so that state must be set before they run. The
 * address collections set the name length limit and add renaming of over-long names, pushing each
 * new name into group and policy collections so references stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    public class BaseDictionaryCollction<T> : IFWObjectCollection where T : BaseFWObject
    {
        /// <summary>
        /// The new dictionaries hold the same object instances as c under the same keys. An entry
        /// whose objectScope is neither Global nor Local is not put in either scope.
        /// </summary>
        public BaseDictionaryCollction(Dictionary<string, T> c)
        {
            FWCollection = new Dictionary<ScopeType, Dictionary<string, T>>();
            FWCollection[ScopeType.Global] = c.Where(obj =>
            {
                var v = obj.Value;
                return v.objectScope == ScopeType.Global;
            }).ToDictionary(obj => obj.Key, obj => obj.Value);
            FWCollection[ScopeType.Local] = c.Where(obj =>
            {
                var v = obj.Value;
                return v.objectScope == ScopeType.Local;
            }).ToDictionary(obj => obj.Key, obj => obj.Value);
        }

        /// <summary>
        /// Union compares whole key/value pairs, so an entry present in both scopes with the same
        /// object appears once.
        /// </summary>
        public Dictionary<string, T> GetAllInOne()
        {
            var defaultDomain = ConverterManager.Instance.GetCurrentDomain();
            // In the "Global" domain every object is returned. In any other domain, all Local
            // objects are returned plus only those Global objects used by at least one policy in
            // the global package assigned to that domain.
            if (defaultDomain == "Global")
            {
                var returnCollection = FWCollection[ScopeType.Local]
               .Union(FWCollection[ScopeType.Global])
               .ToDictionary(obj => obj.Key, obj => obj.Value);
                return returnCollection;
            }
            else
            {
                string kpAssignedGlobalPolicyPackage=ConverterManager.Instance.GetLocalAssignedGlobalPlicyPackage(defaultDomain);

                var Returncollection = FWCollection[ScopeType.Local]
              .Union(FWCollection[ScopeType.Global].Where(obj =>
              {
                  var v = obj.Value;
                  return v.GetReferencedPolicyCount("Global", kpAssignedGlobalPolicyPackage) > 0;
              }
              ))
              .ToDictionary(obj => obj.Key, obj => obj.Value);
                return Returncollection;
            }
        }

        /// <summary>
        /// Returns true when the key is free in both scopes, so a new object may take it. For
        /// example, a key already held in Local gives false even if Global lacks it.
        /// </summary>
        public bool CheckPKConstrain(string key)
        {
            return !(FWCollection[ScopeType.Global].ContainsKey(key) || FWCollection[ScopeType.Local].ContainsKey(key));
        }

        /// <summary>
        /// FWObjNameLen stays 0 unless a derived class sets it, so on the base alone only a length
        /// of 0 passes.
        /// </summary>
        public bool CheckPKObjNameLen(int len)
        {
            return len <= FWObjNameLen;
        }

        /// <summary>
        /// Keeps the first FWObjNameLen-1 characters and appends "~", giving exactly FWObjNameLen
        /// characters. With a limit of 10, "abcdefghijkl" becomes "abcdefghi~". Remove throws if
        /// the name is shorter than the kept part, so it is only called for names longer than the
        /// limit.
        /// </summary>
        protected string GetTrimmedName(string strName)
        {
            return strName.Remove(FWObjNameLen - 1) + "~";
        }

        /// <summary>
        /// Keeps FWObjNameLen-3 characters, then "_" and the index. With a limit of 10,
        /// ("abcdefghijkl", 2) gives "abcdefg_2", which is 9 characters. An index of 10 reaches the
        /// limit, and 100 or more goes past it.
        /// </summary>
        protected string GetTrimmedName(string strName, int index)
        {
            return strName.Remove(FWObjNameLen - 1 - 2) + "_" + index.ToString();
        }

        /// <summary>
        /// For a name whose trimmed form is already taken: the n-th such name gets "_n", counted
        /// in trimStrCount per the characters kept before "_n", so two trimmed forms that differ
        /// only after those characters don't get the same suffixed name.
        /// </summary>
        protected string GetSuffixedTrimmedName(string strName, Dictionary<string, int> trimStrCount)
        {
            // The counter key is the index-0 form, so every name sharing its first FWObjNameLen-3
            // characters uses one counter.
            string trimmedName = GetTrimmedName(strName, 0);
            int count;
            trimStrCount.TryGetValue(trimmedName, out count);
            trimStrCount[trimmedName] = count + 1;
            // count is read before the increment, so the first collision gets "_0" and the next
            // gets "_1". A missing key reads as 0.
            return GetTrimmedName(strName, count);
        }

        /// <summary>
        /// The object goes to the dictionary of its own objectScope. Dictionary.Add throws if that
        /// scope already holds the key.
        /// </summary>
        public virtual void Add<T1>(string key, T1 obj) where T1 : BaseFWObject
        {
            FWCollection[obj.objectScope].Add(key, (object)obj as T);
        }

        /// <summary>
        /// Returns the edited object from the first scope holding the key, or null if no scope
        /// holds it. Properties are set by reflection from the given property name, so it must
        /// match a public property of T.
        /// </summary>
        public virtual BaseFWObject Edit(string objName, object PK, string property, object oldValue, object newValue, bool isPKEdit)
        {
            string key = PK as string;

            foreach (KeyValuePair<ScopeType, Dictionary<string, T>> c in FWCollection)
            {
                if (c.Value.ContainsKey(key))
                {
                    T o = c.Value[key];
                    // Renaming the object does not re-key the dictionary, so the entry is removed,
                    // renamed and added again under newValue. newValue must not already be a key
                    // in that scope, or Add throws.
                    if (isPKEdit)
                    {
                        c.Value.Remove(key);

                        o.GetType().GetProperty("Name").SetValue(o, newValue, null);

                        c.Value.Add(newValue as string, o);
                    }
                    else
                    {
                        o.GetType().GetProperty(property).SetValue(o, newValue, null);
                    }

                    BaseFWObject obj = (BaseFWObject)o;

                    return obj;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes the key from every scope that holds it. A key held in neither scope leaves both
        /// unchanged.
        /// </summary>
        public virtual void Delete(string objName, object PK)
        {
            foreach (KeyValuePair<ScopeType, Dictionary<string, T>> c in FWCollection)
            {
                if (c.Value.ContainsKey(PK as string))
                {
                    c.Value.Remove(PK as string);
                }
            }
        }

        /// <summary>
        /// Answers for the first scope holding the key, and gives false when no scope holds it.
        /// </summary>
        public virtual bool IsRefrencedByGroup(object PK, string objName)
        {
            foreach (KeyValuePair<ScopeType, Dictionary<string, T>> c in FWCollection)
            {
                if (c.Value.ContainsKey(PK as string))
                {
                    T o = c.Value[PK as string];
                    return o.IsReferencedByGroup();
                }
            }
            return false;
        }

        /// <summary>
        /// Same search as the group check, but asks whether any policy uses the object.
        /// </summary>
        public virtual bool IsRefrencedByPolicy(object PK, string objName)
        {
            foreach (KeyValuePair<ScopeType, Dictionary<string, T>> c in FWCollection)
            {
                if (c.Value.ContainsKey(PK as string))
                {
                    T o = c.Value[PK as string];
                    return o.IsReferencedByPolicy();
                }
            }
            return false;
        }

        /// <summary>
        /// Drops every object that no policy references, logging each one before removal.
        /// </summary>
        public virtual void CleanupByPolicyReference()
        {
            foreach (KeyValuePair<ScopeType, Dictionary<string, T>> c in FWCollection)
            {
                List<string> deleteList = new List<string>();

                // Keys are collected first and removed after the scan, because removing during
                // enumeration would invalidate it.
                for (int i = 0; i < c.Value.Count; i++)
                {
                    KeyValuePair<string, T> kp = c.Value.ElementAt(i);
                    T o = kp.Value;
                    if (!o.IsReferencedByPolicy())
                    {
                        o.LogCleanup();
                        deleteList.Add(kp.Key);
                    }
                }

                if (deleteList.Count != 0)
                {
                    foreach (string key in deleteList)
                    {
                        c.Value.Remove(key);
                    }
                }
            }
        }

        /// <summary>
        /// Local takes precedence over Global for the same key. A key in neither scope makes the
        /// Global indexer throw KeyNotFoundException.
        /// </summary>
        public BaseFWObject GetSpecBaseFWObject(object PK, string objName)
        {
            string key = PK as string;
            if (FWCollection[ScopeType.Local].ContainsKey(key))
                return (BaseFWObject)FWCollection[ScopeType.Local][key];
            else
                return (BaseFWObject)FWCollection[ScopeType.Global][key];
        }

        /// <summary>
        /// Null or empty names are skipped, and the others are matched after trimming whitespace.
        /// Results are grouped by scope, then by order in names. Names not found add nothing, so
        /// the list can be shorter than names.
        /// </summary>
        public List<string> GetToolTipString(List<string> names)
        {
            List<string> re = new List<string>();

            foreach (KeyValuePair<ScopeType, Dictionary<string, T>> fwc in FWCollection)
            {
                foreach (string name in names)
                {
                    if (!string.IsNullOrEmpty(name))
                    {
                        string IntfName = name.Trim();
                        if (fwc.Value.ContainsKey(IntfName))
                        {
                            re.Add(fwc.Value[IntfName].GetToolTipString());
                        }
                    }
                }
            }

            return re;
        }

        /// <summary>
        /// Only for the Provider1 vendor series, Local entries whose objectScope has become Global
        /// move to the Global dictionary, overwriting any same key. For any other series nothing
        /// changes.
        /// </summary>
        public void UpdateGlobalStorage()
        {
            switch (ConverterManager.Instance.CurrentConvertJob.VenderSeries)
            {
                case VendorModels.Provider1:
                    List<string> deleteList = new List<string>();
                    foreach (KeyValuePair<string, T> kp in FWCollection[ScopeType.Local])
                    {

                        T v = kp.Value;
                        if (v.objectScope == ScopeType.Global)
                        {
                            FWCollection[ScopeType.Global][kp.Key] = kp.Value;
                            deleteList.Add(kp.Key);
                        }
                    }
                    // Removal waits until the scan ends, because changing the Local dictionary
                    // while enumerating it would throw.
                    foreach (var de in deleteList)
                    {
                        FWCollection[ScopeType.Local].Remove(de);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// For each incoming global object, makes sure ReferencedPolicy has an entry for the
        /// current domain and each package, then copies that object's Header and Footer policy
        /// lists from the assigned global package. The collection then takes globalCollection as
        /// its Global scope.
        /// </summary>
        public void SetGlobalPolicyRelation(Dictionary<string, T> globalCollection, List<string> PolicyPackage, string assignedGlobal)
        {
            var defaultDomain = ConverterManager.Instance.GetCurrentDomain();
            foreach (KeyValuePair<string, T> gc in globalCollection)
            {
                switch (ConverterManager.Instance.CurrentConvertJob.VenderSeries)
                {
                    case VendorModels.Provider1:
                        // Under Provider1, a Local entry with the same key as a global one is
                        // dropped, so the global object wins.
                        if (FWCollection[ScopeType.Local].ContainsKey(gc.Key))
                        {
                            FWCollection[ScopeType.Local].Remove(gc.Key);
                        }
                        break;
                    default:
                        break;
                }
                foreach (string package in PolicyPackage)
                {
                    if (!gc.Value.ReferencedPolicy.ContainsKey(defaultDomain))
                    {
                        gc.Value.ReferencedPolicy.Add(defaultDomain, new Dictionary<string, Dictionary<GlobalLocationType, List<PolicyOrg>>>());
                    }
                    if (!gc.Value.ReferencedPolicy[defaultDomain].ContainsKey(package))
                    {
                        gc.Value.ReferencedPolicy[defaultDomain].Add(package, new Dictionary<GlobalLocationType, List<PolicyOrg>>());
                    }
                    // Every object must already hold a "Global" entry in ReferencedPolicy, or this
                    // indexer throws KeyNotFoundException.
                    if (gc.Value.ReferencedPolicy["Global"].ContainsKey(assignedGlobal))
                    {
                        if(gc.Value.ReferencedPolicy["Global"][assignedGlobal].ContainsKey(GlobalLocationType.Header))
                        {
                            if (!gc.Value.ReferencedPolicy[defaultDomain][package].ContainsKey(GlobalLocationType.Header))
                            {
                                gc.Value.ReferencedPolicy[defaultDomain][package].Add(GlobalLocationType.Header, new List<PolicyOrg>());
                            }
                            // The same list instance is stored, so the package's Header list and
                            // the assigned global Header list are one object, and a later change
                            // to either shows in both.
                            gc.Value.ReferencedPolicy[defaultDomain][package][GlobalLocationType.Header] = gc.Value.ReferencedPolicy["Global"][assignedGlobal][GlobalLocationType.Header];
                        }
                     
                        if (gc.Value.ReferencedPolicy["Global"][assignedGlobal].ContainsKey(GlobalLocationType.Footer))
                        {
                            if (!gc.Value.ReferencedPolicy[defaultDomain][package].ContainsKey(GlobalLocationType.Footer))
                            {
                                gc.Value.ReferencedPolicy[defaultDomain][package].Add(GlobalLocationType.Footer, new List<PolicyOrg>());
                            }
                            gc.Value.ReferencedPolicy[defaultDomain][package][GlobalLocationType.Footer] = gc.Value.ReferencedPolicy["Global"][assignedGlobal][GlobalLocationType.Footer];
                        }
                    }

                }
            }
            // The caller's dictionary itself becomes the Global scope, so later Add or Delete on
            // Global scope also changes the caller's dictionary.
            FWCollection[ScopeType.Global] = globalCollection;
        }

        /// <summary>
        /// Returns the live Global dictionary, so changes made through it change this collection.
        /// </summary>
        public Dictionary<string, T> GetGlobalFWCollection()
        {
            return FWCollection[ScopeType.Global];
        }

        /// <summary>
        /// Counts objects in both scopes together.
        /// </summary>
        public virtual int GetFWCollectionCount()
        {
            int sum = 0;
            foreach (var col in FWCollection)
            {
                sum = sum + col.Value.Count;
            }
            return sum;
        }

        /// <summary>
        /// Maps each scope to its name-keyed objects. The constructor always creates both the
        /// Global and Local entries.
        /// </summary>
        public Dictionary<ScopeType, Dictionary<string, T>> FWCollection { get; protected set; }
        /// <summary>
        /// Maximum object name length. Trimming and CheckPKObjNameLen both measure against it.
        /// </summary>
        public int FWObjNameLen { get; protected set; }
    }

    //########## Address section ######

    public class BaseAddressCollection<T> : BaseDictionaryCollction<T> where T : BaseAddressObject
    {
        /// <summary>
        /// The base constructor splits the objects first, then the address name limit is set.
        /// </summary>
        public BaseAddressCollection(Dictionary<string, T> c) : base(c)
        {
            FWObjNameLen = Constants.GALDAVIA_ADDR_BOOK_NAME_LEN;
        }

        /// <summary>
        /// Returns Range of the first scope's match, or null when the key is in neither scope.
        /// </summary>
        public string GetRange(string PK)
        {
            foreach (KeyValuePair<ScopeType, Dictionary<string, T>> c in FWCollection)
            {
                if (c.Value.ContainsKey(PK))
                {
                    BaseAddressObject o = (BaseAddressObject)c.Value[PK];
                    return o.Range;
                }
            }
            return null;
        }

        /// <summary>
        /// Every object in both scopes whose AssociatedIntf list holds oldValue as an exact element
        /// gets it replaced by newValue.
        /// </summary>
        public void UpdateAssociatedIntf(string oldValue, string newValue)
        {
            foreach (KeyValuePair<ScopeType, Dictionary<string, T>> c in FWCollection)
            {
                foreach (KeyValuePair<string, T> kp in c.Value)
                {
                    BaseAddressObject o = (BaseAddressObject)kp.Value;
                    if (o.AssociatedIntf.Contains(oldValue))
                    {
                        o.ReplaceAssociatedIntf(oldValue, newValue);
                    }
                }
            }
        }

        /// <summary>
        /// Gives the matching object's AssociatedIntf list from the first scope that holds the key,
        /// or null if no scope holds it.
        /// </summary>
        public List<string> GetAssociatedIntf(string PK)
        {
            foreach (KeyValuePair<ScopeType, Dictionary<string, T>> c in FWCollection)
            {
                if (c.Value.ContainsKey(PK))
                {
                    BaseAddressObject o = (BaseAddressObject)c.Value[PK];
                    return o.AssociatedIntf;
                }
            }
            return null;
        }

        public void ClearPolicyReference()
        {
            foreach (KeyValuePair<ScopeType, Dictionary<string, T>> c in FWCollection)
            {
                foreach (var kp in c.Value)
                {
                    T o = kp.Value;
                    o.ClearReferencePolicy();
                }
            }
        }

        /// <summary>
        /// Brings every address object in line with one policy. Objects the policy references gain
        /// the reference; all others drop any reference from that package, policy index, domain and
        /// location.
        /// </summary>
        public void UpdatePolicyReference(string package, PolicyOrg p)
        {
            foreach (KeyValuePair<ScopeType, Dictionary<string, T>> c in FWCollection)
            {
                foreach (var kp in c.Value)
                {
                    if (p.HasReferenceAddress(kp.Key))
                    {
                        T o = kp.Value;
                        o.AddReferencePolicy(package, p, ConverterManager.Instance.GetCurrentDomain());
                    }
                    else
                    {
                        T o = kp.Value;
                        o.DeleteReferencedPolicy(package, p.nIndex, ConverterManager.Instance.GetCurrentDomain(), p.gLocation);
                    }
                }
            }         
        }

        /// <summary>
        /// Multicast variant: references are dropped by package, policy name and domain instead of
        /// index and location.
        /// </summary>
        public void UpdatePolicyReference(string package, MulticastPolicy p)
        {
            foreach (KeyValuePair<ScopeType, Dictionary<string, T>> c in FWCollection)
            {
                foreach (var kp in c.Value)
                {
                    if (p.HasReferenceAddress(kp.Key))
                    {
                        T o = kp.Value;
                        o.AddReferencePolicy(package, p, ConverterManager.Instance.GetCurrentDomain());
                    }
                    else
                    {
                        T o = kp.Value;
                        o.DeleteReferencedMulticastPolicy(package, p.strName, ConverterManager.Instance.GetCurrentDomain());
                    }
                }
            }
        }

        /// <summary>
        /// Brings every object in line with one group's membership, adding or dropping the
        /// reference by group name in the current domain.
        /// </summary>
        public void UpdateGroupReference(AddressGroup grp)
        {
            foreach (KeyValuePair<ScopeType, Dictionary<string, T>> c in FWCollection)
            {
                foreach (var kp in c.Value)
                {
                    if (grp.HasMember(kp.Key))
                    {
                        T o = kp.Value;
                        o.AddReferencedGroup(grp.Name, grp, ConverterManager.Instance.GetCurrentDomain());
                    }
                    else
                    {
                        T o = kp.Value;
                        o.DeleteReferencedGroup(grp.Name, ConverterManager.Instance.GetCurrentDomain());
                    }
                }
            }
        }

        /// <summary>
        /// Same membership sync as the AddressGroup overload, for a VIPGroup.
        /// </summary>
        public void UpdateGroupReference(VIPGroup grp)
        {
            foreach (KeyValuePair<ScopeType, Dictionary<string, T>> c in FWCollection)
            {
                foreach (var kp in c.Value)
                {
                    if (grp.HasMember(kp.Key))
                    {
                        T o = kp.Value;
                        o.AddReferencedGroup(grp.Name, grp, ConverterManager.Instance.GetCurrentDomain());
                    }
                    else
                    {
                        T o = kp.Value;
                        o.DeleteReferencedGroup(grp.Name, ConverterManager.Instance.GetCurrentDomain());
                    }
                }
            }
        }

        /// <summary>
        /// Shortens every name longer than FWObjNameLen, scope by scope. It records the original in
        /// OrigName where that property exists, and passes each rename to the group collection and
        /// every policy package.
        /// </summary>
        public void TrimObjectName(AddressGroupCollection GroupCol)
        {
            try
            {
                foreach (KeyValuePair<ScopeType, Dictionary<string, T>> c in FWCollection)
                {
                    // Renamed objects go into newDic and old keys into deleteList, and both are
                    // applied after the scan because the scope cannot change while it is being
                    // enumerated.
                    Dictionary<string, T> newDic = new Dictionary<string, T>();
                    List<string> deleteList = new List<string>();
                    Dictionary<string, int> trimStrCount = new Dictionary<string, int>();

                    

                    foreach (KeyValuePair<string, T> kp in c.Value)
                    {
                        T o = kp.Value;
                        string name = o.GetType().GetProperty("Name").GetValue(o, null).ToString();
                        if (name != null)
                        {
                            if (name.Length > FWObjNameLen)
                            {
                                // The old entry is removed by its Name value, so this relies on
                                // each key being equal to its object's Name.
                                deleteList.Add(name);

                                string newTrimmedName = GetTrimmedName(name);
                                // The plain "~" form is used only if neither a name renamed in
                                // this pass nor any key already in the scope holds it. Otherwise
                                // the "_n" form is used.
                                if (!newDic.ContainsKey(newTrimmedName) && !c.Value.ContainsKey(newTrimmedName))
                                {
                                    o.GetType().GetProperty("Name").SetValue(o, newTrimmedName, null);
                                    if (o.GetType().GetProperty("OrigName") != null)
                                    {
                                        o.GetType().GetProperty("OrigName").SetValue(o, name, null);
                                    }
                                    newDic.Add(newTrimmedName, o);
                                    // Marks the plain trimmed form as taken in this scope.
                                    trimStrCount.Add(newTrimmedName, 0);
                                }
                                else
                                {
                                    newTrimmedName = GetSuffixedTrimmedName(name, trimStrCount);
                                    o.GetType().GetProperty("Name").SetValue(o, newTrimmedName, null);
                                    if (o.GetType().GetProperty("OrigName") != null)
                                    {
                                        o.GetType().GetProperty("OrigName").SetValue(o, name, null);
                                    }
                                    newDic.Add(newTrimmedName, o);
                                }
                                // References are updated from the old name to the new one, first
                                // in groups, then in the policy collection of every package of the
                                // current tuning job.
                                GroupCol.UpdateForMemberPKEdit("AddressALL", name, newTrimmedName);
                                ITuningJob j = ConverterManager.Instance.CurrentTuningJob;
                                List<string> pls = j.GetPolicyPackageList();
                                foreach (string pl in pls)
                                {
                                    PolicyCollection pc = j.GetPolicyCollection(pl);
                                    pc.UpdateForMemberPKEdit("AddressALL", name, newTrimmedName);
                                }
                            }
                        }
                    }

                    if (deleteList.Count > 0)
                    {
                        foreach (string del in deleteList)
                        {
                            c.Value.Remove(del);
                        }
                    }

                    if (newDic.Count > 0)
                    {
                        foreach (KeyValuePair<string, T> kp in newDic)
                        {
                            c.Value.Add(kp.Key, kp.Value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is logged, then the exception is raised again to the caller.
                ConverterManager.Instance.CurrentLogger.Error("Trim address object name failed: " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Same as the overload above but with no group update.
        /// </summary>
        public void TrimObjectName()
        {
            try
            {
                foreach (KeyValuePair<ScopeType, Dictionary<string, T>> c in FWCollection)
                {
                    Dictionary<string, T> newDic = new Dictionary<string, T>();
                    List<string> deleteList = new List<string>();
                    Dictionary<string, int> trimStrCount = new Dictionary<string, int>();

                    foreach (KeyValuePair<string, T> kp in c.Value)
                    {
                        T o = kp.Value;
                        string name = o.GetType().GetProperty("Name").GetValue(o, null).ToString();
                        if (name != null)
                        {
                            if (name.Length > FWObjNameLen)
                            {
                                deleteList.Add(name);

                                string newTrimmedName = GetTrimmedName(name);
                                // The same collision test as the overload above: names renamed
                                // earlier in this pass and keys still in the scope both count as
                                // taken.
                                if (newDic.ContainsKey(newTrimmedName) || c.Value.ContainsKey(newTrimmedName))
                                {
                                    newTrimmedName = GetSuffixedTrimmedName(name, trimStrCount);
                                }
                                o.GetType().GetProperty("Name").SetValue(o, newTrimmedName, null);
                                if (o.GetType().GetProperty("OrigName") != null)
                                {
                                    o.GetType().GetProperty("OrigName").SetValue(o, name, null);
                                }
                                newDic.Add(newTrimmedName, o);
                                ITuningJob j = ConverterManager.Instance.CurrentTuningJob;
                                List<string> pls = j.GetPolicyPackageList();
                                foreach (string pl in pls)
                                {
                                    PolicyCollection pc = j.GetPolicyCollection(pl);
                                    // Only policy collections are updated here; group references
                                    // keep the old name.
                                    pc.UpdateForMemberPKEdit("AddressALL", name, newTrimmedName);
                                }
                            }
                        }
                    }

                    if (deleteList.Count > 0)
                    {
                        foreach (string del in deleteList)
                        {
                            c.Value.Remove(del);
                        }
                    }

                    if (newDic.Count > 0)
                    {
                        foreach (KeyValuePair<string, T> kp in newDic)
                        {
                            c.Value.Add(kp.Key, kp.Value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Trim address object name failed: " + ex.Message);
                throw ex;
            }
        }
    }

    /// <summary>
    /// Each collection below only fixes T to one address type; the name limit and trimming come
    /// from BaseAddressCollection.
    /// </summary>
    public class AddressIPCollection : BaseAddressCollection<Address>
    {
        public AddressIPCollection(Dictionary<string, Address> c) : base(c)
        {

        }
    }

    public class AddressRangeCollection : BaseAddressCollection<AddressRange>
    {
        public AddressRangeCollection(Dictionary<string, AddressRange> c) : base(c)
        {

        }
    }

    public class AddressDomainCollection : BaseAddressCollection<AddressDomain>
    {
        public AddressDomainCollection(Dictionary<string, AddressDomain> c) : base(c)
        {

        }
    }

    public class AddressGeographyCollection : BaseAddressCollection<AddressGeography>
    {
        public AddressGeographyCollection(Dictionary<string, AddressGeography> c) : base(c)
        {

        }
    }

    public class AddressMulticastCollection : BaseAddressCollection<AddressMulticast>
    {
        public AddressMulticastCollection(Dictionary<string, AddressMulticast> c) : base(c)
        {

        }
    }

    public class Address6Collection : BaseAddressCollection<Address6>
    {
        public Address6Collection(Dictionary<string, Address6> c) : base(c)
        {

        }
    }
    /// <summary>
    /// Like the types above, this adds no members beyond the constructor.
    /// </summary>
    public class AddressRange6Collection : BaseAddressCollection<AddressRange6>
    {
        public AddressRange6Collection(Dictionary<string, AddressRange6> c) : base(c)
        {

        }
    }
}
