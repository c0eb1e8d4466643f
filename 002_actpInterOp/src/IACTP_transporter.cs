/*
 * Declares the dual COM interface through which the twelve transporter operations are called,
 * either early-bound through its vtable or late-bound through IDispatch by DispId.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace actpInterOp
{
    /// <summary>
    /// For an imported interface the declaration order sets the vtable slots, so members must stay
    /// in this order even though DispIds also identify them; reordering would make early-bound
    /// calls reach the wrong method.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("C63C8468-FABA-48C4-BA2E-218481B92F0E")]
    public interface IACTP_transporter
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Connect();
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Disconnect();
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Send_Buffer_Modem([In][MarshalAs(UnmanagedType.Struct)] object req, [In] int req_len, [MarshalAs(UnmanagedType.Struct)] out object resp, [Out] out int resp_len);
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Send_Buffer_App([In][MarshalAs(UnmanagedType.Struct)] object req, [In] int req_len, [MarshalAs(UnmanagedType.Struct)] out object resp, [Out] out int resp_len);
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FindPhone([In] int ulTimes, [In] int ulWaitTime);
        /// <summary>
        /// maxNumOfPhones is a plain input, while the count and the BSTR array may come back
        /// changed through the same by-reference arguments they were passed in.
        /// </summary>
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FindPhones([In] int ulTimes, [In] int ulWaitTime, [In][Out] ref int numOfConnectedPhones, [In][Out][MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] ref string[] connectedPhoneInfo, [In] int maxNumOfPhones);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        void ConnectSelectedPhone([In] int selectedIndex);
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetSimulationModeTrue([In][MarshalAs(UnmanagedType.LPWStr)] string dllLocation, [In][MarshalAs(UnmanagedType.LPStr)] string acdbDir, [In][Out] ref int result);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        void RegisterLogEvent([In] short nLogCode);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        void DeRegisterLogEvent([In] short nLogCode);
        /// <summary>
        /// Unlike RegisterLogEvent, this form reports back through the by-reference int
        /// blnRegisterSuccess.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        void RegisterLogEventEx([In] short nLogCode, [In][Out] ref int blnRegisterSuccess);
        /// <summary>
        /// loggerHandle must be an object that can be marshalled as an IDispatch pointer.
        /// </summary>
        [DispId(12)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetLogger([MarshalAs(UnmanagedType.IDispatch)] object loggerHandle);
    }
}
