namespace obviro.mm.avt.OBPM.Model
{
    // Delegate for Online Connection Target is not ready.
    public delegate void DelegateOnlineModelTargetNotReady(bool bReady);
}
