namespace QACT.Common.DiffMergeV2
{
    /// <summary>
    /// One device entry of the device comparison combo boxes.
    /// </summary>
    public class DevComboBoxItem
    {
        public uint ID { get; set; }

        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// One TX/RX device pair entry of the device-pair comparison combo boxes.
    /// </summary>
    public class DevPairComboBoxItem
    {
        public uint TX_Id { get; set; }

        public string TX_Name { get; set; }

        public uint RX_Id { get; set; }

        public string RX_Name { get; set; }

        public override string ToString()
        {
            return TX_Name + " & " + RX_Name;
        }
    }
}
