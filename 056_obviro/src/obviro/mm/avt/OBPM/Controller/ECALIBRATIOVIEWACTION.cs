namespace obviro.mm.avt.OBPM.Controller
{
    // Enumeration value for CalibrationView Action.
    public enum ECALIBRATIOVIEWACTION
    {
        /// <summary>
        /// Action requested from a calibration view: nothing, update or refresh.
        /// </summary>
        NONE,
        UPDATE,
        REFRESH
    }
}
