/*
 * Delegate reporting a check box state with its interface ID and payload.
 */
namespace obviro.mm.avt.BaseFeaturePluginNS.CalibrationView
{
    public delegate void OnCheckBoxChangedDelegate(bool isChecked, uint checkBoxInterfaceId, byte[] payload);
}
