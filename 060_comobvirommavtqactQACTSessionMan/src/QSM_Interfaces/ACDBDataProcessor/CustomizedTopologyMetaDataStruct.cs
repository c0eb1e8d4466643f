/*
 * Holds version-1 customized topology metadata and converts it to and from a binary payload.
 * CustomizedTopologyMetaDataStruct reads a 4-byte version and a 4-byte topology count, then
 * size-prefixed records. TopologyMetaInfo decodes each record into an ID, a name, an area name, a
 * type and a list of 8-byte ModuleInfoInTopMeta entries. A record can also be built from an XML
 * topology node plus an area name, in which case its size is summed field by field. NumOfTops is a
 * separate counter that the add and remove methods keep equal to the list length. GeneratePayload
 * writes that counter, then each record preceded by its own size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Utility = obviro.mm.avt.UtilityLib.ConverterUtility;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public class CustomizedTopologyMetaDataStruct : PropertyData
    {
        private const UInt32 VERSION = 1;

        private UInt32 m_version;
        private UInt32 m_NumOfTops;
        private List<TopologyMetaInfo> m_TopList;

        public List<TopologyMetaInfo> TopList
        {
            get { return m_TopList; }
        }

        public UInt32 NumOfTops
        {
            get { return m_NumOfTops; }
        }

        public CustomizedTopologyMetaDataStruct(byte[] data)
        {
            m_TopList = new List<TopologyMetaInfo>();
            // A null buffer, or one of at most 4 bytes, yields an empty version-1 structure. The
            // 4-byte case is what GeneratePayload emits when there are no topologies.
            if (data == null)
            {
                m_version = VERSION;
                m_NumOfTops = 0;
                return;
            }
            if (data.Length <= 4)
            {
                m_version = VERSION;
                m_NumOfTops = 0;
                return;
            }

            m_version = BitConverter.ToUInt32(data, 0);
            switch (m_version)
            {
                case VERSION:
                    ParseMetaData1(data);
                    break;
                
                default:
                    // Any version other than 1 is rejected, so an unknown layout is never partly
                    // read.
                    throw new Exception("Version is not recoganized.");
                
            }
        }

        private void ParseMetaData1(byte[] data)
        {
            int offSet = 0x04;//skip version info
            m_NumOfTops = BitConverter.ToUInt32(data, offSet);
            offSet += 0x04;
            m_TopList = new List<TopologyMetaInfo>();
            for (int i = 0x00; i < m_NumOfTops; ++i)
            {
                // Each record is preceded by its byte size, so the loop can jump to the next
                // record without knowing the record's inner layout. That size does not count the
                // four prefix bytes themselves.
                int topSize = BitConverter.ToInt32(data, offSet);
                offSet += 0x04;
                byte[] oneTomSub = new byte[topSize];
                Buffer.BlockCopy(data, offSet, oneTomSub, 0x00, topSize);
                TopologyMetaInfo topInfo = new TopologyMetaInfo(oneTomSub);
                m_TopList.Add(topInfo);
                offSet += topSize;
            }

        }

        /// <summary>
        /// Both the ID and the area name must match, so the same topology ID can appear once per
        /// area.
        /// </summary>
        public bool ContainsATopID(UInt32 topID, String areaName)
        {
            foreach (TopologyMetaInfo oneTop in m_TopList)
            {
                if (oneTop.TopID == topID && oneTop.AreaName == areaName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each child node of topDef is read as a module. The topology node and each module node
        /// must carry an ID attribute.
        /// </summary>
        public void AddATopology(XmlNode topDef, String AreaName)
        {
            TopologyMetaInfo oneTopology = new TopologyMetaInfo(topDef, AreaName);
            m_TopList.Add(oneTopology);
            m_NumOfTops++;
        }

        public void RemoveATopology(int index)
        {
            try
            {
                // If index is out of range, RemoveAt throws before the counter changes and the
                // exception is discarded, so the call does nothing.
                m_TopList.RemoveAt(index);
                m_NumOfTops--;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Like AddATopology, this increases NumOfTops, so the count written by
        /// GeneratePayload matches the list.
        /// </summary>
        public void ADD (TopologyMetaInfo top)
        {
            m_TopList.Add(top);
            m_NumOfTops++;
        }

        public void RemoveTopologyById(UInt32 topologyId)
        {
            // Removes every record with that ID whatever its area name, and decrements the counter
            // once per record removed.
            List<TopologyMetaInfo> listTopologyMetaInfo = m_TopList.FindAll(x => x.TopID == topologyId);
            if (null != listTopologyMetaInfo)
            {
                foreach (TopologyMetaInfo topoMetaInfo in listTopologyMetaInfo)
                {
                    m_TopList.Remove(topoMetaInfo);
                    m_NumOfTops--;
                } 
            }
        }

        public override byte[] GeneratePayload()
        {
            List<byte> payload = new List<byte>();
            payload.AddRange(BitConverter.GetBytes(VERSION));

            // The check uses the counter, not the list. Code that adds to TopList directly must
            // keep NumOfTops in step, or those records are not written.
            if (m_NumOfTops > 0x00)
            {
                payload.AddRange(BitConverter.GetBytes(m_NumOfTops));
                foreach (TopologyMetaInfo topMetaInfo in m_TopList)
                {
                    payload.AddRange(topMetaInfo.GeneratePayload());
                }
            }

            return payload.ToArray();
        }
    }

    public class TopologyMetaInfo
    {
        /// <summary>
        /// Each module record is a 4-byte module ID followed by a 4-byte module type.
        /// </summary>
        const int ModuleInfoStructSize = 8;
        /// <summary>
        /// Size of the record body without its size prefix. GeneratePayload writes it first, and
        /// the parent parser reads it back as that prefix.
        /// </summary>
        private int m_totalSize;
        private UInt32 m_topID;
        private int m_nameSize;
        private byte[] m_topName;
        private int m_areaNameSize;
        private byte[] m_areaName;
        private int m_type;
        private UInt32 m_numOfMoudles;
        private List<ModuleInfoInTopMeta> m_modInfoList;

        public UInt32 TopID
        {
            get { return m_topID; }
        }

        public string TopName
        {
            get { return Utility.ConverterUtils.ConvertBytesToString(m_topName); }
        }

        public string AreaName
        {
            get { return Utility.ConverterUtils.ConvertBytesToString(m_areaName); }
        }

        public int Type
        {
            get { return m_type; }
        }

        public List<ModuleInfoInTopMeta> ModInfoList
        {
            get { return m_modInfoList; }
        }

        /// <summary>
        /// Parses a record body in this order: topology ID, name length and name bytes, area name
        /// length and area name bytes, type, module count, then 8-byte module records. Each integer
        /// is four bytes in the machine's byte order.
        /// </summary>
        public TopologyMetaInfo(byte[] data)
        {
            try
            {
                // The parent cut this body to exactly its size, so its length is the size to write
                // back.
                m_totalSize = data.Length;
                int offSet = 0x00;

                m_topID = BitConverter.ToUInt32(data, offSet);
                offSet += 0x04;
                m_nameSize = BitConverter.ToInt32(data, offSet);
                offSet += 0x04;
                m_topName = new byte[m_nameSize];
                Buffer.BlockCopy(data, offSet, m_topName, 0x00, m_nameSize);
                offSet += m_nameSize;

                // There is a case that m_areanamesize is 0
                m_areaNameSize = BitConverter.ToInt32(data, offSet);
                offSet += 0x04;
                m_areaName = new byte[m_areaNameSize];
                // A zero-length area name leaves an empty array and adds nothing to the offset.
                if (m_areaNameSize > 0x00)
                {
                    Buffer.BlockCopy(data, offSet, m_areaName, 0x00, m_areaNameSize);
                    offSet += m_areaNameSize;
                }

                m_type = BitConverter.ToInt32(data, offSet);
                offSet += 0x04;
                m_numOfMoudles = BitConverter.ToUInt32(data, offSet);
                offSet += 0x04;
                m_modInfoList = new List<ModuleInfoInTopMeta>();
                for (int i = 0; i < m_numOfMoudles; i++)
                {
                    byte[] b = new byte[ModuleInfoStructSize];
                    Buffer.BlockCopy(data, offSet, b, 0, ModuleInfoStructSize);
                    ModuleInfoInTopMeta modInfo = new ModuleInfoInTopMeta(b);
                    m_modInfoList.Add(modInfo);
                    offSet += ModuleInfoStructSize;
                }
            }
            catch (Exception exception)
            {
                StringBuilder exceptionMessage = new StringBuilder();
                exceptionMessage.Append("Invalid customized topology meta data:\r\n" + BitConverter.ToString(data));
                // The failure is logged with the input's hex dump and the stack trace. The
                // exception then thrown to the caller carries no data.
                QSMResult.LogException(exceptionMessage.ToString(), exception.Message + "\r\n" + exception.StackTrace, QSM_RESULT.ERROR_UNKNOWN);
                throw new Exception("Invalid customized topology meta data.");
            }
        }

        public TopologyMetaInfo(XmlNode topDef, string areaName)
        {
            if (m_modInfoList == null)
            {
                m_modInfoList = new List<ModuleInfoInTopMeta>();
            }
            m_totalSize = 0;
            m_numOfMoudles = 0;
            // Each addition to m_totalSize mirrors one field GeneratePayload writes: 4 for the ID,
            // 4 plus the name length, 4 plus the area name length, 8 for type and module count,
            // and 8 per module. Example: a 5-byte name, a 3-byte area name and 2 modules give 4 +
            // 9 + 7 + 8 + 16 = 44.
            m_topID = Utility.ConverterUtils.ConvertStringToUI32(topDef.Attributes["ID"].Value);
            m_totalSize += 0x04;
            m_topName = Utility.ConverterUtils.ConvertStringToBytes(topDef.Attributes["name"].Value);
            m_nameSize = m_topName.Length;
            m_totalSize += 0x04 + m_nameSize;
            m_areaName = Utility.ConverterUtils.ConvertStringToBytes(areaName);
            m_areaNameSize = m_areaName.Length;
            m_totalSize += 0x04 + m_areaNameSize;
            // Type is 0 only when the type attribute is exactly "TX"; a missing attribute or any
            // other value gives 1.
            m_type = (topDef.Attributes["type"] != null && topDef.Attributes["type"].Value == "TX") ? 0x00 : 0x01;
            m_totalSize += 0x08;
            foreach (XmlNode modNode in topDef)
            {
                UInt32 modID = Utility.ConverterUtils.ConvertStringToUI32(modNode.Attributes["ID"].Value);
                UInt32 moduleType = 0;
                // A gain_dependant value of "true", in any letter case, wins and gives 1.
                // Otherwise a dynamicModule attribute gives 2 whatever its value, and anything
                // else gives 0.
                if (modNode.Attributes["gain_dependant"] != null && modNode.Attributes["gain_dependant"].Value.ToLower().Equals("true"))
                {
                    moduleType = 1;
                }
                else if (modNode.Attributes["dynamicModule"] != null)
                {
                    moduleType = 2;
                }

                ModuleInfoInTopMeta modInfo = new ModuleInfoInTopMeta(modID, moduleType);
                m_modInfoList.Add(modInfo);
                m_numOfMoudles++;
                m_totalSize += ModuleInfoStructSize;
            }
        }

        internal IEnumerable<byte> GeneratePayload()
        {
            List<byte> bytes = new List<byte>();

            // This leading total size becomes the record's size prefix in the parent payload, so
            // it must equal the length of the fields that follow.
            bytes.AddRange(BitConverter.GetBytes(m_totalSize));
            bytes.AddRange(BitConverter.GetBytes(m_topID));
            bytes.AddRange(BitConverter.GetBytes(m_nameSize));
            bytes.AddRange(m_topName);
            bytes.AddRange(BitConverter.GetBytes(m_areaNameSize));
            bytes.AddRange(m_areaName);
            bytes.AddRange(BitConverter.GetBytes(m_type));
            bytes.AddRange(BitConverter.GetBytes(m_numOfMoudles));
            foreach (ModuleInfoInTopMeta modInfo in m_modInfoList)
            {
                bytes.AddRange(BitConverter.GetBytes(modInfo.ModID));
                bytes.AddRange(BitConverter.GetBytes(modInfo.ModuleType));
            }

            return bytes;
        }
    }

    public class ModuleInfoInTopMeta
    {
        private UInt32 m_modID;
        private UInt32 m_moduleType;

        public UInt32 ModID
        {
            get { return m_modID; }
        }

        public UInt32 ModuleType
        {
            get { return m_moduleType; }
        }

        /// <summary>
        /// Reads the 4-byte module ID at offset 0 and the module type at offset 4. A buffer under 8
        /// bytes fails, and the error is rethrown with its hex dump.
        /// </summary>
        public ModuleInfoInTopMeta(byte[] data)
        {
            try
            {

                m_modID = BitConverter.ToUInt32(data, 0);
                m_moduleType = BitConverter.ToUInt32(data, 4);

            }
            catch (Exception)
            {
                throw new Exception("The ModuleInfo in topology meta data contains wrong data.\r\n" + BitConverter.ToString(data));
            }
        }

        public ModuleInfoInTopMeta(UInt32 mID, UInt32 moduleType)
        {
            m_modID = mID;
            m_moduleType = moduleType;
        }
    }
}
