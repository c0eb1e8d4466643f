namespace OBPM.OBPMView.StatisticsViewControls
{
    /// <summary>
    /// Terminal direction types.
    /// </summary>
    enum TerminalType
    {
        Sink,
        Source
    };
}
