/*
 * Base of the two wizard pages: AddFrame builds the title, content area, progress panel and button
 * bar, ShowPanel swaps a step's panel into the content area, and the busy flag switches between
 * content and progress. AddFrame must run before ShowPanel or the busy setter, as both use the
 * controls it creates. The public view members mostly pass values to and from the step panels
 * through OnUi, so a caller off the UI thread is marshalled through Invoke and waits for the
 * result. The step panel fields are not created here, yet the view members dereference them, so a
 * subclass must set them first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DalneTec.Model;
using DalneTec.Utils;

namespace DalneTec.Controls
{
    /// <summary>
    /// What the two wizard pages (MainWizardPanel and the Check Point P1WizardPanel) share: the
    /// step panels both show, the busy state with the progress panel, and the view members that
    /// only hand values to and from those panels, on the UI thread.
    /// </summary>
    public abstract class WizardPanelBase : UserControl
    {
        internal StartOptionPanel pnlStart;
        internal ConversionFullOptionPanel pnlFullOption;
        internal InterfaceMappingPanel pnlInterface;
        internal VInterfaceMappingPanel pnlVInterface;
        internal RoutePanel pnlRoute;
        internal VPNPanel pnlVPN;
        internal ResultStatusPanel pnlStatus;
        protected LongTimeTaskPanel pnlLongTask;
        protected Panel pnlContent;
        protected Label lblTitle;
        protected Button btnBack;
        protected Button btnNext;
        /// <summary>
        /// Set only by SetBusy; the property getter returns it without going through the UI thread.
        /// </summary>
        protected bool _isBusy;

        /// <summary>Enables the step buttons for the current step and busy state.</summary>
        protected abstract void UpdateButtons();

        /// <summary>Moves on once the presenter's long operation has ended.</summary>
        protected abstract void OnOperationDone();

        /// <summary>
        /// Wired to the Next button in AddFrame, as GoBack is to the Back button.
        /// </summary>
        internal abstract void GoNext();

        internal abstract void GoBack();

        /// <summary>
        /// The title, the place for a step's panel, the progress panel and the Home, Back and Next
        /// buttons.
        /// </summary>
        protected void AddFrame()
        {
            // Both this panel and pnlContent fill the same area; SetBusy keeps exactly one of them
            // visible.
            pnlLongTask = new LongTimeTaskPanel { Dock = DockStyle.Fill, Visible = false };
            lblTitle = new Label { Dock = DockStyle.Top, Height = 36, Font = new Font("Arial", 12F, FontStyle.Bold), TextAlign = ContentAlignment.MiddleLeft };
            pnlContent = new Panel { Dock = DockStyle.Fill };
            btnBack = new Button { Text = "Back", Width = 90 };
            btnNext = new Button { Text = "Next", Width = 90 };
            var btnHome = new Button { Text = "Home", Width = 90 };
            btnBack.Click += (s, e) => GoBack();
            btnNext.Click += (s, e) => GoNext();
            btnHome.Click += (s, e) => WindowManager.MainWindow.ShowHome();
            // With right-to-left flow, Next, added first, sits at the right edge, then Back, then
            // Home.
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
            bar.Controls.AddRange(new Control[] { btnNext, btnBack, btnHome });

            // WinForms docks the last-added controls first, so the title and button bar claim
            // their edges before the two Fill panels take the space left between them.
            Controls.Add(pnlContent);
            Controls.Add(pnlLongTask);
            Controls.Add(bar);
            Controls.Add(lblTitle);
            Font = new Font("Arial", 9F);
        }

        /// <summary>Shows a step's panel under its title.</summary>
        protected void ShowPanel(Control panel, string title)
        {
            // Clear detaches the previous step's panel without disposing it, so the same instance
            // can be shown again.
            pnlContent.Controls.Clear();
            panel.Dock = DockStyle.Fill;
            pnlContent.Controls.Add(panel);
            lblTitle.Text = title;
            UpdateButtons();
        }

        #region Thread helpers
        protected T OnUi<T>(Func<T> func)
        {
            // Invoke blocks the worker until func has run on the UI thread and returns its result,
            // which is cast back to T.
            return InvokeRequired ? (T)Invoke(func) : func();
        }

        protected void OnUi(Action action)
        {
            if (InvokeRequired)
                Invoke(action);
            else
                action();
        }
        #endregion

        public bool IsInLongtimeWorkingStatus
        {
            get { return _isBusy; }
            // Marshalled because the presenter may change the busy state from its worker thread.
            set { OnUi(() => SetBusy(value)); }
        }

        private void SetBusy(bool busy)
        {
            _isBusy = busy;
            pnlContent.Visible = !busy;
            pnlLongTask.Visible = busy;
            // The progress timer runs only while busy: it starts on true and stops on false.
            if (busy)
                pnlLongTask.StartTimer();
            else
            {
                pnlLongTask.StopTimer();
                // After the presenter's completion handler, which may start the next phase itself.
                BeginInvoke(new Action(OnOperationDone));
            }
            // Runs last so UpdateButtons sees the new _isBusy.
            UpdateButtons();
        }

        /// <summary>
        /// Plain stored flags; nothing in this class reads them or changes a panel because of them.
        /// </summary>
        public bool IsRouteButtonVisible { get; set; }
        public bool IsPhysicalInterfacebuttonAvailable { get; set; }
        public bool IsVLanButtonAvailable { get; set; }
        public bool isVPNbuttonAvailable { get; set; }
        public bool IsVInterfaceButtonAvailable { get; set; }

        public void UpdateInterfaceContent(Dictionary<string, List<InterfaceMapping>> rowList)
        {
            OnUi(() => pnlInterface.UpdateInterfaceContent(rowList));
        }

        public void UpdateVlanContent(Dictionary<string, List<VLanLoopback>> rowList)
        {
            // VLAN rows go to the same pnlVInterface panel as the virtual interface rows.
            UpdateVInterfaceContent(rowList);
        }

        public void UpdateVInterfaceContent(Dictionary<string, List<VLanLoopback>> rowList)
        {
            OnUi(() => pnlVInterface.UpdateVirtualInterfaceContent(rowList));
        }

        public void UpdateRouteContent(Dictionary<string, List<Route>> rowList)
        {
            OnUi(() => pnlRoute.UpdateRouteContent(rowList));
        }

        public void UpdateVpnContent(Dictionary<string, List<VPN>> rowList)
        {
            OnUi(() => pnlVPN.UpdateVpnContent(rowList));
        }

        public Dictionary<string, List<RouteResolve>> GetRouteList()
        {
            // The getter waits until the route panel has been read on the UI thread.
            return OnUi(() => pnlRoute.GetRouteList());
        }

        public Dictionary<string, List<VPNResolve>> GetVPNList()
        {
            return OnUi(() => pnlVPN.GetVPNList());
        }

        public void ShowErrorMessaage(string p)
        {
            // Callable from any thread; the notification is always raised on the UI thread.
            OnUi(() => WindowManager.ShowNotificationWarning(this, p));
        }

        public void ShowInfoMessaage(string msg)
        {
            OnUi(() => WindowManager.ShowNotificationWarning(this, msg));
        }

        /// <summary>
        /// These option getters read pnlStart on the calling thread, whereas the three model
        /// getters below go through OnUi.
        /// </summary>
        public bool DiscardUnreferencedObj { get { return pnlStart.DiscardUnreferencedObj; } }
        public bool SetSourceComment { get { return pnlStart.SetSourceComment; } }
        public bool RestrictedAddressMatch { get { return pnlStart.RestrictedAddressMatch; } }
        public bool EnableVPNQuickSelector { get { return pnlStart.EnableVPNQuickSelector; } }
        public bool UseTableSizeFor1200DAndAbove { get { return pnlStart.UseTableSizeFor1200DAndAbove; } }
        /// <summary>
        /// OutputDir and the Checkpoint values are stored here and are not tied to any panel.
        /// </summary>
        public string OutputDir { get; set; }
        public VendorModels VenderModel { get { return OnUi(() => pnlStart.VendorModel); } }
        public GaldaviaModels FTModel { get { return OnUi(() => pnlStart.FTModel); } }
        public GaldaviaOSVersion GaldaviaOSVer { get { return OnUi(() => pnlStart.GaldaviaOSVer); } }
        public int CheckpointFOSYear { get; set; }
        public bool CheckpointConvNetworkObj { get; set; }
        public bool CheckpointConvServices { get; set; }
        public bool CheckpointConvRules { get; set; }
        public bool AutoGenPolicyIntf { get { return pnlStart.AutoGenPolicyIntf; } }

        /// <summary>
        /// Reads and writes the same start-panel option that DiscardUnreferencedObj only reads.
        /// </summary>
        public bool DiscardUnrefFwObj
        {
            get { return pnlStart.DiscardUnreferencedObj; }
            set { pnlStart.DiscardUnreferencedObj = value; }
        }

        public LongTimeTaskPanel getLongTimeTaskPanel()
        {
            // Null until AddFrame has run.
            return pnlLongTask;
        }
    }
}
