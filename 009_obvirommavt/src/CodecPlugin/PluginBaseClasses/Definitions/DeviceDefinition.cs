/*
 * Describes one device: its category, name, ID, topology IDs, supported sample rates, channel
 * setup and direction. All of these are fixed at construction except the name, device ID and
 * topology ID, which have update methods. Each constructor argument is stored as given, so the
 * list, array and dictionary are shared with the caller, and a change made on either side is
 * visible on both.
 */
using obviro.mm.avt.CP_Framework.Utilities;
using System.Collections.Generic;

namespace obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions
{
    public class DeviceDefinition
    {

        #region Properties

        private DEVICE_CATEGORY_INFO m_deviceCategoryInfo;
        
        public DEVICE_CATEGORY_INFO DeviceCategory
        {
            get { return this.m_deviceCategoryInfo; }
        }
        
        /// <summary>
        /// Defaults to an empty string, but the constructor overwrites it, possibly with null.
        /// </summary>
        private string m_DevName = "";
        
        public string DeviceName
        {
            get { return this.m_DevName; }
        }
        
        private uint m_DevID;
        
        public uint DeviceID
        {
            get { return this.m_DevID; }
        }
        
        /// <summary>
        /// Set from the constructor's topologyId and replaced by UpdateGatewayTopologyId.
        /// </summary>
        private uint m_TopID;
        
        public uint TopID
        {
            get { return this.m_TopID; }
        }
        
        private List<uint> m_supportedSampleRates;
        
        public List<uint> SupportedSampleRates
        {
            get { return this.m_supportedSampleRates; }
        }
        
        private uint m_channelConfig;
        
        public uint ChannelConfig
        {
            get { return this.m_channelConfig; }
        }
        private uint[] m_channelTypes;
        public uint[] ChannelTypes
        {
            get { return this.m_channelTypes; }
        }
        
        private uint m_direction;
        
        public uint Direction
        {
            get { return this.m_direction; }
        }
        
        /// <summary>
        /// Maps a uint app type to a topology ID; the getter returns the stored dictionary itself,
        /// so callers can change it.
        /// </summary>
        private Dictionary<uint, uint> m_appTypeToTopIdMap;
        
        public Dictionary<uint, uint> AppTypeToTopIdMap
        {
            get { return this.m_appTypeToTopIdMap; }
        }
        
        private uint m_voiceTopologyId;
        
        public uint VoiceTopologyId
        {
            get { return this.m_voiceTopologyId; }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// No argument is checked, so any null passed in is stored and later returned by the
        /// matching getter.
        /// </summary>
        public DeviceDefinition(DEVICE_CATEGORY_INFO deviceCategoryInfo,
            string deviceName,
            uint deviceId,
            uint topologyId,
            List<uint> supportedSampleRates,
            uint channelConfig,
            uint direction,
            Dictionary<uint, uint> appTypeToTopIdMap,
            uint voiceTopologyId,
            uint[] channelTypes)
        {
            m_deviceCategoryInfo = deviceCategoryInfo;
            m_DevName = deviceName;
            m_DevID = deviceId;
            m_TopID = topologyId;
            m_supportedSampleRates = supportedSampleRates;
            m_channelConfig = channelConfig;
            m_direction = direction;
            m_appTypeToTopIdMap = appTypeToTopIdMap;
            m_voiceTopologyId = voiceTopologyId;
            m_channelTypes = channelTypes;
        }

        #endregion Constructors

        /// <summary>
        /// Overwrites TopID, and the value stored by the constructor is not kept.
        /// </summary>
        public void UpdateGatewayTopologyId(uint gatewayTopologyId)
        {
            m_TopID = gatewayTopologyId;
        }

        public void UpdateDeviceName(string deviceName)
        {
            m_DevName = deviceName;
        }

        public void UpdateDeviceId(uint deviceId)
        {
            m_DevID = deviceId;
        }
    }
}
