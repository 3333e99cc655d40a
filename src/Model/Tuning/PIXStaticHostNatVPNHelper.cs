/*
 * Rewrites a firewall rule for a Cisco PIX static host NAT entry. It first checks whether the
 * rule's source or destination matches the NAT's mapped side, and then marks the rule for outbound
 * or inbound NAT. Address ranges are read lazily from the rule and the NAT entry, and cached in
 * fields on first access. CheckOverlap and ApplyHostNatByRuleSet both try the source direction
 * first and only fall back to the destination direction when it fails. The rule, NAT entry and NAT
 * base come from the base class and are shared by every member here.
 */
namespace DalneTec.Model.Tuning
{
    public class PIXStaticHostNatVPNHelper : PIXStaticNatHelper
    {
        public PIXStaticHostNatVPNHelper(CiscoPIXStaticNat nat, PolicyOrg policy, NATTuningBase Base) : base(nat, policy, Base)
        {

        }

        #region MappedAddr <==> FirewallRule.srcAddr

        /// <summary>
        /// Cached range form of the rule's first source address. Only index 0 of listSrcAddr is
        /// read, so the list is filled on first use and never refreshed.
        /// </summary>
        private System.Collections.Generic.List<string> _listPolicySrcAddrRange;
        public System.Collections.Generic.List<string> listPolicySrcAddrRange
        {
            get
            {
                if (this._listPolicySrcAddrRange == null)
                {
                    string strAddr = this.fwRule.listSrcAddr[0];
                    this._listPolicySrcAddrRange = this.natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                }
                return this._listPolicySrcAddrRange;
            }
        }
        

        /// <summary>
        /// Cached with IsNullOrEmpty rather than a null check, so an empty result is fetched again
        /// from natStatic on every access.
        /// </summary>
        private string _realAddrRange;
        public string RealAddrRange
        {
            get
            {
                if (string.IsNullOrEmpty(this._realAddrRange))
                {
                    this._realAddrRange = this.natStatic.GetRealAddrRange(this.natBase);
                }
                return _realAddrRange;
            }
        }

        private System.Collections.Generic.List<string> _listForwardOverlap;
        public System.Collections.Generic.List<string> listForwardOverlap
        {
            get
            {
                if (this._listForwardOverlap == null)
                {
                    System.Collections.Generic.List<string> listRealAddrRange = new System.Collections.Generic.List<string>() { this.RealAddrRange };
                    // Intersects the single real range with the rule's source ranges, passing true
                    // as the third argument.
                    this._listForwardOverlap = Utils.TuningUtil.GetListRangeOverlap(listRealAddrRange, this.listPolicySrcAddrRange, true);
                }
                return this._listForwardOverlap;
            }
        }
        
        #endregion

        #region MappedAddr <==> FirewallRule.dstAddr

        private System.Collections.Generic.List<string> _listPolicyDstAddrRange;
        public System.Collections.Generic.List<string> listPolicyDstAddrRange
        {
            get
            {
                if (this._listPolicyDstAddrRange == null)
                {
                    // Like the source side, only the first destination address is converted.
                    string strAddr = this.fwRule.listDstAddr[0];
                    this._listPolicyDstAddrRange = this.natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
                }
                return this._listPolicyDstAddrRange;
            }
        }

        private string _mappedAddrRange;
        public string MappedAddrRange
        {
            get
            {
                if (string.IsNullOrEmpty(_mappedAddrRange))
                {
                    this._mappedAddrRange = this.natStatic.GetMappedAddrRange(this.natBase);
                }
                return _mappedAddrRange;
            }
        }

        private System.Collections.Generic.List<string> _listInverseOverlap;
        public System.Collections.Generic.List<string> listInverseOverlap
        {
            get
            {
                if (this._listInverseOverlap == null)
                {
                    System.Collections.Generic.List<string> listNatAddrRange = new System.Collections.Generic.List<string>() { this.MappedAddrRange };
                    // Overlap of the mapped range with the rule's destination ranges, the inverse
                    // of listForwardOverlap.
                    this._listInverseOverlap = Utils.TuningUtil.GetListRangeOverlap(listNatAddrRange, this.listPolicyDstAddrRange, true);
                }
                return this._listInverseOverlap;
            }
        }

        #endregion

