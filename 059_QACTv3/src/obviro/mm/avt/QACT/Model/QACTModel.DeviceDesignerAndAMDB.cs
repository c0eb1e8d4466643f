/*
 * Forwards device-designer, AMDB, processor-ID, WDSP and module-definition requests from the model
 * to the session manager (m_qactSessionManager), and for device edits also to the codec plugin
 * host. Most methods call one session-manager method and map a non-SUCCESS code to RESULT.FAILURE
 * carrying its log message; otherwise they return a fresh QACTRESULT unchanged.
 * SetDeviceDesignerInfo is the main path: it reads the current device-designer data, has a
 * DeviceDesignerAdapter compare it with the incoming XML, and then applies global properties,
 * device ID renames, deletions, additions, info edits and topology edits in that order. Private
 * XML helpers rename topology ID attributes and elements and build a meta-info table node. An
 * event handler answers the session manager's request for codec table definitions by loading them
 * from the codec plugin host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Collections;
using System.IO;
using System.Reflection;

using QACTDLLNameSpace = com.obviro.mm.avt.qact;
using ACDBDataProcessorNameSpace = com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

using QACTSessionManagerNameSpace = com.obviro.mm.avt.qact.QACTSessionManagerNS;
using ACDBFileManagerNameSpace = com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

using ResourcesLibrary;
using CodecPluginHostClass = obviro.mm.avt.CodecPluginHost;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.DeviceDesignerDataProcessor;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using QACT_v3.QACTController.Adapters;
using QACT_v3.CodecPluginHost;

namespace obviro.mm.avt.QACT.Model
{
    using Controller;

    public abstract partial class QACTModel : ICodecPluginDataProcessor
    {
        #region Device Designer Data Processor

        /// <summary>
        /// Applies a device-designer edit described by devInfo, with session-manager changes
        /// mirrored into the codec plugin host. Any session-manager failure returns at once,
        /// leaving the earlier steps applied. A codec-plugin failure during delete, add or edit
        /// records FAILURE and moves on to the next device. Later passes still run, so the method
        /// can end with some devices applied and a failed result.
        /// </summary>
        internal QACTRESULT SetDeviceDesignerInfo(System.Xml.XmlNode devInfo)
        {
            QACTRESULT res = new QACTRESULT();

            Dictionary<ACDBFileManagerNameSpace.IACDBFileInfo, DeviceDesignerData> acdbFileInfoBasedDevDesignerData = null;
            // The current designer data, keyed by ACDB file info, is the baseline the adapter
            // compares devInfo against.
            QACTSessionManagerNameSpace.QSMResult sessMngrRes = m_qactSessionManager.GetDeviceDesignerData(out acdbFileInfoBasedDevDesignerData);
            if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, sessMngrRes.LogMessage);
                return res;
            }
            DeviceDesignerAdapter devDesAdapter = new DeviceDesignerAdapter(acdbFileInfoBasedDevDesignerData);

            Dictionary<EDITTYPE, List<ACDBDataProcessorNameSpace.DeviceProperties>> editDeviceWise = null;
            List<ModifiedDeviceInfo> modifiedDeviceInfo = null;
            // The adapter groups the requested changes by EDITTYPE and lists ID renames
            // separately. Its code is stored into sessMngrRes.Code, so the old log message is
            // stale, and fixed text is reported instead.
            sessMngrRes.Code = devDesAdapter.GetModifiedDevices(devInfo, out editDeviceWise, out modifiedDeviceInfo);
            if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, "Error getting modified device list");
                return res;
            }

            //Do the GlobalProperty Change
            ACDBDataProcessorNameSpace.GlobalPropertyInfo globalPropertyInfo = null;
            Dictionary<ACDBDataProcessorNameSpace.AppTypeInfo, ACDBDataProcessorNameSpace.AppTypeInfo> appTypeChanges = null;
            // The global property step is optional: if the adapter does not return SUCCESS, the
            // step is skipped and the method carries on without failing.
            sessMngrRes.Code = devDesAdapter.GetGlobalPropertyInfo(devInfo, out globalPropertyInfo, out appTypeChanges);
            if (sessMngrRes.Code == QSM_RESULT.SUCCESS)
            {
                // With no app-type changes the single-argument overload is used; otherwise the
                // old-to-new app type mapping is passed as well.
                if (appTypeChanges.Count == 0)
                {
                    sessMngrRes = m_qactSessionManager.SetGlobalProperty(globalPropertyInfo);
                }
                else
                {
                    sessMngrRes = m_qactSessionManager.SetGlobalProperty(globalPropertyInfo, appTypeChanges);
                }

                if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
                {
                    res.SetResult(RESULT.FAILURE, sessMngrRes.LogMessage);
                    return res;
                }
            }

            //Change the Device Ids
            foreach (ModifiedDeviceInfo mDevInfo in modifiedDeviceInfo)
            {
                //Change the AudIo Device IDs
                sessMngrRes = m_qactSessionManager.EditDeviceID(mDevInfo.oldDeviceID, mDevInfo.newDeviceID);
                // ID renames run before the delete, add and edit passes. The session manager is
                // updated first and the codec plugin second, and a failure in either stops the
                // method with earlier renames already applied.
                if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
                {
                    res.SetResult(RESULT.FAILURE, sessMngrRes.LogMessage);
                    return res;
                }
                if (!m_codecPluginHost.EditDeviceId(mDevInfo.oldDeviceID, mDevInfo.newDeviceID))
                {
                    res.SetResult(RESULT.FAILURE, "Unable to Update Device ID Change in CodecPlugin");
                    return res;
                }
            }

            //Do the Device Removal
            List<ACDBDataProcessorNameSpace.DeviceProperties> devProps = null;
            // Each EDITTYPE group is processed only when the adapter produced that key; a missing
            // key means no edits of that kind.
            if (editDeviceWise.ContainsKey(EDITTYPE.DELETE))
            {
                devProps = editDeviceWise[EDITTYPE.DELETE];
                for (Int32 index = 0; index < devProps.Count; index++)
                {
                    // A session-manager delete failure aborts before the codec plugin is asked, so
                    // the two stay consistent for that device.
                    sessMngrRes = m_qactSessionManager.DeleteDevice(devProps[index].DeviceId);
                    if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
                    {
                        res.SetResult(RESULT.FAILURE, sessMngrRes.LogMessage);
                        return res;
                    }

                    //call Codec plugin
                    if (!m_codecPluginHost.DeleteDevice(devProps[index].DeviceId))
                    {
                        // The failure stays recorded in res because later steps only ever set
                        // FAILURE. For example, a failed plugin delete followed by successful adds
                        // still returns FAILURE with this message.
                        res.SetResult(RESULT.FAILURE, "Unable to Delete Device Information from CodecPlugin");
                        continue;
                    }
                }
            }

            //do the device Addition
            if (editDeviceWise.ContainsKey(EDITTYPE.ADD))
            {
                devProps = editDeviceWise[EDITTYPE.ADD];
                for (Int32 index = 0; index < devProps.Count; index++)
                {
                    // The device ID is passed separately along with the full properties that the
                    // adapter built from devInfo.
                    sessMngrRes = m_qactSessionManager.AddDevice(devProps[index].DeviceId, devProps[index]);
                    if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
                    {
                        res.SetResult(RESULT.FAILURE, sessMngrRes.LogMessage);
                        return res;
                    }

                    //call Codec Plugin
                    if (!m_codecPluginHost.AddDevice(devProps[index]))
                    {
                        // As with deletion, the device stays added in the session manager even
                        // though the plugin rejected it.
                        res.SetResult(RESULT.FAILURE, "Unable to add Device Information to CodecPlugin");
                        continue;
                    }
                }
            }

            //Do Device info Change
            if (editDeviceWise.ContainsKey(EDITTYPE.EDIT))
            {
                devProps = editDeviceWise[EDITTYPE.EDIT];
                for (Int32 index = 0; index < devProps.Count; index++)
                {
                    // Replaces the session manager's stored info for an existing device ID with
                    // the edited properties.
                    sessMngrRes = m_qactSessionManager.SetDeviceInfo(devProps[index].DeviceId, devProps[index]);
                    if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
                    {
                        res.SetResult(RESULT.FAILURE, sessMngrRes.LogMessage);
                        return res;
                    }

                    //Call Codec Plugin
                    if (!m_codecPluginHost.SetDeviceInfo(devProps[index]))
                    {
                        res.SetResult(RESULT.FAILURE, "Unable to Update Device Information to CodecPlugin");
                        continue;
                    }
                }
            }

            //Do Device Topology
            if (editDeviceWise.ContainsKey(EDITTYPE.TOPOLOGY_EDIT))
            {
                // Topology edits go only to the session manager; the codec plugin host is not
                // called in this pass.
                devProps = editDeviceWise[EDITTYPE.TOPOLOGY_EDIT];
                for (Int32 index = 0; index < devProps.Count; index++)
                {
                    sessMngrRes = m_qactSessionManager.EditDeviceTopology(devProps[index].DeviceId, devProps[index]);
                    if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
                    {
                        res.SetResult(RESULT.FAILURE, sessMngrRes.LogMessage);
                        return res;
                    }
                }
            }
            // Reaching here means every session-manager step succeeded. res is still default
            // unless a codec-plugin step recorded a failure, in which case it holds the message of
            // the last one.
            return res;
        }

        /// <summary>
        /// Passes both the old and new module lists so the session manager can work out what
        /// changed in the global table.
        /// </summary>
        internal QACTRESULT SetGlobalTblData(List<IModuleDefinition> oldModuleList, List<IModuleDefinition> newModuleList)
        {
            var result = new QACTRESULT();
            var sessMngrRes = m_qactSessionManager.SetGlobalTblData(oldModuleList, newModuleList);
            if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, sessMngrRes.LogMessage);
                return result;
            }

            return result;
        }

        #endregion Device Designer Data Processor

        #region IAMDBDataProcessor Methods

        /// <summary>
        /// The session manager fills data, passed by ref, with the QC AMDB module content.
        /// </summary>
        internal QACTRESULT GetAMDB_QCModuleContent(ref byte[] data)
        {
            QACTRESULT res = new QACTRESULT();
            QACTSessionManagerNameSpace.QSMResult sessMngrRes = m_qactSessionManager.GetQCAMDBData(ref data);
            if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, sessMngrRes.LogMessage);
                return res;
            }
            return res;
        }

        /// <summary>
        /// Fills data with the custom AMDB module content of the current session.
        /// </summary>
        internal QACTRESULT GetAMDB_CustomModuleContent(ref byte[] data)
        {
            QACTRESULT res = new QACTRESULT();
            QACTSessionManagerNameSpace.QSMResult sessMngrRes = m_qactSessionManager.GetCustomAMDBData(ref data);
            if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, sessMngrRes.LogMessage);
                return res;
            }
            return res;
        }

        /// <summary>
        /// Same as the overload above, but reads the custom AMDB content from filePath instead of
        /// the current session.
        /// </summary>
        internal QACTRESULT GetAMDB_CustomModuleContent(String filePath, ref byte[] data)
        {
            QACTRESULT res = new QACTRESULT();
            QACTSessionManagerNameSpace.QSMResult sessMngrRes = m_qactSessionManager.GetCustomAMDBData(filePath, ref data);
            if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, sessMngrRes.LogMessage);
                return res;
            }
            return res;
        }

        /// <summary>
        /// Hands the given QC AMDB bytes to the session manager, which stores them.
        /// </summary>
        internal QACTRESULT SetAMDB_QCModuleContent(byte[] data)
        {
            QACTRESULT res = new QACTRESULT();

            QACTSessionManagerNameSpace.QSMResult sessMngrRes = m_qactSessionManager.SetQCAMDBData(data);


            if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, sessMngrRes.LogMessage);
                return res;
            }

            return res;
        }

        /// <summary>
        /// Hands the given custom AMDB bytes to the session manager, which stores them.
        /// </summary>
        internal QACTRESULT SetAMDB_CustomModuleContent(byte[] data)
        {
            QACTRESULT res = new QACTRESULT();

            QACTSessionManagerNameSpace.QSMResult sessMngrRes = m_qactSessionManager.SetCustomAMDBData(data);
            if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, sessMngrRes.LogMessage);
                return res;
            }

            return res;
        }

        #endregion IAMDBDataProcessor Methods

        #region IACDBDataProcessor methods

        /// <summary>
        /// isSupported comes straight from the session manager's out parameter; the result only
        /// reports whether the query itself succeeded.
        /// </summary>
        public QACTRESULT ProcIDSupported(out bool isSupported)
        {
            QACTRESULT res = new QACTRESULT();
            QACTSessionManagerNameSpace.QSMResult sessMngrRes = m_qactSessionManager.ProcIDSupported(out isSupported);
            if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, sessMngrRes.LogMessage);
                return res;
            }
            return res;
        }

        /// <summary>
        /// map receives the processor ID definitions, keyed by numeric ID with a string per entry.
        /// </summary>
        public QACTRESULT GetProcIDList(out Dictionary<UInt32, String> map)
        {
            QACTRESULT res = new QACTRESULT();
            QACTSessionManagerNameSpace.QSMResult sessMngrRes = m_qactSessionManager.GetProcIDDefinitions(out map);
            if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, sessMngrRes.LogMessage);
                return res;
            }
            return res;
        }

        /// <summary>
        /// Saving is done wholly by the session manager's SaveFileAs, given fileTypeInfo with false
        /// and null as its other two arguments.
        /// </summary>
        internal QACTRESULT SaveAMDBFile(List<byte> QCcontent, List<byte> CustomContent, List<QACTSessionManagerNameSpace.ACDBFileManagerNS.QSMFileTypeInfo> fileTypeInfo)
        {
            QACTRESULT res = new QACTRESULT();
            QACTSessionManagerNameSpace.QSMResult sessMngrRes = m_qactSessionManager.SaveFileAs(fileTypeInfo, false, null);
            if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, sessMngrRes.LogMessage);
                return res;
            }
            return res;
        }

        #endregion IACDBDataProcessor methods

        #region AMDB DataProcessor methods

        /// <summary>
        /// Both XML nodes come from the session manager for the given ACDB file; they are out
        /// parameters, so callers get whatever it assigned even on failure.
        /// </summary>
        internal QACTRESULT GetDSPModuleDesignerInfo(QACTSessionManagerNameSpace.ACDBFileManagerNS.IACDBFileInfo acdbFileInfo, out XmlNode dspDesignerVersionInfoNode, out XmlNode dspDesignerInfoNode)
        {
            QACTRESULT res = new QACTRESULT();
            dspDesignerInfoNode = null;
            QACTSessionManagerNameSpace.QSMResult sessMngrRes = m_qactSessionManager.GetDSPModuleDesignerInfo(acdbFileInfo, out dspDesignerVersionInfoNode, out dspDesignerInfoNode);
            if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, sessMngrRes.LogMessage);
                return res;
            }
            return res;
        }

        /// <summary>
        /// amdbSupported is set by the session manager; the result only reflects whether the query
        /// succeeded.
        /// </summary>
        internal QACTRESULT IsAMDBSupport(out bool amdbSupported)
        {
            QACTRESULT res = new QACTRESULT();
            QACTSessionManagerNameSpace.QSMResult sessMngrRes = m_qactSessionManager.IsAMDBSupported(out amdbSupported);
            if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, sessMngrRes.LogMessage);
                return res;
            }
            return res;
        }

        /// <summary>
        /// moduleUsageinfo is passed by ref so the session manager can fill or replace the caller's
        /// list with usage strings for moduleID.
        /// </summary>
        internal QACTRESULT GetModuleUsageInfo(UInt32 moduleID, ref List<string> moduleUsageinfo)
        {
            QACTRESULT res = new QACTRESULT();

            QACTSessionManagerNameSpace.QSMResult sessMngrRes = m_qactSessionManager.GetModuleUsageInfo(moduleID, ref moduleUsageinfo);
            if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, sessMngrRes.LogMessage);
                return res;
            }
            return res;
        }

        /// <summary>
        /// Overload that narrows the usage lookup to one processor ID.
        /// </summary>
        internal QACTRESULT GetModuleUsageInfo(UInt32 moduleID,UInt32 procID , ref List<string> moduleUsageinfo)
        {
            QACTRESULT res = new QACTRESULT();

            QACTSessionManagerNameSpace.QSMResult sessMngrRes = m_qactSessionManager.GetModuleUsageInfo(moduleID, procID, ref moduleUsageinfo);
            if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, sessMngrRes.LogMessage);
                return res;
            }
            return res;
        }

        /// <summary>
        /// Recursively walks every element below rootNode. An element's ID attribute is renamed to
        /// Topology_ID when its own name or its parent's name contains "topology", ignoring case.
        /// For example &lt;Topology ID="7"&gt;&lt;Module ID="3"/&gt;&lt;/Topology&gt; becomes
        /// Topology_ID on both, but a grandchild of Topology keeps ID.
        /// </summary>
        private void RenameIDToTopologyId(XmlElement rootNode)
        {
            if (rootNode.HasAttribute("ID"))
            {
                if (rootNode.Name.ToLower().Contains("topology") || (rootNode.ParentNode != null && rootNode.ParentNode.Name.ToLower().Contains("topology")))
                {
                    // The value is copied before RemoveAttribute, because it is read from the
                    // attribute being removed.
                    rootNode.SetAttribute("Topology_ID", rootNode.Attributes["ID"].Value);
                    rootNode.RemoveAttribute("ID");
                }
            }
            // Non-element children such as text or comments are skipped, since only elements can
            // carry attributes to rename.
            foreach (XmlNode node in rootNode.ChildNodes)
            {
                XmlElement childElement = node as XmlElement;
                if (childElement != null)
                {
                    RenameIDToTopologyId(childElement);
                }
            }
        }

        /// <summary>
        /// Replaces the direct children of rootNode named AudCoppTop, AudPoppTop, AfeTop or LsmTop
        /// with HAP_* elements that keep their attributes and content. Deeper descendants are not
        /// examined.
        /// </summary>
        private void RenameOpenDSPToHapDSP(XmlDocument xmlDoc, XmlNode rootNode)
        {
            //Get all the nodes
            List<XmlNode> childNodes = new List<XmlNode>();
            String nodeName;
            foreach(XmlNode node in rootNode.ChildNodes)
            {
                nodeName = node.Name;
                if (nodeName == "AudCoppTop" || nodeName == "AudPoppTop" || nodeName == "AfeTop" || nodeName == "LsmTop")
                {
                    // Matches are collected first because ReplaceChild during the foreach over
                    // ChildNodes would change the collection being enumerated.
                    childNodes.Add(node);
                }
            }

            //Now rename the nodes
            foreach (XmlNode node in childNodes)
            {
                nodeName = node.Name;
                String newName = String.Empty;
                if (nodeName == "AudCoppTop")
                {
                    newName = "HAP_AUDIO_COPP_TOP_INFO";
                }
                else if (nodeName == "AudPoppTop")
                {
                    newName = "HAP_AUDIO_POPP_TOP_INFO";
                }
                else if (nodeName == "AfeTop")
                {
                    newName = "HAP_AFE_TOP_INFO";
                }
                else if (nodeName == "LsmTop")
                {
                    newName = "HAP_LSM_TOP_INFO";
                }

                // xmlDoc must be the document that owns rootNode, otherwise ReplaceChild rejects a
                // node created in another document.
                XmlElement newNode = xmlDoc.CreateElement(newName);
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    newNode.SetAttribute(attribute.Name, attribute.Value);
                }
                // Copying InnerXml re-parses the old node's children into the new element, so
                // descendants keep their names and attributes.
                newNode.InnerXml = node.InnerXml;
                //Do the Replacement
                rootNode.ReplaceChild(newNode, node);
            }
        }

        /// <summary>
        /// Builds a detached METAINFOTBL element with one metaData child per meta-info entry. Each
        /// child holds the ID converted to a string as key and the payload bytes as a hex string;
        /// the caller must append the returned node itself.
        /// </summary>
        private XmlNode GetMetaInfoInXml(XmlDocument xmlDoc)
        {
            IEnumerator<QACTSessionManagerNameSpace.QSM_Interfaces.MetaInfoDataProcessor.MetaInfo> en;
            GetAllMetaInfo(out en);

            XmlElement mirNode = xmlDoc.CreateElement("METAINFOTBL");
            while (en.MoveNext())
            {
                XmlElement metaInfoNode = xmlDoc.CreateElement("metaData");
                metaInfoNode.SetAttribute("key", obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(en.Current.ID));
                metaInfoNode.SetAttribute("payload", obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertBytesToHexString(en.Current.Payload));
                mirNode.AppendChild(metaInfoNode);
            }
            return mirNode;
        }

        #endregion AMDB DataProcessor methods

        #region Disabled Module processor

        /// <summary>
        /// Dlist receives the disabled module IDs from the session manager.
        /// </summary>
        internal QACTRESULT GetDisabledModuleContent(out System.Collections.Generic.List<UInt32> Dlist)
        {
            QACTRESULT res = new QACTRESULT();
            Dlist = null;
            QACTSessionManagerNameSpace.QSMResult sessMngrRes = m_qactSessionManager.GetDisabledModuleContent(out Dlist);
            if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, sessMngrRes.LogMessage);
                return res;
            }

            return res;
        }

        #endregion Disabled Module processor

        #region wSADLD Properties Information

        /// <summary>
        /// The four maps come from a single session-manager call; they are nulled first so they
        /// have a defined value before the call.
        /// </summary>
        internal QACTRESULT GetWdspPropertiesInfo(out Dictionary<uint, String> wdspDev_ID_name, out Dictionary<uint, byte[]> wdspDev_ID_ucSgtInfo, out Dictionary<uint, String> wdspUsecase_ID_Name, out Dictionary<uint, String> wdspSgt_ID_Name)
        {
            QACTRESULT res = new QACTRESULT();
            wdspDev_ID_name = null;
            wdspDev_ID_ucSgtInfo = null;
            wdspUsecase_ID_Name = null;
            wdspSgt_ID_Name = null;
            QACTSessionManagerNameSpace.QSMResult sessMngrRes = m_qactSessionManager.GetAllWdspConfiguratorData(out wdspDev_ID_name, out wdspDev_ID_ucSgtInfo, out wdspUsecase_ID_Name, out wdspSgt_ID_Name);
            if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, sessMngrRes.LogMessage);
                return res;
            }
            return res;
        }

        /// <summary>
        /// This session-manager call returns a bare QSM_RESULT with no log message, so a fixed
        /// message is reported. wdspDev_ID_changed is passed through unchanged.
        /// </summary>
        internal QACTRESULT SetWdspPropertiesInfo(Dictionary<uint, String> wdspDev_ID_name, Dictionary<uint, byte[]> wdspDev_ID_ucSgtInfo, Dictionary<uint, String> wdspUsecase_ID_Name, Dictionary<uint, String> wdspSgt_ID_Name, Dictionary<uint, uint> wdspDev_ID_changed)
        {
            QACTRESULT res = new QACTRESULT();
            QSM_RESULT qsmRes = m_qactSessionManager.SetAllWdspConfiguratorData(wdspDev_ID_name, wdspDev_ID_ucSgtInfo, wdspUsecase_ID_Name, wdspSgt_ID_Name, wdspDev_ID_changed);
            if(qsmRes != QSM_RESULT.SUCCESS)
            {
                res.SetResult(RESULT.FAILURE, "Failed to set WDSP Device Configurations.");
                return res;
            }
            return res;
        }
        #endregion wSADLD Properties Information

        #region ACDB File Manager methods

        /// <summary>
        /// No failure path: the result is always default, and res is whatever the session manager
        /// reports.
        /// </summary>
        public QACTRESULT IsOnlyAMDBFileLoaded(out bool res)
        {
            QACTRESULT result = new QACTRESULT();
            res = m_qactSessionManager.IsOnlyAMDBFileLoaded();
            return result;
        }

        /// <summary>
        /// Turns a text log of sent and received packets into an RTC bin file through the WHS
        /// simulation plugin, which replays the log into its communication logger and copies the
        /// recording to binFileName.
        /// </summary>
        public QACTRESULT GenerateRtcBinFile(string logFileName, string binFileName)
        {
            QACTRESULT result = new QACTRESULT();
            global::obviro.mm.avt.QACT.ConnectionManager.CPResult cpResult =
                global::obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin.WHSConnectionPluginSim.GenerateRtcBinFile(logFileName, binFileName);
            // Only an ERROR result type becomes FAILURE; any other CPResult type leaves the
            // default result.
            if (cpResult.Type == global::obviro.mm.avt.QACT.ConnectionManager.CPResult.CP_RESULT_TYPE.ERROR)
            {
                result.SetResult(RESULT.FAILURE, cpResult.Description);
            }
            return result;
        }

        #endregion ACDB File Manager methods

        /// <summary>
        /// Handles the session manager's request for a codec's table definitions. The codec plugin
        /// host loads them without initializing the plugin, and the first TABLE_LIST element
        /// anywhere in the returned XML is selected. If there is none, CDSPTableDefinition is left
        /// unset.
        /// </summary>
        private void m_qactSessionManager_OnCDSPTableDefRequired(QACTSessionManagerNameSpace.OFCDSPDefinitionRequiredEventArgs eventArgs)
        {
            string codecName = eventArgs.CodecName;
            XmlNode definitionsList = CodecPluginHostClass.QACTCodecPluginHost.GetCodecTableXmlDefinitionsWithoutInitializing(codecName);
            XmlNode codecDefs = definitionsList.SelectSingleNode("//TABLE_LIST");
            if (codecDefs == null)
            {
                return;
            }

            eventArgs.CDSPTableDefinition = new ACDBFileManagerNameSpace.TableDefinitions(codecDefs);
        }

        #region ADSP/MDSP Module Database

        /// <summary>
        /// Unlike most methods here, this one queries the module-discovery processor and sets an
        /// explicit SUCCESS message as well as the failure one. topNameMap maps topology IDs to
        /// names for the given module.
        /// </summary>
        internal QACTRESULT GetADSPTopologiesInfo(uint moduleId, out Dictionary<uint, string> topNameMap)
        {
            var result = new QACTRESULT();
            var sessMngrRes = m_qactSessionManager.ModuleDiscoveryDataProcessorHandle.GetADSPTopologiesInfo(moduleId, out topNameMap);
            if (sessMngrRes.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, "Failed to adsp topologies from session");
            }
            else
            {
                result.SetResult(RESULT.SUCCESS, "Got adsp topologies from current session");
            }
            return result;
        }

        #endregion

        /// <summary>
        /// ADSP, GDSP, MDSP and SDSP definitions come from the session manager; every other DSP
        /// type is served by the codec plugin host. Both branches assign moduleDefinitions, and
        /// either kind of failure gives the same message.
        /// </summary>
        internal QACTRESULT GetModuleDefinitionFromSession(DSP_TYPE dspType, out IList<IModuleDefinition> moduleDefinitions)
        {
            bool ret = false;
            switch (dspType)
            {
                case DSP_TYPE.ADSP:
                case DSP_TYPE.GDSP:
                case DSP_TYPE.MDSP:
                case DSP_TYPE.SDSP:
                    var sessMngrRes = m_qactSessionManager.GetDefinitionsFromSession(dspType, out moduleDefinitions);
                    if (sessMngrRes.Code == QSM_RESULT.SUCCESS)
                    {
                        ret = true;
                    }
                    break;

                default:
                    ret = m_codecPluginHost.GetDefinitionsFromSession(dspType, out moduleDefinitions);
                    break;
            }

            var res = new QACTRESULT();
            if (!ret)
            {
                res.SetResult(RESULT.FAILURE, "Cannot get module definitions from ACDB. Please make sure imported xml file(s) is supported for opened ACDB.");
                return res;
            }

            res.SetResult(RESULT.SUCCESS, "Got definitions from current session");
            return res;
        }
    }
}
