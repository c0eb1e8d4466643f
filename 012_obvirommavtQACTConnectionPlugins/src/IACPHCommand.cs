/*
 * Describes one target command: a short ID, request and response bytes, a result flag and
 * printable buffers.
 */
namespace obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin
{
    interface IACPHCommand
    {
        short CommandID { get; }
        byte[] CommandPayload { get; set; }
        bool CommandResult { get; }
        byte[] ResponsePayload { get; }
        string PrintCommandBuffer();
        string PrintResponseBuffer();
    }
}
