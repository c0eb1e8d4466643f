/*========================================================================

                     SystemDefaultDataManager.cs - a class IMPLEMENTATION file

DESCRIPTION
   This file contains the implementation of the class SystemDefaultDataManager

EXTERNALIZED FUNCTIONS
   None

INITIALIZATION AND SEQUENCING REQUIREMENTS
   None
=============================================================================*/
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;

using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;

using ResourcesLibrary;
using SystemDefaultDataUtilityInterOp;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.SystemDefaultDataManagerNS
{
    /// <summary>
    /// Answers default-calibration-payload requests for one session. It keeps the PID-version
    /// tables, the module-to-direction map and the volume-table settings given to the constructor.
    /// The table-based overload maps ACDB indices and device properties onto SYSDEF enums, then
    /// either asks the repository or builds the payload itself. Any request that still has no
    /// payload is passed to OnGetPIDPredefinitionPayload, and successful answers from that event
    /// are cached.
    /// </summary>
    class SystemDefaultDataManager: ISystemDefaultDataManager
    {
        /// <summary>
        /// Raised only after the repository path has produced nothing. Handlers get the PID and a
        /// PID version taken from PID_vers_map_uint, and return a payload through the out
        /// parameter. When several handlers are attached, the multicast call keeps the result code
        /// and payload written by the last handler to run.
        /// </summary>
        public event GetPIDPredefinitionPayload OnGetPIDPredefinitionPayload;
        
        /// <summary>
        /// Used by tables whose requests carry no device version info. Passing null makes the other
        /// overload read only the first block of PID_vers_map_uint.
        /// </summary>
        private uint GetPidVers(uint pid)
        {
            return GetPidVers(null,pid);
        }
        /// <summary>
        /// With a version given, the PID is looked up in that version's map. A missing version or a
        /// missing PID gives 0, because TryGetValue writes the default into pid_ver on a miss. With
        /// no version, only the first entry the dictionary enumeration yields is consulted. So a
        /// PID that appears only in a later block still resolves to 0, and an empty
        /// PID_vers_map_uint also gives 0.
        /// </summary>
        private uint GetPidVers(IACDBVersionInfo acdbVersion, uint pid)
        {
            uint pid_ver = 0;

            // Get data for the pid from the specific version of ACDB it belongs to
            if (acdbVersion != null)
            {
                Dictionary<uint, uint> pid_vers_map = null;

                if (PID_vers_map_uint.TryGetValue(acdbVersion, out pid_vers_map))
                {
                    pid_vers_map.TryGetValue(pid, out pid_ver);
                }

            }
            else
            {
                // If no specific version is specified, take PID version from the first acdb data block
                // This is per Data Team's request
                foreach (KeyValuePair<IACDBVersionInfo, Dictionary<uint, uint>> entry in PID_vers_map_uint)
                {
                    // The break right after the first entry means later blocks are never searched.
                    // This differs from GetPayloadFromPredefinition, which keeps scanning until
                    // some block contains the PID.
                    entry.Value.TryGetValue(pid, out pid_ver);
                    break;
                }
            }

            return pid_ver;
        }

        /// <summary>
        /// Volume step size in decibels. Each generated table entry is the previous one multiplied
        /// by 10^(interval/20), so a negative value makes each step quieter than the one before.
        /// The constructor always replaces this initializer, and the one below.
        /// </summary>
        private double vol_step_interval_aud = -3;
        private double vol_step_interval_voc = -3;

        /// <summary>
        /// Looks the module ID up in MID_dir_map. Modules that are not listed give
        /// DIRECTION.UNKNOWN. The Tx/Rx selection branches in GetSystemDefaultData only test for
        /// TX, so UNKNOWN ends up on their Rx side.
        /// </summary>
        private DIRECTION GetMidDirection(uint mid)
        {
            DIRECTION mid_dir;
            if (MID_dir_map.TryGetValue(mid, out mid_dir))
            {
                return mid_dir;
            }
            else
            {
                return DIRECTION.UNKNOWN;
            }
        }

        /// <summary>
        /// The constructor swaps this empty initializer for the caller's map, so lookups see
        /// whatever that dictionary holds at the time of each request.
        /// </summary>
        private Dictionary<uint, DIRECTION> MID_dir_map = new Dictionary<uint, DIRECTION>();
        /// <summary>
        /// Number of entries built into the voice volume table for PID 0x10E12. A requested step at
        /// or beyond this count gets the fixed gain 0x2000 instead of a table entry.
        /// </summary>
        private uint total_num_of_vol_steps_voc = 6;
        /// <summary>
        /// Number of entries built into the audio volume tables. A requested step at or beyond this
        /// count makes the list indexer throw, which the catch in GetSystemDefaultData turns into
        /// the fallback path.
        /// </summary>
        private uint total_num_of_vol_steps_aud = 16;
        private uint tier = 0;
        /// <summary>
        /// When true, the generated audio table is reversed. Index 0 then holds the smallest gain
        /// and the last index holds 0x2000.
        /// </summary>
        private bool is_vol_step_ascending_aud;
        private bool is_vol_step_ascending_voc;
        /// <summary>
        /// For each ACDB version, a map from PID to PID version. The constructor stores the
        /// caller's dictionary reference, so later changes made by the caller are visible here.
        /// </summary>
        private Dictionary<IACDBVersionInfo, Dictionary<uint, uint>> PID_vers_map_uint;
        private uint carrier;
        private GlobalPropertyInfo m_globalProperties;
        private ISystemDefaultDataRepository objSystemDefaultDataRepository;

        /// <summary>
        /// Predefinition payloads keyed by (PID, PID version). Entries are added only when the
        /// event reports SUCCESS, and ClearSystemDefaultDataCache empties the whole map.
        /// </summary>
        Dictionary<Tuple<uint, uint>, byte[]> predef_pidver2payload_map = new Dictionary<Tuple<uint, uint>, byte[]>();

        /// <summary>
        /// Stores the caller's dictionaries themselves rather than copies, and creates a repository
        /// instance owned by this manager. Every field the lookup methods read is set here. Later,
        /// only the carrier and the two volume-level counts can be changed, through the setters
        /// below.
        /// </summary>
        public SystemDefaultDataManager(Dictionary<IACDBVersionInfo, Dictionary<uint, uint>> p_PID_vers_map_uint, 
            Dictionary<uint, DIRECTION> p_MID_dir_map,
            uint p_carrier, 
            uint p_tier, 
            bool p_is_vol_step_ascending_aud, 
            bool p_is_vol_step_ascending_voc,
            double p_vol_step_interval_aud, 
            double p_vol_step_interval_voc,
            uint p_total_num_of_vol_steps_voc,
            uint p_total_num_of_vol_steps_aud,
            GlobalPropertyInfo globalProperties)
        {
            m_globalProperties = globalProperties;
            PID_vers_map_uint = p_PID_vers_map_uint;
            MID_dir_map = p_MID_dir_map;
            carrier = p_carrier;
            tier = p_tier;
            is_vol_step_ascending_aud = p_is_vol_step_ascending_aud;
            is_vol_step_ascending_voc = p_is_vol_step_ascending_voc;
            vol_step_interval_aud = p_vol_step_interval_aud;
            vol_step_interval_voc = p_vol_step_interval_voc;
            total_num_of_vol_steps_aud = p_total_num_of_vol_steps_aud;
            total_num_of_vol_steps_voc = p_total_num_of_vol_steps_voc;
            
            objSystemDefaultDataRepository = new SystemDefaultDataRepositoryClass();
        }

        /// <summary>
        /// Only replaces the stored carrier value, and always reports success.
        /// </summary>
        public QSMResult SetCarrier(uint carrierID)
        {
            QSMResult res = new QSMResult();
            carrier = carrierID;
            res.LogSuccess();
            return res;
        }

        /// <summary>
        /// The new count takes effect the next time an audio volume table is built, for PIDs
        /// 0x111D5, 0x111D4 and 0x13251. Requested step indices must stay below this count, or
        /// building the payload fails into the fallback path.
        /// </summary>
        public QSMResult SetTotalAudioVolumeLevels(uint num_levels)
        {
            QSMResult res = new QSMResult();
            total_num_of_vol_steps_aud = num_levels;
            res.LogSuccess();
            return res;
        }

        /// <summary>
        /// The new count is used the next time a 0x10E12 voice volume payload is built. Requested
        /// steps at or above it receive the fixed 0x2000 gain.
        /// </summary>
        public QSMResult SetTotalVoiceVolumeLevels(uint num_levels)
        {
            QSMResult res = new QSMResult();
            total_num_of_vol_steps_voc = num_levels;
            res.LogSuccess();
            return res;
        }

        /// <summary>
        /// A cache hit returns at once. On a miss, the event is raised only if a handler is
        /// attached. Without a handler the method returns false, and payload is null because the
        /// failed TryGetValue wrote the default.
        /// </summary>
        private bool GetPayloadFromPredefinition(Tuple<uint, uint> pidver, out byte[] payload)
        {
            // First see if payload is cached
            if (predef_pidver2payload_map.TryGetValue(pidver, out payload))
            {
                return true;
            }

            // Testing for null first avoids a NullReferenceException when no handler is
            // subscribed.
            if (null != OnGetPIDPredefinitionPayload)
            {
                uint pid_vers = 0;
                uint pid = pidver.Item1;
                // Get data for the pid from the first data block
                foreach (KeyValuePair<IACDBVersionInfo, Dictionary<uint, uint>> entry in PID_vers_map_uint)
                {
                    // Every failed TryGetValue resets pid_vers to 0. If no block contains the PID,
                    // the handler is therefore asked for version 0.
                    if (entry.Value.TryGetValue(pid, out pid_vers))
                    {
                        break;
                    }
                }

                // The handler is asked with the version found by the scan. The result, however, is
                // cached under pidver, which carries the caller's version. A later request with
                // the same pair then hits the cache without raising the event again.
                QSM_RESULT res = OnGetPIDPredefinitionPayload(pid, pid_vers, out payload);
                if (QSM_RESULT.SUCCESS == res)
                {
                    predef_pidver2payload_map[pidver] = payload;
                    return true;
                }

            }
            // Reached when no handler is attached or the handler returns anything other than
            // SUCCESS. In that case payload holds whatever the handler wrote, and nothing is
            // cached.
            return false;
        }

        ~SystemDefaultDataManager()
        {
        }

        /// <summary>
        /// Thrown by tables 5, 6 and 18 when both voice sample-rate indices are non-zero. The catch
        /// below turns it into a logged error followed by the predefinition fallback.
        /// </summary>
        private static string CANNOT_DETERMINE_VOC_DIRECTION_ERROR_STR = "Both TX and RX SR are not 0, cannot determin direction in vocproc table";
        /// <summary>
        /// First reads the MODULE index, which is optional and defaults to 0xFFFFFFFF, and the
        /// PARAM index, which is required. It then switches on TableID to collect the inputs each
        /// table needs, and either queries the repository or builds the payload locally. If size is
        /// still 0 after that, the predefinition payloads are tried. Exceptions raised inside the
        /// switch are logged, not rethrown, and every call that gets past the PARAM check adds its
        /// elapsed time to the shared static counter.
        /// </summary>
        public QSMResult GetSystemDefaultData(AcdbTableDefaultDataInfo defltDataInfo, out byte[] payload)
        {
            long start = Stopwatch.GetTimestamp();

            payload = null;
            QSMResult res = new QSMResult();
            // size is the success signal for the whole method. Each branch either gets it from the
            // repository or sets it from the length of a payload it built itself. A zero after the
            // switch sends the request to the predefinition fallback.
            uint size = 0;
            uint PID_vers = 0;
            // Defaults used by any table that does not overwrite them. Tables 11, 12 and 22, for
            // example, pass all of these to the repository unchanged.
            SYSDEF_DEVICE_CATEGORY device_category = SYSDEF_DEVICE_CATEGORY.SYSDEF_DC_DEFAULTDEVICE;
            SYSDEF_DUAL_MIC_DEVICE_MODE num_of_mics = SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_MODETWO_1;
            SYSDEF_VOCPROC_SAMPLERATE voice_sample_rate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE8000;
            SYSDEF_DIRECTION direction = SYSDEF_DIRECTION.SYSDEF_DIRECTION_RX;
            SYSDEF_SAMPLERATE sample_rate = SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE48000;
            SYSDEF_APPTYPE app_type = SYSDEF_APPTYPE.SYSDEF_APPTYPE_DEFAULTPLAYBACK;
            uint channels = 1;
            uint tx_channels = 1;
            uint module_id = 0xFFFFFFFF;
            uint sub_module_id = 1;
            // Eight slots by default. Tables 1, 40, 2, 3 and 41 replace this with the device's own
            // array. It is passed by ref to the audio and codec repository calls, which may
            // therefore replace or change it.
            uint[] channel_types = new uint[8];
            uint tx_network_id = 0;
            uint afe_top_id = 0;
            uint payload_vers = 1;
            uint scr_LLFW_en = 1;
            uint rx_channels = 1;
            SYSDEF_DEVICE_CATEGORY device_category_for_adsp = SYSDEF_DEVICE_CATEGORY.SYSDEF_DC_DEFAULTDEVICE;
            SYSDEF_DEVICE_CATEGORY tx_device_category = SYSDEF_DEVICE_CATEGORY.SYSDEF_DC_DEFAULTDEVICE;
            SYSDEF_SAMPLERATE tx_sample_rate_for_adsp = SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE48000;
            SYSDEF_SAMPLERATE tx_sample_rate_for_adsp_for_rx = SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE48000;
            uint is_avcs_voc_version = 1;
            uint venus_selector = 1;

            // Receives the repository's returned object. It is cast to byte[] only when size is
            // positive, so a positive size paired with some other object type would throw
            // InvalidCastException inside the try.
            object payload2 = new object();

            // TryGetValue writes 0 into module_id on a miss, so the sentinel has to be restored
            // explicitly. Without this, a request with no MODULE index would be looked up as
            // module 0.
            if (defltDataInfo.IndicesInfo.IndicesList.TryGetValue(TABLE_INDEX.MODULE, out module_id) == false)
            {
                module_id = 0xFFFFFFFF;
            }

            uint pid = UInt32.MaxValue;
            // This throw sits before the try block. A request without a PARAM index therefore
            // propagates the exception to the caller instead of becoming an error result, and no
            // timing is recorded for it.
            if (defltDataInfo.IndicesInfo.IndicesList.TryGetValue(TABLE_INDEX.PARAM, out pid) == false)
            {
                throw new Exception("pid is missing from parameters.");
            }

            try
            {
                // In the branches below, the `as` casts give null when the request object is of
                // the wrong type, and the dictionary indexers throw KeyNotFoundException for
                // absent indices. Both failures end in the catch, after which the fallback uses
                // whatever PID_vers had been set by then.
                switch (defltDataInfo.TableID)
                {
                    // Audpp table request from ACDB file
                    case 1:
                    case 40:
                        {
                            // Tables 1 and 40 take channels straight from the device properties
                            // without the channel translation. They translate direction, app type,
                            // device category and the SAMPLERATE index. Three PIDs are built by
                            // the IIR builder, two by the FIR builder, and all others come from
                            // the repository.
                            AcdbDefaultDataInfo_with_Dev DataInfo = defltDataInfo as AcdbDefaultDataInfo_with_Dev;
                            uint app_type2 = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.APPTYPE];
                            DeviceCategoryInfo device_category2 = DataInfo.DevProperties.CategoryId;
                            DIRECTION direction2 = DataInfo.DevProperties.direction;
                            channels = DataInfo.DevProperties.channels;
                            if (DataInfo.DevProperties.channel_types.Length > 8)
                            {
                                channel_types = new uint[16];
                            }
                            channel_types = DataInfo.DevProperties.channel_types;
                            uint sample_rate2 = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.SAMPLERATE];

                            // The PID version is read from the block matching this device's ACDB
                            // version, not from the first block.
                            PID_vers = GetPidVers(DataInfo.DevProperties.acdbVerInfo, pid);

                            // Get system default data
                            direction = translate_acdb_direction_to_c_db_direction((uint)direction2);
                            app_type = translate_acdb_app_type_to_c_db_app_type(app_type2);
                            device_category = translate_acdb_device_category_to_c_db_device_category((uint)device_category2);
                            sample_rate = translate_acdb_afe_sample_rate_to_c_db_sample_rate(sample_rate2);
                            // The IIR builder returns null with size 0 when channels exceed 8 or
                            // when channel_types has fewer entries than channels. That zero size
                            // leads to the predefinition fallback.
                            if (0x1031E == pid || 0x1031D == pid || 0x1031C == pid)
                            {
                                payload = GetDefaultData_MCHAN_IIR_data(out size, pid, channels, channel_types);
                            }
                            else if (0x10923 == pid || 0x10924 == pid)
                            {
                                // A 0x10923 request whose PID version is not 0 comes back from the
                                // FIR builder as an empty array with size 0, so it also ends in
                                // the fallback.
                                payload = GetDefaultData_MCHAN_FIR_data(out size, pid, PID_vers, channels, channel_types);
                            }
                            else
                            {
                                payload2 = objSystemDefaultDataRepository.get_aud_system_default_data_payload(out size, pid, PID_vers,
                                    direction, channels, device_category, translate_acdb_device_category_to_c_db_device_dualmic_mode(device_category, module_id),
                                    app_type, sample_rate, payload_vers, scr_LLFW_en, module_id, afe_top_id, ref channel_types);

                                // A zero size leaves payload null here. The size check after the
                                // switch then decides whether to try the predefinition fallback.
                                if (size > 0)
                                {
                                    payload = (byte[])payload2;
                                }
                            }
                        }
                        break;

                    // Vocproc table request from ACDB file 
                    case 5:
                        {
                            // Table 5 works out direction from which voice sample-rate index is
                            // non-zero. TX non-zero selects TX and the Tx device's version; RX
                            // non-zero selects RX and the Rx device's version. If both are zero,
                            // mid_direction stays UNKNOWN, PID_vers stays 0 and the voice rate
                            // translates from 0.
                            AcdbDefaultDataInfo_with_Devpair DataInfo = defltDataInfo as AcdbDefaultDataInfo_with_Devpair;

                            // Raw index info in the ACDB
                            uint tx_temp_samplerate = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.VOICE_SAMPLERATE_TX];
                            uint rx_temp_samplerate = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.VOICE_SAMPLERATE_RX];

                            // Information deduced from the ACDB index info, which will be used when querying SDD
                            uint temp_sample_rate = 0;
                            DIRECTION mid_direction = DIRECTION.UNKNOWN;

                            // Other device properties
                            uint tx_sample_rate = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.SAMPLERATE_TX];
                            uint rx_sample_rate = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.SAMPLERATE_RX];
                            uint tx_channel = DataInfo.TxDevProperties.channels;
                            uint rx_channel = DataInfo.RxDevProperties.channels;
                            DeviceCategoryInfo tx_devCategory = DataInfo.TxDevProperties.CategoryId;
                            DeviceCategoryInfo rx_devCategory = DataInfo.RxDevProperties.CategoryId;
                            uint network = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.NETWORK];

                            // Having both indices non-zero is rejected, because the request would
                            // then name two directions. Table 7 below instead lets TX win in that
                            // situation.
                            if (tx_temp_samplerate != 0 && rx_temp_samplerate != 0)
                            {
                                throw new Exception(CANNOT_DETERMINE_VOC_DIRECTION_ERROR_STR);
                            }

                            if (tx_temp_samplerate != 0)
                            {
                                temp_sample_rate = tx_temp_samplerate;
                                mid_direction = DIRECTION.TX;
                                PID_vers = GetPidVers(DataInfo.TxDevProperties.acdbVerInfo, pid);
                            }
                            else if (rx_temp_samplerate != 0)
                            {
                                temp_sample_rate = rx_temp_samplerate;
                                mid_direction = DIRECTION.RX;
                                PID_vers = GetPidVers(DataInfo.RxDevProperties.acdbVerInfo, pid);
                            }

                            if (mid_direction == DIRECTION.TX)
                            {
                                direction = translate_acdb_direction_to_c_db_direction((uint)mid_direction);
                                voice_sample_rate = translate_acdb_voc_sample_rate_to_c_db_sample_rate(temp_sample_rate);
                            }
                            else
                            {
                                direction = translate_acdb_direction_to_c_db_direction((uint)mid_direction);
                                voice_sample_rate = translate_acdb_voc_sample_rate_to_c_db_sample_rate(temp_sample_rate);
                            }
                            // Both sides of the pair are sent. The Tx device fills tx_channels,
                            // tx_device_category and tx_sample_rate_for_adsp. The Rx device fills
                            // rx_channels, device_category_for_adsp and
                            // tx_sample_rate_for_adsp_for_rx.
                            tx_channels = translate_acdb_channels_to_c_db_channel_form(tx_channel);
                            tx_device_category = translate_acdb_device_category_to_c_db_device_category((uint)tx_devCategory);
                            tx_sample_rate_for_adsp = translate_acdb_afe_sample_rate_to_c_db_sample_rate(tx_sample_rate);
                            rx_channels = translate_acdb_channels_to_c_db_channel_form(rx_channel);
                            device_category_for_adsp = translate_acdb_device_category_to_c_db_device_category((uint)rx_devCategory);
                            tx_sample_rate_for_adsp_for_rx = translate_acdb_afe_sample_rate_to_c_db_sample_rate(rx_sample_rate);
                            tx_network_id = translate_acdb_network_to_c_db_network(network);

                            payload2 = objSystemDefaultDataRepository.get_voc_system_default_data_payload(out size, pid, PID_vers,
                                voice_sample_rate, direction, tx_channels, rx_channels,
                                tx_device_category, device_category_for_adsp, num_of_mics,
                                tx_sample_rate_for_adsp, tx_sample_rate_for_adsp_for_rx,
                                sub_module_id, is_avcs_voc_version, venus_selector,
                                tx_network_id, module_id, afe_top_id);
                            if (size > 0)
                            {
                                payload = (byte[])payload2;
                            }
                        }
                        break;

                    // Vocproc table request from ACDB file, with no Devpair indices available 
                    case 7:
                        {
                            // Table 7 has no device pair. Direction starts from the module map and
                            // is then overridden by whichever voice sample-rate index is non-zero,
                            // with TX checked first, so both non-zero does not throw. The PID
                            // version comes from the first block. Channel, category and AFE rate
                            // arguments keep their defaults.
                            AcdbTableDefaultDataInfo DataInfo = defltDataInfo;
                            uint tx_temp_samplerate = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.VOICE_SAMPLERATE_TX];
                            uint rx_temp_samplerate = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.VOICE_SAMPLERATE_RX];
                            uint temp_sample_rate = 0;
                            DIRECTION mid_direction = GetMidDirection(module_id);
                            uint network = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.NETWORK];

                            if (tx_temp_samplerate != 0)
                            {
                                temp_sample_rate = tx_temp_samplerate;
                                mid_direction = DIRECTION.TX;
                            }
                            else if (rx_temp_samplerate != 0)
                            {
                                temp_sample_rate = rx_temp_samplerate;
                                mid_direction = DIRECTION.RX;
                            }

                            PID_vers = GetPidVers(pid);

                            // Get system default data
                            direction = translate_acdb_direction_to_c_db_direction((uint)mid_direction);
                            voice_sample_rate = translate_acdb_voc_sample_rate_to_c_db_sample_rate(temp_sample_rate);
                            tx_network_id = translate_acdb_network_to_c_db_network(network);

                            payload2 = objSystemDefaultDataRepository.get_voc_system_default_data_payload(out size, pid, PID_vers,
                                voice_sample_rate, direction, tx_channels, rx_channels,
                                tx_device_category, device_category_for_adsp, num_of_mics,
                                tx_sample_rate_for_adsp, tx_sample_rate_for_adsp_for_rx,
                                sub_module_id, is_avcs_voc_version, venus_selector,
                                tx_network_id, module_id, afe_top_id);

                            if (size > 0)
                            {
                                payload = (byte[])payload2;
                            }

                        }
                        break;

                    // Table 4 uses the module map for direction and the APPTYPE index for app
                    // type. All other repository arguments stay at their defaults, and the PID
                    // version comes from the first block.
                    case 4:
                        {
                            AcdbTableDefaultDataInfo DataInfo = defltDataInfo;
                            uint app_type2 = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.APPTYPE];
                            DIRECTION mid_direction = GetMidDirection(module_id);

                            PID_vers = GetPidVers(pid);

                            direction = translate_acdb_direction_to_c_db_direction((uint)mid_direction);
                            app_type = translate_acdb_app_type_to_c_db_app_type(app_type2);

                            payload2 = objSystemDefaultDataRepository.get_aud_system_default_data_payload(out size, pid, PID_vers,
                                direction, channels, device_category, translate_acdb_device_category_to_c_db_device_dualmic_mode(device_category, module_id),
                                app_type, sample_rate, payload_vers, scr_LLFW_en, module_id, afe_top_id, ref channel_types);

                            if (size > 0)
                            {
                                payload = (byte[])payload2;
                            }
                        }
                        break;

                    // Vocproc table request from ACDB file 
                    case 6:
                    case 18:
                        {
                            // Tables 6 and 18 follow the same direction rule as table 5 and
                            // additionally read the voice volume step. That step index is passed
                            // through as sub_module_id to the repository. PID 0x10E12 is built
                            // locally from the voice volume settings instead of being queried.
                            AcdbDefaultDataInfo_with_Devpair DataInfo = defltDataInfo as AcdbDefaultDataInfo_with_Devpair;

                            // Raw index info in the ACDB
                            uint tx_temp_samplerate = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.VOICE_SAMPLERATE_TX];
                            uint rx_temp_samplerate = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.VOICE_SAMPLERATE_RX];

                            // Information deduced from the ACDB index info, which will be used when querying SDD
                            uint temp_sample_rate = 0;
                            DIRECTION mid_direction = DIRECTION.UNKNOWN;

                            // Other device properties
                            uint tx_channel = DataInfo.TxDevProperties.channels;
                            uint rx_channel = DataInfo.RxDevProperties.channels;
                            DeviceCategoryInfo tx_devCategory = DataInfo.TxDevProperties.CategoryId;
                            DeviceCategoryInfo rx_devCategory = DataInfo.RxDevProperties.CategoryId;
                            uint network = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.NETWORK];

                            uint total_num_of_volume_levels = total_num_of_vol_steps_voc;
                            bool is_volume_ascending = is_vol_step_ascending_voc;

                            uint vol_level = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.VOC_VOL_STEP];

                            if (tx_temp_samplerate != 0 && rx_temp_samplerate != 0)
                            {
                                throw new Exception(CANNOT_DETERMINE_VOC_DIRECTION_ERROR_STR);
                            }

                            if (tx_temp_samplerate != 0)
                            {
                                temp_sample_rate = tx_temp_samplerate;
                                mid_direction = DIRECTION.TX;
                                PID_vers = GetPidVers(DataInfo.TxDevProperties.acdbVerInfo, pid);
                            }
                            else if (rx_temp_samplerate != 0)
                            {
                                temp_sample_rate = rx_temp_samplerate;
                                mid_direction = DIRECTION.RX;
                                PID_vers = GetPidVers(DataInfo.RxDevProperties.acdbVerInfo, pid);
                            }

                            if (mid_direction == DIRECTION.TX)
                            {
                                direction = translate_acdb_direction_to_c_db_direction((uint)mid_direction);
                                voice_sample_rate = translate_acdb_voc_sample_rate_to_c_db_sample_rate(temp_sample_rate);
                            }
                            else
                            {
                                direction = translate_acdb_direction_to_c_db_direction((uint)mid_direction);
                                voice_sample_rate = translate_acdb_voc_sample_rate_to_c_db_sample_rate(temp_sample_rate);
                            }
                            tx_channels = translate_acdb_channels_to_c_db_channel_form(tx_channel);
                            tx_device_category = translate_acdb_device_category_to_c_db_device_category((uint)tx_devCategory);
                            rx_channels = translate_acdb_channels_to_c_db_channel_form(rx_channel);
                            device_category_for_adsp = translate_acdb_device_category_to_c_db_device_category((uint)rx_devCategory);
                            tx_network_id = translate_acdb_network_to_c_db_network(network);
                            sub_module_id = translate_acdb_vol_level_to_c_db_vol_level(vol_level);

                            if (0x10E12 == pid)
                            {
                                // Worked example with interval -3 and 6 steps. The factor
                                // 10^(-0.15) is about 0.7079, so the entries are 8192, 5799, 4105,
                                // 2906, 2057 and 1456. Each short cast truncates the product
                                // toward zero. With ascending order the list is reversed, so index
                                // 0 becomes 1456.
                                List<short> volume_steps = new List<short>();
                                short current_vol = 0x2000;
                                for (int x = 0; x < total_num_of_volume_levels; x++)
                                {
                                    volume_steps.Add(current_vol);
                                    current_vol = (short)(current_vol * Math.Pow(10, vol_step_interval_voc / 20));
                                }
                                if (is_volume_ascending == true)
                                {
                                    volume_steps.Reverse();
                                }

                                // The payload is 4 bytes: the 16-bit gain for the requested step
                                // in host byte order, followed by a 16-bit zero. For example, step
                                // 2 of the descending table above is 4105 (0x1009), which gives 09
                                // 10 00 00 on a little-endian host.
                                List<byte> fe_volume_info = new List<byte>();

                                // An out-of-range step does not throw here; it falls back to the
                                // 0x2000 gain. The audio tables below have no such guard.
                                if (vol_level < total_num_of_volume_levels)
                                {
                                    fe_volume_info.AddRange(BitConverter.GetBytes(volume_steps[(int)vol_level]));
                                }
                                else
                                {
                                    fe_volume_info.AddRange(BitConverter.GetBytes((short)0x2000));
                                }

                                fe_volume_info.AddRange(BitConverter.GetBytes((short)0x0000));

                                payload = fe_volume_info.ToArray();
                                // The size is set from the built array so the success check after
                                // the switch recognises a locally built payload.
                                size = (uint)payload.Length;                                
                            }
                            else
                            {
                                payload2 = objSystemDefaultDataRepository.get_voc_system_default_data_payload(out size, pid, PID_vers,
                                voice_sample_rate, direction, tx_channels, rx_channels,
                                tx_device_category, device_category_for_adsp, num_of_mics,
                                tx_sample_rate_for_adsp, tx_sample_rate_for_adsp_for_rx,
                                sub_module_id, is_avcs_voc_version, venus_selector,
                                tx_network_id, module_id, afe_top_id);
                                if (size > 0)
                                {
                                    payload = (byte[])payload2;
                                }          

                            }
                        }
                        break;

                    // Matrix mixer table request from ACDB file 
                    case 2:
                    case 3:
                    case 41:
                        {
                            // Tables 2, 3 and 41 read the AUD_VOL_STEP index into sample_rate2,
                            // and that value is used as the index into the audio volume table. The
                            // sample_rate argument stays at its 48000 default. Three PIDs are
                            // built locally, the two FIR PIDs go to the FIR builder, and all
                            // others go to the repository.
                            AcdbDefaultDataInfo_with_Dev DataInfo = defltDataInfo as AcdbDefaultDataInfo_with_Dev;

                            uint app_type2 = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.APPTYPE];
                            DeviceCategoryInfo device_category2 = DataInfo.DevProperties.CategoryId;
                            DIRECTION direction2 = DataInfo.DevProperties.direction;
                            channels = DataInfo.DevProperties.channels;
                            uint sample_rate2 = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.AUD_VOL_STEP];
                            PID_vers = GetPidVers(DataInfo.DevProperties.acdbVerInfo, pid);

                            // Get system default data
                            direction = translate_acdb_direction_to_c_db_direction((uint)direction2);
                            channels = translate_acdb_channels_to_c_db_channel_form(channels);
                            if (DataInfo.DevProperties.channel_types != null && DataInfo.DevProperties.channel_types.Length > 8)
                            {
                                channel_types = new uint[16];
                            }
                            channel_types = DataInfo.DevProperties.channel_types;
                            app_type = translate_acdb_app_type_to_c_db_app_type(app_type2);
                            device_category = translate_acdb_device_category_to_c_db_device_category((uint)device_category2);

                            // GDSP Volume PID
                            if (0x111D5 == pid || 0x111D4 == pid)
                            {
                                // The table is built as int rather than short, so each step yields
                                // a 4-byte gain. Example: 16 steps, interval -3, not ascending,
                                // step 1 gives 5799 (0x16A7), written as A7 16 00 00 on a
                                // little-endian host.
                                List<int> volume_steps = new List<int>();
                                int current_vol = 0x2000;
                                for (int x = 0; x < total_num_of_vol_steps_aud; x++)
                                {
                                    volume_steps.Add(current_vol);
                                    current_vol = (int)(current_vol * Math.Pow(10, vol_step_interval_aud / 20));
                                }
                                if (is_vol_step_ascending_aud == true)
                                {
                                    volume_steps.Reverse();
                                }

                                // 0x111D5 returns one 4-byte gain. 0x111D4 returns the same gain
                                // twice, 8 bytes in all. A step index outside the table throws
                                // ArgumentOutOfRangeException, which leads to the catch and then
                                // the fallback.
                                if (0x111D5 == pid)
                                {
                                    payload = BitConverter.GetBytes(volume_steps[(int)sample_rate2]);
                                }
                                else
                                {
                                    List<byte> payloadList = new List<byte>();
                                    payloadList.AddRange(BitConverter.GetBytes(volume_steps[(int)sample_rate2]));
                                    payloadList.AddRange(BitConverter.GetBytes(volume_steps[(int)sample_rate2]));
                                    payload = payloadList.ToArray();                                
                                }

                                size = (uint)payload.Length;
                            }
                            else if (0x13251 == pid)
                            {
                                // Layout: a 4-byte channel count, then one 8-byte entry per active
                                // channel made of its type byte, three zero bytes and the 4-byte
                                // gain for the requested step. The remaining slots up to the
                                // device's channel_types length are filled with zeroed 8-byte
                                // entries. Example: 2 channels and 8 slots give 4 + 2×8 + 6×8 = 68
                                // bytes.
                                List<int> volume_steps = new List<int>();
                                int current_vol = 0x2000;
                                for (int x = 0; x < total_num_of_vol_steps_aud; x++)
                                {
                                    volume_steps.Add(current_vol);
                                    current_vol = (int)(current_vol * Math.Pow(10, vol_step_interval_aud / 20));
                                }
                                if (is_vol_step_ascending_aud == true)
                                {
                                    volume_steps.Reverse();
                                }
                                List<byte> payloadList = new List<byte>();
                                payloadList.AddRange(BitConverter.GetBytes(channels));
                                // Every active channel receives the same gain. Only the low byte
                                // of each channel type is written.
                                for (uint x = 0; x < channels; x++)
                                {
                                    payloadList.Add((byte)channel_types[x]);
                                    payloadList.Add(0);
                                    payloadList.Add(0);
                                    payloadList.Add(0);
                                    payloadList.AddRange(BitConverter.GetBytes(volume_steps[(int)sample_rate2]));
                                }

                                for (int x = (int)channels; x < DataInfo.DevProperties.channel_types.Length; x++)
                                {
                                    payloadList.Add(0);
                                    payloadList.Add(0);
                                    payloadList.Add(0);
                                    payloadList.Add(0);
                                    payloadList.AddRange(BitConverter.GetBytes(0));
                                }
                                payload = payloadList.ToArray();
                                size = (uint)payload.Length;
                            }
                            else if (0x10923 == pid || 0x10924 == pid)
                            {
                                payload = GetDefaultData_MCHAN_FIR_data(out size, pid, PID_vers, channels, channel_types);
                            }
                            else
                            {
                                payload2 = objSystemDefaultDataRepository.get_aud_system_default_data_payload(out size, pid, PID_vers,
                                    direction, channels, device_category, translate_acdb_device_category_to_c_db_device_dualmic_mode(device_category, module_id),
                                    app_type, sample_rate, payload_vers, scr_LLFW_en, module_id, afe_top_id, ref channel_types);

                                if (size > 0)
                                {
                                    payload = (byte[])payload2;
                                }
                            }
                        }
                        break;
                    // Table 11 only looks up the PID version in the first block. Every other
                    // repository argument keeps its default.
                    case 11:
                        {
                            PID_vers = GetPidVers(pid);
                            payload2 = objSystemDefaultDataRepository.get_aud_system_default_data_payload(out size, pid, PID_vers,
                                direction, channels, device_category, translate_acdb_device_category_to_c_db_device_dualmic_mode(device_category, module_id),
                                app_type, sample_rate, payload_vers, scr_LLFW_en, module_id, afe_top_id, ref channel_types);

                            if (size > 0)
                            {
                                payload = (byte[])payload2;
                            }
                        }
                        break;
                    // Audproc table request from ACDB file that belongs to Devices table
                    case 10:
                        {
                            // Table 10 translates direction, channels and device category from the
                            // single device. App type and sample rate stay at their defaults.
                            AcdbDefaultDataInfo_with_Dev DataInfo = defltDataInfo as AcdbDefaultDataInfo_with_Dev;

                            DeviceCategoryInfo device_category2 = DataInfo.DevProperties.CategoryId;
                            DIRECTION direction2 = DataInfo.DevProperties.direction;
                            channels = DataInfo.DevProperties.channels;

                            PID_vers = GetPidVers(DataInfo.DevProperties.acdbVerInfo, pid);

                            // Get system default data
                            direction = translate_acdb_direction_to_c_db_direction((uint)direction2);
                            channels = translate_acdb_channels_to_c_db_channel_form(channels);
                            device_category = translate_acdb_device_category_to_c_db_device_category((uint)device_category2);

                            payload2 = objSystemDefaultDataRepository.get_aud_system_default_data_payload(out size, pid, PID_vers,
                                direction, channels, device_category, translate_acdb_device_category_to_c_db_device_dualmic_mode(device_category, module_id),
                                app_type, sample_rate, payload_vers, scr_LLFW_en, module_id, afe_top_id, ref channel_types);

                            if (size > 0)
                            {
                                payload = (byte[])payload2;
                            }
                        }
                        break;

                    // Table 8 chooses a side of the pair from the module map. TX uses the Tx
                    // device; anything else, including UNKNOWN from an unlisted module, uses the
                    // Rx device. That chosen side supplies the PID version, channels and category.
                    case 8:
                        {
                            AcdbDefaultDataInfo_with_Devpair DataInfo = defltDataInfo as AcdbDefaultDataInfo_with_Devpair;

                            DIRECTION mid_direction = GetMidDirection(module_id);

                            uint tx_channel = DataInfo.TxDevProperties.channels;
                            uint rx_channel = DataInfo.RxDevProperties.channels;
                            DeviceCategoryInfo tx_devCategory = DataInfo.TxDevProperties.CategoryId;
                            DeviceCategoryInfo rx_devCategory = DataInfo.RxDevProperties.CategoryId;

                            if (mid_direction == DIRECTION.TX)
                            {
                                // Query VP Tx
                                PID_vers = GetPidVers(DataInfo.TxDevProperties.acdbVerInfo, pid);
                                direction = translate_acdb_direction_to_c_db_direction((uint)mid_direction);                                
                                channels = translate_acdb_channels_to_c_db_channel_form(tx_channel);
                                device_category = translate_acdb_device_category_to_c_db_device_category((uint)tx_devCategory);
                            }
                            else
                            {
                                // Query VP Rx
                                PID_vers = GetPidVers(DataInfo.RxDevProperties.acdbVerInfo, pid);
                                direction = translate_acdb_direction_to_c_db_direction((uint)mid_direction);
                                channels = translate_acdb_channels_to_c_db_channel_form(rx_channel);
                                device_category = translate_acdb_device_category_to_c_db_device_category((uint)rx_devCategory);
                            }

                            payload2 = objSystemDefaultDataRepository.get_aud_system_default_data_payload(out size, pid, PID_vers,
                                direction, channels, device_category, translate_acdb_device_category_to_c_db_device_dualmic_mode(device_category, module_id),
                                app_type, sample_rate, payload_vers, scr_LLFW_en, module_id, afe_top_id, ref channel_types);

                            if (size > 0)
                            {
                                payload = (byte[])payload2;
                            }
                        }
                        break;

                    case 9:
                    case 42:
                        {
                            // Table 9/42 is the only table that fills afe_top_id, taking it from
                            // the device properties. It also translates the SAMPLERATE index into
                            // the AFE sample rate.
                            AcdbDefaultDataInfo_with_Dev DataInfo = defltDataInfo as AcdbDefaultDataInfo_with_Dev;

                            DIRECTION mid_direction = DataInfo.DevProperties.direction;
                            uint channel = DataInfo.DevProperties.channels;
                            DeviceCategoryInfo DevCategory = DataInfo.DevProperties.CategoryId;
                            uint sample_rate2 = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.SAMPLERATE];

                            PID_vers = GetPidVers(DataInfo.DevProperties.acdbVerInfo, pid);
                            afe_top_id = DataInfo.DevProperties.afe_top_id;

                            direction = translate_acdb_direction_to_c_db_direction((uint)mid_direction);
                            channels = translate_acdb_channels_to_c_db_channel_form(channel);
                            device_category = translate_acdb_device_category_to_c_db_device_category((uint)DevCategory);
                            sample_rate = translate_acdb_afe_sample_rate_to_c_db_sample_rate(sample_rate2);

                            payload2 = objSystemDefaultDataRepository.get_aud_system_default_data_payload(out size, pid, PID_vers,
                                direction, channels, device_category, translate_acdb_device_category_to_c_db_device_dualmic_mode(device_category, module_id),
                                app_type, sample_rate, payload_vers, scr_LLFW_en, module_id, afe_top_id, ref channel_types);

                            if (size > 0)
                            {
                                payload = (byte[])payload2;
                            }
                        }
                        break;

                    // Table 12 is handled exactly as table 11: a first-block PID version and
                    // defaults for everything else.
                    case 12:
                        {
                            PID_vers = GetPidVers(pid);
                            payload2 = objSystemDefaultDataRepository.get_aud_system_default_data_payload(out size, pid, PID_vers,
                                direction, channels, device_category, translate_acdb_device_category_to_c_db_device_dualmic_mode(device_category, module_id),
                                app_type, sample_rate, payload_vers, scr_LLFW_en, module_id, afe_top_id, ref channel_types);

                            if (size > 0)
                            {
                                payload = (byte[])payload2;
                            }
                        }
                        break;

                    case 13:
                        {
                            // Table 13 uses the module map only to choose the side for PID version
                            // and direction. Both devices' channels and categories are always
                            // sent. Voice sample rate, network and sub module stay at their
                            // defaults.
                            AcdbDefaultDataInfo_with_Devpair DataInfo = defltDataInfo as AcdbDefaultDataInfo_with_Devpair;

                            DIRECTION mid_direction = GetMidDirection(module_id);

                            uint tx_channel = DataInfo.TxDevProperties.channels;
                            uint rx_channel = DataInfo.RxDevProperties.channels;
                            DeviceCategoryInfo tx_devCategory = DataInfo.TxDevProperties.CategoryId;
                            DeviceCategoryInfo rx_devCategory = DataInfo.RxDevProperties.CategoryId;

                            if (mid_direction == DIRECTION.TX)
                            {
                                // Query VP Tx
                                PID_vers = GetPidVers(DataInfo.TxDevProperties.acdbVerInfo, pid);
                                direction = translate_acdb_direction_to_c_db_direction((uint)mid_direction);
                            }
                            else
                            {
                                // Query VP Rx
                                PID_vers = GetPidVers(DataInfo.RxDevProperties.acdbVerInfo, pid);
                                direction = translate_acdb_direction_to_c_db_direction((uint)mid_direction);
                            }
                            tx_channels = translate_acdb_channels_to_c_db_channel_form(tx_channel);
                            tx_device_category = translate_acdb_device_category_to_c_db_device_category((uint)tx_devCategory);
                            rx_channels = translate_acdb_channels_to_c_db_channel_form(rx_channel);
                            device_category_for_adsp = translate_acdb_device_category_to_c_db_device_category((uint)rx_devCategory);

                            payload2 = objSystemDefaultDataRepository.get_voc_system_default_data_payload(out size, pid, PID_vers,
                                voice_sample_rate, direction, tx_channels, rx_channels,
                                tx_device_category, device_category_for_adsp, num_of_mics,
                                tx_sample_rate_for_adsp, tx_sample_rate_for_adsp_for_rx,
                                sub_module_id, is_avcs_voc_version, venus_selector,
                                tx_network_id, module_id, afe_top_id);

                            if (size > 0)
                            {
                                // For module 0x13259, the repository payload is used only as a
                                // header source. Bytes 8 to 59 of it are kept as the 52 PreParms
                                // bytes, and everything else is rebuilt from the custom CVD
                                // combination list.
                                if (module_id == 0x13259) // CVD Custom Pickup Payload
                                {
                                    // 1. Get Custom CVD Combinations
                                    CustomCVDCombinationsList NV = m_globalProperties.GetCustomCVDConfigData();
                                    // 2. Split payload based on HexStringPreParams in VocProc GCouples Structure
                                    byte[] NV_header = (byte[])payload2;
                                    byte[] NV_body = NV.GeneratePayload();
                                    int NVbodySize = 5;
                                    // The number of couples is read as a 4-byte value from bytes 5
                                    // to 8 of the generated NV body.
                                    uint NVbodyArrayCount = System.BitConverter.ToUInt32(NV_body, NVbodySize);
                                    NVbodySize = NVbodySize + 4;

                                    byte[] PreParms = new byte[52];  // 13*4 = 52
                                    // 12 bytes cover three 4-byte words: the leading word, the
                                    // size and the couple count. Each couple takes 8 fields of 4
                                    // bytes. Example: 2 couples give 12 + 52 + 64 = 128 bytes.
                                    payload = new byte[12 + PreParms.Length + NVbodyArrayCount * 8 * 4];

                                    // The source offset 8 skips the first two words of the
                                    // repository payload, so that payload has to be at least 60
                                    // bytes long or BlockCopy throws.
                                    System.Buffer.BlockCopy(NV_header, 8, PreParms, 0, PreParms.Length);
                                    int Newpayload_index = 0;
                                    // The first word is copied unchanged from the start of the NV
                                    // body.
                                    System.Buffer.BlockCopy(NV_body, 0, payload, Newpayload_index, 4);
                                    Newpayload_index = Newpayload_index + 4;

                                    // The size word excludes the two leading words. For the
                                    // 128-byte example above it holds 120.
                                    int payloadSize = payload.Length - 8;
                                    System.Buffer.BlockCopy(System.BitConverter.GetBytes(payloadSize), 0, payload, Newpayload_index, 4); // payload Size
                                    Newpayload_index = Newpayload_index + 4;

                                    System.Buffer.BlockCopy(PreParms, 0, payload, Newpayload_index, PreParms.Length);
                                    Newpayload_index = Newpayload_index + PreParms.Length;

                                    System.Buffer.BlockCopy(System.BitConverter.GetBytes(NVbodyArrayCount), 0, payload, Newpayload_index, 4); // Num of Couples
                                    Newpayload_index = Newpayload_index + 4;

                                    // 3. Replace the HexStringCouples parts with data from NV
                                    // Payload with 3 couples example:  payload(100) + PreParams(52) + Num of Couples(4) + Couple1(8 * 4) + Couple2(8 * 4) + Couple3(8 * 4)
                                    for (int i = 0; i < NVbodyArrayCount; i++)
                                    {
                                        // Each couple writes Network, Vocoder, Rx_operating_mode,
                                        // Tx_operating_mode, FeatureID, EnableID, Rx_voc_sr and
                                        // Tx_voc_sr, in that order, as 4 bytes each. The list must
                                        // contain at least as many entries as the couple count, or
                                        // the indexer throws into the catch.
                                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(NV.CustomCombinationList[i].Network), 0, payload, Newpayload_index, 4);
                                        Newpayload_index = Newpayload_index + 4;
                                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(NV.CustomCombinationList[i].Vocoder), 0, payload, Newpayload_index, 4);
                                        Newpayload_index = Newpayload_index + 4;
                                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(NV.CustomCombinationList[i].Rx_operating_mode), 0, payload, Newpayload_index, 4);
                                        Newpayload_index = Newpayload_index + 4;
                                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(NV.CustomCombinationList[i].Tx_operating_mode), 0, payload, Newpayload_index, 4);
                                        Newpayload_index = Newpayload_index + 4;
                                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(NV.CustomCombinationList[i].FeatureID), 0, payload, Newpayload_index, 4);
                                        Newpayload_index = Newpayload_index + 4;
                                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(NV.CustomCombinationList[i].EnableID), 0, payload, Newpayload_index, 4);
                                        Newpayload_index = Newpayload_index + 4;
                                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(NV.CustomCombinationList[i].Rx_voc_sr), 0, payload, Newpayload_index, 4);
                                        Newpayload_index = Newpayload_index + 4;
                                        System.Buffer.BlockCopy(System.BitConverter.GetBytes(NV.CustomCombinationList[i].Tx_voc_sr), 0, payload, Newpayload_index, 4);
                                        Newpayload_index = Newpayload_index + 4;
                                    }
                                }
                                else
                                {
                                    // For every other module, the repository bytes are returned
                                    // unchanged.
                                    payload = (byte[])payload2;
                                }
                            }
                        }
                        break;

                    // rmc table request from ACDB file 
                    case 14:
                    case 44:
                        {
                            // Tables 14 and 44 always query with direction TX, whatever the
                            // device's own direction. Channels and category come from the device.
                            AcdbDefaultDataInfo_with_Dev DataInfo = defltDataInfo as AcdbDefaultDataInfo_with_Dev;
                            uint channel = DataInfo.DevProperties.channels;
                            DeviceCategoryInfo DevCategory = DataInfo.DevProperties.CategoryId;

                            PID_vers = GetPidVers(DataInfo.DevProperties.acdbVerInfo, pid);
                            channels = translate_acdb_channels_to_c_db_channel_form(channel);
                            device_category = translate_acdb_device_category_to_c_db_device_category((uint)DevCategory);
                            direction = SYSDEF_DIRECTION.SYSDEF_DIRECTION_TX;

                            payload2 = objSystemDefaultDataRepository.get_aud_system_default_data_payload(out size, pid, PID_vers,
                                direction, channels, device_category, translate_acdb_device_category_to_c_db_device_dualmic_mode(device_category, module_id),
                                app_type, sample_rate, payload_vers, scr_LLFW_en, module_id, afe_top_id, ref channel_types);

                            if (size > 0)
                            {
                                payload = (byte[])payload2;
                            }
                        }
                        break;
                    // codec table request from ACDB file 
                    case 15:
                        {
                            // Table 15 uses the codec query. The codec type comes from the
                            // CodecName of the device's ACDB version info. A name that is not in
                            // the translation switch throws, and the catch then routes the request
                            // to the fallback.
                            AcdbDefaultDataInfo_with_Dev DataInfo = defltDataInfo as AcdbDefaultDataInfo_with_Dev;

                            uint channel = DataInfo.DevProperties.channels;
                            DeviceCategoryInfo DevCategory = DataInfo.DevProperties.CategoryId;

                            PID_vers = GetPidVers(DataInfo.DevProperties.acdbVerInfo, pid);

                            DIRECTION mid_direction = GetMidDirection(module_id);


                            string codec_info = DataInfo.DevProperties.acdbVerInfo.CodecName;

                            channels = translate_acdb_channels_to_c_db_channel_form(channel);
                            device_category = translate_acdb_device_category_to_c_db_device_category((uint)DevCategory);
                            SYSDEF_CODEC_TYPE codec = translate_acdb_codec_type_to_c_db_codec_type(codec_info);

                            payload2 = objSystemDefaultDataRepository.get_codec_system_default_data(out size, pid, PID_vers,
                                direction, channels, device_category, translate_acdb_device_category_to_c_db_device_dualmic_mode(device_category, module_id),
                                app_type, sample_rate, payload_vers, codec, module_id, afe_top_id, ref channel_types);

                            if (size > 0)
                            {
                                payload = (byte[])payload2;
                            }

                        }
                        break;

                    case 16:
                        {
                            // Table 16 selects a side the same way as table 8. Direction, channels
                            // and category come from the Tx device only when the module maps to
                            // TX, otherwise from the Rx device.
                            AcdbDefaultDataInfo_with_Devpair DataInfo = defltDataInfo as AcdbDefaultDataInfo_with_Devpair;

                            uint tx_channel = DataInfo.TxDevProperties.channels;
                            uint rx_channel = DataInfo.RxDevProperties.channels;
                            DeviceCategoryInfo tx_devCategory = DataInfo.TxDevProperties.CategoryId;
                            DeviceCategoryInfo rx_devCategory = DataInfo.RxDevProperties.CategoryId;
                            DIRECTION mid_direction = GetMidDirection(module_id);

                            if (mid_direction == DIRECTION.TX)
                            {
                                // Query VP Tx
                                PID_vers = GetPidVers(DataInfo.TxDevProperties.acdbVerInfo, pid);
                                direction = translate_acdb_direction_to_c_db_direction((uint)mid_direction);
                                channels = translate_acdb_channels_to_c_db_channel_form(tx_channel);
                                device_category = translate_acdb_device_category_to_c_db_device_category((uint)tx_devCategory);
                            }
                            else
                            {
                                // Query VP Rx
                                PID_vers = GetPidVers(DataInfo.RxDevProperties.acdbVerInfo, pid);
                                direction = translate_acdb_direction_to_c_db_direction((uint)mid_direction);
                                channels = translate_acdb_channels_to_c_db_channel_form(rx_channel);
                                device_category = translate_acdb_device_category_to_c_db_device_category((uint)rx_devCategory);
                            }

                            payload2 = objSystemDefaultDataRepository.get_aud_system_default_data_payload(out size, pid, PID_vers,
                                direction, channels, device_category, translate_acdb_device_category_to_c_db_device_dualmic_mode(device_category, module_id),
                                app_type, sample_rate, payload_vers, scr_LLFW_en, module_id, afe_top_id, ref channel_types);

                            if (size > 0)
                            {
                                payload = (byte[])payload2;
                            }
                        }
                        break;
                    case 17:
                        {
                            // Table 17 takes direction, channels and category from the single
                            // device. App type and sample rate stay at their defaults.
                            AcdbDefaultDataInfo_with_Dev DataInfo = defltDataInfo as AcdbDefaultDataInfo_with_Dev;

                            uint channel = DataInfo.DevProperties.channels;
                            DeviceCategoryInfo DevCategory = DataInfo.DevProperties.CategoryId;
                            DIRECTION mid_direction = DataInfo.DevProperties.direction;
                            PID_vers = GetPidVers(DataInfo.DevProperties.acdbVerInfo, pid);

                            direction = translate_acdb_direction_to_c_db_direction((uint)mid_direction);
                            channels = translate_acdb_channels_to_c_db_channel_form(channel);
                            device_category = translate_acdb_device_category_to_c_db_device_category((uint)DevCategory);
                            payload2 = objSystemDefaultDataRepository.get_aud_system_default_data_payload(out size, pid, PID_vers,
                                direction, channels, device_category, translate_acdb_device_category_to_c_db_device_dualmic_mode(device_category, module_id),
                                app_type, sample_rate, payload_vers, scr_LLFW_en, module_id, afe_top_id, ref channel_types);

                            if (size > 0)
                            {
                                payload = (byte[])payload2;
                            }
                        }
                        break;

                    case 19:
                        {
                            // Table 19 follows table 13: the module map chooses the side for the
                            // version and direction, and both devices' channels and categories are
                            // sent. There is no payload rebuild.
                            AcdbDefaultDataInfo_with_Devpair DataInfo = defltDataInfo as AcdbDefaultDataInfo_with_Devpair;

                            DIRECTION mid_direction = GetMidDirection(module_id);

                            uint tx_channel = DataInfo.TxDevProperties.channels;
                            uint rx_channel = DataInfo.RxDevProperties.channels;
                            DeviceCategoryInfo tx_devCategory = DataInfo.TxDevProperties.CategoryId;
                            DeviceCategoryInfo rx_devCategory = DataInfo.RxDevProperties.CategoryId;

                            if (mid_direction == DIRECTION.TX)
                            {
                                // Query VP Tx
                                PID_vers = GetPidVers(DataInfo.TxDevProperties.acdbVerInfo, pid);
                                direction = translate_acdb_direction_to_c_db_direction((uint)mid_direction);
                            }
                            else
                            {
                                // Query VP Rx
                                PID_vers = GetPidVers(DataInfo.RxDevProperties.acdbVerInfo, pid);
                                direction = translate_acdb_direction_to_c_db_direction((uint)mid_direction);
                            }
                            tx_channels = translate_acdb_channels_to_c_db_channel_form(tx_channel);
                            tx_device_category = translate_acdb_device_category_to_c_db_device_category((uint)tx_devCategory);
                            rx_channels = translate_acdb_channels_to_c_db_channel_form(rx_channel);
                            device_category_for_adsp = translate_acdb_device_category_to_c_db_device_category((uint)rx_devCategory);

                            payload2 = objSystemDefaultDataRepository.get_voc_system_default_data_payload(out size, pid, PID_vers,
                                voice_sample_rate, direction, tx_channels, rx_channels,
                                tx_device_category, device_category_for_adsp, num_of_mics,
                                tx_sample_rate_for_adsp, tx_sample_rate_for_adsp_for_rx,
                                sub_module_id, is_avcs_voc_version, venus_selector,
                                tx_network_id, module_id, afe_top_id);

                            if (size > 0)
                            {
                                payload = (byte[])payload2;
                            }
                        }
                        break;

                    // equalizer table request from ACDB file that belongs to Devices table
                    case 20:
                        {
                            // Table 20 is translated like table 10, from the single device's
                            // direction, channels and category.
                            AcdbDefaultDataInfo_with_Dev DataInfo = defltDataInfo as AcdbDefaultDataInfo_with_Dev;

                            DeviceCategoryInfo device_category2 = DataInfo.DevProperties.CategoryId;
                            DIRECTION direction2 = DataInfo.DevProperties.direction;
                            uint channel = DataInfo.DevProperties.channels;
                            PID_vers = GetPidVers(DataInfo.DevProperties.acdbVerInfo, pid);

                            direction = translate_acdb_direction_to_c_db_direction((uint)direction2);
                            channels = translate_acdb_channels_to_c_db_channel_form(channel);
                            device_category = translate_acdb_device_category_to_c_db_device_category((uint)device_category2);
                            payload2 = objSystemDefaultDataRepository.get_aud_system_default_data_payload(out size, pid, PID_vers,
                                direction, channels, device_category, translate_acdb_device_category_to_c_db_device_dualmic_mode(device_category, module_id),
                                app_type, sample_rate, payload_vers, scr_LLFW_en, module_id, afe_top_id, ref channel_types);

                            if (size > 0)
                            {
                                payload = (byte[])payload2;
                            }
                        }
                        break;

                    case 21:
                        {
                            // Table 21 selects a side the same way as table 8, and the chosen side
                            // supplies direction, channels and category.
                            AcdbDefaultDataInfo_with_Devpair DataInfo = defltDataInfo as AcdbDefaultDataInfo_with_Devpair;

                            DIRECTION mid_direction = GetMidDirection(module_id);

                            uint tx_channel = DataInfo.TxDevProperties.channels;
                            uint rx_channel = DataInfo.RxDevProperties.channels;
                            DeviceCategoryInfo tx_devCategory = DataInfo.TxDevProperties.CategoryId;
                            DeviceCategoryInfo rx_devCategory = DataInfo.RxDevProperties.CategoryId;

                            if (mid_direction == DIRECTION.TX)
                            {
                                // Query VP Tx
                                PID_vers = GetPidVers(DataInfo.TxDevProperties.acdbVerInfo, pid);
                                direction = translate_acdb_direction_to_c_db_direction((uint)mid_direction);
                                channels = translate_acdb_channels_to_c_db_channel_form(tx_channel);
                                device_category = translate_acdb_device_category_to_c_db_device_category((uint)tx_devCategory);
                            }
                            else
                            {
                                // Query VP Rx
                                PID_vers = GetPidVers(DataInfo.RxDevProperties.acdbVerInfo, pid);
                                direction = translate_acdb_direction_to_c_db_direction((uint)mid_direction);
                                channels = translate_acdb_channels_to_c_db_channel_form(rx_channel);
                                device_category = translate_acdb_device_category_to_c_db_device_category((uint)rx_devCategory);
                            }

                            payload2 = objSystemDefaultDataRepository.get_aud_system_default_data_payload(out size, pid, PID_vers,
                                direction, channels, device_category, translate_acdb_device_category_to_c_db_device_dualmic_mode(device_category, module_id),
                                app_type, sample_rate, payload_vers, scr_LLFW_en, module_id, afe_top_id, ref channel_types);

                            if (size > 0)
                            {
                                payload = (byte[])payload2;
                            }
                        }
                        break;

                    case 22:
                        {
                            // Table 22 reads nothing from the request. PID_vers stays 0 and every
                            // argument keeps its default, so only PID and module vary between
                            // requests.
                            payload2 = objSystemDefaultDataRepository.get_aud_system_default_data_payload(out size, pid, PID_vers,
                                direction, channels, device_category, translate_acdb_device_category_to_c_db_device_dualmic_mode(device_category, module_id),
                                app_type, sample_rate, payload_vers, scr_LLFW_en, module_id, afe_top_id, ref channel_types);

                            if (size > 0)
                            {
                                payload = (byte[])payload2;
                            }
                        }
                        break;

                    // Vocproc table request from ACDB file 
                    case 23:
                    case 46:
                        {
                            // Tables 23 and 46 derive the voice rate from the VOICE_BANDWIDTH
                            // index rather than from sample-rate indices. The VOCODER_CLASS,
                            // VOCODER and BWE indices are also read, so their absence throws
                            // KeyNotFoundException. PID 0x10E12 is built exactly as in tables 6
                            // and 18.
                            AcdbDefaultDataInfo_with_Devpair DataInfo = defltDataInfo as AcdbDefaultDataInfo_with_Devpair;

                            DIRECTION mid_direction = GetMidDirection(module_id);

                            // Other device properties
                            uint tx_channel = DataInfo.TxDevProperties.channels;
                            uint rx_channel = DataInfo.RxDevProperties.channels;
                            DeviceCategoryInfo tx_devCategory = DataInfo.TxDevProperties.CategoryId;
                            DeviceCategoryInfo rx_devCategory = DataInfo.RxDevProperties.CategoryId;
                            uint network = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.NETWORK];

                            uint total_num_of_volume_levels = total_num_of_vol_steps_voc;
                            bool is_volume_ascending = is_vol_step_ascending_voc;
                            uint vol_level = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.VOC_VOL_STEP];

                            uint voice_class = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.VOCODER_CLASS];
                            uint voice_band_width = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.VOICE_BANDWIDTH];
                            uint vocoder = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.VOCODER];
                            uint BWE = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.BWE];

                            // Direction and PID version come from the module map. Anything other
                            // than TX uses the Rx device's version.
                            if (mid_direction == DIRECTION.TX)
                            {
                                PID_vers = GetPidVers(DataInfo.TxDevProperties.acdbVerInfo, pid);
                                direction = translate_acdb_direction_to_c_db_direction((uint)mid_direction);
                            }
                            else
                            {
                                PID_vers = GetPidVers(DataInfo.RxDevProperties.acdbVerInfo, pid);
                                direction = translate_acdb_direction_to_c_db_direction((uint)mid_direction);
                            }
                            tx_channels = translate_acdb_channels_to_c_db_channel_form(tx_channel);
                            tx_device_category = translate_acdb_device_category_to_c_db_device_category((uint)tx_devCategory);
                            rx_channels = translate_acdb_channels_to_c_db_channel_form(rx_channel);
                            device_category_for_adsp = translate_acdb_device_category_to_c_db_device_category((uint)rx_devCategory);
                            tx_network_id = translate_acdb_network_to_c_db_network(network);
                            sub_module_id = translate_acdb_vol_level_to_c_db_vol_level(vol_level);
                            voice_sample_rate = inferVoiceSampleRate(voice_band_width);

                            if (0x10E12 == pid)
                            {
                                List<short> volume_steps = new List<short>();
                                short current_vol = 0x2000;
                                for (int x = 0; x < total_num_of_volume_levels; x++)
                                {
                                    volume_steps.Add(current_vol);
                                    current_vol = (short)(current_vol * Math.Pow(10, vol_step_interval_voc / 20));
                                }
                                if (is_volume_ascending == true)
                                {
                                    volume_steps.Reverse();
                                }

                                List<byte> fe_volume_info = new List<byte>();

                                if (vol_level < total_num_of_volume_levels)
                                {
                                    fe_volume_info.AddRange(BitConverter.GetBytes(volume_steps[(int)vol_level]));
                                }
                                else
                                {
                                    fe_volume_info.AddRange(BitConverter.GetBytes((short)0x2000));
                                }

                                fe_volume_info.AddRange(BitConverter.GetBytes((short)0x0000));

                                payload = fe_volume_info.ToArray();
                                size = (uint)payload.Length;
                            }
                            else
                            {
                                payload2 = objSystemDefaultDataRepository.get_voc_system_default_data_payload(out size, pid, PID_vers,
                                voice_sample_rate, direction, tx_channels, rx_channels,
                                tx_device_category, device_category_for_adsp, num_of_mics,
                                tx_sample_rate_for_adsp, tx_sample_rate_for_adsp_for_rx,
                                sub_module_id, is_avcs_voc_version, venus_selector,
                                tx_network_id, module_id, afe_top_id);
                                if (size > 0)
                                {
                                    payload = (byte[])payload2;
                                }
                            }
                        }
                        break;

                    // Vocproc table data request from ACDB file 
                    case 24:
                    case 47:
                        {
                            // Tables 24 and 47 add the Tx and Rx AFE sample-rate indices and call
                            // the v2 repository method. That method also receives the raw
                            // VOCODER_CLASS index cast to SYSDEF_VOCODERCLASS_TYPE.
                            AcdbDefaultDataInfo_with_Devpair DataInfo = defltDataInfo as AcdbDefaultDataInfo_with_Devpair;

                            DIRECTION mid_direction = GetMidDirection(module_id);

                            // Other device properties
                            uint tx_sample_rate = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.SAMPLERATE_TX];
                            uint rx_sample_rate = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.SAMPLERATE_RX];
                            uint tx_channel = DataInfo.TxDevProperties.channels;
                            uint rx_channel = DataInfo.RxDevProperties.channels;
                            DeviceCategoryInfo tx_devCategory = DataInfo.TxDevProperties.CategoryId;
                            DeviceCategoryInfo rx_devCategory = DataInfo.RxDevProperties.CategoryId;
                            uint network = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.NETWORK];
                            uint voice_class = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.VOCODER_CLASS];
                            uint voice_band_width = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.VOICE_BANDWIDTH];
                            uint vocoder = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.VOCODER];
                            uint BWE = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.BWE];

                            if (mid_direction == DIRECTION.TX)
                            {
                                PID_vers = GetPidVers(DataInfo.TxDevProperties.acdbVerInfo, pid);
                                direction = translate_acdb_direction_to_c_db_direction((uint)mid_direction);
                            }
                            else
                            {
                                PID_vers = GetPidVers(DataInfo.RxDevProperties.acdbVerInfo, pid);
                                direction = translate_acdb_direction_to_c_db_direction((uint)mid_direction);
                            }
                            tx_channels = translate_acdb_channels_to_c_db_channel_form(tx_channel);
                            tx_device_category = translate_acdb_device_category_to_c_db_device_category((uint)tx_devCategory);
                            tx_sample_rate_for_adsp = translate_acdb_afe_sample_rate_to_c_db_sample_rate(tx_sample_rate);
                            rx_channels = translate_acdb_channels_to_c_db_channel_form(rx_channel);
                            device_category_for_adsp = translate_acdb_device_category_to_c_db_device_category((uint)rx_devCategory);
                            tx_sample_rate_for_adsp_for_rx = translate_acdb_afe_sample_rate_to_c_db_sample_rate(rx_sample_rate);
                            tx_network_id = translate_acdb_network_to_c_db_network(network);
                            voice_sample_rate = inferVoiceSampleRate(voice_band_width);

                            payload2 = objSystemDefaultDataRepository.get_voc_system_default_data_payload_v2(out size, pid, PID_vers,
                                voice_sample_rate, direction, tx_channels, rx_channels,
                                tx_device_category, device_category_for_adsp, num_of_mics,
                                tx_sample_rate_for_adsp, tx_sample_rate_for_adsp_for_rx, (SYSDEF_VOCODERCLASS_TYPE)voice_class,
                                sub_module_id, is_avcs_voc_version, venus_selector,
                                tx_network_id, module_id, afe_top_id);

                            if (size > 0)
                            {
                                payload = (byte[])payload2;
                            }

                        }
                        break;

                    // Vocproc table request from ACDB file 
                    case 25:
                    case 45:
                        {
                            // Tables 25 and 45 need no device pair. Direction comes from the
                            // module map, the voice rate from the bandwidth index and the network
                            // from the NETWORK index. The PID version comes from the first block,
                            // and the device arguments stay at their defaults.
                            AcdbTableDefaultDataInfo DataInfo = defltDataInfo;
                            DIRECTION mid_direction = GetMidDirection(module_id);
                            uint voice_band_width = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.VOICE_BANDWIDTH];
                            uint network_id = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.NETWORK];

                            PID_vers = GetPidVers(pid);

                            // Get system default data
                            direction = translate_acdb_direction_to_c_db_direction((uint)mid_direction);
                            tx_network_id = translate_acdb_network_to_c_db_network(network_id);
                            voice_sample_rate = inferVoiceSampleRate(voice_band_width);

                            payload2 = objSystemDefaultDataRepository.get_voc_system_default_data_payload(out size, pid, PID_vers,
                                voice_sample_rate, direction, tx_channels, rx_channels,
                                tx_device_category, device_category_for_adsp, num_of_mics,
                                tx_sample_rate_for_adsp, tx_sample_rate_for_adsp_for_rx,
                                sub_module_id, is_avcs_voc_version, venus_selector,
                                tx_network_id, module_id, afe_top_id);

                            if (size > 0)
                            {
                                payload = (byte[])payload2;
                            }

                        }
                        break;

                    case 33:
                        {
                            // Table 33 uses the legacy lookup with version 0. The PARAM index read
                            // here is the same value already held in pid.
                            AcdbTableDefaultDataInfo DataInfo = defltDataInfo;
                            uint param_id = DataInfo.IndicesInfo.IndicesList[TABLE_INDEX.PARAM];

                            payload2 = objSystemDefaultDataRepository.get_legacy_system_default_data_payload(
                                out size, param_id, 0);

                            if (size > 0)
                            {
                                payload = (byte[])payload2;
                            }

                        }
                        break;

                    // Any other table ID leaves size at 0, so the request goes straight to the
                    // predefinition fallback.
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                // The error is logged, but execution continues to the size check, so a failed
                // query still gets a chance from the predefinition payloads.
                res.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Got Exception querying SystemDefaultDatabase " +
                        "for parameter " + pid + " version " + PID_vers + " in moduleId " + module_id, e.Message, e.StackTrace);
            }

            if (size > 0)
            {
                res.LogSuccess();
            }
            else
            {
                // If no data found for specific port type, and pid_version, search for predefinition function
                Tuple<uint, uint> pidver = Tuple.Create(pid, PID_vers);
                // The fallback key uses PID_vers as it stood when the switch ended. That is 0 when
                // no version lookup ran, or when the exception came before one.
                if (GetPayloadFromPredefinition(pidver, out payload))
                {
                    res.LogSuccess();
                }
                else
                {
                    res.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Got Exception querying SystemDefaultDatabase " +
                        "for parameter " + pid + " version " + PID_vers + " in moduleId " + module_id);
                }
            }

            long end = Stopwatch.GetTimestamp();
            long elapsed = end - start;
            // The static counter adds up the seconds spent across all instances and both
            // overloads. Elapsed Stopwatch ticks are divided by Stopwatch.Frequency; for example,
            // 5,000 ticks at 10,000,000 Hz adds 0.0005 seconds.
            total_used_seconds_in_Processor += elapsed / (double)Stopwatch.Frequency;
            return res;
        }

        /// <summary>
        /// The overload for requests that are not table-based. TypeID selects AV sync or AFE RTC
        /// data, and the request supplies the PID and its version directly, so PID_vers_map_uint is
        /// not consulted. An unlisted TypeID leaves PID at UInt32.MaxValue and size at 0, which
        /// leads to a fallback lookup of (MaxValue, 0).
        /// </summary>
        public QSMResult GetSystemDefaultData(NoneAcdbTableDefaultDataInfo defltDataInfo, out byte[] payload)
        {
            long start = Stopwatch.GetTimestamp();

            uint PID_vers = 0;
            SYSDEF_DEVICE_CATEGORY device_category = SYSDEF_DEVICE_CATEGORY.SYSDEF_DC_DEFAULTDEVICE;
            SYSDEF_DUAL_MIC_DEVICE_MODE num_of_mics = SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_MODETWO_1;
            SYSDEF_DIRECTION direction = SYSDEF_DIRECTION.SYSDEF_DIRECTION_RX;
            SYSDEF_SAMPLERATE sample_rate = SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE48000;
            SYSDEF_APPTYPE app_type = SYSDEF_APPTYPE.SYSDEF_APPTYPE_DEFAULTPLAYBACK;
            uint channels = 1;
            uint scr_LLFW_en = 1;
            uint module_id = 0xFFFFFFFF;
            uint[] channel_types = new uint[8];

            object payload2 = new object();
            payload = null;

            string infoString = "";
            QSMResult objResult = new QSMResult();
            uint payload_size = 0;
            uint PID = UInt32.MaxValue;
            uint tx_network_id = 0;
            uint payload_vers = 1;

            try
            {
                switch ((NoneTableDefaultDataInfoType)defltDataInfo.TypeID)
                {
                    // Translates direction, device category, sample rate and codec from the
                    // request. channels stays 1, and num_of_mics is passed as is instead of going
                    // through the dual-mic mapping.
                    case NoneTableDefaultDataInfoType.AvSyncData:
                        {
                            AVSyncDefaultDataInfo dataInfoAvSync = defltDataInfo as AVSyncDefaultDataInfo;
                            //Get the pid and pidver
                            PID = dataInfoAvSync.pid;
                            PID_vers = dataInfoAvSync.PID_vers;
                            //Get dev info
                            DeviceCategoryInfo deviceCategoryAvSync = dataInfoAvSync.dev_category;
                            DIRECTION directionAvSync = dataInfoAvSync.mid_direction;
                            uint sampleRateAvSync = dataInfoAvSync.sample_rate;
                            string codecinfoAvSync = dataInfoAvSync.codecnfo;
                            //Translate from ACDB stuff to calibdb
                            direction = translate_acdb_direction_to_c_db_direction((uint)directionAvSync);
                            device_category = translate_acdb_device_category_to_c_db_device_category((uint)deviceCategoryAvSync);
                            sample_rate = translate_acdb_afe_sample_rate_to_c_db_sample_rate(sampleRateAvSync);
                            // An unknown or null codec name throws here, and the catch below logs
                            // it before the fallback runs.
                            SYSDEF_CODEC_TYPE codec = translate_acdb_codec_type_to_c_db_codec_type(codecinfoAvSync);
                            //Do the actual work
                            payload2 = objSystemDefaultDataRepository.get_codec_system_default_data(out payload_size, PID, PID_vers,
                                direction, channels, device_category, num_of_mics,
                                app_type, sample_rate, payload_vers, codec, module_id, tx_network_id, ref channel_types);

                            if (payload_size > 0)
                            {
                                payload = (byte[])payload2;
                            }
                            break;
                        }

                    // Only the PID and the version come from the request. Every other repository
                    // argument keeps its default.
                    case NoneTableDefaultDataInfoType.AfeRtcData:
                        {
                            AFERtcDefaultDataInfo dataInfoAfeRtc = defltDataInfo as AFERtcDefaultDataInfo;
                            //Get the pid and pidver
                            PID = dataInfoAfeRtc.pid;
                            PID_vers = dataInfoAfeRtc.PID_vers;

                            payload2 = objSystemDefaultDataRepository.get_aud_system_default_data_payload(out payload_size, PID, PID_vers,
                                direction, channels, device_category, translate_acdb_device_category_to_c_db_device_dualmic_mode(device_category, module_id),
                                app_type, sample_rate, payload_vers, scr_LLFW_en, module_id, tx_network_id, ref channel_types);

                            if (payload_size > 0)
                            {
                                payload = (byte[])payload2;
                            }

                            break;
                        }
                }
            }
            catch (Exception exp)
            {
                // A request whose type does not match its TypeID gives a null from the `as` cast.
                // Reading its fields then throws NullReferenceException, which ends here.
                objResult.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Missing ACDB AudPorc table indices when querying SystemDefaultData for type " + defltDataInfo.TypeID + ", " + infoString + ", " + exp.Message + exp.StackTrace);
            }

            if (payload_size > 0)
            {
                objResult.LogSuccess();
            }
            else
            {
                // If no data found for specific port type, and pid_version, search for predefinition function
                Tuple<uint, uint> pidver = Tuple.Create(PID, PID_vers);
                if (GetPayloadFromPredefinition(pidver, out payload))
                {
                    objResult.LogSuccess();
                }
                else
                {
                    objResult.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Got Exception querying SystemDefaultDatabase " +
                        "for parameter " + PID + " version " + PID_vers + " in moduleId " + module_id);
                }
            }

            long end = Stopwatch.GetTimestamp();
            long elapsed = end - start;
            total_used_seconds_in_Processor += elapsed / (double)Stopwatch.Frequency;

            return objResult;
        }

        /// <summary>
        /// A direct legacy lookup with no predefinition fallback, no caching and no timing. Success
        /// needs both a non-null object and a positive size. The error message prints the PID as
        /// eight hex digits, so 0x10E12 appears as 0x00010E12.
        /// </summary>
        public QSMResult GetSystemDefaultDataForPID(uint PID, uint pidVers, out byte[] defaultData)
        {
            QSMResult res = new QSMResult();
            defaultData = null;
            uint size = 0;

            object payload2 = objSystemDefaultDataRepository.get_legacy_system_default_data_payload(out size, PID, pidVers);

            if (payload2 != null && size > 0)
            {
                defaultData = (byte[])payload2;
                res.LogSuccess();
            }
            else
            {
                res.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, String.Concat("Not able to find SystemDefaultDatabase for PID: 0x" + PID.ToString("X8") + " version " + pidVers.ToString()));
            }

            return res;
        }

        /// <summary>
        /// Static, so the time total is shared by every manager instance in the process.
        /// </summary>
        private static double total_used_seconds_in_Processor = 0;
        /// <summary>
        /// Channel limit checked by both the IIR and the FIR builders before they build anything.
        /// </summary>
        private static int IIR_TUNING_FILTER_MAX_CHANNELS = 8;

        /// <summary>
        /// Maps the bandwidth codes listed here onto 8, 16, 32 or 48 kHz; for example, 18 gives
        /// 32000. Any other code is passed to DynamicVocoderLib.GetSampleRate, and its answer is
        /// used as is.
        /// </summary>
        private static SYSDEF_VOCPROC_SAMPLERATE inferVoiceSampleRate(uint VoiceBandWidth)
        {
            SYSDEF_VOCPROC_SAMPLERATE voice_sample_rate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE8000;

            switch (VoiceBandWidth)
            {
                case 1:
                case 6:
                case 13:
                case 15:
                case 20:
                    voice_sample_rate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE8000;
                    break;
                case 2:
                case 5:
                case 7:
                case 11:
                case 14:
                case 16:
                case 17:
                case 21:
                case 24:
                    voice_sample_rate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE16000;
                    break;
                case 18:
                case 22:
                    voice_sample_rate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE32000;
                    break;
                case 19:
                case 23:
                    voice_sample_rate = SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_VOCPROC_SAMPLERATE48000;
                    break;
                default:
                    voice_sample_rate = QACTSessionManagerNS.DefinitionManagerNS.DynamicVocoderLib.GetSampleRate(VoiceBandWidth);
                    break;
            }

            return voice_sample_rate;
        }

        /// <summary>
        /// Only empties the predefinition cache. The next request that misses in the repository
        /// raises the event again, and the PID maps are left untouched.
        /// </summary>
        public QSMResult ClearSystemDefaultDataCache()
        {
            predef_pidver2payload_map.Clear();
            QSMResult result = new QSMResult();
            result.LogSuccess();
            return result;
        }

        #region private class functions to convert ACDBDriverInterface types to system default data types

        /// <summary>
        /// Passes the step index through unchanged.
        /// </summary>
        private static uint translate_acdb_vol_level_to_c_db_vol_level(uint acdb_vol_level)
        {
            return acdb_vol_level;
        }

        /// <summary>
        /// A plain cast with no range check, so values that are not enum members pass through
        /// unchanged. The same holds for the voice-rate and app-type casts below.
        /// </summary>
        private static SYSDEF_SAMPLERATE translate_acdb_afe_sample_rate_to_c_db_sample_rate(uint s)
        {
            return (SYSDEF_SAMPLERATE)s;
        }
        private static SYSDEF_VOCPROC_SAMPLERATE translate_acdb_voc_sample_rate_to_c_db_sample_rate(uint s)
        {
            return (SYSDEF_VOCPROC_SAMPLERATE)s;
        }

        /// <summary>
        /// Only 1 maps to RX and only 2 maps to TX; everything else gives DONTCARE. Callers cast
        /// DIRECTION values to uint, so the outcome depends on the numeric values of those members.
        /// </summary>
        private static SYSDEF_DIRECTION translate_acdb_direction_to_c_db_direction(uint d)
        {
            if (d == 1)
            {
                return SYSDEF_DIRECTION.SYSDEF_DIRECTION_RX;
            }
            else if (d == 2)
            {
                return SYSDEF_DIRECTION.SYSDEF_DIRECTION_TX;
            }
            else
            {
                return SYSDEF_DIRECTION.SYSDEF_DIRECTION_DONTCARE;
            }
        }

        private static uint translate_acdb_channels_to_c_db_channel_form(uint c)
        {
            return c;
        }

        /// <summary>
        /// Six category codes are mapped. Any other value, including 0, is treated as HANDSET.
        /// </summary>
        private static SYSDEF_DEVICE_CATEGORY translate_acdb_device_category_to_c_db_device_category(uint c)
        {
            if (c == 1) { return SYSDEF_DEVICE_CATEGORY.SYSDEF_DC_HANDSET; }
            else if (c == 3) { return SYSDEF_DEVICE_CATEGORY.SYSDEF_DC_HEADSET; }
            else if (c == 2) { return SYSDEF_DEVICE_CATEGORY.SYSDEF_DC_SPEAKERPHONE; }
            else if (c == 5) { return SYSDEF_DEVICE_CATEGORY.SYSDEF_DC_VEHICLEKIT; }
            else if (c == 4) { return SYSDEF_DEVICE_CATEGORY.SYSDEF_DC_EARPIECE; }
            else if (c == 6) { return SYSDEF_DEVICE_CATEGORY.SYSDEF_DC_DEFAULTDEVICE; }
            else { return SYSDEF_DEVICE_CATEGORY.SYSDEF_DC_HANDSET; }
        }

        private static uint translate_acdb_network_to_c_db_network(uint network_id)
        {
            return network_id;
        }

        private static SYSDEF_APPTYPE translate_acdb_app_type_to_c_db_app_type(uint a)
        {
            return (SYSDEF_APPTYPE)a;
        }

        /// <summary>
        /// Module 0x10F18 gets its own pair of modes: FOUR for speakerphone and THREE otherwise.
        /// Every other module gets TWO_1 for speakerphone and ONE otherwise.
        /// </summary>
        private static SYSDEF_DUAL_MIC_DEVICE_MODE translate_acdb_device_category_to_c_db_device_dualmic_mode(SYSDEF_DEVICE_CATEGORY c, uint module_id)
        {
            if (module_id == 0x10F18)
            {
                if (c == SYSDEF_DEVICE_CATEGORY.SYSDEF_DC_SPEAKERPHONE) { return SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_MODEFOUR; }
                else { return SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_MODETHREE; }
            }
            if (c == SYSDEF_DEVICE_CATEGORY.SYSDEF_DC_SPEAKERPHONE) { return SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_MODETWO_1; }
            else { return SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_MODEONE; }
        }

        /// <summary>
        /// Matching is exact and case-sensitive. A null string reaches the default branch and
        /// throws, just like an unknown name.
        /// </summary>
        private static SYSDEF_CODEC_TYPE translate_acdb_codec_type_to_c_db_codec_type(string codecInfo)
        {
            switch (codecInfo)
            {
                case "WCD9320":
                    return SYSDEF_CODEC_TYPE.SYSDEF_CODEC_WCD9320;
                case "WCD9310":
                    return SYSDEF_CODEC_TYPE.SYSDEF_CODEC_WCD9310;
                case "WCD9306.1.0":
                    return SYSDEF_CODEC_TYPE.SYSDEF_CODEC_WCD9306_1_0;
                case "WCD9302.1.0":
                    return SYSDEF_CODEC_TYPE.SYSDEF_CODEC_WCD9302_1_0;
                case "MSM8X10.1.0":
                    return SYSDEF_CODEC_TYPE.SYSDEF_CODEC_APQ8X10_1_0;
                case "WCD9330.1.0":
                    return SYSDEF_CODEC_TYPE.SYSDEF_CODEC_WCD9330_1_0;
                case "WCD9335.1.0":
                    return SYSDEF_CODEC_TYPE.SYSDEF_CODEC_WCD9335_1_0;
                case "WCD9340.1.0":
                    return SYSDEF_CODEC_TYPE.SYSDEF_CODEC_WCD9340_1_0;
                case "WCD9326.1.0":
                    return SYSDEF_CODEC_TYPE.SYSDEF_CODEC_WCD9326_1_0;
                case "MSM8X52.1.0":
                    return SYSDEF_CODEC_TYPE.SYSDEF_CODEC_APQ8X52_1_0;
                case "MSM8X09.1.0":
                    return SYSDEF_CODEC_TYPE.SYSDEF_CODEC_APQ8X09_1_0;
                case "SDM660.1.0":
                    return SYSDEF_CODEC_TYPE.SYSDEF_CODEC_SDM660_1_0;
                case "QCC1110.1.0":
                    return SYSDEF_CODEC_TYPE.SYSDEF_CODEC_QCC1110_1_0;
                default: throw new Exception("Unknown codec info: " + codecInfo);
            }
        }
        #endregion

        /// <summary>
        /// Builds the IIR configuration as a hex string and converts it to bytes. Only the three
        /// listed PIDs produce output. The early return guards against indexing past channelTypes
        /// and against more than 8 channels.
        /// </summary>
        private static byte[] GetDefaultData_MCHAN_IIR_data(out uint size, uint param_id, uint channels, uint[] channelTypes)
        {
            if (channels > IIR_TUNING_FILTER_MAX_CHANNELS || channelTypes.Length < channels)
            {
                size = 0;
                return null;
            }

            size = 0;

            System.Text.StringBuilder config = new System.Text.StringBuilder();

            switch (param_id)
            {
                // size 68 is 4 bytes of channel count plus 8 slots of 8 bytes each. Active
                // channels fill the first slots and zeroed slots pad the rest up to 8.
                case 0x1031C: // old version for v1 heaadset
                    {
                        size = 68;
                        // channels.ToString("X8") always gives 8 hex digits, and EndianConvert
                        // reorders them into little-endian byte order. For example, 2 becomes 02
                        // 00 00 00.
                        config.Append(TempUtils.EndianConvert(channels.ToString("X8"), 4)); //4 bytes for num of channels
                        uint i;
                        for (i = 0; i < channels; ++i)
                        {
                            config.Append(TempUtils.EndianConvert(channelTypes[i].ToString("X2"), 1)); // 1 byte for channel type
                            config.Append("00"); //1 byte for number of output channels
                            config.Append("00"); // 1 byte for init type
                            config.Append("00"); // 1 byte for direction
                            config.Append("00000000"); //4 bytes for reored_flag
                        }

                        // Padding continues from where the channel loop stopped, so exactly 8
                        // slots are always written.
                        for (; i < IIR_TUNING_FILTER_MAX_CHANNELS; ++i)
                        {
                            config.Append("00"); // 1 byte for channel type
                            config.Append("00"); //1 byte for number of output channels
                            config.Append("00"); // 1 byte for init type
                            config.Append("00"); // 1 byte for direction
                            config.Append("00000000"); //4 bytes for reored_flag
                        }
                        break;
                    }
                case 0x1031D: // new version for headset v2 iir +popless
                    {
                        size = 68;
                        config.Append(TempUtils.EndianConvert(channels.ToString("X8"), 4)); //4 bytes for num of channels
                        uint i;
                        for (i = 0; i < channels; ++i)
                        {
                            config.Append(TempUtils.EndianConvert(channelTypes[i].ToString("X2"), 1)); // 1 byte for channel type
                            config.Append("00"); //1 byte for number of output channels
                            config.Append("00"); // 1 byte for init type
                            config.Append("00"); // 1 byte for direction
                            // Differs from 0x1031C only in this per-channel flag word. It is
                            // appended without byte reordering, so the bytes appear in the order
                            // written.
                            config.Append("00000008"); //4 bytes for reored_flag
                        }

                        for (; i < IIR_TUNING_FILTER_MAX_CHANNELS; ++i)
                        {
                            config.Append("00"); // 1 byte for channel type
                            config.Append("00"); //1 byte for number of output channels
                            config.Append("00"); // 1 byte for init type
                            config.Append("00"); // 1 byte for direction
                            config.Append("00000000"); //4 bytes for reored_flag
                        }
                        break;
                    }

                case 0x1031E: // new version with popless flag set
                    {
                        // Only active channels are written, at 28 bytes each: 1+1+2+4 bytes of
                        // header and then 20 bytes of coefficient words. Example: 2 channels give
                        // 4 + 56 = 60 bytes.
                        size = 4 + 28 * channels;
                        config.Append(TempUtils.EndianConvert(channels.ToString("X8"), 4)); //4 bytes for num of channels
                        for (uint i = 0; i < channels; ++i)
                        {
                            config.Append(TempUtils.EndianConvert(channelTypes[i].ToString("X2"), 1)); // 1 byte for channel type
                            config.Append("00"); //1 byte for number of output channels
                            config.Append("0100"); // 1 byte for init type
                            config.Append("00000040"); //4 bytes for reored_flag
                            config.Append("00000000"); // Q27 parameter for 1 coeffa
                            config.Append("00000000"); // Q27 parameter for 2 coeffa
                            config.Append("00000000"); // Q27 parameter for 3 coeffa
                            config.Append("00000000"); // Q27 parameter for 1 coeffb
                            config.Append("0200"); // Q27 parameter for 2 coeffb
                            config.Append("0000"); // Q27 parameter for 3 coeffb
                        }
                        break;
                    }
            }

            // An unlisted param_id leaves config empty, giving an empty array and size 0.
            byte[] buffer = TempUtils.ConvertHexStringToBytes(config.ToString());
            return buffer;
        }

        /// <summary>
        /// Builds the FIR configuration with the same 8-channel guard as the IIR builder. Channel
        /// types select bits in a 64-bit mask split across two 32-bit words.
        /// </summary>
        private static byte[] GetDefaultData_MCHAN_FIR_data(out uint size, uint param_id, uint version,
            uint channels,uint[] channelTypes)
        {
            if (channels > IIR_TUNING_FILTER_MAX_CHANNELS || channelTypes.Length < channels)
            {
                size = 0;
                return null;
            }

            size = 0;

            System.Text.StringBuilder config = new System.Text.StringBuilder();
            uint channelMask = 0;
            uint channelMask1 = 0;
            uint numCoeffsPerChMax = 256;
            int channelMaskMidPoint = 32;

            uint i;
            for (i = 0; i < channels; ++i)
            {
                // Types below 32 set bit n of channelMask; types from 32 upward set bit n−32 of
                // channelMask1. Example: types {1, 2, 33} give channelMask 6 and channelMask1 2.
                if (channelTypes[i] >= channelMaskMidPoint) { channelMask1 |= (uint)(1 << ((int)channelTypes[i] - channelMaskMidPoint)); }
                else { channelMask |= (uint)(1 << (int)channelTypes[i]); }
            }

            switch (param_id)
            {
                case 0x10923: //old pid
                    {
                        // Only version 0 writes this header; for any other version nothing is
                        // appended and size stays 0, which sends the caller to the fallback.
                        if (version == 0)
                        {
                            // 20 bytes are five 4-byte little-endian words: version, configuration
                            // count, both masks and the maximum coefficient count (256).
                            size = 20;
                            uint num_channel_configs = 1;
                            config.Append(TempUtils.EndianConvert(version.ToString("X8"), 4));
                            config.Append(TempUtils.EndianConvert(num_channel_configs.ToString("X8"), 4));
                            config.Append(TempUtils.EndianConvert(channelMask.ToString("X8"), 4));
                            config.Append(TempUtils.EndianConvert(channelMask1.ToString("X8"), 4));
                            config.Append(TempUtils.EndianConvert(numCoeffsPerChMax.ToString("X8"), 4));
                        }
                        break;
                    }
                // The header holds version, configuration count, both masks and
                // bytes-per-coefficient as 4-byte words, then the output Q format and coefficient
                // count as 2-byte words, then the 0x7FFFFFFF word. After that come 256 4-byte
                // coefficients. For example, 256 formatted with X4 is "0100", which becomes bytes
                // 00 01.
                case 0x10924: //new pid with geo info based channels
                    {
                        size = 1044;
                        uint num_channel_configs = 1;
                        uint numBytesPerCoeff = 16;
                        ushort outputQFormat = 15;
                        int Q31ImpulseData = 0x7FFFFFFF;
                        config.Append(TempUtils.EndianConvert(version.ToString("X8"), 4));
                        config.Append(TempUtils.EndianConvert(num_channel_configs.ToString("X8"), 4));
                        config.Append(TempUtils.EndianConvert(channelMask.ToString("X8"), 4));
                        config.Append(TempUtils.EndianConvert(channelMask1.ToString("X8"), 4));
                        config.Append(TempUtils.EndianConvert(numBytesPerCoeff.ToString("X8"), 4));
                        config.Append(TempUtils.EndianConvert(outputQFormat.ToString("X4"), 2));
                        config.Append(TempUtils.EndianConvert(numCoeffsPerChMax.ToString("X4"), 2));
                        config.Append(TempUtils.EndianConvert(Q31ImpulseData.ToString("X8"), 4));

                        //Populate FILTER coefficients QDSP filter coeff format is :- 1.0f 0.0f 0.0f 0.0f 0.0f 0.0f 0.0f.... 0.0f(totel 256 coeffs)
                        int QDSPFilterCoeff = 0x7FFF;
                        int QOtherCoeffs = 0;

                        // The first coefficient is 0x7FFF and the other 255 are zero, so the loop
                        // starts at 1.
                        config.Append(TempUtils.EndianConvert(QDSPFilterCoeff.ToString("X8"), 4));
                        for (i = 1; i < numCoeffsPerChMax; i++)
                        {
                            config.Append(TempUtils.EndianConvert(QOtherCoeffs.ToString("X8"), 4));
                        }
                        break;
                    }
            }
            // A 0x10923 request with a non-zero version reaches this line with an empty string and
            // returns an empty array.
            byte[] buffer = TempUtils.ConvertHexStringToBytes(config.ToString());
            return buffer;
        }

        /// <summary>
        /// Payload builders assemble hex text with these helpers and then turn it into bytes.
        /// </summary>
        internal class TempUtils
        {
            /// <summary>
            /// Each pair of hex digits becomes one byte, so "0A0B" gives {0x0A, 0x0B}. An
            /// odd-length string makes the last Substring run past the end and throw.
            /// </summary>
            public static byte[] ConvertHexStringToBytes(string hexStr)
            {
                int num_of_bytes = hexStr.Length / 2;
                byte[] buffer = new byte[num_of_bytes];
                for (int i = 0; i < hexStr.Length; i += 2)
                {
                    buffer[i / 2] = Convert.ToByte(hexStr.Substring(i, 2), 16);
                }
                return buffer;
            }

            /// <summary>
            /// Reverses byte order by taking hex pairs from the last to the first, within the first
            /// byte_size×2 characters. Example: "0000001C" with byte_size 4 gives "1C000000". An
            /// input shorter than byte_size×2 throws IndexOutOfRangeException.
            /// </summary>
            public static string EndianConvert(string input, int byte_size)
            {
                string output = "";
                for (int i = 0; i < byte_size; ++i)
                {
                    output += input[(byte_size - i) * 2 - 2];
                    output += input[(byte_size - i) * 2 - 1];
                }

                return output;
            }
        }
    }
}
