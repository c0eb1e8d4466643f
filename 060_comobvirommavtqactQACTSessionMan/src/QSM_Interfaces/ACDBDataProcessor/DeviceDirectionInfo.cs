using System;
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    ///<summary>
    ///    Processor to store the DEVICE_DIRECTION IOCTL  payload
    ///</summary>
    public class DeviceDirectionInfo : PropertyData
    {
        private uint _deviceDirection;

        ///<summary>
        ///    Get API to return the device direction
        ///</summary>
        public uint DeviceDirection
        {
            get { return this._deviceDirection; }
        }

        ///<summary>
        ///    Constructor to initialize the device direction during start of the end to end session with QACT
        ///</summary>
        /// <param name="direction">
        ///    Input direction - whether the device is PLAYBACK or CAPTURE
        ///</param>
        public DeviceDirectionInfo(UInt32 direction)
        {
            _deviceDirection = direction;
        }

        // implement abstract base class public method
        ///<summary>
        ///    Function to get the payload in the form of byte array corrosponding to DEVICE_DIRECTION IOCTL command
        ///</summary>
        /// <returns>Byte array form of DEVICE_DIRECTION IOCTL</returns>
        public override byte[] GeneratePayload()
        {
            // The payload is the direction as 4 bytes.
            return BitConverter.GetBytes(_deviceDirection);
        }
    }
}
