/*
 * Keeps a session's WDSP device property objects and reports whether anything has changed.
 * SetDeviceProperty gives devices their property offsets; it creates a device on first use and
 * wires the device's GetDataPoolChunk request to this list's own event. RemoveWDSPDevice uses the
 * chunk from that event to release the removed device's offsets. The modified state combines the
 * list's own flag with each device's flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    [Serializable]
    public class WDSPDevicePropertyList : IDisposable
    {
        #region local variables

        private bool m_isModified;
        private List<WDSPDeviceProperties> m_deviceInfoList;

        /// <summary>
        /// The owner subscribes here to supply the shared DataPoolChunk; devices created by
        /// SetDeviceProperty reach it through devProperty_GetDataPoolChunk.
        /// </summary>
        internal event GetDataPoolChunkDelegate GetDataPoolChunk;

        #endregion

        #region internal interface
        
        internal bool IsModified
        {
            get
            {
                // Once any device reports a change, the list flag latches to true, so later reads
                // stay true even if that device's flag is cleared. Setting the flag to false holds
                // only until a modified device is found again.
                if (!m_isModified)
                {
                    foreach (WDSPDeviceProperties deviceProperty in m_deviceInfoList)
                    {
                        if (deviceProperty.IsModified)
                        {
                            m_isModified = true;
                            break;
                        }
                    }
                }

                return m_isModified;
            }

            set
            {
                m_isModified = value;
            }
        }

        internal ReadOnlyCollection<WDSPDeviceProperties> AllWDSPDeviceProperties
        {
            get
            {
                return m_deviceInfoList.AsReadOnly();
            }
        }
        #endregion

        #region Constructor

        public WDSPDevicePropertyList()
        {
            m_isModified = false;
            m_deviceInfoList = new List<WDSPDeviceProperties>();
        }

        #endregion

        #region internal methods
        
        internal List<WDSPDeviceProperties> GetAllWDSPDeviceProperties()
        {
            // Returns a new list, so callers can add or remove entries without altering this
            // collection; the device objects themselves are shared.
            return new List<WDSPDeviceProperties>(m_deviceInfoList);
        }

        internal WDSPDeviceProperties FindDevice(uint devId)
        {
            WDSPDeviceProperties device = m_deviceInfoList.Find(delegate(WDSPDeviceProperties x) { return (x.DeviceId == devId); });
            return device;
        }

        internal void AddWDSPDevice(WDSPDeviceProperties devInfo)
        {
            // There is no duplicate check here: adding a device whose ID is already present leaves
            // two entries, and FindDevice returns the first.
            m_deviceInfoList.Add(devInfo);
            m_isModified = true;
        }
        /// <summary>
        /// Returns false only when the device exists but no chunk provider is subscribed, and the
        /// device stays in place. An unknown device ID returns true with nothing changed. For a
        /// found device, every non-null offset loses one reference before the device is dropped;
        /// for example, offsets 8 and 40 each lose one.
        /// </summary>
        internal bool RemoveWDSPDevice(uint devId)
        {
            WDSPDeviceProperties devInfo = m_deviceInfoList.Find(delegate(WDSPDeviceProperties x) { return (x.DeviceId == devId); });

            if (devInfo != null)
            {
                if (GetDataPoolChunk == null)
                    return false;
                DataPoolChunk propertyDataChunk = GetDataPoolChunk();

                foreach (uint pid in devInfo.PropertiesMap.Keys)
                {
                    uint? offset = devInfo.PropertiesMap[pid];
                    if (offset != null)
                    {
                        propertyDataChunk.ReduceReferenceCount((uint)offset);
                    }
                }
                m_deviceInfoList.Remove(devInfo);
                m_isModified = true;
            }
            
            return true;
        }
        internal void SetDeviceProperty(uint devID, uint pID, uint dataOffset)
        {
            // Find-or-create by device ID: a new device is hooked to the relay before the offset
            // is stored. The list's modified flag is not set here.
            WDSPDeviceProperties deviceInfo = m_deviceInfoList.Find(delegate(WDSPDeviceProperties x) { return (x.DeviceId == devID); });
            if (deviceInfo == null)
            {
                deviceInfo = new WDSPDeviceProperties(devID);
                deviceInfo.GetDataPoolChunk += devProperty_GetDataPoolChunk;
                m_deviceInfoList.Add(deviceInfo);
            }
            deviceInfo.SetProperty(pID, dataOffset);
        }

        /// <summary>
        /// Forwards a device's request for the data pool chunk to this list's subscriber, or
        /// returns null when none is attached.
        /// </summary>
        private DataPoolChunk devProperty_GetDataPoolChunk()
        {
            if (GetDataPoolChunk != null)
                return GetDataPoolChunk();

            return null;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Each device is disposed and the list is emptied, so later lookups find nothing.
            if (m_deviceInfoList != null)
            {
                foreach (WDSPDeviceProperties deviceInfo in m_deviceInfoList)
                {
                    deviceInfo.Dispose();
                }
                m_deviceInfoList.Clear();
            }
        }

        #endregion
    }
}
