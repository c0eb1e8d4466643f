namespace obviro.mm.avt.OBPM.Model
{
    // Delegate for Updating MCPS information in online connection mode
    public delegate void DelegateOnlineModelUpdateMCPS(double mcps, double free);
}
