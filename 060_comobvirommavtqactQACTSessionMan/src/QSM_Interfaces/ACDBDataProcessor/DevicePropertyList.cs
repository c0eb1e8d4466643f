/*
 * Keeps the devices of one data set and finds them by device id with a linear search.
 * SetDeviceProperty creates devices on demand and subscribes them to private handlers that forward
 * to this list's own events. Through these handlers a device reaches the property definitions XML
 * and the data pool chunk through whoever owns the list. RemoveDevice releases one data pool
 * reference for every stored offset before dropping the device. The modified flag records
 * additions, removals and id edits for the owner to read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using System.Xml;
using data_pool_chunk = com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.DataPoolChunk;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;

using ResourcesLibrary;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    /// <summary>
    /// This is collection of Device Properties where each property pertains to
    /// a unique device.
    /// </summary>
    public class DevicePropertyList : IDisposable
    {
        /// <summary>
        /// Set by AddDevice, RemoveDeviceProperty, RemoveDevice and a successful EditDeviceID.
        /// SetDeviceProperty leaves it unchanged, and only the setter can clear it.
        /// </summary>
        private bool m_isModified;
        /// <summary>
        /// Every lookup uses Find, which returns the first device whose id matches, so ids are
        /// expected to be unique.
        /// </summary>
        private List<DeviceProperties> m_deviceInfoList;


        internal bool IsModified
        {
            get { return m_isModified; }
            set { m_isModified = value; }
        }

        public event GetPropertyDefinitionsDelegate GetPropertyDefinitions;

        internal event GetDataPoolChunkDelegate GetDataPoolChunk;

        internal ReadOnlyCollection<DeviceProperties> AllDeviceProperties
        {
            get
            {
                // A read-only view over the live list, so later additions and removals show
                // through it.
                return m_deviceInfoList.AsReadOnly();
            }
        }
        public DevicePropertyList()
        {
            m_isModified = false;
            m_deviceInfoList = new List<DeviceProperties>();
        }

        internal List<DeviceProperties> GetAllDeviceProperties()
        {
            // A shallow snapshot: the list is new, but it holds the same DeviceProperties objects.
            List<DeviceProperties> devPropList = new List<DeviceProperties>(m_deviceInfoList);
            return devPropList;
        }

        /// <summary>
        /// Find a datasheet of a device represented by device Id @devId.
        /// </summary>
        /// <param name="devId"> Device Id. </param>
        /// <returns> Properties of the device matching device Id 
        /// devId if found. Null , otherwise. </returns>
        internal DeviceProperties FindDevice(uint devId)
        {
            DeviceProperties devInfo = m_deviceInfoList.Find(x => x.DeviceId == devId);
            return devInfo;
        }
        /// <summary>
        /// Add a new device information 
        /// </summary>
        internal void AddDevice(DeviceProperties devInfo)
        {
            // There is no duplicate check here. Devices added this way are not subscribed to the
            // forwarding handlers, unlike those created in SetDeviceProperty.
            m_deviceInfoList.Add(devInfo);
            m_isModified = true;
        }
        /// <summary>
        /// Remove a Property from a device information.
        /// </summary>
        /// <returns>true: If the device information has been removed, 
        ///         false: If the device information is not found</returns>
        internal bool RemoveDeviceProperty(uint devId, uint pidToRemove)
        {
            DeviceProperties devInfo = m_deviceInfoList.Find(x => x.DeviceId == devId);
            if (devInfo != null)
            {
                // The result of DeletePropertyData is not checked, so a true return only means the
                // device was found.
                devInfo.DeletePropertyData(pidToRemove);
                m_isModified = true;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Remove a device information from the list of devices.
        /// </summary>
        internal bool RemoveDevice(uint devId)
        {
            DeviceProperties devInfo = m_deviceInfoList.Find(x => x.DeviceId == devId);
            if (devInfo != null)
            {                
                // Without a data pool the reference counts cannot be released, so the device stays
                // in the list and false is returned.
                if (GetDataPoolChunk == null)
                {
                    return false;
                }
                data_pool_chunk dataPoolChunk = GetDataPoolChunk();

                foreach (uint pid in devInfo.PropertiesMap.Keys)
                {
                    // Entries with a null offset hold no pool reference and are skipped. Each
                    // non-null offset gives up one reference.
                    uint? nOff = devInfo.PropertiesMap[pid];
                    if (nOff != null)
                    {
                        dataPoolChunk.ReduceReferenceCount(nOff.Value);
                    }
                }

                m_deviceInfoList.Remove(devInfo);
                m_isModified = true;
                return true;
            }

            return false;
        }

        internal void SetDeviceProperty(uint categoryId, uint devID,
                uint pID, uint dataOffset)
        {
            DeviceProperties devInfo = m_deviceInfoList.Find(x => x.DeviceId == devID);
            if (devInfo == null)
            {
                devInfo = new DeviceProperties(devID, categoryId);
                // These subscriptions let the device parse its payloads on demand, for example in
                // GetDirection, using definitions and pool data supplied through this list.
                devInfo.GetPropertyDefinitions +=
                    new GetPropertyDefinitionsDelegate(devProperty_GetPropertyDefinitions);
                devInfo.GetDataPoolChunk +=
                    new GetDataPoolChunkDelegate(devProperty_GetDataPoolChunk);
                m_deviceInfoList.Add(devInfo);
            }
            // This path does not mark the list as modified.
            devInfo.SetProperty(pID, dataOffset);
        }

        private data_pool_chunk devProperty_GetDataPoolChunk()
        {
            if (GetDataPoolChunk != null)
            {
                // Returns null when the owner has not subscribed.
                return GetDataPoolChunk();
            }
            return null;
        }

        private XmlNode devProperty_GetPropertyDefinitions()
        {
            if (GetPropertyDefinitions != null)
            {
                return GetPropertyDefinitions();
            }
            return null;
        }

        internal QSM_RESULT ValidateProperties(DefinitionsManager defManager)
        {
            bool result = false;
            QSM_RESULT qsmResult = QSM_RESULT.SUCCESS;
            // Stops at the first device that reports a need. For example, with devices A, B and C
            // where B needs the file, C is never checked and the warning is returned.
            foreach (DeviceProperties device in m_deviceInfoList)
            {
                result = device.ValidateProperties(defManager);
                if (result == true)
                {
                    qsmResult = QSM_RESULT.WARNING_REQUIRE_QWSP_FILE;
                    break;
                }
            } //loop over all devices in ACDB

            return qsmResult;
        }
        
        internal bool EditDeviceID(uint oldDeviceID, uint newDeviceID)
        {
            bool result = false;
            //loop over all devices in ACDB
            for (int i = 0; i < m_deviceInfoList.Count; i++)
            {
                DeviceProperties device = m_deviceInfoList[i];
                if (device.EditDeviceID(oldDeviceID, newDeviceID) == true)
                {
                    result = true;
                }
            }

            if (result == true)
            {
                this.m_isModified = true;
            }

            return result;
        }


        public void Dispose()
        {
            if (m_deviceInfoList != null)
            {
                foreach (DeviceProperties item in m_deviceInfoList)
                {
                    item.Dispose();
                }
                // The list is left empty rather than null, so a second Dispose only loops over
                // nothing.
                m_deviceInfoList.Clear();
            }
        }
    }
}
