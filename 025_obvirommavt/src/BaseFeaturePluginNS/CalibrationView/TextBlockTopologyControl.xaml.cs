/*
 * A topology block control that shows a module name and, optionally, a deprecation notice and a
 * licensing icon. Each constructor makes the control its own DataContext so the XAML can bind to
 * ModuleName and DeprecationNotification.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace obviro.mm.avt.BaseFeaturePluginNS.CalibrationView
{
  /// <summary>
  /// Interaction logic for TextBlockTopologyControl.xaml
  /// </summary>
  public partial class TextBlockTopologyControl: obviro.mm.avt.FeaturePlugin.TopologyBlockControl
  {
    string _moduleName;

    public string ModuleName { get { return _moduleName; } }

    public Visibility DeprecationNotification 
    { get { return m_DeprecationNotification.Visibility; } 
      set { m_DeprecationNotification.Visibility = value; } 
    }
    
    public TextBlockTopologyControl(obviro.mm.avt.FeaturePluginHost.CALIBRATION_MODE calMode, Dictionary<obviro.mm.avt.FeaturePluginHost.CALTABLE_INDEX, UInt32> indices, obviro.mm.avt.FeaturePlugin.IModuleData moduleData, string moduleName)
      :base(calMode, indices, moduleData)
    {
      _moduleName = moduleName;
      InitializeComponent();     
      this.DataContext = this;
    }

    /// <summary>
    /// Uses an unknown calibration mode with no indices or module data and draws the text in dark
    /// gray.
    /// </summary>
    public TextBlockTopologyControl(string moduleName)
      : base(obviro.mm.avt.FeaturePluginHost.CALIBRATION_MODE.CM_UNKNOWN, null, null)
    {
        _moduleName = moduleName;
        InitializeComponent();
        m_txtBlock.Foreground = new SolidColorBrush(Colors.DarkGray);
        this.DataContext = this;
    }

    /// <summary>
    /// Same as the name-only constructor; when isWhiteListed is false it also shows the shared
    /// license bitmap with a not-licensed tooltip.
    /// </summary>
    public TextBlockTopologyControl(string moduleName, bool isWhiteListed)
        : base(obviro.mm.avt.FeaturePluginHost.CALIBRATION_MODE.CM_UNKNOWN, null, null)
    {
        _moduleName = moduleName;
        InitializeComponent();
        m_txtBlock.Foreground = new SolidColorBrush(Colors.DarkGray);
        this.DataContext = this;
        if (!isWhiteListed)
        {
            m_iconImage.Source = m_licenseBitmapBitmap;
            m_iconImage.Visibility = System.Windows.Visibility.Visible;
            m_iconImage.ToolTip = "Module is not licensed!";
        }
    }

    public void ShowDeprecationNotification(bool isModuleDeprecated)
    {
        // Collapsed rather than Hidden, so the notice takes no layout space when the module is not
        // deprecated.
        DeprecationNotification = isModuleDeprecated ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
    }
    
    /// <summary>
    /// Loaded once from a pack URI in the FP_Framework assembly and shared by every instance.
    /// </summary>
    public static BitmapImage m_licenseBitmapBitmap = new BitmapImage(new Uri("pack://application:,,,/FP_Framework;component/Resources/lock_15x15.png"));
  }

}
