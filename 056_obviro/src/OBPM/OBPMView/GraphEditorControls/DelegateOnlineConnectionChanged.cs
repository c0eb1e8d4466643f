namespace OBPM.OBPMView.GraphEditorControls
{
    /// <summary>
    /// This delegate is triggered whenever OBPM-QACT is connected/disconnected from the target.
    /// </summary>
    public delegate void DelegateOnlineConnectionChanged(uint moduleID, uint OPID);
}
