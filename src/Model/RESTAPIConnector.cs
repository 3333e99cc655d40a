/*
 * Runs one logged-in session against a device's HTTPS REST API. Login posts the credentials, and
 * SaveCookies keeps the returned cookies plus a token taken from the "ccsrftoken" cookie. Get,
 * Post and Put build a URL with GetAPIUrl, attach that token as an X-CSRFTOKEN header and the
 * saved cookie container through SetCookies, send the request, read the body and save any new
 * cookies, so Login has to come first for them to be authorized. Every public call overwrites the
 * shared APIRequest and APIResponse fields, so an instance carries one request at a time. Failures
 * come back as plain exceptions whose text is picked by GetLogErrorMessage or
 * GetRequestErrorMessage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Text;
using DalneTec.Utils;

namespace DalneTec.Model
{
    public class RESTAPIConnector
    {
        /// <summary>
        /// Replaced by every call; SetCookies, SaveCookies, ReadAPIResponse and WriteAPIRequestData
        /// all act on whichever request was created last.
        /// </summary>
        private HttpWebRequest APIRequest = null;
        private HttpWebResponse APIResponse = null;

        /// <summary>
        /// Session cookies carried from Login to later calls; SaveCookies replaces this with the
        /// last request's container, then adds the response cookies to it.
        /// </summary>
        private CookieContainer Cookies = null;

        /// <summary>
        /// Quote-stripped value of the "ccsrftoken" cookie, sent back as the X-CSRFTOKEN header on
        /// each authorized request.
        /// </summary>
        private string CSRFToken = null;
        private string DeviceIP = null;
        private string URLPrefix;

        // The device answers with its own (self-signed) certificate, so it is accepted for this
        // connector's requests only; other requests of the process keep their certificate checks.
        private static readonly RemoteCertificateValidationCallback AcceptDeviceCertificate =
                 (param0, param1, param2, param3) =>
                 {
                     return true;
                 };

        public RESTAPIConnector(string deviceIP)
        {
            DeviceIP = deviceIP;
            URLPrefix = string.Format("https://{0}/api/v2",DeviceIP);
        }

        /// <summary>
        /// Login the Device via API
        /// </summary>
        /// <param name="username">Username</param>
        /// <param name="password">Password</param>
        /// <returns>Whether the login succeeded</returns>
        public bool Login(string username, string password)
        {
            try
            {
                // Credentials go in the query string, escaped so characters such as & or = cannot
                // split them; a null name or password is sent as empty.
                string requestUrl = string.Format("https://{0}/logincheck?username={1}&secretkey={2}", this.DeviceIP, Uri.EscapeDataString(username ?? ""), Uri.EscapeDataString(password ?? ""));

                this.APIRequest = WebRequest.Create(requestUrl) as HttpWebRequest;
                this.APIRequest.ServerCertificateValidationCallback = AcceptDeviceCertificate;
                this.APIRequest.Method = "POST";
                this.APIRequest.Timeout = 2000;
                // A fresh container starts a new session, and SaveCookies then adopts it as
                // Cookies, dropping cookies from any earlier login.
                this.APIRequest.CookieContainer = new CookieContainer();
                this.APIRequest.ContentLength = 0;

                this.APIResponse = this.APIRequest.GetResponse() as HttpWebResponse;
                
                SaveCookies();
                
                this.APIResponse.Close();

                // A login counts as successful only when SaveCookies found a ccsrftoken cookie
                // whose value is longer than 6 characters; a reply without a usable token gives
                // false plus a warning instead of an exception.
                bool isOk = CSRFToken.Length > 6;

                if (!isOk)
                {
                    WindowManager.ShowNotificationWarning("Log in failed: Please check the user name and the password.");
                }

                return isOk;
            }
            catch (WebException ex)
            {
                string errMsg = this.GetLogErrorMessage(ex);
                throw new Exception("Log in failed: " + errMsg);
            }
            catch (Exception ex)
            {
                throw new Exception("Log in failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Get HTTP Web Error Message
        /// </summary>
        /// <param name="ex">The web exception</param>
        /// <returns>The error message</returns>
        private string GetLogErrorMessage(WebException ex)
        {
            // A connect failure or timeout is told apart by a plain HTTP probe: if TestConnection
            // reaches the device, the credentials are blamed, otherwise the IP or the link. The
            // probe overwrites APIRequest and APIResponse.
            if (ex.Status == WebExceptionStatus.ConnectFailure || ex.Status == WebExceptionStatus.Timeout)
            {
                if (this.TestConnection())
                {
                    return "Please check the user name and the password.";
                }
                else
                {
                    return "Please check the device IP and the connection to device.";
                }
            }
            else if (ex.Status == WebExceptionStatus.SendFailure)
            {
                return "Please enable the service on target device by CLI \"config system global\" -> \"append admin-https-ssl-versions tlsv1-0\"";
            }

            return ex.Message;
        }

        /// <summary>
        /// ProtocolError is how HttpWebRequest reports a non-success HTTP status such as 404 or
        /// 500, so any such status is shown as a syntax problem in the API call.
        /// </summary>
        private string GetRequestErrorMessage(WebException ex)
        {
            if (ex.Status == WebExceptionStatus.ConnectFailure)
            {
                return "Please check the connection to the device.";
            }
            else if (ex.Status == WebExceptionStatus.ProtocolError)
            {
                return "Please check the input syntax of API.";
            }

            return ex.Message;
        }

        /// <summary>
        /// Get data from Device via API
        /// </summary>
        /// <param name="API">"cmdb" or "monitor"</param>
        /// <param name="path">API path</param>
        /// <param name="name">API object</param>
        /// <param name="action">API action</param>
        /// <param name="mkey">API mkey</param>
        /// <param name="parameters">The additional parameters</param>
        /// <returns>The API response</returns>
        public string Get(string API, string path, string name, string action, string mkey, Dictionary<string, string> parameters)
        {
            try
            {
                string requestUrl = GetAPIUrl(API, path, name, action, mkey, parameters);
                APIRequest = WebRequest.Create(requestUrl) as HttpWebRequest;
                APIRequest.ServerCertificateValidationCallback = AcceptDeviceCertificate;
                APIRequest.Method = "GET";
                // Adds the session token header and cookie container; without a prior Login the
                // token header is sent empty-valued and the call is not authorized.
                this.SetCookies();

                APIResponse = APIRequest.GetResponse() as HttpWebResponse;
                string responseStr = ReadAPIResponse();

                // Saved after reading so cookies renewed by the device carry over to the next
                // call.
                SaveCookies();
                APIResponse.Close();


                return responseStr;
            }
            catch (WebException ex)
            {
                string errMsg = this.GetRequestErrorMessage(ex);
                throw new Exception("Request failed: " + errMsg);
            }
            catch (Exception ex)
            {
                throw new Exception("Request failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Post data to Device via API.
        /// </summary>
        /// <param name="API">"cmdb" or "monitor"</param>
        /// <param name="path">API path</param>
        /// <param name="name">API object</param>
        /// <param name="action">API action</param>
        /// <param name="mkey">API mkey</param>
        /// <param name="parameters">The additional parameters</param>
        /// <param name="data">The data to be post</param>
        /// <returns>The API response</returns>
        public string Post(string API, string path, string name, string action, string mkey, Dictionary<string, string> parameters, ref string data)
        {
            try
            {
                string requestUrl = GetAPIUrl(API, path, name, action, mkey, parameters);
                APIRequest = WebRequest.Create(requestUrl) as HttpWebRequest;
                APIRequest.ServerCertificateValidationCallback = AcceptDeviceCertificate;
                APIRequest.Method = "POST";
                // Headers and cookies must be set before WriteAPIRequestData, because
                // HttpWebRequest rejects header changes once the request stream has been obtained.
                SetCookies();
                WriteAPIRequestData(ref data);

                APIResponse = APIRequest.GetResponse() as HttpWebResponse;
                string responseStr = ReadAPIResponse();

                SaveCookies();
                APIResponse.Close();

                return responseStr;
            }
            catch (WebException ex)
            {
                string errMsg = this.GetRequestErrorMessage(ex);

                throw new Exception("Request failed: " + errMsg);
            }
            catch (Exception ex)
            {

                throw new Exception("Request failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Put data to Device via API.
        /// </summary>
        /// <param name="API">"cmdb" or "monitor"</param>
        /// <param name="path">API path</param>
        /// <param name="name">API object</param>
        /// <param name="action">API action</param>
        /// <param name="mkey">API mkey</param>
        /// <param name="parameters">The additional parameters</param>
        /// <param name="data">The data to be post</param>
        /// <returns>The API response</returns>
        public string Put(string API, string path, string name, string action, string mkey, Dictionary<string, string> parameters, ref string data)
        {
            try
            {
                string requestUrl = GetAPIUrl(API, path, name, action, mkey, parameters);

                // Same flow as Post with the PUT method: URL, token and cookies, JSON body, then
                // response text and cookie refresh.
                APIRequest = WebRequest.Create(requestUrl) as HttpWebRequest;
                APIRequest.ServerCertificateValidationCallback = AcceptDeviceCertificate;

                APIRequest.Method = "PUT";
                SetCookies();
                WriteAPIRequestData(ref data);

                APIResponse = APIRequest.GetResponse() as HttpWebResponse;
                string responseStr = ReadAPIResponse();

                SaveCookies();
                APIResponse.Close();

                return responseStr;
            }
            catch (WebException ex)
            {
                string errMsg = this.GetRequestErrorMessage(ex);
                throw new Exception("Request failed: " + errMsg);
            }
            catch (Exception ex)
            {
                throw new Exception("Request failed: " + ex.Message);
            }
        }


        /// <summary>
        /// Logout from the Device via API service
        /// </summary>
        /// <returns>Whether the logout succeeded</returns>
        public bool Logout()
        {
            try
            {
                string requestUlr = string.Format("https://{0}/logout/", this.DeviceIP);

                this.APIRequest = WebRequest.Create(requestUlr) as HttpWebRequest;
                this.APIRequest.ServerCertificateValidationCallback = AcceptDeviceCertificate;
                // Sends the current session token and cookies so the device can end that session;
                // Cookies and CSRFToken are left as they are afterwards.
                this.SetCookies();

                this.APIRequest.Method = "POST";
                this.APIRequest.Timeout = 2000;
                this.APIRequest.ContentLength = 0;

                this.APIResponse = this.APIRequest.GetResponse() as HttpWebResponse;
                this.APIResponse.Close();
                // Any response that does not raise a WebException counts as a successful logout,
                // whatever its status code.
                return true;


            }
            catch (WebException ex)
            {
                string errMsg = this.GetLogErrorMessage(ex);
                throw new Exception("Log out failed: " + errMsg);
            }
            catch (Exception ex)
            {
                throw new Exception("Log out failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Test the connection to Device
        /// </summary>
        /// <returns>Whether Device is accessible</returns>
        public bool TestConnection()
        {
            try
            {
                // Probes the device's plain HTTP root, independent of the API session; only a 200
                // answer within 2000 ms counts as reachable, and every failure is logged and
                // turned into false.
                string requestURL = "http://" + DeviceIP;

                APIRequest = WebRequest.Create(requestURL) as HttpWebRequest;
                APIRequest.ServerCertificateValidationCallback = AcceptDeviceCertificate;
                APIRequest.Method = "GET";
                APIRequest.Timeout = 2000;

                APIResponse = APIRequest.GetResponse() as HttpWebResponse;
                return APIResponse.StatusCode == HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Test connection failed: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Test the authorization
        /// </summary>
        public bool TestAuthorization()
        {
            try
            {
                // Fetches a monitor endpoint with the current token and cookies; any answer
                // without an exception means the session is authorized.
                APIRequest = WebRequest.Create(string.Format("http://{0}/api/v2/monitor/system/firmware/", DeviceIP)) as HttpWebRequest;
                APIRequest.ServerCertificateValidationCallback = AcceptDeviceCertificate;
                APIRequest.Headers.Add("X-CSRFTOKEN", CSRFToken);
                APIRequest.Method = "GET";

                APIRequest.Timeout = 5000;
                APIRequest.CookieContainer = Cookies;

                APIResponse = APIRequest.GetResponse() as HttpWebResponse;
                SaveCookies();

                return true;
            }
            catch (WebException ex)
            {
                // Only a message containing "401", such as "The remote server returned an error:
                // (401) Unauthorized.", gives false; other HTTP errors and timeouts give true.
                return ex.Message.IndexOf("401") < 0;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Test authorization failed: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Save cookies from response for login
        /// </summary>
        private void SaveCookies()
        {
            // After SetCookies this is the same container as Cookies, so response cookies are
            // added to the running session; a request without a container starts a new one.
            Cookies = APIRequest.CookieContainer ?? new CookieContainer();

            foreach (Cookie cookie in APIResponse.Cookies)
            {
                if (cookie.Name == "ccsrftoken")
                {
                    // The cookie value may arrive wrapped in double quotes, which are removed
                    // before it is used as the header value.
                    CSRFToken = cookie.Value.Replace("\"", "");
                }

                Cookies.Add(cookie);
            }
        }

        /// <summary>
        /// Set cookies to request for login
        /// </summary>
        private void SetCookies()
        {
            // Headers.Add appends, so this must run once per request, before any body is written.
            APIRequest.Headers.Add("X-CSRFTOKEN", CSRFToken);
            APIRequest.CookieContainer = Cookies;
        }

        /// <summary>
        /// Read the API response to string
        /// </summary>
        /// <returns>The response text</returns>
        private string ReadAPIResponse()
        {
            Stream stream = APIResponse.GetResponseStream();
            // The default StreamReader reads UTF-8 and switches only if the body starts with a
            // byte order mark.
            StreamReader sr = new StreamReader(stream);

            return sr.ReadToEnd();
        }

        /// <summary>
        /// Write the data to the API request as JSON
        /// </summary>
        /// <param name="data">The data to be written</param>
        private void WriteAPIRequestData(ref string data)
        {
            APIRequest.ContentType = "application/json";

            // ContentLength is the UTF-8 byte count, not the character count: "é" is one character
            // but two bytes. A null data string makes GetBytes throw, which Post and Put report as
            // a request failure.
            byte[] buffer = Encoding.UTF8.GetBytes(data);
            APIRequest.ContentLength = buffer.Length;

            Stream stream = APIRequest.GetRequestStream();
            stream.Write(buffer, 0, buffer.Length);
            stream.Flush();
        }

        /// <summary>
        /// Get the API URL
        /// </summary>
        /// <param name="API">"cmdb" or "monitor"</param>
        /// <param name="path">API path</param>
        /// <param name="name">API object</param>
        /// <param name="action">API action</param>
        /// <param name="mkey">API mkey</param>
        /// <param name="parameters">The additional parameters</param>
        /// <returns>The API URL</returns>
        private string GetAPIUrl(string API, string path, string name, string action, string mkey, Dictionary<string, string> parameters)
        {
            StringBuilder urlbuilder= new StringBuilder();

            // Example: API "cmdb", path "system", name "interface" gives
            // "{URLPrefix}/cmdb/system/interface"; name is always appended, even when empty.
            urlbuilder.Append( string.Format("{0}/{1}/{2}/{3}",
                this.URLPrefix,
                API, 
                path, 
                name));

            if (!string.IsNullOrEmpty(action))
            {
                urlbuilder.Append("/" + action);

                // mkey is used only when action is present, so "{base}/{action}/{mkey}" is
                // possible but "{base}/{mkey}" is not.
                if (!string.IsNullOrEmpty(mkey))
                {
                    urlbuilder.Append("/" + mkey);
                }
            }

            if (parameters != null && parameters.Count > 0)
            {
                string parameterString = GetUrlParameterString(parameters);
                // Example: parameters {"x":"1","y":"2"} add "?x=1&y=2"; a null or empty dictionary
                // adds nothing.
                urlbuilder.Append("?" + parameterString);
            }

            return urlbuilder.ToString();
        }

        /// <summary>
        /// Get the parameter string for URL
        /// </summary>
        /// <param name="parameters">The parameters</param>
        /// <returns>The parameter string</returns>
        private string GetUrlParameterString(Dictionary<string, string> parameters)
        {
            if (parameters == null || parameters.Count == 0)
            {
                return "";
            }
            else
            {
                List<string> parameterList = new List<string>();

                foreach (KeyValuePair<string, string> parameter in parameters)
                {
                    // Keys and values are joined as given, in the dictionary's enumeration order,
                    // so any URL escaping is up to the caller.
                    parameterList.Add(parameter.Key + "=" + parameter.Value);
                }

                return string.Join("&", parameterList.ToArray());
            }
        }
    }
}
