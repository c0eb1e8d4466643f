using System;

namespace obviro.mm.avt.OBPM.Controller
{
    // Interface for Online related APIs.
    public interface IOnlineController : IBaseController, ISessionInfo, IFileAccess, IDataViewAccess, ITargetConnect, IDataAccess, IKymeraCommands, IRealTimeMonitoring
    {
        /// <summary>
        /// Raised during connection with progress, then once on completion.
        /// </summary>
        event EventHandler<ConnectionProgressEventArgs> OnOnlineConnectionProgressChanged;///Connection progress is updated 
        event EventHandler<ConnectionCompleteEventArgs> OnOnlineConnectionComplete;//All session models have been connected to target.
    }
}
