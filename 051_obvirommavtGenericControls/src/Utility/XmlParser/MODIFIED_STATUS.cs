namespace obviro.mm.avt.GenericControls.Utility.XmlParser
{
    /// <summary>
    /// Edit state of a tree node: untouched, changed by the user, or changed and then saved.
    /// </summary>
    public enum MODIFIED_STATUS
    {
        NOT_MODIFIED,
        MODIFIED,
        SAVED
    }
}
