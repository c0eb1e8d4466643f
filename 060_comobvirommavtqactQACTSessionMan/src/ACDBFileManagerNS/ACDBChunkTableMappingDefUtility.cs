using ResourcesLibrary;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    /// <summary>
    /// Static lookup from a calibration table identifier to the chunk layout used to read that
    /// table. Every table the file parser handles must have a case here, because an unlisted
    /// identifier ends in an exception rather than a null result.
    /// </summary>
    internal static class ACDBChunkTableMappingDefUtility
    {
        //Used to get the Chunk definition corresponding to an ACDB chunk ID
        public static ACDBTableChunkMappingDef GetTableChunkMappingProfile(uint tblId)
        {
            // The local stays null only until a case assigns it; the default case throws, so a
            // null is never returned.
            ACDBTableChunkMappingDef tableChunkProfileMapping = null;

            // Each case passes its own table identifier as the last argument, so a copied case
            // must update that argument along with the chunk IDs, or the profile will report the
            // wrong table.
            switch (tblId)
            {
                case (uint)ACDBConstants.ACDB_TABLE_ID.AUDPROC:
                    // The first two numbers differ per table while the chunk IDs follow one
                    // lookup, definition, data-object pattern. Changing a number changes how that
                    // table's chunks are read, so it must match the file layout.
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(3, 2, ACDBChunkIds.AUDPROCLUTCHUNKID, ACDBChunkIds.AUDPROCDFTCHUNKID, ACDBChunkIds.AUDPROCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.AUDPROC);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.AUDPROCGG:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(3, 2, ACDBChunkIds.AUDPROGAINDEPCLUTCHUNKID, ACDBChunkIds.AUDPROGAINDEPCDFTCHUNKID, ACDBChunkIds.AUDPROGAINDEPCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.AUDPROCGG);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.AUDVOL:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(3, 2, ACDBChunkIds.AUDVOLCLUTCHUNKID, ACDBChunkIds.AUDVOLCDFTCHUNKID, ACDBChunkIds.AUDVOLCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.AUDVOL);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.VOCPROC:
                    // VOCPROC uses 7 for the first number where AUDPROC uses 3, so tables of the
                    // same family do not share values.
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(7, 2, ACDBChunkIds.VOCPROCLUTCHUNKID, ACDBChunkIds.VOCPROCDFTCHUNKID, ACDBChunkIds.VOCPROCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.VOCPROC);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.VOCVOL:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(6, 2, ACDBChunkIds.VOCVOLCLUTCHUNKID, ACDBChunkIds.VOCVOLCDFTCHUNKID, ACDBChunkIds.VOCVOLCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.VOCVOL);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.AFE:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 2, ACDBChunkIds.AFECLUTCHUNKID, ACDBChunkIds.AFECDFTCHUNKID, ACDBChunkIds.AFECDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.AFE);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.AFECMN:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 2, ACDBChunkIds.AFECMNCLUTCHUNKID, ACDBChunkIds.AFECMNCDFTCHUNKID, ACDBChunkIds.AFECMNCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.AFECMN);
                    break;

                // Chunks with no Ldef or Dotdef chunks

                case (uint)ACDBConstants.ACDB_TABLE_ID.ADIEAN:
                    // Only a lookup chunk is given here, with no definition or data-object chunk,
                    // so callers must not expect those chunks for this table.
                    tableChunkProfileMapping = new ACDBSpecialTableChunkMappingDef(2, ACDBChunkIds.ADIEANCLUTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.ADIEAN);
                    break;


                case (uint)ACDBConstants.ACDB_TABLE_ID.VOCPROCDEVPAIRPRPTY:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 2, ACDBChunkIds.VOCPROCDEVPAIRPRPTYLUTCHUNKID, ACDBChunkIds.VOCPROCDEVPAIRPRPTYCDFTCHUNKID, ACDBChunkIds.VOCPROCDEVPAIRPRPTYCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.VOCPROCDEVPAIRPRPTY);
                    break;
                case (uint)ACDBConstants.ACDB_TABLE_ID.LSM:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 2, ACDBChunkIds.LSMCLUTCHUNKID, ACDBChunkIds.LSMCDFTCHUNKID, ACDBChunkIds.LSMCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.LSM);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.CODECFEATCFG:
                    tableChunkProfileMapping = new ACDBSpecialTableChunkMappingDef(2, ACDBChunkIds.CODECFEATLUTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.CODECFEATCFG);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.ADIESIDETONE:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 2, ACDBChunkIds.ADIESIDETONECLUTCHUNKID, ACDBChunkIds.ADIESIDETONECDFTCHUNKID, ACDBChunkIds.ADIESIDETONECDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.ADIESIDETONE);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.ADAPTIVEAN:
                    // A first value of 1 appears for several tables, so nothing can assume a
                    // minimum above one.
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(1, 2, ACDBChunkIds.ADAPTIVEANCLUTCHUNKID, ACDBChunkIds.ADAPTIVEANCCDFTCHUNKID, ACDBChunkIds.ADAPTIVEANCCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.ADAPTIVEAN);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.VOCVOLWV:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(7, 2, ACDBChunkIds.VOCVOLV2CLUTCHUNKID, ACDBChunkIds.VOCVOLV2CDFTCHUNKID, ACDBChunkIds.VOCVOLV2CDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.VOCVOLWV);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.VOICEVP3:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 2, ACDBChunkIds.VOICEVP3CLUTCHUNKID, ACDBChunkIds.VOICEVP3CDFTCHUNKID, ACDBChunkIds.VOICEVP3CDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.VOICEVP3);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.AUDIORECVP3:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(1, 2, ACDBChunkIds.AUDIORECVP3CLUTCHUNKID, ACDBChunkIds.AUDIORECVP3CDFTCHUNKID, ACDBChunkIds.AUDIORECVP3CDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.AUDIORECVP3);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.AUDIORECECVP3:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 2, ACDBChunkIds.AUDIORECECVP3CLUTCHUNKID, ACDBChunkIds.AUDIORECECVP3CDFTCHUNKID, ACDBChunkIds.AUDIORECECVP3CDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.AUDIORECECVP3);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.VOCPROCSTAT:
                    // Vocoder offset tables take four numbers and five chunks: lookup, offset,
                    // definition, data-object and data. The non-instance variant ends in 2 and the
                    // instance variant in 3 while the first three numbers match, so both cases
                    // must be edited together.
                    tableChunkProfileMapping = new ACDBVocoderOffsetTableChunkMappingDef(4, 7, 5, 2, ACDBChunkIds.VOCPROCSTATCLUTCHUNKID, ACDBChunkIds.VOCPROCSTATOFSTCHUNKID, ACDBChunkIds.VOCPROCSTATCDFTCHUNKID, ACDBChunkIds.VOCPROCSTATCDOTCHUNKID, ACDBChunkIds.VOCPROCSTATCVDCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.VOCPROCSTAT);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.VOCPROCDYN:
                    tableChunkProfileMapping = new ACDBVocoderOffsetTableChunkMappingDef(3, 8, 6, 2, ACDBChunkIds.VOCPROCDYNCLUTCHUNKID, ACDBChunkIds.VOCPROCDYNOFSTCHUNKID, ACDBChunkIds.VOCPROCDYNCDFTCHUNKID, ACDBChunkIds.VOCPROCDYNCDOTCHUNKID, ACDBChunkIds.VOCPROCDYNCVDCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.VOCPROCDYN);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.VOCSTREAM:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(3, 2, ACDBChunkIds.VOCSTREAMCLUTCHUNKID, ACDBChunkIds.VOCSTREAMCDFTCHUNKID, ACDBChunkIds.VOCSTREAMCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.VOCSTREAM);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.AUDSTREAM:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(1, 2, ACDBChunkIds.AUDSTREAMCLUTCHUNKID, ACDBChunkIds.AUDSTREAMCDFTCHUNKID, ACDBChunkIds.AUDSTREAMCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.AUDSTREAM);
                    break;

                //Special Cases corresponding to 'no' LDEF or DOT chunk    
                case (uint)ACDBConstants.ACDB_TABLE_ID.GLOBAL:
                    // GLOBAL has the same lookup-only shape as ADIEAN and CODEC, even though it
                    // sits in a separate group.
                    tableChunkProfileMapping = new ACDBSpecialTableChunkMappingDef(2, ACDBChunkIds.GLOBALLUTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.GLOBAL);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.MINFO:
                    // MINFO is the only lookup-only table with a first value of 1.
                    tableChunkProfileMapping = new ACDBSpecialTableChunkMappingDef(1, ACDBChunkIds.MINFOLUTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.MINFO);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.VOCSTREAM2:
                    // The vocoder common profile repeats a pair of numbers (7, 2) twice.
                    // VOCSTREAM2INST differs only in its last value, 3.
                    tableChunkProfileMapping = new ACDBVocoderCommonTableChunkMappingDef(7, 2, 7, 2, ACDBChunkIds.VOCSTREAM2CLUTCHUNKID, ACDBChunkIds.VOCSTREAM2CDFTCHUNKID, ACDBChunkIds.VOCSTREAM2CDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.VOCSTREAM2);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.CODEC:
                    tableChunkProfileMapping = new ACDBSpecialTableChunkMappingDef(2, ACDBChunkIds.CODECLUTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.CODEC);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.AUDSTREAMDEV:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 2, ACDBChunkIds.AUDSTREAMDEVCLUTCHUNKID, ACDBChunkIds.AUDSTREAMDEVCDFTCHUNKID, ACDBChunkIds.AUDSTREAMDEVCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.AUDSTREAMDEV);
                    break;
                case (uint)ACDBConstants.ACDB_TABLE_ID.CODECCOMMON:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 2, ACDBChunkIds.CODECCOMMONCLUTCHUNKID, ACDBChunkIds.CODECCOMMONCDFTCHUNKID, ACDBChunkIds.CODECCOMMONCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.CODECCOMMON);
                    break;
                case (uint)ACDBConstants.ACDB_TABLE_ID.CODECVOLUME:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(3, 2, ACDBChunkIds.CODECVOLUMECLUTCHUNKID, ACDBChunkIds.CODECVOLUMECDFTCHUNKID, ACDBChunkIds.CODECVOLUMECDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.CODECVOLUME);
                    break;

                // Chunks with no Ldef or Dotdef chunks

                case (uint)ACDBConstants.ACDB_TABLE_ID.ADIEFAMILY:
                    // ADIEFAMILY is lookup-only but uses 4 as its first value, unlike the other
                    // tables of this shape.
                    tableChunkProfileMapping = new ACDBSpecialTableChunkMappingDef(4, ACDBChunkIds.ADIEFAMILYALUTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.ADIEFAMILY);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.WDSPMODCAL:
                    // WDSP tables use second values of 1 or 3 instead of the 2 used by most
                    // tables, so that value is not a fixed constant.
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 1, ACDBChunkIds.WDSPMODCALLUTCHUNKID, ACDBChunkIds.WDSPMODCALCDEFCHUNKID, ACDBChunkIds.WDSPMODCALCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.WDSPMODCAL);
                    break;
                case (uint)ACDBConstants.ACDB_TABLE_ID.WDSPMODCON:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(3, 3, ACDBChunkIds.WDSPMODCONCLUTCHUNKID, ACDBChunkIds.WDSPMODCONCDFTCHUNKID, ACDBChunkIds.WDSPMODCONCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.WDSPMODCON);
                    break;
                case (uint)ACDBConstants.ACDB_TABLE_ID.WDSPSGCONN:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(4, 3, ACDBChunkIds.WDSPSGCONNCLUTCHUNKID, ACDBChunkIds.WDSPSGCONNCDFTCHUNKID, ACDBChunkIds.WDSPSGCONNCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.WDSPSGCONN);
                    break;
                case (uint)ACDBConstants.ACDB_TABLE_ID.WDSPDYNMOD:
                    // The data-object chunk ID here is named differently from the CDOT pattern
                    // used elsewhere. It is used exactly as it is named.
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(1, 1, ACDBChunkIds.WDSPDYNMODLUTCHUNKID, ACDBChunkIds.WDSPDYNMODCDFTCHUNKID, ACDBChunkIds.WDSPDYNMODDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.WDSPDYNMOD);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.WDSPMODINFO:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 1, ACDBChunkIds.WDSPMODINFOLUTCHUNKID, ACDBChunkIds.WDSPMODINFOCDFTCHUNKID, ACDBChunkIds.WDSPMODINFOCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.WDSPMODINFO);
                    break;     

                // DEVCFG
                case (uint)ACDBConstants.ACDB_TABLE_ID.DEVCFG:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(1, 2, ACDBChunkIds.DEVCLUTCHUNKID, ACDBChunkIds.DEVCFDTCHUNKID, ACDBChunkIds.DEVCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.DEVCFG);
                    break;

                // DVPR
                case (uint)ACDBConstants.ACDB_TABLE_ID.DVPR:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 2, ACDBChunkIds.DVPRCLUTCHUNKID, ACDBChunkIds.DVPRCDFTLUTCHUNKID, ACDBChunkIds.DVPRCDOTLUTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.DVPR);
                    break;
                case (uint)ACDBConstants.ACDB_TABLE_ID.AUDPROCINST:
                    // The instance tables below take 3 as the second value, where their
                    // non-instance counterparts mostly take 2.
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(3, 3, ACDBChunkIds.AUDPROCINSTLUTCHUNKID, ACDBChunkIds.AUDPROCINSTCDFTCHUNKID, ACDBChunkIds.AUDPROCINSTCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.AUDPROCINST);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.AUDVOLINST:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(3, 3, ACDBChunkIds.AUDVOLINSTCLUTCHUNKID, ACDBChunkIds.AUDVOLINSTCDFTCHUNKID, ACDBChunkIds.AUDVOLINSTCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.AUDVOLINST);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.AFECMNINST:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 3, ACDBChunkIds.AFECMNINSTCLUTCHUNKID, ACDBChunkIds.AFECMNINSTCDFTCHUNKID, ACDBChunkIds.AFECMNINSTCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.AFECMNINST);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.AUDSTREAMINST:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(1, 3, ACDBChunkIds.AUDSTREAMINSTCLUTCHUNKID, ACDBChunkIds.AUDSTREAMINSTCDFTCHUNKID, ACDBChunkIds.AUDSTREAMINSTCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.AUDSTREAMINST);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.LSMINST:
                    tableChunkProfileMapping = new ACDBCommonTableChunkMappingDef(2, 3, ACDBChunkIds.LSMINSTCLUTCHUNKID, ACDBChunkIds.LSMINSTCDFTCHUNKID, ACDBChunkIds.LSMINSTCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.LSMINST);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.VOCPROCSTATINST:
                    tableChunkProfileMapping = new ACDBVocoderOffsetTableChunkMappingDef(4, 7, 5, 3, ACDBChunkIds.VOCPROCSTATINSTCLUTCHUNKID, ACDBChunkIds.VOCPROCSTATINSTOFSTCHUNKID, ACDBChunkIds.VOCPROCSTATINSTCDFTCHUNKID, ACDBChunkIds.VOCPROCSTATINSTCDOTCHUNKID, ACDBChunkIds.VOCPROCSTATINSTCVDCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.VOCPROCSTATINST);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.VOCPROCDYNINST:
                    tableChunkProfileMapping = new ACDBVocoderOffsetTableChunkMappingDef(3, 8, 6, 3, ACDBChunkIds.VOCPROCDYNINSTCLUTCHUNKID, ACDBChunkIds.VOCPROCDYNINSTOFSTCHUNKID, ACDBChunkIds.VOCPROCDYNINSTCDFTCHUNKID, ACDBChunkIds.VOCPROCDYNINSTCDOTCHUNKID, ACDBChunkIds.VOCPROCDYNINSTCVDCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.VOCPROCDYNINST);
                    break;

                case (uint)ACDBConstants.ACDB_TABLE_ID.VOCSTREAM2INST:
                    tableChunkProfileMapping = new ACDBVocoderCommonTableChunkMappingDef(7, 2, 7, 3, ACDBChunkIds.VOCSTREAM2INSTCLUTCHUNKID, ACDBChunkIds.VOCSTREAM2INSTCDFTCHUNKID, ACDBChunkIds.VOCSTREAM2INSTCDOTCHUNKID, (uint)ACDBConstants.ACDB_TABLE_ID.VOCSTREAM2INST);
                    break;

                // Fails fast on an identifier without a mapping. The message carries the raw
                // identifier for diagnosis.
                default: throw new TableNotFoundException("Error: Unknown table ID: " + tblId);
            }

            return tableChunkProfileMapping;
        }
    }
}
