/*
 * Connects a tuning view to the current tuning job. The constructor subscribes one handler to each
 * view event. Each handler reads or changes the job's firewall objects, policies or NAT, then
 * pushes the affected collections back into the view. The job comes from ConverterManager and is
 * re-read on a domain change and on firewall-object and NAT loads, so handlers work on whichever
 * job those last set. Group and zone editing runs in two steps: an Editing handler binds choices
 * into a form, and an Edited handler turns the checked members into an ordinary object edit. Going
 * to the report runs the third conversion phase on a background worker and navigates only when it
 * finishes acceptably.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DalneTec.Model;
using DalneTec.Model.Tuning;
using DalneTec.Utils;
using DalneTec.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace DalneTec.Presenter
{
    /// <summary>
    /// Holds no grid data of its own: the job, the worker and the undefined-object map are its only
    /// state, and every result is shown by calling back into the view.
    /// </summary>
    public class TuningPresenter
    {
        /// <summary>
        /// Read once in the constructor, then replaced by ADOM changes, firewall-object loads and
        /// NAT loads, each of which reads ConverterManager.Instance.CurrentTuningJob again. Until
        /// one of those runs, handlers keep using the job that was current when the presenter was
        /// built.
        /// </summary>
        private Model.Tuning.ITuningJob _TuningJob;
        private ITuningView _TuningView;
        /// <summary>
        /// Created once and reused for every report request. BackgroundWorker throws if
        /// RunWorkerAsync is called while it is still busy, so a second request must wait for the
        /// completed handler.
        /// </summary>
        private BackgroundWorker _thirdPhaseCallWorker = null;
        /// <summary>
        /// Filled only by RestorePolicyCollection. It maps a domain name to the nested map that
        /// domain's FindUndefinedObjects returned, and domains with an empty result get no entry.
        /// It is null until the first restore and is replaced, not merged, on each later one.
        /// </summary>
        public Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>>> UndefindObjectInPolicy = null;
        /// <summary>
        /// None of these subscriptions is removed here. The view's events therefore keep references
        /// to this presenter for as long as the view exists.
        /// </summary>
        public TuningPresenter(ITuningView tv)
        {
            _TuningView = tv;
            _TuningJob = ConverterManager.Instance.CurrentTuningJob;
            // The DoWork and RunWorkerCompleted handlers are attached before any report request
            // can start the worker.
            _thirdPhaseCallWorker = new BackgroundWorker();
            _thirdPhaseCallWorker.DoWork += _thirdPhaseCallWorker_DoWork;
            _thirdPhaseCallWorker.RunWorkerCompleted += _thirdPhaseCallWorker_RunWorkerCompleted;
            _TuningView.FWObjectShowEvent += _TuningView_FWObjectShowEvent;
            _TuningView.FWObjectEditEvent += _TuningView_FWObjectEditEvent;
            _TuningView.FWObjectAddEvent += _TuningView_FWObjectAddEvent;
            _TuningView.FWObjectDeleteEvent += _TuningView_FWObjectDeleteEvent;

            _TuningView.AddressGroupEditingEvent += _TuningView_AddressGroupEditingEvent;
            _TuningView.AddressGroupEditedEvent += _TuningView_AddressGroupEditedEvent;
            _TuningView.ServiceGroupEditingEvent += _TuningView_ServiceGroupEditingEvent;
            _TuningView.ServiceGroupEditedEvent += _TuningView_ServiceGroupEditedEvent;
            _TuningView.ScheduleGroupEditingEvent += _TuningView_ScheduleGroupEditingEvent;
            _TuningView.ScheduleGroupEditedEvent += _TuningView_ScheduleGroupEditedEvent;
            _TuningView.ZoneEditingEvent += _TuningView_ZoneEditingEvent;
            _TuningView.ZoneEditedEvent += _TuningView_ZoneEditedEvent;

            _TuningView.PolicyLocateEvent += _TuningView_PolicyLocateEvent;
            _TuningView.NATPolicyEvent += _TuningView_NATPolicyEvent;
            _TuningView.PolicyReOrderEvent += _TuningView_PolicyReOrderEvent;
            _TuningView.PolicyConfigIndexEvent += _TuningView_PolicyConfigIndexEvent;
            _TuningView.GoToReportEvent += _TuningView_GoToReportEvent;
            _TuningView.PolicyEditingEvent += _TuningView_PolicyEditingEvent;
            _TuningView.PolicyEditedEvent += _TuningView_PolicyEditedEvent;
            _TuningView.PolicyDeleteEvent += _TuningView_PolicyDeleteEvent;
            _TuningView.PolicyAddingEvent += _TuningView_PolicyAddingEvent;
            _TuningView.PolicyAddedEvent += _TuningView_PolicyAddedEvent;
            _TuningView.PolicyPackageLoadEvent += this._TuningView_PolicyPackageLoadEvent;
            _TuningView.ADOMSelctionChangedEvent += _ADOMSelctionChangedEvent;
            _TuningView.FirewallObjectLoadEvent += _TuningView_FirewallObjectLoadEvent;
            _TuningView.NatObjectLoadEvent += _TuningView_NatObjectLoadEvent;
            _TuningView.DisableCKPNetworkHideNatEvent += this._TuningView_DisableCKPNetworkHideNatEvent;
            _TuningView.CopyCKPNetworkHideNatEvent += this._TuningView_CopyCKPNetworkHideNatEvent;

        }

        /// <summary>
        /// The domain must be switched before CurrentTuningJob is read. Reading it first would keep
        /// the previous domain's job. The package list is then rebuilt from the new job.
        /// </summary>
        private void _ADOMSelctionChangedEvent(object sender, ADOMSelctionEventArgs e)
        {
            ConverterManager.Instance.SetCurrentDomain(e.selectedADOM);
            _TuningJob = ConverterManager.Instance.CurrentTuningJob;
            this._TuningView_PolicyPackageLoadEvent(this, new EventArgs());
        }

        /// <summary>
        /// Clears the busy flag first, so it is cleared on every path, including errors.
        /// </summary>
        private void _thirdPhaseCallWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _TuningView.IsInLongtimeWorkingStatus = false;
            // An exception thrown inside DoConvertForThirdPhase arrives here as e.Error. It is
            // logged, shown, and navigation is skipped.
            if (e.Error != null)
            {
                ConverterManager.Instance.CurrentLogger.Error("Third phase failed： " + e.Error.Message);
                _TuningView.RaiseError(e.Error.Message);
                return;
            }
            // Only Succeed and Limited count as acceptable. Any other status shows the result's
            // message and stays on this page. A result that is not an IConvertResult (the cast
            // gives null) falls through to navigation.
            IConvertResult result = e.Result as IConvertResult;
            if (result != null && result.OperationStatus != ConvertOperationStatus.Succeed && result.OperationStatus != ConvertOperationStatus.Limited)
            {
                _TuningView.RaiseError(result.ErrorMessage);
                return;
            }
            // The previous panel is recorded before navigating, so the report page knows which
            // wizard page to return to.
            WindowManager.MainWindow._previousPanel = _TuningView._preWizard;
            WindowManager.MainWindow.NavigateToReport(_TuningView._preWizard);
        }

        /// <summary>
        /// Runs off the UI thread. It marks the view busy, then returns the conversion result
        /// through e.Result for the completed handler to inspect.
        /// </summary>
        private void _thirdPhaseCallWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _TuningView.IsInLongtimeWorkingStatus = true;
            e.Result = ConverterManager.Instance.CurrentConvertJob.DoConvertForThirdPhase(_TuningJob);
        }

        void _TuningView_PolicyPackageLoadEvent(object sender, EventArgs e)
        {
            // The package names are the keys of the job's PolicyPackages. The count is logged and
            // the list is handed to the view's package selector.
            List<string> pollist = _TuningJob.PolicyPackages.Keys.ToList();
            ConverterManager.Instance.CurrentLogger.Info("PolicyPackage_Show： " + pollist.Count.ToString());
            _TuningView.UpdateViewPolicyPackage(pollist);
        }

        void _TuningView_FirewallObjectLoadEvent(object sender, EventArgs e)
        {
            ConverterManager.Instance.CurrentLogger.Info("Load firewall object");
            // The job is refreshed before redrawing, so the grids reflect the domain that is
            // current at load time.
            _TuningJob = ConverterManager.Instance.CurrentTuningJob;
            UpdateAllFWObjects();
        }

        void _TuningView_NatObjectLoadEvent(object sender, EventArgs e)
        {
            // This null check uses the job held before the refresh on the next lines. The
            // refreshed job's NatBase is not checked again.
            if (_TuningJob.NatBase == null)
                return;

            ConverterManager.Instance.CurrentLogger.Info("Load nat object");
            _TuningJob = ConverterManager.Instance.CurrentTuningJob;
            // The traceable NAT panel is filled for Cisco PIX, Cisco FWSM, Cisco ASA up to 8.2,
            // Juniper Junos and Checkpoint; the NAT grids of Cisco IOS, Cisco ASA from 8.3,
            // Sonicwall and Paloalto get the NAT of the current domain's package. Every other
            // product, including unknown names, leaves the NAT tab as it is. Names are compared
            // exactly and case-sensitively.
            if (_TuningJob.strProduct.Equals("Cisco PIX"))
            {
                _TuningView.UpdateTraceableNatPanel(_TuningJob.CurrVDOM,_TuningJob.NatBase);
            } else if (_TuningJob.strProduct.Equals("Cisco FWSM"))
            {
                _TuningView.UpdateTraceableNatPanel(_TuningJob.CurrVDOM, _TuningJob.NatBase);
            } else if (_TuningJob.strProduct.Equals("Cisco IOS"))
            {
                // NatOfDomain returns an empty list when the current domain has no entry, so these
                // grids are cleared rather than left stale.
                _TuningView.UpdateViewIOSDynamicNat(NatOfDomain(_TuningJob.IOSDynamicNat));
                _TuningView.UpdateViewIOSStaticNat(NatOfDomain(_TuningJob.IOSStaticNat));
            } else if (_TuningJob.strProduct.Equals("Cisco ASA"))
            {
                // ASA versions after 8.2 fill the object NAT grids. For example, 9.0 and 8.3 fill
                // the grids, while 8.2 and 7.x fill the panel.
                if (_TuningJob.nMajorVersion > 8 || (_TuningJob.nMajorVersion == 8 && _TuningJob.nMinorVersion > 2))
                {
                    _TuningView.UpdateViewASADynamicNat(NatOfDomain(_TuningJob.ASADynamicNat));
                    _TuningView.UpdateViewASAStaticNat(NatOfDomain(_TuningJob.ASAStaticNat));
                    _TuningView.UpdateViewASATwiceNat(NatOfDomain(_TuningJob.ASATwiceNat));
                    return;
                }
               _TuningView.UpdateTraceableNatPanel(_TuningJob.CurrVDOM, _TuningJob.NatBase);
            } else if (_TuningJob.strProduct.Equals("Juniper Junos"))
            {
                _TuningView.UpdateTraceableNatPanel(_TuningJob.CurrVDOM, _TuningJob.NatBase);
            } else if (_TuningJob.strProduct.Equals("Juniper SOS"))
            {
                // Juniper SOS is named explicitly but, like unknown products, updates nothing.
                return;
            } else if (_TuningJob.strProduct.Equals("Checkpoint"))
            {
                _TuningView.UpdateTraceableNatPanel(_TuningJob.CurrVDOM, _TuningJob.NatBase);
            }  else if (_TuningJob.strProduct.Equals("Sonicwall"))
            {
                _TuningView.UpdateViewSWRuleNat(NatOfDomain(_TuningJob.SWRuleNat));
            } else if (_TuningJob.strProduct.Equals("Paloalto"))
            {
                _TuningView.UpdateViewPARuleNat(NatOfDomain(_TuningJob.PARuleNat));
            } else
            {
                return;
            }
   
        }

        /// <summary>
        /// The NAT entries of the package named after the current domain, or an empty list.
        /// </summary>
        private List<T> NatOfDomain<T>(Dictionary<string, List<T>> natByPackage)
        {
            List<T> list;
            // The lookup key is the job's CurrVDOM. For example, with CurrVDOM "d1" and entries
            // {"d1": [a, b]}, it returns [a, b]: the job's own list object, not a copy. With no
            // "d1" entry, it returns a new empty list. A null CurrVDOM makes TryGetValue throw.
            if (natByPackage.TryGetValue(_TuningJob.CurrVDOM, out list))
            {
                return list;
            }
            return new List<T>();
        }

        void _TuningView_DisableCKPNetworkHideNatEvent(object sender, EventArgs e)
        {
            string logInfo = "";
            ConverterManager.Instance.CurrentLogger.Info("Disable network hide nat object " + logInfo);
        }

        void _TuningView_CopyCKPNetworkHideNatEvent(object sender, EventArgs e)
        {
            string logInfo = "";
            ConverterManager.Instance.CurrentLogger.Info("Copy network hide nat object " + logInfo);
        }

        void _TuningView_FWObjectShowEvent(object sender, ContentShowEventArgs e)
        {
            // Failures while showing are only logged. The user sees no error dialog.
            ConverterManager.Instance.CurrentLogger.Info("FW_Show： " + e.LogInfo);

            try
            {
                UpdateFWObjectView(e.ObjectName);
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("FW_Show Failed： " + e.ObjectName + " : " + ex.Message);
            }

        }

        void _TuningView_FWObjectEditEvent(object sender, ContentEditEventArgs e)
        {
            ConverterManager.Instance.CurrentLogger.Info("FW_Edit： " + e.LogInfo);
            try
            {
                //修改对象
                BaseFWResult result = new BaseFWResult();
                // A name with no collection key (for example "Policy") skips EditFWObject. The
                // outcome then depends on the default-constructed BaseFWResult.
                string key = this.GetALLCollectionKey(e.ObjectName);
                if (!string.IsNullOrEmpty(key))
                {
                    // The job receives the old and new values and both update flags, and decides
                    // itself whether the change is allowed.
                    result = _TuningJob.EditFWObject(key, e.ObjectName, e.PK, e.ColName, e.OldValue, e.NewValue, e.IsPKUpdate, e.IsGrpMemberUpdate);
                }

                // The row to reselect after the redraw. After a successful key change it is the
                // new key, after a failed key change it is the old key, and otherwise it is e.PK.
                // Example: renaming "A" to "B" selects "B" on success and "A" on failure.
                object newoffsetPK = e.PK;
                if (result.ResultID == 0)
                {
                    //如果主键发生了修改
                    if (e.IsPKUpdate)
                    {
                        newoffsetPK = e.NewValue;
                        if (result.FWObj != null)
                        {
                            // When an object's key changes, the policies referencing it are
                            // redrawn in both the policy and NAT policy grids, so they show the
                            // new name. References are taken for the current domain and the
                            // selected package.
                            _TuningView.UpdateViewPolicySpecific(result.FWObj.GetReferencedPolicy(ConverterManager.Instance.GetCurrentDomain(), _TuningView.SelectedPolicyPackage), ViewPolicyType.Policy);
                            _TuningView.UpdateViewPolicySpecific(result.FWObj.GetReferencedPolicy(ConverterManager.Instance.GetCurrentDomain(), _TuningView.SelectedPolicyPackage), ViewPolicyType.NATPolicy);
                        }

                    }
                }
                else
                {
                    if (e.IsPKUpdate)
                    {
                        newoffsetPK = e.OldValue;
                    }
                    _TuningView.RaiseError(result.ErrorMessage);
                }
                //更新显示
                UpdateFWObjectView(e.ObjectName);
                //设置偏移量
                _TuningView.SetFWObjectOffset(e.ObjectName, newoffsetPK.ToString());
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("FW_Edit Failed： " + ex.Message);
            }
        }

        void _TuningView_FWObjectDeleteEvent(object sender, ContentDeleteEventArgs e)
        {
            ConverterManager.Instance.CurrentLogger.Info("FW_Delete： " + e.LogInfo);
            try
            {
                //修改对象
                BaseResult result = new BaseResult();
                string key = this.GetALLCollectionKey(e.ObjectName);
                if (!string.IsNullOrEmpty(key))
                {
                    // As with edits, a name without a collection key skips the model call and
                    // keeps the default BaseResult.
                    result = _TuningJob.DeleteFWObject(key, e.ObjectName, e.PK);
                }
                //更新显示
                string newoffsetPK = e.nextSelectedPK.ToString();
                if (result.ResultID == 0)
                {
                    UpdateFWObjectView(e.ObjectName);
                }
                else
                {
                    newoffsetPK = e.PK.ToString();
                    _TuningView.RaiseError(result.ErrorMessage);
                }
                _TuningView.SetFWObjectOffset(e.ObjectName, newoffsetPK.ToString());
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("FW_Delete： " + ex.Message);
            }
        }

        /// <summary>
        /// On success the view is not refreshed here. Showing the new object depends on a later show or load.
        /// </summary>
        void _TuningView_FWObjectAddEvent(object sender, ContentAddEventArgs e)
        {
            ConverterManager.Instance.CurrentLogger.Info("FW_Add： " + e.LogInfo);
            try
            {
                //修改对象
                BaseResult result = new BaseResult();
                string key = this.GetALLCollectionKey(e.ObjectName);
                if (!string.IsNullOrEmpty(key))
                {
                    // The model receives the collection key, the key carried by the event, and the
                    // new object.
                    result = _TuningJob.AddFWObject(key, e.Key, e.NewObject);
                }
                // A refused add drops the new row again.
                if (result.ResultID != 0)
                {
                    _TuningView.RaiseError(result.ErrorMessage);
                    UpdateFWObjectView(e.ObjectName);
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("FW_Add： " + ex.Message);
            }
        }

        void _TuningView_PolicyDeleteEvent(object sender, PolicyDeleteEventArgs e)
        {
            ConverterManager.Instance.CurrentLogger.Info("Policy_Delete： " + e.LogInfo);
            try
            {
                // The policy is addressed by its index and location within the selected package.
                PolicyModifyResult result = _TuningJob.DeletePolicy(_TuningView.SelectedPolicyPackage, e.nIndex, e.gLocation);
                if (result.ResultID == 0)
                {
                    // The policy grid is always redrawn after a successful delete. The NAT policy
                    // grid is redrawn only when the delete came from it. The selection goes to the
                    // same index, which now holds the following policy.
                    UpdateFWObjectView("Policy");
                    _TuningView.SetPolicyOffset(e.nIndex, ViewPolicyType.Policy,e.gLocation);
                    if (e.sourceGrid == ViewPolicyType.NATPolicy)
                    {
                        _TuningView.UpdateViewPolicy(_TuningJob.GetPolicyCollection(_TuningView.SelectedPolicyPackage).GetAllInOne(), ViewPolicyType.NATPolicy);
                        _TuningView.SetPolicyOffset(e.nIndex, ViewPolicyType.NATPolicy, e.gLocation);
                    }
                }
                else
                {
                    _TuningView.RaiseError(result.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Policy_Delete： " + ex.Message);
            }
        }

        void _TuningView_PolicyAddedEvent(object sender, PolicyAddEventArgs e)
        {
            ConverterManager.Instance.CurrentLogger.Info("Policy_Added： " + e.LogInfo);
            try
            {
                // Nothing happens unless an edit form is open, because the new policy's values
                // come from that form.
                if (_TuningView.EditFormPolicy != null)
                {
                    // The job supplies a default policy for the chosen location. The form copies
                    // its edited values onto it, and that result is what gets added.
                    PolicyOrg prePolicy = _TuningJob.GetDefaultNewPolicy(_TuningView.SelectedPolicyPackage, e.gLocation);
                    PolicyOrg newEditedPolicy = _TuningView.EditFormPolicy.GetEditedPolicy(prePolicy);

                    List<PolicyOrg> list = new List<PolicyOrg>() { newEditedPolicy };

                    // The rows are inserted at result.FullIndex. The selection uses the index the
                    // default policy was created with. The NAT policy grid gets the row only when
                    // the add came from it.
                    PolicyModifyResult result = _TuningJob.AddPolicy(_TuningView.SelectedPolicyPackage, newEditedPolicy, e.gLocation);
                    _TuningView.AddViewPolicySpecific(list, ViewPolicyType.Policy, result.FullIndex);
                    _TuningView.SetPolicyOffset(prePolicy.nIndex, ViewPolicyType.Policy, e.gLocation);
                    if (e.sourceGrid == ViewPolicyType.NATPolicy)
                    {
                        _TuningView.AddViewPolicySpecific(list, ViewPolicyType.NATPolicy, result.FullIndex);
                        _TuningView.SetPolicyOffset(prePolicy.nIndex, ViewPolicyType.NATPolicy, e.gLocation);
                    }
                }

            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Policy_Added： " + ex.Message);
            }
        }

        void _TuningView_PolicyAddingEvent(object sender, PolicyEvent e)
        {
            ConverterManager.Instance.CurrentLogger.Info("Policy_Adding： ");
            try
            {
                if (_TuningView.EditFormPolicy != null)
                {
                    // The default policy for the location is bound into every selector, so the
                    // form opens pre-filled with it.
                    PolicyOrg prePolicy = _TuningJob.GetDefaultNewPolicy(_TuningView.SelectedPolicyPackage, e.gLocation);
                    _TuningView.EditFormPolicy.BindInterfaceData(_TuningJob.Interfaces, _TuningJob.Zones, prePolicy);
                    _TuningView.EditFormPolicy.BindAddressData(_TuningJob.AddressesIP, _TuningJob.AddressesDomain, _TuningJob.AddressesRange, _TuningJob.AddressGroups, _TuningJob.VIPs, prePolicy);

                    // CollectionDefaultService exists only on the concrete TuningJob. If the job
                    // is another ITuningJob implementation, the as-cast gives null, the next line
                    // throws, and the catch below only logs it.
                    TuningJob tempTuningJob = _TuningJob as TuningJob;
                    Dictionary<string, List<ServiceValueRange>> defaultSerivce = tempTuningJob.CollectionDefaultService;
                    _TuningView.EditFormPolicy.BindServiceData(_TuningJob.ServicesTCPUDP, _TuningJob.ServicesICMP, _TuningJob.ServicesProtocol, _TuningJob.ServiceGroups, defaultSerivce, prePolicy);
                    _TuningView.EditFormPolicy.BindScheduleData(_TuningJob.SchedulesOnce, _TuningJob.SchedulesRecur, _TuningJob.ScheduleGroups, prePolicy);
                    _TuningView.EditFormPolicy.BindOthers(_TuningJob.IPPools, prePolicy);

                    // New policies are always editable, unlike existing ones, whose scope is
                    // checked when editing starts.
                    _TuningView.EditFormPolicy.SetEditable(true);
                }

            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Policy_Adding： " + ex.Message);
            }
        }

        void _TuningView_PolicyEditedEvent(object sender, PolicyEditEventArgs e)
        {
            ConverterManager.Instance.CurrentLogger.Info("Policy_Edited： " + e.LogInfo);
            try
            {
                if (_TuningView.EditFormPolicy != null)
                {
                    // The stored policy is found by package, then location, then key. A missing
                    // level throws KeyNotFoundException, which is only logged.
                    PolicyOrg prePolicy = _TuningJob.PolicyPackages[_TuningView.SelectedPolicyPackage][e.gLocation][e.Key];
                    PolicyOrg newEditedPolicy = _TuningView.EditFormPolicy.GetEditedPolicy(prePolicy);

                    List<PolicyOrg> list = new List<PolicyOrg>() { newEditedPolicy };

                    // The model is changed first. Both grids are then redrawn with the edited
                    // policy, and the selection follows its own index and location, which may
                    // differ from the values in the event.
                    _TuningJob.EditPolicy(_TuningView.SelectedPolicyPackage, e.Key, newEditedPolicy, e.gLocation);
                    _TuningView.UpdateViewPolicySpecific(list, ViewPolicyType.Policy);
                    _TuningView.SetPolicyOffset(newEditedPolicy.nIndex, ViewPolicyType.Policy, newEditedPolicy.gLocation);
                    _TuningView.UpdateViewPolicySpecific(list, ViewPolicyType.NATPolicy);
                    _TuningView.SetPolicyOffset(newEditedPolicy.nIndex, ViewPolicyType.NATPolicy, newEditedPolicy.gLocation);
                }

            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Policy_Edited： " + ex.Message);
            }
        }

        void _TuningView_PolicyEditingEvent(object sender, PolicyEditEventArgs e)
        {
            ConverterManager.Instance.CurrentLogger.Info("Policy_Editing： " + e.LogInfo);
            try
            {
                if (_TuningView.EditFormPolicy != null)
                {
                    // The same lookup as the Edited handler, so the form binds the stored policy
                    // that the later edit will start from.
                    PolicyOrg prePolicy = _TuningJob.PolicyPackages[_TuningView.SelectedPolicyPackage][e.gLocation][e.Key];
                    _TuningView.EditFormPolicy.BindInterfaceData(_TuningJob.Interfaces, _TuningJob.Zones, prePolicy);
                    _TuningView.EditFormPolicy.BindAddressData(_TuningJob.AddressesIP, _TuningJob.AddressesDomain, _TuningJob.AddressesRange, _TuningJob.AddressGroups, _TuningJob.VIPs, prePolicy);
                    
                    TuningJob tempTuningJob = _TuningJob as TuningJob;
                    Dictionary<string, List<ServiceValueRange>> defaultSerivce = tempTuningJob.CollectionDefaultService;
                    
                    _TuningView.EditFormPolicy.BindServiceData(_TuningJob.ServicesTCPUDP, _TuningJob.ServicesICMP, _TuningJob.ServicesProtocol, _TuningJob.ServiceGroups, defaultSerivce, prePolicy);
                    _TuningView.EditFormPolicy.BindScheduleData(_TuningJob.SchedulesOnce, _TuningJob.SchedulesRecur, _TuningJob.ScheduleGroups, prePolicy);
                    _TuningView.EditFormPolicy.BindOthers(_TuningJob.IPPools, prePolicy);

                    // The policy's objectScope decides whether the form may change it. A scope
                    // that TuningUtil.CanScopeModify rejects opens the form read-only.
                    if (!TuningUtil.CanScopeModify(prePolicy.objectScope))
                    {
                        _TuningView.EditFormPolicy.SetEditable(false);
                    }
                    else
                    {
                        _TuningView.EditFormPolicy.SetEditable(true);
                    }

                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Policy_Editing： " + ex.Message);
            }
        }

        void _TuningView_AddressGroupEditedEvent(object sender, GroupEditEventArgs e)
        {
            ConverterManager.Instance.CurrentLogger.Info("AddrGroup_Edited： " + e.LogInfo);
            try
            {
                if (_TuningView.EditFormAddressGroup != null)
                {
                    // The checked members become the new member list. The edit then goes through
                    // the regular object-edit handler, so collection-key lookup, redraw,
                    // reselection and error display behave as for a grid edit.
                    List<string> lm = _TuningView.EditFormAddressGroup.CollectChedckedGroupMemberList();
                    //更新对象结构


                    ContentEditEventArgs args = new ContentEditEventArgs(e.Key, null, lm, false, "AddressGroup", "MemberList", true);
                    _TuningView_FWObjectEditEvent(sender, args);
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("AddrGroup_Edited： " + ex.Message);
            }
        }

        void _TuningView_AddressGroupEditingEvent(object sender, GroupEditEventArgs e)
        {
            ConverterManager.Instance.CurrentLogger.Info("AddrGroup_Editing： " + e.LogInfo);
            try
            {
                if (_TuningView.EditFormAddressGroup != null)
                {
                    AddressGroup eo = null;
                    // A linear scan by exact, case-sensitive name. If names repeat, the last match
                    // wins. With no match, a null group is bound and the form shows no current
                    // group.
                    foreach (AddressGroup group in _TuningJob.AddressGroups)
                    {
                        if (group.Name == e.Key)
                        {
                            eo = group;
                        }
                    }
                    _TuningView.EditFormAddressGroup.BindAddressData(_TuningJob.AddressesIP, _TuningJob.AddressesDomain, _TuningJob.AddressesRange, _TuningJob.AddressGroups, eo);
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("AddrGroup_Editing： " + ex.Message);
            }
        }


        void _TuningView_ServiceGroupEditedEvent(object sender, GroupEditEventArgs e)
        {
            ConverterManager.Instance.CurrentLogger.Info("ServGroup_Edited： " + e.LogInfo);
            try
            {
                if (_TuningView.EditFormServiceGroup != null)
                {
                    // Same path as address groups: the checked members are sent as a MemberList
                    // edit of the ServiceGroup collection through the object-edit handler.
                    List<string> lm = _TuningView.EditFormServiceGroup.CollectChedckedGroupMemberList();
                    //更新对象结构


                    ContentEditEventArgs args = new ContentEditEventArgs(e.Key, null, lm, false, "ServiceGroup", "MemberList", true);
                    _TuningView_FWObjectEditEvent(sender, args);
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("ServGroup_Edited： " + ex.Message);
            }
        }

        void _TuningView_ServiceGroupEditingEvent(object sender, GroupEditEventArgs e)
        {
            ConverterManager.Instance.CurrentLogger.Info("ServGroup_Editing： " + e.LogInfo);
            try
            {
                if (_TuningView.EditFormServiceGroup != null)
                {
                    ServiceGroup eo = null;
                    // Exact-name scan. The last duplicate wins, and no match binds null.
                    foreach (ServiceGroup sg in _TuningJob.ServiceGroups)
                    {
                        if (sg.Name == e.Key)
                        {
                            eo = sg;
                        }
                    }
                    _TuningView.EditFormServiceGroup.BindServiceData(_TuningJob.ServicesTCPUDP, _TuningJob.ServicesICMP, _TuningJob.ServicesProtocol, _TuningJob.ServiceGroups, eo);
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("ServGroup_Editing： " + ex.Message);
            }
        }

        void _TuningView_ScheduleGroupEditedEvent(object sender, GroupEditEventArgs e)
        {
            ConverterManager.Instance.CurrentLogger.Info("ScheduleGroup_Edited： " + e.LogInfo);
            try
            {
                if (_TuningView.EditFormScheduleGroup != null)
                {
                    // Schedule group members are sent as a MemberList edit of the ScheduleGroup
                    // collection, reusing the object-edit handler.
                    List<string> lm = _TuningView.EditFormScheduleGroup.CollectChedckedGroupMemberList();
                    //更新对象结构


                    ContentEditEventArgs args = new ContentEditEventArgs(e.Key, null, lm, false, "ScheduleGroup", "MemberList", true);
                    _TuningView_FWObjectEditEvent(sender, args);
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("ScheduleGroup_Edited： " + ex.Message);
            }
        }

        void _TuningView_ScheduleGroupEditingEvent(object sender, GroupEditEventArgs e)
        {
            ConverterManager.Instance.CurrentLogger.Info("ScheduleGroup_Editing： " + e.LogInfo);
            try
            {
                if (_TuningView.EditFormScheduleGroup != null)
                {
                    ScheduleGroup eo = null;
                    // ScheduleGroups is enumerated as key/value pairs and matched on the key
                    // rather than on a name property. No match binds null.
                    foreach (KeyValuePair<string, ScheduleGroup> kp in _TuningJob.ScheduleGroups)
                    {
                        if (kp.Key == e.Key)
                        {
                            eo = kp.Value;
                        }
                    }
                    _TuningView.EditFormScheduleGroup.BindScheduleData(_TuningJob.SchedulesOnce, _TuningJob.SchedulesRecur, eo);
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("ScheduleGroup_Editing： " + ex.Message);
            }
        }

        void _TuningView_ZoneEditedEvent(object sender, GroupEditEventArgs e)
        {
            ConverterManager.Instance.CurrentLogger.Info("Zone_Edited： " + e.LogInfo);
            try
            {
                if (_TuningView.EditFormZone != null)
                {
                    // For zones the checked items are interfaces, so the edit targets the
                    // InterfaceList column of the Zone collection.
                    List<string> lm = _TuningView.EditFormZone.CollectChedckedGroupMemberList();
                    //更新对象结构


                    ContentEditEventArgs args = new ContentEditEventArgs(e.Key, null, lm, false, "Zone", "InterfaceList", true);
                    _TuningView_FWObjectEditEvent(sender, args);
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Zone_Edited： " + ex.Message);
            }
        }

        void _TuningView_ZoneEditingEvent(object sender, GroupEditEventArgs e)
        {
            ConverterManager.Instance.CurrentLogger.Info("Zone_Editing： " + e.LogInfo);
            try
            {
                if (_TuningView.EditFormZone != null)
                {
                    Zone eo = null;
                    // Zones are matched by dictionary key. An unknown key binds null to the form.
                    foreach (KeyValuePair<string, Zone> kp in _TuningJob.Zones)
                    {
                        if (kp.Key == e.Key)
                        {
                            eo = kp.Value;
                        }
                    }
                    _TuningView.EditFormZone.BindInterfaceData(_TuningJob.Interfaces, eo);
                }
            }
            catch (Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("Zone_Editing： " + ex.Message);
            }
        }

        void _TuningView_PolicyLocateEvent(object sender, PolicyLocateEventArgs e)
        {
            // Only object names that map to a collection key are located. For other names the
            // policy grid is left unchanged.
            string ColName = this.GetALLCollectionKey(e.ObjectName);
            if (!string.IsNullOrEmpty(ColName))
            {
                // The policy grid is replaced by only those policies of the selected package that
                // use the given object.
                List<PolicyOrg> list = _TuningJob.PolicyLocateForFWObject(_TuningView.SelectedPolicyPackage, ColName, e.ObjectName, e.PK);
                _TuningView.UpdateViewPolicy(list, ViewPolicyType.Policy);
            }
        }

        void _TuningView_NATPolicyEvent(object sender, NATPolicyEventArgs e)
        {
            // Both the related policies and the NAT entry itself are looked up by NAT type and key
            // within the selected package, and are shown together.
            List<PolicyOrg> list = _TuningJob.NATPolicyRelation(_TuningView.SelectedPolicyPackage, e.nType, e.PK);
            BaseNAT nat = _TuningJob.GetSpecNAT(_TuningView.SelectedPolicyPackage, e.nType, e.PK);

            _TuningView.UpdateViewNATPolicy(list, nat);
        }

        void _TuningView_PolicyConfigIndexEvent(object sender, PolicyConfigIndexEventArgs e)
        {
            PolicyReorderResult result = _TuningJob.ConfigStartIndex(_TuningView.SelectedPolicyPackage, e.newIndex);
            // The grid is redrawn from result.pList before the error check, so the view shows
            // whatever list the job returned even when it reports a failure.
            _TuningView.UpdateViewPolicy(result.pList, ViewPolicyType.Policy);
            if (result.ResultID != 0)
            {
                _TuningView.RaiseError(result.ErrorMessage);
            }
        }

        void _TuningView_PolicyReOrderEvent(object sender, PolicyReOrderEventArgs e)
        {
            // The view reports the row the policy was dropped after. Moving up adds one, and
            // moving down keeps that index. Example: oldIndex 5 with newPreviousIndex 2 gives a
            // target of 3. oldIndex 2 with newPreviousIndex 5 gives a target of 5. Equal values
            // give an unchanged target.
            int actualdstIndex = e.newPreviousIndex;
            if (e.oldIndex > e.newPreviousIndex)
            {
                actualdstIndex = e.newPreviousIndex + 1;
            }
            PolicyReorderResult result = _TuningJob.PolicyReOrder(_TuningView.SelectedPolicyPackage, e.oldIndex, actualdstIndex, e.gLocation);
            // The source grid is always redrawn. A reorder started from the NAT policy grid also
            // redraws the policy grid, but a reorder from the policy grid does not redraw the NAT
            // policy grid.
            _TuningView.UpdateViewPolicy(result.pList, e.sourceGridType);
            _TuningView.SetPolicyOffset(actualdstIndex, e.sourceGridType, e.gLocation);
            if (e.sourceGridType == ViewPolicyType.NATPolicy)
            {
                _TuningView.UpdateViewPolicy(result.pList, (ViewPolicyType.Policy));
                _TuningView.SetPolicyOffset(actualdstIndex, ViewPolicyType.Policy, e.gLocation);
            }

            // As with start-index changes, the lists are redrawn before any error is shown.
            if (result.ResultID != 0)
            {
                _TuningView.RaiseError(result.ErrorMessage);
            }

        }

        void _TuningView_GoToReportEvent(object sender, EventArgs e)
        {
            ConverterManager.Instance.CurrentLogger.Info("Go to Report from Tuning");

            // Returns at once. The busy flag, conversion and navigation are handled by the
            // worker's handlers.
            _thirdPhaseCallWorker.RunWorkerAsync();
        }

        /// <summary>
        /// 返回所需的提示信息
        /// </summary>
        /// <param name="FWObjectName"></param>
        /// <param name="colNameStr"></param>
        /// <returns></returns>
        public List<string> GetTooltipString(string FWObjectName, List<string> colNameStr)
        {
            // Policy tooltips are built per selected package. Every other name is mapped to its
            // collection key, which is null for unrecognised names and is passed on as is.
            if (FWObjectName == "Policy") //对于策略单独处理
            {
                return this._TuningJob.GetAutoGenToolTip(colNameStr, FWObjectName, _TuningView.SelectedPolicyPackage);
            }

            string ColName = this.GetALLCollectionKey(FWObjectName);
            return this._TuningJob.GetTipsByName(colNameStr, ColName);
        }

        /// <summary>
        /// 返回当前防火墙中所有物理端口
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllPhysicalInterface()
        {
            List<string> edit_param = new List<string>();
            // A null interface list yields an empty result rather than an exception.
            if (_TuningJob.Interfaces != null)
            {
                foreach (FInterface fi in _TuningJob.Interfaces)
                {
                    // Exact, case-sensitive match. Only interfaces typed "physical" contribute
                    // their mapped name, in list order.
                    if (fi.IType == "physical")
                    {
                        edit_param.Add(fi.MappedName);
                    }
                }
            }
            return edit_param;
        }

        #region 工具方法

        /// <summary>
        /// 获取某FWObject的总表名
        /// </summary>
        /// <param name="FWObjectName"></param>
        /// <returns></returns>
        private string GetALLCollectionKey(string FWObjectName)
        {
            // The four NAT names are checked first and must stay first: "NatAddress" and
            // "NatService" also contain "Address" and "Service" and would otherwise map to
            // AddressALL and ServiceALL.
            if (FWObjectName == "NatAddress")
            {
                return "NatAddress";
            }
            if (FWObjectName == "NatService")
            {
                return "NatService";
            }
            if (FWObjectName == "NatInterface")
            {
                return "NatInterface";
            }
            if (FWObjectName == "NatACLName")
            {
                return "NatACLName";
            }
           

            // Contains is ordinal and case-sensitive. Examples: "AddressGroup" and "VIP" map to
            // AddressALL, "ServiceICMP" to ServiceALL, "Zone" to InterfaceALL, and "ScheduleOnce"
            // to ScheduleALL. A name containing both "Address" and "Service" maps to AddressALL,
            // because that check comes first. A null name passes the equality checks and then
            // throws here.
            if (FWObjectName.Contains("Address") || FWObjectName == "VIP" || FWObjectName == "IPPool")
            {
                return "AddressALL";
            }
            else if (FWObjectName.Contains("Service"))
            {
                return "ServiceALL";
            }
            else if (FWObjectName == "Interface" || FWObjectName == "Zone")
            {
                return "InterfaceALL";
            }
            else if (FWObjectName.Contains("Schedule"))
            {
                return "ScheduleALL";
            }
            else
            {
                // Names such as "Policy" have no collection key. Callers treat null or empty as
                // "skip the model call".
                return null;
            }
        }

        private void UpdateFWObjectView(string objName)
        {
            // The sort order is the job's list for this object name, or an empty list when none is
            // stored. Only the address and service grids take a sort list. The other grids get
            // just their collection.
            List<string> objKeySort = new List<string>();
            if (_TuningJob.ObjectSort.ContainsKey(objName))
            {
                objKeySort = _TuningJob.ObjectSort[objName];
            }
            string polName = _TuningView.SelectedPolicyPackage;

            switch (objName)
            {
                case "Interface":
                    _TuningView.UpdateViewInterface(_TuningJob.Interfaces);
                    break;
                case "Zone":
                    _TuningView.UpdateViewZone(_TuningJob.Zones);
                    break;
                case "AddressIP":
                    _TuningView.UpdateViewAddressIP(_TuningJob.AddressesIP, objKeySort);
                    break;
                case "AddressRange":
                    _TuningView.UpdateViewAddressRange(_TuningJob.AddressesRange, objKeySort);
                    break;
                case "AddressDomain":
                    _TuningView.UpdateViewAddressDomain(_TuningJob.AddressesDomain, objKeySort);
                    break;
                case "AddressGroup":
                    _TuningView.UpdateViewAddressGroup(_TuningJob.AddressGroups, objKeySort);
                    break;
                case "IPPool":
                    _TuningView.UpdateViewIPPool(_TuningJob.IPPools);
                    break;
                case "VIP":
                    _TuningView.UpdateViewVIP(_TuningJob.VIPs);
                    break;
                case "Policy":
                    // A selected package that the job does not hold clears the policy grid instead
                    // of throwing.
                    if (_TuningJob.PolicyPackages.ContainsKey(polName))
                    {
                        _TuningView.UpdateViewPolicy(_TuningJob.GetPolicyCollection(polName).GetAllInOne(), ViewPolicyType.Policy);
                    }
                    else
                    {
                        _TuningView.UpdateViewPolicy(new List<PolicyOrg>(), ViewPolicyType.Policy);
                    }
                    break;
                case "ServiceTCPUDP":
                    _TuningView.UpdateViewServiceTCPUDP(_TuningJob.ServicesTCPUDP, objKeySort);
                    break;
                case "ServiceICMP":
                    _TuningView.UpdateViewServiceICMP(_TuningJob.ServicesICMP, objKeySort);
                    break;
                case "ServiceProtocol":
                    _TuningView.UpdateViewServiceProtocol(_TuningJob.ServicesProtocol, objKeySort);
                    break;
                case "ServiceGroup":
                    _TuningView.UpdateViewServiceGroup(_TuningJob.ServiceGroups, objKeySort);
                    break;
                case "ScheduleOnce":
                    _TuningView.UpdateViewScheduleOnce(_TuningJob.SchedulesOnce);
                    break;
                case "ScheduleRecur":
                    _TuningView.UpdateViewScheduleRecur(_TuningJob.SchedulesRecur);
                    break;
                case "ScheduleGroup":
                    _TuningView.UpdateViewScheduleGroup(_TuningJob.ScheduleGroups);
                    break;
                // Names without a case, including NAT names, redraw nothing.
                default:
                    break;
            }
        }

        private void UpdateAllFWObjects()
        {
            // Each order list is the stored sort for that grid, or empty when the job has none.
            List<string> orderAddressDomain = new List<string>();
            List<string> orderAddressGroup = new List<string>();
            List<string> orderAddressIP = new List<string>();
            List<string> orderAddressRange = new List<string>();

            if (_TuningJob.ObjectSort.ContainsKey("AddressDomain"))
            {
                orderAddressDomain = _TuningJob.ObjectSort["AddressDomain"];
            }
            if (_TuningJob.ObjectSort.ContainsKey("AddressGroup"))
            {
                orderAddressGroup = _TuningJob.ObjectSort["AddressGroup"];
            }
            if (_TuningJob.ObjectSort.ContainsKey("AddressIP"))
            {
                orderAddressIP = _TuningJob.ObjectSort["AddressIP"];
            }
            if (_TuningJob.ObjectSort.ContainsKey("AddressRange"))
            {
                orderAddressRange = _TuningJob.ObjectSort["AddressRange"];
            }

            List<string> orderSvcTCPUDP = new List<string>();
            List<string> orderSvcGroup = new List<string>();
            List<string> orderSvcICMP = new List<string>();
            List<string> orderSvcProtocol = new List<string>();

            if (_TuningJob.ObjectSort.ContainsKey("ServiceTCPUDP"))
            {
                orderSvcTCPUDP = _TuningJob.ObjectSort["ServiceTCPUDP"];
            }
            if (_TuningJob.ObjectSort.ContainsKey("ServiceGroup"))
            {
                orderSvcGroup = _TuningJob.ObjectSort["ServiceGroup"];
            }
            if (_TuningJob.ObjectSort.ContainsKey("ServiceICMP"))
            {
                orderSvcICMP = _TuningJob.ObjectSort["ServiceICMP"];
            }
            if (_TuningJob.ObjectSort.ContainsKey("ServiceProtocol"))
            {
                orderSvcProtocol = _TuningJob.ObjectSort["ServiceProtocol"];
            }

            // Redraws every object grid except the policy grid, which the package selection
            // drives.
            _TuningView.UpdateViewAddressDomain(_TuningJob.AddressesDomain, orderAddressDomain);
            _TuningView.UpdateViewAddressGroup(_TuningJob.AddressGroups, orderAddressGroup);
            _TuningView.UpdateViewAddressIP(_TuningJob.AddressesIP, orderAddressIP);
            _TuningView.UpdateViewAddressRange(_TuningJob.AddressesRange, orderAddressRange);


            _TuningView.UpdateViewInterface(_TuningJob.Interfaces);
            _TuningView.UpdateViewIPPool(_TuningJob.IPPools);

            _TuningView.UpdateViewScheduleGroup(_TuningJob.ScheduleGroups);
            _TuningView.UpdateViewScheduleOnce(_TuningJob.SchedulesOnce);
            _TuningView.UpdateViewScheduleRecur(_TuningJob.SchedulesRecur);

            _TuningView.UpdateViewServiceGroup(_TuningJob.ServiceGroups, orderSvcGroup);
            _TuningView.UpdateViewServiceICMP(_TuningJob.ServicesICMP, orderSvcICMP);
            _TuningView.UpdateViewServiceProtocol(_TuningJob.ServicesProtocol, orderSvcProtocol);
            _TuningView.UpdateViewServiceTCPUDP(_TuningJob.ServicesTCPUDP, orderSvcTCPUDP);

            _TuningView.UpdateViewVIP(_TuningJob.VIPs);
            _TuningView.UpdateViewZone(_TuningJob.Zones);
        }
        #endregion

        public void RestorePolicyCollection(Dictionary<string, Dictionary<string, List<PolicyOrg>>> PolicySet)
        {
            // The original domain is remembered because the loop below switches ConverterManager's
            // global current domain once per entry.
            string currentVDOM = ConverterManager.Instance.GetCurrentDomain();
            List<string> vdoms = ConverterManager.Instance.GetAllDomains();
            // Reset on every call, so it describes only the last restore.
            UndefindObjectInPolicy = new Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>>>();
            foreach(KeyValuePair<string, Dictionary<string, List<PolicyOrg>>> kp in PolicySet)
            {
                try
                {
                    // An entry naming a domain that ConverterManager does not know stops the whole
                    // restore. Entries handled before it keep their restored policies.
                    if (!vdoms.Contains(kp.Key))
                    {
                        throw new Exception("Unknown VDOM name");
                    }
                    ConverterManager.Instance.SetCurrentDomain(kp.Key);
                    // The current job is read after switching the domain, so each entry restores
                    // into its own domain's job. A job that is not a TuningJob gives null, and the
                    // next line throws.
                    TuningJob currTuningJOB = ConverterManager.Instance.CurrentTuningJob as TuningJob;
                    currTuningJOB.RestoredomainPolicy(kp.Value);
                    Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>> undefinedInpolicy = currTuningJOB.FindUndefinedObjects();
                    // Only domains with undefined objects are recorded, so an empty map means that
                    // every restored domain resolved its references.
                    if (undefinedInpolicy.Count > 0)
                    {
                        UndefindObjectInPolicy.Add(kp.Key, undefinedInpolicy);
                    }
                }
                catch (Exception e)
                {
                    // The original domain is restored before rethrowing, so a failure does not
                    // leave the application on the failed domain.
                    ConverterManager.Instance.SetCurrentDomain(currentVDOM);
                    throw e;
                }

            }
            // The original domain is switched back before redrawing, so both the policy grid and
            // the grid of the selected object node show the original domain's data.
            ConverterManager.Instance.SetCurrentDomain(currentVDOM);
            UpdateFWObjectView("Policy");
            UpdateFWObjectView(_TuningView.SelectedObjNode);
            // A warning dialog is shown only when at least one domain reported undefined objects.
            // It points the user to the conversion log page.
            if (this.UndefindObjectInPolicy.Count > 0)
            {
                DevComponents.DotNetBar.TaskDialogInfo taskdialoginfo = new DevComponents.DotNetBar.TaskDialogInfo("Warning", DevComponents.DotNetBar.eTaskDialogIcon.Warning,
            "Undefined object(s) detected in the imported policies. Please see page \"Conversion Log\".", "Click <b>OK</b> to continue.", DevComponents.DotNetBar.eTaskDialogButton.Ok, DevComponents.DotNetBar.eTaskDialogBackgroundColor.Blue, null, null, null, "");
                DevComponents.DotNetBar.TaskDialog.Show(taskdialoginfo);
            }
        }
    }
}
