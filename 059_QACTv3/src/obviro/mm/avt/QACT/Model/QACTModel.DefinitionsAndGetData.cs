using System;
using System.Collections.Generic;
using System.IO;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.Xml;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor;
using System.Xml.XPath;
using System.ComponentModel;
using System.Security.AccessControl;
using obviro.mm.avt.QACT.Controller;


namespace obviro.mm.avt.QACT.Model
{
    public abstract partial class QACTModel : QACT_v3.CodecPluginHost.ICodecPluginDataProcessor
    {
        /// <summary>
        /// Returns true if topology is being used else false
        /// </summary>
        /// <param name="areaType">Area</param>
        /// <param name="topologyId">Topology Id</param>
        /// <param name="isInUse">Boolean indicating if topology is in use</param>
        /// <returns>QACTRESULT indicating success/failure</returns>
        internal QACTRESULT IsTopologyInUse(AREA areaType, uint topologyId, out bool isInUse)
        {
            QACTRESULT result = new QACTRESULT();

            // isInUse is written by the session manager even on failure. Callers should check the
            // result before trusting it.
            QSM_RESULT resultLocal = m_qactSessionManager.IsTopologyInUse(areaType, topologyId, out isInUse);
            if (resultLocal != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, "Unable to get topology in use");
            }

            return result;
        }

        /// <summary>
        /// Gets the model description for the given module id
        /// </summary>
        /// <param name="moduleId">Module Id whose definiton info needs to be returned</param>
        /// <param name="blockInfo">Module Description</param>
        /// <returns>QACTRESULT indicating success/failure</returns>
        public QACTRESULT GetModuleDescriptionFromXml(uint moduleId, out IModuleDescription blockInfo)
        {
            // Stays null when the definitions are unavailable or no Block has this ID. A missing
            // ID is not reported as a failure.
            blockInfo = null;
            QACTRESULT result = new QACTRESULT();

            XmlNode xmlNode;
            QSM_RESULT resultLocal = m_qactSessionManager.GetAllBlockDefinitions(out xmlNode);
            if (resultLocal != QSM_RESULT.SUCCESS )
            {
                result.SetResult(RESULT.FAILURE, "Unable to get Module Definition for Module Id: " + moduleId);
            }

            // The node is searched whenever one was returned, independent of the result code set
            // above.
            if (xmlNode != null)
            {
                // The ID is converted to its string form with ConverterUtils, so it matches how
                // IDs appear in the XML attribute.
                string xPath = ConverterUtils.GetXmlPath("Block", "ID", ConverterUtils.ConvertIDUInt32ToStr(moduleId));
                XmlNode xnBlockInfo = xmlNode.SelectSingleNode(xPath);
                if (xnBlockInfo != null)
                {
                    blockInfo = new BlockInfo(xnBlockInfo);
                }
            }
            return result;
        }

