/*
 * Code-behind of the path designer user control: the constructor loads the content declared in
 * XAML through InitializeComponent, and the class reports property changes through
 * INotifyPropertyChanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace obviro.mm.avt.CodecPlugin.PathDesigner
{
    /// <summary>
    /// Interaction logic for CodecPathDesignerView.xaml
    /// </summary>
    public partial class CodecPathDesignerView : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        public CodecPathDesignerView()
        {
            this.InitializeComponent();
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        // Create the OnPropertyChanged method to raise the event
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // The event is raised only when a handler is attached; with none, the call does
            // nothing.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
