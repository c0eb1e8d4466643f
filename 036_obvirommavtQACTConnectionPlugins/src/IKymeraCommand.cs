/*
 * A command contract: 32-bit payload words to send, and a result flag, code and response words
 * read back, both buffers printable.
 */
namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    using System;
    using System.Collections.Generic;

    interface IKymeraCommand
    {
        List<UInt32> CommandPayload { get; set; }
        Boolean CommandResult { get; }
        int ResultCode { get; }
        List<UInt32> ResponsePayload { get; }
        String PrintCommandBuffer();
        String PrintResponseBuffer();
    }
}
