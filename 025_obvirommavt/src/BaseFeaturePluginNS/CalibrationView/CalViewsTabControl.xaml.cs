using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static obviro.mm.avt.UtilityLib.Tokens;

namespace obviro.mm.avt.BaseFeaturePluginNS.CalibrationView
{
  /// <summary>
  /// Contains the TabControl which is used to display multiple calibration views.
  /// </summary>
  internal partial class CalViewsTabControl : UserControl, INotifyPropertyChanged
  {
    /// <summary>
    /// Stacks which are the notification images
    /// </summary>
    private NotificationStack m_notifications;

    /// <summary>
    /// Contructor
    /// </summary>
    public CalViewsTabControl()
    {
      this.InitializeComponent();
      (this.Content as FrameworkElement).DataContext = this;
      _helpRequested = false;
      _helpButtonVisibility = Visibility.Visible;
      // Notification images are shown in the m_NotificationStack panel declared in XAML.
      m_notifications = new NotificationStack(m_NotificationStack);
    }

    /// <summary>
    /// Clears the helpRequested field in the underlying control
    /// </summary>
    public void ClearHelpRequestedFlag()
    {
      _helpRequested = false;
    }

    private Boolean _helpRequested;
    private String _errorMsg;
    private Visibility _helpButtonVisibility;
    /// <summary>
    /// This field is public so that we can add a binding from XAML
    /// to set VisibilityProperty of the error panel.
    /// </summary>
    public String ErrorMsg
    {
      get { return _errorMsg; }
      set
      {
        // Only null hides the error overlay. Any other value shows it over both grid rows,
        // covering the tabs.
        _errorMsg = value;
        RaisePropertyChanged("ErrorMsg");
      }
    }

    /// <summary>
    /// This field is public so that we can add a binding from XAML
    /// to set VisibilityProperty of the help control.
    /// </summary>
    public Visibility HelpButtonVisibility
    {
      get { return _helpButtonVisibility; }
      set
      {
        _helpButtonVisibility = value;
        RaisePropertyChanged("HelpButtonVisibility");
      }
    }

    /// <summary>
    /// Event fired when the tab selection changed
    /// </summary>
    public event EventHandler<CalViewTabSelectionChangedEventArgs> CalViewSelectionChanged;

    /// <summary>
    /// Event fired when help info is requested for any item int he control by clicking on it
    /// and help has been requested by pressing the Help button 
    /// </summary>
    public event Action<String> HelpRequested;

    #region INotifyPropertyChanged Members

    /// <summary>
    /// PropertyChanged event handler
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Function involed when a property has changed
    /// </summary>
    /// <param name="propertyName"></param>
    protected virtual void RaisePropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }
    #endregion

    /// <summary>
    /// Adds a new TabItem for the input view controller and selects it
    /// </summary>
    /// <param name="header">Header text for this TabItem. Will be the text displayed for the tab</param>
    /// <param name="calViewController">View controller</param>
    public void AddTab(String header, ICalViewController calViewController)
    {
      CalViewTabItem tabItem = new CalViewTabItem(header, calViewController);
      this.tabControl.Items.Add(tabItem);
      // The new tab is always selected. For the first tab nothing was selected before, so the
      // holder does not hear about it.
      this.tabControl.SelectedIndex = this.tabControl.Items.Count - 1;
    }

    /// <summary>
    /// Returns the calibration view controller which is currently visible
    /// </summary>
    /// <returns></returns>
    public ICalViewController GetSelectedCalView()
    {
      // With no selection, the first tab is used as the visible one.
      if (this.tabControl.SelectedItem == null && this.tabControl.Items.Count > 0)
      {
        CalViewTabItem firstCalViewTab = this.tabControl.Items[0] as CalViewTabItem;
        if(firstCalViewTab != null)
        {
          return firstCalViewTab.CalViewController;
        }
      }

      CalViewTabItem calViewTab = this.tabControl.SelectedItem as CalViewTabItem;
      if (calViewTab != null)
      {
        return calViewTab.CalViewController;
      }
      return null;
    }

