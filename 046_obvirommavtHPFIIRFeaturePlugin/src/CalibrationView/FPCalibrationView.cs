/*
 * Supplies a custom calibration view and batch-copy routine for the Rx and Tx voice high-pass
 * filter modules, and hands every other module to the base view. GetCalibrationView checks the
 * module index, reads all parameter payloads, resolves the module version, and builds a Spec View
 * tab from the XML interface definitions before loading the payload into it.
 * GetBatchCopyFunctionPointer returns CopyModuleData for the same two modules. When the IIR
 * parameter is copied between entries, that method works out the cutoff frequency from the source
 * coefficients at the source rate and regenerates coefficients for the destination rate, using the
 * coefficient model obtained in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.GenericControls;
using obviro.mm.avt.Diagnostics.Logging;
using System.Xml;
using obviro.mm.avt.HPF_IIR_FeaturePlugin.Model;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Windows.Forms;
using obviro.mm.avt.HPF_IIR_FeaturePlugin.Properties;

namespace obviro.mm.avt.HPF_IIR_FeaturePlugin.CalibrationView
{
    /// <summary>
    /// FeaturePlugin Calibration View Class
    /// </summary>
    class FPCalibrationView : BaseFPCalibrationView
    {
        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="moduleInfoList">List of modules that are instantiated in the current business case.
        /// This parameter will be useful in determining if certain modules are available in the current use case.
        /// e.g In EC usecase if the current module is RX_EC Tx_EC will also be available in the feature list.
        /// </param>
        internal FPCalibrationView(ReadOnlyCollection<IModuleInfo> moduleInfoList)
            :base(moduleInfoList, Properties.Resources.InterfaceDefinitions)
        {
                // Fills the inherited checkbox-enable parameter ID list with two IDs when the view
                // object is created, before any view is requested.
                _checkBoxEnablePIds = new List<uint> { 0x00010E00, 0x00010C3E };
                // Keeps the shared coefficient model that CopyModuleData uses to turn source
                // coefficients into a cutoff frequency and back into coefficients.
                _voiceHPFCoeffsModel = VoiceHPFCoeffsModel.GetInstance();
        }

        /// <summary>
        /// Spec View Tab Header string
        /// </summary>
        private const string SPEC_VIEW_TAB_HEADER = "Spec View";

        /// <summary>
        /// Instance of the VoiceHPFCoeffsModel
        /// </summary>
        private VoiceHPFCoeffsModel _voiceHPFCoeffsModel;

        /// <summary>
        /// Only these two module IDs get the Spec View tab and version lookup; any other ID falls
        /// through to the base implementation at the end of GetCalibrationView.
        /// </summary>
        private List<uint> _specViewSupportedMIDS = new List<uint>() { Constants.MID_RX_VOICE_HPF, Constants.MID_TX_VOICE_HPF };

        /// <summary>
        /// Returns the Calibration view object given the set of Index values for the CAL Mode Instance.
        /// </summary>
        /// <param name="context">PA PBE Context</param>
        /// <param name="featurePluginHost">FPH object.</param>
        /// <param name="indices">Dictionary holding the Index values for the current Mode Instance.</param>
        /// <param name="moduleData">Module Payload data.</param>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">A specified
        /// index type key is not found in the provided indices.</exception>
        /// <param name="calViewHolder">Calibration view object.</param>
        /// <returns></returns>
       protected override FPResult GetCalibrationView(ICalViewDataContext context, IFeaturePluginHost featurePluginHost, 
           Dictionary<CALTABLE_INDEX, UInt32> indices, IModuleData moduleData, out ICalViewsHolder calViewHolder)
        {
            // Starts as null, so the version lookup below always runs for supported modules.
            uint? midVersion = null;
            // A missing module index returns an error result with a null holder instead of letting
            // the dictionary lookup throw KeyNotFoundException.
            if (!indices.ContainsKey(CALTABLE_INDEX.MODULE))
            {
                _logger.Log(LogMsgTypes.Error, GetType().Name,
                           "Could Not Find Index for Type Module in indices Dictionary");

                calViewHolder = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR,
                    FPResult.ERROR_CODE.UNSUPPORTED_MID,
                    "Could Not Find Index for Type Module in indices Dictionary");
            }

            uint moduleID = indices[CALTABLE_INDEX.MODULE];

            if (_specViewSupportedMIDS.Contains(moduleID))
            {
                Dictionary<uint, byte[]> pidToPayloadMapping;
                // All payloads are read once and reused, both for version detection and for
                // choosing the interface definitions.
                moduleData.GetAllPIDData(out pidToPayloadMapping);

                if(midVersion == null)
                {
                    uint version;
                    // The version is read from the payloads for this mode and module; if that
                    // fails, the custom view cannot pick definitions.
                    bool isSuccess = GetMIDVersion(context.Mode, indices[CALTABLE_INDEX.MODULE], pidToPayloadMapping, out version);
                    if (isSuccess)
                    {
                        midVersion = version;
                    }
                    else
                    {
                        //Unable to determine MID version
                        _logger.Log(LogMsgTypes.Warning, GetType().Name,
                            "Unable to determine the Module Version from Payload",
                             _mainLogControlId);

                        // Without a version the base view is built instead, and its result and
                        // holder go straight back to the caller.
                        FPResult result = base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);

                        return result;
                    }
                   
                }


                // For the two supported modules this is CopyModuleData, so the holder can
                // re-derive coefficients when entries are batch copied.
                CopyModuleDataDelegate CopyByBatchCmdMethod = GetBatchCopyFunctionPointer(context.Mode, moduleID);
                // Filled by the next call with the order in which interface IDs are shown in the
                // holder.
                List<uint> interfaceIdsSequence = null;
                Dictionary<uint, XmlNode> idToxmlDefinitionMap = GetInterfaceIdToXmlDefMap(context.Mode,
                    moduleID, midVersion, pidToPayloadMapping,out interfaceIdsSequence);

                // A null map means no definition matches this mode, module and version, so an
                // error with a null holder is returned.
                if (idToxmlDefinitionMap == null)
                {
                    calViewHolder = null;
                    return new FPResult(FPResult.RESULT_TYPE.ERROR,
                        FPResult.ERROR_CODE.UNSUPPORTED_MID,
                        "Could not find MID Definition in the FeaturePlugin");
                }

                String moduleName = GetModuleName(moduleID, null);
                calViewHolder = new CalViewsHolder(moduleName, interfaceIdsSequence, CopyByBatchCmdMethod);
                SpecViewController specViewController = new SpecViewController(_utilsInstance, idToxmlDefinitionMap,
                    calViewHolder, context.Mode, moduleName, indices, _moduleInfosList);

                // The Spec View is the only tab added here.
                calViewHolder.AddView(specViewController, SPEC_VIEW_TAB_HEADER);

                // The payload is pushed into the view after it is attached, and that update's
                // result is what the caller gets, even though the holder is already built.
                FPResult jsonViewResult = calViewHolder.UpdatePayloadToView(moduleData);

                return jsonViewResult;
            }

            return base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);
        }

        /// <summary>
        /// Gets the custom batch command copy function pointer for the specified mode and 
        /// module. Check the API Headers for further information on expected behavior.
        /// </summary>
        /// <param name="mode">PA/PBE/PCM</param>
        /// <param name="moduleId">Module ID</param>
        /// <returns>Batch Command Copy Delegate Reference</returns>
        protected override CopyModuleDataDelegate GetBatchCopyFunctionPointer(CALIBRATION_MODE mode, uint moduleId)
        {
            // Modules other than the two voice high-pass filters get a null delegate.
            if(moduleId == Constants.MID_RX_VOICE_HPF || moduleId == Constants.MID_TX_VOICE_HPF)
            {
                return CopyModuleData;
            }

                return null;
        }

        /// <summary>
        /// Function to Copy Module data.
        /// </summary>
        /// <param name="metaInfo">Metadata information.</param>
        /// <param name="srcPayload">Source Payload.</param>
        /// <param name="dstPayload">Destination Payload.</param>
        /// <param name="errorMesg">Error Message.</param>
        /// <returns>Status of the Module Data Copy Procedure.</returns>
        bool CopyModuleData(IBatchcopyMetaInfo metaInfo, byte[] srcPayload, 
            ref byte[] dstPayload, ref string errorMesg)
        {

            // Both indices are read without a key check, so a destination lacking the module or
            // parameter index throws KeyNotFoundException.
            uint moduleID = metaInfo.DestinationIndices[CALTABLE_INDEX.MODULE];
            uint configId = metaInfo.DestinationIndices[CALTABLE_INDEX.PARAM];

            if (moduleID == Constants.MID_RX_VOICE_HPF || moduleID == Constants.MID_TX_VOICE_HPF)
            {
                // Only the IIR parameter of these modules is rebuilt; every other parameter goes
                // to the plain copy at the end.
                if (configId == Constants.PID_VOICE_IIR_PARAM)
                {
                    // 8000 is used for either side when none of the rate-bearing indices below is
                    // present.
                    uint sourceSamplingRateInBitsPerSample = 8000;
                    uint destinationSamplingRateInBitsPerSample = 8000;

                    // Priority is a direction-specific rate matching the destination device
                    // direction, then a rate derived from voice bandwidth, then the generic rate;
                    // the source side also checks the destination device's direction.
                    if (metaInfo.SourceIndices.ContainsKey(CALTABLE_INDEX.SAMPLERATE_RX) && 
                        metaInfo.DestinationDeviceProperties.Direction == Direction.RX)
                        sourceSamplingRateInBitsPerSample = metaInfo.SourceIndices[CALTABLE_INDEX.SAMPLERATE_RX];
                    else if (metaInfo.SourceIndices.ContainsKey(CALTABLE_INDEX.SAMPLERATE_TX) && 
                        metaInfo.DestinationDeviceProperties.Direction == Direction.TX)
                        sourceSamplingRateInBitsPerSample = metaInfo.SourceIndices[CALTABLE_INDEX.SAMPLERATE_TX];
                    else if (metaInfo.SourceIndices.ContainsKey(CALTABLE_INDEX.VOICE_BANDWIDTH))
                        sourceSamplingRateInBitsPerSample = 
                            Model.Utils.GetVoiceSampleRateBasedOnVoiceBandWidth(metaInfo.SourceIndices[CALTABLE_INDEX.VOICE_BANDWIDTH]);
                    else if (metaInfo.SourceIndices.ContainsKey(CALTABLE_INDEX.SAMPLERATE))
                        sourceSamplingRateInBitsPerSample = metaInfo.SourceIndices[CALTABLE_INDEX.SAMPLERATE];
                    
                    // The destination rate is chosen in the same order from the destination
                    // indices.
                    if (metaInfo.DestinationIndices.ContainsKey(CALTABLE_INDEX.SAMPLERATE_RX) && 
                        metaInfo.DestinationDeviceProperties.Direction == Direction.RX)
                        destinationSamplingRateInBitsPerSample = metaInfo.DestinationIndices[CALTABLE_INDEX.SAMPLERATE_RX];
                    else if (metaInfo.DestinationIndices.ContainsKey(CALTABLE_INDEX.SAMPLERATE_TX) && 
                        metaInfo.DestinationDeviceProperties.Direction == Direction.TX)
                        destinationSamplingRateInBitsPerSample = metaInfo.DestinationIndices[CALTABLE_INDEX.SAMPLERATE_TX];
                    else if (metaInfo.DestinationIndices.ContainsKey(CALTABLE_INDEX.VOICE_BANDWIDTH))
                        destinationSamplingRateInBitsPerSample = 
                            Model.Utils.GetVoiceSampleRateBasedOnVoiceBandWidth(metaInfo.DestinationIndices[CALTABLE_INDEX.VOICE_BANDWIDTH]);
                    else if (metaInfo.DestinationIndices.ContainsKey(CALTABLE_INDEX.SAMPLERATE))
                        destinationSamplingRateInBitsPerSample = metaInfo.DestinationIndices[CALTABLE_INDEX.SAMPLERATE];

                    // The definition is cloned so that filling it with payload values leaves the
                    // stored definition untouched for later calls.
                    XmlNode xmlNode = _interfaceDefDb.GetInterfaceDefinition(configId).Clone();
                    // Writes the source payload's values into the cloned XML so the coefficient
                    // sequence can be read back as numbers.
                    XmlParser.GetXmlInOrgFormat(_utilsInstance, xmlNode as XmlElement, srcPayload);

                    XmlNode node = xmlNode.SelectSingleNode(
                        ConverterUtils.GetXmlPath("CONFIG_ELEMENT_SEQUENCE", "name", "FilterCoeffs"));

                    List<uint> orgSequenceOrder = new List<uint>();
                    // Collects the value attribute of each SEQUENCE_ELEMENT child in document
                    // order; other child nodes are skipped.
                    foreach (XmlNode elem in node)
                    {
                        if (elem.Name == "SEQUENCE_ELEMENT")
                        {
                            orgSequenceOrder.Add(ConverterUtils.ConvertIDStrToUInt32(
                                    elem.Attributes["value"].Value));
                        }
                    }

                    // The cutoff is found at the source rate and coefficients are regenerated at
                    // the destination rate, so copying an entry from 8000 to 16000 keeps the
                    // cutoff and changes the coefficients to suit 16000.
                    uint cutOffFreq = _voiceHPFCoeffsModel.GetCutoffFreq(sourceSamplingRateInBitsPerSample, orgSequenceOrder);
                    byte[] voiceHPFCoeffs = _voiceHPFCoeffsModel.GetVoiceHPFCoeffs(cutOffFreq, destinationSamplingRateInBitsPerSample);

                    {
                        // Output has the source length: bytes 0 to 3 come from the source, then
                        // the new coefficients, then the rest of the source; for a 40-byte source
                        // and 20 coefficient bytes that is 0 to 3 source, 4 to 23 coefficients, 24
                        // to 39 source.
                        dstPayload = new byte[srcPayload.Length];
                        Buffer.BlockCopy(srcPayload, 0, dstPayload, 0, 4);
                        Buffer.BlockCopy(voiceHPFCoeffs, 0, dstPayload, 4, voiceHPFCoeffs.Length);
                        int index = 4 + voiceHPFCoeffs.Length;

                        // The new coefficients must fit within the source length after the 4-byte
                        // prefix; otherwise these copies throw.
                        Buffer.BlockCopy(srcPayload, index, dstPayload, index, srcPayload.Length - index);

                        return true;
                    }
                }
            }

            // The plain copy only happens when the destination buffer already has the source
            // length; otherwise false is returned and the destination is left unchanged.
            if (dstPayload.Length == srcPayload.Length)
            {
                Buffer.BlockCopy(srcPayload, 0, dstPayload, 0, srcPayload.Length);
                return true;
            }
            return false;
        }
    }
}
