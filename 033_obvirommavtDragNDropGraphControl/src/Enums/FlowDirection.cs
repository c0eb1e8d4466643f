namespace obviro.mm.avt.DragNDropGraphControl.Enums
{
    /// <summary>
    /// Direction in which a graph's columns follow one another, from sources to sinks. UNKNOWN
    /// leaves nodes where they are and places ports by their offset points.
    /// </summary>
    public enum FlowDirection
    {
        UNKNOWN,
        LEFT_TO_RIGHT,
        RIGHT_TO_LEFT,
        TOP_TO_BOTTOM,
        BOTTOM_TO_TOP,
        /// <summary>
        /// Both ways at once, as in a sidetone path that runs from TX back to RX.
        /// </summary>
        Bidirection
    }
}
