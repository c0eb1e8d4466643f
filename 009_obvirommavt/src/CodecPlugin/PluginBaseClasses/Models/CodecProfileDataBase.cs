/*
 * Keeps an in-memory list of codec profiles for one parameter ID and keeps a codec path designer
 * controller informed of changes. Instances come only from BuildFromEnumerator, which loads
 * profiles without telling the controller. Adding, deleting and single-profile updates ask the
 * controller first and change the list only when it returns true, while the list overload of
 * update only notifies the controller. Profiles are matched by ProfilePID. GetUnusedCodecProfileId
 * and GetNewCodecProfile produce a fresh profile that the caller still has to add.
 */
using System;
using System.ComponentModel;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Models;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

namespace obviro.mm.avt.CodecPlugin.PluginBaseClasses.Models
{
    /// <summary>Class to provide a BindingList abstraction for the codec profiles</summary>
    public class CodecProfileDataBase
    {
        #region Private Fields. Accessed Through Public Properties
        
        /// <summary>
        /// Receives add, delete and update notices, and a false reply to any of them cancels the
        /// local change.
        /// </summary>
        private ICodecPathDesignerController m_codecDesignerController = null;
        
        private uint m_paramID   = 0;
        
        private BindingList<CodecProfile> m_CodecProfileList;

        #endregion
        
        #region public Properties
        
        public uint ParamID
        {
            get { return this.m_paramID; }
        }

        #endregion

