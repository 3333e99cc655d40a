/*
 * Plain records for vendor-specific details: rule-set summaries, security contexts and their
 * interfaces, IPS conversion counts, and logical-system to virtual-router assignments.
 */
using System.Collections.Generic;

namespace DalneTec.Model
{
    public class CheckPointRuleSetInfo
    {
        public string Name { get; set; }
        public string LastModifiedTime { get; set; }
        public int NumberOfRules { get; set; }
    }

    public class CiscoContextInterface
    {
        public string Name;
        public string Alias;
        public string VlanID;
        public string Context;
    }

    public class CiscoSecurityContextInfo
    {
        public string Name;
        public string FileName;
    }

    public class IPSConvStat
    {
        public string File { get; set; }
        /// <summary>
        /// Both counts are held as strings, so they must be parsed before any arithmetic on them.
        /// </summary>
        public string ConvRuleCnt { get; set; }
        public string TotalRuleCnt { get; set; }
    }

    public class JuniperVRAssignment
    {
        public string LogicalSystem { get; set; }
        public List<string> VirtualRouter { get; set; }
    }
}
