/*
 * Holds the interface and zone objects of a tuning job and keeps names, zone memberships and
 * policy references consistent when they change. InterfaceCollection keeps interfaces in per-scope
 * lists and ZoneCollection keeps zones in per-scope dictionaries keyed by name; most lookups,
 * edits and reference updates work on the Local scope only. InterfaceALL wraps one of each and
 * forwards calls, always to the interfaces first and the zones second, so a zone pass can add
 * references to its member interfaces after the interface pass has set or removed theirs.
 * Shortening an over-long name rewrites that name in the zones' member lists and in the policy
 * collection of every package of the current tuning job. FInterface, Zone and IPPool are the
 * objects themselves, each giving a tooltip line and a log entry when removed as unreferenced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Interfaces sit in lists, so every lookup is a linear scan; name checks, edits and tooltips
    /// match on MappedName, while lookups, deletes and reference checks by PK match on nIndex.
    /// </summary>
    public class InterfaceCollection : BaseListCollection<FInterface>
    {
        public InterfaceCollection(List<FInterface> c) : base(c)
        {
            // This limit is what CheckPKObjNameLen and TrimObjectName compare name lengths
            // against.
            FWObjNameLen = Constants.GALDAVIA_OS5_INTERFACE_NAME_LEN;
        }

        /// <summary>
        /// Returns true when no Local interface has this MappedName, meaning the key is free, and
        /// false on the first match. The == comparison is ordinal and case-sensitive, unlike
        /// GetValueByName.
        /// </summary>
        public override bool CheckPKConstrain(String key)
        {
            for(int i=0;i<FWCollection[ScopeType.Local].Count;i++)
            {
                if (FWCollection[ScopeType.Local][i].MappedName == key)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A length equal to the limit passes and only a longer one fails: with a limit of 15, 15
        /// gives true and 16 gives false.
        /// </summary>
        public override bool CheckPKObjNameLen(int len)
        {
            if(len>FWObjNameLen)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Walks every scope, not only Local, and shortens each MappedName longer than the limit.
        /// Each rename is pushed to the zones' member lists and to every policy package so that
        /// they keep naming the interface; any exception is logged and rethrown.
        /// </summary>
        public void TrimObjectName(ZoneCollection ZoneCol)
        {
            try
            {
                foreach (var dict in FWCollection)
                {
                    foreach(FInterface intf in dict.Value){
                        if (intf.MappedName.Length > FWObjNameLen)
                        {
                            // The old name is kept before reassignment because it is the value the
                            // zones and policies still hold and must search for.
                            string oldName = intf.MappedName;
                            intf.MappedName = GetTrimmedName(oldName);
                            // Only Local zones are rewritten, since
                            // ZoneCollection.UpdateForMemberPKEdit scans the Local scope alone.
                            ZoneCol.UpdateForMemberPKEdit("InterfaceALL", oldName, intf.MappedName);
                            //PolicyCol
                             ITuningJob tuningjob = ConverterManager.Instance.CurrentTuningJob;
                             // Each package has its own policy collection, so the rename is
                             // applied once per package name.
                             List<string> pkgList = tuningjob.GetPolicyPackageList();
                             foreach (string pkgName in pkgList)
                             {
                                 PolicyCollection polCol = tuningjob.GetPolicyCollection(pkgName);
                                 polCol.UpdateForMemberPKEdit("InterfaceALL", oldName, intf.MappedName);
                             }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logging before rethrowing lets the caller still see the failure.
                ConverterManager.Instance.CurrentLogger.Error("Trim interface name failed: "+ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// PK goes through Convert.ToInt32 and is compared with nIndex, not the name; a null PK
        /// converts to 0, a non-numeric string throws, and no match returns null.
        /// </summary>
        public override FInterface GetValueByPK(object PK)
        {
            foreach (FInterface item in base.FWCollection[ScopeType.Local])
            {
                if (item.nIndex == Convert.ToInt32(PK))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches on OrigName, ignoring case under the current culture; interfaces with a null or
        /// empty OrigName are skipped and no match gives null.
        /// </summary>
        public FInterface GetValueByName(string strName)
        {
            foreach (FInterface item in base.FWCollection[ScopeType.Local])
            {
                if (!string.IsNullOrEmpty(item.OrigName) && item.OrigName.Equals(strName, StringComparison.CurrentCultureIgnoreCase))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Clears the policy references of every Local interface; zones are cleared separately by
        /// ZoneCollection.
        /// </summary>
        public void ClearPolicyReference()
        {
            try
            {
                foreach (FInterface inf in FWCollection[ScopeType.Local])
                {
                    inf.ClearReferencePolicy();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// For each Local interface decides whether policy p in this package refers to it: by
        /// MappedName adds the reference; by OrigName adds it and rewrites the policy to use
        /// MappedName; otherwise this policy's reference is removed. Example: OrigName "port1",
        /// MappedName "wan1", policy naming "port1" ends referenced, with the policy now naming
        /// "wan1".
        /// </summary>
        public void UpdatePolicyReference(string package, PolicyOrg p)
        {
            try
            {
                foreach (FInterface inf in FWCollection[ScopeType.Local])
                {
                    // MappedName is tested first, so a policy naming both forms is left unchanged.
                    if (p.HasReferencedInterface(inf.MappedName))
                    {
                        inf.AddReferencePolicy(package, p, ConverterManager.Instance.GetCurrentDomain());
                    }
                    else if (p.HasReferencedInterface(inf.OrigName))
                    {
                        inf.AddReferencePolicy(package, p, ConverterManager.Instance.GetCurrentDomain());
                        // After this rewrite later passes over the same policy find the interface
                        // by MappedName.
                        p.ReplaceReferencedInterface(inf.OrigName, inf.MappedName);
                    }
                    else
                    {
                        // The reference to drop is identified by the policy's nIndex together with
                        // GlobalLocationType.Middle.
                        inf.DeleteReferencedPolicy(package, p.nIndex, ConverterManager.Instance.GetCurrentDomain(), GlobalLocationType.Middle);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Same three-way rule as the PolicyOrg overload, except that an unreferenced interface
        /// drops its multicast reference by the policy's strName instead of an index.
        /// </summary>
        public void UpdatePolicyReference(string package, MulticastPolicy p)
        {
            try
            {
                foreach (FInterface inf in FWCollection[ScopeType.Local])
                {
                    if (p.HasReferencedInterface(inf.MappedName))
                    {
                        inf.AddReferencePolicy(package, p, ConverterManager.Instance.GetCurrentDomain());
                    }
                    else if (p.HasReferencedInterface(inf.OrigName))
                    {
                        inf.AddReferencePolicy(package, p, ConverterManager.Instance.GetCurrentDomain());
                        p.ReplaceReferencedInterface(inf.OrigName, inf.MappedName);
                    }
                    else
                    {
                        inf.DeleteReferencedMulticastPolicy(package, p.strName, ConverterManager.Instance.GetCurrentDomain());
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Finds the Local interface whose MappedName equals PK as a string and sets the named
        /// property on it by reflection. Any failure, such as an unknown property or a value of the
        /// wrong type, is logged and null is returned instead of an exception.
        /// </summary>
        public override BaseFWObject Edit(string objName, object PK, string property, object oldValue, object newValue, bool isPKEdit)
        {
            try
            {
                string strKey = Convert.ToString(PK);
                foreach (FInterface item in base.FWCollection[ScopeType.Local])
                {
                    if (item.MappedName == strKey)
                    {
                        // GetProperty returns null for an unknown property name, and the call on
                        // it then throws, which the catch below turns into a null result.
                        item.GetType().GetProperty(property).SetValue(item, newValue, null);
                        return item;
                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Edit Interface Failed： " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Removes the first Local interface whose nIndex equals PK; the break ends the foreach
        /// right after Remove, so enumeration never continues over the changed list.
        /// </summary>
        public override void Delete(string objName, object PK)
        {
            int iKey = Convert.ToInt32(PK);
            foreach (FInterface item in base.FWCollection[ScopeType.Local])
            {
                if (item.nIndex == iKey)
                {
                    base.FWCollection[ScopeType.Local].Remove(item);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns whether the interface with nIndex equal to PK is used by a group; an index with
        /// no interface gives false.
        /// </summary>
        public override Boolean IsRefrencedByGroup(object PK, string objName)
        {
            int iKey = Convert.ToInt32(PK);
            foreach (FInterface item in base.FWCollection[ScopeType.Local])
            {
                if (item.nIndex == iKey)
                {
                    return item.IsReferencedByGroup();
                }
            }
            return false;
        }

        /// <summary>
        /// Same lookup as IsRefrencedByGroup but asks about policies; an unknown index gives false.
        /// </summary>
        public override Boolean IsRefrencedByPolicy(object PK, string objName)
        {
            int iKey = Convert.ToInt32(PK);
            foreach (FInterface item in base.FWCollection[ScopeType.Local])
            {
                if (item.nIndex == iKey)
                {
                    return item.IsReferencedByPolicy();
                }
            }
            return false;
        }

        /// <summary>
        /// Gives one tooltip line per Local interface whose MappedName equals a trimmed, non-empty
        /// entry of names; a null list gives an empty result. For names [" wan1 ", ""] only "wan1"
        /// is looked up, and two interfaces sharing that name would give two lines.
        /// </summary>
        public override List<string> GetToolTipString(List<string> names)
        {
            List<string> IntfToolTipStringList = new List<string>();
            if (names != null)
            {
                foreach (string str in names)
                {
                    if (!string.IsNullOrEmpty(str))
                    {
                        string strReferenceName = str.Trim();
                        foreach (DalneTec.Model.Tuning.FInterface item in base.FWCollection[ScopeType.Local])
                        {
                            if (item.MappedName == strReferenceName)
                            {
                                IntfToolTipStringList.Add(item.GetToolTipString());
                            }
                        }
                    }
                }
            }
            return IntfToolTipStringList;
        }
    }

    /// <summary>
    /// Zones are kept in per-scope dictionaries keyed by name, and each zone lists its member
    /// interfaces by name in InterfaceList.
    /// </summary>
    public class ZoneCollection : BaseDictionaryCollction<Zone>, IFWGroupObjectCollection, IFWObjectCollection
    {
        public ZoneCollection(Dictionary<string, Zone> c) : base(c) {
            FWObjNameLen = Constants.GALDAVIA_OS5_ZONE_NAME_LEN;
        }

        /// <summary>
        /// Clears only the zones' own policy references; member interfaces are cleared by
        /// InterfaceCollection.
        /// </summary>
        public void ClearPolicyReference()
        {
            foreach (KeyValuePair<string, Zone> element in FWCollection[ScopeType.Local])
            {
                Zone z = element.Value;
                z.ClearReferencePolicy();
            }
        }

        /// <summary>
        /// For each Local zone, a policy that names the zone's key adds a reference on the zone and
        /// on every Local interface listed as its member; otherwise only the zone's reference from
        /// this policy is removed. Member interfaces are left alone in the else branch, so what the
        /// interface pass set for them stays.
        /// </summary>
        public void UpdatePolicyReference(string package, PolicyOrg p, InterfaceCollection ic)
        {
            foreach (KeyValuePair<string, Zone> element in FWCollection[ScopeType.Local])
            {
                Zone z = element.Value;
                // The zone is matched by its dictionary key, which TrimObjectName keeps equal to
                // Name when it renames.
                if (p.HasReferencedInterface(element.Key))
                {
                    z.AddReferencePolicy(package, p, ConverterManager.Instance.GetCurrentDomain());
                    //add reference for member in zone 
                    foreach (FInterface inf in ic.FWCollection[ScopeType.Local])
                    {
                        // Membership is tested with MappedName because that is the name zones hold
                        // after interface renames.
                        if (z.HasMember(inf.MappedName))
                        {
                            inf.AddReferencePolicy(package, p, ConverterManager.Instance.GetCurrentDomain());
                        }
                    }
                }
                else
                {
                    z.DeleteReferencedPolicy(package, p.nIndex, ConverterManager.Instance.GetCurrentDomain(), GlobalLocationType.Middle);
                }
            }
        }

        /// <summary>
        /// Multicast form of the same rule; a zone the policy does not name drops the reference by
        /// the policy's strName.
        /// </summary>
        public void UpdatePolicyReference(string package, MulticastPolicy p, InterfaceCollection ic)
        {
            foreach (KeyValuePair<string, Zone> element in FWCollection[ScopeType.Local])
            {
                Zone z = element.Value;
                if (p.HasReferencedInterface(element.Key))
                {
                    z.AddReferencePolicy(package,p, ConverterManager.Instance.GetCurrentDomain());
                    //add reference for member in zone 
                    foreach (FInterface inf in ic.FWCollection[ScopeType.Local])
                    {
                        if (z.HasMember(inf.MappedName))
                        {
                            inf.AddReferencePolicy(package, p, ConverterManager.Instance.GetCurrentDomain());
                        }
                    }
                }
                else
                {
                    z.DeleteReferencedMulticastPolicy(package, p.strName, ConverterManager.Instance.GetCurrentDomain());
                }
            }
        }

        /// <summary>
        /// Matches on the Name property, ignoring case under the current culture, rather than on
        /// the dictionary key; no match gives null.
        /// </summary>
        public Zone GetValueByName(string strName)
        {
            foreach (KeyValuePair<string, Zone> element in FWCollection[ScopeType.Local])
            {
                Zone item = element.Value;
                if (!string.IsNullOrEmpty(item.Name) && item.Name.Equals(strName, StringComparison.CurrentCultureIgnoreCase))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Every Local zone that lists oldPK gets it replaced by newPK, so memberships follow an
        /// interface rename.
        /// </summary>
        public void UpdateForMemberPKEdit(string FWType, string oldPK, string newPK)
        {
            foreach (KeyValuePair<string, Zone> element in FWCollection[ScopeType.Local])
            {
                Zone z = element.Value;
                if (z.HasMember(oldPK))
                {
                    z.ReplaceMember(oldPK, newPK);
                }
            }
        }
        
        /// <summary>
        /// Over every scope, renames zones whose Name is longer than the limit and rekeys them in
        /// that scope's dictionary, then renames them in every policy package. Renamed zones are
        /// gathered in tempDict and old keys in keyToRemove, and the dictionary is changed only
        /// after the scan because a dictionary cannot be modified while it is enumerated.
        /// </summary>
        public void TrimObjectName()
        {
            try
            {
                foreach (var dict in FWCollection)
                {
                    // These three are rebuilt per scope; trimStrCount is shared by all suffixed
                    // names of this scope and handed to GetSuffixedTrimmedName.
                    Dictionary<string, Zone> tempDict = new Dictionary<string, Zone>();
                    List<string> keyToRemove = new List<string>();
                    Dictionary<string, int> trimStrCount = new Dictionary<string, int>();
                    foreach (var item in dict.Value)
                    {
                        Zone obj = item.Value;
                        // The name is read by reflection; a zone with a null Name is never
                        // renamed.
                        string propValue = (string) obj.GetType().GetProperty("Name").GetValue(obj, null);
                        if (propValue!=null && propValue.Length > FWObjNameLen)
                        {
                            // The old name is queued as the key to remove, which relies on each
                            // zone's key being equal to its Name.
                            keyToRemove.Add(propValue);
                            string strNewName = GetTrimmedName(propValue);
                            // A trimmed name that is already taken gets an "_index" suffix.
                            if (tempDict.ContainsKey(strNewName) || dict.Value.ContainsKey(strNewName))
                            {
                                // The suffixed name is built from the full original name, not from
                                // the colliding trimmed one.
                                strNewName = GetSuffixedTrimmedName(propValue, trimStrCount);
                            }
                            obj.GetType().GetProperty("Name").SetValue(obj, strNewName, null);
                            // Add throws on a duplicate key, so a suffixed name that still clashes
                            // ends the trim through the catch below.
                            tempDict.Add(strNewName,obj);
                            //PolicyCol
                            ITuningJob tuningjob = ConverterManager.Instance.CurrentTuningJob;
                            List<string> pkgList = tuningjob.GetPolicyPackageList();
                            foreach (string pkgName in pkgList)
                            {
                                PolicyCollection polCol = tuningjob.GetPolicyCollection(pkgName);
                                // Zone renames reach the policies under the same "InterfaceALL"
                                // type string that interface renames use.
                                polCol.UpdateForMemberPKEdit("InterfaceALL", propValue, strNewName);
                            }
                        }
                    }
                    // The dictionary is edited only here, after its enumeration has finished: old
                    // keys are removed first, then the renamed zones added.
                    if (keyToRemove.Count > 0)
                    {
                        foreach (string oldKey in keyToRemove)
                        {
                            dict.Value.Remove(oldKey);
                        }
                    }
                    if (tempDict.Count > 0)
                    {
                        foreach (var item in tempDict)
                        {
                            dict.Value.Add(item.Key, item.Value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Trim zone object name failed: " + ex.Message);
                throw ex;
            }
        }
          
    }

    /// <summary>
    /// Presents interfaces and zones as one collection: a name must be free in both, and Edit,
    /// Delete and GetColectionByName pick IC or ZC by the object name "Interface" or "Zone", any
    /// other name doing nothing or returning null.
    /// </summary>
    public class InterfaceALL : BaseALLCollection, IFWGroupObjectCollection, IFWObjectCollection
    {

        public InterfaceALL(InterfaceCollection i, ZoneCollection z)
        {
            ZC = z;
            IC = i;
        }

        /// <summary>
        /// True only when both ZC and IC report the key free, so a name used by either kind blocks
        /// the other.
        /// </summary>
        public Boolean CheckPKConstrain(string key)
        {
            return ZC.CheckPKConstrain(key) && IC.CheckPKConstrain(key);
        }

        /// <summary>
        /// A length passes only when both collections accept it.
        /// </summary>
        public Boolean CheckPKObjNameLen(int len)
        {
            return ZC.CheckPKObjNameLen(len)&&IC.CheckPKObjNameLen(len);
        }

        /// <summary>
        /// Interfaces are trimmed first and push their renames into ZC's member lists; zones are
        /// renamed afterwards.
        /// </summary>
        public void TrimObjectName()
        {
            IC.TrimObjectName(ZC);
            ZC.TrimObjectName();
        }

        public void ClearPolicyReference()
        {
            try
            {
                IC.ClearPolicyReference();
                ZC.ClearPolicyReference();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Returns the names in listObj that neither collection uses; the literal "any", compared
        /// case-sensitively, is never reported. For ["any", "wan1", "x"] with only "wan1" defined,
        /// the result is ["x"].
        /// </summary>
        public override List<String> FindUndefinedObject(List<String> listObj)
        {
            List<String> unmatchedObj = new List<string>();
            foreach (String objName in listObj)
            {
                if (objName != "any")
                {
                    if (CheckPKConstrain(objName))
                    {
                        unmatchedObj.Add(objName);
                    }
                }
            }
            return unmatchedObj;
        }

        /// <summary>
        /// IC runs first, so its branch that removes a reference from an interface this policy does
        /// not name cannot undo a reference the zone pass then adds for that interface as a zone
        /// member.
        /// </summary>
        public void UpdatePolicyReference(string package, PolicyOrg p)
        {
            try
            {
                IC.UpdatePolicyReference(package, p);
                ZC.UpdatePolicyReference(package, p, IC);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void UpdatePolicyReference(string package, MulticastPolicy p)
        {
            try
            {
                IC.UpdatePolicyReference(package, p);
                ZC.UpdatePolicyReference(package, p, IC);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Routes by the runtime type of obj; an object that is neither FInterface nor Zone is not
        /// added to either collection.
        /// </summary>
        public void Add<T>(string key, T obj) where T : BaseFWObject
        {
            if (obj is FInterface)
            {
                IC.Add(key,obj);
            }
            else if (obj is Zone)
            {
                ZC.Add(key,obj);
            }

        }

        public BaseFWObject Edit(string objName, object PK, string property, object oldValue, object newValue, bool isPKEdit)
        {
            switch (objName)
            {
                case "Interface":
                    return IC.Edit(objName, PK, property, oldValue, newValue, isPKEdit);
                case "Zone":
                    return ZC.Edit(objName, PK, property, oldValue, newValue, isPKEdit);
            }
            return null;
        }

        public void Delete(string objName, object PK)
        {
            switch (objName)
            {
                case "Interface":
                    IC.Delete(objName, PK);
                    break;
                case "Zone":
                    ZC.Delete(objName, PK);
                    break;
            }
        }

        protected override IFWObjectCollection GetColectionByName(string objName)
        {
            switch (objName)
            {
                case "Interface":
                    return IC;
                case "Zone":
                    return ZC;
            }
            return null;
        }

        /// <summary>
        /// Only zones hold member lists, so ZC alone is updated.
        /// </summary>
        public void UpdateForMemberPKEdit(string FWType, string oldPK, string newPK)
        {
            ZC.UpdateForMemberPKEdit(FWType, oldPK, newPK);
        }

        public void CleanupByPolicyReference()
        {
            IC.CleanupByPolicyReference();
            ZC.CleanupByPolicyReference();
        }

        /// <summary>
        /// Interface lines come before zone lines in the combined result.
        /// </summary>
        public override List<string> GetToolTipString(List<string> names)
        {
            List<string> result = new List<string>();
            List<string> IntfResult =IC.GetToolTipString(names);
            if (IntfResult.Count > 0)
            {
                result.AddRange(IntfResult);
            }
            List<string> ZoneResult =ZC.GetToolTipString(names);
            if (ZoneResult.Count > 0)
            {
                result.AddRange(ZoneResult);
            }
            return result;
        }

        /// <summary>
        /// Adds counts under "Interface" and "Zone"; a null FWCollection counts as 0, a null sDict
        /// is left alone, and a dictionary that already holds either key makes Add throw
        /// ArgumentException.
        /// </summary>
        public override void GetConversionStatistics(Dictionary<string,int> sDict)
        {
            if (sDict != null)
            {
                //Interface
                int ipCount = 0;
                if (IC.FWCollection != null)
                {
                    ipCount += IC.GetFWCollectionCount();
                }
                sDict.Add("Interface",ipCount);
                //Zone
                int zoneCount = 0;
                if (ZC.FWCollection != null)
                {
                    zoneCount += ZC.GetFWCollectionCount();
                }
                sDict.Add("Zone",zoneCount);
            }
        }

        public ZoneCollection ZC { get; set; }
        
        public InterfaceCollection IC { get; set; }
    }

    /// <summary>
    /// One interface; MappedName is the name used for lookups, edits and references, while OrigName
    /// is what GetValueByName matches and the tooltip falls back to.
    /// </summary>
    public class FInterface : ListBaseFWObject, IToolTipObject
    {
        public FInterface() { }

        /// <summary>
        /// OrigName is not set here. For types "physical", "loopback" and "tunnel" the VLAN fields
        /// are blanked whatever was passed, so type "physical" with vlIf "port9" and vlID "100"
        /// ends with both empty.
        /// </summary>
        public FInterface(int n, string mpName, string ip, string mk,string tp, string st,string vlIf, string vlID)
        {
            nIndex = n;
            MappedName = mpName;
            IP = ip;
            Mask = mk;
            IType = tp;
            Status = st;
            VlanID = vlID;
            VlanIntf = vlIf;
            if (IType == "physical" || IType == "loopback" || IType =="tunnel") {
                VlanID = "";
                VlanIntf = "";
            }
        }

        public string OrigName { get; set; }
        [DefaultValueAttribute("")]
        public String MappedName { get; set; }
        [DefaultValueAttribute("")]
        public String Alias { get; set; }
        public String Vdom { get; set; }
        public string IP { get; set; }
        public string Mask { get; set; }
        public string Status { get; set; }
        public string IType { get; set; }
        [DefaultValueAttribute("")]
        public string Firewall {get;set;}
        [DefaultValueAttribute("")]
        public String VlanIntf { get; set; }
        [DefaultValueAttribute("")]
        public String OrigVlanIntf { get; set; }
        [DefaultValueAttribute("")]
        public String VlanID { get; set; }
        [DefaultValueAttribute("")]
        public string PPPName {get;set;}
        [DefaultValueAttribute("")]
        public string PPPPassword { get; set; }
        [DefaultValueAttribute("")]
        public String AllowAccess { get; set; }
        [DefaultValueAttribute("")]
        public String DHCPUpdateServer { get; set; }
        [DefaultValueAttribute("")]
        public List<String> DHCPRelayIP { get; set; }
        [DefaultValueAttribute("")]
        public string MTU {get;set;}
        [DefaultValueAttribute("")]
        public string Description { get; set; }
        [DefaultValueAttribute("")]
        public String L2Forward { get; set; }
        [DefaultValueAttribute("")]
        public String Speed { get; set; }
        [DefaultValueAttribute("")]
        public String LACPMode { get; set; }
        [DefaultValueAttribute("")]
        public String LACPSpeed { get; set; }
        public List<string> SecondaryIP { get; set; }
        
        public List<string> SecondaryNetmask { get; set; }
        public List<string> Member { get; set; }
        public string FailDetect { get; set; }
        [DefaultValueAttribute("")]
        public string FailDetectOption { get; set; }
        [DefaultValueAttribute("")]
        public override string GetToolTipString()
        {
            string strDisplayName = "";
            if (string.IsNullOrEmpty(Alias))
            {
                strDisplayName = OrigName;
            }
            else
            {
                strDisplayName = Alias;
            }
            string result = string.Format("{0} {1}： {2}/{3}", "Interface", strDisplayName, IP, Mask);
            return result;
        }

        /// <summary>
        /// Logs the removal under the current domain in the "Removed Unreferenced Objects" group,
        /// naming the interface by OrigName.
        /// </summary>
        public override void LogCleanup()
        {
            ConversionLog l = new ConversionLog(4,
               DateTime.Now.ToShortTimeString(),
               "Interface",
               "Remove unreferenced interface object " + OrigName,
                "");
            ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain(),"Removed Unreferenced Objects",l);
        }
    }

    /// <summary>
    /// Members are interface names in InterfaceList, which the policy-reference code compares with
    /// FInterface.MappedName.
    /// </summary>
    public class Zone : BaseFWObject, IToolTipObject
    {
        public Zone() { }
        public Zone(string nm, string intra)
        {
            Name = nm;
            IntraZone = intra;
        }


        [DefaultValueAttribute("")]
        public string IntraZone { get; set; }

        public List<string> InterfaceList { get; set; }
        public List<string> OrigInterfaceList { get; set; }
        public string Name { get; set; }


        /// <summary>
        /// Joins members, each followed by "; ", as in "Zone： wan1; lan1; "; a zone with a null
        /// list gives an empty string without the prefix.
        /// </summary>
        public override string GetToolTipString() {
            string result = "";
           if (InterfaceList != null)
            {
                foreach (string intf in InterfaceList)
                {
                    result += intf + "; ";
                }
                return string.Format("{0}： {1}", "Zone", result);
            }
            return result;
        }
        

        public override void LogCleanup()
        {
            ConversionLog l = new ConversionLog(4,
                DateTime.Now.ToShortTimeString(),
                "Zone",
                "Remove unreferenced zone object " + Name,
                "");
            ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain(),"Removed Unreferenced Objects",l);
        }

        /// <summary>
        /// Exact, case-sensitive test; a null or empty name or a null list gives false.
        /// </summary>
        public bool HasMember(string intf)
        {
            if (!string.IsNullOrEmpty(intf) && InterfaceList!=null)
            {
                return InterfaceList.Contains(intf);
            }
            return false;
        }

        /// <summary>
        /// Replaces every occurrence, not only the first; a null list is left as is.
        /// </summary>
        public void ReplaceMember(string oldMember, string newMember)
        {
            if (InterfaceList != null)
            {
                for (int i = 0; i < InterfaceList.Count; i++)
                {
                    if (InterfaceList[i] == oldMember)
                    {
                        InterfaceList[i] = newMember;
                    }
                }
            }
        }

        /// <summary>
        /// Same joined member text as the tooltip but without the "Zone" prefix, and empty for a
        /// null list.
        /// </summary>
        public string GetMemberStr()
        {
            string result = "";
           if (InterfaceList != null)
            {
                foreach (string intf in InterfaceList)
                {
                    result += intf + "; ";
                }
            }
            return result;
        }

    }

    [Serializable()]
    public class IPPool : BaseAddressObject, IToolTipObject
    {
        public IPPool(){}

        /// <summary>
        /// A pool built from a range defaults its Type to "overload"; Name, Interface and OrigName
        /// stay unset.
        /// </summary>
        public IPPool(string start,string end)
        {
            StartIP = start;
            EndIP = end;
            Type = "overload";
        }

        public string Name { get; set; }

        public string Type { get; set; }

        public string StartIP { get; set; }

        public string EndIP { get; set; }

        public string Interface { get; set; }

        public string OrigName { get; set; }

        public override string GetToolTipString()
        {
            string result = string.Format("{0}： {1}-{2}", "IPPool", StartIP, EndIP);
            return result;
        }

        public override void LogCleanup()
        {
            ConversionLog l = new ConversionLog(4,
               DateTime.Now.ToShortTimeString(),
               "IP Pool",
               "Remove unreferenced IPPool object " + Name,
                "");
            ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain(),"Removed Unreferenced Objects",l);
        }


        override public string Range
        {
            get
            {
                return StartIP + "-"+EndIP;     
            }
        }

        /// <summary>
        /// A new empty list is returned on each read, so adding to it does not change the pool, and
        /// Interface is not included.
        /// </summary>
        override public List<string> AssociatedIntf
        {
            get {
                return new List<string>();
            }

        }

        override public void ReplaceAssociatedIntf(string oldIntf, string newIntf)
        {
        }

    }

}
