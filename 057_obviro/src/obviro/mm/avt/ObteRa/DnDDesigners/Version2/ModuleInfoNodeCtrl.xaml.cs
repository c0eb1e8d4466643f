/*
 * Builds the node control for one vocoder module: it shows the module name, an icon chosen by
 * module type and, for modules that are not required, an extra error icon. The three bitmaps are
 * static, so every node control reuses the same images. The constructor has to run
 * InitializeComponent before it touches any named element.
 */
using System;
using System.Windows.Media.Imaging;
using ModuleDefinitionNS = obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

// ModuleInfo Node class
namespace obviro.mm.avt.ObteRa.DnDDesigners.Version2
{
    /// <summary>
    /// Control to display ModuleInfo in a vocoder node
    /// </summary>
    public partial class ModuleInfoNodeCtrl
    {
        /// <summary>
        /// Created once, when the type is first used, and shared by every node control instead of
        /// being loaded per node.
        /// </summary>
        public static BitmapImage m_dynamicEnabledBitmap = new BitmapImage(new Uri(@"pack://application:,,,/ObteRa;component/Resources/share_2a2b2c_128.png"));
        public static BitmapImage m_volumeEnabledBitmap = new BitmapImage(new Uri(@"pack://application:,,,/ObteRa;component/Resources/speaker-right_2a2b2c_128.png"));
        public static BitmapImage m_disabledModuleBitmap = new BitmapImage(new Uri(@"pack://application:,,,/ObteRa;component/Resources/error_red_128.png"));

        /// <summary>
        /// Creates the node control
        /// </summary>
        public ModuleInfoNodeCtrl(string moduleName, ModuleDefinitionNS.VOCODER_MODULE_TYPE type, bool isModRequired)
        {
            // Must come first, because it creates the named elements from the markup
            // (moduleNameTextBlock, imageSrc, imageStackPanel) that the following lines assign.
            InitializeComponent();

            moduleNameTextBlock.Text = moduleName;

            // Only DYNAMIC and VOLUME get an icon and are made visible. STATIC and any other value
            // leave imageSrc as the markup defines it.
            switch (type)
            {                
                case ModuleDefinitionNS.VOCODER_MODULE_TYPE.DYNAMIC:
                    imageSrc.Source = m_dynamicEnabledBitmap;
                    imageSrc.Visibility = System.Windows.Visibility.Visible;
                    break;
                case ModuleDefinitionNS.VOCODER_MODULE_TYPE.VOLUME:
                    imageSrc.Source = m_volumeEnabledBitmap;
                    imageSrc.Visibility = System.Windows.Visibility.Visible;
                    break;
                case ModuleDefinitionNS.VOCODER_MODULE_TYPE.STATIC:
                default:
                    //Keep the image hidden. Module is neither a dynamic module nor a volume control module.
                    break;
            }

            // A module that is not required gets one more 15-unit-wide error image with a 2-unit
            // left margin, appended to the end of the stack panel.
            if (!isModRequired)
            {
                System.Windows.Controls.Image disabledImage = new System.Windows.Controls.Image();
                disabledImage.Width = 15;
                disabledImage.Margin = new System.Windows.Thickness(2, 0, 0, 0);
                disabledImage.Source = m_disabledModuleBitmap;                
                imageStackPanel.Children.Add(disabledImage);
            }
        }
    }
}
