using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;

using ResourcesLibrary;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    /// <summary>
    /// Denotes special type ACDB table. It possesses one LUT chunk only with CDFT offset as secondary index.
    /// </summary>
    class ACDBSpecialTableChunkMappingDef : ACDBTableChunkMappingDef
    {
        /// <summary>
        /// Constructor - special type table.
        /// Generates a object of this class with the given number of IDs in the special table,
        /// the specified table IDs and lookup chunk ID.
        /// </summary>
        /// <param name="numOfIDsInLookUpChunk1">Lookup Chunk has only 1 ID - the tableID. Hence, this param is only for reference.</param>
        /// <param name="lookupChunkID1">lookup table chunk ID</param>
        /// <param name="tblID1">Table ID of the ACDB file table - index of the table in the ACDB</param>
        public ACDBSpecialTableChunkMappingDef(int numOfIDsInLookUpChunk1, ulong lookupChunkID1, uint tblID1)
            : base(tblID1, MapProfileType.SPECIAL1)
        {
            // The special table's lookup chunk is its only chunk, so the table's ID counts equal
            // the lookup chunk's ID count.
            this.numOfIDsInLookUpChunk = numOfIDsInLookUpChunk1;
            this.lookupChunkID = lookupChunkID1;

            this.numOfIDsInTbl = numOfIDsInLookUpChunk1;
            this.numOfRawIDsInTbl = this.numOfIDsInTbl;
        }//ctor

        /// <summary>
        /// In special table, Cdot data offset is itself referring to global data pool.
        /// Hence, returning empty list 
        /// </summary>
        /// <returns>empty list</returns>
        public override List<ulong> GetChunksForSecondaryIndices()
        {
            // Returns no extra chunks, since the data offset points straight into the data pool.
            return new List<ulong>();
        }//GetChunksForSecondaryIndices

        /// <summary>
        /// Extracts secondary index from the lookup chunk data provided.
        /// </summary>
        /// <param name="tDef">Table definition object</param>
        /// <param name="lutChunkData">Lookup Chunk containing IDs and data offset as extracted from the ACDB file.</param>
        /// <returns>Secondary index extracted from the lookup table chunk data</returns>
        private SecondaryIndices GetSecondaryIndicesFromLut(TableDefinition tDef, SpecialLutChunkData lutChunkData)
        {
            uint[] secondaryIdxArray = new uint[tDef.SecondaryIndicesType.Count];
            for (int i = 0; i < tDef.SecondaryIndicesType.Count; i++)
            {
                // Sequence is a position in the raw ID array of one lookup entry and must be below
                // its length.
                secondaryIdxArray[i] = lutChunkData.LookupIds.Ids[tDef.SecondaryIndicesType[i].Sequence];
            }

            return new SecondaryIndices(secondaryIdxArray, lutChunkData.CdotOffset);
        }//GetSecondaryIndicesFromLut

        /// <summary>
        /// Creates ID array (combination from Primary and Secondary indices) for a Lookup Table Chunk.
        /// The App provides the Primary and Secondary indices as input and which gets mapped to IDs.
        /// Method also extracts Cdot offset from Secondary index.
        /// </summary>
        /// <param name="tDef">Table definition object</param>
        /// <param name="primaryIdx">Primary Index given by App</param>
        /// <param name="secIdx">Secondary Index given by App</param>
        /// <param name="lookupIdsData">out param - ID Array</param>
        /// <param name="cdotIdData">out param - Cdot data offset</param>
        private void GetLookUpIdsFromPrimarySecondaryIndices(TableDefinition tDef, PrimaryIndices primaryIdx, SecondaryIndices secIdx,
                                        out ResourcesLibrary.IndexIds lookupIdsData, out uint cdotIdData)
        {
            // Positions not named by any primary or secondary Sequence stay zero; Sequences at or
            // beyond NumOfIDsInLookUpChunk are skipped rather than throwing.
            uint[] lookupIds = new uint[this.NumOfIDsInLookUpChunk];

            for (int i = 0; i < tDef.PrimaryIndicesType.Count; i++)
            {
                //ensuring that IDs are within the size of NumOfIDsInLookUpChunk array
                if (tDef.PrimaryIndicesType[i].Sequence < this.NumOfIDsInLookUpChunk)
                {
                    lookupIds[tDef.PrimaryIndicesType[i].Sequence] = primaryIdx.IdxValueList[i];
                }
            }

            for (int j = 0; j < tDef.SecondaryIndicesType.Count; j++)
            {
                //ensuring that IDs are within the size of NumOfIDsInLookUpChunk array
                if (tDef.SecondaryIndicesType[j].Sequence < this.NumOfIDsInLookUpChunk)
                {
                    lookupIds[tDef.SecondaryIndicesType[j].Sequence] = secIdx.IdxValueList[j];
                }
            }

            lookupIdsData = new IndexIds(lookupIds);
            // The data offset comes from the secondary index, not from the ID array.
            cdotIdData = secIdx.DataOffset;
        }//GetLookUpIdsFromPrimarySecondaryIndices

        /// <summary>
        /// Bridge call to the QACTDBFileManager class.
        /// The primary and secondary indices as given by applications are combined to create raw IDs array.
        /// The method returns List of arrays - where each array is raw ID array. The list is returned for protyping and
        /// future expansions (i.e. grid tables with no secondary indices). In case of combo fields as well, only 1 index list is execpted.
        /// </summary>
        /// <param name="tDef">Table definition object</param>
        /// <param name="primaryIdx">Primary Index given by App</param>
        /// <param name="secIdx">Secondary Index given by App</param>
        /// <returns>List of raw ID arrays - contains only 1 array</returns>
        public override List<uint[]> GetRawIdsFromIndices(TableDefinition tDef, PrimaryIndices primaryIdx, SecondaryIndices secIdx)
        {
            //Special table has only 1 raw ID in table - no combo fields. So, declaring List of size 1
            ResourcesLibrary.IndexIds lookupIdsData;
            uint cdotIdData;

            GetLookUpIdsFromPrimarySecondaryIndices(tDef, primaryIdx, secIdx, out lookupIdsData, out cdotIdData);

            //convert lutData into RawID array
            uint[] rawIdsArray = new uint[lookupIdsData.Ids.Length];
            int idx = 0;
            for (int i = 0; i < lookupIdsData.Ids.Length; i++)
            {
                rawIdsArray[idx] = lookupIdsData.Ids[i];
                idx++;
            }

            return new List<uint[]>() { rawIdsArray };
        }//GetRawIdsFromIndices

        /// <summary>
        /// Extract secondary index from Raw IDs for the table chunk passed. 
        /// The Raw IDs are extracted early from the lookup table chunk.
        /// </summary>
        /// <param name="tDef">Table definition object</param>
        /// <param name="rawIds">Raw IDs array where one/more IDs represent secondary index</param>
        /// <param name="secIdx">secondary index mapped for the Raw IDs as expected by the App</param>
        public override void GetSecondaryIndicesFromRawIds(TableDefinition tDef, uint[] rawIds, ref SecondaryIndices secIdx)
        {
            uint[] secondaryIndexVal = new uint[tDef.SecondaryIndicesType.Count];

            //extracting Secondary Index from RawIds - taking only 1 secondary Index from 1 lookup chunk - no loop
            for (int i = 0; i < tDef.SecondaryIndicesType.Count; i++)
            {
                // rawIds must hold at least every Sequence position; an index past its end throws.
                secondaryIndexVal[i] = rawIds[tDef.SecondaryIndicesType[i].Sequence];
            }//secondary indices

            // Built without a data offset, unlike the secondary indices read from the chunk.
            secIdx = new SecondaryIndices(secondaryIndexVal);
        }//GetSecondaryIndicesFromRawID
        
        /// <summary>
        /// Reads LUT chunk and extracts all primary and secondary indices and stores in indexList -
        /// sorted dictionary of Primary index and its List of secondary indices.
        /// 
        /// Special table has one LUT chunk. The chunk has numOfIDsInLookUpChunk (which is 1 for special table) + CDFTOffset in this chunk.
        /// This function loops through the chunk and acts with number of ids in chunk as 2.
        /// The Acdb Id is extracted an put together with CDFT offset in SpecialLutChunk.
        /// 
        /// Another example would be TableID chunk in ADIE codec. This chunk has many ids, which is hard coded in the file. The function will loop
        /// through the file, extract tableID as primary index, rest of the Ids from the chunk as Secondary Index. The ADIE codec offset will be part of
        /// the ADIE Codec chunk ID as listed in the ACDB mapping file. Hence, internally it will extract individual ADIE codec offset as distinct
        /// Secondary Index, which will map to another chunkID containing the Cdot or InterpolationTable.
        /// </summary>
        /// <param name="tDef">Table Definition Object</param>
        /// <param name="accessorMap">Full List of Opened Memory mapped view accessors for subsequent chunks to be read.</param>
        /// <param name="offsetMap">Complete Data Pool Offset List Map. Not used in this function.</param>
        /// <param name="dataPoolChunk">Data Chunk Object - maintaining ref counts. Modified with this function</param>
        /// <param name="indexList">sorted dictionary of Primary Index and its list of Secondary indices</param>
        public override void InitTableIndices(TableDefinition tDef, Dictionary<ulong, AccessorInfo> accessorMap, List<OffsetMap> offsetMap,
            DataPoolChunk dataPoolChunk, ref Dictionary<PrimaryIndices, List<SecondaryIndices>> indexList)
        {
            int index = 0;
            AccessorInfo accessorInfo = accessorMap[this.LookupChunkID];
            MemoryMappedViewAccessor memoryViewAccessor = accessorInfo.MemoryMapViewAccessor;
            uint length = accessorInfo.Length;

            if (memoryViewAccessor != null)
            {
                // The first word is the entry count; it is skipped and the loop runs on the chunk
                // length instead.
                int tblID = memoryViewAccessor.ReadInt32(index);
                index += 4;

                // Each entry is NumOfIDsInLookUpChunk 4-byte IDs followed by a 4-byte data offset;
                // the loop relies on the length being a whole number of entries after the 4-byte
                // count, otherwise the last read runs past the data.
                while (index < length)
                {
                    //elements in lut chunk - numOfIDsInLookUpChunk + 1 ulong (i.e. Cdot Offset value)
                    {
                        // Entry layout and count handling match InitTableIndices; entries are kept
                        // whole so InitSecondaryIndices can derive secondary indices later.
                        uint[] lutChunkIds = new uint[NumOfIDsInLookUpChunk];
                        memoryViewAccessor.ReadArray<uint>(index, lutChunkIds, 0, NumOfIDsInLookUpChunk);
                        index += (NumOfIDsInLookUpChunk * 4);

                        uint cdotOffset = memoryViewAccessor.ReadUInt32(index);
                        index += 4;

                        ResourcesLibrary.IndexIds lutIds = new ResourcesLibrary.IndexIds(lutChunkIds);
                        SpecialLutChunkData tmpLutChunkData = new SpecialLutChunkData(lutIds, cdotOffset);

                        PrimaryIndices primaryIdx = GetPrimaryIndicesFromLut(tDef, tmpLutChunkData);
                        SecondaryIndices secondaryIdx = GetSecondaryIndicesFromLut(tDef, tmpLutChunkData);

                        // Several entries can share a primary index; their secondary indices
                        // collect in one list under that key.
                        if (!indexList.ContainsKey(primaryIdx))
                        {
                            indexList.Add(primaryIdx, new List<SecondaryIndices>());
                        }
                        indexList[primaryIdx].Add(secondaryIdx);

                        //updating ref counts
                        dataPoolChunk.UpdateReferenceCount(cdotOffset);
                    }
                }//file read - entire file for all ids
            }//mmValueAccessor != null
        }//InitTableIndices

        /// <summary>
        /// Updates Cdot data offset (LUT table) - resets them with new offset values.
        /// The function reads the lookup chunk from ACDB file and then writes it to the temp file.
        /// It parses through number of Ids, thereby reading and writing the rest from ACDB file to the temp file.
        /// The CDFT offset is used to get the new Offset value from the oldNewOffsetMap and updated into the temp file.
        /// 
        /// At the end old entry is removed and new-one with temp file name is mapped to the lut chunk and updated into calChunkData container.
        /// </summary>
        /// <param name="memoryMappedAccessors">Mapping of already opened/active File accessors</param>
        /// <param name="oldNewOffsetList">Old-New mapping of Data pool list</param>
        /// <param name="calChunkData">Temp file mapped to chunk data</param>
        public override QSM_RESULT ResetCdotData(Dictionary<ulong, AccessorInfo> memoryMappedAccessors, Dictionary<uint, uint> oldNewOffsetList,
            ref Dictionary<ulong, string> calChunkData)
        {
            //file present in current session - replacing it in CalChunkData container.
            if (calChunkData.ContainsKey(this.LookupChunkID))
            {               
                //extracting actual file name from the calChunkData - this is written to by some other function
                string acdbFileName = calChunkData[this.LookupChunkID];

                //opening this actual ACDB file for this session.
                FileStream fileStrAcdbRead = new FileStream(acdbFileName, FileMode.Open);
                BinaryReader binReader = new BinaryReader(fileStrAcdbRead);

                //Create a temp file and write update the cdot data here
                string tmpFileName = TempFileManager.GetTempFileName("tmp");
                FileStream fileStrTemp = new FileStream(tmpFileName, FileMode.Create);
                BinaryWriter binWriter = new BinaryWriter(fileStrTemp);

                int idx = 0;
                // The file layout is a 4-byte entry count followed by that many entries of
                // NumOfIDsInLookUpChunk IDs and one offset; the offset is remapped through
                // oldNewOffsetList, and IDs and count are copied unchanged.
                while (idx < binReader.BaseStream.Length)
                {
                    //read tableID & add to tmp file
                    uint tblID = binReader.ReadUInt32();
                    idx += 4;
                    binWriter.Write(tblID);

                    for (uint j = 0; j < tblID; j++)
                    {
                        //read the rest of the IDs{no looping as tableID & cdotOffset are the only mandatory IDs, rest of ids are optional)
                        //Add to the temp file
                        for (int i = 0; i < numOfIDsInLookUpChunk; i++)
                        {
                            uint rawId = binReader.ReadUInt32();
                            idx += 4;
                            binWriter.Write(rawId);
                        }//for - raw IDs

                        //CDFT offset only data point in special lookup chunk. Hence, 1 instance = 1 InstanceID entry - no loop.
                        uint cdotOffset = binReader.ReadUInt32();
                        idx += 4;
                        //add CDFT offset - lookup into oldNewOffsetMap, if key present - add new value to the temp file
                        if (oldNewOffsetList.ContainsKey(cdotOffset))
                        {
                            binWriter.Write(oldNewOffsetList[cdotOffset]);
                        }
                        else
                        {
                            binWriter.Write(cdotOffset);//never executed as all the offsets are anyways present in old/new mapping
                        }
                    }//for - j, loop for tableID no. of LUT IDs
                }//while

                // Both streams are closed before the source file is deleted; deletion would fail
                // while the reader still holds it open.
                binReader.Close();
                binWriter.Close();

                //try to remove existing tmp file
                try
                {
                    // Deletion failures are ignored, so the source file may remain on disk while
                    // the map points at the new temp file.
                    if (File.Exists(acdbFileName))
                    {
                        File.Delete(acdbFileName);
                    }
                }
                catch
                {
                    //Do Nothing - just a precautionary call. The file might be already removed here.
                }

				//remove old file name and replace with the new i.e. tmp file
                calChunkData.Remove(this.LookupChunkID);
                calChunkData.Add(this.LookupChunkID, tmpFileName);
            }
            //no items in the calChunkData container. Check above if condition - just futureproofing
            else
            {
                // This path uses the mapped view when no temp file is recorded yet; if the view is
                // null nothing is added to calChunkData and SUCCESS is still returned.
                AccessorInfo accessorInfo = memoryMappedAccessors[this.LookupChunkID];
                MemoryMappedViewAccessor memoryViewAccessor = accessorInfo.MemoryMapViewAccessor;
                uint length = accessorInfo.Length;

                if (memoryViewAccessor != null)
                {
                    //create temp file and write updated ids, i,e. lut chunk for this function call
                    string tmpFileName = TempFileManager.GetTempFileName("tmp");
                    FileStream fileStrTemp = new FileStream(tmpFileName, FileMode.Create);
                    uint idx = 0;

                    using (BinaryWriter binWriter = new BinaryWriter(fileStrTemp))
                    {
                        while (idx < length)
                        {
                            //read & update tableID
                            uint tblID = memoryViewAccessor.ReadUInt32(idx);
                            idx += 4;
                            binWriter.Write(tblID);

                            for (int j = 0; j < tblID; j++)
                            {
                                //read & update raw IDs
                                for (int i = 0; i < numOfIDsInLookUpChunk; i++)
                                {
                                    uint rawId = memoryViewAccessor.ReadUInt32(idx);
                                    idx += 4;
                                    binWriter.Write(rawId);
                                }//raw IDs for lut chunk

                                //special table has only 1 LUT Id i.e. the CDFT offset. Hence, single element -> single offset.
                                uint cdotOffset = memoryViewAccessor.ReadUInt32(idx);
                                idx += 4;
                                if (oldNewOffsetList.ContainsKey(cdotOffset))
                                {
                                    binWriter.Write(oldNewOffsetList[cdotOffset]);
                                }
                                else
                                {
                                    binWriter.Write(cdotOffset);//never executed as offset are assumed to be in old/new offset mapping
                                }                                
                            }//tblID
                        }//while
                    }//using-binWriter

                    fileStrTemp.Close();
                    //adding new entry for tmpfile
                    calChunkData.Add(this.LookupChunkID, tmpFileName);
                }//mmValueAccessor - null
            }

            return QSM_RESULT.SUCCESS;
        }//ResetCdotData

        /// <summary>
        /// Reads LUT chunk and extracts all primary and secondary indices and stores in indexList.
        /// Also updates Data Pool Chunk reference counts.
        /// 
        /// Special table has one LUT chunk. The chunk has numOfIDsInLookUpChunk (which is 1 for special table) + CDFTOffset in this chunk.
        /// This function loops through the chunk and acts with number of ids in chunk as 2.
        /// The Acdb Id is extracted an put together with CDFT offset in SpecialLutChunk.
        /// 
        /// Another example would be TableID chunk in ADIE codec. This chunk has many ids, which is hard coded in the file. The function will loop
        /// through the file, extract tableID as primary index, rest of the Ids from the chunk as Secondary Index. The ADIE codec offset will be part of
        /// the ADIE Codec chunk ID as listed in the ACDB mapping file. Hence, internally it will extract individual ADIE codec offset as distinct
        /// Secondary Index, which will map to another chunkID containing the Cdot or InterpolationTable.
        /// </summary>
        /// <param name="tDef">Table Definition Object</param>
        /// <param name="accessorMap">Full List of Opened Memory mapped view accessors for subsequent chunks to be read.</param>
        /// <param name="offsetMap">Complete Data Pool Offset List Map. Not used in this function.</param>
        /// <param name="dataPoolChunk">Data Chunk Object - maintaining ref counts. Modified with this function</param>
        /// <param name="primaryIndexList">sorted dictionary of Primary Index and its LutChunkData - special type as Global CDFT Offset is itself extracted 
        /// instead of final index</param>
        public override void InitPrimaryIndices(TableDefinition tDef, Dictionary<ulong, AccessorInfo> accessorMap, List<OffsetMap> offsetMap,
            DataPoolChunk dataPoolChunk, ref Dictionary<PrimaryIndices, List<LutChunkData>> primaryIndexList)
        {
            int index = 0;
            AccessorInfo accessorInfo = accessorMap[this.LookupChunkID];
            MemoryMappedViewAccessor memoryViewAccessor = accessorInfo.MemoryMapViewAccessor;
            uint length = accessorInfo.Length;

            if (memoryViewAccessor != null)
            {
                //reading tblID = 1 - nothing to be updated/done with this first int.
                int tblID = memoryViewAccessor.ReadInt32(index);
                index += 4;

                //elements in lut chunk - 1 int (tableId) + cdotOffset
                while (index < length)
                {
                    //read ACDB ID
                    uint[] lutChunkIds = new uint[NumOfIDsInLookUpChunk];
                    memoryViewAccessor.ReadArray<uint>(index, lutChunkIds, 0, NumOfIDsInLookUpChunk);
                    index += (NumOfIDsInLookUpChunk * 4);

                    //read cDOT offset
                    uint cdotOffset = memoryViewAccessor.ReadUInt32(index);
                    index += 4;

                    ResourcesLibrary.IndexIds lutIds = new ResourcesLibrary.IndexIds(lutChunkIds);
                    SpecialLutChunkData tmpLutChunkData = new SpecialLutChunkData(lutIds, cdotOffset);

                    PrimaryIndices primaryIdx = GetPrimaryIndicesFromLut(tDef, tmpLutChunkData);

                    if (!primaryIndexList.ContainsKey(primaryIdx))
                    {
                        primaryIndexList.Add(primaryIdx, new List<LutChunkData>());
                    }
                    primaryIndexList[primaryIdx].Add(tmpLutChunkData);

                    //updating ref counts
                    dataPoolChunk.UpdateReferenceCount(cdotOffset);
                }//file read - entire file for all ids
            }//mmValueAccessor != null
        }//InitPrimaryIndices

        /// <summary>
        /// Loops through the List of LutChunkData for particular Primary Index. Internally extracts Secondary index for the LutChunkData (IDs + CDOT offset)
        /// </summary>
        /// <param name="tDef">Table Definition Object</param>
        /// <param name="accessorMap">Full List of Opened Memory mapped view accessors for subsequent chunks to be read.</param>
        /// <param name="lutChunkDataList">List of LutChunkData for particular Primary Index</param>
        /// <param name="secIndexList">List of Secondary Index for particular Primary Index</param>
        public override void InitSecondaryIndices(TableDefinition tDef, Dictionary<ulong, AccessorInfo> accessorMap, List<LutChunkData> lutChunkDataList,
            ref List<SecondaryIndices> secIndexList)
        {
            //For special table, the LUT is loaded early in PrimaryIndicesArray - LUT is special chunk shared by both primary and seconday indices.
            foreach (LutChunkData lutChunkData in lutChunkDataList)
            {
                // Only SpecialLutChunkData entries are expected here; any other LutChunkData type
                // makes this cast throw.
                SpecialLutChunkData specialLutChunkData = (SpecialLutChunkData)lutChunkData;
                SecondaryIndices secIndex = GetSecondaryIndicesFromLut(tDef, specialLutChunkData);
                secIndexList.Add(secIndex);
            }
        }//InitSecondaryIndices

        /// <summary>
        /// Saves updated LUT chunks to temporary files and adds them to the already existing CalChunkData list.
        /// This then goes to the caller CalFileProcessor, which uses this after reading LUT chunk details saved to a file.
        /// </summary>
        /// <param name="tDef">Table Definition Object</param>
        /// <param name="offsetMap">Data Pool Offset List Map</param>
        /// <param name="accessorMap">List of Opened Memory mapped view accessors for subsequent chunks to be read.</param>
        /// <param name="updatedCalDataMap">Updated calibration DataMap containing modifiedType (ADD/EDIT/REMOVE) and Calibration Data is given as input from this map</param>
        /// <param name="calChunkData">For the final accomodated calibration chunks which were updated. It is this function's task to save them to a temp file and
        /// add corresponding entry to this list (SaveUpdatedTableIndices function is called by CalFileProcessor class - files containing chunk & offset info is getting generated</param>
        public override QSM_RESULT SaveUpdatedTableIndices(TableDefinition tDef, List<OffsetMap> offsetMap, Dictionary<ulong, AccessorInfo> accessorMap,
            Dictionary<PrimaryIndices, SavePayload> updatedCalDataMap, ref Dictionary<ulong, string> calChunkData)
        {
            QSM_RESULT res = QSM_RESULT.ERROR_UNKNOWN;
            int index = 0;
            AccessorInfo accessorInfo = accessorMap[this.LookupChunkID];
            MemoryMappedViewAccessor memoryViewAccessor = accessorInfo.MemoryMapViewAccessor;
            uint length = accessorInfo.Length;

            // Sorted by PrimaryIndicesComparer so that added entries can be merged in key order
            // with the entries already in the chunk.
            SortedDictionary<PrimaryIndices, List<SpecialLutChunkData>> addListSortedDict = new SortedDictionary<PrimaryIndices, List<SpecialLutChunkData>>(new PrimaryIndicesComparer());
            SortedDictionary<PrimaryIndices, List<SpecialLutChunkData>> editListSortedDict = new SortedDictionary<PrimaryIndices, List<SpecialLutChunkData>>(new PrimaryIndicesComparer());
            SortedDictionary<PrimaryIndices, List<SpecialLutChunkData>> origDataListSortedDict = new SortedDictionary<PrimaryIndices, List<SpecialLutChunkData>>(new PrimaryIndicesComparer());

            foreach (PrimaryIndices key in updatedCalDataMap.Keys)
            {
                //special table - just 1 ID in LutChunkData plus cdotOffset
                List<SpecialLutChunkData> specialLutDataList = new List<SpecialLutChunkData>();

                //collecting unique ids - cdftoffset vs lutData
                SortedDictionary<ResourcesLibrary.IndexIds, uint> tmpRawIdsCdftOffsetMap = new SortedDictionary<ResourcesLibrary.IndexIds, uint>();
                MODIFIED_TYPE modType = updatedCalDataMap[key].ModifiedType;
                List<SecondaryIndices> updateDataList = updatedCalDataMap[key].UpdatedDataList;
                var origDataList = updatedCalDataMap[key].OrigLutData;

                //convert to lutdata lists
                foreach (SecondaryIndices secIdx in updateDataList)
                {
                    IndexIds indexIdsData;
                    uint cdotOffset;
                    GetLookUpIdsFromPrimarySecondaryIndices(tDef, key, secIdx, out indexIdsData, out cdotOffset);
                    // SortedDictionary.Add throws if two secondary indices map to the same ID
                    // array, so each payload must give distinct IDs per primary index.
                    tmpRawIdsCdftOffsetMap.Add(indexIdsData, cdotOffset);
                }

                // Entries are rebuilt in ID order, the order SortedDictionary gives its keys.
                foreach (ResourcesLibrary.IndexIds rawData in tmpRawIdsCdftOffsetMap.Keys)
                {
                    specialLutDataList.Add(new SpecialLutChunkData(rawData, tmpRawIdsCdftOffsetMap[rawData]));
                }

                //add/edit list or delete list ?
                if (modType == MODIFIED_TYPE.ADD_DATA)
                {
                    addListSortedDict.Add(key, specialLutDataList);
                }
                else if (modType == MODIFIED_TYPE.EDIT_PROPERTIES)
                {
                    editListSortedDict.Add(key, specialLutDataList);
                }
                else
                {
                    //this is required for Delete action - we might need to enable/disable table like tgdsp_2 wrt gdsp_2.secondaryindex=1
                    origDataListSortedDict.Add(key, specialLutDataList);
                }
            }

            //writing to temp lut file
            {
                //Create temp file
                string tmpFileName = TempFileManager.GetTempFileName("tmp");

                //writing accomodated values to this tmp file 
                if (memoryViewAccessor != null)
                {
                    //short circuit - do not disturb the original list. Instead, duplicate it and manipulate the duplicate.
                    Dictionary<PrimaryIndices, bool> invLutIndexListDuplicate = new Dictionary<PrimaryIndices, bool>();

                    FileStream fileStrTmpLut = new FileStream(tmpFileName, FileMode.Create);
                    int numOfDataPoints = 0;
                    using (BinaryWriter binWriterLut = new BinaryWriter(fileStrTmpLut))
                    {
                        //copy tableId @ first 4 bytes of lut chunk
                        int tblID = memoryViewAccessor.ReadInt32(index);
                        // The chunk must be exactly a 4-byte entry count plus that many entries of
                        // (NumOfIDsInLookUpChunk IDs + 1 offset) 4-byte words; e.g. 3 entries of 1
                        // ID give 3*2*4 = 24 bytes after the count. On mismatch the method returns
                        // ERROR_UNKNOWN before any entry is written or calChunkData is changed.
                        if ((tblID * (NumOfIDsInLookUpChunk + 1) * 4) != (length-4))
                        {
                            QSMResult.LogError("Number of entries in a chunk: '" + ACDBChunkIds.ConvertChunkIDtoString(this.LookupChunkID) + "' does not match its data length", res);
                            return res;
                        }
                        binWriterLut.Write(tblID);
                        index += 4;

                        while (index < length)
                        {
                            //initialize specialLutData with null - avoid compilation errors (unassign variable/out parameter)
                            SpecialLutChunkData specialLutData = null;

                            //read data point
                            uint[] tmpLutChunkIds = new uint[NumOfIDsInLookUpChunk];
                            memoryViewAccessor.ReadArray<uint>(index, tmpLutChunkIds, 0, NumOfIDsInLookUpChunk);
                            index += (NumOfIDsInLookUpChunk * 4);

                            uint cdotOffset = memoryViewAccessor.ReadUInt32(index);
                            index += 4;

                            //primary Index extraction - this should be all primary IDs - will be the same for both
                            //tmpLutChunkIds are already extracted from the Lut chunk.
                            //Primary IDs and Secondary IDs are not separated yet, so extracting them with the function provided.
                            ResourcesLibrary.IndexIds primIndexIds = new IndexIds(tmpLutChunkIds);
                            SpecialLutChunkData tmpLutChunkData = new SpecialLutChunkData(primIndexIds, cdotOffset);
                            PrimaryIndices primIndices = GetPrimaryIndicesFromLut(tDef, tmpLutChunkData);

                            //first write the new additions - sorted order works only for int - not complete string as it compares 0,1,2,... and not 0,00,0_0,1,...
                            //an approach could be to have a new dictionary for lut entry -> flag(added or not)
                            List<PrimaryIndices> removeListPrimeIndices = new List<PrimaryIndices>();
                            // Added entries whose key sorts before the entry just read are written
                            // ahead of it, so added and existing entries come out ordered by
                            // primary index; keys are removed afterwards so each added list is
                            // written only once.
                            foreach (PrimaryIndices key in addListSortedDict.Keys)
                            {
                                if (key < primIndices)
                                {
                                    //first write the new additions
                                    foreach (SpecialLutChunkData lutData in addListSortedDict[key])
                                    {
                                        binWriterLut.Write(lutData.LookupIds.RawData);
                                        binWriterLut.Write(lutData.CdotOffset);
                                        numOfDataPoints++;
                                    }

                                    //remove from the add list in memory dictionary
                                    removeListPrimeIndices.Add(key);
                                }
                            }

                            //removing items from add list
                            foreach (PrimaryIndices key in removeListPrimeIndices)
                            {
                                addListSortedDict.Remove(key);
                            }

                            //compare to see, if lut indexIds are present in the updated map
                            if (editListSortedDict.ContainsKey(primIndices))
                            {
                                //compare all data for updation - multiple sec ids for a primary key ?
                                if (!invLutIndexListDuplicate.ContainsKey(primIndices))
                                {
                                    foreach (SpecialLutChunkData editedLutData in editListSortedDict[primIndices])
                                    {
                                        binWriterLut.Write(editedLutData.LookupIds.RawData);
                                        binWriterLut.Write(editedLutData.CdotOffset);
                                        numOfDataPoints++;
                                    }

                                    //new key to the duplicate map
                                    invLutIndexListDuplicate.Add(primIndices, true);
                                }
                            }
                            //for the remove data
                            else if (origDataListSortedDict.ContainsKey(primIndices))
                            {
                                List<SpecialLutChunkData> lutDataList = origDataListSortedDict[primIndices];

                                Predicate<SpecialLutChunkData> lutDataPred =
                                    delegate(SpecialLutChunkData x)
                                    {
                                        return x.LookupIds == tmpLutChunkData.LookupIds;
                                    };

                                //finding SpecialLutChunkData object in the Specified List.
                                specialLutData = lutDataList.Find(lutDataPred);

                                if (specialLutData != null)
                                {
                                    binWriterLut.Write(specialLutData.LookupIds.RawData);
                                    binWriterLut.Write(specialLutData.CdotOffset);
                                    numOfDataPoints++;
                                }
                            }
                            //compare not present - write to tmp file as it is - not an edit data
                            else
                            {
                                binWriterLut.Write(tmpLutChunkData.LookupIds.RawData);
                                binWriterLut.Write(tmpLutChunkData.CdotOffset);
                                numOfDataPoints++;
                            }
                        }//while

                        //write the rest of the data from the additions - order by key as sorted dictionary
                        foreach (PrimaryIndices key in addListSortedDict.Keys)
                        {
                            foreach (SpecialLutChunkData lutData in addListSortedDict[key])
                            {
                                //write all the data - do not look at invLutIndexList, as its already required data not present in the ACDB yet
                                binWriterLut.Write(lutData.LookupIds.RawData);
                                binWriterLut.Write(lutData.CdotOffset);
                                numOfDataPoints++;
                            }
                        }
                        
                        //update number of data points @ first 4 bytes
                        binWriterLut.Seek(0, SeekOrigin.Begin);
                        binWriterLut.Write(numOfDataPoints);
                    }//using

                    fileStrTmpLut.Close();                                        
                    // calChunkData.Add throws if this chunk ID already has a temp file recorded.
                    calChunkData.Add(this.LookupChunkID, tmpFileName);
                }
                //nothing in ACDB ACDBCAL.acdb or ACDBDELTA.acdb - special indexing - but adding from new lists as user might have added from a new file
                else
                {
                    FileStream fileStrTmpLut = new FileStream(tmpFileName, FileMode.Create);
                    int numOfDataPoints = 0;

                    using (BinaryWriter binWriterLut = new BinaryWriter(fileStrTmpLut))
                    {
                        //update number of data points @ first 4 bytes of lut chunk
                        binWriterLut.Write(numOfDataPoints);
                        
                        //add all the added calibration data - special table will have 1 indices in list
                        foreach (PrimaryIndices key in addListSortedDict.Keys)
                        {
                            foreach (SpecialLutChunkData lutData in addListSortedDict[key])
                            {
                                //write all the data - do not look at invLutIndexList, as its already required data not present in the ACDB yet
                                binWriterLut.Write(lutData.LookupIds.RawData);
                                binWriterLut.Write(lutData.CdotOffset);
                                numOfDataPoints++;
                            }                            
                        }

                        //update the noOfDataPoints @ begining of lut chunk file
                        binWriterLut.Seek(0, SeekOrigin.Begin);
                        binWriterLut.Write(numOfDataPoints);
                    }//using

                    fileStrTmpLut.Close();
                    calChunkData.Add(this.LookupChunkID, tmpFileName);
                }//mmValueAccessor - null
            }//SpecialLutChunks
            
            res = QSM_RESULT.SUCCESS;
            return res;
        }//SaveUpdatedTableIndices
    }//ACDBSpecialTableChunkMappingDef
}//namespace
