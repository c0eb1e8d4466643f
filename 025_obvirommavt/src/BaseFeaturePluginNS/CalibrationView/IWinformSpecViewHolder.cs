/*
 * Two calls for raising a help request by keyword and clearing its flag.
 */
namespace obviro.mm.avt.BaseFeaturePluginNS.CalibrationView
{
    public interface IWinformSpecViewHolder
    {
        void ClearHelpRequestedFlag();

        void RaiseHelpRequestedEvent(string keyword);
    }
}
