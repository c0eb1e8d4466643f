/*
 * Checks chosen AVS XML files against the block definitions of the current session and writes a
 * green success paragraph and a red error paragraph into the Summary document. Each time files are
 * opened, the session's blocks are loaded into a map from module ID to calibration and RTC
 * parameter nodes. A BackgroundWorker then parses each file with AvsFileParser and compares each
 * module with that map. Validation removes matched entries from the map, so the map has to be
 * rebuilt before every batch. Text from the worker thread reaches the paragraphs and the progress
 * bar through the Dispatcher and ReportProgress.
 */
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.Parsers;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using ACDBFileConversionUtility3;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using FileInfo = obviro.mm.avt.DataUpdateWizard.FileInfo;

namespace QACT.Common.AVSFileValidator
{
    /// <summary>
    /// Interaction logic for AVSFileValidatorWindow.xaml
    /// </summary>
    internal partial class AVSFileValidatorWindow : Window
    {
        /// <summary>
        /// Files picked in the last dialog, without duplicates; the worker reads it by index while
        /// parsing.
        /// </summary>
        private ObservableCollection<FileInfo> _avsFileInfosList;
        private IQACTSessionManager m_qactSessionManager;
        /// <summary>
        /// Paragraphs are recreated for each batch, and the worker fills them through the
        /// Dispatcher; they are added to the Summary only after something is written to them.
        /// </summary>
        Paragraph successString;
        Paragraph errorString;
        /// <summary>
        /// Keys the per-module parameter lists: CALIBRATION holds DATA_VIEW children and RTC holds
        /// the RT_VIEW children that are not also in DATA_VIEW.
        /// </summary>
        private enum PID_TYPE
        {
            CALIBRATION,
            RTC,
            RTC_ONLY
        }
        /// <summary>
        /// Session module ID to parameter nodes by type. Validation consumes it: matched parameters
        /// are removed and each validated module's entry is dropped.
        /// </summary>
        private Dictionary<uint, Dictionary<PID_TYPE, List<XmlNode>>> m_sessionMidPidMap = new Dictionary<uint, Dictionary<PID_TYPE, List<XmlNode>>>();
        public ObservableCollection<FileInfo> AVSFileInfosList { get { return _avsFileInfosList; } }
        /// <summary>
        /// Only stores the session manager; session definitions are not read until files are
        /// opened.
        /// </summary>
        public AVSFileValidatorWindow(IQACTSessionManager sessionManager)
        {
            InitializeComponent();
            _avsFileInfosList = new ObservableCollection<FileInfo>();
            m_qactSessionManager = sessionManager;
        }

        private void OpenAVSXMLFiles(object sender, RoutedEventArgs e)
        {
            // Clears the earlier batch. InitializeSessionData runs next because the last run
            // consumed the map.
            _avsFileInfosList.Clear();
            status.Text = "";
            InitializeSessionData(m_qactSessionManager);
            successString = new Paragraph();
            successString.Foreground = new SolidColorBrush(Colors.DarkGreen);
            errorString = new Paragraph();
            errorString.Foreground = new SolidColorBrush(Colors.DarkRed);
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Filter = "AVS xml file (*.xml)|*.xml";
            openFileDialog.Multiselect = true;
            // If the dialog is cancelled, the list stays empty and the worker below still runs
            // over zero files, so only the completion status shows.
            if (openFileDialog.ShowDialog() == true)
            {
                string[] files = openFileDialog.FileNames;
                foreach (string file in files)
                {
                    FileInfo newFileInfoObject = new FileInfo(DSP_TYPE.ADSP.ToString(), file);
                    // A file that Equals one already listed is skipped, so picking it twice
                    // validates it once.
                    if (_avsFileInfosList.FirstOrDefault(item => item.Equals(newFileInfoObject)) == null)
                    {
                        _avsFileInfosList.Add(newFileInfoObject);
                    }
                }
            }
            Summary.Document.Blocks.Clear();
            // The maximum is the file count, and the worker reports the zero-based file index, so
            // with 4 files the bar gets 0, 1, 2, 3.
            pBar.Maximum = _avsFileInfosList.Count;
            pBar.Visibility = Visibility.Visible;
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.DoWork += ParseAVSXMLFiles;
            worker.RunWorkerCompleted += OnParsingComplete;
            worker.RunWorkerAsync();
            worker.ProgressChanged += UpdateProgressBar;
        }

