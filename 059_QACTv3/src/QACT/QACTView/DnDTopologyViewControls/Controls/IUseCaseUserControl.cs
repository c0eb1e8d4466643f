using QACT.QACTView.DnDTopologyViewControls;

namespace QACT.QACTView.DnDTopologyViewControls.Controls
{
    /// <summary>
    /// A use case (audio recording, audio playback, voice) of the topology view: draws the
    /// topology blocks of the selected device or RTC use case and reports what the user opens.
    /// </summary>
    internal interface IUseCaseUserControl
    {
        event OnNodeDoubleClickedDelegate OnNodeDoubleClicked;

        event GetIDIndexSequenceBasedOnIndexTypeDelegate OnGetIDIndexSequenceBasedOnIndexType;

        event GetDataForSelectedModuleDelegate OnGetDataForSelectedModule;

        bool IsInstanceIdDisplayed { get; set; }

        bool TogglePreviewWindow(bool showPreviewWindow);

        bool Refresh(ComboBoxItemVal comboBoxItemVal);

        bool RefreshRtc(ComboBoxItemVal comboBoxItemVal);

        void RefreshTopologyBlock(CalViewDataContext datacontext);

        void RefreshRtcTopologyBlock(CalViewDataContext datacontext);

        bool IsActiveCalView(CalViewDataContext datacontext);
    }
}
