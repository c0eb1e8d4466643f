/*
 * Parses an algorithm block's XML definition into fields, defines value structs for index
 * combinations, and provides VocoderLib, which loads a versioned use-case XML node and a
 * binary-serialized set of mapping dictionaries from embedded resources. Lookups use MD5 digests
 * turned into Guids as dictionary keys. A use case's six hex ID strings hash to a key in
 * usecaseToCvdMapping, whose guidList points to keys in cvdToUsecaseMapping, whose list ends with
 * a module-type string. The reverse path hashes a CVDCombination with GetHash and follows
 * guidValue back to the use case. InitializeLib must succeed before any lookup, because the
 * dictionaries stay null until deserialize assigns them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;

using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using ResourcesLibrary;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Runtime.Serialization;

    /// <summary>
    /// Maintains definition of usecases
    /// </summary>
    /// 
    internal partial class XMLPredefinitionContext : IDisposable
    {

        private partial class AlgorithmBlockDefinition
        {
            /// <summary>
            /// Defines an encapsulating context for the AlgorithmBlock
            /// </summary>
            /// <param name="BlockDefinitionNode">
            /// definition/ OuterXML of the BlockDefinition
            /// </param>
            public AlgorithmBlockDefinition(XmlNode BlockDefinitionNode)
            {
                // The whole outer XML is stored as a string before any parsing, so the raw
                // definition is kept even when the node is neither "Block" nor "MODULE" and no
                // other field gets set.
                m_blockXmlDefinition = BlockDefinitionNode.OuterXml;

                if (BlockDefinitionNode != null)
                {
                    // Node names are compared case-sensitively; any other element name leaves
                    // every parsed field at its default value.
                    if (BlockDefinitionNode.Name == "Block" || BlockDefinitionNode.Name == "MODULE")
                    {
                        // Attributes are handled in document order. bool.Parse accepts only true
                        // or false in any casing, so any other value for isPOPP, inUse,
                        // volumeModule or hide throws FormatException and stops construction.
                        foreach (XmlAttribute node in BlockDefinitionNode.Attributes)
                        {
                            switch (node.Name)
                            {
                                case "name":
                                    {
                                        strName = node.Value;

                                    }
                                    break;
                                case "version":
                                    {
                                        version = ConverterUtils.ConvertIDStrToUInt32(node.Value);

                                    }
                                    break;
                                case "ID":
                                    {
                                        ID = ConverterUtils.ConvertIDStrToUInt32(node.Value);
                                    }
                                    break;
                                case "isPOPP":
                                    {
                                        isPOPP = bool.Parse(node.Value);
                                    }
                                    break;
                                case "inUse":
                                    {
                                        isInUse = bool.Parse(node.Value);

                                    }
                                    break;
                                case "volumeModule":
                                    {
                                        isVolumeModule = bool.Parse(node.Value);
                                    }
                                    break;
                                case "type":
                                    {
                                        // The type attribute is matched case-insensitively, so
                                        // "rx", "Rx" and "RX" all give DIRECTION.RX; any other
                                        // value leaves direction unchanged.
                                        if (node.Value.Equals("RX", StringComparison.OrdinalIgnoreCase))
                                        {
                                            direction = DIRECTION.RX;
                                        }
                                        else if (node.Value.Equals("TX", StringComparison.OrdinalIgnoreCase))
                                        {
                                            direction = DIRECTION.TX;
                                        }
                                        else if (node.Value.Equals("BOTH", StringComparison.OrdinalIgnoreCase))
                                        {
                                            direction = DIRECTION.BOTH;
                                        }
                                    }
                                    break;

                                // The attribute's value is never read: its presence alone sets
                                // isOpenDSPModule, so NewAdded="false" still sets it to true.
                                case "NewAdded":
                                    {
                                        isOpenDSPModule = true;
                                        break;
                                    }
                                case "hide":
                                    {
                                        isHidden = bool.Parse(node.Value);
                                    }
                                    break;
                                // Unknown attributes are logged and skipped rather than rejected.
                                // The message shows strName and ID as read so far, so if "name" or
                                // "ID" comes after the unknown attribute, the log shows their
                                // default values.
                                default:
                                    {
                                        string str = string.Format("Unhandled BlockDefinition attribute in Block :{0} [0x{1:X8}]. Attribute Name: {2} , Value: {3}", strName
                                               , ID, node.Name, node.Value);
                                        QSMResult.LogInfo(str);
                                    }
                                    break;
                            }
                        }

                        {
                            // SelectSingleNode returns only the first matching child, so a second
                            // module-info node would be ignored.
                            XmlNode node = BlockDefinitionNode.SelectSingleNode(Tokens.XML_MODULE_INFO_NODE_NAME);
                            {
                                if (node != null)
                                {
                                    m_pinInfoDef = new ModulePinInfoDef(node);

                                    // pid_fwk takes either a hex value with a 0x or 0X prefix or a
                                    // plain decimal value: "0x1A" and "26" both give 26. Text that
                                    // fits neither form throws.
                                    if (node.Attributes[Tokens.XML_PID_FWK_ATTRIBUTE] != null)
                                    {
                                        string pidStrVal = node.Attributes[Tokens.XML_PID_FWK_ATTRIBUTE].Value;
                                        if (pidStrVal.StartsWith("0x") || pidStrVal.StartsWith("0X"))
                                            pid_fwk = UInt32.Parse(pidStrVal.Substring(2), NumberStyles.HexNumber);
                                        else
                                            pid_fwk = UInt32.Parse(pidStrVal);
                                    }

                                    XmlNode blockMetadata = node.SelectSingleNode("MetaData");

                                    // MetaData inner text is parsed as a decimal UInt16. Empty
                                    // text leaves metadata unchanged, and a value above 65535
                                    // throws OverflowException.
                                    if (blockMetadata != null)
                                    {
                                        string data = blockMetadata.InnerText;
                                        if (data != null && !data.Equals(""))
                                            metadata = UInt16.Parse(data);
                                    }
                                }
                                {
                                    // DATA_VIEW is looked up on the block node itself, not under
                                    // the module-info node, and whether or not module info was
                                    // found. m_pidList is only created when DATA_VIEW exists, and
                                    // every child node must carry an I_id attribute.
                                    XmlNode dataViewNode = BlockDefinitionNode.SelectSingleNode("DATA_VIEW");
                                    if (dataViewNode != null)
                                    {
                                        m_pidList = new List<uint>();

                                        foreach (XmlNode pidNode in dataViewNode.ChildNodes)
                                        {
                                            m_pidList.Add(ConverterUtils.ConvertIDStrToUInt32(pidNode.Attributes["I_id"].Value));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return;
                }
            }
        }

    }

    /// <summary>
    /// UInt32.MaxValue in VOLUME_IDX_ID marks a combination with no volume index. MODULE_TYPE_ID is
    /// appended to the hashed string, so it must be set before GetHash is called, as
    /// GetCoppUseCaseID does.
    /// </summary>
    public struct CVDCombination
    {
        public UInt32 NWID;
        public UInt32 TX_VOC_SR_ID;
        public UInt32 RX_VOC_SR_ID;
        public UInt32 VOLUME_IDX_ID;
        public UInt32 TX_VOCODER_MODE_ID;
        public UInt32 RX_VOCODER_MODE_ID;
        public UInt32 VOCODER_TYPE_ID;
        public UInt32 FEATURE_ID;
        public string MODULE_TYPE_ID;
        public UInt32[] IndicesList;

        /// <summary>
        /// Seven entries mean there is no volume slot: index 3 onward map to the mode, type and
        /// feature IDs. For example, {1,2,3,4,5,6,7} gives TX_VOCODER_MODE_ID=4 and a volume of
        /// MaxValue. Eight entries put the volume at index 3. Any other length zeros every ID and
        /// sets MODULE_TYPE_ID to "RX_STATIC". IndicesList stores the caller's array reference as
        /// given.
        /// </summary>
        public CVDCombination(UInt32[] indicesList)
        {
            if (indicesList.Length == 7)
            {
                NWID = indicesList[0];
                TX_VOC_SR_ID = indicesList[1];
                RX_VOC_SR_ID = indicesList[2];
                VOLUME_IDX_ID = UInt32.MaxValue;
                TX_VOCODER_MODE_ID = indicesList[3];
                RX_VOCODER_MODE_ID = indicesList[4];
                VOCODER_TYPE_ID = indicesList[5];
                FEATURE_ID = indicesList[6];
                MODULE_TYPE_ID = "";
            }
            else if (indicesList.Length == 8)
            {
                NWID = indicesList[0];
                TX_VOC_SR_ID = indicesList[1];
                RX_VOC_SR_ID = indicesList[2];
                VOLUME_IDX_ID = indicesList[3];
                TX_VOCODER_MODE_ID = indicesList[4];
                RX_VOCODER_MODE_ID = indicesList[5];
                VOCODER_TYPE_ID = indicesList[6];
                FEATURE_ID = indicesList[7];
                MODULE_TYPE_ID = "";
            }
            else
            {
                NWID = 0;
                TX_VOC_SR_ID = 0;
                RX_VOC_SR_ID = 0;
                VOLUME_IDX_ID = UInt32.MaxValue;
                TX_VOCODER_MODE_ID = 0;
                RX_VOCODER_MODE_ID = 0;
                VOCODER_TYPE_ID = 0;
                FEATURE_ID = 0;
                MODULE_TYPE_ID = "RX_STATIC";
            }
            IndicesList = indicesList;
        }

        public Guid GetHash()
        {
            // The volume slot adds only the text "NA" or "0*" to the string, never the actual
            // index. Two combinations that differ only in a volume index other than MaxValue
            // therefore hash to the same Guid.
            String str = VOLUME_IDX_ID == UInt32.MaxValue ? "NA" : "0*";
            // Each ID becomes "0x" plus eight uppercase hex digits, so NWID=26 contributes
            // "0x0000001A". The fixed width keeps field boundaries unambiguous in the concatenated
            // string.
            string cvdID_temp = "0x"+NWID.ToString("X8") + "0x" + TX_VOC_SR_ID.ToString("X8") + "0x" + RX_VOC_SR_ID.ToString("X8") + str + "0x" + TX_VOCODER_MODE_ID.ToString("X8") +
                    "0x" + RX_VOCODER_MODE_ID.ToString("X8") + "0x" + VOCODER_TYPE_ID.ToString("X8") + "0x" + FEATURE_ID.ToString("X8") + MODULE_TYPE_ID;

            // An MD5 digest is 16 bytes, exactly what the Guid(byte[]) constructor needs, so the
            // digest becomes the dictionary key directly.
            byte[] hashableBytes = ConverterUtils.ConvertStringToBytes(cvdID_temp);
            Byte[] hash = GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(hashableBytes);
            return new System.Guid(hash); 
        }
    }

    /// <summary>
    /// The key is the network ID plus one static ID. A default-constructed instance, as
    /// GetPoppUsecaseID returns on failure, has UseCaseIds set to null.
    /// </summary>
    internal struct PoppUsecaseCombination
    {
        private uint NW_ID;
        private uint STATIC_ID;
        public uint[] UseCaseIds;

        public PoppUsecaseCombination(uint nwId, uint voiceBandwidth)
        {
            NW_ID = nwId;
            STATIC_ID = voiceBandwidth;
            UseCaseIds = new uint[2];
            UseCaseIds[0] = NW_ID;
            UseCaseIds[1] = STATIC_ID;
        }
    }

    internal struct UsecaseCombination
    {
        public uint NWID;
        public uint VOC_CLASS_ID;
        public uint VoiceBandwidth_ID;
        public uint Vocoder_ID;
        public uint BWE_ID;
        public uint TABLE_ID;
        public uint VOLUME_IDX;
        private uint[] m_useCaseIds;

        public UInt32[] UseCaseIds
        {
            get { return m_useCaseIds; }
            set { m_useCaseIds = value; }
        }

        /// <summary>
        /// With six strings, TABLE_ID is read from index 5 but left out of m_useCaseIds, whose
        /// sixth slot holds VOLUME_IDX instead. Any other count gives an empty array, zero IDs and
        /// VOLUME_IDX of MaxValue.
        /// </summary>
        public UsecaseCombination(List<string> usecaseIndices, uint Volume_Index)
        {
            if (usecaseIndices.Count == 6)
            {
                NWID = ConverterUtils.ConvertStringToUI32(usecaseIndices[0]);
                VOC_CLASS_ID = ConverterUtils.ConvertStringToUI32(usecaseIndices[1]);
                VoiceBandwidth_ID = ConverterUtils.ConvertStringToUI32(usecaseIndices[2]);
                Vocoder_ID = ConverterUtils.ConvertStringToUI32(usecaseIndices[3]);
                BWE_ID = ConverterUtils.ConvertStringToUI32(usecaseIndices[4]);
                TABLE_ID = ConverterUtils.ConvertStringToUI32(usecaseIndices[5]);
                VOLUME_IDX = Volume_Index;
                m_useCaseIds = new UInt32[6] { NWID, VOC_CLASS_ID, VoiceBandwidth_ID, Vocoder_ID, BWE_ID, VOLUME_IDX };
            }
            else
            {
                m_useCaseIds = new UInt32[0] {  };
                NWID = 0;
                VOC_CLASS_ID = 0;
                VoiceBandwidth_ID = 0;
                Vocoder_ID = 0;
                BWE_ID = 0;
                TABLE_ID = 0;
                VOLUME_IDX = UInt32.MaxValue;
            }
        }

        /// <summary>
        /// Five fields of 4 bytes each give a 20-byte payload in the machine's byte order, as
        /// BitConverter uses. TABLE_ID and VOLUME_IDX are not included.
        /// </summary>
        internal byte[] GeneratePayload()
        {
            List<Byte> tempByteList = new List<Byte>();
            tempByteList.AddRange(BitConverter.GetBytes(NWID));
            tempByteList.AddRange(BitConverter.GetBytes(VOC_CLASS_ID));
            tempByteList.AddRange(BitConverter.GetBytes(VoiceBandwidth_ID));
            tempByteList.AddRange(BitConverter.GetBytes(Vocoder_ID));
            tempByteList.AddRange(BitConverter.GetBytes(BWE_ID));
            return tempByteList.ToArray();
        }

    }

    internal class VocoderLib : IDisposable
    {
        internal List<UInt32> m_dynamicModules;
        private XmlNode m_vocoderDefNode;
        internal Dictionary<uint, string> m_moduleMapping;
        internal Dictionary<uint, byte[]> DeviceTopologies;
        internal XmlNode m_workspaceXmlNode;
        /// <summary>
        /// These three dictionaries are null until deserialize replaces them with the deserialized
        /// object's own dictionaries. Any method that indexes them therefore needs InitializeLib to
        /// have returned true.
        /// </summary>
        internal Dictionary<Guid, ListTOGUIDMapping> cvdToUsecaseMapping = null;
        internal Dictionary<Guid, UsecaseToIndexMapping> usecaseToCvdMapping = null;
        internal Dictionary<Guid, UsecaseToIndexMapping> subIndexListToUsecase = null;
        private XmlNode m_txUIDefs, m_rxUIDefs;

        internal VocoderLib()
        {
            m_dynamicModules = new List<uint>();
            m_moduleMapping = new Dictionary<UInt32, string>();
        }

        /// <summary>
        /// The version node is looked up first, so an unknown version string returns false without
        /// reading the binary resource and leaves the dictionaries null. Otherwise, the result is
        /// whatever deserialize returns.
        /// </summary>
        internal bool InitializeLib(string vocoderLibVersion, string vocoderLibName)
        {
            m_vocoderDefNode = getVocoderDefsXml(vocoderLibVersion);
            if (m_vocoderDefNode == null)
                return false;
            return deserialize(vocoderLibName);
            
        }

        private bool deserialize(string vocoderLibName)
        {
            IFormatter formatter = new BinaryFormatter();

            Stream stream = null;
            // The resource name is built by prefixing vocoderLibName with the binary-resources
            // namespace. ReadResource fills the stream through the ref parameter, and a null
            // stream is treated as a missing resource.
            ResourceLibrary.ReadResource(@"ResourcesLibrary.BinaryResources." + vocoderLibName, ref stream);
            if (stream == null)
                return false;
                
               
            // The deserialized object must be a SerealizationClass, or the cast throws
            // InvalidCastException. The stream is closed only after deserialization succeeds.
            SerealizationClass obj = (SerealizationClass)formatter.Deserialize(stream);
            stream.Close();

            cvdToUsecaseMapping = obj.cvdToUsecase;
            usecaseToCvdMapping = obj.usecaseToCvd;
            subIndexListToUsecase = obj.subIndexListToUsecase;
            
            // One XmlDocument is loaded twice, first with the RX definitions and then with the TX
            // ones. Both strings must be well-formed XML, or LoadXml throws XmlException.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(obj.m_rxUIDefs);
            m_rxUIDefs = doc.DocumentElement;
            doc.LoadXml(obj.m_txUIDefs);
            m_txUIDefs = doc.DocumentElement;

            return true;
        }

        internal XmlNode getVocoderDefsXml()
        {
            return m_vocoderDefNode;
        }

        /// <summary>
        /// Returns the first VERSION node under USECASES_DEFS/VERSIONS whose version attribute
        /// matches the argument exactly, compared ordinally and case-sensitively. Nodes without the
        /// attribute are skipped, and the result is null when nothing matches.
        /// </summary>
        private XmlNode getVocoderDefsXml(string vocoderLibVersion)
        {
            XmlDocument xmlDoc = new XmlDocument();
            ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionVocoderUsecases.xml", ref xmlDoc);

            XmlNodeList nodeList = xmlDoc.SelectNodes(@"USECASES_DEFS/VERSIONS/VERSION");
            foreach (XmlNode node in nodeList)
            {
                if (node.Attributes["version"] != null && node.Attributes["version"].Value.Equals(vocoderLibVersion))
                {
                    return node;
                }
            }

            return null;
        }
        
        /// <summary>
        /// The six IDs are hashed in a fixed order, so each string must match the exact text used
        /// when the mapping was built. This is why the UInt32 overload formats each value as "0x"
        /// plus eight uppercase hex digits. Returns null when the use case is unknown, and an empty
        /// list when it is known but no linked entry's last element equals module_type.
        /// </summary>
        internal  List<Guid> getCVDCOmbinations(String nwID, String vocClassID, String staticID, String dynamicID, String bweID, String tblId, String module_type)
        {
            List<string> IDs_List = new List<string>();
            IDs_List.Add(nwID);
            IDs_List.Add(vocClassID);
            IDs_List.Add(staticID);
            IDs_List.Add(dynamicID);
            IDs_List.Add(bweID);
            IDs_List.Add(tblId);
            Guid hashKey = GetMD5Hash(IDs_List);
            if (!usecaseToCvdMapping.ContainsKey(hashKey))
                return null;
            List<Guid> subIDsList = usecaseToCvdMapping[hashKey].guidList;
            List<Guid> cvdList = new List<Guid>();
            foreach (Guid id in subIDsList)
            {
                List<string> subIndices = new List<string>(cvdToUsecaseMapping[id].list);
                // The last element of each linked entry is its module-type string. It is compared
                // ordinally with module_type, such as the ToString name of a
                // VOCODER_MODULE_TYPE_DIRECTION value.
                if (subIndices[subIndices.Count - 1].Equals(module_type))
                {
                    cvdList.Add(id);
                }
            }
            return cvdList;
        }

        private Guid GetMD5Hash(List<string> array) {
            Byte[] bytes= ConverterUtils.ConvertstringArrayToBytes(array.ToArray());
            Byte[] hash = GlobalMD5Hash.Md5CryptoServiceObj.ComputeHash(bytes); 
            return new System.Guid(hash); 
        }

        internal List<Guid> getCVDCOmbinations(UInt32 nwID, UInt32 vocClassID, UInt32 staticID, UInt32 dynamicID, UInt32 bweID, UInt32 tblId, String modue_type)
        {
            // Example: nwID=26 becomes "0x0000001A", the fixed-width form that the hash keys
            // expect.
            string nw_ID = "0x" + nwID.ToString("X8");
            string voc_ID = "0x" + vocClassID.ToString("X8");
            string static_ID = "0x" + staticID.ToString("X8");
            string dynamic_ID = "0x" + dynamicID.ToString("X8");
            string bwe_ID = "0x" + bweID.ToString("X8");
            string tableID = "0x" + tblId.ToString("X8");
            return getCVDCOmbinations(nw_ID, voc_ID, static_ID, dynamic_ID, bwe_ID, tableID, modue_type);
        }

        #region Map Usecase indicies to CVD.

       

        /// <summary>
        /// A pair where one side is 0 and the other is 8000, 16000, 32000 or 48000 maps to static
        /// ID 15, 16, 18 or 19, whichever side is nonzero. For example, TX=0 and RX=16000 gives
        /// [NWID, 16]. Any other pair, including both zero or both nonzero, returns false.
        /// </summary>
        internal bool GetPoppUsecaseID(CVDCombination cvdCombination, out PoppUsecaseCombination usecaseCombination)
        {
            if (((cvdCombination.TX_VOC_SR_ID == 0) && (cvdCombination.RX_VOC_SR_ID == 8000)) ||
                    ((cvdCombination.TX_VOC_SR_ID == 8000) && (cvdCombination.RX_VOC_SR_ID == 0)))
            {
                usecaseCombination = new PoppUsecaseCombination(cvdCombination.NWID, 15);
                return true;
            }
            else if ((cvdCombination.TX_VOC_SR_ID == 0) && (cvdCombination.RX_VOC_SR_ID == 16000))
            {
                usecaseCombination = new PoppUsecaseCombination(cvdCombination.NWID, 16);
                return true;
            }
            else if ((cvdCombination.TX_VOC_SR_ID == 16000) && (cvdCombination.RX_VOC_SR_ID == 0))
            {
                usecaseCombination = new PoppUsecaseCombination(cvdCombination.NWID, 16);
                return true;
            }
            else if ((cvdCombination.TX_VOC_SR_ID == 0) && (cvdCombination.RX_VOC_SR_ID == 32000))
            {
                usecaseCombination = new PoppUsecaseCombination(cvdCombination.NWID, 18);
                return true;
            }
            else if ((cvdCombination.TX_VOC_SR_ID == 32000) && (cvdCombination.RX_VOC_SR_ID == 0))
            {
                usecaseCombination = new PoppUsecaseCombination(cvdCombination.NWID, 18);
                return true;
            }
            else if ((cvdCombination.TX_VOC_SR_ID == 0) && (cvdCombination.RX_VOC_SR_ID == 48000))
            {
                usecaseCombination = new PoppUsecaseCombination(cvdCombination.NWID, 19);
                return true;
            }
            else if ( (cvdCombination.TX_VOC_SR_ID == 48000) && (cvdCombination.RX_VOC_SR_ID == 0))
            {
                usecaseCombination = new PoppUsecaseCombination(cvdCombination.NWID, 19);
                return true;
            }
            usecaseCombination = new PoppUsecaseCombination();
            return false;
        }

        /// <summary>
        /// Does the reverse of GetPoppUsecaseID. idsList[0] is copied, and idsList[1] (15, 16, 18
        /// or 19) picks the value 8000, 16000, 32000 or 48000. That value goes in third position
        /// when module_type is exactly "RX" and in second position otherwise, with 0 in the other
        /// slot, followed by four fixed constants. For example, [7,16] with "RX" gives
        /// [7,0,16000,77957,77957,69568,77962]. Any other idsList[1] returns only [idsList[0]].
        /// idsList needs at least two entries.
        /// </summary>
        internal uint[] getStreamTableIndices(uint[] idsList, string module_type)
        {
            List<uint> list = new List<uint>();
            int index = 1;
            list.Add(idsList[0]);

            if (module_type.Equals("RX"))
            {
                if (idsList[index] == 15)
                {
                    list.Add(0);
                    list.Add(8000);
                    list.Add(77957);
                    list.Add(77957);
                    list.Add(69568);
                    list.Add(77962);
                }
                else if (idsList[index] == 16)
                {
                    list.Add(0);
                    list.Add(16000);
                    list.Add(77957);
                    list.Add(77957);
                    list.Add(69568);
                    list.Add(77962);
                }
                else if (idsList[index] == 18)
                {
                    list.Add(0);
                    list.Add(32000);
                    list.Add(77957);
                    list.Add(77957);
                    list.Add(69568);
                    list.Add(77962);
                }
                else if (idsList[index] == 19)
                {
                    list.Add(0);
                    list.Add(48000);
                    list.Add(77957);
                    list.Add(77957);
                    list.Add(69568);
                    list.Add(77962);
                }
            }
            else
            {
                if (idsList[index] == 15)
                {
                    list.Add(8000);
                    list.Add(0);
                    list.Add(77957);
                    list.Add(77957);
                    list.Add(69568);
                    list.Add(77962);
                }
                else if (idsList[index] == 16)
                {
                    list.Add(16000);
                    list.Add(0);
                    list.Add(77957);
                    list.Add(77957);
                    list.Add(69568);
                    list.Add(77962);
                }
                else if (idsList[index] == 18)
                {
                    list.Add(32000);
                    list.Add(0);
                    list.Add(77957);
                    list.Add(77957);
                    list.Add(69568);
                    list.Add(77962);
                }
                else if (idsList[index] == 19)
                {
                    list.Add(48000);
                    list.Add(0);
                    list.Add(77957);
                    list.Add(77957);
                    list.Add(69568);
                    list.Add(77962);
                }
            }
            return list.ToArray();
        }
        #endregion
        #region PatchedTable Methods
        /// <summary>
        /// usecaseCombination needs at least five entries for the hash, and its last entry serves
        /// as the volume index for tables 23 and 46. vocoderModuleType.ToString() must equal the
        /// last element of the stored entries to match. Returns false only when the use case is
        /// unknown; an empty list still returns true.
        /// </summary>
        public bool GetCoppCvdIDs(uint tblId, uint[] usecaseCombination, VOCODER_MODULE_TYPE_DIRECTION vocoderModuleType, out  List<CVDCombination> cvdComboList)
        {
            string sqcVocType = vocoderModuleType.ToString();
            cvdComboList = new List<CVDCombination>();
            List<Guid> subIDsList = getCVDCOmbinations(usecaseCombination[0], usecaseCombination[1], usecaseCombination[2],
                                                        usecaseCombination[3], usecaseCombination[4], tblId, sqcVocType);
            if (subIDsList == null)
                return false;
            foreach (Guid subID in subIDsList)
            {
                List<string> subIndices = new List<string>(cvdToUsecaseMapping[subID].list);
                List<uint> temp_idsList = new List<uint>();
                // The final module-type string is excluded, and each other element has its first
                // two characters dropped before hex parsing. Position 3 is skipped; for tables 23
                // and 46 it is replaced by the caller's volume index. With a stored list of eight
                // IDs plus the type, tables 23 and 46 yield eight values and take the
                // CVDCombination eight-entry branch. Other tables yield seven values, so the
                // volume becomes MaxValue.
                for (int i = 0; i < subIndices.Count - 1; i++)
                {
                    if (i == 3)
                    {
                        if (tblId == 23 || tblId == 46)
                        {
                            temp_idsList.Add(usecaseCombination[usecaseCombination.Length - 1]);
                        }
                        continue;
                    }
                    temp_idsList.Add(UInt32.Parse(subIndices[i].Substring(2), NumberStyles.HexNumber));
                }
                cvdComboList.Add(new CVDCombination(temp_idsList.ToArray()));
            }

            return true;
        }


        /// <summary>
        /// Returns false at once when the ID for the requested direction is 0. Because cvdComb is a
        /// struct passed by value, setting MODULE_TYPE_ID below changes only this copy, not the
        /// caller's.
        /// </summary>
        internal bool GetCoppUseCaseID(CVDCombination cvdComb, DIRECTION dir, VOCODER_MODULE_TYPE vocoderModuleType, out VOCODER_MODULE_TYPE derivedVocoderModuleType, out UsecaseCombination usecaseCombi)
        {
            bool retval = false;
            usecaseCombi = new UsecaseCombination();
            derivedVocoderModuleType = vocoderModuleType;
            if (dir == DIRECTION.TX)
            {
                if (cvdComb.TX_VOC_SR_ID == 0)
                    return retval;
            }
            else if (cvdComb.RX_VOC_SR_ID == 0)
                return retval;

            Guid cvdID = Guid.Empty;
            // With VOCODER_MODULE_ANY, STATIC, DYNAMIC and VOLUME are tried in that order,
            // hashing, for example, "TX_STATIC", and the first known key wins. If none matches,
            // cvdID keeps the VOLUME hash, the check below fails, and derivedVocoderModuleType
            // stays ANY.
            if (derivedVocoderModuleType == VOCODER_MODULE_TYPE.VOCODER_MODULE_ANY)
            {
                List<VOCODER_MODULE_TYPE> moduleTypes = new List<VOCODER_MODULE_TYPE>() { VOCODER_MODULE_TYPE.STATIC, VOCODER_MODULE_TYPE.DYNAMIC, VOCODER_MODULE_TYPE.VOLUME };
                foreach (VOCODER_MODULE_TYPE vocoderType in moduleTypes)
                {
                    cvdComb.MODULE_TYPE_ID = dir + "_" + vocoderType.ToString();
                    cvdID = cvdComb.GetHash();
                    if (cvdToUsecaseMapping.ContainsKey(cvdID))
                    {
                        derivedVocoderModuleType = vocoderType;
                        break;
                    }
                }
            }
            else
            {
                cvdComb.MODULE_TYPE_ID = dir + "_" + derivedVocoderModuleType.ToString();
                cvdID = cvdComb.GetHash();
            }
            // The matched entry's guidValue leads back to the use case's index strings. With six
            // strings, those give a filled UsecaseCombination carrying this combination's volume
            // index; any other count gives an empty one, yet the method still returns true.
            if (cvdToUsecaseMapping.ContainsKey(cvdID))
            {
                ListTOGUIDMapping indices = cvdToUsecaseMapping[cvdID];
                List<string> indexList = new List<string>(usecaseToCvdMapping[indices.guidValue].list);
                usecaseCombi = new UsecaseCombination(indexList, cvdComb.VOLUME_IDX_ID);
                retval = true;
            }
            return retval;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Clear empties the dictionary objects in place, so any other holder of the same
        /// references sees them empty too. After Dispose, getCVDCOmbinations returns null and
        /// GetCoppUseCaseID returns false.
        /// </summary>
        public void Dispose()
        {
            m_vocoderDefNode = null;
            m_workspaceXmlNode = null;
            m_rxUIDefs = null;
            m_txUIDefs = null;

            if (m_dynamicModules != null)
                m_dynamicModules.Clear();
            if (m_moduleMapping != null)
                m_moduleMapping.Clear();
            if (DeviceTopologies != null)
                DeviceTopologies.Clear();
            if (cvdToUsecaseMapping != null)
                cvdToUsecaseMapping.Clear();
            if (usecaseToCvdMapping != null)
                usecaseToCvdMapping.Clear();
            if (subIndexListToUsecase != null)
                subIndexListToUsecase.Clear();
        }

        #endregion

        #region OBVIRO RX Feature
        /// <summary>
        /// Every use case needs at least four index strings. The table ID is last, the dynamic ID
        /// is third from the end, and the static ID is fourth from the end.
        /// </summary>
        internal void GetOBVIROFeatureCombinations(out List<List<UInt32>> staticTableStaticModuleList, out List<List<UInt32>> staticTableDynamicModuleList, out List<List<UInt32>> dynamicTableDynamicModuleList, out List<List<UInt32>> dynamicTableVolumeModuleList)
        {
            staticTableStaticModuleList = new List<List<UInt32>>();
            staticTableDynamicModuleList = new List<List<UInt32>>();
            dynamicTableVolumeModuleList = new List<List<UInt32>>();
            dynamicTableDynamicModuleList = new List<List<UInt32>>();
            // Only use cases whose dynamic ID is 2, 3 or 4, or whose static ID is 5, 6, 11, 14 or
            // 17, are kept. The positions are counted from the end: the table ID is last, the
            // dynamic ID is third from the end, and the static ID is fourth from the end.
            foreach (Guid subIDs in usecaseToCvdMapping.Keys)
            {
                String[] indices = usecaseToCvdMapping[subIDs].list;

                UInt32 tblId = ConverterUtils.ConvertIDStrToUInt32(indices[indices.Length - 1]);
                UInt32 dynId = ConverterUtils.ConvertIDStrToUInt32(indices[indices.Length - 3]);
                UInt32 staticId = ConverterUtils.ConvertIDStrToUInt32(indices[indices.Length - 4]);

                List<uint> table45 = new List<uint> { 2, 3, 4} ;
                List<uint> static_id = new List<uint>{ 5, 6, 11, 14, 17 } ;

                if (table45.Contains(dynId) || static_id.Contains(staticId)) // Filter out usecases without cvid value: Ex NWV_ID = 0
                {
                    // Tables 24 and 47 feed the two static-table lists, and tables 23 and 46 feed
                    // the two dynamic-table lists. The module type is judged by substring on each
                    // linked entry's last element: "DYNAMIC" is checked before "STATIC" here, and
                    // "VOLUME" before "DYNAMIC" below. Any other type string is ignored.
                    if ((tblId == 24) || (tblId == 47))
                    {
                        List<UInt32> temp_idsList = new List<UInt32>();
                        foreach (String id in indices)
                        {
                            temp_idsList.Add(ConverterUtils.ConvertIDStrToUInt32(id));
                        }
                        if (usecaseToCvdMapping.ContainsKey(subIDs))
                        {
                            List<Guid> guidList = usecaseToCvdMapping[subIDs].guidList;
                            foreach (Guid guid in guidList)
                            {
                                if (cvdToUsecaseMapping.ContainsKey(guid))    //Pruning usecases without corresponding CVDs.
                                {
                                    String[] subIndicies = cvdToUsecaseMapping[guid].list;
                                    if (subIndicies[subIndicies.Length - 1].Contains("DYNAMIC"))
                                    {
                                        // The same temp_idsList object is added once per matching
                                        // linked entry. One use case with two DYNAMIC entries
                                        // therefore appears twice in the list as a shared
                                        // reference.
                                        staticTableDynamicModuleList.Add(temp_idsList);
                                    }
                                    else if (subIndicies[subIndicies.Length - 1].Contains("STATIC"))
                                    {
                                        staticTableStaticModuleList.Add(temp_idsList);
                                    }
                                }
                            }
                        }
                    }
                    else if (tblId == 23 || (tblId == 46))
                    {
                        List<UInt32> temp_idsList = new List<UInt32>();
                        foreach (String id in indices)
                        {
                            temp_idsList.Add(ConverterUtils.ConvertIDStrToUInt32(id));
                        }
                        if (usecaseToCvdMapping.ContainsKey(subIDs))
                        {
                            List<Guid> guidList = usecaseToCvdMapping[subIDs].guidList;
                            foreach (Guid guid in guidList)
                            {
                                if (cvdToUsecaseMapping.ContainsKey(guid))    //Pruning usecases without corresponding CVDs.
                                {
                                    String[] subIndicies = cvdToUsecaseMapping[guid].list;
                                    // For tables 23 and 46, an entry whose type contains only
                                    // "STATIC" matches neither branch, so it adds nothing.
                                    if (subIndicies[subIndicies.Length - 1].Contains("VOLUME"))
                                    {
                                        dynamicTableVolumeModuleList.Add(temp_idsList);
                                    }
                                    else if (subIndicies[subIndicies.Length - 1].Contains("DYNAMIC"))
                                    {
                                        dynamicTableDynamicModuleList.Add(temp_idsList);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
