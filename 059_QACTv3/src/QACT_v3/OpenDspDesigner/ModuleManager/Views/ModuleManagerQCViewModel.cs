/*
 * Holds the module list for a module manager screen and derives from it the text, visibility flags
 * and per-module usage strings that the view binds to. Each load path (construction, a model
 * change notice, an XML import, a wipe) fetches the whole list again from the shared
 * QCModuleInfoDatabase instance and raises change notices so the view re-reads. Usage counts come
 * from the shared ModuleManager as a dictionary keyed by m_ID1 and are written onto each module
 * entry. The view type flags are read from the static ModuleManager.ViewType on construction and
 * on each model change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace QACT_v3.OpenDspDesigner.ModuleManager.Views
{
    public class ModuleManagerQCViewModel : INotifyPropertyChanged, IModelDependentViewModel
    {
        /// <summary>
        /// Setters store into these fields, but the QCDataVisible and QCDataVisibleInit getters
        /// never read them; the getters compute their values from the current module count each
        /// time.
        /// </summary>
        public Visibility m_QCDataVisible = Visibility.Hidden;
        public Visibility m_QCDataVisibleInit = Visibility.Hidden;
        private string m_ModulesNumberData = "";

        public Visibility QCDataVisible
        {
            // Visible as soon as at least one module is loaded, so assigning a value only raises
            // the change notice and the view then re-reads this computed result.
            get
            {
                if (GetModulesCount() > 0)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
            set
            {
                m_QCDataVisible = value;
                OnPropertyChanged("QCDataVisible");
            }
        }

        public Visibility QCDataVisibleInit
        {
            get
            {
                // Shown only when no modules are loaded and ModuleManager.ViewType is true; for
                // example 0 modules with ViewType false still gives Hidden.
                if (GetModulesCount() > 0 || (ModuleManager.ViewType == false))
                    return Visibility.Hidden;
                else
                    return Visibility.Visible;
            }
            set
            {
                m_QCDataVisibleInit = value;
                OnPropertyChanged("QCDataVisibleInit");
            }
        }

        private uint m_procID;
        private List<AMDBModuleInfo> m_ModConfigData;
        public List<AMDBModuleInfo> ModConfigData
        {
            get { return m_ModConfigData; }
            set 
            {
                m_ModConfigData = value;
                OnPropertyChanged("ModConfigData");
            }
        }

        public string ModulesNumberData
        {
            get { return m_ModulesNumberData; }
            set
            {
                m_ModulesNumberData = value;
                OnPropertyChanged("ModulesNumberData");
            }
        }

        /// <summary>
        /// These auto-properties raise no notice of their own, so OnModelChangedRefresh raises one
        /// for each after updating them.
        /// </summary>
        public Visibility ViewTypeRTC { get; set; }
        public bool ViewType { get; set; }
        public bool ViewTypeOnline { get; set; } 

        internal ModuleManagerQCViewModel()
        {
            ModuleManager modmanager = ModuleManager.GetInstance();
            // Registers this instance with the ModuleManager, which is expected to call
            // OnModelChangedRefresh on model changes.
            modmanager.SubscribeToChnages(this);
            QCModuleInfoDatabase modDB = QCModuleInfoDatabase.GetInstance();
            // ModConfigData must be set before GetModulesCount runs, since that reads the backing
            // list directly.
            ModConfigData = modDB.GetModuleInfoDatabase();
            if (GetModulesCount() > 0)
            {
                QCDataVisible = Visibility.Visible;
                QCDataVisibleInit = Visibility.Hidden;
            }
            else
            {
                QCDataVisible = Visibility.Hidden;
                QCDataVisibleInit = Visibility.Visible;

            }
            ViewType = ModuleManager.ViewType;
            ViewTypeOnline = !ModuleManager.ViewType;
            // The RTC part is shown only in the online view, that is when ModuleManager.ViewType
            // is false.
            if (ViewTypeOnline)
            {
                ViewTypeRTC = Visibility.Visible;
            }
            else
            {
                ViewTypeRTC = Visibility.Hidden;
            }
            ModulesNumberData = ModConfigData.Count.ToString() + " modules listed";

            // The list is fetched again here so that the usage strings are filled in, which the
            // steps above do not do.
            OnModelChangedRefresh();
        }

        /// <summary>
        /// Reloads the list, resets count text and visibility, fills the usage fields of each
        /// module from the ModuleManager, then updates the view type flags.
        /// </summary>
        public void OnModelChangedRefresh()
        {
            QCModuleInfoDatabase modDB = QCModuleInfoDatabase.GetInstance();
            ModConfigData = modDB.GetModuleInfoDatabase();

            if (m_ModConfigData.Count > 0)
            {
                QCDataVisible = Visibility.Visible; ;
                QCDataVisibleInit = Visibility.Hidden;
            }
            else
            {
                QCDataVisible = Visibility.Hidden;
                QCDataVisibleInit = Visibility.Visible;
            }

            ModulesNumberData = m_ModConfigData.Count.ToString() + " modules listed";

            ModuleManager mm = ModuleManager.GetInstance();
            Dictionary<uint, List<string>> modUsageDict = mm.GetModuleUsageInfo(m_ModConfigData);
            // With no usage data the method returns here, leaving the usage fields and the view
            // type flags as they were.
            if (modUsageDict == null)
                return;
            foreach (AMDBModuleInfo moduleInfo in m_ModConfigData)
            {
                try
                {
                    // Only modules of type 0 get a usage count; any other type gets an empty usage
                    // string. For example, an m_ID1 mapped to a list of 3 names gives "In 3 use
                    // cases" and enables the hyperlink, while a key mapped to an empty list gives
                    // "In 0 use cases" with the hyperlink off.
                    if (moduleInfo.m_Moduletype == 0)
                    {
                        if (modUsageDict.ContainsKey(moduleInfo.m_ID1))
                        {
                            moduleInfo.m_ModuleUsage = "In " + modUsageDict[moduleInfo.m_ID1].Count.ToString() + " use cases";
                            moduleInfo.m_ModuleUsageContent = modUsageDict[moduleInfo.m_ID1];
                            if (modUsageDict[moduleInfo.m_ID1].Count != 0)
                                moduleInfo.HyperLinkEnable = true;
                            else
                                moduleInfo.HyperLinkEnable = false;
                        }
                        else
                        {
                            moduleInfo.m_ModuleUsage = "In 0 use cases";
                            moduleInfo.HyperLinkEnable = false;
                        }
                    }
                    else
                    {
                        moduleInfo.m_ModuleUsage = "";
                    }
                    
                }
                catch (Exception)
                {
                    moduleInfo.m_ModuleUsage = "In 0 use cases";
                }
            }
            ViewType = ModuleManager.ViewType;
            ViewTypeOnline = !ModuleManager.ViewType;
            if (ViewTypeOnline == true)
            {
                ViewTypeRTC = Visibility.Visible;
            }
            else
            {
                ViewTypeRTC = Visibility.Hidden;
            }
            OnPropertyChanged("ViewType");
            OnPropertyChanged("ViewTypeOnline");
            OnPropertyChanged("ViewTypeRTC");
        }

        /// <summary>
        /// Clears the shared database and reloads, so the list and count text match the now empty
        /// store; visibility is then set straight to the empty state.
        /// </summary>
        public void DeleteAllData()
        {
            QCModuleInfoDatabase modDB = QCModuleInfoDatabase.GetInstance();
            modDB.DeleteAllData();
            ModConfigData = modDB.GetModuleInfoDatabase();
            ModulesNumberData = m_ModConfigData.Count.ToString() + " modules listed";
            QCDataVisible = Visibility.Hidden;
            QCDataVisibleInit = Visibility.Visible;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so nothing is raised.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// With overwrite the database content is replaced and addedList is left as passed in;
        /// otherwise only the delta is merged and addedList receives what FillDeltaData returns.
        /// Afterwards the list, count text, visibility and usage strings are rebuilt in the same
        /// way as in OnModelChangedRefresh, but without updating the view type flags.
        /// </summary>
        public void ParseAVSXmlFile(string filecontent, bool overwrite, ref List<AMDBModuleInfo> addedList)
        {
            QCModuleInfoDatabase modDB = QCModuleInfoDatabase.GetInstance();
            if (overwrite)
                modDB.FillData(filecontent);
            else
            {
                addedList = modDB.FillDeltaData(filecontent);
            }
            ModConfigData = modDB.GetModuleInfoDatabase();
            ModulesNumberData = m_ModConfigData.Count.ToString() + " modules listed";

            if(m_ModConfigData.Count > 0)
            {
               QCDataVisible = Visibility.Visible; ;
               QCDataVisibleInit = Visibility.Hidden;
            }
            else
            {
                QCDataVisible = Visibility.Hidden;
                QCDataVisibleInit = Visibility.Visible;
            }

            ModuleManager mm = ModuleManager.GetInstance();
            Dictionary<uint, List<string>> modUsageDict = mm.GetModuleUsageInfo(m_ModConfigData);

            foreach (AMDBModuleInfo moduleInfo in m_ModConfigData)
            {
                try
                {
                    if (moduleInfo.m_Moduletype == 0)
                    {
                        if (modUsageDict.ContainsKey(moduleInfo.m_ID1))
                        {
                            moduleInfo.m_ModuleUsage = "In " + modUsageDict[moduleInfo.m_ID1].Count.ToString() + " use cases";
                            moduleInfo.m_ModuleUsageContent = modUsageDict[moduleInfo.m_ID1];
                            if (modUsageDict[moduleInfo.m_ID1].Count != 0)
                                moduleInfo.HyperLinkEnable = true;
                            else
                                moduleInfo.HyperLinkEnable = false;
                        }
                        else
                        {
                            moduleInfo.m_ModuleUsage = "In 0 use cases";
                            moduleInfo.HyperLinkEnable = false;
                        }
                    }
                    else
                    {
                        moduleInfo.m_ModuleUsage = "";
                    }
                }
                catch (Exception)
                {
                    moduleInfo.m_ModuleUsage = "In 0 use cases";
                }
            }
        }

        public void ParseAVSXmlFile(string filecontent, bool overwrite, ref List<AMDBModuleInfo> addedList, ref uint procid)
        {
            QCModuleInfoDatabase modDB = QCModuleInfoDatabase.GetInstance();
            // The processor ID is read from the same XML content before parsing and is stored both
            // in m_procID and in the caller's procid.
            m_procID = procid = modDB.GetProcID(filecontent);
            ParseAVSXmlFile(filecontent, overwrite, ref addedList);
        }

        /// <summary>
        /// Only ModConfigData is reloaded here; count text, visibility and usage strings keep their
        /// earlier values until another refresh path runs.
        /// </summary>
        public void UpdateQCModuleInfo(AMDBModuleInfo Module)
        {
            QCModuleInfoDatabase modDB = QCModuleInfoDatabase.GetInstance();
            modDB.UpdateModule(Module);
            this.ModConfigData = modDB.GetModuleInfoDatabase();
        }


        #region Private Functions

        internal int GetModulesCount()
        {
            return m_ModConfigData.Count;
        }

        #endregion



    }
}
