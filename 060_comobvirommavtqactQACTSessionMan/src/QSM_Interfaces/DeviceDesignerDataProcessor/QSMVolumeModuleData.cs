/*
 * Builds and serializes module configuration records, wraps device designer definitions, and
 * adapts session-manager data for the feature plugin side. AMDBModule holds one module's header
 * values, type, IDs, flags and load strings, and GetBytes writes them as a fixed header followed
 * by tagged chunks. DeviceDesignerData answers definition lookups through the definitions manager
 * it is given. For the index list it rewrites the ApplicationType and LSMApplicationType index
 * nodes in place from the global properties. The remaining types are a session manager factory, an
 * open-file result, a default data context with internally set volume settings, and a read-only
 * copy of device properties.
 */
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using obviro.mm.avt.UtilityLib;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.CodecDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.FeaturePluginHost;

/// <summary>
/// Represents one module record. The display names are looked up from enums once, in the
/// constructor, so later changes to m_Interfacetype, m_Moduletype or m_Preload don't update them.
/// </summary>
public class AMDBModule : IComparable<AMDBModule>
{

    public uint Moduleversion
    {
        set;
        get;
    }
    public uint ModuleHeaderVersion
    {
        set;
        get;
    }

    public uint Headersize
    {
        set;
        get;
    }

    public uint ModuleInfoSize
    {
        set;
        get;
    }

    public string m_Interfacetype_DisplayName
    {
        get;
        set;
    }
    public uint m_Interfacetype
    {
        get;
        set;
    }
    public uint m_Moduletype
    {
        get;
        set;
    }
    public string m_Moduletype_DisplayName
    {
        get;
        set;
    }
    public uint m_ID1
    {
        get;
        set;
    }

    public uint m_ID2
    {
        get;
        set;
    }

    public ushort m_Needed
    {
        get;
        set;
    }

    public ushort m_Preload
    {
        get;
        set;
    }
    public string m_Preload_DisplayName
    {
        get;
        set;
    }

    public string m_FileName
    {
        get;
        set;
    }

    public string m_Tag1
    {
        get;
        set;
    }

    public string m_Tag2
    {
        get;
        set;
    }

    public string m_Name
    {
        get;
        set;
    }

    public string m_BuildID
    {
        get;
        set;
    }

    public string m_ModuleUsage
    {
        get;
        set;
    }
   public bool ViewType
    {
        get;
        set;
    }

    public string m_BuildType
    {
        get;
        set;
    }
    /// <summary>
    /// The constructor adds the three element type strings; the list is exposed by reference, so
    /// callers can change it.
    /// </summary>
    public List<String> ElementTypesList
    {
        get
        {
            return m_elementTypesList;
        }
    }
    private List<String> m_elementTypesList = new List<String>();

    /// <summary>
    /// m_BuildID starts empty and m_ModuleUsage starts as Needed, whatever the arguments are.
    /// Enum.GetName returns null for a value the enum does not define, so an unknown interface,
    /// module or preload type leaves its display name null.
    /// </summary>
    public AMDBModule(uint Moduleversion_, uint ModuleHeaderVersion_, uint Headersize_, uint ModuleInfoSize_, uint interface_type_, uint module_type_, uint Id1_, uint Id2_, ushort needed_, ushort preload_, string file_name_, string tag1_, string tag2_, string module_name_)
    {
        Moduleversion = Moduleversion_;
        ModuleHeaderVersion = ModuleHeaderVersion_;
        Headersize = Headersize_;
        ModuleInfoSize = ModuleInfoSize_;
        m_Interfacetype = interface_type_;
        m_Interfacetype_DisplayName = Enum.GetName(typeof(InterafaceType), m_Interfacetype);
        m_Moduletype = module_type_;
        m_Moduletype_DisplayName = Enum.GetName(typeof(ModuleType), m_Moduletype);
        m_ID2 = Id2_; 
        m_Needed = needed_;
        m_Preload = preload_;
        m_Preload_DisplayName = Enum.GetName(typeof(PreloadType), m_Preload);
      
        m_ID1 = Id1_;
       
        m_FileName = file_name_;
        m_Tag1 = tag1_;
        m_Tag2 = tag2_;
        m_Name = module_name_;
        m_BuildID = "";
        m_ModuleUsage = "Needed";
        m_elementTypesList.Add("ON_USE");
        m_elementTypesList.Add("IMMEDIATE");
        m_elementTypesList.Add("USE_FROM_BUILD");
        ViewType = ViewType;
    }

