/*
 * Builds a tree that describes codec commands from XML nodes. A CodecCommandType holds
 * CodecElements, each CodecElement holds CodecEvents, and dropdown events hold CodecParameters.
 * Each level has a private constructor and a static GetInstance that reads the node's attributes,
 * converts numeric strings through ConverterUtils, and then parses its child nodes by calling the
 * next level's GetInstance. If an exception occurs while a node is read, GetInstance returns null.
 * Each parent skips null children, so a bad child node drops only that child. The parsed objects
 * expose only getters, but the lists they return are the live lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.CodecPlugin.PathDesigner
{
    /**
     * Represents the Definition of a Codec Event's Parameter
     **/
    public class CodecParameter
    {
        /**
         * Constructor
         **/
        private CodecParameter()
        {

        }

        /**
         * Constructor
         **/
        public CodecParameter(
            string name,
            uint value)
        {
            // Sets the name and value directly, without any XML.
            m_name = name;
            m_value = value;
        }

        /**
         * Gets the Instance of the CodecParameter
         * via using Xml Parsing
         **/
        public static CodecParameter GetInstance(
            XmlNode prmNode)
        {
            // The private constructor lets this method fill the fields before the instance is
            // returned.
            CodecParameter codecParam = new CodecParameter();

            try
            {
                // GetNamedItem returns null for a missing attribute, so reading Value throws and
                // the catch below turns that into a null result.
                codecParam.m_name = prmNode.Attributes.GetNamedItem("name").Value;
                // If the conversion of the value string throws, the result is null as well.
                codecParam.m_value = ConverterUtils.ConvertStringToUI32(prmNode.Attributes.GetNamedItem("value").Value);
            }
            catch(Exception)
            {
                // A null result tells the caller to skip this parameter, and
                // CodecEvent.GetInstance leaves it out of its list.
                return null;
            }

            return codecParam;
        }

        /**
         * To String
         **/
        public override string ToString()
        {
            // Only the name is returned; the numeric value is not part of the text.
            return m_name;
        }

        /**
         * Gets the Parameter's Value
         **/
        public uint Value
        {
            get
            {
                return m_value;
            }
        }

        /**
         * Gets the Parameter's Name
         **/
        public string Name
        {
            get
            {
                return m_name;
            }
        }

        /**
         * Private members 
         **/
        private string m_name;
        private uint m_value;
    } 

    /**
     * Represents an Event used in the Action of Codec
     **/
    public class CodecEvent
    {
        /**
         * Constructor
         **/
        private CodecEvent()
        {

        }

        /**
         * Gets the Parameters
         **/
        public List<CodecParameter> Parameters
        {
            get
            {
                // Returns the live list. Only the "event" layout with a dropdown type and the
                // "event_dropdown" layout fill it; other events return it empty.
                return m_paramList;
            }
        }

        /**
         * Gets an instance of the event from an Xml Node
         **/
        public static CodecEvent GetInstance(
            XmlNode evtNode)
        {
            // The parameter list starts as an empty list from its initializer, so an event without
            // parameters never returns a null list.
            CodecEvent codecEvt = new CodecEvent();

            try
            {
                // The node name chooses one of four layouts. Any other name skips every branch,
                // and the method returns an event whose fields all keep their default values.
                if (evtNode.Name == "event")
                {
                    codecEvt.m_name = evtNode.Attributes.GetNamedItem("name").Value;
                    // In the plain "event" layout, qact_info, value and parameter_type are all
                    // required. If any one is missing, the whole event is null.
                    codecEvt.m_qactinfo = evtNode.Attributes.GetNamedItem("qact_info").Value;
                    codecEvt.m_value = ConverterUtils.ConvertStringToUI32(evtNode.Attributes.GetNamedItem("value").Value);
                    string paramType = evtNode.Attributes.GetNamedItem("parameter_type").Value;
                    // A parameter_type other than these three strings leaves m_paramType at the
                    // default value of ParameterType.
                    switch (paramType)
                    {
                        case "none":
                            codecEvt.m_paramType = ParameterType.NONE;
                            break;
                        case "input":
                            codecEvt.m_paramType = ParameterType.INPUT;
                            break;
                        case "dropdown":
                            codecEvt.m_paramType = ParameterType.DROPDOWN;
                            break;
                    }

                    // Only INPUT events read min and max, and here both attributes are required.
                    if (codecEvt.m_paramType == ParameterType.INPUT)
                    {
                        codecEvt.m_min = ConverterUtils.ConvertStringToI32(evtNode.Attributes.GetNamedItem("min").Value);
                        codecEvt.m_max = ConverterUtils.ConvertStringToI32(evtNode.Attributes.GetNamedItem("max").Value);
                    }
                    else
                    {
                        // Other types get the full Int32 range, so no value lies outside Min and
                        // Max.
                        codecEvt.m_min = Int32.MinValue;
                        codecEvt.m_max = Int32.MaxValue;
                    }

                    if (codecEvt.m_paramType == ParameterType.DROPDOWN)
                    {
                        // The path is relative to this event node and selects each parameter child
                        // of its parameters child.
                        XmlNodeList nodes = evtNode.SelectNodes("./parameters/parameter");
                        if (nodes != null && nodes.Count > 0)
                        {
                            foreach (XmlNode node in nodes)
                            {
                                // Parameters that fail to parse are skipped, so the list can be
                                // shorter than the number of XML nodes.
                                CodecParameter codecParam = CodecParameter.GetInstance(node);
                                if (codecParam != null)
                                {
                                    codecEvt.m_paramList.Add(codecParam);
                                }
                            }
                        }
                    }
                }
                else if (evtNode.Name == "event_dropdown")
                {
                    codecEvt.m_name = evtNode.Attributes.GetNamedItem("name").Value;
                    // In this layout qact_info is optional; when it is absent, m_qactinfo stays
                    // null.
                    if (evtNode.Attributes.GetNamedItem("qact_info") != null)
                    {
                        codecEvt.m_qactinfo = evtNode.Attributes.GetNamedItem("qact_info").Value;
                    }
                    codecEvt.m_value = ConverterUtils.ConvertStringToUI32(evtNode.Attributes.GetNamedItem("value").Value);
                    // A dropdown has no numeric bounds, so it gets the full Int32 range, the same
                    // as non-INPUT plain events.
                    codecEvt.m_min = int.MinValue;
                    codecEvt.m_max = int.MaxValue;
                    // The type is fixed to DROPDOWN by the node name; no parameter_type attribute
                    // is read.
                    codecEvt.m_paramType = ParameterType.DROPDOWN;

                    XmlNodeList nodes = evtNode.SelectNodes("./parameters/parameter");
                    if (nodes != null && nodes.Count > 0)
                    {
                        foreach (XmlNode node in nodes)
                        {
                            CodecParameter codecParam = CodecParameter.GetInstance(node);
                            if (codecParam != null)
                            {
                                codecEvt.m_paramList.Add(codecParam);
                            }
                        }
                    }
                }
                else if (evtNode.Name == "event_integer")
                {
                    codecEvt.m_name = evtNode.Attributes.GetNamedItem("name").Value;
                    codecEvt.m_paramType = ParameterType.INPUT;
                    if (evtNode.Attributes.GetNamedItem("qact_info") != null)
                    {
                        codecEvt.m_qactinfo = evtNode.Attributes.GetNamedItem("qact_info").Value;
                    }
                    codecEvt.m_value = ConverterUtils.ConvertStringToUI32(evtNode.Attributes.GetNamedItem("value").Value);
                    // In this layout min and max are optional. When one is absent, its field keeps
                    // the int default of 0 instead of the full range used for other types.
                    if (evtNode.Attributes.GetNamedItem("min") != null)
                    {
                        codecEvt.m_min = ConverterUtils.ConvertStringToI32(evtNode.Attributes.GetNamedItem("min").Value);
                    }
                    if (evtNode.Attributes.GetNamedItem("max") != null)
                    {
                        codecEvt.m_max = ConverterUtils.ConvertStringToI32(evtNode.Attributes.GetNamedItem("max").Value);
                    }
                }
                else if (evtNode.Name == "event_real")
                {
                    // "event_real" is read like "event_integer", with one extra required
                    // attribute, q_factor.
                    codecEvt.m_name = evtNode.Attributes.GetNamedItem("name").Value;
                    codecEvt.m_paramType = ParameterType.INPUT;
                    if (evtNode.Attributes.GetNamedItem("qact_info") != null)
                    {
                        codecEvt.m_qactinfo = evtNode.Attributes.GetNamedItem("qact_info").Value;
                    }
                    codecEvt.m_value = ConverterUtils.ConvertStringToUI32(evtNode.Attributes.GetNamedItem("value").Value);
                    if (evtNode.Attributes.GetNamedItem("min") != null)
                    {
                        codecEvt.m_min = ConverterUtils.ConvertStringToI32(evtNode.Attributes.GetNamedItem("min").Value);
                    }
                    if (evtNode.Attributes.GetNamedItem("max") != null)
                    {
                        codecEvt.m_max = ConverterUtils.ConvertStringToI32(evtNode.Attributes.GetNamedItem("max").Value);
                    }
                    // This is the only layout that sets m_qfactor, so Qfactor is 0 for every other
                    // event. A missing q_factor makes the whole event null.
                    codecEvt.m_qfactor = ConverterUtils.ConvertStringToUI32(evtNode.Attributes.GetNamedItem("q_factor").Value);
                }
            }
            catch (Exception)
            {
                return null;
            }

            return codecEvt;
        }

        /**
         * To String
         **/
        public override string ToString()
        {
            return m_name;
        }

        /**
         * Gets the Value of this event
         **/
        public uint Value
        {
            get
            {
                return m_value;
            }
        }

        /**
         * Gets the Min Value of this Event
         **/
        public int Min 
        { 
            get
            {
                return m_min;
            }
        }

        /**
         * Gets the Max Value of this Event
         **/
        public int Max 
        { 
            get
            {
                return m_max;
            }
        }

        /**
         * Gets the Q Factor of this Event
         **/
        public uint Qfactor
        {
            get
            {
                return m_qfactor;
            }
        }

        /**
         * Gets the Type of the parameter supplied by this event
         **/
        public ParameterType Paramtype
        {
            get
            {
                return m_paramType;
            }
        }

        /**
         * Private members 
         **/
        private string m_name;
        private string m_qactinfo;
        private ParameterType m_paramType;
        private uint m_value;
        private int m_min;
        private int m_max;
        private uint m_qfactor;
        /// <summary>
        /// Filled only by GetInstance for dropdown events and returned by reference through
        /// Parameters.
        /// </summary>
        private List<CodecParameter> m_paramList = new List<CodecParameter>();
    }

    /** 
     * Represents an Element of an Action in Codec
     **/
    public class CodecElement
    {
        /** 
         * Constructor 
         **/
        private CodecElement()
        {

        }

        /**
         * Gets the Events
         **/
        public List<CodecEvent> Events
        {
            get
            {
                // Returns the live list, so changes made by a caller affect this element.
                return m_events;
            }
        }

        /**
         * Gets the instance of CodecElement using the XmlNode supplied
         **/
        public static CodecElement GetInstance(
            XmlNode elmNode)
        {
            CodecElement codecElm = new CodecElement();

            try
            {
                // The name and value attributes are required and qact_info is optional. A missing
                // required attribute makes the whole element null.
                codecElm.m_name = elmNode.Attributes.GetNamedItem("name").Value;
                if (elmNode.Attributes.GetNamedItem("qact_info") != null)
                {
                    codecElm.m_qactinfo = elmNode.Attributes.GetNamedItem("qact_info").Value;
                }
                codecElm.m_value = ConverterUtils.ConvertStringToUI32(elmNode.Attributes.GetNamedItem("value").Value);

                codecElm.m_events.Clear();
                // This XPath union selects all four event layouts under the events child, in
                // document order, so the event list keeps the order of the XML.
                XmlNodeList nodes = elmNode.SelectNodes("./events/event | ./events/event_real | ./events/event_dropdown | ./events/event_integer");
                if (nodes != null && nodes.Count > 0)
                {
                    foreach (XmlNode node in nodes)
                    {
                        CodecEvent evtType = CodecEvent.GetInstance(node);
                        // Events that fail to parse are dropped; the rest of the element is kept.
                        if (evtType != null)
                        {
                            codecElm.m_events.Add(evtType);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // A failure at this level discards the element together with any events already
                // parsed.
                return null;
            }

            return codecElm;
        }

        /**
         * To String
         **/
        public override string ToString()
        {
            return m_name;
        }

        /**
         * Gets the Value of the Element
         **/
        public uint Value
        {
            get
            {
                return m_value;
            }
        }

        /**
         * Private members 
         **/
        private string m_name;
        private string m_qactinfo;
        private uint m_value;
        private List<CodecEvent> m_events = new List<CodecEvent>();
    }

    /**
     * Represents the Command Type in the Action of the Codec
     **/
    public class CodecCommandType
    {
        /**
         * Gets the Version
         **/
        public uint Version
        {
            get
            {
                return m_version;
            }
        }

        /**
         * Gets the Value of the Command Type
         **/
        public uint Value
        {
            get
            {
                return m_value;
            }
        }

        /**
         * Gets the Name
         **/
        public string CmdName
        {
            get
            {
                return m_name;
            }
        }

        /**
         * Gets the Command ID
         **/
        public CommandID CmdType
        {
            get
            {
                return m_cmdId;
            }
        }

        /**
         * Gets the List of Elements corresponding to this Command Type
         **/
        public List<CodecElement> Elements
        {
            get
            {
                // Returns the live list of elements that parsed without error.
                return m_elmList;
            }
        }

        /**
         * Constructor
         **/
        private CodecCommandType()
        {

        }

        /**
         * To string
         **/
        public override string ToString()
        {
            return m_name;
        }

        /**
         * Gets an instance of the CodecCommandType using Xml Node
         **/
        public static CodecCommandType GetInstance(
            XmlNode cmdTypeNode)
        {
            // A null node gives a null result without throwing.
            if (cmdTypeNode == null)
            {
                return null;
            }
            CodecCommandType cmdType = new CodecCommandType();

            try
            {
                cmdType.m_elmList.Clear();
                // The version, name and value attributes are all required; a missing one makes the
                // result null.
                cmdType.m_version = ConverterUtils.ConvertStringToUI32(cmdTypeNode.Attributes.GetNamedItem("version").Value);
                cmdType.m_name = cmdTypeNode.Attributes.GetNamedItem("name").Value;
                cmdType.m_value = ConverterUtils.ConvertStringToUI32(cmdTypeNode.Attributes.GetNamedItem("value").Value);

                // The CommandID comes from the name text. For example, "Delay" gives
                // CommandID.DELAY. Any other name leaves m_cmdId at the default value of
                // CommandID.
                switch (cmdType.m_name)
                {
                    case "Event":
                        cmdType.m_cmdId = CommandID.EVENT;
                        break;
                    case "End Of Enable":
                        cmdType.m_cmdId = CommandID.END_OF_ENABLE;
                        break;
                    case "End Of Disable":
                        cmdType.m_cmdId = CommandID.END_OF_DISABLE;
                        break;
                    case "Delay":
                        cmdType.m_cmdId = CommandID.DELAY;
                        break;
                }

                // Selects each element child of this node's elements child.
                XmlNodeList nodes = cmdTypeNode.SelectNodes("./elements/element");
                if (nodes != null || nodes.Count > 0)
                {
                    foreach (XmlNode node in nodes)
                    {
                        CodecElement codecElm = CodecElement.GetInstance(node);
                        // Elements that fail to parse are skipped, so the list holds only the ones
                        // that parsed.
                        if (codecElm != null)
                        {
                            cmdType.m_elmList.Add(codecElm);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // A failure here discards the whole command type, including any elements already
                // added.
                return null;
            }

            return cmdType;
        }

        /**
         * Private members 
         **/
        private uint m_version;
        private uint m_value;
        private string m_name;
        private CommandID m_cmdId;
        private List<CodecElement> m_elmList = new List<CodecElement>();
    }
}
