/*
 * WPF user control code-behind whose constructor only loads the control's layout declared in XAML.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;

namespace obviro.mm.avt.ObteRa.DnDDesigners.Version2
{
    public partial class ModuleInfoCtrl : UserControl
    {
        public ModuleInfoCtrl()
        {
            // Named XAML elements stay null until this call loads the markup.
            InitializeComponent();
        }
    }

}
