/*
 * Keeps multicast firewall policies grouped by package and, within each package, by
 * GlobalLocationType, and applies bulk edits across them. MulticastPolicyPackageCollection wraps
 * each package's raw list in a MulticastPolicyCollection, which files the list under the Middle
 * location; later Add calls can create other locations. The collection methods look up policies by
 * name and keep the policy references of address and interface objects in step with the policies.
 * They also rename referenced members after a key change and rewrite policy comments to the mode
 * chosen on a Check Point job. Lists are stored by reference, not copied, so edits through one
 * view appear in the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DalneTec.Controls;
namespace DalneTec.Model.Tuning
{
    #region MulticastPolicyCollection
    public class MulticastPolicyCollection
    {
        /// <summary>
        /// Maps each location to a list that may be null; the loops below skip null lists.
        /// </summary>
        public Dictionary<GlobalLocationType, List<MulticastPolicy>> FWCollection { get; protected set; }

        public delegate string GetComment(MulticastPolicy Policy);

        /// <summary>
        /// Stores the passed list object itself under Middle, even when it is null or empty.
        /// </summary>
        public MulticastPolicyCollection(List<MulticastPolicy> c)
        {
            FWCollection = new Dictionary<GlobalLocationType, List<MulticastPolicy>>();
            FWCollection.Add(GlobalLocationType.Middle, c);
        }

        /// <summary>
        /// Concatenates the lists into a new list in dictionary enumeration order; the policy
        /// objects themselves are shared, not copied.
        /// </summary>
        public List<MulticastPolicy> GetAllInOne()
        {
            List<MulticastPolicy> policies = new List<MulticastPolicy>();
            foreach (var suit in FWCollection)
            {
                policies.AddRange(suit.Value);
            }

            return policies;
        }

        /// <summary>
        /// Returns true when any policy in any location already uses key as its name, meaning the
        /// name is taken. The comparison is exact and case-sensitive.
        /// </summary>
        public bool CheckPKConstrain(string key)
        {
            foreach (var suit in FWCollection)
            {
                if (suit.Value == null) continue;
                for (int j = 0; j < suit.Value.Count; j++)
                {
                    if (suit.Value[j].strName == key)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// PK must be a boxed int, and every policy name scanned in that location must parse as an
        /// integer, or the cast or Convert.ToInt32 throws. PK 5 matches a policy named 5 or 05. The
        /// default value is returned when the location is absent or nothing matches.
        /// </summary>
        public MulticastPolicy GetValueByPK(object PK, GlobalLocationType gType)
        {
            if (FWCollection.ContainsKey(gType))
            {
                foreach (MulticastPolicy policy in FWCollection[gType])
                {
                    if (Convert.ToInt32(policy.strName) == (int)PK)
                        return policy;
                }
            }
            return default(MulticastPolicy);
        }

        /// <summary>
        /// After a group member edit, refreshes references only for the object type named by
        /// FWType, and any other type string does nothing. The matching entry must be present in
        /// col.
        /// </summary>
        public void UpdateFWObjectPolicyReferenceForFWGrpMemberEdit(string package, Dictionary<string, IFWGroupObjectCollection> col, string FWType)
        {
            switch(FWType)
            {
                case "AddressALL":
                    AddressALL oAddrAll = col["AddressALL"] as AddressALL;
                    foreach (var suit in FWCollection)
                    {
                        if (suit.Value == null) continue;
                        foreach (var policy in suit.Value)
                        {
                            oAddrAll.UpdatePolicyReference(package, policy);
                        }
                    }
                    break;
                case "InterfaceALL":
                    InterfaceALL infAll = col["InterfaceALL"] as InterfaceALL;
                    foreach (var suit in FWCollection)
                    {
                        if (suit.Value == null) continue;
                        foreach (var policy in suit.Value)
                        {
                            infAll.UpdatePolicyReference(package, policy);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Refreshes both interface and address references for every policy. col must contain both
        /// keys, and any exception is passed on to the caller.
        /// </summary>
        public void UpdateFWObjectPolicyReference(string package, Dictionary<string, IFWGroupObjectCollection> col)
        {
            try
            {
                InterfaceALL infAll = col["InterfaceALL"] as InterfaceALL;
                AddressALL oAddrAll = col["AddressALL"] as AddressALL;
                foreach (var suit in FWCollection)
                {
                    if (suit.Value == null) continue;
                    foreach (var policy in suit.Value)
                    {
                        infAll.UpdatePolicyReference(package, policy);
                        oAddrAll.UpdatePolicyReference(package, policy);

                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Performs the same refresh as above for a single policy, which does not have to be stored
        /// in this collection.
        /// </summary>
        public void UpdateFWObjectSpecificPolicyReference(string package, Dictionary<string, IFWGroupObjectCollection> col, MulticastPolicy p)
        {
            InterfaceALL infAll = col["InterfaceALL"] as InterfaceALL;
            AddressALL oAddrAll = col["AddressALL"] as AddressALL;
            infAll.UpdatePolicyReference(package, p);
            oAddrAll.UpdatePolicyReference(package, p);
        }

        /// <summary>
        /// Creates a location's list on first use and otherwise appends. No name check is made
        /// here; CheckPKConstrain is the name check this class offers.
        /// </summary>
        public void Add(MulticastPolicy policy, GlobalLocationType gType)
        {
            if (!FWCollection.ContainsKey(gType))
            {
                FWCollection.Add(gType, new List<MulticastPolicy>() { policy });
                return;
            }

            FWCollection[gType].Add(policy);
        }

        /// <summary>
        /// Renames a referenced address or interface key from oldPK to newPK in every policy that
        /// refers to it. Other FWType values leave the policies unchanged.
        /// </summary>
        public void UpdateForMemberPKEdit(string FWType, string oldPK, string newPK)
        {
            switch (FWType)
            {
                case "AddressALL":
                    foreach (var suit in FWCollection)
                    {
                        if (suit.Value == null) continue;
                        foreach (var policy in suit.Value)
                        {
                            if (policy.HasReferenceAddress(oldPK))
                            {
                                policy.ReplaceReferenceAddress(oldPK, newPK);
                            }
                        }
                    }
                    break;
                case "InterfaceALL":
                    foreach (var suit in FWCollection)
                    {
                        if (suit.Value == null) continue;
                        foreach (var policy in suit.Value)
                        {
                            if (policy.HasReferencedInterface(oldPK))
                            {
                                policy.ReplaceReferencedInterface(oldPK, newPK);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        string GetCommentOriginal(MulticastPolicy Policy)
        {
            return Policy.strComment;
        }

        string GetCommentAutoGenerate(MulticastPolicy Policy)
        {
            return Policy.strAutoGenComment;
        }

        /// <summary>
        /// Prefixes the original comment only when it is non-empty and differs from the generated
        /// one. 'allow dns' with generated 'pkg1 #4' yields 'allow dns - pkg1 #4', while an empty
        /// or identical comment yields just 'pkg1 #4'.
        /// </summary>
        string GetCommentCombined(MulticastPolicy Policy)
        {
            if (!String.IsNullOrEmpty(Policy.strComment) && Policy.strComment != Policy.strAutoGenComment)
                return (Policy.strComment + " - " + Policy.strAutoGenComment);

            return (Policy.strAutoGenComment);
        }

        // checkpoint will match user decided import mode
        public void HandleCommentForUserChoice()
        {
            GetComment getComment = GetCommentAutoGenerate;

            CheckpointConvertJob ckp = ConverterManager.Instance.CurrentConvertJob as CheckpointConvertJob;
            if (ckp != null)
            {
                if (ckp.CheckpointOrigFwRuleComment)
                {
                    getComment = GetCommentOriginal;
                }
                else if (ckp.CheckpointPolicyPkgNameAndRuleNumAndOrigFwRule)
                {
                    getComment = GetCommentCombined;
                }
            }

            // The strategy is chosen before these checks, so a null or empty collection returns
            // without changing anything.
            if (FWCollection == null) return;
            if (FWCollection.Count <= 0) return;

            if (FWCollection.Count >= 1)
            {
                foreach (var suit in FWCollection)
                {
                    if (suit.Value == null) continue;
                    foreach (var policy in suit.Value)
                    {
                        // strComment is overwritten in place. Running this twice in combined mode
                        // treats the first result as the original, so 'a - g' becomes 'a - g - g'.
                        policy.strComment = getComment(policy);
                    }
                }
            }
        }

    }
    #endregion
    #region MulticastPolicyPackageCollection
    public class MulticastPolicyPackageCollection
    {
        /// <summary>
        /// Keyed by package name; each value holds the location map for that package.
        /// </summary>
        public Dictionary<string, MulticastPolicyCollection> MulticastPolicyPackages;

        /// <summary>
        /// A null or empty input gives an empty package map. Keys cannot repeat because they come
        /// from another dictionary.
        /// </summary>
        public MulticastPolicyPackageCollection(Dictionary<string, List<MulticastPolicy>> rawData)
        {
            MulticastPolicyPackages = new Dictionary<string, MulticastPolicyCollection>();
            if (rawData != null && rawData.Count > 0)
            {
                foreach (var p in rawData)
                {
                    List<MulticastPolicy> value = p.Value;
                    MulticastPolicyCollection mpc = new MulticastPolicyCollection(value);
                    MulticastPolicyPackages.Add(p.Key, mpc);
                }
            }
        }

        /// <summary>
        /// Returns the default value for an unknown package instead of throwing.
        /// </summary>
        public MulticastPolicyCollection GetPolicyCollection(string package)
        {
            if (MulticastPolicyPackages.ContainsKey(package))
                return MulticastPolicyPackages[package];

            return default(MulticastPolicyCollection);
        }

        /// <summary>
        /// Replaces only the Middle list of an existing package and leaves other locations alone.
        /// An unknown package is not added, and the method returns false.
        /// </summary>
        public bool SetPolicyCollection(string package, List<MulticastPolicy> policyList)
        {
            if (MulticastPolicyPackages.ContainsKey(package))
            {
                MulticastPolicyCollection newPolicyCollection = new MulticastPolicyCollection(policyList);
                // The temporary collection only serves to file policyList under Middle; that same
                // list object becomes the package's Middle entry.
                MulticastPolicyPackages[package].FWCollection[GlobalLocationType.Middle] = newPolicyCollection.FWCollection[GlobalLocationType.Middle];
                return true;
            }

            return false;
        }

        public List<string> GetPackageNameAll()
        {
            return MulticastPolicyPackages.Keys.ToList();
        }

        /// <summary>
        /// Applies the rename to every package, so no package is left referring to the old key.
        /// </summary>
        public void UpdateForMemberPKEdit(string FWType, string oldPK, string newPK)
        {
            foreach (var package in MulticastPolicyPackages.Keys)
            {
                MulticastPolicyCollection mpc = MulticastPolicyPackages[package];
                mpc.UpdateForMemberPKEdit(FWType, oldPK, newPK);
            }
        }

        /// <summary>
        /// The inner dictionaries are the live FWCollection objects, so changes made through the
        /// result affect these collections.
        /// </summary>
        public Dictionary<string, Dictionary<GlobalLocationType, List<MulticastPolicy>>> GetPolicyPackageAll()
        {
            Dictionary<string, Dictionary<GlobalLocationType, List<MulticastPolicy>>> packages = new Dictionary<string, Dictionary<GlobalLocationType, List<MulticastPolicy>>>();

            foreach (var p in MulticastPolicyPackages)
            {
                packages.Add(p.Key, p.Value.FWCollection);
            }

            return packages;
        }

    }
    #endregion

}
