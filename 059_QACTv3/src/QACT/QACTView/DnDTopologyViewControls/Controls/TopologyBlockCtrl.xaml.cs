/*
 * Code-behind for one block in the topology view: it hosts a supplied TopologyBlockControl and
 * shows status icons beside it. The constructor copies the topology id, selected indices and pid
 * list. It makes its own copies of the collections, so later changes to the caller's collections
 * don't reach the block, and it uses empty collections in place of null. The SelectedIndices and
 * PidList getters return these copies directly, so callers can modify them. The icons depend on
 * whether the module is enabled, on its vocoder module type and, for enabled modules only, on
 * whether it is required.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace QACT.QACTView.DnDTopologyViewControls.Controls
{
    /// <summary>
    /// Interaction logic for TopologyBlockCtrl.xaml
    /// </summary>
    public partial class TopologyBlockCtrl : UserControl
    {
        private uint _topologyId;
        public uint TopologyId
        {
            get { return _topologyId; }
        }

        /// <summary>
        /// These static images are created once for the class and shared by every block, not loaded
        /// again for each instance.
        /// </summary>
        public static BitmapImage m_disabledModuleBitmap = new BitmapImage(new Uri("pack://application:,,,/QACTLib;component/Images/error_red_128.png"));
        public static BitmapImage m_dynamicEnabledBitmap = new BitmapImage(new Uri("pack://application:,,,/QACTLib;component/Images/share_2a2b2c_128.png"));
        public static BitmapImage m_dynamicDisabledBitmap = new BitmapImage(new Uri("pack://application:,,,/QACTLib;component/Images/share_85898b_128.png"));
        public static BitmapImage m_volumeEnabledBitmap = new BitmapImage(new Uri("pack://application:,,,/QACTLib;component/Images/speaker-right_2a2b2c_128.png"));
        public static BitmapImage m_volumeDisabledBitmap = new BitmapImage(new Uri("pack://application:,,,/QACTLib;component/Images/speaker-right_85898b_128.png"));

        private Dictionary<TABLE_INDEX, uint> m_selectedIndices;
        public IDictionary<TABLE_INDEX, uint> SelectedIndices
        {
            get
            {
                return m_selectedIndices;
            }
        }

        private List<uint> m_pidList;
        public List<uint> PidList
        {
            get
            {
                return m_pidList;
            }
        }

        private RTC_MODULE_TYPE m_rtcModuleType;
        public RTC_MODULE_TYPE RtcModuleType
        {
            get
            {
                return m_rtcModuleType;
            }
        }

        public TopologyBlockCtrl(bool isModuleEnabled, uint topologyId, Dictionary<TABLE_INDEX, uint> tpBlockIndices, List<uint> pidList, TopologyBlockControl tpBlock, VOCODER_MODULE_TYPE type, RTC_MODULE_TYPE rtcModuleType, bool isModuleRequired)
        {
            // This must run first so that m_contentControl, m_imageSrc and m_imageStackPanel exist
            // before they are set below.
            InitializeComponent();

            _topologyId = topologyId;
            // A null argument becomes an empty dictionary, so SelectedIndices never returns null.
            if (tpBlockIndices == null)
            {
                m_selectedIndices = new Dictionary<TABLE_INDEX, uint>();
            }
            else
            {
                m_selectedIndices = new Dictionary<TABLE_INDEX, uint>(tpBlockIndices);
            }

            if (pidList == null)
            {
                m_pidList = new List<uint>();
            }
            else
            {
                m_pidList = new List<uint>(pidList);
            }
            m_contentControl.Content = tpBlock;
            m_rtcModuleType = rtcModuleType;

            // Enabled modules get the enabled images with tooltips; disabled modules get the
            // disabled images with no tooltip.
            if (true == isModuleEnabled)
            {
                // Only DYNAMIC and VOLUME set and show m_imageSrc; STATIC and any other value
                // leave it as the XAML declares it.
                switch (type)
                {
                    case VOCODER_MODULE_TYPE.DYNAMIC:
                        m_imageSrc.Source = m_dynamicEnabledBitmap;
                        m_imageSrc.Visibility = Visibility.Visible;
                        m_imageSrc.ToolTip = "Vocoder + Bandwidth Extension Dependent Module";
                        break;
                    case VOCODER_MODULE_TYPE.VOLUME:
                        m_imageSrc.Source = m_volumeEnabledBitmap;
                        m_imageSrc.Visibility = Visibility.Visible;
                        m_imageSrc.ToolTip = "Volume Dependent Module";
                        break;
                    case VOCODER_MODULE_TYPE.STATIC:
                        break;
                    default:
                        break;

                }

                // The marker is a new Image in the stack panel rather than m_imageSrc, so it can
                // appear beside a DYNAMIC or VOLUME icon. A disabled module that is not required
                // gets no marker.
                if (false == isModuleRequired)
                {
                    Image image = new Image();
                    image.Width = 15;
                    image.Margin = new Thickness(2, 0, 0, 0);
                    image.Source = m_disabledModuleBitmap;
                    image.ToolTip = "Not Required Module!";
                    m_imageStackPanel.Children.Add(image);
                }
                

            }
            else
            {
                // This makes the same choice by type as the enabled branch, but uses the disabled
                // images and sets no tooltip.
                switch (type)
                {
                    case VOCODER_MODULE_TYPE.DYNAMIC:
                        m_imageSrc.Source = m_dynamicDisabledBitmap;
                        m_imageSrc.Visibility = Visibility.Visible;
                        break;
                    case VOCODER_MODULE_TYPE.VOLUME:
                        m_imageSrc.Source = m_volumeDisabledBitmap;
                        m_imageSrc.Visibility = Visibility.Visible;
                        break;   
                    case VOCODER_MODULE_TYPE.STATIC:
                        break;
                    default:
                        break;

                }

            }
        }
    }
}
