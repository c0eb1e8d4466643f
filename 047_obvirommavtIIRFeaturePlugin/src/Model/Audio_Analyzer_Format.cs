namespace obviro.mm.avt.IIRFeaturePlugin.Model
{
    /// <summary>
    /// Formats of the audio analyzer export files that ExpParser reads.
    /// </summary>
    public enum Audio_Analyzer_Format { NONE = -1, UPL16_ABSOLUTE, UPL16_RELATIVE, UPL16_TRACE };
}
