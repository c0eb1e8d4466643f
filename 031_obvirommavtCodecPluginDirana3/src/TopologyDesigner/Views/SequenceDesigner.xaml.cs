/*
 * Code-behind for a WPF user control that loads its XAML layout on construction and implements
 * property-change notification, which only the RaisePropertyChanged helper fires.
 */
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;
using obviro.mm.avt.CodecPlugin.Dirana3.MVVMUtility.ViewModel;
using obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.Views
{
    /// <summary>
    /// Interaction logic for SequenceDesigner.xaml
    /// </summary>
    public partial class SequenceDesigner : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Being protected virtual, subclasses can reuse or override how notifications are sent.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // Skips raising when nothing has subscribed, since invoking a null delegate throws.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public SequenceDesigner()
        {
            // Builds the XAML-declared element tree; named children stay null until this runs.
            InitializeComponent();
        }
    }
}
