/*
 * Small value types for the codec plug-in: two keys that pair a module ID with an instance ID, and
 * an immutable record of device, usecase and subgraph names. Each is filled once in its
 * constructor and exposes read-only properties.
 */
using System;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using obviro.mm.avt.CP_Framework.Utilities;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.CodecPlugin.Utility;
using obviro.mm.avt.GraphEditor;

namespace CodecPlugin
{
    /// <summary>
    /// Module/instance pair with a 32-bit instance ID. Two instances are equal when both MID and
    /// IID match.
    /// </summary>
    internal class MIDIID_Data : IEquatable<MIDIID_Data>
    {
        uint m_mid;
        public uint MID
        {
            get { return m_mid; }
        }

        uint m_iid;
        public uint IID
        {
            get { return m_iid; }
        }        

        public MIDIID_Data(uint mid, uint iid)
        {
            m_mid = mid;
            m_iid = iid;
        }

        #region IEquatable<MIDIID_Data> Members

        /// <summary>
        /// Compares by value, so two separately built pairs with the same numbers, such as (5, 2)
        /// and (5, 2), are equal.
        /// </summary>
        public bool Equals(MIDIID_Data other)
        {
            if (MID == other.MID && IID == other.IID)
            {
                return true;
            }
            return false;
        }

        #endregion
    }

    /// <summary>
    /// Same pairing, but IID is a ushort, which matches the instance key type of the payload maps
    /// built in MainCodecPlugin936xv1.
    /// </summary>
    internal class MIDIID_PayloadData : IEquatable<MIDIID_PayloadData>
    {
        uint m_mid;
        public uint MID
        {
            get { return m_mid; }
        }

        ushort m_iid;
        public ushort IID
        {
            get { return m_iid; }
        }

        public MIDIID_PayloadData(uint mid, ushort iid)
        {
            m_mid = mid;
            m_iid = iid;
        }

        #region IEquatable<MIDIID_PayloadData> Members

        public bool Equals(MIDIID_PayloadData other)
        {
            if (MID == other.MID && IID == other.IID)
            {
                return true;
            }
            return false;
        }

        #endregion
    }

    /// <summary>
    /// Holds the three names passed to the constructor for the IDeviceUsecaseSgtInfo interface;
    /// nothing changes them afterwards.
    /// </summary>
    internal class GEPH_DeviceUsecaseSgtInfo : IDeviceUsecaseSgtInfo
    {
        string m_deviceName;

        string m_usecaseName;

        string m_subgraphName;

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

        public GEPH_DeviceUsecaseSgtInfo(string devName, string usecaseName, string subgraphName)
        {
            m_deviceName = devName;
            m_usecaseName = usecaseName;
            m_subgraphName = subgraphName;
        }
    }
}
