namespace obviro.mm.avt.OBPM.Controller
{
    // Delegate for Online Connection Update Statistics Event
    public delegate void DelegateOnlineContrUpdateStatistics(uint statInterfaceID, byte[] statData);
}
