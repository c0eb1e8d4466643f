namespace obviro.mm.avt.GenericControls.GraphView
{
    /// <summary>
    /// Kind of X axis a line graph draws: none set yet, a linear or a base-10 logarithmic scale,
    /// time, or PCM sample positions.
    /// </summary>
    public enum LINE_GRAPH_TYPE
    {
        NONE,
        X_LINEAR_SCALED,
        X_LOGARITHMIC_SCALED,
        X_LINE_TIME,
        PCM
    }
}
