/*
 * A WPF control that sends a test signal through a target's inverse-FIR test device, loads an
 * externally recorded WAV, plots the measured, inverse-filter and compensated responses, and
 * writes the resulting DSP coefficients back into the view model. The send button toggles state:
 * one click starts a BackgroundWorker that finds the test device, builds a WAV carrying signal
 * only on the selected channel, pushes it to the target and blocks for the length of playback; a
 * click during playback stops it at once. The load and update-plots buttons run workers that end
 * in RefreshGraphs. RefreshGraphs queries the view model in a fixed order and stops at the first
 * failure before drawing. Worker threads reach the UI only through Dispatcher.Invoke. They share
 * _isPlaybackInProgress, _sendSignalErrorMesg and _loadedFileSamplingRate with the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.Diagnostics.Logging;

using FPResult = obviro.mm.avt.FeaturePlugin.FPResult;
using MCFIR_UIPersistData = obviro.mm.avt.MC_FIR_FeaturePlugin.CalibrationView.MCFIR_UIPersistData;
using obviro.mm.avt.MC_FIR_FeaturePlugin.Properties;
using System.IO;
using obviro.mm.avt.UtilityLib.Parsers;
using obviro.mm.avt.GenericControls.GraphView;
using System.Windows.Media;
using System.Windows.Documents;
using System.Threading;
using WaveFileLibrary;

namespace obviro.mm.avt.MC_FIR_FeaturePlugin.Views
{
    /// <summary>
    /// Interaction logic for InverseFIRDesignerView.xaml
    /// </summary>
    public partial class InverseFIRDesignerView : UserControl
    {
        #region Class Variables
        /// <summary>
        /// Tag attached to log entries written by this view.
        /// </summary>
        private const string _TAG = "InverseFIRDesigner";
        /// <summary>
        /// Idle two-line label for the send button; it is swapped back in whenever playback ends or
        /// is stopped.
        /// </summary>
        private TextBlock m_sendSignalTbOrig;
        /// <summary>
        /// Label shown while playback runs, when a click on the button stops the playback.
        /// </summary>
        private TextBlock m_sendSignalTbPlayMode;

        private IFPH_FileTransferService _fileTransferServiceHandle = null;
        private IFPH_MediaControlService _mediaControlServiceHandle = null;
        private IFPH_ACDBDataEnumerator _acdbDataEnumerator = null;

        /// <summary>
        /// Order of channels in the generated WAV; its length is the output channel count, and more
        /// than two is rejected before a file is built.
        /// </summary>
        private uint[] _channelSequence = null;
        private Dictionary<uint, string> _deviceChannelMappings = null;
        private ILogger _logger = null;
        /// <summary>
        /// Filled by LoadRecordedFile and used to turn impulse-response sample indexes into
        /// milliseconds; stays 0 until a file has loaded.
        /// </summary>
        private uint _loadedFileSamplingRate = 0;

        private InverseFIRDesignerViewModel m_viewModel = null;

        /// <summary>
        /// Set when the send worker starts and cleared when playback is stopped or the worker
        /// completes; it picks which branch the send button click takes.
        /// </summary>
        private bool _isPlaybackInProgress = false;
        /// <summary>
        /// Worker for the current send run, kept so that the stop branch can detach its completion
        /// handler.
        /// </summary>
        BackgroundWorker _sendSignalbgWorker = null;
        /// <summary>
        /// Error text written on the worker thread; empty means no error, and the completion
        /// handler uses it to choose between showing the error and stopping the recording.
        /// </summary>
        private string _sendSignalErrorMesg = "";

        #endregion //Class Variables

        #region Constructor
        /// <summary>
        /// Builds the button labels and stores the services. The send button is enabled only for an
        /// online calibration context; otherwise this constructor leaves it unchanged. It then
        /// creates the view model over the shared mc_fir_data, which is passed by reference, and
        /// relays the view model's modification event. Finally it hands the view model to the
        /// magnitude graph and makes it the DataContext, so XAML bindings resolve against it.
        /// </summary>
        public InverseFIRDesignerView(ICalViewDataContext context, IFPH_ACDBDataEnumerator acdbDataEnumerator, IFPH_FileTransferService fileTransferServiceHandle,
            IFPH_MediaControlService mediaControlServiceHandle, uint[] channelSequence, Dictionary<uint, string> deviceChannelMappings, ref MC_FIR_Data mc_fir_data,
            IDeviceProperties devicePrpty)
        {
            InitializeComponent();

            m_sendSignalTbOrig = new TextBlock();
            m_sendSignalTbOrig.Inlines.Add(new Run("Send test signal through"));
            m_sendSignalTbOrig.Inlines.Add(new LineBreak());
            m_sendSignalTbOrig.Inlines.Add(new Run("speaker for external recording"));

            m_sendSignalTbPlayMode = new TextBlock();
            m_sendSignalTbPlayMode.Inlines.Add(new Run("Stop playback"));

            _fileTransferServiceHandle = fileTransferServiceHandle;
            _mediaControlServiceHandle = mediaControlServiceHandle;

            if (context.Mode == CALIBRATION_MODE.CM_ONLINE)
            {
                m_sendSignalBtn.IsEnabled = true;
            }

            _channelSequence = channelSequence;
            _deviceChannelMappings = deviceChannelMappings;
            _acdbDataEnumerator = acdbDataEnumerator;
            _logger = Logger.Instance;
            
            m_viewModel = new InverseFIRDesignerViewModel(_channelSequence, _deviceChannelMappings, ref mc_fir_data, devicePrpty);
            // Relays view-model modifications to this view's own OnCalibrationDataModified
            // subscribers.
            m_viewModel.OnCalibrationDataModified += new Action<Dictionary<uint, byte[]>>(m_viewModel_OnCalibrationDataModified);
            m_magnitudeRespCtrl.initializeViewModel(m_viewModel);
            this.DataContext = m_viewModel;
        }

        #endregion //Constructor

        #region Public Methods

        /// <summary>
        /// Re-raises the payload map unchanged; nothing happens when no one has subscribed.
        /// </summary>
        private void m_viewModel_OnCalibrationDataModified(Dictionary<uint, byte[]> PID_DataMap)
        {
            if (OnCalibrationDataModified != null)
                OnCalibrationDataModified(PID_DataMap);
        }

        /// <summary>
        /// Passes persisted UI state straight to the view model by reference.
        /// </summary>
        internal void InitializeUIData(ref MCFIR_UIPersistData uiPersistData)
        {
            m_viewModel.InitializeUIData(ref uiPersistData);
        }

        /// <summary>
        /// While playback runs, a click stops it on the UI thread, restores the idle button and
        /// clears the flag. Otherwise it starts a fresh worker for a new send run.
        /// </summary>
        private void m_sendSignalBtn_Click(object sender, RoutedEventArgs e)
        {
            _sendSignalErrorMesg = "";
            if (_isPlaybackInProgress)
            {
                UpdateGraphText("Stopping playback. Please wait...");

                // Detaching first keeps the completion handler, which runs after the worker's
                // sleep ends, from calling StopCurrentRecording a second time and showing its
                // messages.
                _sendSignalbgWorker.RunWorkerCompleted -= sendSignalBgWorker_RunWorkerCompleted;
                FPResult result = _mediaControlServiceHandle.StopCurrentRecording();
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (result.Code != FPResult.ERROR_CODE.SUCCESS)
                    {
                        System.Windows.MessageBox.Show("Error stopping playback!", "Error!");
                    }
                    m_sendSignalBtn.IsEnabled = true;
                    BrushConverter bc = new BrushConverter();
                    m_sendSignalBtn.Background = (Brush)bc.ConvertFrom("#FFDDDDDD");
                    m_sendSignalBtn.Content = m_sendSignalTbOrig;
                }), System.Windows.Threading.DispatcherPriority.Background);

                DisableWaitCursor();
                ClearCanvasText();
                _isPlaybackInProgress = false;
            }
            else
            {
                // A new worker is created per run because each one is used for a single
                // RunWorkerAsync.
                _sendSignalbgWorker = new System.ComponentModel.BackgroundWorker();
                _sendSignalbgWorker.WorkerSupportsCancellation = true;
                _sendSignalbgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(sendSignalbgWorker_DoWork);
                _sendSignalbgWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(sendSignalBgWorker_RunWorkerCompleted);
                _sendSignalbgWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs once DoWork returns, either at an early error or after the playback sleep. With an
        /// error message it shows that message and does not call StopCurrentRecording. Without one
        /// it stops the recording, since the sleep has covered the whole signal. Exceptions thrown
        /// in DoWork arrive here in e.Error.
        /// </summary>
        void sendSignalBgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DisableWaitCursor();
            // This status text is cleared again by ClearCanvasText at the end of the handler.
            UpdateGraphText("Stopping playback. Please wait...");

            this.Dispatcher.Invoke(new Action(() =>
            {
                m_sendSignalBtn.Content = m_sendSignalTbOrig;
                m_sendSignalBtn.IsEnabled = true;
                BrushConverter bc = new BrushConverter();
                m_sendSignalBtn.Background = (Brush)bc.ConvertFrom("#FFDDDDDD");
                if (_sendSignalErrorMesg != "")
                {
                    System.Windows.MessageBox.Show(_sendSignalErrorMesg, "Error!");
                }
                else 
                {
                    FPResult result = _mediaControlServiceHandle.StopCurrentRecording();
                    if (result.Code != FPResult.ERROR_CODE.SUCCESS)
                    {
                        System.Windows.MessageBox.Show("Error stopping playback!", "Error!");
                    }
                }
                // An exception from DoWork is reported here in addition to any stored error text.
                if (e.Error != null)
                {
                    System.Windows.MessageBox.Show(e.Error.Message, "Error!");
                }
            }), System.Windows.Threading.DispatcherPriority.Background);

            ClearCanvasText();
            _isPlaybackInProgress = false;
        }

        /// <summary>
        /// Runs on the worker thread, so every UI change goes through the dispatcher helpers. It
        /// checks the channel count, takes the first device flagged IsInvFirTestDevice, generates
        /// the WAV and plays it. Each failure stores its text in _sendSignalErrorMesg and returns,
        /// and the completion handler reports it.
        /// </summary>
        void sendSignalbgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            _isPlaybackInProgress = true;
            EnableWaitCursor();
            this.Dispatcher.Invoke(new Action(() =>
            {
                m_sendSignalBtn.IsEnabled = false;
            }), System.Windows.Threading.DispatcherPriority.Background);

            // Only one or two channels are allowed; a six-entry channel sequence, for example,
            // stops here.
            if (_channelSequence.Length > 2)
            {
                _sendSignalErrorMesg = "Generation of wav file supports mono/stereo only!";
                return;
            }

            uint? invFirRxDeviceId = null;
            string invFirRxDeviceName = "";
            List<IDeviceProperties> devicePropertyList;
            {
                _acdbDataEnumerator.GetDeviceList(out devicePropertyList);
                if (devicePropertyList == null)
                {
                    _sendSignalErrorMesg = "Error in getting device list!";
                    return;
                }

                // The first flagged device wins; later flagged devices are ignored.
                foreach (IDeviceProperties deviceProp in devicePropertyList)
                {
                    if (deviceProp.IsInvFirTestDevice)
                    {
                        invFirRxDeviceId = deviceProp.ID;
                        invFirRxDeviceName = deviceProp.Name;
                        break;
                    }
                }

                // Still null when no device in the list carries the flag.
                if (invFirRxDeviceId == null)
                {
                    _sendSignalErrorMesg = "Error in getting inverse FIR test device. Please add a device first!";
                    return;
                }
            }

            string wavFilePath = "";
            // One output channel per channel-sequence entry, so a two-entry sequence yields a
            // stereo file.
            GenerateWavFileForCurChannel(_channelSequence.Length, out wavFilePath);

            UpdateGraphText("Generating .wav file. Please wait...");

            // Directory on the target; PlaySignalOnTarget appends the file name to it.
            string remoteDir = @"/data/vendor/audio/";
            {
                string phoneFilePath;
                {
                    // On failure the out value carries the error text rather than a path, so it is
                    // copied into the error field.
                    if (!PlaySignalOnTarget(wavFilePath, remoteDir, invFirRxDeviceId.Value, invFirRxDeviceName, out phoneFilePath))
                    {
                        _sendSignalErrorMesg = phoneFilePath;
                    }
                }
            }
        }

        /// <summary>
        /// Pushes the WAV to phonePath plus "white_prefix.wav" and counts down three seconds. It
        /// then starts playback using the file's own bit depth, channel count and rate, switches
        /// the button into stop mode, and blocks this thread for the signal's length. After that it
        /// deletes the local WAV. It returns false with errorMesg set when a handle is null or the
        /// push or start fails; the local file is not deleted on those paths.
        /// </summary>
        bool PlaySignalOnTarget(string wavFilePath, string phonePath, uint rxDevId, string devName, out string errorMesg)
        {
            uint captureDeviceId = 2;
            string prefixFileRemotePath = phonePath + "white_prefix.wav";

            errorMesg = "";
            if (_fileTransferServiceHandle == null)
            {
                errorMesg = "File transfer service handle is null!";
                return false;
            }

            if (_mediaControlServiceHandle == null)
            {
                errorMesg = "Media Control Service handle is null!";
                return false;
            }

            UpdateGraphText("Pushing file to " + prefixFileRemotePath + " . Please wait...");
            
            WAVFileReader prefixFile = WAVFileReader.GetInstance(wavFilePath);
            byte[] prefixFileBytes = prefixFile.PCMData.ToArray();

            FPResult result;
            result = _fileTransferServiceHandle.PushFileToPhone(prefixFileBytes, prefixFileRemotePath);
            if (result.Code != FPResult.ERROR_CODE.SUCCESS)
            {
                errorMesg = result.Description;
                return false;
            }
            // The countdown is three one-second sleeps on the worker thread, each of which updates
            // the status text on all three graphs.
            UpdateGraphText("Starting playback in 3 sec...");
            Thread.Sleep(1000);
            UpdateGraphText("Starting playback in 2 sec..");
            Thread.Sleep(1000);
            UpdateGraphText("Starting playback in 1 sec.");
            Thread.Sleep(1000);
            UpdateGraphText("Playing on device: " + devName);

            // The duration argument is samples divided by rate, cast to int, so 100000 samples at
            // 48000 Hz gives 2 and not 2.08.
            result = _mediaControlServiceHandle.StartPlayback(rxDevId, prefixFile.BitsPerSample, (int)(prefixFile.NumSamples / prefixFile.SampleRate), prefixFile.NumOfChannels,
                                                                prefixFile.SampleRate, prefixFileRemotePath, captureDeviceId);

            // The duration is read before Close so that the reader is not used after it is closed.
            int totalPlaySignalTimeSec = (int)prefixFile.TimeInSec;
            prefixFile.Close();
            
            if (result.Code != FPResult.ERROR_CODE.SUCCESS)
            {
                errorMesg = result.Description;
                Logger.Instance.Log(LogMsgTypes.Error, _TAG, errorMesg);
                return false;
            }

            // The button is re-enabled in red with the stop label, so that a click during the
            // sleep below takes the stop branch of the click handler.
            this.Dispatcher.Invoke(new Action(() =>
            {
                m_sendSignalBtn.IsEnabled = true;
                m_sendSignalBtn.Background = Brushes.Red;
                m_sendSignalBtn.Content = m_sendSignalTbPlayMode;
            }), System.Windows.Threading.DispatcherPriority.Background);

            DisableWaitCursor();
            // Blocks for the whole signal; when the sleep ends, the completion handler stops the
            // recording unless the user already did.
            Thread.Sleep(totalPlaySignalTimeSec * 1000);

            // Removes the generated temp WAV; a failed delete is ignored.
            if (File.Exists(wavFilePath))
            {
                try
                {
                    File.Delete(wavFilePath);
                }
                catch { }
            }
            return true;
        }

        /// <summary>
        /// Copies the embedded white_prefix resource to a temp file, reads its 16-bit samples, and
        /// writes a new temp WAV with numChannels interleaved channels at the same rate and bit
        /// depth. Only the channel whose key matches the selected channel gets the samples. For
        /// example, with sequence {A, B} and B selected, the frames are (0, s0), (0, s1) and so on.
        /// If no key matches, every sample is 0. The method returns false if the resource copy
        /// cannot be opened as a WAV.
        /// </summary>
        bool GenerateWavFileForCurChannel(int numChannels, out string wavFilePath)
        {
            wavFilePath = "";


            // Path.GetTempFileName creates each file empty, so both paths exist from here on.
            string tempWhiteFilePath = Path.GetTempFileName();
            string tempFilePath = Path.GetTempFileName();

            Stream whiteFileStream = Properties.Resources.white_prefix;
            using (BinaryWriter whiteFileWriter = new BinaryWriter(File.Open(tempWhiteFilePath, FileMode.Create)))
            {
                // Rewinds the resource stream so the copy starts at its first byte whatever its
                // current position.
                whiteFileStream.Seek(0, SeekOrigin.Begin);
                byte[] buffer = new byte[whiteFileStream.Length];
                whiteFileStream.Read(buffer, 0, (int)whiteFileStream.Length);
                whiteFileWriter.Write(buffer);
            }

            WAVFileReader whiteFileReader = WAVFileReader.GetInstance(tempWhiteFilePath);
            if (whiteFileReader != null)
            {
                // Rate and bit depth come from the resource; only the channel count comes from the
                // caller.
                WAVFileWriter wavFileWriter = WAVFileWriter.GetInstance(tempFilePath, (ushort)numChannels, whiteFileReader.SampleRate, whiteFileReader.BitsPerSample, false);

                List<short> samples = whiteFileReader.GetSamples_16bit();
                for (int i = 0; i < samples.Count; i++)
                {
                    // The inner loop writes one sample per channel for each source sample, which
                    // produces interleaved frames.
                    for (int j = 0; j < numChannels; j++)
                    {
                        uint key = _channelSequence[j];
                        if (key == m_viewModel.SelectedChannel.Key)
                        {
                            wavFileWriter.Add16bitSample(samples[i]);
                        }
                        else 
                        {
                            wavFileWriter.Add16bitSample(0);
                        }
                    }
                }

                whiteFileReader.Close();
                wavFileWriter.Close();

                if (File.Exists(tempWhiteFilePath))
                {
                    try
                    {
                        File.Delete(tempWhiteFilePath);
                    }
                    catch { }
                }

                // The out path is set only on success and otherwise stays empty.
                wavFilePath = tempFilePath;

            }
            else
            {
                _logger.Log(LogMsgTypes.Error, _TAG, "Error opening wav file! ");
                return false;
            }

            return true;
        }

        #endregion //Public Methods

        #region Properties
        /// <summary>
        /// Reports the view model's modified state.
        /// </summary>
        public bool IsDataModified
        {
            get
            {
                return m_viewModel.IsDataModified;
            }
        }
        #endregion //Properties

        #region Events
        /// <summary>
        /// Raised with the payload map whenever the view model reports modified calibration data.
        /// </summary>
        public event Action<Dictionary<uint, byte[]>> OnCalibrationDataModified;
        #endregion //Events

        /// <summary>
        /// Asks for a WAV file and hands its path to a worker that loads it and redraws; cancelling
        /// the dialog leaves everything unchanged.
        /// </summary>
        private void m_loadRecordedFileBtn_Click(object sender, RoutedEventArgs e)
        {
            string filePath = "";
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "WAV files|*.wav";
            // Show open file dialog box
            Nullable<bool> result = dlg.ShowDialog();
            // Process open file dialog box results
            if (result == false)
            {
                // User cancelled
                return;
            }

            // Open document
            filePath = dlg.FileName;

            // Clears this control's own cursor; the worker shows the wait cursor through
            // Mouse.OverrideCursor instead.
            this.Cursor = null;

            // The path reaches bgWorker_DoWork as the first element of e.Argument.
            object[] arguments = new object[] { filePath };
            BackgroundWorker bgWorker = new BackgroundWorker();
            bgWorker.DoWork += bgWorker_DoWork;
            bgWorker.RunWorkerCompleted += bgWorker_RunWorkerCompleted;
            bgWorker.RunWorkerAsync(arguments);
        }

        /// <summary>
        /// Setting Mouse.OverrideCursor through Dispatcher.Invoke lets worker threads call this;
        /// the caller waits until the cursor is set.
        /// </summary>
        void EnableWaitCursor()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                Mouse.OverrideCursor = Cursors.Wait;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Counterpart of EnableWaitCursor; a null override restores the normal cursors.
        /// </summary>
        void DisableWaitCursor()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                Mouse.OverrideCursor = null;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Shared completion handler for the load and update-plots workers; it clears the wait
        /// cursor and enables the update-plots button.
        /// </summary>
        void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DisableWaitCursor();
            this.Dispatcher.Invoke(new Action(() =>
            {
                m_updatePlotsBtn.IsEnabled = true;
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Shows the same status text on all three graphs; callable from any thread.
        /// </summary>
        private void UpdateGraphText(string text)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                m_impulseRespCtrl.SetCanvasText(text);
                m_phaseRespCtrl.SetCanvasText(text);
                m_magnitudeRespCtrl.SetCanvasText(text);
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Removes the status text from all three graphs; callable from any thread.
        /// </summary>
        private void ClearCanvasText()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                m_impulseRespCtrl.ClearCanvasText();
                m_phaseRespCtrl.ClearCanvasText();
                m_magnitudeRespCtrl.ClearCanvasText();
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Loads the file through the view model, which also sets _loadedFileSamplingRate. On
        /// failure it shows an error and returns, and the completion handler still clears the
        /// cursor. On success it redraws and stores new coefficients.
        /// </summary>
        void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] arguments = e.Argument as object[];
            string filePath = ((string)arguments[0]);
            EnableWaitCursor();
            UpdateGraphText("Loading file. Please wait...");
            bool result = m_viewModel.LoadRecordedFile(filePath, out _loadedFileSamplingRate);
            if (result == false)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    System.Windows.MessageBox.Show("Unable to load recorded file!", "Error!", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                }), System.Windows.Threading.DispatcherPriority.Background);
                return;
            }
            UpdateGraphText("Loading complete, plotting graphs. Please wait...");
            RefreshGraphs();
        }

        /// <summary>
        /// Recomputes every response and, through RefreshGraphs' default argument, stores fresh
        /// coefficients for the selected channel.
        /// </summary>
        void updatePlotsbgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            EnableWaitCursor();
            UpdateGraphText("Updating graphs. Please wait...");
            RefreshGraphs();
        }

        /// <summary>
        /// With the view model uninitialized, it only clears every graph. Otherwise it fetches, in
        /// order: the original impulse response, the original frequency response, the
        /// inverse-filter configuration, the inverse time and frequency responses, and the
        /// compensated time and frequency responses. SetInvFIRConfigData must come before the
        /// inverse and compensated getters. Any non-success result shows its description and ends
        /// the method before drawing. When shouldUpdateData is true, the DSP coefficients are then
        /// written for the selected channel.
        /// </summary>
        private void RefreshGraphs(bool shouldUpdateData = true)
        {
            if (!m_viewModel.IsInitialized)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    m_impulseRespCtrl.ClearAllLines(0);
                    m_phaseRespCtrl.ClearAllLines(0);
                    m_magnitudeRespCtrl.ClearAllLines(0);
                }), System.Windows.Threading.DispatcherPriority.Background);
                return;
            }
            CSimResult result;
            double[] IRCoeffs, invAC3FIRIRCoeffs, compIRCoeffs;
            result = m_viewModel.GetOrigTimeDomainCoeffs(out IRCoeffs);

            if (result.Code != CSimResult.ERROR_CODE.SUCCESS)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    System.Windows.MessageBox.Show(result.Description, "Error!");
                    ClearCanvasText();
                }), System.Windows.Threading.DispatcherPriority.Background);
                return;
            }

            //speaker response section
            double[] origMagResp, origPhaseResp, origFreqVector;
            result = m_viewModel.GetOrigFreqDomainResp(out origMagResp, out origPhaseResp, out origFreqVector);
            if (result.Code != CSimResult.ERROR_CODE.SUCCESS)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    System.Windows.MessageBox.Show(result.Description, "Error!");
                    ClearCanvasText();
                }), System.Windows.Threading.DispatcherPriority.Background);
                return;
            }

            //inverse Filter section call
            result = m_viewModel.SetInvFIRConfigData();
            if (result.Code != CSimResult.ERROR_CODE.SUCCESS)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    System.Windows.MessageBox.Show(result.Description, "Error!");
                    ClearCanvasText();
                }), System.Windows.Threading.DispatcherPriority.Background);
                return;
            }

            double[] invMagResp, invPhaseResp, invFreqVector;
            result = m_viewModel.GetInvFIRTimeDomainCoeffs(out invAC3FIRIRCoeffs);
            if (result.Code != CSimResult.ERROR_CODE.SUCCESS)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    System.Windows.MessageBox.Show(result.Description, "Error!");
                    ClearCanvasText();
                }), System.Windows.Threading.DispatcherPriority.Background);
                return;
            }

            result = m_viewModel.GetInvFIRFreqDomainResp(out invMagResp, out invPhaseResp, out invFreqVector);
            if (result.Code != CSimResult.ERROR_CODE.SUCCESS)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    System.Windows.MessageBox.Show(result.Description);
                    ClearCanvasText();
                }), System.Windows.Threading.DispatcherPriority.Background);
                return;
            }

            //final compensated data
            double[] compMagResp, compPhaseResp, compFreqVector;
            result = m_viewModel.GetCompTimeDomainCoeffs(out compIRCoeffs);
            if (result.Code != CSimResult.ERROR_CODE.SUCCESS)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    System.Windows.MessageBox.Show(result.Description, "Error!");
                    ClearCanvasText();
                }), System.Windows.Threading.DispatcherPriority.Background);
                return;
            }

            result = m_viewModel.GetCompPhaseRespCoeffs(out compMagResp, out compPhaseResp, out compFreqVector);
            if (result.Code != CSimResult.ERROR_CODE.SUCCESS)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    System.Windows.MessageBox.Show(result.Description, "Error!");
                    ClearCanvasText();
                }), System.Windows.Threading.DispatcherPriority.Background);
                return;
            }


            this.Dispatcher.Invoke(new Action(() =>
            {
                int minX = 0;
                // The index range spans the longer impulse response. Each index becomes i * 1000 /
                // rate milliseconds, so index 48 at 48000 Hz is 1 ms. Each line takes only as many
                // x values as it has points.
                int maxXIndex = compIRCoeffs.Length > IRCoeffs.Length ? compIRCoeffs.Length : IRCoeffs.Length;
                m_impulseRespCtrl.SetXRange(minX, maxXIndex - 1, LINE_GRAPH_TYPE.X_LINEAR_SCALED);
                List<double> x = new List<double>();
                for (int i = 0; i < maxXIndex; i++)
                {
                    x.Add(i * 1000d / _loadedFileSamplingRate);
                }
                m_impulseRespCtrl.ClearAllLines(0);
                m_impulseRespCtrl.AddLineGraphData("impulseIRCoeffs", "Measured", x.Take(IRCoeffs.Length).ToList(), IRCoeffs.ToList(), 0, Colors.Blue);
                m_impulseRespCtrl.AddLineGraphData("compImpulseIRCoeffs", "Compensated", x.Take(compIRCoeffs.Length).ToList(), compIRCoeffs.ToList(), 0, Colors.Green);

                // The x range comes from point counts, but the phase lines are plotted against
                // their own frequency vectors.
                int maxFreqIndex = compPhaseResp.Length > origPhaseResp.Length ? compPhaseResp.Length : origPhaseResp.Length;
                m_phaseRespCtrl.SetXRange(minX, maxFreqIndex - 1, LINE_GRAPH_TYPE.X_LINEAR_SCALED);
                m_phaseRespCtrl.ClearAllLines(0);
                m_phaseRespCtrl.AddLineGraphData("phaseSpkrResp", "Measured", origFreqVector.ToList(), origPhaseResp.ToList(), 0, Colors.Blue);
                m_phaseRespCtrl.AddLineGraphData("compPhaseSpkrResp", "Compensated", compFreqVector.ToList(), compPhaseResp.ToList(), 0, Colors.Red);

                // The magnitude plot keeps only bins above 100 Hz, on a log10 axis, with every
                // value floored at -90. Measured and compensated are shifted by the view model's
                // Offset and the inverse filter is not. With Offset 10, a 1000 Hz bin at -120
                // plots at x 3 and y -90, because -110 is floored. invMagResp and compMagResp are
                // indexed by the same bin positions as origFreqVector.
                double xmin = 100f;
                double ymin = -90f;
                List<double> xvals = new List<double>();
                List<double> yvals1 = new List<double>();
                List<double> yvals2 = new List<double>();
                List<double> yvals3 = new List<double>();
                for (int i = 0; i < origFreqVector.Length; i++)
                {
                    double freq = origFreqVector[i];
                    if (freq > xmin)
                    {
                        xvals.Add(Math.Log10(freq));
                        if (origMagResp[i] + m_viewModel.Offset < ymin)
                        {
                            yvals1.Add(ymin);
                        }
                        else
                        {
                            yvals1.Add(origMagResp[i] + m_viewModel.Offset);
                        }
                        if (invMagResp[i] < ymin)
                        {
                            yvals2.Add(ymin);
                        }
                        else
                        {
                            yvals2.Add(invMagResp[i]);
                        }
                        if (compMagResp[i] + m_viewModel.Offset < ymin)
                        {
                            yvals3.Add(ymin);
                        }
                        else
                        {
                            yvals3.Add(compMagResp[i] + m_viewModel.Offset);
                        }
                    }
                }

                // The x range is the number of bins kept above 100 Hz.
                int minXVal = 0, maxXVal = Math.Max(yvals1.Count, yvals1.Count);
                m_magnitudeRespCtrl.SetXRange(minXVal, maxXVal - 1, LINE_GRAPH_TYPE.X_LINEAR_SCALED);
                m_magnitudeRespCtrl.ClearAllLines(0);
                m_magnitudeRespCtrl.AddLineGraphData("origSpkrResp", "Measured", xvals.ToList(), yvals1.ToList(), 0, Colors.Blue);
                m_magnitudeRespCtrl.AddLineGraphData("invSpkrResp", "Inverse Filter", xvals.ToList(), yvals2.ToList(), 0, Colors.Green);
                m_magnitudeRespCtrl.AddLineGraphData("phaseSpkrResp", "Compensated", xvals.ToList(), yvals3.ToList(), 0, Colors.Red);
                m_magnitudeRespCtrl.AddGainLines();

            }), System.Windows.Threading.DispatcherPriority.Background);

            // Coefficients are computed on this thread and stored for the selected channel through
            // the dispatcher; on failure an error is shown and nothing is stored.
            if (shouldUpdateData)
            {
                int[] firCoeffs;
                result = m_viewModel.GetDspCoeffs(out firCoeffs);
                if (result.Code == CSimResult.ERROR_CODE.SUCCESS)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        m_viewModel.SetInvFirData(m_viewModel.SelectedChannel.Key, firCoeffs);
                    }), System.Windows.Threading.DispatcherPriority.Background);
                }
                else
                {
                    System.Windows.MessageBox.Show("Error generating coeffs. Please check logs for more information!", "Error");
                    return;
                }
            }
        }

        /// <summary>
        /// Starts a worker that redraws and stores coefficients; its completion re-enables this
        /// button and clears the cursor.
        /// </summary>
        private void m_updatePlotsBtn_Click(object sender, RoutedEventArgs e)
        {
            BackgroundWorker bgWorker = new BackgroundWorker();
            bgWorker.DoWork += updatePlotsbgWorker_DoWork;
            bgWorker.RunWorkerCompleted += bgWorker_RunWorkerCompleted;
            bgWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Ignored while the view model reports a refresh in progress. Otherwise it refreshes the
        /// UI data and redraws on the UI thread without storing coefficients.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_viewModel.RefreshViewModelInProgress == false)
            {
                EnableWaitCursor();
                m_viewModel.RefreshUiData();
                RefreshGraphs(false);
                DisableWaitCursor();
            }
        }

        /// <summary>
        /// Returns the view model's payload map keyed by id.
        /// </summary>
        public Dictionary<uint, byte[]> ParseAndGetPayload()
        {
            return m_viewModel.ParseAndGetPayload();
        }

        /// <summary>
        /// Tells the view model that the data has been set.
        /// </summary>
        internal void SetDataComplete()
        {
            m_viewModel.SetDataComplete();
        }

        /// <summary>
        /// Feeds the incoming payloads to the view model and then redraws with shouldUpdateData
        /// false, so SetInvFirData is not called and the data just loaded stays as given.
        /// </summary>
        internal void UpdateData(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            m_viewModel.UpdateData(interfaceIdToPayloadMap);
            EnableWaitCursor();
            this.Dispatcher.Invoke(new Action(() =>
            {
                RefreshGraphs(false);
            }), System.Windows.Threading.DispatcherPriority.Background);
            DisableWaitCursor();
        }
    }
}
