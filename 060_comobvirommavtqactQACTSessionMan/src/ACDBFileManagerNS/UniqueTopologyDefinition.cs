/*
 * Holds topology definitions taken from XML. Each UniqueTopologyDefinition keeps a numeric ID
 * parsed from the node's ID attribute together with the node's full markup as a string.
 * UniqueToplogyDefinitions collects them in insertion order and supports foreach. The two WDSP
 * classes are ID and name pairs that are fixed at construction.
 */
using System.Collections.Generic;
using System.Xml;
using obviro.mm.avt.UtilityLib.ConverterUtility;
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    public class UniqueTopologyDefinition
    {
        private uint m_TopologyID;
        public uint TopologyID
        {
            get
            {
                return m_TopologyID;
            }
        }
        private string m_xmlTopologyDef;

        public string XmlTopologyDef
        {
            get
            {
                return m_xmlTopologyDef;
            }
        }

        public UniqueTopologyDefinition(XmlNode topologyDefNode)
        {
            // The node must carry an ID attribute; without one, reading Value throws
            // NullReferenceException.
            m_TopologyID = ConverterUtils.ConvertStringToUI32(topologyDefNode.Attributes["ID"].Value);
            // OuterXml includes the element's own tag and attributes as well as its children, and
            // as a string it no longer depends on the source XmlDocument.
            m_xmlTopologyDef = topologyDefNode.OuterXml;
        }
    }

    public class UniqueToplogyDefinitions
    {
        private List<UniqueTopologyDefinition> m_TopDefs;
        /// <summary>
        /// Returns a reference to UniqueTopologyDefinition stored inside.
        /// </summary>
        public List<UniqueTopologyDefinition> TopDefs
        {
            get { return m_TopDefs; }
        }

        public UniqueToplogyDefinitions()
        {
            m_TopDefs = new List<UniqueTopologyDefinition>();
        }

        /// <summary>
        /// Each call appends a new definition; a repeated ID is not checked, so the same ID can
        /// appear more than once.
        /// </summary>
        public void Add(XmlNode areaNode)
        {
            if(m_TopDefs == null)
            {
                m_TopDefs = new List<UniqueTopologyDefinition>();
            }
            m_TopDefs.Add(new UniqueTopologyDefinition(areaNode));
        }

        /// <summary>
        /// A public GetEnumerator is enough for foreach, even though the class does not implement
        /// IEnumerable.
        /// </summary>
        public IEnumerator<UniqueTopologyDefinition> GetEnumerator()
        {
            return m_TopDefs.GetEnumerator();
        }
    }

    public class WDSP_SubGraphTypeDef
    {
        private uint m_ID;
        public uint ID
        {
            get
            {
                return m_ID;
            }
        }
        private string m_name;
        public string Name
        {
            get
            {
                return m_name;
            }
        }

        public WDSP_SubGraphTypeDef(uint id, string name)
        {
            m_ID = id;
            m_name = name;
        }
    }
    public class WDSP_UseCaseDef
    {
        private uint m_ID;
        public uint ID
        {
            get
            {
                return m_ID;
            }
        }
        private string m_name;
        public string Name
        {
            get
            {
                return m_name;
            }
        }

        public WDSP_UseCaseDef(uint id, string name)
        {
            m_ID = id;
            m_name = name;
        }
    }
}
