using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// Open DSP definitions, the audio sequence XML, and topology, area and topology UI edits.
    /// </summary>
    public interface IOpenDSPDataProcessor   
    {
        /// <summary>
        /// Returns the loaded open DSP XML definitions as a single IOpenDSPXmlDefinitions object.
        /// </summary>
        QSMResult GetOpenDSPInfo(out IOpenDSPXmlDefinitions openDSPXmlDefinitions);
        /// <summary>
        /// Applies one modified open DSP item together with the XML definition nodes it relates to.
        /// </summary>
        QSMResult SetOpenDSPInfo(ModifiedOpenDSPItem modifiedOpenDSPItem, List<XmlNode> xmlDefinitionsList);
        /// <summary>
        /// The audio sequence information is exchanged as a raw XmlNode in both the getter and the
        /// setter.
        /// </summary>
        QSMResult GetAudioSequenceInfo(out XmlNode audioSequenceInfoXml);
        QSMResult SetAudioSequenceInfo(XmlNode audioSequenceInfoXml);

        /// <summary>
        ///  This function is bulk API for getting topologies info, topologies modified info may have the following action types,
        ///  Add: SensorIds and Modified ShaedModule indexes are added.
        ///  Delete : If there are multiple definition files is loaded for device properties topo and platbit for a topology,
        ///  Since xml node is from loaded multiple nodes, its not possible to get these nodes in validation at GetAllTopologyDefinitions,
        ///  so validation checks against conditional bits are done while doing delete action only with respect to its file info(where its loaded)
        ///  This is to avoid unwanted problem like removal of all of those nodes of topologies which are there in topology definition group. 
        /// </summary>
        /// <param name="actionTypeToTopologiesListMap"></param>
        /// <param name="resultSummary"></param>
        QSMResult SetTopologyDefinitions(Dictionary<ACTION_TYPE, IList<ITopologyDefinition>> actionTypeToTopologiesListMap, 
                                            out Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>> resultSummary);

        /// <summary>
        /// Function to set the topologyUIInfo in customUI xml file
        /// </summary>
        /// <param name="topologyId"></param>
        /// <param name="topologyUIInfo"></param>
        /// <returns></returns>
        QSMResult SetTopologyUIInfo(uint topologyId, ITopologyUIInfo topologyUIInfo);

        /// <summary>
        /// This function is bulk API for Audio and voice areas.
        /// </summary>
        /// <param name="actionTypeToAreaListMap"></param>
        /// <param name="resultSummary"></param>
        /// <returns></returns>
        QSMResult SetAreaDefinitions(Dictionary<AREA, Dictionary<ACTION_TYPE, IList<ITopologyDefinition>>> actionTypeToAreaListMap,
                            out Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>> resultSummary);
        
        /// <summary>
        /// Renames a module instance inside a topology. oldInstanceId identifies the current
        /// instance and newInstanceId replaces it.
        /// </summary>
        QSMResult ModifyInstanceIdForModuleInTopology(uint topologyId, uint moduleId, uint oldInstanceId, uint newInstanceId);
    }
}
