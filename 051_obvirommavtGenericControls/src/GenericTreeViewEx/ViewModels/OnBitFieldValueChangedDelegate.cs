namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
    /// <summary>
    /// Raised by a bit field node after its value has changed.
    /// </summary>
    internal delegate void OnBitFieldValueChangedDelegate(BitFieldTreeViewModel bitFieldTreeViewModel);
}
