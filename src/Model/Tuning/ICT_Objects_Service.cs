/*
 * Models firewall service objects and turns each into a list of ServiceValueRange entries whose
 * fields are "low-high" strings, with a single value written as "v-v". TCP/UDP services parse
 * space-separated port lists in which each token may be "destination:source", ICMP services yield
 * one type/code range with "any" widened to 0-255, and other IP services yield one protocol range.
 * Each service also builds a tooltip and logs its own removal, except that self-generated TCP/UDP,
 * ICMP and IP services write no log entry. ServiceGroup holds member names and supports renaming
 * them in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Base for services that can express themselves as value ranges; Range is computed on each
    /// read and excluded from JSON.
    /// </summary>
    public abstract class BaseServiceObject:BaseFWObject
    {
        [JsonIgnore]
        public abstract List<ServiceValueRange> Range { get;}
        
    }

    /// <summary>
    /// Service defined by Type, matched case-insensitively as "tcp", "udp" or "tcp-udp", plus a
    /// port list string for each protocol.
    /// </summary>
    public class ServiceTCPUDP : BaseServiceObject, IToolTipObject
    {
        public ServiceTCPUDP() { }

        public ServiceTCPUDP(string tp, string t, string u)
        {
            this.Type = tp;
            this.TCPPort = t;
            this.UDPPort = u;
        }

        public bool Default { get; set; }

        public string Name { get; set; }

        public string Type { set; get; }

        [DefaultValue("")]
        public string TCPPort { set; get; }

        [DefaultValue("")]
        public string UDPPort { set; get; }

        [DefaultValue("")]
        public string Category { get; set; }

        [DefaultValue("")]
        public string Comment { set; get; }

        [DefaultValue("")]
        public string SessionTTL { get; set; }

        [DefaultValue("")]
        public string OrigName { get; set; }

        [DefaultValue("")]
        public bool SelfGen { get; set; }

        [DefaultValue(false)]

        public override string GetToolTipString()
        {
            string str = "";
            // A null or empty Type yields an empty tooltip, as Range yields an empty list.
            if (string.IsNullOrEmpty(this.Type))
            {
                return str;
            }
            // For tcp-udp the TCP ports and UDP ports go on separate lines; any other Type gives
            // an empty string.
            if (this.Type.Equals("tcp", StringComparison.CurrentCultureIgnoreCase))
            {
                str = string.Format("{0}", this.TCPPort);
            }
            else if (this.Type.Equals("udp", StringComparison.CurrentCultureIgnoreCase))
            {
                str = string.Format("{0}", this.UDPPort);
            }
            else if (this.Type.Equals("tcp-udp", StringComparison.CurrentCultureIgnoreCase))
            {
                str = string.Format("{0}\r\n{1}", this.TCPPort, this.UDPPort);
            }

            return str;
        }
        public override void LogCleanup()
        {
            // Self-generated services are removed without a log entry.
            if (!SelfGen)
            {
                ConversionLog log = new ConversionLog(4, DateTime.Now.ToShortTimeString(), "Service", "Remove unreferenced service TCP/UDP object " + Name, "");
                ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain(), "Removed Unreferenced Objects", log);
            }
        }

        /// <summary>
        /// Parses one port token. With exactly one colon, the part before it is the destination and
        /// the part after it the source: "1000-2000:53" gives destination "1000-2000" and source
        /// "53-53". Otherwise the whole token is the destination and the source spans 0-65535: "80"
        /// gives "80-80" and "0-65535". strPort must not be null.
        /// </summary>
        public ServiceValueRange ParsePortString(string strPort, string strType)
        {
            ServiceValueRange valRange = new ServiceValueRange();
            valRange.strType = strType;

            string[] strPortKeys = strPort.Split(':');
            if (strPortKeys.Length == 2)
            {
                string[] strPortDest = strPortKeys[0].Split('-');
                if (strPortDest.Length == 2)
                {
                    valRange.strDstPortRange = string.Format("{0}-{1}", strPortDest[0], strPortDest[1]);
                }
                else
                {
                    valRange.strDstPortRange = string.Format("{0}-{1}", strPortKeys[0], strPortKeys[0]);
                }

                string[] strPortSrc = strPortKeys[1].Split('-');
                if (strPortSrc.Length == 2)
                {
                    valRange.strSrcPortRange = string.Format("{0}-{1}", strPortSrc[0], strPortSrc[1]);
                }
                else
                {
                    valRange.strSrcPortRange = string.Format("{0}-{1}", strPortKeys[1], strPortKeys[1]);
                }
            }
            else
            {
                string[] strPortDest = strPort.Split('-');
                if (strPortDest.Length == 2)
                {
                    valRange.strDstPortRange = string.Format("{0}-{1}", strPortDest[0], strPortDest[1]);
                }
                else if (string.IsNullOrEmpty(strPort))
                {
                    valRange.strDstPortRange = string.Format("{0}-{1}", "0", "65535");
                }
                else
                {
                    valRange.strDstPortRange = string.Format("{0}-{1}", strPort, strPort);
                }

                valRange.strSrcPortRange = string.Format("{0}-{1}", "0", "65535");
            }


            return valRange;
        }

        /// <summary>
        /// Splits on single spaces and skips empty pieces, so doubled spaces do no harm: "80  443"
        /// yields two ranges and an empty string yields none. A null list string makes Split throw.
        /// </summary>
        public List<ServiceValueRange> ParsePortListString(string strPortList, string strType)
        {
            List<ServiceValueRange> valRanges = new List<ServiceValueRange>();
            string[] strPorts = strPortList.Split(' ');
            for (int i = 0; i < strPorts.Length; i++)
            {
                if (strPorts[i] != "")
                {
                    valRanges.Add(ParsePortString(strPorts[i], strType));
                }
            }

            return valRanges;
        }


        /// <summary>
        /// For tcp or udp the entries are tagged with Type exactly as written, while tcp-udp lists
        /// all TCP ranges first, tagged "tcp", then the UDP ranges, tagged "udp". An unknown or
        /// empty Type gives an empty list, and an empty port string gives no ranges rather than the
        /// full span.
        /// </summary>
        public override List<ServiceValueRange> Range
        {
            get
            {
                List<ServiceValueRange> valRanges = new List<ServiceValueRange>();
                if (!string.IsNullOrEmpty(this.Type) && this.Type.Equals("tcp", StringComparison.CurrentCultureIgnoreCase))
                {
                    valRanges = ParsePortListString(this.TCPPort, this.Type);
                }
                else if (!string.IsNullOrEmpty(this.Type) && this.Type.Equals("udp", StringComparison.CurrentCultureIgnoreCase))
                {
                    valRanges = ParsePortListString(this.UDPPort, this.Type);
                }
                else if (!string.IsNullOrEmpty(this.Type) && this.Type.Equals("tcp-udp", StringComparison.CurrentCultureIgnoreCase))
                {
                    List<ServiceValueRange> valTCPRanges = new List<ServiceValueRange>();
                    valTCPRanges = ParsePortListString(this.TCPPort, "tcp");
                    valRanges.AddRange(valTCPRanges);

                    List<ServiceValueRange> valUDPRanges = new List<ServiceValueRange>();
                    valUDPRanges = ParsePortListString(this.UDPPort, "udp");
                    valRanges.AddRange(valUDPRanges);
                }

                return valRanges;
            }
        }
    }



    /// <summary>
    /// ICMP service described by type and code strings.
    /// </summary>
    public class ServiceICMP : BaseServiceObject, IToolTipObject
    {
        public ServiceICMP() { }

        public ServiceICMP(string proto, string it, string ic)
        {
            this.Protocol = proto;
            this.ICMPType = it;
            this.ICMPCode = ic;
        }

        public bool Default { get; set; }

        public string Name { get; set; }

        [DefaultValue("")]
        public string Protocol { get; set; }

        [DefaultValue("")]
        public string ICMPType { set; get; }

        [DefaultValue("")]
        public string ICMPCode { set; get; }

        [DefaultValue("")]
        public string Category { get; set; }

        [DefaultValue("")]
        public string SessionTTL { get; set; }

        [DefaultValue("")]
        public string Comment { set; get; }

        public string OrigName { get; set; }

        [DefaultValue("")]
        public bool SelfGen { get; set; }

        [DefaultValue(false)]

        public override string GetToolTipString()
        {
            string str = string.Format("type {0}\r\ncode {1}", this.ICMPType, this.ICMPCode);
            return str;
        }
        public override void LogCleanup()
        {
            if (!SelfGen)
            {
                ConversionLog log = new ConversionLog(4, DateTime.Now.ToShortTimeString(), "Service", "Remove unreferenced service ICMP object " + Name, "");
                ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain(), "Removed Unreferenced Objects", log);
            }
        }


        /// <summary>
        /// Always returns exactly one entry. "any" in any case becomes "0-255"; other values are
        /// doubled, so type "8" gives "8-8", and a null or empty value gives "-".
        /// </summary>
        public override List<ServiceValueRange> Range
        {
            get
            {
                List<ServiceValueRange> valRanges = new List<ServiceValueRange>();
                ServiceValueRange valRange = new ServiceValueRange();

                valRange.strType = "icmp";
                if (!string.IsNullOrEmpty(this.ICMPType) && this.ICMPType.Equals("any", StringComparison.CurrentCultureIgnoreCase))
                {
                    valRange.strICMPTypeRange = string.Format("{0}-{1}", "0", "255");
                }
                else
                {
                    valRange.strICMPTypeRange = string.Format("{0}-{1}", this.ICMPType, this.ICMPType);
                }

                if (!string.IsNullOrEmpty(this.ICMPCode) && this.ICMPCode.Equals("any", StringComparison.CurrentCultureIgnoreCase))
                {
                    valRange.strICMPCodeRange = string.Format("{0}-{1}", "0", "255");
                }
                else
                {
                    valRange.strICMPCodeRange = string.Format("{0}-{1}", this.ICMPCode, this.ICMPCode);
                }
                valRanges.Add(valRange);

                return valRanges;
            }
        }

    }



    /// <summary>
    /// Service matched by its IP protocol value alone.
    /// </summary>
    public class ServiceOther : BaseServiceObject, IToolTipObject
    {
         public ServiceOther() { }

        public ServiceOther(string p)
        {
            this.Protocol = p;
        }

        public bool Default { get; set; }

        public string Name { get; set; }

        [DefaultValue("")]
        public string Protocol { get; set; }

        [DefaultValue("")]
        public string Category { get; set; }

        [DefaultValue("")]
        public string SessionTTL { get; set; }

        [DefaultValue("")]
        public string Comment { set; get; }

        public string OrigName { get; set; }

        [DefaultValue("")]
        public bool SelfGen { get; set; }

        [DefaultValue(false)]

        public override string GetToolTipString()
        {
            string str = string.Format("{0}", this.Protocol);
            return str;
        }
        public override void LogCleanup()
        {
            if (!SelfGen)
            {
                ConversionLog log = new ConversionLog(4, DateTime.Now.ToShortTimeString(), "Service", "Remove unreferenced service IP object " + Name, "");
                ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain(), "Removed Unreferenced Objects", log);
            }
        }

        /// <summary>
        /// One entry tagged "ip" with the protocol doubled, so "6" gives "6-6".
        /// </summary>
        public override List<ServiceValueRange> Range
        {
            get
            {
                List<ServiceValueRange> valRanges = new List<ServiceValueRange>();
                ServiceValueRange valRange = new ServiceValueRange();

                valRange.strType = "ip";
                valRange.strProtoRange = string.Format("{0}-{1}", this.Protocol,this.Protocol);
                valRanges.Add(valRange);
                return valRanges;
            }
        }
    }



    /// <summary>
    /// Named list of member service names; the two-argument constructor also sets nIndex.
    /// </summary>
    public class ServiceGroup : ListBaseFWObject, IToolTipObject
    {
        public ServiceGroup() { }

        public ServiceGroup(string n)
        {
            this.Name = n;
        }

        public ServiceGroup(int i, string n)
        {
            this.nIndex = i;
            this.Name = n;
        }


        public string Name { get; set; }

        [DefaultValue("")]
        public string Comment { set; get; }

        public string OrigName { set; get; }


        [DefaultValue("")]
        public List<string> MemberList { get; set; }

        /// <summary>
        /// Like the schedule group tooltip but with no space after the label: ["a"] gives
        /// "ServiceGroup：a; "; a null list gives an empty string.
        /// </summary>
        public override string GetToolTipString()
        {
            string str = "";
            if (this.MemberList != null)
            {
                foreach (string s in this.MemberList)
                {
                    str = str + s + "; ";
                }

                str = string.Format("{0}：{1}", "ServiceGroup", str);
                return str;
            }
            else
            {
                return str;
            }
        }
        /// <summary>
        /// Unlike the individual services, group removal is logged whether or not the group was
        /// generated.
        /// </summary>
        public override void LogCleanup()
        {
            ConversionLog log = new ConversionLog(4, DateTime.Now.ToShortTimeString(), "Service", "Remove unreferenced service group object " + Name, "");
            ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain(), "Removed Unreferenced Objects", log);
        }


        public bool HasMember(string name)
        {
            // Exact, case-sensitive match; a null list has no members.
            return this.MemberList != null && this.MemberList.Contains(name);
        }

        /// <summary>
        /// Renames every matching entry in place, so a renamed service stays listed in each group
        /// that held it.
        /// </summary>
        public void ReplaceMember(string oldMember, string newMember)
        {
            if (this.MemberList != null)
            {
                for (int i = 0; i < this.MemberList.Count; i++)
                {
                    if (MemberList[i] == oldMember)
                    {
                        MemberList[i] = newMember;
                    }
                }


            }
        }

        public string GetMemberStr()
        {
            string ret = "";
            if (MemberList != null)
            {
                foreach (string s in MemberList)
                {
                    ret += (s + "; ");
                }
            }
            return ret;
        }


    }


    /// <summary>
    /// One range record whose filled fields depend on strType: ports for tcp and udp, type and code
    /// for icmp, protocol for ip; the others stay null.
    /// </summary>
    public class ServiceValueRange
    {

        public ServiceValueRange()
        {
        }

        public string strType { get; set; }
        public string strSrcPortRange { get; set; }
        public string strDstPortRange { get; set; }
        public string strProtoRange { get; set; }
        public string strICMPTypeRange { get; set; }
        public string strICMPCodeRange { get; set; }

    }


}
