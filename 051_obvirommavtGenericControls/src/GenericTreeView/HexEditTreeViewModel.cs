/*
 * Edits a node's value as a list of bytes. Payload is filled from the XML element's value
 * attribute when the node is built. Setting Payload, or running the value-changed command, turns
 * the bytes back into a hex string and assigns it to Value. Value then goes through base
 * validation and the XML write.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Xml;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.GenericControls.GenericTreeView
{
    public class HexEditTreeViewModel : DataNodeTreeViewModel
    {
        #region Property
        ICommand _valueChangedCommand;
        public ICommand ValueChangedCommand
        {
            get { return _valueChangedCommand; }
        }

        List<byte> _payload;
        public List<byte> Payload
        {
            get { return _payload; }
            set
            {
                _payload = value;
                SetValue(_payload);
                NotifyPropertyChanged("Payload");
            }
        }
        #endregion
        #region Initialization
        public HexEditTreeViewModel(Utils utilsInstance, GenericTreeViewModel parent, string varName, XmlNode tag, string value, DataValueType type, MODIFIED_STATUS isModified)
            : base(utilsInstance, parent, varName, tag, value, type, isModified)
        {
            // Reads the XML attribute rather than the value parameter.
            _payload = new List<byte>(ConverterUtils.ConvertHexStringToBytes(tag.Attributes["value"].Value));
            _valueChangedCommand = new RelayCommand(OnValueChanged);
            
        }
        #endregion
        #region commands
        private void OnValueChanged(object obj)
        {
            SetValue(_payload);
        }

        private void SetValue(List<byte> payload)
        {
            // The list is copied before conversion. The Payload setter raises its change
            // afterwards even if validation rejected the string.
            Value = ConverterUtils.ConvertBytesToHexString(new List<byte>(payload).ToArray());
        }
        #endregion
    }
}
