/*
 * Drives the Check Point wizard from start to result. Each test writes object, rulebase and route
 * files into its own temporary folder and hosts a P1WizardPanel in a shown form. It then moves the
 * wizard with GoNext, pumping the message loop until the step changes and the panel leaves its
 * long-running state. It ends by checking the job in ConverterManager.Instance.CurrentConvertJob,
 * the files under the Output folder, and any message forms left open. Open must run first;
 * SetDomainFiles and the panel lookups work only once the wizard has reached the step that shows
 * those controls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DalneTec.Controls;
using DalneTec.Model;
using DevComponents.AdvTree;
using DevComponents.DotNetBar.SuperGrid;
using Xunit;

namespace DalneTec.Tests
{
    /// <summary>
    /// The Check Point wizard, through P1WizardPanel and P1WizardPanelPresenter as MainWindow
    /// starts them, with the engine stand-in and Check Point sources made here.
    /// </summary>
    public class CheckPointTests : IDisposable
    {
        /// <summary>
        /// xunit builds a new instance of the class for each test, so each test gets its own folder
        /// and host form.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "cptests-" + Guid.NewGuid().ToString("N"));
        private readonly Form _host = new Form();

        public CheckPointTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // ToList copies the forms first, because closing a form removes it from
            // Application.OpenForms while the loop would still be walking it; this also closes
            // message forms that a test left open.
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f != _host).ToList())
                form.Close();
            _host.Dispose();
            // The delete is recursive, so it also removes the Output tree the wizard wrote.
            Directory.Delete(_dir, true);
        }

        private string Write(string name, string text)
        {
            string path = Path.Combine(_dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        private static string Gateway(string name, string ip, string intf)
        {
            return ": (" + name + " :type (gateway) :ipaddr (" + ip + ") :interfaces ( : ( :officialname (" + intf + ") :ipaddr (" + ip + ") :netmask (255.255.255.0) ) ) )\n";
        }

        /// <summary>
        /// An objects_5_0.C with the given gateways and a host, and a rulebase with one package.
        /// </summary>
        private string[] Source(string prefix, string package, params string[] gateways)
        {
            // The prefix keeps several sources apart in the one folder, as in "d1-objects_5_0.C"
            // and "d2-objects_5_0.C". The gateways are joined into network_objects next to a fixed
            // host web-1 and a service web-8080, so the objects file still has content when no
            // gateway is given.
            string objects = Write(prefix + "objects_5_0.C", "(\n:network_objects (network_objects\n" + string.Concat(gateways)
                + ": (web-1 :type (host) :ipaddr (10.1.0.10) )\n)\n:services (services\n: (web-8080 :type (Tcp) :port (8080) )\n)\n)\n");
            // The package name follows "##" as written, spaces included. The single rule accepts
            // Any to web-1 on web-8080 and installs on Any. The array order, objects first and
            // rulebase second, is the row order SetDomainFiles uses.
            string rules = Write(prefix + "rulebases_5_0.fws", "(\n:rule-base (\"##" + package + "\"\n:rule ( :action ( : (accept) ) :src ( : (Any) ) :dst ( : (web-1) ) :services ( : (web-8080) ) :install ( : (Any) ) )\n)\n)\n");
            return new[] { objects, rules };
        }

        private static void PumpUntil(Func<bool> done, string what)
        {
            // Waits at most 60 seconds; after that the Assert fails with a message naming what was
            // awaited.
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "Timed out waiting for " + what);
                // DoEvents runs queued UI messages, so work posted back through the
                // WindowsFormsSynchronizationContext set in Open can finish on this thread; the
                // short sleep keeps the loop from spinning.
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        private P1WizardPanel Open(VendorModels model, GaldaviaModels output)
        {
            // The workers end on the UI thread, as under Application.Run, whether or not an earlier
            // test turned WindowsFormsSynchronizationContext.AutoInstall off. xunit puts its own
            // context back after the test.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // The wizard is hosted and shown before its output folder and the start panel's source
            // and output models are set. The tests expect converted files under _dir/Output.
            var wizard = new P1WizardPanel { Dock = DockStyle.Fill };
            _host.Controls.Add(wizard);
            _host.Show();
            wizard.OutputDir = _dir;
            wizard.pnlStart.VendorModel = model;
            wizard.pnlStart.FTModel = output;
            return wizard;
        }

        private static void Next(P1WizardPanel wizard, P1EditSteps expected)
        {
            // Both conditions must hold: a step change seen while the panel is still in its
            // long-running state is not taken as done. If the wizard never moves, PumpUntil times
            // out with the starting step in its message.
            P1EditSteps step = wizard.CurrentStep;
            wizard.GoNext();
            PumpUntil(() => wizard.CurrentStep != step && !wizard.IsInLongtimeWorkingStatus, "the step after " + step);
            Assert.Equal(expected, wizard.CurrentStep);
        }

        /// <summary>
        /// Types the object and rulebase paths of a domain into its rows of the domain source tree.
        /// </summary>
        private static void SetDomainFiles(P1WizardPanel wizard, string domain, string[] files)
        {
            // advTree1 is private, so it is read by reflection. If no such field exists, GetField
            // returns null and the GetValue call throws.
            var tree = (AdvTree)typeof(P1DomainSourcePanel).GetField("advTree1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wizard.pnlDomainSource);
            // Single throws unless exactly one top-level node carries the domain's text.
            Node node = tree.Nodes.Cast<Node>().Single(n => n.Text == domain);
            for (int i = 0; i < files.Length; i++)
                ((TextBox)node.Nodes[i].Nodes[0].Cells.Cast<Cell>().First(c => c.HostedControl is TextBox).HostedControl).Text = files[i];
        }

        /// <summary>
        /// Depth-first search that tests each control before its children and returns the first
        /// match in Controls order, or null when nothing matches.
        /// </summary>
        private static T Find<T>(Control parent, Func<T, bool> match) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T && match((T)c))
                    return (T)c;
                T found = Find(c, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        private void StepMappingToResult(P1WizardPanel wizard)
        {
            // Allows at most six GoNext calls and then requires the Status step. A wizard that
            // loops between steps fails the final Assert instead of running forever.
            for (int i = 0; i < 6 && wizard.CurrentStep != P1EditSteps.Status; i++)
            {
                if (wizard.CurrentStep == P1EditSteps.InterfaceMapping)
                {
                    // The job's interface mapping is filled in and passed back through
                    // UpdateInterfaceContent before leaving the mapping step.
                    var mapping = ConverterManager.Instance.CurrentConvertJob.InterfaceMappingListDictionary;
                    int port = 1;
                    foreach (Model.InterfaceMapping item in mapping.Values.SelectMany(x => x))
                        item.FGPort = "port" + port++;
                    wizard.UpdateInterfaceContent(mapping);
                }
                P1EditSteps step = wizard.CurrentStep;
                wizard.GoNext();
                PumpUntil(() => wizard.CurrentStep != step && !wizard.IsInLongtimeWorkingStatus, "the step after " + step);
            }
            Assert.Equal(P1EditSteps.Status, wizard.CurrentStep);
        }

        [Fact]
        public void SmartCenterFirewallWithRouteFileConvertsToTheResult()
        {
            string[] source = Source("sc-", "Standard", Gateway("gw-a", "192.0.2.1", "eth0"), Gateway("gw-b", "198.51.100.1", "eth1"));
            string route = Write("gw-b.route", "10.20.0.0  198.51.100.254  255.255.0.0  UG  0 0 0 eth1\n");
            P1WizardPanel wizard = Open(VendorModels.SmartCenter, GaldaviaModels.LORNELIO);
            Next(wizard, P1EditSteps.DomainSource);
            SetDomainFiles(wizard, "SmartCenter", source);
            Next(wizard, P1EditSteps.DomainPolicySelection);
            Assert.Equal(new[] { "Standard" }, wizard.GetDomainSelectedPolicyPackage()["SmartCenter"]);
            Next(wizard, P1EditSteps.FirewallSelection);

            // The firewall panel's controls are found by their text or Name: the gateway check
            // box, the route file box, and the VDOM map check box and name.
            Find<CheckBox>(wizard.pnlFirewall, c => c.Text == "gw-b").Checked = true;
            Find<TextBox>(wizard.pnlFirewall, t => t.Name == "txtRouteFile").Text = route;
            Find<CheckBox>(wizard.pnlFirewall, c => c.Name == "chkVdomMap").Checked = true;
            Find<TextBox>(wizard.pnlFirewall, t => t.Name == "txtVDOM").Text = "vd1";
            Next(wizard, P1EditSteps.InterfaceMapping);
            StepMappingToResult(wizard);

            var job = (CheckpointConvertJob)ConverterManager.Instance.CurrentConvertJob;
            Assert.Equal(new[] { "gw-b" }, job.ResolvedFirewalls);
            Assert.Equal(new[] { "Standard" }, job.ResolvedPolicyPackages);
            Assert.Contains(job.RouteResolveList.Values.SelectMany(r => r), r => r.Network == "10.20.0.0" && r.Gateway == "198.51.100.254");
            string output = Path.Combine(_dir, "Output");
            Assert.Contains("edit \"vd1\"", File.ReadAllText(Path.Combine(output, "gw-b", "LORNELIO", "converted.conf")));
            // Only the ticked gateway gw-b is converted, so no output folder exists for gw-a.
            Assert.False(Directory.Exists(Path.Combine(output, "gw-a")));
        }

        [Fact]
        public void MappingGridOffersTheFirewallThatIsConverted()
        {
            string[] source = Source("sc-", "Standard", Gateway("gw-a", "192.0.2.1", "eth0"), Gateway("gw-b", "198.51.100.1", "eth1"));
            P1WizardPanel wizard = Open(VendorModels.SmartCenter, GaldaviaModels.LORNELIO);
            Next(wizard, P1EditSteps.DomainSource);
            SetDomainFiles(wizard, "SmartCenter", source);
            Next(wizard, P1EditSteps.DomainPolicySelection);
            Next(wizard, P1EditSteps.FirewallSelection);

            // The route map keeps gw-a, ticked when its route file was typed, so gw-a is converted.
            Find<CheckBox>(wizard.pnlFirewall, c => c.Text == "gw-a").Checked = true;
            Find<TextBox>(wizard.pnlFirewall, t => t.Name == "txtRouteFile").Text = Write("gw-a.route", "10.20.0.0  192.0.2.254  255.255.0.0  UG  0 0 0 eth0\n");
            Find<CheckBox>(wizard.pnlFirewall, c => c.Text == "gw-b").Checked = true;
            Next(wizard, P1EditSteps.InterfaceMapping);

            // gw-b was ticked after the route file was typed, yet only gw-a is resolved.
            Assert.Equal(new[] { "gw-a" }, ((CheckpointConvertJob)ConverterManager.Instance.CurrentConvertJob).ResolvedFirewalls);
            var grid = Find<SuperGridControl>(wizard.pnlInterface, g => g.Name == "sgdInterface");
            // Top-level rows are GridGroups holding GridRows; only gw-a's interface eth0 may be
            // offered. Cast throws if a top-level row is not a GridGroup.
            Assert.Equal(new[] { "eth0" }, grid.PrimaryGrid.Rows.Cast<GridGroup>().SelectMany(g => g.Rows.Cast<GridRow>()).Select(r => r.Cells["sColInterfaceName"].Value as string));
        }

        [Fact]
        public void PolicyPackageWithASpaceInItsNameIsConverted()
        {
            // A package name with a space has to survive from the rulebase header through policy
            // selection into ResolvedPolicyPackages and the output.
            string[] source = Source("sc-", "Corp Policy", Gateway("gw-a", "192.0.2.1", "eth0"));
            P1WizardPanel wizard = Open(VendorModels.SmartCenter, GaldaviaModels.LORNELIO);
            Next(wizard, P1EditSteps.DomainSource);
            SetDomainFiles(wizard, "SmartCenter", source);
            Next(wizard, P1EditSteps.DomainPolicySelection);
            Assert.Equal(new[] { "Corp Policy" }, wizard.GetDomainSelectedPolicyPackage()["SmartCenter"]);
            Next(wizard, P1EditSteps.FirewallSelection);
            Next(wizard, P1EditSteps.InterfaceMapping);
            StepMappingToResult(wizard);

            Assert.Equal(new[] { "Corp Policy" }, ((CheckpointConvertJob)ConverterManager.Instance.CurrentConvertJob).ResolvedPolicyPackages);
            Assert.Contains("set dstaddr \"web-1\"", File.ReadAllText(Path.Combine(_dir, "Output", "gw-a", "LORNELIO", "converted.conf")));
        }

        [Fact]
        public void UnreadableRouteFileKeepsTheFirewallStepWithTheEnginesMessage()
        {
            string[] source = Source("sc-", "Standard", Gateway("gw-a", "192.0.2.1", "eth0"));
            P1WizardPanel wizard = Open(VendorModels.SmartCenter, GaldaviaModels.LORNELIO);
            Next(wizard, P1EditSteps.DomainSource);
            SetDomainFiles(wizard, "SmartCenter", source);
            Next(wizard, P1EditSteps.DomainPolicySelection);
            Next(wizard, P1EditSteps.FirewallSelection);
            // Points at a route file that is never written.
            Find<TextBox>(wizard.pnlFirewall, t => t.Name == "txtRouteFile").Text = Path.Combine(_dir, "missing.route");
            wizard.GoNext();
            // Next cannot be used here because the step is expected to stay put. The wait ends
            // once the work stops and the job's result is anything other than Succeed.
            PumpUntil(() => !wizard.IsInLongtimeWorkingStatus && ConverterManager.Instance.CurrentConvertJob.CurrentResult.OperationStatus != ConvertOperationStatus.Succeed, "the route parse");
            // A few more passes of the message loop let queued messages, such as the error form,
            // appear before the checks run.
            for (int i = 0; i < 20; i++)
                Application.DoEvents();

            Assert.Equal(P1EditSteps.FirewallSelection, wizard.CurrentStep);
            string message = ConverterManager.Instance.CurrentConvertJob.CurrentResult.ErrorMessage;
            Assert.Contains("missing.route", message);
            // The job's error message must appear word for word as a Label on some open form.
            Assert.Contains(Application.OpenForms.Cast<Form>(), f => Find<Label>(f, l => l.Text == message) != null);
        }

        [Theory]
        [InlineData(GaldaviaModels.FMGR)]
        [InlineData(GaldaviaModels.LORNELIO)]
        public void Provider1ConvertsGlobalPolicyAndEachDomain(GaldaviaModels outputModel)
        {
            // One MDS, mds-1, with two cma objects under it for domain-1 and domain-2, both of
            // which have the global policy assigned.
            string mds = Write("mdss.C", "(\n: (mds-1 :type (mds) :ipaddr (192.0.2.200) )\n)\n");
            string mdsObjects = Write("mds-objects_5_0.C", "(\n:network_objects (network_objects\n"
                + ": (d1_Management_Server :type (cma) :ipaddr (192.0.2.201) :mds (mds-1) :customer (domain-1) )\n"
                + ": (d2_Management_Server :type (cma) :ipaddr (192.0.2.202) :mds (mds-1) :customer (domain-2) )\n)\n)\n");
            string assign = Write("customers.C", "(\n: (domain-1 :global_policy (assigned) )\n: (domain-2 :global_policy (assigned) )\n)\n");
            // The global source has no gateways, only the fixed host and rule.
            string[] global = Source("global-", "GlobalRules");
            string[] domain1 = Source("d1-", "D1Policy", Gateway("gw-1", "192.0.2.1", "eth0"));
            string[] domain2 = Source("d2-", "D2Policy", Gateway("gw-2", "198.51.100.1", "eth0"));

            P1WizardPanel wizard = Open(VendorModels.Provider1, outputModel);
            Next(wizard, P1EditSteps.MDSSource);
            // The MDS and global policy paths are set through the wizard's properties rather than
            // through its text boxes.
            wizard.MDSFilePath = mds;
            wizard.MDSObjectFilePath = mdsObjects;
            wizard.GlobalPolicyAssignFilePath = assign;
            wizard.GlobalPolicyObjectFilePath = global[0];
            wizard.GlobalPolicyRulebaseFilePath = global[1];
            Next(wizard, P1EditSteps.MDSSelection);
            Assert.Equal("mds-1", wizard.SelectedMDS);
            Next(wizard, P1EditSteps.GlobalPolicySelection);
            Assert.Equal(new[] { "GlobalRules" }, wizard.GetGlobalSelectedPolicyPackage());
            Next(wizard, P1EditSteps.DomainSource);
            SetDomainFiles(wizard, "domain-1", domain1);
            SetDomainFiles(wizard, "domain-2", domain2);
            Next(wizard, P1EditSteps.DomainPolicySelection);
            // Provider1 runs from policy selection straight to Status, with no firewall or
            // interface mapping step.
            Next(wizard, P1EditSteps.Status);

            // Each of Global, domain-1 and domain-2 must have at least one .conf file somewhere
            // under Output/Provider1/<domain>.
            string output = Path.Combine(_dir, "Output", "Provider1");
            foreach (string domain in new[] { "Global", "domain-1", "domain-2" })
                Assert.NotEmpty(Directory.GetFiles(Path.Combine(output, domain), "*.conf", SearchOption.AllDirectories));
            var job = (CheckpointConvertJob)ConverterManager.Instance.CurrentConvertJob;
            Assert.Equal(new[] { "Global", "domain-1", "domain-2" }, job.CurrentDomainCol);
            // The report tabs read their pages under the job's output folder.
            Assert.True(File.Exists(Path.Combine(job.OutputDir.Replace('\\', '/'), "html", "report-unconverted.html")), job.OutputDir);
        }

        [Fact]
        public void MissingDomainFileIsRefusedWithTheCodesMessage()
        {
            string[] source = Source("sc-", "Standard", Gateway("gw-a", "192.0.2.1", "eth0"));
            P1WizardPanel wizard = Open(VendorModels.SmartCenter, GaldaviaModels.LORNELIO);
            Next(wizard, P1EditSteps.DomainSource);
            // The objects file exists but the rulebase path does not.
            SetDomainFiles(wizard, "SmartCenter", new[] { source[0], Path.Combine(_dir, "missing.fws") });
            wizard.GoNext();
            // One pass of the message loop is enough here, because the refusal comes without
            // long-running work: the step stays, the panel is not working, and a form shows
            // Constants.MESSAGE_WARNING_INVALID_FILE.
            Application.DoEvents();

            Assert.Equal(P1EditSteps.DomainSource, wizard.CurrentStep);
            Assert.False(wizard.IsInLongtimeWorkingStatus);
            Assert.Contains(Application.OpenForms.Cast<Form>(), f => Find<Label>(f, l => l.Text == Constants.MESSAGE_WARNING_INVALID_FILE) != null);
        }
    }
}
