/*
 * Holds raw binary data for a tree node as a hex string and lets the user load it from, or save it
 * to, a .bin file through file dialogs. The constructor builds three commands for the view to bind
 * to. The open command reads a file and replaces Value with the hex text. The save command
 * converts the current Value back to bytes and writes them out. The model-changed command hands
 * the current Value to SetValue. Every change to Value goes through the base class's validation
 * and XML write path.
 */
using System;
using System.IO;
using System.Windows.Input;
using System.Xml;
using Microsoft.Win32;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using System.Windows;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.GenericControls.GenericTreeView
{
    public class BinaryViewTreeViewModel : DataNodeTreeViewModel
    {
        #region Property 
        ICommand _openCommand;
        public ICommand OpenCommand
        {
            get { return this._openCommand; }
        }

        ICommand _saveCommand;
        public ICommand SaveCommand
        {
            get { return this._saveCommand; }
        }
  
        ICommand _modelChangedCommand;
        public ICommand ModelChangedCommand
        {
            get { return this._modelChangedCommand;  }
        }
        #endregion
        #region Initialization
        public BinaryViewTreeViewModel(Utils utilsInstance, GenericTreeViewModel parent, string varName, XmlNode tag, string value, DataValueType type, MODIFIED_STATUS isModified)
            : base(utilsInstance, parent, varName, tag, value, type, isModified)
        {
            // The commands are created once here and exposed through read-only properties, so a
            // bound view always gets the same instances.
            _openCommand = new RelayCommand(OpenFile);
            _saveCommand = new RelayCommand(SaveFile);
            _modelChangedCommand = new RelayCommand(OnValueChanged);
        }
        #endregion
        //commands
        private void SaveFile(object obj)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Binary files(*.bin)| *.bin";
            // ShowDialog returns a nullable bool, and only true means the user confirmed a file;
            // cancelling or closing the dialog writes nothing.
            if (saveFileDialog.ShowDialog() == true)
            {
                string filename = saveFileDialog.FileName;
                try
                {
                    // Value must be a hex string the converter accepts. A conversion or write
                    // failure is caught and shown to the user instead of being thrown.
                    File.WriteAllBytes(filename, ConverterUtils.ConvertHexStringToBytes(Value));
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Save failed!!" + ex.Message, "Save binary data");
                }
            }
        }

        private void OpenFile(object obj)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            String path = "";
            openFileDialog.Filter = "Binary file(*.bin) | *.bin";
            openFileDialog.Title = "Open a binary file";
            if (openFileDialog.ShowDialog() == true)
            {
                path = openFileDialog.FileName;
                // Read errors are reported to the user. The bytes become a hex string with no
                // separators, for example bytes 0A FF become "0AFF".
                byte[] binaryBytes;
                try
                {
                    binaryBytes = File.ReadAllBytes(path);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Open failed!!" + ex.Message, "Open binary data");
                    return;
                }
                string val = BitConverter.ToString(binaryBytes);
                Value = val.Replace("-", "");
                // Raised after Value has been assigned, under its own property name, so listeners
                // learn that the node's data was replaced from a file.
                NotifyPropertyChanged("ModelDataChanged");
            }
        }

        private void OnValueChanged(object obj)
        {
            SetValue(Value);
        }
    }
}
