/*
 * Presents the calibration data for a volume module as one payload map per gain step, and lets the
 * user edit one step at a time in a single wrapped calibration view holder. The full map of step
 * key to PID payloads is held here, and the inner holder only ever receives the PID map of the
 * currently selected step. When the step selection changes, unsaved edits of the step being left
 * are copied back into the full map before the newly selected step is loaded. Most interface calls
 * and events are forwarded to or from the inner holder, while step selection and help requests
 * come from the gains view holder built in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.BaseFeaturePluginNS.Utility;

namespace obviro.mm.avt.BaseFeaturePluginNS.CalibrationView
{
    /// <summary>
    /// Combines the wrapped holder with a step selector, so that callers see one holder whose
    /// payload covers every gain step at once.
    /// </summary>
    class VolumeCalViewsHolder :IConfigurableCalViewsHolder, IWinformSpecViewHolder
    {
        /// <summary>
        /// Step-selection view built around the inner holder; it is the control returned to callers
        /// and the source of step and help events.
        /// </summary>
        private GainsCalViewHolder _gainsCalViewHolder;
        /// <summary>
        /// Inner holder that shows and edits the PID payloads of one step only.
        /// </summary>
        private ICalViewsHolder _calViewsHolder;

        /// <summary>
        /// Outer key is a gain step value, inner map is PID to payload bytes; every step key shown
        /// in the selector is expected to be present here.
        /// </summary>
        private Dictionary<uint, Dictionary<uint, byte[]>> _gainStep_PIDPayloadMap;

        #region ICalViewsHolder Interface

        public string ModuleName
        {
            get 
            {
                return _calViewsHolder.ModuleName;
            }
        }

        public void AddView(ICalViewController calViewController, string headerText)
        {
            _calViewsHolder.AddView(calViewController, headerText);
        }

        public void ClearAllViews()
        {
            _calViewsHolder.ClearAllViews();
        }

        public void SetErrorMessage(string errorMsg)
        {
            _calViewsHolder.SetErrorMessage(errorMsg);
        }

        public ICalViewController GetSelectedCalViewController()
        {
            return _calViewsHolder.GetSelectedCalViewController();
        }

        /// <summary>
        /// Raised by re-sending the inner holder's tab-selection event, with the inner holder as
        /// sender.
        /// </summary>
        public event Action<ICalViewsHolder, CalViewTabSelectionChangedEventArgs> OnCalViewTabSelectionChanged;

        /// <summary>
        /// Raised by re-sending the inner holder's modification event; the payload map it carries
        /// is the current step's map only.
        /// </summary>
        public event Action<ICalViewsHolder, ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

        /// <summary>
        /// Raised from the gains view's help request, with the module name used as a prefix.
        /// </summary>
        public event Action<String> OnHelpRequested;

        public void SetHelpButtonVisibility(Visibility visibility)
        {
            //Do Nothing
        }

        #endregion

        #region IConfigurableCalViewsHolder Interface

        public ReadOnlyCollection<ICalViewController> CalViewControllersList
        {
            get 
            {
                return _calViewsHolder.CalViewControllersList;
            }
        }
        /// <summary>
        /// Returns the step-selection view and not the inner holder's view, because the inner
        /// holder was handed to it in the constructor.
        /// </summary>
        public Control GetCalibrationView()
        {
            return _gainsCalViewHolder;
        }

        /// <summary>
        /// Pending edits of the selected step are written into the full map before it is wrapped,
        /// so unsaved view changes are included in the result. If the status query fails or the
        /// status is not unsaved, the map is wrapped as it stands.
        /// </summary>
        public FPResult GetPayloadFromView(out IModuleData moduleData)
        {
            CALVIEW_STATUS viewStatus;
            FPResult res = _calViewsHolder.GetCalibrationViewStatus(out viewStatus);
            if (res.Code == FPResult.ERROR_CODE.SUCCESS && viewStatus == CALVIEW_STATUS.CVS_UNSAVED_DATA)
            {
                IModuleData currentModuleData;
                _calViewsHolder.GetPayloadFromView(out currentModuleData);
                Dictionary<uint, byte[]> pidPayloadMap;
                currentModuleData.GetAllPIDData(out pidPayloadMap);
                _gainStep_PIDPayloadMap[_gainsCalViewHolder.SelectedIndiceViewModel.IndiceValue] = pidPayloadMap;
            }
            
            moduleData = new VolumeModuleData(_gainStep_PIDPayloadMap);
            return new FPResult();
        }

        /// <summary>
        /// Replaces the whole step map with the one in moduleData, then refreshes the inner view
        /// with the selected step only. The new map must contain the selected step key, or the
        /// indexer throws KeyNotFoundException.
        /// </summary>
        public FPResult RefreshPayloadToView(IModuleData moduleData)
        {
            IConfigurableCalViewsHolder configurableCalViewHolder = _calViewsHolder as IConfigurableCalViewsHolder;
            if (configurableCalViewHolder != null)
            {
                IVolumeModuleData volumeModuleData = moduleData as IVolumeModuleData;
                if (volumeModuleData != null)
                {
                    volumeModuleData.GetAllPIDData(out _gainStep_PIDPayloadMap);
                    uint currentSelectedIndice = _gainsCalViewHolder.SelectedIndiceViewModel.IndiceValue;
                    IModuleData tempModuleData = new ModuleData(_gainStep_PIDPayloadMap[currentSelectedIndice]);
                    return configurableCalViewHolder.RefreshPayloadToView(tempModuleData);
                }
                else
                {
                    return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Module Data is not in the correct Format for Volume Module");
                }
            }
            else
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Current CalViews Holder Does not Configurable Views");
            }
        }

        /// <summary>
        /// Unlike the refresh and definition overloads, this one works on any inner holder, because
        /// UpdatePayloadToView is called through ICalViewsHolder.
        /// </summary>
        public FPResult UpdatePayloadToView(IModuleData moduleData)
        {

            IVolumeModuleData volumeModuleData = moduleData as IVolumeModuleData;
            if (volumeModuleData != null)
            {
                volumeModuleData.GetAllPIDData(out _gainStep_PIDPayloadMap);
                uint currentSelectedIndice = _gainsCalViewHolder.SelectedIndiceViewModel.IndiceValue;
                IModuleData tempModuleData = new ModuleData(_gainStep_PIDPayloadMap[currentSelectedIndice]);
                return _calViewsHolder.UpdatePayloadToView(tempModuleData);
            }
            else
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Module Data is not in the correct Format for Volume Module");
            }
        }

        /// <summary>
        /// Same flow as RefreshPayloadToView: it takes the new step map and passes the selected
        /// step's payload together with the module definition to the inner holder.
        /// </summary>
        public FPResult UpdatePayloadToView(obviro.mm.avt.UtilityLib.ModuleDefinitionNS.IModuleDefinition moduleDefinition, IModuleData moduleData)
        {
            IConfigurableCalViewsHolder configurableCalViewHolder = _calViewsHolder as IConfigurableCalViewsHolder;
            if (configurableCalViewHolder != null)
            {
                IVolumeModuleData volumeModuleData = moduleData as IVolumeModuleData;
                if (volumeModuleData != null)
                {
                    volumeModuleData.GetAllPIDData(out _gainStep_PIDPayloadMap);
                    uint currentSelectedIndice = _gainsCalViewHolder.SelectedIndiceViewModel.IndiceValue;
                    IModuleData tempModuleData = new ModuleData(_gainStep_PIDPayloadMap[currentSelectedIndice]);
                    return configurableCalViewHolder.UpdatePayloadToView(moduleDefinition,tempModuleData);
                }
                else
                {
                    return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Module Data is not in the correct Format for Volume Module");
                }
            }
            else
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Current CalViews Holder Does not Configurable Views");
            }
        }
        
        public FPResult UpdateModuleDefinitionToView(obviro.mm.avt.UtilityLib.ModuleDefinitionNS.IModuleDefinition moduleDefinition)
        {
            IConfigurableCalViewsHolder configurableCalViewHolder = _calViewsHolder as IConfigurableCalViewsHolder;
            if (configurableCalViewHolder != null)
            {
                return configurableCalViewHolder.UpdateModuleDefinitionToView(moduleDefinition);
            }
            else
            {
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Current CalViews Holder Does not Configurable Views");
            }
        }

        #endregion

        #region IPluginViewHolder Interface

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            return _calViewsHolder.GetCalibrationViewStatus(out viewStatus);
        }

        public FPResult SetDataComplete(bool isSetDataSuccess, string errorMsg)
        {
            return _calViewsHolder.SetDataComplete(isSetDataSuccess, errorMsg);
        }

        /// <summary>
        /// Reports the gain step value, not a tab index, because the steps are the indices this
        /// holder exposes.
        /// </summary>
        public FPResult GetSelectedIndiceInfo(out uint selectedIndice)
        {
            selectedIndice = _gainsCalViewHolder.SelectedIndiceViewModel.IndiceValue;
            return new FPResult();
        }

        public FPResult GetBatchCopyAllowedPIDList(out List<uint> pidList)
        {
            return _calViewsHolder.GetBatchCopyAllowedPIDList(out pidList);
        }

        public FPResult GetBatchCopyFunctionPointer(out CopyModuleDataDelegate fpCopyModuleData)
        {
            return _calViewsHolder.GetBatchCopyFunctionPointer(out fpCopyModuleData);
        }

        /// <summary>
        /// Unsubscribes every handler the constructor added; new delegate instances match the
        /// earlier ones because delegate equality compares target and method.
        /// </summary>
        public FPResult Dispose()
        {
            _gainsCalViewHolder.HelpRequested -= new Action<string>(_gainsCalViewHolder_HelpRequested);
            _calViewsHolder.OnCalViewTabSelectionChanged -= new Action<ICalViewsHolder, CalViewTabSelectionChangedEventArgs>(_calViewsHolder_OnCalViewTabSelectionChanged);
            _calViewsHolder.OnCalibrationDataModified -= new Action<ICalViewsHolder,ICalViewController,Dictionary<uint,byte[]>>(_calViewsHolder_OnCalibrationDataModified);
            _gainsCalViewHolder.OnIndiceSelectionChanged -= new Action<IndiceSelectionChangedEventArgs>(OnIndiceSelectionChanged);

            return _calViewsHolder.Dispose();
        }

        #endregion

        #region IWinformSpecViewHolder

        public void ClearHelpRequestedFlag()
        {
            _calViewsHolder.ClearHelpRequestedFlag();
        }

        public void RaiseHelpRequestedEvent(string keyword)
        {
            _calViewsHolder.RaiseHelpRequestedEvent(keyword);
        }

        #endregion


        #region C'Tor/D'Tor

        /// <summary>
        /// Collapses the inner holder's own help button, because help requests come from the gains
        /// view and are re-raised by this class. The selector is built from the keys of the initial
        /// map.
        /// </summary>
        public VolumeCalViewsHolder(ICalViewsHolder calViewsHolder, Dictionary<uint, Dictionary<uint, byte[]>> gainStep_PIDPayloadMap)
        {
            _calViewsHolder = calViewsHolder;
            _calViewsHolder.SetHelpButtonVisibility(Visibility.Collapsed);
            _gainStep_PIDPayloadMap = gainStep_PIDPayloadMap;
            _gainsCalViewHolder = new GainsCalViewHolder(_calViewsHolder, GetIndiceViewModelsList(gainStep_PIDPayloadMap));

            _gainsCalViewHolder.HelpRequested += new Action<string>(_gainsCalViewHolder_HelpRequested);
            _calViewsHolder.OnCalViewTabSelectionChanged += new Action<ICalViewsHolder, CalViewTabSelectionChangedEventArgs>(_calViewsHolder_OnCalViewTabSelectionChanged);
            _calViewsHolder.OnCalibrationDataModified += new Action<ICalViewsHolder, ICalViewController, Dictionary<uint, byte[]>>(_calViewsHolder_OnCalibrationDataModified);
            _gainsCalViewHolder.OnIndiceSelectionChanged += new Action<IndiceSelectionChangedEventArgs>(OnIndiceSelectionChanged);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Prefixes the keyword with the module name. For example, module "Vol" with keyword "Gain"
        /// gives "Vol.Gain", while a null or empty keyword gives just "Vol".
        /// </summary>
        void _gainsCalViewHolder_HelpRequested(string keyword)
        {
            if (OnHelpRequested != null)
            {
                if (keyword != null && keyword != "")
                {
                    this.OnHelpRequested(this._calViewsHolder.ModuleName + "." + keyword);
                }
                else
                {
                    this.OnHelpRequested(this._calViewsHolder.ModuleName);
                }
            }
        }

        void _calViewsHolder_OnCalViewTabSelectionChanged(ICalViewsHolder calViewsHolder, CalViewTabSelectionChangedEventArgs selectionChangedEventArgs)
        {
            if (this.OnCalViewTabSelectionChanged != null)
            {
                this.OnCalViewTabSelectionChanged(calViewsHolder, selectionChangedEventArgs);
            }
        }

        void _calViewsHolder_OnCalibrationDataModified(ICalViewsHolder calViewHolder, ICalViewController calViewController, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            if (this.OnCalibrationDataModified != null)
            {
                OnCalibrationDataModified(calViewHolder,calViewController,interfaceIdToPayloadMap);
            }
        }

        /// <summary>
        /// Runs on every step change, in two phases: first it deals with the step being left, then
        /// it loads the step being entered. Setting Cancel keeps the current step and skips the
        /// load.
        /// </summary>
        void OnIndiceSelectionChanged(IndiceSelectionChangedEventArgs selectionChanged)
        {
            if (selectionChanged.UnselectedIndice != null)
            {
                CALVIEW_STATUS calViewStatus;
                FPResult res = _calViewsHolder.GetCalibrationViewStatus(out calViewStatus);
                if (res.Code == FPResult.ERROR_CODE.SUCCESS)
                {
                    // Invalid edits cannot be stored, so the user picks between staying on the
                    // step (No) and dropping the edits (Yes). Yes falls through to the load below,
                    // which overwrites the view.
                    if (calViewStatus == CALVIEW_STATUS.CVS_INVALID_DATA)
                    {
                        MessageBoxResult messageBoxResult = MessageBox.Show("Invalid Data present in Calibration View."
                                          + " Do you want to discard the Data Changes?", "Invalid Data", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                        if (messageBoxResult == MessageBoxResult.No)
                        {
                            selectionChanged.Cancel = true;
                            return;
                        }
                    }
                    else if (calViewStatus == CALVIEW_STATUS.CVS_UNSAVED_DATA)
                    {
                        IModuleData currentModuleData;
                        _calViewsHolder.GetPayloadFromView(out currentModuleData);
                        Dictionary<uint, byte[]> pidPayloadMap;
                        currentModuleData.GetAllPIDData(out pidPayloadMap);
                        _gainStep_PIDPayloadMap[selectionChanged.UnselectedIndice.IndiceValue] = pidPayloadMap;
                    }
                }
            }

            if (selectionChanged.SelectedIndice != null)
            {
                // Throws KeyNotFoundException if the selected step value is not a key of the map.
                IModuleData selectedModuleData = new ModuleData(_gainStep_PIDPayloadMap[selectionChanged.SelectedIndice.IndiceValue]);
                _calViewsHolder.UpdatePayloadToView(selectedModuleData);
            }

        }

        /// <summary>
        /// One entry per map key, in dictionary enumeration order; key 3 becomes label "STEP_3"
        /// with value 3.
        /// </summary>
        private List<IndiceViewModel> GetIndiceViewModelsList(Dictionary<uint, Dictionary<uint, byte[]>> gainStep_PIDPayloadMap)
        {
            List<IndiceViewModel> indiceViewModelsList = new List<IndiceViewModel>();
            foreach (var item in gainStep_PIDPayloadMap.Keys)
            {
                indiceViewModelsList.Add(new IndiceViewModel("STEP_" + item.ToString(), item));
            }
            return indiceViewModelsList;
        }

        public void Notification(string notificationName, obviro.mm.avt.UtilityLib.Tokens.NOTIFICAION_OP opcode, string msg= "")
        {
            _calViewsHolder.Notification(notificationName, opcode, msg);
        }
        #endregion
    }
}
