/*
 * Holds the properties of one WDSP device on top of the BaseProperties maps, identified by the
 * device ID fixed at construction. Typed getters cast the PropertyData stored under the WDSP
 * device PIDs. Clone builds a new object with the same ID and adds every parsed and raw property
 * to it.
 */
using System;


namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    [Serializable]
    public class WDSPDeviceProperties : BaseProperties
    {
        #region Local Variables
        private uint m_devId;
        #endregion
        #region Public Interface

        public uint DeviceId
        {
            get
            {
                return m_devId;
            }
        }
        #endregion

        #region Constructor
        public WDSPDeviceProperties(uint devId)
        {
            m_devId = devId;
        }
        #endregion

        #region Public Methods


        public string GetDeviceName()
        {
            // The cast result is dereferenced immediately, so this getter relies on a DEVICE_NAME
            // property being stored for the device.
            DeviceName deviceName = (DeviceName)GetPropertyData(ResourcesLibrary.WDSPDevicePropertyPIDs.DEVICE_NAME);
            return deviceName.Name;
        }
        public UseCaseSgtInfo GetDeviceUseCaseSGTInfo()
        {
            // Unlike GetDeviceName, this getter and the next return the cast value as it is,
            // without dereferencing it.
            UseCaseSgtInfo useCaseSgtInfo = (UseCaseSgtInfo)GetPropertyData(ResourcesLibrary.WDSPDevicePropertyPIDs.USECASE_SGT_INFO);
            return useCaseSgtInfo;
        }

        public DeviceSgtCombinationsInfo GetDeviceSgtCombinationsInfo()
        {
            DeviceSgtCombinationsInfo devSgtCombnInfo = (DeviceSgtCombinationsInfo)GetPropertyData(ResourcesLibrary.WDSPDevicePropertyPIDs.DEVICE_SGT_COMBINATIONS_INFO);
            return devSgtCombnInfo;
        }

        /// <summary>
        /// This method returns a deep copy of current device property object
        /// </summary>
        public WDSPDeviceProperties Clone()
        {
            // The copy keeps the same device ID. Parsed entries are added first, then raw entries
            // resolved through GetPropertyData.
            WDSPDeviceProperties retObj = new WDSPDeviceProperties(this.DeviceId);

            foreach (uint pid in m_parsedPropertiesMap.Keys)
            {
                retObj.AddPropertyData(pid, m_parsedPropertiesMap[pid]);
            }

            foreach (uint pid in m_PropertiesMap.Keys)
            {
                retObj.AddPropertyData(pid, GetPropertyData(pid));
            }

            return retObj;
        }
        #endregion
    }
}
