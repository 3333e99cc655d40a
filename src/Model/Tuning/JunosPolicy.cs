/*
 * Holds one Junos security policy and formats it as grid rows for the merge form and the NAT
 * review form. Each row method joins the list properties with "; ", shows "-" for an empty result
 * and "always" for an empty schedule, and maps the status to "Enabled" or "Disabled". Each column
 * method returns headers in the same order as its row.
 */
using System;
using System.Collections.Generic;
using DalneTec.Utils;

/*
 *  作用： junos policy的数据结构
 * 
 * */
namespace DalneTec.Model.Tuning
{
    public class JunosPolicy : OriginalPolicy
    {
        /// <summary>
        /// Policy number, shown in the "No." column as its decimal string.
        /// </summary>
        public Int32 nIndex
        {
            get;
            set;
        }

        public String Name
        {
            get;
            set;
        }

        public String Status
        {
            get;
            set;
        }

        public String FromZone
        {
            get;
            set;
        }

        public String ToZone
        {
            get;
            set;
        }

        public String Schedule
        {
            get;
            set;
        }

        public String LogicalSystem
        {
            get;
            set;
        }

        /// <summary>
        /// Action, Application, SrcAddr and DstAddr are joined by MiscUtil.StringListCat with "; "
        /// when a row is built.
        /// </summary>
        public List<String> Action
        {
            get;
            set;
        }

        public List<String> Application
        {
            get;
            set;
        }

        public List<String> SrcAddr
        {
            get;
            set;
        }

        public List<String> DstAddr
        {
            get;
            set;
        }

        public override List<String> GetMergeFormRowContent()
        {
            String src = MiscUtil.StringListCat(this.SrcAddr, "; ");
            if (String.IsNullOrEmpty(src))
                src = "-";
            String dst = MiscUtil.StringListCat(this.DstAddr, "; ");
            if (String.IsNullOrEmpty(dst))
                dst = "-";
            String service = MiscUtil.StringListCat(this.Application, "; ");
            if (String.IsNullOrEmpty(service))
                service = "-";
            String action = MiscUtil.StringListCat(this.Action, "; ");
            if (String.IsNullOrEmpty(action))
                action = "-";
            String schedule = String.IsNullOrEmpty(this.Schedule) ? "always" : this.Schedule;
            // A missing status or exactly "enable" counts as enabled; any other value, for example
            // "disable" or "Enable", shows as Disabled.
            String status = String.IsNullOrEmpty(this.Status) || this.Status == "enable" ? "Enabled" : "Disabled";

            // Ten cells in the order of GetMergeFormColName; Name and the two zones are passed
            // through unchanged, with no "-" substitute when empty.
            String[] data = { this.nIndex.ToString(), this.Name, this.FromZone, this.ToZone,
                              src, dst, service, action, schedule, status};

            return new List<string>(data);
        }

        public override List<string> GetMergeFormColName()
        {
            // Header count and order must stay aligned with GetMergeFormRowContent, since cells
            // are matched to columns by position.
            String[] cols = { "No.", "Name", "From", "To", "Source", "Destination", "Service", "Action", "Schedule", "Status" };
            
            return new List<string>(cols);
        }

        public override List<String> GetNatReviewRowContent()
        {
            String src = MiscUtil.StringListCat(this.SrcAddr, "; ");
            if (String.IsNullOrEmpty(src))
                src = "-";
            String dst = MiscUtil.StringListCat(this.DstAddr, "; ");
            if (String.IsNullOrEmpty(dst))
                dst = "-";
            String service = MiscUtil.StringListCat(this.Application, "; ");
            if (String.IsNullOrEmpty(service))
                service = "-";
            String action = MiscUtil.StringListCat(this.Action, "; ");
            if (String.IsNullOrEmpty(action))
                action = "-";

            String schedule = String.IsNullOrEmpty(this.Schedule) ? "always" : this.Schedule;
            String status = String.IsNullOrEmpty(this.Status) || this.Status == "enable" ? "Enabled" : "Disabled";

            // Eleven cells: the leading link markup fills the View column of GetNatReviewColName,
            // and the rest repeat the merge-form row.
            String[] data = { "<a>View Merge</a>", this.nIndex.ToString(), this.Name, this.FromZone, this.ToZone,
                                src, dst, service, action, schedule, status};


            return new List<string>(data);
        }

        public override List<string> GetNatReviewColName()
        {
            // Same headers as the merge form with View prepended, matching the extra first cell of
            // GetNatReviewRowContent.
            String[] cols = { "View", "No.", "Name", "From", "To", "Source", "Destination", "Service", "Action", "Schedule", "Status" };

            return new List<string>(cols);
        }

        public override string  GetPanelCaption()
        {
            // Fixed caption, the same for every instance.
            return "Junos Security Rule";
        }
    }
}
