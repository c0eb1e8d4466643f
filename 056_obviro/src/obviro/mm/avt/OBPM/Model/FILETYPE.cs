namespace obviro.mm.avt.OBPM.Model
{
    // Enumeration value for File type of the offlien/online Workspace.
    public enum FILETYPE
    {
        /// <summary>
        /// Workspace is the only file type.
        /// </summary>
        WORKSPACE
    }
}
