/*
 * User control code-behind that loads its XAML and raises change notifications for its own
 * properties.
 */
using static obviro.mm.avt.UtilityLib.Common;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.CodecPlugin.PathDesigner.Views
{
    /// <summary>
    /// Interaction logic for CodecProfileConfigView.xaml
    /// </summary>
    public partial class CodecProfileConfigView : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Nothing is raised when no handler is subscribed; the notification goes out with the name
        /// that the caller passes in.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public CodecProfileConfigView()
        {
            InitializeComponent();
        }
    }

}
