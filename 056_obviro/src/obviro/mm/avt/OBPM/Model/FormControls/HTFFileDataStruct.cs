/*
 * Holds a set of uint identifiers and a capability name in settable properties.
 */
namespace obviro.mm.avt.OBPM.Model.FormControls
{    
    public class HTFFileDataStruct
    {       

        public uint PSId { get; set; }
        public uint CAPId { get; set; }
        public uint UCId { get; set; }
        public string CapabilityName { get; set; }
        public uint OPId { get; set; }

        public HTFFileDataStruct(uint psid, uint capid, uint ucid, string capabilityName)
        {
            PSId = psid;
            CAPId = capid;
            UCId = ucid;
            CapabilityName = capabilityName;
        }

        /// <summary>
        /// Chains to the four-argument constructor, then sets OPId; the other constructor leaves
        /// OPId at zero.
        /// </summary>
        public HTFFileDataStruct(uint psid, uint capid, uint ucid, uint opid, string capabilityName)
            : this(psid, capid, ucid, capabilityName)
        {
            OPId = opid;
        }
    }
}
