/*
 * Holds the result of comparing a NAT rule with a policy. Callers fill in names, the NAT type,
 * paired policy and NAT lists, and one summary text per field; GetSummary then joins the non-empty
 * summaries into one report, each headed by the label from NATTypeName. ClearData resets the
 * names, the type and the summaries so an instance can be reused, and Clone returns a copy that
 * does not share its lists. NATMergeRecord pairs a result string with NAT and policy lists, and
 * RecordMerge folds records with the same result into one record whose lists hold no duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    [Serializable]
    public class NATMergeSummary
    {
        #region Property
        /// <summary>
        /// Like most properties here, Lsystem has only a setter, so callers cannot read the value
        /// back; ClearData restores the "root" default.
        /// </summary>
        private string _currentLsys = "root";
        public string Lsystem
        {
            set { _currentLsys = value; }
        }

        private string _packageName = "root";
        public string PackageName
        {
            set { _packageName = value; }
        }

        private string _policyName = "";
        public string PolicyName
        {
            set { _policyName = value; }
        }

        private string _natpolicyName = "";
        public string NatPolicyName
        {
            get { return _natpolicyName; }
            set { _natpolicyName = value; }
        }

        private string _policyAction = "";
        public string PolicyAction
        {
            set { _policyAction = value; }
        }

        /// <summary>
        /// The UnDefined default is shown as "Unknown" by NATTypeName, and ClearData puts it back.
        /// </summary>
        private NATType _type = NATType.UnDefined;
        public NATType natType
        {
            set { _type = value; }
        }
        /// <summary>
        /// Turns the stored type into the label used in every GetSummary header. The host and
        /// network variants of Check Point hide share one label, and so do those of Check Point
        /// static. A value not listed in the switch leaves the empty string.
        /// </summary>
        public string NATTypeName
        {
            get
            {

                string sNATTypeName = "";
                switch (_type)
                {
                    case NATType.JunosSource:
                        sNATTypeName = "Junos Source NAT";
                        break;
                    case NATType.JunosDestination:
                        sNATTypeName = "Junos Destination NAT";
                        break;
                    case NATType.JunosStatic:
                        sNATTypeName = "Junos Static NAT";
                        break;
                    case NATType.CiscoPIXSource:
                        sNATTypeName = "Cisco PIX Source NAT";
                        break;
                    case NATType.CiscoPIXStatic:
                        sNATTypeName = "Cisco PIX Static NAT";
                        break;
                    case NATType.CiscoPIXDestination:
                        sNATTypeName = "Cisco PIX Destination NAT";
                        break;
                    case NATType.CheckpointHideHost:
                    case NATType.CheckpointHideNetwork:
                        sNATTypeName = "Check Point Hide NAT";
                        break;
                    case NATType.CheckpointStaticHost:
                    case NATType.CheckpointStaticNetwork:
                        sNATTypeName = "Check Point Static NAT";
                        break;
                    case NATType.CheckpointRule:
                        sNATTypeName = "Check Point Rule NAT";
                        break;
                    case NATType.UnDefined:
                        sNATTypeName = "Unknown";
                        break;

                }

                return sNATTypeName;
            }
        }

        /// <summary>
        /// Each compared field has a pair of lists, one from the policy side and one from the NAT
        /// side. ClearData leaves all of these lists as they are, and Clone copies each one.
        /// </summary>
        private List<string> _policyFrom = new List<string>();
        public List<string> PolicyFrom
        {
            set { _policyFrom = value; }
        }

        private List<string> _NATFrom = new List<string>();
        public List<string> NATFrom
        {
            set { _NATFrom = value; }
        }

        /// <summary>
        /// This is one of the four summaries that decide whether GetSummary can report a merge at
        /// all.
        /// </summary>
        private string _fromSummary = "";
        public string FromSummary
        {
            set { _fromSummary = value; }
        }

        private List<string> _policyTo = new List<string>();
        public List<string> PolicyTo
        {
            set { _policyTo = value; }
        }

        private List<string> _NATTo = new List<string>();
        public List<string> NATTo
        {
            set { _NATTo = value; }
        }

        private string _toSummary = "";
        public string ToSummary
        {
            set { _toSummary = value; }
        }

        private List<string> _policySrcAddr = new List<string>();
        public List<string> PolicySrcAddr
        {
            set { _policySrcAddr = value; }
        }

        private List<string> _NATSrcAddr = new List<string>();
        public List<string> NATSrcAddr
        {
            set { _NATSrcAddr = value; }
        }

        private string _srcAddrSummary = "";
        public string SrcAddrSummary
        {
            get { return _srcAddrSummary; }
            set { _srcAddrSummary = value; }
        }

        private List<string> _policyDstAddr = new List<string>();
        public List<string> PolicyDstAddr
        {
            set { _policyDstAddr = value; }
        }

        private List<string> _NATDstAddr = new List<string>();
        public List<string> NATDstAddr
        {
            set { _NATDstAddr = value; }
        }

        private string _dstAddrSummary = "";
        public string DstAddrSummary
        {
            get { return _dstAddrSummary; }
            set { _dstAddrSummary = value; }
        }

        /// <summary>
        /// The service data does not follow the list-pair pattern: it has a policy service list, a
        /// NAT protocol list and a single NAT port string. Its summary is printed when set, but it
        /// is not one of the four summaries checked by the cannot-merge test.
        /// </summary>
        private List<string> _PolicyService = new List<string>();
        public List<string> PolicyService
        {
            set { _PolicyService = value; }
        }

        private List<string> _NATProtocol = new List<string>();
        public List<string> NATProtocol
        {
            set { _NATProtocol = value; }
        }

        private string _NATPort = "";
        public string NATPort
        {
            set { _NATPort = value; }
        }

        private string _serviceSummary = "";
        public string ServiceSummary
        {
            get { return _serviceSummary; }
            set { _serviceSummary = value; }
        }

        public string GetSummary
        {
         get
         {
                string sum = "";
                
                // If the from, to, source and destination summaries are all null or empty, only
                // the cannot-merge line is returned, even when a service summary is set. For
                // example, with only _serviceSummary = "x" the result is just "NAT rule cannot
                // merge to policy...\n".
                if (string.IsNullOrEmpty(_fromSummary) &&
                    string.IsNullOrEmpty(_toSummary) &&
                    string.IsNullOrEmpty(_srcAddrSummary) &&
                    string.IsNullOrEmpty(_dstAddrSummary))
                {
                    sum += "NAT rule cannot merge to policy...\n";
                    return sum;
                }

                // Each non-empty summary becomes one section: a header naming the field and the
                // NAT type, a blank line, the text, a newline, a dashed separator and a blank
                // line. Sections always appear in the order from, to, source, destination,
                // service.
                if (!string.IsNullOrEmpty(_fromSummary))
                {
                    sum += "Comparing \"from\" field between " + NATTypeName + " rule and policy...\n";
                    sum += "\n";
                    sum += this._fromSummary;
                    sum += "\n";
                    sum += "------------------------------------------------------------------------------\n";
                    sum += "\n";
                }

                if (!string.IsNullOrEmpty(_toSummary))
                {
                    sum += "Comparing \"to\" field between " + NATTypeName + " rule and policy...\n";
                    sum += "\n";
                    sum += this._toSummary;
                    sum += "\n";
                    sum += "------------------------------------------------------------------------------\n";
                    sum += "\n";
                }

                if (!string.IsNullOrEmpty(_srcAddrSummary))
                {
                    sum += "Comparing \"source address\" field between " + NATTypeName + " rule and policy...\n";
                    sum += "\n";
                    sum += this._srcAddrSummary;
                    sum += "\n";
                    sum += "------------------------------------------------------------------------------\n";
                    sum += "\n";
                }

                if (!string.IsNullOrEmpty(_dstAddrSummary))
                {
                    sum += "Comparing \"destination address\" field between " + NATTypeName + " rule and policy...\n";
                    sum += "\n";
                    sum += this._dstAddrSummary;
                    sum += "\n";
                    sum += "------------------------------------------------------------------------------\n";
                    sum += "\n";
                }

                if (!string.IsNullOrEmpty(_serviceSummary))
                {
                    sum += "Comparing \"service\" field between " + NATTypeName + " rule and policy...\n";
                    sum += "\n";
                    sum += this._serviceSummary;
                    sum += "\n";
                    sum += "------------------------------------------------------------------------------\n";
                    sum += "\n";
                }

                return sum;
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// This does not reset _policyAction, _NATPort or any of the ten lists, so a reused
        /// instance keeps their earlier values until they are set again.
        /// </summary>
        public void ClearData()
        {
            _currentLsys = "root";
            _packageName = "root";
            _policyName = "";
            _natpolicyName = "";
            _type = NATType.UnDefined;
            _fromSummary = "";
            _toSummary = "";
            _srcAddrSummary = "";
            _dstAddrSummary = "";
            _serviceSummary = "";
        }

        /// <summary>
        /// MemberwiseClone copies the strings and the enum by reference and by value. Because
        /// strings are immutable, sharing them is harmless. Each list is then replaced with its own
        /// copy, so adding to a list on the clone does not change the original.
        /// </summary>
        public NATMergeSummary Clone()
        {
            NATMergeSummary copy = (NATMergeSummary)this.MemberwiseClone();

            copy._policyFrom = CopyList(_policyFrom);
            copy._NATFrom = CopyList(_NATFrom);
            copy._policyTo = CopyList(_policyTo);
            copy._NATTo = CopyList(_NATTo);
            copy._policySrcAddr = CopyList(_policySrcAddr);
            copy._NATSrcAddr = CopyList(_NATSrcAddr);
            copy._policyDstAddr = CopyList(_policyDstAddr);
            copy._NATDstAddr = CopyList(_NATDstAddr);
            copy._PolicyService = CopyList(_PolicyService);
            copy._NATProtocol = CopyList(_NATProtocol);

            return copy;
        }

        /// <summary>
        /// Returns null for a null source; otherwise it returns a new list with the same items in
        /// the same order. The strings themselves are shared.
        /// </summary>
        private static List<string> CopyList(List<string> source)
        {
            return source == null ? null : new List<string>(source);
        }
        #endregion

        public NATMergeSummary()
        {
        }
    }

    /// <summary>
    /// Every constructor creates all four lists, so none of them starts out null. The range lists
    /// always start empty and are not touched by RecordMerge.
    /// </summary>
    public class NATMergeRecord
    {
        public string result { get; set; }
        public List<string> natList { get; set; }
        public List<string> policyList { get; set; }
        public List<string> natRangeList { get; set; }
        public List<string> policyRangeList { get; set; }

        public NATMergeRecord()
        {
            this.result = "";
            this.natList = new List<string>();
            this.policyList = new List<string>();
            this.natRangeList = new List<string>();
            this.policyRangeList = new List<string>();
        }

        /// <summary>
        /// Wraps each single string in a one-element list.
        /// </summary>
        public NATMergeRecord(string Result, string Nat, string Policy)
        {
            this.result = Result;
            this.natList = new List<string>();
            natList.Add(Nat);
            this.policyList = new List<string>();
            policyList.Add(Policy);
            this.natRangeList = new List<string>();
            this.policyRangeList = new List<string>();
        }

        /// <summary>
        /// Copies the incoming lists, so later changes to the caller's lists do not reach this
        /// record. A null Nat or Policy throws from the List constructor.
        /// </summary>
        public NATMergeRecord(string Result, List<string> Nat, List<string> Policy)
        {
            this.result = Result;
            this.natList = new List<string>(Nat);
            this.policyList = new List<string>(Policy);
            this.natRangeList = new List<string>();
            this.policyRangeList = new List<string>();
        }

        /// <summary>
        /// Groups the records by result. The first record seen for a result is stored as it is, not
        /// copied, so its natList and policyList are changed in place as later records with that
        /// result merge into it. Items already present are skipped. For example, ("A",[n1],[p1])
        /// followed by ("A",[n1,n2],[p2]) gives one record "A" with nat [n1,n2] and policy [p1,p2].
        /// A null result throws.
        /// </summary>
        public static List<NATMergeRecord> RecordMerge(List<NATMergeRecord> listRecord)
        {
            Dictionary<string, NATMergeRecord> dicNATMergeRecords = new Dictionary<string, NATMergeRecord>();

            //Merge Same Result
            foreach (NATMergeRecord record in listRecord)
            {
                if (!dicNATMergeRecords.Keys.Contains(record.result))
                {
                    dicNATMergeRecords.Add(record.result, record);
                }
                else
                {
                    foreach (string nat in record.natList)
                    {
                        if (!dicNATMergeRecords[record.result].natList.Contains(nat))
                        {
                            dicNATMergeRecords[record.result].natList.Add(nat);
                        }
                    }

                    foreach (string policy in record.policyList)
                    {
                        if (!dicNATMergeRecords[record.result].policyList.Contains(policy))
                        {
                            dicNATMergeRecords[record.result].policyList.Add(policy);
                        }
                    }
                }
            }

            return dicNATMergeRecords.Values.ToList();
        }
    }
}
