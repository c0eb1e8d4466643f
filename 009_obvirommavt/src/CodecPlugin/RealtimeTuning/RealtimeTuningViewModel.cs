/*
 * Builds the register tuning view for one codec and moves register snapshots between text files
 * and the codec. The constructor builds the page and register tree through
 * CodecRegistersViewModel.GetInstance, which also reads the current register values from the host.
 * Export asks that tree to refresh every page and write "address:value" lines into one string,
 * then saves it. Import parses such a file into RegisterData items and hands the whole list to the
 * tree, which matches addresses page by page and writes the matches back to the host. Failures are
 * logged and reported in a message box, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.ComponentModel;
using System.Xml;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.CodecPlugin.RealtimeTuning.ViewModels;
using obviro.mm.avt.CodecPluginHost;
using Microsoft.Win32;
using System.IO;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;


namespace obviro.mm.avt.CodecPlugin.RealtimeTuning
{
    public class RealtimeTuningViewModel: INotifyPropertyChanged
    {
        private const string ADIE_RTC_TAG = "ADIE RTC";

        private string m_codecName;

        /// <summary>
        /// Built once in the constructor; every export and import goes through this tree.
        /// </summary>
        private CodecRegistersViewModel m_codecRegistersViewModel;

        private ILogger _logger;

        private ICommand m_exportRegistersCommand;
        private ICommand m_importRegistersCommand;

        public string CodecName
        {
            get
            {
                return m_codecName;
            }
        }

        public CodecRegistersViewModel CodecRegistersVMInstance
        {
            get
            {
                return m_codecRegistersViewModel;
            }
        }

        public ICommand ExportRegistersCommand
        {
            get
            {
                return m_exportRegistersCommand;
            }
        }

        public ICommand ImportRegistersCommand
        {
            get
            {
                return m_importRegistersCommand;
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion INotifyPropertyChanged Members

        /// <summary>
        /// The register definitions are read and the host is queried before the commands exist, so
        /// a failed read is reported while the view is still being built.
        /// </summary>
        public RealtimeTuningViewModel(string codecName, XmlNode codecRegisterDefinitionsNode, uint codecHandle, ICPH_RealtimeTuning realtimeTuning)
        {
            m_codecName = codecName;

            _logger = Logger.Instance;

            bool registersDataUpdated;
            m_codecRegistersViewModel = CodecRegistersViewModel.GetInstance(codecRegisterDefinitionsNode, codecHandle, realtimeTuning, out registersDataUpdated);
            // False when at least one page failed its initial read; those pages are still in the
            // tree, so a single warning covers all of them.
            if (!registersDataUpdated)
            {
                MessageBox.Show("Unable to Get Data for " + m_codecName + ". May be permissions to peek the registers are not provided.", ADIE_RTC_TAG, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

            // The bound view passes its UserControl as the command parameter, which both handlers
            // use to find the owner window for their file dialogs.
            m_exportRegistersCommand = new RelayCommand(ExportRegisters);
            m_importRegistersCommand = new RelayCommand(ImportRegisters);
        }

        /// <summary>
        /// Parses the whole file before anything is sent to the host, so one bad line aborts the
        /// import with no register written. Cancelling the dialog does nothing.
        /// </summary>
        private void ImportRegisters(Object obj)
        {
            StreamReader sr = null;
            try
            {
                // Configure open file dialog box 
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                if (dlg.ShowDialog(Window.GetWindow(obj as UserControl)) == true)
                {
                    String fileName = dlg.FileName;
                    sr = new StreamReader(fileName);
                    int lineNumber = 0;
                    List<RegisterData> registerDataList = new List<RegisterData>();
                    // Blank lines are skipped but still counted, so the line numbers in error
                    // messages match the file as an editor shows it.
                    while (sr.Peek() >= 0)
                    {
                        String lineData = sr.ReadLine();
                        lineData = lineData.Trim();
                        lineNumber++;

                        // ignore line if its blank
                        if (lineData == "")
                            continue;

                        string[] delimiter = new string[] { ":" };
                        // "0210:0x3F" splits into "0210" and "0x3F". RemoveEmptyEntries makes
                        // "0210:" a single part, so it fails the check below, as does "a:b:c".
                        string[] expectedRegisterData = lineData.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                        if (expectedRegisterData.Length != 2)
                        {
                            string exceptionMsg = String.Format("Unexpected file format at Line#{0}, while parsing:' {1} '", lineNumber, lineData);
                            throw new Exception(exceptionMsg);
                        }
                        try
                        {
                            string tempAddress = expectedRegisterData[0].Trim();
                            string tempValue = expectedRegisterData[1].Trim();
                            RegisterData currentRegisterData = new RegisterData();
                            // HexNumber parsing does not accept a "0x" prefix, so addresses must
                            // be bare hex digits, as export writes them.
                            currentRegisterData.RegisterAddress = uint.Parse(tempAddress, System.Globalization.NumberStyles.HexNumber);
                            // Convert.ToInt32 in base 16 accepts an optional "0x" prefix, so
                            // "0x3F" gives 63. "FFFFFFFF" gives -1, which the page import turns
                            // back into 0xFFFFFFFF. More than eight hex digits raises
                            // OverflowException.
                            currentRegisterData.RegisterValue = Convert.ToInt32(tempValue, 16);
                            registerDataList.Add(currentRegisterData);
                        }
                        catch (Exception e)
                        {
                            string exceptionMsg = "";
                            // Converts parse exceptions into messages that carry the line number
                            // and text. The new exception reaches the outer catch, which logs it
                            // and shows one failure box.
                            if (e is FormatException)
                            {
                                exceptionMsg = String.Format("Expecting numerical value at Line#{0}, while parsing:' {1} '", lineNumber, lineData);
                            }
                            else if (e is OverflowException)
                            {
                                exceptionMsg = String.Format("Out of range values at Line#{0}, while parsing:' {1} '", lineNumber, lineData);
                            }
                            else
                            {
                                exceptionMsg = e.Message;
                            }
                            throw new Exception(exceptionMsg);
                        }
                    }
                    // A file with only blank lines reaches here with an empty list and is reported
                    // as a failure.
                    if (registerDataList.Count > 0)
                    {
                        _logger.Log(LogMsgTypes.Information, ADIE_RTC_TAG, "Importing Register snapshot from file: " + fileName, "MainLogControl");
                        // Returns false when a page could not write its matched registers.
                        // Addresses that match no register are ignored and do not count as a
                        // failure.
                        if (m_codecRegistersViewModel.ImportRegisterSnapshot(registerDataList))
                        {
                            _logger.Log(LogMsgTypes.Information, ADIE_RTC_TAG, "Import success!!" + fileName, "MainLogControl");
                        }
                        else
                        {
                            MessageBox.Show("Import failed!! Please refer to log window for details", "Import Register Snapshot");
                        }
                    }
                    else
                    {
                        throw new Exception("Nothing found to import");
                    }
                }
            }
            catch (Exception e)
            {
                // Catches file errors, parse errors and exceptions from the register tree alike.
                // The file is closed in the finally block on every path.
                _logger.Log(LogMsgTypes.Error, ADIE_RTC_TAG, e.Message);
                MessageBox.Show("Import failed!! Please refer to log window for details", "Import Register Snapshot");
            }
            finally
            {
                if (sr != null)
                    sr.Close();
            }
        }

        /// <summary>
        /// Writes the text only after every page has been read again from the host.
        /// </summary>
        private void ExportRegisters(Object obj)
        {
            // Create SaveFileDialog 
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();

            // Misc settings
            dlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            dlg.Filter = "Text file (*.txt)|*.txt";
            // Set default filename
            string dateTime = string.Format("RegSnap_{0:MMddHHmm}", DateTime.Now);
            // The default name is "RegSnap_" followed by month, day, hour and minute, and the
            // dialog's filter supplies the .txt extension.
            dlg.FileName = dateTime;

            // Display SaveFileDialog by calling ShowDialog method 
             if( dlg.ShowDialog(Window.GetWindow(obj as UserControl)) == true)
            {
                 String fileName = dlg.FileName;
                 StreamWriter sw = null;
                 StringBuilder sb = new StringBuilder();
                 try
                 {
                     sw = new StreamWriter(fileName);
                     // Each page runs its GetAll command first. A page whose read fails shows its
                     // own message box, and its last shown values are written anyway.
                     m_codecRegistersViewModel.ExportRegisterSnapshot(ref sb);
                     // WriteLine adds a newline after the final "\r\n", which leaves a blank last
                     // line. Import skips blank lines, so the file round-trips.
                     sw.WriteLine(sb.ToString());
                     _logger.Log(LogMsgTypes.Information, ADIE_RTC_TAG, "Exported Register snapshot to file: " + fileName, "MainLogControl");
                 }
                 catch (Exception e)
                 {
                     _logger.Log(LogMsgTypes.Error, ADIE_RTC_TAG, e.Message, "MainLogControl");
                     MessageBox.Show("Export failed!! Please refer to log window for details", "Export Register Snapshot");
                 }
                 finally
                 {
                     if (sw != null)
                         sw.Close();
                 }
            }
        }
    }
}
