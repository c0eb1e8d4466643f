/*
 * Lists line graphs in a WPF user control and reports visibility toggles. The constructor binds an
 * ObservableCollection as the ItemsSource of m_GraphUtilityList, so Add and Remove update the list
 * on screen. A toggle handler turns a row's Tag key and check state into an
 * OnLineGraphVisibilityModified call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace obviro.mm.avt.GenericControls.GraphViewV2
{
    /// <summary>
    /// Interaction logic for GraphUtilityUC.xaml
    /// </summary>
    public partial class GraphUtilityUC : UserControl
    {
        public delegate void NotifyDelegate(string msg);
        public delegate void NotifyVisibilityDelegate(string key, LineGraphProperties.LINE_VISIBILITY lineVisibility);
        /// <summary>
        /// Raised with the toggle's Tag key when a row is checked or unchecked, if a handler is
        /// attached.
        /// </summary>
        public event NotifyVisibilityDelegate OnLineGraphVisibilityModified;

        private System.Collections.ObjectModel.ObservableCollection<LineGraphProperties> m_lineGraphs;


        public GraphUtilityUC()
        {
            InitializeComponent();
            m_lineGraphs = new System.Collections.ObjectModel.ObservableCollection<LineGraphProperties>();
            m_GraphUtilityList.ItemsSource = m_lineGraphs;

        }
        #region Private Methods
        /// <summary>
        /// sender must be a ToggleButton whose IsChecked is true or false; a null IsChecked makes
        /// Value throw.
        /// </summary>
        private void OnModifyLineGraphVisibility(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Primitives.ToggleButton tb = sender as System.Windows.Controls.Primitives.ToggleButton;
            string key = tb.Tag as string;
            LineGraphProperties.LINE_VISIBILITY lineVisibility = tb.IsChecked.Value ? LineGraphProperties.LINE_VISIBILITY.SHOW : LineGraphProperties.LINE_VISIBILITY.HIDE;
            if (OnLineGraphVisibilityModified != null) OnLineGraphVisibilityModified(key, lineVisibility);
        }
        #endregion

        #region Public Method
        public void Add(string plotName, string plotKey, Color lineColor)
        {
            LineGraphProperties property = new LineGraphProperties(plotName, plotKey, lineColor);
            m_lineGraphs.Add(property);
        }
        public void Remove(LineGraphProperties property)
        {
            m_lineGraphs.Remove(property);
        }
        /// <summary>
        /// First throws InvalidOperationException when no entry has the key; with duplicate keys
        /// the earliest added entry wins.
        /// </summary>
        public LineGraphProperties GetLineGraphProperty(string plotKey)
        {
            return (from m in m_lineGraphs where m.PlotKey == plotKey select m).First<LineGraphProperties>();
        }
        #endregion
    }
}
