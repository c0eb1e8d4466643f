namespace QACT.Common.DiffMergeV2
{
    /// <summary>
    /// Table ids that the diff/merge window names and no other part defines. The value was chosen
    /// for this project, distinct from the table ids of 037's ACDBCalTableIds and of 060/001.
    /// </summary>
    public enum AcdbTables : uint
    {
        ADSP_CAL = 0x0000004A
    }
}
