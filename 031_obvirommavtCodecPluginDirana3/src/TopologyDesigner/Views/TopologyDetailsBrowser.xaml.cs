/*
 * WPF user-control code-behind whose constructor loads the XAML layout and whose
 * RaisePropertyChanged helper is the single place PropertyChanged is fired.
 */
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.Views
{
    /// <summary>
    /// Interaction logic for TopologyDetailsBrowser.xaml
    /// </summary>
    public partial class TopologyDetailsBrowser : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // Skipped when no listener is attached, avoiding a null invocation.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public TopologyDetailsBrowser()
        {
            // Instantiates the elements declared in the XAML file for this control.
            InitializeComponent();
        }
    }
}
