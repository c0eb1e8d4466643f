/*
 * A calibration view derived from BaseCalViewWPF whose content comes entirely from its markup,
 * built by InitializeComponent in the constructor.
 */
using System.Windows.Controls;
using System.Windows;
using CodecPlugin;

namespace CodecPlugin.CalibrationViews
{
    /// <summary>
    /// Interaction logic for GenericTreeView_SmartViewWPF.xaml
    /// </summary>
    public partial class GenericTreeView_SmartViewWPF : BaseCalViewWPF
    {
        public GenericTreeView_SmartViewWPF()
        {
            this.InitializeComponent();
        }
    }
}
