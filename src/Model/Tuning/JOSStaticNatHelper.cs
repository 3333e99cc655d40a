/*
 * Merges Junos static NAT entries into firewall rules by matching the translated destination
 * against each rule's destinations. The abstract base holds the NAT entry, the rule, the Junos
 * tuning context and the output list. It provides the from-clause check, the name and content
 * address checks, and InsertNatPolicy, which stamps and collects generated policies. The host
 * subclass first confirms that the rule's source side fits the NAT's from clause, then matches in
 * three steps of increasing depth: same name, name relation and address content. Each Apply method
 * either adds a VIP to the rule itself or appends a clone whose destination becomes the VIP. The
 * network subclass follows the same flow through its own matching steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public abstract class JOSStaticNatHelper
    {
        /// <summary>
        /// The static NAT entry. FromType and From select the ingress it applies to, while
        /// TransDstAddr and TransDstAddrType give the translated destination being matched.
        /// </summary>
        public JunosStaticNat natStatic;
        public PolicyOrg fwRule;
        /// <summary>
        /// Set with an as-cast, so it is null if the context is not NATTuningJunOS. It supplies the
        /// zone table, the address checks, the address inserts and the sequence counter used for
        /// policy names.
        /// </summary>
        public NATTuningJunOS natBase;
        /// <summary>
        /// Holds clones added through InsertNatPolicy; edits made directly to fwRule do not appear
        /// here.
        /// </summary>
        public List<PolicyOrg> listNatPolicy;
        /// <summary>
        /// Set by each subclass from the context's StaticNat depth.
        /// </summary>
        public NATMergeDepth natMergeDepth;

        public abstract bool CheckOverlap();

        public JOSStaticNatHelper(JunosStaticNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natStatic = nat;
            fwRule = policy;
            natBase = Base as NATTuningJunOS;
            listNatPolicy = new List<PolicyOrg>();
        }

        /// <summary>
        /// True only when the current job is a JuniperConvertJob with central NAT merge enabled and
        /// the target version is OS52 or later. The cast gives null for other job types, so reading
        /// the flag then throws.
        /// </summary>
        public bool UseCentralNat
        {
            get
            {
                return (((ConverterManager.Instance.CurrentConvertJob as JuniperConvertJob).EnableCentralNATMerge) &&
                    (ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= GaldaviaOSVersion.OS52));
            }
        }

        /// <summary>
        /// Decides whether the rule's source side falls under the NAT's from clause. A
        /// routing-instance never matches, and any unrecognized FromType gives false. Example for
        /// "interface": From ["ge-0/0/1"], rule source zone "trust", and zone table entry trust
        /// with listOrigIF ["ge-0/0/1","ge-0/0/2"] gives true.
        /// </summary>
        public bool CheckFromInterface()
        {
            if (natStatic.FromType.Equals("routing-instance"))
            {
                return false;
            }
            else if (natStatic.FromType.Equals("interface"))
            {
                // The zone table, or this logical system's entry in it, may be missing; in that
                // case there is no match.
                if (natBase.JOSNatZone != null && natBase.JOSNatZone.ContainsKey(natStatic.LogicalSystem))
                {
                    Dictionary<string, JOSNatZone> dictFromZone = natBase.JOSNatZone[natStatic.LogicalSystem];
                    if (dictFromZone != null)
                    {
                        // Only rule source zones present in the table are considered, and each
                        // maps to the interfaces it was built from.
                        foreach (string strItem in fwRule.listSrcIntf)
                        {
                            if (dictFromZone.ContainsKey(strItem))
                            {
                                List<string> listFromIF = dictFromZone[strItem].listOrigIF;
                                if (listFromIF != null && listFromIF.Count > 0)
                                {
                                    List<string> listOverlap = TuningUtil.GetListNameOverlap(natStatic.From, listFromIF);
                                    if (listOverlap.Count > 0)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (natStatic.FromType.Equals("zone"))
            {
                // For a zone, From is compared by name directly with the rule's source interfaces.
                List<string> listOverlap = TuningUtil.GetListNameOverlap(natStatic.From, fwRule.listSrcIntf);
                if (listOverlap.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true if any non-empty firewall address equals the NAT address, or if the context
        /// reports a name relation for the pair. An empty list gives false. Exceptions are logged
        /// and rethrown.
        /// </summary>
        public bool CheckAddressName(string natAddress, List<string> fwAddress)
        {
            try
            {
                foreach (string strItem in fwAddress)
                {
                    if (string.IsNullOrEmpty(strItem))
                    {
                        continue;
                    }
                    if (strItem.Equals(natAddress))
                    {
                        return true;
                    }
                    if (natBase.CheckAddressName(natAddress, strItem))
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
            return false;
        }

        /// <summary>
        /// Like CheckAddressName but without the direct string comparison; only the context's
        /// content check decides.
        /// </summary>
        public bool CheckAddressContent(string natAddress, List<string> fwAddress)
        {
            try
            {
                foreach (string strItem in fwAddress)
                {
                    if (string.IsNullOrEmpty(strItem))
                    {
                        continue;
                    }
                    if (natBase.CheckAddressContent(natAddress, strItem))
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
            return false;
        }

        /// <summary>
        /// Names the policy with the context's sequence number and then increments it, so each
        /// inserted policy gets a distinct name. For example, nSeq 7 names this policy "7" and
        /// leaves 8 for the next one. nIndex is reset to 0, while nNatIndex carries the NAT entry's
        /// index.
        /// </summary>
        public void InsertNatPolicy(string package, string strPolicyID, PolicyOrg natpolicy)
        {
            try
            {
                natpolicy.strName = Convert.ToString(natBase.nSeq++);
                natpolicy.strOriginal = "nat rule";
                natpolicy.nNatIndex = natStatic.nIndex;
                natpolicy.nIndex = 0;
                natpolicy.NATTag = natStatic;
                listNatPolicy.Add(natpolicy);
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }
    }

    /// <summary>
    /// Host variant: matches a single translated destination against the rule's destinations.
    /// </summary>
    public class JOSHostStaticNatHelper : JOSStaticNatHelper
    {
        public JOSHostStaticNatHelper(JunosStaticNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // Uses the context's StaticNat merge depth.
            natMergeDepth = natBase.JOSNatMergeDepth[JunOSNATType.StaticNat];
        }

        /// <summary>
        /// Exact step: the from clause must fit, and the translated destination must be an
        /// address-book name that appears verbatim among the rule's destinations.
        /// </summary>
        private bool HostStaticNat_Policy_1_1()
        {
            if (!CheckFromInterface())
            {
                return false;
            }
            if (natStatic.TransDstAddrType == "address book")
            {
                bool bFound = fwRule.listDstAddr.Contains(natStatic.TransDstAddr);
                if (bFound == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same preconditions as the exact step, but the name relation is checked through
        /// CheckAddressName.
        /// </summary>
        private bool HostStaticNat_Policy_1_2()
        {
            if (!CheckFromInterface())
            {
                return false;
            }
            if (natStatic.TransDstAddrType == "address book")
            {
                bool bFound = CheckAddressName(natStatic.TransDstAddr, fwRule.listDstAddr);
                if (bFound == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Content step: the from clause must fit, then CheckDstAddrOverlap compares flattened
        /// addresses.
        /// </summary>
        private bool HostStaticNat_Policy_1_3()
        {
            if (!CheckFromInterface())
            {
                return false;
            }
            bool bFound = CheckDstAddrOverlap();
            if (bFound == true)
            {
                return true;
            }
            return false;
        }

        public string GenerateAddressIP()
        {
            string[] strVal = natStatic.TransDstAddr.Split('/');
            if (strVal.Length == 1)//IP Single
            {
                if (!string.IsNullOrEmpty(natStatic.TransDstAddr)
                    && TuningUtil.IsIPAddress(natStatic.TransDstAddr))
                {
                    Address newAddress = new Address();
                    newAddress.Name = "h-" + natStatic.TransDstAddr;
                    newAddress.IP = natStatic.TransDstAddr;
                    newAddress.Netmask = "255.255.255.255";
                    natBase.InsertNatAddressIP(newAddress.Name, newAddress);
                    return newAddress.Name;
                }
            }
            else if (strVal.Length == 2)//IP/Mask
            {
                // A mask part that is not an integer makes Convert.ToInt32 throw here.
                int nMask = Convert.ToInt32(strVal[1]);
                if (TuningUtil.IsIPAddress(strVal[0]) && nMask >= 0 && nMask <= 32)
                {
                    //rule-based check: host IP must be /32
                    if (nMask == 32)
                    {
                        Address newAddress = new Address();
                        newAddress.Name = "h-" + strVal[0];
                        newAddress.IP = strVal[0];
                        newAddress.Netmask = "255.255.255.255";
                        natBase.InsertNatAddressIP(newAddress.Name, newAddress);
                        return newAddress.Name;
                    }
                }
            }
            return "";
        }

        public bool CheckDstAddrOverlap()
        {
            try
            {
                // An "inet" destination is never matched by content.
                if (natStatic.TransDstAddrType.Equals("inet"))
                {
                    return false;
                }
                // A rule open to every destination is not merged on content.
                if (fwRule.listDstAddr.Contains("all"))
                {
                    return false;
                }
                // after all common checks are done and nat type is ip only
                // then do 3rd check (address content check)
                List<string> natAddress = new List<string>();
                // For "ip", a host object is created first; for "address book", the name is used
                // as it is. Any other type leaves natAddress empty, so nothing can match.
                if (natStatic.TransDstAddrType.Equals("ip"))
                {
                    // create virtual address object
                    string strAddress = GenerateAddressIP();
                    natAddress.Add(strAddress);
                }
                else if (natStatic.TransDstAddrType.Equals("address book"))
                {
                    natAddress.Add(natStatic.TransDstAddr);
                }
                List<string> fwAddress = new List<string>();
                foreach (string item in fwRule.listDstAddr)
                {
                    // Groups are expanded so that a NAT address inside a group still matches by
                    // name.
                    List<string> listTemp = natBase._FWAddressCollections.FlatAddress(item);
                    if (listTemp.Count > 0)
                    {
                        fwAddress.AddRange(listTemp);
                    }
                }
                // name-based
                List<string> listName = TuningUtil.GetListNameOverlap(fwAddress, natAddress);
                // The name match is tried first; the content check through the context runs only
                // if no name matched.
                if (listName.Count > 0)
                {
                    return true;
                }
                // address-content based
                foreach (string strItem in natAddress)
                {
                    if (natBase.CheckAddressContent(strItem, fwAddress))
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Junos Static Nat Policy Check Failed: " + e.Message);
                throw e;
            }
            return false;
        }

        /// <summary>
        /// Reports whether any matching step fits, honoring merge depth. Off disables matching,
        /// Name runs the exact and name-relation steps, and Content adds the content step. In
        /// restricted mode, a rule whose sources contain "all" is excluded.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                if (natMergeDepth == NATMergeDepth.Off)
                {
                    return false;
                }
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch == true)
                {
                    if (fwRule.listSrcAddr.Contains("all"))
                    {
                        return false;
                    }
                }
                bool bMergable = false;
                if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
                {
                    bMergable = HostStaticNat_Policy_1_1();
                    if (bMergable == true)
                    {
                        return true;
                    }
                    bMergable = HostStaticNat_Policy_1_2();
                    if (bMergable == true)
                    {
                        return true;
                    }
                    if (natMergeDepth == NATMergeDepth.Content)
                    {
                        bMergable = HostStaticNat_Policy_1_3();
                        if (bMergable == true)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// If the exact step fits and the rule has bDstAllStatic, the VIP from the NAT entry is
        /// appended to the rule's own destinations and the rule becomes destination NAT. Otherwise
        /// a clone gets the VIP as its only destination and goes through InsertNatPolicy. The
        /// return value says whether the step fit, not whether anything changed.
        /// </summary>
        public bool ApplyDestinationExactly(string package)
        {
            bool bEdited = HostStaticNat_Policy_1_1();
            if (bEdited == true)
            {
                if (fwRule.bDstAllStatic)
                {
                    string strVIP = natStatic.GenerateVIPFromNAT(natBase);
                    // An empty VIP leaves the rule untouched in this in-place branch.
                    if (!string.IsNullOrEmpty(strVIP))
                    {
                        fwRule.listDstAddr.Add(strVIP);
                        fwRule.UpdateNATType(false, true, SNATType.Non);
                    }
                }
                else
                {
                    PolicyOrg natpolicy = new PolicyOrg();
                    natpolicy = fwRule.Clone();
                    string strVIP = natStatic.GenerateVIPFromNAT(natBase);
                    // Without a VIP, the clone keeps the rule's destinations but is still marked
                    // as destination NAT and inserted.
                    if (!string.IsNullOrEmpty(strVIP))
                    {
                        natpolicy.listDstAddr.Clear();
                        natpolicy.listDstAddr.Add(strVIP);
                    }
                    natpolicy.UpdateNATType(false, true, SNATType.Non);
                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
            }
            return bEdited;
        }

        /// <summary>
        /// Makes the same edits as ApplyDestinationExactly, triggered by the name-relation step.
        /// </summary>
        public bool ApplyDestinationPartially(string package)
        {
            bool bEdited = HostStaticNat_Policy_1_2();
            if (bEdited == true)
            {
                if (fwRule.bDstAllStatic)
                {
                    string strVIP = natStatic.GenerateVIPFromNAT(natBase);
                    if (!string.IsNullOrEmpty(strVIP))
                    {
                        fwRule.listDstAddr.Add(strVIP);
                        fwRule.UpdateNATType(false, true, SNATType.Non);
                    }
                }
                else
                {
                    PolicyOrg natpolicy = new PolicyOrg();
                    natpolicy = fwRule.Clone();
                    string strVIP = natStatic.GenerateVIPFromNAT(natBase);
                    if (!string.IsNullOrEmpty(strVIP))
                    {
                        natpolicy.listDstAddr.Clear();
                        natpolicy.listDstAddr.Add(strVIP);
                    }
                    natpolicy.UpdateNATType(false, true, SNATType.Non);
                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
            }
            return bEdited;
        }

        /// <summary>
        /// Makes the same edits as ApplyDestinationExactly, triggered by the content step.
        /// </summary>
        public bool ApplyDestinationContent(string package)
        {
            bool bEdited = HostStaticNat_Policy_1_3();
            if (bEdited == true)
            {
                if (fwRule.bDstAllStatic)
                {
                    string strVIP = natStatic.GenerateVIPFromNAT(natBase);
                    if (!string.IsNullOrEmpty(strVIP))
                    {
                        fwRule.listDstAddr.Add(strVIP);
                        fwRule.UpdateNATType(false, true, SNATType.Non);
                    }
                }
                else
                {
                    PolicyOrg natpolicy = new PolicyOrg();
                    natpolicy = fwRule.Clone();
                    string strVIP = natStatic.GenerateVIPFromNAT(natBase);
                    if (!string.IsNullOrEmpty(strVIP))
                    {
                        natpolicy.listDstAddr.Clear();
                        natpolicy.listDstAddr.Add(strVIP);
                    }
                    natpolicy.UpdateNATType(false, true, SNATType.Non);
                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
            }
            return bEdited;
        }

        // STYLE by RuleSet {A1, B1} {A1, B2}
        public List<PolicyOrg> ApplyHostNatByRuleSet(string package)
        {
            // Tries exact, then partial, then content (content only at Content depth). The first
            // step that fits applies its edit and stops, so one call adds at most one VIP or one
            // clone. This method does not itself check Off depth or restricted mode. It always
            // returns listNatPolicy, which is empty when the rule was edited in place or nothing
            // fit.
            try
            {
                bool bEdited = ApplyDestinationExactly(package);
                if (bEdited)
                {
                    return listNatPolicy;
                }
                bEdited = ApplyDestinationPartially(package);
                if (bEdited)
                {
                    return listNatPolicy;
                }
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    bEdited = ApplyDestinationContent(package);
                    if (bEdited)
                    {
                        return listNatPolicy;
                    }
                }
                return listNatPolicy;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }
    }

    /// <summary>
    /// Network variant; it reads the same StaticNat merge depth as the host variant.
    /// </summary>
    public class JOSNetworkStaticNatHelper : JOSStaticNatHelper
    {
        public JOSNetworkStaticNatHelper(JunosStaticNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            natMergeDepth = natBase.JOSNatMergeDepth[JunOSNATType.StaticNat];
        }

        private bool NetworkStaticNat_Policy_1_1()
        {
            return false;
        }

        private bool NetworkStaticNat_Policy_1_2()
        {
            return false;
        }

        private bool NetworkStaticNat_Policy_1_3()
        {
            return false;
        }

        /// <summary>
        /// Uses the same depth and restricted-mode gating as the host CheckOverlap, with the
        /// network matching steps.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                if (natMergeDepth == NATMergeDepth.Off)
                {
                    return false;
                }
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch == true)
                {
                    if (fwRule.listSrcAddr.Contains("all"))
                    {
                        return false;
                    }
                }
                bool bMergable = false;
                if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
                {
                    bMergable = NetworkStaticNat_Policy_1_1();
                    if (bMergable == true)
                    {
                        return true;
                    }
                    bMergable = NetworkStaticNat_Policy_1_2();
                    if (bMergable == true)
                    {
                        return true;
                    }
                    if (natMergeDepth == NATMergeDepth.Content)
                    {
                        bMergable = NetworkStaticNat_Policy_1_3();
                        if (bMergable == true)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Mirrors the host edits: appends a VIP to the rule in place when bDstAllStatic is set,
        /// otherwise inserts a clone whose destination is the VIP.
        /// </summary>
        public bool ApplyDestinationExactly(string package)
        {
            bool bEdited = NetworkStaticNat_Policy_1_1();
            if (bEdited == true)
            {
                if (fwRule.bDstAllStatic)
                {
                    string strVIP = natStatic.GenerateVIPFromNAT(natBase);
                    if (!string.IsNullOrEmpty(strVIP))
                    {
                        fwRule.listDstAddr.Add(strVIP);
                        fwRule.UpdateNATType(false, true, SNATType.Non);
                    }
                }
                else
                {
                    PolicyOrg natpolicy = new PolicyOrg();
                    natpolicy = fwRule.Clone();
                    string strVIP = natStatic.GenerateVIPFromNAT(natBase);
                    if (!string.IsNullOrEmpty(strVIP))
                    {
                        natpolicy.listDstAddr.Clear();
                        natpolicy.listDstAddr.Add(strVIP);
                    }
                    natpolicy.UpdateNATType(false, true, SNATType.Non);
                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
            }
            return bEdited;
        }

        /// <summary>
        /// Same edits as ApplyDestinationExactly, keyed on the second network step.
        /// </summary>
        public bool ApplyDestinationPartially(string package)
        {
            bool bEdited = NetworkStaticNat_Policy_1_2();
            if (bEdited == true)
            {
                if (fwRule.bDstAllStatic)
                {
                    string strVIP = natStatic.GenerateVIPFromNAT(natBase);
                    if (!string.IsNullOrEmpty(strVIP))
                    {
                        fwRule.listDstAddr.Add(strVIP);
                        fwRule.UpdateNATType(false, true, SNATType.Non);
                    }
                }
                else
                {
                    PolicyOrg natpolicy = new PolicyOrg();
                    natpolicy = fwRule.Clone();
                    string strVIP = natStatic.GenerateVIPFromNAT(natBase);
                    if (!string.IsNullOrEmpty(strVIP))
                    {
                        natpolicy.listDstAddr.Clear();
                        natpolicy.listDstAddr.Add(strVIP);
                    }
                    natpolicy.UpdateNATType(false, true, SNATType.Non);
                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
            }
            return bEdited;
        }

        /// <summary>
        /// Same edits as ApplyDestinationExactly, keyed on the third network step.
        /// </summary>
        public bool ApplyDestinationContent(string package)
        {
            bool bEdited = NetworkStaticNat_Policy_1_3();
            if (bEdited == true)
            {
                if (fwRule.bDstAllStatic)
                {
                    string strVIP = natStatic.GenerateVIPFromNAT(natBase);
                    if (!string.IsNullOrEmpty(strVIP))
                    {
                        fwRule.listDstAddr.Add(strVIP);
                        fwRule.UpdateNATType(false, true, SNATType.Non);
                    }
                }
                else
                {
                    PolicyOrg natpolicy = new PolicyOrg();
                    natpolicy = fwRule.Clone();
                    string strVIP = natStatic.GenerateVIPFromNAT(natBase);
                    if (!string.IsNullOrEmpty(strVIP))
                    {
                        natpolicy.listDstAddr.Clear();
                        natpolicy.listDstAddr.Add(strVIP);
                    }
                    natpolicy.UpdateNATType(false, true, SNATType.Non);
                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
            }
            return bEdited;
        }

        // STYLE by RuleSet {A1, B1} {A1, B2}
        public List<PolicyOrg> ApplyNetworkNatByRuleSet(string package)
        {
            // Uses the same order and stopping rule as the host ApplyHostNatByRuleSet, and returns
            // the list of inserted clones.
            try
            {
                bool bEdited = ApplyDestinationExactly(package);
                if (bEdited)
                {
                    return listNatPolicy;
                }
                bEdited = ApplyDestinationPartially(package);
                if (bEdited)
                {
                    return listNatPolicy;
                }
                if (natMergeDepth == NATMergeDepth.Content)
                {
                    bEdited = ApplyDestinationContent(package);
                    if (bEdited)
                    {
                        return listNatPolicy;
                    }
                }
                return listNatPolicy;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }
    }
}
