/*
 * User control code-behind that loads its markup and exposes a PropertyChanged event for bindings.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
namespace obviro.mm.avt.CodecPlugin.PathDesigner.Views
{
    /// <summary>
    /// Interaction logic for CodecProfileEditor.xaml
    /// </summary>
    public partial class CodecProfileEditor : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Returns without raising anything when there are no subscribers; otherwise it reports the
        /// given property name.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public CodecProfileEditor()
        {
            InitializeComponent();
        }
    }
}
