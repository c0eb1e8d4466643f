namespace obviro.mm.avt.GenericControls.GenericTreeViewEx
{
    /// <summary>
    /// How a module tree is built: FLAT shows every visible parameter of the module at once, GROUP
    /// starts empty and shows the parameters added by group.
    /// </summary>
    public enum TREE_VIEW_TYPE
    {
        FLAT,
        GROUP
    }
}
