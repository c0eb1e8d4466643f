using System.Collections.Generic;
using System.Collections;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;

namespace obviro.mm.avt.CodecPluginHost
{
    /// <summary>
    /// Host-side storage of codec profiles.
    /// </summary>
    public interface ICPH_CodecPathDesigner
    {
        /// <summary>
        /// This method is used to add a set of CodecProfiles to the Codec Plugin.
        /// </summary>
        bool AddCodecProfiles(IList<CodecProfile> codecProfileList);

        /// <summary>
        /// This method is used to add a set of CodecProfiles which are already passed to the Codec Plugin
        /// </summary>
        /// <param name="codecProfileList">List of CodecProfiles</param>
        bool SetCodecProfiles(IList<CodecProfile> codecProfileList);

        /// <summary>
        /// Profile payload as raw bytes.
        /// </summary>
        byte[] GetCodecProfilePayload(CodecProfile codecProfile);
        
        /// <summary>
        /// This method is used to delete a set of Codec Profiles from the Codec Plugin.
        /// </summary>
        /// <param name="indicesList">List of indices corresponding for the CodecProfile to be deleted.</param>
        bool DeleteCodecProfiles(IList<Indices> indicesList);

        /// <summary>
        /// Overload that deletes by profile object rather than by indices.
        /// </summary>
        bool DeleteCodecProfiles(IList<CodecProfile> codecProfilesList);
    }
}
