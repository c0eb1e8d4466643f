namespace obviro.mm.avt.GenericControls.GraphView
{
    /// <summary>
    /// Container object encapsulating the data pertinent to a datum position on the polar plot.
    /// </summary>
    public class PolarPoint
    {
        /// <summary>
        /// Angle in degrees.
        /// </summary>
        public ushort Argument {get; set;}
        /// <summary>
        /// Radial distance. (8-bit)
        /// </summary>
        public byte Value { get; set; }
        /// <summary>
        /// Constructor providing initialized data storage for Argument and Value.
        /// </summary>
        /// <param name="argument">Angle</param>
        /// <param name="value">Radial position.</param>
        public PolarPoint(ushort argument, byte value)
        {
            // Argument is a ushort, so no angle is negative; values over 360 wrap through cos and
            // sin.
            this.Argument = argument;
            // Value is a byte, so the radius stays within 0..255, the range the plot maps onto its
            // full radius.
            this.Value = value;
        }
    }
}
