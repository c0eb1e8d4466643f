/*
 * Describes one subgraph for the graph control: a numeric id plus its own node and connection
 * lists, flow direction and layout mode. The id is fixed by the only constructor. The lists are
 * copied in and then exposed directly for in-place editing.
 */
using System;
using System.Collections.Generic;
using obviro.mm.avt.DragNDropGraphControl.Interfaces;
using obviro.mm.avt.DragNDropGraphControl.Enums;

namespace DragNDropGraphControlWrapper
{
    public class SubgraphInfo : ISubGraphInfo
    {
        List<INode> m_nodesList;
        List<IConnection> m_connectionsList;
        FlowDirection m_flowDirection;
        LayoutMode m_drawMode;
        /// <summary>
        /// Set only in the constructor; SubgraphId has no setter, so the id cannot change
        /// afterwards.
        /// </summary>
        uint m_subgraphId;
        public UInt32 SubgraphId
        {
            get
            {
                return m_subgraphId;
            }
        }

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
        /// Direction starts as top-to-bottom and DrawMode as LayoutMode's zero value. Copying the
        /// lists means edits to the caller's lists do not reach this subgraph; a null list throws
        /// ArgumentNullException.
        /// </summary>
        public SubgraphInfo(UInt32 id, IList<INode> nodesList, IList<IConnection> connectionsList)
        {
            m_subgraphId = id;
            m_flowDirection = FlowDirection.TOP_TO_BOTTOM;

            m_nodesList = new List<INode>(nodesList);
            m_connectionsList = new List<IConnection>(connectionsList);
        }
    }
}
