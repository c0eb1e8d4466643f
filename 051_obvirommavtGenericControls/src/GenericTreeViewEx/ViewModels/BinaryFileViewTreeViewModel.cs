/*
 * Tree node for a config element whose hex-string value is moved in and out of binary files.
 * OpenCommand reads a file, checks its size and stores its hex text. SaveCommand writes the
 * element's current bytes to a file. EditCommand opens a hex editor on ValueStr and stores the
 * result only if it differs from the element's value. Open and Edit both store through
 * SetConfigElementValue, which always copies the text into ValueStr and then sets the modified and
 * invalid state. RefreshViewFromPayload reloads ValueStr from the element without marking it
 * modified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Windows.Input;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using Microsoft.Win32;
using System.IO;
using System.Windows;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;
using obviro.mm.avt.GenericControls.HexEditorView;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
    internal class BinaryFileViewTreeViewModel : ConfigElementTreeViewModel
    {
        #region Field Attribute
        private string _valueStr;
        private ICommand _openCommand;
        private ICommand _saveCommand;
        private ICommand _editCommand;
        #endregion

        #region Property
        
        public string ValueStr
        {
            get
            {
                return _valueStr;
            }

            private set
            {
                // The equality guard means PropertyChanged is raised only on a real change.
                if (_valueStr != value)
                {
                    _valueStr = value;
                    RaisePropertyChanged("ValueStr");
                }
            }
        }
        
        public ICommand OpenCommand
        {
            get
            {
                return _openCommand;
            }
        }
        public ICommand SaveCommand
        {
            get
            {
                return _saveCommand;
            }
        }

        public ICommand EditCommand
        {
            get
            {
                return _editCommand;
            }
        }

        #endregion

        public BinaryFileViewTreeViewModel(IConfigElement configElement, BaseTreeViewModel parentNode)
            : base(configElement, parentNode)
        {
            _openCommand = new RelayCommand(OpenFile);
            _saveCommand = new RelayCommand(SaveFile);
            _editCommand = new RelayCommand(EditFile);
            InitializeViewModel();
        }

        #region Protected Method
        protected override void InitializeViewModel()
        {
            base.InitializeViewModel();

            _valueStr = string.Empty;
            // The invalid flag is taken from the element's value at construction and written to
            // the backing field directly, so a node loaded with bad data starts out flagged.
            _hasInvalidData = !_configElement.IsValidValue();
        }
        #endregion

        #region Public Method
        // This method will update the view from what is presented in xml.
        public override void RefreshViewFromPayload()
        {
            ValueStr = _configElement.GetValue();

            // Loading from the element is not an edit, so a MODIFIED flag is cleared; any other
            // status stays as it is.
            if (ModifiedStatus == MODIFIED_STATUS.MODIFIED)
            {
                ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
            }
        }

        public override void SetValue(string valueStr)
        {
            // Only the displayed text changes here; the config element is not written, and the
            // status and events stay untouched.
            ValueStr = valueStr;
        }

        public override byte[] GetPayload()
        {
            byte[] payLoad;
            // The payload is generated by the config element from its own stored value, not from
            // ValueStr.
            _configElement.GeneratePayload(out payLoad);

            return payLoad;
        }
        #endregion

        #region Private Method
        private void OpenFile(object obj)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            string filePath = "";
            dialog.Filter = "Binary file(*.bin) | *.bin";
            dialog.Title = "Open a binary file";

            // ShowDialog returns bool?, so comparing with true treats both false and null as no
            // file chosen.
            if (true == dialog.ShowDialog())
            {
                filePath = dialog.FileName;
                // ReadAllBytes is called inside the try block, so a read failure here is
                // caught by the message box below.
                byte[] fileData;
                string binaryString;

                try
                {
                    fileData = File.ReadAllBytes(filePath);
                    binaryString = ConverterUtils.ConvertBytesToHexString(fileData);
                    // The limit is the element's formula-converted value, truncated to int, times
                    // 4, compared with the file's byte count. For example, a converted value of 16
                    // allows 64 bytes, and a 65-byte file is refused with a message and nothing
                    // stored.
                    int maxPayloadSize = (int)_configElement.GetForumlaConvertedValue() * 4;
                    if (fileData.Length > maxPayloadSize)
                    {
                        MessageBox.Show("Unable to import data beyond max allowed size: " + maxPayloadSize);
                        return;
                    }
                    
                    // Reached only when the file fits. A read or conversion error goes to the
                    // catch, and nothing is stored.
                    SetConfigElementValue(binaryString);
                }
                catch (Exception exp)
                {
                    MessageBox.Show("Import from binary failed!!" + exp.Message, "Open binary data");
                }
            }
        }

        private void SaveFile(object obj)
        {
            // We need config element value here before its conversion to formula value. 
            byte[] byteData = ConverterUtils.ConvertHexStringToBytes(_configElement.GetValue());
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Binary files(*.bin)| *.bin";
           
            if (true == dialog.ShowDialog())
            {
                string filePath = dialog.FileName;
                try
                {
                    // A write failure, such as a locked path, is shown in a message box, and the
                    // node's state does not change.
                    File.WriteAllBytes(filePath, byteData);
                }
                catch (Exception exp)
                {
                    MessageBox.Show("Save failed!!" + exp.Message, "Save binary data");
                }
            }
        }

        private void EditFile(object obj)
        {
            string result = null;
            // The editor starts from a copy of the displayed ValueStr, which SetConfigElementValue
            // updates even when the element rejected the value.
            HexEditorHost hostDialog = new HexEditorHost(new List<byte>(ConverterUtils.ConvertHexStringToBytes(ValueStr)));
            hostDialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            if (true == hostDialog.ShowDialog())
            {
                result = ConverterUtils.ConvertBytesToHexString(hostDialog.GetHexViewRawData().ToArray());
                // The comparison is with the element's stored text, so confirming the editor
                // without a change leaves status and events alone.
                if (result != _configElement.GetValue())
                {
                    SetConfigElementValue(result);
                }

            }
        }

        private void SetConfigElementValue(string valueStr)
        {
            bool setVal = _configElement.SetValue(valueStr);
            // Note: Set ValueStr to current config element value irrespective of whether set value succeeded or not. 
            ValueStr = valueStr;
            // The invalid path sets UNMODIFIED, sets HasInvalidData and raises invalid-data-added.
            // The valid path sets MODIFIED, clears the flag and raises both invalid-data-removed
            // and data-modified.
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
        #endregion
    }
}
