/*
 * Models named groups whose members are VIP or group names, and a collection that keeps those
 * groups in per-scope lists and answers questions about them by name. Lookups, edits and reference
 * checks walk every scope and act on the first group whose Name matches. Nested membership is
 * resolved recursively: GetRange and FlatAddress turn a group into the ranges or VIP names it
 * reaches, and UpdatePolicyReference pushes a policy reference down to every nested VIP and group.
 * Policy references have to be recorded before CleanupByPolicyReference runs, because that step
 * removes every group that has none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace DalneTec.Model.Tuning
{
    /*
     * The class of VIP Group, implements objet interface.
     * An example of VIP in tunning file as follow: 
     * <VIPGroup>
			<Name>TestVPGroup</Name>
			<MemberList>VP21;VP22;VP23</MemberList>
		</VIPGroup>
		* VP groups not referenced by any policy should be removed.
    */
    [Serializable()]
    public class VIPGroup : ListBaseFWObject,IToolTipObject
    {
        public VIPGroup()
        { }
        public VIPGroup(string nm)
        {
            this.Name = nm;
        }
        public string Name { get; set; }
        [DefaultValue("")]
        public string ExtIntf { get; set; }
        [DefaultValue("")]
        public string OrigName { get; set; }
        [DefaultValue("")]
        public List<string> MemberList { get; set;}
        public override void LogCleanup()
        {
            ConversionLog log = new ConversionLog(4, DateTime.Now.ToShortTimeString(),
                     "VIP", "Remove unreferenced vip group object " + Name, "");

            ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain(),
              "Removed Unreferenced Objects", log);
        }

        /// <summary>
        /// Lists members as "VIP Group: a; b; " with a trailing separator. A null MemberList gives
        /// an empty string with no label, while an empty list still gives the label.
        /// </summary>
        public override string GetToolTipString()
        {

            string memberList = "";
            if (MemberList != null)
            {
                foreach (string item in MemberList)
                {
                    memberList = memberList + item + "; ";
                }
                return String.Format("{0}: {1}", "VIP Group", memberList);
            }
            return memberList;
        }

        /// <summary>
        /// Does an exact, case-sensitive match against the member names and returns false when
        /// MemberList is null.
        /// </summary>
        public bool HasMember(string name)
        {
            if (MemberList != null && MemberList.Contains(name))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces every occurrence, not just the first, so a name listed twice is renamed twice;
        /// does nothing when MemberList is null.
        /// </summary>
        public void ReplaceMember(string oldMember, string newMember)
        {
            if(MemberList != null)
            {
                for(int index=0; index< MemberList.Count; index++)
                {
                    if(this.MemberList[index] == oldMember)
                    {
                        this.MemberList[index] = newMember;
                    }
                }

            }

        }

        /// <summary>
        /// Gives the same member text as the tooltip without the label, and an empty string for a
        /// null or empty list.
        /// </summary>
        public string GetMemberStr()
        {
            string memberList = "";
            if (MemberList != null)
            {
                foreach (string item in MemberList)
                {
                    memberList = memberList + item + "; ";
                }
            }
            return memberList;
        }
    }

    /// <summary>
    /// Takes its name limit from the VIP name length constant, while the group collection below
    /// sets its own limit of 63 characters.
    /// </summary>
    public class VIPCollection : BaseAddressCollection<VIP>
    {
        public VIPCollection(Dictionary<string, VIP> c)
            : base(c)
        {
            this.FWObjNameLen = Constants.GALDAVIA_VIP_NAME_LEN;
        }
    }
    public class VIPGroupCollection : BaseListCollection<VIPGroup>, IFWGroupObjectCollection
    {
        public VIPGroupCollection(List<VIPGroup> c)
            : base(c)
        {
            this.FWObjNameLen = 63;
        }
        /// <summary>
        /// Returns the first group whose Name equals PK, scanning scopes in dictionary order, or
        /// null. A PK that is not a string becomes null through the as cast and can only match a
        /// group with a null Name.
        /// </summary>
        public override VIPGroup GetValueByPK(object PK)
        {

            foreach (KeyValuePair<ScopeType, List<VIPGroup>> kvp in FWCollection)
            {
                foreach (VIPGroup item in kvp.Value)
                {
                    if (item.Name == PK as string)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true when the key is free, meaning no group in any scope already uses that name,
        /// and false on a clash.
        /// </summary>
        public override bool CheckPKConstrain(string key)
        {
            foreach(KeyValuePair<ScopeType, List<VIPGroup>> kvp in FWCollection)
            {
                for(int i=0; i< kvp.Value.Count; i++)
                {
                    if(kvp.Value[i].Name == key)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A name exactly FWObjNameLen characters long passes, so with the limit of 63 a
        /// 64-character name fails.
        /// </summary>
        public override bool CheckPKObjNameLen(int len)
        {
            return len <= FWObjNameLen;
        }

        /// <summary>
        /// Sets the named property by reflection on the first group with the given name and returns
        /// that group, or null when no group matches. An unknown property name makes GetProperty
        /// return null and the call throws, and newValue must match the property's type.
        /// </summary>
        public override BaseFWObject Edit(string objName, object PK, string property, object oldValue, object newValue, bool isPKEdit)
        {
            string ipcpPK = Convert.ToString(PK);
            foreach(KeyValuePair<ScopeType, List<VIPGroup>> kvp in FWCollection)
            {
                foreach(VIPGroup item in kvp.Value)
                {
                   if(item.Name == ipcpPK)
                   {
                       item.GetType().GetProperty(property).SetValue(item, newValue, null);
                       return  item;
                   }
                }
            }
            return null;
        }
        public override void Delete(string objName, object PK)
        {

        }
        /// <summary>
        /// Answers for the first group with that name only, and returns false when no group
        /// matches.
        /// </summary>
        public override bool IsRefrencedByGroup(object PK, string objName)
        {
            string vpPK = Convert.ToString(PK);
            foreach (KeyValuePair<ScopeType, List<VIPGroup>> kvp in FWCollection)
            {
                foreach (VIPGroup item in kvp.Value)
                {
                    if (item.Name == vpPK)
                    {
                        return item.IsReferencedByGroup();
                    }
                }
            }
            return false;
        }

        public override bool IsRefrencedByPolicy(object PK, string objName)
        {
            string vpPK = Convert.ToString(PK);
            foreach (KeyValuePair<ScopeType, List<VIPGroup>> kvp in FWCollection)
            {
                foreach (VIPGroup item in kvp.Value)
                {
                    if (item.Name == vpPK)
                    {
                        return item.IsReferencedByPolicy();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up each member both as a VIP and as a group, so a name contributes its VIP range
        /// and, through recursion, the ranges its group reaches. For example, G1 = {VP21, G2} and
        /// G2 = {VP22} gives [range of VP21, range of VP22]. Members that resolve to neither add
        /// nothing.
        /// </summary>
        public List<string> GetRange(string PK, VIPCollection vip)
        {
            List<string> rangeList = new List<string>();
            VIPGroup group = GetValueByPK(PK);
            if (group != null && group.MemberList != null)
            {
                foreach (string member in group.MemberList)
                {
                    string range = vip.GetRange(member);
                    if (!string.IsNullOrEmpty(range))
                    {
                        rangeList.Add(range);
                    }
                    List<string> subRangeList = GetRange(member, vip);
                    if (subRangeList.Count > 0)
                    {
                        rangeList.AddRange(subRangeList);
                    }
                }
            }
            return rangeList;
        }

        /// <summary>
        /// Clears policy references on every group in every scope; VIPs are not touched here.
        /// </summary>
        public void ClearPolicyReference()
        {
            foreach (KeyValuePair<ScopeType, List<VIPGroup>> kvp in FWCollection)
            {
                foreach (VIPGroup item in kvp.Value)
                {
                    item.ClearReferencePolicy();
                }
            }
        }

        /// <summary>
        /// Groups named in the policy's destination addresses get the reference, as do all nested
        /// VIPs and groups, after the walk, so a nested group met later keeps it; every other
        /// group has this policy's reference removed.
        /// </summary>
        public void UpdatePolicyReference(string package, PolicyOrg p, VIPCollection vip)
        {
            // One dictionary for all groups makes each nested object receive the reference once,
            // even when it is reachable through several paths.
            Dictionary<string, BaseFWObject> nestedObjs = new Dictionary<string, BaseFWObject>();
            foreach (KeyValuePair<ScopeType, List<VIPGroup>> kvp in FWCollection)
            {
                foreach (VIPGroup item in kvp.Value)
                {
                    if (p.listDstAddr.Contains(item.Name))
                    {
                        item.AddReferencePolicy(package, p, ConverterManager.Instance.GetCurrentDomain());
                        GetNestedAddrObjs(item, nestedObjs, vip);
                    }
                    else
                    {
                        item.DeleteReferencedPolicy(package, p.nIndex, ConverterManager.Instance.GetCurrentDomain(), p.gLocation);
                    }
                }
            }
            foreach (KeyValuePair<string, BaseFWObject> nested in nestedObjs)
            {
                nested.Value.AddReferencePolicy(package, p, ConverterManager.Instance.GetCurrentDomain());
            }
        }

        /// <summary>
        /// Fills objDic with every VIP and group reachable from vp, keyed by name. A group is
        /// recursed into only when it is first added, so a group met again through another path, or
        /// a cycle back to an earlier group, is not walked twice. VIP and group names share the one
        /// dictionary, so a group with the same name as an already collected VIP is skipped.
        /// </summary>
        private void GetNestedAddrObjs(VIPGroup vp, Dictionary<string, BaseFWObject> objDic, VIPCollection vip)
        {
            foreach (KeyValuePair<ScopeType, Dictionary<string, VIP>> kvp in vip.FWCollection)
            {
                foreach (KeyValuePair<string, VIP> item in kvp.Value)
                {
                    if (vp.HasMember(item.Key) && !objDic.ContainsKey(item.Key))
                    {
                        objDic.Add(item.Key, item.Value);
                    }
                }
            }
            foreach (KeyValuePair<ScopeType, List<VIPGroup>> kvp in FWCollection)
            {
                foreach (VIPGroup item in kvp.Value)
                {
                    if (vp.HasMember(item.Name) && !objDic.ContainsKey(item.Name))
                    {
                        objDic.Add(item.Name, item);
                        GetNestedAddrObjs(item, objDic, vip);
                    }
                }
            }
        }

        /// <summary>
        /// Returns VIP names only. Direct VIP members are added without duplicates, and member
        /// groups contribute the VIP names they reach through recursion, not their own names.
        /// Sub-lists are appended as they come, so a VIP reached through two groups can appear
        /// twice. An unknown PK gives an empty list.
        /// </summary>
        public List<string> FlatAddress(string PK, VIPCollection vip)
        {
            List<string> addrList = new List<string>();
            VIPGroup group = GetValueByPK(PK);
            if (group == null)
            {
                return addrList;
            }
            foreach (KeyValuePair<ScopeType, Dictionary<string, VIP>> kvp in vip.FWCollection)
            {
                foreach (KeyValuePair<string, VIP> item in kvp.Value)
                {
                    if (group.HasMember(item.Key) && !addrList.Contains(item.Key))
                    {
                        addrList.Add(item.Key);
                    }
                }
            }
            foreach (KeyValuePair<ScopeType, List<VIPGroup>> kvp in FWCollection)
            {
                foreach (VIPGroup item in kvp.Value)
                {
                    if (group.HasMember(item.Name) && !addrList.Contains(item.Name))
                    {
                        List<string> subList = FlatAddress(item.Name, vip);
                        if (subList.Count > 0)
                        {
                            addrList.AddRange(subList);
                        }
                    }
                }
            }
            return addrList;
        }

        /// <summary>
        /// Marks each group that is a direct member of grp as referenced by grp; deeper levels and
        /// VIP members are not visited.
        /// </summary>
        public void UpdateGroupReference(VIPGroup grp)
        {
            foreach (KeyValuePair<ScopeType, List<VIPGroup>> kvp in FWCollection)
            {
                foreach (VIPGroup item in kvp.Value)
                {
                    if (grp.HasMember(item.Name))
                    {
                        item.AddReferencedGroup(grp.Name, grp, ConverterManager.Instance.GetCurrentDomain());
                    }
                }
            }
        }

        /// <summary>
        /// Renames oldPK to newPK in every group's member list across all scopes, so a renamed VIP
        /// or group stays a member.
        /// </summary>
        public void UpdateForMemberPKEdit(string FWType, string oldPK, string newPK)
        {
            foreach (KeyValuePair<ScopeType, List<VIPGroup>> kvp in FWCollection)
            {
                foreach (VIPGroup item in kvp.Value)
                {
                    if (item.HasMember(oldPK))
                    {
                        item.ReplaceMember(oldPK, newPK);
                    }
                }
            }
        }

        /// <summary>
        /// Gathers unreferenced groups first and removes them after the index loop, since removing
        /// inside it would shift later items past the index and skip them. Each removal is logged
        /// through LogCleanup.
        /// </summary>
        public override void CleanupByPolicyReference()
        {
            foreach (KeyValuePair<ScopeType, List<VIPGroup>> kvp in FWCollection)
            {
                List<VIPGroup> removeItemList = new List<VIPGroup>();
                for (int index = 0; index < kvp.Value.Count; index++)
                {
                    VIPGroup item = kvp.Value[index];
                    if (!item.IsReferencedByPolicy())
                    {
                        item.LogCleanup();
                        removeItemList.Add(item);
                    }
                }
                if(removeItemList != null)
                {
                    foreach(VIPGroup item in removeItemList)
                    {
                        kvp.Value.Remove(item);
                    }
                }
            }
        }

        /// <summary>
        /// Produces one tooltip per matching group for each trimmed, non-empty name. A name present
        /// in two scopes yields two entries, and a name with no match yields none.
        /// </summary>
        public override List<string> GetToolTipString(List<string> names)
        {

            List<string> toolTipStrList = new List<string>();
            if (names != null)
            {
                foreach (string name in names)
                {
                    if (!string.IsNullOrEmpty(name))
                    {
                        string newName = name.Trim();
                        foreach (KeyValuePair<ScopeType, List<VIPGroup>> kvp in FWCollection)
                        {
                            foreach (VIPGroup item in kvp.Value)
                            {
                                if (item.Name == newName)
                                {
                                    toolTipStrList.Add(item.GetToolTipString());
                                }
                            }
                        }
                    }
                }
            }
            return toolTipStrList;
        }

    }
}
