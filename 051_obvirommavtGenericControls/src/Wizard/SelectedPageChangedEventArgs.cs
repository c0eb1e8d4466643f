using System;

namespace obviro.mm.avt.GenericControls.Wizard
{
  /// <summary>
  /// Arguments of NavigationWizard.SelectedPageChanged: the page left and the page shown.
  /// </summary>
  public class SelectedPageChangedEventArgs : EventArgs
  {
    public NavigationWizardPage OldPage { get; private set; }
    public NavigationWizardPage NewPage { get; private set; }

    public SelectedPageChangedEventArgs(NavigationWizardPage oldPage, NavigationWizardPage newPage)
    {
      OldPage = oldPage;
      NewPage = newPage;
    }
  }
}
