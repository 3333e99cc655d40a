using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DalneTec.Controls;
using DalneTec.Model;
using DalneTec.Utils;
using Xunit;

namespace DalneTec.Tests
{
    /// <summary>
    /// The shell's jobs: start, settings, licence, update and proxy settings. Settings go to a
    /// fresh config file of this test's own.
    /// </summary>
    public class ShellTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "shelltests-" + Guid.NewGuid().ToString("N"));
        private readonly string _oldConfigFile = AppConfigHelper.appConfigFileName;

        public ShellTests()
        {
            Directory.CreateDirectory(_dir);
            string config = Path.Combine(_dir, "BranoRex.exe.config");
            File.WriteAllText(config, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings /></configuration>");
            // A rooted name makes AppConfigHelper use this file instead of the one beside the runner.
            AppConfigHelper.appConfigFileName = config;
        }

        public void Dispose()
        {
            AppConfigHelper.appConfigFileName = _oldConfigFile;
            Directory.Delete(_dir, true);
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void MainWindowOpensOnHomeShowsSettingsAndGoesHomeAgain()
        {
            using (MainWindow window = new MainWindow())
            {
                Assert.Same(window, WindowManager.MainWindow);
                Assert.IsType<HomePanel3>(window.Controls[0]);

                window.StartMore();
                SysSettingPanel settings = Assert.IsType<SysSettingPanel>(window.Controls[0]);
                Assert.Contains("Build " + Constants.BuildNumber, Find<Control>(settings, "lblBuild").Text);

                window.ShowHome();
                Assert.IsType<HomePanel3>(window.Controls[0]);
                Assert.DoesNotContain(settings, window.Controls.Cast<Control>());
            }
        }

        [Fact]
        public void UnlicensedPaloAltoTileOpensTheLicensePage()
        {
            using (MainWindow window = new MainWindow())
            {
                window.StartPANtoConversion();
                SysSettingPanel settings = Assert.IsType<SysSettingPanel>(window.Controls[0]);
                DevComponents.DotNetBar.SuperTabControl tabs = Find<DevComponents.DotNetBar.SuperTabControl>(settings, "superTabControl1");
                Assert.Equal("tabLicense", tabs.SelectedTab.Name);
            }
        }

        [Fact]
        public void LicenceFileRefusedByTheEngineIsNotActivatedInAnyTimeZone()
        {
            // Built first: a control installs the Windows Forms synchronization context, so the
            // statistics worker that ConverterManager starts is not an operation the test waits on.
            LicensePanel panel = new LicensePanel();
            string licence = Path.Combine(_dir, "made.lic");
            new LicenseKey("terms", "signature").Save(licence);
            string stored = ConverterManager.Instance.LicenseFile;
            bool storedBefore = File.Exists(stored);
            string oldTz = Environment.GetEnvironmentVariable("TZ");
            // Ahead of UTC, where a refused key's default expiry (local now) lies after UtcNow.
            Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
            TimeZoneInfo.ClearCachedData();
            try
            {
                Assert.False(panel.Activate(licence));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", oldTz);
                TimeZoneInfo.ClearCachedData();
            }
            Assert.False(ConverterManager.Instance.IsActivated);
            Assert.Equal(storedBefore, File.Exists(stored));
        }

        [Fact]
        public void AutoUpdateChoiceIsSavedAndReadBack()
        {
            AppConfigHelper.SaveAppSettingValue("AutoUpdate", "true");
            // Today's date keeps the daily check from starting.
            AppConfigHelper.SaveAppSettingValue("LastUpdate", DateTime.Now.ToString("yyyy-MM-dd"));
            UpdatePanel panel = new UpdatePanel();
            DevComponents.DotNetBar.Controls.CheckBoxX check = Find<DevComponents.DotNetBar.Controls.CheckBoxX>(panel, "chkAutoupdate");
            Assert.True(check.Checked);

            check.Checked = false;
            Assert.Equal("false", AppConfigHelper.GetAppSettingValue("AutoUpdate"));

            UpdatePanel reopened = new UpdatePanel();
            reopened.Initialize();
            Assert.False(Find<DevComponents.DotNetBar.Controls.CheckBoxX>(reopened, "chkAutoupdate").Checked);
        }

        [Fact]
        public void ProxySettingsAreSavedAndReadBackAndABadPortIsNotSaved()
        {
            ProxySettingPanel panel = new ProxySettingPanel { UseProxy = true, ProxyAddress = "127.0.0.1", ProxyPort = "3128" };
            Assert.True(panel.SaveSettings());

            ProxySettingPanel reopened = new ProxySettingPanel();
            reopened.LoadSettings();
            Assert.True(reopened.UseProxy);
            Assert.Equal("127.0.0.1", reopened.ProxyAddress);
            Assert.Equal("3128", reopened.ProxyPort);

            reopened.ProxyPort = "proxy";
            Assert.False(reopened.SaveSettings());
            Assert.Equal("127.0.0.1:3128", AppConfigHelper.GetAppSettingValue("Proxy"));
        }
    }
}
