using obviro.mm.avt.FeaturePlugin;

namespace obviro.mm.avt.BaseFeaturePluginNS.CalibrationView
{
    /// <summary>
    /// A cal views holder whose module definition can be replaced while it is shown.
    /// </summary>
    public interface IConfigurableCalViewsHolder : ICalViewsHolder, IConfigurableCalViewControl
    {
    }
}
