using System.Windows;

namespace QACTLib
{
    /// <summary>
    /// The about box: the version of the tool and the installed packages, read by AboutBoxVM.
    /// </summary>
    public partial class AboutBox : Window
    {
        public AboutBox()
        {
            InitializeComponent();
            DataContext = new AboutBoxVM();
        }
    }
}
