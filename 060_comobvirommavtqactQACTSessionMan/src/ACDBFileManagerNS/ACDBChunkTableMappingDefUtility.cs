/*
 * Maps a calibration table ID to a newly built chunk-mapping profile that names the chunk IDs
 * holding that table's data. A single static method switches on the ID and picks one of four
 * profile types. ACDBCommonTableChunkMappingDef gets three chunk IDs.
 * ACDBSpecialTableChunkMappingDef gets one. ACDBVocoderOffsetTableChunkMappingDef gets five.
 * ACDBVocoderCommonTableChunkMappingDef gets three chunk IDs after four leading numbers. Each
 * profile also receives the table ID it was chosen for and a few per-table numbers that only those
 * types interpret. IDs with no case raise TableNotFoundException, and no state is kept between
 * calls.
 */
using ResourcesLibrary;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    /// <summary>
    /// Static and fieldless, so it can be called from any thread in any order. Every call returns a
    /// new profile instance, so callers never share one mapping object through this class.
    /// </summary>
    internal static class ACDBChunkTableMappingDefUtility
    {
        //Used to get the Chunk definition corresponding to an ACDB chunk ID
        public static ACDBTableChunkMappingDef GetTableChunkMappingProfile(uint tblId)
        {
            // The null start value never reaches the return: every case below overwrites it, and
            // the default case throws instead.
            ACDBTableChunkMappingDef tableChunkProfileMapping = null;

            // The switch compares the raw uint. C# requires every case label to be a distinct
            // constant, so a new table whose ID equals an existing label stops the build rather
            // than silently shadowing that case.
            switch (tblId)
            {
                // Pattern for every Common profile: two numbers, then the chunk IDs in LUT, CDFT,
                // CDOT order, then the same table ID the case matched. Keeping that order matters
                // because all three chunk arguments are the same type, so a swap would still
                // compile.
                case ACDBCalTableIds.AUDPROC_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(3, 2, ACDBChunkIds.AUDPROCLUTCHUNKID, ACDBChunkIds.AUDPROCDFTCHUNKID, ACDBChunkIds.AUDPROCDOTCHUNKID, ACDBCalTableIds.AUDPROC_TBL_ID);
                    break;

                case ACDBCalTableIds.AUDPROCGAINDEPENDNAT_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(3, 2, ACDBChunkIds.AUDPROGAINDEPCLUTCHUNKID, ACDBChunkIds.AUDPROGAINDEPCDFTCHUNKID, ACDBChunkIds.AUDPROGAINDEPCDOTCHUNKID, ACDBCalTableIds.AUDPROCGAINDEPENDNAT_TBL_ID);
                    break;

                case ACDBCalTableIds.AUDPROCVOL_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(3, 2, ACDBChunkIds.AUDVOLCLUTCHUNKID, ACDBChunkIds.AUDVOLCDFTCHUNKID, ACDBChunkIds.AUDVOLCDOTCHUNKID, ACDBCalTableIds.AUDPROCVOL_TBL_ID);
                    break;

                case ACDBCalTableIds.VOCPROC_TBL_ID:
                    // The first number varies by table while the second stays 2 for this group. It
                    // is 7 here, 6 for VOCPROCVOL and 3 for AUDPROC, so copy it from the matching
                    // entry rather than assuming a default.
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(7, 2, ACDBChunkIds.VOCPROCLUTCHUNKID, ACDBChunkIds.VOCPROCDFTCHUNKID, ACDBChunkIds.VOCPROCDOTCHUNKID, ACDBCalTableIds.VOCPROC_TBL_ID);
                    break;

                case ACDBCalTableIds.VOCPROCVOL_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(6, 2, ACDBChunkIds.VOCVOLCLUTCHUNKID, ACDBChunkIds.VOCVOLCDFTCHUNKID, ACDBChunkIds.VOCVOLCDOTCHUNKID, ACDBCalTableIds.VOCPROCVOL_TBL_ID);
                    break;

                case ACDBCalTableIds.AFE_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 2, ACDBChunkIds.AFECLUTCHUNKID, ACDBChunkIds.AFECDFTCHUNKID, ACDBChunkIds.AFECDOTCHUNKID, ACDBCalTableIds.AFE_TBL_ID);
                    break;

                case ACDBCalTableIds.AFECMN_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 2, ACDBChunkIds.AFECMNCLUTCHUNKID, ACDBChunkIds.AFECMNCDFTCHUNKID, ACDBChunkIds.AFECMNCDOTCHUNKID, ACDBCalTableIds.AFECMN_TBL_ID);
                    break;

                // Chunks with no Ldef or Dotdef chunks

                case ACDBCalTableIds.ADIEANC_TBL_ID:
                    // Special profiles take one number, a single LUT chunk ID and the table ID. No
                    // CDFT or CDOT chunk ID is passed for these tables.
                    tableChunkProfileMapping = new ACDBSpecialTableChunkMappingDef(2, ACDBChunkIds.ADIEANCLUTCHUNKID, ACDBCalTableIds.ADIEANC_TBL_ID);
                    break;


                case ACDBCalTableIds.VOCPROC_DEVPAIR_CFG_TBL:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 2, ACDBChunkIds.VOCPROCDEVPAIRPRPTYLUTCHUNKID, ACDBChunkIds.VOCPROCDEVPAIRPRPTYCDFTCHUNKID, ACDBChunkIds.VOCPROCDEVPAIRPRPTYCDOTCHUNKID, ACDBCalTableIds.VOCPROC_DEVPAIR_CFG_TBL);
                    break;
                case ACDBCalTableIds.LSM_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 2, ACDBChunkIds.LSMCLUTCHUNKID, ACDBChunkIds.LSMCDFTCHUNKID, ACDBChunkIds.LSMCDOTCHUNKID, ACDBCalTableIds.LSM_TBL_ID);
                    break;

                case ACDBCalTableIds.CODECFEATURES_TBL_ID:
                    tableChunkProfileMapping = new ACDBSpecialTableChunkMappingDef(2, ACDBChunkIds.CODECFEATLUTCHUNKID, ACDBCalTableIds.CODECFEATURES_TBL_ID);
                    break;

                case ACDBCalTableIds.ADIESIDETONE_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 2, ACDBChunkIds.ADIESIDETONECLUTCHUNKID, ACDBChunkIds.ADIESIDETONECDFTCHUNKID, ACDBChunkIds.ADIESIDETONECDOTCHUNKID, ACDBCalTableIds.ADIESIDETONE_TBL_ID);
                    break;

                case ACDBCalTableIds.ADAPTIVE_ANC_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(1, 2, ACDBChunkIds.ADAPTIVEANCLUTCHUNKID, ACDBChunkIds.ADAPTIVEANCCDFTCHUNKID, ACDBChunkIds.ADAPTIVEANCCDOTCHUNKID, ACDBCalTableIds.ADAPTIVE_ANC_TBL_ID);
                    break;

                case ACDBCalTableIds.VOCPROCVOL_V2_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(7, 2, ACDBChunkIds.VOCVOLV2CLUTCHUNKID, ACDBChunkIds.VOCVOLV2CDFTCHUNKID, ACDBChunkIds.VOCVOLV2CDOTCHUNKID, ACDBCalTableIds.VOCPROCVOL_V2_TBL_ID);
                    break;

                case ACDBCalTableIds.VOICE_VP3_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 2, ACDBChunkIds.VOICEVP3CLUTCHUNKID, ACDBChunkIds.VOICEVP3CDFTCHUNKID, ACDBChunkIds.VOICEVP3CDOTCHUNKID, ACDBCalTableIds.VOICE_VP3_TBL_ID);
                    break;

                case ACDBCalTableIds.AUDIOREC_VP3_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(1, 2, ACDBChunkIds.AUDIORECVP3CLUTCHUNKID, ACDBChunkIds.AUDIORECVP3CDFTCHUNKID, ACDBChunkIds.AUDIORECVP3CDOTCHUNKID, ACDBCalTableIds.AUDIOREC_VP3_TBL_ID);
                    break;

                case ACDBCalTableIds.AUDIOREC_EC_VP3_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 2, ACDBChunkIds.AUDIORECECVP3CLUTCHUNKID, ACDBChunkIds.AUDIORECECVP3CDFTCHUNKID, ACDBChunkIds.AUDIORECECVP3CDOTCHUNKID, ACDBCalTableIds.AUDIOREC_EC_VP3_TBL_ID);
                    break;

                case ACDBCalTableIds.VOCPROC_STAT_TBL_ID:
                    // Vocoder-offset profiles take four numbers and then five chunk IDs in CLUT,
                    // OFST, CDFT, CDOT, CVD order. The OFST and CVD chunks appear only in this
                    // profile type.
                    tableChunkProfileMapping = new ACDBVocoderOffsetTableChunkMappingDef(4, 7, 5, 2, ACDBChunkIds.VOCPROCSTATCLUTCHUNKID, ACDBChunkIds.VOCPROCSTATOFSTCHUNKID, ACDBChunkIds.VOCPROCSTATCDFTCHUNKID, ACDBChunkIds.VOCPROCSTATCDOTCHUNKID, ACDBChunkIds.VOCPROCSTATCVDCHUNKID, ACDBCalTableIds.VOCPROC_STAT_TBL_ID);
                    break;

                case ACDBCalTableIds.VOCPROC_DYN_TBL_ID:
                    // The dynamic table differs from the static one above only in its first three
                    // numbers (3, 8, 6 against 4, 7, 5) and in its own chunk and table IDs. The
                    // fourth number stays 2.
                    tableChunkProfileMapping = new ACDBVocoderOffsetTableChunkMappingDef(3, 8, 6, 2, ACDBChunkIds.VOCPROCDYNCLUTCHUNKID, ACDBChunkIds.VOCPROCDYNOFSTCHUNKID, ACDBChunkIds.VOCPROCDYNCDFTCHUNKID, ACDBChunkIds.VOCPROCDYNCDOTCHUNKID, ACDBChunkIds.VOCPROCDYNCVDCHUNKID, ACDBCalTableIds.VOCPROC_DYN_TBL_ID);
                    break;

                case ACDBCalTableIds.VOCSTRM_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(3, 2, ACDBChunkIds.VOCSTREAMCLUTCHUNKID, ACDBChunkIds.VOCSTREAMCDFTCHUNKID, ACDBChunkIds.VOCSTREAMCDOTCHUNKID, ACDBCalTableIds.VOCSTRM_TBL_ID);
                    break;

                case ACDBCalTableIds.AUDSTRM_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(1, 2, ACDBChunkIds.AUDSTREAMCLUTCHUNKID, ACDBChunkIds.AUDSTREAMCDFTCHUNKID, ACDBChunkIds.AUDSTREAMCDOTCHUNKID, ACDBCalTableIds.AUDSTRM_TBL_ID);
                    break;

                //Special Cases corresponding to 'no' LDEF or DOT chunk    
                case ACDBCalTableIds.GLOBAL_TBL_ID:
                    tableChunkProfileMapping = new ACDBSpecialTableChunkMappingDef(2, ACDBChunkIds.GLOBALLUTCHUNKID, ACDBCalTableIds.GLOBAL_TBL_ID);
                    break;

                case ACDBCalTableIds.MINFOLUT_TBL_ID:
                    tableChunkProfileMapping = new ACDBSpecialTableChunkMappingDef(1, ACDBChunkIds.MINFOLUTCHUNKID, ACDBCalTableIds.MINFOLUT_TBL_ID);
                    break;

                case ACDBCalTableIds.VOCSTRM2_TBL_ID:
                    // This table uses a fourth profile type: four numbers, then three chunk IDs in
                    // CLUT, CDFT, CDOT order, with no OFST or CVD chunk.
                    tableChunkProfileMapping = new ACDBVocoderCommonTableChunkMappingDef(7, 2, 7, 2, ACDBChunkIds.VOCSTREAM2CLUTCHUNKID, ACDBChunkIds.VOCSTREAM2CDFTCHUNKID, ACDBChunkIds.VOCSTREAM2CDOTCHUNKID, ACDBCalTableIds.VOCSTRM2_TBL_ID);
                    break;

                // This label comes from an enum instead of ACDBCalTableIds. The cast still counts
                // as a constant expression, so it is legal in a case label. Its numeric value must
                // not equal any other label here.
                case (uint)ACDBConstants.ACDB_TABLE_ID.CODEC:
                    tableChunkProfileMapping = new ACDBSpecialTableChunkMappingDef(2, ACDBChunkIds.CODECLUTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.CODEC);
                    break;

                case ACDBCalTableIds.AUDSTREAM_PER_DEV_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 2, ACDBChunkIds.AUDSTREAMDEVCLUTCHUNKID, ACDBChunkIds.AUDSTREAMDEVCDFTCHUNKID, ACDBChunkIds.AUDSTREAMDEVCDOTCHUNKID, ACDBCalTableIds.AUDSTREAM_PER_DEV_TBL_ID);
                    break;
                case ACDBCalTableIds.CODEC_COMMON_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 2, ACDBChunkIds.CODECCOMMONCLUTCHUNKID, ACDBChunkIds.CODECCOMMONCDFTCHUNKID, ACDBChunkIds.CODECCOMMONCDOTCHUNKID, ACDBCalTableIds.CODEC_COMMON_TBL_ID);
                    break;
                case ACDBCalTableIds.CODEC_VOLUME_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(3, 2, ACDBChunkIds.CODECVOLUMECLUTCHUNKID, ACDBChunkIds.CODECVOLUMECDFTCHUNKID, ACDBChunkIds.CODECVOLUMECDOTCHUNKID, ACDBCalTableIds.CODEC_VOLUME_TBL_ID);
                    break;

                // Chunks with no Ldef or Dotdef chunks

                case ACDBCalTableIds.ADIEPROFILE_FAMILYA_TBL_ID:
                    tableChunkProfileMapping = new ACDBSpecialTableChunkMappingDef(4, ACDBChunkIds.ADIEFAMILYALUTCHUNKID, ACDBCalTableIds.ADIEPROFILE_FAMILYA_TBL_ID);
                    break;

                case ACDBCalTableIds.WDSP_MODULE_CAL_TBL_ID:
                    // The WDSP tables break the usual second number of 2, using 1 or 3 instead.
                    // For example, the module-cal table passes (2, 1) and the module-connection
                    // table passes (3, 3).
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 1, ACDBChunkIds.WDSPMODCALLUTCHUNKID, ACDBChunkIds.WDSPMODCALCDEFCHUNKID, ACDBChunkIds.WDSPMODCALCDOTCHUNKID, ACDBCalTableIds.WDSP_MODULE_CAL_TBL_ID);
                    break;
                case ACDBCalTableIds.WDSP_MODULE_CONN_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(3, 3, ACDBChunkIds.WDSPMODCONCLUTCHUNKID, ACDBChunkIds.WDSPMODCONCDFTCHUNKID, ACDBChunkIds.WDSPMODCONCDOTCHUNKID, ACDBCalTableIds.WDSP_MODULE_CONN_TBL_ID);
                    break;
                case ACDBCalTableIds.WDSP_SUBGRAPH_CONN_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(4, 3, ACDBChunkIds.WDSPSGCONNCLUTCHUNKID, ACDBChunkIds.WDSPSGCONNCDFTCHUNKID, ACDBChunkIds.WDSPSGCONNCDOTCHUNKID, ACDBCalTableIds.WDSP_SUBGRAPH_CONN_TBL_ID);
                    break;
                case ACDBCalTableIds.WDSP_DYN_MOD_INFO_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(1, 1, ACDBChunkIds.WDSPDYNMODLUTCHUNKID, ACDBChunkIds.WDSPDYNMODCDFTCHUNKID, ACDBChunkIds.WDSPDYNMODDOTCHUNKID, ACDBCalTableIds.WDSP_DYN_MOD_INFO_TBL_ID);
                    break;

                case ACDBCalTableIds.WDSP_MOD_INFO_DATA_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 1, ACDBChunkIds.WDSPMODINFOLUTCHUNKID, ACDBChunkIds.WDSPMODINFOCDFTCHUNKID, ACDBChunkIds.WDSPMODINFOCDOTCHUNKID, ACDBCalTableIds.WDSP_MOD_INFO_DATA_TBL_ID);
                    break;     

                // DEVCFG
                case ACDBCalTableIds.DEVPROC_TBL_ID:
                    // DEVPROC and DEVPAIRPROC follow the ordinary Common pattern with a second
                    // number of 2. Only their chunk constant names differ in style.
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(1, 2, ACDBChunkIds.DEVCLUTCHUNKID, ACDBChunkIds.DEVCFDTCHUNKID, ACDBChunkIds.DEVCDOTCHUNKID, ACDBCalTableIds.DEVPROC_TBL_ID);
                    break;

                // DVPR
                case ACDBCalTableIds.DEVPAIRPROC_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 2, ACDBChunkIds.DVPRCLUTCHUNKID, ACDBChunkIds.DVPRCDFTLUTCHUNKID, ACDBChunkIds.DVPRCDOTLUTCHUNKID, ACDBCalTableIds.DEVPAIRPROC_TBL_ID);
                    break;
                case ACDBCalTableIds.AUDPROC_INST_TBL_ID:
                    // The instance tables from here on reuse their non-instance counterpart's
                    // first number but pass 3 as the second. For example, AUDPROC is (3, 2) and
                    // AUDPROC_INST is (3, 3), while AUDSTRM (1, 2) becomes AUDSTRM_INST (1, 3).
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(3, 3, ACDBChunkIds.AUDPROCINSTLUTCHUNKID, ACDBChunkIds.AUDPROCINSTCDFTCHUNKID, ACDBChunkIds.AUDPROCINSTCDOTCHUNKID, ACDBCalTableIds.AUDPROC_INST_TBL_ID);
                    break;

                case ACDBCalTableIds.AUDPROCGAINDEPENDENT_INST_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(3, 3, ACDBChunkIds.AUDVOLINSTCLUTCHUNKID, ACDBChunkIds.AUDVOLINSTCDFTCHUNKID, ACDBChunkIds.AUDVOLINSTCDOTCHUNKID, ACDBCalTableIds.AUDPROCGAINDEPENDENT_INST_TBL_ID);
                    break;

                case ACDBCalTableIds.AFECMN_INST_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 3, ACDBChunkIds.AFECMNINSTCLUTCHUNKID, ACDBChunkIds.AFECMNINSTCDFTCHUNKID, ACDBChunkIds.AFECMNINSTCDOTCHUNKID, ACDBCalTableIds.AFECMN_INST_TBL_ID);
                    break;

                case ACDBCalTableIds.AUDSTRM_INST_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(1, 3, ACDBChunkIds.AUDSTREAMINSTCLUTCHUNKID, ACDBChunkIds.AUDSTREAMINSTCDFTCHUNKID, ACDBChunkIds.AUDSTREAMINSTCDOTCHUNKID, ACDBCalTableIds.AUDSTRM_INST_TBL_ID);
                    break;

                case ACDBCalTableIds.LSM_INST_TBL_ID:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 3, ACDBChunkIds.LSMINSTCLUTCHUNKID, ACDBChunkIds.LSMINSTCDFTCHUNKID, ACDBChunkIds.LSMINSTCDOTCHUNKID, ACDBCalTableIds.LSM_INST_TBL_ID);
                    break;

                case ACDBCalTableIds.VOCPROC_STAT_INST_TBL_ID:
                    // The first three numbers match VOCPROC_STAT_TBL_ID (4, 7, 5). Only the fourth
                    // number changes, from 2 to 3, along with the instance chunk IDs.
                    tableChunkProfileMapping = new ACDBVocoderOffsetTableChunkMappingDef(4, 7, 5, 3, ACDBChunkIds.VOCPROCSTATINSTCLUTCHUNKID, ACDBChunkIds.VOCPROCSTATINSTOFSTCHUNKID, ACDBChunkIds.VOCPROCSTATINSTCDFTCHUNKID, ACDBChunkIds.VOCPROCSTATINSTCDOTCHUNKID, ACDBChunkIds.VOCPROCSTATINSTCVDCHUNKID, ACDBCalTableIds.VOCPROC_STAT_INST_TBL_ID);
                    break;

                case ACDBCalTableIds.VOCPROC_DYN_INST_TBL_ID:
                    tableChunkProfileMapping = new ACDBVocoderOffsetTableChunkMappingDef(3, 8, 6, 3, ACDBChunkIds.VOCPROCDYNINSTCLUTCHUNKID, ACDBChunkIds.VOCPROCDYNINSTOFSTCHUNKID, ACDBChunkIds.VOCPROCDYNINSTCDFTCHUNKID, ACDBChunkIds.VOCPROCDYNINSTCDOTCHUNKID, ACDBChunkIds.VOCPROCDYNINSTCVDCHUNKID, ACDBCalTableIds.VOCPROC_DYN_INST_TBL_ID);
                    break;

                case ACDBCalTableIds.VOCSTRM_INST_TBL_ID:
                    // The case label is VOCSTRM_INST_TBL_ID, but the arguments mirror the VOCSTRM2
                    // entry (7, 2, 7, then 3 instead of 2) and use the VOCSTREAM2INST chunk IDs.
                    tableChunkProfileMapping = new ACDBVocoderCommonTableChunkMappingDef(7, 2, 7, 3, ACDBChunkIds.VOCSTREAM2INSTCLUTCHUNKID, ACDBChunkIds.VOCSTREAM2INSTCDFTCHUNKID, ACDBChunkIds.VOCSTREAM2INSTCDOTCHUNKID, ACDBCalTableIds.VOCSTRM_INST_TBL_ID);
                    break;

                // Any ID not listed above ends here, so callers must catch TableNotFoundException
                // to skip unknown tables. The ID is appended in decimal; an unknown 999 gives
                // "Error: Unknown table ID: 999".
                default: throw new TableNotFoundException("Error: Unknown table ID: " + tblId);
            }

            // Reaching this line means a case matched, so the result is always a non-null, newly
            // created profile.
            return tableChunkProfileMapping;
        }
    }
}
