/*
 * Loads one workspace file into memory, reads its version data and per-module UI persist data, and
 * writes it back. Objects can only be built through CreateInstance. It checks that the file
 * exists, accepts .qwsp or .xml, and runs ParseWorkSpaceFile, which tries a zipped text form first
 * and plain XML second. The parsed document, the KYMERA node and a UIPersistData object stay in
 * fields. ParseFile is called after that to hand the KYMERA node to a DefinitionsManager. SaveFile
 * rebuilds the XML from the kept document, puts the current UI data into GUI_Data and writes the
 * file in the format that was read.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Runtime.Versioning;
using System.Linq;
using obviro.mm.avt.UtilityLib;
using com.obviro.mm.avt.qact.OBPMSessionManager.DefinitionManager;

namespace com.obviro.mm.avt.qact.OBPMSessionManager.WorkSpaceFileManager
{
    /// <summary>
    /// Class provides all functionalities to Open and Manage a KYMERA Workspace.
    /// </summary>
    class WorkSpaceFileManager : IWorkSpaceFileManager
    {
        #region Private Members

        /// <summary>
        /// Stores the DefinitionsManager.
        /// </summary>
        private DefinitionsManager m_objDefinitionsManager;

        /// <summary>
        /// Stores the WDSP Information Node.
        /// </summary>
        private XmlNode m_WDSPInfoNode;

        /// <summary>
        /// Stores the FilePath.
        /// </summary>
        private string m_FilePath;

        /// <summary>
        /// Is this a workspace file(qwsp or xml)?
        /// </summary>
        private bool m_IsWorkspaceFile;

        /// <summary>
        /// WSP Version Info.
        /// </summary>
        private string m_WspVersionIDStr;
                
        /// <summary>
        /// Stores the Kymera File Version.
        /// </summary>
        private string m_KymeraFileVersion;

        /// <summary>
        /// Stores the File compression ON/OFF Information.
        /// </summary>
        private bool m_isFileCompressed;

        /// <summary>
        /// Stores the UI Persistence Information.
        /// </summary>
        private UIPersistData m_uiPersistData;

        /// <summary>
        /// XMLDocument to store the file content
        /// </summary>
        private XmlDocument m_xmlWorkspaceDoc;

        #endregion

        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        private WorkSpaceFileManager()
        {
            // The constructor is private, so CreateInstance is the only entry. The version strings
            // start as "" so that GetWorkSpaceFileInfo never returns null, even when parsing stops
            // before reading them.
            m_objDefinitionsManager = null;
            m_WDSPInfoNode = null;
            m_WspVersionIDStr = "";
            m_KymeraFileVersion = "";
        }

        /// <summary>
        /// Method to create an instance and parse the Workspace File.
        /// </summary>
        /// <param name="filePath"> Related File path.</param>
        public static WorkSpaceFileManager CreateInstance(string filePath, ref OBPMSMResult result, out OpenFileResult openFileResult)
        {
            // Stays null only when the file does not exist. An existing file always yields an
            // object, even when its extension is rejected or parsing fails, so callers must check
            // result and openFileResult as well.
            WorkSpaceFileManager retObj = null;
            openFileResult = null;
            if (File.Exists(filePath))
            {
                retObj = new WorkSpaceFileManager();

                // The comparison is case-insensitive, so "a.QWSP" and "a.Xml" are both accepted.
                // With any other extension, result is left untouched, openFileResult stays null,
                // and the returned object has no FilePath and IsWorkspaceFile false.
                string extn = Path.GetExtension(filePath);

                //check proper extension of the file to be opened
                if (extn.ToLower().Equals(".qwsp") || extn.ToLower().Equals(".xml"))
                {
                    // Replaces the caller's result object with the status from parsing.
                    result = retObj.ParseWorkSpaceFile(filePath);

                    if (result.Code == OBPM_QSM_RESULT.SUCCESS)
                    {
                        retObj.m_IsWorkspaceFile = true;
                    }
                    else if (result.Code == OBPM_QSM_RESULT.ERROR_INVALID_FILE_FORMAT)
                    {
                        // Only ERROR_INVALID_FILE_FORMAT maps to INVALID_XML_FORMAT_WSP. Every
                        // other failure code becomes UNKNOWN, whose text is a message and not the
                        // path.
                        openFileResult = new OpenFileResult(OPEN_FILE_RESULT.INVALID_XML_FORMAT_WSP, filePath);
                    }
                    else
                    {
                        openFileResult = new OpenFileResult(OPEN_FILE_RESULT.UNKNOWN, "Unknown Error Occured while Parsing Workspace file");
                    }

                    if (result.Code == OBPM_QSM_RESULT.SUCCESS)
                    {
                        // FilePath stays null unless parsing succeeded.
                        retObj.m_FilePath = filePath;
                        result.LogSuccess("Created WorkspaceFileManager");
                    }
                }
            }
            else
            {
                result.LogError(OBPM_QSM_RESULT.ERROR_INVALID_FILE_PATH, "File does not exists: " + filePath);
                openFileResult = new OpenFileResult(OPEN_FILE_RESULT.UNKNOWN_FILE_EXTENSION, filePath);

             }

            return retObj;
        }

        /// <summary>
        /// Method to Parse the workspace file.
        /// </summary>
        /// <param name="filePath">Workspace file path.</param>
        /// <returns>Returns an instance of OBPMSMResult.</returns>
        private OBPMSMResult ParseWorkSpaceFile(string filePath)
        {
            OBPMSMResult retStatus = new OBPMSMResult();

            if (File.Exists(filePath))
            {
                try
                {
                    m_xmlWorkspaceDoc = new XmlDocument();
                    // With no resolver, loading never fetches DTDs or external entities that the
                    // file refers to.
                    m_xmlWorkspaceDoc.XmlResolver = null;

                    String zippedStr, unzippedStr;
                    // read in the file
                    // decompress the string
                    // load xml doc from the unzipped string

                    try
                    {
                        // The whole file is read as text in Encoding.Default and unzipped.
                        // m_isFileCompressed becomes true only after LoadXml succeeds, and
                        // SaveWorkspaceFile uses it to write the same form back. Any exception
                        // here is only logged and leads to the plain-XML attempt.
                        zippedStr = System.IO.File.ReadAllText(filePath, System.Text.Encoding.Default);
                        unzippedStr = Utilities.Unzip(zippedStr);
                        m_xmlWorkspaceDoc.LoadXml(unzippedStr);
                        m_isFileCompressed = true;
                    }
                    catch (Exception Ex)
                    {
                        OBPMSMResult.LogInfo("Unable to load the Unzipped file Content of " + filePath + " into XML format. The workspace file is corrupted. Exception = " + Ex.Message);
                    }

                    // If this load also throws, the exception is only logged, and the
                    // DocumentElement check below decides the result.
                    if (!m_isFileCompressed)
                    {
                        try
                        {
                            // load the xml document with the file
                            m_xmlWorkspaceDoc.Load(filePath);
                        }
                        catch (Exception Ex)
                        {
                            OBPMSMResult.LogInfo("Unable to load the file Content of " + filePath +  " into XML format. May be the workspace file is not XML Format anymore. Exception = " + Ex.Message);
                        }
                    }

                    XmlNode docEle = m_xmlWorkspaceDoc.DocumentElement;
                    if (docEle != null)
                    {
                        // Get the workspace version string
                        String Key1 = "WSVersID";
                        // A root without WSVersID is rejected, and m_uiPersistData is then never
                        // created.
                        if (docEle.Attributes[Key1] == null)
                        {
                            retStatus.LogError(OBPM_QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Workspace file does not contain correct version info. " + filePath);
                        }
                        else
                        {
                            //Retrieve the workspace version string
                            m_WspVersionIDStr = docEle.Attributes[Key1].Value;

                            //Retrieve the Kymera DSP Version String
                            string Key2 = "MajorMinor";
                            // A document with no KYMERA child leaves this null. The attribute
                            // access below then throws, and the outer catch reports
                            // ERROR_INVALID_FILE_FORMAT.
                            m_WDSPInfoNode = docEle.SelectSingleNode("KYMERA");

                            // Parsing goes on after a missing MajorMinor, so UI persist data is
                            // still read.
                            if(m_WDSPInfoNode.Attributes[Key2] == null)
                            {
                                retStatus.LogError(OBPM_QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Workspace file does not contain Kymera MajorMinor version info. " + filePath);
                            }
                            else
                            {
                                m_KymeraFileVersion = m_WDSPInfoNode.Attributes[Key2].Value;
                            }

                            // A failure in UI persist setup only replaces this message. The status
                            // is still logged as success, so bad UI data never fails the open.
                            String retStatusMessage = "Workspace file parsed successfully.";

                            // Created for every file that passes the version checks, even one with
                            // no GUI_Data node. Get, Set and IsFileModified then work on files
                            // that hold no saved UI data.
                            m_uiPersistData = new UIPersistData();
                            // Retrieve UI Persistence Data.
                            XmlNode uiPersistDataNode = docEle.SelectSingleNode("GUI_Data");
                            if (uiPersistDataNode != null)
                            {
                                XmlNode uiPersistDataInfo = uiPersistDataNode.SelectSingleNode("UI_Persist_Data");
                                if (uiPersistDataInfo != null)
                                {
                                    OBPMSMResult uiResult = m_uiPersistData.InitializeUIPersistData(uiPersistDataInfo);
                                    if (uiResult.Code != OBPM_QSM_RESULT.SUCCESS)
                                    {
                                        retStatusMessage = uiResult.LogMessage;
                                    }
                                    else
                                    {
                                        OBPMSMResult.LogInfo("Read UI persistence information from workspace file");
                                    }
                                }
                            }
                            retStatus.LogSuccess(retStatusMessage);
                        }
                    }
                    else
                    {
                        retStatus.LogError(OBPM_QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Unable to parse workspace file: " + filePath);
                    }
                }
                catch (Exception)
                {
                    // Any exception in parsing, including a missing KYMERA node, is reported as an
                    // invalid format.
                    retStatus.LogError(OBPM_QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Unable to parse workspace file: " + filePath);
                }
            }
            else
            {
                retStatus.LogError(OBPM_QSM_RESULT.ERROR_INVALID_FILE_PATH, "Invalid workspace file path: " + filePath);
            }
            return retStatus;
        }

        #endregion

        #region Public Methods

        public void ParseFile(DefinitionsManager definitionManager, ref OBPMSMResult result)
        {
            // Call this after CreateInstance succeeds; the KYMERA node it needs is only set by
            // parsing. If that node is null, this method does nothing beyond storing the manager.
            m_objDefinitionsManager = definitionManager;

            //Import Kymera DSP Info to Definition Database.
            if (m_WDSPInfoNode != null)
            {
                OBPM_QSM_RESULT importResult = m_objDefinitionsManager.ImportKymeraDSPInfo(m_WDSPInfoNode);
                if (importResult != OBPM_QSM_RESULT.SUCCESS)
                {
                    result.LogError(importResult, "Unable to import WDSP information");
                }

                // SupportKymera is set to true whenever a KYMERA node exists, even if the import
                // reported an error.
                m_objDefinitionsManager.SupportKymera = true;
            }
        }

        public void GetWorkSpaceFileInfo(out string workspaceVer, out string kymeraFileVer)
        {
            workspaceVer = m_WspVersionIDStr;
            kymeraFileVer = m_KymeraFileVersion;
        }

        public OBPMSMResult SaveFile()
        {
            // Saves to the current FilePath, which the setter may have changed since the file was
            // opened.
            return SaveWorkspaceFile(m_FilePath);
        }

        public void GetUIPersistData(uint moduleID, out byte[] binData)
        {
            // These delegate to m_uiPersistData, which is null if parsing stopped before it was
            // created.
            binData = m_uiPersistData.GetUIPersistData(moduleID);
        }

        public void SetUIPersistData(uint moduleID, byte[] binData)
        {
            m_uiPersistData.SetUIPersistData(moduleID, binData);
        }

        /// <summary>
        /// Finds or creates GUI_Data under the root. Only when the conversion returns an element
        /// are GUI_Data's children and attributes removed and replaced by that one element.
        /// Otherwise the old GUI_Data content is kept as it was read.
        /// </summary>
        internal void SaveUIPersistData(ref XElement parentNode)
        {
            XElement uiRoot = parentNode.Element("GUI_Data");
            if (uiRoot == null)
            {
                // create UI node
                uiRoot = new XElement("GUI_Data");
                parentNode.Add(uiRoot);
            }

            XElement uiPersistNode = m_uiPersistData.ConvertUIPersistDataToXmlNode();
            if (uiPersistNode != null)
            {
                //Empty existing content first
                uiRoot.RemoveAll();
                uiRoot.Add(uiPersistNode);

                OBPMSMResult.LogInfo("Wrote UI persist data information to workspace file");
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// File extension type.
        /// </summary>
        public bool IsWorkspaceFile
        {
            get { return m_IsWorkspaceFile; }
        }

        /// <summary>
        /// File path 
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

        /// <summary>
        /// This method returns TRUE to indicate the file has been modified since it was opened or last saved.
        /// </summary>
        /// <param name="isModified">Output modified flag.</param>
        /// <returns>OBPMSMResult object containing status of the method call.</returns>
        public OBPMSMResult IsFileModified(out bool isModified)
        {
            OBPMSMResult result = new OBPMSMResult();
            // The flag only reflects changes to the UI persist data, since this class edits
            // nothing else in the file.
            isModified = m_uiPersistData.IsDirty;
            return result;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Saves a workspace file with the UI persist data that has been passed in
        /// <param name="strFilePath">path to save to</param>
        /// </summary>
        /// <returns>Status result from performing this operation</returns>
        private OBPMSMResult SaveWorkspaceFile(string strFilePath)
        {
            OBPMSMResult result = new OBPMSMResult();

            // Builds a separate XElement copy of the kept document. Saving edits only the copy and
            // leaves m_xmlWorkspaceDoc unchanged, so each save starts again from the document as
            // loaded plus the current UI data.
            XElement docEle = XElement.Load(new System.Xml.XmlNodeReader(m_xmlWorkspaceDoc));
            if (docEle != null)
            {
                try
                {
                    SaveUIPersistData(ref docEle);

                    string zippedStr;
                    // The zipped string is written as Encoding.Default bytes, which mirrors the
                    // Encoding.Default read in ParseWorkSpaceFile. FileMode.Create overwrites any
                    // existing file.
                    if (m_isFileCompressed)
                    {
                        zippedStr = Utilities.Zip(docEle.ToString());

                        using (FileStream fs = new FileStream(strFilePath, FileMode.Create))
                        {
                            using (BinaryWriter bs = new BinaryWriter(fs))
                            {
                                // save to file
                                bs.Write(Encoding.Default.GetBytes(zippedStr));
                                bs.Flush();
                            }
                        }
                    }
                    else
                    {
                        // Plain files are written as indented XML.
                        XmlWriterSettings settings = new XmlWriterSettings();
                        settings.Indent = true;
                        // save to file
                        using (XmlWriter wr = XmlWriter.Create(strFilePath, settings))
                        {
                            docEle.Save(wr);
                            wr.Flush();
                        }
                    }


                    result.LogSuccess("Workspace file save successfully");
                }
                catch (System.Exception Ex)
                {
                    // Any failure while building or writing the file is reported as
                    // ERROR_ACCESS_DENIED, together with the exception message and stack trace.
                    result.LogError(OBPM_QSM_RESULT.ERROR_ACCESS_DENIED, "Could not save file.",
                        Ex.Message, Ex.StackTrace);
                }
            }

            return result;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Nothing needs releasing. Files are read in one call or written inside using blocks, so
        /// no handle stays open.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
