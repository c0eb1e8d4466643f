namespace obviro.mm.avt.CodecPlugin
{
    /// <summary>
    /// One codec register to read or write on the target: the codec it belongs to, its address,
    /// the mask of the bits concerned and the value.
    /// </summary>
    public class RegisterData
    {
        public uint CodecHandle { get; set; }

        public uint RegisterAddress { get; set; }

        public uint RegisterMask { get; set; }

        public int RegisterValue { get; set; }

        public RegisterData()
        {
        }

        public RegisterData(uint codecHandle, uint registerAddress, uint registerMask, int registerValue)
        {
            CodecHandle = codecHandle;
            RegisterAddress = registerAddress;
            RegisterMask = registerMask;
            RegisterValue = registerValue;
        }
    }
}
