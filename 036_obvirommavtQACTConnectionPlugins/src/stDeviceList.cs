namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    public struct stDeviceList
    {
        public string pStrDeviceName;      //Stores device name
        public short devIndex;      //Stores index of the device

        /// <summary>
        /// The index stored is one more than the index used in the name, so index 0 gives "Test0"
        /// with devIndex 1.
        /// </summary>
        public stDeviceList(short index)
        {
            pStrDeviceName = "Test" + index.ToString();            
            devIndex = (short)(index + 1);
        }
    }
}
