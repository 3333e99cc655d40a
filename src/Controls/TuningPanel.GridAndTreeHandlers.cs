/*
 * Turns user actions on the panel's domain combo box, trees and SuperGrid grids into the panel's
 * events. Each event carries arguments built from the clicked row, node or cell, and subscribers
 * do the real work. Clicks store the chosen node or package in properties before raising show
 * events. Group, zone, schedule and policy editors follow one order: create the dialog form in a
 * field, raise the "Editing" event so subscribers can fill that form, show it as a modal dialog,
 * then raise the "Edited" event only when the dialog returns OK.
 */
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using DalneTec.Forms;
using DalneTec.Model;
using DalneTec.Model.Tuning;
using DalneTec.Utils;
using DalneTec.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
namespace DalneTec.Controls
{
	public partial class TuningPanel : UserControl, ITuningView
	{
		public event EventHandler<PolicyDeleteEventArgs> PolicyDeleteEvent;

		public event EventHandler<PolicyEvent> PolicyAddingEvent;

		public event EventHandler<PolicyAddEventArgs> PolicyAddedEvent;

		public event EventHandler<EventArgs> PolicyPackageLoadEvent;

		public event EventHandler<EventArgs> FirewallObjectLoadEvent;

		public event EventHandler<EventArgs> NatObjectLoadEvent;

		public event EventHandler<ADOMSelctionEventArgs> ADOMSelctionChangedEvent;

		public event EventHandler<EventArgs> DisableCKPNetworkHideNatEvent;

		public event EventHandler<EventArgs> CopyCKPNetworkHideNatEvent;

		public event EventHandler GoToReportEvent;

		private void cbADOM_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Subscribers get the new domain name first, before the object grid is cleared and the
			// policy grid hidden. The Add menu then switches to its Global form only when the
			// selected item reads exactly "Global".
			this.ADOMSelctionChangedEvent.Invoke(this, new ADOMSelctionEventArgs(this.cbADOM.Text));
			this.ShowNetworkObjectGrid(null);
			this.sgPolicy.Visible = false;
			this.SetPolicyAddMenuView(this.cbADOM.SelectedItem.ToString() == "Global");
			// The traceable NAT panel is refreshed only when it exists and the current tuning job
			// already has a NAT base.
			if (this._traceableNatPan != null && ConverterManager.Instance.CurrentTuningJob.NatBase != null)
			{
				this._traceableNatPan.SetData(this.cbADOM.Text, ConverterManager.Instance.CurrentTuningJob.NatBase);
			}
			// The NAT grids show the NAT of the domain just selected.
			this.NatObjectLoadEvent(this, EventArgs.Empty);
		}

		private void tabNATConversion_Click(object sender, EventArgs e)
		{
		}

		private void tabPolicy_Click(object sender, EventArgs e)
		{
		}

