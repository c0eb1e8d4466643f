/*
 * Serves the plug-in's resource strings through one ResourceManager that is created lazily. The
 * definition documents are returned as text, and the five mask entries are turned into ASCII bytes
 * by GetMask. Every lookup passes Culture, so setting it changes all later reads.
 */
namespace obviro.mm.avt.IIRFeaturePlugin.Properties
{
    using System.Globalization;
    using System.Resources;
    using System.Text;

    /// <summary>
    /// The plug-in's resources (Resources.resx): the definition documents handed to the framework
    /// and the preset mask files, which the view reads as bytes of mask text.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Created on first use and reused; every property below goes through here.
                if (resourceMan == null)
                    resourceMan = new ResourceManager("obviro.mm.avt.IIRFeaturePlugin.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// While this is null, GetString falls back to the current thread's UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string InterfaceDefinitions { get { return ResourceManager.GetString("InterfaceDefinitions", Culture); } }

        internal static string ModuleDefinitions { get { return ResourceManager.GetString("ModuleDefinitions", Culture); } }

        internal static string SimilarModuleDefinitions { get { return ResourceManager.GetString("SimilarModuleDefinitions", Culture); } }

        internal static byte[] UMTS_Handset_Headset_Narrowband { get { return GetMask("UMTS_Handset_Headset_Narrowband"); } }

        internal static byte[] UMTS_Handset_Headset_Wideband { get { return GetMask("UMTS_Handset_Headset_Wideband"); } }

        internal static byte[] UMTS_Speaker_Narrowband { get { return GetMask("UMTS_Speaker_Narrowband"); } }

        internal static byte[] UMTS_Speaker_Wideband { get { return GetMask("UMTS_Speaker_Wideband"); } }

        internal static byte[] CDMA { get { return GetMask("CDMA"); } }

        /// <summary>
        /// Each call makes a new array. Characters outside ASCII become '?' bytes, and a missing
        /// entry gives null, which GetBytes rejects with an ArgumentNullException.
        /// </summary>
        private static byte[] GetMask(string name)
        {
            return Encoding.ASCII.GetBytes(ResourceManager.GetString(name, Culture));
        }
    }
}
