namespace obviro.mm.avt.OBPM.Model
{
    // Delegate for Updating Heap information in online connection mode
    public delegate void DelegateOnlineModelUpdateHeap(int hCur, int hSize, int hMin, int pCur, int pSize, int pMin);
}
