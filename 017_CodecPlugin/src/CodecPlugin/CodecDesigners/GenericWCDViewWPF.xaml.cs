/*
 * A WPF codec designer view, derived from BaseCodecDesignerWPF, whose constructor builds the
 * markup-defined controls and whose button and tree-view event handlers all have empty bodies, so
 * raising those events changes no state here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CodecPlugin.CodecDesigners
{
    public partial class GenericWCDViewWPF : BaseCodecDesignerWPF
    {
        public GenericWCDViewWPF( WCDViewMode mode, string eventXML )
        {
            // InitializeComponent creates the controls declared in the paired XAML and attaches
            // these handlers; the mode and eventXML arguments are not read.
            InitializeComponent();
        }

        private void addButton_Click( object sender, RoutedEventArgs e )
        {}

        private void deleteButton_Click( object sender, RoutedEventArgs e )
        {}

        private void copyButton_Click( object sender, RoutedEventArgs e )
        {}

        private void pasteButton_Click( object sender, RoutedEventArgs e )
        {}

        private void setToFileButton_Click( object sender, RoutedEventArgs e )
        {}

        private void getFromFileButton_Click( object sender, RoutedEventArgs e )
        {}

        private void restoreDefaultsButton_Click( object sender, RoutedEventArgs e )
        {}

        protected void m_codecTreeView_KeyUp( object sender, System.Windows.Input.KeyEventArgs e )
        {}

        private void m_codecTreeView_MouseDoubleClick( object sender, MouseButtonEventArgs e )
        {}

        /// <summary>
        /// Public, unlike the other handlers, so code outside this class can call it directly.
        /// </summary>
        public void m_codecTreeView_SelectedItemChanged( object sender, RoutedPropertyChangedEventArgs<object> e )
        {}
    }
}
