/*
 * AMDBModuleInfo holds one module's identity (type, two IDs, processor ID), its load flags and its
 * file and tag strings, along with display strings for UI use. The display strings come from enum
 * names and ModuleManager helpers at construction time. GetBytes packs the fields into a byte
 * record: a header, then a module-ID chunk, a flags chunk, an optional load-info chunk and a name
 * chunk. CompareTo only tests for a match on identity fields; it does not give an ordering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QACT_v3.OpenDspDesigner.ModuleManager.Views;
using obviro.mm.avt.UtilityLib.ConverterUtility;

public class AMDBModuleInfo : IComparable<AMDBModuleInfo>
{
    public uint Moduleversion { get; set; }

    public uint ModuleHeaderVersion { get; set; }

    public uint Headersize { get; set; }

    public uint ModuleInfoSize { get; set; }

    /// <summary>
    /// Filled with Enum.GetName, so it stays null when no InterafaceType member has the value of
    /// m_Interfacetype.
    /// </summary>
    public string m_Interfacetype_DisplayName { get; set; }

    public uint m_Interfacetype { get; set; }

    public uint m_Moduletype { get; set; }

    public string m_Moduletype_DisplayName { get; set; }

    public uint m_ID1 { get; set; }

    public string m_ID1_DisplayName { get; set; }

    public uint m_ID2 { get; set; }

    public ushort m_Needed { get; set; }

    public ushort m_Preload { get; set; }

    public string m_Preload_DisplayName { get; set; }

    public string m_FileName { get; set; }

    public string m_Tag1 { get; set; }

    public string m_Tag2 { get; set; }

    public string m_Name { get; set; }

    public string m_BuildID { get; set; }

    public string m_ModuleUsage { get; set; }

    /// <summary>
    /// Every constructor creates this list empty, and nothing in this class adds to it.
    /// </summary>
    public List<string> m_ModuleUsageContent { get; set; }

    public bool ViewType { get; set; }

    public bool HyperLinkEnable { get; set; }

    public string m_BuildType { get; set; }

    /// <summary>
    /// Holds the preload choices shown for the module. "Default" is included only for entries that
    /// have no shared-object file name.
    /// </summary>
    private List<string> m_elementTypesList = new List<string>();
    public List<string> ElementTypesList
    {
        get { return m_elementTypesList; }
    }

    public uint m_procID { get; set; }

    /// <summary>
    /// Filled only by the constructors that take a processor ID. For the other constructors it
    /// stays empty.
    /// </summary>
    private List<string> m_ProcIDTypesList = new List<string>();
    public List<string> ProcIDTypesList { get { return m_ProcIDTypesList; } set { m_ProcIDTypesList = value; } }

    public string m_ProcID_DisplayName { get; set; }

    /// <summary>
    /// Unlike the other constructors, this one takes the header version, header size and info size
    /// from the caller instead of fixing them.
    /// </summary>
    public AMDBModuleInfo(uint Moduleversion_, uint ModuleHeaderVersion_, uint Headersize_, uint ModuleInfoSize_, uint interface_type_, uint module_type_, uint Id1_, uint Id2_, ushort needed_, ushort preload_, string file_name_, string tag1_, string tag2_, string module_name_)
    {
        Moduleversion = Moduleversion_;
        ModuleHeaderVersion = ModuleHeaderVersion_;
        Headersize = Headersize_;
        ModuleInfoSize = ModuleInfoSize_;
        
        m_Interfacetype = interface_type_; 
        // Enum.GetName returns null for a value with no matching member, so callers may see a null
        // display name.
        m_Interfacetype_DisplayName = Enum.GetName(typeof(InterafaceType), m_Interfacetype);

        m_Moduletype = module_type_;
        m_Moduletype_DisplayName = Enum.GetName(typeof(ModuleType), m_Moduletype);
        
        m_ID2 = Id2_;
        m_Needed = needed_;
        m_Preload = preload_;
        m_Preload_DisplayName = ModuleManager.GetPreloadName(m_Preload);
        
        m_ID1 = Id1_;
        // Shown as eight upper-case hex digits, for example ID 0x1A gives "0x0000001A".
        m_ID1_DisplayName = "0x" + Id1_.ToString("X8");

        m_FileName = file_name_;
        m_Tag1 = tag1_;
        m_Tag2 = tag2_;

        m_Name = module_name_;

        m_BuildID = "";

        m_ModuleUsage = "Needed";
        m_elementTypesList.Add("On Demand");
        m_elementTypesList.Add("At Boot-up");
        // file_name_ must not be null, since Length is read here. For example, "" or "abc" adds
        // "Default", while "libx.so" does not.
        if (m_FileName.Length <= 1 || !m_FileName.Contains(".so"))
        {
            m_elementTypesList.Add("Default");
        }

        // Copies ModuleManager's static ViewType at construction, so later changes to that value
        // do not reach existing entries.
        ViewType = ModuleManager.ViewType;

        m_ModuleUsageContent = new List<string>();
    }

    /// <summary>
    /// Builds an entry with no file, tags or interface type, and m_Needed fixed at 1.
    /// m_Interfacetype_DisplayName is not set here and stays null.
    /// </summary>
    public AMDBModuleInfo(uint version, uint Moduletype, uint ID1, uint ID2, string Name, ushort Preload, string buildtype, string buildid)
    {
        Moduleversion = version;
        m_Moduletype = Moduletype;
        
        m_ID1 = ID1;
        m_ID1_DisplayName = "0x" + ID1.ToString("X8");
        
        m_ID2 = ID2;
        m_Name = Name;
        
        m_Preload = Preload;
        m_BuildType = buildtype;

        ModuleHeaderVersion = ModuleManager.AMDB_MODULE_INFO_HEADER_VERSION;
        Headersize = 16;
        // Zero until GetBytes computes the real size.
        ModuleInfoSize = 0;
        m_Interfacetype = 0;
        m_FileName = "";
        m_Tag1 = "";
        m_Tag2 = "";
        m_Needed = 1;
        m_BuildID = buildid;

        m_ModuleUsage = "Needed";
        m_ModuleUsageContent = new List<string>();

        m_Moduletype_DisplayName = Enum.GetName(typeof(ModuleType), m_Moduletype);
        m_Preload_DisplayName = ModuleManager.GetPreloadName(m_Preload);

        m_elementTypesList.Add("On Demand");
        m_elementTypesList.Add("At Boot-up");
        // m_FileName was just set to "", so this branch always adds "Default" for this
        // constructor.
        if (m_FileName.Length <= 1 || !m_FileName.Contains(".so"))
        {
            m_elementTypesList.Add("Default");
        }

        ViewType = ModuleManager.ViewType;
    }

    /// <summary>
    /// Runs the eight-argument constructor first, then adds the processor ID, its display name and
    /// the list of processor ID choices from the ModuleManager instance.
    /// </summary>
    public AMDBModuleInfo(uint version, uint Moduletype, uint ID1, uint ID2, string Name, ushort Preload, string buildtype, string buildid, uint procID)
        : this(version, Moduletype, ID1, ID2, Name, Preload, buildtype, buildid)
    {
        m_procID = procID;
        m_ProcID_DisplayName = ModuleManager.GetProcID_DisplayName(m_procID);
        m_ProcIDTypesList.AddRange(ModuleManager.GetInstance().GetProcIDList());
    }

    /// <summary>
    /// Moduleversion is fixed at 1 and Headersize at 16. ModuleInfoSize keeps its default of 0
    /// until GetBytes runs.
    /// </summary>
    public AMDBModuleInfo(uint Interface, string filename, string Tag1, string Tag2, uint Moduletype, uint ID1, uint ID2, string Name, ushort Preload, string buildtype1, ushort Needed)
    {
        Moduleversion = 1;
        
        m_Interfacetype = Interface;
        m_FileName = filename;

        m_Moduletype = Moduletype;

        m_ID1 = ID1;
        m_ID1_DisplayName = "0x" + ID1.ToString("X8");

        m_ID2 = ID2;
        m_Name = Name;

        m_Preload = Preload;

        m_BuildType = buildtype1;

        Headersize = 16;
        ModuleHeaderVersion = ModuleManager.AMDB_MODULE_INFO_HEADER_VERSION;

        m_Tag1 = Tag1;
        m_Tag2 = Tag2;

        m_Needed = Needed;
        m_BuildID = "";

        m_ModuleUsage = "Needed";
        m_ModuleUsageContent = new List<string>();

        m_Interfacetype_DisplayName = Enum.GetName(typeof(InterafaceType), m_Interfacetype);
        m_Moduletype_DisplayName = Enum.GetName(typeof(ModuleType), m_Moduletype);
        m_Preload_DisplayName = ModuleManager.GetPreloadName(m_Preload);

        m_elementTypesList.Add("On Demand");
        m_elementTypesList.Add("At Boot-up");
        if (m_FileName.Length <= 1 || !m_FileName.Contains(".so"))
        {
            m_elementTypesList.Add("Default");
        }

        ViewType = ModuleManager.ViewType;
    }

    /// <summary>
    /// Same as the previous constructor, except that the usage text comes from the caller instead
    /// of the fixed "Needed".
    /// </summary>
    public AMDBModuleInfo(uint Interface, string filename, string Tag1, string Tag2, uint Moduletype, uint ID1, uint ID2, string Name, ushort Preload, string buildtype1, ushort Needed, string moduleUsage)
    {
        Moduleversion = 1;

        m_Interfacetype = Interface;
        m_FileName = filename;

        m_Moduletype = Moduletype;

        m_ID1 = ID1;
        m_ID1_DisplayName = "0x" + ID1.ToString("X8");

        m_ID2 = ID2;
        m_Name = Name;

        m_Preload = Preload;

        m_BuildType = buildtype1;

        Headersize = 16;
        ModuleHeaderVersion = ModuleManager.AMDB_MODULE_INFO_HEADER_VERSION;

        m_Tag1 = Tag1;
        m_Tag2 = Tag2;

        m_Needed = Needed;
        m_BuildID = "";

        m_ModuleUsage = moduleUsage;
        m_ModuleUsageContent = new List<string>();

        m_Interfacetype_DisplayName = Enum.GetName(typeof(InterafaceType), m_Interfacetype);
        m_Moduletype_DisplayName = Enum.GetName(typeof(ModuleType), m_Moduletype);
        m_Preload_DisplayName = ModuleManager.GetPreloadName(m_Preload);

        m_elementTypesList.Add("On Demand");
        m_elementTypesList.Add("At Boot-up");
        if (m_FileName.Length <= 1 || !m_FileName.Contains(".so"))
        {
            m_elementTypesList.Add("Default");
        }

        ViewType = ModuleManager.ViewType;
    }

    public AMDBModuleInfo(uint Interface, string filename, string tag1name, string tag2name, uint Moduletype, uint ID1, uint ID2, string Name, ushort Preload, string buildtype, ushort Needed, string moduleUsage, uint procid)
        : this(Interface, filename, tag1name, tag2name, Moduletype, ID1, ID2, Name, Preload, buildtype, Needed, moduleUsage)
    {
        m_procID = procid;
        m_ProcID_DisplayName = ModuleManager.GetProcID_DisplayName(m_procID);
        m_ProcIDTypesList.AddRange(ModuleManager.GetInstance().GetProcIDList());
    }

    /// <summary>
    /// Each chunk is written as a chunk ID, the value 1, the chunk length in bytes, then its
    /// payload. All integers use BitConverter in the machine's byte order. Calling this also
    /// overwrites ModuleInfoSize.
    /// </summary>
    public byte[] GetBytes(bool isBuiltinType)
    {
        uint size = 1;
        int CurrentSize = 0;
        List<byte> dataBuffer = new List<byte>();

        // The strings are trimmed and padded to 4-byte ASCII blocks. Their padded lengths feed
        // both the size fields and the length prefixes written below.
        byte[] M_name = ConverterUtils.ConvertASCIIStringToBytes_4BytesAligned(m_Name.Trim());
        byte[] fileName = ConverterUtils.ConvertASCIIStringToBytes_4BytesAligned(m_FileName.Trim());
        byte[] tag1 = ConverterUtils.ConvertASCIIStringToBytes_4BytesAligned(m_Tag1.Trim());
        byte[] tag2 = ConverterUtils.ConvertASCIIStringToBytes_4BytesAligned(m_Tag2.Trim());

        //Updates Module info size
        if (isBuiltinType)
        {
            // Sums the header (16), the module-ID chunk (24), the flags chunk (16) and the name
            // chunk (16 plus the name). For example, an 8-byte name gives 80.
            ModuleInfoSize = (uint)(16 + 16 + 24 + 16 + M_name.Length);
        }
        else
        {
            // Adds the load-info chunk: 28 plus the three strings. For example, an 8-byte name, a
            // 12-byte file name and 4-byte tags give 72 + 8 + 28 + 20 = 128.
            ModuleInfoSize = (uint)(16 + 16 + 24 + 16 + M_name.Length + 28 + fileName.Length + tag1.Length + tag2.Length);
        }

        //First part: Header fields
        dataBuffer.AddRange(BitConverter.GetBytes(ModuleHeaderVersion));
        dataBuffer.AddRange(BitConverter.GetBytes(Headersize));
        dataBuffer.AddRange(BitConverter.GetBytes(Moduleversion));
        dataBuffer.AddRange(BitConverter.GetBytes(ModuleInfoSize));

        //2nd part: config id and module type/ID
        dataBuffer.AddRange(BitConverter.GetBytes(ModuleManager.AMDB_CFG_CHUNK_ID_MODULE_ID));
        dataBuffer.AddRange(BitConverter.GetBytes(size));
        // Covers three uint header words plus three uint payload words, 24 bytes in all.
        CurrentSize = 24;
        dataBuffer.AddRange(BitConverter.GetBytes(CurrentSize));
        dataBuffer.AddRange(BitConverter.GetBytes(m_Moduletype));
        dataBuffer.AddRange(BitConverter.GetBytes(m_ID1));
        dataBuffer.AddRange(BitConverter.GetBytes(m_ID2));

        //3rd part: config id and module falgs(load info)
        dataBuffer.AddRange(BitConverter.GetBytes(ModuleManager.AMDB_CFG_CHUNK_ID_FLAGS));
        dataBuffer.AddRange(BitConverter.GetBytes(size));
        // Covers three header words plus two ushort fields of 2 bytes each, 16 bytes in all.
        CurrentSize = 16;
        dataBuffer.AddRange(BitConverter.GetBytes(CurrentSize));
        dataBuffer.AddRange(BitConverter.GetBytes(m_Needed));
        dataBuffer.AddRange(BitConverter.GetBytes(m_Preload));

        //4th part: config id and load info
        if (!isBuiltinType)
        {
            dataBuffer.AddRange(BitConverter.GetBytes(ModuleManager.AMDB_CFG_CHUNK_ID_LOAD_INFO));
            dataBuffer.AddRange(BitConverter.GetBytes(size));
            // Covers three header words, the interface type and three 4-byte length prefixes (28
            // bytes), plus the padded strings.
            CurrentSize = 28 + fileName.Length + tag1.Length + tag2.Length;
            dataBuffer.AddRange(BitConverter.GetBytes(CurrentSize));
            dataBuffer.AddRange(BitConverter.GetBytes(m_Interfacetype));
            // Each string is preceded by its padded length, so a reader can step over it.
            dataBuffer.AddRange(BitConverter.GetBytes(fileName.Length));
            dataBuffer.AddRange(fileName);
            dataBuffer.AddRange(BitConverter.GetBytes(tag1.Length));
            dataBuffer.AddRange(tag1);
            dataBuffer.AddRange(BitConverter.GetBytes(tag2.Length));
            dataBuffer.AddRange(tag2);
        }

        //5th part: config id and UI related info
        dataBuffer.AddRange(BitConverter.GetBytes(ModuleManager.AMDB_CFG_CHUNK_ID_UI_RELATED_INFO));
        dataBuffer.AddRange(BitConverter.GetBytes(size));
        // Covers three header words and the name-length prefix (16 bytes), plus the padded name.
        CurrentSize = 16 + M_name.Length;
        dataBuffer.AddRange(BitConverter.GetBytes(CurrentSize));
        dataBuffer.AddRange(BitConverter.GetBytes(M_name.Length));
        dataBuffer.AddRange(M_name);

        return dataBuffer.ToArray();
    }

    #region IComparable<AMDBModuleInfo> Members

    /// <summary>
    /// 1. This function is called when users double click on the module in AMDB module list.
    /// 2. This function is called when the device connected, in order to judge whether the module is launched.
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    public int CompareTo(AMDBModuleInfo other)
    {
        // Returns only 0 or 1, never a negative value, so it suits match checks and not sorting.
        // other must not be null. Entries built without a processor ID have m_procID 0, so they
        // match only other entries whose processor ID is also 0.
        if(ProcIDSupported())
        {
            if (m_ID1 == other.m_ID1 && m_ID2 == other.m_ID2 && m_Moduletype == other.m_Moduletype && m_procID == other.m_procID)
            {
                return 0;
            }
            return 1;
        }
        else
        {
            if (m_ID1 == other.m_ID1 && m_ID2 == other.m_ID2 && m_Moduletype == other.m_Moduletype)
            {
                return 0;
            }
            return 1;
        }
    }

    /// <summary>
    /// Always returns true, so CompareTo takes the branch that also compares m_procID.
    /// </summary>
    private bool ProcIDSupported()
    {
        return true;
    }

    #endregion
}