    /// <summary>
    /// Serializes the record in the host's byte order via BitConverter. It writes a 16-byte header
    /// of four uints, then the module ID and flags chunks, the load info chunk for non-builtin
    /// modules, and the UI chunk. Each chunk starts with its ID, the fixed size 1 and a length that
    /// counts the whole chunk including these 12 bytes. Name, file name and both tags must be
    /// non-null, because Trim is called on each of them even when the load info chunk is skipped.
    /// </summary>
    public byte[] GetBytes(bool isBuiltinType)
    {
        uint tlv_size = 1; // TLV not used, so set to 1 for QAF FSM validation

        int tlv_length = 0; // TLV not used, so set to 0

        List<byte> byte_array = new List<byte>();

        byte[] module_name_array = ConverterUtils.ConvertASCIIStringToBytes_4BytesAligned(m_Name.Trim());

        byte[] file_name_array = ConverterUtils.ConvertASCIIStringToBytes_4BytesAligned(m_FileName.Trim());

        byte[] tag1_array = ConverterUtils.ConvertASCIIStringToBytes_4BytesAligned(m_Tag1.Trim());

        byte[] tag2_array = ConverterUtils.ConvertASCIIStringToBytes_4BytesAligned(m_Tag2.Trim());
        // ModuleInfoSize is overwritten here so it equals the length of the returned array. The
        // header (16), module ID chunk (24), flags chunk (16) and UI chunk without the name (16)
        // make the 72, plus the name bytes. Load info adds 28 plus the file name and tag bytes.
        // For example, a builtin module whose name converts to 8 bytes gets 80.
        if (isBuiltinType)
        {
            ModuleInfoSize = (uint)(72 + module_name_array.Length);
        }
        else
        {
            ModuleInfoSize = (uint)(72 + module_name_array.Length + 28 + file_name_array.Length + tag1_array.Length + tag2_array.Length); //72(which is hardcoded size of Module Info)+ length of module_name_array + 28(which is hardcoded size of Load info struct) + length of file_name_array + lenght of tag1_array + length of tag2_array

        }

        byte_array.AddRange(BitConverter.GetBytes(ModuleHeaderVersion)); // Module information header Version
        byte_array.AddRange(BitConverter.GetBytes(Headersize));
        byte_array.AddRange(BitConverter.GetBytes(Moduleversion)); // Module information version
        byte_array.AddRange(BitConverter.GetBytes(ModuleInfoSize)); // Module information size

        /*Module ID Chunk */
        byte_array.AddRange(BitConverter.GetBytes(AMDBDataHelper.AMDB_CFG_CHUNK_ID_MODULE_ID)); // Chunk az_id[1]
        byte_array.AddRange(BitConverter.GetBytes(tlv_size)); // Chunk az_size[2]
        // The 24 covers this chunk's 12-byte header plus the three 4-byte fields that follow.
        tlv_length = 24; /* Length of Payload data*/
        byte_array.AddRange(BitConverter.GetBytes(tlv_length)); // Chunk az_length[3]

        byte_array.AddRange(BitConverter.GetBytes(m_Moduletype)); // Module az_module_type[4/5]
        byte_array.AddRange(BitConverter.GetBytes(m_ID1)); // Module az_module_id[6/7]
        byte_array.AddRange(BitConverter.GetBytes(m_ID2)); // Module az_key[8/9]

        /*FLAGS*/
        byte_array.AddRange(BitConverter.GetBytes(AMDBDataHelper.AMDB_CFG_CHUNK_ID_FLAGS));
        byte_array.AddRange(BitConverter.GetBytes(tlv_size));
        // The 16 is the 12-byte chunk header plus the two 2-byte ushort flags written below.
        tlv_length = 16; /* Size of Payload data*/
        byte_array.AddRange(BitConverter.GetBytes(tlv_length));  // Chunk az_length[1]
      
        byte_array.AddRange(BitConverter.GetBytes(m_Needed)); // Flags az_module_flag 
        byte_array.AddRange(BitConverter.GetBytes(m_Preload)); // Flags az_preload_flag  

        if (!isBuiltinType)
        {

            /*LOAD INFO*/
            byte_array.AddRange(BitConverter.GetBytes(AMDBDataHelper.AMDB_CFG_CHUNK_ID_LOAD_INFO));
            byte_array.AddRange(BitConverter.GetBytes(tlv_size));
            // The 28 is the 12-byte header plus the interface type and three 4-byte length
            // prefixes; each string then follows its own length prefix.
            tlv_length = 28 + file_name_array.Length + tag1_array.Length + tag2_array.Length;/* Size of Payload data*/
            byte_array.AddRange(BitConverter.GetBytes(tlv_length));  // Chunk az_length[3]

            byte_array.AddRange(BitConverter.GetBytes(this.m_Interfacetype)); // az_module_interface
            byte_array.AddRange(BitConverter.GetBytes((uint)file_name_array.Length)); // az_file_name_len
            byte_array.AddRange(file_name_array); // az_file_path
            byte_array.AddRange(BitConverter.GetBytes((uint)tag1_array.Length)); // tag1_array
            byte_array.AddRange(tag1_array); // tag1
            byte_array.AddRange(BitConverter.GetBytes((uint)tag2_array.Length)); // tag2_array
            byte_array.AddRange(tag2_array); // tag2
        }
        /*UI RELATED*/

        byte_array.AddRange(BitConverter.GetBytes(AMDBDataHelper.AMDB_CFG_CHUNK_ID_UI_RELATED_INFO));
        byte_array.AddRange(BitConverter.GetBytes(tlv_size));
        // The 16 is the 12-byte header plus the 4-byte name length prefix.
        tlv_length = 16 + module_name_array.Length;
        byte_array.AddRange(BitConverter.GetBytes(tlv_length));  // Chunk az_length[1]

        byte_array.AddRange(BitConverter.GetBytes((uint)module_name_array.Length)); // module_name_array
        byte_array.AddRange(module_name_array); // module_name_array data


        return byte_array.ToArray();
    }

