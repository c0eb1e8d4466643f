/*
 * Declares a callback that receives paired frequency and gain arrays.
 */
namespace GraphControl
{
    public delegate void FreqGainValuesChangedEvent(uint[] freqArray, float[] ampArray );
}
