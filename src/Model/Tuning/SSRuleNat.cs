/*
 * Holds the fields of one StoneSoft NAT rule and applies the rule to a firewall policy.
 * ApplyNatToPolicy first drops policies and rules it does not handle. It then picks a helper by
 * which NAT side is enabled and, for source NAT, by the source NAT type. Each helper classifies
 * the pair with CheckOverlapNew and passes that number to its own apply method, whose list is
 * returned.
 */
using System;
using System.Collections.Generic;
using DalneTec.Utils;


namespace DalneTec.Model.Tuning
{
    [Serializable]
    public class SSRuleNat : SSNAT
    {

        private List<string> _listNatSrcAddr_ = null;
        private HashSet<string> _hashSetNatSrcAddr_ = null;

        private List<string> _listNatDstAddr_ = null;
        private HashSet<string> _hashSetNatDstAddr_ = null;


        
        public string Name { get; set; }
        public string Comment { get; set; }
        public List<string> SrcAddr { get; set; }

        /// <summary>
        /// This and the three collection properties below are created lazily: the getter never
        /// returns null, and assigning null makes the next read create a new empty collection.
        /// </summary>
        public List<string> listNatSrcAddr {
            get {
                if (_listNatSrcAddr_ == null) {
                    _listNatSrcAddr_ = new List<string>(); 
                }
                return _listNatSrcAddr_;
            }
            set {
                _listNatSrcAddr_ = value;
            }
        }
        
        public HashSet<string> hashSetNatSrcAddr {
            get {
                if (_hashSetNatSrcAddr_ == null) {
                    _hashSetNatSrcAddr_ = new HashSet<string>();
                }
                return _hashSetNatSrcAddr_;
            }
            set {
                _hashSetNatSrcAddr_ = value;
            }
        }

        public List<string> DstAddr { get; set; }

        public List<string> listNatDstAddr {
            get {
                if (_listNatDstAddr_ == null) {
                    _listNatDstAddr_ = new List<string>();
                }
                return _listNatDstAddr_;
            }
            set {
                _listNatDstAddr_ = value;
            }
        }

        public HashSet<string> hashSetNatDstAddr {
            get {
                if (_hashSetNatDstAddr_ == null) {
                    _hashSetNatDstAddr_ = new HashSet<string>();
                }
                return _hashSetNatDstAddr_;
            }
            set {
                _hashSetNatDstAddr_ = value;
            }
        }

        public string Service { get; set; }
        public bool Disabled { get; set; }
        public string Action { get; set; }
                
        public string SrcNatEnable { get; set; }
        public string SrcNatType { get; set; }
        public string SrcTransPort { get; set; }
        public string SrcTransAddr { get; set; }

        public string DstNatEnable { get; set; }
        public string DstNatType { get; set; }
        public string DstTransPort { get; set; }
        public string DstTransAddr { get; set; }

        /// <summary>
        /// Returns an empty list for a deny or disabled policy, a disabled rule, or a policy that
        /// is not IPv4; these checks run before any NAT flag is read.
        /// </summary>
        public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy, NATTuningBase natBase) {

            try {
                List<PolicyOrg> ret = new List<PolicyOrg>();

                if (policy.strAction == @"deny"
                    || policy.strStatus == @"disable")
                    return ret;

                if (Disabled) return ret;
                    
                if (policy.nIPvType != PolicyIPvType.Policy4) return ret;


                // When both source and destination NAT are "yes", this branch is empty and the
                // empty list is returned, so such a rule changes no policy. Otherwise source NAT
                // takes priority over destination NAT.
                if (SrcNatEnable.CompareTo("yes") == 0 && DstNatEnable.CompareTo("yes") == 0) {                  

                } else {
                    // The flags must equal "yes" exactly. A source NAT type other than the two
                    // shown also returns the empty list.
                    if (SrcNatEnable.CompareTo("yes") == 0) {
                        if (SrcNatType.Equals(@"dynamic-ip-and-port")) {

                            SSSourceDynamicRuleNatHelper helper = new SSSourceDynamicRuleNatHelper(this, policy, natBase);
                            int matchedPolicy = helper.CheckOverlapNew();
                            return helper.ApplySourceNatByRuleSet(package, matchedPolicy);
                            

                        } else if (SrcNatType.Equals(@"static-ip")) {

                            SSSourceStaticRuleNatHelper helper = new SSSourceStaticRuleNatHelper(this, policy, natBase);
                            int matchedPolicy = helper.CheckOverlapNew();
                            return helper.ApplyStaticNatByRuleSet(package, matchedPolicy);
                        }

                    } else if (DstNatEnable.CompareTo("yes") == 0) {

                        SSDestinationRuleNatHelper helper = new SSDestinationRuleNatHelper(this, policy, natBase);
                        int matchedPolicy = helper.CheckOverlapNew();
                        return helper.ApplyDestinationNatByRuleSet(package, matchedPolicy);
                        
                    }
                }
                
                return ret;
            } catch (Exception e) {

                // A null NAT flag or type makes CompareTo or Equals throw above; that exception,
                // like any other from this method, is logged here and rethrown.
                ConverterManager.Instance.CurrentLogger.Error(@"Exception : " + e.Message);
                throw e;
            }
        }

    }
}
