/*
 * Signature for the maximize-window event, whose handler returns a bool result.
 */
namespace obviro.mm.avt.QACT.ToolPlugin_Framework
{
    public delegate bool MaximizeWindowDelegate();
}
