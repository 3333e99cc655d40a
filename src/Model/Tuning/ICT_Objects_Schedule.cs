/*
 * Models firewall schedules of three kinds: one-time windows with a date and time, recurring
 * windows with a time of day and a weekday list, and groups that list member names. ScheduleALL
 * holds one collection of each kind and passes most operations to all three in a fixed order:
 * once, recurring, then group. Group changes flow back to members: editing a group's MemberList or
 * deleting a group makes ScheduleALL re-run the once and recurring collections' group-reference
 * update for that group, and a policy that references a group also tags each once or recurring
 * member of it. Dates and times are stored as strings and parsed on demand by the dt properties,
 * which log and fall back to the current time on input that fails to parse.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using DalneTec.Model.ModelObject.TuningModel;

namespace DalneTec.Model.Tuning
{
    /// <summary>
    /// Each entry of FWCollection holds a dictionary from object name to group, and every method
    /// here walks all of those inner dictionaries.
    /// </summary>
    public class ScheduleGroupCollection : BaseSceduleCollection<ScheduleGroup>, IFWGroupObjectCollection
    {
        public ScheduleGroupCollection(Dictionary<string, ScheduleGroup> c)
            : base(c)
        {
            // The name-length limit is read from the current conversion job's OS version at
            // construction, so a job must be active when the collection is built.
            var fwVersion = ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer;

            if (fwVersion == GaldaviaOSVersion.OS52)
            {
                FWObjNameLen = Constants.GALDAVIA_OS5_SCHEDULE_GROUP_NAME_LEN;
            }
            else
            {
                FWObjNameLen = Constants.GALDAVIA_OS5_SCHEDULE_GROUP_NAME_LEN;
            }


        }

        /// <summary>
        /// Syncs one policy's references with every group: groups the policy names gain the
        /// reference, and so do their once and recurring members, while groups it does not name
        /// lose it. Members are only ever tagged here, never untagged.
        /// </summary>
        public void UpdatePolicyReference(string package, PolicyOrg p, ScheduleOnceCollection AI, ScheduleRecurCollection AR)
        {
            foreach (var dic in this.FWCollection)
            {
                foreach (var kvp in dic.Value)
                {
                    var obj = kvp.Value;
                    
                    // Matching uses the group's dictionary key, not its Name property.
                    if (p.HasReferenceSchedule(kvp.Key))
                    {
                        
                        obj.AddReferencePolicy(package, p, ConverterManager.Instance.GetCurrentDomain());
                       
                        
                        // Members are gathered into a map keyed by name, so a name found in
                        // several inner dictionaries is tagged only once for this group.
                        var obj2 = new Dictionary<string, BaseFWObject>();
                        GetNestedAddrObjs(obj, obj2, AI, AR);

                        foreach (var kvp2 in obj2)
                        {

                            kvp2.Value.AddReferencePolicy(package, p, ConverterManager.Instance.GetCurrentDomain());
                        }
                    }
                    else
                    {
                        // The policy's index and location identify which reference to drop.
                        obj.DeleteReferencedPolicy(package, p.nIndex, ConverterManager.Instance.GetCurrentDomain(), p.gLocation);
                    }
                }
            }

        }

        /// <summary>
        /// Looks up the group's member names among once and recurring schedules only; names that
        /// belong to groups or match nothing are skipped, so nesting resolves just one level deep.
        /// Once schedules are scanned first, so if both kinds share a name the once object is kept.
        /// Example: members ["night", "x"] where "night" is a recurring schedule yields only
        /// {night}.
        /// </summary>
        private void GetNestedAddrObjs(ScheduleGroup ap, Dictionary<string, BaseFWObject> objDic, ScheduleOnceCollection AI, ScheduleRecurCollection AR)
        {
            {
                foreach (var dic in AI.FWCollection)
                {
                    foreach (var kvp in dic.Value)
                    {
                        if (ap.HasMember(kvp.Key) && !objDic.ContainsKey(kvp.Key))
                        {

                            objDic.Add(kvp.Key, kvp.Value);
                        }
                    }
                }

                foreach (var dic in AR.FWCollection)
                {
                    foreach (var kvp in dic.Value)
                    {
                        if (ap.HasMember(kvp.Key) && !objDic.ContainsKey(kvp.Key))
                        {

                            objDic.Add(kvp.Key, kvp.Value);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Rewrites every group that lists oldPK so it lists newPK instead, keeping group
        /// membership valid after a schedule is renamed.
        /// </summary>
        public void UpdateForMemberPKEdit(string FWType, string oldPK, string newPK)
        {
            foreach (var dic in FWCollection)
            {
                foreach (var kvp in dic.Value)
                {
                    var p1 = kvp.Value;
                    if (p1.HasMember(oldPK))
                    {
                        p1.ReplaceMember(oldPK, newPK);
                    }
                }
            }
        }


    }

    /// <summary>
    /// Front for the three schedule collections; callers add, edit, delete and query through it,
    /// and it routes each call by object type name or runtime type.
    /// </summary>
    public class ScheduleALL : BaseALLCollection, IFWGroupObjectCollection
    {
        public ScheduleALL(ScheduleOnceCollection i, ScheduleRecurCollection r, ScheduleGroupCollection g)
        {
            OC = i;
            RC = r;
            GROUPC = g;
        }

        /// <summary>
        /// A key passes only if all three collections accept it, so a name is checked against once,
        /// recurring and group schedules together; &amp;&amp; stops at the first collection that
        /// rejects it.
        /// </summary>
        public bool CheckPKConstrain(string key)
        {
            return OC.CheckPKConstrain(key) && RC.CheckPKConstrain(key) && GROUPC.CheckPKConstrain(key);
        }

        /// <summary>
        /// A length is accepted only if every collection accepts it; the group collection's limit
        /// is set from the OS version in its constructor.
        /// </summary>
        public bool CheckPKObjNameLen(int len)
        {
            return OC.CheckPKObjNameLen(len) && RC.CheckPKObjNameLen(len) && GROUPC.CheckPKObjNameLen(len);
        }


        /// <summary>
        /// Returns, in input order, each name for which CheckPKConstrain holds across all three
        /// collections; "always" is never reported, duplicates in listObj are reported as often as
        /// they occur, and an empty input gives an empty list.
        /// </summary>
        public override List<string> FindUndefinedObject(List<string> listObj)
        {
            List<string> undefinedObj = new List<string>();
            foreach (var name in listObj)
            {
                if (name != "always")
                {
                    if (CheckPKConstrain(name))
                    {
                        undefinedObj.Add(name);
                    }
                }
            }
            return undefinedObj;
        }



        #region Policy Trim
        /// <summary>
        /// Once and recurring names are trimmed first, each given the group collection, and group
        /// names last.
        /// </summary>
        public void TrimObjectName()
        {
            OC.TrimObjectName(GROUPC);
            RC.TrimObjectName(GROUPC);
            GROUPC.TrimObjectName();
        }

        public void UpdateFWObjectCollectionStorage()
        {
            OC.UpdateGlobalStorage();
            RC.UpdateGlobalStorage();
            GROUPC.UpdateGlobalStorage();
        }
        #endregion

        #region Add
        //--------OrgPolicy check-----begin
        public void ClearPolicyReference()
        {
            try
            {
                OC.ClearPolicyReference();
                RC.ClearPolicyReference();
                GROUPC.ClearPolicyReference();
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Groups go last and are handed the once and recurring collections, because a group the
        /// policy references also tags its members in those collections. An exception in any step
        /// skips the later steps and is rethrown.
        /// </summary>
        public void UpdatePolicyReference(string package, PolicyOrg p)
        {
            try
            {
                OC.UpdatePolicyReference(package, p);
                RC.UpdatePolicyReference(package, p);
                GROUPC.UpdatePolicyReference(package, p, OC, RC);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Re-runs the once and recurring collections' group-reference update for every group, one
        /// group at a time; with no groups nothing is called.
        /// </summary>
        public void UpdateGroupReferenceALL()
        {

            foreach (var dic in this.GROUPC.FWCollection)
            {
                foreach (var kvp in dic.Value)
                {
                    var obj = kvp.Value;

                    OC.UpdateGroupReference(obj);
                    RC.UpdateGroupReference(obj);
                }
            }
        }


        /// <summary>
        /// Starts from a placeholder with no members named grpKey, which is what gets passed when
        /// the group no longer exists, such as after Delete. The update calls run once per inner
        /// dictionary, and dictionaries scanned before the one holding grpKey pass the placeholder.
        /// </summary>
        public void UpdateGroupReferenceSpec(string grpKey)
        {
            ScheduleGroup o = new ScheduleGroup(grpKey);

            foreach (var dic in this.GROUPC.FWCollection)
            {
                if (dic.Value.ContainsKey(grpKey))
                {
                    o = dic.Value[grpKey];
                }

                OC.UpdateGroupReference(o);
                RC.UpdateGroupReference(o);

            }

        }
        #endregion

        //--------OrgPolicy check-----end

        public void Add<T>(string key, T obj) where T : BaseFWObject
        {
            // Routes by runtime type; an object of any other type is not added and no error is
            // raised.
            if (obj is ScheduleOnce)
            {
                OC.Add(key, obj);
                return;
            }
            if (obj is ScheduleRecur)
            {
                RC.Add(key, obj);
                return;
            }
            if (obj is ScheduleGroup)
            {
                GROUPC.Add(key, obj);
            }

        }

        /// <summary>
        /// Dispatches on objName and returns what the collection's Edit returns, or null for an
        /// unknown name. A change to a group's MemberList also refreshes member references for that
        /// group, taking PK as the group's key string.
        /// </summary>
        public BaseFWObject Edit(string objName, object PK, string property, object oldValue, object newValue, bool isPKEdit)
        {
            switch (objName)
            {
                case "ScheduleOnce":
                    return OC.Edit(objName, PK, property, oldValue, newValue, isPKEdit);
                case "ScheduleRecur":
                    return RC.Edit(objName, PK, property, oldValue, newValue, isPKEdit);
                case "ScheduleGroup":
                    var obj = GROUPC.Edit(objName, PK, property, oldValue, newValue, isPKEdit);
                    if (property == "MemberList")
                    {
                        this.UpdateGroupReferenceSpec(PK as string);
                    }
                    return obj;
            }
            return null;
        }

        /// <summary>
        /// Unknown names do nothing. Deleting a group is followed by a reference refresh for its
        /// key; if the key is no longer present, that refresh runs with a placeholder group that
        /// has no members.
        /// </summary>
        public void Delete(string objName, object PK)
        {
            IFWObjectCollection o = GetColectionByName(objName);
            if (GetColectionByName(objName) != null)
            {
                o.Delete(objName, PK);


                if (objName == "ScheduleGroup")
                {
                    this.UpdateGroupReferenceSpec(Convert.ToString(PK));
                }
            }

        }

        /// <summary>
        /// Only groups hold member names, so only the group collection needs the rename.
        /// </summary>
        public void UpdateForMemberPKEdit(string FWType, string oldPK, string newPK)
        {
            GROUPC.UpdateForMemberPKEdit(FWType, oldPK, newPK);
        }

        protected override IFWObjectCollection GetColectionByName(string objName)
        {
            switch (objName)
            {
                case "ScheduleOnce":
                    return OC;
                case "ScheduleRecur":
                    return RC;
                case "ScheduleGroup":
                    return GROUPC;
            }
            return null;
        }

#region Policy Cleanup

        public void CleanupByPolicyReference()
        {
            OC.CleanupByPolicyReference();
            RC.CleanupByPolicyReference();
            GROUPC.CleanupByPolicyReference();
        }
#endregion

        #region Report
        /// <summary>
        /// Concatenates tooltip lines from once, recurring and group collections in that order;
        /// each collection decides which of the names it contributes.
        /// </summary>
        public override List<string> GetToolTipString(List<string> names)
        {
            List<string> str = new List<string>();
            var sOC = OC.GetToolTipString(names);
            if (sOC.Count > 0)
            {
                str.AddRange(sOC);
            }

            var sRC = RC.GetToolTipString(names);
            if (sRC.Count > 0)
            {
                str.AddRange(sRC);
            }

            var sGRPC = GROUPC.GetToolTipString(names);
            if (sGRPC.Count > 0)
            {
                str.AddRange(sGRPC);
            }

            return str;
        }

        /// <summary>
        /// Writes two counts: "Schedule" sums once and recurring objects, and "Schedule Group"
        /// counts groups; for example 3 once and 2 recurring give Schedule = 5. A collection whose
        /// FWCollection is null counts as 0. Dictionary.Add throws if either key is already
        /// present, so sDict must not hold them yet; a null sDict is ignored.
        /// </summary>
        public override void GetConversionStatistics(Dictionary<string, int> sDict)
        {
            if (sDict != null)
            {
                int total = 0;
                if (OC.FWCollection != null)
                {
                    total += OC.GetFWCollectionCount();
                }
                if (RC.FWCollection != null)
                {
                    total += RC.GetFWCollectionCount();
                }

                sDict.Add("Schedule", total);

                int grpNum = 0;
                if (GROUPC.FWCollection != null)
                {
                    grpNum = GROUPC.GetFWCollectionCount();
                }
                sDict.Add("Schedule Group", grpNum);
            }

        }

        #endregion

        /// <summary>
        /// Set by the constructor and used by the methods above without null checks.
        /// </summary>
        public ScheduleOnceCollection OC { get; set; }
        public ScheduleRecurCollection RC { get; set; }
        public ScheduleGroupCollection GROUPC { get; set; }
    }

    #region Schedule
    /// <summary>
    /// One-time schedule: start and end each keep year, month, day and an hour:minute time as
    /// separate strings, and dtStart and dtEnd convert them to and from DateTime.
    /// </summary>
    public class ScheduleOnce : BaseFWObject, IToolTipObject
    {
        public ScheduleOnce() { }

        /// <summary>
        /// Goes through the dtStart setter, so a start equal to the placeholder moment leaves the
        /// start fields empty.
        /// </summary>
        public ScheduleOnce(DateTime st, DateTime ed)
        {
            dtStart = st;
            dtEnd = ed;
        }

        public String Name { get; set; }
        public String StartTime { get; set; }
        public String StartDay { get; set; }
        public String StartMonth { get; set; }
        public String StartYear { get; set; }
        public String EndTime { get; set; }
        public String EndDay { get; set; }
        public String EndMonth { get; set; }
        public String EndYear { get; set; }

        /// <summary>
        /// Computed from the string fields and excluded from JSON, so only the strings are
        /// serialized. An empty year, month or day reads as a fixed placeholder moment, and the
        /// setter turns that same moment back into empty strings, so the unset state round-trips.
        /// </summary>
        [JsonIgnore]
        public DateTime dtStart
        {
            get
            {
                try
                {
                    if (StartYear.Length > 0 && StartMonth.Length > 0 && StartDay.Length > 0)
                    {
                        int year = Convert.ToInt32(StartYear);
                        int month = Convert.ToInt32(StartMonth);
                        int day = Convert.ToInt32(StartDay);

                        // The time is split at the first colon: "9:05" gives i = 1, h = 9, and m
                        // from Substring(2, 2) = "05", so 5. A time with no colon makes Substring
                        // throw and lands in the catch.
                        int i = StartTime.IndexOf(':');
                        int h = Convert.ToInt32(StartTime.Substring(0, i));
                        int m = Convert.ToInt32(StartTime.Substring(i + 1, StartTime.Length - 1 - i));

                        return new DateTime(year, month, day, h, m, 0);
                    }
                    else
                    {
                        return new DateTime(2001, 1, 1, 0, 0, 0);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including a null field, is logged with the raw parts and the
                    // current time is returned, so callers get no exception but the value then
                    // depends on when it is read.
                    ConverterManager.Instance.CurrentLogger.Error("Get dtStart Failed： " + Name + "_" + StartYear + "_" + StartMonth + "_" + StartDay + "_" + StartTime + "\r\n" + ex.Message);
                    return DateTime.Now;
                }
            }
            set
            {
                try
                {
                    // Only year, month, day, hour and minute are compared, so seconds do not
                    // matter.
                    if (value.Year == 2001 && value.Month == 1 && value.Day == 1 && value.Hour == 0 && value.Minute == 0)
                    {
                        StartYear = "";
                        StartMonth = "";
                        StartDay = "";
                        StartTime = "";
                    }
                    else
                    {
                        StartYear = Convert.ToString(value.Year);
                        StartMonth = Convert.ToString(value.Month);
                        StartDay = Convert.ToString(value.Day);
                        // HH and mm pad to two digits on a 24-hour clock, so 7:03 PM is stored as
                        // "19:03".
                        StartTime = (string.Format("{0:HH}", value) + ":" + string.Format("{0:mm}", value));
                    }
                }
                catch (Exception ex)
                {
                    ConverterManager.Instance.CurrentLogger.Error("Set dtStart Failed： " + Name + "_" + value + "\r\n" + ex.Message);
                }
            }
        }

        [JsonIgnore]
        public DateTime dtEnd
        {
            get
            {
                try
                {
                    // Unlike dtStart there is no empty check: an empty part makes Convert.ToInt32
                    // throw, so an unset end is logged and reads as the current time.
                    int year = Convert.ToInt32(EndYear);
                    int month = Convert.ToInt32(EndMonth);
                    int day = Convert.ToInt32(EndDay);

                    int i = EndTime.IndexOf(':');
                    int h = Convert.ToInt32(EndTime.Substring(0, i));
                    int m = Convert.ToInt32(EndTime.Substring(i + 1, EndTime.Length - 1 - i));

                    return new DateTime(year, month, day, h, m, 0);
                }
                catch (Exception ex)
                {
                    ConverterManager.Instance.CurrentLogger.Error("Get dtEnd Failed： " + Name + "_" + EndYear + "_" + EndMonth + "_" + EndDay + "_" + EndTime + "\r\n" + ex.Message);
                    return DateTime.Now;
                }
            }
            set
            {
                try
                {
                    // No placeholder mapping here; every value is written out in full.
                    EndYear = Convert.ToString(value.Year);
                    EndMonth = Convert.ToString(value.Month);
                    EndDay = Convert.ToString(value.Day);
                    EndTime = (string.Format("{0:HH}", value) + ":" + string.Format("{0:mm}", value));
                }
                catch (Exception ex)
                {
                    ConverterManager.Instance.CurrentLogger.Error("Set dtEnd Failed： " + Name + "_" + value + "\r\n" + ex.Message);
                }
            }
        }



        public override string GetToolTipString()
        {
            // Reads each dt property twice, so a field that fails to parse is logged twice.
            string str = string.Format("{0}： {1} {2}-{3} {4}", "Once", dtStart.ToShortDateString(), dtStart.ToShortTimeString(), dtEnd.ToShortDateString(), dtEnd.ToShortTimeString());
            return str;
        }

        /// <summary>
        /// Records the removal in the current domain's conversion log under "Removed Unreferenced
        /// Objects".
        /// </summary>
        public override void LogCleanup()
        {
            ConversionLog log = new ConversionLog(4, DateTime.Now.ToShortTimeString(), "Schedule", "Remove unreferenced onetime schedule object " + Name, "");
            ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain(), "Removed Unreferenced Objects", log);
        }
    }

    /// <summary>
    /// Recurring schedule: a daily start and end time plus a list of weekday names, with no date.
    /// </summary>
    public class ScheduleRecur : BaseFWObject, IToolTipObject
    {
        public ScheduleRecur() { }

        public ScheduleRecur(DateTime dtS, DateTime dtE)
        {
            dtStart = dtS;
            dtEnd = dtE;
        }



        public string Name { get; set; }
        public String StartTime { get; set; }
        public String EndTime { get; set; }
        public List<string> WeekdayList { get; set; }

        /// <summary>
        /// Appends a semicolon after each weekday: ["mon", "wed"] gives "mon;wed;"; a null list
        /// gives an empty string.
        /// </summary>
        [JsonIgnore]
        public String GetWeekDayStr
        {
            get
            {
                string ret = "";
                if (WeekdayList != null)
                {
                    foreach (string s in WeekdayList)
                    {
                        ret += (s + ";");
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Case-insensitive match under the current culture, so "Mon" matches "mon"; a null list
        /// means no day is selected.
        /// </summary>
        public bool IsDayInWeekSelected(String day)
        {
            if (WeekdayList != null)
            {
                foreach (string s in WeekdayList)
                {
                    if (s.Equals(day, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return true;
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Only hour and minute come from StartTime; the date part is a fixed day in 2000, so
        /// comparing two of these values compares times of day only.
        /// </summary>
        [JsonIgnore]
        public DateTime dtStart
        {
            get
            {
                try
                {
                    int i = StartTime.IndexOf(':');
                    int h = Convert.ToInt32(StartTime.Substring(0, i));
                    int m = Convert.ToInt32(StartTime.Substring(i + 1, StartTime.Length - 1 - i));

                    return new DateTime(2000, 1, 1, h, m, 0);
                }
                catch (Exception ex)
                {
                    ConverterManager.Instance.CurrentLogger.Error("Get dtStart Failed： " + Name + "_" + StartTime + "\r\n" + ex.Message);
                    // The fallback is the current time, which carries today's date rather than the
                    // fixed one used on success.
                    return DateTime.Now;
                }
            }
            set
            {
                try
                {
                    // Stored zero-padded on a 24-hour clock, as in ScheduleOnce.
                    StartTime = (string.Format("{0:HH}", value) + ":" + string.Format("{0:mm}", value));
                }
                catch (Exception ex)
                {
                    ConverterManager.Instance.CurrentLogger.Error("Set dtStart Failed： " + Name + "_" + value + "\r\n" + ex.Message);
                }
            }
        }

        [JsonIgnore]
        public DateTime dtEnd
        {
            get
            {
                try
                {
                    int i = EndTime.IndexOf(':');
                    int h = Convert.ToInt32(EndTime.Substring(0, i));
                    int m = Convert.ToInt32(EndTime.Substring(i + 1, EndTime.Length - 1 - i));

                    return new DateTime(2000, 1, 1, h, m, 0);
                }
                catch (Exception ex)
                {
                    ConverterManager.Instance.CurrentLogger.Error("Get dtEnd Failed： " + Name + "_" + EndTime + "\r\n" + ex.Message);
                    return DateTime.Now;
                }
            }
            set
            {
                try
                {
                    EndTime = (string.Format("{0:HH}", value) + ":" + string.Format("{0:mm}", value));
                }
                catch (Exception ex)
                {
                    ConverterManager.Instance.CurrentLogger.Error("Set dtEnd Failed： " + Name + "_" + value + "\r\n" + ex.Message);
                }
            }
        }


        /// <summary>
        /// Shows the raw StartTime and EndTime strings; weekdays are not included.
        /// </summary>
        public override string GetToolTipString()
        {
            string str = string.Format("{0}： {1}-{2}", "Recure", StartTime, EndTime);
            return str;
        }
        public override void LogCleanup()
        {
            ConversionLog log = new ConversionLog(4, DateTime.Now.ToShortTimeString(), "Schedule", "Remove unreferenced recur schedule object " + Name, "");
            ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain(), "Removed Unreferenced Objects", log);
        }

    }

    /// <summary>
    /// Group of schedules held by member name only; members are resolved against the once and
    /// recurring collections by ScheduleGroupCollection.
    /// </summary>
    public class ScheduleGroup : BaseFWObject, IToolTipObject
    {
        public ScheduleGroup() { }
        public ScheduleGroup(string n)
        {
            this.Name = n;
        }

        public string Name { get; set; }

        public List<string> MemberList { get; set; }

        /// <summary>
        /// A null MemberList gives an empty string without the label, while an empty list still
        /// gets the label. Example: ["a", "b"] gives "ScheduleGroup： a; b; ".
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

                str = string.Format("{0}： {1}", "ScheduleGroup", str);
                return str;
            }
            else
            {
                return str;
            }

        }

        public override void LogCleanup()
        {
            ConversionLog log = new ConversionLog(4, DateTime.Now.ToShortTimeString(), "Schedule", "Remove unreferenced schedule group object " + Name, "");
            ConverterManager.Instance.ConversionLogs.AddLog(ConverterManager.Instance.GetCurrentDomain(), "Removed Unreferenced Objects", log);
        }


        public bool HasMember(string name)
        {
            // Exact, case-sensitive match; a null list has no members.
            return this.MemberList != null && this.MemberList.Contains(name);
        }

        /// <summary>
        /// Replaces every occurrence in place, so duplicates are all renamed and order is kept.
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

        /// <summary>
        /// Same "; " joining as the tooltip, without the label.
        /// </summary>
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

    #endregion Service
}
