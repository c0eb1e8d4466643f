namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    #region Using directives

    using System;
using System.Collections.Generic;
using System.Xml;
using System.Collections;
using System.Data.OleDb;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
    using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
    using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using global::obviro.mm.avt.UtilityLib.ConverterUtility;
using global::obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using global::obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using global::obviro.mm.avt.UtilityLib;
using System.ComponentModel.Composition;
using global::obviro.mm.avt.Diagnostics.Logging;
using global::obviro.mm.avt.UtilityLib.Enums;
#if IS_FOR64
using Microsoft.Win32;
#endif
	#endregion

    /// <summary>
    /// This interface provides all the services of the session manager to the other ACDB modules.
    /// </summary>
    internal partial class QACTSessionManager : IQACTSessionManager, IAMDBDataProcessor, IDefinitionsProvider, IACDBDataProcessor, IACDBDataValidator, ICodecDataProcessor, IWHSDataProcessor, IWHSDeviceDesignerDataProcessor, IDeviceDesignerDataProcessor, IBatchcopyDataProcessor, IOpenDSPDataProcessor, IConversionWizardDataProcessor, IDiffMergeDataProcessor, IMetaInfoDataProcessor,ISystemDefaultDataProcessor,IModuleDiscoveryDataProcessor, IDisposable
	{
        #region private methods
        private XmlElement ParseAudTopSequenceInfoToXml(System.Xml.XmlDocument xmlDoc, obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSTopoSeqWithProcIDInfo avcsTopSeqInfo, String avcsTopType)
        {

            XmlNode topologiesList;
            XmlNode blocksList;

            m_definitionsManager.GetAllTopologiesDefinitions(out topologiesList);
            m_definitionsManager.GetAllBlockDefinitions(out blocksList);

            XmlElement XmlAvcsTopologiesInfo, XmlAvcsTopology, XmlAvcsTopoModInfo;
            string topologyId, version, topologyConfig, topologyName, path;
            XmlNode node;

            string moduleId, instanceId, procId, moduleName;

            try
            {

                XmlAvcsTopologiesInfo = xmlDoc.CreateElement(avcsTopType);

                foreach (obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSTopoDefStructureWithProcID avcsTopoDef in avcsTopSeqInfo.pTopDefs)
                {
                    topologyId = ConverterUtils.ConvertIDUInt32ToStr(avcsTopoDef.TopID);
                    version = ConverterUtils.ConvertIDUInt32ToStr(avcsTopoDef.Version);
                    topologyConfig = ConverterUtils.ConvertIDUInt32ToStr(avcsTopoDef.Topo_config);

                    topologyName = "";
                    node = null;
                    path = ConverterUtils.GetXmlPath("TOPOLOGY", "ID", topologyId);
                    node = topologiesList.SelectSingleNode(path);
                    if (node == null)
                        topologyName = "UnknownTopology_" + topologyId;
                    else
                        topologyName = node.Attributes["name"].Value;

                    //Create topology node
                    XmlAvcsTopology = xmlDoc.CreateElement("TOPOLOGY");
                    XmlAvcsTopology.SetAttribute("name", topologyName);
                    XmlAvcsTopology.SetAttribute("ID", topologyId);
                    XmlAvcsTopology.SetAttribute("Topo_config", topologyConfig);
                    XmlAvcsTopology.SetAttribute("Version", version);

                    foreach (obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSModuleProcIDInfo avcsModInfo in avcsTopoDef.ModInfoList)
                    {
                        moduleId = ConverterUtils.ConvertIDUInt32ToStr(avcsModInfo.ModID);
                        instanceId = ConverterUtils.ConvertIDUInt16ToStr(avcsModInfo.InstanceID);
                        procId = ConverterUtils.ConvertIDUInt16ToStr(avcsModInfo.ProcID);

                        moduleName = "";
                        node = null;
                        path = ConverterUtils.GetXmlPath("Block", "ID", moduleId);
                        node = blocksList.SelectSingleNode(path);
                        if (node == null)
                            moduleName = "UnknownModule_" + moduleId;
                        else
                            moduleName = node.Attributes["name"].Value;

                        //Create module node
                        XmlAvcsTopoModInfo = xmlDoc.CreateElement("Block");
                        XmlAvcsTopoModInfo.SetAttribute("ID", moduleId);
                        XmlAvcsTopoModInfo.SetAttribute("name", moduleName);
                        XmlAvcsTopoModInfo.SetAttribute("instance_id", instanceId);
                        XmlAvcsTopoModInfo.SetAttribute("procID", procId);
                        XmlAvcsTopology.AppendChild(XmlAvcsTopoModInfo);
                    }
                    XmlAvcsTopologiesInfo.AppendChild(XmlAvcsTopology);
                }
                return XmlAvcsTopologiesInfo;
            }
            catch (Exception e)
            {
                String error = "AVCS topology sequence global property (" + avcsTopType + ") contains wrong data.";
                QSMResult.LogException(error, e.Message + "\r\n" + e.StackTrace, QSM_RESULT.ERROR_UNKNOWN);
                throw new Exception(error + e.Message);
            }
        }

        private Boolean IsAVCSTopologySupported()
        {
            XmlNode globalPropsList;

            m_definitionsManager.GetGlobalPropertiesDefinition(out globalPropsList);

            return ((globalPropsList.SelectSingleNode("ACDB_GBL_PROPID_AVS_TOPO_INFO") != null) ? true : false);
        }

        private Boolean IsPervocoderDynamicTablePresent()
        {
           List<TableDefinition> tableDefinitions;
            QSM_RESULT res = m_definitionsManager.GetAllTableDefinitions(out tableDefinitions);

            if (res == QSM_RESULT.SUCCESS)
            {
                foreach (TableDefinition tableDef in tableDefinitions)
                {
                    if (tableDef.TableID == 23u || tableDef.TableID == 46u)
                    {
                        return true;
                    }
                }
                return false;
            }

            return false;
        }

        private Boolean IsOpenDSPLsmSupported()
        {
            XmlNode globalPropsList;

            m_definitionsManager.GetGlobalPropertiesDefinition(out globalPropsList);

            return ((globalPropsList.SelectSingleNode("OPENDSP_LSM_TOP_INFO") != null) ? true : false);
        }

        private int GetParamDesignerVers()
        {
            return m_definitionsManager.ParamDesignerVers;
        }

        private int GetWorkspaceFileVers()
        {
            return m_definitionsManager.WorkspaceFileVers;
        }

        private static int GetBitPositionByAreaType(global::obviro.mm.avt.UtilityLib.Enums.AREA areaType)
        {
            switch (areaType)
            {
                case global::obviro.mm.avt.UtilityLib.Enums.AREA.AUDIO:
                case global::obviro.mm.avt.UtilityLib.Enums.AREA.LISTEN:
                case global::obviro.mm.avt.UtilityLib.Enums.AREA.TALK:
                case global::obviro.mm.avt.UtilityLib.Enums.AREA.VOCPROC:
                    return 0;
                case global::obviro.mm.avt.UtilityLib.Enums.AREA.VOICE_COPP_TX:
                case global::obviro.mm.avt.UtilityLib.Enums.AREA.VOICE_COPP_RX:
                    return 1;
                case global::obviro.mm.avt.UtilityLib.Enums.AREA.AVS:
                    return 2;
                case global::obviro.mm.avt.UtilityLib.Enums.AREA.LISTEN_TOPOLOGY:
                case global::obviro.mm.avt.UtilityLib.Enums.AREA.TALK_TOPOLOGY:
                    return 3;
                default:
                    return -1;
            }
        }
         #endregion
        #region ITopologyDefinitionsManager methods
        public QSMResult SetTopologyDefinitions(Dictionary<ACTION_TYPE, IList<ITopologyDefinition>> actionTypeToTopologiesListMap, out Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, Boolean>> resultSummary)
        {
            QSMResult res = new QSMResult();
            resultSummary = new Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>>();

            //Adding topology which is currently not used in any area
            ACTION_TYPE actionType = ACTION_TYPE.ADD;

            if (actionTypeToTopologiesListMap.ContainsKey(actionType))
            {
                if (!resultSummary.ContainsKey(actionType))
                {
                    resultSummary.Add(actionType, new Dictionary<ITopologyDefinition, bool>());
                }

                IList<ITopologyDefinition> topologiesToAdd = actionTypeToTopologiesListMap[actionType];

                foreach (ITopologyDefinition topToAdd in topologiesToAdd)
                {
                    // 1. delete if exist.
                    res = DeleteTopology(topToAdd);

                    if (res.Code != QSM_RESULT.SUCCESS)
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, _OPENDSP_LOG, "Error deleting topology: " + topToAdd.TopologyName);
                        return res;
                    }

                    // 2. add topology to data base.
                    res = UpdateTopologyDefinition(actionType, topToAdd);

                    if (res.Code != QSM_RESULT.SUCCESS)
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, _OPENDSP_LOG, "Error delete topology " + topToAdd.TopologyName + " Error: " + res.Code);
                        resultSummary[actionType].Add(topToAdd, false);
                        return res;
                    }

                    resultSummary[actionType].Add(topToAdd, true);
                }
            }

            //Updating topologies which can be in use
            actionType = ACTION_TYPE.UPDATE;

            if (actionTypeToTopologiesListMap.ContainsKey(actionType))
            {
                if (!resultSummary.ContainsKey(actionType))
                {
                    resultSummary.Add(actionType, new Dictionary<ITopologyDefinition, bool>());
                }

                IList<ITopologyDefinition> topologiesToUpdate = actionTypeToTopologiesListMap[actionType];
                AreaDefinitions areasDefinitions;

                this.GetAllAreaDefinitions(out areasDefinitions);

                foreach (ITopologyDefinition topToUpdate in topologiesToUpdate)
                {
                    List<global::obviro.mm.avt.UtilityLib.Enums.AREA> searchResult = new List<global::obviro.mm.avt.UtilityLib.Enums.AREA>();

                    foreach (AreaDefinition areaDef in areasDefinitions)
                    {
                        List<ITopologyDefinition> topologyDefList = areaDef.TopologyDefList;
                        ITopologyDefinition selectedTop = topologyDefList.Find(x => x.TopologyID == topToUpdate.TopologyID);

                        if (selectedTop != null)
                        {
                            searchResult.Add(areaDef.AreaType);
                        }
                    }

                    bool isTopologyInUse = false;

                    foreach (global::obviro.mm.avt.UtilityLib.Enums.AREA areaType in searchResult)
                    {
                        this.IsTopologyInUse(areaType, topToUpdate.TopologyID, out isTopologyInUse);

                        if (isTopologyInUse)
                        {
                            break;
                        }
                    }

                    if (isTopologyInUse)
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, _OPENDSP_LOG, "Error updating topology " + topToUpdate.TopologyName + " Error: topology is in use!");
                        res.LogError(QSM_RESULT.ERROR_TOPOLOGY_IN_USE);
                        return res;
                    }

                    // 1. update topology sequence.
                    res = this.UpdateTopologySequence(topToUpdate);

                    if (res.Code != QSM_RESULT.SUCCESS)
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, _OPENDSP_LOG, "Error updating topology sequence: " + topToUpdate.TopologyName);
                        return res;
                    }

                    // 2. update topology.
                    res = UpdateTopologyDefinition(actionType, topToUpdate);

                    if (res.Code != QSM_RESULT.SUCCESS)
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, _OPENDSP_LOG, "Error updating topology " + topToUpdate.TopologyName + " Error: " + res.Code);
                        resultSummary[actionType].Add(topToUpdate, false);
                        return res;
                    }

                    resultSummary[actionType].Add(topToUpdate, true);
                }
            }

            //Deleting topology which is currently not used in any area
            actionType = ACTION_TYPE.DELETE;

            if (actionTypeToTopologiesListMap.ContainsKey(actionType))
            {
                if (!resultSummary.ContainsKey(actionType))
                {
                    resultSummary.Add(actionType, new Dictionary<ITopologyDefinition, bool>());
                }

                IList<ITopologyDefinition> topologiesToDelete = actionTypeToTopologiesListMap[actionType];

                foreach (ITopologyDefinition topToDelete in topologiesToDelete)
                {
                    res = UpdateTopologyDefinition(actionType, topToDelete);

                    if (res.Code != QSM_RESULT.SUCCESS)
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, _OPENDSP_LOG, "Error adding topology " + topToDelete.TopologyName + " Error: " + res.Code);
                        resultSummary[actionType].Add(topToDelete, false);
                        return res;
                    }

                    resultSummary[actionType].Add(topToDelete, true);
                }
            }

            res.LogSuccess();

            return res;
        }

        public QSMResult SetTopologyUIInfo(uint topologyId, global::obviro.mm.avt.UtilityLib.TopologyDefinitionNS.ITopologyUIInfo topologyUIInfo)
        {
            QSMResult res = new QSMResult();
            res.LogSuccess();
            return res;
        }

        #endregion
        #region ITopologyPropertyManager methods

        public QSMResult SetAreaDefinitions(Dictionary<global::obviro.mm.avt.UtilityLib.Enums.AREA, Dictionary<ACTION_TYPE, IList<ITopologyDefinition>>> actionTypeToAreaListMap, out Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, Boolean>> resultSummary)
        {
            QSMResult res = new QSMResult();
            resultSummary = new Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>>();

            //Adding topology which is currently not used in the area
            ACTION_TYPE actionType = ACTION_TYPE.ADD;

            foreach (global::obviro.mm.avt.UtilityLib.Enums.AREA areaType in actionTypeToAreaListMap.Keys)
            {
                Dictionary<ACTION_TYPE, IList<ITopologyDefinition>> actionTypeToTopologiesMap = actionTypeToAreaListMap[areaType];

                if (actionTypeToTopologiesMap.ContainsKey(actionType))
                {
                    if (!resultSummary.ContainsKey(actionType))
                    {
                        resultSummary.Add(actionType, new Dictionary<ITopologyDefinition, bool>());
                    }

                    IList<ITopologyDefinition> topologies = actionTypeToTopologiesMap[actionType];

                    foreach (ITopologyDefinition topToAdd in topologies)
                    {
                        // 1. Delete calibration data for the topology that should be added to the area.
                        res = this.DeleteCalibrationData(areaType, topToAdd);

                        if (res.Code != QSM_RESULT.SUCCESS)
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, _OPENDSP_LOG, "Error deleting topology: " + topToAdd.TopologyName + " for area: " + areaType + " Error: " + res.Code);
                            return res;
                        }

                        // 2. add topology to data base.
                        res = this.UpdateAreaInTopologySequence(areaType, actionType, topToAdd);

                        if (res.Code != QSM_RESULT.SUCCESS)
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, _OPENDSP_LOG, "Error updating topology sequence: " + topToAdd.TopologyName);
                            return res;
                        }

                        res = this.UpdateAreaDefinition(areaType, actionType, topToAdd);

                        if (res.Code != QSM_RESULT.SUCCESS)
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, _OPENDSP_LOG, "Error deleting topology " + topToAdd.TopologyName + " in area: " + areaType + " Error: " + res.Code);
                            resultSummary[actionType][topToAdd] = false;
                            return res;
                        }

                        resultSummary[actionType][topToAdd] = true;
                    }
                }
            }

            //Deleting topology which is currently not used in the area
            actionType = ACTION_TYPE.DELETE;

            foreach (global::obviro.mm.avt.UtilityLib.Enums.AREA areaType in actionTypeToAreaListMap.Keys)
            {
                Dictionary<ACTION_TYPE, IList<ITopologyDefinition>> actionTypeToTopologiesMap = actionTypeToAreaListMap[areaType];

                if (actionTypeToTopologiesMap.ContainsKey(actionType))
                {
                    if (!resultSummary.ContainsKey(actionType))
                    {
                        resultSummary.Add(actionType, new Dictionary<ITopologyDefinition, bool>());
                    }

                    IList<ITopologyDefinition> topologies = actionTypeToTopologiesMap[actionType];

                    foreach (ITopologyDefinition topToDelete in topologies)
                    {
                       res = this.UpdateAreaInTopologySequence(areaType, actionType, topToDelete);

                        if (res.Code != QSM_RESULT.SUCCESS)
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, _OPENDSP_LOG, "Error updating topology sequence: " + topToDelete.TopologyName);
                            return res;
                        }

                       res = this.UpdateAreaDefinition(areaType, actionType, topToDelete);

                        if (res.Code != QSM_RESULT.SUCCESS)
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, _OPENDSP_LOG, "Error deleting topology " + topToDelete.TopologyName + " in area: " + areaType + " Error: " + res.Code);
                            resultSummary[actionType][topToDelete] = false;
                            return res;
                        }

                        resultSummary[actionType][topToDelete] = true;
                    }
                }
            }

            //Updating topology which can be in use
            actionType = ACTION_TYPE.UPDATE;

            AreaDefinitions areasDefinitions;

            this.GetAllAreaDefinitions(out areasDefinitions);

            foreach (global::obviro.mm.avt.UtilityLib.Enums.AREA areaType in actionTypeToAreaListMap.Keys)
            {
                Dictionary<ACTION_TYPE, IList<ITopologyDefinition>> actionTypeToTopologiesMap = actionTypeToAreaListMap[areaType];

                if (actionTypeToTopologiesMap.ContainsKey(actionType))
                {
                    if (!resultSummary.ContainsKey(actionType))
                    {
                        resultSummary.Add(actionType, new Dictionary<ITopologyDefinition, bool>());
                    }

                    IList<ITopologyDefinition> topologies = actionTypeToTopologiesMap[actionType];

                    foreach (ITopologyDefinition topToUpdate in topologies)
                    {
                        List<global::obviro.mm.avt.UtilityLib.Enums.AREA> searchResult = new List<global::obviro.mm.avt.UtilityLib.Enums.AREA>();

                        foreach (AreaDefinition areaDef in areasDefinitions)
                        {
                            List<ITopologyDefinition> topologyDefList = areaDef.TopologyDefList;
                            ITopologyDefinition selectedTop = topologyDefList.Find(x => x.TopologyID == topToUpdate.TopologyID);

                            if (selectedTop != null)
                            {
                                searchResult.Add(areaDef.AreaType);
                            }
                        }

                        bool isTopologyInUse = false;

                        foreach (global::obviro.mm.avt.UtilityLib.Enums.AREA area in searchResult)
                        {
                            this.IsTopologyInUse(area, topToUpdate.TopologyID, out isTopologyInUse);

                            if (isTopologyInUse)
                            {
                                break;
                            }
                        }

                        if (isTopologyInUse)
                        {
                            // we need update topology data.
                            res = this.UpdateTopologyDataAndDefinition(topToUpdate);

                            if (res.Code != QSM_RESULT.SUCCESS)
                            {
                                Logger.Instance.Log(LogMsgTypes.Error, _OPENDSP_LOG, "Error updating topology " + topToUpdate.TopologyName + " in area: " + areaType + " Error: " + res.Code);
                                resultSummary[actionType][topToUpdate] = false;
                                return res;
                            }

                            resultSummary[actionType][topToUpdate] = true;
                        }
                        else
                        {
                            res = this.UpdateAreaDefinition(areaType, actionType, topToUpdate);

                            if (res.Code != QSM_RESULT.SUCCESS)
                            {
                                Logger.Instance.Log(LogMsgTypes.Error, _OPENDSP_LOG, "Error updating topology " + topToUpdate.TopologyName + " in area: " + areaType + " Error: " + res.Code);
                                resultSummary[actionType][topToUpdate] = false;
                                return res;
                            }

                            resultSummary[actionType][topToUpdate] = true;
                        }
                    }
                }
            }

            res.LogSuccess();
            return res;
        }

        #endregion

    }
}
