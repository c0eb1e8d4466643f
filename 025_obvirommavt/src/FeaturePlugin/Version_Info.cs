using System;

namespace obviro.mm.avt.FeaturePlugin
{
    /// <summary>
    /// Class that holds the plugin version
    /// </summary>
    public class Version_Info
    {
        /// <summary>
        /// Plain major, minor and revision numbers; no ordering or parsing is defined here.
        /// </summary>
        public UInt32 Major { get; set; }
        public UInt32 Minor { get; set; }
        public UInt32 Revision { get; set; }      
    }
}
