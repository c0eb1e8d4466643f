namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.Views.ViewControls
{
    /// <summary>
    /// The adaptive filter coefficients of one Rx/Tx channel pair, as read from the DSP (the AF
    /// param payload after its rx count, tx count and length header). The EC calibration payload
    /// is built by concatenating these blocks in Tx-major order.
    /// </summary>
    public class FilterCoeffs
    {
        public FilterCoeffs(byte[] payload)
        {
            Payload = payload;
        }

        public byte[] Payload { get; private set; }
    }
}
