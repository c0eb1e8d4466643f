/*
 * Turns the attribute names of an XML string's first node into grid view columns, adding one
 * column per distinct name. AddDependencyColumns parses the XML and passes each attribute name to
 * AddDependencyColumnToDataGrid, which formats the header and looks up a cell template by name in
 * a resource dictionary. m_ColumnHeaderList remembers which names already have a column, so
 * repeated calls add nothing new. Dispose clears that list, and selecting a dependency raises
 * OnControlUpdateRequested.
 */
namespace obviro.mm.avt.DataUpdateWizard.Views.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using obviro.mm.avt.UtilityLib.DefaultDataNS;
    using System.Xml;

    /// <summary>
    /// Interaction logic for DefaultDataDependenciesView.xaml
    /// </summary>
    public partial class DefaultDataDependenciesView : UserControl
    {
        #region  Member Variables ...
        /// <summary>
        /// Raw attribute names that already have a column; checked case-sensitively.
        /// </summary>
        private List<string> m_ColumnHeaderList;
        #endregion

        #region  Constructors ...
        public DefaultDataDependenciesView()
        {
            this.InitializeComponent();
            m_ColumnHeaderList = new List<string>();
        }
        #endregion

        #region Private Methods ...
        /// <summary>
        /// Formats the header as its first letter upper-cased and the rest lower-cased, so "DEVICE"
        /// shows as "Device".
        /// </summary>
        void AddDependencyColumnToDataGrid(string header)
        {
            GridViewColumn dependencyColumn = new GridViewColumn();
            
            string headerActual = header[0].ToString().ToUpper();
            headerActual = headerActual + header.Substring(1).ToLower();

            dependencyColumn.Header = headerActual;
            
            if (!m_ColumnHeaderList.Contains(header))
            {
                m_ColumnHeaderList.Add(header);
                // The template key is "Dependency_" plus the lower-cased name, so "DEVICE" looks
                // up "Dependency_device".
                DataTemplate dataTemplate = m_ResourceDict["Dependency_" + header.ToLower() ] as DataTemplate;
                dependencyColumn.CellTemplate = dataTemplate;
                if (!m_DependencyListGridView.Columns.Contains(dependencyColumn))
                {
                    m_DependencyListGridView.Columns.Add( dependencyColumn);
                }
            }
        }
        #endregion

        #region  Public Methods ...
        
        public void AddDependencyColumns(DefaultDataDependencies dependency)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while parsing.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(dependency.XmlStr);
            // Only the first child node of the document is read. Each attribute on it becomes a
            // column.
            XmlNode aNode = xmlDoc.FirstChild;
            foreach (XmlAttribute a in aNode.Attributes)
            {
                AddDependencyColumnToDataGrid(a.Name);
            }
        }

        #endregion

        #region  Event Handlers ...
        public event Action<KeyValuePair<Control, Control>> OnControlUpdateRequested;
        private void OnDefaultDataDependencySelected(object sender, RoutedEventArgs e)
        {
            // The pair passed to listeners always holds two nulls, so it only signals that a
            // selection happened.
            if (OnControlUpdateRequested != null) OnControlUpdateRequested(new KeyValuePair<Control, Control>(null, null));
        }
        #endregion

        #region Cleanup ...

        public void Dispose()
        {
            // Only the header record is cleared. Columns already in the grid stay in place.
            m_ColumnHeaderList.Clear();
        }

        #endregion
    }
}