        #region CheckOverlap
        /// <summary>
        /// Matches when the rule's destination interface fits the NAT's mapped interface and the
        /// first source range equals MappedAddrRange exactly as a string. The Count check
        /// short-circuits before index 0 is read on an empty list.
        /// </summary>
        public bool CheckSourceOverlap()
        {
            bool bOverlap = this.natStatic.CheckDstIntfMatch(this.fwRule, this.natStatic.MappedIF, natBase);
            if (bOverlap == false) { return false; }
            if (this.listPolicySrcAddrRange.Count == 0 || this.MappedAddrRange != this.listPolicySrcAddrRange[0])
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Mirror of CheckSourceOverlap: this checks the source interface against MappedIF and
        /// compares the first destination range with MappedAddrRange.
        /// </summary>
        public bool CheckDestinationOverlap()
        {
            bool bOverlap = this.natStatic.CheckSrcIntfMatch(this.fwRule, this.natStatic.MappedIF, natBase);
            if (bOverlap == false) { return false; }
            if (this.listPolicyDstAddrRange.Count == 0 || this.MappedAddrRange != this.listPolicyDstAddrRange[0])
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true if either direction matches, with the source direction tried first.
        /// Exceptions are logged and rethrown.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                bool bRet;
                bRet = this.CheckSourceOverlap();
                if (bRet)
                {
                    return true;
                }
                bRet = this.CheckDestinationOverlap();
                if (bRet)
                {
                    return true;
                }
                return false;
            }
            catch (System.Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            }
        }

        #endregion

        #region Apply

        public string GenerateAddressIP(string strAddr)
        {
            if (!string.IsNullOrEmpty(strAddr))
            {
                if (Utils.TuningUtil.IsIPAddress(strAddr))
                {                                    
                    Address newAddr = new Address();
                    newAddr.Name = "h-" + strAddr;
                    newAddr.IP = strAddr;
                    newAddr.Netmask = "255.255.255.255";
                    this.natBase.InsertNatAddressIP(newAddr.Name, newAddr);
                    return newAddr.Name;
                }
                else
                    return strAddr;
            }
            else
                return "";
        }

        private bool ApplySourceStaticNat()
        {
            // Also requires exactly one source address and one source range, because the whole
            // source list is replaced below.
            bool bApply = this.CheckSourceOverlap() && this.fwRule.listSrcAddr.Count == 1 && this.listPolicySrcAddrRange.Count == 1;
            if (bApply)
            {
                // The mapped source is swapped for the real address, and the mapped address
                // becomes the NAT IP.
                this.fwRule.listSrcAddr.Clear();
                string strAddr = this.GenerateAddressIP(this.natStatic.RealAddr);
                this.fwRule.listSrcAddr.Add(strAddr);

                this.fwRule.bNATOutbound = true;
                string[] arrAddr = this.MappedAddrRange.Split('-');
                if (arrAddr.Length > 0)
                {
                    this.fwRule.strNatIP = arrAddr[0];
                    this.fwRule.strNatIPMask = this.natStatic.Netmask;
                }                
            }
            return bApply;
        }

        /// <summary>
        /// Unlike the source path, this leaves the rule's destination addresses untouched and needs
        /// no single-address check. It sets the inbound flag, and the NAT IP is the first address
        /// of the real range.
        /// </summary>
        private bool ApplyDestinationStaticNat()
        {
            bool bApply = this.CheckDestinationOverlap();
            if (bApply)
            {
                this.fwRule.bNATInbound = true;
                string[] arrAddr = this.RealAddrRange.Split('-');
                if (arrAddr.Length > 0)
                {
                    this.fwRule.strNatIP = arrAddr[0];
                    this.fwRule.strNatIPMask = this.natStatic.Netmask;
                }

            }
            return bApply;
        }

        /// <summary>
        /// Applies at most one direction, because the destination path is skipped once the source
        /// path succeeds. Its effect is the change to fwRule, and listNatPolicy is returned either
        /// way.
        /// </summary>
        public System.Collections.Generic.List<PolicyOrg> ApplyHostNatByRuleSet(string package)
        {
            try
            {
                bool flag = this.ApplySourceStaticNat();
                if (flag)
                {
                    return this.listNatPolicy;
                }
                flag = this.ApplyDestinationStaticNat();
                if (flag)
                {
                    return this.listNatPolicy;
                }
                return this.listNatPolicy;
            }
            catch (System.Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception: " + ex.Message);
                throw ex;
            }
        }

        #endregion
    }
}
