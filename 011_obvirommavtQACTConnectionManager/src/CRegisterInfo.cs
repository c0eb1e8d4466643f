namespace obviro.mm.avt.QACT.ConnectionManager
{
}
