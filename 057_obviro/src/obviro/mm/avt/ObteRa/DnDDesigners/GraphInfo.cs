/*==============================================================================
This file defines the GraphInfo class which is the DataContext of the 
DnDGraphControl for this module
==============================================================================*/
using System.Collections.Generic;
using obviro.mm.avt.DragNDropGraphControl.Interfaces;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.DragNDropGraphControl.Controls;
using obviro.mm.avt.DragNDropGraphControl.Enums;

namespace obviro.mm.avt.ObteRa.DnDDesigners
{
    /// <summary>
    /// The data object the graph control binds to. The list getters return the internal lists, so
    /// changes made through them change the graph itself.
    /// </summary>
    public class GraphInfo : IGraphInfo
    {
        private string m_displayText;
        private List<INode> m_nodesList;
        private List<IConnection> m_connectionsList;
        private FlowDirection m_flowDirection;
        private LayoutMode m_drawMode;

        /// <summary>
        /// This property allows the user to supply a display text for the Graph
        /// </summary>
        public string DisplayText
        {
            get { return m_displayText; }
            set { m_displayText = value; }
        }

        /// <summary>
        /// This property lists the nodes associated with the graph
        /// </summary>
        public IList<INode> NodesList
        {
            get { return m_nodesList; }
        }

        /// <summary>
        /// This property lists the connections associated with the graph
        /// </summary>
        public IList<IConnection> ConnectionsList
        {
            get { return m_connectionsList; }
        }

        public FlowDirection Direction
        {
            get { return m_flowDirection; }
            set { m_flowDirection = value; }
        }

        public LayoutMode DrawMode
        {
            get { return m_drawMode; }
            set { m_drawMode = value; }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public GraphInfo()
        {
            m_flowDirection = FlowDirection.TOP_TO_BOTTOM;
            m_drawMode = LayoutMode.Auto;

            m_nodesList = new List<INode>();
            m_connectionsList = new List<IConnection>();
        }

        /// <summary>
        /// The lists are copied, so later changes to the caller's lists do not affect this graph.
        /// DrawMode is not set here and keeps its enum default, unlike in the parameterless
        /// constructor.
        /// </summary>
        public GraphInfo(IList<INode> nodesList, IList<IConnection> connectionsList)
        {
            m_flowDirection = FlowDirection.TOP_TO_BOTTOM;

            m_nodesList = new List<INode>(nodesList);
            m_connectionsList = new List<IConnection>(connectionsList);
        }
    }
}
