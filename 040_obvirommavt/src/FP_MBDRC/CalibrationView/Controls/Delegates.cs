namespace obviro.mm.avt.FP_MBDRC.CalibrationView.Controls
{
    /// <summary>
    /// Raised when another band's gain region is selected; index is the selected band.
    /// </summary>
    public delegate void OnGainSelectionChangedDelegate(int index);

    /// <summary>
    /// Raised when the make-up gain of band index is dragged to value (dB).
    /// </summary>
    public delegate void NotifyGainValueChange(int index, float value);

    /// <summary>
    /// Raised when crossover index is set to value (Hz).
    /// </summary>
    public delegate void OnPropertyChangedDelegate(int index, uint value);
}
