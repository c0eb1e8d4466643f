/*
 * A named statistic whose string value can change and be compared with another.
 */
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace OBPM.OBPMView.GraphEditorControls
{
    public interface IStatistic
    {
        string Name { get; }
        string Value { get; set; }
        DIFF_CODE CompareTo(IStatistic other);
    }
}
