/*
 * Drives the application's shell forms and panels in process: the main window's page switching,
 * the unlicensed tile, licence activation, the auto-update choice, proxy settings and the
 * network-time lookup. xunit builds a new instance per test, so each test gets its own temporary
 * directory and empty config file. The constructor points AppConfigHelper at that file, and
 * Dispose restores the old name and deletes the directory, so saved settings never reach another
 * test. The last test runs a loopback listener that plays an HTTP proxy, and it calls
 * LicenseValidator's private steps by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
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
        /// <summary>
        /// The GUID in "N" form gives every instance its own directory under the temp path.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "shelltests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so this keeps the name that was in
        /// force before the constructor replaces it.
        /// </summary>
        private readonly string _oldConfigFile = AppConfigHelper.appConfigFileName;

        public ShellTests()
        {
            Directory.CreateDirectory(_dir);
            string config = Path.Combine(_dir, "BranoRex.exe.config");
            // The config starts with an empty appSettings section, so every setting a test reads
            // back is one that test saved.
            File.WriteAllText(config, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings /></configuration>");
            // A rooted name makes AppConfigHelper use this file instead of the one beside the runner.
            AppConfigHelper.appConfigFileName = config;
        }

        public void Dispose()
        {
            AppConfigHelper.appConfigFileName = _oldConfigFile;
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Searches the whole control tree. Single throws unless exactly one control has the name,
        /// and the cast throws if that control is not a T.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void MainWindowOpensOnHomeShowsSettingsAndGoesHomeAgain()
        {
            using (MainWindow window = new MainWindow())
            {
                // Building the window registers it with WindowManager. Controls[0] is the page on
                // show.
                Assert.Same(window, WindowManager.MainWindow);
                Assert.IsType<HomePanel3>(window.Controls[0]);

                window.StartMore();
                SysSettingPanel settings = Assert.IsType<SysSettingPanel>(window.Controls[0]);
                Assert.Contains("Build " + Constants.BuildNumber, Find<Control>(settings, "lblBuild").Text);

                window.ShowHome();
                Assert.IsType<HomePanel3>(window.Controls[0]);
                // Going home removes the settings panel from the window's controls rather than
                // hiding it.
                Assert.DoesNotContain(settings, window.Controls.Cast<Control>());
            }
        }

        [Fact]
        public void UnlicensedPaloAltoTileOpensTheLicensePage()
        {
            using (MainWindow window = new MainWindow())
            {
                // Without a licence, the tile lands on the settings panel with the licence tab
                // selected.
                window.StartPANtoConversion();
                SysSettingPanel settings = Assert.IsType<SysSettingPanel>(window.Controls[0]);
                DevComponents.DotNetBar.SuperTabControl tabs = Find<DevComponents.DotNetBar.SuperTabControl>(settings, "superTabControl1");
                Assert.Equal("tabLicense", tabs.SelectedTab.Name);
            }
        }

        [Fact]
        public void LicenceFileRefusedByTheEngineIsNotActivatedInAnyTimeZone()
        {
            // The stored licence path is read before activation, so the test can check that a
            // refused file neither creates nor removes it.
            string stored = ConverterManager.Instance.LicenseFile;
            LicensePanel panel = new LicensePanel();
            string licence = Path.Combine(_dir, "made.lic");
            new LicenseKey("terms", "signature").Save(licence);
            bool storedBefore = File.Exists(stored);
            string oldTz = Environment.GetEnvironmentVariable("TZ");
            // Ahead of UTC, where a refused key's default expiry (local now) lies after UtcNow.
            Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
            // Clears the cached local zone so that TimeZoneInfo picks up the new TZ value.
            TimeZoneInfo.ClearCachedData();
            try
            {
                Assert.False(panel.Activate(licence));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", oldTz);
                // This runs even when the assertion fails, so later tests see the runner's own
                // zone.
                TimeZoneInfo.ClearCachedData();
            }
            Assert.False(ConverterManager.Instance.IsActivated);
            Assert.Equal(storedBefore, File.Exists(stored));
        }

        [Fact]
        public void AutoUpdateChoiceIsSavedAndReadBack()
        {
            // Both values are saved before the panel is built, because its constructor already
            // reads them: the box is checked without calling Initialize.
            AppConfigHelper.SaveAppSettingValue("AutoUpdate", "true");
            // Today's date keeps the daily check from starting.
            AppConfigHelper.SaveAppSettingValue("LastUpdate", DateTime.Now.ToString("yyyy-MM-dd"));
            UpdatePanel panel = new UpdatePanel();
            DevComponents.DotNetBar.Controls.CheckBoxX check = Find<DevComponents.DotNetBar.Controls.CheckBoxX>(panel, "chkAutoupdate");
            Assert.True(check.Checked);

            // Unticking the box saves the choice at once; no save call comes before the read.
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

            // A port that is not a number makes SaveSettings return false and leaves the stored
            // "address:port" value as it was.
            reopened.ProxyPort = "proxy";
            Assert.False(reopened.SaveSettings());
            Assert.Equal("127.0.0.1:3128", AppConfigHelper.GetAppSettingValue("Proxy"));
        }

        [Fact]
        public void LicenceValidationTakesTheNetworkTimeThroughTheSavedProxy()
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint
            // below.
            TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            string requestLine = null;
            // Each connection is served apart: the reachability probe connects and sends nothing.
            Task.Run(() =>
            {
                // The loop ends only when proxy.Stop makes AcceptTcpClient throw, which faults
                // this background task.
                while (true)
                {
                    TcpClient client = proxy.AcceptTcpClient();
                    Task.Run(() =>
                    {
                        NetworkStream stream = client.GetStream();
                        string line = new StreamReader(stream).ReadLine();
                        // A client that closes without sending a line gets no reply and leaves
                        // requestLine as it was.
                        if (line == null)
                            return;
                        requestLine = line;
                        // Replies with only a Date header and an empty body, then closes the
                        // connection.
                        byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nDate: Tue, 01 Jun 2027 10:00:00 GMT\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        stream.Write(answer, 0, answer.Length);
                        client.Close();
                    });
                }
            });
            try
            {
                string port = ((IPEndPoint)proxy.LocalEndpoint).Port.ToString();
                Assert.True(new ProxySettingPanel { UseProxy = true, ProxyAddress = "127.0.0.1", ProxyPort = port }.SaveSettings());

                // The steps of the network time lookup that come before any outside host; the
                // expiry check ahead of them needs a licence that the engine accepts, which none is.
                LicenseValidator validator = new LicenseValidator();
                BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
                // The reachability check runs first, then the time lookup through the proxy saved
                // above.
                Assert.True((bool)typeof(LicenseValidator).GetMethod("IsAbleToUseHttpProxy", flags).Invoke(validator, null));
                DateTime networkTime = (DateTime)typeof(LicenseValidator).GetMethod("GetNetworkTimeByHttpProxy", flags).Invoke(validator, null);

                // The expected value is the header text passed through Convert.ToDateTime, which
                // gives local time for a GMT string.
                Assert.Equal(Convert.ToDateTime("Tue, 01 Jun 2027 10:00:00 GMT"), networkTime);
                // An absolute URI in the request line is the form a client sends to a proxy.
                Assert.StartsWith("GET http://www.ntp.org/", requestLine);
            }
            finally
            {
                proxy.Stop();
            }
        }
    }
}
