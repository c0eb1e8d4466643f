using System;

namespace obviro.mm.avt.QACT.ConnectionPlugins.WHS_ConnectionPlugin
{
    /// <summary>
    /// Command constants. IDs should match with the IDs found in ACPH documentation.<br/>
    /// Constants file also holds commonly used Error Codes.
    /// </summary>
    internal class Constants
    {

        internal const string LOGCONTROLID = "QACTLOGCONTROL";
        internal const string ADIERTC_LOG_TAG = "ADIERTC";

        /// <summary>
        /// The service IDs below are kept as hex strings, not numbers.
        /// </summary>
        internal const uint DOMAIN_ID_DSP = 4;	//! Denotes the domain ID for adsp. Must match with UCM xml.

        internal const string SERVICE_ID_ADSP_VSM = "0x00000005"; //! Denotes the service ID for adsp voice stream. Must match with UCM xml.
        internal const string SERVICE_ID_ADSP_VPM = "0x00000006"; //! Denotes the service ID for adsp voice processing. Must match with UCM xml.
        internal const string SERVICE_ID_ADSP_ASM = "0x00000007"; //! Denotes the service ID for adsp audio stream manager. Must match with UCM xml.
        internal const string SERVICE_ID_ADSP_ADM = "0x00000008"; //! Denotes the service ID for adsp audio devive manager. Must match with UCM xml.

        // Common result code from Headset mimic
        /// <summary>
        /// Successful execution without warnings
        /// </summary>
        internal const Int32 AR_SUCCESS = 0;
        /// <summary>
        /// Unspecified error is encountered
        /// </summary>
        internal const Int32 AR_FAILURE = -1;

        /// <summary>
        /// Command ran into partial(non-fatal) error
        /// </summary>
        internal const Int32 AR_PARTIAL_SUCCESS = -2;

        /// <summary>
        /// The command was aborted because the command received was not 
        /// enabled on the target. The command returns this error when the 
        /// target returning this error was, for example, built with the ADSP 
        /// functionality enabled (in place of APP) and ADSP was trying to 
        /// get the diag-based commands.
        /// </summary>
        internal const Int32 AR_MODULE_DISABLED = 20;

        /// <summary>
        /// File path to playback or record is either invalid/inaccessible
        /// </summary>
        internal const Int32 AR_INVALID_FILE_PATH = 21;

        /// <summary>
        /// Requested record duration is Invalid - may be negative value 
        /// </summary>
        internal const Int32 AR_INVALID_REC_DURATION = 22;

        /// <summary>
        /// No active recording or palyback session was found on HS
        /// </summary>
        internal const Int32 AR_NO_ACTIVE_SESSION_FOUND = 23;

        /// <summary>
        /// Active playback/record session is already found
        /// </summary>
        internal const Int32 AR_ACTIVE_SESSION_FOUND = 24;

        /// <summary>
        /// CMD ID TBD <br/>
        /// Returned when requested command ID is valid, but is not valid for the
        /// type (GET/SET/SUBSCRIBE/UNSUBSCRIBE) of command. <br/>
        /// Added -- for AR108077
        /// </summary>
        internal const Int32 INVALID_COMMAND = 2;

        /// <summary>
        /// CMD ID TBD <br/>
        /// Returned when requested command ID is invalid for the type (GET, SET, SUBSCRIBE, or 
        /// UNSUBSCRIBE) of command.<br/>
        /// Added -- for AR107891
        /// </summary>
        internal const Int32 CMD_TYPE_NOT_MATCH = 25;

        /// <summary>
        /// CMD ID TBD 
        /// Returned when command paloyad data id does not match.<br/>
        /// Added -- for AR107891
        /// </summary>
        internal const Int32 CMD_ID_NOT_MATCH = 26;

    }
}
