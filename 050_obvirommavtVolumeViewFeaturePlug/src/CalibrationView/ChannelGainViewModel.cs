using obviro.mm.avt.VolumeViewFeaturePlugin.Utility;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.VolumeViewFeaturePlugin.CalibrationView
{
}
