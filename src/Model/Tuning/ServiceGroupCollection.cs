/*
 * Stores service groups in lists and resolves their members against the TCP/UDP, ICMP and other
 * service collections, a table of default services, and nested groups in this same collection.
 * GetRange and FlatService both expand a group recursively, tracking the groups on the current
 * chain so that cyclic nesting ends. Policy reference updates push a policy down to everything
 * nested under a referenced group, and CleanupByPolicyReference then drops groups that no policy
 * references. Renames, whether from trimming long names here or from the object collections, go
 * through UpdateForMemberPKEdit so group member lists follow the new names.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace DalneTec.Model.Tuning
{
    public class ServiceGroupCollection :
            BaseListCollection<ServiceGroup>, IFWGroupObjectCollection,  IFWObjectCollection
    {
        public ServiceGroupCollection(List<ServiceGroup> c)
            : base(c)
        {
            // Unlike the object collections, this limit does not depend on the OS version.
            FWObjNameLen = Constants.GALDAVIA_OS5_SERVICE_GROUP_NAME_LEN;
        }
        /// <summary>
        /// Linear search returning the first group whose Name matches. A PK that is not a string
        /// becomes null under the as cast, so it matches only a group with a null Name.
        /// </summary>
        public override ServiceGroup GetValueByPK(object PK)
        {
            foreach (var kvp in FWCollection)
                foreach (ServiceGroup grp in kvp.Value)
                    if (grp.Name == PK as string)
                        return grp;
            return null;
        }
        /// <summary>
        /// Returns true when the key is free, meaning no group in any list already uses it as its
        /// name.
        /// </summary>
        public override bool CheckPKConstrain(string key)
        {
            foreach (var kvp in FWCollection)
                for (int i = 0; i < kvp.Value.Count; i++)
                    if (kvp.Value[i].Name == key)
                        return false;
            return true;
        }
        /// <summary>
        /// The limit is inclusive: a length equal to FWObjNameLen passes.
        /// </summary>
        public override bool CheckPKObjNameLen(int len)
        {
            return len <= FWObjNameLen;
        }

        /// <summary>
        /// Sets the named property by reflection on the first group whose Name equals PK and
        /// returns that group, or null when none matches.
        /// </summary>
        public override BaseFWObject Edit(string objName, object PK, string property, object oldValue, object newValue, bool isPKEdit)
        {
            string NK = Convert.ToString(PK);
            foreach (var kvp in FWCollection)
                foreach (ServiceGroup ser in kvp.Value)
                    if (ser.Name == NK)
                    {
                        ser.GetType().GetProperty(property).SetValue(ser, newValue, null);
                        return ser;
                    }
            return null;
        }
        public override void Delete(string objName, object PK)
        {

            string NK = Convert.ToString(PK);
            foreach (var kvp in FWCollection)
                foreach (ServiceGroup ser in kvp.Value)
                    if (ser.Name == NK)
                    {
                        // Returning right after Remove is required, because continuing the foreach
                        // over a modified List would throw.
                        kvp.Value.Remove(ser);
                        return;
                    }
        }
        /// <summary>
        /// Answers for the first group with that name; an unknown name counts as not referenced.
        /// </summary>
        public override bool IsRefrencedByGroup(object PK, string objName)
        {
            string NK = Convert.ToString(PK);
            foreach (var kvp in FWCollection)
                foreach (ServiceGroup ser in kvp.Value)
                    if (ser.Name == NK)
                        return ser.IsReferencedByGroup();
            return false;
        }
        /// <summary>
        /// Same lookup as above, asking about policy references instead.
        /// </summary>
        public override bool IsRefrencedByPolicy(object PK, string objName)
        {
            string NK = Convert.ToString(PK);
            foreach (var kvp in FWCollection)
                foreach (ServiceGroup ser in kvp.Value)
                    if (ser.Name == NK)
                        return ser.IsReferencedByPolicy();
            return false;
        }

        /// <summary>
        /// Collects ranges of every member by looking in the three object collections, then the
        /// default services, and otherwise treating the member as a nested group and recursing. A
        /// group reached again through its own nesting is skipped. A name
        /// held in several places adds its ranges once from each.
        /// </summary>
        public List<ServiceValueRange> GetRange(string PK, ServiceTCPUDPCollection STU, ServiceICMPCollection SI, ServiceOtherCollection SO, Dictionary<string, List<ServiceValueRange>> DefService)
        {
            return GetRange(PK, STU, SI, SO, DefService, new HashSet<string>());
        }
        private List<ServiceValueRange> GetRange(string PK, ServiceTCPUDPCollection STU, ServiceICMPCollection SI, ServiceOtherCollection SO, Dictionary<string, List<ServiceValueRange>> DefService, HashSet<string> path)
        {
            List<ServiceValueRange> ret = new List<ServiceValueRange>();
            // path holds the groups on the current recursion chain. A group already on it returns
            // nothing, so A containing B containing A stops at the second A.
            if (!path.Add(PK)) return ret;
            ServiceGroup grp = GetValueByPK(PK);
            if (grp != null && grp.MemberList != null)
            {
                foreach(string name in grp.MemberList)
                {

                    List<ServiceValueRange> fromTCPUDP = STU.GetRange(name);
                    if (fromTCPUDP.Count > 0)
                    {
                        ret.AddRange(fromTCPUDP);
                    }
                
                    List<ServiceValueRange> fromICMP = SI.GetRange(name);
                    if (fromICMP.Count > 0)
                    {
                        ret.AddRange(fromICMP);
                    }

                    List<ServiceValueRange> fromOther = SO.GetRange(name);
                    if (fromOther.Count > 0)
                    {
                        ret.AddRange(fromOther);
                    }

                    if (DefService .ContainsKey (name))
                    {
                        List<ServiceValueRange> fromDef = DefService[name];
                        ret.AddRange(fromDef);
                    }
                    else
                    {
                        // Members that are not groups also reach this call unless they are default
                        // services; GetValueByPK then finds no group and the call adds nothing.
                        List<ServiceValueRange> fromGrp = GetRange(name, STU, SI, SO, DefService, path);
                        if (fromGrp.Count > 0)
                        {
                            ret.AddRange(fromGrp);
                        }
                    }

                }
                
            }
            // Removing PK on the way out makes path a chain, not a visited set: if groups B and C
            // both contain D, D's ranges are added twice.
            path.Remove(PK);
            return ret;
        }
        public void ClearPolicyReference()
        {
            foreach (var kvp in FWCollection)
                foreach (ServiceGroup ser in kvp.Value)             
                        ser.ClearReferencePolicy();      
        }
        /// <summary>
        /// A referenced group also passes the reference down to every object and group nested under
        /// it, after the walk, so a nested group met later keeps it; groups not referenced only drop
        /// their own reference, and their nested objects are left as they are.
        /// </summary>
        public void UpdatePolicyReference(string package, PolicyOrg p, ServiceTCPUDPCollection AI,ServiceICMPCollection AR,ServiceOtherCollection AD)
        {
            // the services nested in a referenced group are referenced by the policy as well
            Dictionary<string, BaseFWObject> nestedObj = new Dictionary<string, BaseFWObject>();
            foreach (var kvp in FWCollection)
                foreach (ServiceGroup ser in kvp.Value)
                {
                    if (p.HasReferenceService(ser.Name))
                    {
                        ser.AddReferencePolicy(package, p,  ConverterManager.Instance.GetCurrentDomain());                     
                        GetNestedAddrObjs(ser, nestedObj, AI, AR, AD);
                    }
                    else
                    {
                        ser.DeleteReferencedPolicy(package,p.nIndex, ConverterManager.Instance.GetCurrentDomain(),p.gLocation);
                    }
                }
            // nestedObj is shared across the whole loop, so an object nested in several referenced
            // groups gets the reference only once.
            foreach (var val in nestedObj.Values)
            {
                val.AddReferencePolicy(package, p, ConverterManager.Instance.GetCurrentDomain());
            }
        }

        /// <summary>
        /// Recursively adds every object and group reachable from ap into objDic, keyed by name.
        /// The first entry for a name wins, with TCP/UDP checked before ICMP, then other services,
        /// then groups. A nested group is added before its own members are walked, so a cycle back
        /// to it finds the key and stops.
        /// </summary>
        private void GetNestedAddrObjs(ServiceGroup ap, Dictionary<string, BaseFWObject> objDic, ServiceTCPUDPCollection AI, ServiceICMPCollection AR, ServiceOtherCollection AD)
        {
            foreach (var kvpIn in AI.FWCollection)
                foreach (var val in kvpIn.Value)
                {
                    if (ap.HasMember(val.Key) && !objDic.ContainsKey(val.Key))
                    {
                        objDic.Add(val.Key, val.Value);
                    }
                }

            foreach (var kvpIn in AR.FWCollection)
                foreach (var val in kvpIn.Value)
                {
                    if (ap.HasMember(val.Key) && !objDic.ContainsKey(val.Key))
                    {
                        objDic.Add(val.Key, val.Value);
                    }
                }

            foreach (var kvpIn in AD.FWCollection)
                foreach (var val in kvpIn.Value)
                {
                    if (ap.HasMember(val.Key) && !objDic.ContainsKey(val.Key))
                    {
                        objDic.Add(val.Key, val.Value);
                    }
                }

            foreach (var kvpIn in this.FWCollection)
                foreach (var val in kvpIn.Value)
                {
                    if (ap.HasMember(val.Name) && !objDic.ContainsKey(val.Name))
                    {
                        objDic.Add(val.Name, val);
                        GetNestedAddrObjs(val, objDic, AI, AR, AD);
                    }
                }
        }
        /// <summary>
        /// Replaces oldPK with newPK in every group that lists it; groups without it are untouched.
        /// </summary>
        public void UpdateForMemberPKEdit(string FWType, string oldPK, string newPK)
        {
                foreach (var kvp in FWCollection)
                {
                    foreach (ServiceGroup s in kvp.Value)
                        if (s.HasMember(oldPK))
                            s.ReplaceMember(oldPK, newPK);
                }
        }
        public override void CleanupByPolicyReference()
        {
            foreach (var kvp in FWCollection)
            {
                // delete groups that are not referenced by any policy package
                List<ServiceGroup> toRemove = new List<ServiceGroup>();
                // Unreferenced groups are collected first and removed afterwards, so that removal
                // does not shift the indices this loop is walking.
                for (int i = 0; i < kvp.Value.Count; i++)
                {
                    ServiceGroup ser = kvp.Value[i];
                    if (!ser.IsReferencedByPolicy())
                    {
                        ser.LogCleanup();
                        toRemove.Add(ser);
                    }
                }
                if (toRemove != null)
                {
                    foreach (var val in toRemove)
                    {
                        kvp.Value.Remove(val);
                    }
                }
            }
        }

        /// <summary>
        /// Names are trimmed and empty ones skipped. Each name adds one tooltip per group with that
        /// name, and an unmatched name adds nothing, so the result need not line up with the input
        /// by index.
        /// </summary>
        public override List<string> GetToolTipString(List<string> names)
        {
            List<string> ret = new List<string>();
            if (names != null)
            {
                foreach (string c in names)
                {
                    if (!string.IsNullOrEmpty(c))
                    {
                        string name = c.Trim();
                        foreach (var kvp in FWCollection)
                            foreach (ServiceGroup grp in kvp.Value)
                                if (grp.Name == name)
                                    ret.Add(grp.GetToolTipString());
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the leaf service names and default service names reachable from PK; nested
        /// groups are expanded into their members rather than listed themselves.
        /// </summary>
        public List<string> FlatService(string PK, ServiceTCPUDPCollection TUC, ServiceICMPCollection ICMPC, ServiceOtherCollection OTHERC, Dictionary<string, List<ServiceValueRange>> DEFAULSERVICE)
        {
            return FlatService(PK, TUC, ICMPC, OTHERC, DEFAULSERVICE, new HashSet<string>());
        }
        private List<string> FlatService(string PK, ServiceTCPUDPCollection TUC, ServiceICMPCollection ICMPC, ServiceOtherCollection OTHERC, Dictionary<string, List<ServiceValueRange>> DEFAULSERVICE, HashSet<string> path)
        {
            List<string> ret = new List<string>();
            ServiceGroup grp = GetValueByPK(PK);
            // An unknown group is rejected before path is touched, so non-group names leave path
            // unchanged.
            if (grp == null) return ret;
            if (!path.Add(PK)) return ret;

            // flat service from TCP/UDP object collection by using pk
            foreach (var kvp in TUC.FWCollection)
                foreach (var val in kvp.Value)
                {
                    // Members are found by walking each collection, so the result follows
                    // collection order rather than MemberList order, and a member found neither in
                    // any collection nor in the default table is left out.
                    if (grp.HasMember(val.Key))
                    {
                        if (!ret.Contains(val.Key))
                        {
                            ret.Add(val.Key);
                        }
                    }
                }

            //flat srv from ICMP object collection by using pk
            foreach (var kvp in ICMPC.FWCollection)
                foreach (var val in kvp.Value)
                {
                    if (grp.HasMember(val.Key))
                    {
                        if (!ret.Contains(val.Key))
                        {
                            ret.Add(val.Key);
                        }
                    }
                }

            //flat service from OtherV collection by usng pk
            foreach (var kvp in OTHERC.FWCollection)
                foreach (var val in kvp.Value)
                {
                    if (grp.HasMember(val.Key))
                    {
                        if (!ret.Contains(val.Key))
                        {
                            ret.Add(val.Key);
                        }
                    }
                }

            //flat service from group collection by pk
            foreach (var kvp in FWCollection)
                foreach (var val in kvp.Value)
                {
                    if (grp.HasMember(val.Name))
                    {
                        // This only checks whether the group name itself is already in the list;
                        // cycles are stopped by the path set, so a group that reaches itself
                        // is not expanded again.
                        if (!ret.Contains(val.Name))
                        {
                            // The nested list is appended as a whole, so a service reachable both
                            // directly and through this group, or through two groups, can appear
                            // twice.
                            List<string> list = FlatService(val.Name, TUC, ICMPC, OTHERC,DEFAULSERVICE, path);
                            if (list.Count > 0)
                            {
                                ret.AddRange(list);
                            }
                        }
                    }
                }

            // Support default service
            foreach (string name in grp.MemberList)
            {
                // Default services are matched from MemberList directly because they live in a
                // dictionary of ranges, not in an object collection.
                if (DEFAULSERVICE.ContainsKey(name))
                {
                    if (!ret.Contains(name))
                    {
                        ret.Add(name);
                    }
                }
            }

            // As in GetRange, path is a chain, so a group shared by two branches is expanded in
            // both.
            path.Remove(PK);
            return ret;
        }

        //Trim object name beyond 35 characteres for ServiceGroup
        public void TrimObjectName()
        {
            try
            {
                foreach(var kvpOut in FWCollection)
                {
                    foreach (var grp in kvpOut.Value)
                    {
                        // Only Name changes inside the foreach and the list itself stays
                        // unmodified, so no deferred removal is needed here.
                        if (grp.Name.Length > FWObjNameLen)
                        {
                            string origGrpName = grp.Name;
                            grp.OrigName = origGrpName;
                            grp.Name = GetTrimmedName(origGrpName);

                            // The rename goes first through this collection's own member lists,
                            // which covers groups nesting this one, and then through every policy
                            // package of the current tuning job.
                            UpdateForMemberPKEdit("ServiceALL", origGrpName, grp.Name);        
                            ITuningJob job = ConverterManager.Instance.CurrentTuningJob;                    
                            List<string> pkgList = job.GetPolicyPackageList();
                            foreach (string pk in pkgList)
                            {
                                PolicyCollection policyCol = job.GetPolicyCollection(pk);
                                policyCol.UpdateForMemberPKEdit("ServiceALL", origGrpName, grp.Name);
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Logged and rethrown, as in the object collections.
                ConverterManager.Instance.CurrentLogger.Error("Trim service group object name failed: " + ex.Message);
                throw ex;
            }
        }
          /// <summary>
          /// Returns the largest MemberList count across all groups, or 0 when there are none; for
          /// groups with 3, 7 and 2 members it returns 7.
          /// </summary>
          public int GetServiceGroupMaxMember()
        {
            int max = 0;           
            foreach (var kvp in FWCollection)
                foreach (ServiceGroup grp in kvp.Value)
                    max = (grp.MemberList.Count > max) ? grp.MemberList.Count : max;
            return max;
        }
    }  
  
}
