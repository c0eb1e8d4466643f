/*
 * Builds the calibration views for IIR modules and supplies the batch-copy routine for the
 * multichannel IIR module. GetCalibrationView lets the base class build the standard views, then
 * adds a "Spec View" tab whose controller depends on the module ID. For the multichannel module it
 * may first rewrite the XML parameter definitions, when the module definition caps the enable
 * parameter at 32. GetBatchCopyFunctionPointer gives the base class CopyModuleData only for that
 * module, and CopyModuleData merges a source payload into a destination payload by matching
 * channel-type bytes. The logger, utility instance and module info list come from the base class.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.Linq;
using System.Xml;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using IModuleInfo = obviro.mm.avt.FeaturePluginHost.IModuleInfo;
namespace obviro.mm.avt.IIRFeaturePlugin.CalibrationView
{
    internal class FPCalibrationView : BaseFPCalibrationView
    {
        /// <summary>
        /// Tab title used for the spec view in both the multichannel and the plain branch.
        /// </summary>
        private const string SPEC_VIEW_TAB_HEADER = "Spec View";
        internal FPCalibrationView(ReadOnlyCollection<IModuleInfo> moduleInfoList)
            : base(moduleInfoList, Properties.Resources.InterfaceDefinitions)
        {
            // Assigned after base(...) runs, so these four parameter IDs replace whatever the
            // inherited _checkBoxEnablePIds held.
            _checkBoxEnablePIds = new List<uint>() { 0x10E00, 0x10203, 0x10C42, 0x10C03 };//  Enable, Enable, Enable, Enable                
        }

        /// <summary>
        /// Returns the base result unless a spec view is built, in which case the controller's
        /// UpdatePayloadToView result is returned. calViewHolder is null only on the missing-MODULE
        /// error path.
        /// </summary>
        protected override FPResult GetCalibrationView(ICalViewDataContext context, IFeaturePluginHost featurePluginHost, Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, out ICalViewsHolder calViewHolder)
        {
            uint? MIDVersion = null;
            // The MODULE index is required both to read the version and to choose the controller;
            // without it no views are built at all.
            if (!indices.ContainsKey(CALTABLE_INDEX.MODULE))
            {
                _logger.Log(LogMsgTypes.Error, this.GetType().Name, "Could Not Find Index for Type Module in indices Dictionary");
                calViewHolder = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INDICE_COMBINATION, "Could Not Find Index for Type Module in indices Dictionary");
            }
            Dictionary<uint, byte[]> payload;
            // payload maps each parameter ID to its raw bytes. It feeds version detection, the XML
            // definition lookup and the spec view.
            moduleData.GetAllPIDData(out payload);

            Dictionary<uint, string> suppportChTypes = null;
            featurePluginHost.hDefinitionsManager.GetSupportedChannelTypes(out suppportChTypes);

            // MIDVersion starts null, so the version is always read from the payload here. If that
            // fails, only the base views are returned, with no spec tab.
            if (MIDVersion == null)
            {
                uint moduleVersion;
                bool bRet = base.GetMIDVersion(context.Mode, indices[CALTABLE_INDEX.MODULE], payload, out moduleVersion);
                if (bRet)
                {
                    MIDVersion = moduleVersion;
                }
                else
                {
                    _logger.Log(LogMsgTypes.Warning, GetType().Name, "Unable to determine the Module Version from Payload", new string[] { _mainLogControlId });
                    return base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);
                }
            }
            // The spec tab is added only when the base views were built successfully. Otherwise
            // the base error result is passed straight back.
            FPResult result = base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);
            if (result.Code == FPResult.ERROR_CODE.SUCCESS)
            {
                uint nModuleDeviceID = indices[CALTABLE_INDEX.MODULE];
                if (nModuleDeviceID == Model.Constants.MID_AUDIO_MULTICHAN_IIR)
                {
                    try
                    {
                        // May return cloned definitions with their limits raised to 32 (see
                        // GetInterfaceIdToXmlDefMapForMCIIRModule). Only the multichannel
                        // controller also receives the supported channel types.
                        Dictionary<uint, XmlNode> PIdToNodeMap = GetInterfaceIdToXmlDefMapForMCIIRModule(featurePluginHost, context.Mode, nModuleDeviceID, MIDVersion, payload);
                        MultiChannelIIRSpecViewController specViewControllerObj = new MultiChannelIIRSpecViewController(_utilsInstance, PIdToNodeMap, calViewHolder, context.Mode, indices, _moduleInfosList, suppportChTypes);

                        byte[] persistDataBuffer = null;
                        moduleData.GetCalViewUIPersistData(out persistDataBuffer);
                        List<uint> pidsToSkipbatching = new List<uint>();

                        // The payload is pushed into the view before InitializeUIData, which also
                        // receives any previously saved UI state.
                        result = specViewControllerObj.UpdatePayloadToView(payload);
                        bool initDone = specViewControllerObj.InitializeUIData(pidsToSkipbatching, persistDataBuffer);
                        // When initialization reports false, the controller's current UI state is
                        // read back and saved on the module data. This lets a later call pass it
                        // in as persistDataBuffer.
                        if (false == initDone)
                        {
                            specViewControllerObj.GetUIPersistData(out persistDataBuffer);
                            moduleData.SetCalViewUIPersistData(persistDataBuffer);
                        }
                        calViewHolder.AddView(specViewControllerObj, SPEC_VIEW_TAB_HEADER);
                    }
                    catch (Exception e)
                    {
                        // Any exception while building the multichannel spec view is only logged
                        // as a warning. The base views are still returned, and result keeps its
                        // last assigned value.
                        _logger.Log(LogMsgTypes.Warning, "MCHAN_IIR_FEATURE_PLUGIN", "Unable to load spec view due to Exception = " + e.Message + " StackTrace =\n" + e.StackTrace);
                    }
                }
                else
                {
                    // Non-multichannel modules use the base definition map unchanged and have no
                    // exception handling here.
                    Dictionary<uint, XmlNode> PIdToNodeMap = base.GetInterfaceIdToXmlDefMap(context.Mode, nModuleDeviceID, MIDVersion, payload);
                    SpecViewController specViewControllerObj = new SpecViewController(_utilsInstance, PIdToNodeMap, calViewHolder, context.Mode, indices, _moduleInfosList);
                    result = specViewControllerObj.UpdatePayloadToView(payload);
                    calViewHolder.AddView(specViewControllerObj, SPEC_VIEW_TAB_HEADER);
                }
            }
            return result;
        }
        /// <summary>
        /// A batch-copy delegate exists only for the multichannel IIR module. For every other
        /// module ID null is returned.
        /// </summary>
        protected override CopyModuleDataDelegate GetBatchCopyFunctionPointer(CALIBRATION_MODE mode, uint moduleID)
        {
            if (moduleID == Model.Constants.MID_AUDIO_MULTICHAN_IIR)
            {
                return new CopyModuleDataDelegate(CopyModuleData);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Merges srcPayload into dstPayload for one parameter and may replace dstPayload with a
        /// new array. errorMesg is set only when no channel matched, not on the length-mismatch
        /// path below.
        /// </summary>
        private bool CopyModuleData(IBatchcopyMetaInfo metaInfo, byte[] srcPayload, ref byte[] dstPayload, ref string errorMesg)
        {
            bool bRet = false;
            bool bValidSelection = false;
            uint nDstModuleId = metaInfo.DestinationIndices[CALTABLE_INDEX.MODULE];
            // When the destination is not the multichannel module, the bytes are copied verbatim,
            // and only if both payloads have the same length.
            if (nDstModuleId != Model.Constants.MID_AUDIO_MULTICHAN_IIR)
            {
                if (dstPayload.Length == srcPayload.Length)
                {
                    System.Buffer.BlockCopy(srcPayload, 0, dstPayload, 0, srcPayload.Length);
                    return true;
                }
                else
                {
                    return false;
                }
            }

            uint nDstInterfaceId = metaInfo.DestinationIndices[CALTABLE_INDEX.PARAM];
            // Only the three multichannel parameters below are merged. For any other parameter ID
            // bRet stays false and the no-match message is set.
            switch (nDstInterfaceId)
            {
                case Model.Constants.PID_AUDIO_MULTICHAN_IIR_ENABLE:
                case Model.Constants.PID_AUDIO_MULTICHAN_IIR_PREGAIN:
                    {
                        // The payload starts with a 4-byte channel count. Only that many source
                        // chunks are considered in the merge, even if more follow.
                        int nSrcNumberOfChannels = System.BitConverter.ToInt32(srcPayload, 0);
                        List<byte> srcChTypeListAvailable = new List<byte>();
                        List<byte[]> srcChTypeParamListAvailable = new List<byte[]>();

                        List<byte> dstChTypeListAvailable = new List<byte>();
                        List<byte[]> dstChTypeParamListAvailable = new List<byte[]>();

                        int index = sizeof(int);

                        // Enable and pregain chunks are a fixed 8 bytes: one channel-type byte
                        // followed by 7 parameter bytes. A 20-byte payload thus holds the count
                        // plus two chunks at offsets 4 and 12.
                        int SrcChunkSize = 8;
                        byte[] srcData = new byte[SrcChunkSize];

                        // The destination is walked separately because it may hold a different
                        // number of chunks than the source.
                        while (index < srcPayload.Length)
                        {
                            System.Buffer.BlockCopy(srcPayload, index, srcData, 0, SrcChunkSize);
                            srcChTypeListAvailable.Add(srcData[0]);

                            byte[] filterParams = new byte[SrcChunkSize - sizeof(byte)];
                            System.Buffer.BlockCopy(srcData, sizeof(byte), filterParams, 0, SrcChunkSize - sizeof(byte));
                            srcChTypeParamListAvailable.Add(filterParams);

                            index += SrcChunkSize;
                        }

                        index = sizeof(int);
                        while (index < dstPayload.Length)
                        {
                            System.Buffer.BlockCopy(dstPayload, index, srcData, 0, SrcChunkSize);
                            dstChTypeListAvailable.Add(srcData[0]);

                            byte[] filterDstParams = new byte[SrcChunkSize - sizeof(byte)];
                            System.Buffer.BlockCopy(srcData, sizeof(byte), filterDstParams, 0, SrcChunkSize - sizeof(byte));
                            dstChTypeParamListAvailable.Add(filterDstParams);

                            index += SrcChunkSize;
                        }

                        // A source chunk with type 0 is skipped. Otherwise its parameters
                        // overwrite the first destination chunk of the same type. Example: source
                        // types [1,3] and destination types [3,5,1] give destination chunk 0 the
                        // source chunk 1 parameters and chunk 2 the chunk 0 parameters, while
                        // chunk 1 keeps its own.
                        for (int src = 0; src < nSrcNumberOfChannels; src++)
                        {
                            if (srcChTypeListAvailable[src] != 0)
                            {
                                if (dstChTypeListAvailable.Contains(srcChTypeListAvailable[src]))
                                {
                                    // IndexOf picks the first match, so if the destination repeats
                                    // a type, only its first chunk is updated.
                                    dstChTypeParamListAvailable[dstChTypeListAvailable.IndexOf(srcChTypeListAvailable[src])] = srcChTypeParamListAvailable[src];
                                    bValidSelection = true;
                                }
                            }
                        }
                        List<byte> temp = new List<byte>();
                        // The rebuilt payload keeps the destination's own channel count and chunk
                        // order. Only parameter bytes taken from matching source chunks differ.
                        int totalChCount = BitConverter.ToInt32(dstPayload, 0);
                        temp.AddRange(BitConverter.GetBytes(totalChCount));
                        for (int dst = 0; dst < dstChTypeParamListAvailable.Count; dst++)
                        {
                            temp.Add(dstChTypeListAvailable[dst]);
                            temp.AddRange(dstChTypeParamListAvailable[dst]);
                        }

                        // The caller receives a new array through the ref parameter rather than
                        // having the original destination buffer changed in place.
                        dstPayload = null;
                        dstPayload = temp.ToArray();
                        bRet = true;
                    }
                    break;
                // Config chunks vary in size, so each chunk's length is read from its own header
                // before it is copied.
                case Model.Constants.PID_AUDIO_MULTICHAN_IIR_CONFIG_PARAM:
                    {
                        int nSrcNumberOfChannels = System.BitConverter.ToInt32(srcPayload, 0);
                        List<byte> srcChTypeListAvailable = new List<byte>();
                        List<byte[]> srcChTypeParamListAvailable = new List<byte[]>();

                        List<byte> dstChTypeListAvailable = new List<byte>();
                        List<byte[]> dstChTypeParamListAvailable = new List<byte[]>();

                        int index = sizeof(int);

                        while (index < srcPayload.Length)
                        {
                            // The chunk header is two Int16 values, and the biquad count is the
                            // second one, at chunk offset 2.
                            int biquadCountOffset = index + sizeof(Int16);
                            Int16 biquadCount = BitConverter.ToInt16(srcPayload, biquadCountOffset);
                            int Chunkpadbits = 0;
                            // An odd count adds 2 pad bytes so the chunk length stays a multiple
                            // of four. Example: count 3 gives 2+2+66+2 = 72 bytes, and count 2
                            // gives 2+2+44 = 48.
                            if (biquadCount % 2 != 0)
                            {
                                Chunkpadbits = sizeof(Int16);
                            }
                            int SrcChunkSize = sizeof(Int16) + sizeof(Int16) + (biquadCount * 22) + Chunkpadbits;
                            byte[] srcData = new byte[SrcChunkSize];

                            System.Buffer.BlockCopy(srcPayload, index, srcData, 0, SrcChunkSize);
                            srcChTypeListAvailable.Add(srcData[0]);

                            // These parameter bytes include the biquad count. A matched
                            // destination chunk therefore takes on the source chunk's length, and
                            // the rebuilt payload can change size.
                            byte[] filterParams = new byte[SrcChunkSize - sizeof(byte)];
                            System.Buffer.BlockCopy(srcData, sizeof(byte), filterParams, 0, SrcChunkSize - sizeof(byte));
                            srcChTypeParamListAvailable.Add(filterParams);
                            index += SrcChunkSize;
                        }

                        index = sizeof(int);
                        while (index < dstPayload.Length)
                        {
                            int biquadCountOffset = index + sizeof(Int16);
                            Int16 biquadCount = BitConverter.ToInt16(dstPayload, biquadCountOffset);
                            int Chunkpadbits = 0;
                            if (biquadCount % 2 != 0)
                            {
                                Chunkpadbits = sizeof(Int16);
                            }
                            int SrcChunkSize = sizeof(Int16) + sizeof(Int16) + (biquadCount * 22) + Chunkpadbits;
                            byte[] srcData = new byte[SrcChunkSize];

                            System.Buffer.BlockCopy(dstPayload, index, srcData, 0, SrcChunkSize);
                            dstChTypeListAvailable.Add(srcData[0]);

                            byte[] filterParams = new byte[SrcChunkSize - sizeof(byte)];
                            System.Buffer.BlockCopy(srcData, sizeof(byte), filterParams, 0, SrcChunkSize - sizeof(byte));
                            dstChTypeParamListAvailable.Add(filterParams);
                            index += SrcChunkSize;
                        }

                        // Same matching rule as the enable and pregain case: type 0 is skipped and
                        // the first equal destination type is overwritten.
                        for (int src = 0; src < nSrcNumberOfChannels; src++)
                        {
                            if (srcChTypeListAvailable[src] != 0)
                            {
                                if (dstChTypeListAvailable.Contains(srcChTypeListAvailable[src]))
                                {
                                    dstChTypeParamListAvailable[dstChTypeListAvailable.IndexOf(srcChTypeListAvailable[src])] = srcChTypeParamListAvailable[src];
                                    bValidSelection = true;
                                }
                            }
                        }
                        List<byte> temp = new List<byte>();
                        int totalChCount = BitConverter.ToInt32(dstPayload, 0);
                        temp.AddRange(BitConverter.GetBytes(totalChCount));
                        for (int dst = 0; dst < dstChTypeParamListAvailable.Count; dst++)
                        {
                            temp.Add(dstChTypeListAvailable[dst]);
                            temp.AddRange(dstChTypeParamListAvailable[dst]);
                        }
                        dstPayload = null;
                        dstPayload = temp.ToArray();
                        // bRet becomes true even if nothing matched, so a merged parameter can
                        // return true while errorMesg carries the message below.
                        bRet = true;
                    }
                    break;
            }
            // Set whenever no source chunk found a matching destination type, and also for
            // parameters outside the three merged ones.
            if (false == bValidSelection)
            {
                errorMesg = "Could not copy data. Either the source channel types contains zeros or the channel types did not match";
                if (metaInfo.DestinationIndices.ContainsKey(CALTABLE_INDEX.DEVICE))
                {
                    uint nDeviceID = metaInfo.DestinationIndices[CALTABLE_INDEX.DEVICE];
                    // The device ID is appended as eight hex digits, for example 0x1A becomes
                    // "0x0000001A".
                    errorMesg = errorMesg + " for device ID: 0x" + nDeviceID.ToString("X8");
                }
            }
            return bRet;
        }

        /// <summary>
        /// Returns the base definition map unless the module definition sets the enable parameter's
        /// maximum to 32. In that case the three multichannel entries are replaced with adjusted
        /// copies.
        /// </summary>
        private Dictionary<uint, XmlNode> GetInterfaceIdToXmlDefMapForMCIIRModule(IFeaturePluginHost featurePluginHost, CALIBRATION_MODE calMode, uint moduleId, uint? MIDVersion, Dictionary<uint, byte[]> PID_DataMap)
        {
            List<uint> invalidPIdToSkip;
            Dictionary<uint, XmlNode> PIdToNodeMap = base.GetInterfaceIdToXmlDefMap(calMode, moduleId, MIDVersion, PID_DataMap, out invalidPIdToSkip);
            IModuleDefinition modDef;
            // If the module definition cannot be fetched, or the enable parameter or its first
            // element is absent, the base map is returned unchanged.
            if (featurePluginHost.hDefinitionsManager.GetModuleDefinition(moduleId, out modDef).Code == FPResult.ERROR_CODE.SUCCESS && modDef != null)
            {
                var paramDef = modDef.ParamDefinitions.FirstOrDefault(item => item.ParamId == Model.Constants.PID_AUDIO_MULTICHAN_IIR_ENABLE);
                if (paramDef != null)
                {
                    var configElem = paramDef.ElementsList.FirstOrDefault() as IConfigElement;
                    // Only a maximum that converts to exactly 32 triggers the rewrite. Any other
                    // value leaves the definitions as they are.
                    if (configElem != null && ConverterUtils.ConvertIDStrToInt32(configElem.GetMaxValue()) == 32)
                    {
                        Dictionary<uint, XmlNode> newPIdToNodeMap = new Dictionary<uint, XmlNode>();
                        foreach (uint PId in PIdToNodeMap.Keys)
                        {
                            if (PId == Model.Constants.PID_AUDIO_MULTICHAN_IIR_ENABLE || PId == Model.Constants.PID_AUDIO_MULTICHAN_IIR_PREGAIN || PId == Model.Constants.PID_AUDIO_MULTICHAN_IIR_CONFIG_PARAM)
                            {
                                // Each node is cloned before editing, so nodes held by the base
                                // map are not modified. A node lacking the expected children or
                                // attributes throws, which the caller's catch turns into a
                                // warning.
                                XmlNode xmlNode = PIdToNodeMap[PId].Clone();
                                xmlNode.ChildNodes.Item(0).Attributes["max"].Value = "32";
                                // Enable and pregain also get their second child's length set to
                                // 32, while the config parameter only has its first child's max
                                // raised.
                                if (PId == Model.Constants.PID_AUDIO_MULTICHAN_IIR_ENABLE || PId == Model.Constants.PID_AUDIO_MULTICHAN_IIR_PREGAIN)
                                {
                                    xmlNode.ChildNodes.Item(1).Attributes["length"].Value = "32";
                                }
                                newPIdToNodeMap.Add(PId, xmlNode);
                            }
                            else
                            {
                                // All other entries share the same node objects as the base map.
                                newPIdToNodeMap.Add(PId, PIdToNodeMap[PId]);
                            }
                        }
                        return newPIdToNodeMap;
                    }
                }
            }
            return PIdToNodeMap;
        }
    }
}
