/*
 * Combines four service collections (TCP/UDP, ICMP, other-protocol and groups) behind one object,
 * along with two built-in tables: predefined service names with their ranges, and
 * protocol-and-port keys mapped back to those names. Most operations fan out to the collections in
 * a fixed order, TUC, ICMPC, OTHERC, then GROUPC, and the group collection is handed the other
 * three whenever it must resolve members. Name lookups try each source in turn and stop at the
 * first hit, falling back to the predefined table. Group membership edits and deletions are
 * followed by pushing that group into the three member collections. The constructor builds both
 * tables before any lookup can run.
 */
using System;
using System.Collections.Generic;
using NLog;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Implements the group-object collection interface by routing each request to one of the four
    /// collections, chosen either by the object's runtime type or by a type-name string. The
    /// strings are "ServiceTCPUDP", "ServiceICMP", "ServiceProtocol" and "ServiceGroup", and
    /// "ServiceProtocol" is the one that selects the collection of ServiceOther objects.
    /// </summary>
    public class ServiceALL: BaseALLCollection, IFWGroupObjectCollection
    {
        /// <summary>
        /// TCP and UDP services; visited first in each fan-out and lookup here, so when
        /// GetRangeFormatService or FlatService find a name in this collection, the later
        /// collections and the predefined table are not consulted for it.
        /// </summary>
        public ServiceTCPUDPCollection TUC { get; set; }
        public ServiceICMPCollection ICMPC { get; set; }
        public ServiceOtherCollection OTHERC { get; set; }
        /// <summary>
        /// Group collection, visited last among the four collections; its UpdatePolicyReference,
        /// GetRange and FlatService calls receive the three member collections as arguments, and
        /// the last two also receive DefaultService.
        /// </summary>
        public ServiceGroupCollection GROUPC { get; set; }
        /// <summary>
        /// Predefined services keyed by name, each with one or more ranges, built by
        /// SetGarletoDefaultService. Keys use the dictionary's default case-sensitive string
        /// comparison, so "NetMeeting" matches only with that exact casing. The setter is public,
        /// so replacing this dictionary after construction changes what every lookup in this class
        /// sees.
        /// </summary>
        public Dictionary<string, List<ServiceValueRange>> DefaultService { get; set; }
        /// <summary>
        /// Maps a key such as "TCP-80" or "TCP-UDP-53" to a predefined service name;
        /// GetPreDefineService reads it. Some keys are assigned twice in the builder, and the later
        /// assignment is the one kept.
        /// </summary>
        public Dictionary<string, string> RevertDefaultService { get; set; }

        /// <summary>
        /// Stores the four collections exactly as passed, with no null check, then builds both
        /// predefined tables. Each builder allocates a new dictionary, so two instances never share
        /// tables.
        /// </summary>
        public ServiceALL(ServiceTCPUDPCollection i, ServiceICMPCollection r, ServiceOtherCollection d, ServiceGroupCollection g)
        {
            TUC = i;
            ICMPC = r;
            OTHERC = d;
            GROUPC = g;
            // DefaultService must exist before any lookup: FindUndefinedObject,
            // GetRangeFormatService, GetGarletoDefaultService and FlatService all index it, and
            // SetGarletoDefaultService is what allocates it.
            SetGarletoDefaultService();
            SetRevertGarletoDefaultService();
        }

        /// <summary>
        /// A key passes only when all four collections return true; &amp;&amp; short-circuits, so
        /// collections after the first false are not asked. FindUndefinedObject and FlatService
        /// treat a false result as the name being defined in that collection.
        /// </summary>
        public bool CheckPKConstrain(string key)
        {
            return (TUC.CheckPKConstrain(key) && ICMPC.CheckPKConstrain(key) && OTHERC.CheckPKConstrain(key) && GROUPC.CheckPKConstrain(key));
        }
        /// <summary>
        /// Same all-four conjunction for an object-name length: a length is accepted only if every
        /// collection accepts it, and evaluation stops at the first refusal.
        /// </summary>
        public bool CheckPKObjNameLen(int len)
        {
            return (TUC.CheckPKObjNameLen(len) && ICMPC.CheckPKObjNameLen(len) && OTHERC.CheckPKObjNameLen(len) && GROUPC.CheckPKObjNameLen(len));
        }
        /// <summary>
        /// Returns the names from listObj that are defined nowhere here, in input order and keeping
        /// duplicates; listObj must not be null. A name is skipped when it is the literal "ALL" or
        /// "ANY", a predefined service key, or when CheckPKConstrain returns false for it. Example:
        /// for ["ANY", "HTTP", "svc1"], "ANY" and "HTTP" are skipped, and "svc1" is returned only
        /// if all four collections return true for it.
        /// </summary>
        public override List<string> FindUndefinedObject(List<string> listObj)
        {
            List<string> lstUndefObjNames = new List<string>();
            foreach (string tmpObj in listObj)
            {
                // Because || short-circuits, the collection checks run only for names that are
                // neither literal nor predefined. "ALL" is also a DefaultService key, but "ANY" is
                // not, so the literal test alone keeps "ANY" out of the result.
                if (tmpObj == "ALL" || tmpObj == "ANY" || DefaultService.ContainsKey(tmpObj) || !CheckPKConstrain(tmpObj))
                {
                    continue;
                }
                else
                    lstUndefObjNames.Add(tmpObj);
            }

            return lstUndefObjNames;
        }

        //prepare for update main GUI correctly, remove empty 
        public void TrimObjectName()
        {
            // The member collections are trimmed first, each receiving the group collection, and
            // the groups trim themselves last; keeping this order means GROUPC is trimmed only
            // after the three member collections have used it.
            TUC.TrimObjectName(GROUPC);
            ICMPC.TrimObjectName(GROUPC);
            OTHERC.TrimObjectName(GROUPC);
            GROUPC.TrimObjectName();
        }

        /// <summary>
        /// Pushes each collection's state to its global storage in the fixed TUC, ICMPC, OTHERC,
        /// GROUPC order; neither predefined table is involved.
        /// </summary>
        public void UpdateFWObjectCollectionStorage()
        {
            TUC.UpdateGlobalStorage();
            ICMPC.UpdateGlobalStorage();
            OTHERC.UpdateGlobalStorage();
            GROUPC.UpdateGlobalStorage();
        }  

        public void ClearPolicyReference()
        {
            // Clears references in the usual order; an exception from one collection propagates
            // out and the collections after it are left uncleared, so a partial clear is possible.
            try
            {
                TUC.ClearPolicyReference();
                ICMPC.ClearPolicyReference();
                OTHERC.ClearPolicyReference();
                GROUPC.ClearPolicyReference();
            }
            catch (Exception ex)
            {             
                throw ex;
            }
        }

        /// <summary>
        /// Records references for the given package and policy in each member collection, then in
        /// the group collection. Groups run after the member collections have been updated, and an
        /// exception stops the sequence at the failing collection.
        /// </summary>
        public void UpdatePolicyReference(string package, PolicyOrg p)
        {
            try
            {
                TUC.UpdatePolicyReference(package, p);
                ICMPC.UpdatePolicyReference(package, p);
                OTHERC.UpdatePolicyReference(package, p);
                // Only the group update receives TUC, ICMPC and OTHERC in addition to the package
                // and policy.
                GROUPC.UpdatePolicyReference(package, p, TUC, ICMPC, OTHERC);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Re-sends every group in every scope of GROUPC.FWCollection to the three member
        /// collections, one group at a time; with G groups in total this makes 3G
        /// UpdateGroupReference calls. Groups are never passed to GROUPC itself here.
        /// </summary>
        public void UpdateGroupReferenceALL()
        {
            foreach (KeyValuePair<ScopeType, List<ServiceGroup>> kvp in GROUPC.FWCollection)
            {
                foreach (ServiceGroup obj in kvp.Value)
                {
                    TUC.UpdateGroupReference(obj);
                    ICMPC.UpdateGroupReference(obj);
                    OTHERC.UpdateGroupReference(obj);
                }
            }
        }

        /// <summary>
        /// Refreshes member references for one group key. Edit calls it after a "MemberList" change
        /// and Delete calls it after a group is removed, so the group may or may not still exist.
        /// </summary>
        public void UpdateGroupReferenceSpec(string grpKey)
        {
            // A null result, as happens right after Delete removed this group, takes the branch
            // below.
            ServiceGroup grp = GROUPC.GetValueByPK(grpKey);
            if (grp == null) //grp is deleted
                grp = new ServiceGroup(grpKey); //a dummy object just for calling
            TUC.UpdateGroupReference(grp);
            ICMPC.UpdateGroupReference(grp);
            OTHERC.UpdateGroupReference(grp);
        }

        //implement interface 
        public void Add<T>(string key, T obj) where T : BaseFWObject
        {
            // Dispatches on obj's runtime type, testing TCP/UDP, ICMP, other and group in that
            // order; the first match receives the key and object. An obj of any other BaseFWObject
            // type, or a null obj, matches no branch and is dropped without error.
            if (obj is ServiceTCPUDP)
            {
                TUC.Add(key, obj);
                return;
            }                
            else if (obj is ServiceICMP)
            {
                ICMPC.Add(key, obj);
                return;
            }
            else if (obj is ServiceOther)
            {
                OTHERC.Add(key, obj);
                return;
            }
            else if (obj is ServiceGroup)
            {
                GROUPC.Add(key, obj);
                return;
            }

        }

        /// <summary>
        /// Routes an edit by the objName string to one collection and returns whatever that
        /// collection returns; an unrecognized objName edits nothing and returns null.
        /// </summary>
        public BaseFWObject Edit(string objName, object PK, string property, object oldValue, object newValue, bool isPKEdit)
        {
            switch (objName)
            {
                case "ServiceTCPUDP":
                    return TUC.Edit(objName, PK, property, oldValue, newValue, isPKEdit);
                case "ServiceICMP":
                    return ICMPC.Edit(objName, PK, property, oldValue, newValue, isPKEdit);
                // The string "ServiceProtocol", not the class name ServiceOther, selects OTHERC;
                // GetColectionByName uses the same mapping.
                case "ServiceProtocol":
                    return OTHERC.Edit(objName, PK, property, oldValue, newValue, isPKEdit);
                case "ServiceGroup":
                    BaseFWObject grp = GROUPC.Edit(objName, PK, property, oldValue, newValue, isPKEdit);
                    // Only a change to the "MemberList" property refreshes member references;
                    // other group edits return the edited object directly.
                    if (property == "MemberList") //code for group member change
                        UpdateGroupReferenceSpec(PK as string);
                    return grp;
                default:
                    return null;
            }

        }

        /// <summary>
        /// Looks up the collection by objName and returns silently for an unknown name. After a
        /// group is deleted, UpdateGroupReferenceSpec no longer finds it in GROUPC and so sends the
        /// member collections a new group carrying only the key.
        /// </summary>
        public void Delete(string objName, object PK)
        {
            IFWObjectCollection c = GetColectionByName(objName);
            if (GetColectionByName(objName) == null)
                return;
            c.Delete(objName, PK);
            if (objName == "ServiceGroup")
                UpdateGroupReferenceSpec(Convert.ToString(PK));
        }

        //implement interface
        public void UpdateForMemberPKEdit(string FWType, string oldPK, string newPK)
        {
            // Only the group collection receives the member type and the old and new keys of a
            // renamed member; the three member collections are not called here.
            GROUPC.UpdateForMemberPKEdit(FWType, oldPK, newPK);
        }

        /// <summary>
        /// Maps a type-name string to its collection using the same four strings as Edit; any other
        /// string, including null, reaches the default branch and returns null, which Delete treats
        /// as nothing to do.
        /// </summary>
        protected override IFWObjectCollection GetColectionByName(string objName)
        {
            switch (objName)
            {
                case "ServiceTCPUDP":
                    return TUC;
                case "ServiceICMP":
                    return ICMPC;
                case "ServiceProtocol":
                    return OTHERC;
                case "ServiceGroup":
                    return GROUPC;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the ranges for a service name by asking sources in priority order and stopping
        /// at the first that yields any: TUC, ICMPC, OTHERC, GROUPC, then the predefined table. If
        /// TUC.GetRange returns ranges for "HTTP", the predefined HTTP entry is never reached. An
        /// unknown name gives an empty list. Every path returns the new lstArr, never a list owned
        /// by a collection or by DefaultService.
        /// </summary>
        public List<ServiceValueRange> GetRangeFormatService(string PK)
        {
            List<ServiceValueRange> lstArr = new List<ServiceValueRange>();
            //Get ranges in tcp udp service member list in order
            List<ServiceValueRange> lstArr1 = TUC.GetRange(PK);
            // A non-zero count is the signal of a match: a source that returns no ranges is
            // treated the same as one that does not know the name, and the search moves on.
            if (lstArr1.Count > 0)
            {
                lstArr.AddRange(lstArr1);
                return lstArr;
            }          
            //Get ranges in icmp service member list in order
            List<ServiceValueRange> lstArr2 = ICMPC.GetRange(PK);
            if (lstArr2.Count > 0)
            {
                lstArr.AddRange(lstArr2);
                return lstArr;
            }
            //Get ranges in service protocol service member list in order
            List<ServiceValueRange> lstArr3 = OTHERC.GetRange(PK);
            if (lstArr3.Count > 0)
            {
                lstArr.AddRange(lstArr3);
                return lstArr;
            }
            //Get ranges in group member list in order
            List<ServiceValueRange> lstArr4 = GROUPC.GetRange(PK, TUC, ICMPC, OTHERC, DefaultService);
            if (lstArr4.Count > 0)
            {
                lstArr.AddRange(lstArr4);
                return lstArr;
            }
            // The predefined table is the last resort; for "DNS" with no collection returning
            // ranges, the two entries tcp 53-53 and udp 53-53 are copied in that order.
            if (DefaultService.ContainsKey(PK))
            {
                List<ServiceValueRange> lstArr5 = DefaultService[PK];
                lstArr.AddRange(lstArr5);
                return lstArr;
            }
            return lstArr;
        }

        /// <summary>
        /// Fans out cleanup in the usual order; an exception from one collection leaves the later
        /// ones untouched.
        /// </summary>
        public void CleanupByPolicyReference()
        {
            TUC.CleanupByPolicyReference();
            ICMPC.CleanupByPolicyReference();
            OTHERC.CleanupByPolicyReference();
            GROUPC.CleanupByPolicyReference();
        }

        /// <summary>
        /// Unlike GetRangeFormatService, this collects tooltip lines from every source and
        /// concatenates them: TUC, ICMPC, OTHERC, GROUPC, then predefined services. A name known to
        /// several sources contributes lines from each, in that order. The result is a new list
        /// that may be empty.
        /// </summary>
        public override List<string> GetToolTipString(List<string> names)
        {
            List<string> lstTip = new List<string>();

            List<string> lstTip1 = TUC.GetToolTipString(names);
            if (lstTip1.Count > 0)
                lstTip.AddRange(lstTip1);
            List<string> lstTip2 = ICMPC.GetToolTipString(names);
            if (lstTip2.Count > 0)
                lstTip.AddRange(lstTip2);
            List<string> lstTip3 = OTHERC.GetToolTipString(names);
            if (lstTip3.Count > 0)
                lstTip.AddRange(lstTip3);
            List<string> lstTip4 = GROUPC.GetToolTipString(names);
            if (lstTip4.Count > 0)
                lstTip.AddRange(lstTip4);
            // Predefined lines come last, one per range; for names ["HTTP"] this adds "TCP：80-80".
            List<string> lstTip5 = GetGarletoDefaultService(names);
            if (lstTip5.Count > 0)
                lstTip.AddRange(lstTip5);

                return lstTip;
        }

        /// <summary>
        /// Builds one tooltip line per range of each predefined name in names, following list
        /// order. A null list gives an empty list; null or empty entries and names not in
        /// DefaultService are skipped, and duplicate names produce duplicate lines. Example:
        /// ["NTP", "x"] gives "TCP：123-123" then "UDP：123-123".
        /// </summary>
        public List<string> GetGarletoDefaultService(List<string> names)
        {
            List<string> lstTip = new List<string>();
            if (names != null)
            {
                foreach (string PK in names)
                {
                    if (string.IsNullOrEmpty(PK))
                        continue;
                    if (DefaultService.ContainsKey(PK))
                    {
                        List<ServiceValueRange> lstArr = DefaultService[PK];
                        foreach (ServiceValueRange arr in lstArr)
                        {
                            // Kept for a range whose strType is none of the four handled values;
                            // Equals compares case-sensitively, so a strType of "TCP" also ends up
                            // as "N/A".
                            string strTem = "N/A";
                            if (arr.strType.Equals("ip"))
                            {
                                // Each line is a label, a full-width colon and the one field that
                                // type uses: protocol range for ip, destination port range for tcp
                                // and udp, ICMP type range for icmp. Source ports and ICMP codes
                                // are not shown; for ALL this gives "IP：0-255".
                                strTem = string.Format("{0}：{1}", "IP", arr.strProtoRange);
                            }
                            else if (arr.strType.Equals("tcp"))
                            {
                                strTem = string.Format("{0}：{1}", "TCP", arr.strDstPortRange);
                            }
                            else if (arr.strType.Equals("udp"))
                            {
                                strTem = string.Format("{0}：{1}", "UDP", arr.strDstPortRange);
                            }
                            else if (arr.strType.Equals("icmp"))
                            {
                                strTem = string.Format("{0}：{1}", "ICMP", arr.strICMPTypeRange);
                            }
                            lstTip.Add(strTem);
                        }
                    }
                }
            }
            return lstTip;
        }

        /// <summary>
        /// Fills DefaultService with the built-in table, one region per service name. It writes
        /// through the indexer, so DefaultService must already be allocated, and an existing entry
        /// of the same name is replaced. Each name maps to a list of ranges in the order they are
        /// added, and range lookups and tooltips return them in that order.
        /// </summary>
        public void SetGarletoDefaultService0S5()
        {
            #region ALL
            // ip entries set only strType and strProtoRange; the port and ICMP fields stay unset,
            // and the tooltip code reads strProtoRange for them.
            ServiceValueRange valupALL = new ServiceValueRange();
            valupALL.strType = "ip";
            valupALL.strProtoRange = "0-255";
            List<ServiceValueRange> valupALLlist = new List<ServiceValueRange>();
            valupALLlist.Add(valupALL);
            DefaultService["ALL"] = valupALLlist;
            #endregion

            #region ALL_ICMP
                // icmp entries set a type range and a code range; every icmp entry in this table
                // uses "0-255" for the code, so only the type range differs between them, from
                // "0-255" here to a single type such as "8-8" for PING.
                ServiceValueRange up2000 = new ServiceValueRange();
            up2000.strType = "icmp";
            up2000.strICMPTypeRange = "0-255";
            up2000.strICMPCodeRange = "0-255";
            List<ServiceValueRange> listup2000 = new List<ServiceValueRange>();
            listup2000.Add(up2000);
            DefaultService["ALL_ICMP"] = listup2000;
            #endregion

            #region ALL_TCP
            // tcp and udp entries set source and destination port ranges, and every one in this
            // table uses "1-65535" as its source range. A single port is written as a range with
            // equal bounds, such as "80-80", which is also the form the tooltip shows.
            ServiceValueRange up2001 = new ServiceValueRange();
            up2001.strType = "tcp";
            up2001.strSrcPortRange = "1-65535";
            up2001.strDstPortRange = "1-65535";
            List<ServiceValueRange> listup2001 = new List<ServiceValueRange>();
            listup2001.Add(up2001);
            DefaultService["ALL_TCP"] = listup2001;
            #endregion

            #region ALL_UDP
            ServiceValueRange up2002 = new ServiceValueRange();
            up2002.strType = "udp";
            up2002.strSrcPortRange = "1-65535";
            up2002.strDstPortRange = "1-65535";
            List<ServiceValueRange> listup2002 = new List<ServiceValueRange>();
            listup2002.Add(up2002);
            DefaultService["ALL_UDP"] = listup2002;
            #endregion

            #region HTTP
            ServiceValueRange up2003 = new ServiceValueRange();
            up2003.strType = "tcp";
            up2003.strSrcPortRange = "1-65535";
            up2003.strDstPortRange = "80-80";
            List<ServiceValueRange> listup2003 = new List<ServiceValueRange>();
            listup2003.Add(up2003);
            DefaultService["HTTP"] = listup2003;
            #endregion

            #region HTTPS
            ServiceValueRange up2004 = new ServiceValueRange();
            up2004.strType = "tcp";
            up2004.strSrcPortRange = "1-65535";
            up2004.strDstPortRange = "443-443";
            List<ServiceValueRange> listup2004 = new List<ServiceValueRange>();
            listup2004.Add(up2004);
            DefaultService["HTTPS"] = listup2004;
            #endregion

            #region AFS3
            // A service with several ranges builds one list and adds each range before storing it;
            // AFS3 yields a tcp range and then a udp range over the same destination ports,
            // 7000-7009.
            ServiceValueRange up2005 = new ServiceValueRange();
            up2005.strType = "tcp";
            up2005.strSrcPortRange = "1-65535";
            up2005.strDstPortRange = "7000-7009";
            List<ServiceValueRange> listup2005 = new List<ServiceValueRange>();
            listup2005.Add(up2005);
            ServiceValueRange up2006 = new ServiceValueRange();
            up2006.strType = "udp";
            up2006.strSrcPortRange = "1-65535";
            up2006.strDstPortRange = "7000-7009";
            listup2005.Add(up2006);
            DefaultService["AFS3"] = listup2005;
            #endregion

            #region FTP
            ServiceValueRange up2007 = new ServiceValueRange();
            up2007.strType = "tcp";
            up2007.strSrcPortRange = "1-65535";
            up2007.strDstPortRange = "21-21";
            List<ServiceValueRange> listup2007 = new List<ServiceValueRange>();
            listup2007.Add(up2007);
            DefaultService["FTP"] = listup2007;
            #endregion

            #region FTP_GET
            // FTP, FTP_GET and FTP_PUT hold identical ranges (tcp to 21-21); the reverse table
            // maps TCP-21 only to FTP.
            ServiceValueRange up2008 = new ServiceValueRange();
            up2008.strType = "tcp";
            up2008.strSrcPortRange = "1-65535";
            up2008.strDstPortRange = "21-21";
            List<ServiceValueRange> listup2008 = new List<ServiceValueRange>();
            listup2008.Add(up2008);
            DefaultService["FTP_GET"] = listup2008;
            #endregion

            #region FTP_PUT
            ServiceValueRange up2009 = new ServiceValueRange();
            up2009.strType = "tcp";
            up2009.strSrcPortRange = "1-65535";
            up2009.strDstPortRange = "21-21";
            List<ServiceValueRange> listup2009 = new List<ServiceValueRange>();
            listup2009.Add(up2009);
            DefaultService["FTP_PUT"] = listup2009;
            #endregion

            #region NFS
            // NFS stores four ranges in this order: tcp 111, tcp 2049, udp 111, udp 2049. ONC-RPC
            // later covers 111 as well, and in the reverse table the keys for 111 end up naming
            // ONC-RPC.
            ServiceValueRange up2010 = new ServiceValueRange();
            up2010.strType = "tcp";
            up2010.strSrcPortRange = "1-65535";
            up2010.strDstPortRange = "111-111";
            List<ServiceValueRange> listup2010 = new List<ServiceValueRange>();
            listup2010.Add(up2010);
            ServiceValueRange up2011 = new ServiceValueRange();
            up2011.strType = "tcp";
            up2011.strSrcPortRange = "1-65535";
            up2011.strDstPortRange = "2049-2049";
            listup2010.Add(up2011);
            ServiceValueRange up2012 = new ServiceValueRange();
            up2012.strType = "udp";
            up2012.strSrcPortRange = "1-65535";
            up2012.strDstPortRange = "111-111";
            listup2010.Add(up2012);
            ServiceValueRange up2013 = new ServiceValueRange();
            up2013.strType = "udp";
            up2013.strSrcPortRange = "1-65535";
            up2013.strDstPortRange = "2049-2049";
            listup2010.Add(up2013);
            DefaultService["NFS"] = listup2010;
            #endregion

            #region SAMBA
            ServiceValueRange up2014 = new ServiceValueRange();
            up2014.strType = "tcp";
            up2014.strSrcPortRange = "1-65535";
            up2014.strDstPortRange = "139-139";
            List<ServiceValueRange> listup2014 = new List<ServiceValueRange>();
            listup2014.Add(up2014);
            DefaultService["SAMBA"] = listup2014;
            #endregion

            #region SMB
            ServiceValueRange up2015 = new ServiceValueRange();
            up2015.strType = "tcp";
            up2015.strSrcPortRange = "1-65535";
            up2015.strDstPortRange = "445-445";
            List<ServiceValueRange> listup2015 = new List<ServiceValueRange>();
            listup2015.Add(up2015);
            DefaultService["SMB"] = listup2015;
            #endregion

            #region TFTP
            ServiceValueRange up2016 = new ServiceValueRange();
            up2016.strType = "udp";
            up2016.strSrcPortRange = "1-65535";
            up2016.strDstPortRange = "69-69";
            List<ServiceValueRange> listup2016 = new List<ServiceValueRange>();
            listup2016.Add(up2016);
            DefaultService["TFTP"] = listup2016;
            #endregion

            #region IMAP
            ServiceValueRange up2017 = new ServiceValueRange();
            up2017.strType = "tcp";
            up2017.strSrcPortRange = "1-65535";
            up2017.strDstPortRange = "143-143";
            List<ServiceValueRange> listup2017 = new List<ServiceValueRange>();
            listup2017.Add(up2017);
            DefaultService["IMAP"] = listup2017;
            #endregion

            #region IMAPS
            ServiceValueRange up2018 = new ServiceValueRange();
            up2018.strType = "tcp";
            up2018.strSrcPortRange = "1-65535";
            up2018.strDstPortRange = "993-993";
            List<ServiceValueRange> listup2018 = new List<ServiceValueRange>();
            listup2018.Add(up2018);
            DefaultService["IMAPS"] = listup2018;
            #endregion

            #region POP3
            ServiceValueRange up2019 = new ServiceValueRange();
            up2019.strType = "tcp";
            up2019.strSrcPortRange = "1-65535";
            up2019.strDstPortRange = "110-110";
            List<ServiceValueRange> listup2019 = new List<ServiceValueRange>();
            listup2019.Add(up2019);
            DefaultService["POP3"] = listup2019;
            #endregion

            #region POP3S
            ServiceValueRange up2020 = new ServiceValueRange();
            up2020.strType = "tcp";
            up2020.strSrcPortRange = "1-65535";
            up2020.strDstPortRange = "995-995";
            List<ServiceValueRange> listup2020 = new List<ServiceValueRange>();
            listup2020.Add(up2020);
            DefaultService["POP3S"] = listup2020;
            #endregion

            #region SMTP
            ServiceValueRange up2021 = new ServiceValueRange();
            up2021.strType = "tcp";
            up2021.strSrcPortRange = "1-65535";
            up2021.strDstPortRange = "25-25";
            List<ServiceValueRange> listup2021 = new List<ServiceValueRange>();
            listup2021.Add(up2021);
            DefaultService["SMTP"] = listup2021;
            #endregion

            #region SMTPS
            ServiceValueRange up2022 = new ServiceValueRange();
            up2022.strType = "tcp";
            up2022.strSrcPortRange = "1-65535";
            up2022.strDstPortRange = "465-465";
            List<ServiceValueRange> listup2022 = new List<ServiceValueRange>();
            listup2022.Add(up2022);
            DefaultService["SMTPS"] = listup2022;
            #endregion

            #region BGP
            ServiceValueRange up2023 = new ServiceValueRange();
            up2023.strType = "tcp";
            up2023.strSrcPortRange = "1-65535";
            up2023.strDstPortRange = "179-179";
            List<ServiceValueRange> listup2023 = new List<ServiceValueRange>();
            listup2023.Add(up2023);
            DefaultService["BGP"] = listup2023;
            #endregion

            #region DHCP
            ServiceValueRange up2024 = new ServiceValueRange();
            up2024.strType = "udp";
            up2024.strSrcPortRange = "1-65535";
            // A destination range with distinct bounds, 67-68, is stored as one entry, not as two
            // single ports.
            up2024.strDstPortRange = "67-68";
            List<ServiceValueRange> listup2024 = new List<ServiceValueRange>();
            listup2024.Add(up2024);
            DefaultService["DHCP"] = listup2024;
            #endregion

            #region DHCP6
            ServiceValueRange up2025 = new ServiceValueRange();
            up2025.strType = "udp";
            up2025.strSrcPortRange = "1-65535";
            up2025.strDstPortRange = "546-547";
            List<ServiceValueRange> listup2025 = new List<ServiceValueRange>();
            listup2025.Add(up2025);
            DefaultService["DHCP6"] = listup2025;
            #endregion

            #region DNS
            ServiceValueRange up2026 = new ServiceValueRange();
            up2026.strType = "tcp";
            up2026.strSrcPortRange = "1-65535";
            up2026.strDstPortRange = "53-53";
            List<ServiceValueRange> listup2026 = new List<ServiceValueRange>();
            listup2026.Add(up2026);
            ServiceValueRange up2027 = new ServiceValueRange();
            up2027.strType = "udp";
            up2027.strSrcPortRange = "1-65535";
            up2027.strDstPortRange = "53-53";
            listup2026.Add(up2027);
            DefaultService["DNS"] = listup2026;
            #endregion

            #region NTP
            ServiceValueRange up2028 = new ServiceValueRange();
            up2028.strType = "tcp";
            up2028.strSrcPortRange = "1-65535";
            up2028.strDstPortRange = "123-123";
            List<ServiceValueRange> listup2028 = new List<ServiceValueRange>();
            listup2028.Add(up2028);
            ServiceValueRange up2029 = new ServiceValueRange();
            up2029.strType = "udp";
            up2029.strSrcPortRange = "1-65535";
            up2029.strDstPortRange = "123-123";
            listup2028.Add(up2029);
            DefaultService["NTP"] = listup2028;
            #endregion

            #region OSPF
            // The ip entries in this table (ALL, OSPF, AH, ESP, GRE) each carry one protocol
            // range; OSPF's is 89-89.
            ServiceValueRange up2030 = new ServiceValueRange();
            up2030.strType = "ip";
            up2030.strProtoRange = "89-89";
            List<ServiceValueRange> listup2030 = new List<ServiceValueRange>();
            listup2030.Add(up2030);
            DefaultService["OSPF"] = listup2030;
            #endregion

            #region PING
            // Besides ALL_ICMP, four icmp entries each fix a single type: PING, INFO_ADDRESS,
            // INFO_REQUEST and TIMESTAMP; PING's is 8-8.
            ServiceValueRange up2031 = new ServiceValueRange();
            up2031.strType = "icmp";
            up2031.strICMPTypeRange = "8-8";
            up2031.strICMPCodeRange = "0-255";
            List<ServiceValueRange> listup2031 = new List<ServiceValueRange>();
            listup2031.Add(up2031);
            DefaultService["PING"] = listup2031;
            #endregion

            #region RIP
            ServiceValueRange up2032 = new ServiceValueRange();
            up2032.strType = "udp";
            up2032.strSrcPortRange = "1-65535";
            up2032.strDstPortRange = "520-520";
            List<ServiceValueRange> listup2032 = new List<ServiceValueRange>();
            listup2032.Add(up2032);
            DefaultService["RIP"] = listup2032;
            #endregion

            #region SNMP
            ServiceValueRange up2033 = new ServiceValueRange();
            up2033.strType = "tcp";
            up2033.strSrcPortRange = "1-65535";
            up2033.strDstPortRange = "161-162";
            List<ServiceValueRange> listup2033 = new List<ServiceValueRange>();
            listup2033.Add(up2033);
            ServiceValueRange up2034 = new ServiceValueRange();
            up2034.strType = "udp";
            up2034.strSrcPortRange = "1-65535";
            up2034.strDstPortRange = "161-162";
            listup2033.Add(up2034);
            DefaultService["SNMP"] = listup2033;
            #endregion

            #region SYSLOG
            ServiceValueRange up2035 = new ServiceValueRange();
            up2035.strType = "udp";
            up2035.strSrcPortRange = "1-65535";
            up2035.strDstPortRange = "514-514";
            List<ServiceValueRange> listup2035 = new List<ServiceValueRange>();
            listup2035.Add(up2035);
            DefaultService["SYSLOG"] = listup2035;
            #endregion

            #region TRACEROUTE
            ServiceValueRange up2036 = new ServiceValueRange();
            up2036.strType = "udp";
            up2036.strSrcPortRange = "1-65535";
            // One udp range spans 102 destination ports, 33434 through 33535 inclusive, as a
            // single entry.
            up2036.strDstPortRange = "33434-33535";
            List<ServiceValueRange> listup2036 = new List<ServiceValueRange>();
            listup2036.Add(up2036);
            DefaultService["TRACEROUTE"] = listup2036;
            #endregion

            #region KERBEROS
            ServiceValueRange up2037 = new ServiceValueRange();
            up2037.strType = "tcp";
            up2037.strSrcPortRange = "1-65535";
            up2037.strDstPortRange = "88-88";
            List<ServiceValueRange> listup2037 = new List<ServiceValueRange>();
            listup2037.Add(up2037);
            ServiceValueRange up2038 = new ServiceValueRange();
            up2038.strType = "udp";
            up2038.strSrcPortRange = "1-65535";
            up2038.strDstPortRange = "88-88";
            listup2037.Add(up2038);
            DefaultService["KERBEROS"] = listup2037;
            #endregion

            #region LDAP
            ServiceValueRange up2039 = new ServiceValueRange();
            up2039.strType = "tcp";
            up2039.strSrcPortRange = "1-65535";
            up2039.strDstPortRange = "389-389";
            List<ServiceValueRange> listup2039 = new List<ServiceValueRange>();
            listup2039.Add(up2039);
            DefaultService["LDAP"] = listup2039;
            #endregion

            #region LDAP_UDP
            ServiceValueRange up2040 = new ServiceValueRange();
            up2040.strType = "udp";
            up2040.strSrcPortRange = "1-65535";
            up2040.strDstPortRange = "389-389";
            List<ServiceValueRange> listup2040 = new List<ServiceValueRange>();
            listup2040.Add(up2040);
            DefaultService["LDAP_UDP"] = listup2040;
            #endregion

            #region RADIUS
            ServiceValueRange up2041 = new ServiceValueRange();
            up2041.strType = "udp";
            up2041.strSrcPortRange = "1-65535";
            up2041.strDstPortRange = "1812-1813";
            List<ServiceValueRange> listup2041 = new List<ServiceValueRange>();
            listup2041.Add(up2041);
            DefaultService["RADIUS"] = listup2041;
            #endregion

            #region DCE-RPC
            ServiceValueRange up2042 = new ServiceValueRange();
            up2042.strType = "tcp";
            up2042.strSrcPortRange = "1-65535";
            up2042.strDstPortRange = "135-135";
            List<ServiceValueRange> listup2042 = new List<ServiceValueRange>();
            listup2042.Add(up2042);
            ServiceValueRange up2043 = new ServiceValueRange();
            up2043.strType = "udp";
            up2043.strSrcPortRange = "1-65535";
            up2043.strDstPortRange = "135-135";
            listup2042.Add(up2043);
            DefaultService["DCE-RPC"] = listup2042;
            #endregion

            #region ONC-RPC
            ServiceValueRange up2044 = new ServiceValueRange();
            up2044.strType = "tcp";
            up2044.strSrcPortRange = "1-65535";
            up2044.strDstPortRange = "111-111";
            List<ServiceValueRange> listup2044 = new List<ServiceValueRange>();
            listup2044.Add(up2044);
            ServiceValueRange up2045 = new ServiceValueRange();
            up2045.strType = "udp";
            up2045.strSrcPortRange = "1-65535";
            up2045.strDstPortRange = "111-111";
            listup2044.Add(up2045);
            DefaultService["ONC-RPC"] = listup2044;
            #endregion

            #region PC-Anywhere
            ServiceValueRange up2046 = new ServiceValueRange();
            up2046.strType = "tcp";
            up2046.strSrcPortRange = "1-65535";
            up2046.strDstPortRange = "5631-5631";
            List<ServiceValueRange> listup2046 = new List<ServiceValueRange>();
            listup2046.Add(up2046);
            ServiceValueRange up2047 = new ServiceValueRange();
            up2047.strType = "udp";
            up2047.strSrcPortRange = "1-65535";
            up2047.strDstPortRange = "5632-5632";
            listup2046.Add(up2047);
            DefaultService["PC-Anywhere"] = listup2046;
            #endregion

            #region RDP
            ServiceValueRange up2048 = new ServiceValueRange();
            up2048.strType = "tcp";
            up2048.strSrcPortRange = "1-65535";
            up2048.strDstPortRange = "3389-3389";
            List<ServiceValueRange> listup2048 = new List<ServiceValueRange>();
            listup2048.Add(up2048);
            DefaultService["RDP"] = listup2048;
            #endregion

            #region SSH
            ServiceValueRange up2049 = new ServiceValueRange();
            up2049.strType = "tcp";
            up2049.strSrcPortRange = "1-65535";
            up2049.strDstPortRange = "22-22";
            List<ServiceValueRange> listup2049 = new List<ServiceValueRange>();
            listup2049.Add(up2049);
            DefaultService["SSH"] = listup2049;
            #endregion

            #region TELNET
            ServiceValueRange up2050 = new ServiceValueRange();
            up2050.strType = "tcp";
            up2050.strSrcPortRange = "1-65535";
            up2050.strDstPortRange = "23-23";
            List<ServiceValueRange> listup2050 = new List<ServiceValueRange>();
            listup2050.Add(up2050);
            DefaultService["TELNET"] = listup2050;
            #endregion

            #region VNC
            ServiceValueRange up2051 = new ServiceValueRange();
            up2051.strType = "tcp";
            up2051.strSrcPortRange = "1-65535";
            up2051.strDstPortRange = "5900-5900";
            List<ServiceValueRange> listup2051 = new List<ServiceValueRange>();
            listup2051.Add(up2051);
            DefaultService["VNC"] = listup2051;
            #endregion

            #region WINS
            ServiceValueRange up2052 = new ServiceValueRange();
            up2052.strType = "tcp";
            up2052.strSrcPortRange = "1-65535";
            up2052.strDstPortRange = "1512-1512";
            List<ServiceValueRange> listup2052 = new List<ServiceValueRange>();
            listup2052.Add(up2052);
            ServiceValueRange up2053 = new ServiceValueRange();
            up2053.strType = "udp";
            up2053.strSrcPortRange = "1-65535";
            up2053.strDstPortRange = "1512-1512";
            listup2052.Add(up2053);
            DefaultService["WINS"] = listup2052;
            #endregion

            #region X-WINDOWS
            ServiceValueRange up2054 = new ServiceValueRange();
            up2054.strType = "tcp";
            up2054.strSrcPortRange = "1-65535";
            up2054.strDstPortRange = "6000-6063";
            List<ServiceValueRange> listup2054 = new List<ServiceValueRange>();
            listup2054.Add(up2054);
            DefaultService["X-WINDOWS"] = listup2054;
            #endregion

            #region AH
            ServiceValueRange up2055 = new ServiceValueRange();
            up2055.strType = "ip";
            up2055.strProtoRange = "51-51";
            List<ServiceValueRange> listup2055 = new List<ServiceValueRange>();
            listup2055.Add(up2055);
            DefaultService["AH"] = listup2055;
            #endregion

            #region ESP
            ServiceValueRange up2056 = new ServiceValueRange();
            up2056.strType = "ip";
            up2056.strProtoRange = "50-50";
            List<ServiceValueRange> listup2056 = new List<ServiceValueRange>();
            listup2056.Add(up2056);
            DefaultService["ESP"] = listup2056;
            #endregion

            #region GRE
            ServiceValueRange up2057 = new ServiceValueRange();
            up2057.strType = "ip";
            up2057.strProtoRange = "47-47";
            List<ServiceValueRange> listup2057 = new List<ServiceValueRange>();
            listup2057.Add(up2057);
            DefaultService["GRE"] = listup2057;
            #endregion

            #region IKE
            ServiceValueRange up2058 = new ServiceValueRange();
            up2058.strType = "udp";
            up2058.strSrcPortRange = "1-65535";
            up2058.strDstPortRange = "500-500";
            List<ServiceValueRange> listup2058 = new List<ServiceValueRange>();
            listup2058.Add(up2058);
            ServiceValueRange up2059 = new ServiceValueRange();
            up2059.strType = "udp";
            up2059.strSrcPortRange = "1-65535";
            up2059.strDstPortRange = "4500-4500";
            listup2058.Add(up2059);
            DefaultService["IKE"] = listup2058;
            #endregion

            #region L2TP
            ServiceValueRange up2060 = new ServiceValueRange();
            up2060.strType = "tcp";
            up2060.strSrcPortRange = "1-65535";
            up2060.strDstPortRange = "1701-1701";
            List<ServiceValueRange> listup2060 = new List<ServiceValueRange>();
            listup2060.Add(up2060);
            ServiceValueRange up2061 = new ServiceValueRange();
            up2061.strType = "udp";
            up2061.strSrcPortRange = "1-65535";
            up2061.strDstPortRange = "1701-1701";
            listup2060.Add(up2061);
            DefaultService["L2TP"] = listup2060;
            #endregion

            #region PPTP
            ServiceValueRange up2062 = new ServiceValueRange();
            up2062.strType = "tcp";
            up2062.strSrcPortRange = "1-65535";
            up2062.strDstPortRange = "1723-1723";
            List<ServiceValueRange> listup2062 = new List<ServiceValueRange>();
            listup2062.Add(up2062);
            DefaultService["PPTP"] = listup2062;
            #endregion

            #region SOCKS
            ServiceValueRange up2063 = new ServiceValueRange();
            up2063.strType = "tcp";
            up2063.strSrcPortRange = "1-65535";
            up2063.strDstPortRange = "1080-1080";
            List<ServiceValueRange> listup2063 = new List<ServiceValueRange>();
            listup2063.Add(up2063);
            ServiceValueRange up2064 = new ServiceValueRange();
            up2064.strType = "udp";
            up2064.strSrcPortRange = "1-65535";
            up2064.strDstPortRange = "1080-1080";
            listup2063.Add(up2064);
            DefaultService["SOCKS"] = listup2063;
            #endregion

            #region SQUID
            ServiceValueRange up2065 = new ServiceValueRange();
            up2065.strType = "tcp";
            up2065.strSrcPortRange = "1-65535";
            up2065.strDstPortRange = "3128-3128";
            List<ServiceValueRange> listup2065 = new List<ServiceValueRange>();
            listup2065.Add(up2065);
            DefaultService["SQUID"] = listup2065;
            #endregion

            #region H323
            // H323 holds three ranges: tcp 1720, tcp 1503 and udp 1719. NetMeeting below also uses
            // tcp 1720, so both names return that range.
            ServiceValueRange up2066 = new ServiceValueRange();
            up2066.strType = "tcp";
            up2066.strSrcPortRange = "1-65535";
            up2066.strDstPortRange = "1720-1720";
            List<ServiceValueRange> listup2066 = new List<ServiceValueRange>();
            listup2066.Add(up2066);
            ServiceValueRange up2067 = new ServiceValueRange();
            up2067.strType = "tcp";
            up2067.strSrcPortRange = "1-65535";
            up2067.strDstPortRange = "1503-1503";
            listup2066.Add(up2067);
            ServiceValueRange up2068 = new ServiceValueRange();
            up2068.strType = "udp";
            up2068.strSrcPortRange = "1-65535";
            up2068.strDstPortRange = "1719-1719";
            listup2066.Add(up2068);
            DefaultService["H323"] = listup2066;
            #endregion

            #region IRC
            ServiceValueRange up2069 = new ServiceValueRange();
            up2069.strType = "tcp";
            up2069.strSrcPortRange = "1-65535";
            up2069.strDstPortRange = "6660-6669";
            List<ServiceValueRange> listup2069 = new List<ServiceValueRange>();
            listup2069.Add(up2069);
            DefaultService["IRC"] = listup2069;
            #endregion

            #region MS-SQL
            ServiceValueRange up2070 = new ServiceValueRange();
            up2070.strType = "tcp";
            up2070.strSrcPortRange = "1-65535";
            up2070.strDstPortRange = "1433-1434";
            List<ServiceValueRange> listup2070 = new List<ServiceValueRange>();
            listup2070.Add(up2070);
            DefaultService["MS-SQL"] = listup2070;
            #endregion

            #region MYSQL
            ServiceValueRange up2071 = new ServiceValueRange();
            up2071.strType = "tcp";
            up2071.strSrcPortRange = "1-65535";
            up2071.strDstPortRange = "3306-3306";
            List<ServiceValueRange> listup2071 = new List<ServiceValueRange>();
            listup2071.Add(up2071);
            DefaultService["MYSQL"] = listup2071;
            #endregion

            #region RTSP
            ServiceValueRange up2072 = new ServiceValueRange();
            up2072.strType = "tcp";
            up2072.strSrcPortRange = "1-65535";
            up2072.strDstPortRange = "554-554";
            List<ServiceValueRange> listup2072 = new List<ServiceValueRange>();
            listup2072.Add(up2072);
            ServiceValueRange up2073 = new ServiceValueRange();
            up2073.strType = "tcp";
            up2073.strSrcPortRange = "1-65535";
            up2073.strDstPortRange = "7070-7070";
            listup2072.Add(up2073);
            ServiceValueRange up2074 = new ServiceValueRange();
            up2074.strType = "tcp";
            up2074.strSrcPortRange = "1-65535";
            up2074.strDstPortRange = "8554-8554";
            listup2072.Add(up2074);
            ServiceValueRange up2075 = new ServiceValueRange();
            up2075.strType = "udp";
            up2075.strSrcPortRange = "1-65535";
            up2075.strDstPortRange = "554-554";
            listup2072.Add(up2075);
            DefaultService["RTSP"] = listup2072;
            #endregion

            #region SCCP
            ServiceValueRange up2076 = new ServiceValueRange();
            up2076.strType = "tcp";
            up2076.strSrcPortRange = "1-65535";
            up2076.strDstPortRange = "2000-2000";
            List<ServiceValueRange> listup2076 = new List<ServiceValueRange>();
            listup2076.Add(up2076);
            DefaultService["SCCP"] = listup2076;
            #endregion

            #region SIP
            ServiceValueRange up2077 = new ServiceValueRange();
            up2077.strType = "udp";
            up2077.strSrcPortRange = "1-65535";
            up2077.strDstPortRange = "5060-5060";
            List<ServiceValueRange> listup2077 = new List<ServiceValueRange>();
            listup2077.Add(up2077);
            DefaultService["SIP"] = listup2077;
            #endregion

            #region SIP-MSNmessenger
            ServiceValueRange up2078 = new ServiceValueRange();
            up2078.strType = "tcp";
            up2078.strSrcPortRange = "1-65535";
            up2078.strDstPortRange = "1863-1863";
            List<ServiceValueRange> listup2078 = new List<ServiceValueRange>();
            listup2078.Add(up2078);
            DefaultService["SIP-MSNmessenger"] = listup2078;
            #endregion

            #region AOL
            ServiceValueRange up2079 = new ServiceValueRange();
            up2079.strType = "tcp";
            up2079.strSrcPortRange = "1-65535";
            up2079.strDstPortRange = "5190-5194";
            List<ServiceValueRange> listup2079 = new List<ServiceValueRange>();
            listup2079.Add(up2079);
            DefaultService["AOL"] = listup2079;
            #endregion

            #region CVSPSERVER
            ServiceValueRange up2080 = new ServiceValueRange();
            up2080.strType = "tcp";
            up2080.strSrcPortRange = "1-65535";
            up2080.strDstPortRange = "2401-2401";
            List<ServiceValueRange> listup2080 = new List<ServiceValueRange>();
            listup2080.Add(up2080);
            ServiceValueRange up2081 = new ServiceValueRange();
            up2081.strType = "udp";
            up2081.strSrcPortRange = "1-65535";
            up2081.strDstPortRange = "2401-2401";
            listup2080.Add(up2081);
            DefaultService["CVSPSERVER"] = listup2080;
            #endregion

            #region FINGER
            ServiceValueRange up2082 = new ServiceValueRange();
            up2082.strType = "tcp";
            up2082.strSrcPortRange = "1-65535";
            up2082.strDstPortRange = "79-79";
            List<ServiceValueRange> listup2082 = new List<ServiceValueRange>();
            listup2082.Add(up2082);
            DefaultService["FINGER"] = listup2082;
            #endregion

            #region GOPHER
            ServiceValueRange up2083 = new ServiceValueRange();
            up2083.strType = "tcp";
            up2083.strSrcPortRange = "1-65535";
            up2083.strDstPortRange = "70-70";
            List<ServiceValueRange> listup2083 = new List<ServiceValueRange>();
            listup2083.Add(up2083);
            DefaultService["GOPHER"] = listup2083;
            #endregion

            #region INFO_ADDRESS
            ServiceValueRange up2084 = new ServiceValueRange();
            up2084.strType = "icmp";
            up2084.strICMPTypeRange = "17-17";
            up2084.strICMPCodeRange = "0-255";
            List<ServiceValueRange> listup2084 = new List<ServiceValueRange>();
            listup2084.Add(up2084);
            DefaultService["INFO_ADDRESS"] = listup2084;
            #endregion

            #region INFO_REQUEST
            ServiceValueRange up2085 = new ServiceValueRange();
            up2085.strType = "icmp";
            up2085.strICMPTypeRange = "15-15";
            up2085.strICMPCodeRange = "0-255";
            List<ServiceValueRange> listup2085 = new List<ServiceValueRange>();
            listup2085.Add(up2085);
            DefaultService["INFO_REQUEST"] = listup2085;
            #endregion

            #region Internet-Locator-Service
            // Internet-Locator-Service and LDAP hold equal ranges, tcp to 389-389, so their range
            // lookups return the same values.
            ServiceValueRange up2086 = new ServiceValueRange();
            up2086.strType = "tcp";
            up2086.strSrcPortRange = "1-65535";
            up2086.strDstPortRange = "389-389";
            List<ServiceValueRange> listup2086 = new List<ServiceValueRange>();
            listup2086.Add(up2086);
            DefaultService["Internet-Locator-Service"] = listup2086;
            #endregion

            #region MGCP
            ServiceValueRange up2087 = new ServiceValueRange();
            up2087.strType = "udp";
            up2087.strSrcPortRange = "1-65535";
            up2087.strDstPortRange = "2427-2427";
            List<ServiceValueRange> listup2087 = new List<ServiceValueRange>();
            listup2087.Add(up2087);
            ServiceValueRange up2088 = new ServiceValueRange();
            up2088.strType = "udp";
            up2088.strSrcPortRange = "1-65535";
            up2088.strDstPortRange = "2727-2727";
            listup2087.Add(up2088);
            DefaultService["MGCP"] = listup2087;
            #endregion

            #region MMS
            ServiceValueRange up2089 = new ServiceValueRange();
            up2089.strType = "tcp";
            up2089.strSrcPortRange = "1-65535";
            up2089.strDstPortRange = "1755-1755";
            List<ServiceValueRange> listup2089 = new List<ServiceValueRange>();
            listup2089.Add(up2089);
            ServiceValueRange up2090 = new ServiceValueRange();
            up2090.strType = "udp";
            up2090.strSrcPortRange = "1-65535";
            // MMS pairs a single tcp port with a wide udp range, 1024-5000, in one two-entry list.
            up2090.strDstPortRange = "1024-5000";
            listup2089.Add(up2090);
            DefaultService["MMS"] = listup2089;
            #endregion

            #region NNTP
            ServiceValueRange up2091 = new ServiceValueRange();
            up2091.strType = "tcp";
            up2091.strSrcPortRange = "1-65535";
            up2091.strDstPortRange = "119-119";
            List<ServiceValueRange> listup2091 = new List<ServiceValueRange>();
            listup2091.Add(up2091);
            DefaultService["NNTP"] = listup2091;
            #endregion

            #region NetMeeting
            ServiceValueRange up2092 = new ServiceValueRange();
            up2092.strType = "tcp";
            up2092.strSrcPortRange = "1-65535";
            up2092.strDstPortRange = "1720-1720";
            List<ServiceValueRange> listup2092 = new List<ServiceValueRange>();
            listup2092.Add(up2092);
            DefaultService["NetMeeting"] = listup2092;
            #endregion

            #region QUAKE
            // QUAKE holds four udp single-port ranges; the reverse table has one key for each of
            // them.
            ServiceValueRange up2093 = new ServiceValueRange();
            up2093.strType = "udp";
            up2093.strSrcPortRange = "1-65535";
            up2093.strDstPortRange = "26000-26000";
            List<ServiceValueRange> listup2093 = new List<ServiceValueRange>();
            listup2093.Add(up2093);
            ServiceValueRange up2094 = new ServiceValueRange();
            up2094.strType = "udp";
            up2094.strSrcPortRange = "1-65535";
            up2094.strDstPortRange = "27000-27000";
            listup2093.Add(up2094);
            ServiceValueRange up2095 = new ServiceValueRange();
            up2095.strType = "udp";
            up2095.strSrcPortRange = "1-65535";
            up2095.strDstPortRange = "27910-27910";
            listup2093.Add(up2095);
            ServiceValueRange up2096 = new ServiceValueRange();
            up2096.strType = "udp";
            up2096.strSrcPortRange = "1-65535";
            up2096.strDstPortRange = "27960-27960";
            listup2093.Add(up2096);
            DefaultService["QUAKE"] = listup2093;
            #endregion

            #region RADIUS-OLD
            ServiceValueRange up2097 = new ServiceValueRange();
            up2097.strType = "udp";
            up2097.strSrcPortRange = "1-65535";
            up2097.strDstPortRange = "1645-1646";
            List<ServiceValueRange> listup2097 = new List<ServiceValueRange>();
            listup2097.Add(up2097);
            DefaultService["RADIUS-OLD"] = listup2097;
            #endregion

            #region RAUDIO
            ServiceValueRange up2098 = new ServiceValueRange();
            up2098.strType = "udp";
            up2098.strSrcPortRange = "1-65535";
            up2098.strDstPortRange = "7070-7070";
            List<ServiceValueRange> listup2098 = new List<ServiceValueRange>();
            listup2098.Add(up2098);
            DefaultService["RAUDIO"] = listup2098;
            #endregion

            #region REXEC
            ServiceValueRange up2099 = new ServiceValueRange();
            up2099.strType = "tcp";
            up2099.strSrcPortRange = "1-65535";
            up2099.strDstPortRange = "512-512";
            List<ServiceValueRange> listup2099 = new List<ServiceValueRange>();
            listup2099.Add(up2099);
            DefaultService["REXEC"] = listup2099;
            #endregion

            #region RLOGIN
            ServiceValueRange up2100 = new ServiceValueRange();
            up2100.strType = "tcp";
            up2100.strSrcPortRange = "1-65535";
            up2100.strDstPortRange = "513-513";
            List<ServiceValueRange> listup2100 = new List<ServiceValueRange>();
            listup2100.Add(up2100);
            DefaultService["RLOGIN"] = listup2100;
            #endregion

            #region RSH
            ServiceValueRange up2101 = new ServiceValueRange();
            up2101.strType = "tcp";
            up2101.strSrcPortRange = "1-65535";
            up2101.strDstPortRange = "514-514";
            List<ServiceValueRange> listup2101 = new List<ServiceValueRange>();
            listup2101.Add(up2101);
            DefaultService["RSH"] = listup2101;
            #endregion

            #region TALK
            ServiceValueRange up2102 = new ServiceValueRange();
            up2102.strType = "udp";
            up2102.strSrcPortRange = "1-65535";
            up2102.strDstPortRange = "517-518";
            List<ServiceValueRange> listup2102 = new List<ServiceValueRange>();
            listup2102.Add(up2102);
            DefaultService["TALK"] = listup2102;
            #endregion

            #region TIMESTAMP
            ServiceValueRange up2103 = new ServiceValueRange();
            up2103.strType = "icmp";
            up2103.strICMPTypeRange = "13-13";
            up2103.strICMPCodeRange = "0-255";
            List<ServiceValueRange> listup2103 = new List<ServiceValueRange>();
            listup2103.Add(up2103);
            DefaultService["TIMESTAMP"] = listup2103;
            #endregion

            #region UUCP
            ServiceValueRange up2104 = new ServiceValueRange();
            up2104.strType = "tcp";
            up2104.strSrcPortRange = "1-65535";
            up2104.strDstPortRange = "540-540";
            List<ServiceValueRange> listup2104 = new List<ServiceValueRange>();
            listup2104.Add(up2104);
            DefaultService["UUCP"] = listup2104;
            #endregion

            #region VDOLIVE
            ServiceValueRange up2105 = new ServiceValueRange();
            up2105.strType = "tcp";
            up2105.strSrcPortRange = "1-65535";
            // VDOLIVE's tcp range ends at 7010, one above AFS3's 7009, so the two entries overlap
            // without being equal.
            up2105.strDstPortRange = "7000-7010";
            List<ServiceValueRange> listup2105 = new List<ServiceValueRange>();
            listup2105.Add(up2105);
            DefaultService["VDOLIVE"] = listup2105;
            #endregion

            #region WAIS
            ServiceValueRange up2106 = new ServiceValueRange();
            up2106.strType = "tcp";
            up2106.strSrcPortRange = "1-65535";
            up2106.strDstPortRange = "210-210";
            List<ServiceValueRange> listup2106 = new List<ServiceValueRange>();
            listup2106.Add(up2106);
            DefaultService["WAIS"] = listup2106;
            #endregion

            #region WINFRAME
            ServiceValueRange up2107 = new ServiceValueRange();
            up2107.strType = "tcp";
            up2107.strSrcPortRange = "1-65535";
            up2107.strDstPortRange = "1494-1494";
            List<ServiceValueRange> listup2107 = new List<ServiceValueRange>();
            listup2107.Add(up2107);
            ServiceValueRange up2108 = new ServiceValueRange();
            up2108.strType = "tcp";
            up2108.strSrcPortRange = "1-65535";
            up2108.strDstPortRange = "2598-2598";
            listup2107.Add(up2108);
            DefaultService["WINFRAME"] = listup2107;
            #endregion
        }

        /// <summary>
        /// Allocates a new, empty DefaultService and fills it; calling this again replaces the
        /// dictionary object, so code holding the previous one keeps seeing the old contents.
        /// </summary>
        public void SetGarletoDefaultService()
        {
            DefaultService = new Dictionary<string, List<ServiceValueRange>>();
            SetGarletoDefaultService0S5();
        }

        /// <summary>
        /// Fills RevertDefaultService with keys made of an uppercase label (TCP, UDP, TCP-UDP, IP
        /// or ICMP), a hyphen and a port, range, protocol number or ICMP type, each mapped to a
        /// predefined name. Unlike the forward table, a single value is written once, as "TCP-80",
        /// not "TCP-80-80". RevertDefaultService must already be allocated, and a key written twice
        /// keeps its last value.
        /// </summary>
        public void SetRevertGarletoDefaultServiceOS5()
        {
            {
                // Both the 1-65535 and 0-65535 spellings of a full port range map to the same
                // name; the combined TCP-UDP keys resolve to ALL, while single-protocol keys below
                // resolve to ALL_TCP or ALL_UDP.
                RevertDefaultService["TCP-UDP-1-65535"] = "ALL";
                RevertDefaultService["TCP-UDP-0-65535"] = "ALL";
                // Protocol-number keys IP-6 and IP-17 name ALL_TCP and ALL_UDP, alongside the
                // port-range keys below that name them too.
                RevertDefaultService["IP-6"] = "ALL_TCP";
                RevertDefaultService["IP-17"] = "ALL_UDP";
                RevertDefaultService["TCP-1-65535"] = "ALL_TCP";
                RevertDefaultService["UDP-1-65535"] = "ALL_UDP";
                RevertDefaultService["TCP-0-65535"] = "ALL_TCP";
                RevertDefaultService["UDP-0-65535"] = "ALL_UDP";
                RevertDefaultService["TCP-80"] = "HTTP";
                RevertDefaultService["TCP-443"] = "HTTPS";
                RevertDefaultService["TCP-7000-7009"] = "AFS3";
                RevertDefaultService["UDP-7000-7009"] = "AFS3";
                RevertDefaultService["TCP-UDP-7000-7009"] = "AFS3";
                RevertDefaultService["TCP-21"] = "FTP";
                // TCP-111, UDP-111 and TCP-UDP-111 are set here to NFS and set again further down
                // to ONC-RPC; the later writes are kept, so GetPreDefineService("TCP-111") returns
                // "ONC-RPC".
                RevertDefaultService["TCP-111"] = "NFS";
                RevertDefaultService["TCP-2049"] = "NFS";
                RevertDefaultService["UDP-111"] = "NFS";
                RevertDefaultService["UDP-2049"] = "NFS";
                RevertDefaultService["TCP-UDP-111"] = "NFS";
                RevertDefaultService["TCP-UDP-2049"] = "NFS";
                RevertDefaultService["TCP-139"] = "SAMBA";
                RevertDefaultService["TCP-445"] = "SMB";
                RevertDefaultService["UDP-69"] = "TFTP";
                RevertDefaultService["TCP-143"] = "IMAP";
                RevertDefaultService["TCP-993"] = "IMAPS";
                RevertDefaultService["TCP-110"] = "POP3";
                RevertDefaultService["TCP-995"] = "POP3S";
                RevertDefaultService["TCP-25"] = "SMTP";
                RevertDefaultService["TCP-465"] = "SMTPS";
                RevertDefaultService["TCP-179"] = "BGP";
                // Distinct bounds stay in the key, as in "UDP-67-68", so a lookup for DHCP must
                // use that exact form; "UDP-67" is not a key.
                RevertDefaultService["UDP-67-68"] = "DHCP";
                RevertDefaultService["UDP-546-547"] = "DHCP6";
                RevertDefaultService["TCP-53"] = "DNS";
                RevertDefaultService["UDP-53"] = "DNS";
                RevertDefaultService["TCP-UDP-53"] = "DNS";
                RevertDefaultService["TCP-123"] = "NTP";
                RevertDefaultService["UDP-123"] = "NTP";
                RevertDefaultService["TCP-UDP-123"] = "NTP";
                RevertDefaultService["IP-89"] = "OSPF";
                // ICMP keys carry only the type, so ICMP-8 names PING; ALL_ICMP has no key of its
                // own in this table.
                RevertDefaultService["ICMP-8"] = "PING";
                RevertDefaultService["UDP-520"] = "RIP";
                RevertDefaultService["TCP-161-162"] = "SNMP";
                RevertDefaultService["UDP-161-162"] = "SNMP";
                RevertDefaultService["TCP-UDP-161-162"] = "SNMP";
                RevertDefaultService["UDP-514"] = "SYSLOG";
                RevertDefaultService["UDP-33434-33535"] = "TRACEROUTE";
                RevertDefaultService["TCP-88"] = "KERBEROS";
                RevertDefaultService["UDP-88"] = "KERBEROS";
                RevertDefaultService["TCP-UDP-88"] = "KERBEROS";
                RevertDefaultService["TCP-389"] = "LDAP";
                RevertDefaultService["UDP-389"] = "LDAP_UDP";
                RevertDefaultService["UDP-1812-1813"] = "RADIUS";
                RevertDefaultService["TCP-135"] = "DCE-RPC";
                RevertDefaultService["UDP-135"] = "DCE-RPC";
                RevertDefaultService["TCP-UDP-135"] = "DCE-RPC";
                RevertDefaultService["TCP-111"] = "ONC-RPC";
                RevertDefaultService["UDP-111"] = "ONC-RPC";
                RevertDefaultService["TCP-UDP-111"] = "ONC-RPC";
                RevertDefaultService["TCP-5631"] = "PC-Anywhere";
                RevertDefaultService["UDP-5632"] = "PC-Anywhere";
                RevertDefaultService["TCP-3389"] = "RDP";
                RevertDefaultService["TCP-22"] = "SSH";
                RevertDefaultService["TCP-23"] = "TELNET";
                RevertDefaultService["TCP-5900"] = "VNC";
                RevertDefaultService["TCP-1512"] = "WINS";
                RevertDefaultService["UDP-1512"] = "WINS";
                RevertDefaultService["TCP-6000-6063"] = "X-WINDOWS";
                RevertDefaultService["IP-51"] = "AH";
                RevertDefaultService["IP-50"] = "ESP";
                RevertDefaultService["IP-47"] = "GRE";
                // IKE gets one key per udp port, 500 and 4500, and no TCP-UDP key, since both of
                // its forward ranges are udp.
                RevertDefaultService["UDP-500"] = "IKE";
                RevertDefaultService["UDP-4500"] = "IKE";
                RevertDefaultService["TCP-1701"] = "L2TP";
                RevertDefaultService["UDP-1701"] = "L2TP";
                RevertDefaultService["TCP-UDP-1701"] = "L2TP";
                RevertDefaultService["TCP-1723"] = "PPTP";
                RevertDefaultService["TCP-1080"] = "SOCKS";
                RevertDefaultService["UDP-1080"] = "SOCKS";
                RevertDefaultService["TCP-UDP-1080"] = "SOCKS";
                RevertDefaultService["TCP-3128"] = "SQUID";
                RevertDefaultService["TCP-1720"] = "H323";
                RevertDefaultService["TCP-1503"] = "H323";
                RevertDefaultService["UDP-1719"] = "H323";
                RevertDefaultService["TCP-6660-6669"] = "IRC";
                RevertDefaultService["TCP-1433-1434"] = "MS-SQL";
                RevertDefaultService["TCP-3306"] = "MYSQL";
                RevertDefaultService["TCP-554"] = "RTSP";
                RevertDefaultService["TCP-7070"] = "RTSP";
                RevertDefaultService["TCP-8554"] = "RTSP";
                RevertDefaultService["UDP-554"] = "RTSP";
                RevertDefaultService["TCP-UDP-554"] = "RTSP";
                RevertDefaultService["TCP-2000"] = "SCCP";
                RevertDefaultService["UDP-5060"] = "SIP";
                RevertDefaultService["TCP-1863"] = "SIP-MSNmessenger";
                RevertDefaultService["TCP-5190-5194"] = "AOL";
                RevertDefaultService["TCP-2401"] = "CVSPSERVER";
                RevertDefaultService["UDP-2401"] = "CVSPSERVER";
                RevertDefaultService["TCP-UDP-2401"] = "CVSPSERVER";
                RevertDefaultService["TCP-79"] = "FINGER";
                RevertDefaultService["TCP-70"] = "GOPHER";
                RevertDefaultService["ICMP-17"] = "INFO_ADDRESS";
                RevertDefaultService["ICMP-15"] = "INFO_REQUEST";
                // This write replaces the earlier TCP-389 value, so TCP-389 resolves to
                // Internet-Locator-Service rather than LDAP; UDP-389 still gives LDAP_UDP.
                RevertDefaultService["TCP-389"] = "Internet-Locator-Service";
                RevertDefaultService["UDP-2427"] = "MGCP";
                RevertDefaultService["UDP-2727"] = "MGCP";
                RevertDefaultService["TCP-1755"] = "MMS";
                RevertDefaultService["UDP-1024-5000"] = "MMS";
                RevertDefaultService["TCP-119"] = "NNTP";
                // TCP-1720 was set to H323 above and is replaced here, so it resolves to
                // NetMeeting; H323 is still reachable through TCP-1503 and UDP-1719.
                RevertDefaultService["TCP-1720"] = "NetMeeting";
                RevertDefaultService["UDP-26000"] = "QUAKE";
                RevertDefaultService["UDP-27000"] = "QUAKE";
                RevertDefaultService["UDP-27910"] = "QUAKE";
                RevertDefaultService["UDP-27960"] = "QUAKE";
                RevertDefaultService["UDP-1645-1646"] = "RADIUS-OLD";
                RevertDefaultService["UDP-7070"] = "RAUDIO";
                RevertDefaultService["TCP-512"] = "REXEC";
                RevertDefaultService["TCP-513"] = "RLOGIN";
                RevertDefaultService["TCP-514"] = "RSH";
                RevertDefaultService["UDP-517-518"] = "TALK";
                RevertDefaultService["ICMP-13"] = "TIMESTAMP";
                RevertDefaultService["TCP-540"] = "UUCP";
                // TCP-7000-7010 (VDOLIVE) and TCP-7000-7009 (AFS3) differ only in the upper bound,
                // so the key has to match the range exactly.
                RevertDefaultService["TCP-7000-7010"] = "VDOLIVE";
                RevertDefaultService["TCP-210"] = "WAIS";
                RevertDefaultService["TCP-1494"] = "WINFRAME";
                RevertDefaultService["TCP-2598"] = "WINFRAME";
            }
        }

        /// <summary>
        /// Allocates a new RevertDefaultService and fills it; the constructor calls this after the
        /// forward builder, though neither builder reads the other's dictionary.
        /// </summary>
        public void SetRevertGarletoDefaultService()
        {
            RevertDefaultService = new Dictionary<string, string>();
            SetRevertGarletoDefaultServiceOS5();
        }

        /// <summary>
        /// Looks up a key such as "TCP-443" and returns its predefined name, here "HTTPS", or an
        /// empty string when the key is absent. Matching is exact and case-sensitive, so "tcp-443"
        /// is not found. strServName must not be null, because Dictionary.ContainsKey throws
        /// ArgumentNullException for a null key.
        /// </summary>
        public String GetPreDefineService(string strServName)
        {
            string strTem = "";
            if (RevertDefaultService.ContainsKey(strServName))
            {
                strTem = RevertDefaultService[strServName];
            }
            return strTem;
        }

        /// <summary>
        /// Adds three counts to sDict: "Service" for TCP/UDP, ICMP and other objects together,
        /// "Service Group" for groups, and "Maximum Service Group Members". Predefined services are
        /// not counted. A null sDict is ignored. Dictionary.Add throws when a key already exists,
        /// so sDict must not yet hold any of these three names.
        /// </summary>
        public override void GetConversionStatistics(Dictionary<string, int> sDict)
        {
            if (sDict != null)
            {
                int n1 = 0;
                // A collection whose FWCollection is null adds nothing and is not asked for a
                // count; with 3 TCP/UDP, 0 ICMP and 2 other objects, "Service" is 5.
                if (TUC.FWCollection != null)
                {
                    n1 += TUC.GetFWCollectionCount();
                }
                if (ICMPC.FWCollection != null)
                {
                    n1 += ICMPC.GetFWCollectionCount();
                }
                if (OTHERC.FWCollection != null)
                {
                    n1 += OTHERC.GetFWCollectionCount();
                }
                sDict.Add("Service", n1);

                // When GROUPC.FWCollection is null, both group statistics are still added, each as
                // 0.
                int n2 = 0; int n3 = 0;
                if (GROUPC.FWCollection != null)
                {
                    n2 += GROUPC.GetFWCollectionCount();
                    // The maximum member count comes from GROUPC alone and is reported as-is, not
                    // summed with anything else.
                    n3 += GROUPC.GetServiceGroupMaxMember();
                }
                sDict.Add("Service Group", n2);
                sDict.Add("Maximum Service Group Members", n3);
            }
        }

        /// <summary>
        /// Expands a service name into a flat list of names. A name found in TUC, ICMPC or OTHERC,
        /// or in the predefined table, is returned alone; otherwise the group collection expands
        /// it, given the member collections and the predefined table. An unknown name yields an
        /// empty list. Unlike GetRangeFormatService, predefined names are checked before groups
        /// here, so a group sharing a predefined name is not expanded.
        /// </summary>
        public List<string> FlatService(string PK)
        {
            List<string> lst = new List<string>();
            //step 1
            if (!TUC.CheckPKConstrain(PK))
            {
                // A false CheckPKConstrain result is taken to mean the name is defined in that
                // collection, so it is returned unchanged and no further source is checked.
                lst.Add(PK);
                return lst;
            }
            //step 2
            if (!ICMPC.CheckPKConstrain(PK))
            {
                lst.Add(PK);
                return lst;
            }
            //step 3
            if (!OTHERC.CheckPKConstrain(PK))
            {
                lst.Add(PK);
                return lst;
            }
            //step 4
            if (DefaultService.ContainsKey(PK))
            {
                // A predefined name such as "DNS" is returned as the single name, not as its
                // ranges.
                lst.Add(PK);
                return lst;
            }
            //step 5
            List<string> l5 = GROUPC.FlatService(PK, TUC, ICMPC, OTHERC, DefaultService);
            // The group's expansion is copied into a new list; an empty expansion falls through to
            // the same empty result as an unknown name.
            if (l5.Count > 0)
            {
                lst.AddRange(l5);
                return lst;
            }
            return lst;
        }

    }
}
