/*
 * Presents a finished conversion in three tabs, each filled from a property the presenter sets.
 * GeneralInfo gives key and value rows, AttentionList a four-level tree, and SummaryStatisticList
 * rows with two counts. The navigation buttons only raise events carrying the page the wizard came
 * from and leave the move to subscribers. Report and Tuning are shown or hidden each time the
 * panel's visibility changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DalneTec.Model;
using DalneTec.View;

namespace DalneTec.Controls
{
    /// <summary>
    /// Wizard status step after a conversion: general information, the warnings of the conversion
    /// log and the object statistics (source count, converted count), with buttons to the report,
    /// to tuning and to the output folder. Filled by ResultStatusPresenter.
    /// </summary>
    public class ResultStatusPanel : UserControl, IResultStatusView
    {
        private readonly SlidePanels _from;
        private ListView lvGeneral;
        private TreeView tvAttention;
        private ListView lvStatistic;
        private Button btnReport;
        private Button btnTuning;
        private Dictionary<string, string> _generalInfo;
        /// <summary>
        /// Keyed by domain, then message kind, then the source the messages came from; the
        /// innermost list holds the messages.
        /// </summary>
        private Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>> _attentionList;
        /// <summary>
        /// Object name mapped to (source count, converted count).
        /// </summary>
        private Dictionary<string, KeyValuePair<int, int>> _statisticList;

        public event EventHandler<SlideEventArgs> GotoResultEvent;
        public event EventHandler<SlideEventArgs> GotoTuningEvent;
        public event EventHandler<SlideEventArgs> GotoOutputEvent;

        public ResultStatusPanel(SlidePanels from)
        {
            _from = from;
            InitializeComponent();
        }

        public Dictionary<string, string> GeneralInfo
        {
            get { return _generalInfo; }
            set
            {
                _generalInfo = value;
                lvGeneral.Items.Clear();
                // Each setter clears the earlier rows before adding the new ones, so an empty
                // dictionary leaves the view empty.
                foreach (var pair in value)
                    lvGeneral.Items.Add(new ListViewItem(new[] { pair.Key, pair.Value }));
            }
        }

        public Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>> AttentionList
        {
            get { return _attentionList; }
            set
            {
                _attentionList = value;
                tvAttention.Nodes.Clear();
                foreach (var domain in value)
                {
                    TreeNode domainNode = tvAttention.Nodes.Add(domain.Key);
                    foreach (var kind in domain.Value)
                    {
                        TreeNode kindNode = domainNode.Nodes.Add(kind.Key);
                        foreach (var from in kind.Value)
                        {
                            // A source node shows its message count, such as "ACL (3)" for three
                            // messages, which are its children.
                            TreeNode fromNode = kindNode.Nodes.Add(from.Key + " (" + from.Value.Count + ")");
                            foreach (string msg in from.Value)
                                fromNode.Nodes.Add(msg);
                        }
                    }
                }
            }
        }

        public Dictionary<string, KeyValuePair<int, int>> SummaryStatisticList
        {
            get { return _statisticList; }
            set
            {
                _statisticList = value;
                lvStatistic.Items.Clear();
                foreach (var pair in value)
                    lvStatistic.Items.Add(new ListViewItem(new[] { pair.Key, pair.Value.Key.ToString(), pair.Value.Value.ToString() }));
            }
        }

        /// <summary>
        /// Tuning opens the current domain's tuning job and Report the pages written from it, so a
        /// job that made none (the Galdavia upgrade) is offered neither.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Both buttons show only when the current domain is one of the domains the manager
            // lists.
            btnTuning.Visible = btnReport.Visible = ConverterManager.Instance.GetAllDomains().Contains(ConverterManager.Instance.GetCurrentDomain());
        }

        private void Raise(EventHandler<SlideEventArgs> handler)
        {
            // With no subscriber the click does nothing.
            if (handler != null)
                handler(this, new SlideEventArgs(_from));
        }

        private void InitializeComponent()
        {
            lvGeneral = new ListView { View = System.Windows.Forms.View.Details, Dock = DockStyle.Fill, FullRowSelect = true };
            lvGeneral.Columns.Add("Item", 160);
            lvGeneral.Columns.Add("Value", 400);
            tvAttention = new TreeView { Dock = DockStyle.Fill };
            lvStatistic = new ListView { View = System.Windows.Forms.View.Details, Dock = DockStyle.Fill, FullRowSelect = true };
            lvStatistic.Columns.Add("Object", 200);
            lvStatistic.Columns.Add("Source", 100);
            lvStatistic.Columns.Add("Converted", 100);

            var tabs = new TabControl { Dock = DockStyle.Fill };
            foreach (var page in new[] { Tuple.Create("General", (Control)lvGeneral), Tuple.Create("Attention", (Control)tvAttention), Tuple.Create("Statistics", (Control)lvStatistic) })
            {
                var tab = new TabPage(page.Item1);
                tab.Controls.Add(page.Item2);
                tabs.TabPages.Add(tab);
            }

            btnReport = new Button { Text = "Report", Width = 100 };
            btnTuning = new Button { Text = "Tuning", Width = 100 };
            var btnOutput = new Button { Text = "Output Folder", Width = 100 };
            btnReport.Click += (s, e) => Raise(GotoResultEvent);
            btnTuning.Click += (s, e) => Raise(GotoTuningEvent);
            btnOutput.Click += (s, e) => Raise(GotoOutputEvent);
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            bar.Controls.AddRange(new Control[] { btnOutput, btnTuning, btnReport });

            Controls.Add(tabs);
            Controls.Add(bar);
            Controls.Add(new Label { Text = "Conversion Result", Dock = DockStyle.Top, Height = 30, Font = new Font("Arial", 10F, FontStyle.Bold) });
            Font = new Font("Arial", 9F);
            Name = "ResultStatusPanel";
            Size = new Size(750, 417);
        }
    }
}
