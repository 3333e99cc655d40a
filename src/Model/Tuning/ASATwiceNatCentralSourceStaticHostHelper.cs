/*
 * Folds one twice NAT rule (natTwice) into one policy (fwRule), or splits off a cloned NAT policy,
 * when the two line up on interface, source and destination. Eight private predicates each compute
 * three flags and require all of them: policies 1_x look from the real interface, and policies 2_x
 * look from the mapped interface with source and destination swapped. CheckOverlap only tests the
 * predicates, while ApplyTwiceNatByRuleSet runs the matching Apply methods and stops at the first
 * predicate that holds. All methods share fwRule, natTwice and natBase, plus
 * natTwice.CentralNatItem, which is built on first need and reused. natMergeDepth, set once in the
 * constructor, decides which predicates are tried.
 */
using System;
using System.Collections.Generic;
using DalneTec.Utils;
namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Helper for static twice NAT rules; the work runs through the base-class fields fwRule,
    /// natTwice, natBase, natMergeDepth and listNatPolicy.
    /// </summary>
    public class ASATwiceNatCentralSourceStaticHostHelper : ASATwiceNatHelper
    {
        public ASATwiceNatCentralSourceStaticHostHelper(CiscoASATwiceNat nat, PolicyOrg policy, NATTuningBase Base) : base(nat, policy, Base)
        {
            // The depth comes from the table entry for TwiceStaticNat. Off makes CheckOverlap
            // return false at once, Name limits the search to predicates 1_1 and 1_2, and Content
            // adds 1_3 through 2_2.
            this.natMergeDepth = this.natBase.ASANatMergeDepth[CiscoASANATType.TwiceStaticNat];
        }
        /// <summary>
        /// Strictest match: the policy's source interface must match the NAT's real interface, and
        /// the NAT's real source and real destination names must appear verbatim in the policy's
        /// source and destination lists. List.Contains is an ordinal, case-sensitive string
        /// compare. All three flags are computed before testing, so CheckSrcIntfMatch runs even
        /// when an address test fails. The nested ifs amount to m1 &amp;&amp; m2 &amp;&amp; m3.
        /// </summary>
        private bool TwiceNat_Policy_1_1()
        {
            bool m1 = this.natTwice.CheckSrcIntfMatch(this.fwRule, this.natTwice.RealIF, this.natBase);
            bool m2 = this.fwRule.listSrcAddr.Contains(this.natTwice.SrcRealAddr);
            bool m3 = this.fwRule.listDstAddr.Contains(this.natTwice.DstRealAddr);
            if (m1)
            {
                if (m2)
                {
                    if (m3)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Same as 1_1 except the destination side, which passes when the base's CheckAddressName
        /// accepts the NAT's real destination against the policy's destination list rather than
        /// finding it verbatim.
        /// </summary>
        private bool TwiceNat_Policy_1_2()
        {
            bool m1 = this.natTwice.CheckSrcIntfMatch(this.fwRule, this.natTwice.RealIF, this.natBase);
            bool m2 = this.fwRule.listSrcAddr.Contains(this.natTwice.SrcRealAddr);
            bool m3 = this.CheckAddressName(this.natTwice.DstRealAddr, this.fwRule.listDstAddr);
            if (m1)
            {
                if (m2)
                {
                    if (m3)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Same as 1_1 except the destination side, which goes through the base's
        /// CheckAddressContent, so it is only tried at Content depth.
        /// </summary>
        private bool TwiceNat_Policy_1_3()
        {
            bool m1 = this.natTwice.CheckSrcIntfMatch(this.fwRule, this.natTwice.RealIF, this.natBase);
            bool m2 = this.fwRule.listSrcAddr.Contains(this.natTwice.SrcRealAddr);
            bool m3 = this.CheckAddressContent(this.natTwice.DstRealAddr, this.fwRule.listDstAddr);
            if (m1)
            {
                if (m2)
                {
                    if (m3)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Relaxes the source side instead: the policy source list holds the literal "all" (lower
        /// case, because Contains is case-sensitive) or CheckAddressContent accepts the NAT's real
        /// source. The destination must still appear verbatim.
        /// </summary>
        private bool TwiceNat_Policy_1_4()
        {
            bool m1 = this.natTwice.CheckSrcIntfMatch(this.fwRule, this.natTwice.RealIF, this.natBase);
            bool m2 = this.fwRule.listSrcAddr.Contains("all") || this.CheckAddressContent(this.natTwice.SrcRealAddr, this.fwRule.listSrcAddr);
            bool m3 = this.fwRule.listDstAddr.Contains(this.natTwice.DstRealAddr);
            if (m1)
            {
                if (m2)
                {
                    if (m3)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Matches a twice NAT with no real destination at all, whether null or empty, whose real
        /// source appears verbatim in the policy source list.
        /// </summary>
        private bool TwiceNat_Policy_1_5()
        {
            bool m1 = this.natTwice.CheckSrcIntfMatch(this.fwRule, this.natTwice.RealIF, this.natBase);
            bool m2 = this.fwRule.listSrcAddr.Contains(this.natTwice.SrcRealAddr);
            // A null and an empty DstRealAddr are treated alike here.
            bool m3 = String.IsNullOrEmpty(this.natTwice.DstRealAddr);
            if (m1)
            {
                if (m2)
                {
                    if (m3)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Like 1_5, but the source side passes through CheckAddressName instead of a verbatim list
        /// hit.
        /// </summary>
        private bool TwiceNat_Policy_1_6()
        {
            bool m1 = this.natTwice.CheckSrcIntfMatch(this.fwRule, this.natTwice.RealIF, this.natBase);
            bool m2 = this.CheckAddressName(this.natTwice.SrcRealAddr, this.fwRule.listSrcAddr);
            bool m3 = String.IsNullOrEmpty(this.natTwice.DstRealAddr);
            if (m1)
            {
                if (m2)
                {
                    if (m3)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Reverse direction: the policy must enter on the NAT's mapped interface, carry the NAT's
        /// real destination (matched by content) among its sources, and list the NAT's real source
        /// verbatim among its destinations.
        /// </summary>
        private bool TwiceNat_Policy_2_1()
        {
            // MappedIF replaces RealIF here because traffic in this direction arrives on the
            // mapped side.
            bool m1 = this.natTwice.CheckSrcIntfMatch(this.fwRule, this.natTwice.MappedIF, this.natBase);
            bool m2 = this.CheckAddressContent(this.natTwice.DstRealAddr, this.fwRule.listSrcAddr);
            bool m3 = this.fwRule.listDstAddr.Contains(this.natTwice.SrcRealAddr);
            if (m1)
            {
                if (m2)
                {
                    if (m3)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reverse direction for a NAT without a real destination: only the mapped interface and a
        /// verbatim hit of the NAT's real source in the policy destinations are required.
        /// </summary>
        private bool TwiceNat_Policy_2_2()
        {
            bool m1 = this.natTwice.CheckSrcIntfMatch(this.fwRule, this.natTwice.MappedIF, this.natBase);
            bool m2 = String.IsNullOrEmpty(this.natTwice.DstRealAddr);
            bool m3 = this.fwRule.listDstAddr.Contains(this.natTwice.SrcRealAddr);
            if (m1)
            {
                if (m2)
                {
                    if (m3)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Tries the predicates in the same order ApplyTwiceNatByRuleSet uses and returns true on
        /// the first hit. For example, at Name depth a policy that only satisfies 1_3 gives false,
        /// because 1_3 is reached only at Content depth.
        /// </summary>
        public override bool CheckOverlap()
        {
            try
            {
                // Off disables matching completely, before any predicate runs.
                if (this.natMergeDepth == NATMergeDepth.Off)
                {
                    return false;
                }

                bool ret;
                // Any depth other than Name or Content falls straight through to false.
                if (this.natMergeDepth == NATMergeDepth.Name || this.natMergeDepth == NATMergeDepth.Content)
                {
                    ret = this.TwiceNat_Policy_1_1();
                    if (ret)
                    {
                        return true;
                    }

                    ret = this.TwiceNat_Policy_1_2();
                    if (ret)
                    {
                        return true;
                    }

                    // The content-based and reverse predicates are only tried at the deepest
                    // level.
                    if (this.natMergeDepth == NATMergeDepth.Content)
                    {
                        ret = this.TwiceNat_Policy_1_3();
                        if (ret)
                        {
                            return true;
                        }

                        ret = this.TwiceNat_Policy_1_4();
                        if (ret)
                        {
                            return true;
                        }

                        ret = this.TwiceNat_Policy_1_5();
                        if (ret)
                        {
                            return true;
                        }
                        ret = this.TwiceNat_Policy_1_6();
                        if (ret)
                        {
                            return true;
                        }
                        ret = this.TwiceNat_Policy_2_1();
                        if (ret)
                        {
                            return true;
                        }
                        ret = this.TwiceNat_Policy_2_2();
                        if (ret)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
            catch (Exception e)
            {
                // The exception is logged with its message and then rethrown, so callers still see
                // the failure.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
        }


        public void GenerateIPPool(PolicyOrg natpolicy)
        {
            // The list is created on demand, so a policy with no pools yet can still collect
            // names.
            if (natpolicy.listPoolName == null)
            {
                natpolicy.listPoolName = new List<string>();
            }

            List<string> strRanges = natBase._FWAddressCollections.GetRangeFormatAddress(this.natTwice.SrcMappedAddr);
            foreach (var strRange in strRanges)
            {
                string[] strs = strRange.Split('-');
                if (strs.Length == 2)
                {
                    IPPool tempPool = new IPPool();
                    tempPool.Type = "overload";
                    // A range whose two ends are equal is named after the single address rather
                    // than the whole "a-a" string.
                    if (strs[0].Equals(strs[1]))
                    {
                        tempPool.Name = "ippool-" + strs[0];
                        tempPool.StartIP = strs[0];
                        tempPool.EndIP = strs[0];
                    }
                    else
                    {
                        tempPool.Name = "ippool-" + strRange;
                        tempPool.StartIP = strs[0];
                        tempPool.EndIP = strs[1];
                    }

                    // The pool is inserted into natBase every time, even when natpolicy already
                    // lists that name.
                    natBase.InsertNatIPPool(tempPool.Name, tempPool);
                    // A pool name is added only once, and UpdateNATType is called only when a new
                    // name is added.
                    if (natpolicy.listPoolName.Count == 0 || !natpolicy.listPoolName.Contains(tempPool.Name))
                    {
                        natpolicy.listPoolName.Add(tempPool.Name);
                        natpolicy.UpdateNATType(true, false, SNATType.IPPool);
                    }

                }
            }
        }


        public string GenerateAddressRange(string strRange)
        {
            string name = "";
            string[] strs = strRange.Split('-');

            if (strs.Length == 2)
            { 
                if (strs[0] == strs[1])
                {
                    Address tempaddress = new Address();
                    tempaddress.Name = "h-" + strs[0];
                    tempaddress.IP = strs[0];
                    // Equal ends are stored as a single host with an all-ones mask instead of a
                    // one-address range.
                    tempaddress.Netmask = "255.255.255.255";
                    natBase.InsertNatAddressIP(tempaddress.Name, tempaddress);
                    name = tempaddress.Name;
                }
                else
                {
                    AddressRange tempaddr = new AddressRange();
                    tempaddr.Name = "range-" + strRange;
                    tempaddr.IPStart = strs[0];
                    tempaddr.IPEnd = strs[1];
                    natBase.InsertNatAddressRange(tempaddr.Name, tempaddr);
                    name = tempaddr.Name;
                }
                
            }

            return name;
        }

        /// <summary>
        /// On an exact 1_1 match the NAT is folded into fwRule itself, and no clone is inserted.
        /// The rule gains the central NAT's pool, original and destination objects as implied
        /// objects, is marked with the interface SNAT type, and is pointed at the NAT's mapped
        /// interface. The method returns the predicate result whether or not anything else changed.
        /// </summary>
        public bool ApplySourceExact_1_1(string package)
        {
            bool ret = this.TwiceNat_Policy_1_1();
            if (ret)
            {
                // CentralNatItem is generated once per twice NAT and cached on it, so every policy
                // this NAT touches shares the same generated item.
                if (this.natTwice.CentralNatItem == null)
                {
                    this.natTwice.CentralNatItem = this.natTwice.GenerateCentralNat(this.natBase);
                }
                if (this.fwRule.listImpliedObject == null)
                {
                    this.fwRule.listImpliedObject = new List<string>();
                }
                // AddRange appends without checking for duplicates, so applying the same NAT to a
                // rule twice repeats the entries.
                this.fwRule.listImpliedObject.AddRange(this.natTwice.CentralNatItem.NATIPPool);
                this.fwRule.listImpliedObject.AddRange(this.natTwice.CentralNatItem.OrigAddr);
                this.fwRule.listImpliedObject.AddRange(this.natTwice.CentralNatItem.DstAddr);
                //new nat - update status
                this.fwRule.UpdateNATType(true, false, SNATType.Interface);

                // The destination interface is replaced only when the mapped interface has an
                // entry in ASANatIF; otherwise the rule keeps its existing destination interfaces.
                if (this.natBase.ASANatIF.ContainsKey(this.natTwice.MappedIF))
                {
                    this.fwRule.listDstIntf.Clear();
                    this.fwRule.listDstIntf.Add(this.natBase.ASANatIF[this.natTwice.MappedIF].MappedName);
                }

                // For example, a rule comment "web" and NAT comment "nat-3" give "web applied by
                // nat-3".
                this.fwRule.strAutoGenComment = this.fwRule.strComment + " applied by " + this.natTwice.Comment;
            }
            return ret;
        }

        /// <summary>
        /// Handles a 1_2 match in three ways. When the rule's first destination is not the NAT's
        /// destination, the rule is folded in place if CalculateAddress keeps the whole list, and
        /// otherwise a clone limited to the overlap is inserted. When the first destination is the
        /// NAT's destination and there are more destinations, that one is split into a clone and
        /// removed from the rule. When it is the only destination, the rule is folded in place.
        /// </summary>
        public bool ApplySourcePartial_1_2(string package)
        {
            bool ret = this.TwiceNat_Policy_1_2();
            if (ret)
            {

                // Only the first destination entry is compared, so a verbatim hit further down the
                // list goes through the CalculateAddress path.
                if (this.fwRule.listDstAddr[0] != this.natTwice.DstRealAddr)
                {
                    // TuningUtil.ListEqual between the result and the current list decides between
                    // editing fwRule in place and inserting a clone.
                    List<string> addrs = this.CalculateAddress(this.natTwice.DstRealAddr, this.fwRule.listDstAddr);
                    if (TuningUtil.ListEqual(addrs, this.fwRule.listDstAddr))
                    {
                        if (this.natTwice.CentralNatItem == null)
                        {
                            this.natTwice.CentralNatItem = this.natTwice.GenerateCentralNat(this.natBase);
                        }
                        if (this.fwRule.listImpliedObject == null)
                        {
                            this.fwRule.listImpliedObject = new List<string>();
                        }
                        this.fwRule.listImpliedObject.AddRange(this.natTwice.CentralNatItem.NATIPPool);
                        this.fwRule.listImpliedObject.AddRange(this.natTwice.CentralNatItem.OrigAddr);
                        this.fwRule.listImpliedObject.AddRange(this.natTwice.CentralNatItem.DstAddr);
                        //new nat - update status
                        this.fwRule.UpdateNATType(true, false, SNATType.Interface);

                        if (this.natBase.ASANatIF.ContainsKey(this.natTwice.MappedIF))
                        {
                            this.fwRule.listDstIntf.Clear();
                            this.fwRule.listDstIntf.Add(this.natBase.ASANatIF[this.natTwice.MappedIF].MappedName);
                        }

                        this.fwRule.strAutoGenComment = this.fwRule.strComment + " applied by " + this.natTwice.Comment;
                    }
                    else
                    {
                        // If CalculateAddress yields nothing, neither the rule nor any clone is
                        // changed, yet the method still returns true.
                        if(addrs.Count > 0)
                        {
                            PolicyOrg natpolicy = new PolicyOrg();
                            natpolicy = this.fwRule.Clone();

                            // If the NAT's destination name survives in the result, the clone is
                            // narrowed to that one name; otherwise it takes the computed list
                            // itself.
                            if (addrs.Contains(this.natTwice.DstRealAddr))
                            {
                                natpolicy.listDstAddr.Clear();
                                natpolicy.listDstAddr.Add(this.natTwice.DstRealAddr);
                            }
                            else
                            {
                                natpolicy.listDstAddr = addrs;
                            }

                            if (this.natTwice.CentralNatItem == null)
                            {
                                this.natTwice.CentralNatItem = this.natTwice.GenerateCentralNat(this.natBase);
                            }
                            if (natpolicy.listImpliedObject == null)
                            {
                                natpolicy.listImpliedObject = new List<string>();
                            }
                            natpolicy.listImpliedObject.AddRange(this.natTwice.CentralNatItem.NATIPPool);
                            natpolicy.listImpliedObject.AddRange(this.natTwice.CentralNatItem.OrigAddr);
                            natpolicy.listImpliedObject.AddRange(this.natTwice.CentralNatItem.DstAddr);
                            //new nat - update status
                            natpolicy.UpdateNATType(true, false, SNATType.Interface);

                            if (this.natBase.ASANatIF.ContainsKey(this.natTwice.MappedIF))
                            {
                                natpolicy.listDstIntf.Clear();
                                natpolicy.listDstIntf.Add(this.natBase.ASANatIF[this.natTwice.MappedIF].MappedName);
                            }

                            // The clone carries the NAT's comment in both comment fields instead
                            // of the "applied by" text used when a rule is edited in place.
                            natpolicy.strComment = this.natTwice.Comment;
                            natpolicy.strAutoGenComment = this.natTwice.Comment;

                            // The clone is inserted under the original rule's name, and fwRule
                            // itself is left unchanged on this path.
                            this.InsertNatPolicy(package, this.fwRule.strOrigName, natpolicy);
                        }
                    }
                }
                else
                {
                    // Example: destinations ["A","B"] with DstRealAddr "A" give a clone with only
                    // ["A"] and leave the original with ["B"]. A list of just ["A"] goes to the
                    // else branch and is folded in place.
                    if (this.fwRule.listDstAddr.Count > 1 && this.fwRule.listDstAddr.Contains(this.natTwice.DstRealAddr))
                    {
                        PolicyOrg natpolicy = new PolicyOrg();
                        natpolicy = this.fwRule.Clone();
                        // The clone's NAT type and pool names are reset so that UpdateNATType
                        // below starts from 0 and no pools instead of the state copied from the
                        // rule.
                        natpolicy.nNATType = 0;
                        natpolicy.listPoolName = null;
                        natpolicy.listDstAddr.Clear();
                        natpolicy.listDstAddr.Add(this.natTwice.DstRealAddr);

                        if (this.natTwice.CentralNatItem == null)
                        {
                            this.natTwice.CentralNatItem = this.natTwice.GenerateCentralNat(this.natBase);
                        }
                        if (natpolicy.listImpliedObject == null)
                        {
                            natpolicy.listImpliedObject = new System.Collections.Generic.List<string>();
                        }
                        natpolicy.listImpliedObject.AddRange(this.natTwice.CentralNatItem.NATIPPool);
                        natpolicy.listImpliedObject.AddRange(this.natTwice.CentralNatItem.OrigAddr);
                        natpolicy.listImpliedObject.AddRange(this.natTwice.CentralNatItem.DstAddr);
                        //new nat - update status
                        natpolicy.UpdateNATType(true, false, SNATType.Interface);

                        if (this.natBase.ASANatIF.ContainsKey(this.natTwice.MappedIF))
                        {
                            natpolicy.listDstIntf.Clear();
                            natpolicy.listDstIntf.Add(this.natBase.ASANatIF[this.natTwice.MappedIF].MappedName);
                        }

                        natpolicy.strComment = this.natTwice.Comment;
                        natpolicy.strAutoGenComment = this.natTwice.Comment;

                        this.InsertNatPolicy(package, this.fwRule.strOrigName, natpolicy);

                        // The destination is removed only after the clone is inserted; List.Remove
                        // drops just the first occurrence.
                        this.fwRule.listDstAddr.Remove(this.natTwice.DstRealAddr);

                    }
                    else
                    {
                        if (this.natTwice.CentralNatItem == null)
                        {
                            this.natTwice.CentralNatItem = this.natTwice.GenerateCentralNat(this.natBase);
                        }
                        if (this.fwRule.listImpliedObject == null)
                        {
                            this.fwRule.listImpliedObject = new List<string>();
                        }
                        this.fwRule.listImpliedObject.AddRange(this.natTwice.CentralNatItem.NATIPPool);
                        this.fwRule.listImpliedObject.AddRange(this.natTwice.CentralNatItem.OrigAddr);
                        this.fwRule.listImpliedObject.AddRange(this.natTwice.CentralNatItem.DstAddr);
                        //new nat - update status
                        this.fwRule.UpdateNATType(true, false, SNATType.Interface);

                        if (this.natBase.ASANatIF.ContainsKey(this.natTwice.MappedIF))
                        {
                            this.fwRule.listDstIntf.Clear();
                            this.fwRule.listDstIntf.Add(this.natBase.ASANatIF[this.natTwice.MappedIF].MappedName);
                        }

                        this.fwRule.strAutoGenComment = this.fwRule.strComment + " applied by " + this.natTwice.Comment;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// On a content-based destination match, the rule is edited in place if CalculateAddress
        /// keeps its whole destination list; otherwise a clone whose destinations are the computed
        /// list is inserted under the rule's name, and the rule is left as is.
        /// </summary>
        public bool ApplySourceContent_1_3(string package)
        {
            bool ret = this.TwiceNat_Policy_1_3();
            if (ret)
            {

                // The result is compared with the current destinations to tell a full cover from a
                // partial one.
                List<string> addrs = this.CalculateAddress(this.natTwice.DstRealAddr, this.fwRule.listDstAddr);
                if (TuningUtil.ListEqual(addrs, this.fwRule.listDstAddr))
                {
                    if (this.natTwice.CentralNatItem == null)
                    {
                        this.natTwice.CentralNatItem = this.natTwice.GenerateCentralNat(this.natBase);
                    }
                    if (this.fwRule.listImpliedObject == null)
                    {
                        this.fwRule.listImpliedObject = new List<string>();
                    }
                    this.fwRule.listImpliedObject.AddRange(this.natTwice.CentralNatItem.NATIPPool);
                    this.fwRule.listImpliedObject.AddRange(this.natTwice.CentralNatItem.OrigAddr);
                    this.fwRule.listImpliedObject.AddRange(this.natTwice.CentralNatItem.DstAddr);
                    //new nat - update status
                    this.fwRule.UpdateNATType(true, false, SNATType.Interface);
                    if (this.natBase.ASANatIF.ContainsKey(this.natTwice.MappedIF))
                    {
                        this.fwRule.listDstIntf.Clear();
                        this.fwRule.listDstIntf.Add(this.natBase.ASANatIF[this.natTwice.MappedIF].MappedName);
                    }

                    this.fwRule.strAutoGenComment = this.fwRule.strComment + " applied by " + this.natTwice.Comment;
                }
                else
                {
                    PolicyOrg natpolicy = new PolicyOrg();
                    natpolicy = this.fwRule.Clone();
                    natpolicy.nNATType = 0;
                    // The clone takes the computed list object itself rather than a copy.
                    natpolicy.listDstAddr = addrs;
                    if (this.natTwice.CentralNatItem == null)
                    {
                        this.natTwice.CentralNatItem = this.natTwice.GenerateCentralNat(this.natBase);
                    }
                    if (natpolicy.listImpliedObject == null)
                    {
                        natpolicy.listImpliedObject = new List<string>();
                    }
                    natpolicy.listImpliedObject.AddRange(this.natTwice.CentralNatItem.NATIPPool);
                    natpolicy.listImpliedObject.AddRange(this.natTwice.CentralNatItem.OrigAddr);
                    natpolicy.listImpliedObject.AddRange(this.natTwice.CentralNatItem.DstAddr);
                    //new nat - update status
                    natpolicy.UpdateNATType(true, false, SNATType.Interface);

                    if (this.natBase.ASANatIF.ContainsKey(this.natTwice.MappedIF))
                    {
                        natpolicy.listDstIntf.Clear();
                        natpolicy.listDstIntf.Add(this.natBase.ASANatIF[this.natTwice.MappedIF].MappedName);
                    }

                    natpolicy.strComment = this.natTwice.Comment;
                    natpolicy.strAutoGenComment = this.natTwice.Comment;

                    this.InsertNatPolicy(package, this.fwRule.strOrigName, natpolicy);
                }
            }
            return ret;
        }


        /// <summary>
        /// Mirror of 1_3 on the source side: CalculateAddress runs on the NAT's real source against
        /// the policy sources, and a partial result goes into a clone's listSrcAddr.
        /// </summary>
        public bool ApplySourceContent_1_4(string package)
        {
            bool ret = this.TwiceNat_Policy_1_4();
            if (ret)
            {

                // The real source drives the calculation here because predicate 1_4 matched by
                // source content while the destination matched verbatim.
                List<string> addrs = this.CalculateAddress(this.natTwice.SrcRealAddr, this.fwRule.listSrcAddr);
                if (TuningUtil.ListEqual(addrs, this.fwRule.listSrcAddr))
                {
                    if (this.natTwice.CentralNatItem == null)
                    {
                        this.natTwice.CentralNatItem = this.natTwice.GenerateCentralNat(this.natBase);
                    }
                    if (this.fwRule.listImpliedObject == null)
                    {
                        this.fwRule.listImpliedObject = new List<string>();
                    }
                    this.fwRule.listImpliedObject.AddRange(this.natTwice.CentralNatItem.NATIPPool);
                    this.fwRule.listImpliedObject.AddRange(this.natTwice.CentralNatItem.OrigAddr);
                    this.fwRule.listImpliedObject.AddRange(this.natTwice.CentralNatItem.DstAddr);
                    //new nat - update status
                    this.fwRule.UpdateNATType(true, false, SNATType.Interface);
                    if (this.natBase.ASANatIF.ContainsKey(this.natTwice.MappedIF))
                    {
                        this.fwRule.listDstIntf.Clear();
                        this.fwRule.listDstIntf.Add(this.natBase.ASANatIF[this.natTwice.MappedIF].MappedName);
                    }

                    this.fwRule.strAutoGenComment = this.fwRule.strComment + " applied by " + this.natTwice.Comment;
                }
                else
                {
                    PolicyOrg natpolicy = new PolicyOrg();
                    natpolicy = this.fwRule.Clone();
                    natpolicy.nNATType = 0;
                    // Only the clone's source list is narrowed; its destinations stay as copied by
                    // Clone.
                    natpolicy.listSrcAddr = addrs;
                    if (this.natTwice.CentralNatItem == null)
                    {
                        this.natTwice.CentralNatItem = this.natTwice.GenerateCentralNat(this.natBase);
                    }
                    if (natpolicy.listImpliedObject == null)
                    {
                        natpolicy.listImpliedObject = new List<string>();
                    }
                    natpolicy.listImpliedObject.AddRange(this.natTwice.CentralNatItem.NATIPPool);
                    natpolicy.listImpliedObject.AddRange(this.natTwice.CentralNatItem.OrigAddr);
                    natpolicy.listImpliedObject.AddRange(this.natTwice.CentralNatItem.DstAddr);
                    //new nat - update status
                    natpolicy.UpdateNATType(true, false, SNATType.Interface);

                    if (this.natBase.ASANatIF.ContainsKey(this.natTwice.MappedIF))
                    {
                        natpolicy.listDstIntf.Clear();
                        natpolicy.listDstIntf.Add(this.natBase.ASANatIF[this.natTwice.MappedIF].MappedName);
                    }

                    natpolicy.strComment = this.natTwice.Comment;
                    natpolicy.strAutoGenComment = this.natTwice.Comment;

                    this.InsertNatPolicy(package, this.fwRule.strOrigName, natpolicy);
                }
            }
            return ret;
        }


        /// <summary>
        /// For a NAT without a destination, the rule is folded in only when it has no source NAT
        /// yet and its nNatIndex is lower than the NAT's nIndex. For example, nNatIndex 2 against
        /// nIndex 5 folds, but 7 against 5 changes nothing. Either way the method returns true once
        /// the predicate holds.
        /// </summary>
        public bool ApplySourceContent_1_5(string package)
        {
            bool ret = this.TwiceNat_Policy_1_5();
            if (ret)
            {
                // Both conditions must hold; a rule that already has source NAT is never
                // overwritten here.
                if (!this.fwRule.SourceNATEnable && this.fwRule.nNatIndex < this.natTwice.nIndex)
                {
                    if (this.natTwice.CentralNatItem == null)
                    {
                        this.natTwice.CentralNatItem = this.natTwice.GenerateCentralNat(this.natBase);
                    }
                    if (this.fwRule.listImpliedObject == null)
                    {
                        this.fwRule.listImpliedObject = new List<string>();
                    }
                    this.fwRule.listImpliedObject.AddRange(this.natTwice.CentralNatItem.NATIPPool);
                    this.fwRule.listImpliedObject.AddRange(this.natTwice.CentralNatItem.OrigAddr);
                    this.fwRule.listImpliedObject.AddRange(this.natTwice.CentralNatItem.DstAddr);
                    //new nat - update status
                    this.fwRule.UpdateNATType(true, false, SNATType.Interface);
                    if (this.natBase.ASANatIF.ContainsKey(this.natTwice.MappedIF))
                    {
                        this.fwRule.listDstIntf.Clear();
                        this.fwRule.listDstIntf.Add(this.natBase.ASANatIF[this.natTwice.MappedIF].MappedName);
                    }

                    this.fwRule.strAutoGenComment = this.fwRule.strComment + " applied by " + this.natTwice.Comment;
                }
            }
            return ret;
        }

        /// <summary>
        /// Same flow as 1_4, reached when predicate 1_6 matched the source by name: full coverage
        /// edits the rule in place, and partial coverage inserts a clone with the computed sources.
        /// </summary>
        public bool ApplySourceContent_1_6(string package)
        {
            bool ret = this.TwiceNat_Policy_1_6();
            if (ret)
            {

                List<string> addrs = this.CalculateAddress(this.natTwice.SrcRealAddr, this.fwRule.listSrcAddr);
                if (TuningUtil.ListEqual(addrs, this.fwRule.listSrcAddr))
                {
                    if (this.natTwice.CentralNatItem == null)
                    {
                        this.natTwice.CentralNatItem = this.natTwice.GenerateCentralNat(this.natBase);
                    }
                    if (this.fwRule.listImpliedObject == null)
                    {
                        this.fwRule.listImpliedObject = new List<string>();
                    }
                    this.fwRule.listImpliedObject.AddRange(this.natTwice.CentralNatItem.NATIPPool);
                    this.fwRule.listImpliedObject.AddRange(this.natTwice.CentralNatItem.OrigAddr);
                    this.fwRule.listImpliedObject.AddRange(this.natTwice.CentralNatItem.DstAddr);
                    //new nat - update status
                    this.fwRule.UpdateNATType(true, false, SNATType.Interface);
                    if (this.natBase.ASANatIF.ContainsKey(this.natTwice.MappedIF))
                    {
                        this.fwRule.listDstIntf.Clear();
                        this.fwRule.listDstIntf.Add(this.natBase.ASANatIF[this.natTwice.MappedIF].MappedName);
                    }

                    this.fwRule.strAutoGenComment = this.fwRule.strComment + " applied by " + this.natTwice.Comment;
                }
                else
                {
                    PolicyOrg natpolicy = new PolicyOrg();
                    natpolicy = this.fwRule.Clone();
                    natpolicy.nNATType = 0;
                    natpolicy.listSrcAddr = addrs;
                    if (this.natTwice.CentralNatItem == null)
                    {
                        this.natTwice.CentralNatItem = this.natTwice.GenerateCentralNat(this.natBase);
                    }
                    if (natpolicy.listImpliedObject == null)
                    {
                        natpolicy.listImpliedObject = new List<string>();
                    }
                    natpolicy.listImpliedObject.AddRange(this.natTwice.CentralNatItem.NATIPPool);
                    natpolicy.listImpliedObject.AddRange(this.natTwice.CentralNatItem.OrigAddr);
                    natpolicy.listImpliedObject.AddRange(this.natTwice.CentralNatItem.DstAddr);
                    //new nat - update status
                    natpolicy.UpdateNATType(true, false, SNATType.Interface);

                    if (this.natBase.ASANatIF.ContainsKey(this.natTwice.MappedIF))
                    {
                        natpolicy.listDstIntf.Clear();
                        natpolicy.listDstIntf.Add(this.natBase.ASANatIF[this.natTwice.MappedIF].MappedName);
                    }

                    natpolicy.strComment = this.natTwice.Comment;
                    natpolicy.strAutoGenComment = this.natTwice.Comment;

                    this.InsertNatPolicy(package, this.fwRule.strOrigName, natpolicy);
                }
            }
            return ret;
        }

        public string GenerateVIP()
        {
            string name = "";
            try
            {
                
                List<string> mappedips = this.natBase._FWAddressCollections.GetRangeFormatAddress(this.natTwice.SrcMappedAddr);
                List<string> realips = this.natBase._FWAddressCollections.GetRangeFormatAddress(this.natTwice.SrcRealAddr);
                // Both address lists must resolve to at least one range before anything is built.
                if (realips.Count > 0 && mappedips.Count > 0)
                {
                    string strrealip = realips[0];
                    string[] strrealips = strrealip.Split('-');

                    // A malformed entry is only logged here, and execution continues to the code
                    // below.
                    if (strrealips.Length != 2)
                    {
                        ConverterManager.Instance.CurrentLogger.Error("Illegal translated destination address " + this.natTwice.SrcRealAddr + "\r\n");
                    }

                    // Only a single mapped range is turned into a VIP; with several ranges nothing
                    // is inserted and the name stays "".
                    if (mappedips.Count == 1)
                    {   //not support mapped address range list
                        string strmappedip = mappedips[0];
                        string[] strmappedips = strmappedip.Split('-');
                        if (strmappedips.Length != 2)
                        {
                            ConverterManager.Instance.CurrentLogger.Error("Illegal original destination address " + this.natTwice.SrcMappedAddr + "\r\n");
                        }

                        VIP tempvip = new VIP();
                        tempvip.Name = "vip-" + strmappedips[0];
                        tempvip.ExtIPStart = strmappedips[0];
                        tempvip.ExtIPEnd = strmappedips[1];
                        if (this.natBase.ASANatIF.ContainsKey(this.natTwice.MappedIF))
                        {
                            tempvip.ExtInterface = this.natBase.ASANatIF[this.natTwice.MappedIF].MappedName;
                        }
                        else
                        {
                            // Without a known mapped interface the VIP's external interface falls
                            // back to "any".
                            tempvip.ExtInterface = "any";
                        }
                        tempvip.MappedIPStart = strrealips[0];


                        // Port forwarding is added only when the service list is not empty and has
                        // no exact "ALL" entry. Only the first service, and then only its first
                        // range, is used.
                        if (!this.fwRule.listService.Contains("ALL") && this.fwRule.listService.Count > 0)
                        {
                            List<ServiceValueRange> ranges = this.natBase._FWServiceCollections.GetRangeFormatService(this.fwRule.listService[0]);
                            if (ranges.Count > 0)
                            {  //only use first range

                                ServiceValueRange range = ranges[0];
                                if (range.strType == "tcp" || range.strType == "udp")
                                {
                                    // The destination port range is reused unchanged on both the
                                    // external and mapped sides, so ports are not translated.
                                    string[] ports = range.strDstPortRange.Split('-');

                                    if (ports.Length == 2)
                                    { 
                                        tempvip.PortForward = "enable";
                                        tempvip.Protocol = range.strType;
                                        tempvip.ExtPortStart = ports[0];
                                        tempvip.ExtPortEnd = ports[1];
                                        tempvip.MappedPortStart = ports[0];
                                        tempvip.MappedPortEnd = ports[1];
                                        if (ports[0] == ports[1])
                                        {
                                            tempvip.Name = tempvip.Name + "_" + tempvip.ExtPortStart;
                                        }
                                        else
                                        {
                                            tempvip.Name = tempvip.Name + "_" + tempvip.ExtPortStart + "_" + tempvip.ExtPortEnd;
                                        }
                                    }

                                }

                            }
                        }

                        // The VIP is registered under its final name, including any port suffix.
                        natBase.InsertNatVIP(tempvip.Name, tempvip);
                        name = tempvip.Name;
                    }

                }
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
            return name;
        }


        /// <summary>
        /// Reverse-direction match: if CalculateAddress shows the NAT's real destination covers
        /// every policy source, the rule is pointed at the NAT's real interface, gets a generated
        /// VIP as an implied object, and has its destination replaced by the NAT's real source.
        /// Otherwise nothing changes, but true is still returned.
        /// </summary>
        public bool ApplySourceContent_2_1(string package)
        {
            bool ret = this.TwiceNat_Policy_2_1();
            if (ret)
            {

                List<string> addrs = this.CalculateAddress(this.natTwice.DstRealAddr, this.fwRule.listSrcAddr);

                if (TuningUtil.ListEqual(addrs, this.fwRule.listSrcAddr))
                {
                    // The destination interface uses RealIF, the opposite of the forward paths,
                    // which use MappedIF.
                    if (this.natBase.ASANatIF.ContainsKey(this.natTwice.RealIF))
                    {
                        this.fwRule.listDstIntf.Clear(); ;
                        this.fwRule.listDstIntf.Add(this.natBase.ASANatIF[this.natTwice.RealIF].MappedName);
                    }

                    string vipnames = this.GenerateVIP();
                    if(this.fwRule.listImpliedObject == null)
                    {
                        this.fwRule.listImpliedObject = new List<string>();
                    }
                    this.fwRule.listImpliedObject.Add(vipnames);
                    // The destination becomes the real source name, replacing whatever the rule
                    // listed before.
                    this.fwRule.listDstAddr.Clear();
                    this.fwRule.listDstAddr.Add(this.natTwice.SrcRealAddr);

                    this.fwRule.strAutoGenComment = this.fwRule.strComment + " applied by " + this.natTwice.Comment;
                }
            }
            return ret;
        }


        /// <summary>
        /// Like 2_1, but with no coverage check, because the NAT has no real destination to compare
        /// against the policy sources; a match always rewrites the rule's interface, implied
        /// objects and destination.
        /// </summary>
        public bool ApplySourceContent_2_2(string package)
        {
            bool ret = this.TwiceNat_Policy_2_2();
            if (ret)
            {

                // The interface is left untouched when RealIF has no ASANatIF entry.
                if (this.natBase.ASANatIF.ContainsKey(this.natTwice.RealIF))
                {
                    this.fwRule.listDstIntf.Clear(); ;
                    this.fwRule.listDstIntf.Add(this.natBase.ASANatIF[this.natTwice.RealIF].MappedName);
                }

                string vipnames = this.GenerateVIP();
                if (this.fwRule.listImpliedObject == null)
                {
                    this.fwRule.listImpliedObject = new List<string>();
                }
                this.fwRule.listImpliedObject.Add(vipnames);
                this.fwRule.listDstAddr.Clear();
                this.fwRule.listDstAddr.Add(this.natTwice.SrcRealAddr);

                this.fwRule.strAutoGenComment = this.fwRule.strComment + " applied by " + this.natTwice.Comment;
            }
            return ret;
        }


        public List<PolicyOrg> ApplyTwiceNatByRuleSet(string package)
        {
            // Runs the Apply methods in the same order as CheckOverlap and returns listNatPolicy
            // after the first one whose predicate holds, even if that method changed nothing (1_2
            // with no overlap, 1_5, 2_1). Here 1_1 and 1_2 are tried whatever natMergeDepth is,
            // and the rest only at Content depth.
            try
            {
                //Source/Desitination NAT Interface-based : Source Exact
                bool ret = ApplySourceExact_1_1(package);
                if (ret)
                {
                    return this.listNatPolicy;
                }

                ret = ApplySourcePartial_1_2(package);
                if (ret)
                {
                    return this.listNatPolicy;
                }

                //Source/Destination NAT Interface-based : Source Content
                if (this.natMergeDepth == NATMergeDepth.Content)
                {
                    // Content-based forward matches come first, then the two reverse ones, so a
                    // rule matched in the forward direction is never also given a VIP.
                    ret = ApplySourceContent_1_3(package);
                    if (ret)
                    {
                        return this.listNatPolicy;
                    }

                    ret = ApplySourceContent_1_4(package);
                    if (ret)
                    {
                        return this.listNatPolicy;
                    }

                    // 1_5 returns true on any predicate hit, so a rule failing its index test
                    // still ends the search here.
                    ret = ApplySourceContent_1_5(package);
                    if (ret)
                    {
                        return this.listNatPolicy;
                    }

                    ret = ApplySourceContent_1_6(package);
                    if (ret)
                    {
                        return this.listNatPolicy;
                    }

                    //reverse policy
                    ret = ApplySourceContent_2_1(package);
                    if (ret)
                    {
                        return this.listNatPolicy;
                    }

                    ret = ApplySourceContent_2_2(package);
                    if (ret)
                    {
                        return this.listNatPolicy;
                    }
                }


            }
            catch (Exception e)
            {
                // The exception is logged and rethrown, so listNatPolicy is returned only on
                // normal completion.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }



            // Reached when no predicate matched, in which case fwRule and listNatPolicy are
            // unchanged by this call.
            return this.listNatPolicy;
        }

    }
}
