/*
 * Converts between packed codec action words and their decoded command, element, event and
 * parameter meaning, and reads or rewrites the binary payloads that carry lists of actions. An
 * action type packs the command in its top 4 bits, the element in the next 12 and the event in the
 * low 16. GetInfoFromActionEntry splits a type against the Commands tree, and GetActionValue packs
 * it back. One payload form has a 120-byte header of six uints and three 8-entry uint arrays,
 * followed by 8-byte type/value pairs; ParsePayLoad and ParsePayload read it and the
 * GeneratePayload overloads rebuild it. A second form, stored under CODEC_PROFILE_PID in a
 * per-parameter map, takes its header length from parameter definitions through
 * GetCodecProfileLayout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using static obviro.mm.avt.UtilityLib.Common;

namespace obviro.mm.avt.CodecPlugin.PathDesigner
{
    public class CodecMetaInfo
    {
        /// <summary>
        /// Root of the lookup tree walked by GetInfoFromActionEntry: each command lists its
        /// Elements, each element its Events, and each event its Parameters.
        /// </summary>
        protected List<CodecCommandType> m_commandTypes = new List<CodecCommandType>();
        /// <summary>
        /// Entry count of each of the three header arrays (sources, sinks, connections), each entry
        /// a 4-byte uint, so the arrays take 96 bytes after the 24-byte fixed header.
        /// </summary>
        private const uint MAX_SOURCES = 8;
        protected Dictionary<string, uint> m_sources = new Dictionary<string, uint>();

        protected Dictionary<string, uint> m_sinks = new Dictionary<string, uint>();
        protected Dictionary<string, uint> m_connection_types = new Dictionary<string, uint>();


        public List<CodecCommandType> Commands
        {
            get
            {
                return m_commandTypes;
            }
        }

        public Dictionary<string, uint> Sources
        {
            get
            {
                return m_sources;
            }
        }

        public Dictionary<string, uint> Sinks
        {
            get
            {
                return m_sinks;
            }
        }

        public Dictionary<string, uint> ConnectionType
        {
           get
            {
                return m_connection_types;
            }
        }

        /// <summary>
        /// Protected, so instances come only from derived types; Commands starts empty and
        /// Initialize does nothing in this class.
        /// </summary>
        protected CodecMetaInfo()
        {

        }
        protected virtual void Initialize(XmlNode cdcNode)
        {
        }

        /// <summary>
        /// Decodes action.ActionType one level at a time. The command is found first, then an
        /// element is searched only among that command's Elements, then an event only among that
        /// element's Events, so a miss at any level leaves the later levels null. Example:
        /// 0x10020003 matches a command of value 0x10000000, an element of 0x00020000 and an event
        /// of 0x0003. At each level the first matching entry wins.
        /// </summary>
        public ActionEntryInfo GetInfoFromActionEntry(ActionCdc action)
        {
            ActionEntryInfo ActionInfo = new ActionEntryInfo();

            ActionInfo.Action = action;

            foreach (CodecCommandType cmdType in Commands)
            {
                uint cmdMask = 0xF0000000;

                if ((cmdMask & action.ActionType) == cmdType.Value)
                {
                    ActionInfo.Command = cmdType;
                    break;
                }
            }

            if (ActionInfo.Command != null)
            {
                foreach (CodecElement elmType in ActionInfo.Command.Elements)
                {
                    uint elmMask = 0x0FFF0000;

                    if ((elmMask & action.ActionType) == elmType.Value)
                    {
                        ActionInfo.Element = elmType;
                        break;
                    }
                }
            }

            if (ActionInfo.Element != null)
            {
                foreach (CodecEvent evtType in ActionInfo.Element.Events)
                {
                    uint evtMask = 0x0000FFFF;

                    if ((evtMask & action.ActionType) == evtType.Value)
                    {
                        ActionInfo.Event = evtType;
                        break;
                    }
                }
            }

            if (ActionInfo.Event != null)
            {
                // Dropdown events take the listed parameter whose Value equals ActionValue; with
                // no match, Parameter stays null.
                if (ActionInfo.Event.Paramtype == ParameterType.DROPDOWN)
                {
                    foreach (CodecParameter prmElem in ActionInfo.Event.Parameters)
                    {
                        if (prmElem.Value == action.ActionValue)
                        {
                            ActionInfo.Parameter = prmElem;
                            break;
                        }
                    }
                }
                else if (ActionInfo.Event.Paramtype == ParameterType.INPUT)
                {
                    // With a non-zero Qfactor the input value is fixed-point: the raw word is read
                    // as signed and divided by 2^Qfactor. Example: 0x00000180 (384) with Qfactor 8
                    // gives 1.5, stored with text "1.5" and value 1 after the cast truncates.
                    if (ActionInfo.Event.Qfactor != 0)
                    {
                        Int32 signedAction = (Int32)action.ActionValue;
                        double d;
                        d = Convert.ToDouble(signedAction) / (Math.Pow(2, ActionInfo.Event.Qfactor));
                        ActionInfo.Parameter = new CodecParameter(d.ToString(), (uint)d);
                    }

                    else
                    {
                        // Without a Q factor the raw value is shown as eight hex digits, e.g. 300
                        // becomes "0x0000012C".
                        ActionInfo.Parameter = new CodecParameter("0x" + action.ActionValue.ToString("X8"), action.ActionValue);
                    }
                }

            }
            // A DELAY command always gets the raw hex form. This replaces whatever the event step
            // chose, and it applies even when no element or event matched.
            if (ActionInfo.Command != null && ActionInfo.Command.CmdType == CommandID.DELAY)
            {
                ActionInfo.Parameter = new CodecParameter("0x" + action.ActionValue.ToString("X8"), action.ActionValue);
            }

            return ActionInfo;
        }

        /// <summary>
        /// Reads the 120-byte header into the out values, then treats everything after it as action
        /// pairs. The second header word and actionCount are read only to move the reader forward.
        /// The number of actions comes from the byte count alone.
        /// </summary>
        public virtual void ParsePayLoad(byte[] payload, out uint profileId, out ChannelInfo numberOfPaths,
                                                         out DirectionInfo direction,
                                                         out uint[] sourceValuesArray, out uint[] sinkValuesArray,
                                                         out uint[] connnectionValuesArray, out List<ActionCdc> actionsList)
        {
            MemoryStream memoryStream = new MemoryStream(payload);
            BinaryReader payloadBinaryReader = new BinaryReader(memoryStream);
            List<byte> totalBytes = new List<byte>();

            uint size = payloadBinaryReader.ReadUInt32();
            uint recvCnt = payloadBinaryReader.ReadUInt32();
            profileId = payloadBinaryReader.ReadUInt32();
            numberOfPaths = (ChannelInfo)payloadBinaryReader.ReadUInt32();
            direction = (DirectionInfo)payloadBinaryReader.ReadInt32();
            uint actionCount = payloadBinaryReader.ReadUInt32();

            sourceValuesArray = new uint[MAX_SOURCES];

            for (int sourceValue = 0; sourceValue < MAX_SOURCES; sourceValue++)
            {
                sourceValuesArray[sourceValue] = payloadBinaryReader.ReadUInt32();
            }

            sinkValuesArray = new uint[MAX_SOURCES];
            for (int sinkValue = 0; sinkValue < MAX_SOURCES; sinkValue++)
            {
                sinkValuesArray[sinkValue] = payloadBinaryReader.ReadUInt32();
            }

            connnectionValuesArray = new uint[MAX_SOURCES];
            for (int connValue = 0; connValue < MAX_SOURCES; connValue++)
            {
                connnectionValuesArray[connValue] = payloadBinaryReader.ReadUInt32();
            }

            actionsList = new List<ActionCdc>();

            // The tail length is payload.Length minus the size word, so size is expected to equal
            // the header length. Example: a 136-byte payload with size 120 leaves 16 bytes, which
            // is two actions. A size larger than the payload gives a negative count, and ReadBytes
            // throws.
            totalBytes.AddRange(payloadBinaryReader.ReadBytes((int)(payload.Length - size)));

            // Each pass consumes one 8-byte type/value pair in BitConverter (machine) byte order.
            // A tail that is not a multiple of 8 makes BitConverter throw on the last partial
            // pair.
            for (int i = 0; i < totalBytes.Count;)
            {
                uint actionType = BitConverter.ToUInt32(totalBytes.ToArray(), i);
                i += 4;
                uint actionValue = BitConverter.ToUInt32(totalBytes.ToArray(), i);
                i += 4;
                actionsList.Add(new ActionCdc(actionType, actionValue));
            }

            payloadBinaryReader.Close();
            memoryStream.Close();
        }

        /// <summary>
        /// Uses the same layout and tail rule as ParsePayLoad but returns only the action list;
        /// every header field is read just to move past it.
        /// </summary>
        public virtual void ParsePayload(byte[] payload, out List<ActionCdc> actionsList)
        {
            MemoryStream memoryStream = new MemoryStream(payload);
            BinaryReader payloadBinaryReader = new BinaryReader(memoryStream);
            List<byte> totalBytes = new List<byte>(); 

             uint size = payloadBinaryReader.ReadUInt32();
             uint magicNumber = payloadBinaryReader.ReadUInt32();
             uint profileId = payloadBinaryReader.ReadUInt32();
             uint numberOfPaths = payloadBinaryReader.ReadUInt32();
             int direction = payloadBinaryReader.ReadInt32();
             uint actionCount = payloadBinaryReader.ReadUInt32();
             uint[] sourceValuesArray = new uint[MAX_SOURCES]; 

             for (int sourceValue = 0; sourceValue < MAX_SOURCES; sourceValue++)
             {
                 sourceValuesArray[sourceValue] = payloadBinaryReader.ReadUInt32();
             }

             uint[] sinkValuesArray = new uint[MAX_SOURCES];
             for (int sinkValue = 0; sinkValue < MAX_SOURCES; sinkValue++)
             {
                 sinkValuesArray[sinkValue] = payloadBinaryReader.ReadUInt32();
             }

             uint[] connnectionValuesArray = new uint[MAX_SOURCES];
             for (int connValue = 0; connValue < MAX_SOURCES; connValue++)
             {
                 connnectionValuesArray[connValue] = payloadBinaryReader.ReadUInt32();
             }

             actionsList = new List<ActionCdc>();
                    
            totalBytes.AddRange(payloadBinaryReader.ReadBytes((int)(payload.Length - size)));

            for (int i = 0; i < totalBytes.Count; )
            {
                uint actionType = BitConverter.ToUInt32(totalBytes.ToArray(), i);
                i += 4;
                uint actionValue = BitConverter.ToUInt32(totalBytes.ToArray(), i);
                i += 4;
                actionsList.Add(new ActionCdc(actionType, actionValue));
            }

            payloadBinaryReader.Close();
            memoryStream.Close();
        }

        /// <summary>
        /// Rebuilds a payload around a new action list. The header is copied word for word from
        /// payload except the action count, which becomes actionsList.Count, and the old action
        /// tail is dropped. Example: three actions give 120 + 24 = 144 bytes.
        /// </summary>
        public virtual byte[] GeneratePayload(byte[] payload, List<ActionCdc> actionsList)
        {
            List<byte> totalBytes = new List<byte>();

            MemoryStream memoryStream = new MemoryStream(payload);
            BinaryReader payloadBinaryReader = new BinaryReader(memoryStream);
            List<byte> totalBytesTobeWrittenBack = new List<byte>();
            
            uint size = payloadBinaryReader.ReadUInt32();
            // The size word is copied unchanged; this fits the parsers, since they size the tail
            // as payload.Length minus size.
            totalBytes.AddRange(BitConverter.GetBytes(size));

            uint magic = payloadBinaryReader.ReadUInt32();
            totalBytes.AddRange(BitConverter.GetBytes(magic));

            uint profileId = payloadBinaryReader.ReadUInt32();
            totalBytes.AddRange(BitConverter.GetBytes(profileId));

            uint configCnt = payloadBinaryReader.ReadUInt32();
            totalBytes.AddRange(BitConverter.GetBytes(configCnt));

            int direction = payloadBinaryReader.ReadInt32();
            totalBytes.AddRange(BitConverter.GetBytes(direction));

            uint orgActionCount = payloadBinaryReader.ReadUInt32();
            // actionsList.Count is an int, and GetBytes writes it as 4 bytes, the same width as
            // the uint it replaces.
            totalBytes.AddRange(BitConverter.GetBytes(actionsList.Count)); 

            for (int sourceValue = 0; sourceValue < MAX_SOURCES; sourceValue++)
            {
                uint data = payloadBinaryReader.ReadUInt32();
                totalBytes.AddRange(BitConverter.GetBytes(data));
            }
            for (int sourceValue = 0; sourceValue < MAX_SOURCES; sourceValue++)
            {
                uint data = payloadBinaryReader.ReadUInt32();
                totalBytes.AddRange(BitConverter.GetBytes(data));
            }
            for (int sourceValue = 0; sourceValue < MAX_SOURCES; sourceValue++)
            {
                uint data = payloadBinaryReader.ReadUInt32();
                totalBytes.AddRange(BitConverter.GetBytes(data));
            }

            for (int i = 0; i < actionsList.Count; i++)
            {
                totalBytes.AddRange(BitConverter.GetBytes(actionsList[i].ActionType));
                totalBytes.AddRange(BitConverter.GetBytes(actionsList[i].ActionValue));
            }
            payloadBinaryReader.Close();
            memoryStream.Close();
            return totalBytes.ToArray();
        }

        /// <summary>
        /// Replaces the profile id, channel count, direction and the three arrays with the
        /// arguments. It keeps the size word, the second word, the action count and the action tail
        /// from payload. Each replaced value is still read from payload, and then discarded, so the
        /// reader stays at the matching offset.
        /// </summary>
        public virtual byte[] GeneratePayload(byte[] payload, UInt32 profileId, ChannelInfo channelInfo, 
                                                               DirectionInfo directionInfo,
                                                               uint[] sourceValuesArray, uint[] sinkValuesArray, 
                                                               uint[] connnectionValuesArray)
        {
            List<byte> totalBytes = new List<byte>();

            MemoryStream memoryStream = new MemoryStream(payload);
            BinaryReader payloadBinaryReader = new BinaryReader(memoryStream);
            List<byte> totalBytesTobeWrittenBack = new List<byte>();

            uint size = payloadBinaryReader.ReadUInt32();
            totalBytes.AddRange(BitConverter.GetBytes(size));

            uint magic = payloadBinaryReader.ReadUInt32();
            totalBytes.AddRange(BitConverter.GetBytes(magic));

            uint localProfileId = payloadBinaryReader.ReadUInt32();
            totalBytes.AddRange(BitConverter.GetBytes(profileId));

            uint configCnt = payloadBinaryReader.ReadUInt32();
            totalBytes.AddRange(BitConverter.GetBytes((uint)channelInfo));

            int localDirectionInfo = payloadBinaryReader.ReadInt32();
            totalBytes.AddRange(BitConverter.GetBytes((uint)directionInfo));

            uint orgActionCount = payloadBinaryReader.ReadUInt32();
            totalBytes.AddRange(BitConverter.GetBytes(orgActionCount));

            // One uint is read per array entry, so each array must hold MAX_SOURCES entries for
            // the tail to be read from byte 120. An array of another length shifts both the read
            // position and the written header length.
            for (int sourceValue = 0; (sourceValue < sourceValuesArray.Length); sourceValue++)
            {
                uint data = payloadBinaryReader.ReadUInt32();
                totalBytes.AddRange(BitConverter.GetBytes(sourceValuesArray[sourceValue]));
            }
            for (int sinkValue = 0; (sinkValue < sinkValuesArray.Length); sinkValue++)
            {
                uint data = payloadBinaryReader.ReadUInt32();
                totalBytes.AddRange(BitConverter.GetBytes(sinkValuesArray[sinkValue]));
            }
            for (int connValue = 0; connValue < connnectionValuesArray.Length; connValue++)
            {
                uint data = payloadBinaryReader.ReadUInt32();
                totalBytes.AddRange(BitConverter.GetBytes(connnectionValuesArray[connValue]));
            }

            List<byte> actionListBytes = new List<byte>();
            // The old action tail is carried over pair by pair, using the same payload.Length
            // minus size rule as the parsers.
            actionListBytes.AddRange(payloadBinaryReader.ReadBytes((int)(payload.Length - size)));

            for (int i = 0; i < actionListBytes.Count; )
            {
                uint actionType = BitConverter.ToUInt32(actionListBytes.ToArray(), i);
                totalBytes.AddRange(BitConverter.GetBytes(actionType));
                i += 4;
                uint actionValue = BitConverter.ToUInt32(actionListBytes.ToArray(), i);
                totalBytes.AddRange(BitConverter.GetBytes(actionValue));
                i += 4;
            }
            payloadBinaryReader.Close();
            memoryStream.Close();
            return totalBytes.ToArray();
        }

        /// <summary>
        /// Copies payload and overwrites bytes 8 to 11, the third header word, with profileId. The
        /// payload must be at least 12 bytes long for the copy to fit.
        /// </summary>
        public virtual byte[] GeneratePayload(byte[] payload, UInt32 profileId)
        {
            byte[] generatedPayload = new byte[payload.Length];

            Array.Copy(payload, generatedPayload, generatedPayload.Length);

            byte[] profileIdBytes = BitConverter.GetBytes(profileId);
            Array.Copy(profileIdBytes, 0, generatedPayload, 8, 4);

            return generatedPayload;
        }

        /// <summary>
        /// Packs the decoded parts back into an action type, reversing the masks of
        /// GetInfoFromActionEntry. A null part leaves its bit field zero. Example: command
        /// 0x10000000, element 0x00020000 and event 0x0003 give 0x10020003.
        /// </summary>
        public uint GetActionValue(ActionEntryInfo actionEntryInfo)
        {
            uint actionValue = 0x00000000;

            if (actionEntryInfo.Command != null)
            {
                actionValue = (actionValue & 0x0FFFFFFF) | actionEntryInfo.Command.Value;
            }
            else
            {
                actionValue = actionValue & 0x0FFFFFFF;
            }

            if (actionEntryInfo.Element != null)
            {
                // The 64-bit mask clears bits 16 to 27, the element field, and the cast back to
                // uint drops the upper 32 bits that the mask carried.
                actionValue = (uint)((actionValue & 0xFFFFFFFFF000FFFF) | actionEntryInfo.Element.Value);
            }
            else
            {
                actionValue = (uint)(actionValue & 0xFFFFFFFFF000FFFF);
            }

            if (actionEntryInfo.Event != null)
            {
                // The same pattern for the low 16 bits: the field is cleared, then the event value
                // is ORed in.
                actionValue = (uint)((actionValue & 0xFFFFFFFFFFFF0000) | actionEntryInfo.Event.Value);
            }
            else
            {
                actionValue = (uint)((actionValue & 0xFFFFFFFFFFFF0000));
            }

            return actionValue;
        }

        /// <summary>
        /// Parameter that holds a codec profile: its fixed elements, then the codec_profile array
        /// of 8-byte action type/value pairs.
        /// </summary>
        private const uint CODEC_PROFILE_PID = 78456u;

        /// <summary>
        /// Parses the action list from the Payload. The fixed part is as long as the payload the
        /// definition's elements before codec_profile generate; the rest is read as type/value
        /// pairs in BitConverter byte order.
        /// </summary>
        public virtual void ParseCodecProfilePayload(
            IList<IParamDefinition> paramDefinitions,
            Dictionary<uint, byte[]> interfaceIdToPayloadMap,
            out List<ActionCdc> actionsList)
        {
            actionsList = new List<ActionCdc>();

            int totalOffset, numOfProfilesOffset, numOfProfilesSize;
            GetCodecProfileLayout(paramDefinitions, out totalOffset, out numOfProfilesOffset, out numOfProfilesSize);
            // The map must hold an entry for CODEC_PROFILE_PID, or the indexer throws
            // KeyNotFoundException.
            var codecPayload = interfaceIdToPayloadMap[CODEC_PROFILE_PID];
            // A payload no longer than the fixed part holds no actions and yields an empty list.
            if (totalOffset >= codecPayload.Length)
            {
                return;
            }

            int i = totalOffset;
            // Example: an 8-byte fixed part and a 24-byte payload give two pairs, read at offsets
            // 8 and 16. A trailing partial pair makes BitConverter throw.
            while (i < codecPayload.Length)
            {
                UInt32 actionType = BitConverter.ToUInt32(codecPayload, i);
                i += 4;
                UInt32 actionValue = BitConverter.ToUInt32(codecPayload, i);
                i += 4;
                actionsList.Add(new ActionCdc(actionType, actionValue));
            }
        }

        /// <summary>
        /// The reverse of ParseCodecProfilePayload: keeps the fixed part of the stored payload,
        /// with num_of_profiles set to the number of actions, and writes the actions after it.
        /// The other payloads of the map are passed on unchanged.
        /// </summary>
        public virtual Dictionary<uint, byte[]> GeneratePIDPayloadMap(
            IList<IParamDefinition> paramDefinitions,
            Dictionary<uint, byte[]> interfaceIdToPayloadMap,
            List<ActionCdc> actionsList)
        {
            // The map is copied, so the caller's dictionary keeps its old codec profile entry. The
            // other byte arrays are shared between both maps, not duplicated.
            Dictionary<uint, byte[]> retValue = new Dictionary<uint, byte[]>(interfaceIdToPayloadMap);
            int totalOffset, numOfProfilesOffset, numOfProfilesSize;
            GetCodecProfileLayout(paramDefinitions, out totalOffset, out numOfProfilesOffset, out numOfProfilesSize);

            byte[] fixedPart = new byte[totalOffset];
            // If the stored payload is shorter than the layout, the missing bytes of the fixed
            // part stay zero. The stored payload's old action pairs are not carried over.
            Array.Copy(interfaceIdToPayloadMap[CODEC_PROFILE_PID], fixedPart, Math.Min(totalOffset, interfaceIdToPayloadMap[CODEC_PROFILE_PID].Length));
            // Without a num_of_profiles element, the action count is written nowhere.
            if (numOfProfilesOffset >= 0)
            {
                byte[] count = BitConverter.GetBytes((uint)actionsList.Count);
                // Only numOfProfilesSize bytes of the 4-byte count are kept. On a little-endian
                // machine a 2-byte field gets the low two bytes, e.g. 5 actions write 05 00.
                Array.Copy(count, 0, fixedPart, numOfProfilesOffset, Math.Min(count.Length, numOfProfilesSize));
            }

            List<byte> payloadList = new List<byte>(fixedPart);
            foreach (var action in actionsList)
            {
                payloadList.AddRange(BitConverter.GetBytes(action.ActionType));
                payloadList.AddRange(BitConverter.GetBytes(action.ActionValue));
            }
            retValue[CODEC_PROFILE_PID] = payloadList.ToArray();
            return retValue;
        }

        /// <summary>
        /// Name of the config element whose bytes hold the action count.
        /// </summary>
        private const string NUM_OF_PROFILES = "num_of_profiles";

        /// <summary>
        /// Layout of the codec profile payload from the payloads its elements generate: the length
        /// of the fixed part before codec_profile, and the offset and size of num_of_profiles
        /// (offset -1 when there is none).
        /// </summary>
        private static void GetCodecProfileLayout(IList<IParamDefinition> paramDefinitions, out int fixedLength,
            out int numOfProfilesOffset, out int numOfProfilesSize)
        {
            fixedLength = 0;
            numOfProfilesOffset = -1;
            numOfProfilesSize = 0;
            // Every definition with the codec profile id adds to the same totals, so matching
            // definitions would have their fixed parts counted end to end.
            foreach (var paramDefinition in paramDefinitions.Where(item => item.ParamId == CODEC_PROFILE_PID))
            {
                foreach (var element in paramDefinition.ElementsList)
                {
                    IStructArray structElement = element as IStructArray;
                    // Scanning of a definition stops at the codec_profile array, so elements
                    // placed after it are not counted.
                    if (structElement != null && structElement.Name == "codec_profile")
                    {
                        break;
                    }
                    byte[] elementPayload;
                    // Each element's length is measured by generating its payload from its current
                    // values. Example: a 4-byte element followed by a 4-byte num_of_profiles gives
                    // fixedLength 8, offset 4 and size 4.
                    element.GeneratePayload(out elementPayload);
                    IConfigElement configElement = element as IConfigElement;
                    if (configElement != null && configElement.Name == NUM_OF_PROFILES)
                    {
                        // The offset is taken before the element's own length is added, so it
                        // points at the element's first byte.
                        numOfProfilesOffset = fixedLength;
                        numOfProfilesSize = elementPayload.Length;
                    }
                    fixedLength += elementPayload.Length;
                }
            }
        }

        /// <summary>
        /// Gives no default here: the null is assigned as the payload of a profile created through
        /// AddCodecProfile.
        /// </summary>
        public virtual byte[] GetDefaultPayload()
        {
            return null;
        }
    }
}
