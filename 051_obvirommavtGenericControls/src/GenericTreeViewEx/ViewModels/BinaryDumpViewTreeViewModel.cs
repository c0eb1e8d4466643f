/*
 * Tree node that edits a config element's value as a list of bytes while the element stores it as
 * hex text. The Payload setter writes every new list straight back through SetConfigElementValue,
 * which marks the node modified or invalid and raises the matching events. RefreshViewFromPayload
 * and SetValue both go through that setter. ValueChangedCommand sends the current list to the
 * element again without replacing it.
 */
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using System.Windows.Input;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
    internal class BinaryDumpViewTreeViewModel : ConfigElementTreeViewModel
    {
        private List<byte> _payload;
        private ICommand _valueChangedCommand;

        public List<byte> Payload
        {
            get
            {
                return _payload;
            }

            set
            {
                _payload = value;
                // Every assignment writes through to the config element, so setting Payload also
                // changes ModifiedStatus and HasInvalidData and may raise the data-modified event.
                SetConfigElementValue(_payload);
                RaisePropertyChanged("Payload");
            }
        }

        public ICommand ValueChangedCommand
        {
            get
            {
                return _valueChangedCommand;
            }
        }

        public BinaryDumpViewTreeViewModel(IConfigElement configElement, BaseTreeViewModel parentNode)
            : base(configElement, parentNode)
        {
            InitializeViewModel();
        }

        protected override void InitializeViewModel()
        {
            base.InitializeViewModel();

            // Starts as null, so Payload must be set before ValueChangedCommand fires, because
            // copying a null list in SetConfigElementValue throws ArgumentNullException.
            _payload = null;

            _valueChangedCommand = new RelayCommand(OnValueChanged);
        }

        // This method will update the view from what is presented in xml.
        public override void RefreshViewFromPayload()
        {
            Payload = new List<byte>(ConverterUtils.ConvertHexStringToBytes(_configElement.GetValue()));

            // The Payload setter has just marked the node MODIFIED if the value was valid, and
            // reloading from the element is not an edit, so the flag is cleared here.
            if (ModifiedStatus == MODIFIED_STATUS.MODIFIED)
            {
                ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
            }
        }

        public override void SetValue(string valueStr)
        {
            Payload = new List<byte>(ConverterUtils.ConvertHexStringToBytes(valueStr));            
        }
        
        private void OnValueChanged(object obj)
        {
            // Writes whatever the list holds at this moment, so changes made to the list object
            // without assigning Payload also reach the element.
            SetConfigElementValue(_payload);
        }

        private void SetConfigElementValue(List<byte> payload)
        {
            // The list is copied and turned into a hex string for the element. A rejected set or
            // an invalid value leaves the node unmodified and flagged invalid. Otherwise the node
            // is marked modified and valid, and both events are raised.
            bool setVal = _configElement.SetValue(ConverterUtils.ConvertBytesToHexString(new List<byte>(payload).ToArray()));
            if (!setVal || !_configElement.IsValidValue())
            {
                ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
                HasInvalidData = true;
                RaiseInvalidDataAddedRemovedEvent(true);
            }
            else
            {
                ModifiedStatus = MODIFIED_STATUS.MODIFIED;
                HasInvalidData = false;
                RaiseInvalidDataAddedRemovedEvent(false);
                RaiseDataModifiedEvent();
            }
        }
    }
}
