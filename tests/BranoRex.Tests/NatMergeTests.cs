/*
 * Checks how the NAT merge rewrites converted firewall policies for each source vendor's NAT
 * tables. Helpers build the engine's configuration and NAT JSON with single quotes that are
 * swapped for double quotes. Newtonsoft.Json deserializes them into ConfigurationCollection and
 * NATConfigurationCollection. Merge makes a vendor conversion job and lets each test set its
 * merge-depth options. It then installs the configuration as the manager's tuning job, attaches
 * the NAT tables and runs MergeNatTuningJob. Rows flattens root's middle policy list, in order,
 * into one string per policy, so each assertion states both the policies and their positions.
 * Every test goes through the shared ConverterManager.Instance, and the collection attribute runs
 * these tests one at a time with the other tests of that collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DalneTec.Model;
using DalneTec.Model.Tuning;
using Newtonsoft.Json;
using Xunit;

namespace DalneTec.Tests
{
    /// <summary>
    /// NAT merge after a conversion, per source vendor: the tuning job is built from the engine's
    /// configuration and NAT JSON the way ConvertJob's second phase does, then merged.
    /// </summary>
    [Collection("ConverterManager")]
    public class NatMergeTests
    {
        // Policy in the engine's JSON form; quotes are written as ' and swapped.
        static string Policy(string name, string src, string dst, string srcIntf = "port1", string dstIntf = "port2", string service = "ALL")
        {
            // Because every ' is swapped for " at the end, passing "a','b" as one argument closes
            // the string and opens another. Policy("1", "h-x','g-srv", "all") therefore gives
            // listSrcAddr ["h-x","g-srv"]; the tests use this for several sources, destinations or
            // services. A name that contains an apostrophe would break the JSON.
            return ("{'strName':'" + name + "','listSrcIntf':['" + srcIntf + "'],'listDstIntf':['" + dstIntf + "'],'listSrcAddr':['" + src +
                "'],'listDstAddr':['" + dst + "'],'listService':['" + service + "'],'strAction':'accept','strStatus':'enable','strSchedule':'always'," +
                "'strLogTraffic':'enable','strOriginal':'firewall rule','strGlobalLocation':'middle','strComment':'','strAutoGenComment':''}").Replace('\'', '"');
        }

        /// <summary>
        /// The extra text is inserted right after "{", so it must end with a comma. Addresses and
        /// policies always belong to the single VDOM root, which is also CurrVDOM.
        /// </summary>
        static string Config(string extra, string addresses, params string[] policies)
        {
            return ("{" + extra + "'Vdoms':['root'],'CurrVDOM':'root','AddressesIP':{" + addresses + "},'PolicyPackages':{'root':[" +
                string.Join(",", policies) + "]}}").Replace('\'', '"');
        }

        /// <summary>
        /// Gives a "name":{...} member for the AddressesIP object. Several are joined with "," by
        /// the callers, and Config("", "") gives an empty AddressesIP object.
        /// </summary>
        static string Addr(string name, string ip, string mask)
        {
            return ("'" + name + "':{'Name':'" + name + "','IP':'" + ip + "','Netmask':'" + mask + "'}").Replace('\'', '"');
        }

        /// <summary>
        /// Runs the whole merge and returns the tuning job. The vendor's job type sets the NAT data
        /// kinds that apply, and series picks the variant within a vendor. The options run before
        /// the tuning job exists, so the merge reads their depths.
        /// </summary>
        static ITuningJob Merge(Vendors vendor, VendorModels series, Action<IConvertJob> options, string config, string nat)
        {
            // The manager starts its statistics worker when first built; built outside xunit's
            // context, the test does not wait for that worker to end.
            var context = SynchronizationContext.Current;
            // The manager is built on its first use here with no synchronization context, so its
            // statistics worker captures none. The context is restored right after.
            SynchronizationContext.SetSynchronizationContext(null);
            IConvertJob job = ConverterManager.Instance.MakeANewConversionJob(vendor);
            SynchronizationContext.SetSynchronizationContext(context);
            job.VenderSeries = series;
            options(job);
            // SetTuningJob builds CurrentTuningJob from the configuration; the next line reads it
            // back.
            ConverterManager.Instance.SetTuningJob(JsonConvert.DeserializeObject<ConfigurationCollection>(config));
            ITuningJob tuning = ConverterManager.Instance.CurrentTuningJob;
            // Unlike the configuration, whose helpers already swapped quotes, the NAT JSON is
            // written with ' and swapped only here.
            tuning.SetNatTuningJob(job.CurrentVendor, JsonConvert.DeserializeObject<NATConfigurationCollection>(nat.Replace('\'', '"')));
            tuning.MergeNatTuningJob();
            return tuning;
        }

        // One line per merged policy: name, source>destination, NAT type and IP pools.
        static string[] Rows(ITuningJob tuning)
        {
            return tuning.PolicyPackages["root"][GlobalLocationType.Middle].Select(p => (p.strName + " " + string.Join(",", p.listSrcAddr) + ">" +
                string.Join(",", p.listDstAddr) + " nat" + p.nNATType + " " + string.Join(",", p.listPoolName ?? new List<string>())).Trim()).ToArray();
        }

        /// <summary>
        /// The NAT interface table shared by most PIXSource and PIXStatic tests: inside maps to
        /// port1 with security 100, and outside maps to port2 with security 0. dmz is left out on
        /// purpose by the unknown-interface tests.
        /// </summary>
        const string PIXIF = "'PIXNatIF':{'inside':{'Alias':'inside','Name':'inside','MappedName':'port1','Security':'100','IP':'10.0.0.1','Mask':'255.255.255.0'}," +
            "'outside':{'Alias':'outside','Name':'outside','MappedName':'port2','Security':'0','IP':'1.1.1.1','Mask':'255.255.255.0'}}";

        [Theory]
        [InlineData(NATMergeDepth.Off)]
        [InlineData(NATMergeDepth.Name)]
        [InlineData(NATMergeDepth.Content)]
        public void CiscoPIX_SourceNat_MergesByDepth(NATMergeDepth depth)
        {
            // Policy 1's source names the NAT's real network directly, while policy 2's source is
            // all.
            string config = Config("", Addr("n-inside", "10.0.0.0", "255.255.255.0"),
                Policy("1", "n-inside", "all"), Policy("2", "all", "all"));
            string nat = "{" + PIXIF + ",'PIXSource':{'root':[{'RealIF':'inside','MappedIF':'outside','NatID':'1','RealType':'network','RealAddr':'10.0.0.0','RealMask':'255.255.255.0'," +
                "'MappedType':'ippool','MappedStartIP':'1.1.1.10','MappedEndIP':'1.1.1.20','CommentLine':['nat (inside) 1 10.0.0.0 255.255.255.0','global (outside) 1 1.1.1.10-1.1.1.20']}]}}";

            ITuningJob tuning = Merge(Vendors.Cisco, VendorModels.PIX, j => ((CiscoConvertJob)j).CiscoDynamicNatMergeDepth = depth, config, nat);
            // The pool name is built from the global range, ippool-start-end.
            const string pool = "ippool-1.1.1.10-1.1.1.20";
            string[] expected = depth == NATMergeDepth.Off ? new[] { "1 n-inside>all nat0", "2 all>all nat0" }
                : depth == NATMergeDepth.Name ? new[] { "1 n-inside>all nat2 " + pool, "2 all>all nat0" }
                // Content also takes the "all" source, as a new NAT policy narrowed to the real network ahead of policy 2.
                : new[] { "1 n-inside>all nat2 " + pool, "12 n-10.0.0.0_24>all nat2 " + pool, "2 all>all nat0" };
            Assert.Equal(expected, Rows(tuning));
            // The pool keeps the NAT's global range unchanged.
            Assert.Equal("1.1.1.10", tuning.IPPools[pool].StartIP);
            Assert.Equal("1.1.1.20", tuning.IPPools[pool].EndIP);
        }

        /// <summary>
        /// Under NAT-control an interface without a security level (dmz) is left out of the
        /// reachable interfaces, and the source NAT still merges into policy 1.
        /// </summary>
        [Fact]
        public void CiscoPIX_NatControl_WithAnInterfaceWithoutSecurityLevel()
        {
            string config = Config("", Addr("n-inside", "10.0.0.0", "255.255.255.0"),
                Policy("1", "n-inside", "all"), Policy("2", "all", "all"));
            // Same as the Name case above, but with natControl on and a third interface dmz whose
            // Security is an empty string. Parsing that empty level must not stop the merge.
            string nat = "{'natControl':1,'PIXNatIF':{'inside':{'Alias':'inside','Name':'inside','MappedName':'port1','Security':'100','IP':'10.0.0.1','Mask':'255.255.255.0'}," +
                "'outside':{'Alias':'outside','Name':'outside','MappedName':'port2','Security':'0','IP':'1.1.1.1','Mask':'255.255.255.0'}," +
                "'dmz':{'Alias':'dmz','Name':'dmz','MappedName':'port3','Security':'','IP':'10.0.2.1','Mask':'255.255.255.0'}}," +
                "'PIXSource':{'root':[{'RealIF':'inside','MappedIF':'outside','NatID':'1','RealType':'network','RealAddr':'10.0.0.0','RealMask':'255.255.255.0'," +
                "'MappedType':'ippool','MappedStartIP':'1.1.1.10','MappedEndIP':'1.1.1.20','CommentLine':['nat (inside) 1 10.0.0.0 255.255.255.0','global (outside) 1 1.1.1.10-1.1.1.20']}]}}";

            ITuningJob tuning = Merge(Vendors.Cisco, VendorModels.PIX, j => ((CiscoConvertJob)j).CiscoDynamicNatMergeDepth = NATMergeDepth.Name, config, nat);
            Assert.Equal(new[] { "1 n-inside>all nat2 ippool-1.1.1.10-1.1.1.20", "2 all>all nat0" }, Rows(tuning));
        }

        /// <summary>
        /// A source NAT on an ICMP access list: the NAT policy cut from a policy that also allows
        /// web traffic carries ICMP only.
        /// </summary>
        [Fact]
        public void CiscoPIX_SourceACLNatForIcmp_NatPolicyCarriesIcmpOnly()
        {
            // Through the quote trick, policy 1 carries three services: HTTP, HTTPS and ALL_ICMP.
            string config = Config("", Addr("n-inside", "10.0.0.0", "255.255.255.0"), Policy("1", "n-inside", "all", service: "HTTP','HTTPS','ALL_ICMP"));
            // The NAT access list allows only icmp from n-inside to all, and the NAT maps to the
            // outside interface, with no pool.
            string nat = "{" + PIXIF + ",'PIXNatACL':{'NATACL':[{'ACLName':'NATACL','Protocol':'icmp','SrcAddr':'n-inside','DstAddr':'all'}]}," +
                "'PIXSource':{'root':[{'RealIF':'inside','MappedIF':'outside','NatID':'1','RealType':'acl','ACLName':'NATACL'," +
                "'MappedType':'interface','CommentLine':['nat (inside) 1 access-list NATACL','global (outside) 1 interface']}]}}";
            ITuningJob tuning = Merge(Vendors.Cisco, VendorModels.PIX, j => ((CiscoConvertJob)j).CiscoDynamicACLNatMergeDepth = NATMergeDepth.Name, config, nat);
            List<PolicyOrg> policies = tuning.PolicyPackages["root"][GlobalLocationType.Middle];
            // The NAT part is cut into a new policy 11 ahead of policy 1, which stays untranslated
            // with all three services. The cut policy keeps only the service matching the list's
            // protocol.
            Assert.Equal(new[] { "11 n-inside>all nat1", "1 n-inside>all nat0" }, Rows(tuning));
            Assert.Equal(new[] { "ALL_ICMP" }, policies[0].listService);
        }

        /// <summary>
        /// The merge replaces the policies with clones; the objects then list each policy once.
        /// </summary>
        [Fact]
        public void CiscoPIX_StaticNatMerge_RenamedObjectLocatesItsPolicyOnce()
        {
            // Policy 1 comes in from outside to web-srv, and policy 2 goes out from admin-pc. Only
            // web-srv has a static, at Content depth.
            string config = Config("", Addr("web-srv", "10.0.0.10", "255.255.255.255") + "," + Addr("admin-pc", "10.0.0.50", "255.255.255.255"),
                Policy("1", "all", "web-srv", "port2", "port1"), Policy("2", "admin-pc", "all"));
            string nat = "{" + PIXIF + ",'PIXStatic':{'root':[{'RealIF':'inside','MappedIF':'outside','RealType':'network','RealAddr':'10.0.0.10'," +
                "'MappedType':'ip','MappedAddr':'1.1.1.20','Netmask':'255.255.255.255','Comment':'static (inside,outside) 1.1.1.20 10.0.0.10'}]}}";
            ITuningJob tuning = Merge(Vendors.Cisco, VendorModels.PIX, j => ((CiscoConvertJob)j).CiscoStaticNatMergeDepth = NATMergeDepth.Content, config, nat);
            // Renames admin-pc to ops-pc after the merge, which replaced the policies with clones.
            tuning.EditFWObject("AddressALL", "AddressIP", "admin-pc", "Name", "admin-pc", "ops-pc", true, false);
            // Locating the renamed object must give policy 2 exactly once. A second entry would
            // mean the object still pointed at the replaced original as well as its clone.
            Assert.Equal(new[] { "2 ops-pc>all" }, tuning.PolicyLocateForFWObject("root", "AddressALL", "AddressIP", "ops-pc")
                .Select(p => p.strName + " " + string.Join(",", p.listSrcAddr) + ">" + string.Join(",", p.listDstAddr)));
        }

        /// <summary>
        /// Under the central NAT merge a network static becomes a VIP from the mapped (public)
        /// range onto the real network.
        /// </summary>
        [Fact]
        public void CiscoPIX_CentralStaticNetworkNat_VipMapsTheMappedRangeOntoTheRealNetwork()
        {
            string config = Config("", Addr("n-web", "10.0.0.0", "255.255.255.0"), Policy("1", "all", "n-web", "port2", "port1"));
            string nat = "{" + PIXIF + ",'PIXStatic':{'root':[{'RealIF':'inside','MappedIF':'outside','RealType':'network','RealAddr':'10.0.0.0'," +
                "'MappedType':'ip','MappedAddr':'1.1.2.0','Netmask':'255.255.255.0','Comment':'static (inside,outside) 1.1.2.0 10.0.0.0 netmask 255.255.255.0'}]}}";
            // Only the central merge flag is set; no static depth is given.
            ITuningJob tuning = Merge(Vendors.Cisco, VendorModels.PIX, j => j.EnableCentralNATMerge = true, config, nat);
            VIP vip = tuning.VIPs.Values.Single();
            Assert.Equal(new[] { "1.1.2.0", "1.1.2.255", "10.0.0.0" }, new[] { vip.ExtIPStart, vip.ExtIPEnd, vip.MappedIPStart });
        }

        /// <summary>
        /// A network static forwarding mapped port 8080 to real port 80: the VIP listens on 8080
        /// and forwards to 80, with or without the central NAT merge.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void CiscoPIX_StaticNetworkPortNat_VipListensOnTheMappedPort(bool central)
        {
            // The policy's destination is the mapped (public) network itself. The static forwards
            // tcp 8080 on that range to 80 on the real network.
            string config = Config("", Addr("n-pub", "1.1.2.0", "255.255.255.0"), Policy("1", "all", "n-pub", "port2", "port1"));
            string nat = "{" + PIXIF + ",'PIXStatic':{'root':[{'RealIF':'inside','MappedIF':'outside','RealType':'network','RealAddr':'10.0.0.0'," +
                "'MappedType':'ip','MappedAddr':'1.1.2.0','Netmask':'255.255.255.0','Protocol':'tcp','RealPort':'80','MappedPort':'8080'," +
                "'Comment':'static (inside,outside) tcp 1.1.2.0 8080 10.0.0.0 80 netmask 255.255.255.0'}]}}";
            ITuningJob tuning = Merge(Vendors.Cisco, VendorModels.PIX, j =>
            {
                j.EnableCentralNATMerge = central;
                ((CiscoConvertJob)j).CiscoStaticNatMergeDepth = NATMergeDepth.Name;
            }, config, nat);
            VIP vip = tuning.VIPs.Values.Single();
            // Each port range is a single port: it listens on 8080 and forwards to 80, both with
            // and without the central merge.
            Assert.Equal(new[] { "8080", "8080", "80", "80" }, new[] { vip.ExtPortStart, vip.ExtPortEnd, vip.MappedPortStart, vip.MappedPortEnd });
        }

        /// <summary>
        /// The same for a static on an access list: the VIP listens on the static's mapped port and
        /// forwards to the access list's source port.
        /// </summary>
        [Fact]
        public void CiscoPIX_StaticACLPortNat_VipListensOnTheMappedPort()
        {
            string config = Config("", Addr("h-web", "10.0.0.5", "255.255.255.255") + "," + Addr("h-pub", "1.1.1.5", "255.255.255.255"),
                Policy("1", "all", "h-pub", "port2", "port1"));
            // The real port comes from the access list's SrcPort 80, and the listening port comes
            // from the static's MappedPort 8080. The list's destination port range 1-65535 plays
            // no part in the VIP.
            string nat = "{" + PIXIF + ",'PIXNatACL':{'NATACL':[{'ACLName':'NATACL','Protocol':'tcp','SrcAddr':'h-web','SrcPort':'80','DstAddr':'all','DstPort':'1-65535'}]}," +
                "'PIXStatic':{'root':[{'RealIF':'inside','MappedIF':'outside','RealType':'acl','ACLName':'NATACL','MappedType':'ip','MappedAddr':'1.1.1.5'," +
                "'Protocol':'tcp','MappedPort':'8080','Comment':'static (inside,outside) tcp 1.1.1.5 8080 access-list NATACL'}]}}";
            ITuningJob tuning = Merge(Vendors.Cisco, VendorModels.PIX, j => ((CiscoConvertJob)j).CiscoStaticACLNatMergeDepth = NATMergeDepth.Name, config, nat);
            VIP vip = tuning.VIPs.Values.Single();
            Assert.Equal(new[] { "8080", "8080", "80", "80" }, new[] { vip.ExtPortStart, vip.ExtPortEnd, vip.MappedPortStart, vip.MappedPortEnd });
        }

        /// <summary>
        /// A network static whose real network is one member of the policy's source group: the NAT
        /// policy is narrowed to the real network, and the VIP maps the mapped range onto it.
        /// </summary>
        [Fact]
        public void CiscoPIX_StaticNetworkNat_PolicySourceGroupHoldsTheRealNetwork()
        {
            // The extra text adds group g-src with n-other and n-web; the real network equals
            // n-web's network.
            string config = Config("'AddressGroups':[{'Name':'g-src','MemberList':['n-other','n-web']}],",
                Addr("n-other", "9.9.9.0", "255.255.255.0") + "," + Addr("n-web", "10.0.0.0", "255.255.255.0"), Policy("1", "g-src", "all"));
            string nat = "{" + PIXIF + ",'PIXStatic':{'root':[{'RealIF':'inside','MappedIF':'outside','RealType':'network','RealAddr':'10.0.0.0'," +
                "'MappedType':'ip','MappedAddr':'1.1.2.0','Netmask':'255.255.255.0','Comment':'static (inside,outside) 1.1.2.0 10.0.0.0 netmask 255.255.255.0'}]}}";
            ITuningJob tuning = Merge(Vendors.Cisco, VendorModels.PIX, j => ((CiscoConvertJob)j).CiscoStaticNatMergeDepth = NATMergeDepth.Name, config, nat);
            Assert.Equal(new[] { "11 n-10.0.0.0_24>all nat1", "1 g-src>all nat0", "100001 all>vip-1.1.2.0_1.1.2.255 nat0" }, Rows(tuning));
            VIP vip = tuning.VIPs.Values.Single();
            Assert.Equal(new[] { "1.1.2.0", "1.1.2.255", "10.0.0.0" }, new[] { vip.ExtIPStart, vip.ExtIPEnd, vip.MappedIPStart });
        }

        /// <summary>
        /// A static ACL NAT mapped to an interface the NAT interface table lacks has no mapped
        /// range: the policy still takes the forward merge, a NAT policy ahead of it.
        /// </summary>
        [Fact]
        public void CiscoPIX_StaticACLNatToUnknownInterface_MergesForward()
        {
            string config = Config("", Addr("n-inside", "10.0.0.0", "255.255.255.0"), Policy("1", "n-inside", "all"));
            // The static maps to dmz, which PIXIF lacks, so no mapped range can be worked out.
            string nat = "{" + PIXIF + ",'PIXNatACL':{'NATACL':[{'ACLName':'NATACL','Protocol':'ip','SrcAddr':'n-inside','DstAddr':'all'}]}," +
                "'PIXStatic':{'root':[{'RealIF':'inside','MappedIF':'dmz','RealType':'acl','ACLName':'NATACL','MappedType':'interface','MappedAddr':'interface'," +
                "'Comment':'static (inside,dmz) interface access-list NATACL'}]}}";
            ITuningJob tuning = Merge(Vendors.Cisco, VendorModels.PIX, j => ((CiscoConvertJob)j).CiscoStaticACLNatMergeDepth = NATMergeDepth.Name, config, nat);
            // Without a mapped range there is still a NAT policy 11 cut ahead of policy 1, and no
            // VIP row.
            Assert.Equal(new[] { "11 n-inside>all nat1", "1 n-inside>all nat0" }, Rows(tuning));
        }

        /// <summary>
        /// A host static whose mapped name resolves to no address has no mapped range: a policy
        /// from outside to another server does not match it, and the merge goes on.
        /// </summary>
        [Fact]
        public void CiscoPIX_StaticHostNatToUnresolvedMappedName_LeavesPolicy()
        {
            string config = Config("", Addr("web-srv", "10.0.0.10", "255.255.255.255") + "," + Addr("mail-pub", "1.1.1.6", "255.255.255.255"),
                Policy("1", "all", "mail-pub", "port2", "port1"));
            // The mapped address web-pub is a name that no address in the configuration has.
            string nat = "{" + PIXIF + ",'PIXStatic':{'root':[{'RealIF':'inside','MappedIF':'outside','RealType':'network','RealAddr':'10.0.0.10'," +
                "'MappedType':'ip','MappedAddr':'web-pub','Netmask':'255.255.255.255','Comment':'static (inside,outside) web-pub 10.0.0.10'}]}}";
            ITuningJob tuning = Merge(Vendors.Cisco, VendorModels.PIX, j => ((CiscoConvertJob)j).CiscoStaticNatMergeDepth = NATMergeDepth.Content, config, nat);
            // Only the original row is left: policy 1 to mail-pub is not matched by the unresolved
            // static, and no extra policy is added.
            Assert.Equal(new[] { "1 all>mail-pub nat0" }, Rows(tuning));
        }

        /// <summary>
        /// A host static mapped to an interface the NAT interface table lacks has no mapped range:
        /// the policy from its host still takes the forward merge, and the inverse gets no VIP.
        /// </summary>
        [Fact]
        public void CiscoPIX_StaticHostNatToUnknownInterface_MergesForward()
        {
            string config = Config("", Addr("web-srv", "10.0.0.10", "255.255.255.255"),
                Policy("1", "web-srv", "all"), Policy("2", "all", "all", "port2", "port1"));
            // Host static from inside to dmz, an interface the table lacks, at Content depth.
            string nat = "{" + PIXIF + ",'PIXStatic':{'root':[{'RealIF':'inside','MappedIF':'dmz','RealType':'network','RealAddr':'10.0.0.10'," +
                "'MappedType':'interface','MappedAddr':'interface','Netmask':'255.255.255.255','Comment':'static (inside,dmz) interface 10.0.0.10'}]}}";
            ITuningJob tuning = Merge(Vendors.Cisco, VendorModels.PIX, j => ((CiscoConvertJob)j).CiscoStaticNatMergeDepth = NATMergeDepth.Content, config, nat);
            // Policy 1 from web-srv gets the NAT copy 11 ahead of it. Policy 2, inbound from
            // outside, keeps all as destination because no VIP can be made.
            Assert.Equal(new[] { "11 web-srv>all nat1", "1 web-srv>all nat0", "2 all>all nat0" }, Rows(tuning));
        }

        [Fact]
        public void CiscoASA_ObjectNat()
        {
            // The version fields in the extra text come before Vdoms. The three policies line up
            // with the three object NATs: an interface PAT on n-inside, a dynamic NAT to one
            // address for h-db, and a static for h-web.
            string config = Config("'nMajorVersion':9,'nMinorVersion':1,", Addr("n-inside", "10.0.0.0", "255.255.255.0") + "," + Addr("h-web", "10.0.0.5", "255.255.255.255") + "," +
                Addr("h-db", "10.0.0.7", "255.255.255.255"), Policy("1", "n-inside", "all"), Policy("2", "all", "h-web", "port2", "port1"), Policy("3", "h-db", "all"));
            string nat = "{'ASANatIF':{'inside':{'MappedName':'port1','IP':'10.0.0.1','Mask':'255.255.255.0'},'outside':{'MappedName':'port2','IP':'1.1.1.1','Mask':'255.255.255.0'}}," +
                "'ASADynamic':{'root':[{'ObjectName':'n-inside','RealIF':'inside','MappedIF':'outside','RealAddr':'n-inside','MappedType':'interface','Comment':['object network n-inside','nat (inside,outside) dynamic interface']}," +
                "{'ObjectName':'h-db','RealIF':'inside','MappedIF':'outside','RealAddr':'h-db','MappedType':'ip','MappedAddr':'1.1.1.7','Comment':['object network h-db','nat (inside,outside) dynamic 1.1.1.7']}]}," +
                "'ASAStatic':{'root':[{'ObjectName':'h-web','RealIF':'inside','MappedIF':'outside','RealAddr':'h-web','MappedType':'ip','MappedAddr':'1.1.1.5','Comment':['object network h-web','nat (inside,outside) static 1.1.1.5']}]}}";

            ITuningJob tuning = Merge(Vendors.Cisco, VendorModels.ASA, j =>
            {
                var c = (CiscoConvertJob)j;
                c.CiscoObjectDynamicNatMergeDepth = NATMergeDepth.Name;
                c.CiscoObjectStaticNatMergeDepth = NATMergeDepth.Name;
            }, config, nat);
            // Dynamic PAT to the interface on the network, dynamic NAT to an address on the host, static NAT as a VIP.
            Assert.Equal(new[] { "1 n-inside>all nat1", "2 all>vip-1.1.1.5 nat3", "3 h-db>all nat2 ippool-1.1.1.7" }, Rows(tuning));
            Assert.Equal("10.0.0.5", tuning.VIPs["vip-1.1.1.5"].MappedIPStart);
            // A one-address pool: the name carries only the start, and the start is the mapped
            // address.
            Assert.Equal("1.1.1.7", tuning.IPPools["ippool-1.1.1.7"].StartIP);
        }

        /// <summary>
        /// Unlike PIXIF, these entries have no alias, name or security fields; the shorter form is
        /// enough for the object and twice tables.
        /// </summary>
        const string ASAIF = "'ASANatIF':{'inside':{'MappedName':'port1','IP':'10.0.0.1','Mask':'255.255.255.0'},'outside':{'MappedName':'port2','IP':'1.1.1.1','Mask':'255.255.255.0'}}";

        /// <summary>
        /// Rules that hold the NAT address beside other addresses keep them: the NAT gets its own policy.
        /// </summary>
        [Fact]
        public void CiscoASA_ObjectStaticNat_RuleWithSeveralAddresses()
        {
            // n-app reaches policy 1 only through group g-srv, and web has the same address as
            // h-web. Policy 1 has two sources; policy 2 has two destinations, h-mail and web.
            string config = Config("'nMajorVersion':9,'nMinorVersion':1,'AddressGroups':[{'Name':'g-srv','MemberList':['n-app']}],",
                Addr("n-app", "10.0.1.0", "255.255.255.0") + "," + Addr("h-x", "10.0.2.5", "255.255.255.255") + "," + Addr("h-web", "10.0.0.5", "255.255.255.255") + "," +
                Addr("web", "10.0.0.5", "255.255.255.255") + "," + Addr("h-mail", "10.0.0.6", "255.255.255.255"),
                Policy("1", "h-x','g-srv", "all"), Policy("2", "all", "h-mail','web", "port2", "port1"));
            string nat = "{" + ASAIF + ",'ASAStatic':{'root':[" +
                "{'ObjectName':'h-web','RealIF':'inside','MappedIF':'outside','RealAddr':'h-web','MappedType':'ip','MappedAddr':'1.1.1.5','Comment':['object network h-web','nat (inside,outside) static 1.1.1.5']}," +
                "{'ObjectName':'n-app','RealIF':'inside','MappedIF':'outside','RealAddr':'n-app','MappedType':'ip','MappedAddr':'1.1.2.0','Comment':['object network n-app','nat (inside,outside) static 1.1.2.0']}]}}";
            ITuningJob tuning = Merge(Vendors.Cisco, VendorModels.ASA, j => ((CiscoConvertJob)j).CiscoObjectStaticNatMergeDepth = NATMergeDepth.Content, config, nat);
            // The source NAT policy takes the network found through the group, not the first source; h-mail keeps its policy.
            Assert.Equal(new[] { "11 n-app>all nat2 ippool-1.1.2.0-1.1.2.255", "1 h-x,g-srv>all nat0", "12 all>vip-1.1.1.5 nat3", "2 all>h-mail,web nat0" }, Rows(tuning));
        }

        /// <summary>
        /// A host static mapped to a group of two separate addresses makes no VIP: the policy to
        /// that group keeps its destination.
        /// </summary>
        [Fact]
        public void CiscoASA_ObjectStaticNatToAGroupOfTwoAddresses_LeavesPolicy()
        {
            string config = Config("'nMajorVersion':9,'nMinorVersion':1,'AddressGroups':[{'Name':'g-pub','MemberList':['h-pub1','h-pub2']}],",
                Addr("h-web", "10.0.0.5", "255.255.255.255") + "," + Addr("h-pub1", "1.1.1.5", "255.255.255.255") + "," + Addr("h-pub2", "1.1.1.9", "255.255.255.255"),
                Policy("1", "all", "g-pub", "port2", "port1"));
            string nat = "{" + ASAIF + ",'ASAStatic':{'root':[{'ObjectName':'h-web','RealIF':'inside','MappedIF':'outside','RealAddr':'h-web','MappedType':'ippool','MappedAddr':'g-pub'," +
                "'Comment':['object network h-web','nat (inside,outside) static g-pub']}]}}";
            ITuningJob tuning = Merge(Vendors.Cisco, VendorModels.ASA, j => ((CiscoConvertJob)j).CiscoObjectStaticNatMergeDepth = NATMergeDepth.Name, config, nat);
            Assert.Equal(new[] { "1 all>g-pub nat0" }, Rows(tuning));
        }

        [Fact]
        public void CiscoASA_TwiceStaticNat_MappedOneAddressBelowTheRealGetsVIP()
        {
            string config = Config("'nMajorVersion':9,'nMinorVersion':1,", Addr("h-web", "10.0.0.5", "255.255.255.255"), Policy("1", "h-web", "all"));
            string nat = "{" + ASAIF + ",'ASATwice':{'root':[{'RealIF':'inside','MappedIF':'outside','SrcNatType':'static','SrcRealAddr':'h-web','SrcMappedType':'ip','SrcMappedAddr':'10.0.0.4'," +
                "'Comment':'nat (inside,outside) source static h-web 10.0.0.4'}]}}";
            ITuningJob tuning = Merge(Vendors.Cisco, VendorModels.ASA, j => ((CiscoConvertJob)j).CiscoTwiceStaticNatMergeDepth = NATMergeDepth.Name, config, nat);
            // A NAT copy 11 goes ahead of policy 1, and a new inbound policy 100001 is added to
            // the VIP named after the mapped address.
            Assert.Equal(new[] { "11 h-web>all nat1", "1 h-web>all nat0", "100001 all>vip-10.0.0.4 nat0" }, Rows(tuning));
            Assert.Equal("10.0.0.5", tuning.VIPs["vip-10.0.0.4"].MappedIPStart);
        }

        /// <summary>
        /// Central NAT: a twice NAT on one of several sources gets its own policy; the other sources stay untranslated.
        /// </summary>
        [Fact]
        public void CiscoASA_CentralTwiceDynamicNat_RuleWithSeveralSources()
        {
            // Policy 1 has sources n-inside and h-x; policy 2 has h-x and group g-a, whose only
            // member h-a is the second rule's source. Both rules share the destination h-dst.
            string config = Config("'nMajorVersion':9,'nMinorVersion':1,'AddressGroups':[{'Name':'g-a','MemberList':['h-a']}],",
                Addr("n-inside", "10.0.0.0", "255.255.255.0") + "," + Addr("h-x", "10.0.2.5", "255.255.255.255") + "," + Addr("h-a", "10.0.3.5", "255.255.255.255") + "," +
                Addr("h-dst", "2.2.2.2", "255.255.255.255"), Policy("1", "n-inside','h-x", "h-dst"), Policy("2", "h-x','g-a", "h-dst"));
            string nat = "{" + ASAIF + ",'ASATwice':{'root':[" +
                "{'RealIF':'inside','MappedIF':'outside','SrcNatType':'dynamic','SrcRealAddr':'n-inside','SrcMappedType':'interface','SrcMappedAddr':'interface','DstRealAddr':'h-dst','DstMappedAddr':'h-dst'," +
                "'Comment':'nat (inside,outside) source dynamic n-inside interface destination static h-dst h-dst'}," +
                "{'RealIF':'inside','MappedIF':'outside','SrcNatType':'dynamic','SrcRealAddr':'h-a','SrcMappedType':'interface','SrcMappedAddr':'interface','DstRealAddr':'h-dst','DstMappedAddr':'h-dst'," +
                "'Comment':'nat (inside,outside) source dynamic h-a interface destination static h-dst h-dst'}]}}";
            ITuningJob tuning = Merge(Vendors.Cisco, VendorModels.ASA, j =>
            {
                var c = (CiscoConvertJob)j;
                c.EnableCentralNATMerge = true;
                c.CiscoTwiceDynamicNatMergeDepth = NATMergeDepth.Name;
            }, config, nat);
            // Each matched policy gets a copy that carries only the matched source, placed just
            // ahead of it: 11 for n-inside and 12 for h-a. The originals keep every source and
            // stay untranslated.
            Assert.Equal(new[] { "11 n-inside>h-dst nat1", "1 n-inside,h-x>h-dst nat0", "12 h-a>h-dst nat1", "2 h-x,g-a>h-dst nat0" }, Rows(tuning));
        }

        /// <summary>
        /// A twice dynamic NAT for HTTP to a destination leaves the HTTPS policy between the same
        /// source network and destination untranslated.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void CiscoASA_TwiceDynamicNatOnAService_LeavesPolicyOfAnotherService(bool central)
        {
            // The policy uses HTTPS, while the NAT's destination service is HTTP, so the services
            // do not overlap.
            string config = Config("'nMajorVersion':9,'nMinorVersion':1,", Addr("n-inside", "10.0.0.0", "255.255.255.0") + "," + Addr("h-dst", "2.2.2.2", "255.255.255.255"),
                Policy("1", "n-inside", "h-dst", service: "HTTPS"));
            string nat = "{" + ASAIF + ",'ASATwice':{'root':[{'RealIF':'inside','MappedIF':'outside','SrcNatType':'dynamic','SrcRealAddr':'n-inside','SrcMappedType':'interface'," +
                "'SrcMappedAddr':'interface','DstRealAddr':'h-dst','DstMappedAddr':'h-dst','DstRealServ':'HTTP','DstMappedServ':'HTTP'," +
                "'Comment':'nat (inside,outside) source dynamic n-inside interface destination static h-dst h-dst service HTTP HTTP'}]}}";
            ITuningJob tuning = Merge(Vendors.Cisco, VendorModels.ASA, j =>
            {
                var c = (CiscoConvertJob)j;
                c.EnableCentralNATMerge = central;
                c.CiscoTwiceDynamicNatMergeDepth = NATMergeDepth.Name;
            }, config, nat);
            // The policy is left untouched whether or not the central merge runs.
            Assert.Equal(new[] { "1 n-inside>h-dst nat0" }, Rows(tuning));
        }

        [Fact]
        public void CiscoIOS_DynamicNat()
        {
            string config = Config("", Addr("n-inside", "10.0.0.0", "255.255.255.0"), Policy("1", "n-inside", "all"));
            // The access list NAT permits n-inside to all. The dynamic rule applies in zone Gi0/0
            // and overloads onto interface Gi0/1, which maps to port2.
            string nat = "{'IOSNatIF':{'Gi0/0':{'Name':'Gi0/0','MappedName':'port1','IP':'10.0.0.1','Mask':'255.255.255.0'},'Gi0/1':{'Name':'Gi0/1','MappedName':'port2','IP':'1.1.1.1','Mask':'255.255.255.0'}}," +
                "'IOSNatACL':{'NAT':[{'ACLName':'NAT','Action':'permit','SrcAddr':'n-inside','DstAddr':'all','Service':'ALL','AutoGenComment':'access-list NAT permit 10.0.0.0 0.0.0.255'}]}," +
                "'IOSDynamic':{'root':[{'Zone':['Gi0/0'],'Type':'source','ACLName':'NAT','MappedType':'interface','MappedIF':'Gi0/1','Comment':'ip nat inside source list NAT interface Gi0/1 overload'}]}}";
            ITuningJob tuning = Merge(Vendors.Cisco, VendorModels.IOS, j => ((CiscoConvertJob)j).CiscoIOSDynamicNatMergeDepth = NATMergeDepth.Name, config, nat);
            // The policy's source matches the list, so it merges in place.
            Assert.Equal(new[] { "1 n-inside>all nat1" }, Rows(tuning));
        }

        /// <summary>
        /// Interface PAT through an interface that has no mapped name: the NAT policy cut from the
        /// open policy leaves through that interface by its own name.
        /// </summary>
        [Fact]
        public void CiscoIOS_DynamicNatToUnmappedInterface_KeepsTheInterfaceName()
        {
            string config = Config("", Addr("n-inside", "10.0.0.0", "255.255.255.0"), Policy("1", "all", "all"));
            // Gi0/1 has an empty MappedName, and policy 1 runs from all to all.
            string nat = "{'IOSNatIF':{'Gi0/0':{'Name':'Gi0/0','MappedName':'port1','IP':'10.0.0.1','Mask':'255.255.255.0'},'Gi0/1':{'Name':'Gi0/1','MappedName':'','IP':'1.1.1.1','Mask':'255.255.255.0'}}," +
                "'IOSNatACL':{'NAT':[{'ACLName':'NAT','Action':'permit','SrcAddr':'n-inside','DstAddr':'all','Service':'ALL','AutoGenComment':'access-list NAT permit 10.0.0.0 0.0.0.255'}]}," +
                "'IOSDynamic':{'root':[{'Zone':['Gi0/0'],'Type':'source','ACLName':'NAT','MappedType':'interface','MappedIF':'Gi0/1','Comment':'ip nat inside source list NAT interface Gi0/1 overload'}]}}";
            ITuningJob tuning = Merge(Vendors.Cisco, VendorModels.IOS, j => ((CiscoConvertJob)j).CiscoIOSDynamicNatMergeDepth = NATMergeDepth.Content, config, nat);
            // At Content depth a NAT copy narrowed to n-inside goes first. Its destination
            // interface is Gi0/1, kept by its own name because nothing maps it. The original keeps
            // port2, which the Policy helper gives by default.
            Assert.Equal(new[] { "n-inside>Gi0/1", "all>port2" }, tuning.PolicyPackages["root"][GlobalLocationType.Middle]
                .Select(p => string.Join(",", p.listSrcAddr) + ">" + string.Join(",", p.listDstIntf)));
        }

        const string IOSIF = "'IOSNatIF':{'Gi0/0':{'Name':'Gi0/0','MappedName':'port1','IP':'10.0.0.1','Mask':'255.255.255.0'},'Gi0/1':{'Name':'Gi0/1','MappedName':'port2','IP':'1.1.1.1','Mask':'255.255.255.0'}}";

        /// <summary>
        /// A static network NAT without a protocol whose translated network lies inside the policy's
        /// destination: the VIP covers that part of the destination.
        /// </summary>
        [Theory]
        [InlineData("source", "10.0.2.0", "1.1.2.0")]
        [InlineData("destination", "1.1.2.0", "10.0.2.0")]
        public void CiscoIOS_StaticNetworkNatWithoutProtocol_MergesByContent(string type, string local, string global)
        {
            string config = Config("", Addr("n-inside", "10.0.0.0", "255.255.255.0") + "," + Addr("n-public", "1.1.0.0", "255.255.0.0"),
                Policy("1", "n-inside", "n-public"));
            string nat = "{" + IOSIF + ",'IOSStatic':{'root':[{'Zone':['Gi0/0'],'Type':'" + type + "','LocalType':'network','LocalAddr':'" + local +
                "','GlobalType':'network','GlobalAddr':'" + global + "','Netmask':'255.255.255.0','Comment':'ip nat static network'}]}}";
            ITuningJob tuning = Merge(Vendors.Cisco, VendorModels.IOS, j => ((CiscoConvertJob)j).CiscoIOSStaticNatMergeDepth = NATMergeDepth.Content, config, nat);
            Assert.Equal(new[] { "1 n-inside>vip-1.1.2.0_1.1.2.255 nat0" }, Rows(tuning));
        }

        /// <summary>
        /// The same content merge for a tcp static network NAT: the VIP, named with its external
        /// port, forwards the outside side's address and port to the inside side's.
        /// </summary>
        [Theory]
        [InlineData("source", "10.0.2.0", "1.1.2.0", "8080", "80")]
        [InlineData("destination", "1.1.2.0", "10.0.2.0", "80", "8080")]
        public void CiscoIOS_StaticNetworkNatWithPort_VipForwardsTheExternalPort(string type, string local, string global, string localPort, string globalPort)
        {
            string config = Config("", Addr("n-inside", "10.0.0.0", "255.255.255.0") + "," + Addr("n-public", "1.1.0.0", "255.255.0.0"),
                Policy("1", "n-inside", "n-public"));
            string nat = "{" + IOSIF + ",'IOSStatic':{'root':[{'Zone':['Gi0/0'],'Type':'" + type + "','LocalType':'network','LocalAddr':'" + local +
                "','GlobalType':'network','GlobalAddr':'" + global + "','Netmask':'255.255.255.0','Protocol':'tcp','LocalPort':'" + localPort +
                "','GlobalPort':'" + globalPort + "','Comment':'ip nat static tcp network'}]}}";
            ITuningJob tuning = Merge(Vendors.Cisco, VendorModels.IOS, j => ((CiscoConvertJob)j).CiscoIOSStaticNatMergeDepth = NATMergeDepth.Content, config, nat);
            Assert.Equal(new[] { "1 n-inside>vip-1.1.2.0_1.1.2.255_80 nat0" }, Rows(tuning));
            VIP vip = tuning.VIPs["vip-1.1.2.0_1.1.2.255_80"];
            // In both cases the VIP forwards port 80 on the outside range to port 8080 on
            // 10.0.2.0.
            Assert.Equal(new[] { "10.0.2.0", "80", "8080" }, new[] { vip.MappedIPStart, vip.ExtPortStart, vip.MappedPortStart });
        }

        /// <summary>
        /// A static host NAT whose global address is named by the second destination: only that
        /// destination becomes the VIP.
        /// </summary>
        [Fact]
        public void CiscoIOS_StaticHostNat_ReplacesTheMatchedDestination()
        {
            string config = Config("", Addr("n-inside", "10.0.0.0", "255.255.255.0") + "," + Addr("h-mail", "1.1.1.6", "255.255.255.255") + "," +
                Addr("h-1.1.1.5", "1.1.1.5", "255.255.255.255"), Policy("1", "all", "h-mail','h-1.1.1.5", "port2", "port1"));
            string nat = "{" + IOSIF + ",'IOSStatic':{'root':[{'Zone':['Gi0/0'],'Type':'source','LocalType':'ip','LocalAddr':'10.0.0.5'," +
                "'GlobalType':'ip','GlobalAddr':'1.1.1.5','Comment':'ip nat inside source static 10.0.0.5 1.1.1.5'}]}}";
            ITuningJob tuning = Merge(Vendors.Cisco, VendorModels.IOS, j => ((CiscoConvertJob)j).CiscoIOSStaticNatMergeDepth = NATMergeDepth.Name, config, nat);
            // Only the matched destination is swapped, in place, for the VIP named after the
            // global address. h-mail stays first.
            Assert.Equal(new[] { "1 all>h-mail,vip-1.1.1.5 nat0" }, Rows(tuning));
        }

        [Fact]
        public void Checkpoint_HideStaticAndRuleNat()
        {
            // The configuration already holds vip-h-web, and policy 2's destination h-web is its
            // mapped host. h-mail-pub has no VIP until the rule NAT makes one.
            string config = Config("'VIPs':{'vip-h-web':{'Name':'vip-h-web','ExtInterface':'any','ExtIPStart':'1.1.1.5','ExtIPEnd':'1.1.1.5','MappedIPStart':'10.0.0.5','MappedIPEnd':'10.0.0.5'}},",
                Addr("n-inside", "10.0.0.0", "255.255.255.0") + "," + Addr("h-web", "10.0.0.5", "255.255.255.255") + "," +
                Addr("h-mail", "10.0.0.6", "255.255.255.255") + "," + Addr("h-mail-pub", "1.1.1.6", "255.255.255.255"),
                Policy("1", "n-inside", "all"), Policy("2", "all", "h-web", "port2", "port1"), Policy("3", "all", "h-mail-pub", "port2", "port1"));
            string nat = "{'CKPHide':{'root':[{'ObjectName':'n-inside','ObjectType':'network','RealAddr':'10.0.0.0/24','MappedType':'ip','MappedAddr':'1.1.1.1','Comment':'hide'}]}," +
                "'CKPStatic':{'root':[{'ObjectName':'h-web','ObjectType':'host','RealAddr':'10.0.0.5','MappedAddr':'1.1.1.5','Comment':'static'}]}," +
                "'CKPRule':{'root':[{'SrcOrigAddr':'Any','DstOrigAddr':'h-mail-pub','OrigService':'Any','SrcTransAddr':'Any','DstTransAddr':'h-mail','TransService':'Any','Disabled':'false','Comment':'rule','AutoGenComment':'','Firewall':[]}]}}";
            ITuningJob tuning = Merge(Vendors.Checkpoint, VendorModels.SmartCenter, j =>
            {
                var c = (CheckpointConvertJob)j;
                c.CheckPointHideNatMergeDepth = NATMergeDepth.Name;
                c.CheckPointStaticNatMergeDepth = NATMergeDepth.Name;
                c.CheckPointRuleNatMergeDepth = NATMergeDepth.Name;
            }, config, nat);
            // All three merge in place: the hide NAT gives a one-address pool, the static uses the
            // existing VIP, and the rule creates vip-h-mail-pub.
            Assert.Equal(new[] { "1 n-inside>all nat2 ippool-1.1.1.1", "2 all>vip-h-web nat0", "3 all>vip-h-mail-pub nat0" }, Rows(tuning));
            Assert.Equal("1.1.1.1", tuning.IPPools["ippool-1.1.1.1"].StartIP);
            // The VIP that the rule made maps onto h-mail's address.
            Assert.Equal("10.0.0.6", tuning.VIPs["vip-h-mail-pub"].MappedIPStart);
        }

        /// <summary>
        /// A source rule NAT from "Any" to a server on a named service meets a policy from one network to that server.
        /// </summary>
        [Theory]
        [InlineData(false, "1 n-inside>h-srv nat2 ippool-1.1.1.9")]
        [InlineData(true, "1 n-inside>h-srv nat1")]
        public void Checkpoint_RuleNatFromAnyOnNamedService(bool central, string merged)
        {
            // The rule's source is Any, so it covers policy 1's single network. Its HTTP service
            // is the policy's service, and the source is translated to h-pub.
            string config = Config("", Addr("n-inside", "10.0.0.0", "255.255.255.0") + "," + Addr("h-srv", "2.2.2.2", "255.255.255.255") + "," +
                Addr("h-pub", "1.1.1.9", "255.255.255.255"), Policy("1", "n-inside", "h-srv", service: "HTTP"));
            // In the second case the central merge changes the result from a pool built from h-pub
            // to a NAT type with no pool; the policy stays in place either way.
            string nat = "{'CKPRule':{'root':[{'SrcOrigAddr':'Any','DstOrigAddr':'h-srv','OrigService':'HTTP','SrcTransAddr':'h-pub','DstTransAddr':'Any','TransService':'Any','Disabled':'false','Comment':'rule','AutoGenComment':'','Firewall':[]}]}}";
            ITuningJob tuning = Merge(Vendors.Checkpoint, VendorModels.SmartCenter, j =>
            {
                var c = (CheckpointConvertJob)j;
                c.CheckPointRuleNatMergeDepth = NATMergeDepth.Content;
                c.EnableCentralNATMerge = central;
            }, config, nat);
            Assert.Equal(new[] { merged }, Rows(tuning));
        }

        [Fact]
        public void JuniperJunos_SourceNat()
        {
            // The policy's interfaces are the zone names trust and untrust, which the zone table
            // maps to port1 and port2.
            string config = Config("", Addr("n-inside", "10.0.0.0", "255.255.255.0"), Policy("1", "n-inside", "all", "trust", "untrust"));
            // Interface, zone and rule tables are keyed by the logical system root. The rule takes
            // n-inside to any address through interface translation.
            string nat = "{'JOSNatIF':{'root':{'ge-0/0/0':{'Name':'ge-0/0/0','MappedName':'port1','IP':'10.0.0.1/24'},'ge-0/0/1':{'Name':'ge-0/0/1','MappedName':'port2','IP':'1.1.1.1/24'}}}," +
                "'JOSNatZone':{'root':{'trust':{'Name':'trust','listMappedIF':['port1'],'listOrigIF':['ge-0/0/0']},'untrust':{'Name':'untrust','listMappedIF':['port2'],'listOrigIF':['ge-0/0/1']}}}," +
                "'JOSSource':{'root':[{'RuleSetName':'rs1','RuleName':'r1','SrcAddrType':'address book','SrcAddr':['n-inside'],'DstAddrType':'ip','DstAddr':['0.0.0.0/0'],'TransSrcAddrType':'interface'," +
                "'FromType':'zone','From':['trust'],'ToType':'zone','To':['untrust'],'LogicalSystem':'root'}]}}";
            ITuningJob tuning = Merge(Vendors.Juniper, VendorModels.JunOS, j => ((JuniperConvertJob)j).JuniperSourceNatMergeDepth = NATMergeDepth.Name, config, nat);
            Assert.Equal(new[] { "1 n-inside>all nat1" }, Rows(tuning));
        }

        /// <summary>
        /// Ends with a comma, so a rule table can follow it directly inside the same JSON object.
        /// </summary>
        const string JOSIF = "'JOSNatIF':{'root':{'ge-0/0/0':{'Name':'ge-0/0/0','MappedName':'port1','IP':'10.0.0.1/24'},'ge-0/0/1':{'Name':'ge-0/0/1','MappedName':'port2','IP':'1.1.1.1/24'}}}," +
            "'JOSNatZone':{'root':{'trust':{'Name':'trust','listMappedIF':['port1'],'listOrigIF':['ge-0/0/0']},'untrust':{'Name':'untrust','listMappedIF':['port2'],'listOrigIF':['ge-0/0/1']}}},";

        /// <summary>
        /// The match text must end with a comma. Rule set rs1 and the zones trust to untrust are
        /// fixed, and callers change them with Replace.
        /// </summary>
        static string JOSSourceRule(string name, string match)
        {
            return "{'RuleSetName':'rs1','RuleName':'" + name + "'," + match + "'FromType':'zone','From':['trust'],'ToType':'zone','To':['untrust'],'LogicalSystem':'root'}";
        }

        /// <summary>
        /// A host rule narrowed to a destination and protocols gets its own NAT policy with one
        /// service per protocol, ahead of the untouched policy; a rule with neither NATs the policy itself.
        /// </summary>
        [Fact]
        public void JuniperJunos_SourceNat_NarrowerRuleGetsItsOwnPolicy()
        {
            // Policy 1 from h-pc and policy 2 from h-pc2 both go to all.
            string config = Config("", Addr("h-pc", "10.0.0.5", "255.255.255.255") + "," + Addr("h-pc2", "10.0.0.6", "255.255.255.255") + "," + Addr("h-srv", "2.2.2.2", "255.255.255.255"),
                Policy("1", "h-pc", "all", "trust", "untrust"), Policy("2", "h-pc2", "all", "trust", "untrust"));
            // r1 narrows h-pc to destination h-srv and to tcp and udp; r2 matches h-pc2 with no
            // destination or protocol.
            string nat = "{" + JOSIF + "'JOSSource':{'root':[" +
                JOSSourceRule("r1", "'SrcAddrType':'address book','SrcAddr':['h-pc'],'DstAddrType':'address book','DstAddr':['h-srv'],'Protocol':['tcp','udp'],'TransSrcAddrType':'interface',") + "," +
                JOSSourceRule("r2", "'SrcAddrType':'address book','SrcAddr':['h-pc2'],'TransSrcAddrType':'interface',") + "]}}";
            ITuningJob tuning = Merge(Vendors.Juniper, VendorModels.JunOS, j => ((JuniperConvertJob)j).JuniperSourceNatMergeDepth = NATMergeDepth.Name, config, nat);
            List<PolicyOrg> policies = tuning.PolicyPackages["root"][GlobalLocationType.Middle];
            // r1 gives a new policy 11 ahead of policy 1, which stays untouched. r2 takes policy 2
            // in place.
            Assert.Equal(new[] { "11 h-pc>h-srv nat1", "1 h-pc>all nat0", "2 h-pc2>all nat1" }, Rows(tuning));
            // policies[0] is the copy: one service per protocol of the rule. policies[2] is policy
            // 2, moved down by the insertion, and it keeps ALL.
            Assert.Equal(new[] { "ALL_TCP", "ALL_UDP" }, policies[0].listService);
            Assert.Equal(new[] { "ALL" }, policies[2].listService);
        }

        /// <summary>
        /// A rule for one protocol and port leaves a policy on an unrelated service alone, whether
        /// its source is a host, a network or all addresses; a policy on that port is merged.
        /// </summary>
        [Theory]
        [InlineData("'SrcAddrType':'address book','SrcAddr':['h-pc'],", "h-pc")]
        [InlineData("'SrcAddrType':'address book','SrcAddr':['n-inside'],", "n-inside")]
        [InlineData("'SrcAddrType':'ip','SrcAddr':['0.0.0.0/0'],", "n-inside")]
        public void JuniperJunos_SourceNat_RuleOnAPortLeavesOtherServices(string source, string src)
        {
            // Policy 1 carries SSH and policy 2 carries DNS, both from the case's source. The
            // third case names n-inside in the policy while the rule matches any address.
            string config = Config("", Addr("n-inside", "10.0.0.0", "255.255.255.0") + "," + Addr("h-pc", "10.0.0.5", "255.255.255.255"),
                Policy("1", src, "all", "trust", "untrust", "SSH"), Policy("2", src, "all", "trust", "untrust", "DNS"));
            // A null DstAddr leaves the rule unnarrowed by destination; only udp to port 53 is
            // matched.
            string nat = "{" + JOSIF + "'JOSSource':{'root':[" + JOSSourceRule("r1", source + "'DstAddr':null,'Protocol':['udp'],'DstPort':'53','TransSrcAddrType':'interface',") + "]}}";
            ITuningJob tuning = Merge(Vendors.Juniper, VendorModels.JunOS, j => ((JuniperConvertJob)j).JuniperSourceNatMergeDepth = NATMergeDepth.Name, config, nat);
            // In each case only the DNS policy, 2, is merged, in place; the SSH policy stays
            // untranslated.
            Assert.Equal(new[] { "1 " + src + ">all nat0", "2 " + src + ">all nat1" }, Rows(tuning));
        }

        /// <summary>
        /// Static NAT covers a policy source only where it resolves to hosts: an FQDN source is not
        /// marked for source NAT by rules that do not match it.
        /// </summary>
        [Fact]
        public void JuniperJunos_SourceNat_FqdnSourceIsNotTaken()
        {
            // The policy's only source is an FQDN object from AddressesDomain, with no IP address
            // to compare.
            string config = Config("'AddressesDomain':{'fqdn-web':{'Name':'fqdn-web','Domain':'www.example.com'}},",
                Addr("n-inside", "10.0.0.0", "255.255.255.0") + "," + Addr("h-pc", "10.0.0.5", "255.255.255.255"), Policy("1", "fqdn-web", "all", "trust", "untrust"));
            string nat = "{" + JOSIF + "'JOSSource':{'root':[" +
                JOSSourceRule("r1", "'SrcAddrType':'address book','SrcAddr':['h-pc'],'TransSrcAddrType':'interface',") + "," +
                JOSSourceRule("r2", "'SrcAddrType':'address book','SrcAddr':['n-inside'],'TransSrcAddrType':'interface',") + "]}}";
            ITuningJob tuning = Merge(Vendors.Juniper, VendorModels.JunOS, j => ((JuniperConvertJob)j).JuniperSourceNatMergeDepth = NATMergeDepth.Name, config, nat);
            // Neither the host rule nor the network rule takes the FQDN source, so policy 1 is
            // left as it was.
            Assert.Equal(new[] { "1 fqdn-web>all nat0" }, Rows(tuning));
        }

        [Fact]
        public void JuniperJunos_SourceNat_AllSourcesToPool()
        {
            string config = Config("", Addr("n-inside", "10.0.0.0", "255.255.255.0"), Policy("1", "n-inside", "all", "trust", "untrust"));
            // Pool p1 is given as a list holding one /32; the rule sends every source to that
            // pool.
            string nat = "{" + JOSIF + "'JOSSrcNatPool':{'root':{'p1':{'Name':'p1','AddrType':'list','Network':['1.1.1.10/32']}}}," + "'JOSSource':{'root':[" +
                JOSSourceRule("r1", "'SrcAddrType':'ip','SrcAddr':['0.0.0.0/0'],'DstAddr':null,'Protocol':null,'TransSrcAddrType':'pool','TransSrcAddr':'p1',") + "]}}";
            ITuningJob tuning = Merge(Vendors.Juniper, VendorModels.JunOS, j => ((JuniperConvertJob)j).JuniperSourceNatMergeDepth = NATMergeDepth.Name, config, nat);
            // The pool keeps the rule's name p1 instead of an ippool- name.
            Assert.Equal(new[] { "1 n-inside>all nat2 p1" }, Rows(tuning));
            Assert.Equal("1.1.1.10", tuning.IPPools["p1"].StartIP);
        }

        /// <summary>
        /// The same narrowed rule in two zone pairs gives two NAT policies that differ only in
        /// their source zone: neither shadows the other, so both stay.
        /// </summary>
        [Fact]
        public void JuniperJunos_SourceNat_SameRuleFromTwoZonesKeepsBothPolicies()
        {
            // The policy runs between zones any and any. The second rule is a copy of the first
            // with rule set rs2; Replace changes only From to dmz, because To is ['untrust'].
            string config = Config("", Addr("n-partner", "2.2.2.0", "255.255.255.0"), Policy("1", "all", "all", "any", "any"));
            string match = "'SrcAddrType':'ip','SrcAddr':['0.0.0.0/0'],'DstAddrType':'ip','DstAddr':['2.2.2.0/24'],'Protocol':null,'TransSrcAddrType':'interface',";
            string nat = "{" + JOSIF + "'JOSSource':{'root':[" + JOSSourceRule("r1", match) + "," +
                JOSSourceRule("r2", match).Replace("'rs1'", "'rs2'").Replace("['trust']", "['dmz']") + "]}}";
            ITuningJob tuning = Merge(Vendors.Juniper, VendorModels.JunOS, j => ((JuniperConvertJob)j).JuniperSourceNatMergeDepth = NATMergeDepth.Name, config, nat);
            Assert.Equal(new[] { "11 all>n-2.2.2.0_24 nat1", "21 all>n-2.2.2.0_24 nat1", "1 all>all nat0" }, Rows(tuning));
            // The copies differ only in their source zone, trust and dmz; the original keeps any.
            Assert.Equal(new[] { "trust", "dmz", "any" }, tuning.PolicyPackages["root"][GlobalLocationType.Middle].Select(p => p.listSrcIntf[0]));
        }

        /// <summary>
        /// A destination rule that translates nothing ("off") has no VIP; the merge still runs.
        /// </summary>
        [Fact]
        public void JuniperJunos_DestinationNatOff()
        {
            // No addresses, and a single inbound policy. The rule's TransDstAddrType is off.
            string config = Config("", "", Policy("1", "all", "all", "untrust", "trust"));
            string nat = "{" + JOSIF + "'JOSDestination':{'root':[{'RuleSetName':'rs1','RuleName':'d1','DstAddrType':'ip','DstAddr':'1.1.1.0/24','TransDstAddrType':'off'," +
                "'FromType':'zone','From':['untrust'],'LogicalSystem':'root'}]}}";
            ITuningJob tuning = Merge(Vendors.Juniper, VendorModels.JunOS, j => ((JuniperConvertJob)j).JuniperDestinationNatMergeDepth = NATMergeDepth.Name, config, nat);
            // Contains rather than Equal: only that the original policy survives unchanged is
            // checked.
            Assert.Contains("1 all>all nat0", Rows(tuning));
        }

        [Fact]
        public void PaloAlto_SourceNat()
        {
            string config = Config("", Addr("n-inside", "10.0.0.0", "255.255.255.0"), Policy("1", "n-inside", "all", "trust", "untrust"));
            // Interfaces and zones are keyed by their own names here; the rule hides n-inside
            // behind ethernet1/2. The options callback is empty, so the job's default depths
            // apply.
            string nat = "{'PANatIntf':{'ethernet1/1':{'OrigName':'ethernet1/1','MappedName':'port1','IP':'10.0.0.1','Netmask':'255.255.255.0'},'ethernet1/2':{'OrigName':'ethernet1/2','MappedName':'port2','IP':'1.1.1.1','Netmask':'255.255.255.0'}}," +
                "'PANatZone':{'trust':{'Name':'trust','MappedIntf':['port1'],'OrigIntf':['ethernet1/1']},'untrust':{'Name':'untrust','MappedIntf':['port2'],'OrigIntf':['ethernet1/2']}}," +
                "'PANatRule':{'root':[{'RuleName':'snat','SrcAddr':['n-inside'],'DstAddr':['any'],'From':['trust'],'To':['untrust'],'Service':'any','Disable':'no'," +
                "'SrcNatEnable':'yes','SrcNatType':'dynamic-ip-and-port','HideBehindIntf':'yes','HideIntf':'ethernet1/2','IntfAddr':'','SrcTransAddr':[],'DstNatEnable':'no'}]}}";
            ITuningJob tuning = Merge(Vendors.PAN, VendorModels.PAN, j => { }, config, nat);
            // Merged in place, keeping its name.
            Assert.Equal(new[] { "1 n-inside>all nat1" }, Rows(tuning));
        }

        /// <summary>
        /// Ends with a comma so the rule table can follow inside the same object.
        /// </summary>
        const string PAIF = "'PANatIntf':{'ethernet1/1':{'OrigName':'ethernet1/1','MappedName':'port1','IP':'10.0.0.1','Netmask':'255.255.255.0'},'ethernet1/2':{'OrigName':'ethernet1/2','MappedName':'port2','IP':'1.1.1.1','Netmask':'255.255.255.0'}}," +
            "'PANatZone':{'trust':{'Name':'trust','MappedIntf':['port1'],'OrigIntf':['ethernet1/1']},'untrust':{'Name':'untrust','MappedIntf':['port2'],'OrigIntf':['ethernet1/2']}},";

        /// <summary>
        /// The "any" source of the NAT rule stays "any" for the policies after the first.
        /// </summary>
        [Fact]
        public void PaloAlto_SourceNatFromAny_MergesEveryPolicy()
        {
            // Policy 1 is from all and policy 2 from n-inside. The rule's source is any, with
            // service any.
            string config = Config("", Addr("n-inside", "10.0.0.0", "255.255.255.0"),
                Policy("1", "all", "all", "trust", "untrust", "ANY"), Policy("2", "n-inside", "all", "trust", "untrust", "ANY"));
            string nat = "{" + PAIF + "'PANatRule':{'root':[{'RuleName':'snat','SrcAddr':['any'],'DstAddr':['any'],'From':['trust'],'To':['untrust'],'Service':'any','Disable':'no'," +
                "'SrcNatEnable':'yes','SrcNatType':'dynamic-ip-and-port','HideBehindIntf':'yes','HideIntf':'ethernet1/2','IntfAddr':'','SrcTransAddr':[],'DstNatEnable':'no'}]}}";
            ITuningJob tuning = Merge(Vendors.PAN, VendorModels.PAN, j => { }, config, nat);
            // Each policy gets its own copy just ahead of it, 11 and 12, with the source it had.
            // The originals stay untranslated.
            Assert.Equal(new[] { "11 all>all nat1", "1 all>all nat0", "12 n-inside>all nat1", "2 n-inside>all nat0" }, Rows(tuning));
        }

        /// <summary>
        /// The inside host is given as a /32 subnet: by a double NAT's translated destination, or by a static NAT's source
        /// that the policy from outside reaches through its translated address.
        /// </summary>
        [Theory]
        [InlineData("'SrcAddr':['any'],'DstAddr':['h-pub'],'From':['untrust'],'To':['trust'],'SrcNatEnable':'yes','SrcNatType':'dynamic-ip-and-port'," +
            "'HideBehindIntf':'yes','HideIntf':'ethernet1/1','IntfAddr':'','SrcTransAddr':[],'DstNatEnable':'yes','DstTransAddr':'10.0.0.5/32'", "11 all>vip-h-pub nat1")]
        [InlineData("'SrcAddr':['10.0.0.5/32'],'DstAddr':['any'],'From':['trust'],'To':['untrust'],'SrcNatEnable':'yes','SrcNatType':'static-ip'," +
            "'SrcStaticTransAddr':'h-pub','BiDirection':'yes','DstNatEnable':'no'", "11 all>vip-h-pub nat3")]
        public void PaloAlto_HostSubnetNat_TranslatesThroughItsVip(string rule, string merged)
        {
            string config = Config("", Addr("h-pub", "1.1.1.5", "255.255.255.255"), Policy("1", "all", "h-pub", "untrust", "trust", "ANY"));
            string nat = "{" + PAIF + "'PANatRule':{'root':[{'RuleName':'nat','Service':'any','Disable':'no'," + rule + "}]}}";
            ITuningJob tuning = Merge(Vendors.PAN, VendorModels.PAN, j => { }, config, nat);
            // Both cases give a copy 11 ahead of the untouched original, with its destination
            // replaced by vip-h-pub. The NAT type differs by case.
            Assert.Equal(new[] { merged, "1 all>h-pub nat0" }, Rows(tuning));
            // The VIP listens on h-pub's address and maps onto the /32 host.
            Assert.Equal("1.1.1.5", tuning.VIPs["vip-h-pub"].ExtIPStart);
            Assert.Equal("10.0.0.5", tuning.VIPs["vip-h-pub"].MappedIPStart);
        }

        [Fact]
        public void SonicWall_RuleNat()
        {
            string config = Config("", Addr("n-inside", "10.0.0.0", "255.255.255.0") + "," + Addr("h-pub", "1.1.1.10", "255.255.255.255"), Policy("1", "n-inside", "all", "LAN", "WAN"));
            // Interfaces carry their zones, so X0 is LAN on port1. The rule translates n-inside's
            // source to h-pub and keeps destination and service.
            string nat = "{'SonicwallNatIF':{'X0':{'Name':'X0','MappedName':'port1','IP':'10.0.0.1','Zone':'LAN'},'X1':{'Name':'X1','MappedName':'port2','IP':'1.1.1.1','Zone':'WAN'}}," +
                "'SonicwallRule':{'root':[{'SrcOrigAddr':'n-inside','DstOrigAddr':'all','OrigService':'ALL','SrcTransAddr':'h-pub','DstTransAddr':'original','TransService':'original'," +
                "'FromIF':'X0','ToIF':'any','Enable':'1','Comment':'snat','AutoGenComment':'','NonDeletable':'0'}]}}";
            ITuningJob tuning = Merge(Vendors.Sonicwall, VendorModels.SonicOS, j => { }, config, nat);
            // Merged in place, with a one-address pool named after h-pub's address.
            Assert.Equal(new[] { "1 n-inside>all nat2 ippool-1.1.1.10" }, Rows(tuning));
            Assert.Equal("1.1.1.10", tuning.IPPools["ippool-1.1.1.10"].StartIP);
        }

        /// <summary>
        /// A rule translating both source and destination: the policy gets the VIP, the IP pool and
        /// both NAT flags, in place (1.1) and on the clone for an "all" source (2.1).
        /// </summary>
        [Fact]
        public void SonicWall_DoubleRuleNat()
        {
            string config = Config("", Addr("n-inside", "10.0.0.0", "255.255.255.0") + "," + Addr("h-pub", "1.1.1.10", "255.255.255.255") + "," +
                Addr("h-web", "10.0.0.5", "255.255.255.255") + "," + Addr("h-web-pub", "1.1.1.5", "255.255.255.255"),
                Policy("1", "n-inside", "h-web-pub", "LAN", "WAN"), Policy("2", "all", "h-web-pub", "LAN", "WAN"));
            // One rule translates the source of n-inside to h-pub and the destination from
            // h-web-pub to h-web.
            string nat = "{'SonicwallNatIF':{'X0':{'Name':'X0','MappedName':'port1','IP':'10.0.0.1','Zone':'LAN'},'X1':{'Name':'X1','MappedName':'port2','IP':'1.1.1.1','Zone':'WAN'}}," +
                "'SonicwallRule':{'root':[{'SrcOrigAddr':'n-inside','DstOrigAddr':'h-web-pub','OrigService':'ALL','SrcTransAddr':'h-pub','DstTransAddr':'h-web','TransService':'original'," +
                "'FromIF':'X0','ToIF':'any','Enable':'1','Comment':'dnat','AutoGenComment':'','NonDeletable':'0'}]}}";
            ITuningJob tuning = Merge(Vendors.Sonicwall, VendorModels.SonicOS, j => { }, config, nat);
            // Policy 1 matches exactly and is changed in place. Policy 2's all source gets a copy
            // 12 narrowed to n-inside, with the same VIP, pool and type. Policy 2 itself stays
            // untouched.
            Assert.Equal(new[] { "1 n-inside>vip-h-web-pub nat4 ippool-1.1.1.10", "12 n-inside>vip-h-web-pub nat4 ippool-1.1.1.10", "2 all>h-web-pub nat0" }, Rows(tuning));
        }

        /// <summary>
        /// Destination NAT: the VIP takes the place of the matched destination among several (2.2),
        /// and a group destination is replaced by the VIP group made for it.
        /// </summary>
        [Fact]
        public void SonicWall_DestinationRuleNat()
        {
            string config = Config("'AddressGroups':[{'Name':'g-www-pub','MemberList':['h-www1-pub','h-www2-pub']}],", Addr("h-web", "10.0.0.5", "255.255.255.255") + "," +
                Addr("h-web-pub", "1.1.1.5", "255.255.255.255") + "," + Addr("h-mail-pub", "1.1.1.6", "255.255.255.255") + "," +
                Addr("h-www1-pub", "1.1.1.21", "255.255.255.255") + "," + Addr("h-www2-pub", "1.1.1.22", "255.255.255.255"),
                // Two destinations: the helper writes the names between quotes.
                Policy("1", "all", "h-mail-pub','h-web-pub", "WAN", "LAN"), Policy("2", "all", "g-www-pub", "WAN", "LAN"));
            // Both rules translate to h-web. The first matches the host h-web-pub; the second
            // matches the group g-www-pub.
            string nat = "{'SonicwallNatIF':{'X0':{'Name':'X0','MappedName':'port1','IP':'10.0.0.1','Zone':'LAN'},'X1':{'Name':'X1','MappedName':'port2','IP':'1.1.1.1','Zone':'WAN'}}," +
                "'SonicwallRule':{'root':[{'SrcOrigAddr':'all','DstOrigAddr':'h-web-pub','OrigService':'ALL','SrcTransAddr':'original','DstTransAddr':'h-web','TransService':'original'," +
                "'FromIF':'X1','ToIF':'any','Enable':'1','Comment':'web','AutoGenComment':'','NonDeletable':'0'}," +
                "{'SrcOrigAddr':'all','DstOrigAddr':'g-www-pub','OrigService':'ALL','SrcTransAddr':'original','DstTransAddr':'h-web','TransService':'original'," +
                "'FromIF':'X1','ToIF':'any','Enable':'1','Comment':'www','AutoGenComment':'','NonDeletable':'0'}]}}";
            ITuningJob tuning = Merge(Vendors.Sonicwall, VendorModels.SonicOS, j => { }, config, nat);
            // Policy 1 has two destinations: its copy 11 keeps h-mail-pub and swaps only h-web-pub
            // for the VIP. Policy 2's group destination is replaced in place by the VIP group
            // named after the group.
            Assert.Equal(new[] { "11 all>h-mail-pub,vip-h-web-pub nat3", "1 all>h-mail-pub,h-web-pub nat0", "2 all>vipgroup-g-www-pub nat3" }, Rows(tuning));
        }

        [Fact]
        public void McAfeeStoneSoft_RuleNat()
        {
            string config = Config("", Addr("n-inside", "10.0.0.0", "255.255.255.0"), Policy("1", "n-inside", "all"));
            // The translated source is a range, which becomes the pool named ippool-start-end.
            string nat = "{'SSNatRule':{'root':[{'Name':'snat','Comment':'','SrcAddr':['n-inside'],'DstAddr':['all'],'Service':'ANY','Disabled':false,'Action':'allow'," +
                "'SrcNatEnable':'yes','SrcNatType':'dynamic-ip-and-port','SrcTransPort':'','SrcTransAddr':'1.1.1.10-1.1.1.20','DstNatEnable':'no'}]}}";
            // The job's default depths apply; the policy merges in place.
            ITuningJob tuning = Merge(Vendors.McAfee, VendorModels.StoneSoft, j => { }, config, nat);
            Assert.Equal(new[] { "1 n-inside>all nat2 ippool-1.1.1.10-1.1.1.20" }, Rows(tuning));
        }

        /// <summary>
        /// A policy destination holding "all" beside another name still matches at 2.1; the NAT
        /// policy takes the rule's destination.
        /// </summary>
        [Fact]
        public void McAfeeStoneSoft_RuleNat_AllAmongDestinations()
        {
            // Policy 1 has the destinations h-dns and all.
            string config = Config("", Addr("n-inside", "10.0.0.0", "255.255.255.0") + "," + Addr("h-dns", "8.8.8.8", "255.255.255.255") + "," +
                Addr("h-web-pub", "1.1.1.5", "255.255.255.255"),
                // Two destinations: the helper writes the names between quotes.
                Policy("1", "n-inside", "h-dns','all"));
            string nat = "{'SSNatRule':{'root':[{'Name':'snat','Comment':'','SrcAddr':['n-inside'],'DstAddr':['h-web-pub'],'Service':'ANY','Disabled':false,'Action':'allow'," +
                "'SrcNatEnable':'yes','SrcNatType':'dynamic-ip-and-port','SrcTransPort':'','SrcTransAddr':'1.1.1.10-1.1.1.20','DstNatEnable':'no'}]}}";
            ITuningJob tuning = Merge(Vendors.McAfee, VendorModels.StoneSoft, j => { }, config, nat);
            // The copy 11 takes the rule's destination h-web-pub rather than the policy's. The
            // original keeps both of its destinations.
            Assert.Equal(new[] { "11 n-inside>h-web-pub nat2 ippool-1.1.1.10-1.1.1.20", "1 n-inside>h-dns,all nat0" }, Rows(tuning));
        }

        /// <summary>
        /// A dynamic rule translating to one address gets a pool of that address; one whose
        /// translated address makes no pool leaves the policy without a NAT copy.
        /// </summary>
        [Theory]
        [InlineData("1.1.1.10", new[] { "11 n-inside>h-web-pub nat2 ippool-1.1.1.10", "1 n-inside>h-dns,all nat0" })]
        [InlineData("nat-pool", new[] { "1 n-inside>h-dns,all nat0" })]
        public void McAfeeStoneSoft_RuleNat_TranslatedAddressMakesThePool(string trans, string[] merged)
        {
            // The first case translates to one address, which makes a pool; the second names
            // nat-pool, which is no address.
            string config = Config("", Addr("n-inside", "10.0.0.0", "255.255.255.0") + "," + Addr("h-dns", "8.8.8.8", "255.255.255.255") + "," +
                Addr("h-web-pub", "1.1.1.5", "255.255.255.255"), Policy("1", "n-inside", "h-dns','all"));
            string nat = "{'SSNatRule':{'root':[{'Name':'snat','Comment':'','SrcAddr':['n-inside'],'DstAddr':['h-web-pub'],'Service':'ANY','Disabled':false,'Action':'allow'," +
                "'SrcNatEnable':'yes','SrcNatType':'dynamic-ip-and-port','SrcTransPort':'','SrcTransAddr':'" + trans + "','DstNatEnable':'no'}]}}";
            ITuningJob tuning = Merge(Vendors.McAfee, VendorModels.StoneSoft, j => { }, config, nat);
            Assert.Equal(merged, Rows(tuning));
        }

        /// <summary>
        /// A destination NAT whose translated address names no converted object makes no VIP, so
        /// the policy keeps its destination rather than naming a VIP that does not exist.
        /// </summary>
        [Fact]
        public void McAfeeStoneSoft_DestinationRuleNat_NoVIPLeavesPolicy()
        {
            string config = Config("", Addr("h-web-pub", "1.1.1.5", "255.255.255.255"), Policy("1", "all", "h-web-pub", "port2", "port1"));
            // The translated destination web-farm names no object in the configuration.
            string nat = "{'SSNatRule':{'root':[{'Name':'dnat','Comment':'','SrcAddr':['all'],'DstAddr':['h-web-pub'],'Service':'ANY','Disabled':false,'Action':'allow'," +
                "'SrcNatEnable':'no','DstNatEnable':'yes','DstNatType':'static','DstTransPort':'','DstTransAddr':'web-farm'}]}}";
            ITuningJob tuning = Merge(Vendors.McAfee, VendorModels.StoneSoft, j => { }, config, nat);
            Assert.Equal(new[] { "1 all>h-web-pub nat0" }, Rows(tuning));
            // No VIP exists at all, so the policy keeps h-web-pub.
            Assert.Empty(tuning.VIPs);
        }
    }
}
