/*
 * Reads a module's Pin_Info XML into a pin-type flag and separate input and output pin lists, and
 * keeps the original Pin_Info text as well. ModulePinInfoDef picks the Pin_Info child and hands
 * each Input_Pins or Output_Pins node to PinsDef. PinsDef reads the Max and PinIDSize attributes
 * and builds a PinDef for each pin entry. The given node must have a Pin_Info child, because the
 * constructor reads that child's attributes directly.
 */
using System.Collections.Generic;
using System.Xml;

namespace ResourcesLibrary
{
    public enum MODULE_TYPE_PIN_INFO
    {
        STATIC=0,
        DYNAMIC,
        BALANCED,
        UNBALANCED
    }

    public class ModulePinInfoDef
    {
        MODULE_TYPE_PIN_INFO m_type;
        public MODULE_TYPE_PIN_INFO Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        PinsDef m_InputPins;

        public PinsDef InputPins
        {
            get { return m_InputPins; }
        }
        PinsDef m_OutputPins;
        public PinsDef OutputPins
        {
            get { return m_OutputPins; }
        }

        string m_xmlPinsDefStr = null;
        public string XmlPinsDefStr
        {
            get { return m_xmlPinsDefStr; }
        }

        public ModulePinInfoDef(XmlNode modXmlDef)
        {
            XmlNode pinInfoNode = modXmlDef.SelectSingleNode("Pin_Info");
            //get the type
            if (pinInfoNode.Attributes["Type"] != null)
            {
                string typeStr = pinInfoNode.Attributes["Type"].Value;
                // Only "Static" and "Dynamic" are matched; any other value, or a missing Type
                // attribute, leaves m_type at its default STATIC (0), and BALANCED and UNBALANCED
                // are never set here.
                if (typeStr == "Static")
                {
                    m_type = MODULE_TYPE_PIN_INFO.STATIC;
                }
                else if (typeStr == "Dynamic")
                {
                    m_type = MODULE_TYPE_PIN_INFO.DYNAMIC;
                }
            }
            //get the children
            foreach (XmlNode pinDef in pinInfoNode)
            {
                // A side that is missing from the XML leaves its property null, and if a side
                // appears twice the later node replaces the earlier one.
                if (pinDef.Name == "Input_Pins")
                {
                    m_InputPins = new PinsDef(pinDef);
                }
                else if(pinDef.Name == "Output_Pins")
                {
                    m_OutputPins = new PinsDef(pinDef);
                }
            }
            //get the raw data
            m_xmlPinsDefStr = pinInfoNode.OuterXml;
        }
    }

    public class PinDef
    {
        ushort m_ID;
        public ushort ID
        {
            get { return m_ID; }
        }

        string m_Name;
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value;}
        }

        public PinDef(ushort id, string name)
        {
            m_ID = id;
            m_Name = name;
        }
    }

    public class PinsDef
    {
        int m_maxPinNum;
        public int MaxPinNum
        {
            get { return m_maxPinNum; }
            set { m_maxPinNum = value; }
        }
        List<PinDef> m_Pins;
        public List<PinDef> Pins
        {
            get { return m_Pins; }
        }
        int m_pinIdSize;
        public int PinIdSize
        {
            get { return m_pinIdSize; }
            set { m_pinIdSize = value; }
        }


        public PinsDef(XmlNode xmlDef)
        {
            //init the private vars
            if (xmlDef.Attributes["Max"] != null)
            {
                // Max and PinIDSize are parsed with int.Parse, so a non-numeric value throws; an
                // absent attribute leaves the field at 0.
                m_maxPinNum = int.Parse(xmlDef.Attributes["Max"].Value);
            }
            if (xmlDef.Attributes["PinIDSize"] != null)
            {
                m_pinIdSize = int.Parse(xmlDef.Attributes["PinIDSize"].Value);
            }
            m_Pins = new List<PinDef>();
            if (xmlDef.Attributes["PinIDSize"] != null)
            {
                // Pins are read only when PinIDSize is the exact text "2"; any other size leaves
                // Pins as an empty list, while PinIdSize still holds the parsed number.
                switch (xmlDef.Attributes["PinIDSize"].Value)
                {
                    case "2":
                        {
                            PinDef pin = null;
                            foreach (XmlNode pinNode in xmlDef)
                            {
                                // Children without both ID and Name are skipped. ID must parse as
                                // a ushort (0 to 65535), so a child with ID="3" and Name="in"
                                // becomes PinDef(3, "in"), while ID="70000" throws.
                                if ((pinNode.Attributes["ID"] != null) && (pinNode.Attributes["Name"] != null))
                                {
                                        pin = new PinDef(ushort.Parse(pinNode.Attributes["ID"].Value),pinNode.Attributes["Name"].Value);
                                        m_Pins.Add(pin);
                                }
                            }
                            break;
                        }
                }
            }
        }


        /// <summary>
        /// Keeps the given list object itself, so later changes to that list show up in Pins.
        /// </summary>
        public PinsDef(int maxPinNum, int pinIdSize,List<PinDef> pins)
        {
            m_maxPinNum = maxPinNum;
            m_pinIdSize = pinIdSize;
            m_Pins = pins;
        }

    }
}
