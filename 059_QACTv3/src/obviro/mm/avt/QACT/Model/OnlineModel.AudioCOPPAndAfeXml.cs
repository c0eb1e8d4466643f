/*
 * Builds the real-time calibration XML view of a topology by appending module elements under a
 * node the caller supplies, changing that node in place. Each module element carries an
 * AB_VIEW/DATA_VIEW list of interface IDs. The COPP method first works out which topology IDs
 * apply. It takes them from device info plus an app type ID, from the node's TopID when the device
 * is unknown, or from the node's own ID when the node is flagged as a topology. The AFE method
 * does the same for AFE port and codec handles, adding fixed sidetone and ADIE topology IDs. Both
 * ask the session manager whether instance IDs and processor IDs are supported before choosing how
 * to look up each module. The COPP method keeps a user-chosen app type ID and the last seen COPP
 * handle name and device ID in fields that persist between calls; a change in either of the last
 * two clears that choice.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.Enums;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using ResourcesLibrary;
namespace obviro.mm.avt.QACT.Model
{
    public partial class OnlineModel : QACTModel, IOnlineModel
    {
        /// <summary>
        /// Fills devXmlNode with the module elements of its topology or topologies and sets its
        /// name, TopID and type attributes. Children are only appended and never removed, so
        /// calling twice on the same node adds the modules twice. It reports success with a warning
        /// when several app types map to different topologies and none is chosen. Any exception
        /// inside the try yields a failure result, and children appended before the throw stay in
        /// place.
        /// </summary>
        private QACTRESULT AppendCOPPModulesXmlForAudioUsecase(ref XmlNode devXmlNode)
        {
            // Both flags gate the instance-aware module lookup below; each module also needs its
            // own instance_id attribute for that path to be taken.
            bool instancesSupported;
            m_qactSessionManager.IsInstanceIdsSupported(out instancesSupported);

            bool procIdSupported;
            m_qactSessionManager.ProcIDSupported(out procIdSupported);

            QACTRESULT retVal = new QACTRESULT();

            // Is_Topology must be exactly the string "true", since the comparison is
            // case-sensitive; a missing attribute or any other value, "True" included, keeps the
            // device path.
            bool isTopology = false;
            if ((devXmlNode.Attributes["Is_Topology"] != null) && (devXmlNode.Attributes["Is_Topology"].Value == "true"))
            {
                isTopology = true;
            }

            // ID is read outside the try, so a node without it raises an exception to the caller
            // instead of returning a failure result.
            string id = devXmlNode.Attributes["ID"].Value;

            try
            {
                List<string> qactDevID = new List<string>();
                // A combined Tx&Rx ID is cut by position, not split. Characters 0 to 9 become the
                // first ID and the 10 characters from index 11 the second. That fits two
                // 10-character IDs around an '&' at index 10, e.g. 0x00010001&0x00010002. A
                // shorter value throws and ends in the failure result.
                if (id.Contains("&"))
                {
                    string TxId = id.Substring(0, 10);
                    string RxId = id.Substring(11, 10);
                    qactDevID.Add(TxId);
                    qactDevID.Add(RxId);
                }
                else
                {
                    // Only a single ID takes part in tracking the selection; combined IDs leave
                    // the remembered handle and device untouched.
                    qactDevID.Add(id);
                    // When the node sits under a COPP_HANDLE, a handle name different from the
                    // previous call discards the user-chosen app type, so it is not carried over
                    // to another COPP.
                    if (devXmlNode.ParentNode != null && devXmlNode.ParentNode.Name == "COPP_HANDLE")
                    {
                        string actCoppId = devXmlNode.ParentNode.Attributes["name"].Value;
                        if (this.m_prevActCoppID != actCoppId)
                        {
                            this.m_userProvidedActCoppAppTypeID = "";
                            this.m_prevActCoppID = actCoppId;
                        }
                    }
                    // Same rule per device ID: a new device clears the stored choice, while
                    // repeated calls for the same device keep it.
                    if (this.m_prevActDevID != id)
                    {
                        this.m_userProvidedActCoppAppTypeID = "";
                        this.m_prevActDevID = id;
                    }
                }


                // TopID is used later only when the device lookup fails; it is parsed here with
                // the same fixed-position split as the ID.
                List<string> topIds = new List<string>();
                string topIdString = "";

                if (devXmlNode.Attributes["TopID"] != null)
                {
                    topIdString = devXmlNode.Attributes["TopID"].Value;
                    //Get supplied previous topology parsed

                    if (topIdString.Contains("&"))
                    {
                        string TxId = topIdString.Substring(0, 10);
                        string RxId = topIdString.Substring(11, 10);
                        topIds.Add(TxId);
                        topIds.Add(RxId);
                    }
                    else
                    {
                        topIds.Add(topIdString);
                    }
                }


                // appTypeName is set whenever either source of an app type exists, the node's
                // appTypeID attribute or the stored user choice.
                if (((XmlElement)devXmlNode).HasAttribute("appTypeID") || this.m_userProvidedActCoppAppTypeID != "" )
                {
                    //For a known appTypeID use it as the App Type ID for formulating the topology
                    string appTypeID = "";

                    // A stored user choice wins over the node's appTypeID. Only when none is
                    // stored is the node's value used, and then all three tracking fields are
                    // cleared.
                    if (this.m_userProvidedActCoppAppTypeID != "")
                    {
                        appTypeID = this.m_userProvidedActCoppAppTypeID;
                    }
                    else
                    {
                        appTypeID = devXmlNode.Attributes["appTypeID"].Value;
                        //Make sure that the packed App Type Id is reset for the next query based on the fetched active app type ID from the target
                        this.m_userProvidedActCoppAppTypeID = "";
                        this.m_prevActCoppID = "";
                        this.m_prevActDevID = "";
                    }
                    string appName = "";
                    m_qactSessionManager.GetIndexName(TABLE_INDEX.APPTYPE, ConverterUtils.ConvertStringToUI32(appTypeID), out appName, false);
                    // An empty name from the index lookup is treated as no entry, and the raw app
                    // type ID string is shown as the name instead.
                    if (appName == "")
                    {
                        ((XmlElement)devXmlNode).SetAttribute("appTypeName", appTypeID);
                    }
                    else
                    {
                        ((XmlElement)devXmlNode).SetAttribute("appTypeName", appName);
                    }
                }

                // These accumulate over the Tx and Rx devices. Device names, topology IDs and
                // types are joined with '&' in device order, while TopologyName keeps only the
                // last resolved topology's name.
                string newdevIDName = "";
                string joinedTopIds = "";
                string TopologyType = "";
                string TopologyName = "";
                // Set when the session manager returns no device for an ID; the TopID attribute
                // then supplies the topology instead.
                Boolean isIdBasedTopology = false;
                if (!isTopology)
                {

                    // Each ID is looked up as a device; a combined ID gives a Tx pass and then an
                    // Rx pass, both appending to the same node.
                    foreach (string qactDevIdStr in qactDevID)
                    {
                        DeviceProperties devinfo = null;
                        m_qactSessionManager.GetDeviceInfo(ConverterUtils.ConvertStringToUI32(qactDevIdStr), out devinfo);
                        if (devinfo != null)
                        {
                            if (newdevIDName == "")
                            {
                                newdevIDName = devinfo.GetDeviceName();
                            }
                            else
                            {
                                newdevIDName = newdevIDName + "&" + devinfo.GetDeviceName();
                            }
                            string qactTopId = "";
                            string qactGoldenTopId = "";
                            string receivedTopId = "";
                            // The device's list pairs app type IDs with topology IDs and is
                            // searched in the branches below.
                            AudioTopologyList devTopIds = devinfo.GetAudioTopology();

                            //if appTypeID is available as the variable attribute in node then it should be favoured for sending it to the algorithm state generation file
                            if (((XmlElement)devXmlNode).HasAttribute("appTypeID"))
                            {
                                // Here the target-reported TopID is used as it is. The topology ID
                                // from the device list only serves to log a mismatch, and an app
                                // type absent from that list skips the check.
                                receivedTopId = devXmlNode.Attributes["TopID"].Value;
                                string appTypeID = devXmlNode.Attributes["appTypeID"].Value;
                                AudioTopology returnedAudTopo = devTopIds.AudioTopologies.Find(x => x.AppTypeId == ConverterUtils.ConvertStringToUI32(appTypeID));
                                if (returnedAudTopo != null)
                                {
                                    qactGoldenTopId = ConverterUtils.ConvertIDUInt32ToStr(returnedAudTopo.TopologyId);
                                }
                                if (qactGoldenTopId != "" && !string.Equals(qactGoldenTopId, receivedTopId))
                                {
                                    string errorString = "Topology ID:" + receivedTopId + " received from target does not match with expected topology ID:" + qactGoldenTopId + " for the App Type ID:" + appTypeID;
                                    Logger.Instance.Log(LogMsgTypes.Error, ModelLogTag, errorString, Logger.Instance.MainLogControlId);
                                }
                                qactTopId = receivedTopId;
                            }
                            else
                            {
                                // With no app type from the node or the user, a topology can only
                                // be inferred when every entry of the device list shares one
                                // topology ID.
                                if (this.m_userProvidedActCoppAppTypeID == "")
                                {
                                    var hasUniqueValues = false;
                                    // Compares neighbours: any adjacent pair that differs means at
                                    // least two topologies. E.g. IDs A, A, B stop at i = 1 with
                                    // the flag set. A, A, A leave it false and entry 0 is used. A
                                    // list with one entry also leaves it false.
                                    for (int i = 0; i < devTopIds.AudioTopologies.Count - 1; i++)
                                    {
                                        UInt32 fromTop = devTopIds.AudioTopologies[i].TopologyId;
                                        UInt32 toTop = devTopIds.AudioTopologies[i + 1].TopologyId;
                                        if (!(Object.Equals(fromTop, toTop)))
                                        {
                                            hasUniqueValues = true;
                                            break;
                                        }
                                    }
                                    // In the ambiguous case qactGoldenTopId stays empty, so this
                                    // device adds no modules, yet its name is still recorded and
                                    // the result asks for an active app type.
                                    if (hasUniqueValues)
                                    {
                                        string message = "Need to select active app type to find proper COPP Topology";
                                        retVal.SetResult(RESULT.SUCCESS_WITH_WARNING, ERROR_CODE.RTC_NO_ACTIVE_APPTYPE,
                                        message);
                                    }
                                    else
                                    {
                                        qactGoldenTopId = ConverterUtils.ConvertIDUInt32ToStr(devTopIds.AudioTopologies[0].TopologyId);
                                    }
                                    qactTopId = qactGoldenTopId;
                                }
                                else if (this.m_userProvidedActCoppAppTypeID != "")
                                {
                                    // get the top id based on the updated App Type ID.
                                    string appTypeID = this.m_userProvidedActCoppAppTypeID;
                                    AudioTopology returnedAudTopo = devTopIds.AudioTopologies.Find(x => x.AppTypeId == ConverterUtils.ConvertStringToUI32(appTypeID));
                                    if (returnedAudTopo != null)
                                    {
                                        qactTopId = ConverterUtils.ConvertIDUInt32ToStr(returnedAudTopo.TopologyId);
                                        ((XmlElement)devXmlNode).SetAttribute("appTypeID", appTypeID);
                                        ((XmlElement)devXmlNode).SetAttribute("TopID", qactTopId);
                                    }
                                }
                            }


                            // Only a resolved topology ID is expanded; otherwise this device
                            // contributes nothing to TopID or type.
                            if (qactTopId != "")
                            {
                                ResourcesLibrary.DIRECTION direction = devinfo.GetDirection();
                                AREA devDirection = AREA.UNKNOWN;
                                // Only RX maps to RX calibration. Every other direction,
                                // unknown included, is treated as TX.
                                if (direction == ResourcesLibrary.DIRECTION.RX)
                                {
                                    devDirection = AREA.CALIBRATION_RX;
                                }
                                else
                                {
                                    devDirection = AREA.CALIBRATION_TX;
                                }
                                XmlNode nodesInfo = null;
                                // The definition is fetched by device, calibration area and
                                // topology, and its children are the modules. A null definition
                                // makes the attribute reads below throw, which ends in the failure
                                // result.
                                GetTopologyDefinition(devinfo.DeviceId, devDirection, ConverterUtils.ConvertIDStrToUInt32(qactTopId), out nodesInfo);
                                string topologyType = "";
                                // Example: Tx and Rx with topology IDs T1, T2 and types t1, t2
                                // give TopID "T1&T2" and type "t1&t2". Each module still gets only
                                // its own device's type through topologyType.
                                if (joinedTopIds == "")
                                {
                                    joinedTopIds = qactTopId;
                                    topologyType = nodesInfo.Attributes["type"].Value;
                                    TopologyType = topologyType;
                                }
                                else
                                {
                                    joinedTopIds = joinedTopIds + "&" + qactTopId;
                                    topologyType = nodesInfo.Attributes["type"].Value;
                                    TopologyType = TopologyType + "&" + topologyType;
                                }
                                TopologyName = nodesInfo.Attributes["name"].Value;

                                XmlDocument doc = devXmlNode.OwnerDocument;
                                // Each child of the definition is one module; it is copied under
                                // devXmlNode only when its interface list is found.
                                foreach (XmlNode info in nodesInfo)
                                {
                                    string moduleIdStr = info.Attributes["ID"].Value;

                                    IList<uint> mInterfeaces;
                                    // The instance-aware lookup needs both session flags and an
                                    // instance_id on the module, and it also passes the topology
                                    // ID. The fallback identifies the block by module ID alone.
                                    if (instancesSupported && procIdSupported != false && info.Attributes["instance_id"] != null)
                                    {
                                        ResourcesLibrary.DIRECTION dir;
                                        uint instId = ConverterUtils.ConvertIDStrToUInt32(info.Attributes["instance_id"].Value);
                                        GetAlgorithmBlockDefinitionRTC(ConverterUtils.ConvertIDStrToUInt32(moduleIdStr), instId, ConverterUtils.ConvertIDStrToUInt32(qactTopId), out dir, out mInterfeaces);
                                    }
                                    else
                                    {
                                        ResourcesLibrary.DIRECTION dir;
                                        GetAlgorithmBlockDefinitionRTC(ConverterUtils.ConvertIDStrToUInt32(moduleIdStr), out dir, out mInterfeaces);
                                    }
                                    // A null interface list drops the module from the output
                                    // entirely; an empty list still adds it, with an empty
                                    // DATA_VIEW.
                                    if (mInterfeaces != null)
                                    {
                                        // The copy keeps the definition's element name, and its
                                        // type is this device's topology type rather than the
                                        // joined one.
                                        XmlElement node = doc.CreateElement(info.Name);
                                        node.SetAttribute("ID", moduleIdStr);
                                        node.SetAttribute("name", info.Attributes["name"].Value);
                                        node.SetAttribute("type", topologyType);
                                        if (info.Attributes["gain_dependant"] != null)
                                        {
                                            node.SetAttribute("gain_dependant", info.Attributes["gain_dependant"].Value);
                                        }
                                        if (info.Attributes["dynamicModule"] != null)
                                        {
                                            node.SetAttribute("dynamicModule", info.Attributes["dynamicModule"].Value);
                                        }

                                        // inBasicView becomes "true" whenever the module has the
                                        // attribute with any value, or the whole topology is
                                        // flagged NewAdded; the module's own value is never
                                        // copied.
                                        if (info.Attributes["inBasicView"] != null || nodesInfo.Attributes["NewAdded"] != null)
                                        {
                                            node.SetAttribute("inBasicView", "true");
                                        }

                                        // Instance modules also record the topology they belong
                                        // to, under the attribute name paraentTopologyId exactly
                                        // as spelled.
                                        if (info.Attributes["instance_id"] != null)
                                        {
                                            node.SetAttribute("instance_id", info.Attributes["instance_id"].Value);
                                            node.SetAttribute("paraentTopologyId", qactTopId);
                                        }

                                        // Each module gets AB_VIEW containing DATA_VIEW containing
                                        // one Interface per ID, in list order, with I_id formatted
                                        // by ConvertIDUInt32ToStr.
                                        XmlElement Abview = doc.CreateElement("AB_VIEW");
                                        XmlElement dataView = doc.CreateElement("DATA_VIEW");

                                        Abview.AppendChild(dataView);
                                        foreach (uint Interface in mInterfeaces)
                                        {
                                            XmlElement InterfaceNode = doc.CreateElement("Interface");
                                            InterfaceNode.SetAttribute("I_id", ConverterUtils.ConvertIDUInt32ToStr(Interface));
                                            dataView.AppendChild(InterfaceNode);
                                        }

                                        // ImportNode with deep set to true attaches a full copy of
                                        // the built view, not the built element itself.
                                        node.AppendChild(doc.ImportNode(Abview, true));
                                        devXmlNode.AppendChild(node);
                                    }
                                }
                            }
                        }
                        else
                        {
                            //COPP is ID based Topology.Hence consider ID as Topology ID.
                            isIdBasedTopology = true;
                            // Stops at the first unknown device. If Tx is known and Rx is not, the
                            // Tx modules already appended stay, and the ID-based branch then
                            // appends the TopID topologies as well.
                            break;
                        }
                    }
                    // On the device path the node's name becomes the joined device names, and
                    // TopID is replaced by the resolved IDs.
                    if (!isIdBasedTopology)
                    {
                        ((XmlElement)devXmlNode).SetAttribute("name", newdevIDName);
                        ((XmlElement)devXmlNode).SetAttribute("TopID", joinedTopIds);
                        ((XmlElement)devXmlNode).SetAttribute("type", TopologyType);
                        ((XmlElement)devXmlNode).SetAttribute("Topology_Name", TopologyName);
                    }
                    else
                    {
                        // Without a TopID attribute the ID-based case adds nothing and leaves the
                        // node's attributes as they were.
                        if (topIds.Count > 0)
                        {
                            string topIDName = "";
                            string topIDtype = "";
                            foreach (string TopId in topIds)
                            {
                                XmlNode nodesInfo = null;
                                // No device or area is known here, so the definition is fetched by
                                // topology ID with a null first argument and AREA_GROUP.UNKNOWN.
                                GetTopologyDefinitionRTC(null, AREA_GROUP.UNKNOWN, ConverterUtils.ConvertIDStrToUInt32(TopId), out nodesInfo);
                                // Names and types are joined in TopID order, the first part before
                                // the second.
                                if (topIDName == "")
                                {
                                    topIDName = nodesInfo.Attributes["name"].Value;
                                    topIDtype = nodesInfo.Attributes["type"].Value;
                                }
                                else
                                {
                                    topIDName = topIDName + "&" + nodesInfo.Attributes["name"].Value;
                                    topIDtype = topIDtype + "&" + nodesInfo.Attributes["type"].Value;
                                }
                                XmlDocument doc = devXmlNode.OwnerDocument;
                                foreach (XmlNode TopInfo in nodesInfo)
                                {
                                    // The element is created before the interface lookup here, but
                                    // it is attached only when that list is non-null.
                                    XmlElement node = doc.CreateElement(TopInfo.Name);

                                    string moduleIdStr = TopInfo.Attributes["ID"].Value;

                                    IList<uint> mInterfeaces;
                                    if (instancesSupported  && procIdSupported != false && TopInfo.Attributes["instance_id"] != null)
                                    {
                                        ResourcesLibrary.DIRECTION dir;
                                        uint instId = ConverterUtils.ConvertIDStrToUInt32(TopInfo.Attributes["instance_id"].Value);
                                        GetAlgorithmBlockDefinitionRTC(ConverterUtils.ConvertIDStrToUInt32(moduleIdStr), instId, ConverterUtils.ConvertIDStrToUInt32(TopId), out dir, out mInterfeaces);
                                    }
                                    else
                                    {
                                        ResourcesLibrary.DIRECTION dir;
                                        GetAlgorithmBlockDefinitionRTC(ConverterUtils.ConvertIDStrToUInt32(moduleIdStr), out dir, out mInterfeaces);
                                    }
                                    if (mInterfeaces != null)
                                    {
                                        node.SetAttribute("ID", moduleIdStr);
                                        node.SetAttribute("name", TopInfo.Attributes["name"].Value);
                                        // topIDtype holds the types joined so far, so modules of
                                        // the first topology get e.g. "t1" while those of the
                                        // second get "t1&t2".
                                        node.SetAttribute("type", topIDtype);
                                        if (TopInfo.Attributes["gain_dependant"] != null)
                                        {
                                            node.SetAttribute("gain_dependant", TopInfo.Attributes["gain_dependant"].Value);
                                        }
                                        if (TopInfo.Attributes["dynamicModule"] != null)
                                        {
                                            node.SetAttribute("dynamicModule", TopInfo.Attributes["dynamicModule"].Value);
                                        }
                                        if (TopInfo.Attributes["inBasicView"] != null || nodesInfo.Attributes["NewAdded"] != null)
                                        {
                                            node.SetAttribute("inBasicView", "true");
                                        }

                                        if (TopInfo.Attributes["instance_id"] != null)
                                        {
                                            node.SetAttribute("instance_id", TopInfo.Attributes["instance_id"].Value);
                                            node.SetAttribute("paraentTopologyId", TopId);
                                        }

                                        XmlElement Abview = doc.CreateElement("AB_VIEW");
                                        XmlElement dataView = doc.CreateElement("DATA_VIEW");
                                        Abview.AppendChild(dataView);
                                        foreach (uint Interface in mInterfeaces)
                                        {
                                            XmlElement InterfaceNode = doc.CreateElement("Interface");
                                            InterfaceNode.SetAttribute("I_id", ConverterUtils.ConvertIDUInt32ToStr(Interface));
                                            dataView.AppendChild(InterfaceNode);
                                        }
                                        node.AppendChild(doc.ImportNode(Abview, true));
                                        devXmlNode.AppendChild(node);
                                    }
                                }
                            }
                            ((XmlElement)devXmlNode).SetAttribute("name", topIDName);
                            ((XmlElement)devXmlNode).SetAttribute("TopID", topIdString);
                            ((XmlElement)devXmlNode).SetAttribute("type", topIDtype);
                        }
                    }
                }
                else
                {
                    // A node marked as a topology uses its own ID, split as above, as the topology
                    // IDs, with the same per-module expansion as the ID-based case.
                    string topIDName = "";
                    string topIDtype = "";
                    foreach (string TopId in qactDevID)
                    {
                        XmlNode nodesInfo = null;
                        GetTopologyDefinitionRTC(null, AREA_GROUP.UNKNOWN, ConverterUtils.ConvertIDStrToUInt32(TopId), out nodesInfo);
                        if (topIDName == "")
                        {
                            topIDName = nodesInfo.Attributes["name"].Value;
                            topIDtype = nodesInfo.Attributes["type"].Value;
                        }
                        else
                        {
                            topIDName = topIDName + "&" + nodesInfo.Attributes["name"].Value;
                            topIDtype = topIDtype + "&" + nodesInfo.Attributes["type"].Value;
                        }
                        XmlDocument doc = devXmlNode.OwnerDocument;
                        foreach (XmlNode TopInfo in nodesInfo)
                        {
                            XmlElement node = doc.CreateElement(TopInfo.Name);

                            string moduleIdStr = TopInfo.Attributes["ID"].Value;

                            IList<uint> mInterfeaces;
                            if (instancesSupported && procIdSupported != false && TopInfo.Attributes["instance_id"] != null)
                            {                               
                                ResourcesLibrary.DIRECTION dir;
                                uint instId = ConverterUtils.ConvertIDStrToUInt32(TopInfo.Attributes["instance_id"].Value);
                                GetAlgorithmBlockDefinitionRTC(ConverterUtils.ConvertIDStrToUInt32(moduleIdStr), instId, ConverterUtils.ConvertIDStrToUInt32(TopId), out dir, out mInterfeaces);
                            }
                            else
                            {
                                ResourcesLibrary.DIRECTION dir;
                                GetAlgorithmBlockDefinitionRTC(ConverterUtils.ConvertIDStrToUInt32(moduleIdStr), out dir, out mInterfeaces);
                            }
                            if (mInterfeaces != null)
                            {
                                node.SetAttribute("ID", moduleIdStr);
                                node.SetAttribute("name", TopInfo.Attributes["name"].Value);
                                node.SetAttribute("type", topIDtype);
                                if (TopInfo.Attributes["gain_dependant"] != null)
                                {
                                    node.SetAttribute("gain_dependant", TopInfo.Attributes["gain_dependant"].Value);
                                }
                                if (TopInfo.Attributes["dynamicModule"] != null)
                                {
                                    node.SetAttribute("dynamicModule", TopInfo.Attributes["dynamicModule"].Value);
                                }
                                if (TopInfo.Attributes["inBasicView"] != null || nodesInfo.Attributes["NewAdded"] != null)
                                {
                                    node.SetAttribute("inBasicView", "true");
                                }
                                if (TopInfo.Attributes["instance_id"] != null)
                                {
                                    node.SetAttribute("instance_id", TopInfo.Attributes["instance_id"].Value);
                                    node.SetAttribute("paraentTopologyId", TopId);
                                }
                                XmlElement Abview = doc.CreateElement("AB_VIEW");
                                XmlElement dataView = doc.CreateElement("DATA_VIEW");
                                Abview.AppendChild(dataView);
                                foreach (uint Interface in mInterfeaces)
                                {
                                    XmlElement InterfaceNode = doc.CreateElement("Interface");
                                    InterfaceNode.SetAttribute("I_id", ConverterUtils.ConvertIDUInt32ToStr(Interface));
                                    dataView.AppendChild(InterfaceNode);
                                }
                                node.AppendChild(doc.ImportNode(Abview, true));
                                devXmlNode.AppendChild(node);


                            }
                        }
                    }
                    ((XmlElement)devXmlNode).SetAttribute("name", topIDName);
                    ((XmlElement)devXmlNode).SetAttribute("TopID", id);
                    ((XmlElement)devXmlNode).SetAttribute("type", topIDtype);
                }

            }
            catch (Exception e)
            {
                // Any exception inside the try, whether from substring cuts, lookups or missing
                // attributes, is logged with its stack trace and becomes a failure result that
                // replaces any earlier warning.
                Logger.Instance.LogEx(LogMsgTypes.Error, ModelLogTag, "Failed to get RTC topology for devID: " + id, e.Message + "\r\n" + e.StackTrace);
                retVal.SetResult(RESULT.FAILURE, ERROR_CODE.FAILED_TO_GET_RTCINFO, "Failed to get RTC topology for devID: " + id);
            }
            return retVal;
        }

        /// <summary>
        /// Appends AFE or codec topology wrapper elements, each holding its modules, under xmlNode
        /// and renames the node from its ID. Nothing is returned, and a failure for one topology is
        /// logged without stopping the others. Node names other than AFE_PORTID and ADIE_HANDLE
        /// return before any change.
        /// </summary>
        private void AppendModulesXmlForAfe(bool isAudio, string nodeName, ref XmlNode xmlNode)
        {
            bool instancesSupported;
            m_qactSessionManager.IsInstanceIdsSupported(out instancesSupported);

            bool procIdSupported;
            m_qactSessionManager.ProcIDSupported(out procIdSupported);

            // topId is compared to these exact strings, so only this exact text, case included,
            // selects the sidetone lookup and element.
            string SideToneId = "0xAFE00000";
            string AdieID = "0xAD1E0000";

            List<string> qactDevID = new List<string>();
            string name = "";
            string id = "";
            // top_id is optional; when it is absent, only the fixed IDs added below are expanded.
            if (xmlNode.Attributes["top_id"] != null)
            {
                id = xmlNode.Attributes["top_id"].Value;

                // Splits on '&' and drops empty parts. Anything other than exactly two parts adds
                // no topology from top_id, e.g. "A&" yields one part and is skipped.
                if (id.Contains("&"))
                {
                    string[] devIds = id.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);

                    if (devIds.Length == 2)
                    {
                        string TxId = devIds[0];
                        string RxId = devIds[1];
                        qactDevID.Add(TxId);
                        qactDevID.Add(RxId);
                    }
                }
                else
                {
                    qactDevID.Add(id);
                }
            }

            string elementName = "";
            switch (nodeName)
            {
                // AFE ports add the sidetone topology only outside the audio use case.
                case "AFE_PORTID":
                    elementName = "AFE_";
                    if (!isAudio)
                    {
                        qactDevID.Add(SideToneId);
                    }
                    break;
                // Codec handles always add the fixed ADIE topology after any IDs taken from
                // top_id.
                case "ADIE_HANDLE":

                    qactDevID.Add(AdieID);
                    elementName = "CODEC_";

                    break;
                default:
                    return;
            }
            // ID is required and read outside any try, so a node without it throws to the caller.
            string devIDStr = xmlNode.Attributes["ID"].Value;
            List<string> codecIds = new List<string>();
            if (devIDStr.Contains("&"))
            {
                string[] devIds = devIDStr.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);

                if (devIds.Length == 2)
                {
                    string TxId = devIds[0];
                    string RxId = devIds[1];
                    codecIds.Add(TxId);
                    codecIds.Add(RxId);
                }
                // The first part is labelled TX and every later one RX, so ID "1&2" on an
                // AFE_PORTID gives name "AFE_TX_1&AFE_RX_2". If ID contains '&' but does not give
                // two parts, name stays empty.
                for (int i = 0; i < codecIds.Count; i++)
                {
                    if (name == "")
                    {
                        name = elementName + "TX_" + codecIds[i];
                    }
                    else
                    {
                        name = name + "&" + elementName + "RX_" + codecIds[i];
                    }
                }
            }
            else
            {
                // A single ID gives e.g. "CODEC_5" for an ADIE handle with ID 5.
                codecIds.Add(devIDStr);
                name = elementName + devIDStr;
            }
            ((XmlElement)xmlNode).SetAttribute("name", name);

            // Topologies are expanded in list order, top_id parts first and then sidetone or ADIE,
            // each in its own try.
            for (int i = 0; i < qactDevID.Count; i++)
            {
                string topId = qactDevID[i];
                try
                {
                    XmlNode nodesInfo = null;
                    if (topId == SideToneId)
                    {
                        // Sidetone uses the definition call that takes only an ID; every other ID
                        // uses the RTC call restricted to AREA_GROUP.AFE.
                        GetTopologyDefinition(ConverterUtils.ConvertStringToUI32(topId), out nodesInfo);
                    }
                    else
                    {
                        GetTopologyDefinitionRTC(null, AREA_GROUP.AFE, ConverterUtils.ConvertStringToUI32(topId),
                                                 out nodesInfo);
                    }

                    // A null definition is skipped without logging, and nothing is appended for
                    // it.
                    if (nodesInfo != null)
                    {
                        XmlDocument doc = xmlNode.OwnerDocument;
                        XmlElement node = null;
                        // The wrapper's name depends first on the sidetone ID, then on a
                        // definition type of exactly "RX"; any other type counts as TX.
                        if (topId == SideToneId)
                        {
                            node = doc.CreateElement("AFE_Sidetone");
                        }
                        else if (nodesInfo.Attributes["type"].Value == "RX")
                        {
                            node = doc.CreateElement("AFE_RX_TOPOLOGY");
                        }
                        else
                        {
                            node = doc.CreateElement("AFE_TX_TOPOLOGY");
                        }
                        node.SetAttribute("type", nodesInfo.Attributes["type"].Value);
                        node.SetAttribute("name", nodesInfo.Attributes["name"].Value);
                        // Every wrapper gets dummy="true", while each module below keeps the
                        // definition's element name.
                        node.SetAttribute("dummy", "true");
                        foreach (XmlNode info in nodesInfo)
                        {
                            // A module is added even when its interface list is null; it then has
                            // no AB_VIEW child.
                            XmlElement subNode = doc.CreateElement(info.Name);

                            subNode.SetAttribute("ID", info.Attributes["ID"].Value);
                            subNode.SetAttribute("name", info.Attributes["name"].Value);
                            if (info.Attributes["instance_id"] != null)
                            {
                                subNode.SetAttribute("instance_id", info.Attributes["instance_id"].Value);
                                subNode.SetAttribute("paraentTopologyId", topId);
                            }

                            uint moduleId = ConverterUtils.ConvertIDStrToUInt32(info.Attributes["ID"].Value);
                            IList<uint> mInterfeaces;
                            // Same gate as the COPP path: both session flags plus a module
                            // instance_id select the instance-aware lookup with this topology ID.
                            if (instancesSupported && procIdSupported != false && info.Attributes["instance_id"] != null)
                            {
                                ResourcesLibrary.DIRECTION dir;
                                uint instId = ConverterUtils.ConvertIDStrToUInt32(info.Attributes["instance_id"].Value);
                                GetAlgorithmBlockDefinitionRTC(moduleId, instId, ConverterUtils.ConvertIDStrToUInt32(topId), out dir, out mInterfeaces);
                            }
                            else
                            {
                                ResourcesLibrary.DIRECTION dir;
                                GetAlgorithmBlockDefinitionRTC(moduleId, out dir, out mInterfeaces);
                            }
                            if (mInterfeaces != null)
                            {
                                XmlElement Abview = doc.CreateElement("AB_VIEW");
                                XmlElement dataView = doc.CreateElement("DATA_VIEW");
                                Abview.AppendChild(dataView);
                                foreach (uint Interface in mInterfeaces)
                                {
                                    XmlElement InterfaceNode = doc.CreateElement("Interface");
                                    InterfaceNode.SetAttribute("I_id", ConverterUtils.ConvertIDUInt32ToStr(Interface));
                                    dataView.AppendChild(InterfaceNode);
                                }
                                subNode.AppendChild(doc.ImportNode(Abview, true));
                            }

                            // NewAdded on the topology forces inBasicView on every module, as in
                            // the COPP path.
                            if (info.Attributes["inBasicView"] != null || nodesInfo.Attributes["NewAdded"] != null)
                            {
                                subNode.SetAttribute("inBasicView", "true");
                            }

                            node.AppendChild(subNode);
                        }


                        // The wrapper is attached only after all its modules are built, so an
                        // exception part way through leaves this topology out entirely.
                        xmlNode.AppendChild(node);
                    }
                }
                catch (Exception e)
                {
                    // Only the topology ID and exception details are logged; the loop then moves
                    // to the next ID.
                    Logger.Instance.LogEx(LogMsgTypes.Error, ModelLogTag, "Failed to get RTC topology for:" + topId,
                                          e.Message + "\r\n" + e.StackTrace);
                }
            }
        }
    }
}
