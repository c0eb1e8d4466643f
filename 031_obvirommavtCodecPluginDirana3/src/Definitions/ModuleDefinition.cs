/*
 * Holds one module as an ID, a name, a direction and a list of parameter IDs, and converts it to
 * and from XML. Parse builds an instance from a Block node and the AB_VIEW node whose dataView_ID
 * string matches it. It takes the PID list from that view's DATA_VIEW/INTERFACE children. Generate
 * does the reverse, writing a Block and an AB_VIEW that share one dataView_ID so the pair can be
 * matched again. AddPID, RemovePID and ClearPIDsList edit the list, and PropertyChanged fires only
 * when the name or direction changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml;

namespace obviro.mm.avt.CodecPlugin.Dirana3.Definitions
{

    /// <summary>
    /// Represents a module definition
    /// </summary>
    public class ModuleDefinition : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Implementation

        /// <summary>
        /// Raised only by the ModuleName and ModuleDirection setters; changes to the ID, the custom
        /// flag and the PID list send no notification.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        #endregion

        //Flag to indicate ModuleDefinition updated by user
        private bool m_isCustomModule;
        /// <summary>
        /// Set only by the constructors and Parse; ModuleID has no setter, so the ID stays fixed
        /// for the life of the instance.
        /// </summary>
        private uint m_ModID;
        private string m_ModName = "";
        private MODULE_DIRECTION m_ModDirection;
        /// <summary>
        /// AddPID keeps this list free of repeats, but Parse fills it straight from XML without
        /// that check.
        /// </summary>
        List<uint> m_PIDList;

        /// <summary>
        /// Parse maps the Block's type attribute onto these names with a case-sensitive Enum.Parse,
        /// and Generate writes them back by name, so TX is written as "TX".
        /// </summary>
        public enum MODULE_DIRECTION
        {
            RX = 0,
            TX = 1,
            BOTH = 2,
        }

        public bool IsCustomModule
        {
            get
            {
                return m_isCustomModule;
            }
        }

        public string ModuleName
        {
            get
            {
                return m_ModName;
            }
            set
            {
                m_ModName = value;
                RaisePropertyChanged("ModuleName");
            }
        }

        public UInt32 ModuleID
        {
            get
            {
                return m_ModID;
            }
        }

        public MODULE_DIRECTION ModuleDirection
        {
            get
            {
                return m_ModDirection;
            }
            set
            {
                m_ModDirection = value;
                RaisePropertyChanged("ModuleDirection");
            }
        }

        /// <summary>
        /// Returns a read-only wrapper over the live list, so callers see later AddPID and
        /// RemovePID changes but cannot edit through it.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<uint> PIDList
        {
            get
            {
                return m_PIDList.AsReadOnly();
            }
        }


        /// <summary>
        /// Stores the given list itself rather than a copy; Parse passes a freshly built list, so
        /// no other object shares it.
        /// </summary>
        private ModuleDefinition(uint moduleID, string moduleName, MODULE_DIRECTION moduleDirection, List<uint> pIdsList)
        {
            m_ModID = moduleID;
            m_ModName = moduleName;
            m_ModDirection = moduleDirection;
            m_PIDList = pIdsList;

            // Marked custom here; Parse replaces this through its object initializer with the
            // caller's isCustom value.
            m_isCustomModule = true;
        }

        public ModuleDefinition(uint moduleID, string moduleName, MODULE_DIRECTION moduleDirection)
        {
            m_ModID = moduleID;
            m_ModName = moduleName;
            m_ModDirection = moduleDirection;
            m_PIDList = new List<uint>();

            m_isCustomModule = true;
        }

        /// <summary>
        /// Returns false and leaves the list unchanged when the ID is already present, so this path
        /// adds each ID at most once.
        /// </summary>
        public bool AddPID(uint modID)
        {
            if (m_PIDList.Contains(modID))
                return false;

            m_PIDList.Add(modID);
            return true;
        }

        /// <summary>
        /// Returns true only when the ID was present and its first occurrence was removed.
        /// </summary>
        public bool RemovePID(uint modID)
        {
            if (m_PIDList.Contains(modID))
            {
                m_PIDList.Remove(modID);
                return true;
            }

            return false;
        }

        public void ClearPIDsList()
        {
            m_PIDList.Clear();
        }

        /// <summary>
        /// Update Module Definition from XML Node
        /// </summary>
        /// <param name="blockNodeInXml"></param>
        /// <returns></returns>
        public static ModuleDefinition Parse(XmlNode blockNodeInXml, XmlNodeList aBViewsListInXml, bool isCustom, out uint abViewId)
        {
            // Stays 0 when no AB_VIEW matches, and the module is then returned with an empty PID
            // list.
            abViewId = 0;

            List<uint> pIdsList = new List<uint>();

            string moduleName = blockNodeInXml.Attributes["name"].Value;
            // The ID is read as hex, and Convert.ToUInt32 with base 16 accepts an optional 0x
            // prefix, so "0x0000001A" gives 26.
            uint moduleID = Convert.ToUInt32(blockNodeInXml.Attributes["ID"].Value, 16);
            MODULE_DIRECTION moduleDirection = (MODULE_DIRECTION)Enum.Parse(typeof(MODULE_DIRECTION), blockNodeInXml.Attributes["type"].Value);

            XmlNodeList pIDNodes;
            foreach (XmlNode currentABViewNode in aBViewsListInXml)
            {
                // The match is an exact string compare, so "0x1A" and "0x0000001A" do not match
                // although they are the same number; only the first matching view is used.
                if (currentABViewNode.Attributes["dataView_ID"].Value.Equals(blockNodeInXml.Attributes["dataView_ID"].Value))
                {

                    abViewId = Convert.ToUInt32(currentABViewNode.Attributes["dataView_ID"].Value, 16);

                    //Fill PID List
                    pIDNodes = currentABViewNode.SelectNodes("DATA_VIEW/INTERFACE");
                    foreach (XmlNode pIDNode in pIDNodes)
                    {
                        pIdsList.Add(Convert.ToUInt32(pIDNode.Attributes["I_id"].Value, 16));
                    }
                    break;
                }
            }

            return new ModuleDefinition(moduleID, moduleName, moduleDirection, pIdsList) { m_isCustomModule = isCustom };
        }


        /// <summary>
        /// Both nodes belong to a new private XmlDocument, so a caller has to import them before
        /// appending them to another document. Block and AB_VIEW get the same dataView_ID text, for
        /// example 26 becomes "0x0000001A", and Parse relies on that to pair them again.
        /// </summary>
        public void Generate(uint aBViewId, out XmlNode blockNode, out XmlNode aBViewNode)
        {
            XmlDocument doc = new XmlDocument();

            //Create Block
            XmlElement blockElement = doc.CreateElement("Block");
            blockElement.SetAttribute("name", m_ModName);
            blockElement.SetAttribute("ID", "0x" + m_ModID.ToString("X8"));
            blockElement.SetAttribute("dataView_ID", "0x" + aBViewId.ToString("X8"));
            blockElement.SetAttribute("type", m_ModDirection.ToString());
            blockElement.SetAttribute("NewAdded", "true");

            //Create AB View
            XmlElement aBViewElement = doc.CreateElement("AB_VIEW");
            aBViewElement.SetAttribute("dataView_ID", "0x" + aBViewId.ToString("X8"));
            aBViewElement.SetAttribute("name", m_ModName);
            aBViewElement.SetAttribute("NewAdded", "true");

            //Create Data View
            XmlElement dataViewElement = doc.CreateElement("DATA_VIEW");
            dataViewElement.SetAttribute("name", "Data");
            dataViewElement.SetAttribute("display", "true");

            XmlElement interfaceElement;
            // Writes one INTERFACE per PID in list order, each ID in the eight-digit hex form that
            // Parse reads back.
            foreach (uint pIDID in PIDList)
            {
                interfaceElement = doc.CreateElement("INTERFACE");
                interfaceElement.SetAttribute("I_id", "0x" + pIDID.ToString("X8"));

                dataViewElement.AppendChild(interfaceElement);
            }

            aBViewElement.AppendChild(dataViewElement);


            blockNode = blockElement;
            aBViewNode = aBViewElement;
        }

        internal bool IsPIDInUse(uint pIdId)
        {
            if (m_PIDList.Contains(pIdId))
                return true;

            return false;
        }
    }
}
