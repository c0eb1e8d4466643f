using System;
using System.Linq;
using System.Text;

/// <summary>
/// The enum member order sets the underlying values, starting at 0. Inserting a member in the
/// middle shifts every value after it.
/// </summary>
public enum InterafaceType
{
    APPI ,
    CAPI ,
    CAPI_V2
}

public enum ModuleType
{
    /// <summary>
    /// The values are set explicitly, so they stay fixed even if members are reordered.
    /// </summary>
    Generic= 0,
    Decoder = 1,
    Encoder = 2,
    Converter = 3,
    Packetizer = 4
}

/// <summary>
/// There are no explicit values, so reordering the members changes what any stored number means.
/// </summary>
public enum PreloadType
{
    ON_USE,
    IMMEDIATE,
    USE_FROM_BUILD
}

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// The implicit values run from 0 for AUDIO_COPP to 5 for LSM, in declaration order.
    /// </summary>
    public enum AREA_GROUP
    {
        AUDIO_COPP,
        AUDIO_POPP,
        VOICE_COPP,
        VOICE_POPP,
        AFE,
        LSM,
        /// <summary>
        /// The groups of the RTC topology lookup (values follow on from LSM).
        /// </summary>
        CAPI_STREAM,
        ADSP_VOCVOL,
        ADSP_VOICE_PROCESSING,
        UNKNOWN
    }
}

/// <summary>
/// Implemented by view models that must redraw after the model data changes underneath them.
/// </summary>
public interface IModelDependentViewModel
{
    // methods to update the view from the model
    void OnModelChangedRefresh();
}
