/*
 * Declares a wizard panel: parsed VDOM, interface, VLAN, route, VPN and partition-policy rows are
 * pushed in through the Update methods, and the user's resolved choices are read back through the
 * Get methods. Both directions use string-keyed dictionaries of lists. Read-only flags expose
 * conversion options, while paths, the status and button flags, and the Checkpoint options can
 * also be set.
 */
using DalneTec.Model;
using System.Collections.Generic;


namespace DalneTec.View
{
	public interface IMainWizardPanelView
	{
		bool IsInLongtimeWorkingStatus { get; set; }
		bool IsRouteButtonVisible { get; set; }
		bool IsPhysicalInterfacebuttonAvailable { get; set; }
		bool IsVLanButtonAvailable { get; set; }
		bool isVPNbuttonAvailable { get; set; }
		bool IsVInterfaceButtonAvailable { get; set; }

		/// <summary>
		/// UpdateVDomContent takes a flat list while the other updates take string-keyed row
		/// groups; GetVdomMapping returns one string per string key.
		/// </summary>
		void UpdateVDomContent(List<string> VList);
		void UpdateInterfaceContent(Dictionary<string, List<InterfaceMapping>> rowList);
		void UpdateVlanContent(Dictionary<string, List<VLanLoopback>> rowList);
		void UpdateVInterfaceContent(Dictionary<string, List<VLanLoopback>> rowList);
		void UpdateRouteContent(Dictionary<string, List<Route>> rowList);
		void UpdateVpnContent(Dictionary<string, List<VPN>> rowList);
		void UpdateLucentPartitionPolicyContent(Dictionary<string, List<LucentPolicyAssignment>> rowList);

		Dictionary<string, string> GetVdomMapping();
		Dictionary<string, List<InterfaceResolve>> GetInterfaceList();
		Dictionary<string, List<RouteResolve>> GetRouteList();
		Dictionary<string, List<VPNResolve>> GetVPNList();
		Dictionary<string, List<LucentPolicyResolve>> GetLucentPartitionPolicy();
		void ShowErrorMessaage(string p);
		void ShowInfoMessaage(string msg);
		void ShowResultStatus();

		/// <summary>
		/// These options have only getters, so this interface lets code read them but never change
		/// them.
		/// </summary>
		bool DiscardUnreferencedObj { get; }
        bool SetSourceComment { get; }
		bool RestrictedAddressMatch { get; }
		bool EnableCentralNATMerge { get; }
		bool EnableVPNQuickSelector { get; }
		bool EnableLucentHostBehindZone { get; }
		bool EnableCiscoPolicyReviewMemo { get; }
		bool EnableJuniperPolicyReviewMemo { get; }
		bool EnableLucentZoneRuleSetMerge { get; }
		bool EnableLucentAdministrativeZone { get; }
		bool EnableVDOM { get; }
		bool UseTableSizeFor1200DAndAbove { get; }
		bool CiscoASAAfter83 { get; }

		/// <summary>
		/// Unlike the option flags, paths can be written as well as read.
		/// </summary>
		ConfigPath SourceConfigFilePath { get;  set; }
		string OutputDir { get;  set; }
		VendorModels VenderModel { get; }
		GaldaviaModels FTModel { get; }
		GaldaviaOSVersion GaldaviaOSVer { get; }

		//CP-late-binding
		int CheckpointFOSYear { get; set; }

		bool CheckpointConvNetworkObj { get; set; }

		bool CheckpointConvServices { get; set; }

		bool CheckpointConvRules { get; set; }

		bool AutoGenPolicyIntf { get; }

		bool CheckpointConvIntfComment { get; set; }

		bool CheckpointConvAddrComment { get; set; }

		bool CheckpointConvServComment { get; set; }

		bool DiscardUnrefFwObj { get; set; }



	}

}
