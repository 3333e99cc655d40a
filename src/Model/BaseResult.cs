/*
 * Result types: BaseResult carries a status code and an error message, and each subclass adds one
 * payload, either a firewall object, a policy list or a full index.
 */
using System.Collections.Generic;
using DalneTec.Model.Tuning;

namespace DalneTec.Model
{
    public class BaseResult
    {
        /// <summary>
        /// New results start at 0, which marks success, so a caller only has to set ResultID when
        /// something fails.
        /// </summary>
        public BaseResult()
        {
            ResultID = 0;
        }
        public int ResultID { get; set; } // 0 for OK
        public string ErrorMessage { get; set; } // Error string if result failure
    }

    public class BaseFWResult : BaseResult
    {
        public BaseFWObject FWObj { get; set; } 
    }

    public class PolicyReorderResult : BaseResult
    {
        public List<PolicyOrg> pList { get; set; }
    }

    public class PolicyModifyResult : BaseResult
    {
        public int FullIndex { get; set; }
    }
}
