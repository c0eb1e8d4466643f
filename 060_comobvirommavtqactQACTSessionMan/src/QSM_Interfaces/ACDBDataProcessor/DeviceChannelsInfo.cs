using System;
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    ///<summary>
    ///    Processor to store DEVICE_CHANNELS IOCTL payload
    ///</summary>
    public class DeviceChannelsInfo : PropertyData
    {
        private uint _numberOfChannels;

        ///<summary>
        ///    Get API to return the number of channels in native packet
        ///</summary>
        public uint NumberOfChannels
        {
            get { return this._numberOfChannels; }
        }

        ///<summary>
        ///    Constructor to set the device number of channels
        ///</summary>
        /// <param name="numberOfChannels">Total number of channels in packet, to be passed IF available from SignalDB, else pass 0</param>
        public DeviceChannelsInfo(uint numberOfChannels)
        {
            _numberOfChannels = numberOfChannels;
        }

        // implement abstract base class public method
        ///<summary>
        ///    Function to get the payload in the form of byte array corrosponding to DEVICE_CHANNELS IOCTL command
        ///</summary>
        /// <returns>Byte array form of DEVICE_CHANNELS IOCTL</returns>
        public override byte[] GeneratePayload()
        {
            // The result is always 4 bytes.
            return BitConverter.GetBytes(_numberOfChannels);
        }
    }
}
