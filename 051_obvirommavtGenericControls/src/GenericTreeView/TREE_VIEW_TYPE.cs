namespace obviro.mm.avt.GenericControls.GenericTreeView
{
    /// <summary>
    /// How GenericTreeView builds its tree: the data of each element, or the elements by group.
    /// </summary>
    public enum TREE_VIEW_TYPE
    {
        DATA,
        GROUP
    }
}
