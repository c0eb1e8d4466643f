/*
 * Holds the data the drag-and-drop graph control reads for one graph: a display text, lists of
 * nodes and connections, a flow direction and a layout mode. Both constructors set the direction
 * to top-to-bottom and give the graph its own list instances.
 */
using System;
using System.Collections.Generic;
using obviro.mm.avt.DragNDropGraphControl.Interfaces;
using obviro.mm.avt.DragNDropGraphControl.Enums;

namespace DragNDropGraphControlWrapper
{
    public class GraphInfo : IGraphInfo
    {
        string m_displayText;
        List<INode> m_nodesList;
        List<IConnection> m_connectionsList;
        FlowDirection m_flowDirection;
        LayoutMode m_drawMode;

        public String DisplayText
        {
            get
            {
                return m_displayText;
            }
            set
            {
                m_displayText = value;
            }
        }

        /// <summary>
        /// Returns the internal list, not a copy, so callers add or remove nodes in place; with no
        /// setter, the list instance never changes after construction.
        /// </summary>
        public IList<INode> NodesList
        {
            get
            {
                return m_nodesList;
            }
        }

        public IList<IConnection> ConnectionsList
        {
            get
            {
                return m_connectionsList;
            }
        }

        public FlowDirection Direction
        {
            get
            {
                return m_flowDirection;
            }
            set
            {
                m_flowDirection = value;
            }
        }

        public LayoutMode DrawMode
        {
            get
            {
                return m_drawMode;
            }
            set
            {
                m_drawMode = value;
            }
        }

        /// <summary>
        /// DisplayText stays null and DrawMode keeps LayoutMode's zero value until a caller sets
        /// them.
        /// </summary>
        public GraphInfo()
        {
            m_flowDirection = FlowDirection.TOP_TO_BOTTOM;
            m_nodesList = new List<INode>();
            m_connectionsList = new List<IConnection>();
        }

        public GraphInfo(IList<INode> nodesList, IList<IConnection> connectionsList)
        {
            m_flowDirection = FlowDirection.TOP_TO_BOTTOM;

            // Copies the caller's lists, so later changes to them do not reach this graph; a null
            // argument makes the List constructor throw ArgumentNullException.
            m_nodesList = new List<INode>(nodesList);
            m_connectionsList = new List<IConnection>(connectionsList);
        }


    }
}
