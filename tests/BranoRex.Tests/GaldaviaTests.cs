using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using DalneTec.Model;
using Xunit;

namespace DalneTec.Tests
{
    /// <summary>
    /// The target-OS upgrade (GaldaviaGateConvertJob) from a target file and from the device
    /// stand-in over the REST API (RESTAPIJob), joined as the wizard joins them.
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

        private readonly string _dir = Path.Combine(Path.GetTempPath(), "galdaviatests-" + Guid.NewGuid().ToString("N"));

        public GaldaviaTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private string Write(string name, string text)
        {
            string path = Path.Combine(_dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// A new job as the wizard makes it, parsed from the source and the target file (or the
        /// device, when apiJob is given).
        /// </summary>
        private GaldaviaGateConvertJob Parse(bool split, RESTAPIJob apiJob = null)
        {
            // Made outside xunit's context, which would otherwise wait for the manager's statistics
            // worker.
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            var job = (GaldaviaGateConvertJob)ConverterManager.Instance.MakeANewConversionJob(Vendors.Garleto);
            SynchronizationContext.SetSynchronizationContext(context);
            job.SourceConfigFilePath = Write("fw43.conf", Source43);
            job.TargetConfigFilePath = apiJob == null ? Write("fw54.conf", Target54) : "";
            job.IsAPIMode = apiJob != null;
            job.APIJob = apiJob;
            job.Do435052To54Conversion = true;
            job.LORNELIOSplitVdoms = split;
            job.OutputDirBase = Path.Combine(_dir, "Output", "fw43.conf");
            Assert.Equal(ConvertOperationStatus.Succeed, job.DoConvertForFirstPhase(null).OperationStatus);
            return job;
        }

        private static List<InterfaceResolve> Map(params string[] pairs)
        {
            var list = new List<InterfaceResolve>();
            for (int i = 0; i < pairs.Length; i += 2)
                list.Add(new InterfaceResolve { OrigName = "\"" + pairs[i] + "\"", MapName = "\"" + pairs[i + 1] + "\"" });
            return list;
        }

        [Fact]
        public void Upgrades43To54WithMappedPortsAndAnAdditionalRule()
        {
            GaldaviaGateConvertJob job = Parse(false);
            Assert.Equal(new[] { "root", "dmz" }, job.VdomList);
            Assert.Equal(new[] { "\"port1\"", "\"port2\"", "\"port3\"" }, job.listTargetDevIntfName);

            job.KeepSelectedVDOMList(new List<string> { "root", "dmz" });
            job.InterfaceResolveList = new Dictionary<string, List<InterfaceResolve>>
            {
                { "root", Map("internal", "port1", "wan1", "port2") },
                { "dmz", Map("wan2", "port3") }
            };
            job.DoLORNELIOConversion();
            job.ApplyRuleSet(new List<AdditionalRule>
            {
                new AdditionalRule { actionType = RuleActionType.Modify, setKey = "timezone", setValue = "12",
                    configTrace = new List<string> { "config global", "config system global", "set timezone 04" } }
            });
            Assert.Equal(ConvertOperationStatus.Succeed, job.DoConvertForSecondPhase(null).OperationStatus);

            string output = File.ReadAllText(Path.Combine(_dir, "Output", "fw43.conf", "GaldaviaGate", "FW43.txt"));
            Assert.StartsWith("#config-version=FGT60D-5.04-FW-build1064", output);
            Assert.Contains("set timezone 12", output);
            Assert.DoesNotContain("set timezone 04", output);
            Assert.Contains("edit \"port1\"", output);
            Assert.Contains("set srcintf \"port1\"", output);
            Assert.DoesNotContain("\"internal\"", output);
            Assert.Contains("config firewall service category", output);
        }

        [Fact]
        public void SplitVdomsGiveOneRootConfigPerVdom()
        {
            GaldaviaGateConvertJob job = Parse(true);
            job.InterfaceResolveList = new Dictionary<string, List<InterfaceResolve>>
            {
                { "root", Map("internal", "port1", "wan1", "port2") },
                { "dmz", Map("wan2", "port3") }
            };
            job.DoLORNELIOConversion();
            Assert.Equal(ConvertOperationStatus.Succeed, job.DoConvertForSecondPhase(null).OperationStatus);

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
        public void DeviceLoginIsCheckedAndItsBackupIsTheTarget()
        {
            string target = Write("device.conf", Target54);
            var device = Process.Start(new ProcessStartInfo("python3",
                "\"" + DevicePath() + "\" --config \"" + target + "\" --user admin --password secret")
            { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                device.StandardOutput.ReadLine();
                Assert.False(new RESTAPIJob("127.0.0.1", "admin", "wrong").ValidateInput());

                var apiJob = new RESTAPIJob("127.0.0.1", "admin", "secret");
                Assert.True(apiJob.ValidateInput());
                Assert.Equal("v5.4.0", apiJob.OSVersion);
                Assert.Equal(Target54, apiJob.BackUpConfig());

                GaldaviaGateConvertJob job = Parse(false, apiJob);
                Assert.Equal(new[] { "port1", "port2", "port3" }, job.GetInterfaceListByAPI());
                Assert.Equal("FW54", job.targetdev.CollectHostname());
            }
            finally
            {
                device.Kill();
                device.WaitForExit();
            }
        }

        private static string DevicePath()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "device", "device.py")))
                dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "stubs", "device", "device.py");
        }
    }
}
