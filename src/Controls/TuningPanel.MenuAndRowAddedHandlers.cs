/*
 * Turns the tuning panel's menu clicks and SuperGrid row events into events for the model, such as
 * PolicyAddingEvent, PolicyAddedEvent, PolicyConfigIndexEvent, PolicyDeleteEvent and
 * FWObjectAddEvent. The policy add and delete paths then raise FWObjectShowEvent with the mapping
 * of _ActiveFWGrid, so the visible grid is rebuilt from the model instead of being edited in
 * place. Each content grid's RowAdded handler builds one model object from the new row's cells and
 * sends it with a name and a string type key. Each event is called with Invoke rather than
 * ?.Invoke, so a handler must be attached before any of these controls can raise it. The toolbar
 * handlers clear all grids before going home, confirm before exiting and pick a help topic from
 * the selected tab.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;

using DalneTec.Forms;
using DalneTec.Model;
using DalneTec.Model.Tuning;
using DalneTec.Utils;
using DalneTec.View;


namespace DalneTec.Controls
{
    public partial class TuningPanel : UserControl, ITuningView
    {

        /// <summary>
        /// Runs the add in a fixed order: create the dialog, announce the add, show the dialog
        /// modally, and only on OK report the add and refresh the active grid.
        /// </summary>
        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // _policyEditForm is a field and is replaced on every click, so the PolicyAddingEvent
            // handler sees the form for this click only.
            _policyEditForm = new PolicyEditForm();

            // The default is a security policy added at the middle location. The NAT tab switches
            // it to a NAT policy; other tabs keep the security type.
            // The args' policy only names the add in the log, which reads its interface lists.
            PolicyOrg newPolicy = new PolicyOrg() { listSrcIntf = new System.Collections.Generic.List<string>(), listDstIntf = new System.Collections.Generic.List<string>() };
            PolicyAddEventArgs args = new PolicyAddEventArgs(newPolicy, ViewPolicyType.Policy, GlobalLocationType.Middle);
            // The tab is matched by its control Name string, so renaming tabNATConversion in the
            // designer would make every add fall back to a security policy.
            if (tabControl1.SelectedTab.Name == "tabNATConversion")
            {
                args = new PolicyAddEventArgs(newPolicy, ViewPolicyType.NATPolicy, GlobalLocationType.Middle);
            }

            // PolicyAddingEvent is raised before the edit dialog opens, so its handler can work
            // with _policyEditForm. The form is created above for that reason and must not be
            // created after this call. The event fires even when the user later cancels the
            // dialog.
            PolicyAddingEvent.Invoke(sender, new PolicyEvent(GlobalLocationType.Middle));

            // The owner passed to ShowDialog is the form that contains this panel, so the dialog
            // is modal to that window.
            if (_policyEditForm.ShowDialog(this.FindForm()) == DialogResult.OK)
            {
                // args was chosen before the dialog opened, so the policy type follows the tab
                // that was selected when the menu item was clicked.
                PolicyAddedEvent.Invoke(sender,args);

                // The refresh is skipped when no content grid is active; the policy is still
                // reported as added.
                if (_ActiveFWGrid != null)
                {
                    FWObjectShowEvent.Invoke(null, new
                                              ContentShowEventArgs(FWObjectAndGridMapping(_ActiveFWGrid)));
                }
            }
        }

        private void newHeaderToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void newFooterToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Opens the policy index dialog and raises PolicyConfigIndexEvent only when the user
        /// confirms with OK; a cancel raises nothing.
        /// </summary>
        private void policyIndexStripMenuItem1_Click(object sender, EventArgs e)
        {
            ConfigPolicyIndexForm policyIndexForm = new ConfigPolicyIndexForm();
            if (policyIndexForm.ShowDialog(this.FindForm()) == DialogResult.OK)
            {
                // SelectedIndex is passed on as it is, with no range check here; the
                // PolicyConfigIndexEvent handler gets the raw value together with the middle
                // location.
                int index = policyIndexForm.SelectedIndex;

                // The location is fixed to Middle here, the same location the add path uses.
                PolicyConfigIndexEventArgs confInexArgs = new PolicyConfigIndexEventArgs(index, GlobalLocationType.Middle);

                PolicyConfigIndexEvent.Invoke(sender, confInexArgs);
            }
        }
        /// <summary>
        /// This handler serves the security policy grid and the NAT policy grid, and the sender
        /// tells them apart. It reads the grid's ActiveRow rather than a row named in the event
        /// args. If no row is active, no delete event is raised, but the grid's own delete is still
        /// cancelled and the active grid is still refreshed.
        /// </summary>
        private void sgPolicy_RowDeleting(object sender, GridRowDeletingEventArgs e)
        {
            GridRow Row = e.GridPanel.ActiveRow as GridRow;

            if (Row != null)
            {
                int ID = int.Parse(Row.Cells["strName"].Value.ToString());

                // Cell 10 holds the location enum as an integer string, and the strName cell holds
                // the policy ID, which the model looks policies up by. Both int.Parse calls throw
                // if either cell is null or not numeric.
                GlobalLocationType globalLocationType = (GlobalLocationType)int.Parse(Row.Cells[10].Value.ToString());

                PolicyDeleteEventArgs args = new PolicyDeleteEventArgs(ID, ViewPolicyType.Policy, globalLocationType);

                // The sender is compared by reference with sgNATPolicy. Any other grid wired to
                // this handler, sgPolicy included, is reported as a security policy delete.
                if (sender as SuperGridControl == sgNATPolicy)
                {
                    args = new PolicyDeleteEventArgs(ID, ViewPolicyType.NATPolicy, globalLocationType);

                }

                // The event carries only the ID, the type and the location, and the model finds
                // the policy from these.
                PolicyDeleteEvent.Invoke(sender, args);
            }

            // Cancelling stops the grid from removing the row itself; removal happens only through
            // the PolicyDeleteEvent handler, and the grid is rebuilt from the model by the
            // FWObjectShowEvent refresh below. Dropping this line would let the grid delete the
            // row on its own before the model has checked the delete.
            e.Cancel = true; //remove by this object not superGrid

            // This refresh runs even when no row was active, so the grid is always redrawn from
            // the model after a delete attempt.
            if (_ActiveFWGrid != null)
            {
                FWObjectShowEvent.Invoke(null, new
                                      ContentShowEventArgs(FWObjectAndGridMapping(_ActiveFWGrid)));
            }
        }
        #region content
        #region Laye3
        private void sgInterface_RowAdded(object sender, GridRowAddedEventArgs e)
        {
            // Each RowAdded handler reads the new row by its index and sends one
            // ContentAddEventArgs to the model. The last argument is the string key the
            // FWObjectAddEvent handler uses to pick the content type, so it must match that handler
            // exactly. Convert.ToString turns a null cell value into an empty string, so empty
            // cells arrive as "" and do not throw.
            GridRow Row = e.GridPanel.Rows[e.Index] as GridRow;

            // e.Index, the row's position in the grid, is passed as the interface's index, so the
            // stored index depends on where the row was added.
            FInterface Intr = new FInterface(e.Index,
                         Convert.ToString(Row["MappedName"].Value),
                            Convert.ToString(Row["IP"].Value),
                          Convert.ToString(Row["Mask"].Value),
                          Convert.ToString(Row["IType"].Value),
                          Convert.ToString(Row["Status"].Value),
                          Convert.ToString(Row["VlanIntf"].Value),
                          Convert.ToString(Row["VlanID"].Value));

            // The key is taken from the built object's MappedName, which holds the same text as
            // the row's MappedName cell.
            ContentAddEventArgs contentArgs = new ContentAddEventArgs(Intr.MappedName, Intr, "Interface");

            FWObjectAddEvent.Invoke(sender, contentArgs);
        }

        private void sgZone_RowAdded(object sender, GridRowAddedEventArgs e)
        {
            GridRow Row = e.GridPanel.Rows[e.Index] as GridRow;

            // A zone takes only its name and the IntraZone cell, and both stay strings whatever
            // the cells hold.
            Zone zone = new Zone(Convert.ToString(Row["Name"].Value),
                Convert.ToString(Row["IntraZone"].Value));


            ContentAddEventArgs contentArgs = new ContentAddEventArgs(Convert.ToString(Row["Name"].Value), zone, "Zone");

            FWObjectAddEvent.Invoke(sender, contentArgs);
        }

        private void sgAddressIP_RowAdded(object sender, GridRowAddedEventArgs e)
        {
            GridRow Row = e.GridPanel.Rows[e.Index] as GridRow;


            // The interface argument is always the literal "any", so no interface cell is read for
            // addresses.
            Address address = new Address(Convert.ToString(Row["IP"].Value),
                                          Convert.ToString(Row["Netmask"].Value),
                                          "any"); //currently, interface is not used


            string name = Convert.ToString(Row["Name"].Value);
            ContentAddEventArgs contentArgs = new ContentAddEventArgs(name, address, "AddressIP");

            FWObjectAddEvent.Invoke(sender, contentArgs);
        }
        private void sgAddressRange_RowAdded(object sender, GridRowAddedEventArgs e)
        {
            GridRow Row = e.GridPanel.Rows[e.Index] as GridRow;

            // The start and end cells are passed on as text in that order, with no check that they
            // form a valid range.
            AddressRange addressRange = new AddressRange(Convert.ToString(Row["IPStart"].Value),
                                          Convert.ToString(Row["IPEnd"].Value),
                                          "any"); //currently, interface is not used


            string name = Convert.ToString(Row["Name"].Value);
            ContentAddEventArgs contentArgs = new ContentAddEventArgs(name, addressRange, "AddressRange");

            FWObjectAddEvent.Invoke(sender, contentArgs);
        }
        private void sgAddressDomain_RowAdded(object sender, GridRowAddedEventArgs e)
        {
            GridRow Row = e.GridPanel.Rows[e.Index] as GridRow;


            // Only the Domain cell feeds the object; the Name cell is read separately as the event
            // key.
            AddressDomain addressDomain = new AddressDomain(Convert.ToString(Row["Domain"].Value),
                                          "any"); //currently, interface is not used


            string name = Convert.ToString(Row["Name"].Value);
            ContentAddEventArgs contentArgs = new ContentAddEventArgs(name, addressDomain, "AddressDomain");

            FWObjectAddEvent.Invoke(sender, contentArgs);
        }

        private void sgAddressGroup_RowAdded(object sender, GridRowAddedEventArgs e)
        {
            GridRow Row = e.GridPanel.Rows[e.Index] as GridRow;

            // The group is created from its row position and name only, so it starts with no
            // members, which are added elsewhere.
            AddressGroup Grp = new AddressGroup(e.Index, Convert.ToString(Row["Name"].Value));

            ContentAddEventArgs contentArgs = new ContentAddEventArgs(Convert.ToString(Row["Name"].Value), Grp, "AddressGroup");

            FWObjectAddEvent.Invoke(sender, contentArgs);
        }

        private void sgIPPool_RowAdded(object sender, GridRowAddedEventArgs e)
        {
            GridRow Row = e.GridPanel.Rows[e.Index] as GridRow;

            string name = Convert.ToString(Row["Name"].Value);
            // The name is set both on the pool object and as the event key, so the two always
            // match.
            IPPool IP = new IPPool(Convert.ToString(Row["StartIP"].Value),
                           Convert.ToString(Row["EndIP"].Value)) { Name = name };

            ContentAddEventArgs contentArgs = new ContentAddEventArgs(name, IP, "IPPool");

            FWObjectAddEvent.Invoke(sender, contentArgs);
        }

        private void sgVIP_RowAdded(object sender, GridRowAddedEventArgs e)
        {
            GridRow Row = e.GridPanel.Rows[e.Index] as GridRow;

            // VIP's constructor takes no name, so the row's name reaches the model only as the
            // event key.
            VIP VirtIP = new VIP(
                           Convert.ToString(Row["ExtInterface"].Value),
                          Convert.ToString(Row["ExtIPStart"].Value),
                          Convert.ToString(Row["ExtIPEnd"].Value),
                          Convert.ToString(Row["MappedIPStart"].Value),
                          Convert.ToString(Row["MappedIPEnd"].Value));

            string name = Convert.ToString(Row["Name"].Value);
            ContentAddEventArgs contentArgs = new ContentAddEventArgs(name, VirtIP, "VIP");

            FWObjectAddEvent.Invoke(sender, contentArgs);
        }
        #endregion Layer3
        #region Layer4
        private void sgServiceTCPUDP_RowAdded(object sender, GridRowAddedEventArgs e)
        {
            GridRow Row = e.GridPanel.Rows[e.Index] as GridRow;

            ServiceTCPUDP service = new ServiceTCPUDP(
                           Convert.ToString(Row["Type"].Value),
                          Convert.ToString(Row["TCPPort"].Value),
                          Convert.ToString(Row["UDPPort"].Value));

            string name = Convert.ToString(Row["Name"].Value);
            ContentAddEventArgs contentArgs = new ContentAddEventArgs(name, service, "ServiceTCPUDP");

            FWObjectAddEvent.Invoke(sender, contentArgs);
        }

        private void sgServiceICMP_RowAdded(object sender, GridRowAddedEventArgs e)
        {
            GridRow Row = e.GridPanel.Rows[e.Index] as GridRow;

            // The service type is always the literal "ICMP", and only the ICMP type and code come
            // from the row.
            ServiceICMP service = new ServiceICMP("ICMP",
                        Convert.ToString(Row["ICMPType"].Value),
                          Convert.ToString(Row["ICMPCode"].Value));

            string name = Convert.ToString(Row["Name"].Value);
            ContentAddEventArgs contentArgs = new ContentAddEventArgs(name, service, "ServiceICMP");

            FWObjectAddEvent.Invoke(sender, contentArgs);
        }

        private void sgServiceProtocol_RowAdded(object sender, GridRowAddedEventArgs e)
        {
            GridRow Row = e.GridPanel.Rows[e.Index] as GridRow;

            // Only the Protocol cell is used, and it is kept as text.
            ServiceOther service = new ServiceOther(Convert.ToString(Row["Protocol"].Value));

            string name = Convert.ToString(Row["Name"].Value);
            ContentAddEventArgs contentArgs = new ContentAddEventArgs(name, service, "ServiceProtocol");

            FWObjectAddEvent.Invoke(sender, contentArgs);
        }

        private void sgServiceGroup_RowAdded(object sender, GridRowAddedEventArgs e)
        {
            GridRow Row = e.GridPanel.Rows[e.Index] as GridRow;

            // Like the address group, the service group gets its row index and name and starts
            // with no members.
            ServiceGroup sg = new ServiceGroup(e.Index, Convert.ToString(Row["Name"].Value));

            ContentAddEventArgs contentArgs = new ContentAddEventArgs(Convert.ToString(Row["Name"].Value), sg, "ServiceGroup");

            FWObjectAddEvent.Invoke(sender, contentArgs);
        }
        #endregion Layer4
        #region Layer5
        /// <summary>
        /// Builds begin and end times from separate date and time cells and fills gaps with
        /// defaults. The begin time starts as now; a start date cell replaces the whole value; a
        /// start time cell then replaces hours, minutes and seconds and keeps the date.
        /// Convert.ToDateTime throws if a non-null cell cannot be read as a date.
        /// </summary>
        private void sgScheduleOnce_RowAdded(object sender, GridRowAddedEventArgs e)
        {
            GridRow Row = e.GridPanel.Rows[e.Index] as GridRow;

            DateTime beginTime = DateTime.Now;

            if (Row["dtStartDate"].Value != null)
            {
                beginTime = Convert.ToDateTime(Row["dtStartDate"].Value);
            }
            if (Row["dtStartTime"].Value != null)
            {
                DateTime time = Convert.ToDateTime(Row["dtStartTime"].Value);
                // The new DateTime is built without milliseconds, so the time is kept to the whole
                // second.
                beginTime = new DateTime(beginTime.Year, beginTime.Month, beginTime.Day, time.Hour, time.Minute, time.Second);
            }

            // The default end is computed after the begin time is final. With only a start time of
            // 08:30:00 set, begin is today at 08:30:00 and end is tomorrow at 08:30:00.
            DateTime endTime = beginTime.AddDays(1);
            if (Row["dtEndDate"].Value != null)
            {
                // An end date cell replaces the default completely, so end can be earlier than
                // begin; nothing here checks the order.
                endTime = Convert.ToDateTime(Row["dtEndDate"].Value);
            }
            if (Row["dtEndTime"].Value != null)
            {
                DateTime time = Convert.ToDateTime(Row["dtEndTime"].Value);
                // When only the end time is set, it is applied to the default end date, which is
                // the day after begin.
                endTime = new DateTime(endTime.Year, endTime.Month, endTime.Day, time.Hour, time.Minute, time.Second);
            }

            // The same name is set on the schedule and used as the event key.
            string name = Convert.ToString(Row["Name"].Value);
            ScheduleOnce scheduleOnce = new ScheduleOnce(beginTime, endTime) { Name = name };

            ContentAddEventArgs contentArgs = new ContentAddEventArgs(name, scheduleOnce, "ScheduleOnce");

            FWObjectAddEvent.Invoke(sender, contentArgs);
        }

        /// <summary>
        /// Unlike the one-time schedule, no start date cell is read, so begin always takes today's
        /// date, with the time from dtStartTime if that cell is set.
        /// </summary>
        private void sgScheduleRecur_RowAdded(object sender, GridRowAddedEventArgs e)
        {
            GridRow Row = e.GridPanel.Rows[e.Index] as GridRow;

            DateTime beginTime = DateTime.Now;

            if (Row["dtStartTime"].Value != null)
            {
                DateTime time = Convert.ToDateTime(Row["dtStartTime"].Value);
                beginTime = new DateTime(beginTime.Year, beginTime.Month, beginTime.Day, time.Hour, time.Minute, time.Second);
            }

            // The default end is one day after begin, as in the one-time schedule.
            DateTime endTime = beginTime.AddDays(1);
            if (Row["EndDate"] != null)
            {
                endTime = Convert.ToDateTime(Row["EndDate"].Value);
            }
            if (Row["dtEndTime"].Value != null)
            {
                DateTime time = Convert.ToDateTime(Row["dtEndTime"].Value);
                // The end time replaces only the hours, minutes and seconds of the end value and
                // keeps its date.
                endTime = new DateTime(endTime.Year, endTime.Month, endTime.Day, time.Hour, time.Minute, time.Second);
            }

            ScheduleRecur scheduleRecur = new ScheduleRecur(beginTime, endTime) { Name = Convert.ToString(Row["Name"].Value) };

            ContentAddEventArgs contentArgs = new ContentAddEventArgs(Convert.ToString(Row["Name"].Value), scheduleRecur, "ScheduleRecur");

            FWObjectAddEvent.Invoke(sender, contentArgs);
        }

        private void sgScheduleGroup_RowAdded(object sender, GridRowAddedEventArgs e)
        {
            //empty members
            GridRow Row = e.GridPanel.Rows[e.Index] as GridRow;

            // Only the name is passed, so a schedule group is added with no members.
            ScheduleGroup sg = new ScheduleGroup(Convert.ToString(Row["Name"].Value));

            ContentAddEventArgs contentArgs = new ContentAddEventArgs(Convert.ToString(Row["Name"].Value), sg, "ScheduleGroup");

            FWObjectAddEvent.Invoke(sender, contentArgs);
        }
        #endregion

        #endregion content

        #region Home
        /// <summary>
        /// Empties every grid on the panel and then switches the main window to the home view. Only
        /// the grids listed here are cleared, so a grid added to the panel must also be added here
        /// or its rows stay until something else clears them.
        /// </summary>
        private void tbHome_Click(object sender, EventArgs e)
        {
            sgInterface.PrimaryGrid.Rows.Clear();
            sgZone.PrimaryGrid.Rows.Clear();
            sgAddressIP.PrimaryGrid.Rows.Clear();
            sgAddressRange.PrimaryGrid.Rows.Clear();
            sgAddressDomain.PrimaryGrid.Rows.Clear();
            sgAddressGroup.PrimaryGrid.Rows.Clear();
            sgPolicy.PrimaryGrid.Rows.Clear();

            sgStaticNAT.PrimaryGrid.Rows.Clear();
            sgSourceNAT.PrimaryGrid.Rows.Clear();
            sgDestinationNAT.PrimaryGrid.Rows.Clear();
            sgNATRule.PrimaryGrid.Rows.Clear();

            sgServiceTCPUDP.PrimaryGrid.Rows.Clear();
            sgServiceICMP.PrimaryGrid.Rows.Clear();
            sgServiceProtocol.PrimaryGrid.Rows.Clear();
            sgServiceGroup.PrimaryGrid.Rows.Clear();
            sgScheduleOnce.PrimaryGrid.Rows.Clear();
            sgScheduleRecur.PrimaryGrid.Rows.Clear();
            sgScheduleGroup.PrimaryGrid.Rows.Clear();

            sgIPPool.PrimaryGrid.Rows.Clear();
            sgVIP.PrimaryGrid.Rows.Clear();

            // The NAT policy grid and the two log grids are cleared too, so nothing from the
            // previous session shows when the panel is opened again.
            sgNATPolicy.PrimaryGrid.Rows.Clear();

            sgConversionLog.PrimaryGrid.Rows.Clear();
            sgLogTest.PrimaryGrid.Rows.Clear();

            // The switch comes last, so the panel is already empty when the home view appears.
            WindowManager.MainWindow.ShowHome();
        }
        #endregion

        #region Exit
        /// <summary>
        /// Asks for confirmation in a task dialog owned by the containing form before closing the
        /// main window.
        /// </summary>
        private void tbExit_Click(object sender, EventArgs e)
        {
            TaskDialogInfo task = new TaskDialogInfo("Exit Confirm",
                                                eTaskDialogIcon.Lock,
                                                "Are you sure to Exit\nYou may need to save your changes by clicking [Go to Report]",
                                                "Click [OK] to Exit\r\nClick [Cancel] to return",
                                                 eTaskDialogButton.OkCancel);

            eTaskDialogResult msgResult = TaskDialog.Show(this.FindForm(), task);
            // Only an explicit Cancel keeps the application open; any other result goes on to
            // close the main window.
            if (msgResult == eTaskDialogResult.Cancel)
            {
                return;
            }

            WindowManager.MainWindow.Close();
        }

        #endregion

        #region Help
        /// <summary>
        /// Picks a help topic from the selected tab. The tabs are checked in order and the first
        /// one selected wins.
        /// </summary>
        private void tbHelp_Click(object sender, EventArgs e)
        {
            if (tabPolicy.IsSelected)
            {
                HelpManager.Instance.ShowHelp("tune_policy");
                return;
            }
            if (tabNATConversion.IsSelected)
            {
                // Each tab has its own topic key, which HelpManager uses to find the page to show.
                HelpManager.Instance.ShowHelp("tune_nat");
                return;
            }
            if (tabConversionLog.IsSelected)
            {
                HelpManager.Instance.ShowHelp("tune_log");
                return;
            }

            //other tabs
            HelpManager.Instance.ShowHelp();

        }

        #endregion

    }
}
