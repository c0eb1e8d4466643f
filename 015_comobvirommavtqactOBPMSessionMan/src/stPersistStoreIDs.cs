/*
 * Plain holder that pairs a use case ID with a PS ID; both are set to 0 on construction.
 */
namespace com.obviro.mm.avt.qact.OBPMSessionManager
{
    public class stPersistStoreIDs
    {
        public stPersistStoreIDs()
        {
            UCID = 0;
            PSID = 0;
        }

        public uint UCID
        {
            get;
            set;
        }

        public uint PSID
        {
            get;
            set;
        }
    }
}
