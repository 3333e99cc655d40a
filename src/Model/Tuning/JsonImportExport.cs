/*
 * Saves and restores a tuning job as JSON through a TuningExchange snapshot kept in TuningObjects.
 * ImportFromJSONString deserializes the text and copies the general sections into a new
 * ConfigurationCollection. It maps the product string to a vendor and series on the current
 * convert job and copies only that vendor's NAT sections. It then sets the domain, the tuning job
 * and the NAT job on ConverterManager, in that order. ExportToJSONString fills the same
 * TuningObjects from an ITuningJob, picks NAT sections by the same product strings and version
 * rule, and serializes. Both methods log and rethrow failures.
 */
using DalneTec.Model;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DalneTec.Model.Tuning
{
    public class JSONImportExport
    {
        /// <summary>
        /// Import replaces this object with the deserialized one, while export writes into whatever
        /// instance is here. Fields that an export does not set, such as another vendor's NAT
        /// sections left from an earlier import, therefore stay and are serialized again.
        /// </summary>
        public TuningExchange TuningObjects = new TuningExchange();
        public JSONImportExport()
        {
        }
        /*
         * JSON serialized file strJSON will be convert to the internal TuningJob object
         */
        public void ImportFromJSONString(string strJSON)
        {
            // Any exception is logged and rethrown, so a failed import can leave the convert job's
            // series and output folders already changed. Deserializing the text "null" gives a
            // null TuningObjects, and the next line then throws.
            try
            {
                //DeSerialize the data back into the original object, restore back 
                TuningObjects = JsonConvert.DeserializeObject<TuningExchange>(strJSON);
                // Each assignment copies a reference, not the collection itself, so the new tuning
                // job and TuningObjects share the same lists and dictionaries after import.
                ConfigurationCollection cfgBase = new ConfigurationCollection();
                cfgBase.strOutputDir = TuningObjects.strOutputDir;
                cfgBase.strOutputSubDir = TuningObjects.strOutputSubDir;
                cfgBase.Vdoms = TuningObjects.Vdoms;
                cfgBase.CurrVDOM = TuningObjects.CurrVDOM;
                cfgBase.Interfaces = TuningObjects.Interfaces;
                cfgBase.LinkMonitor = TuningObjects.LinkMonitor;
                cfgBase.Zones = TuningObjects.Zones;
                cfgBase.AddressesIP = TuningObjects.AddressesIP;
                cfgBase.AddressesRange = TuningObjects.AddressesRange;
                cfgBase.AddressesDomain = TuningObjects.AddressesDomain;
                cfgBase.AddressesGeography = TuningObjects.AddressesGeography;
                cfgBase.AddressGroups = TuningObjects.AddressGroups;
                cfgBase.Addresses6 = TuningObjects.Addresses6;
                cfgBase.AddressGroups6 = TuningObjects.AddressGroups6;
                cfgBase.ServicesTCPUDP = TuningObjects.ServicesTCPUDP;
                cfgBase.ServicesICMP = TuningObjects.ServicesICMP;
                cfgBase.ServicesProtocol = TuningObjects.ServicesProtocol;
                cfgBase.ServiceGroups = TuningObjects.ServiceGroups;
                cfgBase.SchedulesOnce = TuningObjects.SchedulesOnce;
                cfgBase.SchedulesRecur = TuningObjects.SchedulesRecur;
                cfgBase.ScheduleGroups = TuningObjects.ScheduleGroups;
                cfgBase.PolicyPackages = TuningObjects.PolicyPackages;
                cfgBase.IPPools = TuningObjects.IPPools;
                cfgBase.VIPs = TuningObjects.VIPs;
                cfgBase.VIPGroups = TuningObjects.VIPGroups;
                cfgBase.Radiuses = TuningObjects.Radiuses;
                cfgBase.Tacacses = TuningObjects.Tacacses;
                cfgBase.LDAPs = TuningObjects.LDAPs;
                cfgBase.Users = TuningObjects.Users;
                cfgBase.UserMessage = TuningObjects.UserMessage;
                cfgBase.UsersClass = TuningObjects.UsersClass;
                cfgBase.SyslogHosts = TuningObjects.SyslogHosts;
                cfgBase.SNMPInfo = TuningObjects.SNMPInfo;
                cfgBase.SNMPCommunity = TuningObjects.SNMPCommunity;
                cfgBase.UserGroups = TuningObjects.UserGroups;
                cfgBase.UserGroupsMatch = TuningObjects.UserGroupsMatch;
                cfgBase.StaticRoute = TuningObjects.StaticRoute;
                cfgBase.VPNPhase1 = TuningObjects.VPNPhase1;
                cfgBase.VPNPhase2 = TuningObjects.VPNPhase2;
                cfgBase.VPNManual = TuningObjects.VPNManual;
                cfgBase.Concentrator = TuningObjects.Concentrator;
                cfgBase.VPNVPDN = TuningObjects.VPNVPDN;
                cfgBase.Global = TuningObjects.Global;
                cfgBase.DNS = TuningObjects.DNS;
                cfgBase.NTP = TuningObjects.NTP;
                cfgBase.DHCPReserved = TuningObjects.DHCPReserved;
                cfgBase.DHCPServer = TuningObjects.DHCPServer;
                cfgBase.FirewallTarget = TuningObjects.FirewallTarget;
                cfgBase.FirewallGroupTarget = TuningObjects.FirewallGroupTarget;
                cfgBase.strProduct = TuningObjects.strProduct;
                // The two version numbers are copied before the vendor switch because the ASA
                // branch below reads them from cfgBase.
                cfgBase.nMajorVersion = TuningObjects.nMajorVersion;
                cfgBase.nMinorVersion = TuningObjects.nMinorVersion;
                cfgBase.ObjectSort = TuningObjects.ObjectSort;

                // Unrecognised product strings fall through with Garleto as the vendor, which
                // leaves the convert job's vendor series unchanged and skips every NAT branch
                // below.
                Vendors eProduct = Vendors.Garleto;
                // Product names must match these exact, case-sensitive strings, which
                // ExportToJSONString also uses when choosing what NAT data to write.
                if (TuningObjects.strProduct == "Cisco PIX")
                {
                    ConverterManager.Instance.CurrentConvertJob.VenderSeries = VendorModels.PIX;
                    eProduct = Vendors.Cisco;
                }
                else if (TuningObjects.strProduct == "Cisco ASA")
                {
                    ConverterManager.Instance.CurrentConvertJob.VenderSeries = VendorModels.ASA;
                    eProduct = Vendors.Cisco;
                }
                else if (TuningObjects.strProduct == "Cisco IOS")
                {
                    ConverterManager.Instance.CurrentConvertJob.VenderSeries = VendorModels.IOS;
                    eProduct = Vendors.Cisco;
                }
                else if (TuningObjects.strProduct == "Cisco FWSM")
                {
                    ConverterManager.Instance.CurrentConvertJob.VenderSeries = VendorModels.FWSM;
                    eProduct = Vendors.Cisco;
                }
                else if (TuningObjects.strProduct == "Juniper SOS")
                {
                    // ScreenOS is tagged as Juniper, but the NAT switch below copies Juniper data
                    // only for JunOS, so a ScreenOS import passes an empty NAT collection.
                    ConverterManager.Instance.CurrentConvertJob.VenderSeries = VendorModels.ScreenOS;
                    eProduct = Vendors.Juniper;
                }
                else if (TuningObjects.strProduct == "Juniper JOS")
                {
                    ConverterManager.Instance.CurrentConvertJob.VenderSeries = VendorModels.JunOS;
                    eProduct = Vendors.Juniper;
                }
                else if (TuningObjects.strProduct == "Sonicwall")
                {
                    ConverterManager.Instance.CurrentConvertJob.VenderSeries = VendorModels.SonicOS;
                    eProduct = Vendors.Sonicwall;
                }
                else if (TuningObjects.strProduct == "Checkpoint")
                {
                    ConverterManager.Instance.CurrentConvertJob.VenderSeries = VendorModels.SmartCenter;
                    eProduct = Vendors.Checkpoint;
                }
                else if (TuningObjects.strProduct == "Paloalto")
                {
                    ConverterManager.Instance.CurrentConvertJob.VenderSeries = VendorModels.PAN;
                    eProduct = Vendors.PAN;
                }
                // The output folders are restored from the file onto the current convert job and
                // are not taken from the tuning job.
                ConverterManager.Instance.CurrentConvertJob.OutputDir = cfgBase.strOutputDir;
                ConverterManager.Instance.CurrentConvertJob.OutputSubDir = cfgBase.strOutputSubDir;
                // Created for every vendor, so SetNatTuningJob always receives an object; it stays
                // empty for vendors that match no branch.
                NATConfigurationCollection cfgNatBase = new NATConfigurationCollection();
                if (eProduct == Vendors.Checkpoint)
                {
                    cfgNatBase.CKPHide = TuningObjects.CKPHide;
                    cfgNatBase.CKPStatic = TuningObjects.CKPStatic;
                    cfgNatBase.CKPRule = TuningObjects.CKPRule;
                }
                else if (eProduct == Vendors.Sonicwall)
                {
                    cfgNatBase.SonicwallNatIF = TuningObjects.SonicwallNatIF;
                    cfgNatBase.SonicwallRule = TuningObjects.SonicwallRule;
                }
                else if (eProduct == Vendors.PAN)
                {
                    cfgNatBase.PANatIntf = TuningObjects.PANatIntf;
                    cfgNatBase.PANatZone = TuningObjects.PANatZone;
                    cfgNatBase.PANatRule = TuningObjects.PANatRule;
                    cfgNatBase.GeographyAddressBook = TuningObjects.GeographyAddressBook;
                }
                else if (eProduct == Vendors.Juniper)
                {
                    // Only JunOS carries NAT sections in the exchange; this reads the series just
                    // set above, so that assignment must come first.
                    if (ConverterManager.Instance.CurrentConvertJob.VenderSeries == VendorModels.JunOS)
                    {
                        cfgNatBase.JOSNatIF = TuningObjects.JOSNatIF;
                        cfgNatBase.JOSNatZone = TuningObjects.JOSNatZone;
                        cfgNatBase.JOSDstNatPool = TuningObjects.JOSDstNatPool;
                        cfgNatBase.JOSSrcNatPool = TuningObjects.JOSSrcNatPool;
                        cfgNatBase.JOSPolicy = TuningObjects.JOSPolicy;
                        cfgNatBase.JOSSource = TuningObjects.JOSSource;
                        cfgNatBase.JOSStatic = TuningObjects.JOSStatic;
                        cfgNatBase.JOSDestination = TuningObjects.JOSDestination;
                    }
                }
                else if (eProduct == Vendors.Cisco)
                {
                    // PIX and FWSM share the PIX-style NAT sections: ACL, interface, source,
                    // destination and static.
                    if (ConverterManager.Instance.CurrentConvertJob.VenderSeries == VendorModels.PIX
                        || ConverterManager.Instance.CurrentConvertJob.VenderSeries == VendorModels.FWSM)
                    {
                        cfgNatBase.PIXNatACL = TuningObjects.PIXNatACL;
                        cfgNatBase.PIXNatIF = TuningObjects.PIXNatIF;
                        cfgNatBase.PIXSource = TuningObjects.PIXSource;
                        cfgNatBase.PIXDestination = TuningObjects.PIXDestination;
                        cfgNatBase.PIXStatic = TuningObjects.PIXStatic;
                    }
                    else if (ConverterManager.Instance.CurrentConvertJob.VenderSeries == VendorModels.IOS)
                    {
                        cfgNatBase.IOSNatACL = TuningObjects.IOSNatACL;
                        cfgNatBase.IOSNatIF = TuningObjects.IOSNatIF;
                        cfgNatBase.IOSNatZone = TuningObjects.IOSNatZone;
                        cfgNatBase.IOSDynamic = TuningObjects.IOSDynamic;
                        cfgNatBase.IOSStatic = TuningObjects.IOSStatic;
                    }
                    else if (ConverterManager.Instance.CurrentConvertJob.VenderSeries == VendorModels.ASA)
                    {
                        // Versions after 8.2 use the ASA NAT layout. For example 8.3 and 9.0 take
                        // this branch, while 8.2 or 7.x fall to the PIX layout below.
                        if (cfgBase.nMajorVersion > 8
                            || (cfgBase.nMajorVersion == 8 && cfgBase.nMinorVersion > 2))
                        {
                            cfgNatBase.ASANatIF = TuningObjects.ASANatIF;
                            cfgNatBase.ASADynamic = TuningObjects.ASADynamic;
                            cfgNatBase.ASAStatic = TuningObjects.ASAStatic;
                            cfgNatBase.ASATwice = TuningObjects.ASATwice;
                        }
                        else
                        {
                            // Older ASA files are stored with the PIX field names, matching the
                            // NATTuningCiscoPIX cast made for the same versions on export.
                            cfgNatBase.PIXNatACL = TuningObjects.PIXNatACL;
                            cfgNatBase.PIXNatIF = TuningObjects.PIXNatIF;
                            cfgNatBase.PIXSource = TuningObjects.PIXSource;
                            cfgNatBase.PIXDestination = TuningObjects.PIXDestination;
                            cfgNatBase.PIXStatic = TuningObjects.PIXStatic;
                        }
                    }
                }

                // The current domain is set before the tuning job is installed. The NAT job is
                // attached afterwards through CurrentTuningJob, which is read only after
                // SetTuningJob has run.
                ConverterManager.Instance.SetCurrentDomain(cfgBase.CurrVDOM);
                ConverterManager.Instance.SetTuningJob(cfgBase);
                if (cfgNatBase != null)
                {
                    var _tuning_job = ConverterManager.Instance.CurrentTuningJob;
                    // eProduct tells the tuning job which vendor's NAT collection it is receiving,
                    // including Garleto for unmatched product strings.
                    _tuning_job.SetNatTuningJob(eProduct, cfgNatBase);
                }
            }
            catch(Exception ex)
            {
                // The message is logged first so the cause is recorded even if the caller discards
                // the rethrown exception.
                ConverterManager.Instance.CurrentLogger.Error("Load import file failed: " + ex.Message);
                throw ex;
            }
        }

        /*
         * Convert the current internal data to a serialized object
         */
        public string ExportToJSONString(ITuningJob tuningJob)
        {
            // Assigned only inside the try block; every failure path rethrows, so the return below
            // always has a value.
            string strJSON;
            try
            {
                // Output folders and the current domain come from ConverterManager rather than
                // from tuningJob, so they reflect the manager's state at export time.
                TuningObjects.strOutputDir = ConverterManager.Instance.CurrentConvertJob.OutputDir;
                TuningObjects.strOutputSubDir = ConverterManager.Instance.CurrentConvertJob.OutputSubDir;
                TuningObjects.Vdoms = tuningJob.VDOMs;
                TuningObjects.CurrVDOM = ConverterManager.Instance.GetCurrentDomain();
                TuningObjects.Interfaces = tuningJob.Interfaces;
                TuningObjects.LinkMonitor = tuningJob.LinkMonitor;
                TuningObjects.Zones = tuningJob.Zones;
                TuningObjects.AddressesIP = tuningJob.AddressesIP;
                TuningObjects.AddressesRange = tuningJob.AddressesRange;
                TuningObjects.AddressesDomain = tuningJob.AddressesDomain;
                TuningObjects.AddressesGeography = tuningJob.AddressesGeography;
                TuningObjects.AddressGroups = tuningJob.AddressGroups;
                // AddressMulticast and MulticastPolicyPackages are written to the exchange here,
                // but ImportFromJSONString does not copy them into the ConfigurationCollection.
                TuningObjects.AddressMulticast = tuningJob.AddressesMulticast;
                TuningObjects.Addresses6 = tuningJob.Addresses6;
                TuningObjects.AddressGroups6 = tuningJob.AddressGroups6;
                TuningObjects.ServicesTCPUDP = tuningJob.ServicesTCPUDP;
                TuningObjects.ServicesICMP = tuningJob.ServicesICMP;
                TuningObjects.ServicesProtocol = tuningJob.ServicesProtocol;
                TuningObjects.ServiceGroups = tuningJob.ServiceGroups;
                TuningObjects.ObjectSort = tuningJob.ObjectSort;
                TuningObjects.SchedulesOnce = tuningJob.SchedulesOnce;
                TuningObjects.SchedulesRecur = tuningJob.SchedulesRecur;
                TuningObjects.ScheduleGroups = tuningJob.ScheduleGroups;
                TuningObjects.MulticastPolicyPackages = tuningJob.MulticastPolicyPackages;
                // A fresh dictionary is created on each export, so packages from an earlier import
                // or export do not carry over into this one.
                TuningObjects.PolicyPackages = new Dictionary<string, List<PolicyOrg>>();
                // The policy collection is reached through the concrete TuningJob, so any other
                // ITuningJob implementation makes this cast throw InvalidCastException, which is
                // logged and rethrown.
                TuningJob inst = (TuningJob)tuningJob;
                // Packages whose collection is null are skipped and so are absent from the JSON.
                // Keys come from a dictionary, so Add never meets a duplicate.
                foreach (KeyValuePair<string, PolicyCollection> kvp in inst._policyPackageCollection.PolicyPackages)
                {
                    if (kvp.Value != null)
                    {
                        // GetAllInOne flattens each package's PolicyCollection into the
                        // List<PolicyOrg> form that import assigns straight back to
                        // PolicyPackages.
                        TuningObjects.PolicyPackages.Add(kvp.Key, kvp.Value.GetAllInOne());
                    }
                }
                TuningObjects.IPPools = tuningJob.IPPools;
                TuningObjects.VIPs = tuningJob.VIPs;
                TuningObjects.VIPGroups = tuningJob.VIPGroups;
                TuningObjects.Radiuses = tuningJob.Radiuses;
                TuningObjects.Tacacses = tuningJob.Tacacses;
                TuningObjects.LDAPs = tuningJob.LDAPs;
                TuningObjects.Users = tuningJob.Users;
                TuningObjects.UserMessage = tuningJob.UserMessage;
                TuningObjects.UsersClass = tuningJob.UsersClass;
                TuningObjects.SyslogHosts = tuningJob.SyslogHosts;
                TuningObjects.SNMPInfo = tuningJob.SNMPInfo;
                TuningObjects.SNMPCommunity = tuningJob.SNMPCommunity;
                TuningObjects.UserGroups = tuningJob.UserGroups;
                TuningObjects.UserGroupsMatch = tuningJob.UserGroupsMatch;
                TuningObjects.StaticRoute = tuningJob.StaticRoute;
                TuningObjects.VPNPhase1 = tuningJob.VPNPhase1;
                TuningObjects.VPNPhase2 = tuningJob.VPNPhase2;
                TuningObjects.VPNManual = tuningJob.VPNManual;
                TuningObjects.Concentrator = tuningJob.Concentrator;
                TuningObjects.VPNVPDN = tuningJob.VPNVPDN;
                TuningObjects.Global = tuningJob.Global;
                TuningObjects.DNS = tuningJob.DNS;
                TuningObjects.NTP = tuningJob.NTP;
                TuningObjects.DHCPReserved = tuningJob.DHCPReserved;
                TuningObjects.DHCPServer = tuningJob.DHCPServer;
                TuningObjects.FirewallTarget = tuningJob.FirewallTarget;
                TuningObjects.FirewallGroupTarget = tuningJob.FirewallGroupTarget;
                // The product string is written as-is and is the key that import matches against
                // its fixed list of names.
                TuningObjects.strProduct = tuningJob.strProduct;
                TuningObjects.nMajorVersion = tuningJob.nMajorVersion;
                TuningObjects.nMinorVersion = tuningJob.nMinorVersion;
                // Each branch casts NatBase to the vendor's NAT type; if the job holds a different
                // NAT type, the cast throws and export fails. Unmatched products, including
                // Juniper SOS, write no NAT sections.
                if (tuningJob.strProduct == "Checkpoint")
                {
                    TuningObjects.CKPHide = ((NATTuningCheckpoint)tuningJob.NatBase).CKPHide;
                    TuningObjects.CKPStatic = ((NATTuningCheckpoint)tuningJob.NatBase).CKPStatic;
                    TuningObjects.CKPRule = ((NATTuningCheckpoint)tuningJob.NatBase).CKPRule;
                }
                else if (tuningJob.strProduct == "Sonicwall")
                {
                    TuningObjects.SonicwallNatIF = ((NATTuningSonicwall)tuningJob.NatBase).SWNatIF;
                    TuningObjects.SonicwallRule = ((NATTuningSonicwall)tuningJob.NatBase).SWRule;
                }
                else if (tuningJob.strProduct == "Paloalto")
                {
                    TuningObjects.PANatIntf = ((NATTuningPAN)tuningJob.NatBase).PANatIntf;
                    TuningObjects.PANatZone = ((NATTuningPAN)tuningJob.NatBase).PANatZone;
                    TuningObjects.PANatRule = ((NATTuningPAN)tuningJob.NatBase).PANatRule;
                    TuningObjects.GeographyAddressBook = ((NATTuningPAN)tuningJob.NatBase).GeographyAddressBook;
                }
                else if (tuningJob.strProduct == "Juniper JOS")
                {
                    TuningObjects.JOSNatIF = ((NATTuningJunOS)tuningJob.NatBase).JOSNatIF;
                    TuningObjects.JOSNatZone = ((NATTuningJunOS)tuningJob.NatBase).JOSNatZone;
                    TuningObjects.JOSDstNatPool = ((NATTuningJunOS)tuningJob.NatBase).JOSDstNatPool;
                    TuningObjects.JOSSrcNatPool = ((NATTuningJunOS)tuningJob.NatBase).JOSSrcNatPool;
                    TuningObjects.JOSPolicy = ((NATTuningJunOS)tuningJob.NatBase).JOSPolicy;
                    TuningObjects.JOSSource = ((NATTuningJunOS)tuningJob.NatBase).JOSSource;
                    TuningObjects.JOSStatic = ((NATTuningJunOS)tuningJob.NatBase).JOSStatic;
                    TuningObjects.JOSDestination = ((NATTuningJunOS)tuningJob.NatBase).JOSDestination;
                }
                else if( tuningJob.strProduct == "Cisco PIX" || tuningJob.strProduct == "Cisco FWSM")
                {
                    TuningObjects.PIXNatACL = ((NATTuningCiscoPIX)tuningJob.NatBase).PIXNatACL;
                    TuningObjects.PIXNatIF = ((NATTuningCiscoPIX)tuningJob.NatBase).PIXNatIF;
                    TuningObjects.PIXSource = ((NATTuningCiscoPIX)tuningJob.NatBase).PIXSource;
                    TuningObjects.PIXDestination = ((NATTuningCiscoPIX)tuningJob.NatBase).PIXDestination;
                    TuningObjects.PIXStatic = ((NATTuningCiscoPIX)tuningJob.NatBase).PIXStatic;
                }
                else if (tuningJob.strProduct == "Cisco IOS")
                {
                    TuningObjects.IOSNatACL = ((NATTuningCiscoIOS)tuningJob.NatBase).IOSNatACL;
                    TuningObjects.IOSNatIF = ((NATTuningCiscoIOS)tuningJob.NatBase).IOSNatIF;
                    TuningObjects.IOSNatZone = ((NATTuningCiscoIOS)tuningJob.NatBase).IOSNatZone;
                    TuningObjects.IOSDynamic = ((NATTuningCiscoIOS)tuningJob.NatBase).IOSDynamic;
                    TuningObjects.IOSStatic = ((NATTuningCiscoIOS)tuningJob.NatBase).IOSStatic;
                }
                else if (tuningJob.strProduct == "Cisco ASA")
                {
                    // Same version rule as import. For example 8.3 reads NATTuningCiscoASA, while
                    // 8.2 reads NATTuningCiscoPIX, so NatBase must match the version.
                    if (tuningJob.nMajorVersion > 8
                        || (tuningJob.nMajorVersion == 8 && tuningJob.nMinorVersion > 2))
                    {
                        TuningObjects.ASANatIF = ((NATTuningCiscoASA)tuningJob.NatBase).ASANatIF;
                        TuningObjects.ASADynamic = ((NATTuningCiscoASA)tuningJob.NatBase).ASADynamic;
                        TuningObjects.ASAStatic = ((NATTuningCiscoASA)tuningJob.NatBase).ASAStatic;
                        TuningObjects.ASATwice = ((NATTuningCiscoASA)tuningJob.NatBase).ASATwice;
                    }
                    else
                    {
                        TuningObjects.PIXNatACL = ((NATTuningCiscoPIX)tuningJob.NatBase).PIXNatACL;
                        TuningObjects.PIXNatIF = ((NATTuningCiscoPIX)tuningJob.NatBase).PIXNatIF;
                        TuningObjects.PIXSource = ((NATTuningCiscoPIX)tuningJob.NatBase).PIXSource;
                        TuningObjects.PIXDestination = ((NATTuningCiscoPIX)tuningJob.NatBase).PIXDestination;
                        TuningObjects.PIXStatic = ((NATTuningCiscoPIX)tuningJob.NatBase).PIXStatic;
                    }
                }

                // The whole TuningObjects is serialized, including any fields left from earlier
                // use that this call did not overwrite.
                strJSON = JsonConvert.SerializeObject(TuningObjects);
            }
            catch(Exception ex)
            {
                // Export failures are logged under the same message text as import failures before
                // being rethrown.
                ConverterManager.Instance.CurrentLogger.Error("Load import file failed: " + ex.Message);
                throw ex;
            }

            return strJSON;
        }
    }
}
