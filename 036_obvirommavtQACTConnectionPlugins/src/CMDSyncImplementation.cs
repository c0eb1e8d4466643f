/*
 * Implements Kymera signal commands, each pairing a request ID with the response ID that
 * ParseResponseBuffer uses to label its reply. Most send one word: zero, an operator or endpoint
 * ID, or a flag; the capability-ID list sends an empty payload because it keeps the base
 * ConstructCommandPayload. The operator and capability lists use the packetized message type.
 * Parsers decode reply words into public fields, dictionaries or strings. Those that index fixed
 * positions or walk the reply in pairs or triples rely on ParseResponseBuffer's exception handler
 * when a reply is too short, which logs the error and returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    /// <summary>
    /// Get System Event Command Class Representation
    /// </summary>
    public class CMDGetSystemEvent:BaseKymeraCommand
    {
        public EOBPMSystemEvent syschangeevent;

        public CMDGetSystemEvent()
        {
            m_ulRequestID = (uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_SYSTEM_EVENT_REQ;
            m_ulResponseID = (uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_SYSTEM_EVENT_RES;
            m_expectRespPayloadSize = 1;
            CommandMsgType = ECmdType.CMD_MSG_KYMERA;
           
        }

        protected override bool ConstructCommandPayload()
        {
            m_listCmdPayload.Add(0);
            return true;
        }

        /// <summary>
        /// Takes exactly one word. The number is parsed through its decimal string, and Enum.Parse
        /// accepts any numeric string, so a value with no named EOBPMSystemEvent member is stored
        /// as that number.
        /// </summary>
        protected override bool ParseResponsePayload()
        {
            bool bRegValue = false;
            if (m_listRespPayload.Count == m_expectRespPayloadSize)
            {
                syschangeevent = (EOBPMSystemEvent)Enum.Parse(typeof(EOBPMSystemEvent), m_listRespPayload[0].ToString());
                bRegValue = true;
            }
            return bRegValue;
        }
    }


    public class CMDGetAvailCapIDList : BaseKymeraCommand
    {
        public List<uint> listCapIds;
        public CMDGetAvailCapIDList()
        {
            m_ulRequestID = (uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_GET_INSTALLED_CAPID_LIST_REQ;
            m_ulResponseID = (uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_GET_INSTALLED_CAPID_LIST_RES;
            CommandMsgType = ECmdType.CMD_MSG_KYMERA_PACKETIZED;
            listCapIds = new List<uint>();
        }

        /// <summary>
        /// Takes every reply word as a capability ID with no checks; listCapIds becomes the same
        /// list object as the response payload.
        /// </summary>
        protected override bool ParseResponsePayload()
        {
            listCapIds = m_listRespPayload;
            return true;
        }
    }

    public class CMDGetOperatorList : BaseKymeraCommand
    {
        public Dictionary<uint, uint> OpIDCapIDMap;
        
        /// <summary>
        /// Command to Get Operator List
        /// </summary>
        public CMDGetOperatorList()
        {
            m_ulRequestID = (uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_GET_OPID_LIST_REQ;
            m_ulResponseID = (uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_GET_OPID_LIST_RES;
            CommandMsgType = ECmdType.CMD_MSG_KYMERA_PACKETIZED;
            OpIDCapIDMap = new Dictionary<uint, uint>();
        }

        protected override bool ConstructCommandPayload()
        {
            m_listCmdPayload.Add(0);
            return true;
        }
        /// <summary>
        /// Parse the Response and Store the into the Response Paylod.
        /// </summary>
        /// <returns></returns>
        protected override bool ParseResponsePayload()
        {
        
            // Reads the reply as (operator ID, capability ID) pairs, cutting the capability word
            // to its low 16 bits: [5, 0x10042] puts 5 → 0x0042 in the map. A repeated operator ID
            // makes Dictionary.Add throw, and an odd word count indexes past the end; both end in
            // ParseResponseBuffer's catch.
            for (int i = 0; i < m_listRespPayload.Count(); i += 2)
            {
                uint OperatorID = m_listRespPayload[i];
                int CabilityID = (ushort)m_listRespPayload[(i + 1)];
                OpIDCapIDMap.Add(OperatorID, (uint)CabilityID);
            }
            return true;
        }
    }

    /// <summary>
    /// Generates the Connection Command
    /// </summary>
    public class CMDGetConnectionList : BaseKymeraCommand
    {
        public Dictionary<uint, structConnection> m_mapConnections;
        private ushort OpID;
        

        public CMDGetConnectionList(ushort usOpId)
        {
            m_ulRequestID = (uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_GET_CONN_LIST_REQ;
            m_ulResponseID = (uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_GET_CONN_LIST_RES;
            OpID = usOpId;
            m_mapConnections = new Dictionary<uint,structConnection>();
            CommandMsgType = ECmdType.CMD_MSG_KYMERA;
        }

        protected override bool ConstructCommandPayload()
        {
            // The operator ID is sent twice, filling both words of the request.
            m_listCmdPayload.Add(OpID);
            m_listCmdPayload.Add(OpID);
            return true;
        }

        protected override bool ParseResponsePayload()
        {
            structConnection objConnection;
            objConnection = new structConnection();
            // Reads the reply as (ID, source, sink) triples, each cut to 16 bits and keyed by
            // connection ID: [1, 0x2000, 0x6000] gives 1 → {1, 0x2000, 0x6000}. A repeated ID or a
            // word count that is not a multiple of three throws, which ParseResponseBuffer
            // catches.
            for (int i = 0; i < m_listRespPayload.Count(); i += 3)
            {
                objConnection.ID = (ushort)m_listRespPayload[(i)];
                objConnection.Source = (ushort)m_listRespPayload[(i + 1)];
                objConnection.Snk = (ushort)m_listRespPayload[(i + 2)];
                m_mapConnections.Add(objConnection.ID, objConnection);
            }
            return true;
        }
    }

    public class CMDGetEndPointInfo : BaseKymeraCommand
    {
        public List<uint> listEndInfo;
        private uint EPID;

        public CMDGetEndPointInfo(uint endID)
        {
            m_ulRequestID = (uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_GET_ENDPOINT_TYPE_REQ;
            m_ulResponseID = (uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_GET_ENDPOINT_TYPE_RES;
            EPID = endID;
            CommandMsgType = ECmdType.CMD_MSG_KYMERA;
        }

        protected override bool ConstructCommandPayload()
        {
            m_listCmdPayload.Add(EPID);
            return true;
        }

        /// <summary>
        /// Any non-empty reply is accepted whole, as the same list object, without looking at its
        /// contents.
        /// </summary>
        protected override bool ParseResponsePayload()
        {
            bool bRegValue = false;
            if (m_listRespPayload.Count > 0)
            {
                listEndInfo = m_listRespPayload;
            bRegValue = true;
            }
            return bRegValue;
        }
    }

    public class CMDGetKymeraVersion : BaseKymeraCommand
    {
        public string m_strKymeraVersion;
        public string m_strKymeraBuild;

        public CMDGetKymeraVersion()
        {
            m_ulRequestID = (uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_GET_BUILD_INFO_REQ;
            m_ulResponseID = (uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_GET_BUILD_INFO_RES;
            CommandMsgType = ECmdType.CMD_MSG_KYMERA;
        }

        protected override bool ConstructCommandPayload()
        {
            m_listCmdPayload.Add(0);
            return true;
        }

        /// <summary>
        /// The first three words become a comma-separated decimal version string such as "1,2,3".
        /// Every later word yields two characters, low byte first then high byte, so 0x4241 appends
        /// "AB". m_strKymeraBuild starts as null, and appending to null gives just the new text.
        /// Fewer than three words throws, and ParseResponseBuffer catches it.
        /// </summary>
        protected override bool ParseResponsePayload()
        {
            byte ch = 0;
            int index = 3;
            m_strKymeraVersion = string.Format("{0},{1},{2}", m_listRespPayload[(0)].ToString()
                                                            , m_listRespPayload[(1)].ToString()
                                                            , m_listRespPayload[(2)].ToString());

            for (int i = index; i < m_listRespPayload.Count(); i++)
            {
                ch = (byte)m_listRespPayload[(i)];
                m_strKymeraBuild += ((char)ch).ToString();
                ch = (byte)(m_listRespPayload[(i)] >> 8);
                m_strKymeraBuild += ((char)ch).ToString();
            }
            return true;
        }

    }

    public class CMDClearMemWaterMarks : BaseKymeraCommand
    {
        public CMDClearMemWaterMarks()
        {
            m_ulRequestID = (uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_CLEAR_MEM_WATERMARKS_REQ;
            m_ulResponseID = (uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_CLEAR_MEM_WATERMARKS_RES;
            CommandMsgType = ECmdType.CMD_MSG_KYMERA;
        }

        /// <summary>
        /// Sends one zero word; the reply is not decoded, because the base ParseResponsePayload
        /// simply returns true.
        /// </summary>
        protected override bool ConstructCommandPayload()
        {
            m_listCmdPayload.Add(0);
            return true;
        }
    }

    public class CMDGetMemoryUsage : BaseKymeraCommand
    {
        public string m_strMemUsage;
        public Int32 m_heapCur;
        public Int32 m_heapSize;
        public Int32 m_heapMin;
        public Int32 m_poolCur;
        public Int32 m_poolSize;
        public Int32 m_poolMin;

        public CMDGetMemoryUsage()
        {
            m_ulRequestID = (uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_GET_MEM_USAGE_REQ;
            m_ulResponseID = (uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_GET_MEM_USAGE_RES;
            m_expectRespPayloadSize = 6;
            CommandMsgType = ECmdType.CMD_MSG_KYMERA;
            m_strMemUsage = "";
        }

        protected override bool ConstructCommandPayload()
        {
            m_listCmdPayload.Add(0);
            return true;
        }

        protected override bool ParseResponsePayload()
        {

            // A reply of six words or fewer is rejected. Each value is a 32-bit number split over
            // two words, low half first; shift binds tighter than OR, so words 0x5678 and 0x0001
            // give 0x15678. Words 0–5 hold heap size, current and minimum, and words 6–11 the same
            // for the pool, so twelve words are read in total.
            if (m_listRespPayload.Count <= m_expectRespPayloadSize) return false;
            m_heapCur = ((int)m_listRespPayload[2] | (int)m_listRespPayload[3] << 16);
            m_heapSize = ((int)m_listRespPayload[0] | (int)m_listRespPayload[1] << 16);
            m_heapMin = ((int)m_listRespPayload[4] | (int)m_listRespPayload[5] << 16);
            m_poolCur = ((int)m_listRespPayload[8] | (int)m_listRespPayload[9] << 16);
            m_poolSize = ((int)m_listRespPayload[6] | (int)m_listRespPayload[7] << 16);
            m_poolMin = ((int)m_listRespPayload[10] | (int)m_listRespPayload[11] << 16);
            m_strMemUsage = string.Format("  H:{0} of {1} (min {2}) P:{3} of {4} (min {5}) words", m_heapCur.ToString()
                                                                                                  , m_heapSize.ToString()
                                                                                                  , m_heapMin.ToString()
                                                                                                  , m_poolCur.ToString()
                                                                                                  , m_poolSize.ToString()
                                                                                                  , m_poolMin.ToString());
            return true;
        }
    }

    public class CMDGetMIPS : BaseKymeraCommand
    {
        public string m_strMIPS;
        public double m_mcps;
        public double m_free;

        private uint m_OpID;
        /// <summary>
        /// Holds at most one entry, the requested operator's MCPS, and is rebuilt on each
        /// successful parse.
        /// </summary>
        private Dictionary<uint, uint> mapMIPS;

        public CMDGetMIPS(uint opId)
        {
            m_ulRequestID = (uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_GET_MIPS_USAGE_REQ;
            m_ulResponseID = (uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_GET_MIPS_USAGE_RES;
            m_strMIPS = "";
            m_OpID = opId;
            m_expectRespPayloadSize = 3;
            CommandMsgType = ECmdType.CMD_MSG_KYMERA;
        }

        protected override bool ConstructCommandPayload()
        {
            m_listCmdPayload.Add(m_OpID);
            return true;
        }
        /// <summary>
        /// After the status check, word 0 is the free figure. The rest is scanned word by word for
        /// the operator ID, and the word right after the first match is its MCPS; no match returns
        /// false. 0xffff means the MCPS is unavailable. Other values are tenths: with a checked
        /// list [1000, 3, 233] and operator 3, m_free is 100 and m_mcps is 23.3.
        /// </summary>
        protected override bool ParseResponsePayload()
        {
            bool bRetVal = false;
            List<uint> listRspBuffer = m_listCmdPayload.ToList();
            string strError = "";
            uint remmips = 0;
            if (this.m_expectRespPayloadSize >= 3)
            {
                //m_listRespPayload = 1000,0,65535,1800,233,10
                bool Iserr = CheckForPayloadError(ref m_listRespPayload, ref strError);
                if (Iserr == false)
                {
                     remmips = m_listRespPayload[0];
                     mapMIPS = new Dictionary<uint, uint>();
                    //Operators Extract not from 1st Index but any other index.
                    for (int i = 1; i < m_listRespPayload.Count; i = i + 1)
                    {
                        if (m_listRespPayload[i] == m_OpID)
                        {
                            mapMIPS.Add(m_listRespPayload[i], m_listRespPayload[(i+1)]);
                            break;
                        }
                    }
                    // Returns false when the operator ID is not in the reply.
                    uint OpMCPS;
                    if (!mapMIPS.TryGetValue(m_OpID, out OpMCPS))
                        return false;
                    
                    if (OpMCPS == 0xffff)
                    {
                        m_strMIPS = "MCPS Unavailable";
                        bRetVal = true;
                    }
                    else
                    {
                        m_mcps = OpMCPS / 10.0;
                        m_free = remmips / 10.0;
                        m_strMIPS = string.Format("MCPS: {0} % (Free: {1} %)", (m_mcps), (m_free));
                    }
                    bRetVal = true;
                }
                else
                    bRetVal = false;
            }
            return bRetVal;
        }
  
    }

    public class CMDSetProfilerState : BaseKymeraCommand
    {
        bool profilerstate;
        public CMDSetProfilerState(bool enable)
        {
            m_ulRequestID = (uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_ENABLE_PROFILER_REQ;
            m_ulResponseID = (uint)EOBPMSignalReqResIDs.OBPM_SIGNAL_ID_ENABLE_PROFILER_RES;
            profilerstate = enable;
            CommandMsgType = ECmdType.CMD_MSG_KYMERA;
        }

        protected override bool ConstructCommandPayload()
        {
            // Sends 1 when constructed with true and 0 otherwise.
            if (profilerstate)
                m_listCmdPayload.Add(1);
            else
                m_listCmdPayload.Add(0);
            return true;
        }

        /// <summary>
        /// Any reply counts as success; nothing is read from it.
        /// </summary>
        protected override bool ParseResponsePayload()
        {
            return true;
        }
    }
}
