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
			this.ADOMSelctionChangedEvent.Invoke(this, new ADOMSelctionEventArgs(this.cbADOM.Text));
			// Changing ADOM clears the object grid and hides the policy grid, because both still
			// show data from the previous ADOM.
			this.ShowNetworkObjectGrid(null);
			this.sgPolicy.Visible = false;
			// The policy add menu depends on whether the Global ADOM is the one selected.
			this.SetPolicyAddMenuView(this.cbADOM.SelectedItem.ToString() == "Global");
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
			Dictionary<string, List<ConversionLog>> dictionary = new Dictionary<string, List<ConversionLog>>();
			// Log entries are grouped by their outer key, and the inner groups are flattened into
			// a single list for each key.
			foreach (KeyValuePair<string, Dictionary<string, List<ConversionLog>>> current in ConverterManager.Instance.ConversionLogs.Log)
			{
				if (!dictionary.ContainsKey(current.Key))
				{
					dictionary.Add(current.Key, new List<ConversionLog>());
				}
				foreach (KeyValuePair<string, List<ConversionLog>> current2 in current.Value)
				{
					dictionary[current.Key].AddRange(current2.Value);
				}
			}
			if (dictionary != null)
			{
				int num = 0;
				using (Dictionary<string, List<ConversionLog>>.Enumerator enumerator3 = dictionary.GetEnumerator())
				{
					while (enumerator3.MoveNext())
					{
						KeyValuePair<string, List<ConversionLog>> current3 = enumerator3.Current;
						num += current3.Value.Count;
					}
				}
				// The log grid is virtual: only the total row count is set here, and rows are
				// supplied on demand.
				this.sgConversionLog.PrimaryGrid.VirtualRowCount = num;
				// Column 4 is shown only for Provider1 conversions; once hidden it is not made
				// visible again here.
				if (ConverterManager.Instance.CurrentConvertJob.VenderSeries != VendorModels.Provider1)
				{
					this.sgConversionLog.PrimaryGrid.Columns[4].Visible = false;
				}
			}
		}

		private void treeViewPolicyPackage_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			this.SelectedPolicyPackage = e.Node.Text;
			this.FWObjectShowEvent.Invoke(null, new ContentShowEventArgs("Policy"));
			this.ShowNetworkObjectGrid(null);
		}

		private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			this.SelectedObjNode = e.Node.Name;
			ContentShowEventArgs e2 = new ContentShowEventArgs(e.Node.Name);
			if (this.FWObjectShowEvent != null)
			{
				this.FWObjectShowEvent.Invoke(sender, e2);
			}
		}

		private void SuperGrid_CellValueChanged(object sender, GridCellValueChangedEventArgs e)
		{
			// Only user edits are forwarded; values set in code while filling the grid raise this
			// event too and must not be reported back as changes.
			if (e.DataContext != DataContext.CellEdit)
			{
				return;
			}
			ContentEditEventArgs contentEditEventArgs = null;
			string text = this.FWObjectAndGridMapping(sender as SuperGridControl);
			if (text == "Interface")
			{
				bool isTrueName = false;
				bool isorigName = false;
				string name = e.GridCell.GridColumn.Name;
				string name2 = Convert.ToString(e.GridCell.GridRow.GetCell("MappedName").Value);
				// For interfaces the row key is MappedName; editing it sends the old mapped name
				// as the key and marks the edit as a rename.
				if (name == "MappedName")
				{
					isTrueName = true;
					isorigName = false;
					name2 = Convert.ToString(e.OldValue);
				}
				else
				{
					if (name == "OrigName")
					{
						isorigName = true;
					}
				}
				contentEditEventArgs = new ContentEditEventArgs(name2, e.OldValue, e.NewValue, isTrueName, text, e.GridCell.GridColumn.Name, isorigName);
			}
			else
			{
				// When the Name column itself is edited, the row already holds the new name, so
				// the old value is used to identify the object being renamed.
				bool flag = e.GridCell.GridColumn.Name == "Name";
				string text2 = Convert.ToString(e.GridCell.GridRow.GetCell("Name").Value);
				if (flag)
				{
					text2 = Convert.ToString(e.OldValue);
				}
				contentEditEventArgs = new ContentEditEventArgs(text2, e.OldValue, e.NewValue, flag, text, e.GridCell.GridColumn.Name, false);
			}
			if (contentEditEventArgs != null)
			{
				this.FWObjectEditEvent.Invoke(sender, contentEditEventArgs);
			}
		}

		private void SuperGrid_RowDeleting(object sender, GridRowDeletingEventArgs e)
		{
			string text = this.FWObjectAndGridMapping(sender as SuperGridControl);
			GridRow gridRow = e.GridPanel.ActiveRow as GridRow;
			if (gridRow != null && gridRow.Cells[0].Value != null)
			{
				string text2 = gridRow.Cells[0].Value.ToString();
				string providorObjName = text2;
				// Picks the neighbour name sent with the delete: the next row's first cell, or "0"
				// when that cell is empty, or the previous row when the deleted row is last. A
				// lone row keeps its own name.
				for (int i = 0; i < e.GridPanel.Rows.Count; i++)
				{
					GridRow gridRow2 = e.GridPanel.Rows[i] as GridRow;
					if (gridRow2.Index == gridRow.Index)
					{
						if (gridRow2.Index == e.GridPanel.Rows.Count - 1)
						{
							if (gridRow2.Index > 0)
							{
								GridRow gridRow3 = e.GridPanel.Rows[i - 1] as GridRow;
								providorObjName = Convert.ToString(gridRow3.Cells[0].Value);
							}
						}
						else
						{
							GridRow gridRow4 = e.GridPanel.Rows[i + 1] as GridRow;
							if (gridRow4.Cells[0].Value == null)
							{
								providorObjName = "0";
							}
							else
							{
								providorObjName = gridRow4.Cells[0].Value.ToString();
							}
						}
					}
				}
				ContentDeleteEventArgs e2 = new ContentDeleteEventArgs(text, text2, providorObjName);
				this.FWObjectDeleteEvent.Invoke(sender, e2);
			}
			// Deletion is always cancelled here, even when no event is raised; the grid row is
			// only removed when the content is reloaded after FWObjectDeleteEvent handles it.
			e.Cancel = true;
		}

		private void FWObjectSuperGrid_CellClick(object sender, GridCellClickEventArgs e)
		{
			string myFWObjectType = this.FWObjectAndGridMapping(sender as SuperGridControl);
			if (e.GridCell.GridColumn.Name == "PolicyReference")
			{
				object value = e.GridCell.GridRow.Cells[0].Value;
				// The insert row shows this placeholder text in its first cell; it has no object
				// behind it, so there is nothing to locate.
				if (Convert.ToString(value) == "Click to Enter a New Entry")
				{
					return;
				}
				PolicyLocateEventArgs e2 = new PolicyLocateEventArgs(myFWObjectType, value);
				this.PolicyLocateEvent.Invoke(sender, e2);
				return;
			}
			else
			{
				if (e.GridCell.GridColumn.Name == "Name")
				{
					object value2 = e.GridCell.GridRow.Cells[0].Value;
					if (Convert.ToString(value2) == "Click to Enter a New Entry")
					{
						return;
					}
				}
				// Every row must carry an integer in its objectScope cell; a missing or
				// non-numeric value throws here before any editor opens.
				ScopeType scopeType = (ScopeType)int.Parse(e.GridCell.GridRow["objectScope"].Value.ToString());
				if (!TuningUtil.CanScopeModify(scopeType))
				{
					// The click is cancelled so the cell does not enter edit mode for an object
					// whose scope cannot be modified in this ADOM.
					this.RaiseError("Please edit global objects in [Global] ADOM.");
					e.Cancel = true;
					return;
				}
				if (e.GridCell.GridColumn.Name == "DayOfWeek")
				{
					// The schedule weekday edit is sent as the whole checked list, with no old
					// value, under the ScheduleRecur type and WeekdayList field.
					this._dayOfWeekEditForm = new DayOfWeekEditForm();
					this._dayOfWeekEditForm.SetChecked(Convert.ToString(e.GridCell.Value));
					if (this._dayOfWeekEditForm.ShowDialog(base.FindForm()) == DialogResult.OK)
					{
						List<string> c = this._dayOfWeekEditForm.GetChecked();
						string text = Convert.ToString(e.GridCell.GridRow["Name"].Value);
						ContentEditEventArgs e3 = new ContentEditEventArgs(text, null, c, false, "ScheduleRecur", "WeekdayList", false);
						this.FWObjectEditEvent(sender, e3);
					}
				}
				else
				{
					if (e.GridCell.GridColumn.Name == "MemberList")
					{
						if (e.GridCell.GridRow.IsInsertRow)
						{
							return;
						}
						string text = Convert.ToString(e.GridCell.GridRow["Name"].Value);
						GroupEditEventArgs e4 = new GroupEditEventArgs(text);
						if (text == "Click to Enter a New Entry")
						{
							return;
						}
						if (myFWObjectType == "AddressGroup")
						{
							// The form is created before the edit event is raised so that handlers
							// can fill it with the group's current members before it is shown.
							this._addressGroupEditForm = new AddressGroupEditForm();
							this.AddressGroupEditingEvent(sender, e4);
							if (this._addressGroupEditForm.ShowDialog(base.FindForm()) == DialogResult.OK)
							{
								this.AddressGroupEditedEvent.Invoke(sender, e4);
							}
						}
						else
						{
							if (myFWObjectType == "ServiceGroup")
							{
								this._serviceGroupEditForm = new ServiceGroupEditForm();
								this.ServiceGroupEditingEvent(sender, e4);
								if (this._serviceGroupEditForm.ShowDialog(base.FindForm()) == DialogResult.OK)
								{
									this.ServiceGroupEditedEvent.Invoke(sender, e4);
								}
							}
							else
							{
								if (myFWObjectType == "ScheduleGroup")
								{
									this._scheduleGroupEditForm = new ScheduleGroupEditForm();
									this.ScheduleGroupEditingEvent(sender, e4);
									if (this._scheduleGroupEditForm.ShowDialog(base.FindForm()) == DialogResult.OK)
									{
										this.ScheduleGroupEditedEvent.Invoke(sender, e4);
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
							string text = Convert.ToString(e.GridCell.GridRow["Name"].Value);
							if (text == "Click to Enter a New Entry")
							{
								return;
							}
							// Same order as the group editors: create the form, let handlers fill
							// it, then report completion only on OK.
							this._zoneEditForm = new ZoneEditForm();
							GroupEditEventArgs e5 = new GroupEditEventArgs(text);
							this.ZoneEditingEvent.Invoke(sender, e5);
							if (this._zoneEditForm.ShowDialog(base.FindForm()) == DialogResult.OK)
							{
								this.ZoneEditedEvent.Invoke(sender, e5);
							}
						}
					}
				}
			}
		}

		private void sgPolicy_CellDoubleClick(object sender, GridCellDoubleClickEventArgs e)
		{
			PolicyOrg policyOrg = e.GridCell.GridRow.Tag as PolicyOrg;
			// Double-clicking the merge column of a row that came from a NAT rule opens the merge
			// view instead of the policy editor. The row's Tag must hold a PolicyOrg, otherwise
			// this throws.
			if (e.GridCell.GridColumn.Name == "viewMerge" && policyOrg.strOriginal == "nat rule")
			{
				this._traceableNatPan.ShowMergeForm(policyOrg);
				return;
			}
			this._policyEditForm = new PolicyEditForm();
			int nIndex = Convert.ToInt32(e.GridCell.GridRow["nIndex"].Value);
			GlobalLocationType gLocation = (GlobalLocationType)int.Parse(e.GridCell.GridRow["gLocation"].Value.ToString());
			PolicyEditEventArgs e2 = new PolicyEditEventArgs(nIndex, ViewPolicyType.Policy, gLocation);
			// The same handler serves both policy grids; the sender decides whether the edit
			// targets security or NAT policies.
			if (sender as SuperGridControl == this.sgNATPolicy)
			{
				e2 = new PolicyEditEventArgs(nIndex, ViewPolicyType.NATPolicy, gLocation);
			}
			this.PolicyEditingEvent.Invoke(sender, e2);
			if (this._policyEditForm.ShowDialog(base.FindForm()) == DialogResult.OK)
			{
				this.PolicyEditedEvent.Invoke(sender, e2);
				// After a policy edit the open object grid is refreshed, since objects can show
				// which policies refer to them.
				if (this._ActiveFWGrid != null)
				{
					this.FWObjectShowEvent.Invoke(null, new ContentShowEventArgs(this.FWObjectAndGridMapping(this._ActiveFWGrid)));
				}
			}
		}

		private void sgPolicy_CellMouseUp(object sender, GridCellMouseEventArgs e)
		{
			PolicyOrg policyOrg = e.GridCell.GridRow.Tag as PolicyOrg;
			if (e.GridCell.GridColumn.Name == "viewMerge" && policyOrg.strOriginal == "nat rule")
			{
				this._traceableNatPan.ShowMergeForm(policyOrg);
			}
		}
	}
}
