namespace obviro.mm.avt.GenericControls.GraphView
{
    /// <summary>
    /// Raised by a graph canvas after its size has changed and it has redrawn.
    /// </summary>
    public delegate void OnSizeChangedDelegate();
}
