/*
 * Exposed as ICodecPlugin.RegisterTuningHandle, this gives two overloads that return a register
 * tuning control, built from an ADIECodecInfo list or from codec name, ID and version strings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace obviro.mm.avt.CodecPlugin
{
    public interface IRealtimeTuning
    {
        bool GetRegisterTuningControl(List<ADIECodecInfo> adieCodecInfoList, out UserControl registerTuningControl);
        bool GetRegisterTuningControl(String externalCodecName, String codecId, String codecVersion, out UserControl registerTuningControl);
    }
}
