/*
 * Loads, looks up and exports the audio DSP and product definitions that the rest of the session
 * manager works from. It also resolves and caches vocoder libraries, and serves index-to-name
 * lookups through a NameDB. Import methods feed workspace XML into the shared predefinition
 * context, m_XMLPredefContextMap, and record the workspace file version and the ADSP MajorMinor
 * string. Export methods read the same context back out into fresh XML trees. Vocoder lookup and
 * NameDB setup both depend on that context being populated first. Block sequencing reorders each
 * topology's modules from the VERSION entries of its unique topology definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Collections;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using ResourcesLibrary;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    internal partial class DefinitionsManager : IADSPDefinitionManager,
                                        ISWPDefinitions,
                                        IVocoderLibDef,
                                        INameDB,
                                        IDisposable,
                                        IWDSPDefinitionManager,
                                        IWHSDefinitionsManager
    {
        /// <summary>
        /// Get the combinded SWP and Definition Versions
        /// </summary>
        /// <param name="defVersionsNode"></param>
        /// <returns></returns>
        public QSM_RESULT GetDefinitionsVersions(out XmlNode defVersionsNode)
        {
            // The out value is cleared first, so a caller that ignores the result code never sees
            // a stale node.
            defVersionsNode = null;
            // The predefinition context only exists once definitions have been loaded; without it
            // there is nothing to report.
            if (m_XMLPredefContextMap != null)
            {
                defVersionsNode = m_XMLPredefContextMap.XmlPredefVersionsInfo;
                return QSM_RESULT.SUCCESS;
            }
            return QSM_RESULT.ERROR_XML_DEFINITIONS_NOT_FOUND;
        }

        /// <summary>
        /// Get the Vocoder lib version for the given SWP Definition Versions
        /// from master XML.
        /// </summary>
        /// <param name="versionInfo"></param>
        /// <param name="areaVersion"></param>
        /// <param name="binaryName"></param>
        internal void GetVocoderVersNumber(IACDBVersionInfo versionInfo, out string areaVersion, out string binaryName)
        {
            // Both outputs start empty rather than null, so a product line or version that is not
            // found comes back as two empty strings.
            areaVersion = "";
            binaryName = "";
            XmlDocument XML_Doc = new XmlDocument();
            // The master version table is read from the library's embedded resources, not from the
            // workspace, and is reparsed on every call.
            ResourcesLibrary.ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionVersions.xml", ref XML_Doc);

            // The product line is matched on its name attribute. When no product line matches, the
            // empty defaults set above are returned.
            XmlNode swpNode = XML_Doc.SelectSingleNode("/VERSION_INFO/SWP/SOFTWARE_PRODUCT_LINE[@name='" + versionInfo.SWPName + "']");
            if (swpNode == null)
            {
                return;
            }

            // The product line's COMMON vocoder entry supplies the default version and library
            // name, which a matching VERSION entry may later override.
            XmlNode vocoderNode = swpNode.SelectSingleNode("GROUP/COMMON/VOCODER_LIST");
            if (vocoderNode != null)
            {
                //get the default values for the updated bin
                areaVersion = vocoderNode.Attributes["version"].Value;
                // libName is optional, so a product line can give a version with no library name
                // and leave binaryName empty.
                if (vocoderNode.Attributes["libName"] != null)
                {
                    binaryName = vocoderNode.Attributes["libName"].Value;
                }
            }

            //search the version number .
            XmlNodeList versionList1 = swpNode.SelectNodes("GROUP/VERSIONS/VERSION");
            // Attributes are compared as strings against ToString of the numeric fields, so all
            // three must match exactly. For example, Major 8, Minor 1, Revision 0 matches
            // major="8" minor="1" revision="0", but not major="08". The first node that matches
            // wins.
            XmlNode targetVerNode = null;
            foreach (XmlNode versionNode in versionList1)
            {
                if (versionNode.Attributes["major"] != null)
                {
                    if (versionNode.Attributes["major"].Value.Equals(versionInfo.Major.ToString()))
                    {
                        if (versionNode.Attributes["minor"] != null)
                        {
                            if (versionNode.Attributes["minor"].Value.Equals(versionInfo.Minor.ToString()))
                            {
                                if (versionNode.Attributes["revision"] != null)
                                {
                                    if (versionNode.Attributes["revision"].Value.Equals(versionInfo.Revision.ToString()))
                                    {
                                        targetVerNode = versionNode;
                                        break; // found the target version node ...     

                                    }

                                }
                            }
                        }
                    }
                }
            }

            // With no matching VERSION node, the COMMON defaults read above are the result.
            if (targetVerNode == null)
            {
                return; // target version node not found, so retuning the default afe and voc lib, if present 
            }


            //get the voceder cvd/bin list from my version update field for the matched version node
            XmlNode verVocoderNode = targetVerNode.SelectSingleNode("VOCODER_LIST");
            // A matched version that has its own VOCODER_LIST replaces the version. It replaces
            // the library name only when libName is present, so the default library name otherwise
            // carries over.
            if (verVocoderNode != null)
            {
                areaVersion = verVocoderNode.Attributes["version"].Value;
                if (verVocoderNode.Attributes["libName"] != null)
                {
                    binaryName = verVocoderNode.Attributes["libName"].Value;
                }
            }

            return;
        }

        /// <summary>
        /// Get the Vocoder lib version for the given SWP Definition Versions
        /// from master XML.
        /// </summary>
        /// <param name="versionInfo"></param>
        /// <param name="areaVersion"></param>
        /// <param name="binaryName"></param>
        internal void GetVocoderVersNumberV2(IACDBVersionInfo versionInfo, out string areaVersion, out string binaryName)
        {
            // Same lookup as GetVocoderVersNumber, but against the v2 resource table, and the
            // version match also requires a cplnum attribute.
            areaVersion = "";
            binaryName = "";

            XmlDocument doc = new XmlDocument();
            // This table is a separate embedded resource, so v1 and v2 product lines are
            // maintained independently.
            ResourceLibrary.ReadResource("ResourcesLibrary.XmlResources.DefinitionVersions_v2.xml", ref doc);

            XmlNode swpNode = doc.SelectSingleNode("/VERSION_INFO/SWP/SOFTWARE_PRODUCT_LINE[@name='" + versionInfo.SWPName + "']");

            // When no product line matches, both outputs stay empty strings.
            if (swpNode != null)
            {
                XmlNode vocoderNode = swpNode.SelectSingleNode("GROUP/COMMON/VOCODER_LIST");
                if (vocoderNode != null)
                {
                    //get the default values for the updated bin
                    areaVersion = vocoderNode.Attributes["version"].Value;
                    if (vocoderNode.Attributes["libName"] != null)
                    {
                        binaryName = vocoderNode.Attributes["libName"].Value;
                    }
                }
            }
            else
            {
                return;
            }

            //search the version number .
            XmlNodeList versionList = swpNode.SelectNodes("GROUP/VERSIONS/VERSION");
            XmlNode targetVerNode = null;
            // A node is chosen only when major, minor, revision and cplnum all equal the caller's
            // values as strings. CplInfo is compared through its ToString form.
            foreach (XmlNode versionNode in versionList)
            {
                if (versionNode.Attributes["major"] != null)
                {
                    if (versionNode.Attributes["major"].Value.Equals(versionInfo.Major.ToString()))
                    {
                        if (versionNode.Attributes["minor"] != null)
                        {
                            if (versionNode.Attributes["minor"].Value.Equals(versionInfo.Minor.ToString()))
                            {
                                if (versionNode.Attributes["revision"] != null)
                                {
                                    if (versionNode.Attributes["revision"].Value.Equals(versionInfo.Revision.ToString()))
                                    {
                                        // A VERSION node without cplnum can never match in this
                                        // table, even when its other three numbers agree.
                                        if (versionNode.Attributes["cplnum"] != null)
                                        {
                                            if (versionNode.Attributes["cplnum"].Value.Equals(versionInfo.CplInfo.ToString()))
                                            {
                                                targetVerNode = versionNode;
                                                break; // found the target version node ...     
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // If nothing matches, the COMMON defaults (or empty strings) are returned.
            if (targetVerNode == null)
            {
                return; // target version node not found, so retuning the default afe and voc lib, if present 
            }


            //get the voceder cvd/bin list from my version update field for the matched version node
            XmlNode verVocoderNode = targetVerNode.SelectSingleNode("VOCODER_LIST");
            // The version-specific VOCODER_LIST overrides the defaults just as in the v1 lookup.
            if (verVocoderNode != null)
            {
                areaVersion = verVocoderNode.Attributes["version"].Value;
                if (verVocoderNode.Attributes["libName"] != null)
                {
                    binaryName = verVocoderNode.Attributes["libName"].Value;
                }
            }
            return;
        }

        /// <summary>
        /// Get the Instance of the Vocoder library
        /// </summary>
        /// <param name="versionInfo"></param>
        /// <param name="vocoderLib"></param>
        /// <returns></returns>
        public QSM_RESULT GetVocoderLib(IACDBVersionInfo versionInfo, out VocoderLib vocoderLib)
        {
            // Starts as ERROR_UNKNOWN, which is also what a null versionInfo returns.
            vocoderLib = null;
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            if (versionInfo == null)
            {
                return result;
            }
            // The cache is created lazily. Its comparer decides when two version-info objects
            // count as the same key, so equal versions share one library instance.
            if (m_VocoderLibMap == null)
            {
                m_VocoderLibMap = new Dictionary<IACDBVersionInfo, VocoderLib>(new AcdbVersionInfo.DictionaryKeyComparer());
            }

            // A cached library is returned directly, without touching any XML.
            if (m_VocoderLibMap.ContainsKey(versionInfo))
            {
                vocoderLib = m_VocoderLibMap[versionInfo];
                result = QSM_RESULT.SUCCESS;
            }
            else
            {
                string areaVersion = null;
                string binaryName = null;
                // Workspaces of file version 7 or later carry their own VOCODER_LIST in the loaded
                // definitions. Older workspaces fall back to the embedded master tables, chosen by
                // major version: below 9 uses the v1 table, 9 and above the v2 table.
                if (WorkspaceFileVers >= 7)
                {
                    XmlNode node = this.m_XMLPredefContextMap.GetAnyXMLDefinition("VOCODER_LIST");
                    if (node != null)
                    {
                        areaVersion = node.Attributes["version"].Value;
                        binaryName = node.Attributes["libName"].Value;
                    }
                }
                else
                {
                    // For example, Major 8 goes to the v1 table, and Major 9 or 10 goes to the v2
                    // table with its cplnum match.
                    if (versionInfo.Major < 9)
			        {
 				        GetVocoderVersNumber(versionInfo, out areaVersion, out binaryName);
			        }
			        else
			        {
				        GetVocoderVersNumberV2(versionInfo, out areaVersion, out binaryName);
			        }
                }


                // Only the version-7 path can leave these null, when the definitions lack
                // VOCODER_LIST. The table lookups return empty strings instead, which pass this
                // check and are left for InitializeLib to accept or reject.
                if ((areaVersion != null) && (binaryName != null))
                {
                    VocoderLib voclib = new VocoderLib();
                    // A library is cached only after it initializes successfully, so a failed
                    // version is retried on the next call rather than remembered.
                    if (voclib.InitializeLib(areaVersion, binaryName))
                    {
                        this.m_VocoderLibMap.Add(versionInfo, voclib);
                        vocoderLib = voclib;
                        result = QSM_RESULT.SUCCESS;
                    }
                }

                // Any path that produced no library, whether from missing names or failed
                // initialization, reports ERROR_VERSION_NOT_FOUND.
                if (vocoderLib == null)
                {
                    result = QSM_RESULT.ERROR_VERSION_NOT_FOUND;
                }
            }

            return result;
        }


        internal QSM_RESULT InitializeDynamicVocoderLib(byte[] dynamicVcocoderData)
        {
            // The dynamic vocoder library needs the NameDB, so the NameDB is built on first use if
            // it does not exist yet.
            if (m_NameDB == null)
            {
                InitNameDB();
            }

            // The shared NameDB instance is passed along, so names the dynamic library adds land
            // in the same database that GetIndexName reads.
            return DynamicVocoderLib.InitializeDynamicVocoderLib(dynamicVcocoderData, m_NameDB);
        }

        /// <summary>
        /// Imports the ADSPInfo section of the workspace file
        /// These are the Product specific Definitions.
        /// </summary>
        /// <param name="ADSPNode"></param>
        /// <returns></returns>
        internal QSM_RESULT ImportADSPInfo(XmlNode ADSPNode)
        {
            // Stays ERROR_UNKNOWN when ADSPNode is null. The PID version map is still initialized
            // below in that case.
            QSM_RESULT rc = QSM_RESULT.ERROR_UNKNOWN;
            if (ADSPNode != null)
            {
                // The workspace file version is read from the document root, not from the ADSP
                // node, and it controls the import path here and the vocoder lookup later.
                XmlNode docElement = ADSPNode.OwnerDocument.DocumentElement;
                if (docElement.Attributes["WSVersID"] != null)
                {
                    // Version 1 comparison.
                    string majorVersionInfo = docElement.Attributes["WSVersID"].Value;
                    // A prefixed ID keeps only the text after the first underscore, so "Badger_7"
                    // parses as 7. int.Parse throws if the remainder is not a plain integer.
                    if (majorVersionInfo.StartsWith("Badger"))
                    {
                        majorVersionInfo = majorVersionInfo.Substring(majorVersionInfo.IndexOf('_') + 1);
                    }
                    WorkspaceFileVers = int.Parse(majorVersionInfo);
                }

                // "0_0" is kept as the MajorMinor value for older workspaces whose ADSP node lacks
                // the attribute, and it is written back out by the export methods.
                m_wspADSPMajorMinorRevision = "0_0";
                if (ADSPNode.Attributes["MajorMinor"] == null)
                {
                    // ADSP version not present === Kona-adsp (2.4) & before (old workspace)
                    QSMResult.LogInfo("'MajorMinor' info not found for ADSP info in workspace file");
                }
                else
                {
                    m_wspADSPMajorMinorRevision = ADSPNode.Attributes["MajorMinor"].Value;
                }


                // Each missing list below is replaced by an empty element, so the context import
                // routines always receive a node and simply import nothing.
                XmlNode interfaceListNode = ADSPNode.SelectSingleNode("INTERFACE_LIST");

                if (interfaceListNode == null)
                {
                    interfaceListNode = ADSPNode.OwnerDocument.CreateElement("INTERFACE_LIST");
                }
                //a) import interface id names
                this.m_XMLPredefContextMap.ImportCustomADSPInterfaceDefinitions(interfaceListNode);

                //b)then interface instance ids
                XmlNode blockListNode = ADSPNode.SelectSingleNode("BLOCK_LIST");
                XmlNode AB_View_NODE = ADSPNode.SelectSingleNode("AB_VIEW_LIST");
                if (blockListNode == null)
                {
                    blockListNode = ADSPNode.OwnerDocument.CreateElement("BLOCK_LIST");
                }
                // Workspace file version 6 and later import blocks into objects using the
                // interface list. Older files use the AB_VIEW_LIST view, which may be null.
                if (WorkspaceFileVers >= 6)
                {
                    this.m_XMLPredefContextMap.ImportADSPBlockDefinitionsToObjects(blockListNode, interfaceListNode);
                }
                else
                {
                    this.m_XMLPredefContextMap.ImportADSPBlockDefinitions(blockListNode, AB_View_NODE);
                }

                XmlNode areaListNode = ADSPNode.SelectSingleNode("AREA_LIST");

                if (areaListNode == null)
                {
                    areaListNode = ADSPNode.OwnerDocument.CreateElement("AREA_LIST");
                }

                // Interfaces and blocks are imported before areas and topologies, in that order.
                this.m_XMLPredefContextMap.AreaDefinitions.ImportAreaDefinitionList(areaListNode);

                XmlNode topologyListNode = ADSPNode.SelectSingleNode("TOPOLOGY_LIST");
                if (topologyListNode == null)
                {
                    topologyListNode = ADSPNode.OwnerDocument.CreateElement("TOPOLOGY_LIST");
                }

                this.m_XMLPredefContextMap.ImportOpenDSPTopolgyDefinitions(topologyListNode);

                // Success is reported once every import call has returned; their own outcomes are
                // not checked here.
                rc = QSM_RESULT.SUCCESS;
            }
            // Runs after the imports, so the PID version map reflects whatever definitions were
            // just loaded.
            this.m_XMLPredefContextMap.InitializePIDVersionMap();
            return rc;
        }

        internal QSM_RESULT ImportDefinitions(XmlNode definitionsNode)
        {
            // Returns SUCCESS unless the context import fails, in which case that failure code is
            // logged and passed back.
            QSM_RESULT rc = QSM_RESULT.SUCCESS;

            QSM_RESULT result = this.m_XMLPredefContextMap.ImportDefinitions(definitionsNode);
            if (result != QSM_RESULT.SUCCESS)
            {
                Logger.Instance.Log(LogMsgTypes.Error, LogTag, "Failed to import Definitons XML with error: " + result.ToString());
                rc = result;
            }

            return rc;
        }

        internal XmlNode GetOpenDSPInfo()
        {
            XMLPredefinitionContext xmlDefinitionConext = this.m_XMLPredefContextMap;

            // A new document is built to own the exported nodes; ImportNode with deep=true copies
            // each context node into it, leaving the context's own nodes unchanged.
            XmlDocument myDoc = new XmlDocument();
            XmlElement pidInterfacesElem = myDoc.CreateElement("OpenDSP");
            pidInterfacesElem.SetAttribute("MajorMinor", m_wspADSPMajorMinorRevision);

            // Children are appended in a fixed order: areas, topologies, blocks, block version
            // view, then interfaces.
            pidInterfacesElem.AppendChild(myDoc.ImportNode(xmlDefinitionConext.GetOpenDSPAreaDefintions(), true));
            pidInterfacesElem.AppendChild(myDoc.ImportNode(xmlDefinitionConext.GetOpenDSPTopologyDefinitions(), true));

            XmlNode blockListNode = null;
            XmlNode blockVersionViewListNode = null;
            // Both block nodes come from one call and are appended unchecked, so the context must
            // supply both.
            xmlDefinitionConext.GetOpenDSPBlockDefinitions(out blockListNode, out blockVersionViewListNode);
            pidInterfacesElem.AppendChild(myDoc.ImportNode(blockListNode, true));
            pidInterfacesElem.AppendChild(myDoc.ImportNode(blockVersionViewListNode, true));

            pidInterfacesElem.AppendChild(myDoc.ImportNode(xmlDefinitionConext.GetOpenDSPInterfaceDefintions(), true));

            // The returned element belongs to myDoc but is never attached as its root, so callers
            // import or append it where needed.
            return pidInterfacesElem;
        }

        internal XmlNode GetADSPInfo()
        {
            XMLPredefinitionContext xmlDefinitionConext = this.m_XMLPredefContextMap;

            XmlDocument myDoc = new XmlDocument();
            XmlElement pidInterfacesElem = null;
            pidInterfacesElem = myDoc.CreateElement("ADSP");
            pidInterfacesElem.SetAttribute("MajorMinor", m_wspADSPMajorMinorRevision);

            // Same shape as GetOpenDSPInfo but tagged ADSP, using the optimized area list and a
            // single block list prepared for the workspace file.
            pidInterfacesElem.AppendChild(myDoc.ImportNode(xmlDefinitionConext.GetAllOptimizedADSPAreaDefintions(), true));
            pidInterfacesElem.AppendChild(myDoc.ImportNode(xmlDefinitionConext.GetADSPTopologyDefinitions(), true));

            XmlNode blockListNode = null;
            // Only a block list is produced here; unlike the OpenDSP export there is no separate
            // version view node.
            xmlDefinitionConext.GetADSPBlockInfoForQWSP(out blockListNode);


            pidInterfacesElem.AppendChild(myDoc.ImportNode(blockListNode, true));

            // The interface list comes from the same OpenDSP interface definitions used by
            // GetOpenDSPInfo.
            pidInterfacesElem.AppendChild(myDoc.ImportNode(xmlDefinitionConext.GetOpenDSPInterfaceDefintions(), true));

            return pidInterfacesElem;
        }
        internal XmlNode GetADSPInfoFromObjects()
        {
            XMLPredefinitionContext xmlDefinitionConext = this.m_XMLPredefContextMap;

            XmlDocument myDoc = new XmlDocument();
            XmlElement pidInterfacesElem = null;
            pidInterfacesElem = myDoc.CreateElement("ADSP");
            pidInterfacesElem.SetAttribute("MajorMinor", m_wspADSPMajorMinorRevision);

            pidInterfacesElem.AppendChild(myDoc.ImportNode(xmlDefinitionConext.GetAllOptimizedADSPAreaDefintions(), true));
            pidInterfacesElem.AppendChild(myDoc.ImportNode(xmlDefinitionConext.GetADSPTopologyDefinitions(), true));

            XmlNode moduleListNode;
            XmlNode moduleVersionsNode = null;
            XmlNode moduleCalibrationVersionListNode = null;

            // Module definitions come from the object model. The module list and module versions
            // are always appended, while the calibration version list is optional.
            xmlDefinitionConext.GetAllADSPDefinitions(out moduleListNode, out moduleVersionsNode, out moduleCalibrationVersionListNode);

            pidInterfacesElem.AppendChild(myDoc.ImportNode(moduleListNode, true));
            pidInterfacesElem.AppendChild(myDoc.ImportNode(moduleVersionsNode, true));
            // A null calibration list is skipped instead of passed to ImportNode.
            if (moduleCalibrationVersionListNode != null)
            {
                pidInterfacesElem.AppendChild(myDoc.ImportNode(moduleCalibrationVersionListNode, true));
            }

            return pidInterfacesElem;
        }

        internal XmlNode GetDefinitionsInfo()
        {
            XMLPredefinitionContext xmlDefinitionConext = this.m_XMLPredefContextMap;

            XmlDocument definitionsDoc = new XmlDocument();
            XmlElement definitionElem = definitionsDoc.CreateElement("DEFINITIONS");
            // The three designer versions are stamped as attributes so a reader can tell which
            // tool versions the definitions came from.
            definitionElem.SetAttribute("DevDesignerVers", this.DeviceDesignerVersion.ToString());
            definitionElem.SetAttribute("ParamDesignerVers", this.ParamDesignerVers.ToString());
            definitionElem.SetAttribute("TopologyDesignerVers", this.TopologyDesignerVers.ToString());

            // Each tag becomes one child of DEFINITIONS, in this order. DEVICE_PROPERTIES must
            // stay ahead of DEVICE_CODEC_PROPERTIES_LIST, because the latter is merged into the
            // already-appended DEVICE_PROPERTIES element.
            List<string> dependentDefinitionList = new List<string>() { "TABLE_LIST",
                                                                        "DEVICE_PROPERTIES",
                                                                        "DEVICE_CODEC_PROPERTIES_LIST",
                                                                        "I2SMSMODE_LIST",
                                                                        "DEV_DIRECTION_LIST",
                                                                        "CHANNEL_LIST",
                                                                        "AFEPORT_LIST",
                                                                        "AFECHANNELMODE_LIST",
                                                                        "AFEQUANTTYPE_LIST",
                                                                        "AFEBYTEPERSAMPLE_LIST",
                                                                        "AFEMONOSTEREO_LIST",
                                                                        "AFESYNCSRCSELECT_LIST",
                                                                        "AFEFRAMESETTING_LIST",
                                                                        "AFESLOTNO_LIST",
                                                                        "AFEDATAOUTENABLECTRL_LIST",
                                                                        "AFEAUXMODE_LIST",
                                                                        "AFEDATATYPE_LIST",
                                                                        "TIMINGMODE_LIST",
                                                                        "AFESLIMBUSDEVID_LIST",
                                                                        "AFEDATAFORMAT_LIST",
                                                                        "AFEVIRTUALDATAFORMAT_LIST",
                                                                        "AFEI2SDATAFORMAT_LIST",
                                                                        "AFEPORTBADGER_LIST",
                                                                        "AFEI2SCHANNELMODEBADGER_LIST",
                                                                        "AFEI2SMONOSTEREOBADGER_LIST",
                                                                        "CHANNEL_TYPE_LIST",
                                                                        "MUXTYPEBADGER_LIST",
                                                                        "GLOBAL_PROPERTIES",
                                                                        "CODEC_PROPERTIES",
                                                                        "INDEX_LIST",
                                                                        "RTC_TOPOLOGY_LIST",
                                                                        "VOCODER_LIST",
                                                                        "AMDB_VERSION_LIST",
                                                                        "UNAVAILIBLE_TOOLS_LIST",
                                                                        "PROCID_LIST",
                                                                        "SUPPORTED_CODEC_FEATURES",
                                                                        "GROUP_DEV_CONFIG_ID_LIST",
                                                                        "TDM_SLOT_CONFIG_BITWIDTH",
                                                                        "TDM_SLOT_CONFIG_NUMBER_OF_CHANNELS",
                                                                        "TDM_SLOT_CONFIG_DATA_ALIGN_TYPE",
                                                                        "TDM_SLOT_CONFIG_DATA_OFFSET",
                                                                        "TDM_SLOT_CONFIG_CHANNELS",
                                                                        "TDM_DEV_CONFIG_SAMPLERATE_LIST",
                                                                        "GROUP_DEV_CONFIG_PORT_ID_LIST",
                                                                        "TDM_SLOT_CONFIG_BITWIDTH_32",
                                                                        "SLOT_WIDTH_DATA",
                                                                        "TDM_AFESLOTNO_LIST",
                                                                        "AFETDMDATAFORMAT_LIST",
                                                                        "AFE_PORT_TDM_SYNC_DATA",
                                                                        "AFE_PORT_TDM_SYNC_SRC",
                                                                        "AFE_PORT_TDM_CTRL_DATA",
                                                                        "AFE_PORT_TDM_SYNC_PULSE",
                                                                        "AFE_PORT_TDM_DATA_DELAY"
            };

            // Each tag is exported inside its own try, so one missing or failing definition is
            // logged and skipped while the rest are still written.
            foreach (string nodeTag in dependentDefinitionList)
            {
                try
                {
                    XmlElement elem = definitionsDoc.CreateElement(nodeTag);
                    XmlNode definitionNode = null;

                    // Codec device properties get no element of their own. Their children are
                    // parsed into a scratch element and cloned into DEVICE_PROPERTIES.
                    if (nodeTag == "DEVICE_CODEC_PROPERTIES_LIST")
                    {
                        // If DEVICE_PROPERTIES was not appended earlier, this is null, the append
                        // below throws, and the catch logs the tag.
                        XmlNode mainNode = definitionElem.SelectSingleNode("DEVICE_PROPERTIES");
                        definitionNode = xmlDefinitionConext.GetDeviceCodecPropertiesList();

                        elem.InnerXml = definitionNode.InnerXml;

                        foreach (XmlNode nd in elem.ChildNodes)
                        {
                            mainNode.AppendChild(nd.Clone());
                        }

                        // Clearing definitionNode sends this tag to the null branch below, so the
                        // scratch element is not appended and an error line is logged for it.
                        definitionNode = null;  // Set to null to avoid being appended
                    }
                    else if (nodeTag == "SUPPORTED_CODEC_FEATURES")
                    {
                        definitionNode = xmlDefinitionConext.GetSupportedCodecFeatures();
                    }
                    else
                    {
                        definitionNode = xmlDefinitionConext.GetAnyXMLDefinition(nodeTag);
                        // For these two lists the root attributes, such as version and libName,
                        // are copied as well as the inner XML, because readers of the vocoder list
                        // take their values from those attributes.
                        if ((nodeTag == "AMDB_VERSION_LIST") || (nodeTag == "VOCODER_LIST"))
                        {
                            // With this version (15.0) is moving to actual bin & Universal LIB, below is to retain the compatibility with newly created lib versions(13.0).
                            foreach (XmlAttribute attr in definitionNode.Attributes)
                            {
                                elem.SetAttribute(attr.Name, attr.Value);
                            }
                        }
                    }


                    // Only the inner XML is copied, so a definition's own root attributes are
                    // dropped unless copied above.
                    if (definitionNode != null)
                    {
                        elem.InnerXml = definitionNode.InnerXml;
                        definitionElem.AppendChild(elem);
                    }
                    else
                    {
                        Logger.Instance.Log(LogMsgTypes.Error, LogTag, "Error while creating " + nodeTag + " definitions info in XML format");
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.LogEx(LogMsgTypes.Error, LogTag, "Error while creating " + nodeTag + " definitions info in XML format", ex.StackTrace);
                }
            }
            // Returns a detached DEFINITIONS element, as the ADSP exports do.
            return definitionElem;
        }

        internal QSMResult InitNameDB()
        {
            QSMResult qsmResult = new QSMResult();
            // Names are built from the definitions' index list and global properties, so this
            // fails with ERROR_XML_DEFINITIONS_NOT_FOUND until definitions exist.
            if (m_XMLPredefContextMap == null)
            {
                // We First need the Definitions info
                qsmResult.LogError(QSM_RESULT.ERROR_XML_DEFINITIONS_NOT_FOUND);
                return qsmResult;
            }

            // An existing NameDB is reused and reinitialized rather than replaced, so references
            // already handed out, such as to the dynamic vocoder library, stay valid.
            if (m_NameDB == null)
            {
                m_NameDB = new NameDB();
            }
            // The outcome is logged into the returned QSMResult; the NameDB is kept even when
            // initialization reports an error.
            QSM_RESULT rc = m_NameDB.InitFromXMLDefinition(m_XMLPredefContextMap.XmlIndicesListNode, m_XMLPredefContextMap.XmlGlobalProperties);
            if (rc != QSM_RESULT.SUCCESS)
            {
                qsmResult.LogError(rc, "Error while initializing name definitions!");
            }
            else
            {
                qsmResult.LogSuccess();
            }
            return qsmResult;
        }

        internal QSM_RESULT AppendCDSPIndexDefintions(XmlNode indexListXmlNode)
        {
            // Adds codec DSP index names to the existing NameDB. InitNameDB must have run first,
            // since m_NameDB is used without a check.
            return m_NameDB.AppendCodecDSPXMLDefintions(indexListXmlNode);
        }

        #region INameDB Interface Implementation

        /// <summary>
        /// Returns the given index name.
        /// </summary>
        /// <param name="indexType"></param>
        /// <param name="indexValue"></param>
        /// <param name="indexName"></param>
        /// <returns></returns>
        public QSM_RESULT GetIndexName(TABLE_INDEX indexType, UInt32 indexValue, out string indexName, bool returnLongName = false)
        {
            QSM_RESULT rc = QSM_RESULT.ERROR_UNKNOWN;
            // A readable fallback is formed first and passed by reference. For example, index type
            // MODULE with value 26 yields "MODULE_0x0000001A", which the caller sees unless the
            // lookup replaces it.
            indexName = String.Format("{0}_0x{1:X8}", indexType.ToString(), indexValue);
            // The long or short name table is chosen by the optional flag; both lookups share the
            // same fallback text.
            if (returnLongName)
            {
                rc = m_NameDB.GetIndexLongName(indexType, indexValue, ref indexName);
            }
            else
            {
                rc = m_NameDB.GetIndexName(indexType, indexValue, ref indexName);
            }


            return rc;
        }

        /// <summary>
        /// Gets the list of index names for the given type
        /// </summary>
        /// <param name="indexType"></param>
        /// <param name="indexValueNameMap"></param>
        /// <returns></returns>
        internal QSM_RESULT GetIndexNameList(TABLE_INDEX indexType, out Dictionary<uint, string> indexValueNameMap)
        {
            // We would not be using this list for querying as this list will be very huge. Hence MODUIE and PARAM will not be supported
            // for list query interface
            if (indexType == TABLE_INDEX.MODULE || indexType == TABLE_INDEX.PARAM)
            {
                // MODULE and PARAM are rejected with a null map and INFO_FEATURE_NOTSUPPORTED, so
                // callers must check the code before using the map.
                indexValueNameMap = null;
                return QSM_RESULT.INFO_FEATURE_NOTSUPPORTED;
            }
            // A fresh map is passed by reference for the NameDB to fill.
            indexValueNameMap = new Dictionary<uint, string>();
            return m_NameDB.GetIndexNameList(indexType, ref indexValueNameMap);
        }
        #endregion

        internal void RefreshDeviceNames(Dictionary<UInt32, String> devIDNameMap)
        {
            // Device, codec path and global property refreshes all forward to the same NameDB, so
            // later GetIndexName calls reflect them.
            m_NameDB.RefreshDeviceNames(devIDNameMap);
        }

        internal void UpdateDeviceNameInNameDb(KeyValuePair<UInt32, String> devIDNameMap)
        {
            m_NameDB.UpdateDeviceNameInNameDb(devIDNameMap);
        }

        internal void RefreshCodecPathNames(Dictionary<UInt32, String> codecPathIDNameMap)
        {
            m_NameDB.RefreshCodecPathNames(codecPathIDNameMap);
        }

        internal void RefreshFromGlobalProperty(GlobalPropertyInfo gpi)
        {
            m_NameDB.RefreshFromGlobalProperties(gpi);
        }

        internal QSMResult UpdateSequenceForStaticTopologies(GlobalPropertyInfo gpi)
        {
            QSMResult result = new QSMResult();
            // Without unique topology definitions there is nothing to order from, and an empty,
            // successful result is returned.
            UniqueToplogyDefinitions uniqueTopDefs = this.m_XMLPredefContextMap.UniqueTopologyDefinitions;
            if (uniqueTopDefs != null)
            {
                /////////////////////////////////////////////////////////////////////////
                // static topologies
                AreaDefinitions adSystem = this.m_XMLPredefContextMap.AreaDefinitions;
                // First pass: topologies nested under each area definition. These are distinct
                // objects from the full list handled in the second pass, so both are updated.
                foreach (AreaDefinition ad in adSystem)
                {
                    foreach (TopologyDefinition topologyDef in ad.TopologyDefList)
                    {
                        //find the uniqued version of topology definition;
                        UniqueTopologyDefinition uniqueTopDef = uniqueTopDefs.TopDefs.Find(x => x.TopologyID == topologyDef.TopologyID);

                        // Topologies with no unique definition of the same TopologyID keep their
                        // current block order.
                        if (uniqueTopDef != null)
                        {
                            // The unique definition is stored as an XML string, which
                            // GetBlockSequence parses and matches against this topology's version.
                            List<ModuleSequenceInfo> msiList = GetBlockSequence(gpi, topologyDef, uniqueTopDef.XmlTopologyDef);

                            //first to see the total number of blocks, not in order to skip the step,
                            //as static topology may not have the complete list in Uniqued definition list
                            if (topologyDef.ModuleList.Count == msiList.Count)
                            {
                                topologyDef.UpdateBlockListSequence(msiList);                            
                            }
                            else
                            {
                                // The sequence is applied only when it covers every module. A
                                // shorter list, for example from a version mismatch or modules
                                // missing in the unique definition, leaves the order untouched and
                                // adds an error while the loop continues.
                                result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Error updating block sequence for " + topologyDef.TopologyName);
                            }
                        }
                    }
                }
                //////////////////////////////////////////////////////////////////////////
                // full topology list
                IList<ITopologyDefinition> topologyDefList;
                // Second pass: the full topology list, with the same matching, count check and
                // update as above.
                this.m_XMLPredefContextMap.GetAllTopologyDefinitions(out topologyDefList);

                foreach (ITopologyDefinition topologyDef in topologyDefList)
                {
                    //find the uniqued version of topology definition;
                    UniqueTopologyDefinition uniqueTopDef = uniqueTopDefs.TopDefs.Find(x => x.TopologyID == topologyDef.TopologyID);

                    if (uniqueTopDef != null)
                    {
                        List<ModuleSequenceInfo> msiList = GetBlockSequence(gpi, topologyDef, uniqueTopDef.XmlTopologyDef);

                        //first to see the total number of blocks, not in order to skip the step,
                        //as static topology may not have the complete list in Uniqued definition list
                        if (topologyDef.ModuleList.Count == msiList.Count)
                        {
                            topologyDef.UpdateBlockListSequence(msiList);
                        }
                        else
                        {
                            result.LogError(QSM_RESULT.ERROR_UNKNOWN, "Error updating block sequence for " + topologyDef.TopologyName);
                        }
                    }
                }
            }
            // Errors from both passes accumulate in one result; a failed topology does not stop
            // the others.
            return result;
        }

        private List<ModuleSequenceInfo> GetBlockSequence(GlobalPropertyInfo gpi, ITopologyDefinition topologyDef, String tmpTopDefStr)
        {
            // Stays empty when the topology has no version or no VERSION entry matches, which the
            // caller's count check then rejects unless the topology has no modules.
            List<ModuleSequenceInfo> msiList = new List<ModuleSequenceInfo>();

            UInt32? version = topologyDef.Version;
            // A null version means there is no sequence to look up.
            if (version != null)
            {
                XmlDocument doc = new XmlDocument();
                // The unique definition string is reparsed into its own document on every call.
                doc.LoadXml(tmpTopDefStr);
                XmlElement topDefElem = doc.DocumentElement;

                foreach (XmlNode verNode in topDefElem.SelectNodes("VERSION"))
                {
                    if (((XmlElement)verNode.SelectSingleNode("//VERSION")).HasAttribute("version"))
                    {
                        XmlNode node = verNode.SelectSingleNode("//VERSION");

                        // The version attribute of this VERSION entry is compared with the
                        // topology's version; only an equal entry contributes modules.
                        UInt32 topDefVersion = ConverterUtils.ConvertIDStrToUInt32(verNode.Attributes["version"].Value);

                        if (topDefVersion == version)
                        {
                            // Keyed by vertical sequence index and sorted ascending. When two
                            // modules share a VerSeq, the first one encountered is kept.
                            SortedDictionary<uint, uint> blockVerSeqIndexMap = new SortedDictionary<uint, uint>();
                            // For each vertical index, a sorted map from horizontal index to
                            // module, for modules placed side by side at the same vertical step.
                            Dictionary<uint, SortedDictionary<uint, uint>> blockHorSeqIndexMap = new Dictionary<uint, SortedDictionary<uint, uint>>();
                            foreach (XmlNode mdlSeqIndexNode in verNode.ChildNodes)
                            {
                                string mid = mdlSeqIndexNode.Attributes["ID"].Value;
                                uint moduleId = ConverterUtils.ConvertIDStrToUInt32(mid);

                                // Modules listed in the sequence but absent from this topology's
                                // module list are ignored, so they never appear in the output.
                                IModuleDescription modDef = topologyDef.ModuleList.FirstOrDefault(x => x.ModuleId == moduleId);

                                //check if it is defined in topology definitions
                                //someone may add it into topology updates, but not unique topology
                                if (modDef != null)
                                {
                                    if (((XmlElement)mdlSeqIndexNode).HasAttribute("VerSeq"))
                                    {
                                        string stringverSeqIndex = mdlSeqIndexNode.Attributes["VerSeq"].Value;
                                        uint verSeqIndex = ConverterUtils.ConvertIDStrToUInt32(stringverSeqIndex);

                                        // A module with a repeated VerSeq and no HorSeq is dropped
                                        // here, which later makes the count differ from the module
                                        // count.
                                        if (!blockVerSeqIndexMap.ContainsKey(verSeqIndex))
                                        {
                                            blockVerSeqIndexMap.Add(verSeqIndex, moduleId);
                                        }

                                        if (((XmlElement)mdlSeqIndexNode).HasAttribute("HorSeq"))
                                        {
                                            string stringhorSeqIndex = mdlSeqIndexNode.Attributes["HorSeq"].Value;

                                            uint horSeqIndex = ConverterUtils.ConvertIDStrToUInt32(stringhorSeqIndex);

                                            // The horizontal map for a vertical index is created
                                            // on first use.
                                            if (!blockHorSeqIndexMap.ContainsKey(verSeqIndex))
                                            {
                                                blockHorSeqIndexMap.Add(verSeqIndex, new SortedDictionary<uint, uint>());
                                            }
                                            // A repeated HorSeq under the same VerSeq makes Add
                                            // throw; the error is logged and the first module at
                                            // that position is kept.
                                            try
                                            {
                                                blockHorSeqIndexMap[verSeqIndex].Add(horSeqIndex, moduleId);
                                            }
                                            catch(Exception ex)
                                            {
                                                Logger.Instance.Log(LogMsgTypes.Error, "QSM", "Error parsing XML " + verNode.OuterXml);
                                            }
                                        }
                                    }
                                }
                            }

                            // set initial instance ID and inst-ID increment factor for each block in topology.
                            UInt16? initialInstID = null;
                            UInt16? instIDincFactor = null;
                            // When the global properties support instance IDs, each entry gets an
                            // initial ID of 0 and an increment of 1; otherwise both stay null.
                            if (gpi.IsInstanceIDsupported()) // for kalimba based codec DSP: support Unqiue InstId generation
                            {
                                initialInstID = 0x0000;
                                instIDincFactor = 0x0001;
                            }

                            // Vertical indices are read in ascending order. When an index has
                            // horizontal entries, those are emitted in ascending HorSeq order in
                            // place of the single vertical entry.
                            foreach (uint verSeq in blockVerSeqIndexMap.Keys)
                            {
                                // Example: A has VerSeq 1, B has VerSeq 2 and HorSeq 1, and C has
                                // VerSeq 2 and HorSeq 0, read in that order. The vertical map is
                                // {1:A, 2:B} and the horizontal map is {2:{0:C, 1:B}}, so the
                                // output is A, C, B.
                                if (blockHorSeqIndexMap.ContainsKey(verSeq))
                                {
                                    foreach (uint horSeq in blockHorSeqIndexMap[verSeq].Keys)
                                    {
                                        msiList.Add(new ModuleSequenceInfo(blockHorSeqIndexMap[verSeq][horSeq], initialInstID, instIDincFactor));
                                    }
                                }
                                else
                                {
                                    // Without horizontal entries, the one module recorded for this
                                    // vertical index is used.
                                    msiList.Add(new ModuleSequenceInfo(blockVerSeqIndexMap[verSeq], initialInstID, instIDincFactor));
                                }
                            }
                        }
                    }
                }
            }

            // The list is in execution order and is used by the caller only if its length equals
            // the topology's module count.
            return msiList;
        }
    }
}
