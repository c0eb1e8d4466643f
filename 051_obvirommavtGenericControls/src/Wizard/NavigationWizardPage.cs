using System;
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.GenericControls.Wizard
{
  /// <summary>
  /// One page of a NavigationWizard. The page's button states take precedence over the wizard's:
  /// Back and Next are enabled unless the page turns them off; Cancel and Finish follow the wizard
  /// while the page leaves them null. NextPage and PreviousPage, when set, replace the item order.
  /// </summary>
  public class NavigationWizardPage : ContentControl
  {
    public static readonly DependencyProperty IsCancelButtonEnabledProperty =
      DependencyProperty.Register("IsCancelButtonEnabled", typeof(bool?), typeof(NavigationWizardPage), new UIPropertyMetadata(null));
    public static readonly DependencyProperty IsBackButtonEnabledProperty =
      DependencyProperty.Register("IsBackButtonEnabled", typeof(bool?), typeof(NavigationWizardPage), new UIPropertyMetadata(true));
    public static readonly DependencyProperty IsNextButtonEnabledProperty =
      DependencyProperty.Register("IsNextButtonEnabled", typeof(bool?), typeof(NavigationWizardPage), new UIPropertyMetadata(true));
    public static readonly DependencyProperty IsFinishButtonEnabledProperty =
      DependencyProperty.Register("IsFinishButtonEnabled", typeof(bool?), typeof(NavigationWizardPage), new UIPropertyMetadata(null));
    public static readonly DependencyProperty NextPageProperty =
      DependencyProperty.Register("NextPage", typeof(NavigationWizardPage), typeof(NavigationWizardPage), new UIPropertyMetadata(null));
    public static readonly DependencyProperty PreviousPageProperty =
      DependencyProperty.Register("PreviousPage", typeof(NavigationWizardPage), typeof(NavigationWizardPage), new UIPropertyMetadata(null));

    public bool? IsCancelButtonEnabled
    {
      get { return (bool?)GetValue(IsCancelButtonEnabledProperty); }
      set { SetValue(IsCancelButtonEnabledProperty, value); }
    }

    public bool? IsBackButtonEnabled
    {
      get { return (bool?)GetValue(IsBackButtonEnabledProperty); }
      set { SetValue(IsBackButtonEnabledProperty, value); }
    }

    public bool? IsNextButtonEnabled
    {
      get { return (bool?)GetValue(IsNextButtonEnabledProperty); }
      set { SetValue(IsNextButtonEnabledProperty, value); }
    }

    public bool? IsFinishButtonEnabled
    {
      get { return (bool?)GetValue(IsFinishButtonEnabledProperty); }
      set { SetValue(IsFinishButtonEnabledProperty, value); }
    }

    public NavigationWizardPage NextPage
    {
      get { return (NavigationWizardPage)GetValue(NextPageProperty); }
      set { SetValue(NextPageProperty, value); }
    }

    public NavigationWizardPage PreviousPage
    {
      get { return (NavigationWizardPage)GetValue(PreviousPageProperty); }
      set { SetValue(PreviousPageProperty, value); }
    }

    /// <summary>
    /// Raised when the wizard shows this page.
    /// </summary>
    public event EventHandler OnEnter;

    internal void RaiseEnter()
    {
      if (OnEnter != null)
      {
        OnEnter(this, EventArgs.Empty);
      }
    }
  }
}
