using System;
using System.Collections.Generic;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using System.Reflection;
using System.Resources;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.BaseFeaturePluginNS.Utility;
using System.Xml;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
namespace obviro.mm.avt.CVCRECVFeaturePlugin.CalibrationView
{
    /// <summary>
    /// Handles the Spec View Control
    /// </summary>
    class SpecViewController : ICalViewController
    {
        
        /// <summary>
        /// Every public member delegates to this view. The controller adds only event relaying and
        /// persistence through the module data.
        /// </summary>
        private CVCRECVSpecView _CVCRECVSpecView = null;
        /// <summary>
        /// Interface Definition Db
        /// </summary>
        InterfaceDefinitionsDatabase _interfaceDefDb;

        /// <summary>
        /// Module data
        /// </summary>
        IModuleData _moduleData;

        /// <summary>
        /// Event which gets fired whenever a change is made by user.
        /// </summary>
        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;
        
        /// <summary>
        /// Return the compound UI containing all the UI widgets for this Calibration View.
        /// </summary>
        /// <returns> Returns Calibration View as a Control in case of success else null is returned.</returns>
        public System.Windows.Controls.Control GetCalibrationView()
        {
            return _CVCRECVSpecView.GetCalibrationView();
        }
        
        /// <summary>
        /// Returns the required help keyword at specified display point.
        /// </summary>
        /// <param name="x">point x</param>
        /// <param name="y">point y</param>
        /// <returns>help file keyword.</returns>
        public string GetHelpKeywordAtPoint(int x, int y)
        {
            // No help keyword exists for any point, so this is always the empty string.
            return "";
        }

        /// <summary>
        /// Updates the Common View with the given Interface Id - Payload Map.
        /// </summary>
        /// <param name="interfaceIdToPayloadMap"> The Interface Id - Payload map</param>
        /// <returns> Returns whether the update has been successful.</returns>
        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            
            return _CVCRECVSpecView.UpdatePayloadToView(interfaceIdToPayloadMap);
        }

        /// <summary>
        /// Returns the updated Interface Id - Payload Map.
        /// </summary>
        /// <param name="PID_DataMap"> The Interface Id - Payload map</param>
        /// <returns> Returns whether the update has been successful.</returns>
        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            return _CVCRECVSpecView.GetPayloadFromView(out PID_DataMap);
        }

        /// <summary>
        /// Gets the current view's status.
        /// </summary>
        /// <param name="viewStatus">The present view status.</param>
        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            return _CVCRECVSpecView.GetCalibrationViewStatus(out viewStatus);
        }

        public void SetDataComplete()
        {
            _CVCRECVSpecView.SetDataComplete();
        }

        /// <summary>
        /// This method can be used to clean up any CommonSpecView specific data.
        /// </summary>
        public void Dispose()
        {
            //Remove Event Subscriptions
            _CVCRECVSpecView.OnCalibrationDataModified -= new Action<ICalViewController, Dictionary<uint, byte[]>>(CVCRECVSpecView_OnCalibrationDataModified);
            // Removing a handler through a new delegate instance works because delegates compare
            // equal by target and method. This undoes exactly the subscriptions made in the
            // constructor.
            _CVCRECVSpecView.SpecView_GetUIPersistData -= this.GetUIPersistData;
            _CVCRECVSpecView.SpecView_SetUIPersistData -= this.SetUIPersistData;
        }

        #region All External Event Handlers

        #region _CVCRECVSpecView External Event Handlers

        /// <summary>
        /// Relays the events triggered by the spec view to the parent class.
        /// </summary>
        /// <param name="calViewController"></param>
        /// <param name="interfaceIdToPayloadMap"></param>
        void CVCRECVSpecView_OnCalibrationDataModified(ICalViewController calViewController, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            if (OnCalibrationDataModified != null)
            {
                // The sender is replaced with this controller, so listeners see the controller and
                // not the inner view. With no subscriber the change is dropped.
                this.OnCalibrationDataModified(this, interfaceIdToPayloadMap);
            }
        }

        #endregion
        #endregion
        #region Cal Control's Persist Related Methods

        /// <summary>
        /// Retrieves the CalViewControl's UI Persistence data
        /// </summary>
        /// <param name="data">Output Byte Array</param>
        public FPResult GetUIPersistData(out byte[] data)
        {
            // Always reports success. Only the module data decides what is returned.
            _moduleData.GetCalViewUIPersistData(out data);
            return new FPResult();
        }

        /// <summary>
        /// Sets the CalViewControl's UI Persistence data
        /// </summary>
        /// <param name="data">Input Byte array</param>
        public FPResult SetUIPersistData(byte[] data)
        {
            // Always reports success. The bytes are handed to the module data as given.
            _moduleData.SetCalViewUIPersistData(data);
            return new FPResult();

        }
        #endregion
        #region Construction
        public SpecViewController(ICalViewsHolder calViewHolder, Utils utilsInstance, CALIBRATION_MODE calMode, IFeaturePluginHost featurePluginHost, Dictionary<uint, XmlNode>interfaceIdToDefMap,
                                  string moduleName, uint moduleId, List<uint> pids, InterfaceDefinitionsDatabase xmlDefinitionDatabase, IModuleData moduleData)
        {
            _interfaceDefDb = xmlDefinitionDatabase;

            // The handlers are attached only after the view is constructed. Anything the view
            // raises inside its own constructor is not relayed.
            _CVCRECVSpecView = new CVCRECVSpecView(utilsInstance, calMode, featurePluginHost, interfaceIdToDefMap, moduleName, moduleId, pids, xmlDefinitionDatabase);
            _moduleData = moduleData;

            //Subscribe to Events
            _CVCRECVSpecView.OnCalibrationDataModified += new Action<ICalViewController, Dictionary<uint, byte[]>>(CVCRECVSpecView_OnCalibrationDataModified);
            _CVCRECVSpecView.SetCalViewHolderInfo(calViewHolder);

            // The view gets and sets its UI persistence data through these events. The controller
            // keeps that data in the module data, so it is stored together with the module.
            _CVCRECVSpecView.SpecView_GetUIPersistData += this.GetUIPersistData;
            _CVCRECVSpecView.SpecView_SetUIPersistData += this.SetUIPersistData;
        }
        #endregion
    }
}
