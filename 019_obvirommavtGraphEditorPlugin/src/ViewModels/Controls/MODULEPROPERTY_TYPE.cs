namespace obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls
{
    /// <summary>
    /// How a row of the module property grid is shown: RO rows are read-only, RW rows can be
    /// edited.
    /// </summary>
    public enum MODULEPROPERTY_TYPE
    {
        TYPE_RO_STRING,
        TYPE_RO_UINT32,
        TYPE_RW_UINT16
    }
}
