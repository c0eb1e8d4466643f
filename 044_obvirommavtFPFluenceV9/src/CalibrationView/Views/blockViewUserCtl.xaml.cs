/*
 * Draws the block diagram for this topology on top of BaseTopologyUserCtl, which receives the
 * tooltip provider. The constructor stores the channel count and picks a microphone image for it.
 * Two overrides tell the base which blocks stay selected: Echo_Path_Delay always, and no RTM
 * blocks, whatever interface versions are passed in. A select-all checkbox handler flips a fixed
 * set of block checkboxes together. The microphone bitmaps are static, so they are loaded once and
 * shared by every instance.
 */
using System;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Input;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib;
using System.Windows.Media;
using obviro.mm.avt.GenericControls.GenericTreeViewEx;
using obviro.mm.avt.FluenceCustomControls.Views;
using obviro.mm.avt.OBPM_Controls.KymeraUserControl;
using obviro.mm.avt.HelpWindowUtilsNS.WPFUtility;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.Views
{
    /// <summary>
    /// Interaction logic for blockViewUserCtl.xaml
    /// </summary>
    partial class FFV_BlockViewUserCtl : BaseTopologyUserCtl
    {

        /// <summary>
        /// Defaults to one microphone; the constructor overwrites it before InitializeMicComponents
        /// reads it.
        /// </summary>
        private uint mNumMics = 1;

        public FFV_BlockViewUserCtl(IToolTipProvider toolTipProvider, uint numChannels)
            : base(toolTipProvider)
        {
            InitializeComponent();
            mNumMics = numChannels;
            // Must follow InitializeComponent, because it writes to m_img, which comes from the
            // XAML.
            InitializeMicComponents();
        }

        public override List<string> GetAlwaysSelectedBlocks(Dictionary<uint, uint?> interfaceIdToVersionMap)
        {
            // A new list is built on each call, so a caller may change it without affecting later
            // calls.
            List<string> list = new List<string>(){"Echo_Path_Delay"};
            return list;
        }

        public override List<string> GetAlwaysSelectedRTMBlocks(Dictionary<uint, uint?> interfaceIdToVersionMap)
        {
           List<string> list = new List<string>();
           return list;
        }


        public static BitmapImage m_singleMicBitmap = new BitmapImage(new System.Uri("pack://application:,,,/FP_FluenceV9;component/Resources/microphone_2a2b2c_128.png"));
        public static BitmapImage m_multiMicBitmap = new BitmapImage(new System.Uri("pack://application:,,,/FP_FluenceV9;component/Resources/microphone_multiple.png"));

        private void InitializeMicComponents() 
        {
            BitmapImage bitmapImage = null;
            // Exactly one microphone gets the single-mic image; any other count, including 0, gets
            // the multi-mic image.
            if (mNumMics == 1)
                bitmapImage = m_singleMicBitmap;
            else
                bitmapImage = m_multiMicBitmap;

            if (mNumMics == 1)
            {
                if (bitmapImage != null)
                    m_img.Source = bitmapImage;
                // The single-mic case shows the bitmap directly at a width of 30.
                m_img.Width = 30;
            }
            else
            {
                // The multi-mic case composes a drawing: the image fills a 256 by 256 square and
                // the count is drawn in parentheses near its right edge, so 4 mics gives "(4)" at
                // x 210, y 0 in size-50 Verdana.
                DrawingVisual dv = new DrawingVisual();

                using (DrawingContext dc = dv.RenderOpen())
                {
                    // The culture is fixed to en-us and the flow to left-to-right, independent of
                    // the user's settings.
                    FormattedText ft = new FormattedText("(" + mNumMics.ToString() + ")", System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                        System.Windows.FlowDirection.LeftToRight, new Typeface("Verdana"), 50, Brushes.Black);  // draw the text to the drawingcontext
                    ft.SetForegroundBrush(new SolidColorBrush(System.Windows.Media.Colors.Black));
                    double x = 210;
                    double y = 0;
                    dc.DrawImage(bitmapImage, new Rect(0, 0, 256, 256));
                    dc.DrawText(ft, new Point(x, y));

                }
                // convert the drawingcontext to an image
                if (bitmapImage != null)
                    m_img.Source = new DrawingImage(dv.Drawing);
                // The composed drawing is shown at a width of 70, wider than the single-mic case,
                // and the Image scales it to fit.
                m_img.Width = 70;
            }
        }

        public void UpdateMicImages(int numMics)
        {
        }

        private void m_selectAllCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            bool isChecked;
            bool unChecked;
            // Reads the select-all box's state: when it is checked, block boxes that are false are
            // set to true; otherwise, boxes that are true are set to false.
            if (m_selectAllCheckBox.IsChecked == true && m_selectAllCheckBox.IsChecked != null)
            {
                isChecked = false;
                unChecked = true;
            }
            else
            {
                isChecked = true;
                unChecked = false;
            }
            // The wait cursor is shown while the block checkboxes change and is then set to the
            // arrow, not to whatever cursor was there before.
            this.Cursor = Cursors.Wait;

            // A box changes only when its value equals isChecked, so a null (indeterminate) box
            // never matches and is left as it is; the same test runs for each of the eight block
            // checkboxes.
            if (mGainPreProc.IsChecked == isChecked && mGainPreProc.IsChecked != null)
            {
                mGainPreProc.IsChecked = unChecked;
            }
            if (mHpf.IsChecked == isChecked && mHpf.IsChecked != null)
            {
                mHpf.IsChecked = unChecked;
            }
            if (m_lecMics.IsChecked == isChecked && m_lecMics.IsChecked != null)
            {
                m_lecMics.IsChecked = unChecked;
            }
            if (m_lecCommon.IsChecked == isChecked && m_lecCommon.IsChecked != null)
            {
                m_lecCommon.IsChecked = unChecked;
            }
            if (m_bfDOA.IsChecked == isChecked && m_bfDOA.IsChecked != null)
            {
                m_bfDOA.IsChecked = unChecked;
            }
            if (mEcPP.IsChecked == isChecked && mEcPP.IsChecked != null)
            {
                mEcPP.IsChecked = unChecked;
            }
            if (mGainPostPrc.IsChecked == isChecked && mGainPostPrc.IsChecked != null)
            {
                mGainPostPrc.IsChecked = unChecked;
            }
            if (mGlobal.IsChecked == isChecked && mGlobal.IsChecked != null)
            {
                mGlobal.IsChecked = unChecked;
            }
            this.Cursor = Cursors.Arrow;
        }
    }
}
