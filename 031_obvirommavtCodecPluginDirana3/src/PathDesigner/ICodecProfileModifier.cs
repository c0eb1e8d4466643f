namespace obviro.mm.avt.CodecPlugin.Dirana3.PathDesigner
{
    /// <summary>
    /// Implemented by parts that must follow the current codec profile selection.
    /// </summary>
    public interface ICodecProfileModifier
    {
        /// <summary>
        /// Update codec profile information as per the changed codec profile.
        /// </summary>
        /// <param name="codecProfileDefinition">New codec profile selection instance.</param>
        void SelectedCodecProfileChanged(CodecProfile codecProfileDefinition);
    }
}
