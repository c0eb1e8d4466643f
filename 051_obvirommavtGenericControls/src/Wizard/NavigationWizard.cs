/*
 * Hosts a sequence of NavigationWizardPage items and steps through them with five routed commands.
 * The constructor binds Help, Cancel, Back, Next and Finish to private action and predicate pairs.
 * Each action except Help first raises a cancellable event, and only moves SelectedPage or closes
 * the host window if the handlers leave Cancelled false. Moving uses the current page's explicit
 * NextPage or PreviousPage link when there is one, and otherwise the neighbouring index in Items.
 * Changing SelectedPage raises SelectedPageChanged and then calls RaiseEnter on the new page.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Input;

namespace obviro.mm.avt.GenericControls.Wizard
{
  /// <summary>
  /// Items must be NavigationWizardPage instances, because OnItemsChanged rejects anything else.
  /// The index fallbacks below can therefore cast neighbouring items to pages.
  /// </summary>
  public class NavigationWizard : ItemsControl
  {

    #region Dependency Properties

    /// <summary>
    /// The visibility properties hold a Visibility value rather than a bool, so they can be bound
    /// directly to an element's Visibility. All defaults are set in the static constructor.
    /// </summary>
    public static readonly DependencyProperty IsHelpButtonVisibleProperty;
    public static readonly DependencyProperty IsHelpButtonEnabledProperty;

    public static readonly DependencyProperty IsCancelButtonVisibleProperty;
    public static readonly DependencyProperty IsCancelButtonEnabledProperty;
    /// <summary>
    /// When true, which is the default, a Cancel that no handler vetoes closes the window hosting
    /// the wizard with a false dialog result.
    /// </summary>
    public static readonly DependencyProperty CloseWindowWhenCancelledProperty;

    public static readonly DependencyProperty IsBackButtonVisibleProperty;
    public static readonly DependencyProperty IsBackButtonEnabledProperty;

    public static readonly DependencyProperty IsNextButtonVisibleProperty;
    public static readonly DependencyProperty IsNextButtonEnabledProperty;

    public static readonly DependencyProperty IsFinishButtonVisibleProperty;
    public static readonly DependencyProperty IsFinishButtonEnabledProperty;
    /// <summary>
    /// When true, which is the default, a Finish that no handler vetoes closes the host window with
    /// a true dialog result.
    /// </summary>
    public static readonly DependencyProperty CloseWindowWhenFinishedProperty;

    /// <summary>
    /// Holds the current page. Its change callback raises SelectedPageChanged and the page's enter
    /// notification. It stays null until items exist or it is set explicitly.
    /// </summary>
    public static readonly DependencyProperty SelectedPageProperty;
    #region Property Wrappers
    public Visibility IsHelpButtonVisible
    {
      get
      {
        return (Visibility)GetValue(IsHelpButtonVisibleProperty);
      }
      set
      {
        SetValue(IsHelpButtonVisibleProperty, value);
      }
    }
    public bool IsHelpButtonEnabled
    {
      get
      {
        return (bool)GetValue(IsHelpButtonEnabledProperty);
      }
      set
      {
        SetValue(IsHelpButtonEnabledProperty, value);
      }
    }
    public Visibility IsCancelButtonVisible
    {
      get
      {
        return (Visibility)GetValue(IsCancelButtonVisibleProperty);
      }
      set
      {
        SetValue(IsCancelButtonVisibleProperty, value);
      }
    }
    public bool IsCancelButtonEnabled
    {
      get
      {
        return (bool)GetValue(IsCancelButtonEnabledProperty);
      }
      set
      {
        SetValue(IsCancelButtonEnabledProperty, value);
      }
    }
    public bool CloseWindowWhenCancelled
    {
      get
      {
        return (bool)GetValue(CloseWindowWhenCancelledProperty);
      }
      set
      {
        SetValue(CloseWindowWhenCancelledProperty, value);
      }
    }
    public Visibility IsBackButtonVisible
    {
      get
      {
        return (Visibility)GetValue(IsBackButtonVisibleProperty);
      }
      set
      {
        SetValue(IsBackButtonVisibleProperty, value);
      }
    }
    public bool IsBackButtonEnabled
    {
      get
      {
        return (bool)GetValue(IsBackButtonEnabledProperty);
      }
      set
      {
        SetValue(IsBackButtonEnabledProperty, value);
      }
    }
    public Visibility IsNextButtonVisible
    {
      get
      {
        return (Visibility)GetValue(IsNextButtonVisibleProperty);
      }
      set
      {
        SetValue(IsNextButtonVisibleProperty, value);
      }
    }
    public bool IsNextButtonEnabled
    {
      get
      {
        return (bool)GetValue(IsNextButtonEnabledProperty);
      }
      set
      {
        SetValue(IsNextButtonEnabledProperty, value);
      }
    }
    public Visibility IsFinishButtonVisible
    {
      get
      {
        return (Visibility)GetValue(IsFinishButtonVisibleProperty);
      }
      set
      {
        SetValue(IsFinishButtonVisibleProperty, value);
      }
    }
    public bool IsFinishButtonEnabled
    {
      get
      {
        return (bool)GetValue(IsFinishButtonEnabledProperty);
      }
      set
      {
        SetValue(IsFinishButtonEnabledProperty, value);
      }
    }
    public bool CloseWindowWhenFinished
    {
      get
      {
        return (bool)GetValue(CloseWindowWhenFinishedProperty);
      }
      set
      {
        SetValue(CloseWindowWhenFinishedProperty, value);
      }
    }
    public NavigationWizardPage SelectedPage
    {
      get
      {
        return (NavigationWizardPage)GetValue(SelectedPageProperty);
      }
      set
      {
        SetValue(SelectedPageProperty, value);
      }
    }
    /// <summary>
    /// This static callback is registered in the property metadata. It forwards the typed old and
    /// new pages to the overridable instance method and ignores senders that are not a
    /// NavigationWizard.
    /// </summary>
    private static void OnSelectedPageChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
      var navigationWizard = obj as NavigationWizard;
      if (navigationWizard != null)
      {
        navigationWizard.OnSelectedPageChanged((NavigationWizardPage)e.OldValue, (NavigationWizardPage)e.NewValue);
      }
    }
    /// <summary>
    /// Subscribers see the change before the new page runs RaiseEnter. A change to null still
    /// raises the event but enters no page. An override that skips the base call suppresses both.
    /// </summary>
    protected virtual void OnSelectedPageChanged(NavigationWizardPage oldValue, NavigationWizardPage newValue)
    {
      var args = new SelectedPageChangedEventArgs(oldValue, newValue);

      if (SelectedPageChanged != null)
      {
        SelectedPageChanged(this, args);
      }
      if (newValue != null)
      {
        newValue.RaiseEnter();
      }
    }
    #endregion
    #endregion
    #region Events
    /// <summary>
    /// Handlers of the cancellable events can set Cancelled to true to stop the navigation or
    /// window close that follows. With no subscribers, the action goes on as if nobody objected.
    /// </summary>
    public event EventHandler OnHelpRequested;
    public event EventHandler<CancellableEventArgs> OnCancelRequested;
    public event EventHandler<CancellableEventArgs> OnBackPageRequested;
    public event EventHandler<CancellableEventArgs> OnNextPageRequested;
    public event EventHandler<CancellableEventArgs> OnFinished;
    public event EventHandler<SelectedPageChangedEventArgs> SelectedPageChanged;
    #endregion
    /// <summary>
    /// Registers every dependency property with its default. All buttons start visible and enabled
    /// except Finish, which starts disabled, and both close-window flags start on.
    /// </summary>
    static NavigationWizard()
    {
      IsHelpButtonVisibleProperty = DependencyProperty.Register("IsHelpButtonVisible", typeof(Visibility), typeof(NavigationWizard), new UIPropertyMetadata(Visibility.Visible));
      IsHelpButtonEnabledProperty = DependencyProperty.Register("IsHelpButtonEnabled", typeof(bool), typeof(NavigationWizard), new UIPropertyMetadata(true));

      IsCancelButtonVisibleProperty = DependencyProperty.Register("IsCancelButtonVisible", typeof(Visibility), typeof(NavigationWizard), new UIPropertyMetadata(Visibility.Visible));
      IsCancelButtonEnabledProperty = DependencyProperty.Register("IsCancelButtonEnabled", typeof(bool), typeof(NavigationWizard), new UIPropertyMetadata(true));
      CloseWindowWhenCancelledProperty = DependencyProperty.Register("CloseWindowWhenCancelled", typeof(bool), typeof(NavigationWizard), new UIPropertyMetadata(true));

      IsBackButtonVisibleProperty = DependencyProperty.Register("IsBackButtonVisible", typeof(Visibility), typeof(NavigationWizard), new UIPropertyMetadata(Visibility.Visible));
      IsBackButtonEnabledProperty = DependencyProperty.Register("IsBackButtonEnabled", typeof(bool), typeof(NavigationWizard), new UIPropertyMetadata(true));

      IsNextButtonVisibleProperty = DependencyProperty.Register("IsNextButtonVisible", typeof(Visibility), typeof(NavigationWizard), new UIPropertyMetadata(Visibility.Visible));
      IsNextButtonEnabledProperty = DependencyProperty.Register("IsNextButtonEnabled", typeof(bool), typeof(NavigationWizard), new UIPropertyMetadata(true));

      IsFinishButtonVisibleProperty = DependencyProperty.Register("IsFinishButtonVisible", typeof(Visibility), typeof(NavigationWizard), new UIPropertyMetadata(Visibility.Visible));
      IsFinishButtonEnabledProperty = DependencyProperty.Register("IsFinishButtonEnabled", typeof(bool), typeof(NavigationWizard), new UIPropertyMetadata(false));
      CloseWindowWhenFinishedProperty = DependencyProperty.Register("CloseWindowWhenFinished", typeof(bool), typeof(NavigationWizard), new UIPropertyMetadata(true));

      SelectedPageProperty = DependencyProperty.Register("SelectedPage", typeof(NavigationWizardPage), typeof(NavigationWizard), new UIPropertyMetadata(null, OnSelectedPageChanged));

      // Makes WPF look up the control template from the theme style keyed on this type, instead of
      // using ItemsControl's.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(NavigationWizard), new FrameworkPropertyMetadata(typeof(NavigationWizard)));
    }
    #region ICommand repository
    /// <summary>
    /// These routed commands are shared by all wizards. Elements that raise them reach the bindings
    /// each wizard instance adds in its constructor.
    /// </summary>
    public static ICommand HelpCommand = new RoutedCommand("Help", typeof(NavigationWizard));
    public static ICommand CancelCommand = new RoutedCommand("Cancel", typeof(NavigationWizard));
    public static ICommand BackCommand = new RoutedCommand("Back", typeof(NavigationWizard));
    public static ICommand NextCommand = new RoutedCommand("Next", typeof(NavigationWizard));
    public static ICommand FinishCommand = new RoutedCommand("Finish", typeof(NavigationWizard));
    #endregion
    public NavigationWizard()
    {
      AddCommandBinding(HelpCommand, HelpCommandAction, HelpCommandPredicate);
      AddCommandBinding(CancelCommand, CancelCommandAction, CancelCommandPredicate);
      AddCommandBinding(BackCommand, BackCommandAction, BackCommandPredicate);
      AddCommandBinding(NextCommand, NextCommandAction, NextCommandPredicate);
      AddCommandBinding(FinishCommand, FinishCommandAction, FinishCommandPredicate);
    }
    /// <summary>
    /// Wraps plain delegates into a CommandBinding and passes the command parameter through.
    /// CanExecute marks the event handled, so routing stops at this wizard and outer bindings
    /// cannot change its answer.
    /// </summary>
    private void AddCommandBinding(ICommand command, Action<object> action, Func<object, bool> predicate)
    {
      CommandBindings.Add(new CommandBinding(command,
        (sender, e) => action(e.Parameter),
        (sender, e) => { e.CanExecute = predicate(e.Parameter); e.Handled = true; }));
    }

    /// <summary>
    /// Only reached for items that are not pages, since pages serve as their own containers, and
    /// OnItemsChanged rejects such items.
    /// </summary>
    protected override DependencyObject GetContainerForItemOverride()
    {
      return new NavigationWizardPage();
    }
    protected override bool IsItemItsOwnContainerOverride(object item)
    {
      return (item is NavigationWizardPage);
    }
    /// <summary>
    /// Selects the first item when nothing is selected, the same rule as in OnItemsChanged. A
    /// wizard that already has items when initialized therefore starts on its first page rather
    /// than on no page.
    /// </summary>
    protected override void OnInitialized(System.EventArgs e)
    {
      base.OnInitialized(e);
      if (Items.Count > 0 && SelectedPage == null)
      {
        SelectedPage = Items[0] as NavigationWizardPage;
      }
    }
    protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
    {
      base.OnItemsChanged(e);

      // Every change re-scans the whole collection. Adding one non-page item throws
      // NotSupportedException after the base class has already taken it into Items.
      foreach (var item in Items)
      {
        if (!(item is NavigationWizardPage))
        {
          throw new System.NotSupportedException("Wizard should only contains WizardPages.");
        }
      }
      // This only fills an empty selection. Removing the selected page leaves SelectedPage
      // unchanged, and adding pages to a wizard that already shows a page keeps that page.
      if (Items.Count > 0 && SelectedPage == null)
      {
        SelectedPage = Items[0] as NavigationWizardPage;
      }
    }
    /// <summary>
    /// Help has no built-in behaviour and cannot be vetoed. Its predicate reports the command
    /// executable whenever queried.
    /// </summary>
    private void HelpCommandAction(object obj)
    {
      RaiseEventIfSubscribed(this, OnHelpRequested);
    }
    private bool HelpCommandPredicate(object obj)
    {
      return true;
    }
    /// <summary>
    /// A fresh args object per invocation starts with Cancelled false. All handlers share it, so
    /// whatever value the last handler leaves decides whether the window closes.
    /// </summary>
    private void CancelCommandAction(object obj)
    {
      var cancellableEventArgs = new CancellableEventArgs();
      cancellableEventArgs.Cancelled = false;
      RaiseEventIfSubscribed(this, OnCancelRequested, cancellableEventArgs);

      if (!cancellableEventArgs.Cancelled && CloseWindowWhenCancelled)
      {
        CloseParentWindowOfControl(this, false);
      }
    }
    /// <summary>
    /// A page whose nullable IsCancelButtonEnabled has a value overrides the wizard setting. A null
    /// page value, or no page, falls back to the wizard-level property. Example: page false with
    /// wizard true gives false; page null with wizard true gives true.
    /// </summary>
    private bool CancelCommandPredicate(object obj)
    {
      if (SelectedPage != null && SelectedPage.IsCancelButtonEnabled.HasValue)
      {
        var wizPageIsCancelButtonEnabled = SelectedPage.IsCancelButtonEnabled;
        return wizPageIsCancelButtonEnabled.GetValueOrDefault() && wizPageIsCancelButtonEnabled.HasValue;
      }
      else
      {
        return IsCancelButtonEnabled;
      }
    }
    /// <summary>
    /// Navigation happens only if the OnBackPageRequested handlers leave Cancelled false. An
    /// explicit PreviousPage link takes priority over list order.
    /// </summary>
    private void BackCommandAction(object obj)
    {
      var cancellableEventArgs = new CancellableEventArgs();
      cancellableEventArgs.Cancelled = false;
      RaiseEventIfSubscribed(this, OnBackPageRequested, cancellableEventArgs);

      if (!cancellableEventArgs.Cancelled)
      {
        if (SelectedPage != null && SelectedPage.PreviousPage != null)
        {
          SelectedPage = SelectedPage.PreviousPage;
        }
        else
        {
          // IndexOf gives -1 when SelectedPage is null or not in Items, and 0 on the first page;
          // both fail the check, so nothing changes. Example: with three pages and index 2
          // selected, the page at index 1 becomes current.
          var currentPageIndex = Items.IndexOf(SelectedPage);
          if (currentPageIndex > 0 && currentPageIndex < Items.Count)
          {
            SelectedPage = Items[currentPageIndex - 1] as NavigationWizardPage;
          }
        }
      }
    }
    /// <summary>
    /// An explicit PreviousPage link enables Back before the page's IsBackButtonEnabled is read.
    /// Without a link, the page value must be true (null counts as false, and the wizard-level
    /// property is not consulted), and a page must exist at the previous index.
    /// </summary>
    private bool BackCommandPredicate(object obj)
    {
      if (SelectedPage != null && SelectedPage.PreviousPage != null)
      {
        return true;
      }
      if (SelectedPage == null)
      {
        return false;
      }

      var wizIsBackButtonEnabled = SelectedPage.IsBackButtonEnabled;
      if (!wizIsBackButtonEnabled.GetValueOrDefault() || !wizIsBackButtonEnabled.HasValue)
      {
        return false;
      }
      var currentPageIndex = Items.IndexOf(SelectedPage);
      if (currentPageIndex > 0 && currentPageIndex < Items.Count && Items[currentPageIndex - 1] is NavigationWizardPage)
      {
        return true;
      }
      return false;
    }
    /// <summary>
    /// Works like BackCommandAction, using NextPage and the following index, once the
    /// OnNextPageRequested handlers leave Cancelled false.
    /// </summary>
    private void NextCommandAction(object obj)
    {
      var cancellableEventArgs = new CancellableEventArgs();
      cancellableEventArgs.Cancelled = false;
      RaiseEventIfSubscribed(this, OnNextPageRequested, cancellableEventArgs);
      if (!cancellableEventArgs.Cancelled)
      {
        if (SelectedPage != null && SelectedPage.NextPage != null)
        {
          SelectedPage = SelectedPage.NextPage;
        }
        else
        {
          var currentPageIndex = Items.IndexOf(SelectedPage);
          // The upper bound Count - 1 stops navigation on the last page. Example: with three
          // pages, index 1 moves to 2, but index 2 stays. A missing or unlisted selection gives -1
          // and is rejected.
          if (currentPageIndex >= 0 && currentPageIndex < Items.Count - 1)
          {
            SelectedPage = Items[currentPageIndex + 1] as NavigationWizardPage;
          }
        }
      }
    }
    /// <summary>
    /// The page's IsNextButtonEnabled is checked before the NextPage link. A page value of false or
    /// null therefore disables Next even when the page links onward, and no selection disables it
    /// too.
    /// </summary>
    private bool NextCommandPredicate(object obj)
    {
      if (SelectedPage != null)
      {
        var wizIsNextButtonEnabled = SelectedPage.IsNextButtonEnabled;
        if (!wizIsNextButtonEnabled.GetValueOrDefault() || !wizIsNextButtonEnabled.HasValue)
        {
          return false;
        }
        if (SelectedPage.NextPage != null)
        {
          return true;
        }
        var currentPageIndex = Items.IndexOf(SelectedPage);
        if (currentPageIndex >= 0 && currentPageIndex < Items.Count - 1 && Items[currentPageIndex + 1] is NavigationWizardPage)
        {
          return true;
        }
        return false;
      }

      return false;
    }
    /// <summary>
    /// Unless a handler cancels, closes the host window with a true dialog result when
    /// CloseWindowWhenFinished is set. SelectedPage is left unchanged.
    /// </summary>
    private void FinishCommandAction(object obj)
    {
      var cancellableEventArgs = new CancellableEventArgs();
      cancellableEventArgs.Cancelled = false;
      RaiseEventIfSubscribed(this, OnFinished, cancellableEventArgs);

      if (!cancellableEventArgs.Cancelled && CloseWindowWhenFinished)
      {
        CloseParentWindowOfControl(this, true);
      }
    }
    /// <summary>
    /// Uses the same override rule as CancelCommandPredicate. The wizard-level fallback defaults to
    /// false, so Finish stays off until a page or the wizard enables it.
    /// </summary>
    private bool FinishCommandPredicate(object obj)
    {
      if (SelectedPage != null && SelectedPage.IsFinishButtonEnabled.HasValue)
      {
        var wizPageIsFinishButtonEnabled = SelectedPage.IsFinishButtonEnabled;
        return wizPageIsFinishButtonEnabled.GetValueOrDefault() && wizPageIsFinishButtonEnabled.HasValue;
      }
      else
      {
        return IsFinishButtonEnabled;
      }
    }
    /// <summary>
    /// Window.GetWindow returns null when the wizard is not inside a Window, and then nothing
    /// happens. DialogResult is assigned only during a modal loop, because WPF throws
    /// InvalidOperationException when it is set on a window not shown with ShowDialog.
    /// </summary>
    private static void CloseParentWindowOfControl(NavigationWizard navigationWizard, bool dialogResult)
    {
      var window = Window.GetWindow(navigationWizard);

      if (window != null)
      {
        if (ComponentDispatcher.IsThreadModal)
        {
          window.DialogResult = dialogResult;
        }
        window.Close();
      }
    }
    private bool NextPageExists()
    {
      bool retVal = false;
      if (SelectedPage.NextPage != null)
      {
        retVal = true;
      }
      else
      {
        var currentIndex = Items.IndexOf(SelectedPage);
        var nextIndex = currentIndex + 1;
        if (nextIndex < Items.Count)
        {
          retVal = true;
        }
      }
      return retVal;
    }
    private bool PreviousPageExists()
    {
      bool retVal = false;
      if (SelectedPage.PreviousPage != null)
      {
        retVal = true;
      }
      else
      {
        var currentIndex = Items.IndexOf(SelectedPage);
        var previousIndex = currentIndex - 1;
        if (previousIndex >= 0 && previousIndex < Items.Count)
        {
          retVal = true;
        }
      }
      return retVal;
    }
    /// <summary>
    /// Raises the plain event with fresh EventArgs, or does nothing when no handler is attached.
    /// </summary>
    private static void RaiseEventIfSubscribed(NavigationWizard navigationWizard, EventHandler eventHandler)
    {
      if (eventHandler != null)
      {
        eventHandler(navigationWizard, new System.EventArgs());
      }
    }
    /// <summary>
    /// Passes the caller's args object on instead of creating one. The Cancelled value the handlers
    /// leave behind is therefore visible to the caller after this returns.
    /// </summary>
    private static void RaiseEventIfSubscribed(NavigationWizard navigationWizard, EventHandler<CancellableEventArgs> eventHandler, CancellableEventArgs cancellableEventArgs)
    {
      if (eventHandler != null)
      {
        eventHandler(navigationWizard, cancellableEventArgs);
      }
    }

  }
}
