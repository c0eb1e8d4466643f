using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    internal class NameDB : IDisposable
    {
        /// <summary>
        /// A table to save the name of each index field. 
        /// To add new file format in the future, add a new entry in this table.
        /// The indices are TABLE_INDEX enums since with our original file format
        /// each table index is identified by the index number.
        /// </summary>
        private Dictionary<TABLE_INDEX, Dictionary<uint, string>> m_TableIndexTypeIDNamemap;

        /// <summary>
        /// Maps an XML INDEX name attribute to every table index that shares its ID-to-name
        /// definitions. An INDEX whose name is missing here is silently ignored by both XML
        /// loaders.
        /// </summary>
        private Dictionary<string, List<TABLE_INDEX>> m_XmlNameToTableIndexEnumMap = new Dictionary<string, List<TABLE_INDEX>>()
        {
            {"Network", new List<TABLE_INDEX>(){TABLE_INDEX.NETWORK}},
            {"Samplerate", new List<TABLE_INDEX>(){TABLE_INDEX.SAMPLERATE,TABLE_INDEX.SAMPLERATE_RX,TABLE_INDEX.SAMPLERATE_TX, TABLE_INDEX.AFE_SAMPLERATE_RX, TABLE_INDEX.AFE_SAMPLERATE_TX}},
            {"VocSamplerate", new List<TABLE_INDEX>(){TABLE_INDEX.VOICE_SAMPLERATE_TX, TABLE_INDEX.VOICE_SAMPLERATE_RX}},
            {"ApplicationType", new List<TABLE_INDEX>(){TABLE_INDEX.APPTYPE}},
            {"OverSamplerate", new List<TABLE_INDEX>(){TABLE_INDEX.OVER_SAMPLERATE}},
            {"CodecPathFreqPlan", new List<TABLE_INDEX>(){TABLE_INDEX.CODEC_PATH_FREQ_PLAN}},
            {"CodecPathOSR", new List<TABLE_INDEX>(){TABLE_INDEX.CODEC_PATH_OVER_SAMPLERATE}},
            {"AudioVolumeStep", new List<TABLE_INDEX>(){TABLE_INDEX.AUD_VOL_STEP}},
            {"VoiceVolumeStep", new List<TABLE_INDEX>(){TABLE_INDEX.VOC_VOL_STEP}},
            {"LSMApplicationType", new List<TABLE_INDEX>(){TABLE_INDEX.LSM_APPTYPE}},
            {"FeatureSetId", new List<TABLE_INDEX>(){TABLE_INDEX.VFSID}},
            {"Static", new List<TABLE_INDEX>(){TABLE_INDEX.VOICE_BANDWIDTH}},
            {"Dynamic", new List<TABLE_INDEX>(){TABLE_INDEX.VOCODER}},
            {"Vocoder_class", new List<TABLE_INDEX>(){TABLE_INDEX.VOCODER_CLASS}},
            {"BWE", new List<TABLE_INDEX>(){TABLE_INDEX.BWE}},
            {"GainType", new List<TABLE_INDEX>(){TABLE_INDEX.CDSP_GAIN_TYPE}},
            { "GainStep", new List<TABLE_INDEX>(){TABLE_INDEX.CDSP_GAIN_STEP}},
            {"UseCase", new List<TABLE_INDEX>(){TABLE_INDEX.USECASE}},
            {"SubGraph", new List<TABLE_INDEX>(){TABLE_INDEX.SUBGRAPH}},
            {"SubGraphSrc", new List<TABLE_INDEX>(){TABLE_INDEX.SUBGRAPH_SRC}},
            {"SubGraphDest", new List<TABLE_INDEX>(){TABLE_INDEX.SUBGRAPH_DEST}}
        };

        /// <summary>
        /// Used when we need to display the amister device in ACDBFilter, but we do not have file format for the device.
        /// </summary>
        private Dictionary<TABLE_INDEX, TABLE_INDEX> m_TableIndexAliaseMap = new Dictionary<TABLE_INDEX, TABLE_INDEX>()
        {
            {TABLE_INDEX.DEVICE_TX, TABLE_INDEX.DEVICE},
            {TABLE_INDEX.DEVICE_RX, TABLE_INDEX.DEVICE},
        };

        /// <summary>
        /// The constructor of the class.
        /// </summary>
        internal NameDB()
        {
        }

        /// <summary>
        /// QSM_RESULT InitFromXMLDefinition(XmlNode xmlIndicesListNode, XmlNode globalProperties) :
        /// This function parse the XML node and initializes all the static id-name mapings that is used in this class
        /// Initializes:
        /// 1. Anything that exists within the "INDICES" section of the XML file
        /// 2. Volume Step Tables from the global properties section of the XML file
        /// </summary>
        /// <param name="xmlIndicesListNode"></param>
        /// <param name="globalProperties"></param>
        /// <returns></returns>
        internal QSM_RESULT InitFromXMLDefinition(XmlNode xmlIndicesListNode, XmlNode globalProperties)
        {
            UInt32 maxVolumeLevels;

            // Re-initialization clears every table, including DEVICE, CODEC_PATH, APPTYPE and the
            // others filled by the Refresh methods. Those must be refreshed again after this call.
            if (m_TableIndexTypeIDNamemap != null)
            {
                m_TableIndexTypeIDNamemap.Clear();
            }
            else
            {
                m_TableIndexTypeIDNamemap = new Dictionary<TABLE_INDEX, Dictionary<uint, string>>();
            }

            // Initialize all of the XML branches defined static indices. 
            if (xmlIndicesListNode != null)
            {
                XmlNodeList xmlList = xmlIndicesListNode.SelectNodes("INDEX");

                foreach (XmlNode indexMetaNode in xmlList)
                {
                    if (indexMetaNode.Attributes["name"] != null)
                    {
                        string indexName = indexMetaNode.Attributes["name"].Value;

                        List<TABLE_INDEX> tableIndexEnums;
                        if (m_XmlNameToTableIndexEnumMap.TryGetValue(indexName, out tableIndexEnums))
                        {
                            foreach (TABLE_INDEX eTableIndex in tableIndexEnums)
                            {
                                if (!m_TableIndexTypeIDNamemap.ContainsKey(eTableIndex))
                                    m_TableIndexTypeIDNamemap[eTableIndex] = new Dictionary<uint, string>();

                                foreach (XmlNode indexInforNode in indexMetaNode.ChildNodes)
                                {
                                    // Child nodes that are not elements, such as XML comments or
                                    // whitespace, are skipped. The ID and name attributes of
                                    // element children are read without null checks.
                                    if (indexInforNode.NodeType != XmlNodeType.Element)
                                        continue;
                                    UInt32 indexValue = ConverterUtils.ConvertIDStrToUInt32(indexInforNode.Attributes["ID"].Value);
                                    string indexValueName = indexInforNode.Attributes["name"].Value;
                                    //The first appearance wins. E.g., Samplerate.7 is 8kHz for ACDB and 240Hz for AFE.
                                    if (!m_TableIndexTypeIDNamemap[eTableIndex].ContainsKey(indexValue))
                                        m_TableIndexTypeIDNamemap[eTableIndex].Add(indexValue, indexValueName);
                                }
                            }
                        }
                    }
                }
            }

            // Initialize any other static definition listed in the XML file.
            {
                // Initialize volume steps for AUDIO and VOICE
                if (globalProperties != null)
                {
                    XmlNode maxVocNode = globalProperties.SelectSingleNode("VOC_VOL_LEVELS");
                    if (maxVocNode != null)
                    {
                        if (maxVocNode.Attributes["max"] != null)
                        {
                            // The max attribute is the count of steps, not the highest step. For
                            // example, max=3 yields STEP_0, STEP_1, STEP_2 for IDs 0 to 2, plus
                            // the NA entry.
                            maxVolumeLevels = ConverterUtils.ConvertStringToUI32(maxVocNode.Attributes["max"].Value);
                            InitVolumeSteps(TABLE_INDEX.VOC_VOL_STEP, maxVolumeLevels);
                        }
                    }

                    XmlNode maxAudNode = globalProperties.SelectSingleNode("AUD_VOL_LEVELS");
                    if (maxAudNode != null)
                    {
                        if (maxAudNode.Attributes["max"] != null)
                        {
                            maxVolumeLevels = ConverterUtils.ConvertStringToUI32(maxAudNode.Attributes["max"].Value);
                            InitVolumeSteps(TABLE_INDEX.AUD_VOL_STEP, maxVolumeLevels);
                        }
                    }
                }                
            }

            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// QSM_RESULT AppendCodecDSPXMLDefintions(XmlNode indiceListXmlNode)
        /// Appends CodecDSP specific XML Nodes to the existing XML definitons as parsed from InitFromXMLDefinition
        /// </summary>
        /// <param name="indiceListXmlNode"></param>
        /// <returns></returns>
        internal QSM_RESULT AppendCodecDSPXMLDefintions(XmlNode indiceListXmlNode)
        {
            // Iterates the node's direct children, unlike InitFromXMLDefinition, which selects
            // only INDEX children. m_TableIndexTypeIDNamemap must already exist, so
            // InitFromXMLDefinition has to run first or this throws on a null map.
            foreach (XmlNode indexMetaNode in indiceListXmlNode)
            {
                if (indexMetaNode.Attributes != null && indexMetaNode.Attributes["name"] != null)
                {
                    string indexName = indexMetaNode.Attributes["name"].Value;

                    List<TABLE_INDEX> tableIndexEnums;
                    if (m_XmlNameToTableIndexEnumMap.TryGetValue(indexName, out tableIndexEnums))
                    {
                        foreach (TABLE_INDEX eTableIndex in tableIndexEnums)
                        {
                            if (!m_TableIndexTypeIDNamemap.ContainsKey(eTableIndex))
                                m_TableIndexTypeIDNamemap[eTableIndex] = new Dictionary<uint, string>();

                            foreach (XmlNode indexInforNode in indexMetaNode.ChildNodes)
                            {
                                if (indexInforNode.NodeType != XmlNodeType.Element)
                                    continue;
                                UInt32 indexValue = ConverterUtils.ConvertIDStrToUInt32(indexInforNode.Attributes["ID"].Value);
                                string indexValueName = indexInforNode.Attributes["name"].Value;
                                //The first appearance wins. E.g., Samplerate.7 is 8kHz for ACDB and 240Hz for AFE.
                                if (!m_TableIndexTypeIDNamemap[eTableIndex].ContainsKey(indexValue))
                                    m_TableIndexTypeIDNamemap[eTableIndex].Add(indexValue, indexValueName);
                            }
                        }
                    }
                }
            }

            return QSM_RESULT.SUCCESS;
        }


        /// <summary>
        /// QSM_RESULT RefreshWdspUsecaseDefintions(List<WDSP_UseCaseDef> wdspUseCases) :
        /// This function finds all the interpretable meanings for the UseCase Field based on the information
        /// passed in.  This function is intention for use with the Nickle Family of recent chipsets, and will
        /// pull the definitions not from our static definition XML (which was created for previous chips), but
        /// pull the information from the feature files.
        /// </summary>
        /// <param name="wdspUseCases"></param>
        /// <returns></returns>
        internal QSM_RESULT RefreshWdspUsecaseDefintions(List<WDSP_UseCaseDef> wdspUseCases)
        {
            if (wdspUseCases == null)
                return QSM_RESULT.SUCCESS;

            TABLE_INDEX eTableIndex = TABLE_INDEX.USECASE;

            // m_TableIndexTypeIDNamemap must already be created by InitFromXMLDefinition before
            // any Refresh or Add method runs.
            if (!m_TableIndexTypeIDNamemap.ContainsKey(eTableIndex))
                m_TableIndexTypeIDNamemap[eTableIndex] = new Dictionary<uint, string>();

            foreach (WDSP_UseCaseDef useCaseDef in wdspUseCases)
            {
                if (!m_TableIndexTypeIDNamemap[eTableIndex].ContainsKey(useCaseDef.ID))
                {
                    m_TableIndexTypeIDNamemap[eTableIndex].Add(useCaseDef.ID, useCaseDef.Name);
                }
                else
                {
                    // Unlike the XML loaders, a later definition overwrites an existing name,
                    // including one loaded from XML. Entries absent from wdspUseCases are kept.
                    m_TableIndexTypeIDNamemap[eTableIndex][useCaseDef.ID] = useCaseDef.Name;
                }
            }

            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Writes the same subgraph ID/name pairs into SUBGRAPH, SUBGRAPH_SRC and SUBGRAPH_DEST.
        /// Duplicate IDs overwrite with the later name, and a null list leaves the tables
        /// unchanged.
        /// </summary>
        internal QSM_RESULT RefreshWdspSubgraphDefintions(List<WDSP_SubGraphTypeDef> wdspSubgraphs)
        {
            if (wdspSubgraphs == null)
                return QSM_RESULT.SUCCESS;

            List<TABLE_INDEX> eTableIndex = new List<TABLE_INDEX>() { TABLE_INDEX.SUBGRAPH,
                TABLE_INDEX.SUBGRAPH_SRC, TABLE_INDEX.SUBGRAPH_DEST
            };

            foreach(var index in eTableIndex)
            {
                if (!m_TableIndexTypeIDNamemap.ContainsKey(index))
                    m_TableIndexTypeIDNamemap[index] = new Dictionary<uint, string>();

                foreach (WDSP_SubGraphTypeDef subgraphDef in wdspSubgraphs)
                {
                    if (!m_TableIndexTypeIDNamemap[index].ContainsKey(subgraphDef.ID))
                    {
                        m_TableIndexTypeIDNamemap[index].Add(subgraphDef.ID, subgraphDef.Name);
                    }
                    else
                    {
                        m_TableIndexTypeIDNamemap[index][subgraphDef.ID] = subgraphDef.Name;
                    }
                }
            }

            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// QSM_RESULT GetIndexNameList (TABLE_INDEX indexType, ref Dictionary<uint, string> indexValueNameMap)
        /// This function gets the ID-Name definition for an values type.  This function is a prototype for a
        /// Refresh function that will update the internal static indices from a reading of our definition file,
        /// instead of simply hardcoding them with the compiled definition (as with the other audio formats).
        /// </summary>
        /// <param name="indexType"></param>
        /// <param name="indexValueNameMap"></param>
        /// <returns></returns>
        internal QSM_RESULT GetIndexNameList(TABLE_INDEX indexType,
            ref Dictionary<uint, string> indexValueNameMap)
        {
            // Translate Aliase and Dealias values
            if (m_TableIndexAliaseMap.ContainsKey(indexType))
            {
                indexType = m_TableIndexAliaseMap[indexType];
            }

            if (m_TableIndexTypeIDNamemap.ContainsKey(indexType))
            {
                // Returns a copy, so the caller can modify the result without changing the stored
                // table. indexValueNameMap is left untouched when the type is not found.
                indexValueNameMap = new Dictionary<uint, string>(m_TableIndexTypeIDNamemap[indexType]);
                return QSM_RESULT.SUCCESS;
            }
            else
            {
                return QSM_RESULT.ERROR_INDEX_TYPE_NOT_FOUND;
            }
        }

        /// <summary>
        /// QSM_RESULT GetIndexName(TABLE_INDEX indexType, UInt32 IndexValue, ref string indexName)
        /// This function gets the friendly name for a specific field on a specific table field given the ID for
        /// that field.
        /// </summary>
        /// <param name="indexType"></param>
        /// <param name="IndexValue"></param>
        /// <param name="indexName"></param>
        /// <returns></returns>
        internal QSM_RESULT GetIndexName(TABLE_INDEX indexType, UInt32 IndexValue, ref string indexName)
        {
            // Translate Aliase and Dealias values
            if (m_TableIndexAliaseMap.ContainsKey(indexType))
            {
                indexType = m_TableIndexAliaseMap[indexType];
            }

            // ERROR_INDEX_TYPE_NOT_FOUND means no table exists for the type after alias
            // translation. ERROR_INDEX_ID_NOT_FOUND means the table exists but lacks the ID.
            if (m_TableIndexTypeIDNamemap.ContainsKey(indexType))
            {
                if (m_TableIndexTypeIDNamemap[indexType].ContainsKey(IndexValue))
                {
                    indexName = m_TableIndexTypeIDNamemap[indexType][IndexValue];
                    return QSM_RESULT.SUCCESS;
                }
                else
                {
                    return QSM_RESULT.ERROR_INDEX_ID_NOT_FOUND;
                }
            }
            else
            {
                return QSM_RESULT.ERROR_INDEX_TYPE_NOT_FOUND;
            }
        }

        /// <summary>
        /// QSM_RESULT GetIndexLongName(TABLE_INDEX indexType, UInt32 IndexValue, ref string indexName) :
        /// This function returns the friendly name for an index value.  Please note some nomenclature:
        /// 0x1234ABCD is an Index Value on a particular Table Field.  
        /// USECASE is an index Type.  
        /// Each Index Type maps Index Values to a description.
        /// Example:
        /// USECASE_0x12345678_RX_PATH
        /// This function differs from GetIndexName in that it takes what may be a fragmented definition fields
        /// from the indices file, and returns a full description to use representing the index value.
        /// </summary>
        /// <param name="indexType"></param>
        /// <param name="IndexValue"></param>
        /// <param name="indexName"></param>
        /// <returns></returns>
        internal QSM_RESULT GetIndexLongName(TABLE_INDEX indexType, UInt32 IndexValue, ref string indexName)
        {
            // This method always returns SUCCESS. An unresolved ID falls back to a formatted
            // numeric name instead of an error.
            bool nameResolved = false;
            // Translate Aliase and Dealias values
            if (m_TableIndexAliaseMap.ContainsKey(indexType))
            {
                indexType = m_TableIndexAliaseMap[indexType];
            }

            if (m_TableIndexTypeIDNamemap.ContainsKey(indexType))
            {
                if (m_TableIndexTypeIDNamemap[indexType].ContainsKey(IndexValue))
                {
                    indexName = m_TableIndexTypeIDNamemap[indexType][IndexValue];
                    nameResolved = true;
                }
            }

            if (nameResolved)
            {
                // After alias translation DEVICE_TX and DEVICE_RX have already become DEVICE, so
                // only DEVICE, MODULE, PARAM and CODEC_PATH skip the prefix. Resolved names then
                // read like "display name: STEP_3", where X8 has no effect on a string argument.
                if (indexType != TABLE_INDEX.DEVICE && indexType != TABLE_INDEX.DEVICE_TX
                    && indexType != TABLE_INDEX.DEVICE_RX &&
                    indexType != TABLE_INDEX.MODULE && indexType != TABLE_INDEX.PARAM
                    && indexType != TABLE_INDEX.CODEC_PATH)
                {
                    // Add the TableIndex tag to the name, but only if we are not a DEVICE type, MODULE, or PARAM.
                    indexName = String.Format("{0}: {1:X8}", TableDefinition.GetDisplayNameForTableIndex(indexType), indexName);
                }
                return QSM_RESULT.SUCCESS;
            }
            else
            {
                if (indexType != TABLE_INDEX.DEVICE && indexType != TABLE_INDEX.DEVICE_TX
                    && indexType != TABLE_INDEX.DEVICE_RX &&
                    indexType != TABLE_INDEX.MODULE && indexType != TABLE_INDEX.PARAM
                    && indexType != TABLE_INDEX.CODEC_PATH)
                {
                    // Add the TableIndex tag to the name, but only if we are not a DEVICE type, MODULE, or PARAM.
                    indexName = String.Format("{0}: 0x{1:X8}", TableDefinition.GetDisplayNameForTableIndex(indexType), IndexValue);
                }
                else
                {
                    // This is a Device or a module... so we need to strip off the reserved bits (row/col card value)
                    indexName = ConverterUtils.ConvertIDUInt32ToStr(IndexValue);
                }
                return QSM_RESULT.SUCCESS;
            }
        }

        internal void RefreshDeviceNames(Dictionary<uint, string> devIDNameMap)
        {
            if (devIDNameMap == null)
                return;

            // Replaces the whole DEVICE table rather than merging. Because the input is itself a
            // dictionary, its keys are unique and Add cannot throw here.
            if (m_TableIndexTypeIDNamemap.ContainsKey(TABLE_INDEX.DEVICE))
            {
                m_TableIndexTypeIDNamemap[TABLE_INDEX.DEVICE].Clear();
            }
            else
            {
                m_TableIndexTypeIDNamemap[TABLE_INDEX.DEVICE] = new Dictionary<uint, string>();
            }

            foreach (KeyValuePair<uint, string> kvp in devIDNameMap)
            {
                // Device names also serve DEVICE_TX and DEVICE_RX lookups through the alias map.
                m_TableIndexTypeIDNamemap[TABLE_INDEX.DEVICE].Add(kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        /// Replaces the whole CODEC_PATH table. A null map keeps the previous contents.
        /// </summary>
        internal void RefreshCodecPathNames(Dictionary<uint, string> codecPathIDNameMap)
        {
            if (codecPathIDNameMap == null)
                return;

            if (m_TableIndexTypeIDNamemap.ContainsKey(TABLE_INDEX.CODEC_PATH))
            {
                m_TableIndexTypeIDNamemap[TABLE_INDEX.CODEC_PATH].Clear();
            }
            else
            {
                m_TableIndexTypeIDNamemap.Add(TABLE_INDEX.CODEC_PATH, new Dictionary<uint, string>());
            }

            foreach (KeyValuePair<uint, string> kvp in codecPathIDNameMap)
            {
                m_TableIndexTypeIDNamemap[TABLE_INDEX.CODEC_PATH].Add(kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        /// Refresh the info in NameDB from the contents of the Global Properties section of a file.
        /// </summary>
        /// <param name="gpi"></param>
        internal void RefreshFromGlobalProperties(QSM_Interfaces.ACDBDataProcessor.GlobalPropertyInfo gpi)
        {
            // Each Refresh call below returns early on a null list and leaves that table as it
            // was. A null gpi throws here.
            QSM_Interfaces.ACDBDataProcessor.AppTypeInfoList apiList = gpi.GetAppTypeList();
            RefreshAppTypes(apiList);

            QSM_Interfaces.ACDBDataProcessor.LsmAppTypeInfoList lsmspiList = gpi.GetLsmAppTypeList();
            RefreshLSMAppTypes(lsmspiList);

            QSM_Interfaces.ACDBDataProcessor.VfsidGlobalConfigDataList vgcdList = gpi.GetVfsidGlobalConfigData();
            RefreshVSFIDList(vgcdList);
        }

        /// <summary>
        /// Refreshes the NameDB with the list of FsID values.
        /// </summary>
        /// <param name="vgcdList"></param>
        private void RefreshVSFIDList(QSM_Interfaces.ACDBDataProcessor.VfsidGlobalConfigDataList vgcdList)
        {
            if (vgcdList == null)
                return;

            if (m_TableIndexTypeIDNamemap.ContainsKey(TABLE_INDEX.VFSID))
            {
                m_TableIndexTypeIDNamemap[TABLE_INDEX.VFSID].Clear();
            }
            else
            {
                m_TableIndexTypeIDNamemap[TABLE_INDEX.VFSID] = new Dictionary<uint, string>();
            }

            // The table is cleared first, so names come only from this list. A repeated Fsid in
            // the list throws on Add.
            foreach (QSM_Interfaces.ACDBDataProcessor.VfsidGlobalConfigData vcfg in vgcdList.VFSIDConfigList)
            {
                m_TableIndexTypeIDNamemap[TABLE_INDEX.VFSID].Add(vcfg.Fsid, vcfg.FsidName);
            }
        }

        /// <summary>
        /// Initializes the Volume Step Table found in the XML file.
        /// </summary>
        /// <param name="indexType"></param>
        /// <param name="volumeLevels"></param>
        private void InitVolumeSteps(TABLE_INDEX indexType, UInt32 volumeLevels)
        {
            if (m_TableIndexTypeIDNamemap.ContainsKey(indexType))
            {
                m_TableIndexTypeIDNamemap[indexType].Clear();
            }
            else
            {
                m_TableIndexTypeIDNamemap[indexType] = new Dictionary<uint, string>();
            }
            // IDs run from 0 to volumeLevels - 1. The loop counter is unsigned, so there is no
            // negative case.
            for (UInt32 i = 0; i < volumeLevels; i++)
            {
                string stepName = String.Format("STEP_{0}", i);
                m_TableIndexTypeIDNamemap[indexType].Add(i, stepName);
            }
            // The UInt32.MaxValue key named "NA" is added after the STEP_ entries. A max of 0
            // still yields a table holding only this entry, and GetNextIndexID skips this key.
            m_TableIndexTypeIDNamemap[indexType].Add(UInt32.MaxValue, "NA");

        }

        /// <summary>
        /// Refreshes the Table Name ID Dictionary with the contents of the lsmspiList passed in.
        /// </summary>
        /// <param name="lsmspiList"></param>
        private void RefreshLSMAppTypes(QSM_Interfaces.ACDBDataProcessor.LsmAppTypeInfoList lsmspiList)
        {
            if (lsmspiList == null)
                return;

            if (m_TableIndexTypeIDNamemap.ContainsKey(TABLE_INDEX.LSM_APPTYPE))
            {
                m_TableIndexTypeIDNamemap[TABLE_INDEX.LSM_APPTYPE].Clear();
            }
            else
            {
                m_TableIndexTypeIDNamemap[TABLE_INDEX.LSM_APPTYPE] = new Dictionary<uint, string>();
            }

            // LSM_APPTYPE is fully replaced. A duplicate ID in the list throws on Add after the
            // table has already been cleared, leaving it partly filled.
            foreach (QSM_Interfaces.ACDBDataProcessor.LsmAppTypeInfo apix in lsmspiList.LSMAppTypeList)
            {
                m_TableIndexTypeIDNamemap[TABLE_INDEX.LSM_APPTYPE].Add(apix.ID, apix.Name);
            }

            return;
        }

        /// <summary>
        /// Refreshes the Table Name ID Dictionary with the contents of the apiList passed in.
        /// </summary>
        /// <param name="apiList"></param>
        private void RefreshAppTypes(QSM_Interfaces.ACDBDataProcessor.AppTypeInfoList apiList)
        {
            if (apiList == null)
                return;

            if (m_TableIndexTypeIDNamemap.ContainsKey(TABLE_INDEX.APPTYPE))
            {
                m_TableIndexTypeIDNamemap[TABLE_INDEX.APPTYPE].Clear();
            }
            else
            {
                m_TableIndexTypeIDNamemap[TABLE_INDEX.APPTYPE] = new Dictionary<uint, string>();
            }

            // APPTYPE is fully replaced, overriding any ApplicationType names loaded from XML. A
            // duplicate ID throws on Add.
            foreach (QSM_Interfaces.ACDBDataProcessor.AppTypeInfo apix in apiList.AppTypeList)
            {
                m_TableIndexTypeIDNamemap[TABLE_INDEX.APPTYPE].Add(apix.ID, apix.Name);
            }
        }

        /// <summary>
        /// void Dispose() :
        /// This cleans up resources.
        /// </summary>
        public void Dispose()
        {
            // Clears the inner tables too, so a map previously returned by reference is emptied.
            // Copies from GetIndexNameList are not affected.
            if (m_TableIndexTypeIDNamemap != null)
            {
                foreach (KeyValuePair<TABLE_INDEX, Dictionary<uint, string>> tablePair in m_TableIndexTypeIDNamemap)
                {
                    tablePair.Value.Clear();
                }

                m_TableIndexTypeIDNamemap.Clear();
            }

            if (m_XmlNameToTableIndexEnumMap != null)
            {
                foreach (KeyValuePair<string, List<TABLE_INDEX>> kvp in m_XmlNameToTableIndexEnumMap)
                {
                    // Clears the lists in place while enumerating. The dictionary's keys and
                    // structure are not changed, so the enumeration stays valid.
                    m_XmlNameToTableIndexEnumMap[kvp.Key].Clear();
                }
                m_XmlNameToTableIndexEnumMap.Clear();
            }

            if (m_TableIndexAliaseMap != null)
                m_TableIndexAliaseMap.Clear();
        }

        internal bool GetNextIndexID(TABLE_INDEX indexType, out UInt32 newIndexID)
        {
            // newIndexID stays 0 and false is returned when the type has no table.
            newIndexID = 0;
            // Translate Aliase and Dealias values
            if (m_TableIndexAliaseMap.ContainsKey(indexType))
            {
                indexType = m_TableIndexAliaseMap[indexType];
            }
            if (m_TableIndexTypeIDNamemap.ContainsKey(indexType))
            {
                // The next ID is one past the largest key, ignoring the UInt32.MaxValue key that
                // volume step tables use for NA. An empty table yields 0.
                Dictionary<uint, string> indexValueNameMap = new Dictionary<uint, string>(m_TableIndexTypeIDNamemap[indexType]);
                List<uint> k = indexValueNameMap.Keys.Where(id => id != UInt32.MaxValue).ToList();
                newIndexID = k.Count > 0 ? k.Max() + 1U : 0U;
                return true;
            }
            else
            {
                return false;
            }

        }

        internal void AddIndexName(TABLE_INDEX indexType, uint newIndexID, string indexName)
        {
            // Translate Aliase and Dealias values
            if (m_TableIndexAliaseMap.ContainsKey(indexType))
            {
                indexType = m_TableIndexAliaseMap[indexType];
            }
            if (m_TableIndexTypeIDNamemap.ContainsKey(indexType))
            {
                // Nothing happens when the type has no table. Add throws if newIndexID is already
                // present.
                m_TableIndexTypeIDNamemap[indexType].Add(newIndexID, indexName);
            }
        }

        /// <summary>
        /// Upsert into the DEVICE table: adds a missing ID or overwrites the existing name. The
        /// table is created if it is absent.
        /// </summary>
        internal void UpdateDeviceNameInNameDb(KeyValuePair<uint, string> keyValuePair)
        {
            if (!m_TableIndexTypeIDNamemap.ContainsKey(TABLE_INDEX.DEVICE))
            {
                m_TableIndexTypeIDNamemap[TABLE_INDEX.DEVICE] = new Dictionary<uint, string>();
            }
            if (!m_TableIndexTypeIDNamemap[TABLE_INDEX.DEVICE].ContainsKey(keyValuePair.Key))
            {
                m_TableIndexTypeIDNamemap[TABLE_INDEX.DEVICE].Add(keyValuePair.Key, keyValuePair.Value);
            }
            else
            {
                m_TableIndexTypeIDNamemap[TABLE_INDEX.DEVICE][keyValuePair.Key] = keyValuePair.Value;
            }
        }
    }
}
