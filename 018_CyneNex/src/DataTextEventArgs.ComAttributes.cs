namespace CyneNex
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Sequential layout and AutoDispatch let COM clients read this type late-bound.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), ComVisible(true), ClassInterface(ClassInterfaceType.AutoDispatch)]
    public partial class DataTextEventArgs
    {
    }
}
