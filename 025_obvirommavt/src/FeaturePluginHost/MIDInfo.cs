/*
 * Record of a module ID, optional version and MODULE_TYPE, held in public fields that stay
 * writable after construction.
 */
using System;

namespace obviro.mm.avt.FeaturePluginHost
{
    public class MIDInfo
    {
        public UInt32 MID;
        public UInt32? Version;
        public MODULE_TYPE Type;

        public MIDInfo(UInt32 mId, UInt32? moduleVersion, MODULE_TYPE type)
        {
            this.MID = mId;
            this.Version = moduleVersion;
            this.Type = type;
        }
    }
}
