/*
 * Keeps firewall policies split into header, middle and footer lists inside one dictionary, built
 * from a single flat list handed to the constructor. A policy's position inside its list is
 * mirrored in its nIndex, which BuildIndex, ReOrder and Delete rewrite and which Edit and
 * GetPolicyFullIndex read, so list order and nIndex must be kept in step. Policies are also
 * identified by strName, which ConfigStartIndex renumbers for the middle list and which
 * GetValueByPK and Delete parse as an integer. Other methods walk every list to push reference
 * changes into the shared object collections, rename references after an object's key changes, or
 * rewrite comments for the current conversion job.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Model.Tuning;
using DalneTec;

namespace DalneTec.Model.Tuning
{
    // PolicyCollection
    public class PolicyCollection
    {

        // constructor
        // @c: a full collection of fw policies from individual input converters
        public PolicyCollection(List<PolicyOrg> c)
        {
            // Each of the three locations gets a list even when no policy falls in it, so later
            // lookups by Header, Middle or Footer find an empty list rather than a missing key; a
            // policy whose gLocation is none of these three is not kept.
            FWCollection = new Dictionary<GlobalLocationType, List<PolicyOrg>>();
            List<PolicyOrg> lHeader = null;
            List<PolicyOrg> lMiddle = null;
            List<PolicyOrg> lFooter = null;

            // The query keeps the input order, so within a location policies stay in the order the
            // converters produced them.
            lHeader = (from plc in c where plc.gLocation == GlobalLocationType.Header select plc).ToList();
            FWCollection.Add(GlobalLocationType.Header, lHeader);

            lMiddle = (from plc in c where plc.gLocation == GlobalLocationType.Middle select plc).ToList();
            FWCollection.Add(GlobalLocationType.Middle, lMiddle);

            lFooter = (from plc in c where plc.gLocation == GlobalLocationType.Footer select plc).ToList();
            FWCollection.Add(GlobalLocationType.Footer, lFooter);
        }

        /// <summary>
        /// Lists are sometimes replaced, not only mutated: ReOrder stores a new list object under
        /// its key, so code holding an earlier list reference no longer sees the current order.
        /// </summary>
        public Dictionary<GlobalLocationType, List<PolicyOrg>> FWCollection { get; protected set; }

        /// <summary>
        /// Turns a per-location nIndex into a position across all locations by adding the sizes of
        /// the lists whose location compares lower. Example: with 3 header and 5 middle policies, a
        /// policy whose location is above both and whose nIndex is 2 gets 2 + 3 + 5 = 10, while a
        /// middle policy with nIndex 2 gets 5. The result is only right if nIndex matches the list
        /// position, for example after BuildIndex.
        /// </summary>
        public int GetPolicyFullIndex(PolicyOrg ply)
        {
            int index = ply.nIndex;

            if (ply.gLocation > GlobalLocationType.Header && FWCollection.ContainsKey(GlobalLocationType.Header))
            {
                index = index + FWCollection[GlobalLocationType.Header].Count;
            }

            if (ply.gLocation > GlobalLocationType.Middle && FWCollection.ContainsKey(GlobalLocationType.Middle))
            {
                index = index + FWCollection[GlobalLocationType.Middle].Count;
            }

            return index;
        }

        /// <summary>
        /// Concatenates every location's list, in the dictionary's enumeration order, into a new
        /// list; the new list holds the same policy objects, so edits made through it change the
        /// stored policies.
        /// </summary>
        public List<PolicyOrg> GetAllInOne()
        {
            List<PolicyOrg> lTemp = new List<PolicyOrg>();

            foreach (KeyValuePair<GlobalLocationType, List<PolicyOrg>> kvp in FWCollection)
            {
                lTemp.AddRange(kvp.Value);
            }

            return lTemp;
        }

        /// <summary>
        /// Resets each policy's nIndex to its zero-based position in its own list; numbering
        /// restarts at 0 for every location.
        /// </summary>
        public void BuildIndex()
        {
            foreach (KeyValuePair<GlobalLocationType, List<PolicyOrg>> kvp in FWCollection)
            {
                if (kvp.Value != null)
                {
                    for (int i = 0; i < kvp.Value.Count; i++)
                    {
                        kvp.Value[i].nIndex = i;
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether any policy in any location already uses key as its strName, using
        /// ordinal string equality, and stops at the first match.
        /// </summary>
        public bool CheckPKConstrain(string key)
        {
            foreach (KeyValuePair<GlobalLocationType, List<PolicyOrg>> kvp in FWCollection)
            {
                if (kvp.Value != null)
                {
                    for (int j = 0; j < kvp.Value.Count; j++)
                    {
                        if (kvp.Value[j].strName == key)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the first policy in the given location whose strName, read as an integer, equals
        /// PK. PK must hold a boxed int or the cast throws; a non-numeric strName makes
        /// Convert.ToInt32 throw FormatException, and a null strName reads as 0. A missing location
        /// or no match gives null.
        /// </summary>
        public PolicyOrg GetValueByPK(object PK, GlobalLocationType gType)
        {
            if (FWCollection.ContainsKey(gType))
            {
                foreach (PolicyOrg ply in FWCollection[gType])
                {
                    if (Convert.ToInt32(ply.strName) == (int)PK)
                    {
                        return ply;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Renames the middle policies in list order, starting regular rules at newStart. A rule
        /// whose strOriginal is exactly "nat rule" gets a three-digit sequence number followed by
        /// the id the next regular rule will take; a regular rule takes that id, advances it and
        /// restarts the sequence. Example with newStart 5 and the order rule, nat, nat, rule: the
        /// names become 5, 0016, 0026, 6.
        /// </summary>
        public BaseResult ConfigStartIndex(int newStart)
        {
            BaseResult br = new BaseResult();

            GlobalLocationType gType = GlobalLocationType.Middle;
            if (FWCollection.ContainsKey(gType))
            {
                int id1 = newStart;

                int id2 = 1;
                for (int i = 0; i < FWCollection[gType].Count; i++)
                {
                    PolicyOrg ply = FWCollection[gType][i];
                    if (ply.strOriginal == "nat rule")
                    {
                        ply.strName = string.Format("{0:000}{1}", id2, id1);
                        id2++;
                    }
                    else
                    {
                        ply.strName = id1.ToString();
                        id1++;
                        id2 = 1;
                    }
                }

                // ResultID 0 signals success; -1 with a message is returned only when there is no
                // middle list.
                br.ResultID = 0;
            }
            else
            {
                br.ResultID = -1;
                br.ErrorMessage = "ConfigStartIndex Error";
            }

            return br;
        }   // end of ConfigStartIndex()

        /// <summary>
        /// Moves the policy at oldIndex to newIndex within one location by building a new list in
        /// four pieces: the untouched head, the shifted run, the moved policy and the untouched
        /// tail. Only the moved policy and the shifted run get a new nIndex, so the others must
        /// already match their positions. Indexes outside the list make the List indexer throw
        /// ArgumentOutOfRangeException before the stored list is replaced.
        /// </summary>
        public BaseResult ReOrder(int oldIndex, int newIndex, GlobalLocationType gType)
        {
            BaseResult br = new BaseResult();
            if (FWCollection.ContainsKey(gType))
            {
                List<PolicyOrg> lTemp = new List<PolicyOrg>();

                // Moving toward the front: for A,B,C,D with oldIndex 3 and newIndex 1 the result
                // is A, D(1), B(2), C(3).
                if (oldIndex > newIndex)
                {
                    for (int i = 0; i < newIndex; i++)
                    {
                        lTemp.Add(FWCollection[gType][i]);
                    }

                    lTemp.Add(FWCollection[gType][oldIndex]);
                    // The moved policy has just been appended at position newIndex, since exactly
                    // newIndex head items precede it.
                    lTemp[newIndex].nIndex = newIndex;

                    for (int i = newIndex; i < oldIndex; i++)
                    {
                        lTemp.Add(FWCollection[gType][i]);
                        // Each policy in the shifted run moves one place toward the end, so its
                        // index becomes i + 1.
                        lTemp[i + 1].nIndex = i + 1;
                    }

                    for (int i = oldIndex + 1; i < FWCollection[gType].Count; i++)
                    {
                        lTemp.Add(FWCollection[gType][i]);
                    }
                }
                else
                {
                    // Moving toward the end, or staying put when both indexes are equal: for
                    // A,B,C,D with oldIndex 0 and newIndex 2 the result is B(0), C(1), A(2), D.
                    for (int i = 0; i < oldIndex; i++)
                    {
                        lTemp.Add(FWCollection[gType][i]);
                    }

                    for (int i = oldIndex + 1; i <= newIndex; i++)
                    {
                        lTemp.Add(FWCollection[gType][i]);
                        // Items after oldIndex slide one place forward to fill the gap, so the
                        // item from position i lands at i - 1.
                        lTemp[i - 1].nIndex = i - 1;
                    }

                    lTemp.Add(FWCollection[gType][oldIndex]);
                    lTemp[newIndex].nIndex = newIndex;

                    for (int i = newIndex + 1; i < FWCollection[gType].Count; i++)
                    {
                        lTemp.Add(FWCollection[gType][i]);
                    }
                }

                // The new list replaces the stored one instead of being copied into it.
                FWCollection[gType] = lTemp;
                br.ResultID = 0;
            }
            else
            {
                br.ResultID = -1;
                br.ErrorMessage = "No " + gType + " Policy";
            }

            return br;
        }   // end of ReOrder()

        /// <summary>
        /// Passes every policy in every location to the one object collection chosen by FWType, so
        /// that collection can refresh its references from the policy. UserALL and any other type
        /// do nothing. A missing key in col throws KeyNotFoundException, and an entry of the wrong
        /// type becomes null through the as cast.
        /// </summary>
        public void UpdateFWObjectPolicyReferenceForFWGrpMemberEdit(string package, Dictionary<string, IFWGroupObjectCollection> col, string FWType)
        {
            switch (FWType)
            {
                case "AddressALL":
                    AddressALL addrs = (col["AddressALL"]) as AddressALL;
                    foreach (KeyValuePair<GlobalLocationType, List<PolicyOrg>> kvp in FWCollection)
                    {
                        if (kvp.Value != null)
                        {
                            foreach (PolicyOrg plc in kvp.Value)
                            {
                                addrs.UpdatePolicyReference(package, plc);
                            }
                        }
                    }
                    break;
                case "InterfaceALL":
                    InterfaceALL itfs = (col["InterfaceALL"]) as InterfaceALL;
                    foreach (KeyValuePair<GlobalLocationType, List<PolicyOrg>> kvp in FWCollection)
                    {
                        if (kvp.Value != null)
                        {
                            foreach (PolicyOrg plc in kvp.Value)
                            {
                                itfs.UpdatePolicyReference(package, plc);
                            }
                        }
                    }
                    break;
                case "ScheduleALL":
                    ScheduleALL scds = (col["ScheduleALL"]) as ScheduleALL;
                    foreach (KeyValuePair<GlobalLocationType, List<PolicyOrg>> kvp in FWCollection)
                    {
                        if (kvp.Value != null)
                        {
                            foreach (PolicyOrg plc in kvp.Value)
                            {
                                scds.UpdatePolicyReference(package, plc);
                            }
                        }
                    }
                    break;
                case "ServiceALL":
                    ServiceALL sevs = (col["ServiceALL"]) as ServiceALL;                  
                    foreach (KeyValuePair<GlobalLocationType, List<PolicyOrg>> kvp in FWCollection)
                    {
                        if (kvp.Value != null)
                        {
                            foreach (PolicyOrg plc in kvp.Value)
                            {
                                sevs.UpdatePolicyReference(package, plc);
                            }
                        }
                    }
                    break;
                case "UserALL":
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same walk as the member-edit variant, but each policy goes to all five collections in
        /// turn: interfaces, addresses, services, schedules, then VPNs. All five are looked up
        /// first, so one missing key throws before any collection is updated.
        /// </summary>
        public void UpdateFWObjectPolicyReference(string package, Dictionary<string, IFWGroupObjectCollection> col)
        {
            try
            {
                InterfaceALL itfs = (col["InterfaceALL"]) as InterfaceALL;
                AddressALL addrs = (col["AddressALL"]) as AddressALL;
                ServiceALL sevs = (col["ServiceALL"]) as ServiceALL;                
                ScheduleALL scds = (col["ScheduleALL"]) as ScheduleALL;
                VPNALL vpns = (col["VPNALL"]) as VPNALL;
                foreach (KeyValuePair<GlobalLocationType, List<PolicyOrg>> kvp in FWCollection)
                {
                    if (kvp.Value != null)
                    {
                        foreach (PolicyOrg plc in kvp.Value)
                        {
                            itfs.UpdatePolicyReference(package, plc);
                            addrs.UpdatePolicyReference(package, plc);
                            sevs.UpdatePolicyReference(package, plc);
                            scds.UpdatePolicyReference(package, plc);
                            vpns.UpdatePolicyReference(package, plc);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Refreshes references for one policy only, in the same collection order as the full walk;
        /// p does not have to be stored in this collection.
        /// </summary>
        public void UpdateFWObjectSpecificPolicyReference(string package, Dictionary<string, IFWGroupObjectCollection> col, PolicyOrg p)
        {
            InterfaceALL itfs = (col["InterfaceALL"]) as InterfaceALL;
            AddressALL addrs = (col["AddressALL"]) as AddressALL;
            ServiceALL sevs = (col["ServiceALL"]) as ServiceALL;
            ScheduleALL scds = (col["ScheduleALL"]) as ScheduleALL;
            VPNALL vpns = (col["VPNALL"]) as VPNALL;
            itfs.UpdatePolicyReference(package, p);
            addrs.UpdatePolicyReference(package, p);
            sevs.UpdatePolicyReference(package, p);
            scds.UpdatePolicyReference(package, p);
            vpns.UpdatePolicyReference(package, p);
        }

        /// <summary>
        /// Appends the policy at the end of its location's list, creating the list if the key is
        /// missing; nIndex is left as the caller set it.
        /// </summary>
        public void Add(PolicyOrg policy, GlobalLocationType gType)
        {
            if (!FWCollection.ContainsKey(gType))
            {
                FWCollection.Add(gType, new List<PolicyOrg>() { policy });
            }
            else
            {
                FWCollection[gType].Add(policy);
            }
        }

        /// <summary>
        /// Replaces the first policy in gType whose nIndex equals PK read as an integer with
        /// newValue; of the arguments only PK, newValue and gType are read. PK.ToString must parse
        /// as an int, or int.Parse throws. If newValue is not a PolicyOrg the slot becomes null,
        /// and when nothing matches the list is left as is.
        /// </summary>
        public BaseFWObject Edit(string objName, object PK, string property, object oldValue, object newValue,
                                    bool isPKEdit, GlobalLocationType gType)
        {
            if (FWCollection.ContainsKey(gType))
            {
                int key = int.Parse(PK.ToString());
                int i = 0;
                for (; i < FWCollection[gType].Count; i++)
                {
                    if (FWCollection[gType][i].nIndex == key)
                    {
                        break;
                    }
                }

                if (i < FWCollection[gType].Count)
                {
                    FWCollection[gType][i] = newValue as PolicyOrg;
                }
            }

            return null;
        }   // end of Edit()

        /// <summary>
        /// Removes the first policy in gType whose strName, read as an integer, equals PK, which
        /// must hold a boxed int; objName is not read.
        /// </summary>
        public void Delete(string objName, object PK, GlobalLocationType gType)
        {
            if (FWCollection.ContainsKey(gType))
            {
                int j = 0;
                for (; j < FWCollection[gType].Count; j++)
                {
                    if (Convert.ToInt32(FWCollection[gType][j].strName) == (int)PK)
                    {
                        break;
                    }
                }

                if (j < FWCollection[gType].Count)
                {
                    FWCollection[gType].RemoveAt(j);
                    // Policies after the removed one move up one slot, so their nIndex is
                    // renumbered from the gap onward: removing position 2 of 5 makes the former
                    // positions 3 and 4 take nIndex 2 and 3.
                    for (int j_temp = j; j_temp < FWCollection[gType].Count; j_temp++)
                    {
                        FWCollection[gType][j_temp].nIndex = j_temp;
                    }
                }
            }
        }

        /// <summary>
        /// After an object of kind FWType is renamed from oldPK to newPK, rewrites every policy in
        /// every location that refers to it. Schedules are a single string on the policy and are
        /// compared directly; the other kinds go through the policy's own Has and Replace methods.
        /// Unknown kinds change nothing.
        /// </summary>
        public void UpdateForMemberPKEdit(string FWType, string oldPK, string newPK)
        {
            switch (FWType)
            {
                case "AddressALL":
                    foreach (KeyValuePair<GlobalLocationType, List<PolicyOrg>> kvp in FWCollection)
                    {
                        if (kvp.Value != null)
                        {
                            foreach (PolicyOrg p in kvp.Value)
                            {
                                if (p.HasReferenceAddress(oldPK))
                                {
                                    p.ReplaceReferenceAddress(oldPK, newPK);
                                }
                            }
                        }
                    }
                    break;
                case "InterfaceALL":
                    foreach (KeyValuePair<GlobalLocationType, List<PolicyOrg>> kvp in FWCollection)
                    {
                        if (kvp.Value != null)
                        {
                            foreach (PolicyOrg p in kvp.Value)
                            {
                                if (p.HasReferencedInterface(oldPK))
                                {
                                    p.ReplaceReferencedInterface(oldPK, newPK);
                                }
                            }
                        }
                    }
                    break;
                case "ScheduleALL":
                    foreach (KeyValuePair<GlobalLocationType, List<PolicyOrg>> kvp in FWCollection)
                    {
                        if (kvp.Value != null)
                        {
                            foreach (PolicyOrg p in kvp.Value)
                            {
                                // An exact, case-sensitive match on the one schedule name a policy
                                // holds.
                                if (p.strSchedule == oldPK)
                                {
                                    p.strSchedule = newPK;
                                }
                            }
                        }
                    }
                    break;
                case "ServiceALL":
                    foreach (KeyValuePair<GlobalLocationType, List<PolicyOrg>> kvp in FWCollection)
                    {
                        if (kvp.Value != null)
                        {
                            foreach (PolicyOrg p in kvp.Value)
                            {
                                if (p.HasReferenceService(oldPK))
                                {
                                    p.ReplaceReferenceService(oldPK, newPK);
                                }
                            }
                        }
                    }
                    break;
                case "UserALL":
                    foreach (KeyValuePair<GlobalLocationType, List<PolicyOrg>> kvp in FWCollection)
                    {
                        if (kvp.Value != null)
                        {
                            foreach (PolicyOrg p in kvp.Value)
                            {
                                if (p.HasReferenceUser(oldPK))
                                {
                                    p.ReplaceReferenceUser(oldPK, newPK);
                                }
                            }
                        }
                    }
                    break;
                case "VPNALL":
                    foreach (KeyValuePair<GlobalLocationType, List<PolicyOrg>> kvp in FWCollection)
                    {
                        if (kvp.Value != null)
                        {
                            foreach (PolicyOrg p in kvp.Value)
                            {
                                if (p.HasReferenceVPNTunnel(oldPK))
                                {
                                    p.ReplaceReferenceVPNTunnel(oldPK, newPK);
                                }
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns false whatever the arguments.
        /// </summary>
        public bool IsRefrencedByGroup(object PK, string objName)
        {
            return false;
        }

        /// <summary>
        /// Likewise returns false for any input.
        /// </summary>
        public bool IsRefrencedByPolicy(object PK, string objName)
        {
            return false;
        }

        public List<string> GetToolTipString(List<string> names)
        {
            List<string> comments = new List<string>();
            if (names != null)
            {
                foreach (string n in names)
                {
                    if (!string.IsNullOrEmpty(n))
                    {
                        string n_trimed = n.Trim();
                        foreach (KeyValuePair<GlobalLocationType, List<PolicyOrg>> kvp in FWCollection)
                        {
                            if (kvp.Value != null)
                            {
                                foreach (PolicyOrg p in kvp.Value)
                                {
                                    if (p.strName == n_trimed && !string.IsNullOrEmpty(p.strAutoGenComment))
                                    {
                                        comments.Add(p.strAutoGenComment);
                                    }
                                }
                            }
                        }
                    }
                }
            }            

            return comments;
        }

        /// <summary>
        /// Builds, without adding it, a new disabled deny policy for the end of gType's list; the
        /// caller must Add it. The current count becomes both its index and the offset in its
        /// numeric name, so a footer list of 4 gives index 4 and the name GlobalFooterStartID + 4.
        /// Locations other than Header and Footer use 1000000 as the base. gType must already have
        /// a list, or the dictionary indexer throws KeyNotFoundException.
        /// </summary>
        public PolicyOrg GetDefaultNext(GlobalLocationType gType)
        {
            int index = FWCollection[gType].Count;
            PolicyOrg p = new PolicyOrg(index, gType);
            if (gType == GlobalLocationType.Header)
            {
                p.strName = (Constants.GlobalHeaderStartID + index).ToString();
            }
            else if (gType == GlobalLocationType.Footer)
            {
                p.strName = (Constants.GlobalFooterStartID + index).ToString();
            }
            else
            {
                p.strName = (1000000 + index).ToString();
            }
            
            // New interface lists are created so the policy matches Any on both sides; action,
            // status, logging and schedule are then set to fixed default strings.
            p.listSrcIntf = new List<string>();
            p.listDstIntf = new List<string>();
            p.listSrcIntf.Add("Any");
            p.listDstIntf.Add("Any");
            p.strAction = "deny";
            p.strStatus = "disable";
            p.strLogTraffic = "disable";
            p.strSchedule = "always";

            return p;
        }

        /// <summary>
        /// Gathers the distinct install targets of middle policies only, in first-seen order;
        /// header and footer policies are not consulted, and a policy with a null listInstall is
        /// skipped.
        /// </summary>
        public List<string> GetFirewallTargets()
        {
            List<string> lTarget = new List<string>();
            if (FWCollection.ContainsKey(GlobalLocationType.Middle))
            {
                foreach (PolicyOrg p in FWCollection[GlobalLocationType.Middle])
                {
                    if (p.listInstall != null)
                    {
                        foreach (string s in p.listInstall)
                        {
                            if (!lTarget.Contains(s))
                            {
                                lTarget.Add(s);
                            }
                        }
                    }
                }
            }

            return lTarget;
        }

        // handle comment for policy/rule
        private string GetCommentOriginal(PolicyOrg Policy)
        {
            return Policy.strComment;
        }

        private string GetCommentAutoGenerate(PolicyOrg Policy)
        {
            return Policy.strAutoGenComment;
        }

        /// <summary>
        /// Joins the original and generated comments with " - " only when the original is non-empty
        /// and differs from the generated one; otherwise the generated comment alone is used.
        /// Example: "Allow web" and "Rule 3" give "Allow web - Rule 3".
        /// </summary>
        private string GetCommentCombined(PolicyOrg Policy)
        {
            if (!string.IsNullOrEmpty(Policy.strComment) && Policy.strComment != Policy.strAutoGenComment)
            {
                return Policy.strComment + " - " + Policy.strAutoGenComment;
            }

            return Policy.strAutoGenComment;
        }

        /// <summary>
        /// Shared signature of the three comment helpers, so HandleCommentForUserChoice can pick
        /// one and apply it to every policy.
        /// </summary>
        public delegate String GetComment(PolicyOrg Policy);

        /// <summary>
        /// Overwrites strComment on every policy with the comment chosen for the current conversion
        /// job. The generated comment is the default; for a Checkpoint job, the original-comment
        /// flag wins over the combined flag when both are set. Because the result is written back
        /// to strComment, running again with the combined choice feeds in the already joined text,
        /// so "A - B" becomes "A - B - B".
        /// </summary>
        public void HandleCommentForUserChoice()
        {
            GetComment userCommentMethod = GetCommentAutoGenerate;
            if (ConverterManager.Instance.CurrentConvertJob is CheckpointConvertJob)
            {
                CheckpointConvertJob checkpointConvertJob = ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob;
                if (checkpointConvertJob.CheckpointOrigFwRuleComment)
                {
                    userCommentMethod = GetCommentOriginal;
                }
                else if (checkpointConvertJob.CheckpointPolicyPkgNameAndRuleNumAndOrigFwRule)
                {
                    userCommentMethod = GetCommentCombined;
                }
            }


            // A null or empty dictionary leaves all comments untouched.
            if (FWCollection != null && FWCollection.Count > 0)
            {
                foreach (KeyValuePair<GlobalLocationType, List<PolicyOrg>> kvp in FWCollection)
                {
                    if (kvp.Value != null)
                    {
                        foreach (PolicyOrg p in kvp.Value)
                        {
                            p.strComment = userCommentMethod(p);
                        }
                    }
                }
            }
        }
    }   // end of PolicyCollection
}   // end of namespace
