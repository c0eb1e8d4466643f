/*
 * Distinguishes the online use case from the default offline use case.
 */
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;

namespace OBPM.OBPMView.GraphEditorControls
{
    public enum USE_CASE
    {
        UC_ONLINE,
        UC_OFFLINE_DEFAULT,
    }
}
