
/*
 * Defines two fixed uint module identifiers, visible only within this assembly.
 */
namespace obviro.mm.avt.CVCAECRefFeaturePlugin.CalibrationView
{
    internal class Constants
    {
        public const uint MODULE_ID_AEC_REF = 0x00000043;
        public const uint MODULE_ID_AEC_REF_DOWNLOAD = 0x00004007;
    }
}
