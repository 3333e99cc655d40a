/*
 * Models a named group of address objects, held as a list of member names plus original and mapped
 * interface lists. HasMember and ReplaceMember work on names, so renaming a referenced address
 * means calling ReplaceMember on each group that contains it. The tooltip and GetMemberStr join
 * members with "; ", and AssociatedIntf reports the mapped interfaces or "any". Through
 * ListBaseFWObject the group carries an nIndex used for sorting, which the two-argument
 * constructor sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class AddressGroup: ListBaseFWObject, IToolTipObject
    {
        public AddressGroup() { /* required by DevComponents grid framework */ }

        public AddressGroup(string nm) { Name = nm; }

        public AddressGroup(int id, string nm) { nIndex = id; Name = nm; }

        public string Name { get; set; }
        [DefaultValue("")]
        public string Comment { get; set; }
        // for backup/undo
        public string OrigName { get; set; }

        [DefaultValue("")]
        public List<string> MemberList { get; set; }

        // 2 lists store original and mapped interface(s) of this group object
        public List<string> OrigIFList { get; set; }
        public List<string> MappedIFList { get; set; }

        /// <summary>
        /// A null MemberList gives an empty string with no "AddressGroup" label, and an empty list
        /// gives "AddressGroup: ". Members ["a","b"] give "AddressGroup: a; b; ", with a trailing
        /// separator.
        /// </summary>
        public override string GetToolTipString()
        {
            string members = "";
            if (MemberList != null)
            {
                foreach(String member in MemberList)
                {
                    members += member + "; ";
                }
                string str = string.Format("{0}: {1}", "AddressGroup", members);
                return str;
            }
            return members;
        }


        public override void LogCleanup()
        {
            ConversionLog log = new ConversionLog(
                4,
                DateTime.Now.ToShortTimeString(),
                "Address",
                "Remove unreferenced address group object " + Name,
                ""
                );
            ConverterManager.Instance.ConversionLogs.AddLog(
                ConverterManager.Instance.GetCurrentDomain(),
                "Removed Unreferenced Objects",
                log);
        }

        public bool HasMember(string name)
        {
            return (MemberList != null && MemberList.Contains(name));
        }

        /// <summary>
        /// Every occurrence is replaced, so a duplicated name is renamed everywhere in the list;
        /// the comparison is exact and case-sensitive.
        /// </summary>
        public void ReplaceMember(string oldMember, string newMember)
        {
            if (MemberList != null)
            {
                for (int i = 0; i < MemberList.Count; i++)
                {
                    if (MemberList[i] == oldMember)
                    {
                        MemberList[i] = newMember;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same joining as the tooltip but without the label; a null MemberList gives "".
        /// </summary>
        public string GetMemberStr()
        {
            string members = "";
            if (MemberList != null)
            {
                foreach (String member in MemberList)
                {
                    members += member + "; ";
                }
            }
            return members;
        }

        /// <summary>
        /// When interfaces are mapped, the getter returns MappedIFList itself rather than a copy,
        /// so adding to the result changes the group; only the "any" fallback is a new list.
        /// </summary>
        public List<string> AssociatedIntf
        {
            get
            {
                List<string> ret = new List<string>();
                if (this.MappedIFList == null || this.MappedIFList.Count == 0)
                {
                    ret.Add("any");
                }
                else
                {
                    ret = this.MappedIFList;

                }
                return ret;
            }
        }

    }
}
