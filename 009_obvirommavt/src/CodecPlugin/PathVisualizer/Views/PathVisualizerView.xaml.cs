/*
 * User control code-behind that loads its XAML.
 */
using System.Windows.Controls;
using System.Windows;


namespace obviro.mm.avt.CodecPlugin.PathVisualizer.Views
{
    public partial class PathVisualizerView : UserControl
    {
        public PathVisualizerView()
        {
            InitializeComponent();
        }

   
        /// <summary>
        /// These three handlers have empty bodies, so zoom clicks and loading run no code here.
        /// </summary>
        private void ZoomPlusButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {

        }

        private void ZoomMinusButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
