/*
 * Gives managed handlers the same signature as ReceiveLogPacketData; ComVisible(false) keeps the
 * delegate out of COM.
 */
using System.Runtime.InteropServices;

namespace actpInterOp
{
    [ComVisible(false)]
    public delegate void _IACTPLogEvents_ReceiveLogPacketDataEventHandler([In] short logcode, [In] int length, [In][MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UI1)] byte[] data);
}
