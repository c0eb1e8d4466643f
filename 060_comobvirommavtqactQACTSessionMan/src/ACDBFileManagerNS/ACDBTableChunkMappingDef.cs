/*
 * Maps one calibration table onto its lookup and data chunks. It holds the table ID, the map
 * profile and the ID counts, and leaves index loading to subclasses through InitPrimaryIndices and
 * GetChunksForSecondaryIndices. The virtual init, save, reset and raw-ID hooks by default do
 * nothing, return SUCCESS or return null, so a subclass overrides only what its table kind uses.
 * Shared helpers build PrimaryIndices by picking IDs at each primary index's Sequence position.
 * Another helper splits a memory-mapped cdot chunk into payloads keyed by their MD5 digest.
 */
using System;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using ResourcesLibrary;


namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    internal abstract class ACDBTableChunkMappingDef
    {
        public const int IDSIZE = 4;

        //A table may have N ids but only M of them should be used for referring the
        //data, if the cabilbration file contains a lot of dev combos, so this config
        //is required.
        protected int numOfIDsInTbl;
        protected int numOfRawIDsInTbl;
        private uint tblID;
        private MapProfileType mapProfType;

        //Number of Ids of this given table in one lut chunk
        protected int numOfIDsInLookUpChunk;
        /// <summary>
        /// Not assigned in this class; unless a subclass sets it, it stays 0 and
        /// GetChunksForPrimaryIndices returns a list holding 0.
        /// </summary>
        protected UInt64 lookupChunkID;

        /// <summary>
        /// Subclasses fill primaryIndexList with each PrimaryIndices key and its lookup entries; it
        /// is passed by ref, so an implementation may also replace the dictionary itself.
        /// </summary>
        public abstract void InitPrimaryIndices(TableDefinition tDef, Dictionary<ulong, AccessorInfo> accessorMap,
                                        List<OffsetMap> offsetMap, DataPoolChunk dataPoolChunk,
                                        ref Dictionary<PrimaryIndices, List<LutChunkData>> primaryIndexList);

        /// <summary>
        /// Counterpart of GetChunksForPrimaryIndices: lists the chunk IDs a subclass must read to
        /// resolve secondary indices.
        /// </summary>
        public abstract List<UInt64> GetChunksForSecondaryIndices();

        public uint TblID { get { return tblID; } }
        public MapProfileType MapProfType { get { return mapProfType; } }
        public int NumOfIDsInTbl { get { return this.numOfIDsInTbl; } }
        public int NumOfRawIDsInTbl { get { return numOfRawIDsInTbl; } }
        public int NumOfIDsInLookUpChunk { get { return this.numOfIDsInLookUpChunk; } }
        public UInt64 LookupChunkID { get { return lookupChunkID; } }

        /// <summary>
        /// Only the table ID and map profile are set here; the ID counts and the lookup chunk ID
        /// keep their default 0 until a subclass assigns them.
        /// </summary>
        public ACDBTableChunkMappingDef(uint tblID1, MapProfileType mapProfType1)
        {
            this.tblID = tblID1;
            this.mapProfType = mapProfType1;
        }

        #region VIRTUAL_METHODS

        /// <summary>
        /// Returns true as soon as any primary index sits at or past the number of IDs one lookup
        /// entry holds. Example: with 2 IDs per entry, sequences 0 and 2 give true at 2, while
        /// sequences 0 and 1 give false. An empty index list also gives false.
        /// </summary>
        public virtual bool ShouldParseCompleteTable(TableDefinition tDef)
        {
            bool result = false;

            foreach (TABLE_INDEX_INFO lutIndex in tDef.PrimaryIndicesType)
            {
                if (lutIndex.Sequence >= this.NumOfIDsInLookUpChunk)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// The reset and save hooks below do nothing and report SUCCESS, so callers can invoke them
        /// on any table kind.
        /// </summary>
        public virtual QSM_RESULT ResetCdotData(Dictionary<ulong, AccessorInfo> memoryMappedAccessors, Dictionary<uint, uint> oldNewOffsetList, ref Dictionary<ulong, string> calChunkData)
        {
            return QSM_RESULT.SUCCESS;
        }

        public virtual QSM_RESULT ResetOfstData(Dictionary<ulong, AccessorInfo> memoryMappedAccessors,
            Dictionary<uint, uint> oldNewCdftOffsetList, Dictionary<uint, uint> oldNewOffsetList, ref Dictionary<ulong, string> calChunkData)
        {
            return QSM_RESULT.SUCCESS;
        }


        /// <summary>
        /// The default index-building hooks leave their ref collections exactly as passed.
        /// </summary>
        public virtual void InitVocoderTableIndices(TableDefinition tDef, VocoderLib vocoderLib,
                                                List<OffsetMap> offsetMap, DataPoolChunk dataPoolChunk,
                                                com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.DevicePropertyList devPropertyList,
                                                Dictionary<ulong, AccessorInfo> accessorMap,
                                                ref Dictionary<PrimaryIndices, List<SecondaryIndices>> indexList)
        {
        }


        public virtual void InitTableIndices(TableDefinition tDef, Dictionary<ulong, AccessorInfo> accessorMap,
                                        List<OffsetMap> offsetMap, DataPoolChunk datapoolChunk,
                                        ref Dictionary<PrimaryIndices, List<SecondaryIndices>> indexList)
        {
        }

        public virtual QSM_RESULT SaveVocoderTableIndices(TableDefinition tDef, VocoderLib vocoderLib,
                                                DynamicVocoderLib dynamicVocoderLib,
                                                Dictionary<PrimaryIndices, Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION>> updatedVocoderTypeMap,
                                                Dictionary<PrimaryIndices, List<SecondaryIndices>> indexList,
                                                ref Dictionary<ulong, string> calChunkData)
        {

            return QSM_RESULT.SUCCESS;
        }

        public virtual QSM_RESULT SaveUpdatedVocoderTableIndices(TableDefinition tDef, VocoderLib vocoderLib,
                                                DynamicVocoderLib dynamicVocoderLib,
                                                List<OffsetMap> offsetMap, Dictionary<ulong, AccessorInfo> accessorMap, Dictionary<PrimaryIndices, SavePayload> updatedCalDataMap,
                                                ref Dictionary<ulong, string> calChunkData)
        {
            return QSM_RESULT.SUCCESS;
        }

        public virtual QSM_RESULT SaveTableIndices(TableDefinition tDef,
                                        Dictionary<PrimaryIndices, List<SecondaryIndices>> indexList,
                                        ref Dictionary<ulong, string> calChunkData)
        {
            return QSM_RESULT.SUCCESS;
        }

        public virtual QSM_RESULT SaveUpdatedTableIndices(TableDefinition tDef, List<OffsetMap> offsetMap,
            Dictionary<ulong, AccessorInfo> accessorMap, Dictionary<PrimaryIndices, SavePayload> updatedCalDataMap,
            ref Dictionary<ulong, string> calChunkData)
        {
            return QSM_RESULT.SUCCESS;
        }

        public virtual void InitVocoderSecondaryIndices(TableDefinition tDef, VocoderLib vocoderLib, DynamicVocoderLib dynamicVocoderLib,
                                        Dictionary<ulong, AccessorInfo> accessorMap,
                                        LutChunkData lutChunkData,
                                        ref Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> vocoderModuleTypeMap,
                                        ref SortedList<uint[], SecondaryIndices> secIndexList)
        {
        }



        public virtual void InitSecondaryIndices(TableDefinition tDef, Dictionary<ulong, AccessorInfo> accessorMap,
                                        List<LutChunkData> lutChunkDataList,
                                        ref List<SecondaryIndices> secIndexList)
        {

        }

        /// <summary>
        /// Without an override, this conversion and its vocoder variant return null rather than an
        /// empty list.
        /// </summary>
        public virtual List<uint[]> GetRawIdsFromIndices(TableDefinition tDef, PrimaryIndices primaryIdx, SecondaryIndices secIdx)
        {
            return null;
        }

        public virtual List<uint[]> GetVocoderRawIdsFromIndices(TableDefinition tDef, VocoderLib vocoderLib, DynamicVocoderLib dynamicVocoderLib,
            PrimaryIndices primaryIdx, SecondaryIndices secIdx, Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> moduleType)
        {
            return null;
        }

        public virtual void GetSecondaryIndicesFromRawIds(TableDefinition tblDef, uint[] rawIds, ref SecondaryIndices secIdx)
        {
        }

        public virtual void GetVocoderSecondaryIndicesFromRawIds(TableDefinition tblDef, VocoderLib vocoderLib, DynamicVocoderLib dynamicVocoderLib, Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> vocoderModuleTypeMap,
            uint[] rawIds, ref SecondaryIndices secIdx)
        {
        }

        protected CdotOffsetMap InitializeCdotMap(AccessorInfo cdotAccessorInfo)
        {
            //Load Sub Chunks
            uint offset = 0;
            // Walks the chunk as back-to-back entries, each a 32-bit count followed by its
            // payload, until the length is reached or a stop case below hits.
            MemoryMappedViewAccessor accessor = cdotAccessorInfo.MemoryMapViewAccessor;
            uint cdotSize = cdotAccessorInfo.Length;
            uint previousChunkOffset = 0;
            SortedDictionary<uint, PayloadCount> hashIdList = new SortedDictionary<uint, PayloadCount>();
            Dictionary<Guid, byte[]> hashMapData = new Dictionary<Guid, byte[]>();

            while (offset < cdotSize)
            {
                // The count is multiplied by 4 further down, so it counts 4-byte words, not bytes.
                uint payloadSizeInBytes = accessor.ReadUInt32(offset);
                offset += 4;

                // A zero count ends the walk; offset has already moved past that word, so the
                // returned end offset includes it.
                if (payloadSizeInBytes == 0)
                {
                    break;
                }

                // Casting to ulong keeps the product from wrapping for very large counts; an entry
                // that would run past the chunk length stops the walk instead of reading out of
                // range.
                if (offset + (ulong)payloadSizeInBytes * 4 > cdotSize)
                {
                    break;
                }

                uint payLoadSizeInWords = payloadSizeInBytes * 4; //To convert words to byte
                byte[] payload = new byte[payLoadSizeInWords];
                accessor.ReadArray(offset, payload, 0, (int)payLoadSizeInWords);
                offset += payLoadSizeInWords;

                // The 16-byte MD5 digest fills a Guid exactly, so equal payloads get equal keys,
                // and hashMapData.Add throws ArgumentException if a payload repeats.
                Guid hashId = new Guid(GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(payload));
                PayloadCount payloadCount = new PayloadCount(hashId, false);

                // Entries are keyed by the offset of their count word. Example: a count of 3 at
                // offset 0 reads bytes 4 to 15 and is keyed 0, and the next entry is keyed 16.
                hashIdList.Add(previousChunkOffset, payloadCount);
                hashMapData.Add(hashId, payload);
                previousChunkOffset = offset;
            }

            // The third argument is where the walk stopped: the chunk length, or just past a zero
            // or oversized count word.
            return new CdotOffsetMap(hashIdList, hashMapData, offset);
        }

        /// <summary>
        /// Default does nothing, leaving offsetsMapList unchanged.
        /// </summary>
        public virtual void InitializeOffsetsMap(Dictionary<ulong, AccessorInfo> accessorMap,
            ref List<OffsetMap> offsetsMapList)
        {
        }

        /// <summary>
        /// By default primary indices are read from the single lookup chunk; subclasses that need
        /// more chunks override this.
        /// </summary>
        public virtual List<UInt64> GetChunksForPrimaryIndices()
        {
            return new List<UInt64>() { this.LookupChunkID };
        }

        #endregion

        #region PROTECTED_METHODS
        /// <summary>
        /// Builds the key by taking, for each primary index in order, the lookup ID at its Sequence
        /// position: sequences [2,0] over Ids [10,20,30] give [30,10]. There is no bounds check, so
        /// a Sequence beyond the lookup IDs throws IndexOutOfRangeException.
        /// </summary>
        protected PrimaryIndices GetPrimaryIndicesFromLut(TableDefinition tDef, LutChunkData lutChunk)
        {
            uint[] priIdx = new uint[tDef.PrimaryIndicesType.Count];

            for (int idx = 0; idx < tDef.PrimaryIndicesType.Count; ++idx)
            {
                priIdx[idx] = lutChunk.LookupIds.Ids[tDef.PrimaryIndicesType[idx].Sequence];
            }

            return new PrimaryIndices(priIdx);
        }

        /// <summary>
        /// Picks IDs the same way from a raw ID array, but returns null instead of throwing when
        /// any Sequence is beyond the array. Example: sequence 3 with three IDs gives null.
        /// </summary>
        public virtual PrimaryIndices GetPrimaryIndicesFromRawIds(TableDefinition tDef, uint[] ids)
        {
            uint[] priIdx = new uint[tDef.PrimaryIndicesType.Count];

            for (int idx = 0; idx < tDef.PrimaryIndicesType.Count; ++idx)
            {
                if ((tDef.PrimaryIndicesType[idx].Sequence) >= ids.Length)
                {
                    return null;
                }

                priIdx[idx] = ids[tDef.PrimaryIndicesType[idx].Sequence];
            }

            return new PrimaryIndices(priIdx);
        }



        #endregion
    }
}
