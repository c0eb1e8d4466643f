namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility
{
    /// <summary>
    /// Edit state of a tree view model: untouched, changed by the user, or changed and then saved.
    /// </summary>
    public enum MODIFIED_STATUS
    {
        UNMODIFIED,
        MODIFIED,
        SAVED
    }
}
