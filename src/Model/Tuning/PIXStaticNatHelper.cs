/*
 * Abstract base for PIX static NAT helpers. It holds the static NAT, the firewall rule, the PIX
 * tuning context, a result list and the merge depth. It also offers address and service overlap
 * checks for subclasses to use in their own CheckOverlap.
 */
using System;
using System.Collections.Generic;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public abstract class PIXStaticNatHelper
    {
        public CiscoPIXStaticNat natStatic;
        public PolicyOrg fwRule;
        public NATTuningCiscoPIX natBase;
        public List<PolicyOrg> listNatPolicy;

        public NATMergeDepth natMergeDepth;

        public abstract bool CheckOverlap();

        public PIXStaticNatHelper(CiscoPIXStaticNat nat, PolicyOrg policy, NATTuningBase Base)
        {
            natStatic = nat;
            fwRule = policy;
            // Because the cast uses "as", natBase is null when Base is any other NATTuningBase
            // type.
            natBase = Base as NATTuningCiscoPIX;
            listNatPolicy = new List<PolicyOrg>();
        }

        /// <summary>
        /// Returns true on the first non-empty rule address that equals natAddress as a string, or
        /// that natBase.CheckAddressName accepts. An empty list gives false, and exceptions are
        /// logged before being rethrown.
        /// </summary>
        public bool CheckAddressName(string natAddress, List<string> fwAddress)
        {
            try
            {
                foreach (string addressName in fwAddress)
                {
                    if (!string.IsNullOrEmpty(addressName))
                    {
                        if (addressName.Equals(natAddress))
                            return true;

                        if (natBase.CheckAddressName(natAddress, addressName))
                            return true;
                    }
                }
            }
            catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }

            return false;
        }

        /// <summary>
        /// Works like CheckAddressName but skips the direct string comparison and relies only on
        /// natBase's content comparison.
        /// </summary>
        public bool CheckAddressContent(string natAddress, List<string> fwAddress)
        {
            try
            {
                foreach (string addressName in fwAddress)
                {
                    if (!string.IsNullOrEmpty(addressName))
                    {
                        if (natBase.CheckAddressContent(natAddress, addressName))
                            return true;
                    }

                }
            } catch (Exception e)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + e.Message);
                throw e;
            }
         
            return false;
        }

        /// <summary>
        /// A NAT service of type "ip", or a policy service of "ANY" or "ALL", matches at once.
        /// Otherwise the two sides are compared as range lists; the natBase parameter, not the
        /// field, supplies the service collections.
        /// </summary>
        public bool CheckServiceOverlap(ServiceValueRange NatService, string PolicyService, NATTuningBase natBase)
        {
            if (NatService.strType.Equals("ip") || PolicyService == "ANY" || PolicyService == "ALL")
                return true;

            List<ServiceValueRange> items1 = new List<ServiceValueRange>() { NatService };
            List<ServiceValueRange> items2 = natBase._FWServiceCollections.GetRangeFormatService(PolicyService);

            // A service that yields no ranges from the collection falls back to the built-in
            // default service table, if that table holds its name.
            if (items2.Count == 0)
            {
                if (natBase._FWServiceCollections.DefaultService.ContainsKey(PolicyService))
                {
                    items2 = natBase._FWServiceCollections.DefaultService[PolicyService];
                }
            }

            // A policy service found in neither table leaves items2 empty, so the method returns
            // false.
            if (items1.Count > 0 && items2.Count > 0)
            {
                int count = TuningUtil.CheckListServiceOverlap(items1, items2);
                if (count > 0)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
