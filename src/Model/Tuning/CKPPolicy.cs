/*
 * Defines a policy abstraction that supplies a panel caption and parallel lists of column names
 * and row cells for a NAT review grid and a merge form, plus its Check Point implementation.
 * CKPPolicy formats its rule fields into display strings. The merge-form row is the review row
 * minus its leading link cell, so each row list stays aligned with its column list.
 */
using System.Collections.Generic;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
    public abstract class OriginalPolicy
    {
        public string DistinguishName { get; set; }
        public string LORNELIOPolicyName { get; set; }

        public abstract string GetPanelCaption();
        public abstract List<string> GetNatReviewColName();
        public abstract List<string> GetNatReviewRowContent();
        public abstract List<string> GetMergeFormColName();
        public abstract List<string> GetMergeFormRowContent();
    }

    public class CKPPolicy : OriginalPolicy
    {
        public int Index;
        public string Name;
        public string SourceNegate;
        public string DestinationNegate;
        public string ServiceNegate;
        public string Status;
        public string Action;
        public string Log;
        public string Comment;
        public string HeaderText;
        public string PolicyPackage;
        public bool Converted;
        public string GlobalLocation;
        public string RuleNum;

        public List<string> User;
        public List<string> SourceAddress;
        public List<string> DestinationAddress;
        public List<string> Service;
        public List<string> Time;
        public List<string> Firewall;

        /// <summary>
        /// Builds 11 cells in the order of GetNatReviewColName. List fields show "-" when empty,
        /// otherwise are joined with "; "; e.g. SourceAddress [a, b] with SourceNegate set gives
        /// "a; b(Negated)". Only User is checked for null, so the other lists must be non-null. The
        /// name cell is DistinguishName, followed by Name in parentheses when Name is present.
        /// </summary>
        public override List<string> GetNatReviewRowContent()
        {
            string DisplayName = DistinguishName;
            if (!string.IsNullOrEmpty(Name))
            {
                DisplayName += "(" + Name + ")";
            }

            string DisplaySrc = SourceAddress.Count == 0 ? "-" : MiscUtil.StringListCat(SourceAddress, "; ");
            if (!string.IsNullOrEmpty(SourceNegate)) DisplaySrc += "(Negated)";

            string DisplayDst = DestinationAddress.Count == 0 ? "-" : MiscUtil.StringListCat(DestinationAddress, "; ");
            if (!string.IsNullOrEmpty(DestinationNegate)) DisplayDst += "(Negated)";

            string DisplaySvc = Service.Count == 0 ? "-" : MiscUtil.StringListCat(Service, "; ");
            if (!string.IsNullOrEmpty(ServiceNegate)) DisplaySvc += "(Negated)";

            string DisplayTime = Time.Count == 0 ? "-" : MiscUtil.StringListCat(Time, "; ");

            // A Status of exactly "false" shows as Enabled; any other value, null included, shows
            // as Disabled.
            string DisplayStatus = Status == "false" ? "Enabled" : "Disabled";

            string DisplayFirewall = Firewall.Count == 0 ? "-" : MiscUtil.StringListCat(Firewall, "; ");

            string DisplayUser = (User == null || User.Count == 0) ? "-" : MiscUtil.StringListCat(User, "; ");

            string[] content = { "<a>View Merge</a>", PolicyPackage, DisplayName, DisplaySrc, DisplayDst, DisplaySvc, Action, DisplayTime, DisplayStatus, DisplayFirewall, DisplayUser };
            return new List<string>(content);
        }

        public override List<string> GetNatReviewColName()
        {
            string[] content = { "View", "Rule Base", "Name", "Source Address", "Destination Address", "Service", "Action", "Schedule", "Status", "Firewall", "User" };
            return new List<string>(content);
        }

        public override List<string> GetMergeFormRowContent()
        {
            // Removing index 0 drops the "<a>View Merge</a>" cell, leaving 10 cells that match
            // GetMergeFormColName.
            List<string> list = GetNatReviewRowContent();
            list.RemoveAt(0);
            return new List<string>(list);
        }

        public override List<string> GetMergeFormColName()
        {
            // Same headings as the review grid without the leading "View".
            string[] content = { "Rule Base", "Name", "Source Address", "Destination Address", "Service", "Action", "Schedule", "Status", "Firewall", "User" };
            return new List<string>(content);
        }

        public override string GetPanelCaption()
        {
            return "Check Point Rule";
        }
    }
}
