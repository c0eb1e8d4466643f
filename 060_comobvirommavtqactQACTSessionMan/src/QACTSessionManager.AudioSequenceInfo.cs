/*
 * Applies edited OpenDSP definitions to the definitions manager, and reads and writes the audio
 * topology sequence kept in the workspace's global property info. SetOpenDSPInfo dispatches on
 * which item was edited. For ALL it unwraps four named list nodes into the area, topology,
 * interface and block definitions in that order. GetAudioSequenceInfo turns the stored sequence
 * into XML, preferring the proc-ID form, then the instance form, then the plain form.
 * SetAudioSequenceInfo picks one of three parsers from what the global info supports; each
 * rebuilds the sequence from XML, rewrites the block order of matching topology definitions in
 * every area, and stores the sequence back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.CodecDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.DeviceDesignerDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.MetaInfoDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    internal partial class QACTSessionManager : IACDBDataValidator, IModuleDiscoveryDataProcessor, IQACTSessionManager, IACDBDataProcessor, IAMDBDataProcessor, IBatchcopyDataProcessor, ICodecDataProcessor, IConversionWizardDataProcessor, IDefinitionsProvider, IDeviceDesignerDataProcessor, IDisposable, IWHSDeviceDesignerDataProcessor, IDiffMergeDataProcessor, IMetaInfoDataProcessor, IOpenDSPDataProcessor, ISystemDefaultDataProcessor, IWHSDataProcessor
    {
        #region IOpenDSPDataProcessor

        /// <summary>
        /// Pushes edited OpenDSP definitions into m_definitionsManager and marks the workspace
        /// modified. For ALL, xmlDefinitionsList holds wrapper nodes whose children are the
        /// definitions; for every other item it is passed through unchanged as the definition nodes
        /// themselves.
        /// </summary>
        public QSMResult SetOpenDSPInfo(ModifiedOpenDSPItem modifiedOpenDSPItem, List<XmlNode> xmlDefinitionsList)
        {
            QSMResult qsmResult;
            IACDBVersionInfo dummy;
            // The version lookup only decides whether global properties are refreshed from area
            // definitions. On failure its result is replaced with a fresh one, so the version
            // error does not carry into the value this method returns.
            qsmResult = m_qwspFileManager.GetACDBFileVersionForGlobalFile(out dummy);
            bool isVersionGood = qsmResult.Code == QSM_RESULT.SUCCESS;
            //reset result if version needs to be checked
            if (!isVersionGood)
            {
                qsmResult = new QSMResult();
            }

            // The four sections are processed in a fixed order and each returns early if its
            // wrapper is missing. Sections already handled stay applied, and the modified flag is
            // not set. For example, a list without TOPOLOGY_LIST leaves the new area definitions
            // in place.
            if (modifiedOpenDSPItem == ModifiedOpenDSPItem.ALL)
            {
                List<XmlNode> list = new List<XmlNode>();
                // List.Find returns the first node with that exact name, or null; any further
                // nodes with the same name are ignored.
                XmlNode firstChild = xmlDefinitionsList.Find(item => item.Name == "AREA_LIST");
                if (firstChild == null)
                {
                    qsmResult.LogError(QSM_RESULT.ERROR_UNKNOWN, "Unable to find the AREA_LIST Node in the XmlNode List");
                    return qsmResult;
                }
                // The children are copied into a List because the update methods take
                // List<XmlNode>, not an XmlNodeList.
                foreach (XmlNode node in firstChild.ChildNodes)
                {
                    list.Add(node);
                }
                m_definitionsManager.UpdateOpenDSPAreaDefinitions(list);
                // Skipped when the global file version could not be read, so the area definitions
                // change but the stored topology info is left as it was.
                if (isVersionGood)
                {
                    UpdateAllGlobalPropertyInfoFromAreaDefintions();// need to update AVCS Top from Area Def
                }

                List<XmlNode> list2 = new List<XmlNode>();
                firstChild = xmlDefinitionsList.Find(item => item.Name == "TOPOLOGY_LIST");
                if (firstChild == null)
                {
                    qsmResult.LogError(QSM_RESULT.ERROR_UNKNOWN, "Unable to find the TOPOLOGY_LIST Node in the XmlNode List");
                    return qsmResult;
                }
                foreach (XmlNode node in firstChild.ChildNodes)
                {
                    list2.Add(node);
                }
                m_definitionsManager.UpdateOpenDSPTopologyDefinitions(list2);

                List<XmlNode> list3 = new List<XmlNode>();
                firstChild = xmlDefinitionsList.Find(item => item.Name == "INTERFACE_LIST");
                if (firstChild == null)
                {
                    qsmResult.LogError(QSM_RESULT.ERROR_UNKNOWN, "Unable to find the INTERFACE_LIST Node in the XmlNode List");
                    return qsmResult;
                }
                foreach (XmlNode node in firstChild.ChildNodes)
                {
                    list3.Add(node);
                }
                m_definitionsManager.UpdateOpenDSPInterfaceDefinitions(list3);

                List<XmlNode> list4 = new List<XmlNode>();
                firstChild = xmlDefinitionsList.Find(item => item.Name == "BLOCK_LIST");
                if (firstChild == null)
                {
                    qsmResult.LogError(QSM_RESULT.ERROR_UNKNOWN, "Unable to find the BLOCK_LIST Node in the XmlNode List");
                    return qsmResult;
                }
                foreach (XmlNode node in firstChild.ChildNodes)
                {
                    list4.Add(node);
                }
                m_definitionsManager.UpdateOpenDSPBlockDefinitions(list4);

                // Reached only when all four sections were found and applied.
                m_qwspFileManager.SetModifiedFlag(true);
                qsmResult.LogSuccess();
                return qsmResult;
            }
            else if (modifiedOpenDSPItem == ModifiedOpenDSPItem.AREA)
            {
                // Here the caller's list is taken to be the area nodes themselves, not an
                // AREA_LIST wrapper.
                m_definitionsManager.UpdateOpenDSPAreaDefinitions(xmlDefinitionsList);
                if (isVersionGood)
                {
                    UpdateAllGlobalPropertyInfoFromAreaDefintions();// need to update AVCS Top from Area Def
                }
                m_qwspFileManager.SetModifiedFlag(true);
                qsmResult.LogSuccess();
                return qsmResult;
            }
            else if (modifiedOpenDSPItem == ModifiedOpenDSPItem.TOPOLOGY)
            {
                m_definitionsManager.UpdateOpenDSPTopologyDefinitions(xmlDefinitionsList);
                m_qwspFileManager.SetModifiedFlag(true);
                qsmResult.LogSuccess();
                return qsmResult;
            }
            else if (modifiedOpenDSPItem == ModifiedOpenDSPItem.MODULE)
            {
                // MODULE edits go to the block definitions, and PARAMETER edits below go to the
                // interface definitions.
                m_definitionsManager.UpdateOpenDSPBlockDefinitions(xmlDefinitionsList);
                m_qwspFileManager.SetModifiedFlag(true);
                qsmResult.LogSuccess();
                return qsmResult;
            }
            else if (modifiedOpenDSPItem == ModifiedOpenDSPItem.PARAMETER)
            {
                m_definitionsManager.UpdateOpenDSPInterfaceDefinitions(xmlDefinitionsList);
                m_qwspFileManager.SetModifiedFlag(true);
                qsmResult.LogSuccess();
                return qsmResult;
            }
            // Any other ModifiedOpenDSPItem value changes nothing and reports an unknown error.
            qsmResult.LogError(QSM_RESULT.ERROR_UNKNOWN);
            return qsmResult;
        }

        #endregion

        #region IACDBDataProcessor

        /// <summary>
        /// Builds an AudioTopologySequenceGlobalProperty element holding the stored topology
        /// sequence. The out node stays null when the global info cannot be read or AVCS topology
        /// is unsupported.
        /// </summary>
        public QSMResult GetAudioSequenceInfo(out XmlNode audioSequenceInfoXml)
        {
            audioSequenceInfoXml = null;
            GlobalPropertyInfo obj;
            var qsmResult = m_qwspFileManager.GetGlobalInfo(out obj);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                return qsmResult;
            }

            if (IsAVCSTopologySupported())
            {
                // The returned element belongs to this new XmlDocument, so a caller adding it to
                // another document has to import it first.
                var xmlDoc = new XmlDocument();
                audioSequenceInfoXml = xmlDoc.CreateElement("AudioTopologySequenceGlobalProperty");
                //If V3
                AVCSTopoSeqWithProcIDInfo topSeqInfoV3;
                // The forms are tried newest first: proc ID, then instance ID, then plain IDs. If
                // none is stored, the method still reports success with an empty root element.
                topSeqInfoV3 = obj.GetAVCSTopInfoWithProcID();
                if (topSeqInfoV3 != null)
                {
                    // Each form is serialised by the matching ParseAudTopSequenceInfoToXml
                    // overload under the label "AudCoppTop", giving the root exactly one child.
                    // The parsers below read only that first child.
                    audioSequenceInfoXml.AppendChild(ParseAudTopSequenceInfoToXml(xmlDoc, topSeqInfoV3, "AudCoppTop"));
                }
                else
                {
                    //If V2
                    AVCSTopoSeqWithInstanceInfo topSeqInfoV2;
                    topSeqInfoV2 = obj.GetAVCSTopInfoWithInstance();
                    if (topSeqInfoV2 != null)
                    {
                        audioSequenceInfoXml.AppendChild(ParseAudTopSequenceInfoToXml(xmlDoc, topSeqInfoV2, "AudCoppTop"));
                    }
                    else
                    {
                        //If V1
                        AVCSTopologySeqInfo topSeqInfo;
                        topSeqInfo = obj.GetAVCSTopInfo();
                        if (topSeqInfo != null)
                        {
                            audioSequenceInfoXml.AppendChild(ParseAudTopSequenceInfoToXml(xmlDoc, topSeqInfo, "AudCoppTop"));
                        }
                    }
                }
                qsmResult.LogSuccess();
                return qsmResult;
            }
            qsmResult.LogError(QSM_RESULT.ERROR_UNKNOWN);
            return qsmResult;
        }

        /// <summary>
        /// Replaces the stored topology sequence with one parsed from audioSequenceInfoXml. The XML
        /// format expected follows what the global info supports, not what the XML contains.
        /// </summary>
        public QSMResult SetAudioSequenceInfo(XmlNode audioSequenceInfoXml)
        {
            GlobalPropertyInfo obj;
            var qsmResult = m_qwspFileManager.GetGlobalInfo(out obj);
            if (qsmResult.Code != QSM_RESULT.SUCCESS)
            {
                return qsmResult;
            }

            AreaDefinitions areaDef;
            // The area definitions are passed to the parser so each topology's block order can be
            // rewritten to match the new sequence.
            m_definitionsManager.GetAreaDefinitions(out areaDef);

            if (IsAVCSTopologySupported())
            {
                // The proc-ID check comes before the instance check, so global info that supports
                // both is parsed with the proc-ID format. That format requires instance_id and
                // procID on every module.
                if (obj.ProcIDSupported())
                {
                    // The modified flag is set before parsing, so it stays set even if the parser
                    // throws on malformed XML.
                    m_qwspFileManager.SetModifiedFlag(true);
                    return SetAudioSequenceInfoWithProcID(obj, audioSequenceInfoXml, areaDef);
                }
                else if (obj.IsInstanceIDsupported())
                {
                    m_qwspFileManager.SetModifiedFlag(true);
                    return SetAudioSequenceInfoWithInstance(obj, audioSequenceInfoXml, areaDef);
                }
                else
                {
                    m_qwspFileManager.SetModifiedFlag(true);
                    return SetAudioSequenceInfo_V2(obj, audioSequenceInfoXml, areaDef);
                }
            }
            qsmResult.LogError(QSM_RESULT.ERROR_UNKNOWN);
            return qsmResult;
        }


        /// <summary>
        /// Parses the plain format, where modules carry only an ID. Expected shape: root, then one
        /// wrapper child, then topology elements with ID, name, Version and Topo_config attributes,
        /// then module elements with an ID attribute. A missing attribute makes the .Value access
        /// throw, and this happens before anything is stored.
        /// </summary>
        private static QSMResult SetAudioSequenceInfo_V2(GlobalPropertyInfo globalPropertyInfo, XmlNode audioSequenceInfoXml, AreaDefinitions areaDefinitions)
        {
            var qsmResult = new QSMResult();
            qsmResult.LogSuccess();
            var avcsTopSeqInfo = new AVCSTopologySeqInfo();

            // Only the root's first child is read; any later children are ignored.
            foreach (XmlNode topNode in audioSequenceInfoXml.ChildNodes[0].ChildNodes)
            {
                //TOPOLOGIES LOOP
                Predicate<ITopologyDefinition> topoPred = null;

                uint topID, topoConfig;
                topID = topNode.Attributes["ID"].Value.ConvertIDStrToUInt32();
                // name and Version must be present even though only ID and Topo_config go into the
                // rebuilt structure.
                var topName = topNode.Attributes["name"].Value;
                var topVersion = topNode.Attributes["Version"].Value;
                topoConfig = topNode.Attributes["Topo_config"].Value.ConvertIDStrToUInt32();
                int modCnt = topNode.ChildNodes.Count;
                var avsTopStruct = new AVCSTopoDefStruct(topID, topoConfig);

                TopDefStruct topStruct = null;
                // For topologies with at most 16 modules a TopDefStruct is also filled. With 17 or
                // more it stays null, and the matching check inside the module loop keeps it from
                // being touched.
                if (modCnt <= 16)
                {
                    topStruct = new TopDefStruct(topID);
                }

                foreach (XmlNode modNode in topNode)
                {
                    //MODULES LOOP

                    uint modID = modNode.Attributes["ID"].Value.ConvertIDStrToUInt32();

                    var modInfo = new AVCSModuleInfo(modID);
                    avsTopStruct.ADD(modInfo);

                    if (modCnt <= 16)
                    {
                        uint modInstanceID = 0;
                        // The record built here is 24 bytes: a 4-byte module ID, a 4-byte instance
                        // field fixed at zero, and 16 zero bytes. For module ID 0x10 it starts 10
                        // 00 00 00 on a little-endian machine, because BitConverter uses the
                        // machine's byte order.
                        byte[] reserved = new byte[16];

                        List<byte> modInfoBytes = new List<byte>();
                        modInfoBytes.AddRange(BitConverter.GetBytes(modID));
                        modInfoBytes.AddRange(BitConverter.GetBytes(modInstanceID));
                        modInfoBytes.AddRange(reserved);

                        ModuleInfo queryModInfo;
                        queryModInfo = new ModuleInfo(modInfoBytes.ToArray());
                        topStruct.ADD(queryModInfo);
                    }
                }

                // Topologies are added in document order, and modules within each in the order of
                // their child elements. That order becomes the stored sequence.
                avcsTopSeqInfo.ADD(avsTopStruct);

                //Update Area Definitions
                foreach (var areaDefinition in areaDefinitions)
                {
                    var topDefList = areaDefinition.TopologyDefList;
                    // The predicate is built once per topology and reused for every area. It
                    // captures this iteration's avsTopStruct, which is declared inside the loop,
                    // so it always matches the current topology ID.
                    if (topoPred == null)
                    {
                        topoPred = topology => topology.TopologyID == avsTopStruct.TopID;
                    }
                    // Each area is searched separately, so a topology defined in several areas
                    // gets its block order rewritten in each. Within one area only the first
                    // matching definition is changed.
                    var topologyDefinition = topDefList.Find(topoPred);
                    if (topologyDefinition != null)
                    {
                        List<uint> moduleIDs = avsTopStruct.ModInfoList.Select(block => block.ModID).ToList();

                        List<ModuleSequenceInfo> moduleSequenceInfoList = new List<ModuleSequenceInfo>();
                        foreach (var moduleID in moduleIDs)
                        {
                            // The plain format has no instance or proc IDs, so both are passed as
                            // null.
                            moduleSequenceInfoList.Add(new ModuleSequenceInfo(moduleID, null, null));
                        }
                        topologyDefinition.UpdateBlockListSequence(moduleSequenceInfoList);
                    }
                }
            }
            if (avcsTopSeqInfo != null)
            {
                // avcsTopSeqInfo is created at the top and never set to null, so the global
                // sequence is always replaced. If the wrapper has no topology elements, the stored
                // sequence becomes empty.
                globalPropertyInfo.SetAVCSTopInfo(avcsTopSeqInfo);
            }
            return qsmResult;
        }

        /// <summary>
        /// Same flow as the plain parser, but every module element must also carry an instance_id
        /// attribute, read as a 16-bit value.
        /// </summary>
        private static QSMResult SetAudioSequenceInfoWithInstance(GlobalPropertyInfo globalPropertyInfo, XmlNode audioSequenceInfoXml, AreaDefinitions areaDefinitions)
        {
            var qsmResult = new QSMResult();
            qsmResult.LogSuccess();
            var avcsTopSeqInfo = new AVCSTopoSeqWithInstanceInfo();

            foreach (XmlNode topNode in audioSequenceInfoXml.ChildNodes[0].ChildNodes)
            {
                //TOPOLOGIES LOOP
                Predicate<ITopologyDefinition> topoPred = null;

                uint topID, topoConfig;
                topID = topNode.Attributes["ID"].Value.ConvertIDStrToUInt32();
                var topName = topNode.Attributes["name"].Value;
                var topVersion = topNode.Attributes["Version"].Value;
                topoConfig = topNode.Attributes["Topo_config"].Value.ConvertIDStrToUInt32();
                int modCnt = topNode.ChildNodes.Count;
                var avsTopStruct = new AVCSTopoDefStructureWithInstance(topID, topoConfig);

                TopDefStruct topStruct = null;
                if (modCnt <= 16)
                {
                    topStruct = new TopDefStruct(topID);
                }

                foreach (XmlNode modNode in topNode)
                {
                    //MODULES LOOP
                    uint modID = modNode.Attributes["ID"].Value.ConvertIDStrToUInt32();
                    ushort instanceID = modNode.Attributes["instance_id"].Value.ConvertIDStrToUInt16();

                    var modInfo = new AVCSModuleInstanceInfo(modID, instanceID);
                    avsTopStruct.ADD(modInfo);

                    if (modCnt <= 16)
                    {
                        // The byte record keeps the plain layout: 4-byte module ID, a 4-byte zero
                        // instance field, then 16 reserved bytes. The parsed instance ID goes only
                        // into the AVCS structure and the area update.
                        uint modInstanceID = 0;
                        byte[] reserved = new byte[16];

                        List<byte> modInfoBytes = new List<byte>();
                        modInfoBytes.AddRange(BitConverter.GetBytes(modID));
                        modInfoBytes.AddRange(BitConverter.GetBytes(modInstanceID));
                        modInfoBytes.AddRange(reserved);

                        ModuleInfo queryModInfo;
                        queryModInfo = new ModuleInfo(modInfoBytes.ToArray());
                        topStruct.ADD(queryModInfo);
                    }
                }

                avcsTopSeqInfo.ADD(avsTopStruct);

                //Update Area Definitions
                foreach (var areaDefinition in areaDefinitions)
                {
                    var topDefList = areaDefinition.TopologyDefList;
                    if (topoPred == null)
                    {
                        // As in the plain parser, the captured avsTopStruct is fresh for each
                        // topology, so the lazily built predicate always matches the current one.
                        topoPred = topology => topology.TopologyID == avsTopStruct.TopID;
                    }
                    var topologyDefinition = topDefList.Find(topoPred);
                    if (topologyDefinition != null)
                    {
                        List<ModuleSequenceInfo> moduleSequenceInfoList = new List<ModuleSequenceInfo>();
                        foreach (var moduleInfo in avsTopStruct.ModInfoList)
                        {
                            // Instance IDs travel with each module into the block sequence; proc
                            // ID stays null in this format.
                            moduleSequenceInfoList.Add(new ModuleSequenceInfo(moduleInfo.ModID, moduleInfo.InstanceID, null));
                        }
                        topologyDefinition.UpdateBlockListSequence(moduleSequenceInfoList);
                    }
                }
            }
            if (avcsTopSeqInfo != null)
            {
                // Stored through the instance-specific setter, which is the form the instance
                // branch of GetAudioSequenceInfo reads back.
                globalPropertyInfo.SetAVCSTopInfoWithInstance(avcsTopSeqInfo);
            }
            return qsmResult;
        }

        /// <summary>
        /// Proc-ID format: every module element needs ID, instance_id and procID attributes, the
        /// last two read as 16-bit values. Topology handling is otherwise the same as in the other
        /// two parsers.
        /// </summary>
        private static QSMResult SetAudioSequenceInfoWithProcID(GlobalPropertyInfo globalPropertyInfo, XmlNode audioSequenceInfoXml, AreaDefinitions areaDefinitions)
        {
            var qsmResult = new QSMResult();
            qsmResult.LogSuccess();
            var avcsTopSeqInfo = new AVCSTopoSeqWithProcIDInfo();

            foreach (XmlNode topNode in audioSequenceInfoXml.ChildNodes[0].ChildNodes)
            {
                //TOPOLOGIES LOOP
                Predicate<ITopologyDefinition> topoPred = null;

                uint topID, topoConfig;
                topID = topNode.Attributes["ID"].Value.ConvertIDStrToUInt32();
                var topName = topNode.Attributes["name"].Value;
                var topVersion = topNode.Attributes["Version"].Value;
                topoConfig = topNode.Attributes["Topo_config"].Value.ConvertIDStrToUInt32();
                int modCnt = topNode.ChildNodes.Count;
                var avsTopStruct = new AVCSTopoDefStructureWithProcID(topID, topoConfig);

                TopDefStruct topStruct = null;
                if (modCnt <= 16)
                {
                    topStruct = new TopDefStruct(topID);
                }

                foreach (XmlNode modNode in topNode)
                {
                    //MODULES LOOP
                    uint modID = modNode.Attributes["ID"].Value.ConvertIDStrToUInt32();
                    ushort instanceID = modNode.Attributes["instance_id"].Value.ConvertIDStrToUInt16();
                    ushort procID = modNode.Attributes["procID"].Value.ConvertIDStrToUInt16();
                    var modInfo = new AVCSModuleProcIDInfo(modID, instanceID, procID);
                    avsTopStruct.ADD(modInfo);

                    if (modCnt <= 16)
                    {
                        // Here the record holds the parsed IDs: 4-byte module ID, 2-byte instance
                        // ID and 2-byte proc ID, since both are ushort, then 16 reserved bytes.
                        // That is 4 + 2 + 2 + 16 = 24 bytes, the same length as in the other
                        // formats.
                        byte[] reserved = new byte[16];

                        List<byte> modInfoBytes = new List<byte>();
                        modInfoBytes.AddRange(BitConverter.GetBytes(modID));
                        modInfoBytes.AddRange(BitConverter.GetBytes(instanceID));
                        modInfoBytes.AddRange(BitConverter.GetBytes(procID));
                        modInfoBytes.AddRange(reserved);

                        ModuleInfo queryModInfo;
                        queryModInfo = new ModuleInfo(modInfoBytes.ToArray());
                        topStruct.ADD(queryModInfo);
                    }
                }

                avcsTopSeqInfo.ADD(avsTopStruct);

                //Update Area Definitions
                foreach (var areaDefinition in areaDefinitions)
                {
                    var topDefList = areaDefinition.TopologyDefList;
                    if (topoPred == null)
                    {
                        topoPred = topology => topology.TopologyID == avsTopStruct.TopID;
                    }
                    var topologyDefinition = topDefList.Find(topoPred);
                    if (topologyDefinition != null)
                    {
                        List<ModuleSequenceInfo> moduleSequenceInfoList = new List<ModuleSequenceInfo>();
                        foreach (var moduleInfo in avsTopStruct.ModInfoList)
                        {
                            // Module ID, instance ID and proc ID are all carried into the
                            // rewritten block order of each matching topology definition.
                            moduleSequenceInfoList.Add(new ModuleSequenceInfo(moduleInfo.ModID, moduleInfo.InstanceID, moduleInfo.ProcID));
                        }
                        topologyDefinition.UpdateBlockListSequence(moduleSequenceInfoList);
                    }
                }
            }
            if (avcsTopSeqInfo != null)
            {
                // Stored through the proc-ID setter, the form GetAudioSequenceInfo checks first,
                // so this sequence takes precedence when the info is read back.
                globalPropertyInfo.SetAVCSTopInfoWithProcID(avcsTopSeqInfo);
            }
            return qsmResult;
        }

        #endregion //IACDBDataProcessor
    }
}
