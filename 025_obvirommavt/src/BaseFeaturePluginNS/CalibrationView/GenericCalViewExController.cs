/*
 * Wraps a GenericTreeView so it can act as a calibration view controller, passing module
 * definitions and payload maps (interface id to byte array) into the tree view and reading the
 * edited payload back out. Two private flags, one for unsaved edits and one for invalid data, are
 * kept in step with tree-view events and with the outcome of each update; GetCalibrationViewStatus
 * reports from them. Successful updates clear both flags, failed updates set the invalid flag, and
 * an edit in the tree view sets the unsaved flag and raises OnCalibrationDataModified with the
 * current payload. Changes to the display configuration are written back through the definitions
 * manager.
 */
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.GenericTreeViewEx;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace obviro.mm.avt.BaseFeaturePluginNS.CalibrationView
{
    public class GenericCalViewExController : IConfigurableCalViewController
    {
        #region Private Property
        private UtilityLib.ModuleDefinitionNS.IModuleDefinition _moduleDefinition;
        private ICalViewsHolder _parentCalViewsHolder;
        private IFPH_DefinitionsManager _definitionsManager = null;
        /// <summary>
        /// Set by a failed payload update or by the tree view's invalid-data event; a successful
        /// update or refresh clears it.
        /// </summary>
        private bool _isInvalidDataPresent = false;
        /// <summary>
        /// Set by every tree-view edit; cleared by a successful update or refresh and by
        /// SetDataComplete.
        /// </summary>
        private bool _isDataModified = false;
        private ILogger _logger;
        #endregion Private Property

        #region IConfigurableCalViewController Members
        /// <summary>
        /// Raised only after an edit in the tree view, and only when the payload could be read back
        /// with a SUCCESS code; the map passed is what GetPayloadFromView returned.
        /// </summary>
        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;
        /// <summary>
        /// Created by the constructor, which also subscribes its three events; Dispose unsubscribes
        /// them and disposes it.
        /// </summary>
        private GenericTreeView _genericTreeView;
        /// <summary>
        /// The tree view itself is the WPF control handed to the host.
        /// </summary>
        public System.Windows.Controls.Control GetCalibrationView()
        {
            return _genericTreeView;
        }

        public string GetHelpKeywordAtPoint(int x, int y)
        {
            return _genericTreeView.GetHelpKeywordAtPoint(x, y);
        }


        public FeaturePlugin.FPResult UpdateModuleDefinitionToView(UtilityLib.ModuleDefinitionNS.IModuleDefinition moduleDefinition)
        {
            string message;
            // On success the tree view may still return a non-empty message, which is forwarded to
            // the parent holder and also wrapped in the result.
            if (_genericTreeView.UpdateModuleDefinition(moduleDefinition, out message))
            {
                // The parent holder is null when either constructor without a holder argument was
                // used, so messages are then only returned and not shown.
                if (_parentCalViewsHolder != null)
                {
                    if (!string.IsNullOrEmpty(message))
                    {
                        _parentCalViewsHolder.SetErrorMessage(message);
                    }
                }
                return new FeaturePlugin.FPResult(message);
            }
            else
            {
                // On failure the tree view's message is dropped and a fixed text is returned; the
                // controller's flags are left unchanged.
                return new FeaturePlugin.FPResult(FeaturePlugin.FPResult.RESULT_TYPE.ERROR, FeaturePlugin.FPResult.ERROR_CODE.UNKOWN, "Unable to Update Module Definition to Generic TreeView");
            }
        }


        /// <summary>
        /// Unlike the overload taking only the map, this one also passes a module definition to the
        /// tree view, and its failure result carries a fixed text rather than the tree view's
        /// message.
        /// </summary>
        public FeaturePlugin.FPResult UpdatePayloadToView(UtilityLib.ModuleDefinitionNS.IModuleDefinition moduleDefinition, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            // A null map returns an error without touching the tree view or either flag.
            if (interfaceIdToPayloadMap != null)
            {
                string message;
                if (_genericTreeView.UpdatePayloadToView(moduleDefinition, interfaceIdToPayloadMap, out message))
                {
                    // A freshly loaded payload counts as saved and valid, so the view status goes
                    // back to CVS_INITIALIZED.
                    _isDataModified = false;
                    _isInvalidDataPresent = false;
                    if (_parentCalViewsHolder != null)
                    {
                        if (!string.IsNullOrEmpty(message))
                        {
                            _parentCalViewsHolder.SetErrorMessage(message);
                        }
                    }
                    return new FeaturePlugin.FPResult(message);
                }
                else
                {
                    // Marks the view invalid so GetCalibrationViewStatus reports CVS_INVALID_DATA
                    // until a later update succeeds or the tree view reports the invalid data
                    // gone.
                    _isInvalidDataPresent = true;
                    return new FeaturePlugin.FPResult(FeaturePlugin.FPResult.RESULT_TYPE.ERROR, FeaturePlugin.FPResult.ERROR_CODE.UNKOWN, "Unable to Update the view with Input Payload");
                }
            }
            else
            {
                return new FeaturePlugin.FPResult(FeaturePlugin.FPResult.RESULT_TYPE.ERROR, FeaturePlugin.FPResult.ERROR_CODE.UNKOWN, "Unable to Extract Payload from IModuleData Object");
            }
        }

        /// <summary>
        /// Same flow as the overload above, but the tree view keeps its current module definition
        /// and its failure message is passed through to the result.
        /// </summary>
        public FeaturePlugin.FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            if (interfaceIdToPayloadMap != null)
            {
                string message;
                if (_genericTreeView.UpdatePayloadToView(interfaceIdToPayloadMap, out message))
                {
                    _isDataModified = false;
                    _isInvalidDataPresent = false;
                    if (_parentCalViewsHolder != null)
                    {
                        if (!string.IsNullOrEmpty(message))
                        {
                            _parentCalViewsHolder.SetErrorMessage(message);
                        }
                    }
                    return new FeaturePlugin.FPResult(message);
                }
                else
                {
                    _isInvalidDataPresent = true;
                    return new FeaturePlugin.FPResult(FeaturePlugin.FPResult.RESULT_TYPE.ERROR, FeaturePlugin.FPResult.ERROR_CODE.UNKOWN, message);
                }
            }
            else
            {
                return new FeaturePlugin.FPResult(FeaturePlugin.FPResult.RESULT_TYPE.ERROR, FeaturePlugin.FPResult.ERROR_CODE.UNKOWN, "Unable to Extract Payload from IModuleData Object");
            }
        }

        /// <summary>
        /// Same flag and message handling as UpdatePayloadToView, but calls the tree view's refresh
        /// path instead of its update path.
        /// </summary>
        public FeaturePlugin.FPResult RefreshPayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            if (interfaceIdToPayloadMap != null)
            {
                string message;
                if (_genericTreeView.RefreshPayloadToView(interfaceIdToPayloadMap, out message))
                {
                    _isDataModified = false;
                    _isInvalidDataPresent = false;
                    if (_parentCalViewsHolder != null)
                    {
                        if (!string.IsNullOrEmpty(message))
                        {
                            _parentCalViewsHolder.SetErrorMessage(message);
                        }
                    }
                    return new FeaturePlugin.FPResult(message);
                }
                else
                {
                    _isInvalidDataPresent = true;
                    return new FeaturePlugin.FPResult(FeaturePlugin.FPResult.RESULT_TYPE.ERROR, FeaturePlugin.FPResult.ERROR_CODE.UNKOWN, message);
                }
            }
            else
            {
                return new FeaturePlugin.FPResult(FeaturePlugin.FPResult.RESULT_TYPE.ERROR, FeaturePlugin.FPResult.ERROR_CODE.UNKOWN, "Unable to Extract Payload from IModuleData Object");
            }
        }

        /// <summary>
        /// Also used by the data-modified handler to build the payload sent with
        /// OnCalibrationDataModified; on failure the out map is whatever the tree view set.
        /// </summary>
        public FeaturePlugin.FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            if (_genericTreeView.GetPayloadFromView(out PID_DataMap))
            {
                return new FeaturePlugin.FPResult();
            }
            else
            {
                return new FeaturePlugin.FPResult(FeaturePlugin.FPResult.RESULT_TYPE.ERROR, FeaturePlugin.FPResult.ERROR_CODE.UNKOWN, "Unable to get Data from Generic TreeView");
            }
        }

        /// <summary>
        /// Invalid data takes precedence over unsaved data: with both flags set the status is
        /// CVS_INVALID_DATA. Each branch returns a default result, so callers must read the status
        /// from the out value.
        /// </summary>
        public FeaturePlugin.FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            if (_isInvalidDataPresent)
            {
                viewStatus = CALVIEW_STATUS.CVS_INVALID_DATA;
                return new FeaturePlugin.FPResult();
            }
            else
            {
                if (_isDataModified)
                {
                    viewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
                    return new FeaturePlugin.FPResult();
                }
                else
                {
                    viewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
                    return new FeaturePlugin.FPResult();
                }
            }
        }

        /// <summary>
        /// Marks the current edits as saved in the tree view and here; the invalid-data flag is
        /// left as it is.
        /// </summary>
        public void SetDataComplete()
        {
            _genericTreeView.SetDataComplete();
            _isDataModified = false;
        }

        #endregion IConfigurableCalViewController Members

        #region IDisposable Members

        /// <summary>
        /// Handlers are removed before disposing so the tree view no longer holds references to
        /// this controller or calls back into it.
        /// </summary>
        public void Dispose()
        {
             _genericTreeView.OnModuleDisplayConfigModified -= _genericTreeView_OnModuleDisplayConfigModified;
             _genericTreeView.OnInvalidDataAddedRemoved -= _genericTreeView_OnInvalidDataAddedRemoved;
             _genericTreeView.OnDataModified -= _genericTreeView_OnDataModified;
            _genericTreeView.Dispose();
        }

        #endregion IDisposable Members

        #region Constructor 

        public FeaturePlugin.FPResult GetUIPersistData(out byte[] uiPersistDataBytes)
        {
            FeaturePlugin.FPResult result = new FeaturePlugin.FPResult(FeaturePlugin.FPResult.RESULT_TYPE.ERROR, FeaturePlugin.FPResult.ERROR_CODE.UNKOWN, "");
            uiPersistDataBytes = null;
            return result;
        }


        /// <summary>
        /// Add Group
        /// </summary>
        public void AddGroup(string groupName)
        {
            _genericTreeView.AddGroup(groupName);
        }

        /// <summary>
        /// Remove Group
        /// </summary>
        public void RemoveGroup(string groupName)
        {
            _genericTreeView.RemoveGroup(groupName);
        }


        /// <summary>
        /// Only this constructor stores a parent holder, which is the one that receives the tree
        /// view's messages.
        /// </summary>
        public GenericCalViewExController(ICalViewsHolder parentCalViewsHolder, UtilityLib.ModuleDefinitionNS.IModuleDefinition moduleDefinition, IFPH_DefinitionsManager definitionsManager, CALIBRATION_MODE calibrationMode)
        {
            _logger = Logger.Instance;
            _parentCalViewsHolder = parentCalViewsHolder;
            _definitionsManager = definitionsManager;
            _moduleDefinition = moduleDefinition;
            bool showProperTableForCP = false;
            // The CP table is shown only in CM_RTCRTM mode and only for the CALIBRATION_AND_RTC and
            // CALIBRATION_AND_RTC_READONLY policies. Any other mode or policy gives false.
            if (calibrationMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                if (moduleDefinition.ToolPolicy == UtilityLib.ModuleDefinitionNS.TOOL_POLICY.CALIBRATION_AND_RTC || moduleDefinition.ToolPolicy == UtilityLib.ModuleDefinitionNS.TOOL_POLICY.CALIBRATION_AND_RTC_READONLY)
                {
                    showProperTableForCP = true;
                }
            }
            // The second argument is true only for CM_OFFLINE. Example: CM_RTCRTM with policy
            // CALIBRATION_AND_RTC gives false and true; CM_OFFLINE gives true and false.
            _genericTreeView = new GenericTreeView(moduleDefinition, calibrationMode == CALIBRATION_MODE.CM_OFFLINE, showProperTableForCP);
            // Subscribed after the tree view is built; the same three handlers are removed in
            // Dispose.
            _genericTreeView.OnDataModified += _genericTreeView_OnDataModified;
            _genericTreeView.OnInvalidDataAddedRemoved += _genericTreeView_OnInvalidDataAddedRemoved;
            _genericTreeView.OnModuleDisplayConfigModified += _genericTreeView_OnModuleDisplayConfigModified;
        }

        /// <summary>
        /// Same setup as the constructor above without a parent holder, so messages from updates
        /// are only returned in results.
        /// </summary>
        public GenericCalViewExController(UtilityLib.ModuleDefinitionNS.IModuleDefinition moduleDefinition, IFPH_DefinitionsManager definitionsManager, CALIBRATION_MODE calibrationMode)
        {
            _logger = Logger.Instance;
            _definitionsManager = definitionsManager;
            _moduleDefinition = moduleDefinition;

            bool showProperTableForCP = false;
            // moduleDefinition is dereferenced here only in CM_RTCRTM mode, but it is passed to
            // the tree view in every mode.
            if (calibrationMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                if (moduleDefinition.ToolPolicy == UtilityLib.ModuleDefinitionNS.TOOL_POLICY.CALIBRATION_AND_RTC || moduleDefinition.ToolPolicy == UtilityLib.ModuleDefinitionNS.TOOL_POLICY.CALIBRATION_AND_RTC_READONLY)
                {
                    showProperTableForCP = true;
                }
            }
            
            _genericTreeView = new GenericTreeView(moduleDefinition, calibrationMode == CALIBRATION_MODE.CM_OFFLINE, showProperTableForCP);
            _genericTreeView.OnDataModified += _genericTreeView_OnDataModified;
            _genericTreeView.OnInvalidDataAddedRemoved += _genericTreeView_OnInvalidDataAddedRemoved;
            _genericTreeView.OnModuleDisplayConfigModified += _genericTreeView_OnModuleDisplayConfigModified;
        }

        /// <summary>
        /// Same as the constructor above, with treeViewType passed on to the tree view.
        /// </summary>
        public GenericCalViewExController(UtilityLib.ModuleDefinitionNS.IModuleDefinition moduleDefinition, IFPH_DefinitionsManager definitionsManager, CALIBRATION_MODE calibrationMode, TREE_VIEW_TYPE treeViewType)
        {
            _logger = Logger.Instance;
            _definitionsManager = definitionsManager;
            _moduleDefinition = moduleDefinition;

            bool showProperTableForCP = false;
            if (calibrationMode == CALIBRATION_MODE.CM_RTCRTM)
            {
                if (moduleDefinition.ToolPolicy == UtilityLib.ModuleDefinitionNS.TOOL_POLICY.CALIBRATION_AND_RTC || moduleDefinition.ToolPolicy == UtilityLib.ModuleDefinitionNS.TOOL_POLICY.CALIBRATION_AND_RTC_READONLY)
                {
                    showProperTableForCP = true;
                }
            }
            
            _genericTreeView = new GenericTreeView(moduleDefinition, calibrationMode == CALIBRATION_MODE.CM_OFFLINE, showProperTableForCP, treeViewType);
            _genericTreeView.OnDataModified += _genericTreeView_OnDataModified;
            _genericTreeView.OnInvalidDataAddedRemoved += _genericTreeView_OnInvalidDataAddedRemoved;
            _genericTreeView.OnModuleDisplayConfigModified += _genericTreeView_OnModuleDisplayConfigModified;
        }

        #endregion Constructor

        #region Event Handler
        /// <summary>
        /// Writes the tree view's changed display configuration back through the definitions
        /// manager, which must be non-null by the time the tree view raises this event.
        /// </summary>
        private void _genericTreeView_OnModuleDisplayConfigModified(UtilityLib.ModuleDefinitionNS.IModuleDefinition moduleDefinition)
        {
            _definitionsManager.SetModuleDefinition(moduleDefinition);
        }

        /// <summary>
        /// Mirrors the tree view's own tracking of invalid entries, so the flag can be cleared
        /// without a new payload update.
        /// </summary>
        private void _genericTreeView_OnInvalidDataAddedRemoved(bool isInvalidDataPresent)
        {
            _isInvalidDataPresent = isInvalidDataPresent;
        }

        void _genericTreeView_OnDataModified()
        {
            // Set before the payload is read, so the view reports unsaved data even if the read
            // below fails and no event is raised.
            _isDataModified = true;
            Dictionary<uint, byte[]> data;
            var result = GetPayloadFromView(out data);
            // The event is skipped when the payload read returns any code other than SUCCESS.
            if (result.Code == FeaturePlugin.FPResult.ERROR_CODE.SUCCESS)
            {
                if (OnCalibrationDataModified != null)
                {
                    OnCalibrationDataModified(this, data);
                }
            }
        }
        #endregion Event Handler
    }
}
