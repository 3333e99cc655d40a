/*
 * Rewrites one firewall policy against one Checkpoint host static NAT object, replacing or
 * supplementing its destination or source with a "vip-" object named after that NAT object. The
 * constructor binds the rule, the NAT object and the merge depth taken from the Checkpoint tuning
 * base. CheckOverlap uses the private match predicates to tell whether the rule touches the NAT
 * object at all. ApplyHostNatByRuleSet then tries the four Apply methods in a fixed order and
 * stops at the first that changes something. Changes land either on the rule itself or on cloned
 * policies handed to InsertNatPolicy.
 */
using System.Collections.Generic;

namespace DalneTec.Model.Tuning
{
    public class CKPHostStaticNatHelper : CKPStaticNatHelper
    {
        public CKPHostStaticNatHelper(CKPStaticNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natStatic = nat;
            fwRule = policy;

            // Base must be a NATTuningCheckpoint; otherwise the cast gives null and the merge
            // depth lookup on the next line throws.
            natBase = Base as NATTuningCheckpoint;

            listNatPolicy = new List<PolicyOrg>();

            natMergeDepth = natBase.CKPNatMergeDepth[NATType.CheckpointStaticHost];

            // Keeps a separate copy of the source list before any Apply method edits it, so the
            // pre-NAT sources stay available; an already filled list is left alone.
            if (fwRule.listOrigSrcAddr.Count == 0)
            {
                fwRule.listOrigSrcAddr = new List<string>(fwRule.listSrcAddr);
            }
        }

        //destination is also equal nat static
        private bool HostStaticNat_Policy_1_1()
        {
            if (fwRule.listDstAddr.Contains(natStatic.ObjectName))
            {
                return true;
            }
            return false;
        }

        //destination is subset of nat static, address group
        private bool HostStaticNat_Policy_1_2()
        {
            if (CheckAddressName(natStatic.ObjectName, fwRule.listDstAddr))
            {
                return true;
            }
            return false;
        }

        //destination is subset of nat static by content
        private bool HostStaticNat_Policy_1_3()
        {
            if (CheckAddressContent(natStatic.ObjectName, fwRule.listDstAddr))
            {
                return true;
            }
            return false;
        }

