namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.UiPersistence
{
    /// <summary>
    /// Position of one mic of the custom preset, kept by the UI persistence manager: the x, y and
    /// z coordinates and the mic label.
    /// </summary>
    public class MicCoordinates
    {
        public double X { get; private set; }

        public double Y { get; private set; }

        public double Z { get; private set; }

        public string MicName { get; private set; }

        public MicCoordinates(double x, double y, double z, string micName)
        {
            X = x;
            Y = y;
            Z = z;
            MicName = micName;
        }
    }
}
