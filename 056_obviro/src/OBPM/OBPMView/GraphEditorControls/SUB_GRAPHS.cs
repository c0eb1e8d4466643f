/*
 * Names three sub-graph kinds: source, audio path and sink.
 */
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;

namespace OBPM.OBPMView.GraphEditorControls
{
    public enum SUB_GRAPHS
    {
        SG_SOURCE,
        SG_AUDIO_PATH,
        SG_SINK
    }
}
