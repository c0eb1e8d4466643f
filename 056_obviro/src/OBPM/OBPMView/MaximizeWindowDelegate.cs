namespace OBPM.OBPMView
{
    /// <summary>
    /// A delegate to a class implementing this method should be provided to OBPMView which will be triggered whenever user
    /// performs a maximize / restore operation for the OBPMView window.
    /// </summary>
    public delegate bool MaximizeWindowDelegate();
}
