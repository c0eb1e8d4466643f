/*
 * Exposes a creatable COM object to managed code. Every method is an extern InternalCall, so the
 * runtime forwards each call to the COM implementation. The ReceiveLogPacketData event is tied to
 * the _IACTPLogEvents source interface named in ComSourceInterfaces. The members match
 * IACTP_transporter by name, signature and DispId.
 */
using actpInterOp;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace actpInterOp
{
    [Guid("AE27A0EC-49CE-48C4-90E6-EA274853C33A")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("actpInterOp._IACTPLogEvents\0\0")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComImport]
    public partial class ACTP_transporterClass : IACTP_transporter, ACTP_transporter, _IACTPLogEvents_Event
    {
        /// <summary>
        /// DispIds 1 to 12 here must equal those in IACTP_transporter and in the COM object,
        /// because dispatch calls find each member by that number.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern void Connect();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void Disconnect();
        /// <summary>
        /// UnmanagedType.Struct on an object parameter means req and resp cross as VARIANTs; resp
        /// and resp_len are out parameters, so nothing is passed in through them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void Send_Buffer_Modem([In][MarshalAs(UnmanagedType.Struct)] object req, [In] int req_len, [MarshalAs(UnmanagedType.Struct)] out object resp, [Out] out int resp_len);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern void Send_Buffer_App([In][MarshalAs(UnmanagedType.Struct)] object req, [In] int req_len, [MarshalAs(UnmanagedType.Struct)] out object resp, [Out] out int resp_len);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern void FindPhone([In] int ulTimes, [In] int ulWaitTime);
        /// <summary>
        /// numOfConnectedPhones and connectedPhoneInfo are passed by reference in both directions,
        /// the array as a SAFEARRAY of BSTR, so the callee may replace either one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void FindPhones([In] int ulTimes, [In] int ulWaitTime, [In][Out] ref int numOfConnectedPhones, [In][Out][MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] ref string[] connectedPhoneInfo, [In] int maxNumOfPhones);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(7)]
        public virtual extern void ConnectSelectedPhone([In] int selectedIndex);
        /// <summary>
        /// dllLocation is marshalled as a wide string but acdbDir as an ANSI string; swapping the
        /// attributes would garble the text the COM side reads.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8)]
        public virtual extern void SetSimulationModeTrue([In][MarshalAs(UnmanagedType.LPWStr)] string dllLocation, [In][MarshalAs(UnmanagedType.LPStr)] string acdbDir, [In][Out] ref int result);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(9)]
        public virtual extern void RegisterLogEvent([In] short nLogCode);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void DeRegisterLogEvent([In] short nLogCode);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern void RegisterLogEventEx([In] short nLogCode, [In][Out] ref int blnRegisterSuccess);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern void SetLogger([MarshalAs(UnmanagedType.IDispatch)] object loggerHandle);

        public virtual extern event _IACTPLogEvents_ReceiveLogPacketDataEventHandler ReceiveLogPacketData;
    }
}
