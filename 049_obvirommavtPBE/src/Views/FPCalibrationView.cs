/*
 * Builds the calibration "Spec View" for a module on top of the base calibration view.
 * GetCalibrationView checks that the indices carry a module ID, reads the module's PID payload and
 * works out a module version. If the version cannot be found, the whole request goes back to the
 * base class. Otherwise it derives a sampling-rate string from the calibration mode and indices
 * and hands it, with the interface definitions, to a SpecViewController. That controller renders
 * the payload and restores saved UI state, and it is wrapped in a CalViewsHolder as a single tab.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.ConverterUtility;

#endregion

namespace obviro.mm.avt.PBE.Views
{
    class FPCalibrationView : BaseFPCalibrationView
    {
        #region Member Variables

        /// <summary>
        /// Tab caption under which the SpecViewController is added to the view holder.
        /// </summary>
        private const string SPEC_VIEW_TAB_HEADER = "Spec View";
        #endregion //Member Variables


        #region Private Methods

        /// <summary>
        /// Picks the sampling-rate string passed to SpecViewController. Offline mode always yields
        /// the full pipe-separated list. Online, one specific module ID uses its SAMPLERATE index
        /// or derives a rate from VOICE_BANDWIDTH. Every other module uses AFE_SAMPLERATE_RX, or
        /// the full list when that index is absent.
        /// </summary>
        private string HandleSpecialCaseForSampleRateIndex(CALIBRATION_MODE calMode, Dictionary<CALTABLE_INDEX, UInt32> indices)
        {
            string strRetVal = "";

            if (calMode != CALIBRATION_MODE.CM_OFFLINE)
            {
                // Indexing MODULE directly throws if the key is missing; GetCalibrationView checks
                // for it before calling this method.
                if (indices[CALTABLE_INDEX.MODULE] == ConverterUtils.ConvertIDStrToUInt32("0x00010EE5"))
                {
                    UInt32 samplingRateId;
                    // A missing SAMPLERATE key leaves samplingRateId at 0, so it takes the
                    // voice-bandwidth branch just as an explicit zero would.
                    indices.TryGetValue(CALTABLE_INDEX.SAMPLERATE, out samplingRateId);

                    if (samplingRateId != 0)
                    {
                        strRetVal = ConverterUtils.ConvertIDUInt32ToStr(samplingRateId);
                    }
                    else
                    {
                        UInt32 vocBandWidth;
                        // If VOICE_BANDWIDTH is also missing, vocBandWidth stays 0, which the
                        // switch maps to the default 8000.
                        indices.TryGetValue(CALTABLE_INDEX.VOICE_BANDWIDTH, out vocBandWidth);
                        strRetVal = getVoiceSampleRate(ConverterUtils.ConvertIDUInt32ToStr(vocBandWidth));
                    }
                }
                else
                {
                    UInt32 samplingRateId;
                    // Here a missing key, not a zero value, triggers the fallback; a zero that is
                    // present is converted as is.
                    if (!indices.TryGetValue(CALTABLE_INDEX.AFE_SAMPLERATE_RX, out samplingRateId))
                    {
                        strRetVal = CollectAllSamplingRatesInRTC();
                    }
                    else
                    {
                        strRetVal = ConverterUtils.ConvertIDUInt32ToStr(samplingRateId);
                    }
                }
            }
            else
            {
                // Offline mode has no per-request rate, so every rate in the list is offered.
                return CollectAllSamplingRatesInRTC();

            }

            return strRetVal;
        }


        /// <summary>
        /// Converts the bandwidth ID string back to a number, looks up its rate and returns that
        /// rate in the same ID-string form.
        /// </summary>
        private string getVoiceSampleRate(string vocBandWidth)
        {
            UInt32 samplingRate = GetVoiceSampleRateBasedOnVoiceBandWidth(ConverterUtils.ConvertIDStrToUInt32(vocBandWidth));
            string samplingRateStr = ConverterUtils.ConvertIDUInt32ToStr(samplingRate);
            return samplingRateStr;
        }

        /// <summary>
        /// This method gives Sampling Rate based on the Voice Band Width provided by User.
        /// </summary>
        /// <param name="vocBandWidth"></param>
        /// <returns></returns>
        public static UInt32 GetVoiceSampleRateBasedOnVoiceBandWidth(UInt32 vocBandWidth)
        {
            UInt32 samplingRate = 8000;

            // Codes fall into four bands. For example, 0x05 gives 16000 and 0x16 gives 32000. Any
            // unlisted code, such as 0x03, falls to the default 8000, the same as narrowband.
            switch (vocBandWidth)
            {
                case 0x01: //NB
                case 0x06: //NB
                case 0x0D: //NB
                case 0x0F: //NB
                case 0x14: //NB
                    samplingRate = 8000;
                    break;

                case 0x02: //WB
                case 0x05: //WB
                case 0x07: //WB
                case 0x0B: //WB
                case 0x0E: //WB
                case 0x10: //WB
                case 0x11: //WB
                case 0x15: //WB
                case 0x18: //WB
                    samplingRate = 16000;
                    break;

                case 0x12: //PROT
                case 0x16: //PROT
                    samplingRate = 32000;
                    break;

                case 0x13: //MISC
                case 0x17: //MISC
                    samplingRate = 48000;
                    break;

                default:
                    samplingRate = 8000;
                    break;
            }

            return samplingRate;
        }


        /// <summary>
        /// Returns a fixed list of hex ID strings joined by '|', with no separator after the last
        /// entry.
        /// </summary>
        private string CollectAllSamplingRatesInRTC()
        {
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("0x00001F40|");
            strBuilder.Append("0x00002B11|");
            strBuilder.Append("0x00002EE0|");
            strBuilder.Append("0x00003E80|");
            strBuilder.Append("0x00005622|");
            strBuilder.Append("0x00005DC0|");
            strBuilder.Append("0x00007D00|");
            strBuilder.Append("0x0000AC44|");
            strBuilder.Append("0x0000BB80|");
            strBuilder.Append("0x00017700|");
            strBuilder.Append("0x0002EE00");

            return strBuilder.ToString();
        }

        #endregion // Private Methods
        #region Constructor

        internal FPCalibrationView(ReadOnlyCollection<IModuleInfo> moduleInfoList) : base(moduleInfoList, Resources.InterfaceDefinitions)
        {
            // Replaces _checkBoxEnablePIds with these three PIDs for this plugin.
            _checkBoxEnablePIds = new List<UInt32> { 0x00010C2B, 0x0109C35A, 0x00010E00 };
        }
        #endregion // Constructor

        #region Protected methods

        protected override FPResult GetCalibrationView(ICalViewDataContext context, IFeaturePluginHost featurePluginHost,
            Dictionary<CALTABLE_INDEX, uint> indices, IModuleData moduleData, out ICalViewsHolder calViewHolder)
        {
            uint? midVersion = null;
            var fpResult = new FPResult();

            midVersion = null;
            // Without a module ID nothing can be looked up, so the caller gets an
            // INVALID_INPUT_DATA error and a null holder.
            if (!indices.ContainsKey(CALTABLE_INDEX.MODULE))
            {
                _logger.Log(LogMsgTypes.Error, GetType().Name, "Could Not Find Index for Type Module in indices Dictionary");
                calViewHolder = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Could Not Find Index for Type Module in indices Dictionary");
            }

            UInt32 moduleId = indices[CALTABLE_INDEX.MODULE];
            string instanceName = GetModuleName(moduleId);

            Dictionary<uint, byte[]> itemPayload;
            // The payload is keyed by PID and feeds the version lookup, the interface-definition
            // lookup and the view.
            moduleData.GetAllPIDData(out itemPayload);

            // midVersion is always null at this point, so the version is always read from the
            // payload.
            if (midVersion == null)
            {
                UInt32 midVer;
                bool ret = GetMIDVersion(context.Mode, indices[CALTABLE_INDEX.MODULE], itemPayload, out midVer);
                if (ret)
                    midVersion = midVer;
                else
                {
                    _logger.Log(LogMsgTypes.Error, GetType().Name, "Unable to determine the Module Version from Payload", _mainLogControlId);
                    // On a version failure the base class builds the view instead, and its result
                    // and holder are returned unchanged.
                    return base.GetCalibrationView(context, featurePluginHost, indices, moduleData, out calViewHolder);
                }
            }

            string samplingRate = HandleSpecialCaseForSampleRateIndex(context.Mode, indices);
            List<uint> supportedPidsList;
            var interfaceIdToXmlDefMap = GetInterfaceIdToXmlDefMap(context.Mode, moduleId, midVersion, itemPayload, out supportedPidsList);
            var parameterBuilder = new SpecViewController(_utilsInstance, interfaceIdToXmlDefMap, instanceName, samplingRate);
            // The result of loading the payload is what this method returns once the holder is
            // built.
            fpResult = parameterBuilder.UpdatePayloadToView(itemPayload);

            byte[] uiPersistData;
            moduleData.GetCalViewUIPersistData(out uiPersistData);
            // Saved UI state is read from moduleData and applied only after the payload has been
            // loaded into the controller.
            parameterBuilder.SetUIPersistData(uiPersistData);

            // The holder gets the PIDs reported by GetInterfaceIdToXmlDefMap and the batch-copy
            // handler for this mode and module; the controller is its only tab.
            calViewHolder = new CalViewsHolder(GetModuleName(moduleId), supportedPidsList, GetBatchCopyFunctionPointer(context.Mode, moduleId));
            calViewHolder.AddView(parameterBuilder, SPEC_VIEW_TAB_HEADER);
            return fpResult;
        }

        #endregion // Protected methods
    }
}
