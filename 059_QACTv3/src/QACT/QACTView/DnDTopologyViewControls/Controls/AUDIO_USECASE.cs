namespace QACT.QACTView.DnDTopologyViewControls.Controls
{
    /// <summary>
    /// Direction of an audio use case of the topology view.
    /// </summary>
    public enum AUDIO_USECASE
    {
        UNKNOWN,
        RECORD,
        PLAYBACK
    }
}
