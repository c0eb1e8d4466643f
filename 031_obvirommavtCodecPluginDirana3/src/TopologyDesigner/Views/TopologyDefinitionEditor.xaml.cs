/*
 * WPF user-control code-behind that builds its XAML layout in the constructor and exposes
 * PropertyChanged, fired only through the RaisePropertyChanged helper.
 */
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.Views
{
    /// <summary>
    /// Interaction logic for TopologyDefinitionEditor.xaml
    /// </summary>
    public partial class TopologyDefinitionEditor : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so raising is skipped.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public TopologyDefinitionEditor()
        {
            // Creates and connects the elements declared in the markup.
            InitializeComponent();
        }
    }
}
