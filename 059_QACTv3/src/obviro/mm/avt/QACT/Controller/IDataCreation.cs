/*
 * Declares the calls that write designer and OpenDsp data into a session. These cover device
 * designer XML, OpenDsp items, topology sequences, definitions and UI info, areas, module instance
 * ids and global table data. Every member returns a QACTRESULT.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using obviro.mm.avt.CodecPlugin;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;


namespace obviro.mm.avt.QACT.Controller
{
    public interface IDataCreation
    {
        QACTRESULT SetDeviceDesignerInfo(XmlNode devDsgnrXml);

        QACTRESULT SetOpenDSPItems(ModifiedOpenDSPItem item, List<XmlNode> openDSPDefList);

        QACTRESULT SetTopologySequenceInfoXml(XmlNode audioTopologySeqInfoXml);

        /// <summary>
        /// resultSummary mirrors the ACTION_TYPE grouping of the input and maps each topology to a
        /// bool.
        /// </summary>
        QACTRESULT SetTopologyDefinitions(Dictionary<ACTION_TYPE, IList<ITopologyDefinition>> actionTypeToTopologiesListMap,
            out Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>> resultSummary);

        QACTRESULT SetTopologyUIInfo(uint topologyId, ITopologyUIInfo topologyUIInfo);

        /// <summary>
        /// The input adds an AREA level above the ACTION_TYPE grouping. The summary is keyed by
        /// ACTION_TYPE alone.
        /// </summary>
        QACTRESULT SetAreaDefinitions(Dictionary<AREA, Dictionary<ACTION_TYPE, IList<ITopologyDefinition>>> actionTypeToAreaListMap,
            out Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>> resultSummary);

        /// <summary>
        /// Renames one module instance inside a topology, from oldInstanceId to newInstanceId.
        /// </summary>
        QACTRESULT ModifyInstanceIdForModuleInTopology(uint topologyId, uint moduleId, uint oldInstanceId, uint newInstanceId);
        QACTRESULT IsADSP_MDW_Supported();

        /// <summary>
        /// Receives the module list both before and after a change, so both states are available
        /// together.
        /// </summary>
        QACTRESULT SetGlobalTblData(List<IModuleDefinition> oldModuleList, List<IModuleDefinition> newModuleList);
    }//IDataCreation
}//namespace
