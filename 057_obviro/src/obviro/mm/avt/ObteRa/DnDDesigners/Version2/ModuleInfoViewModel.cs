/*
 * Presents one module's settings for editing and writes the edits back when the update command
 * runs. The constructor builds display values from the module definition, module description and
 * sequence info, and keeps the description and sequence info for later writes. The update command
 * runs in a fixed order: it stores the selected module type in the description, then the selected
 * processor id in the sequence info, and then checks the edited instance id text against the
 * stored one. When the instance id differs, the command raises OnInstanceIdModified so a handler
 * can accept or reject it. After a rejection, or after any exception in that check, the text is
 * rebuilt from the stored id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System.Windows;
using System.Windows.Input;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.ObteRa.DnDDesigners.Version2
{
    /// <summary>
    /// View model for module info
    /// </summary>
    class ModuleInfoViewModel : INotifyPropertyChanged
    {
        private IModuleDescription _moduleDescription;
        private ModuleSequenceInfo _moduleSequenceInfo;
        private String _moduleName;
        private String _moduleIdStr;
        private uint _moduleId;
        private IList<NameModuleTypePair> _moduleTypesList;
        private NameModuleTypePair _selectedModuleType;
        private bool _isModuleTypeEditable;
        private String _instanceIdStr;
        /// <summary>
        /// Raised only from the update command, and only when the parsed instance id differs from
        /// the stored one.
        /// </summary>
        public event OnInstanceIdModifiedDelegate OnInstanceIdModified;
        private bool _isInstanceIdEditable;
        private IList<NameIdPair> _procIdsList;
        private NameIdPair _seletedProcId;
        private bool _isProcIdEditable;
        private IList<ParamInfoViewModel> _paramInfoViewModelsList;
        private ICommand _updateModuleInfoCommand;
        /// <summary>
        /// Visibility.Visible is the enum's zero value, so the button counts as visible until this
        /// is set.
        /// </summary>
        private Visibility _updateButtonVisibility;
        public String ModuleName
        {
            get
            {
                return _moduleName;
            }
        }
        public String ModuleIdStr
        {
            get
            {
                return _moduleIdStr;
            }
        }
        public uint ModuleId
        {
            get
            {
                return _moduleId;
            }
        }
        public IList<NameModuleTypePair> ModuleTypesList
        {
            get
            {
                return _moduleTypesList;
            }
            set
            {
                _moduleTypesList = value;
                RaisePropertyChanged("ModuleTypesList");
            }
        }
        public NameModuleTypePair SelectedModuleType
        {
            get
            {
                return _selectedModuleType;
            }
            set
            {
                _selectedModuleType = value;
                RaisePropertyChanged("SelectedModuleType");
            }
        }
        public bool IsModuleTypeEditable
        {
            get
            {
                return _isModuleTypeEditable;
            }
            set
            {
                _isModuleTypeEditable = value;
                RaisePropertyChanged("IsModuleTypeEditable");
            }
        }
        public String InstanceIdStr
        {
            get
            {
                return _instanceIdStr;
            }
            set
            {
                _instanceIdStr = value;
                RaisePropertyChanged("InstanceIdStr");
            }
        }
        /// <summary>
        /// Rebuilds the text from the sequence info's instance id, or null when it has none, and
        /// notifies bindings. The update command calls this when its instance id check throws.
        /// </summary>
        public void RefreshInstanceId()
        {
            _instanceIdStr = _moduleSequenceInfo.InstanceId != null ? ConverterUtils.ConvertIDUInt16ToStr(_moduleSequenceInfo.InstanceId.Value) : null;
            RaisePropertyChanged("InstanceIdStr");
        }
        public bool IsInstanceIdEditable
        {
            get
            {
                return _isInstanceIdEditable;
            }
            set
            {
                _isInstanceIdEditable = value;
                RaisePropertyChanged("IsInstanceIdEditable");
            }
        }
        public IList<NameIdPair> ProcIdsList
        {
            get
            {
                return _procIdsList;
            }
        }
        public NameIdPair SeletedProcId
        {
            get
            {
                return _seletedProcId;
            }
            set
            {
                _seletedProcId = value;
                RaisePropertyChanged("SeletedProcId");
            }
        }
        /// <summary>
        /// This value is not announced when SeletedProcId changes.
        /// </summary>
        public String ProcIDStr
        {
            get
            {
                // Null while no processor is selected.
                return _seletedProcId != null ? _seletedProcId.DisplayName : null;
            }
        }
        public bool IsProcIdEditable
        {
            get
            {
                return _isProcIdEditable;
            }
            set
            {
                _isProcIdEditable = value;
                RaisePropertyChanged("IsProcIdEditable");
            }
        }
        public IList<ParamInfoViewModel> ParamInfoViewModelsList
        {
            get
            {
                return _paramInfoViewModelsList;
            }
        }
        public ICommand UpdateModuleInfoCommand
        {
            get
            {
                return _updateModuleInfoCommand;
            }
        }
        public Visibility UpdateButtonVisibility
        {
            get
            {
                return _updateButtonVisibility;
            }
            set
            {
                _updateButtonVisibility = value;
                RaisePropertyChanged("UpdateButtonVisibility");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public ModuleInfoViewModel(
            IModuleDefinition moduleDefinition,
            IModuleDescription moduleDescription,
            ModuleSequenceInfo moduleSequenceInfo,
            IList<NameIdPair> procIdsList)
        {
            InitializeViewModel(moduleDefinition, moduleDescription, moduleSequenceInfo, procIdsList);
        }
        private void InitializeViewModel(
            IModuleDefinition moduleDefinition,
            IModuleDescription moduleDescription,
            ModuleSequenceInfo moduleSequenceInfo,
            IList<NameIdPair> procIdsList)
        {
            _moduleDescription = moduleDescription;
            _moduleSequenceInfo = moduleSequenceInfo;
            // The command has only an execute delegate.
            _updateModuleInfoCommand = new RelayCommand(UpdateModuleInfoCommandExecutor);
            // The display name wins when it is non-empty; null or "" falls back to ModuleName.
            if (!String.IsNullOrEmpty(moduleDefinition.ModuleDisplayName))
                _moduleName = moduleDefinition.ModuleDisplayName;
            else
                _moduleName = moduleDefinition.ModuleName;
            _moduleId = moduleDefinition.ModuleId;
            _moduleIdStr = ConverterUtils.ConvertIDUInt32ToStr(_moduleId);
            // The list always holds exactly one entry, "Common" with STATIC, and the next line
            // preselects it.
            _moduleTypesList = new List<NameModuleTypePair>
            { new NameModuleTypePair("Common",VOCODER_MODULE_TYPE.STATIC) };
            _selectedModuleType = _moduleTypesList.First();
            // The initial text comes from the description's instance id, while RefreshInstanceId
            // and the update command read the sequence info's instance id.
            if (moduleDescription.InstanceId != null)
                _instanceIdStr = ConverterUtils.ConvertIDUInt16ToStr(moduleDescription.InstanceId.Value);
            else
                _instanceIdStr = null;
            // Without a stored processor id, _procIdsList stays null. ProcIdsList then returns
            // null and no processor is selected.
            if (moduleSequenceInfo.ProcId != null)
            {
                _procIdsList = new List<NameIdPair>(procIdsList);
                // Each Id is cast to ushort before it is compared with the stored processor id,
                // and the first match wins. If nothing matches, the selection is null, and running
                // the update command would then clear the stored processor id.
                _seletedProcId = _procIdsList.FirstOrDefault(item => (ushort)item.Id == (moduleSequenceInfo.ProcId.Value));
            }
            else
                _seletedProcId = null;
            // Builds one ParamInfoViewModel per parameter definition, in the order the definition
            // enumerates them.
            _paramInfoViewModelsList = new List<ParamInfoViewModel>();
            foreach (IParamDefinition paramDefinition in moduleDefinition.ParamDefinitions)
            {
                _paramInfoViewModelsList.Add(new ParamInfoViewModel(paramDefinition));
            }

        }
        private void UpdateModuleInfoCommandExecutor(Object obj)
        {
            // A null module type selection leaves the description's module type as it was.
            if (_selectedModuleType != null)
                _moduleDescription.VocoderModuleType = _selectedModuleType.VocoderModuleType;
            // A null processor selection clears the stored processor id rather than keeping the
            // old one.
            if (_seletedProcId != null)
                _moduleSequenceInfo.ProcId = (UInt16)SeletedProcId.Id;
            else
                _moduleSequenceInfo.ProcId = null;
            // The try covers two failures: reading .Value when the sequence info has no instance
            // id, and converting text that ConverterUtils cannot parse. In both cases the catch
            // resets the text from the stored id.
            try
            {
                UInt16 oldInstanceId = _moduleSequenceInfo.InstanceId.Value;
                UInt16 newInstanceId = ConverterUtils.ConvertIDStrToUInt16(_instanceIdStr);
                // This method never stores the new id itself. With no handler attached, a changed
                // id is neither validated nor written anywhere here.
                if(oldInstanceId != newInstanceId && OnInstanceIdModified != null)
                {
                    InstanceIdModifiedEventArgs arg = new InstanceIdModifiedEventArgs(oldInstanceId, newInstanceId);
                    OnInstanceIdModified(arg);
                    // Example: the stored id is 3 and the text parses to 5. If the handler sets
                    // IsValidInstanceId to false, the text is rebuilt from 3 through the setter,
                    // so bindings are notified.
                    if (arg.IsValidInstanceId == false)
                        InstanceIdStr = ConverterUtils.ConvertIDUInt16ToStr(_moduleSequenceInfo.InstanceId.Value);
                }
            }
            catch
            {
                RefreshInstanceId();
            }
        }
    }
}
