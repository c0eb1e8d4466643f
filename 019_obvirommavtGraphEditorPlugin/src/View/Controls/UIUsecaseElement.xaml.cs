/*
 * Builds the usecase view: one UISubGraphElement per subgraph view model, placed in a grid whose
 * rows and columns come from a topological sort done by the usecase view model. Construction
 * creates the children and then arranges them. ArrangeModules repeats the grid arrangement and
 * then asks each subgraph view model to arrange its modules. RIGHT_TO_LEFT flow mirrors the column
 * order; deselection is passed to the view model.
 */
using obviro.mm.avt.GraphEditor.Interfaces;
using obviro.mm.avt.GraphEditorPlugin.ViewModels.Controls;
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.GraphEditorPlugin.View.Controls
{
    /// <summary>
    /// Interaction logic for UIUsecaseElement.xaml
    /// </summary>
    public partial class UIUsecaseElement
    {
        protected UsecaseDataViewModel _usecaseDataViewModel;
        protected STREAM_DIRECTION _streamDirection;

        /// <summary>
        /// Applied on all four sides of each subgraph, so two neighbouring subgraphs end up 20
        /// apart.
        /// </summary>
        private const double MARGIN_FOR_EACH_SUBGRAPH = 10;

        public UIUsecaseElement(UsecaseDataViewModel usecaseDataViewModel)
        {
            InitializeComponent();

            // Copied once at construction; the enum value is not re-read if the view model later
            // changes.
            _streamDirection = usecaseDataViewModel._streamDirection;
            _usecaseDataViewModel = usecaseDataViewModel;
            // The usecase view model is the DataContext of this element, while each child subgraph
            // gets its own view model as DataContext below.
            DataContext = usecaseDataViewModel;
            InitializeUI();
        }

        private void InitializeUI()
        {
            CreateTheSubGraphsInGrid();
            ArrangeTheSubGraphsInGrid();
        }

        public UsecaseDataViewModel UsecaseViewModel
        {
            get { return _usecaseDataViewModel; }
        }

        #region Public Methods
        public void DeselectAll()
        {
            _usecaseDataViewModel.DeselectAll();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Elements come from the virtual GetSubGraphElement, so a subclass can supply another
        /// UISubGraphElement type.
        /// </summary>
        private void CreateTheSubGraphsInGrid()
        {
            foreach (SubGraphDataViewModel subGraphDataViewModel in _usecaseDataViewModel.SubGraphDataViewModelsList)
            {
                UISubGraphElement subGraphElement = GetSubGraphElement(subGraphDataViewModel);

                subGraphElement.Margin = new Thickness(MARGIN_FOR_EACH_SUBGRAPH);
                subGraphElement.HorizontalAlignment = HorizontalAlignment.Stretch;
                subGraphElement.VerticalAlignment = VerticalAlignment.Stretch;
                subGraphElement.DataContext = subGraphDataViewModel;
                {
                    SubGraphGrid.Children.Add(subGraphElement);
                }
            }
        }

        /// <summary>
        /// The grid is arranged first so subgraph positions are settled before each subgraph view
        /// model arranges its own modules.
        /// </summary>
        public void ArrangeModules()
        {
            ArrangeTheSubGraphsInGrid();

            // The foreach cast assumes SubGraphGrid holds only UISubGraphElement children; any
            // other child type would throw.
            foreach (UISubGraphElement subGraphElement in SubGraphGrid.Children)
            {
                SubGraphDataViewModel subGraph = subGraphElement.DataContext as SubGraphDataViewModel;
                if (subGraph != null)
                {
                    subGraph.ArrangeTheModules();
                }
            }
        }

        /// <summary>
        /// Resets each subgraph's sort state, runs the topological sort, and rebuilds the grid to
        /// the deepest column and row counts. Each child is then placed at its sorted cell.
        /// </summary>
        public void ArrangeTheSubGraphsInGrid()
        {
            //perform the Topology sort for the SubGraphs
            int greatestColumnDepth, greatestRowDepth;

            //first set all the subGraphs - visited flag, to false - later used in topology sort
            foreach (SubGraphDataViewModel subGraph in _usecaseDataViewModel.SubGraphDataViewModelsList)
            {
                // Cleared first because the sort reads IsVisited, and stale row or column numbers
                // from a previous arrangement would carry over.
                subGraph.IsVisited = false;
                subGraph.ColumnNumber = 0;
                subGraph.RowNumber = 0;
            }

            //uses IsVisited Flag
            _usecaseDataViewModel.PerformTopologySortOfSubGraphs(out greatestColumnDepth, out greatestRowDepth);

            //create the columns
            SubGraphGrid.ColumnDefinitions.Clear();
            {
                // Columns and rows are Auto-sized, so each takes the size of its largest subgraph
                // plus margin.
                for (int i = 0; i < greatestColumnDepth; i++)
                {
                    ColumnDefinition colDef = new ColumnDefinition();
                    colDef.Width = new GridLength(1, GridUnitType.Auto);
                    SubGraphGrid.ColumnDefinitions.Add(colDef);
                }

                //create the rows
                SubGraphGrid.RowDefinitions.Clear();

                {
                    for (int i = 0; i < greatestRowDepth; i++)
                    {
                        RowDefinition rowDef = new RowDefinition();
                        rowDef.Height = new GridLength(1, GridUnitType.Auto);
                        SubGraphGrid.RowDefinitions.Add(rowDef);
                    }

                    //position each child subGraph at the appropriate Grid Location
                    foreach (UISubGraphElement subGraphElement in SubGraphGrid.Children)
                    {
                        SubGraphDataViewModel subGraphDataViewModel = subGraphElement.DataContext as SubGraphDataViewModel;

                        // Any direction other than the two below sets no column, leaving the
                        // column the element already had.
                        switch (_streamDirection)
                        {
                            case STREAM_DIRECTION.LEFT_TO_RIGHT://COL_TO_ROW
                                Grid.SetColumn(subGraphElement, subGraphDataViewModel.ColumnNumber);
                                break;
                            case STREAM_DIRECTION.RIGHT_TO_LEFT://ROW_TO_COL:
                                //here we need to do some flipping.
                                Grid.SetColumn(subGraphElement, greatestColumnDepth - subGraphDataViewModel.ColumnNumber - 1);
                                break;
                        }
                        Grid.SetRow(subGraphElement, subGraphDataViewModel.RowNumber);
                    }
                }
            }
        }

        protected virtual UISubGraphElement GetSubGraphElement(SubGraphDataViewModel subGraphDataViewModel)
        {
            return new UISubGraphElement(subGraphDataViewModel, _streamDirection);
        }
        #endregion

    }
}