		private void tabConversionLog_Click(object sender, EventArgs e)
		{
			// Flattens the two-level log, outer key to inner key to list, into one list per outer
			// key. For example, group A with inner lists of 2 and 3 entries and group B with 1
			// entry gives A:5 and B:1.
			Dictionary<string, List<ConversionLog>> logsByGroup = new Dictionary<string, List<ConversionLog>>();
			foreach (KeyValuePair<string, Dictionary<string, List<ConversionLog>>> logGroup in ConverterManager.Instance.ConversionLogs.Log)
			{
				if (!logsByGroup.ContainsKey(logGroup.Key))
				{
					logsByGroup.Add(logGroup.Key, new List<ConversionLog>());
				}
				foreach (KeyValuePair<string, List<ConversionLog>> innerLogs in logGroup.Value)
				{
					logsByGroup[logGroup.Key].AddRange(innerLogs.Value);
				}
			}
			if (logsByGroup != null)
			{
				int logCount = 0;
				// Sums the flattened lists: in the example, 5 + 1 gives a VirtualRowCount of 6.
				// The grid is in virtual mode, so only the row count is set here, not the rows.
				using (Dictionary<string, List<ConversionLog>>.Enumerator enumerator = logsByGroup.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						KeyValuePair<string, List<ConversionLog>> groupLogs = enumerator.Current;
						logCount += groupLogs.Value.Count;
					}
				}
				this.sgConversionLog.PrimaryGrid.VirtualRowCount = logCount;
				// Column 4 is hidden unless the convert job's vendor series is Provider1. This
				// method never makes it visible again.
				if (ConverterManager.Instance.CurrentConvertJob.VenderSeries != VendorModels.Provider1)
				{
					this.sgConversionLog.PrimaryGrid.Columns[4].Visible = false;
				}
			}
		}

		private void treeViewPolicyPackage_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			// The node's Text, not its Name, becomes the selected package. The show event is
			// raised with a null sender and the fixed content type "Policy".
			this.SelectedPolicyPackage = e.Node.Text;
			this.FWObjectShowEvent.Invoke(null, new ContentShowEventArgs("Policy"));
			this.ShowNetworkObjectGrid(null);
		}

		private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			// Here the node's Name is used both as the stored selection and as the content type
			// passed to FWObjectShowEvent.
			this.SelectedObjNode = e.Node.Name;
			ContentShowEventArgs showArgs = new ContentShowEventArgs(e.Node.Name);
			if (this.FWObjectShowEvent != null)
			{
				this.FWObjectShowEvent.Invoke(sender, showArgs);
			}
		}

		private void SuperGrid_CellValueChanged(object sender, GridCellValueChangedEventArgs e)
		{
			// Only changes made by user cell editing are forwarded. Value changes in any other
			// data context return early.
			if (e.DataContext != DataContext.CellEdit)
			{
				return;
			}
			ContentEditEventArgs editArgs = null;
			string objType = this.FWObjectAndGridMapping(sender as SuperGridControl);
			// Interface rows are keyed by their MappedName cell. When that cell is the one edited,
			// it already holds the new value, so the old value becomes the key. For example,
			// renaming port1 to wan1 sends key port1 with isTrueName set.
			if (objType == "Interface")
			{
				bool isTrueName = false;
				bool isorigName = false;
				string columnName = e.GridCell.GridColumn.Name;
				string intfKey = Convert.ToString(e.GridCell.GridRow.GetCell("MappedName").Value);
				if (columnName == "MappedName")
				{
					isTrueName = true;
					isorigName = false;
					intfKey = Convert.ToString(e.OldValue);
				}
				else
				{
					if (columnName == "OrigName")
					{
						isorigName = true;
					}
				}
				editArgs = new ContentEditEventArgs(intfKey, e.OldValue, e.NewValue, isTrueName, objType, e.GridCell.GridColumn.Name, isorigName);
			}
			else
			{
				// Other object types follow the same rule with the Name column: an edit of Name is
				// flagged as a rename and keyed by the old name.
				bool isNameEdit = e.GridCell.GridColumn.Name == "Name";
				string objName = Convert.ToString(e.GridCell.GridRow.GetCell("Name").Value);
				if (isNameEdit)
				{
					objName = Convert.ToString(e.OldValue);
				}
				editArgs = new ContentEditEventArgs(objName, e.OldValue, e.NewValue, isNameEdit, objType, e.GridCell.GridColumn.Name, false);
			}
			if (editArgs != null)
			{
				this.FWObjectEditEvent.Invoke(sender, editArgs);
			}
		}

		private void SuperGrid_RowDeleting(object sender, GridRowDeletingEventArgs e)
		{
			string objType = this.FWObjectAndGridMapping(sender as SuperGridControl);
			// The object is taken from the grid's active row, and its name from that row's first
			// cell. Rows whose first cell is null raise no event.
			GridRow gridRow = e.GridPanel.ActiveRow as GridRow;
			if (gridRow != null && gridRow.Cells[0].Value != null)
			{
				string objName = gridRow.Cells[0].Value.ToString();
				string providorObjName = objName;
				// Finds a neighbour name for the deleted row. The next row's first cell is used,
				// or "0" when that cell is null. When the deleted row is last, the previous row is
				// used instead. For rows A, B, C, deleting B gives C and deleting C gives B. A
				// sole row keeps its own name.
				for (int i = 0; i < e.GridPanel.Rows.Count; i++)
				{
					GridRow row = e.GridPanel.Rows[i] as GridRow;
					if (row.Index == gridRow.Index)
					{
						if (row.Index == e.GridPanel.Rows.Count - 1)
						{
							if (row.Index > 0)
							{
								GridRow previousRow = e.GridPanel.Rows[i - 1] as GridRow;
								providorObjName = Convert.ToString(previousRow.Cells[0].Value);
							}
						}
						else
						{
							GridRow nextRow = e.GridPanel.Rows[i + 1] as GridRow;
							if (nextRow.Cells[0].Value == null)
							{
								providorObjName = "0";
							}
							else
							{
								providorObjName = nextRow.Cells[0].Value.ToString();
							}
						}
					}
				}
				ContentDeleteEventArgs deleteArgs = new ContentDeleteEventArgs(objType, objName, providorObjName);
				this.FWObjectDeleteEvent.Invoke(sender, deleteArgs);
			}
			// Deletion is always cancelled here, even when no event is raised; the grid row is
			// only removed when the content is reloaded after FWObjectDeleteEvent handles it.
			e.Cancel = true;
		}

		private void FWObjectSuperGrid_CellClick(object sender, GridCellClickEventArgs e)
		{
			string myFWObjectType = this.FWObjectAndGridMapping(sender as SuperGridControl);
			// The PolicyReference column asks subscribers to locate the policies that use the
			// object, identified by type and first-cell value. The placeholder insert row is
			// skipped.
			if (e.GridCell.GridColumn.Name == "PolicyReference")
			{
				object value = e.GridCell.GridRow.Cells[0].Value;
				if (Convert.ToString(value) == "Click to Enter a New Entry")
				{
					return;
				}
				PolicyLocateEventArgs locateArgs = new PolicyLocateEventArgs(myFWObjectType, value);
				this.PolicyLocateEvent.Invoke(sender, locateArgs);
				return;
			}
			else
			{
				if (e.GridCell.GridColumn.Name == "Name")
				{
					object nameValue = e.GridCell.GridRow.Cells[0].Value;
					if (Convert.ToString(nameValue) == "Click to Enter a New Entry")
					{
						return;
					}
				}
				// Every other column needs the row's objectScope cell to hold an integer string,
				// because int.Parse throws otherwise. When TuningUtil.CanScopeModify rejects the
				// scope, an error is shown and the click is cancelled before any editor opens.
				ScopeType scopeType = (ScopeType)int.Parse(e.GridCell.GridRow["objectScope"].Value.ToString());
				if (!TuningUtil.CanScopeModify(scopeType))
				{
					this.RaiseError("Please edit global objects in [Global] ADOM.");
					e.Cancel = true;
					return;
				}
				if (e.GridCell.GridColumn.Name == "DayOfWeek")
				{
					// The dialog is preloaded from the cell's text. On OK the checked days go out
					// as the new value of the ScheduleRecur type's WeekdayList field, with a null
					// old value.
					this._dayOfWeekEditForm = new DayOfWeekEditForm();
					this._dayOfWeekEditForm.SetChecked(Convert.ToString(e.GridCell.Value));
					if (this._dayOfWeekEditForm.ShowDialog(base.FindForm()) == DialogResult.OK)
					{
						List<string> c = this._dayOfWeekEditForm.GetChecked();
						string objName = Convert.ToString(e.GridCell.GridRow["Name"].Value);
						ContentEditEventArgs editArgs = new ContentEditEventArgs(objName, null, c, false, "ScheduleRecur", "WeekdayList", false);
						this.FWObjectEditEvent(sender, editArgs);
					}
				}
				else
				{
					if (e.GridCell.GridColumn.Name == "MemberList")
					{
						// Insert rows and the placeholder name open no editor. The object type
						// then picks the form, and any other type does nothing.
						if (e.GridCell.GridRow.IsInsertRow)
						{
							return;
						}
						string objName = Convert.ToString(e.GridCell.GridRow["Name"].Value);
						GroupEditEventArgs groupArgs = new GroupEditEventArgs(objName);
						if (objName == "Click to Enter a New Entry")
						{
							return;
						}
						if (myFWObjectType == "AddressGroup")
						{
							// The form field is assigned before the Editing event, so subscribers
							// fill this new instance and not an earlier one.
							this._addressGroupEditForm = new AddressGroupEditForm();
							this.AddressGroupEditingEvent(sender, groupArgs);
							if (this._addressGroupEditForm.ShowDialog(base.FindForm()) == DialogResult.OK)
							{
								this.AddressGroupEditedEvent.Invoke(sender, groupArgs);
							}
						}
						else
						{
							if (myFWObjectType == "ServiceGroup")
							{
								this._serviceGroupEditForm = new ServiceGroupEditForm();
								this.ServiceGroupEditingEvent(sender, groupArgs);
								if (this._serviceGroupEditForm.ShowDialog(base.FindForm()) == DialogResult.OK)
								{
									this.ServiceGroupEditedEvent.Invoke(sender, groupArgs);
								}
							}
							else
							{
								if (myFWObjectType == "ScheduleGroup")
								{
									this._scheduleGroupEditForm = new ScheduleGroupEditForm();
									this.ScheduleGroupEditingEvent(sender, groupArgs);
									if (this._scheduleGroupEditForm.ShowDialog(base.FindForm()) == DialogResult.OK)
									{
										this.ScheduleGroupEditedEvent.Invoke(sender, groupArgs);
									}
								}
							}
						}
					}
					else
					{
						if (e.GridCell.GridColumn.Name == "listInterface")
						{
							if (e.GridCell.GridRow.IsInsertRow)
							{
								return;
							}
							string objName = Convert.ToString(e.GridCell.GridRow["Name"].Value);
							if (objName == "Click to Enter a New Entry")
							{
								return;
							}
							// Zones use the same create, Editing, dialog, Edited order, driven by
							// the listInterface column.
							this._zoneEditForm = new ZoneEditForm();
							GroupEditEventArgs zoneArgs = new GroupEditEventArgs(objName);
							this.ZoneEditingEvent.Invoke(sender, zoneArgs);
							if (this._zoneEditForm.ShowDialog(base.FindForm()) == DialogResult.OK)
							{
								this.ZoneEditedEvent.Invoke(sender, zoneArgs);
							}
						}
					}
				}
			}
		}

		private void sgPolicy_CellDoubleClick(object sender, GridCellDoubleClickEventArgs e)
		{
			// policyOrg is read only when the column is viewMerge, because && short-circuits. For
			// a "nat rule" row, that column opens the merge view instead of the editor.
			PolicyOrg policyOrg = e.GridCell.GridRow.Tag as PolicyOrg;
			if (e.GridCell.GridColumn.Name == "viewMerge" && policyOrg.strOriginal == "nat rule")
			{
				this._traceableNatPan.ShowMergeForm(policyOrg);
				return;
			}
			this._policyEditForm = new PolicyEditForm();
			// The row's nIndex and gLocation cells identify the policy. gLocation must be an
			// integer string. Rows from sgNATPolicy are sent with the NATPolicy view type, and all
			// other grids with Policy.
			int nIndex = Convert.ToInt32(e.GridCell.GridRow["nIndex"].Value);
			GlobalLocationType gLocation = (GlobalLocationType)int.Parse(e.GridCell.GridRow["gLocation"].Value.ToString());
			PolicyEditEventArgs editArgs = new PolicyEditEventArgs(nIndex, ViewPolicyType.Policy, gLocation);
			if (sender as SuperGridControl == this.sgNATPolicy)
			{
				editArgs = new PolicyEditEventArgs(nIndex, ViewPolicyType.NATPolicy, gLocation);
			}
			this.PolicyEditingEvent.Invoke(sender, editArgs);
			if (this._policyEditForm.ShowDialog(base.FindForm()) == DialogResult.OK)
			{
				this.PolicyEditedEvent.Invoke(sender, editArgs);
				// After a confirmed edit, the object grid that was active is shown again by
				// raising FWObjectShowEvent for its mapped type.
				if (this._ActiveFWGrid != null)
				{
					this.FWObjectShowEvent.Invoke(null, new ContentShowEventArgs(this.FWObjectAndGridMapping(this._ActiveFWGrid)));
				}
			}
		}

		private void sgPolicy_CellMouseUp(object sender, GridCellMouseEventArgs e)
		{
			// Mouse-up applies the same viewMerge and "nat rule" test as the double-click handler.
			// So a double-click on that cell also reaches ShowMergeForm through this handler.
			PolicyOrg policyOrg = e.GridCell.GridRow.Tag as PolicyOrg;
			if (e.GridCell.GridColumn.Name == "viewMerge" && policyOrg.strOriginal == "nat rule")
			{
				this._traceableNatPan.ShowMergeForm(policyOrg);
			}
		}
	}
}
