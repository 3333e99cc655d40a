/*
 * Drives the conversion wizard end to end on a host form, as the main window starts it. Each step
 * is advanced with Next, and the message loop is pumped until background work ends. Each test gets
 * its own temporary output folder, created in the constructor and deleted in Dispose, so runs
 * never see each other's files. Dialogs are scripted by arming a timer with WhenDialogShows before
 * clicking the button that opens them, because that click blocks until the dialog closes. Results
 * are read back through the shared ConverterManager.Instance.CurrentConvertJob and the files under
 * the Output folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DalneTec.Controls;
using DalneTec.Model;
using DalneTec.Presenter;
using DevComponents.DotNetBar.SuperGrid;
using Xunit;

namespace DalneTec.Tests
{
    /// <summary>
    /// The conversion wizard per vendor, through MainWizardPanel and its presenter as MainWindow
    /// starts them, with the engine stand-in and the bundled demo sources.
    /// </summary>
    public class WizardTests : IDisposable
    {
        /// <summary>
        /// The GUID suffix gives every test instance a folder of its own; xUnit builds a new class
        /// instance for each test, so no two tests write to the same folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "wizardtests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// This form owns the wizard panel added by Open and is disposed with the test.
        /// </summary>
        private readonly Form _host = new Form();

        public WizardTests()
        {
            // Created up front because Open hands this folder to the wizard as its output
            // directory.
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            _host.Dispose();
            // The delete is recursive, so everything the conversion wrote beneath the folder is
            // removed as well.
            Directory.Delete(_dir, true);
        }

        private static string Demo(string name)
        {
            // Demo sources resolve against the test assembly's base directory, so the demo folder
            // must sit beside the test binaries.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "demo", name);
        }

        private static void PumpUntil(Func<bool> done, string what)
        {
            // Polls the condition and pumps messages between checks, so continuations and timers
            // on the UI thread can run; the 60-second deadline turns a hang into a failure that
            // names what was awaited.
            DateTime end = DateTime.Now.AddSeconds(60);
            // The condition is checked first, so one that already holds returns without pumping at
            // all.
            while (!done())
            {
                Assert.True(DateTime.Now < end, "Timed out waiting for " + what);
                Application.DoEvents();
                // The short sleep keeps the poll from spinning a core while it waits.
                Thread.Sleep(5);
            }
        }

        private MainWizardPanel Open(Vendors vendor, VendorModels model, string source)
        {
            // The workers end on the UI thread, as under Application.Run, whether or not an earlier
            // test turned WindowsFormsSynchronizationContext.AutoInstall off.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var wizard = new MainWizardPanel(vendor) { Dock = DockStyle.Fill };
            _host.Controls.Add(wizard);
            // Shows the host so the panel's controls are created and laid out before the wizard is
            // driven.
            _host.Show();
            // The conversion then writes under an Output subfolder here, which
            // AssertOutputAndReport and the VPN test search.
            wizard.OutputDir = _dir;
            wizard.pnlStart.VendorModel = model;
            // Leaving the start step is synchronous, so the source step is asserted at once, with
            // no pumping.
            wizard.GoNext();
            Assert.Equal(EditSteps.Source, wizard.CurrentStep);
            // The Lucent source is a folder and gets an empty file name; every other vendor takes
            // the file name from the path, and an empty path gives an empty name.
            wizard.pnlSource.ConfigFilePath = new ConfigPath { filePath = source, fileName = vendor == Vendors.Lucent ? "" : Path.GetFileName(source) };
            return wizard;
        }

        /// <summary>
        /// Presses Next on every step, giving each physical interface a port, until the result.
        /// </summary>
        private static void StepToResult(MainWizardPanel wizard)
        {
            // Status is the step shown once conversion has finished.
            StepTo(wizard, EditSteps.Status);
        }

        private static void StepTo(MainWizardPanel wizard, EditSteps target)
        {
            // At most 12 presses bounds the walk if a step refuses to advance; the assertion after
            // the loop then reports the step it stopped on.
            for (int i = 0; i < 12 && wizard.CurrentStep != target; i++)
            {
                EditSteps step = wizard.CurrentStep;
                if (step == EditSteps.InterfaceMapping)
                {
                    var mapping = ConverterManager.Instance.CurrentConvertJob.InterfaceMappingListDictionary;
                    // Ports are numbered across all groups in enumeration order, so three
                    // interfaces get port1, port2 and port3, each distinct.
                    int port = 1;
                    foreach (InterfaceMapping item in mapping.Values.SelectMany(x => x))
                        item.FGPort = "port" + port++;
                    // The edited mapping objects are pushed back into the panel before Next, so
                    // the step validates the filled ports.
                    wizard.UpdateInterfaceContent(mapping);
                }
                wizard.GoNext();
                // Both conditions must hold: the step has moved on and no long-running work
                // remains, so the next iteration acts on a settled step.
                PumpUntil(() => wizard.CurrentStep != step && !wizard.IsInLongtimeWorkingStatus, "the step after " + step);
            }
            Assert.Equal(target, wizard.CurrentStep);
        }

        /// <summary>
        /// Acts on the next modal dialog once it is shown.
        /// </summary>
        private static void WhenDialogShows(Action<Form> act)
        {
            // A Windows Forms timer ticks on the UI thread, and a modal dialog's own loop keeps
            // dispatching it, so the callback runs while ShowDialog still blocks the click that
            // opened the dialog.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Takes the first modal open form; this relies on only one modal dialog being open
                // at a time.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (dialog == null)
                    return;
                // The timer stops before the action runs, so the action runs once even if the
                // dialog stays open for a moment.
                timer.Stop();
                act(dialog);
            };
            timer.Start();
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches the whole subtree; Single fails the test if the name is missing or matches
            // more than one control.
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// The converted configuration is in the output folder and the report opens in tabs.
        /// </summary>
        private void AssertOutputAndReport()
        {
            // Output counts only if something other than the HTML report exists; files ending in
            // .html or lying under an html directory are ignored.
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(_dir, "Output"), "*", SearchOption.AllDirectories)
                .Where(f => !f.EndsWith(".html") && !f.Contains(Path.DirectorySeparatorChar + "html" + Path.DirectorySeparatorChar)));
            // A separate result panel and presenter must show at least one tab, and the first
            // tab's text box must be non-blank and not the not-found message.
            var report = new ResultPanel(SlidePanels.MainWizard);
            new ResultPresenter(report).ShowResult();
            TabControl tabs = report.Controls.OfType<TabControl>().Single();
            Assert.NotEmpty(tabs.TabPages.Cast<TabPage>());
            string text = tabs.TabPages[0].Controls.OfType<TextBox>().Single().Text;
            Assert.DoesNotContain("Report not found", text);
            Assert.NotEqual("", text.Trim());
        }

        [Theory]
        [InlineData(Vendors.Cisco, VendorModels.ASA, "cisco-asa.txt")]
        [InlineData(Vendors.Juniper, VendorModels.ScreenOS, "juniper-screenos.txt")]
        [InlineData(Vendors.PAN, VendorModels.PAN, "PAN/pan.xml")]
        [InlineData(Vendors.McAfee, VendorModels.Sidewinder, "mcafee-sidewinder.txt")]
        [InlineData(Vendors.Sonicwall, VendorModels.SonicOS, "sonicwall.exp")]
        [InlineData(Vendors.TippingPoint, VendorModels.TPS, "tippingpoint.txt")]
        public void VendorSourceConvertsThroughEveryStepToTheReport(Vendors vendor, VendorModels model, string sample)
        {
            MainWizardPanel wizard = Open(vendor, model, Demo(sample));
            StepToResult(wizard);

            Assert.Equal(vendor.ToString(), wizard.pnlStatus.GeneralInfo["Vendor"]);
            // Only the visible buttons of the status panel's flow layout are compared, in their
            // layout order.
            Assert.Equal(new[] { "Output Folder", "Tuning", "Report" }, wizard.pnlStatus.Controls.OfType<FlowLayoutPanel>().Single().Controls.Cast<Control>().Where(c => c.Visible).Select(c => c.Text));
            AssertOutputAndReport();
        }

        [Fact]
        public void LucentDeviceAndPartitionsConvert()
        {
            MainWizardPanel wizard = Open(Vendors.Lucent, VendorModels.LucentBrick, Demo("Lucent"));
            // This vendor has an extra Partition step between Source and the later steps.
            wizard.GoNext();
            Assert.Equal(EditSteps.Partition, wizard.CurrentStep);
            wizard.GoNext();
            // Leaving Partition loads the partitions in the background, so the test waits until
            // some are selected and work has ended.
            PumpUntil(() => wizard.GetSelectedPartitionNames().Count > 0 && !wizard.IsInLongtimeWorkingStatus, "the partitions");

            Assert.NotEmpty(wizard.GetLucentPartitionPolicy());
            StepToResult(wizard);
            var job = ConverterManager.Instance.CurrentConvertJob as LucentConvertJob;
            Assert.Equal(wizard.GetVDOMList(), job.FirewallList);
            // Both sides are sorted because only the set of partition names has to match, not
            // their order.
            Assert.Equal(wizard.GetSelectedPartitionNames().OrderBy(x => x), job.LucentPolicyResolve.Keys.OrderBy(x => x));
            AssertOutputAndReport();
        }

        [Fact]
        public void CiscoRouteFileIsImportedAndKept()
        {
            string routeFile = Path.Combine(_dir, "routes.txt");
            // One route is in mask form and one in prefix form; the /16 is expected back as
            // 255.255.0.0.
            File.WriteAllText(routeFile, "S    10.9.9.0 255.255.255.0 [1/0] via 192.168.1.254, inside\nS    10.8.0.0/16 [1/0] via 192.168.1.254, inside\n");
            MainWizardPanel wizard = Open(Vendors.Cisco, VendorModels.ASA, Demo("cisco-asa.txt"));
            wizard.pnlSource.CiscoRouteFile = routeFile;
            StepToResult(wizard);

            // The route file is still on disk after the import.
            Assert.True(File.Exists(routeFile));
            Assert.Contains(ConverterManager.Instance.CurrentConvertJob.RouteList.Values.SelectMany(x => x), r => r.Network == "10.9.9.0");
            Assert.Contains(ConverterManager.Instance.CurrentConvertJob.RouteList.Values.SelectMany(x => x), r => r.Network == "10.8.0.0" && r.NetMask == "255.255.0.0");
        }

        [Fact]
        public void CiscoRouteZipWithAFolderAndNoFolderEntryIsImported()
        {
            string zip = Path.Combine(_dir, "routes.zip");
            // The archive holds only a file entry under routes/ with no separate directory entry;
            // disposing the stream finishes the archive before the wizard reads it.
            using (var stream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(zip)))
            {
                stream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("routes/admin.txt"));
                byte[] text = System.Text.Encoding.ASCII.GetBytes("S    10.9.9.0 255.255.255.0 [1/0] via 192.168.1.254, inside\n");
                stream.Write(text, 0, text.Length);
            }
            MainWizardPanel wizard = Open(Vendors.Cisco, VendorModels.ASA, Demo("cisco-asa.txt"));
            wizard.pnlSource.CiscoRouteFile = zip;
            StepToResult(wizard);

            Assert.Contains(ConverterManager.Instance.CurrentConvertJob.RouteList.Values.SelectMany(x => x), r => r.Network == "10.9.9.0");
        }

        [Fact]
        public void VpnStepWantsTheIsakmpModeAndConvertsIt()
        {
            string source = Path.Combine(_dir, "vpn.txt");
            // A minimal configuration with one crypto map peer and no ISAKMP mode, so the VPN grid
            // shows "?" in column 5.
            File.WriteAllText(source, "ASA Version 9.2(4)\nhostname vpn\ninterface GigabitEthernet0/0\n nameif outside\n ip address 192.0.2.2 255.255.255.0\n"
                + "crypto map out_map 10 set peer 198.51.100.7\ncrypto map out_map interface outside\n");
            MainWizardPanel wizard = Open(Vendors.Cisco, VendorModels.ASA, source);
            StepTo(wizard, EditSteps.VPN);
            DataGridView grid = wizard.pnlVPN.Controls.OfType<DataGridView>().Single();
            Assert.Equal("?", grid.Rows[0].Cells[5].Value);

            // Next is refused while the mode is still "?", so the wizard stays on the VPN step
            // until the cell is filled.
            wizard.GoNext();
            Assert.Equal(EditSteps.VPN, wizard.CurrentStep);
            grid.Rows[0].Cells[5].Value = "aggressive";
            StepToResult(wizard);
            // Single also requires exactly one converted.conf in the output tree.
            string conf = Directory.GetFiles(Path.Combine(_dir, "Output"), "converted.conf", SearchOption.AllDirectories).Single();
            Assert.Contains("set mode aggressive", File.ReadAllText(conf));
        }

        [Fact]
        public void InterfaceMappingRowsAreDeletedAddedAndEdited()
        {
            MainWizardPanel wizard = Open(Vendors.Cisco, VendorModels.ASA, Demo("cisco-asa.txt"));
            StepTo(wizard, EditSteps.InterfaceMapping);
            SuperGridControl grid = Find<SuperGridControl>(wizard.pnlInterface, "sgdInterface");
            // Flattens the rows of every group and is called again after each action to read the
            // current rows.
            Func<List<GridRow>> rows = () => grid.PrimaryGrid.Rows.Cast<GridGroup>().SelectMany(g => g.Rows.Cast<GridRow>()).ToList();
            int count = rows().Count;
            GridRow first = rows()[0];
            string name = first.Cells["sColInterfaceName"].Value as string;

            // Delete, like Edit later, acts on the selected row.
            first.IsSelected = true;
            Find<Button>(wizard.pnlInterface, "btnDelete").PerformClick();
            Assert.Equal(count - 1, rows().Count);

            // Armed before the Add click, because that click blocks until the dialog closes.
            WhenDialogShows(dialog =>
            {
                Find<ComboBox>(dialog, "cmbVdom").SelectedIndex = 0;
                // Picks the interface just deleted, so the later lookup by name finds exactly one
                // row for it.
                Find<ComboBox>(dialog, "cmbInterface").SelectedItem = name;
                Find<ComboBox>(dialog, "cmbOutsideItf").Text = "port9";
                Find<Button>(dialog, "btnOK").PerformClick();
            });
            Find<Button>(wizard.pnlInterface, "btnAdd").PerformClick();
            GridRow added = rows().Single(r => r.Cells["sColInterfaceName"].Value as string == name);
            Assert.Equal("port9", added.Cells["sColInterfacePort"].Value);

            added.IsSelected = true;
            WhenDialogShows(dialog =>
            {
                Find<TextBox>(dialog, "txtAlias").Text = "edited";
                Find<Button>(dialog, "btnOK").PerformClick();
            });
            Find<Button>(wizard.pnlInterface, "btnEdit").PerformClick();
            Assert.Equal("edited", added.Cells["sColInterfaceAlias"].Value);
            // An edit updates both the grid cell and the InterfaceMapping held in the row's Tag.
            Assert.Equal("edited", (added.Tag as InterfaceMapping).Alias);
        }

        [Fact]
        public void VlanRowsAreAddedEditedAndDeleted()
        {
            MainWizardPanel wizard = Open(Vendors.Cisco, VendorModels.ASA, Demo("cisco-asa.txt"));
            StepTo(wizard, EditSteps.VInterfaceMapping);
            SuperGridControl grid = Find<SuperGridControl>(wizard.pnlVInterface, "sgdVInterface");
            Func<List<GridRow>> rows = () => grid.PrimaryGrid.Rows.Cast<GridGroup>().SelectMany(g => g.Rows.Cast<GridRow>()).ToList();
            int count = rows().Count;

            WhenDialogShows(dialog =>
            {
                // The dialog's text boxes carry the same names as the grid's columns.
                Find<TextBox>(dialog, "sColInterfacePort").Text = "port1.77";
                Find<TextBox>(dialog, "sColVlanName").Text = "vlan77";
                Find<TextBox>(dialog, "sColVlanID").Text = "77";
                dialog.AcceptButton.PerformClick();
            });
            Find<Button>(wizard.pnlVInterface, "btnAdd").PerformClick();
            Assert.Equal(count + 1, rows().Count);
            GridRow added = rows().Single(r => r.Cells["sColVlanName"].Value as string == "vlan77");

            added.IsSelected = true;
            WhenDialogShows(dialog =>
            {
                Find<TextBox>(dialog, "sColInterfaceIP").Text = "10.77.0.1";
                dialog.AcceptButton.PerformClick();
            });
            Find<Button>(wizard.pnlVInterface, "btnEdit").PerformClick();
            Assert.Equal("10.77.0.1", added.Cells["sColInterfaceIP"].Value);
            Assert.Equal("10.77.0.1", (added.Tag as VLanLoopback).IP);
            // The new VLAN's port name also appears in the wizard's interface list.
            Assert.Contains(wizard.GetInterfaceList().Values.SelectMany(x => x), i => i.MapName == "port1.77");

            // The added row is still selected, so deleting it brings the count back to its
            // starting value.
            Find<Button>(wizard.pnlVInterface, "btnDelete").PerformClick();
            Assert.Equal(count, rows().Count);
        }

        /// <summary>
        /// Mono's file dialogs are managed forms: the second plain combo box holds the file name.
        /// </summary>
        private static void ChooseFile(string path, string button)
        {
            WhenDialogShows(dialog =>
            {
                // The recursive lambda is declared as null first so its body can call itself; it
                // flattens the control tree depth-first.
                Func<Control, IEnumerable<Control>> all = null;
                all = c => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(all(x)));
                // The exact type match leaves out subclasses of ComboBox.
                all(dialog).Where(c => c.GetType() == typeof(ComboBox)).ElementAt(1).Text = path;
                all(dialog).OfType<Button>().First(b => b.Text == button).PerformClick();
            });
        }

        [Fact]
        public void InterfaceMappingFileIsExportedAndImportedBack()
        {
            MainWizardPanel wizard = Open(Vendors.Cisco, VendorModels.ASA, Demo("cisco-asa.txt"));
            StepTo(wizard, EditSteps.InterfaceMapping);
            var mapping = ConverterManager.Instance.CurrentConvertJob.InterfaceMappingListDictionary;
            foreach (InterfaceMapping item in mapping.Values.SelectMany(x => x))
                item.FGPort = "port7";
            wizard.UpdateInterfaceContent(mapping);
            string file = Path.Combine(_dir, "mapping.txt");

            // Armed before the export click, which opens the save dialog and blocks.
            ChooseFile(file, "Save");
            Find<Button>(wizard.pnlInterface, "btnExportIntfMap").PerformClick();
            Assert.Contains("port7", File.ReadAllText(file));

            // The file is rewritten on disk so the import is seen to take effect: every mapping
            // must then read port8.
            File.WriteAllText(file, File.ReadAllText(file).Replace("port7", "port8"));
            ChooseFile(file, "Open");
            Find<Button>(wizard.pnlInterface, "btnImportIntfMap").PerformClick();
            Assert.All(wizard.GetInterfaceList().Values.SelectMany(x => x), i => Assert.Equal("port8", i.MapName));
        }

        [Fact]
        public void EmptySourcePathIsRefused()
        {
            MainWizardPanel wizard = Open(Vendors.Juniper, VendorModels.JunOS, "");
            wizard.GoNext();
            // A single pump lets the refusal and its warning appear.
            Application.DoEvents();

            Assert.Equal(EditSteps.Source, wizard.CurrentStep);
            Assert.False(wizard.IsInLongtimeWorkingStatus);
            // No source path is recorded, and the warning text shows in one of the open forms.
            Assert.Null(wizard.SourceConfigFilePath);
            Assert.Contains(Application.OpenForms.Cast<Form>().SelectMany(f => f.Controls.Cast<Control>()), c => c.Text == Constants.MESSAGE_WARNING_INVALID_FILE);
        }
    }
}
