namespace AVTHelper
{
    /// <summary>
    /// Text constants shared by the generic tree view's copy, paste and merge messages.
    /// </summary>
    public static class AVTCommon
    {
        /// <summary>
        /// Line break used in the clipboard text and the merge result messages.
        /// </summary>
        public const string NEWLINE = "\r\n";
    }
}
