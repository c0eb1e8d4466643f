/*
 * Loads an XML definitions document once and answers lookups against fixed DEFINITIONS child
 * lists: base types, enums, constants, structs and interfaces. Interface lookups select INTERFACE
 * elements by the I_id attribute, optionally also by version, and a batch method resolves many ids
 * at once, logging each one it cannot find. A private routine can rewrite selected interface
 * elements in place so that they are treated as raw byte data.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.BaseFeaturePluginNS.Utility
{
    public class InterfaceDefinitionsDatabase : IXmlDefinitionsDatabase
    {
        #region Private Data Members

        /// <summary>
        /// Parsed once in the constructor; every lookup queries this same document.
        /// </summary>
        private XmlDocument _interfacesDefDoc;

        #endregion

        #region C'Tor/D'Tor

        public InterfaceDefinitionsDatabase(string interfaceDefinitionsXml)
        {
            _interfacesDefDoc = new XmlDocument();
            // With no resolver set, loading does not fetch external DTDs or entities referenced by
            // the XML.
            _interfacesDefDoc.XmlResolver = null;
            _interfacesDefDoc.LoadXml(interfaceDefinitionsXml);
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Expects DEFINITIONS/INTERFACE_LIST to exist and every child node of it to be an element,
        /// because the foreach casts each child to XmlElement.
        /// </summary>
        private void ObsureInterfaceDefinitions()
        {
            XmlNode interfaceListNode = _interfacesDefDoc.SelectSingleNode("DEFINITIONS/INTERFACE_LIST");
            //To obscure unknown interfaces by  
            //     1. Obscuring interfaceName as "UnknownInterface_"+id
            //     2. Marking the interface as Raw Data.
            foreach (XmlElement interfaceElement in interfaceListNode.ChildNodes)
            {
                String id = interfaceElement.GetAttribute("I_id");
                // The id string is parsed and cast to uint so that it can be checked by
                // Utilities.IsTalvavanID.
                uint idVal = (uint)ConverterUtils.ConvertIDStrToInt32(id);
                if(Utilities.IsTalvavanID(idVal) == true)
                {
                    // Clearing the inner XML removes all existing config elements before the
                    // single byte-array element is added.
                    interfaceElement.InnerXml = null;
                    interfaceElement.SetAttribute("name", "UnknownInterface_" + id);
                    interfaceElement.SetAttribute("I_id", id);
                    interfaceElement.SetAttribute("rawData", "true");

                    XmlElement unknownDataContainerEle = _interfacesDefDoc.CreateElement("CONFIG_ELEMENT");
                    unknownDataContainerEle.SetAttribute("name", "Unknown_Data");
                    unknownDataContainerEle.SetAttribute("type", "byteArray");
                    unknownDataContainerEle.SetAttribute("inBasicView", "true");
                    interfaceElement.AppendChild(unknownDataContainerEle);
                }
            }
        }
        #endregion

        #region Public Methods

        public XmlNode GetBaseTypeDefinitionsInXml()
        {
            return _interfacesDefDoc.SelectSingleNode("DEFINITIONS/BASE_DATA_TYPE_LIST");
        }

        public XmlNode GetEnumTypeDefinitionsInXml()
        {
            return _interfacesDefDoc.SelectSingleNode("DEFINITIONS/ENUMS_LIST");
        }

        public XmlNode GetConstantDefinitionsInXml()
        {
            return _interfacesDefDoc.SelectSingleNode("DEFINITIONS/CONSTANT_LIST");
        }

        public XmlNode GetStructDefinitionsInXml()
        {
            return _interfacesDefDoc.SelectSingleNode("DEFINITIONS/STRUCT_LIST");
        }

        /// <summary>
        /// Gets the Interface defintion(s) for the given Interface ID.
        /// </summary>
        public XmlNode GetInterfaceDefinition(uint interfaceId)
        {
            // Matches on I_id only, so when several versions exist, SelectSingleNode returns the
            // first one in document order.
            String xPath = ConverterUtils.GetXmlPath("DEFINITIONS/INTERFACE_LIST/INTERFACE", "I_id", ConverterUtils.ConvertIDUInt32ToStr(interfaceId));
            return _interfacesDefDoc.SelectSingleNode(xPath);
        }

        public XmlNode GetInterfaceDefinition(uint interfaceId, uint interfaceVersion)
        {
            // Builds a predicate on both I_id and version, which yields null when that exact
            // version is absent.
            String xPath = "DEFINITIONS/INTERFACE_LIST/INTERFACE" + "[@I_id = '" + ConverterUtils.ConvertIDUInt32ToStr(interfaceId) + "' and" + "@version = '" + interfaceVersion + "']";
            return _interfacesDefDoc.SelectSingleNode(xPath);
        }

        public XmlNodeList GetAllInterfaceDefinitions(uint interfaceId)
        {
            String xpath = ConverterUtils.GetXmlPath("DEFINITIONS/INTERFACE_LIST/INTERFACE", "I_id", ConverterUtils.ConvertIDUInt32ToStr(interfaceId));
            return _interfacesDefDoc.SelectNodes(xpath);
        }

        /// <summary>
        /// A null version means any version of that id. A missing definition is logged and sets the
        /// return value to false, but the loop continues, so the output map holds only the ids that
        /// were found. For example, {5: 2, 7: null}, where version 2 of id 5 is absent, returns
        /// false with only id 7 in the map.
        /// </summary>
        public bool GetAllInterfacesDefinitions(Dictionary<uint, uint?> interfaceIdToVersionMap, out Dictionary<uint, XmlNode> interfaceIdToDefMap)
        {
            bool overallSuccessFlag = true;
            interfaceIdToDefMap = new Dictionary<uint, XmlNode>();
            XmlNode definationNode;
            foreach (var item in interfaceIdToVersionMap.Keys)
            {
                definationNode = null;
                if (interfaceIdToVersionMap[item] != null)
                {
                    definationNode = GetInterfaceDefinition(item, interfaceIdToVersionMap[item].Value);
                }
                else
                {
                    definationNode = GetInterfaceDefinition(item);
                }
                if (definationNode == null)
                {
                    Logger.Instance.Log(LogMsgTypes.Error, GetType().Name, "Unable to find Interface Definition for Interface ID = " + ConverterUtils.ConvertIDUInt32ToStr(item));
                    overallSuccessFlag = false;
                }
                else
                {
                    interfaceIdToDefMap.Add(item, definationNode);
                }
            }
            return overallSuccessFlag;
        }

        #endregion

    }
}
