using System.Collections.Generic;

namespace obviro.mm.avt.OBPM_Controls.EQView
{
    /// <summary>
    /// Raised by EQSpecView when Apply is clicked, with the parameter ID to payload map of the
    /// view; the handler returns whether the data was applied.
    /// </summary>
    public delegate bool EQApplyButtonEventHandler(Dictionary<uint, byte[]> pidMap);

    /// <summary>
    /// Raised by GraphControlMMEQ when an EQ point has been dragged: the one-based point (stage)
    /// number, the new frequency and the new gain in dB.
    /// </summary>
    public delegate void FreqGainValueChangedEvent(int stage, int freq, float gain);
}
