/*
 * ModuleData carries a module instance's payload map, keyed by unsigned id, plus optional UI
 * persist bytes between the host and a calibration view. CalibrationViewWindow hosts the view
 * control that the caller supplies. Its Get button reads data from the host, copies it into a
 * ModuleData and loads it into the view. Its Set button and its closing handler check the view
 * status, read the edited ModuleData back and write both the payloads and the persist bytes to the
 * host. Every failure shows a message box and stops the current action.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GraphEditor.Interfaces;

namespace obviro.mm.avt.GraphEditor.BaseGraphEditorNS
{
    /// <summary>
    /// Each payload array is cloned on construction, so later edits to this map leave the arrays in
    /// the dictionary the host returned unchanged.
    /// </summary>
    public class ModuleData : IModuleData
    {
        /// <summary>
        /// Hands out the internal dictionary itself rather than a copy, so changes the caller makes
        /// through it change this object.
        /// </summary>
        public void GetAllPIDData(out Dictionary<uint, byte[]> PID_PayloadMap)
        {
            PID_PayloadMap = _interfaceIDToPayloadMap;
        }

        /// <summary>
        /// Throws if PID_DataMap or any of its values is null, because the loop reads Keys and
        /// calls Clone on each value.
        /// </summary>
        public ModuleData(Dictionary<uint, byte[]> PID_DataMap)
        {
            _interfaceIDToPayloadMap = new Dictionary<uint, byte[]>();
            foreach (uint interfaceID in PID_DataMap.Keys)
            {
                // Array Clone makes a new byte array of the same length, so each key gets its own
                // buffer.
                _interfaceIDToPayloadMap.Add(interfaceID, (byte[])PID_DataMap[interfaceID].Clone());
            }
        }

        /// <summary>
        /// Yields null until SetCalViewUIPersistData has stored something; the window checks for
        /// that before forwarding the bytes to the host.
        /// </summary>
        public void GetCalViewUIPersistData(out byte[] uiPersistData)
        {
            uiPersistData = _calViewUIPersistData;
        }

        /// <summary>
        /// Stores the caller's array by reference, not as a copy.
        /// </summary>
        public void SetCalViewUIPersistData(byte[] uiPersistData)
        {
            _calViewUIPersistData = uiPersistData;
        }

        public void FilterModuleDataBasedOnCalMode(CALIBRATION_MODE calMode, obviro.mm.avt.UtilityLib.ModuleDefinitionNS.IModuleDefinition moduleDef)
        {
        }

        /// <summary>
        /// Built in the constructor and returned as-is by GetAllPIDData.
        /// </summary>
        Dictionary<uint, byte[]> _interfaceIDToPayloadMap;
        byte[] _calViewUIPersistData;
    }

    /// <summary>
    /// Interaction logic for CalibrationViewWindow.xaml
    /// </summary>
    public partial class CalibrationViewWindow : Window
    {
        /// <summary>
        /// InitializeComponent must run before the last line, because it creates
        /// calibrationViewContentControl; the view is fetched from calViewControl once, here, and
        /// never replaced.
        /// </summary>
        public CalibrationViewWindow(string moduleName, uint moduleId, uint instanceId, ICalViewControl calViewControl, IGraphEditorHost graphEditorHost)
        {
            InitializeComponent();
            // The title is reused as the caption of every message box in this window.
            this.Title = moduleName;
            _moduleId = moduleId;
            _instanceId = instanceId;
            _graphEditorHost = graphEditorHost;
            _calViewControl = calViewControl;
            calibrationViewContentControl.Content = _calViewControl.GetCalibrationView();
        }

        /// <summary>
        /// Order matters: the host read must succeed before the view is updated, and a failure at
        /// either step leaves the view as it was.
        /// </summary>
        private void GetDataButton_Click(object sender, RoutedEventArgs e)
        {
            GEResult result;
            Dictionary<uint, byte[]> data;

            result = _graphEditorHost.GetData(_moduleId, _instanceId, out data);
            if (result.Code != GEResult.ERROR_CODE.SUCCESS)
            {
                System.Windows.MessageBox.Show("Unable to get the Data from the Host", this.Title + " : Calibration View", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            ModuleData moduleData = new ModuleData(data);

            FPResult fpResult = _calViewControl.UpdatePayloadToView(moduleData);
            if (fpResult.Code != FPResult.ERROR_CODE.SUCCESS)
            {
                System.Windows.MessageBox.Show("Unable to Update the View with Data from the Host", this.Title + " : Calibration View", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
        }

        /// <summary>
        /// Data is pushed to the host only when the view reports CVS_UNSAVED_DATA; every other
        /// status shows a message and writes nothing.
        /// </summary>
        private void SetDataButton_Click(object sender, RoutedEventArgs e)
        {
            CALVIEW_STATUS status;
            FPResult fpResult;
            GEResult result;

            fpResult = _calViewControl.GetCalibrationViewStatus(out status);
            if (fpResult.Code != FPResult.ERROR_CODE.SUCCESS)
            {
                System.Windows.MessageBox.Show("Unable to get the Calibration View Status Properly", this.Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            if (status == CALVIEW_STATUS.CVS_UNSAVED_DATA)
            {
                IModuleData modifiedData;
                fpResult = _calViewControl.GetPayloadFromView(out modifiedData);
                if (fpResult.Code != FPResult.ERROR_CODE.SUCCESS)
                {
                    System.Windows.MessageBox.Show("Unable to Get the Data from the View", this.Title + " : Calibration View", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                Dictionary<uint, byte[]> dataTosSetToHost;
                modifiedData.GetAllPIDData(out dataTosSetToHost);

                // Passing false for CreateIfNotExists matches the interface default.
                result = _graphEditorHost.SetData(_moduleId, _instanceId, dataTosSetToHost, false);
                if (result.Code != GEResult.ERROR_CODE.SUCCESS)
                {
                    System.Windows.MessageBox.Show("Unable to Set the Host with Data from the View", this.Title + " : Calibration View", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                //Set the ui persist data.
                byte[] uiPersistDataBytes;
                modifiedData.GetCalViewUIPersistData(out uiPersistDataBytes);
                // Persist bytes are sent only when the view supplied them, so a null never reaches
                // the host.
                if (uiPersistDataBytes != null)
                {
                    _graphEditorHost.SetCalViewUIPersistData(_moduleId, _instanceId, uiPersistDataBytes);
                }

                // Calibration Data is set. Inform the calibration View the success
                _calViewControl.SetDataComplete(true, string.Empty);
            }

            else if (status == CALVIEW_STATUS.CVS_INITIALIZED)
            {
                System.Windows.MessageBox.Show("No Data has been modified to set to Host", this.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            else if (status == CALVIEW_STATUS.CVS_INVALID_DATA)
            {
                System.Windows.MessageBox.Show("Unable to Set the data as the data is invalid", this.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            else
            {
                System.Windows.MessageBox.Show("Calibration Data has unknown Errors. Please correct them to set the Data", this.Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
        }

        /// <summary>
        /// If the status cannot be read, or a save after choosing Yes fails, the handler returns
        /// without setting e.Cancel, so the window still closes. Choosing No closes without saving.
        /// Choosing Cancel keeps the window open.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CALVIEW_STATUS status;
            FPResult fpResult;
            GEResult result;

            fpResult = _calViewControl.GetCalibrationViewStatus(out status);
            if (fpResult.Code != FPResult.ERROR_CODE.SUCCESS)
            {
                System.Windows.MessageBox.Show("Unable to get the Calibration View Status Properly", this.Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // Only unsaved data triggers the prompt; invalid or unknown statuses let the window
            // close silently.
            if (status == CALVIEW_STATUS.CVS_UNSAVED_DATA)
            {
                MessageBoxResult dialogResult;
                dialogResult = MessageBox.Show("There is some unsaved data. Do you want to set the Data before Closing", this.Title, MessageBoxButton.YesNoCancel, MessageBoxImage.Asterisk);
                if (dialogResult == MessageBoxResult.Yes)
                {
                    IModuleData modifiedData;

                    fpResult = _calViewControl.GetPayloadFromView(out modifiedData);
                    if (fpResult.Code != FPResult.ERROR_CODE.SUCCESS)
                    {
                        System.Windows.MessageBox.Show("Unable to Get the Data from the View", this.Title + " : Calibration View", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }

                    Dictionary<uint, byte[]> dataToSet;
                    modifiedData.GetAllPIDData(out dataToSet);

                    result = _graphEditorHost.SetData(_moduleId, _instanceId, dataToSet, false);
                    if (result.Code != GEResult.ERROR_CODE.SUCCESS)
                    {
                        System.Windows.MessageBox.Show("Unable to Set the Host with Data from the View", this.Title + " : Calibration View", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }

                    //Set the ui persist data.
                    byte[] uiPersistDataBytes;
                    // Unlike the Set button, this path does not call SetDataComplete after saving.
                    modifiedData.GetCalViewUIPersistData(out uiPersistDataBytes);
                    if (uiPersistDataBytes != null)
                    {
                        _graphEditorHost.SetCalViewUIPersistData(_moduleId, _instanceId, uiPersistDataBytes);
                    }
                }
                else if (dialogResult == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Both references come from the constructor and are used by every handler.
        /// </summary>
        ICalViewControl _calViewControl;
        IGraphEditorHost _graphEditorHost;

        /// <summary>
        /// Passed unchanged to every host call, so each call in this window targets one module
        /// instance.
        /// </summary>
        uint _moduleId;
        uint _instanceId;
    }
}
