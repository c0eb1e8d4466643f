/*
 * Declares the dispatch-only callback interface that the COM object raises events through;
 * ReceiveLogPacketData delivers a log code, a length and the packet bytes as a SAFEARRAY of
 * unsigned bytes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace actpInterOp
{
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    [Guid("CE22E8F1-5CDD-4F5B-B9BD-31254CE129AD")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IACTPLogEvents
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [TypeLibFunc(TypeLibFuncFlags.FSource)]
        void ReceiveLogPacketData([In] short logcode, [In] int length, [In][MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UI1)] byte[] data);
    }
}
