namespace obviro.mm.avt.OBPM.Controller
{
    // Delegate for Online Connection Update MIPS Memory Event
    public delegate void DelegateOnlineContrUpdateMIPSMemory(string strMIPSMemory);
}
