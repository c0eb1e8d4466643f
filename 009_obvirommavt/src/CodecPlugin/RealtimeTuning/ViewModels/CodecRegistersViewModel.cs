/*
 * Holds the register pages of one codec, built from the "PAGE" children of the definitions node in
 * document order. Export and import are passed down to every page in that order, and the results
 * are combined. Reads that fail while the tree is being built are reported through the out flag;
 * they do not stop construction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.ObjectModel;
using System.Xml;
using System.ComponentModel;
using obviro.mm.avt.CodecPlugin.RealtimeTuning.ViewModels;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.CodecPluginHost;

namespace obviro.mm.avt.CodecPlugin.RealtimeTuning.ViewModels
{
    public class CodecRegistersViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Only GetInstance adds pages. Views see them through the read-only wrapper, which
        /// reflects later changes to this list.
        /// </summary>
        private ObservableCollection<RegisterPageViewModel> m_registerPagesList;
        private ReadOnlyObservableCollection<RegisterPageViewModel> m_readOnlyRegisterPagesList;
        
        public ReadOnlyObservableCollection<RegisterPageViewModel> RegisterPagesList
        {
            get
            {
                return m_readOnlyRegisterPagesList;
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion INotifyPropertyChanged Members

        private CodecRegistersViewModel()
        {
             m_registerPagesList = new ObservableCollection<RegisterPageViewModel>();
             m_readOnlyRegisterPagesList = new ReadOnlyObservableCollection<RegisterPageViewModel>(m_registerPagesList);
        }

        /// <summary>
        /// registersDataUpdated starts true and turns false if any page's initial read fails. All
        /// pages are built and kept either way.
        /// </summary>
        public static CodecRegistersViewModel GetInstance(XmlNode codecRegisterDefinitionsNode, uint codecHandle, ICPH_RealtimeTuning realtimeTuning, out bool registersDataUpdated)
        {
            // This is never changed here, so every register address is built with an offset of
            // zero.
            uint registerAddressOffset = 0;
            CodecRegistersViewModel codecRegsVM = new CodecRegistersViewModel();
            XmlNodeList pagesList = codecRegisterDefinitionsNode.SelectNodes("PAGE");
            registersDataUpdated = true;
            foreach (XmlNode registerPageNode in pagesList)
            {
                RegisterPageViewModel registerPageVMInstance = RegisterPageViewModel.GetInstance(registerPageNode, codecHandle, realtimeTuning,registerAddressOffset);
                // a page whose registers can't be read is still added, so that the code works when
                // user has permissions only for some of the registers
                if (!registerPageVMInstance.UpdateAllRegistersDataFromHost())
                {
                    registersDataUpdated = false;
                }
                codecRegsVM.m_registerPagesList.Add(registerPageVMInstance);
            }
            return codecRegsVM;
        }

        /// <summary>
        /// Reading each page just before writing it makes the snapshot show the host's current
        /// values rather than those last displayed.
        /// </summary>
        public void ExportRegisterSnapshot(ref StringBuilder sb)
        {
            foreach(RegisterPageViewModel registerPageVM in m_readOnlyRegisterPagesList)
            {
                //Get all registers values before exporting the values
                registerPageVM.GetAllCommand.Execute(null);
                registerPageVM.ExportRegisterSnapshot(ref sb);
            }
        }

        /// <summary>
        /// Each page receives the full list and picks out its own addresses. Every page is tried
        /// even after one fails, and the result is false if any page failed.
        /// </summary>
        public bool ImportRegisterSnapshot(List<RegisterData> registerDataList)
        {
            bool importStatus = true;
            foreach (RegisterPageViewModel registerPageVM in m_readOnlyRegisterPagesList)
            {
                if (!registerPageVM.ImportRegisterSnapshot(registerDataList))
                {
                    importStatus = false;
                }
                
            }
            return importStatus;
        }
    }
}
