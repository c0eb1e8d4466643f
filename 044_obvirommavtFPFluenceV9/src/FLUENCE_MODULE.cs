/*
 * Enumerates module kinds; UNKNOWN is zero, so a default-initialized FLUENCE_MODULE value reads as
 * UNKNOWN.
 */
namespace obviro.mm.avt.FP_FluenceV9 {
    internal enum FLUENCE_MODULE {
        UNKNOWN = 0,
        FFECNS,
        FLUENCE_SM_V2,
        FLUENCE_SM,
        FLUENCE_TMEF,
        FLUENCE_DMBS,
        FLUENCEPRO_QMVR,
        FLUENCEPRO_QMVC,
        FLUENCE_SMSB,
        FLUENCE_MMSB
    };
}
