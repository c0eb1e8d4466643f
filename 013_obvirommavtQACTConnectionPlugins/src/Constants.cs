/*
 * Shared constants: log tags passed to the logger, a domain ID, service ID strings, a set of
 * result codes, and the INVALID_COMMAND code that CMDGetADIERTCVersion compares against
 * ResultCode.
 */
namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
	internal class Constants
	{
		internal const string LOGCONTROLID = "QACTLOGCONTROL";
		/// <summary>
		/// The register, version and codec-info commands use this tag for their log messages.
		/// </summary>
		internal const string ADIERTC_LOG_TAG = "ADIERTC";

		//DSP Domain ID
		internal const uint DOMAIN_ID_DSP = 4;

		//Service ID strings
		internal const string SERVICE_ID_ADSP_VSM = "0x00000005";
		internal const string SERVICE_ID_ADSP_VPM = "0x00000006";
		internal const string SERVICE_ID_ADSP_ASM = "0x00000007";
		internal const string SERVICE_ID_ADSP_ADM = "0x00000008";

		/// <summary>
		/// Result codes: 0 for success, negative values for failure kinds, and positive values from
		/// 20 up for specific conditions.
		/// </summary>
		internal const int AR_SUCCESS = 0;
		internal const int AR_FAILURE = -1;
		internal const int AR_PARTIAL_SUCCESS = -2;
		internal const int AR_MODULE_DISABLED = 20;
		internal const int AR_INVALID_FILE_PATH = 21;
		internal const int AR_INVALID_REC_DURATION = 22;
		internal const int AR_NO_ACTIVE_SESSION_FOUND = 23;
		internal const int AR_ACTIVE_SESSION_FOUND = 24;

		internal const int INVALID_COMMAND = 2;
	}
}
