using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;


namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// Builds a real-time set request: reserved word, IDs, a 16-bit size, 2 zero bytes, then the
    /// parameter data.
    /// </summary>
    public class CMDSetDataToDSP : BaseACPHCommand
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
        public CMDSetDataToDSP(List<uint> IDs, byte[] payload)
            : base(TargetCommands.CMD_SET_DATA_RT)
        {
            // The ID list is copied, but the payload array is kept by reference, so changing it
            // before the command is built changes what gets sent.
            IDList = new List<uint>(IDs);
            Payload = payload;
        }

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

            //Param Size and reserved
            short param_len = (short)Payload.Length;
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

    /// <summary>
    /// Instance form of the set request, in which the size field is 4 bytes wide instead of 2 bytes
    /// plus padding.
    /// </summary>
    public class CMDSetInstanceDataToDSP : BaseACPHCommand
    {
        //List of MID (Module ID) and its IIDs (Instance IDs) and its PIDs (Parameter IDs)
        public List<uint> IDList { get; private set; }

        public uint MID { get; private set; }
        public uint IID { get; private set; }
        public uint PID { get; private set; }
        public byte[] Payload { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public CMDSetInstanceDataToDSP(List<uint> IDs, byte[] payload)
            : base(TargetCommands.CMD_SET_INSTANCE_DATA_RT)
        {
            IDList = new List<uint>(IDs);
            Payload = payload;
        }

        protected override bool ConstructCommandPayload()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            //reserved(4 bytes), original data: Maximum Parameter Payload Size, which is obsoleted in ACDB 3.1.2
            bw.Write((uint)4);

            //ID List
            int i = 0;
            // As in the get form, the second-to-last ID is written as 16 bits followed by 2 zero
            // bytes. A list of one ID has no such slot.
            for (i = 0; i < IDList.Count; i++)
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

            // An unsigned 32-bit size with no reserved padding after it.
            uint param_len = (uint)Payload.Length;
            bw.Write(param_len);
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
}
