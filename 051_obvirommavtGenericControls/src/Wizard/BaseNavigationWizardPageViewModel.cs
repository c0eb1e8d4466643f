using System.ComponentModel;

namespace obviro.mm.avt.GenericControls.Wizard
{
  /// <summary>
  /// Base of the view models behind wizard pages. A page binds its IsNextButtonEnabled to the
  /// property of the same name here.
  /// </summary>
  public class BaseNavigationWizardPageViewModel : INotifyPropertyChanged
  {
    private bool _isNextButtonEnabled;

    public bool IsNextButtonEnabled
    {
      get { return _isNextButtonEnabled; }
      set
      {
        _isNextButtonEnabled = value;
        RaisePropertyChanged("IsNextButtonEnabled");
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void RaisePropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }
  }
}
