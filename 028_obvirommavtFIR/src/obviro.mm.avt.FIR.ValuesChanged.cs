/*
 * Declares a callback type that takes no parameters and returns nothing, so handlers receive no
 * data.
 */
namespace obviro.mm.avt.FIR
{
    public delegate void ValuesChanged();
}