        /// <summary>
        /// Gets a single interface xml
        /// </summary>
        /// <param name="interfaceId">Interface Id</param>
        /// <param name="interfaceDefXmlStr">Interface definition xml</param>
        /// <returns>QACTRESULT indicating success/failure</returns>
        public QACTRESULT GetInterfaceDefinition(uint interfaceId, out string interfaceDefXmlStr )
        {
            QACTRESULT result = new QACTRESULT();

            QSMResult qsmResult = m_qactSessionManager.GetInterfaceDefinition(interfaceId, out interfaceDefXmlStr);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, "Unable to get Interface Definition for PID: " + interfaceId + " " + qsmResult.LogMessage);
            }
            return result;
        }

        /// <summary>
        /// Gets the topology designer version
        /// </summary>
        /// <param name="topologyDesignerVersion"> version of the topology designer</param>
        /// <returns>QACTRESULT indicating success/failure</returns>
        public QACTRESULT GetTopologyDesignerVersion(out uint topologyDesignerVersion)
        {

            QACTRESULT result = new QACTRESULT();
            QSMResult qsmResult = m_qactSessionManager.GetTopologyDesignerVersion(out topologyDesignerVersion);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, "Unable to get the Topology Designer Version due to error =" + qsmResult.LogMessage);
            }

            return result;
        }

        /// <summary>
        /// Gets the list of tables available
        /// </summary>
        /// <param name="tblList">table list</param>
        /// <returns>QACTRESULT indicating success/failure</returns>
        public QACTRESULT GetTableList(out List<CalDataTable> tblList)
        {
            QACTRESULT result = new QACTRESULT();
            QSMResult qsmResult = m_qactSessionManager.GetTableList(out tblList);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, "Unable to get table list! " + qsmResult.LogMessage);
            }

            return result;
        }

        /// <summary>
        /// Gets all table definitions from the session manager. The failure text is shared with
        /// GetTableList.
        /// </summary>
        public QACTRESULT GetTableDefinitions(out List<TableDefinition> lstTableDefs)
        {
            QACTRESULT result = new QACTRESULT();
            QSMResult qsmResult = m_qactSessionManager.GetTableDefinitions(out lstTableDefs);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, "Unable to get table list! " + qsmResult.LogMessage);
            }

            return result;
        }
        /// <summary>
        /// Get devie properties speicific to file type
        /// </summary>
        /// <param name="fileInfo"> file information</param>
        /// <param name="deviceInfo"> devcie properties list</param>
        /// <returns>QACTRESULT indicating success/failure</returns>


        public QACTRESULT GetAllDeviceInfo(QSMFileTypeInfo fileInfo, out List<DeviceProperties> deviceInfo)
        {
            QACTRESULT result = new QACTRESULT();
            QSMResult qsmResult = m_qactSessionManager.GetAllDeviceInfo(fileInfo, out deviceInfo);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, "Unable to get device info list! " + qsmResult.LogMessage);
            }

            return result;
        }

        /// <summary>
        /// Get all devices information
        /// </summary>
        /// <param name="devInfoList">device info list</param>
        /// <returns>QACTRESULT indicating success/failure</returns>
        public QACTRESULT GetAllDeviceInfo(out List<DeviceProperties> devInfoList)
        {
            QACTRESULT result = new QACTRESULT();
            QSMResult qsmResult = m_qactSessionManager.GetAllDeviceInfo(out devInfoList);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, "Unable to get device properties list! " + qsmResult.LogMessage);
            }

            return result;
        }

        /// <summary>
        /// Get all global properties
        /// </summary>
        /// <param name="glbInfoList">global info lift</param>
        /// <returns>QACTRESULT indicating success/failure</returns>
        public QACTRESULT GetAllGlbalProperties(out GlobalPropertyInfo glbInfoList)
        {
            QACTRESULT result = new QACTRESULT();
            QSMResult qsmResult = m_qactSessionManager.GetAllGlbalProperties(out glbInfoList);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, "Unable to get global properties info! " + qsmResult.LogMessage);
            }

            return result;
        }

        /// <summary>
        /// Gets the latest xml definitions
        /// </summary>
        /// <param name="openDSPXmlDefinitions">OpenDSP xml definitions</param>
        /// <returns>QACTRESULT indicating success/failure</returns>
        public QACTRESULT GetLatestXMLDefinitions(out IOpenDSPXmlDefinitions openDSPXmlDefinitions)
        {
            QACTRESULT result = new QACTRESULT();
            QSMResult qsmResult = m_qactSessionManager.GetOpenDSPInfo(out openDSPXmlDefinitions);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, "Unable to get openDSP info! " + qsmResult.LogMessage);
            }

            return result;
        }

        /// <summary>
        /// Gets the topology sequence information in xml format
        /// </summary>
        /// <param name="topologySeqInfoXml">topology sequence info xml</param>
        /// <returns>QACTRESULT indicating success/failure</returns>
        public QACTRESULT GetTopologySequenceInfoXml(out XmlNode topologySeqInfoXml)
        {
            QACTRESULT result = new QACTRESULT();
            QSMResult qsmResult = m_qactSessionManager.GetAudioSequenceInfo(out topologySeqInfoXml);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, "Unable to get topology sequence info! " + qsmResult.LogMessage);
            }


            return result;
        }

        /// <summary>
        /// Imports the workspace
        /// </summary>
        /// <param name="filePath"> file path</param>
        /// <returns>QACTRESULT indicating success/failure</returns>
        public QACTRESULT ImportWorkspace(string filePath)
        {
            QACTRESULT result = new QACTRESULT();
            // GetExtension returns an empty string for a path without an extension, so such a file
            // skips the plugin branch and goes straight to the session import.
            string fileExtension = System.IO.Path.GetExtension(filePath);

            // Exact, case-sensitive match: ".QWSP" is not handed to the codec plugin host. Only
            // .qwsp files are parsed by the plugin host.
            if (fileExtension.Equals(".qwsp"))
            {
                // The plugin host parses the workspace before the session manager imports it. Its
                // own outcome does not affect the returned result.
                m_codecPluginHost.ParseWorkspaceFile(filePath);
            }

            // The session import runs for every extension, .qwsp included.
            QSMResult qsmResult = m_qactSessionManager.ImportWorkspace(filePath);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, "Unable to import workspace file. " + qsmResult.LogMessage);
            }

            return result;
        }

        /// <summary>
        /// Closes the session saves the data
        /// </summary>
        /// <returns>QACTRESULT indicating success/failure</returns>
        public virtual QACTRESULT Close()
        {
            QACTRESULT result = new QACTRESULT();

            // Closing passes true to CloseFile. Any failure text is taken from the session manager
            // log message unchanged.
            QSMResult qsmResult = m_qactSessionManager.CloseFile(true);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, qsmResult.LogMessage);
            }

            return result;
        }

        /// <summary>
        /// Get primary indices list
        /// </summary>
        /// <param name="fileInfo">file info</param>
        /// <param name="tblID">table id</param>
        /// <param name="primaryIndicesList">primary indices list</param>
        /// <returns>QACTRESULT indicating success/failure</returns>
        public QACTRESULT GetPrimaryIndicesList(QSMFileTypeInfo fileInfo, uint tblID, out List<PrimaryIndices> primaryIndicesList)
        {
            QACTRESULT result = new QACTRESULT();
            QSMResult qsmResult = m_qactSessionManager.GetPrimaryIndicesList(fileInfo, tblID, out primaryIndicesList);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, qsmResult.LogMessage);
            }

            return result;
        }


        /// <summary>
        /// Get secondary indics list
        /// </summary>
        /// <param name="tblID">table id</param>
        /// <param name="primeIdx">primary index</param>
        /// <param name="secIdxList">secondary index list</param>
        /// <returns>QACTRESULT indicating success/failure</returns>
        public QACTRESULT GetSecondaryIndicesList(uint tblID, PrimaryIndices primeIdx, out List<SecondaryIndices> secIdxList)
        {
            QACTRESULT result = new QACTRESULT();
            QSMResult qsmResult = m_qactSessionManager.GetSecondaryIndicesList(tblID, primeIdx, out secIdxList);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, qsmResult.LogMessage);
            }

            return result;
        }

        /// <summary>
        /// Reads the payload for one table and a complete set of indices. Failure carries the
        /// session manager log message.
        /// </summary>
        public virtual QACTRESULT GetData(uint tblID, Indices allIndices, out Byte[] payload, bool printLogs = true)
        {
            QACTRESULT result = new QACTRESULT();
            QSMResult qsmResult = m_qactSessionManager.GetData(tblID, allIndices, out payload);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, qsmResult.LogMessage);
            }

            return result;
        }

        /// <summary>
        /// Reads payloads keyed by uint for a table, using indices that exclude the pid.
        /// </summary>
        public virtual QACTRESULT GetModuleData(uint tblID, Indices indicesWithoutPid, out Dictionary<uint, byte[]> payloadMap)
        {
            QACTRESULT result = new QACTRESULT();
            QSMResult qsmResult = m_qactSessionManager.GetModuleData(tblID, indicesWithoutPid, out payloadMap);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, qsmResult.LogMessage);
            }

            return result;
        }

        /// <summary>
        /// Gets AudCal data 
        /// </summary>
        /// <param name="tablID">table Id</param>
        /// <param name="primaryIndices">primary indices</param>
        /// <param name="secondaryIndices">secondary indices</param>
        /// <param name="baCalData">data for that table</param>
        /// <returns>QACTRESULT indicating success/failure</returns>
        public QACTRESULT GetData(uint tablID, PrimaryIndices primaryIndices, SecondaryIndices secondaryIndices, out Byte[] baCalData)
        {
            QACTRESULT result = new QACTRESULT();
            // Null unless the data read succeeds, so early returns hand back no stale payload.
            baCalData = null;

            List<TableDefinition> lstTableDefs;
            QSMResult qsmResult = m_qactSessionManager.GetTableDefinitions(out lstTableDefs);
            if (qsmResult.Code == QSM_RESULT.SUCCESS)
            {
                // The first definition with a matching TableID is used. When no definition
                // matches, the call fails before any merge is tried.
                TableDefinition tableDef = lstTableDefs.Find(delegate(TableDefinition table) { return (table.TableID == tablID); });
                if (tableDef == null)
                {
                    result.SetResult(RESULT.FAILURE, "Error getting table definition: " + tablID);
                    return result;
                }

                Indices indices;
                // The merge follows the table definition's index layout. A failed merge ends the
                // call with a failure and no data.
                if (tableDef.MergePrimaryAndSecondaryToIndices(primaryIndices, secondaryIndices, out indices) == QSM_RESULT.SUCCESS)
                {
                    // Delegates to the virtual overload, so a subclass override of that overload
                    // also serves this path.
                    return GetData(tablID, indices, out baCalData, true);
                }
                else
                {
                    result.SetResult(RESULT.FAILURE, "Error merging primary and secondary indices!");
                    return result;
                }
            }
            else
            {
                result.SetResult(RESULT.FAILURE, "Error getting table definitions! " + qsmResult.LogMessage);
                return result;
            }
        }

        /// <summary>
        /// Gets a true or false value of whether the ACDB supports dynamic module data or not
        /// </summary>
        public QACTRESULT IsWMDBSupport(out bool wmdbSupported)
        {
            // wmdbSupported is only meaningful when the result is a success.
            QACTRESULT result = new QACTRESULT();
            QSMResult qsmResult = m_qactSessionManager.IsWMDBSupported(out wmdbSupported);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, qsmResult.LogMessage);
            }

            return result;
        }

        /// <summary>
        /// Get all Dynamic Module data
        /// </summary>
        public QACTRESULT GetAllDynamicModuleInfo(out Dictionary<Indices, Byte[]> indicesToPayloadMap)
        {

            QACTRESULT result = new QACTRESULT();
            // The map key is the full Indices and the value is the raw payload bytes.
            QSMResult qsmResult = m_qactSessionManager.GetAllWMDBData(out indicesToPayloadMap);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, qsmResult.LogMessage);
            }

            return result;
        }

        /// <summary>
        /// Add a new dynamic module data
        /// </summary>
        public QACTRESULT AddDynamicModuleInfo(Indices indices, Byte[] payload)
        {
            QACTRESULT result = new QACTRESULT();
            // Adds an entry. Whether an existing key is rejected or replaced is decided by the
            // session manager, and is reported only through the result.
            QSMResult qsmResult = m_qactSessionManager.AddWMDBData(indices, payload);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, qsmResult.LogMessage);
            }

            return result;
        }

        /// <summary>
        /// Set new dynamic module data
        /// </summary>
        public QACTRESULT SetDynamicModuleInfo(Indices indices, Byte[] payload)
        {
            QACTRESULT result = new QACTRESULT();
            // Sets the payload for the given indices through the session manager.
            QSMResult qsmResult = m_qactSessionManager.SetWMDBData(indices, payload);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, qsmResult.LogMessage);
            }

            return result;
        }

        /// <summary>
        /// Delete a dynamic module data
        /// </summary>
        public QACTRESULT DeleteDynamicModuleInfo(Indices indices)
        {
            QACTRESULT result = new QACTRESULT();
            // Deletes by indices. A failure, including an absent entry if the session manager
            // reports one, comes back as FAILURE with its log message.
            QSMResult qsmResult = m_qactSessionManager.DeleteWMDBData(indices);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, qsmResult.LogMessage);
            }

            return result;
        }


        /// <summary>
        /// Batch-copy targets for a source in one table. The progress handler is attached only for
        /// the length of the lookup, so progress from this call is forwarded through BatchCopyIndicesGenerationProgressEvent and later
        /// batch-copy runs do not fire it. The list the caller passes in is never read: it is set
        /// to null first and then replaced by the session manager's out value.
        /// </summary>
        public QACTRESULT GetBatchcopyIndices(uint sourceID, uint sourceTableID, bool includeSimilarModules, ref List<BatchCopyIndices> possibleTargetIndices)
        {
            QACTRESULT result = new QACTRESULT();
            possibleTargetIndices = null;

            // Attaching and detaching both go through a new delegate instance. The removal still
            // matches the one attached here, because delegate equality compares target and method,
            // not instance.
            m_qactSessionManager.BatchCopyIndicesGenerationProgressEvent += new QSMDelegateBatchCopyIndicesGenerationProgress(m_qactSessionManager_BatchCopyIndicesGenerationProgressEvent);
            QSMResult qsmResult = m_qactSessionManager.GetPossibleTargetIndices(sourceID, sourceTableID, includeSimilarModules, out possibleTargetIndices);
            // Detaching right after the call keeps repeated lookups from stacking handlers.
            // Without it, each call would forward every progress event once more.
            m_qactSessionManager.BatchCopyIndicesGenerationProgressEvent -= new QSMDelegateBatchCopyIndicesGenerationProgress(m_qactSessionManager_BatchCopyIndicesGenerationProgressEvent);

            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, qsmResult.LogMessage);
            }

            return result;
        }

        /// <summary>
        /// Forwards batch-copy progress to BatchCopyIndicesGenerationProgressEvent. When BatchCopyIndicesGenerationProgressEvent is null the event is dropped, so a lookup
        /// still runs without any listener.
        /// </summary>
        void m_qactSessionManager_BatchCopyIndicesGenerationProgressEvent(BatchCopyProgressEventArgs eventArgs)
        {
            if (BatchCopyIndicesGenerationProgressEvent != null)
            {
                BatchCopyIndicesGenerationProgressEvent(eventArgs);
            }
        }

        /// <summary>
        /// Same as the table-specific overload, but the session manager is asked without a source
        /// table id. The handler attach and detach rules are identical.
        /// </summary>
        public QACTRESULT GetBatchcopyIndices(uint sourceID, bool includeSimilarModules, ref List<BatchCopyIndices> possibleTargetIndices)
        {
            QACTRESULT result = new QACTRESULT();
            // Any list passed in by the caller is discarded; only the session manager's out value
            // is returned.
            possibleTargetIndices = null;

            m_qactSessionManager.BatchCopyIndicesGenerationProgressEvent += new QSMDelegateBatchCopyIndicesGenerationProgress(m_qactSessionManager_BatchCopyIndicesGenerationProgressEvent);
            QSMResult qsmResult = m_qactSessionManager.GetPossibleTargetIndices(sourceID, includeSimilarModules, out possibleTargetIndices);
            m_qactSessionManager.BatchCopyIndicesGenerationProgressEvent -= new QSMDelegateBatchCopyIndicesGenerationProgress(m_qactSessionManager_BatchCopyIndicesGenerationProgressEvent);


            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                result.SetResult(RESULT.FAILURE, qsmResult.LogMessage);
            }

            return result;
        }

    }
}
