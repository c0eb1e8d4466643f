/*
 * Backs a module-info panel. The constructor copies a module's display name, id, instance id, proc
 * id choice and parameter view models from a module definition, description and sequence info into
 * fields the view binds to. The editable values (type, proc id, instance id text) stay in the view
 * model until the update command runs. That command writes the type into the description and the
 * proc id into the sequence info, and passes an instance id change to OnInstanceIdModified
 * subscribers, who may reject it. Setters raise PropertyChanged, while the constructor fills the
 * fields directly before any listener can exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.ComponentModel;
using System.Windows.Input;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using System.Windows;

namespace obviro.mm.avt.ObteRa.DnDDesigners.Version1
{
    internal class ModuleInfoViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// References kept from construction; the update command assigns properties on these same
        /// objects rather than on copies made here.
        /// </summary>
        IModuleDescription _moduleDescription = null;
        ModuleSequenceInfo _moduleSequenceInfo = null;

        //Module Display Name
        string _moduleName;
        public string ModuleName
        {
            get { return _moduleName; }
        }
        //Module Id
        string _moduleIdStr;
        public string ModuleIdStr
        {
            get { return _moduleIdStr; }
        }
        /// <summary>
        /// Numeric id behind ModuleIdStr, which holds its text form from ConvertIDUInt32ToStr.
        /// </summary>
        uint _moduleId;
        public uint ModuleId
        {
            get { return _moduleId; }
        }

        //ModuleType
        IList<NameModuleTypePair> _moduleTypesList;
        public IList<NameModuleTypePair> ModuleTypesList
        {
            get { return _moduleTypesList; }
            set
            {
                _moduleTypesList = value;
                RaisePropertyChanged("ModuleTypesList");
            }
        }

        NameModuleTypePair _selectedModuleType;
        public NameModuleTypePair SelectedModuleType
        {
            get { return _selectedModuleType; }
            set
            {
                _selectedModuleType = value;
                RaisePropertyChanged("SelectedModuleType");
            }
        }

        //Is Module Type Editable
        bool _isModuleTypeEditable = false;
        public bool IsModuleTypeEditable
        {
            get { return _isModuleTypeEditable; }
            set
            {
                _isModuleTypeEditable = value;
                RaisePropertyChanged("IsModuleTypeEditable");
            }
        }

        //Module Instance Id
        string _instanceIdStr;
        public string InstanceIdStr
        {
            get { return _instanceIdStr; }
            set
            {
                _instanceIdStr = value;
                RaisePropertyChanged("InstanceIdStr");
            }
        }

        /// <summary>
        /// Raised only by the update command, and only when the parsed text differs from the stored
        /// instance id; a subscriber clearing IsValidInstanceId on the args makes the text revert.
        /// </summary>
        public event OnInstanceIdModifiedDelegate OnInstanceIdModified;

        public void RefreshInstanceId()
        {
            // Sets the field and raises the change itself, mirroring the setter; the text is
            // cleared when the sequence info has no instance id.
            _instanceIdStr = _moduleSequenceInfo.InstanceId != null ? ConverterUtils.ConvertIDUInt16ToStr(_moduleSequenceInfo.InstanceId.Value) : null;
            RaisePropertyChanged("InstanceIdStr");
        }

        //Is Module Instance Id Editable
        bool _isInstanceIdEditable = false;
        public bool IsInstanceIdEditable
        {
            get { return _isInstanceIdEditable; }
            set
            {
                _isInstanceIdEditable = value;
                RaisePropertyChanged("IsInstanceIdEditable");
            }
        }

        //Proc Ids List
        IList<NameIdPair> _procIdsList;
        public IList<NameIdPair> ProcIdsList
        {
            get { return _procIdsList; }
        }
        /// <summary>
        /// Stays null when no list entry matches the stored proc id or the sequence info has none;
        /// in the latter case ProcIdsList is left null as well.
        /// </summary>
        NameIdPair _seletedProcId;
        public NameIdPair SeletedProcId
        {
            get { return _seletedProcId; }
            set
            {
                _seletedProcId = value;
                RaisePropertyChanged("SeletedProcId");
            }
        }
        //Is Module ProcId Editable
        bool _isProcIdEditable = false;
        public bool IsProcIdEditable
        {
            get { return _isProcIdEditable; }
            set
            {
                _isProcIdEditable = value;
                RaisePropertyChanged("IsProcIdEditable");
            }
        }

        //Read-only/Configurable Params
        IList<ParamInfoViewModel> _paramInfoViewModelsList;
        public IList<ParamInfoViewModel> ParamInfoViewModelsList
        {
            get { return _paramInfoViewModelsList; }
        }
        //Update Command for Update Button
        ICommand _updateModuleInfoCommand;
        public ICommand UpdateModuleInfoCommand
        {
            get { return _updateModuleInfoCommand; }
        }
        //Update Button Visibility
        Visibility _updateButtonVisibility;
        public Visibility UpdateButtonVisibility
        {
            get { return _updateButtonVisibility; }
            set 
            {
                _updateButtonVisibility = value;
                RaisePropertyChanged("UpdateButtonVisibility");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Notifies only when a subscriber is attached; being virtual, a subclass can add to or
        /// replace the notification.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }

        public ModuleInfoViewModel(IModuleDefinition moduleDefinition,
            IModuleDescription moduleDescription,
            ModuleSequenceInfo moduleSequenceInfo,
            IList<NameIdPair> procIdsList
            )
        {
            // Both moduleDescription and moduleSequenceInfo are dereferenced during
            // initialization, so passing null for either throws here.
            InitializeViewModel(moduleDefinition, moduleDescription, moduleSequenceInfo, procIdsList);
        }

        void InitializeViewModel(IModuleDefinition moduleDefinition,
            IModuleDescription moduleDescription,
            ModuleSequenceInfo moduleSequenceInfo,
            IList<NameIdPair> procIdsList
            )
        {
            _moduleDescription = moduleDescription;
            _moduleSequenceInfo = moduleSequenceInfo;

            // The executor ignores its argument, so the view may bind the command without a
            // parameter.
            _updateModuleInfoCommand = new RelayCommand(UpdateModuleInfoCommandExecutor);
            // Display Name
            if (false == String.IsNullOrEmpty(moduleDefinition.ModuleDisplayName))
            {
                _moduleName = moduleDefinition.ModuleDisplayName;
            }
            else
            {
                _moduleName = moduleDefinition.ModuleName;
            }
            _moduleId = moduleDefinition.ModuleId;
            _moduleIdStr = ConverterUtils.ConvertIDUInt32ToStr(_moduleId);

            // The list has exactly one entry, so First cannot throw and the selection always
            // starts as "Common" with STATIC.
            _moduleTypesList = new List<NameModuleTypePair>()
            {
                new NameModuleTypePair("Common", VOCODER_MODULE_TYPE.STATIC)
            };

            _selectedModuleType = _moduleTypesList.First();

            // The initial text comes from the description's instance id, while RefreshInstanceId
            // and the update command read the sequence info's.
            if (moduleDescription.InstanceId != null)
            {
                _instanceIdStr = ConverterUtils.ConvertIDUInt16ToStr(moduleDescription.InstanceId.Value);
            }
            else
            {
                _instanceIdStr = null;
            }

            if (moduleSequenceInfo.ProcId != null)
            {
                // Copies the caller's list so later changes to it do not alter the choices shown
                // here; a null list throws from the List constructor.
                _procIdsList = new List<NameIdPair>(procIdsList);
                // Each Id is cast to ushort before comparing with the stored proc id; the first
                // match wins.
                _seletedProcId = _procIdsList.FirstOrDefault( item => (ushort)item.Id == moduleSequenceInfo.ProcId.Value );
            }
            else
            {
                _seletedProcId = null;
            }

            _paramInfoViewModelsList = new List<ParamInfoViewModel>();
            // Builds one ParamInfoViewModel per parameter definition, keeping their order.
            foreach (var p in moduleDefinition.ParamDefinitions)
            {
                _paramInfoViewModelsList.Add(new ParamInfoViewModel(p));
            }
        }

        /// <summary>
        /// Applies the pending edits in order: type, then proc id, then instance id; the first two
        /// are written even if the instance id step fails.
        /// </summary>
        private void UpdateModuleInfoCommandExecutor(object obj)
        {
            //Module Type
            if (_selectedModuleType != null)
            {
                // A null selection leaves the description's existing type untouched.
                _moduleDescription.VocoderModuleType = _selectedModuleType.VocoderModuleType;
            }

            //Module ProcId
            if (_seletedProcId != null)
            {
                _moduleSequenceInfo.ProcId = (ushort)SeletedProcId.Id;
            }
            else
            {
                // Clearing the proc id choice in the panel removes the stored proc id.
                _moduleSequenceInfo.ProcId = null;
            }

            // Module Instance ID
            try
            {
                // Value throws when the sequence info holds no instance id, which sends control to
                // the catch block.
                ushort moduleInstanceID = _moduleSequenceInfo.InstanceId.Value;
                ushort moduleInstanceID_new = ConverterUtils.ConvertIDStrToUInt16(_instanceIdStr);
                // Reads the event into a local once so the null check and the call use the same
                // delegate list.
                OnInstanceIdModifiedDelegate handler = OnInstanceIdModified;
                // Equal values skip notification, e.g. stored 3 with text parsing to 3; with no
                // subscriber, a differing value is left in the text and nothing is applied here.
                if (moduleInstanceID != moduleInstanceID_new && handler != null)
                {
                    InstanceIdModifiedEventArgs args = new InstanceIdModifiedEventArgs(moduleInstanceID, moduleInstanceID_new);
                    handler(args);
                    if (!args.IsValidInstanceId)
                    {
                        // Goes through the setter so the binding shows the restored value.
                        InstanceIdStr = ConverterUtils.ConvertIDUInt16ToStr(_moduleSequenceInfo.InstanceId.Value);
                    }
                }
            }
            catch (Exception)
            {
                // Any failure in comparing, parsing or notifying resets the displayed text to the
                // stored id, or clears it when none is stored, so the panel never keeps showing a
                // value that was not applied.
                RefreshInstanceId();
            }
        }
    }
}
