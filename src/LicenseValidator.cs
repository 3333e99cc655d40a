/*
 * Decides whether the current license key is still in force by comparing the expiry date from the
 * engine with a clock the local user cannot set back. CheckLicenseExpiration drives the flow. It
 * reads the expiry through EngineInvoker, then calls GetNetworkTime, which tries a configured HTTP
 * proxy, then HTTPS, then plain HTTP, then NTP, and returns sentinel dates for "no time" and "user
 * cancelled". With a network time, CheckByNetworkTime compares the two and stores that time.
 * Without one, CheckByFileRecord relies on the last stored time, kept in a file that Cypher
 * encrypts and decrypts. Several paths show modal task dialogs, so a check can block until the
 * user answers.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Linq;
using System.Threading;
using DevComponents.DotNetBar;
using DalneTec.Model;
using DalneTec.MessageProcessor;
using DalneTec.Utils;

namespace DalneTec
{
    /// <summary>
    /// Instance fields are written during a check (proxy host, port, reach flag), so their values
    /// always reflect the most recent call to IsAbleToUseHttpProxy and IsAbleToReachProxyServer.
    /// </summary>
    internal class LicenseValidator
    {
        /// <summary>
        /// Static, so every instance of the class serialises its writes to the record file through
        /// the same lock object.
        /// </summary>
        private static readonly object filelocker = new object();
        /// <summary>
        /// Encrypted record of the last trusted time: written by SaveEncryptedDate and read by
        /// CheckByFileRecord through LoadDecryptedDate. The path is built once, when the instance
        /// is constructed, from ConverterManager's AppDataPath.
        /// </summary>
        private string RecordPath = ConverterManager.Instance.AppDataPath + "\\LicenseRecord.txt";
        /// <summary>
        /// Key text passed to Cypher; only its first 8 characters become the DES key, so changing
        /// those characters means existing record files no longer decrypt correctly.
        /// </summary>
        private string KeyOfCypher = "CHANGE_ME_KEY";

        private string HttpProxyPath = ConverterManager.Instance.AppDataPath + "\\HttpProxyConfig.txt";
        private string HttpProxyIP;
        private int HttpProxyPort;
        /// <summary>
        /// Written by TryConnectToProxy on the probe thread and read back by
        /// IsAbleToReachProxyServer after the join.
        /// </summary>
        private bool ConnectedToProxy;

        /// <summary>
        /// Returns true only when a key is loaded, its expiry is later than the local clock, and
        /// then either a network time is earlier than the expiry or, with no network time, the file
        /// record still allows offline use. When the user picks Retry, CheckByFileRecord can call
        /// back into this method.
        /// </summary>
        public bool CheckLicenseExpiration()
        {
            if (ConverterManager.Instance.CurrentLicenseKey == null)
            {
                // Not valid license key at first place
                return false;
            }

            var ExpireDate = GetExpireDate();
            // Published even for a refused key, in which case other code sees DateTime.MinValue
            // here.
            ConverterManager.Instance.ExpireDate = ExpireDate;
            // The local clock is checked first. A refused key yields DateTime.MinValue from
            // GetExpireDate, which is always earlier than UtcNow, so it returns false with no
            // network traffic and no dialog.
            if (ExpireDate.CompareTo(DateTime.UtcNow) < 0)
            {
                // No need to check network it's really expired
                return false;
            }

            var NetworkTime = GetNetworkTime();
            // new DateTime(1, 1, 1) equals DateTime.MinValue and means no network time could be
            // read. This covers both a failed fetch and the user pressing OK in the
            // connection-error dialog.
            if (NetworkTime == new DateTime(1, 1, 1))
            {
                // We cannot get it online, let's rely on local record
                return CheckByFileRecord();
            }
            // Year 1, January 2 comes only from the Cancel branch of GetNetworkTime's error
            // dialog.
            if (NetworkTime == new DateTime(1, 1, 2))
            {
                // User does not want to use license, give it up
                return false;
            }
            return CheckByNetworkTime(ExpireDate, NetworkTime);
        }

        /// <summary>
        /// Runs the engine validation on the key's terms and signature with this machine's HWID; of
        /// the out-values, only the expiry date is used here.
        /// </summary>
        private DateTime GetExpireDate()
        {
            var license = ConverterManager.Instance.CurrentLicenseKey;
            string strErrorCode;
            string strPurchaseDate;
            string strCSN;

            DateTime expireDate;
            int result = EngineInvoker.Instance.InvokeEngineValidation(license.LicenseTerms, license.Signature,
                ConverterManager.Instance.HWID, out strPurchaseDate, out expireDate, out strCSN, out strErrorCode);
            // Only the codes that carry an expiry date count; a key the engine refuses has none.
            if (result != 0 && result != -201)
            {
                return DateTime.MinValue;
            }
            return expireDate;
        }

        /// <summary>
        /// Uses the first source whose probe succeeds, in a fixed order: proxy, HTTPS, HTTP, NTP. A
        /// probe that succeeds commits to that source even if its fetch then fails, because the
        /// fetch methods return DateTime.MinValue instead of throwing. The catch handles exceptions
        /// raised by the probes, such as a non-numeric proxy port, and turns the dialog answer into
        /// one of the two sentinels.
        /// </summary>
        private DateTime GetNetworkTime()
        {
            // Built on every call but shown only from the catch block.
            var infoGetNetwork = new TaskDialogInfo("Internet Connection Error",                // Title
                           eTaskDialogIcon.CircleError,
                           "Please try to setup direct Internet connection or via HTTP proxy settings page",
                           "Select [OK] to continue license validation. Select [Cancel] to exit license validation.",
                           eTaskDialogButton.Ok | eTaskDialogButton.Cancel,
                           eTaskDialogBackgroundColor.Default);

            try
            {
                // The proxy is tried first, so a working configured proxy wins even where a direct
                // connection would also succeed.
                if (IsAbleToUseHttpProxy())
                {
                    return GetNetworkTimeByHttpProxy();
                }
                else if (IsAbleToUseHttps("www.google.com"))
                {
                    return GetNetworkTimeByHttps();
                }
                else if (IsAbleToUseHttp("www.google.com"))
                {
                    return GetNetworkTimeByHttp();
                }
                else if (IsAbleToUseNtp())
                {
                    return GetNetworkTimeByNtp();
                }
                else
                {
                    return new DateTime(1, 1, 1);
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Syncronize world time from Internet throw an exception: " + ex.Message);
                eTaskDialogResult result = TaskDialog.Show(infoGetNetwork);

                if (result == eTaskDialogResult.Ok)
                {
                    return new DateTime(1, 1, 1);
                }
                else if (result == eTaskDialogResult.Cancel)
                {
                    return new DateTime(1, 1, 2);   // represents Cancel as response
                }
                else
                {
                    // Any other result, such as closing the dialog, is treated like OK, so
                    // validation falls back to the file record.
                    return new DateTime(1, 1, 1);
                }
            }
        }

        /// <summary>
        /// Reachability of the NTP pool is judged by ICMP ping, which may show its own dialogs
        /// inside Ping.
        /// </summary>
        private bool IsAbleToUseNtp()
        {
            return Ping("pool.ntp.org");
        }

        /// <summary>
        /// Returns true when a TCP connect to port 80 succeeds and false on any exception. Connect
        /// has no timeout of its own here, so an unreachable host blocks until the operating system
        /// gives up.
        /// </summary>
        private bool IsAbleToUseHttp(string httpServer)
        {
            using (TcpClient tcpClient = new TcpClient())
            {
                try
                {
                    tcpClient.Connect(httpServer, 80);
                    return true;
                }
                catch (Exception)
                {
                    Console.WriteLine("Port closed");
                    return false;
                }
            }
        }

        /// <summary>
        /// Same check as IsAbleToUseHttp but on port 443.
        /// </summary>
        private bool IsAbleToUseHttps(string httpServer)
        {
            using (TcpClient tcpClient = new TcpClient())
            {
                try
                {
                    tcpClient.Connect(httpServer, 443);
                    return true;
                }
                catch (Exception)
                {
                    Console.WriteLine("Port closed");
                    return false;
                }
            }
        }

        /// <summary>
        /// Bounds the proxy connect to 3000 ms by running it on a separate thread and waiting with
        /// Join, then reads the outcome from ConnectedToProxy. HttpProxyIP and HttpProxyPort must
        /// be set first; IsAbleToUseHttpProxy does that before calling.
        /// </summary>
        private bool IsAbleToReachProxyServer()
        {
            try
            {
                int timeout = 3000;
                // Reset before the thread starts, so a true left over from an earlier check cannot
                // leak into this result.
                ConnectedToProxy = false;
                Thread connectThread = new Thread(new ThreadStart(TryConnectToProxy));
                connectThread.Start();
                // Join returns when the thread ends or after 3000 ms, whichever comes first; a
                // connect still pending at that point leaves the flag false.
                connectThread.Join(timeout);
                connectThread.Abort();
                return ConnectedToProxy;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Test proxy server not available: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Thread body for the proxy probe: success sets the flag to true, and any connection
        /// failure leaves it false.
        /// </summary>
        private void TryConnectToProxy()
        {
            try
            {
                TcpClient tcpClient = new TcpClient();
                tcpClient.Connect(HttpProxyIP, HttpProxyPort);
                ConnectedToProxy = true;
            }
            catch (Exception)
            {
                ConnectedToProxy = false;
            }
        }

        /// <summary>
        /// Returns true only for a Success reply within 2000 ms. A non-success reply, such as a
        /// timeout, simply returns false. Only an exception from Send shows the first dialog; Retry
        /// then pings once more, and a second exception shows the final notice.
        /// </summary>
        private bool Ping(string Target)
        {
            var infoPingFailure = new TaskDialogInfo("Ping Failure",
                           eTaskDialogIcon.CircleError,
                           "Ping Failure: cannot ping host " + Target,
                           "Select [Retry] after Internet access is available. Select [Cancel] to continue license validation.",
                           eTaskDialogButton.Cancel | eTaskDialogButton.Retry,
                           eTaskDialogBackgroundColor.Default);
            var infoPingFailure2 = new TaskDialogInfo("Ping Failure 2",
                           eTaskDialogIcon.CircleError,
                           "Ping Failure 2： still cannot ping host " + Target,
                           "Please check your local PC's Internet connection.",
                           eTaskDialogButton.Ok,
                           eTaskDialogBackgroundColor.Default);

            try
            {
                Ping pinger = new Ping();
                PingReply reply = pinger.Send(Target, 2000);
                return reply.Status == IPStatus.Success;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Cannot ping host: " + Target);
                ConverterManager.Instance.CurrentLogger.Error("Ping request throw an exception: " + ex.Message);
                eTaskDialogResult result = TaskDialog.Show(infoPingFailure);

                // Cancel, or closing the dialog, skips the retry and reaches the false at the
                // bottom.
                if (result == eTaskDialogResult.Retry)
                {
                    try
                    {
                        Ping pingerRetry = new Ping();
                        PingReply replyRetry = pingerRetry.Send(Target, 2000);
                        return replyRetry.Status == IPStatus.Success;
                    }
                    catch (Exception exRetry)
                    {
                        ConverterManager.Instance.CurrentLogger.Error("Still cannot ping host: " + Target);
                        ConverterManager.Instance.CurrentLogger.Error("Ping request throw an exception: " + exRetry.Message);
                        TaskDialog.Show(infoPingFailure2);
                        return false;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Reads two app settings. UseProxy must equal "true" exactly, and the comparison is
        /// case-sensitive, so "True" disables the proxy. Proxy must be "host:port"; for example,
        /// "proxy:8080" sets HttpProxyIP to "proxy" and the port to 8080, then probes the server. A
        /// value with no colon or with several colons returns false without a dialog, and a
        /// non-numeric port throws from int.Parse into GetNetworkTime's catch.
        /// </summary>
        private bool IsAbleToUseHttpProxy()
        {
            var infoProxyError = new TaskDialogInfo("HTTP Proxy Error",
                           eTaskDialogIcon.CircleError,
                           "Please check your HTTP proxy server settings.",
                           "Select [OK] to continue license validation.",
                           eTaskDialogButton.Ok,
                           eTaskDialogBackgroundColor.Default);

            string useProxy = AppConfigHelper.GetAppSettingValue("UseProxy");
            if (string.IsNullOrEmpty(useProxy) || !useProxy.Equals("true"))
            {
                return false;
            }

            string proxy = AppConfigHelper.GetAppSettingValue("Proxy");
            if (string.IsNullOrEmpty(proxy))
            {
                return false;
            }

            string[] proxyParts = proxy.Split(new char[] { ':' });
            if (proxyParts != null && proxyParts.Length == 2)
            {
                HttpProxyIP = proxyParts[0];
                // These fields stay set after the call and are what GetNetworkTimeByHttpProxy
                // sends its request through.
                HttpProxyPort = int.Parse(proxyParts[1]);
                if (IsAbleToReachProxyServer())
                {
                    return true;
                }
                TaskDialog.Show(infoProxyError);
            }
            return false;
        }

        /// <summary>
        /// Sends one 48-byte NTP request over UDP, with 5-second send and receive timeouts, and
        /// reads the transmit timestamp from bytes 40–47 of the reply (big-endian seconds and
        /// fraction since 1900). Any exception gives DateTime.MinValue, and the socket is closed in
        /// every case.
        /// </summary>
        private DateTime GetNetworkTimeByNtp()
        {
            DateTime networkTime;
            byte[] ntpData = new byte[48];
            ntpData[0] = 0x1B;

            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.SendTimeout = 5000;
            socket.ReceiveTimeout = 5000;
            try
            {
                networkTime = new DateTime(2050, 1, 1);
                IPHostEntry hostEntry = Dns.GetHostEntry("pool.ntp.org");
                if (hostEntry != null)
                {
                    IPAddress[] addresses = hostEntry.AddressList;
                    if (addresses != null)
                    {
                        // Only the first resolved address is used; 123 is the standard NTP port.
                        IPEndPoint ipEndPoint = new IPEndPoint(addresses[0], 123);
                        socket.Connect(ipEndPoint);
                        socket.Send(ntpData);
                        socket.Receive(ntpData);

                        // Assembles a big-endian 32-bit value; for example, bytes 0x00, 0x00,
                        // 0x01, 0x00 give 256 seconds.
                        ulong intPart = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | ntpData[43];
                        ulong fractPart = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | ntpData[47];
                        // The fraction counts units of 1/2^32 of a second, so multiplying by 1000
                        // and dividing by 0x100000000 gives milliseconds. For example, 0x80000000
                        // × 1000 / 4294967296 = 500 ms.
                        ulong milliseconds = intPart * 1000 + fractPart * 1000 / 0x100000000UL;

                        networkTime = new DateTime(1900, 1, 1).AddMilliseconds((long)milliseconds);
                        ConverterManager.Instance.CurrentLogger.Debug("Via Internet NTP server pool.ntp.org retrieved world time : " + Convert.ToString(networkTime));
                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                networkTime = new DateTime(1, 1, 1);
            }
            finally
            {
                socket.Close();
            }
            return networkTime;
        }

        /// <summary>
        /// Sends a GET through the configured proxy and takes the response's Date header as the
        /// current time. A missing header gives DateTime.MinValue, and so does any exception,
        /// including the WebException that GetResponse raises for an error status.
        /// </summary>
        private DateTime GetNetworkTimeByHttpProxy()
        {
            try
            {
                string dateHeader = "";
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://www.ntp.org/");
                request.Method = "GET";
                request.UserAgent = "Mozilla/5.0 (Windows NT 6.3; Trident/7.0; rv:11.0) like Gecko";
                WebProxy webProxy = new WebProxy(HttpProxyIP, HttpProxyPort);
                request.Proxy = webProxy;

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    dateHeader = response.Headers["Date"];
                    if (dateHeader != null)
                    {
                        ConverterManager.Instance.CurrentLogger.Debug("Via network proxy " + HttpProxyIP + "/" + HttpProxyPort + " retrieved internet time from http://www.ntp.org : " + dateHeader);
                        // Convert.ToDateTime parses with the current culture, and a header ending
                        // in "GMT" comes back converted to local time.
                        return Convert.ToDateTime(dateHeader);
                    }
                }
                return new DateTime(1, 1, 1);
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                return new DateTime(1, 1, 1);
            }
        }

        /// <summary>
        /// Same as the proxy version, but a direct request over plain HTTP.
        /// </summary>
        private DateTime GetNetworkTimeByHttp()
        {
            try
            {
                string dateHeader = "";
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://www.google.com");
                request.Method = "GET";
                request.UserAgent = "Mozilla/5.0 (Windows NT 6.3; Trident/7.0; rv:11.0) like Gecko";

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    dateHeader = response.Headers["Date"];
                    if (dateHeader != null)
                    {
                        ConverterManager.Instance.CurrentLogger.Debug("Via Internet retrieved time from http://www.google.com : " + dateHeader);
                        return Convert.ToDateTime(dateHeader);
                    }
                }
                return new DateTime(1, 1, 1);
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                return new DateTime(1, 1, 1);
            }
        }

        /// <summary>
        /// HTTPS variant of the direct request, with the same Date-header parsing and the same
        /// fallback to DateTime.MinValue.
        /// </summary>
        private DateTime GetNetworkTimeByHttps()
        {
            try
            {
                string dateHeader = "";
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://www.google.com");
                request.Method = "GET";
                request.UserAgent = "Mozilla/5.0 (Windows NT 6.3; Trident/7.0; rv:11.0) like Gecko";

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    dateHeader = response.Headers["Date"];
                    if (dateHeader != null)
                    {
                        ConverterManager.Instance.CurrentLogger.Debug("Via Internet retrieved time from http://www.google.com : " + dateHeader);
                        return Convert.ToDateTime(dateHeader);
                    }
                }
                return new DateTime(1, 1, 1);
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                return new DateTime(1, 1, 1);
            }
        }

        /// <summary>
        /// Valid only when ExpireDate is strictly later than NetworkTime, so an equal time counts
        /// as expired. On success it stores the network time, which restarts the offline window
        /// that CheckByFileRecord measures from that trusted time. On failure it shows the expired
        /// dialog and returns false.
        /// </summary>
        private bool CheckByNetworkTime(DateTime ExpireDate, DateTime NetworkTime)
        {
            var infoExpired = new TaskDialogInfo("License Expired",
                           eTaskDialogIcon.CircleError,
                           "Your BranoRex license has expired on " + ExpireDate.ToShortDateString() + ".",
                           "Select [OK] to use BranoRex in trial mode.",
                           eTaskDialogButton.Ok,
                           eTaskDialogBackgroundColor.Default);

            if (ExpireDate.CompareTo(NetworkTime) > 0)
            {
                SaveEncryptedDate(NetworkTime);
                return true;
            }
            TaskDialog.Show(infoExpired);
            return false;
        }

        /// <summary>
        /// Offline fallback. A missing record counts as a first run: it stores the local time and
        /// allows use. Otherwise use continues while elapsed.Days is at most 30; for example, a
        /// record 30 days and 23 hours old gives Days = 30 and passes, while one 31 days old fails.
        /// </summary>
        private bool CheckByFileRecord()
        {
            var infoNoNetwork = new TaskDialogInfo("Failed to connect to network",
                           eTaskDialogIcon.CircleError,
                           "BranoRex requires Internet access for license validation.",
                           "Check your Internet connection and select [Retry], or select [OK] to use BranoRex in trial mode",
                           eTaskDialogButton.Ok | eTaskDialogButton.Retry,
                           eTaskDialogBackgroundColor.Default);

            if (!File.Exists(RecordPath))
            {
                SaveEncryptedDate(DateTime.UtcNow);
                return true;
            }

            DateTime lastRecord = LoadDecryptedDate();
            TimeSpan elapsed = DateTime.UtcNow.Subtract(lastRecord);
            if (elapsed.Days > 30)
            {
                // The record is overwritten with DateTime.MinValue, so every later offline run
                // also fails the window until a network check succeeds and stores a fresh time.
                DateTime resetDate = new DateTime(1, 1, 1);
                SaveEncryptedDate(resetDate);
                eTaskDialogResult result = TaskDialog.Show(infoNoNetwork);
                // Retry reruns the whole check from the start, including a new network attempt; OK
                // or closing the dialog returns false. Because && short-circuits,
                // CheckLicenseExpiration is called only when Retry was chosen.
                return result == eTaskDialogResult.Retry && CheckLicenseExpiration();
            }
            return true;
        }

        /// <summary>
        /// Stores the date as ToBinary's Int64 written in decimal, then encrypts it with Cypher and
        /// overwrites the record file; LoadDecryptedDate reverses each of these steps.
        /// </summary>
        private void SaveEncryptedDate(DateTime DT)
        {
            // ToBinary packs the ticks together with the DateTimeKind, so FromBinary restores
            // which kind was stored.
            long binaryDate = DT.ToBinary();
            string encrypted = Cypher.Encrypt(binaryDate.ToString(), KeyOfCypher);
            lock (filelocker)
            {
                File.WriteAllText(RecordPath, encrypted);
            }
        }

        /// <summary>
        /// Returns DateTime.MinValue when there is no file. If the text is not Base64, does not
        /// decrypt under this key, or is not an Int64, one of these steps throws, and
        /// CheckByFileRecord does not catch it.
        /// </summary>
        private DateTime LoadDecryptedDate()
        {
            if (File.Exists(RecordPath))
            {
                string encrypted = File.ReadAllText(RecordPath);
                string decrypted = Cypher.Decrypt(encrypted, KeyOfCypher);
                return DateTime.FromBinary(Convert.ToInt64(decrypted, 10));
            }
            return new DateTime(1, 1, 1);
        }
    }

    /// <summary>
    /// DES encryption with DESCryptoServiceProvider's default CBC mode and PKCS7 padding; plaintext
    /// is UTF-8 and ciphertext is Base64 text. Encrypt and Decrypt must be given the same key text.
    /// </summary>
    internal class Cypher
    {
        /// <summary>
        /// One fixed IV is shared by both directions, so changing it stops earlier output from
        /// decrypting.
        /// </summary>
        private static byte[] IV = new byte[] { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };

        public static string Encrypt(string PlainText, string KeySource)
        {
            // Substring(0, 8) throws when KeySource has fewer than 8 characters. DES needs exactly
            // 8 key bytes, so those characters must each encode to one UTF-8 byte.
            byte[] key = Encoding.UTF8.GetBytes(KeySource.Substring(0, 8));
            byte[] input = Encoding.UTF8.GetBytes(PlainText);
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, des.CreateEncryptor(key, IV), CryptoStreamMode.Write);
            cryptoStream.Write(input, 0, input.Length);
            // FlushFinalBlock pads and writes the last block; without it the ciphertext would be
            // missing its final block.
            cryptoStream.FlushFinalBlock();
            return Convert.ToBase64String(memoryStream.ToArray());
        }

        public static string Decrypt(string CypherText, string KeySource)
        {
            byte[] key = Encoding.UTF8.GetBytes(KeySource.Substring(0, 8));
            // FromBase64String throws a FormatException when the text is not valid Base64.
            byte[] input = Convert.FromBase64String(CypherText);
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, des.CreateDecryptor(key, IV), CryptoStreamMode.Write);
            cryptoStream.Write(input, 0, input.Length);
            // This step removes and checks the padding, so a wrong key or damaged data usually
            // throws a CryptographicException here.
            cryptoStream.FlushFinalBlock();
            return Encoding.UTF8.GetString(memoryStream.ToArray());
        }
    }
}
