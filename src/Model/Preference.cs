/*
 * Holds the program's settings as one shared object, filled from the application's appSettings the
 * first time Instance is read. The constructor is private, so Instance is the only way to get the
 * object. The public setters change values on that same shared object for every caller.
 */
using System.Configuration;

namespace DalneTec.Model
{
    public class Preference
    {
        private Preference()
        {
            Initialize();
        }

        private void Initialize()
        {
            this.OutputDir = ConfigurationManager.AppSettings["OutputDir"];
            // The property takes its value from the key "EngineName", not "EngineFileName".
            this.EngineFileName = ConfigurationManager.AppSettings["EngineName"];
            this.Phase1OutputFile = ConfigurationManager.AppSettings["Phase1OutputFile"];
            this.ResolvedInputFile = ConfigurationManager.AppSettings["ResolvedInputFile"];
            this.InterfaceFile = ConfigurationManager.AppSettings["InterfaceFile"];
            this.ResultSummaryFile = ConfigurationManager.AppSettings["ResultSummaryFile"];
            this.ResultReportFile = ConfigurationManager.AppSettings["ResultReportFile"];
            this.ResultOrigFile = ConfigurationManager.AppSettings["ResultOrigFile"];
            this.ResultGaldaviaFile = ConfigurationManager.AppSettings["ResultGaldaviaFile"];            
            // This setting is not read from configuration; it always starts as OS52 and can only
            // be changed through its setter.
            this.GaldaviaOSVer = GaldaviaOSVersion.OS52;
            // bool.Parse accepts only "true" or "false" in any letter case; a missing key or other
            // text throws. The exception leaves _preference null, so the next read of Instance
            // tries again.
            this.MapObj2Itf = bool.Parse(ConfigurationManager.AppSettings["MapObj2Itf"]);
            this.IgnorePolicy = bool.Parse(ConfigurationManager.AppSettings["IgnorePolicy"]);
            this.OutputObjByRule = bool.Parse(ConfigurationManager.AppSettings["OutputObjByRule"]);
            this.DiscardUnused = bool.Parse(ConfigurationManager.AppSettings["DiscardUnused"]);
        }

        private static Preference _preference = null;
        private static object _syncObj = new object();

        public static Preference Instance
        {
            get
            {
                // This first check skips the lock once the object exists.
                if (_preference == null)
                {
                    lock (_syncObj)
                    {
                        // Checked again inside the lock because two threads may both pass the
                        // outer check; only the first to enter builds the object.
                        if (_preference == null)
                        {
                            _preference = new Preference();
                        }
                    }
                }

                return _preference;
            }
        }

        /// <summary>
        /// Missing string keys leave these properties null rather than throwing.
        /// </summary>
        public string OutputDir { get; set; }

        public string EngineFileName { get; set; }

        public string Phase1OutputFile { get; set; }

        public string ResolvedInputFile { get; set; }

        public string InterfaceFile { get; set; }

        public string ResultSummaryFile { get; set; }

        public string ResultReportFile { get; set; }

        public string ResultOrigFile { get; set; }

        public string ResultGaldaviaFile { get; set; }

        public GaldaviaOSVersion GaldaviaOSVer { get; set; }

        public bool MapObj2Itf { get; set; }

        public bool IgnorePolicy { get; set; }

        public bool OutputObjByRule { get; set; }

        public bool DiscardUnused { get; set; }        
    }
}
