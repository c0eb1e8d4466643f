namespace CyneNex
{
    /// <summary>
    /// Called when the selected band is changed.
    /// </summary>
    /// <param name="intBand">The newly selected band.</param>
    public delegate void BandSelectionChangedEvent(int intBand);

    /// <summary>
    /// Called when the data of a text source is changed.
    /// </summary>
    public delegate void DataChanged(object sender, DataTextEventArgs e);

    /// <summary>
    /// Called when the frequency and gain values are changed.
    /// </summary>
    public delegate void FreqGainValuesChangedEvent(ushort[] freqArray, float[] gainArray);

    /// <summary>
    /// Called when the bypass values are changed.
    /// </summary>
    public delegate void NotifyBypValueChangedEvent(bool[] blnBypArray);

    /// <summary>
    /// Called when the solo values are changed.
    /// </summary>
    public delegate void NotifySoloValueChangedEvent(bool[] blnSoloArray);

    /// <summary>
    /// Called when a value is changed.
    /// </summary>
    public delegate void NotifyValueChange2();

    /// <summary>
    /// Called when floating point values are changed.
    /// </summary>
    public delegate void NotifyValuesChangedEvent(float[] fltArray);

    /// <summary>
    /// Called when unsigned values are changed.
    /// </summary>
    public delegate void NotifyValuesChangedEvent2(ushort[] fltArray);
}
