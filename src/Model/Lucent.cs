/*
 * Data holders for partitions and zone rule sets. A partition owns a list of zone rule sets, and
 * the assignment and resolve records tie an index, a partition and a zone rule set together with
 * interface and VLAN details.
 */
using System;
using System.Collections.Generic;

namespace DalneTec.Model
{
    public class LucentZoneRuleSet
    {
        public int RuleCount;
        public string Name { get; set; }
        public string PhysicalIntf { get; set; }
        public string ZoneVLANID { get; set; }
        public string Index { get; set; }
        public string HostBehindZone { get; set; }
    }

    public class LucentPartition
    {
        private List<LucentZoneRuleSet> _ruleSet;
        private string _name = "";

        public LucentPartition()
        {
            _ruleSet = new List<LucentZoneRuleSet>();
        }

        /// <summary>
        /// Contains compares references, since LucentZoneRuleSet does not override Equals. The same
        /// object is therefore added only once, but two separate objects with equal values are both
        /// added.
        /// </summary>
        public void AddZoneRuleSet(LucentZoneRuleSet rule)
        {
            if (!_ruleSet.Contains(rule))
            {
                _ruleSet.Add(rule);
            }
        }

        /// <summary>
        /// Removes the matching reference; a rule set that is not in the list is ignored.
        /// </summary>
        public void RemoveRuleSet(LucentZoneRuleSet rule)
        {
            if (_ruleSet.Contains(rule))
            {
                _ruleSet.Remove(rule);
            }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Returns the live list, so edits made through it bypass the duplicate check in
        /// AddZoneRuleSet; the setter can replace the list outright, including with null.
        /// </summary>
        public List<LucentZoneRuleSet> ZoneRuleSet
        {
            get { return _ruleSet; }
            set { _ruleSet = value; }
        }
    }

    public class LucentPolicyAssignment
    {
        public string Index { get; set; }
        public string Partition { get; set; }
        public string ZoneRuleSet { get; set; }
        public int RuleCount { get; set; }
        public string ZoneIPAddrOrRange { get; set; }
        public string ZoneIPHost { get; set; }
        public string PhysicalIntf { get; set; }
        public string ZoneVLANID { get; set; }
        public List<string> LogicalIntf { get; set; }
    }

    public class LucentPolicyResolve
    {
        public string Index { get; set; }
        public string Partition { get; set; }
        public string ZoneRuleSet { get; set; }
    }
}
