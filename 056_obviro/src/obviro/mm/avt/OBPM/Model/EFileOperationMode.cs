namespace obviro.mm.avt.OBPM.Model
{
    public enum EFileOperationMode
    {
        /// <summary>
        /// Write replaces the file content; Append adds at its end.
        /// </summary>
        None,
        Write,//write to file
        Append//write at the end ot file
    }
}
