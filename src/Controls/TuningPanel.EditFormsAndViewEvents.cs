/*
 * Part of the tuning panel that finds and selects a policy row, forwards error messages to the
 * window manager's notifications, exposes the panel's edit forms as read-only properties, and
 * declares the events of the view interface for subscribers. SetPolicyOffset works on one of two
 * grids, chosen by policy type, and matches rows by both index and location.
 */
using System;
using System.Windows.Forms;
using DevComponents.DotNetBar.SuperGrid;
using DalneTec.Model;
using DalneTec.Utils;
using DalneTec.Model.Tuning;
using DalneTec.View;
using DalneTec.Forms;
using DevComponents.DotNetBar;

namespace DalneTec.Controls
{
    public partial class TuningPanel : UserControl, ITuningView
    {
        /// <summary>
        /// Walks the chosen grid's rows in order and selects the first one whose nIndex equals
        /// index and whose gLocation equals the numeric value of pType, then scrolls it into view;
        /// for example index 3 with a pType worth 2 needs nIndex "3" and gLocation "2". When no row
        /// matches, nothing is selected.
        /// </summary>
        public void SetPolicyOffset(int index, ViewPolicyType tp, GlobalLocationType pType)
        {
            GridPanel panel = sgPolicy.PrimaryGrid;
            // Only NATPolicy switches to the NAT grid; every other policy type searches sgPolicy.
            if (tp == ViewPolicyType.NATPolicy)
            {
                panel = sgNATPolicy.PrimaryGrid;
            }

            foreach (var e in panel.Rows)
            {
                GridRow gRow = (GridRow)e;

                // Both sides are compared as text, so the nIndex cell must hold a value whose
                // ToString matches the decimal index; a null cell throws here.
                if (gRow.Cells["nIndex"].Value.ToString() == index.ToString())
                {
                    // Convert.ToString turns a null location into an empty string, so such a row
                    // simply fails to match instead of throwing.
                    if (Convert.ToString(gRow.Cells["gLocation"].Value) == ((int)pType).ToString())
                    {
                        gRow.IsSelected = true;
                        gRow.EnsureVisible();
                        // Stops at the first match, so later duplicate rows are never selected.
                        break;
                    }
                }
            }
        }

        public void RaiseError(string errMsg)
        {
            WindowManager.ShowNotificationError(errMsg);
        }

        #region  EditForms

        /// <summary>
        /// These getters return the form fields as they stand and never create a form.
        /// </summary>
        public AddressGroupEditForm EditFormAddressGroup
        {
            get { return _addressGroupEditForm; }
        }

        public ServiceGroupEditForm EditFormServiceGroup
        {
            get { return _serviceGroupEditForm; }
        }

        public ScheduleGroupEditForm EditFormScheduleGroup
        {
            get { return _scheduleGroupEditForm; }
        }

        public ZoneEditForm EditFormZone
        {
            get { return _zoneEditForm; }
        }

        public PolicyEditForm EditFormPolicy
        {
            get { return _policyEditForm; }
        }
        #endregion

        #region ITuningView Members

		// UI Event
		public event EventHandler<ContentShowEventArgs> FWObjectShowEvent;
		public event EventHandler<ContentEditEventArgs> FWObjectEditEvent;
		public event EventHandler<ContentAddEventArgs> FWObjectAddEvent;
		public event EventHandler<ContentDeleteEventArgs> FWObjectDeleteEvent;

        /// <summary>
        /// Each group kind has a pair of events, Editing and Edited, both carrying
        /// GroupEditEventArgs.
        /// </summary>
        public event EventHandler<GroupEditEventArgs> AddressGroupEditingEvent;
        public event EventHandler<GroupEditEventArgs> AddressGroupEditedEvent;
        public event EventHandler<GroupEditEventArgs> ServiceGroupEditingEvent;
        public event EventHandler<GroupEditEventArgs> ServiceGroupEditedEvent;
        public event EventHandler<GroupEditEventArgs> ScheduleGroupEditingEvent;
        public event EventHandler<GroupEditEventArgs> ScheduleGroupEditedEvent;
        public event EventHandler<GroupEditEventArgs> ZoneEditingEvent;
        public event EventHandler<GroupEditEventArgs> ZoneEditedEvent;

        public event EventHandler<PolicyLocateEventArgs> PolicyLocateEvent;
        public event EventHandler<NATPolicyEventArgs> NATPolicyEvent;
		public event EventHandler<PolicyReOrderEventArgs> PolicyReOrderEvent;
        public event EventHandler<PolicyConfigIndexEventArgs> PolicyConfigIndexEvent;
        public event EventHandler<PolicyEditEventArgs> PolicyEditingEvent;
        public event EventHandler<PolicyEditEventArgs> PolicyEditedEvent;

        #endregion
    }
}
