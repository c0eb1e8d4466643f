using System.Runtime.InteropServices;

namespace actpInterOp
{
    /// <summary>
    /// Managed event view of _IACTPLogEvents; subscriptions go through _IACTPLogEvents_EventProvider.
    /// </summary>
    [ComEventInterface(typeof(_IACTPLogEvents), typeof(_IACTPLogEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _IACTPLogEvents_Event
    {
        event _IACTPLogEvents_ReceiveLogPacketDataEventHandler ReceiveLogPacketData;
    }
}
