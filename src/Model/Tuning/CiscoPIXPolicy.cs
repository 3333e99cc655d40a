/*
 * Describes one Cisco PIX access-list policy as table rows for the NAT review grid and the merge
 * form. The review row and its headers carry a leading "View" link column; the merge form reuses
 * the review row with that column removed, so both pairs of row and header lists stay aligned by
 * position. Full-range or empty ports and non-"disable" status are normalised for display.
 */
using System;
using System.Collections.Generic;

namespace DalneTec.Model.Tuning
{
    public class CiscoPIXPolicy : OriginalPolicy
    {
        public string Name;
        public string SrcIntf;
        public string DstIntf;
        public string SrcAddr;
        public string DstAddr;
        public string Service;
        public string SrcPort;
        public string DstPort;
        public string Action;
        public string Schedule;
        public string Status;

        public override List<string> GetNatReviewRowContent() 
        {
            string StatusDispaly = Status == "disable" ? "Disabled" : "Enabled";   //PIX new version has no status attribute. treated as always enabled
            // An empty port or the full range 1-65535 shows as "-"; e.g. "80" stays "80".
            string SrcPortDisplay = string.IsNullOrEmpty(SrcPort) || SrcPort == "1-65535" ? "-" : SrcPort;
            string DstPortDisplay = string.IsNullOrEmpty(DstPort) || DstPort == "1-65535" ? "-" : DstPort;
            // Twelve cells, in the same order as GetNatReviewColName.
            string[] t = {
                "<a>View Merge</a>",
                Name,
                SrcIntf,
                DstIntf,
                SrcAddr,
                DstAddr,
                Service,
                SrcPortDisplay,
                DstPortDisplay,
                Action,
                Schedule,
                StatusDispaly
            };
            return new List<string> (t);
        }

        public override List<string> GetNatReviewColName() 
        {
            string[] t = {
                "View",
                "Name",
                "Src Interface",
                "Dst Interface",
                "Src Address",
                "Dst Address",
                "Service",
                "Src Port",
                "Dst Port",
                "Action",
                "Schedule",
                "Status"
            };
            return new List<string> (t);
        }

        public override List<string> GetMergeFormRowContent() 
        {
            var t = GetNatReviewRowContent ();
            // Dropping the first cell removes the "View Merge" link, leaving eleven cells that
            // match GetMergeFormColName.
            t.RemoveAt (0);
            return new List<string> (t);
        }

        public override List<string> GetMergeFormColName() 
        {
            string[] t = {
                "Name",
                "Src Interface",
                "Dst Interface",
                "Src Address",
                "Dst Address",
                "Service",
                "Src Port",
                "Dst Port",
                "Action",
                "Schedule",
                "Status"
            };
            return new List<string> (t);
        }

        public override string GetPanelCaption()
        {
            return "Cisco PIX Access List";
        }
    }
}
