namespace obviro.mm.avt.OBPM.Model
{
    // Enumeration value for Tab View in online mode.
    public enum ETabView
    {
        /// <summary>
        /// Online tab view: database or graph.
        /// </summary>
        EDATABASEVIEW,
        EGRAPHVIEW
    }
}
