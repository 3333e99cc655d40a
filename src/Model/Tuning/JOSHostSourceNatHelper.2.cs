/*
 * Matches one source NAT rule of a logical system against one forward firewall policy and turns a
 * match into NAT settings on a policy. CheckOverlap stops at merge depth Off, skips policies
 * sourced from 'all' under restricted matching, switches a policy to interface NAT when every
 * source host is a static NAT target, and then tries HostSourceNat_Policy_1_1 followed by
 * HostSourceNat_Policy_1_2. ApplyNatByRuleSet reruns those two matches in the same order; the
 * matching ApplySource method derives interfaces, addresses, services and the translation mode. It
 * then either clones the policy and inserts the clone, or updates the matched policy in place.
 * Generated host, subnet, range, pool and service objects are registered with natBase under names
 * built from their values, so equal values always give equal names. The inherited natSource,
 * fwRule, natBase and natMergeDepth are shared by every method.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Junos SourceNat base
    /// </summary>
    public class JOSHostSourceNatHelper : JOSSourceNatHelper
    {
        public JOSHostSourceNatHelper(JunosSourceNat nat, PolicyOrg policy, NATTuningBase Base)
            : base(nat, policy, Base)
        {
            // Every later check reads natMergeDepth. Off disables matching in CheckOverlap, and
            // only Content lets CheckDstAddrOverlap fall back to comparing address contents.
            natMergeDepth = natBase.JOSNatMergeDepth[JunOSNATType.SourceNat];
        }

        /// <summary>
        /// 判断当前逻辑系统中是否存在static nat规则，其转换目的地址类型为"ip"且等于该主机地址(ip/32)
        /// </summary>
        private bool CompareStaticNatRule(string strHostIP)
        {
            // Static rules are grouped per logical system, so a system with no entry has nothing
            // that could cover the host.
            if (!natBase.JOSStatic.ContainsKey(natSource.LogicalSystem))
            {
                return false;
            }

            foreach (JunosStaticNat nat in natBase.JOSStatic[natSource.LogicalSystem])
            {
                // Only rules whose translated destination is a literal ip take part; other
                // translated address types are never compared.
                if (nat.TransDstAddrType == "ip")
                {
                    string[] strTransDstAddr = nat.TransDstAddr.Split('/');
                    if (strTransDstAddr.Length == 2 && strHostIP == strTransDstAddr[0] && strTransDstAddr[1] == "32")
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Policy中的源地址查找对应的static nat规则，如果源地址的每个主机地址都能找到static nat的转换地址与之相等(匹配主机地址如1.2.3.4/32)，则源地址发生覆盖
        /// 源地址为all时不覆盖
        /// </summary>
        private bool StaticSourceAddress()
        {
            // count totals the expanded ranges of every source object, and countMatch counts those
            // ranges that are single hosts covered by a static rule. The two are compared at the
            // end.
            int count = 0;
            int countMatch = 0;
            if (fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }

            foreach (string value in fwRule.listSrcAddr)
            {
                // GetRangeFormatAddress expands an address name into 'start-end' strings. A source
                // that expands to nothing adds to neither count.
                List<string> HostAddress = natBase._FWAddressCollections.GetRangeFormatAddress(value);
                if (HostAddress.Count > 0)
                {
                    count += HostAddress.Count;
                    foreach (string strHostIP in HostAddress)
                    {
                        string[] strHostRange = strHostIP.Split('-');
                        if (strHostRange.Length == 2 && strHostRange[0] == strHostRange[1] && CompareStaticNatRule(strHostRange[0]))
                        {
                            countMatch++;
                        }
                    }
                }
            }
            // If no source expands to any range, both counts stay 0 and the source is not reported
            // as covered.
            if (count > 0 && count == countMatch)
            {
                return true;
            }
            return false;
        }
        #region SNAT MATCH
        /// <summary>
        /// 根据ip或ip/prefix生成相应的地址对象
        /// 1. ip或/32转换为主机地址(h-ip)
        /// 2. 0.0.0.0/0返回all
        /// 3. 其他长度生成子网地址(n-ip_length)
        /// </summary>
        /// <param name="strAddr"></param>
        /// <returns>新生成地址对象名称</returns>
        public string GenerateAddressIP(string strAddr)
        {
            // Splitting on '/' decides the form: one part is a bare address, two parts are an
            // address with a prefix length. Any other shape, or an input that fails the checks,
            // falls through to the empty string, which GenerateAddressIPList drops.
            string[] str = strAddr.Split('/');
            if (str.Length == 1)
            {
                if (!string.IsNullOrEmpty(strAddr) && Utils.TuningUtil.IsIPAddress(strAddr))
                {
                    Address addr = new Address();
                    addr.Name = "h-" + strAddr;
                    addr.Netmask = "255.255.255.255";
                    addr.IP = strAddr;
                    natBase.InsertNatAddressIP(addr.Name, addr);
                    return addr.Name;
                }
            }
            else if (str.Length == 2)
            {
                int iLength = System.Convert.ToInt32(str[1]);
                if ((Utils.TuningUtil.IsIPAddress(str[0])) && (iLength >= 0 && iLength <= 32))
                {
                    if (iLength == 32)
                    {
                        Address addr = new Address();
                        addr.Name = "h-" + str[0];
                        addr.IP = str[0];
                        addr.Netmask = "255.255.255.255";
                        natBase.InsertNatAddressIP(addr.Name, addr);
                        return addr.Name;
                    }
                    else if (iLength == 0 && str[0].Equals("0.0.0.0"))
                    {
                        return "all";
                    }
                    else
                    {
                        Address addr = new Address();
                        addr.Name = "n-" + str[0] + "_" + System.Convert.ToString(iLength);
                        addr.IP = str[0];
                        addr.Netmask = Utils.TuningUtil.LenToMask(iLength);
                        natBase.InsertNatAddressIP(addr.Name, addr);
                        return addr.Name;
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// Converts each ip or ip/prefix string with GenerateAddressIP and keeps only the non-empty
        /// names, so invalid entries are dropped without notice. A null or empty input yields an
        /// empty list, never null.
        /// </summary>
        public List<string> GenerateAddressIPList(List<string> Addr)
        {
            List<string> listAddr = new List<string>();
            if (Addr != null && Addr.Count > 0)
            {
                foreach (string name in Addr)
                {
                    string NewAddr = GenerateAddressIP(name);
                    if (!string.IsNullOrEmpty(NewAddr))
                    {
                        listAddr.Add(NewAddr);
                    }
                }
            }
            return listAddr;
        }
        /// <summary>
        /// 1. 如果源正向策略地址为all，则其包含nat规则的源地址，认为源地址重叠
        /// </summary>
        /// <returns></returns>
        public bool CheckSrcAddrOverlap()
        {
            try
            {
                List<string> listNatAddr = new List<string>();
                // Literal ip sources are first turned into generated object names, so they can be
                // compared with the policy's address names by name and by content.
                if (natSource.SrcAddrType.Equals("ip"))
                {
                    listNatAddr = GenerateAddressIPList(natSource.SrcAddr);
                }
                else if (natSource.SrcAddrType.Equals("address book"))
                {
                    // A single 'any-ipv4' address-book entry stands for every address and is
                    // mapped to 'all'. Any other entries are used as the rule's address names
                    // directly.
                    if (natSource.SrcAddr.Count == 1 && natSource.SrcAddr[0] == "any-ipv4")
                    {
                        listNatAddr.Add("all");
                    }
                    else
                    {
                        listNatAddr = natSource.SrcAddr;
                    }
                }
                // The test is on the rule's own addresses: a rule source of 'all' overlaps any
                // policy source. A source type other than ip or address book leaves the list
                // empty, so the loop finds nothing and the result is false.
                if (listNatAddr.Contains("all"))
                {
                    return true;
                }

                foreach (string strAddr in listNatAddr)
                {
                    // One NAT address that matches a policy source by name, or failing that by
                    // content, is enough. Unlike the destination check, the content comparison
                    // here runs at any merge depth.
                    if (CheckAddressName(strAddr, fwRule.listSrcAddr))
                    {
                        return true;
                    }
                    if (CheckAddressContent(strAddr, fwRule.listSrcAddr))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown, so a caller's handler, such as the one in
                // CheckOverlap or ApplyNatByRuleSet, logs it a second time.
                ConverterManager.Instance.CurrentLogger.Error("Junos Source Nat Policy Check Failed: " + ex.Message);
                throw ex;
            }
            return false;
        }
        /// <summary>
        /// 1. 如果nat规则的目的地址为all或为空，则认为目的地址重叠
        /// </summary>
        /// <returns></returns>
        public bool CheckDstAddrOverlap()
        {
            try
            {
                List<string> listNatAddr = new List<string>();
                if (natSource.DstAddrType.Equals("ip"))
                {
                    if (natSource.DstAddr.Count == 1 && natSource.DstAddr[0] == "0.0.0.0/0")
                    {
                        return true;
                    }
                    listNatAddr = GenerateAddressIPList(natSource.DstAddr);
                }
                else if (natSource.DstAddrType.Equals("address book"))
                {
                    // Address-book destinations are compared by their names as given, with no
                    // 'any-ipv4' mapping.
                    listNatAddr = natSource.DstAddr;
                }
                // An empty list counts as overlapping every destination. This covers a rule with
                // no destinations and a destination type other than ip or address book.
                if (listNatAddr.Contains("all") || listNatAddr == null || listNatAddr.Count == 0)
                {
                    return true;
                }

                foreach (string strAddr in listNatAddr)
                {
                    if (CheckAddressName(strAddr, fwRule.listDstAddr))
                    {
                        return true;
                    }
                    // Content is compared only at merge depth Content. At Name depth only matching
                    // names count.
                    if (natMergeDepth == NATMergeDepth.Content && CheckAddressContent(strAddr, fwRule.listDstAddr))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Junos Source Nat Policy Check Failed: " + ex.Message);
                throw ex;
            }
            return false;
        }
        /// <summary>
        /// 1. 如果Nat协议和目的端口都不存在，则认为服务重叠
        /// 2. Otherwise the rule's protocols and port must overlap one of the policy's services
        /// </summary>
        /// <returns></returns>
        public bool CheckServiceOverlap()
        {
            try
            {
                if (natSource.Protocol == null && string.IsNullOrEmpty(natSource.DstPort))
                {
                    return true;
                }
                // The rule's protocols and port are compared with the policy's services by range. A
                // rule whose protocols can't be compared matches any service, as does a policy service
                // of "ALL" or "ANY".
                List<ServiceValueRange> listNatRange = GetNatServiceRanges();
                if (listNatRange == null)
                {
                    return true;
                }
                // Policy services are expanded into ranges and gathered into one list, and empty
                // names are skipped.
                List<ServiceValueRange> listPolicyRange = new List<ServiceValueRange>();
                foreach (string strServ in fwRule.listService)
                {
                    if (!string.IsNullOrEmpty(strServ))
                    {
                        // The variants checked are 'ANY', 'any' and 'ALL'. A lowercase 'all' is
                        // expanded like any other service name.
                        if (strServ.Equals("ANY") || strServ.Equals("any") || strServ.Equals("ALL"))
                        {
                            return true;
                        }
                        listPolicyRange.AddRange(natBase._FWServiceCollections.GetRangeFormatService(strServ));
                    }
                }
                // CheckListServiceOverlap returns a count, and only a positive count is an
                // overlap.
                if (Utils.TuningUtil.CheckListServiceOverlap(listNatRange, listPolicyRange) > 0)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Junos Source Nat Policy Check Failed: " + ex.Message);
                throw ex;
            }
            return false;
        }
        /// <summary>
        /// Demo Case 1: source firewall zone(from authenticate) to destination firewall zone(to infranet)
        /// From address book any to address book city-web-sever
        /// Service any
        /// </summary>
        private bool HostSourceNat_Policy_1_1()
        {
            if (!CheckFromInterface())
            {
                return false;
            }
            if (!CheckToInterface())
            {
                return false;
            }
            // This variant accepts only policies whose source list includes 'all'. Other policies
            // are left to HostSourceNat_Policy_1_2, which compares sources.
            if (!fwRule.listSrcAddr.Contains("all"))
            {
                return false;
            }
            bool flag = false;
            // A rule with no destination list matches any policy destination. Otherwise a policy
            // destination of 'all', equal name lists, or a CheckDstAddrOverlap hit is enough; they
            // are tried in that order.
            if (natSource.DstAddr != null)
            {
                if (fwRule.listDstAddr.Contains("all"))
                {
                    flag = true;
                }
                else if (Utils.TuningUtil.ListEqual(fwRule.listDstAddr, natSource.DstAddr)) //两个地址是名称，如果内容相等，则直接判断地址相交
                {
                    flag = true;
                }
                else if (CheckDstAddrOverlap())
                {
                    flag = true;
                }
            }
            else
            {
                flag = true;
            }
            if (!flag)
            {
                return false;
            }
            // Services are checked only when the rule lists protocols. A rule with a null or empty
            // protocol list passes this step even if it names a destination port.
            if (natSource.Protocol != null && natSource.Protocol.Count > 0)
            {
                if (!CheckServiceOverlap())
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Same match as HostSourceNat_Policy_1_1, except that the policy source need not be 'all':
        /// CheckSrcAddrOverlap must find the rule's sources among the policy's by name or content.
        /// The interface, destination and service steps are identical.
        /// </summary>
        private bool HostSourceNat_Policy_1_2()
        {
            if (!CheckFromInterface())
            {
                return false;
            }
            if (!CheckToInterface())
            {
                return false;
            }
            if (!CheckSrcAddrOverlap())
            {
                return false;
            }
            bool flag = false;
            if (natSource.DstAddr != null)
            {
                if (fwRule.listDstAddr.Contains("all"))
                {
                    flag = true;
                }
                else if (Utils.TuningUtil.ListEqual(fwRule.listDstAddr, natSource.DstAddr)) //两个地址是名称，如果内容相等，则直接判断地址相交
                {
                    flag = true;
                }
                else if (CheckDstAddrOverlap())
                {
                    flag = true;
                }
            }
            else
            {
                flag = true;
            }
            if (!flag)
            {
                return false;
            }
            if (natSource.Protocol != null && natSource.Protocol.Count > 0)
            {
                if (!CheckServiceOverlap())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 1. 错误记录日志后抛出
        /// 2. Junos zone: from and to zone is firewall zone. but in fortigate, it is: from : incoming interface; to: destination interface
        /// </summary>
        /// <returns></returns>
        public override bool CheckOverlap()
        {
            // The checks run in a fixed order: merge depth, restricted matching, static coverage,
            // then the two match variants. The first one that decides ends the method.
            try
            {
                //（合并深度-地址名称）
                if (natMergeDepth == NATMergeDepth.Off)
                {
                    return false;
                }
                // When the current job enables restricted address matching, a policy whose source
                // includes 'all' is never merged with this rule.
                bool RestrictedAddressMatch = ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch;
                if (RestrictedAddressMatch)
                {
                    if (fwRule.listSrcAddr.Contains("all"))
                    {
                        return false;
                    }
                }
                bool ret;
                // Only the Name and Content depths run the checks. Any other depth value falls
                // through to false.
                if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
                {
                    // When every source host is a static NAT target, the policy is switched in
                    // place to interface source NAT and false is returned, so this rule is not
                    // merged with it. This is the one place where the test also changes the
                    // policy.
                    ret = StaticSourceAddress();
                    if (ret)
                    {
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                        return false;
                    }

                    // Variant 1_1 is tried before 1_2, the same order ApplyNatByRuleSet uses when
                    // applying.
                    ret = HostSourceNat_Policy_1_1();
                    if (ret)
                    {
                        return true;
                    }

                    ret = HostSourceNat_Policy_1_2();
                    if (ret)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error(
                    "Exception : " + ex.Message);
                throw ex;
            }
        }
        #endregion

        #region SNAT Processing
        /// <summary>
        /// 1. SNAT，对于匹配规则重叠并且符合NAT地址范围的规则，进行规则应用，生成新的出口正向策略
        /// </summary>
        /// <returns></returns>
        public void GenerateIPPool(PolicyOrg natpolicy)
        {
            // The policy is marked as IP-pool source NAT and its pool list is replaced before the
            // pool is looked up. If no pool is found, the policy keeps that type with an empty
            // pool list.
            natpolicy.UpdateNATType(true, false, SNATType.IPPool);

            natpolicy.listPoolName = new List<string>();

            // A pool is found first by logical system and then by the rule's translated source
            // name.
            if (natBase.JOSSrcNatPool.ContainsKey(natSource.LogicalSystem))
            {
                Dictionary<string, JOSSrcNatPool> pool = natBase.JOSSrcNatPool[natSource.LogicalSystem];
                if (pool.ContainsKey(natSource.TransSrcAddr))
                {
                    JOSSrcNatPool Pool = pool[natSource.TransSrcAddr];
                    // A 'list' pool yields one IP pool for each network entry that has a prefix.
                    // Entries without '/' are skipped.
                    if (Pool.AddrType.Equals("list"))
                    {
                        int iid = 1;
                        foreach (string str in Pool.Network)
                        {
                            string[] arry1 = str.Split('/');
                            if (arry1.Length == 2)
                            {
                                // A non-numeric prefix makes Convert.ToInt32 throw. There is no
                                // handler in this method, so the exception reaches
                                // ApplyNatByRuleSet's handler.
                                int iLen = System.Convert.ToInt32(arry1[1]);
                                string Netmask = Utils.TuningUtil.LenToMask(iLen);
                                // GetIPRange returns "start-end". A result without exactly one dash
                                // is skipped.
                                string IP = Utils.TuningUtil.GetIPRange(arry1[0], Netmask); //此函数内部检查第一个参数是否为网络地址，不是的话靠左“掩”，从而得到网段地址
                                string[] arry2 = IP.Split('-');
                                if (arry2.Length == 2)
                                {
                                    IPPool ipPool = new IPPool();
                                    // A single network keeps the pool's own name. Several networks
                                    // get '_1', '_2' and so on, and the counter moves only for
                                    // entries that produced a range. For example, pool 'p' with
                                    // two valid networks yields 'p_1' and 'p_2'.
                                    if (Pool.Network.Count == 1)
                                    {
                                        ipPool.Name = Pool.Name;
                                    }
                                    else if (Pool.Network.Count > 1)
                                    {
                                        ipPool.Name = Pool.Name + "_" + System.Convert.ToString(iid++);
                                    }
                                    ipPool.StartIP = arry2[0];
                                    ipPool.EndIP = arry2[1];
                                    ipPool.Type = "overload";
                                    natBase.InsertNatIPPool(ipPool.Name, ipPool);
                                    natpolicy.listPoolName.Add(ipPool.Name);
                                }
                            }
                        }
                    }
                    else if (Pool.AddrType.Equals("to"))
                    {
                        IPPool ipPool = new IPPool();
                        ipPool.Name = Pool.Name;
                        ipPool.Type = "overload";
                        string[] str = Pool.FromIP.Split('/');
                        if (str.Length == 2)
                        {
                            ipPool.StartIP = str[0];
                        }
                        str = Pool.ToIP.Split('/');
                        if (str.Length == 2)
                        {
                            ipPool.EndIP = str[0];
                        }
                        natBase.InsertNatIPPool(ipPool.Name, ipPool);
                        natpolicy.listPoolName.Add(ipPool.Name);
                    }
                }
            }
        }
        #endregion

        #region New Fortigate Nat Policy Calculation
        /// <summary>
        /// 1.根据ip-range地址类型，转换为fortigatede的对应类型
        /// a.当起始ip等于结尾ip时，为主机地址
        /// b.当如ip不等于结尾ip时，为ip-range的地址类型
        /// </summary>
        /// <param name="strRange"></param>
        /// <returns></returns>
        public string GenerateAddressRange(string strRange)
        {
            string strAddr = "";
            // The input must be 'start-end'. Any other shape returns the empty string and
            // registers nothing.
            string[] str = strRange.Split('-');
            if (str.Length == 2)
            {
                if (str[0] == str[1])
                {
                    Address n = new Address();
                    n.Name = "h-" + str[0];
                    n.IP = str[0];
                    n.Netmask = "255.255.255.255";
                    natBase.InsertNatAddressIP(n.Name, n);
                    strAddr = n.Name;
                }
                else
                {
                    AddressRange range = new AddressRange();
                    range.Name = "range-" + strRange;
                    range.IPStart = str[0];
                    range.IPEnd = str[1];
                    natBase.InsertNatAddressRange(range.Name, range);
                    strAddr = range.Name;
                }
            }
            return strAddr;
        }
        /// <summary>
        /// 1.1. 判断是否全包含（搜出的结果数量为1，且和一个地址相等）， 使用nat地址作为最后结果（搜出的结果和policy没有交集）或policy地址作为结果
        /// </summary>
        /// <param name="strAddr"></param>
        /// <param name="listPolicyAddr"></param>
        /// <returns></returns>
        public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr, NATTuningBase natBase, out bool bUseNatAddr)
        {
            try
            {
                // bUseNatAddr is an out parameter, so it must be assigned before any return,
                // including the false ones. True is the default.
                bUseNatAddr = true;
                //获得nat和policy地址的最原始ip-range(list排序旧有排序算法，因为可能最终ip范围是“数组”样式，存在范围规则如172.16.1.1-172.16.1.2, 172.16.1.3-172.16.1.4,排序后，取最后的判断是否相同才有意义）
                List<string> listNatSubAddr = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                // Ranges from all policy names are pooled into one list, so the result does not
                // depend on which policy name a range came from.
                List<string> listPolicySubAddr = new List<string>();
                foreach (string str in listPolicyAddr)
                {
                    List<string> tmplistStr = natBase._FWAddressCollections.GetRangeFormatAddress(str);
                    listPolicySubAddr.AddRange(tmplistStr);
                }
                //判断nat地址和policy地址(体系化地址)的ip-range有无交集
                List<string> overlap = Utils.TuningUtil.GetListRangeOverlap(listNatSubAddr, listPolicySubAddr, true);
                // With no common range, neither address covers the other.
                if (overlap.Count == 0)
                {
                    return false;
                }
                else if (overlap.Count == 1)
                {
                    if (listNatSubAddr[0] == overlap[0])
                    {
                        bUseNatAddr = true;
                        return true;
                    }
                    else if (listPolicySubAddr.Count == 1 && listPolicySubAddr[0] == overlap[0])
                    {
                        bUseNatAddr = false;
                        return true;
                    }
                }
                else if (overlap.Count > 1)
                {
                    // Several overlap ranges are merged first. If overlapping any merged range
                    // with the NAT's first range gives back that whole range, the NAT address is
                    // inside and is kept.
                    List<string> overlaplist = Utils.TuningUtil.MergeListRangeOverlap(overlap);
                    if (overlaplist.Count > 0)
                    {
                        foreach (string str in overlaplist)
                        {
                            string strSum = Utils.TuningUtil.GetRangeOverlap(str, listNatSubAddr[0], true);
                            if (listNatSubAddr[0].Equals(strSum))
                            {
                                bUseNatAddr = true;
                                return true;
                            }
                        }
                    }
                    // Otherwise, if every policy range appears by name among the overlap ranges,
                    // the policy lies inside the NAT address and its names are used.
                    List<string> listAddr = Utils.TuningUtil.GetListNameOverlap(listPolicySubAddr, overlap);
                    if (listAddr.Count == listPolicySubAddr.Count)
                    {
                        bUseNatAddr = false;
                        return true;
                    }
                }
                // Partial overlaps end here as false and are handled by
                // CheckAddressPartialOverlap.
                return false;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error(
                    "Exception : " + ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// Expands both sides the same way CheckAddressFullInclusive does and returns true for any
        /// common range. CalculateAddressContent calls it only after the full-inclusion test
        /// failed, so there a true result means a partial overlap.
        /// </summary>
        public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr, NATTuningBase natBase)
        {
            try
            {
                //获得nat和policy地址的最原始ip-range
                List<string> listNatSubAddr = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                List<string> listPolicySubAddr = new List<string>();
                foreach (string str in listPolicyAddr)
                {
                    listPolicySubAddr.AddRange(natBase._FWAddressCollections.GetRangeFormatAddress(str));
                }
                //判断nat地址和policy地址(体系化地址)的ip-range有无交集
                List<string> overlap = Utils.TuningUtil.GetListRangeOverlap(listNatSubAddr, listPolicySubAddr, true);
                if (overlap.Count == 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error(
                    "Exception : " + ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 2. 根据内容计算nat与正向策略地址的相交，降低覆盖度， 减少NAT执行范围
        /// </summary>
        /// <param name="listNatAddr">NAT地址</param>
        /// <param name="listPolicyAddr">正向策略地址</param>
        /// <param name="natBase">NAT合并基类</param>
        /// <returns>合并后的地址</returns>
        public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr, NATTuningBase natBase)
        {
            try
            {
                List<string> listRealAddr = new List<string>();
                // Each NAT address is judged on its own, and results are appended in NAT order.
                // The result can hold duplicates, for example the policy names added once for each
                // NAT address that they fully contain.
                foreach (string strAddr in listNatAddr)
                {
                    bool bUseNatAddr = true;
                    //地址名称完全包含，地址名称部分相交，地址名称没交集
                    if (CheckAddressFullInclusive(strAddr, listPolicyAddr, natBase, out bUseNatAddr))
                    {
                        string strLoginfo = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug(
                            "Detect address full inclusive between nat address " + strAddr + " and policy address " + strLoginfo);
                        //全包含， 使用nat或者policy地址中的同类型地址对象
                        if (bUseNatAddr)
                        {
                            listRealAddr.Add(strAddr);
                        }
                        else
                        {
                            listRealAddr.AddRange(listPolicyAddr);
                        }
                    }
                    else if (CheckAddressPartialOverlap(strAddr, listPolicyAddr, natBase))
                    {
                        string strLoginfo = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug(
                            "Detect address partial overlap between nat address " + strAddr + " and policy address " + strLoginfo);
                        //部分相交, 截取相交部分，做成新地址对象
                        List<string> listNatSubAddr = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                        // dicPolicySubAddr maps each policy range to the first policy name that
                        // produced it, so an overlap equal to a whole policy range can reuse that
                        // name. listPolicySubAddr keeps every range, duplicates included, for the
                        // overlap calculation.
                        Dictionary<string, string> dicPolicySubAddr = new Dictionary<string, string>();
                        List<string> listPolicySubAddr = new List<string>();
                        foreach (string strPoAddr in listPolicyAddr)
                        {
                            List<string> listPoSubAddr = natBase._FWAddressCollections.GetRangeFormatAddress(strPoAddr);
                            foreach (string strSubAddr in listPoSubAddr)
                            {
                                if (!dicPolicySubAddr.ContainsKey(strSubAddr))
                                {
                                    dicPolicySubAddr.Add(strSubAddr, strPoAddr);
                                }
                                listPolicySubAddr.Add(strSubAddr);
                            }
                        }
                        // The overlap is computed again because CheckAddressPartialOverlap returns
                        // only yes or no.
                        List<string> overlap = Utils.TuningUtil.GetListRangeOverlap(listNatSubAddr, listPolicySubAddr, true);
                        if (overlap.Count > 0)
                        {
                            foreach (string strOverlap in overlap)
                            {
                                //相交部分如果等于某个policy地址的范围，则直接使用该policy地址
                                if (dicPolicySubAddr.ContainsKey(strOverlap))
                                {
                                    listRealAddr.Add(dicPolicySubAddr[strOverlap]);
                                    continue;
                                }
                                // An overlap that matches no policy range becomes a new host or
                                // range object through GenerateAddressRange.
                                string strReal = GenerateAddressRange(strOverlap);
                                listRealAddr.Add(strReal);
                            }
                        }
                    }
                    else
                    {
                        // An address with no overlap is only logged and adds nothing, so an empty
                        // result means no NAT address meets the policy.
                        string strLoginfo = string.Join(",", listPolicyAddr.ToArray());
                        ConverterManager.Instance.CurrentLogger.Debug(
                            "Detect address no overlap between nat address " + strAddr + " and policy address " + strLoginfo);
                    }
                }
                return listRealAddr;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error(
                    "Exception : " + ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 3. 合并地址(优化， 经测试，新的地址采用策略地址的实现方式)
        /// </summary>
        /// <param name="NatAddr"></param>
        /// <param name="PolicyAddr"></param>
        /// <returns></returns>
        public List<string> CalculateAddress(List<string> NatAddr, List<string> PolicyAddr)
        {
            try
            {
                // 'all' on either side yields the other side, and equal lists yield the policy
                // list. These early returns hand back the caller's own list object, not a copy;
                // for example NAT ['all'] and policy ['web'] return the policy list.
                if (NatAddr.Contains("all"))
                {
                    return PolicyAddr;
                }
                if (PolicyAddr.Contains("all"))
                {
                    return NatAddr;
                }
                if (Utils.TuningUtil.ListEqual(NatAddr, PolicyAddr))
                {
                    return PolicyAddr;
                }
                //采用策略地址的散列地址对象作对象比较
                List<string> listAddrPolicy = new List<string>();
                // Both sides are flattened with FlatAddress so that groups are compared by their
                // member objects. Names that flatten to nothing drop out.
                foreach (string data in PolicyAddr)
                {
                    List<string> temp = natBase._FWAddressCollections.FlatAddress(data);
                    if (temp.Count > 0)
                    {
                        listAddrPolicy.AddRange(temp);
                    }
                }
                //采用原始NAT地址的散列地址对象作对象比较，由于可能匹配NAT地址优先，所以不应和策略地址名称相同，但可能是nat list地址，用本地址的原div地址匹配该list地址
                List<string> listAddrNat = new List<string>();
                foreach (string data in NatAddr)
                {
                    List<string> temp = natBase._FWAddressCollections.FlatAddress(data);
                    if (temp.Count > 0)
                    {
                        listAddrNat.AddRange(temp);
                    }
                }
                //比较后，如果增量地址部分和正向策略地址相同，则用正向策略地址替换增量地址，并和策略地址一起做为最终地址
                #region 采用策略地址反向替换
                //采用策略对象匹配算法，优先匹配策略地址对象，本实现和策略间匹配地址对象的实现中，策略地址在前，NAT在后的方向一致
                List<string> listAddr = Utils.TuningUtil.GetListNameOverlap(listAddrPolicy, listAddrNat);
                // listAddr holds the flattened names found on both sides. If it covers every
                // policy member, the original policy list is returned; if it covers every NAT
                // member, the original NAT list is returned. For example, policy members a,b and
                // NAT members a,b,c give listAddr a,b, so the policy list is returned.
                if (listAddr.Count > 0)
                {
                    if (listAddr.Count == listAddrPolicy.Count)
                    {
                        return PolicyAddr;
                    }
                    if (listAddr.Count == listAddrNat.Count)
                    {
                        return NatAddr;
                    }

                    // With a partial name match, the members left over on each side are compared
                    // by content, and any resulting objects are appended after the shared names.
                    // For example, policy a,b and NAT a,c share a, then c is compared with b.
                    List<string> listSubNat = new List<string>();
                    List<string> listSubPolicy = new List<string>();
                    foreach (string name in listAddrNat)
                    {
                        if (!listAddr.Contains(name))
                        {
                            listSubNat.Add(name);
                        }
                    }
                    foreach (string name in listAddrPolicy)
                    {
                        if (!listAddr.Contains(name))
                        {
                            listSubPolicy.Add(name);
                        }
                    }
                    // If either side has nothing left over, only the shared names are returned.
                    if (listSubNat.Count > 0 && listSubPolicy.Count > 0)
                    {
                        List<string> contents = new List<string>();
                        contents = CalculateAddressContent(listSubNat, listSubPolicy, natBase);
                        if (contents.Count > 0)
                        {
                            listAddr.AddRange(contents);
                        }
                    }
                    return listAddr;
                }
                else
                {
                    //计算后的listAddr如果都为0，则表示nat对象和正向策略地址没有交集
                    List<string> contents = new List<string>();
                    // With no shared names, the whole flattened lists are compared by content. An
                    // empty result means the NAT and policy addresses do not meet.
                    contents = CalculateAddressContent(listAddrNat, listAddrPolicy, natBase);
                    if (contents.Count > 0)
                    {
                        listAddr.AddRange(contents);
                    }
                }

                return listAddr;
                #endregion
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error(
                "Exception : " + ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 1. 根据nat原proto，port生成servicetcpudp服务对象
        /// </summary>
        /// <param name="natProto"></param>
        /// <param name="DstPort"></param>
        /// <returns></returns>
        public string GenerateServiceProtocolPort(List<string> natProto, string DstPort)
        {
            string sService = "";
            // A single protocol gives 'TCP-<port>' or 'UDP-<port>', for example tcp with '8080'
            // yields 'TCP-8080'. Any other single protocol, such as icmp, yields the empty string.
            if (natProto.Count == 1)
            {
                if (natProto.Contains("tcp"))
                {
                    ServiceTCPUDP sTCP = new ServiceTCPUDP();
                    sTCP.Name = "TCP-" + DstPort;
                    sTCP.Type = "tcp";
                    sTCP.TCPPort = DstPort;
                    natBase.InsertNatServiceTCPUDP(sTCP.Name, sTCP);
                    sService = sTCP.Name;
                }
                if (natProto.Contains("udp"))
                {
                    ServiceTCPUDP sUDP = new ServiceTCPUDP();
                    sUDP.Name = "UDP-" + DstPort;
                    sUDP.Type = "udp";
                    sUDP.UDPPort = DstPort;
                    natBase.InsertNatServiceTCPUDP(sUDP.Name, sUDP);
                    sService = sUDP.Name;
                }
            }
            else if (natProto.Count == 2 && natProto.Contains("tcp") && natProto.Contains("udp"))
            {
                // Exactly tcp plus udp gives one 'TCP-UDP-<port>' object of type tcp-udp. Other
                // pairs, and three or more protocols, yield the empty string.
                ServiceTCPUDP sTCPUDP = new ServiceTCPUDP();
                sTCPUDP.Name = "TCP-UDP-" + DstPort;
                sTCPUDP.Type = "tcp-udp";
                sTCPUDP.TCPPort = DstPort;
                natBase.InsertNatServiceTCPUDP(sTCPUDP.Name, sTCPUDP);
                sService = sTCPUDP.Name;
            }

            // CalculateService skips an empty result, so an unsupported protocol set adds no
            // service.
            return sService;
        }
        /// <summary>
        /// 2. 根据nat原dest port生成tcp-udp类型的服务对象
        /// </summary>
        /// <param name="DstPort"></param>
        /// <returns></returns>
        public string GenerateServicePortOnly(string DstPort)
        {
            string sService = "";

            // Builds the same 'TCP-UDP-<port>' name as the tcp-plus-udp case in
            // GenerateServiceProtocolPort, so a port-only rule and a tcp-and-udp rule on the same
            // port share one object name.
            ServiceTCPUDP sTCPUDP = new ServiceTCPUDP();
            sTCPUDP.Name = "TCP-UDP-" + DstPort;
            sTCPUDP.Type = "tcp-udp";
            sTCPUDP.TCPPort = DstPort;
            natBase.InsertNatServiceTCPUDP(sTCPUDP.Name, sTCPUDP);
            sService = sTCPUDP.Name;

            return sService;
        }
        /// <summary>
        /// 1. 合并服务
        ///     1.1. 如果nat协议和目的端口都不存在，则采用正向策略服务
        ///     1.2. 如果正向策略中服务为ALL或ANY，则采用nat中的协议和端口生成服务
        ///     1.3. 其他情况采用正向策略服务
        /// </summary>
        /// <param name="NatProto"></param>
        /// <param name="NatDstPort"></param>
        /// <param name="PolicyService"></param>
        /// <returns></returns>
        public List<string> CalculateService(List<string> NatProto, string NatDstPort, List<string> PolicyService)
        {
            try
            {
                if ((NatProto == null || NatProto.Count == 0) && string.IsNullOrEmpty(NatDstPort))
                {
                    return PolicyService;
                }
                //正向为all，则替换为nat的具体服务类型
                if (PolicyService.Contains("ALL") || PolicyService.Contains("ANY"))
                {
                    // Replacement happens only for the exact strings 'ALL' and 'ANY', unlike
                    // CheckServiceOverlap, which also accepts 'any'.
                    string sService = "";
                    List<string> listService = new List<string>();
                    if (NatProto != null && NatProto.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(NatDstPort))
                        {
                            // Protocols with a port give one generated service. For example tcp
                            // with '443' yields 'TCP-443', and tcp and udp with no port yield
                            // 'ALL_TCP' and 'ALL_UDP'.
                            sService = GenerateServiceProtocolPort(NatProto, NatDstPort);
                        }
                        else
                        {
                            // With several protocols and no port, each listed protocol adds its
                            // own service.
                            if (natSource.Protocol.Contains("tcp"))
                            {
                                listService.Add("ALL_TCP");
                            }
                            if (natSource.Protocol.Contains("udp"))
                            {
                                listService.Add("ALL_UDP");
                            }
                            if (natSource.Protocol.Contains("icmp"))
                            {
                                listService.Add("ALL_ICMP");
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(NatDstPort))
                    {
                        // A port with no protocol list gives 'TCP-UDP-<port>'.
                        sService = GenerateServicePortOnly(NatDstPort);
                    }
                    if (!string.IsNullOrEmpty(sService))
                    {
                        listService.Add(sService);
                    }
                    // The list can be empty, for example for a lone icmp protocol with a port, and
                    // it then becomes the generated policy's service list.
                    return listService;
                }
                return PolicyService;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error(
                "Exception : " + ex.Message);
                throw ex;
            }
        }
        #endregion

        #region SNAT Work
        /// <summary>
        /// 1. 产生并添加策略
        /// </summary> 
        /// <returns></returns>
        public bool ApplySource_1_1(string package)
        {
            // The match is run again here, so ApplyNatByRuleSet does not depend on an earlier
            // CheckOverlap call. When the match fails, nothing is built and false is returned.
            bool flag = HostSourceNat_Policy_1_1();
            if (flag)
            {
                List<string> nat_zone = new List<string>();
                // The rule's interfaces replace the policy's only when the policy's source
                // interfaces include 'any'. Otherwise nat_zone stays empty and the clone keeps the
                // policy's own interfaces.
                if (fwRule.listSrcIntf.Contains("any"))
                {
                    if (natSource.FromType == "zone")
                    {
                        nat_zone.AddRange(natSource.From);//应该是多个， 包含本次遍历的重复from
                    }
                    else if (natSource.FromType == "interface")
                    {
                        var Nats = natBase.JOSNatIF;
                        if (Nats.ContainsKey(natSource.LogicalSystem))
                        {
                            // Interface-type rules map each interface unit to its MappedName
                            // through the logical system's table. Units with no entry are dropped,
                            // and a system with no table leaves the list empty.
                            nat_zone = new List<string>();
                            foreach (string itemInterfaceUnit in natSource.From)
                            {
                                if (Nats[natSource.LogicalSystem].ContainsKey(itemInterfaceUnit))
                                {
                                    nat_zone.Add(Nats[natSource.LogicalSystem][itemInterfaceUnit].MappedName);
                                }
                            }
                        }
                    }
                }
                // Destination interfaces follow the same rule, keyed on the policy's destination
                // interfaces containing 'any'.
                List<string> nat_to_zone = new List<string>();
                if (fwRule.listDstIntf.Contains("any"))
                {
                    if (natSource.ToType == "zone")
                    {
                        nat_to_zone.AddRange(natSource.To);//应该是多个， 包含本次遍历的重复to
                    }
                    else if (natSource.ToType == "interface")
                    {
                        var Nats = natBase.JOSNatIF;
                        if (Nats.ContainsKey(natSource.LogicalSystem))
                        {
                            nat_to_zone = new List<string>();
                            foreach (string itemInterfaceUnit in natSource.To)
                            {
                                if (Nats[natSource.LogicalSystem].ContainsKey(itemInterfaceUnit))
                                {
                                    nat_to_zone.Add(Nats[natSource.LogicalSystem][itemInterfaceUnit].MappedName);
                                }
                            }
                        }
                    }
                }
                List<string> nat_source = new List<string>();
                // In this variant the policy source includes 'all', so generated ip sources are
                // used as they are, with no intersection. An 'any-ipv4' address-book entry keeps
                // the policy's source list instead.
                if (natSource.SrcAddrType.Equals("ip"))
                {
                    nat_source = GenerateAddressIPList(natSource.SrcAddr);
                }
                else if (natSource.SrcAddrType.Equals("address book"))
                {
                    if (natSource.SrcAddr.Count == 1 && natSource.SrcAddr[0] == "any-ipv4")
                    {
                        nat_source = fwRule.listSrcAddr;
                    }
                    else
                    {
                        nat_source = natSource.SrcAddr;
                    }
                }
                List<string> nat_dest = new List<string>();
                if (natSource.DstAddr == null)
                {
                    nat_dest = fwRule.listDstAddr;
                }
                else if (natSource.DstAddrType.Equals("ip"))
                {
                    if (natSource.DstAddr.Count == 1 && natSource.DstAddr[0] == "0.0.0.0/0")
                    {
                        nat_dest.Add("all");
                    }
                    else
                    {
                        nat_dest = GenerateAddressIPList(natSource.DstAddr);
                    }
                    nat_dest = CalculateAddress(nat_dest, fwRule.listDstAddr);
                }
                else if (natSource.DstAddrType.Equals("address book"))
                {
                    nat_dest = CalculateAddress(natSource.DstAddr, fwRule.listDstAddr);
                }
                List<string> nat_service = new List<string>();
                // With no protocol list, the policy services are kept. Otherwise CalculateService
                // decides, and it also keeps them unless the policy service is 'ALL' or 'ANY'.
                if (natSource.Protocol == null)
                {
                    nat_service = fwRule.listService;
                }
                else
                {
                    nat_service = CalculateService(natSource.Protocol, natSource.DstPort, fwRule.listService);
                }

                PolicyOrg natpolicy = new PolicyOrg();
                // The new policy starts as a clone of the matched policy, so every field not
                // overwritten below comes from the matched policy.
                natpolicy = fwRule.Clone();
                if (nat_zone.Count > 0)
                {
                    natpolicy.listSrcIntf = nat_zone;
                }
                if (nat_to_zone.Count > 0)
                {
                    natpolicy.listDstIntf = nat_to_zone;
                }
                natpolicy.listSrcAddr = nat_source;
                natpolicy.listDstAddr = nat_dest;
                natpolicy.listService = nat_service;
                // The translation type decides the NAT mode. 'pool' either records the central NAT
                // pool and original address objects as implied objects and uses interface mode, or
                // builds IP pools with GenerateIPPool. 'interface' sets interface NAT and 'off'
                // clears NAT; any other value leaves the clone's NAT settings as they were.
                if (natSource.TransSrcAddrType == "pool")
                {
                    if (UseCentralNat)
                    {
                        if (natpolicy.listImpliedObject == null)
                        {
                            natpolicy.listImpliedObject = new List<string>();
                        }
                        natpolicy.listImpliedObject.AddRange(natSource.cNatTemp.NATIPPool);
                        natpolicy.listImpliedObject.AddRange(natSource.cNatTemp.OrigAddr);
                        natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    }
                    else
                    {
                        GenerateIPPool(natpolicy);
                    }
                }
                else if (natSource.TransSrcAddrType == "interface")
                {
                    natpolicy.UpdateNATType(true, false, SNATType.Interface);
                }
                else if (natSource.TransSrcAddrType == "off")
                {
                    natpolicy.UpdateNATType(false, false, SNATType.Non);
                }
                // The auto comment names the source rule. InsertNatPolicy receives the package and
                // the matched policy's original name along with the new policy.
                natpolicy.strAutoGenComment = fwRule.strComment + " applied by source nat rule " + natSource.RuleName;
                InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
            }
            return flag;
        }
        /// <summary>
        /// Applies rules matched by HostSourceNat_Policy_1_2. Sources are intersected with the
        /// policy's, and if source, destination and service all equal the policy's lists, the
        /// matched policy is updated in place instead of being cloned.
        /// </summary>
        public bool ApplySource_1_2(string package)
        {
            bool flag = HostSourceNat_Policy_1_2();
            if (flag)
            {
                List<string> nat_zone = new List<string>();
                if (fwRule.listSrcIntf.Contains("any"))
                {
                    if (natSource.FromType == "zone")
                    {
                        nat_zone.AddRange(natSource.From);
                    }
                    else if (natSource.FromType == "interface")
                    {
                        var Nats = natBase.JOSNatIF;
                        if (Nats.ContainsKey(natSource.LogicalSystem))
                        {
                            nat_zone = new List<string>();
                            foreach (string itemInterfaceUnit in natSource.From)
                            {
                                if (Nats[natSource.LogicalSystem].ContainsKey(itemInterfaceUnit))
                                {
                                    nat_zone.Add(Nats[natSource.LogicalSystem][itemInterfaceUnit].MappedName);
                                }
                            }
                        }
                    }
                }
                List<string> nat_to_zone = new List<string>();
                if (fwRule.listDstIntf.Contains("any"))
                {
                    if (natSource.ToType == "zone")
                    {
                        nat_to_zone.AddRange(natSource.To);
                    }
                    else if (natSource.ToType == "interface")
                    {
                        var Nats = natBase.JOSNatIF;
                        if (Nats.ContainsKey(natSource.LogicalSystem))
                        {
                            nat_to_zone = new List<string>();
                            foreach (string itemInterfaceUnit in natSource.To)
                            {
                                if (Nats[natSource.LogicalSystem].ContainsKey(itemInterfaceUnit))
                                {
                                    nat_to_zone.Add(Nats[natSource.LogicalSystem][itemInterfaceUnit].MappedName);
                                }
                            }
                        }
                    }
                }
                List<string> nat_source = new List<string>();
                if (natSource.SrcAddrType.Equals("ip"))
                {
                    nat_source = GenerateAddressIPList(natSource.SrcAddr);
                    // Generated ip sources are intersected with the policy's sources. An
                    // 'any-ipv4' entry keeps the policy's list unchanged.
                    nat_source = CalculateAddress(nat_source, fwRule.listSrcAddr);
                }
                else if (natSource.SrcAddrType.Equals("address book"))
                {
                    if (natSource.SrcAddr.Count == 1 && natSource.SrcAddr[0] == "any-ipv4")
                    {
                        nat_source = fwRule.listSrcAddr;
                    }
                    else
                    {
                        nat_source = CalculateAddress(natSource.SrcAddr, fwRule.listSrcAddr);
                    }
                }
                List<string> nat_dest = new List<string>();
                // Unlike ApplySource_1_1, an empty destination list also keeps the policy's
                // destinations.
                if (natSource.DstAddr == null || natSource.DstAddr.Count == 0)
                {
                    nat_dest = fwRule.listDstAddr;
                }
                else if (natSource.DstAddrType.Equals("ip"))
                {
                    if (natSource.DstAddr.Count == 1 && natSource.DstAddr[0] == "0.0.0.0/0")
                    {
                        nat_dest.Add("all");
                    }
                    else
                    {
                        nat_dest = GenerateAddressIPList(natSource.DstAddr);
                    }
                    nat_dest = CalculateAddress(nat_dest, fwRule.listDstAddr);
                }
                else if (natSource.DstAddrType.Equals("address book"))
                {
                    nat_dest = CalculateAddress(natSource.DstAddr, fwRule.listDstAddr);
                }
                List<string> nat_service = new List<string>();
                if (natSource.Protocol == null)
                {
                    nat_service = fwRule.listService;
                }
                else
                {
                    nat_service = CalculateService(natSource.Protocol, natSource.DstPort, fwRule.listService);
                }
                //直接只更新正向策略nat策略
                if (Utils.TuningUtil.ListEqual(nat_source, fwRule.listSrcAddr) && Utils.TuningUtil.ListEqual(nat_dest, fwRule.listDstAddr) && Utils.TuningUtil.ListEqual(nat_service, fwRule.listService))
                {
                    // In the in-place case no new policy is inserted; only the matched policy's
                    // NAT settings change, using the same pool, interface and off rules as for a
                    // clone.
                    if (natSource.TransSrcAddrType == "pool")
                    {
                        if (UseCentralNat)
                        {
                            if (fwRule.listImpliedObject == null)
                            {
                                fwRule.listImpliedObject = new List<string>();
                            }
                            fwRule.listImpliedObject.AddRange(natSource.cNatTemp.NATIPPool);
                            fwRule.listImpliedObject.AddRange(natSource.cNatTemp.OrigAddr);
                            fwRule.UpdateNATType(true, false, SNATType.Interface);
                        }
                        else
                        {
                            GenerateIPPool(fwRule);
                            // In place, the auto comment is set only in the pool case without
                            // central NAT and in the interface case. The other cases leave it as
                            // it was.
                            fwRule.strAutoGenComment = fwRule.strComment + " applied by source nat rule " + natSource.RuleName;
                        }
                    }
                    else if (natSource.TransSrcAddrType == "interface")
                    {
                        fwRule.UpdateNATType(true, false, SNATType.Interface);
                        fwRule.strAutoGenComment = fwRule.strComment + " applied by source nat rule " + natSource.RuleName;
                    }
                    else if (natSource.TransSrcAddrType == "off")
                    {
                        fwRule.UpdateNATType(false, false, SNATType.Non);
                    }
                }
                else
                {
                    // When any list differs, a clone is built and inserted exactly as in
                    // ApplySource_1_1.
                    PolicyOrg natpolicy = new PolicyOrg();
                    natpolicy = fwRule.Clone();
                    if (nat_zone.Count > 0)
                    {
                        natpolicy.listSrcIntf = nat_zone;
                    }
                    if (nat_to_zone.Count > 0)
                    {
                        natpolicy.listDstIntf = nat_to_zone;
                    }
                    natpolicy.listSrcAddr = nat_source;
                    natpolicy.listDstAddr = nat_dest;
                    natpolicy.listService = nat_service;
                    if (natSource.TransSrcAddrType == "pool")
                    {
                        if (UseCentralNat)
                        {
                            if (natpolicy.listImpliedObject == null)
                            {
                                natpolicy.listImpliedObject = new List<string>();
                            }
                            natpolicy.listImpliedObject.AddRange(natSource.cNatTemp.NATIPPool);
                            natpolicy.listImpliedObject.AddRange(natSource.cNatTemp.OrigAddr);
                            natpolicy.UpdateNATType(true, false, SNATType.Interface);
                        }
                        else
                        {
                            GenerateIPPool(natpolicy);
                        }
                    }
                    else if (natSource.TransSrcAddrType == "interface")
                    {
                        natpolicy.UpdateNATType(true, false, SNATType.Interface);
                    }
                    else if (natSource.TransSrcAddrType == "off")
                    {
                        natpolicy.UpdateNATType(false, false, SNATType.Non);
                    }
                    natpolicy.strAutoGenComment = fwRule.strComment + " applied by source nat rule " + natSource.RuleName;
                    InsertNatPolicy(package, fwRule.strOrigName, natpolicy);
                }
            }
            return flag;
        }
        /// <summary>
        /// 1. 统一入口函数， 匹配规则，生成nat规则
        /// </summary>
        /// <returns></returns>
        public List<PolicyOrg> ApplyNatByRuleSet(string package)
        {
            try
            {
                // Variant 1_1 is applied first and 1_2 only when 1_1 did not match, so at most one
                // policy is inserted per call. Every path returns the same listNatPolicy,
                // including when neither variant matched.
                bool ret = this.ApplySource_1_1(package);
                if (ret)
                {
                    return listNatPolicy;
                }
                ret = this.ApplySource_1_2(package);
                if (ret)
                {
                    return listNatPolicy;
                }
                return listNatPolicy;
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error(
                    "Exception : " + ex.Message);
                throw ex;
            }
        }
        #endregion
    }
}
