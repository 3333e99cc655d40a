/*
 * Groups NAT-related data parsed from several source platforms, one public collection per kind of
 * object, most of them dictionaries keyed by string. The collections come in four shapes: a list
 * per key, a single object per key, a two-level dictionary, or a flat list. The constructor
 * creates nearly all collections empty and sets natControl to 0, so a fresh instance can mostly be
 * filled through Add and indexer calls without null checks.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using DalneTec.Model;

namespace DalneTec.Model.Tuning
{
    public class NATConfigurationCollection
    {
        /// <summary>
        /// An integer set to 0 by the constructor and not otherwise interpreted here.
        /// </summary>
        public int natControl { get; set; }
        /// <summary>
        /// The PIX data holds lists per key for ACL, source, destination, static and exemption
        /// entries, one PIXNatIF per key, and a flat PIXPolicy list.
        /// </summary>
        public Dictionary<string, List<PIXNatACL>> PIXNatACL { get; set; }
        public Dictionary<string, PIXNatIF> PIXNatIF { get; set; }
        public Dictionary<string, List<CiscoPIXSourceNat>> PIXSource { get; set; }
        public Dictionary<string, List<CiscoPIXDestinationNat>> PIXDestination { get; set; }
        public Dictionary<string, List<CiscoPIXStaticNat>> PIXStatic { get; set; }
        public Dictionary<string, List<CiscoPIXNatExemption>> PIXNatExemption { get; set; }
        public List<CiscoPIXPolicy> PIXPolicy { get; set; }

        /// <summary>
        /// ASANatIF keeps one object per key, while the dynamic, static and twice entries keep a
        /// list per key.
        /// </summary>
        public Dictionary<string, ASANatIF> ASANatIF { get; set; }
        public Dictionary<string, List<CiscoASADynamicNat>> ASADynamic { get; set; }
        public Dictionary<string, List<CiscoASAStaticNat>> ASAStatic { get; set; }
        public Dictionary<string, List<CiscoASATwiceNat>> ASATwice { get; set; }

        /// <summary>
        /// IOSNatIF and IOSNatZone keep one object per key; the ACL, dynamic and static entries
        /// keep lists.
        /// </summary>
        public Dictionary<string, List<IOSNatACL>> IOSNatACL { get; set; }
        public Dictionary<string, IOSNatIF> IOSNatIF { get; set; }
        public Dictionary<string, IOSNatZone> IOSNatZone { get; set; }
        public Dictionary<string, List<CiscoIOSDynamicNat>> IOSDynamic { get; set; }
        public Dictionary<string, List<CiscoIOSStaticNat>> IOSStatic { get; set; }
        /// <summary>
        /// Four CKP collections keep a list per key, and CKPFirewall is a flat list.
        /// </summary>
        public Dictionary<string, List<CKPHideNat>> CKPHide { get; set; }
        public Dictionary<string, List<CKPStaticNat>> CKPStatic { get; set; }
        public Dictionary<string, List<CKPRuleNat>> CKPRule { get; set; }
        public Dictionary<string, List<CKPPolicy>> CKPPolicy { get; set; }
        public List<CKPFirewall> CKPFirewall { get; set; }
        /// <summary>
        /// The JOS and SOS dictionaries are nested, so reaching an object needs an outer and an
        /// inner key, as in JOSNatIF[a][b]. Indexing a missing key at either level throws
        /// KeyNotFoundException, so TryGetValue is needed at both levels.
        /// </summary>
        public Dictionary<string, Dictionary<string, JOSNatIF>> JOSNatIF { get; set; }
        public Dictionary<string, Dictionary<string, JOSNatZone>> JOSNatZone { get; set; }
        public Dictionary<string, Dictionary<string, JOSDstNatPool>> JOSDstNatPool { get; set; }
        public Dictionary<string, Dictionary<string, JOSSrcNatPool>> JOSSrcNatPool { get; set; }
        /// <summary>
        /// Unlike the other collections, JOSPolicy is not created in the constructor, so it is null
        /// on a new instance until something assigns it.
        /// </summary>
        public Dictionary<string, List<JunosPolicy>> JOSPolicy { get; set; }
        public Dictionary<string, List<JunosSourceNat>> JOSSource { get; set; }
        public Dictionary<string, List<JunosStaticNat>> JOSStatic { get; set; }
        public Dictionary<string, List<JunosDestinationNat>> JOSDestination { get; set; }
        public Dictionary<string, Dictionary<string, SOSMIP>> SOSMIP { get; set; }
        public Dictionary<string, Dictionary<string, SOSNatIF>> SOSNatIF { get; set; }
        public Dictionary<string, Dictionary<string, SOSNatZone>> SOSNatZone { get; set; }
        /// <summary>
        /// Sonicwall data uses one SWNatIF per key and a list of SWRuleNat per key.
        /// </summary>
        public Dictionary<string, SWNatIF> SonicwallNatIF { get; set; }
        public Dictionary<string, List<SWRuleNat>> SonicwallRule { get; set; }
        /// <summary>
        /// PANatIntf and PANatZone hold one object per key, and PANatRule holds a list per key.
        /// </summary>
        public Dictionary<string, PANatIntf> PANatIntf { get; set; }
        public Dictionary<string, PANatZone> PANatZone { get; set; }
        public Dictionary<string, List<PARuleNat>> PANatRule { get; set; }
        /// <summary>
        /// Maps a string key to a list of strings.
        /// </summary>
        public Dictionary<string, List<string>> GeographyAddressBook { get; set; }
        public Dictionary<string, List<SSRuleNat>> SSNatRule { get; set; }
        /// <summary>
        /// Only empty containers are made here, so a key has to be added before its list can be
        /// extended; for example, PIXSource[k].Add(x) on a new instance throws
        /// KeyNotFoundException. The setters are public, so any collection can later be swapped or
        /// set to null.
        /// </summary>
        public NATConfigurationCollection()
        {
            natControl = 0;
            PIXNatACL = new Dictionary<string, List<PIXNatACL>>();
            PIXNatIF = new Dictionary<string, PIXNatIF>();
            PIXSource = new Dictionary<string, List<CiscoPIXSourceNat>>();
            PIXDestination = new Dictionary<string, List<CiscoPIXDestinationNat>>();
            PIXNatExemption = new Dictionary<string, List<CiscoPIXNatExemption>>();
            PIXStatic = new Dictionary<string, List<CiscoPIXStaticNat>>();
            PIXPolicy = new List<CiscoPIXPolicy>();
            ASANatIF = new Dictionary<string, ASANatIF>();
            ASADynamic = new Dictionary<string, List<CiscoASADynamicNat>>();
            ASAStatic = new Dictionary<string, List<CiscoASAStaticNat>>();
            ASATwice = new Dictionary<string, List<CiscoASATwiceNat>>();
            IOSNatACL = new Dictionary<string, List<IOSNatACL>>();
            IOSNatIF = new Dictionary<string, IOSNatIF>();
            IOSNatZone = new Dictionary<string, IOSNatZone>();
            IOSDynamic = new Dictionary<string, List<CiscoIOSDynamicNat>>();
            IOSStatic = new Dictionary<string, List<CiscoIOSStaticNat>>();
            CKPHide = new Dictionary<string, List<CKPHideNat>>();
            CKPStatic = new Dictionary<string, List<CKPStaticNat>>();
            CKPRule = new Dictionary<string, List<CKPRuleNat>>();
            CKPPolicy = new Dictionary<string, List<CKPPolicy>>();
            CKPFirewall = new List<CKPFirewall>();
            JOSNatIF = new Dictionary<string, Dictionary<string, JOSNatIF>>();
            JOSNatZone = new Dictionary<string, Dictionary<string, JOSNatZone>>();
            JOSDstNatPool = new Dictionary<string, Dictionary<string, JOSDstNatPool>>();
            JOSSrcNatPool = new Dictionary<string, Dictionary<string, JOSSrcNatPool>>();
            JOSSource = new Dictionary<string, List<JunosSourceNat>>();
            JOSStatic = new Dictionary<string, List<JunosStaticNat>>();
            JOSDestination = new Dictionary<string, List<JunosDestinationNat>>();
            SOSMIP = new Dictionary<string, Dictionary<string, SOSMIP>>();
            SOSNatIF = new Dictionary<string, Dictionary<string, SOSNatIF>>();
            SOSNatZone = new Dictionary<string, Dictionary<string, SOSNatZone>>();
            PANatIntf = new Dictionary<string, PANatIntf>();
            PANatZone = new Dictionary<string, PANatZone>();
            PANatRule = new Dictionary<string, List<PARuleNat>>();
            GeographyAddressBook = new Dictionary<string, List<string>>();
            SSNatRule = new Dictionary<string, List<SSRuleNat>>();
            SonicwallNatIF = new Dictionary<string, SWNatIF>();
            SonicwallRule = new Dictionary<string, List<SWRuleNat>>();
        }
    }
}
