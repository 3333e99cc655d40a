using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DalneTec.Forms
{
    /// <summary>
    /// Picks the weekdays of a recurring schedule.
    /// </summary>
    public class DayOfWeekEditForm : DevComponents.DotNetBar.Metro.MetroForm
    {
        private static readonly string[] Days = { "sunday", "monday", "tuesday", "wednesday", "thursday", "friday", "saturday" };
        private CheckedListBox lstDays = new CheckedListBox() { Name = "lstDays", CheckOnClick = true };

        public DayOfWeekEditForm()
        {
            lstDays.Items.AddRange(Days);
            EditFormLayout.Build(this, "Day of Week", lstDays, new Size(240, 220));
        }

        /// <summary>
        /// Checks the days of a ';'-separated list such as "monday;tue;"; a day matches by its
        /// name or its first three letters, ignoring case.
        /// </summary>
        public void SetChecked(string days)
        {
            foreach (string token in (days ?? "").Split(new char[] { ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                for (int i = 0; i < Days.Length; i++)
                {
                    if (token.Equals(Days[i], StringComparison.OrdinalIgnoreCase)
                        || token.Equals(Days[i].Substring(0, 3), StringComparison.OrdinalIgnoreCase))
                        lstDays.SetItemChecked(i, true);
                }
            }
        }

        public List<string> GetChecked()
        {
            return EditFormLayout.Checked(lstDays);
        }
    }
}
