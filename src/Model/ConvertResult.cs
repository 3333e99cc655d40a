/*
 * Carries the outcome of a convert operation: a status, an error message, an engine log and two
 * cached text payloads. The status comes either directly as a ConvertOperationStatus or from an
 * integer code, and the cached texts are filled in afterwards through the two setters.
 */
using System;

namespace DalneTec.Model
{
    class ConvertResult : IConvertResult
    {
        public ConvertResult()
        {
            // CacheRouteData starts as an empty string in every constructor, while CacheData stays
            // null until SetCachedRawData is called.
            CacheRouteData = "";
        }
        public ConvertResult(string err, ConvertOperationStatus result)
        {
            CacheRouteData = "";
            this.ErrorMessage = err;
            this.OperationStatus = result;
        }

        public void SetCachedRawData(String Cache)
        {
            CacheData = Cache;
        }

        public void SetCachedRouteData(String Cache)
        {
            CacheRouteData = Cache;
        }

        public ConvertResult(string err, int resultID,String Log)
        {
            CacheRouteData = "";
            this.ErrorMessage = err;
            // Maps the integer code: 0 is Succeed, -1 Failed_SHOW, -2 Failed_HIDE, -3
            // Failed_SHOWLOG and 999 Limited; any other value, such as 5, gives Failed.
            switch (resultID)
            {
                case 0:
                    this.OperationStatus = ConvertOperationStatus.Succeed;
                    break;
                case -1:
                    this.OperationStatus = ConvertOperationStatus.Failed_SHOW;
                    break;
                case -2:
                    this.OperationStatus = ConvertOperationStatus.Failed_HIDE;
                    break;
                case -3:
                    this.OperationStatus = ConvertOperationStatus.Failed_SHOWLOG;
                    break;
                case 999:
                    this.OperationStatus = ConvertOperationStatus.Limited;
                    break;
                default:
                    this.OperationStatus = ConvertOperationStatus.Failed;
                    // This return skips the assignment below, so for an unrecognised code
                    // EngineLog stays null and the Log argument is dropped.
                    return;
            }
            this.EngineLog = Log;
        }
        public string ErrorMessage { get; set; }
        public ConvertOperationStatus OperationStatus { get; private set; }

        public string CacheData { get; private set; }

        public string CacheRouteData { get; private set; }


        public string EngineLog { get; private set; }
    }
}
