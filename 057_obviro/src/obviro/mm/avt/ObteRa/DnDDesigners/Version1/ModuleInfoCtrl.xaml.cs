/*
 * Code-behind for a user control defined wholly by its XAML; the constructor only loads that
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.ObteRa.DnDDesigners.Version1
{
    /// <summary>
    /// Interaction logic for ModuleInfoCtrl.xaml
    /// </summary>
    public partial class ModuleInfoCtrl : UserControl
    {
        public ModuleInfoCtrl()
        {
            InitializeComponent();
        }
    }
}
