/*
 * Shortens VPN object names that exceed the collection's length limit while keeping the names used
 * elsewhere in step, and links phase-1 objects to the phase-2 objects that refer to them. Renaming
 * works per scope in two passes. The first computes each trimmed name and checks for clashes, and
 * only when the scope has none does the second pass set the new Name, update references, then
 * rekey the scope's dictionary. Objects flagged RouteBase are left alone in both passes. Name and
 * RouteBase are read by reflection, so every T must expose them as properties.
 */
using System;
using System.Collections.Generic;

namespace DalneTec.Model.Tuning
{
    public class BaseVPNCollection<T> : BaseDictionaryCollction<T> where T : BaseVPNObject
    {
        public BaseVPNCollection(Dictionary<string, T> c)
            : base(c)
        {
            
        }

        /// <summary>
        /// The phase-1 variant: besides policy references it also renames the member in Phase2Col,
        /// so phase-2 objects keep pointing at the trimmed phase-1 name.
        /// </summary>
        public void TrimObjectName(VPNPhase2Collection Phase2Col)
        {
            try
            {
                foreach (var item in this.FWCollection)
                {
                    // newObjDic maps each trimmed name to its object and removeObjList holds the
                    // old keys; both are rebuilt for every scope.
                    Dictionary<string, T> newObjDic = new Dictionary<string, T>();
                    List<string> removeObjList = new List<string>();

                    // A single clash in a scope cancels every rename in that scope, while other
                    // scopes are still processed.
                    bool bNameConflict = false;
                    foreach (var subItem in item.Value)
                    {
                        T CurObjVpn = subItem.Value;
                        // The cast to bool throws if RouteBase is missing or not a bool, and the
                        // exception ends up in the catch below.
                        bool bRouteBase = (bool)CurObjVpn.GetType().GetProperty("RouteBase").GetValue(CurObjVpn, null);
                        if (bRouteBase)
                            continue;
                        string strObjName = CurObjVpn.GetType().GetProperty("Name").GetValue(CurObjVpn, null).ToString();
                        // Only names longer than the limit are collected; a trimmed name that
                        // matches an existing key in the scope counts as a conflict.
                        if (strObjName != null && strObjName.Length > FWObjNameLen)
                        {
                            string strTrimmedObjName = GetTrimmedName(strObjName);
                            // A clash is either two long names that trim to the same string, or a
                            // trimmed name that is already a key in this scope. For example, if
                            // names A and B both trim to T, A is queued and B sets the conflict
                            // flag.
                            if (!newObjDic.ContainsKey(strTrimmedObjName) && !item.Value.ContainsKey(strTrimmedObjName))
                            {
                                removeObjList.Add(strObjName);
                                newObjDic.Add(strTrimmedObjName, CurObjVpn);
                            }
                            else
                            {
                                bNameConflict = true;
                            }
                        }
                    }

                    // The second pass repeats the same filters, so it renames exactly the objects
                    // queued in the first pass.
                    if (!bNameConflict)
                    {
                        foreach (var subItem in item.Value)
                        {
                            T CurObjVpn = subItem.Value;
                            bool bRouteBase = (bool)CurObjVpn.GetType().GetProperty("RouteBase").GetValue(CurObjVpn, null);
                            if (bRouteBase)
                                continue;
                            string strObjName = CurObjVpn.GetType().GetProperty("Name").GetValue(CurObjVpn, null).ToString();
                            if (strObjName != null && strObjName.Length > FWObjNameLen)
                            {
                                string strTrimmedObjName = GetTrimmedName(strObjName);
                                // The object is renamed in place before its dictionary key
                                // changes; the same instance is later added under the trimmed key.
                                CurObjVpn.GetType().GetProperty("Name").SetValue(CurObjVpn, strTrimmedObjName, null);
                                /* update policy reference, for example:  firewall-policy->set vpntunnel */
                                Phase2Col.UpdateForMemberPKEdit("VPNALL", strObjName, strTrimmedObjName); 
                                // Loops over every policy package and updates its policy
                                // references.
                                ITuningJob job = ConverterManager.Instance.CurrentTuningJob;
                                List<string> packList = job.GetPolicyPackageList();
                                foreach (string packItem in packList)
                                {
                                    PolicyCollection policyCol = job.GetPolicyCollection(packItem);
                                    policyCol.UpdateForMemberPKEdit("VPNALL", strObjName, strTrimmedObjName);
                                }
                            }
                        }
                        // Rekeying happens only after enumeration ends, because adding to a
                        // Dictionary while enumerating it throws. Removal uses the old Name as the
                        // key, which relies on each entry being keyed by its object's Name.
                        if (removeObjList.Count > 0)
                        {
                            foreach (string itemName in removeObjList)
                            {
                                item.Value.Remove(itemName);
                            }
                        }
                        if (newObjDic.Count > 0)
                        {
                            foreach (KeyValuePair<string, T> newItem in newObjDic)
                            {
                                item.Value.Add(newItem.Key, newItem.Value);
                            }
                        }
                    }
                }//endforeach
            }
            catch (Exception e)
            {
                // The failure is logged and rethrown; renames and reference updates already made
                // before the error stay in place.
                ConverterManager.Instance.CurrentLogger.Error("Trim vpn phase1 object name failed: " + e.Message);
                throw e;
            }

        }

