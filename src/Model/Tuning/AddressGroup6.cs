/*
 * Models a named group of IPv6 address objects as a list of member names. It uses the same member
 * lookup, rename and string-joining logic as the IPv4 group, but has no interface lists.
 * AssociatedIntf always reports "any". The nIndex inherited from ListBaseFWObject, set by the
 * two-argument constructor, gives the sort position.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public class AddressGroup6 : ListBaseFWObject, IToolTipObject
    {
        public AddressGroup6() { /* required by DevComponents grid framework */ }

        public AddressGroup6(string nm) { Name = nm; }

        public AddressGroup6(int id, string nm) { nIndex = id; Name = nm; }

        public string Name { get; set; }
        [DefaultValue("")]
        public string Comment { get; set; }
        // for backup/undo
        public string OrigName { get; set; }

        [DefaultValue("")]
        public List<string> MemberList { get; set; }

        /// <summary>
        /// A null MemberList yields "" with no label, while members ["x"] yield "AddressGroup6: x;
        /// ".
        /// </summary>
        public override string GetToolTipString()
        {
            string members = "";
            if (MemberList != null)
            {
                foreach (String member in MemberList)
                {
                    members += member + "; ";
                }
                string str = string.Format("{0}: {1}", "AddressGroup6", members);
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

        /// <summary>
        /// A null MemberList counts as having no members instead of throwing.
        /// </summary>
        public bool HasMember(string name)
        {
            return (MemberList != null && MemberList.Contains(name));
        }

        /// <summary>
        /// Replaces every exact match in place and keeps the list order; an absent oldMember
        /// changes nothing.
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
        /// Returns a new list on each call, so callers cannot alter the group through it.
        /// </summary>
        public List<string> AssociatedIntf
        {
            get
            {
                return new List<string>() { "any" };
            }
        }

    }
}
