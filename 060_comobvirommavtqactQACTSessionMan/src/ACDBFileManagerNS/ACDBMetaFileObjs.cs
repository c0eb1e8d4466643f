using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using ResourcesLibrary;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    using ResourcesLibrary;

    /// <summary>
    /// Per-table calibration data: LUT chunks that are waiting to be parsed, plus the secondary
    /// indices already parsed from them.
    /// </summary>
    internal class TableData
    {
        // ID of the table
        private uint m_tblId;

        // whether the dataPool chunk data has been parsed
        private bool m_isParsed;

        // whether the current table has been edited
        private MODIFIED_TYPE m_isModified;

        // LUT chunk data of the table
        private List<LutChunkData> m_lutChunk;

        // these are indices that cannot be changed by TAs and are generally backend
        // read-only indices which are output of algorithms
        private LinkedList<SecondaryIndices> m_secondayIndicesList;

        // property for IsModified
        internal MODIFIED_TYPE IsModified
        {
            get { return m_isModified; }
            set { m_isModified = value; }
        }

        // property for TableID
        internal uint TableID
        {
            get { return m_tblId; }
        }

        // property for IsParsed - whether the Lut Chunk data have been loaded from file
        internal bool IsParsed
        {
            get { return m_isParsed; }
        }

        // property for LutChunk
        internal List<LutChunkData> LutChunks
        {
            get { return m_lutChunk; }
        }

        // property for Secondary Indices
        internal LinkedList<SecondaryIndices> SecondaryIndicesList
        {
            get
            {
                return m_secondayIndicesList;
            }
        }

        /***********************************************************************
         * @brief constructor for the TableData class
         * @param tblId: ID of the table
         *********************************************************************/
        public TableData(uint tblId)
        {
            m_isModified = MODIFIED_TYPE.NONE;
            m_tblId = tblId;
            m_isParsed = false;
            m_lutChunk = new List<LutChunkData>();
            m_secondayIndicesList = new LinkedList<SecondaryIndices>();
        }

        /***********************************************************************
         * @brief add custom LUT multiple chunk data to be parsed later
         * @param chunkList: list of chunks to be added
         *********************************************************************/
        public void AddChunks(List<LutChunkData> chunkList)
        {
            // Adding chunks marks the table as unparsed again, so the new chunks are parsed the
            // next time secondary indices are set.
            m_lutChunk.AddRange(chunkList);
            m_isParsed = false;
        }

        /***********************************************************************
         * @brief pool the data mapping from custom LUT secondary indices to OFFSET data
         * @param secIdxData: list of secondary indices
         *********************************************************************/
        internal void SetSecondaryIdxData(List<SecondaryIndices> secIdxData)
        {
            // The list is replaced, not merged, and the table is marked parsed.
            m_secondayIndicesList = new LinkedList<SecondaryIndices>(secIdxData);
            m_isParsed = true;
        }

        /***********************************************************************
         * @brief add secondary indices to the existing list of secondary indices
         * @param secIdxData: secondary indices to be added
         *********************************************************************/
        internal void AddSecondaryIndices(SecondaryIndices secIdxData)
        {
            // The list is created in the constructor and replaced only with a new list, so this
            // check does not fail in the shown code.
            if (m_secondayIndicesList != null)
            {
                m_secondayIndicesList.AddLast(secIdxData);
            }
        }
    }

    /// <summary>
    /// One calibration instance, identified by its primary indices, holding data for one or more
    /// tables.
    /// </summary>
    internal class CalData
    {
        // type of the calibration data
        private TABLE_TYPE m_calDataType;

        // list of indices ids to represent one instance of the Custom LUT
        private PrimaryIndices m_primaryIndices;

        // list of per-device custom LUT data
        private List<TableData> m_tableDataList;

        //list of vocoder info of the tables.
        private Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> m_vocoderModuleTypeMap;

        public Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> VocoderModuleTypeMap
        {
            get { return m_vocoderModuleTypeMap; }
            set { m_vocoderModuleTypeMap = value; }
        }

        // property to access CalData type
        public TABLE_TYPE CalDataType
        {
            get
            {
                return m_calDataType;
            }
        }

        // property to access custom LUT indices ids
        public PrimaryIndices PrimaryIndices
        {
            get
            {
                return m_primaryIndices;
            }
        }

        /***********************************************************************
         * @brief constructor for the CalData class
         *        initialize the internal and external variables
         * @param type : type of the calibration data
         * @param primaryIndices : indices IDs to uniquely identify the cal
         *********************************************************************/
        public CalData(TABLE_TYPE type, PrimaryIndices primaryIndices)
        {
            m_calDataType = type;
            m_primaryIndices = primaryIndices;
            m_tableDataList = new List<TableData>();
            m_vocoderModuleTypeMap = new Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION>();
        }

        /***********************************************************************
         * @brief checks if the Custom LUT has data for a particular table
         * @tblID: ID of the table
         * @return: false if the table has data, true otherwise
         *********************************************************************/
        public bool IsEmpty(uint tblID)
        {
            // No entry for the table counts as empty. An entry counts as non-empty if it still has
            // unparsed chunks or has at least one secondary index.
            bool result = true;
            TableData tblData = m_tableDataList.Find(x => { return x.TableID == tblID; });

            if (tblData != null)
            {
                if (!tblData.IsParsed)
                {
                    result = false;
                }

                if (tblData.SecondaryIndicesList.Count != 0)
                {
                    result = false;
                }

            }

            return result;
        }

        /***********************************************************************
         * @brief add new custom LUT data if it doesn't exits already
         * @tDef: definition of the table
         * @chunkData: chunk data for the current Custom LUT
         *********************************************************************/
        public void AddTableData(TableDefinition tDef, List<LutChunkData> chunkData)
        {
            // if custom LUT data for this target doesn't exist already, 
            // create a new one
            TableData tblData = m_tableDataList.Find(x => { return x.TableID == tDef.TableID; });
            if (tblData == null)
            {
                tblData = new TableData(tDef.TableID);
                m_tableDataList.Add(tblData);
            }

            tblData.AddChunks(chunkData);
        }

        public void AddTableData(TableDefinition tDef, List<SecondaryIndices> secIndicesList)
        {
            TableData tblData = m_tableDataList.Find(x => { return x.TableID == tDef.TableID; });
            if (tblData == null)
            {
                tblData = new TableData(tDef.TableID);
                m_tableDataList.Add(tblData);
            }

            // Secondary indices are taken only once. A table that is already parsed keeps its list
            // until AddChunks marks it unparsed again.
            if (!tblData.IsParsed)
            {
                tblData.SetSecondaryIdxData(secIndicesList);
            }
        }

        /***********************************************************************
         * @brief check if custom LUT data exists already for a given table
         * @tDef: definition of the table
         * @return: true if the data already exists, false otherwise
         *********************************************************************/
        public bool ContainsTable(TableDefinition tDef)
        {
            // check if custom LUT data for this target exits already
            TableData tblData = m_tableDataList.Find(x => { return x.TableID == tDef.TableID; });

            if (tblData == null)
            {
                return false;
            }

            return true;
        }

        /***********************************************************************
         * @brief get the custom LUT data for a given table
         * @tblId: ID of the table
         * @return: data for custom LUT if it already exists, null otherwise
         *********************************************************************/
        public TableData GetTableData(uint tblId)
        {
            // check if custom LUT data for this target exits already
            TableData tblData = this.m_tableDataList.Find(x => { return x.TableID == tblId; });

            return tblData;
        }

        /// <summary>
        /// The primary indices are shared by every table in this CalData, so editing one value
        /// changes it for all of them. tblId only has to exist.
        /// </summary>
        internal bool EditPrimaryIndexValue(uint tblId, int idxPos, uint oldIDXValue, uint newIDXValue)
        {
            TableData tableData = this.m_tableDataList.Find(x => { return x.TableID == tblId; });
            if (tableData == null)
                return false;

            // The old value must match, so an out-of-date edit is rejected. An idxPos outside the
            // list throws.
            if (m_primaryIndices.IdxValueList[idxPos] == oldIDXValue)
            {
                m_primaryIndices.IdxValueList[idxPos] = newIDXValue;
                return true;
            }
            return false;
        }

        internal bool GetTableList(out List<uint> tableIDList)
        {
            tableIDList = new List<uint>();
            if (this.m_tableDataList == null)
            {
                return false;
            }

            foreach (TableData data in this.m_tableDataList)
            {
                tableIDList.Add(data.TableID);
            }

            return true;
        }
    }

    /// <summary>
    /// Reference count for a payload at one offset; a count of zero means the payload is dropped on
    /// save.
    /// </summary>
    internal class PayloadCount
    {
        // number of times the payload is being used in the database
        public uint ReferenceCount;

        public System.Guid PayloadGuid;
        public bool IsNewlyAdded; // true means the data has been added/modified by QACT. otherwise its the raw data from ACDB file

        public PayloadCount(System.Guid guid, bool isNewlyAdded = false)
        {
            this.PayloadGuid = guid;
            this.ReferenceCount = 0;
            this.IsNewlyAdded = isNewlyAdded;
        }

        /// <summary>
        /// IsNewlyAdded stays false here; a clone copies it separately.
        /// </summary>
        public PayloadCount(System.Guid guid, uint refCount)
        {
            this.PayloadGuid = guid;
            this.ReferenceCount = refCount;
        }
    }

    /// <summary>
    /// Data pool of payloads stored without duplicates. Offsets point to a content hash, and each
    /// hash points to its bytes. Each entry takes 4 bytes of length plus the payload.
    /// </summary>
    internal class BaseChunkData : IDisposable
    {
        protected uint m_curOffset;

        // list of offset values and the respective address of the corresponding data
        protected SortedDictionary<uint, PayloadCount> m_offsetGuidMap;

        // list of payloads and the respective address of the actual data
        protected Dictionary<Guid, byte[]> m_GuidPayloadMap;

        protected bool m_hasDuplicates;
        /// <summary>
        /// The end offset of the data as loaded; Add and SetData move m_curOffset past it.
        /// </summary>
        protected uint m_origOffsetEnd;

        public Dictionary<Guid, byte[]> GuidPayloadMap
        {
            get { return m_GuidPayloadMap; }
        }

        public BaseChunkData()
        {
            m_curOffset = 0;
            m_origOffsetEnd = 0;
            m_offsetGuidMap = new SortedDictionary<uint, PayloadCount>();
            m_GuidPayloadMap = new Dictionary<System.Guid, byte[]>();
            m_hasDuplicates = false;
        }

        public BaseChunkData(SortedDictionary<uint, PayloadCount> offsetGuidMap, Dictionary<System.Guid, byte[]> guidPayloadMap, uint length, bool hasDuplicates = false)
        {
            m_offsetGuidMap = offsetGuidMap;
            m_GuidPayloadMap = guidPayloadMap;
            m_curOffset = length;
            m_origOffsetEnd = length;
            m_hasDuplicates = hasDuplicates;
        }

        /***********************************************************************
         * @brief get the Payload for a particular offset
         * @offset : offset value to get payload for
         * @return: returns the raw data for the specified offset
         *********************************************************************/
        internal byte[] GetData(uint offset)
        {
            try
            {
                // A missing offset is logged and gives null instead of throwing.
                Guid payloadGuid = m_offsetGuidMap[offset].PayloadGuid;
                byte[] payload = m_GuidPayloadMap[payloadGuid];
                return payload;
            }
            catch (Exception e)
            {
                QSMResult.LogException("Exception in GetData(): " + e.Message + " for offset: " + offset, e.StackTrace, QSM_RESULT.ERROR_UNKNOWN);
                return null;
            }
        }

        internal Guid GetDataGuid(uint offset)
        {
            try
            {
                Guid payloadGuid = m_offsetGuidMap[offset].PayloadGuid;
                return payloadGuid;
            }
            catch (Exception e)
            {
                QSMResult.LogException("Exception in GetDataGuid(): " + e.Message + " for offset: " + offset, e.StackTrace, QSM_RESULT.ERROR_UNKNOWN);
                // A missing offset gives Guid.Empty, which callers must check for.
                return Guid.Empty;
            }
        }

        /***********************************************************************
         * @brief add new data and return the offset value for the data
         * @payload : raw bytes of data structure to be added
         * @return: offset value for payload
         *********************************************************************/
        internal uint Add(byte[] payload)
        {
            uint retVal = 0;
            try
            {
                // Payloads are keyed by the MD5 of their bytes, so equal content shares one entry
                // and one offset.
                Guid guid = new Guid(GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(payload));
                if (m_GuidPayloadMap.ContainsKey(guid))
                {
                    // For existing content, the first offset holding that hash takes the extra
                    // reference; no new bytes are added.
                    foreach (uint offset in m_offsetGuidMap.Keys)
                    {
                        if (m_offsetGuidMap[offset].PayloadGuid == guid)
                        {
                            m_offsetGuidMap[offset].ReferenceCount++;
                            retVal = offset;
                            return retVal;
                        }
                    }
                    throw new Exception("Could not find data offset!");
                }

                //add new entry
                uint tmpOffset = m_curOffset;

                // alloc memory for the custom LUT payload
                byte[] tmpPayload = new byte[payload.Length];
                // copy data into new memory location
                Buffer.BlockCopy(payload, 0, tmpPayload, 0, payload.Length);

                //store the new payload in memory
                m_GuidPayloadMap.Add(guid, tmpPayload);

                // add a new entry into the offsetMap
                PayloadCount pCount = new PayloadCount(guid, true);
                m_offsetGuidMap.Add(tmpOffset, pCount);

                // update the curOffset
                m_curOffset = m_curOffset + 4 + (uint)tmpPayload.Length;

                // A new entry starts at zero in its constructor, so this makes its first reference
                // count 1.
                UpdateReferenceCount(tmpOffset);
                retVal = tmpOffset;
            }
            catch (Exception e)
            {
                QSMResult.LogException("Exception in Add(): \r\n" + e.Message, e.StackTrace, QSM_RESULT.ERROR_UNKNOWN);
                // A new exception is thrown, so the original stack trace survives only in the log.
                throw new Exception(e.Message);
            }
            return retVal;
        }

        /***********************************************************************
         * @brief set new data to the existing offset - can directly overwrite the
         *        data if oldOffset has a reference of 1 and data is same size. 
         *        Else add a new entry to the data pool and reduce reference count for current oldOffset
         * @oldOffset : the original offset that needs to be edited
         * @payload : raw bytes of data structure to be added
         * @return: offset value for payload
         *********************************************************************/
        internal uint SetData(uint oldOffset, byte[] payload)
        {
            uint retVal = 0;
            try
            {
                // If the new content already exists, oldOffset is left as it is and the caller
                // must re-point its reference to the returned offset.
                Guid guid = new Guid(GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(payload));
                // if payload already exists in the map...then change 'oldOffset' to the
                // pointer of 'payload'
                if (m_GuidPayloadMap.ContainsKey(guid))
                {
                    foreach (uint offset in m_offsetGuidMap.Keys)
                    {
                        if (m_offsetGuidMap[offset].PayloadGuid == guid)
                        {
                            m_offsetGuidMap[offset].ReferenceCount++;
                            // The old offset loses a reference only when the match is data read
                            // from the file; a match with newly added data leaves the old count as
                            // it was.
                            if (!m_offsetGuidMap[offset].IsNewlyAdded)
                            {
                                m_offsetGuidMap[oldOffset].ReferenceCount--;
                            }
                            retVal = offset;
                            return retVal;
                        }
                    }
                    throw new Exception("Could not find data offset!");
                }

                // if length of data is same, and oldOffset has only one reference...then we can directly update the data without need for 
                // append otherwise an append should be sufficient
                if (m_GuidPayloadMap[m_offsetGuidMap[oldOffset].PayloadGuid].Length == payload.Length
                    && m_offsetGuidMap[oldOffset].ReferenceCount == 1)
                {
                    // we remove from map only if there are no duplicates inside the file
                    if (!m_hasDuplicates)
                    {
                        // since the offset will now point to a new guid, we remove the old payload from memory
                        m_GuidPayloadMap.Remove(m_offsetGuidMap[oldOffset].PayloadGuid);
                    }

                    // store the payload in memory
                    m_GuidPayloadMap.Add(guid, payload);

                    // replace the entry of the old offset in the offsetMap
                    PayloadCount pCount = new PayloadCount(guid, m_offsetGuidMap[oldOffset].IsNewlyAdded);
                    m_offsetGuidMap[oldOffset] = pCount;

                    UpdateReferenceCount(oldOffset);
                    retVal = oldOffset;
                }
                else
                {
                    // add new entry
                    uint tmpOffset = m_curOffset;

                    // alloc memory for the custom LUT payload
                    byte[] tmpPayload = new byte[payload.Length];
                    // copy data into new memory location
                    Buffer.BlockCopy(payload, 0, tmpPayload, 0, payload.Length);

                    // store the new payload in memory
                    m_GuidPayloadMap.Add(guid, tmpPayload);

                    // create a new entry into the offsetMap - add to end of file
                    PayloadCount pCount = new PayloadCount(guid, true);
                    m_offsetGuidMap.Add(tmpOffset, pCount);

                    // update the curOffset
                    m_curOffset = m_curOffset + 4 + (uint)tmpPayload.Length;

                    // decrement the referenceCount of the previous offset
                    m_offsetGuidMap[oldOffset].ReferenceCount--;

                    UpdateReferenceCount(tmpOffset);
                    retVal = tmpOffset;
                }
            }
            catch (Exception e)
            {
                QSMResult.LogException("Invalid offset value found! Cannot SetData() for oldOffset: " + oldOffset + "\r\n" + e.Message, e.StackTrace, QSM_RESULT.ERROR_UNKNOWN);
                throw new Exception(e.Message);
            }
            return retVal;
        }

        /***********************************************************************
         * @brief increment the reference of the given offset value in the data pool
         * @offset: data pool offset value for which to increment reference count
         *********************************************************************/
        internal void UpdateReferenceCount(uint offset)
        {
            try
            {
                m_offsetGuidMap[offset].ReferenceCount++;
            }
            catch (Exception e)
            {
                QSMResult.LogException("Invalid offset value found! Cannot UpdateReferenceCount() for offset: " + offset, e.StackTrace, QSM_RESULT.ERROR_UNKNOWN);
            }
        }
        /***********************************************************************
         * @brief decrements the reference of the given offset value in the data pool
         * @offset: data pool offset value for which to decrement reference count
         *********************************************************************/
        internal void ReduceReferenceCount(uint offset)
        {
            try
            {
                // The count is unsigned, so decrementing 0 wraps around to a very large value
                // instead of going negative.
                m_offsetGuidMap[offset].ReferenceCount--;
            }
            catch (Exception e)
            {
                QSMResult.LogException("Invalid offset value found! Cannot UpdateReferenceCount() for offset: " + offset, e.StackTrace, QSM_RESULT.ERROR_UNKNOWN);
            }
        }

        /***********************************************************************
         * @brief return offset difference map after optimizing data layout
         *        recommend that original ACDB values be passed for isWordAligned and saveWordAligned flags
         * @isWordAligned: whether the original data was word aligned
         * @saveWordAligned: whether the data needs to be resaved word aligned
         * @return: data chunk offset differences
         *********************************************************************/
        internal Dictionary<uint, uint> OptimizeData(bool isWordAligned = false, bool saveWordAligned = false)
        {
            // this is the collection of offset changes for existing references -
            // used so that calibration indices point to correct payload
            Dictionary<uint, uint> offsetChanges = new Dictionary<uint, uint>();

            // this is to store the offset value which differs between the original
            // ACDB file which was read and the data after optimization
            uint deletionOffset = 0;

            //this variable indicates the amount of alignment offset that needs to be considered while adjusting the offset difference
            uint alignmentOffset = 0;

            // loop through all the data and find payloads that have reference count
            // of zero, take other payloads and re-adjust their offset based on reduction
            // in size of data pool. note that this collection is sorted by the offset
            // values
            foreach (uint offset in m_offsetGuidMap.Keys)
            {
                uint refCount = m_offsetGuidMap[offset].ReferenceCount;
                // ReferenceCount is a uint, so this test is never true; an underflow shows up as a
                // huge count instead.
                if (m_offsetGuidMap[offset].ReferenceCount < 0)
                {
                    QSMResult.LogError("Unknown error in OptimizeData(), found reference count < 0. \r\n Saved files might be corrupted!", QSM_RESULT.ERROR_UNKNOWN);
                }

                if (m_offsetGuidMap[offset].ReferenceCount == 0)
                {
                    // unreferenced payloads are removed, so later offsets move down by their size
                    Guid payloadGuid = m_offsetGuidMap[offset].PayloadGuid;
                    // Example: removing an unreferenced 6-byte payload at offset 20 moves every
                    // later payload down by 10 bytes.
                    deletionOffset += 4 + (uint)m_GuidPayloadMap[payloadGuid].Length;
                }

                // The current entry's own change is recorded before its padding is added, because
                // padding only moves the entries after it.
                if (deletionOffset > 0 || alignmentOffset > 0)
                {
                    // offsetChanges will hold information about the overall change that occurred to the current offset
                    if (refCount != 0)
                    {
                        // Example: offset 40 with 10 bytes deleted and 2 bytes of padding added
                        // moves to 32.
                        uint revisedOffset = offset - deletionOffset + alignmentOffset;

                        offsetChanges.Add(offset, revisedOffset);
                    }
                }

                // Moving from unaligned to aligned data: every kept payload whose size is not a
                // multiple of 4 adds padding, for example 2 bytes for a 6-byte payload.
                if (!isWordAligned)
                {
                    if ((saveWordAligned) && (refCount != 0))
                    {
                        Guid payloadGuid = m_offsetGuidMap[offset].PayloadGuid;
                        int currentPayloadSize = m_GuidPayloadMap[payloadGuid].Length;

                        if ((currentPayloadSize % 4) != 0)
                        {
                            int padding = 4 - (currentPayloadSize % 4);

                            alignmentOffset += (uint)padding;
                        }
                    }
                }

                if (isWordAligned)
                {
                    // Moving from aligned to unaligned data: the padding assumed after each kept
                    // payload is removed.
                    if (!(saveWordAligned) && (refCount != 0))
                    {
                        Guid payloadGuid = m_offsetGuidMap[offset].PayloadGuid;
                        int currentPayloadSize = m_GuidPayloadMap[payloadGuid].Length;

                        if ((currentPayloadSize % 4) != 0)
                        {
                            int padding = 4 - (currentPayloadSize % 4);

                            deletionOffset += (uint)padding;
                        }
                    }
                }

                if (isWordAligned)
                {
                    // Data that stays aligned: only newly added payloads are missing padding.
                    // Payloads read from the file already have theirs.
                    if ((saveWordAligned) && (refCount != 0))
                    {
                        if (m_offsetGuidMap[offset].IsNewlyAdded)
                        {
                            Guid payloadGuid = m_offsetGuidMap[offset].PayloadGuid;
                            int currentPayloadSize = m_GuidPayloadMap[payloadGuid].Length;

                            if ((currentPayloadSize % 4) != 0)
                            {
                                int pading = 4 - (currentPayloadSize % 4);

                                alignmentOffset += (uint)pading;
                            }
                        }
                    }
                }
            }

            return offsetChanges;
        }

        /***********************************************************************
         * @brief write this chunk data to a file
         * @fileName: filepath
         *********************************************************************/
        internal virtual void WriteRawData(string fileName, bool saveWordAligned = false)
        {
        }

        public void Dispose()
        {
            if (m_offsetGuidMap != null)
            {
                m_offsetGuidMap.Clear();
            }
            if (m_GuidPayloadMap != null)
            {
                m_GuidPayloadMap.Clear();
            }
        }
    }

    /// <summary>
    /// Offset map for one index table type; m_idxCount is the number of 4-byte ids in each entry.
    /// </summary>
    internal class OffsetMap : BaseChunkData
    {
        // the type of Data Offset for this Instance
        private OFFSET_TYPE m_type;
        protected int m_idxCount;

        public OFFSET_TYPE Type
        {
            get { return m_type; }
        }

        public OffsetMap(OFFSET_TYPE type, int idxCount)
        {
            m_type = type;
            m_idxCount = idxCount;
        }

        public OffsetMap(OFFSET_TYPE type, int idxCount, SortedDictionary<uint, PayloadCount> offsetGuidMap, Dictionary<Guid, byte[]> guidPayloadMap, uint curOffset, bool hasDuplicates = false)
            : base(offsetGuidMap, guidPayloadMap, curOffset, hasDuplicates)
        {
            m_type = type;
            m_idxCount = idxCount;
        }

        // clones a data pool and returns a new data pool object
        public OffsetMap Clone()
        {
            // The clone keeps the same offsets and end, so offsets saved elsewhere still point to
            // the right places in the copy.
            uint totalBytes = m_curOffset;
            SortedDictionary<uint, PayloadCount> newOffsetGuidMap = new SortedDictionary<uint, PayloadCount>();
            Dictionary<Guid, byte[]> newGuidPayloadMap = new Dictionary<Guid, byte[]>();
            bool hasDuplicates = m_hasDuplicates;

            PayloadCount payloadCount;
            foreach (uint offset in m_offsetGuidMap.Keys)
            {
                // IsNewlyAdded is copied, so the clone keeps which entries were read from the
                // file.
                payloadCount = new PayloadCount(m_offsetGuidMap[offset].PayloadGuid, m_offsetGuidMap[offset].ReferenceCount);
                payloadCount.IsNewlyAdded = m_offsetGuidMap[offset].IsNewlyAdded;
                newOffsetGuidMap.Add(offset, payloadCount);
            }

            foreach (Guid guid in m_GuidPayloadMap.Keys)
            {
                byte[] payload = new byte[m_GuidPayloadMap[guid].Length];
                Buffer.BlockCopy(m_GuidPayloadMap[guid], 0, payload, 0, m_GuidPayloadMap[guid].Length);
                newGuidPayloadMap.Add(guid, payload);
            }

            OffsetMap newCopy = null;
            switch (m_type)
            {
                case OFFSET_TYPE.CDFT:
                    // CDFT, CDOT and CVD clones do not carry m_hasDuplicates forward.
                    newCopy = new CdftOffsetMap(m_idxCount, newOffsetGuidMap, newGuidPayloadMap, totalBytes);
                    break;
                case OFFSET_TYPE.CDOT:
                    newCopy = new CdotOffsetMap(newOffsetGuidMap, newGuidPayloadMap, totalBytes);
                    break;
                case OFFSET_TYPE.OFST:
                    newCopy = new OfstOffsetMap(m_idxCount, newOffsetGuidMap, newGuidPayloadMap, totalBytes, hasDuplicates);
                    break;
                case OFFSET_TYPE.CVD:
                    newCopy = new CvdOffsetMap(m_idxCount, newOffsetGuidMap, newGuidPayloadMap, totalBytes);
                    break;
                default:
                    newCopy = new OffsetMap(m_type, m_idxCount, newOffsetGuidMap, newGuidPayloadMap, totalBytes, hasDuplicates);
                    break;
            }

            return newCopy;
        }
    }

    internal class CdftOffsetMap : OffsetMap
    {
        //"new instance" constructor
        public CdftOffsetMap(int idxCount)
            : base(OFFSET_TYPE.CDFT, idxCount)
        {
        }

        //"existing instance" constructor
        public CdftOffsetMap(int idxCount, SortedDictionary<uint, PayloadCount> offsetGuidMap, Dictionary<Guid, byte[]> guidPayloadMap, uint curOffset)
            : base(OFFSET_TYPE.CDFT, idxCount, offsetGuidMap, guidPayloadMap, curOffset)
        {
        }

        internal static byte[] GetRawData(List<IndexIds> cdftData)
        {
            // All entries are assumed to have as many ids as the first. An empty list gives a
            // zero-length array.
            int numBytesPerEntry = (cdftData.Count > 0) ? cdftData[0].Ids.Length : 0;
            int rawDataLen = (cdftData.Count) * 4 * numBytesPerEntry;

            byte[] rawData = new byte[rawDataLen];
            int offset = 0;

            // copy the values of all the indices
            byte[] tmp;
            foreach (IndexIds ids in cdftData)
            {
                tmp = ids.RawData;
                System.Buffer.BlockCopy(tmp, 0, rawData, offset, tmp.Length);
                offset += tmp.Length;
            }

            return rawData;
        }

        internal override void WriteRawData(string fileName, bool saveWordAligned = false)
        {
            FileStream fileHandle = new FileStream(fileName, FileMode.Create);
            using (BinaryWriter writer = new BinaryWriter(fileHandle))
            {
                PayloadCount payloadCount;
                Guid payloadGuid;
                byte[] setIndxCount;

                foreach (uint payloadOffset in m_offsetGuidMap.Keys)
                {
                    payloadCount = m_offsetGuidMap[payloadOffset];

                    // only write data if it is being referenced
                    if (payloadCount.ReferenceCount > 0)
                    {
                        payloadGuid = payloadCount.PayloadGuid;
                        setIndxCount = m_GuidPayloadMap[payloadGuid];

                        // The record count stored on disk is the number of entries: bytes / (4 ×
                        // idxCount). For example 24 bytes with 3 ids gives 2.
                        int indexesCount = setIndxCount.Length / (4 * m_idxCount);
                        writer.Write(indexesCount);
                        writer.Write(setIndxCount);
                    }
                }
            }
            // The writer's Dispose has already closed the stream; this Close has nothing left to
            // do.
            fileHandle.Close();
        }
    }

    internal class CdotOffsetMap : OffsetMap
    {
        // "new instance" constructor
        public CdotOffsetMap()
            : base(OFFSET_TYPE.CDOT, 1)
        {
        }

        // "existing instance" constructor
        public CdotOffsetMap(SortedDictionary<uint, PayloadCount> offsetGuidMap, Dictionary<Guid, byte[]> guidPayloadMap, uint curOffset)
            : base(OFFSET_TYPE.CDOT, 1, offsetGuidMap, guidPayloadMap, curOffset)
        {
        }

        internal static byte[] GetRawData(List<uint> cdotData)
        {
            int rawDataLen = (cdotData.Count) * 4;
            byte[] rawData = new byte[rawDataLen];
            int offset = 0;

            // copy the values of all the indices
            foreach (uint cdotOffset in cdotData)
            {
                byte[] tmp = BitConverter.GetBytes(cdotOffset);
                System.Buffer.BlockCopy(tmp, 0, rawData, offset, tmp.Length);
                offset += tmp.Length;
            }

            return rawData;
        }

        internal override void WriteRawData(string fileName, bool saveWordAligned = false)
        {
            FileStream fileHandle = new FileStream(fileName, FileMode.Create);
            using (BinaryWriter writer = new BinaryWriter(fileHandle))
            {
                PayloadCount payloadCount;
                Guid payloadGuid;
                byte[] setIndxCount;

                foreach (uint payloadOffset in m_offsetGuidMap.Keys)
                {
                    payloadCount = m_offsetGuidMap[payloadOffset];

                    // only write data if it is being referenced
                    if (payloadCount.ReferenceCount > 0)
                    {
                        payloadGuid = payloadCount.PayloadGuid;
                        setIndxCount = m_GuidPayloadMap[payloadGuid];
                        // Each CDOT entry is one 4-byte value, so the count is bytes / 4.
                        int indexesCount = setIndxCount.Length / (4);
                        writer.Write(indexesCount);
                        writer.Write(setIndxCount);
                    }
                }
            }

            fileHandle.Close();
        }
    }

    internal class OfstOffsetMap : OffsetMap
    {
        // "existing instance" constructor
        public OfstOffsetMap(int idxCount, SortedDictionary<uint, PayloadCount> offsetGuidMap, Dictionary<Guid, byte[]> guidPayloadMap, uint curOffset, bool hasDuplicates)
            : base(OFFSET_TYPE.OFST, idxCount, offsetGuidMap, guidPayloadMap, curOffset, hasDuplicates)
        {
        }

        internal static byte[] GetRawData(List<IndexIds> ofstData)
        {
            // A null or empty list gives null, not an empty array.
            if (ofstData == null)
            {
                return null;
            }
            else if (ofstData.Count == 0)
            {
                return null;
            }

            int rawDataLen = (ofstData.Count) * 4 * ofstData[0].Ids.Length;

            byte[] rawData = new byte[rawDataLen];
            int offset = 0;

            // copy the values of all the indices
            byte[] tmp;
            foreach (IndexIds ids in ofstData)
            {
                tmp = ids.RawData;
                System.Buffer.BlockCopy(tmp, 0, rawData, offset, tmp.Length);
                offset += tmp.Length;
            }

            return rawData;
        }

        internal override void WriteRawData(string fileName, bool saveWordAligned = false)
        {
            FileStream fileHandle = new FileStream(fileName, FileMode.Create);
            using (BinaryWriter writer = new BinaryWriter(fileHandle))
            {
                PayloadCount payloadCount;
                Guid payloadGuid;
                byte[] setIndxCount;

                foreach (uint payloadOffset in m_offsetGuidMap.Keys)
                {
                    payloadCount = m_offsetGuidMap[payloadOffset];

                    // only write data if it is being referenced
                    if (payloadCount.ReferenceCount > 0)
                    {
                        payloadGuid = payloadCount.PayloadGuid;
                        setIndxCount = m_GuidPayloadMap[payloadGuid];

                        // The divisor is fixed at 8 bytes per entry and does not depend on
                        // m_idxCount.
                        int indexesCount = setIndxCount.Length / 8;
                        writer.Write(indexesCount);
                        writer.Write(setIndxCount);
                    }
                }
            }
            fileHandle.Close();
        }
    }

    internal class CvdOffsetMap : OffsetMap
    {
        // "existing instance" constructor
        public CvdOffsetMap(int idxCount, SortedDictionary<uint, PayloadCount> offsetGuidMap, Dictionary<Guid, byte[]> guidPayloadMap, uint curOffset)
            : base(OFFSET_TYPE.CVD, idxCount, offsetGuidMap, guidPayloadMap, curOffset)
        {
        }

        internal static byte[] GetRawData(List<IndexIds> cvdDataList)
        {
            if (cvdDataList == null)
            {
                return null;
            }
            else if (cvdDataList.Count == 0)
            {
                return null;
            }
            int rawDataLen = (cvdDataList.Count) * 4 * cvdDataList[0].Ids.Length;

            byte[] rawData = new byte[rawDataLen];
            int offset = 0;

            // copy the values of all the indices
            byte[] tmp;
            foreach (IndexIds ids in cvdDataList)
            {
                tmp = ids.RawData;
                System.Buffer.BlockCopy(tmp, 0, rawData, offset, tmp.Length);
                offset += tmp.Length;
            }

            return rawData;
        }

        internal override void WriteRawData(string fileName, bool saveWordAligned = false)
        {
            FileStream fileHandle = new FileStream(fileName, FileMode.Create);
            using (BinaryWriter writer = new BinaryWriter(fileHandle))
            {
                PayloadCount payloadCount;
                Guid payloadGuid;
                byte[] setIndxCount;

                foreach (uint payloadOffset in m_offsetGuidMap.Keys)
                {
                    payloadCount = m_offsetGuidMap[payloadOffset];

                    //only write data if it is being referenced
                    if (payloadCount.ReferenceCount > 0)
                    {
                        payloadGuid = payloadCount.PayloadGuid;
                        setIndxCount = m_GuidPayloadMap[payloadGuid];
                        int indexesCount = setIndxCount.Length / (4 * m_idxCount);
                        writer.Write(indexesCount);
                        writer.Write(setIndxCount);
                    }
                }
            }
            fileHandle.Close();
        }
    }

    /// <summary>
    /// The payload pool itself. Each record is written as its length followed by its bytes, with
    /// padding to 4 bytes when requested.
    /// </summary>
    internal class DataPoolChunk : BaseChunkData
    {
        public DataPoolChunk(SortedDictionary<uint, PayloadCount> offsetGuidMap, Dictionary<Guid, byte[]> guidPayloadMap, uint length)
            : base(offsetGuidMap, guidPayloadMap, length)
        {
        }

        internal override void WriteRawData(string fileName, bool saveWordAligned = false)
        {
            FileStream fileHandle = new FileStream(fileName, System.IO.FileMode.Create);
            using (BinaryWriter writer = new BinaryWriter(fileHandle))
            {
                PayloadCount payloadCount;
                Guid payloadGuid;
                byte[] setData;

                foreach (uint payloadOffset in m_offsetGuidMap.Keys)
                {
                    payloadCount = m_offsetGuidMap[payloadOffset];

                    // only write data if it is being referenced
                    if (payloadCount.ReferenceCount > 0)
                    {
                        payloadGuid = payloadCount.PayloadGuid;
                        setData = m_GuidPayloadMap[payloadGuid];
                        int setDataLen = setData.Length;
                        writer.Write(setDataLen);
                        writer.Write(setData);

                        // The padding here must match the alignment OptimizeData used, or the
                        // moved offsets will point to the wrong place in the saved file.
                        if (saveWordAligned)
                        {
                            if (setDataLen % 4 != 0)
                            {
                                int padding = 4 - (setDataLen % 4);
                                byte[] paddingData = new byte[padding];
                                writer.Write(paddingData);
                            }
                        }
                    }
                }
            }
            fileHandle.Close();
        }
    }
}
