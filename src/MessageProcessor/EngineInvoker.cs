/*
 * Wraps each native engine call in managed code. Most methods fetch the current license key from
 * ConverterManager and pass it with the caller's arguments to EngineWrapper. They then copy the
 * returned native strings into out parameters and release the native buffers through the matching
 * free function. Most methods return the engine's ResultID unchanged, with 0 taken as success. On
 * a managed exception most of them show a message box, log through ConverterManager's logger and
 * rethrow. A single shared instance is built when the type is first used.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DalneTec.Model;
using System.Configuration;

namespace DalneTec.MessageProcessor
{
    public class EngineInvoker
    {
        /// <summary>
        /// Assigned by the static constructor before any member of the type is first used.
        /// </summary>
        public static EngineInvoker Instance;

        static EngineInvoker()
        {
            Instance = new EngineInvoker();
            // AppSettings yields null when the EngineName key is absent, so EngineFilePath is then
            // null.
            Instance.EngineFilePath = ConfigurationManager.AppSettings["EngineName"];
        }

        public string EngineFilePath
        {
            get;
            set;
        }

        /// <summary>
        /// Runs the engine's ParseVDOM step. On ResultID 0 both Data and Cache are copied into
        /// returnData and cache; on any other value only ErrorMessage is copied into err. Log is
        /// copied in both cases. The out strings start empty, but PtrToStringAnsi returns null for
        /// a zero pointer, so a field the engine leaves as zero arrives as null.
        /// </summary>
        public int InvokeEnginePreParse(string[] parameters, out string returnData, out string err, out string cache, out string log)
        {
            returnData = "";
            err = "";
            cache = "";
            log = "";

            try
            {
                LicenseKey currentKey = ConverterManager.Instance.CurrentLicenseKey;
                // With no current license key, a default LicenseKey is used so that its
                // LicenseTerms and Signature still reach the engine, which decides how to treat
                // them.
                if(currentKey == null)
                {
                    currentKey = new LicenseKey();
                }
                // parameters.Length is sent as the argument count, so a null parameters array
                // throws here and is handled by the catch block.
                EngineResult nRet = EngineWrapper.ParseVDOM(parameters.Length, parameters, currentKey.LicenseTerms, currentKey.Signature);
                if (nRet.ResultID == 0)
                {
                    // ANSI decoding uses the system code page and stops at the first zero byte.
                    returnData = Marshal.PtrToStringAnsi(nRet.Data);
                    cache = Marshal.PtrToStringAnsi(nRet.Cache);
                }
                else
                {
                    err = Marshal.PtrToStringAnsi(nRet.ErrorMessage);
                }
                log = Marshal.PtrToStringAnsi(nRet.Log);

				// Each buffer is freed only after its text has been copied into a managed string;
				// freeing first would leave the read pointing at released memory.
				EngineWrapper.ConversionEngineFreeMemory(nRet.Data);
                EngineWrapper.ConversionEngineFreeMemory(nRet.Cache);
                EngineWrapper.ConversionEngineFreeMemory(nRet.Log);

                return nRet.ResultID;
            }
            catch(Exception e)
            {
                string errMessage = e.Message;
                // A zeroed struct goes in by value, and the filled struct comes back as the return
                // value.
                Engine_Info info = default(Engine_Info);
                info = EngineWrapper.ConversionEngineInfo(info);
                if (info.ResultID == 0)
                {
                    errMessage = Marshal.PtrToStringAnsi(info.FilePathInfo) + "\n\n";
                    errMessage += "At line: " + Marshal.PtrToStringAnsi(info.FileLineInfo);
                    errMessage += Marshal.PtrToStringAnsi(info.ReportInfo) + "\n";
                    EngineWrapper.ConversionEngineFreeMemory(info.ReportInfo);
                    EngineWrapper.ConversionEngineFreeMemory(info.FilePathInfo);
                    EngineWrapper.ConversionEngineFreeMemory(info.FileLineInfo);
                }

                // The dialog blocks until dismissed. Only the exception's own message is logged,
                // not the engine report, and the exception is rethrown to the caller.
                MessageBox.Show(errMessage);
                ConverterManager.Instance.CurrentLogger.Error("exception: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Same flow as InvokeEnginePreParse, with the selectedVDOM list sent alongside its own
        /// count; how the cache text is decoded depends on the vendor.
        /// </summary>
        public int InvokeEngineParse(string[] parameters, string[] selectedVDOM, out string returnData, out string err, out string cache, out string log)
        {
            try
            {
                returnData = "";
                err = "";
                cache = "";
                log = "";

                LicenseKey currentKey = ConverterManager.Instance.CurrentLicenseKey;
                if (currentKey == null)
                {
                    currentKey = new LicenseKey();
                }
                EngineResult nRet = EngineWrapper.ParseTest(parameters.Length, parameters, selectedVDOM.Length, selectedVDOM, currentKey.LicenseTerms, currentKey.Signature);
                if (nRet.ResultID == 0)
                {
                    returnData = Marshal.PtrToStringAnsi(nRet.Data);
                    // CurrentConvertJob is read whenever the engine returns 0, so a job must be
                    // set before this call.
                    if (ConverterManager.Instance.CurrentConvertJob.CurrentVendor == Vendors.Sonicwall ||
                        ConverterManager.Instance.CurrentConvertJob.CurrentVendor == Vendors.PAN)
                    {
                        //Sonicwall and PAN cache objects are decoded as UTF-8
                        byte[] byteArray = new byte[nRet.CacheSize];
                        // Exactly CacheSize bytes are copied, with no search for a terminator. For
                        // example, the four bytes 'a', 'b' and a two-byte é decode to the
                        // three-character string "abé".
                        Marshal.Copy(nRet.Cache, byteArray, 0, nRet.CacheSize);
                        cache = System.Text.Encoding.GetEncoding("UTF-8").GetString(byteArray, 0, byteArray.Length);
                    }
                    else
                    {
                        // Other vendors are read as ANSI text up to the first zero byte.
                        cache = Marshal.PtrToStringAnsi(nRet.Cache);                        
                    }
                }
                else
                {
                    err = Marshal.PtrToStringAnsi(nRet.ErrorMessage);
                }
                log = Marshal.PtrToStringAnsi(nRet.Log);
                
				EngineWrapper.ConversionEngineFreeMemory(nRet.Data);
                EngineWrapper.ConversionEngineFreeMemory(nRet.Cache);
                EngineWrapper.ConversionEngineFreeMemory(nRet.Log);


                return nRet.ResultID;
            }
            catch (Exception e)
            {
                string errMessage = e.Message;
                Engine_Info info = default(Engine_Info);
                info = EngineWrapper.ConversionEngineInfo(info);
                if (info.ResultID == 0)
                {
                    errMessage = Marshal.PtrToStringAnsi(info.FilePathInfo) + "\n\n";
                    errMessage += "At line: " + Marshal.PtrToStringAnsi(info.FileLineInfo);
                    errMessage += Marshal.PtrToStringAnsi(info.ReportInfo) + "\n";
                    EngineWrapper.ConversionEngineFreeMemory(info.ReportInfo);
                    EngineWrapper.ConversionEngineFreeMemory(info.FilePathInfo);
                    EngineWrapper.ConversionEngineFreeMemory(info.FileLineInfo);
                }

                MessageBox.Show(errMessage);
                ConverterManager.Instance.CurrentLogger.Error("exception: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Runs the conversion with the resolved, cached and cached-route JSON texts. log is
        /// assigned only inside the try block, which compiles because every catch path rethrows.
        /// Failures show only the exception message, without asking the engine for location
        /// details.
        /// </summary>
        public int InvokeEngineConvert(string[] parameters, string resolveJson, string cachedJson, string cachedRouteJson, out string returnData, out string cache, out string err, out string log)
        {
            returnData = "";
            err = "";
            cache = "";

            try
            {
                LicenseKey currentKey = ConverterManager.Instance.CurrentLicenseKey;
                if(currentKey == null)
                {
                    currentKey = new LicenseKey();
                }
                EngineResult nRet = EngineWrapper.ConvertTest(parameters.Length, parameters, resolveJson, cachedJson, cachedRouteJson, currentKey.LicenseTerms, currentKey.Signature);
                if (nRet.ResultID == 0)
                {
                    // For PAN, CacheSize bytes starting at Data are decoded as UTF-8; every other
                    // vendor reads Data as ANSI text up to the first zero byte, and cache is
                    // always read as ANSI.
                    if (ConverterManager.Instance.CurrentConvertJob.CurrentVendor == Vendors.PAN)
                    {
                        //PAN output is decoded as UTF-8 since it may contain non ASCII characters
                        byte[] byteArray = new byte[nRet.CacheSize];
                        Marshal.Copy(nRet.Data, byteArray, 0, nRet.CacheSize);
                        returnData = System.Text.Encoding.GetEncoding("UTF-8").GetString(byteArray, 0, byteArray.Length);
                    }
                    else
                    {
                        returnData = Marshal.PtrToStringAnsi(nRet.Data);
                    }
                    cache = Marshal.PtrToStringAnsi(nRet.Cache);
                }
                else
                {
                    err = Marshal.PtrToStringAnsi(nRet.ErrorMessage);
                }
                log = Marshal.PtrToStringAnsi(nRet.Log);
				
				EngineWrapper.ConversionEngineFreeMemory(nRet.Data);
                EngineWrapper.ConversionEngineFreeMemory(nRet.Cache);
                EngineWrapper.ConversionEngineFreeMemory(nRet.Log);


                return nRet.ResultID;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                ConverterManager.Instance.CurrentLogger.Error("exception: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Check Point MDS parse: no license key is sent. Only Cache (on ResultID 0) or
        /// ErrorMessage, plus Log, are read; Data is not read but is still passed to the free
        /// function.
        /// </summary>
        public int InvokeEngineCPMDSParse(string[] parameters, out string err, out string cache, out string log)
        {
            err = "";
            cache = "";
            log = "";

            try
            {
                EngineResult nRet = EngineWrapper.CheckpointMDSParse(parameters.Length, parameters);
                if (nRet.ResultID == 0)
                {
                    cache = Marshal.PtrToStringAnsi(nRet.Cache);
                }
                else
                {
                    err = Marshal.PtrToStringAnsi(nRet.ErrorMessage);
                }
                log = Marshal.PtrToStringAnsi(nRet.Log);
                
				EngineWrapper.ConversionEngineFreeMemory(nRet.Data);
                EngineWrapper.ConversionEngineFreeMemory(nRet.Cache);
                EngineWrapper.ConversionEngineFreeMemory(nRet.Log);


                return nRet.ResultID;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                ConverterManager.Instance.CurrentLogger.Error("exception: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Same flow as InvokeEngineCPMDSParse, but the engine entry point called is
        /// CheckpointRouteParse.
        /// </summary>
        public int InvokeEngineRouteParse(string[] parameters, out string err, out string cache, out string log)
        {
            err = "";
            cache = "";
            log = "";

            try
            {
                EngineResult nRet = EngineWrapper.CheckpointRouteParse(parameters.Length, parameters);
                if (nRet.ResultID == 0)
                {
                    cache = Marshal.PtrToStringAnsi(nRet.Cache);
                }
                else
                {
                    err = Marshal.PtrToStringAnsi(nRet.ErrorMessage);
                }
                log = Marshal.PtrToStringAnsi(nRet.Log);
				
				EngineWrapper.ConversionEngineFreeMemory(nRet.Data);
                EngineWrapper.ConversionEngineFreeMemory(nRet.Cache);
                EngineWrapper.ConversionEngineFreeMemory(nRet.Log);

                return nRet.ResultID;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                ConverterManager.Instance.CurrentLogger.Error("exception: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Produces a report from configJson. Only the Log buffer is freed here.
        /// </summary>
        public int InvokeEngineReport(string[] parameters, string configJson, out string err, out string log)
        {
            err = "";
            log = "";
            try
            {
                LicenseKey currentKey = ConverterManager.Instance.CurrentLicenseKey;
                if(currentKey == null)
                {
                    currentKey = new LicenseKey();
                }
                EngineResult nRet = EngineWrapper.Report(parameters.Length, parameters, configJson, currentKey.LicenseTerms, currentKey.Signature);
                // ResultID 999 is handled like 0: err stays empty for both. The value is still
                // returned unchanged, so the caller can tell the two apart.
                if(nRet.ResultID != 0 && nRet.ResultID != 999)
                {
                    err = Marshal.PtrToStringAnsi(nRet.ErrorMessage);
                }
                log = Marshal.PtrToStringAnsi(nRet.Log);

                EngineWrapper.ConversionEngineFreeMemory(nRet.Log);
                
                return nRet.ResultID;
            }
            catch(Exception e)
            {
                MessageBox.Show(e.Message);
                ConverterManager.Instance.CurrentLogger.Error("exception: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Returns 0 when the engine supplied a non-empty hardware ID and -1 otherwise; a zero
        /// pointer gives a null string, which also maps to -1.
        /// </summary>
        public int InvokeEngineHWID(out string HWID)
        {
            HWID = "";
            try
            {
                IntPtr hwid = EngineWrapper.GetHardwareID();
                HWID = Marshal.PtrToStringAnsi(hwid);
                EngineWrapper.ConversionEngineFreeMemory(hwid);
                if (!string.IsNullOrEmpty(HWID))
                {
                    return 0;
                }
                return -1;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                ConverterManager.Instance.CurrentLogger.Error("exception: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Verifies an activation code and signature against a hardware ID. Unlike most methods
        /// here, exceptions are logged but neither shown nor rethrown; Err receives the exception
        /// message and -999 is returned.
        /// </summary>
        public int InvokeEngineValidation(string code, string sign, string hid, out string SN, out DateTime expDate, out string Err, out string HID) 
        {
            SN = "";
            // expDate defaults to the current time, which is what callers get when the engine
            // returns no date or a code other than 0 or -201.
            expDate = DateTime.Now;
            HID = "";
            try
            {
                DLLKeyVerifyResult result = EngineWrapper.VerifyActivationCode(code, sign, hid);
                // Err is assigned before the ResultID check, so it is set on every path that does
                // not throw, success included.
                Err = Marshal.PtrToStringAnsi(result.ErrorMessage);

                // Codes 0 and -201 are both treated as carrying a serial number, expiry date and
                // hardware ID to copy out; any other code is only logged and returned.
                if(result.ResultID == 0 || result.ResultID == -201)
                {
                    SN = Marshal.PtrToStringAnsi(result.SN);
                    string expireDate = Marshal.PtrToStringAnsi(result.ExpDate);
                    EngineWrapper.ConversionEngineFreeMemory(result.SN);
                    EngineWrapper.ConversionEngineFreeMemory(result.ExpDate);

                    if (!string.IsNullOrEmpty(expireDate))
                    {
                        // Convert.ToDateTime parses with the current culture, so the same text can
                        // give a different day and month under other regional settings.
                        // Unparseable text throws FormatException, which the catch turns into
                        // -999.
                        expDate = Convert.ToDateTime(expireDate);
                    }
                    HID = Marshal.PtrToStringAnsi(result.HID);
                }
                else
                {
                    ConverterManager.Instance.CurrentLogger.Error("License Validation Failed:" + result.ResultID.ToString() + ":" + Err);
                }

                return result.ResultID;
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("exception: " + e.Message);
                Err = e.Message;
                return -999;
            }
        }

        /// <summary>
        /// Asks the update engine for the latest available build. These buffers come from
        /// UpdateEngine.dll, so they are released through UpdateEngineFreeMemory rather than
        /// ConversionEngineFreeMemory.
        /// </summary>
        public int InvokeEngineUpdateCheck(string LogPath, string DownloadPath,
            out string imageID, out string system, out string platform, out string firmversion, out string buildnum, out string builddate, out string releasetype, out string version)
        {
            imageID = "";
            system = "";
            platform = "";
            firmversion = "";
            buildnum = "";
            builddate = "";
            releasetype = "";
            version = "";
            try 
            {
                // All eight fields are copied and freed whatever ResultID is; each field is read
                // before it is released.
                UpdateResult result = EngineWrapper.UpdateCheck(LogPath, DownloadPath);
                imageID = Marshal.PtrToStringAnsi(result.Imgid);
                EngineWrapper.UpdateEngineFreeMemory(result.Imgid);
                system = Marshal.PtrToStringAnsi(result.System);
                EngineWrapper.UpdateEngineFreeMemory(result.System);
                platform = Marshal.PtrToStringAnsi(result.Platform);
                EngineWrapper.UpdateEngineFreeMemory(result.Platform);
                firmversion = Marshal.PtrToStringAnsi(result.Firmversion);
                EngineWrapper.UpdateEngineFreeMemory(result.Firmversion);
                buildnum = Marshal.PtrToStringAnsi(result.Buildnum);
                EngineWrapper.UpdateEngineFreeMemory(result.Buildnum);
                builddate = Marshal.PtrToStringAnsi(result.Builddate);
                EngineWrapper.UpdateEngineFreeMemory(result.Builddate);
                releasetype = Marshal.PtrToStringAnsi(result.Releasetype);
                EngineWrapper.UpdateEngineFreeMemory(result.Releasetype);
                version = Marshal.PtrToStringAnsi(result.Version);
                EngineWrapper.UpdateEngineFreeMemory(result.Version);
                return result.ResultID;
            }
            catch(Exception e)
            {
                MessageBox.Show(e.Message);
                ConverterManager.Instance.CurrentLogger.Error("exception: " + e.Message);
                throw e;
            }
        }


        /// <summary>
        /// Downloads the build described by the arguments, whose names mirror the fields
        /// InvokeEngineUpdateCheck returns; percentChangedCallback is handed to the native
        /// download.
        /// </summary>
        public int InvokeEngineUpdateDownload(string FileName, string LogPath, string DownloadPath, 
            string Imageid, string System, string Platform, string FirmwareVersion, 
            string Buildnum, string Builddate, string ReleaseType, string Version, 
            DownloaderPercentChange percentChangedCallback)
        {
            try
            {
                LicenseKey currentKey = ConverterManager.Instance.CurrentLicenseKey;
                // Without a license key a message is shown and 0 is returned without calling the
                // engine.
                if (currentKey == null)
                {
                    MessageBox.Show("We are sorry! Trial version cannot be upgraded!");
                    return 0;
                }
                UpdateResult result = EngineWrapper.UpdateDownload(currentKey.LicenseTerms, currentKey.Signature, 
                    FileName, LogPath, DownloadPath, Imageid, System, Platform, FirmwareVersion, Buildnum, Builddate, 
                    ReleaseType, Version, percentChangedCallback);
                EngineWrapper.UpdateEngineFreeMemory(result.Imgid);
                EngineWrapper.UpdateEngineFreeMemory(result.System);
                EngineWrapper.UpdateEngineFreeMemory(result.Platform);
                EngineWrapper.UpdateEngineFreeMemory(result.Firmversion);
                EngineWrapper.UpdateEngineFreeMemory(result.Buildnum);
                EngineWrapper.UpdateEngineFreeMemory(result.Builddate);
                EngineWrapper.UpdateEngineFreeMemory(result.Releasetype);
                EngineWrapper.UpdateEngineFreeMemory(result.Version);
                EngineWrapper.UpdateEngineFreeMemory(result.InstallFile);
                // The engine ResultID is returned; InstallFile is freed without being read.
                return result.ResultID;
            }
            catch(Exception e)
            {
                MessageBox.Show(e.Message);
                ConverterManager.Instance.CurrentLogger.Error("exception: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Fills Constants from the engine's build info, formatting the version as
        /// major.minor.patch; for example, 2, 10 and 3 give "2.10.3". BuildDate takes its seconds
        /// as 0. An out-of-range field such as month 13 makes the DateTime constructor throw.
        /// Errors are shown and logged but not rethrown, so Version and BuildNumber may already
        /// hold their new values.
        /// </summary>
        public static void InvokeEngineGetBuildInfo()
        {
            try
            {
                BuildInfo buildInfo = EngineWrapper.GetBuildInfo();
                Constants.Version = buildInfo.nMajor.ToString() + "." + buildInfo.nMinor.ToString() + "." + buildInfo.nPatch.ToString();
                Constants.BuildNumber = Marshal.PtrToStringAnsi(buildInfo.pBuildNum);
                Constants.BuildDate = new DateTime(buildInfo.nYear, buildInfo.nMonth, buildInfo.nDay, buildInfo.nHour, buildInfo.nMinute, 0);

                EngineWrapper.ConversionEngineFreeMemory(buildInfo.pBuildNum);                
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                ConverterManager.Instance.CurrentLogger.Error("exception: " + e.Message);
            }
        }
    }
}
