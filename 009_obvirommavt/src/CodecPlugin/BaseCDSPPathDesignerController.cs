using System.Collections.Generic;
using System.Windows.Controls;
using obviro.mm.avt.CodecPlugin.PathDesigner;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Models;
using obviro.mm.avt.CodecPluginHost;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.GenericControls.Utility;


namespace obviro.mm.avt.CodecPlugin
{
    /// <summary>
    /// BaseCDSPPathDesignerController provides all the necessary data/method members required by derived classes in order to 
    /// override method in ICodecPathDesigner interface
    /// </summary>
    public class BaseCDSPPathDesignerController : ICodecPathDesignerController
    {
        #region Members
        protected bool m_targetConnected;
        protected ICPH_CodecPathDesigner m_codecPathDesignerHostObject;
        protected CodecMetaInfo m_codecMetaInfo;
        protected Utils m_utilsInstance;
        protected XMLDefinitionDatabase m_xmlDefinitionDatabase;
        #endregion

        #region Constructor
        /// <summary>
        /// BaseCDSPPathDesignerController constructor
        /// </summary>
        /// <param name="codecPathDesignerHostObject">codec plugin host object pointer</param>
        /// <param name="targetConnected">boolean indicating whether target is connected or not</param>
        protected BaseCDSPPathDesignerController(ICPH_CodecPathDesigner codecPathDesignerHostObject, bool targetConnected, string xmlDefinitionsStr, CodecMetaInfo codecMetaInfo)
        {
            // The host object may be null; the profile add, delete and update methods then return
            // false instead of throwing.
            m_codecPathDesignerHostObject = codecPathDesignerHostObject;
            m_targetConnected = targetConnected;
            m_codecMetaInfo = codecMetaInfo;
            // Parses the definitions once per controller; Utils and every designer view share this
            // database.
            m_xmlDefinitionDatabase = new XMLDefinitionDatabase(xmlDefinitionsStr);
            m_utilsInstance = new Utils(m_xmlDefinitionDatabase);
        }
        #endregion

        #region ICodecPathDesigner methods
        public virtual void GetCodecPathDesignerView(IEnumerator<CodecProfile> codecProfileEnumerator, out UserControl codecDesignerViewControl)
        {
            // Builds a new profile database and view model on each call, so each returned view
            // holds its own state, and this controller is passed in so profile edits come back
            // through the methods below.
            var codecProfileDataBase = CodecProfileDataBase.BuildFromEnumerator(codecProfileEnumerator, m_xmlDefinitionDatabase.GetADIEProfileInterfaceId(), this);
            var codecPathDesignerViewModel = new CodecPathDesignerViewModel(m_codecMetaInfo, codecProfileDataBase, m_utilsInstance, m_xmlDefinitionDatabase.GetADIEProfileInterfaceDefinition(), m_targetConnected);
            var codecPathDesignerViewControl = new CodecPathDesignerView();
            codecPathDesignerViewControl.DataContext = codecPathDesignerViewModel;
            codecDesignerViewControl = codecPathDesignerViewControl;
        }

        #endregion

        #region ICodecPathDesignerController methods

        /// <summary>Save the added codec profiles in to the host</summary>
        /// <param name="newProfilesList">Codec Profiles which need to be added in to host</param>
        public bool CodecProfileAdded(IList<CodecProfile> newProfilesList)
        {
            if (null != m_codecPathDesignerHostObject)
            {
                if (false == m_codecPathDesignerHostObject.AddCodecProfiles(newProfilesList))
                    return false;
                return true;
            }
            return false;
        }

        /// <summary>Save the added codec profiles in to the host</summary>
        /// <param name="newProfile">Codec Profile which need to be added in to host</param>
        public virtual bool CodecProfileAdded(CodecProfile newProfile)
        {
            // Wraps the single profile so the host gets the same list-based call as for bulk adds.
            IList<CodecProfile> list = new List<CodecProfile> { newProfile };
            if (null != m_codecPathDesignerHostObject)
            {
                if (false == m_codecPathDesignerHostObject.AddCodecProfiles(list))
                    return false;
                return true;
            }
            return false;
        }

        /// <summary>Delete a codec profile from the host</summary>
        /// <param name="deletedProfile">Codec Profile which need to be deleted</param>
        public virtual bool CodecProfileDeleted(CodecProfile deletedProfile)
        {
            IList<CodecProfile> list = new List<CodecProfile> { deletedProfile };
            if (null != m_codecPathDesignerHostObject)
            {
                if (false == m_codecPathDesignerHostObject.DeleteCodecProfiles(list))
                    return false;
                return true;
            }
            return false;
        }

        /// <summary>Delete a list of codec profiles from the host</summary>
        /// <param name="deletedProfilesList">Codec Profiles which need to be deleted</param>
        public virtual bool CodecProfileDeleted(IList<CodecProfile> deletedProfilesList)
        {            
            if (null != m_codecPathDesignerHostObject)
            {
                // The list is copied before it goes to the host, so later changes to the caller's
                // list do not affect the call.
                if (false == m_codecPathDesignerHostObject.DeleteCodecProfiles(new List<CodecProfile>(deletedProfilesList)))
                    return false;
                return true;
            }
            return false;
        }

        /// <summary>Save an updated or activated codec profile in to the host</summary>
        /// <param name="updatedProfile">Codec Profile which need to be updated</param>
        public virtual bool CodecProfileUpdated(CodecProfile updatedProfile)
        {
            IList<CodecProfile> list = new List<CodecProfile> { updatedProfile };
            if (null != m_codecPathDesignerHostObject)
            {
                if (false == m_codecPathDesignerHostObject.SetCodecProfiles(list))
                    return false;
                return true;
            }
            return false;
        }

        /// <summary>Save a list of updated or activated codec profiles in to the host</summary>
        /// <param name="updatedProfilesList">Codec Profiles which need to be updated</param>
        public virtual bool CodecProfileUpdated(IList<CodecProfile> updatedProfilesList)
        {
            if (null != m_codecPathDesignerHostObject)
            {
                if (false == m_codecPathDesignerHostObject.SetCodecProfiles(new List<CodecProfile>(updatedProfilesList)))
                    return false;
                return true;
            }
            return false;
        }

        /// <summary>Gets the codec profile payload from the host</summary>
        /// <param name="codecProfile">Codec Profile whose payload is requested</param>
        public virtual byte[] GetCodecProfileData(CodecProfile codecProfile)
        {
            // Unlike the other host calls, this one has no null check and throws when the host
            // object is null.
            return m_codecPathDesignerHostObject.GetCodecProfilePayload(codecProfile);
        }
        #endregion
    }
}
