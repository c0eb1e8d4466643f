using System;
using System.Linq;

namespace obviro.mm.avt.QACT.Controller
{
    /// <summary>
    /// Encapsulates the event arguments used to connect to a phone
    /// </summary>
    public class ConnectToPhoneParams
    {
        /// <summary>
        /// Phone name
        /// </summary>
        public string PhoneName { get; set; }

        /// <summary>
        /// Left at its default until a result is assigned after construction.
        /// </summary>
        public QACTRESULT ConnectionResult { get; set; }

        internal ConnectToPhoneParams(string strPhoneName)
        {
            this.PhoneName = strPhoneName;
        }
    }

    /// <summary>
    /// Encapsulates event arguments pertaining to connecting to a workspace file
    /// </summary>
    public class WorkspaceFileParams
    {
        /// <summary>
        /// File Path
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// File Open Result
        /// </summary>
        public QACTRESULT FileOpenResult { get; set; }

    }

    public class ConnectedTargetInfo
    {
        /// <summary>
        /// Number of phones connected to this instance of QACT
        /// </summary>
        public int NumConnectedPhones { get; private set; }

        /// <summary>
        /// phones list. Each item in the array is a string of the format 'XXXXX (port)'
        /// </summary>
        public string[] PhonesInfo { get; private set; }

        /// <summary>
        /// The phone strings are copied in the dictionary's enumeration order, so an index returned
        /// by the lookups refers to this array, not to a dictionary key.
        /// </summary>
        public ConnectedTargetInfo(System.Collections.Generic.Dictionary<int, string> PhonesList)
        {
            PhonesInfo = PhonesList.Values.ToArray();
            NumConnectedPhones = PhonesInfo.Length;
        }

        /// <summary>
        /// Name and port lookups share the same whole-part match, so a name can match a port part
        /// and the reverse.
        /// </summary>
        public int GetPhoneIndexByName(string strPhoneName)
        {
            return FindPhoneContainingString(strPhoneName);
        }

        public int GetPhoneIndexByPort(string strPortName)
        {
            return FindPhoneContainingString(strPortName);
        }

        /// <summary>
        /// Each entry is split on spaces and a part must match the whole search text, ignoring
        /// case. For "XXXXX (port)" the port part keeps its parentheses, so the search must include
        /// them. Returns the first match, or -1 when nothing matches or there are no phones.
        /// </summary>
        private int FindPhoneContainingString(string strPhoneNamePart)
        {
            int iPhoneIndex = -1;

            foreach (string strTemp in PhonesInfo)
            {
                // The index is advanced before any part is compared, so the first entry gives 0.
                ++iPhoneIndex;
                string[] strParts = strTemp.Split(' ');
                foreach (string strTempPart in strParts)
                {
                    if (strTempPart.Equals(strPhoneNamePart, StringComparison.OrdinalIgnoreCase))
                    {
                        return iPhoneIndex;
                    }
                }
            }

            //Not found if the function has reached this far
            return -1;
        }
    }

    public class RegisterData
    {

        public uint RegisterAddress { get; set; }

        public uint RegisterMask { get; set; }

        public int RegisterValue { get; set; }

    }
    public class RegisterDataV2 : RegisterData
    {
        public uint CodecHandle { get; set; }

    }
    public class ADIECodecInfoV2
    {
        public uint CodecId { get; internal set; }

        public uint CodecMajorRevision { get; internal set; }

        public uint CodecMinorRevision { get; internal set; }

        public string CodecName { get; internal set; }

        public uint CodecHandle { get; internal set; }
    }

    public class ConnectionProgressEventArgs : EventArgs
    {
        internal ConnectionProgressEventArgs(string progressMsg)
        {
            ProgressMessage = progressMsg;
        }

        public string ProgressMessage { get; private set; }
    }

    public class ConnectionCompleteEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the same params object, so later changes to it show through this event.
        /// </summary>
        internal ConnectionCompleteEventArgs(ConnectToPhoneParams status)
        {
            ConnectionStatus = status;
        }

        public ConnectToPhoneParams ConnectionStatus { get; private set; }
    }

    /// <summary>
    /// Encapulates event arguments used to request workspace file verification or selection
    /// </summary>
    public class ConnectionRequestWorkspaceFileArgs : EventArgs
    {
        /// <summary>
        /// Handlers can set FilePath and FileOpenResult on the shared params to report back.
        /// </summary>
        internal ConnectionRequestWorkspaceFileArgs(WorkspaceFileParams wspFileParams)
        {
            FileParams = wspFileParams;
        }

        public WorkspaceFileParams FileParams { get; private set; }
    }
}
