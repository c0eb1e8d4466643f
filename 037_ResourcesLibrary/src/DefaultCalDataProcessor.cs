/*
 * Looks up default calibration data through a system default data repository held in one static
 * field, which whichever public method runs first creates and every later call reuses.
 * GetAvSyncDelayDefaultData turns display strings for device category, direction, sampling rate
 * and codec into repository enum values and reads back a single 32-bit integer, falling back to 0.
 * GetAFERTCDefaultData queries by module ID and parameter ID with every other filter left at its
 * NA value and returns the raw bytes or null. GetDefaultDataForOnePID uses the legacy payload
 * query with a version built from a four-character string and returns the bytes or null.
 */
using System;
using System.Linq;
using System.Reflection;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ResourcesLibrary
{
    public static class DefaultCalDataProcessor
    {
        /// <summary>
        /// Shared by all three methods. Each one creates it if it is still null, so callers need no
        /// setup call before their first lookup.
        /// </summary>
        static SystemDefaultDataUtilityInterOp.ISystemDefaultDataRepository objSystemDefaultDataRepository;
        /// <summary>
        /// Get AVSyncDelay Default Data.
        /// </summary>
        /// <param name="paramID"> </param>
        /// <param name="devCategory">Device Category</param>
        /// <param name="afeSamplingRate">AFE Sampling Rate</param>
        /// <param name="direction">TX/RX</param>
        /// <param name="codecInfo">Codec Info</param>
        /// <returns>Return Default Data if avaliable, Return 0 if unable to find</returns>
        // Sysdef Data Retrieval Logic for AV Sync Delay Parameters

        public static int GetAvSyncDelayDefaultData(string paramID,
                                                    string devCategory,
                                                    string afeSamplingRate,
                                                    string direction,
                                                    string codecInfo)
        {
            // The same lazy-creation guard opens each public method, so any of them can be the
            // first call made.
            if (objSystemDefaultDataRepository == null)
            {
                objSystemDefaultDataRepository = new SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass();
            }

            // Stays 0 unless the repository reports exactly four bytes, so a caller sees 0 both
            // for a stored zero and for a missing or differently sized entry.
            int defaultData = 0;

            // Device Category - Retrieval
            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY tmpDeviceCategory = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_NA;
            
            // Matching is exact and case-sensitive. An unlisted or null category leaves the value
            // at NA rather than failing. "General" maps to the ANY category, not to NA.
            switch(devCategory)
            {
                case "Bluetooth":
                    tmpDeviceCategory = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_BTSCO;
                    break;
                case "Handset":
                    tmpDeviceCategory = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_RCV;
                    break;
                case "Headset":
                    tmpDeviceCategory = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HS;
                    break;
                case "Hdmi":
                    tmpDeviceCategory = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_HDMI_RX;
                    break;
                case "Speaker":
                    tmpDeviceCategory = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_SPKR;
                    break;
                case "General":
                    tmpDeviceCategory = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_ANY;
                    break;
            }

            // Direction - Retrieval
            SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION tmpDirection = SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_NA;

            // Unlike the category and codec switches, direction is compared ignoring case under
            // the current culture, so "tx" and "Tx" both select TX. Any other text, including
            // null, leaves NA.
            if (String.Equals("TX", direction, StringComparison.CurrentCultureIgnoreCase))
            {
                tmpDirection = SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_TX;
            }
            else if (String.Equals("RX", direction, StringComparison.CurrentCultureIgnoreCase))
            {
                tmpDirection = SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_RX;
            }


            // Cal Sampling Rate 
            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE tmpSamplingRate = (SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE)ConverterUtils.ConvertIDStrToUInt32(afeSamplingRate);


            // Codec Type - Retrieval
            SystemDefaultDataUtilityInterOp.SYSDEF_CODEC_TYPE tmpCodecType = SystemDefaultDataUtilityInterOp.SYSDEF_CODEC_TYPE.SYSDEF_CODEC_TYPE_NA;

            // Exact, case-sensitive match on the codec string; unlisted strings keep the NA codec
            // type. "SDM660.1.0" is mapped to the 8998 codec enum value.
            switch(codecInfo)
            {
                case "WCD9320":
                    tmpCodecType = SystemDefaultDataUtilityInterOp.SYSDEF_CODEC_TYPE.SYSDEF_CODEC_TYPE_9320;
                    break;

                case "WCD9310":
                    tmpCodecType = SystemDefaultDataUtilityInterOp.SYSDEF_CODEC_TYPE.SYSDEF_CODEC_TYPE_9310;
                    break;

                case "WCD9306.1.0":
                    tmpCodecType = SystemDefaultDataUtilityInterOp.SYSDEF_CODEC_TYPE.SYSDEF_CODEC_TYPE_9306_1_0;
                    break;
                    
                case "WCD9302.1.0":
                    tmpCodecType = SystemDefaultDataUtilityInterOp.SYSDEF_CODEC_TYPE.SYSDEF_CODEC_TYPE_9302_1_0;
                    break;

                case "MSM8X10.1.0":
                    tmpCodecType = SystemDefaultDataUtilityInterOp.SYSDEF_CODEC_TYPE.SYSDEF_CODEC_TYPE_MSM8X10_1_0;
                    break;

                case "WCD9330.1.0":
                    tmpCodecType = SystemDefaultDataUtilityInterOp.SYSDEF_CODEC_TYPE.SYSDEF_CODEC_TYPE_9330_1_0;
                    break;

                case "MSM8X09.1.0":
                    tmpCodecType = SystemDefaultDataUtilityInterOp.SYSDEF_CODEC_TYPE.SYSDEF_CODEC_TYPE_MSM8X09_1_0;
                    break;

                case "WCD9340.1.0":
                    tmpCodecType = SystemDefaultDataUtilityInterOp.SYSDEF_CODEC_TYPE.SYSDEF_CODEC_TYPE_9340_1_0;
                    break;

                case "WCD9335.1.0":
                    tmpCodecType = SystemDefaultDataUtilityInterOp.SYSDEF_CODEC_TYPE.SYSDEF_CODEC_TYPE_9335_1_0;
                    break;

                case "WCD9326.1.0":
                    tmpCodecType = SystemDefaultDataUtilityInterOp.SYSDEF_CODEC_TYPE.SYSDEF_CODEC_TYPE_9326_1_0;
                    break;
                case "SDM660.1.0":
                    tmpCodecType = SystemDefaultDataUtilityInterOp.SYSDEF_CODEC_TYPE.SYSDEF_CODEC_TYPE_8998_1_0;
                    break;
                case "QCC1110.1.0":
                    tmpCodecType = SystemDefaultDataUtilityInterOp.SYSDEF_CODEC_TYPE.SYSDEF_CODEC_TYPE_QCC1110_1_0;
                    break;
            }
            
            // param ID
            uint tmppID = ConverterUtils.ConvertIDStrToUInt32(paramID);
            // Eight zeroed version slots are passed by ref, so the repository may write into them;
            // their values are not read afterwards.
            uint[] pRequestedVersions = new uint[8] {0,0,0,0,0,0,0,0};
            
            uint SizeOfReturndData = 0;
            object obj = new object();
            // Every argument not derived from the inputs is fixed: zeros, dual-mic mode ALL and
            // app type DEFAULT. The returned object is cast to a byte array only after the size
            // check below passes.
            obj = objSystemDefaultDataRepository.get_codec_system_default_data(out SizeOfReturndData,
                                                                                tmppID,
                                                                                0,
                                                                                tmpDirection,
                                                                                0,
                                                                                tmpDeviceCategory,
                                                                                SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_MODE_ALL,
                                                                                SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE.SYSDEF_APPTYPE_DEFAULT,
                                                                                tmpSamplingRate,
                                                                                0,
                                                                                tmpCodecType,
                                                                                0,
                                                                                0,
                                                                                ref pRequestedVersions);

            // Only a four-byte result is decoded. BitConverter reads it in host byte order, so on
            // a little-endian machine the bytes 10 00 00 00 give 16. Any other size, including 0,
            // leaves defaultData at 0.
            if (4 == SizeOfReturndData)
            {
                byte[] paramData = (Byte[])obj;
                defaultData = BitConverter.ToInt32(paramData, 0);
            }

            return defaultData;
        }


        /// <summary>
        /// Interface for CF to call, to get SYSDEF value of AFE PARAM ID RTC
        /// The AFE PARAM in RTC format are differ from its sysdef param format.
        /// Params latency and custom topology introduction id are special cases.
        /// </summary>
        /// <param name="mID">Module ID the parameter pid blonging to</param>
        /// <param name="paramID">The parameter id to get sysdef value</param>
        /// <returns>The sysdef value for RTC parameter</returns>
        public static byte[] GetAFERTCDefaultData(uint mID, uint paramID)
        {
            if (objSystemDefaultDataRepository == null)
            {
                objSystemDefaultDataRepository = new SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass();
            }

            // All four filters are NA here, so the lookup is keyed only by paramID and mID.
            SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY tmpDeviceCategory = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_DEVICE_CATEGORY_NA;
            SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION tmpDirection = SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_DIRECTION_NA;
            SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE tmpSamplingRate = SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_NA;
            SystemDefaultDataUtilityInterOp.SYSDEF_CODEC_TYPE tmpCodecType = SystemDefaultDataUtilityInterOp.SYSDEF_CODEC_TYPE.SYSDEF_CODEC_TYPE_NA;
            
            // param ID
            uint[] pRequestedVersions = new uint[8] { 0, 0, 0, 0, 0, 0, 0, 0 };

            uint SizeOfReturndData = 0;
            object obj = new object();
            // mID goes into the slot that the AV sync lookup fills with 0. paramID is passed
            // unconverted because it is already numeric.
            obj = objSystemDefaultDataRepository.get_codec_system_default_data(out SizeOfReturndData,
                                                                                paramID,
                                                                                0,
                                                                                tmpDirection,
                                                                                0,
                                                                                tmpDeviceCategory,
                                                                                SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_DUAL_MIC_DEVICE_MODE_ALL,
                                                                                SystemDefaultDataUtilityInterOp.SYSDEF_APPTYPE.SYSDEF_APPTYPE_DEFAULT,
                                                                                tmpSamplingRate,
                                                                                0,
                                                                                tmpCodecType,
                                                                                mID,
                                                                                0,
                                                                                ref pRequestedVersions);

            // Any non-zero size returns the array as it is. A size of 0 gives null, so callers
            // must test for null rather than for an empty array.
            if (SizeOfReturndData > 0)
            {
                byte[] paramData = (Byte[])obj;
                return paramData;
            }

            return null;
        }

        public static byte[] GetDefaultDataForOnePID(string PID, string pidVersion)
        {
            if (objSystemDefaultDataRepository == null)
            {
                objSystemDefaultDataRepository = new SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass();
            }

            byte[] paramData = null;

            // The PID string is converted by the same helper that GetAvSyncDelayDefaultData uses
            // for its paramID.
            uint paramId = ConverterUtils.ConvertIDStrToUInt32(PID);

            // 0xFFFF is the version used whenever pidVersion cannot be read.
            uint paramVersion = 0xFFFF;
            try
            {
                // The first two and last two characters swap places before a decimal parse: "0100"
                // becomes "0001" and gives 1, and "0203" becomes "0302" and gives 302. Characters
                // after the fourth are ignored. A null string, fewer than four characters or any
                // non-digit, such as "0A00", throws and is caught below.
                paramVersion = uint.Parse((pidVersion).Substring(2, 2) + (pidVersion).Substring(0, 2));
            }
            catch (Exception)
            {
                paramVersion = 0xFFFF;
            }
            
            uint SizeOfReturndData = 0;
            object obj = new object();
            // The legacy payload query takes only the ID and version, not the device, direction or
            // codec filters used above.
            obj = objSystemDefaultDataRepository.get_legacy_system_default_data_payload(out SizeOfReturndData, paramId, paramVersion);

            // paramData stays null when nothing is returned.
            if (SizeOfReturndData > 0)
            {
                paramData = (Byte[])obj;
            }

            return paramData;
        }
    }
}