        /// <summary>
        /// Reads every Block from the session definition. A block's ID converted to uint becomes
        /// the key. Its DATA_VIEW children fill CALIBRATION and its RT_VIEW children fill RTC. A
        /// repeated block ID makes Dictionary.Add throw.
        /// </summary>
        private void InitializeSessionData(IQACTSessionManager sessionManager)
        {
            m_sessionMidPidMap.Clear();
            XmlNode completeDefinition;
            sessionManager.GetAllBlockDefinitionsComplete(out completeDefinition);
            XmlNodeList blocks = completeDefinition.SelectNodes("Block");

            foreach (XmlNode block in blocks)
            {
                uint mid = ConverterUtils.ConvertIDStrToUInt32(block.Attributes["ID"].Value);
                m_sessionMidPidMap.Add(mid, new Dictionary<PID_TYPE, List<XmlNode>>());
                // Calibration
                XmlNode calibrationParams = block.SelectSingleNode("DATA_VIEW");
                if (calibrationParams != null)
                {
                    m_sessionMidPidMap[mid].Add(PID_TYPE.CALIBRATION, new List<XmlNode>());
                    // Enumerating an XmlNode yields its child nodes, so every child of DATA_VIEW
                    // is stored as a calibration parameter.
                    foreach (XmlNode param in calibrationParams)
                    {
                        m_sessionMidPidMap[mid][PID_TYPE.CALIBRATION].Add(param);
                    }
                }
                // RTC
                XmlNode rtcParams = block.SelectSingleNode("RT_VIEW");
                if (rtcParams != null)
                {
                    m_sessionMidPidMap[mid].Add(PID_TYPE.RTC, new List<XmlNode>());
                    foreach (XmlNode pid in rtcParams)
                    {
                        // An RT_VIEW parameter whose I_id string equals a DATA_VIEW parameter's is
                        // left out. With DATA_VIEW {0x10} and RT_VIEW {0x10, 0x20}, RTC holds only
                        // 0x20.
                        var duplicatePid = m_sessionMidPidMap[mid].ContainsKey(PID_TYPE.CALIBRATION) ? m_sessionMidPidMap[mid][PID_TYPE.CALIBRATION].Find(x => x.Attributes["I_id"].Value == pid.Attributes["I_id"].Value) : null;
                        if (duplicatePid == null)
                        {
                            m_sessionMidPidMap[mid][PID_TYPE.RTC].Add(pid);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread. For each file it loads the XML, parses the modules, validates
        /// each one and posts result text to the UI thread, then reports progress.
        /// </summary>
        private void ParseAVSXMLFiles(object sender, DoWorkEventArgs e)
        {
            for (int i = 0; i < _avsFileInfosList.Count; i++)
            {
                FileInfo file = _avsFileInfosList[i];
                bool anyModuleFailed = false;
                // The path is the FileInfo's FilePath and FileName joined with a backslash.
                var reader = XmlReader.Create(file.FilePath + "\\" + file.FileName);
                XDocument data = null;
                try
                {
                    data = XDocument.Load(reader);
                    reader.Close();
                    // The parser sets the DSP type found in the file.
                    DSP_TYPE soundModelInDsp = DSP_TYPE.ADSP;
                    List<IModuleDefinition> modules = null;
                    ParseResult result = AvsFileParser.ParseFile(data, out soundModelInDsp, out modules);
                    // A file that fails to parse gets one error line, and none of its modules are
                    // validated.
                    if (result.Code != ParseResult.ERROR_CODE.SUCCESS)
                    {
                        // The paragraphs belong to the UI thread, so each text change is sent
                        // through Dispatcher.Invoke.
                        Dispatcher.Invoke(new Action(() => errorString.Inlines.Add(new Run(string.Format("\nERROR parsing AVS file: " + file.FileName)))), System.Windows.Threading.DispatcherPriority.Background);
                        continue;
                    }
                    foreach (IModuleDefinition module in modules)
                    {
                        // anyModuleFailed starts false for each file and is set when any of its
                        // modules gives text. The message below uses this module's text only.
                        string moduleSummary = ValidateWithSessionModule(module);
                        // An empty summary means the module passed; any text is one or more
                        // failure lines.
                        if(moduleSummary != "" )
                        {
                            anyModuleFailed = true;
                            // The module ID is shown in hex, so 0x12C22 prints as "0x12C22".
                            Dispatcher.Invoke(new Action(() => errorString.Inlines.Add(new Run("\nERROR in file: " + file.FileName + " module: " + module.ModuleName +  " (" + (String.Format("0x{0:X}", module.ModuleId)) + ")\n" + moduleSummary))), System.Windows.Threading.DispatcherPriority.Background);
                        }
                    }
                    // A file is reported as successful only when no module returned text.
                    if(!anyModuleFailed)
                    {
                        Dispatcher.Invoke(new Action(() => successString.Inlines.Add(new Run("\n" + file.FileName + " validation successful!\n"))), System.Windows.Threading.DispatcherPriority.Background);
                    }
                }
                catch(Exception ex)
                {
                    Dispatcher.Invoke(new Action(() => errorString.Inlines.Add(new Run(string.Format("\nERROR parsing AVS file: " + file.FileName + ex.Message)))), System.Windows.Threading.DispatcherPriority.Background);
                }
                // After each file, each paragraph is added to the Summary once, because Contains
                // prevents re-adding it; later text appears inside the existing block.
                Dispatcher.Invoke(new Action(() => {
                    if (successString.Inlines.ToString() != "" && !Summary.Document.Blocks.Contains(successString))
                    {
                        Summary.Document.Blocks.Add(successString);
                    }
                    if (errorString.Inlines.ToString() != "" && !Summary.Document.Blocks.Contains(errorString))
                    {
                        Summary.Document.Blocks.Add(errorString);
                    }
                }), System.Windows.Threading.DispatcherPriority.Background);
                (sender as BackgroundWorker).ReportProgress(i);
                // Pauses 100 ms after each file, so a batch of N files takes at least N times 100
                // ms.
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Compares one parsed module with its session entry and returns failure lines, or an empty
        /// string when it matches. Matched session parameters are removed as they are found.
        /// Whatever remains is reported as missing from the XML, and then the module's entry is
        /// removed.
        /// </summary>
        private string ValidateWithSessionModule(IModuleDefinition module)
        {
            StringBuilder validationSummary = new StringBuilder();

            // The listed IDs return an empty summary, which counts as success, and their map
            // entries stay untouched.
            if (module.ModuleId == 0x12C22/*VOICEPREP_V2_TX_CONFIRM_MID*/ || module.ModuleId == 0x12C1C/*VOICEPREP_V2_TX_SV2S_MID*/ || module.ModuleId == 0x12E13/*VOICEPREP_V2_RX_SV2S_MID*/ ||
                module.ModuleId == 0x12A5C ||
                module.ModuleId == 0x131A4 || module.ModuleId == 0x131ED ||
                module.ModuleId == 0x112A0 ||
                module.ModuleId == 0x10EEB ||
                module.ModuleId == 0x10EE6 ||
                module.ModuleId == 0x10EE2 ||
                module.ModuleId == 0x10005010 || module.ModuleId == 0x108C9 ||
                module.ModuleId == 0x10F2F || module.ModuleId == 0x10F30 ||
                module.ModuleId == 0x10F1E || module.ModuleId == 0x10F2E)
            {
                /*Ignoring PM related VCP modules from AVS-PREP and VCP Manager.*/
                return validationSummary.ToString();
            }
            // The module's entry is removed after validation, so a module ID seen earlier in the
            // same batch, in this file or another, lands in the not-found branch below.
            if (m_sessionMidPidMap.ContainsKey(module.ModuleId))
            {
                var modulePids = m_sessionMidPidMap[module.ModuleId];
                List<XmlNode> calibrationPids = new List<XmlNode>();
                // A module without DATA_VIEW gets an empty list, so its calibration parameters
                // each report "not found in session".
                if(modulePids.ContainsKey(PID_TYPE.CALIBRATION))
                {
                    calibrationPids = modulePids[PID_TYPE.CALIBRATION];
                }
                // A null list marks a module with no RT_VIEW, and every RTC-policy parameter then
                // fails.
                List<XmlNode> rtcPids = null;
                if (modulePids.ContainsKey(PID_TYPE.RTC) || modulePids.ContainsKey(PID_TYPE.RTC))
                {
                    rtcPids = modulePids[PID_TYPE.RTC];
                }
                if (module.ParamDefinitions != null)
                {
                    // Parameters with policies other than the calibration and RTC families match
                    // neither branch and are not checked.
                    foreach (var pid in module.ParamDefinitions)
                    {
                        if (pid.ToolPolicy == TOOL_POLICY.CALIBRATION || pid.ToolPolicy == TOOL_POLICY.CAL_ACDB || pid.ToolPolicy == TOOL_POLICY.CAL_CMN)
                        {
                            // The session I_id string is converted to uint and compared with
                            // ParamId; Find returns the first match.
                            var calPid = calibrationPids.Find(x => ConverterUtils.ConvertIDStrToUInt32(x.Attributes["I_id"].Value) == pid.ParamId);
                            if (calPid != null)
                            {
                                // Versions must agree. A session version needs the same XML
                                // version, and no session version needs no XML version. The
                                // session entry is removed whether the versions match or not, so
                                // it is not reported again as missing.
                                if(calPid.Attributes["version"] != null)
                                {
                                    uint expectedVersion = ConverterUtils.ConvertIDStrToUInt32(calPid.Attributes["version"].Value);
                                    if (pid.Version != null)
                                    {
                                        if (expectedVersion == pid.Version.Value)
                                        {
                                            m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(calPid);
                                        }
                                        else
                                        {
                                            validationSummary.AppendFormat(pid.ParamName + " mismatch. Expecting version: " + expectedVersion + " in session, xml has version: {0}\n", pid.Version.Value);
                                            m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(calPid);
                                        }
                                    }
                                    else
                                    {
                                        validationSummary.Append(pid.ParamName + " mismatch. Expecting version: " + expectedVersion + " in session, xml has no version!\n");
                                        m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(calPid);
                                    }
                                }
                                else
                                {
                                    if (pid.Version == null)
                                    {
                                        m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(calPid);
                                    }
                                    else
                                    {
                                        validationSummary.AppendFormat(pid.ParamName + " mismatch. Expecting version as null in session, xml has version: {0}\n", pid.Version.Value);
                                        m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(calPid);
                                    }
                                }
                            }
                            else
                            {
                                validationSummary.Append(pid.ParamName + " not found in session!\n");
                            }
                        }
                        else if( pid.ToolPolicy == TOOL_POLICY.RTC || pid.ToolPolicy == TOOL_POLICY.RTC_ACDB || pid.ToolPolicy == TOOL_POLICY.RTC_CMN)
                        {
                            // The RTC list excludes parameters also in DATA_VIEW, so an RTC-policy
                            // parameter found only under DATA_VIEW also lands in this not-found
                            // case.
                            if (rtcPids == null)
                            {
                                validationSummary.Append(pid.ParamName + " not found as RTC only param in session!\n");
                            }
                            else
                            {
                                // The lookup is the same I_id-to-ParamId match as for calibration,
                                // but on the RT_VIEW-only list.
                                var rtcPid = rtcPids.Find(x => ConverterUtils.ConvertIDStrToUInt32(x.Attributes["I_id"].Value) == pid.ParamId);
                                if (rtcPid != null)
                                {
                                    // The RTC entry passes when both sides are unversioned (no XML
                                    // version and no versionOffset), or when the XML has a version
                                    // and the session has versionOffset or version. Either way the
                                    // entry is removed.
                                    if ((pid.Version == null && rtcPid.Attributes["versionOffset"] == null) || (pid.Version != null && (rtcPid.Attributes["versionOffset"] != null || rtcPid.Attributes["version"] != null)))
                                    {
                                        m_sessionMidPidMap[module.ModuleId][PID_TYPE.RTC].Remove(rtcPid);
                                    }
                                    else
                                    {
                                        validationSummary.Append(pid.ParamName + " mismatch in RTC!\n");
                                        m_sessionMidPidMap[module.ModuleId][PID_TYPE.RTC].Remove(rtcPid);
                                    }
                                    // A session readonly attribute, whatever its value, requires
                                    // the XML parameter to be read-only; the check runs even after
                                    // a version mismatch.
                                    if (rtcPid.Attributes["readonly"]!=null && !pid.IsReadOnly)
                                    {
                                        validationSummary.Append(pid.ParamName + " is not readonly in AVS XML!\n");
                                    }
                                }
                                else
                                {
                                    validationSummary.Append(pid.ParamName + " not found as RTC only param in session!\n");
                                }
                            }
                        }
                    }
                }
                // Anything still listed had no matching XML parameter and is reported by its raw
                // I_id string.
                if (m_sessionMidPidMap[module.ModuleId].Keys.Count > 0)
                {
                    foreach (var pidType in m_sessionMidPidMap[module.ModuleId].Keys)
                    {
                        foreach (var pid in m_sessionMidPidMap[module.ModuleId][pidType])
                        {
                            validationSummary.Append(pid.Attributes["I_id"].Value + " not found in AVS XML!\n");
                        }
                    }
                }
                // Dropping the entry means the map holds only modules not yet validated in this
                // batch.
                m_sessionMidPidMap.Remove(module.ModuleId);
            }
            else
            {
                // This branch also covers a module ID validated earlier in the batch, since its
                // entry is gone.
                validationSummary.Append("ERROR: " + module.ModuleName + " not found in session!\n");
            }
            return validationSummary.ToString();
        }

        /// <summary>
        /// ProgressPercentage carries the raw file index from ReportProgress, not a percent,
        /// matching a Maximum set to the file count.
        /// </summary>
        void UpdateProgressBar(object sender, ProgressChangedEventArgs e)
        {
            pBar.Value = e.ProgressPercentage;
        }
        /// <summary>
        /// Runs on the UI thread when the worker finishes, including after an empty batch.
        /// </summary>
        void OnParsingComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            pBar.Visibility = Visibility.Hidden;
            status.Visibility = Visibility.Visible;
            status.Text = "Validation Complete!";
        }
    }
}
