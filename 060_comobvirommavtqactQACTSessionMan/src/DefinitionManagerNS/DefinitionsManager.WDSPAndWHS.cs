/*
 * Moves WDSP and WHS definition data between workspace XML and the predefinition context held in
 * m_XMLPredefContextMap. Import reads a WDSP or WHS node, fills in empty INTERFACE_LIST or
 * BLOCK_LIST elements where they are missing, and hands them to the context. Export reads the same
 * data back from the context and rebuilds LINQ XElements, adding the revision values that import
 * stored in this class's fields. Module lists keyed by action type are turned into Block XML by
 * GetModuleDefinitionXml, loaded into DOM documents, and then added to, removed from or updated in
 * the context. The lookup methods wrap the context's QSM_RESULT codes into QSMResult objects.
 */
using System;
using System.Collections.Generic;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

using System.Xml;

using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

using Xml = System.Xml.Linq;
using System.Xml.XPath;


namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    internal partial class DefinitionsManager : IADSPDefinitionManager, ISWPDefinitions, IVocoderLibDef, INameDB, IDisposable, IWDSPDefinitionManager, IWHSDefinitionsManager
    {
        internal enum ABDefinitionInputType
        {
            MODULE,
            ABVIEW,
        }

        /*
         * This API returns an XML Object containing the module definition
         * Returns code "SUCCESS" if the operation succeeds
         * Returns "ERROR_XML_DEFINITIONS_NOT_FOUND" if no module definition is given
         */
        private QSMResult GetModuleDefinitionXml(IModuleDefinition currentModule, out Xml.XElement ModuleNode)
        {
            // The result starts default-constructed, and its Code is set explicitly on both exit
            // paths.
            QSMResult result = new QSMResult();

            //return null on failed to find module definition for the module ID
            if (currentModule == null)
            {
                // On this path ModuleNode is null, so callers must check Code before touching the
                // node.
                result.Code = QSM_RESULT.ERROR_XML_DEFINITIONS_NOT_FOUND;
                ModuleNode = null;
                return result;
            }

            // XAttribute formats the uint ModuleId with XmlConvert, so it is written in decimal:
            // an ID of 4660 is stored as "4660".
            ModuleNode = new Xml.XElement("Block");
            Xml.XAttribute ModuleIDString = new Xml.XAttribute("ID", currentModule.ModuleId);
            ModuleNode.Add(ModuleIDString);
            Xml.XAttribute ModuleNameString = new Xml.XAttribute("name", currentModule.ModuleName);
            ModuleNode.Add(ModuleNameString);

            
            // add DATA_VIEW node
            if (currentModule.ParamDefinitions != null)
            {
                // DATA_VIEW is emitted only when ParamDefinitions is non-null. An empty collection
                // still yields an empty DATA_VIEW element.
                Xml.XElement dataviewNode = new Xml.XElement("DATA_VIEW");

                foreach (IParamDefinition paramDefinition in currentModule.ParamDefinitions)
                {
                    // Each parameter becomes one INTERFACE child whose I_id is the ParamId and
                    // whose name is the ParamName.
                    Xml.XElement interfaceNode = new Xml.XElement("INTERFACE");
                    Xml.XAttribute interfaceIDAtt = new Xml.XAttribute("I_id", paramDefinition.ParamId);
                    interfaceNode.Add(interfaceIDAtt);
                    Xml.XAttribute interfaceNameAtt = new Xml.XAttribute("name", paramDefinition.ParamName);
                    interfaceNode.Add(interfaceNameAtt);
                    dataviewNode.Add(interfaceNode);
                }

                ModuleNode.Add(dataviewNode);
            }

            // add MODULE_INFO node
            Xml.XElement moduleInfoNode = new Xml.XElement(Tokens.XML_MODULE_INFO_NODE_NAME);
            // ModuleInfo and PinInfo are dereferenced without null checks. A module lacking them
            // throws here instead of returning an error code.
            Xml.XAttribute pidFwkAttribute = new Xml.XAttribute(Tokens.XML_PID_FWK_ATTRIBUTE, currentModule.ModuleInfo.PidFwk);
            moduleInfoNode.Add(pidFwkAttribute);

            // add MetaData Sub-Node
            Xml.XElement metaDataNodeName = new Xml.XElement("MetaData", currentModule.ModuleInfo.MetaData);
            moduleInfoNode.Add(metaDataNodeName);


            // add Pin_Info Sub-Node
            Xml.XElement pinInfoNode = new Xml.XElement("Pin_Info");

            string pinType = "";
            // Every pin type other than STATIC is written as "Dynamic".
            if (currentModule.ModuleInfo.PinInfo.PinType == PIN_TYPE.STATIC)
            {
                pinType = "Static";
            }
            else
            {
                pinType = "Dynamic";
            }

            Xml.XAttribute pinTypeAttribute = new Xml.XAttribute("Type", pinType);
            pinInfoNode.Add(pinTypeAttribute);

            //add Input Pins child
            {
                // add Input_Pins Sub-Node
                Xml.XElement inputPinsNode = new Xml.XElement("Input_Pins");

                // add Max attribute
                Xml.XAttribute maxAttribute = new Xml.XAttribute("Max", currentModule.ModuleInfo.PinInfo.InputPins.MaxPins);
                // Max and PinIDSize are copied as they are, and each pin in the Pins dictionary
                // becomes a child element.
                inputPinsNode.Add(maxAttribute);

                Xml.XAttribute pinIdSizeAttribute = new Xml.XAttribute("PinIDSize", currentModule.ModuleInfo.PinInfo.InputPins.PinIdSize);
                inputPinsNode.Add(pinIdSizeAttribute);

                // Pins are emitted in the dictionary's enumeration order. The key becomes the ID
                // attribute and the mapped value becomes the name attribute.
                foreach (ushort pinId in currentModule.ModuleInfo.PinInfo.InputPins.Pins.Keys)
                {
                    Xml.XElement pinNode = new Xml.XElement(Tokens.XML_PIN_NODE_NAME);

                    Xml.XAttribute nameAttribute = new Xml.XAttribute("name", currentModule.ModuleInfo.PinInfo.InputPins.Pins[pinId]);
                    pinNode.Add(nameAttribute);

                    Xml.XAttribute idAttribute = new Xml.XAttribute("ID", pinId);
                    pinNode.Add(idAttribute);

                    inputPinsNode.Add(pinNode);
                }

                pinInfoNode.Add(inputPinsNode);
            }

            //add Output Pins child
            {
                // add Output_Pins Sub-Node
                Xml.XElement inputPinsNode = new Xml.XElement("Output_Pins");

                // add Max attribute
                Xml.XAttribute maxAttribute = new Xml.XAttribute("Max", currentModule.ModuleInfo.PinInfo.OutputPins.MaxPins);
                // This block has the same layout as the input block but reads OutputPins; the
                // local named inputPinsNode here holds the Output_Pins element.
                inputPinsNode.Add(maxAttribute);

                Xml.XAttribute pinIdSizeAttribute = new Xml.XAttribute("PinIDSize", currentModule.ModuleInfo.PinInfo.OutputPins.PinIdSize);
                inputPinsNode.Add(pinIdSizeAttribute);


                foreach (ushort pinId in currentModule.ModuleInfo.PinInfo.OutputPins.Pins.Keys)
                {
                    Xml.XElement pinNode = new Xml.XElement(Tokens.XML_PIN_NODE_NAME);

                    Xml.XAttribute nameAttribute = new Xml.XAttribute("name", currentModule.ModuleInfo.PinInfo.OutputPins.Pins[pinId]);
                    pinNode.Add(nameAttribute);

                    Xml.XAttribute idAttribute = new Xml.XAttribute("ID", pinId);
                    pinNode.Add(idAttribute);

                    inputPinsNode.Add(pinNode);
                }

                pinInfoNode.Add(inputPinsNode);
            }

            moduleInfoNode.Add(pinInfoNode);

            ModuleNode.Add(moduleInfoNode);
            // SUCCESS is set only after the whole Block tree has been assembled and attached.
            result.Code = QSM_RESULT.SUCCESS;
            return result;
        }

        internal XmlElement CollectWDSPUseCases()
        {
            // The returned element is owned by this fresh XmlDocument. To insert it into another
            // document, the caller has to use ImportNode first.
            XmlDocument newDocument = new XmlDocument();

            XmlElement moduleNode = newDocument.CreateElement("USECASE_LIST");

            // When WdspUsecases is null, the caller gets an empty USECASE_LIST element, not null.
            if (WdspUsecases != null)
            {
                foreach (WDSP_UseCaseDef useCaseDef in WdspUsecases)
                {
                    XmlElement sgtNode = newDocument.CreateElement("USECASE");
                    // IDs go through ConvertIDUInt32ToStr, so they share that converter's string
                    // format; names are written unchanged.
                    sgtNode.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(useCaseDef.ID));
                    sgtNode.SetAttribute("name", useCaseDef.Name);
                    moduleNode.AppendChild(sgtNode);
                }
            }

            return moduleNode;
        }

        internal XmlElement CollectWDSPSubGraphTypes()
        {
            XmlDocument newDocument = new XmlDocument();

            // Mirrors CollectWDSPUseCases: one SGT child per subgraph type, and an empty
            // SUBGRAPHTYPE_LIST when WdspSubGraphTypes is null.
            XmlElement moduleNode = newDocument.CreateElement("SUBGRAPHTYPE_LIST");

            if (WdspSubGraphTypes != null)
            {
                foreach (WDSP_SubGraphTypeDef sgtDef in WdspSubGraphTypes)
                {
                    XmlElement sgtNode = newDocument.CreateElement("SGT");
                    sgtNode.SetAttribute("ID", ConverterUtils.ConvertIDUInt32ToStr(sgtDef.ID));
                    sgtNode.SetAttribute("name", sgtDef.Name);
                    moduleNode.AppendChild(sgtNode);
                }
            }

            return moduleNode;
        }

        public QSMResult SetWDSPModuleList(Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionTypeToModuleListMap)
        {
            // The returned result is the one from the last conversion performed. If there are no
            // UPDATE or REFRESHED entries, the default-constructed QSMResult comes back unchanged.
            QSMResult result = new QSMResult();

            IList<IModuleDefinition> moduleList = null;
            // Lists are handled in a fixed order: UPDATE adds, then DELETE removes, then REFRESHED
            // updates. The first failed conversion returns at once, and modules already applied
            // stay in the context.
            if (actionTypeToModuleListMap.ContainsKey(ACTION_TYPE.UPDATE))
            {
                moduleList = actionTypeToModuleListMap[ACTION_TYPE.UPDATE];
                Xml.XElement moduleDefNode = null;
                foreach (IModuleDefinition moduleDef in moduleList)
                {
                    result = GetModuleDefinitionXml(moduleDef, out moduleDefNode);

                    if (result.Code != QSM_RESULT.SUCCESS)
                    {
                        return result;
                    }

                    XmlDocument newDocument = new XmlDocument();
                    // The LINQ element is loaded through its reader into a new XmlDocument,
                    // because the context receives a DOM XmlElement (the DocumentElement).
                    newDocument.Load(moduleDefNode.CreateReader());

                    this.m_XMLPredefContextMap.AddModule(DSP_TYPE.WDSP, newDocument.DocumentElement);
                }
            }

            if (actionTypeToModuleListMap.ContainsKey(ACTION_TYPE.DELETE))
            {
                moduleList = actionTypeToModuleListMap[ACTION_TYPE.DELETE];
                // DELETE needs only module IDs; they are gathered and passed to the context in one
                // call.
                List<uint> modulesList = new List<uint>();
                foreach (IModuleDefinition moduleDef in moduleList)
                {
                    modulesList.Add(moduleDef.ModuleId);
                }

                this.m_XMLPredefContextMap.RemoveUnsupportedModules(DSP_TYPE.WDSP, modulesList);
            }

            if (actionTypeToModuleListMap.ContainsKey(ACTION_TYPE.REFRESHED))
            {
                moduleList = actionTypeToModuleListMap[ACTION_TYPE.REFRESHED];
                Xml.XElement moduleDefNode = null;
                foreach (IModuleDefinition moduleDef in moduleList)
                {
                    result = GetModuleDefinitionXml(moduleDef, out moduleDefNode);

                    if (result.Code != QSM_RESULT.SUCCESS)
                    {
                        return result;
                    }

                    XmlDocument newDocument = new XmlDocument();
                    newDocument.Load(moduleDefNode.CreateReader());

                    // REFRESHED modules go through UpdateModule, while UPDATE modules went through
                    // AddModule.
                    this.m_XMLPredefContextMap.UpdateModule(DSP_TYPE.WDSP, newDocument.DocumentElement);
                }

            }

            return result;
        }

        internal QSMResult UpdateWDSPModuleDefinition(ACTION_TYPE actionType, IModuleDefinition moduleInfo)
        {
            // The message is built from moduleInfo.ModuleId before any work, so a null moduleInfo
            // throws here.
            QSMResult result = new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, "Successfully updated module info for module ID: " + moduleInfo.ModuleId);

            QSM_RESULT res = this.m_XMLPredefContextMap.UpdatedWDSPModuleDefinition(actionType, moduleInfo);

            if (res != QSM_RESULT.SUCCESS)
            {
                // On failure only Code is replaced; the result type and the message set above
                // remain as built.
                result.Code = res;
                return result;
            }

            return result;
        }

        internal QSMResult GetWDSPBlockList(out IList<IModuleDefinition> modulesList)
        {
            // The out list is assigned first so the parameter is set, and the context call then
            // replaces it.
            modulesList = new List<IModuleDefinition>();

            QSMResult result = new QSMResult();
            QSM_RESULT res = QSM_RESULT.ERROR_UNKNOWN;


            res = this.m_XMLPredefContextMap.GetWDSPBlockInfo(out modulesList);

            if (res == QSM_RESULT.SUCCESS)
            {
                result.LogSuccess();
                return result;
            }

            // Every non-success code from the context is reported as ERROR_DATA_NOT_FOUND.
            result.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to find WDSP modules list!");
            return result;
        }

        public QSMResult RefreshUsecaseDefinitions(Dictionary<uint, string> wdspUsecase_ID_Name)
        {
            QSMResult result = new QSMResult();
            // The context is refreshed first, and then the name database is refreshed from
            // WdspUsecases. The QSM_RESULT returned by RefreshWdspUsecaseDefintions is discarded,
            // and success is logged either way.
            this.m_XMLPredefContextMap.RefreshUsecaseDefinitions(wdspUsecase_ID_Name);
            RefreshWdspUsecaseDefintions();
            result.LogSuccess();
            return result;
        }

        public QSMResult RefreshSubgraphDefinitions(Dictionary<uint, string> wdspSgt_ID_Name)
        {
            QSMResult result = new QSMResult();
            // Same sequence as RefreshUsecaseDefinitions, applied to subgraph types and
            // WdspSubGraphTypes.
            this.m_XMLPredefContextMap.RefreshSubgraphDefinitions(wdspSgt_ID_Name);
            RefreshWdspSubgraphDefintions();
            result.LogSuccess();
            return result;
        }

        internal QSM_RESULT RefreshWdspUsecaseDefintions()
        {
            // Passes the current WdspUsecases collection to m_NameDB and returns that call's code
            // directly.
            return this.m_NameDB.RefreshWdspUsecaseDefintions(WdspUsecases);
        }

        internal QSM_RESULT RefreshWdspSubgraphDefintions()
        {
            return this.m_NameDB.RefreshWdspSubgraphDefintions(WdspSubGraphTypes);
        }

        internal QSMResult GetWDSPModuleDefinition(uint moduleId, out IModuleDefinition wDspModuleDefinition, bool shouldClone = false)
        {
            QSMResult result = new QSMResult();
            QSM_RESULT res = QSM_RESULT.ERROR_UNKNOWN;

            wDspModuleDefinition = null;
            // shouldClone is passed through, so the context decides whether the caller gets its
            // stored object or a copy.
            res = this.m_XMLPredefContextMap.GetWDSPModuleDefinition(moduleId, shouldClone, out wDspModuleDefinition);

            if (res == QSM_RESULT.SUCCESS)
            {
                result.LogSuccess();
                return result;
            }

            // Any failure is reported as ERROR_DATA_NOT_FOUND, with the ID formatted by
            // ConvertIDUInt32ToStr.
            result.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to find definition for AlgorithmBlock ID: " + ConverterUtils.ConvertIDUInt32ToStr(moduleId));
            return result;
        }

        internal QSMResult GetWDSPModuleName(uint moduleId, out string moduleName)
        {
            QSMResult result = new QSMResult();
            QSM_RESULT res = QSM_RESULT.ERROR_UNKNOWN;

            // Set module name as address
            moduleName = "0x" + moduleId.ToString("X8");

            // Check in static module db
            res = this.m_XMLPredefContextMap.GetWDSPModuleName(moduleId, out moduleName);

            // On success moduleName holds whatever the context assigned. Failure is reported the
            // same way as in GetWDSPModuleDefinition.
            if (res == QSM_RESULT.SUCCESS)
            {
                result.LogSuccess();
                return result;
            }

            result.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to find definition for AlgorithmBlock ID: " + ConverterUtils.ConvertIDUInt32ToStr(moduleId));
            return result;
        }

        internal void SetWDSPDevPropertiesDef(XmlNode def)
        {
            // Only the node reference is stored, so the node stays part of, and owned by, the
            // workspace document it came from.
            m_wdspDevPropertiesDef = def;
        }

        internal void SetWDSPGlobalPropertiesDef(XmlNode def)
        {
            m_wdspGlobalPropertiesDef = def;
        } 

        internal QSMResult GetWDSPBlockList(out List<WDSPBlockInfo> modulesList)
        {
            // Overload of GetWDSPBlockList selected by the out type: it yields WDSPBlockInfo
            // entries and maps errors the same way.
            modulesList = new List<WDSPBlockInfo>();

            QSMResult result = new QSMResult();
            QSM_RESULT res = QSM_RESULT.ERROR_UNKNOWN;


            res = this.m_XMLPredefContextMap.GetWDSPBlockInfo(out modulesList);

            if (res == QSM_RESULT.SUCCESS)
            {
                result.LogSuccess();
                return result;
            }

            result.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to find WDSP modules list!");
            return result;
        }

        internal QSM_RESULT ImportWDSPInfo(XmlNode WDSPNode)
        {
            // A null WDSPNode returns ERROR_UNKNOWN and leaves every stored value untouched.
            QSM_RESULT retval = QSM_RESULT.ERROR_UNKNOWN;

            if (WDSPNode != null)
            {
                //  major.minor revision = 0.0 (default)
                m_wspWDSPMajorMinorRevision = "0_0";
                // The revision is reset to "0_0" before it is read, so a workspace without
                // MajorMinor does not keep the value from a previously imported workspace.
                if (WDSPNode.Attributes["MajorMinor"] == null)
                {
                    QSMResult.LogInfo("'MajorMinor' info not found for WDSP info in workspace file");
                }
                else
                {
                    m_wspWDSPMajorMinorRevision = WDSPNode.Attributes["MajorMinor"].Value;
                }

                XmlNode interfacesDefNode = WDSPNode.SelectSingleNode("INTERFACE_LIST");

                // if interfaces node does not exist... create an empty node
                if (interfacesDefNode == null)
                {
                    // The empty element is created in the node's own document but is not attached.
                    // This way the context always receives an INTERFACE_LIST node.
                    interfacesDefNode = WDSPNode.OwnerDocument.CreateElement("INTERFACE_LIST");
                }

                // Interfaces are imported before blocks.
                this.m_XMLPredefContextMap.ImportWDSPInterfaceDefinitions(interfacesDefNode);

                // load blocks def
                XmlNode blockDefsNode = WDSPNode.SelectSingleNode("BLOCK_LIST");
                if (blockDefsNode == null)
                {
                    blockDefsNode = WDSPNode.OwnerDocument.CreateElement("BLOCK_LIST");
                }

                this.m_XMLPredefContextMap.ImportWDSPBlockDefinitions(blockDefsNode);

                XmlNode wdspDevPropertiesNode = WDSPNode.SelectSingleNode("WDSP_DEVICE_PROPERTIES");
                // The device and global property definitions are replaced only when their nodes
                // are present; otherwise the earlier values stay.
                if (wdspDevPropertiesNode != null)
                {
                    SetWDSPDevPropertiesDef(wdspDevPropertiesNode);
                }

                XmlNode wdspGlobalPropertiesNode = WDSPNode.SelectSingleNode("WDSP_GLOBAL_PROPERTIES");
                if (wdspGlobalPropertiesNode != null)
                {
                    SetWDSPGlobalPropertiesDef(wdspGlobalPropertiesNode);
                }

                // Use cases are read from the same WDSP node as the last import step, before
                // SUCCESS is set.
                this.InitWdspUsecases(WDSPNode);

                retval = QSM_RESULT.SUCCESS;
            }

            return retval;
        }

        internal bool GetWDSPDefinitionInfoForQWSP(uint workspaceVersion, out Xml.XElement wdspDefinitions)
        {
            XMLPredefinitionContext cntxt = this.m_XMLPredefContextMap;
            XmlNode interfaceDefs;
            XmlNode blockDefs = null;
            // The context supplies DOM nodes. They are reparsed below through OuterXml into
            // independent XElement trees for the output.
            QSM_RESULT res = cntxt.GetWDSPBlockInfoForQWSP(out interfaceDefs, out blockDefs);

            if (res == QSM_RESULT.SUCCESS)
            {
                wdspDefinitions = new Xml.XElement("WDSP");
                Xml.XAttribute majorMinorRevAtt = new Xml.XAttribute("MajorMinor", m_wspWDSPMajorMinorRevision);
                wdspDefinitions.Add(majorMinorRevAtt);
                wdspDefinitions.Add(Xml.XElement.Parse(interfaceDefs.OuterXml));

                // Workspace versions above 5 get BLOCK_LIST exactly as stored. For example,
                // version 5 takes the other branch, where each block is annotated with its
                // interface's default data.
                if (workspaceVersion > 5)
                {
                    wdspDefinitions.Add(Xml.XElement.Parse(blockDefs.OuterXml));
                }
                else
                {
                    Dictionary<uint, byte[]> interfaceNameIdHexStrMap = null;
                    cntxt.GetInterfaceData(DSP_TYPE.WDSP, out interfaceNameIdHexStrMap);

                    Xml.XElement outerXml = Xml.XElement.Parse(blockDefs.OuterXml);

                    // Only blocks carrying an I_id attribute are considered. A block whose
                    // interface ID has no entry in the map is logged and kept without a hexStr
                    // attribute.
                    foreach (Xml.XElement blockXmlDef in outerXml.Elements())
                    {
                        Xml.XAttribute I_idAtt = blockXmlDef.Attribute("I_id");
                        if (I_idAtt != null)
                        {
                            // The I_id string is converted to a uint with ConvertIDStrToUInt32 so
                            // it can key the interface data map.
                            uint interface_ID = ConverterUtils.ConvertIDStrToUInt32(I_idAtt.Value);
                            if (interfaceNameIdHexStrMap.ContainsKey(interface_ID))
                            {
                                string hexStr = ConverterUtils.ConvertBytesToHexString(interfaceNameIdHexStrMap[interface_ID]);
                                Xml.XAttribute hexStrAtt = new Xml.XAttribute("hexStr", hexStr);
                                blockXmlDef.Add(hexStrAtt);
                            }
                            else
                            {
                                QSMResult.LogError("Could not find default data in WDSP PIDs for PID: " + interface_ID, QSM_RESULT.ERROR_DATA_NOT_FOUND);
                            }
                        }
                    }

                    wdspDefinitions.Add(outerXml);
                }

                return true;
            }

            wdspDefinitions = null;
            return false;
        }

        internal bool AreWHSDefinitionsImported()
        {
            // The flag is set by ImportWHSInfo as soon as it receives a non-null node, even when
            // that import goes on to fail.
            return _areWHSDefinitionsImported;
        }

        internal QSM_RESULT ImportWHSInfo(XmlNode WHSNode)
        {
            QSM_RESULT retval = QSM_RESULT.ERROR_UNKNOWN;

            if (null != WHSNode)
            {
                // The flag is set before the revisions are validated. So a WHS node with missing
                // or unparsable revisions counts as imported, yet nothing is loaded and
                // ERROR_UNKNOWN is returned.
                _areWHSDefinitionsImported = true;
                uint temp_WHS_majorRevision = 0;
                uint temp_WHS_minorRevision = 0;

                // Both attributes must exist and parse as UInt32. For example, "2" and "1" pass,
                // while "2.1" or "-1" fails, which skips the whole import.
                if (WHSNode.Attributes["MajorRevision"] != null && UInt32.TryParse(WHSNode.Attributes["MajorRevision"].Value, out temp_WHS_majorRevision)
                    && WHSNode.Attributes["MinorRevision"] != null && UInt32.TryParse(WHSNode.Attributes["MinorRevision"].Value, out temp_WHS_minorRevision))
                {
                    // The stored revisions change only when both values parse, so a failed import
                    // leaves the previous values in place.
                    m_wspWHSMajorRevision = temp_WHS_majorRevision;
                    m_wspWHSMinorRevision = temp_WHS_minorRevision;

                    XmlNode interfacesDefNode = WHSNode.SelectSingleNode("INTERFACE_LIST");

                    // if interfaces node does not exist... create an empty node
                    if (null == interfacesDefNode)
                    {
                        interfacesDefNode = WHSNode.OwnerDocument.CreateElement("INTERFACE_LIST");
                    }

                    // load blocks def
                    XmlNode blockDefsNode = WHSNode.SelectSingleNode("BLOCK_LIST");
                    if (null == blockDefsNode)
                    {
                        blockDefsNode = WHSNode.OwnerDocument.CreateElement("BLOCK_LIST");
                    }

                    // Interfaces and blocks are handed to the context together in a single call,
                    // unlike the two separate WDSP imports.
                    this.m_XMLPredefContextMap.ImportWHSBlockDefinitions(blockDefsNode, interfacesDefNode);
                    retval = QSM_RESULT.SUCCESS;
                }

            }

            return retval;
        }

        internal bool GetWHSDefinitionInfoForQWSP(out Xml.XElement whsDefXml)
        {
            whsDefXml = null;

            // Without a prior ImportWHSInfo that received a node, export is skipped and false is
            // returned.
            if (_areWHSDefinitionsImported)
            {
                XmlNode interfaceDefs;
                XmlNode blockDefs = null;
                XMLPredefinitionContext cntxt = this.m_XMLPredefContextMap;

                QSM_RESULT res = cntxt.GetWHSModuleInfoForQWSP(out interfaceDefs, out blockDefs);

                if (res == QSM_RESULT.SUCCESS)
                {
                    whsDefXml = new Xml.XElement("WHS");

                    // The revisions are written as decimal strings, so the MajorRevision and
                    // MinorRevision values that were imported can be parsed again.
                    Xml.XAttribute WHS_majorRevisionAtt = new Xml.XAttribute("MajorRevision", m_wspWHSMajorRevision.ToString());
                    whsDefXml.Add(WHS_majorRevisionAtt);

                    Xml.XAttribute WHS_minorRevisionAtt = new Xml.XAttribute("MinorRevision", m_wspWHSMinorRevision.ToString());
                    whsDefXml.Add(WHS_minorRevisionAtt);

                    // Each DOM node is reparsed from OuterXml, so the WHS element holds its own
                    // copies of INTERFACE_LIST and BLOCK_LIST.
                    whsDefXml.Add(Xml.XElement.Parse(interfaceDefs.OuterXml));
                    whsDefXml.Add(Xml.XElement.Parse(blockDefs.OuterXml));

                    return true;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }

        public QSMResult GetWHSModuleDefinition(uint moduleId, out IModuleDefinition moduleDefinition, bool shouldClone = false)
        {
            // shouldClone is passed to the context, as in the WDSP lookup.
            QSM_RESULT res = this.m_XMLPredefContextMap.GetWHSModuleDefinition(moduleId, shouldClone, out moduleDefinition);

            if (res == QSM_RESULT.SUCCESS)
            {
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, "Got the Module Info for Module Id = " + moduleId);
            }
            else
            {
                // Failure forces the out value to null and reports ERROR_UNKNOWN, whereas the WDSP
                // lookups report ERROR_DATA_NOT_FOUND.
                moduleDefinition = null;
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN, "Unable to Get the module info for module ID: " + moduleId);
            }
        }

        public QSMResult GetWHSModuleName(uint moduleId, out string moduleName)
        {
            // Set module name as address
            moduleName = "0x" + moduleId.ToString("X8");

            // Check in static module db
            QSM_RESULT res = this.m_XMLPredefContextMap.GetWHSModuleName(moduleId, out moduleName);

            // The result type and message depend only on the context code; moduleName is whatever
            // the context assigned.
            if (res == QSM_RESULT.SUCCESS)
            {
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, "Got the Module Info for Module Id = " + moduleId);
            }
            else
            {
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN, "Unable to Get the module info for module ID: " + moduleId);
            }
        }

        public QSMResult GetAllWHSModuleDefinitions(out IList<IModuleDefinition> moduleDefinitionsList)
        {
            // On failure the caller still receives an empty list, not null.
            moduleDefinitionsList = new List<IModuleDefinition>();

            QSMResult result = new QSMResult();
            IList<IModuleDefinition> actualModuleDefinitionsList;
            QSM_RESULT res = this.m_XMLPredefContextMap.GetAllWHSModuleDefinitions(out actualModuleDefinitionsList);

            if (res == QSM_RESULT.SUCCESS)
            {
                foreach (IModuleDefinition moduleDefinition in actualModuleDefinitionsList)
                {
                    // The caller gets a new list filled with Clone() results, not the context's
                    // own definition objects.
                    moduleDefinitionsList.Add(moduleDefinition.Clone());
                }

                result.LogSuccess();
                return result;
            }

            result.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to find WHS modules list!");
            return result;
        }

        public QSMResult UpdateWHSModuleDefinition(ACTION_TYPE actionType, IModuleDefinition moduleDefinition)
        {
            // As in UpdateWDSPModuleDefinition, the message is built up front, and on failure only
            // Code is overwritten.
            QSMResult result = new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS, "Successfully updated module info for module ID: " + moduleDefinition.ModuleId);

            QSM_RESULT res = this.m_XMLPredefContextMap.UpdateWHSModuleDefinition(actionType, moduleDefinition);

            if (res != QSM_RESULT.SUCCESS)
            {
                result.Code = res;
                return result;
            }

            return result;
        }
    }
}
