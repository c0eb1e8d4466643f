/*
 * Wraps the session manager's save, export, import, topology, persisted view data and meta info
 * calls for the abstract model. Each QSMResult or QSM_RESULT becomes a QACTRESULT, and a failed
 * one carries a message. Saving goes through the session manager first and only then through the
 * codec plugin host, which writes codec information into the workspace file. The device
 * configuration export collects ACDB file versions, device designer XML built by an adapter, audio
 * sequence info and meta info, assembles them as XmlDocument nodes, and reparses the result into
 * an XDocument before writing it. Meta info edits are pushed back one entry at a time according to
 * each entry's modification status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.Diagnostics.Logging;
using QACT_v3.CodecPluginHost;
using obviro.mm.avt.CodecPluginHost;
using System.Xml.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.DeviceDesignerDataProcessor;
using QACT_v3.QACTController.Adapters;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.MetaInfoDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using ResourcesLibrary;

namespace obviro.mm.avt.QACT.Model
{
    public abstract partial class QACTModel : ICodecPluginDataProcessor
    {
        /// <summary>
        /// Looks up a topology by area and ID. If the lookup fails and the area is QTRANS_AREA or
        /// ITRANS_AREA, it retries once in the other area of that pair, so a topology stored under
        /// the partner area is still found; for example, ID 5 missing from ITRANS_AREA is then read
        /// from QTRANS_AREA. Any other area fails at once. On failure topologyDef is set to null
        /// and the message includes the session manager's log message.
        /// </summary>
        public QACTRESULT GetTopologyDefinition(obviro.mm.avt.UtilityLib.Enums.AREA area, uint topologyID, out ITopologyDefinition topologyDef)
        {
            // Returned as constructed unless one of the failure branches below calls SetResult.
            QACTRESULT qactResult = new QACTRESULT();
            QSMResult result = m_qactSessionManager.GetTopologyDefinition(area, topologyID, out topologyDef);
            if (result.Code != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                if(area == obviro.mm.avt.UtilityLib.Enums.AREA.QTRANS_AREA ||
                    area == obviro.mm.avt.UtilityLib.Enums.AREA.ITRANS_AREA)
                {
                    // The partner area defaults to ITRANS_AREA and is swapped to QTRANS_AREA when
                    // the request was already for ITRANS_AREA.
                    obviro.mm.avt.UtilityLib.Enums.AREA alternateArea = obviro.mm.avt.UtilityLib.Enums.AREA.ITRANS_AREA;
                    if(area == obviro.mm.avt.UtilityLib.Enums.AREA.ITRANS_AREA)
                    {
                        alternateArea = obviro.mm.avt.UtilityLib.Enums.AREA.QTRANS_AREA;
                    }
                    // Reuses the out parameter, so on success the caller receives the definition
                    // from the alternate area without being told an area switch happened.
                    result = m_qactSessionManager.GetTopologyDefinition(alternateArea, topologyID, out topologyDef);
                    if(result.Code != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                    {
                        qactResult.SetResult(obviro.mm.avt.QACT.Controller.RESULT.FAILURE, "Error getting topology definition: " + result.LogMessage);
                        topologyDef = null;
                    }
                }
                else
                {
                    qactResult.SetResult(obviro.mm.avt.QACT.Controller.RESULT.FAILURE, "Error getting topology definition: " + result.LogMessage);
                    topologyDef = null;
                }
            }
            return qactResult;
        }

        /// <summary>
        /// Returns the raw QSMResult rather than a QACTRESULT. GetTopologyDefinitionRtc delivers
        /// the definition as a string, which is parsed into a DOM, and the caller gets that DOM's
        /// root element.
        /// </summary>
        public QSMResult GetTopologyDefinition(uint topologyID, out XmlNode xmlTopologyDef)
        {
            string rawTopologyDef = "";
            QSMResult result = m_qactSessionManager.GetTopologyDefinitionRtc(topologyID, out rawTopologyDef);
            if (result.Code == com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                XmlDocument doc = new XmlDocument();
                // Clearing the resolver keeps LoadXml from fetching external DTDs or entities
                // while it parses the string.
                doc.XmlResolver = null;
                // Malformed text makes LoadXml throw XmlException, and nothing here catches it, so
                // the exception reaches the caller.
                doc.LoadXml(rawTopologyDef);
                xmlTopologyDef = doc.DocumentElement;
            }
            else
            {
                xmlTopologyDef = null;
            }
            return result;
        }

        /// <summary>
        /// Saves the session's files first, then the codec plugin host's workspace file. If the
        /// session manager save fails, the method returns before the codec information is written,
        /// so a failed save never updates the workspace file.
        /// </summary>
        public virtual QACTRESULT SaveFile()
        {
            QACTRESULT qactResult = new QACTRESULT();
            QSMResult result = m_qactSessionManager.SaveFile();
            if (result.Code != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                qactResult.SetResult(obviro.mm.avt.QACT.Controller.RESULT.FAILURE, "Unable to save files! " + result.LogMessage);
                return qactResult;
            }

            // This overload takes no path, so the plugin host writes to whatever workspace
            // location it already holds.
            if(m_codecPluginHost.SaveWorkspaceFile() == false)
            {
                qactResult.SetResult(obviro.mm.avt.QACT.Controller.RESULT.FAILURE, "Unable to Save the Codec Information in Workspace File");
                return qactResult;
            }

            return qactResult;
        }

        /// <summary>
        /// Save-as for a set of modified files. The workspace file path is picked out of the list
        /// first, so that after the session manager save succeeds the codec plugin host can write
        /// its codec information to the same new location. If no entry is flagged as the workspace
        /// file, the path stays empty and the codec step is skipped.
        /// </summary>
        public virtual QACTRESULT SaveFileAs(List<com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.QSMFileTypeInfo> lstModifiedFiles, bool saveAsAligned, List<com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.QSMFileTypeInfo> deletedFileList)
        {
            QACTRESULT qactResult = new QACTRESULT();
            string workspaceFilePath = string.Empty;

            // The loop does not break, so when several entries are flagged as workspace files the
            // last one wins.
            foreach (var fileInfo in lstModifiedFiles)
            {
                if (fileInfo.IsWorkspaceFile == true)
                {
                    workspaceFilePath = fileInfo.FilePath;
                }
            }

            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSMResult result = m_qactSessionManager.SaveFileAs(lstModifiedFiles, saveAsAligned, deletedFileList);
            // After a failed session manager save the codec step is never attempted; the failure
            // text appends the log message directly to the fixed prefix.
            if (result.Code == com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                // Short-circuit evaluation means the plugin host is called only when a workspace
                // path was found.
                if (workspaceFilePath != string.Empty && m_codecPluginHost.SaveWorkspaceFile(workspaceFilePath) == false)
                {
                    qactResult.SetResult(obviro.mm.avt.QACT.Controller.RESULT.FAILURE, "Unable to Save the Codec Information in Workspace File");
                    return qactResult;
                }
                return qactResult;
            }

            qactResult.SetResult(obviro.mm.avt.QACT.Controller.RESULT.FAILURE, "Unable to Save the files." + result.LogMessage);
            return qactResult;
        }

        /// <summary>
        /// Save-as overload that passes false for alignment and null for deleted files. It never
        /// calls the codec plugin host, so codec information is not written to a workspace file
        /// here.
        /// </summary>
        public QACTRESULT SaveFileAs(List<com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.QSMFileTypeInfo> FileTypeList)
        {
            QACTRESULT qactResult = new QACTRESULT();

            QSMResult result = m_qactSessionManager.SaveFileAs(FileTypeList, false, null);
            if (result.Code != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                qactResult.SetResult(obviro.mm.avt.QACT.Controller.RESULT.FAILURE, result.LogMessage);
            }

            return qactResult;
        }

        /// <summary>
        /// warningStr is handed to the session manager as an out argument, so any value the caller
        /// put in it is replaced once that call returns. Exceptions are caught and logged with
        /// their stack trace, and the same text becomes the failure message.
        /// </summary>
        public QACTRESULT IsWarningMessagePresent(WarningType warningType, ref string warningStr)
        {
            QACTRESULT qactResult = new QACTRESULT();
            try
            {
                QSMResult result = m_qactSessionManager.IsWarningMessagePresent(warningType, out warningStr);
                if (result.Code != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                {
                    // A non-success code is reported as UNKOWN with fixed text, and the session
                    // manager's log message is not carried over.
                    qactResult.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, "Unknown error querying waring message!");
                }
            }
            catch (Exception ex)
            {
                string errMsg = "Failed to get warning information.\r\n" + ex.Message + "\r\n" + ex.StackTrace;
                Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, errMsg);

                qactResult.SetResult(RESULT.FAILURE, ERROR_CODE.UNKOWN, errMsg);
            }

            return qactResult;
        }

        /// <summary>
        /// Writes the device configuration export in this order: the ACDB file versions, then
        /// device designer properties, then the sequence info folded into the global properties,
        /// then the meta info tags. It stops early if the file information or the device designer
        /// data cannot be read. The
        /// file is written with the .NET Save call, so an existing file at fileName is overwritten.
        /// </summary>
        public QACTRESULT ExportXMLDeviceConfigurationData(string fileName)
        {
            QACTRESULT qactResult = new QACTRESULT();
            // The document starts with only the declaration, a comment and a bare
            // CALIBERATION_DATA root with a version attribute; the sections are added to that root
            // below.
            XDocument devConfigDataDoc = new XDocument(
                        new XDeclaration("1.0", "utf-8", "yes"),
                        new XComment("Copyright (c) 2015 Talvavan Technologies, Inc.All Rights Reserved.\r\nTalvavan Technologies Proprietary and Confidential."),
                        new XElement("CALIBERATION_DATA",
                        new XAttribute("version", "2")));
            XElement rootEle = devConfigDataDoc.Root;

            // 1. ACDB Files Information
            List<IACDBFileInfo> filesInfo;

            // If the file information query fails, the export ends before anything is written to
            // fileName.
            if (GetACDBFilesInfo(out filesInfo).Result != RESULT.SUCCESS)
            {
                qactResult.SetResult(RESULT.FAILURE, "Could not get the File Information");
                return qactResult;
            }

            // Reuses the section if it exists and otherwise creates it once; every file entry
            // below goes into this single element.
            XElement acdbFileInfo = rootEle.Element("ACDB_FILES_INFO");
            if (null == acdbFileInfo)
            {
                acdbFileInfo = new XElement("ACDB_FILES_INFO");
                rootEle.Add(acdbFileInfo);
            }

            foreach (var info in filesInfo)
            {
                // Entries whose SWP name is exactly "AMDB" are left out. Every other file yields
                // one ACDB_FILE_INFO element carrying its category, SWP name, major, minor and
                // revision numbers and codec name as attributes.
                if (info.VersionInfo.SWPName == "AMDB")
                {
                    continue; //Dont Export AMDB in devcfg, as its not designed to output
                }
                var fileDetails = new XElement("ACDB_FILE_INFO",
                    new XAttribute("category", info.DeviceCategory.ToString()),
                    new XAttribute("SWP", info.VersionInfo.SWPName),
                    new XAttribute("major", info.VersionInfo.Major),
                    new XAttribute("minor", info.VersionInfo.Minor),
                    new XAttribute("revision", info.VersionInfo.Revision),
                    new XAttribute("codec", info.VersionInfo.CodecName));
                acdbFileInfo.Add(fileDetails);
            }

            // This XmlDocument serves only as owner and factory for the imported nodes. It never
            // gets a document element and is never saved itself.
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement deviceConfigEle = xmlDoc.CreateElement("DEVDEG_DATA");

            // 2. Device Designer Data
            XmlNode devDesignerInfo;
            GetDeviceDesignerInfo(out devDesignerInfo);
            // A failed definitions lookup still returns the data section this export reads; only
            // a missing node stops it.
            if (devDesignerInfo == null)
            {
                qactResult.SetResult(RESULT.FAILURE, "Could not get the Device Designer Information");
                return qactResult;
            }

            // A deep ImportNode copies the designer subtree into xmlDoc, because a node owned by
            // another document cannot be appended here. The cast requires DEVICE_PROPERTY_LIST to
            // be an element.
            XmlElement devicePropList = (XmlElement)xmlDoc.ImportNode(devDesignerInfo.SelectSingleNode(
                "DEVDEG_DATA/DEVICE_PROPERTY_LIST"), true);
            // The renaming runs on the imported copy, so the designer node returned by
            // GetDeviceDesignerInfo is left as it was.
            RenameIDToTopologyId(devicePropList);
            deviceConfigEle.AppendChild(devicePropList);
            // Held back rather than appended at once, so the sequence info can be merged into it
            // first.
            XmlNode globalPropList = xmlDoc.ImportNode(devDesignerInfo.SelectSingleNode(
                "DEVDEG_DATA/GLOBAL_PROPERTY_LIST"), true);

            // 3. Sequence Info., exported as HAP DSP config. strings
            XmlNode outputNode;
            // The session manager's result is not checked; outputNode is used directly below.
            m_qactSessionManager.GetAudioSequenceInfo(out outputNode);
            // Each child of the sequence info node is deep-imported and appended after the
            // designer's own global entries.
            foreach (XmlNode childNode in outputNode.ChildNodes)
            {
                globalPropList.AppendChild(xmlDoc.ImportNode(childNode, true));
            }
            // Called after the merge, so the imported sequence entries are part of the list it
            // receives.
            RenameOpenDSPToHapDSP(xmlDoc, globalPropList);
            deviceConfigEle.AppendChild(globalPropList);

            // 4. Metainfo Tags, into a single XmlNode
            XmlNode metaInfoNode = GetMetaInfoInXml(xmlDoc);
            // Meta info becomes the last child of DEVDEG_DATA, after the two property lists.
            deviceConfigEle.AppendChild(metaInfoNode);

            // Parse deviceConfigElement and add it to the root element
            XElement childElement = XElement.Parse(deviceConfigEle.OuterXml);

            rootEle.Add(childElement);
            // Nothing in this method catches exceptions, so a failing import, parse or save
            // reaches the caller instead of becoming a QACTRESULT failure.
            devConfigDataDoc.Save(fileName);
            return qactResult;
        }

        /// <summary>
        /// Hands the whole tuning data export to the session manager. A failed result passes its
        /// log message through. An exception is caught and logged with its message and stack trace,
        /// while the returned failure names only the file.
        /// </summary>
        public QACTRESULT ExportXMLAudioTuningData(string fileName)
        {
            QACTRESULT qactResult = new QACTRESULT();

            try
            {
                QSMResult result = m_qactSessionManager.ExportTuningDataToXML(fileName);
                if (result.Code != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                {
                    qactResult.SetResult(obviro.mm.avt.QACT.Controller.RESULT.FAILURE, result.LogMessage);
                }
            }
            catch (System.Exception ex)
            {
                qactResult.SetResult(obviro.mm.avt.QACT.Controller.RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error while exporting Audio Tuning data to XML file: " + fileName);
                Logger.Instance.LogEx(LogMsgTypes.Error, ModelLogTag, "Error while exporting Audio Tuning data to XML file: " + fileName
                    ,ex.Message + "\r\n" + ex.StackTrace);
            }

            return qactResult;
        }

        /// <summary>
        /// Imports tuning data from fileName through the session manager, branching on the result
        /// Type rather than Code. WARNING maps to SUCCESS_WITH_WARNING with FAILED_TO_IMPORT_ACDB,
        /// ERROR maps to FAILURE, and any other type leaves the result as constructed. Exceptions
        /// are handled as in the export: logged in full and reported with the file name.
        /// </summary>
        public QACTRESULT ImportXMLCalData(string fileName)
        {
            QACTRESULT qactResult = new QACTRESULT();

            try
            {
                QSMResult result = m_qactSessionManager.ImportTuningDataFromXML(fileName);
                if (result.Type == QSMResult.QSM_RESULT_TYPE.WARNING)
                {
                    qactResult.SetResult(obviro.mm.avt.QACT.Controller.RESULT.SUCCESS_WITH_WARNING, ERROR_CODE.FAILED_TO_IMPORT_ACDB, result.LogMessage);
                }
                else if(result.Type == QSMResult.QSM_RESULT_TYPE.ERROR)
                {
                    qactResult.SetResult(obviro.mm.avt.QACT.Controller.RESULT.FAILURE, result.LogMessage);
                }
            }
            catch (System.Exception ex)
            {
                qactResult.SetResult(obviro.mm.avt.QACT.Controller.RESULT.FAILURE, ERROR_CODE.UNKOWN, "Error while importing Audio Tuning data from file: " + fileName);
                Logger.Instance.LogEx(LogMsgTypes.Error, ModelLogTag, "Error while importing Audio Tuning data from file: " + fileName
                    , ex.Message + "\r\n" + ex.StackTrace);
            }

            return qactResult;
        }

        /// <summary>
        /// Reports whether the session manager considers its files modified. doesHeapDataExists is
        /// always false in this implementation, and the method is virtual so a derived model can
        /// report it. A failed query returns FAILURE, with fileIsModified holding whatever the
        /// session manager assigned.
        /// </summary>
        public virtual QACTRESULT IsSessionModified(out bool fileIsModified, out bool doesHeapDataExists)
        {
            QACTRESULT result = new QACTRESULT();
            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSMResult r = m_qactSessionManager.IsFileModified(out fileIsModified);
            doesHeapDataExists = false;
            if (r.Code != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, "Error with file modification status");
            }
            return result;
        }

        /// <summary>
        /// Reads persisted calibration view UI data for a table ID and index set straight from the
        /// session manager into payload. A failure returns the session manager's log message.
        /// </summary>
        public virtual QACTRESULT GetCalViewUIPersistData(uint tblID, Indices allIndices, out byte[] payload, bool printLogs=true)
        {
            QACTRESULT qactResult = new QACTRESULT();

            QSMResult r = m_qactSessionManager.GetCalViewUIPersistData(tblID, allIndices, out payload);
            if (r.Code != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                qactResult.SetResult(RESULT.FAILURE, r.LogMessage);
            }
            return qactResult;
        }

        /// <summary>
        /// Counterpart of GetCalViewUIPersistData: it writes payload back through the session
        /// manager under the same table ID and indices, and reports failure the same way.
        /// </summary>
        public virtual QACTRESULT SetCalViewUIPersistData(uint tblID, Indices allIndices, byte[] payload, bool printLogs=true)
        {
            QACTRESULT qactResult = new QACTRESULT();

            QSMResult r = m_qactSessionManager.SetCalViewUIPersistData(tblID, allIndices, payload);
            if (r.Code != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                qactResult.SetResult(RESULT.FAILURE, r.LogMessage);
            }
            return qactResult;
        }

        /// <summary>
        /// The base model returns false and leaves rest untouched. The method is virtual so a
        /// derived model can supply its own codec plugin setup.
        /// </summary>
        protected virtual bool InitializeCodecPlugin(ref QACTRESULT rest)
        {
            return false;
        }

        /// <summary>
        /// Hands out the session manager's enumerator over all meta info. That call returns a bare
        /// QSM_RESULT rather than a QSMResult, so any non-success code maps to a fixed failure
        /// message.
        /// </summary>
        internal QACTRESULT GetAllMetaInfo(out IEnumerator<MetaInfo> metaInfoEnumerator)
        {
            QACTRESULT qactResult = new QACTRESULT();
            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT qsmResult = m_qactSessionManager.GetAllMetaInfo(out metaInfoEnumerator);
            if (qsmResult != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                qactResult.SetResult(RESULT.FAILURE, "Unable to Get Meta Info from Tables");
            }

            return qactResult;
        }

        /// <summary>
        /// Applies pending meta info edits by status: ADDED entries are added, MODIFIED entries are
        /// set and DELETED entries are deleted, while any other status is skipped. The enumerator
        /// is consumed from its current position and never reset. Processing stops at the first
        /// failing call, and edits applied before it are not reverted here, so the session can be
        /// left partly updated.
        /// </summary>
        internal QACTRESULT SetAllMetaInfo(IEnumerator<MetaInfo> metaInfoEnumerator)
        {
            QACTRESULT qactResult = new QACTRESULT();

            while (metaInfoEnumerator.MoveNext())
            {
                var metaInfo = metaInfoEnumerator.Current;
                if (metaInfo.ModificationStatus.Equals(MetaInfo.MODIFICATION_STATUS.ADDED))
                {
                    if (m_qactSessionManager.AddMetaInfoData(metaInfo) != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                    {
                        // The log entry shows the ID in the converter's string form and the
                        // payload as hyphen-separated hex bytes; for example, bytes 0x01 and 0xA2
                        // print as "01-A2".
                        Logger.Instance.LogEx(LogMsgTypes.Error, ModelLogTag, "Unable to add MetaInfo where ID: " + obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(metaInfo.ID),
                                " Data: " + BitConverter.ToString(metaInfo.Payload));
                        qactResult.SetResult(RESULT.FAILURE, "Unable to Add MetaInfo Data");
                        return qactResult;
                    }
                }
                else if (metaInfo.ModificationStatus.Equals(MetaInfo.MODIFICATION_STATUS.MODIFIED))
                {
                    if (m_qactSessionManager.SetMetaInfoData(metaInfo) != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                    {
                        Logger.Instance.LogEx(LogMsgTypes.Error, ModelLogTag, "Unable to set MetaInfo where ID: " + obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(metaInfo.ID),
                            " Data: " + BitConverter.ToString(metaInfo.Payload));
                        qactResult.SetResult(RESULT.FAILURE, "Unable to Set MetaInfo Data");
                        return qactResult;
                    }
                }
                else if (metaInfo.ModificationStatus.Equals(MetaInfo.MODIFICATION_STATUS.DELETED))
                {
                    if (m_qactSessionManager.DeleteMetaInfoData(metaInfo) != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                    {
                        Logger.Instance.LogEx(LogMsgTypes.Error, ModelLogTag, "Unable to delete MetaInfo where ID: " + obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(metaInfo.ID)
                            , "Data: " + BitConverter.ToString(metaInfo.Payload));
                        qactResult.SetResult(RESULT.FAILURE, "Unable to Delete MetaInfo Data");
                        return qactResult;
                    }
                }
            }

            return qactResult;
        }

        /// <summary>
        /// Builds the device designer XML in two steps: the session manager returns designer data
        /// keyed by ACDB file, and a DeviceDesignerAdapter turns that dictionary into one XmlNode.
        /// devInfo is set to null first, so a caller sees null when the session manager step fails;
        /// the adapter's failure message is passed through unchanged.
        /// </summary>
        internal QACTRESULT GetDeviceDesignerInfo(out XmlNode devInfo)
        {
            QACTRESULT qactResult = new QACTRESULT();
            Dictionary<IACDBFileInfo, DeviceDesignerData> designerData = null;
            devInfo = null;
            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSMResult result = m_qactSessionManager.GetDeviceDesignerData(out designerData);
            if (result.Code != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                qactResult.SetResult(RESULT.FAILURE, result.LogMessage);
                return qactResult;
            }

            DeviceDesignerAdapter adapter = new DeviceDesignerAdapter(designerData);

            result = adapter.GetDeviceDesignerInfo(out devInfo);
            if (result.Code != com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                qactResult.SetResult(RESULT.FAILURE, result.LogMessage);
                return qactResult;
            }

            return qactResult;
        }

        /// <summary>
        /// Exposes the session manager's WHS device designer processor directly. The result is
        /// always a fresh QACTRESULT with no failure set, even when the property is null.
        /// </summary>
        internal QACTRESULT GetWHSDeviceDesignerDataProcessorHandle(out IWHSDeviceDesignerDataProcessor deviceDesignerDataProcessor)
        {
            deviceDesignerDataProcessor = this.m_qactSessionManager.WHSDeviceDesignerDataProcessor;
            return new QACTRESULT();
        }
    }
}
