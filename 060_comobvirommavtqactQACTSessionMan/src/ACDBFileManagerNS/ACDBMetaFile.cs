//=============================================================================
/**
@file ACDBMetaFile.cs

This is the metafile class which is common to all the ACDB file versions.
This class provides APIs which helps in retrieving or modifying the ACDB
data in the different ACDB file versions. The other classes can abstract
away the version specific details and only call these APIs.
*/
//=============================================================================
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using ResourcesLibrary;
using obviro.mm.avt.UtilityLib;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.ACDBV3FileNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    /// <summary>
    /// <para>
    ///     This is a abstract class which provides the common functionality to the different versions of ACDB files.
    /// </para>
    /// </summary>
    internal abstract class ACDBMetaFile : ICommonDataAccessor, IDisposable
    {
        /// <summary>
        /// Contains information about the ACDB file type.
        /// </summary>
        private uint m_fileType;
        /// <summary>
        /// Stores the creation info of the ACDB file.
        /// </summary>
        private DateTime m_dateInfo;
        /// <summary>
        /// Stores the OEM related info for the ACDB file.
        /// </summary>
        private String m_oEMInfo;

        /// <summary>
        /// Stores Version related information.
        /// </summary>
        protected AcdbVersionInfo m_versionInfo;

        /// <summary>
        /// To indicate whether the file needs to be saved in word aligned or not.
        /// </summary>
        protected bool m_isWordAligned;
        /// <summary>
        /// Flag indicating whether ACDB file has been modified.
        /// </summary>
        protected bool m_isModified;

        /// <summary>
        /// Definition manager which manages reading the acdb definition files.
        /// </summary>
        protected DefinitionsManager m_definitionManager;           // definition manager
        /// <summary>
        /// Maintains the TID to table definition mapping of tables present in the given chunk container.
        /// </summary>
        protected TableDefinitions m_tblDefs;

        /// <summary>
        /// V3 ACDB file handle.
        /// </summary>
        protected ACDBV3File m_acdbFileV3;

        /// <summary>
        /// Maps the cal data present in the ACDB file on a table type basis.
        /// </summary>
        protected Dictionary<TABLE_TYPE, List<CalData>> m_calDataMap;

        /// <summary>
        /// Table ID to Offset Map data.
        /// </summary>
        protected Dictionary<uint, List<OffsetMap>> m_OffsetMap;

        /// <summary>
        /// Tables in the qact list which are not updated in the ACDB are maintained here.
        /// </summary>
        protected List<uint> m_updatedTableList;
        /// <summary>
        /// Code/Cal data offset pool utility.
        /// Manages the data associated with every unique payload.
        /// </summary>
        protected DataPoolChunk m_dataOffsetData;
        /// <summary>
        /// The license manager instance
        /// </summary>
        private LicenseManager m_licMgr;

        /// <summary>
        /// Gets the file type.
        /// </summary>
        public uint FileType
        {
            get
            {
                return m_fileType;
            }
        }
        /// <summary>
        /// Gets the creation information of this ACDB file
        /// </summary>
        public DateTime DateInfo
        {
            get
            {
                return m_dateInfo;
            }
        }

        /// <summary>
        /// Gets the version info related tags for the file. These tags are used while validating the file
        /// version against the TFW version.
        /// </summary>
        public AcdbVersionInfo VersionInfo
        {
            get
            {
                return m_versionInfo;
            }
        }

        /// <summary>
        /// Gets the OEM info.
        /// </summary>
        public String OEMInfo
        {
            get
            {
                return m_oEMInfo;
            }
        }

        /// <summary>
        /// Constructor for ACDBMetaFile
        /// </summary>
        /// <param name="fileType">The type of the file.</param>
        /// <param name="v3File">V3 ACDB file object.</param>
        /// <param name="defManager">The definition manager.</param>
        public ACDBMetaFile(uint fileType, ACDBV3File v3File, DefinitionsManager defManager)
        {
            m_fileType = fileType;
            m_tblDefs = new TableDefinitions();
            m_acdbFileV3 = v3File;
            m_definitionManager = defManager;
            m_isModified = false;
            m_updatedTableList = new List<uint>();
            m_calDataMap = new Dictionary<TABLE_TYPE, List<CalData>>();

            m_OffsetMap = new Dictionary<uint, List<OffsetMap>>();
        }

        /// <summary>
        /// Disposes of managed and un-managed resource in the case of a crash.
        /// </summary>
        public virtual void Dispose()
        {
            m_isModified = false;
            m_tblDefs.Clear();
            m_updatedTableList.Clear();
            m_calDataMap.Clear();
            m_OffsetMap.Clear();
            if (null != m_dataOffsetData)
            {
                m_dataOffsetData.Dispose();
            }
            m_acdbFileV3.Dispose();
        }

        /// <summary>
        /// Gets the data pool chunk.
        /// </summary>
        protected DataPoolChunk GetDataPoolChunkEventHandler()
        {
            return m_dataOffsetData;
        }

        /// <summary>
        /// Initializes the ACDB file header.
        /// </summary>
        /// <returns>Success when file open is success else failure result code.</returns>
        public virtual QSM_RESULT InitializeHeader()
        {
            // Header fields are read in a fixed order and stop at the first failure, leaving any
            // later fields at their previous values.
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            result = m_acdbFileV3.InitDateInfo(ref m_dateInfo);
            if (QSM_RESULT.SUCCESS != result)
            {
                return result;
            }
            result = m_acdbFileV3.InitOemInfo(ref m_oEMInfo);
            if (QSM_RESULT.SUCCESS != result)
            {
                return result;
            }
            result = m_acdbFileV3.InitVersionInfo(ref m_versionInfo);
            if (QSM_RESULT.SUCCESS != result)
            {
                return result;
            }
            result = m_acdbFileV3.InitWordAlignedInfo(ref m_isWordAligned);
            return result;
        }

        /// <summary>
        /// Saves the ACDB file header.
        /// </summary>
        /// <param name="saveWordAligned">true - save then file in word aligned format else file will be saved 
        /// in the original format</param>
        /// <param name="chunkData">Holds the chunk data.</param>
        /// <returns>Success if save is success else failure result code.</returns>
        public virtual QSM_RESULT SaveHeader(bool saveWordAligned, ref Dictionary<ulong, byte[]> chunkData)
        {
            // Header chunks are written in the same order they are read in InitializeHeader; a
            // failure stops before the remaining fields are written.
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;

            // write date.
            result = m_acdbFileV3.SaveDateInfo(ref m_dateInfo, ref chunkData);
            if (QSM_RESULT.SUCCESS != result)
            {
                return result;
            }
            // write oem info
            result = m_acdbFileV3.SaveOemInfo(m_oEMInfo, ref chunkData);
            if (QSM_RESULT.SUCCESS != result)
            {
                return result;
            }
            // write version info.
            result = m_acdbFileV3.SaveVersionInfo(m_versionInfo, ref chunkData);
            if (QSM_RESULT.SUCCESS != result)
            {
                return result;
            }
            result = m_acdbFileV3.SaveWordAlignedInfo(saveWordAligned, ref chunkData);
            return result;
        }

        /// <summary>
        /// Initializes the data pool chunk.
        /// </summary>
        /// <returns></returns>
        public virtual QSM_RESULT InitializeDataPool()
        {
            QSM_RESULT result = m_acdbFileV3.InitializeDataOffsetChunk(ref m_dataOffsetData);

            return result;
        }

        /// <summary>
        /// Saves the offset/cal datapool to ACDB.
        /// </summary>
        /// <param name="saveWordAligned">Indicates whether the ACDB has to be saved with word aligned size.</param>
        /// <param name="oldNewOffsetList">The Key, Value pair for term the original offset, and the new offset after saving.</param>
        /// <param name="datapoolChunkData">Ref value of the updated datapool chunks.</param>
        /// <returns>Success or failure return result value.</returns>
        public virtual QSM_RESULT SaveDataPool(bool saveWordAligned, ref Dictionary<uint, uint> oldNewOffsetList, ref Dictionary<ulong, string> datapoolChunkData)
        {
            // OptimizeData receives both the alignment the file was loaded with and the alignment
            // wanted on save, and returns how each old payload offset maps to its new offset. The
            // caller must apply this map to every stored offset before writing the file.
            oldNewOffsetList = m_dataOffsetData.OptimizeData(m_isWordAligned, saveWordAligned);
            QSM_RESULT result = m_acdbFileV3.SaveDataOffsetChunk(m_dataOffsetData, saveWordAligned, ref datapoolChunkData);
            return result;
        }
        /// <summary>
        /// Initializes the properties associated with the ACDB file.
        /// </summary>
        /// <returns></returns>
        public virtual QSM_RESULT InitializeProperties()
        {
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Saves the the properties to the ACDB.
        /// </summary>
        /// <param name="chunkData">Reference to the chunk container dictionary which holds the chunk data.</param>
        /// <returns>Success if save is successful in the chunk container else failure code.</returns>
        public virtual QSM_RESULT SaveProperties(ref Dictionary<ulong, byte[]> chunkData)
        {
            return QSM_RESULT.SUCCESS;
        }
        /// <summary>
        /// Validates whether all mandatory properties are available in the ACDB.
        /// </summary>
        /// <returns>Success if all the mandatory properties are available else returns failure.</returns>
        public virtual QSM_RESULT ValidateProperties()
        {
            return QSM_RESULT.SUCCESS;
        }
        /// <summary>
        /// Function to initialize the ACDB file with indices mapping
        /// </summary>
        /// <param name="tDefList">List of table definitions containing information about the tables.</param>
        /// <param name="mode">Indicates whether to parse complete or minimal data.</param>
        /// <returns>Success if initialization is successful.</returns>
        public virtual QSM_RESULT InitializeCalData(TableDefinitions tDefList, PARSE_MODE mode)
        {
            // Each table definition is registered only once, so calling this again with an
            // overlapping list skips tables that are already loaded. The offset map must be built
            // before InitCalTableData, which reads m_OffsetMap for that table. An empty list, or
            // one whose tables are all loaded already, returns SUCCESS.
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            FILE_CATEGORY fileCategory = m_acdbFileV3.GetFileCategory();
            foreach (TableDefinition tblDef in tDefList)
            {
                if (false == m_tblDefs.Contains(tblDef))
                {
                    m_tblDefs.AddTableDefinition(tblDef);
                    result = m_acdbFileV3.InitializeOffsetsMap(tblDef, ref m_OffsetMap);
                    if (QSM_RESULT.SUCCESS != result)
                    {
                        QSMResult.LogError("Error initializing offset map!", result);
                        return result;
                    }
                    result = this.InitCalTableData(tblDef, mode);
                    if (QSM_RESULT.SUCCESS != result)
                    {
                        QSMResult.LogError("Error initializing cal tables!", result);
                        return result;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Resets the CDOT table offsets with the given value.
        /// </summary>
        /// <param name="oldNewOffsetList">The data offset key value pair.</param>
        /// <param name="calChunkData">Cal data chunk data.</param>
        /// <returns>Success if reset offsets value is success else failure result code.</returns>
        public virtual QSM_RESULT ResetCdotData(Dictionary<uint, uint> oldNewOffsetList, ref Dictionary<ulong, string> calChunkData)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            FILE_CATEGORY fileCategory = m_acdbFileV3.GetFileCategory();

            foreach (TableDefinition tblDef in m_tblDefs)
            {
                result = m_acdbFileV3.ResetCdotData(tblDef, oldNewOffsetList, ref calChunkData);
                if (QSM_RESULT.SUCCESS != result)
                {
                    QSMResult.LogError("ResetCdotData() failed for table: " + tblDef.ToString(), result);
                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// Resets the properties offset values.
        /// </summary>
        /// <param name="oldNewOffsetList">Updated datapool offsets.</param>
        /// <param name="prptyData">Updated properties data.</param>
        /// <returns>Success if reset offsets to the properties is successful else failure code.</returns>
        public virtual QSM_RESULT ResetPropertiesOffsets(Dictionary<uint, uint> oldNewOffsetList, ref Dictionary<ulong, byte[]> prptyData)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;

            result = m_acdbFileV3.ResetPropertiesOffsets(oldNewOffsetList, ref prptyData);
            if (QSM_RESULT.SUCCESS != result)
            {
                QSMResult.LogError("ResetPropertiesOffsets() failed!", result);
                return result;
            }

            return result;
        }

         /// <summary>
        /// Saves the modified cal tables to the ACDB file.
        /// </summary>
        /// <param name="calChunkData">The associated cal data chunk container.</param>
        /// <returns>Succcess if saving modified caldata is successful else failure code.</returns>
        public virtual QSM_RESULT SaveCalData(ref Dictionary<ulong, string> calChunkData)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            foreach (uint tableID in m_updatedTableList)
            {
                TableDefinition tDef = null;
                m_tblDefs.GetTableDefinition(tableID, out tDef);

                if (null != tDef)
                {
                    if (true == m_acdbFileV3.ShouldParseCompleteTable(tDef))
                    {
                        // Complete-parse tables are rewritten from scratch, so every primary index
                        // of this table type goes into the maps, not just the changed ones.
                        List<CalData> primaryIDxList = m_calDataMap[tDef.Type];
                        Dictionary<PrimaryIndices, List<LutChunkData>> primIdxLutMapping = new Dictionary<PrimaryIndices, List<LutChunkData>>();
                        Dictionary<PrimaryIndices, List<SecondaryIndices>> primSecIdxMapping = new Dictionary<PrimaryIndices, List<SecondaryIndices>>();
                        Dictionary<PrimaryIndices, Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION>> pnrVocMap = new Dictionary<PrimaryIndices, Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION>>();
                        foreach (CalData calData in primaryIDxList)
                        {
                            TableData tableData = calData.GetTableData(tableID);
                            if (null == tableData)
                            {
                                continue;
                            }
                            PrimaryIndices primaryIdx = calData.PrimaryIndices;
                            List<SecondaryIndices> secondaryIndicesList = new List<SecondaryIndices>(tableData.SecondaryIndicesList);
                            // Dictionary.Add throws if two CalData entries share the same primary
                            // indices; AddPrimaryIndicesList and SetCalData look up an existing
                            // entry before creating one, which keeps keys unique.
                            primSecIdxMapping.Add(primaryIdx, secondaryIndicesList);
                            primIdxLutMapping.Add(primaryIdx, tableData.LutChunks);

                            pnrVocMap.Add(primaryIdx, calData.VocoderModuleTypeMap);
                        }

                        // These two table IDs are saved through the vocoder path, which also needs
                        // the vocoder library for the file's version and the per-primary-index
                        // vocoder module maps.
                        if ((0x19 == tDef.TableID) || (0x2D == tDef.TableID))
                        {
                            VocoderLib vocoderLib = null;
                            result = m_definitionManager.GetVocoderLib(m_versionInfo, out vocoderLib);
                            if (QSM_RESULT.SUCCESS != result)
                            {
                                QSMResult.LogError("Error getting vocoder library!", result);
                                return result;
                            }

                            DynamicVocoderLib dynVocLibObj = DynamicVocoderLib.GetInstance();

                            // A failed vocoder save stops the save and its result is returned.
                            result = m_acdbFileV3.SaveVocoderTableIndices(tDef, vocoderLib, dynVocLibObj, pnrVocMap, primSecIdxMapping, ref calChunkData);
                            if (QSM_RESULT.SUCCESS != result)
                            {
                                QSMResult.LogError("SaveCalData() failed", result);
                                return result;
                            }
                        }
                        else
                        {
                            result = m_acdbFileV3.SaveTableIndices(tDef, primSecIdxMapping, ref calChunkData);
                            if (QSM_RESULT.SUCCESS != result)
                            {
                                QSMResult.LogError("SaveCalData() failed", result);
                                return result;
                            }
                        }
                    }
                    else
                    {
                        Dictionary<PrimaryIndices, SavePayload> modifiedTableData = new Dictionary<PrimaryIndices, SavePayload>();
                        if (m_calDataMap.ContainsKey(tDef.Type))
                        {
                            List<CalData> primaryIDxList = m_calDataMap[tDef.Type];
                            foreach (CalData calData in primaryIDxList)
                            {
                                TableData tableData = calData.GetTableData(tableID);
                                if ((null != tableData) && (MODIFIED_TYPE.NONE != tableData.IsModified))
                                {

                                    SavePayload p = new SavePayload();
                                    p.ModifiedType = tableData.IsModified;
                                    p.OrigLutData = tableData.LutChunks;
                                    List<SecondaryIndices> secIdxList = new List<SecondaryIndices>(tableData.SecondaryIndicesList);
                                    p.UpdatedDataList = secIdxList;
                                    p.VocoderTypeMap = calData.VocoderModuleTypeMap;
                                    modifiedTableData.Add(calData.PrimaryIndices, p);
                                }
                            }
                        }

                        // These table IDs are the partially parsed tables that need the
                        // vocoder-aware incremental save.
                        if ((0x18 == tDef.TableID) || (0x17 == tDef.TableID) || (0x2F == tDef.TableID) || (0x2E == tDef.TableID))
                        {
                            VocoderLib vocoderLib = null;
                            result = m_definitionManager.GetVocoderLib(m_versionInfo, out vocoderLib);
                            if (QSM_RESULT.SUCCESS != result)
                            {
                                QSMResult.LogError("Error getting vocoder library!", result);
                                return result;
                            }

                            DynamicVocoderLib dynVocLibObj = DynamicVocoderLib.GetInstance();
                            if (QSM_RESULT.SUCCESS != result)
                            {
                                QSMResult.LogError("Error getting vocoder library!", result);
                                return result;
                            }

                            // A clone is passed so the save can change offset entries without
                            // disturbing m_OffsetMap, which later lookups still read.
                            List<OffsetMap> offsMaps = CloneOffsetMaps(tDef.TableID);

                            result = m_acdbFileV3.SaveUpdatedVocoderTableIndices(tDef, vocoderLib, dynVocLibObj, offsMaps, modifiedTableData, ref calChunkData);
                            if (QSM_RESULT.SUCCESS != result)
                            {
                                QSMResult.LogError("SaveCalData() failed", result);
                                return result;
                            }
                        }
                        else
                        {
                            List<OffsetMap> offsMaps = CloneOffsetMaps(tDef.TableID);

                            result = m_acdbFileV3.SaveUpdatedTableIndices(tDef, offsMaps, modifiedTableData, ref calChunkData);
                            if (QSM_RESULT.SUCCESS != result)
                            {
                                QSMResult.LogError("SaveCalData() failed", result);
                                return result;
                            }
                        }
                    }

               }

            }
            result = QSM_RESULT.SUCCESS;
            return result;
        }

        /// <summary>
        /// Returns a deep copy of the offset maps loaded for a table. The indexer throws if the
        /// table never had an offset map initialized, so the null check only covers a stored null
        /// list.
        /// </summary>
        private List<OffsetMap> CloneOffsetMaps(uint tblID)
        {
            List<OffsetMap> maps = m_OffsetMap[tblID];
            if (null == maps)
            {
                return null;
            }
            List<OffsetMap> clonedMaps = new List<OffsetMap>();
            foreach (OffsetMap map in maps)
            {
                clonedMaps.Add(map.Clone());
            }

            return clonedMaps;
        }
        #region Non-public APIs
        /// <summary>
        /// Takes a primary index dictionary and creates registers this primary index dictionary in the master CalData collection
        /// </summary>
        /// <param name="tDef">The table definition object for the table being manipulated.</param>
        /// <param name="primaryIndexList">
        /// The dictionary containing the table indices organized by the primary indices. Can only but a dictionary<PrimaryIndices,List<LutChunkData>>
        /// </param>
        /// <returns>
        /// Function returns QSM_RESULT.SUCCESS == result if the execution suceeded. Otherwise, it returns QSM_RESULT.ERROR.
        /// </returns>
        protected QSM_RESULT AddPrimaryIndicesList(TableDefinition tDef, Dictionary<PrimaryIndices, List<LutChunkData>> primaryIndexList)
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            List<CalData> primaryIDxList;
            CalData calData;
            foreach (PrimaryIndices primaryIndices in primaryIndexList.Keys)
            {
                if (false == m_calDataMap.ContainsKey(tDef.Type))
                {
                    m_calDataMap.Add(tDef.Type, new List<CalData>());
                }
                primaryIDxList = m_calDataMap[tDef.Type];
                calData = primaryIDxList.Find(delegate(CalData x)
                {
                    return x.PrimaryIndices == primaryIndices;
                });

                if (null == calData)
                {
                    calData = new CalData(tDef.Type, primaryIndices);
                    primaryIDxList.Add(calData);
                }
                calData.AddTableData(tDef, primaryIndexList[primaryIndices]);
            }
            return result;
        }
        /// <summary>
        /// Takes a dictionary containing primary and secondary indices and registers them in the master CalData collection
        /// </summary>
        /// <param name="tDef">The table definition object for the table being manipulated.</param>
        /// <param name="indicesList">
        /// The dictionary containing the table indices organized by the primary indices. Can only but a dictionary<PrimaryIndices, List<SecondaryIndices>>
        /// </param>
        /// <returns>
        /// Function returns QSM_RESULT.SUCCESS == result if the execution suceeded. Otherwise, it returns QSM_RESULT.ERROR.
        /// </returns>
        protected QSM_RESULT AddPrimarySecondaryIndicesList(TableDefinition tDef, Dictionary<PrimaryIndices, List<SecondaryIndices>> indicesList)
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            List<CalData> primaryIDxList;
            CalData calData;
            foreach (PrimaryIndices primaryIndices in indicesList.Keys)
            {
                if (false == m_calDataMap.ContainsKey(tDef.Type))
                {
                    m_calDataMap.Add(tDef.Type, new List<CalData>());
                }
                primaryIDxList = m_calDataMap[tDef.Type];
                calData = primaryIDxList.Find(delegate(CalData x)
                {
                    return x.PrimaryIndices == primaryIndices;
                });

                if (null == calData)
                {
                    calData = new CalData(tDef.Type, primaryIndices);
                    primaryIDxList.Add(calData);
                }
                calData.AddTableData(tDef, indicesList[primaryIndices]);
            }
            return result;
        }

        /// <summary>
        /// Function to initialize the cal tables in the ACDB file
        /// </summary>
        /// <param name="tDef">The table definition object for the table being manipulated.</param>
        /// <param name="mode">Indicates whether to parse complete or minimal data.</param>
        /// <returns>Results of Table Initialization QSM_RESult.SUCCESS for success.</returns>
        protected QSM_RESULT InitCalTableData(TableDefinition tDef, PARSE_MODE mode)
        {
            // Complete-parse tables are read straight into secondary indices. Other tables keep
            // their raw LUT chunks, which GetSecondaryIndicesList decodes lazily on first access.
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;

            if (true == m_acdbFileV3.ShouldParseCompleteTable(tDef))
            {
                if ((0x19 == tDef.TableID) || (0x2D == tDef.TableID))
                {
                    Dictionary<PrimaryIndices, List<SecondaryIndices>> temp = new Dictionary<PrimaryIndices, List<SecondaryIndices>>();
                    VocoderLib vocoderLib = null;
                    result = m_definitionManager.GetVocoderLib(m_versionInfo, out vocoderLib);
                    if (QSM_RESULT.SUCCESS != result)
                    {
                        QSMResult.LogError("Error getting vocoder library!", result);
                        return result;
                    }
                    // The data pool must already be initialized, since payloads are resolved
                    // through m_dataOffsetData while the indices are read.
                    result = m_acdbFileV3.InitVocoderTableIndices(tDef, vocoderLib, m_OffsetMap[tDef.TableID], m_dataOffsetData, null, temp);

                    if (QSM_RESULT.SUCCESS != result)
                    {
                        QSMResult.LogError("Error in InitVocoderTableIndices() for " + tDef.TableID, result);
                        return result;
                    }

#region Add secondary indices
                    result = this.AddPrimarySecondaryIndicesList(tDef, temp);
#endregion Add secondary indices

                    // The add step is always reported as success; AddPrimarySecondaryIndicesList
                    // never returns anything else.
                    result = QSM_RESULT.SUCCESS;
                }
                else
                {
                    Dictionary<PrimaryIndices, List<SecondaryIndices>> secondaryList = new Dictionary<PrimaryIndices, List<SecondaryIndices>>();

                    result = m_acdbFileV3.InitTableIndices(tDef, m_OffsetMap[tDef.TableID], m_dataOffsetData, secondaryList);
                    if (QSM_RESULT.SUCCESS != result)
                    {
                        QSMResult.LogError("Error in InitTableIndices() for " + tDef.TableID, result);
                        return result;
                    }

#region Add secondary indices
                    result = AddPrimarySecondaryIndicesList(tDef, secondaryList);

#endregion Add secondary indices
                }
            }
            else
            {
                Dictionary<PrimaryIndices, List<LutChunkData>> secondaryList = new Dictionary<PrimaryIndices, List<LutChunkData>>();
                result = m_acdbFileV3.InitPrimaryIndices(tDef, m_OffsetMap[tDef.TableID], m_dataOffsetData, ref secondaryList);
                if (QSM_RESULT.SUCCESS != result)
                {

                    QSMResult.LogError("Error in InitPrimaryIndices() for " + tDef.TableID, result);
                    return result;
                }

#region Add lut chunk data
                result = this.AddPrimaryIndicesList(tDef, secondaryList);

#endregion Add lut chunk data
            }
            return result;
        }

        /// <summary>
        /// Gets the list of all primary indices for the specified table.
        /// </summary>
        /// <param name="tblID">The table ID.</param>
        /// <param name="primaryIdxList">List of primary indices makes up the index part of the qact tree.</param>
        public virtual void GetPrimaryIndicesList(uint tblID, out List<PrimaryIndices> primaryIdxList)
        {
            primaryIdxList = new List<PrimaryIndices>();
            TableDefinition tDef = null;
            m_tblDefs.GetTableDefinition(tblID, out tDef);
            if (null == tDef)
            {
                return;
            }
            if (false == m_calDataMap.ContainsKey(tDef.Type))
            {
                return;
            }
            List<CalData> primaryIDxList = m_calDataMap[tDef.Type];

            primaryIdxList = new List<PrimaryIndices>();

            foreach (CalData calData in primaryIDxList) //for each primary index in the list of primary indices
            {
                if (true == calData.ContainsTable(tDef))
                {
                    if (!calData.IsEmpty(tblID))
                    {
                        primaryIdxList.Add(calData.PrimaryIndices);
                    }
                }
            }
        }

        /// <summary>
        /// Tells whether the table with the given ID is among the tables of this file.
        /// </summary>
        /// <param name="tblID">The table ID.</param>
        internal bool ContainsTable(uint tblID)
        {
            TableDefinition tDef = null;
            return QSM_RESULT.SUCCESS == m_tblDefs.GetTableDefinition(tblID, out tDef);
        }
        /// <summary>
        /// Returns the list of secondary indices under the specified primary index node.
        /// </summary>
        /// <param name="tblID">The table ID whose table indices is to be read.</param>
        /// <param name="primaryIdx">The primary index under which the secondary indices are present.</param>
        /// <param name="secIdxList">
        /// The list of secondary index each of which makes up the data offset part of the qact tree under the given primary indices
        /// </param>
        public virtual void GetSecondaryIndicesList(uint tblID, PrimaryIndices primaryIdx, out List<SecondaryIndices> secIdxList)
        {
            secIdxList = new List<SecondaryIndices>();
            // check whether de facto table definitions exist for the given table id being queried.
            TableDefinition tblDef = null;
            m_tblDefs.GetTableDefinition(tblID, out tblDef);
            if (null == tblDef)
            {
                secIdxList = new List<SecondaryIndices>();
                return;
            }
            if (false == m_calDataMap.ContainsKey(tblDef.Type))
            {
                secIdxList = new List<SecondaryIndices>();
                return;
            }

            List<CalData> primaryIDxList = m_calDataMap[tblDef.Type];
            CalData calData = primaryIDxList.Find(delegate(CalData x)
            {
                return x.PrimaryIndices == primaryIdx;
            });

            if (null == calData)
            {
                secIdxList = new List<SecondaryIndices>();
                return;
            }

            TableData tableData = calData.GetTableData(tblDef.TableID);
            if (null != tableData)
            {
                // Lazy load: the LUT chunks are decoded into secondary indices on first request
                // and cached with SetSecondaryIdxData. If decoding fails, the cached list stays as
                // it was and is returned unchanged.
                if (false == tableData.IsParsed)
                {
                    List<LutChunkData> lutChunkDataList = tableData.LutChunks;
                    List<SecondaryIndices> secIdxDataList = new List<SecondaryIndices>();
                    QSM_RESULT result = m_acdbFileV3.GetSecondaryIndices(tblDef, lutChunkDataList, ref secIdxDataList);
                    if (QSM_RESULT.SUCCESS == result)
                    {
                        // recently loaded chunk data
                        tableData.SetSecondaryIdxData(secIdxDataList);
                    }
                }
                // By this point either lazy loading was not required or lazy loading had happened.
                secIdxList = new List<SecondaryIndices>(tableData.SecondaryIndicesList);

            }
            return;
        }

        /// <summary>
        /// Returns the value of the requested indices type from the indices sequence.
        /// </summary>
        /// <param name="tblID">The table ID.</param>
        /// <param name="primaryIds">The primary indices required to find the table.</param>
        /// <param name="secIds">The secondary indices required to find the specific table payload.</param>
        /// <param name="idx">The index type being handled.</param>
        /// <param name="idVal">Value of the requested index type in the indices sequence.</param>
        /// <returns>Success indicates that the un-typed indices value is being returned by this method.</returns>
        /// <returns>Error code indicats that the indices data being retrieved is not part of the current ACDB file.</returns>
        public QSMResult GetIndexValue(uint tblID, PrimaryIndices primaryIds, SecondaryIndices secIds, TABLE_INDEX idx, out uint idVal)
        {
            idVal = 0;
            QSMResult qsmResult = new QSMResult();
            TableDefinition tDef;
            QSM_RESULT result = m_tblDefs.GetTableDefinition(tblID, out tDef);
            if (QSM_RESULT.SUCCESS != result)
            {
                qsmResult.LogError(result, "Ubale to find table defitions for tblID: " + tblID);
                return qsmResult;
            }
            bool isPri = false;
            int offset = -1;
            result = tDef.GetIndexSequence(idx, out isPri, out offset);
            if (QSM_RESULT.SUCCESS != result)
            {
                qsmResult.LogError(result, "Error getting index sequence for type: " + idx.ToString());
                return qsmResult;
            }
            if (true == isPri)
            {
                idVal = primaryIds.IdxValueList[offset];
            }
            else
            {
                idVal = secIds.IdxValueList[offset];
            }
            qsmResult.LogSuccess();
            return qsmResult;
        }

        /// <summary>
        /// Gets the vocoder module type and direction for the requested indices.
        /// </summary>
        /// <param name="primaryIdx">Primary indices corresponding to the pp node.</param>
        /// <param name="moduleType">Vocoder module type indicates whether PM vocoder or PnR vocoder.</param>
        /// <returns>Success if vocoder module type and direction map is for the requested primary index.</returns>
        public QSM_RESULT GetVocoderModuleMap(PrimaryIndices primaryIdx, ref Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> moduleType)
        {
            if (false == m_calDataMap.ContainsKey(TABLE_TYPE.DEVICE_PAIR_BASED))
            {
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
            List<CalData> primaryIDxList = m_calDataMap[TABLE_TYPE.DEVICE_PAIR_BASED];
            CalData calData = primaryIDxList.Find(delegate(CalData x)
            {
                return x.PrimaryIndices == primaryIdx;
            });

            if (null == calData)
            {
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
            moduleType = calData.VocoderModuleTypeMap;
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Gets the cal data from the specified indices from the ACDB.
        /// </summary>
        /// <param name="tblID">The table ID containing the parsed calData.</param>
        /// <param name="tblIndices">The cal data indices.</param>
        /// <param name="outputPayload">The output to which the data is being copied.</param>
        /// <returns>Success if cal data is found else failure is returned.</returns>
        public QSM_RESULT GetCalData(uint tblID, Indices tblIndices, out byte[] outputPayload)
        {
            outputPayload = null;
            QSM_RESULT result = QSM_RESULT.ERROR_DATA_NOT_FOUND;
            TableDefinition tDef = null;
            m_tblDefs.GetTableDefinition(tblID, out tDef);
            if (null == tDef)
            {
                return result;
            }
            if (false == m_calDataMap.ContainsKey(tDef.Type))
            {
                return result;
            }
            List<CalData> primaryIDxList = m_calDataMap[tDef.Type];
            PrimaryIndices primaryIdx = null;
            SecondaryIndices secIdx = null;

            result = tDef.SplitIndicesToPrimaryAndSecondary(tblIndices, out primaryIdx, out secIdx);
            if (QSM_RESULT.SUCCESS != result)
            {
                QSMResult.LogError("Error splitting to primary and secondary indices!", result);
                return result;
            }

            CalData calData = primaryIDxList.Find(delegate(CalData x)
            {
                return x.PrimaryIndices == primaryIdx;
            });

            if (null == calData)
            {
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
            TableData tableData = calData.GetTableData(tDef.TableID);
            if (null != tableData)
            {
                // This call fills tableData's cached secondary indices as a side effect; the out
                // list it returns is not used.
                if (false == tableData.IsParsed)
                {
                    List<SecondaryIndices> indexList = new List<SecondaryIndices>();
                    GetSecondaryIndicesList(tblID, primaryIdx, out indexList);
                }

                // Secondary indices are matched by their MD5 hash rather than by reference, so an
                // equal index sequence built by the caller still matches.
                SecondaryIndices indices
                    = tableData.SecondaryIndicesList.FirstOrDefault(x => x.MD5IndexHash == secIdx.MD5IndexHash);

                if (null != indices)
                {
                    uint offset = indices.DataOffset;
                    byte[] tempData = m_dataOffsetData.GetData(offset);
                    if (null == tempData)
                    {
                        return QSM_RESULT.ERROR_DATA_NOT_FOUND;
                    }
                    outputPayload = new byte[tempData.Length];
                    // A copy of the pool bytes is returned so callers cannot modify the shared
                    // pooled payload.
                    Buffer.BlockCopy(tempData, 0, outputPayload, 0, tempData.Length);
                    result = QSM_RESULT.SUCCESS;
                }
                else
                {
                    result = QSM_RESULT.ERROR_DATA_NOT_FOUND;
                }
            }
            else
            {
                result = QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
            return result;
        }

        /// <summary>
        /// Checks whether cal data exists for the given primary indices in the specified table.
        /// </summary>
        /// <param name="tblID">The table ID.</param>
        /// <param name="primaryIdx">The cal data primary indices.</param>
        /// <returns>Success if cal data exists for the primary indices else failure is returned.</returns>
        public QSM_RESULT DoesCalDataExist(uint tblID, PrimaryIndices primaryIdx)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_DATA_NOT_FOUND;
            TableDefinition tDef = null;
            m_tblDefs.GetTableDefinition(tblID, out tDef);
            if (null == tDef)
            {
                return result;
            }
            if (false == m_calDataMap.ContainsKey(tDef.Type))
            {
                return result;
            }
            List<CalData> primaryIDxList = m_calDataMap[tDef.Type];

            CalData calData = primaryIDxList.Find(delegate(CalData x)
            {
                return x.PrimaryIndices == primaryIdx;
            });

            if (null == calData)
            {
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Gets the cal data from the specified indices from the ACDB.
        /// </summary>
        /// <param name="tblID">The table ID containing the parsed calData.</param>
        /// <param name="primaryIdx">The cal data primary indices.</param>
        /// <param name="secIdx">The cal data seconday indices.</param>        
        /// <param name="outputPayload">The output to which the data is being copied.</param>
        /// <returns>Success if cal data is found else failure is returned.</returns>
        public QSM_RESULT GetCalData(uint tblID, PrimaryIndices primaryIdx, SecondaryIndices secIdx, out byte[] outputPayload)
        {
            outputPayload = null;
            QSM_RESULT result = QSM_RESULT.ERROR_DATA_NOT_FOUND;
            TableDefinition tDef = null;
            m_tblDefs.GetTableDefinition(tblID, out tDef);
            if (null == tDef)
            {
                return result;
            }
            if (false == m_calDataMap.ContainsKey(tDef.Type))
            {
                return result;
            }
            List<CalData> primaryIDxList = m_calDataMap[tDef.Type];

            CalData calData = primaryIDxList.Find(delegate(CalData x)
            {
                return x.PrimaryIndices == primaryIdx;
            });

            if (null == calData)
            {
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
            TableData tableData = calData.GetTableData(tDef.TableID);
            if (null != tableData)
            {
                if (false == tableData.IsParsed)
                {
                    List<SecondaryIndices> indexList = new List<SecondaryIndices>();
                    GetSecondaryIndicesList(tblID, primaryIdx, out indexList);
                }

                SecondaryIndices indices
                    = tableData.SecondaryIndicesList.FirstOrDefault(x => x.MD5IndexHash == secIdx.MD5IndexHash);

                if (null != indices)
                {
                    uint offset = indices.DataOffset;
                    byte[] tempData = m_dataOffsetData.GetData(offset);
                    if (null == tempData)
                    {
                        return QSM_RESULT.ERROR_DATA_NOT_FOUND;
                    }
                    outputPayload = new byte[tempData.Length];
                    Buffer.BlockCopy(tempData, 0, outputPayload, 0, tempData.Length);

                    result = QSM_RESULT.SUCCESS;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the cal data from the specified indices (for one backend module) from the ACDB.
        /// </summary>
        /// <param name="tblID">The table ID containing the parsed calData.</param>
        /// <param name="tblIndices">The cal data for 1 module is ganranteed if you pass in all but the last secondary indices.</param>
        /// <param name="payloadMap">The payload data with its last indice as the key (e.g. Rx Mute is the same for all sample-rate options)</param>
        /// <returns>Success if cal data is found else failure is returned.</returns>
        public QSM_RESULT GetModuleCalData(uint tblID, Indices tblIndices, out Dictionary<uint, byte[]> payloadMap)
        {
            payloadMap = new Dictionary<uint, byte[]>();
            QSM_RESULT result = QSM_RESULT.ERROR_DATA_NOT_FOUND;
            TableDefinition tDef = null;
            m_tblDefs.GetTableDefinition(tblID, out tDef);
            if (null == tDef)
            {
                return result;
            }
            if (false == m_calDataMap.ContainsKey(tDef.Type))
            {
                return result;
            }
            List<CalData> primaryIDxList = m_calDataMap[tDef.Type];
            PrimaryIndices primaryIdx = null;
            SecondaryIndices secIdxToCompare = null;

            // The split leaves out the last secondary index, so every payload that differs only in
            // that final value is collected.
            result = tDef.SplitIndicesToPrimaryAndSecondaryForOneModule(tblIndices, out primaryIdx, out secIdxToCompare);
            if (QSM_RESULT.SUCCESS != result)
            {
                QSMResult.LogError("Error splitting to primary and other secondary indices!", result);
                return result;
            }

            CalData calData = primaryIDxList.Find(delegate(CalData x)
            {
                return x.PrimaryIndices == primaryIdx;
            });

            if (null == calData)
            {
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
            TableData tableData = calData.GetTableData(tDef.TableID);
            if (null != tableData)
            {
                if (false == tableData.IsParsed)
                {
                    List<SecondaryIndices> indexList = new List<SecondaryIndices>();
                    GetSecondaryIndicesList(tblID, primaryIdx, out indexList);
                }

                foreach (SecondaryIndices indices in tableData.SecondaryIndicesList)
                {
                    bool check = true;
                    // Only the first Count-1 values are compared; the last value becomes the key
                    // of the map. For example, entries with index values (5, 2, 8000) and (5, 2,
                    // 16000) both match (5, 2) and are keyed as 8000 and 16000.
                    for (int i = 0; i < indices.IdxValueList.Count - 1; i++)
                    {
                        if (indices.IdxValueList[i] != secIdxToCompare.IdxValueList[i])
                        {
                            check = false;
                            break;
                        }
                    }
                    if (check)
                    {
                        uint offset = indices.DataOffset;
                        byte[] tempData = m_dataOffsetData.GetData(offset);
                        if (null == tempData)
                        {
                            return QSM_RESULT.ERROR_DATA_NOT_FOUND;
                        }
                        uint lastID = indices.IdxValueList[indices.IdxValueList.Count - 1];
                        byte[] tempCopy = new byte[tempData.Length];
                        Buffer.BlockCopy(tempData, 0, tempCopy, 0, tempData.Length);
                        // Add throws if two matching entries share the same last index value.
                        payloadMap.Add(lastID, tempCopy);
                    }
                }
            }
            // result keeps the value from the split step, so success is reported even when no
            // entry matched and the map is empty.
            return result;
        }

        /// <summary>
        /// Gets the cal data guid.
        /// </summary>
        /// <param name="dataOffset">The data offset.</param>
        /// <param name="outputPayloadGuid">The output payload unique ID. This is used to identify the payload uniquely.</param>
        /// <returns>Success if cal data is found else failure is returned.</returns>
        public QSM_RESULT GetCalDataGuid(uint dataOffset, out Guid outputPayloadGuid)
        {
            outputPayloadGuid = Guid.Empty;
            QSM_RESULT result = QSM_RESULT.ERROR_DATA_NOT_FOUND;
            outputPayloadGuid = m_dataOffsetData.GetDataGuid(dataOffset);
            // An empty Guid is treated as meaning no payload is stored at that offset.
            if (Guid.Empty != outputPayloadGuid)
            {
                result = QSM_RESULT.SUCCESS;
            }
            return result;
        }

        /// <summary>
        /// Sets the cal data and indices mapping at the given offset on the ACDB file in memory.
        /// </summary>
        /// <param name="tblID">The table ID.</param>
        /// <param name="tblIndices">The cal data table indices. These indices would have been registered with this table already.</param>
        /// <param name="payload">The cal data payload.</param>
        /// <param name="createIfNotExists">A boolean flag indicating whether to create the indices if it does not exist.</param>
        /// <returns>Success if setting the payload is successful else failure return.</returns>
        public QSM_RESULT SetCalData(uint tblID, Indices tblIndices, byte[] payload, bool createIfNotExists)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_INDICES_NOT_FOUND;
            TableDefinition tDef = null;
            m_tblDefs.GetTableDefinition(tblID, out tDef);
            if (null == tDef)
            {
                return result;
            }

            PrimaryIndices primaryIdx = null;
            SecondaryIndices secIdx = null;

            result = tDef.SplitIndicesToPrimaryAndSecondary(tblIndices, out primaryIdx, out secIdx);
            if (QSM_RESULT.SUCCESS != result)
            {
                QSMResult.LogError("Error splitting to primary and secondary indices!", result);
                return result;
            }

            return this.SetCalData(tblID, primaryIdx, secIdx, payload, createIfNotExists);
        }
        /// <summary>
        /// Sets the cal data and indices mapping at the given offset on the ACDB file in memory.
        /// </summary>
        /// <param name="tblID">The table ID.</param>
        /// <param name="primaryIdx">The cal data primary indices.</param>
        /// <param name="secIdx">The cal data seconday indices.</param>
        /// <param name="payload">The cal data payload.</param>
        /// <param name="createIfNotExists">A boolean flag indicating whether to create the indices if it does not exist.</param>
        /// <returns>Success if setting the payload is successful else failure return.</returns>

        public QSM_RESULT SetCalData(uint tblID, PrimaryIndices primaryIdx, SecondaryIndices secIdx, byte[] payload, bool createIfNotExists)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_INDICES_NOT_FOUND;
            TableDefinition tDef = null;
            m_tblDefs.GetTableDefinition(tblID, out tDef);
            if (null == tDef)
            {
                return result;
            }

            MODIFIED_TYPE modType = MODIFIED_TYPE.NONE;
            if (false == m_calDataMap.ContainsKey(tDef.Type))
            {
                if (false == createIfNotExists)
                {
                    return result;
                }
                else
                {
                    m_calDataMap.Add(tDef.Type, new List<CalData>());
                }
            }
            List<CalData> primaryIDxList = m_calDataMap[tDef.Type];

            CalData calData = primaryIDxList.Find(delegate(CalData x)
            {
                return x.PrimaryIndices == primaryIdx;
            });

            if (null == calData)
            {
                if (true == createIfNotExists)
                {
                    calData = new CalData(tDef.Type, primaryIdx);
                    primaryIDxList.Add(calData);
                    // A primary index created here is marked ADD_DATA; the table-data branch below
                    // then reassigns modType, so the flag is set by whichever step runs last.
                    modType = MODIFIED_TYPE.ADD_DATA;
                }
                else
                {
                    return QSM_RESULT.ERROR_DATA_NOT_FOUND;
                }
            }

            TableData tableData = calData.GetTableData(tDef.TableID);
            if (null == tableData)
            {
                if (true == createIfNotExists)
                {
                    // A brand-new table entry gets its payload appended to the data pool first,
                    // and the resulting offset is stored with a copy of the secondary index values
                    // so later edits to the caller's indices do not alter the stored entry.
                    uint offset = m_dataOffsetData.Add(payload);
                    // The index values are copied into a fresh array; the SecondaryIndices object
                    // owned by the table never shares its list with the caller.
                    uint[] idxListCopy = new uint[secIdx.IdxValueList.Count];
                    secIdx.IdxValueList.CopyTo(idxListCopy, 0);
                    SecondaryIndices sIdxData = new SecondaryIndices(idxListCopy, offset);

                    calData.AddTableData(tDef, new List<SecondaryIndices> { sIdxData });
                    tableData = calData.GetTableData(tDef.TableID);
                    modType = MODIFIED_TYPE.ADD_DATA;
                    m_isModified = true;
                }
                else
                {
                    return QSM_RESULT.ERROR_INDICES_NOT_FOUND;
                }
            }
            else
            {
                if (false == tableData.IsParsed)
                {
                    List<SecondaryIndices> indexList = new List<SecondaryIndices>();
                    GetSecondaryIndicesList(tblID, primaryIdx, out indexList);
                }

                SecondaryIndices indices = tableData.SecondaryIndicesList.FirstOrDefault(
                    x => x.MD5IndexHash == secIdx.MD5IndexHash);

                if (null == indices)
                {
                    if (true == createIfNotExists)
                    {
                        // A missing secondary index under an existing table is added as a new row;
                        // this changes the table's index set, so it is recorded as EDIT_PROPERTIES
                        // rather than EDIT_DATA.
                        uint offset = m_dataOffsetData.Add(payload);

                        uint[] secIdxCopy = new uint[secIdx.IdxValueList.Count];
                        secIdx.IdxValueList.CopyTo(secIdxCopy, 0);
                        indices = new SecondaryIndices(secIdxCopy, offset);
                        tableData.AddSecondaryIndices(indices);
                        modType = MODIFIED_TYPE.EDIT_PROPERTIES;
                        m_isModified = true;
                    }
                    else
                    {
                        return result;
                    }
                }
                else
                {
                    uint oldOffset = indices.DataOffset;
                    // SetData may return a different offset than the one passed in, so the
                    // returned value is stored back into the indices instead of assuming the
                    // payload stays in place.
                    indices.DataOffset = m_dataOffsetData.SetData(oldOffset, payload);
                    modType = MODIFIED_TYPE.EDIT_DATA;
                    m_isModified = true;
                }
            }
            // update the qact tables list with the table which being updated (note it is possible to have multiple tables updated)
            if (false == m_updatedTableList.Contains(tblID))
            {
                m_updatedTableList.Add(tblID);
            }

            // The new change is merged with any earlier change on this table; see
            // GetUpdatedModifiedFlag for which kind wins.
            tableData.IsModified = this.GetUpdatedModifiedFlag(tableData.IsModified, modType);
            result = QSM_RESULT.SUCCESS;

            return result;
        }

        /// <summary>
        /// Sets the vocoder type map.
        /// </summary>
        /// <param name="primaryIdx">Primary index to lookup this vocoder type map.</param>
        /// <param name="vocoderModuleMap">Vocoder module map.</param>
        /// <returns>Success if vocoder module type sets.</returns>
        public QSM_RESULT SetVocoderModuleMap(PrimaryIndices primaryIdx, Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> vocoderModuleMap)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_INDICES_NOT_FOUND;
            if (false == m_calDataMap.ContainsKey(TABLE_TYPE.DEVICE_PAIR_BASED))
            {
                return result;
            }
            List<CalData> primaryIDxList = m_calDataMap[TABLE_TYPE.DEVICE_PAIR_BASED];

            CalData calData = primaryIDxList.Find(delegate(CalData x)
            {
                return x.PrimaryIndices == primaryIdx;
            });

            if (null == calData)
            {
                QSMResult.LogError("Error setting vocoder module map!", result);
                return result;
            }
            calData.VocoderModuleTypeMap = vocoderModuleMap;
            result = QSM_RESULT.SUCCESS;
            return result;
        }

        /// <summary>
        /// Removes the cal data for the given secondary indices request.
        /// </summary>
        /// <param name="tblID">The table ID.</param>
        /// <param name="primaryIdx">The cal data primary indices.</param>
        /// <param name="secIdx">The cal data seconday indices.</param>
        /// <returns>Function return QSM_RESULT.SUCCESS if removing the data is successful else failure return.</returns>
        public QSM_RESULT RemoveCalData(uint tblID, PrimaryIndices primaryIdx, SecondaryIndices secIdx)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_INDICES_NOT_FOUND;
            TableDefinition tDef = null;
            m_tblDefs.GetTableDefinition(tblID, out tDef);
            if (null == tDef)
            {
                return QSM_RESULT.ERROR_TABLE_DEFINITION_NOT_FOUND;
            }
            // The indexer throws KeyNotFoundException when no cal data was ever registered for
            // this table type; the overload that takes Indices checks ContainsKey before calling
            // in.
            List<CalData> primaryIDxList = m_calDataMap[tDef.Type];

            CalData calData = primaryIDxList.Find(delegate(CalData x)
            {
                return x.PrimaryIndices == primaryIdx;
            });

            if (null == calData)
            {
                return QSM_RESULT.ERROR_INDICES_NOT_FOUND;
            }

            TableData tableData = calData.GetTableData(tDef.TableID);
            if (null != tableData)
            {
                if (false == tableData.IsParsed)
                {
                    List<SecondaryIndices> indexList = new List<SecondaryIndices>();
                    GetSecondaryIndicesList(tblID, primaryIdx, out indexList);
                }

                SecondaryIndices indices = tableData.SecondaryIndicesList.FirstOrDefault(
                    x => x.MD5IndexHash == secIdx.MD5IndexHash);

                if (null == indices)
                {
                    return QSM_RESULT.ERROR_INDICES_NOT_FOUND;
                }
                uint offset = indices.DataOffset;
                // The pool payload is shared by reference count, so only the count is lowered here
                // and the bytes stay in the pool for any other index that still points at them.
                m_dataOffsetData.ReduceReferenceCount(offset);
                tableData.SecondaryIndicesList.Remove(indices);

                // update the qact tables list with the table which being updated
                if (false == m_updatedTableList.Contains(tblID))
                {
                    m_updatedTableList.Add(tblID);
                }

                // A table already marked ADD_DATA keeps that mark, since it has to be written as a
                // whole new table anyway.
                if (MODIFIED_TYPE.ADD_DATA != tableData.IsModified)
                {
                    tableData.IsModified = MODIFIED_TYPE.EDIT_PROPERTIES;
                }
                result = QSM_RESULT.SUCCESS;
                m_isModified = true;
            }
            return result;
        }

        /// <summary>
        /// Removes the cal data for the given table index request.
        /// </summary>
        /// <param name="tblID">The table ID.</param>
        /// <param name="tblIndices">The cal data tbale indices.</param>
        /// <returns>Function return QSM_RESULT.SUCCESS if removing the data is successful else failure return.</returns>
        public QSM_RESULT RemoveCalData(uint tblID, Indices tblIndices)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_INDICES_NOT_FOUND;
            TableDefinition tDef = null;
            m_tblDefs.GetTableDefinition(tblID, out tDef);
            if (null == tDef)
            {
                return result;
            }
            if (false == m_calDataMap.ContainsKey(tDef.Type))
            {
                return result;
            }

            PrimaryIndices primaryIdx = null;
            SecondaryIndices secIdx = null;

            result = tDef.SplitIndicesToPrimaryAndSecondary(tblIndices, out primaryIdx, out secIdx);
            if (QSM_RESULT.SUCCESS != result)
            {
                QSMResult.LogError("Error splitting to primary and secondary indices!", result);
                return result;
            }

            result = this.RemoveCalData(tblID, primaryIdx, secIdx);
            return result;
        }

        /// <summary>
        /// Gets the updated modified flag.
        /// </summary>
        /// <param name="curType">The current change type.</param>
        /// <param name="modifiedType">The new change being done.</param>
        /// <returns></returns>
        private MODIFIED_TYPE GetUpdatedModifiedFlag(MODIFIED_TYPE curType, MODIFIED_TYPE modifiedType)
        {
            MODIFIED_TYPE result = MODIFIED_TYPE.NONE;

            switch (curType)
            {
                case MODIFIED_TYPE.NONE:
                case MODIFIED_TYPE.EDIT_DATA:
                    result = modifiedType;
                    break;
                case MODIFIED_TYPE.ADD_DATA:
                    result = MODIFIED_TYPE.ADD_DATA;
                    break;
                case MODIFIED_TYPE.EDIT_PROPERTIES:
                    result = MODIFIED_TYPE.EDIT_PROPERTIES;
                    break;
                // An unrecognized current value resets the flag to NONE.
                default:
                    break;
            }
            return result;
        }
        
        #endregion Non-public APIs

        #region Generic static APIs
        /// <summary>
        /// Gets the ACDB version info for the given file.
        /// </summary>
        /// <param name="acdbFilePath">The ACDB file path.</param>
        /// <param name="verInfo">Out param containing the ACDB version info.</param>
        /// <returns>Returns SUCCESS on successfull file open and read else returns failure.</returns>
        public static QSM_RESULT GetACDBVersionInfo(string acdbFilePath, ref AcdbVersionInfo verInfo)
        {
            return ACDBV3File.GetACDBVersionInfo(acdbFilePath, ref verInfo);
        }

        /// <summary>
        /// Gets the minimum QACT version required to edit the ACDB file.
        /// </summary>
        /// <param name="acdbFilePath">The ACDB file path.</param>
        /// <param name="major">Major version of QACT required to edit the ACDB file.</param>
        /// <param name="minor">Minor version of QACT required to edit the ACDB file.</param>
        /// <param name="revision">Revision version of QACT required to edit the ACDB file.</param>
        /// <returns>Returns SUCCESS on successfull file open and read else returns failure.</returns>
        public static QSM_RESULT GetMinQACTVersionInfo(string acdbFilePath, ref uint major, ref uint minor, ref uint revision)
        {
            return ACDBV3File.GetMinQACTVersionInfo(acdbFilePath, ref major, ref minor, ref revision);
        }

        #endregion Generic static APIs

        #region Internal APIs

        /// <summary>
        /// Saves the file to the given file path. ACDBFileManager internally calls this method to save the file to the given file path.
        /// </summary>
        /// <param name="acdbFilePath">The file path where the file needs to be saved.</param>
        /// <param name="saveWordAligned">true indicates file needs to be saved in word aligned format. else no change.</param>    
        /// <returns>Success indicates that the file has been saved successfully else failure code.</returns>
        internal virtual QSM_RESULT SaveFile(string acdbFilePath, bool saveWordAligned)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            // Property changes are carried into the file's own flag, because SaveProperties
            // clears their flags before the file is written; a failed save leaves it modified.
            this.IsFileModified(out m_isModified);

            Dictionary<ulong, byte[]> headerChunkData = new Dictionary<ulong, byte[]>();
            // Save header
            result = this.SaveHeader(saveWordAligned, ref headerChunkData);
            if (QSM_RESULT.SUCCESS != result)
            {
                QSMResult.LogError("SaveHeader() failed", result);
                return result;
            }

            // Save properties
            Dictionary<ulong, byte[]> propChunkData = new Dictionary<ulong, byte[]>();
            result = this.SaveProperties(ref propChunkData);
            if (QSM_RESULT.SUCCESS != result)
            {
                QSMResult.LogError("SaveProperties() failed", result);
                return result;
            }

            // save datapool/code data pool
            #region Save datapool chunk and code data
            Dictionary<uint, uint> oldNewOffsetList = new Dictionary<uint, uint>();
            Dictionary<ulong, string> datapoolChunkTempFileList = new Dictionary<ulong, string>();
            // The data pool is optimized and saved before the cal tables and before any offset
            // reset, because OptimizeData produces the old-to-new offset map that the later reset
            // steps depend on.
            result = this.SaveDataPool(saveWordAligned, ref oldNewOffsetList, ref datapoolChunkTempFileList);
            if (QSM_RESULT.SUCCESS != result)
            {
                QSMResult.LogError("SaveDataPool() failed", result);
                return result;
            }
            #endregion Save datapool chunk and code data

            // Save cal data
            Dictionary<ulong, string> calChunkTempFileList = new Dictionary<ulong, string>();
            // A SaveCalData failure stops the save before any offset reset.
            result = this.SaveCalData(ref calChunkTempFileList);
            if (QSM_RESULT.SUCCESS != result)
            {
                QSMResult.LogError("SaveCalData() failed", result);
                return result;
            }

            // Offsets are remapped only when SaveDataPool moved a payload; an empty old-to-new map
            // means the stored offsets in the properties and cal chunks are still valid and are
            // left untouched.
            if (0 < oldNewOffsetList.Count)
            {
                result = this.ResetPropertiesOffsets(oldNewOffsetList, ref propChunkData);
                if (QSM_RESULT.SUCCESS != result)
                {
                    QSMResult.LogError("ResetPropertiesOffsets() failed", result);
                    return result;
                }
                result = this.ResetCdotData(oldNewOffsetList, ref calChunkTempFileList);

            }

            if (QSM_RESULT.SUCCESS != result)
            {
                QSMResult.LogError("SaveCalData() failed", result);
                return result;
            }

            // Save the file to the save file path.
            result = m_acdbFileV3.SaveFile(acdbFilePath, saveWordAligned,
                headerChunkData,
                datapoolChunkTempFileList, propChunkData,
                calChunkTempFileList);
            if (QSM_RESULT.SUCCESS == result)
                m_isModified = false;

            // Delete the temporary chunk files.
            try
            {
                foreach (ulong key in datapoolChunkTempFileList.Keys)
                {
                    File.Delete(datapoolChunkTempFileList[key]);
                }

                foreach (ulong key in calChunkTempFileList.Keys)
                {
                    File.Delete(calChunkTempFileList[key]);
                }
            }
            catch
            {
                // We tried our best to cleanup
            }
            return result;
        }

        /// <summary>
        /// Checks whether there is any modification in the current ACDB file object.
        /// </summary>
        /// <param name="isModified">true indicates file is modified, false indicates no change.</param>
        /// <returns>Success indicates valid data for the isModified.</returns>
        internal virtual QSM_RESULT IsFileModified(out bool isModified)
        {
            isModified = m_isModified;
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// This API is used to remove all the non-parsed tables completely.
        /// </summary>
        /// <param name="tblID">The table ID of the table being removed.</param>
        /// <param name="primaryIdx">The primary indices whose data is going to be removed.</param>
        /// <returns>The result of the deletion.</returns>
        internal QSM_RESULT RemoveCalData(uint tblID, PrimaryIndices primaryIdx)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_INDICES_NOT_FOUND;
            TableDefinition tDef = null;
            m_tblDefs.GetTableDefinition(tblID, out tDef);
            if (null == tDef)
            {
                return QSM_RESULT.ERROR_TABLE_DEFINITION_NOT_FOUND;
            }
            List<CalData> primaryIDxList = m_calDataMap[tDef.Type];

            CalData calData = primaryIDxList.Find(delegate(CalData x)
            {
                return x.PrimaryIndices == primaryIdx;
            });

            if (null == calData)
            {
                return QSM_RESULT.ERROR_INDICES_NOT_FOUND;
            }

            TableData tableData = calData.GetTableData(tDef.TableID); // get table data for table id in cal data
            if (null != tableData)
            {
                if (false == tableData.IsParsed)
                {
                    List<SecondaryIndices> indexList = new List<SecondaryIndices>();
                    GetSecondaryIndicesList(tblID, primaryIdx, out indexList); // get the secondary indices for the particular table data
                }

                // The loop walks backward so removing the current element does not shift the
                // positions of elements still to be visited.
                for (int i = tableData.SecondaryIndicesList.Count - 1; i >= 0; --i)
                {
                    SecondaryIndices indices = tableData.SecondaryIndicesList.ElementAt(i); // what secondary indices is there for the particular primary indices
                    uint offset = indices.DataOffset;
                    m_dataOffsetData.ReduceReferenceCount(offset); // decrease reference count to this data offset
                    tableData.SecondaryIndicesList.Remove(indices);    // remove it from the list
                }

                // update the qact tables list with the table which being updated
                if (false == m_updatedTableList.Contains(tblID))
                {
                    m_updatedTableList.Add(tblID);
                }

                if (MODIFIED_TYPE.ADD_DATA != tableData.IsModified)
                {
                    tableData.IsModified = MODIFIED_TYPE.EDIT_PROPERTIES;
                }
                result = QSM_RESULT.SUCCESS;
                m_isModified = true;
            }
            else
            {
                // A primary index with no data for this table counts as already removed and
                // reports success without marking the file modified.
                return QSM_RESULT.SUCCESS; // if there is no data to remove, then there is nothing to remove
            }
            return result;
        }

        /// <summary>
        /// This API updates the ACDB cal tables with the new IDX. It will update all dependent cal tables by
        /// replacing the old IDX with the new IDX. In case if the cal data is parsed, update only the IDX column
        /// with the new IDX, otherwise update the table definition and then update the IDX.
        /// </summary>
        /// <param name="devDirection">The device direction of the ID being edited.</param>
        /// <param name="oldIDXValue">The old IDX value.</param>
        /// <param name="newIDXValue">The new IDX Value.</param>
        /// <returns>Success if the cal data is updated with the new IDX value.</returns>
        internal QSM_RESULT UpdateCalTablesWithNewDeviceID(DIRECTION devDirection, uint oldIDXValue, uint newIDXValue)
        {
            bool anyCalDataChanged = false;
            foreach (KeyValuePair<TABLE_TYPE, List<CalData>> kvp in m_calDataMap)
            {
                TABLE_TYPE tblType = kvp.Key;
                List<CalData> primaryIndices = kvp.Value;
                // UNKNOWN stays unchanged for table types that are not device based;
                // GetIndexSequence is then expected to report not found, so those tables are
                // skipped.
                TABLE_INDEX tblIndex = TABLE_INDEX.UNKNOWN;

                // Update only if the table type is device pair based or device based
                if (TABLE_TYPE.DEVICE_PAIR_BASED == tblType)
                {
                    if (DIRECTION.RX == devDirection)
                    {
                        tblIndex = TABLE_INDEX.DEVICE_RX;
                    }

                    if (DIRECTION.TX == devDirection)
                    {
                        tblIndex = TABLE_INDEX.DEVICE_TX;
                    }
                }
                else if (TABLE_TYPE.DEVICE_BASED == tblType)
                {
                    tblIndex = TABLE_INDEX.DEVICE;
                }

                foreach (CalData calData in primaryIndices)
                {
                    List<uint> tblList;
                    if (false == calData.GetTableList(out tblList))
                    {
                        continue;
                    }
                    foreach (uint tableId in tblList)
                    {
                        TableDefinition tableDef = null;
                        QSM_RESULT result = m_tblDefs.GetTableDefinition(tableId, out tableDef);
                        if (QSM_RESULT.SUCCESS != result)
                        {
                            return result;
                        }

                        bool isPriIndexFlag = false;
                        int offset = -1;
                        result = tableDef.GetIndexSequence(tblIndex, out isPriIndexFlag, out offset);

                        if (QSM_RESULT.ERROR_DATA_NOT_FOUND == result)
                        {
                            continue;
                        }

                        // A table without the requested device index is skipped. The secondary
                        // position is not handled, so the whole update stops with an error partway
                        // through and any primary edits already made are kept.
                        if (-1 != offset)
                        {
                            if (false == isPriIndexFlag)
                            {
                                // Cannot handle secondary ID as of now.
                                string str = string.Format("Unhandled usecase: Failed to update index " +
                                    "value for index type {0} in table 0x{1:X}. Old value: {2} New value: {3}",
                                    tblIndex, tableId, oldIDXValue, newIDXValue);
                                QSMResult.LogInfo(str);
                                return QSM_RESULT.ERROR_UNKNOWN;
                            }
                            else
                            {
                                if (calData.EditPrimaryIndexValue(tableId, offset, oldIDXValue, newIDXValue))
                                {
                                    anyCalDataChanged = true;
                                    calData.GetTableData(tableId).IsModified
                                        = this.GetUpdatedModifiedFlag(calData.GetTableData(tableId).IsModified, MODIFIED_TYPE.EDIT_PROPERTIES);
                                }
                            }
                        }
                    }
                }
            }

            if (anyCalDataChanged)
            {
                m_isModified = true;
                return QSM_RESULT.SUCCESS;
            }
            else
            {
                // Not-found is returned when no table held the old IDX, so callers can tell a
                // no-op from a real edit.
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
        }

        /// <summary>
        /// Sets the target SW version of the ACDB file.
        /// </summary>
        /// <param name="toVersion">The target version info.</param>
        /// <returns>Success if the version is set else failure.</returns>
        internal bool SetSoftwareVersionInfo(IACDBVersionInfo toVersion)
        {
            if (null == toVersion.CplInfo)
            {
                // CplInfo is optional; without it, the shorter constructor is used.
                m_versionInfo = new AcdbVersionInfo(toVersion.SWPName, toVersion.Major,
                        toVersion.Minor, toVersion.Revision, toVersion.CodecName);

            }
            else
            {
                m_versionInfo = new AcdbVersionInfo(toVersion.SWPName, toVersion.Major,
                        toVersion.Minor, toVersion.Revision, toVersion.CodecName, toVersion.CplInfo);
            }

            m_isModified = true;

            return true;
        }

        /// <summary>
        /// Adds the new table to the list of tables supported by the ACDB file.
        /// </summary>
        /// <param name="tblID">The table ID being added to the ACDB file.</param>
        /// <returns>Result code indicates success or failure.</returns>
        internal QSM_RESULT AddTable(uint tblID)
        {
            QSM_RESULT result = m_acdbFileV3.AddTable(tblID);
            return result;
        }

        /// <summary>
        /// Adds a new chunk to the Acdb.
        /// </summary>
        /// <param name="chunkId">The chunk Id </param>
        /// <returns></returns>
        internal QSM_RESULT AddChunk(ulong chunkId)
        {
            QSM_RESULT result = m_acdbFileV3.AddChunk(chunkId);
            return result;
        }

        /// <summary>
        /// Removes the table from the list of tables supported by the ACDB file.
        /// </summary>
        /// <param name="tblID">The table ID being removed from the ACDB file.</param>
        /// <returns>Result code indicates success or failure.</returns>
        internal QSM_RESULT RemoveTable(uint tblID)
        {
            QSM_RESULT result = m_acdbFileV3.RemoveTable(tblID);
            // The definition is removed even if the file-level removal failed, and the cal data
            // already loaded for the table stays in m_calDataMap.
            m_tblDefs.RemoveTableDefinition(tblID);
            return result;
        }

        /// <summary>
        /// Gets all cal data to export.
        /// </summary>
        /// <param name="exFileData">The ex file data.</param>
        /// <returns></returns>
        internal QSM_RESULT GetAllCalDataToExport(ref ExportFileData exFileData)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            if (null == exFileData)
            {
                return result;
            }

            // The license manager decides which module IDs may be exported; entries for modules
            // that are not whitelisted are left out.
            m_licMgr = LicenseManager.Instance;

            // Get all the unique data
            exFileData.SetUniqueData(new Dictionary<Guid, byte[]>(m_dataOffsetData.GuidPayloadMap));
            foreach (KeyValuePair<TABLE_TYPE, List<CalData>> kvp in m_calDataMap)
            {
                List<CalData> calDataList = kvp.Value;
                foreach (CalData calData in calDataList)
                {
                    List<uint> tblIDList;
                    if (calData.GetTableList(out tblIDList) == false)
                    {
                        continue;
                    }
                    foreach (uint tableID in tblIDList)
                    {
                        // These table IDs are always excluded from export, as are hidden and
                        // internal tables.
                        if (0x13 == tableID || 0x14 == tableID || 0x15 == tableID)
                        {
                            continue;
                        }
                        bool bIsHidden = false;
                        foreach (TableDefinition tblDef in m_tblDefs)
                        {
                            if (tblDef.TableID == tableID)
                            {
                                bIsHidden = (tblDef.IsHidden || tblDef.IsInternalTbl);
                                break;
                            }
                        }
                        if (true == bIsHidden)
                        {
                            continue;
                        }
                        TableData tableData = calData.GetTableData(tableID);

                        List<SecondaryIndices> secIndices = new List<SecondaryIndices>();
                        GetSecondaryIndicesList(tableID, calData.PrimaryIndices, out secIndices);

                        ExportPrimaryIndices priIndices = new ExportPrimaryIndices();
                        priIndices.m_primeIDX = calData.PrimaryIndices;
                        
                        foreach (SecondaryIndices secIdx in secIndices)
                        {
                            ExportSecondaryIndices newIndices = new ExportSecondaryIndices();
                            uint idVal = 0;
                            // The result is ignored; if the table has no module index, idVal stays
                            // 0 and the whitelist check is made against 0.
                            GetIndexValue(tableID, calData.PrimaryIndices, secIdx, TABLE_INDEX.MODULE, out idVal);
                            if (m_licMgr.IsModuleWhiteListed(idVal))
                            {
                                newIndices.m_secIndices = secIdx;
                                newIndices.m_dataHash = m_dataOffsetData.GetDataGuid(secIdx.DataOffset);
                                priIndices.m_secIDXList.Add(newIndices);
                            }
                        }

                        ExportTableData exTableData = new ExportTableData();
                        exTableData.m_tblID = tableID;
                        exTableData.m_primeIDXList.Add(priIndices);
                        exFileData.AddTableData(exTableData);
                    }
                }
            }
            return QSM_RESULT.SUCCESS;
        }
        #endregion Internal APIs
    }
}