        //destination is subset of nat static, address any
        private bool HostStaticNat_Policy_1_4()
        {
            if (fwRule.listDstAddr.Contains("all"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        //as source, source is also equal nat static
        private bool HostStaticNat_Policy_2_1()
        {
            if (fwRule.listSrcAddr.Contains(natStatic.ObjectName))
            {
                return true;
            }
            return false;
        }

        //as source, source is also subset of nat static, address group
        private bool HostStaticNat_Policy_2_2()
        {
            if (CheckAddressName(natStatic.ObjectName, fwRule.listSrcAddr))
            {
                return true;
            }
            return false;
        }

        //as source, source is also subset of nat static by content
        private bool HostStaticNat_Policy_2_3()
        {
            if (CheckAddressContent(natStatic.ObjectName, fwRule.listSrcAddr))
            {
                return true;
            }
            return false;
        }

        //as source, source is address any
        private bool HostStaticNat_Policy_2_4()
        {
            if (fwRule.listSrcAddr.Contains("all"))
            {
                if (ConverterManager.Instance.CurrentConvertJob.RestrictedAddressMatch)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Off always reports no overlap. Name runs the exact and name-based checks for destination
        /// and then source; Content adds the content-based and "all" checks to each side. A depth
        /// that is none of these also yields false.
        /// </summary>
        public override bool CheckOverlap()
        {
            if (natMergeDepth == NATMergeDepth.Off)
            {
                return false;
            }

            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                if (HostStaticNat_Policy_1_1())
                {
                    return true;
                }

                if (HostStaticNat_Policy_1_2())
                {
                    return true;
                }

                if (natMergeDepth == NATMergeDepth.Content)
                {
                    if (HostStaticNat_Policy_1_3())
                    {
                        return true;
                    }

                    if (HostStaticNat_Policy_1_4())
                    {
                        return true;
                    }
                }

                if (HostStaticNat_Policy_2_1())
                {
                    return true;
                }

                if (HostStaticNat_Policy_2_2())
                {
                    return true;
                }

                if (natMergeDepth == NATMergeDepth.Content)
                {
                    if (HostStaticNat_Policy_2_3())
                    {
                        return true;
                    }

                    if (HostStaticNat_Policy_2_4())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Handles a destination that names the NAT object directly. With central NAT the rule only
        /// gains the vip name in its implied objects. Otherwise a single destination is swapped in
        /// place, an all-static destination list has the object replaced, and any other mix is
        /// split into a new policy.
        /// </summary>
        public bool ApplyDestinationExactly(string package)
        {
            if (HostStaticNat_Policy_1_1())
            {
                // For a NAT object "web01" the name becomes "vip-web01"; every Apply method builds
                // it the same way.
                string ipPoolName = "vip-" + natStatic.ObjectName;

                if (UseCentralNat)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }

                    fwRule.listImpliedObject.Add(ipPoolName);

                    return true;
                }
                else
                {
                    // A lone destination must be the NAT object itself, since
                    // HostStaticNat_Policy_1_1 matched, so it can be overwritten without touching
                    // other entries.
                    if (fwRule.listDstAddr.Count == 1)
                    {
                        fwRule.listDstAddr[0] = ipPoolName;
                        // The destination interfaces follow the NAT object's associated interface
                        // rather than the rule's old ones.
                        fwRule.listDstIntf = natBase._FWAddressCollections.GetAssociatedIntf(natStatic.ObjectName);
                        return true;
                    }
                    else if (fwRule.bDstAllStatic)
                    {
                        fwRule.listDstAddr.Remove(natStatic.ObjectName);
                        fwRule.listDstAddr.Add(ipPoolName);
                        fwRule.listDstIntf = natBase._FWAddressCollections.GetAssociatedIntf(natStatic.ObjectName);
                        fwRule.bRevised = true;
                        return true;
                    }
                    else
                    {
                        // Mixed destinations, e.g. [web01, db02]: the clone gets only vip-web01
                        // and the original keeps [db02], so neither rule covers traffic it did not
                        // cover before.
                        PolicyOrg policy = new PolicyOrg();
                        // The clone starts from the full rule, so sources, services and other
                        // settings carry over unchanged.
                        policy = fwRule.Clone();

                        // Pool names are reset so the clone does not carry the original rule's
                        // pools.
                        policy.listPoolName = new List<string>();

                        policy.listDstAddr.Clear();
                        policy.listDstAddr.Add(ipPoolName);
                        policy.listDstIntf = natBase._FWAddressCollections.GetAssociatedIntf(natStatic.ObjectName);
                        policy.strComment = natStatic.Comment;

                        if (!string.IsNullOrEmpty(natStatic.AutoGenComment))
                        {
                            policy.strAutoGenComment = natStatic.AutoGenComment;

                            // The generated comment list is replaced only when the clone already
                            // has one; a null list stays null.
                            if (policy.listGenComment != null)
                            {
                                policy.listGenComment.Clear();
                                policy.listGenComment.Add(policy.strAutoGenComment);
                            }
                        }

                        InsertNatPolicy(package, fwRule.strOrigName, policy);

                        // The original loses the NAT object from its destinations and is flagged
                        // as revised.
                        if (fwRule.listDstAddr.Contains(natStatic.ObjectName))
                        {
                            fwRule.listDstAddr.Remove(natStatic.ObjectName);
                            fwRule.bRevised = true;
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Handles a destination that only reaches the NAT object through a name-based subset
        /// check. Central NAT again just adds the vip to implied objects. Otherwise a clone aimed
        /// at the vip is inserted, while the original rule's destination list is left as it was.
        /// </summary>
        public bool ApplyDestinationPartially(string package)
        {
            if (HostStaticNat_Policy_1_2())
            {
                string ipPoolName = "vip-" + natStatic.ObjectName;

                if (UseCentralNat)
                {
                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }
                    fwRule.listImpliedObject.Add(ipPoolName);
                }
                else
                {
                    // This clone keeps the original rule's destination interfaces, because
                    // listDstIntf is not reassigned here.
                    PolicyOrg policy = new PolicyOrg();
                    policy = fwRule.Clone();

                    policy.listPoolName = new List<string>();

                    policy.listDstAddr.Clear();
                    policy.listDstAddr.Add(ipPoolName);
                    policy.strComment = natStatic.Comment;

                    if (!string.IsNullOrEmpty(natStatic.AutoGenComment))
                    {
                        policy.strAutoGenComment = natStatic.AutoGenComment;

                        if (policy.listGenComment != null)
                        {
                            policy.listGenComment.Clear();
                            policy.listGenComment.Add(policy.strAutoGenComment);
                        }
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, policy);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles a source that names the NAT object directly; the rule or its clone is switched
        /// to interface source NAT and gets the vip as an implied object.
        /// </summary>
        public bool ApplySourceExactly(string package)
        {
            if (HostStaticNat_Policy_2_1())
            {
                string ipPoolName = "vip-" + natStatic.ObjectName;

                // With a single source the rule itself is converted and nothing is cloned.
                if (fwRule.listSrcAddr.Count == 1)
                {
                    fwRule.UpdateNATType(true, false, SNATType.Interface);

                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }

                    fwRule.listImpliedObject.Add(ipPoolName);

                    if (fwRule.strAutoGenComment.Contains("applied by"))
                    {
                        fwRule.strAutoGenComment += " and " + natStatic.AutoGenComment;
                    }
                    else
                    {
                        fwRule.strAutoGenComment += " applied by " + natStatic.AutoGenComment;
                    }
                }
                else
                {
                    // With several sources, e.g. [web01, lan], the clone's source is narrowed to
                    // web01 alone and converted, and the original keeps [lan] without NAT.
                    PolicyOrg policy = new PolicyOrg();
                    policy = fwRule.Clone();
                    policy.listPoolName = new List<string>();
                    policy.listSrcAddr.Clear();
                    policy.listSrcAddr.Add(natStatic.ObjectName);
                    policy.UpdateNATType(true, false, SNATType.Interface);

                    if (policy.listImpliedObject == null)
                    {
                        policy.listImpliedObject = new List<string>();
                    }
                    policy.listImpliedObject.Add(ipPoolName);

                    policy.strComment = natStatic.Comment;

                    if (!string.IsNullOrEmpty(natStatic.AutoGenComment))
                    {
                        policy.strAutoGenComment = natStatic.AutoGenComment;

                        if (policy.listGenComment != null)
                        {
                            policy.listGenComment.Clear();
                            policy.listGenComment.Add(policy.strAutoGenComment);
                        }
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, policy);

                    if (fwRule.listSrcAddr.Contains(natStatic.ObjectName))
                    {
                        fwRule.listSrcAddr.Remove(natStatic.ObjectName);
                        fwRule.bRevised = true;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Mirrors ApplySourceExactly but is triggered by the name-based subset check. With several
        /// sources the clone is converted and inserted, and the original's sources are not trimmed.
        /// </summary>
        public bool ApplySourcePartially(string package)
        {
            if (HostStaticNat_Policy_2_2())
            {
                string ipPoolName = "vip-" + natStatic.ObjectName;

                // A single matching source lets the rule itself be converted, exactly as in the
                // exact-source case.
                if (fwRule.listSrcAddr.Count == 1)
                {
                    fwRule.UpdateNATType(true, false, SNATType.Interface);

                    if (fwRule.listImpliedObject == null)
                    {
                        fwRule.listImpliedObject = new List<string>();
                    }

                    fwRule.listImpliedObject.Add(ipPoolName);
                    
                    if (fwRule.strAutoGenComment.Contains("applied by"))
                    {
                        fwRule.strAutoGenComment += " and " + natStatic.AutoGenComment;
                    }
                    else
                    {
                        fwRule.strAutoGenComment += " applied by " + natStatic.AutoGenComment;
                    }
                }
                else
                {
                    PolicyOrg policy = new PolicyOrg();
                    policy = fwRule.Clone();
                    policy.listPoolName = new List<string>();
                    policy.listSrcAddr.Clear();
                    // The clone's source is the NAT object itself rather than whichever source
                    // entry matched it.
                    policy.listSrcAddr.Add(natStatic.ObjectName);
                    policy.UpdateNATType(true, false, SNATType.Interface);

                    if (policy.listImpliedObject == null)
                    {
                        policy.listImpliedObject = new List<string>();
                    }
                    policy.listImpliedObject.Add(ipPoolName);

                    policy.strComment = natStatic.Comment;

                    if (!string.IsNullOrEmpty(natStatic.AutoGenComment))
                    {
                        policy.strAutoGenComment = natStatic.AutoGenComment;

                        if (policy.listGenComment != null)
                        {
                            policy.listGenComment.Clear();
                            policy.listGenComment.Add(policy.strAutoGenComment);
                        }
                    }

                    InsertNatPolicy(package, fwRule.strOrigName, policy);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// The order is destination exact, source exact, destination partial, then source partial,
        /// and only the first match is applied, so a rule is rewritten for at most one side. Only
        /// the name-level predicates are used here; the content and "all" matches that CheckOverlap
        /// accepts at Content depth never trigger a rewrite.
        /// </summary>
        public List<PolicyOrg> ApplyHostNatByRuleSet(string package)
        {
            if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
            {
                if (ApplyDestinationExactly(package))
                {
                    return listNatPolicy;
                }

                if (ApplySourceExactly(package))
                {
                    return listNatPolicy;
                }

                if (ApplyDestinationPartially(package))
                {
                    return listNatPolicy;
                }

                if (ApplySourcePartially(package))
                {
                    return listNatPolicy;
                }
            }

            // listNatPolicy is returned whether or not any step applied, including at Off depth.
            return listNatPolicy;
        }
    }
}
