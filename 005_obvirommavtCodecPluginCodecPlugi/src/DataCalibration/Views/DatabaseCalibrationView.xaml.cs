/*
 * Hosts a calibration editor for one table selection and moves parameter payloads between that
 * editor and the calibration data host. A navigation view model raises a selection event. The
 * handler reads one payload per parameter of the selected module, passes them to the host to get
 * an editor control, and shows that control in the content area. The Get and Set buttons reuse the
 * stored table id, indices, module definition and editor. Set reads the edited payloads back and
 * writes each one to the host under the stored indices, with PARAM replaced by that payload's
 * parameter id. The owning controller calls refresh and close, which clear the editor or prompt
 * about unsaved data.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.CodecPlugin.CodecPlugins.WHS9410.DataCalibration.ViewModels;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.CodecPlugin.CodecPlugins.WHS9410.Utility;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.CodecPlugin.CodecPlugins.WHS9410.DataCalibration.Views
{
    /// <summary>
    /// Interaction logic for DatabaseCalibrationView.xaml
    /// </summary>
    public partial class DatabaseCalibrationView : UserControl
    {
        #region Constants

        /// <summary>
        /// Source tag passed to every Logger call in this view, so the Get and Set results from
        /// this editor are grouped under one name.
        /// </summary>
        private const string ViewLogTag = "WHS9410CodecPlugin";

        #endregion

        #region Fields

        /// <summary>
        /// Host that creates the editor controls and reads and writes single-parameter payloads; it
        /// comes from the constructor and is also handed to the navigation view model.
        /// </summary>
        private obviro.mm.avt.CodecPluginHost.ICPH_WHSCalibrationData _calibrationDataHost;

        /// <summary>
        /// Selection state shared by the selection handler, Get, Set and close; the handler
        /// overwrites the table id, indices and module together on every selection, even when the
        /// editor lookup then fails.
        /// </summary>
        private uint _currentTableId = 0;
        private Indices _currentIndices = null;
        private IModuleDefinition _currentModuleDefinition = null;
        /// <summary>
        /// Editor for the current selection, or null when none is shown; getSetButtonsStackPanel is
        /// enabled only in the branch that sets this to a non-null editor, and Get and Set call it
        /// without a null check.
        /// </summary>
        private obviro.mm.avt.FeaturePlugin.ICalViewControl _currentCalViewControl;

        /// <summary>
        /// Fixed at construction and forwarded unchanged on every editor request to the host.
        /// </summary>
        private obviro.mm.avt.FeaturePluginHost.CALIBRATION_MODE _calibrationMode;
        #endregion
        #region Properties

        private NavigationPanelViewModel _navigationPanelViewModel;
        /// <summary>
        /// Exposed as a property because the control is its own DataContext, so XAML bindings reach
        /// the view model through this getter.
        /// </summary>
        public NavigationPanelViewModel NavigationPanelViewModel
        {
            get
            {
                return _navigationPanelViewModel;
            }
        }

        #endregion

        #region Constructors

        public DatabaseCalibrationView(obviro.mm.avt.FeaturePluginHost.CALIBRATION_MODE calibrationMode, obviro.mm.avt.CodecPluginHost.ICPH_WHSCalibrationData calibrationDataHost)
        {
            // Must run first: InitializeViewModel disables getSetButtonsStackPanel, an element
            // that only exists once the XAML has been loaded.
            InitializeComponent();
            _calibrationMode = calibrationMode;
            _calibrationDataHost = calibrationDataHost;
            InitializeViewModel();
            // Set after the view model exists so bindings find a non-null NavigationPanelViewModel
            // on their first evaluation.
            this.DataContext = this;
        }

        private void InitializeViewModel()
        {
            _navigationPanelViewModel = new NavigationPanelViewModel(_calibrationDataHost);
            // Every selection in the navigation panel now goes through the handler below, which is
            // the only place an editor is created.
            _navigationPanelViewModel.OnIndicesSelectionChanged += new ViewModels.OnIndicesSelectionChangedDelegate(_navigationPanelViewModel_OnIndicesSelectionChanged);
            // Get and Set stay unavailable until a selection produces an editor, because both need
            // the stored indices and editor.
            getSetButtonsStackPanel.IsEnabled = false;
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Before switching, a CVS_UNSAVED_DATA status on the old editor offers a save, so the Set runs
        /// against the old indices before the fields below are overwritten. The order matters:
        /// assigning the new selection first would write the old payloads to the new table.
        /// </summary>
        private void _navigationPanelViewModel_OnIndicesSelectionChanged(Indices selectedIndices, uint tableId, IModuleDefinition moduleDefinition)
        {
            obviro.mm.avt.FeaturePluginHost.CALVIEW_STATUS calViewStatus;
            // Check the calViewStatus of the current calImplementation
            if (_currentCalViewControl != null && _currentCalViewControl.GetCalibrationViewStatus(out calViewStatus).Code == FPResult.ERROR_CODE.SUCCESS)
            {
                if (calViewStatus == obviro.mm.avt.FeaturePluginHost.CALVIEW_STATUS.CVS_UNSAVED_DATA)
                {
                    // The caption still uses the previous module's name, because
                    // _currentModuleDefinition has not been replaced yet.
                    MessageBoxResult result = MessageBox.Show(Window.GetWindow(this), "There is some unsaved data. Do you want to set the Data before Closing", _currentModuleDefinition.ModuleName + ": CalibrationView", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                    if (result == MessageBoxResult.Yes)
                    {
                        // Set the Current View Data to the Host ( Set Data )
                        SetDataButton_Click(null, null);
                    }
                }
            }
            // From here the stored selection belongs to the new choice, whether or not the host
            // returns an editor for it.
            _currentIndices = selectedIndices;
            _currentTableId = tableId;
            _currentModuleDefinition = moduleDefinition;
            obviro.mm.avt.FeaturePlugin.ICalViewControl calViewControl;

            // Reads and logs every parameter's payload first, then sends them with the indices
            // converted to feature-plugin index keys, so the host gets the current data together
            // with the editor request.
            FPResult result1 = _calibrationDataHost.GetCalibrationView(_calibrationMode,Utils.GetFeaturePluginIndices(selectedIndices.IdxIDValMap), GetInterfaceIdToPayloadMap(tableId, selectedIndices.IdxIDValMap, moduleDefinition), out calViewControl);

            if (result1.Code == FPResult.ERROR_CODE.SUCCESS)
            {
                _currentCalViewControl = calViewControl;
                // The control returned by the editor is placed in the content area; the Get and
                // Set buttons are enabled only after this succeeds.
                calibrationViewContentControl.Content = calViewControl.GetCalibrationView();
                getSetButtonsStackPanel.IsEnabled = true;
            }
            else
            {
                // Clearing the editor means the next selection and CloseCalibrationView skip the
                // unsaved-data check, and the disabled panel keeps Get and Set from reaching a
                // null editor.
                _currentCalViewControl = null;
                calibrationViewContentControl.Content = null;
                getSetButtonsStackPanel.IsEnabled = false;
                MessageBox.Show(Window.GetWindow(this), "Unable to Get the Calibration due to the following error:\n" + result1.Description, "Error in Get Calibration View", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            
        }

        /// <summary>
        /// Get Calibration Payload Data For the specified tableid, Indices and Module Description
        /// </summary>
        /// <param name="tableId">table id</param>
        /// <param name="indexTypeToValueMap">index type to value mapping</param>
        /// <param name="moduleDefinition">module definition</param>
        /// <returns>ModuleData containing Calibration Data for the specified tableId and Indices</returns>
        private obviro.mm.avt.FeaturePlugin.IModuleData GetInterfaceIdToPayloadMap(uint tableId, Dictionary<TABLE_INDEX, uint> indexTypeToValueMap, IModuleDefinition moduleDefinition)
        {
            // Keyed by parameter id; a parameter whose read returns null is left out rather than
            // stored as an empty entry.
            Dictionary<uint, byte[]> Interface_PayloadMap = new Dictionary<uint, byte[]>();
            StringBuilder stringBuilder = new StringBuilder();
            // The log text starts with the table id followed by the other index values, for
            // example "[table][index] " and then one line per parameter.
            stringBuilder.Append("Data received for : [" + ConverterUtils.ConvertIDUInt32ToStr(tableId) + "]");
            // The header line lists the non-PARAM index values, because PARAM changes per
            // parameter and is printed on each PID line instead.
            foreach (TABLE_INDEX indexType in indexTypeToValueMap.Keys)
            {
                if (indexType != TABLE_INDEX.PARAM)
                    stringBuilder.Append("[" + ConverterUtils.ConvertIDUInt32ToStr(indexTypeToValueMap[indexType]) + "] ");
            }
            stringBuilder.AppendLine();

            // Stays true only if every parameter read returned a payload. With parameters A and B,
            // where B returns null, the map holds only A and the log entry is written as Error.
            bool allGetSucceeded = true;
            foreach (IParamDefinition paramDefinition in moduleDefinition.ParamDefinitions)
            {
                stringBuilder.Append("PID: [" + ConverterUtils.ConvertIDUInt32ToStr(paramDefinition.ParamId) + "]: ");
                // Each parameter gets its own copy of the indices, with PARAM set to its
                // ParamId, so the caller's map is never modified.
                var indicesDictionary = indexTypeToValueMap.ToDictionary(item => item.Key, item => item.Value);
                // The indexer adds PARAM when the selection lacks it and replaces it otherwise, so
                // each read addresses exactly one parameter.
                indicesDictionary[TABLE_INDEX.PARAM] = paramDefinition.ParamId;
                Indices indicesForPID = new Indices(indicesDictionary);
                // One host call per parameter definition, so a module with n parameters makes n
                // reads on every selection and on every Get.
                byte[] payLoad = _calibrationDataHost.GetCalibrationData(tableId, indicesForPID);
                if (payLoad != null)
                {
                    // Dictionary.Add throws ArgumentException if two parameter definitions share a
                    // ParamId.
                    Interface_PayloadMap.Add(paramDefinition.ParamId, payLoad);
                    stringBuilder.Append(ConverterUtils.ConvertBytesToHexString(payLoad) + "\r\n");
                }
                else
                {
                    allGetSucceeded = false;
                    stringBuilder.Append("No data received.\r\n");
                }
            }

            if (allGetSucceeded)
            {
                Logger.Instance.LogEx(LogMsgTypes.Information, DatabaseCalibrationView.ViewLogTag, "'Get Data' was successful", stringBuilder.ToString(), Logger.Instance.MainLogControlId);
            }
            else
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, DatabaseCalibrationView.ViewLogTag, "'Get Data' was failed", stringBuilder.ToString(), Logger.Instance.MainLogControlId);
            }
            // ModuleData keeps its own copy of the map and of each payload array, so this local
            // map is not shared with the editor.
            return new ModuleData(Interface_PayloadMap);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Resets the navigation panel and drops the editor without any unsaved-data prompt. The
        /// stored table id, indices and module are kept, but Get and Set stay disabled until the
        /// next selection.
        /// </summary>
        internal void RefreshCalibrationView()
        {
            NavigationPanelViewModel.RefreshViewModel();
            calibrationViewContentControl.Content = null;
            _currentCalViewControl = null;
            getSetButtonsStackPanel.IsEnabled = false;
        }
        /// <summary>
        /// Close Request to the View ... True if closed successfully
        /// </summary>
        /// <returns></returns>
        internal bool CloseCalibrationView()
        {
            // Returns false only to keep the view open. With no editor shown, closing is always
            // allowed.
            if (_currentCalViewControl != null)
            {
                obviro.mm.avt.FeaturePluginHost.CALVIEW_STATUS calViewStatus;
                _currentCalViewControl.GetCalibrationViewStatus(out calViewStatus);
                // Invalid data: Yes returns false so the user can fix the data; No returns true
                // and closes without setting anything.
                if (calViewStatus == FeaturePluginHost.CALVIEW_STATUS.CVS_INVALID_DATA)
                {
                    string message = "Invalid data!";
                    MessageBoxResult result = MessageBox.Show(
                        message + "\r\n -- Select 'Yes' to fix it.\r\n -- Select 'No' to ignore. No data will be set.",
                        "There is invalid data!!" + System.DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]"),
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Hand);
                    if (result == MessageBoxResult.Yes)
                    {
                        return false;
                    }
                    return true;
                }
                else if (calViewStatus == obviro.mm.avt.FeaturePluginHost.CALVIEW_STATUS.CVS_UNSAVED_DATA)
                {
                    // Unsaved data: the user may save first, but the method returns true whatever
                    // the answer or the result of the Set.
                    MessageBoxResult result = MessageBox.Show(Window.GetWindow(this), "There is some unsaved data. Do you want to set the Data before Closing", _currentModuleDefinition.ModuleName + ": CalibrationView", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                    if (result == MessageBoxResult.Yes)
                    {
                        // Set the Current View Data to the Host ( Set Data )
                        SetDataButton_Click(null, null);
                    }
                    return true;
                }
            }
            // Any other status, such as initialized or unknown, allows the close without a prompt.
            return true;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Click Handler for Get Data Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetDataButton_Click(object sender, RoutedEventArgs e)
        {
            // Get the Calibration Data of interest from Host
            IModuleData moduleData = GetInterfaceIdToPayloadMap(_currentTableId,_currentIndices.IdxIDValMap,_currentModuleDefinition);
            // Re-reads all parameters from the host using the stored selection and pushes them
            // into the current editor. A partial read still reaches the editor; only the Error log
            // shows which parameters were missing.
            FPResult result = _currentCalViewControl.UpdatePayloadToView(moduleData);
            if (result.Code != FPResult.ERROR_CODE.SUCCESS)
            {
                MessageBox.Show(Window.GetWindow(this), "Unable to Update the View with Data from the Host", _currentModuleDefinition.ModuleName + " : Calibration View", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Click Handler for SetData Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetDataButton_Click(object sender, RoutedEventArgs e)
        {
            obviro.mm.avt.FeaturePluginHost.CALVIEW_STATUS calViewStatus;
            // Without a readable status the write is abandoned, because the status decides whether
            // anything may be written.
            if (_currentCalViewControl.GetCalibrationViewStatus(out calViewStatus).Code != FPResult.ERROR_CODE.SUCCESS)
            {
                MessageBox.Show(Window.GetWindow(this), "Unable to Get the Calibration View Status", _currentModuleDefinition.ModuleName + " : Calibration View", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // Only CVS_UNSAVED_DATA and statuses not listed here continue to the write. CVS_INITIALIZED is
            // logged instead of being shown to the user.
            if (calViewStatus == obviro.mm.avt.FeaturePluginHost.CALVIEW_STATUS.CVS_INVALID_DATA || calViewStatus == FeaturePluginHost.CALVIEW_STATUS.CVS_UNKNOWN_ERROR || calViewStatus == FeaturePluginHost.CALVIEW_STATUS.CVS_UNINITIALIZED)
            {
                // Any of these three statuses stops the write before the payload is read from the
                // editor, so the host is left unchanged.
                MessageBox.Show(Window.GetWindow(this), "Invalid Data is present. So, No data will be set.", _currentModuleDefinition.ModuleName + " : Calibration View", MessageBoxButton.YesNo, MessageBoxImage.Error);
                return;
            }
            else if (calViewStatus == obviro.mm.avt.FeaturePluginHost.CALVIEW_STATUS.CVS_INITIALIZED)
            {
                Logger.Instance.Log(LogMsgTypes.Information, DatabaseCalibrationView.ViewLogTag, "Nothing is set since there is no data changed from UI.", Logger.Instance.MainLogControlId);
                return;
            }

            // Get the Calibration Payload from the UI
            obviro.mm.avt.FeaturePlugin.IModuleData currentCalData;
            // Payloads come only from the editor's current contents, not from the host data read
            // when the editor was opened.
            FPResult result = _currentCalViewControl.GetPayloadFromView(out currentCalData);
            if (result.Code != FPResult.ERROR_CODE.SUCCESS)
            {
                MessageBox.Show(Window.GetWindow(this), "Unable to Get the Data from View to set to the Host", _currentModuleDefinition.ModuleName + " : Calibration View", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            Dictionary<uint, byte[]> Interface_PayloadMap;
            
            // Filter the Datamap ( based on user controls ) and get the Data map
            currentCalData.GetAllPIDData(out Interface_PayloadMap);
            // A null map stops the write, and a message is shown instead.
            if (Interface_PayloadMap != null)
            {
                //Set the Data from the DataMap
                Dictionary<TABLE_INDEX, uint> indicesDicitonaryTemp = _currentIndices.IdxIDValMap.ToDictionary(item => item.Key, item => item.Value);
                // PARAM must already be present because it is overwritten with each PID.
                // Without it, the indices would not address a single parameter.
                if (indicesDicitonaryTemp.ContainsKey(TABLE_INDEX.PARAM))
                {
                    // Becomes false if any single write fails. The loop still tries the remaining
                    // parameters, so a failure can leave some parameters written and others not.
                    bool allSetSucceeded = true;
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.Append("Set Data for : [" + ConverterUtils.ConvertIDUInt32ToStr(_currentTableId) + "]");
                    foreach (TABLE_INDEX indexType in indicesDicitonaryTemp.Keys)
                    {
                        if (indexType != TABLE_INDEX.PARAM)
                            stringBuilder.Append("[" + ConverterUtils.ConvertIDUInt32ToStr(indicesDicitonaryTemp[indexType]) + "] ");
                    }
                    stringBuilder.AppendLine();

                    // Example: stored indices {X:1, PARAM:5} and payload keys 7 and 9 produce two
                    // writes, the first with PARAM 7 and the second with PARAM 9; the original
                    // PARAM 5 is not written.
                    foreach ( uint PID in Interface_PayloadMap.Keys)
                    {
                        stringBuilder.Append("PID: [" + ConverterUtils.ConvertIDUInt32ToStr(PID) + "]: ");
                        // PARAM is overwritten before the Indices for this write is built, so each
                        // payload goes to its own parameter.
                        indicesDicitonaryTemp[TABLE_INDEX.PARAM] = PID;
                        var codecPPData = new obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions.CodecPPData(new Indices(indicesDicitonaryTemp))
                        {
                            PayLoad = Interface_PayloadMap[PID]
                        };

                        // Each failed write sends its own SetDataComplete(false, …) to the editor
                        // with those indices; SetDataComplete(true) is sent only once, after every
                        // write has succeeded.
                        if (!_calibrationDataHost.SetCalibrationData(_currentTableId, codecPPData))
                        {
                            allSetSucceeded = false;
                            stringBuilder.Append("Failed to set data.\r\n");
                            _currentCalViewControl.SetDataComplete(false, "Unable to Set the Data to the Host for Indices = " + codecPPData.Indices.ToString());
                        }
                        else
                        {
                            stringBuilder.AppendLine(ConverterUtils.ConvertBytesToHexString(Interface_PayloadMap[PID]) + "\r\n");
                        }
                    }

                    // The success log and the single completion notice come after the loop, so the
                    // editor learns of success only when the whole set has been written.
                    if (allSetSucceeded)
                    {
                        Logger.Instance.LogEx(LogMsgTypes.Information, DatabaseCalibrationView.ViewLogTag, "'Set Data' was successful", stringBuilder.ToString(), Logger.Instance.MainLogControlId);
                        _currentCalViewControl.SetDataComplete(true, string.Empty);
                    }
                    else
                    {
                        Logger.Instance.LogEx(LogMsgTypes.Error, DatabaseCalibrationView.ViewLogTag, "'Set Data' was failed", stringBuilder.ToString(), Logger.Instance.MainLogControlId);
                    }
                }
                else
                {
                    // Without PARAM in the selection, no write is attempted at all.
                    MessageBox.Show(Window.GetWindow(this), "Invalid Indices Combination to Set Data to the Host" + _currentIndices.ToString(), _currentModuleDefinition.ModuleName + " : Calibration View", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
            else
            {
                MessageBox.Show(Window.GetWindow(this), "Unable to Get the Data from ModuleData Object to set to the Host", _currentModuleDefinition.ModuleName + " : Calibration View", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        #endregion
    }
}
