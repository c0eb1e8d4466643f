namespace obviro.mm.avt.OBPM.Controller
{
    // Delegate for Online Connection Connection Change Event
    public delegate void DelegateOnlineCntrConnChanged();
}
