using System;
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    ///<summary>
    ///    Processor to store CHANNEL_TYPE IOCTL payload
    ///</summary>
    public class ChannelTypeInfo : PropertyData
    {
        private uint[] m_channelTypes;

        ///<summary>
        ///    Get API to return channel type information
        ///</summary>
        public uint[] ChannelTypes
        {
            get { return this.m_channelTypes; }
        }

        ///<summary>
        ///    Constructor to set the channel type information if such info available after reading RiFF
        ///</summary>
        /// <param name="channelTypes">
        ///    Array of channel types read from packet. Pass null if such info not available from RiFF
        ///</param>
        public ChannelTypeInfo(uint[] channelTypes)
        {
            m_channelTypes = channelTypes;
        }

        // implement abstract base class public method
        ///<summary>
        ///    Function to get the payload in the form of byte array corrosponding to CHANNEL_TYPE IOCTL command
        ///</summary>
        /// <returns>Byte array form of CHANNEL_TYPE IOCTL</returns>
        public override byte[] GeneratePayload()
        {
            // The payload is 4 bytes per channel type with no count prefix. A constructor that got
            // null leaves m_channelTypes null.
            if (m_channelTypes == null)
                return new byte[0];
            var ret = new byte[4*m_channelTypes.Length];

            int count = 0;
            foreach (UInt32 ui in m_channelTypes)
            {
                Array.Copy(BitConverter.GetBytes(ui), 0, ret, count, 4);
                count += 4;
            }

            return ret;
        }
    }
}
