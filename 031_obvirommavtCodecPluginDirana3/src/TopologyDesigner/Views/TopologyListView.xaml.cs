/*
 * Code-behind for a WPF user control that constructs its XAML-defined layout and provides
 * PropertyChanged, raised only through the RaisePropertyChanged helper with the caller-supplied
 * property name.
 */
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;
using obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.Views
{
    /// <summary>
    /// Interaction logic for TopologyListView.xaml
    /// </summary>
    public partial class TopologyListView : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Overridable so derived controls can change notification behaviour.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // When nothing subscribes the event field is null, so nothing is sent.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public TopologyListView()
        {
            // Builds the control's markup-declared content; named elements are unavailable before
            // this call.
            InitializeComponent();
        }
    }
}
