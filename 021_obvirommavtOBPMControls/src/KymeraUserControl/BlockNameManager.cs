using System.Windows;

namespace obviro.mm.avt.OBPM_Controls.KymeraUserControl
{
    /// <summary>
    /// Attached value that names the block a check box or toggle button of a topology view stands
    /// for; BaseTopologyUserCtl reads it when the button is checked or unchecked.
    /// </summary>
    public static class BlockNameManager
    {
        public static readonly DependencyProperty BlockNameProperty =
            DependencyProperty.RegisterAttached("BlockName", typeof(string), typeof(BlockNameManager), new PropertyMetadata(null));

        public static string GetBlockName(DependencyObject element)
        {
            return (string)element.GetValue(BlockNameProperty);
        }

        public static void SetBlockName(DependencyObject element, string value)
        {
            element.SetValue(BlockNameProperty, value);
        }
    }
}
