/*
 * BaseCalViewWPF is a UserControl base with no added members. GenericTreeView_ANCViewWPF derives
 * from it and builds its layout from markup.
 */
using System.Windows;
using System.Windows.Controls;
using CodecPlugin;


namespace CodecPlugin.CalibrationViews
{
    public class BaseCalViewWPF : UserControl
    {
        public BaseCalViewWPF()
        {

        }
    }

    public partial class GenericTreeView_ANCViewWPF : BaseCalViewWPF
    {
        public GenericTreeView_ANCViewWPF()
        {
            this.InitializeComponent();
        }
    }
}
