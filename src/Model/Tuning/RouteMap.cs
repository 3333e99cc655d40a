#region

using System.Collections.Generic;
using System.ComponentModel;

#endregion

namespace DalneTec.Model.Tuning
{
    public class RouteMap
    {
        [DefaultValue("")]
        public string Name;
        [DefaultValue("")]
        public string Comment;
        public List<RouteMapRule> Rule;
    }

    /// <summary>
    /// One route map entry: MatchPrefix and MatchCommunity pick routes, and the Set fields change
    /// them; Action holds the permit or deny keyword.
    /// </summary>
    public class RouteMapRule
    {
        /*
        PrefixList match:
        [no] match <ip-address | ipv6-address> <access-list>
        [no] match <ip-address | ipv6-address> prefix-list <prefix-list>
        AccessList match:
        [no] match metric <metric>
        [no] match route-tag <tag>
        Community match (ASPath has not been handled)
        [no] match community <comm-list> [exact-match]
        
         */
        [DefaultValue("")]
        public string MatchPrefix;
        /// <summary>
        /// Unlike the other strings, this field has no DefaultValue, so a serializer that omits
        /// default values still writes "" here.
        /// </summary>
        public string MatchCommunity;
        /*
        permit set:
        [no] set metric <metric>
        [no] set metric-type <metric-type>
        [no] set local-preference <local-preference>
        [no] set community <community>
        [no] set community-additive <community-additive>
        [no] set tag <tag>
        [no] set weight <weight>
        [no] set ip6-next-hop <ipv6-address>
        [no] set ip-next-hop <ipv4-address>
        [no] set ip-next-hop-unchanged
        [no] set extcommunity <rt|soo> <community>
        [no] set aspath-exclude <as-number>
        [no] set as-path-prepend <as-path>
         */
        [DefaultValue("")]
        public string SetLocalPreference;
        [DefaultValue("")]
        public string SetMetric;
        [DefaultValue("")]
        public string SetMetricType;
        /// <summary>
        /// List of community values applied by the set community clause; SetCommunityAdditive adds
        /// them to the existing ones rather than replacing them.
        /// </summary>
        public List<string> SetCommunity;
        [DefaultValue("")]
        public string SetNextHop;
        [DefaultValue("")]
        public string Action;
        [DefaultValue(false)]
        public bool SetCommunityAdditive;
    }

    public class PrefixList
    {
        [DefaultValue("")]
        public string Name;
        [DefaultValue("")]
        public string Comment;
        public List<PrefixRule> PrefixRule;
    }

    /// <summary>
    /// Ge and Le hold the optional prefix length bounds and are "" when unset.
    /// </summary>
    public class PrefixRule
    {
        [DefaultValue("")]
        public string Prefix;
        [DefaultValue("")]
        public string Mask;
        [DefaultValue("")]
        public string Ge;
        [DefaultValue("")]
        public string Le;
    }

    public class AccessList
    {
        [DefaultValue("")]
        public string Name;
        [DefaultValue("")]
        public string Comment;
        public List<AccessRule> AccessRule;
    }

    /// <summary>
    /// An entry can carry either Netmask or Wildcard, in standard access list style.
    /// </summary>
    public class AccessRule
    {
        [DefaultValue("")]
        public string Prefix;
        [DefaultValue("")]
        public string Netmask;
        [DefaultValue("")]
        public string Wildcard;
        [DefaultValue("")]
        public string Action;
    }
}
