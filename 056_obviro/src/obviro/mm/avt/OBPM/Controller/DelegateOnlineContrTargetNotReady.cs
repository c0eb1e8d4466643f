namespace obviro.mm.avt.OBPM.Controller
{
    // Delegate for Online Connection Target Not Ready.
    public delegate void DelegateOnlineContrTargetNotReady(bool bReady);
}
