/*
 * Backs a wizard page where the user builds a list of AVS XML files. Adding asks the controller
 * for each chosen file's DSP type and lists files not already present, and deleting removes the
 * ticked entries. ValidateAvsFiles checks that every listed file has one known DSP type.
 * DumpDefinitionsToController clears the controller's loaded files, loads each listed file again,
 * and folds the per-file outcomes into one result. The controller and the observable list are the
 * state these methods share.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.IO;
using Microsoft.Win32;
using obviro.mm.avt.GenericControls.Wizard;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.Enums;

namespace obviro.mm.avt.DataUpdateWizard.ViewModels.NavigationPageViewModels
{
    internal class AVSFilesDefinitionsInputPageViewModel : BaseNavigationWizardPageViewModel
    {
        /// <summary>
        /// Controller used both to detect a file's DSP type when adding and to load the files when
        /// dumping.
        /// </summary>
        IMDW_ControllerHost _duwController;

        /// <summary>
        /// Bound to the page; each entry's IsSelected flag drives the delete command.
        /// </summary>
        ObservableCollection<FileInfo> _avsFileInfosList;
        public ObservableCollection<FileInfo> AVSFileInfosList
        {
            get { return _avsFileInfosList; }
        }

        ICommand _deleteAVSFileCommand;
        public ICommand DeleteAVSFileCommand
        {
            get { return _deleteAVSFileCommand; }
        }

        ICommand _addAVSFileCommand;
        public ICommand AddAVSFileCommand
        {
            get { return _addAVSFileCommand; }
        }


        public AVSFilesDefinitionsInputPageViewModel(IMDW_ControllerHost duwController)
        {
            _duwController = duwController;
            // Next stays disabled until the add command puts at least one file in the list.
            IsNextButtonEnabled = false;
            _avsFileInfosList = new ObservableCollection<FileInfo>();
            _addAVSFileCommand = new RelayCommand(AddAVSFileFunction);
            // The predicate lets delete run only while at least one entry is selected.
            _deleteAVSFileCommand = new RelayCommand(DeleteAVSFileFunction, DeleteAVSFilePredicate);
        }

        /// <summary>
        /// returns error if 
        /// 1) Selected file list have invalid or inconsistent files.
        /// </summary>
        internal MDW_Result ValidateAvsFiles()
        {
            // Groups files by DSP type, though only the number of distinct keys is used
            // afterwards.
            Dictionary<DSP_TYPE, ObservableCollection<FileInfo>> dspFileInfoDict = new Dictionary<DSP_TYPE, ObservableCollection<FileInfo>>();

            foreach (FileInfo item in _avsFileInfosList)
            {
                // FileType is parsed case-insensitively; the add path stores it as
                // dspType.ToString(), so it maps back to the same enum value.
                DSP_TYPE dspType = (DSP_TYPE)Enum.Parse(typeof(DSP_TYPE), item.FileType, true);

                // The first file of unknown type ends the loop with an INVALID_FILE error, so
                // later files are not checked.
                if (dspType != DSP_TYPE.UNKOWN)
                {
                    ObservableCollection<FileInfo> collection;

                    if (!dspFileInfoDict.TryGetValue(dspType, out collection))
                    {
                        collection = new ObservableCollection<FileInfo>();
                        dspFileInfoDict[dspType] = collection;
                    }
                    collection.Add(item);
                }
                else
                {
                    return new MDW_Result(MDW_Result.RESULT_TYPE.ERROR, MDW_Result.ERROR_CODE.INVALID_FILE, "Invalid files present in the list. Please check the files.");
                }
            }

            // For example, one file of one type and one of another give two keys and an error. An
            // empty list gives zero keys and success.
            if (dspFileInfoDict.Count > 1)
            {
                return new MDW_Result(MDW_Result.RESULT_TYPE.ERROR, MDW_Result.ERROR_CODE.INCONSISTENT_FILE_TYPES, "Inconsistent AVS files provided. Please correct the list to proceed.");
            }

            return new MDW_Result();
        }

        internal MDW_Result DumpDefinitionsToController()
        {
            bool anyFileImported = false;
            StringBuilder invalidFilesNotImportedStringBuilder = new StringBuilder();
            StringBuilder blacklistedModulesNotImportedStringBuilder = new StringBuilder();

            // Clears the controller's loaded files before the loop loads every listed file again.
            _duwController.ClearLoadedAvsXmlFiles();

            ILogger logger = Logger.Instance;
            foreach (FileInfo item in _avsFileInfosList)
            {
                // Rebuilds the full path from the folder and name stored in the entry.
                string filePath = Path.Combine(item.FilePath, item.FileName);
                MDW_Result result = _duwController.LoadAvsXmlFile(filePath);

                // WARNING still counts as imported, but the file name also goes into the
                // invalid-data message shown to the user.
                if (result.Code == MDW_Result.ERROR_CODE.WARNING)
                {
                    string invalidMsg = "\r\n" + item.FileName + " - \r\nThere is some invalid data.\r\n";
                    logger.Log(LogMsgTypes.Warning, "DataUpdateWizard", invalidMsg + result.Description + "\r\n");
                    invalidFilesNotImportedStringBuilder.Append(invalidMsg);
                    anyFileImported = true;
                }
                else if (result.Code == MDW_Result.ERROR_CODE.INVALID_FILE)
                {
                    // A file with an invalid format does not set anyFileImported.
                    string invalidMsg = "\r\n" + item.FileName + " - \r\nFile format is invalid.\r\n";
                    logger.Log(LogMsgTypes.Error, "DataUpdateWizard", invalidMsg + result.Description + "\r\n");
                    invalidFilesNotImportedStringBuilder.Append(invalidMsg);
                }
                else if (result.Code == MDW_Result.ERROR_CODE.HAS_UNLICENSED_MODULES)
                {
                    // Files with unlicensed modules count as imported; only their names are
                    // collected for the later warning.
                    logger.Log(LogMsgTypes.Warning, "DataUpdateWizard", "Skipped importing blacklisted module(s) " + result.Description + "from " + item.FileName);
                    blacklistedModulesNotImportedStringBuilder.Append(item.FileName + "\r\n");
                    anyFileImported = true;
                }
                else if (result.Code == MDW_Result.ERROR_CODE.SUCCESS)
                {
                    anyFileImported = true;
                }
            }

            // This is an error only when every file failed with INVALID_FILE or returned an
            // unhandled code. A single file with code SUCCESS, WARNING or HAS_UNLICENSED_MODULES
            // counts as imported.
            if (anyFileImported == false)
            {
                return new MDW_Result(MDW_Result.RESULT_TYPE.ERROR, MDW_Result.ERROR_CODE.INVALID_FILE, "No file(s) are imported successfully! The file(s) have invalid format. Please check QACT log for details.");
            }

            // The invalid-data warning is checked first. If one file returns WARNING and another
            // HAS_UNLICENSED_MODULES, only the WARNING result is returned and the unlicensed list
            // is dropped.
            if (invalidFilesNotImportedStringBuilder.Length > 0)
            {
                return new MDW_Result(MDW_Result.RESULT_TYPE.WARNING, MDW_Result.ERROR_CODE.WARNING, invalidFilesNotImportedStringBuilder.ToString() + "\r\nPlease check QACT log for details.");
            }

            if (blacklistedModulesNotImportedStringBuilder.Length > 0)
            {
                string message = "The following files have modules which are not licensed for tuning.\r\nNot importing definitions of those modules\r\n\n";
                return new MDW_Result(MDW_Result.RESULT_TYPE.WARNING, MDW_Result.ERROR_CODE.HAS_UNLICENSED_MODULES, message + blacklistedModulesNotImportedStringBuilder.ToString() + "\r\nPlease check QACT log for details.");
            }

            return new MDW_Result();
        }

        private void AddAVSFileFunction(object obj)
        {
            // Multi-select dialog limited to .xml files.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "AVS xml file (*.xml)|*.xml";
            openFileDialog.Multiselect = true;
            if (openFileDialog.ShowDialog() == true)
            {
                bool fileLoadFailure = false;
                string[] fileNames = openFileDialog.FileNames;
                foreach (string fileName in fileNames)
                {
                    DSP_TYPE dspType;
                    MDW_Result result = _duwController.GetAvsFileType(fileName, out dspType);

                    // A file the controller cannot type is skipped. Failures are reported once, in
                    // a single message box after the loop.
                    if (result.Code != MDW_Result.ERROR_CODE.SUCCESS)
                    {
                        fileLoadFailure = true;
                    }
                    else
                    {
                        var newFileInfoObject = new FileInfo(dspType.ToString(), fileName);
                        // Duplicate detection relies on FileInfo.Equals, so a file already listed
                        // is not added twice.
                        var foundFIleInfo = _avsFileInfosList.FirstOrDefault(item => item.Equals(newFileInfoObject));
                        if(foundFIleInfo == null)
                        _avsFileInfosList.Add(newFileInfoObject);
                    }
                }

                if (fileLoadFailure)
                {
                    MessageBox.Show("Error in parsing file(s). Please check logs for more information.", "Warning!", MessageBoxButton.OK, MessageBoxImage.Warning);
                }

                // This only ever turns Next on. Deleting entries does not turn it back off.
                if (_avsFileInfosList.Count > 0)
                {
                    IsNextButtonEnabled = true;
                }
            }
        }

        private void DeleteAVSFileFunction(object obj)
        {
            // Copies the selected entries first, because removing items from the collection while
            // enumerating it would throw.
            List<FileInfo> selectedList = new List<FileInfo>(from item in _avsFileInfosList where item.IsSelected select item);

            selectedList.ForEach(item => _avsFileInfosList.Remove(item));
        }

        private bool DeleteAVSFilePredicate(Object obj)
        {
            // Returns true only when the list has at least one entry with IsSelected set.
            if(_avsFileInfosList.Count > 0)
            { 
                if(_avsFileInfosList.FirstOrDefault(item => item.IsSelected)!=null)
                    return true;
            }
            return false;
        }


    }
}
