/*
 * Carries a name and value pair, a mapped name and value pair, and the related NameValuePair, with
 * no logic of its own.
 */
namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.InstanceDataMerger
{
    internal class MappedItem
    {
        public string ACDBParamName { get; set; }

        public string ACDBParamValue { get; set; }

        public string MappedParamName { get; set; }

        public string MappedParamValue { get; set; }

        public NameValuePair NVP;
    }
}
