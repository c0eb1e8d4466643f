/*
 * Code-behind for the codec profile view control. The constructor loads its XAML, and
 * RaisePropertyChanged raises PropertyChanged only when a handler is attached.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.CodecPlugin.Dirana3.PathDesigner
{
    /// <summary>
    /// Interaction logic for CodecProfileView.xaml
    /// </summary>
    public partial class CodecProfileView : UserControl, INotifyPropertyChanged
    {
        public CodecProfileView()
        {
            InitializeComponent();
        }

        //
        // event
        //
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
