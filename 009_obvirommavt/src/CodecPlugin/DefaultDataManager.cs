/*
 * Supplies system default calibration bytes for the codec common and codec volume tables by
 * querying a repository object from the SystemDefaultDataUtilityInterOp library. GetDefaultCalData
 * first condenses the device definition into one record keyed by device ID. That record holds a
 * category code, a microphone mode code and a direction derived from the device's category, name
 * and direction, plus the device's topology IDs. For a codec table, the device's gateway topology
 * ID is then passed to the repository together with the parameter ID, PID version and gain step.
 * The repository is created on first use and kept in a static field shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SystemDefaultDataUtilityInterOp;

namespace obviro.mm.avt.CodecPlugin
{
    ///
    /// A class with utility functions related to default data
    ///
    public static class DefaultDataManager
    {
        // information about dev ids that affects default data
        class dev_info_that_affects_system_default_data
        {
            public uint channels;
            /// <summary>
            /// Holds category code 2 until GetSysDefSingleDeviceInfo overwrites it.
            /// </summary>
            public SYSDEF_DEVICE_CATEGORY device_category = (SYSDEF_DEVICE_CATEGORY)2;
            /// <summary>
            /// Replaced by the device definition's AppTypeToTopIdMap reference, so this new
            /// dictionary is discarded.
            /// </summary>
            public Dictionary<uint, uint> aud_copp_top_id_per_apptype = new Dictionary<uint, uint>();
            public uint voc_copp_top_id;
            public uint gateway_top_id;
            public SYSDEF_DUAL_MIC_DEVICE_MODE dual_mic_dev_mode;
            public SYSDEF_DIRECTION direction;
            /// <summary>
            /// Replaced as-is by the device definition's ChannelTypes array.
            /// </summary>
            public uint[] channelTypes = new uint[8];
        }

        // table id
        public const uint TBL_ID_CODECVOLUME_INT            =  27;
        /// <summary>
        /// Table IDs 26 and 27 are the only ones GetDefaultCalData answers for.
        /// </summary>
        public const uint TBL_ID_CODECCOMMON_INT            =  26;

        // system default data repository
        private static ISystemDefaultDataRepository objSystemDefaultDataRepository;

        /// <summary>
        /// Returns null for any other table ID, or when the repository reports status zero. For the
        /// two codec tables, indexTypeToValueMap must hold PARAM and DEVICE, and the volume table
        /// also needs CDSP_GAIN_STEP.
        /// </summary>
        public static byte[] GetDefaultCalData(uint tableID, Dictionary<TABLE_INDEX, uint> indexTypeToValueMap, uint pidversion, obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions.DeviceDefinition deviceDefintion)
        {
            // Created on the first call only; every later call reuses the same repository.
            if (objSystemDefaultDataRepository == null)
            {
                objSystemDefaultDataRepository = new SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass();
            }

            // Built on every call, and before the table check, so a device with an unsupported
            // direction throws even for a table that would return null. For a non-null device the
            // dictionary holds exactly one entry.
            Dictionary<uint, dev_info_that_affects_system_default_data> SystemDefaultDevInfoDic = GetSysDefSingleDeviceInfo(deviceDefintion);

            byte[] calibrationData = null;
            // Other table IDs fall through to default and return null without touching the
            // repository.
            switch (tableID)
            {
                case TBL_ID_CODECCOMMON_INT:
                case TBL_ID_CODECVOLUME_INT:
                    calibrationData = GetSingleDefaultData_CodecPP(tableID, indexTypeToValueMap, pidversion, SystemDefaultDevInfoDic);
                    break;
                default:
                    break;
            }
            return calibrationData;
        }

        // reads device information file to gather all device related information that are used
        // to get system defined calibration data
        private static Dictionary<uint, dev_info_that_affects_system_default_data> GetSysDefSingleDeviceInfo(obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions.DeviceDefinition deviceDefinition)
        {
            // A null device gives a null result rather than an empty dictionary.
            if (deviceDefinition == null)
            {
                return null;
            }

            Dictionary<uint, dev_info_that_affects_system_default_data> device_infos = new Dictionary<uint, dev_info_that_affects_system_default_data>();

            string dev_name = deviceDefinition.DeviceName;
            uint   dev_id_int = deviceDefinition.DeviceID;
            string dev_id_str = obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(deviceDefinition.DeviceID);
            obviro.mm.avt.CP_Framework.Utilities.DEVICE_CATEGORY_INFO device_category = deviceDefinition.DeviceCategory;
            
            // uint.MaxValue marks values not yet derived. Each of these is assigned below before
            // it is used, unless an exception is thrown first.
            uint   channel_configuration = uint.MaxValue;
            uint   system_device_category = uint.MaxValue;
            Dictionary<uint, uint> aud_copp_top_id_per_apptype = new Dictionary<uint, uint>();
            uint   vco_copp_top_id = uint.MaxValue;
            uint   gateway_top_id = 0;
            uint   system_dual_mic_dev_mode = uint.MaxValue; 
            uint   direction = uint.MaxValue;

            ///////////////////////////////////////////////////////
            // derived info (beginning)

            if (device_category == obviro.mm.avt.CP_Framework.Utilities.DEVICE_CATEGORY_INFO.Bluetooth)
            {
                // Category codes: Bluetooth 5, Handset 1, Headset 2, Hdmi 7, Speaker 3, anything
                // else 0. Names containing TTY, VCO or HCO are then overridden to 4.
                system_device_category = 5;
                // String.Contains is case-sensitive, so a lower-case "broadside" does not match.
                if (dev_name.Contains("BROADSIDE"))
                {
                    system_dual_mic_dev_mode = 3; // DUAL_MIC_PDM_AUDIO_DIFFERENTIAL
                }
                else
                {
                    system_dual_mic_dev_mode = 1; // SINGLE_MIC
                }
            }
            else if (device_category == obviro.mm.avt.CP_Framework.Utilities.DEVICE_CATEGORY_INFO.Handset)
            {
                system_device_category = 1;
                if (dev_name.Contains("BROADSIDE"))
                {
                    system_dual_mic_dev_mode = 3;
                }
                else
                {
                    system_dual_mic_dev_mode = 1;
                }
            }
            else if (device_category == obviro.mm.avt.CP_Framework.Utilities.DEVICE_CATEGORY_INFO.Headset)
            {
                system_device_category = 2;
                if (dev_name.Contains("BROADSIDE"))
                {
                    system_dual_mic_dev_mode = 3;
                }
                else
                {
                    system_dual_mic_dev_mode = 1;
                }
            }
            else if (device_category == obviro.mm.avt.CP_Framework.Utilities.DEVICE_CATEGORY_INFO.Hdmi)
            {
                system_device_category = 7;
                if (dev_name.Contains("BROADSIDE"))
                {
                    system_dual_mic_dev_mode = 3;
                }
                else
                {
                    system_dual_mic_dev_mode = 1;
                }
            }
            else if (device_category == obviro.mm.avt.CP_Framework.Utilities.DEVICE_CATEGORY_INFO.Speaker)
            {
                // Speaker is the only category with its own mode codes: 4 for BROADSIDE names and
                // 2 otherwise. The other named categories use 3 and 1.
                system_device_category = 3;
                if (dev_name.Contains("BROADSIDE"))
                {
                    system_dual_mic_dev_mode = 4; // DUAL_MIC_PDM_PDM_DIFFERENTIAL
                }
                else
                {
                    system_dual_mic_dev_mode = 2; // SINGLE_MIC_SPEAKER_PHONE
                }
            }
            else
            {
                // An unknown category ignores the device name and always gets mode 1.
                system_device_category = 0;
                system_dual_mic_dev_mode = 1;
            } 

            // Tty overrides device category
            if (   (dev_name.Contains("TTY")) 
                || (dev_name.Contains("VCO"))
                || (dev_name.Contains("HCO"))
                )
            {
                // This runs after the category branches, so a name such as "HANDSET_TTY" ends with
                // category 4 while its microphone mode stays as derived above.
                system_device_category = 4;
            }

            // derived info (ending)
            ///////////////////////////////////////////////////////

            // channel
            channel_configuration = deviceDefinition.ChannelConfig; // channel_configuration is experimental - change with caution

            // Test device direction
            uint avt_direction    = deviceDefinition.Direction;
            // Only direction values 1 and 2 are accepted, and they pass through unchanged. A value
            // such as 0 or 3 throws, with the device ID string in the message.
            if (2 == avt_direction)
            {
                direction = 2;
            }
            else if (1 == avt_direction)
            {
                direction = 1;
            }
            else
            {
                throw new System.Exception("cannot determin direction for DevID: " + dev_id_str);
            }

            // derieve audio_copp_top_id_per_popp from device
            aud_copp_top_id_per_apptype = (deviceDefinition.AppTypeToTopIdMap);

            // derieve voice_copp_top_id from device
            vco_copp_top_id = deviceDefinition.VoiceTopologyId;

            // derieve gateway_top_id from device
            gateway_top_id = deviceDefinition.TopID;

            // The numeric codes derived above become the interop enum values by direct cast.
            dev_info_that_affects_system_default_data dev_info = new dev_info_that_affects_system_default_data();
            dev_info.channels                  = channel_configuration;
            dev_info.device_category           = (SYSDEF_DEVICE_CATEGORY)system_device_category;
            dev_info.aud_copp_top_id_per_apptype = aud_copp_top_id_per_apptype;
            dev_info.voc_copp_top_id           = vco_copp_top_id;
            dev_info.gateway_top_id            = gateway_top_id;
            dev_info.dual_mic_dev_mode         = (SYSDEF_DUAL_MIC_DEVICE_MODE)system_dual_mic_dev_mode;
            dev_info.direction                 = (SYSDEF_DIRECTION)direction;
            dev_info.channelTypes              = deviceDefinition.ChannelTypes;

            device_infos.Add(dev_id_int, dev_info);

            return device_infos;
        }

        // returns system default value for CodecPP data (CodecCommon/CodecVolume)
        private static byte[] GetSingleDefaultData_CodecPP(uint tblID, Dictionary<TABLE_INDEX, uint> indexTypeToValueMap, uint pidversion, Dictionary<uint, dev_info_that_affects_system_default_data> sysdef_dev_info_dic)
        {
            byte[] sysdefData = null;

            // The map must contain PARAM; the Dictionary indexer throws KeyNotFoundException
            // otherwise.
            uint param_idx_value_int = indexTypeToValueMap[TABLE_INDEX.PARAM];
            string param_idx_value_str = obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(param_idx_value_int);

            // get gateway_top_id
            uint prev_dev_id = 0;
            uint gateway_top_id = 0;
            // prev_dev_id is a local set to 0 just above, so the lookup is skipped only when the
            // DEVICE value is 0, which leaves gateway_top_id at 0. Any other device ID must be a
            // key in the dictionary, or an exception is thrown.
            if (prev_dev_id != indexTypeToValueMap[TABLE_INDEX.DEVICE])
            {
                prev_dev_id = indexTypeToValueMap[TABLE_INDEX.DEVICE];
                dev_info_that_affects_system_default_data dev_info = null;
                if (sysdef_dev_info_dic.TryGetValue(prev_dev_id, out dev_info))
                {
                    gateway_top_id = dev_info.gateway_top_id;
                }
                else 
                {
                    string strDev = obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(prev_dev_id);
                    throw new System.Exception("Dev ID does not exist: " + strDev);
                }
            }

            // get system default calibration data
            uint status = 0;
            int gainstep = 0;
            if (tblID  == TBL_ID_CODECVOLUME_INT)
            {
                // The gain step is read only for the volume table; the common table passes 0.
                gainstep = (int)indexTypeToValueMap[TABLE_INDEX.CDSP_GAIN_STEP];
            }
            
            Object objbyteseq = new Object();
            objbyteseq = objSystemDefaultDataRepository.get_acdb_system_default_CodecPP_data(out status, param_idx_value_int, pidversion, gateway_top_id, gainstep);
            // A status above zero is taken as success, and the returned object is cast to byte[].
            // A status of zero gives null.
            if (status > 0)
            {
                sysdefData = (byte[])objbyteseq;
                return sysdefData;
            }

            // Pretend as if not supported, and let caller deal with it and act accordingly 
            return null; 
        }
    }
}
