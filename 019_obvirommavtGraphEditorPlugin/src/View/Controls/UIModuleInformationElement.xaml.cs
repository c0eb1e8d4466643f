/*
 * Code-behind that only loads the XAML-defined content of this information view.
 */
using System.Windows.Controls;

namespace obviro.mm.avt.GraphEditorPlugin.View.Controls
{
    public partial class UIModuleInformationElement : UserControl
    {
        public UIModuleInformationElement()
        {
            InitializeComponent();
        }
    }

}
