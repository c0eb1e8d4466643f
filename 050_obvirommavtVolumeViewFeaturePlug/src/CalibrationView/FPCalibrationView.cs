/*
 * Builds the calibration view control for volume module data and hands any other data to the base
 * class. It reads the module id from the indices, pulls every payload group from the module data
 * and merges the interface XML definitions found for each group. The first group also fixes the
 * version used for all later groups; if that version can't be read, the base view is used instead.
 * The two multichannel MIDs then get a spec view built from the host's supported channel types,
 * and every other MID gets a CalViewController fed the merged definitions and all payloads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;

using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;

namespace obviro.mm.avt.VolumeViewFeaturePlugin.CalibrationView
{
    class FPCalibrationView : BaseFPCalibrationView
    {
        private const string SPEC_VIEW_TAB_HEADER = "Spec View";

        /// <summary>
        /// Passes the module list and the plugin's embedded interface definitions resource to the
        /// base class.
        /// </summary>
        internal FPCalibrationView(ReadOnlyCollection<IModuleInfo> moduleInfoList)
            : base(moduleInfoList, VolumeViewFeaturePlugin.Properties.Resources.InterfaceDefinitions)
        {

        }

        public override FPResult GetCalibrationView(ICalViewDataContext datacontext,
            IFeaturePluginHost featurePluginHost, Dictionary<CALTABLE_INDEX, uint> indices,
            IModuleData moduleData, out ICalViewControl CalViewControl)
        {
            // Only IVolumeModuleData is handled here; every other kind of data falls through to
            // the base implementation.
            if (moduleData is IVolumeModuleData)
            {
                // The module index is required; without it the result is an INVALID_INPUT_DATA
                // error and a null control.
                if (!indices.ContainsKey(CALTABLE_INDEX.MODULE))
                {
                    _logger.Log(LogMsgTypes.Error, GetType().Name, "Could Not Find Index for Type Module in indices Dictionary");
                    CalViewControl = null;
                    return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA,
                        "Could Not Find Index for Type Module in indices Dictionary");
                }

                uint moduleId = indices[CALTABLE_INDEX.MODULE];

                IVolumeModuleData voluemModData = moduleData as IVolumeModuleData;
                Dictionary<uint, Dictionary<uint, byte[]>> dictModIdToModPayloadDict;
                voluemModData.GetAllPIDData(out dictModIdToModPayloadDict);

                // Version stays null until the first group is read, then is reused;
                // attributeIdListToDisableEdit is overwritten on every pass, so the last group's
                // list reaches the controllers.
                uint? version = null;
                List<uint> attributeIdListToDisableEdit = null;
                Dictionary<uint, XmlNode> interfaceIdToXmlDefinitionMap = new Dictionary<uint, XmlNode>();
                // If there are no groups, the loop is skipped: the version is never read, the
                // edit-disable list stays null and the definition map stays empty.
                foreach (uint modId in dictModIdToModPayloadDict.Keys)
                {
                    Dictionary<uint, byte[]> dictPIDToPayloadMap = dictModIdToModPayloadDict[modId];

                    if (!version.HasValue)
                    {
                        uint midVersion;
                        bool success = GetMIDVersion(datacontext.Mode, moduleId, dictPIDToPayloadMap, out midVersion);
                        // An unreadable version gives only a warning and defers to the base view
                        // instead of failing.
                        if (!success)
                        {
                            _logger.Log(LogMsgTypes.Warning, this.GetType().Name, "Unable to determine the Module Version from Payload");
                            return base.GetCalibrationView(datacontext, featurePluginHost, indices,
                                moduleData, out CalViewControl);
                        }
                        version = midVersion;
                    }

                    Dictionary<uint, XmlNode> tempDict = GetInterfaceIdToXmlDefMap(datacontext.Mode, moduleId,
                        version, dictPIDToPayloadMap, out attributeIdListToDisableEdit);
                    // A null map means the MID has no definition in this plugin, so processing
                    // stops with UNSUPPORTED_MID.
                    if (tempDict == null)
                    {
                        CalViewControl = null;
                        return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_MID,
                            "Could not find MID Definition in the FeaturePlugin");
                    }

                    // The first definition seen for an interface id wins; for example, groups with
                    // ids {1,2} then {2,3} give 1, 2, 3, with 2 taken from the first group.
                    foreach (uint interfaceId in tempDict.Keys)
                    {
                        if (!interfaceIdToXmlDefinitionMap.ContainsKey(interfaceId))
                        {
                            interfaceIdToXmlDefinitionMap.Add(interfaceId, tempDict[interfaceId]);
                        }
                    }
                }

                // Multichannel MIDs do not use the merged interface map; their view comes only
                // from the host's channel types and the edit-disable list.
                if (moduleId == Constants.AUDIO_VOLUME_MULTICHAN_MID || moduleId == Constants.AUDIO_VOLUME_MULTICHAN_MID_V2)
                {
                    Dictionary<uint, string> supportedChannels;
                    if (featurePluginHost.hDefinitionsManager.GetSupportedChannelTypes(out supportedChannels).Code == FPResult.ERROR_CODE.SUCCESS)
                    {
                        CalViewControl = new MultiChannelSpecViewController(supportedChannels, attributeIdListToDisableEdit);
                        // The view is created empty and filled from the module data before it is
                        // returned.
                        CalViewControl.UpdatePayloadToView(moduleData);
                        return new FPResult();
                    }
                    else
                    {
                        CalViewControl = null;
                        return null;
                    }
                }
                else
                {
                    CalViewController calViewController = new CalViewController(_utilsInstance,
                        _interfaceDefDb, indices, datacontext.Mode, interfaceIdToXmlDefinitionMap, attributeIdListToDisableEdit);
                    // The controller's status is returned together with the control, so callers
                    // get the control even when loading the payload fails.
                    FPResult calbiviewControllerStatus = calViewController.UpdatePayloadToView(interfaceIdToXmlDefinitionMap, dictModIdToModPayloadDict);

                    CalViewControl = calViewController;
                    return calbiviewControllerStatus;
                }
            }
            else
            {
                return base.GetCalibrationView(datacontext, featurePluginHost, indices, moduleData, out CalViewControl);
            }
        }
    }
}
