/*
 * Extends the main wizard panel with a staged upload flow: path properties hold the selected
 * files, events announce each completed step, and the Update methods fill the next selection list
 * from what was parsed.
 */
using DalneTec.Model;
using System;
using System.Collections.Generic;

namespace DalneTec.View
{
	public interface IP1WizardPanelView : IMainWizardPanelView
	{
		string MDSFilePath { get; set; }
		string MDSObjectFilePath { get; set; }
		string GlobalPolicyObjectFilePath { get; set; }
		string GlobalPolicyRulebaseFilePath { get; set; }
		string GlobalPolicyAssignFilePath { get; set; }
		string SelectedMDS { get; }
		/// <summary>
		/// Get-only, so domain file paths are read from the view, not assigned through this
		/// interface.
		/// </summary>
		Dictionary<string, DomainConfigFilePath> DomainInsideMDSFilePaths { get; }

		/// <summary>
		/// The events follow the upload flow: MDS source, MDS choice, global policy, domain config,
		/// domain policy, then single firewall route and mapping.
		/// </summary>
		event EventHandler MDSSourceUploadedEvent;
		event EventHandler GlobalPolicySelectedEvent;
		event EventHandler MDSSelectedEvent;
		event EventHandler DomainConfigUploadedEvent;
		event EventHandler DomainPolicySelectedEvent;
		event EventHandler SingleFirewallRouteUploadedEvent;
		event EventHandler SingleFirewallMappedEvent;

		void UpdateGolobalPolicySelection(IEnumerable<CheckPointRuleSetInfo> gpCollections);
		void UpdateMDSSelection(IEnumerable<string> mdsNames);
		void UpdateDomainsInSelectedMDS(IEnumerable<string> domainNames);
		void UpdateDomainPolicyCollectionSelection(Dictionary<string, List<CheckPointRuleSetInfo>> domainPolicyCollections);
		void UpdateCheckpointFirewallSelection(IEnumerable<string> rowList, string selected);
		void RouteParseFailed(string message);
		List<string> GetGlobalSelectedPolicyPackage();
		/// <summary>
		/// Global picks come back as one list, domain picks as one list per string key.
		/// </summary>
		Dictionary<string, List<string>> GetDomainSelectedPolicyPackage();
	}
}
