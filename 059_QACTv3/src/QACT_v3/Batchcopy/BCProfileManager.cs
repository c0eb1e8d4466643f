/*
 * Keeps per-table batch copy selection profiles in an XML file under the process's current
 * directory and answers queries over them for one fixed set of session table IDs. LoadProfiles
 * must run first, because it is what fills m_bcProfile. Every other method reads or edits that
 * in-memory list, and nothing reaches disk until SaveProfiles writes the whole list back. Each
 * stored table holds a custom profile list and a default list, which SaveProfile and
 * SetDefaultProfile keep to a single entry. The name LAST_SELECTED_ITEMS marks the unnamed default
 * selection and is shown to callers as DefaultProfile_tbID plus the table ID. The remaining
 * classes map that XML layout for XmlSerializer.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;
using System;
using obviro.mm.avt.UtilityLib.ConverterUtility;
namespace QACT_v3.Batchcopy
{
    public class BCProfileManager
    {
        /// <summary>
        /// Null until LoadProfiles runs; the other methods dereference it without checking.
        /// </summary>
        private BatchcopyProfileList m_bcProfile = null;
        /// <summary>
        /// Table IDs of the current session. Every query and edit visits only stored tables whose
        /// ID matches one of these, in this list's order.
        /// </summary>
        private List<uint> m_cursessionTableIDs = null;
        /// <summary>
        /// Both names are joined to Directory.GetCurrentDirectory() on each load and save, so a
        /// change of working directory changes where the file is read and written.
        /// </summary>
        private string m_SaveSelectiondirname = "BatchCopyPreSelections";
        private string m_SaveSelectionfilename = "Preselect_Profiles.xml";
        public BCProfileManager(List<uint> tableIDList)
        {
            m_cursessionTableIDs = tableIDList;
        }
        /// <summary>
        /// Has three outcomes. A missing folder is created and an empty list is used; an existing
        /// file is deserialized; a folder without the file gives an empty list. Only a successful
        /// read returns true, so false means either nothing was saved yet or the file was
        /// unreadable, and in both cases m_bcProfile is a usable empty list.
        /// </summary>
        public bool LoadProfiles()
        {
            bool bloaded = false;
            string currentdir = Directory.GetCurrentDirectory();
            string strSaveSelectionFilepath = Path.Combine(currentdir, m_SaveSelectiondirname, m_SaveSelectionfilename);
            if (false == Directory.Exists(Path.Combine(currentdir, m_SaveSelectiondirname)))
            {
                Directory.CreateDirectory(Path.Combine(currentdir, m_SaveSelectiondirname));
                m_bcProfile = new BatchcopyProfileList();
                bloaded = false;
            }
            else if (File.Exists(strSaveSelectionFilepath))
            {
                XmlReader xmlreader = XmlReader.Create(strSaveSelectionFilepath);
                try
                {
                    XmlSerializer deserializer = new XmlSerializer(typeof(BatchcopyProfileList));
                    object xmlserializedobj = deserializer.Deserialize(xmlreader);
                    m_bcProfile = (BatchcopyProfileList)xmlserializedobj;
                    bloaded = true;
                }
                catch (Exception ex)
                {
                    // Any parse or type error discards the file's content in memory only; the file
                    // stays on disk until the next SaveProfiles overwrites it.
                    m_bcProfile = new BatchcopyProfileList();
                    bloaded = false;
                }
                finally
                {
                    // The reader is closed on both the success and the failure path, so its file
                    // handle is released either way.
                    if (null != xmlreader)
                    {
                        xmlreader.Close();
                    }
                }
            }
            else
            {
                m_bcProfile = new BatchcopyProfileList();
            }
            return bloaded;
        }
        /// <summary>
        /// Returns true when the write succeeds. Serialization errors are swallowed and give
        /// false.
        /// </summary>
        public bool SaveProfiles()
        {
            bool bsaved = false;
            string currentdir = Directory.GetCurrentDirectory();
            string strSaveSelectionFilepath = Path.Combine(currentdir, m_SaveSelectiondirname, m_SaveSelectionfilename);
            if (false == Directory.Exists(Path.Combine(currentdir, m_SaveSelectiondirname)))
            {
                Directory.CreateDirectory(Path.Combine(currentdir, m_SaveSelectiondirname));
            }
            // XmlWriter.Create runs before the try, so a failure to open or create the file
            // propagates to the caller instead of returning false; an existing file is
            // overwritten.
            XmlWriter xmlWriter = XmlWriter.Create(strSaveSelectionFilepath, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Document, Indent = true });
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace keeps XmlSerializer from adding the
            // xsi and xsd namespace declarations to the root element.
            ns.Add("", "");
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(BatchcopyProfileList));
                serializer.Serialize(xmlWriter, m_bcProfile, ns);
                bsaved = true;
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (null != xmlWriter)
                {
                    xmlWriter.Close();
                }
            }
            return bsaved;
        }
        /// <summary>
        /// For each session table ID, lists every custom profile name of the matching stored
        /// tables, showing LAST_SELECTED_ITEMS as DefaultProfile_tbID plus the numeric ID, e.g.
        /// DefaultProfile_tbID5 for table 5. defaultProfileName is overwritten by each default
        /// entry met, so with several tables it ends as the last one's default, and it stays empty
        /// if no table has a default. Always returns true.
        /// </summary>
        public bool GetProfileNames(out List<string> profileNameList, out string defaultProfileName)
        {
            profileNameList = new List<string>();
            defaultProfileName = "";
            foreach (uint tblID in m_cursessionTableIDs)
            {
                var tblIDStr = ConverterUtils.ConvertIDUInt32ToStr(tblID);
                List<BatchCopyProfileTable> sheaderlsit = m_bcProfile.TableList.FindAll(p => p.ID == tblIDStr);
                foreach (BatchCopyProfileTable tableItem in sheaderlsit)
                {
                    foreach (BatchCopyProfile item in tableItem.CustomizedProfile)
                    {
                        if ("LAST_SELECTED_ITEMS" == item.name)//defaultProfile
                        {
                            profileNameList.Add("DefaultProfile_tbID" + tblID.ToString());
                        }
                        else
                        {
                            profileNameList.Add(item.name);
                        }
                    }
                    foreach (BatchCopyProfile item in tableItem.DefaultProfile)
                    {
                        defaultProfileName = item.name;
                        if ("LAST_SELECTED_ITEMS" == defaultProfileName)
                        {
                            defaultProfileName = "DefaultProfile_tbID" + tblID.ToString();
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Builds, per session table ID, a map from index sequence to the names of its selected
        /// elements. The exact name DefaultProfile is first turned into LAST_SELECTED_ITEMS. A name
        /// not found among a table's custom profiles falls back to that table's first default
        /// entry. Returns false at the first table with neither, leaving the map holding the tables
        /// done so far.
        /// </summary>
        public bool GetProfile(string strName, out Dictionary<uint, Dictionary<string, List<string>>> tblID_IdxSeq_IdxValueListMap)
        {
            if ("DefaultProfile" == strName)
            {
                strName = "LAST_SELECTED_ITEMS";
            }
            tblID_IdxSeq_IdxValueListMap = new Dictionary<uint, Dictionary<string, List<string>>>();
            foreach (uint tblID in m_cursessionTableIDs)
            {
                var tblIDStr = ConverterUtils.ConvertIDUInt32ToStr(tblID);
                List<BatchCopyProfileTable> sheaderlsit = m_bcProfile.TableList.FindAll(p => p.ID == tblIDStr);
                foreach (BatchCopyProfileTable tableItem in sheaderlsit)
                {
                    List<BatchCopyProfile> Profileitems = tableItem.CustomizedProfile;
                    var item = Profileitems.Find(p => p.name == (strName));
                    if (null == item)
                    {
                        if (tableItem.DefaultProfile.Count > 0)
                        {
                            item = tableItem.DefaultProfile[0];
                        }
                        else
                        {
                            return false;
                        }
                    }
                    Dictionary<string, List<string>> IdxSeq_IdxValueListMap = new Dictionary<string, List<string>>();
                    foreach (IndexElement item1 in item.IndexList)
                    {
                        List<string> IdxValueNameList = new List<string>();
                        foreach (SelectedElement selectedElement in item1.SelectedElementList)
                        {
                            IdxValueNameList.Add(selectedElement.name);
                        }
                        // Dictionary.Add throws on a repeated key, so a profile with two INDEX
                        // entries of the same seq ends in an exception.
                        IdxSeq_IdxValueListMap.Add(item1.IndexSequence, IdxValueNameList);
                    }
                    // Throws as well if the session list repeats a table ID, because this key
                    // would then be added twice.
                    tblID_IdxSeq_IdxValueListMap.Add(tblID, IdxSeq_IdxValueListMap);
                    // Only the first stored table with a matching ID is read, even when the file
                    // holds more than one.
                    break;
                }
            }
            return true;
        }
        /// <summary>
        /// Any name containing DefaultProfile is refused with false. Otherwise removes custom
        /// profiles with that exact name from every matching table. Where a table's default carries
        /// the same name, that default is renamed to LAST_SELECTED_ITEMS instead of removed, so the
        /// table keeps its selection as the unnamed default. Returns true even when nothing
        /// matched.
        /// </summary>
        public bool DeleteProfile(string strName)
        {
            if (strName.Contains("DefaultProfile"))
            {
                return false;
            }
            foreach (uint tblID in m_cursessionTableIDs)
            {
                var tblIDStr = ConverterUtils.ConvertIDUInt32ToStr(tblID);
                List<BatchCopyProfileTable> sheaderlsit = m_bcProfile.TableList.FindAll(p => p.ID == tblIDStr);
                foreach (BatchCopyProfileTable tableItem in sheaderlsit)
                {
                    List<BatchCopyProfile> Profileitems = tableItem.CustomizedProfile;
                    Profileitems.RemoveAll(p => p.name == strName);
                    List<BatchCopyProfile> defaultProfileitems = tableItem.DefaultProfile;
                    var item = defaultProfileitems.Find(p => p.name == strName);
                    if (null != item)
                    {
                        item.name = "LAST_SELECTED_ITEMS";
                    }

                }
            }
            return true;
        }

        /// <summary>
        /// Makes the named custom profile the single default of each session table that has it;
        /// tables without it keep their current default. The default entry is the same object as
        /// the custom one, so in memory an edit of one shows in the other. Returns true whether or
        /// not any table matched.
        /// </summary>
        public bool SetDefaultProfile(string strName)
        {
            if ("DefaultProfile" == strName)
            {
                strName = "LAST_SELECTED_ITEMS";
            }
            foreach (uint tblID in m_cursessionTableIDs)
            {
                var tblIDStr = ConverterUtils.ConvertIDUInt32ToStr(tblID);
                List<BatchCopyProfileTable> sheaderlsit = m_bcProfile.TableList.FindAll(p => p.ID == tblIDStr);
                foreach (BatchCopyProfileTable tableItem in sheaderlsit)
                {
                    List<BatchCopyProfile> Profileitems = tableItem.CustomizedProfile;
                    var item = Profileitems.Find(p => p.name == (strName));
                    if (null != item)
                    {
                        tableItem.DefaultProfile.Clear();
                        tableItem.DefaultProfile.Add(item);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Builds one BatchCopyProfile per table in the argument and stores it both as a custom
        /// profile and as the table's only default. The outer key is the table ID, the middle key
        /// the index sequence, and the inner pairs map selected element name to ID. A custom name
        /// gets the table suffix, e.g. Mine with table 5 becomes Mine_tbID5. An empty name, or one
        /// containing DefaultProfile, is stored as LAST_SELECTED_ITEMS.
        /// </summary>
        public bool SaveProfile(string strName, Dictionary<uint, Dictionary<string, Dictionary<string, string>>> tblID_IdxSeq_IdxValueListMap)
        {
            foreach (var item in tblID_IdxSeq_IdxValueListMap)
            {
                BatchCopyProfile bcProfile = new BatchCopyProfile();
                if (strName.Contains("DefaultProfile") || strName == "")
                {
                    // strName is rewritten to DefaultProfile_tbID plus the key, which still
                    // contains DefaultProfile, so every later table in the loop also takes this
                    // branch.
                    strName = "DefaultProfile_tbID" + item.Key;
                    bcProfile.name = "LAST_SELECTED_ITEMS";
                }
                else
                {
                    bcProfile.name = strName + "_tbID" + item.Key;
                }

                foreach (var item1 in item.Value)
                {
                    IndexElement indexElement = new IndexElement();
                    indexElement.IndexSequence = item1.Key;//string format
                    foreach (var selectedItem in item1.Value)
                    {
                        SelectedElement selectedElement = new SelectedElement();
                        selectedElement.name = selectedItem.Key;
                        selectedElement.ID = selectedItem.Value;
                        indexElement.SelectedElementList.Add(selectedElement);
                    }
                    bcProfile.IndexList.Add(indexElement);
                }

                var tblIDStr = ConverterUtils.ConvertIDUInt32ToStr(item.Key);
                var existItem = m_bcProfile.TableList.Find(p => p.ID == tblIDStr);
                // A table seen for the first time is created empty, so it too gets the profile both
                // as its default and in its custom list.
                if (null == existItem)
                {
                    existItem = new BatchCopyProfileTable();
                    existItem.ID = tblIDStr;
                    m_bcProfile.TableList.Add(existItem);
                }
                // Removing by name first lets a re-save under the same name replace the old
                // profile instead of adding a second one.
                existItem.CustomizedProfile.RemoveAll(p => p.name == bcProfile.name);
                existItem.CustomizedProfile.Add(bcProfile);
                // Clearing makes the just-saved profile the table's only default, whatever was
                // there before.
                existItem.DefaultProfile.Clear();
                existItem.DefaultProfile.Add(bcProfile);
            }
            return true;
        }
    }

    /// <summary>
    /// Root of the XML file: BATCHCOPY_PROFILE_LIST with a version attribute and a COARSEMODE
    /// element wrapping one TABLE element per stored table. Changing these names would stop
    /// existing files from loading.
    /// </summary>
    [XmlRoot("BATCHCOPY_PROFILE_LIST", Namespace = "", IsNullable = false)]
    public class BatchcopyProfileList
    {
        [XmlArray("COARSEMODE", IsNullable = false)]
        [XmlArrayItem(typeof(BatchCopyProfileTable), ElementName = "TABLE")]
        public List<BatchCopyProfileTable> TableList
        {
            get
            {
                return this.m_tableList;
            }
            set
            {
                this.m_tableList = value;
            }
        }

        /// <summary>
        /// Initialized so that a freshly created list, as used when no file can be read, accepts
        /// new tables without a null check.
        /// </summary>
        private List<BatchCopyProfileTable> m_tableList = new List<BatchCopyProfileTable>();

        private string m_version;
        [XmlAttribute("version")]
        public string Version
        {
            get
            {
                return this.m_version;
            }
            set
            {
                this.m_version = value;
            }
        }
    }

    /// <summary>
    /// One TABLE element, identified by its ID attribute, with its profiles split between the
    /// DEFAULT_PROFILES and CUSTOMARIZED_PROFILES wrapper elements, each holding PROFILE elements.
    /// </summary>
    public class BatchCopyProfileTable
    {
        /// <summary>
        /// Both lists are created here, so a table built by SaveProfile or by the serializer starts
        /// with empty lists ready for the manager's Find, Add and Clear calls.
        /// </summary>
        public BatchCopyProfileTable()
        {
            m_defaultProfile = new List<BatchCopyProfile>();
            m_customizedProfile = new List<BatchCopyProfile>();
        }
        private List<BatchCopyProfile> m_defaultProfile;
        private List<BatchCopyProfile> m_customizedProfile;
        private string m_ID;

        [XmlAttribute("ID")]
        public string ID
        {
            get
            {
                return this.m_ID;
            }
            set
            {
                this.m_ID = value;
            }
        }
        [XmlArray("DEFAULT_PROFILES")]
        [XmlArrayItem(typeof(BatchCopyProfile), ElementName = "PROFILE")]
        public List<BatchCopyProfile> DefaultProfile
        {
            get
            {
                return this.m_defaultProfile;
            }
            set
            {
                this.m_defaultProfile = value;
            }
        }
        [XmlArray("CUSTOMARIZED_PROFILES")]
        [XmlArrayItem(typeof(BatchCopyProfile), ElementName = "PROFILE")]
        public List<BatchCopyProfile> CustomizedProfile
        {
            get
            {
                return this.m_customizedProfile;
            }
            set
            {
                this.m_customizedProfile = value;
            }
        }
    }

    /// <summary>
    /// One PROFILE element with a name attribute. Its INDEX elements sit directly under it with no
    /// wrapper, because the list uses XmlElement rather than XmlArray.
    /// </summary>
    public class BatchCopyProfile
    {
        public BatchCopyProfile()
        {
            m_IndexList = new List<IndexElement>();
        }
        private List<IndexElement> m_IndexList;
        private string m_name = "";

        [XmlElement("INDEX")]
        public List<IndexElement> IndexList
        {
            get
            {
                return this.m_IndexList;
            }
            set
            {
                this.m_IndexList = value;
            }
        }

        [XmlAttribute("name")]
        public string name
        {
            get
            {
                return this.m_name;
            }
            set
            {
                this.m_name = value;
            }
        }
    }

    /// <summary>
    /// One INDEX element. The seq attribute, kept as text, becomes the key in GetProfile's map, and
    /// its SELECTED_ELEMENT children hold the chosen values.
    /// </summary>
    public class IndexElement
    {
        public IndexElement()
        {
            m_selectedElementList = new List<SelectedElement>();
        }
        private string m_seq;
        private List<SelectedElement> m_selectedElementList;

        [XmlAttribute("seq")]
        public string IndexSequence
        {
            get
            {
                return this.m_seq;
            }
            set
            {
                this.m_seq = value;
            }
        }
        [XmlElement("SELECTED_ELEMENT")]
        public List<SelectedElement> SelectedElementList
        {
            get
            {
                return this.m_selectedElementList;
            }
            set
            {
                this.m_selectedElementList = value;
            }
        }
    }

    /// <summary>
    /// One SELECTED_ELEMENT with name and ID attributes; GetProfile reads only the name, while
    /// SaveProfile fills both.
    /// </summary>
    public class SelectedElement
    {
        public SelectedElement()
        { 
        
        }

        private string m_name = "";//Index Value Name
        private string m_ID;//Index Value Number

        [XmlAttribute("name")]
        public string name
        {
            get
            {
                return this.m_name;
            }
            set
            {
                this.m_name = value;
            }
        }

        [XmlAttribute("ID")]
        public string ID
        {
            get
            {
                return this.m_ID;
            }
            set
            {
                this.m_ID = value;
            }
        }
    }
}
