/*
 * A WPF user control for one band's DRC settings that colours its title label and border from the
 * band's number. On the first Loaded event with a PerBandDRCConfigParam DataContext it builds one
 * brush from PaletteGenerator. The focus handlers then switch that brush's opacity between 0.8 and
 * 0.4. ShowAdvanceParams holds a Visibility that stays Collapsed unless set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interop;

namespace obviro.mm.avt.MBDRCFeaturePlugin
{
	/// <summary>
	/// Interaction logic for BandConfigCtrl.xaml
	/// </summary>
	public partial class BandConfigCtrl : System.Windows.Controls.UserControl
    {
        public static readonly DependencyProperty ShowAdvanceParamsProperty = DependencyProperty.RegisterAttached(
            "ShowAdvanceParams", typeof(Visibility), typeof(BandConfigCtrl), new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// The label background and the border share this one brush, so a single Opacity change
        /// restyles both. While it is null, the focus handlers do nothing.
        /// </summary>
        private SolidColorBrush m_bgSolidBrush = null;

        public Visibility ShowAdvanceParams
        {
            get { return (Visibility)GetValue(ShowAdvanceParamsProperty); }
            set { SetValue(ShowAdvanceParamsProperty, value); }
        }

        public static void SetShowAdvanceParams(BandConfigCtrl element, Visibility value)
        {
            element.SetValue(ShowAdvanceParamsProperty, value);
        }

        public static Visibility GeShowAdvanceParams(BandConfigCtrl element, Visibility value)
        {
            return (Visibility)element.GetValue(ShowAdvanceParamsProperty);
        }

		public BandConfigCtrl()
		{
			this.InitializeComponent();
		}

        /// <summary>
        /// To change band color when it's focused
        /// </summary>
        private void subBandDRCConfigUC_GotFocus(object sender, RoutedEventArgs e)
        {
            if (null != m_bgSolidBrush)
            {
                m_bgSolidBrush.Opacity = 0.8;
                lblBandTitle.Background = m_bgSolidBrush;
                brControlBorder.BorderBrush = m_bgSolidBrush;
            }
        }

        private void subBandDRCConfigUC_LostFocus(object sender, RoutedEventArgs e)
        {
            if (null != m_bgSolidBrush)
            {
                m_bgSolidBrush.Opacity = 0.4;
                lblBandTitle.Background = m_bgSolidBrush;
                brControlBorder.BorderBrush = m_bgSolidBrush;
            }
        }

        private void subBandDRCConfigUC_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the first Loaded event that finds a PerBandDRCConfigParam DataContext builds
            // the brush. Later Loaded events reuse it.
            if (null == m_bgSolidBrush)
            {
                if (this.DataContext is PerBandDRCConfigParam)
                {
                    int nBandNum = (int)(((PerBandDRCConfigParam)this.DataContext).BandNum);
                    m_bgSolidBrush = new System.Windows.Media.SolidColorBrush(PaletteGenerator.GetPalette(nBandNum));
                }
            }

            // Starts the control in the dimmed 0.4 state. The null event arguments are fine
            // because the handler never reads them.
            subBandDRCConfigUC_LostFocus(this, null);
        }
    }
}
