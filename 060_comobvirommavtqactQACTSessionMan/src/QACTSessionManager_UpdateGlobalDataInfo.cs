/*
 * Brings the workspace's global property info into line with the current area definitions, and
 * renders stored AVCS topology sequences as XML. UpdateAllGlobalPropertyInfoFromAreaDefintions
 * first syncs the customized topology metadata area by area. It then runs exactly one of three
 * AVCS sequence updaters: the ProcID form, the instance form or the plain form, in that order of
 * preference. Each updater works the same way: it clones the stored sequence, builds a bitmask of
 * referencing area types per custom topology ID, adds missing topologies with their modules,
 * refreshes Topo_config on existing ones, drops unreferenced ones and writes the result back. The
 * two ParseAudTopSequenceInfoToXml overloads resolve topology and block names from the definitions
 * manager and fall back to generated names when no definition matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using System.Security.Cryptography;
using obviro.mm.avt.UtilityLib.ConverterUtility;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;

using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using System.Diagnostics;


using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    partial class QACTSessionManager
    {
        #region GlobalInfo

        //ACDB
        //ProperyInfo Data gerneration from Definitions
        private QSM_RESULT UpdateAllGlobalPropertyInfoFromAreaDefintions()
        {
            //get global info
            GlobalPropertyInfo globalPropertyInfo;
            // The result codes of both getters are not checked, so the out values are used as
            // returned.
            m_qwspFileManager.GetGlobalInfo(out globalPropertyInfo);
            //get areadefs from defitions
            AreaDefinitions areaDefintions;
            m_definitionsManager.GetAreaDefinitions(out areaDefintions);

            //The custom top meta data handling
            var customizedTopologyMetaDataStruct = globalPropertyInfo.GetCustomizedTopMetaDataInfo();
            // Each area is processed independently, and the metadata struct is matched against
            // topologies of that same area only, keyed by AreaName.
            foreach (IAreaDefinition area in areaDefintions)
            {
                // Only custom topologies take part; any other topology in the area is ignored here
                // and by the AVCS updaters below.
                List<ITopologyDefinition> allTopsInThisArea = area.TopologyDefList.FindAll(item => item.IsCustomTopology);

                // Keeps the custom topologies in which no module has NewlyAdded set.
                // FirstOrDefault yields null both when no module matches and when the module list
                // is empty, so a topology with no modules is kept.
                List<ITopologyDefinition> newTops = allTopsInThisArea.FindAll(item => item.ModuleList.FirstOrDefault(block => block.NewlyAdded) == null);

                // When the global info has no customized metadata struct, the metadata step is
                // skipped for every area and only the AVCS update below runs.
                if (customizedTopologyMetaDataStruct != null)
                {
                    foreach (var newTop in newTops)
                    {
                        // A kept topology is recorded only once per area, so running this again
                        // does not duplicate entries.
                        if (!customizedTopologyMetaDataStruct.ContainsATopID(newTop.TopologyID, area.AreaName))
                        {
                            XmlDocument xmldoc = new XmlDocument();
                            // The metadata entry is built from the topology's own generated XML,
                            // and its root element is what gets stored.
                            xmldoc.LoadXml(newTop.GenerateXml());
                            customizedTopologyMetaDataStruct.AddATopology(xmldoc.DocumentElement, area.AreaName);
                        }
                    }

                    // Walking from the last index down lets RemoveATopology(i) run without
                    // shifting the entries still to be visited. With NumOfTops of 3 and index 1
                    // removed, indices 0 then follow unchanged. When NumOfTops is 0 the loop body
                    // never runs.
                    for (int i = (int)customizedTopologyMetaDataStruct.NumOfTops - 1; i >= 0; --i)
                    {
                        if (string.Equals(customizedTopologyMetaDataStruct.TopList[i].AreaName, area.AreaName))
                        {
                            // Entries of this area whose TopID no longer matches a kept topology
                            // are removed, so the metadata ends up mirroring newTops for the area.
                            // Entries of other areas are left for their own iteration.
                            if (newTops.Find(t => t.TopologyID == customizedTopologyMetaDataStruct.TopList[i].TopID) == null)
                            {
                                customizedTopologyMetaDataStruct.RemoveATopology(i);
                            }
                        }
                    }

                    // The struct is written back after every area, so the stored info reflects all
                    // areas handled so far.
                    globalPropertyInfo.SetCustomizedTopMetaDataInfo(customizedTopologyMetaDataStruct);
                }
            }

            //ACDB
            if (globalPropertyInfo.ProcIDSupported())
            {
                // Only one format is updated per call, and the checks are ordered ProcID, then
                // instance ID, then plain topology support. The updaters' result codes are not
                // propagated.
                UpdateAVCSGlobalPropertyInfo_V3FromAreaDefintions(globalPropertyInfo, areaDefintions);
            }
            else if (globalPropertyInfo.IsInstanceIDsupported())
            {
                UpdateAVCSGlobalPropertyInfo_V2FromAreaDefintions(globalPropertyInfo, areaDefintions);
            }
            else if (IsAVCSTopologySupported())
            {
                UpdateAVCSGlobalPropertyInfoFromAreaDefintions(globalPropertyInfo, areaDefintions);
            }

            // This method returns SUCCESS on every path that does not throw, including when none
            // of the three formats applies.
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Plain AVCS form: modules are recorded by module ID only.
        /// </summary>
        private QSM_RESULT UpdateAVCSGlobalPropertyInfoFromAreaDefintions(GlobalPropertyInfo globalPropertyInfo, AreaDefinitions areaDefintions)
        {
            AVCSTopologySeqInfo avcsTopSeqInfo = globalPropertyInfo.GetAVCSTopInfo();
            // A null sequence means no plain AVCS topology info is stored, and nothing is changed.
            if (avcsTopSeqInfo == null)
            {
                return QSM_RESULT.SUCCESS;
            }
            else
            {
                // All edits go to the clone, and the global info is only replaced by the
                // SetAVCSTopInfo call at the end.
                avcsTopSeqInfo = avcsTopSeqInfo.Clone();
            }

            //Get all used Topologies from Area definition
            Dictionary<uint, uint> allTopologiesReferencedInAreaSet = new Dictionary<uint, uint>();
            // The first map takes a topology ID to a bitmask of the area types that use it. The
            // second keeps the definition first seen for that ID, and that definition supplies the
            // module list.
            Dictionary<uint, ITopologyDefinition> allTopologiesObjSet = new Dictionary<uint, ITopologyDefinition>();//not only have ID but also have modules list

            foreach (IAreaDefinition areaDef in areaDefintions)
            {
                // Areas whose type has no bit position, signalled by -1, contribute nothing. Such
                // a topology is then treated as unreferenced and removed below unless another area
                // uses it.
                int bitIndex = GetBitPositionByAreaType(areaDef.AreaType);
                if (bitIndex != -1)
                {
                    List<ITopologyDefinition> topoList = areaDef.TopologyDefList.FindAll(item => item.IsCustomTopology);
                    foreach (ITopologyDefinition topDef in topoList)
                    {
                        if (allTopologiesReferencedInAreaSet.ContainsKey(topDef.TopologyID))
                        {
                            // Masks accumulate across areas. A topology in areas with bit
                            // positions 0 and 2 ends with 1 | 4 = 5.
                            allTopologiesReferencedInAreaSet[topDef.TopologyID] = (allTopologiesReferencedInAreaSet[topDef.TopologyID] | (1U << bitIndex));
                        }
                        else
                        {
                            allTopologiesReferencedInAreaSet.Add(topDef.TopologyID, (1U << bitIndex));
                            // Later areas listing the same ID only add their bit; their module
                            // lists are never read.
                            allTopologiesObjSet.Add(topDef.TopologyID, topDef);
                        }
                    }
                }
            }
            //add from definition to ACDB
            foreach (uint topID in allTopologiesReferencedInAreaSet.Keys)
            {
                AVCSTopoDefStruct avcsTopDefInAREA = avcsTopSeqInfo.GetTopologyById(topID);
                // A topology already in the sequence keeps its existing module list; only its
                // Topo_config is refreshed from the computed mask.
                if (avcsTopDefInAREA == null)
                {
                    avcsTopDefInAREA=new AVCSTopoDefStruct(topID, allTopologiesReferencedInAreaSet[topID]);

                    foreach(IModuleDescription item in allTopologiesObjSet[topID].ModuleList)
                    {
                        // The cast requires every module description to be a BlockInfo; any other
                        // implementation throws InvalidCastException.
                        BlockInfo moduleInfo=(BlockInfo)item;
                        avcsTopDefInAREA.ADD(new AVCSModuleInfo(moduleInfo.ModuleId));
                    }
                    
                    avcsTopSeqInfo.ADD(avcsTopDefInAREA);
                }
                else
                {
                    avcsTopDefInAREA.Topo_config = allTopologiesReferencedInAreaSet[topID];
                }
            }
            //remove redundant Tops from acdb
            List<AVCSTopoDefStruct> allCopyOfAVCSTopDef = new List<AVCSTopoDefStruct>(avcsTopSeqInfo.TopList);
            // A snapshot of TopList is walked so that RemoveTopologyById does not alter the
            // sequence being enumerated.
            foreach (AVCSTopoDefStruct aTopInACDB in allCopyOfAVCSTopDef)
            {
                if (!allTopologiesReferencedInAreaSet.ContainsKey(aTopInACDB.TopID))
                {
                    avcsTopSeqInfo.RemoveTopologyById(aTopInACDB.TopID);
                }
            }

            // Writes the edited clone back as the stored sequence.
            globalPropertyInfo.SetAVCSTopInfo(avcsTopSeqInfo);
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Instance form: same add, refresh and remove steps as the plain form, but modules are
        /// recorded as AVCSModuleInstanceInfo built from the module ID alone.
        /// </summary>
        private QSM_RESULT UpdateAVCSGlobalPropertyInfo_V2FromAreaDefintions(GlobalPropertyInfo globalPropertyInfo, AreaDefinitions areaDefintions)
        {
            AVCSTopoSeqWithInstanceInfo avcsTopSeqInfo = globalPropertyInfo.GetAVCSTopInfoWithInstance();
            // A null sequence means no instance-based info is stored, and nothing is changed.
            if (avcsTopSeqInfo == null)
            {
                return QSM_RESULT.SUCCESS;
            }
            else
            {
                avcsTopSeqInfo = avcsTopSeqInfo.Clone();
            }
            //Get all used Topologies from Area definition
            Dictionary<uint, uint> allTopologiesReferencedInAreaSet = new Dictionary<uint, uint>();
            Dictionary<uint, ITopologyDefinition> allTopologiesObjSet = new Dictionary<uint, ITopologyDefinition>();//not only have ID but also have modules list

            foreach (IAreaDefinition areaDef in areaDefintions)
            {
                // Bit positions and mask accumulation match the plain form, so an ID used by areas
                // at bits 1 and 3 gets Topo_config 2 | 8 = 10.
                int bitIndex = GetBitPositionByAreaType(areaDef.AreaType);
                if (bitIndex != -1)
                {
                    List<ITopologyDefinition> topoList = areaDef.TopologyDefList.FindAll(item => item.IsCustomTopology);
                    foreach (ITopologyDefinition topDef in topoList)
                    {
                        if (allTopologiesReferencedInAreaSet.ContainsKey(topDef.TopologyID))
                        {
                            allTopologiesReferencedInAreaSet[topDef.TopologyID] = (allTopologiesReferencedInAreaSet[topDef.TopologyID] | (1U << bitIndex));
                        }
                        else
                        {
                            allTopologiesReferencedInAreaSet.Add(topDef.TopologyID, (1U << bitIndex));
                            allTopologiesObjSet.Add(topDef.TopologyID, topDef);
                        }
                    }
                }
            }
            //add from definition to ACDB
            foreach (uint topID in allTopologiesReferencedInAreaSet.Keys)
            {
                AVCSTopoDefStructureWithInstance avcsTopDefInAREA = avcsTopSeqInfo.GetTopologyById(topID);
                if (avcsTopDefInAREA == null)
                {

                    avcsTopDefInAREA = new AVCSTopoDefStructureWithInstance(topID, allTopologiesReferencedInAreaSet[topID]);

                    foreach (IModuleDescription item in allTopologiesObjSet[topID].ModuleList)
                    {
                        BlockInfo moduleInfo = (BlockInfo)item;
                        // Only ModuleId is passed for each module; the block's instance value is
                        // not read here.
                        avcsTopDefInAREA.ADD(new AVCSModuleInstanceInfo(moduleInfo.ModuleId));
                    }

                    avcsTopSeqInfo.ADD(avcsTopDefInAREA);
                }
                else
                {
                    // Existing topologies keep their module entries and only get the new mask.
                    avcsTopDefInAREA.Topo_config = allTopologiesReferencedInAreaSet[topID];
                }
            }
            //remove redundant Tops from acdb
            List<AVCSTopoDefStructureWithInstance> allCopyOfAVCSTopDef = new List<AVCSTopoDefStructureWithInstance>(avcsTopSeqInfo.pTopDefs);
            // pTopDefs is copied before removals for the same reason as in the plain form.
            foreach (AVCSTopoDefStructureWithInstance aTopInACDB in allCopyOfAVCSTopDef)
            {
                if (!allTopologiesReferencedInAreaSet.ContainsKey(aTopInACDB.TopID))
                {
                    avcsTopSeqInfo.RemoveTopologyById(aTopInACDB.TopID);
                }
            }

            globalPropertyInfo.SetAVCSTopInfoWithInstance(avcsTopSeqInfo);
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// ProcID form: each new module entry carries module ID, instance ID and proc ID taken from
        /// the BlockInfo.
        /// </summary>
        private QSM_RESULT UpdateAVCSGlobalPropertyInfo_V3FromAreaDefintions(GlobalPropertyInfo globalPropertyInfo, AreaDefinitions areaDefintions)
        {
            AVCSTopoSeqWithProcIDInfo avcsTopSeqInfo = globalPropertyInfo.GetAVCSTopInfoWithProcID();
            // A null sequence means no ProcID-based info is stored, and nothing is changed.
            if (avcsTopSeqInfo == null)
            {
                return QSM_RESULT.SUCCESS;
            }
            else
            {
                avcsTopSeqInfo = avcsTopSeqInfo.Clone();
            }
            
            //Get all used Topologies from Area definition
            Dictionary<uint, uint> allTopologiesReferencedInAreaSet = new Dictionary<uint, uint>();
            Dictionary<uint, ITopologyDefinition> allTopologiesObjSet = new Dictionary<uint, ITopologyDefinition>();//not only have ID but also have modules list

            foreach (IAreaDefinition areaDef in areaDefintions)
            {
                // Area filtering and mask building are identical to the other two forms.
                int bitIndex = GetBitPositionByAreaType(areaDef.AreaType);
                if (bitIndex != -1)
                {
                    List<ITopologyDefinition> topoList = areaDef.TopologyDefList.FindAll(item => item.IsCustomTopology);
                    foreach (ITopologyDefinition topDef in topoList)
                    {
                        if (allTopologiesReferencedInAreaSet.ContainsKey(topDef.TopologyID))
                        {
                            allTopologiesReferencedInAreaSet[topDef.TopologyID] = (allTopologiesReferencedInAreaSet[topDef.TopologyID] | (1U << bitIndex));
                        }
                        else
                        {
                            allTopologiesReferencedInAreaSet.Add(topDef.TopologyID, (1U << bitIndex));
                            allTopologiesObjSet.Add(topDef.TopologyID, topDef);
                        }
                    }
                }
            }
            //add from definition to ACDB
            foreach (uint topID in allTopologiesReferencedInAreaSet.Keys)
            {
                AVCSTopoDefStructureWithProcID avcsTopDefInAREA = avcsTopSeqInfo.GetTopologyById(topID);
                if (avcsTopDefInAREA == null)
                {
                    avcsTopDefInAREA = new AVCSTopoDefStructureWithProcID(topID, allTopologiesReferencedInAreaSet[topID]);

                    foreach (IModuleDescription item in allTopologiesObjSet[topID].ModuleList)
                    {
                        BlockInfo moduleInfo = (BlockInfo)item;
                        // Reading .Value requires both InstanceId and ProcId of every block in a
                        // newly added topology to be set. Topologies already present are not
                        // rebuilt, so their stored IDs are not refreshed.
                        avcsTopDefInAREA.ADD(new AVCSModuleProcIDInfo(moduleInfo.ModuleId, moduleInfo.InstanceId.Value, moduleInfo.ProcId.Value));
                    }

                    avcsTopSeqInfo.ADD(avcsTopDefInAREA);
                }
                else
                {
                    // Only the area mask changes for a topology already stored.
                    avcsTopDefInAREA.Topo_config = allTopologiesReferencedInAreaSet[topID];
                }
            }
            //remove redundant Tops from acdb
            List<AVCSTopoDefStructureWithProcID> allCopyOfAVCSTopDef = new List<AVCSTopoDefStructureWithProcID>(avcsTopSeqInfo.pTopDefs);
            // Iterates a copy of pTopDefs so that removals do not change the list being walked.
            foreach (AVCSTopoDefStructureWithProcID aTopInACDB in allCopyOfAVCSTopDef)
            {
                if (!allTopologiesReferencedInAreaSet.ContainsKey(aTopInACDB.TopID))
                {
                    avcsTopSeqInfo.RemoveTopologyById(aTopInACDB.TopID);
                }
            }

            globalPropertyInfo.SetAVCSTopInfoWithProcID(avcsTopSeqInfo);
            return QSM_RESULT.SUCCESS;
        }
        #endregion

        /// <summary>
        /// Builds one element named avcsTopType holding a TOPOLOGY child per stored topology with
        /// name, ID, Topo_config and Version attributes. Each TOPOLOGY holds a Block child per
        /// module with ID and name. The caller's XmlDocument creates the nodes but the returned
        /// element is not appended to it.
        /// </summary>
        private XmlElement ParseAudTopSequenceInfoToXml(XmlDocument xmlDoc, AVCSTopologySeqInfo avcsTopSeqInfo, String avcsTopType)
        {
            XmlNode allTopologyDefinition;
            // Both definition sets are fetched outside the try block, so a failure there is not
            // wrapped by the catch below.
            m_definitionsManager.GetAllTopologiesDefinitions(out allTopologyDefinition);
            XmlNode allBlockDefinition;
            m_definitionsManager.GetAllBlockDefinitions(out allBlockDefinition);

            try
            {
                XmlElement topSeqElement = xmlDoc.CreateElement(avcsTopType);
                foreach (AVCSTopoDefStruct topPair in avcsTopSeqInfo.TopList)
                {
                    // IDs are turned into strings with ConvertIDUInt32ToStr, and that same string
                    // is used both in the XPath lookup and as the ID attribute.
                    String topId = ConverterUtils.ConvertIDUInt32ToStr(topPair.TopID);
                    String topVersion = ConverterUtils.ConvertIDUInt32ToStr(topPair.Version);
                    String topConfig = ConverterUtils.ConvertIDUInt32ToStr(topPair.Topo_config);
                    String topName = "";
                    XmlNode topologyDefinition = null;
                    // The lookup only matches a definition whose ID attribute is written in the
                    // same string format that the converter produces.
                    String xPath = ConverterUtils.GetXmlPath("TOPOLOGY", "ID", topId);
                    topologyDefinition = allTopologyDefinition.SelectSingleNode(xPath);
                    if (topologyDefinition == null)
                    {
                        // A topology with no definition still appears in the output, named with a
                        // prefix plus its ID string.
                        topName = "UnknownTopology_" + topId;
                    }
                    else
                    {
                        // A matched definition without a name attribute makes Value throw
                        // NullReferenceException, which the catch below logs and wraps.
                        topName = topologyDefinition.Attributes["name"].Value;
                    }

                    XmlElement topNodeElement = xmlDoc.CreateElement("TOPOLOGY");
                    topNodeElement.SetAttribute("name", topName);
                    topNodeElement.SetAttribute("ID", topId);
                    topNodeElement.SetAttribute("Topo_config", topConfig);
                    topNodeElement.SetAttribute("Version", topVersion);
                    
                    foreach(AVCSModuleInfo modInfo in topPair.ModInfoList)
                    {
                        String modId = ConverterUtils.ConvertIDUInt32ToStr(modInfo.ModID);
                        String blockName = "";
                        XmlNode blockDefinition = null;
                        xPath = ConverterUtils.GetXmlPath("Block", "ID", modId);
                        blockDefinition = allBlockDefinition.SelectSingleNode(xPath);
                        if (blockDefinition == null)
                        {
                            // An unknown module still gets a Block element, named with a prefix
                            // plus its ID string.
                            blockName = "UnknownModule_" + modId;
                        }
                        else if (blockDefinition.Attributes["displayName"] != null)
                        {
                            blockName = blockDefinition.Attributes["displayName"].Value;
                        }
                        else
                        {
                            blockName = blockDefinition.Attributes["name"].Value;
                        }

                        XmlElement blockNodeElement = xmlDoc.CreateElement("Block");
                        blockNodeElement.SetAttribute("ID", modId);
                        blockNodeElement.SetAttribute("name", blockName);
                        topNodeElement.AppendChild(blockNodeElement);
                    }
                    // Topologies are emitted in TopList order and blocks in ModInfoList order.
                    topSeqElement.AppendChild(topNodeElement);
                }
                return topSeqElement;
            }
            catch (Exception e)
            {
                String errMsg = "AVCS topology sequence global property (" + avcsTopType + ") contains wrong data.";
                // The full message and stack trace of the original exception go to the log.
                QSMResult.LogException(errMsg, e.Message + "\r\n" + e.StackTrace, QSM_RESULT.ERROR_UNKNOWN);
                // The rethrown exception's message is errMsg followed directly by the original
                // message. The original exception is not attached as an inner exception.
                throw new Exception(errMsg + e.Message);
            }
        }

        /// <summary>
        /// Instance-form counterpart: it produces the same layout and adds an instance_id attribute
        /// to each Block.
        /// </summary>
        private XmlElement ParseAudTopSequenceInfoToXml(XmlDocument xmlDoc, AVCSTopoSeqWithInstanceInfo avcsTopSeqInfo, String avcsTopType)
        {
            XmlNode allTopologyDefinition;
            m_definitionsManager.GetAllTopologiesDefinitions(out allTopologyDefinition);
            XmlNode allBlockDefinition;
            m_definitionsManager.GetAllBlockDefinitions(out allBlockDefinition);

            try
            {
                XmlElement topSeqElement = xmlDoc.CreateElement(avcsTopType);
                foreach (AVCSTopoDefStructureWithInstance topPair in avcsTopSeqInfo.pTopDefs)
                {
                    String topId = ConverterUtils.ConvertIDUInt32ToStr(topPair.TopID);
                    String topVersion = ConverterUtils.ConvertIDUInt32ToStr(topPair.Version);
                    String topConfig = ConverterUtils.ConvertIDUInt32ToStr(topPair.Topo_config);
                    String topName = "";
                    XmlNode topologyDefinition = null;
                    String xPath = ConverterUtils.GetXmlPath("TOPOLOGY", "ID", topId);
                    // Topology lookup and fallback naming are the same as in the plain overload.
                    topologyDefinition = allTopologyDefinition.SelectSingleNode(xPath);
                    if (topologyDefinition == null)
                    {
                        topName = "UnknownTopology_" + topId;
                    }
                    else
                    {
                        topName = topologyDefinition.Attributes["name"].Value;
                    }

                    XmlElement topNodeElement = xmlDoc.CreateElement("TOPOLOGY");
                    topNodeElement.SetAttribute("name", topName);
                    topNodeElement.SetAttribute("ID", topId);
                    topNodeElement.SetAttribute("Topo_config", topConfig);
                    topNodeElement.SetAttribute("Version", topVersion);

                    foreach (AVCSModuleInstanceInfo modInfo in topPair.ModInfoList)
                    {
                        String modId = ConverterUtils.ConvertIDUInt32ToStr(modInfo.ModID);
                        // Instance IDs are converted with the 16-bit converter, unlike the 32-bit
                        // module and topology IDs.
                        String instanceId = ConverterUtils.ConvertIDUInt16ToStr(modInfo.InstanceID);
                        String blockName = "";
                        XmlNode blockDefinition = null;
                        xPath = ConverterUtils.GetXmlPath("Block", "ID", modId);
                        blockDefinition = allBlockDefinition.SelectSingleNode(xPath);
                        if (blockDefinition == null)
                        {
                            blockName = "UnknownModule_" + modId;
                        }
                        else
                        {
                            // Unlike the plain overload, displayName is not consulted here, so
                            // block names come only from the name attribute.
                            blockName = blockDefinition.Attributes["name"].Value;
                        }

                        XmlElement blockNodeElement = xmlDoc.CreateElement("Block");
                        blockNodeElement.SetAttribute("ID", modId);
                        blockNodeElement.SetAttribute("name", blockName);
                        // instance_id is written for every block, including blocks whose
                        // definition was not found.
                        blockNodeElement.SetAttribute("instance_id", instanceId);
                        topNodeElement.AppendChild(blockNodeElement);
                    }
                    topSeqElement.AppendChild(topNodeElement);
                }
                return topSeqElement;
            }
            catch (Exception e)
            {
                String errMsg = "AVCS topology sequence global property (" + avcsTopType + ") contains wrong data.";
                QSMResult.LogException(errMsg, e.Message + "\r\n" + e.StackTrace, QSM_RESULT.ERROR_UNKNOWN);
                // Failures are logged and rethrown the same way as in the plain overload.
                throw new Exception(errMsg + e.Message);
            }
        }

    }
}
