/*
 * Holds one module's id and name for display, plus a visibility flag used for search filtering
 * that notifies bound views when it changes. The id and name are fixed at construction, and the
 * display name and id text are rebuilt from them through ConverterUtils on every read.
 */
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.ComponentModel;
using System.Windows;

namespace obviro.mm.avt.ObteRa.Designers.DeviceDesigners.GlobalTableConfiguration.ViewModels
{
    internal class ModuleViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string _moduleName;
        private uint _moduleId;
        /// <summary>
        /// Starts as Visibility.Visible, the enum's zero value, so a new item shows until a search
        /// collapses it.
        /// </summary>
        private Visibility _visibility;

        public string ModuleName { get { return _moduleName; } }
        
        public uint ModuleId { get { return _moduleId; } }

        /// <summary>
        /// Raises no notification, because neither the name nor the id can change after
        /// construction.
        /// </summary>
        public string ModuleDisplayName { get { return _moduleName + "(" + ModuleIdStr + ")"; } }

        public string ModuleIdStr { get { return ConverterUtils.ConvertIDUInt32ToStr(_moduleId); } }

        public Visibility Visibility
        {
            // Visibility is the only property that notifies; the search handler in
            // ModuleListControl sets it.
            set { _visibility = value; RaisePropertyChanged("Visibility"); }
            get { return _visibility; }
        }

        public ModuleViewModel(uint moduleId, string moduleName)
        {
            _moduleId = moduleId;
            _moduleName = moduleName;
        }

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
                
    }
}
