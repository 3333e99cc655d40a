/*
 * Runs the engine's pre-parse step to discover a configuration's VDOMs and records which of them
 * the user keeps. DoConvertForGetVDOM prepares the output directory and calls the engine with the
 * array from EngineDLLParamVDOM. It wraps the outcome in a ConvertResult stored as CurrentResult.
 * On success it passes the engine's job output to LoadForVDOMParse, which vendor subclasses
 * override to fill VdomList. KeepSelectedVDOMList replaces that list, and ReadResolvedJson
 * serializes it together with the job's other resolve data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;

using DalneTec.MessageProcessor;

namespace DalneTec.Model
{
    public class VdomConvertJob : ConvertJob
    {
        /// <summary>
        /// Every path sets CurrentResult before returning, and the method catches any exception
        /// instead of throwing. A directory failure gives a Failed_SHOW result carrying the
        /// exception text, and any later failure gives a Failed_HIDE result with a fixed message.
        /// </summary>
        public virtual IConvertResult DoConvertForGetVDOM()
        {
            IConvertResult result = null;
            string resultString = "";

            try
            {
                ConverterManager.Instance.CurrentLogger.Info("Parse VDOM: " + SourceInfo);

                try
                {
                    PrepareOutputDir(OutputDir);
                }
                catch (Exception e)
                {
                    result = new ConvertResult("Unable to create the output directory: " + e.Message, ConvertOperationStatus.Failed_SHOW);
                    CurrentResult = result;
                    return result;
                }

                EngineRunning = true;

                string jobDir;
                string resultMessage;
                string rawData;
                // EngineRunning is true only while the engine call runs. The out values feed the
                // result and, on success, the VDOM load.
                int resultCode = EngineInvoker.Instance.InvokeEnginePreParse(EngineDLLParamVDOM, out jobDir, out resultMessage, out rawData, out resultString);
                EngineRunning = false;

                SetConvertJobInfo("PreParser running complete");

                result = new ConvertResult(resultMessage, resultCode, resultString);
                result.SetCachedRawData(rawData);

                if (result.OperationStatus == ConvertOperationStatus.Succeed)
                {
                    SetConvertJobInfo("Loading preparse result...");
                    // Only a succeeded result triggers the load. An exception thrown by a subclass
                    // here is caught below, so its own message is replaced by the fixed
                    // Failed_HIDE message.
                    LoadForVDOMParse(jobDir);
                }
                

                CurrentResult = result;
                return result;
            }
            catch (Exception ex)
            {
                // resultString is appended so the engine's output text reaches the log even when
                // the failure happened after the engine returned.
                ConverterManager.Instance.CurrentLogger.Error("Parse Failed: " + ex.Message + "\r\n" + resultString);
                result = new ConvertResult("Unsupported configuration file format.\nFor assistance please contact\nfeedback@vendor.example.", ConvertOperationStatus.Failed_HIDE);
                CurrentResult = result;
                return result;
            }
        }
        
        /// <summary>
        /// Shorter than the vendor phase arrays: only vendor, series, source config and output
        /// directory follow the fixed first token.
        /// </summary>
        public string[] EngineDLLParamVDOM
        {
            get
            {
                List<string> param = new List<string>();

                param.Add("ForCompatibility");
                param.Add("-mode");
                param.Add(GetVendorStr(CurrentVendor));
                param.Add("-series");
                param.Add(GetVenderSeriesStr(VenderSeries));
                param.Add("-config");
                param.Add(SourceConfigFilePath);
                param.Add("-dstdir");
                param.Add(OutputDir);

                return param.ToArray();
            }
        }

        /// <summary>
        /// Does nothing here, so a job type that does not override it leaves VdomList untouched
        /// after the pre-parse.
        /// </summary>
        protected virtual void LoadForVDOMParse(string JsonStr)
        {
        }

        public override String ReadResolvedJson()
        {
            // The current domain is read from ConverterManager at call time; the job does not
            // store it.
            string domain = ConverterManager.Instance.GetCurrentDomain();
            ConvertResolveObject cResolveObject = new ConvertResolveObject
            {
                    CurrVdom = domain,
                    Product = this.Product,
                    Version = this.Version,
                    Route = this.RouteResolveList,
                    Interface = this.InterfaceResolveList,
                    VPNPhase2 = this.VPNResolveList,
                    LucentPolicyResolve = this.LucentPolicyResolve,
                    AdminContext = this.CiscoAdminContext,
                    SecurityContext = this.CiscoSecurityContext,
                    ContextInterface = this.CiscoContextInterface,
                    SelectedVdom = this.VdomList
            };
            return JsonConvert.SerializeObject(cResolveObject);
        }

        /// <summary>
        /// Stores the caller's list reference as VdomList, so ReadResolvedJson reports the user's
        /// selection as SelectedVdom.
        /// </summary>
        public void KeepSelectedVDOMList(List<string> vList)
        {
            VdomList = vList;
        }
    }
}
