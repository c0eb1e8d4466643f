using System.Runtime.InteropServices;

namespace actpInterOp
{
    /// <summary>
    /// Coclass interface of the transporter: the interface that ACTP_transporterClass stands for,
    /// with its methods and its log events.
    /// </summary>
    [ComImport]
    [Guid("C63C8468-FABA-48C4-BA2E-218481B92F0E")]
    [CoClass(typeof(ACTP_transporterClass))]
    public interface ACTP_transporter : IACTP_transporter, _IACTPLogEvents_Event
    {
    }
}
