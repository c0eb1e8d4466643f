/*
 * Carries one device, usecase and subgraph name triple as an IDeviceUsecaseSgtInfo record. The
 * constructor stores the three strings as given, without checking for null or empty values. The
 * read-only properties return them unchanged, so a record cannot change after it is built.
 */
using obviro.mm.avt.GraphEditor;
using obviro.mm.avt.GraphEditor.Interfaces;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.CodecPlugin.Utility;

namespace CodecPlugin
{
    class GEPH_DeviceUsecaseSgtInfo : IDeviceUsecaseSgtInfo
    {
        #region Variables

        private string m_deviceName;
        private string m_usecaseName;
        private string m_subgraphName;

        #endregion

        #region Properties

        public string DeviceName
        {
            get { return m_deviceName; }
        }

        public string UsecaseName
        {
            get { return m_usecaseName; }
        }

        public string SubgraphName
        {
            get { return m_subgraphName; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Arguments come in the order device, usecase, subgraph; swapping two strings still
        /// compiles but mislabels the record.
        /// </summary>
        public GEPH_DeviceUsecaseSgtInfo(string devName, string usecaseName, string subgraphName)
        {
            m_deviceName = devName;
            m_usecaseName = usecaseName;
            m_subgraphName = subgraphName;
        }

        #endregion
    }
}
