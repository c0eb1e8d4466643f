namespace obviro.mm.avt.OBPM.Controller
{
    // Delegate for Online Connection Update MCPS Event
    public delegate void DelegateOnlineContrUpdateMCPS(double mcps, double free);
}
