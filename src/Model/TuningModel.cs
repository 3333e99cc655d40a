/*
 * NAT merge depth levels, vendor-specific NAT type enums for tuning, and the contracts that
 * firewall object collections implement for key checks, reference checks, add, edit and delete.
 * Objects are addressed by a primary key plus an object name, and group collections also rewrite
 * member references when a member's key changes.
 */
using DalneTec.Model.Tuning;
using System.Collections.Generic;

namespace DalneTec.Model
{
    /// <summary>
    /// Off, Name and Content are 0, 1 and 2, in that order.
    /// </summary>
    public enum NATMergeDepth { Off, Name, Content }
}

namespace DalneTec.Model.Tuning
{
    public enum CiscoPIXNATType
    {
        NatExemption,
        DynamicNat,
        DynamicACLNat,
        StaticNat,
        StaticACLNat
    }
    public enum CiscoIOSNATType
    {
        DynamicNat,
        StaticNat
    }
    public enum CiscoASANATType
    {
        TwiceDynamicNat,
        TwiceStaticNat,
        ObjectDynamicNat,
        ObjectStaticNat
    }
    public interface IToolTipObject
    {
        string GetToolTipString();
    }
    public interface IFWObjectCollection
    {
        bool CheckPKConstrain(string key);
        bool CheckPKObjNameLen(int len);
        bool IsRefrencedByGroup(object PK, string objName);
        bool IsRefrencedByPolicy(object PK, string objName);
        void CleanupByPolicyReference();
        /// <summary>
        /// The constraint allows only BaseFWObject types, matching what Edit and
        /// GetSpecBaseFWObject return.
        /// </summary>
        void Add<T>(string key, T obj) where T : BaseFWObject;
        /// <summary>
        /// isPKEdit marks an edit of the primary key, which group collections answer through
        /// UpdateForMemberPKEdit.
        /// </summary>
        BaseFWObject Edit(string objName, object PK, string property, object oldValue, object newValue, bool isPKEdit);
        void Delete(string objName, object PK);
        List<string> GetToolTipString(List<string> names);
        BaseFWObject GetSpecBaseFWObject(object PK, string objName);
    }
    public interface IFWGroupObjectCollection : IFWObjectCollection
    {
        /// <summary>
        /// Replaces oldPK with newPK among group members of the given FWType.
        /// </summary>
        void UpdateForMemberPKEdit(string FWType, string oldPK, string newPK);
    }
}
