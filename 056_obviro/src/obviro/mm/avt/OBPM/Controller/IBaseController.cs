/*
 * Joins session, file and data view access with offline and online controller handles.
 */
namespace obviro.mm.avt.OBPM.Controller
{
    // Abstract Interface of BaseController module.
    public interface IBaseController : ISessionInfo, IFileAccess, IDataViewAccess
    {
        IOfflineController OfflineControllerHandle { get; }
        IOnlineController OnlineControllerHandle { get; }
    }
}
