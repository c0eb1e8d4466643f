/*
 * Merges volume calibration payloads channel by channel for two module and parameter pairs, and
 * leaves every other pair to the base merge. Both payloads are parsed with the parser that matches
 * the pair. Each destination channel whose type matches a source channel receives a fresh copy of
 * that source channel's gains, and the destination is regenerated in the same format. Source
 * channels with no match are dropped, and destination channels with no match keep their own gains.
 */
using obviro.mm.avt.BaseFeaturePluginNS.DiffMerge;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.VolumeViewFeaturePlugin.Utility;

namespace obviro.mm.avt.VolumeViewFeaturePlugin.DiffMerge
{
    internal class FPDiffMerge : BaseFPDiffMerge
    {
        /// <summary>
        /// Hands the interface definitions resource to the base class; nothing else is set up here.
        /// </summary>
        public FPDiffMerge()
            : base(global::obviro.mm.avt.VolumeViewFeaturePlugin.Properties.Resources.InterfaceDefinitions)
        {
            return;
        }

        /// <summary>
        /// Returns false when either payload or a channel copy fails to parse; dstPayload is
        /// replaced only at the end of a successful merge, so a failure leaves it as passed in.
        /// Example: source channel types 1 and 2 against destination types 2 and 3 replaces the
        /// type 2 channel and keeps type 3.
        /// </summary>
        protected override bool MergeModuleData(IDiffMergeMetaInfo metaInfo, byte[] srcPayload, ref byte[] dstPayload)
        {
            if (metaInfo.ModuleID == Constants.AUDIO_VOLUME_MULTICHAN_MID && metaInfo.ParamID == Constants.AUDIO_VOLUME_MULTICHAN_PID)
            {
                MultiChannelVolumePayload mcvp_src = MultiChannelVolumePayload.ParsePayload(srcPayload);
                if (mcvp_src == null)
                {
                    return false;
                }

                MultiChannelVolumePayload mcvp_dst = MultiChannelVolumePayload.ParsePayload(dstPayload);
                if (mcvp_dst == null)
                {
                    return false;
                }

                for (int i = 0; i < mcvp_src.NumOfChannels; i++)
                {
                    byte chTypeSrc = mcvp_src.ChannelTypeGains[i].ChannelType;

                    for (int j = 0; j < mcvp_dst.NumOfChannels; j++)
                    {
                        if (mcvp_dst.ChannelTypeGains[j].ChannelType == chTypeSrc)
                        {
                            // Round-tripping through GeneratePayload gives the destination its own
                            // object instead of a reference shared with the source payload.
                            ChannelTypeGain chTypeSrc_copy = ChannelTypeGain.ParsePayload(mcvp_src.ChannelTypeGains[i].GeneratePayload());
                            if (chTypeSrc_copy == null)
                            {
                                return false;
                            }

                            mcvp_dst.ChannelTypeGains[j] = chTypeSrc_copy;
                        }
                    }
                }

                dstPayload = mcvp_dst.GeneratePayload();
                return true;
            }
            else if (metaInfo.ModuleID == Constants.AUDIO_VOLUME_MULTICHAN_MID_V2 && metaInfo.ParamID == Constants.AUDIO_VOLUME_MULTICHAN_PID_V2)
            {
                // The V2 pair is parsed and regenerated with the V2 routines, while channel copies
                // still use the same ChannelTypeGain parser as the first pair.
                MultiChannelVolumePayload mcvp_src = MultiChannelVolumePayload.ParsePayload_V2(srcPayload);
                if (mcvp_src == null)
                {
                    return false;
                }

                MultiChannelVolumePayload mcvp_dst = MultiChannelVolumePayload.ParsePayload_V2(dstPayload);
                if (mcvp_dst == null)
                {
                    return false;
                }

                for (int i = 0; i < mcvp_src.NumOfChannels; i++)
                {
                    byte chTypeSrc = mcvp_src.ChannelTypeGains[i].ChannelType;

                    for (int j = 0; j < mcvp_dst.NumOfChannels; j++)
                    {
                        if (mcvp_dst.ChannelTypeGains[j].ChannelType == chTypeSrc)
                        {
                            ChannelTypeGain chTypeSrc_copy = ChannelTypeGain.ParsePayload(mcvp_src.ChannelTypeGains[i].GeneratePayload());
                            if (chTypeSrc_copy == null)
                            {
                                return false;
                            }

                            mcvp_dst.ChannelTypeGains[j] = chTypeSrc_copy;
                        }
                    }
                }

                dstPayload = mcvp_dst.GeneratePayloadV2();
                return true;
            }

            // Any other module and parameter pair falls through to the base merge with its
            // payloads untouched.
            return base.MergeModuleData(metaInfo, srcPayload, ref dstPayload);
        }

    }
}
