/*
 * Shows one codec profile's payload as an editable tree in a GenericTreeView, laid out by an XML
 * interface definition. GetData asks the owner for fresh payload bytes through a Func callback,
 * stores them in the profile and rebuilds the tree. SetData parses the tree back to bytes, copies
 * them into the profile's existing payload array and reports the change through
 * CodecProfileUpdated. Selecting a profile runs GetData at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.GenericControls.GenericTreeView;
using System.Windows.Input;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;

namespace obviro.mm.avt.CodecPlugin.PathDesigner.ViewModels
{
    public class CodecProfileGenericViewModel : INotifyPropertyChanged, ICodecProfileModifier
    {
        #region Views

        /// <summary>
        /// XML node describing the payload layout. It is paired with the bytes as the only entry
        /// handed to the tree view.
        /// </summary>
        private XmlNode m_adieProfileInterfaceDefinition;

        private CodecProfile m_currentCodecProfile;

        private CodecProfileUpdated OnCodecProfileUpdated;
        /// <summary>
        /// Supplies the current bytes for a profile. GetData replaces the profile's payload with
        /// whatever it returns.
        /// </summary>
        private Func<CodecProfile, byte[]> OnGetCodecProfileData;

        private GenericTreeView m_genericViewInstance;
        public GenericTreeView GenericViewInstance
        {
            get
            {
                return m_genericViewInstance;
            }
            set
            {
                this.m_genericViewInstance = value;
                this.RaisePropertyChanged("GenericViewInstance");
            }
        }

        #endregion Input Source

        #region Commands

        private ICommand m_GetCommand;
        public ICommand GetCommand
        {
            get
            {
                return m_GetCommand;
            }

            set
            {
                this.m_GetCommand = value;
                this.RaisePropertyChanged("GetCommand");
            }
        }

        private ICommand m_SetCommand;
        public ICommand SetCommand
        {
            get
            {
                return m_SetCommand;
            }
            set
            {
                this.m_SetCommand = value;
                this.RaisePropertyChanged("SetCommand");
            }
        }

        private ICommand m_BatchCopyCommand;

        public ICommand BatchCopyCommand
        {
            get { return m_BatchCopyCommand; }
            set { m_BatchCopyCommand = value; this.RaisePropertyChanged("BatchCopyCommand"); }
        }

        #endregion Commands

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // take a copy to prevent thread issues
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public CodecProfileGenericViewModel(CodecProfileUpdated codecProfileUpdated, Func<CodecProfile, byte[]> getCodecProfileData, Utils utilsInstance, XmlNode adieProfileInterfaceDefinition, Action<object> OnBatchCopyRequested)
        {
            OnGetCodecProfileData = getCodecProfileData;
            OnCodecProfileUpdated = codecProfileUpdated;
            m_adieProfileInterfaceDefinition = adieProfileInterfaceDefinition;
            m_genericViewInstance = new GenericTreeView(utilsInstance);
            m_GetCommand = new RelayCommand(GetData);
            m_SetCommand = new RelayCommand(SetData);
            // Batch copy runs the handler given by the caller, so this class does no work for it.
            m_BatchCopyCommand = new RelayCommand(OnBatchCopyRequested);
        }

        private void SetData(object obj)
        {
            // Only a single parsed entry is accepted, matching the one node-and-bytes pair that
            // GetData puts into the tree. Any other count leaves the profile untouched.
            Dictionary<uint, byte[]> updatedItems = m_genericViewInstance.ParseAndGetPayload();
            if (updatedItems.Keys.Count == 1)
            {
                foreach (uint key in updatedItems.Keys)
                {
                    // Copies into the existing payload array, so that array's length sets how many
                    // bytes are taken. The parsed bytes must be at least that long, or Array.Copy
                    // throws.
                    Array.Copy(updatedItems[key], m_currentCodecProfile.ProfilePayload, m_currentCodecProfile.ProfilePayload.Length);
                    OnCodecProfileUpdated(m_currentCodecProfile);
                    // Tells the tree that the written values have been applied.
                    m_genericViewInstance.SetDataComplete();
                    
                }
            }
        }

        private void GetData(object obj)
        {
            if (m_currentCodecProfile != null)
            {
                // The tree takes a map from layout node to bytes, and here it holds one pair.
                Dictionary<XmlNode, byte[]> genericViewInputString = new Dictionary<System.Xml.XmlNode, byte[]>();

                m_currentCodecProfile.ProfilePayload = OnGetCodecProfileData(m_currentCodecProfile);
                genericViewInputString.Add(m_adieProfileInterfaceDefinition, m_currentCodecProfile.ProfilePayload);
                // Clearing first keeps entries of the previously shown profile out of the rebuilt
                // tree.
                m_genericViewInstance.ClearTreeView();
                m_genericViewInstance.ParseAndUpdateGenericView(genericViewInputString, "Data", TREE_VIEW_TYPE.DATA);
            }
        }

        /// <summary>
        /// A newly selected profile is always reloaded through the callback rather than shown with
        /// the payload it arrived with. A null selection leaves the tree as it was.
        /// </summary>
        public void SelectedCodecProfileChanged(CodecProfile codecProfileDefinition)
        {
            m_currentCodecProfile = codecProfileDefinition;
            GetData(null);
        }
    }
}
