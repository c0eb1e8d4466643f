/*
 * Builds a legend grid with one row per map entry: a short line stroked in the entry's colour in
 * column 0, and the entry's name in the same colour in column 1. The constructor loads the
 * XAML-defined MainGrid first. Auto-height rows are added before any child is placed, so every row
 * index used later already exists.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace obviro.mm.avt.GenericControls.GraphView
{
    /// <summary>
    /// Interaction logic for LegendUserControl.xaml
    /// </summary>
    public partial class LegendUserControl : UserControl
    {
        private const double LINE_WIDTH = 20.0;

        public LegendUserControl(Dictionary<string, Color> rtmNameToColorMap)
        {
            InitializeComponent();
            InitializeGrid(rtmNameToColorMap);
        }

        private void InitializeGrid(Dictionary<string, Color> rtmNameToColorMap)
        {
            // The row count comes from the key count, so the rows and the later foreach stay in
            // step; an empty map adds no rows and no children.
            for (int iLoop = 0; iLoop < rtmNameToColorMap.Keys.Count; ++iLoop)
            {
                RowDefinition rd = new RowDefinition();
                rd.Height = new GridLength(1.0, GridUnitType.Auto);
                MainGrid.RowDefinitions.Add(rd);
            }

            int rowCount = 0;
            foreach (string rtmName in rtmNameToColorMap.Keys)
            {
                Line legendLine = new Line();
                legendLine.Width = LINE_WIDTH;
                legendLine.Stroke = new SolidColorBrush(rtmNameToColorMap[rtmName]);
                legendLine.X1 = 1;
                legendLine.Y1 = 1;
                // The stroke runs from X=1 to X=17, which fits inside the 20-unit LINE_WIDTH.
                legendLine.X2 = 17;
                legendLine.Y2 = 1;
                legendLine.VerticalAlignment = VerticalAlignment.Center;
                Grid.SetColumn(legendLine, 0);
                Grid.SetRow(legendLine, rowCount);

                TextBlock rtmNameTxtBlk = new TextBlock();
                rtmNameTxtBlk.Text = rtmName;
                rtmNameTxtBlk.FontSize = 12;
                rtmNameTxtBlk.FontFamily = new FontFamily("Verdana");
                rtmNameTxtBlk.Foreground = new SolidColorBrush(rtmNameToColorMap[rtmName]);
                Grid.SetColumn(rtmNameTxtBlk, 1);
                Grid.SetRow(rtmNameTxtBlk, rowCount);

                MainGrid.Children.Add(legendLine);
                MainGrid.Children.Add(rtmNameTxtBlk);

                // Entries take rows in dictionary enumeration order.
                rowCount++;
            }
        }
    }
}
