namespace obviro.mm.avt.CodecPlugin.Dirana3.Definitions
{
    /// <summary>
    /// Minimum and maximum gain step of a gain type.
    /// </summary>
    public class Range
    {
        public int min;
        public int max;

        public Range(int min, int max)
        {
            this.min = min;
            this.max = max;
        }
    }
}
