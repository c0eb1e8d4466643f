/*
 * Interface kinds: APPI is 0, CAPI is 1 and CAPI_V2 is 2.
 */
using System.Windows;
using obviro.mm.avt.UtilityLib.Enums;

namespace QACT_v3.OpenDspDesigner.ModuleManager.Views
{
    public enum InterafaceType
    {
        APPI,
        CAPI,
        CAPI_V2
    }
}
