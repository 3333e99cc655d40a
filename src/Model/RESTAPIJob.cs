/*
 * Wraps a REST connector for one device address and stored credentials. It checks the input, reads
 * the firmware version and the interface list, and backs up or restores configuration. Most device
 * calls wrap a single Get, Put or Post between Login and Logout. OSVersion is filled by
 * ValidateInput and steers BackUpConfig and RestoreConfig: backup refuses any version not
 * containing v5.4, and both add a global scope option only for exactly v5.4.1. The reading calls
 * turn errors into warnings and empty results, while BackUpConfig throws.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DalneTec.Utils;

namespace DalneTec.Model
{
    public class RESTAPIJob
    {
        /// <summary>
        /// Built from the device address only; the credentials go to each Login call instead.
        /// </summary>
        private RESTAPIConnector Connector;
        private string UserName;
        private string Password;
        private string DeviceIP;
        /// <summary>
        /// Empty when the version query failed; set by ValidateInput or copied by the copy
        /// constructor, and read by the backup, restore and version checks.
        /// </summary>
        public string OSVersion;

        public RESTAPIJob(string deviceIP, string username, string password)
        {
            DeviceIP = deviceIP;
            UserName = username;
            Password = password;
            Connector = new RESTAPIConnector(deviceIP);
        }

        /// <summary>
        /// Copies the address, credentials and OSVersion but creates a fresh connector, so the copy
        /// never uses the original's connector instance.
        /// </summary>
        public RESTAPIJob(RESTAPIJob APIJob)
        {
            DeviceIP = APIJob.DeviceIP;
            UserName = APIJob.UserName;
            Password = APIJob.Password;
            OSVersion = APIJob.OSVersion;
            Connector = new RESTAPIConnector(APIJob.DeviceIP);
        }

        // Login to device
        // Two checkings, 1. whether a valid device ip provided. 2. whether login is possible
        public bool ValidateInput()
        {
            if (!TuningUtil.IsIPAddress(DeviceIP))
            {
                WindowManager.ShowNotificationWarning("Please provide a valid device IP.");
                return false;
            }

            if (String.IsNullOrEmpty(UserName))
            {
                WindowManager.ShowNotificationWarning("Please input the user name.");
                return false;
            }

            //try to login
            bool loginSuccess = Connector.Login(UserName, Password);
            // After a successful login the version is read, and a warning is shown for versions
            // without v5.4, e.g. v6.0 or an empty result. The input still counts as valid in that
            // case.
            if (loginSuccess)
            {
                // GetOSVersion does its own Login and Logout around the query.
                OSVersion = GetOSVersion();
                Connector.Logout();
                if (OSVersion.IndexOf("v5.4") < 0)
                {
                    WindowManager.ShowNotificationWarning("Warning: Restore can be done only in GaldaviaOS v5.4.");
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the top-level version field of the firmware monitor response. An empty response
        /// gives an empty string. Any exception, including a missing version field, is shown as a
        /// warning and also yields an empty string.
        /// </summary>
        public string GetOSVersion()
        {
            //get the os version
            try
            {
                Connector.Login(UserName, Password);
                string response = Connector.Get("monitor", "system", "firmware", "", "", null);
                Connector.Logout();

                if (String.IsNullOrEmpty(response))
                {
                    return "";
                }
                else
                {
                    JObject pset = JsonConvert.DeserializeObject<JObject>(response);
                    JToken results = pset["version"];
                    return results.ToString();
                }
            }
            catch (System.Exception ex)
            {
                WindowManager.ShowNotificationWarning(ex.Message);
                return "";
            }
        }

        // get interfaces type in physical, hard-switch, switch and vap-switch
        public List<string> GetTargetDeviceInterface()
        {
            try
            {
                Connector.Login(UserName, Password);
                string response = Connector.Get("cmdb", "system", "interface", "", "", null);
                Connector.Logout();

                // A malformed response or a missing results field throws here or on the next lines
                // and ends in the catch, which returns an empty list.
                JObject pset = JsonConvert.DeserializeObject<JObject>(response);
                JToken results = pset["results"];
                List<APIResponseInterface> interfaceList = JsonConvert.DeserializeObject<List<APIResponseInterface>>(results.ToString());

                List<string> ret = new List<string>();
                foreach (var intf in interfaceList)
                {
                    // Only these four type values are kept, compared case-sensitively; the names
                    // stay in the order the device returned them.
                    if (intf.type == "physical" || intf.type == "hard-switch" || intf.type == "switch" || intf.type == "vap-switch")
                    {
                        ret.Add(intf.name);
                    }
                }
                return ret;
            }
            catch (System.Exception ex)
            {
                WindowManager.ShowNotificationWarning(ex.Message);
                return new List<string>();
            }
        }

        /*
         * Retrieve back up config from device.
         * The data is base 64 encoded.
         */
        public string BackUpConfig()
        {
            // Needs OSVersion set beforehand. This is a substring test, so v5.4.0, v5.4.1 or any
            // string containing v5.4 passes, and anything else throws before any login.
            if (OSVersion.IndexOf("v5.4") < 0)
            {
                throw new Exception("Backup failed: Backup can be done only in GaldaviaOS v5.4.");
            }
            Dictionary<string, string> getOption = new Dictionary<string,string>();
            getOption.Add("destination", "file");
            // Exact comparison: only v5.4.1 adds scope=global, while v5.4.0 sends destination=file
            // alone.
            if (OSVersion == "v5.4.1")
            {
                getOption.Add("scope", "global");
            }
            Connector.Login(UserName, Password);
            string response = Connector.Get("monitor", "system", "config", "backup", "", getOption);
            Connector.Logout();
            return response;
        }

        public void EnableVdomAdmin()
        {
            Connector.Login(UserName, Password);
            string data = "{\"json\" : {\"vdom-admin\" : \"enable\"}}";
            Connector.Put("cmdb", "system", "global", "", "", null, ref data);
        }

        /// <summary>
        /// Unlike the substring checks elsewhere, this accepts only the two exact strings v5.4.0
        /// and v5.4.1.
        /// </summary>
        public bool IsVersion54()
        {
            return OSVersion == "v5.4.0" || OSVersion == "v5.4.1"; 
        }

        /*
         * Style:curl -u username:passwd -X POST -d @data https://<device-ip>/api/v2/monitor/system/config/restore/?access_token=<access-token>
         * The file content should be base64 encoded as part of a json object {"file_content":data}
         */
        public bool RestoreConfig(ref string APIData)
        {
            Dictionary<string, string> postOption = new Dictionary<string, string> { { "source", "upload" } };
            // Same exact-version rule as the backup: scope=global is sent only for v5.4.1, next to
            // source=upload.
            if (OSVersion == "v5.4.1")
            {
                postOption.Add("scope", "global");
            }
            Connector.Login(UserName, Password);
            string response = Connector.Post("monitor", "system", "config", "restore", "", postOption, ref APIData);
            Connector.Logout();
            // Success means only that the response body was non-empty; its content is not
            // inspected.
            return !String.IsNullOrEmpty(response);
        }

        /* 
         * 1. read config file and store as string
         * 2. encode the entire string as base64
         * 3. the upload data is {"file_content":<base64_string>}
         */
        public string GetRestoreConfigInput(string filepath, ref string defaultConfig)
        {
            System.IO.StreamReader reader = new System.IO.StreamReader(filepath);
            string configStr = reader.ReadToEnd();
            // defaultConfig is placed before the file text and both are encoded together. For
            // example, defaultConfig "a" and file text "b" give the UTF-8 bytes of "ab", base64
            // YWI=, returned as {'file_content':"YWI="}.
            byte[] configBytes = System.Text.Encoding.UTF8.GetBytes(defaultConfig + configStr);
            string base64Config = System.Convert.ToBase64String(configBytes);
            return "{'file_content':\"" + base64Config + "\"}";
        }
    }

    /// <summary>
    /// Target type for each entry of the interface results array; Json.NET fills name and type from
    /// the JSON keys of the same names.
    /// </summary>
    public class APIResponseInterface
    {
        public string name;
        public string type;
    }
}
