/*
 * Builds request payloads that write AFE parameter data in real time, addressed by module and
 * parameter ID or by module, instance and parameter ID. Each request is a 4-byte opcode, then the
 * IDs, a length field and the raw parameter bytes, all written little-endian through BinaryWriter.
 * The opcode depends on the first ID, read as a TX port: 1 when it is nonzero and 2 when it is
 * zero. The module/parameter variant applies that test only when more than two IDs are given.
 * Neither class parses a response, and PrintResponseBuffer reports only the hex result code on
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    public class CMDSetDataToAFE : BaseACPHCommand
    {
        /// <summary>
        /// MID (Module ID) and its PIDs (Parameter IDs)
        /// </summary>
        public List<uint> IDList { get; internal set; }

        public uint MID { get; internal set; }
        public uint PID { get; internal set; }
        public byte[] Payload { get; internal set; }

        /// <summary>
        /// OPCode is sent when the TX port ID is nonzero or when the ID list is too short to hold
        /// ports; OPCodeRX is sent when the TX port ID is zero.
        /// </summary>
        private uint OPCode = 1;
        private uint OPCodeRX = 2;
        private uint TXportID;
        private uint RXportID;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="IDs">First item is MID, the rest are PIDs</param>
        public CMDSetDataToAFE(List<uint> IDs, byte[] payload)
            : base(TargetCommands.CMD_SET_DATA_AFE_RT)
        {
            IDList = new List<uint>(IDs);
            Payload = payload;
        }

        protected override bool ConstructCommandPayload()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            //ID List
            if (IDList.Count > 2)
            {
                // With more than two IDs, the first two are read as TX and RX ports, but they
                // remain in the ID list written after the opcode. For example, {0, 7, MID, PID}
                // sends opcode 2 and then all four IDs.
                TXportID = IDList[0];
                RXportID = IDList[1];
                if (TXportID != 0)
                {
                    bw.Write(OPCode);
                }
                else
                {
                    bw.Write(OPCodeRX);
                }
                foreach (uint id in IDList)
                {
                    bw.Write(id);
                }
            }
            else
            {
                // With two or fewer IDs there is no port check, and opcode 1 is always sent.
                bw.Write(OPCode);
                foreach (uint id in IDList)
                {
                    bw.Write(id);
                }
            }
            //Param Size and reserved
            short param_len = (short)Payload.Length;
            // The length goes out as 16 bits, then a zero reserved word, then the data. With {5,
            // 0, MID, PID} and an 8-byte payload, the request is 4 + 16 + 2 + 2 + 8 = 32 bytes,
            // with opcode 1.
            bw.Write(param_len);
            short reserved = 0;
            bw.Write(reserved);

            //Parameter Data
            bw.Write(Payload);

            bw.Flush();
            ms.Flush();

            CommandPayload = ms.ToArray();
            return true;
        }

        public override string PrintResponseBuffer()
        {
            return CommandResult
                ? ""
                : String.Format("Command failed with error code: 0x{0:X}.", this.ResultCode);
        }
    }

    public class CMDSetInstanceDataToAFE : BaseACPHCommand
    {
        //List of MID (Module ID) and its IIDs (Instance IDs) and its PIDs (Parameter IDs)
        public List<uint> IDList { get; private set; }

        public uint MID { get; private set; }
        public uint IID { get; private set; }
        public uint PID { get; private set; }
        public byte[] Payload { get; private set; }

        private uint OPCode = 1;
        private uint OPCodeRX = 2;
        private uint TXportID;
        private uint RXportID;

        /// <summary>
        /// Constructor
        /// </summary>
        public CMDSetInstanceDataToAFE(List<uint> IDs, byte[] payload)
            : base(TargetCommands.CMD_SET_INSTANCE_DATA_AFE_RT)
        {
            IDList = new List<uint>(IDs);
            Payload = payload;
        }

        protected override bool ConstructCommandPayload()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            //Opcode
            TXportID = IDList[0];
            // The first two IDs are read unconditionally, so at least two are required; a shorter
            // list throws ArgumentOutOfRangeException.
            RXportID = IDList[1];
            if(TXportID!=0)
            {
                bw.Write(OPCode);
            }
            else
            {
                bw.Write(OPCodeRX);
            }
            //ID List
            int i = 0;
            for (i = 0; i < IDList.Count; i++)
            {
                //override 2 reserved bytes to 0
                if (i == IDList.Count - 2)
                {
                    // The second-to-last ID is narrowed to 16 bits and followed by two zero bytes,
                    // the same layout used by the instance read commands.
                    bw.Write((ushort)IDList[i]);
                    bw.Write((ushort)0);
                }
                else
                {
                    bw.Write(IDList[i]);
                }
            }

            int param_len = Payload.Length;
            // The length here is a full 32-bit int with no reserved word after it. With {1, 2,
            // MID, IID, PID} and a 4-byte payload, the request is 4 + 12 + 4 + 4 + 4 + 4 = 32
            // bytes.
            bw.Write(param_len);
            bw.Write(Payload);

            bw.Flush();
            ms.Flush();

            CommandPayload = ms.ToArray();
            return true;
        }

        public override string PrintResponseBuffer()
        {
            // Empty on success; otherwise the result code is shown in hex.
            return CommandResult
                ? ""
                : String.Format("Command failed with error code: 0x{0:X}.", this.ResultCode);
        }
    }
}
