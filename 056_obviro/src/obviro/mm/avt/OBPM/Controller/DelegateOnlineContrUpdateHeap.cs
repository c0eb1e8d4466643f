namespace obviro.mm.avt.OBPM.Controller
{
    // Delegate for Online Connection Update Heap Usage Event
    public delegate void DelegateOnlineContrUpdateHeap(int hCur, int hSize, int hMin, int pCur, int pSize, int pMin);
}
