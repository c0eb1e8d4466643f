using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.ComponentModel;
using System.Windows;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.ObteRa.DnDDesigners
{
    /// <summary>
    /// Provides a model that allow the UI to be bound to the Draggable Module
    /// </summary>
    internal class DraggableModuleViewModel : INotifyPropertyChanged
    {
        #region Private Variables

        private string _moduleName;
        /// <summary>
        /// Starts at the enum default, Visible, so new palette entries are shown until hidden.
        /// </summary>
        private Visibility _visibility;
        private uint _moduleId;
        private IModuleDefinition _moduleDefinition;

        #endregion

        #region public APIs

        /// <summary>
        /// Gets the module name
        /// </summary>
        public string ModuleName
        {
            get { return _moduleName; }
        }

        /// <summary>
        /// Gets the module Id
        /// </summary>
        public uint ModuleId
        {
            get { return _moduleId; }
        }

        /// <summary>
        /// Gets the module Id
        /// </summary>
        public string ModuleIdStr
        {
            // Computed from the stored id on each read, so it follows ModuleId.
            get { return ConverterUtils.ConvertIDUInt32ToStr(_moduleId); }
        }

        /// <summary>
        /// Gets or Sets the visibility state of the Draggable Module
        /// Used to hide the Module ( when it is already instanciated )
        /// </summary>
        public Visibility Visibility
        {
            get
            {
                return _visibility;
            }

            set
            {
                _visibility = value;
                // Raised on every set, even when the value is unchanged.
                RaisePropertyChanged("Visibility");
            }
        }

        /// <summary>
        /// Gets ModuleDefinition
        /// </summary>
        public IModuleDefinition ModuleDefinition
        {
            get { return _moduleDefinition; }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // The event is null when nothing is subscribed.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this,
                    new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        public DraggableModuleViewModel(IModuleDefinition moduleDefinition)
        {
            _moduleDefinition = moduleDefinition;
            // A null definition throws here. The name and id are copied once, so later edits to
            // the definition are not shown.
            _moduleId = moduleDefinition.ModuleId;

            // If no display name is specified, display the module name instead
            if (!string.IsNullOrEmpty(moduleDefinition.ModuleDisplayName))
            {
                // A display name of only spaces is not empty, so it is shown as is.
                _moduleName = moduleDefinition.ModuleDisplayName;
            }
            else
            {
                _moduleName = moduleDefinition.ModuleName;
            }
        }
    }
}