    /// <summary>
    /// Reports 0 when module type and both IDs match, and 1 otherwise, whichever object is compared
    /// with which.
    /// </summary>
    public int CompareTo(AMDBModule other)
    {

        if (m_ID1 == other.m_ID1 && m_ID2 == other.m_ID2 && m_Moduletype == other.m_Moduletype)
            return 0;
        else return 1;
    }

}


namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.DeviceDesignerDataProcessor
{
    /// <summary>
    /// Read-only view over the definitions of one device designer file; every lookup goes to the
    /// definitions manager passed to the internal constructor, which must not be null.
    /// </summary>
    public class DeviceDesignerData
    {
        public int DeviceDesignerVersion
        {
            get { return m_deviceDesignerVersion; }
        }

        public XmlNode DefinitionsNode
        {
            get { return m_definitionsNode; }
        }

        public List<DeviceProperties> DeviceProperties
        {
            get { return m_deviceProperties; }
        }

        public GlobalPropertyInfo GlobalPrptyInfo
        {
            get { return m_globalPrptyInfo; }
        }

        /// <summary>
        /// The stored enumerator is handed out as it is, so all callers share one position in it.
        /// </summary>
        public IEnumerator<CodecProfile> CodecProfileEnumerator
        {
            get { return m_codecProfileEnumerator; }
        }

        internal DeviceDesignerData(int version,
            IACDBFileInfo acdbFileInfo,
            DefinitionManagerNS.DefinitionsManager defManager,
            List<DeviceProperties> deviceProperties,
            GlobalPropertyInfo globalPrptyInfo,
            IEnumerator<CodecProfile> codecProfileEnumerator,
            XmlNode definitionsNode)
        {
            m_acdbFileInfo = acdbFileInfo;
            m_definitionManager = defManager;
            m_deviceDesignerVersion = version;
            m_deviceProperties = deviceProperties;
            m_globalPrptyInfo = globalPrptyInfo;
            m_codecProfileEnumerator = codecProfileEnumerator;
            m_definitionsNode = definitionsNode;
        }

        /// <summary>
        /// AREA_LIST and BLOCK_LIST are answered by dedicated manager calls and returned without
        /// further work; any other name goes through the general lookup.
        /// </summary>
        public QSM_RESULT GetAnyDefinition(String strDefinitionName, out XmlNode someDefinitionNode)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_TABLE_DEFINITION_NOT_FOUND;

            someDefinitionNode = null;

            if (strDefinitionName == "AREA_LIST")
            {
                return m_definitionManager.GetAllAreaDefinitions(out someDefinitionNode);
            }
            else if (strDefinitionName == "BLOCK_LIST")
            {
                return m_definitionManager.GetAllBlockDefinitions(out someDefinitionNode);
            }

            result = m_definitionManager.GetAnyDefinition(strDefinitionName, out someDefinitionNode);
            // On a successful INDEX_LIST lookup, each child named ApplicationType or
            // LSMApplicationType has its own children replaced from the global properties, so the
            // returned node reflects the current app type lists. Children without a name attribute
            // are skipped.
            if (strDefinitionName == "INDEX_LIST" && result == QSM_RESULT.SUCCESS)
            {
                // A failed lookup leaves the node null; its error code is returned as it is.
                foreach (XmlNode childNode in someDefinitionNode)
                {
                    if (null != childNode.Attributes["name"])
                    {
                        switch (childNode.Attributes["name"].Value)
                        {
                            case "ApplicationType":

                                RefreshAppTypesFromGlobalProperties(childNode);

                                break;

                            case "LSMApplicationType":
                                RefreshLsmAppTypesFromGlobalProperties(childNode);
                                break;

                            default:
                                break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Lets a caller refresh a single index node by name; any other name is ignored.
        /// </summary>
        public void RefreshDefinitionsFromGlobalProperties(String nodeName, XmlNode node)
        {
            switch (nodeName)
            {
                case "ApplicationType":
                    RefreshAppTypesFromGlobalProperties(node);
                    break;

                case "LSMApplicationType":
                    RefreshLsmAppTypesFromGlobalProperties(node);
                    break;
            }
        }
        /// <summary>
        /// Returns without change if the global properties, the node or the app type list is
        /// missing, leaving the node's existing children in place.
        /// </summary>
        private void RefreshAppTypesFromGlobalProperties(XmlNode applicationTypeNode)
        {
            if (null == m_globalPrptyInfo)
                return;

            if (null == applicationTypeNode)
                return;

            AppTypeInfoList appTypeList = m_globalPrptyInfo.GetAppTypeList();

            if (null == appTypeList)
                return;

            //Remove all child nodes belonging to the ApplicationType node - which is just an index list created from the definitions manager
            while (null != applicationTypeNode.FirstChild)
            {
                // Clearing before appending keeps repeated refreshes from piling up duplicate
                // entries.
                applicationTypeNode.RemoveChild(applicationTypeNode.FirstChild);
            }

            //Create App Type child nodes from global property info
            for (int i = 0; i < appTypeList.AppTypeList.Count; i++)
            {
                AppTypeInfo lsmAppTypeChildNode = appTypeList.AppTypeList[i];
                // New elements are created from the node's own document, so the node must belong
                // to one. The index is the position in the app type list, so the third entry gets
                // index 2. Direction is written only for app types.
                XmlElement childNode = applicationTypeNode.OwnerDocument.CreateElement("Index_Node");

                childNode.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(lsmAppTypeChildNode.ID));
                childNode.SetAttribute("index", i.ToString());
                childNode.SetAttribute("direction", lsmAppTypeChildNode.Direction.ToString());
                childNode.SetAttribute("name", lsmAppTypeChildNode.Name);

                applicationTypeNode.AppendChild(childNode);
            }
        }

        private void RefreshLsmAppTypesFromGlobalProperties(XmlNode lsmApplicationTypeNode)
        {
            if (null == m_globalPrptyInfo)
                return;

            if (null == lsmApplicationTypeNode)
                return;

            LsmAppTypeInfoList lsmAppTypeList = m_globalPrptyInfo.GetLsmAppTypeList();

            if (null == lsmAppTypeList)
                return;

            //Remove all child nodes belonging to the LSMApplicationType node - which is just an index list created from the definitions manager
            while (null != lsmApplicationTypeNode.FirstChild)
            {
                lsmApplicationTypeNode.RemoveChild(lsmApplicationTypeNode.FirstChild);
            }

            //Create LSM App Type child nodes from global property info
            for (int i = 0; i < lsmAppTypeList.LSMAppTypeList.Count; i++)
            {
                LsmAppTypeInfo lsmAppTypeChildNode = lsmAppTypeList.LSMAppTypeList[i];
                // Uses the same layout as the app type nodes, but without a direction attribute.
                XmlElement childNode = lsmApplicationTypeNode.OwnerDocument.CreateElement("Index_Node");

                childNode.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(lsmAppTypeChildNode.ID));
                childNode.SetAttribute("index", i.ToString());
                childNode.SetAttribute("name", lsmAppTypeChildNode.Name);

                lsmApplicationTypeNode.AppendChild(childNode);
            }
        }

        
        /// <summary>
        /// Unlike GetAnyDefinition, returns the manager's node without refreshing any index lists.
        /// </summary>
        public QSM_RESULT GetTableDefinitions(String strDefinitionName, String codecName, out XmlNode tableDefinitionNode)
        {
            return m_definitionManager.GetAnyDefinition(strDefinitionName, out tableDefinitionNode);
        }

        public QSM_RESULT GetDevicePropertiesNode(out XmlNode deviceDefinitionNode)
        {
            return m_definitionManager.GetDevicePropertiesDefinition(out deviceDefinitionNode);
        }

        private int m_deviceDesignerVersion;

        private IACDBFileInfo m_acdbFileInfo;

        /*
        * Atleast one definition maager is present for a xml file
        */
        private DefinitionManagerNS.DefinitionsManager m_definitionManager;

        private XmlNode m_definitionsNode;
        private List<DeviceProperties> m_deviceProperties;
        private GlobalPropertyInfo m_globalPrptyInfo;
        private IEnumerator<CodecProfile> m_codecProfileEnumerator;
    }
}
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// Each call returns a new session manager; no instance is shared between callers.
    /// </summary>
    public static class QACTSessionManagerUtility
	{
		public static IQACTSessionManager CreateInstance()
		{
			return new QACTSessionManager();
		}
	}
	/// <summary>
	/// The error object stays null unless the two-argument constructor supplied one.
	/// </summary>
	public class OpenFileResult
	{
		public OPEN_FILE_RESULT Result
		{
			get { return m_result; }
		}
		public object ErrorInformationObject
		{
			get { return m_errorInformationObj; }
		}
		public OpenFileResult(OPEN_FILE_RESULT result)
		{
			m_result = result;
			m_errorInformationObj = null;
		}
		public OpenFileResult(OPEN_FILE_RESULT result, object obj)
			: this(result)
		{
			m_errorInformationObj = obj;
		}
		OPEN_FILE_RESULT m_result;
		object m_errorInformationObj;
	}
}

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// The setters are internal, so only code in this assembly fills in the volume settings.
    /// </summary>
    class DefaultDataContext : IDefaultDataContext
    {
        public uint AudioVolumeLevels   { get; internal set; }
        public bool IsAudioGainDataLevelsAscending { get; internal set; }
        public double AudioVolumeStepsInterval { get; internal set; }   

        public uint VoiceVolumeLevels   { get; internal set; }
        public bool IsVoiceGainDataLevelsAscending { get; internal set; }
        public double VoiceVolumeStepsInterval { get; internal set; }   
    }
}

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// Snapshot of a DeviceProperties object for the plugin side; the private constructor means
    /// instances come only from the factory method.
    /// </summary>
    class FPDeviceProperties : IDeviceProperties
    {
        public uint ID { get; private set; }

        public DeviceCategoryInfo Category { get; private set; }

        public Direction Direction { get; private set; }

        public uint Channels { get; private set; }

        public uint[] ChannelTypes { get; private set; }

        public List<uint> SupportedSampleRates { get; private set; }

        public List<uint> PairedRXDeviceIds { get; private set; }

        public string Name { get; private set; }

        public bool IsListionDevice { get; private set; }

        public bool IsANCDevice { get; private set; }

        public bool IsInvFirTestDevice { get; private set; }

        public bool IsAANCDevice { get; private set; }

        public uint? AfeTopologyV2 { get; private set; }
        
        public uint VoiceTopologyID { get; private set; }

        private FPDeviceProperties()
        { }

        /// <summary>
        /// A null argument still yields an object, with every property left at its default: zero
        /// IDs, null lists and name, false flags and a null AFE topology.
        /// </summary>
        internal static IDeviceProperties GetFPDevicePropertiesInstance(DeviceProperties qsmDeviceProperties)
        {
            FPDeviceProperties obj = new FPDeviceProperties();

            // Copy across the info
            if (null != qsmDeviceProperties)
            {
                obj.ID = qsmDeviceProperties.DeviceId;
                obj.Category = (DeviceCategoryInfo)qsmDeviceProperties.DeviceCategory;
                obj.Direction = (Direction)qsmDeviceProperties.GetDirection();
                obj.Channels = qsmDeviceProperties.GetChannelConfig();
                obj.ChannelTypes = qsmDeviceProperties.GetChannelTypes();
                // Sample rates are copied into a new list, so the source must return a non-null
                // collection; paired RX IDs are copied only when present and stay null otherwise.
                obj.SupportedSampleRates = new List<uint>(qsmDeviceProperties.GetSupportedSampleRates());                

                if (null != qsmDeviceProperties.GetPairedRxDeviceIds())
                {
                    obj.PairedRXDeviceIds = new List<uint>(qsmDeviceProperties.GetPairedRxDeviceIds());
                }

                obj.Name = qsmDeviceProperties.GetDeviceName();
                obj.IsListionDevice = qsmDeviceProperties.IsPowerListionDevice();
                obj.IsANCDevice = qsmDeviceProperties.IsANCDevice();
                obj.IsInvFirTestDevice = qsmDeviceProperties.IsInvFirTestDevice();
                obj.IsAANCDevice = qsmDeviceProperties.IsAANCDevice();

                // A missing AFE topology is kept as null, while a missing voice topology leaves
                // VoiceTopologyID at 0.
                VoiceTopology xmlAfeTopologyV2 = qsmDeviceProperties.GetAfeTopologyV2();
                if (null != xmlAfeTopologyV2)
                {
                    obj.AfeTopologyV2 = xmlAfeTopologyV2.TopologyId;
                }
                else
                {
                    obj.AfeTopologyV2 = null;
                }

                VoiceTopology xmlVoiceTopology = qsmDeviceProperties.GetVoiceTopology();

                if (null != xmlVoiceTopology)
                {
                    obj.VoiceTopologyID = xmlVoiceTopology.TopologyId;
                }
            }

            return obj;
        }
    }
}
