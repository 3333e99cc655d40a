/*
 * Decides whether a NAT rule overlaps a firewall policy and builds policies derived from that
 * pairing. Subclasses implement CheckOverlap, presumably from the zone, address and service checks
 * here. Those checks compare fields of natRule with fields of fwRule, resolving names through
 * natBase lookups and its geography address book. Address strings in IP or CIDR form are first
 * turned into named address objects registered in natBase. InsertNatPolicy stamps a policy and
 * appends it to listNatPolicy, and ApplyRuleNat_Service narrows that policy's services; natRule,
 * fwRule, natBase and listNatPolicy must be set first, since no method here checks them for null.
 */
using DalneTec.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    public abstract class PARuleNatHelper
    {
        /// <summary>
        /// The NAT rule whose zones, addresses and service are compared and copied into generated
        /// policies.
        /// </summary>
        public PARuleNat natRule;
        /// <summary>
        /// The firewall policy the NAT rule is compared against; its name and service list are read
        /// directly.
        /// </summary>
        public PolicyOrg fwRule;

        /// <summary>
        /// Supplies name and content comparisons, flattened services, the geography address book,
        /// address registration and the nSeq counter used for generated policy names.
        /// </summary>
        public NATTuningPAN natBase;
        /// <summary>
        /// Receives every policy stamped by InsertNatPolicy, in insertion order.
        /// </summary>
        public List<PolicyOrg> listNatPolicy;
        public NATMergeDepth natMergeDepth;


        /// <summary>
        /// Each subclass decides how the checks below combine into a single overlap verdict.
        /// </summary>
        public abstract bool CheckOverlap();



        /// <summary>
        /// Builds the text "&lt;NAT rule name&gt; apply to firewall rule &lt;policy name&gt;" from
        /// the two rules' names.
        /// </summary>
        public string GetAutoGenComment()
        {
            string comment = natRule.RuleName + " apply to firewall rule " + fwRule.strName;

            return comment;
        }

        public bool CheckZoneListOverlap(List<string> listPolicyZone, List<string> listNatZone)
        {
            // An empty list never overlaps, even when the other list is "any".
            if (listPolicyZone.Count == 0 || listNatZone.Count == 0)
            {
                return false;
            }

            // "any" is a wildcard only as the sole entry; in ["any","trust"] against ["untrust"]
            // it is compared literally, so the result is false.
            if (listPolicyZone.Count == 1 && listPolicyZone[0].CompareTo("any") == 0)
            {
                return true;
            }

            if (listNatZone.Count == 1 && listNatZone[0].CompareTo("any") == 0)
            {
                return true;
            }

            foreach (string policyzone in listPolicyZone)
            {
                foreach (string natzone in listNatZone)
                {
                    // Plain ordinal equality after skipping null or empty entries; the first
                    // shared zone ends the search.
                    if (!string.IsNullOrEmpty(policyzone) && !string.IsNullOrEmpty(natzone) && natzone == policyzone)
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        public bool CheckFromZone(List<string> listPolicyFrom)
        {
            // Matches the policy's source zones against the NAT rule's From list; the test is
            // symmetric, so argument order does not change the result.
            if (CheckZoneListOverlap(listPolicyFrom, natRule.From))
            {
                return true;
            }

            return false;
        }

        public bool CheckToZone(List<string> listPolicyTo)
        {

            if (CheckZoneListOverlap(listPolicyTo, natRule.To))
            {
                return true;
            }

            return false;
        }

        public List<string> GenerateServiceList( string natServ )
        {
            List<string> listServ = new List<string>();
            // Splits on single spaces only, so "a  b" yields "a", "", "b" and the empty entry is
            // kept.
            string[] service = natServ.Split( ' ' );

      foreach( string s in service )
      {
        listServ.Add( s );
      }
      return listServ;
        }

        /// <summary>
        /// this function never return null
        /// </summary>
        /// <param name="strAddr"></param>
        /// <returns></returns>
        public string GenerateAddressIP(string strAddr)
        {
            // Input without a slash is treated as a host, input with one slash as CIDR; any other
            // shape, an invalid IP or a mask outside 0 to 32 falls through to the empty string.
            string[] ipmask = strAddr.Split('/');

            if (ipmask.Length == 1)
            {
                // An empty input splits to one empty piece, which this check rejects, so it
                // returns "".
                if (!string.IsNullOrEmpty(strAddr) && TuningUtil.IsIPAddress(strAddr))
                {
                    Address address = new Address();
                    address.Name = "h-" + strAddr;
                    address.IP = strAddr;
                    address.Netmask = "255.255.255.255";
                    // Registers the object in natBase under its generated name, so callers receive
                    // a name that natBase can resolve.
                    natBase.InsertNatAddressIP(address.Name, address);
                    return address.Name;
                }
            }
            else if (ipmask.Length == 2)
            {
                int masklen = Convert.ToInt32(ipmask[1]);
                if(TuningUtil.IsIPAddress(ipmask[0]) && 
                    masklen >= 0 && masklen <= 32)
                {
                    if (masklen == 32)  // it will be treated as host IP for some vendors
                    {
                        Address addressHost = new Address();
                        addressHost.Name = "h-" + ipmask[0];
                        addressHost.IP = ipmask[0];
                        addressHost.Netmask = "255.255.255.255";
                        natBase.InsertNatAddressIP(addressHost.Name, addressHost);
                        return addressHost.Name;
                    }
                    else if (masklen == 0 && ipmask[0].Equals("0.0.0.0"))
                    {
                        return "all";
                    }

                    Address addressSubnet = new Address();
                    addressSubnet.Name = "n-" + ipmask[0] + "_" + Convert.ToString(masklen);
                    addressSubnet.IP = ipmask[0];
                    addressSubnet.Netmask = TuningUtil.LenToMask(masklen);

                    natBase.InsertNatAddressIP(addressSubnet.Name, addressSubnet);
                    return addressSubnet.Name;
                }
            }
            return "";
        }

        public List<string> GenerateAddressIPList(List<string> AddrList)
        {
            List<string> listAddr = new List<string>();

            foreach (string addr in AddrList)
            {
                // Entries for which CheckPKConstrain returns true are converted only when they
                // parse as an IP or subnet and are otherwise dropped; all other entries pass
                // through unchanged as names.
                if (natBase._FWAddressCollections.CheckPKConstrain(addr))
                {
                    if (TuningUtil.IsSubnet(addr) || TuningUtil.IsIPAddress(addr))
                    {
                        string address = GenerateAddressIP(addr);
                        listAddr.Add(address);
                    }
                }
                else
                {
                    listAddr.Add(addr);
                }
            }

            return listAddr;
        }

        public bool CheckAddressName(List<string> natAddressList, List<string> fwAddressList)
        {
            try
            {
                // Conversion registers address objects in natBase as a side effect, even when no
                // match is found.
                List<string> listAddr = GenerateAddressIPList(natAddressList);

                foreach (string natAddr in listAddr)
                {
                    if (!string.IsNullOrEmpty(natAddr))
                    {
                        foreach (string fwAddr in fwAddressList)
                        {
                            if (!string.IsNullOrEmpty(fwAddr))
                            {
                                // Tries an exact name match first, then natBase's name comparison,
                                // then every member of a geography entry with the same key; the
                                // first hit returns true.
                                if (fwAddr.Equals(natAddr))
                                {
                                    return true;
                                }

                                if (natBase.CheckAddressName(natAddr, fwAddr))
                                {
                                    return true;
                                }

                                if (natBase.GeographyAddressBook.ContainsKey(fwAddr))
                                {
                                    foreach (string addr in natBase.GeographyAddressBook[fwAddr])
                                    {
                                        if (natBase.CheckAddressName(natAddr, addr))
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Logs the message before rethrowing, so the caller still sees the failure.
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
            return false;
        }

        public bool CheckAddressContent(List<string> natAddressList, List<string> fwAddressList)
        {
            try
            {
                // Same order as CheckAddressName except there is no literal equality test, and the
                // direct comparison uses natBase.CheckAddressContent.
                List<string> listAddr = GenerateAddressIPList(natAddressList);
                foreach (string natAddr in listAddr)
                {
                    if (!string.IsNullOrEmpty(natAddr))
                    {
                        foreach (string fwAddr in fwAddressList)
                        {
                            if (!string.IsNullOrEmpty(fwAddr))
                            {
                                if (natBase.CheckAddressContent(natAddr, fwAddr))
                                {
                                    return true;
                                }

                                if (natBase.GeographyAddressBook.ContainsKey(fwAddr))
                                {
                                    foreach (string addr in natBase.GeographyAddressBook[fwAddr])
                                    {
                                        // Geography members are compared by name here, not by
                                        // content.
                                        if (natBase.CheckAddressName(natAddr, addr))
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
            return false;
        }

        public bool CheckGeographyName(List<string> fwRuleAddressList, List<string> GeographyAddressKey)
        {
            try
            {
                // True as soon as any non-empty geography key appears verbatim in the firewall
                // rule's address list; no lookups through natBase are made.
                foreach (string geography in GeographyAddressKey)
                {
                    if (!string.IsNullOrEmpty(geography))
                    {
                        foreach (string addr in fwRuleAddressList)
                        {
                            if (!string.IsNullOrEmpty(addr))
                            {
                                if (addr.Equals(geography))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
            return false;
        }
    
        public bool CheckServiceName()
        {
            try
            {
                // natRule.Service is one name, compared first literally and then through natBase
                // with each non-empty firewall service.
                foreach (string fwService in fwRule.listService)
                {
                    if (!string.IsNullOrEmpty(fwService))
                    {
                        if (fwService.Equals(natRule.Service))
                        {
                            return true;
                        }
                     
                        if (natBase.CheckServiceName(natRule.Service, fwService))
                        {
                            return true;
                        }
                    } 
                }
            }
            catch (System.Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
            return false;
        }

        public bool CheckServiceContent()
        {
            try
            {
                foreach (string fwService in fwRule.listService)
                {
                    if (!string.IsNullOrEmpty(fwService))
                    {
                        if (fwService.Equals(natRule.Service))
                        {
                            return true;
                        }

                        // Uses natBase's content comparison where CheckServiceName uses its name
                        // comparison.
                        if (natBase.CheckServiceContent(natRule.Service, fwService))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
                throw ex;
            }
            return false;
        }

        /// <summary>
        /// The package and strPolicyToken arguments do not affect what is stored.
        /// </summary>
        public void InsertNatPolicy(string package, string strPolicyToken, PolicyOrg natpolicy)
        {
            // Post-increment gives the current nSeq as the name and then advances it, so two
            // inserts starting at 7 are named "7" and "8".
            natpolicy.strName = Convert.ToString(natBase.nSeq++);
            natpolicy.strOriginal = "nat rule";
            // nNatIndex and NATTag link the generated policy back to its NAT rule, while nIndex is
            // reset to 0.
            natpolicy.nNatIndex = natRule.nIndex;
            natpolicy.nIndex = 0;
            natpolicy.NATTag = natRule;

            listNatPolicy.Add( natpolicy );
        }

        public void ApplyRuleNat_Service(PolicyOrg natpolicy )
        {
            // Either the NAT service covers everything or the firewall rule already has exactly
            // that service, so natpolicy keeps its services.
            if (natRule.Service == "any" ||
                (fwRule.listService.Count == 1 && fwRule.listService[0] == natRule.Service ))
            {
                return;
            }

            // The firewall rule covers the NAT service, so the policy's services become just the
            // NAT service.
            if (fwRule.listService.Contains("any") || 
                fwRule.listService.Contains(natRule.Service))
            {
                natpolicy.listService.Clear();
                natpolicy.listService.Add(natRule.Service);
                return;
            }

            List<string> listFWServ = new List<string>();

            // Expands every firewall service into its members so that groups can be compared item
            // by item.
            foreach (string serv in fwRule.listService)
            {
                List<string> result = natBase._FWServiceCollections.FlatService(serv);
                listFWServ.AddRange(result);
            }

            List<string> listNATServ = natBase._FWServiceCollections.FlatService(natRule.Service);
            List<string> listcontain = TuningUtil.GetListNameOverlap(listFWServ, listNATServ);

            // If the shared members equal the NAT service's members, the NAT service name stands
            // in for them; for example, firewall "web" flattening to http and https and NAT "grp"
            // flattening to http gives overlap http, so the policy gets "grp".
            if ( TuningUtil.ListEqual(listNATServ, listcontain))  /**just copy NAT service**/
            {
                natpolicy.listService.Clear();
                natpolicy.listService.Add(natRule.Service) ;
                return;
            }

            // The policy takes the shared member list itself only when the firewall services are
            // not fully within the overlap; if they are, natpolicy keeps its services.
            if (!TuningUtil.ListEqual(listFWServ, listcontain))  /** need to merge **/
            {
                natpolicy.listService = listcontain;
                return;
            }

        }

    }
}
