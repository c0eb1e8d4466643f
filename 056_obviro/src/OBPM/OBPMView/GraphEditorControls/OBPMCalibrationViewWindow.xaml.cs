/*
 * Hosts a calibration view supplied by a plug-in control and moves one module instance's data
 * between that view and the graph editor host. The constructor places the control's view in the
 * window, and then three buttons act on it. Two buttons fetch a map of PID to bytes from the host,
 * either defaults or current data, wrap it as module data and push it into the view. The third
 * reads the view's status and payload and writes it back to the host. Closing the window repeats
 * that write path when edits are pending, or cancels the close. Every host call is keyed by the
 * module and instance ids captured at construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GraphEditor.Interfaces;
using obviro.mm.avt.GraphEditor;
using BaseGraphEditorNS = obviro.mm.avt.OBPM.Controller;

namespace OBPM.OBPMView.GraphEditorControls
{
    /// <summary>
    /// Interaction logic for OBPMCalibrationViewWindow.xaml
    /// </summary>
    public partial class OBPMCalibrationViewWindow : Window
    {
        /// <summary>
        /// Plug-in control that owns the view, its payload and its status; every handler goes
        /// through it.
        /// </summary>
        ICalViewControl _calViewControl;
        IGraphEditorHost _graphEditorHost;
        /// <summary>
        /// Pair that identifies this window's module instance on each host call; both are set once
        /// in the constructor.
        /// </summary>
        UInt32 _moduleId, _instanceId;

        /// <summary>
        /// Read-only copy of the instance id for code outside the window.
        /// </summary>
        public UInt32 InstanceID { get; private set; }

        public OBPMCalibrationViewWindow(String moduleName, UInt32 moduleId, UInt32 instanceId,
            ICalViewControl calViewControl, IGraphEditorHost graphEditorHost)
        {
            InitializeComponent();
            
            Title = moduleName;
            _moduleId = moduleId;
            // The chained assignment gives the public property and the private field the same
            // value.
            InstanceID = _instanceId = instanceId;
            _graphEditorHost = graphEditorHost;

            _calViewControl = calViewControl;
            // The view is fetched once, and later payload updates go through the same control
            // rather than by replacing this content.
            this.calibrationViewContentControl.Content = _calViewControl.GetCalibrationView(); 
        }

        private void UseDefsButton_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<UInt32, Byte[]> pidDefaults;
            // On a failed host call the out dictionary is not used, because the handler returns
            // before wrapping it.
            GEResult result = _graphEditorHost.GetDefaults(_moduleId, _instanceId, out pidDefaults);
            if (result.Code != GEResult.ERROR_CODE.SUCCESS)
            {
                MessageBox.Show("Unable to get the Defaults from the Host", Title + " : Calibration View", MessageBoxButton.OK, MessageBoxImage.Warning); 
                return;
            }

            // Wraps the raw PID map in ModuleData so the view control receives the IModuleData it
            // takes.
            IModuleData moduleData = new BaseGraphEditorNS.ModuleData(pidDefaults);

            // A failed view update only shows a warning, and the host data is left as it was.
            FPResult fpResult = _calViewControl.UpdatePayloadToView(moduleData);

            if (fpResult.Code != FPResult.ERROR_CODE.SUCCESS)
            {
                MessageBox.Show("Unable to Update the View with Defaults from the Host", Title + " : Calibration View", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void GetDataButton_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<UInt32, Byte[]> moduleData;
            // Same flow as the defaults button, but it loads the instance's current host data
            // instead of its defaults.
            GEResult result = _graphEditorHost.GetData(_moduleId, _instanceId, out moduleData);
            if (result.Code != GEResult.ERROR_CODE.SUCCESS)
            {
                MessageBox.Show("Unable to get the Data from the Host", Title + " : Calibration View", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            IModuleData moduleDataNew = new BaseGraphEditorNS.ModuleData(moduleData);
            FPResult fpResult = _calViewControl.UpdatePayloadToView(moduleDataNew);

            if (fpResult.Code != FPResult.ERROR_CODE.SUCCESS)
            {
                MessageBox.Show("Unable to Update the View with Data from the Host", Title + " : Calibration View", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void SetDataButton_Click(object sender, RoutedEventArgs e)
        {
            FPResult fpResult;
            CALVIEW_STATUS calViewStatus;

            // The status decides the action. Only CVS_UNSAVED_DATA writes to the host, while
            // CVS_INITIALIZED, CVS_INVALID_DATA and any other value just show a message.
            fpResult = _calViewControl.GetCalibrationViewStatus(out calViewStatus);

            if (fpResult.Code != FPResult.ERROR_CODE.SUCCESS)
            {
                MessageBox.Show("Unable to get the Calibration View Status Properly", Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            else if (calViewStatus == CALVIEW_STATUS.CVS_UNSAVED_DATA)
            {
                IModuleData moduleData;
                // The payload is read only once the view reports unsaved data, so an unchanged or
                // invalid view is never sent.
                fpResult = _calViewControl.GetPayloadFromView(out moduleData);

                if (fpResult.Code != FPResult.ERROR_CODE.SUCCESS)
                {
                    MessageBox.Show("Unable to Get the Data from the View", Title + " : Calibration View", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                Dictionary<uint, byte[]> pidDataMap;
                // Flattens the payload to the PID-to-bytes map that the host's SetData takes.
                moduleData.GetAllPIDData(out pidDataMap);

                // If the host write fails, the handler returns before the persist data is stored
                // and before SetDataComplete, so nothing is recorded as saved.
                GEResult geResult = _graphEditorHost.SetData(_moduleId, _instanceId, pidDataMap, false);
                if (geResult.Code != GEResult.ERROR_CODE.SUCCESS)
                {
                    MessageBox.Show("Unable to Set the Host with Data from the View", Title + " : Calibration View", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                Byte[] bUIPersistData = null;
                // The UI persist data is optional, and a null result means the host call to store
                // it is skipped.
                moduleData.GetCalViewUIPersistData(out bUIPersistData);
                if (bUIPersistData != null)
                {
                    _graphEditorHost.SetCalViewUIPersistData(_moduleId, _instanceId, bUIPersistData);
                }

                // Reached only after the host has accepted the data, and it reports success with
                // an empty message to the control.
                _calViewControl.SetDataComplete(true, String.Empty);
            }
            else if (calViewStatus == CALVIEW_STATUS.CVS_INITIALIZED)
            {
                MessageBox.Show("No Data has been modified to set to Host", Title, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else if (calViewStatus == CALVIEW_STATUS.CVS_INVALID_DATA)
            {
                MessageBox.Show("Unable to Set the data as the data is invalid", Title, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                MessageBox.Show("Calibration Data has unknown Errors. Please correct them to set the Data", Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            FPResult fpResult;
            CALVIEW_STATUS calViewStatus;

            // The status is checked on every close attempt. If reading it fails, a message is
            // shown, but e.Cancel stays unset and the window still closes.
            fpResult = _calViewControl.GetCalibrationViewStatus(out calViewStatus);

            if (fpResult.Code != FPResult.ERROR_CODE.SUCCESS)
            {
                MessageBox.Show("Unable to get the Calibration View Status Properly", Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else if (calViewStatus == CALVIEW_STATUS.CVS_UNSAVED_DATA)
            {
                // Only a CVS_UNSAVED_DATA view triggers this prompt; any other status, including
                // CVS_INVALID_DATA, lets the window close without asking.
                MessageBoxResult result = MessageBox.Show("There is some unsaved data. Do you want to set the Data before Closing", Title, MessageBoxButton.YesNoCancel, MessageBoxImage.Asterisk);

                if (result == MessageBoxResult.Yes)
                {   
                    IModuleData moduleData;
                    // Same read-then-write sequence as the Set Data button, run only when the user
                    // answers Yes.
                    fpResult = _calViewControl.GetPayloadFromView(out moduleData);
                    if (fpResult.Code != FPResult.ERROR_CODE.SUCCESS)
                    {
                        MessageBox.Show("Unable to Get the Data from the View", Title + " : Calibration View", MessageBoxButton.OK, MessageBoxImage.Warning);
                        // Cancelling the close keeps the window open, so the unsaved edits stay in
                        // the view when they can't be read.
                        e.Cancel = true;
                        return;
                    }

                    Dictionary<uint, byte[]> pidDataMap;
                    moduleData.GetAllPIDData(out pidDataMap);

                    // Unlike the button path, a successful write here is not followed by
                    // SetDataComplete, and the window then closes.
                    GEResult geResult = _graphEditorHost.SetData(_moduleId, _instanceId, pidDataMap, false);
                    if (geResult.Code != GEResult.ERROR_CODE.SUCCESS)
                    {
                        MessageBox.Show("Unable to Set the Host with Data from the View", Title + " : Calibration View", MessageBoxButton.OK, MessageBoxImage.Warning);
                        e.Cancel = true;
                        return;
                    }

                    Byte[] bUIPersistData = null;
                    moduleData.GetCalViewUIPersistData(out bUIPersistData);
                    // Persist data is stored only when present, and its result is not checked
                    // before the close goes ahead.
                    if (bUIPersistData != null)
                    {
                        _graphEditorHost.SetCalViewUIPersistData(_moduleId, _instanceId, bUIPersistData);
                    }
                }
                else if (result == MessageBoxResult.Cancel)
                {
                    // Cancel keeps the window open, as does a Yes whose write fails; No closes it
                    // and drops the edits in the view without writing them.
                    e.Cancel = true;
                }
            }
        }

        
    }
}
