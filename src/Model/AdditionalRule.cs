/*
 * Plain data holders. AdditionalRule pairs an action type with a path of configuration keys, a key
 * and value to set, and a row index, and CollectAdditionalRuleResult carries a list of such rules
 * plus an error message and error row and column.
 */
using System.Collections.Generic;

namespace DalneTec.Model
{
    public class AdditionalRule
    {
        public RuleActionType actionType { get; set; }
        public List<string> configTrace { get; set; }
        public string setKey { get; set; }
        public string setValue { get; set; }
        public int rowIndex { get; set; }
    }

    public class CollectAdditionalRuleResult
    {
        /// <summary>
        /// Starts with resultID -1, a non-null empty rule list and error position 0, 0.
        /// </summary>
        public CollectAdditionalRuleResult()
        {
            resultID = -1;
            ruleList = new List<AdditionalRule>();
            errRow = 0;
            errCol = 0;
        }

        public List<AdditionalRule> ruleList { get; set; }
        public string errMsg { get; set; }
        public int errRow { get; set; }
        public int errCol { get; set; }
        public int resultID { get; set; }
    }
}
