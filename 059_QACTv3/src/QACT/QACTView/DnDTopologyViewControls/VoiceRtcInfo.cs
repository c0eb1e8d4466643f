using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;

namespace QACT.QACTView.DnDTopologyViewControls
{
    /// <summary>
    /// Tag of a voice use case in the RTC use case combo box: the active TX/RX device pair, the
    /// COPP handle it runs on and the POPP handle holding that COPP.
    /// </summary>
    class VoiceRtcInfo
    {
        public VoiceRTCDevicePairInfo ActiveDevPair { get; set; }

        public VoiceRTCCOPPHandleInfoV2 COPPHandle { get; set; }

        public VoiceRTCPOPPInfoV2 POPPHandle { get; set; }
    }
}
