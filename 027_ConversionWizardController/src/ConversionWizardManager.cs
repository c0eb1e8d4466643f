/*
 * Drives a conversion wizard over a session manager: a file is opened, its ACDB file infos are
 * collected, candidate target versions are listed, and the chosen conversion is run. A listing
 * call searches the converter assembly by reflection for the first converter of the requested kind
 * whose GetPossibleConversions returns data, and keeps that converter in a field so a later
 * Convert of the same kind uses it. Candidate versions arrive as a packed byte stream of records,
 * which the listing methods decode into wrapper objects. For codec conversions the stream is first
 * decoded, filtered against the supported-codec XML resource and re-encoded. The expected order is
 * OpenFile (or the public constructor with a file list), a listing call, Convert, then Close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using ACDBFileConversionUtility3;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.ACDBV3FileNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Reflection;
using ResourcesLibrary;
using System.Diagnostics;
using obviro.mm.avt.Diagnostics.Logging;
using System.Runtime.InteropServices;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ConversionWizardController
{
    /// <summary>
    /// An instance keeps per-session state: the file path, the file info list and up to one chosen
    /// converter per conversion kind, each overwritten only when a later listing call finds a
    /// converter of that kind.
    /// </summary>
    public class ConversionWizardManager : IConversionWizardManager
    {
        /// <summary>
        /// Source tag attached to each log entry this class writes.
        /// </summary>
        private const string LOG_TAG = "ConversionWizardManager";
        /// <summary>
        /// Session that owns the opened file; Convert hands it to the chosen converter, and Close
        /// closes it and sets it to null.
        /// </summary>
        private IQACTSessionManager m_qactSessionManager;
        /// <summary>
        /// Path given to OpenFile, used as the path of the workspace entry added to QWSP listings,
        /// so it stays null when only the public constructor is used.
        /// </summary>
        private string m_filePath;
        /// <summary>
        /// Set by GetConversionList when an ACDB converter reports possible conversions; Convert
        /// for ACDB does nothing while it is null.
        /// </summary>
        private ACDBFileConversionUtility3.ACDB_Conversions.BaseAcdbConverter m_acdbConverter = null;
        /// <summary>
        /// Same role as the ACDB converter field, for SWP conversions.
        /// </summary>
        private ACDBFileConversionUtility3.SWP_Conversions.BaseSwpConverter m_swpConverter = null;
        /// <summary>
        /// Same role as the ACDB converter field, for codec conversions; the chosen converter's
        /// list is also passed through the supported-codec filter.
        /// </summary>
        private ACDBFileConversionUtility3.Codec_Conversions.BaseCodecConverter m_codecConverter = null;
        /// <summary>
        /// File infos of the open session, filled by OpenFile or the public constructor; element 0
        /// supplies the source version for GetConversionsList and for the hidden conversion lookup.
        /// </summary>
        private List<IACDBFileInfo> m_acdbFileInfoList;
        private ILogger _logger;

        #region Constructor

        /// <summary>
        /// Creates its own session manager and subscribes to its CDSP definition request, so that
        /// DIRANA3 files opened through this instance receive the table definitions built in the
        /// handler below.
        /// </summary>
        internal ConversionWizardManager()
        {
            m_qactSessionManager = QACTSessionManagerUtility.CreateInstance();

            m_qactSessionManager.OnCDSPTableDefRequired += new QSMDelegateOpenFileCDSPDefRequired(m_qactSessionManager_OnCDSPTableDefRequired);

            _logger = obviro.mm.avt.Diagnostics.Logging.Logger.Instance;
        }

        /// <summary>
        /// Wraps a session that is already open: no event subscription is made, and m_filePath
        /// stays null unless OpenFile is called later.
        /// </summary>
        public ConversionWizardManager(IQACTSessionManager sessionManager, List<IACDBFileInfo> fileInfoList)
        {
            m_qactSessionManager = sessionManager;
            m_acdbFileInfoList = fileInfoList;
            _logger = obviro.mm.avt.Diagnostics.Logging.Logger.Instance;
        }

        /// <summary>
        /// requests changed CDSP Table Definition if required codec is one the cases handled below
        /// </summary>
        /// <param name="eventArgs">requested codec name is stored here</param>
        void m_qactSessionManager_OnCDSPTableDefRequired(OFCDSPDefinitionRequiredEventArgs eventArgs)
        {
            // Only the DIRANA3 codec is answered; for any other codec name the event arguments are
            // left as the session set them.
            string codec = eventArgs.CodecName;
            switch (codec)
            {
                case "DIRANA3":
                    XmlDocument doc = new XmlDocument();
                    // Two tables are declared, and each numOfIndices equals its count of IndexType
                    // children with seq running from 0: four for CodecCommon and five for the
                    // gain-dependent CodecVol. Keep the counts and seq values in step when
                    // editing.
                    doc.LoadXml("<TABLE_LIST> " +
                                    "<TABLE name=\"CodecCommon\" ID=\"0x0000001A\" " +
                                    "hideInNavigation=\"true\" numOfIndices=\"4\" category=\"AudioVoice\" subsystem=\"Codec\">" +
                                        "<IndexType name=\"dev_id\" layer=\"0\" def=\"Device\" seq=\"0\" primaryIndex=\"true\" />" +
                                        "<IndexType name=\"Samplerate\" indexView=\"true\" def=\"Samplerate\" seq=\"1\" />" +
                                        "<IndexType name=\"module_id\" layer=\"1\" def=\"Block\" seq=\"2\" />" +
                                        "<IndexType name=\"param_id\" def=\"Param\" seq=\"3\" />" +
                                    "</TABLE>" +
                                   
                                    "<TABLE name=\"CodecVol\" ID=\"0x0000001B\" " +
                                     "hideInNavigation=\"true\" numOfIndices=\"5\" gainDepTable=\"yes\" category=\"AudioVoice\" subsystem=\"Codec\">" +
                                        "<IndexType name=\"dev_id\" layer=\"0\" def=\"Device\" seq=\"0\" primaryIndex=\"true\" />" +
                                        "<IndexType name=\"gain_type\" indexView=\"true\" def=\"GainType\" seq=\"1\" />" +
                                        "<IndexType name=\"gain_step\" indexView=\"true\" def=\"GainRange\" seq=\"2\" />" +
                                        "<IndexType name=\"module_id\" layer=\"1\" def=\"Block\" seq=\"3\" />" +
                                        "<IndexType name=\"param_id\" def=\"Param\" seq=\"4\" />" +
                                    "</TABLE>" +
                                "</TABLE_LIST>");
                    // The string has no XML declaration, so the first child is the TABLE_LIST
                    // element from which TableDefinitions is built.
                    XmlNode cntx = doc.FirstChild;
                    if (cntx == null)
                    {
                        break;
                    }
                    eventArgs.CDSPTableDefinition = new TableDefinitions(cntx);
                    break;
            }
        }

        #endregion
        #region ICoreManager Members

        /// <summary>
        /// Opens filePath in the session and loads its file infos; returns true only when both
        /// succeed and at least one file info exists.
        /// </summary>
        public bool OpenFile(string filePath, ref string errorMsg)
        {

            // The path is stored before opening, so it is kept even when the open fails.
            m_filePath = filePath;
            
            try
            {
                QSMResult result = m_qactSessionManager.OpenFile(filePath, true);
                if (result.Code == QSM_RESULT.SUCCESS)
                {
                    // Replaces the info list with the session's; a failure here or an empty list
                    // returns false without setting errorMsg, so callers may see false alongside
                    // their old message.
                    QSMResult result1 = m_qactSessionManager.GetACDBFilesInfo(out m_acdbFileInfoList);

                    if (result1.Code != QSM_RESULT.SUCCESS)
                    {
                        //not unable to get version list.
                        return false; 
                    }
                    if(m_acdbFileInfoList.Count <= 0)
                    {
                        return false;
                    }
                }
                else
                {
                    // Only a failed open fills errorMsg, taken from the session's log message.
                    errorMsg = result.LogMessage;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with the stack trace and then rethrown to the caller.
                _logger.LogEx(LogMsgTypes.Error, LOG_TAG, "Failed to open file: " + filePath, ex.Message + "\r\n" + ex.StackTrace);
                
                throw ex;
            }
            return true;
        }
        
        /// <summary>
        /// Lists every non-AMDB file of the session plus, for QWSP, a workspace entry, then decodes
        /// the candidate target versions for convType into convList. Returns false when no
        /// converter of that kind offers conversions or the kind is not handled; convList is then
        /// null while fileTypeVersionInfo is still filled.
        /// </summary>
        public bool GetConversionsList(FileType_CW fileType, ConversionType_CW convType, out List<FileInfo_CW> fileTypeVersionInfo, 
                                        out List<AcdbVersion_CW> convList, ref string errorMsg, bool getAllConversions)
        {
            bool result = true;
            fileTypeVersionInfo = new List<FileInfo_CW>();
            convList = null;
            convList = null;
            try
            {
                foreach(IACDBFileInfo info in m_acdbFileInfoList)
                {
                    if (info.FileTypeID != ACDBFileTypes.AMDB)
                    {
                        FileInfo_CW fileInfo = null;
                        // The constructor without CplInfo is chosen when the version has none, so
                        // the wrapper carries a cpl only when the source has one.
                        if(!info.VersionInfo.CplInfo.HasValue)
                        {
                            fileInfo = new FileInfo_CW(info.FilePath, info.VersionInfo.SWPName, info.VersionInfo.Major, info.VersionInfo.Minor, info.VersionInfo.Revision, info.VersionInfo.CodecName);
                        }
                        else
                        {
                            fileInfo = new FileInfo_CW(info.FilePath, info.VersionInfo.SWPName, info.VersionInfo.Major, info.VersionInfo.Minor, info.VersionInfo.Revision, info.VersionInfo.CplInfo, info.VersionInfo.CodecName);
                        }
                        fileTypeVersionInfo.Add(fileInfo);
                    }
                }
                // The workspace entry reuses the version of the first file info with the path of
                // the opened workspace, and is flagged so callers can tell it apart from the
                // member files.
                if (fileType == FileType_CW.QWSP)
                {
                    FileInfo_CW item = null;
                    IACDBFileInfo info = m_acdbFileInfoList[0];
                    if (!info.VersionInfo.CplInfo.HasValue)
                    {
                        item = new FileInfo_CW(m_filePath, info.VersionInfo.SWPName, info.VersionInfo.Major, info.VersionInfo.Minor, info.VersionInfo.Revision, info.VersionInfo.CodecName);
                    }
                    else
                    {
                        item = new FileInfo_CW(m_filePath, info.VersionInfo.SWPName, info.VersionInfo.Major, info.VersionInfo.Minor, info.VersionInfo.Revision, info.VersionInfo.CplInfo, info.VersionInfo.CodecName);
                    }
                    item.IsWorkspaceFile = true;
                    fileTypeVersionInfo.Add(item);
                }
                else
                {
                    FileInfo_CW item = fileTypeVersionInfo[0];
                }
                // Both XML lookups log and return null on failure rather than throwing; a null
                // hidden list means no target list is built, and a null codec node means codec
                // results are not filtered.
                XmlNode hiddenConversXmlNode = GetHiddenConvsionList();
                XmlNode supportedCodecXMLnode = GetSupportedCodecXML();
                byte[] convListinBytes = null;
                // The source version is that of the first file info; getAllConversions true skips
                // the hidden-list targets.
                if (m_acdbFileInfoList.Count > 0 && GetConversionList(m_acdbFileInfoList[0].VersionInfo, convType, hiddenConversXmlNode, 
                                                                        supportedCodecXMLnode, ref convListinBytes, getAllConversions))
                {
                    if (convListinBytes != null)
                    {
                        convList = new List<AcdbVersion_CW>();
                        // Records are decoded back to back, the cursor advancing by each field's
                        // size. Layout: one flag byte; major, minor and revision as 4-byte
                        // unsigned values; a 4-byte cpl only when the flag is non-zero; a 4-byte
                        // length and the UTF-16 SWP name; a 4-byte length and the UTF-16 codec
                        // name. Example: flag 0, SWP "AB" and codec "C" take 1+4+4+4+4+4+4+2 = 27
                        // bytes, or 31 with the flag set.
                        for (int count = 0; count < convListinBytes.Length;) //set i at the end of loop based on bytesToRead
                        {
                            byte[] boolByte = new byte[1];
                            // Buffer.BlockCopy copies raw bytes, so the integers are read in the
                            // machine's byte order, the same order ParseConversionListToBytes
                            // writes them in.
                            Buffer.BlockCopy(convListinBytes, count, boolByte, 0, 1);
                            count++;

                            uint[] major = new uint[1];
                            Buffer.BlockCopy(convListinBytes, count, major, 0, 4);
                            count += 4;

                            uint[] minor = new uint[1];
                            Buffer.BlockCopy(convListinBytes, count, minor, 0, 4);
                            count += 4;

                            uint[] revision = new uint[1];
                            Buffer.BlockCopy(convListinBytes, count, revision, 0, 4);
                            count += 4;

                            uint[] cplInfo = new uint[1];
                            // The cpl stays zero when the flag is 0, and the cursor does not move
                            // past a cpl field in that case.
                            if (boolByte[0] != 0)
                            {
                                Buffer.BlockCopy(convListinBytes, count, cplInfo, 0, 4);
                                count += 4;
                            }

                            int[] swpLen = new int[1];
                            Buffer.BlockCopy(convListinBytes, count, swpLen, 0, 4);
                            count += 4;

                            // The length is a byte count, not a character count: Encoding.Unicode
                            // uses two bytes per character here, so "AB" is stored with length 4.
                            byte[] swpNameBytearray = new byte[swpLen[0]];
                            Buffer.BlockCopy(convListinBytes, count, swpNameBytearray, 0, swpLen[0]);
                            count += swpNameBytearray.Length;

                            string swpname = Encoding.Unicode.GetString(swpNameBytearray);

                            int[] codecLen = new int[1];
                            Buffer.BlockCopy(convListinBytes, count, codecLen, 0, 4);
                            count += 4;

                            byte[] codecByteArray = new byte[codecLen[0]];
                            Buffer.BlockCopy(convListinBytes, count, codecByteArray, 0, codecLen[0]);
                            count += codecByteArray.Length;

                            string codec = Encoding.Unicode.GetString(codecByteArray);

                            // Flag zero builds a version without cpl; otherwise the decoded cpl is
                            // passed on.
                            if (boolByte[0] == 0)
                            {
                                convList.Add(new AcdbVersion_CW(swpname, major[0], minor[0], revision[0], codec));
                            }
                            else
                            {
                                convList.Add(new AcdbVersion_CW(swpname, major[0], minor[0], revision[0], cplInfo[0], codec));
                            }
                        }
                    }
                    else
                    {
                        result = false; //list is empty
                    }
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }
        
        /// <summary>
        /// This function calls a single converter's their methods and gets the converted data 
        /// </summary>
        public bool Convert(ConversionType_CW convType, string outputFile, AcdbVersion_CW toVersion, ref string summary) 
        {
            // Stays false without running anything when no converter of convType was chosen by an
            // earlier listing call, or for NONE.
            bool result = false;
            try
            {
                // The target is rebuilt as AcdbVersionInfo, the type the converters take, keeping
                // codec and CplInfo.
                AcdbVersionInfo toVers = new AcdbVersionInfo(toVersion.Swp, toVersion.Major, toVersion.Minor, toVersion.Revision, toVersion.Codec,toVersion.CplInfo);
                byte[] converterOutput = null;

                switch (convType)
                {
                        case ConversionType_CW.ACDB:
                            if(m_acdbConverter != null)
                            {
                                // The session field is passed by ref, so the converter may replace
                                // the session object this instance holds.
                                result = m_acdbConverter.Convert(ref m_qactSessionManager, toVers, outputFile, ref converterOutput);
                            }
                            
                            break;
                        case ConversionType_CW.SWP:
                            if (m_swpConverter != null)
                            {
                                result = m_swpConverter.Convert(ref m_qactSessionManager, toVers, outputFile, ref converterOutput);
                            }
                            break;
                        case ConversionType_CW.CODEC:
                            if (m_codecConverter != null)
                            {
                                result = m_codecConverter.Convert(m_qactSessionManager, toVers, outputFile, ref converterOutput);
                            }
                            break;
                        case ConversionType_CW.NONE: //do nothing
                            break;
                }

                // When the converter produced output, its decoded text replaces the caller's
                // summary; otherwise the incoming summary is kept and decorated below.
                if (converterOutput != null)
                {
                    summary = ConverterUtils.ConvertBytesToString(converterOutput);
                }

                //for inserting the title
                if (result)
                {
                    // The summary is RTF: a color table is put first, \cf2 selects its second
                    // defined color for the bold success title, and \cf1 switches to the first
                    // defined color before the converter's text.
                    string mod = "";
                    mod += "{\\colortbl;\\red0\\green0\\blue0;\\red0\\green155\\blue0;\\red255\\green0\\blue0;}";
                    mod += "\\cf2 \\par ";
                    mod += "\\b Conversion successful \\b0 \\par ";
                    mod += "\\cf1 \\par ";
                    mod += summary.Clone();
                    summary = mod;
                }
                else //conversion failed
                {
                    // The inserts at position 0 run in reverse, so the final text reads: color
                    // table, \cf3 (third defined color), bold failure title, \cf1, then the
                    // summary.
                    summary = summary.Insert(0, "\\cf1 \\par ");
                    summary = summary.Insert(0, "\\b Failure in conversion! Files are not generated. Please check summary for details \\par ");
                    summary = summary.Insert(0, "\\cf3 \\par ");
                    summary = summary.Insert(0, "{\\colortbl;\\red0\\green0\\blue0;\\red0\\green155\\blue0;\\red255\\green0\\blue0;}");
                }
            }
            catch (Exception ex)
            {
                // Callers receive a new plain Exception that carries only the original message.
                string errorString = ex.Message;
                throw new Exception(errorString);
            }

            return result;
        }
        

        /// <summary>
        /// Clearing the field after closing makes a second Close do nothing.
        /// </summary>
        public void Close()
        {
            if (m_qactSessionManager != null)
            {
                m_qactSessionManager.CloseFile(false);
                m_qactSessionManager = null;
            }
        }
        #endregion

        /// <summary>
        /// Finds the definition-version entry that matches the first file's SWP, major, minor,
        /// revision and, when present, cpl number. It merges that entry's children into its group's
        /// COMMON node, then uses the version of COMMON's HIDDEN_CONVERSION_LIST to pick a VERSION
        /// node from DefinitionIDsInfo.xml. Any exception, including those thrown here for unknown
        /// products or versions, is logged and gives a null result.
        /// </summary>
        private System.Xml.XmlNode GetHiddenConvsionList()
        {
            System.Xml.XmlNode retNode = null;
            try
            {
                string acdbSuite = "";
                string major = "";
                string minor = "";
                string revision = "";
                string lastModified;
                string codec;
                uint? plInfo = null;
                // Reads element 0 directly; an empty list throws, which ends in the catch with a
                // null result.
                IACDBVersionInfo info = m_acdbFileInfoList[0].VersionInfo;

                acdbSuite = info.SWPName;
                major = info.Major.ToString();
                minor = info.Minor.ToString();
                revision = info.Revision.ToString();
                lastModified = m_acdbFileInfoList[0].LastModified.ToString();
                codec = info.CodecName;
                plInfo = info.CplInfo;

                XmlDocument doc = new XmlDocument();

                //CDSP Update
                ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionVersions_v2.xml", ref doc);

                //find VERSION_INFO/SWP/SOFTWARE_PRODUCT_LINE[acdbSuite] of the related file
                System.Xml.XmlNode startingNode = doc.SelectSingleNode("VERSION_INFO");
                if (startingNode == null)
                {
                    throw new Exception("DefinitionsVersions.xml does not contain 'VERSION_INFO'. This file is not correct.");
                }
                System.Xml.XmlNode softwareProd = startingNode.SelectSingleNode("SWP/SOFTWARE_PRODUCT_LINE[@name='" + acdbSuite + "']");

                // The v2 resource is tried first; only when it lacks the product line is the older
                // DefinitionVersions.xml read into doc and searched the same way.
                if (softwareProd == null)
                {
                    ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionVersions.xml", ref doc);

                    //find VERSION_INFO/SWP/SOFTWARE_PRODUCT_LINE[acdbSuite] of the related file
                    startingNode = doc.SelectSingleNode("VERSION_INFO");
                    if (startingNode == null)
                    {
                        throw new Exception("DefinitionsVersions.xml does not contain 'VERSION_INFO'. This file is not correct.");
                    }
                    softwareProd = startingNode.SelectSingleNode("SWP/SOFTWARE_PRODUCT_LINE[@name='" + acdbSuite + "']");

                    if (softwareProd == null)
                    {
                        throw new Exception("The SoftwareProductVersion: '" + acdbSuite + "' cannot be recognized.");
                    }

                }

                //find VERSIONS with major minor and rev of the file
                bool versionFound = false;
                XmlNode supportedVersion = null;
                // Children of the product line are treated as groups. Each group may hold a
                // VERSIONS list whose VERSION entries carry major, minor, revision and cplnum
                // attributes, compared as strings with the ToString form of the file's numbers, so
                // a major of 3 matches "3" but not "03".
                foreach (XmlNode productLine in softwareProd)
                {
                    XmlNode versions = productLine.SelectSingleNode("VERSIONS");
                    if (versions != null)
                    {
                        foreach (XmlNode version in versions)
                        {
                            if (version.Attributes["major"].Value == major && version.Attributes["minor"].Value == minor
                                && version.Attributes["revision"].Value == revision)
                            {
                                // When the file has no cpl value, the cplnum attribute is not
                                // checked.
                                if (!plInfo.HasValue || version.Attributes["cplnum"].Value == plInfo.ToString()) //do null check if cplinfo is not in version list
                                {
                                    versionFound = true;
                                    supportedVersion = version;
                                    // This break leaves only the inner loop, so the outer loop
                                    // keeps scanning groups. versionFound is not reset, but a later
                                    // match in another group would replace supportedVersion.
                                    break;
                                }
                            }
                        }
                    }
                }

                // The message leaves out the cpl number, so a mismatch on cpl alone reports the
                // same version text as a full mismatch.
                if (!versionFound)
                {
                    throw new Exception("ACDB version: '" + acdbSuite + "_" + major + "_" + minor + "_" + revision + "' is not supported.");
                }

                
                //Now lets modify the common based on this process
                //the common only contain node, we do not want to modify the other xml nodes. we only want to update the version #
                XmlNode commonFromDefinitionVersions = supportedVersion.ParentNode.ParentNode.SelectSingleNode("COMMON"); //group is the parent of versions
                // COMMON is looked up under the group, which is the grandparent of the matched
                // VERSION and a sibling of VERSIONS.
                if (commonFromDefinitionVersions == null)
                {
                    throw new Exception("Cannot find common definitions for the acdb file.");
                }

                //checking if existing node is in common

                //store all the nodes that are not there in a list
                System.Collections.Generic.List<System.Xml.XmlNode> listOfNodes = new System.Collections.Generic.List<System.Xml.XmlNode>();
                // For each child of the matched VERSION, a same-named COMMON child takes the
                // child's version when both have a version attribute; children that COMMON lacks
                // are collected. Only the first same-named COMMON child is considered.
                foreach (XmlNode node in supportedVersion.ChildNodes)
                {
                    XmlNode existing = commonFromDefinitionVersions.SelectSingleNode(node.Name);
                    if (existing != null)
                    {
                        if (((System.Xml.XmlElement)(existing)).HasAttribute("version") && ((System.Xml.XmlElement)(node)).HasAttribute("version"))
                        {
                            ((System.Xml.XmlElement)(existing)).SetAttribute("version", node.Attributes["version"].Value);
                        }
                    }
                    else
                    {
                        listOfNodes.Add(node);
                    }
                }

                //taking all the nodes out of list and put them in the group - after the enumerator is done.
                foreach (XmlNode node in listOfNodes)
                {
                    // Appending moves a node out of the VERSION element, which would change
                    // supportedVersion.ChildNodes while it is enumerated; that is why the moves
                    // wait for this second loop. The changes only affect the document loaded by
                    // this call.
                    commonFromDefinitionVersions.AppendChild(node);
                }

                //Now that we have our low level definition version matched, we will pull the hidden conversion out of this
                //common part
                XmlNode hiddenConversNode = commonFromDefinitionVersions.SelectSingleNode("HIDDEN_CONVERSION_LIST");
                // A COMMON without HIDDEN_CONVERSION_LIST means the version has no hidden
                // conversions, and null is returned without logging.
                if (hiddenConversNode == null)
                {
                    return null;
                }

                // The version attribute is required here; its value selects the VERSION node in
                // DefinitionIDsInfo.xml, and no matching node also gives null.
                string hiddenConversVersion = hiddenConversNode.Attributes["version"].Value;

                XmlDocument hiddendef = new XmlDocument();
                ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionIDsInfo.xml", ref hiddendef);
                retNode = hiddendef.SelectSingleNode("DEFINITIONS/HIDDEN_CONVERSION_LIST/VERSION[@version='" + hiddenConversVersion + "']");
            }
            catch (Exception ex)
            {
                _logger.LogEx(LogMsgTypes.Error, LOG_TAG, "Failed to collect hidden conversion list.", ex.Message + "\r\n" + ex.StackTrace);
            }

            return retNode;
        }

        /// <summary>
        /// Returns the CODEC node of the v2 definition-versions resource, or null when it is absent
        /// or reading fails; the resource is read again on every call.
        /// </summary>
        private XmlNode GetSupportedCodecXML()
        {
            XmlNode retNode = null;
            try
            {
                XmlDocument doc = new XmlDocument();

                ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionVersions_v2.xml", ref doc);

                retNode = doc.SelectSingleNode("VERSION_INFO/CODEC");
            }
            catch (Exception ex)
            {
                _logger.LogEx(LogMsgTypes.Error, LOG_TAG, "Failed to collect supported codec xml.", ex.Message + "\r\n" + ex.StackTrace);
            }

            return retNode;
        }

        /// <summary>
        /// Builds the optional target list from the hidden list, then asks converters of the
        /// requested kind for possible conversions from acdbVersion. Returns true for ACDB, SWP and
        /// CODEC even when no converter answers, leaving conversionListInBytes null; it returns
        /// false only for a null version or another kind.
        /// </summary>
        private bool GetConversionList(IACDBVersionInfo acdbVersion, ConversionType_CW convType,
                                       System.Xml.XmlNode hiddenConversXmlNode, System.Xml.XmlNode supportedCodecXMLnode,
                                       ref byte[] conversionListInBytes, bool getAllConversions)
        {
            bool retVal = true;
            conversionListInBytes = null;
            List<IACDBVersionInfo> convTos = new List<IACDBVersionInfo>();
            
            if (acdbVersion == null)
            {
                retVal = false;
                return retVal;
            }

            //coversionListInBytes is set to null by default.
            if(!getAllConversions && hiddenConversXmlNode != null)
            {
                // getAllConversions true or a null hidden list skips this block, so converters
                // receive an empty target list.
                try
                {
                    // Each TO node adds a target with the file's SWP name, or with the PLInfo
                    // attribute's value when present. A missing or unparsable number ends the loop
                    // through the catch, keeping the targets read so far.
                    XmlNodeList convToList = hiddenConversXmlNode.SelectNodes("TO");
                    foreach (XmlNode toNode in convToList)
                    {
                        string swp = acdbVersion.SWPName;
                        uint major = uint.Parse(toNode.Attributes["major"].Value);
                        uint minor = uint.Parse(toNode.Attributes["minor"].Value);
                        uint revision = uint.Parse(toNode.Attributes["revision"].Value);

                        //is there a PLInfo?
                        XmlAttribute plInfo = toNode.Attributes["PLInfo"];
                        if (plInfo != null)
                        {
                            swp = plInfo.Value;
                        }

                        //add to ConvTos list
                        convTos.Add(new AcdbVersionInfo(swp, major, minor, revision));
                    }
                }
                catch (Exception)
                {
                    //the hidden conversion list just did not have "To" values specified. We don't want to do anything here. 
                }
            }
            
            switch (convType)
            {
                case ConversionType_CW.ACDB:
                    // Scans every type in the assembly that defines the base converter and creates
                    // each subclass with its parameterless constructor. The first whose
                    // GetPossibleConversions returns non-null becomes m_acdbConverter and supplies
                    // the bytes, and the break ends the scan.
                    var typesToSearchACDB = System.Reflection.Assembly.GetAssembly(typeof(ACDBFileConversionUtility3.ACDB_Conversions.BaseAcdbConverter)).GetTypes();
                    foreach (var type in typesToSearchACDB)
                    {
                        if (type.IsSubclassOf(typeof(ACDBFileConversionUtility3.ACDB_Conversions.BaseAcdbConverter)))
                        {
                            //Create instance of it.
                            ACDBFileConversionUtility3.ACDB_Conversions.BaseAcdbConverter tempObj = (ACDBFileConversionUtility3.ACDB_Conversions.BaseAcdbConverter)
                                                                                                    Activator.CreateInstance(type);

                            byte[] output = tempObj.GetPossibleConversions(acdbVersion, convTos);

                            if (output != null)
                            {
                                m_acdbConverter = tempObj;
                                conversionListInBytes = output;
                                break;
                            }
                        }
                    }
                    break;
                case ConversionType_CW.SWP:
                    // Same search as for ACDB, over SWP converter subclasses, storing the winner
                    // in m_swpConverter.
                    var typesToSearchSWP = System.Reflection.Assembly.GetAssembly(typeof(ACDBFileConversionUtility3.SWP_Conversions.BaseSwpConverter)).GetTypes();
                    foreach (var type in typesToSearchSWP)
                    {
                        if (type.IsSubclassOf(typeof(ACDBFileConversionUtility3.SWP_Conversions.BaseSwpConverter)))
                        {
                            //Create instance of it.
                            ACDBFileConversionUtility3.SWP_Conversions.BaseSwpConverter tempObj = (ACDBFileConversionUtility3.SWP_Conversions.BaseSwpConverter)
                                                                                                    Activator.CreateInstance(type);

                            byte[] output = tempObj.GetPossibleConversions(acdbVersion, convTos);

                            if (output != null)
                            {
                                m_swpConverter = tempObj;
                                conversionListInBytes = output;
                                break;
                            }
                        }
                    }
                    break;
                case ConversionType_CW.CODEC:
                    var typesToSearchCodec = System.Reflection.Assembly.GetAssembly(typeof(ACDBFileConversionUtility3.Codec_Conversions.BaseCodecConverter)).GetTypes();
                    foreach (var type in typesToSearchCodec)
                    {
                        if (type.IsSubclassOf(typeof(ACDBFileConversionUtility3.Codec_Conversions.BaseCodecConverter)))
                        {
                            //Create instance of it.
                            ACDBFileConversionUtility3.Codec_Conversions.BaseCodecConverter tempObj = (ACDBFileConversionUtility3.Codec_Conversions.BaseCodecConverter)
                                                                                                    Activator.CreateInstance(type);

                            // Codec converters are not given the hidden-list targets.
                            byte[] output = tempObj.GetPossibleConversions(acdbVersion);
                            
                            if (output != null)
                            {
                                m_codecConverter = tempObj;
                                // The raw bytes are stored first because GetSupportedCodecList
                                // decodes them from this reference and may replace them with a
                                // filtered list or with null.
                                conversionListInBytes = output; 

                                //need to do this filter here because we need the workspace to get the software product and call IsSupportedBySwitchingTool
                                //Only get supported conversions.
                                GetSupportedCodecList(acdbVersion, supportedCodecXMLnode, ref conversionListInBytes);
                                break;
                            }
                        }
                    }
                    break;
                default:
                    // NONE and any other kind report failure with no bytes.
                    retVal = false;
                    break;

            }

            return retVal;
        }

        /// <summary>
        /// Same listing as GetConversionsList, except the source version is toFileVersion,
        /// getAllConversions is always false, and codec filtering depends on the given session.
        /// When the session reports the codec as configurable, no supported-codec node is loaded
        /// and the converter's list passes unfiltered.
        /// </summary>
        public bool GetCodecConversionsList(IQACTSessionManager sessionManager, FileType_CW fileType, AcdbVersionInfo toFileVersion, ConversionType_CW convType, out List<FileInfo_CW> fileTypeVersionInfo,
                                                 out List<AcdbVersion_CW> convList, ref string errorMsg)
        {
            bool result = true;
            fileTypeVersionInfo = new List<FileInfo_CW>();
            convList = null;
            convList = null;
            try
            {
                foreach (IACDBFileInfo info in m_acdbFileInfoList)
                {
                    if (info.FileTypeID != ACDBFileTypes.AMDB)
                    {
                        FileInfo_CW fileInfo = null;
                        if (!info.VersionInfo.CplInfo.HasValue)
                        {
                            fileInfo = new FileInfo_CW(info.FilePath, info.VersionInfo.SWPName, info.VersionInfo.Major, info.VersionInfo.Minor, info.VersionInfo.Revision, info.VersionInfo.CodecName);
                        }
                        else
                        {
                            fileInfo = new FileInfo_CW(info.FilePath, info.VersionInfo.SWPName, info.VersionInfo.Major, info.VersionInfo.Minor, info.VersionInfo.Revision, info.VersionInfo.CplInfo, info.VersionInfo.CodecName);
                        }
                        fileTypeVersionInfo.Add(fileInfo);
                    }
                }
                if (fileType == FileType_CW.QWSP)
                {
                    FileInfo_CW item = null;
                    IACDBFileInfo info = m_acdbFileInfoList[0];
                    if (!info.VersionInfo.CplInfo.HasValue)
                    {
                        item = new FileInfo_CW(m_filePath, info.VersionInfo.SWPName, info.VersionInfo.Major, info.VersionInfo.Minor, info.VersionInfo.Revision, info.VersionInfo.CodecName);
                    }
                    else
                    {
                        item = new FileInfo_CW(m_filePath, info.VersionInfo.SWPName, info.VersionInfo.Major, info.VersionInfo.Minor, info.VersionInfo.Revision, info.VersionInfo.CplInfo, info.VersionInfo.CodecName);
                    }
                    item.IsWorkspaceFile = true;
                    fileTypeVersionInfo.Add(item);
                }
                else
                {
                    FileInfo_CW item = fileTypeVersionInfo[0];
                }
                bool fileIsConfigurable = false;
                bool codecIsConfigurable = false;
                
                // A null session leaves both flags false, so the supported-codec node is loaded
                // and the filter applies.
                if (sessionManager != null)
                {
                    sessionManager.IsSWPNameCodecConfigurable(out fileIsConfigurable, out codecIsConfigurable);
                }

                XmlNode hiddenConversXmlNode = GetHiddenConvsionList(); //we are going to open up the hidden converstion list everytime
                //instead of storing once and searching in a list because there are multiple converters
                XmlNode supportedCodecXMLnode = null;
                if (!codecIsConfigurable)
                {
                    supportedCodecXMLnode = GetSupportedCodecXML();
                }
                
                bool getAllConverstions = false;
                byte[] convListinBytes = null;
                //*** this is calling the function to call each converter's can convert to, to see if any of the converters can convert over
                if (GetConversionList(toFileVersion, convType, hiddenConversXmlNode, supportedCodecXMLnode, ref convListinBytes, getAllConverstions))
                {
                    if (convListinBytes != null)
                    {
                        convList = new List<AcdbVersion_CW>();
                        // Decodes the same record layout as GetConversionsList, one record per
                        // pass, until the cursor reaches the array length.
                        for (int count = 0; count < convListinBytes.Length; ) //set i at the end of loop based on bytesToRead
                        {
                            byte[] boolByte = new byte[1];
                            Buffer.BlockCopy(convListinBytes, count, boolByte, 0, 1);
                            count++;
                            
                            uint[] major = new uint[1];
                            Buffer.BlockCopy(convListinBytes, count, major, 0, 4);
                            count += 4;

                            uint[] minor = new uint[1];
                            Buffer.BlockCopy(convListinBytes, count, minor, 0, 4);
                            count += 4;

                            uint[] revision = new uint[1];
                            Buffer.BlockCopy(convListinBytes, count, revision, 0, 4);
                            count += 4;

                            uint[] cplInfo = new uint[1];
                            if (boolByte[0] != 0)
                            {
                                Buffer.BlockCopy(convListinBytes, count, cplInfo, 0, 4);
                                count += 4;
                            }

                            int[] swpLen = new int[1];
                            Buffer.BlockCopy(convListinBytes, count, swpLen, 0, 4);
                            count += 4;

                            byte[] swpNameBytearray = new byte[swpLen[0]];
                            Buffer.BlockCopy(convListinBytes, count, swpNameBytearray, 0, swpLen[0]);
                            count += swpNameBytearray.Length;

                            string swpname = Encoding.Unicode.GetString(swpNameBytearray);

                            int[] codecLen = new int[1];
                            Buffer.BlockCopy(convListinBytes, count, codecLen, 0, 4);
                            count += 4;

                            byte[] codecByteArray = new byte[codecLen[0]];
                            Buffer.BlockCopy(convListinBytes, count, codecByteArray, 0, codecLen[0]);
                            count += codecByteArray.Length;

                            string codec = Encoding.Unicode.GetString(codecByteArray);

                            if (boolByte[0] == 0)
                            {
                                convList.Add(new AcdbVersion_CW(swpname, major[0], minor[0], revision[0], codec));
                            }
                            else
                            {
                                convList.Add(new AcdbVersion_CW(swpname, major[0], minor[0], revision[0], cplInfo[0], codec));
                            }
                        }
                    }
                    else
                    {
                        result = false; //list is empty
                    }
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }

        /// <summary>
        /// pass over list of conversions and remove the ones that is not supported
        /// </summary>
        internal void GetSupportedCodecList(IACDBVersionInfo fileInfo, System.Xml.XmlNode codecLineNode, ref byte[] conversionListInBytes)
        {
            // Keeps only candidates whose codec has a CODEC_LINE in which some VERSION lists,
            // under SUPPORTED_SWP_VERSIONS, an SWP_VERSION equal to fileInfo's SWP name, major,
            // minor and revision. Only the candidate's codec name is used, not its version
            // numbers. Example: for fileInfo SWP "X" 2.1.0, a candidate with codec "C" is kept if
            // any VERSION under CODEC_LINE "C" has an SWP_VERSION with name "X", major "2", minor
            // "1" and revision "0".
            List<IACDBVersionInfo> original = ParseBytesToConversionList(conversionListInBytes);
            List<IACDBVersionInfo> modified = new List<IACDBVersionInfo>();

            // A null codec node, or an empty decoded list, leaves conversionListInBytes as it was.
            if (codecLineNode == null) //do nothing for when supported list is null
            {
                return;
            }

            //Use the xml node that has supported list and go through the to list and add ones that are in the to list (all the versions of it are)
            if (original.Count != 0 && codecLineNode != null) //if xmlnode is null do nothing
            {
                bool convVerFound = false;
                foreach (IACDBVersionInfo toVersion in original)
                {
                    convVerFound = false;
                    // A candidate whose codec has no CODEC_LINE is dropped.
                    XmlNode codecLine = codecLineNode.SelectSingleNode("CODEC_LINE[@name='" + toVersion.CodecName + "']");
                    if (codecLine != null)
                    {
                        XmlNodeList versionxmlList = codecLine.SelectNodes("GROUP/VERSIONS/VERSION"); //go through each version and match the version
                        foreach (XmlNode version in versionxmlList)
                        {
                            //have to put in the filter here for checking the supported list of the To Software Product. GetPossibleConversions has no idea
                            XmlNodeList versionechivalents = version.SelectNodes("SUPPORTED_SWP_VERSIONS/SWP_VERSION");
                            foreach (XmlNode versionEquiv in versionechivalents)
                            {
                                // All four values must match as strings, with the numbers
                                // formatted by ToString, so a revision of 0 matches only "0".
                                if (versionEquiv.Attributes["name"].Value.Equals(fileInfo.SWPName)) //need to match all
                                {
                                    if (versionEquiv.Attributes["major"].Value.Equals(fileInfo.Major.ToString()))
                                    {
                                        if (versionEquiv.Attributes["minor"].Value.Equals(fileInfo.Minor.ToString()))
                                        {
                                            if (versionEquiv.Attributes["revision"].Value.Equals(fileInfo.Revision.ToString()))
                                            {
                                                //its supported
                                                modified.Add(toVersion);
                                                convVerFound = true;
                                                break; //vers can only have 1 release version so once we find it we can move on to next conv
                                            }
                                        }
                                    }
                                }
                            }
                            // After a match the search moves on to the next candidate, so each
                            // kept candidate is added once.
                            if (convVerFound) //once we found if the conversion to is in the list we are done looking for it
                            {
                                break; //go to next conversion to check
                            }
                        }
                    }
                }

                // When nothing survives, the bytes become null, which the listing methods report
                // as false.
                if (modified.Count == 0) //and if all of our vers are not supported
                {
                    conversionListInBytes = null;
                    return;
                }

                // Re-encoding drops the rejected records; the kept ones are written back in their
                // original order.
                conversionListInBytes = ParseConversionListToBytes(modified);
            }
        }

        /// <summary>
        /// Returns null for null input and an empty list for an empty array.
        /// </summary>
        private List<IACDBVersionInfo> ParseBytesToConversionList(byte[] conversionListInfo)
        {
            if (conversionListInfo == null)
            {
                return null;
            }

            List<IACDBVersionInfo> converList = new List<IACDBVersionInfo>();
            // The record layout is the flag byte, major, minor, revision, an optional cpl, an SWP
            // length and name, and a codec length and name. Cpl is carried into the result when
            // present.
            for (int x = 0; x < conversionListInfo.Length; ) //set i at the end of loop based on bytesToRead
            {
                byte[] boolByte = new byte[1];
                Buffer.BlockCopy(conversionListInfo, x, boolByte, 0, 1);
                x++;

                uint[] major = new uint[1];
                Buffer.BlockCopy(conversionListInfo, x, major, 0, 4);
                x += 4;

                uint[] minor = new uint[1];
                Buffer.BlockCopy(conversionListInfo, x, minor, 0, 4);
                x += 4;

                uint[] revision = new uint[1];
                Buffer.BlockCopy(conversionListInfo, x, revision, 0, 4);
                x += 4;

                uint[] cplInfo = new uint[1];
                if (boolByte[0] != 0)
                {
                    Buffer.BlockCopy(conversionListInfo, x, cplInfo, 0, 4);
                    x += 4;
                }

                int[] swpLen = new int[1];
                Buffer.BlockCopy(conversionListInfo, x, swpLen, 0, 4);
                x += 4;

                byte[] swpNameBytearray = new byte[swpLen[0]];
                Buffer.BlockCopy(conversionListInfo, x, swpNameBytearray, 0, swpLen[0]);
                x += swpNameBytearray.Length;

                string swpname = Encoding.Unicode.GetString(swpNameBytearray);

                int[] codecLen = new int[1];
                Buffer.BlockCopy(conversionListInfo, x, codecLen, 0, 4);
                x += 4;

                byte[] codecByteArray = new byte[codecLen[0]];
                Buffer.BlockCopy(conversionListInfo, x, codecByteArray, 0, codecLen[0]);
                x += codecByteArray.Length;

                string codecName = Encoding.Unicode.GetString(codecByteArray);

                // CplInfo is set only when the flag is non-zero, so ParseConversionListToBytes
                // writes the same flag and cpl field back.
                converList.Add(new AcdbVersionInfo(swpname, major[0], minor[0], revision[0], codecName, boolByte[0] != 0 ? cplInfo[0] : null));
            }

            return converList;
        }

        /// <summary>
        /// Encodes versions in the record layout the decoders read, in list order. Example: a
        /// version with cpl 7, SWP "AB" and codec "C" gives flag 1, three 4-byte numbers, the
        /// 4-byte cpl, length 4 and four name bytes, then length 2 and two bytes: 31 bytes in all.
        /// </summary>
        private byte[] ParseConversionListToBytes(List<IACDBVersionInfo> conversionListInfo)
        {
            List<byte> convBytesList = new List<byte>();
            foreach (IACDBVersionInfo conv in conversionListInfo)
            {
                uint[] major = new uint[1];
                major[0] = conv.Major;

                uint[] minor = new uint[1];
                minor[0] = conv.Minor;

                uint[] rev = new uint[1];
                rev[0] = conv.Revision;

                uint[] cpl = new uint[1];
                // A null CplInfo leaves cpl at zero, but that zero is never written because the
                // flag stays 0.
                if (conv.CplInfo != null)
                {
                    cpl[0] = (uint)conv.CplInfo;
                }

                string[] swpName = new string[1];
                swpName[0] = conv.SWPName;

                string[] codecName = new string[1];
                codecName[0] = conv.CodecName;

                byte[] majorBytes = new byte[4];
                Buffer.BlockCopy(major, 0, majorBytes, 0, 4);

                byte[] minorBytes = new byte[4];
                Buffer.BlockCopy(minor, 0, minorBytes, 0, 4);

                byte[] revBytes = new byte[4];
                Buffer.BlockCopy(rev, 0, revBytes, 0, 4);

                byte[] cplBytes = new byte[4];
                if (conv.CplInfo != null)
                {
                    Buffer.BlockCopy(cpl, 0, cplBytes, 0, 4);
                }

                // Lengths are written as byte counts of the UTF-16 encodings, which is what the
                // decoders allocate and copy.
                byte[] swpNameBytes = Encoding.Unicode.GetBytes(swpName[0]);
                int[] swpNamelen = new int[1];
                swpNamelen[0] = swpNameBytes.Length;
                byte[] swpNamelenBytes = new byte[4];
                Buffer.BlockCopy(swpNamelen, 0, swpNamelenBytes, 0, 4);

                byte[] codecNameBytes = Encoding.Unicode.GetBytes(codecName[0]);
                int[] codecNamelen = new int[1];
                codecNamelen[0] = codecNameBytes.Length;
                byte[] codeclenBytes = new byte[4];
                Buffer.BlockCopy(codecNamelen, 0, codeclenBytes, 0, 4);

                // The flag written here is exactly 1 when a cpl is present; the decoders treat any
                // non-zero value as set.
                byte boolbyte = 0;

                if (conv.CplInfo != null)
                {
                    boolbyte = 1;
                }

                convBytesList.Add(boolbyte);

                convBytesList.AddRange(majorBytes);
                convBytesList.AddRange(minorBytes);
                convBytesList.AddRange(revBytes);
                if (boolbyte == 1)
                {
                    convBytesList.AddRange(cplBytes);
                }
                convBytesList.AddRange(swpNamelenBytes);
                convBytesList.AddRange(swpNameBytes);
                convBytesList.AddRange(codeclenBytes);
                convBytesList.AddRange(codecNameBytes);
            }

            return convBytesList.ToArray();
        }
    }
}