        /// <summary>
        /// Does the same trimming as the overload above but without a phase-2 collection, so only
        /// policy references are updated.
        /// </summary>
        public void TrimObjectName()
        {
            try
            {
                foreach (var item in this.FWCollection)
                {
                    Dictionary<string, T> newObjDic = new Dictionary<string, T>();
                    List<string> removeObjList = new List<string>();

                    bool bNameConflict = false;
                    foreach (var subItem in item.Value)
                    {
                        T CurObjVpn = subItem.Value;
                        bool bRouteBase = (bool)CurObjVpn.GetType().GetProperty("RouteBase").GetValue(CurObjVpn, null);
                        if (bRouteBase)
                            continue;
                        string strObjName = CurObjVpn.GetType().GetProperty("Name").GetValue(CurObjVpn, null).ToString();
                        if (strObjName != null && strObjName.Length > FWObjNameLen)
                        {
                            string strTrimmedObjName = GetTrimmedName(strObjName);
                            if (!newObjDic.ContainsKey(strTrimmedObjName) && !item.Value.ContainsKey(strTrimmedObjName))
                            {
                                removeObjList.Add(strObjName);
                                newObjDic.Add(strTrimmedObjName, CurObjVpn);
                            }
                            else
                            {
                                bNameConflict = true;
                            }
                        }
                    }
                    if (!bNameConflict)
                    {
                        foreach (var subItem in item.Value)
                        {
                            T CurObjVpn = subItem.Value;
                            bool bRouteBase = (bool)CurObjVpn.GetType().GetProperty("RouteBase").GetValue(CurObjVpn, null);
                            if (bRouteBase)
                                continue;
                            string strObjName = CurObjVpn.GetType().GetProperty("Name").GetValue(CurObjVpn, null).ToString();
                            if (strObjName != null && strObjName.Length > FWObjNameLen)
                            {
                                string strTrimmedObjName = GetTrimmedName(strObjName);
                                CurObjVpn.GetType().GetProperty("Name").SetValue(CurObjVpn, strTrimmedObjName, null);

                                ITuningJob job = ConverterManager.Instance.CurrentTuningJob;
                                List<string> packList = job.GetPolicyPackageList();
                                foreach (string packItem in packList)
                                {
                                    PolicyCollection policyCol = job.GetPolicyCollection(packItem);
                                    policyCol.UpdateForMemberPKEdit("VPNALL", strObjName, strTrimmedObjName);
                                }
                            }
                        }
                        if (removeObjList.Count > 0)
                        {
                            foreach (string itemName in removeObjList)
                            {
                                item.Value.Remove(itemName);
                            }
                        }
                        if (newObjDic.Count > 0)
                        {
                            foreach (KeyValuePair<string, T> newItem in newObjDic)
                            {
                                item.Value.Add(newItem.Key, newItem.Value);
                            }
                        }
                    }
                }//endforeach
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Trim vpn phase2 object name failed: " + e.Message);
                throw e;
            }

        }
    }

    public class VPNPhase1Collection : BaseVPNCollection<VPNPh1>
    {
        public VPNPhase1Collection(Dictionary<string, VPNPh1> c)
            : base(c)
        {
            // Takes the name limit from the phase-1 length constant, which both TrimObjectName
            // overloads compare against.
            this.FWObjNameLen = Constants.GALDAVIA_VPN_P1_NAME_LEN;
        }
        /// <summary>
        /// Makes Phase2 a group reference of the phase-1 object whose key equals Phase2.Phase1 and
        /// removes it from every other phase-1 object, so repointing a phase-2 object moves the
        /// reference. For example, if Phase2.Phase1 changes from P1a to P1b, a call adds the
        /// reference on P1b and drops it from P1a. With no matching key, the reference is removed
        /// everywhere.
        /// </summary>
        public void UpdatePhase2Reference(VPNPh2 Phase2)
        {
            foreach (KeyValuePair<ScopeType, Dictionary<string, VPNPh1>> kvp in FWCollection)
            {
                foreach (KeyValuePair<string, VPNPh1> kvp2 in kvp.Value)
                {
                    if (Phase2.Phase1 == kvp2.Key)
                        kvp2.Value.AddReferencedGroup(Phase2.Name, Phase2, ConverterManager.Instance.GetCurrentDomain());
                    else
                        kvp2.Value.DeleteReferencedGroup(Phase2.Name, ConverterManager.Instance.GetCurrentDomain());
                }

            }
        }
    }
}
