/*
 * Converts data between the codec plugin's types and the session manager's types, in both
 * directions. Table indices and module pin types cross between matching enums by member name,
 * using case-insensitive Enum.Parse, so each enum pair must share names. Property data is copied
 * into new dictionaries and lists of the other side's class, chosen by its runtime subtype. Device
 * properties and WDSP block lists are gathered into a DeviceDefinition and WDSPBlockInfo entries.
 * All methods are static and keep no state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;
using obviro.mm.avt.CP_Framework.Utilities;

using QACTSessionManagerNS = com.obviro.mm.avt.qact.QACTSessionManagerNS;
using QSMCodecProfile = com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.CodecDataProcessor.CodecProfile;
using TABLE_INDEX = com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.TABLE_INDEX;
using Indices = com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.Indices;
using PrimaryIndices = com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.PrimaryIndices;
using SecondaryIndices = com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.SecondaryIndices;
using PropertyData = com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.PropertyData;
using UseCaseSgtInfo = com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.UseCaseSgtInfo;
using DeviceSgtCombinationsInfo = com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.DeviceSgtCombinationsInfo;
using ModuleInstanceCombinationsInfo = com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.ModuleInstanceCombinationsInfo;

namespace obviro.mm.avt.QACT.Model
{
    class CodecPluginHostUtility
    {
        /// <summary>
        /// Name and payload pass through as they are. Only the indices are converted, through
        /// GetQSMIndices, so a table index the session manager enum cannot parse throws from there.
        /// </summary>
        public static QSMCodecProfile GetQSMCodecProfile(CodecProfile codecProfile)
        {
            QSMCodecProfile qsmCodecProfile = new QSMCodecProfile(codecProfile.Name, GetQSMIndices(codecProfile.Indices), codecProfile.ProfilePayload);
            return qsmCodecProfile;
        }

        /// <summary>
        /// Reads each device property through its getter and hands the values to the
        /// DeviceDefinition constructor in the order it takes them.
        /// </summary>
        public static DeviceDefinition GetDeviceDefinition(DeviceProperties deviceProperties)
        {
            // The category is cast by numeric value, not matched by name as the table indices are.
            DEVICE_CATEGORY_INFO deviceCategory = (DEVICE_CATEGORY_INFO)deviceProperties.DeviceCategory;
            string deviceName = deviceProperties.GetDeviceName();
            uint deviceID = deviceProperties.DeviceId;
            // A device with no gateway topology gets id 0. Voice and audio topologies are read
            // without a null check, so the device properties must supply them.
            uint gatewayTopologyId = 0;
            if (deviceProperties.GetGatewayTopology() != null)
            { gatewayTopologyId = deviceProperties.GetGatewayTopology().TopologyId; }
            List<uint> supportedSampleRates = deviceProperties.GetSupportedSampleRates();
            uint channelConfig = deviceProperties.GetChannelConfig();
            uint direction = (uint)(deviceProperties.GetDirection());
            // Grouping by app type and taking the first topology of each group keeps ToDictionary
            // from throwing on duplicate app types. For example, (app 1, topology 10), (app 1,
            // topology 11) and (app 2, topology 20) give {1: 10, 2: 20}.
            Dictionary<uint, uint> dictAppTypesAndDefTopIDs = deviceProperties.GetAudioTopology().AudioTopologies
                .GroupBy(item => item.AppTypeId).ToDictionary(item => item.Key, item => item.First().TopologyId);
            uint voiceTopologyId = deviceProperties.GetVoiceTopology().TopologyId;
            uint[] channelTypes = deviceProperties.GetChannelTypes();

            return new DeviceDefinition(deviceCategory, deviceName, deviceID, gatewayTopologyId,
                supportedSampleRates, channelConfig, direction, dictAppTypesAndDefTopIDs, voiceTopologyId, channelTypes);
        }

        /// <summary>
        /// Each key is mapped by name through GetQSMTableIdex, and its value is copied. If two
        /// plugin keys map to the same session manager index, ToDictionary throws
        /// ArgumentException.
        /// </summary>
        public static Indices GetQSMIndices(obviro.mm.avt.CodecPlugin.Indices codecPluginIndices)
        {
            Dictionary<TABLE_INDEX, uint> dictIndexNdeVal =
                codecPluginIndices.IdxIDValMap.Select(x => x).ToDictionary(x => GetQSMTableIdex(x.Key), x => x.Value);
            return new Indices(dictIndexNdeVal);
        }

        /// <summary>
        /// Mirror of GetQSMIndices, using GetCodecPluginTableIdex for the keys. The same
        /// duplicate-key rule applies.
        /// </summary>
        public static obviro.mm.avt.CodecPlugin.Indices GetCodecPluginIndices(Indices qsmIndices)
        {
            Dictionary<obviro.mm.avt.CodecPlugin.TABLE_INDEX, uint> dictIndexNdeVal =
                qsmIndices.IndicesList.Select(x => x).ToDictionary(x => GetCodecPluginTableIdex(x.Key), x => x.Value);
            return new obviro.mm.avt.CodecPlugin.Indices(dictIndexNdeVal);
        }

        /// <summary>
        /// Matches by the member's name, ignoring case. A value with no name in its own enum prints
        /// as digits, for example "42", and Enum.Parse accepts that as raw value 42. A name missing
        /// from the target enum makes Enum.Parse throw ArgumentException instead of reaching the
        /// fallback.
        /// </summary>
        public static TABLE_INDEX GetQSMTableIdex(obviro.mm.avt.CodecPlugin.TABLE_INDEX codecPluginTableIndex)
        {
            object objIndex = Enum.Parse(typeof(TABLE_INDEX), codecPluginTableIndex.ToString(), true);
            if (objIndex != null && objIndex.GetType() == typeof(TABLE_INDEX))
            {
                return (TABLE_INDEX)objIndex;
            }
            return 0;
        }

        /// <summary>
        /// Chooses a branch by runtime subtype and rebuilds the data as the matching plugin class.
        /// Null input, or any subtype other than the three handled, returns null.
        /// </summary>
        public static obviro.mm.avt.CodecPlugin.PropertyData GetCodecPluginPropertyData(PropertyData prptyData)
        {
            if (prptyData == null)
            {
                return null;
            }
            else if (prptyData is UseCaseSgtInfo)
            {
                // The shape is use case id to SGT id to a list of key/value pairs. It is rebuilt
                // level by level, so the result shares no dictionary or list with the input.
                Dictionary<uint, Dictionary<uint, List<KeyValuePair<uint, uint>>>> dictToCopy = ((UseCaseSgtInfo)prptyData).Data;

                Dictionary<uint, Dictionary<uint, List<KeyValuePair<uint, uint>>>> ucSgtInfo =
                    new Dictionary<uint, Dictionary<uint, List<KeyValuePair<uint, uint>>>>();

                foreach (uint useCaseId in dictToCopy.Keys)
                {
                    // Add cannot hit a duplicate here because every key comes from a source
                    // dictionary's own key set. The same holds for each nested level below.
                    ucSgtInfo.Add(useCaseId, new Dictionary<uint, List<KeyValuePair<uint, uint>>>());
                    foreach (uint sgtId in dictToCopy[useCaseId].Keys)
                    {
                        ucSgtInfo[useCaseId].Add(sgtId, new List<KeyValuePair<uint, uint>>());
                        foreach (KeyValuePair<uint, uint> sgtIdntfrs in dictToCopy[useCaseId][sgtId])
                        {
                            ucSgtInfo[useCaseId][sgtId].Add(new KeyValuePair<uint, uint>(sgtIdntfrs.Key, sgtIdntfrs.Value));
                        }
                    }
                }
                return new obviro.mm.avt.CodecPlugin.UseCaseSgtInfo(ucSgtInfo);
            }
            else if (prptyData is DeviceSgtCombinationsInfo)
            {
                // The shape is device id to a list of pairs. Each list is copied into a new list
                // under the same key.
                Dictionary<uint, List<KeyValuePair<uint, uint>>> dictToCopy = ((DeviceSgtCombinationsInfo)prptyData).Data;

                Dictionary<uint, List<KeyValuePair<uint, uint>>> deviceSgtInfo =
                    new Dictionary<uint, List<KeyValuePair<uint, uint>>>();

                foreach (uint deviceId in dictToCopy.Keys)
                {
                    deviceSgtInfo.Add(deviceId, new List<KeyValuePair<uint, uint>>());
                    foreach (KeyValuePair<uint, uint> sgtIdntfrs in dictToCopy[deviceId])
                    {
                        deviceSgtInfo[deviceId].Add(new KeyValuePair<uint, uint>(sgtIdntfrs.Key, sgtIdntfrs.Value));
                    }
                }
                return new obviro.mm.avt.CodecPlugin.DeviceSgtCombinationsInfo(deviceSgtInfo);
            }
            else if (prptyData is ModuleInstanceCombinationsInfo)
            {
                // The shape is module instance id to a list of SGT ids. Plain uint values are
                // copied into new lists.
                Dictionary<uint, List<uint>> dictToCopy = ((ModuleInstanceCombinationsInfo)prptyData).Data;

                Dictionary<uint, List<uint>> moduleInstanceCombSgtInfo =
                    new Dictionary<uint, List<uint>>();

                foreach (uint moduleInstanceId in dictToCopy.Keys)
                {
                    moduleInstanceCombSgtInfo.Add(moduleInstanceId, new List<uint>());
                    foreach (uint sgtId in dictToCopy[moduleInstanceId])
                    {
                        moduleInstanceCombSgtInfo[moduleInstanceId].Add(sgtId);
                    }
                }
                return new obviro.mm.avt.CodecPlugin.ModuleInstanceCombinationsInfo(moduleInstanceCombSgtInfo);
            }
            // Reached only for a PropertyData subtype that none of the branches above handles.
            return null;
        }
        /// <summary>
        /// Reverse of GetCodecPluginPropertyData, with the same three shapes and the same
        /// level-by-level copy. Null or an unhandled subtype returns null.
        /// </summary>
        public static PropertyData GetQSMPropertyData(obviro.mm.avt.CodecPlugin.PropertyData prptyData)
        {
            if (prptyData == null)
            {
                return null;
            }
            else if (prptyData is obviro.mm.avt.CodecPlugin.UseCaseSgtInfo)
            {
                // Use case id to SGT id to pairs. New containers are built at every level, so
                // later changes to either side do not reach the other through these collections.
                Dictionary<uint, Dictionary<uint, List<KeyValuePair<uint, uint>>>> dictToCopy = ((obviro.mm.avt.CodecPlugin.UseCaseSgtInfo)prptyData).Data;

                Dictionary<uint, Dictionary<uint, List<KeyValuePair<uint, uint>>>> ucSgtInfo =
                    new Dictionary<uint, Dictionary<uint, List<KeyValuePair<uint, uint>>>>();

                foreach (uint useCaseId in dictToCopy.Keys)
                {
                    ucSgtInfo.Add(useCaseId, new Dictionary<uint, List<KeyValuePair<uint, uint>>>());
                    foreach (uint sgtId in dictToCopy[useCaseId].Keys)
                    {
                        ucSgtInfo[useCaseId].Add(sgtId, new List<KeyValuePair<uint, uint>>());
                        foreach (KeyValuePair<uint, uint> sgtIdntfrs in dictToCopy[useCaseId][sgtId])
                        {
                            ucSgtInfo[useCaseId][sgtId].Add(new KeyValuePair<uint, uint>(sgtIdntfrs.Key, sgtIdntfrs.Value));
                        }
                    }
                }
                return new UseCaseSgtInfo(ucSgtInfo);
            }
            else if (prptyData is obviro.mm.avt.CodecPlugin.DeviceSgtCombinationsInfo)
            {
                // Device id to pair list, copied into new lists.
                Dictionary<uint, List<KeyValuePair<uint, uint>>> dictToCopy = ((obviro.mm.avt.CodecPlugin.DeviceSgtCombinationsInfo)prptyData).Data;

                Dictionary<uint, List<KeyValuePair<uint, uint>>> deviceSgtInfo =
                    new Dictionary<uint, List<KeyValuePair<uint, uint>>>();

                foreach (uint deviceId in dictToCopy.Keys)
                {
                    deviceSgtInfo.Add(deviceId, new List<KeyValuePair<uint, uint>>());
                    foreach (KeyValuePair<uint, uint> sgtIdntfrs in dictToCopy[deviceId])
                    {
                        deviceSgtInfo[deviceId].Add(new KeyValuePair<uint, uint>(sgtIdntfrs.Key, sgtIdntfrs.Value));
                    }
                }
                return new DeviceSgtCombinationsInfo(deviceSgtInfo);
            }
            else if (prptyData is obviro.mm.avt.CodecPlugin.ModuleInstanceCombinationsInfo)
            {
                // Module instance id to SGT id list, copied into new lists.
                Dictionary<uint, List<uint>> dictToCopy = ((obviro.mm.avt.CodecPlugin.ModuleInstanceCombinationsInfo)prptyData).Data;

                Dictionary<uint, List<uint>> moduleInstanceCombSgtInfo =
                    new Dictionary<uint, List<uint>>();

                foreach (uint moduleInstanceId in dictToCopy.Keys)
                {
                    moduleInstanceCombSgtInfo.Add(moduleInstanceId, new List<uint>());
                    foreach (uint sgtId in dictToCopy[moduleInstanceId])
                    {
                        moduleInstanceCombSgtInfo[moduleInstanceId].Add(sgtId);
                    }
                }
                return new ModuleInstanceCombinationsInfo(moduleInstanceCombSgtInfo);
            }
            return null;
        }

        public static PrimaryIndices GetQSMPrimaryIndices(obviro.mm.avt.CodecPlugin.PrimaryIndices codecPluginPrimaryIndices)
        {
            // IdxValueList is passed straight to the constructor. It is not copied here, unlike
            // the secondary indices below.
            return new PrimaryIndices(codecPluginPrimaryIndices.IdxValueList);
        }

        public static obviro.mm.avt.CodecPlugin.PrimaryIndices GetCodecPluginPrimaryIndices(PrimaryIndices qsmPrimaryIndices)
        {
            return new obviro.mm.avt.CodecPlugin.PrimaryIndices(qsmPrimaryIndices.IdxValueList);
        }

        public static obviro.mm.avt.CodecPlugin.SecondaryIndices GetCodecPluginSecondaryIndices(SecondaryIndices qsmSecIdx)
        {
            // The array is sized to the list count and filled from offset 0, so an empty list
            // gives a zero-length array.
            uint[] indices = new uint[qsmSecIdx.IdxValueList.Count];
            qsmSecIdx.IdxValueList.CopyTo(indices, 0);
            return new obviro.mm.avt.CodecPlugin.SecondaryIndices(indices);
        }

        /// <summary>
        /// Same name-matching rules as GetQSMTableIdex, in the other direction. Only
        /// GetCodecPluginIndices calls it.
        /// </summary>
        private static obviro.mm.avt.CodecPlugin.TABLE_INDEX GetCodecPluginTableIdex(TABLE_INDEX qsmTableIndex)
        {
            object objIndex = Enum.Parse(typeof(obviro.mm.avt.CodecPlugin.TABLE_INDEX), qsmTableIndex.ToString(), true);
            if (objIndex != null && objIndex.GetType() == typeof(obviro.mm.avt.CodecPlugin.TABLE_INDEX))
            {
                return (obviro.mm.avt.CodecPlugin.TABLE_INDEX)objIndex;
            }
            return 0;
        }

        /// <summary>
        /// Same name-matching pattern as the table index converters. The declared fallback here is
        /// UNKNOWN rather than 0, and a name the plugin enum lacks still throws from Enum.Parse.
        /// </summary>
        private static obviro.mm.avt.CodecPlugin.MODULE_TYPE_PIN_INFO GetCodecPluginModuleType(ResourcesLibrary.MODULE_TYPE_PIN_INFO qsmModuleType)
        {
            object objMdlType = Enum.Parse(typeof(obviro.mm.avt.CodecPlugin.MODULE_TYPE_PIN_INFO), qsmModuleType.ToString(), true);
            if (objMdlType != null && objMdlType.GetType() == typeof(obviro.mm.avt.CodecPlugin.MODULE_TYPE_PIN_INFO))
            {
                return (obviro.mm.avt.CodecPlugin.MODULE_TYPE_PIN_INFO)objMdlType;
            }
            return obviro.mm.avt.CodecPlugin.MODULE_TYPE_PIN_INFO.UNKNOWN;
        }

        /// <summary>
        /// Builds one plugin-side entry per session manager block, in input order. An empty list
        /// gives an empty result, and a null list throws when enumerated.
        /// </summary>
        internal static List<WDSPBlockInfo> GetCodecPluginBlockInfo(List<QACTSessionManagerNS.ACDBFileManagerNS.WDSPBlockInfo> qsmModuleInfoList)
        {
            List<WDSPBlockInfo> mdlList = new List<WDSPBlockInfo>();
            foreach (QACTSessionManagerNS.ACDBFileManagerNS.WDSPBlockInfo qsmModuleInfo in qsmModuleInfoList)
            {
                // Direction sets the module type. TX and RX map to their own types, and any other
                // direction stays BOTH.
                FeaturePluginHost.MODULE_TYPE type = FeaturePluginHost.MODULE_TYPE.BOTH;
                if (qsmModuleInfo.Direction == ResourcesLibrary.DIRECTION.TX)
                    type = FeaturePluginHost.MODULE_TYPE.TX;
                else if (qsmModuleInfo.Direction == ResourcesLibrary.DIRECTION.RX)
                    type = FeaturePluginHost.MODULE_TYPE.RX;
                // Every field passes through unchanged except two. The direction becomes the host
                // module type chosen above, and the pin type is mapped by name through
                // GetCodecPluginModuleType.
                mdlList.Add(new WDSPBlockInfo(qsmModuleInfo.Id, qsmModuleInfo.Name, qsmModuleInfo.Description,
                    type, GetCodecPluginModuleType(qsmModuleInfo.Type), qsmModuleInfo.PID_FWK, qsmModuleInfo.Metadata,
                    qsmModuleInfo.PidList, qsmModuleInfo.MaxInputPorts, qsmModuleInfo.InputPinIdSize, qsmModuleInfo.InputPorts,
                    qsmModuleInfo.MaxOutputPorts, qsmModuleInfo.OutputPinIdSize, qsmModuleInfo.OutputPorts));
            }
            return mdlList;
        }
    }
}
