/*
 * Edits the in-memory predefinition that this context holds, for the ADSP, WDSP and WHS DSP types.
 * It adds, replaces, versions and updates module definitions, adds, replaces and removes interface
 * definitions, imports areas and walks topologies. Most entry points read a uint ID from an XML
 * attribute through ConverterUtils and convert the XmlNode to an XElement by reparsing its
 * OuterXml. They then build a definition object and store it in a per-DSP dictionary keyed by that
 * ID. ADSP keeps separate maps for XML-built blocks, prebuilt module objects and parameter
 * objects. WDSP and WHS module definitions are constructed with the current interface dictionary
 * of their DSP type passed in. Most methods turn any exception into ERROR_UNKNOWN and log it, so
 * callers check the returned QSM_RESULT instead of catching.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.PluginManager;
using System.Xml.Linq;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    /// <summary>
    /// This class hold the state of the definition context.
    /// </summary>
    partial class XMLPredefinitionContext : IDisposable
    {
        /// <summary>
        /// Replaces the module.
        /// </summary>
        /// <param name="dspType">Type of the dsp.</param>
        /// <param name="oldMID">The old m identifier.</param>
        /// <param name="newModXmlDef">The new xml definition.</param>
        /// <returns></returns>
        internal QSM_RESULT ReplaceModule(DSP_TYPE dspType, uint oldMID, XmlNode newModXmlDef)
        {
            // Registers the definition from the new XML under the ID it carries, but only if that
            // ID is not yet in the map, so an existing entry under the new ID is kept unchanged.
            // The entry under oldMID is left in the map. For ADSP, every topology that references
            // oldMID is then pointed at the new XML block.
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            try
            {
                // The XML must carry an "ID" attribute. XmlAttributeCollection returns null for a
                // missing name, so .Value throws here, and the catch below reports ERROR_UNKNOWN.
                uint newMID = ConverterUtils.ConvertIDStrToUInt32(newModXmlDef.Attributes["ID"].Value);
                if (dspType == DSP_TYPE.ADSP)
                {
                    // When newMID is already registered, the new XML is not used to rebuild the
                    // map entry; it only reaches the topology replacement below.
                    if (!m_ADSPMIDBlockDefMap.ContainsKey(newMID))
                    {
                        AlgorithmBlockDefinition newABBlock = AlgorithmBlockDefinition.CreateInstance(m_pluginManager, newModXmlDef);
                        m_ADSPMIDBlockDefMap.Add(newMID, newABBlock);
                    }
                    // Topologies live in two places, nested in each area definition and in the
                    // context's own standalone list. Both receive the same oldMID-to-new-XML
                    // replacement, so a block is swapped wherever it appears.
                    foreach (IAreaDefinition areaDefinition in m_areaDefinitions)
                    {
                        foreach (ITopologyDefinition topDensition in areaDefinition.TopologyDefList)
                        {
                            topDensition.ReplaceABlock(oldMID, newModXmlDef);
                        }
                    }

                    foreach (TopologyDefinition topDefinition in m_topologyDefinitionList)
                    {
                        topDefinition.ReplaceABlock(oldMID, newModXmlDef);
                    }
                }
                else if (dspType == DSP_TYPE.WDSP)
                {
                    // For WDSP and WHS only the module map changes; no topology is walked for
                    // these DSP types.
                    if (!m_WDSPMIDBlockDefMap.ContainsKey(newMID))
                    {
                        // DSPModuleDefinition takes a LINQ-to-XML element, so the XmlNode is
                        // reparsed from its OuterXml. The WDSP interface dictionary is passed in
                        // as it currently stands.
                        DSPModuleDefinition newABBlock = new DSPModuleDefinition(XElement.Parse(newModXmlDef.OuterXml), m_WDSPInterfaceDefinitions, false);
                        m_WDSPMIDBlockDefMap.Add(newMID, newABBlock);
                    }
                }
                else if (dspType == DSP_TYPE.WHS)
                {
                    if (!_WHSModuleIdToModuleDefMap.ContainsKey(newMID))
                    {
                        DSPModuleDefinition newABBlock = new DSPModuleDefinition(XElement.Parse(newModXmlDef.OuterXml), _WHSInterfaceDefinitions, false);
                        _WHSModuleIdToModuleDefMap.Add(newMID, newABBlock);
                    }
                }
            }
            catch (Exception ex)
            {
                // Nothing is rolled back. If a topology replacement throws after the map entry was
                // added, the new entry stays while the result is ERROR_UNKNOWN.
                result = QSM_RESULT.ERROR_UNKNOWN;
                QSMResult.LogException("Failed to remove unsupported modules:\r\n" + ex.Message, ex.StackTrace, result);
            }

            return result;
        }

        /// <summary>
        /// Updates the module version.
        /// </summary>
        /// <param name="dspType">Type of the dsp.</param>
        /// <param name="oldMID">The old m identifier.</param>
        /// <param name="newModXmlDef">The new xml definition.</param>
        /// <param name="updateTopDef">if set to <c>true</c> [update topology definition].</param>
        /// <returns></returns>
        internal QSM_RESULT UpdateModuleVersion(DSP_TYPE dspType, uint oldMID, XmlNode newModXmlDef, bool updateTopDef)
        {
            // Acts only when the XML's ID equals oldMID, meaning the same module with a new
            // definition version. For example, oldMID 0x10 with XML ID 0x10 rebuilds the entry.
            // XML ID 0x11 instead returns ERROR_DATA_NOT_FOUND and changes nothing.
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            try
            {
                uint newMID = ConverterUtils.ConvertIDStrToUInt32(newModXmlDef.Attributes["ID"].Value);
                if (oldMID == newMID)
                {

                    if (dspType == DSP_TYPE.ADSP)
                    {
                        // Dropping the old ADSP block first makes the ContainsKey guard below
                        // pass, since both IDs are equal. The block is therefore always rebuilt
                        // from the new XML rather than kept.
                        if (m_ADSPMIDBlockDefMap.ContainsKey(oldMID))
                        {
                            m_ADSPMIDBlockDefMap.Remove(oldMID);
                        }
                        if (!m_ADSPMIDBlockDefMap.ContainsKey(newMID))
                        {
                            AlgorithmBlockDefinition newABBlock = AlgorithmBlockDefinition.CreateInstance(m_pluginManager, newModXmlDef);
                            m_ADSPMIDBlockDefMap.Add(newMID, newABBlock);
                        }
                        // With updateTopDef false, only the ADSP block map is refreshed and the
                        // topologies keep the block they already hold.
                        if (updateTopDef)
                        {
                            foreach (IAreaDefinition areaDefinition in m_areaDefinitions)
                            {
                                foreach (ITopologyDefinition topDensition in areaDefinition.TopologyDefList)
                                {
                                    topDensition.ReplaceABlock(oldMID, newModXmlDef);
                                }
                            }

                            foreach (ITopologyDefinition topDefinition in m_topologyDefinitionList)
                            {
                                topDefinition.ReplaceABlock(oldMID, newModXmlDef);
                            }
                        }
                    }
                    else if (dspType == DSP_TYPE.WDSP)
                    {
                        // As for ADSP, the WDSP and WHS entry with this ID is removed first, so the
                        // definition is always rebuilt from the new XML. Topologies are never
                        // touched for these DSP types.
                        m_WDSPMIDBlockDefMap.Remove(oldMID);
                        if (!m_WDSPMIDBlockDefMap.ContainsKey(newMID))
                        {
                            DSPModuleDefinition newABBlock = new DSPModuleDefinition(XElement.Parse(newModXmlDef.OuterXml), m_WDSPInterfaceDefinitions, false);
                            m_WDSPMIDBlockDefMap.Add(newMID, newABBlock);
                        }
                    }
                    else if (dspType == DSP_TYPE.WHS)
                    {
                        _WHSModuleIdToModuleDefMap.Remove(oldMID);
                        if (!_WHSModuleIdToModuleDefMap.ContainsKey(newMID))
                        {
                            DSPModuleDefinition newABBlock = new DSPModuleDefinition(XElement.Parse(newModXmlDef.OuterXml), _WHSInterfaceDefinitions, false);
                            _WHSModuleIdToModuleDefMap.Add(newMID, newABBlock);
                        }
                    }
                }
                else
                {
                    result = QSM_RESULT.ERROR_DATA_NOT_FOUND;
                }
            }
            catch (Exception ex)
            {
                result = QSM_RESULT.ERROR_UNKNOWN;
                QSMResult.LogException("Failed to remove unsupported modules:\r\n" + ex.Message, ex.StackTrace, result);
            }

            return result;
        }

        /// <summary>
        /// Updates the name of the module.
        /// </summary>
        /// <param name="dspType">Type of the dsp.</param>
        /// <param name="mID">The m identifier.</param>
        /// <param name="moduleName">Name of the module.</param>
        /// <returns></returns>
        internal QSM_RESULT UpdateModuleName(DSP_TYPE dspType, uint mID, string moduleName)
        {
            // Delegates entirely to AreaDefinitions, and the SUCCESS initial value is overwritten
            // by its result. There is no try/catch here, so an exception from that call reaches
            // the caller instead of becoming ERROR_UNKNOWN.
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            result = AreaDefinitions.UpdateModuleName(dspType, mID, moduleName);

            return result;
        }

        /// <summary>
        /// Adds the module.
        /// </summary>
        /// <param name="dspType">Type of the dsp.</param>
        /// <param name="newModXmlDef">The new xml definition.</param>
        /// <returns></returns>
        internal QSM_RESULT AddModule(DSP_TYPE dspType, XmlNode newModXmlDef)
        {
            // Strict add: unlike UpdateModule, an ID already present is refused with
            // ERROR_MODULE_ALREADY_PRESENT and the existing definition is left as it was.
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            // The ID is parsed before the try block so that the catch can name it in the log. As a
            // consequence, a missing or unparsable ID attribute throws to the caller rather than
            // returning ERROR_UNKNOWN.
            uint newMID = ConverterUtils.ConvertIDStrToUInt32(newModXmlDef.Attributes["ID"].Value);
            try
            {
                // A DSP_TYPE outside the three cases matches no branch, adds nothing and still
                // returns SUCCESS.
                switch (dspType)
                {
                    case DSP_TYPE.ADSP:
                        if (!m_ADSPMIDBlockDefMap.ContainsKey(newMID))
                        {
                            AlgorithmBlockDefinition newABBlock = AlgorithmBlockDefinition.CreateInstance(m_pluginManager, newModXmlDef);
                            m_ADSPMIDBlockDefMap.Add(newMID, newABBlock);
                        }
                        else
                        {
                            result = QSM_RESULT.ERROR_MODULE_ALREADY_PRESENT;
                        }
                        break;
                    case DSP_TYPE.WDSP:
                        if (!m_WDSPMIDBlockDefMap.ContainsKey(newMID))
                        {
                            // The WDSP interface dictionary is created on demand so a module can
                            // be built before any interface was added. The field keeps this
                            // instance, so later AddInterfaceDefinitions calls put entries into
                            // the same dictionary object that was passed to this module.
                            if (m_WDSPInterfaceDefinitions == null)
                            {
                                m_WDSPInterfaceDefinitions = new Dictionary<uint, IParamDefinition>();
                            }
                            DSPModuleDefinition newABBlock = new DSPModuleDefinition(XElement.Parse(newModXmlDef.OuterXml), m_WDSPInterfaceDefinitions, false);
                            m_WDSPMIDBlockDefMap.Add(newMID, newABBlock);
                        }
                        else
                        {
                            result = QSM_RESULT.ERROR_MODULE_ALREADY_PRESENT;
                        }
                        break;

                    case DSP_TYPE.WHS:
                        if (!_WHSModuleIdToModuleDefMap.ContainsKey(newMID))
                        {
                            // Same lazy creation as the WDSP branch, for the WHS interface
                            // dictionary.
                            if (_WHSInterfaceDefinitions == null)
                            {
                                _WHSInterfaceDefinitions = new Dictionary<uint, IParamDefinition>();
                            }
                            DSPModuleDefinition newABBlock = new DSPModuleDefinition(XElement.Parse(newModXmlDef.OuterXml), _WHSInterfaceDefinitions, false);
                            _WHSModuleIdToModuleDefMap.Add(newMID, newABBlock);
                        }
                        else
                        {
                            result = QSM_RESULT.ERROR_MODULE_ALREADY_PRESENT;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                result = QSM_RESULT.ERROR_UNKNOWN;
                QSMResult.LogException("Failed to add module with mID: " + newMID + " for DSP " + dspType.ToString() + "\r\n" + ex.Message, ex.StackTrace, result);
            }

            return result;
        }

        /// <summary>
        /// Adds the module.
        /// </summary>
        /// <param name="dspType">Type of the dsp.</param>
        /// <param name="newModDef">The new mod definition.</param>
        /// <returns></returns>
        internal QSM_RESULT AddModule(DSP_TYPE dspType, IModuleDefinition newModDef)
        {
            // Stores an already-built definition under its own ModuleId. ADSP entries go into
            // m_ADSPMIDBlockObjectMap, not the XML-built m_ADSPMIDBlockDefMap. WDSP and WHS
            // entries share the same maps as the XML overload.
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            // ModuleId is read outside the try block, so a null newModDef throws to the caller.
            uint newMID = newModDef.ModuleId;
            try
            {
                switch (dspType)
                {
                    case DSP_TYPE.ADSP:
                        // Duplicates are ignored silently and the result stays SUCCESS, unlike the
                        // XML overload, which reports ERROR_MODULE_ALREADY_PRESENT.
                        if (!m_ADSPMIDBlockObjectMap.ContainsKey(newMID))
                        {
                            m_ADSPMIDBlockObjectMap.Add(newMID, newModDef);
                        }
                        break;
                    case DSP_TYPE.WDSP:
                        if (!m_WDSPMIDBlockDefMap.ContainsKey(newMID))
                        {
                            m_WDSPMIDBlockDefMap.Add(newMID, newModDef);
                        }
                        break;

                    case DSP_TYPE.WHS:
                        if (!_WHSModuleIdToModuleDefMap.ContainsKey(newMID))
                        {
                            _WHSModuleIdToModuleDefMap.Add(newMID, newModDef);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                result = QSM_RESULT.ERROR_UNKNOWN;
                QSMResult.LogException("Failed to add module with mID: " + newMID + " for DSP " + dspType.ToString() + "\r\n" + ex.Message, ex.StackTrace, result);
            }

            return result;
        }

        /// <summary>
        /// Updates the module.
        /// </summary>
        /// <param name="dspType">Type of the dsp.</param>
        /// <param name="newModXmlDef">The new xml definition.</param>
        /// <returns></returns>
        internal QSM_RESULT UpdateModule(DSP_TYPE dspType, XmlNode newModXmlDef)
        {
            // Upsert: builds the definition from XML, then adds it or overwrites the entry with
            // the same ID. Topologies are not touched, so ADSP topology blocks keep their previous
            // definition.
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            uint newMID = ConverterUtils.ConvertIDStrToUInt32(newModXmlDef.Attributes["ID"].Value);
            try
            {
                switch (dspType)
                {
                    case DSP_TYPE.ADSP:
                        // The block is built before the map is consulted. If CreateInstance
                        // throws, the catch runs and the existing entry for this ID remains
                        // unchanged.
                        AlgorithmBlockDefinition newABBlock =AlgorithmBlockDefinition.CreateInstance(m_pluginManager, newModXmlDef);
                        if (!m_ADSPMIDBlockDefMap.ContainsKey(newMID))
                        {
                            m_ADSPMIDBlockDefMap.Add(newMID, newABBlock);
                        }
                        else
                        {
                            m_ADSPMIDBlockDefMap[newMID] = newABBlock;
                        }
                        break;
                    case DSP_TYPE.WDSP:
                        // Unlike AddModule, this branch does not create the WDSP interface
                        // dictionary on demand; the field is passed as it stands.
                        DSPModuleDefinition newWBlock = new DSPModuleDefinition(XElement.Parse(newModXmlDef.OuterXml), m_WDSPInterfaceDefinitions, false);
                        if (!m_WDSPMIDBlockDefMap.ContainsKey(newMID))
                        {
                            m_WDSPMIDBlockDefMap.Add(newMID, newWBlock);
                        }
                        else
                        {
                            m_WDSPMIDBlockDefMap[newMID] = newWBlock;
                        }
                        break;

                    case DSP_TYPE.WHS:
                        DSPModuleDefinition newHBlock = new DSPModuleDefinition(XElement.Parse(newModXmlDef.OuterXml), _WHSInterfaceDefinitions, false);
                        if (!_WHSModuleIdToModuleDefMap.ContainsKey(newMID))
                        {
                            _WHSModuleIdToModuleDefMap.Add(newMID, newHBlock);
                        }
                        else
                        {
                            _WHSModuleIdToModuleDefMap[newMID] = newHBlock;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                result = QSM_RESULT.ERROR_UNKNOWN;
                QSMResult.LogException("Failed to add module with mID: " + newMID + " for DSP " + dspType.ToString() + "\r\n" + ex.Message, ex.StackTrace, result);
            }

            return result;
        }

        /// <summary>
        /// Removes the ab view identifier in topologies.
        /// </summary>
        /// <returns></returns>
        internal QSM_RESULT RemoveABViewIDInTopologies()
        {
            // Strips the data view attributes from every topology in both sources: the topologies
            // nested in each area and the standalone list. The standalone list is skipped when it
            // is null.
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            try
            {
                foreach (IAreaDefinition areaDefinition in m_areaDefinitions)
                {
                    foreach (ITopologyDefinition topDensition in areaDefinition.TopologyDefList)
                    {
                        topDensition.RemoveDataViewAttributes();
                    }
                }
                if (m_topologyDefinitionList != null)
                {
                    foreach (TopologyDefinition topDefinition in m_topologyDefinitionList)
                    {
                        topDefinition.RemoveDataViewAttributes();
                    }
                }
            }
            catch (Exception ex)
            {
                result = QSM_RESULT.ERROR_UNKNOWN;
                QSMResult.LogException("Failed to remove 'dataView_ID' in topologies:\r\n" + ex.Message, ex.StackTrace, result);
            }

            return result;
        }

        /// <summary>
        /// Adds the area definition.
        /// </summary>
        /// <param name="areaNode">The area node.</param>
        /// <returns></returns>
        internal QSM_RESULT AddAreaDefinition(XmlNode areaNode)
        {
            // Only wraps the area import so that a failure becomes ERROR_UNKNOWN plus a log entry;
            // all parsing and merging happen inside AreaDefinitions.
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            try
            {
                AreaDefinitions.ImportAreaDefinitionList(areaNode);
            }
            catch (Exception ex)
            {
                result = QSM_RESULT.ERROR_UNKNOWN;
                QSMResult.LogException("Failed to add area in definition:\r\n" + ex.Message, ex.StackTrace, result);
            }

            return result;
        }

        /// <summary>
        /// Adds the interface definitions.
        /// </summary>
        /// <param name="dspType">Type of the dsp.</param>
        /// <param name="interfaceNode">The interface node.</param>
        /// <returns></returns>
        internal QSM_RESULT AddInterfaceDefinitions(DSP_TYPE dspType, XmlNode interfaceNode)
        {
            // An interface node without an "I_id" attribute is ignored and the method still
            // returns SUCCESS. For an ID that is already present, the first definition added is
            // kept and the new node is dropped.
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            try
            {
                if (interfaceNode.Attributes["I_id"] != null)
                {
                    uint interfaceId = ConverterUtils.ConvertIDStrToUInt32(interfaceNode.Attributes["I_id"].Value);
                    switch (dspType)
                    {
                        case DSP_TYPE.ADSP:
                            // Custom ADSP interfaces are kept as raw OuterXml strings, whereas the
                            // WDSP and WHS branches parse the node into an IParamDefinition
                            // object.
                            if (!m_CustomADSPInterfaceDefinitions.ContainsKey(interfaceId))
                            {
                                m_CustomADSPInterfaceDefinitions.Add(interfaceId, interfaceNode.OuterXml);
                            }
                            break;
                        case DSP_TYPE.WDSP:
                            // Created on demand, matching AddModule, so interfaces and modules can
                            // arrive in either order without a null dictionary.
                            if (m_WDSPInterfaceDefinitions == null)
                            {
                                m_WDSPInterfaceDefinitions = new Dictionary<uint, IParamDefinition>();
                            }
                            if (!m_WDSPInterfaceDefinitions.ContainsKey(interfaceId))
                            {
                                XElement xml = XElement.Parse(interfaceNode.OuterXml);
                                IParamDefinition retVal = null;
                                // GetInterfaceObject fills retVal through its out parameter, and
                                // whatever it produces is stored under the attribute's ID.
                                DSPParamDefinition.GetInterfaceObject(xml, out retVal);
                                m_WDSPInterfaceDefinitions.Add(interfaceId, retVal);
                            }
                            break;
                        case DSP_TYPE.WHS:
                            if (_WHSInterfaceDefinitions == null)
                            {
                                _WHSInterfaceDefinitions = new Dictionary<uint, IParamDefinition>();
                            }
                            if (!_WHSInterfaceDefinitions.ContainsKey(interfaceId))
                            {
                                XElement xml = XElement.Parse(interfaceNode.OuterXml);
                                IParamDefinition retVal = null;
                                DSPParamDefinition.GetInterfaceObject(xml, out retVal);
                                _WHSInterfaceDefinitions.Add(interfaceId, retVal);
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                result = QSM_RESULT.ERROR_UNKNOWN;
                QSMResult.LogException("Failed to remove 'dataView_ID' in topologies:\r\n" + ex.Message, ex.StackTrace, result);
            }

            return result;
        }

        /// <summary>
        /// Replaces the interface definitions.
        /// </summary>
        /// <param name="dspType">Type of the dsp.</param>
        /// <param name="interfaceNode_new">The interface node new.</param>
        /// <returns></returns>
        internal QSM_RESULT ReplaceInterfaceDefinitions(DSP_TYPE dspType, XmlNode interfaceNode_new)
        {
            // Upsert variant of AddInterfaceDefinitions: the new node always wins, overwriting any
            // entry with the same "I_id". Nodes without that attribute are ignored and the method
            // returns SUCCESS.
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            try
            {
                if (interfaceNode_new.Attributes["I_id"] != null)
                {
                    uint interfaceId = ConverterUtils.ConvertIDStrToUInt32(interfaceNode_new.Attributes["I_id"].Value);
                    switch (dspType)
                    {
                        case DSP_TYPE.ADSP:
                            if (m_CustomADSPInterfaceDefinitions.ContainsKey(interfaceId))
                            {
                                m_CustomADSPInterfaceDefinitions[interfaceId] = interfaceNode_new.OuterXml;
                            }
                            else
                            {
                                m_CustomADSPInterfaceDefinitions.Add(interfaceId, interfaceNode_new.OuterXml);
                            }
                            break;
                        case DSP_TYPE.WDSP:
                            if (m_WDSPInterfaceDefinitions == null)
                            {
                                m_WDSPInterfaceDefinitions = new Dictionary<uint, IParamDefinition>();
                            }
                            // The node is parsed before the dictionary is checked. A parse failure
                            // therefore throws into the catch and leaves the existing entry in
                            // place.
                            XElement xml = XElement.Parse(interfaceNode_new.OuterXml);
                            IParamDefinition retVal = null;
                            DSPParamDefinition.GetInterfaceObject(xml, out retVal);
                            if (m_WDSPInterfaceDefinitions.ContainsKey(interfaceId))
                            {
                                // Only the dictionary entry changes. Module definitions built
                                // earlier with this dictionary are not rebuilt here.
                                m_WDSPInterfaceDefinitions[interfaceId] = retVal;
                            }
                            else
                            {
                                m_WDSPInterfaceDefinitions.Add(interfaceId, retVal);
                            }
                            break;
                        case DSP_TYPE.WHS:
                            if (_WHSInterfaceDefinitions == null)
                            {
                                _WHSInterfaceDefinitions = new Dictionary<uint, IParamDefinition>();
                            }

                            XElement xmlDef = XElement.Parse(interfaceNode_new.OuterXml);
                            IParamDefinition retValDef = null;
                            DSPParamDefinition.GetInterfaceObject(xmlDef, out retValDef);
                            if (_WHSInterfaceDefinitions.ContainsKey(interfaceId))
                            {
                                _WHSInterfaceDefinitions[interfaceId] = retValDef;
                            }
                            else
                            {
                                _WHSInterfaceDefinitions.Add(interfaceId, retValDef);
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                result = QSM_RESULT.ERROR_UNKNOWN;
                QSMResult.LogException("Failed to remove 'dataView_ID' in topologies:\r\n" + ex.Message, ex.StackTrace, result);
            }

            return result;
        }

        /// <summary>
        /// Removes the interface definitions.
        /// </summary>
        /// <param name="dspType">Type of the dsp.</param>
        /// <param name="interfaceId">The interface identifier.</param>
        /// <returns></returns>
        internal QSM_RESULT RemoveInterfaceDefinitions(DSP_TYPE dspType, uint interfaceId)
        {
            // Removing an ID that is absent, or removing from a WDSP or WHS dictionary that was
            // never created, is a no-op that returns SUCCESS.
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            try
            {
                switch (dspType)
                {
                    case DSP_TYPE.ADSP:
                        if (m_CustomADSPInterfaceDefinitions.ContainsKey(interfaceId))
                        {
                            m_CustomADSPInterfaceDefinitions.Remove(interfaceId);
                        }
                        break;
                    case DSP_TYPE.WDSP:
                        if (m_WDSPInterfaceDefinitions == null)
                        {
                            // Returns from inside the try block; result is still SUCCESS at this
                            // point.
                            return result;
                        }
                        if (m_WDSPInterfaceDefinitions.ContainsKey(interfaceId))
                        {
                            m_WDSPInterfaceDefinitions.Remove(interfaceId);
                        }
                        break;
                    case DSP_TYPE.WHS:
                        if (_WHSInterfaceDefinitions == null)
                        {
                            return result;
                        }
                        if (_WHSInterfaceDefinitions.ContainsKey(interfaceId))
                        {
                            _WHSInterfaceDefinitions.Remove(interfaceId);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                result = QSM_RESULT.ERROR_UNKNOWN;
                QSMResult.LogException("Failed to remove 'dataView_ID' in topologies:\r\n" + ex.Message, ex.StackTrace, result);
            }

            return result;
        }

        /// <summary>
        /// Gets all ab view definitions.
        /// </summary>
        /// <param name="abViewList">The ab view list.</param>
        /// <returns></returns>
        internal QSM_RESULT GetAllAbViewDefinitions(out XmlNode abViewList)
        {
            // Collects every stored AB view XML string under a new AB_VIEW_LIST element that
            // belongs to a fresh XmlDocument. An empty map yields an empty element. The element is
            // not appended to that document, but the document is its OwnerDocument.
            XmlDocument root = new XmlDocument();
            abViewList = root.CreateElement("AB_VIEW_LIST");
            foreach (string abView in m_ABViewIDDefinitionMap.Values)
            {
                XmlDocument view = new XmlDocument();
                // Each stored string is parsed on its own, and there is no try/catch. A malformed
                // string throws XmlException to the caller instead of returning an error code.
                view.LoadXml(abView);
                // XmlDocument refuses to append a node that belongs to another document, so each
                // view is deep-imported into root first.
                abViewList.AppendChild(root.ImportNode(view.DocumentElement, true));
            }

            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Updates the ADSP module definition.
        /// </summary>
        /// <param name="actionType">Type of the action.</param>
        /// <param name="moduleInfo">The module information.</param>
        /// <returns></returns>
        internal QSM_RESULT UpdateADSPModuleDefinition(ACTION_TYPE actionType, IModuleDefinition moduleInfo)
        {
            // DELETE removes only the module object. Dictionary.Remove is a no-op for an absent
            // ID. Parameter objects the module registered stay in m_ADSPPidObjectMap.
            if (actionType == ACTION_TYPE.DELETE)
            {
                m_ADSPMIDBlockObjectMap.Remove(moduleInfo.ModuleId);
            }
            else if (actionType == ACTION_TYPE.ADD || actionType == ACTION_TYPE.UPDATE)
            {
                // Removing before Add lets ADD and UPDATE both replace an existing module object,
                // since Add alone would throw on a duplicate key.
                if (m_ADSPMIDBlockObjectMap.ContainsKey(moduleInfo.ModuleId))
                {
                    m_ADSPMIDBlockObjectMap.Remove(moduleInfo.ModuleId);
                }
                m_ADSPMIDBlockObjectMap.Add(moduleInfo.ModuleId, moduleInfo);
                // Parameters are keyed by ParamId alone across all ADSP modules. ADD inserts only
                // IDs not seen before, while UPDATE also overwrites existing ones. For example, if
                // param 0x100 is already known and the module brings 0x100 and 0x200, ADD stores
                // only 0x200 and UPDATE replaces both.
                foreach (IParamDefinition paramDefinition in moduleInfo.ParamDefinitions)
                {
                    if (!m_ADSPPidObjectMap.ContainsKey(paramDefinition.ParamId))
                    {
                        m_ADSPPidObjectMap.Add(paramDefinition.ParamId, paramDefinition);
                    }
                    else if (actionType == ACTION_TYPE.UPDATE)
                    {
                        m_ADSPPidObjectMap[paramDefinition.ParamId] = paramDefinition;
                    }
                }
            }
            // Any other action type changes nothing. This method has no try/catch, so an
            // exception, for example from a null moduleInfo, reaches the caller.
            return QSM_RESULT.SUCCESS;
        }
    }
}
