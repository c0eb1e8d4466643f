/*
 * Code-behind for a WPF register comparison control with two comparison sides, each having a file
 * path box, a tab control, a custom option and separate scroll viewers. It exposes both path text
 * boxes to other code.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPlugin.Utility;
using obviro.mm.avt.CodecPluginHost;

namespace CodecPlugin
{
    public partial class RegComparerView : UserControl
    {        
        public RegComparerView(ICPH_RealtimeTuning host, List<ADIECodecInfo> adieCodecInfoList, string wcdXmlRegisterList, string wsaXmlRegisterList)
        {
            // This builds the named XAML controls, so the getters below return non-null boxes only
            // after construction.
            InitializeComponent();
        }

        private void CompareRegistersButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void FirstComparisonBrowseButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void SecondComparisonBrowseButton_Click(object sender, RoutedEventArgs e)
        {
        }

        public TextBox GetFirstComparisonFilePathTextBox()
        {
            // Returns the live control, so callers can read or set the first file path directly.
            return FirstComparisonFilePathTextBox;
        }

        public TextBox GetSecondComparisonFilePathTextBox()
        {
            // Same as the first getter, but for the second comparison side.
            return SecondComparisonFilePathTextBox;
        }

        private void FirstComparisonWCDScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

        }

        private void SecondComparisonWCDScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

        }

        private void FirstComparisonWSALeftScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

        }

        private void SecondComparisonWSALeftScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

        }

        private void FirstComparisonWSARightScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

        }

        private void SecondComparisonWSARightScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

        }

        private void FirstComparisonCustomRadioButton_Checked(object sender, RoutedEventArgs e)
        {
           
        }

        private void SecondComparisonCustomRadioButton_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void FirstComparisonTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void SecondComparisonTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
