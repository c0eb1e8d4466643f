/*
 * Combines session, file, data-view and module access, and exposes the offline and online
 * controllers.
 */
namespace obviro.mm.avt.QACT.Controller
{
    public interface IBaseController : ISessionInfo, IFileAccess, IDataViewAccess, IAMDBManager
    {
        IOfflineController OfflineControllerHandle { get; }

        IOnlineController OnlineControllerHandle { get; }
    }//IBaseController
}
