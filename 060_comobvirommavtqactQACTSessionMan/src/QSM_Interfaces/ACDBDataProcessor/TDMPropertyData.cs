using System;
using System.Collections.Generic;
using System.Text;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    /// <summary>
    /// Exposes data member and property for TDM Config Property.
    /// </summary>
    public class TDMPropertyData : PropertyData
    {
        #region DataMember
        //TDM group configurations
        private List<Automotive_GroupTDMConfiguration> m_tdmGroupConfList;
        //No of configurations
        private uint m_noOfConfigurations;
        #endregion DataMember

        #region Properities
        /// <summary>
        /// Accessor for TDM list commands
        /// </summary>
        public List<Automotive_GroupTDMConfiguration> TDMGroupConfList
        {
            // Returns the live list; changes to it are written by GeneratePayload.
            get { return m_tdmGroupConfList; }
        }
        /// <summary>
        /// Accessor for total number of commands.
        /// </summary>
        public uint NoOfConfigurations
        {
            get { return m_noOfConfigurations; }
        }
        #endregion Properities

        #region Public Methods
        /// <summary>
        /// Public constructor for TDM property.
        /// </summary>
        /// <param name="payLoad">Contactenate command bytes.</param>
        public TDMPropertyData(byte[] payLoad)
        {
            m_tdmGroupConfList = new List<Automotive_GroupTDMConfiguration>();
            int start = 0;
            // A payload shorter than 4 bytes, or shorter than the count needs, throws from
            // BitConverter because no length check is made here.
            m_noOfConfigurations = BitConverter.ToUInt32(payLoad, start);
            start += 4;
            // Each record is 44 bytes: version 4, group ID 2, reserved 2, eight port IDs of 2
            // each, three 4-byte fields, two 2-byte slot fields and a 4-byte mask.
            for(int index = 1; index <= m_noOfConfigurations; index++)
            {
                //Group device cfg minor version
                uint groupDeviceConfig = BitConverter.ToUInt32(payLoad, start);
                start += 4;
                //Group id
                ushort groupID = BitConverter.ToUInt16(payLoad, start);
                start += sizeof(UInt16);
                //Reserved
                start += sizeof(UInt16);
                //port ids
                ushort portId1 = BitConverter.ToUInt16(payLoad, start);
                start += sizeof(UInt16);

                ushort portId2 = BitConverter.ToUInt16(payLoad, start);
                start += sizeof(UInt16);

                ushort portId3 = BitConverter.ToUInt16(payLoad, start);
                start += sizeof(UInt16);

                ushort portId4 = BitConverter.ToUInt16(payLoad, start);
                start += sizeof(UInt16);

                ushort portId5 = BitConverter.ToUInt16(payLoad, start);
                start += sizeof(UInt16);

                ushort portId6 = BitConverter.ToUInt16(payLoad, start);
                start += sizeof(UInt16);

                ushort portId7 = BitConverter.ToUInt16(payLoad, start);
                start += sizeof(UInt16);

                ushort portId8 = BitConverter.ToUInt16(payLoad, start);
                start += sizeof(UInt16);
                //num channels
                uint numchannels = BitConverter.ToUInt32(payLoad, start);
                start += sizeof(UInt32);
                //sample rate
                uint samplerate = BitConverter.ToUInt32(payLoad, start);
                start += sizeof(UInt32);
                //bit width
                uint bitWidth = BitConverter.ToUInt32(payLoad, start);
                start += sizeof(UInt32);

                //n_slots
                ushort nslot = BitConverter.ToUInt16(payLoad, start);
                start += sizeof(UInt16);
                //slot width
                ushort slotWidth = BitConverter.ToUInt16(payLoad, start);
                start += sizeof(UInt16);

                //slot mask
                uint slotMask = BitConverter.ToUInt32(payLoad, start);
                start += 4;

                m_tdmGroupConfList.Add(new Automotive_GroupTDMConfiguration(groupDeviceConfig, groupID,
                    portId1, portId2, portId3, portId4, portId5, portId6, portId7, portId8, 
                        samplerate, nslot, slotWidth, slotMask, numchannels, bitWidth));
                
            }

        }

        /// <summary>
        /// Generates a TDM by calling concatenation of command bytes.
        /// </summary>
        /// <returns>Byte payload for  TDM Data.</returns>
        public override byte[] GeneratePayload()
        {
            List<byte> payLoad = new List<byte>();
            // The count is taken from the list size so the header matches the records written
            // and the payload reads back.
            m_noOfConfigurations = (uint)m_tdmGroupConfList.Count;
            payLoad.AddRange(BitConverter.GetBytes(m_noOfConfigurations));            
            foreach(Automotive_GroupTDMConfiguration tdmConf in m_tdmGroupConfList)
            {
                payLoad.AddRange(tdmConf.GeneratePayLoad());
            }
            return payLoad.ToArray();
        }
        #endregion Public Methods
    }
    /// <summary>
    /// Exposes data members and methods for AutomotiveGrpTDMCfgType.
    /// </summary>
    public class Automotive_GroupTDMConfiguration
    {
        #region DataMembers for Automotive_GroupTDMConfiguration
        /// <summary>
        /// Field order here does not set the wire order; GeneratePayLoad does.
        /// </summary>
        uint group_device_cfg_minor_version;
        ushort group_id;
        ushort reserved;
        ushort[] port_id = new ushort[8];
        uint sample_rate;
        ushort nslots_per_frame;
        ushort slot_width;
        uint slot_mask;
        uint numchannels;
        uint bitwidth;
        #endregion DataMembers for Automotive_GroupTDMConfiguration

        #region Public Methods
        /// <summary>
        /// Constructor for Automotive_GroupTDMConfiguration.
        /// </summary>
        /// <param name="group_device_cfg_minor_version_">Minor version of Group nad device TDM cfg.</param>
        /// <param name="group_id_">Group Id.</param>
        /// <param name="portid_">port id1.</param>
        /// <param name="portid2">port id2</param>
        /// <param name="portid3">port id3</param>
        /// <param name="portid4">port id4</param>
        /// <param name="portid5">port id5</param>
        /// <param name="portid6">port id6</param>
        /// <param name="portid7">port id7</param>
        /// <param name="portid8">port id8</param>
        /// <param name="sample_rate_">sample</param>
        /// <param name="nslots_per_frame_">n slot per frame</param>
        /// <param name="slot_width_">slot width</param>
        /// <param name="slot_mask_">slot mask</param>
        /// <param name="numchannels_">no of channels</param>
        /// <param name="bitwidth_">Bitwidth</param>
        public Automotive_GroupTDMConfiguration(uint group_device_cfg_minor_version_, ushort group_id_, ushort portid_,
            ushort portid2, ushort portid3, ushort portid4, ushort portid5, ushort portid6, ushort portid7, ushort portid8,
                        uint sample_rate_, ushort nslots_per_frame_, ushort slot_width_, uint slot_mask_,
                            uint numchannels_, uint bitwidth_)
        {
            group_device_cfg_minor_version = group_device_cfg_minor_version_;
            group_id = group_id_;
            // Reserved is always written as 0 whatever the input held.
            reserved = 0;
            port_id[0] = portid_;
            port_id[1] = portid2;
            port_id[2] = portid3;
            port_id[3] = portid4;
            port_id[4] = portid5;
            port_id[5] = portid6;
            port_id[6] = portid7;
            port_id[7] = portid8;
            sample_rate = sample_rate_;
            nslots_per_frame = nslots_per_frame_;
            slot_width = slot_width_;
            slot_mask = slot_mask_;
            numchannels = numchannels_;
            bitwidth = bitwidth_;
        }

        /// <summary>
        /// Generates payload specific to Automotive_GroupTDMConfiguration.
        /// </summary>
        /// <returns>Byte payload for current structure.</returns>
        public byte[] GeneratePayLoad()
        {
            List<byte> payLoad = new List<byte>();
            payLoad.AddRange(BitConverter.GetBytes(group_device_cfg_minor_version));
            payLoad.AddRange(BitConverter.GetBytes(group_id));
            payLoad.AddRange(BitConverter.GetBytes(reserved));
            foreach(ushort portId in port_id)
            {
                payLoad.AddRange(BitConverter.GetBytes(portId));
            }
            // This order must match the reader in TDMPropertyData: channels, sample rate, bit
            // width, slots, slot width, mask.
            payLoad.AddRange(BitConverter.GetBytes(numchannels));
            payLoad.AddRange(BitConverter.GetBytes(sample_rate));
            payLoad.AddRange(BitConverter.GetBytes(bitwidth));
            payLoad.AddRange(BitConverter.GetBytes(nslots_per_frame));
            payLoad.AddRange(BitConverter.GetBytes(slot_width));
            payLoad.AddRange(BitConverter.GetBytes(slot_mask));
            return payLoad.ToArray();
        }
        #endregion Public Methods
    }
}
