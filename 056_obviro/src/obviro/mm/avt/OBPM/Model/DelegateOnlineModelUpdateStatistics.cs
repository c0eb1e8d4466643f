namespace obviro.mm.avt.OBPM.Model
{
    // Delegate for Updating Statistics information in online connection mode
    public delegate void DelegateOnlineModelUpdateStatistics(uint statInterfaceID, byte[] statData);
}
