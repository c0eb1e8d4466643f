using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Globalization;
using System.IO;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ImageFileManagerNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS
{
    /// <summary>
    /// This class manages all the ACDBFileManagers for a given workspace. Also it manages the 
    /// common ParamDataDictionary structures used by all the acdb files.
    /// </summary>
    internal partial class WorkspaceFileManager : IWorkspaceFileManager, IDisposable
    {
        #region Constants

        private const string DEFAULT_OPENDSP_NODE_VERSION = "1_0";
        private const string m_wspPassword = "<WORKSPACE_FILE_PASSWORD>";
        private const string LOG_TAG = "QSMWorkspaceFileManager";

        #endregion

        #region Member Variables

        /// <summary>
        /// List of ACDBFileManagers for this workspace.
        /// </summary>
        private Dictionary<uint, IACDBFileManager> m_ACDBFileManagerMap;
        /// <summary>
        /// This node contains the definitions
        /// </summary>
        private XmlNode m_DefinitionsNode;        
        /// <summary>
        /// The nodes of the other processors, keyed by DSP type
        /// </summary>
        private Dictionary<DSP_TYPE, XmlNode> m_xDSPNodes;       
        /// <summary>
        /// This node contains all command modules of OpenDSP
        /// </summary>
        private XmlNode m_ADSPInfoNode;
        /// <summary>
        /// This node contains ACDB WDSP info
        /// </summary>
        private XmlNode m_WDSPInfoNode;      
        /// <summary>
        /// This node contains WHS info
        /// </summary>
        private XmlNode m_WHSInfoNode;
        /// <summary>
        /// This node contains all command modules of OpenCodec DSP
        /// </summary>
        private XmlNode m_OpenCodecDSPInfoNode;
        /// <summary>
        /// The definitions manager.
        /// </summary>
        private DefinitionsManager m_DefinitionsManager;
        /// <summary>
        /// The file path.
        /// </summary>
        private string m_FilePath;
        /// <summary>
        /// Is this a workspace file or a import file.
        /// </summary>
        private bool m_IsWorkspaceFile;
        /// <summary>
        /// Flag to tell if the file has been modified.
        /// </summary>
        private bool m_IsWorkspaceFileModified;
        /// <summary>
        /// Is the workspace file required?
        /// </summary>
        private bool m_IsWorkspaceRequired;
        /// <summary>
        /// The workspace version string read from the workspace file
        /// </summary>
        private string m_WspVersionIDStr;
        /// <summary>
        /// The workspace version read from the workspace file
        /// </summary>
        private UInt32 m_workspaceVersion;
        /// <summary>
        /// Is AMDB file
        /// </summary>
        private bool m_IsAMDBFile;

        private IACDBImageFileManager _acdbImageFileManager;
        // Datastructure to store uiPersist specific data.
        private UIPersistData m_uiPersistData;
        #endregion

        #region Events

        /// <summary>
        /// Open File CDSP Definitions required event
        /// </summary>
        public event QSMDelegateOpenFileCDSPDefRequired OnCDSPTableDefRequired;

        /// <summary>
        /// Batch copy generation progress event.
        /// </summary>
        public event QSMDelegateBatchCopyIndicesGenerationProgress BatchCopyIndicesGenerationProgressEvent;

        /// <summary>
        /// Workspace information of the ADSP and CDSP definitions the workspace was opened with.
        /// </summary>
        public string OpenADSPWorkspaceInfo { get; set; }
        public string OpenCDSPWorkspaceInfo { get; set; }

        /// <summary>
        /// Workspace file versions that change how a workspace is read.
        /// </summary>
        internal enum WORKSPACE_VERSION
        {
            VER_4 = 4,
            VER_6 = 6
        }

        #endregion

        #region Properties

        /// <summary>
        /// The acdb image file manager
        /// </summary>
        public IACDBImageFileManager ACDBImageFileManager
        {
            get { return _acdbImageFileManager; }
        }

        /// <summary>
        /// The managers of the acdb files that are participating in this workspace, keyed by index.
        /// </summary>
        public Dictionary<uint, IACDBFileManager> ACDBFileManagerMap
        {
            get
            {
                return m_ACDBFileManagerMap;
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        private WorkspaceFileManager()
        {
        }

        /// <summary>
        /// This function will open a workspace file. File can be a workspace file or an import file.
        /// </summary>
        /// <param name="filePath">workspace or import file path</param>
        /// <param name="workspaceVersion">Workspace version</param>
        public static WorkspaceFileManager CreateInstance(string filePath, ref QSMResult result, out UInt32 workspaceVersion, out OpenFileResult openFileResult)
        {
            WorkspaceFileManager wspFileMgr = null;
            workspaceVersion = 0;

            if (File.Exists(filePath))
            {
                wspFileMgr = new WorkspaceFileManager();
                wspFileMgr.m_ACDBFileManagerMap = new Dictionary<uint, IACDBFileManager>();
                wspFileMgr.m_xDSPNodes = new Dictionary<DSP_TYPE, XmlNode>();

                string ext = Path.GetExtension(filePath);

                List<string> acdbFilePaths;
                List<string> invalidAcdbFilePaths;

                // The extension comparison is case-sensitive, so ".QWSP" falls through to the
                // unknown-format branch.
                if (ext.Equals(".qwsp"))
                {
                    acdbFilePaths = wspFileMgr.ParseWorkSpaceFile(filePath, ref result, out workspaceVersion,
                        out invalidAcdbFilePaths);

                    // An image file manager is only requested when the parse succeeded and exactly
                    // one acdb path was resolved. With several paths, each is loaded directly.
                    if (result.Code == QSM_RESULT.SUCCESS && acdbFilePaths.Count == 1)
                    {
                        wspFileMgr._acdbImageFileManager = ACDBImageFileManagerFactory.GetACDBImageFileManager(acdbFilePaths[0]);
                    }

                    if (wspFileMgr._acdbImageFileManager != null)
                    {
                        // This overwrites result with the image header outcome.
                        result = wspFileMgr._acdbImageFileManager.ParseAndInitializeHeaders();

                        if (result.Code != QSM_RESULT.SUCCESS)
                        {
                            result.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Unable to Parse the ACDB Image File to get the locations of ACDB Files");
                            openFileResult = new OpenFileResult(OPEN_FILE_RESULT.CORRUPTED_FILE_DATA, "Unable to Parse the ACDB Image File to get the locations of ACDB Files");
                            // On this early return, m_FilePath and m_IsWorkspaceFile are not set.
                            return wspFileMgr;
                        }

                        acdbFilePaths = new List<string>(wspFileMgr._acdbImageFileManager.GetACDBFilePaths());
                    }

                    else
                    {
                        // This makes a copy, so the list from the parse is not shared with later
                        // changes.
                        acdbFilePaths = new List<string>(acdbFilePaths);
                    }

                    if (result.Code == QSM_RESULT.SUCCESS)
                    {
                        uint acdbFileIdx = 0;
                        List<string> invalidfilepathList = new List<string>();
                        foreach (string acdbFilePath in acdbFilePaths)
                        {     
                            // Files that fail to load are collected rather than aborting the loop.
                            // Indices stay contiguous because the index advances only for loaded
                            // files. Result keeps the code from the last file, so one failure can
                            // leave the final code non-SUCCESS even though openFileResult lists
                            // the bad paths.
                            IACDBFileManager acdbFileMgr = ACDBFileManager.CreateInstance(acdbFilePath, ref result);
                            if ((acdbFileMgr == null) || (result.Code != QSM_RESULT.SUCCESS))
                            {
                                invalidfilepathList.Add(acdbFilePath);
                            }
                            else
                            {
                                 wspFileMgr.m_ACDBFileManagerMap.Add(acdbFileIdx++, acdbFileMgr);
                            }
                        }
                        if (invalidfilepathList.Count == 0)
                        {
                            openFileResult = new OpenFileResult(OPEN_FILE_RESULT.SUCCESS);
                        }
                        else
                        {
                            openFileResult = new OpenFileResult(OPEN_FILE_RESULT.CORRUPTED_FILE_DATA, invalidfilepathList);
                        }
                        wspFileMgr.m_IsWorkspaceFile = true;
                    }

                    else if (result.Code == QSM_RESULT.ERROR_INVALID_FILE_FORMAT)
                    {
                        openFileResult = new OpenFileResult(OPEN_FILE_RESULT.INVALID_XML_FORMAT_WSP, filePath);
                    }

                    else if (result.Code == QSM_RESULT.ERROR_INVALID_FILE_PATH)
                    {
                        openFileResult = new OpenFileResult(OPEN_FILE_RESULT.INVALID_ACDB_FILE_PATH, invalidAcdbFilePaths);
                    }
                    else
                    {
                        openFileResult = new OpenFileResult(OPEN_FILE_RESULT.UNKNOWN, "Unknown Error Occured while Parsing Workspace file");
                    }
                }
                else if (ext.Equals(".acdb"))
                {
                    IACDBFileManager acdbFileMgr = ACDBFileManager.CreateInstance(filePath, ref result);
                    if ((result.Code == QSM_RESULT.SUCCESS) && (acdbFileMgr != null))
                    {
                        wspFileMgr.m_ACDBFileManagerMap.Add(0, acdbFileMgr);

                        // SWPName "AMDB" marks a single-file open as an AMDB file. A .acdb open
                        // never sets m_IsWorkspaceFile.
                        if (acdbFileMgr.FileInfo.VersionInfo.SWPName == "AMDB")
                        {
                            wspFileMgr.m_IsAMDBFile = true;
                        }
                        openFileResult = new OpenFileResult(OPEN_FILE_RESULT.SUCCESS);
                    }

                    else
                    {
                        openFileResult = new OpenFileResult(OPEN_FILE_RESULT.CORRUPTED_FILE_DATA, new List<string>{filePath});
                    }
                }
                else
                {
                    openFileResult = new OpenFileResult(OPEN_FILE_RESULT.UNKNOWN, "File with Unknown format is opened. Please Open files of the format .qwsp or .acdb");
                }



                // The file path is stored only when the overall result is SUCCESS. The manager is
                // returned even on failure, except when the file does not exist, where null is
                // returned.
                if (result.Code == QSM_RESULT.SUCCESS)
                {
                    wspFileMgr.m_FilePath = filePath;
                    result.LogSuccess("Created WorkspaceFileManager");
                }

                return wspFileMgr;
            }

            else
            {
                result.LogError(QSM_RESULT.ERROR_INVALID_FILE_PATH,
                                "File does not exists: " + filePath);

                openFileResult = new OpenFileResult(OPEN_FILE_RESULT.INVALID_ACDB_FILE_PATH,new List<string>{filePath});
            }

            return wspFileMgr;
        }

        /// <summary>
        /// This function will initialize the passed xml document to the basic template for
        /// XML that is used for Workspace Files depending on the version of the WSP.
        /// </summary>
        public static QSMResult GenerateDefaultWspFile(string filePath, string wspVersion, List<string> acdbFileNames)
        {
            XmlDocument xmlWorkspaceDoc = new XmlDocument();
            XmlElement rootNode = xmlWorkspaceDoc.CreateElement("WorkSpace_Data");
            string attribName = "WSVersID";
            rootNode.SetAttribute(attribName, wspVersion);

            xmlWorkspaceDoc.AppendChild(rootNode);

            QSMResult result = GenerateDefaultWspFileBasedOnVersion(xmlWorkspaceDoc, filePath, wspVersion, acdbFileNames, rootNode);

            return result;
        }

        #endregion

        #region Methods

        private static QSMResult GenerateDefaultWspFileBasedOnVersion(XmlDocument xmlWorkspaceDoc, string filePath,
            string wspVersion, List<string> acdbFileNames, XmlElement rootNode)
        {
            QSMResult result = new QSMResult();

            // Only "Badger_3" and "6" are supported. Version "6" adds an empty WHS node with
            // revision 1.0. Any other value logs an error and writes no file.
            switch (wspVersion)
            {
                case "Badger_3":
                    {
                        // Create the ACDB Paths node
                        XmlElement acdbPaths = xmlWorkspaceDoc.CreateElement("ACDBFile_Paths");
                        rootNode.AppendChild(acdbPaths);

                        // Create the GUI Data node
                        XmlElement guiData = xmlWorkspaceDoc.CreateElement("GUI_Data");
                        rootNode.AppendChild(guiData);

                        // Add ACDB paths
                        foreach (string path in acdbFileNames)
                        {
                            // Each path entry uses the same element name as its parent.
                            // GetWorkspaceFilesList iterates the children and reads their "path"
                            // attribute.
                            XmlElement file = xmlWorkspaceDoc.CreateElement("ACDBFile_Paths");
                            file.SetAttribute("path", path);
                            acdbPaths.AppendChild(file);
                        }

                        // Save to the path
                        XmlWriterSettings defaultSettings = new XmlWriterSettings();
                        // The default file is written as plain XML with no declaration, which the
                        // first loading attempt in ParseWorkSpaceFile reads directly.
                        defaultSettings.OmitXmlDeclaration = true;
                        defaultSettings.Indent = true;
                        using (XmlWriter xmlWriter = XmlWriter.Create(filePath, defaultSettings))
                        {
                            xmlWorkspaceDoc.Save(xmlWriter);
                        }

                        result.LogSuccess();
                    }
                    break;

                case "6":
                    {
                        // Create the ACDB Paths node
                        XmlElement acdbPaths = xmlWorkspaceDoc.CreateElement("ACDBFile_Paths");
                        rootNode.AppendChild(acdbPaths);

                        // Create the GUI Data node
                        XmlElement guiData = xmlWorkspaceDoc.CreateElement("GUI_Data");
                        rootNode.AppendChild(guiData);

                        // Add ACDB paths
                        foreach (string path in acdbFileNames)
                        {
                            XmlElement file = xmlWorkspaceDoc.CreateElement("ACDBFile_Paths");
                            file.SetAttribute("path", path);
                            acdbPaths.AppendChild(file);
                        }

                        // Create the WHS node
                        XmlElement whsNode = xmlWorkspaceDoc.CreateElement("WHS");
                        whsNode.SetAttribute("MajorRevision", "1");
                        whsNode.SetAttribute("MinorRevision", "0");

                        XmlElement blockList = xmlWorkspaceDoc.CreateElement("BLOCK_LIST");
                        whsNode.AppendChild(blockList);

                        XmlElement interfaceList = xmlWorkspaceDoc.CreateElement("INTERFACE_LIST");
                        whsNode.AppendChild(interfaceList);

                        rootNode.AppendChild(whsNode);

                        // Save to the path
                        XmlWriterSettings defaultSettings = new XmlWriterSettings();
                        defaultSettings.OmitXmlDeclaration = true;
                        defaultSettings.Indent = true;
                        using (XmlWriter xmlWriter = XmlWriter.Create(filePath, defaultSettings))
                        {
                            xmlWorkspaceDoc.Save(xmlWriter);
                        }

                        result.LogSuccess();
                    }
                    break;

                default:
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Unknown WspVersion " + wspVersion);
                    break;
            }

            return result;
        }

        #region Member Accessors

        /// <summary>
        /// Is this a workspace file or an import file.
        /// </summary>
        public bool IsWorkspaceFile
        {
            get
            {
                return m_IsWorkspaceFile;
            }
        }

        public bool IsAMDBFile
        {
            get
            {
                return m_IsAMDBFile;
            }
        }

        /// <summary>
        /// Is this workspace a required file?
        /// </summary>
        public bool IsWorkspaceFileRequired
        {
            get
            {
                return m_IsWorkspaceRequired;
            }
        }

        /// <summary>
        /// Version of the workspace file
        /// </summary>
        public string WorkspaceVersionIDStr
        {
            get
            {
                return m_WspVersionIDStr;
            }
        }

        /// <summary>
        /// The full path of the workspace file including the filename.
        /// </summary>
        public string FilePath
        {
            get
            {
                return m_FilePath;
            }
            set
            {
                m_FilePath = value;
            }
        }

        #endregion

        #region Workspace File Operation Methods

        /// <summary>
        /// This function parses a workspace file into an array of strings that identify all the files that should be opened
        /// </summary>
        /// <param name="filePath">workspace file path</param>
        /// <param name="acdbPathsNode">node holding the acdb file paths</param>
        /// <param name="result"></param>
        /// <param name="invalidFilesList">paths of the acdb files that were not found</param>
        private List<string> GetWorkspaceFilesList(string filePath, XmlNode acdbPathsNode,
                                            ref QSMResult result, out List<string> invalidFilesList)
        {
            List<string> acdbFileList = new List<string>();
            invalidFilesList = new List<string>();
            acdbFileList = new List<string>();

            // check if the acdb node is found
            if (acdbPathsNode == null)
            {
                string logMsg = "ACDB file path(s) info not found.";
                result.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, logMsg);
            }

            // get the files specified in the workspace file
            else
            {
                // Get the directory containing the workspace file
                int invalidPathCount = 0;
                bool adspAcdbPesent = false;
                foreach (XmlNode node in acdbPathsNode)
                {
                    string path = node.Attributes["path"].Value;
                    // Generat ethe absolute path for the ACDB file
                    string dir = Path.GetDirectoryName(filePath);
                    string combinedPath = Path.Combine(dir, path);
                    // Check if the acdb file exists
                    if (File.Exists(combinedPath))
                    {
                        acdbFileList.Add(Path.GetFullPath(combinedPath));

                        // The adsp_avs_config.acdb file is tracked because it may be the only
                        // entry that still resolves. In that case the directory fallback below
                        // still applies.
                        if (combinedPath.EndsWith("adsp_avs_config.acdb", true, null))
                        {
                            adspAcdbPesent = true;
                        }
                    }
                    else
                    {
                        invalidPathCount++;
                        invalidFilesList.Add(combinedPath);
                    }
                }

                bool allFilesValid = false;

                if (invalidPathCount == 0)
                {
                    allFilesValid = true;
                }

                // If none of the files where found then check if there were 
                // some image file. There could be an image file
                // if all the referenced files are .acdb
                else if ((invalidPathCount == acdbPathsNode.ChildNodes.Count) ||
                    (acdbPathsNode.ChildNodes.Count == invalidPathCount + 1 && adspAcdbPesent != false))
                {
                    string searchPattern = "*.acdb";
                    if (invalidFilesList[0].EndsWith(".img", true, CultureInfo.CurrentCulture))
                    {
                        searchPattern = "*.img";
                    }

                    string[] imageFiles = Directory.GetFiles(Path.GetDirectoryName(filePath), searchPattern);

                    // When the counts differ, the method returns at once with the error. The
                    // per-path errors below are skipped.
                    if (imageFiles.ToList().Count == (acdbPathsNode.ChildNodes.Count))
                    {
                        foreach (string fullFilename in imageFiles)
                        {
                            string newPath = Path.GetFullPath(fullFilename);
                            if (!acdbFileList.Contains(newPath))
                            {
                                acdbFileList.Add(newPath);
                            }
                        }

                        allFilesValid = true;
                    }
                    else
                    {
                        result.LogError(QSM_RESULT.ERROR_INVALID_FILE_PATH, "Mismatch between number of ACDB files downloaded and workspace file");
                        return acdbFileList;
                    }
                }

                // Report about all errors in the WSP file
                if (!allFilesValid)
                {
                    foreach (string invalidPath in invalidFilesList)
                    {
                        result.LogError(QSM_RESULT.ERROR_INVALID_FILE_PATH, "Invalid ACDB File path: " + invalidPath);
                    }
                }
            }

            return acdbFileList;
        }

        /// <summary>
        /// Gets the minimum QACT version required to create a new workspace via an acdb/acdbimg file
        /// </summary>
        public QSM_RESULT GetMinQACTVersion(string filePath, ref UInt32 major, ref UInt32 minor, ref UInt32 revision)
        {
            return ACDBMetaFile.GetMinQACTVersionInfo(filePath, ref major, ref minor, ref revision);
        }

        #endregion

        #region ACDB FileManager Methods

        /// <summary>
        /// Build an array containing the information on all the ACDB files that participate in this workspace.
        /// </summary>
        public Dictionary<uint, IACDBFileInfo> ACDBFileInfoList
        {
            get
            {
                // Returns a new dictionary on every access, keyed by the same indices as
                // m_ACDBFileManagerMap.
                Dictionary<uint, IACDBFileInfo> acdbFileInfoList = new Dictionary<uint,IACDBFileInfo>();
                foreach (KeyValuePair<uint, IACDBFileManager> acdbFileMgrItem in m_ACDBFileManagerMap)
                {
                    acdbFileInfoList.Add(acdbFileMgrItem.Key, acdbFileMgrItem.Value.FileInfo);
                }
                return acdbFileInfoList;
            }
        }

        /// <summary>
        /// Build a list containing the ACDB File Manager for all the ACDB files that participate in this workspace.
        /// </summary>
        public List<IACDBFileManager> ACDBFileManagerList
        {
            get
            {
                // Order follows dictionary enumeration, not guaranteed index order.
                List<IACDBFileManager> acdbFileMgrList = new List<IACDBFileManager>();
                foreach (KeyValuePair<uint, IACDBFileManager> acdbFileMgrItem in m_ACDBFileManagerMap)
                {
                    acdbFileMgrList.Add(acdbFileMgrItem.Value);
                }
                return acdbFileMgrList;
            }
        }

        #endregion

        #region Other Helper Methods

        /// <summary>
        /// Parses the workspace file. The output will be a string array of absolute paths to the acdb files
        /// that participate in this workspace.
        /// </summary>
        /// <returns>the absolute paths of the acdb files found in the workspace file.</returns>
        private List<string> ParseWorkSpaceFile(string filePath, ref QSMResult result, out UInt32 workspaceVersion, 
            out List<string> invalidFilesList)
        {
            invalidFilesList = null;
            List<string> acdbFileList = new List<string>();

            if (File.Exists(filePath))
            {
                XmlDocument xmlWorkspaceDoc = new XmlDocument();
                // The file is tried in three formats in turn: plain XML, then compressed text,
                // then encrypted and compressed. Each failure is swallowed and only moves on to
                // the next format. If all three fail, the document stays empty and the root-node
                // check below reports an invalid format.
                try
                {
                    #region LoadWorkspaceFromXML

                    bool loadWorkspace = false;

                    // use case: open SV CAL file (qwsp format does not have definitions)
                    try
                    {
                        xmlWorkspaceDoc.Load(filePath);

                        Logger.Instance.Log(LogMsgTypes.Information, LOG_TAG, "Loaded workspace from plain XML file " + filePath);
                    }

                    catch (Exception)
                    {
                        loadWorkspace = true;
                    }

                    // Decompress and load into the document
                    if (loadWorkspace)
                    {
                        // don't encrypt SV CAL file during unzip (qwsp foramt has definitions and is encrypted in new version QACT)
                        bool unzipFailed = false;
                        try
                        {
                            string text = File.ReadAllText(filePath, Encoding.Default);

                            // Unzip the document.
                            string documentContent = Utilities.Unzip(text);

                            xmlWorkspaceDoc.LoadXml(documentContent);

                            Logger.Instance.Log(LogMsgTypes.Information, LOG_TAG, "Loaded XML from compressed file " + filePath);

                        }
                        catch (Exception)
                        {
                            unzipFailed = true;
                        }

                        // from encrypted cal file 
                        if (unzipFailed)
                        {
                            try
                            {
                                bool success = false;

                                // The temp file is deleted only on the path where decryption and
                                // unzip both succeed. If decryption returns false or an exception
                                // is thrown, the temp file is left behind.
                                string tempFilePath = System.IO.Path.GetTempFileName();

                                // must decrypt the workspace file first(QACT2.0 adds encryption)
                                success = Utilities.DecryptFile(filePath, tempFilePath, m_wspPassword);

                                // Proceed only if decryption is successful
                                if (success)
                                {
                                    string text = File.ReadAllText(tempFilePath, Encoding.Default);

                                    // Unzip the document.
                                    string documentContent = Utilities.Unzip(text);

                                    xmlWorkspaceDoc.LoadXml(documentContent);

                                    // Delete the temp file after we are done with it
                                    File.Delete(tempFilePath);

                                    Logger.Instance.Log(LogMsgTypes.Information, LOG_TAG, "Loaded XML from encrypted compressed file " + filePath);
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, "Failed loading XML from " + filePath + ". Exception - " + ex.Message);
                            }
                        }
                    }

                    #endregion

                    #region ParseWorkspaceXML

                    XmlNode rootNode = xmlWorkspaceDoc.DocumentElement;
                    if (rootNode != null)
                    {
                        // Check if the version exists
                        string attribName = "WSVersID";
                        if (rootNode.Attributes[attribName] == null)
                        {
                            result.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Workspace file does not contain correct version info. " + filePath);
                        }

                        // Read the version number from the workspace in the following format "Version_7.xxx"
                        this.m_WspVersionIDStr = rootNode.Attributes[attribName].Value;

                        // A version string such as "Badger_3" takes the number after the first
                        // underscore, giving 3. A string without an underscore, such as "6", must
                        // parse as a whole number.
                        if (this.m_WspVersionIDStr.Contains('_') == true)
                        {
                            if (UInt32.TryParse(m_WspVersionIDStr.Substring(m_WspVersionIDStr.IndexOf('_') + 1), out m_workspaceVersion) == false)
                            {
                                result.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Workspace file does not contain correct version info. " + filePath);
                            }
                        } 
                        else if ( UInt32.TryParse(m_WspVersionIDStr, out m_workspaceVersion) == false )
                        {
                                result.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Workspace file does not contain correct version info. " + filePath);
                        }

                        // begin processing

                        XmlNode acdbPathsNode = rootNode.SelectSingleNode("ACDBFile_Paths");
                        // Acdb paths are resolved even if the version check above logged an error.
                        // The later node reads only happen if the result is still SUCCESS after
                        // this call.
                        acdbFileList = GetWorkspaceFilesList(filePath, acdbPathsNode, ref result, out invalidFilesList);
                        if (result.Code == QSM_RESULT.SUCCESS)
                        {
                            this.m_ADSPInfoNode = rootNode.SelectSingleNode("OpenDSP");
                            if (this.m_ADSPInfoNode == null)
                            {
                                this.m_ADSPInfoNode = rootNode.SelectSingleNode("ADSP");
                            }

                            this.m_OpenCodecDSPInfoNode = rootNode.SelectSingleNode("CodecOpenDSP");
                            
                            // The definitions node is read only for version 7 and above. For older
                            // files it stays null, so the version 8 check below then fails with a
                            // missing-definitions error.
                            if (m_workspaceVersion >= 7)
                            {
                                this.m_DefinitionsNode = rootNode.SelectSingleNode("DEFINITIONS");   
                            }

                            if (m_workspaceVersion >= 8)
                            {
                                if (this.m_DefinitionsNode != null)
                                {
                                    XmlNode xPROCIDListNode = m_DefinitionsNode.SelectSingleNode("PROCID_LIST");

                                    if (xPROCIDListNode != null)
                                    {
                                        foreach (XmlNode procNode in xPROCIDListNode.ChildNodes)
                                        {
                                            string procIDstr = procNode.Attributes["name"].Value;

                                            if (procIDstr != "ADSP")
                                            {
                                                // Enum.Parse throws for a processor name that is not
                                                // a DSP_TYPE member, and the outer catch reports the
                                                // whole file as unparseable. A duplicate name keeps
                                                // the first node. SelectSingleNode may store null if
                                                // the processor has no node at the root.
                                                DSP_TYPE procID = (DSP_TYPE)Enum.Parse(typeof(DSP_TYPE), procIDstr);

                                                if (!m_xDSPNodes.ContainsKey(procID))
                                                {
                                                    m_xDSPNodes.Add(procID, rootNode.SelectSingleNode(procIDstr));
                                                }
                                            }
                                        }
                                    }

                                }
                                else
                                {
                                    result.LogError(QSM_RESULT.ERROR_XML_DEFINITIONS_NOT_FOUND, "Definitions node missing in workspace file!");
                                    // workspaceVersion is an out parameter, so it must be assigned
                                    // before this early return.
                                    workspaceVersion = m_workspaceVersion;
                                    return acdbFileList;
                                }
                            }

                            // Version 6 and above reads both the WHS and WDSP nodes, and either
                            // may be null. Version 5 never leaves WDSP null: an empty element is
                            // created, but it is not attached to the document.
                            if (m_workspaceVersion > 5)
                            {
                                this.m_WHSInfoNode = rootNode.SelectSingleNode("WHS");
                                this.m_WDSPInfoNode = rootNode.SelectSingleNode("WDSP");
                            }
                            // WDSP node can exist if version is greater than 4 to handle some Whitney ADCPs
                            else if (m_workspaceVersion > 4)
                            {
                                this.m_WDSPInfoNode = rootNode.SelectSingleNode("WDSP");
                                if (this.m_WDSPInfoNode == null)
                                {
                                    this.m_WDSPInfoNode = xmlWorkspaceDoc.CreateElement("WDSP");
                                }
                            }

                            string logMsg = "Workspace file parsed successfully.";

                            m_uiPersistData = new UIPersistData();
                            //Read UI tool specific data stored in workspace or acdb files.
                            XmlNode guiDataNode = rootNode.SelectSingleNode("GUI_Data");
                            if (guiDataNode != null)
                            {
                                XmlNode uiPersistnode = guiDataNode.SelectSingleNode("UI_Persist_Data");
                                if (uiPersistnode != null)
                                {
                                    QSMResult uiPersistResult = m_uiPersistData.InitializeUIPersistData(uiPersistnode);
                                    // A failure to read the UI persist data does not fail the
                                    // parse. Only its message replaces the success log text.
                                    if (uiPersistResult.Code != QSM_RESULT.SUCCESS)
                                    {
                                        logMsg = uiPersistResult.LogMessage;
                                    }
                                }
                            }
                            result.LogSuccess(logMsg);
                        }
                    }
                    else
                    {
                        result.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Unable to parse workspace file: " + filePath);
                    }
                    #endregion
                }
                catch (Exception)
                {
                    result.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Unable to parse workspace file: " + filePath);
                }
            }
            else
            {
                result.LogError(QSM_RESULT.ERROR_INVALID_FILE_PATH, "Invalid workspace file path: " + filePath);
            }

            workspaceVersion = m_workspaceVersion;

            return acdbFileList;
        }

        /// <summary>
        /// Sets the modified flag explicitly.
        /// This flag is cleared after writing this class object to file.
        /// </summary>
        public void SetModifiedFlag(bool value)
        {
            m_IsWorkspaceFileModified = value;
        }

        /// <summary>
        /// Returns the workspce file and all Acdb Files modified/not modified flag
        /// Acdb file manager returns true from IsFileModified function if 
        /// workspace file is not created/modified also irrespective of
        /// acdb file is modified or not
        /// </summary>
        public QSMResult IsFileModified(out bool isModified)
        {
            QSMResult result = new QSMResult();
            isModified = false;
            QSM_RESULT status = QSM_RESULT.ERROR_UNKNOWN;

            // Stops at the first acdb manager that reports a modification. A manager whose status
            // is not SUCCESS may still have set isModified, and that value carries into the next
            // iteration or the final check.
            foreach (IACDBFileManager acdbFileMgr in m_ACDBFileManagerMap.Values)
            {
                status = acdbFileMgr.IsFileModified(out isModified);
                if (status == QSM_RESULT.SUCCESS)
                {
                    if (isModified)
                    {
                        break;
                    }
                }
            }

            if (isModified)
            {
                result.LogSuccess();
                return result;
            }

            // The workspace's own flag is only consulted for a workspace open. For a single acdb
            // open, only the acdb managers decide.
            if (m_IsWorkspaceFile)
            {
                isModified = m_IsWorkspaceFileModified;
            }

            return result;
        }

        public bool IsWhsNodePresent()
        {
            if (this.m_WHSInfoNode != null)
                return true;
            return false;
        }
        #endregion

        #endregion
    }
}
