/*
 * Runs conversion jobs without the wizard, calling their phase methods directly against the demo
 * sources in the demo folder beside the test binaries. NewJob asks ConverterManager.Instance for
 * the vendor's job, casts it to the expected type, and points it at a source and a fresh temporary
 * output folder. The tests call DoConvertForGetVDOM, then DoConvertForFirstPhase with the chosen
 * systems, then DoConvertForSecondPhase, checking for Succeed and for the parsed lists. The second
 * phase leaves ConverterManager.Instance.CurrentTuningJob set, and the later checks and the report
 * step read it from there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalneTec.MessageProcessor;
using DalneTec.Model;
using DalneTec.Model.Tuning;
using DalneTec.Presenter;
using Xunit;

namespace DalneTec.Tests
{
    /// <summary>
    /// Conversion jobs driven through their own phase methods, against the engine stand-in
    /// (libConversionEngine.so) and the demo sources copied beside the program.
    /// </summary>
    public class EngineTests
    {
        /// <summary>
        /// Resolved from the application base directory, so the tests do not depend on the working
        /// directory.
        /// </summary>
        static readonly string Demo = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "demo");

        /// <summary>
        /// The (T) cast throws InvalidCastException if the manager makes another job type for the
        /// vendor. The output folder name is unique but is not created here, and OutputDirBase and
        /// OutputDir both start at it. Every job targets LORNELIO.
        /// </summary>
        static T NewJob<T>(Vendors vendor, VendorModels series, string source, out string outDir) where T : ConvertJob
        {
            var job = (T)ConverterManager.Instance.MakeANewConversionJob(vendor);
            outDir = Path.Combine(Path.GetTempPath(), "engine-tests-" + Guid.NewGuid().ToString("N"));
            job.VenderSeries = series;
            job.GaldaviaOutputModel = GaldaviaModels.LORNELIO;
            job.SourceConfigFilePath = source;
            job.OutputDirBase = outDir;
            job.OutputDir = outDir;
            return job;
        }

        [Fact]
        public void CiscoContextConvertsThroughEveryPhase()
        {
            string outDir;
            var job = NewJob<CiscoConvertJob>(Vendors.Cisco, VendorModels.ASA, Path.Combine(Demo, "cisco-asa.txt"), out outDir);

            Assert.Equal(ConvertOperationStatus.Succeed, job.DoConvertForGetVDOM().OperationStatus);
            Assert.Equal(new[] { "admin", "sales" }, job.VdomList);
            // Each context's own file is recorded in CiscoSecurityContext; here sales maps to
            // asa-sales.cfg.
            Assert.Equal("asa-sales.cfg", job.CiscoSecurityContext["sales"].FileName);

            // Only admin is converted, so the lists read below are keyed by "admin".
            var admin = new List<string> { "admin" };
            Assert.Equal(ConvertOperationStatus.Succeed, job.DoConvertForFirstPhase(admin).OperationStatus);
            Assert.Contains(job.InterfaceMappingListDictionary["admin"], i => i.OrigName == "GigabitEthernet0/0" && i.IP == "203.0.113.2");
            Assert.Contains(job.VLanLoopbackListDictionary["admin"], v => v.Name == "GigabitEthernet0/1.10" && v.VLanID == "10");
            Assert.Contains(job.RouteList["admin"], r => r.Gateway == "203.0.113.1");

            Assert.Equal(ConvertOperationStatus.Succeed, job.DoConvertForSecondPhase(admin).OperationStatus);
            var tuning = ConverterManager.Instance.CurrentTuningJob;
            // The second phase leaves the tuning job on the manager, with admin as its current
            // VDOM.
            Assert.Equal("admin", tuning.CurrVDOM);

            // the report step as DoConvertReportPartial runs it
            job.OutputSubDir = "LORNELIO";
            job.OutputDir = ConverterManager.Instance.GetCurrentOutputDir();
            string err, log;
            // The report call must return 0; err and log are not checked.
            Assert.Equal(0, EngineInvoker.Instance.InvokeEngineReport(job.EngineDLLParamPhase3, tuning.GetConfigCollectionsJson("admin"), out err, out log));
            string conf = File.ReadAllText(Path.Combine(outDir, "admin", "LORNELIO", "converted.conf"));
            Assert.Contains("set subnet 10.10.0.10 255.255.255.255", conf);
            Assert.Contains("set member \"web-server\" \"h-10.10.0.11\"", conf);
            Assert.Contains("set dstaddr \"servers\"", conf);
            Assert.Contains("set gateway 203.0.113.1", conf);
            Assert.True(File.Exists(Path.Combine(outDir, "admin", "LORNELIO", "report.html")));
            Directory.Delete(outDir, true);
        }

        [Fact]
        public void PixStaticNatReachesTheTuningJobAndIsMerged()
        {
            string outDir;
            var job = NewJob<CiscoConvertJob>(Vendors.Cisco, VendorModels.PIX, Path.Combine(Demo, "cisco-pix.txt"), out outDir);
            // The merge depth is set before any phase runs.
            job.CiscoStaticNatMergeDepth = NATMergeDepth.Name;
            var root = new List<string> { "root" };
            Assert.Equal(ConvertOperationStatus.Succeed, job.DoConvertForGetVDOM().OperationStatus);
            Assert.Equal(ConvertOperationStatus.Succeed, job.DoConvertForFirstPhase(root).OperationStatus);
            Assert.Equal(ConvertOperationStatus.Succeed, job.DoConvertForSecondPhase(root).OperationStatus);
            var tuning = ConverterManager.Instance.CurrentTuningJob;
            Assert.Equal("Cisco PIX", tuning.strProduct);
            // Assert.Single returns the one static NAT entry for root, and the cast exposes the
            // PIX-specific PIXStatic lists.
            var nat = Assert.Single(((NATTuningCiscoPIX)tuning.NatBase).PIXStatic["root"]);
            Assert.Equal("192.168.1.20", nat.RealAddr);
            Assert.Contains(tuning.VIPs.Values, v => v.ExtIPStart == "198.51.100.20" && v.MappedIPStart == "192.168.1.20");
            // the NAT-to-policy trace finds the source rule to the mapped address
            var traced = nat.GetRelatedOriginalPolicy(tuning.NatBase.GetAllOriginalPolicy("root"), tuning.NatBase).Cast<CiscoPIXPolicy>();
            // Exactly one policy is traced, and its destination names the external address
            // 198.51.100.20.
            Assert.Contains("198.51.100.20", Assert.Single(traced).DstAddr);
            Directory.Delete(outDir, true);
        }

        /// <summary>
        /// Each row gives vendor, series and a path relative to the demo folder; the PAN source
        /// sits in a subfolder.
        /// </summary>
        public static IEnumerable<object[]> DemoSources()
        {
            yield return new object[] { Vendors.Cisco, VendorModels.IOS, "cisco-ios.txt" };
            yield return new object[] { Vendors.Cisco, VendorModels.PIX, "cisco-pix.txt" };
            yield return new object[] { Vendors.Cisco, VendorModels.FWSM, "cisco-fwsm.txt" };
            yield return new object[] { Vendors.Cisco, VendorModels.NEXUS, "cisco-nexus.txt" };
            yield return new object[] { Vendors.Cisco, VendorModels.IOSXR, "cisco-iosxr.txt" };
            yield return new object[] { Vendors.Juniper, VendorModels.ScreenOS, "juniper-screenos.txt" };
            yield return new object[] { Vendors.Juniper, VendorModels.JunOS, "juniper-junos.txt" };
            yield return new object[] { Vendors.Juniper, VendorModels.JunosMX, "juniper-junos-mx.txt" };
            yield return new object[] { Vendors.PAN, VendorModels.PAN, "PAN/pan.xml" };
            yield return new object[] { Vendors.Sonicwall, VendorModels.SonicOS, "sonicwall.exp" };
            yield return new object[] { Vendors.McAfee, VendorModels.Sidewinder, "mcafee-sidewinder.txt" };
            yield return new object[] { Vendors.McAfee, VendorModels.SidewinderV8, "mcafee-sidewinder_v8.txt" };
            yield return new object[] { Vendors.McAfee, VendorModels.StoneSoft, "mcafee-stonesoft.xml" };
            yield return new object[] { Vendors.TippingPoint, VendorModels.TPS, "tippingpoint.txt" };
        }

        [Theory]
        [MemberData(nameof(DemoSources))]
        public void DemoSourceParsesThroughItsJob(Vendors vendor, VendorModels series, string file)
        {
            string outDir;
            var job = NewJob<VdomConvertJob>(vendor, series, Path.Combine(Demo, file), out outDir);
            Assert.Equal(ConvertOperationStatus.Succeed, job.DoConvertForGetVDOM().OperationStatus);
            // A source with no VDOMs is run as a single system named "root".
            var systems = job.VdomList.Count > 0 ? job.VdomList : new List<string> { "root" };
            Assert.Equal(ConvertOperationStatus.Succeed, job.DoConvertForFirstPhase(systems).OperationStatus);
            Assert.NotEmpty(job.InterfaceMappingListDictionary.SelectMany(k => k.Value));
            Assert.NotEmpty(job.RouteList.SelectMany(k => k.Value));
        }

        [Fact]
        public void LucentDemoFolderParsesThroughItsJob()
        {
            string outDir;
            // The presenter is built with null as its first argument, and only its parsing helpers
            // are used. HierarchyParseForLucent fills devices from the demo folder.
            var presenter = new LucentWizardPresenter(null, Vendors.Lucent);
            var devices = new List<string>();
            Assert.True(presenter.HierarchyParseForLucent("Lucent", Path.Combine(Demo, "Lucent"), devices));
            // The first device's formatted path becomes the job's source, and the first phase then
            // receives every device.
            var job = NewJob<LucentConvertJob>(Vendors.Lucent, VendorModels.LucentBrick, presenter.FormatFilePath(devices[0]), out outDir);

            Assert.Equal(ConvertOperationStatus.Succeed, job.DoConvertForFirstPhase(devices).OperationStatus);
            Assert.Contains(job.LucentPolicyAssign["brick1"], p => p.Partition == "Labs" && p.ZoneRuleSet == "lab-rs" && p.RuleCount == 1);
            Assert.Contains(job.InterfaceMappingListDictionary["Corporate"], i => i.OrigName == "eth1");
        }

        [Fact]
        public void CheckpointProviderDemoParsesThroughItsJob()
        {
            string outDir;
            string mds = Path.Combine(Demo, "CPProvider-1", "mds", "opt", "CPmds-R76");
            string domain = Path.Combine(mds, "customers", "domain-1_Management_Server", "CPsuite-R76", "fw1", "conf");
            // The source path is null; Provider1 reads the MDS, MDS object and assignment files
            // set below, and its MDS parse phase must run before the first phase.
            var job = NewJob<CheckpointConvertJob>(Vendors.Checkpoint, VendorModels.Provider1, null, out outDir);
            job.CheckpointMDSFilePath = Path.Combine(mds, "conf", "mdsdb", "mdss.c");
            job.CheckpointMDSObjFilePath = Path.Combine(mds, "conf", "mdsdb", "objects_5_0.C");
            job.CheckpointGlobalPolicyAssignFile = Path.Combine(mds, "conf", "mdsdb", "customers.C");
            Assert.Equal(ConvertOperationStatus.Succeed, job.DoConvertFortCPMDSParsePhase().OperationStatus);
            Assert.Contains("domain-1", job.MDS["mds-1"].Keys);

            // The domain's object and rulebase files are set after the MDS parse, for the single
            // domain passed to the first phase.
            job.CheckpointDefFilePath = Path.Combine(domain, "objects_5_0.C");
            job.CheckpointPolicyFilePath = Path.Combine(domain, "rulebases_5_0.fws");
            Assert.Equal(ConvertOperationStatus.Succeed, job.DoConvertForFirstPhase(new List<string> { "domain-1" }).OperationStatus);
            Assert.Equal(new[] { "gw-1" }, job.Firewalls);
            // The Standard package of domain-1 holds two rules.
            Assert.Equal(2, job.PolicyPackageInfo["domain-1"].Single(p => p.Name == "Standard").NumberOfRules);
        }

        [Fact]
        public void GaldaviaDemoParsesThroughItsJob()
        {
            string outDir;
            // This job reads both a source and a target configuration; its first phase is given
            // null for systems, and the VDOM list must still contain branch.
            var job = NewJob<GaldaviaGateConvertJob>(Vendors.Garleto, VendorModels.LORNELIOConvert, Path.Combine(Demo, "Garleto", "FG140T3G_VDOM"), out outDir);
            job.TargetConfigFilePath = Path.Combine(Demo, "Garleto", "FG140T3G_TARGET");
            Assert.Equal(ConvertOperationStatus.Succeed, job.DoConvertForFirstPhase(null).OperationStatus);
            Assert.Contains("branch", job.VdomList);
        }

        [Fact]
        public void UnreadableSourceFailsWithTheEngineMessage()
        {
            string outDir;
            // The source file does not exist.
            var job = NewJob<PANConvertJob>(Vendors.PAN, VendorModels.PAN, Path.Combine(Demo, "no-such-file.xml"), out outDir);
            var result = job.DoConvertForGetVDOM();
            Assert.Equal(ConvertOperationStatus.Failed_SHOW, result.OperationStatus);
            Assert.Contains("no-such-file.xml", result.ErrorMessage);
            // The failed call ends with Failed_SHOW, an error naming the file, and VdomList still
            // null.
            Assert.Null(job.VdomList);
        }
    }
}
