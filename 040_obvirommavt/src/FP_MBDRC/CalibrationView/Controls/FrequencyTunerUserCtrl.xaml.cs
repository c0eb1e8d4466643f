/*
 * Keeps three views of the crossover frequencies in step: the per-channel data objects, one
 * XOverFreqUserCtrl editor per crossover in m_xOverStackPanel, and the graph canvas.
 * UpdateMBDRCData must run first, because it builds the editors and stores the data that every
 * handler indexes into. An edit in an editor is range-checked and pushes its neighbours so the
 * crossovers stay in order, then the canvas redraws. Frequency and gain edits made on the canvas
 * are written back into the data and raise OnDataChanged. Axis labels are rebuilt after each data
 * update and after each canvas resize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Globalization;
using obviro.mm.avt.GenericControls.GraphView;
using obviro.mm.avt.MBDRCFeaturePlugin;

namespace obviro.mm.avt.FP_MBDRC.CalibrationView.Controls
{
    /// <summary>
    /// Interaction logic for FrequencyTunerUserCtrl.xaml
    /// </summary>
    public partial class FrequencyTunerUserCtrl : UserControl
    {
        #region Private Vars

        /// <summary>
        /// A control with N bands has N - 1 crossover frequencies.
        /// </summary>
        uint m_numBands;
        /// <summary>
        /// Half of this value is the highest crossover allowed. For example, 48000 allows up to
        /// 24000.
        /// </summary>
        uint m_samplingRate;
        /// <summary>
        /// Position i holds the editor for XOverFrequencies element i.
        /// </summary>
        List<XOverFreqUserCtrl> m_xOverFreqList;
        /// <summary>
        /// Null until a call to UpdateMBDRCData passes its checks. The handlers below write into
        /// the elements of this object and of m_configData.
        /// </summary>
        XOverFrequenciesUIParam.PerChannelFilterXOverFrequencies m_xOverFreqData;
        SubBandDRCConfigUIParam.PerChannelSubBandDRCConfig m_configData;
        #endregion

        #region Public Delegates
        public event NotifyDataChangeDelegate OnDataChanged;
        public event NotifySelectionChangedDelegate OnSelectionChanged;
        #endregion

        #region Constructor
        public FrequencyTunerUserCtrl()
        {
            InitializeComponent();

            m_xOverFreqList = new List<XOverFreqUserCtrl>();

            m_graphCrtlCanvas.OnSizeChanged += new OnSizeChangedDelegate(m_graphCrtlCanvas_OnSizeChanged);
            m_graphCrtlCanvas.OnFreqValueChanged += new NotifyFreqValueChange(m_graphCrtlCanvas_OnFreqValueChanged);
            m_graphCrtlCanvas.OnGainValueChanged += new NotifyGainValueChange(m_graphCrtlCanvas_OnGainValueChanged);
            m_graphCrtlCanvas.OnGainSelectionChanged += new OnGainSelectionChangedDelegate(m_graphCrtlCanvas_OnGainSelectionChanged);
        }

        void m_graphCrtlCanvas_OnGainSelectionChanged(int index)
        {
            if (OnSelectionChanged != null)
            {
                OnSelectionChanged(index);
            }
        }

        /// <summary>
        /// Stores the new makeup gain on the band at index, then notifies listeners. The index must
        /// be within DRCConfigData.
        /// </summary>
        void m_graphCrtlCanvas_OnGainValueChanged(int index, float value)
        {
            PerBandDRCConfigParam drcParam = m_configData.DRCConfigData.ElementAt(index);
            drcParam.Drc_makeup_gain = value;

            if (OnDataChanged != null)
            {
                OnDataChanged();
            }
        }

        /// <summary>
        /// A drag on the canvas updates both the stored crossover and its editor, so the two show
        /// the same value.
        /// </summary>
        void m_graphCrtlCanvas_OnFreqValueChanged(int index, long value)
        {
            XOverFrequenciesUIParam.PerChannelFilterXOverFrequencies.XOverFreqUI xOverParam = m_xOverFreqData.XOverFrequencies.ElementAt(index);
            xOverParam.XOverFreq = (uint)value;
            m_xOverFreqList[index].XOverFreq = (uint)value;

            if (OnDataChanged != null)
            {
                OnDataChanged();
            }
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Label positions come from the canvas, so they are recomputed after it resizes.
        /// </summary>
        void m_graphCrtlCanvas_OnSizeChanged()
        {
            UpdateAxisText();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Rebuilds the editors from scratch. If either list is null or empty, the method returns
        /// before any state changes.
        /// </summary>
        public void UpdateMBDRCData(uint numBands, uint samplingRate, 
            XOverFrequenciesUIParam.PerChannelFilterXOverFrequencies xOverFreqData, 
            SubBandDRCConfigUIParam.PerChannelSubBandDRCConfig configData)
        {
            if (xOverFreqData == null || xOverFreqData.XOverFrequencies.Count <= 0)
            {
                return;
            }

            if (configData == null || configData.DRCConfigData.Count <= 0)
            {
                return;
            }

            m_xOverFreqList.Clear();
            m_xOverStackPanel.Children.Clear();

            // There is one editor per crossover. For example, numBands = 4 gives indices 0, 1 and
            // 2.
            for (int index = 0; index < numBands - 1; index++)
            {
                XOverFrequenciesUIParam.PerChannelFilterXOverFrequencies.XOverFreqUI xOverParam = xOverFreqData.XOverFrequencies.ElementAt(index);
                // Values below 40 are raised to 40 in the source data itself, before the editor is
                // built. This is the same lower bound that xOverUICtrl_OnFrequencyChanged
                // enforces.
                if (xOverParam.XOverFreq < 40u)
                {
                    xOverParam.XOverFreq = 40u;
                }

                XOverFreqUserCtrl xOverUICtrl = new XOverFreqUserCtrl(index, xOverParam.XOverFreq, samplingRate / 2);
                xOverUICtrl.OnFrequencyChanged += new OnPropertyChangedDelegate(xOverUICtrl_OnFrequencyChanged);
                m_xOverFreqList.Add(xOverUICtrl);
                m_xOverStackPanel.Children.Add(xOverUICtrl);
            }

            // These are stored after the editors are built. The canvas then receives the same
            // objects.
            m_numBands = numBands;
            m_samplingRate = samplingRate;
            m_xOverFreqData = xOverFreqData;
            m_configData = configData;

            m_graphCrtlCanvas.UpdateMBDRCData(m_numBands, m_samplingRate, m_xOverFreqData, m_configData);
            UpdateAxisText();
        }

        /// <summary>
        /// Accepts a value only if it lies between 40 and half the sampling rate. An out-of-range
        /// value resets the editor to the stored value, shows a message, and leaves the data
        /// unchanged.
        /// </summary>
        void xOverUICtrl_OnFrequencyChanged(int index, uint value)
        {
            XOverFrequenciesUIParam.PerChannelFilterXOverFrequencies.XOverFreqUI xOverParam = m_xOverFreqData.XOverFrequencies.ElementAt(index);

            if (value < 40u || value > m_samplingRate / 2)
            {
                XOverFreqUserCtrl xOverUICtrl = m_xOverFreqList.ElementAt(index);
                xOverUICtrl.XOverFreq = xOverParam.XOverFreq;

                MessageBox.Show("Invalid value!", "Error!");
                return;
            }
            else
            {
                xOverParam.XOverFreq = value;
            }

            // Keeps the crossovers non-decreasing. Lower neighbours above the value are pulled
            // down to it, and higher neighbours below it are raised to it. For example, with 100,
            // 500, 2000, setting index 1 to 3000 gives 100, 3000, 3000.
            for (int i = index - 1; i >= 0; i--)
            {
                XOverFrequenciesUIParam.PerChannelFilterXOverFrequencies.XOverFreqUI lParam = m_xOverFreqData.XOverFrequencies.ElementAt(i);
                if (lParam.XOverFreq > value)
                {
                    // The handler is detached while the neighbour's editor is set. If that setter
                    // raises OnFrequencyChanged, this method is then not re-entered for the
                    // neighbour.
                    m_xOverFreqList[i].OnFrequencyChanged -= xOverUICtrl_OnFrequencyChanged;
                    m_xOverFreqList[i].XOverFreq = value;
                    m_xOverFreqList[i].OnFrequencyChanged += new OnPropertyChangedDelegate(xOverUICtrl_OnFrequencyChanged);

                    lParam.XOverFreq = value;
                }
            }

            // The bound m_numBands - 1 is the number of crossovers.
            for (int i = index + 1; i < m_numBands - 1; i++)
            {
                XOverFrequenciesUIParam.PerChannelFilterXOverFrequencies.XOverFreqUI lParam = m_xOverFreqData.XOverFrequencies.ElementAt(i);
                if (lParam.XOverFreq < value)
                {
                    m_xOverFreqList[i].OnFrequencyChanged -= xOverUICtrl_OnFrequencyChanged;
                    m_xOverFreqList[i].XOverFreq = value;
                    m_xOverFreqList[i].OnFrequencyChanged += new OnPropertyChangedDelegate(xOverUICtrl_OnFrequencyChanged);

                    lParam.XOverFreq = value;
                }
            }
            
            // Redraws the canvas from the updated data, including any neighbours moved above.
            m_graphCrtlCanvas.UpdateMBDRCData(m_numBands, m_samplingRate, m_xOverFreqData, m_configData);

            UpdateAxisText();
        }
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            
        }

        #endregion

        #region Private Helper Methods

        /// <summary>
        /// The canvas supplies maps from tick position to label text. A null map skips that axis.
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
        /// Measures the text with the block's own font settings. The block is not in the visual
        /// tree yet, so it has no layout size. The brush does not affect the result.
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
        /// Clears the chosen axis canvas and adds one label per tick. A type other than "X" or "Y"
        /// does nothing.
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

                    // Centres the label on the tick. For example, a tick at 100 with a label 20
                    // wide gives left = 90.
                    double xPos = xPosInitial - dummyWidth / 2;

                    Canvas.SetLeft(dummyText, xPos);
                    Canvas.SetTop(dummyText, 3);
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
                    double yPos = yPosInitial - dummyHeight / 2;
                    double dummyWidth = GetTBlockWidth(dummyText);
                    // Centres the label across the Y axis canvas. Before layout, ActualWidth is 0,
                    // so labels are centred on its left edge.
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
