/*
 * Loads workspace files, saves them, and answers queries about the ACDB files open in the session.
 * Import parses the workspace XML, hands each DSP section to m_DefinitionsManager, and then asks
 * every ACDB file manager in m_ACDBFileManagerMap to validate its properties. Saving first writes
 * the ACDB files that are flagged or selected. It then rebuilds the workspace XML, and the version
 * number in m_workspaceVersion picks which sections are written and whether the output is plain,
 * zipped or encrypted. The section nodes kept on import (m_ADSPInfoNode, m_OpenCodecDSPInfoNode,
 * m_WHSInfoNode) decide which sections are written back on save, so import must run before a save
 * can reproduce them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.ComponentModel.Composition;

using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.Enums;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.ImageFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;

using ResourcesLibrary;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS
{
    internal partial class WorkspaceFileManager : IWorkspaceFileManager, IDisposable
    {
        #region IWorkspaceFileManager Members

        /// <summary>
        /// Errors are reported through resultQWMdl instead of being thrown. A missing file, an
        /// unparsable document or an exception while processing sections each logs one error and
        /// ends the import.
        /// </summary>
        public void ImportWorkspaceFile(string strQWSPFilePath, ref QSMResult resultQWMdl)
        {
            if (File.Exists(strQWSPFilePath))
            {
                XmlDocument wspXmlDoc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched during Load.
                wspXmlDoc.XmlResolver = null;

                try
                {
                    // First try to load the QWSP file in plain text format
                    wspXmlDoc.Load(strQWSPFilePath);
                }
                catch (Exception)
                {
                    // The second attempt treats the whole file as zipped text read with
                    // Encoding.Default. This matches what SaveWorkspaceFile writes for versions
                    // above 3, so both plain and zipped workspaces can be opened.
                    try
                    {
                        // May be the entire file is Zipped
                        string strQWSPInfo = File.ReadAllText(strQWSPFilePath, Encoding.Default);
                        string strQWSPUnZipped = Utilities.Unzip(strQWSPInfo);
                        wspXmlDoc.LoadXml(strQWSPUnZipped);
                    }
                    catch (Exception)
                    {
                        resultQWMdl.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Unable to parse workspace file: " + strQWSPFilePath);
                        return;
                    }
                }

                try
                {
                    XmlNode rootNode = wspXmlDoc.DocumentElement;

                    if (rootNode != null)
                    {
                        QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
                        // This flag records whether any DSP section imported successfully, and
                        // validation of the ACDB files runs only when it is true. A workspace
                        // where every section failed, or which has no sections, logs its errors
                        // and skips validation.
                        bool atLeastOneRetrieved = false;

                        m_ADSPInfoNode = rootNode.SelectSingleNode("ADSP");

                        //m_ADSPInfoNode would be NULL if workspace version < 7
                        //trying to read "OpenDSP" tag

                        if (m_ADSPInfoNode == null)
                        {
                            // A workspace with no ADSP node but an OpenDSP node still goes through
                            // ImportADSPInfo. Keeping whichever node was found also makes
                            // SaveWorkspaceFile write the ADSP section back.
                            m_ADSPInfoNode = rootNode.SelectSingleNode("OpenDSP");
                        }

                        if (m_ADSPInfoNode != null)
                        {
                            result = m_DefinitionsManager.ImportADSPInfo(m_ADSPInfoNode);

                            if (result != QSM_RESULT.SUCCESS)
                            {
                                resultQWMdl.LogError(result, "Unable to import ADSP information from workspace file.");
                            }
                            else
                            {
                                atLeastOneRetrieved = true;
                            }

                            // The Support flag is set whenever the node exists, even if the import
                            // above failed. The same applies to WDSP and WHS below.
                            m_DefinitionsManager.SupportADSP = true;
                        }

                        // The CodecOpenDSP node is only stored here and never imported.
                        // SaveWorkspaceFile copies it back into the saved file unchanged.
                        m_OpenCodecDSPInfoNode = rootNode.SelectSingleNode("CodecOpenDSP");
                        m_WDSPInfoNode = rootNode.SelectSingleNode("WDSP");

                        if (m_WDSPInfoNode != null)
                        {
                            result = m_DefinitionsManager.ImportWDSPInfo(m_WDSPInfoNode);

                            if (result != QSM_RESULT.SUCCESS)
                            {
                                resultQWMdl.LogError(result, "Unable to import WDSP information frome workspace file.");
                            }
                            else
                            {
                                atLeastOneRetrieved = true;
                            }

                            m_DefinitionsManager.SupportWDSP = true;
                        }

                        m_WHSInfoNode = rootNode.SelectSingleNode("WHS");

                        if (m_WHSInfoNode != null)
                        {
                            result = m_DefinitionsManager.ImportWHSInfo(m_WHSInfoNode);

                            if (result != QSM_RESULT.SUCCESS)
                            {
                                resultQWMdl.LogError(result, "Unable to import WHS information frome workspace file.");
                            }
                            else
                            {
                                atLeastOneRetrieved = true;
                                resultQWMdl.LogSuccess();
                            }

                            m_DefinitionsManager.SupportWHS = true;
                        }

                        // Each DSP type held in m_xDSPNodes is imported through the same call.
                        // Failures are logged per type and do not stop the remaining types.
                        foreach (DSP_TYPE dspType in m_xDSPNodes.Keys)
                        {
                            result = m_DefinitionsManager.ImportxDSPInfo(dspType, m_xDSPNodes[dspType]);

                            if (result != QSM_RESULT.SUCCESS)
                            {
                                resultQWMdl.LogError(result, "Unable to import " + dspType.ToString() + " info from workspace file");
                            }
                            else
                            {
                                atLeastOneRetrieved = true;
                                resultQWMdl.LogSuccess();
                            }
                        }

                        if (atLeastOneRetrieved)
                        {
                            resultQWMdl.LogSuccess("Workspace file imported successfully");

                            //Foreach ACDB file manager, Call validate properties

                            bool flagWAV = false;
                            // Validation runs over every ACDB file manager, and each call writes
                            // into the same resultQWMdl. Because of that, the code checked after
                            // each call reflects the most recent validation.
                            foreach (var kpVal in m_ACDBFileManagerMap)
                            {
                                kpVal.Value.ValidateProperties(ref resultQWMdl);

                                // A manager that reports WARNING_REQUIRE_QWSP_FILE only sets
                                // flagWAV, and the loop continues with the remaining managers. An
                                // error result ends the loop early.
                                if (resultQWMdl.Code == QSM_RESULT.WARNING_REQUIRE_QWSP_FILE)
                                {
                                    flagWAV = true;
                                }
                                else if (resultQWMdl.Type == QSMResult.QSM_RESULT_TYPE.ERROR)
                                {
                                    QSMResult.LogError("Failed to validate ACDB File(s). Aborting File Open operation!!", QSM_RESULT.ERROR_UNKNOWN);
                                    break;
                                }
                            }

                            // m_IsWorkspaceRequired changes only when validation ended without an
                            // error. It becomes true if any manager asked for the workspace, and
                            // false if the final code is SUCCESS. In every other case it keeps its
                            // previous value.
                            if (resultQWMdl.Type != QSMResult.QSM_RESULT_TYPE.ERROR)
                            {
                                if (flagWAV)
                                {
                                    resultQWMdl.LogWarning(QSM_RESULT.WARNING_REQUIRE_QWSP_FILE, "Please open workspace file");
                                    m_IsWorkspaceRequired = true;
                                }
                                else if (resultQWMdl.Code == QSM_RESULT.SUCCESS)
                                    m_IsWorkspaceRequired = false;
                            }
                        }
                    }
                    else
                    {
                        resultQWMdl.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Unable to parse workspace file: " + strQWSPFilePath);
                    }
                }
                catch (Exception)
                {
                    resultQWMdl.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Unable to parse workspace file: " + strQWSPFilePath);
                }
            }
            else
            {
                resultQWMdl.LogError(QSM_RESULT.ERROR_INVALID_FILE_PATH, "Cannot open workspace file: " + strQWSPFilePath);
            }
        }

        /// <summary>
        /// Returns the highest version among the open ACDB files by keeping a running maximum. The
        /// first manager's version seeds it, and a later one replaces it when Compare(current,
        /// next) is below zero. For example, versions 1, 3 and 2 yield 3. An empty map leaves
        /// verInfo null but still logs success.
        /// </summary>
        public QSMResult GetLatestACDBFileVersion(out IACDBVersionInfo verInfo)
        {
            var result = new QSMResult();
            verInfo = null;

            foreach (var fileMgr in m_ACDBFileManagerMap)
            {
                if (verInfo == null)
                {
                    verInfo = fileMgr.Value.FileInfo.VersionInfo;
                }
                else if (verInfo.Compare(verInfo, fileMgr.Value.FileInfo.VersionInfo) < 0)
                {
                    verInfo = fileMgr.Value.FileInfo.VersionInfo;
                }
            }

            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// Returns the version of the first ACDB file whose manager fills devProps for deviceID. A
        /// manager that throws is logged and skipped, so later files are still searched.
        /// </summary>
        public QSMResult GetACDBFileVersionForDeviceID(uint deviceID, out IACDBVersionInfo verInfo)
        {
            var result = new QSMResult();
            DeviceProperties devProps = null;
            verInfo = null;

            foreach (var fileMgr in m_ACDBFileManagerMap)
            {
                try
                {
                    fileMgr.Value.GetDeviceInfo(deviceID, ref devProps);

                    if (devProps != null)
                    {
                        verInfo = fileMgr.Value.FileInfo.VersionInfo;
                        result.LogSuccess();
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // The device ID is formatted as eight uppercase hex digits, so ID 26 appears
                    // as 0x0000001A.
                    var msg = string.Format("Exception while querying  device info for Device ID: 0x{0:X8} from file: {1}\r\n \t{2}", deviceID, fileMgr.Value.FileInfo.FilePath, ex.Message);
                    result.LogError(QSM_RESULT.ERROR_UNKNOWN, msg);
                }
            }

            // Reaching here with devProps still null means no file knew the device, including the
            // case of an empty map. That case gets ERROR_DEVICE_PROPERTY_NOT_FOUND in addition to
            // any exception errors logged in the loop.
            if (devProps == null || result.Code != QSM_RESULT.SUCCESS)
            {
                result.LogError(QSM_RESULT.ERROR_DEVICE_PROPERTY_NOT_FOUND);
            }

            return result;
        }

        /// <summary>
        /// Picks the first ACDB file manager that reports HasGlobalDataAccess and returns its
        /// version. The result is an error when no such file is open.
        /// </summary>
        public QSMResult GetACDBFileVersionForGlobalFile(out IACDBVersionInfo verInfo)
        {
            QSMResult result = new QSMResult();
            verInfo = null;

            foreach (var kpVal in m_ACDBFileManagerMap)
            {
                if (kpVal.Value.HasGlobalDataAccess)
                {
                    verInfo = kpVal.Value.FileInfo.VersionInfo;
                    result.LogSuccess();
                    break;
                }
            }

            if (verInfo == null)
            {
                result.LogError(QSM_RESULT.ERROR_FILE_TYPE_NOT_FOUND, "Unable to find Global file in current session");
            }

            return result;
        }

        /// <summary>
        /// Uses the same search as GetACDBFileVersionForGlobalFile but returns the manager itself.
        /// It returns the first match in map enumeration order.
        /// </summary>
        public QSMResult GetGlobalACDBFileManager(out IACDBFileManager acdbFileManager)
        {
            QSMResult result = new QSMResult();
            acdbFileManager = null;

            foreach (var kpVal in m_ACDBFileManagerMap)
            {
                if (kpVal.Value.HasGlobalDataAccess)
                {
                    acdbFileManager = kpVal.Value;
                    result.LogSuccess();
                    break;
                }
            }

            if (acdbFileManager == null)
            {
                result.LogError(QSM_RESULT.ERROR_FILE_TYPE_NOT_FOUND, "Unable to find Global file in current session");
            }

            return result;
        }

        /// <summary>
        /// Asks each file manager in turn until one returns SUCCESS, and that manager's map is the
        /// one returned. If the map is empty, result stays ERROR_UNKNOWN, and that code is logged
        /// together with the primary indices.
        /// </summary>
        public QSMResult GetVocoderModuleTypeForPrimaryIndices(PrimaryIndices primaryIdx, out Dictionary<uint, VOCODER_MODULE_TYPE_DIRECTION> moduleType)
        {
            moduleType = null;
            var ret = new QSMResult();

            var result = QSM_RESULT.ERROR_UNKNOWN;
            //loop through all files managers till you get module types
            //once module types are found break
            foreach (var fileMgr in m_ACDBFileManagerMap.Values)
            {
                result = fileMgr.GetVocoderModuleMap(primaryIdx, ref moduleType);
                if (result == QSM_RESULT.SUCCESS)
                    break;
            }

            if (result == QSM_RESULT.SUCCESS)
            {
                ret.LogSuccess();
            }
            else
            {
                var msg = string.Format("Could not query vocoder module type for primary indices: {0}", primaryIdx.ToString());
                ret.LogError(result, msg);
            }

            return ret;
        }

        /// <summary>
        /// Saves only the files that need it. Managers that report modification are flagged first,
        /// and then only flagged files are written, unaligned, along with the workspace when there
        /// is one. The image file is written only if that whole step succeeded.
        /// </summary>
        public QSMResult SaveFile()
        {
            //check if ACDB is modified by user
            foreach (var fileMgr in m_ACDBFileManagerMap)
            {
                bool isModified = false;
                fileMgr.Value.IsFileModified(out isModified);
                if (isModified)
                {
                    fileMgr.Value.ShouldSaveFile = true;
                }
            }

            var result = SaveFile(false, true);

            if (_acdbImageFileManager != null)
            {
                if (result.Code == QSM_RESULT.SUCCESS)
                {
                    result = _acdbImageFileManager.SaveCompleteImageFile();
                }
            }

            return result;
        }

        /// <summary>
        /// Writes every ACDB file and the workspace unconditionally, without word alignment, and
        /// does not save the image file.
        /// </summary>
        public QSMResult SaveAllFiles()
        {
            var result = SaveFile(false, false);

            return result;
        }

        /// <summary>
        /// Writes each selected ACDB file and then, if requested, the workspace file. A failure in
        /// one file is logged but does not stop the others. Every ShouldSaveFile flag is cleared at
        /// the end whatever the outcome, so a failed file is not retried by the next selective
        /// save.
        /// </summary>
        private QSMResult SaveFile(bool isWordAligned, bool saveOnlyUpdatedFiles = false, bool saveWorkspaceFile = true)
        {
            QSMResult rv = new QSMResult();
            var isSuccessful = true;

            foreach (var fileMgr in m_ACDBFileManagerMap)
            {
                // A file is written when all files are requested, or when the file is flagged.
                // With saveOnlyUpdatedFiles true, unflagged files are skipped.
                if (!saveOnlyUpdatedFiles || fileMgr.Value.ShouldSaveFile)
                {
                    var result = fileMgr.Value.SaveACDBFile(isWordAligned);
                    if (result == QSM_RESULT.SUCCESS)
                    {
                        rv.LogSuccess();
                    }
                    else
                    {
                        rv.LogError(result, "Failed to Save file :" + fileMgr.Value.FileInfo.FilePath);
                        isSuccessful = false;
                    }
                }
            }

            if (saveWorkspaceFile && IsWorkspaceFile)
            {
                var result = SaveWorkspaceFile(this.m_FilePath);
                if (result.Code == QSM_RESULT.SUCCESS)
                {
                    // The modified flag is cleared only after the workspace write succeeds.
                    m_IsWorkspaceFileModified = false;
                    rv.LogSuccess();
                }
                else
                {
                    rv.LogError(result.Code, "Failed to Save workspace file: " + m_FilePath);
                    isSuccessful = false;
                }
            }

            foreach (var fileMgr in m_ACDBFileManagerMap.Values)
            {
                fileMgr.ShouldSaveFile = false;
            }
            // The last LogSuccess is applied only when no file and no workspace write failed.
            if (isSuccessful)
                rv.LogSuccess();

            return rv;
        }

        /// <summary>
        /// Stores the raw ID and takes the number after the first underscore, or the whole string
        /// when there is no underscore. For example, "WS_7" gives 7 and "12" gives 12. If TryParse
        /// fails, as with "a_b_7", whose remainder is "b_7", the version becomes 0. That pushes
        /// every version-dependent branch in SaveWorkspaceFile down to its oldest format.
        /// </summary>
        public void UpdateWSPVersionID(string versionID)
        {
            m_WspVersionIDStr = versionID;

            if (versionID.Contains('_'))
            {
                UInt32.TryParse(versionID.Substring(versionID.IndexOf('_') + 1), out m_workspaceVersion);
            }
            else
            {
                UInt32.TryParse(versionID, out m_workspaceVersion);
            }

            if (m_DefinitionsManager != null)
            {
                m_DefinitionsManager.SetWorkspaceFileVersion((Int32)m_workspaceVersion);
            }
        }

        /// <summary>
        /// Succeeds only when the workspace version is above 5 and ADSP support was set on import.
        /// A version of 5 or lower logs ERROR_FEATURE_NOT_SUPPORTED. A newer workspace without ADSP
        /// returns the result exactly as constructed.
        /// </summary>
        public QSMResult IsADSP_MDW_Supported()
        {
            var result = new QSMResult();

            if (m_workspaceVersion > 5u)
            {
                if (m_DefinitionsManager.SupportADSP)
                {
                    result.LogSuccess();
                }
            }
            else
            {
                result.LogError(QSM_RESULT.ERROR_FEATURE_NOT_SUPPORTED);
            }

            return result;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the whole workspace XML in memory from current state, with version-gated
        /// sections, and then replaces the file at strFilePath. The version branches are above 5, 4
        /// to 5, and 3 or lower. Each one ends with an empty GUI_Data element.
        /// </summary>
        private QSMResult SaveWorkspaceFile(string strFilePath)
        {
            QSMResult result = new QSMResult();
            XDocument qspXDoc = new XDocument();

            XElement wsDataNode = new XElement("WorkSpace_Data", new XAttribute("WSVersID", m_WspVersionIDStr));
            wsDataNode.SetAttributeValue("ToolPlugin", "QACT"); //Should always be QACT

            //Add ACDB file paths
            XElement acdbPathNode = new XElement("ACDBFile_Paths");
            // Each ACDB path is stored relative to the workspace location. For example, a
            // workspace at C:\w\a.qwsp and a file at C:\w\acdb\x.acdb produce "acdb/x.acdb".
            Uri ws = new Uri(m_FilePath);
            // When an image file manager exists, only the image path is recorded, and the
            // individual ACDB file paths are left out.
            if (_acdbImageFileManager != null)
            {
                Uri imagePath = new Uri(_acdbImageFileManager.ImageFilePath);
                Uri res = ws.MakeRelativeUri(imagePath);
                acdbPathNode.Add(new XElement("ACDBFile_Paths", new XAttribute("path", res.ToString())));
            }
            else
            {
                foreach (var fileMgr in m_ACDBFileManagerMap)
                {
                    Uri acdbFilePath = new Uri(fileMgr.Value.FileInfo.FilePath);
                    Uri res = ws.MakeRelativeUri(acdbFilePath);
                    acdbPathNode.Add(new XElement("ACDBFile_Paths", new XAttribute("path", res.ToString())));
                }
            }
            wsDataNode.Add(acdbPathNode);

            // For version 7 and above, the general definitions from the definitions manager come
            // first, and the DSP sections are added after them.
            if (m_workspaceVersion >= 7u)
            {
                wsDataNode.Add(XElement.Parse(m_DefinitionsManager.GetDefinitionsInfo().OuterXml));
            }
            #region MDW  WSVersion 5onwards
            //Add ADSP,WSP info
            if (m_workspaceVersion > 5u)
            {
                // The ADSP section is rebuilt from the current objects, but only if an ADSP or
                // OpenDSP node was present at import.
                if (m_ADSPInfoNode != null)
                {
                    wsDataNode.Add(XElement.Parse(m_DefinitionsManager.GetADSPInfoFromObjects().OuterXml));
                }

                if (m_OpenCodecDSPInfoNode != null)
                {
                    wsDataNode.Add(XElement.Parse(m_OpenCodecDSPInfoNode.OuterXml));
                }
                XElement wdspDefinitionNode = null;

                // The WDSP section is added only when the definitions manager supplies a node.
                // That node is then extended with the use cases, subgraph types, and device and
                // global property definitions, in that order.
                if (m_DefinitionsManager.GetWDSPDefinitionInfoForQWSP(m_workspaceVersion, out wdspDefinitionNode))
                {
                    wdspDefinitionNode.Add(XElement.Parse(CollectWDSPUseCases().OuterXml));
                    wdspDefinitionNode.Add(XElement.Parse(CollectWDSPSubGraphTypes().OuterXml));
                    wdspDefinitionNode.Add(XElement.Parse(m_DefinitionsManager.WDSPDevPropertiesDef.OuterXml));
                    wdspDefinitionNode.Add(XElement.Parse(m_DefinitionsManager.WDSPGlobalPropertiesDef.OuterXml));
                    wsDataNode.Add(wdspDefinitionNode);
                } 
                if (m_WHSInfoNode != null)
                {
                    XElement whsDefinitionNode = null;
                    if (m_DefinitionsManager.GetWHSDefinitionInfoForQWSP(out whsDefinitionNode))
                    {
                        wsDataNode.Add(whsDefinitionNode);
                    }
                }
                //Added to save xDSP definition info to workspace file
                if (m_workspaceVersion >= 8u)
                {
                    IList<XElement> xDSPDefinitionNode = null;
                    if(m_DefinitionsManager.GetxDSPDefinitionInfoForQWSP(out xDSPDefinitionNode))
                    {
                        foreach(XElement xDSPNode in xDSPDefinitionNode)
                            wsDataNode.Add(xDSPNode);
                    }
                }
                #endregion
                wsDataNode.Add(new XElement("GUI_Data"));

            }
            else if (m_workspaceVersion > 3u)
            {
                // Versions 4 and 5 always write the ADSP info, whether or not an ADSP node was
                // imported. WDSP and WHS are added only for version 5.
                wsDataNode.Add(XElement.Parse(m_DefinitionsManager.GetADSPInfo().OuterXml));

                if (m_OpenCodecDSPInfoNode != null)
                {
                    wsDataNode.Add(XElement.Parse(m_OpenCodecDSPInfoNode.OuterXml));
                }

                if (m_workspaceVersion > 4u)
                {
                    XElement wdspDefinitionNode = null;
                    if (m_DefinitionsManager.GetWDSPDefinitionInfoForQWSP(m_workspaceVersion, out wdspDefinitionNode))
                    {
                        wdspDefinitionNode.Add(XElement.Parse(CollectWDSPUseCases().OuterXml));
                        wdspDefinitionNode.Add(XElement.Parse(CollectWDSPSubGraphTypes().OuterXml));
                        wdspDefinitionNode.Add(XElement.Parse(m_DefinitionsManager.WDSPDevPropertiesDef.OuterXml));
                        wdspDefinitionNode.Add(XElement.Parse(m_DefinitionsManager.WDSPGlobalPropertiesDef.OuterXml));
                        wsDataNode.Add(wdspDefinitionNode);
                    }

                    if (m_WHSInfoNode != null)
                    {
                        XElement whsDefinitionNode = null;
                        if (m_DefinitionsManager.GetWHSDefinitionInfoForQWSP(out whsDefinitionNode))
                        {
                            wsDataNode.Add(whsDefinitionNode);
                        }
                    }
                }
                wsDataNode.Add(new XElement("GUI_Data"));
            }
            else
            {
                // Versions 3 and below write only the OpenDSP form of the ADSP info, and only when
                // an ADSP or OpenDSP node was imported.
                if (m_ADSPInfoNode != null)
                {
                    wsDataNode.Add(XElement.Parse(m_DefinitionsManager.GetOpenDSPInfo().OuterXml));
                }
                wsDataNode.Add(new XElement("GUI_Data"));
            }
            qspXDoc.Add(wsDataNode);

            // The root has no parent when it is added, so the document holds this same element
            // instead of a copy. Whatever SaveUIPersistData adds to it is therefore saved too.
            SaveUIPersistData(wsDataNode);

            try
            {
                if (File.Exists(strFilePath))
                {
                    // The existing file is deleted before the new content is written.
                    File.Delete(strFilePath);
                }

                if (m_workspaceVersion > 3u)
                {
                    // The zipped text is written as raw Encoding.Default bytes with no length
                    // prefix. That is the same form the import's unzip fallback reads back.
                    string QWSPInfo = Utilities.Zip(qspXDoc.ToString());
                    string PathOutput = strFilePath;
                    // Version 7 and above writes the zipped bytes to a temporary file first.
                    // EncryptFile then produces the real file at strFilePath using m_wspPassword.
                    if (m_workspaceVersion >= 7u)
                        PathOutput = System.IO.Path.GetTempFileName();

                    using (var fileStream = new FileStream(PathOutput, FileMode.Create))
                    using (var binaryWriter = new BinaryWriter(fileStream))
                    {
                        binaryWriter.Write(Encoding.Default.GetBytes(QWSPInfo));
                        binaryWriter.Flush();
                    }

                    if (m_workspaceVersion >= 7u)
                    {
                        bool bEncryptionStatus = false;
                        bEncryptionStatus = Utilities.EncryptFile(PathOutput, strFilePath, m_wspPassword);

                        if (bEncryptionStatus == true)
                        {
                            result.LogSuccess("Workspace file encrypted successfully!");
                            // The temporary file is deleted only when encryption reports success.
                            File.Delete(PathOutput);       //Removes temporary file.
                        }
                    }
                }
                else
                {
                    // Versions 3 and below are saved as indented plain XML without an XML
                    // declaration.
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.OmitXmlDeclaration = true;
                    settings.Indent = true;
                    using (XmlWriter writer = XmlWriter.Create(strFilePath, settings))
                    {
                        qspXDoc.Save(writer);
                    }
                }
                result.LogSuccess();
            }
            catch (Exception ex)
            {
                // Any exception while deleting, writing or encrypting is reported as
                // ERROR_ACCESS_DENIED, together with the exception message and stack trace.
                result.LogError(QSM_RESULT.ERROR_ACCESS_DENIED, "Could not save file.", ex.Message, ex.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Returns list of all opened ACDB etc files in the current session
        /// </summary>
        /// <param name="ACDBFileInfoList"></param>
        /// <returns></returns>
        public QSMResult GetACDBFilesInfo(out List<IACDBFileInfo> ACDBFileInfoList)
        {
            // The list is always created, so callers get an empty list rather than null when no
            // files are open.
            ACDBFileInfoList = new List<IACDBFileInfo>();

            foreach (var obj in m_ACDBFileManagerMap)
            {
                ACDBFileInfoList.Add(obj.Value.FileInfo);
            }
            return new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, "");
        }

        public QSMResult RemoveACDBFilesInfo(IACDBFileManager acdbFM)
        {
            
            // The loop breaks right after the removal, so the enumerator never advances over the
            // modified map. Only the first entry holding acdbFM is removed, and success is
            // returned even if nothing matched.
            foreach (var obj in m_ACDBFileManagerMap)
            {
                if (obj.Value == acdbFM)
                {
                    m_ACDBFileManagerMap.Remove(obj.Key);
                    break;
                }
            }
            return new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, "");
        }
        /// <summary>
        /// Lists the open ACDB files, followed by the workspace path when there is one. With no
        /// files open, it returns an error and an empty list, not null.
        /// </summary>
        public QSMResult GetFileList(out List<QSMFileTypeInfo> FileTypeList)
        {
            var result = new QSMResult();
            FileTypeList = null;
            FileTypeList = new List<QSMFileTypeInfo>();
            if (m_ACDBFileManagerMap == null || m_ACDBFileManagerMap.Count == 0)
            {
                result.LogError(QSM_RESULT.ERROR_INVALID_SESSION_STATE, "No ACDB/QWSP file opened");
                return result;
            }

            foreach (var item in m_ACDBFileManagerMap.Values)
            {
                FileTypeList.Add(new QSMFileTypeInfo(item.FileInfo));
            }

            if (IsWorkspaceFile)
            {
                FileTypeList.Add(new QSMFileTypeInfo(m_FilePath));
            }

            result.LogSuccess();
            return result;
        }
        public QSMResult GetOpenedFilesList(out List<QSMFileTypeInfo> FileTypeList)
        {
            var result = new QSMResult();
            FileTypeList = null;
            FileTypeList = new List<QSMFileTypeInfo>();
            if (m_ACDBFileManagerMap == null || m_ACDBFileManagerMap.Count == 0)
            {
                result.LogError(QSM_RESULT.ERROR_INVALID_SESSION_STATE, "No ACDB/QWSP file opened");
                return result;
            }

            // With an image file manager, the image file alone stands for all ACDB files, using ID
            // 0. The workspace follows it, and the per-file entries are skipped.
            if (_acdbImageFileManager != null)
            {
                FileTypeList.Add(new QSMFileTypeInfo(0UL, _acdbImageFileManager.ImageFilePath));

                if (IsWorkspaceFile)
                {
                    FileTypeList.Add(new QSMFileTypeInfo(m_FilePath));
                }

                result.LogSuccess();
                return result;
            }

            foreach (var fm in m_ACDBFileManagerMap.Values)
            {
                FileTypeList.Add(new QSMFileTypeInfo(fm.FileInfo));
            }

            if (IsWorkspaceFile)
            {
                FileTypeList.Add(new QSMFileTypeInfo(m_FilePath));
            }

            result.LogSuccess();
            return result;
        }
        /// <summary>
        /// Checks every target directory first and fails on the first one that is missing. It then
        /// retargets each matching ACDB file manager, or records the new workspace path, and saves.
        /// Files listed in deletedFileList are removed from the session before any of this.
        /// </summary>
        public QSMResult SaveFileAs(List<QSMFileTypeInfo> FileTypeList, bool isWordAligned, List<QSMFileTypeInfo> deletedFileList)
        {
            var result = new QSMResult();
            bool IsAnyWspModified = false;

            //remove files which are not updated
            if (deletedFileList != null)
            {
                // Keys are collected first and removed afterwards, so the map is not changed while
                // it is being enumerated. For each deleted entry, only the first manager with the
                // same file type is removed.
                List<uint> removeFilemanagers = new List<uint>();
                foreach (QSMFileTypeInfo DelFileType in deletedFileList)
                {
                    foreach (var fm in m_ACDBFileManagerMap)
                    {
                        if (DelFileType.FileType == fm.Value.FileInfo.FileType)
                        {
                            uint fmKey = fm.Key;
                            removeFilemanagers.Add(fmKey);
                            break;
                        }
                    }
                }

                foreach (var fmKey in removeFilemanagers)
                {
                    m_ACDBFileManagerMap.Remove(fmKey);
                }
            }

            foreach (var item in FileTypeList)
            {
                var saveFilePath = Path.GetDirectoryName(item.FilePath);

                if (!Directory.Exists(saveFilePath))
                {
                    var msg = string.Format("Cannot proceed with SaveAs operation. Directory does not exists: {0}", saveFilePath);
                    result.LogError(QSM_RESULT.ERROR_INVALID_FILE_PATH, msg);
                    return result;
                }

                if (item.IsWorkspaceFile)
                {
                    // A workspace entry only records its new path and marks the workspace for
                    // saving, so no ACDB manager is looked up for it.
                    this.FilePath = item.FilePath;
                    IsAnyWspModified = true;
                    continue;
                }

                // With an image file manager, ACDB entries are not matched to individual managers,
                // because the image path is handled after the loop.
                if (_acdbImageFileManager != null)
                    continue;

                bool isFileFound = false;
                foreach (var fileMgr in m_ACDBFileManagerMap.Values)
                {
                    // A match requires both the file type and the device category to agree. Any
                    // unmatched entry aborts the operation, but managers already retargeted in
                    // this loop keep their new paths.
                    if (fileMgr.FileInfo.FileType == item.FileType && fileMgr.FileInfo.DeviceCategory == item.DeviceCategory)
                    {
                        isFileFound = true;
                        fileMgr.SetFilePath(item.FilePath);

                        //Need to save all file even before modification from certain operations like Save & Remove Module
                        //which should also require Save as like function for new files(dereferenced data)

                        fileMgr.ShouldSaveFile = true;
                        break;
                    }
                }

                if (!isFileFound)
                {
                    var errorMsg = string.Format("Cannot proceed with SaveAs operation. Unable to find unique file ID: {0} with FileName: {1}", item.FileID, item.FileName);
                    result.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, errorMsg);
                    return result;
                }
            }

            if (_acdbImageFileManager == null)
            {
                // Without an image file, only the flagged managers are written, which are the ones
                // retargeted above. The workspace is written only when a workspace entry was in
                // the list.
                return SaveFile(isWordAligned, true, IsAnyWspModified);
            }

            var acdbFile = FileTypeList.FirstOrDefault((item) => { return !item.IsWorkspaceFile; });
            // The image path is changed only when the list holds exactly two entries, one of them
            // a workspace entry, and a non-workspace entry is present.
            if (IsAnyWspModified && (FileTypeList.Count == 2) && (acdbFile != null))
            {
                _acdbImageFileManager.SetImageFilePath(acdbFile.FilePath);
            }

            // In image mode every ACDB file is written. The complete image file is saved
            // afterwards, and only if that write succeeded.
            result = SaveFile(isWordAligned, false, IsAnyWspModified);

            if (result.Code != QSM_RESULT.SUCCESS)
                return result;

            return _acdbImageFileManager.SaveCompleteImageFile();
        }

        // Function added to update Global data (VFSID) to filemanager for bulk set. 
        internal QSMResult UpdateVfsidGlbData(XmlNode prptyNode, GlobalPropertyInfo globalPrpties)
        {
            // Collects one VFSID entry from each child element of prptyNode and sets the whole
            // list on globalPrpties in a single call.
            QSMResult result = new QSMResult();
            VfsidGlobalConfigDataList vfsidGloblData = new VfsidGlobalConfigDataList();

            uint vfsid = 0;
            string savedFilename;
            byte[] vfsidFilename = null;
            VfsidGlobalConfigData vfsidData;

            foreach (XmlNode n in prptyNode)
            {
                // Each child is cast to XmlElement. Children missing either the ID or the name
                // attribute are skipped.
                if (((XmlElement)n).HasAttribute("ID") && ((XmlElement)n).HasAttribute("name"))
                {
                    vfsid = ConverterUtils.ConvertIDStrToUInt32(n.Attributes["ID"].Value);
                    savedFilename = n.Attributes["name"].Value;
                    // The file name is stored as UTF-16 little-endian bytes, so "ab" becomes the
                    // four bytes 61 00 62 00.
                    vfsidFilename = Encoding.Unicode.GetBytes(savedFilename);

                    vfsidData = new VfsidGlobalConfigData(vfsid, vfsidFilename);
                    vfsidGloblData.Add(vfsidData);
                }
            }

            //Once all the data has been collected, finally set the data to filemanagers
            globalPrpties.SetPropertyData(77516u, vfsidGloblData);

            // SUCCESS is set without looking at the outcome of the SetPropertyData call. A node
            // with no qualifying children sets an empty list.
            result.Code = QSM_RESULT.SUCCESS;
            return result;
        }

        #endregion


    }
}
