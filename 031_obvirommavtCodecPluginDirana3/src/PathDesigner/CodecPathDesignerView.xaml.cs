/*
 * Code-behind for a user control that only runs the XAML initialisation and offers a
 * PropertyChanged event; PathDesignerController attaches the view model as DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

using obviro.mm.avt.CodecPlugin.Dirana3.PathDesigner;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Models;

namespace obviro.mm.avt.CodecPlugin.Dirana3.PathDesigner
{
    public partial class CodecPathDesignerView : UserControl, INotifyPropertyChanged
    {
        #region Properties Changed Helper

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        public CodecPathDesignerView()
        {
            InitializeComponent();
        }
    }
}
