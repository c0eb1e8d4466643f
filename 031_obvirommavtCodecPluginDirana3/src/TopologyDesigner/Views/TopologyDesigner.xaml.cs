/*
 * Code-behind for a WPF user control: the constructor loads the XAML layout, and PropertyChanged
 * notifications leave only through the RaisePropertyChanged helper, which passes the given
 * property name unchanged.
 */
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels;
using obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.Views;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.Views
{
    /// <summary>
    /// Interaction logic for TopologyDesigner.xaml
    /// </summary>
    public partial class TopologyDesigner : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Sender is this control; the name is not validated against real properties.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // An unsubscribed event is null and calling it would throw.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public TopologyDesigner()
        {
            // Loads the markup-defined children; must precede any access to them.
            InitializeComponent();
        }
    }
}
