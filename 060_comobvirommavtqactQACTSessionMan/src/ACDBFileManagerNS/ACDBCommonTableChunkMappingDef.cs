/*
 * Maps one COMMON-profile table onto three chunks: a lookup (LUT) chunk of fixed-size entries,
 * each holding the table's leading IDs plus a byte offset into a content (CDFT) chunk and one into
 * a data-offset (CDOT) chunk, and at each such offset a block that starts with an entry count
 * followed by that many ID rows or data-pool offsets. Loading walks the LUT and follows both
 * offsets in step. It splits each combined row of LUT IDs then CDFT IDs back into primary and
 * secondary indices by each index's Sequence position, and it raises reference counts on CDFT,
 * CDOT and data-pool offsets. Saving runs the other way: indices are split into LUT and CDFT IDs,
 * grouped per LUT key, turned into paired CDFT and CDOT blocks, and written with a new LUT to temp
 * files whose paths are recorded in calChunkData under each chunk ID. The CDFT and CDOT offset
 * maps that InitializeOffsetsMap adds must already be in the list before InitTableIndices,
 * InitPrimaryIndices or SaveUpdatedTableIndices look them up by type.
 */
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ResourcesLibrary;
    using System.IO;
    using System.IO.MemoryMappedFiles;

    /// <summary>
    /// This class defines the structure of the Common Table Chunk.
    /// Common Table Chunk: A collection of indexed arrays with indices consisting of IDs that are shared by multiple Common table chunks.
    /// AKA: A collection of tables with tables consisting of IDs (indices) that are shared by multiple Common table chunks.
    /// </summary>
    internal class ACDBCommonTableChunkMappingDef : ACDBTableChunkMappingDef
    {
        /// <summary>
        /// No. of Ids in a row of the Content Chunk.
        /// </summary>
        protected int numOfIDsInContentChunk;

        /// <summary>
        /// ChunkID of Content Chunk.
        /// </summary>
        protected ulong contentChunkID;

        /// <summary>
        /// ChunkID of DataOffset Chunk.
        /// </summary>
        protected ulong dataOffsetChunkID;

        /// <summary>
        /// Width of each CDFT row in uint IDs; every content-chunk read steps 4 bytes per ID, so a
        /// value of 3 makes each row 12 bytes long.
        /// </summary>
        public int NumOfIDsInContentChunk
        {
            get { return numOfIDsInContentChunk; }
        }
        /// <summary>
        /// Chunk ID used as the key for the content (CDFT) chunk, both in the accessor map and in
        /// calChunkData.
        /// </summary>
        public ulong ContentChunkID
        {
            get { return contentChunkID; }
        }
        /// <summary>
        /// Chunk ID used as the key for the data-offset (CDOT) chunk, whose blocks pair one
        /// data-pool offset with each CDFT row.
        /// </summary>
        public ulong DataOffsetChunkID
        {
            get { return dataOffsetChunkID; }
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="numOfIDsInLookUpChunk1">No. of Ids in a row of the LookUp Chunk.</param>
        /// <param name="numOfIDsInContentChunk1">No. of Ids in a row of the Content Chunk.</param>
        /// <param name="lookupChunkID1">ChunkID of Lookup Chunk.</param>
        /// <param name="contentChunkID1">ChunkID of Content Chunk.</param>
        /// <param name="dataOffsetChunkID1">ChunkID of DataOffset Chunk.</param>
        /// <param name="tblID1">Id in ACDB, where table is defined.</param>
        public ACDBCommonTableChunkMappingDef(int numOfIDsInLookUpChunk1, int numOfIDsInContentChunk1, ulong lookupChunkID1, ulong contentChunkID1, ulong dataOffsetChunkID1, uint tblID1)
            :
            base(tblID1, MapProfileType.COMMON)
        {
            // LUT IDs come first in the combined row and CDFT IDs follow, so a Sequence below this
            // count addresses the LUT and any higher Sequence addresses the CDFT row.
            numOfIDsInLookUpChunk = numOfIDsInLookUpChunk1;
            numOfIDsInContentChunk = numOfIDsInContentChunk1;

            lookupChunkID = lookupChunkID1;
            contentChunkID = contentChunkID1;
            dataOffsetChunkID = dataOffsetChunkID1;

            // A table row is the LUT IDs followed by the CDFT IDs; with 2 LUT IDs and 3 content
            // IDs it holds 5 IDs. The raw count equals it because raw IDs are the same
            // concatenation.
            numOfIDsInTbl = numOfIDsInLookUpChunk1 + numOfIDsInContentChunk1;
            numOfRawIDsInTbl = numOfIDsInTbl;
        }

        /// <summary>
        /// Get LUT chunk data (LUT chunk data is the chunk data of the LUT chunk and the CDFT & CDOT offsets) from LV chunk.
        /// </summary>
        /// <param name="accessor">Accessor to LUT chunk.</param>
        /// <param name="pos_lookup">Current position within the LUT chunk stream.</param>
        /// <returns>Returns LUT chunk data.</returns>
        private CommonLutChunkData GetLutChunk(MemoryMappedViewAccessor accessor, ref int pos_lookup)
        {
            //Lut Chunk for common Table contains 1. Ids & 2. CDFT_OFFSET & 3.CDOT_OFFSET

            //Read LUT Ids
            uint[] lutIDs = new uint[NumOfIDsInLookUpChunk];
            // Each LUT entry is laid out as NumOfIDsInLookUpChunk uint IDs, then the CDFT offset,
            // then the CDOT offset; ReadArray takes all the IDs in one call from the current
            // position.
            accessor.ReadArray<uint>(pos_lookup, lutIDs, 0, NumOfIDsInLookUpChunk);
            // Advance past the IDs only; with 2 IDs and pos_lookup at 4, this moves to 12, the
            // CDFT offset field.
            pos_lookup = pos_lookup + (NumOfIDsInLookUpChunk * 4);

            //Read CDFT_OFFSET
            UInt32 cdftOffset = accessor.ReadUInt32(pos_lookup);
            pos_lookup = pos_lookup + sizeof(UInt32);

            //Read CDOT_OFFSET
            UInt32 cdotOffset = accessor.ReadUInt32(pos_lookup);
            // After both offsets the caller's position sits on the next entry; with 2 IDs an entry
            // spans 16 bytes, so a start of 4 becomes 20.
            pos_lookup = pos_lookup + sizeof(UInt32);


            IndexIds lookupIds = new IndexIds(lutIDs);

            // The offsets are kept as read; they are byte positions inside the content and
            // data-offset chunks where this entry's blocks begin.
            CommonLutChunkData lutChunkData = new CommonLutChunkData(lookupIds, cdftOffset, cdotOffset);

            return lutChunkData;
        }

        /// <summary>
        /// Computes the primary indices from LUT chunk data and CDFT IDs. Note that CDFT
        /// or the SYND/LUT can have the primary indices.
        /// </summary>
        /// <param name="tDef">Table definition.</param>
        /// <param name="lutChunkData">LUT chunk data.</param>
        /// <param name="cdftIds">CDFT IDs.</param>
        protected PrimaryIndices GetPrimaryIndicesFromLutCdft(TableDefinition tDef, LutChunkData lutChunkData, uint[] cdftIds)
        {
            uint[] primaryIndicesValueList = new uint[tDef.PrimaryIndicesType.Count];

            // Each primary index's Sequence is its position in the combined row of LUT IDs
            // followed by CDFT IDs.
            for (int x = 0; x < tDef.PrimaryIndicesType.Count; x++)
            {
                // The split point comes from the length of the LUT ID array actually held in the
                // entry, not from the stored count.
                if (tDef.PrimaryIndicesType[x].Sequence < lutChunkData.LookupIds.Ids.Length)
                {
                    primaryIndicesValueList[x] = lutChunkData.LookupIds.Ids[tDef.PrimaryIndicesType[x].Sequence];
                }
                else
                {
                    // With 2 LUT IDs, Sequence 1 takes LookupIds.Ids[1], while Sequence 3 falls
                    // here and takes cdftIds[3 - 2], that is cdftIds[1].
                    primaryIndicesValueList[x] = cdftIds[tDef.PrimaryIndicesType[x].Sequence - lutChunkData.LookupIds.Ids.Length];
                }
            }

            return new PrimaryIndices(primaryIndicesValueList);
        }

        /// <summary>
        /// Computes the LUT (lookup) IDs, CDFT IDs and CDOT offset from the primary and secondary indices.
        /// </summary>
        /// <param name="tDef">Table definition.</param>
        /// <param name="primaryIdx">Primary indices.</param>
        /// <param name="secIdx">Secondary indices.</param>
        /// <param name="lookupIdsData">LUT (lookup) IDs.</param>
        /// <param name="cdftIdsData">CDFT IDs.</param>
        /// <param name="cdotIdData">CDOT offset.</param>
        private void GetLookUpIdsFromPrimarySecondaryIndices(TableDefinition tDef, PrimaryIndices primaryIdx, SecondaryIndices secIdx, out IndexIds lookupIdsData, out IndexIds cdftIdsData, out UInt32 cdotIdData)
        {
            // Both arrays start zeroed, so any position that no primary or secondary index names
            // stays 0 in the output.
            UInt32[] lutIDs = new UInt32[NumOfIDsInLookUpChunk];
            UInt32[] cdftIDs = new UInt32[NumOfIDsInContentChunk];

            // Primary values are placed first and secondary values second, so if both name the
            // same Sequence, the secondary value is the one kept.
            for (int x = 0; x < tDef.PrimaryIndicesType.Count; x++)
            {
                if (tDef.PrimaryIndicesType[x].Sequence < NumOfIDsInLookUpChunk)
                {
                    lutIDs[tDef.PrimaryIndicesType[x].Sequence] = primaryIdx.IdxValueList[x];
                }
                else
                {
                    // Sequences at or above the LUT width are rebased into the CDFT row; with 2
                    // LUT IDs, Sequence 4 lands at cdftIDs[2].
                    cdftIDs[tDef.PrimaryIndicesType[x].Sequence - NumOfIDsInLookUpChunk] = primaryIdx.IdxValueList[x];
                }
            }

            for (int x = 0; x < tDef.SecondaryIndicesType.Count; x++)
            {
                if (tDef.SecondaryIndicesType[x].Sequence < NumOfIDsInLookUpChunk)
                {
                    lutIDs[tDef.SecondaryIndicesType[x].Sequence] = secIdx.IdxValueList[x];
                }
                else
                {
                    cdftIDs[tDef.SecondaryIndicesType[x].Sequence - NumOfIDsInLookUpChunk] = secIdx.IdxValueList[x];
                }
            }

            lookupIdsData = new IndexIds(lutIDs);
            cdftIdsData = new IndexIds(cdftIDs);
            // The data-pool offset travels separately. It is not part of either ID array, and
            // later becomes the CDOT entry paired with this CDFT row.
            cdotIdData = secIdx.DataOffset;
        }

        /// <summary>
        /// Get type 4 IDs from type 3 Ids.
        /// </summary>
        public override List<uint[]> GetRawIdsFromIndices(TableDefinition tDef, PrimaryIndices primaryIdx, SecondaryIndices secIdx)
        {
            IndexIds lookupIdsData;
            IndexIds cdftIdsData;
            UInt32 cdotIdData;

            GetLookUpIdsFromPrimarySecondaryIndices(tDef, primaryIdx, secIdx, out lookupIdsData, out cdftIdsData, out cdotIdData);

            // The raw row is LUT IDs followed by CDFT IDs, matching the Sequence numbering that
            // GetSecondaryIndicesFromRawIds reads back.
            uint[] rawIds = new uint[lookupIdsData.Ids.Length + cdftIdsData.Ids.Length];

            int pos = 0;
            for (int i = 0; i < lookupIdsData.Ids.Length; i++)
            {
                rawIds[pos] = lookupIdsData.Ids[i];
                pos++;
            }

            for (int i = 0; i < cdftIdsData.Ids.Length; i++)
            {
                rawIds[pos] = cdftIdsData.Ids[i];
                pos++;
            }

            // A common table yields exactly one raw row per primary/secondary pair, wrapped in a
            // one-element list.
            return new List<uint[]>() { rawIds};
        }

        /// <summary>
        /// Get Type 3 IDs from Type 4 ID.
        /// </summary>
        public override void GetSecondaryIndicesFromRawIds(TableDefinition tDef, uint[] rawIds, ref SecondaryIndices secIdx)
        {
            // Because raw rows are the LUT-then-CDFT concatenation, each Sequence indexes rawIds
            // directly, without the LUT/CDFT split used by the other helpers.
            uint[] secondaryIndicesValueList = new uint[tDef.SecondaryIndicesType.Count];

            for (int x = 0; x < tDef.SecondaryIndicesType.Count; x++)
            {
                secondaryIndicesValueList[x] = rawIds[tDef.SecondaryIndicesType[x].Sequence];
            }

            // The result carries only ID values; no data offset is supplied here, unlike in
            // GetSecondaryIndicesFromLutCdft.
            secIdx = new SecondaryIndices(secondaryIndicesValueList);
        }
        

        /// <summary>
        /// Computes the secondary indices from LUT chunk data, CDFT IDs and CDOT data offset.
        /// </summary>
        /// <param name="tDef">Table definition.</param>
        /// <param name="lutChunkData">LUT chunk data.</param>
        /// <param name="cdftIds">CDFT IDs.</param>
        /// <param name="dataOffset">CDOT data offset.</param>
        /// <returns>Secondary indices.</returns>
        protected SecondaryIndices GetSecondaryIndicesFromLutCdft(TableDefinition tDef, LutChunkData lutChunkData, uint[] cdftIds, uint dataOffset)
        {
            uint[] secondaryIndicesValueList = new uint[tDef.SecondaryIndicesType.Count];

            for (int x = 0; x < tDef.SecondaryIndicesType.Count; x++)
            {
                // Same split as the primary case: a Sequence below the LUT ID count reads the LUT,
                // and anything beyond reads the CDFT row.
                if (tDef.SecondaryIndicesType[x].Sequence < lutChunkData.LookupIds.Ids.Length)
                {
                    secondaryIndicesValueList[x] = lutChunkData.LookupIds.Ids[tDef.SecondaryIndicesType[x].Sequence];
                }
                else
                {
                    // With 2 LUT IDs, Sequence 2 reads cdftIds[0]; a Sequence past the end of the
                    // CDFT row throws IndexOutOfRangeException.
                    secondaryIndicesValueList[x] = cdftIds[tDef.SecondaryIndicesType[x].Sequence - lutChunkData.LookupIds.Ids.Length];
                }
            }

            // The CDOT value for this row is attached, so the secondary index keeps the data-pool
            // offset that belongs to it.
            return new SecondaryIndices(secondaryIndicesValueList, dataOffset);
        }

        /// <summary>
        /// One row read from a CDFT block, together with the data-pool offset found at the same
        /// position in the matching CDOT block.
        /// </summary>
        internal struct CdftCdotData
        {
            public uint[] CdftIds;
            public uint CdotOffset;
        }
        /// <summary>
        /// Returns a list of CDFT CDOT IDs for a LUT chunk.
        /// </summary>
        protected IEnumerable<CdftCdotData> GetCdftCdotListForLutChunk(TableDefinition tDef, CommonLutChunkData commonLutChunkData, MemoryMappedViewAccessor cdftAccessor, MemoryMappedViewAccessor cdotAccessor)
        {
            // Both offsets come from the LUT entry and point at the count field that heads each
            // block. As an iterator, none of the reads or checks below run until the caller starts
            // enumerating.
            uint pos_cdft = commonLutChunkData.CdftOffset;
            uint pos_cdot = commonLutChunkData.CdotOffset;

            uint dataOffset = 0;

            // If either accessor is null, the sequence is empty; nothing is yielded and nothing is
            // logged.
            if (cdftAccessor != null && cdotAccessor != null)
            {
                int numOfEntriesInCdft = cdftAccessor.ReadInt32(pos_cdft);
                pos_cdft += sizeof(UInt32);

                int numOfOfEntriesInCdot = cdotAccessor.ReadInt32(pos_cdot);
                pos_cdot += sizeof(UInt32);

                // The i-th CDFT row and the i-th CDOT offset belong together, so differing counts
                // make the pairing unusable, and enumeration stops with nothing yielded.
                if (numOfEntriesInCdft != numOfOfEntriesInCdot)
                {
                    QSMResult.LogError("Mismatch in number of entries of CDFT and CDOT!", QSM_RESULT.ERROR_UNKNOWN);
                    yield break;
                }

                // Lengths are computed in long so a large count cannot overflow; with 3 IDs per
                // row and 5 entries, the CDFT block needs 60 bytes after its count and the CDOT
                // block 20.
                if (numOfEntriesInCdft < 0 ||
                    numOfEntriesInCdft * 4L * NumOfIDsInContentChunk > cdftAccessor.Capacity - pos_cdft ||
                    numOfOfEntriesInCdot * 4L > cdotAccessor.Capacity - pos_cdot)
                {
                    QSMResult.LogError("Number of entries in a chunk: '" + ACDBChunkIds.ConvertChunkIDtoString(this.ContentChunkID) + "' does not match its data length", QSM_RESULT.ERROR_UNKNOWN);
                    // On a failed check the caller's foreach simply ends; the error is only
                    // logged, not thrown.
                    yield break;
                }

                uint[] cdftIds;
                for (int iIterCdft=0; iIterCdft < numOfEntriesInCdft; iIterCdft++)
                {
                    // A fresh array per row is needed because each yielded struct holds a
                    // reference to it; one shared buffer would make every earlier yielded row show
                    // the latest values.
                    cdftIds = new uint[this.NumOfIDsInContentChunk];
                    cdftAccessor.ReadArray<uint>(pos_cdft, cdftIds, 0, NumOfIDsInContentChunk);
                    // Both cursors advance in step: one row of 4 × NumOfIDsInContentChunk bytes in
                    // CDFT, and 4 bytes in CDOT, per entry.
                    pos_cdft += (uint)(4 * NumOfIDsInContentChunk);

                    dataOffset = cdotAccessor.ReadUInt32(pos_cdot);
                    pos_cdot += sizeof(UInt32);

                    CdftCdotData cdftCdotData;
                    cdftCdotData.CdftIds = cdftIds;
                    cdftCdotData.CdotOffset = dataOffset;

                    yield return cdftCdotData;
                }
            }
        }

        /// <summary>
        /// Initialize CDFT from file.
        /// </summary>
        /// <param name="cdftAccessorInfo">Accessor info of the Common Data File (CDFT) chunk.</param>
        /// <returns>Object of CDFT.</returns>
        protected CdftOffsetMap InitializeCdftMap(AccessorInfo cdftAccessorInfo)
        {
            // The whole content chunk is scanned from its start as back-to-back blocks, each a
            // uint count followed by count rows of NumOfIDsInContentChunk IDs.
            uint pos_cdft = 0;
            uint curr_cdft_offset = 0;

            MemoryMappedViewAccessor cdftAccessor = cdftAccessorInfo.MemoryMapViewAccessor;
            uint cdftLen = cdftAccessorInfo.Length;

            // Keys are block start offsets in ascending order, each mapped to the MD5 of that
            // block's rows; hashAndData holds the row bytes themselves, keyed by that hash.
            SortedDictionary<uint, PayloadCount> offsetToPayloadCount = new SortedDictionary<uint, PayloadCount>();
            Dictionary<Guid, byte[]> hashAndData = new Dictionary<Guid, byte[]>();

            while (pos_cdft < cdftLen)
            {
                UInt32 numLutElem = cdftAccessor.ReadUInt32(pos_cdft);
                pos_cdft += 4;

                // A zero count ends the scan, even if bytes remain before cdftLen; the position
                // has already moved past that count.
                if (numLutElem == 0)
                {
                    break;
                }

                // Computed in ulong so a large count cannot overflow. The first test also keeps
                // cdftLen - pos_cdft from wrapping below zero.
                ulong requiredSize = numLutElem * 4UL * (ulong)NumOfIDsInContentChunk; // 4 bytes for each Id
                if (pos_cdft > cdftLen || requiredSize > cdftLen - pos_cdft)
                {
                    QSMResult.LogError("Number of entries in a chunk: '" + ACDBChunkIds.ConvertChunkIDtoString(this.ContentChunkID) + "' does not match its data length", QSM_RESULT.ERROR_UNKNOWN);
                    break;
                }

                // The cast stays in range because requiredSize has just been shown not to exceed
                // the remaining length, which is itself a uint.
                UInt32 lutChunkSize = (UInt32)requiredSize;

                byte[] dataPayload = new byte[lutChunkSize];
                cdftAccessor.ReadArray<byte>(pos_cdft, dataPayload, 0, (int)lutChunkSize);

                pos_cdft = pos_cdft + lutChunkSize;

                // The hash covers the rows only, not the count field; MD5's 16 bytes fill a Guid
                // exactly.
                Guid md5HashValue = new Guid(GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(dataPayload));

                PayloadCount payloadCount = new PayloadCount(md5HashValue, false);

                // The key is the offset of the block's count field, which is what LUT entries
                // store. With 3 IDs per row and a first count of 2, the first block is keyed 0 and
                // the next 4 + 24 = 28.
                offsetToPayloadCount.Add(curr_cdft_offset, payloadCount);

                hashAndData.Add(md5HashValue, dataPayload);

                curr_cdft_offset = pos_cdft;
            }

            // The final position, which lies past the last count read, is passed on as the end of
            // the scanned data.
            CdftOffsetMap cdftObj = new CdftOffsetMap(this.NumOfIDsInContentChunk, offsetToPayloadCount, hashAndData, pos_cdft);
            return cdftObj;
        }

        /// <summary>
        /// Secondary indices are defined by the LUT + CDFT. This function returns the Data Pool chunks
        /// used for Secondary indices. Data Pool chunk checking is independent of this function.
        /// </summary>
        /// <returns>List of chunk IDs.</returns>
        public override List<UInt64> GetChunksForSecondaryIndices()
        {
            // Only the two chunks that hold secondary-index data are listed; the LUT chunk and the
            // data-pool chunk are not included.
            return new List<UInt64>() { ContentChunkID, DataOffsetChunkID };
        }

        /// <summary>
        /// Reads the entire chunk to collate indices in index lists. This functions populates
        /// most of the structures supporting the index list and updates the reference count.
        /// </summary>
        public override void InitTableIndices(TableDefinition tDef, Dictionary<UInt64, AccessorInfo> accessorMap, List<OffsetMap> offsetMap, DataPoolChunk dataPoolChunk, ref Dictionary<PrimaryIndices, List<SecondaryIndices>> indexList)
        {
            int pos_lookup = 0;

            AccessorInfo lookupAccessorInfo = accessorMap[LookupChunkID];
            AccessorInfo contentAccessorInfo = accessorMap[ContentChunkID];
            // Indexing the map throws KeyNotFoundException if any of the three chunk IDs is
            // absent.
            AccessorInfo dataoffsetAccessorInfo = accessorMap[dataOffsetChunkID];

            MemoryMappedViewAccessor lookupAccessor = lookupAccessorInfo.MemoryMapViewAccessor;
            uint lutLen = lookupAccessorInfo.Length;

            MemoryMappedViewAccessor contentAccessor = contentAccessorInfo.MemoryMapViewAccessor;

            MemoryMappedViewAccessor dataoffsetAccessor = dataoffsetAccessorInfo.MemoryMapViewAccessor;

            // The CDFT and CDOT maps are found by type; the list must already hold both, as
            // InitializeOffsetsMap adds them.
            CdftOffsetMap cdftObj = (CdftOffsetMap)offsetMap.Find(x => { return x.Type == OFFSET_TYPE.CDFT; });
            CdotOffsetMap cdotObj = (CdotOffsetMap)offsetMap.Find(x => { return x.Type == OFFSET_TYPE.CDOT; });


            if (lookupAccessor != null)
            {
                Int32 numTotalLutEntries = lookupAccessor.ReadInt32(pos_lookup);

                // The LUT must be a 4-byte count plus count entries of (LUT IDs + 2 offsets) × 4
                // bytes. With 2 LUT IDs and 3 entries that is 48 + 4 = 52 bytes; any other length
                // aborts with nothing added.
                if ((long)numTotalLutEntries * (NumOfIDsInLookUpChunk + 2) * 4 != (lutLen - 4))
                {
                    QSMResult.LogError("Number of entries in a chunk: '" + ACDBChunkIds.ConvertChunkIDtoString(this.LookupChunkID) + "' does not match its data length", QSM_RESULT.ERROR_UNKNOWN);
                    return;
                }

                pos_lookup += sizeof(UInt32);

                // Entries are read until the end of the chunk; the header check above makes the
                // last entry end exactly at lutLen.
                while (pos_lookup < lutLen)
                {
                    CommonLutChunkData lutChunkData = GetLutChunk(lookupAccessor, ref pos_lookup);

                    // Each LUT entry counts one reference to its CDFT block and one to its CDOT
                    // block, whatever the number of rows inside them.
                    cdftObj.UpdateReferenceCount(lutChunkData.CdftOffset);
                    cdotObj.UpdateReferenceCount(lutChunkData.CdotOffset);

                    // Each CDFT row with its CDOT offset forms one table row, and one data-pool
                    // reference is counted per row.
                    foreach(CdftCdotData cdftcdotdata in GetCdftCdotListForLutChunk(tDef, lutChunkData, contentAccessor, dataoffsetAccessor))
                    {
                        uint[] cdftIds = cdftcdotdata.CdftIds;
                        uint dataOffset = cdftcdotdata.CdotOffset;

                        /*Add DATA POOL chunks also to referenced chunks*/
                        dataPoolChunk.UpdateReferenceCount(dataOffset);

                        // Both index sets are built from the same LUT IDs plus CDFT row, differing
                        // only in which Sequences the table definition lists for each.
                        PrimaryIndices primaryIdx = GetPrimaryIndicesFromLutCdft(tDef, lutChunkData, cdftIds);
                        SecondaryIndices secIdx = GetSecondaryIndicesFromLutCdft(tDef, lutChunkData, cdftIds, dataOffset);

                        // Rows sharing a primary index accumulate in one list, in the order they
                        // are read from the chunks.
                        if (indexList.ContainsKey(primaryIdx) == false)
                        {
                            indexList.Add(primaryIdx, new List<SecondaryIndices>());
                        }

                        indexList[primaryIdx].Add(secIdx);
                    }
                }
            }
        }

        /// <summary>
        /// Implementation to reset CDOT.
        /// </summary>
        public override QSM_RESULT ResetCdotData(Dictionary<UInt64, AccessorInfo> memoryMappedAccessors, Dictionary<UInt32, UInt32> oldNewOffsetList, ref Dictionary<UInt64, string> calChunkData)
        {
            // If an earlier step already produced a CDOT temp file for this table, that file is
            // rewritten; otherwise the CDOT chunk of the loaded file is used as the source.
            if (calChunkData.ContainsKey(this.DataOffsetChunkID))
            {
                // The CDOT refers to a data pool identified by offset. Check if such a list of offsets is available in the cal chunk data.
                // If the calchunk data contains the chunk, check if any of the offsets listed there need a change
                string tempcdotfile = calChunkData[this.DataOffsetChunkID];
                FileStream outtempcdotfStream = new FileStream(tempcdotfile, FileMode.Open);

                string tempnewcdotfile = TempFileManager.GetTempFileName("tmp");
                FileStream newtempcdotfStream = new FileStream(tempnewcdotfile, FileMode.Create);
                using (BinaryReader br = new BinaryReader(outtempcdotfStream))
                using (BinaryWriter bw = new BinaryWriter(newtempcdotfStream))
                {
                    int pos = 0;
                    // The CDOT data is a run of blocks, each a uint count followed by that many
                    // data-pool offsets; counts are copied unchanged and only the offsets are
                    // remapped.
                    while (pos < br.BaseStream.Length)
                    {
                        uint numElem = br.ReadUInt32();
                        pos += 4;
                        bw.Write(numElem);
                        for (int i = 0; i < numElem; i++)
                        {
                            uint old = br.ReadUInt32();
                            pos += 4;
                            // Offsets missing from oldNewOffsetList are copied unchanged; with a
                            // mapping of 100 to 40, a block [2, 100, 200] is written as [2, 40,
                            // 200].
                            if (oldNewOffsetList.ContainsKey(old))
                            {
                                bw.Write(oldNewOffsetList[old]);
                            }
                            else
                            {
                                bw.Write(old);
                            }
                        }
                    }
                }

                outtempcdotfStream.Close();
                newtempcdotfStream.Close();

                // Any failure while deleting the old temp file is swallowed, and the new file
                // replaces it in calChunkData either way.
                try
                {
                    if (File.Exists(tempcdotfile))
                    {
                        File.Delete(tempcdotfile);
                    }
                }
                catch
                {
                }

                // Remove then Add swaps the path under the same chunk ID, so later steps see only
                // the remapped file.
                calChunkData.Remove(this.DataOffsetChunkID);
                calChunkData.Add(this.DataOffsetChunkID, tempnewcdotfile);
            }
            else
            {
                // There was no data pool referetence file in the Cal chunks. In such cases, the original loaded ACDB needs to be parsed
                // for the list of data pools referenced. And a new temp file must be created for the CDOT data.
                AccessorInfo cdotInfo = memoryMappedAccessors[this.dataOffsetChunkID];
                MemoryMappedViewAccessor cdotAccessor = cdotInfo.MemoryMapViewAccessor;
                uint cdotLen = cdotInfo.Length;

                // With no mapped CDOT chunk nothing is written, and calChunkData stays without an
                // entry for this chunk, yet success is still returned.
                if (cdotAccessor != null)
                {
                    string newcdotfile = TempFileManager.GetTempFileName("tmp");
                    FileStream newcdotStream = new FileStream(newcdotfile, FileMode.Create);
                    
                    uint pos_cdot = 0;

                    using (BinaryWriter newcdotfWriter = new BinaryWriter(newcdotStream))
                    {
                        // Same block walk as the temp-file branch, reading straight from the
                        // memory-mapped CDOT chunk up to its recorded length.
                        while (pos_cdot < cdotLen)
                        {
                            uint numElem = cdotAccessor.ReadUInt32(pos_cdot);
                            pos_cdot += 4;
                            newcdotfWriter.Write(numElem);
                            for (int i = 0; i < numElem; i++)
                            {
                                uint old = cdotAccessor.ReadUInt32(pos_cdot);
                                pos_cdot += 4;
                                if (oldNewOffsetList.ContainsKey(old))
                                {
                                    newcdotfWriter.Write(oldNewOffsetList[old]);
                                }
                                else
                                {
                                    newcdotfWriter.Write(old);
                                }
                            }
                        }
                    }

                    newcdotStream.Close();
                    // Add is used here rather than a replace, since this branch runs only when
                    // calChunkData lacked this chunk ID.
                    calChunkData.Add(this.DataOffsetChunkID, newcdotfile);
                }

                return QSM_RESULT.SUCCESS;
            }
            return QSM_RESULT.SUCCESS;
        }


        public override QSM_RESULT SaveTableIndices(TableDefinition tDef, Dictionary<PrimaryIndices, List<SecondaryIndices>> indexList, ref Dictionary<ulong, string> calChunkData)
        {
            QSM_RESULT ret = QSM_RESULT.ERROR_UNKNOWN;

            CdftOffsetMap cdftMap = new CdftOffsetMap(this.NumOfIDsInContentChunk);
            CdotOffsetMap cdotMap = new CdotOffsetMap();

            List<CommonLutChunkData> commonLutChunkData = new List<CommonLutChunkData>();

            // The outer key is the LUT ID set, and the inner map sends each CDFT row to its
            // data-pool offset. Both are sorted, so output order is set by IndexIds ordering
            // rather than by input order.
            SortedDictionary<IndexIds, SortedDictionary<IndexIds, UInt32>> secondaryIndices = new SortedDictionary<IndexIds, SortedDictionary<IndexIds, uint>>();

            foreach (PrimaryIndices primaryIdx in indexList.Keys)
            {
                List<SecondaryIndices> secIndicesList = indexList[primaryIdx];

                foreach (SecondaryIndices secIdx in secIndicesList)
                {
                    IndexIds lookupIdsData;
                    IndexIds cdftIdsData;
                    UInt32 cdotIdData;

                    GetLookUpIdsFromPrimarySecondaryIndices(tDef, primaryIdx, secIdx, out lookupIdsData, out cdftIdsData, out cdotIdData);

                    if (secondaryIndices.ContainsKey(lookupIdsData) == false)
                    {
                        secondaryIndices.Add(lookupIdsData, new SortedDictionary<IndexIds, UInt32>() { { cdftIdsData, cdotIdData } });
                    }
                    else
                    {
                        // Two pairs with identical LUT and CDFT IDs make SortedDictionary.Add
                        // throw ArgumentException.
                        secondaryIndices[lookupIdsData].Add(cdftIdsData, cdotIdData);
                    }
                }
            }


            foreach (IndexIds chkIds in secondaryIndices.Keys)
            {
                SortedDictionary<IndexIds, UInt32> l1 = secondaryIndices[chkIds];

                // Keys and values of one SortedDictionary enumerate in the same order, so the i-th
                // CDFT row lines up with the i-th CDOT offset, as GetCdftCdotListForLutChunk
                // expects when reading.
                List<IndexIds> l2 = new List<IndexIds>(l1.Keys);
                List<UInt32> l3 = new List<UInt32>(l1.Values);

                byte[] cdftIdsList = CdftOffsetMap.GetRawData(l2);
                byte[] cdotDataOffsetList = CdotOffsetMap.GetRawData(l3);

                // Each LUT key becomes one CDFT block and one CDOT block; the maps' Add calls
                // return the offsets at which those blocks sit in their chunks.
                UInt32 cdftOffset = cdftMap.Add(cdftIdsList);
                UInt32 cdotOffset = cdotMap.Add(cdotDataOffsetList);

                // One LUT entry per distinct LUT key, holding the two offsets just returned.
                CommonLutChunkData lutchunkdata = new CommonLutChunkData(chkIds, cdftOffset, cdotOffset);
                commonLutChunkData.Add(lutchunkdata);
            }

            /***** Write the temporary CDOT file data *****/
            string commondataoffsetFile = TempFileManager.GetTempFileName("tmp");

            /***** Write the temporary CDFT file data *****/
            string commoncontentFile = TempFileManager.GetTempFileName("tmp");

            /***** Write the temporary file containing LOOKUP Table data *****/
            string commonlutFile = TempFileManager.GetTempFileName("tmp");

            cdftMap.WriteRawData(commoncontentFile, false);
            // Each file path is stored under its chunk ID with Add, which throws if calChunkData
            // already holds that ID.
            calChunkData.Add(ContentChunkID, commoncontentFile);

            cdotMap.WriteRawData(commondataoffsetFile, false);
            calChunkData.Add(DataOffsetChunkID, commondataoffsetFile);

            using (FileStream lutfileStream = new FileStream(commonlutFile, FileMode.Create))
            using (BinaryWriter lutfileWriter = new BinaryWriter(lutfileStream))
            {
                // The LUT file mirrors what InitTableIndices reads: an entry count, then for each
                // entry the LUT IDs, the CDFT offset and the CDOT offset.
                int num_elements = commonLutChunkData.Count;
                lutfileWriter.Write(num_elements);

                foreach (CommonLutChunkData data in commonLutChunkData)
                {
                    lutfileWriter.Write(data.LookupIds.RawData);
                    lutfileWriter.Write(data.CdftOffset);
                    lutfileWriter.Write(data.CdotOffset);
                }
                lutfileStream.Close();
                calChunkData.Add(LookupChunkID, commonlutFile);

                return QSM_RESULT.SUCCESS;
            }
        }

        /// <summary>
        /// SaveUpdatedTableIndices() saves the updated tables. 
        /// There are 3 kinds of table updates: 
        /// 1) Add a new LUT entry
        /// 2) LUT entry already exists; LUT entry is modified with new calibration
        /// 3) LUT entry already exists; LUT entry is unmodified
        /// </summary>
        public override QSM_RESULT SaveUpdatedTableIndices(TableDefinition tDef, List<OffsetMap> offsetMap, Dictionary<UInt64, AccessorInfo> accessorMap, Dictionary<PrimaryIndices, SavePayload> updatedCalDataMap, ref Dictionary<ulong, string> calChunkData)
        {
            QSM_RESULT ret = QSM_RESULT.ERROR_UNKNOWN;
            int pos_lookup = 0;

            AccessorInfo lookupAccessorInfo = accessorMap[LookupChunkID];

            AccessorInfo contentAccessorInfo = accessorMap[ContentChunkID];

            AccessorInfo dataoffsetAccessorInfo = accessorMap[dataOffsetChunkID];

            MemoryMappedViewAccessor lookupAccessor = lookupAccessorInfo.MemoryMapViewAccessor;
            uint lutLen = lookupAccessorInfo.Length;

            // These are the maps loaded for the current file. New blocks are added to them, so
            // offsets for old and new data share one address space.
            CdftOffsetMap cdftObj = (CdftOffsetMap)offsetMap.Find(x => { return x.Type == OFFSET_TYPE.CDFT; });
            CdotOffsetMap cdotObj = (CdotOffsetMap)offsetMap.Find(x => { return x.Type == OFFSET_TYPE.CDOT; });

            // All three collections sort by PrimaryIndicesComparer, so new entries can be merged
            // into the original LUT in primary-index order.
            SortedDictionary<PrimaryIndices, List<CommonLutChunkData>> newCalaibrationData = new SortedDictionary<PrimaryIndices, List<CommonLutChunkData>>(new PrimaryIndicesComparer());
            SortedDictionary<PrimaryIndices, List<CommonLutChunkData>> unmodifiedCalibrationData = new SortedDictionary<PrimaryIndices, List<CommonLutChunkData>>(new PrimaryIndicesComparer());
            SortedDictionary<PrimaryIndices, List<CommonLutChunkData>> modifiedCalibrationData = new SortedDictionary<PrimaryIndices, List<CommonLutChunkData>>(new PrimaryIndicesComparer());

            foreach (PrimaryIndices primaryIndices in updatedCalDataMap.Keys)
            {
                List<CommonLutChunkData> commonLutChunkDataPerIndex = new List<CommonLutChunkData>();

                // Regrouping happens per primary index, so LUT keys from different primary indices
                // are never merged into one block.
                SortedDictionary<IndexIds, SortedDictionary<IndexIds, UInt32>> secondaryIndices = new SortedDictionary<IndexIds, SortedDictionary<IndexIds, uint>>();

                MODIFIED_TYPE modifiedtype = updatedCalDataMap[primaryIndices].ModifiedType;

                List<SecondaryIndices> updatedDataList = updatedCalDataMap[primaryIndices].UpdatedDataList;
                List<LutChunkData> origLutChunkData = updatedCalDataMap[primaryIndices].OrigLutData;

                foreach (SecondaryIndices secIndices in updatedDataList)
                {
                    IndexIds lookupIdsData;
                    IndexIds cdftIdsData;
                    UInt32 cdotIdData;

                    GetLookUpIdsFromPrimarySecondaryIndices(tDef, primaryIndices, secIndices, out lookupIdsData, out cdftIdsData, out cdotIdData);

                    if (secondaryIndices.ContainsKey(lookupIdsData) == false)
                    {
                        secondaryIndices.Add(lookupIdsData, new SortedDictionary<IndexIds, UInt32>() { { cdftIdsData, cdotIdData } });
                    }
                    else
                    {
                        secondaryIndices[lookupIdsData].Add(cdftIdsData, cdotIdData);
                    }
                }

                /// Decrement the old reference counts if it is a modified or edited case
                // Looks like this doesn't depend on tDef.
                if (modifiedtype == MODIFIED_TYPE.EDIT_PROPERTIES || modifiedtype == MODIFIED_TYPE.EDIT_DATA)
                {
                    // For edits, the blocks of the original LUT entries lose one reference each,
                    // balancing the single reference each LUT entry added at load.
                    foreach (LutChunkData lutChunkData in origLutChunkData)
                    {
                        // The cast throws InvalidCastException if an original entry is not
                        // CommonLutChunkData.
                        CommonLutChunkData commonLutChunkData = (CommonLutChunkData)lutChunkData;
                        cdftObj.ReduceReferenceCount(commonLutChunkData.CdftOffset);
                        cdotObj.ReduceReferenceCount(commonLutChunkData.CdotOffset);
                    }
                }

                // Add all the indices to the in-memory Content chunk and data offset chunk.
                foreach (IndexIds chkIds in secondaryIndices.Keys)
                {
                    SortedDictionary<IndexIds, UInt32> l1 = secondaryIndices[chkIds];

                    List<IndexIds> l2 = new List<IndexIds>(l1.Keys);
                    List<UInt32> l3 = new List<UInt32>(l1.Values);

                    byte[] cdftIdsList = CdftOffsetMap.GetRawData(l2);
                    byte[] cdotDataOffsetList = CdotOffsetMap.GetRawData(l3);

                    // New blocks go into the shared maps. OptimizeData may later move these
                    // offsets, which is why every offset written below is looked up in the
                    // old-to-new maps first.
                    UInt32 cdftOffset = cdftObj.Add(cdftIdsList);
                    UInt32 cdotOffset = cdotObj.Add(cdotDataOffsetList);

                    CommonLutChunkData lutchunkdata = new CommonLutChunkData(chkIds, cdftOffset, cdotOffset);
                    commonLutChunkDataPerIndex.Add(lutchunkdata);
                }

                // ADD_DATA groups are inserted by primary order, and EDIT_PROPERTIES groups
                // replace the original group. Every other type, EDIT_DATA included, is matched
                // entry by entry against the original LUT.
                if (modifiedtype == MODIFIED_TYPE.ADD_DATA)
                {
                    newCalaibrationData.Add(primaryIndices, commonLutChunkDataPerIndex);
                }
                else if (modifiedtype == MODIFIED_TYPE.EDIT_PROPERTIES)
                {
                    modifiedCalibrationData.Add(primaryIndices, commonLutChunkDataPerIndex);
                }
                else
                {
                    unmodifiedCalibrationData.Add(primaryIndices, commonLutChunkDataPerIndex);
                }
            }

            // OptimizeData returns old-to-new offset pairs. It runs after all blocks are added and
            // before any LUT entry is written, since the LUT must store the final offsets.
            Dictionary<UInt32, UInt32> cdftOldNewOffsetMap = cdftObj.OptimizeData(false, false);
            Dictionary<UInt32, UInt32> cdotOldNewOffsetMap = cdotObj.OptimizeData(false, false);

            /***** Write the temporary CDOT file data*****/
            string commondataoffsetFile = TempFileManager.GetTempFileName("tmp");

            /***** Write the temporary CDFT file data*****/
            string commoncontentFile = TempFileManager.GetTempFileName("tmp");

            /***** Write the temporary LUT file data*****/
            string commonlutFile = TempFileManager.GetTempFileName("tmp");

            cdftObj.WriteRawData(commoncontentFile, false);
            cdotObj.WriteRawData(commondataoffsetFile, false);

            calChunkData.Add(ContentChunkID, commoncontentFile);
            calChunkData.Add(DataOffsetChunkID, commondataoffsetFile);

            // With no LUT accessor there are no original entries to walk, so only ADD_DATA groups
            // are written; modified and unmodified groups have nothing to attach to and are not
            // written.
            if (lookupAccessor == null) // This arises in cases where we remove all indices of a table
            {
                FileStream lutfileStream = new FileStream(commonlutFile, FileMode.Create);
                using (BinaryWriter lutfileWriter = new BinaryWriter(lutfileStream))
                {
                    int num_elements = 0;

                    // A placeholder count is written first and overwritten once the entries have
                    // been counted.
                    lutfileWriter.Write(num_elements);

                    foreach (PrimaryIndices primaryIndices in newCalaibrationData.Keys)
                    {
                        foreach (CommonLutChunkData data in newCalaibrationData[primaryIndices])
                        {
                            lutfileWriter.Write(data.LookupIds.RawData);

                            if (cdftOldNewOffsetMap.ContainsKey(data.CdftOffset))
                                lutfileWriter.Write(cdftOldNewOffsetMap[data.CdftOffset]);
                            else
                                lutfileWriter.Write(data.CdftOffset);

                            if (cdotOldNewOffsetMap.ContainsKey(data.CdotOffset))
                                lutfileWriter.Write(cdotOldNewOffsetMap[data.CdotOffset]);
                            else
                                lutfileWriter.Write(data.CdotOffset);

                            num_elements++;
                        }
                    }

                    // Seek back to the start to replace the placeholder; with two new groups of
                    // one entry each, this writes 2.
                    lutfileWriter.Seek(0, SeekOrigin.Begin);
                    lutfileWriter.Write(num_elements);
                }

                lutfileStream.Close();
                calChunkData.Add(LookupChunkID, commonlutFile);
                ret = QSM_RESULT.SUCCESS;
                return ret;
            }
            else
            {
                Dictionary<PrimaryIndices, bool> writtenModifiedData = new Dictionary<PrimaryIndices, bool>();

                FileStream lutfileStream = new FileStream(commonlutFile, FileMode.Create);
                using (BinaryWriter lutfileWriter = new BinaryWriter(lutfileStream))
                {
                    int numTotalLutEntries = lookupAccessor.ReadInt32(pos_lookup);

                    // Same header rule as at load: a 4-byte count plus count × (LUT IDs + 2) × 4
                    // bytes. A mismatch returns ERROR_UNKNOWN with no LUT path recorded.
                    if ((long)numTotalLutEntries * (NumOfIDsInLookUpChunk + 2) * 4 != (lutLen - 4))
                    {
                        QSMResult.LogError("Number of entries in a chunk: '" + ACDBChunkIds.ConvertChunkIDtoString(this.LookupChunkID) + "' does not match its data length", QSM_RESULT.ERROR_UNKNOWN);
                        return ret;
                    }

                    int num_elements = 0;

                    // The original count serves only as a placeholder; the real total is written
                    // at the end.
                    lutfileWriter.Write(numTotalLutEntries);

                    pos_lookup += sizeof(UInt32);

                    while (pos_lookup < lutLen)
                    {
                        CommonLutChunkData lutChunkData = GetLutChunk(lookupAccessor, ref pos_lookup);
                        // Primary indices of an original entry come from its LUT IDs alone,
                        // through the base-class helper.
                        PrimaryIndices primaryIdxOrig = GetPrimaryIndicesFromLut(tDef, lutChunkData);


                        /// 1) check entries that should be added before original
                        /// 2) check entries that should replace original (modified or unmodified), remove primary index from further search
                        /// 3) check entries that should be added after original.

                        /// 1)
                        List<PrimaryIndices> removeFromNewCalData = new List<PrimaryIndices>();
                        // New groups are visited in ascending primary order, and every one that
                        // sorts before this original entry is written now. With original primaries
                        // 1 and 3 and new ones 2 and 5, 2 goes before 3, and 5 goes after the
                        // loop.
                        foreach (PrimaryIndices primaryIndices in newCalaibrationData.Keys)
                        {
                            if (primaryIndices < primaryIdxOrig)
                            {
                                foreach (CommonLutChunkData data in newCalaibrationData[primaryIndices])
                                {
                                    lutfileWriter.Write(data.LookupIds.RawData);

                                    if (cdftOldNewOffsetMap.ContainsKey(data.CdftOffset))
                                        lutfileWriter.Write(cdftOldNewOffsetMap[data.CdftOffset]);
                                    else
                                        lutfileWriter.Write(data.CdftOffset);

                                    if (cdotOldNewOffsetMap.ContainsKey(data.CdotOffset))
                                        lutfileWriter.Write(cdotOldNewOffsetMap[data.CdotOffset]);
                                    else
                                        lutfileWriter.Write(data.CdotOffset);
                                    num_elements++;
                                }
                                // the item was added to LUT, so can be removed from further search of items to add
                                removeFromNewCalData.Add(primaryIndices);
                            }
                        }

                        /// remove items that were already added to LUT
                        foreach (PrimaryIndices primaryIndices in removeFromNewCalData)
                        {
                            // Removal is deferred to this loop because changing
                            // newCalaibrationData while enumerating it would throw.
                            newCalaibrationData.Remove(primaryIndices);
                        }

                        /// 2)
                        if (modifiedCalibrationData.ContainsKey(primaryIdxOrig))
                        {
                            // The whole edited group is written once, at the first original entry
                            // with this primary index; later original entries with the same index
                            // fall through and are dropped.
                            if (!writtenModifiedData.ContainsKey(primaryIdxOrig))
                            {
                                // item to edit was not added to LUT already
                                foreach (CommonLutChunkData data in modifiedCalibrationData[primaryIdxOrig])
                                {
                                    lutfileWriter.Write(data.LookupIds.RawData);

                                    if (cdftOldNewOffsetMap.ContainsKey(data.CdftOffset))
                                        lutfileWriter.Write(cdftOldNewOffsetMap[data.CdftOffset]);
                                    else
                                        lutfileWriter.Write(data.CdftOffset);

                                    if (cdotOldNewOffsetMap.ContainsKey(data.CdotOffset))
                                        lutfileWriter.Write(cdotOldNewOffsetMap[data.CdotOffset]);
                                    else
                                        lutfileWriter.Write(data.CdotOffset);
                                    num_elements++;
                                }
                                // the edited item was written to LUT, so it is not written again for further original entries
                                writtenModifiedData.Add(primaryIdxOrig, true);
                            }
                        }
                        else if (unmodifiedCalibrationData.ContainsKey(primaryIdxOrig))
                        {
                            // For unmodified groups, only the updated entry whose LookupIds equal
                            // this original entry's is written; if none matches, the original
                            // entry is left out.
                            List<CommonLutChunkData> lutData = unmodifiedCalibrationData[primaryIdxOrig];
                            CommonLutChunkData data = lutData.Find(x => { return x.LookupIds == lutChunkData.LookupIds; });
                            if (data != null)
                            {
                                lutfileWriter.Write(data.LookupIds.RawData);

                                if (cdftOldNewOffsetMap.ContainsKey(data.CdftOffset))
                                    lutfileWriter.Write(cdftOldNewOffsetMap[data.CdftOffset]);
                                else
                                    lutfileWriter.Write(data.CdftOffset);

                                if (cdotOldNewOffsetMap.ContainsKey(data.CdotOffset))
                                    lutfileWriter.Write(cdotOldNewOffsetMap[data.CdotOffset]);
                                else
                                    lutfileWriter.Write(data.CdotOffset);
                                num_elements++;
                            }
                        }
                        else
                        {
                            // Entries with no update are copied with their offsets translated,
                            // since optimization may have moved their blocks.
                            lutfileWriter.Write(lutChunkData.LookupIds.RawData);

                            if (cdftOldNewOffsetMap.ContainsKey(lutChunkData.CdftOffset))
                                lutfileWriter.Write(cdftOldNewOffsetMap[lutChunkData.CdftOffset]);
                            else
                                lutfileWriter.Write(lutChunkData.CdftOffset);

                            if (cdotOldNewOffsetMap.ContainsKey(lutChunkData.CdotOffset))
                                lutfileWriter.Write(cdotOldNewOffsetMap[lutChunkData.CdotOffset]);
                            else
                                lutfileWriter.Write(lutChunkData.CdotOffset);
                            num_elements++;
                        }
                    }

                    /// remaining items to be added 3)
                    foreach (PrimaryIndices primaryIndices in newCalaibrationData.Keys)
                    {
                        // New groups that sort after every original entry are appended here, in
                        // primary order.
                        foreach (CommonLutChunkData data in newCalaibrationData[primaryIndices])
                        {
                            lutfileWriter.Write(data.LookupIds.RawData);

                            if (cdftOldNewOffsetMap.ContainsKey(data.CdftOffset))
                                lutfileWriter.Write(cdftOldNewOffsetMap[data.CdftOffset]);
                            else
                                lutfileWriter.Write(data.CdftOffset);

                            if (cdotOldNewOffsetMap.ContainsKey(data.CdotOffset))
                                lutfileWriter.Write(cdotOldNewOffsetMap[data.CdotOffset]);
                            else
                                lutfileWriter.Write(data.CdotOffset);
                            num_elements++;
                        }
                    }

                    // Write actual number of entries to the beginning of the file
                    lutfileWriter.Seek(0, SeekOrigin.Begin);
                    // The header now holds the number of entries actually written, which differs
                    // from the original when entries were added, merged or dropped.
                    lutfileWriter.Write(num_elements);
                }


                lutfileStream.Close();
                calChunkData.Add(LookupChunkID, commonlutFile);

                ret = QSM_RESULT.SUCCESS;
                return ret;
            }
        }
        
        /// <summary>
        /// Initialize primary indices of COMMON type ACDB.
        /// </summary>
        /// <param name="tDef">Table definition.</param>
        /// <param name="accessorMap">Dictionary of chunk ID to accessor information of ACDB.</param>
        /// <param name="offsetMap">OffsetMap of CDFT and CDOT.</param>
        /// <param name="dataPoolChunk">Data Pool chunk.</param>
        /// <param name="primaryIndexList">Dictionary of PrimaryIndices to list of LUT chunk data.</param>
        public override void InitPrimaryIndices(TableDefinition tDef, Dictionary<UInt64, AccessorInfo> accessorMap, List<OffsetMap> offsetMap, DataPoolChunk dataPoolChunk, ref Dictionary<PrimaryIndices, List<LutChunkData>> primaryIndexList)
        {
            // This per-LUT path is refused for tables that need a full parse; the error is logged
            // and nothing is added.
            if (ShouldParseCompleteTable(tDef))
            {
                QSMResult.LogError("Unknown error: ShouldParseCompleteTable() is true for table ID: " + tDef.TableID, QSM_RESULT.ERROR_UNKNOWN);
                return;
            }

            int pos_lookup = 0;

            AccessorInfo lookupAccessorInfo = accessorMap[LookupChunkID];
            AccessorInfo dataoffsetAccessorInfo = accessorMap[dataOffsetChunkID];

            MemoryMappedViewAccessor lookupAccessor = lookupAccessorInfo.MemoryMapViewAccessor;
            uint lutLen = lookupAccessorInfo.Length;

            MemoryMappedViewAccessor dataoffsetAccessor = dataoffsetAccessorInfo.MemoryMapViewAccessor;

            CdftOffsetMap cdftObj = (CdftOffsetMap)offsetMap.Find(x => { return x.Type == OFFSET_TYPE.CDFT; });
            CdotOffsetMap cdotObj = (CdotOffsetMap)offsetMap.Find(x => { return x.Type == OFFSET_TYPE.CDOT; });

            // A null LUT accessor leaves primaryIndexList untouched.
            if (lookupAccessor != null)
            {
                Int32 numTotalLutEntries = lookupAccessor.ReadInt32(pos_lookup);

                // Same length rule as elsewhere: a 4-byte count plus count × (LUT IDs + 2) × 4
                // bytes.
                if ((long)numTotalLutEntries * (NumOfIDsInLookUpChunk + 2) * 4 != (lutLen - 4))
                {
                    QSMResult.LogError("Number of entries in a chunk: '" + ACDBChunkIds.ConvertChunkIDtoString(this.LookupChunkID) + "' does not match its data length", QSM_RESULT.ERROR_UNKNOWN);
                    return;
                }

                pos_lookup += sizeof(UInt32);

                while (pos_lookup < lutLen)
                {
                    CommonLutChunkData commonLutChunkData = GetLutChunk(lookupAccessor, ref pos_lookup);

                    // Primary indices here come from LUT IDs alone, so the CDFT rows are not read
                    // at this stage; InitSecondaryIndices reads them for a given list of LUT
                    // entries.
                    PrimaryIndices primaryIdx = GetPrimaryIndicesFromLut(tDef, commonLutChunkData);

                    if (primaryIndexList.ContainsKey(primaryIdx) == false)
                    {
                        primaryIndexList.Add(primaryIdx, new List<LutChunkData>());
                    }

                    // The LUT entry itself is stored so its offsets can be followed later without
                    // rereading the LUT chunk.
                    primaryIndexList[primaryIdx].Add(commonLutChunkData);

                    cdftObj.UpdateReferenceCount(commonLutChunkData.CdftOffset);
                    cdotObj.UpdateReferenceCount(commonLutChunkData.CdotOffset);

                    // Data-pool references are counted by walking the CDOT block directly: a count
                    // followed by that many uint offsets.
                    uint pos_cdot = commonLutChunkData.CdotOffset;

                    UInt32 dpCount = dataoffsetAccessor.ReadUInt32(pos_cdot);
                    pos_cdot += 4;

                    // An empty CDOT block adds no data-pool references, and processing moves to
                    // the next LUT entry.
                    if (dpCount == 0)
                    {
                        continue;
                    }

                    uint cdotLen = dataoffsetAccessorInfo.Length;
                    // Checked in ulong so a large count cannot overflow. A failure here stops the
                    // whole initialization, leaving the entries added so far in place.
                    if (pos_cdot > cdotLen || dpCount * 4UL > cdotLen - pos_cdot)
                    {
                        QSMResult.LogError("Number of entries in a chunk: '" + ACDBChunkIds.ConvertChunkIDtoString(this.DataOffsetChunkID) + "' does not match its data length", QSM_RESULT.ERROR_UNKNOWN);
                        return;
                    }

                    UInt32 dpCountSize = dpCount * 4;

                    byte[] dataOffsets = new byte[dpCountSize];
                    // The block is read as bytes in one call and split below into uint offsets, 4
                    // bytes each.
                    dataoffsetAccessor.ReadArray<byte>(pos_cdot, dataOffsets, 0, (int)dpCountSize);
                    pos_cdot += dpCountSize;

                    int pos = 0;
                    while (pos < dataOffsets.Length)
                    {
                        UInt32 offset = System.BitConverter.ToUInt32(dataOffsets, pos);
                        pos += 4;

                        dataPoolChunk.UpdateReferenceCount(offset);
                    }
                }
            }
        }

        /// <summary>
        /// Initialize secieal indices of common type ACDB.
        /// </summary>
        /// <param name="tDef">Table definition.</param>
        /// <param name="accessorMap">Dictionary of chunk ID to accessor information.</param>
        /// <param name="lutChunkDataList">List of LUT chunk data for this table.</param>
        /// <param name="secIndexList">List of SecondaryIndices.</param>
        public override void InitSecondaryIndices(TableDefinition tDef, Dictionary<ulong, AccessorInfo> accessorMap, List<LutChunkData> lutChunkDataList, ref List<SecondaryIndices> secIndexList)
        {
            AccessorInfo contentAccessorInfo = accessorMap[ContentChunkID];
            AccessorInfo dataoffsetAccessorInfo = accessorMap[dataOffsetChunkID];

            MemoryMappedViewAccessor contentAccessor = contentAccessorInfo.MemoryMapViewAccessor;
            MemoryMappedViewAccessor dataoffsetAccessor = dataoffsetAccessorInfo.MemoryMapViewAccessor;

            foreach (LutChunkData lutChunkData in lutChunkDataList)
            {
                // Entries must be CommonLutChunkData, as InitPrimaryIndices produces; the cast
                // throws otherwise.
                CommonLutChunkData commonLutChunkData = (CommonLutChunkData)lutChunkData;

                // Each yielded CDFT row becomes one secondary index carrying its CDOT data offset;
                // a block that fails its checks contributes nothing.
                foreach(CdftCdotData cdftcdotdata in GetCdftCdotListForLutChunk(tDef, commonLutChunkData, contentAccessor, dataoffsetAccessor))
                {
                    uint[] cdftIds = cdftcdotdata.CdftIds;
                    uint dataOffset = cdftcdotdata.CdotOffset;

                    SecondaryIndices secIdx = GetSecondaryIndicesFromLutCdft(tDef, lutChunkData, cdftIds, dataOffset);

                    secIndexList.Add(secIdx);
                }
            }
        }

        /// <summary>
        /// InitializeOffsetsMap() initializes the offsets map for data according to ACDB specification.
        /// These values are initialized for COMMON ACDB files, as per specification.
        /// Two OffsetMap objects are initialized: CDFT and CDOT. 
        /// </summary>
        public override void InitializeOffsetsMap(Dictionary<UInt64, AccessorInfo> accessorMap, ref List<OffsetMap> offsetsMapList)
        {
            AccessorInfo cdftAccessorInfo = accessorMap[ContentChunkID];
            // The CDFT map is built by scanning the whole content chunk and hashing each of its
            // blocks.
            CdftOffsetMap cdftObj = InitializeCdftMap(cdftAccessorInfo);

            AccessorInfo cdotAccessorInfo = accessorMap[DataOffsetChunkID];
            CdotOffsetMap cdotObj = InitializeCdotMap(cdotAccessorInfo);

            // Both maps are appended, CDFT first then CDOT; the methods here find them by Type,
            // not by position.
            offsetsMapList.Add(cdftObj);
            offsetsMapList.Add(cdotObj);
        }
    }
}
