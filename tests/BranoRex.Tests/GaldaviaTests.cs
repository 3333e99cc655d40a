/*
 * Drives the upgrade of the two-VDOM 4.3 configuration onto the 5.4 target in three ways: through
 * the wizard panel hosted in a form, with window messages pumped until each step settles; straight
 * through the conversion job's calls; and through the wizard against a local device process
 * reached over the REST API. The direct runs keep one order: MakeANewConversionJob, source and
 * target paths, flags, OutputDirBase, DoConvertForFirstPhase, an optional InterfaceResolveList,
 * DoLORNELIOConversion, then DoConvertForSecondPhase. Each test instance owns a fresh temporary
 * directory that holds its inputs and its Output tree. The constructor creates that directory, and
 * Dispose removes it together with the host form. Results are read back from
 * Output/fw43.conf/GaldaviaGate/FW43.txt, or from one GaldaviaVdom file per VDOM.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using DalneTec.Controls;
using DalneTec.Model;
using Xunit;

namespace DalneTec.Tests
{
    /// <summary>
    /// The target-OS upgrade (GaldaviaGateConvertJob) through the wizard's steps, from a target
    /// file and from the device stand-in over the REST API (RESTAPIJob).
    /// </summary>
    public class GaldaviaTests : IDisposable
    {
        // A 4.3 configuration with two VDOMs: root holds internal and wan1, dmz holds wan2.
        internal const string Source43 =
@"#config-version=FGT60C-4.03-FW-build0672-130704:opmode=0:vdom=1:user=admin
#conf_file_ver=2938477
#buildno=0672
#global_vdom=1
config vdom
edit root
next
edit dmz
next
end
config global
config system global
    set hostname ""FW43""
    set timezone 04
end
config system interface
    edit ""internal""
        set vdom ""root""
        set ip 192.168.1.99 255.255.255.0
        set allowaccess ping https ssh
        set type physical
    next
    edit ""wan1""
        set vdom ""root""
        set ip 10.0.0.1 255.255.255.0
        set type physical
    next
    edit ""wan2""
        set vdom ""dmz""
        set ip 172.16.0.1 255.255.255.0
        set type physical
    next
end
end
config vdom
edit root
config firewall address
    edit ""lan""
        set subnet 192.168.1.0 255.255.255.0
    next
end
config firewall policy
    edit 1
        set srcintf ""internal""
        set dstintf ""wan1""
        set srcaddr ""lan""
        set dstaddr ""all""
        set action accept
        set schedule ""always""
        set service ""ANY""
        set nat enable
    next
end
end
config vdom
edit dmz
config firewall address
    edit ""web""
        set subnet 172.16.0.10 255.255.255.255
    next
end
end
";

        // The target device's own 5.4 configuration and its ports.
        internal const string Target54 =
@"#config-version=FGT60D-5.04-FW-build1064-160317:opmode=0:vdom=0:user=admin
#conf_file_ver=11547
#buildno=1064
#global_vdom=1
config system global
    set hostname ""FW54""
end
config system interface
    edit ""port1""
        set vdom ""root""
        set type physical
    next
    edit ""port2""
        set vdom ""root""
        set type physical
    next
    edit ""port3""
        set vdom ""root""
        set type physical
    next
end
";

        /// <summary>
        /// xunit builds a new instance for each test, so every test gets its own directory. The "N"
        /// format gives 32 hex digits without hyphens, so written files cannot clash between tests
        /// even though all of them use the name fw43.conf.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "galdaviatests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The wizard needs a parent window that is shown, so that its controls get handles and
        /// Application.DoEvents has messages to deliver.
        /// </summary>
        private readonly Form _host = new Form();

        public GaldaviaTests()
        {
            // Must exist before Write and before the wizard's OutputDir is used.
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // The form goes first, together with the wizard docked in it. Directory.Delete with
            // true then removes the inputs and the whole Output tree; it throws if a file inside
            // is still held open.
            _host.Dispose();
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Overwrites any file of the same name and returns the full path, which the callers hand
        /// to the job or to the wizard as they are.
        /// </summary>
        private string Write(string name, string text)
        {
            string path = Path.Combine(_dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Waits for work that completes through posted messages. Each pass runs
        /// Application.DoEvents so that completions posted to this thread can run, then sleeps 5 ms
        /// so the loop does not spin. After 60 seconds of wall-clock time, measured with
        /// DateTime.Now, the assertion fails with "Timed out waiting for" and the description.
        /// </summary>
        private static void PumpUntil(Func<bool> done, string what)
        {
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "Timed out waiting for " + what);
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Records the current step, asks for the next one, and waits until the step has changed
        /// and the wizard has also left its long-work status. Only then does it assert the step.
        /// When GoNext refuses to move, for example on bad input, this helper waits out the full 60
        /// s before it fails. That is why the checks for failing input call GoNext directly.
        /// </summary>
        private static void Next(MainWizardPanel wizard, EditSteps expected)
        {
            EditSteps step = wizard.CurrentStep;
            wizard.GoNext();
            PumpUntil(() => wizard.CurrentStep != step && !wizard.IsInLongtimeWorkingStatus, "the step after " + step);
            Assert.Equal(expected, wizard.CurrentStep);
        }

        /// <summary>
        /// The wizard as the home tile opens it, on its source step, with the 4.3 source given.
        /// </summary>
        private MainWizardPanel Open(bool device)
        {
            // The workers end on the UI thread, as under Application.Run, whether or not an earlier
            // test turned WindowsFormsSynchronizationContext.AutoInstall off. xunit puts its own
            // context back after the test.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // The wizard is built for Vendors.Garleto and fills the host form.
            var wizard = new MainWizardPanel(Vendors.Garleto) { Dock = DockStyle.Fill };
            _host.Controls.Add(wizard);
            _host.Show();
            // All output lands under _dir, which gives the Output/fw43.conf/... paths that the
            // tests read.
            wizard.OutputDir = _dir;
            // Decides whether the Source step takes the target from a file or from a device login.
            wizard.pnlGaldaviaMode.rbDevice.Checked = device;
            // The wizard opens on the mode step, so one step forward reaches Source before the
            // source path can be given.
            Next(wizard, EditSteps.Source);
            string source = Write("fw43.conf", Source43);
            // The file name matches the path written just before; the output folder is named after
            // it, giving Output/fw43.conf.
            wizard.pnlSource.ConfigFilePath = new ConfigPath { filePath = source, fileName = "fw43.conf" };
            return wizard;
        }

        [Fact]
        public void WizardUpgrades43To54WithMappedPortsAndAnAdditionalRule()
        {
            // File mode: the target comes from FennorenTargetConfigFilePath, set before leaving
            // Source.
            MainWizardPanel wizard = Open(false);
            wizard.FennorenTargetConfigFilePath = Write("fw54.conf", Target54);
            Next(wizard, EditSteps.Partition);
            Next(wizard, EditSteps.InterfaceMapping);
            var job = (GaldaviaGateConvertJob)ConverterManager.Instance.CurrentConvertJob;
            // The port names keep their quotes as they appear in the target file. In the REST
            // test, GetInterfaceListByAPI gives them without quotes.
            Assert.Equal(new[] { "\"port1\"", "\"port2\"", "\"port3\"" }, job.listTargetDevIntfName);
            // Gives each source interface a target port in the order the mappings enumerate: the
            // first gets port1, the second port2, and so on. The three source interfaces exactly
            // use up the three ports. The srcintf assertion below relies on internal coming first.
            int port = 1;
            foreach (InterfaceMapping item in job.InterfaceMappingListDictionary.Values.SelectMany(x => x))
                item.FGPort = job.listTargetDevIntfName[port++ - 1];
            // The edited mapping objects are handed back to the wizard before Next, so the step
            // change works from the edited port choices.
            wizard.UpdateInterfaceContent(job.InterfaceMappingListDictionary);
            Next(wizard, EditSteps.AdditionalRule);
            // The rule points at timezone through its configTrace path. Setting the first grid
            // row's Value cell to "12" afterwards is what the output must follow: timezone 12
            // appears, and 04 does not.
            wizard.pnlRules.AddRule(new AdditionalRule { setKey = "timezone", setValue = "04",
                configTrace = new List<string> { "config global", "config system global", "set timezone 04" } });
            wizard.pnlRules.grdRules.Rows[0].Cells["Value"].Value = "12";
            Next(wizard, EditSteps.Status);
            // The upgrade makes no tuning job and no report, so its result page offers neither.
            Assert.Equal(new[] { "Output Folder" }, wizard.pnlStatus.Controls.OfType<FlowLayoutPanel>().Single().Controls.Cast<Control>().Where(c => c.Visible).Select(c => c.Text));

            // The folder comes from the source file name, and FW43 is the source's hostname.
            string output = File.ReadAllText(Path.Combine(_dir, "Output", "fw43.conf", "GaldaviaGate", "FW43.txt"));
            // The header is the target's, not the source's, so the output is written as a 5.4
            // file.
            Assert.StartsWith("#config-version=FGT60D-5.04-FW-build1064", output);
            Assert.Contains("set timezone 12", output);
            Assert.DoesNotContain("set timezone 04", output);
            // The mapping took effect: internal is gone everywhere and policy 1 now leaves from
            // port1.
            Assert.Contains("set srcintf \"port1\"", output);
            Assert.DoesNotContain("\"internal\"", output);
            // This section appears in neither input, so the upgrade added it for 5.4.
            Assert.Contains("config firewall service category", output);
        }

        [Fact]
        public void SplitVdomsGiveOneRootConfigPerVdom()
        {
            // Same job type as the wizard's, driven without the UI: there are no steps, and no
            // interface mapping is edited.
            var job = (GaldaviaGateConvertJob)ConverterManager.Instance.MakeANewConversionJob(Vendors.Garleto);
            job.SourceConfigFilePath = Write("fw43.conf", Source43);
            job.TargetConfigFilePath = Write("fw54.conf", Target54);
            job.Do435052To54Conversion = true;
            // Splitting writes one file per VDOM under GaldaviaVdom instead of the single
            // GaldaviaGate file.
            job.LORNELIOSplitVdoms = true;
            job.OutputDirBase = Path.Combine(_dir, "Output", "fw43.conf");
            Assert.Equal(ConvertOperationStatus.Succeed, job.DoConvertForFirstPhase(null).OperationStatus);
            // Keys are VDOM names and names carry their quotes, as in the configuration. root maps
            // internal to port1 and dmz maps wan2 to port3; wan1 is left unmapped.
            job.InterfaceResolveList = new Dictionary<string, List<InterfaceResolve>>
            {
                { "root", new List<InterfaceResolve> { new InterfaceResolve { OrigName = "\"internal\"", MapName = "\"port1\"" } } },
                { "dmz", new List<InterfaceResolve> { new InterfaceResolve { OrigName = "\"wan2\"", MapName = "\"port3\"" } } }
            };
            job.DoLORNELIOConversion();
            Assert.Equal(ConvertOperationStatus.Succeed, job.DoConvertForSecondPhase(null).OperationStatus);

            // Each file is named by its VDOM, with no extension. dmz gets its VDOM name as
            // hostname, only its own address web, and no "edit dmz" wrapper line.
            string dmz = File.ReadAllText(Path.Combine(_dir, "Output", "fw43.conf", "GaldaviaVdom", "dmz"));
            Assert.Contains("set hostname \"dmz\"", dmz);
            Assert.Contains("edit \"web\"", dmz);
            Assert.DoesNotContain("edit \"lan\"", dmz);
            Assert.DoesNotContain("edit dmz", dmz);
            string root = File.ReadAllText(Path.Combine(_dir, "Output", "fw43.conf", "GaldaviaVdom", "root"));
            Assert.Contains("edit \"lan\"", root);
            Assert.DoesNotContain("edit \"web\"", root);
        }

        [Fact]
        public void VlanOfAMappedPortAndAnAccentedAliasKeepTheirNames()
        {
            // Two edits to the source: an alias with a non-ASCII letter after internal's
            // allowaccess line, which only internal has, and a VLAN internal.10 on internal,
            // inserted before wan1. The patterns use "\n" line ends.
            string source = Source43.Replace("        set allowaccess ping https ssh\n", "        set allowaccess ping https ssh\n        set alias \"B\u00fcro\"\n")
                .Replace("    edit \"wan1\"\n", "    edit \"internal.10\"\n        set vdom \"root\"\n        set interface \"internal\"\n        set vlanid 10\n        set type vlan\n    next\n    edit \"wan1\"\n");
            var job = (GaldaviaGateConvertJob)ConverterManager.Instance.MakeANewConversionJob(Vendors.Garleto);
            job.SourceConfigFilePath = Write("fw43.conf", source);
            job.TargetConfigFilePath = Write("fw54.conf", Target54);
            job.Do435052To54Conversion = true;
            job.OutputDirBase = Path.Combine(_dir, "Output", "fw43.conf");
            Assert.Equal(ConvertOperationStatus.Succeed, job.DoConvertForFirstPhase(null).OperationStatus);
            job.InterfaceResolveList = new Dictionary<string, List<InterfaceResolve>>
            {
                { "root", new List<InterfaceResolve> { new InterfaceResolve { OrigName = "\"internal\"", MapName = "\"port1\"" } } }
            };
            // Only internal is mapped, to port1, so the VLAN's name must follow its parent:
            // internal.10 becomes port1.10.
            job.DoLORNELIOConversion();
            Assert.Equal(ConvertOperationStatus.Succeed, job.DoConvertForSecondPhase(null).OperationStatus);

            string output = File.ReadAllText(Path.Combine(_dir, "Output", "fw43.conf", "GaldaviaGate", "FW43.txt"));
            Assert.Contains("edit \"port1.10\"", output);
            // The alias is kept byte for byte, so the output keeps its non-ASCII letter.
            Assert.Contains("set alias \"B\u00fcro\"", output);
        }

        [Fact]
        public void GatewayDetectionBecomesTheLinkMonitor()
        {
            // The gwdetect block is inserted before the only "config firewall policy" line, which
            // is in the root VDOM.
            string source = Source43.Replace("config firewall policy\n", "config router gwdetect\n    edit \"wan1\"\n        set server \"10.0.0.254\"\n    next\nend\nconfig firewall policy\n");
            string output = Upgrade43To54(source);
            // Without an interface mapping wan1 keeps its name. The entry is written with edit 0,
            // and the server keeps its quotes.
            Assert.Contains("config system link-monitor\n    edit 0\n", output);
            Assert.Contains("set interface \"wan1\"", output);
            Assert.Contains("set server \"10.0.0.254\"", output);
        }

        [Fact]
        public void MonitorRadiosOfAWtpProfileBecomeSniffers()
        {
            // Both radios of the profile are in monitor mode; each must come out as sniffer with
            // its indentation unchanged.
            string source = Source43.Replace("config firewall policy\n", "config wireless-controller wtp-profile\n    edit \"ap1\"\n        config radio-1\n            set mode monitor\n        end\n        config radio-2\n            set mode monitor\n        end\n    next\nend\nconfig firewall policy\n");
            string output = Upgrade43To54(source);
            Assert.Contains("config radio-1\n            set mode sniffer\n", output);
            Assert.Contains("config radio-2\n            set mode sniffer\n", output);
        }

        [Fact]
        public void WizardChecksTheDeviceLoginAndTakesItsBackupAsTheTarget()
        {
            // The device script serves Target54 from device.conf, with one user and one password.
            // Standard output is redirected so that the test can wait for its first line.
            string target = Write("device.conf", Target54);
            var device = Process.Start(new ProcessStartInfo("python3",
                "\"" + DevicePath() + "\" --config \"" + target + "\" --user admin --password secret")
            { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                // Blocks until the script prints a line. That line is taken as the signal that it
                // is listening before any login is tried.
                device.StandardOutput.ReadLine();
                MainWizardPanel wizard = Open(true);
                // An incomplete IP address: GoNext must stay on Source. GoNext is called here and
                // not Next, which would wait 60 s for a step change.
                wizard.pnlSource.Controls.Find("txtTargetIP", true)[0].Text = "127.0.0.";
                wizard.pnlSource.Controls.Find("txtUserName", true)[0].Text = "admin";
                wizard.GoNext();
                Assert.Equal(EditSteps.Source, wizard.CurrentStep);

                wizard.pnlSource.Controls.Find("txtTargetIP", true)[0].Text = "127.0.0.1";
                wizard.pnlSource.Controls.Find("txtUserName", true)[0].Text = "admin";
                // A wrong password also keeps the Source step, and no API job is left on the
                // current conversion job.
                wizard.pnlSource.Controls.Find("txtPassword", true)[0].Text = "wrong";
                wizard.GoNext();
                Assert.Equal(EditSteps.Source, wizard.CurrentStep);
                Assert.Null(ConverterManager.Instance.CurrentConvertJob.APIJob);

                wizard.pnlSource.Controls.Find("txtPassword", true)[0].Text = "secret";
                // The right password passes the login, and the target then comes from the device
                // instead of a file.
                Next(wizard, EditSteps.Partition);
                // The device's certificate is taken for the connector's own requests only.
                Assert.Null(ServicePointManager.ServerCertificateValidationCallback);
                var job = (GaldaviaGateConvertJob)ConverterManager.Instance.CurrentConvertJob;
                // The version string, the backup text, the hostname and the port list all come
                // from the device over the API. The backup must equal the served file exactly.
                Assert.Equal("v5.4.0", job.APIJob.OSVersion);
                Assert.Equal(Target54, job.APIJob.BackUpConfig());
                Assert.Equal("FW54", job.targetdev.CollectHostname());
                Assert.Equal(new[] { "port1", "port2", "port3" }, job.GetInterfaceListByAPI());
            }
            finally
            {
                // Runs even when an assertion fails. WaitForExit makes sure the process has ended
                // before Dispose deletes the directory holding device.conf.
                device.Kill();
                device.WaitForExit();
            }
        }

        /// <summary>
        /// Upgrades a 4.3 source to the 5.4 target with no interface mapping and returns the output,
        /// with Unix line ends.
        /// </summary>
        private string Upgrade43To54(string source)
        {
            // No InterfaceResolveList is set, so interfaces keep their source names; the
            // link-monitor test relies on wan1.
            var job = (GaldaviaGateConvertJob)ConverterManager.Instance.MakeANewConversionJob(Vendors.Garleto);
            job.SourceConfigFilePath = Write("fw43.conf", source);
            job.TargetConfigFilePath = Write("fw54.conf", Target54);
            job.Do435052To54Conversion = true;
            job.OutputDirBase = Path.Combine(_dir, "Output", "fw43.conf");
            Assert.Equal(ConvertOperationStatus.Succeed, job.DoConvertForFirstPhase(null).OperationStatus);
            job.DoLORNELIOConversion();
            Assert.Equal(ConvertOperationStatus.Succeed, job.DoConvertForSecondPhase(null).OperationStatus);
            // Line ends are normalized to "\n", so the callers' multi-line Contains patterns match
            // whichever line end the writer used.
            return File.ReadAllText(Path.Combine(_dir, "Output", "fw43.conf", "GaldaviaGate", "FW43.txt")).Replace("\r\n", "\n");
        }

        /// <summary>
        /// Climbs from the test binaries' folder until one of its ancestors holds
        /// stubs/device/device.py. If none does, GetDirectoryName of a root gives null and
        /// Path.Combine throws ArgumentNullException.
        /// </summary>
        private static string DevicePath()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "device", "device.py")))
                dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "stubs", "device", "device.py");
        }
    }
}
