/*
 * Holds a device name, a usecase name and a subgraph name for IDeviceUsecaseSgtInfo. The
 * constructor sets the private fields, and nothing else writes them, so get-only properties expose
 * fixed values.
 */
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;

namespace obviro.mm.avt.CodecPlugin.WDSPTuning
{
    class GEPH_DeviceUsecaseSgtInfo : IDeviceUsecaseSgtInfo
    {
        private string m_deviceName;

        public string DeviceName
        {
            get { return m_deviceName; }
        }

        private string m_usecaseName;

        public string UsecaseName
        {
            get { return m_usecaseName; }
        }

        private string m_subgraphName;

        public string SubgraphName
        {
            get { return m_subgraphName; }
        }

        /// <summary>
        /// Stores the three strings exactly as given, with no checks, so null or empty names pass
        /// through unchanged.
        /// </summary>
        public GEPH_DeviceUsecaseSgtInfo(string devName, string usecaseName, string subgraphName)
        {
            m_deviceName = devName;
            m_usecaseName = usecaseName;
            m_subgraphName = subgraphName;
        }
    }
}
