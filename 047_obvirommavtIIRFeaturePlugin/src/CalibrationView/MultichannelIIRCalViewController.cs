/*
 * Builds and drives a calibration view for a multichannel IIR filter, and saves and restores each
 * channel's filter editor state as a versioned byte blob. The controller reads the module ID and
 * the sample-rate indices to choose a module name, a type and the allowed sampling rates. It then
 * creates the spec view, wraps it in a WPF holder and forwards payloads, status and change events
 * between the host and that view. MCIIR_UIPersistData keeps a per-channel map of IIRPersistData
 * and turns it into the version-1 layout and back. IIRPersistData packs one channel's response
 * points and parametric EQ bands into bytes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Xml;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Markup;

using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;

using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.IIRFeaturePlugin.Model;
using obviro.mm.avt.IIRCustomControls.ParametricEQ;
using IIRViewMode = ResourcesLibrary.Utils.IIRViewMode;

namespace obviro.mm.avt.IIRFeaturePlugin.CalibrationView
{
    /// <summary>
    /// Passes payload, status and change events from the host to the wrapped spec view, and keeps
    /// the per-channel UI state that is collected while payloads are read from that view.
    /// </summary>
    internal class MultiChannelIIRSpecViewController : ICalViewController
    {
        const string LOG_TAG = "MultiChannelIIRSpecViewController";
        private ILogger _logger;
        /// <summary>
        /// The view that does the real work; each payload, status and data-complete call is handed
        /// to it.
        /// </summary>
        IIRSpecView _iirSpecView;
        /// <summary>
        /// The WPF wrapper around _iirSpecView that GetCalibrationView returns; Dispose takes apart
        /// its WinForms host.
        /// </summary>
        Control _specViewHolder;
        /// <summary>
        /// Starts as an empty map in the constructor so GetPayloadFromView can append before any
        /// restore; InitializeUIData replaces it when saved bytes are given.
        /// </summary>
        MCIIR_UIPersistData _uiPersistData;
        Dictionary<uint, string> _deviceChannelMappings;

        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

        public Control GetCalibrationView()
        {
            return _specViewHolder;
        }

        public string GetHelpKeywordAtPoint(int x, int y)
        {
            return "";
        }

        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            FPResult fpRes = _iirSpecView.UpdatePayloadToView(interfaceIdToPayloadMap);
            return fpRes;
        }

        /// <summary>
        /// The payload is read first, then the view's current channel state is stored, so that
        /// channel becomes m_currentChannel in the next saved blob.
        /// </summary>
        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            FPResult fpRes;
            fpRes = _iirSpecView.GetPayloadFromView(out PID_DataMap);
            Tuple<uint, IIRPersistData> tempdata = _iirSpecView.GetUpdatedPersistdata();
            _uiPersistData.AppendData(tempdata);
            return fpRes;
        }

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            return _iirSpecView.GetCalibrationViewStatus(out viewStatus);
        }

        public void SetDataComplete()
        {
            _iirSpecView.SetDataComplete();
        }

        public void Dispose()
        {
            // The handler is removed before the view is disposed, so no change event can reach
            // this controller while the view is torn down.
            _iirSpecView.OnCalibrationDataModified -= OnSpecViewCalibrationDataModified;
            _iirSpecView.Dispose();

            // The holder is always a SpecViewHolderWPF when set by the constructor, so its
            // WinForms host is disposed and its field cleared.
            if (_specViewHolder != null && _specViewHolder is SpecViewHolderWPF)
            {
                ((SpecViewHolderWPF)_specViewHolder).winFormsHost.Dispose();
                ((SpecViewHolderWPF)_specViewHolder).winFormsHost = null;
            }
        }

        public MultiChannelIIRSpecViewController(GenericControls.Utility.XmlParser.Utils utilsInstance, Dictionary<uint, XmlNode> interfaceIdToDefMap,
                                        IWinformSpecViewHolder winformSpecViewHolder,
                                        CALIBRATION_MODE calMode,
                                        Dictionary<CALTABLE_INDEX, uint> indices,
                                        ReadOnlyCollection<IModuleInfo> moduleInfosList,
                                        Dictionary<uint, string> deviceChannelMappings)
        {
            _logger = Logger.Instance;
            _deviceChannelMappings = deviceChannelMappings;

            string modName;
            MODULE_TYPE modType;
            // Module name and type fall back to placeholder values when the module cannot be
            // found, so the view always gets a name.
            GetModuleName(indices, moduleInfosList, out modName, out modType);

            // Only CM_RTCRTM counts as MSM calibration; every other mode builds the view in device
            // mode.
            bool isMSMCal = calMode == CALIBRATION_MODE.CM_RTCRTM;
            List<uint> samplingRates = GetSamplingRates(indices, moduleInfosList);

            _iirSpecView = new MultichannelIIRSpecView(utilsInstance, interfaceIdToDefMap, winformSpecViewHolder, samplingRates, modName,
                                modType, IIRViewMode.PEQ_YUWLKR, isMSMCal, deviceChannelMappings);
            // The subscription is made here and removed in Dispose; the two must stay paired.
            _iirSpecView.OnCalibrationDataModified += OnSpecViewCalibrationDataModified;

            _specViewHolder = new SpecViewHolderWPF(_iirSpecView);

            _uiPersistData = new MCIIR_UIPersistData();

        }

        /// <summary>
        /// Looks the module ID up in the module list. Without a MODULE index the name is
        /// "Unknown_Module"; with an ID that is not in the list it is "Module_" plus the ID as a
        /// string. In both cases the type is UNKNOWN.
        /// </summary>
        private void GetModuleName(Dictionary<CALTABLE_INDEX, uint> indices, ReadOnlyCollection<IModuleInfo> moduleInfosList,
                                        out string moduleName, out MODULE_TYPE moduleType)
        {
            if (!indices.ContainsKey(CALTABLE_INDEX.MODULE))
            {
                _logger.Log(LogMsgTypes.Warning, LOG_TAG, "Indice Information does not contains Module ID Table Indice");
                moduleName = "Unknown_Module";
                moduleType = MODULE_TYPE.UNKNOWN;
                return;
            }

            uint moduleId = indices[CALTABLE_INDEX.MODULE];
            IModuleInfo moduleInfo = moduleInfosList.FirstOrDefault(item => item.MIDinfo.MID == moduleId);
            if (moduleInfo == null)
            {
                _logger.Log(LogMsgTypes.Warning, LOG_TAG, "Module Information not present in the list of Supported Modules for module Id = " + ConverterUtils.ConvertIDUInt32ToStr(moduleId));
                moduleName = "Module_" + ConverterUtils.ConvertIDUInt32ToStr(moduleId);
                moduleType = MODULE_TYPE.UNKNOWN;
            }
            else
            {
                moduleName = moduleInfo.ModuleName;
                moduleType = moduleInfo.MIDinfo.Type;
            }
        }

        /// <summary>
        /// Picks the sampling rates in a fixed order: an explicit SAMPLERATE index wins, then a
        /// rate derived from VOICE_BANDWIDTH, then SAMPLERATE_RX for an RX module or SAMPLERATE_TX
        /// for a TX module. Anything else, including a missing module, falls back to the full
        /// supported list.
        /// </summary>
        private List<uint> GetSamplingRates(Dictionary<CALTABLE_INDEX, uint> indices, ReadOnlyCollection<IModuleInfo> moduleInfosList)
        {
            if (!indices.ContainsKey(CALTABLE_INDEX.MODULE))
            {
                return Utils.SupportedSamplingRates;
            }

            uint moduleId = indices[CALTABLE_INDEX.MODULE];
            IModuleInfo moduleInfo = moduleInfosList.FirstOrDefault(item => item.MIDinfo.MID == moduleId);

            if (moduleInfo == null)
            {
                _logger.Log(LogMsgTypes.Warning, LOG_TAG, "Unable to find Module Definition with Module Id = " + ConverterUtils.ConvertIDUInt32ToStr(moduleId));
                return Utils.SupportedSamplingRates;
            }

            MODULE_TYPE moduleType = moduleInfo.MIDinfo.Type;

            //MSM Mode
            if (indices.ContainsKey(CALTABLE_INDEX.SAMPLERATE))
            {
                return new List<uint>() { indices[CALTABLE_INDEX.SAMPLERATE] };
            }

            //Device Mode
            //AudioDevice with VoiceBandWidth Index present
            if (indices.ContainsKey(CALTABLE_INDEX.VOICE_BANDWIDTH))
            {
                return new List<uint>() { Utils.GetVoiceSampleRateBasedOnVoiceBandWidth(indices[CALTABLE_INDEX.VOICE_BANDWIDTH]) };
            }
            //RX
            if (indices.ContainsKey(CALTABLE_INDEX.SAMPLERATE_RX) && moduleType == MODULE_TYPE.RX)
            {
                return new List<uint>() { indices[CALTABLE_INDEX.SAMPLERATE_RX] };
            }
            //TX
            if (indices.ContainsKey(CALTABLE_INDEX.SAMPLERATE_TX) && moduleType == MODULE_TYPE.TX)
            {
                return new List<uint>() { indices[CALTABLE_INDEX.SAMPLERATE_TX] };
            }

            return Utils.SupportedSamplingRates;
        }

        /// <summary>
        /// Raises the event again with this controller as the sender, so listeners never see the
        /// inner view; without subscribers the change is dropped.
        /// </summary>
        private void OnSpecViewCalibrationDataModified(IIRSpecView iirSpecView, Dictionary<uint, byte[]> PID_DataMap)
        {
            if (OnCalibrationDataModified != null)
            {
                OnCalibrationDataModified(this, PID_DataMap);
            }
        }

        /// <summary>
        /// Returns null bytes with a warning result when nothing is stored, for example when no
        /// channel state has been appended or the stored version is not 1.
        /// </summary>
        public FPResult GetUIPersistData(out byte[] uiPersistData)
        {
            uiPersistData = null;
            FPResult fpRes = new FPResult();

            if (_uiPersistData != null)
            {
                uiPersistData = _uiPersistData.CollectAllUIPeristData();
            }

            if (uiPersistData == null)
            {
                fpRes.SetResult(FPResult.RESULT_TYPE.WARNING, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "No UI Persist data.");
            }

            return fpRes;
        }

        /// <summary>
        /// Restores channel state from saved bytes. The caller's list is filled with channel IDs 1
        /// to NoofChannels, and only saved entries for those IDs are kept. With null bytes nothing
        /// changes and true is returned. Only an exception from the view's InitializeUIData becomes
        /// false; the byte parse in the MCIIR_UIPersistData constructor runs before the try.
        /// </summary>
        public bool InitializeUIData(List<uint> channels, byte[] uiPersistDataBytes)
        {
            bool retval = true;
            if (uiPersistDataBytes != null)
            {
                int ch_cnt = _iirSpecView.NoofChannels;
                // Channel IDs start at 1, so a view with 3 channels adds 1, 2 and 3.
                for (uint cnt = 1; cnt <= ch_cnt; cnt++)
                {
                    channels.Add(cnt);
                }
                _uiPersistData = new MCIIR_UIPersistData(channels, uiPersistDataBytes);
                try
                {
                    // Passed by ref, so the view may replace the persist object this controller
                    // keeps.
                    _iirSpecView.InitializeUIData(ref _uiPersistData);
                }
                catch
                {
                    retval = false;
                }
            }
            return retval;
        }

    }

    /// <summary>
    /// Maps channel IDs to IIRPersistData and reads and writes the versioned blob described at
    /// ParseUIPersistData_v1.
    /// </summary>
    class MCIIR_UIPersistData
    {
        internal Dictionary<uint, IIRPersistData> Channel_MCIIRUIData_Map;
        /// <summary>
        /// Taken from the first 4 bytes when parsing; the writer uses the same value, so a blob
        /// with an unknown version reads as empty channels and writes back as null.
        /// </summary>
        private uint _dataFormatVersion = 1;
        /// <summary>
        /// The channel last appended or read from bytes 4 to 7; it is written back right after the
        /// version.
        /// </summary>
        internal uint m_currentChannel = 1;
        /// <summary>
        /// The channel count read from bytes 8 to 11 of a parsed blob.
        /// </summary>
        internal UInt32 m_TotalChannels;

        /// <summary>
        /// With bytes, the 12-byte header is read and then the body is parsed, so a buffer shorter
        /// than 12 bytes throws from BitConverter. Without bytes, each listed channel gets a
        /// default IIRPersistData.
        /// </summary>
        public MCIIR_UIPersistData(List<uint> channels, byte[] uiPersistData)
        {
            Channel_MCIIRUIData_Map = new Dictionary<uint, IIRPersistData>();
            if (uiPersistData != null)
            {
                _dataFormatVersion = BitConverter.ToUInt32(uiPersistData, 0);
                m_currentChannel = BitConverter.ToUInt32(uiPersistData, 4);
                m_TotalChannels = BitConverter.ToUInt32(uiPersistData, 8);
                ParseUIPersistDataBytes(channels, uiPersistData);
            }
            else
            {
                IIRPersistData uiData;
                foreach (uint ch in channels)
                {
                    uiData = new IIRPersistData();
                    Channel_MCIIRUIData_Map.Add(ch, uiData);
                }
            }
        }
        /// <summary>
        /// Builds a new dictionary, but the IIRPersistData objects inside it are the same instances
        /// as in the source map.
        /// </summary>
        public MCIIR_UIPersistData(Dictionary<uint, IIRPersistData> MCIIRUIData_Map)
        {
            Channel_MCIIRUIData_Map = new Dictionary<uint, IIRPersistData>();
            IIRPersistData uiData;
            foreach (uint ch in MCIIRUIData_Map.Keys)
            {
                uiData = MCIIRUIData_Map[ch];
                Channel_MCIIRUIData_Map.Add(ch, uiData);
            }
        }

        public MCIIR_UIPersistData()
        {
            Channel_MCIIRUIData_Map = new Dictionary<uint, IIRPersistData>();
        }

        private void ParseUIPersistDataBytes(List<uint> channels, byte[] binData)
        {
            switch (_dataFormatVersion)
            {
                case 1:
                    ParseUIPersistData_v1(channels, binData);
                    break;
                // For an unknown version, each requested channel gets default state, so the map
                // never stays empty when channels were asked for.
                default:
                    IIRPersistData uiData;
                    foreach (uint ch in channels)
                    {
                        uiData = new IIRPersistData();
                        Channel_MCIIRUIData_Map.Add(ch, uiData);
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the blob as version, current channel, then the v1 body. The body starts with the
        /// channel count, so the count lands at offset 8 where the parser reads it. An empty map
        /// gives an empty body and the result is null.
        /// </summary>
        internal byte[] CollectAllUIPeristData()
        {
            List<byte> byteList = null;
            byte[] bytes;

            switch (_dataFormatVersion)
            {
                case 1:
                    bytes = CollectUIPersistDataBytes_v1();
                    if (bytes != null && bytes.Length > 0)
                    {
                        byteList = new List<byte>();
                        byteList.AddRange(BitConverter.GetBytes(_dataFormatVersion));
                        byteList.AddRange(BitConverter.GetBytes(m_currentChannel));
                        byteList.AddRange(bytes);
                    }
                    break;
                default:
                    byteList = null;
                    break;
            }

            if (byteList == null)
            {
                return null;
            }
            else
            {
                return byteList.ToArray();
            }
        }

        //------------ FORMAT VERSION - 1
        //Versioning
        // 4 bytes - VERSION - say "1"
        // 4 bytes - CURRENT CHANNEL
        // 4 bytes - CHANNEL COUNT c
        //   Per Channel
        // 4 bytes - CHANNEL ID E.g 1, Left, Front Right ...
        // 4 bytes - STRUCT SIZE
        // N bytes - STRUCT

        private void ParseUIPersistData_v1(List<uint> channels, byte[] binData)
        {
            try
            {
                int startIndex = 4;

                startIndex += 4; //skip current channel

                uint channelsCount = BitConverter.ToUInt32(binData, startIndex);
                startIndex += 4;

                for (uint cIndex = 0; cIndex < channelsCount; cIndex++)
                {
                    uint channel = BitConverter.ToUInt32(binData, startIndex);
                    startIndex += 4;

                    int structSize = BitConverter.ToInt32(binData, startIndex);
                    startIndex += 4;

                    // The struct size stored before each entry is what lets the reader skip
                    // channels it does not want; it must equal the length written by GetAllBytes.
                    byte[] structData = new byte[structSize];
                    Buffer.BlockCopy(binData, startIndex, structData, 0, structSize);
                    startIndex += structSize;

                    IIRPersistData uiData = new IIRPersistData(structData);

                    if(channels.Contains(channel))
                    {
                        Channel_MCIIRUIData_Map.Add(channel, uiData);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes each entry as channel ID, struct length, then the struct, and puts the entry
        /// count in front only when there is at least one entry.
        /// </summary>
        private byte[] CollectUIPersistDataBytes_v1()
        {
            var byteList = new List<byte>();

            //Add Channel Id and UI Persist data next
            int count = 0;
            foreach (uint ch in Channel_MCIIRUIData_Map.Keys)
            {
                if (Channel_MCIIRUIData_Map.ContainsKey(ch))
                {
                    count++;
                    IIRPersistData uiData = Channel_MCIIRUIData_Map[ch];
                    byteList.AddRange(BitConverter.GetBytes(ch));

                    byte[] structdata = uiData.GetAllBytes();
                    byteList.AddRange(BitConverter.GetBytes(structdata.Length));
                    byteList.AddRange(structdata);
                }
            }

            //1. Prepend the size - channels count
            if (count > 0)
            {
                byteList.InsertRange(0, BitConverter.GetBytes(count));
            }

            return byteList.ToArray();
        }

        /// <summary>
        /// Records the channel as current, then replaces that channel's entry or adds a new one, so
        /// each channel has at most one entry.
        /// </summary>
        internal void AppendData(Tuple<uint, IIRPersistData> tempdata)
        {
            m_currentChannel = tempdata.Item1;

            if (Channel_MCIIRUIData_Map.ContainsKey(tempdata.Item1))
            {
                Channel_MCIIRUIData_Map[tempdata.Item1] = tempdata.Item2;
                return;
            }
            Channel_MCIIRUIData_Map.Add(tempdata.Item1, tempdata.Item2);
        }
    }

    /// <summary>
    /// One channel's editor state: the plotted response points, the PEQ header and the per-band
    /// settings, with a fixed byte layout shared by the byte constructor and GetAllBytes.
    /// </summary>
    public class IIRPersistData
    {
        public List<ushort> m_shiftFactor;
        public List<double> m_lstFreqOfFilterResp;
        public List<double> m_lstGainOfFilterResp;

        public PEQStruct PEQdata;

        public PEData PEdata;

        internal bool m_isPEQ;

        /// <summary>
        /// Default state: no response points, a default PEQ header and a single-band PEData.
        /// </summary>
        public IIRPersistData()
        {
            m_shiftFactor = new List<ushort>();
            m_lstFreqOfFilterResp = new List<double>();
            m_lstGainOfFilterResp = new List<double>();
            PEQdata = new PEQStruct();
            PEdata = new PEData(1);
        }

        /// <summary>
        /// Reads, in order, a 1-byte PEQ flag, a 4-byte point count, a pair of 8-byte doubles
        /// (frequency, then gain) for each point, a 2-byte band count, a 4-byte sample rate, a
        /// 2-byte minX, and then 23 bytes per band. Example: 1 point and 2 bands take 1 + 4 + 16 +
        /// 8 + 46 = 75 bytes.
        /// </summary>
        public IIRPersistData(byte[] binData)
        {
            int startIndex = 0;
            m_shiftFactor = new List<ushort>();
            m_lstFreqOfFilterResp = new List<double>();
            m_lstGainOfFilterResp = new List<double>();
            int cnt = 0;

            cnt = 0;

            m_isPEQ = BitConverter.ToBoolean(binData, cnt);
            cnt += 1;

            uint respCount = BitConverter.ToUInt32(binData, cnt);
            cnt += 4;

            for (int i = 0; i < respCount; i++)
            {
                double val = BitConverter.ToDouble(binData, cnt);
                m_lstFreqOfFilterResp.Add(val);
                cnt += 8;
                double val2 = BitConverter.ToDouble(binData, cnt);
                m_lstGainOfFilterResp.Add(val2);
                cnt += 8;
            }

            PEQdata = new PEQStruct();
            startIndex = cnt;
            int PEQ_NumBands = PEQdata.m_MBNumBands = BitConverter.ToUInt16(binData, startIndex);
            startIndex += 2;
            PEQdata.m_SampleRate = BitConverter.ToUInt32(binData, startIndex);
            startIndex += 4;

            PEQdata.m_minX = BitConverter.ToUInt16(binData, startIndex);
            startIndex += 2;

            // PEData is sized from the band count just read, so both band counts agree after
            // parsing.
            PEdata = new PEData((short)(PEQ_NumBands));
            for (int i = 0; i < PEQ_NumBands; i++)
            {
                PEdata.m_bEnable[i] = BitConverter.ToBoolean(binData, startIndex);
                startIndex += 1;
                PEdata.m_MBFrePoints[i] = BitConverter.ToInt32(binData, startIndex);
                startIndex += 4;
                PEdata.m_PreGain[i] = BitConverter.ToInt32(binData, startIndex);
                startIndex += 4;
                PEdata.m_MBGainPoints[i] = BitConverter.ToDouble(binData, startIndex);
                startIndex += 8;
                PEdata.m_MBQFactor[i] = BitConverter.ToSingle(binData, startIndex);
                startIndex += 4;
                PEdata.m_FilterType[i] = BitConverter.ToInt16(binData, startIndex);
                startIndex += 2;
            }
        }

        /// <summary>
        /// Writes the same layout the byte constructor reads. The gain list must be at least as
        /// long as the frequency list. The band loop takes its count from PEdata while the header
        /// count comes from PEQdata, so the two must match for the bytes to read back.
        /// </summary>
        internal byte[] GetAllBytes()
        {
            var byteList = new List<byte>();

            byteList.AddRange(BitConverter.GetBytes(m_isPEQ));
            int respCount = m_lstFreqOfFilterResp.Count;
            byteList.AddRange(BitConverter.GetBytes(respCount));
            for (int i = 0; i < respCount; i++)
            {
                byteList.AddRange(BitConverter.GetBytes(m_lstFreqOfFilterResp[i]));
                byteList.AddRange(BitConverter.GetBytes(m_lstGainOfFilterResp[i]));
            }

            byteList.AddRange(BitConverter.GetBytes(PEQdata.m_MBNumBands));
            byteList.AddRange(BitConverter.GetBytes(PEQdata.m_SampleRate));
            byteList.AddRange(BitConverter.GetBytes(PEQdata.m_minX));

            int NoOfBands = PEdata.m_MBNumBands;
            for (int i = 0; i < NoOfBands; i++)
            {
                byteList.AddRange(BitConverter.GetBytes(PEdata.m_bEnable[i]));
                byteList.AddRange(BitConverter.GetBytes(PEdata.m_MBFrePoints[i]));
                byteList.AddRange(BitConverter.GetBytes(PEdata.m_PreGain[i]));
                byteList.AddRange(BitConverter.GetBytes(PEdata.m_MBGainPoints[i]));
                byteList.AddRange(BitConverter.GetBytes(PEdata.m_MBQFactor[i]));
                byteList.AddRange(BitConverter.GetBytes(PEdata.m_FilterType[i]));
            }

            return byteList.ToArray();
        }
    }

    /// <summary>
    /// Interaction logic for SpecViewHolderWPF.xaml
    /// </summary>
    partial class SpecViewHolderWPF : UserControl
    {
        /// <summary>
        /// InitializeComponent must run first so that winFormsHost exists before the WinForms
        /// control is set as its child.
        /// </summary>
        public SpecViewHolderWPF(System.Windows.Forms.Control winformControl)
        {
            InitializeComponent();
            winFormsHost.Child = winformControl;
        }
    }
}
