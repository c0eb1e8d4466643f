namespace QACT.QACTView.DnDTopologyViewControls.Controls
{
    /// <summary>
    /// What a use case control shows: audio or voice topologies, or the modules of all the
    /// calibration data.
    /// </summary>
    public enum VIEW_TYPE
    {
        AUDIO,
        VOICE,
        VIEW_CAL_DATA
    }
}
