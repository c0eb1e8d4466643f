/*
 * Builds module-browser XML for audio POPP and voice COPP topologies. It asks the session manager
 * and the RTC topology lookups for each topology's algorithm blocks, then appends one element per
 * block under the caller's node. Both methods first read whether instance IDs and processor IDs
 * are supported, because that decides which GetAlgorithmBlockDefinitionRTC overload is used for
 * each block. For each block that yields an interface list, they build a child element that copies
 * its ID, name and optional attributes and holds an AB_VIEW/DATA_VIEW tree with one Interface per
 * interface ID. They then rewrite the parent node's name, TopID and type attributes to describe
 * what was appended; the audio method reports problems through a QACTRESULT, while the voice
 * method only logs them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using ResourcesLibrary;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using obviro.mm.avt.QACT.Controller;

using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.QACT.Model
{
    public partial class OnlineModel : QACTModel, IOnlineModel
    {
        /// <summary>
        /// Expands an audio POPP node in place: it reads TopID, labels the node with an app type
        /// name, and appends one child per algorithm block of that topology. It returns
        /// SUCCESS_WITH_WARNING when TopID is absent, FAILURE when anything inside the try block
        /// throws, and otherwise the result as newly constructed.
        /// </summary>
        private QACTRESULT AppendPOPPModulesXmlForAudio_V1(ref XmlNode poppXmlNode)
        {
            // The instance-aware block lookup below is used only when both flags are true and the
            // block also carries an instance_id.
            bool instancesSupported;
            this.m_qactSessionManager.IsInstanceIdsSupported(out instancesSupported);
            bool procIdSupported;
            this.m_qactSessionManager.ProcIDSupported(out procIdSupported);
            
            QACTRESULT qactResult = new QACTRESULT();

            // Stays empty when the node has no TopID, which skips the whole topology step; it is
            // also used in both error messages.
            string TopologyID = "";
            try
            {
                if ((poppXmlNode as XmlElement).HasAttribute("TopID"))
                {
                    TopologyID = poppXmlNode.Attributes["TopID"].Value;

                    //Add app type name for displaying purpose in module browser
                    if ((poppXmlNode as XmlElement).HasAttribute("appTypeID"))
                    {
                        string outputAppTypeName = "";
                        // Looks up the display name of the app type whose numeric ID is parsed
                        // from the appTypeID text.
                        this.m_qactSessionManager.GetIndexName(TABLE_INDEX.APPTYPE, ConverterUtils.ConvertStringToUI32(poppXmlNode.Attributes["appTypeID"].Value), out outputAppTypeName, false);
                        // An empty lookup result falls back to the raw appTypeID text, so
                        // appTypeName is always set whenever appTypeID is present.
                        if (outputAppTypeName == "")
                        {
                            (poppXmlNode as XmlElement).SetAttribute("appTypeName", (poppXmlNode.Attributes["appTypeID"].Value));
                        }
                        else
                        {
                            (poppXmlNode as XmlElement).SetAttribute("appTypeName", (outputAppTypeName));
                        }

                    }
                }
                else
                {
                    // A missing TopID is reported as a warning, not a failure; the method still
                    // returns normally and appends no modules.
                    string message = "Need to select active app type to find proper POPP Topology";
                    qactResult.SetResult(QACT.Controller.RESULT.SUCCESS_WITH_WARNING, QACT.Controller.ERROR_CODE.RTC_NO_ACTIVE_APPTYPE, message);
                }

                if (TopologyID != "")
                {
                    XmlNode topologyXmlNode = null;
                    // The TopID text is parsed once; the same number is passed to the
                    // instance-aware block lookup as the owning topology.
                    uint topoUIDValue = ConverterUtils.ConvertStringToUI32(TopologyID);
                    // If no definition comes back, the node is left unchanged apart from the
                    // appTypeName set above.
                    GetTopologyDefinitionRTC(null, AREA_GROUP.AUDIO_POPP, topoUIDValue, out topologyXmlNode);

                    if (topologyXmlNode != null)
                    {

                        // Read before the loop; a missing name attribute throws and ends in the
                        // FAILURE result set by the catch block.
                        string topologyName = topologyXmlNode.Attributes["name"].Value;
                        XmlDocument modDocument = poppXmlNode.OwnerDocument;
                        // Each child of the definition is one algorithm block, and its element
                        // name is reused for the new module element.
                        foreach (XmlNode algoNode in topologyXmlNode)
                        {
                            XmlElement modElement = modDocument.CreateElement(algoNode.Name);
                            modElement.SetAttribute("ID", algoNode.Attributes["ID"].Value);
                            modElement.SetAttribute("name", algoNode.Attributes["name"].Value);
                            uint moduleID = ConverterUtils.ConvertIDStrToUInt32(algoNode.Attributes["ID"].Value);
                            IList<uint> ifaceList = null;
                            DIRECTION direction;
                            // Without both session flags and an instance_id, the lookup is by
                            // module ID alone; an instance_id present on the block is still copied
                            // to the output below.
                            if (instancesSupported == true && procIdSupported != false && algoNode.Attributes["instance_id"] != null)
                            {
                                uint instanceId = ConverterUtils.ConvertIDStrToUInt32(algoNode.Attributes["instance_id"].Value);
                                GetAlgorithmBlockDefinitionRTC(moduleID, instanceId, topoUIDValue, out direction, out ifaceList);
                            }
                            else
                            {
                                GetAlgorithmBlockDefinitionRTC(moduleID, out direction, out ifaceList);
                            }
                            // A null interface list leaves the block out of the output, so the
                            // module element built above is never appended.
                            if (ifaceList == null)
                            {
                                continue;
                            }
                            else
                            {
                                // Any inBasicView attribute on the block, whatever its value, or a
                                // NewAdded attribute on the topology marks the module for the
                                // basic view.
                                if (algoNode.Attributes["inBasicView"] != null || topologyXmlNode.Attributes["NewAdded"] != null)
                                {
                                    modElement.SetAttribute("inBasicView", "true");
                                }

                                if (algoNode.Attributes["instance_id"] != null)
                                {
                                    modElement.SetAttribute("instance_id", algoNode.Attributes["instance_id"].Value);
                                    // The owning topology is recorded from the input TopID text,
                                    // not from the definition's ID attribute.
                                    modElement.SetAttribute("paraentTopologyId", TopologyID);
                                }
                                // The direction returned by the block lookup becomes the module's
                                // type string.
                                modElement.SetAttribute("type", direction.ToString());
                                //add signal and slot data as child node
                                XmlElement abviewElement = modDocument.CreateElement("AB_VIEW");
                                XmlElement dataviewElement = modDocument.CreateElement("DATA_VIEW");
                                abviewElement.AppendChild(dataviewElement);

                                //create interface information
                                foreach (uint ifaceId in ifaceList)
                                {
                                    XmlElement ifaceElement = modDocument.CreateElement("Interface");
                                    // One Interface element per list entry, in list order, each
                                    // holding the interface ID converted back to text.
                                    ifaceElement.SetAttribute("I_id", ConverterUtils.ConvertIDUInt32ToStr(ifaceId));
                                    dataviewElement.AppendChild(ifaceElement);
                                }
                                // ImportNode with deep set copies the whole AB_VIEW subtree,
                                // including DATA_VIEW and every Interface, and the copy is what
                                // gets attached.
                                modElement.AppendChild(modDocument.ImportNode(abviewElement, true));
                                poppXmlNode.AppendChild(modElement);
                            }
                        }
                        (poppXmlNode as XmlElement).SetAttribute("TopID", topologyXmlNode.Attributes["ID"].Value);
                        // TopID has just been replaced by the definition's own ID. The name
                        // becomes the old name, an underscore and the topology name, so name
                        // Playback and topology Spk give Playback_Spk; without a name it is just
                        // the topology name.
                        string appTypeName = "";
                        if (poppXmlNode.Attributes["name"] != null)
                        {
                            appTypeName = poppXmlNode.Attributes["name"].Value + "_";
                        }
                        (poppXmlNode as XmlElement).SetAttribute("name", (appTypeName + topologyName));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a missing attribute on the topology or a block, lands
                // here; modules appended before it stay on the node.
                Logger.Instance.LogEx(LogMsgTypes.Error, ModelLogTag, "Failed to get RTC topology for:" + TopologyID, (ex.Message + "\r\n" + ex.StackTrace));
                qactResult.SetResult(QACT.Controller.RESULT.FAILURE, QACT.Controller.ERROR_CODE.FAILED_TO_GET_RTCINFO, "Failed to get RTC topology for: "+ TopologyID);
            }
            // Exceptions raised inside the try block are not rethrown, so callers learn of
            // failures only through this result.
            return qactResult;
        }

        

        //  Append COPP/POPP/MBDRC Modules XmlNote to passed "devXmlNode" for a particular usecase(Voice\\Adsp):
        //  It will fetch all the algorithms for asked topology IDs
        public void AppendCOPPModulesXmlForVoiceUsecase(ref XmlNode devXmlNode)
        {
            bool instancesSupported;
            this.m_qactSessionManager.IsInstanceIdsSupported(out instancesSupported);

            bool procIdSupported;
            this.m_qactSessionManager.ProcIDSupported(out procIdSupported);

            // Is_Topology counts only when its value is exactly true; otherwise the ID attribute
            // is treated as device IDs that are resolved through GetDeviceInfo.
            bool isTopologyMode = false;
            if (devXmlNode.Attributes["Is_Topology"] != null && (devXmlNode.Attributes["Is_Topology"].Value == "true"))
            {
                isTopologyMode = true;
            }

            // The ID attribute is read outside the try block, so a node without it throws to the
            // caller instead of being logged.
            string TopologyIDs = devXmlNode.Attributes["ID"].Value;
            try
            {
                //used for avs calibrations where individual calips will be created directly
                List<string> topologyIDList = new List<string>();
                // A paired ID is split by fixed positions into the first ten characters and the
                // ten after the one-character separator, so 0x10001000&0x10002000 gives 0x10001000
                // and 0x10002000; anything else is used whole as a single ID.
                if (TopologyIDs.Contains("&"))
                {
                    string tx_id = TopologyIDs.Substring(0, 10);
                    string rx_id = TopologyIDs.Substring(11, 10);

                    topologyIDList.Add(tx_id);
                    topologyIDList.Add(rx_id);
                }
                else
                {
                    topologyIDList.Add(TopologyIDs);
                }

                // Device mode: each ID names a device whose voice topology is looked up. The
                // joined values are written to the node's name, TopID, type and Topology_Name
                // after the loop, even when all are empty because no device resolved.
                if (isTopologyMode == false)
                {
                    // These accumulators join one entry per device or topology with an ampersand,
                    // in list order.
                    string topologyname = "";
                    string topologyId = "";
                    string type = "";
                    string u_TopologyName = "";

                    foreach (string id in topologyIDList)
                    {
                        //use this code to fetch data directly
                        com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.DeviceProperties dev = null;
                        // A device that cannot be found leaves dev null and is skipped entirely,
                        // adding nothing to any of the joined attributes.
                        m_qactSessionManager.GetDeviceInfo(ConverterUtils.ConvertStringToUI32(id), out dev);
                        if (dev != null)
                        {
                            // The device name is joined even when its topology definition turns
                            // out to be missing, so name can list more entries than TopID.
                            if (topologyname == "")
                            {
                                topologyname = dev.GetDeviceName();
                            }
                            else
                            {
                                topologyname = topologyname + "&" + dev.GetDeviceName();
                            }
                            string topoid = "";
                            com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.VoiceTopology voice_topo = dev.GetVoiceTopology();
                            // The device's voice topology ID, not the device ID, drives the
                            // definition lookup and the paraentTopologyId written below.
                            uint voiceTopologyId = voice_topo.TopologyId;

                            topoid = ConverterUtils.ConvertIDUInt32ToStr(voiceTopologyId);

                            XmlNode topologyXmlNode = null;
                            GetTopologyDefinitionRTC(null, AREA_GROUP.VOICE_COPP, voiceTopologyId, out topologyXmlNode);

                            //get algorithm configuration.
                            if (topologyXmlNode != null)
                            {
                                string topologyType = "";
                                // topologyType holds only this topology's type and is stamped on
                                // its modules, while type accumulates every type for the node
                                // attribute.
                                if (topologyId == "")
                                {
                                    topologyId = topoid;
                                    topologyType = topologyXmlNode.Attributes["type"].Value;
                                    type = topologyType;
                                }
                                else
                                {
                                    topologyId = topologyId + "&" + topoid;
                                    topologyType = topologyXmlNode.Attributes["type"].Value;
                                    type = type + "&" + topologyType;
                                }
                                if (u_TopologyName == "")
                                {
                                    u_TopologyName = topologyXmlNode.Attributes["name"].Value;
                                }
                                else
                                {
                                    u_TopologyName = u_TopologyName + "&" + topologyXmlNode.Attributes["name"].Value;
                                }

                                XmlDocument modDocument = devXmlNode.OwnerDocument;

                                foreach (XmlNode algoNode in topologyXmlNode)
                                {
                                    string moduleID_str = algoNode.Attributes["ID"].Value;
                                    IList<uint> ifaceList = null;
                                    DIRECTION direction;
                                    // The lookup choice follows the same rule as in the audio
                                    // method, with the voice topology ID passed as the owning
                                    // topology.
                                    if (instancesSupported == true && procIdSupported != false && algoNode.Attributes["instance_id"] != null)
                                    {
                                        uint instanceId = ConverterUtils.ConvertIDStrToUInt32(algoNode.Attributes["instance_id"].Value);
                                        GetAlgorithmBlockDefinitionRTC(ConverterUtils.ConvertIDStrToUInt32(moduleID_str), instanceId, voiceTopologyId, out direction, out ifaceList);
                                    }
                                    else
                                    {
                                        GetAlgorithmBlockDefinitionRTC(ConverterUtils.ConvertIDStrToUInt32(moduleID_str), out direction, out ifaceList);
                                    }
                                    // Blocks without an interface list are skipped before any
                                    // element is created for them.
                                    if (ifaceList == null)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        XmlElement modElement = modDocument.CreateElement(algoNode.Name);
                                        modElement.SetAttribute("ID", moduleID_str);
                                        modElement.SetAttribute("name", algoNode.Attributes["name"].Value);
                                        modElement.SetAttribute("type", topologyType);
                                        // gain_dependant and dynamicModule are copied verbatim,
                                        // and only when present on the block; the audio method
                                        // does not copy them.
                                        if (algoNode.Attributes["gain_dependant"] != null)
                                        {
                                            modElement.SetAttribute("gain_dependant", algoNode.Attributes["gain_dependant"].Value);
                                        }
                                        if (algoNode.Attributes["dynamicModule"] != null)
                                        {
                                            modElement.SetAttribute("dynamicModule", algoNode.Attributes["dynamicModule"].Value);
                                        }

                                        if (algoNode.Attributes["inBasicView"] != null || topologyXmlNode.Attributes["NewAdded"] != null)
                                        {
                                            modElement.SetAttribute("inBasicView", "true");
                                        }

                                        if (algoNode.Attributes["instance_id"] != null)
                                        {
                                            modElement.SetAttribute("instance_id", algoNode.Attributes["instance_id"].Value);
                                            modElement.SetAttribute("paraentTopologyId", topoid);
                                        }
                                        //add signal and slot data as child node
                                        XmlElement abviewElement = modDocument.CreateElement("AB_VIEW");
                                        XmlElement dataviewElement = modDocument.CreateElement("DATA_VIEW");
                                        abviewElement.AppendChild(dataviewElement);

                                        //create interface information
                                        foreach (uint ifaceId in ifaceList)
                                        {
                                            XmlElement ifaceElement = modDocument.CreateElement("Interface");
                                            ifaceElement.SetAttribute("I_id", ConverterUtils.ConvertIDUInt32ToStr(ifaceId));
                                            dataviewElement.AppendChild(ifaceElement);
                                        }
                                        modElement.AppendChild(modDocument.ImportNode(abviewElement, true));
                                        devXmlNode.AppendChild(modElement);
                                    }
                                }
                            }
                        }
                    }
                    (devXmlNode as XmlElement).SetAttribute("name", topologyname);
                    (devXmlNode as XmlElement).SetAttribute("TopID", topologyId);
                    (devXmlNode as XmlElement).SetAttribute("type", type);
                    (devXmlNode as XmlElement).SetAttribute("Topology_Name", u_TopologyName);
                }
                else
                {
                    // Topology mode: the IDs are used directly as topology IDs. Only name and type
                    // are joined, and TopID is set back to the original ID text, including any ID
                    // that was skipped.
                    string topologyname = "";
                    string type = "";
                    foreach (string topologyid in topologyIDList)
                    {
                        // This exact text is logged as invalid and contributes nothing, while the
                        // remaining IDs in the list are still processed.
                        if (topologyid.Equals("0x00000000"))
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, "Received invalid topology ID:0x00000000");
                        }
                        else
                        {
                            //use this code to fetch data using rt
                            XmlNode topologyXmlNode = null;
                            // Here the ID text goes through ConvertIDStrToUInt32, whereas device
                            // mode parses device IDs with ConvertStringToUI32.
                            GetTopologyDefinitionRTC(null, AREA_GROUP.VOICE_COPP, ConverterUtils.ConvertIDStrToUInt32(topologyid), out topologyXmlNode);
                            // A topology without a definition is skipped, as in the non-topology
                            // branch; the later IDs and the node's attributes are still handled.
                            if (topologyXmlNode == null)
                                continue;
                            if (topologyname == "")
                            {
                                topologyname = topologyXmlNode.Attributes["name"].Value;
                                type = topologyXmlNode.Attributes["type"].Value;
                            }
                            else
                            {
                                topologyname = topologyname + "&" + topologyXmlNode.Attributes["name"].Value;
                                type = type + "&" + topologyXmlNode.Attributes["type"].Value;
                            }

                            XmlDocument modDocument = devXmlNode.OwnerDocument;

                            // Children of the definition are walked in document order, so appended
                            // modules follow the definition's block order, topology after
                            // topology.
                            foreach (XmlNode algoNode in topologyXmlNode)
                            {
                                string moduleID_str = algoNode.Attributes["ID"].Value;
                                IList<uint> ifaceList = null;
                                DIRECTION direction;
                                if (instancesSupported == true && procIdSupported != false && algoNode.Attributes["instance_id"] != null)
                                {
                                    uint instanceId = ConverterUtils.ConvertIDStrToUInt32(algoNode.Attributes["instance_id"].Value);
                                    GetAlgorithmBlockDefinitionRTC(ConverterUtils.ConvertIDStrToUInt32(moduleID_str), instanceId, ConverterUtils.ConvertIDStrToUInt32(topologyid), out direction, out ifaceList);
                                }
                                else
                                {
                                    GetAlgorithmBlockDefinitionRTC(ConverterUtils.ConvertIDStrToUInt32(moduleID_str), out direction, out ifaceList);
                                }
                                if (ifaceList == null)
                                {
                                    continue;
                                }
                                else
                                {
                                    XmlElement modElement = modDocument.CreateElement(algoNode.Name);
                                    modElement.SetAttribute("ID", moduleID_str);
                                    modElement.SetAttribute("name", algoNode.Attributes["name"].Value);
                                    // Modules get the type string joined so far: if the first
                                    // topology's type is A and the second's is B, the first
                                    // topology's modules get A and the second's get A&B.
                                    modElement.SetAttribute("type", type);
                                    if (algoNode.Attributes["gain_dependant"] != null)
                                    {
                                        modElement.SetAttribute("gain_dependant", algoNode.Attributes["gain_dependant"].Value);
                                    }
                                    if (algoNode.Attributes["dynamicModule"] != null)
                                    {
                                        modElement.SetAttribute("dynamicModule", algoNode.Attributes["dynamicModule"].Value);
                                    }

                                    if (algoNode.Attributes["inBasicView"] != null || topologyXmlNode.Attributes["NewAdded"] != null)
                                    {
                                        modElement.SetAttribute("inBasicView", "true");
                                    }

                                    if (algoNode.Attributes["instance_id"] != null)
                                    {
                                        modElement.SetAttribute("instance_id", algoNode.Attributes["instance_id"].Value);
                                        // paraentTopologyId here is the topology ID text exactly
                                        // as it appeared in the split input list.
                                        modElement.SetAttribute("paraentTopologyId", topologyid);
                                    }
                                    //add signal and slot data as child node
                                    XmlElement abviewElement = modDocument.CreateElement("AB_VIEW");
                                    XmlElement dataviewElement = modDocument.CreateElement("DATA_VIEW");
                                    abviewElement.AppendChild(dataviewElement);

                                    //create interface information
                                    foreach (uint ifaceId in ifaceList)
                                    {
                                        XmlElement ifaceElement = modDocument.CreateElement("Interface");
                                        ifaceElement.SetAttribute("I_id", ConverterUtils.ConvertIDUInt32ToStr(ifaceId));
                                        dataviewElement.AppendChild(ifaceElement);
                                    }
                                    modElement.AppendChild(modDocument.ImportNode(abviewElement, true));
                                    devXmlNode.AppendChild(modElement);
                                }
                            }
                        }
                    }
                    (devXmlNode as XmlElement).SetAttribute("name", topologyname);
                    (devXmlNode as XmlElement).SetAttribute("TopID", TopologyIDs);
                    (devXmlNode as XmlElement).SetAttribute("type", type);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged with the full ID text. The method returns normally,
                // keeping any modules already appended, and if the exception came before the final
                // attribute writes, the node's previous name, TopID and type remain.
                Logger.Instance.LogEx(LogMsgTypes.Error, ModelLogTag, "Failed to get RTC topology for devID: " + TopologyIDs, ex.Message + "\r\n" + ex.StackTrace);
            }
        }
    }
}
