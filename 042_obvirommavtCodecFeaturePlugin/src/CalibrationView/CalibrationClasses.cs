using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using static obviro.mm.avt.UtilityLib.Common;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System.Xml.Linq;

namespace obviro.mm.avt.CodecFeaturePlugin.CalibrationView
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
            // Built empty so that every field is set from the XML below. Any missing attribute or
            // unparsable value throws, and the whole parameter is rejected.
            CodecParameter codecParam = new CodecParameter();

            try
            {
                codecParam.m_name = prmNode.Attributes.GetNamedItem("name").Value;
                codecParam.m_value = ConverterUtils.ConvertStringToUI32(prmNode.Attributes.GetNamedItem("value").Value);
            }
            catch(Exception)
            {
                // Returns null and never throws. Callers are expected to skip null results, so one
                // bad parameter node drops only that parameter.
                return null;
            }

            return codecParam;
        }

        /**
         * To String
         **/
        public override string ToString()
        {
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
                return m_paramList;
            }
        }

        /**
         * Gets an instance of the event from an Xml Node
         **/
        public static CodecEvent GetInstance(
            XmlNode evtNode)
        {
            CodecEvent codecEvt = new CodecEvent();

            try
            {
                // Four node shapes are accepted. A plain "event" carries its parameter type as an
                // attribute, while the typed forms imply it from the node name.
                if (evtNode.Name == "event")
                {
                    codecEvt.m_name = evtNode.Attributes.GetNamedItem("name").Value;
                    codecEvt.m_qactinfo = evtNode.Attributes.GetNamedItem("qact_info").Value;
                    codecEvt.m_value = ConverterUtils.ConvertStringToUI32(evtNode.Attributes.GetNamedItem("value").Value);
                    string paramType = evtNode.Attributes.GetNamedItem("parameter_type").Value;
                    // An unknown parameter_type string leaves m_paramType at its enum default. The
                    // min and max then fall back to the full Int32 range below.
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

                    if (codecEvt.m_paramType == ParameterType.INPUT)
                    {
                        // For an "event" node of type input, min and max are mandatory. If either
                        // is missing the lookup throws, and the whole event is dropped as null.
                        codecEvt.m_min = ConverterUtils.ConvertStringToI32(evtNode.Attributes.GetNamedItem("min").Value);
                        codecEvt.m_max = ConverterUtils.ConvertStringToI32(evtNode.Attributes.GetNamedItem("max").Value);
                    }
                    else
                    {
                        // Non-input events get the widest range, so range checks against Min and
                        // Max never reject a value.
                        codecEvt.m_min = Int32.MinValue;
                        codecEvt.m_max = Int32.MaxValue;
                    }

                    if (codecEvt.m_paramType == ParameterType.DROPDOWN)
                    {
                        // Only dropdown events read child parameters. Unreadable parameter nodes
                        // are skipped rather than failing the event.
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
                }
                else if (evtNode.Name == "event_dropdown")
                {
                    codecEvt.m_name = evtNode.Attributes.GetNamedItem("name").Value;
                    // Here qact_info is optional, unlike the plain "event" form, where its absence
                    // makes the event null.
                    if (evtNode.Attributes.GetNamedItem("qact_info") != null)
                    {
                        codecEvt.m_qactinfo = evtNode.Attributes.GetNamedItem("qact_info").Value;
                    }
                    codecEvt.m_value = ConverterUtils.ConvertStringToUI32(evtNode.Attributes.GetNamedItem("value").Value);
                    codecEvt.m_min = int.MinValue;
                    codecEvt.m_max = int.MaxValue;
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
                    // Min and max are optional here. When an attribute is absent, the field keeps
                    // its default of 0, not the full Int32 range.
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
                    // q_factor is mandatory for real events. Its value is the number of fractional
                    // bits used by GetInfoFromActionEntry: with q_factor 8, a raw 512 reads as
                    // 2.0.
                    codecEvt.m_qfactor = ConverterUtils.ConvertStringToUI32(evtNode.Attributes.GetNamedItem("q_factor").Value);
                }
            }
            catch (Exception)
            {
                // Any exception while reading an event node yields null, and
                // CodecElement.GetInstance then leaves that event out of its list.
                return null;
            }

            // A node whose name matches none of the four forms still returns an event with every
            // field unset, not null.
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
                codecElm.m_name = elmNode.Attributes.GetNamedItem("name").Value;
                if (elmNode.Attributes.GetNamedItem("qact_info") != null)
                {
                    codecElm.m_qactinfo = elmNode.Attributes.GetNamedItem("qact_info").Value;
                }
                codecElm.m_value = ConverterUtils.ConvertStringToUI32(elmNode.Attributes.GetNamedItem("value").Value);

                codecElm.m_events.Clear();
                // The union selects all four event node forms in document order, so event lookup
                // by value finds the first match in that order.
                XmlNodeList nodes = elmNode.SelectNodes("./events/event | ./events/event_real | ./events/event_dropdown | ./events/event_integer");
                if (nodes != null && nodes.Count > 0)
                {
                    foreach (XmlNode node in nodes)
                    {
                        CodecEvent evtType = CodecEvent.GetInstance(node);
                        if (evtType != null)
                        {
                            codecElm.m_events.Add(evtType);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // A missing name or value attribute rejects the whole element, together with any
                // events already parsed.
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
            // A null node returns null without throwing. Other failures below are also turned into
            // null.
            if (cmdTypeNode == null)
            {
                return null;
            }
            CodecCommandType cmdType = new CodecCommandType();

            try
            {
                cmdType.m_elmList.Clear();
                cmdType.m_version = ConverterUtils.ConvertStringToUI32(cmdTypeNode.Attributes.GetNamedItem("version").Value);
                cmdType.m_name = cmdTypeNode.Attributes.GetNamedItem("name").Value;
                cmdType.m_value = ConverterUtils.ConvertStringToUI32(cmdTypeNode.Attributes.GetNamedItem("value").Value);

                // Only these four exact names map to a CommandID. Any other name leaves the enum
                // default.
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

                XmlNodeList nodes = cmdTypeNode.SelectNodes("./elements/element");
                // Events, elements and parameters within a command are kept in XML order. Lookups
                // take the first entry whose value matches.
                if (nodes != null || nodes.Count > 0)
                {
                    foreach (XmlNode node in nodes)
                    {
                        CodecElement codecElm = CodecElement.GetInstance(node);
                        if (codecElm != null)
                        {
                            cmdType.m_elmList.Add(codecElm);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // One bad element is skipped inside CodecElement.GetInstance. A bad command
                // attribute instead rejects the whole command.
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

    /**
     * Represents the Codec Meta Info holder
     **/
    public class CodecMetaInfo
    {
        /**
         * Constructor
         **/
        protected CodecMetaInfo()
        {
        }

        /**
         * Gets the Command Types containing info like Events, Delay, End Of Enable etc.
         **/
        public List<CodecCommandType> Commands
        {
            get
            {
                return m_commandTypes;
            }
        }

        /**
         * Gets the Sources supported
         **/
        public Dictionary<string, uint> Sources
        {
            get
            {
                return m_sources;
            }
        }

        /**
         * Gets the Sinks supported
         **/
        public Dictionary<string, uint> Sinks
        {
            get
            {
                return m_sinks;
            }
        }

        /**
         * Gets the Connection Types
         **/
        public Dictionary<string, uint> ConnectionType
        {
            get
            {
                return m_connection_types;
            }
        }

        /**
         * Initializes the Meta Info using the Xml Node
         * Virtual function meant to be overriden by derived class
         **/ 
        protected virtual void Initialize(
            XmlNode cdcNode)
        {
        }

        /**
         * Gets the Info from the Action Entry
         **/
        public ActionEntryInfo GetInfoFromActionEntry(
            ActionCdc action)
        {
            // Decodes a 32-bit action type in three fields: the top 4 bits select the command, the
            // next 12 bits the element, and the low 16 bits the event. For example, 0x10020003
            // compares 0x10000000 against command values, 0x00020000 against element values and
            // 0x0003 against event values.
            ActionEntryInfo actionEntryInfo = new ActionEntryInfo();
            
            actionEntryInfo.Action = action;

            uint cmdMask = (uint)(0xF0000000);
            foreach (var cmdType in this.Commands)
            {
                // Command, element and event values in the XML must therefore already sit in their
                // own bit positions, not be stored as plain small numbers.
                if ((cmdMask & (uint)action.ActionType) == cmdType.Value)
                {
                    actionEntryInfo.Command = cmdType;
                    break;
                }
            }

            // Each level is looked up only when the level above was found. Any unmatched level
            // leaves that and all lower properties null.
            if (actionEntryInfo.Command != null)
            {
                uint elmMask = (uint)(0x0FFF0000);
                foreach (var elementInfo in actionEntryInfo.Command.Elements)
                {
                    if ((elmMask & (uint)action.ActionType) == elementInfo.Value)
                    {
                        actionEntryInfo.Element = elementInfo;
                        break;
                    }
                }
            }

            if (actionEntryInfo.Element != null)
            {
                uint evtMask = (uint)(0x0000FFFF);
                foreach (var eventInfo in actionEntryInfo.Element.Events)
                {
                    if ((evtMask & (uint)action.ActionType) == eventInfo.Value)
                    {
                        actionEntryInfo.Event = eventInfo;
                        break;
                    }
                }
            }

            if (actionEntryInfo.Event != null)
            {
                if (actionEntryInfo.Event.Paramtype == ParameterType.DROPDOWN)
                {
                    foreach (var parameterInfo in actionEntryInfo.Event.Parameters)
                    {
                        // A dropdown value that matches no listed parameter leaves Parameter null.
                        if (parameterInfo.Value == action.ActionValue)
                        {
                            actionEntryInfo.Parameter = parameterInfo;
                            break;
                        }
                    }
                }
                else if (actionEntryInfo.Event.Paramtype == ParameterType.INPUT)
                {
                    if (actionEntryInfo.Event.Qfactor != 0)
                    {
                        // The raw value is read as a signed 32-bit number and scaled by 2^Qfactor.
                        // With Qfactor 15, 0xFFFF8000 gives -1.0. The uint stored in the parameter
                        // is a truncated cast of that double.
                        int iValue = (int)action.ActionValue;
                        double dValue = Convert.ToDouble(iValue) / Math.Pow(2, actionEntryInfo.Event.Qfactor);
                        actionEntryInfo.Parameter = new CodecParameter(dValue.ToString(), (uint)dValue);
                    }
                    else
                    {
                        // With no Q factor, the value is shown as eight hex digits, for example
                        // 0x0000000A.
                        actionEntryInfo.Parameter = new CodecParameter("0x" + action.ActionValue.ToString("X8"), action.ActionValue);
                    }
                }
            }

            // Delay commands always show the raw hex value. This replaces any parameter chosen
            // above.
            if(actionEntryInfo.Command != null && actionEntryInfo.Command.CmdType == CommandID.DELAY)
            {
                actionEntryInfo.Parameter = new CodecParameter("0x" + action.ActionValue.ToString("X8"), action.ActionValue);
            }

            return actionEntryInfo;
        }

        /**
         * Parses the action list from the Data View payload.
         **/ 
        public virtual void ParseCodecProfilePayload(
            XmlNode dataViewNode,
            Dictionary<uint, XmlNode> interfaceIdToDefMap,
            out List<ActionCdc> actionsList)
        {
            actionsList = new List<ActionCdc>();

            // Every interface in the map must have an INTERFACE node with a codec_profile sequence
            // in the data view. Otherwise the SelectSingleNode result is null and this throws.
            foreach (var iId in interfaceIdToDefMap.Keys)
            {
                string iPath = ConverterUtils.GetXmlPath("INTERFACE", "I_id", ConverterUtils.ConvertIDUInt32ToStr(iId));
                XmlNode iDefDataViewNode = dataViewNode.SelectSingleNode(iPath);
                string eSeqPath = ConverterUtils.GetXmlPath("CONFIG_ELEMENT_SEQUENCE", "name", "codec_profile");
                XmlNode codecProfileNode = iDefDataViewNode.SelectSingleNode(eSeqPath);

                foreach (XmlNode childNode in codecProfileNode.ChildNodes)
                {
                    // Each STRUCT holds one action. Sub-entries it lacks leave actionType or
                    // actionValue at 0, and unknown names are ignored.
                    if (childNode.Name == "STRUCT")
                    {
                        UInt32 actionType = 0;
                        UInt32 actionValue = 0;
                        string rValue = "";
                        foreach (XmlNode subNode in childNode.ChildNodes)
                        {
                            // Every child is cast to XmlElement, so a comment or text node under a
                            // STRUCT makes this throw.
                            switch (((XmlElement)subNode).GetAttribute("name"))
                            {
                                case "ActionType":
                                    rValue = ((XmlElement)subNode).GetAttribute("value");
                                    actionType = ConverterUtils.ConvertStringToUI32(rValue);
                                    break;
                                case "Action":
                                    rValue = ((XmlElement)subNode).GetAttribute("value");
                                    actionValue = ConverterUtils.ConvertStringToUI32(rValue);
                                    break;
                            }
                        }
                        actionsList.Add(new ActionCdc(actionType, actionValue));
                    }
                }
            }
        }

        /**
         * Parses the action list from the Payload.
         **/ 
        public virtual void ParseCodecProfilePayload(
            IList<IParamDefinition> paramDefinitions,
            Dictionary<uint, byte[]> interfaceIdToPayloadMap, 
            out List<ActionCdc> actionsList)
        {
            actionsList = new List<ActionCdc>();

            List<byte> totalPayload = new List<byte>();
            int totalOffset = 0;
            byte[] elementPayload = null;
            foreach (var paramDefination in paramDefinitions)
            {
                // The bytes of the parameter's elements that come before the codec_profile struct
                // array are generated and summed. Their total length is the offset where the
                // action list starts in the stored payload.
                if (paramDefination.ParamId == 78456u)
                {
                    foreach (var element in paramDefination.ElementsList)
                    {
                        try
                        {
                            // An element that is not an IStructArray throws on the cast. The empty
                            // catch lets such elements fall through and still add their bytes.
                            var structElement = (IStructArray)element;
                            if (structElement.Name == "codec_profile")
                            {
                                break;
                            }
                        }
                        catch{
                        }
                        element.GeneratePayload(ref elementPayload);
                        totalPayload.AddRange(elementPayload);
                    }
                }
            }

            totalOffset = totalPayload.Count;
            // The payload map must contain this same ID, or the indexer throws
            // KeyNotFoundException.
            var codecPayload = interfaceIdToPayloadMap[78456u];
            // A payload holding no bytes beyond the fixed part yields an empty action list.
            if (totalOffset >= codecPayload.Length)
            {
                return;
            }

            // The rest of the payload is read as 8-byte pairs of type then value, in the byte
            // order of BitConverter on this machine. A leftover that is not a multiple of 8 makes
            // ToUInt32 throw.
            var subCodecPayloadBytes = (new List<byte>(codecPayload)).GetRange(totalOffset, codecPayload.Length - totalOffset);

            int i = 0;
            while(i < subCodecPayloadBytes.Count)
            {
                UInt32 actionType = BitConverter.ToUInt32(subCodecPayloadBytes.ToArray(), i);
                i += 4;
                UInt32 actionValue = BitConverter.ToUInt32(subCodecPayloadBytes.ToArray(), i);
                i += 4;
                actionsList.Add(new ActionCdc(actionType, actionValue));
            }
        }

        /**
         * Generates the PID/Payload Map 
         **/ 
        public virtual Dictionary<uint, byte[]> GeneratePIDPayloadMap(
            Utils utilsInstance,
            XmlNode dataViewNode,
            Dictionary<uint, XmlNode> interfaceIdToDefMap,
            List<ActionCdc> actionsList)
        {
            Dictionary<uint, byte[]> retValue = new Dictionary<uint, byte[]>();

            foreach (var iId in interfaceIdToDefMap.Keys)
            {
                string iPath = ConverterUtils.GetXmlPath("INTERFACE", "I_id", ConverterUtils.ConvertIDUInt32ToStr(iId));
                XmlNode iDefDataViewNode = dataViewNode.SelectSingleNode(iPath);
                string eSeqPath = ConverterUtils.GetXmlPath("CONFIG_ELEMENT_SEQUENCE", "name", "codec_profile");
                XmlNode eSeqDataViewNode = iDefDataViewNode.SelectSingleNode(eSeqPath);
                string numOfProfilePath = ConverterUtils.GetXmlPath("CONFIG_ELEMENT", "name", "num_of_profiles");
                XmlNode numOfProfileNode = iDefDataViewNode.SelectSingleNode(numOfProfilePath);
                ((XmlElement)numOfProfileNode).SetAttribute("value", actionsList.Count.ToString());

                var payloadList = new List<byte>();

                foreach (var action in actionsList)
                {
                    // Each action is written as its type and then its value, 4 bytes each,
                    // mirroring the layout that ParseCodecProfilePayload reads.
                    payloadList.AddRange(BitConverter.GetBytes(action.ActionType));
                    payloadList.AddRange(BitConverter.GetBytes(action.ActionValue));
                }

                var payloadArray = payloadList.ToArray();

                XmlDocument tempDoc = new XmlDocument();
                // A detached copy is used, so removing the last child does not change the live
                // data view.
                tempDoc.LoadXml(iDefDataViewNode.OuterXml);
                XmlNode docNode = tempDoc.FirstChild;
                // The last child of the copy is removed before serializing, and the action bytes
                // built above are appended after the result. This is so that the profile bytes are
                // written only once.
                docNode.RemoveChild(docNode.LastChild);
                byte[] calBin = XmlParser.CollectBinPayloadForOnePID(utilsInstance, docNode, true);

                var calBinList = (new List<byte>(calBin)); 
                calBinList.AddRange(payloadArray);

                calBin = calBinList.ToArray();

                retValue.Add(iId, calBin);
            }

            return retValue;
        }

        /**
         * Gets the Action value based on Command Type, Element and Event
         **/ 
        public UInt32 GetActionValue(
            ActionEntryInfo actionEntryInfo)
        {
            // Starts from 0 and fills the command, element and event fields in turn. Each value
            // must already be shifted to its field, and a missing part leaves its field at zero.
            UInt32 action = 0;
            if (actionEntryInfo.Command != null)
            {
                action = (uint)((action & 0x0FFFFFFF) | actionEntryInfo.Command.Value);
            }
            else
            {
                action &= 0x0FFFFFFF;
            }
            if (actionEntryInfo.Element != null)
            {
                // The 64-bit mask keeps every bit except bits 16 to 27, and the cast back to uint
                // drops the upper half. For example, 0x10000000 with element 0x00020000 gives
                // 0x10020000.
                action = (uint)((action & 0xFFFFFFFFF000FFFF) | actionEntryInfo.Element.Value);
            }
            else
            {
                action = (uint)(action & 0xFFFFFFFFF000FFFF);
            }
            if (actionEntryInfo.Event != null)
            {
                action = (uint)((action & 0xFFFFFFFFFFFF0000) | actionEntryInfo.Event.Value);
            }
            else
            {
                action = (uint)(action & 0xFFFFFFFFFFFF0000);
            }

            return action;
        }

        /**
         * Gets the Default Payload
         **/ 
        public virtual byte[] GetDefaultPayload()
        {
            return null;
        }

        /**
         * Private or Protected members
         **/
        protected List<CodecCommandType> m_commandTypes = new List<CodecCommandType>();

        protected Dictionary<string, uint> m_sources = new Dictionary<string, uint>();

        protected Dictionary<string, uint> m_sinks = new Dictionary<string, uint>();

        protected Dictionary<string, uint> m_connection_types = new Dictionary<string, uint>();

        private const uint MAX_SOURCES = 8;
    }

    /**
     * Represents the Action Entry Info
     **/
    public class ActionEntryInfo
    {
        /**
         * Constructor
         **/ 
        public ActionEntryInfo()
        {
            m_action = null;
            m_cmdType = null;
            m_elmType = null;
            m_evtType = null;
            m_paramType = null;
        }

        /**
         * Gets Or sets the Actions
         **/ 
        public ActionCdc Action
        {
            get
            {
                return m_action;
            }

            set
            {
                m_action = value;
            }
        }

        /**
         * Gets Or Sets the Command Type
         **/ 
        public CodecCommandType Command
        {
            get
            {
                return m_cmdType;
            }

            set
            {
                m_cmdType = value;
            }
        }

        /**
         * Gets Or Sets the Element
         **/ 
        public CodecElement Element
        {
            get
            {
                return m_elmType;
            }

            set
            {
                m_elmType = value;
            }
        }

        /**
         * Gets Or Sets the Event
         **/ 
        public CodecEvent Event
        {
            get
            {
                return m_evtType;
            }

            set
            {
                m_evtType = value;
            }
        }

        /**
         * Gets Or Sets the Parameter
         **/ 
        public CodecParameter Parameter
        {
            get
            {
                return m_paramType;
            }

            set
            {
                m_paramType = value;
            }
        }

        /**
         * Private members 
         **/
        private CodecCommandType m_cmdType;
        private CodecElement m_elmType;
        private CodecEvent m_evtType;
        private CodecParameter m_paramType;
        private ActionCdc m_action;
    }
}
