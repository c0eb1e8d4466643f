/*
 * A WPF Window used as a dialog for adding a profile entry. Its constructor builds the layout from
 * markup, and it declares handlers with the signatures for load, OK and Cancel.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CodecPlugin
{
    public partial class AddProfileEntryDialogViewWPF : Window
    {
        public AddProfileEntryDialogViewWPF()
        {
            InitializeComponent();
        }

        private void AddEntryDialog_Load(object sender, EventArgs e)
        {

        }

        private void m_btnOK_Click(object sender, RoutedEventArgs e)
        {

        }

        private void m_btnCancel_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
