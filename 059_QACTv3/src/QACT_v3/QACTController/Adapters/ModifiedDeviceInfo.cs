namespace QACT_v3.QACTController.Adapters
{
    /// <summary>
    /// This class stores the old and new HW IDs for the phones that are to be replaced.
    /// </summary>
    public class ModifiedDeviceInfo
    {
        /// <summary>
        /// Hw Device ID that is no longer available.
        /// </summary>
        public uint oldDeviceID;

        /// <summary>
        /// New Hw Device Id.
        /// </summary>
        public uint newDeviceID;

        /// <summary>
        /// Constructor for the ModifiedDeviceInfo class. Populates the members.
        /// </summary>
        /// <param name="oldDeviceID">Hw Device Id of phone in AVT session file.</param>
        /// <param name="newDeviceID">New HW Device Id of phone detected.</param>
        public ModifiedDeviceInfo(uint oldDeviceID, uint newDeviceID)
        {
            // The parameters shadow the fields, so "this." is needed here; without it each
            // parameter would be assigned to itself and the fields would stay 0.
            this.oldDeviceID = oldDeviceID;
            this.newDeviceID = newDeviceID;
        }
    }
}
