using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.CP_Framework.Utilities;


namespace obviro.mm.avt.CodecPlugin.CodecPlugins.QCC1110.WDSPTuning
{
    /// <summary>
    /// This is the WDSP Tuning Controller class for qcc1110 Codec.
    /// </summary>
    internal class WDSPTuningController : BaseWDSPTuningController
    {

        /// <summary>
        /// This is the constructor of the WDSPTuningController. It passes the host reference into the super class.
        /// </summary>
        internal WDSPTuningController(ICodecPluginHost iCPH)
            : base(iCPH)
        {
        }

    }
}
