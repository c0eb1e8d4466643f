/*
 * Bundles what a device designer works with: a version number, the available module definitions,
 * device properties, module ID lists per device and per device pair, and the modules in the global
 * table. All of these arrive through one internal constructor and are exposed read-only. The
 * collections are held by reference, so changes made through them by the creator or by callers
 * show up in both places. GetAnyDefinition forwards to the held definitions manager.
 * DevicePairInfo is an immutable value key for a tx/rx device pair, with equality and hashing on
 * both IDs, so it can key the device-pair dictionary.
 */
using System;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    public class WHSDeviceDesignerData
    {
        private IACDBFileInfo m_acdbFileInfo;
        private obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS.DefinitionsManager m_definitionsManager;
        private int m_deviceDesignerVersion;

        public int DeviceDesignerVersion
        {
            get { return m_deviceDesignerVersion; }            
        }

        private IList<IModuleDefinition> _availableModulesList;
        private IList<DeviceProperties> m_deviceProperties;
        private IDictionary<uint, IList<uint>> _deviceIdToModulesAssociatedMap;
        private IDictionary<DevicePairInfo, IList<uint>> _deviePairToModulesAssociatedMap;
        private IList<uint> _modulesPresentInGlobalTable;

        public IList<IModuleDefinition> AvailableModulesList
        {
            get { return _availableModulesList; }
        }

        public IList<DeviceProperties> DeviceProperties
        {
            get { return m_deviceProperties; }
        }

        public IDictionary<uint, IList<uint>> DeviceIdToModulesAssociatedMap
        {
            get { return _deviceIdToModulesAssociatedMap; }
        }

        public IDictionary<DevicePairInfo, IList<uint>> DevicePairToModulesAssociatedMap
        {
            get { return _deviePairToModulesAssociatedMap; }
        }

        public IList<uint> ModulesPresentInGlobalTable
        {
            get { return _modulesPresentInGlobalTable; }
        }

        /// <summary>
        /// Stores each argument as given, with no null checks or copying.
        /// </summary>
        internal WHSDeviceDesignerData(int deviceDesignersVersion, IACDBFileInfo acdbFileInfo, obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS.DefinitionsManager definitionsManager, IList<IModuleDefinition> availableModulesList,
            IList<DeviceProperties> devicePropertiesList, IDictionary<uint, IList<uint>> deviceIdToModulesAssociatedMap, 
            IDictionary<DevicePairInfo, IList<uint>> devicePairToModulesAssociatedMap, IList<uint> modulesPresentInGlobalTable)
        {
            m_acdbFileInfo = acdbFileInfo;
            m_definitionsManager = definitionsManager;
            m_deviceDesignerVersion = deviceDesignersVersion;
            _availableModulesList = availableModulesList;
            m_deviceProperties = devicePropertiesList;
            _deviceIdToModulesAssociatedMap = deviceIdToModulesAssociatedMap;
            _deviePairToModulesAssociatedMap = devicePairToModulesAssociatedMap;
            _modulesPresentInGlobalTable = modulesPresentInGlobalTable;
        }

        /// <summary>
        /// The result code and the node come straight from the definitions manager.
        /// </summary>
        public QSM_RESULT GetAnyDefinition(string strDefinitionName, out XmlNode someDefinitionNode)
        {
            return m_definitionsManager.GetAnyDefinition(strDefinitionName, out someDefinitionNode);
        }
    }

    /// <summary>
    /// Immutable device pair class, which uniquely identifies the pair of devices.
    /// </summary>
    public class DevicePairInfo : IEquatable<DevicePairInfo>
    {
        private uint _txDeviceId;
        public uint TxDeviceId
        {
            get
            {
                return _txDeviceId;
            }
        }
        private uint _rxDeviceid;
        public uint RxDeviceId
        {
            get
            {
                return _rxDeviceid;
            }
        }

        /// <summary>
        /// Order matters: (1, 2) and (2, 1) are different pairs.
        /// </summary>
        public DevicePairInfo(uint txDeviceId, uint rxDeviceId)
        {
            _txDeviceId = txDeviceId;
            _rxDeviceid = rxDeviceId;
        }

        /// <summary>
        /// Returns a new DevicePairInfo which has same value as this DevicePairInfo
        /// </summary>
        /// <returns></returns>
        public DevicePairInfo Clone()
        {
            // Because the type is immutable, a clone is interchangeable with the original and
            // equal to it.
            return new DevicePairInfo(_txDeviceId, _rxDeviceid);
        }

        #region IEquatable<DevicePairInfo> implementation

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // The exact type check rejects subclasses, which keeps Equals symmetric.
            if (obj.GetType() != typeof(DevicePairInfo))
            {
                return false;
            }
            return Equals((DevicePairInfo)obj);
        }
        public override int GetHashCode()
        {
            // For tx 1 and rx 2 the hash is 1*397+2 = 399, and for the swapped pair it is 2*397+1
            // = 795; in the default unchecked context, IDs above int.MaxValue cast to negative
            // numbers and the product wraps.
            int result = (int)_txDeviceId;
            result = (result * 397) + (int)_rxDeviceid;
            return result;
        }
        public bool Equals(DevicePairInfo other)
        {
            // No == operator is defined, so this is a reference check for null.
            if (other == null)
            {
                return false;
            }
            // Equal only when both IDs match in their own roles, which agrees with GetHashCode.
            return other._rxDeviceid == _rxDeviceid && other._txDeviceId == _txDeviceId;
        }

        #endregion
    }
}
