/*
 * Holds a named area with a direction (RX or TX) and a list of topology IDs. It can read an area
 * from XML and write it back in two forms. Parse reads a hex ID, a direction name and the nonzero
 * TOPOLOGY IDs, and the first Generate writes those same attributes plus topology names from a
 * database. The second Generate writes a fuller node: it starts with the "none" topology for the
 * area's direction and then embeds each topology's own generated XML. Name and direction changes
 * raise PropertyChanged, while the ID can only be set at construction.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;

namespace obviro.mm.avt.CodecPlugin.Dirana3.Definitions
{
    public class AreaDefinition : INotifyPropertyChanged
    {
        #region Private Members

        /// <summary>
        /// This is true for areas made with the constructor. Parse overwrites it with its isCustom
        /// argument.
        /// </summary>
        private Boolean m_isCustomArea;
        private String m_AreaName = "";
        private uint m_AreaID;
        private AREA_DIRECTION m_AreaDirection;
        /// <summary>
        /// The constructor starts this list empty. AddTopology keeps IDs unique, but Parse appends
        /// directly and can store repeated IDs.
        /// </summary>
        private List<uint> m_TopoList;

        #endregion Private Members

        #region Public APIs
        public Boolean IsCustromArea
        {
            get
            {
                return m_isCustomArea;
            }
        }
        public String AreaName
        {
            get { return m_AreaName; }
            set 
            {
                m_AreaName = value;
                RaisePropertyChanged("AreaName");
            }

        }
        public uint AreaID
        {
            get { return m_AreaID; }
        }
        public AREA_DIRECTION AreaDirection
        {
            get { return m_AreaDirection; }
            set 
            {
                m_AreaDirection = value;
                RaisePropertyChanged("AreaDirection");
            }
        }
        /// <summary>
        /// Returns the internal list itself, so changes made by a caller go around AddTopology's
        /// duplicate check.
        /// </summary>
        public List<uint> TopologyList
        {
            get { return m_TopoList; }
        }
        #endregion Public APIs

        #region Public Members

        /// <summary>
        /// Parse reads these member names from the XML type attribute, and both Generate methods
        /// write them back with ToString.
        /// </summary>
        public enum AREA_DIRECTION
        {
            RX = 0,
            TX = 1,
        };
        #endregion Public Members
        
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // The null check lets the setters run when nothing has subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion INotifyPropertyChanged Members

        #region Constructors
        /// <summary>
        /// 
        /// </summary>
        /// <param name="areaID"></param>
        /// <param name="areaName"></param>
        /// <param name="areaDirection"></param>
        public AreaDefinition(uint areaID, string areaName, AREA_DIRECTION areaDirection)
        {
            m_AreaID = areaID;
            m_AreaName = areaName;

            m_AreaDirection = areaDirection;
            m_isCustomArea = true;

            m_TopoList = new List<uint>();
        }
        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Adds a topology to the list of topologies supported by this area.
        /// </summary>
        /// <param name="topId"></param>
        /// <returns></returns>
        public Boolean AddTopology(uint topId)
        {
            // Duplicates are refused. The method returns false and the list is left unchanged.
            if (m_TopoList.Contains(topId))
            {
                return false;
            }

            m_TopoList.Add(topId);
            return true;
        }
        /// <summary>
        /// Removes a topology from the supported topologies list.
        /// </summary>
        /// <param name="topId"></param>
        /// <returns></returns>
        public Boolean RemoveTopology(uint topId)
        {
            if (m_TopoList.Contains(topId))
            {
                // List.Remove drops only the first matching entry, so an ID that Parse stored
                // twice stays in the list once.
                m_TopoList.Remove(topId);
                return true;
            }
            return false;
        }

        /// <summary>
        /// To parse the input xml into the given area class.
        /// </summary>
        /// <param name="areaDefinitionInXml"></param>
        /// <returns></returns>
        public static AreaDefinition Parse(XmlNode areaDefinitionInXml,Boolean isCustom)
        {
            // Every attribute read here must be present. The ID is read in base 16, and a leading
            // "0x" is accepted, so "0x0000001A" becomes 26.
            String areaName = areaDefinitionInXml.Attributes["name"].Value.ToString();
            uint areaId = Convert.ToUInt32(areaDefinitionInXml.Attributes["ID"].Value.ToString(), 16);
            // Enum.Parse matches the member name case-sensitively, so "RX" or "TX" is expected. A
            // numeric string such as "1" is also accepted.
            AreaDefinition.AREA_DIRECTION areaTypeInXml = (AreaDefinition.AREA_DIRECTION)Enum.Parse(typeof(AreaDefinition.AREA_DIRECTION), areaDefinitionInXml.Attributes["type"].Value);
            AreaDefinition areaDef = new AreaDefinition(areaId, areaName, areaTypeInXml);
            XmlNodeList topologyNodesList = areaDefinitionInXml.SelectNodes("TOPOLOGY");
            UInt32 topoId;
            foreach (XmlNode topNode in topologyNodesList)
            {
                topoId = Convert.ToUInt32(topNode.Attributes["ID"].Value, 16);
                // A topology ID of 0 is skipped and never stored.
                if (topoId != 0)
                {
                    areaDef.m_TopoList.Add(topoId);
                }

            }
            // The constructor always sets the flag to true, so it is corrected here from the
            // caller's argument.
            areaDef.m_isCustomArea = isCustom;
            return areaDef;
        }

        /// <summary>
        /// Generates an XML node from the current area definition with the id, direction, name and the topology ids and names.
        /// </summary>
        /// <returns></returns>
        public XmlNode Generate(TopologyDataBase topologyDatabase)
        {
            // Each call builds its own XmlDocument. The returned element belongs to that document,
            // so callers must import it before adding it to another document.
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement areaNameElement = xmlDoc.CreateElement("AREA");
            // The ID is written as "0x" and eight uppercase hex digits, for example 26 becomes
            // "0x0000001A", which Parse can read back.
            areaNameElement.SetAttribute("ID", "0x" + this.AreaID.ToString("X8"));
            areaNameElement.SetAttribute("name", this.AreaName);
            areaNameElement.SetAttribute("type", this.AreaDirection.ToString());
            areaNameElement.SetAttribute("IsCustomArea", m_isCustomArea.ToString());

            foreach (UInt32 currentTopId in this.TopologyList)
            {
                TopologyDefinition topDef = topologyDatabase.GetTopologyByID(currentTopId);
                XmlElement idElement = xmlDoc.CreateElement("TOPOLOGY");
                idElement.SetAttribute("ID", "0x" + currentTopId.ToString("X8"));
                // A topology ID that is not in the database still gets a TOPOLOGY element, but
                // without a name.
                if (topDef != null)
                {
                    idElement.SetAttribute("name", topDef.TopologyName);
                }
                areaNameElement.AppendChild(idElement);
            }
            return areaNameElement;
        }
        /// <summary>
        /// This method generates the xml representation of the area with all the topologies in it.
        /// </summary>
        /// <param name="topologyDatabase"></param>
        /// <param name="moduleDatabase"></param>
        /// <param name="pIdDatabase"></param>
        /// <returns></returns>
        public XmlNode Generate(TopologyDataBase topologyDatabase, ModuleDataBase moduleDatabase, PIDDataBase pIdDatabase)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement areaNameElement = xmlDoc.CreateElement("AREA");
            areaNameElement.SetAttribute("ID", "0x" + this.AreaID.ToString("X8"));
            areaNameElement.SetAttribute("name", this.AreaName);
            areaNameElement.SetAttribute("type", this.AreaDirection.ToString());
            // NewAdded="true" is written only by this form. The other Generate never sets it.
            areaNameElement.SetAttribute("NewAdded", "true");
            areaNameElement.SetAttribute("IsCustomArea", m_isCustomArea.ToString());
            // The "none" topology for the area's direction is always the first child, ahead of the
            // listed topologies.
            if (this.AreaDirection == AREA_DIRECTION.RX)
            {
                // ImportNode is needed because the node comes from a different XmlDocument.
                // Appending it directly would throw.
                areaNameElement.AppendChild(xmlDoc.ImportNode(TopologyDefinition.GetNoneTopology(TopologyDefinition.TOPOLOGY_DIRECTION.RX), true));
            }
            else
            {
                areaNameElement.AppendChild(xmlDoc.ImportNode(TopologyDefinition.GetNoneTopology(TopologyDefinition.TOPOLOGY_DIRECTION.TX), true));
            }

            foreach (UInt32 currentTopId in this.TopologyList)
            {
                TopologyDefinition topDef = topologyDatabase.GetTopologyByID(currentTopId);
                // Each ID in the list needs a matching entry in topologyDatabase. The nested XML
                // is built by that topology's own Generate, using the module and PID databases.
                areaNameElement.AppendChild(xmlDoc.ImportNode(topDef.Generate(moduleDatabase,pIdDatabase), true));

            }
            return areaNameElement;
        }

        /// <summary>
        /// Checks whether the ID is in this area's list. It gives the same answer as
        /// TopologyList.Contains.
        /// </summary>
        public Boolean IsTopologyInUse(uint topologyId)
        {
            if (m_TopoList.Contains(topologyId))
            {
                return true;
            }
            return false;
        }
        #endregion Methods
    }

}
