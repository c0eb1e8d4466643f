/*
 * Has the same two register-tuning-control overloads as IRealtimeTuning, declared in the opposite
 * order; string and String are the same type.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace obviro.mm.avt.CodecPlugin
{
    public interface IRealtimeTuningController
    {
        bool GetRegisterTuningControl(string externalCodecName, string codecId, string codecVersion, out UserControl registerTuningControl);
        bool GetRegisterTuningControl(List<ADIECodecInfo> adieCodecInfoList, out UserControl registerTuningControl);
    }
}
