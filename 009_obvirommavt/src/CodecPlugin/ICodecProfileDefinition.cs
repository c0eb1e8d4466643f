using System.Collections.Generic;
using System.Collections;

namespace obviro.mm.avt.CodecPlugin
{
    /// <summary>
    /// This interface describes a generic Interface for all PathDesigner types. All Path Designers should implement this interface.
    /// </summary>
    public interface ICodecPathDesigner
    {
        /// <summary>
        /// Returns the view for one codec profile through an out parameter.
        /// </summary>
        void GetCodecProfileView( CodecProfile codecProfile, out System.Windows.Controls.UserControl profileViewUserControl );

        /// <summary>
        /// Method to get the Codec Path Desinger view for all CodecPathProfiles
        /// </summary>
        /// <param name="codecProfileEnumerator">
        /// IEnumerator of CodecPathProfile
        /// </param>
        /// <param name="codecDesignerViewControl">
        /// User Control that will provide a handle for the complete Path Designer window.
        /// </param>
        void GetCodecPathDesignerView( IEnumerator<CodecProfile> codecProfileEnumerator, out System.Windows.Controls.UserControl codecDesignerViewControl );
        
        /// <summary>
        /// The bool reports whether an active profile exists; the out value can only be relied on
        /// when it is true.
        /// </summary>
        bool GetActiveCodecProfile( out CodecProfile codecProfile );
    }


    /// <summary>
    /// Exposes methods and properties to be implemented by the Codec Plugin to support Codec Path Designing.
    /// </summary>    
    public interface ICodecPathDesignerController
    {
        /// <summary>
        /// This method is used to generate the Path Designer view for the Codec.
        /// </summary>
        /// <param name="codecProfileEnumerator">Enumerator of Codec Profiles</param>
        /// <param name="codecDesignerViewControl">User Control to be launched as Path Designer view for the Codec.</param>
        void GetCodecPathDesignerView(IEnumerator<CodecProfile> codecProfileEnumerator, out System.Windows.Controls.UserControl codecDesignerViewControl);

        /// <summary>
        /// This event method needs to be invoked whenever a Codec Profile is Added. 
        /// </summary>
        /// <param name="newProfile">Codec Profile added.</param>
        bool CodecProfileAdded( CodecProfile newProfile);

        /// <summary>
        /// This event method needs to be invoked whenever a list of Codec Profile is Added. 
        /// </summary>
        /// <param name="newProfilesList">List of Codec Profiles added.</param>
        bool CodecProfileAdded(IList<CodecProfile> newProfilesList);

        /// <summary>
        /// This event method needs to be invoked whenever a Codec Profile is deleted.
        /// </summary>
        /// <param name="deletedProfile">Codec Profile deleted.</param>
        bool CodecProfileDeleted(CodecProfile deletedProfile);

        /// <summary>
        /// This event method needs to be invoked whenever a list of Codec Profile is deleted.
        /// </summary>
        bool CodecProfileDeleted(IList<CodecProfile> deletedProfilesList);

        /// <summary>
        /// This event method needs to be invoked whenever a Codec Profile is modified.
        /// </summary>
        /// <param name="updatedProfile">Updated Codec Profile.</param>
        bool CodecProfileUpdated(CodecProfile updatedProfile);

        /// <summary>
        /// This event method needs to be invoked whenever a list of Codec Profiles are updated.
        /// </summary>
        bool CodecProfileUpdated(IList<CodecProfile> updatedProfilesList);


        /// <summary>
        /// Serializes one profile to raw bytes.
        /// </summary>
        byte[] GetCodecProfileData(CodecProfile codecProfile);
    }

    
}
