using obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin;

namespace QACT.QACTView.DnDTopologyViewControls
{
    /// <summary>
    /// Tag of an audio use case in the RTC use case combo box: the COPP handle of the use case and
    /// the POPP handle on it, or null when the COPP has no POPP.
    /// </summary>
    class AudioRtcInfo
    {
        public IAudioRtcCoppInfo COPPHandle { get; set; }

        public IAudioRtcPoppInfo POPPHandle { get; set; }
    }
}
