/*
 * Builds a node showing one module's name, an icon chosen by its vocoder module type, and an extra
 * red marker when the module is not required. The three bitmaps are static, so all nodes share one
 * loaded instance of each image rather than decoding it again per node.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.ObteRa.DnDDesigners.Version1
{
    /// <summary>
    /// Interaction logic for ModuleInfoNodeCtrl.xaml
    /// </summary>
    public partial class ModuleInfoNodeCtrl : UserControl
    {
        /// <summary>
        /// Pack URIs load these images from the ObteRa assembly's embedded resources when the class
        /// is first used.
        /// </summary>
        public static BitmapImage m_dynamicEnabledBitmap = new BitmapImage(new Uri
                          ("pack://application:,,,/ObteRa;component/Resources/share_2a2b2c_128.png"));

        public static BitmapImage m_volumeEnabledBitmap = new BitmapImage(new Uri
                          ("pack://application:,,,/ObteRa;component/Resources/speaker-right_2a2b2c_128.png"));

        public static BitmapImage m_disabledModuleBitmap = new BitmapImage(new Uri
                          ("pack://application:,,,/ObteRa;component/Resources/error_red_128.png"));

        public ModuleInfoNodeCtrl(string moduleName, VOCODER_MODULE_TYPE type, bool isModRequired)
        {
            // Must run first, because it creates moduleNameTextBlock, imageSrc and imageStackPanel
            // from the XAML.
            InitializeComponent();
            this.moduleNameTextBlock.Text = moduleName;

            // Only DYNAMIC and VOLUME get an icon and are made visible; STATIC and any other type
            // leave imageSrc as the XAML sets it.
            switch (type)
            {
                case VOCODER_MODULE_TYPE.DYNAMIC:
                    {
                        this.imageSrc.Source = m_dynamicEnabledBitmap;
                        this.imageSrc.Visibility = Visibility.Visible;
                        break;
                    }
                case VOCODER_MODULE_TYPE.VOLUME:
                    {
                        this.imageSrc.Source = m_volumeEnabledBitmap;
                        this.imageSrc.Visibility = Visibility.Visible;
                        break;
                    }
                case VOCODER_MODULE_TYPE.STATIC:
                    break;
                default:
                    break;
            }
            // The marker is appended to imageStackPanel as a new 15-wide image with a 2-unit left
            // margin, so it sits beside any type icon.
            if (!isModRequired)
            {
                Image disabledImage = new Image();
                disabledImage.Width = 15;
                disabledImage.Margin = new Thickness(2, 0, 0, 0);
                disabledImage.Source = m_disabledModuleBitmap;
                imageStackPanel.Children.Add(disabledImage);

            }
        }
    }
}
