/*
 * Decodes and encodes codec profile actions for a calibration view. Each action is a pair of
 * 32-bit words: an action type and an action value that carries the parameter. In the action type,
 * the top nibble selects a command, the next 12 bits select an element and the low 16 bits select
 * an event. CodecMetaInfo holds the command/element/event tree and the source, sink and
 * connection-type maps, which a derived class fills through Initialize. Actions are read from a
 * data view XML or a raw payload, resolved into ActionEntryInfo records against that tree, and
 * written back as eight bytes per action appended to each interface's payload.
 */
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
            // Maps a source name to its numeric id; empty unless a derived class adds entries.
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
            // Maps a sink name to its numeric id; empty unless a derived class adds entries.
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
            // Maps a connection type name to its numeric id; empty unless a derived class adds
            // entries.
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
            // Each lookup stage runs only if the previous one matched, so the result can stop at
            // Command, Element or Event with the later parts left null.
            ActionEntryInfo actionEntryInfo = new ActionEntryInfo();
            
            actionEntryInfo.Action = action;

            // The command is chosen by the top nibble alone. For example, action type 0x21230005
            // masks to 0x20000000, which must equal a command's Value exactly.
            uint cmdMask = (uint)(0xF0000000);
            foreach (var cmdType in this.Commands)
            {
                if ((cmdMask & (uint)action.ActionType) == cmdType.Value)
                {
                    actionEntryInfo.Command = cmdType;
                    break;
                }
            }

            if (actionEntryInfo.Command != null)
            {
                // Bits 16 to 27 select the element within the matched command. For 0x21230005 the
                // masked value is 0x01230000, so element values are stored already shifted into
                // that position.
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
                // The low 16 bits select the event within the matched element; 0x21230005 gives
                // 0x0005.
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
                // For dropdown events the raw action value must equal one of the listed parameter
                // values; if none matches, Parameter stays null.
                if (actionEntryInfo.Event.Paramtype == ParameterType.DROPDOWN)
                {
                    foreach (var parameterInfo in actionEntryInfo.Event.Parameters)
                    {
                        if (parameterInfo.Value == action.ActionValue)
                        {
                            actionEntryInfo.Parameter = parameterInfo;
                            break;
                        }
                    }
                }
                else if (actionEntryInfo.Event.Paramtype == ParameterType.INPUT)
                {
                    // Q-format input: the value is read as a signed integer and divided by
                    // 2^Qfactor. For example, 0x00000180 (384) with Qfactor 8 gives 1.5, so the
                    // text is "1.5" and the stored value is (uint)1.5 = 1. A negative value such
                    // as 0xFFFFFF80 with Qfactor 7 gives -1.
                    if (actionEntryInfo.Event.Qfactor != 0)
                    {
                        int iValue = (int)action.ActionValue;
                        double dValue = Convert.ToDouble(iValue) / Math.Pow(2, actionEntryInfo.Event.Qfactor);
                        actionEntryInfo.Parameter = new CodecParameter(dValue.ToString(), (uint)dValue);
                    }
                    else
                    {
                        // With no Q factor, the value is shown as eight hex digits, e.g.
                        // 0x0000002A, and kept unchanged.
                        actionEntryInfo.Parameter = new CodecParameter("0x" + action.ActionValue.ToString("X8"), action.ActionValue);
                    }
                }
            }

            // Runs after the event handling, so a delay command always shows its raw value in hex,
            // replacing any parameter chosen above.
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
            // Actions from every interface in the map are added to one list, in the dictionary's
            // key order and then in the XML child order.
            actionsList = new List<ActionCdc>();

            foreach (var iId in interfaceIdToDefMap.Keys)
            {
                // Finds this interface's node by its I_id attribute, then the codec_profile
                // sequence inside it. A missing node makes the next SelectSingleNode call throw.
                string iPath = ConverterUtils.GetXmlPath("INTERFACE", "I_id", ConverterUtils.ConvertIDUInt32ToStr(iId));
                XmlNode iDefDataViewNode = dataViewNode.SelectSingleNode(iPath);
                string eSeqPath = ConverterUtils.GetXmlPath("CONFIG_ELEMENT_SEQUENCE", "name", "codec_profile");
                XmlNode codecProfileNode = iDefDataViewNode.SelectSingleNode(eSeqPath);

                foreach (XmlNode childNode in codecProfileNode.ChildNodes)
                {
                    // Only STRUCT children are actions; other child nodes in the sequence are
                    // ignored.
                    if (childNode.Name == "STRUCT")
                    {
                        // A field that is absent from the struct stays 0, so a struct with neither
                        // attribute still adds an action of (0, 0).
                        UInt32 actionType = 0;
                        UInt32 actionValue = 0;
                        string rValue = "";
                        foreach (XmlNode subNode in childNode.ChildNodes)
                        {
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
            // The action entries sit after all fixed parameter elements in the payload for
            // parameter id 78456. Their start offset is found by regenerating the payload of every
            // element that comes before the codec_profile struct array and counting its bytes.
            actionsList = new List<ActionCdc>();

            List<byte> totalPayload = new List<byte>();
            int totalOffset = 0;
            byte[] elementPayload = null;
            foreach (var paramDefination in paramDefinitions)
            {
                if (paramDefination.ParamId == 78456u)
                {
                    foreach (var element in paramDefination.ElementsList)
                    {
                        try
                        {
                            // The cast throws for elements that are not IStructArray. The empty
                            // catch lets those elements fall through and be counted like any other
                            // non-profile element.
                            var structElement = (IStructArray)element;
                            if (structElement.Name == "codec_profile")
                            {
                                break;
                            }
                        }
                        catch{
                        }
                        // Reaching this line means the element is not codec_profile, so its bytes
                        // add to the offset; the loop stops at codec_profile without counting it.
                        element.GeneratePayload(ref elementPayload);
                        totalPayload.AddRange(elementPayload);
                    }
                }
            }

            totalOffset = totalPayload.Count;
            // The raw payload must be stored under key 78456, or the indexer throws
            // KeyNotFoundException.
            var codecPayload = interfaceIdToPayloadMap[78456u];
            // If the fixed elements already use the whole payload, no actions are present and the
            // list stays empty.
            if (totalOffset >= codecPayload.Length)
            {
                return;
            }

            var subCodecPayloadBytes = (new List<byte>(codecPayload)).GetRange(totalOffset, codecPayload.Length - totalOffset);

            // Reads eight bytes per action, type then value, each in the platform's byte order.
            // For example, 16 trailing bytes give two actions.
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
            // Produces one payload per interface id, all carrying the same action list.
            Dictionary<uint, byte[]> retValue = new Dictionary<uint, byte[]>();

            foreach (var iId in interfaceIdToDefMap.Keys)
            {
                string iPath = ConverterUtils.GetXmlPath("INTERFACE", "I_id", ConverterUtils.ConvertIDUInt32ToStr(iId));
                XmlNode iDefDataViewNode = dataViewNode.SelectSingleNode(iPath);
                string eSeqPath = ConverterUtils.GetXmlPath("CONFIG_ELEMENT_SEQUENCE", "name", "codec_profile");
                XmlNode eSeqDataViewNode = iDefDataViewNode.SelectSingleNode(eSeqPath);
                string numOfProfilePath = ConverterUtils.GetXmlPath("CONFIG_ELEMENT", "name", "num_of_profiles");
                // The profile count is written into the live data view node before it is copied
                // below, so both the caller's XML and the generated binary carry
                // actionsList.Count.
                XmlNode numOfProfileNode = iDefDataViewNode.SelectSingleNode(numOfProfilePath);
                ((XmlElement)numOfProfileNode).SetAttribute("value", actionsList.Count.ToString());

                var payloadList = new List<byte>();

                // Each action is laid out the way ParseCodecProfilePayload reads it back: the four
                // type bytes, then the four value bytes.
                foreach (var action in actionsList)
                {
                    payloadList.AddRange(BitConverter.GetBytes(action.ActionType));
                    payloadList.AddRange(BitConverter.GetBytes(action.ActionValue));
                }

                var payloadArray = payloadList.ToArray();

                // Working on a copy keeps the child removal below from altering the caller's data
                // view.
                XmlDocument tempDoc = new XmlDocument();
                tempDoc.LoadXml(iDefDataViewNode.OuterXml);
                XmlNode docNode = tempDoc.FirstChild;
                // The last child of the copied interface node is dropped before the XML is turned
                // into bytes; the action bytes are appended in its place afterwards.
                docNode.RemoveChild(docNode.LastChild);
                byte[] calBin = XmlParser.CollectBinPayloadForOnePID(utilsInstance, docNode, true);

                var calBinList = (new List<byte>(calBin)); 
                // Actions go at the end, so the binary is the fixed-element bytes followed by 8 ×
                // actions bytes.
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
            // Rebuilds an action type from its parts: the command sets bits 28 to 31, the element
            // sets bits 16 to 27 and the event sets bits 0 to 15. A null part leaves its field at
            // 0.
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
                // The 64-bit mask truncates to 0xF000FFFF when cast to uint. This clears the
                // element field and keeps the command and event bits; the event mask likewise
                // becomes 0xFFFF0000.
                action = (uint)((action & 0xFFFFFFFFF000FFFF) | actionEntryInfo.Element.Value);
            }
            else
            {
                action = (uint)(action & 0xFFFFFFFFF000FFFF);
            }
            if (actionEntryInfo.Event != null)
            {
                // For command 0x20000000, element 0x01230000 and event 0x0005, the result is
                // 0x21230005, the same value GetInfoFromActionEntry splits apart.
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
            // The base class has no default payload and returns null; derived classes may return
            // one.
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
            // Every part starts null, so callers must check each one before use;
            // GetInfoFromActionEntry fills only the parts that matched.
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
