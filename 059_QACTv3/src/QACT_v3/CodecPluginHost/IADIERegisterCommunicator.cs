using System.Windows.Controls;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPluginHost;

namespace QACT_v3.CodecPluginHost
{
    /// <summary>
    /// Talks to the codec (ADIE) registers of the connected target for one driver revision. The
    /// codec plugin host picks the codec plugin and the register tuning control through it, and
    /// hands it to the codec plugins as their realtime tuning and path visualizer host.
    /// </summary>
    internal interface IADIERegisterCommunicator : ICPH_RealtimeTuning, ICPH_PathVisualizer
    {
        /// <summary>
        /// The codec plugin that supports the codecs found on the target, or null.
        /// </summary>
        ICodecPlugin GetSuitableCodecPlugin();

        /// <summary>
        /// The codec plugin with the closest codec revisions, used when no plugin supports the
        /// codecs on the target exactly; null when none is close.
        /// </summary>
        ICodecPlugin GetSecondaryCodecPlugin();

        /// <summary>
        /// The register tuning view of the given codec plugin for the codecs on the target.
        /// </summary>
        UserControl GetRegisterTuningControl(ICodecPlugin baseCodecPlugin);
    }
}
