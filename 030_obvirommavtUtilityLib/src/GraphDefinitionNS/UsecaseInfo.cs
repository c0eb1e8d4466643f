/*
 * Holds the fixed id and name of a use case and reports the first field in which two of them
 * differ.
 */
namespace obviro.mm.avt.UtilityLib.GraphDefinitionNS
{
  using ModuleDefinitionNS;

  /// <summary>
  /// Id and name of a use case graph.
  /// </summary>
  public class UsecaseInfo : IUsecaseInfo
  {
    public uint UsecaseId
    {
      get;
      private set;
    }

    public string UsecaseName
    {
      get;
      private set;
    }

    public UsecaseInfo(uint usecaseId, string usecaseName)
    {
      this.UsecaseId = usecaseId;
      this.UsecaseName = usecaseName;
    }

    /// <summary>
    /// The id is checked first, so infos that differ in both report USECASE_ID; names are compared
    /// ordinally.
    /// </summary>
    public DIFF_CODE CompareTo(IUsecaseInfo other)
    {
      if (this.UsecaseId != other.UsecaseId)
      {
        return DIFF_CODE.USECASE_ID;
      }
      if (this.UsecaseName != other.UsecaseName)
      {
        return DIFF_CODE.USECASE_NAME;
      }
      return DIFF_CODE.SAME;
    }
  }
}
