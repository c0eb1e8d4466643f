using obviro.mm.avt.OBPM.Controller;

namespace obviro.mm.avt.OBPM.Model
{
    // Delegate for Online Connection Complete status.
    public delegate void DelegateOnlineConnectionComplete(ConnectToDeviceParams connectionParams);
}
