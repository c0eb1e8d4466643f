/*
 * Declares two handler shapes, each taking a CodecProfile and returning nothing.
 */
namespace obviro.mm.avt.CodecPlugin.Dirana3.PathDesigner
{
    public delegate void CodecProfileAdded(CodecProfile codecProfile);
    public delegate void CodecProfileUpdated(CodecProfile codecProfile);
}
