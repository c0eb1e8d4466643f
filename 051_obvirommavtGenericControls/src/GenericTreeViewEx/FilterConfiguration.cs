/*
 * Carries two mutable, unvalidated settings as a plain bag: MaxElementPolicy and SearchText.
 */
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx
{
    public class FilterConfiguration
    {
        public ELEMENT_POLICY MaxElementPolicy { get; set; }
        public string SearchText { get; set; }
    }
}
