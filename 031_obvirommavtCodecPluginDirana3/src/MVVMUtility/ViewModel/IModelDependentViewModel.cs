/*
 * Declares one parameterless refresh callback with no result, for view models.
 */
namespace obviro.mm.avt.CodecPlugin.Dirana3.MVVMUtility.ViewModel
{
    public interface IModelDependentViewModel
    {
        void OnModelChangedRefresh();
    }
}
