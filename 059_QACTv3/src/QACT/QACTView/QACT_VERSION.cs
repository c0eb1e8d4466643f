namespace QACT.QACTView
{
    /// <summary>
    /// Format generation of a calibration database or workspace file.
    /// </summary>
    public enum QACT_VERSION
    {
        INVALID_VER,
        QACT_OLD2,
        QACT_V3
    }
}
