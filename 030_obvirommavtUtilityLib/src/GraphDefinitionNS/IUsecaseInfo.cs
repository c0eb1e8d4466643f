/*
 * A usecase id and name, comparable with another usecase through DIFF_CODE.
 */
namespace obviro.mm.avt.UtilityLib.GraphDefinitionNS
{
    using ModuleDefinitionNS;

    public interface IUsecaseInfo
    {
        uint UsecaseId { get; }

        string UsecaseName {get;}

        DIFF_CODE CompareTo(IUsecaseInfo other);
    }
}
