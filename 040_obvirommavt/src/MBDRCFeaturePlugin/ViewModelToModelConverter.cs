/*
 * Converts an MBDRC module's parameter definitions to and from its editing view model, for three
 * parameters: the enable flag, the main configuration and the crossover frequencies. Reading a
 * parameter works in three steps. It turns the 64-bit channel mask in each struct into channel ids
 * and maps each id to the struct that configures it. It then fills the per-channel view-model
 * sections by selecting each channel in turn, and finally restores the earlier selection. Writing
 * goes the other way. Channels with identical settings collapse into shared structs, one per
 * distinct payload hash or crossover list, and each struct's mask names the channels that share
 * it. The supported-channel list gathered at construction is the shared state from which every
 * channel list is built. The static UpdateViewModelWithDefaultData overloads fill one view-model
 * section from a cloned definition reset to its defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System.Security.Cryptography;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using System.Xml.Linq;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.GenericControls.ChannelConfigDlgView;

namespace obviro.mm.avt.MBDRCFeaturePlugin
{
    /// <summary>
    /// Holds only the logger, the supported channel list and the definitions manager, and works on
    /// the objects passed to each method. Most methods return false at the first value they cannot
    /// convert or store. The per-band DRC writers instead attempt every field and report failure at
    /// the end.
    /// </summary>
    class ViewModelToModelConverter
    {
        /// <summary>
        /// Tag on every log entry from this class, including those from the static methods, which
        /// log through Logger.Instance instead of _logger.
        /// </summary>
        private const string LOG_TAG = "MBDRC_V4_ViewModelToModelConverter";
        private ILogger _logger;
        /// <summary>
        /// Supported channels reported by the definitions manager, built once in Initialize.
        /// Channel lists derived from parameter masks take their items from here, so a mask bit
        /// whose id is not in this list is dropped. When no bit matches, the first entry here
        /// becomes the single channel. The list is empty when the manager is null or its query
        /// fails.
        /// </summary>
        private IList<ChannelConfigItem> _channelConfigItemsList;
        /// <summary>
        /// Read only by the constructor, which hands it to Initialize; no other method here uses
        /// it.
        /// </summary>
        IFPH_DefinitionsManager m_DefinitionsManger;
       
        /// <summary>
        /// Reads the supported channel types once, so the list stays as the manager reported it at
        /// construction time.
        /// </summary>
        public ViewModelToModelConverter(IFPH_DefinitionsManager definitionsManger)
        {
            _logger = Logger.Instance;
            m_DefinitionsManger = definitionsManger;
            Initialize(m_DefinitionsManger);
        }

        

        /// <summary>
        /// Builds one ChannelConfigItem per key of the supported-channel dictionary, in the
        /// dictionary's enumeration order, pairing each id with its string value. A null manager or
        /// a result code other than SUCCESS leaves the list empty. In that case every channel list
        /// built later from a parameter is empty as well.
        /// </summary>
        private void Initialize(IFPH_DefinitionsManager definitionsManger)
        {
            _channelConfigItemsList = new List<ChannelConfigItem>();
            Dictionary<uint, string> localSupportedChannelsDictionary;
            if (null != definitionsManger && definitionsManger.GetSupportedChannelTypes(out localSupportedChannelsDictionary).Code == FPResult.ERROR_CODE.SUCCESS)
            {
                foreach (uint localValue in localSupportedChannelsDictionary.Keys)
                {
                    ChannelConfigItem channelItem = new ChannelConfigItem(localValue, localSupportedChannelsDictionary[localValue]);
                    _channelConfigItemsList.Add(channelItem);
                }
            }
        }

        /// <summary>
        /// Writes the view model into each known parameter of the module, matched by ParamId; other
        /// parameters are left alone. It stops at the first parameter that fails, so parameters
        /// earlier in ParamDefinitions stay updated while later ones keep their old values. The
        /// configuration parameter is converted at the view model's SelectedSampleRate, not at a
        /// rate passed in.
        /// </summary>
        public bool UpdateModelWithViewModel(ref IModuleDefinition moduleDefintion, MBDRCv4ModelView viewModel)
        {
            foreach (IParamDefinition paramDefinition in moduleDefintion.ParamDefinitions)
            {
                switch (paramDefinition.ParamId)
                {
                    case MBDRCv4Consts.PARAM_ID_MBDRC_ENABLE:
                        if (!UpdateEnableParamWithViewModel(paramDefinition, viewModel))
                        {
                            return false;
                        }
                        break;
                    case MBDRCv4Consts.PARAM_ID_MBDRC_CONFIG:
                        if (!UpdateConfigParamWithViewModel(paramDefinition, viewModel, viewModel.SelectedSampleRate))
                        {
                            return false;
                        }
                        break;
                    case MBDRCv4Consts.PARAM_ID_MBDRC_XO_FREQUENCY:
                        if (!UpdateXOverFreqsParamWithViewModel(paramDefinition, viewModel))
                        {
                            return false;
                        }
                        break;

                    default:
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Fills the view model from the module's enable, configuration and crossover parameters,
        /// each of which may be absent. The configuration parameter sets the top-level channel
        /// list, the per-channel switch and the band count before its sections are filled. The
        /// crossover parameter fills its own section using its own channel list. A missing
        /// parameter leaves the matching view-model parts as they were. The caller's samplingRate
        /// drives every time conversion here.
        /// </summary>
        public bool UpdateViewModelWithModel(IModuleDefinition moduleDefintion, ref MBDRCv4ModelView viewModel, uint samplingRate)
        {
            // Captured before ChannelTypeList is replaced, so the selection can be matched by id
            // against the new list; null when nothing was selected.
            uint? previouslySelectedChannelId = viewModel.SelectedChannelType == null ? null : viewModel.SelectedChannelType.Id;

            var enableParam = moduleDefintion.ParamDefinitions.FirstOrDefault(item => item.ParamId == MBDRCv4Consts.PARAM_ID_MBDRC_ENABLE);
            if (enableParam != null)
            {
                if (!UpdateViewModelWithEnableParam(enableParam, viewModel))
                {
                    return false;
                }
            }


            var configParam = moduleDefintion.ParamDefinitions.FirstOrDefault(item => item.ParamId == MBDRCv4Consts.PARAM_ID_MBDRC_CONFIG);
            List<ChannelConfigItem> configItemListFromConfigParam = null;

            if (configParam != null)
            {
                // This list only sets the top-level channel list and feeds the comparison below.
                // Each section reader later rebuilds its own list from the same parameter.
                configItemListFromConfigParam = GetChannelConfigsListFromConfigParam(configParam);
            }

            var xoverFreqsParam = moduleDefintion.ParamDefinitions.FirstOrDefault(item => item.ParamId == MBDRCv4Consts.PARAM_ID_MBDRC_XO_FREQUENCY);
            List<ChannelConfigItem> configItemListFromXOverFreqsParam = null;
            if (xoverFreqsParam != null)
            {
                configItemListFromXOverFreqsParam = GetChannelConfigsListFromXOverFreqsParam(xoverFreqsParam);
            }

            // Both lists take their items from the same supported-channel list and are sorted by
            // id, so an id-by-id comparison is enough. A mismatch only logs a warning, and each
            // parameter still fills its own section.
            if (configParam != null && xoverFreqsParam != null)
            {
                if (!AreListsEqual(configItemListFromConfigParam, configItemListFromXOverFreqsParam))
                {
                    _logger.Log(LogMsgTypes.Warning, LOG_TAG, "Channels from Config Param is different from XOverFrequeuncies Param", new string[] { });
                }
            }


            if (configParam != null)
            {
                // The top-level channel list follows the configuration parameter, not the
                // crossover one.
                viewModel.ChannelTypeList = configItemListFromConfigParam;

                // A single channel with Id 0 arises only from the fallback: no mask bit maps to a
                // supported channel, and the first supported channel has id 0. The bit reader
                // never returns position 0, so no mask can produce it directly. That case is shown
                // as one shared configuration with the per-channel switch off.
                if (configItemListFromConfigParam.Count == 1 && configItemListFromConfigParam.First().Id == 0)
                {
                    viewModel.EnablePerChannelConfig = false;
                }
                else
                {
                    viewModel.EnablePerChannelConfig = true;
                }
                
                // The band count is taken from element 1 of the configuration parameter by fixed
                // position. The sub-band reader separately reads its own count from the
                // NUM_BANDS_INDEX element.
                viewModel.NumOfBands = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)configParam.ElementsList[1]).GetValue());


                if (!UpdateViewModelWithConfigParam(configParam, viewModel, samplingRate))
                {
                    return false;
                }
            }
            // Filled after the configuration sections, from the crossover parameter's own channel
            // list. That list can differ from the top-level one when the warning above was logged.
            if (xoverFreqsParam != null)
            {
                if (!UpdateViewModelWithXOverFreqsParam(xoverFreqsParam, viewModel))
                {
                    return false;
                }
            }

            // With no earlier selection, or when the old id is missing from the rebuilt list, the
            // first channel is selected; FirstOrDefault yields null for an empty list. Example: a
            // saved id of 3 with a new list {1, 3} keeps channel 3, while a new list {1, 2}
            // selects channel 1.
            if (!previouslySelectedChannelId.HasValue)
            {
                viewModel.SelectedChannelType = viewModel.ChannelTypeList.FirstOrDefault();
            }
            else
            {
                var channelItemResult = viewModel.ChannelTypeList.Find((item) => { return item.Id == previouslySelectedChannelId.Value; });
                if (channelItemResult != null)
                {
                    viewModel.SelectedChannelType = channelItemResult;
                }
                else
                {
                    viewModel.SelectedChannelType = viewModel.ChannelTypeList.FirstOrDefault();
                }

            }

            return true;
        }

        /// <summary>
        /// Any nonzero value in element 1 counts as enabled; only 0 means disabled.
        /// </summary>
        private bool UpdateViewModelWithEnableParam(IParamDefinition enableParamDefinition, MBDRCv4ModelView viewModel)
        {
            viewModel.EnableModule = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)enableParamDefinition.ElementsList[1]).GetValue()) == 0 ? false : true;
            return true;
        }

        /// <summary>
        /// Writes "1" or "0" to element 1 and returns SetValue's result, so a rejected value stops
        /// UpdateModelWithViewModel before the remaining parameters.
        /// </summary>
        private bool UpdateEnableParamWithViewModel(IParamDefinition enableParamDefinition, MBDRCv4ModelView viewModel)
        {
            return ((IConfigElement)enableParamDefinition.ElementsList[1]).SetValue(viewModel.EnableModule ? "1" : "0");
        }

        /// <summary>
        /// Builds the channel list from the crossover masks. Each set bit adds the supported
        /// channel with that id, and ids with no supported channel are skipped.
        /// </summary>
        private List<ChannelConfigItem> GetChannelConfigsListFromXOverFreqsParam(IParamDefinition paramDefinition)
        {
            // Unlike the configuration reader further down, ids are not de-duplicated here, so a
            // channel named by two structs appears twice in the result.
            List<ChannelConfigItem> channelsList = new List<ChannelConfigItem>();
            IStructArray structArray = paramDefinition.ElementsList[(int)MBDRCv4Consts.XOverFrequenciesParamIndex.STRUCT_ARRAY_INDEX] as IStructArray;
            foreach (IStruct structItem in structArray.StructsList)
            {
                uint Val1 = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)structItem.ChildrenList[(int)MBDRCv4Consts.XOverFrequenciesParamIndex.VAL_1_INDEX]).GetValue());
                uint Val2 = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)structItem.ChildrenList[(int)MBDRCv4Consts.XOverFrequenciesParamIndex.VAL_2_INDEX]).GetValue());
                // The two 32-bit words form one mask, with the second word as the high half.
                // Example: VAL_2 = 1 and VAL_1 = 5 give 0x0000000100000005, with bits 0, 2 and 32
                // set. Bit 0 is dropped by GetSetBitsPositions, so the channels are 2 and 32.
                ulong val64 = Val2;
                val64 <<= 32;
                val64 |= Val1;
                List<uint> channelTypes = GetSetBitsPositions(val64);
                foreach (uint channelId in channelTypes)
                {
                    ChannelConfigItem supportedItem = _channelConfigItemsList.FirstOrDefault(item => item.Id == channelId);
                    if (supportedItem != null)
                    {
                        channelsList.Add(supportedItem);
                    }
                }
            }
            // When no struct names a supported channel, the first supported channel stands in as
            // the single entry, the same rule the configuration reader applies.
            if (channelsList.Count == 0 && _channelConfigItemsList.Count > 0)
            {
                channelsList.Add(_channelConfigItemsList.FirstOrDefault());
            }
            // Sorted by id so AreListsEqual, which compares position by position, gives the same
            // answer whatever order the structs are in.
            channelsList.Sort((a, b) => a.Id.CompareTo(b.Id));
            return channelsList;
        }

        /// <summary>
        /// Fills the crossover section in three steps. It rebuilds the section's channel list and
        /// maps each channel id to the struct whose mask names it. It then selects each channel in
        /// turn and copies that struct's frequencies into the channel's data. Returns false when a
        /// listed channel has no struct. Otherwise the selection held before the call is restored,
        /// or the first channel is selected when there was none.
        /// </summary>
        private bool UpdateViewModelWithXOverFreqsParam(IParamDefinition paramDefinition, MBDRCv4ModelView viewModel)
        {
            if (viewModel.XOverFrequencies == null)
            {
                viewModel.XOverFrequencies = new XOverFrequenciesUIParam();
            }
            XOverFrequenciesUIParam xOverFreqViewModel = viewModel.XOverFrequencies;
            List<ChannelConfigItem> configItemList = GetChannelConfigsListFromXOverFreqsParam(paramDefinition);
            // Replaced only when the ids differ, so an unchanged channel list keeps its existing
            // object.
            if (!AreListsEqual(configItemList, xOverFreqViewModel.ChannelTypeList))
            {
                xOverFreqViewModel.ChannelTypeList = configItemList;
            }

            Dictionary<uint, IStruct> structsPerChannelMap = new Dictionary<uint, IStruct>();


            // A second pass over the same structs, this time keeping the struct for each id
            // instead of building the list.
            IStructArray structArray = paramDefinition.ElementsList[(int)MBDRCv4Consts.XOverFrequenciesParamIndex.STRUCT_ARRAY_INDEX] as IStructArray;
            foreach (IStruct structItem in structArray.StructsList)
            {
                uint Val1 = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)structItem.ChildrenList[(int)MBDRCv4Consts.XOverFrequenciesParamIndex.VAL_1_INDEX]).GetValue());
                uint Val2 = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)structItem.ChildrenList[(int)MBDRCv4Consts.XOverFrequenciesParamIndex.VAL_2_INDEX]).GetValue());
                ulong val64 = Val2;
                val64 <<= 32;
                val64 |= Val1;
                List<uint> channelTypes = GetSetBitsPositions(val64);
                
                // A struct with an empty mask is filed under id 0. Dictionary.Add throws
                // ArgumentException on a repeated key. So two empty-mask structs, or two structs
                // naming the same channel, raise an exception here instead of returning false.
                if (channelTypes.Count == 0)
                {
                    structsPerChannelMap.Add(0, structItem);
                }
                else
                {
                    foreach (uint channelId in channelTypes)
                    {
                        structsPerChannelMap.Add(channelId, structItem);
                    }
                }
                
            }
            
            // Saved because the loop below changes the selection to reach each channel's data.
            var savedSelectedChannelType = xOverFreqViewModel.SelectedChannelType;
            foreach (ChannelConfigItem channel in xOverFreqViewModel.ChannelTypeList)
            {
                // A listed channel with no mapped struct returns false at once. Channels before it
                // are already updated, and the saved selection is not restored.
                if (!structsPerChannelMap.ContainsKey(channel.Id))
                {
                    return false;
                }   
                xOverFreqViewModel.SelectedChannelType = channel;
                
                // CurrentChannelData is read after the selection changes, so the frequencies go
                // into the data of the channel just selected.
                var xOverFreqsData = xOverFreqViewModel.CurrentChannelData;
                var currStruct = structsPerChannelMap[channel.Id];
                var bandCrossOverFreqsArray = (IConfigElementArray)currStruct.ChildrenList[(int)MBDRCv4Consts.XOverFrequenciesParamIndex.XOVER_FREQ_IN_HZ_ARRAY];
                int i = 0;
                // Copies frequencies by position. The channel's XOverFrequencies list must have at
                // least as many entries as the struct's array, or the indexer throws.
                foreach (IConfigElement configElement in bandCrossOverFreqsArray.ConfigElementsList)
                {
                    xOverFreqsData.XOverFrequencies[i].XOverFreq = ConverterUtils.ConvertIDStrToUInt32(configElement.GetValue());
                    i++;
                }
                
            }
            if (savedSelectedChannelType != null)
            {
                xOverFreqViewModel.SelectedChannelType = savedSelectedChannelType;
            }
            else
            {
                xOverFreqViewModel.SelectedChannelType = xOverFreqViewModel.ChannelTypeList.FirstOrDefault();
            }

            return true;
        }

        /// <summary>
        /// Groups channels whose crossover frequency lists are identical and writes one struct per
        /// group. Each struct gets the group's channels as its mask and the first member's
        /// frequencies. The number of groups goes to the NUM_BANDS element. The existing struct
        /// array must already hold exactly that many structs, because nothing here adds or removes
        /// structs.
        /// </summary>
        private bool UpdateXOverFreqsParamWithViewModel(IParamDefinition paramDefinition, MBDRCv4ModelView viewModel)
        {
            // Working copy of the per-channel entries. Entries are removed as they are placed in a
            // group, which is what ends the while loop.
            List<XOverFrequenciesUIParam.PerChannelFilterXOverFrequencies> xOverFreqList = new List<XOverFrequenciesUIParam.PerChannelFilterXOverFrequencies>(viewModel.XOverFrequencies.ChannelData.Values);
            List<List<XOverFrequenciesUIParam.PerChannelFilterXOverFrequencies>> structArrayList = new List<List<XOverFrequenciesUIParam.PerChannelFilterXOverFrequencies>>();

            
            // Each entry matches itself, so one pass of the for loop removes every entry and the
            // while loop runs once. Example: A = {100, 1000}, B = {100, 1000} and C = {200, 1000}
            // give the groups [A, B] and [C]. When the for loop reaches B it has already been
            // removed, so B is skipped.
            while (xOverFreqList.Count > 0)
            {
                for (int i = 0; i < viewModel.XOverFrequencies.ChannelData.Values.Count; i++)
                {
                    if (xOverFreqList.Contains(viewModel.XOverFrequencies.ChannelData.Values.ElementAt(i)))
                    {
                        List<XOverFrequenciesUIParam.PerChannelFilterXOverFrequencies> subList = new List<XOverFrequenciesUIParam.PerChannelFilterXOverFrequencies>();
                        foreach (var item in viewModel.XOverFrequencies.ChannelData.Values)
                        {
                            if (ComparePerChannelConfigViewModels(viewModel.XOverFrequencies.ChannelData.Values.ElementAt(i), item))
                            {
                                subList.Add(item);
                                xOverFreqList.Remove(item);
                            }
                        }
                        structArrayList.Add(subList);
                    }
                }
            }
           
            
            
            // The group count is written as the element's value; the example above writes 2.
            if (!((IConfigElement)paramDefinition.ElementsList[(int)MBDRCv4Consts.XOverFrequenciesParamIndex.NUM_BANDS]).SetValue(structArrayList.Count.ToString()))
            {
                return false;
            }
            IStructArray structArray = paramDefinition.ElementsList[(int)MBDRCv4Consts.XOverFrequenciesParamIndex.STRUCT_ARRAY_INDEX] as IStructArray;
            // The struct array is never resized, so the view model must produce exactly as many
            // groups as there are structs. Otherwise the method fails after NUM_BANDS has already
            // been written.
            if (structArray.StructsList.Count != structArrayList.Count)
            {
                return false;
            }

            // Each group's mask is built from its channel ids. Ids 1 to 31 set their bit in the
            // first word, and ids from 32 up set bit (id - 32) in the second word. Any id 0 in the
            // group forces both words to zero. When any bit is set, 1 is added, which sets bit 0
            // because no id uses it, and the reader strips position 0 again. Example: channels {1,
            // 3} give 2 + 8 = 10, then 11, while channel 33 alone gives VAL_1 = 1 and VAL_2 = 2.
            for (int i = 0; i < structArrayList.Count; i++)
            {
                uint val1 = 0;
                uint val2 = 0;
                foreach (XOverFrequenciesUIParam.PerChannelFilterXOverFrequencies item in structArrayList[i])
                {
                    if (item.ChannelType == 0)
                    {
                        val1 = 0;
                        val2 = 0;
                        break;
                    }
                    else if (item.ChannelType <= 31)
                    {
                        val1 += (uint)(1 << (int)item.ChannelType);
                    }
                    else
                    {
                        val2 += (uint)(1 << ((int)item.ChannelType - 32));
                    }
                }
                if (val1 != 0 || val2 != 0)
                {
                    val1 = val1 + 1;
                }
                IStruct currStruct = structArray.StructsList[i];
                if (!((IConfigElement)currStruct.ChildrenList[(int)MBDRCv4Consts.XOverFrequenciesParamIndex.VAL_1_INDEX]).SetValue(val1.ToString()))
                {
                    return false;
                }
                if (!((IConfigElement)currStruct.ChildrenList[(int)MBDRCv4Consts.XOverFrequenciesParamIndex.VAL_2_INDEX]).SetValue(val2.ToString()))
                {
                    return false;
                }
                var bandCrossOverFreqsArray = (IConfigElementArray)currStruct.ChildrenList[(int)MBDRCv4Consts.XOverFrequenciesParamIndex.XOVER_FREQ_IN_HZ_ARRAY];

                // All members of a group have equal frequencies, so the first member's list
                // supplies them. The loop runs over the struct's ArrayLength, so the member's list
                // must be at least that long.
                for (int j = 0; j < bandCrossOverFreqsArray.ArrayLength; j++)
                {
                    if (!bandCrossOverFreqsArray.ConfigElementsList[j].SetValue(structArrayList[i][0].XOverFrequencies[j].XOverFreq.ToString()))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// True when both lists have the same length and equal XOverFreq at every position. result
        /// turns true at the first mismatch, so its negation is returned. Two empty lists compare
        /// equal.
        /// </summary>
        private static bool ComparePerChannelConfigViewModels(XOverFrequenciesUIParam.PerChannelFilterXOverFrequencies viewModel1, XOverFrequenciesUIParam.PerChannelFilterXOverFrequencies viewModel2)
        {
            if (viewModel1.XOverFrequencies.Count != viewModel2.XOverFrequencies.Count)
            {
                return false;
            }
            bool result = false;
            for (int i = 0; i < viewModel1.XOverFrequencies.Count; i++)
            {
                if (viewModel1.XOverFrequencies[i].XOverFreq != viewModel2.XOverFrequencies[i].XOverFreq)
                {
                    result = true;
                    break;
                }
            }
            return !result;
        }

        /// <summary>
        /// Fills the limiter, sub-band DRC and IIR sections from the configuration parameter in
        /// that order, stopping at the first failure. A failed limiter read therefore leaves the
        /// other two sections untouched.
        /// </summary>
        private bool UpdateViewModelWithConfigParam(IParamDefinition paramDefinition, MBDRCv4ModelView viewModel, uint samplingRate)
        {
            if (!UpdateLimiterConfigViewModelWithConfigParam(paramDefinition, viewModel.LimiterConfig, samplingRate))
            {
                return false;
            }
            if (!UpdateSubBandDRCConfigViewModelWithConfigParam(paramDefinition, viewModel.SubBandDRCConfigParam, samplingRate))
            {
                return false;
            }
            if (!UpdateIIRFilterCoeffsViewModelWithConfigParam(paramDefinition, viewModel.IIRCoeffs))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the configuration parameter in two passes. The first pass clones the first
        /// channel struct once per channel in ChannelTypeList and fills each clone with that
        /// channel's limiter, sub-band DRC, mute and IIR values. The second pass hashes each
        /// clone's payload and groups channels whose payloads are byte-identical. It then writes
        /// one struct per group into the parameter's own struct array, refilled from the group's
        /// first channel. The clones only decide the grouping and are not placed in the parameter.
        /// </summary>
        private bool UpdateConfigParamWithViewModel(IParamDefinition paramDefinition, MBDRCv4ModelView viewModel, uint samplingRate)
        {
            var bandsParam = (IConfigElement)paramDefinition.ElementsList[(int)MBDRCv4Consts.ConfigParamIndex.NUM_BANDS_INDEX];
            if (!bandsParam.SetValue((viewModel.NumOfBands).ToString()))
            {
                return false;
            }

            // Limiter mode and delay are single values for all channels, taken from the first
            // entry of ChannelData. Mode true is written as "0" and false as "1", the inverse of
            // the reader's mapping.
            var limterMode = viewModel.LimiterConfig.ChannelData.FirstOrDefault();
            bool limiterModeValue = limterMode.Value.LimiterMode;
            if (!((IConfigElement)paramDefinition.ElementsList[(int)MBDRCv4Consts.ConfigParamIndex.LIM_MODE_INDEX]).SetValue(limiterModeValue ? "0" : "1"))
            {
                return false;
            }
            uint outputValue = 0;


            var limiterDelay = viewModel.LimiterConfig.ChannelData.FirstOrDefault();
            // A delay that fails to convert leaves the element as it was and does not fail the
            // method; only a rejected SetValue returns false. The same convert-then-set pattern is
            // used for every converted field below and in the limiter and band writers.
            if (CSimUtils.ConvertUItoDSP_limiter_delay(limiterDelay.Value.LimiterDelay, ref outputValue) &&
                !((IConfigElement)paramDefinition.ElementsList[(int)MBDRCv4Consts.ConfigParamIndex.DRC_DELAY_INDEX]).SetValue(outputValue.ToString()))
            {
                return false;
            }

            // Per-band DRC delays are shared by all channels and come from the currently selected
            // channel's data. The array must hold exactly NumOfBands elements, or the method
            // returns false before any struct is written.
            IConfigElementArray subbandDrcDelayArray = (IConfigElementArray)paramDefinition.ElementsList[(int)MBDRCv4Consts.ConfigParamIndex.DRC_DELAY_ARRAY_INDEX];
            if (subbandDrcDelayArray.ConfigElementsList.Count != viewModel.NumOfBands)
            {
                return false;
            }
            for (uint i = 0; i < viewModel.NumOfBands; i++)
            {
                short subDRCDelayVal = 0;
                // Each band delay is converted at the caller's sampling rate; the selected
                // channel's DRCConfigData must hold at least NumOfBands entries.
                if (CSimUtils.ConvertUItoDSP_Delay(viewModel.SubBandDRCConfigParam.CurrentChannelData.DRCConfigData[(int)i].DRCDelay, samplingRate, ref subDRCDelayVal)
                    && !subbandDrcDelayArray.ConfigElementsList[(int)i].SetValue(subDRCDelayVal))
                {
                    return false;
                }
            }

            // The first existing channel struct is the template for every per-channel clone, so
            // fields not written below keep that struct's values in each clone.
            IStruct limiterStruct = (IStruct)(((IStructArray)paramDefinition.ElementsList[(int)MBDRCv4Consts.ConfigParamIndex.CHANNEL_STRUCT_ARRAY_INDEX])
                .StructsList.FirstOrDefault()).Clone();

            if (limiterStruct == null)
            {
                return false;
            }


            // One clone per listed channel, keyed by id; Dictionary.Add throws on a repeated id.
            // Each later lookup through channelStructMap[...] throws KeyNotFoundException if the
            // view model holds data for a channel that is not in ChannelTypeList.
            Dictionary<uint, IStruct> channelStructMap = new Dictionary<uint, IStruct>();
            foreach (ChannelConfigItem channel in viewModel.ChannelTypeList)
            {
                channelStructMap.Add(channel.Id, (IStruct)limiterStruct.Clone());
            }

            // Each clone's limiter child struct is filled from that channel's own limiter data,
            // converted at samplingRate.
            foreach (uint channelTypeId in viewModel.LimiterConfig.ChannelData.Keys)
            {
                IStruct limiterStructForCurrentChannel = (IStruct)channelStructMap[channelTypeId].ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.LIMITER_STRUCT_INDEX];
                LimiterConfigUIParam.PerChannelLimiterConfig limiterPerChannelViewModel = viewModel.LimiterConfig.ChannelData[channelTypeId];
                if (!UpdateLimiterStructWithPerChannelLimiterConfig(limiterStructForCurrentChannel, limiterPerChannelViewModel, samplingRate))
                {
                    return false;
                }
            }



            MBDRCv4Consts.ModuleParamIndex subDRCModuleParamArrayIndex = MBDRCv4Consts.ModuleParamIndex.FIRST_DRC_SUB_BAND_ARRAY_INDEX;
            foreach (uint channelTypeId in viewModel.SubBandDRCConfigParam.ChanneNumDRCConfigDataMap.Keys)
            {
                // Each channel's band structs are written by index from its DRCConfigData. The
                // counts must match, or the method returns false.
                IStructArray subBandDrcStructArray = (IStructArray)(channelStructMap[channelTypeId].ChildrenList[(int)subDRCModuleParamArrayIndex]);
                SubBandDRCConfigUIParam.PerChannelSubBandDRCConfig subBandDRCConfigPerChannelViewModel = viewModel.SubBandDRCConfigParam.ChanneNumDRCConfigDataMap[channelTypeId];

                if (!UpdateSubBandDRCStructWithPerBandDRCConfigParam(subBandDrcStructArray, subBandDRCConfigPerChannelViewModel, samplingRate))
                {
                    return false;
                }
                // When every band has the same MuteFlag, whether all true or all false, each
                // element is written as "0"; otherwise true becomes "0" and false "1". Example:
                // flags {true, false} write "0", "1", and flags {true, true} write "0", "0". The
                // reader turns an all-equal array back into all false.
                var MuteFlagForAllBands = true;
                var firstPerBandDRCConfig = subBandDRCConfigPerChannelViewModel.DRCConfigData.FirstOrDefault().MuteFlag;
                for (int i = 0; i < subBandDRCConfigPerChannelViewModel.DRCConfigData.Count; i++)
                {
                    if (firstPerBandDRCConfig != subBandDRCConfigPerChannelViewModel.DRCConfigData[i].MuteFlag)
                    {
                        MuteFlagForAllBands = false;
                        break;
                    }
                }
                IConfigElementArray muteFlagForBands = (IConfigElementArray)channelStructMap[channelTypeId].ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.MUTE_BAND_VALUE];
                // The mute array must have exactly one element per band in the view model.
                if (muteFlagForBands.ConfigElementsList.Count != subBandDRCConfigPerChannelViewModel.DRCConfigData.Count)
                {
                    return false;
                }
                for (int i = 0; i < muteFlagForBands.ConfigElementsList.Count; i++)
                {
                    if (MuteFlagForAllBands)
                    {
                        if (!muteFlagForBands.ConfigElementsList[i].SetValue("0"))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (!muteFlagForBands.ConfigElementsList[i].SetValue(subBandDRCConfigPerChannelViewModel.DRCConfigData[i].MuteFlag == true ? "0" : "1"))
                        {
                            return false;
                        }
                    }
                }

            }
            // Each clone's IIR struct array is filled from that channel's coefficients. A
            // band-count mismatch or a rejected value returns false.
            foreach (uint channelTypeId in viewModel.IIRCoeffs.ChanneNumIIRCoeffsMap.Keys)
            {
                IStructArray iIRFilterCoeffsStructArray = (IStructArray)channelStructMap[channelTypeId].ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.IIR_COEFFS_INDEX];
                PerChannelIIRCoeffs iirFilterCoeffsPerChannelViewModel = viewModel.IIRCoeffs.ChanneNumIIRCoeffsMap[channelTypeId];

                if (!UpdateIIRFilterStructArrayWithPerChannelIIRCoeffs(iirFilterCoeffsPerChannelViewModel, iIRFilterCoeffsStructArray))
                {
                    return false;
                }

            }

            // MD5 serves only to compare payloads. Its 16-byte digest becomes a Guid key, so
            // channels whose clones serialize to identical bytes share a key and, later, a struct.
            MD5 md5Generator = new MD5CryptoServiceProvider();

            Byte[] hash = null;

            Dictionary<Guid, IList<uint>> structGuidChannelsMap = new Dictionary<Guid, IList<uint>>();
            // Example: channels 1 and 2 with identical settings and channel 3 with a different
            // limiter threshold give two keys, {1, 2} and {3}. NUM_UNIQUE_SET is then written as
            // 2.
            foreach (uint channelType in channelStructMap.Keys)
            {
                if (!channelStructMap[channelType].GeneratePayload(out hash))
                {
                    // A clone whose payload cannot be generated fails the whole write before
                    // anything in the parameter's struct array has changed.
                    return false;
                }
                Guid guid = new Guid(md5Generator.ComputeHash(hash));
                if (structGuidChannelsMap.ContainsKey(guid))
                {
                    structGuidChannelsMap[guid].Add(channelType);
                }
                else
                {
                    structGuidChannelsMap.Add(guid, new List<uint>() { channelType });
                }
            }

            if (!((IConfigElement)paramDefinition.ElementsList[(int)MBDRCv4Consts.ConfigParamIndex.NUM_UNIQUE_SET_INDEX]).SetValue(structGuidChannelsMap.Keys.Count.ToString()))
            {
                return false;
            }
            int index = 0;
            IStructArray channelStructArray = (IStructArray)paramDefinition.ElementsList[(int)MBDRCv4Consts.ConfigParamIndex.CHANNEL_STRUCT_ARRAY_INDEX];
            // Groups fill the parameter's struct array from index 0 in the order the dictionary
            // yields them. The array must already hold at least as many structs as there are
            // groups. Structs past that count keep their old contents.
            foreach (IList<uint> configBlock in structGuidChannelsMap.Values)
            {
                IStruct channelStruct = channelStructArray.StructsList[index];
                // Same mask encoding as the crossover writer: channel 0 clears both words, ids up
                // to 31 go to the first word and higher ids to the second. Bit 0 is added whenever
                // any bit is set. Example: group {1, 2} gives 2 + 4 + 1 = 7, and group {3} gives 8
                // + 1 = 9.
                uint val1 = 0, val2 = 0;
                foreach (uint channel in configBlock)
                {
                    if (channel == 0)
                    {
                        val1 = 0;
                        val2 = 0;
                        break;
                    }
                    else if (channel <= 31)
                    {
                        val1 = val1 + (uint)(1 << (int)channel);
                    }
                    else
                    {
                        val2 = val2 + (uint)(1 << ((int)channel - 32));
                    }
                }
                if (val1 != 0 || val2 != 0)
                {
                    val1 = val1 + 1;
                }
                if (!((IConfigElement)channelStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.VAL_1_2_FOR_XOVER_INDEX]).SetValue(val1.ToString()))
                {
                    return false;
                }
                if (!((IConfigElement)channelStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.VAL_2_FOR_XOVER_INDEX]).SetValue(val2.ToString()))
                {
                    return false;
                }

                // The struct is refilled from the group's first channel, not copied from its
                // clone. Every member's clone hashed the same, so the first member stands for all
                // of them.
                IStruct currLimiterStruct = (IStruct)channelStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.LIMITER_STRUCT_INDEX];
                var currPerChannelLimiterRTConfig = viewModel.LimiterConfig.ChannelData[configBlock.FirstOrDefault()];
                if (!UpdateLimiterStructWithPerChannelLimiterConfig(currLimiterStruct, currPerChannelLimiterRTConfig, samplingRate))
                {
                    return false;
                }


                IStructArray currDrcSubBandStructArray = (IStructArray)channelStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.FIRST_DRC_SUB_BAND_ARRAY_INDEX];
                SubBandDRCConfigUIParam.PerChannelSubBandDRCConfig currSubBandPerChannelDRCConfig = viewModel.SubBandDRCConfigParam.ChanneNumDRCConfigDataMap[configBlock.FirstOrDefault()];
                if (!UpdateSubBandDRCStructWithPerBandDRCConfigParam(currDrcSubBandStructArray, currSubBandPerChannelDRCConfig, samplingRate))
                {
                    return false;
                }
                
                // Same mute-flag rule as in the first pass, applied to the group's first channel.
                var MuteFlagForAllBands = true;
                var firstPerBandDRCConfig = currSubBandPerChannelDRCConfig.DRCConfigData.FirstOrDefault().MuteFlag;
                for(int i = 0; i < currSubBandPerChannelDRCConfig.DRCConfigData.Count; i++) {
                    if (firstPerBandDRCConfig != currSubBandPerChannelDRCConfig.DRCConfigData[i].MuteFlag)
                    {
                        MuteFlagForAllBands = false;
                        break;
                    }
                }
                IConfigElementArray muteFlagForBands = (IConfigElementArray)channelStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.MUTE_BAND_VALUE];
                if (muteFlagForBands.ConfigElementsList.Count != currSubBandPerChannelDRCConfig.DRCConfigData.Count)
                {
                    return false;
                }
                for (int i = 0; i < muteFlagForBands.ConfigElementsList.Count; i++) 
                {
                    if (MuteFlagForAllBands) 
                    {
                        if (!muteFlagForBands.ConfigElementsList[i].SetValue("0"))
                        {
                            return false;
                        }
                    } 
                    else
                    {
                        if (!muteFlagForBands.ConfigElementsList[i].SetValue(currSubBandPerChannelDRCConfig.DRCConfigData[i].MuteFlag == true ? "0" : "1"))
                        {
                            return false;
                        }
                    }
                }


                IStructArray currIIRFilterArray = (IStructArray)channelStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.IIR_COEFFS_INDEX];
                PerChannelIIRCoeffs currselectedChannelIIRCoeffs = viewModel.IIRCoeffs.ChanneNumIIRCoeffsMap[configBlock.FirstOrDefault()];
                if (!UpdateIIRFilterStructArrayWithPerChannelIIRCoeffs(currselectedChannelIIRCoeffs, currIIRFilterArray))
                {
                    return false;
                }



                index++;
            }
            return true;
        }

        /// <summary>
        /// Reads the shared limiter delay and mode, then fills each listed channel's limiter data
        /// from the struct whose mask names it. Returns false when the delay does not convert, when
        /// a listed channel has no struct, or when any limiter field fails to convert.
        /// </summary>
        private bool UpdateLimiterConfigViewModelWithConfigParam(IParamDefinition paramDefinition, LimiterConfigUIParam limiterConfigViewModel, uint samplingRate)
        {
            uint delayVal = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)paramDefinition.ElementsList[(int)MBDRCv4Consts.ConfigParamIndex.DRC_DELAY_INDEX]).GetValue());
            double delay = 0;
            if (!CSimUtils.ConvertDSPtoUI_limiter_delay(delayVal, ref delay))
            {
                return false;
            }
            LimiterConfigUIParam.SharedLimiterConfigParams sharedLimiterConfigParams = new LimiterConfigUIParam.SharedLimiterConfigParams();
            sharedLimiterConfigParams.LimiterDelay = delay;
            // Mode element 0 reads as true, the inverse of the writer's mapping of true to "0".
            sharedLimiterConfigParams.LimiterMode = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)paramDefinition.ElementsList[(int)MBDRCv4Consts.ConfigParamIndex.LIM_MODE_INDEX]).GetValue()) == 0 ? true : false;

            List<ChannelConfigItem> configItemList = GetChannelConfigsListFromConfigParam(paramDefinition);
            if (!AreListsEqual(configItemList, limiterConfigViewModel.ChannelTypeList))
            {
                limiterConfigViewModel.ChannelTypeList = configItemList;
            }

            Dictionary<uint, IStruct> channelStructMap = new Dictionary<uint, IStruct>();


            IStructArray structArray = paramDefinition.ElementsList[(int)MBDRCv4Consts.ConfigParamIndex.CHANNEL_STRUCT_ARRAY_INDEX] as IStructArray;
            // Maps each channel id to the first struct whose mask names it. A later struct naming
            // the same id is logged as a warning and skipped for that id, so this does not throw
            // the way the crossover reader does. An empty mask maps to id 0.
            foreach (IStruct structItem in structArray.StructsList)
            {
                uint Val1 = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)structItem.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.VAL_1_2_FOR_XOVER_INDEX]).GetValue());
                uint Val2 = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)structItem.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.VAL_2_FOR_XOVER_INDEX]).GetValue());
                ulong val64 = Val2;
                val64 <<= 32;
                val64 |= Val1;
                List<uint> channelTypes = GetSetBitsPositions(val64);
                if (channelTypes.Count == 0)
                {
                    if (!channelStructMap.ContainsKey(0))
                    {
                        channelStructMap.Add(0, structItem);
                    }
                    else
                    {
                        _logger.Log(LogMsgTypes.Warning, LOG_TAG, "Config for the Same Channel with Id = 0 already exists", new string[] { });
                        continue;
                    }
                }
                else
                {
                    foreach (uint channelId in channelTypes)
                    {
                        if (!channelStructMap.ContainsKey(channelId))
                        {
                            channelStructMap.Add(channelId, structItem);
                        }
                        else
                        {
                            _logger.Log(LogMsgTypes.Warning, LOG_TAG, "Config for the Same Channel with Id = " + channelId + " already exists", new string[] { });
                            // continue moves on to the next id of the same struct, not to the next
                            // struct.
                            continue;
                        }
                    }
                }
            }
            // Saved because the loop below changes the selection to reach each channel's data;
            // restored after the loop.
            var savedSelectedChannelType = limiterConfigViewModel.SelectedChannelType;
            foreach (ChannelConfigItem channel in limiterConfigViewModel.ChannelTypeList)
            {
                // A listed channel with no struct returns false without restoring the saved
                // selection.
                if (!channelStructMap.ContainsKey(channel.Id))
                {
                    return false;
                }
                limiterConfigViewModel.SelectedChannelType = channel;

                LimiterConfigUIParam.PerChannelLimiterConfig perChannelLimiterConfigViewModel = limiterConfigViewModel.CurrentChannelData;
                IStruct limiterchannelStruct = (IStruct)channelStructMap[channel.Id].ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.LIMITER_STRUCT_INDEX];
                // Every channel gets the same delay and mode, because the parameter stores one
                // value for each.
                perChannelLimiterConfigViewModel.LimiterDelay = sharedLimiterConfigParams.LimiterDelay;
                perChannelLimiterConfigViewModel.LimiterMode = sharedLimiterConfigParams.LimiterMode;
                if (!UpdatePerChannelLimiterConfigWithLimiterStruct(perChannelLimiterConfigViewModel, limiterchannelStruct, samplingRate))
                {
                    return false;
                }

            }
            if (savedSelectedChannelType != null)
            {
                limiterConfigViewModel.SelectedChannelType = savedSelectedChannelType;
            }
            else
            {
                limiterConfigViewModel.SelectedChannelType = limiterConfigViewModel.ChannelTypeList.FirstOrDefault();
            }

            return true;
        }

        /// <summary>
        /// Reads the nine limiter fields from the limiter struct, converting each from its DSP
        /// value to its UI value. The first failed conversion returns false, and fields already
        /// assigned stay assigned. Only gain attack and release use the sampling rate.
        /// </summary>
        private static bool UpdatePerChannelLimiterConfigWithLimiterStruct(LimiterConfigUIParam.PerChannelLimiterConfig perChannelLimiterConfig,
            IStruct limiterStruct, uint samplingRate)
        {
            double convertedValue = 0;
            // Signed fields are parsed with ConvertIDStrToInt32 and unsigned ones with
            // ConvertIDStrToUInt32, matching the argument type of each converter.
            int thresholdValue = ConverterUtils.ConvertIDStrToInt32(((IConfigElement)limiterStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.LIM_THRESHOLD_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_limiter_threshold(thresholdValue, ref convertedValue))
            {
                return false;
            }
            perChannelLimiterConfig.LimiterThreshold = convertedValue;

            int makeUpGainvalue = ConverterUtils.ConvertIDStrToInt32(((IConfigElement)limiterStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.LMAKEUP_GAIN_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_limiter_makeup_gain(makeUpGainvalue, ref convertedValue))
            {
                return false;
            }
            perChannelLimiterConfig.LimiterMakeupGain = convertedValue;

            int gcValue = ConverterUtils.ConvertIDStrToInt32(((IConfigElement)limiterStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.LGC_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_limiter_gc(gcValue, ref convertedValue))
            {
                return false;
            }
            perChannelLimiterConfig.LimiterGainCoeff = convertedValue;

            int maxWaitValue = ConverterUtils.ConvertIDStrToInt32(((IConfigElement)limiterStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.LMAX_WAIT_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_limiter_max_wait(maxWaitValue, ref convertedValue))
            {
                return false;
            }
            perChannelLimiterConfig.LimiterMaxWait = convertedValue;

            uint attackRTValue = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)limiterStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.LGAIN_ATTACK_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_lim_at_rt(attackRTValue, samplingRate, ref convertedValue))
            {
                return false;
            }
            perChannelLimiterConfig.LimiterGainAttack = convertedValue;

            uint releaseRTValue = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)limiterStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.LGAIN_RELEASE_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_lim_at_rt(releaseRTValue, samplingRate, ref convertedValue))
            {
                return false;
            }
            perChannelLimiterConfig.LimiterGainRelease = convertedValue;

            uint gainAttackValue = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)limiterStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.LA_CO_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_limiter_attak_coeff(gainAttackValue, ref convertedValue))
            {
                return false;
            }
            perChannelLimiterConfig.LimiterAttackCoeff = convertedValue;

            uint releaseCoeffValue = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)limiterStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.LR_CO_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_limiter_release_coeff(releaseCoeffValue, ref convertedValue))
            {
                return false;
            }
            perChannelLimiterConfig.LimiterReleaseCoeff = convertedValue;

            int hardThresholdValue = ConverterUtils.ConvertIDStrToInt32(((IConfigElement)limiterStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.LHARD_THR_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_limiter_hard_threshold(hardThresholdValue, ref convertedValue))
            {
                return false;
            }
            perChannelLimiterConfig.LimiterHardThreshold = convertedValue;


            return true;
        }

        /// <summary>
        /// Writes the same nine limiter fields back. A value that fails to convert is skipped and
        /// leaves its element unchanged; only a SetValue that rejects a converted value returns
        /// false. outputValue and outputValueInt32 are reused across fields, but each is written
        /// only right after a successful conversion into it.
        /// </summary>
        private static bool UpdateLimiterStructWithPerChannelLimiterConfig(IStruct limiterStruct,
            LimiterConfigUIParam.PerChannelLimiterConfig perChannelLimiterConfig, uint samplingRate)
        {
            uint outputValue = 0;
            int outputValueInt32 = 0;
            if (CSimUtils.ConvertUItoDSP_limiter_threshold(perChannelLimiterConfig.LimiterThreshold, ref outputValueInt32) &&
                !((IConfigElement)limiterStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.LIM_THRESHOLD_INDEX]).SetValue(outputValueInt32.ToString()))
            {
                return false;
            }
            if (CSimUtils.ConvertUItoDSP_limiter_makeup_gain(perChannelLimiterConfig.LimiterMakeupGain, ref outputValueInt32) &&
                !((IConfigElement)limiterStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.LMAKEUP_GAIN_INDEX]).SetValue(outputValueInt32.ToString()))
            {
                return false;
            }

            if (CSimUtils.ConvertUItoDSP_limiter_gc(perChannelLimiterConfig.LimiterGainCoeff, ref outputValueInt32) &&
                !((IConfigElement)limiterStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.LGC_INDEX]).SetValue(outputValueInt32.ToString()))
            {
                return false;
            }
            if (CSimUtils.ConvertUItoDSP_limiter_max_wait(perChannelLimiterConfig.LimiterMaxWait, ref outputValueInt32) &&
                !((IConfigElement)limiterStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.LMAX_WAIT_INDEX]).SetValue(outputValueInt32.ToString()))
            {
                return false;
            }

            if (CSimUtils.ConvertUItoDSP_lim_at_rt(perChannelLimiterConfig.LimiterGainAttack, samplingRate, ref outputValue) &&
                !((IConfigElement)limiterStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.LGAIN_ATTACK_INDEX]).SetValue(outputValue.ToString()))
            {
                return false;
            }
            if (CSimUtils.ConvertUItoDSP_lim_at_rt(perChannelLimiterConfig.LimiterGainRelease, samplingRate, ref outputValue) &&
                !((IConfigElement)limiterStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.LGAIN_RELEASE_INDEX]).SetValue(outputValue.ToString()))
            {
                return false;
            }

            if (CSimUtils.ConvertUItoDSP_limiter_attak_coeff(perChannelLimiterConfig.LimiterAttackCoeff, ref outputValue) &&
                !((IConfigElement)limiterStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.LA_CO_INDEX]).SetValue(outputValue.ToString()))
            {
                return false;
            }
            if (CSimUtils.ConvertUItoDSP_limiter_release_coeff(perChannelLimiterConfig.LimiterReleaseCoeff, ref outputValue) &&
                !((IConfigElement)limiterStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.LR_CO_INDEX]).SetValue(outputValue.ToString()))
            {
                return false;
            }
            if (CSimUtils.ConvertUItoDSP_limiter_hard_threshold(perChannelLimiterConfig.LimiterHardThreshold, ref outputValueInt32) &&
                !((IConfigElement)limiterStruct.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.LHARD_THR_INDEX]).SetValue(outputValueInt32.ToString()))
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// Reads per-band DRC delays that are shared by every channel. Then, for each listed
        /// channel, it fills the mute flags and every band's DRC values from the struct mapped to
        /// that channel. samplingRate is a double here, and the caller's uint rate converts to it
        /// implicitly.
        /// </summary>
        private bool UpdateSubBandDRCConfigViewModelWithConfigParam(IParamDefinition paramDefinition, SubBandDRCConfigUIParam subBandDRCConfigViewModel, double samplingRate)
        {
            IConfigElementArray drcDelayArray = (IConfigElementArray)paramDefinition.ElementsList[(int)MBDRCv4Consts.ConfigParamIndex.DRC_DELAY_ARRAY_INDEX];
            var drcDelaysPerBandMap = new Dictionary<uint, SharedSubBandDRCConfig>();
            // Delays are keyed by band index and applied to every channel below. Each element's
            // text is parsed as an unsigned value and cast to short before conversion.
            for (uint i = 0; i < drcDelayArray.ArrayLength; i++)
            {
                double intermediaValue = 0;
                CSimUtils.ConvertDSPtoUI_Delay((short)ConverterUtils.ConvertIDStrToUInt32(drcDelayArray.ConfigElementsList[(int)i].GetValue()), samplingRate, ref intermediaValue);
                drcDelaysPerBandMap.Add(i, new SharedSubBandDRCConfig(i) { drc_delay = intermediaValue });
            }


            List<ChannelConfigItem> configItemList = GetChannelConfigsListFromConfigParam(paramDefinition);
            if (!AreListsEqual(configItemList, subBandDRCConfigViewModel.ChannelTypeList))
            {
                subBandDRCConfigViewModel.ChannelTypeList = configItemList;
            }

            Dictionary<uint, IStruct> channelStructMap = new Dictionary<uint, IStruct>();


            IStructArray structArray = paramDefinition.ElementsList[(int)MBDRCv4Consts.ConfigParamIndex.CHANNEL_STRUCT_ARRAY_INDEX] as IStructArray;
            // Same struct-to-channel mapping as the limiter reader: the first struct naming an id
            // wins, later ones are logged, and an empty mask maps to id 0.
            foreach (IStruct structItem in structArray.StructsList)
            {
                uint Val1 = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)structItem.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.VAL_1_2_FOR_XOVER_INDEX]).GetValue());
                uint Val2 = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)structItem.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.VAL_2_FOR_XOVER_INDEX]).GetValue());
                ulong val64 = Val2;
                val64 <<= 32;
                val64 |= Val1;
                List<uint> channelTypes = GetSetBitsPositions(val64);
                if (channelTypes.Count == 0)
                {
                    if (!channelStructMap.ContainsKey(0))
                    {
                        channelStructMap.Add(0, structItem);
                    }
                    else
                    {
                        _logger.Log(LogMsgTypes.Warning, LOG_TAG, "Config for the Same Channel with Id = 0 already exists", new string[] { });
                        continue;
                    }
                }
                else
                {
                    foreach (uint channelId in channelTypes)
                    {
                        if (!channelStructMap.ContainsKey(channelId))
                        {
                            channelStructMap.Add(channelId, structItem);
                        }
                        else
                        {
                            _logger.Log(LogMsgTypes.Warning, LOG_TAG, "Config for the Same Channel with Id = " + channelId + " already exists", new string[] { });
                            continue;
                        }
                    }
                }
                
            }


            var savedSelectedChannelType = subBandDRCConfigViewModel.SelectedChannelType;
            // The band count comes from NUM_BANDS and bounds the band loop below. The delay array
            // needs at least that many elements, and each channel's band structs and DRCConfigData
            // need at least that many entries.
            subBandDRCConfigViewModel.NumOfBand = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)paramDefinition.ElementsList[(int)MBDRCv4Consts.ConfigParamIndex.NUM_BANDS_INDEX]).GetValue());
            foreach (ChannelConfigItem channel in subBandDRCConfigViewModel.ChannelTypeList)
            {
                subBandDRCConfigViewModel.SelectedChannelType = channel;
                // There is no ContainsKey check here, so a listed channel with no mapped struct
                // makes the indexer throw KeyNotFoundException.
                var muteFlagValue = (IConfigElementArray)channelStructMap[channel.Id].ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.MUTE_BAND_VALUE];

                // Mute flags are compared against the first element. When all are equal, every
                // band's MuteFlag becomes false; otherwise an element value of 0 means true.
                // Example: elements {0, 0} give false, false, and {0, 1} give true, false.
                int MuteFlagForAllBands = ConverterUtils.ConvertIDStrToInt32(muteFlagValue.ConfigElementsList.FirstOrDefault().GetValue());
                bool AllMuteFlagsAreSame = true;
                for (int i = 0; i < muteFlagValue.ArrayLength; i++)
                {
                    if (MuteFlagForAllBands != ConverterUtils.ConvertIDStrToInt32(muteFlagValue.ConfigElementsList[i].GetValue()))
                    {
                        AllMuteFlagsAreSame = false;
                        break;
                    }
                }
                IStructArray subBandDRCStructs = (IStructArray)channelStructMap[channel.Id].ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.FIRST_DRC_SUB_BAND_ARRAY_INDEX];
                SubBandDRCConfigUIParam.PerChannelSubBandDRCConfig subBandDrcViewModel = subBandDRCConfigViewModel.CurrentChannelData;

                for (int i = 0; i < subBandDRCConfigViewModel.NumOfBand; i++)
                {
                    subBandDrcViewModel.DRCConfigData[i].DRCDelay = drcDelaysPerBandMap[(uint)i].drc_delay;
                    if (AllMuteFlagsAreSame)
                    {
                        subBandDrcViewModel.DRCConfigData[i].MuteFlag = false;
                    }
                    else
                    {
                        subBandDrcViewModel.DRCConfigData[i].MuteFlag = (ConverterUtils.ConvertIDStrToInt32(muteFlagValue.ConfigElementsList[i].GetValue()) == 0) ? true : false;
                    }
                    // Band i of the view model reads struct i of the channel's band struct array.
                    var bandParamStruct = subBandDRCStructs.StructsList[i];
                    if (!UpdatePerBandDRCConfigParamWithStructData(subBandDrcViewModel.DRCConfigData[i], bandParamStruct, samplingRate))
                    {
                        return false;
                    }
                }
            }

            if (savedSelectedChannelType != null)
            {
                subBandDRCConfigViewModel.SelectedChannelType = savedSelectedChannelType;
            }
            else
            {
                subBandDRCConfigViewModel.SelectedChannelType = subBandDRCConfigViewModel.ChannelTypeList.FirstOrDefault();
            }

            return true;
        }

        /// <summary>
        /// Fills every band of one channel with the defaults of the first band struct in the first
        /// channel struct. It works on a clone of the configuration parameter reset with
        /// ApplyDefaultDataToValues, so every band receives the same defaults. Returns false, after
        /// logging, when the module has no configuration parameter or the defaults cannot be
        /// applied.
        /// </summary>
        public static bool UpdateViewModelWithDefaultData(IModuleDefinition moduleDefinition,
            SubBandDRCConfigUIParam.PerChannelSubBandDRCConfig perChannelSubDRCConfig, uint samplingRate)
        {
            var paramDefinition = moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == MBDRCv4Consts.PARAM_ID_MBDRC_CONFIG);
            if (paramDefinition == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Unable to find Param Definition for Id = " + ConverterUtils.ConvertIDUInt32ToStr(MBDRCv4Consts.PARAM_ID_MBDRC_CONFIG), new string[] { });
                return false;
            }
            paramDefinition = paramDefinition.Clone();
            if (!paramDefinition.ApplyDefaultDataToValues(null))
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Unable to Update the ParamDefinition Object with Default Values", new string[] { });
                return false;
            }
            var channelStructArray = (IStructArray)paramDefinition.ElementsList[(int)MBDRCv4Consts.ConfigParamIndex.CHANNEL_STRUCT_ARRAY_INDEX];
            var fsttructPerChannel = (IStructArray)channelStructArray.StructsList.FirstOrDefault().ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.FIRST_DRC_SUB_BAND_ARRAY_INDEX];
            var fstStructPerBand = fsttructPerChannel.StructsList.FirstOrDefault();
            for (int i = 0; i < perChannelSubDRCConfig.DRCConfigData.Count; i++)
            {
                if (!UpdatePerBandDRCConfigParamWithStructData(perChannelSubDRCConfig.DRCConfigData[i], fstStructPerBand, samplingRate))
                {
                    return false;
                }
            }


            return true;

            //Can't update Band Delay, Mute FLags;

        }

        /// <summary>
        /// Single-band form of the overload above: the first band struct of the first channel
        /// struct, in the reset clone, supplies the defaults.
        /// </summary>
        public static bool UpdateViewModelWithDefaultData(IModuleDefinition moduleDefinition,
            PerBandDRCConfigParam perBandDRCConfigParam, uint samplingRate)
        {
            var paramDefinition = moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == MBDRCv4Consts.PARAM_ID_MBDRC_CONFIG);
            if (paramDefinition == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Unable to find Param Definition for Id = " + ConverterUtils.ConvertIDUInt32ToStr(MBDRCv4Consts.PARAM_ID_MBDRC_CONFIG), new string[] { });
                return false;
            }
            paramDefinition = paramDefinition.Clone();
            if (!paramDefinition.ApplyDefaultDataToValues(null))
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Unable to Update the ParamDefinition Object with Default Values", new string[] { });
                return false;
            }
            var channelStructArray = (IStructArray)paramDefinition.ElementsList[(int)MBDRCv4Consts.ConfigParamIndex.CHANNEL_STRUCT_ARRAY_INDEX];
            var firstPerChannelStructArray = (IStructArray)channelStructArray.StructsList.FirstOrDefault().ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.FIRST_DRC_SUB_BAND_ARRAY_INDEX];
            var structPerFirstBand = firstPerChannelStructArray.StructsList.FirstOrDefault();

            return UpdatePerBandDRCConfigParamWithStructData(perBandDRCConfigParam, structPerFirstBand, samplingRate);
        }

        /// <summary>
        /// Same lookup for the limiter: the limiter struct of the first channel struct, in the
        /// reset clone, supplies the defaults, converted at samplingRate.
        /// </summary>
        public static bool UpdateViewModelWithDefaultData(IModuleDefinition moduleDefinition,
            LimiterConfigUIParam.PerChannelLimiterConfig perchannelLimiterConfig, uint samplingRate)
        {
            var paramDefinition = moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == MBDRCv4Consts.PARAM_ID_MBDRC_CONFIG);
            if (paramDefinition == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Unable to find Param Definition for Id = " + ConverterUtils.ConvertIDUInt32ToStr(MBDRCv4Consts.PARAM_ID_MBDRC_CONFIG), new string[] { });
                return false;
            }
            paramDefinition = paramDefinition.Clone();
            if (!paramDefinition.ApplyDefaultDataToValues(null))
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Unable to Update the ParamDefinition Object with Default Values", new string[] { });
                return false;
            }
            var channelStructArray = (IStructArray)paramDefinition.ElementsList[(int)MBDRCv4Consts.ConfigParamIndex.CHANNEL_STRUCT_ARRAY_INDEX];
            var firstLimiterStruct = (IStruct)channelStructArray.StructsList.FirstOrDefault().ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.LIMITER_STRUCT_INDEX];

            return UpdatePerChannelLimiterConfigWithLimiterStruct(perchannelLimiterConfig, firstLimiterStruct, samplingRate);
        }

        /// <summary>
        /// Reads one band's DRC struct into the view model. The down-sample level is read before
        /// the attack and release values, because each of those conversions takes it as an input.
        /// The mode reads as true for element value 0, and the linked flag reads as true only for
        /// 1. Returns false at the first conversion that fails, with earlier fields already
        /// assigned.
        /// </summary>
        private static bool UpdatePerBandDRCConfigParamWithStructData(PerBandDRCConfigParam perBandDRCConfigParam,
            IStruct subBandDRCStruct, double samplingRate)
        {
            double convertedValue = 0;

            perBandDRCConfigParam.Drc_mode = ConverterUtils.ConvertStringToI16(((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DRC_MODE_INDEX]).GetValue()) == 0 ? true : false;
            perBandDRCConfigParam.Drc_linked_flag = ConverterUtils.ConvertStringToI16(((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DRC_LINK_FLAG_INDEX]).GetValue()) == 1 ? true : false;
            perBandDRCConfigParam.Drc_down_sample_level = ConverterUtils.ConvertStringToI16(((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DRC_DOWN_SAMPLE_LEVEL_INDEX]).GetValue());
            ushort RMSTavValue = ConverterUtils.ConvertStringToUI16(((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DRC_RMS_TIME_AVERAGE_CONST_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_RMSTav(RMSTavValue, samplingRate, ref convertedValue))
            {
                return false;
            }
            perBandDRCConfigParam.Drc_rms_time_avg_const = convertedValue;

            ushort makeupValue = ConverterUtils.ConvertStringToUI16(((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DRC_MAKEUP_GAIN_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_MakeupGain(makeupValue, ref convertedValue))
            {
                return false;
            }
            perBandDRCConfigParam.SetMakeupGain(convertedValue);

            short downThreshold = ConverterUtils.ConvertStrValToInt16(((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWN_EXPDR_THRESHOLD_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_threshold(downThreshold, ref convertedValue))
            {
                return false;
            }
            perBandDRCConfigParam.Set_Down_expdr_threshold(convertedValue);

            short expSlope = ConverterUtils.ConvertStrValToInt16(((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWN_EXPDR_SLOPE_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_expa_ratio(expSlope, ref convertedValue))
            {
                return false;
            }
            perBandDRCConfigParam.Set_Down_expdr_slope(convertedValue);

            ushort hystValue = ConverterUtils.ConvertStrValToUInt16(((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWN_EXPDR_HYST_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_hysterisis(hystValue, ref convertedValue))
            {
                return false;
            }
            perBandDRCConfigParam.Down_expdr_hysteresis = convertedValue;

            uint attackRTValue = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWN_EXPDR_ATTACK_INDEX]).GetValue());
            // Attack and release times here depend on both the sampling rate and the band's
            // down-sample level read above.
            if (!CSimUtils.ConvertDSPtoUI_at_rt(attackRTValue, samplingRate, perBandDRCConfigParam.Drc_down_sample_level, ref convertedValue))
            {
                return false;
            }
            perBandDRCConfigParam.Down_expdr_attack = convertedValue;

            uint releaseRTValue = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWN_EXPDR_RELEASE_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_at_rt(releaseRTValue, samplingRate, perBandDRCConfigParam.Drc_down_sample_level, ref convertedValue))
            {
                return false;
            }
            perBandDRCConfigParam.Down_expdr_release = convertedValue;


            int expMinGain = ConverterUtils.ConvertIDStrToInt32(((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWN_EXPDR_MIN_GAIN_DB_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_expa_min_gain(expMinGain, ref convertedValue))
            {
                return false;
            }
            perBandDRCConfigParam.Set_Down_expdr_min_gain_db(convertedValue);


            short upThreshold = ConverterUtils.ConvertStrValToInt16(((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.UPCOMPRESSOR_THRESHOLD_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_threshold(upThreshold, ref convertedValue))
            {
                return false;
            }
            perBandDRCConfigParam.Set_Up_compr_threshold(convertedValue);

            ushort upSlop = ConverterUtils.ConvertStrValToUInt16(((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.UPCOMPRESSOR_SLOPE_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_comp_ratio(upSlop, ref convertedValue))
            {
                return false;
            }
            perBandDRCConfigParam.Set_Up_compr_slope(convertedValue);

            uint upAttackRTValue = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.UPCOMPRESSOR_ATTACK_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_at_rt(upAttackRTValue, samplingRate, perBandDRCConfigParam.Drc_down_sample_level, ref convertedValue))
            {
                return false;
            }
            perBandDRCConfigParam.Up_compr_attack = convertedValue;

            uint upReleaseRTValue = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.UPCOMPRESSOR_RELEASE_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_at_rt(upReleaseRTValue, samplingRate, perBandDRCConfigParam.Drc_down_sample_level, ref convertedValue))
            {
                return false;
            }
            perBandDRCConfigParam.Up_compr_release = convertedValue;

            ushort upHystRTValue = ConverterUtils.ConvertStrValToUInt16(((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.UPCOMPRESSOR_HYSTERESIS_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_hysterisis(upHystRTValue, ref convertedValue))
            {
                return false;
            }
            perBandDRCConfigParam.Up_compr_hysteresis = convertedValue;

            short downComThreshold = ConverterUtils.ConvertStrValToInt16(((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWNCOMPRESSOR_THRESHOLD_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_threshold(downComThreshold, ref convertedValue))
            {
                return false;
            }
            perBandDRCConfigParam.Set_Down_compr_threshold(convertedValue);

            ushort comSlop = ConverterUtils.ConvertStrValToUInt16(((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWNCOMPRESSOR_SLOPE_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_comp_ratio(comSlop, ref convertedValue))
            {
                return false;
            }
            perBandDRCConfigParam.Set_Down_compr_slope(convertedValue);

            ushort comHystRTValue = ConverterUtils.ConvertStrValToUInt16(((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWNCOMPRESSOR_HYSTERESIS_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_hysterisis(comHystRTValue, ref convertedValue))
            {
                return false;
            }
            perBandDRCConfigParam.Down_compr_hysteresis = convertedValue;

            uint downComAttackRTValue = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWNCOMPRESSOR_ATTACK_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_at_rt(downComAttackRTValue, samplingRate, perBandDRCConfigParam.Drc_down_sample_level, ref convertedValue))
            {
                return false;
            }
            perBandDRCConfigParam.Down_compr_attack = convertedValue;

            uint downComReleaseRTValue = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWNCOMPRESSOR_RELEASE_INDEX]).GetValue());
            if (!CSimUtils.ConvertDSPtoUI_at_rt(downComReleaseRTValue, samplingRate, perBandDRCConfigParam.Drc_down_sample_level, ref convertedValue))
            {
                return false;
            }
            perBandDRCConfigParam.Down_compr_release = convertedValue;



            return true;
        }

        /// <summary>
        /// Writes each band's view-model data into the band struct at the same index. The counts
        /// must match. After that, every band is attempted even when an earlier one fails, and the
        /// result is false if any band failed.
        /// </summary>
        private static bool UpdateSubBandDRCStructWithPerBandDRCConfigParam(IStructArray subBandDRCStructArray,
            SubBandDRCConfigUIParam.PerChannelSubBandDRCConfig perChannelSubBandDRCConfig, double samplingRate)
        {
            bool result = true;
            if (subBandDRCStructArray.StructsList.Count != perChannelSubBandDRCConfig.DRCConfigData.Count)
            {
                return false;
            }
            for (int i = 0; i < subBandDRCStructArray.StructsList.Count; i++)
            {
                if (!UpdateSubBandDRCStructWithPerBandDRCConfigParam(subBandDRCStructArray.StructsList[i],
                    perChannelSubBandDRCConfig.DRCConfigData[i], samplingRate))
                {
                    result = false;
                }

            }
            return result;
        }

        /// <summary>
        /// Logs the rejected value together with the element's minimum and maximum, so a failed
        /// write shows the allowed range.
        /// </summary>
        private static void LogRangeError(IConfigElement configElement, string value, string paramName) {
            string msg = string.Format("Failed to Set Value [{0}] to {1} ", value, paramName);
            string errorDetails = string.Format("Expected range[{0},{1}] ", configElement.GetMinValue(), configElement.GetMaxValue());
            Logger.Instance.LogEx(LogMsgTypes.Error, LOG_TAG, msg, errorDetails, new string[] {});
        }

        /// <summary>
        /// Writes every DRC field of one band, the inverse of
        /// UpdatePerBandDRCConfigParamWithStructData. Each field is attempted regardless of earlier
        /// failures. A rejected SetValue is logged with the element's range and turns the result
        /// false. A value that fails to convert is skipped without a log entry and leaves its
        /// element unchanged. The four dummy variables hold the converters' outputs by type and are
        /// reused from field to field.
        /// </summary>
        private static bool UpdateSubBandDRCStructWithPerBandDRCConfigParam(IStruct subBandDRCStruct, 
            PerBandDRCConfigParam perBandDRCConfigParam, double samplingRate)
        {
            bool result = true;
            ushort dummyForUshortSetters = 0;
            short dummyForShortSetters = 0;
            uint dummyForUIntSetters = 0;
            int dummyForIntSetters = 0;

           
            
            // Mode false writes "1" and true writes "0", the inverse of the reader, where 0 reads
            // as true.
            var drcMode = perBandDRCConfigParam.Drc_mode == false ? "1" : "0";
            if (!((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DRC_MODE_INDEX]).SetValue(drcMode))
            {
                LogRangeError((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DRC_MODE_INDEX], 
                    drcMode, "DRC Mode");
                result = false;
            }

            var drcFlag = perBandDRCConfigParam.Drc_linked_flag == true ? "1" : "0";
            if (!((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DRC_LINK_FLAG_INDEX]).SetValue(drcFlag))
            {
                LogRangeError((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DRC_LINK_FLAG_INDEX], 
                    drcFlag, "DRC Linked Flag");
                result = false;
            }
            // The down-sample level is written as its plain value without conversion. The same
            // view-model value also feeds the attack and release conversions below.
            if (!((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DRC_DOWN_SAMPLE_LEVEL_INDEX]).SetValue(perBandDRCConfigParam.Drc_down_sample_level.ToString()))
            {
                LogRangeError((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DRC_DOWN_SAMPLE_LEVEL_INDEX],
                    perBandDRCConfigParam.Drc_down_sample_level.ToString(), "DRC Down Sample level");
                result = false;
            }
            if (CSimUtils.ConvertUItoDSP_RMSTav(perBandDRCConfigParam.Drc_rms_time_avg_const, samplingRate, ref dummyForUshortSetters) &&
                !((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DRC_RMS_TIME_AVERAGE_CONST_INDEX]).SetValue(dummyForUshortSetters.ToString()))
            {
                LogRangeError((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DRC_RMS_TIME_AVERAGE_CONST_INDEX],
                    dummyForUshortSetters.ToString(), "DRC RMS Time Average Constant");
                result = false;
            }

            if (CSimUtils.ConvertUItoDSP_MakeupGain(perBandDRCConfigParam.Drc_makeup_gain, ref dummyForUshortSetters) &&
                !((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DRC_MAKEUP_GAIN_INDEX]).SetValue(dummyForUshortSetters.ToString()))
            {
                LogRangeError((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DRC_MAKEUP_GAIN_INDEX],
                    dummyForUshortSetters.ToString(), "DRC MakeUp Gain");
                result = false;
            }

            if (CSimUtils.ConvertUItoDSP_threshold(perBandDRCConfigParam.Down_expdr_threshold, ref dummyForShortSetters) &&
                !((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWN_EXPDR_THRESHOLD_INDEX]).SetValue(dummyForShortSetters.ToString()))
            {
                LogRangeError((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWN_EXPDR_THRESHOLD_INDEX],
                    dummyForShortSetters.ToString(), "Down Expander Threshold");
                result = false;
            }
            if (CSimUtils.ConvertUItoDSP_expa_ratio(perBandDRCConfigParam.Down_expdr_slope, ref dummyForShortSetters) &&
                !((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWN_EXPDR_SLOPE_INDEX]).SetValue(dummyForShortSetters.ToString()))
            {
                LogRangeError((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWN_EXPDR_SLOPE_INDEX],
                    dummyForShortSetters.ToString(), "Down Expander Slope");
                result = false;
            }
            if (CSimUtils.ConvertUItoDSP_hysterisis(perBandDRCConfigParam.Down_expdr_hysteresis, ref dummyForUshortSetters) &&
                !((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWN_EXPDR_HYST_INDEX]).SetValue(dummyForUshortSetters.ToString()))
            {
                LogRangeError((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWN_EXPDR_HYST_INDEX],
                    dummyForUshortSetters.ToString(), "Down Expander Hyseterisis");
                result = false;
            }
            // Attack and release conversions take both the sampling rate and the band's
            // down-sample level, matching the reader.
            if (CSimUtils.ConvertUItoDSP_at_rt(perBandDRCConfigParam.Down_expdr_attack, samplingRate, perBandDRCConfigParam.Drc_down_sample_level, ref dummyForUIntSetters) &&
                !((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWN_EXPDR_ATTACK_INDEX]).SetValue(dummyForUIntSetters.ToString()))
            {
                LogRangeError((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWN_EXPDR_ATTACK_INDEX],
                    dummyForUIntSetters.ToString(), "Down Expander Attack");
                result = false;
            }

            if (CSimUtils.ConvertUItoDSP_at_rt(perBandDRCConfigParam.Down_expdr_release, samplingRate, perBandDRCConfigParam.Drc_down_sample_level, ref dummyForUIntSetters) &&
                !((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWN_EXPDR_RELEASE_INDEX]).SetValue(dummyForUIntSetters.ToString()))
            {
                LogRangeError((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWN_EXPDR_RELEASE_INDEX],
                    dummyForUIntSetters.ToString(), "Down Expander Release");
                result = false;
            }

            if (CSimUtils.ConvertUItoDSP_expa_min_gain(perBandDRCConfigParam.Down_expdr_min_gain_db, ref dummyForIntSetters) &&
                !((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWN_EXPDR_MIN_GAIN_DB_INDEX]).SetValue(dummyForIntSetters.ToString()))
            {
                LogRangeError((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWN_EXPDR_MIN_GAIN_DB_INDEX],
                    dummyForIntSetters.ToString(), "Down Expander Min Gain Db");
                result = false;
            }

            if (CSimUtils.ConvertUItoDSP_threshold(perBandDRCConfigParam.Up_compr_threshold, ref dummyForShortSetters) &&
                !((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.UPCOMPRESSOR_THRESHOLD_INDEX]).SetValue(dummyForShortSetters.ToString()))
            {
                LogRangeError((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.UPCOMPRESSOR_THRESHOLD_INDEX],
                    dummyForShortSetters.ToString(), "Up Compressor Threshold");
                result = false;
            }
            if (CSimUtils.ConvertUItoDSP_comp_ratio(perBandDRCConfigParam.Up_compr_slope, ref dummyForUshortSetters) && 
                !((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.UPCOMPRESSOR_SLOPE_INDEX]).SetValue(dummyForUshortSetters.ToString()))
            {
                LogRangeError((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.UPCOMPRESSOR_SLOPE_INDEX],
                    dummyForUshortSetters.ToString(), "Up Compressor Slope");
                result = false;
            }
            if (CSimUtils.ConvertUItoDSP_at_rt(perBandDRCConfigParam.Up_compr_attack, samplingRate, perBandDRCConfigParam.Drc_down_sample_level, ref dummyForUIntSetters) &&
                !((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.UPCOMPRESSOR_ATTACK_INDEX]).SetValue(dummyForUIntSetters.ToString()))
            {
                LogRangeError((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.UPCOMPRESSOR_ATTACK_INDEX],
                    dummyForUIntSetters.ToString(), "Up Compressor Attack");
                result = false;
            }
            if (CSimUtils.ConvertUItoDSP_at_rt(perBandDRCConfigParam.Up_compr_release, samplingRate, perBandDRCConfigParam.Drc_down_sample_level, ref dummyForUIntSetters) &&
                !((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.UPCOMPRESSOR_RELEASE_INDEX]).SetValue(dummyForUIntSetters.ToString()))
            {
                LogRangeError((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.UPCOMPRESSOR_RELEASE_INDEX],
                    dummyForUIntSetters.ToString(), "Up Compressor Release");
                result = false;
            }
            if (CSimUtils.ConvertUItoDSP_hysterisis(perBandDRCConfigParam.Up_compr_hysteresis, ref dummyForUshortSetters) &&
                !((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.UPCOMPRESSOR_HYSTERESIS_INDEX]).SetValue(dummyForUshortSetters.ToString()))
            {
                LogRangeError((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.UPCOMPRESSOR_HYSTERESIS_INDEX],
                    dummyForUshortSetters.ToString(), "Up Compressor Hysteresis");
                result = false;
            }


            if (CSimUtils.ConvertUItoDSP_threshold(perBandDRCConfigParam.Down_compr_threshold, ref dummyForShortSetters) &&
                !((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWNCOMPRESSOR_THRESHOLD_INDEX]).SetValue(dummyForShortSetters.ToString()))
            {
                LogRangeError((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWNCOMPRESSOR_THRESHOLD_INDEX],
                    dummyForShortSetters.ToString(), "Down Compressor Threshold");
                result = false;
            }
            if (CSimUtils.ConvertUItoDSP_comp_ratio(perBandDRCConfigParam.Down_compr_slope, ref dummyForUshortSetters) && 
                !((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWNCOMPRESSOR_SLOPE_INDEX]).SetValue(dummyForUshortSetters.ToString()))
            {
                LogRangeError((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWNCOMPRESSOR_SLOPE_INDEX],
                    dummyForUshortSetters.ToString(), "Down Compressor Slope");
                result = false;
            }
            if (CSimUtils.ConvertUItoDSP_hysterisis(perBandDRCConfigParam.Down_compr_hysteresis, ref dummyForUshortSetters) &&
                !((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWNCOMPRESSOR_HYSTERESIS_INDEX]).SetValue(dummyForUshortSetters.ToString()))
            {
                LogRangeError((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWNCOMPRESSOR_HYSTERESIS_INDEX],
                    dummyForUshortSetters.ToString(), "Down Compressor Hysteresis");
                result = false;
            }
            if (CSimUtils.ConvertUItoDSP_at_rt(perBandDRCConfigParam.Down_compr_attack, samplingRate, perBandDRCConfigParam.Drc_down_sample_level, ref dummyForUIntSetters) &&
                !((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWNCOMPRESSOR_ATTACK_INDEX]).SetValue(dummyForUIntSetters.ToString()))
            {
                LogRangeError((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWNCOMPRESSOR_ATTACK_INDEX],
                    dummyForUIntSetters.ToString(), "Down Compressor Attack");
                result = false;
            }
            if (CSimUtils.ConvertUItoDSP_at_rt(perBandDRCConfigParam.Down_compr_release, samplingRate, perBandDRCConfigParam.Drc_down_sample_level, ref dummyForUIntSetters) &&
                !((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWNCOMPRESSOR_RELEASE_INDEX]).SetValue(dummyForUIntSetters.ToString()))
            {
                LogRangeError((IConfigElement)subBandDRCStruct.ChildrenList[(int)MBDRCv4Consts.DRCSubBandsModuleParamIndex.DOWNCOMPRESSOR_RELEASE_INDEX],
                    dummyForUIntSetters.ToString(), "Down Compressor Release");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Same shape as the limiter reader. It rebuilds the channel list if its ids changed and
        /// maps each channel id to its struct, where the first struct wins and duplicates are
        /// logged. It then selects each channel and copies its IIR struct array into its data,
        /// restoring the selection at the end. Returns false when a listed channel has no struct or
        /// a band's coefficient count does not match.
        /// </summary>
        private bool UpdateIIRFilterCoeffsViewModelWithConfigParam(IParamDefinition paramDefinition,
            IIRFilterCoeffs iirFilterCoeffs)
        {
            
            List<ChannelConfigItem> configItemList = GetChannelConfigsListFromConfigParam(paramDefinition);
            if (!AreListsEqual(configItemList, iirFilterCoeffs.ChannelTypeList))
            {
                iirFilterCoeffs.ChannelTypeList = configItemList;
            }

            Dictionary<uint, IStruct> channelStructMap = new Dictionary<uint, IStruct>();


            IStructArray structArray = paramDefinition.ElementsList[(int)MBDRCv4Consts.ConfigParamIndex.CHANNEL_STRUCT_ARRAY_INDEX] as IStructArray;
            foreach (IStruct structItem in structArray.StructsList)
            {
                uint Val1 = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)structItem.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.VAL_1_2_FOR_XOVER_INDEX]).GetValue());
                uint Val2 = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)structItem.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.VAL_2_FOR_XOVER_INDEX]).GetValue());
                ulong val64 = Val2;
                val64 <<= 32;
                val64 |= Val1;
                List<uint> channelTypes = GetSetBitsPositions(val64);
                if (channelTypes.Count == 0)
                {
                    if (!channelStructMap.ContainsKey(0))
                    {
                        channelStructMap.Add(0, structItem);
                    }
                    else
                    {
                        _logger.Log(LogMsgTypes.Warning, LOG_TAG, "Config for the Same Channel with Id = 0 already exists", new string[] { });
                        continue;
                    }
                }
                else
                {
                    foreach (uint channelId in channelTypes)
                    {
                        if (!channelStructMap.ContainsKey(channelId))
                        {
                            channelStructMap.Add(channelId, structItem);
                        }
                        else
                        {
                            _logger.Log(LogMsgTypes.Warning, LOG_TAG, "Config for the Same Channel with Id = " + channelId + " already exists", new string[] { });
                            continue;
                        }
                    }
                }
            }
            var savedSelectedChannelType = iirFilterCoeffs.SelectedChannelType;
            foreach (ChannelConfigItem channel in iirFilterCoeffs.ChannelTypeList)
            {
                if (!channelStructMap.ContainsKey(channel.Id))
                {
                    return false;
                }
                iirFilterCoeffs.SelectedChannelType = channel;

                PerChannelIIRCoeffs iirFilterPerChannelData = iirFilterCoeffs.CurrentChannelData;
                var iirFilterCoeffArray = (IStructArray)channelStructMap[channel.Id].ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.IIR_COEFFS_INDEX];

                if (!UpdatePerChannelIIRCoeffsWithIIRFilterStructArray(iirFilterPerChannelData, iirFilterCoeffArray))
                {
                    return false;
                }

            }
            if (savedSelectedChannelType != null)
            {
                iirFilterCoeffs.SelectedChannelType = savedSelectedChannelType;
            }
            else
            {
                iirFilterCoeffs.SelectedChannelType = iirFilterCoeffs.ChannelTypeList.FirstOrDefault();
            }

            return true;
        }//end of function

        /// <summary>
        /// Reads the current values of each band's IIR struct into the band at the same index. The
        /// band counts must match, and the first failing band stops the loop.
        /// </summary>
        private static bool UpdatePerChannelIIRCoeffsWithIIRFilterStructArray(PerChannelIIRCoeffs perChannelIIRCoeffs, IStructArray iirFilterStructArray)
        {
            if (perChannelIIRCoeffs.IIRCoeffs.Count != iirFilterStructArray.StructsList.Count)
            {
                return false;
            }

            for (int i = 0; i < perChannelIIRCoeffs.IIRCoeffs.Count; i++)
            {
                PerBandIIRCoeffs perBandIIRCoeff = perChannelIIRCoeffs.IIRCoeffs[i];
                IStruct iirFilterStructPerBand = iirFilterStructArray.StructsList[i];
                if (!UpdatePerBandIIRCoeffsWithCurrentValues(perBandIIRCoeff, iirFilterStructPerBand))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the default value strings of the stage counts and coefficients, not the current
        /// values; the default-data overloads use it. Fails when the coefficient array length
        /// differs from the view model's array, after the stage counts are already set.
        /// </summary>
        private static bool UpdatePerBandIIRCoeffs(PerBandIIRCoeffs perBandIIRCoeffs, IStruct iirFilterStruct)
        {
            perBandIIRCoeffs.Num_even_stages = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)iirFilterStruct.ChildrenList[(int)PerBandIIRCoeffs.IIR_FILTER_COEFFS_INDEX.IIR_EVEN_STAGE_INDEX])
                .GetDefaultValueStr(null));

            perBandIIRCoeffs.Num_odd_stages = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)iirFilterStruct.ChildrenList[(int)PerBandIIRCoeffs.IIR_FILTER_COEFFS_INDEX.IIR_ODD_STAGE_INDEX])
                .GetDefaultValueStr(null));


            IConfigElementArray arrayOfIIRCoeffs = (IConfigElementArray)iirFilterStruct.ChildrenList[(int)PerBandIIRCoeffs.IIR_FILTER_COEFFS_INDEX.IIR_COEFFS_INDEX];
            if (arrayOfIIRCoeffs.ArrayLength != perBandIIRCoeffs.IIRCoeffs.Length)
            {
                return false;
            }

            for (int j = 0; j < arrayOfIIRCoeffs.ArrayLength; j++)
            {
                perBandIIRCoeffs.IIRCoeffs[j] = ConverterUtils.ConvertStringToI32(arrayOfIIRCoeffs.ConfigElementsList[j]
                    .GetDefaultValueStr(null));
            }
            return true;

        }

        /// <summary>
        /// Same as UpdatePerBandIIRCoeffs, including the length check, but reads the current values
        /// with GetValue.
        /// </summary>
        private static bool UpdatePerBandIIRCoeffsWithCurrentValues(PerBandIIRCoeffs perBandIIRCoeffs, IStruct iirFilterStruct)
        {
            perBandIIRCoeffs.Num_even_stages = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)iirFilterStruct.ChildrenList[(int)PerBandIIRCoeffs.IIR_FILTER_COEFFS_INDEX.IIR_EVEN_STAGE_INDEX])
                .GetValue());

            perBandIIRCoeffs.Num_odd_stages = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)iirFilterStruct.ChildrenList[(int)PerBandIIRCoeffs.IIR_FILTER_COEFFS_INDEX.IIR_ODD_STAGE_INDEX])
                .GetValue());

            IConfigElementArray arrayOfIIRCoeffs = (IConfigElementArray)iirFilterStruct.ChildrenList[(int)PerBandIIRCoeffs.IIR_FILTER_COEFFS_INDEX.IIR_COEFFS_INDEX];
            if (arrayOfIIRCoeffs.ArrayLength != perBandIIRCoeffs.IIRCoeffs.Length)
            {
                return false;
            }

            for (int j = 0; j < arrayOfIIRCoeffs.ArrayLength; j++)
            {
                perBandIIRCoeffs.IIRCoeffs[j] = ConverterUtils.ConvertStringToI32(arrayOfIIRCoeffs.ConfigElementsList[j]
                    .GetValue());
            }
            return true;
        }

        /// <summary>
        /// Writes each band's coefficients into the struct at the same index. The band counts must
        /// match, and the first failing band stops the loop.
        /// </summary>
        private static bool UpdateIIRFilterStructArrayWithPerChannelIIRCoeffs(PerChannelIIRCoeffs perChannelIIRCoeffs,
IStructArray iirFilterStructArray)
        {
            if (perChannelIIRCoeffs.IIRCoeffs.Count != iirFilterStructArray.StructsList.Count)
            {
                return false;
            }
            for (int i = 0; i < perChannelIIRCoeffs.IIRCoeffs.Count; i++)
            {
                PerBandIIRCoeffs perBandIIRCoeff = perChannelIIRCoeffs.IIRCoeffs[i];
                IStruct iirFilterStructPerBand = iirFilterStructArray.StructsList[i];
                if (!UpdateIIRFilterStructWithPerBandIIRCoeffs(iirFilterStructPerBand, perBandIIRCoeff))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the even and odd stage counts, then every coefficient, logging and returning
        /// false at the first rejected value. Elements written before the failure keep their new
        /// values.
        /// </summary>
        private static bool UpdateIIRFilterStructWithPerBandIIRCoeffs(IStruct iirFilterStruct, PerBandIIRCoeffs perBandIIRCoeffs)
        {
            
            if (!((IConfigElement)iirFilterStruct.ChildrenList[(int)PerBandIIRCoeffs.IIR_FILTER_COEFFS_INDEX.IIR_EVEN_STAGE_INDEX])
                .SetValue(perBandIIRCoeffs.Num_even_stages.ToString()))
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Unable to set Value " + perBandIIRCoeffs.Num_even_stages + " for IIR Number of Even Stages", new string[] { });
                return false;
            }

            if (!((IConfigElement)iirFilterStruct.ChildrenList[(int)PerBandIIRCoeffs.IIR_FILTER_COEFFS_INDEX.IIR_ODD_STAGE_INDEX])
                .SetValue(perBandIIRCoeffs.Num_odd_stages.ToString()))
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Unable to set Value " + perBandIIRCoeffs.Num_odd_stages + " for IIR Number of Odd Stages", new string[] { });
                return false;
            }


            IConfigElementArray arrayOfIIRCoeffs = (IConfigElementArray)iirFilterStruct.ChildrenList[(int)PerBandIIRCoeffs.IIR_FILTER_COEFFS_INDEX.IIR_COEFFS_INDEX];
            if (arrayOfIIRCoeffs.ArrayLength != perBandIIRCoeffs.IIRCoeffs.Length)
            {
                return false;
            }
            int index = 0;
            for (index = 0; index < arrayOfIIRCoeffs.ArrayLength; index++)
            {
                if (!arrayOfIIRCoeffs.ConfigElementsList[index]
               .SetValue(perBandIIRCoeffs.IIRCoeffs[index].ToString()))
                {
                    Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Unable to set Value " + perBandIIRCoeffs.IIRCoeffs[index] + " for IIR Coeffs at Index = " + index, new string[] { });
                    return false;
                }
            }
            return true;

        }

        /// <summary>
        /// Fills every band of one channel from the KeyStructureDefinition of the first channel's
        /// IIR struct array, using its default value strings, so all bands get the same defaults.
        /// </summary>
        public static bool UpdateViewModelWithDefaultData(IModuleDefinition moduleDefinition,
            PerChannelIIRCoeffs perChannelIIRCoeffs)
        {
            var paramDefinition = moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == MBDRCv4Consts.PARAM_ID_MBDRC_CONFIG);
            if (paramDefinition == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Unable to find Param Definition for Id = " + ConverterUtils.ConvertIDUInt32ToStr(MBDRCv4Consts.PARAM_ID_MBDRC_CONFIG), new string[] { });
                return false;
            }
            paramDefinition = paramDefinition.Clone();
            if (!paramDefinition.ApplyDefaultDataToValues(null))
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Unable to Update the ParamDefinition Object with Default Values", new string[] { });
                return false;
            }
            var channelStructArray = (IStructArray)paramDefinition.ElementsList[(int)MBDRCv4Consts.ConfigParamIndex.CHANNEL_STRUCT_ARRAY_INDEX];
            var firstPerChannelStructArray = (IStructArray)channelStructArray.StructsList.FirstOrDefault().ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.IIR_COEFFS_INDEX];
            // The template comes from KeyStructureDefinition, not from the first element of
            // StructsList as in the DRC and limiter overloads.
            var structPerFirstBand= firstPerChannelStructArray.KeyStructureDefinition;
            for (int i = 0; i < perChannelIIRCoeffs.IIRCoeffs.Count; i++)
            {
                if (!UpdatePerBandIIRCoeffs(perChannelIIRCoeffs.IIRCoeffs[i], structPerFirstBand))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Single-band form of the overload above, using the same KeyStructureDefinition.
        /// </summary>
        public static bool UpdateViewModelWithDefaultData(IModuleDefinition moduleDefinition,
            PerBandIIRCoeffs perBandIIRCoeffs)
        {
            var paramDefinition = moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == MBDRCv4Consts.PARAM_ID_MBDRC_CONFIG);
            if (paramDefinition == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Unable to find Param Definition for Id = " + ConverterUtils.ConvertIDUInt32ToStr(MBDRCv4Consts.PARAM_ID_MBDRC_CONFIG), new string[] { });
                return false;
            }
            paramDefinition = paramDefinition.Clone();
            if (!paramDefinition.ApplyDefaultDataToValues(null))
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Unable to Update the ParamDefinition Object with Default Values", new string[] { });
                return false;
            }
            var channelStructArray = (IStructArray)paramDefinition.ElementsList[(int)MBDRCv4Consts.ConfigParamIndex.CHANNEL_STRUCT_ARRAY_INDEX];
            var firstPerChannelStructArray = (IStructArray)channelStructArray.StructsList.FirstOrDefault().ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.IIR_COEFFS_INDEX];
            var structPerFirstBand = firstPerChannelStructArray.KeyStructureDefinition;

            return UpdatePerBandIIRCoeffs(perBandIIRCoeffs, structPerFirstBand);
        }

        /// <summary>
        /// Copies the crossover frequencies of the first struct in a clone of the crossover
        /// parameter reset to defaults. They are read with GetValue after ApplyDefaultDataToValues,
        /// so they are the applied defaults. The target list must be at least as long as the
        /// struct's array.
        /// </summary>
        public static bool UpdateViewModelWithDefaultData(IModuleDefinition moduleDefinition,
            XOverFrequenciesUIParam.PerChannelFilterXOverFrequencies perChannelFilterXOverFrequencies)
        {
            var paramDefinition = moduleDefinition.ParamDefinitions.FirstOrDefault(item => item.ParamId == MBDRCv4Consts.PARAM_ID_MBDRC_XO_FREQUENCY);
            if (paramDefinition == null)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Unable to find Param Definition for Id = " + ConverterUtils.ConvertIDUInt32ToStr(MBDRCv4Consts.PARAM_ID_MBDRC_XO_FREQUENCY), new string[] { });
                return false;
            }
            paramDefinition = paramDefinition.Clone();
            if (!paramDefinition.ApplyDefaultDataToValues(null))
            {
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Unable to Update the ParamDefinition Object with Default Values", new string[] { });
                return false;
            }
            IStructArray structArray = paramDefinition.ElementsList[(int)MBDRCv4Consts.XOverFrequenciesParamIndex.STRUCT_ARRAY_INDEX] as IStructArray;
            IConfigElementArray xOverFreqArray = (IConfigElementArray)structArray.StructsList.FirstOrDefault().ChildrenList[(int)MBDRCv4Consts.XOverFrequenciesParamIndex.XOVER_FREQ_IN_HZ_ARRAY];
            int index = 0;
            foreach (IConfigElement configElement in xOverFreqArray.ConfigElementsList)
            {
                perChannelFilterXOverFrequencies.XOverFrequencies[index].XOverFreq =
                    ConverterUtils.ConvertIDStrToUInt32(configElement.GetValue());
                index++;
            }

            return true;
        }

        /// <summary>
        /// Builds the sorted list of supported channels named by any struct mask in the
        /// configuration parameter. Each id is added once even when several structs name it, and
        /// ids not in the supported list are dropped.
        /// </summary>
        private List<ChannelConfigItem> GetChannelConfigsListFromConfigParam(IParamDefinition paramDefinition)
        {
            List<ChannelConfigItem> channelsList = new List<ChannelConfigItem>();
            IStructArray structArray = paramDefinition.ElementsList[(int)MBDRCv4Consts.ConfigParamIndex.CHANNEL_STRUCT_ARRAY_INDEX] as IStructArray;
            foreach (IStruct structItem in structArray.StructsList)
            {
                uint Val1 = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)structItem.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.VAL_1_2_FOR_XOVER_INDEX]).GetValue());
                uint Val2 = ConverterUtils.ConvertIDStrToUInt32(((IConfigElement)structItem.ChildrenList[(int)MBDRCv4Consts.ModuleParamIndex.VAL_2_FOR_XOVER_INDEX]).GetValue());
                ulong val64 = Val2;
                val64 <<= 32;
                val64 |= Val1;
                List<uint> channelTypes = GetSetBitsPositions(val64);
                foreach (uint channelId in channelTypes)
                {
                    ChannelConfigItem channelConfigItem = _channelConfigItemsList.FirstOrDefault(item => item.Id == channelId);
                    if (channelConfigItem != null && channelsList.Find((item) => { return item.Id == channelConfigItem.Id; }) == null)
                    {
                        channelsList.Add(channelConfigItem);
                    }
                }
            }
            // No channel found means a single shared configuration, so the first supported channel
            // stands in. If the supported list is empty, the list stays empty.
            if (channelsList.Count == 0 && _channelConfigItemsList.Count > 0)
            {
                channelsList.Add(_channelConfigItemsList.FirstOrDefault());
            }
            channelsList.Sort((a, b) => a.Id.CompareTo(b.Id));
            return channelsList;
        }

        /// <summary>
        /// Returns the positions of the set bits in value, lowest first. Position 0 is left out
        /// because the mask writers set bit 0 whenever any channel bit is set. Example: 11 (binary
        /// 1011) gives positions 0, 1 and 3 and returns {1, 3}, while 0 returns an empty list.
        /// </summary>
        private static List<uint> GetSetBitsPositions(ulong value)
        {
            ulong mask = 1;

            List<uint> positionList = new List<uint>();
            int startFrom0 = 0;
            // Shifts value right until no set bit remains, testing the low bit each time, so the
            // loop runs at most 64 times. startFrom0 counts the shifts and equals the position of
            // the bit being tested.
            while (value != 0)
            {
                if ((value & mask) == mask)
                {
                    positionList.Add((uint)startFrom0);
                }
                value >>= 1;
                startFrom0++;

            }
            if (positionList.Contains(0))
            {
                positionList.Remove(0);
            }
            return positionList;
        }

        /// <summary>
        /// Compares two channel lists by Id, position by position. The same reference, including
        /// two nulls, counts as equal; a single null or a different count does not. Order matters,
        /// so {1, 2} and {2, 1} differ, which is why the list builders sort by id before lists are
        /// compared.
        /// </summary>
        private static bool AreListsEqual(IList<ChannelConfigItem> list1,
            IList<ChannelConfigItem> list2)
        {
            if (list1 == list2) return true;

            if (list1 == null || list2 == null || list1.Count != list2.Count)
                return false;

            for (int cnt = 0; cnt < list1.Count; cnt++)
            {
                if (list1[cnt].Id != list2[cnt].Id)
                    return false;
            }
            return true;
        }
    }
}
