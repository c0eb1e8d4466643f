namespace obviro.mm.avt.OBPM.Model
{
    /// <summary>
    /// One row of the module list: the name, the module (or capability) ID and the operator ID as
    /// hex strings, and the tool tip shown for the row.
    /// </summary>
    public class ModuleItemInfo
    {
        public string Name { get; set; }
        public string ID { get; set; }
        public string OpID { get; set; }
        public string ToolTipMsg { get; set; }
    }
}
