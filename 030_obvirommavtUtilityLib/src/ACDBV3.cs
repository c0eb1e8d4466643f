/*
 * Groups calibration identifiers as const fields in five static classes: enable modes, vocoder
 * media ids, network ids, operating modes and sample rates. Because they are const, each value is
 * copied into calling code at compile time, so a value changed here reaches other assemblies only
 * when they are rebuilt. Media and network ids are declared int and the other three groups uint,
 * so code that keeps them in one field needs a conversion.
 */
namespace obviro.mm.avt.UtilityLib
{
    /// <summary>
    /// Four modes with values 0 to 3; DEFAULT_OFF is 0, so a zero-initialized uint already equals
    /// it.
    /// </summary>
    public static class ACDBV3EnableMode
    {
        public const uint ACDB_DEFAULT_OFF = 0x00000000;
        public const uint ACDB_DEFAULT_ON = 0x00000001;
        public const uint ACDB_FORCED_OFF = 0x00000002;
        public const uint ACDB_FORCED_ON = 0x00000003;
    }

    /// <summary>
    /// Entries are not in numeric order: 4GV_NW2K (0x00010FD7) appears before AMR_NB (0x00010FC6),
    /// and EAMR, EVS and two PCM ids also sit among lower values, so a position in the list says
    /// nothing about the value.
    /// </summary>
    public static class ACDBV3VocMedia
    {
        public const int ACDB_MEDIA_ID_NONE = 0x00010FC0;
        public const int ACDB_MEDIA_ID_13K = 0x00010FC1;
        public const int ACDB_MEDIA_ID_EVRC = 0x00010FC2;
        public const int ACDB_MEDIA_ID_4GV_NB = 0x00010FC3;
        public const int ACDB_MEDIA_ID_4GV_WB = 0x00010FC4;
        public const int ACDB_MEDIA_ID_4GV_NW = 0x00010FC5;
        public const int ACDB_MEDIA_ID_4GV_NW2K = 0x00010FD7;
        public const int ACDB_MEDIA_ID_AMR_NB = 0x00010FC6;
        public const int ACDB_MEDIA_ID_AMR_WB = 0x00010FC7;
        public const int ACDB_MEDIA_ID_EAMR = 0x00010FD4;
        public const int ACDB_MEDIA_ID_EFR = 0x00010FC8;
        public const int ACDB_MEDIA_ID_FR = 0x00010FC9;
        public const int ACDB_MEDIA_ID_HR = 0x00010FCA;
        public const int ACDB_MEDIA_ID_EVS = 0x00010FD8;
        public const int ACDB_MEDIA_ID_PCM_8_KHZ = 0x00010FCB;
        public const int ACDB_MEDIA_ID_PCM_16_KHZ = 0x00010FCC;
        public const int ACDB_MEDIA_ID_PCM_44_1_KHZ = 0x00010FD5;
        public const int ACDB_MEDIA_ID_PCM_48_KHZ = 0x00010FD6;
        public const int ACDB_MEDIA_ID_G711_ALAW = 0x00010FCD;
        public const int ACDB_MEDIA_ID_G711_MULAW = 0x00010FCE;
        public const int ACDB_MEDIA_ID_G711_LINEAR = 0x00010FCF;
        public const int ACDB_MEDIA_ID_G729 = 0x00010FD0;
        public const int ACDB_MEDIA_ID_G722 = 0x00010FD1;
    }

	public static class ACDBV3VocNetworks
	{
		public const int ACDB_NETWORK_ID_NONE = 0x0001135E;
		public const int ACDB_NETWORK_ID_CDMA = 0x0001135F;
		public const int ACDB_NETWORK_ID_GSM = 0x00011360;
		public const int ACDB_NETWORK_ID_WCDMA = 0x00011361;
        public const int ACDB_NETWORK_ID_VOIP = 0x00011362;
        public const int ACDB_NETWORK_ID_VOLTE = 0x00011363;
	}

    /// <summary>
    /// NONE holds the lowest value of this group, although it is listed after NB.
    /// </summary>
    public static class ACDBV3VocOpeartingModes
    {
        public const uint ACDB_VOC_OPERATING_MODE_NB = 0x00013086;
        public const uint ACDB_VOC_OPERATING_MODE_NONE = 0x00013085;
        public const uint ACDB_VOC_OPERATING_MODE_WB = 0x00013087;
        public const uint ACDB_VOC_OPERATING_MODE_SWB = 0x00013088;
        public const uint ACDB_VOC_OPERATING_MODE_FB = 0x00013089;
    }

    /// <summary>
    /// Rates are plain numbers, with NONE as 0; the NB, WB, SWB and FB suffixes repeat those of the
    /// operating modes, but nothing here maps one group to the other.
    /// </summary>
    public static class ACDBV3VocSrs
	{
		public const uint ACDB_VOC_SR_NONE = 0;
		public const uint ACDB_VOC_SR_NB = 8000;
        public const uint ACDB_VOC_SR_WB = 16000;
        public const uint ACDB_VOC_SR_SWB = 32000;
        public const uint ACDB_VOC_SR_FB = 48000;
	}
}
