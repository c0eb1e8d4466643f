namespace obviro.mm.avt.OBPM_Controls.KymeraUserControl
{
    /// <summary>
    /// Colour classes of a block's modes. A topology control maps each mode value to one of these
    /// (SetModeColorValues), and the block buttons are painted with the colour that
    /// BaseKymeraUserCtl gives it.
    /// </summary>
    public enum EMODECOLOR
    {
        MODE_STATIC_COLOR = 0,
        MODE_OFFLINE_COLOR,
        MODE_MUTE_COLOR,
        MODE_STANDBY_COLOR,
        MODE_FULL_COLOR,
        MODE_MONITOR_COLOR,
        MODE_LOWVOLUME_COLOR,
        MODE_PASSTHRU_COLOR,
        MODE_PASSTHRU_LEFT_COLOR,
        MODE_PASSTHRU_RIGHT_COLOR,
        MODE_PASSTHRU_MIC3_COLOR,
        MODE_PASSTHRU_MIC4_COLOR,
        MODE_PURGE_DATA_COLOR
    }
}
