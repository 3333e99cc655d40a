/*
 * Keeps the process-wide state of a conversion run in one lazily created instance: the current
 * convert job, tuning jobs keyed by domain name, the current domain, loggers, license data and a
 * conversion timer. MakeANewConversionJob repoints the NLog file target, opens a job logger and
 * resets domains to "root". SetTuningJob then files a tuning job under whichever domain
 * SetCurrentDomain last chose, and GetConversionStatistics reads them back. Creating the instance
 * also starts a background thread that waits, validates the license and sends one HTTP request
 * carrying the machine code.
 */
namespace DalneTec
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using Utils;
    using Model;
    using Model.Tuning;
    using MessageProcessor;
    using System.Windows.Forms;
    using NLog;
    using NLog.Targets;

    class ConverterManager
    {
        /// <summary>
        /// The single instance, created on first read of Instance under syncObj.
        /// </summary>
        static ConverterManager _instance;
        /// <summary>
        /// Base folder built from common application data plus company and product names. It seeds
        /// the license path and the log folder, and AppDataPath replaces it with
        /// Application.CommonAppDataPath if the folder cannot be created.
        /// </summary>
        static string _AppDataPath = 
                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                        "\\" + Application.CompanyName +
                        "\\" + Application.ProductName;
        /// <summary>
        /// One lock shared by instance creation, the machine-code lookup and license loading.
        /// </summary>
        static readonly object syncObj = new object();
        IConvertJob _currentConverterJob;
        /// <summary>
        /// The "Global" key is read by GlobalTuningJob and GetAllTuningGlobalJob, and every other
        /// key counts as a local domain. A fresh dictionary replaces it whenever a job starts or
        /// restarts.
        /// </summary>
        Dictionary<string, TuningJob> _tuningJobs;
        string _currentDomain;
        ConversionalLogCollection _conversionLog;
        Logger _logger;
        Logger _commonLogger;
        LicenseKey _licenseKey;
        LicenseValidator _licenseValidator;
        DateTime _expireDate;
        string _HWID;
        /// <summary>
        /// Built from _AppDataPath when the instance is constructed, so a later fallback of
        /// _AppDataPath does not move it.
        /// </summary>
        string _licenseFile = _AppDataPath + "\\License.lic";
        BackgroundWorker _StatisticCallWorker;
        int _lineNum;
        /// <summary>
        /// Holds only the first exception reported through SetExceptionInfo; nothing in this class
        /// clears it.
        /// </summary>
        string _exceptionInfo;
        string _LicenseHID;
        // total conversion time stamp
        TimeSpan _totalTime;
        /// <summary>
        /// Start and end of the current timed span; each stop adds their difference to _totalTime.
        /// </summary>
        DateTime _startTime;
        DateTime _endTime;
        #region constructor
        ConverterManager()
        {
            // The worker's handlers are attached, but the work is started below by calling the
            // DoWork handler directly on a new thread with null event args, which the handler does
            // not read.
            _StatisticCallWorker = new BackgroundWorker();
            _StatisticCallWorker.DoWork += _StatisticCallWorker_DoWork;
            _StatisticCallWorker.RunWorkerCompleted += _StatisticCallWorker_RunWorkerCompleted;
            // Runs the work on a background thread of its own: a worker run would count as an
            // operation of the caller's synchronization context, which may wait for it.
            new System.Threading.Thread(() => _StatisticCallWorker_DoWork(_StatisticCallWorker, null)) { IsBackground = true }.Start();
        }
        #endregion

        #region Accessor for Tuning,Domains
        /// <summary>
        /// Returns the global policy package of the given local domain's tuning job, or an empty
        /// string when that domain has no tuning job.
        /// </summary>
        public string GetLocalAssignedGlobalPlicyPackage(string localADOM)
        {
            if (_tuningJobs.ContainsKey(localADOM))
            {
                TuningJob tj = _tuningJobs[localADOM];
                return tj.AssigedGlobalPolicy;
            }
            return "";
        }

        public List<string> GetAllDomains()
        {
            // ToList copies the keys, so later changes to the dictionary do not alter the returned
            // list.
            return _tuningJobs.Keys.ToList();
        }
        #endregion
        public string AppDataPath
        {
            get 
            {
                // Checks for the folder and creates it on every read.
                try
                { 
                    if (!Directory.Exists(_AppDataPath))
                    {
                        Directory.CreateDirectory(_AppDataPath);
                    }
                }
                catch (Exception ex)
                {
                    CurrentCommonLogger.Error("Create App Data Path Failed : " + _AppDataPath + "\r\n" + ex.Message);
                    // The fallback changes the static path for good, so later reads and later
                    // ChangeLogTarget calls use it too.
                    _AppDataPath = Application.CommonAppDataPath; // if create appdata path faield, fallback to commonappdata path; 
                }
                return _AppDataPath; 
            }
        }
        #region domain func
        public string GetCurrentDomain()
        {
            return _currentDomain;
        }
        public void SetCurrentDomain(string dm)
        {
            _currentDomain = dm;
        }

        public string GetCurrentOutputDir()
        {
            // Needs a current convert job, or this throws on null. A '*' in the domain becomes
            // '#', so domain "*web" gives OutputDirBase + "\#web".
            return Instance.CurrentConvertJob.OutputDirBase + "\\" + 
                _currentDomain.Replace('*', '#');
        }
        #endregion
        public string LicenseHID { 
            get
            {
                // When activated, returns the stored license ID, which stays null until set.
                // Otherwise it returns the machine code, which can trigger the engine lookup and
                // its exception.
                if (IsActivated)
                    return _LicenseHID;
                else
                    return HWID;
            }
            private set
            {
                _LicenseHID = value;
            }
        }
        #region License related, move from GUIController
        public DateTime ExpireDate {
            get
            {
                // Without activation, the expiry reads as the moment of the call; the setter
                // stores its value either way.
                if (IsActivated)
                    return _expireDate;
                else
                    return DateTime.Now; // default expire date
            }
            set{
                _expireDate = value;
            }
        }

        public bool IsActivated { get; set; }

        public string LicenseFile { 
            get
            { 
                // The field starts as a path under _AppDataPath, so this branch runs only after
                // the setter stores an empty or whitespace value. It then reads both app settings,
                // saves _AppDataPath or "License.lic" for whichever is blank, and caches the
                // joined path.
                if (string.IsNullOrEmpty(_licenseFile) || string.IsNullOrWhiteSpace(_licenseFile))
                {
                    string licensePath = AppConfigHelper.GetAppSettingValue("LicenseFilePath");
                    string licenseFileName = AppConfigHelper.GetAppSettingValue("LicenseFileName");
                    if (string.IsNullOrEmpty(licensePath) || string.IsNullOrWhiteSpace(licensePath))
                    {
                        licensePath = _AppDataPath;
                        AppConfigHelper.SaveAppSettingValue("LicenseFilePath",licensePath);
                    }
                    if (string.IsNullOrEmpty(licenseFileName) || string.IsNullOrWhiteSpace(licenseFileName))
                    {
                        licenseFileName = "License.lic";
                        AppConfigHelper.SaveAppSettingValue("LicenseFileName", licenseFileName);
                    }
                    _licenseFile = licensePath + "\\" + licenseFileName;
                }
                return _licenseFile;
            }
            set { _licenseFile = value; }
        }

        public string HWID
        {
            get
            {
                // The engine is asked once and the result cached. A nonzero return throws, so
                // callers of HWID, including LicenseHID when not activated, must expect an
                // exception.
                if (string.IsNullOrEmpty(_HWID))
                {
                    lock (syncObj)
                    {
                        int ret = EngineInvoker.Instance.InvokeEngineHWID(out _HWID);
                        if (ret != 0)       // 0 means executed successfully
                        {
                            throw new Exception("Unable to determine machine code, please contact support@example.com for license activation.");
                        }
                    }
                }
                return _HWID;
            }
        }

        public LicenseKey CurrentLicenseKey
        {
            get
            {
                // Loads lazily from the _licenseFile field rather than the LicenseFile property,
                // re-checking null inside the lock. A missing file or a logged load failure leaves
                // it null, and the next read tries again.
                if (_licenseKey == null)
                {
                    lock (syncObj)
                    {
                        if (_licenseKey == null && File.Exists(_licenseFile))
                        {
                            try
                            {
                                _licenseKey = new LicenseKey(_licenseFile);
                            }
                            catch (Exception ex)
                            {
                                CurrentLogger.Error("Load License File Failed \r\n" + _licenseFile + "\r\n" + ex.Message);
                            }
                        }
                    }
                }
                return _licenseKey;
            }
            set
            {
                _licenseKey = value;
            }
        }
        #endregion

        #region static members
        public static ConverterManager Instance
        {
            get
            {
                // Double-checked creation: the new instance starts at domain "root" with an empty
                // tuning-job dictionary. Its constructor starts the statistic thread, which
                // reaches Instance only after a 30 to 59 second delay.
                if (_instance == null)
                {
                    lock (syncObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new ConverterManager();
                            _instance._currentDomain = "root";
                            _instance._tuningJobs = new Dictionary<string, TuningJob>();
                        }
                    }
                }
                return _instance;
            }
        }
        #endregion

        #region make a conversion job which means conversion through Vendors
        public IConvertJob MakeANewConversionJob(Vendors vender)
        {
            // The target is repointed before the logger is opened, so the job log goes under the
            // app-data logs folder. A job started at 14:05 is named vendor string + "_14_5",
            // giving a file of that name in the day's folder.
            ChangeLogTarget();
            _logger = LogManager.GetLogger(
                MiscUtil.GetVendorStr(vender) + "_" +
                DateTime.Now.Hour + "_" + DateTime.Now.Minute);
            _logger.Info("Start a New Conversion: " + MiscUtil.GetVendorStr(vender));
            // Replacing the job also drops the previous conversion log, domain choice and tuning
            // jobs.
            IConvertJob newJob = ConvertJob.GetJob(vender);
            _currentConverterJob = newJob;
            _conversionLog = new ConversionalLogCollection();
            _currentDomain = "root";
            _tuningJobs = new Dictionary<string, TuningJob>();
            return newJob;
        }

        public void ReStartAnExistingConversion()
        {
            // Keeps the current job, logger and conversion log, and clears only domains and tuning
            // jobs.
            _currentDomain = "root";
            _tuningJobs = new Dictionary<string, TuningJob>();
        }
        public void SetExceptionInfo(int nLineNum, string crashInfo)
        {
            // Later calls are ignored once a report is stored. Text over 64 characters is cut to
            // 64 plus "...", so a 100-character message keeps 67 before trimming; a null crashInfo
            // throws at Length.
            if (string.IsNullOrEmpty(_exceptionInfo))
            {
                _lineNum = nLineNum;
                if (crashInfo.Length > 64)
                {
                    crashInfo = crashInfo.Substring(0, 64);
                    crashInfo += "...";
                }
                _exceptionInfo = "Detect exception at line: " + _lineNum + "\r\n" + crashInfo.Trim();
            }
        }

        public string GetExceptionInfo()
        {
            return _exceptionInfo;
        }

        void ChangeLogTarget()
        {
            // Requires an NLog configuration with a file target named "file1"; otherwise target is
            // null and the assignment throws. ${shortdate} and ${logger} give one folder per day
            // and one file per logger name. It uses the static field, so it does not create the
            // folder.
            NLog.Targets.FileTarget target = LogManager.Configuration.FindTargetByName("file1") as FileTarget;
            target.FileName = _AppDataPath + "/logs/${shortdate}/${logger}.txt";
        }
        #endregion

        #region Tuning Job Module
        public void SetTuningJob(ConfigurationCollection fwcc)
        {
            TuningJob ct = new TuningJob(fwcc);
            // Overwrites any tuning job already stored for the current domain, so SetCurrentDomain
            // must come first.
            _tuningJobs[_currentDomain] = ct;
        }
        #endregion
        #region Diagnostic Module
        public Logger CurrentLogger
        {
            get
            {
                // Until a job logger exists, this caches the common logger in _logger, and it
                // stays so until MakeANewConversionJob replaces it.
                if (_logger == null)
                {
                    _logger = CurrentCommonLogger;
                }
                return _logger;
            }
        }

        public Logger CurrentCommonLogger
        {
            get
            {
                // Created once on first read and named "Common_" plus that moment's hour and
                // minute.
                if (_commonLogger == null)
                {
                    ChangeLogTarget();
                    _commonLogger = LogManager.GetLogger("Common_" + DateTime.Now.Hour + "_" + DateTime.Now.Minute);
                }
                return _commonLogger;
            }
        }

        public IConvertJob CurrentConvertJob
        {
            get
            {
                return _currentConverterJob;
            }
        }

        public TuningJob GlobalTuningJob
        {
            get
            {
                if (_tuningJobs.ContainsKey("Global"))
                    return _tuningJobs["Global"];
                else
                    return null;
            }
        }

        public ITuningJob CurrentTuningJob
        {
            get
            {
                // Throws KeyNotFoundException when the current domain has no tuning job yet, as
                // happens right after a reset to "root" before SetTuningJob.
                return _tuningJobs[_currentDomain];
            }
        }

        public TuningJob GetAllTuningGlobalJob()
        {
            foreach (KeyValuePair<string, TuningJob> kvp in _tuningJobs)
            {
                if (kvp.Key == "Global")
                {
                    return kvp.Value;
                }
            }
            return null;
        }

        public List<TuningJob> GetAllTuningNonGlobalJob()
        {
            List<TuningJob> listToReturn = new List<TuningJob>();
            foreach (KeyValuePair<string, TuningJob> kvp in _tuningJobs)
            {
                if (kvp.Key != "Global")
                {
                    listToReturn.Add(kvp.Value);
                }
            }
            return listToReturn;
        }

        
        public ConversionalLogCollection ConversionLogs
        {
            get
            {
                return _conversionLog;
            }
        }

        public Dictionary<string, KeyValuePair<int, int>> GetConversionStatistics(GaldaviaModels fMode)
        {
            // Maps display keys to pairs of (raw object count, count from the tuning job's
            // statistics), with 0 where no raw count is known. Keys from several domains get the
            // prefix "[domain]" plus two spaces.
            Dictionary<string, KeyValuePair<int, int>> ret = new Dictionary<string, KeyValuePair<int, int>>();
            if (_currentConverterJob.CurrentVendor == Vendors.Garleto)
            {
                GaldaviaGateConvertJob fcj = _currentConverterJob as GaldaviaGateConvertJob;
                var autoret = fcj.lornelio.GetConversionStatistics();
                // With more than one domain, every node key is prefixed: domain "dmz" and node
                // "address" give "[dmz]  address". With one domain, only a "root" entry is used,
                // unprefixed, and a single non-root domain yields an empty result. fMode is not
                // used on this path.
                if (autoret.Count > 1)
                {
                    foreach (KeyValuePair<string, Dictionary<string, int>> kvp in autoret)
                    {
                        foreach (KeyValuePair<string, int> val in kvp.Value)
                        {
                            string strKey = "[" + kvp.Key + "]  " + val.Key;
                            ret[strKey] = new KeyValuePair<int, int>(0, val.Value);
                        }
                    }
                }
                else
                {
                    if (autoret.ContainsKey("root"))
                    {
                        foreach (var node in autoret["root"])
                        {
                            ret[node.Key] = new KeyValuePair<int, int>(0, node.Value);
                        }
                        return ret;
                    }
                }
            }
            else
            {
                // Visits every tuning job in dictionary order; that order decides which job the
                // unprefixed case below returns.
                foreach (KeyValuePair<string, TuningJob> tjs in _tuningJobs)
                {
                    //only split Vendors in below list into domains, rest Vendors are not 
                    //member of domains
                    Dictionary<string, int> tmp = tjs.Value.GetConversionStatistics(fMode);
                    if (_currentConverterJob.CurrentVendor == Vendors.PAN ||
                        _currentConverterJob.CurrentVendor == Vendors.Juniper ||
                        _currentConverterJob.CurrentVendor == Vendors.Cisco ||
                        _currentConverterJob.CurrentVendor == Vendors.Checkpoint ||
                        _currentConverterJob.CurrentVendor == Vendors.Sonicwall ||
                        _currentConverterJob.CurrentVendor == Vendors.Lucent ||
                        _currentConverterJob.CurrentVendor == Vendors.McAfee ||
                        _currentConverterJob.CurrentVendor == Vendors.TippingPoint)
                    {
                        // The "#Global" key is left out of the domain-split statistics.
                        if (tjs.Key == "#Global")
                            continue;
                        foreach (KeyValuePair<string, int> orgNodeName in tmp)
                        {
                            string strKey = "[" + tjs.Key + "]  " + orgNodeName.Key;
                            //get the raw object Counter
                            int rawCounter = 0;
                            // The raw count comes from the tuning job's RawObjectCounter, and
                            // nodes missing there get 0.
                            if (tjs.Value.RawObjectCounter.ContainsKey(orgNodeName.Key))
                                rawCounter = tjs.Value.RawObjectCounter[orgNodeName.Key].ObjCounter;
                            ret[strKey] = new KeyValuePair<int, int>(rawCounter, orgNodeName.Value);
                        }
                    }
                    else
                    {
                        // Provider1 is prefixed like the domain vendors, but its raw count is
                        // always 0.
                        if (_currentConverterJob.VenderSeries == VendorModels.Provider1)
                        {
                            foreach (KeyValuePair<string, int> orgNodeName in tmp)
                            {
                                string strKey = "[" + tjs.Key + "]  " + orgNodeName.Key;
                                ret[strKey] = new KeyValuePair<int, int>(0, orgNodeName.Value);
                            }
                        }
                        else
                        {
                            foreach (KeyValuePair<string, int> orgNodeName in tmp)
                            {
                                // Without domains every node is written under its own name, and
                                // the method returns after the first tuning job.
                                ret[orgNodeName.Key] = new KeyValuePair<int, int>(0, orgNodeName.Value);
                            }
                            return ret;
                        }                        
                    }
                }
            }
            return ret;
        }

        #region Check License And Activation
        public void ValidateLicense()
        {
            // Checks expiration only while not activated, so this method never rechecks a license
            // once it is marked activated.
            if (ConverterManager.Instance.IsActivated == false)
            {
                _licenseValidator = new LicenseValidator();
                ConverterManager.Instance.IsActivated = _licenseValidator.CheckLicenseExpiration();
            }
        }
        // conversion timer for user experience & preformance
        public void ConversionTimerReset()
        {
            // Start and Stop pairs accumulate between resets: runs of 3 s and 4 s give 7 s. Stop
            // must follow a Start, or the span is measured from a default DateTime.
            _totalTime = new TimeSpan();
        }
        public void ConversionTimerStart()
        {
            _startTime = System.DateTime.Now;
        }
        public void ConversionTimerStop()
        {
            _endTime = System.DateTime.Now;
            _totalTime += _endTime - _startTime;
        }
        public string GetTotalConversionTime()
        {
            string strTimeCount = "";
            // Adds only nonzero components. Hours is the hour component, so whole days do not
            // appear, and an all-zero span gives an empty string.
            if (_totalTime.Hours > 0)
                strTimeCount = strTimeCount + _totalTime.Hours.ToString() + "hr ";
            if (_totalTime.Minutes > 0)
                strTimeCount = strTimeCount + _totalTime.Minutes.ToString() + "min ";
            if (_totalTime.Seconds > 0)
                strTimeCount = strTimeCount + (_totalTime.Seconds + Convert.ToDouble(_totalTime.Milliseconds / 100) *0.1).ToString() + "sec";
            return (strTimeCount);
        }
        #endregion
        #region Send Statistic request
        private void _StatisticCallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The host comes from the "StatisticHost" app setting, and the port is fixed at "80".
            SendStatisticRequest(AppConfigHelper.GetAppSettingValue("StatisticHost"), "80");
        }

        private void _StatisticCallWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }
        public static string SendStatisticRequest(string host, string port)
        {
            try
            {
                // Blocks for 30 to 59 seconds, since Random.Next excludes its upper bound, before
                // doing anything else, so it must run off the UI thread. Any failure after that,
                // including the machine-code lookup or the 5 second timeout, is logged and yields
                // an empty string.
                Random ran = new Random();
                int RandKey = ran.Next(30, 60);
                System.Threading.Thread.Sleep(RandKey * 1000);
                ConverterManager.Instance.ValidateLicense();
                string htmlPage = "";
                if (ConverterManager.Instance.IsActivated == true)
                {
                    htmlPage = "premium.html";
                }
                else
                {
                    htmlPage = "trial.html";
                }
                // LicenseHID is null only when activated with no stored ID; that case falls back
                // to the machine code.
                if (ConverterManager.Instance.LicenseHID == null)
                {
                    ConverterManager.Instance.LicenseHID = ConverterManager.Instance.HWID;
                }
                string hwid = ConverterManager.Instance.LicenseHID;
                // The request picks the page by activation state and sends the license ID as the
                // whole query string.
                string url = "http://" + host + ":" + port + "/" + htmlPage + "?" + hwid;
                WebRequest request = WebRequest.Create(url);
                request.Timeout = 5000;
                WebResponse response = request.GetResponse();
                Stream st = response.GetResponseStream();
                StreamReader reader = new StreamReader(st, System.Text.Encoding.GetEncoding("utf-8"));
                try
                {
                    // The response is closed after the body is read, and the reader is disposed in
                    // finally whether or not the read succeeds.
                    string strSend = reader.ReadToEnd();
                    if (response != null)
                        response.Close();
                    ConverterManager.Instance.CurrentLogger.Debug("Send statistic request to url " + url);
                    return strSend;
                }
                finally
                {
                    if (reader != null)
                        ((IDisposable)reader).Dispose();

                }

            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.ErrorException("Send statistic request exception: ", ex);
            }
            return "";
        }
        #endregion
        #endregion
    }
}
