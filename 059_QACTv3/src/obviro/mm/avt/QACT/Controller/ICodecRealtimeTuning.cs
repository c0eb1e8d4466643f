/*
 * Register and codec-info queries for realtime tuning. Two codec-info forms exist: a pair of
 * strings or a list of ADIECodecInfoV2.
 */
using System.Collections.Generic;

namespace obviro.mm.avt.QACT.Controller
{
    public interface ICodecRealtimeTuning
    {
        /// <summary>
        /// A ref parameter carries the caller's RegisterData in, and the implementation may change
        /// or replace it on the way out.
        /// </summary>
        QACTRESULT GetRegister(ref RegisterData regData);
        QACTRESULT SetRegister(RegisterData regData);
        QACTRESULT GetADIERTCVersions(out uint majorVersion, out uint minorVersion);
        QACTRESULT GetCodecInfo(out string codecId, out string codecVersion);
        QACTRESULT GetCodecInfo_V2(out List<ADIECodecInfoV2> adieCodecInfoList);
    }//ICodecRealtimeTuning
}
