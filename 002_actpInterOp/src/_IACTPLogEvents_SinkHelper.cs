/*
 * Implements the callback interface in managed code and forwards each ReceiveLogPacketData call to
 * one stored delegate.
 */
using System.Runtime.InteropServices;

namespace actpInterOp
{
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IACTPLogEvents_SinkHelper : _IACTPLogEvents
    {
        public _IACTPLogEvents_ReceiveLogPacketDataEventHandler m_ReceiveLogPacketDataDelegate;

        /// <summary>
        /// Public and zeroed by the constructor; nothing in this class reads or changes it after
        /// that.
        /// </summary>
        public int m_dwCookie;

        public void ReceiveLogPacketData([In] short logcode, [In] int length, [In][MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UI1)] byte[] data)
        {
            // With no delegate stored, the callback is dropped rather than throwing.
            if (this.m_ReceiveLogPacketDataDelegate != null)
            {
                this.m_ReceiveLogPacketDataDelegate(logcode, length, data);
            }
        }

        internal _IACTPLogEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_ReceiveLogPacketDataDelegate = null;
        }
    }
}
