/*
 * Holds service objects of one kind in name-keyed dictionaries and keeps their cross-references
 * current. GetRange looks an object up by name across every dictionary. The reference methods walk
 * every object and, for one policy or group, either add the reference or delete it, depending on
 * whether that policy or group names the object. TrimObjectName shortens names over the limit set
 * in the constructor, rewrites member references in service groups and in every policy package of
 * the current tuning job, and then rekeys the dictionaries. The three subclasses only bind the
 * element type.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;

namespace DalneTec.Model.Tuning
{
    public class BaseServiceCollection<T> :
        BaseDictionaryCollction<T> where T : BaseServiceObject
    {
        public BaseServiceCollection(Dictionary<string, T> c)
            : base(c)
        {
            // Every OS version, including ones not listed, gets the same length limit; the switch
            // only picks which constant applies.
            switch (ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer)
            {
                case GaldaviaOSVersion.OS52:
                case GaldaviaOSVersion.OS54:
                default:
                    FWObjNameLen = Constants.GALDAVIA_OS5_SERVICE_BOOK_NAME_LEN;
                    break;
            }
        }
        /// <summary>
        /// Scans the dictionaries in order and returns the Range of the first object keyed by PK;
        /// if no dictionary holds PK, an empty list comes back, so callers can test Count instead
        /// of null.
        /// </summary>
        public List<ServiceValueRange> GetRange(string PK)
        {
            List<ServiceValueRange> ret = new List<ServiceValueRange>();

            foreach (var kvp in FWCollection)
                if (kvp.Value.Keys.Contains(PK))
                {
                    BaseServiceObject ser = (BaseServiceObject)kvp.Value[PK];
                    return ser.Range;
                }
            return ret;
        }
        public void ClearPolicyReference()
        {
            foreach (var kvp in FWCollection)
                foreach (var kvpIn in kvp.Value)
                {
                    T ser = kvpIn.Value;
                    ser.ClearReferencePolicy();
                }
        }
        /// <summary>
        /// One call settles a single policy against every object: objects the policy names gain the
        /// reference under package, and all others drop any reference for this package, policy
        /// index nIndex and location gLocation, both in the current domain.
        /// </summary>
        public void UpdatePolicyReference(string package, PolicyOrg p)
        {
            foreach (var kvp in FWCollection)
                foreach (var kvpIn in kvp.Value)
                {
 
                    if (p.HasReferenceService(kvpIn.Key))
                    {
                        T ser = kvpIn.Value;      
                        ser.AddReferencePolicy(package, p, ConverterManager.Instance.GetCurrentDomain());
                    }
                    else
                    {
                        T ser = kvpIn.Value;
                        ser.DeleteReferencedPolicy (package,p.nIndex, ConverterManager.Instance.GetCurrentDomain(), p.gLocation);
                       
                    }
                }            
        }
        /// <summary>
        /// Same add-or-delete pattern as UpdatePolicyReference, decided by group membership and
        /// keyed by the group name.
        /// </summary>
        public void UpdateGroupReference(ServiceGroup grp)
        {
            foreach (var kvp in FWCollection)
                foreach (var kvpIn in kvp.Value)
                {
                    if (grp.HasMember(kvpIn.Key))
                    {
                        T ser = kvpIn.Value;
                        ser.AddReferencedGroup(grp.Name, grp, ConverterManager.Instance.GetCurrentDomain());
                    }
                    else
                    {
                        T ser = kvpIn.Value;                        
                        ser.DeleteReferencedGroup (grp.Name, ConverterManager.Instance.GetCurrentDomain());
                    }
                }
        }

        public void TrimObjectName(ServiceGroupCollection GroupCol)
        {
            try
            {
                foreach (var kvpOut in FWCollection)
                {
                    Dictionary<string, T> trimmedDic = new Dictionary<string, T>();
                    List<string> toRemove = new List<string>();
                    // Counts shared by every GetSuffixedTrimmedName call within this one
                    // dictionary; a new set starts for each dictionary.
                    Dictionary<string, int> trimStrCount = new Dictionary<string, int>();
                    foreach (var kvpIn in kvpOut.Value)
                    {
                        T ser = kvpIn.Value;
                        // Name is read by reflection, so each element type needs a public Name
                        // property or this line throws.
                        string name = ser.GetType().GetProperty("Name").GetValue(ser, null).ToString();
                        if (name != null && name.Length > FWObjNameLen) 
                        {
                            // The old name is queued for removal as a key, which relies on each
                            // object's key being equal to its Name.
                            toRemove.Add(name);
                            string trName = GetTrimmedName(name);
                            // A trimmed name counts as taken if this pass already produced it or
                            // the dictionary already has it as a key; in that case the suffixed
                            // form is used.
                            if (trimmedDic.ContainsKey(trName) || kvpOut.Value.ContainsKey(trName))
                            {
                                trName = GetSuffixedTrimmedName(name, trimStrCount);
                            }
                            ser.GetType().GetProperty("Name").SetValue(ser, trName, null);
                            // OrigName is optional; a type without it keeps no record of the
                            // untrimmed name.
                            if (ser.GetType().GetProperty("OrigName") != null)
                            {
                                ser.GetType().GetProperty("OrigName").SetValue(ser, name, null);
                            }
                            trimmedDic.Add(trName, ser);

                            // Member lists in service groups and in each policy package are
                            // rewritten from the old name to the new one here, while both names
                            // are still known.
                            GroupCol.UpdateForMemberPKEdit("ServiceALL", name, trName);
                            ITuningJob job = ConverterManager.Instance.CurrentTuningJob;
                            List<string> pkgList = job.GetPolicyPackageList();
                            foreach (string pk in pkgList)
                            {
                                PolicyCollection policyCol = job.GetPolicyCollection(pk);
                                policyCol.UpdateForMemberPKEdit("ServiceALL", name, trName);
                            }
                        }
                    }

                    // Old keys are removed before new ones are added; a trimmed name that is
                    // already taken gets an "_index" suffix instead.
                    if (toRemove.Count > 0)
                    {
                        // Rekeying waits until the loop ends because changing a Dictionary while
                        // enumerating it throws.
                        foreach (var key in toRemove)
                        {
                            kvpOut.Value.Remove(key);
                        }
                    }
                    if (trimmedDic.Count > 0)
                    {
                        foreach (var kvp in trimmedDic)
                        {
                            kvpOut.Value.Add(kvp.Key, kvp.Value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with their message and rethrown to the caller.
                ConverterManager.Instance.CurrentLogger.Error("Trim service object name failed: " + ex.Message);
                throw ex;
            }
        }
    }

    public class ServiceTCPUDPCollection: BaseServiceCollection<ServiceTCPUDP>
    {
        public ServiceTCPUDPCollection(Dictionary<string, ServiceTCPUDP> c)
            : base(c)
        {
        }
    }

    public class ServiceICMPCollection : BaseServiceCollection<ServiceICMP>
    {
        public ServiceICMPCollection(Dictionary<string, ServiceICMP> c) : base(c)
        {
        }
    }

    public class ServiceOtherCollection : BaseServiceCollection<ServiceOther>
    {
        public ServiceOtherCollection(Dictionary<string, ServiceOther> c)
            : base(c)
        {
        }
    }
}
