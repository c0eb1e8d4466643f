using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.FeaturePluginHost
{
    /// <summary>
    /// Tells us what the MIDInfo structure is conveying about the module
    /// </summary>
    public enum MODULE_TYPE
    {
        /// <summary>
        /// UNKNOWN is the default value (0) of the enum.
        /// </summary>
        UNKNOWN = 0,
        RX,
        TX,
        BOTH
    };
    /// <summary>
    /// The calibration session mode
    /// </summary>
    public enum CALIBRATION_MODE
    {
        /// <summary>
        /// CM_RTCRTM is 3, which equals CM_OFFLINE | CM_ONLINE. The enum has no [Flags] attribute,
        /// so compare it for equality and never test it as bits.
        /// </summary>
        CM_UNKNOWN = 0x00,
        CM_OFFLINE = 0x01,
        CM_ONLINE = 0x02,
        CM_RTCRTM = 0x03
    }
    /// <summary>
    /// The device's quick properties
    /// </summary>
    public enum DeviceCategoryInfo
    {
        Unknown = 0x00,
        Handset = 0x01,
        Speaker = 0x02,
        Headset = 0x03,
        Bluetooth = 0x04,
        Hdmi = 0x05,
        General = 0x06
    }
    /// <summary>
    /// Availabe Directions that devices could take, RX are playback devices while TX are record devices
    /// </summary>
    public enum Direction
    {
        Unknown = 0x00,
        RX = 0x01,
        TX = 0x02
    }
    /// <summary>
    /// An enum for setting the states of the cal view instances
    /// </summary>
    public enum CALVIEW_STATUS
    {
        /// <summary>
        /// Represents an uknown error, possibly code blunders to be looked into
        /// </summary> 
        CVS_UNKNOWN_ERROR = 0x00,
        /// <summary>
        /// The state of the CalVIew upon construction
        /// </summary>
        CVS_UNINITIALIZED = 0x01,
        /// <summary>
        /// The state of the calview when after initialization
        /// </summary>
        CVS_INITIALIZED = 0x02,
        /// <summary>
        /// The state of the calview when loaded with dirty data that was user edited
        /// </summary>
        CVS_UNSAVED_DATA = 0x03,
        /// <summary>
        /// The state of the calview when loaded with data that is invalid
        /// </summary>
        CVS_INVALID_DATA = 0x04,
    }

    public enum VOLUME_MODULE_TYPE
    {
        /// <summary>
        /// VMT_UNKNOWN is 3 while VMT_NONE is 0, so a default value means none, not unknown.
        /// </summary>
        VMT_NONE = 0x00,
        VMT_AUDIO = 0x01,
        VMT_VOICE = 0x02,
        VMT_UNKNOWN = 0x03,
    }

    /// <summary>
    /// ACDB Calibration tables
    /// </summary>
    public enum ACDB_CALTABLE
    {
        /// <summary>
        /// The numeric value, not the position, identifies a table, so a value must never be reused
        /// or changed once data keyed by it exists.
        /// </summary>
        NONE = 0,
        AUDPROC,
        /// <summary>
        /// The values are assigned out of order and not contiguous; members without an explicit
        /// value take the previous one plus one, so AUDPROC is 1 and LSM, CODECFEATURES and
        /// ADIESIDETONE are 14, 15 and 16.
        /// </summary>
        VOCPROC = 5,
        VOCSTRM = 7,
        AUDSTRM = 4,
        AUDPROCVOL = 3,
        AUDPROCGAINDEPENDNAT = 2,
        ADIEPROFILE = 11,
        ADIEANC = 10,
        AFE = 8,
        GLOBAL = 12,
        AFECMN = 9,
        AFECMN_INSTANCE = 42,
        VOCPROC_DEVPAIR_CFG_TBL = 13,
        LSM,
        CODECFEATURES,
        ADIESIDETONE,
        ADAPTIVE_ANC = 17,
        /// <summary>
        /// Counting on from ADAPTIVE_ANC = 17, these implicit members run VOCPROCVOL_V2 = 18
        /// through VOCSTRM2 = 25, which lies just below CODEC_COMMON = 26. Inserting a member here
        /// shifts every later value and can collide with an explicit one.
        /// </summary>
        VOCPROCVOL_V2,
        VOICE_VP3,
        AUDIOREC_VP3,
        AUDIOREC_EC_VP3,
        MINFOLUT,
        VOCPROC_DYN,
        VOCPROC_STAT,
        VOCSTRM2,
        AUDSTREAM_PER_DEV = 31,
        /// <summary>
        /// CODEC_VOLUME takes 27 from this value. Values 28 to 30 are unused, and AUDSTREAM_PER_DEV
        /// above sits at 31.
        /// </summary>
        CODEC_COMMON = 26,
        CODEC_VOLUME,

        //AUDPROC instance ACDB Tables
        AUDPROC_INST_TBL_ID = 40,

        //ADIE codec profile Table
        ADIEPROFILE_FAMILYA = 32,
        /// <summary>
        /// The WDSP members count on from 33, so WDSP_MODULE_CONNECTION_TABLE is 34 and
        /// WHS_ANC_TABLE is 38. These values must stay clear of AUDPROC_INST_TBL_ID = 40 and
        /// AFECMN_INSTANCE = 42.
        /// </summary>
        WDSP_MODULE_CAL_TABLE = 33,
        WDSP_MODULE_CONNECTION_TABLE,
        WDSP_SUBGRAPH_CONNECTION_TABLE,
        WDSP_DYNAMIC_MODULEINFO_TABLE,
        WDSP_MODULE_PININFO_TABLE,
        WHS_ANC_TABLE
    };

    /// <summary>
    /// The Calibration data's indices scheme
    /// </summary>
    public enum CALTABLE_INDEX
    {
        /// <summary>
        /// Every member is implicit, so the position sets the value: DEVICE is 1 and ADIE_HANDLE_ID
        /// is 42. Only append new members at the end, or any stored or transmitted index key
        /// changes meaning.
        /// </summary>
        UNKNOWN = 0,
        DEVICE,
        DEVICE_TX,
        DEVICE_RX,
        CODEC_PATH,
        MODULE,
        PARAM,
        APPTYPE,
        SAMPLERATE,
        SAMPLERATE_TX,
        SAMPLERATE_RX,
        NETWORK,
        AFE_SAMPLERATE_TX,
        AFE_SAMPLERATE_RX,
        VOICE_SAMPLERATE_TX,
        VOICE_SAMPLERATE_RX,
        AUD_VOL_STEP,
        VOC_VOL_STEP,
        LSM_APPTYPE,
        VFSID,
        KEY,
        VOCODER_CLASS,
        VOICE_BANDWIDTH,
        VOCODER,
        BWE,
        OVER_SAMPLERATE,
        CODEC_PATH_FREQ_PLAN,
        CODEC_PATH_OVER_SAMPLERATE,
        CDSP_GAIN_TYPE,
        CDSP_GAIN_STEP,
        TABLE_INDEX,
        USECASE,
        SUBGRAPH,
        SUBGRAPH_SRC,
        SUBGRAPH_DEST,
        INSTANCE,
        MODULE_TYPE,
        AV_SERVICE_ID,
        AV_HANDLE_ID,
        AFE_AUDIO_PORT_ID,
        AFE_VOICE_PORT_ID_TX,
        AFE_VOICE_PORT_ID_RX,
        ADIE_HANDLE_ID,
        /// <summary>
        /// Indices of the real-time monitoring tools, with no table index counterpart: the
        /// sampling size and data set of the RTM debug parameter, and the instance IDs of the
        /// speaker, Fluence service configuration and Fluence microphone modules. The interface ID
        /// of the RTM debug parameter, RTM_INTERFACE_ID_DBG_PARAM, comes after INDEX_PROC_ID at the
        /// end, so the members before it keep their values.
        /// </summary>
        RTM_SAMPLINGSIZE_DBG_PARAM,
        RTM_DATA_SET,
        IDX_SPKR_A_IID,
        IDX_SPKR_B_IID,
        IDX_FLUENCE_SERVICE_CFG_IID,
        IDX_FLUENCE_MIC_IID,
        /// <summary>
        /// Indices of the Fluence tables that a real-time call leaves out of its DSP index map:
        /// the hybrid and speaker adaptive filter IDs and the processor ID.
        /// </summary>
        HYBRIDAFID,
        SPKRAFID,
        INDEX_PROC_ID,
        RTM_INTERFACE_ID_DBG_PARAM
    };

    public enum DSPRTC_INDEX
    {
        /// <summary>
        /// MODULE is 0 here, unlike CALTABLE_INDEX where it is 5. The two enums share names but not
        /// values, so they must not be cast one to the other.
        /// </summary>
        MODULE,
        PARAM,
        AV_SERVICE_ID,
        AV_HANDLE_ID,
        AFE_AUDIO_PORT_ID,
        AFE_VOICE_PORT_ID_TX,
        AFE_VOICE_PORT_ID_RX,
        ADIE_HANDLE_ID,
        INSTANCE,
        /// <summary>
        /// Real-time monitoring indices matching the CALTABLE_INDEX members of the same meaning;
        /// M_DSP_RTC_PARAM_INTERFACE_ID matches RTM_INTERFACE_ID_DBG_PARAM.
        /// </summary>
        M_DSP_RTC_PARAM_SAMPL_SIZE,
        M_DSP_RTC_PARAM_DATASET,
        RTM_SPKR_A_IID,
        RTM_SPKR_B_IID,
        RTM_USER_IID,
        RTM_MIC_IID,
        M_DSP_RTC_PARAM_INTERFACE_ID
    };

    public enum DSPRTC_MODULE_TYPE
    {
        /// <summary>
        /// AV is 0 with no explicit Unknown member, so a default-initialised value reads as AV.
        /// </summary>
        AV,
        AFE,
        ADIESIDETONE
    };

    /// <summary>
    /// logCode identifies the RTM log stream, matching the code given to SubscribeRTMData.
    /// </summary>
    public delegate void OnLogPacketReceivedDelegate(short logCode, byte[] RTMData);

    /// <summary>
    /// This interface specifies the actions that must be taken for the batch copy algorithm!
    /// </summary>
    public delegate bool CopyModuleDataDelegate(IBatchcopyMetaInfo metaInfo, byte[] srcPayload, ref byte[] dstPayload, ref string errorMesg);

    /// <summary>
    /// dstPayload is passed by ref, so an implementation may replace the destination array as well
    /// as edit it in place. The return value reports success.
    /// </summary>
    public delegate bool MergeModuleDataDelegate(IDiffMergeMetaInfo metaInfo, byte[] srcPayload, ref byte[] dstPayload);

    /// <summary>
    /// The default payload comes back through the out parameter. The C# compiler requires it to be
    /// assigned before the method returns, including when the method returns false.
    /// </summary>
    public delegate bool GetDefaultDataDelegate(IDefaultDataContext context, IDeviceProperties deviceProps, IModuleDefinition moduleDefinition, ACDB_CALTABLE CalTable, Dictionary<CALTABLE_INDEX, uint> indicesList, out byte[] pIdDefaultData);

    /// <summary>
    /// This is the public interface for the data of ACDB calibration tables
    /// </summary>
    public interface IACDB_CALTABLE_DEFINITION
    {
        /// <summary>
        /// Indices lists the keys expected in the index dictionaries passed to GetCalData and
        /// SetCalData for this table.
        /// </summary>
        string TableName
        {
            get;
        }
        /// <summary>
        /// The order of this list follows the table's definition.
        /// </summary>
        List<CALTABLE_INDEX> Indices
        {
            get;
        }
    }

    /// <summary>
    /// The context of a calibration view: session mode, codec and topology
    /// </summary>
    public interface ICalViewDataContext
    {
        CALIBRATION_MODE Mode
        {
            get;
        }
        string CodecName
        {
            get;
        }
        uint TopologyId
        {
            get;
        }
    }

    /// <summary>
    /// The properties of a device, these properties are queried from the target hardware through DAL commands and AVTCAL command
    /// </summary>
    public interface IDeviceProperties
    {
        /// <summary>
        /// The device's ID
        /// </summary>
        uint ID
        {
            get;
        }
        /// <summary>
        /// Where this device is suitable, e.g. a handset(RECEIVER) or speaker or a headset etc
        /// </summary>
        DeviceCategoryInfo Category
        {
            get;
        }
        /// <summary>
        /// Is this a a playback Device or a record Device
        /// </summary>
        Direction Direction
        {
            get;
        }
        /// <summary>
        /// How many channels are supported
        /// </summary>
        uint Channels
        {
            get;
        }
        /// <summary>
        /// The voice topology of the device
        /// </summary>
        uint VoiceTopologyID
        {
            get;
        }
        /// <summary>
        /// These are the audio channel types in an array
        /// </summary>
        uint[] ChannelTypes
        {
            get;
        }
        /// <summary>
        /// List of SampleRates supported
        /// </summary>
        List<uint> SupportedSampleRates
        {
            get;
        }
        /// <summary>
        /// This will enable a device to hold a reference of all of it's representation in the other direction
        /// e.g. if A is a TX device and it has RXA devices like headsetspeaker or speaker stereo then PairedRXDeviceIds will be valid
        /// for the TX device, same is if A is an RXdevice and the corresponding RX device is an RX device
        /// </summary>
        List<uint> PairedRXDeviceIds
        {
            get;
        }

        /// <summary>
        /// A user friendly name for the Device
        /// </summary>
        string Name
        {
            get;
        }

        /// <summary>
        /// Used to specify if this device is RX Listening Device
        /// </summary>
        bool IsListionDevice
        {
            get;
        }

        /// <summary>
        /// Used to specify if this device is ANC Device
        /// </summary>
        bool IsANCDevice
        {
            get;
        }


        /// <summary>
        /// Used to specify if this device is Inv FIR Test Device
        /// </summary>
        bool IsInvFirTestDevice
        {
            get;
        }


        /// <summary>
        /// Used to specify if this device is AANC Device
        /// </summary>
        bool IsAANCDevice
        {
            get;
        }


        /// <summary>
        /// Used to specify if this device AFE topology Id
        /// </summary>
        uint? AfeTopologyV2
        {
            // A null value means the device reports no V2 AFE topology.
            get;
        }
    }

    /// <summary>
    /// Interface required by the default data provider
    /// </summary>
    public interface IDefaultDataContext
    {
        uint AudioVolumeLevels
        {
            get;
        }
        /// <summary>
        /// This gives the order of the gain data levels, ascending or otherwise, with
        /// AudioVolumeStepsInterval as the spacing between them.
        /// </summary>
        bool IsAudioGainDataLevelsAscending
        {
            get;
        }
        double AudioVolumeStepsInterval
        {
            get;
        }
        uint VoiceVolumeLevels
        {
            get;
        }
        bool IsVoiceGainDataLevelsAscending
        {
            get;
        }
        double VoiceVolumeStepsInterval
        {
            get;
        }
    }
    /// <summary>
    /// This represents a data structure for GetRegister() and SetRegister()
    /// </summary>
    public interface IRegisterData
    {
        /// <summary>
        /// CodecHandle is an optional property to fill
        /// </summary>
        uint? CodecHandle
        {
            // A null value means no codec handle was supplied.
            get;
            set;
        }
        uint RegisterAddress
        {
            get;
            set;
        }
        uint RegisterMask
        {
            get;
            set;
        }
        /// <summary>
        /// The value is signed while the address and mask are unsigned. Take care with sign
        /// extension when converting it to or from a uint.
        /// </summary>
        Int32 RegisterValue
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Interface for the ADIECodecInfo_V2
    /// </summary>
    public interface IADIECodecInfoV2
    {
        /// <summary>
        /// This is the ADIE codec handle.
        /// </summary>
        uint CodecHandle
        {
            get;
        }

        /// <summary>
        /// This is the ADIE codec Id
        /// </summary>
        uint CodecId
        {
            get;
        }

        /// <summary>
        /// This is the ADIE codec major revision.
        /// </summary>
        uint CodecMajorRevision
        {
            get;
        }

        /// <summary>
        /// This is the ADIE codec minor revision.
        /// </summary>
        uint CodecMinorRevision
        {
            get;
        }
    }

    /// <summary>
    /// This is the public interface for the data that is required for calculating BatchCopy Algorithm for a Module!
    /// </summary>
    public interface IBatchcopyMetaInfo
    {
        /// <summary>
        /// The AcDB indices of the source as a dictionary of Id and value
        /// </summary>
        Dictionary<CALTABLE_INDEX, uint> SourceIndices
        {
            get;
            set;
        }
        /// <summary>
        /// The destination's device properties that we saved from when the ACDB data was loaded
        /// </summary>
        IDeviceProperties DestinationDeviceProperties
        {
            get;
        }
        /// <summary>
        /// The AcDB indices of the destination as a dictionary of Id and value
        /// </summary>
        Dictionary<CALTABLE_INDEX, uint> DestinationIndices
        {
            get;
        }
        /// <summary>
        /// The Volume Moduletype indicator for Gain Dependent and Gain Independent
        /// </summary>
        VOLUME_MODULE_TYPE VolumeModuleType
        {
            get;
        }
    }

    /// <summary>
    /// The meta info that is passed to Plugin's implementation of the diff algorithm module functionality
    /// It tells the module which Module is it that will be merging data with, and what data items it needs to merge
    /// Since each module can return such a meta data, this is worth while and usefull if 
    /// the feature plugin host only needs to know which module to call the merge method on
    /// </summary>
    public interface IDiffMergeMetaInfo
    {
        /// <summary>
        /// ModuleID and ParamID together tell the host which module's merge method to call for an
        /// item.
        /// </summary>
        uint ModuleID
        {
            get;
        }
        uint ParamID
        {
            get;
        }
    }

    /// <summary>
    /// This is the public interface for the QCCaptureExeDataEnumerator to the feature&plugin host
    /// </summary>
    public interface IFPH_QCCDataEnumerator
    {
        /// <summary>
        /// Load htf data comparison files
        /// </summary>
        FPResult LoadHTF(uint moduleId);
        /// <summary>
        /// Save htf data comparison files
        /// </summary>
        FPResult SaveHTF(uint moduleId);
        /// <summary>
        /// Read persist parameters
        /// </summary>
        FPResult ReadPersist(uint moduleId);
        /// <summary>
        /// write persist parameters
        /// </summary>
        FPResult WritePersist(uint moduleId, bool bWriteAllParam);


        /// <summary>
        /// Get Control Definitions for a Module
        /// </summary>
        FPResult GetControls(uint moduleId, out Dictionary<string, Dictionary<string, ushort>> ctrlStringsValueMap,
            out Dictionary<string, ushort> statsymBolIndexMap);


        /// <summary>
        /// Send Control Message to Module.
        /// </summary>
        FPResult ControlMessage(uint moduleId, string ctrlSymbol, string ctrlCmd);

        /// <summary>
        /// Get Param's list of default parameters from GetlDefaultPayload() command
        /// </summary>
        FPResult GetDefaultParameter(uint moduleId, out Dictionary<uint, byte[]> PID_DataMap);
        /// <summary>
        /// Sends Control Command to Module.
        /// </summary>
        FPResult SendCtrlMsgCommand(uint moduleID, List<UInt32> listcmdData);
        /// <summary>
        /// Used to get the input and out terminal name
        /// </summary>
        FPResult ReadTerminalInfo(uint moduleID, out List<string> lsttInputTerminals, out List<string> lstOututTerminals);
        /// <summary>
        /// Gets all the stats defined in a module's definition and queries the data from the driver into
        /// an instance of IStatData
        /// </summary>
        FPResult GetStatistics(uint moduleID, out Dictionary<uint, byte[]> PID_StatDataMap);
        /// <summary>
        /// Gets Module Info.
        /// </summary>
        FPResult GetModuleInfo(uint moduleID, string moduleName, out string strModuleInfo);
        /// <summary>
        /// Gets MIPS Data
        /// </summary>
        FPResult ReadMIPS(UInt32 moduleID, out String strMIPS);
        /// <summary>
        /// Gets Memeory Usage
        /// </summary>
        FPResult ReadMemoryUsage(out String strMemoryUsage);
        /// <summary>
        /// shows the capability definition view for the selected module id through operatorid
        /// </summary>
        FPResult ShowCapabilityView(string stroperatorID);
    }
    /// <summary>
    /// Public interface for the FileTransferAPIS
    /// </summary>
    public interface IFPH_FileTransferService
    {
        /// <summary>
        /// push file to phone
        /// </summary>
        /// <param name="fileData"></param>
        /// <param name="phonePath"></param>
        /// <returns></returns>
        FPResult PushFileToPhone(Byte[] fileData, string phonePath);
    }
    /// <summary>
    /// Public interface for the MediaControlAPIS
    /// </summary>
    public interface IFPH_MediaControlService
    {
        /// <summary>
        /// start recording
        /// </summary>
        /// <returns></returns>
        FPResult StartRecording(uint txdeviceID, uint write, uint bitwidth, int duration, uint channel,
           uint samplerate, string filepath);
        /// <summary>
        /// stop recording
        /// </summary>
        /// <returns></returns>
        FPResult StopCurrentRecording();
        /// <summary>
        /// start playback
        /// </summary>
        /// <returns></returns>
        FPResult StartPlayback(uint rxdeviceID, uint bitwidth, int duration, uint channel, uint samplerate,
        string Playfilepath, uint PlaybackMode);
        /// <summary>
        /// start play recording
        /// </summary>
        /// <returns></returns>
        FPResult StartPlayRecording(uint rxdeviceID, uint txdeviceID, uint write, uint bitwidth, int duration,
            uint channel, uint samplerate, string Playfilepath, string Recfilepath, uint PlaybackMode);
    }
    /// <summary>
    /// This is the public interface for the OverallSessionData class to the feature & plugins host!
    /// </summary>
    public interface IFPH_ACDBDataEnumerator
    {
        /// <summary>
        /// This will return the list of devices, it is representative of the endpoints
        /// the host operating system has conection to, or is configured for. There is no way of enquiring the topology object here
        /// as we are cleanly decoupling the device level calibration from the underlying audio stream services. 
        /// At the topology a topology for a use case may very well consist these endpoints (Handsets, speakers, MI2S_RX_*, Bluetooth > trio etc...)
        /// </summary>
        FPResult GetDeviceList(out List<IDeviceProperties> lstDevice);
        /// <summary>
        /// Gets the data for a particular Calibration table from the ADSP for a given combination of indices
        /// </summary>
        FPResult GetCalData(ACDB_CALTABLE calTable, Dictionary<CALTABLE_INDEX, uint> indices, out Dictionary<uint, byte[]> PID_DataMap);
        /// <summary>
        /// Sets the data for a particular Calibration table to the ADSP for a given combination of indices
        /// NOTE: If PID_DataMap is empty this will enumerate all the payloads the Modules have currently stored
        /// as instaces of CalViewDataInterface in the particuler table. 
        /// </summary>
        FPResult SetCalData(ACDB_CALTABLE calTable, Dictionary<CALTABLE_INDEX, uint> indices, Dictionary<uint, byte[]> PID_DataMap);
        /// <summary>
        /// This can be used to enumerate the loaded codec
        /// </summary>
        FPResult GetCodecNameInCurrentSession(out string codecName);

        /// <summary>
        /// The answer comes back in the out flag. The FPResult reports only whether the query
        /// itself succeeded.
        /// </summary>
        FPResult IsInstanceIDSupported(out bool isInstanceIDSupported);

    }

    public interface IFPH_CodecRealtimeTuning
    {
        /// <summary>
        /// regData is passed by ref, so the call may return a different IRegisterData instance than
        /// the one supplied.
        /// </summary>
        FPResult GetRegister(ref IRegisterData regData);
        FPResult SetRegister(IRegisterData regData);
        /// <summary>
        /// The list is passed by ref, so the caller's reference may be replaced with a new list.
        /// </summary>
        FPResult GetMultipleRegister(ref List<IRegisterData> regDataLst);
        FPResult SetMultipleRegister(List<IRegisterData> regDataLst);
        FPResult GetADIERTCVersions(out uint majorVersion, out uint minorVersion);
        FPResult GetCodecInfo_V2(out List<IADIECodecInfoV2> adieCodecInfoList);
        /// <summary>
        /// The returned value is a WPF Control that the plugin hosts in its own view.
        /// </summary>
        FPResult GetADIERTCControl(out Control adieRtcControl);
        FPResult EnableANC(bool flag, uint devID);
        /// <summary>
        /// The terminal ID that was in effect before the update comes back through
        /// prevAudioTerminalID.
        /// </summary>
        FPResult UpdateEndpointIDs(uint refEndpoint, uint srcID, uint sinkID, out uint prevAudioTerminalID);
    }

    /// <summary>
    /// This is the public interface for the DSPRTCManager class to the feature & plugins host!
    /// </summary>
    public interface IFPH_DSPRealtimeTuning
    {
        /// <summary>
        /// Subscribers receive packets only for log codes registered through SubscribeRTMData.
        /// </summary>
        event OnLogPacketReceivedDelegate OnLogPacketReceived;

        FPResult SubscribeRTMData(short LogCode);
        FPResult UnsubscribeRTMData(short Logcode);

        /// <summary>
        /// RtcInfo identifies which plugin's RTC button the isEnable flag applies to.
        /// </summary>
        FPResult UpdateGetRtcButton(bool isEnable, IFP_RTCInfo RtcInfo);
        FPResult UpdateSetRtcButton(bool isEnable, IFP_RTCInfo RtcInfo);
        FPResult IsAutoRefreshRtc(bool isEnable, IFP_RTCInfo RtcInfo);
        FPResult GetRTCSessionInfo(out string strXMLSessionInfo);
        /// <summary>
        /// The payload is passed by ref, so the implementation can return a newly sized array in
        /// place of the one the caller supplied.
        /// </summary>
        FPResult GetCalData(DSPRTC_MODULE_TYPE moduleType, Dictionary<DSPRTC_INDEX, uint> rtcIDMap,
            ref byte[] payload);
        FPResult SetCalData(DSPRTC_MODULE_TYPE moduleType, Dictionary<DSPRTC_INDEX, uint> rtcIDMap, byte[] payload);
    }


    /// <summary>
    /// This is the public interface to the definitions manager
    /// </summary>
    public interface IFPH_DefinitionsManager
    {
        FPResult GetModuleDefinition(uint moduleId, out string moduleDefXmlStr);
        /// <summary>
        /// This overload returns the parsed definition object rather than the XML string from the
        /// overload above.
        /// </summary>
        FPResult GetModuleDefinition(uint moduleId, out IModuleDefinition moduleDefinition);
        /// <summary>
        /// Retrives a module definition for a given topologyId, moduleId and instanceId by first checking for any against the instance ID then else
        /// reverting to moduleId alone
        /// </summary>
        FPResult GetModuleDefinition(UInt32 topologyId, UInt32 moduleId, UInt32 instanceId, out IModuleDefinition moduleDefinition);
        FPResult GetInterfaceDefinition(uint interfaceId, out string interfaceDefXmlStr);
        FPResult GetSupportedChannelTypes(out Dictionary<uint, string> ChannelMappingDictionary);
        FPResult SetModuleDefinition(IModuleDefinition moduleDefinition);
    }
    /// <summary>
    /// The module definition for a particular module
    /// </summary>
    public interface IModuleInfo
    {
        /// <summary>
        /// MIDinfo carries a MODULE_TYPE that says whether the module is RX, TX or both.
        /// </summary>
        MIDInfo MIDinfo
        {
            get;
        }
        string ModuleName
        {
            get;
        }
        string ModuleDefinition
        {
            get;
        }
    }
    /// <summary>
    /// Similar Modules of a particular Module
    /// </summary>
    public interface ISimilarModulesInfo
    {
        /// <summary>
        /// An empty list means no similar modules were found.
        /// </summary>
        List<MIDInfo> SimilarModules
        {
            get;
        }
    }

    /// <summary>
    /// This is the public interface to the plugin host
    /// </summary>
    public interface IFeaturePluginHost
    {
        /// <summary>
        /// Each service is exposed through a property of its interface type, so a plugin works only
        /// with the host's interfaces.
        /// </summary>
        IFPH_DefinitionsManager hDefinitionsManager
        {
            get;
        }
        IFPH_DSPRealtimeTuning hDSPRealtimeTuning
        {
            get;
        }
        IFPH_ACDBDataEnumerator hACDBDataEnumerator
        {
            get;
        }
        IFPH_CodecRealtimeTuning hCodecRealtimTuning
        {
            get;
        }
        IFPH_FileTransferService hFileTransferService
        {
            get;
        }
        IFPH_MediaControlService hMediaControlService
        {
            get;
        }
        IFPH_QCCDataEnumerator hQCCDataEnumerator
        {
            get;
        }



        /// <summary>
        /// connectionName is meaningful only when isConnected is true.
        /// </summary>
        FPResult IsPhoneConnected(out bool isConnected, out string connectionName);
    }
}