        #region Cosntructor
        /// <summary>
        /// Private, so BuildFromEnumerator is the only way to obtain an instance.
        /// </summary>
        private CodecProfileDataBase(ICodecPathDesignerController codecDesignerController)
        {
            this.m_codecDesignerController = codecDesignerController;
            //intialize the other stuff
            this.m_CodecProfileList = new BindingList<CodecProfile>();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the enumerator to its end and keeps the first profile for each ProfilePID,
        /// dropping later ones; for example, IDs 3, 5, 3 give a list of 3 and 5.
        /// </summary>
        public static CodecProfileDataBase BuildFromEnumerator(IEnumerator<CodecProfile> codecProfileEnumerator, 
            uint codecDataPid,
            ICodecPathDesignerController codecDesignerController)
        {
            CodecProfileDataBase codecProfileDataBase = new CodecProfileDataBase(codecDesignerController);
            codecProfileDataBase.m_paramID = codecDataPid;

            while (codecProfileEnumerator.MoveNext())
            {
                if (codecProfileDataBase.GetCodecProfileByID(codecProfileEnumerator.Current.ProfilePID) == null)
                    codecProfileDataBase.m_CodecProfileList.Add(codecProfileEnumerator.Current);
            }

            return codecProfileDataBase;
        }

        /// <summary>
        /// Returns false without calling the controller when the ID is already present. Otherwise
        /// the controller decides, and the profile is appended only after it accepts.
        /// </summary>
        public bool AddCodecProfile(CodecProfile inpCodecProfile)
        {
            foreach (CodecProfile curCodecProfile in m_CodecProfileList)
            {
                if (curCodecProfile.ProfilePID == inpCodecProfile.ProfilePID)
                {
                    System.Console.WriteLine(("A CodecProfile Definition with the same ID = " + inpCodecProfile.ProfilePID +
                       " Already Exists"));
                    return false;
                }
            }


            //If the controller fails to receive the Added CodecProfile
            //then return false. 
            if(!m_codecDesignerController.CodecProfileAdded(inpCodecProfile))
                return false;

            m_CodecProfileList.Add(inpCodecProfile);
            return true;
        }

        /// <summary>
        /// The controller is notified before the list is searched, so it hears of the deletion even
        /// when the profile is not in the list. Matching is by reference, not by ProfilePID.
        /// </summary>
        public bool DeleteCodecProfile(CodecProfile inpCodecProfile)
        {
            if (!m_codecDesignerController.CodecProfileDeleted(inpCodecProfile))
                return false;

            foreach (CodecProfile curCodecProfile in m_CodecProfileList)
            {
                if (curCodecProfile == inpCodecProfile)
                {
                    if (!m_CodecProfileList.Remove(inpCodecProfile))
                    {
                        System.Console.WriteLine("Unable to Delete the CodecProfile with ID = " + inpCodecProfile.ProfilePID);
                        return false;
                    }
                    return true;
                }
            }

            System.Console.WriteLine("Unable to find a CodecProfile in the Database with ID = " + inpCodecProfile.ProfilePID +
                ". So, Cannot Delete it");
            return false;
        }

        public bool DeleteCodecProfile(uint codecProfileID)
        {
            CodecProfile codecProfileToDelete = GetCodecProfileByID(codecProfileID);
            if (codecProfileToDelete != null)
            {
                return DeleteCodecProfile(codecProfileToDelete);
            }

            System.Console.WriteLine("Unable to find a CodecProfile in the Database with ID = " + codecProfileID +
                ". So, Cannot Delete it");
            return false;
        }

        /// <summary>
        /// Finds the stored profile by ProfilePID and, once the controller accepts, copies only
        /// ProfilePayload onto it; the input's other fields are ignored.
        /// </summary>
        public bool UpdateCodecProfile(CodecProfile inpCodecProfile)
        {
            CodecProfile existingCodecProfile = GetCodecProfileByID(inpCodecProfile.ProfilePID);
            if (existingCodecProfile != null)
            {
                if (!m_codecDesignerController.CodecProfileUpdated(inpCodecProfile))
                    return false;

                existingCodecProfile.ProfilePayload = inpCodecProfile.ProfilePayload;
                return true;
            }

            System.Console.WriteLine("Unable to find a CodecProfile in the Database with ID = " + inpCodecProfile.ProfilePID +
                ". So, Cannot Update it");
            return false;
        }

        /// <summary>
        /// Hands the list to the controller and reports its answer without changing the local list.
        /// </summary>
        public bool UpdateCodecProfile(IList<CodecProfile> inpCodecProfilesList)
        {
            if (!m_codecDesignerController.CodecProfileUpdated(inpCodecProfilesList))
                return false;

            return true;
        }

        public byte[] GetCodecProfileData(CodecProfile codecProfile)
        {
            return m_codecDesignerController.GetCodecProfileData(codecProfile);
        }

        /// <summary>
        /// Scans the list linearly and returns the first match, or prints a message and returns
        /// null on a miss.
        /// </summary>
        public CodecProfile GetCodecProfileByID(uint codecProfileID)
        {
            foreach (CodecProfile curCodecProfile in m_CodecProfileList)
            {
                if (curCodecProfile.ProfilePID == codecProfileID)
                {
                    return curCodecProfile;
                }
            }
            System.Console.WriteLine("Unable to find a CodecProfile in the Database with ID = " + codecProfileID);
            return null;
        }

        /// <summary>
        /// Returns the live list, so changes made through it bypass the controller and the
        /// duplicate check.
        /// </summary>
        public BindingList<CodecProfile> GetCodecProfileList()
        {
            return m_CodecProfileList;
        }

        /// <summary>
        /// Returns the smallest unused ID from 1 upward, for example 3 when 1, 2 and 4 are taken,
        /// and returns 0 only if every ID below uint.MaxValue is in use. Each probe scans the list
        /// and prints a not-found line on a miss.
        /// </summary>
        public uint GetUnusedCodecProfileId()
        {
            for (uint i = 1; i < uint.MaxValue; i++)
            {
                if (GetCodecProfileByID(i) == null)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// The new profile carries this database's ParamID and is not added to the list.
        /// </summary>
        public CodecProfile GetNewCodecProfile()
        {
            return new CodecProfile("NewCodecProfile", GetUnusedCodecProfileId(),m_paramID, null);
        }
        #endregion
    }
}
