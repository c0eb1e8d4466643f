using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.ComponentModel;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    /// <summary>
    /// Defines a Table Defintion
    /// </summary>
    public class TableDefinition : ITableDefinition
    {
        private uint m_tableID;
        private string m_tableName;
        private List<TABLE_INDEX_INFO> m_primaryIndexTypes;
        private List<TABLE_INDEX_INFO> m_secondaryIndexTypes;
        private bool m_isHidden;
        private bool m_isHiddenInNavigation;
        private uint? m_externalTableID;
        private FILE_CATEGORY m_category;
        private SUBSYSTEM_CATEGORY m_subsysCategory;
        private TABLE_TYPE m_tableType;
        private bool m_hideExternal;
        private uint m_numberOfIndices;
        private string m_strComment;
        private List<uint> m_DependentIndicesSequence;
        private SortedDictionary<uint, List<uint>> m_layerSequence;

        /// <summary>
        /// Gets if this table should be hidden in the internal tables browser
        /// </summary>
        public bool HideExternal
        {
            get
            {
                return m_hideExternal;
            }
        }

        /// <summary>
        /// Gets the number of indices in the table
        /// </summary>
        public uint NumberOfIndices
        {
            get 
            {
                return m_numberOfIndices;
            }
        }

        /// <summary>
        /// Gets the comment on the table
        /// </summary>
        public string Comment
        {
            get
            {
                return m_strComment;
            }
        }

        /// <summary>
        /// Gets list of dependent indices for this table
        /// </summary>
        public List<uint> DependentIndicesSequence
        {
            get
            {
                return m_DependentIndicesSequence;
            }
        }
        /// <summary>
        /// Gets if the table is hidden
        /// </summary>
        public bool IsHidden
        {
            get
            {
                return m_isHidden;
            }
        }

        /// <summary>
        /// Gets if the table is hidden in navigation tree.
        /// Content of table showed only after browse command.
        /// </summary>
        public bool IsHiddenInNavigation
        {
            get
            {
                return m_isHiddenInNavigation;
            }
        }

        /// <summary>
        /// Gets whether the table is an internal table.
        /// </summary>
        public bool IsInternalTbl 
        {
            get
            {
                if (m_externalTableID == null)
                    return false;
                else
                    return true;
                 
            }
        }

        /// <summary>
        /// Gets the ID of the internal tables that refer to this external table
        /// </summary>
        public uint? ExternalTableID 
        {
            get
            {
                return m_externalTableID;
            }
                        
        }

        /// <summary>
        /// Gets the Table ID
        /// </summary>
        public uint TableID
        {
            get
            {
                return m_tableID;
            }
        }     

        /// <summary>
        /// Gets the name of the table
        /// </summary>
        public string TableName
        {
            get
            {
                return m_tableName;
            }
        }

        /// <summary>
        /// Gets the type of the table, e.g. Device Pair based, Module Instance based
        /// </summary>
        public TABLE_TYPE Type
        {
            get
            {
                return m_tableType;
            }
        }

        /// <summary>
        /// Gets the category of the ACDB file to which this table belongs
        /// </summary>
        public FILE_CATEGORY Category
        {
            get
            {
                return m_category;
            }
            internal set
            {
                //This is an internal method so that the ACDB file manager can set this property while the tables are imported
                m_category = value;
            }
        }

        /// <summary>
        /// Gets the subsystem for this table
        /// </summary>
        public SUBSYSTEM_CATEGORY SubSystem
        {
            get
            {
                return m_subsysCategory;
            }
            internal set
            {
                m_subsysCategory = value;
            }
        }

        /// <summary>
        /// Gets the primary indices for this table
        /// The list is in the order sequence order
        /// </summary>
        public List<TABLE_INDEX_INFO> PrimaryIndicesType
        {
            get
            {
                return m_primaryIndexTypes;
            }
        }

        /// <summary>
        /// Gets the secondary indices for this table.
        /// This list is in the order of sequence
        /// </summary>
        public List<TABLE_INDEX_INFO> SecondaryIndicesType
        {
            get
            {
                return m_secondaryIndexTypes;
            }
        }

        /// <summary>
        /// Gets the LayerIndex and its sequence information for this table.
        /// If the result value is null means LayerIndex is  not defined for  this table.
        /// 
        /// </summary>
        public SortedDictionary<uint, List<uint>> LayerSequence
        {
            get
            {
                return m_layerSequence;
            }
        }



        /// <summary>
        /// Builds a table definition from an XML node
        /// </summary>
        /// <param name="xmlTableDef">An XmlNode containing the table definition node</param>
        public TableDefinition(XmlNode xmlTableDef)
        {
            m_primaryIndexTypes = new List<TABLE_INDEX_INFO>();
            m_secondaryIndexTypes = new List<TABLE_INDEX_INFO>();
            m_DependentIndicesSequence = new List<uint>();
            m_category = FILE_CATEGORY.UNKNOWN;
            m_subsysCategory = SUBSYSTEM_CATEGORY.UNKNOWN;
            m_isHidden = false;
            m_isHiddenInNavigation = false;
            m_externalTableID = null;
            m_hideExternal = false;
            m_numberOfIndices = 0;
            m_strComment = "";
            m_layerSequence = new SortedDictionary<uint, List<uint>>();

            foreach (XmlAttribute attr in xmlTableDef.Attributes)
            {
                switch (attr.Name)
                {
                    case "ID":
                        {
                            m_tableID = ConverterUtils.ConvertStringToUI32(attr.Value);
                            break;
                        }

                    case "name":
                        {
                            m_tableName = attr.Value;
                            break;
                        }

                    case "category":
                        {
                            m_category = TableDefinitions.GetTableCategory(attr.Value);
                            break;
                        }

                    case "subsystem":
                        {
                            m_subsysCategory = TableDefinitions.GetSubsystemCategory(attr.Value);
                            break;
                        }

                    case "hide":
                        {
                            m_isHidden = bool.Parse(attr.Value);
                            break;
                        }

                    case "hideInNavigation":
                        {
                            m_isHiddenInNavigation = bool.Parse(attr.Value);
                            break;
                        }
                    case "externalTblID":
                        {
                            m_externalTableID = ConverterUtils.ConvertStringToUI32(attr.Value);
                            break;
                        }
                    case "hideExternal":
                        {
                            m_hideExternal = bool.Parse(attr.Value);
                            break;
                        }
                    case "numOfIndices":
                        {
                            m_numberOfIndices = ConverterUtils.ConvertStringToUI32(attr.Value);
                            break;
                        }
                    case "comment":
                        {
                            m_strComment = attr.Value;
                            break;
                        }
                    case "dependentIndices":
                        {
                            string[] indexSequence = attr.Value.Split(',');
                            foreach (string idx in indexSequence)
                            {
                                m_DependentIndicesSequence.Add(uint.Parse(idx));
                            }
                            break;
                        }
                    default:
                        {
                            QSMResult.LogInfo("Unhandled attributein table definition. Name: " + attr.Name + " Value: " + attr.Value);
                            break;
                        }
                }
            }

            //Collect the Index Types
            foreach (XmlNode idxTypeNode in xmlTableDef.ChildNodes)
            {
                // Declared without initializer; every field is assigned in the try block before
                // use, and the catch exits the loop, so the compiler's definite assignment holds.
                TABLE_INDEX_INFO idxInfo;

                try
                {
                    // A missing "name" or "seq" attribute throws a NullReferenceException here,
                    // which is not caught and aborts construction of the whole definition.
                    idxInfo.TableIndex = GetIndexType(idxTypeNode.Attributes["name"].Value);
                    idxInfo.Sequence = ConverterUtils.ConvertStringToUI32(idxTypeNode.Attributes["seq"].Value);

                    // Only the presence of "indexView" matters; its value is never read, so
                    // indexView="false" still marks the index as a view.
                    if (idxTypeNode.Attributes["indexView"] != null)
                        idxInfo.IsIndexView = true;
                    else
                        idxInfo.IsIndexView = false;

                    // Layers are keyed by layer number in a SortedDictionary so enumeration is in
                    // ascending layer order; each layer lists the sequence numbers of its indices
                    // in XML child order.
                    if (idxTypeNode.Attributes["layer"] != null)
                    {
                       uint layerIdx = ConverterUtils.ConvertStringToUI32(idxTypeNode.Attributes["layer"].Value);
                       if (!m_layerSequence.ContainsKey(layerIdx))
                       {
                           m_layerSequence.Add(layerIdx, new List<uint>());
                           
                       }
                       m_layerSequence[layerIdx].Add(idxInfo.Sequence);
                    }
                }
                catch (IndexTypeNotFoundException)
                {
                    // An unrecognised index name stops reading all remaining child nodes, not just
                    // this one, so later indices are silently dropped and the table type below may
                    // come out UNKNOWN.
                    break;
                }

                // Only the presence of "primaryIndex" is checked. Primary and secondary lists keep
                // XML child order, which the split and merge methods rely on.
                if (idxTypeNode.Attributes["primaryIndex"] != null)
                    m_primaryIndexTypes.Add(idxInfo);
                else
                    m_secondaryIndexTypes.Add(idxInfo);
            }
            // Table type is derived purely from the primary index list; any combination not listed
            // here stays UNKNOWN and only a UI warning is logged.
            m_tableType = TABLE_TYPE.UNKNOWN;
            //Determine the table type
            //This can be derived from the Index Types
            //The Index Types will define the tables type            
            if (PrimaryIndicesType.Count == 1)
            {
                if (PrimaryIndicesType[0].TableIndex == TABLE_INDEX.DEVICE 
                    || PrimaryIndicesType[0].TableIndex == TABLE_INDEX.DEVICE_TX 
                    || PrimaryIndicesType[0].TableIndex == TABLE_INDEX.DEVICE_RX)
                    m_tableType = TABLE_TYPE.DEVICE_BASED;
                else if (PrimaryIndicesType[0].TableIndex == TABLE_INDEX.CODEC_PATH)
                    m_tableType = TABLE_TYPE.CODEC_BASED;
                else if (PrimaryIndicesType[0].TableIndex == TABLE_INDEX.APPTYPE)
                    m_tableType = TABLE_TYPE.APPTYPE_BASED;
                else if (PrimaryIndicesType[0].TableIndex == TABLE_INDEX.MODULE)
                {
                    // A MODULE-primary table with exactly one secondary index counts as global;
                    // with zero or two or more secondary indices it is module based.
                    if (SecondaryIndicesType.Count == 1)
                    {
                        m_tableType = TABLE_TYPE.GLOBAL_BASED;
                    }
                    else
                    {
                        m_tableType = TABLE_TYPE.MODULE_BASED;
                    }
                }
                else if (PrimaryIndicesType[0].TableIndex == TABLE_INDEX.KEY)
                    m_tableType = TABLE_TYPE.GLOBAL_BASED;
                else if (PrimaryIndicesType[0].TableIndex == TABLE_INDEX.MODULE_TYPE)
                    m_tableType = TABLE_TYPE.MODULE_TYPE_BASED;
            }
            else if (PrimaryIndicesType.Count == 2)
            {
                // Order matters: TX must come first and RX second, so a table listing RX before TX
                // stays UNKNOWN.
                if (PrimaryIndicesType[0].TableIndex == TABLE_INDEX.DEVICE_TX
                    && PrimaryIndicesType[1].TableIndex == TABLE_INDEX.DEVICE_RX)
                {
                    m_tableType = TABLE_TYPE.DEVICE_PAIR_BASED;
                }
                if (PrimaryIndicesType[0].TableIndex == TABLE_INDEX.MODULE
                    && PrimaryIndicesType[1].TableIndex == TABLE_INDEX.INSTANCE)
                {
                    m_tableType = TABLE_TYPE.MODULE_INSTANCE_BASED;
                }
            }

            if (m_tableType == TABLE_TYPE.UNKNOWN)
            {
                QSMResult.LogWarningToUI("Unknown Table Type for Table = " + m_tableName);
            }
            // The raw XML is kept only for tables 10 and 15; for every other table
            // m_tableDefinitionXml stays null and TableDefinitionXml returns null after logging an
            // error.
            if(m_tableID == 10 ||
                m_tableID == 15){
                m_tableDefinitionXml = xmlTableDef.OuterXml;
            }
        }

        /// <summary>
        /// Returns the table ID and name
        /// </summary>
        public override string ToString()
        {
            return "ID: [" + m_tableID + "] - " + m_tableName;
        }

        /// <summary>
        /// Compares if two tables are the same
        /// </summary>
        /// <param name="obj">Another table definition object</param>
        /// <returns>True - for tables which are the same</returns>
        public override bool Equals(object obj)
        {
            // Equality is by table ID alone, matching GetHashCode, so two definitions with the
            // same ID but different indices compare equal.
            TableDefinition td = obj as TableDefinition;
            if (td == null)  //can't be equal if null
                return false;
            else if (this.m_tableID == td.m_tableID)
                return true;
            else 
                return false;
        }

        /// <summary>
        /// Overrides the standard hashcode for speed
        /// </summary>
        /// <returns>The table ID</returns>
        public override int GetHashCode()
        {
            //For Speed - the table ID's are unique
            return m_tableID.GetHashCode();
        }

        private string m_tableDefinitionXml;

        /// <summary>
        /// Gets the TableDefinition XML.
        /// If any error happened return NULL
        /// </summary>
        public XmlNode TableDefinitionXml
        {
            get
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    // Re-parsed on every access, so each call returns a new detached node; callers
                    // changing it do not affect this definition.
                    doc.LoadXml(m_tableDefinitionXml);
                    return doc.DocumentElement;
                }
                catch (Exception ex)
                {
                    string Message = "Error while returning TableDefinitionXml. " + ex.Message;
                    QSMResult.LogError(Message, QSM_RESULT.ERROR_UNKNOWN);
                    return null;
                }

            }
        }

        /// <summary>
        /// Gets Number of raw indices in the table
        /// </summary>
        public QSM_RESULT GetNumberOfRawIndices(out int numIndices)
        {
            numIndices = 0;
            QSM_RESULT retVal = QSM_RESULT.ERROR_TABLE_CHUNK_DEFINITION_NOT_FOUND;
            // The count comes from the chunk mapping profile for this table ID, not from
            // numOfIndices in the XML.
            ACDBTableChunkMappingDef profile = ACDBChunkTableMappingDefUtility.GetTableChunkMappingProfile(TableID);
            if (profile != null)
            {
                numIndices = profile.NumOfRawIDsInTbl;
                retVal = QSM_RESULT.SUCCESS;
            }
            return retVal;
        }

        /// <summary>
        /// Gets the index from a table. If not found returns QSM_RESULT ERROR_DATA_NOT_FOUND.
        /// </summary>
        public QSM_RESULT GetIndexValue(TABLE_INDEX tblIdx, uint[] idxList, bool isPrimary, out uint value)
        {
            value = 0;

            if (isPrimary)
            {
                // idxList must be laid out exactly like the primary or secondary list, position
                // for position; the value is taken at the same position the index type holds in
                // that list.
                if (idxList.Length != m_primaryIndexTypes.Count)
                    return QSM_RESULT.ERROR_INPUT_LENGTH_MISMATCH;

                int index = m_primaryIndexTypes.FindIndex(x => x.TableIndex == tblIdx);
                if (index == -1)
                    return QSM_RESULT.ERROR_DATA_NOT_FOUND;

                value = idxList[index];
            }
            else
            {
                if (idxList.Length != m_secondaryIndexTypes.Count)
                    return QSM_RESULT.ERROR_INPUT_LENGTH_MISMATCH;

                int index = m_secondaryIndexTypes.FindIndex(x => x.TableIndex == tblIdx);
                if (index == -1)
                    return QSM_RESULT.ERROR_DATA_NOT_FOUND;

                value = idxList[index];
            }
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Gets the index type and returns if the index is primary and the index
        /// sequence within the primary/secondary index type list
        /// If the index is found returns QSM success
        /// else returns ERROR_DATA_NOT_FOUND.
        /// In such case the out parameters are undefined.
        /// </summary>
        public QSM_RESULT GetIndexSequence(TABLE_INDEX indexType, out bool isPrimaryIndex, out int indexSequence)
        {
            isPrimaryIndex = false;

            // Primary indices are searched first, so a type listed in both lists always reports as
            // primary.
            indexSequence = m_primaryIndexTypes.FindIndex(x => x.TableIndex == indexType);

            if (indexSequence == -1)
            {
                indexSequence = m_secondaryIndexTypes.FindIndex(x => x.TableIndex == indexType);
            }
            else
                isPrimaryIndex = true;
            
           
            if (indexSequence == -1)
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;

            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Gets info on index data, given the sequence whether 
        /// the index is primary and its index type
        /// </summary>
        public QSM_RESULT GetIndexInfo(uint indexSequence, out bool isPrimaryIndex, out TABLE_INDEX indexType)
        {
            isPrimaryIndex = false;

            // Find returns a default TABLE_INDEX_INFO when nothing matches, and its TableIndex is
            // the enum default; this relies on that default being TABLE_INDEX.UNKNOWN to detect a
            // miss.
            indexType = m_primaryIndexTypes.Find(x => x.Sequence == indexSequence).TableIndex;
            if (indexType == TABLE_INDEX.UNKNOWN)
            {
                indexType = m_secondaryIndexTypes.Find(x => x.Sequence == indexSequence).TableIndex;
            }
            else
                isPrimaryIndex = true;


            if (indexType == TABLE_INDEX.UNKNOWN)
                return QSM_RESULT.ERROR_DATA_NOT_FOUND;

            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Splits indices into primary and secondary.
        /// The indicesList might have more indices than the primary and secondary count
        /// </summary>
        public QSM_RESULT SplitIndicesToPrimaryAndSecondary(Indices indicesList, out PrimaryIndices primaryIdx, out SecondaryIndices secIdx)
        {
            primaryIdx = null;
            secIdx = null;

            // The count must equal primary plus secondary exactly, so despite the summary, a list
            // with extra indices is rejected with a length mismatch.
            if (indicesList.IndicesList.Count != this.m_primaryIndexTypes.Count + this.m_secondaryIndexTypes.Count)
                return QSM_RESULT.ERROR_INPUT_LENGTH_MISMATCH;

            uint[] primary = new uint[m_primaryIndexTypes.Count];
            uint[] secondary = new uint[m_secondaryIndexTypes.Count];

            for (int i = 0; i < m_primaryIndexTypes.Count; i++)
            {
                TABLE_INDEX_INFO idx = m_primaryIndexTypes[i];
                // Output arrays follow the order of the definition lists, not the sequence
                // numbers; e.g. primaries [MODULE, INSTANCE] fill primary[0] and primary[1] in
                // that order.
                if (!indicesList.IndicesList.TryGetValue(idx.TableIndex, out primary[i]))
                {
                    QSMResult.LogError("Error parsing primary indices in SplitIndicesToPrimaryAndSecondary() for " + idx.TableIndex, QSM_RESULT.ERROR_DATA_NOT_FOUND);
                    return QSM_RESULT.ERROR_DATA_NOT_FOUND;
                }
            }

            for (int i = 0; i < m_secondaryIndexTypes.Count; i++)
            {
                TABLE_INDEX_INFO idx = m_secondaryIndexTypes[i];
                if (!indicesList.IndicesList.TryGetValue(idx.TableIndex, out secondary[i]))
                {
                    QSMResult.LogError("Error parsing secondary indices in SplitIndicesToPrimaryAndSecondary() for " + idx.TableIndex, QSM_RESULT.ERROR_DATA_NOT_FOUND);
                    return QSM_RESULT.ERROR_DATA_NOT_FOUND;
                }
            }
            primaryIdx = new PrimaryIndices(primary);
            secIdx = new SecondaryIndices(secondary);

            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Splits indices into primary and secondary for one module of a chunk
        /// The indicesList might have one less indices than the primary indices count and secondary indices count
        /// </summary>
        public QSM_RESULT SplitIndicesToPrimaryAndSecondaryForOneModule(Indices indicesList, out PrimaryIndices primaryIdx, out SecondaryIndices secIdx)
        {
            primaryIdx = null;
            secIdx = null;

            // One fewer entry is expected because the last secondary index is left out; with no
            // secondary indices the array size below becomes -1 and throws OverflowException.
            if (indicesList.IndicesList.Count != this.m_primaryIndexTypes.Count + this.m_secondaryIndexTypes.Count - 1)
                return QSM_RESULT.ERROR_INPUT_LENGTH_MISMATCH;

            uint[] primary = new uint[m_primaryIndexTypes.Count];
            uint[] secondary = new uint[m_secondaryIndexTypes.Count - 1];

            for (int i = 0; i < m_primaryIndexTypes.Count; i++)
            {
                TABLE_INDEX_INFO idx = m_primaryIndexTypes[i];
                if (!indicesList.IndicesList.TryGetValue(idx.TableIndex, out primary[i]))
                {
                    QSMResult.LogError("Error parsing primary indices in SplitIndicesToPrimaryAndSecondary() for " + idx.TableIndex, QSM_RESULT.ERROR_DATA_NOT_FOUND);
                    return QSM_RESULT.ERROR_DATA_NOT_FOUND;
                }
            }

            // Stops before the last secondary index, which is the one not supplied for a single
            // module.
            for (int i = 0; i < m_secondaryIndexTypes.Count - 1; i++)
            {
                TABLE_INDEX_INFO idx = m_secondaryIndexTypes[i];
                if (!indicesList.IndicesList.TryGetValue(idx.TableIndex, out secondary[i]))
                {
                    QSMResult.LogError("Error parsing secondary indices in SplitIndicesToPrimaryAndSecondary() for " + idx.TableIndex, QSM_RESULT.ERROR_DATA_NOT_FOUND);
                    return QSM_RESULT.ERROR_DATA_NOT_FOUND;
                }
            }
            primaryIdx = new PrimaryIndices(primary);
            secIdx = new SecondaryIndices(secondary);

            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Merges primary and secondary indices into indices
        /// </summary>
        public QSM_RESULT MergePrimaryAndSecondaryToIndices(PrimaryIndices primaryIdx, SecondaryIndices secIdx, out Indices indicesList)
        {
            indicesList = null;
            // Value arrays must match the definition lists in length and order; each value is
            // paired with the index type at the same position.
            if(m_primaryIndexTypes.Count != primaryIdx.IdxValueList.Count()  ||
                m_secondaryIndexTypes.Count != secIdx.IdxValueList.Count())
                return QSM_RESULT.ERROR_INPUT_LENGTH_MISMATCH;

            Dictionary<TABLE_INDEX, uint> idxMap = new Dictionary<TABLE_INDEX, uint>();

            for (int i = 0; i < m_primaryIndexTypes.Count; i++)
            {
                TABLE_INDEX_INFO idx = m_primaryIndexTypes[i];
                if (!idxMap.ContainsKey(idx.TableIndex))
                {
                    idxMap.Add(idx.TableIndex, primaryIdx.IdxValueList[i]);
                }
                else
                {
                    // A TABLE_INDEX repeated across or within the lists cannot be stored in the
                    // map, so the merge fails as a whole.
                    return QSM_RESULT.ERROR_UNKNOWN;
                }
            }

            for (int i = 0; i < m_secondaryIndexTypes.Count; i++)
            {
                TABLE_INDEX_INFO idx = m_secondaryIndexTypes[i];
                if (!idxMap.ContainsKey(idx.TableIndex))
                {
                    idxMap.Add(idx.TableIndex, secIdx.IdxValueList[i]);
                }
                else
                {
                    return QSM_RESULT.ERROR_UNKNOWN;
                }
            }

            indicesList = new Indices(idxMap);
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Gets the Index values of a chunk in order of definition sequence.
        /// </summary>
        public QSM_RESULT GetIndicesInTableSequenceOrder(Dictionary<TABLE_INDEX, uint> idxMap, out uint[] idsInSequence)
        {
            // Sized by numOfIndices from the XML; a Sequence value at or above it throws
            // IndexOutOfRangeException, and with numOfIndices missing (0) any index throws.
            Nullable<uint>[] ids = new Nullable<uint>[m_numberOfIndices];

            for (int x = 0; x < m_primaryIndexTypes.Count; x++)
            {
                TABLE_INDEX_INFO idx = m_primaryIndexTypes[x];

                uint value = 0;
                bool result = idxMap.TryGetValue(idx.TableIndex, out value);
                if (result)
                    ids[idx.Sequence] = value;
            }

            for (int x = 0; x < m_secondaryIndexTypes.Count; x++)
            {
                TABLE_INDEX_INFO idx = m_secondaryIndexTypes[x];

                uint value = 0;
                bool result = idxMap.TryGetValue(idx.TableIndex, out value);
                if (result)
                    ids[idx.Sequence] = value;
            }

            List<uint> idsInOrder = new List<uint>();

            // Types absent from idxMap leave gaps that are dropped, so the result can be shorter
            // than numOfIndices and positions then shift; e.g. sequences 0,1,2 with 1 missing give
            // two values, not three.
            foreach (Nullable<uint> val in ids)
            {
                if (val.HasValue)
                    idsInOrder.Add(val.Value);
            }

            idsInSequence = idsInOrder.ToArray();

            return QSM_RESULT.SUCCESS;

        }


        #region Static

        /// <summary>
        /// Both "param_id" and "Feature_id" map to PARAM, so two names share one enum value.
        /// </summary>
        static Dictionary<string, TABLE_INDEX> m_tableIdxName_ID_Map = new Dictionary<string, TABLE_INDEX>()
        { 
            {"dev_id", TABLE_INDEX.DEVICE },
            {"tx_Dev_id", TABLE_INDEX.DEVICE_TX },
            {"rx_Dev_id", TABLE_INDEX.DEVICE_RX },
            {"Codec_Path_id", TABLE_INDEX.CODEC_PATH },
            {"module_id", TABLE_INDEX.MODULE },
            {"param_id", TABLE_INDEX.PARAM },
            {"appType_id", TABLE_INDEX.APPTYPE },
            {"Network", TABLE_INDEX.NETWORK },
            {"tx_Voice_Samplerate", TABLE_INDEX.VOICE_SAMPLERATE_TX },
            {"rx_Voice_Samplerate", TABLE_INDEX.VOICE_SAMPLERATE_RX },
            {"audvol_step", TABLE_INDEX.AUD_VOL_STEP },
            {"Samplerate", TABLE_INDEX.SAMPLERATE },
            {"AFE_tx_samplerate", TABLE_INDEX.SAMPLERATE_TX },
            {"AFE_rx_samplerate", TABLE_INDEX.SAMPLERATE_RX },
            {"vocvol_step", TABLE_INDEX.VOC_VOL_STEP },
            {"LSMappType" , TABLE_INDEX.LSM_APPTYPE},
            {"Feature_id" , TABLE_INDEX.PARAM},
            {"FeatureSet" , TABLE_INDEX.VFSID},
            {"key_id", TABLE_INDEX.KEY},
            {"VoiceBandwidth", TABLE_INDEX.VOICE_BANDWIDTH},
            {"Vocoder" , TABLE_INDEX.VOCODER},
            {"BBWE" , TABLE_INDEX.BWE},
            {"VocoderClass" , TABLE_INDEX.VOCODER_CLASS},
            {"gain_type" , TABLE_INDEX.CDSP_GAIN_TYPE},
            {"gain_step" , TABLE_INDEX.CDSP_GAIN_STEP},
            {"Codec_Path_FreqPlan" , TABLE_INDEX.CODEC_PATH_FREQ_PLAN },
            {"Codec_Path_OSR", TABLE_INDEX.CODEC_PATH_OVER_SAMPLERATE }, 
            {"usecase_id",   TABLE_INDEX.USECASE},
            {"subgraph_id",  TABLE_INDEX.SUBGRAPH},
            {"subgraph_src_id",  TABLE_INDEX.SUBGRAPH_SRC},
            {"subgraph_tgt_id",  TABLE_INDEX.SUBGRAPH_DEST},
            {"instance_id",  TABLE_INDEX.INSTANCE},
            {"module_type",  TABLE_INDEX.MODULE_TYPE }

        };


        /// <summary>
        /// The index types that table definitions can name, each once.
        /// </summary>
        internal static IEnumerable<TABLE_INDEX> IndexTypes
        {
            get { return m_tableIdxName_ID_Map.Values.Distinct(); }
        }

        /// <summary>
        /// Converts the index type from XML file to the TABLE_INDEX enum
        /// </summary>
        /// <param name="name">The index type from the XML file&gt;</param>
        /// <returns>The corresponding table index</returns>
        public static TABLE_INDEX GetIndexType(string name)
        {
            TABLE_INDEX idx = TABLE_INDEX.UNKNOWN;
            if (m_tableIdxName_ID_Map.ContainsKey(name))
            {
                idx = m_tableIdxName_ID_Map[name];
            }
            else
            {
                // Unknown names throw rather than return UNKNOWN; the constructor relies on this
                // exception to stop reading index nodes.
                throw new IndexTypeNotFoundException("Unknown index name: " + name);
            }
            return idx;
        }


        /// <summary>
        /// Gets the display name for an index type and value enum
        /// </summary>
        /// <param name="idx">The enum index type</param>
        public static string GetDisplayNameForTableIndex(TABLE_INDEX idx)
        {
            string idxName;

            // Returns the first key found for the value; for PARAM, which two keys share, the
            // result depends on dictionary enumeration order. Types with no key fall back to the
            // enum name.
            foreach (string key in m_tableIdxName_ID_Map.Keys)
            {                
                if (m_tableIdxName_ID_Map[key] == idx)
                {
                    idxName = key;
                    return idxName;
                }
            }

            return idx.ToString();
        }
        #endregion
    }
}
