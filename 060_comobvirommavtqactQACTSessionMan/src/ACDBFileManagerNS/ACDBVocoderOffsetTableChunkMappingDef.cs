/*
 * Translates between a vocoder offset table's binary chunks and the primary and secondary index
 * values used to edit it, and rebuilds those chunks on save. A lookup entry holds lookup IDs plus
 * one offset into the OFST chunk and one into the CVD chunk. The OFST record at that offset lists
 * pairs of content-chunk and data-offset-chunk offsets, matched by position to the CVD ID
 * combinations in the CVD record. InitializeOffsetsMap reads the four secondary chunks into hashed
 * offset maps, which InitPrimaryIndices and SaveUpdatedVocoderTableIndices later find by type in
 * the list it filled, so it must run before them. Usecase IDs are resolved to CVD combinations and
 * back through VocoderLib, with DynamicVocoderLib as the fallback, and a dictionary keyed by the
 * first content ID carries each entry's direction and module type between these calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using ResourcesLibrary;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    /// <summary>
    /// Chunk mapping for the VOCODER_OFFSET profile; fields such as lookupChunkID,
    /// numOfIDsInLookUpChunk, numOfIDsInTbl and numOfRawIDsInTbl are assigned in the constructor
    /// but declared in the base class. Two layouts of one row exist here: the index layout orders
    /// IDs as lookup, usecase, content, while the raw layout stored in the chunks orders them as
    /// lookup, CVD combination, content, and most methods convert between them by sequence
    /// position.
    /// </summary>
    class ACDBVocoderOffsetTableChunkMappingDef : ACDBTableChunkMappingDef
    {
        #region Members

        /// <summary>
        /// Number of uint IDs per content (CDFT) entry; content records are read as count times
        /// this many IDs, and the first of these IDs keys the vocoder module type map.
        /// </summary>
        private int numOfIDsInContentChunk;
        /// <summary>
        /// Number of uint IDs in one CVD combination; it sizes each element of a CVD record and the
        /// middle section of a raw ID array.
        /// </summary>
        private int numOfIDsInCvdChunk;
        /// <summary>
        /// Number of usecase IDs occupying the sequence positions between the lookup IDs and the
        /// content IDs in the index layout.
        /// </summary>
        private int numOfIDsInUsecase;

        /// <summary>
        /// Chunk IDs of the four secondary chunks; each is the key used to find that chunk's
        /// accessor in accessor maps and its temp file path in calChunkData.
        /// </summary>
        private ulong ofstChunkID;
        private ulong contentChunkID;
        private ulong dataOffsetChunkID;
        private ulong cvdOffsetChunkID;

        /// <summary>
        /// One resolved row of a lookup entry: the usecase IDs found for a CVD combination, the
        /// content IDs paired with it, and the data-offset record value that goes with those
        /// content IDs.
        /// </summary>
        internal struct UseCaseCdftCdotData
        {
            public uint[] UseCaseIds;
            public uint[] CdftIds;
            /// <summary>
            /// Value read from the data-offset chunk for this content entry; it becomes the
            /// DataOffset of the SecondaryIndices built from this row.
            /// </summary>
            public uint CdotOffset;
        }

        #endregion

        #region Properties

        public int NumOfIDsInContentChunk 
        {
            get { return numOfIDsInContentChunk; }
        }

        public int NumOfIDsInCvdChunk
        {
            get { return numOfIDsInCvdChunk; }
        }

        public int NumOfIDsInUsecase
        {
            get { return numOfIDsInUsecase; }
        }

        public ulong OFSTChunkID
        {
            get { return ofstChunkID; }
        }

        public ulong ContentChunkID
        {
            get { return contentChunkID; }
        }

        public ulong DataOffsetChunkID
        {
            get { return dataOffsetChunkID; }
        }

        public ulong CVDOffsetChunkID
        {
            get { return cvdOffsetChunkID; }
        }

        #endregion

        /// <summary>
        /// Stores the per-chunk ID counts and chunk IDs, then derives two table widths:
        /// numOfIDsInTbl counts the index layout (lookup + usecase + content) and numOfRawIDsInTbl
        /// counts the raw layout (lookup + CVD + content). With 2 lookup, 8 CVD, 5 usecase and 1
        /// content IDs, these come to 8 and 11.
        /// </summary>
        public ACDBVocoderOffsetTableChunkMappingDef(int numOfIDsInLookUpChunk1, int numofIDsInCvdChunk1, int numofIDsInUsecase1, int numOfIDsInContentChunk1, ulong lookupChunkID1, ulong ofstChunkID1, ulong contentChunkID1, ulong dataOffsetChunkID1, ulong cvdOffsetChunkID1, uint tblID1)
            : base(tblID1, MapProfileType.VOCODER_OFFSET)
        {
            numOfIDsInLookUpChunk = numOfIDsInLookUpChunk1;
            numOfIDsInCvdChunk = numofIDsInCvdChunk1;
            numOfIDsInContentChunk = numOfIDsInContentChunk1;
            numOfIDsInUsecase = numofIDsInUsecase1;

            lookupChunkID = lookupChunkID1;
            ofstChunkID = ofstChunkID1;
            contentChunkID = contentChunkID1;
            dataOffsetChunkID = dataOffsetChunkID1;
            cvdOffsetChunkID = cvdOffsetChunkID1;

            numOfIDsInTbl = numOfIDsInLookUpChunk1 + numofIDsInUsecase1 + numOfIDsInContentChunk1;
            numOfRawIDsInTbl = numOfIDsInLookUpChunk1 + numofIDsInCvdChunk1 + numOfIDsInContentChunk1;
        }

        #region Base Class Overrides

        /// <summary>
        /// Lists the chunks this table keeps besides the lookup chunk, in OFST, content,
        /// data-offset, CVD order.
        /// </summary>
        public override List<ulong> GetChunksForSecondaryIndices()
        {
            return new List<ulong>() { OFSTChunkID, ContentChunkID, DataOffsetChunkID, CVDOffsetChunkID };
        }

        /// <summary>
        /// Reads one lookup entry at pos_lookup: NumOfIDsInLookUpChunk uint IDs, then the OFST
        /// offset, then the CVD offset, and advances the position past it. With 3 lookup IDs an
        /// entry takes (3 + 2) * 4 = 20 bytes, which is the same per-entry size the lookup chunk
        /// length checks use.
        /// </summary>
        private VocoderLutChunkData GetLutChunk(MemoryMappedViewAccessor accessor, ref int pos_lookup)
        {
            uint[] lookupIds = new uint[NumOfIDsInLookUpChunk];
            accessor.ReadArray<uint>(pos_lookup, lookupIds, 0, NumOfIDsInLookUpChunk);
            pos_lookup += NumOfIDsInLookUpChunk * 4;

            uint ofstOffset = accessor.ReadUInt32(pos_lookup);
            pos_lookup += 4;

            uint cvdOffset = accessor.ReadUInt32(pos_lookup);
            pos_lookup += 4;

            IndexIds indexIds = new IndexIds(lookupIds);
            VocoderLutChunkData lutChunkData = new VocoderLutChunkData(indexIds, ofstOffset, cvdOffset);
            return lutChunkData;
        }

        /// <summary>
        /// Splits primary and secondary index values into lookup, usecase and content arrays by
        /// each index type's Sequence, then turns the usecase IDs into one or more CVD
        /// combinations. With 2 lookup and 3 usecase IDs, sequence 1 lands in lookupIds[1],
        /// sequence 4 in usecaseIds[2] and sequence 5 in cdftIds[0]. The secondary loop runs after
        /// the primary loop, so a secondary value wins if both name the same sequence. The CDOT
        /// output is taken from secIdx.DataOffset in both branches.
        /// </summary>
        protected void GetLookUpIdsFromPrimarySecondaryIndices(TableDefinition tDef, VocoderLib vocoderLib, DynamicVocoderLib dynamicVocoderLib, Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> vocoderTypeMap, PrimaryIndices primaryIdx, SecondaryIndices secIdx, out IndexIds lookupIdsData, out List<IndexIds> cvdIdsData, out IndexIds cdftIdsData, out uint cdotIdData)
        {
            uint[] lookupIds = new uint[NumOfIDsInLookUpChunk];
            uint[] usecaseIds = new uint[NumOfIDsInUsecase];
            uint[] cdftIds = new uint[NumOfIDsInContentChunk];

            for (int j = 0; j < tDef.PrimaryIndicesType.Count; j++)
            {
                if (tDef.PrimaryIndicesType[j].Sequence < NumOfIDsInLookUpChunk)
                {
                    lookupIds[tDef.PrimaryIndicesType[j].Sequence] = primaryIdx.IdxValueList[j];
                }
                else if ((tDef.PrimaryIndicesType[j].Sequence - NumOfIDsInLookUpChunk) < NumOfIDsInUsecase)
                {
                    usecaseIds[tDef.PrimaryIndicesType[j].Sequence - NumOfIDsInLookUpChunk] = primaryIdx.IdxValueList[j];
                }
                else
                {
                    cdftIds[tDef.PrimaryIndicesType[j].Sequence - NumOfIDsInLookUpChunk - NumOfIDsInUsecase] = primaryIdx.IdxValueList[j];
                }
            }

            for (int j = 0; j < tDef.SecondaryIndicesType.Count; j++)
            {
                if (tDef.SecondaryIndicesType[j].Sequence < NumOfIDsInLookUpChunk)
                {
                    lookupIds[tDef.SecondaryIndicesType[j].Sequence] = secIdx.IdxValueList[j];
                }
                else if ((tDef.SecondaryIndicesType[j].Sequence - NumOfIDsInLookUpChunk) < NumOfIDsInUsecase)
                {
                    usecaseIds[tDef.SecondaryIndicesType[j].Sequence - NumOfIDsInLookUpChunk] = secIdx.IdxValueList[j];
                }
                else
                {
                    cdftIds[tDef.SecondaryIndicesType[j].Sequence - NumOfIDsInLookUpChunk - NumOfIDsInUsecase] = secIdx.IdxValueList[j];
                }
            }

            List<CVDCombination> cvdCombList;
            // The first content ID keys vocoderTypeMap, so the map must hold an entry for it or
            // the dictionary indexer throws; the entry's type and direction decide which CVD
            // combinations the static library returns.
            bool success = vocoderLib.GetCoppCvdIDs(tDef.TableID, usecaseIds, vocoderTypeMap[cdftIds[0]], out cvdCombList);

            if (success)
            {
                lookupIdsData = new IndexIds(lookupIds);
                cvdIdsData = new List<IndexIds>();
                foreach (CVDCombination cvdComb in cvdCombList)
                {
                    cvdIdsData.Add(new IndexIds(cvdComb.IndicesList));
                }
                cdftIdsData = new IndexIds(cdftIds);
                cdotIdData = secIdx.DataOffset;
                return;
            }
            else
            {
                // Fallback when the static vocoder library finds no match: the merged index values
                // are handed to the dynamic library instead.
                List<TABLE_INDEX> parameterIndices = new List<TABLE_INDEX>();
                parameterIndices.Add(TABLE_INDEX.NETWORK);
                parameterIndices.Add(TABLE_INDEX.VOCODER_CLASS);
                parameterIndices.Add(TABLE_INDEX.VOICE_BANDWIDTH);
                parameterIndices.Add(TABLE_INDEX.VOCODER);
                parameterIndices.Add(TABLE_INDEX.BWE);

                Indices indices = null;
                tDef.MergePrimaryAndSecondaryToIndices(primaryIdx, secIdx, out indices);
                // Any of these indices missing from the merged set stays 0 and is passed to the
                // dynamic library as such.
                uint nwId = 0, vbwId = 0, vcId = 0, voc = 0, bweId = 0;
                if (indices.IndicesList.ContainsKey(TABLE_INDEX.NETWORK))
                {
                    nwId = indices.IndicesList[TABLE_INDEX.NETWORK];
                }
                if (indices.IndicesList.ContainsKey(TABLE_INDEX.VOCODER_CLASS))
                {
                    vbwId = indices.IndicesList[TABLE_INDEX.VOCODER_CLASS];
                }
                if (indices.IndicesList.ContainsKey(TABLE_INDEX.VOICE_BANDWIDTH))
                {
                    vcId = indices.IndicesList[TABLE_INDEX.VOICE_BANDWIDTH];
                }
                if (indices.IndicesList.ContainsKey(TABLE_INDEX.VOCODER))
                {
                    voc = indices.IndicesList[TABLE_INDEX.VOCODER];
                }
                if (indices.IndicesList.ContainsKey(TABLE_INDEX.BWE))
                {
                    bweId = indices.IndicesList[TABLE_INDEX.BWE];
                }
                List<List<uint>> tempCvdIdsData = null;
                // Asks the dynamic library for every CVD combination matching these values in the
                // entry's direction; each returned list is then adjusted below before it becomes
                // an IndexIds.
                success = dynamicVocoderLib.GetCVDCombination(nwId, vbwId, vcId, voc, bweId, vocoderTypeMap[cdftIds[0]].Direction, out tempCvdIdsData);

                lookupIdsData = new IndexIds(lookupIds);
                cvdIdsData = new List<IndexIds>();

                bool hasVocVolIdx = false;
                bool isPrimaryIdx = false;
                int seqNum = int.MinValue;
                uint volIdxVal = 0;
                // When the table defines a VOC_VOL_STEP index, its value is taken from whichever
                // index set GetIndexSequence reports, with seqNum used as the position inside that
                // set's value list.
                if (tDef.GetIndexSequence(TABLE_INDEX.VOC_VOL_STEP, out isPrimaryIdx, out seqNum) == QSM_RESULT.SUCCESS)
                {
                    hasVocVolIdx = true;
                    if (isPrimaryIdx)
                    {
                        volIdxVal = primaryIdx.IdxValueList[seqNum];
                    }
                    else
                    {
                        volIdxVal = secIdx.IdxValueList[seqNum];
                    }
                }

                foreach (List<uint> cdcombIds in tempCvdIdsData)
                {
                    // For TX entries positions 2 and 4 of each combination are overwritten with 0
                    // and 77957, and for RX entries positions 1 and 3 get the same two values;
                    // BOTH or any other direction leaves the list as the library returned it.
                    if (vocoderTypeMap[cdftIds[0]].Direction == DIRECTION.TX)
                    {
                        cdcombIds[2] = 0;
                        cdcombIds[4] = 77957;
                    }
                    else if (vocoderTypeMap[cdftIds[0]].Direction == DIRECTION.RX)
                    {
                        cdcombIds[1] = 0;
                        cdcombIds[3] = 77957;
                    }
                    //inserting vol_idx at 3
                    if (hasVocVolIdx)
                    {
                        // Insert shifts the later elements right, so a combination [a,b,c,d,e]
                        // becomes [a,b,c,v,d,e] and grows by one ID; without a volume index the
                        // list keeps its library length.
                        cdcombIds.Insert(3, volIdxVal);
                    }
                    cvdIdsData.Add(new IndexIds(cdcombIds.ToArray()));
                }
                cdftIdsData = new IndexIds(cdftIds);
                cdotIdData = secIdx.DataOffset;
            }
        }

        /// <summary>
        /// Produces one raw ID array per CVD combination by concatenating lookup IDs, that
        /// combination's IDs and the content IDs. With 2 lookup, 8 CVD and 1 content ID, each array
        /// has 11 entries, and three combinations give three arrays that differ only in positions 2
        /// to 9.
        /// </summary>
        public override List<uint[]> GetVocoderRawIdsFromIndices(TableDefinition tDef, VocoderLib vocoderLib, DynamicVocoderLib dynamicVocoderLib, PrimaryIndices primaryIdx, SecondaryIndices secIdx, Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> moduleType)
        {
            IndexIds lookupIdsData;
            List<IndexIds> cvdIdsData;
            IndexIds cdftIdsData;
            uint cdotIdData;

            GetLookUpIdsFromPrimarySecondaryIndices(tDef, vocoderLib, dynamicVocoderLib, moduleType, primaryIdx, secIdx, out lookupIdsData, out cvdIdsData, out cdftIdsData, out cdotIdData);

            List<uint[]> rawIdsList = new List<uint[]>();

            foreach (IndexIds cvdIds in cvdIdsData)
            {
                uint[] rawIds = new uint[lookupIdsData.Ids.Length + cvdIds.Ids.Length + cdftIdsData.Ids.Length];
                int j = 0;
                for (int i = 0; i < lookupIdsData.Ids.Length; i++)
                {
                    rawIds[j] = lookupIdsData.Ids[i];
                    j++;
                }

                for (int i = 0; i < cvdIds.Ids.Length; i++)
                {
                    rawIds[j] = cvdIds.Ids[i];
                    j++;
                }

                for (int i = 0; i < cdftIdsData.Ids.Length; i++)
                {
                    rawIds[j] = cdftIdsData.Ids[i];
                    j++;
                }
                rawIdsList.Add(rawIds);
            }
            return rawIdsList;
        }

        /// <summary>
        /// Reverses the raw layout into a SecondaryIndices: splits rawIds by position, asks the
        /// vocoder library for the usecase matching the CVD part, then maps lookup, usecase and
        /// content IDs back onto the table's secondary sequences. If the first content ID is not in
        /// the module type map, the method returns and secIdx keeps the value the caller passed in.
        /// </summary>
        public override void GetVocoderSecondaryIndicesFromRawIds(TableDefinition tDef, VocoderLib vocoderLib, DynamicVocoderLib dynamicVocoderLib, Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> vocoderModuleTypeMap, uint[] rawIds, ref SecondaryIndices secIdx)
        {
            uint[] lookupIds;
            uint[] cvdIds;
            uint[] cdftIds;
            global::obviro.mm.avt.UtilityLib.ModuleDefinitionNS.VOCODER_MODULE_TYPE moduleType;
            UsecaseCombination useCaseCom;

            lookupIds = new uint[NumOfIDsInLookUpChunk];
            cvdIds = new uint[NumOfIDsInCvdChunk];
            cdftIds = new uint[NumOfIDsInContentChunk];

            int k = 0;
            int l = 0;
            int m = 0;
            // Positions below NumOfIDsInLookUpChunk are lookup IDs, the next NumOfIDsInCvdChunk
            // are CVD IDs, and the rest are content IDs; with 2 lookup and 8 CVD IDs, raw index 10
            // becomes cdftIds[0].
            for (int j = 0; j < rawIds.Length; j++)
            {
                if (j < NumOfIDsInLookUpChunk)
                {
                    lookupIds[k] = rawIds[j];
                    k++;
                }
                else if (j < NumOfIDsInLookUpChunk + NumOfIDsInCvdChunk)
                {
                    cvdIds[l] = rawIds[j];
                    l++;
                }
                else
                {
                    cdftIds[m] = rawIds[j];
                    m++;
                }
            }

            if (!vocoderModuleTypeMap.ContainsKey(cdftIds[0]))
                return;

            VOCODER_MODULE_TYPE_DIRECTION directionvocoderModuleTypeData = vocoderModuleTypeMap[cdftIds[0]];
            CVDCombination cvdCom = new CVDCombination(cvdIds); 
            vocoderLib.GetCoppUseCaseID(cvdCom, directionvocoderModuleTypeData.Direction, directionvocoderModuleTypeData.VocoderModuleType, out moduleType, out useCaseCom);
            // Tables 23 and 46 map usecase IDs with the full usecase length; all other tables use
            // the static mapping, which leaves out the last usecase ID.
            if (tDef.TableID == 23u || tDef.TableID == 46u)
            {
                // The data offset is passed as 0, so the returned SecondaryIndices carries no
                // data-offset record value.
                secIdx = GetSecondaryIndicesFromLutUseCaseCdft_DynamicTbl(tDef, lookupIds, useCaseCom.UseCaseIds, cdftIds, 0);
            }
            else
            {
                secIdx = GetSecondaryIndicesFromLutUseCaseCdft_StaticTbl(tDef, lookupIds, useCaseCom.UseCaseIds, cdftIds, 0);
            }
        }

        /// <summary>
        /// Builds primary index values from a raw ID array by translating each primary index's
        /// index-layout sequence into its raw-layout position. Returns null when a sequence is
        /// greater than ids.Length or falls in the usecase range, since usecase IDs do not exist in
        /// the raw layout.
        /// </summary>
        public override PrimaryIndices GetPrimaryIndicesFromRawIds(TableDefinition tDef, uint[] ids)
        {
            uint[] primaryIds = new uint[tDef.PrimaryIndicesType.Count];
            for (int j = 0; j < tDef.PrimaryIndicesType.Count; j++)
            {
                if (tDef.PrimaryIndicesType[j].Sequence > ids.Length)
                    return null;
                if (tDef.PrimaryIndicesType[j].Sequence < NumOfIDsInLookUpChunk)
                {
                    primaryIds[j] = ids[tDef.PrimaryIndicesType[j].Sequence];
                }
                else if ((tDef.PrimaryIndicesType[j].Sequence - NumOfIDsInLookUpChunk) < NumOfIDsInUsecase)
                {
                    //This is a usecase id... no support for usecaseid as primary index yet...
                    return null;
                }
                else
                {
                    // A content sequence in the index layout is shifted by swapping the usecase
                    // count for the CVD count. With 2 lookup, 5 usecase and 8 CVD IDs, sequence 7
                    // becomes 7 - 5 + 8 = 10, the first content ID in the raw array.
                    primaryIds[j] = ids[tDef.PrimaryIndicesType[j].Sequence - NumOfIDsInUsecase + NumOfIDsInCvdChunk];
                }
            }
            return new PrimaryIndices(primaryIds);
        }

        /// <summary>
        /// Rewrites the OFST chunk with offsets translated through the old-to-new maps; each record
        /// is a count followed by that many (content offset, data offset) pairs, so a count of 2
        /// takes 20 bytes. If calChunkData already holds a file for the chunk, that file is read
        /// and both offsets are remapped; otherwise the memory-mapped view is read and only the
        /// data offsets are remapped while content offsets are copied as they are. The result is a
        /// new temp file whose path replaces or becomes the calChunkData entry.
        /// </summary>
        public override QSM_RESULT ResetOfstData(Dictionary<ulong, AccessorInfo> memoryMappedAccessors, Dictionary<uint, uint> oldNewCdftOffsetList, Dictionary<uint, uint> oldNewCdotOffsetList, ref Dictionary<ulong, string> calChunkData)
        {
            if (calChunkData.ContainsKey(OFSTChunkID))
            {
                string calFile = calChunkData[OFSTChunkID];
                FileStream readStream = new FileStream(calFile, FileMode.Open);
                string tempFilePath = TempFileManager.GetTempFileName("tmp");
                FileStream writeStream = new FileStream(tempFilePath, FileMode.Create);
                using (BinaryReader reader = new BinaryReader(readStream))
                {
                    using (BinaryWriter writer = new BinaryWriter(writeStream))
                    {
                        int position = 0;
                        // position counts the bytes consumed so the loop stops at the end of the
                        // file; records are read whole, so the file must end on a record boundary.
                        while (position < reader.BaseStream.Length)
                        {
                            uint numOffset = reader.ReadUInt32();
                            position += 4;
                            writer.Write(numOffset);
                            for (int i = 0; i < numOffset; i++)
                            {
                                uint cdftOffset = reader.ReadUInt32();
                                position += 4;
                                uint cdotOffset = reader.ReadUInt32();
                                position += 4;

                                // Offsets with no entry in the map were not moved and are written
                                // unchanged.
                                if (oldNewCdftOffsetList.ContainsKey(cdftOffset))
                                {
                                    writer.Write(oldNewCdftOffsetList[cdftOffset]);
                                }
                                else
                                {
                                    writer.Write(cdftOffset);
                                }

                                if (oldNewCdotOffsetList.ContainsKey(cdotOffset))
                                {
                                    writer.Write(oldNewCdotOffsetList[cdotOffset]);
                                }
                                else
                                {
                                    writer.Write(cdotOffset);
                                }
                            }
                        }
                    }
                }
                readStream.Close();
                writeStream.Close();

                // Failure to delete the previous temp file is ignored; the dictionary is pointed
                // at the new file either way.
                try
                {
                    if (File.Exists(calFile))
                    {
                        File.Delete(calFile);
                    }
                }
                catch { }

                // Remove before Add because Dictionary.Add throws on an existing key.
                calChunkData.Remove(OFSTChunkID);
                calChunkData.Add(OFSTChunkID, tempFilePath);
            }
            else
            {
                // The accessor map must contain the OFST chunk here, since the indexer throws on a
                // missing key.
                AccessorInfo ofstAccessorInfo = memoryMappedAccessors[OFSTChunkID];
                MemoryMappedViewAccessor mmAccessor = ofstAccessorInfo.MemoryMapViewAccessor;
                uint length = ofstAccessorInfo.Length;

                string tempFilePath = TempFileManager.GetTempFileName("tmp");
                FileStream fStream = new FileStream(tempFilePath, FileMode.Create);

                uint currentPos = 0;
                // Same record walk as the file branch, but bounded by the chunk length from
                // AccessorInfo instead of the stream length.
                using (BinaryWriter writer = new BinaryWriter(fStream))
                {
                    while (currentPos < length)
                    {
                        uint numOffsets = mmAccessor.ReadUInt32(currentPos);
                        currentPos += 4;

                        writer.Write(numOffsets);

                        for (int j = 0; j < numOffsets; j++)
                        {
                            uint cdftOffset = mmAccessor.ReadUInt32(currentPos);
                            currentPos += 4;

                            uint cdotOffset = mmAccessor.ReadUInt32(currentPos);
                            currentPos += 4;

                            writer.Write(cdftOffset);
                            if (oldNewCdotOffsetList.ContainsKey(cdotOffset))
                            {
                                writer.Write(oldNewCdotOffsetList[cdotOffset]);
                            }
                            else
                            {
                                writer.Write(cdotOffset);
                            }
                        }
                    }
                }
                fStream.Close();
                // This branch runs only when the key is absent, so Add does not collide.
                calChunkData.Add(OFSTChunkID, tempFilePath);
            }
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Rewrites the data-offset chunk with offsets translated through oldNewOffsetList; each
        /// record is a count followed by that many uint offsets, so a count of 3 takes 16 bytes. An
        /// existing temp file in calChunkData is read and replaced; otherwise the memory-mapped
        /// view is read, and when that view is null nothing is written and calChunkData is left
        /// without the chunk. Both paths report SUCCESS.
        /// </summary>
        public override QSM_RESULT ResetCdotData(Dictionary<ulong, AccessorInfo> memoryMappedAccessors, Dictionary<uint, uint> oldNewOffsetList, ref Dictionary<ulong, string> calChunkData)  
        {
            if (calChunkData.ContainsKey(DataOffsetChunkID))
            {
                string calFile = calChunkData[DataOffsetChunkID];
                FileStream readStream = new FileStream(calFile, FileMode.Open);
                string tempFilePath = TempFileManager.GetTempFileName("tmp");
                FileStream writeStream = new FileStream(tempFilePath, FileMode.Create);
                using (BinaryReader reader = new BinaryReader(readStream))
                {
                    using (BinaryWriter writer = new BinaryWriter(writeStream))
                    {
                        int position = 0;
                        while (position < reader.BaseStream.Length)
                        {
                            uint numOffset = reader.ReadUInt32();
                            position += 4;
                            writer.Write(numOffset);
                            for (int i = 0; i < numOffset; i++)
                            {
                                uint offset = reader.ReadUInt32();
                                position += 4;
                                if (oldNewOffsetList.ContainsKey(offset))
                                {
                                    writer.Write(oldNewOffsetList[offset]);
                                }
                                else
                                {
                                    writer.Write(offset);
                                }
                            }
                        }
                    }
                }
                readStream.Close();
                writeStream.Close();
                // As in ResetOfstData, a failed delete of the previous file is swallowed and the
                // new path is recorded.
                try
                {
                    if (File.Exists(calFile))
                        File.Delete(calFile);
                }
                catch { }

                calChunkData.Remove(DataOffsetChunkID);
                calChunkData.Add(DataOffsetChunkID, tempFilePath);
            }
            else
            {
                AccessorInfo cdotAccessorInfo = memoryMappedAccessors[dataOffsetChunkID];
                MemoryMappedViewAccessor mmAccessor = cdotAccessorInfo.MemoryMapViewAccessor;
                uint length = cdotAccessorInfo.Length;

                if (mmAccessor != null)
                {
                    string tempFilePath = TempFileManager.GetTempFileName("tmp");
                    FileStream fStream = new FileStream(tempFilePath, FileMode.Create);

                    uint currentPos = 0;
                    using (BinaryWriter writer = new BinaryWriter(fStream))
                    {
                        while (currentPos < length)
                        {
                            uint numOffsets = mmAccessor.ReadUInt32(currentPos);
                            currentPos += 4;

                            writer.Write(numOffsets);

                            for (int j = 0; j < numOffsets; j++)
                            {
                                uint cdotOffset = mmAccessor.ReadUInt32(currentPos);
                                currentPos += 4;

                                if (oldNewOffsetList.ContainsKey(cdotOffset))
                                {
                                    writer.Write(oldNewOffsetList[cdotOffset]);
                                }
                                else
                                {
                                    writer.Write(cdotOffset);
                                }
                            }
                        }
                    }
                    fStream.Close();
                    calChunkData.Add(DataOffsetChunkID, tempFilePath);
                }
            }
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Applies a batch of edits to the table and writes all five chunks to temp files recorded
        /// in calChunkData. Per edited primary index it groups the new rows by lookup IDs, CVD
        /// combination and content IDs, drops the reference counts of the original entries for edit
        /// types, and adds new OFST, CVD, content and data-offset records to the offset maps. The
        /// maps are then compacted and written, the OFST chunk is remapped if content or data
        /// offsets moved, and the lookup chunk is rewritten by merging original entries with the
        /// added, edited and modified ones. calChunkData must not already hold any of these chunk
        /// IDs, since each is stored with Add.
        /// </summary>
        public override QSM_RESULT SaveUpdatedVocoderTableIndices(TableDefinition tDef, VocoderLib vocoderLib, DynamicVocoderLib dynamicVocoderLib, List<OffsetMap> offsetMap, Dictionary<ulong, AccessorInfo> accessorMap, Dictionary<PrimaryIndices, SavePayload> updatedCalDataMap, ref Dictionary<ulong, string> calChunkData)
        {
            QSM_RESULT res = QSM_RESULT.ERROR_UNKNOWN;

            int pos = 0;

            // All five chunk IDs must be present in accessorMap; the content and data accessors
            // fetched here are not read again in this method.
            AccessorInfo lutAccessorInfo = accessorMap[LookupChunkID];
            AccessorInfo contentAccessorInfo = accessorMap[ContentChunkID];
            AccessorInfo dataAccessorInfo = accessorMap[dataOffsetChunkID];
            AccessorInfo ofstAccessorInfo = accessorMap[OFSTChunkID];
            AccessorInfo cvdAccessorInfo = accessorMap[CVDOffsetChunkID];

            MemoryMappedViewAccessor lutMMAccessor = lutAccessorInfo.MemoryMapViewAccessor;
            uint lutChunkLength = lutAccessorInfo.Length;

            MemoryMappedViewAccessor ofstMMAccessor = ofstAccessorInfo.MemoryMapViewAccessor;
            MemoryMappedViewAccessor cvdMMAccessor = cvdAccessorInfo.MemoryMapViewAccessor;

            // The offset maps are found by type in the list InitializeOffsetsMap filled; each cast
            // assumes the entry of that type is the matching map class.
            CdftOffsetMap cdftMap = (CdftOffsetMap)offsetMap.Find(x => x.Type == OFFSET_TYPE.CDFT);
            CdotOffsetMap cdotMap = (CdotOffsetMap)offsetMap.Find(x => x.Type == OFFSET_TYPE.CDOT);
            OfstOffsetMap ofstMap = (OfstOffsetMap)offsetMap.Find(x => x.Type == OFFSET_TYPE.OFST);
            CvdOffsetMap cvdMap = (CvdOffsetMap)offsetMap.Find(x => x.Type == OFFSET_TYPE.CVD);

            // Sorted by PrimaryIndicesComparer so the added entries can be merged into the lookup
            // chunk in primary index order during the rewrite below.
            SortedDictionary<PrimaryIndices, List<VocoderLutChunkData>> modifyDict = new SortedDictionary<PrimaryIndices, List<VocoderLutChunkData>>(new PrimaryIndicesComparer());
            SortedDictionary<PrimaryIndices, List<VocoderLutChunkData>> editPropertiesDict = new SortedDictionary<PrimaryIndices, List<VocoderLutChunkData>>(new PrimaryIndicesComparer());
            SortedDictionary<PrimaryIndices, List<VocoderLutChunkData>> addDict = new SortedDictionary<PrimaryIndices, List<VocoderLutChunkData>>(new PrimaryIndicesComparer());

            foreach (PrimaryIndices updatedPriIdx in updatedCalDataMap.Keys)
            {
                List<VocoderLutChunkData> updatedDataForPrimaryIndices = new List<VocoderLutChunkData>();

                //Sort the cdft ids...
                SortedDictionary<IndexIds, SortedDictionary<IndexIds, SortedDictionary<IndexIds, uint>>> statusMap = new SortedDictionary<IndexIds, SortedDictionary<IndexIds, SortedDictionary<IndexIds, uint>>>();

                // The modified type picks which dictionary receives this primary index's rebuilt
                // entries and whether the original entries' reference counts are released.
                MODIFIED_TYPE modType = updatedCalDataMap[updatedPriIdx].ModifiedType;
                Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> typeMap = updatedCalDataMap[updatedPriIdx].VocoderTypeMap;

                List<LutChunkData> origLutChunkData = updatedCalDataMap[updatedPriIdx].OrigLutData;
                List<SecondaryIndices> secIndicesInRuntimeData = updatedCalDataMap[updatedPriIdx].UpdatedDataList;
                foreach (SecondaryIndices updatedSecIdx in secIndicesInRuntimeData)
                {
                    IndexIds lookupIdsData;
                    List<IndexIds> cvdIdsData;
                    IndexIds cdftIdsData;
                    uint cdotIdData;

                    // One secondary index can expand to several CVD combinations, all sharing the
                    // same lookup IDs, content IDs and data offset.
                    GetLookUpIdsFromPrimarySecondaryIndices(tDef, vocoderLib, dynamicVocoderLib, typeMap, updatedPriIdx, updatedSecIdx, out lookupIdsData, out cvdIdsData, out cdftIdsData, out cdotIdData);

                    // statusMap nests lookup IDs, then CVD combination, then content IDs, then
                    // data offset; for an existing lookup and combination only the first data
                    // offset seen for given content IDs is kept, and later duplicates are ignored.
                    if (!statusMap.ContainsKey(lookupIdsData))
                    {
                        SortedDictionary<IndexIds, SortedDictionary<IndexIds, uint>> StatuscvdMap = new SortedDictionary<IndexIds, SortedDictionary<IndexIds, uint>>();
                        foreach (IndexIds cvdIds in cvdIdsData)
                        {
                            SortedDictionary<IndexIds, uint> statusCdftMap = new SortedDictionary<IndexIds, uint>();
                            statusCdftMap.Add(cdftIdsData, cdotIdData);
                            StatuscvdMap.Add(cvdIds, statusCdftMap);
                        }
                        statusMap.Add(lookupIdsData, StatuscvdMap);
                    }
                    else
                    {
                        SortedDictionary<IndexIds, SortedDictionary<IndexIds, uint>> valTemp = statusMap[lookupIdsData];
                        foreach (IndexIds cvdIds in cvdIdsData)
                        {
                            if (valTemp.ContainsKey(cvdIds))
                            {
                                if (!valTemp[cvdIds].ContainsKey(cdftIdsData))
                                {
                                    valTemp[cvdIds].Add(cdftIdsData, cdotIdData);
                                }
                            }
                            else
                            {
                                SortedDictionary<IndexIds, uint> valTemp2 = new SortedDictionary<IndexIds, uint>();
                                valTemp2.Add(cdftIdsData, cdotIdData);
                                valTemp.Add(cvdIds, valTemp2);
                            }
                        }
                    }
                }

                // Edits replace the original entries, so every record they reference gets its
                // count reduced: one content and one data-offset record per CVD element, then the
                // OFST and CVD records themselves. ADD_DATA has no original entries to release.
                if (modType == MODIFIED_TYPE.EDIT_PROPERTIES || modType == MODIFIED_TYPE.EDIT_DATA)
                {
                    foreach (LutChunkData lutChunkData in origLutChunkData)
                    {
                        VocoderLutChunkData vocoderLutChunkData = (VocoderLutChunkData)lutChunkData;
                        uint origOfstOffset = vocoderLutChunkData.OfstOffset;
                        // The OFST record's own count is read and skipped; the CVD count drives
                        // both walks, so the OFST pairs must line up one-for-one with the CVD
                        // combinations.
                        ofstMMAccessor.ReadInt32(origOfstOffset);
                        origOfstOffset += 4;

                        uint origCvdOffset = vocoderLutChunkData.CvdOffset;

                        int cvdNumElements = cvdMMAccessor.ReadInt32(origCvdOffset);
                        origCvdOffset += 4;

                        for (int i = 0; i < cvdNumElements; i++)
                        {
                            uint[] cvdIds = new uint[NumOfIDsInCvdChunk];
                            cvdMMAccessor.ReadArray<uint>(origCvdOffset, cvdIds, 0, NumOfIDsInCvdChunk);
                            origCvdOffset += (uint)(4 * NumOfIDsInCvdChunk);

                            uint origCdftOffset = ofstMMAccessor.ReadUInt32(origOfstOffset);
                            origOfstOffset += 4;

                            uint cdotOffset = ofstMMAccessor.ReadUInt32(origOfstOffset);
                            origOfstOffset += 4;

                            cdftMap.ReduceReferenceCount(origCdftOffset);
                            cdotMap.ReduceReferenceCount(cdotOffset);
                        }
                        // The OFST and CVD records are released once per original lookup entry,
                        // after their inner records.
                        ofstMap.ReduceReferenceCount(vocoderLutChunkData.OfstOffset);
                        cvdMap.ReduceReferenceCount(vocoderLutChunkData.CvdOffset);
                    }
                }

                //Add new data to maps...
                foreach (IndexIds lookupIds in statusMap.Keys)
                {
                    // Builds one OFST record and one CVD record per lookup ID set. Both iterate
                    // the same sorted keys of cvdContentMap, so the j-th offset pair in the OFST
                    // record belongs to the j-th combination in the CVD record, which is the
                    // pairing GetUseCaseCdftCdotListForLutChunk reads back.
                    SortedDictionary<IndexIds, SortedDictionary<IndexIds, uint>> cvdContentMap = statusMap[lookupIds];

                    List<IndexIds> newCvdIds = new List<IndexIds>(cvdContentMap.Keys);
                    List<IndexIds> ofstIds = new List<IndexIds>();

                    foreach (IndexIds cvdIds in cvdContentMap.Keys)
                    {
                        SortedDictionary<IndexIds, uint> contentOffsetMap = cvdContentMap[cvdIds];
                        List<IndexIds> cdftIds = new List<IndexIds>(contentOffsetMap.Keys);
                        List<uint> cdotIds = new List<uint>(contentOffsetMap.Values);

                        byte[] cdftOffsetBytes = CdftOffsetMap.GetRawData(cdftIds);
                        byte[] cdotOffsetBytes = CdotOffsetMap.GetRawData(cdotIds);

                        // Map Add returns the offset of the record in the map's chunk, which
                        // becomes part of the OFST pair below.
                        uint cdftoffset = cdftMap.Add(cdftOffsetBytes);
                        uint cdotOffset = cdotMap.Add(cdotOffsetBytes);

                        // An OFST element is exactly two IDs, the content offset then the data
                        // offset, matching the fixed width 2 given to OfstOffsetMap.
                        uint[] tempCdftIds = new uint[2];
                        tempCdftIds[0] = cdftoffset;
                        tempCdftIds[1] = cdotOffset;
                        ofstIds.Add(new IndexIds(tempCdftIds));
                    }

                    byte[] ofstOffsetBytes = OfstOffsetMap.GetRawData(ofstIds);
                    byte[] cvdOffoestBytes = CvdOffsetMap.GetRawData(newCvdIds);

                    uint ofstOffset = ofstMap.Add(ofstOffsetBytes);
                    uint cvdOffset = cvdMap.Add(cvdOffoestBytes);

                    updatedDataForPrimaryIndices.Add(new VocoderLutChunkData(lookupIds, ofstOffset, cvdOffset));
                }

                // EDIT_DATA and any type other than ADD_DATA and EDIT_PROPERTIES go to modifyDict;
                // Add throws if the same primary index appears twice in one dictionary.
                if (modType == MODIFIED_TYPE.ADD_DATA)
                {
                    addDict.Add(updatedPriIdx, updatedDataForPrimaryIndices);
                }
                else if (modType == MODIFIED_TYPE.EDIT_PROPERTIES)
                {
                    editPropertiesDict.Add(updatedPriIdx, updatedDataForPrimaryIndices);
                }
                else
                {
                    modifyDict.Add(updatedPriIdx, updatedDataForPrimaryIndices);
                }
            }

            // Each OptimizeData call returns the old-to-new offset translations used to rewrite
            // references; OFST and CVD translations feed the lookup rewrite, and content and
            // data-offset translations feed ResetOfstData.
            Dictionary<uint, uint> ofstUpdatedOffsets = ofstMap.OptimizeData(false, false);
            string ofstTempFile = TempFileManager.GetTempFileName("tmp");
            ofstMap.WriteRawData(ofstTempFile, false);
            // Adding the OFST file path here makes ResetOfstData below take its file branch, so it
            // remaps the freshly written OFST file rather than the original mapped chunk.
            calChunkData.Add(OFSTChunkID, ofstTempFile);

            Dictionary<uint, uint> cvdUpdateOffsets = cvdMap.OptimizeData(false, false);
            string cvdTempFile = TempFileManager.GetTempFileName("tmp");
            cvdMap.WriteRawData(cvdTempFile, false);
            calChunkData.Add(CVDOffsetChunkID, cvdTempFile);

            Dictionary<uint, uint> cdftUpdatedOffsets = cdftMap.OptimizeData(false, false);
            Dictionary<uint, uint> cdotUpdatedOffsets = cdotMap.OptimizeData(false, false);

            string cdftTempFile = TempFileManager.GetTempFileName("tmp");
            string cdotTempFile = TempFileManager.GetTempFileName("tmp");

            cdftMap.WriteRawData(cdftTempFile, false);
            cdotMap.WriteRawData(cdotTempFile, false);

            calChunkData.Add(ContentChunkID, cdftTempFile);
            calChunkData.Add(DataOffsetChunkID, cdotTempFile);

            // Only when content or data-offset records moved do the OFST pairs need rewriting;
            // otherwise the written OFST file already holds valid offsets.
            if (cdotUpdatedOffsets.Count > 0 || cdftUpdatedOffsets.Count > 0)
            {
                //Recalculate the ofst ids in lut chunk...
                res = ResetOfstData(accessorMap, cdftUpdatedOffsets, cdotUpdatedOffsets, ref calChunkData);
                if(res != QSM_RESULT.SUCCESS)
                {
                    QSMResult.LogError("ResetOfstData() failed", res);
                    return res;
                }
            }
            //Use these values to resave the lut data... also include the new entries...
            string lutTempPath = TempFileManager.GetTempFileName("tmp");
            // With an existing lookup chunk the original entries are merged with the edits;
            // without one, only added entries are written in the else branch.
            if (lutMMAccessor != null)
            {
                // Marks primary indices whose edit-properties entries have been written, so they
                // are written once at the first original entry with that primary index and the
                // remaining original entries for it are dropped.
                Dictionary<PrimaryIndices, bool> modifyStatusMap = new Dictionary<PrimaryIndices, bool>();

                FileStream writeStream = new FileStream(lutTempPath, FileMode.Create);
                int numOfWrittenEntries = 0;
                using (BinaryWriter lutWriter = new BinaryWriter(writeStream))
                {
                    int numOfElementsToWrite = lutMMAccessor.ReadInt32(pos);
                    // Each entry takes (lookup IDs + 2) * 4 bytes after the 4-byte count; with 3
                    // lookup IDs and a count of 10, the chunk must be 10 * 5 * 4 + 4 = 204 bytes
                    // long, or the method returns ERROR_UNKNOWN without writing the lookup chunk.
                    if (numOfElementsToWrite * (NumOfIDsInLookUpChunk + 2) * 4 != (lutChunkLength - 4))
                    {
                        QSMResult.LogError("Number of entries in a chunk: '" + ACDBChunkIds.ConvertChunkIDtoString(LookupChunkID) + "' does not match its data length", res);
                        return res;
                    }
                    // The count written here is a placeholder; it is overwritten after the loop
                    // with the number of entries actually written.
                    lutWriter.Write(numOfElementsToWrite);
                    pos += 4;
                    while (pos < lutChunkLength)
                    {
                        VocoderLutChunkData lutChunkData = GetLutChunk(lutMMAccessor, ref pos);
                        PrimaryIndices priIdx = GetPrimaryIndicesFromLut(tDef, lutChunkData);

                        //Write the added data "before" the current priIdx...
                        //remove data from this as these entires will be processed.
                        //remove priIdx that are read from the table till they are written.
                        List<PrimaryIndices> priIdxWritten = new List<PrimaryIndices>();
                        // Added entries whose primary index sorts before the current original
                        // entry are written ahead of it, keeping the chunk in primary index order;
                        // they are removed after the loop because addDict cannot change while it
                        // is being enumerated.
                        foreach (PrimaryIndices priIndex in addDict.Keys)
                        {
                            if (priIndex < priIdx)
                            {
                                foreach (VocoderLutChunkData insertLutChunk in addDict[priIndex])
                                {
                                    lutWriter.Write(insertLutChunk.LookupIds.RawData);
                                    // Every written entry translates its OFST and CVD offsets
                                    // through the compaction results; offsets absent from a
                                    // translation map are written unchanged.
                                    if (ofstUpdatedOffsets.ContainsKey(insertLutChunk.OfstOffset))
                                    {
                                        lutWriter.Write(ofstUpdatedOffsets[insertLutChunk.OfstOffset]);
                                    }
                                    else
                                    {
                                        lutWriter.Write(insertLutChunk.OfstOffset);
                                    }

                                    if (cvdUpdateOffsets.ContainsKey(insertLutChunk.CvdOffset))
                                    {
                                        lutWriter.Write(cvdUpdateOffsets[insertLutChunk.CvdOffset]);
                                    }
                                    else
                                    {
                                        lutWriter.Write(insertLutChunk.CvdOffset);
                                    }
                                    numOfWrittenEntries += 1;
                                }
                                priIdxWritten.Add(priIndex);
                            }
                        }

                        foreach (PrimaryIndices priIndex in priIdxWritten)
                        {
                            addDict.Remove(priIndex);
                        }

                        if (editPropertiesDict.ContainsKey(priIdx))
                        {
                            //check if this has been modified...
                            if (!modifyStatusMap.ContainsKey(priIdx))
                            {
                                foreach (VocoderLutChunkData editPropLutChunk in editPropertiesDict[priIdx])
                                {
                                    lutWriter.Write(editPropLutChunk.LookupIds.RawData);
                                    if (ofstUpdatedOffsets.ContainsKey(editPropLutChunk.OfstOffset))
                                    {
                                        lutWriter.Write(ofstUpdatedOffsets[editPropLutChunk.OfstOffset]);
                                    }
                                    else
                                    {
                                        lutWriter.Write(editPropLutChunk.OfstOffset);
                                    }

                                    if (cvdUpdateOffsets.ContainsKey(editPropLutChunk.CvdOffset))
                                    {
                                        lutWriter.Write(cvdUpdateOffsets[editPropLutChunk.CvdOffset]);
                                    }
                                    else
                                    {
                                        lutWriter.Write(editPropLutChunk.CvdOffset);
                                    }
                                    numOfWrittenEntries += 1;
                                }
                                modifyStatusMap.Add(priIdx, true);
                            }
                        }
                        else if (modifyDict.ContainsKey(priIdx))
                        {
                            //check if this has been modified...
                            List<VocoderLutChunkData>  modList = modifyDict[priIdx];

                            // An original entry under a modified primary index is written only if
                            // a rebuilt entry has matching lookup IDs, and then with that entry's
                            // new offsets; original entries with no match are dropped, and rebuilt
                            // entries with no matching original are not written here.
                            VocoderLutChunkData updatedChunk = modList.Find(x => x.LookupIds == lutChunkData.LookupIds);
                            if (updatedChunk != null)
                            {
                                lutWriter.Write(updatedChunk.LookupIds.RawData);
                                if (ofstUpdatedOffsets.ContainsKey(updatedChunk.OfstOffset))
                                {
                                    lutWriter.Write(ofstUpdatedOffsets[updatedChunk.OfstOffset]);
                                }
                                else
                                {
                                    lutWriter.Write(updatedChunk.OfstOffset);
                                }

                                if (cvdUpdateOffsets.ContainsKey(updatedChunk.CvdOffset))
                                {
                                    lutWriter.Write(cvdUpdateOffsets[updatedChunk.CvdOffset]);
                                }
                                else
                                {
                                    lutWriter.Write(updatedChunk.CvdOffset);
                                }
                                numOfWrittenEntries += 1;
                            }
                        }
                        else
                        {
                            // Entries untouched by this batch are copied, with only their offsets
                            // translated.
                            lutWriter.Write(lutChunkData.LookupIds.RawData);
                            if (ofstUpdatedOffsets.ContainsKey(lutChunkData.OfstOffset))
                            {
                                lutWriter.Write(ofstUpdatedOffsets[lutChunkData.OfstOffset]);
                            }
                            else
                            {
                                lutWriter.Write(lutChunkData.OfstOffset);
                            }

                            if (cvdUpdateOffsets.ContainsKey(lutChunkData.CvdOffset))
                            {
                                lutWriter.Write(cvdUpdateOffsets[lutChunkData.CvdOffset]);
                            }
                            else
                            {
                                lutWriter.Write(lutChunkData.CvdOffset);
                            }
                            numOfWrittenEntries += 1;
                        }
                    }

                    // Added entries that sort after every original entry are still in addDict and
                    // are appended at the end.
                    foreach (PrimaryIndices priIndex in addDict.Keys)
                    {
                        foreach (VocoderLutChunkData editPropLutChunk in addDict[priIndex])
                        {
                            lutWriter.Write(editPropLutChunk.LookupIds.RawData);
                            if (ofstUpdatedOffsets.ContainsKey(editPropLutChunk.OfstOffset))
                            {
                                lutWriter.Write(ofstUpdatedOffsets[editPropLutChunk.OfstOffset]);
                            }
                            else
                            {
                                lutWriter.Write(editPropLutChunk.OfstOffset);
                            }

                            if (cvdUpdateOffsets.ContainsKey(editPropLutChunk.CvdOffset))
                            {
                                lutWriter.Write(cvdUpdateOffsets[editPropLutChunk.CvdOffset]);
                            }
                            else
                            {
                                lutWriter.Write(editPropLutChunk.CvdOffset);
                            }
                            numOfWrittenEntries += 1;
                        }
                    }

                    // Seeks back to the start to replace the placeholder count with the number of
                    // entries written.
                    lutWriter.Seek(0, SeekOrigin.Begin);
                    lutWriter.Write(numOfWrittenEntries);
                }
                writeStream.Close();
                calChunkData.Add(LookupChunkID, lutTempPath);
            }
            else
            {
                // No lookup chunk to merge with: the file holds only the added entries, preceded
                // by their count.
                FileStream writeStream = new FileStream(lutTempPath, FileMode.Create);
                int numOfWrittenEntries = 0;
                using (BinaryWriter lutWriter = new BinaryWriter(writeStream))
                {
                    lutWriter.Write(numOfWrittenEntries);
                    //write the entries from the add dict.
                    foreach (PrimaryIndices priIndex in addDict.Keys)
                    {
                        foreach (VocoderLutChunkData editPropLutChunk in addDict[priIndex])
                        {
                            lutWriter.Write(editPropLutChunk.LookupIds.RawData);
                            if (ofstUpdatedOffsets.ContainsKey(editPropLutChunk.OfstOffset))
                            {
                                lutWriter.Write(ofstUpdatedOffsets[editPropLutChunk.OfstOffset]);
                            }
                            else
                            {
                                lutWriter.Write(editPropLutChunk.OfstOffset);
                            }

                            if (cvdUpdateOffsets.ContainsKey(editPropLutChunk.CvdOffset))
                            {
                                lutWriter.Write(cvdUpdateOffsets[editPropLutChunk.CvdOffset]);
                            }
                            else
                            {
                                lutWriter.Write(editPropLutChunk.CvdOffset);
                            }
                            numOfWrittenEntries += 1;
                        }
                    }
                    lutWriter.Seek(0, SeekOrigin.Begin);
                    lutWriter.Write(numOfWrittenEntries);
                }
                writeStream.Close();
                calChunkData.Add(LookupChunkID, lutTempPath);
            }

            res = QSM_RESULT.SUCCESS;
            return res;
        }

        #endregion

        #region Init Supported Chunks

        /// <summary>
        /// Reads every lookup entry, groups them by primary index into primaryIndexList, and raises
        /// reference counts for each record reached: the entry's OFST and CVD records, each content
        /// and data-offset record in the OFST pairs, and each data pool offset listed in those
        /// data-offset records. On a count/length mismatch it logs and returns without reading any
        /// entry. Reference counts are raised once per referencing entry, so a shared record's
        /// count reflects how many entries point at it.
        /// </summary>
        public override void InitPrimaryIndices(TableDefinition tDef, Dictionary<ulong, AccessorInfo> accessorMap, List<OffsetMap> offsetMap, DataPoolChunk dataPoolChunk, ref Dictionary<PrimaryIndices, List<LutChunkData>> primaryIndexList)
        {
            int pos = 0;

            AccessorInfo lutAccessorInfo = accessorMap[LookupChunkID];
            MemoryMappedViewAccessor lutMMAccessor = lutAccessorInfo.MemoryMapViewAccessor;
            uint lutChunkLength = lutAccessorInfo.Length;

            AccessorInfo ofstAccessorInfo = accessorMap[OFSTChunkID];
            MemoryMappedViewAccessor ofstMMAccessor = ofstAccessorInfo.MemoryMapViewAccessor;

            AccessorInfo cdotAccessorInfo = accessorMap[DataOffsetChunkID];
            MemoryMappedViewAccessor cdotMMAccessor = cdotAccessorInfo.MemoryMapViewAccessor;

            CdftOffsetMap cdftMap = (CdftOffsetMap)offsetMap.Find(x => x.Type == OFFSET_TYPE.CDFT);
            CdotOffsetMap cdotMap = (CdotOffsetMap)offsetMap.Find(x => x.Type == OFFSET_TYPE.CDOT);
            OfstOffsetMap ofstMap = (OfstOffsetMap)offsetMap.Find(x => x.Type == OFFSET_TYPE.OFST);
            CvdOffsetMap cvdMap = (CvdOffsetMap)offsetMap.Find(x => x.Type == OFFSET_TYPE.CVD);

            if (lutMMAccessor != null)
            {
                int numOfElements = lutMMAccessor.ReadInt32(pos);
                // Same entry-size check as in the save path: count * (lookup IDs + 2) * 4 must
                // equal the chunk length minus the 4-byte count.
                if (numOfElements * (NumOfIDsInLookUpChunk + 2) * 4 != (lutChunkLength - 4))
                {
                    QSMResult.LogError("Number of entries in a chunk: '" + ACDBChunkIds.ConvertChunkIDtoString(LookupChunkID) + "' does not match its data length", QSM_RESULT.ERROR_UNKNOWN);
                    return;
                }
                pos += 4;
                while (pos < lutChunkLength)
                {
                    VocoderLutChunkData lutChunkData = GetLutChunk(lutMMAccessor, ref pos);
                    PrimaryIndices priIdx = GetPrimaryIndicesFromLut(tDef, lutChunkData);

                    if(!primaryIndexList.ContainsKey(priIdx))
                    {
                        primaryIndexList.Add(priIdx, new List<LutChunkData>());
                    }
                    primaryIndexList[priIdx].Add(lutChunkData);

                    //Adjust reference count...
                    ofstMap.UpdateReferenceCount(lutChunkData.OfstOffset);
                    cvdMap.UpdateReferenceCount(lutChunkData.CvdOffset);

                    // The OFST record at the entry's offset is a count of pairs followed by
                    // (content offset, data offset) pairs, 8 bytes each.
                    int localOfstOffset = (int)lutChunkData.OfstOffset;
                    int numOfSecIdx = ofstMMAccessor.ReadInt32(localOfstOffset);
                    localOfstOffset += 4;

                    for (int j = 0; j < numOfSecIdx; j++)
                    {
                        uint cdftOffset = ofstMMAccessor.ReadUInt32(localOfstOffset);
                        localOfstOffset += 4;

                        uint cdotOffset = ofstMMAccessor.ReadUInt32(localOfstOffset);
                        localOfstOffset += 4;

                        cdftMap.UpdateReferenceCount(cdftOffset);
                        cdotMap.UpdateReferenceCount(cdotOffset);

                        //Update the Data Chunk...
                        uint localCdotOffset = cdotOffset;
                        // A data-offset record is a count followed by that many data pool offsets;
                        // each offset raises its data pool reference count.
                        uint numOfOffsets = cdotMMAccessor.ReadUInt32(localCdotOffset);
                        localCdotOffset += 4;

                        for (int i = 0; i < numOfOffsets; i++)
                        {
                            uint dataChunkOffset = cdotMMAccessor.ReadUInt32(localCdotOffset);
                            localCdotOffset += 4;

                            dataPoolChunk.UpdateReferenceCount(dataChunkOffset);
                        }
                    }
                }
            }
        }

        #endregion

        #region OffsetMap Helper

        /// <summary>
        /// Maps lookup, usecase and content IDs back onto the table's secondary sequences using the
        /// actual array lengths. With 2 lookup and 4 usecase IDs, sequences 0 to 1 read lookupIds,
        /// 2 to 5 read usecaseIds[0..3] and 6 reads cdftIds[0]. For tables 23 and 46 the usecase
        /// array can end with the volume index appended during lookup.
        /// </summary>
        private SecondaryIndices GetSecondaryIndicesFromLutUseCaseCdft_DynamicTbl(TableDefinition tDef, uint[] lookupIds, uint[] usecaseIds, uint[] cdftIds, uint dataOffset)
        {
            uint[] secIdxValList = new uint[tDef.SecondaryIndicesType.Count];
            for (int j = 0; j < tDef.SecondaryIndicesType.Count; j++)
            {
                if (tDef.SecondaryIndicesType[j].Sequence < lookupIds.Length)
                {
                    secIdxValList[j] = lookupIds[tDef.SecondaryIndicesType[j].Sequence];
                }
                else if (tDef.SecondaryIndicesType[j].Sequence < (lookupIds.Length + usecaseIds.Length))
                {
                    secIdxValList[j] = usecaseIds[tDef.SecondaryIndicesType[j].Sequence - lookupIds.Length];
                }
                else
                {
                    secIdxValList[j] = cdftIds[tDef.SecondaryIndicesType[j].Sequence - lookupIds.Length - usecaseIds.Length];
                }
            }

            return new SecondaryIndices(secIdxValList, dataOffset);
        }

        /// <summary>
        /// Like the dynamic mapping, but the usecase range is one ID shorter, so the last usecase
        /// ID is never placed. With 2 lookup and 4 usecase IDs, sequences 2 to 4 read
        /// usecaseIds[0..2] and sequence 5 reads cdftIds[5 - 2 - 3] = cdftIds[0].
        /// </summary>
        private SecondaryIndices GetSecondaryIndicesFromLutUseCaseCdft_StaticTbl(TableDefinition tDef, uint[] lookupIds, uint[] usecaseIds, uint[] cdftIds, uint dataOffset)
        {
            //Assume lutids and usecase ids are one in the same order as for static table...
            uint[] secIdxValList = new uint[tDef.SecondaryIndicesType.Count];
            for (int j = 0; j < tDef.SecondaryIndicesType.Count; j++)
            {
                if (tDef.SecondaryIndicesType[j].Sequence < lookupIds.Length)
                {
                    secIdxValList[j] = lookupIds[tDef.SecondaryIndicesType[j].Sequence];
                }
                else if (tDef.SecondaryIndicesType[j].Sequence < (lookupIds.Length + (usecaseIds.Length - 1)))
                {
                    secIdxValList[j] = usecaseIds[tDef.SecondaryIndicesType[j].Sequence - lookupIds.Length];
                }
                else
                {
                    secIdxValList[j] = cdftIds[tDef.SecondaryIndicesType[j].Sequence - lookupIds.Length - (usecaseIds.Length -1)];
                }
            }

            return new SecondaryIndices(secIdxValList, dataOffset);
        }

        /// <summary>
        /// Turns every resolved row of a lookup entry into a SecondaryIndices carrying the row's
        /// data-offset value, and adds it to secIndexList keyed by its value array. A key already
        /// present keeps its first SecondaryIndices and later rows with the same values are
        /// skipped.
        /// </summary>
        public override void InitVocoderSecondaryIndices(TableDefinition tDef, VocoderLib vocoderLib, DynamicVocoderLib dynamicVocoderLib, Dictionary<ulong, AccessorInfo> accessorMap, LutChunkData lutChunkData, ref Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> vocoderModuleTypeMap, ref SortedList<uint[], SecondaryIndices> secIndexList)
        {
            List<UseCaseCdftCdotData> ofstDataList = GetUseCaseCdftCdotListForLutChunk(tDef, vocoderLib, dynamicVocoderLib, lutChunkData, accessorMap, ref vocoderModuleTypeMap);

            foreach (UseCaseCdftCdotData indicesData in ofstDataList)
            {
                uint[] usecaseIds = indicesData.UseCaseIds;
                uint[] cdftIds = indicesData.CdftIds;
                uint cdotOffset = indicesData.CdotOffset;

                SecondaryIndices secIdx = null;

                if (tDef.TableID == 23u || tDef.TableID == 46u)
                {
                    secIdx = GetSecondaryIndicesFromLutUseCaseCdft_DynamicTbl(tDef, lutChunkData.LookupIds.Ids, usecaseIds, cdftIds, cdotOffset);
                }
                else
                {
                    secIdx = GetSecondaryIndicesFromLutUseCaseCdft_StaticTbl(tDef, lutChunkData.LookupIds.Ids, usecaseIds, cdftIds, cdotOffset);
                }
                // The value list is copied into a fresh array so it can serve as the SortedList
                // key.
                uint[] secIdxVals = new uint[secIdx.IdxValueList.Count];
                secIdx.IdxValueList.CopyTo(secIdxVals, 0);
                if (!secIndexList.ContainsKey(secIdxVals))
                {
                    secIndexList.Add(secIdxVals, secIdx);
                }
            }
        }

        /// <summary>
        /// Resolves a lookup entry into rows of usecase IDs, content IDs and data offset. The OFST
        /// and CVD records at the entry's offsets must have equal counts and fit their chunks;
        /// combination j of the CVD record pairs with OFST pair j, whose content and data-offset
        /// records must again have equal counts. Each content ID set, paired with the data offset
        /// at the same position, yields a row when the combination resolves to a usecase. Types
        /// found or assigned for content IDs are written back into vocoderModuleTypeMap, which the
        /// caller keeps across entries. If any of the four views is null, the list comes back
        /// empty.
        /// </summary>
        private List<UseCaseCdftCdotData> GetUseCaseCdftCdotListForLutChunk(TableDefinition tDef, VocoderLib vocoderLib, DynamicVocoderLib dynamicVocoderLib, LutChunkData lutChunkData, Dictionary<ulong, AccessorInfo> accessorMap, ref Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> vocoderModuleTypeMap)
        {
            AccessorInfo ofstAccessorInfo = accessorMap[OFSTChunkID];
            AccessorInfo cvdAccessorInfo = accessorMap[CVDOffsetChunkID];
            AccessorInfo contentAccessorInfo = accessorMap[ContentChunkID];
            AccessorInfo dataAccessorInfo = accessorMap[dataOffsetChunkID];

            MemoryMappedViewAccessor ofstMMAccessor = ofstAccessorInfo.MemoryMapViewAccessor;
            MemoryMappedViewAccessor contentMMAccessor = contentAccessorInfo.MemoryMapViewAccessor;
            MemoryMappedViewAccessor cvdMMAccessor = cvdAccessorInfo.MemoryMapViewAccessor;
            MemoryMappedViewAccessor dataMMAccessor = dataAccessorInfo.MemoryMapViewAccessor;

            List<UseCaseCdftCdotData> lutResults = new List<UseCaseCdftCdotData>();

            VocoderLutChunkData vocoderLutChunkData = (VocoderLutChunkData)lutChunkData;
            uint ofstOffset = vocoderLutChunkData.OfstOffset;
            uint cvdOffset = vocoderLutChunkData.CvdOffset;
            uint cdotOffset = 0;

            if ((ofstMMAccessor != null) && cvdMMAccessor != null && contentMMAccessor != null && dataMMAccessor != null)
            {
                int ofstNumElements = ofstMMAccessor.ReadInt32(ofstOffset);
                ofstOffset += 4;

                int cvdNumElements = cvdMMAccessor.ReadInt32(cvdOffset);
                cvdOffset += 4;

                if (ofstNumElements != cvdNumElements)
                {
                    QSMResult.LogError("Length mismatch for OFST and CVD chunks!", QSM_RESULT.ERROR_UNKNOWN);
                    return lutResults;
                }

                // Bounds are computed in ulong so large counts cannot wrap. With 3 combinations of
                // 8 IDs, the CVD record needs 96 bytes after its count, and the OFST record needs
                // 3 * 8 = 24.
                if (cvdNumElements < 0
                    || cvdOffset + (ulong)cvdNumElements * 4 * (ulong)NumOfIDsInCvdChunk > cvdAccessorInfo.Length
                    || ofstOffset + (ulong)ofstNumElements * 8 > ofstAccessorInfo.Length)
                {
                    QSMResult.LogError("Number of entries in OFST and CVD chunks exceeds their data length", QSM_RESULT.ERROR_UNKNOWN);
                    return lutResults;
                }

                //Fill the cvdCombList....
                List<CVDCombination> cvdCombList = new List<CVDCombination>();
                for (int i = 0; i < cvdNumElements; i++)
                {
                    uint[] cvdIds = new uint[NumOfIDsInCvdChunk];
                    cvdMMAccessor.ReadArray<uint>(cvdOffset, cvdIds, 0, NumOfIDsInCvdChunk);
                    cvdOffset += (uint)(4 * NumOfIDsInCvdChunk);

                    CVDCombination temp = new CVDCombination(cvdIds);
                    cvdCombList.Add(temp);
                }

                // An entry with no CVD combinations produces no rows.
                if (cvdCombList.Count == 0)
                    return lutResults;

                for (int j = 0; j < ofstNumElements; j++)
                {
                    uint ofstCdftOffset = ofstMMAccessor.ReadUInt32(ofstOffset);
                    ofstOffset += 4;

                    uint ofstCdotOffset = ofstMMAccessor.ReadUInt32(ofstOffset);
                    ofstOffset += 4;

                    uint numOfCDFT = contentMMAccessor.ReadUInt32(ofstCdftOffset);
                    ofstCdftOffset += 4;

                    uint numOfCDOT = dataMMAccessor.ReadUInt32(ofstCdotOffset);
                    ofstCdotOffset += 4;

                    // A content and data-offset count mismatch ends the whole scan without
                    // logging, returning only the rows already collected from earlier pairs.
                    if (numOfCDFT != numOfCDOT)
                    {
                        return lutResults;
                    }

                    // Content records take NumOfIDsInContentChunk IDs per element and data-offset
                    // records one uint per element, which sets these two bounds.
                    if (ofstCdftOffset + (ulong)numOfCDFT * 4 * (ulong)NumOfIDsInContentChunk > contentAccessorInfo.Length
                        || ofstCdotOffset + (ulong)numOfCDOT * 4 > dataAccessorInfo.Length)
                    {
                        QSMResult.LogError("Number of entries in content and data offset chunks exceeds their data length", QSM_RESULT.ERROR_UNKNOWN);
                        return lutResults;
                    }

                    for (int i = 0; i < numOfCDFT; i++)
                    {
                        uint[] cdftIds = new uint[NumOfIDsInContentChunk];
                        contentMMAccessor.ReadArray<uint>(ofstCdftOffset, cdftIds, 0, NumOfIDsInContentChunk);
                        ofstCdftOffset += (uint)(4 * NumOfIDsInContentChunk);

                        cdotOffset = dataMMAccessor.ReadUInt32(ofstCdotOffset);
                        ofstCdotOffset += 4;

                        DIRECTION direction = DIRECTION.BOTH;
                        VOCODER_MODULE_TYPE vocoderType = VOCODER_MODULE_TYPE.TX;

                        // VOCODER_MODULE_TYPE_DIRECTION is a struct, so a changed copy must be
                        // stored back into the map for the change to persist. For tables 24 and 47
                        // a TX type is retyped as RX_RATE_MATCH.
                        if (vocoderModuleTypeMap.ContainsKey(cdftIds[0]))
                        {
                            direction = vocoderModuleTypeMap[cdftIds[0]].Direction;
                            vocoderType = vocoderModuleTypeMap[cdftIds[0]].VocoderModuleType;

                            if (vocoderType == VOCODER_MODULE_TYPE.TX 
                                && (tDef.TableID == 24u || tDef.TableID == 47u))
                            {
                                VOCODER_MODULE_TYPE_DIRECTION temp = vocoderModuleTypeMap[cdftIds[0]];
                                temp.VocoderModuleType = VOCODER_MODULE_TYPE.RX_RATE_MATCH;
                                vocoderModuleTypeMap[cdftIds[0]] = temp;
                                vocoderType = VOCODER_MODULE_TYPE.RX_RATE_MATCH;
                            }
                        }
                        else
                        {
                            // A content ID seen for the first time is recorded as RX, with type TX
                            // for tables 23 and 46 and RX_RATE_MATCH otherwise, so later rows with
                            // the same content ID reuse this choice.
                            direction = DIRECTION.RX;
                            if (tDef.TableID == 23u || tDef.TableID == 46u)
                            {
                                vocoderType = VOCODER_MODULE_TYPE.TX;
                            }
                            else
                            {
                                vocoderType = VOCODER_MODULE_TYPE.RX_RATE_MATCH;
                            }

                            VOCODER_MODULE_TYPE_DIRECTION typeDirection;
                            typeDirection.Direction = direction;
                            typeDirection.VocoderModuleType = vocoderType;
                            vocoderModuleTypeMap.Add(cdftIds[0], typeDirection);
                        }

                        UsecaseCombination coppUseCase;
                        VOCODER_MODULE_TYPE tempMType = VOCODER_MODULE_TYPE.TX;
                        // The static library is tried first; if it fails, the combination is
                        // rebuilt from its fields with a trailing 0 and passed to the dynamic
                        // library. For tables 23 and 46 the combination's volume index is appended
                        // to the usecase IDs, matching the extra usecase slot the dynamic
                        // secondary mapping reads.
                        bool success = vocoderLib.GetCoppUseCaseID(cvdCombList[j], direction, vocoderType, out tempMType, out coppUseCase);

                        if (!success)
                        {
                            QSM_Interfaces.ACDBDataProcessor.CustomCVDCombination customCVdComb = new QSM_Interfaces.ACDBDataProcessor.CustomCVDCombination(cvdCombList[j].NWID, cvdCombList[j].VOCODER_TYPE_ID,
                                cvdCombList[j].TX_VOCODER_MODE_ID, cvdCombList[j].RX_VOCODER_MODE_ID, cvdCombList[j].TX_VOC_SR_ID,
                                cvdCombList[j].RX_VOC_SR_ID, cvdCombList[j].FEATURE_ID, 0);
                            success = dynamicVocoderLib.GetUiCombination(customCVdComb, out coppUseCase);
                            if (success)
                            {
                                if (tDef.TableID == 23u || tDef.TableID == 46u)
                                {
                                    coppUseCase.VOLUME_IDX = cvdCombList[j].VOLUME_IDX_ID;
                                    //Add volIdx id at end of uesIds...
                                    coppUseCase.UseCaseIds = new List<uint>(coppUseCase.UseCaseIds) { coppUseCase.VOLUME_IDX }.ToArray();
                                }
                            }
                        }

                        // When the type is still TX, the module type the static library reported
                        // replaces the stored type for this content ID.
                        if (vocoderType == VOCODER_MODULE_TYPE.TX 
                            && vocoderModuleTypeMap.ContainsKey(cdftIds[0]))
                        {
                            VOCODER_MODULE_TYPE_DIRECTION temp = vocoderModuleTypeMap[cdftIds[0]];
                            temp.VocoderModuleType = tempMType;
                            vocoderModuleTypeMap[cdftIds[0]] = temp;
                        }

                        // Rows whose combination resolves in neither library are left out of the
                        // result.
                        if (success)
                        {
                            UseCaseCdftCdotData lutResult;
                            lutResult.UseCaseIds = coppUseCase.UseCaseIds;
                            lutResult.CdftIds = cdftIds;
                            lutResult.CdotOffset = cdotOffset;
                            lutResults.Add(lutResult);
                        }
                    }
                }
            }
            return lutResults;
        }

        #endregion

        #region Init Offsets

        /// <summary>
        /// Parses the CVD chunk into records of a count and count * NumOfIDsInCvdChunk uint IDs,
        /// keyed by each record's start offset, with payloads stored under the MD5 hash of their
        /// bytes as a Guid. With 8 IDs per combination, a count of 3 gives a 96-byte payload and a
        /// 100-byte record. A truncated or oversized record stops parsing, and the returned length
        /// is the end of the last complete record.
        /// </summary>
        private CvdOffsetMap InitializeCvdMap(AccessorInfo cvdAccessorInfo)
        {
            uint pos = 0;
            uint begin = 0;
            MemoryMappedViewAccessor cvdMMAccessor = cvdAccessorInfo.MemoryMapViewAccessor;
            uint chunkLength = cvdAccessorInfo.Length;
            SortedDictionary<uint, PayloadCount> ofsetMap = new SortedDictionary<uint, PayloadCount>();
            Dictionary<Guid, byte[]> dataPayloadMap = new Dictionary<Guid, byte[]>();

            while (pos < chunkLength)
            {
                if (chunkLength - pos < 4)
                {
                    QSMResult.LogError("Truncated entry in CVD chunk", QSM_RESULT.ERROR_UNKNOWN);
                    break;
                }
                uint numOfElements = cvdMMAccessor.ReadUInt32(pos);
                ulong payloadSize = (ulong)numOfElements * 4 * (ulong)NumOfIDsInCvdChunk;
                // The subtraction cannot underflow, because the previous check leaves at least 4
                // bytes after pos.
                if (payloadSize > chunkLength - pos - 4)
                {
                    QSMResult.LogError("Number of entries in CVD chunk exceeds its data length", QSM_RESULT.ERROR_UNKNOWN);
                    break;
                }
                pos += 4;

                uint payloadLength = (uint)payloadSize;
                byte[] currentPayloadArray = new byte[payloadLength];
                cvdMMAccessor.ReadArray<byte>(pos, currentPayloadArray, 0, (int)payloadLength);
                pos += payloadLength;

                Guid hash = new Guid(GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(currentPayloadArray));
                PayloadCount payInfo = new PayloadCount(hash, false);
                ofsetMap.Add(begin, payInfo);
                dataPayloadMap.Add(hash, currentPayloadArray);
                begin = pos;
            }

            return new CvdOffsetMap(NumOfIDsInCvdChunk, ofsetMap, dataPayloadMap, pos);
        }

        /// <summary>
        /// Parses the OFST chunk the same way, with a fixed 2 IDs per element (content offset, data
        /// offset), so each element is 8 bytes. Unlike the other parsers, identical payloads are
        /// tolerated: both start offsets map to the same hash, only the first payload is stored,
        /// and duplicateExists tells the map this happened.
        /// </summary>
        private OfstOffsetMap InitializeOfstMap(AccessorInfo ofstAccessorInfo)
        {
            uint pos = 0;
            uint begin = 0;
            MemoryMappedViewAccessor ofstMMAccessor = ofstAccessorInfo.MemoryMapViewAccessor;
            uint chunkLength = ofstAccessorInfo.Length;
            SortedDictionary<uint, PayloadCount> ofsetMap = new SortedDictionary<uint, PayloadCount>();
            Dictionary<Guid, byte[]> dataPayloadMap = new Dictionary<Guid, byte[]>();
            bool duplicateExists = false;
            while (pos < chunkLength)
            {
                #region Fill the datachunk with raw ids in order...
                if (chunkLength - pos < 4)
                {
                    QSMResult.LogError("Truncated entry in OFST chunk", QSM_RESULT.ERROR_UNKNOWN);
                    break;
                }
                uint numOfSecIndices = ofstMMAccessor.ReadUInt32(pos);
                ulong payloadSize = (ulong)numOfSecIndices * 4 * 2;
                if (payloadSize > chunkLength - pos - 4)
                {
                    QSMResult.LogError("Number of entries in OFST chunk exceeds its data length", QSM_RESULT.ERROR_UNKNOWN);
                    break;
                }
                pos += 4;

                uint payloadLength = (uint)payloadSize;
                byte[] currentPayloadArray = new byte[payloadLength];
                ofstMMAccessor.ReadArray<byte>(pos, currentPayloadArray, 0, (int)payloadLength);
                pos += payloadLength;

                Guid hash = new Guid(GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(currentPayloadArray));
                PayloadCount payInfo = new PayloadCount(hash, false);
                ofsetMap.Add(begin, payInfo);
                if (dataPayloadMap.ContainsKey(hash))
                {
                    duplicateExists = true;
                }
                else
                {
                    dataPayloadMap.Add(hash, currentPayloadArray);
                }
                begin = pos;
                #endregion
            }

            return new OfstOffsetMap(2, ofsetMap, dataPayloadMap, pos, duplicateExists);
        }

        /// <summary>
        /// Parses the content chunk into records of a count and count * NumOfIDsInContentChunk uint
        /// IDs, hashed and keyed by start offset like the other chunk parsers.
        /// </summary>
        protected CdftOffsetMap InitializeCdftMap(AccessorInfo cdftAccessorInfo)
        {
            uint pos = 0;
            uint begin = 0;
            MemoryMappedViewAccessor cdftMMAccessor = cdftAccessorInfo.MemoryMapViewAccessor;
            uint chunkLength = cdftAccessorInfo.Length;
            SortedDictionary<uint, PayloadCount> ofsetMap = new SortedDictionary<uint, PayloadCount>();
            Dictionary<Guid, byte[]> dataPayloadMap = new Dictionary<Guid, byte[]>();
            while (pos < chunkLength)
            {
                #region Fill the datachunk with raw ids in order...
                if (chunkLength - pos < 4)
                {
                    QSMResult.LogError("Truncated entry in content chunk", QSM_RESULT.ERROR_UNKNOWN);
                    break;
                }
                uint numOfCDFT = cdftMMAccessor.ReadUInt32(pos);
                ulong payloadSize = (ulong)numOfCDFT * 4 * (ulong)NumOfIDsInContentChunk;
                if (payloadSize > chunkLength - pos - 4)
                {
                    QSMResult.LogError("Number of entries in content chunk exceeds its data length", QSM_RESULT.ERROR_UNKNOWN);
                    break;
                }
                pos += 4;

                uint payloadLength = (uint)payloadSize;
                byte[] currentPayloadArray = new byte[payloadLength];
                cdftMMAccessor.ReadArray<byte>(pos, currentPayloadArray, 0, (int)payloadLength);
                pos += payloadLength;

                Guid hash = new Guid(GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(currentPayloadArray));
                PayloadCount payInfo = new PayloadCount(hash, false);
                ofsetMap.Add(begin, payInfo);
                dataPayloadMap.Add(hash, currentPayloadArray);
                begin = pos;
                #endregion
            }

            return new CdftOffsetMap(NumOfIDsInContentChunk, ofsetMap, dataPayloadMap, pos);
        }

        /// <summary>
        /// Builds the offset maps for the content, data-offset, OFST and CVD chunks and appends
        /// them to offsetsMapList; consumers look them up by type, so their order in the list does
        /// not matter. All four chunk IDs must be present in accessorMap.
        /// </summary>
        public override void InitializeOffsetsMap(Dictionary<ulong, AccessorInfo> accessorMap, ref List<OffsetMap> offsetsMapList)
        {
            //Fill CDFTOffsetMap
            AccessorInfo cdftAccessorInfo = accessorMap[ContentChunkID];
            CdftOffsetMap cdftOffsetMap = InitializeCdftMap(cdftAccessorInfo);

            AccessorInfo cdotAccessorInfo = accessorMap[DataOffsetChunkID];
            CdotOffsetMap cdotOffsetMap = InitializeCdotMap(cdotAccessorInfo);

            AccessorInfo ofstAccessorInfo = accessorMap[OFSTChunkID];
            OfstOffsetMap ofstOffsetMap = InitializeOfstMap(ofstAccessorInfo);

            AccessorInfo cvdAccessorInfo = accessorMap[CVDOffsetChunkID];
            CvdOffsetMap cvdOffsetMap = InitializeCvdMap(cvdAccessorInfo);

            offsetsMapList.Add(cdftOffsetMap);
            offsetsMapList.Add(cdotOffsetMap);
            offsetsMapList.Add(ofstOffsetMap);
            offsetsMapList.Add(cvdOffsetMap);
        }

        #endregion
    }
}
