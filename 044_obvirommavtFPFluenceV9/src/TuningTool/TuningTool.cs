/*
 * Declares a callback that receives a map from uint ids to byte-array payloads, plus two enums
 * whose zero members, NONE and UNKNOWN, are their default values.
 */
using System.Collections.Generic;

namespace obviro.mm.avt.FP_FluenceV9.TuningTool
{
    public delegate void GetDataDelegate(Dictionary<uint, byte[]> pid_payload_dic);

    public enum RENDER_RESULT
    {
        NONE = 0,
        ADD,
        EDIT,
        REMOVE
    };

    public enum TAB_NAME
    {
        UNKNOWN = 0,
        AF_COEFFS,
        ANALYZE,
        POLARPLOT
    }
}
