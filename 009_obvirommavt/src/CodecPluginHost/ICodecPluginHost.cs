using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.CodecPlugin;

namespace obviro.mm.avt.CodecPluginHost
{
    /// <summary>
    /// handles to access services exposed by the Codec Plugin host.
    /// </summary>
    public interface ICodecPluginHost
    {
        /// <summary>
        /// handle to CDSP topology resource data services.
        /// </summary>
        ICPH_CDSPTopologyData cphCDSPTopologyDataHandle
        {
            // Each handle is read-only; plugins get the service objects from the host and cannot
            // replace them.
            get;
        }

        /// <summary>
        /// handle to register tuning services.
        /// </summary>
        ICPH_RealtimeTuning cphRegisterTuningHandle
        {
            get;
        }

        /// <summary>
        /// handle to codec path designer services.
        /// </summary>
        ICPH_CodecPathDesigner cphCodecPathDesignerHandle
        {
            get;
        }

        /// <summary>
        /// handle to WDSP tuning services.
        /// </summary>
        ICPH_WDSPTuning cphWdspTuningHandle
        {
            get;
        }

        /// <summary>
        /// Handle to the calibration table and module definition services declared in
        /// ICPH_WHSTuning.
        /// </summary>
        ICPH_WHSTuning cphWHSTuningHandle
        {
            get;
        }
        /// <summary>
        /// Handle to WHS calibration data services.
        /// </summary>
        ICPH_WHSCalibrationData cphWHSCalibrationDataHandle
        {
            get;
        }
        /// <summary>
        /// to check if target is connected.
        /// </summary>
        /// <returns>true if connected to target else returns false.</returns>
        bool IsTargetConnected();
    }
}