    /// <summary>
    /// Event handler to handle SelectionChanged in the underlying Tab Control. 
    /// Raises the CalViewSelectionChanged event to communicate to the holder that the 
    /// tab selection has changed, and data may need to be changed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (CalViewSelectionChanged != null)
      {
        IList<ICalViewController> addedCalView = e.AddedItems.OfType<CalViewTabItem>().Select(item => item.CalViewController).ToList();
        IList<ICalViewController> removedCalView = e.RemovedItems.OfType<CalViewTabItem>().Select(item => item.CalViewController).ToList();

        CalViewTabSelectionChangedEventArgs calViewTabSelectionChangedEventArgs =
          new CalViewTabSelectionChangedEventArgs(addedCalView, removedCalView);

        // Forwarded only when one tab replaces another. The initial selection, and clearing all
        // tabs, which removes items without adding any, are not forwarded.
        if (addedCalView.Count > 0 && removedCalView.Count > 0)
        {
          CalViewSelectionChanged(this, calViewTabSelectionChangedEventArgs);
        }
      }
    }

    #region External events

    #region Command Events
    /// <summary>
    /// Event in XAML triggered when the Help command is executed. Requests help
    /// for the module as a whole
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        HelpRequested(string.Empty);
        // Marked handled so the Help command does not go on to other bindings higher up.
        e.Handled = true;
    }
    #endregion

    /// <summary>
    /// Event fired when Help button is clicked. Sets _helpRequested flag and shows the
    /// help selection pointer. While _helpRequested is true, the next mouse click on the
    /// control is "eaten" to display the help for the item displayed where clicked.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void HelpButton_Click(object sender, RoutedEventArgs e)
    {
      // Arms help mode. The next mouse press inside this control is consumed by
      // UserControl_PreviewMouseDown.
      _helpRequested = true;

      var windowHandle = PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource;
      IntPtr handle = windowHandle.Handle;
      HelpWindowUtilsNS.HelpWindowUtils.ShowSelectionPointer(handle);
    }

    /// <summary>
    /// Event fired when mouse button is down within this user control. If Help was requested
    /// becasue of a call to Help Button, marks this event as handled, and bubbling down is stopped
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void UserControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      if (_helpRequested)
      {
        // Handled in the preview phase, so the click does not reach the control under the pointer.
        // The controller gets screen coordinates.
        e.Handled = true;

        Point p = this.PointToScreen(e.GetPosition(this));
        int x = (int)p.X;
        int y = (int)p.Y;
        ICalViewController selectedCalView = GetSelectedCalView();
        String s = selectedCalView != null ? selectedCalView.GetHelpKeywordAtPoint(x, y) : null;
        if (s != null && s != "")
        {
          HelpRequested(s);
        }
        else
        {
          HelpRequested(String.Empty);
        }
      }
      // Cleared on every mouse press, so help mode lasts for exactly one click.
      _helpRequested = false;
    }

    /// <summary>
    /// Event fired when the user control is loaded
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      // A reload of the control drops any pending help mode.
      _helpRequested = false;
    }

    #endregion

    /// <summary>
    /// Updates the notification stack to provide a visualization of 
    /// notifications in the utilities
    /// </summary>
    /// <param name="opcode">Remove or add</param>
    /// <param name="notificationName">Notification being modified</param>
    /// <param name="msg">Format message for the notification</param>
    public void ModifyNotificationStack(NOTIFICAION_OP opcode, String notificationName, String msg = "")
    {
      // A new Notification is built for each call. Remove only finds an entry when this new
      // instance's image is already a child of the panel.
      Notification notification = new Notification(notificationName, msg);
      switch (opcode)
      {
        case NOTIFICAION_OP.REMOVE:
          m_notifications.Remove(notification);
          break;
        case NOTIFICAION_OP.ADD:
          m_notifications.Add(notification);
          break;
        // Any other opcode is ignored.
        default:
          break;
      }
    }
  }
}
