/*
 * Builds XML views of the module (block), interface and topology definitions held by this context
 * for callers of the session manager. Module definitions come from two maps: XML strings in
 * m_ADSPMIDBlockDefMap and objects in m_ADSPMIDBlockObjectMap. The block-list methods merge both
 * maps, and where stored XML lacks a data view or direction they fill it in from m_pluginManager.
 * Custom OpenDSP interface definitions are kept as XML strings in
 * m_CustomADSPInterfaceDefinitions; the Import and Update methods fill that map, and the getters
 * and GetAllADSPDefinitions read it. Topology lookups search AreaDefinitions or
 * RtcTopologyDefinitions and tag each module that has no parameters with emptyModule="true".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using obviro.mm.avt.UtilityLib;
using ResourcesLibrary;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using System.Xml.Linq;
using ConverterUtils = obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils;
using DSP_TYPE = obviro.mm.avt.UtilityLib.Enums.DSP_TYPE;

using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.PluginManager;
using obviro.mm.avt.FeaturePluginHost;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    /// <summary>
    /// This class encapsulates the definition of a file. It maintains 
    /// dictionaries of all definitions like parameter, block, topology
    /// test vectors with respect to an ACDB File.
    /// </summary>
    internal partial class XMLPredefinitionContext : IDisposable
    {
        #region Module Definitions

        /// <summary>
        /// Returns one BLOCK_LIST with XML-map blocks first, then object-map modules. XML blocks
        /// without a data view or a "type" attribute get them from the plugin manager. The result
        /// is always SUCCESS: plugin failures only leave those parts out.
        /// </summary>
        internal QSM_RESULT GetAllBlockDefinitions(out XmlNode blockListNode)
        {
            // Every node in the result is owned by this document, so each definition is imported
            // into it before being appended; AppendChild rejects nodes from another document.
            XmlDocument retDef = new XmlDocument();
            blockListNode = retDef.CreateElement("BLOCK_LIST");
            foreach (AlgorithmBlockDefinition blockDef in m_ADSPMIDBlockDefMap.Values)
            {
                XmlDocument definitionDoc = new XmlDocument();
                definitionDoc.LoadXml(blockDef.BlockXmlDefinition);
                XmlNode moduleNode = retDef.ImportNode(definitionDoc.DocumentElement, true);
                blockListNode.AppendChild(moduleNode);
                // A block whose stored XML already has a data view is left as is; only blocks
                // without one query the plugin.
                if (moduleNode.SelectSingleNode(XMLDefinitionSpecifications.DataView_NODE) == null)
                {
                    QSMResult res = new QSMResult();
                    IList<uint> supportedPIDs = null;
                    // Asks the plugin for the parameter IDs the module supports in RTC/RTM mode;
                    // on failure the block is emitted without a data view.
                    res = m_pluginManager.GetModuleDefinition(CALIBRATION_MODE.CM_RTCRTM, blockDef.ID, blockDef.version, out supportedPIDs);
                    if (res.Code == QSM_RESULT.SUCCESS)
                    {
                        XmlElement dataView = retDef.CreateElement(XMLDefinitionSpecifications.DataView_NODE);
                        foreach (uint PID in supportedPIDs)
                        {
                            XmlElement interface_I = retDef.CreateElement(XMLDefinitionSpecifications.INTERFACE_NODE);
                            // IDs are written as "0x" plus eight upper-case hex digits, e.g. PID
                            // 0x1A becomes "0x0000001A".
                            interface_I.SetAttribute(XMLDefinitionSpecifications.INTERFACE_ID_ATTRIB,
                                "0x" + PID.ToString("X8"));
                            dataView.AppendChild(interface_I);
                        }
                        moduleNode.AppendChild(dataView);
                    }
                }
                // Only a missing "type" attribute triggers the direction query, so a direction
                // already present in the stored XML wins over the plugin.
                if (moduleNode.Attributes["type"] == null)
                {
                    DIRECTION direction = DIRECTION.BOTH;
                    QSMResult res = m_pluginManager.GetModuleDirection(blockDef.ID, blockDef.version, out direction);
                    if (res.Code == QSM_RESULT.SUCCESS)
                    {
                        string directionStr = "BOTH";
                        // RX and TX map to their names; any other direction value keeps "BOTH".
                        switch (direction)
                        {
                            case DIRECTION.RX:
                                directionStr = "RX";
                                break;
                            case DIRECTION.TX:
                                directionStr = "TX";
                                break;
                        }
                        ((XmlElement)moduleNode).SetAttribute("type", directionStr);
                        // Writes the direction back into the shared block definition, so later
                        // callers see it without querying the plugin again.
                        blockDef.direction = direction;
                    }
                }
            }

            // Object-based modules are serialized through GenerateXml and appended without any
            // plugin enrichment.
            foreach (IModuleDefinition moduleDef in m_ADSPMIDBlockObjectMap.Values)
            {
                XmlDocument definitionDoc = new XmlDocument();

                XElement moduleXml = null;
                moduleDef.GenerateXml(out moduleXml);
                definitionDoc.LoadXml(moduleXml.ToString());
                XmlNode moduleNode = retDef.ImportNode(definitionDoc.DocumentElement, true);
                blockListNode.AppendChild(moduleNode);
            }

            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Same merge as GetAllBlockDefinitions, but for blocks without a data view it uses the
        /// plugin overload that returns an XML node. Both its data view and its real-time view are
        /// copied from that node when present.
        /// </summary>
        internal QSM_RESULT GetAllBlockDefinitionsComplete(out XmlNode blockListNode)
        {
            XmlDocument retDef = new XmlDocument();
            blockListNode = retDef.CreateElement("BLOCK_LIST");
            foreach (AlgorithmBlockDefinition blockDef in m_ADSPMIDBlockDefMap.Values)
            {
                XmlDocument definitionDoc = new XmlDocument();
                definitionDoc.LoadXml(blockDef.BlockXmlDefinition);
                XmlNode moduleNode = retDef.ImportNode(definitionDoc.DocumentElement, true);
                blockListNode.AppendChild(moduleNode);


                if (moduleNode.SelectSingleNode(XMLDefinitionSpecifications.DataView_NODE) == null)
                {
                    QSMResult res = new QSMResult();
                    XmlNode supportedPidAndCmdList = null;
                    res = m_pluginManager.GetModuleDefinition(blockDef.ID, blockDef.version, out supportedPidAndCmdList);
                    // A null node counts as no information even when the call reports success, so
                    // the block is then left without either view.
                    if (res.Code == QSM_RESULT.SUCCESS && supportedPidAndCmdList != null)
                    {

                        XmlNode supportedPIDNode = supportedPidAndCmdList.SelectSingleNode(XMLDefinitionSpecifications.DataView_NODE);
                        XmlNode RTViewNode = supportedPidAndCmdList.SelectSingleNode(XMLDefinitionSpecifications.RealTimeView_NODE);

                        if (supportedPIDNode != null)
                        {
                            // Each view is imported into retDef before appending, since it belongs
                            // to the plugin's document.
                            moduleNode.AppendChild(retDef.ImportNode(supportedPIDNode, true));
                        }

                        if (RTViewNode != null)
                        {
                            moduleNode.AppendChild(retDef.ImportNode(RTViewNode, true));
                        }

                    }
                }

                if (moduleNode.Attributes["type"] == null)
                {
                    DIRECTION direction = DIRECTION.BOTH;
                    QSMResult res = m_pluginManager.GetModuleDirection(blockDef.ID, blockDef.version, out direction);
                    if (res.Code == QSM_RESULT.SUCCESS)
                    {
                        string directionStr = "BOTH";
                        switch (direction)
                        {
                            case DIRECTION.RX:
                                directionStr = "RX";
                                break;
                            case DIRECTION.TX:
                                directionStr = "TX";
                                break;
                        }
                        ((XmlElement)(moduleNode)).SetAttribute("type", directionStr);
                        blockDef.direction = direction;
                    }
                }
            }

            foreach (IModuleDefinition moduleDef in m_ADSPMIDBlockObjectMap.Values)
            {
                XmlDocument definitionDoc = new XmlDocument();

                XElement moduleXml = null;
                moduleDef.GenerateXml(out moduleXml);
                definitionDoc.LoadXml(moduleXml.ToString());
                XmlNode moduleNode = retDef.ImportNode(definitionDoc.DocumentElement, true);
                blockListNode.AppendChild(moduleNode);
            }

            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Builds two parallel lists for OpenDSP-style modules: a BLOCK_LIST of module elements
        /// stripped of their children and an AB_VIEW_LIST of AB_VIEW elements that hold those
        /// children. Each pair is linked by a shared dataView_ID.
        /// </summary>
        internal QSM_RESULT GetOpenDSPBlockDefinitions(out XmlNode blockListNode, out XmlNode abViewListNode)
        {
            XmlDocument retDef = new XmlDocument();
            blockListNode = retDef.CreateElement("BLOCK_LIST");
            abViewListNode = retDef.CreateElement("AB_VIEW_LIST");
            // Counter for generated dataView_ID values. It is incremented before use, so the first
            // selected module gets 0xFFFF0001 and the next 0xFFFF0002.
            uint random = 0xFFFF0000;

            foreach (AlgorithmBlockDefinition blockDef in m_ADSPMIDBlockDefMap.Values)
            {
                // A module is included when its ID does not pass IsTalvavanID, or when it is
                // flagged as an OpenDSP module.
                if (!Utilities.IsTalvavanID(blockDef.ID)
                    || blockDef.isOpenDSPModule)
                {
                    XmlDocument definitionDoc = new XmlDocument();
                    definitionDoc.LoadXml(blockDef.BlockXmlDefinition);

                    // The element is edited in its own document and only imported into retDef
                    // after its children have been moved out.
                    XmlElement moduleNode = definitionDoc.DocumentElement;

                    random = random + 1;

                    // The same generated ID goes on the module and on its AB_VIEW, so a consumer
                    // can pair them.
                    moduleNode.SetAttribute("dataView_ID",
                        "0x" + random.ToString("X"));

                    XmlNode abView = retDef.CreateElement("AB_VIEW");
                    ((XmlElement)(abView)).SetAttribute("dataView_ID",
                        "0x" + random.ToString("X"));
                    ((XmlElement)(abView)).SetAttribute("name", blockDef.strName);
                    ((XmlElement)(abView)).SetAttribute("NewAdded", "true");

                    // Walking from the last child down means RemoveChild never shifts an index
                    // still to be visited; as a result the children are appended to the AB_VIEW in
                    // reverse order.
                    for (int childIndex = moduleNode.ChildNodes.Count - 1; childIndex >= 0; childIndex--)
                    {
                       XmlNode modChild = moduleNode.ChildNodes[childIndex];
                       abView.AppendChild(retDef.ImportNode(modChild, true));
                       moduleNode.RemoveChild(modChild);
                    }
                    // The module is imported after the loop, so it carries only its attributes,
                    // including the new dataView_ID.
                    blockListNode.AppendChild(retDef.ImportNode(moduleNode, true));
                    abViewListNode.AppendChild(abView);
                }
            }

            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Returns every XML-map block in a BLOCK_LIST. A block that carries dataView_ID gets that
        /// attribute replaced by version="0", at the same position among its attributes.
        /// </summary>
        internal QSM_RESULT GetADSPBlockInfoForQWSP(out XmlNode blockListNode)
        {
            XmlDocument retDef = new XmlDocument();
            XDocument doc = new XDocument();

            XElement blkParent = new XElement("BLOCK_LIST");
            doc.Add(blkParent);

            foreach (AlgorithmBlockDefinition blockDef in m_ADSPMIDBlockDefMap.Values)
            {
                XElement blockEle = XElement.Parse(blockDef.BlockXmlDefinition);

                // The clone keeps the children and attributes, so blocks without dataView_ID are
                // emitted unchanged.
                XElement cloneBlock = new XElement(blockEle);
                if (blockEle.Attribute("dataView_ID") != null)
                {
                    // Removes all attributes from the clone so they can be re-added one by one in
                    // their original order, with the swap made along the way.
                    cloneBlock.ReplaceAttributes();

                    foreach (var attr in blockEle.Attributes())
                    {
                        if (attr.Name.LocalName.Equals("dataView_ID"))
                        {
                            cloneBlock.Add(new XAttribute("version","0"));
                        }
                        else
                        {
                            cloneBlock.Add(attr);
                        }
                    }
                }
                
                blkParent.Add(cloneBlock);
            }

            // Loading through the reader turns the LINQ tree into XmlDocument form; FirstChild is
            // then the BLOCK_LIST element.
            retDef.Load(blkParent.CreateReader());
            blockListNode = retDef.FirstChild;
            

            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Produces three lists for ADSP. BLOCK_LIST holds every object module plus each XML-only
        /// block. INTERFACE_LIST holds the common parameter definitions and any custom ones not
        /// already listed. STRUCT_LIST is created but given no children here. Each object module's
        /// own interface list has the common IDs removed, since their definitions appear once in
        /// INTERFACE_LIST.
        /// </summary>
        internal QSM_RESULT GetAllADSPDefinitions(out XmlNode blockListNode, out XmlNode interfaceListNode, out XmlNode structListNode)
        {
            XmlDocument retDef = new XmlDocument();

            //BlockList
            XDocument doc = new XDocument();
            XElement xele = new XElement("BLOCK_LIST");
            interfaceListNode = retDef.CreateElement("INTERFACE_LIST");
            structListNode = retDef.CreateElement("STRUCT_LIST");

            doc.Add(xele);

            Dictionary<uint, IParamDefinition> commonParams = null;
            // Common parameters are those whose definition is identical in every object module
            // that declares them; see GetCommonInterfaceDefinitions.
            GetCommonInterfaceDefinitions(DSP_TYPE.ADSP, out commonParams);
            // Workspaces from version 7 on import their blocks only as objects, so the XML block
            // map may not exist yet; create it as GetAlgorithmBlockName does.
            if (m_ADSPMIDBlockDefMap == null)
            {
                m_ADSPMIDBlockDefMap = new Dictionary<uint, AlgorithmBlockDefinition>();
            }

            // Every value in the object map is cast to DSPModuleDefinition here; a value of
            // another IModuleDefinition type would throw InvalidCastException.
            foreach (DSPModuleDefinition module in m_ADSPMIDBlockObjectMap.Values)
            {
                XElement moduleDefinition = null;
                module.GenerateXml(out moduleDefinition);

                XElement supportedPIDNode = moduleDefinition.Element("INTERFACE_LIST");
                if (supportedPIDNode != null)
                {
                    // Matches are collected first and removed afterwards, because removing
                    // elements while enumerating Elements() would disturb the enumeration.
                    List<XElement> elementsToRemove = new List<XElement>();
                    foreach (XElement pidNode in supportedPIDNode.Elements())
                    {
                        if (pidNode.Attribute(XMLDefinitionSpecifications.INTERFACE_ID_ATTRIB) != null)
                        {
                            string pidString = pidNode.Attribute(XMLDefinitionSpecifications.INTERFACE_ID_ATTRIB).Value;
                            // The textual ID is converted to a number so that it matches the uint
                            // keys of commonParams, whatever the spelling of the ID string.
                            uint pidValue = ConverterUtils.ConvertIDStrToUInt32(pidString);
                            if (commonParams.ContainsKey(pidValue))
                            {
                                elementsToRemove.Add(pidNode);
                            }
                        }
                    }
                    foreach (XElement element in elementsToRemove)
                    {
                        element.Remove();
                    }
                }
                xele.Add(moduleDefinition);
            }

            foreach (AlgorithmBlockDefinition blockDef in m_ADSPMIDBlockDefMap.Values)
            {
                // XML-map blocks are only added when no object module has the same ID, so a module
                // appears once and the object form wins.
                if (!m_ADSPMIDBlockObjectMap.ContainsKey(blockDef.ID))
                {
                    XElement moduleDefinition = XElement.Parse(blockDef.BlockXmlDefinition);
                    xele.Add(moduleDefinition);
                }
            }

            //Interface List
            foreach (IParamDefinition param in commonParams.Values)
            {
                XmlDocument interfaceDoc = new XmlDocument();

                // Common definitions are cast to DSPParamDefinition to reach GenerateXml, so all
                // common definitions must be of that type.
                DSPParamDefinition paramDef = (DSPParamDefinition)param;
                XElement interfaceNode = null;
                paramDef.GenerateXml(out interfaceNode);

                interfaceDoc.Load(interfaceNode.CreateReader());

                interfaceListNode.AppendChild(retDef.ImportNode(interfaceDoc.FirstChild, true));
            }

            if (m_CustomADSPInterfaceDefinitions != null)
            {
                foreach (uint customPID in m_CustomADSPInterfaceDefinitions.Keys)
                {
                    string strCustomPID = ConverterUtils.ConvertIDUInt32ToStr(customPID);
                    // Custom interfaces are appended only when no INTERFACE node with the same ID
                    // string is already in the list, so a common definition takes precedence over
                    // a custom one with that ID.
                    if (interfaceListNode.SelectSingleNode(ConverterUtils.GetXmlPath(XMLDefinitionSpecifications.INTERFACE_NODE,
                        XMLDefinitionSpecifications.INTERFACE_ID_ATTRIB, strCustomPID)) == null)
                    {
                        XmlDocument customPIDXml = new XmlDocument();
                        customPIDXml.LoadXml(m_CustomADSPInterfaceDefinitions[customPID]);
                        interfaceListNode.AppendChild(retDef.ImportNode(customPIDXml.DocumentElement, true));
                    }
                }
            }

            // The block tree is converted last, after both interface sources have been merged into
            // interfaceListNode.
            retDef.Load(xele.CreateReader());
            blockListNode = retDef.FirstChild;
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Finds parameter IDs whose definitions agree in every module of the given DSP type that
        /// declares them. A parameter declared by only one module counts as common. A DSP type
        /// other than WDSP or ADSP yields an empty dictionary. Always returns SUCCESS.
        /// </summary>
        private QSM_RESULT GetCommonInterfaceDefinitions(DSP_TYPE dspType,
            out Dictionary<uint, IParamDefinition> commonParams)
        {
            commonParams = new Dictionary<uint, IParamDefinition>();
            // IDs already found to differ are kept here so a later module with a matching
            // definition cannot re-add them. Example: A declares P as d1 and B as d2, so P is
            // removed; then C with d1 does not bring it back.
            List<uint> nonCommonParams = new List<uint>();

            Dictionary<uint, IModuleDefinition> modules = new Dictionary<uint, IModuleDefinition>();

            if (dspType == DSP_TYPE.WDSP)
            {
                modules = m_WDSPMIDBlockDefMap;
            }
            else if (dspType == DSP_TYPE.ADSP)
            {
                modules = m_ADSPMIDBlockObjectMap;
            }

            foreach (IModuleDefinition moduleDef in modules.Values)
            {
                if (moduleDef.ParamDefinitions != null)
                {
                    foreach (IParamDefinition paramDef in moduleDef.ParamDefinitions)
                    {
                        if (commonParams.ContainsKey(paramDef.ParamId))
                        {
                            //compare "our param" with "iterator param" for definition match.
                            IParamDefinition ourParamDef = commonParams[paramDef.ParamId];
                            // The incoming definition is compared with the first one kept; any
                            // result other than SAME disqualifies the ID for all modules.
                            DIFF_CODE diffCode = paramDef.CompareTo(ourParamDef);

                            //strictly check if param definitions match
                            if (diffCode != DIFF_CODE.SAME)
                            {
                                commonParams.Remove(paramDef.ParamId);
                                nonCommonParams.Add(paramDef.ParamId);
                            }
                        }
                        else if (!nonCommonParams.Contains(paramDef.ParamId))
                        {
                            commonParams.Add(paramDef.ParamId, paramDef);
                        }
                    }
                }
            }
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Merges custom interface definitions from an INTERFACE_LIST node into
        /// m_CustomADSPInterfaceDefinitions, keyed by numeric ID. Existing entries are kept, and a
        /// null node does nothing.
        /// </summary>
        internal void ImportCustomADSPInterfaceDefinitions(XmlNode interfaceListNode)
        {
            if (interfaceListNode == null)
                return;
            if (m_CustomADSPInterfaceDefinitions == null)
                m_CustomADSPInterfaceDefinitions = new Dictionary<uint, string>();
            foreach (XmlNode pidNode in interfaceListNode)
            {
                // Only nodes with both an I_id and a NewAdded attribute are taken; NewAdded's
                // value is not checked here.
                if (pidNode.Attributes["I_id"] != null
                    && pidNode.Attributes["NewAdded"] != null)
                {
                    uint PID = ConverterUtils.ConvertIDStrToUInt32(pidNode
                        .Attributes["I_id"].Value);
                    // The first definition seen for an ID is kept; later duplicates, whether
                    // already stored or in the same list, are ignored.
                    if (!m_CustomADSPInterfaceDefinitions.ContainsKey(PID))
                        m_CustomADSPInterfaceDefinitions.Add(PID, pidNode.OuterXml);
                }
            }
        }

        /// <summary>
        /// Replaces the whole custom interface map with the nodes whose NewAdded attribute equals
        /// "true" and that have an interface ID. The list itself must not be null, since it is
        /// enumerated directly.
        /// </summary>
        internal QSM_RESULT UpdateOpenDSPInterfaceDefinitions(List<XmlNode> interfaceDefinitionsList)
        {
            if (m_CustomADSPInterfaceDefinitions != null)
            {
                m_CustomADSPInterfaceDefinitions.Clear();
            }
            // A fresh dictionary is assigned after Clear, so any other holder of the old instance
            // sees it emptied.
            m_CustomADSPInterfaceDefinitions = new Dictionary<uint, string>();

            foreach (XmlNode pidNode in interfaceDefinitionsList)
            {
                if (pidNode.Attributes[XMLDefinitionSpecifications.NEWLYADDED_ATTRIB] != null
                    && pidNode.Attributes[XMLDefinitionSpecifications.NEWLYADDED_ATTRIB].Value == "true"
                    && pidNode.Attributes[XMLDefinitionSpecifications.INTERFACE_ID_ATTRIB] != null)
                {
                    uint PID = ConverterUtils.ConvertIDStrToUInt32(pidNode
                        .Attributes[XMLDefinitionSpecifications.INTERFACE_ID_ATTRIB].Value);
                    if (!m_CustomADSPInterfaceDefinitions.ContainsKey(PID))
                        m_CustomADSPInterfaceDefinitions.Add(PID, pidNode.OuterXml);
                    // Each custom interface is also parsed into an object and registered in
                    // m_ADSPPidObjectMap, but only when that map exists and lacks the ID. Existing
                    // objects are not replaced, and a failed parse is skipped.
                    if (m_ADSPPidObjectMap != null && !m_ADSPPidObjectMap.Keys.Contains(PID))
                    {
                        XElement pidEle = XElement.Parse(pidNode.OuterXml);
                        IParamDefinition interfaceDef = null;
                        if (DSPParamDefinition.GetInterfaceObject(pidEle, out interfaceDef))
                        {
                            m_ADSPPidObjectMap.Add(PID, interfaceDef);
                        }
                    }
                }
            }

            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Rebuilds an INTERFACE_LIST from the stored custom definition strings, in the
        /// dictionary's enumeration order. The element is created by its document but never
        /// appended to it. It is empty when no custom definitions are stored.
        /// </summary>
        internal XmlNode GetOpenDSPInterfaceDefintions()
        {
            XmlDocument interfaceListDoc = new XmlDocument();
            XmlElement interfaceListNode = interfaceListDoc.CreateElement("INTERFACE_LIST");
            if (m_CustomADSPInterfaceDefinitions != null)
            {
                foreach (string str_interfaceDef in m_CustomADSPInterfaceDefinitions.Values)
                {
                    XmlDocument int_xmlDoc = new XmlDocument();
                    int_xmlDoc.LoadXml(str_interfaceDef);
                    interfaceListNode.AppendChild(interfaceListDoc.ImportNode(int_xmlDoc.DocumentElement, true));
                }
            }
            return interfaceListNode;
        }

        /// <summary>
        /// Looks up the stored XML string for a custom interface ID. A missing ID is logged and
        /// yields ERROR_DATA_NOT_FOUND with a null string.
        /// </summary>
        internal QSM_RESULT GetOpenDSPPIDDefinition(uint PID, out string strPIDDef)
        {
            strPIDDef = null;
            if (m_CustomADSPInterfaceDefinitions != null
                && m_CustomADSPInterfaceDefinitions.ContainsKey(PID))
            {
                strPIDDef = m_CustomADSPInterfaceDefinitions[PID];
                return QSM_RESULT.SUCCESS;
            }
            QSMResult.LogError("Could not find definition in OpendDSP PIDs for PID: " + PID, QSM_RESULT.ERROR_DATA_NOT_FOUND);
            return QSM_RESULT.ERROR_DATA_NOT_FOUND;
        }

        /// <summary>
        /// Resolves an interface name from the object map first, then from the "name" attribute of
        /// the stored custom XML. Failure returns an empty name. A missing ID is logged through
        /// GetOpenDSPPIDDefinition; a definition without a name attribute returns
        /// ERROR_DATA_NOT_FOUND without logging.
        /// </summary>
        internal QSM_RESULT GetOpenDSPPIDName(uint PID, out string pIdName)
        {
            if (m_ADSPPidObjectMap != null
                && m_ADSPPidObjectMap.ContainsKey(PID))
            {
                pIdName = m_ADSPPidObjectMap[PID].ParamName;
                return QSM_RESULT.SUCCESS;
            }
            string strDef;
            QSM_RESULT result = GetOpenDSPPIDDefinition(PID, out strDef);
            if (result == QSM_RESULT.SUCCESS)
            {
                XElement pidEle = XElement.Parse(strDef);
                XAttribute pidName = pidEle.Attribute("name");
                if (pidName != null)
                {
                    pIdName = pidName.Value;
                    return QSM_RESULT.SUCCESS;
                }
                else
                {
                    pIdName = string.Empty;
                    return QSM_RESULT.ERROR_DATA_NOT_FOUND;
                }
            }
            else
            {
                pIdName = string.Empty;
                return result;
            }
        }

        /// <summary>
        /// Resolves a module name from the XML map first, then from the object map's display name.
        /// The XML map is created here if absent, because it may not exist when blocks were
        /// imported only as objects.
        /// </summary>
        internal QSM_RESULT GetAlgorithmBlockName(uint MID, out string moduleName)
        {
            if (m_ADSPMIDBlockDefMap == null)
            {
                m_ADSPMIDBlockDefMap = new Dictionary<uint, AlgorithmBlockDefinition>();
            }
            if (m_ADSPMIDBlockDefMap.ContainsKey(MID))
            {
                moduleName = m_ADSPMIDBlockDefMap[MID].strName;
                return QSM_RESULT.SUCCESS;
            }
            if (m_ADSPMIDBlockObjectMap.ContainsKey(MID))
            {
                moduleName = m_ADSPMIDBlockObjectMap[MID].ModuleDisplayName;
                return QSM_RESULT.SUCCESS;
            }
            // Callers always get a printable name: an unknown MID 0x1F gives "MID_0x0000001F",
            // together with ERROR_DATA_NOT_FOUND.
            moduleName = string.Format("MID_0x{0:X8}", MID);
            return QSM_RESULT.ERROR_DATA_NOT_FOUND;
        }
        #endregion

        #region Topology Definitions

        /// <summary>
        /// Returns the first topology with the given ID among the areas of the given type. Several
        /// area definitions may share a type, and the search continues through all of them.
        /// </summary>
        internal QSMResult GetTopologyDefinition(AREA area, uint topologyID, 
            out TopologyDefinition topologyDef)
        {
            QSMResult retVal = new QSMResult();
            topologyDef = null;

            bool found = false;
            foreach (IAreaDefinition areaDefinition in AreaDefinitions)
            {
                if (areaDefinition.AreaType == area)
                {
                    foreach (TopologyDefinition topology in areaDefinition.TopologyDefList)
                    {
                        if (topology.TopologyID == topologyID)
                        {
                            topologyDef = topology;
                            retVal.LogSuccess();
                            found = true;
                            break;
                        }
                    }
                    if (found) break;
                }
            }

            if (!found)
            {
                // A missing voice topology is retried once in VOICE_HW_ACCEL_EC_NS when custom
                // voice topologies are supported. That call cannot recurse again because its area
                // is not VOICE, and its result replaces this one.
                if (area == AREA.VOICE && m_IsVoiceCustomTopologySupported)
                {
                    retVal = GetTopologyDefinition(AREA.VOICE_HW_ACCEL_EC_NS, topologyID,
                        out topologyDef);
                }
                else
                {
                    retVal.LogError(QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Same search as the object overload, but returns the topology as XML in which each module
        /// is tagged emptyModule="true" when it has no parameters. The voice fallback works the
        /// same way.
        /// </summary>
        internal QSMResult GetTopologyDefinition(AREA area, uint topologyID, out string xmlTopologyDef)
        {
            QSMResult retVal = new QSMResult();
            xmlTopologyDef = null;

            bool found = false;
            foreach (IAreaDefinition areaDefinition in AreaDefinitions)
            {
                if (areaDefinition.AreaType == area)
                {
                    foreach (TopologyDefinition topology in areaDefinition.TopologyDefList)
                    {
                        if (topology.TopologyID == topologyID)
                        {
                            string XmlDef = topology.GenerateXml();

                            XmlDocument topologyDoc = new XmlDocument();
                            topologyDoc.LoadXml(XmlDef);

                            XmlElement containerNode = topologyDoc.DocumentElement;

                            // Every child of the topology element must carry an ID attribute; a
                            // child without one makes Attributes["ID"] null and throws.
                            foreach (XmlNode moduleNode in containerNode)
                            {
                                string strModuleID = moduleNode.Attributes["ID"].Value;
                                uint moduleID = ConverterUtils.ConvertIDStrToUInt32(strModuleID);

                                AlgorithmBlockDefinition blkDef = null;
                                IModuleDefinition newModuleDef = null;
                                // The object map is checked before the XML map, matching the
                                // precedence used when listing blocks. A module in neither map is
                                // left untagged.
                                if (m_ADSPMIDBlockObjectMap.TryGetValue(moduleID, out newModuleDef))
                                {
                                    if (newModuleDef.ParamDefinitions == null || newModuleDef.ParamDefinitions.Count == 0)
                                    {
                                        ((XmlElement)(moduleNode)).SetAttribute("emptyModule", "true");
                                    }
                                }
                                else if (m_ADSPMIDBlockDefMap.TryGetValue(moduleID, out blkDef))
                                {
                                    IList<uint> supportedPIDList;
                                    QSMResult res = m_pluginManager.GetModuleDefinition(CALIBRATION_MODE.CM_RTCRTM,
                                        moduleID, blkDef.version, out supportedPIDList);
                                    if (res.Code == QSM_RESULT.SUCCESS)
                                    {
                                        // With a working plugin, emptiness means it reports no
                                        // supported parameter IDs for the module.
                                        if (supportedPIDList.Count == 0)
                                        {
                                            ((XmlElement)(moduleNode)).SetAttribute("emptyModule", "true");
                                        }
                                    }
                                    else if (!blkDef.BlockXmlDefinition.Contains("dataView_ID")
                                        && !blkDef.BlockXmlDefinition.Contains("DATA_VIEW"))
                                    {
                                        ((XmlElement)(moduleNode)).SetAttribute("emptyModule", "true");
                                    }
                                }
                            }

                            xmlTopologyDef = containerNode.OuterXml;

                            retVal.LogSuccess();
                            found = true;
                            break;
                        }
                    }
                    if (found) break;
                }
            }

            if (!found)
            {
                if (area == AREA.VOICE && m_IsVoiceCustomTopologySupported)
                {
                    retVal = GetTopologyDefinition(AREA.VOICE_HW_ACCEL_EC_NS, topologyID, out xmlTopologyDef);
                }
                else
                {
                    retVal.LogError(QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND);
                }
            }
            return retVal;
        }

        /// <summary>
        /// get processor definitions
        /// </summary>
        internal QSMResult GetProcIDDefinitions(out XmlNode xmlTopologyDef)
        {
            // The result is marked successful only when a PROCID_LIST is found; otherwise it stays
            // as constructed, with no error logged.
            QSMResult retVal = new QSMResult();

            if (this.m_DefinitionsNode != null)
            {
                // Loaded definitions take precedence. The XPath finds the first PROCID_LIST
                // anywhere in that node's document, not only below the node.
                xmlTopologyDef = this.m_DefinitionsNode.SelectSingleNode("//PROCID_LIST");
            }
            else
            {
                xmlTopologyDef = null;

                // Without loaded definitions, the version recorded in the versions info selects a
                // PROCID_LIST from the resource definitions. A missing node or version attribute
                // leaves the output null.
                XmlNode selectSingleNode = this.m_xmlPredefVersionsInfo.SelectSingleNode("//PROCID_LIST");
                if(selectSingleNode != null && selectSingleNode.Attributes["version"] != null)
                {
                    string version = selectSingleNode.Attributes["version"].Value;

                    xmlTopologyDef = XmlResourcesUtility.GetDefinitionInfo("PROCID_LIST", version);
                }
            }

            if (xmlTopologyDef != null)
            {
                retVal.LogSuccess();
            }

            return retVal;
        }

        /// <summary>
        /// RTC counterpart of the XML topology lookup. It searches only RtcTopologyDefinitions and
        /// has no voice fallback.
        /// </summary>
        internal QSMResult GetTopologyDefinitionRtc( uint topologyID, out string xmlTopologyDef)
        {
            QSMResult retVal = new QSMResult();
            xmlTopologyDef = null;

            bool found = false;
            foreach (TopologyDefinition topology in RtcTopologyDefinitions)
            {
                if (topology.TopologyID == topologyID)
                {
                    string XmlDef = topology.GenerateXml();

                    XmlDocument topologyDoc = new XmlDocument();
                    topologyDoc.LoadXml(XmlDef);

                    XmlElement containerNode = topologyDoc.DocumentElement;

                    foreach (XmlNode moduleNode in containerNode)
                    {
                        string strModuleID = moduleNode.Attributes["ID"].Value;
                        uint moduleID = ConverterUtils.ConvertIDStrToUInt32(strModuleID);

                        AlgorithmBlockDefinition blkDef = null;
                        IModuleDefinition newModuleDef = null;
                        if (m_ADSPMIDBlockObjectMap.TryGetValue(moduleID, out newModuleDef))
                        {
                            if (newModuleDef.ParamDefinitions == null || newModuleDef.ParamDefinitions.Count == 0)
                            {
                                ((XmlElement)(moduleNode)).SetAttribute("emptyModule", "true");
                            }
                        }
                        else if(m_ADSPMIDBlockDefMap.TryGetValue(moduleID, out blkDef))
                        {
                            // Unlike the area lookup, there is no plugin query here: an XML-map
                            // block is empty only when its text lacks "dataView_ID", and
                            // "DATA_VIEW" alone does not count.
                            if (!blkDef.BlockXmlDefinition.Contains("dataView_ID"))
                            {
                                ((XmlElement)(moduleNode)).SetAttribute("emptyModule", "true");
                            }
                        }
                    }

                    xmlTopologyDef = containerNode.OuterXml;

                    retVal.LogSuccess();
                    found = true;
                    break;
                }
            }

            // Not finding the ID logs ERROR_TOPOLOGY_NOT_FOUND, and xmlTopologyDef stays null.
            if (!found)
            {
                retVal.LogError(QSM_RESULT.ERROR_TOPOLOGY_NOT_FOUND);
            }
            return retVal;
        }

        #endregion
    }
}
