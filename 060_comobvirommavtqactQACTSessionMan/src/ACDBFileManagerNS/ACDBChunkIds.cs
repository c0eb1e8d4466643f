/*
 * Maps eight-character ASCII tags to 64-bit chunk identifiers and back, so that chunk headers can
 * be compared as single ulong values. Each ID is computed once, when the class's static
 * initializer runs: its tag is encoded as ASCII and the resulting bytes are read as a ulong with
 * BitConverter, in the host's byte order. ConvertChunkIDtoString reverses that step to recover the
 * tag text. Callers need no setup, and nothing changes after initialization, since every member is
 * static and every field is readonly.
 */
using System;
using System.Text;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    /// <summary>
    /// The class holds no instance state. The IDs are static readonly rather than const because
    /// their initializers call methods, so they exist only at run time and cannot be used as
    /// constant case labels in a switch. Worked example: "QCMSNDDB" encodes to the hex bytes 51 43
    /// 4D 53 4E 44 44 42, and on a little-endian host ToUInt64 treats byte 0 as least significant,
    /// which gives FILEID = 0x4244444E534D4351.
    /// </summary>
    public class ACDBChunkIds
    {
        #region ACDB Chunks

        // Reserved and dummy Chunk IDs
        public static readonly ulong NONE = 0x00L;

        // File ID
        public static readonly ulong FILEID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("QCMSNDDB"), 0);

        // Date Chunk ID
        public static readonly ulong DATECHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("MODIFIED"), 0);

        // DSP Software Name Chunk ID
        public static readonly ulong SWNAMECHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("SWPNAME "), 0);
        /// <summary>
        /// Its sibling SWNAMECHUNKID pads its tag with a trailing space so that the tag still spans
        /// exactly eight bytes. With fewer than eight bytes, ToUInt64 throws ArgumentException, and
        /// the first access to this class then fails with TypeInitializationException, so any new
        /// tag needs padding like this.
        /// </summary>
        public static readonly ulong SWNAMECHUNKID2 = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("SWPNAME2"), 0);

        // ADSP Software Version Chunk ID
        public static readonly ulong ADSPVERSCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("ADSPVERS"), 0);

        // DSP Software Version Chunk ID
        public static readonly ulong SWVERSCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("SWPVERS "), 0);

        // Software Version Chunk ID
        public static readonly ulong SOFTWAREVERSCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("ACSWVERS"), 0);

        // OEM Information Chunk ID
        public static readonly ulong OEMINFOCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("OEMINFO "), 0);

        // Device Category Chunk ID
        public static readonly ulong DEVCATCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("DEVCATIN"), 0);

        // Audio App LUT Chunk ID
        public static readonly ulong AUDPROCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("ACGILUT0"), 0);
        /// <summary>
        /// Most table families here pair one four-character prefix with the suffixes LUT0, CDFT and
        /// CDOT. On a little-endian host, the three IDs of a family therefore differ only in their
        /// high four bytes. Two IDs are equal exactly when their eight tag bytes are equal, so a
        /// new family needs a prefix not already used here.
        /// </summary>
        public static readonly ulong AUDPROCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("ACGICDFT"), 0);
        public static readonly ulong AUDPROCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("ACGICDOT"), 0);

        // Data Pool Chunk ID
        public static readonly ulong DATAPOOLCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("DATAPOOL"), 0);

        // Voice Processing App LUT Chunk ID
        public static readonly ulong VOCPROCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VCGILUT0"), 0);
        /// <summary>
        /// This family's prefix differs from the audio one above only in its first character, V
        /// versus A. On a little-endian host that character is the lowest byte of the ID, so that
        /// byte is all that separates the matching IDs.
        /// </summary>
        public static readonly ulong VOCPROCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VCGICDFT"), 0);
        public static readonly ulong VOCPROCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VCGICDOT"), 0);

        // Index Pool Chunk ID
        public static readonly ulong INDXPOOLCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("INDXPOOL"), 0);

        // Audio Processing Gain Dependent LUT Chunk ID
        public static readonly ulong AUDPROGAINDEPCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("ACGDLUT0"), 0);
        public static readonly ulong AUDPROGAINDEPCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("ACGDCDFT"), 0);
        public static readonly ulong AUDPROGAINDEPCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("ACGDCDOT"), 0);

        // Audio Volume LUT Chunk ID
        public static readonly ulong AUDVOLCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AVOLLUT0"), 0);
        /// <summary>
        /// Same three-suffix pattern with the AVOL prefix. The CDFT and CDOT tags keep exactly four
        /// characters after the prefix, so none of them needs padding.
        /// </summary>
        public static readonly ulong AUDVOLCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AVOLCDFT"), 0);
        public static readonly ulong AUDVOLCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AVOLCDOT"), 0);

        // Voice Volume LUT Chunk ID
        public static readonly ulong VOCVOLCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VCGDLUT0"), 0);
        public static readonly ulong VOCVOLCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VCGDCDFT"), 0);
        public static readonly ulong VOCVOLCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VCGDCDOT"), 0);

        // Audio Front-End LUT Chunk ID
        public static readonly ulong AFECLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AFE LUT0"), 0);
        public static readonly ulong AFECDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AFE CDFT"), 0);
        public static readonly ulong AFECDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AFE CDOT"), 0);

        // Common Audio Front-End LUT Chunk ID
        public static readonly ulong AFECMNCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AFECLUT0"), 0);
        public static readonly ulong AFECMNCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AFECCDFT"), 0);
        public static readonly ulong AFECMNCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AFECCDOT"), 0);

        // Audio Stream LUT Chunk IDs
        public static readonly ulong AUDSTREAMCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("ASTMLUT0"), 0);
        public static readonly ulong AUDSTREAMCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("ASTMCDFT"), 0);
        public static readonly ulong AUDSTREAMCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("ASTMCDOT"), 0);

        // Voice Stream LUT Chunk IDs
        public static readonly ulong VOCSTREAMCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VSTMLUT0"), 0);
        public static readonly ulong VOCSTREAMCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VSTMCDFT"), 0);
        public static readonly ulong VOCSTREAMCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VSTMCDOT"), 0);

        // Adie ANC LUT Chunk ID
        public static readonly ulong ADIEANCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("ANC LUT0"), 0);

        // Global LUT Chunk ID
        public static readonly ulong GLOBALLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("GLBLLUT "), 0);

        // Codec LUT Chunk IDs
        public static readonly ulong CODECLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("CDCLUT0 "), 0);
        /// <summary>
        /// Both codec tags in this pair end in a space to reach eight bytes. Matching compares the
        /// full ulong, so a stored tag whose eighth byte is anything other than a space will not
        /// equal these IDs.
        /// </summary>
        public static readonly ulong CODECNAMECHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("CDCNAME "), 0);

        /// <summary>
        /// Each of these three property tables has a single ID; this class declares no CDFT or CDOT
        /// companions for them.
        /// </summary>
        public static readonly ulong DEVPROPLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("DPROPLUT"), 0);
        public static readonly ulong GLOBALPROPLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("GPROPLUT"), 0);
        public static readonly ulong CODECPROPLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("CPROPLUT"), 0);

        // WDSP module table.
        public static readonly ulong WDSPDEVPROPLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("WDPRPLUT"), 0);
        public static readonly ulong WDSPGLBPRPTLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("WGPRPLUT"), 0);

        // Voice Proc Device Pair Property LUT
        public static readonly ulong VOCPROCDEVPAIRPRPTYLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VDPILUT0"), 0);
        public static readonly ulong VOCPROCDEVPAIRPRPTYCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VDPICDFT"), 0);
        public static readonly ulong VOCPROCDEVPAIRPRPTYCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VDPICDOT"), 0);

        // Listen Sensing Microphone LUT
        public static readonly ulong LSMCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("LSMCLUT0"), 0);
        public static readonly ulong LSMCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("LSMCCDFT"), 0);
        public static readonly ulong LSMCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("LSMCCDOT"), 0);

        // Codec Features LUT
        public static readonly ulong CODECFEATLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("CDFSLUT0"), 0);

        // Adie SideTone LUT Chunk ID
        public static readonly ulong ADIESIDETONECLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("ADSTLUT0"), 0);
        public static readonly ulong ADIESIDETONECDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("ADSTCDFT"), 0);
        public static readonly ulong ADIESIDETONECDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("ADSTCDOT"), 0);

        // Adaptive ANC LUT Chunk ID
        public static readonly ulong ADAPTIVEANCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AANCLUT0"), 0);
        public static readonly ulong ADAPTIVEANCCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AANCCDFT"), 0);
        public static readonly ulong ADAPTIVEANCCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AANCCDOT"), 0);

        // Voice Volume LUT V2 Chunk ID
        public static readonly ulong VOCVOLV2CLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VGD2LUT0"), 0);
        public static readonly ulong VOCVOLV2CDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VCD2CDFT"), 0);
        public static readonly ulong VOCVOLV2CDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VCD2CDOT"), 0);

        // Voice Volume VP3 LUT Chunk ID
        public static readonly ulong VOICEVP3CLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VVP3LUT0"), 0);
        public static readonly ulong VOICEVP3CDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VVP3CDFT"), 0);
        public static readonly ulong VOICEVP3CDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VVP3CDOT"), 0);

        // Audio Rec VP3 LUT Chunk ID
        public static readonly ulong AUDIORECVP3CLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AVP3LUT0"), 0);
        public static readonly ulong AUDIORECVP3CDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AVP3CDFT"), 0);
        public static readonly ulong AUDIORECVP3CDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AVP3CDOT"), 0);

        // Audio Rec EC VP3 LUT Chunk ID
        public static readonly ulong AUDIORECECVP3CLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("EVP3LUT0"), 0);
        public static readonly ulong AUDIORECECVP3CDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("EVP3CDFT"), 0);
        public static readonly ulong AUDIORECECVP3CDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("EVP3CDOT"), 0);

        // MINFO LUT Chunk ID
        public static readonly ulong MINFOLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("MINFOLUT"), 0);

        // Voice Processing Dynamic LUT Chunk ID
        public static readonly ulong VOCPROCDYNCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VPDYLUT0"), 0);
        /// <summary>
        /// The dynamic and static voice processing families add the suffixes OFST and CVD0 to the
        /// usual three, which gives five IDs per family instead of three.
        /// </summary>
        public static readonly ulong VOCPROCDYNOFSTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VPDYOFST"), 0);
        public static readonly ulong VOCPROCDYNCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VPDYCDFT"), 0);
        public static readonly ulong VOCPROCDYNCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VPDYCDOT"), 0);
        /// <summary>
        /// CVD0 ends in a digit, as LUT0 does, which keeps the tag at exactly eight characters.
        /// </summary>
        public static readonly ulong VOCPROCDYNCVDCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VPDYCVD0"), 0);

        // Voice Processing Static LUT Chunk ID
        public static readonly ulong VOCPROCSTATCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VPSTLUT0"), 0);
        public static readonly ulong VOCPROCSTATOFSTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VPSTOFST"), 0);
        public static readonly ulong VOCPROCSTATCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VPSTCDFT"), 0);
        public static readonly ulong VOCPROCSTATCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VPSTCDOT"), 0);
        public static readonly ulong VOCPROCSTATCVDCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VPSTCVD0"), 0);

        // Voice Stream2 LUT Chunk IDs
        public static readonly ulong VOCSTREAM2CLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VST2LUT0"), 0);
        public static readonly ulong VOCSTREAM2CDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VST2CDFT"), 0);
        public static readonly ulong VOCSTREAM2CDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VST2CDOT"), 0);

        // Audio Stream Pre/Post Processing LUT Chunk
        public static readonly ulong AUDSTREAMDEVCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("ASTMDLUT0"), 0);
        /// <summary>
        /// The tags in this group have nine characters, but ToUInt64 reads only bytes 0 to 7, so
        /// the last character is dropped. The IDs therefore equal those of ASTMDLUT, ASTMDCDF and
        /// ASTMDCDO, and ConvertChunkIDtoString returns those eight-character forms. The three
        /// still differ from each other and from the ASTM family, whose fifth character is L or C
        /// rather than D.
        /// </summary>
        public static readonly ulong AUDSTREAMDEVCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("ASTMDCDFT"), 0);
        public static readonly ulong AUDSTREAMDEVCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("ASTMDCDOT"), 0);

        // Codec Common LUT Chunk IDs
        public static readonly ulong CODECCOMMONCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("CDCCLUT0"), 0);
        public static readonly ulong CODECCOMMONCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("CDCCCDFT"), 0);
        public static readonly ulong CODECCOMMONCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("CDCCCDOT"), 0);

        // Codec Volume LUT Chunk IDs
        public static readonly ulong CODECVOLUMECLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("CDCVLUT0"), 0);
        public static readonly ulong CODECVOLUMECDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("CDCVCDFT"), 0);
        public static readonly ulong CODECVOLUMECDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("CDCVCDOT"), 0);

        // ADIE PMD DBM LUT chunk.
        public static readonly ulong ADIEFAMILYALUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("APFALUT0"), 0);
        #endregion

        #region AMDB Chunks

        /// <summary>
        /// The AMDB IDs use the same eight-byte scheme, and the hyphen in BUILT-IN encodes like any
        /// other ASCII character. Field names here do not mirror their tags (AMDBCUSTOMCHUNKID
        /// holds MREGINFO), so look values up by field rather than guessing the tag from the name.
        /// </summary>
        public static readonly ulong AMDBBUILTINCHUNKID   = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("BUILT-IN"), 0);
        public static readonly ulong AMDBCUSTOMCHUNKID    = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("MREGINFO"), 0);
        public static readonly ulong AMDBVERSIONINFOCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VERSINFO"), 0);

        #endregion

        #region Common Chunks

        // Word Aligned Chunk Flag Chunk ID
        public static readonly ulong WORDALIGNEDCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("WALIGNED"), 0);
        /// <summary>
        /// Sits beside SOFTWAREVERSCHUNKID, declared earlier. The two tags differ only in their
        /// last character, S versus 2, so on a little-endian host the IDs differ only in their top
        /// byte.
        /// </summary>
        public static readonly ulong SOFTWAREVERSCHUNKID2 = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("ACSWVER2"), 0);
        /// <summary>
        /// Like every field here, this ID does not depend on any other field, so the textual order
        /// of static initialization does not matter.
        /// </summary>
        public static readonly ulong MINSOFTWAREVERSCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("MINQVERS"), 0);
        #endregion

        #region WDSP Chunks

        /// <summary>
        /// The WDSP module tables follow the LUT0/CDFT/CDOT pattern even where a field name reads
        /// differently, as with WDSPMODCALCDEFCHUNKID holding WMCACDFT. The tag string, not the
        /// field name, decides the value.
        /// </summary>
        public static readonly ulong WDSPMODCALLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("WMCALUT0"), 0);
        public static readonly ulong WDSPMODCALCDEFCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("WMCACDFT"), 0);
        public static readonly ulong WDSPMODCALCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("WMCACDOT"), 0);

        public static readonly ulong WDSPMODCONCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("WMCNLUT0"), 0);
        public static readonly ulong WDSPMODCONCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("WMCNCDFT"), 0);
        public static readonly ulong WDSPMODCONCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("WMCNCDOT"), 0);

        public static readonly ulong WDSPSGCONNCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("WSGCLUT0"), 0);
        public static readonly ulong WDSPSGCONNCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("WSGCCDFT"), 0);
        public static readonly ulong WDSPSGCONNCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("WSGCCDOT"), 0);

        /// <summary>
        /// WDSPDYNMODDOTCHUNKID below holds the tag WDMICDOT, which completes this family's CDOT
        /// member despite the shorter name.
        /// </summary>
        public static readonly ulong WDSPDYNMODLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("WDMILUT0"), 0);
        public static readonly ulong WDSPDYNMODCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("WDMICDFT"), 0);
        public static readonly ulong WDSPDYNMODDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("WDMICDOT"), 0);

        public static readonly ulong WDSPMODINFOLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("WMIDLUT0"), 0);
        public static readonly ulong WDSPMODINFOCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("WMIDCDFT"), 0);
        public static readonly ulong WDSPMODINFOCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("WMIDCDOT"), 0);
        #endregion

        #region Priority Mapping Chunks

        /// <summary>
        /// These seven-character tags are padded with a trailing space to eight bytes. The field
        /// DEVCFDTCHUNKID holds the tag DEVCDFT.
        /// </summary>
        public static readonly ulong DEVCLUTCHUNKID   = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("DEVLUT0 "), 0);
        public static readonly ulong DEVCFDTCHUNKID   = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("DEVCDFT "), 0);
        public static readonly ulong DEVCDOTCHUNKID   = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("DEVCDOT "), 0);

        /// <summary>
        /// The two fields after this one carry LUT in their names but encode the DVPRCDFT and
        /// DVPRCDOT tags, not a LUT0 tag.
        /// </summary>
        public static readonly ulong DVPRCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("DVPRLUT0"), 0);
        public static readonly ulong DVPRCDFTLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("DVPRCDFT"), 0);
        public static readonly ulong DVPRCDOTLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("DVPRCDOT"), 0);
        #endregion

        #region Instance Specific IIRTuning chunks

        //Instance  Specific IIRTuning App LUT Chunk ID
        public static readonly ulong AUDPROCINSTLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AGIILUT0"), 0);
        /// <summary>
        /// The instance families use their own prefixes, such as AGII beside ACGI, so their IDs
        /// never equal the non-instance IDs with the same suffix.
        /// </summary>
        public static readonly ulong AUDPROCINSTCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AGIICDFT"), 0);
        public static readonly ulong AUDPROCINSTCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AGIICDOT"), 0);

        // Audio Instance Volume LUT Chunk ID
        public static readonly ulong AUDVOLINSTCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AVIILUT0"), 0);
        public static readonly ulong AUDVOLINSTCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AVIICDFT"), 0);
        public static readonly ulong AUDVOLINSTCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AVIICDOT"), 0);

        // Common Audio Front-End Instance LUT Chunk ID
        public static readonly ulong AFECMNINSTCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AFEILUT0"), 0);
        public static readonly ulong AFECMNINSTCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AFEICDFT"), 0);
        public static readonly ulong AFECMNINSTCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("AFEICDOT"), 0);

        // Listen Sensing Microphone Instance LUT
        public static readonly ulong LSMINSTCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("LSMILUT0"), 0);
        public static readonly ulong LSMINSTCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("LSMICDFT"), 0);
        public static readonly ulong LSMINSTCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("LSMICDOT"), 0);

        // Audio Stream Instance LUT Chunk IDs
        public static readonly ulong AUDSTREAMINSTCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("ASTILUT0"), 0);
        public static readonly ulong AUDSTREAMINSTCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("ASTICDFT"), 0);
        public static readonly ulong AUDSTREAMINSTCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("ASTICDOT"), 0);

        // Voice Stream2 Instance LUT Chunk IDs
        public static readonly ulong VOCSTREAM2INSTCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VS2ILUT0"), 0);
        public static readonly ulong VOCSTREAM2INSTCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VS2ICDFT"), 0);
        public static readonly ulong VOCSTREAM2INSTCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VS2ICDOT"), 0);

        // Voice Processing Dynamic Instance LUT Chunk ID
        public static readonly ulong VOCPROCDYNINSTCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VDYILUT0"), 0);
        /// <summary>
        /// Same five-suffix layout as the dynamic and static voice processing families, here with
        /// the VDYI prefix.
        /// </summary>
        public static readonly ulong VOCPROCDYNINSTOFSTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VDYIOFST"), 0);
        public static readonly ulong VOCPROCDYNINSTCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VDYICDFT"), 0);
        public static readonly ulong VOCPROCDYNINSTCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VDYICDOT"), 0);
        public static readonly ulong VOCPROCDYNINSTCVDCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VDYICVD0"), 0);

        // Voice Processing Static Instance LUT Chunk ID
        public static readonly ulong VOCPROCSTATINSTCLUTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VSTILUT0"), 0);
        /// <summary>
        /// VSTI differs from the VSTM and VST2 stream prefixes only in its fourth character, which
        /// is enough to keep all of these IDs distinct.
        /// </summary>
        public static readonly ulong VOCPROCSTATINSTOFSTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VSTIOFST"), 0);
        public static readonly ulong VOCPROCSTATINSTCDFTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VSTICDFT"), 0);
        public static readonly ulong VOCPROCSTATINSTCDOTCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VSTICDOT"), 0);
        public static readonly ulong VOCPROCSTATINSTCVDCHUNKID = BitConverter.ToUInt64(ASCIIEncoding.ASCII.GetBytes("VSTICVD0"), 0);

        #endregion

        #region Helper function to convert Chunk IDs to strings

        /// <summary>
        /// Recovers the tag for an ID by writing the ID's eight bytes with BitConverter.GetBytes
        /// and decoding them as ASCII, the inverse of how the fields were built. The round trip
        /// holds on any host because both directions use the host's byte order; for example, FILEID
        /// always yields "QCMSNDDB". An ID assembled elsewhere in a fixed byte order decodes
        /// correctly only if that order matches the host's.
        /// </summary>
        public static string ConvertChunkIDtoString(ulong id)
        {
            // The result always has eight characters, since GetBytes on a ulong returns eight
            // bytes and ASCII maps each byte to one char. Control bytes come back as control
            // characters rather than being removed, and bytes above 0x7F, which are not ASCII,
            // come back as '?'.
            return ASCIIEncoding.ASCII.GetString(BitConverter.GetBytes(id));
        }
        #endregion
    }
}
