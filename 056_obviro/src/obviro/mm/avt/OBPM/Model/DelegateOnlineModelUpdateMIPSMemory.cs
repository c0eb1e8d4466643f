namespace obviro.mm.avt.OBPM.Model
{
    // Delegate for Updating MIPS/Memory in online connection mode
    public delegate void DelegateOnlineModelUpdateMIPSMemory(string strMIPSMemory);
}
