using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;

namespace obviro.mm.avt.BaseFeaturePluginNS.CalibrationView
{
  /// <summary>
  /// Event args for tab selection changed
  /// </summary>
  public class CalViewTabSelectionChangedEventArgs : EventArgs
  {
    private IList<ICalViewController> _addedCalViewControllers;
    private IList<ICalViewController> _removedCalViewControllers;

    /// <summary>
    /// List of newly added calibration view controllers
    /// </summary>
    public IList<ICalViewController> AddedCalViewControllers
    {
      get { return _addedCalViewControllers; }
    }

    /// <summary>
    /// List of removed calibration view controllers
    /// </summary>
    public IList<ICalViewController> RemovedCalViewControllers
    {
      get { return _removedCalViewControllers; }
    }
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="addedCalViewControllers">Newly added calibration view controllers</param>
    /// <param name="removedCalViewControllers">Removed calibration view controllers</param>
    public CalViewTabSelectionChangedEventArgs(IList<ICalViewController> addedCalViewControllers,
      IList<ICalViewController> removedCalViewControllers)
    {
      // The lists are stored as given, not copied.
      _addedCalViewControllers = addedCalViewControllers;
      _removedCalViewControllers = removedCalViewControllers;
    }
  }

  /// <summary>
  /// Calibration view tab item
  /// </summary>
  public class CalViewTabItem : TabItem
  {
    /// <summary>
    /// Calibration view controller associated with this tab item
    /// </summary>
    private ICalViewController _calViewController;

    /// <summary>
    /// Calibration view controller associated with this tab item
    /// </summary>
    public ICalViewController CalViewController
    {
      get { return _calViewController; }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="headerText">Header text</param>
    /// <param name="calViewController">Calibration view controller associated with this tab item</param>
    public CalViewTabItem(string headerText, ICalViewController calViewController)
    {
      this.Header = headerText;
      _calViewController = calViewController;
      // The view is fetched once, when the tab item is created, and becomes the tab's content.
      this.Content = _calViewController.GetCalibrationView();
    }
  }

  /// <summary>
  /// Notification Stack encapsulates the internal details of how notifications are displayed.
  /// </summary>
  public class NotificationStack : StackPanel
  {
    /// <summary>
    /// StackPanel to contain the notifications
    /// </summary>
    private StackPanel m_notificationStackPanel;
    /// <summary>
    /// List of notifications known to the stack
    /// </summary>
    private List<Notification> m_NotificationList;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="source">Container StackPanel</param>
    public NotificationStack(StackPanel source)
    {
      // Images are shown in the source panel, not in this StackPanel itself.
      m_notificationStackPanel = source;
      m_NotificationList = new List<Notification>();
    }

    /// <summary>
    /// Adds a new notification to the list
    /// </summary>
    /// <param name="notification">Notification to be added</param>
    public void Add(Notification notification)
    {
      // Duplicates are detected by the image already being in the panel. A second Add then changes
      // neither the list nor the panel, which keeps the two in step.
      if (m_notificationStackPanel.Children.Contains(notification.NotificationImage))
      {
        return;
      }
      m_NotificationList.Add(notification);
      m_notificationStackPanel.Children.Add(notification.NotificationImage);
    }

    /// <summary>
    /// Removes the notification from the display and memory
    /// </summary>
    /// <param name="notification">Notification to be removed</param>
    public void Remove(Notification notification)
    {
      // Removing a notification whose image is not shown does nothing.
      if (!m_notificationStackPanel.Children.Contains(notification.NotificationImage))
      {
        return;
      }
      m_NotificationList.Remove(notification);
      m_notificationStackPanel.Children.Remove(notification.NotificationImage);
    }

    /// <summary>
    /// Copies the to the target StackPanel from the source one.
    /// </summary>
    /// <param name="target">StackPanel to which this stack's contents are copied to</param>
    public void CopyTo(StackPanel target)
    {
      // The target's existing children are replaced, in the order the notifications were added.
      // The images move to the target, which then shows this stack's notifications.
      target.Children.Clear();
      foreach (Notification addedNotifications in m_NotificationList)
      {
        m_notificationStackPanel.Children.Remove(addedNotifications.NotificationImage);
        target.Children.Add(addedNotifications.NotificationImage);
      }
      m_notificationStackPanel = target;
    }
  }
}
