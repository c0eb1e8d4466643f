/*
 * Supplies default payloads for the multichannel FIR module. It hands out a delegate only for
 * ParamDefns._MODULE_ID, and GetDefaultData builds bytes according to the parameter id held under
 * the MODULE index. It first derives two channel bit masks from the device's channel types, split
 * at a threshold read from the topology parameter's default payload. The channel selection and
 * topology payloads are rebuilt around those masks, while the coefficients payload is returned as
 * defined. Any other id, or a missing MODULE index, leaves the output null while still reporting
 * success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;


namespace obviro.mm.avt.MC_FIR_FeaturePlugin.DefaultData
{
    internal class DefaultDataHandle : IFP_DefaultData
    {
        public FPResult GetDefaultDataFunctionPointer(uint moduleId, uint paramId, out GetDefaultDataDelegate fpGetDefaultDataDelegate)
        {
            fpGetDefaultDataDelegate = null;
            // Any other module gets a null delegate together with a success result, so callers
            // must check the delegate.
            if (moduleId == ParamDefns._MODULE_ID)
            {
                fpGetDefaultDataDelegate = new GetDefaultDataDelegate(GetDefaultData);
            }
            return new FPResult();
        }

        /// <summary>
        /// Returns true on every path; an unrecognised or missing MODULE index leaves
        /// pIdDefaultData null.
        /// </summary>
        private bool GetDefaultData(IDefaultDataContext context, IDeviceProperties deviceProps, IModuleDefinition moduleDefinition, 
            ACDB_CALTABLE CalTable, Dictionary<CALTABLE_INDEX, uint> indicesList, out byte[] pIdDefaultData)
        {
            pIdDefaultData = null;

            byte[] ChannelSelectionDefPayload = null;
            uint numChannels = deviceProps.Channels;
            byte[] TopologyDefPayload = null;
            // The topology definition is looked up for every parameter, because the channel-type
            // threshold comes from its default payload.
            IParamDefinition ChannelSelection_ParamDef = moduleDefinition.ParamDefinitions.FirstOrDefault(X => X.ParamId == ParamDefns._MCFIR_PARAM_INP_TOPOLOGY_INFO_ID);
            if (ChannelSelection_ParamDef != null)
            {
                ChannelSelection_ParamDef.GetDefaultPayload(null, out TopologyDefPayload);
            }

            uint cmask = 0x0;
            uint cmask_extended = 0x0;
            // The threshold is the fifth uint, at byte offset 16, so the topology parameter must
            // be defined and have a default payload.
            uint extended_channel_threshold = BitConverter.ToUInt32(TopologyDefPayload, 4 * sizeof(uint));


            // ChannelTypes must hold at least Channels entries. Each type sets one bit: types
            // below the threshold index cmask directly, and the others index cmask_extended
            // relative to the threshold. With a threshold of 10, types 0 and 2 give cmask 0x5, and
            // type 13 gives cmask_extended 0x8. C# masks int shift counts to five bits, so bit
            // offsets must stay below 32.
            for (uint i = 0; i < numChannels; i++)
            {
                if (deviceProps.ChannelTypes[i] >= extended_channel_threshold)
                {
                    cmask_extended |= (uint)(1 << (int)(deviceProps.ChannelTypes[i] - extended_channel_threshold));
                }
                else
                {
                    cmask |= (uint)(1 << (int)(deviceProps.ChannelTypes[i]) + 0);
                }
            }
            if (indicesList.ContainsKey(CALTABLE_INDEX.MODULE) && indicesList[CALTABLE_INDEX.MODULE] == ParamDefns._MCFIR_PARAM_CHANNEL_SELECTION_ID)
            {
                IParamDefinition paramDef = moduleDefinition.ParamDefinitions.FirstOrDefault(X => X.ParamId == ParamDefns._MCFIR_PARAM_CHANNEL_SELECTION_ID);
                if (paramDef != null)
                {
                    paramDef.GetDefaultPayload(null, out ChannelSelectionDefPayload);
                }
                // Only the module id (offset 0) and the parameter id (offset 16) come from the
                // default payload; the device-derived masks take the place of its mask fields.
                uint moduleId = BitConverter.ToUInt32(ChannelSelectionDefPayload, 0);
                UInt32 paramId = BitConverter.ToUInt32(ChannelSelectionDefPayload, 16);

                // The result is 20 bytes: module id, the constant 1, cmask, cmask_extended and
                // parameter id, each a uint in host byte order.
                List<byte> defPayload = new List<byte>();

                defPayload.AddRange(BitConverter.GetBytes(moduleId));
                defPayload.AddRange(BitConverter.GetBytes((uint)1));
                defPayload.AddRange(BitConverter.GetBytes(cmask));
                defPayload.AddRange(BitConverter.GetBytes(cmask_extended));
                defPayload.AddRange(BitConverter.GetBytes(paramId));

                pIdDefaultData = defPayload.ToArray();
            }
            else if (indicesList.ContainsKey(CALTABLE_INDEX.MODULE) && indicesList[CALTABLE_INDEX.MODULE] == ParamDefns._MCFIR_PARAM_INP_TOPOLOGY_INFO_ID)
            {
                // Fields are read at offsets 0 (module id), 20 and 22 (16-bit mixer type and stage
                // count), 24 (payload size) and 28 (sub-mix factor).
                UInt32 moduleId = BitConverter.ToUInt32(TopologyDefPayload, 0);
                UInt16 mixer_type = BitConverter.ToUInt16(TopologyDefPayload, 5 * sizeof(UInt32) + 0 * sizeof(UInt16));
                UInt16 num_stages = BitConverter.ToUInt16(TopologyDefPayload, 5 * sizeof(UInt32) + 1 * sizeof(UInt16));
                UInt32 payloadSize = BitConverter.ToUInt32(TopologyDefPayload, 6 * sizeof(UInt32));
                UInt32 SubMixFactor = BitConverter.ToUInt32(TopologyDefPayload, 7 * sizeof(UInt32));
                // The output keeps those offsets: 1 at offset 4, the new masks at 8 and 12, the
                // threshold at 16. The single sub-mix factor is then repeated once per stage,
                // giving 28 + 4 × num_stages bytes, for example 40 bytes for 3 stages.
                List<byte> defPayload = new List<byte>();

                defPayload.AddRange(BitConverter.GetBytes(moduleId));
                defPayload.AddRange(BitConverter.GetBytes((uint)1));
                defPayload.AddRange(BitConverter.GetBytes(cmask));
                defPayload.AddRange(BitConverter.GetBytes(cmask_extended));
                defPayload.AddRange(BitConverter.GetBytes(extended_channel_threshold));
                defPayload.AddRange(BitConverter.GetBytes(mixer_type));
                defPayload.AddRange(BitConverter.GetBytes(num_stages));
                defPayload.AddRange(BitConverter.GetBytes(payloadSize));
                for(int i=0;i<num_stages;i++)
                {
                    defPayload.AddRange(BitConverter.GetBytes(SubMixFactor));
                }
                pIdDefaultData = defPayload.ToArray();


            }
            else if (indicesList.ContainsKey(CALTABLE_INDEX.MODULE) && indicesList[CALTABLE_INDEX.MODULE] == ParamDefns._MCFIR_PARAM_CHANNEL_COEFFICIENTS_DATA_ID)
            {
                IParamDefinition paramDef1 = moduleDefinition.ParamDefinitions.FirstOrDefault(X => X.ParamId == ParamDefns._MCFIR_PARAM_CHANNEL_COEFFICIENTS_DATA_ID);
                if (paramDef1 != null)
                {
                    // The coefficients default is returned exactly as defined, without the masks
                    // computed above; if the definition is missing, the output stays null.
                    paramDef1.GetDefaultPayload(null, out ChannelSelectionDefPayload);
                }
                pIdDefaultData = ChannelSelectionDefPayload;
            }
            return true;
        }

    }
}
