/*
 * Numbers the index kinds used to address table data. Values count up from UNKNOWN = 0 with no
 * gaps, so each value equals the member's position in the list.
 */
using System;

namespace obviro.mm.avt.CodecPlugin
{
    /// <summary>
    /// Enum which defines the different indices used within the platform
    /// </summary>
    public enum TABLE_INDEX
    {
        /// <summary>
        /// Inserting a member shifts every later value by one. Today TABLE_INDEX is 30 and
        /// DATAINDEX is 43, so a number kept outside this enum would then name a different member.
        /// </summary>
        UNKNOWN = 0,
        DEVICE,
        DEVICE_TX,
        DEVICE_RX,
        CODEC_PATH,
        MODULE,
        PARAM,
        APPTYPE,
        SAMPLERATE,
        SAMPLERATE_TX,
        SAMPLERATE_RX,
        NETWORK,
        AFE_SAMPLERATE_TX,
        AFE_SAMPLERATE_RX,
        VOICE_SAMPLERATE_TX,
        VOICE_SAMPLERATE_RX,
        AUD_VOL_STEP,
        VOC_VOL_STEP,
        LSM_APPTYPE,
        VFSID,
        KEY,
        VOCODER_CLASS,
        VOICE_BANDWIDTH, 
        VOCODER,
        BWE,
        OVER_SAMPLERATE,
        CODEC_PATH_FREQ_PLAN,
        CODEC_PATH_OVER_SAMPLERATE,
        CDSP_GAIN_TYPE,
        CDSP_GAIN_STEP,
        TABLE_INDEX,
        USECASE,
        SUBGRAPH,
        SUBGRAPH_SRC,
        SUBGRAPH_DEST,
        INSTANCE,
        AV_SERVICE_ID,
        AV_HANDLE_ID,
        AFE_AUDIO_PORT_ID,
        AFE_VOICE_PORT_ID_TX,
        AFE_VOICE_PORT_ID_RX,
        ADIE_HANDLE_ID,
        TOPOLOGY,
        DATAINDEX
    }

}
