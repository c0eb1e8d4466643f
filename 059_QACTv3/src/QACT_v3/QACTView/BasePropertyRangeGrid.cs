/*
 * Callback raised when a tree node expands or collapses, with its model.
 */
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace QACT_v3.QACTView
{
    internal delegate void OneNodeExpandOrCollapsed(bool isExpanded, TreeViewModel tvModel);
}
