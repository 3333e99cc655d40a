/*
 * Keeps schedule objects in an outer collection whose values are name-keyed dictionaries, and
 * keeps the links between schedules, policies and schedule groups in step. The policy and group
 * update methods visit every stored schedule and either add or delete one reference on it,
 * depending on whether that policy or group names the schedule's key. The trim methods shorten
 * names longer than FWObjNameLen and rewrite the Name property through reflection. They pass each
 * rename to every policy package of the current tuning job, and in one overload to the group
 * collection, then rebuild the inner dictionaries. The two subclasses set the name limit at
 * construction and normalise edited property names before the base Edit runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Schedule Collection Base
    /// </summary>
    public class BaseSceduleCollection<T> : BaseDictionaryCollction<T> where T : BaseFWObject
    {
        /// <summary>
        /// Passes the dictionary straight to the base constructor; this class adds no fields of its
        /// own.
        /// </summary>
        public BaseSceduleCollection(Dictionary<String, T> dict)
            : base(dict)
        {
        }
        #region Interface_Method_Impletantation
        /// <summary>
        /// Asks every stored schedule, in every inner dictionary, to drop its policy references; no
        /// entry is removed from the collection itself.
        /// </summary>
        public void ClearPolicyReference()
        {
            foreach (var kvp in base.FWCollection)
            {
                foreach (var objKvp in kvp.Value)
                {
                    T FwTag = objKvp.Value;
                    FwTag.ClearReferencePolicy();
                }
            }
        }
        /// <summary>
        /// Reconciles one policy against every schedule. The schedule whose key equals the policy's
        /// strSchedule gets the policy added as a reference. Every other schedule has it deleted by
        /// package, index and location. So within one inner dictionary at most one schedule ends up
        /// referencing the policy. Both branches pass the current domain from ConverterManager.
        /// </summary>
        public void UpdatePolicyReference(String package, PolicyOrg p)
        {
            foreach (var kvp in base.FWCollection)
            {
                foreach (var objKvp in kvp.Value)
                {
                    // HasReferenceSchedule uses plain string equality, so a key that differs only
                    // in letter case counts as not referenced.
                    if (p.HasReferenceSchedule(objKvp.Key))
                    {
                        T FwTag = objKvp.Value;
                        FwTag.AddReferencePolicy(package, p, ConverterManager.Instance.GetCurrentDomain());
                    }
                    else
                    {
                        T FwTag = objKvp.Value;
                        FwTag.DeleteReferencedPolicy(package, p.nIndex, ConverterManager.Instance.GetCurrentDomain(), p.gLocation);
                    }
                }
            }
        }
        /// <summary>
        /// Same add-or-delete sweep as UpdatePolicyReference, but HasMember decides membership and
        /// the reference is stored and removed under the group's Name.
        /// </summary>
        public void UpdateGroupReference(ScheduleGroup grp)
        {
            foreach (var kvp in base.FWCollection)
            {
                foreach (var objKvp in kvp.Value)
                {
                    if (grp.HasMember(objKvp.Key))
                    {
                        T FwTag = objKvp.Value;
                        FwTag.AddReferencedGroup(grp.Name, grp, ConverterManager.Instance.GetCurrentDomain());
                    }
                    else
                    {
                        T FwTag = objKvp.Value;
                        FwTag.DeleteReferencedGroup(grp.Name, ConverterManager.Instance.GetCurrentDomain());
                    }
                }
            }
        }
        /// <summary>
        /// Renamed keys are collected and re-added after the loop, because changing a dictionary
        /// while enumerating it throws. Renaming also updates the group members and every policy
        /// package so references follow the new name. A trimmed name that is already taken gets an
        /// "_index" suffix. Only the Name property is read, not the dictionary key, so a key
        /// different from Name can leave the Remove call matching nothing.
        /// </summary>
        public void TrimObjectName(ScheduleGroupCollection GroupCol)
        {
            // Each inner dictionary is handled on its own, with its own rename buffers, so
            // collisions and suffix counts are judged only within that dictionary.
            try
            {
                foreach (var kvp in base.FWCollection)
                {
                    Dictionary<string, T> NewDict = new Dictionary<string, T>();
                    List<string> deleteList = new List<string>();
                    Dictionary<string, int> trimStrCount = new Dictionary<string, int>();
                    foreach (var objKvp in kvp.Value)
                    {
                        T FwTag = objKvp.Value;
                        // Name is read by reflection, so T needs a public Name property; if there
                        // is none, GetProperty returns null, the call throws, and the catch below
                        // logs the error and rethrows it.
                        string name = FwTag.GetType().GetProperty("Name").GetValue(FwTag, null).ToString();

                        // Only names strictly longer than the limit are changed; a name exactly
                        // FWObjNameLen long stays as it is.
                        if (name != null && name.Length > this.FWObjNameLen)
                        {
                            deleteList.Add(name);

                            string trimedName = GetTrimmedName(name);
                            // The check covers names already produced in this pass and every key
                            // still in the dictionary, including keys queued for deletion, so a
                            // trimmed name equal to any original key also takes the suffixed form.
                            if (NewDict.ContainsKey(trimedName) || kvp.Value.ContainsKey(trimedName))
                            {
                                trimedName = GetSuffixedTrimmedName(name, trimStrCount);
                            }
                            FwTag.GetType().GetProperty("Name").SetValue(FwTag, trimedName, null);
                            // Add, not the indexer, so a trimmed name that still collides inside
                            // NewDict throws instead of silently replacing an earlier object.
                            NewDict.Add(trimedName, FwTag);

                            // The old key passed here is the original long name captured before
                            // SetValue, because the group and policy entries still hold that name.
                            GroupCol.UpdateForMemberPKEdit("ScheduleALL", name, trimedName);
                            // Every policy package of the current tuning job receives the rename,
                            // not only the package being worked on.
                            ITuningJob currentJob = ConverterManager.Instance.CurrentTuningJob;
                            var packageNameList = currentJob.GetPolicyPackageList();
                            foreach (var package in packageNameList)
                            {
                                var polCol = currentJob.GetPolicyCollection(package);
                                polCol.UpdateForMemberPKEdit("ScheduleALL", name, trimedName);
                            }
                        }
                    }
                    // Old names go out first, then the same object instances come back under their
                    // trimmed keys, so only the key and the Name change.
                    if (deleteList.Count > 0)
                    {
                        foreach (var val in deleteList)
                        {
                            kvp.Value.Remove(val);
                        }
                    }
                    if (NewDict.Count > 0)
                    {
                        foreach (var nKey in NewDict)
                        {
                            kvp.Value.Add(nKey.Key, nKey.Value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Trim schedule object name failed: " + ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// Same trimming pass as the overload above, but no group collection is updated; only the
        /// policy packages of the current tuning job receive each rename.
        /// </summary>
        public void TrimObjectName()
        {
            try
            {
                foreach (var kvp in base.FWCollection)
                {
                    Dictionary<string, T> NewDict = new Dictionary<string, T>();
                    List<string> deleteList = new List<string>();
                    Dictionary<string, int> trimStrCount = new Dictionary<string, int>();
                    foreach (var objKvp in kvp.Value)
                    {
                        T FwTag = objKvp.Value;
                        string name = FwTag.GetType().GetProperty("Name").GetValue(FwTag, null).ToString();

                        if (name != null && name.Length > this.FWObjNameLen)
                        {
                            deleteList.Add(name);

                            string trimedName = GetTrimmedName(name);
                            if (NewDict.ContainsKey(trimedName) || kvp.Value.ContainsKey(trimedName))
                            {
                                trimedName = GetSuffixedTrimmedName(name, trimStrCount);
                            }
                            FwTag.GetType().GetProperty("Name").SetValue(FwTag, trimedName, null);
                            NewDict.Add(trimedName, FwTag);

                            ITuningJob currentJob = ConverterManager.Instance.CurrentTuningJob;
                            var packageNameList = currentJob.GetPolicyPackageList();
                            foreach (var package in packageNameList)
                            {
                                var polCol = currentJob.GetPolicyCollection(package);
                                polCol.UpdateForMemberPKEdit("ScheduleALL", name, trimedName);
                            }
                        }
                    }
                    if (deleteList.Count > 0)
                    {
                        foreach (var val in deleteList)
                        {
                            kvp.Value.Remove(val);
                        }
                    }
                    if (NewDict.Count > 0)
                    {
                        foreach (var nKey in NewDict)
                        {
                            kvp.Value.Add(nKey.Key, nKey.Value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Trim schedule group name failed: " + ex.Message);
                throw ex;
            }
        }
        #endregion
    }

    /// Schedule Once
    public class ScheduleOnceCollection : BaseSceduleCollection<ScheduleOnce>
    {
        /// <summary>
        /// The name limit depends on the current convert job's OS version, so ConverterManager must
        /// already have a current convert job when this collection is built.
        /// </summary>
        public ScheduleOnceCollection(Dictionary<String, ScheduleOnce> dict)
            : base(dict)
        {
            GaldaviaOSVersion itemOs = ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer;
            if (itemOs == GaldaviaOSVersion.OS52)
                base.FWObjNameLen = Constants.GALDAVIA_OS5_SCHEDULE_ONETIME_NAME_LEN;
            else
                base.FWObjNameLen = Constants.GALDAVIA_OS5_SCHEDULE_ONETIME_NAME_LEN;

        }

        /// <summary>
        /// Any property path that contains dtStart or dtEnd is reduced to exactly that name before
        /// the base Edit runs. dtStart is tested first, so a name that contains both becomes
        /// dtStart. For example "xdtEndY" becomes "dtEnd".
        /// </summary>
        public override BaseFWObject Edit(string objName, object PK, string property, object oldValue, object newValue, bool isPKEdit)
        {
            if (property.Contains("dtStart"))
                property = "dtStart";
            else if (property.Contains("dtEnd"))
                property = "dtEnd";

            return base.Edit(objName, PK, property, oldValue, newValue, isPKEdit);
        }
    }

    /// Schedule Recurring
    public class ScheduleRecurCollection : BaseSceduleCollection<ScheduleRecur>
    {
        /// <summary>
        /// Chooses the name limit from the current convert job's OS version in the same way as the
        /// one-time collection, using the recurring-schedule constant.
        /// </summary>
        public ScheduleRecurCollection(Dictionary<String, ScheduleRecur> dict)
            : base(dict)
        {
            GaldaviaOSVersion itemOs = ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer;
            if (itemOs == GaldaviaOSVersion.OS52)
                base.FWObjNameLen = Constants.GALDAVIA_OS5_SCHEDULE_RECUR_NAME_LEN;
            else
                base.FWObjNameLen = Constants.GALDAVIA_OS5_SCHEDULE_RECUR_NAME_LEN;

        }

        /// <summary>
        /// Same dtStart/dtEnd normalisation as ScheduleOnceCollection.Edit, applied before the base
        /// Edit.
        /// </summary>
        public override BaseFWObject Edit(string objName, object PK, string property, object oldValue, object newValue, bool isPKEdit)
        {
            if (property.Contains("dtStart"))
                property = "dtStart";
            else if (property.Contains("dtEnd"))
                property = "dtEnd";

            return base.Edit(objName, PK, property, oldValue, newValue, isPKEdit);
        }
    }
}
