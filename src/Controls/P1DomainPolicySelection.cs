/*
 * Shows one P1GlobalPolicySelection per domain, each on a tab named after the domain, and collects
 * the ticked packages back out. UpdateDomainPolicyCollectionSelection must run first: it rebuilds
 * both the tabs and _domains, and GetDomainSelectedPolicyPackage then reads _domains.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DalneTec.Model;

namespace DalneTec.Controls
{
    /// <summary>
    /// Domain policy step: one P1GlobalPolicySelection per parsed domain, each on its own tab.
    /// </summary>
    public class P1DomainPolicySelection : UserControl
    {
        private TabControl tabDomains;
        /// <summary>
        /// Maps each domain name to its tab's selection control. Dictionary.Add throws on a
        /// repeated key, but keys taken from another dictionary are already distinct.
        /// </summary>
        private readonly Dictionary<string, P1GlobalPolicySelection> _domains = new Dictionary<string, P1GlobalPolicySelection>();

        public P1DomainPolicySelection()
        {
            InitializeComponent();
        }

        public void UpdateDomainPolicyCollectionSelection(Dictionary<string, List<CheckPointRuleSetInfo>> domainPolicyCollections)
        {
            // Both the tabs and the map are emptied, so a repeated call shows only the new
            // domains. An empty input leaves no tabs, and GetDomainSelectedPolicyPackage then
            // returns an empty dictionary.
            tabDomains.TabPages.Clear();
            _domains.Clear();
            foreach (var domain in domainPolicyCollections)
            {
                var selection = new P1GlobalPolicySelection { Dock = DockStyle.Fill };
                selection.UpdateCheckpointFirewallSelection(domain.Value);
                var page = new TabPage(domain.Key);
                page.Controls.Add(selection);
                tabDomains.TabPages.Add(page);
                _domains.Add(domain.Key, selection);
            }
        }

        /// <summary>
        /// The ticked policy packages, keyed by domain; every listed domain has an entry.
        /// </summary>
        public Dictionary<string, List<string>> GetDomainSelectedPolicyPackage()
        {
            var result = new Dictionary<string, List<string>>();
            foreach (var domain in _domains)
                result.Add(domain.Key, domain.Value.GetSelectedPolicyCollections());
            return result;
        }

        private void InitializeComponent()
        {
            tabDomains = new TabControl { Name = "tabDomains", Dock = DockStyle.Fill };
            Controls.Add(tabDomains);
            Font = new Font("Arial", 9F);
            Name = "P1DomainPolicySelection";
            Size = new Size(750, 417);
        }
    }
}
