/*
 * Keeps one shared manager that turns binary module-info content into AMDBModuleInfo records,
 * loads them into the QC and custom module databases, gives each record a processor ID, and turns
 * the databases back into bytes for saving. Byte content goes through ParseModuleInfoContent, then
 * into a database through SetQCModuleContent, SetCustomModuleContent or AddCustomModuleContent,
 * and after that every subscribed view model is told to refresh. The controller calls
 * (processor-ID support, usage info, the processor-ID name map and file saving) need SetController
 * to have run first. Static dictionaries and flags, plus the ModuleList_QC and ModuleList_Custom
 * caches, carry state between loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows;
using System.Xml;
using System.Windows.Forms;
using System.IO;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace QACT_v3.OpenDspDesigner.ModuleManager.Views
{
    public  class  ModuleManager
    {
#region File_meta_data
        /// <summary>
        /// Chunk identifiers compared against the 4-byte word that follows each record's fixed
        /// fields; of these, the parser below compares only LOAD_INFO, UI_RELATED_INFO and
        /// ERROR_CODE.
        /// </summary>
        public static uint AMDB_CFG_CHUNK_ID_MODULE_ID = 0x131B0;
        public static uint AMDB_CFG_CHUNK_ID_FLAGS = 0x131B1;
        public static uint AMDB_CFG_CHUNK_ID_LOAD_INFO = 0x131B2;
        public static uint AMDB_CFG_CHUNK_ID_UI_RELATED_INFO = 0x131B3;
        public static uint AMDB_CFG_CHUNK_ID_ERROR_CODE = 0x131B4;
        public static uint AMDB_MODULE_INFO_HEADER_VERSION = 1;

        public string m_filepath;
        /// <summary>
        /// Starts true and changes only through SetController, which also stores the controller.
        /// </summary>
        public static bool ViewType { get { return m_viewtype; } }
        static bool m_viewtype = true;
        /// <summary>
        /// QCModuleInfoDatabase.InitAMDBData sets this to true once a module list has been loaded
        /// into the QC database.
        /// </summary>
        public static bool IsAMDBLoaded = false;
        /// <summary>
        /// QCModuleInfoDatabase sets this in FillDeltaData, DeleteAllData and UpdateModule.
        /// </summary>
        public static bool IsModified = false;
        /// <summary>
        /// View models refreshed by NotifyObservers, in the order they subscribed.
        /// </summary>
        private List<IModelDependentViewModel> m_modelObservers = new List<IModelDependentViewModel>();
        /// <summary>
        /// Duplicates are detected by comparing ToString results, not references. Two instances of
        /// a class that does not override ToString both return the type name, so the second one is
        /// rejected with false.
        /// </summary>
        public bool SubscribeToChnages(IModelDependentViewModel modelDependentViewModel)
        {
            bool Exists = false;
            foreach (IModelDependentViewModel observer in m_modelObservers)
            {
                if (observer.ToString() == modelDependentViewModel.ToString())
                {
                    Exists = true;
                    break;
                }
            }
            if (Exists)
                return false;
            else
                m_modelObservers.Add(modelDependentViewModel);
            return true;
        }
        /// <summary>
        /// Called after each load in the Module List accessors and after UpdatedataToCache, so
        /// views refresh only after the database contents are in place.
        /// </summary>
        private void NotifyObservers()
        {
            foreach (IModelDependentViewModel observer in m_modelObservers)
            {
                observer.OnModelChangedRefresh();
            }
        }
        /// <summary>
        /// Caches filled by UpdatedataToCache with the modules whose processor ID is not 1;
        /// Updatefromcache puts them back into the databases, and DataCached reports whether either
        /// cache holds anything.
        /// </summary>
        public List<AMDBModuleInfo> ModuleList_QC = new List<AMDBModuleInfo>();
        public List<AMDBModuleInfo> ModuleList_Custom = new List<AMDBModuleInfo>();
        /// <summary>
        /// Maps a module ID (compared with m_ID1) to the processor IDs it belongs to. UpdateProcID
        /// reads these, and an empty QC dictionary makes it take the processor ID from the file
        /// name instead.
        /// </summary>
        public static Dictionary<uint, List<uint>> ModuleProcIDList_QC = new Dictionary<uint, List<uint>>();
        public static Dictionary<uint, List<uint>> ModuleProcIDList_Custom = new Dictionary<uint, List<uint>>();
        #endregion
        #region Singleton Pattern
        static ModuleManager m_Instance = null;
        /// <summary>
        /// ParseModuleInfoContent clears this list, but the records it parses go only into the list
        /// it returns.
        /// </summary>
        public  List<AMDBModuleInfo> m_ModuleinfoDB = new List<AMDBModuleInfo>();
        /// <summary>
        /// Creates the manager on the first call; every later call returns that same instance.
        /// </summary>
        public static ModuleManager GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new ModuleManager();
            }
            return m_Instance;
        }
        #endregion
        #region AMDB Version Info
        private static AMDBFileVerInfo m_amdbVerInfo = null;
        private static XmlNode m_amdbInfoXmlNode = null;

        /// <summary>
        /// The version numbers are stored only on the first call, while the XML node is replaced on
        /// every call. GetAMDBInfo reads that node, so this must run before it.
        /// </summary>
        public void InitAMDBVersionInfo(uint major, uint minor, XmlNode dspDesignerInfoNode)
        {
            if (m_amdbVerInfo == null)
            {
                m_amdbVerInfo = new AMDBFileVerInfo(major, minor);
            }
            m_amdbInfoXmlNode = dspDesignerInfoNode; 
        }
        public static AMDBFileVerInfo GetAMDBVerInfo()
        {
            return m_amdbVerInfo;
        }
        /// <summary>
        /// Returns the "name" attribute of each child of the MODULE_LIST or INTERFACE_LIST element
        /// under the node stored by InitAMDBVersionInfo.
        /// </summary>
        public static List<string> GetAMDBInfo(string metaInfoType)
        {
            List<string> retValue = new List<string>();

            XmlNode unqList = null;
            if (metaInfoType == "MODULE_LIST")
                unqList = m_amdbInfoXmlNode.SelectSingleNode(@"MODULE_LIST");
            else if (metaInfoType == "INTERFACE_LIST")
                unqList = m_amdbInfoXmlNode.SelectSingleNode(@"INTERFACE_LIST");

            foreach (XmlNode moduleID in unqList)
            {
                retValue.Add(moduleID.Attributes["name"].Value);
            }
            return retValue;
        }
        #endregion

        #region Data Model Controller Setting accessor and Mutator
        /// <summary>
        /// The controller stored here is used by IsProcIDSupported, GetModuleUsageInfo,
        /// GetProcIDList and GenerateProcDepFile, so it must be set before any of them is called.
        /// </summary>
        internal void SetController(obviro.mm.avt.QACT.Controller.IAMDBManager amdbController, bool viewtype)
        {
            m_controller = amdbController;
            m_viewtype = viewtype;
        }
        #endregion
        #region Module List accessors
        /// <summary>
        /// Replaces the whole QC database with the parsed records, which also sets IsAMDBLoaded,
        /// and then refreshes the observers.
        /// </summary>
        internal void SetQCModuleContent(byte[] QCModuleContent)
        {
            QCModuleInfoDatabase PreDefDatabase = QCModuleInfoDatabase.GetInstance();
            List<AMDBModuleInfo> ModuleList = this.ParseModuleInfoContent(QCModuleContent);
            PreDefDatabase.InitAMDBData(ModuleList);
            NotifyObservers();
        }
        internal void SetCustomModuleContent(byte[] CustomModuleContent)
        {
            CustomModuleInfoDatabase CustDatabase = CustomModuleInfoDatabase.GetInstance();
            List<AMDBModuleInfo> ModuleList = this.ParseModuleInfoContent(CustomModuleContent);
            CustDatabase.InitAMDBData(ModuleList);
            NotifyObservers();
        }
        /// <summary>
        /// Unlike SetCustomModuleContent, keeps the existing custom modules and adds each parsed
        /// record one at a time.
        /// </summary>
        internal void AddCustomModuleContent(byte[] CustomModuleContent)
        {
            CustomModuleInfoDatabase CustDatabase = CustomModuleInfoDatabase.GetInstance();
            List<AMDBModuleInfo> ModuleList = this.ParseModuleInfoContent(CustomModuleContent);
            foreach (AMDBModuleInfo Module in ModuleList)
            {
                CustDatabase.AddModule(Module);
            }
            NotifyObservers();
        }

        /// <summary>
        /// Reads records back to back. Each has a 56-byte fixed part (ID, version, header size,
        /// total size, 12 reserved bytes, preload, build type, instance ID, 12 reserved bytes,
        /// 16-bit module type and 16-bit processor ID), then an optional LOAD_INFO chunk, an
        /// optional UI_RELATED_INFO chunk and an optional 16-byte ERROR_CODE chunk. When a size
        /// check fails, parsing stops and the records read so far are returned.
        /// </summary>
        internal List<AMDBModuleInfo> ParseModuleInfoContent(byte[] filecontent)
        {
            List<AMDBModuleInfo> ModuleList = new List<AMDBModuleInfo>();

            // Null content gives an empty list instead of an exception.
            if (filecontent == null)
            {
                return ModuleList;
            }

            try
            {
                // Buffer.BlockCopy needs an array target, so each field is read into a one-element
                // array, with its bytes taken in the platform's byte order.
                uint[] moduleID = new uint[1];
                ushort[] moduletype = new ushort[1];
                uint[] InstID = new uint[1];
                uint[] Builttype = new uint[1];
                uint[] HeaderSize = new uint[1];
                uint[] Preload = new uint[1];
                uint[] Version = new uint[1];
                ushort[] ProcID = new ushort[1];
                int[] iStringsize = new int[1];
                int offset = 0;
                m_ModuleinfoDB.Clear();

                // The offset moves by the bytes actually read, not by TotalModuleSize, so the next
                // record starts straight after the last chunk that was recognised.
                while (offset < filecontent.Length)
                {
                    uint[] TotalModuleSize = new uint[1];
                    uint[] LoadProcID = new uint[1];
                    string HeaderContent = "";
                    string BuiltsubType = "";
                    string ImageFilename = "";
                    string DeviceType = "";
                    System.Buffer.BlockCopy(filecontent, offset, moduleID, 0, 4);
                    offset += 4;
                    System.Buffer.BlockCopy(filecontent, offset, Version, 0, 4);
                    offset += 4;
                    System.Buffer.BlockCopy(filecontent, offset, HeaderSize, 0, 4);
                    offset += 4;
                    System.Buffer.BlockCopy(filecontent, offset, TotalModuleSize, 0, 4);
                    offset += 4;
                    // Compares the declared size with the bytes left from this record's start
                    // (offset - 16). For example, a record starting at 0 in a 200-byte buffer that
                    // declares 250 bytes stops the loop, and the records already parsed are kept.
                    if (TotalModuleSize[0] > filecontent.Length - (offset - 16))
                    {
                        // indicates invlaid data in the file
                        break;
                    }
                    offset += 12; // reserved info., not being read
                    System.Buffer.BlockCopy(filecontent, offset, Preload, 0, 4);
                    offset += 4;
                    System.Buffer.BlockCopy(filecontent, offset, Builttype, 0, 4);
                    offset += 4;
                    System.Buffer.BlockCopy(filecontent, offset, InstID, 0, 4);
                    offset += 4;
                    offset += 12; // reserved info., not being read
                    System.Buffer.BlockCopy(filecontent, offset, moduletype, 0, 2);
                    offset += 2;
                    System.Buffer.BlockCopy(filecontent, offset, ProcID, 0, 2);
                    offset += 2;

                    // Peeks at the chunk ID without moving the offset, so if it is not LOAD_INFO
                    // the same word is checked next as UI_RELATED_INFO.
                    uint[] unLoadInfo_ChunkId = new uint[1];
                    System.Buffer.BlockCopy(filecontent, offset, unLoadInfo_ChunkId, 0, 4);
                    if (unLoadInfo_ChunkId[0] == AMDB_CFG_CHUNK_ID_LOAD_INFO)
                    {
                        offset += 12; //chunk ID, reserved unLoadInfo_ChunkSize, unLoadInfo_Reserved
                        System.Buffer.BlockCopy(filecontent, offset, LoadProcID, 0, 4);
                        offset += 4;
                        System.Buffer.BlockCopy(filecontent, offset, iStringsize, 0, 4);
                        offset += 4;
                        // Each string has a 4-byte length prefix. Checking the length before
                        // allocating keeps a negative or oversized length from reaching the array
                        // allocation and BlockCopy.
                        if (!IsStringSizeInRange(filecontent, offset, iStringsize[0]))
                        {
                            // indicates invlaid data in the file
                            break;
                        }
                        byte[] stringbuf = new byte[iStringsize[0]];
                        System.Buffer.BlockCopy(filecontent, offset, stringbuf, 0, iStringsize[0]);
                        HeaderContent = ConverterUtils.ConvertBytesToASCIIString(stringbuf);
                        offset += iStringsize[0];

                        System.Buffer.BlockCopy(filecontent, offset, iStringsize, 0, 4);
                        offset += 4;
                        if (!IsStringSizeInRange(filecontent, offset, iStringsize[0]))
                        {
                            // indicates invlaid data in the file
                            break;
                        }
                        byte[] Subtypebuf = new byte[iStringsize[0]];
                        System.Buffer.BlockCopy(filecontent, offset, Subtypebuf, 0, iStringsize[0]);
                        BuiltsubType = ConverterUtils.ConvertBytesToASCIIString(Subtypebuf);
                        offset += iStringsize[0];

                        System.Buffer.BlockCopy(filecontent, offset, iStringsize, 0, 4);
                        offset += 4;
                        if (!IsStringSizeInRange(filecontent, offset, iStringsize[0]))
                        {
                            // indicates invlaid data in the file
                            break;
                        }
                        byte[] imgfilenamebuf = new byte[iStringsize[0]];
                        System.Buffer.BlockCopy(filecontent, offset, imgfilenamebuf, 0, iStringsize[0]);
                        ImageFilename = ConverterUtils.ConvertBytesToASCIIString(imgfilenamebuf);
                        offset += iStringsize[0];

                        // Peeks at the chunk after the three strings, so that a UI_RELATED_INFO
                        // chunk following LOAD_INFO is recognised by the next check.
                        System.Buffer.BlockCopy(filecontent, offset, unLoadInfo_ChunkId, 0, 4);
                    }
                    if (unLoadInfo_ChunkId[0] == AMDB_CFG_CHUNK_ID_UI_RELATED_INFO)
                    {
                        offset += 12; //chunk ID, reserved unLoadInfo_ChunkSize, unLoadInfo_Reserved
                        System.Buffer.BlockCopy(filecontent, offset, iStringsize, 0, 4);
                        offset += 4;
                        if (!IsStringSizeInRange(filecontent, offset, iStringsize[0]))
                        {
                            // indicates invlaid data in the file
                            break;
                        }
                        byte[] stringbuf = new byte[iStringsize[0]];
                        System.Buffer.BlockCopy(filecontent, offset, stringbuf, 0, iStringsize[0]);
                        DeviceType = ConverterUtils.ConvertBytesToASCIIString(stringbuf);
                        offset += iStringsize[0];
                    }
                    // When fewer than 4 bytes remain, no read happens, and the chunk word keeps
                    // the value from the earlier peek.
                    if (offset + 4 <= filecontent.Length)
                    {
                        System.Buffer.BlockCopy(filecontent, offset, unLoadInfo_ChunkId, 0, 4);
                    }
                    if (unLoadInfo_ChunkId[0] == AMDB_CFG_CHUNK_ID_ERROR_CODE)
                    {
                        // The error-code chunk's contents are skipped, not stored.
                        offset += 16; //reserved error code chunk
                    }

                    // If a chunk was absent, its fields keep the values set at the top of this
                    // iteration: LoadProcID is 0, and HeaderContent, BuiltsubType, ImageFilename
                    // and DeviceType are empty.
                    AMDBModuleInfo modInfo = new AMDBModuleInfo(HeaderSize[0], moduleID[0], Version[0], TotalModuleSize[0], LoadProcID[0], Preload[0],
                        Builttype[0], InstID[0], moduletype[0], ProcID[0], HeaderContent, BuiltsubType, ImageFilename, DeviceType);
                    ModuleList.Add(modInfo);

                }

            }
            catch (Exception ex)
            {
                // Exceptions reach the caller through this rethrow, for example from BlockCopy
                // when fewer than the 56 fixed bytes remain, and no partial list is returned in
                // that case.
                throw ex;
            }
            return ModuleList;
        }
        private static bool IsStringSizeInRange(byte[] filecontent, int offset, int size)
        {
            // Written as a subtraction so that offset + size cannot overflow int. With a 100-byte
            // buffer and offset 90, size 10 passes and size 11 fails.
            return size >= 0 && offset >= 0 && offset <= filecontent.Length && size <= filecontent.Length - offset;
        }
        /// <summary>
        /// Joins every QC module's GetBytes(true) into one buffer and every custom module's
        /// GetBytes(false) into the other, in database order.
        /// </summary>
        internal void GetAMDBSessionData(out List<byte> QCallData, out List<byte> CustallData)
        {
            QCModuleInfoDatabase Undoaldatabase = QCModuleInfoDatabase.GetInstance();
            QCallData = new List<byte>();
            foreach (AMDBModuleInfo info in Undoaldatabase.GetModuleInfoDatabase())
            {
                QCallData.AddRange(info.GetBytes(true));
            }

            CustallData = new List<byte>();
            CustomModuleInfoDatabase Custundoaldatabase = CustomModuleInfoDatabase.GetInstance();
            foreach (AMDBModuleInfo info in Custundoaldatabase.GetModuleInfoDatabase())
            {
                CustallData.AddRange(info.GetBytes(false));
            }
        }
        /// <summary>
        /// Same as GetAMDBSessionData, but keeps only modules whose m_procID equals procID. A
        /// procID that no module has gives two empty buffers.
        /// </summary>
        internal void GetAMDBSessionDataforProcID(uint procID, out List<byte> QCallData, out List<byte> CustallData)
        {
            QCModuleInfoDatabase Undoaldatabase = QCModuleInfoDatabase.GetInstance();
            QCallData = new List<byte>();
            foreach (AMDBModuleInfo info in Undoaldatabase.GetModuleInfoDatabase())
            {
                if (procID == info.m_procID)
                    QCallData.AddRange(info.GetBytes(true));
            }

            CustallData = new List<byte>();
            CustomModuleInfoDatabase Custundoaldatabase = CustomModuleInfoDatabase.GetInstance();
            foreach (AMDBModuleInfo info in Custundoaldatabase.GetModuleInfoDatabase())
            {
                if (procID == info.m_procID)
                    CustallData.AddRange(info.GetBytes(false));
            }
        }
        #endregion
        #region Module Info update

        /// <summary>
        /// Adds one entry per distinct m_ID1, and only for modules whose m_Moduletype is 0; the
        /// first such module with a given ID decides the processor ID used in the query. For
        /// example, modules (ID1 5, type 0), (5, 0) and (7, 1) give a dictionary that holds only
        /// key 5. IsProcIDSupported asks the controller again for each new ID.
        /// </summary>
        internal Dictionary<uint, List<string>> GetModuleUsageInfo(List<AMDBModuleInfo> ModConfigData)
        {
            Dictionary<uint, List<string>> ModuleUsageInfo = new Dictionary<uint, List<string>>();
            foreach (AMDBModuleInfo moduleInfo in ModConfigData)
            {
                if (ModuleUsageInfo.ContainsKey(moduleInfo.m_ID1) == false && moduleInfo.m_Moduletype == 0)
                {
                    List<string> UsageList = null;
                    if (this.IsProcIDSupported())
                        m_controller.GetModuleUsageInfo(moduleInfo.m_ID1, moduleInfo.m_procID, out UsageList);
                    else
                        m_controller.GetModuleUsageInfo(moduleInfo.m_ID1, out UsageList);
                    ModuleUsageInfo.Add(moduleInfo.m_ID1, UsageList);
                }
            }
            return ModuleUsageInfo;
        }

        /// <summary>
        /// Matches the codes that QCModuleInfoDatabase assigns from PRELOAD text (USE_FROM_BUILD
        /// gives 2, IMMEDIATE gives 1, anything else gives 0). Any other code gives an empty
        /// string.
        /// </summary>
        public static string GetPreloadName(ushort PreloadType)
        {
            string Preloadname = "";
            if (PreloadType == 0)
            {
                Preloadname = "On Demand";
            }
            else if (PreloadType == 1)
            {
                Preloadname = "At Boot-up";
            }
            else if (PreloadType == 2)
            {
                Preloadname = "Default";
            }
            return Preloadname;
        }
        /// <summary>
        /// IDs 1 to 4 have names; any other ID gives an empty string.
        /// </summary>
        internal static string GetProcID_DisplayName(uint procID)
        {
            string procID_DisplayName = "";
            if (procID == 1)
            {
                procID_DisplayName = "ADSP";
            }
            else if (procID == 2)
            {
                procID_DisplayName = "MDSP";
            }
            else if (procID == 3)
            {
                procID_DisplayName = "SDSP";
            }
            else if (procID == 4)
            {
                procID_DisplayName = "CDSP";
            }
            return procID_DisplayName;
        }
        /// <summary>
        /// Exact, case-sensitive match on the file name alone; a name that matches none of the four
        /// falls back to 1.
        /// </summary>
        internal static uint GetProcID_fromFilename(string Filename) 
        {
            if (Filename == "adsp_avs_config.acdb")
            {
                return 1;
            }
            else if (Filename == "mdsp_avs_config.acdb")
            {
                return 2;
            }
            else if (Filename == "sdsp_avs_config.acdb")
            {
                return 3;
            }
            else if (Filename == "cdsp_avs_config.acdb")
            {
                return 4;
            }
            return 1;
        }
        /// <summary>
        /// Inverse of GetProcID_fromFilename, with the processor-1 file name for any ID outside 1
        /// to 4, so names round-trip for IDs 1 to 4.
        /// </summary>
        internal static string GetFilename_fromProcID(uint procID)
        {
            string ProcFilename = "adsp_avs_config.acdb";
            if (procID == 1)
            {
                ProcFilename = "adsp_avs_config.acdb";
            }
            else if (procID == 2)
            {
                ProcFilename = "mdsp_avs_config.acdb";
            }
            else if (procID == 3)
            {
                ProcFilename = "sdsp_avs_config.acdb";
            }
            else if (procID == 4)
            {
                ProcFilename = "cdsp_avs_config.acdb";
            }
            return ProcFilename;
        }

        /// <summary>
        /// Asks the controller on every call; the answer is not cached.
        /// </summary>
        internal bool IsProcIDSupported()
        {
            bool procID_Supported = false;
            m_controller.ProcIDSupported(out procID_Supported);

            return procID_Supported;
        }
        /// <summary>
        /// Gives every QC and custom module a processor ID and display name. With an empty
        /// ModuleProcIDList_QC, all modules take the ID derived from the file name. Otherwise each
        /// module takes the IDs listed for its m_ID1, and modules whose ID is not listed take 1.
        /// </summary>
        internal void UpdateProcID(string filepath)
        {
            uint procIDfromFilename = 1;
            // When the lookup is skipped, procIDfromFilename stays 1, but it is used only in the
            // branches guarded by this same empty check.
            if (ModuleProcIDList_QC.Count == 0)
                procIDfromFilename = GetProcID_fromFilename(System.IO.Path.GetFileName(filepath));
            QCModuleInfoDatabase PreDefDatabase = QCModuleInfoDatabase.GetInstance();

            HashSet<string> UpdatedIDs = new HashSet<string>();
            List<uint> ModuleProcIDList;
            foreach (AMDBModuleInfo pdInfo in PreDefDatabase.GetModuleInfoDatabase())
            {
                if (ModuleProcIDList_QC.Count == 0)
                {
                    pdInfo.m_procID = procIDfromFilename;
                    pdInfo.m_ProcID_DisplayName = GetProcID_DisplayName(pdInfo.m_procID);
                    // This path skips the ProcIDTypesList assignment at the end of the loop body.
                    continue;
                }
                if (ModuleProcIDList_QC.ContainsKey(pdInfo.m_ID1))
                {
                    ModuleProcIDList = ModuleProcIDList_QC[pdInfo.m_ID1];
                    if (ModuleProcIDList.Count > 1)
                    {
                        // Successive modules with the same ID take successive unused IDs from the
                        // list. With {1, 2} listed for ID 16, the first module takes 1 (key
                        // "16-1") and the second takes 2. A third module finds every key used and
                        // keeps its current processor ID.
                        foreach (uint procID in ModuleProcIDList)
                        {
                            string key = pdInfo.m_ID1 + "-" + procID;
                            if (!UpdatedIDs.Contains(key))
                            {
                                pdInfo.m_procID = procID;
                                pdInfo.m_ProcID_DisplayName = GetProcID_DisplayName(pdInfo.m_procID);
                                UpdatedIDs.Add(key);
                                break;
                            }
                        }
                    }
                    else
                    {
                        pdInfo.m_procID = ModuleProcIDList[0];
                        pdInfo.m_ProcID_DisplayName = GetProcID_DisplayName(pdInfo.m_procID);
                    }
                }
                else
                {
                    // A module ID missing from the dictionary defaults to processor 1.
                    pdInfo.m_procID = 1;
                    pdInfo.m_ProcID_DisplayName = GetProcID_DisplayName(pdInfo.m_procID);
                }
                pdInfo.ProcIDTypesList = this.GetProcIDList();
            }
            CustomModuleInfoDatabase CustDatabase = CustomModuleInfoDatabase.GetInstance();
            {
                HashSet<string> CustUpdatedIDs = new HashSet<string>();
                foreach (AMDBModuleInfo custInfo in CustDatabase.GetModuleInfoDatabase())
                {
                    // The fallback test uses the QC dictionary's count here too, while the lookup
                    // below uses ModuleProcIDList_Custom.
                    if (ModuleProcIDList_QC.Count == 0)
                    {
                        custInfo.m_procID = procIDfromFilename;
                        custInfo.m_ProcID_DisplayName = GetProcID_DisplayName(custInfo.m_procID);
                        continue;
                    }

                    if (ModuleProcIDList_Custom.ContainsKey(custInfo.m_ID1))
                    {
                        ModuleProcIDList = ModuleProcIDList_Custom[custInfo.m_ID1];
                        if (ModuleProcIDList.Count > 1)
                        {
                            foreach (uint procID in ModuleProcIDList)
                            {
                                string key = custInfo.m_ID1 + "-" + procID;
                                if (!CustUpdatedIDs.Contains(key))
                                {
                                    custInfo.m_procID = procID;
                                    custInfo.m_ProcID_DisplayName = GetProcID_DisplayName(custInfo.m_procID);
                                    CustUpdatedIDs.Add(key);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            custInfo.m_procID = ModuleProcIDList[0];
                            custInfo.m_ProcID_DisplayName = GetProcID_DisplayName(custInfo.m_procID);
                        }
                    }
                    else
                    {
                        custInfo.m_procID = 1;
                        custInfo.m_ProcID_DisplayName = GetProcID_DisplayName(custInfo.m_procID);
                    }
                    custInfo.ProcIDTypesList = this.GetProcIDList();
                }
            }
        }
        /// <summary>
        /// Gives every module in the passed list the processor ID derived from the file name,
        /// whatever ID it held before.
        /// </summary>
        internal void UpdateProcID(string filePath, List<AMDBModuleInfo> ModuleList)
        {
            uint procIDfromFilename = GetProcID_fromFilename(System.IO.Path.GetFileName(filePath));
            foreach (AMDBModuleInfo Module in ModuleList)
            {
                Module.m_procID = procIDfromFilename;
                Module.m_ProcID_DisplayName = GetProcID_DisplayName(Module.m_procID);
                Module.ProcIDTypesList = this.GetProcIDList();
            }
        }
        /// <summary>
        /// Rebuilds both caches from the databases, keeping modules whose processor ID is not 1;
        /// the cleared caches mean earlier entries do not pile up across calls.
        /// </summary>
        internal void UpdatedataToCache()
        {
            ModuleList_QC.Clear();
            QCModuleInfoDatabase PreDefDatabase = QCModuleInfoDatabase.GetInstance();

            foreach (AMDBModuleInfo pdInfo in PreDefDatabase.GetModuleInfoDatabase())
            {
                if (pdInfo.m_procID != 1 )
                    this.ModuleList_QC.Add(pdInfo);
            }
            ModuleList_Custom.Clear();
            CustomModuleInfoDatabase CustDatabase = CustomModuleInfoDatabase.GetInstance();
            foreach (AMDBModuleInfo custInfo in CustDatabase.GetModuleInfoDatabase())
            {
                if (custInfo.m_procID != 1)
                    this.ModuleList_Custom.Add(custInfo);
            }
            NotifyObservers();
        }
        /// <summary>
        /// Adds the cached modules back: QC entries are appended with no duplicate check, while
        /// custom entries are added only when FindModule reports false.
        /// </summary>
        internal void Updatefromcache(string filepath)
        {
            if (ModuleList_QC.Count == 0)
                GetProcID_fromFilename(System.IO.Path.GetFileName(filepath));
            QCModuleInfoDatabase PreDefDatabase = QCModuleInfoDatabase.GetInstance();
            foreach (AMDBModuleInfo pdInfo in ModuleList_QC)
            {
                PreDefDatabase.m_ModuleinfoDB.Add(pdInfo);
            }
            {
                CustomModuleInfoDatabase CustDatabase = CustomModuleInfoDatabase.GetInstance();

                foreach (AMDBModuleInfo custInfo in ModuleList_Custom)
                {
                    if(CustDatabase.FindModule(custInfo) == false)
                         CustDatabase.m_ModuleinfoDB.Add(custInfo);
                }
            }
        }
        /// <summary>
        /// Filled by the first GetProcIDList call that gets a non-null map from the controller;
        /// ProcIDfromName reads only this cached copy.
        /// </summary>
        private Dictionary<uint, string> ProcIDMap = null;
        /// <summary>
        /// Returns the processor names in the map's enumeration order, or an empty list when the
        /// controller supplies no map.
        /// </summary>
        public List<string> GetProcIDList()
        {
            if (ProcIDMap == null)
                m_controller.GetProcIDList(out ProcIDMap);
            List<string> procIDList = new List<string>();
            if (ProcIDMap != null)
            {
                foreach (string s in ProcIDMap.Values)
                {
                    procIDList.Add(s);
                }
            }
            return procIDList;
        }
        /// <summary>
        /// Reverse lookup from a processor name to its key in the cached map. It returns 0 when the
        /// name is missing, or when GetProcIDList has not yet loaded the map.
        /// </summary>
        internal uint ProcIDfromName(string Moduletype)
        {
            uint procloc = 0;
            if (ProcIDMap != null)
            {
                if (ProcIDMap.Values.Contains(Moduletype))
                return ProcIDMap.FirstOrDefault(item => item.Value == Moduletype).Key;
            }
            return procloc;
        }
        #endregion
        #region Data Generation
        /// <summary>
        /// Suggests the file name tied to procID, returns without saving when the dialog is
        /// cancelled or the name is empty, and otherwise has the controller write only the modules
        /// that carry this processor ID.
        /// </summary>
        internal void GenerateProcDepFile(uint procID)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = " ACDB file (*.acdb)|*.acdb";
            saveFileDialog.DefaultExt = "acdb";
            String saveFilePath = "";
            string ProcFilename = GetFilename_fromProcID(procID);
            saveFileDialog.FileName = ProcFilename;
            if (saveFileDialog.ShowDialog() == DialogResult.OK && saveFileDialog.FileName != "")
            {
                saveFilePath = saveFileDialog.FileName;
            }
            else
            {
                return;
            }
            List<byte> AMDBQCDataBuffer;
            List<byte> AMDBCustDataBuffer;
            this.GetAMDBSessionDataforProcID(procID, out AMDBQCDataBuffer, out AMDBCustDataBuffer);
            //get data from data model to save file...
            m_controller.SaveAMDBFile(AMDBQCDataBuffer, AMDBCustDataBuffer, saveFilePath);
        }
        #endregion
        /// <summary>
        /// Gives 0 if "ADSP" is not among the cached processor names, including when the map has
        /// not been loaded.
        /// </summary>
        internal uint GetDefaultProcID()
        {
            return ProcIDfromName("ADSP");
        }
        /// <summary>
        /// Goes through the singleton, so it reports the caches of the shared instance only.
        /// </summary>
        internal static bool DataCached()
        {
            if (ModuleManager.GetInstance().ModuleList_QC.Count > 0 || ModuleManager.GetInstance().ModuleList_Custom.Count > 0)
                return true;
            return false;
        }
        public obviro.mm.avt.QACT.Controller.IAMDBManager m_controller;
    }
}
