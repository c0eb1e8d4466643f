/*
 * Exposes a window title for a configurable view. The title is taken once from the module
 * definition's display name when the view model is built.
 */
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.ComponentModel;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ConfigurableViews
{
    internal class MainConfigurableViewModel : INotifyPropertyChanged
    {
        private IModuleDefinition _moduleDefinition;

        private string _windowTitle;
        /// <summary>
        /// The property is read-only and is assigned only in InitializeViewModel, so no change
        /// notification is ever raised for it. A bound view sees the title set at construction.
        /// </summary>
        public string WindowTitle { 
            get { 
                return _windowTitle; 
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

        public MainConfigurableViewModel(IModuleDefinition moduleDefinition)
        {
            _moduleDefinition = moduleDefinition;

            InitializeViewModel();
        }

        private void InitializeViewModel() 
        {
            _windowTitle = _moduleDefinition.ModuleDisplayName;
        }
    }
}
