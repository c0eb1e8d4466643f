/*
 * Wraps a DRC graph canvas with X and Y axis label canvases. UpdateMBDRCData forwards the
 * configuration and the selected band to the canvas. Labels are rebuilt only when the canvas
 * raises SizeChanged, not by UpdateMBDRCData itself.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Globalization;
using obviro.mm.avt.MBDRCFeaturePlugin;

namespace obviro.mm.avt.FP_MBDRC.CalibrationView.Controls
{
    /// <summary>
    /// Interaction logic for MBDRCGraphControl.xaml
    /// </summary>
    public partial class MBDRCGraphControl : UserControl
    {
        #region Constructor
        
        public MBDRCGraphControl()
        {
            InitializeComponent();

            // Tick positions are canvas coordinates, so the labels must be placed again whenever
            // the canvas size changes.
            m_graphCrtlCanvas.SizeChanged += new SizeChangedEventHandler(m_graphCrtlCanvas_SizeChanged);
        }

        void m_graphCrtlCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateAxisText();
        }

        #endregion

        #region Private Helper Methods

        /// <summary>
        /// A null configuration is ignored. selectedBand is passed through unchecked.
        /// </summary>
        internal void UpdateMBDRCData(SubBandDRCConfigUIParam.PerChannelSubBandDRCConfig configData, int selectedBand)
        {
            if (configData == null)
            {
                return;
            }
            
            m_graphCrtlCanvas.UpdateMBDRCData(configData, selectedBand);
        }

        /// <summary>
        /// A null map from the canvas leaves that axis's existing labels in place.
        /// </summary>
        void UpdateAxisText()
        {
            Dictionary<double, string> xAxisMarksDict = m_graphCrtlCanvas.GetXaxisData();
            if (xAxisMarksDict != null)
            {
                PlotAxis(xAxisMarksDict, "X");
            }

            Dictionary<double, string> yAxisMarksDict = m_graphCrtlCanvas.GetYaxisData();
            if (yAxisMarksDict != null)
            {
                PlotAxis(yAxisMarksDict, "Y");
            }
        }

        /// <summary>
        /// Uses FormattedText because the new TextBlock has not been measured by layout yet.
        /// </summary>
        double GetTBlockWidth(TextBlock tBlock)
        {
            var formattedText = new FormattedText(tBlock.Text,
                CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(tBlock.FontFamily, tBlock.FontStyle, tBlock.FontWeight, tBlock.FontStretch),
                tBlock.FontSize,
                Brushes.Black);
            return formattedText.Width;
        }

        double GetTBlockHeight(TextBlock tBlock)
        {
            var formattedText = new FormattedText(tBlock.Text,
                CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(tBlock.FontFamily, tBlock.FontStyle, tBlock.FontWeight, tBlock.FontStretch),
                tBlock.FontSize,
                Brushes.Black);
            return formattedText.Height;
        }

        /// <summary>
        /// Each call clears the chosen axis canvas and places one label per tick. Any type other
        /// than "X" or "Y" does nothing.
        /// </summary>
        void PlotAxis(Dictionary<double, string> axisData, string type)
        {
            if (type == "X")
            {
                m_xAxisCanvas.Children.Clear();
                foreach (double tickPos in axisData.Keys)
                {
                    double xPosInitial = (double)tickPos;

                    TextBlock dummyText = new TextBlock();
                    dummyText.Text = axisData[xPosInitial];
                    double dummyWidth = GetTBlockWidth(dummyText);

                    // For example, a tick at 200 with a label 30 wide gives left = 185.
                    double xPos = xPosInitial - dummyWidth / 2;
                    
                    Canvas.SetLeft(dummyText, xPos);
                    // The label's top edge sits at the vertical middle of the axis canvas. For
                    // example, a height of 30 gives top = 15.
                    Canvas.SetTop(dummyText, m_xAxisCanvas.ActualHeight / 2);
                    m_xAxisCanvas.Children.Add(dummyText);
                }
            }

            if (type == "Y")
            {
                m_yAxisCanvas.Children.Clear();
                foreach (double tickPos in axisData.Keys)
                {
                    double yPosInitial = (double)tickPos;

                    TextBlock dummyText = new TextBlock();
                    dummyText.Text = axisData[yPosInitial];

                    double dummyHeight = GetTBlockHeight(dummyText);
                    // Centres the label vertically on its tick. For example, a tick at 50 with
                    // text 16 high gives top = 42.
                    double yPos = yPosInitial - dummyHeight / 2;
                    double dummyWidth = GetTBlockWidth(dummyText);
                    // Centres the label horizontally within the Y axis canvas.
                    double xPos = m_yAxisCanvas.ActualWidth / 2 - dummyWidth / 2;
                    Canvas.SetTop(dummyText, yPos);
                    Canvas.SetLeft(dummyText, xPos);
                    m_yAxisCanvas.Children.Add(dummyText);
                }
            }
        }


        #endregion
    }
}
