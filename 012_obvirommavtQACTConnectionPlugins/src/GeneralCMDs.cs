/*
 * Holds the base command object and the register and codec-info commands built on it. A command is
 * constructed with its TargetCommands ID. GenerateCmdBuffer then asks it to fill CommandPayload
 * and copies that into the outgoing buffer. ParseResponseBuffer later stores the raw reply in
 * ResponsePayload and lets the subclass decode it. The subclass parsers read CommandResult, so the
 * caller must set it before passing in the reply. Failures at either step are logged under the
 * WHS_ConnectionPlugin tag, together with the command's own printout.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.Diagnostics.Logging;   
namespace obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin
{
    /// <summary>
    /// Holds the ID, outgoing payload, raw reply and result flag of one command. By default the
    /// payload is empty and parsing succeeds.
    /// </summary>
    public class BaseACPHCommand : IACPHCommand
    {
        public int ResultCode
        {
            get;
            protected set;
        }

        /// <summary>
        /// Set by connection controller.
        /// </summary>
        public bool CommandResult { 
            get;
            set; 
        }

        /// <summary>
        /// Holds the TargetCommands value cast to short. GetCMDIDString casts it back through int
        /// to find its name.
        /// </summary>
        public short CommandID
        {
            get;
            protected set;
        }

        //Expected response size is used to determine in the connectio plugin whether to
        //wait for continued response. Based on the expected response size and 
        //actual data available at Headset, the connection keeps track whether to wait for rest of data or not. 
        protected ushort m_expectRespPayloadSize;
        /// <summary>
        /// Because this constructor is internal, only subclasses in this assembly can chain to it.
        /// </summary>
        internal BaseACPHCommand(TargetCommands CMD_ID)
        {
            CommandID = (short)CMD_ID;

        }

       /// <summary>
        /// Expected size of the response.
       /// </summary>
        public ushort ExpectResPayloadSize
        {
            get { return m_expectRespPayloadSize; }
        }

        /// <summary>
        /// Filled by ConstructCommandPayload. GenerateCmdBuffer reads it through the virtual
        /// CommandPayload property, so an override of that property changes what is sent.
        /// </summary>
        protected byte[] m_cmdPayload;
        public virtual byte[] CommandPayload
        {
            get
            {
                return m_cmdPayload;
            }
            set 
            {
                m_cmdPayload = value;
            }
        }

        /// <summary>
        /// ParseResponseBuffer sets this before ParseResponsePayload runs. The subclass parsers
        /// read this field directly rather than taking a parameter.
        /// </summary>
        protected byte[] m_respPayload;

        public virtual byte[] ResponsePayload
        {
            get
            {
                return m_respPayload;
            }
            set 
            {
                m_respPayload = value;
            }
        }

        public virtual bool PrintBufferAlways
        {
            get
            {
                // IDs 1000 through 1400 inclusive return true; for example, 1200 does and 1401
                // does not. All other IDs return false unless a subclass overrides this.
                if ((CommandID >= 1000) &&
                   (CommandID <= 1400))
                    return true;

                return false; 
            }
        }

        public virtual string PrintCommandBuffer()
        {
            StringBuilder strBlr = new StringBuilder();

            string strTarget = GetCMDIDString(this.CommandID);

            strBlr.AppendFormat("[{0}:0x{1:X}]", strTarget, this.CommandID);

            if (m_cmdPayload != null)
            {
                // BitConverter.ToString renders bytes as dash-separated hex pairs, so {0x01, 0xAB}
                // becomes 01-AB. The length is printed in hex.
                string cmdBuffer = BitConverter.ToString(m_cmdPayload);
                strBlr.AppendFormat("[CMD Length: 0x{0:X}] [{1}]", m_cmdPayload.Length, cmdBuffer);
            }
            else
            {
                strBlr.AppendFormat("[CMD Length: 0] [- null -]");
            }

            //add new line
            strBlr.AppendLine();

            return strBlr.ToString();
        }

        public virtual string PrintResponseBuffer()
        {
            StringBuilder strBlr = new StringBuilder();

            // The result text comes from CommandResult alone, not from ResultCode.
            string result = "Failure";
            if (CommandResult == true)
            {
                result = "Success";
            }

            string strTarget = GetCMDIDString(this.CommandID);
            strBlr.AppendFormat("[{0}:0x{1:X}]", strTarget, this.CommandID);

            strBlr.AppendFormat("[{0}:0x{1:X} Result:{2}]", strTarget,strTarget, result);

            if (m_respPayload != null)
            {
                string respBuffer = BitConverter.ToString(m_respPayload);
                strBlr.AppendFormat("[Response Length: 0x{0:X}] [{1}]", m_respPayload.Length, respBuffer);
            }
            else
            {
                strBlr.AppendFormat("[Response Length: 0] [- null -]");
            }

            //add new line
            strBlr.AppendLine();

            return strBlr.ToString();
        }

        /// <summary>
        /// Construct command packet.
        /// </summary>
        /// <returns>True on success</returns>
        protected virtual Boolean ConstructCommandPayload()
        {
            // An empty array, not null, so GenerateCmdBuffer can read its Length for commands that
            // send no payload.
            this.m_cmdPayload = new byte[0];

            return true;
        }

        /// <summary>
        /// Parse Response Payload.
        /// </summary>
        /// <returns>True on success</returns>
        protected virtual Boolean ParseResponsePayload()
        {
            // Commands with nothing to decode accept any reply, including an empty one.
            return true;
        }

        #region SKit_Internal_Methods
       
        /// <summary>
        /// Helper function that combines the construction function and header construction
        /// </summary>
        /// <param name="cmdObj"></param>
        /// <param name="cmdBuffer"></param>
        /// <returns></returns>
        public static Boolean GenerateCmdBuffer(BaseACPHCommand cmdObj, out byte[] cmdBuffer)
        {
            // cmdBuffer stays null on every false return.
            cmdBuffer = null;

            if (cmdObj == null)
                return false;

            // ConstructCommandPayload must leave CommandPayload non-null, because its Length is
            // read next. The base version supplies an empty array.
            if (cmdObj.ConstructCommandPayload() == true)
            {
                MemoryStream stream = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(stream);

                // An empty payload writes nothing, which leaves cmdBuffer as a zero-length array.
                if (cmdObj.CommandPayload.Length > 0)
                    writer.Write(cmdObj.CommandPayload);

                writer.Flush();
                stream.Flush();

                // ToArray returns a separate copy, so later changes to CommandPayload do not alter
                // the returned buffer.
                cmdBuffer = stream.ToArray();

                writer.Close();
                stream.Close();

                // Each successful build is printed through the command's own PrintCommandBuffer
                // and sent to the debug log.
                string strBuffer = cmdObj.PrintCommandBuffer();
                Logger.Instance.LogToDebug(LogMsgTypes.Error, TCLogTag, strBuffer);

                return true;
            }
            else
            {
                // On failure, the ID line and the command's printout are logged as two separate
                // entries.
                string strTarget = GetCMDIDString(cmdObj.CommandID);
                string strErrMsg = string.Format("[{0}:0x{1:X}]Failed to construct command payload",
                                                 strTarget, cmdObj.CommandID);

                Logger.Instance.Log(LogMsgTypes.Error, TCLogTag, strErrMsg);
                
                strErrMsg = cmdObj.PrintCommandBuffer();

                Logger.Instance.Log(LogMsgTypes.Error, TCLogTag, strErrMsg);
            }

            return false;
        }

        /// <summary>
        /// helper function 
        /// </summary>
        /// <param name="respBuff">Raw response buffer.</param>
        /// <param name="cmdObj">Response will be parse into this object.</param>
        /// <returns>True on success otherwise False</returns>
        public static Boolean ParseResponseBuffer(byte[] respBuff, ref BaseACPHCommand cmdObj)
        {
            // cmdObj must not be null, since it is dereferenced on both paths. A missing reply
            // marks the command failed and clears any earlier payload.
            if (respBuff == null)
            {
                cmdObj.CommandResult = false;
                cmdObj.ResponsePayload = null;
                
                return false;
            }

            // The reply is stored before parsing because each ParseResponsePayload override reads
            // m_respPayload.
            cmdObj.ResponsePayload = respBuff;

            if (respBuff.Length >= 0)
            {

                // Exceptions from a subclass parser are caught here, logged with the response
                // printout and turned into false. An example is EndOfStreamException, when a
                // BinaryReader runs past a short reply.
                try
                {
                    Boolean status = cmdObj.ParseResponsePayload();

                    if (status == false)
                    {
                        string strTarget = GetCMDIDString(cmdObj.CommandID);
                        string strErrMsg = string.Format("[{0}:0x{1:X}]Failed to parse response payload", strTarget, cmdObj.CommandID);

                        Logger.Instance.Log(LogMsgTypes.Error, TCLogTag, strErrMsg);

                        strErrMsg = cmdObj.PrintResponseBuffer();

                        Logger.Instance.Log(LogMsgTypes.Error, TCLogTag, strErrMsg);

                        return false;
                    }
                }
                catch (Exception e)
                {
                    string strTarget = GetCMDIDString(cmdObj.CommandID);
                    string strErrMsg = string.Format("[{0}:0x{1:X}]Error while parsing response payload.\r\n Exception: {2}",
                                                    strTarget, cmdObj.CommandID, e.Message);

                    Logger.Instance.Log(LogMsgTypes.Error, TCLogTag, strErrMsg);

                    strErrMsg = cmdObj.PrintResponseBuffer();

                    Logger.Instance.Log(LogMsgTypes.Error, TCLogTag, strErrMsg);
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region RetailLoggerController Function Helpers
        /// <summary>
        /// For a value that TargetCommands does not define, Enum.ToObject still succeeds and
        /// ToString returns the number as text. The catch branch only handles conversion errors.
        /// </summary>
        internal static string GetCMDIDString(short CommandID)
        {
            string CmdTargetString;
            try
            {
                TargetCommands cmdEntry = (TargetCommands)Enum.ToObject(typeof(TargetCommands), (int)CommandID);
                CmdTargetString = cmdEntry.ToString();
            }
            catch (Exception)
            {
                CmdTargetString = string.Format("CMDID: 0x{0}", CommandID);
            }

            return CmdTargetString;
        }

        /// <summary>
        /// Chooses the success or failure wording from CommandResult alone.
        /// </summary>
        internal virtual string GetResultDescription()
        {
            string resDesc = string.Format("[{0}] Executed command successfully",
                                           GetCMDIDString(this.CommandID));

            if (!this.CommandResult)
            {
                resDesc = string.Format("[{0}] Command failed.",
                                        GetCMDIDString(this.CommandID));
            }


            return resDesc;
        }

        #endregion
        /// <summary>
        /// Tag for test controller classes
        /// </summary>
        protected static string TCLogTag = "WHS_ConnectionPlugin";


    }


    /// <summary>
    /// Queries one codec's ID and version. The reply must be exactly three UInt32 values.
    /// </summary>
    public class CMDGetCodecInfo : BaseACPHCommand
    {
        public uint CodecID { get; private set; }

        public uint MajorVers { get; private set; }

        public uint MinorVers { get; private set; }

        public CMDGetCodecInfo()
            : base(TargetCommands.CMD_GET_CODEC_INFO)
        {
            this.m_expectRespPayloadSize = 12;
        }



        protected override Boolean ParseResponsePayload()
        {
            Boolean status = false;

            if (!CommandResult || m_respPayload ==null)
            {
                return status;
            }

            // Only a 12-byte reply is decoded, as codec ID, major version and minor version in
            // that order. Any other size returns false and leaves the properties unchanged.
            if (m_respPayload.Length == 12)
            {
                MemoryStream stream = new MemoryStream(m_respPayload);
                BinaryReader reader = new BinaryReader(stream);

                CodecID = reader.ReadUInt32();
                MajorVers = reader.ReadUInt32();
                MinorVers = reader.ReadUInt32();

                reader.Close();
                stream.Close();

                status = true;
            }
            else
            {
                string msg = string.Format("Unexpected response buffer size received. Received: 0x{0:X} .",
                                            m_respPayload.Length);
                Logger.Instance.Log(LogLevels.Verbose, LogMsgTypes.Error, "ADIERTC", "QACTLOGCONTROL");
                status = false;
            }
            return status;
        }
    }


    /// <summary>
    /// Reads one register: it sends the register ID and writes the returned value back into the
    /// RegisterInfo object it was given.
    /// </summary>
    public class CMDGetRegisterData : BaseACPHCommand
    {
        public RegisterInfo RegisterInfo { get; set; }

        public CMDGetRegisterData(RegisterInfo regInfo)
            : base(TargetCommands.CMD_GET_REG_DATA)
        {
            this.RegisterInfo = regInfo;
            this.m_expectRespPayloadSize = 4;
        }

        protected override Boolean ConstructCommandPayload()
        {
            MemoryStream stream = new MemoryStream();

            BinaryWriter writer = new BinaryWriter(stream);
            // The payload is only the register ID, as BinaryWriter encodes that field's type.
            writer.Write(this.RegisterInfo.ID);
            writer.Flush();
            stream.Flush();

            this.CommandPayload = stream.ToArray();

            return true;
        }

        protected override Boolean ParseResponsePayload()
        {
            if (!CommandResult || m_respPayload==null)
            {
                return false;
            }

            // There is no length check here. The first four bytes become Value and extra bytes are
            // ignored. A reply shorter than four bytes throws, and ParseResponseBuffer turns that
            // into false.
            MemoryStream stream = new MemoryStream(this.m_respPayload);
            BinaryReader reader = new BinaryReader(stream);

            // Because Value is assigned through the property, RegisterInfo is a reference type.
            // The object passed to the constructor therefore sees the new value.
            this.RegisterInfo.Value = reader.ReadInt32();

            reader.Close();
            stream.Close();

            return true;
        }

        public override string PrintCommandBuffer()
        {
            StringBuilder strBlr = new StringBuilder();

            strBlr.AppendFormat("Register Address: 0x{0:X}", this.RegisterInfo.ID);

            strBlr.AppendLine();
            return strBlr.ToString();
        }

        public override string PrintResponseBuffer()
        {
            StringBuilder strBlr = new StringBuilder();

            strBlr.AppendFormat("Register Address: 0x{0:X}", this.RegisterInfo.ID);


            if (m_respPayload != null)
            {
                // For the log, the reply bytes are decoded as ASCII text, not as the integer
                // stored in Value.
                string parseValueStr = System.Text.Encoding.ASCII.GetString(m_respPayload);
                strBlr.AppendLine("Data: " + parseValueStr);
            }
            else
            {
                strBlr.AppendLine("[Data: -null- ]");
            }

            return strBlr.ToString();
        }
    }

    public class CMDSetRegisterData : BaseACPHCommand
    {
      public RegisterInfo RegisterInfo { get; set; }

       public CMDSetRegisterData(RegisterInfo regInfo)
           : base(TargetCommands.CMD_SET_REG_DATA)
       {
           this.RegisterInfo = regInfo;
       }


        /// <summary>
        /// The payload order is register ID, then mask, then value.
        /// </summary>
        protected override Boolean ConstructCommandPayload()
        {
            MemoryStream stream = new MemoryStream();

            BinaryWriter writer = new BinaryWriter(stream);
            
            // Register ID
            writer.Write(this.RegisterInfo.ID);

            //Bit Mask
            writer.Write(this.RegisterInfo.Mask);

            //Value
            writer.Write(this.RegisterInfo.Value);

            writer.Flush();
            stream.Flush();

            this.CommandPayload = stream.ToArray();

            return true;
        }

       public override string PrintCommandBuffer()
        {
           StringBuilder strBlr = new StringBuilder();

           // X8 pads each field to eight hex digits.
           strBlr.AppendFormat("[{0}] Register ID:0x{1:X8} Mask:0x{2:X8} Value:0x{3:X8}",
                               this.CommandID, RegisterInfo.ID, RegisterInfo.Mask, RegisterInfo.Value);

           strBlr.AppendLine();
            return strBlr.ToString();
        }

       public override string PrintResponseBuffer()
       {
           StringBuilder strBlr = new StringBuilder();

           strBlr.AppendFormat("[{0}] Result",  this.CommandResult);

           strBlr.AppendLine();
           return strBlr.ToString();
       }
    }
}
