/*
 * Holds four file paths for one domain: objects, rulebase, users and routes.
 */
using DalneTec.Utils;

namespace DalneTec.View
{
    public class DomainConfigFilePath
    {
        public string ObjectFilePath { get; set; }
        public string RulebaseFilePath { get; set; }
        public string UserFilePath { get; set; }
        public string RouteFilePath { get; set; }
    }
}
