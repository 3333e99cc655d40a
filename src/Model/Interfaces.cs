using DalneTec.Model.Tuning;
using DalneTec.View;
using System.Collections.Generic;

namespace DalneTec.Model
{
    /// <summary>
    /// Contract for one conversion job: per-key dictionaries of mappings, routes, VPNs and
    /// assignments, output directory settings, and conversion run as three phase methods. The first
    /// two phases take the selected VDOM names, the third takes a tuning job, and each returns an
    /// IConvertResult that CurrentResult can hold. A group of resolve dictionaries and Keep methods
    /// carries edits made in the editing screens back into the job. Status getters and setters let
    /// the user interface poll progress and display text while the engine runs.
    /// </summary>
    public interface IConvertJob
    {
        Dictionary<string, List<InterfaceMapping>> InterfaceMappingListDictionary { get; set; }
        Dictionary<string, List<VLanLoopback>> VLanLoopbackListDictionary { get; set; }
        /// <summary>
        /// Like the other dictionaries here, keyed by a string with a list of entries per key.
        /// </summary>
        Dictionary<string, List<Route>> RouteList { get; set; }
        Dictionary<string, List<VPN>> VPNList { get; set; }
        Dictionary<string, JuniperVRAssignment> JuniperVRAssign { get; set; }
        Dictionary<string, List<LucentPolicyAssignment>> LucentPolicyAssign { get; set; }
        Dictionary<string, string> VDOMMapping { get; set; }
        /// <summary>
        /// Returns a bool so callers can test whether the directory is ready before writing output.
        /// </summary>
        bool PrepareOutputDir(string dirPath);
        string OutputDirBase { get; set; }
        string OutputDir { get; set; }
        string OutputSubDir { get; set; }
        IConvertResult DoConvertForFirstPhase(List<string> selectedVDOM);
        IConvertResult DoConvertForSecondPhase(List<string> selectedVDOM);
        IConvertResult DoConvertForThirdPhase(ITuningJob tuningJob);
        IConvertResult CurrentResult { get; set; }
        string ReadResolvedJson();

        #region These are for Edit Collector
        /// <summary>
        /// Two overloads record an interface mapping for a named firewall, one from separate names
        /// and one from a whole InterfaceMapping.
        /// </summary>
        void KeepInterfaceMapping(string orgInterface, string fgInterface, string firewall);
        void KeepInterfaceMapping(InterfaceMapping NewSetting, string Firewall);
        void KeepModifiedRouteList(Dictionary<string, List<RouteResolve>> rList);
        Dictionary<string, List<InterfaceMappingResolve>> LogicalInterfaceResolveList { get; set; }
        Dictionary<string, List<InterfaceMappingResolve>> PhysicalInterfaceResolveList { get; set; }
        Dictionary<string, List<InterfaceResolve>> InterfaceResolveList { get; set; }
        Dictionary<string, List<RouteResolve>> RouteResolveList { get; set; }
        Dictionary<string, List<VPNResolve>> VPNResolveList { get; set; }
        Dictionary<string, List<LucentPolicyResolve>> LucentPolicyResolve { get; set; }
        #endregion

        #region Properties for specific vendors
        /// <summary>
        /// CurrentVendor has no setter here, so implementations decide how the vendor is fixed.
        /// </summary>
        Vendors CurrentVendor { get; }
        VendorModels VenderSeries { get; set; }
        GaldaviaModels GaldaviaOutputModel { get; set; }
        GaldaviaOSVersion GaldaviaOSVer { get; set; }
        bool DiscardUnreferencedObj { get; set; }
        string CurrentFirewall { get; set; }
        bool SetSourceComment { get; }
        bool RestrictedAddressMatch { get; }
        bool AutoGenPolicyIntf { get; }
        #endregion

        #region Properties for job status
        /// <summary>
        /// Progress is an int read and written through paired Get and Set methods rather than a
        /// property.
        /// </summary>
        bool IsEngineRunning();
        string GetConvertJobInfo();
        void SetConvertJobInfo(string strDisplayInfo);
        int GetConversionProgress();
        void SetConversionProgress(int progress);
        string GetConversionOptionsString();
        #endregion
        #region Properties for rest api
        bool EnableCentralNATMerge { get; set; }
        bool EnableVDOM { get; set; }
        RESTAPIJob APIJob { get; set; }
        #endregion
    }

    /// <summary>
    /// Holds a conversion outcome; each cache setter fills the read-only property of the same kind.
    /// </summary>
    public interface IConvertResult
    {
        void SetCachedRawData(string Cache);
        void SetCachedRouteData(string Cache);
        string CacheData { get; }
        string CacheRouteData { get; }
        ConvertOperationStatus OperationStatus { get; }
        string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Vdom is write-only, so implementations only receive the current VDOM name through it.
    /// </summary>
    public interface ITracableNATMerge
    {
        string Vdom { set; }
        void SetData(string currDomain, NATTuningBase data);
        void ClearData();
        void ShowMergeForm(PolicyOrg policy);
    }
}
