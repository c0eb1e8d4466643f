namespace obviro.mm.avt.OBPM.Model
{
    // Delegate for Connecition changes.
    public delegate void DelegateOnlineModelConnChanged();
}
