using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// Builds a real-time get request for one module's parameters and decodes the single parameter
    /// the response carries.
    /// </summary>
    public class CMDGetDataFromDSP : BaseACPHCommand
    {
        /// <summary>
        /// MID (Module ID) and its PIDs (Parameter IDs)
        /// </summary>
        public List<uint> IDList { get; internal set; }

        public uint MID { get; internal set; }
        public uint PID { get; internal set; }
        public byte[] Payload { get; internal set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="IDs">First item is MID, the rest are PIDs</param>
        public CMDGetDataFromDSP(List<uint> IDs)
            : base(TargetCommands.CMD_GET_DATA_RT)
        {
            // A copy is taken, so later changes to the caller's list never alter the request that
            // gets built.
            IDList = new List<uint>(IDs);
        }

        /// <summary>
        /// Constructor
        /// Constructor is used by simulation layer to create this object from request buffer.
        /// </summary>
        /// <param name="requestBuf">Request buffer bytes</param>
        public CMDGetDataFromDSP(byte[] requestBuf)
            : base(TargetCommands.CMD_GET_DATA_RT)
        {
            // Request layout: a 2-byte size field, two 4-byte words that are skipped, then 4-byte
            // IDs until the end of the buffer.
            MemoryStream ms = new MemoryStream(requestBuf);
            BinaryReader br = new BinaryReader(ms);
            // Only 2 bytes are read here, while ConstructCommandPayload writes this field as 4
            // bytes, so the two layouts differ by 2 bytes.
            br.ReadInt16(); //skip Maximum Parameter Payload Size
            br.ReadUInt32();
            br.ReadUInt32();
            IDList = new List<uint>();
            try
            {
                // A trailing fragment shorter than 4 bytes throws on read, and the empty catch
                // drops it, keeping every whole ID read before it.
                while (br.BaseStream.Position < br.BaseStream.Length)
                {
                    IDList.Add(br.ReadUInt32());
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Layout: a 4-byte reserved word always set to 4, then each ID as a little-endian 4-byte
        /// value. With one MID and two PIDs this makes 16 bytes.
        /// </summary>
        protected override bool ConstructCommandPayload()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            //reserved, original data: Maximum Parameter Payload Size, which is obsoleted in ACDB 3.1.2
            bw.Write((uint)4);

            //ID List
            foreach (uint id in IDList)
            {
                bw.Write(id);
            }

            bw.Flush();
            ms.Flush();

            CommandPayload = ms.ToArray();
            return true;
        }

        /// <summary>
        /// Returns false when the command failed or no response arrived. MID, PID and Payload then
        /// keep their earlier values.
        /// </summary>
        protected override bool ParseResponsePayload()
        {
            if (!CommandResult || m_respPayload == null)
            {
                return false;
            }

            //MID, PID, Parameter Size, reserved(2 bytes), Parameter Data
            MemoryStream ms = new MemoryStream(m_respPayload);
            BinaryReader br = new BinaryReader(ms);

            MID = br.ReadUInt32();
            PID = br.ReadUInt32();
            // The size is an unsigned 16-bit value, so a parameter is at most 65535 bytes.
            int payloadLen = br.ReadUInt16();
            br.ReadUInt16(); //discard reserved(2 bytes)
            // ReadBytes returns fewer bytes than asked if the buffer is short, so Payload.Length
            // can be smaller than the stated size.
            Payload = br.ReadBytes(payloadLen);

            br.Close();
            ms.Close();

            return true;
        }

        /// <summary>
        /// Each ID is printed as 8 hex digits followed by a comma. An empty list prints only the
        /// label.
        /// </summary>
        public override string PrintCommandBuffer()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("ID List: ");
            foreach (uint id in IDList)
            {
                sb.AppendFormat("0x{0:X8}, ", id);
            }
            sb.AppendLine();

            return sb.ToString();
        }

        public override string PrintResponseBuffer()
        {
            return CommandResult
                ? ""
                : String.Format("Command failed with error code: 0x{0:X}.", this.ResultCode);
        }
    }

    /// <summary>
    /// Same as the plain get request, but each ID list also names a module instance, which is
    /// carried in 16 bits.
    /// </summary>
    public class CMDGetInstanceDataFromDSP : BaseACPHCommand
    {
        //List of MID (Module ID) and its IIDs (Instance IDs) and its PIDs (Parameter IDs)
        public List<uint> IDList { get; private set;}

        public uint MID { get; private set; }
        public uint IID { get; private set; }
        public uint PID { get; private set; }
        public byte[] Payload { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public CMDGetInstanceDataFromDSP(List<uint> IDs)
            : base(TargetCommands.CMD_GET_INSTANCE_DATA_RT)
        {
            IDList = new List<uint>(IDs);
        }

        /// <summary>
        /// The second-to-last ID is taken as the instance ID. It is cut to its low 16 bits and
        /// padded with 2 zero bytes, so it still fills one 4-byte slot. For [MID, IID, PID] the ID
        /// list is 12 bytes after the reserved word.
        /// </summary>
        protected override bool ConstructCommandPayload()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            //reserved, original data: Maximum Parameter Payload Size, which is obsoleted in ACDB 3.1.2
            bw.Write((uint)4);

            //ID List
            for (int i = 0; i < IDList.Count; i++)
            {
                //override 2 reserved bytes to 0
                if (i == IDList.Count - 2)
                {
                    bw.Write((ushort)IDList[i]);
                    bw.Write((ushort)0);
                }
                else
                {
                    bw.Write(IDList[i]);
                }
            }

            bw.Flush();
            ms.Flush();

            CommandPayload = ms.ToArray();
            return true;
        }

        /// <summary>
        /// Response layout: MID(4), IID(2), reserved(2), PID(4), size(4, signed), data.
        /// </summary>
        protected override bool ParseResponsePayload()
        {
            if (!CommandResult || m_respPayload == null)
            {
                return false;
            }

            //MID, IID, reserved(2 bytes), PID, Parameter Size, Parameter Data
            MemoryStream ms = new MemoryStream(m_respPayload);
            BinaryReader br = new BinaryReader(ms);

            MID = br.ReadUInt32();
            IID = br.ReadUInt16();
            br.ReadUInt16();
            PID = br.ReadUInt32();
            // A negative size makes ReadBytes throw, and no check is made before the call.
            int payloadLen = br.ReadInt32();
            Payload = br.ReadBytes(payloadLen);

            br.Close();
            ms.Close();
            return true;
        }

        public override string PrintCommandBuffer()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("ID List: ");
            foreach (uint id in IDList)
            {
                sb.AppendFormat("0x{0:X8}, ", id);
            }
            sb.AppendLine();

            return sb.ToString();
        }

        public override string PrintResponseBuffer()
        {
            return CommandResult
                ? ""
                : String.Format("Command failed with error code: 0x{0:X}.", this.ResultCode);
        }
    }
}
