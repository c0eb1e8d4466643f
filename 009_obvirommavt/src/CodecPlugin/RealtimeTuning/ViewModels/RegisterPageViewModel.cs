/*
 * Holds one page of codec registers and moves their values to and from the host in batches.
 * GetInstance makes a RegisterViewModel for each child node of a page definition, using page_id as
 * the base for each register's address. A batch read collects the readable registers, fills them
 * through one GetMultipleRegister call and pushes each value into its register view. A batch write
 * collects the writable registers' shown values and sends them through one SetMultipleRegister
 * call. Snapshot export writes each register as "address:value". Import updates the matching
 * writable registers and then writes them to the host together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using obviro.mm.avt.CodecPluginHost;

namespace obviro.mm.avt.CodecPlugin.RealtimeTuning.ViewModels
{
    public class RegisterPageViewModel : INotifyPropertyChanged
    {
        private const string ADIE_RTC_TAG = "ADIE RTC";
        /// <summary>
        /// Shared with every register on the page; both batch reads and batch writes go through it.
        /// </summary>
        private ICPH_RealtimeTuning m_realtimeTuningHost;
        private ILogger _logger;

        private string m_pageName;
        private uint m_pageId;
        private System.Windows.Input.ICommand m_getAllCommand;
        private System.Windows.Input.ICommand m_setAllCommand;

        /// <summary>
        /// Filled once by GetInstance in definition order. Export and batch reads follow this
        /// order.
        /// </summary>
        private ObservableCollection<RegisterViewModel> m_registersList;
        private ReadOnlyObservableCollection<RegisterViewModel> m_readOnlyRegistersList;

        public string PageName
        {
            get
            {
                return m_pageName;
            }
        }

        public uint PageId
        {
            get
            {
                return m_pageId;
            }
        }

        public System.Windows.Input.ICommand GetAllCommand
        {
            get
            {
                return m_getAllCommand;
            }
        }

        public System.Windows.Input.ICommand SetAllCommand
        {
            get
            {
                return m_setAllCommand;
            }
        }

        public ReadOnlyObservableCollection<RegisterViewModel> RegistersList
        {
            get
            {
                return m_readOnlyRegistersList;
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

        /// <summary>
        /// Private: pages are only built through GetInstance, which adds the registers after
        /// construction.
        /// </summary>
        private RegisterPageViewModel(string pageName, uint pageId, ICPH_RealtimeTuning realtimeTuningHost)
        {
            m_pageName = pageName;
            m_pageId = pageId;
            m_realtimeTuningHost = realtimeTuningHost;
            _logger = Logger.Instance;

            m_registersList = new ObservableCollection<RegisterViewModel>();
            m_readOnlyRegistersList = new ReadOnlyObservableCollection<RegisterViewModel>(m_registersList);
            m_getAllCommand = new RelayCommand(GetAllRegisters);
            m_setAllCommand = new RelayCommand(SetAllRegisters);
        }

        /// <summary>
        /// Reports failure in a box naming the page id; the log entry comes from
        /// SetListOfRegisters.
        /// </summary>
        private void SetAllRegisters(Object obj)
        {
            if (!SetListOfRegisters(m_registersList))
            {
                string msgPhrase = GetCodecPagePhrases();
                MessageBox.Show(string.Format("Unable to Set Data to Multiple Registers {0}", msgPhrase), ADIE_RTC_TAG);
            }
        }

        /// <summary>
        /// Read-only registers are left out. Each value is taken from the register's current
        /// display string, so the host receives what the view shows.
        /// </summary>
        private bool SetListOfRegisters(IList<RegisterViewModel> registerViewModelsList)
        {
            List<RegisterData> registerDataList;
            RegisterData registerData;
            registerDataList = new List<RegisterData>();
            foreach (RegisterViewModel registerViewModel in registerViewModelsList)
            {
                if (registerViewModel.SetValueEnabled)
                {
                    registerData = new RegisterData(registerViewModel.CodecHandle, registerViewModel.RegisterAddress, uint.MaxValue, ConverterUtils.ConvertStringToI32(registerViewModel.RegisterValue));
                    registerDataList.Add(registerData);
                }
            }
            return SetListOfRegisters(registerDataList);
        }

        /// <summary>
        /// Returns the host's result and logs it when a logger exists. It does not retry and does
        /// not change any view.
        /// </summary>
        private bool SetListOfRegisters(List<RegisterData> registersList)
        {
            if (m_realtimeTuningHost.SetMultipleRegister(registersList))
            {
                if (_logger != null)
                {
                    _logger.Log(LogMsgTypes.Information, ADIE_RTC_TAG, "Registers Successfully Set for Page Id = " + m_pageId, "MainLogControl");
                }
                return true;
            }
            else
            {
                if (_logger != null)
                {
                    _logger.Log(LogMsgTypes.Error, ADIE_RTC_TAG, "Failed to Set Registers for Page Id = " + m_pageId, "MainLogControl");
                }
                return false;
            }
        }

        private string GetCodecPagePhrases()
        {
            string msgPhrase = string.Format(" for Page Id {0}", m_pageId);
            return msgPhrase;
        }

        /// <summary>
        /// Unlike the constructor path, which relies on the caller to warn, this logs and shows a
        /// box when the batch read fails.
        /// </summary>
        private void GetAllRegisters(Object obj)
        {
            if (!UpdateAllRegistersDataFromHost())
            {
                if (_logger != null)
                {
                    _logger.Log(LogMsgTypes.Error, ADIE_RTC_TAG, "Failed to Get Registers for Page Id = " + m_pageId, "MainLogControl");
                }
                string msgPhrase = GetCodecPagePhrases();
                MessageBox.Show(string.Format("Unable to Get Data from Multiple Registers{0}", msgPhrase), ADIE_RTC_TAG);
            }
        }

        /// <summary>
        /// Write-only registers are left out of the request. registerViewModelsList is kept in step
        /// with registersList so results can be matched by index.
        /// </summary>
        public bool UpdateAllRegistersDataFromHost()
        {
            List<RegisterData> registersList = new List<RegisterData>();
            RegisterData registerData;
            List<RegisterViewModel> registerViewModelsList = new List<RegisterViewModel>();
            foreach(RegisterViewModel registerViewModel in m_readOnlyRegistersList)
            {
                if (registerViewModel.GetValueEnabled)
                {
                    registerData = new RegisterData(registerViewModel.CodecHandle, registerViewModel.RegisterAddress, uint.MaxValue, 0);
                    registersList.Add(registerData);
                    registerViewModelsList.Add(registerViewModel);
                }
            }
            // The host fills the list in place. A false result leaves every register view
            // unchanged.
            if (m_realtimeTuningHost.GetMultipleRegister(ref registersList))
            {
                if (_logger != null)
                {
                    _logger.Log(LogMsgTypes.Information, ADIE_RTC_TAG, "Registers Successfully Get for Page Id = " + m_pageId, "MainLogControl");
                }
                // Extra check to make sure that the updated data is available for every register
                if (registersList.Count == registerViewModelsList.Count)
                {
                    // Values are matched by position on the assumption that the host keeps the
                    // order. If the count changed, no view is updated, but the method still
                    // returns true.
                    for (int i = 0; i < registersList.Count; i++)
                    {
                        registerViewModelsList[i].UpdateViewWithData((uint)registersList[i].RegisterValue);
                    }
                }
                return true;

            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The page_name and page_id attributes must be present, or .Value throws. page_id is
        /// passed to each register as its base address.
        /// </summary>
        public static RegisterPageViewModel GetInstance(XmlNode registersListNode, uint codecHandle, ICPH_RealtimeTuning realtimeTuningHost, uint registerAddressOffset)
        {
            string pageName = registersListNode.Attributes["page_name"].Value;
            uint pageId =  ConverterUtils.ConvertStringToUI32( registersListNode.Attributes["page_id"].Value );
            RegisterPageViewModel registerPageVMInstance = new RegisterPageViewModel(pageName, pageId, realtimeTuningHost);
            foreach (XmlNode registerNode in registersListNode.ChildNodes)
            {
                registerPageVMInstance.m_registersList.Add(RegisterViewModel.GetInstance(registerNode, pageId, codecHandle, realtimeTuningHost, registerAddressOffset));
            }

            return registerPageVMInstance;
        }

        public void ExportRegisterSnapshot(ref StringBuilder sb)
        {
            foreach (RegisterViewModel registerVM in m_readOnlyRegistersList)
            {
                // The address is at least four hex digits with no prefix, while the value is the
                // "0x" display string. Address 0x210 showing "0x3F" gives "0210:0x3F".
                sb.Append(registerVM.RegisterAddress.ToString("X4") + ":" + registerVM.RegisterValue + "\r\n");
            }
        }

        /// <summary>
        /// Returns true when no register on this page matches, so pages without matches never fail
        /// an import.
        /// </summary>
        public bool ImportRegisterSnapshot(List<RegisterData> registerDataList)
        {
            List<RegisterViewModel> registerViewModelList = new List<RegisterViewModel>();
            foreach (RegisterViewModel registerVM in m_readOnlyRegistersList)
            {
                foreach (RegisterData registerData in registerDataList)
                {
                    // Read-only registers are skipped even when the file lists them. An address
                    // given twice matches twice: the later value is shown, and the register is
                    // sent twice with that value.
                    if (registerData.RegisterAddress == registerVM.RegisterAddress && registerVM.SetValueEnabled)
                    {
                        // Formatting as X8 and parsing back as unsigned keeps the bits of a
                        // negative int, so -1 becomes 0xFFFFFFFF.
                        registerVM.UpdateViewWithData(Convert.ToUInt32(registerData.RegisterValue.ToString("X8"), 16));
                        registerViewModelList.Add(registerVM);
                    }
                }
            }
            // One batch write covers all matched registers, and it runs only after their views
            // were updated.
            if ((registerViewModelList.Count > 0) && (!SetListOfRegisters(registerViewModelList)))
                    return false;

            return true;
        }
    }
}
