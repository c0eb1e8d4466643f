using System.Windows.Controls;

namespace obviro.mm.avt.FluenceCustomControls.Views
{
    /// <summary>
    /// Tab page of the RTM tuning views (Analyze, AF Coeffs, Polar Plot): a plain TabItem, declared
    /// in their XAML and created in code with its name and header.
    /// </summary>
    public class CustomTabItem : TabItem
    {
        public CustomTabItem()
        {
        }
    }
}
