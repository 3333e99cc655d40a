/*
 * Groups the address-type object collections behind one object and gives each firewall object a
 * nested record of the policies and groups that reference it. BaseALLCollection maps an
 * object-type name to a collection through GetColectionByName and forwards reference and lookup
 * queries to it, giving false or null when the name maps to nothing. AddressALL holds twelve
 * collections and sends most operations to several of them in a fixed order. It routes adds, edits
 * and deletes by runtime type or by type name. BaseFWObject keeps reference maps keyed by ADOM and
 * then package; entries added or removed under the "Global" ADOM are mirrored into other ADOMs
 * already present in the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Subclasses supply GetColectionByName; the three public query methods below rely on it and
    /// need no override of their own.
    /// </summary>
    public  abstract class BaseALLCollection
    {
        public abstract List<string> FindUndefinedObject(List<String> listObj);
        public abstract List<string> GetToolTipString(List<string> names);
        protected abstract IFWObjectCollection GetColectionByName(string objName);

        /// <summary>
        /// Delegates to whichever collection objName selects, so the answer comes from that
        /// collection's own reference data; an unmapped name gives false instead of throwing.
        /// </summary>
        public bool IsRefrencedByGroup(Object PK, string objName)
        {
            var coll = GetColectionByName(objName);

            if ( GetColectionByName(objName) != null)
            {
                return coll.IsRefrencedByGroup(PK, objName);
            }

            return false;
        }

        /// <summary>
        /// Same routing as IsRefrencedByGroup: the named collection answers, and an unknown objName
        /// gives false.
        /// </summary>
        public bool IsRefrencedByPolicy(Object PK, string objName)
        {

            var coll = GetColectionByName(objName);

            if (coll != null)
            {
                return coll.IsRefrencedByPolicy(PK, objName);
            }
            return false;
        }

        /// <summary>
        /// Returns the collection's object for PK, or null when objName maps to no collection, so
        /// callers must handle null from either case.
        /// </summary>
        public BaseFWObject GetSpecBaseFWObject(Object PK, string objName)
        {
            var coll = GetColectionByName(objName);

            if (coll != null)
            {
                return coll.GetSpecBaseFWObject(PK, objName);
            }
            return null;
        }

        public abstract void GetConversionStatistics(Dictionary<string, int> sDict);
    }

    /// <summary>
    /// Each property holds one collection; most methods walk a fixed subset of them in a set order,
    /// and group collections are handed their member collections so they can resolve members.
    /// </summary>
    public class AddressALL : BaseALLCollection, IFWGroupObjectCollection
    {
        public AddressIPCollection IC { get; set; }
        public AddressRangeCollection RC { get; set; }
        public AddressDomainCollection DC { get; set; }
        public AddressGeographyCollection CC { get; set; }
        public AddressMulticastCollection MC { get; set; }
        public AddressGroupCollection GC { get; set; }
        public Address6Collection IC6 { get; set; }
        public AddressRange6Collection RC6 { get; set; }
        public AddressGroup6Collection GC6 { get; set; }
        public IPPoolCollection PoolC { get; set; }
        public VIPCollection VIPC { get; set; }
        public VIPGroupCollection VIPGrp { get; set; }
        /// <summary>
        /// Arguments go in the order i, r, d, c, g, m, so the group collection is fifth and the
        /// multicast one sixth; this differs from the property order above, and callers must follow
        /// the parameter list.
        /// </summary>
        public AddressALL(
            AddressIPCollection i,
            AddressRangeCollection r,
            AddressDomainCollection d,
            AddressGeographyCollection c,
            AddressGroupCollection g,
            AddressMulticastCollection m,
            Address6Collection ic6,
            AddressRange6Collection rc6,
            AddressGroup6Collection gc6,
            IPPoolCollection p,
            VIPCollection v,
            VIPGroupCollection vg)
        {
            IC = i;
            RC = r;
            DC = d;
            CC = c;
            GC = g;
            MC = m;
            IC6 = ic6;
            RC6 = rc6;
            GC6 = gc6;
            PoolC = p;
            VIPC = v;
            VIPGrp = vg;
        }

        /// <summary>
        /// Combines seven collections with &amp;&amp;, so the result is true only when each returns
        /// true, and evaluation stops at the first false. FindUndefinedObject treats true as "this
        /// key is not defined".
        /// </summary>
        public bool CheckPKConstrain(String key)
        {
            return (IC.CheckPKConstrain(key) &&
            RC.CheckPKConstrain(key) &&
            DC.CheckPKConstrain(key) &&
            GC.CheckPKConstrain(key) &&
            PoolC.CheckPKConstrain(key) &&
            VIPC.CheckPKConstrain(key) &&
            VIPGrp.CheckPKConstrain(key));
        }

        /// <summary>
        /// Same short-circuit AND as CheckPKConstrain: one failing collection makes the whole check
        /// false, and the ones after it are not asked.
        /// </summary>
        public bool CheckPKObjNameLen(int len)
        {
            return IC.CheckPKObjNameLen(len) &&
            RC.CheckPKObjNameLen(len) &&
            DC.CheckPKObjNameLen(len) &&
            GC.CheckPKObjNameLen(len) && 
            PoolC.CheckPKObjNameLen(len) &&
            VIPC.CheckPKObjNameLen(len) &&
            VIPGrp.CheckPKObjNameLen(len);
        }

        /// <summary>
        /// Keeps each name that CheckPKConstrain reports as undefined, except the literal "all",
        /// which is never reported. Example: ["all", "web", "x"] where only "web" exists gives
        /// ["x"]. Input order and duplicates are kept, and an empty list gives an empty list.
        /// </summary>
        public override List<string> FindUndefinedObject(List<String> listObj)
        {
            var listRet = new List<string>();
            foreach (var obj in listObj)
            {
                if ((obj != "all") && (CheckPKConstrain(obj)))
                    listRet.Add(obj);
            }
            return listRet;
        }
        /// <summary>
        /// The IP, range and domain collections are trimmed with GC passed in, before GC trims
        /// itself; keep that order when adding collections here.
        /// </summary>
        public void TrimObjectName()
        {
            IC.TrimObjectName(GC);
            RC.TrimObjectName(GC);
            DC.TrimObjectName(GC);
            GC.TrimObjectName();
            PoolC.TrimObjectName();
            VIPC.TrimObjectName();
        }

        /// <summary>
        /// Pushes each of seven collections into global storage in turn; an exception from one
        /// leaves the later ones unpushed.
        /// </summary>
        public void UpdateFWObjectCollectionStorage()
         {
            IC.UpdateGlobalStorage();
            RC.UpdateGlobalStorage();
            DC.UpdateGlobalStorage();
            GC.UpdateGlobalStorage();
            PoolC.UpdateGlobalStorage();
            VIPC.UpdateGlobalStorage();
            VIPGrp.UpdateGlobalStorage();
         }

        /// <summary>
        /// Clears in order; if one collection throws, the exception propagates and the collections
        /// before it stay cleared while the rest keep their references.
        /// </summary>
        public void ClearPolicyReference()
        {
            try
            {
                IC.ClearPolicyReference();
                RC.ClearPolicyReference();
                DC.ClearPolicyReference();
                GC.ClearPolicyReference();
                PoolC.ClearPolicyReference();
                VIPC.ClearPolicyReference();
                VIPGrp.ClearPolicyReference();
            }
            catch (Exception e)
            {
                throw e;
            }
        }


        /// <summary>
        /// Member collections are updated before the group collections that receive them: GC gets
        /// IC, RC and DC, and VIPGrp gets VIPC.
        /// </summary>
        public void UpdatePolicyReference(string package, PolicyOrg p)
        {
            try
            {
                IC.UpdatePolicyReference(package, p);
                RC.UpdatePolicyReference(package, p);
                DC.UpdatePolicyReference(package, p);
                GC.UpdatePolicyReference(package, p, IC, RC, DC);
                PoolC.UpdatePolicyReference(package, p);
                VIPC.UpdatePolicyReference(package, p);
                VIPGrp.UpdatePolicyReference(package, p, VIPC);

            }
            catch (Exception e)
            { throw e; }
        }

        /// <summary>
        /// The multicast overload touches only the IP, range, domain and group collections; pools
        /// and VIPs are not updated for multicast policies.
        /// </summary>
        public void UpdatePolicyReference(string package, MulticastPolicy p)
        {
            try
            {
                IC.UpdatePolicyReference(package, p);
                RC.UpdatePolicyReference(package, p);
                DC.UpdatePolicyReference(package, p);
                GC.UpdatePolicyReference(package, p, IC, RC, DC);
            }
            catch (Exception e)
            { throw e; }
        }

        /// <summary>
        /// For every group stored in GC, each of the four address collections updates its group
        /// references, so the cost is groups times four calls. VIP groups are then handled against
        /// VIPC alone.
        /// </summary>
        public void UpdateGroupReferenceALL()
        {
            foreach (var objs in GC.FWCollection)
                foreach (var obj in objs.Value)
                {
                    IC.UpdateGroupReference(obj);
                    RC.UpdateGroupReference(obj);
                    DC.UpdateGroupReference(obj);
                    GC.UpdateGroupReference(obj);
                }

            foreach (var objs in VIPGrp.FWCollection)
                foreach (var obj in objs.Value)
                {
                    VIPC.UpdateGroupReference(obj);
                }
        }
        /// <summary>
        /// Refreshes one group's references in the IP, range, domain and group collections. When GC
        /// has no group under grpKey, as after Delete removes it, a new AddressGroup built from the
        /// key is passed so the four collections still get a call for that key.
        /// </summary>
        public void UpdateGroupReferenceSpec(string grpKey)
        {
            AddressGroup grp = GC.GetValueByPK(grpKey);
            if (grp == null)
                grp = new AddressGroup(grpKey);

            IC.UpdateGroupReference(grp);
            RC.UpdateGroupReference(grp);
            DC.UpdateGroupReference(grp);
            GC.UpdateGroupReference(grp);
        }
        /// <summary>
        /// Concatenates tooltip lines from the IP, range, domain, group, VIP and VIP group
        /// collections in that order. Pool tooltips are looked up only when all six gave nothing.
        /// Example: if names match one IP object and one pool, only the IP line is returned.
        /// </summary>
        public override List<string> GetToolTipString(List<string> names)
        {
            List<string> rt = new List<string>();
            List<string> ip = IC.GetToolTipString(names);
            if (ip.Count > 0)
                rt.AddRange(ip);

            List<string> range = RC.GetToolTipString(names);
            if (range.Count > 0)
                rt.AddRange(range);

            List<string> domain = DC.GetToolTipString(names);
            if (domain.Count > 0)
                rt.AddRange(domain);

            List<string> group = GC.GetToolTipString(names);
            if (group.Count > 0)
                rt.AddRange(group);

            List<string> vip = VIPC.GetToolTipString(names);
            if (vip.Count > 0)
                rt.AddRange(vip);

            List<string> grpvip = VIPGrp.GetToolTipString(names);
            if (grpvip.Count > 0)
                rt.AddRange(grpvip);

            if (rt.Count == 0)
            {
                List<string> ipp = PoolC.GetToolTipString(names);
                if (ipp.Count > 0)
                    rt.AddRange(ipp);
            }

            return rt;
        }

        /// <summary>
        /// Dispatches by runtime type; the first matching is test wins, and an object of none of
        /// these types is dropped without error.
        /// </summary>
        public void Add<T>(string key, T obj) where T : BaseFWObject
        {
            if (obj is Address)
                IC.Add(key, obj);
            else if (obj is AddressDomain)
                DC.Add(key, obj);
            else if (obj is AddressRange)
                RC.Add(key, obj);
            else if (obj is AddressGroup)
                GC.Add(key, obj);
            else if (obj is IPPool)
                PoolC.Add(key, obj);
            else if (obj is VIP)
                VIPC.Add(key, obj);
            else if (obj is VIPGroup)
                VIPGrp.Add(key, obj);

        }

        /// <summary>
        /// Routes by type name; any name not listed, including "VIPGroup", returns null and edits
        /// nothing.
        /// </summary>
        public BaseFWObject Edit(string objName, Object PK, string property, Object oldValue, Object newValue, bool isPKEdit)
        {
            switch (objName)
            {
                case "AddressIP":
                    return IC.Edit(objName, PK, property, oldValue, newValue, isPKEdit);

                case "AddressRange":
                    return RC.Edit(objName, PK, property, oldValue, newValue, isPKEdit);

                case "AddressDomain":
                    return DC.Edit(objName, PK, property, oldValue, newValue, isPKEdit);

                case "AddressGroup":
                    var ret= GC.Edit(objName, PK, property, oldValue, newValue, isPKEdit);
                    // Runs after GC.Edit so GetValueByPK reads the group as the edit left it. PK
                    // as string gives null when PK is not a string.
                    if (property == "MemberList")
                        UpdateGroupReferenceSpec(PK as string);
                    return ret;

                case "IPPool":
                    return PoolC.Edit(objName, PK, property, oldValue, newValue, isPKEdit);

                case "VIP":
                    return VIPC.Edit(objName, PK, property, oldValue, newValue, isPKEdit);
            }

            return null;

        }

        /// <summary>
        /// Deletes through the name-mapped collection; an unmapped objName does nothing.
        /// </summary>
        public void Delete(string objName, Object PK)
        {
            var coll = GetColectionByName(objName);

            if (GetColectionByName(objName) != null)
            {
                coll.Delete(objName, PK);

                // After a group is deleted, member references for its key are recomputed.
                // Convert.ToString turns a null PK into an empty string instead of throwing.
                if (objName == "AddressGroup")
                {
                    UpdateGroupReferenceSpec(Convert.ToString(PK));
                }
            }
        }

        /// <summary>
        /// Only GC stores member lists by key, so only it is told about a member's key change.
        /// </summary>
        public void UpdateForMemberPKEdit(string FWType, string oldPK, string newPK)
        {
            GC.UpdateForMemberPKEdit(FWType, oldPK, newPK);
        }
        /// <summary>
        /// Searches the IP, range, domain, pool and VIP collections in that order and returns as
        /// soon as one yields a non-empty range, so a name found in an earlier collection hides any
        /// later one. Only if none match is the group collection asked to expand PK through its IP,
        /// range and domain members. An unknown PK gives an empty list.
        /// </summary>
        public List<string> GetRangeFormatAddress(string PK)
        {
            List<string> rt = new List<string>();

            string iprange = IC.GetRange(PK);
            if (String.IsNullOrEmpty(iprange) == false)
            {
                rt.Add(iprange);
                return rt;
            }
            string rangerange = RC.GetRange(PK);
            if (String.IsNullOrEmpty(rangerange) == false)
            {
                rt.Add(rangerange);
                return rt;
            }
            string domainrange = DC.GetRange(PK);
            if (String.IsNullOrEmpty(domainrange) == false)
            {
                return rt;
            }
            string poolrange = PoolC.GetRange(PK);
            if (String.IsNullOrEmpty(poolrange) == false)
            {
                rt.Add(poolrange);
                return rt;
            }
            string viprange = VIPC.GetRange(PK);
            if (String.IsNullOrEmpty(viprange) == false)
            {
                rt.Add(viprange);
                return rt;
            }

            List<string> grprange = GC.GetRange(PK, IC, RC, DC);
            if (grprange.Count > 0)
                rt.AddRange(grprange);

            return rt;

        }

        /// <summary>
        /// The address collections are always cleaned. Pools, VIPs and VIP groups are cleaned only
        /// when the current convert job has EnableCentralNATMerge false. This reads the
        /// ConverterManager singleton, so a current job must be set before the call.
        /// </summary>
        public void CleanupByPolicyReference()
        {
            IC.CleanupByPolicyReference();
            RC.CleanupByPolicyReference();
            DC.CleanupByPolicyReference();
            GC.CleanupByPolicyReference();
            if (ConverterManager.Instance.CurrentConvertJob.EnableCentralNATMerge == false)
            {
                PoolC.CleanupByPolicyReference();
                VIPC.CleanupByPolicyReference();
                VIPGrp.CleanupByPolicyReference();
            }
        }

        /// <summary>
        /// Exactly six names map to collections, and matching is case-sensitive. Any other name
        /// gives null, which makes the inherited queries return false or null and makes Delete do
        /// nothing.
        /// </summary>
        protected override IFWObjectCollection GetColectionByName(string objName)
        {
            switch (objName)
            {
                case "AddressIP":
                    return IC;
                case "AddressRange":
                    return RC;
                case "AddressDomain":
                    return DC;
                case "AddressGroup":
                    return GC;
                case "IPPool":
                    return PoolC;
                case "VIP":
                    return VIPC;
            }

            return null;
        }

        /// <summary>
        /// A null dictionary is ignored. Dictionary.Add throws if any of the five keys is already
        /// present, so call this once per fresh dictionary. A collection whose FWCollection is null
        /// counts as zero.
        /// </summary>
        public override void GetConversionStatistics(Dictionary<string, int> sDict)
        {
            if (sDict == null) return;

            // "Address" sums the IP, range and domain counts; for example 3 IPs, 2 ranges and 1
            // domain give 6.
            int a_count = 0;
            if (IC.FWCollection != null)
                a_count += IC.GetFWCollectionCount();

            if (RC.FWCollection != null)
                a_count += RC.GetFWCollectionCount();

            if (DC.FWCollection != null)
                a_count += DC.GetFWCollectionCount();

            sDict.Add("Address", a_count);

            int ag_count = 0, ag_max_mem = 0;
            if (GC.FWCollection != null)
            {
                ag_count += GC.GetFWCollectionCount();
                ag_max_mem += GC.GetAddressGroupMaxMember();
            }
            sDict.Add("Address Group", ag_count);
            sDict.Add("Maximum Address Group Members", ag_max_mem);

            
            int vip = 0;
            if (VIPC.FWCollection != null)
                vip += VIPC.GetFWCollectionCount();


            sDict.Add("VIP", vip);

            int ipp = 0;
            if (PoolC.FWCollection != null)
                ipp += PoolC.GetFWCollectionCount();

            sDict.Add("IP Pool", ipp);
        }

        /// <summary>
        /// A PK that CheckPKConstrain reports as taken in the IP, range or domain collection is
        /// returned alone as [PK]. Otherwise the group collection expands it into member names, and
        /// a PK that is in none of these gives an empty list.
        /// </summary>
        public List<string> FlatAddress(string PK)
        {
            List<string> listRT = new List<string>();

            if (IC.CheckPKConstrain(PK) == false)
            {
                listRT.Add(PK);
                return listRT;
            }

            if (RC.CheckPKConstrain(PK) == false)
            {
                listRT.Add(PK);
                return listRT;
            }

            if (DC.CheckPKConstrain(PK) == false)
            {
                listRT.Add(PK);
                return listRT;
            }

            List<string> grprange = GC.FlatAddress(PK, IC, RC, DC);
            if (grprange.Count > 0)
                listRT.AddRange(grprange);

            return listRT;

        }

        /// <summary>
        /// Renames an associated interface only in the IP, range and domain collections.
        /// </summary>
        public void UpdateAssociatedIntf(string oldValue, string newValue)
        {
            IC.UpdateAssociatedIntf(oldValue, newValue);
            RC.UpdateAssociatedIntf(oldValue, newValue);
            DC.UpdateAssociatedIntf(oldValue, newValue);
        }

        /// <summary>
        /// The first of the IP, range, domain and group collections whose CheckPKConstrain is false
        /// supplies the interface list. A PK found in none of them gives ["any"].
        /// </summary>
        public List<string> GetAssociatedIntf(string PK)
        {
            List<string> listRT = new List<string>();

            if (IC.CheckPKConstrain(PK) == false)
            {
                return IC.GetAssociatedIntf(PK);
            }

            if (RC.CheckPKConstrain(PK) == false)
            {
                return RC.GetAssociatedIntf(PK);
           }

            if (DC.CheckPKConstrain(PK) == false)
            {
                return DC.GetAssociatedIntf(PK);
            }

            if (GC.CheckPKConstrain(PK) == false)
            {
                return GC.GetAssociatedIntf(PK);
            }

            listRT.Add("any");
            return listRT;

        }
    }

    /// <summary>
    /// The reference maps are marked JsonIgnore, so they are left out of Json.NET output and
    /// rebuilt by the constructor.
    /// </summary>
    [Serializable]
    public abstract class BaseFWObject : IToolTipObject
    {

        public abstract void LogCleanup();
        public abstract string GetToolTipString();
        /// <summary>
        /// All three maps start empty. Their setters are private, so after construction no outside
        /// code can replace them with null.
        /// </summary>
        public BaseFWObject()
        {
            ReferencedPolicy = new Dictionary<String, Dictionary<string, Dictionary<GlobalLocationType, List<PolicyOrg>>>>();
            ReferencedMulticastPolicy = new Dictionary<String, Dictionary<string, Dictionary<GlobalLocationType, List<MulticastPolicy>>>>();
            ReferencedGroup = new Dictionary<string, Dictionary<string, BaseFWObject>>();
        }
        /// <summary>
        /// Returns Global as soon as any package in any ADOM has a Header or Footer key, and Local
        /// otherwise. Only key presence is checked, not list length. Multicast references, which
        /// always use Middle, never affect the scope.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public ScopeType objectScope
        {
            get
            {
                if (ReferencedPolicy != null)
                {
                    foreach (var refPolicyADOM in ReferencedPolicy)
                    {
                        foreach (var refPolicyPackage in refPolicyADOM.Value)
                        {
                            if (refPolicyPackage.Value.ContainsKey(GlobalLocationType.Header) ||
                                refPolicyPackage.Value.ContainsKey(GlobalLocationType.Footer))
                            {
                                return ScopeType.Global;
                            }
                        }
                    }
                }

                return ScopeType.Local;
            }
        }
        /// <summary>
        /// Nested as ADOM, then package, then GlobalLocationType, then the referencing policies.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Dictionary<String, Dictionary<string, Dictionary<GlobalLocationType, List<PolicyOrg>>>> ReferencedPolicy { get; private set; }
        [Newtonsoft.Json.JsonIgnore]
        public Dictionary<String, Dictionary<string, Dictionary<GlobalLocationType, List<MulticastPolicy>>>> ReferencedMulticastPolicy { get; private set; }
        /// <summary>
        /// Nested as ADOM, then group key, then the group object.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Dictionary<String, Dictionary<string, BaseFWObject>> ReferencedGroup { get; private set; }

        /// <summary>
        /// Clears only the unicast policy map; multicast and group references are kept.
        /// </summary>
        public void ClearReferencePolicy()
        {
            ReferencedPolicy.Clear();
        }
        /// <summary>
        /// Creates whichever levels are missing and files p under its own gLocation. A policy
        /// already present, by List.Contains, is not added twice.
        /// </summary>
        public void AddReferencePolicy(string package, PolicyOrg p, string ADOM)
        {
            GlobalLocationType gType = p.gLocation;

            if (!ReferencedPolicy.ContainsKey(ADOM))
            {
                ReferencedPolicy.Add(ADOM, new Dictionary<string, Dictionary<GlobalLocationType, List<PolicyOrg>>> { { package, new Dictionary<GlobalLocationType, List<PolicyOrg>> { { gType, new List<PolicyOrg> { p } } } } });
            }
            else if (!ReferencedPolicy[ADOM].ContainsKey(package))
            {
                ReferencedPolicy[ADOM].Add(package, new Dictionary<GlobalLocationType, List<PolicyOrg>> { { gType, new List<PolicyOrg> { p } } });
            }
            else if (!ReferencedPolicy[ADOM][package].ContainsKey(gType))
            {
                ReferencedPolicy[ADOM][package].Add(gType, new List<PolicyOrg> { p });
            }
            else if (!ReferencedPolicy[ADOM][package][gType].Contains(p))
            {
                ReferencedPolicy[ADOM][package][gType].Add(p);
            }

            // For "Global", p is copied into every package of each other ADOM already in the map
            // whose assigned global package equals package. Example: p under Global/gpkg, with
            // ADOM "A" holding packages p1 and p2 and assigned gpkg, lands in A/p1 and A/p2. ADOMs
            // with no entries yet receive nothing, so local references must be recorded first. The
            // recursive call uses the local ADOM name, so it does not mirror again.
            if (ADOM == "Global")
            {
                foreach (var adomrefpolicy in ReferencedPolicy)
                {
                    if (adomrefpolicy.Key != ADOM)
                    {
                        string grelatedpackage = ConverterManager.Instance.GetLocalAssignedGlobalPlicyPackage(adomrefpolicy.Key);
                        //if the object is used in a global header/footer of a global policy package which is related to a local policy package, 
                        //the referenced policies in the related local policy package 
                        //will show the global policy 
                        if(grelatedpackage == package)
                        {
                            foreach (var packagerefpolicy in adomrefpolicy.Value)
                            {
                                AddReferencePolicy(packagerefpolicy.Key, p, adomrefpolicy.Key);
                            }
                        }

                    }
                }
            }

        }
        /// <summary>
        /// Same layout and mirroring as the PolicyOrg overload, except that every multicast policy
        /// is filed under GlobalLocationType.Middle.
        /// </summary>
        public void AddReferencePolicy(string package, MulticastPolicy p, string ADOM)
        {
            GlobalLocationType gType = GlobalLocationType.Middle;

            if (!ReferencedMulticastPolicy.ContainsKey(ADOM))
            {
                ReferencedMulticastPolicy.Add(ADOM, new Dictionary<string, Dictionary<GlobalLocationType, List<MulticastPolicy>>> { { package, new Dictionary<GlobalLocationType, List<MulticastPolicy>> { { gType, new List<MulticastPolicy> { p } } } } });
            }
            else if (!ReferencedMulticastPolicy[ADOM].ContainsKey(package))
            {
                ReferencedMulticastPolicy[ADOM].Add(package, new Dictionary<GlobalLocationType, List<MulticastPolicy>> { { gType, new List<MulticastPolicy> { p } } });
            }
            else if (!ReferencedMulticastPolicy[ADOM][package].ContainsKey(gType))
            {
                ReferencedMulticastPolicy[ADOM][package].Add(gType, new List<MulticastPolicy> { p });
            }
            else if (!ReferencedMulticastPolicy[ADOM][package][gType].Contains(p))
            {
                ReferencedMulticastPolicy[ADOM][package][gType].Add(p);
            }

            if (ADOM == "Global")
            {
                foreach (var adomrefpolicy in ReferencedMulticastPolicy)
                {
                    if (adomrefpolicy.Key != ADOM)
                    {
                        string grelatedpackage = ConverterManager.Instance.GetLocalAssignedGlobalPlicyPackage(adomrefpolicy.Key);
                        //if the object is used in a global header/footer of a global policy package which is related to a local policy package, 
                        //the referenced policies in the related local policy package 
                        //will show the global policy 
                        if (grelatedpackage == package)
                        {
                            foreach (var packagerefpolicy in adomrefpolicy.Value)
                            {
                                AddReferencePolicy(packagerefpolicy.Key, p, adomrefpolicy.Key);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Removes the first policy in the given list whose nIndex equals policyIndex; a missing
        /// ADOM, package, location or index is a no-op. Emptied lists and their keys stay in the
        /// map.
        /// </summary>
        public void DeleteReferencedPolicy(string package, int policyIndex, string ADOM, GlobalLocationType gType)
        {
            if (ReferencedPolicy.ContainsKey(ADOM) && ReferencedPolicy[ADOM].ContainsKey(package) && ReferencedPolicy[ADOM][package].ContainsKey(gType))
            {
                int i = 0;
                for (; i < ReferencedPolicy[ADOM][package][gType].Count; i++)
                {
                    if (ReferencedPolicy[ADOM][package][gType][i].nIndex == policyIndex)
                    {
                        break;
                    }
                }
                if (i < ReferencedPolicy[ADOM][package][gType].Count)
                {
                    ReferencedPolicy[ADOM][package][gType].RemoveAt(i);

                    // A Global removal cascades to each other ADOM whose assigned global package
                    // equals package, across each of its packages and location types.
                    if (ADOM == "Global")
                    {
                        foreach (var adomrefpolicy in ReferencedPolicy)
                        {
                            if (adomrefpolicy.Key != ADOM)
                            {
                                foreach (var packagerefpolicy in adomrefpolicy.Value)
                                {
                                    string grelatedpackage = ConverterManager.Instance.GetLocalAssignedGlobalPlicyPackage(adomrefpolicy.Key);
                                    if(grelatedpackage == package)
                                    {
                                        foreach (var gtyperefpolicy in packagerefpolicy.Value)
                                        {
                                            DeleteReferencedPolicy(packagerefpolicy.Key, policyIndex, adomrefpolicy.Key, gtyperefpolicy.Key);
                                        }
                                    }
                                    
                                }

                            }
                        }
                    }
                    
                }
            }

        }

        /// <summary>
        /// Matches by strName instead of index and looks only at the Middle location. Missing keys
        /// or names are a no-op.
        /// </summary>
        public void DeleteReferencedMulticastPolicy(string package, string policyName, string ADOM)
        {
            GlobalLocationType gType = GlobalLocationType.Middle;

            if (ReferencedMulticastPolicy.ContainsKey(ADOM) && ReferencedMulticastPolicy[ADOM].ContainsKey(package) && ReferencedMulticastPolicy[ADOM][package].ContainsKey(gType))
            {
                int i = 0;
                for (; i < ReferencedMulticastPolicy[ADOM][package][gType].Count; i++)
                {
                    if (ReferencedMulticastPolicy[ADOM][package][gType][i].strName == policyName)
                    {
                        break;
                    }
                }
                if (i < ReferencedMulticastPolicy[ADOM][package][gType].Count)
                {
                    ReferencedMulticastPolicy[ADOM][package][gType].RemoveAt(i);

                    if (ADOM == "Global")
                    {
                        foreach (var adomrefpolicy in ReferencedMulticastPolicy)
                        {
                            if (adomrefpolicy.Key != ADOM)
                            {
                                foreach (var packagerefpolicy in adomrefpolicy.Value)
                                {
                                    string grelatedpackage = ConverterManager.Instance.GetLocalAssignedGlobalPlicyPackage(adomrefpolicy.Key);
                                    if (grelatedpackage == package)
                                    {
                                        foreach (var gtyperefpolicy in packagerefpolicy.Value)
                                        {
                                            DeleteReferencedMulticastPolicy(packagerefpolicy.Key, policyName, adomrefpolicy.Key);
                                        }
                                    }

                                }

                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// An existing key in that ADOM is kept, not overwritten. A Global add is copied into every
        /// other ADOM already present, with no package check. The recursive call uses the local
        /// ADOM, so it stops there.
        /// </summary>
        public void AddReferencedGroup(String key, BaseFWObject groupObj, string ADOM)
        {
            if (!ReferencedGroup.ContainsKey(ADOM))
            {
                ReferencedGroup.Add(ADOM, new Dictionary<string, BaseFWObject> { { key, groupObj } });
            }
            else if (!ReferencedGroup[ADOM].ContainsKey(key))
            {
                ReferencedGroup[ADOM].Add(key, groupObj);
            }

            if (ADOM == "Global")
            {
                foreach (var adomgrp in ReferencedGroup)
                {
                    if (adomgrp.Key != ADOM)
                    {
                        AddReferencedGroup(key, groupObj, adomgrp.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing if ADOM is absent. A Global removal also removes the key from every other
        /// ADOM, and inner dictionaries are kept even when they become empty.
        /// </summary>
        public void DeleteReferencedGroup(String key, string ADOM)
        {
            if (ReferencedGroup.ContainsKey(ADOM))
            {
                if (ReferencedGroup[ADOM].ContainsKey(key))
                {
                    ReferencedGroup[ADOM].Remove(key);
                }

                if (ADOM == "Global")
                {
                    foreach (var adomgrp in ReferencedGroup)
                    {
                        if (adomgrp.Key != ADOM)
                        {
                            DeleteReferencedGroup(key, adomgrp.Key);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when any ADOM holds at least one group, so ADOMs left empty by deletes count as
        /// unreferenced.
        /// </summary>
        public bool IsReferencedByGroup()
        {
            foreach (var adomgrp in ReferencedGroup)
            {
                if (adomgrp.Value != null && adomgrp.Value.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when any location list in either the unicast or the multicast map is non-empty.
        /// Lists emptied by DeleteReferencedPolicy therefore count as no reference, unlike in
        /// objectScope.
        /// </summary>
        public bool IsReferencedByPolicy()
        {
            foreach (var adompolicy in ReferencedPolicy)
            {
                if (ReferencedPolicy.Values != null)
                {
                    foreach (var packagepolicy in adompolicy.Value)
                    {
                        if (packagepolicy.Value != null)
                        {
                            foreach(var gpolciy in packagepolicy.Value)
                            {
                                if (gpolciy.Value != null && gpolciy.Value.Count > 0)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            foreach (var adompolicy in ReferencedMulticastPolicy)
            {
                if (ReferencedPolicy.Values != null)
                {
                    foreach (var packagepolicy in adompolicy.Value)
                    {
                        if (packagepolicy.Value != null)
                        {
                            foreach (var gpolciy in packagepolicy.Value)
                            {
                                if (gpolciy.Value != null && gpolciy.Value.Count > 0)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Each location's list is sorted by nIndex, and the results are joined in the dictionary's
        /// enumeration order of locations, so the whole list is sorted only within each location.
        /// Example: Header [5, 2] followed by Middle [1] gives [2, 5, 1]. Multicast references are
        /// not included, and an unknown ADOM or package gives an empty list.
        /// </summary>
        public List<PolicyOrg> GetReferencedPolicy(string package, string ADOM)
        {
            List<PolicyOrg> retList = new List<PolicyOrg>();

            if (ReferencedPolicy.ContainsKey(ADOM) && ReferencedPolicy[ADOM].ContainsKey(package))
            {
                foreach (var refPolicies in ReferencedPolicy[ADOM][package])
                {
                    IOrderedEnumerable<PolicyOrg> sortedL = refPolicies.Value.OrderBy(p => p.nIndex);
                    retList.AddRange(sortedL.ToList());
                }
            }

            return retList;
        }

        /// <summary>
        /// Takes ADOM first and package second, the reverse of GetReferencedPolicy. It counts
        /// unicast policies across all locations of that package, and gives 0 when a key is
        /// missing.
        /// </summary>
        public int GetReferencedPolicyCount(string ADOM, string package)
        {
            int count = 0;

            if (ReferencedPolicy.ContainsKey(ADOM) && ReferencedPolicy[ADOM].ContainsKey(package))
            {
                foreach (var refPolicies in ReferencedPolicy[ADOM][package])
                {
                    count += refPolicies.Value.Count;
                }
            }

            return count;
        }
    }

    /// <summary>
    /// Range and AssociatedIntf are read by the AddressALL collections; both are left out of
    /// Json.NET output.
    /// </summary>
    [Serializable]
    public abstract class BaseAddressObject : BaseFWObject
    {
        [Newtonsoft.Json.JsonIgnore]
        public abstract string Range { get; }
        [Newtonsoft.Json.JsonIgnore]
        public abstract List<string> AssociatedIntf { get; }
        public abstract void ReplaceAssociatedIntf(string oldIntf, string newIntf);
    }
}
