using System;
using System.Collections.Generic;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using ResourcesLibrary;
using System.IO;
using System.IO.MemoryMappedFiles;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    /// <summary>
    /// Class that handles mapping for a common table. A common table has a lut or regular content chunk mapping defined
    /// This class allows creation of these chunks based on vocoder lookup ids. 
    /// A common lut data is different from regular common table data due to following reasons
    /// 1. Different primary sets (cal set id, dev id) map to same lut data
    /// 2. A primary set may map to different lut data. CDFT is the grain of indexing. therefore, this mapping depends 
    ///     on the secondary sets (post processor parameters)
    /// 
    /// A lut data is formed after converting cal set ids and dev ids to appropriate vocoder tx/rx/sra/ming table ids.
    /// A content chunk is formed after converting cal set id and dev id to CDFT ids
    /// 
    /// A common lut content chunk data is comprised of:
    /// [
    /// dev ids -> cal set ids(20, 24, 27, 30) -> Lut chunk of 8 ids,
    ///  plus dev id (33) -> CDFT ids (7)-> common table data (M[cdot][data])
    ///     lut content chunk = {struct LUT}*k
    ///     {
    ///         uint[8] lutdata;
    ///         uint[7] offset into 'common table data';
    ///         uint offset into 'common table data';
    ///     }
    /// </summary>
    class ACDBVocoderCommonTableChunkMappingDef : ACDBCommonTableChunkMappingDef
    {
        /// <summary>
        /// Number of ids in lookup
        /// 4 for vocoder -> cal set id, dev timing id, dev rx, dev tx
        /// 8 for vocoder lookup -> rx table, tx table, sra table, ming table ids, 4 sample rates, 2 svp ids, 1 common id 
        /// </summary>
        private int numOfIDsInUseCase;
        public int NumOfIDsInUseCase { get { return numOfIDsInUseCase; } }
        private Dictionary<uint, string> moduleMapping = new Dictionary<uint, string>();

        public ACDBVocoderCommonTableChunkMappingDef(int numOfIDsInLookUpChunk1, int numOfIDsInUseCase1, int numOfIDsInCvd1,
                    int numOfIDsInContentChunk1, UInt64 lookupChunkID1, UInt64 contentChunkID1, UInt64 dataOffsetChunkID1, UInt32 tblID1)
            : base(numOfIDsInLookUpChunk1, numOfIDsInContentChunk1, lookupChunkID1, contentChunkID1, dataOffsetChunkID1, tblID1)
        {
            numOfIDsInUseCase = numOfIDsInUseCase1;
            // numOfIDsInTbl counts use-case ids plus content ids, as seen from the table
            // definition, while numOfRawIDsInTbl counts stored lookup ids plus content ids, as
            // laid out in the chunk. The two differ whenever the use-case width and the lookup
            // width differ.
            numOfIDsInTbl = numOfIDsInUseCase1 + numOfIDsInContentChunk1;
            numOfRawIDsInTbl = numOfIDsInLookUpChunk1 + numOfIDsInContentChunk1;
            // Maps the first content id to the direction string passed to getStreamTableIndices.
            // Only these five ids are accepted; three map to RX and two to TX.
            moduleMapping.Add(0x10EE3, "RX");
            moduleMapping.Add(0x10EEC, "RX");
            moduleMapping.Add(0x10F0B, "RX");
            moduleMapping.Add(0x10F13, "TX");
            moduleMapping.Add(0x10F15, "TX");
        }

        /// <summary>
        /// Read LUT chunk data from mapped view accessor
        /// </summary>
        private CommonLutChunkData GetLutChunk(MemoryMappedViewAccessor accessor, VocoderLib vocoderLib, ref int pos_lookup)
        {
            // An entry is read as NumOfIDsInLookUpChunk uints, then the content chunk offset, then
            // the data offset chunk offset. pos_lookup advances by (NumOfIDsInLookUpChunk + 2) * 4
            // bytes in total.
            uint[] ids = new uint[NumOfIDsInLookUpChunk];
            accessor.ReadArray(pos_lookup, ids, 0, NumOfIDsInLookUpChunk);
            pos_lookup += NumOfIDsInLookUpChunk * 4;
            CVDCombination combination = new CVDCombination(ids);
            PoppUsecaseCombination vocoderCombination;
            // The raw lookup ids are converted to vocoder use-case ids. The entry is keyed by
            // these converted ids, not by the ids as stored.
            vocoderLib.GetPoppUsecaseID(combination, out vocoderCombination);
            uint[] vocoderUseCaseIds = vocoderCombination.UseCaseIds;
            uint cdftData = accessor.ReadUInt32(pos_lookup);
            pos_lookup += 4;
            uint cdotData = accessor.ReadUInt32(pos_lookup);
            pos_lookup += 4;
            IndexIds lutDataIds = new IndexIds(vocoderUseCaseIds);
            CommonLutChunkData lutPayload = new CommonLutChunkData(lutDataIds, cdftData, cdotData);
            return lutPayload;
        }

        public override bool ShouldParseCompleteTable(TableDefinition tDef)
        {
            bool shouldParseCompleteTable = false;
            foreach (TABLE_INDEX_INFO tableIndex in tDef.PrimaryIndicesType)
            {
                // If any primary index lies in the content range, which is sequence
                // NumOfIDsInUseCase or higher, the complete table has to be parsed.
                if (tableIndex.Sequence >= NumOfIDsInUseCase)
                {
                    shouldParseCompleteTable = true;
                    break;
                }
            }
            return shouldParseCompleteTable;
        }

        private void GetLookUpIdsFromPrimarySecondaryIndices(TableDefinition tDef, VocoderLib vocoderLib,
            DynamicVocoderLib dynamicVocoderLib, PrimaryIndices primaryIdx, SecondaryIndices secIdx,
            out IndexIds lookupIdsData, out IndexIds cdftIdsData, out uint cdotIdData)
        {
            uint[] lookupIds = new uint[NumOfIDsInUseCase];
            uint[] cdftIds = new uint[NumOfIDsInContentChunk];
            for (int i = 0; i < tDef.PrimaryIndicesType.Count; i++)
            {
                if (tDef.PrimaryIndicesType[i].Sequence < NumOfIDsInUseCase)
                {
                    // Primary and secondary index types share one sequence space: a sequence below
                    // NumOfIDsInUseCase fills the use-case lookup slot of that number, and any
                    // higher sequence fills a content chunk slot at sequence minus
                    // NumOfIDsInUseCase. Both arrays are fixed-size, so a sequence beyond their
                    // combined width throws IndexOutOfRangeException.
                    lookupIds[tDef.PrimaryIndicesType[i].Sequence] = primaryIdx.IdxValueList[i];
                }
                else
                {
                    cdftIds[tDef.PrimaryIndicesType[i].Sequence - NumOfIDsInUseCase] = primaryIdx.IdxValueList[i];
                }
            }
            for (int i = 0; i < tDef.SecondaryIndicesType.Count; i++)
            {
                if (tDef.SecondaryIndicesType[i].Sequence < NumOfIDsInUseCase)
                {
                    lookupIds[tDef.SecondaryIndicesType[i].Sequence] = secIdx.IdxValueList[i];
                }
                else
                {
                    cdftIds[tDef.SecondaryIndicesType[i].Sequence - NumOfIDsInUseCase] = secIdx.IdxValueList[i];
                }
            }
            //update the lookupIds using the calsetid and dev
            uint[] temp = vocoderLib.getStreamTableIndices(lookupIds, moduleMapping[cdftIds[0]]);
            lookupIdsData = new IndexIds(temp);
            cdftIdsData = new IndexIds(cdftIds);
            cdotIdData = secIdx.DataOffset;
        }

        /// <summary>
        /// NOTE: We do not need accessorMap, offsetMap and dataPoolChunk as this type uses specific conversion API present in
        /// VocoderLib/ConversionLib
        /// </summary>
        public override List<uint[]> GetVocoderRawIdsFromIndices(TableDefinition tDef, VocoderLib vocoderLib,
            DynamicVocoderLib dynamicVocoderLib, PrimaryIndices primaryIdx, SecondaryIndices secIdx,
            Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> moduleType)
        {
            IndexIds lookupIdsData, cdftIdsData;
            uint cdotIdData;
            uint[] rawIdList;
            GetLookUpIdsFromPrimarySecondaryIndices(tDef, vocoderLib, dynamicVocoderLib, primaryIdx, secIdx,
                out lookupIdsData, out cdftIdsData, out cdotIdData);
            rawIdList = new uint[lookupIdsData.Ids.Length + cdftIdsData.Ids.Length];
            int j = 0;
            for (int i = 0; i < lookupIdsData.Ids.Length; i++)
            {
                rawIdList[j] = lookupIdsData.Ids[i];
                j++;
            }
            for (int i = 0; i < cdftIdsData.Ids.Length; i++)
            {
                rawIdList[j] = cdftIdsData.Ids[i];
                j++;
            }
            List<uint[]> listOfRawIds = new List<uint[]>();
            listOfRawIds.Add(rawIdList);
            return listOfRawIds;
        }

        public override void GetVocoderSecondaryIndicesFromRawIds(TableDefinition tDef, VocoderLib vocoderLib,
            DynamicVocoderLib dynamicVocoderLib, Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> vocoderModuleTypeMap,
            uint[] rawIds, ref SecondaryIndices secIdx)
        {
            uint[] rawLookupIds = new uint[NumOfIDsInLookUpChunk];
            uint[] rawCdftIds = new uint[NumOfIDsInContentChunk];
            int z = 0, x = 0;
            // The first NumOfIDsInLookUpChunk raw ids form the lookup combination and the rest are
            // content ids. If rawIds is longer than both arrays together, the write into
            // rawCdftIds throws.
            for (int k = 0; k < rawIds.Length; k++)
            {
                if (k < NumOfIDsInLookUpChunk)
                {
                    rawLookupIds[z] = rawIds[k];
                    z++;
                }
                else
                {
                    rawCdftIds[x] = rawIds[k];
                    x++;
                }
            }
            CVDCombination combination = new CVDCombination(rawLookupIds);
            PoppUsecaseCombination vocoderCombination;
            vocoderLib.GetPoppUsecaseID(combination, out vocoderCombination);
            uint[] vocoderTableIds = vocoderCombination.UseCaseIds;
            uint[] idxValueList = new uint[tDef.SecondaryIndicesType.Count];
            for (int i = 0; i < tDef.SecondaryIndicesType.Count; i++)
            {
                // Secondary sequences are resolved against the converted vocoder table ids first.
                // Sequences past that length index into the raw content ids.
                if (tDef.SecondaryIndicesType[i].Sequence < vocoderTableIds.Length)
                {
                    idxValueList[i] = vocoderTableIds[tDef.SecondaryIndicesType[i].Sequence];
                }
                else
                {
                    idxValueList[i] = rawCdftIds[tDef.SecondaryIndicesType[i].Sequence - vocoderTableIds.Length];
                }
            }
            secIdx = new SecondaryIndices(idxValueList);
        }

        public override PrimaryIndices GetPrimaryIndicesFromRawIds(TableDefinition tDef, uint[] ids)
        {
            //First n ids are to find LUT, Next 7 are index into cdft. 
            uint[] idxValueList = new uint[tDef.PrimaryIndicesType.Count];
            for (int i = 0; i < tDef.PrimaryIndicesType.Count; i++)
            {
                // A sequence above ids.Length returns null. One equal to ids.Length is still
                // checked by the lines that follow.
                if (tDef.PrimaryIndicesType[i].Sequence > ids.Length)
                {
                    return null;
                }
                // Any primary index in the use-case range makes these raw ids unusable for primary
                // indices, so null is returned.
                if (tDef.PrimaryIndicesType[i].Sequence < NumOfIDsInUseCase)
                {
                    return null;
                }
                //primary indices wil have index into cdft which is 7
                idxValueList[i] = ids[tDef.PrimaryIndicesType[i].Sequence + numOfIDsInLookUpChunk - NumOfIDsInUseCase];
            }
            return new PrimaryIndices(idxValueList);
        }

        public override void InitVocoderTableIndices(TableDefinition tDef, VocoderLib vocoderLib,
            List<OffsetMap> offsetMap, DataPoolChunk dataPoolChunk,
            DevicePropertyList devPropertyList,
            Dictionary<UInt64, AccessorInfo> accessorMap,
            ref Dictionary<PrimaryIndices, List<SecondaryIndices>> indexList)
        {
            int pos = 0;
            AccessorInfo accessorInfo = accessorMap[LookupChunkID];
            AccessorInfo accessorInfo1 = accessorMap[ContentChunkID];
            AccessorInfo accessorInfo2 = accessorMap[dataOffsetChunkID];
            MemoryMappedViewAccessor accessor = accessorInfo.MemoryMapViewAccessor;
            UInt32 length = accessorInfo.Length;
            MemoryMappedViewAccessor accessor1 = accessorInfo1.MemoryMapViewAccessor;
            MemoryMappedViewAccessor accessor2 = accessorInfo2.MemoryMapViewAccessor;
            CdftOffsetMap cdftMap = (CdftOffsetMap)offsetMap.Find(x => x.Type == OFFSET_TYPE.CDFT);
            CdotOffsetMap cdotMap = (CdotOffsetMap)offsetMap.Find(x => x.Type == OFFSET_TYPE.CDOT);
            if (accessor != null)
            {
                int numLUTEntries = accessor.ReadInt32(pos);
                // Each entry takes NumOfIDsInLookUpChunk lookup ids plus a content offset and a
                // data offset, at 4 bytes each, and the chunk length also covers the 4-byte count.
                // For example, 10 entries with 8 lookup ids need 10*10*4 = 400 bytes, so the
                // length must be 404. On a mismatch nothing is added to indexList.
                if (numLUTEntries * (NumOfIDsInLookUpChunk + 2) * 4 != length - 4)
                {
                    QSMResult.LogError("Number of entries in a chunk: '" +
                        ACDBChunkIds.ConvertChunkIDtoString(LookupChunkID) +
                        "' does not match its data length", QSM_RESULT.ERROR_UNKNOWN);
                    return;
                }
                pos += 4;
                //Read each entry
                while (pos < length)
                {
                    //read an LUT entry
                    CommonLutChunkData currentRow = GetLutChunk(accessor, vocoderLib, ref pos);
                    // Reference counts are raised once per lookup row, even when several rows
                    // share the same content or data offset.
                    cdftMap.UpdateReferenceCount(currentRow.CdftOffset);
                    cdotMap.UpdateReferenceCount(currentRow.CdotOffset);
                    IEnumerable<CdftCdotData> lstCdftcdotData = GetCdftCdotListForLutChunk(tDef, currentRow, accessor1, accessor2);
                    foreach (CdftCdotData cdftCdotItr in lstCdftcdotData)
                    {
                        uint[] cdftIds = cdftCdotItr.CdftIds;
                        uint cdotOffset = cdftCdotItr.CdotOffset;
                        // The data pool count is raised once per content and data offset pair
                        // found under this row.
                        dataPoolChunk.UpdateReferenceCount(cdotOffset);
                        //Primary indices should be the id of the LUT and the index into the cdft
                        PrimaryIndices primIdx = GetPrimaryIndicesFromLutCdft(tDef, currentRow, cdftIds);
                        //Secondary indices should be the tx/rx/common/svp/ming/phat/sra:16-48 and offset into a common data pool which
                        //should be unique for each customized post processing parameters
                        SecondaryIndices secIdx = GetSecondaryIndicesFromLutCdft(tDef, currentRow, cdftIds, cdotOffset);
                        // Different lookup rows can produce equal primary indices, so their
                        // secondary lists are merged under one key.
                        if (!indexList.ContainsKey(primIdx))
                        {
                            indexList.Add(primIdx, new List<SecondaryIndices>()); //the sec index wil have rx, tx, common ids
                        }
                        indexList[primIdx].Add(secIdx);
                    }
                }
            }
        }

        /// <summary>
        /// convert read map to temporary chunk files (acdb)
        /// This function updates the offset in the tables to have a new offset into the 
        /// common content chunk.
        /// </summary>
        public override QSM_RESULT SaveVocoderTableIndices(TableDefinition tDef,
            VocoderLib vocoderLib, DynamicVocoderLib dynamicVocoderLib,
            Dictionary<PrimaryIndices, Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION>> updatedVocoderTypeMap,
            Dictionary<PrimaryIndices, List<SecondaryIndices>> indexList, ref Dictionary<UInt64, string> calChunkData)
        {
            QSM_RESULT retVal = QSM_RESULT.ERROR_UNKNOWN;
            CdftOffsetMap cdftMap = new CdftOffsetMap(NumOfIDsInContentChunk);
            CdotOffsetMap cdotMap = new CdotOffsetMap();
            List<CommonLutChunkData> lstCommonLutChunkData = new List<CommonLutChunkData>();
            SortedDictionary<IndexIds, SortedDictionary<IndexIds, uint>> parsedLutIndexListHash =
                new SortedDictionary<IndexIds, SortedDictionary<IndexIds, uint>>();
            //For each primary Index
            foreach (PrimaryIndices prIndices in indexList.Keys)
            {
                //scan through the list of all secondary indices
                List<SecondaryIndices> lstSecIndices = indexList[prIndices];
                foreach (SecondaryIndices secIndices in lstSecIndices)
                {
                    IndexIds lutIdsData, cdntIdsData;
                    uint cdotIdData;
                    GetLookUpIdsFromPrimarySecondaryIndices(tDef, vocoderLib, dynamicVocoderLib, prIndices, secIndices,
                        out lutIdsData, out cdntIdsData, out cdotIdData);
                    // Rows that share converted lookup ids are grouped together, so each distinct
                    // lookup id set becomes one entry in the lookup chunk. If two secondary
                    // indices give the same content ids under the same lookup ids,
                    // SortedDictionary.Add throws ArgumentException.
                    if (!parsedLutIndexListHash.ContainsKey(lutIdsData))
                    {
                        parsedLutIndexListHash.Add(lutIdsData, new SortedDictionary<IndexIds, uint>() { { cdntIdsData, cdotIdData } });
                    }
                    else
                    {
                        parsedLutIndexListHash[lutIdsData].Add(cdntIdsData, cdotIdData);
                    }
                }
            }
            foreach (IndexIds lutIds in parsedLutIndexListHash.Keys)
            {
                SortedDictionary<IndexIds, uint> data = parsedLutIndexListHash[lutIds];
                // The content ids and data offsets are taken from the same sorted dictionary, so
                // their orders match pairwise. That order sets the layout of each serialized
                // block.
                List<IndexIds> cdftIds = new List<IndexIds>(data.Keys);
                List<uint> cdotIds = new List<uint>(data.Values);
                byte[] cdntIdRawData = CdftOffsetMap.GetRawData(cdftIds);
                byte[] cdotIdRawData = CdotOffsetMap.GetRawData(cdotIds);
                // The offsets returned for the new content and data offset chunks replace the
                // offsets that were read before. They become the only offsets stored in the
                // rebuilt lookup chunk.
                UInt32 newCdntIdData = cdftMap.Add(cdntIdRawData);
                UInt32 newCdotIdData = cdotMap.Add(cdotIdRawData);
                lstCommonLutChunkData.Add(new CommonLutChunkData(lutIds, newCdntIdData, newCdotIdData));
            }
            string cdotFileName = TempFileManager.GetTempFileName("tmp");
            string cdftFileName = TempFileManager.GetTempFileName("tmp");
            string lutFileName = TempFileManager.GetTempFileName("tmp");

            // calChunkData.Add throws if a chunk id is already present, so the caller must pass a
            // map without these three ids.
            cdftMap.WriteRawData(cdftFileName, false);
            calChunkData.Add(ContentChunkID, cdftFileName);
            cdotMap.WriteRawData(cdotFileName, false);
            calChunkData.Add(DataOffsetChunkID, cdotFileName);

            using (FileStream fs = new FileStream(lutFileName, FileMode.Create))
            {
                using (BinaryWriter lutChunk = new BinaryWriter(fs))
                {
                    int numOfLutEntries = lstCommonLutChunkData.Count;
                    // The layout must match what InitVocoderTableIndices reads back: a count, then
                    // per entry the lookup ids, the content offset and the data offset.
                    lutChunk.Write(numOfLutEntries);        //4 bytes
                    foreach (CommonLutChunkData item in lstCommonLutChunkData)
                    {
                        lutChunk.Write(item.LookupIds.RawData);//4*numOfIDsInLookUpChunk bytes
                        lutChunk.Write(item.CdftOffset);    //4 bytes
                        lutChunk.Write(item.CdotOffset);    //4 bytes
                    }
                }
                fs.Close();
                // The lookup file is registered only after its writer has been disposed. SUCCESS
                // is set only when every write has completed without an exception.
                calChunkData.Add(LookupChunkID, lutFileName);
                retVal = QSM_RESULT.SUCCESS;
            }
            return retVal;
        }
    }
}
