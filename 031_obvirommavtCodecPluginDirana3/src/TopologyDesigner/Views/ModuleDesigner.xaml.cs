/*
 * Code-behind for the module designer control that loads its XAML layout and exposes
 * PropertyChanged so bindings can observe this control.
 */
using obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.Views
{
    /// <summary>
    /// Interaction logic for ModuleDesigner.xaml
    /// </summary>
    public partial class ModuleDesigner : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// It is protected and virtual so subclasses can change how notifications go out, and it
        /// does nothing while no handler is subscribed.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public ModuleDesigner()
        {
            InitializeComponent();
        }
    }
}
