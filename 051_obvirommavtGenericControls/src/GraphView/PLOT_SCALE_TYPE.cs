namespace obviro.mm.avt.GenericControls.GraphView
{
    /// <summary>
    /// Scale of a graph axis. The X_ members scale the X axis (linear, base-10 logarithmic, time);
    /// the Y_ members scale the Y axis: linear, dB as 10*log10 or 20*log10 of the value, or dB
    /// values given in Q format.
    /// </summary>
    public enum PLOT_SCALE_TYPE
    {
        NONE,
        X_LINEAR,
        X_LOG10,
        X_TIME,
        Y_LINEAR,
        Y_MUL_10LOG10,
        Y_MUL_20LOG10,
        Y_DB_Q
    }
}
