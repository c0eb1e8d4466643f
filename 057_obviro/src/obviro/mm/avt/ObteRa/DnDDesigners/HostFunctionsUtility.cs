/*==============================================================================
This file defines the helper function to be invoked by the host
==============================================================================*/
using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;

namespace obviro.mm.avt.ObteRa.DnDDesigners
{
    /// <summary>
    /// Wraps single-definition add, delete and update requests into the batched dictionary shapes
    /// taken by the controller's SetTopologyDefinitions and SetAreaDefinitions, and hands back only
    /// the boolean those calls return.
    /// </summary>
    internal static class HostFunctionsUtility
    {
        /// <summary>
        /// Each of these three public methods differs only in the ACTION_TYPE it passes, so a new
        /// action kind needs a matching wrapper here.
        /// </summary>
        public static bool AddTopologyDefinition(ITopologyDesignerController topologyDesignerController,
            ITopologyDefinition topologyDefinition)
        {
            return PerformTopologyRelatedActions(topologyDesignerController, topologyDefinition, ACTION_TYPE.ADD);
        }

        public static bool DeleteTopologyDefinition(ITopologyDesignerController topologyDesignerController,
            ITopologyDefinition topologyDefinition)
        {
            return PerformTopologyRelatedActions(topologyDesignerController, topologyDefinition, ACTION_TYPE.DELETE);
        }

        public static bool UpdateTopologyDefinition(ITopologyDesignerController topologyDesignerController,
            ITopologyDefinition topologyDefinition)
        {
            return PerformTopologyRelatedActions(topologyDesignerController, topologyDefinition, ACTION_TYPE.UPDATE);
        }

        private static bool PerformTopologyRelatedActions(ITopologyDesignerController topologyDesignerController,
            ITopologyDefinition topologyDefinition, ACTION_TYPE actionType)
        {
            // Builds a fresh one-entry map per call, from the requested action to a one-item list;
            // for example, DeleteTopologyDefinition yields {DELETE: [topologyDefinition]}. No
            // state is kept between calls.
            Dictionary<ACTION_TYPE, IList<ITopologyDefinition>> dict = 
                new Dictionary<ACTION_TYPE, IList<ITopologyDefinition>>()
                {
                    {actionType, new List<ITopologyDefinition>() {topologyDefinition}}
                };

            // The per-definition status map returned through the out parameter is dropped, so
            // callers learn only the overall result, not which definition succeeded.
            Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>> TopoLogyOperationStatus = null;
            return topologyDesignerController.SetTopologyDefinitions(dict, out TopoLogyOperationStatus);
        }

        /// <summary>
        /// These area wrappers apply the same pattern as the topology ones, adding the target area
        /// as an outer key.
        /// </summary>
        public static bool AddTopologyToArea(ITopologyDesignerController topologyDesignerController, 
            AREA areaType, ITopologyDefinition topologyDefinition)
        {
            return PerformAreaMappingRelatedActions(topologyDesignerController, areaType, topologyDefinition, ACTION_TYPE.ADD);
        }

        public static bool RemoveTopologyFromArea(ITopologyDesignerController topologyDesignerController,
            AREA areaType, ITopologyDefinition topologyDefinition)
        {
            return PerformAreaMappingRelatedActions(topologyDesignerController, areaType, topologyDefinition, ACTION_TYPE.DELETE);
        }

        public static bool UpdateTopologyInArea(ITopologyDesignerController topologyDesignerController,
            AREA areaType, ITopologyDefinition topologyDefinition)
        {
            return PerformAreaMappingRelatedActions(topologyDesignerController, areaType, topologyDefinition, ACTION_TYPE.UPDATE);
        }

        private static bool PerformAreaMappingRelatedActions(ITopologyDesignerController topologyDesignerController,
            AREA areaType, ITopologyDefinition topologyDefinition, ACTION_TYPE actionType)
        {
            // Nests area, then action, then list; for example, AddTopologyToArea with area A
            // produces {A: {ADD: [topologyDefinition]}}, always one area, one action and one
            // definition.
            Dictionary<AREA, Dictionary<ACTION_TYPE, IList<ITopologyDefinition>>> dict =
                new Dictionary<AREA, Dictionary<ACTION_TYPE, IList<ITopologyDefinition>>>()
                {
                    {areaType, new Dictionary<ACTION_TYPE, IList<ITopologyDefinition>>()
                                {
                                    {actionType, new List<ITopologyDefinition>() {topologyDefinition}}
                                }
                    }
                };

            // As above, only the boolean return reaches the caller, and the detailed status filled
            // in by SetAreaDefinitions is discarded.
            Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>> TopoLogyOperationStatus = null;

            return topologyDesignerController.SetAreaDefinitions(dict, out TopoLogyOperationStatus);
        }
    }
}
