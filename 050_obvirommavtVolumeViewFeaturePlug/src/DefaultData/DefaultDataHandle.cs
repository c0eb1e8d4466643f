/*
 * Supplies default payloads for two volume-calibration module IDs. GetDefaultDataFunctionPointer
 * hands out GetDefaultData only for those modules. For the two multichannel gain params,
 * GetDefaultData builds a gain table from the context's volume levels and step interval. It then
 * writes one entry per device channel, each with the gain chosen by the AUD_VOL_STEP index. Other
 * params of those modules take their own definition's default payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.VolumeViewFeaturePlugin.DefaultData
{
    internal class DefaultDataHandle : IFP_DefaultData
    {
        /// <summary>
        /// The first two constants are the module IDs handled here and the next two are the param
        /// IDs of their multichannel gain payloads. MaxNumOfChannels is the entry count of the
        /// fixed layout.
        /// </summary>
        private const uint VolumeCalibrationModuleID = 78416;
        private const uint VolumeCalibration_V3ModuleID = 78643;
        private const uint VolumeCalibration = 78417;
        private const uint VolumeCalibration_V3 = 78644;
        private const int MaxNumOfChannels = 8;
        private const int InitialGainValue = 8192;

        public FPResult GetDefaultDataFunctionPointer(uint moduleId, uint paramId, out GetDefaultDataDelegate fpGetDefaultDataDelegate)
        {
            fpGetDefaultDataDelegate = null;
            // Other modules receive a null delegate together with a success result.
            if (moduleId == VolumeCalibrationModuleID ||
                moduleId == VolumeCalibration_V3ModuleID)
            {
             fpGetDefaultDataDelegate = GetDefaultData;
            }
            return new FPResult();
        }

        private bool GetDefaultData(IDefaultDataContext context, 
            IDeviceProperties deviceProps, 
            IModuleDefinition moduleDefinition, 
            ACDB_CALTABLE CalTable, 
            Dictionary<CALTABLE_INDEX, UInt32> indicesList, out byte[] pIdDefaultData)
        {
            uint indiceValue = 0;
            // Returns false with null data when the indices lack a PARAM entry or when the module
            // definition has no param with that ID.
            if (indicesList.TryGetValue(CALTABLE_INDEX.PARAM, out indiceValue) &&
                moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == indiceValue) != null)
            {
                if (indiceValue == VolumeCalibration ||
                    indiceValue == VolumeCalibration_V3)
                {
                    // Generate Gain values based on the Context.
                    // Channel indices should be in the same order as Channel Types in Device Properties
                    List<Int32> gainValues = new List<Int32>();
                    // Each level multiplies the gain by 10^(interval/20), truncated to Int32. With
                    // interval 6 and 3 levels the list is 8192, 16345, 32612.
                    int gainValue = InitialGainValue;
                    for (int index = 0; index < context.AudioVolumeLevels; index++)
                    {
                        gainValues.Add(gainValue);
                        gainValue = (Int32)(gainValue * Math.Pow(10, (double)context.AudioVolumeStepsInterval / 20));
                    }
                    // When levels are ascending the list is reversed, giving 32612, 16345, 8192 in
                    // the example above.
                    if(context.IsAudioGainDataLevelsAscending == true)
                    {
                        gainValues.Reverse();
                    }

                    // Check for Index identified to parse the data to the default data.
                    uint channelIndex = 0;
                    // AUD_VOL_STEP selects the single gain that every channel receives, defaulting
                    // to the first. It must be below AudioVolumeLevels or the list index throws.
                    if (!indicesList.TryGetValue(CALTABLE_INDEX.AUD_VOL_STEP, out channelIndex))
                    {
                        channelIndex = 0;
                    }

                    // Generate Default Payload
                    List<byte> pIdDefaultDataList = new List<byte>();
                    // The layout is the channel count header, then per channel a type byte, three
                    // zero bytes and the 4-byte gain. This matches what
                    // ChannelTypeGain.GeneratePayload writes.
                    pIdDefaultDataList.AddRange(BitConverter.GetBytes(deviceProps.Channels));
                    for (uint index = 0; index < deviceProps.Channels; ++index)
                    {
                        pIdDefaultDataList.Add((byte)deviceProps.ChannelTypes[index]);
                        pIdDefaultDataList.Add(0);
                        pIdDefaultDataList.Add(0);
                        pIdDefaultDataList.Add(0);
                        pIdDefaultDataList.AddRange(BitConverter.GetBytes(gainValues[(int)channelIndex]));
                    }

                    // The fixed-layout param is padded with zero entries up to MaxNumOfChannels.
                    // For example, 2 channels get 6 padding entries. The V2 param keeps only the
                    // device's channels.
                    if (indiceValue == VolumeCalibration)
                    {
                        // Fill Rest of the Channel Types with 0
                        for (int index = (int)deviceProps.Channels; index < MaxNumOfChannels; index++)
                        {
                            pIdDefaultDataList.Add(0);
                            pIdDefaultDataList.Add(0);
                            pIdDefaultDataList.Add(0);
                            pIdDefaultDataList.Add(0);
                            pIdDefaultDataList.AddRange(BitConverter.GetBytes(0));
                        }
                    }

                    pIdDefaultData = pIdDefaultDataList.ToArray();
                    return true;
                }
                else
                {
                    IParamDefinition paramDefinition = moduleDefinition.ParamDefinitions.FirstOrDefault(X => X.ParamId == indiceValue);
                    // The param's own definition produces the default, and its bool becomes this
                    // method's result.
                    return paramDefinition.GetDefaultPayload(null, out pIdDefaultData);
                }
            }
            pIdDefaultData = null;
            return false;
        }
    }
}
