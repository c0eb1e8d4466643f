/*
 * Presents the custom module list to a WPF view and keeps it in step with the module database and
 * module manager singletons. The constructor subscribes to the module manager's changes, loads the
 * list, sets the panel visibility and count text, then runs OnModelChangedRefresh, which the
 * manager can also call later. The add, update and delete methods pass the change to the database
 * and then read the whole list back from it. Usage text and hyperlink state are written onto each
 * AMDBModuleInfo item, keyed by its m_ID1.
 */
using QACT_v3.OpenDspDesigner.ModuleManager;
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;

namespace QACT_v3.OpenDspDesigner.ModuleManager.Views
{
    /// <summary>
    /// Property change events reach the view only through OnPropertyChanged, so any state the view
    /// must redraw has to raise it.
    /// </summary>
    public class ModuleManagerCustomViewModel : INotifyPropertyChanged ,IModelDependentViewModel
    {
        /// <summary>
        /// This backing field is written by the QCDataVisible setter, but the getter never reads
        /// it.
        /// </summary>
        public Visibility m_QCDataVisible = Visibility.Hidden;
        public Visibility m_QCDataVisibleInit = Visibility.Hidden;
        private string m_ModulesNumberData = "";
        /// <summary>
        /// Visible whenever at least one module is loaded, and Hidden otherwise. An assignment only
        /// raises the change event, and the value bound to the view is worked out again from the
        /// count.
        /// </summary>
        public Visibility QCDataVisible {
            get
            {
                if (this.GetModulesCount() > 0)
                    return Visibility.Visible;
                else
                    return Visibility.Hidden;
            }
            set { this.m_QCDataVisible = value; OnPropertyChanged("QCDataVisible"); }
        }
        /// <summary>
        /// Works as the opposite panel to QCDataVisible. It is Hidden while any module is loaded
        /// and Hidden when ModuleManager.ViewType is false. With zero modules and ViewType true it
        /// is Visible.
        /// </summary>
        public Visibility QCDataVisibleInit { 
            get
            {
                if (this.GetModulesCount() > 0)
                    return Visibility.Hidden;
                else if (ModuleManager.ViewType == false)
                    return Visibility.Hidden;
                else
                    return Visibility.Visible;
            }
            set { this.m_QCDataVisibleInit = value; OnPropertyChanged("QCDataVisibleInit"); } 
        }


        private List<AMDBModuleInfo> m_ModConfigData;
        public List<AMDBModuleInfo> ModConfigData
        {
            get
            {
                return this.m_ModConfigData;
            }
            set
            {
                m_ModConfigData = value;
                OnPropertyChanged("ModConfigData");
            }
        }
        /// <summary>
        /// Holds the count text for the view. With three modules it reads "3 modules listed".
        /// </summary>
        public String ModulesNumberData
        {
            get
            {
                return this.m_ModulesNumberData;
            }
            set
            {
                m_ModulesNumberData = value;
                OnPropertyChanged("ModulesNumberData");
            }
        }

        /// <summary>
        /// These four auto-properties raise no change event themselves. OnModelChangedRefresh
        /// raises the events for them by hand once it has set them.
        /// </summary>
        public Visibility ViewTypeRTC { get; set; }
        public Visibility ViewTypeOffline { get; set; }
        public Boolean ViewType { get; set; }
        public Boolean ViewTypeOnline { get; set; }
        internal ModuleManagerCustomViewModel()
        {
            // Registers for change callbacks, so OnModelChangedRefresh can be called again later.
            // This must happen before the list is loaded.
            ModuleManager objModuleManager = ModuleManager.GetInstance();
            objModuleManager.SubscribeToChnages(this);


            CustomModuleInfoDatabase objCustomModules = CustomModuleInfoDatabase.GetInstance();
            // ModConfigData must be set before GetModulesCount or either visibility getter runs,
            // because those read its Count.
            this.ModConfigData = objCustomModules.GetModuleInfoDatabase();
            if (this.GetModulesCount() > 0)
            {
                this.QCDataVisible = Visibility.Visible;
                this.QCDataVisibleInit = Visibility.Hidden;
            }
            else
            {
                this.QCDataVisible = Visibility.Hidden;
                this.QCDataVisibleInit = Visibility.Visible;
            }
            this.ModulesNumberData = ModConfigData.Count.ToString() + " modules listed";

            this.ViewType = ModuleManager.ViewType;
            this.ViewTypeOnline = !ModuleManager.ViewType;
            if (this.ViewTypeOnline)
            {
                this.ViewTypeRTC = Visibility.Visible;
                this.ViewTypeOffline = Visibility.Hidden;
            }
            else
            {
                this.ViewTypeRTC = Visibility.Hidden;
                this.ViewTypeOffline = Visibility.Visible;
            }
            // Fills in the usage text that the loading steps above do not compute.
            this.OnModelChangedRefresh();
        }

        /// <summary>
        /// Reloads the list, then asks the module manager which use cases reference each loaded
        /// module. The answer comes back as a dictionary from m_ID1 to use-case names. For example,
        /// if the map is {7: ["a","b"]}, an item of type 0 with m_ID1 7 becomes "In 2 use cases"
        /// with its hyperlink enabled.
        /// </summary>
        public void OnModelChangedRefresh()
        {
            CustomModuleInfoDatabase objCustomModules = CustomModuleInfoDatabase.GetInstance();
            this.ModConfigData = objCustomModules.GetModuleInfoDatabase();

            if (this.m_ModConfigData.Count > 0)
            {
                this.QCDataVisible = Visibility.Visible;
                this.QCDataVisibleInit = Visibility.Hidden;
            }
            else
            {
                this.QCDataVisible = Visibility.Hidden;
                this.QCDataVisibleInit = Visibility.Visible;
            }

            // This text has two spaces before "modules", unlike the text set in the other methods.
            this.ModulesNumberData = this.m_ModConfigData.Count.ToString() + "  modules listed";

            ModuleManager objModuleManager = ModuleManager.GetInstance();
           
            Dictionary<uint, List<string>> usageinfo = objModuleManager.GetModuleUsageInfo(this.m_ModConfigData);
            // A null usage map ends the refresh here. The view-type flags and their change events
            // below are then left unchanged.
            if (null == usageinfo)
            {
                return;
            }
            

            foreach (AMDBModuleInfo item in this.m_ModConfigData)
            {
                try
                {
                    // Only modules of type 0 get usage text. Every other type gets an empty
                    // string.
                    if (item.m_Moduletype == 0)
                    {
                        if (usageinfo.ContainsKey(item.m_ID1))
                        {
                            item.m_ModuleUsage = "In " + usageinfo[item.m_ID1].Count.ToString() + " use cases";
                            item.m_ModuleUsageContent = usageinfo[item.m_ID1];
                            // A key mapped to an empty list still yields "In 0 use cases", and the
                            // hyperlink stays disabled.
                            if (usageinfo[item.m_ID1].Count != 0)
                            {
                                item.HyperLinkEnable = true;
                            }
                            else
                            {
                                item.HyperLinkEnable = false;
                            }
                        }
                        else
                        {
                            item.m_ModuleUsage = "In 0 use cases";
                            item.HyperLinkEnable = false;
                        }
                    }   
                    else
                    {
                        item.m_ModuleUsage = "";
                    }    
                }
                catch (Exception)
                {
                    item.m_ModuleUsage = "In 0 use cases";
                }
            }


            ViewType = ModuleManager.ViewType;
            ViewTypeOnline = !ModuleManager.ViewType;


            if (ViewTypeOnline)
            {
                ViewTypeRTC = Visibility.Visible;
                ViewTypeOffline = Visibility.Hidden;
            }
            else
            {
                ViewTypeRTC = Visibility.Hidden;
                ViewTypeOffline = Visibility.Visible;
            }
            // These events let bindings on the auto-properties pick up the new view type.
            OnPropertyChanged("ViewType");
            OnPropertyChanged("ViewTypeOnline");
            OnPropertyChanged("ViewTypeRTC");
            OnPropertyChanged("ViewTypeOffline");


        }
        /// <summary>
        /// Reloads the list after the database update. Usage text, count text and panel visibility
        /// are left as they are until the next refresh.
        /// </summary>
        public void UpdateModuleInfo()
        {
            CustomModuleInfoDatabase objCustomModules = CustomModuleInfoDatabase.GetInstance();
            objCustomModules.UpdateModule();
            this.ModConfigData = objCustomModules.GetModuleInfoDatabase();// Function to update the Module Info from Config files.
        }
        public void UpdateModuleInfo(AMDBModuleInfo oldModule, AMDBModuleInfo newModule)
        {
            CustomModuleInfoDatabase objCustomModules = CustomModuleInfoDatabase.GetInstance();
            objCustomModules.UpdateModule(oldModule, newModule);
            this.ModConfigData = objCustomModules.GetModuleInfoDatabase();// Function to update the Module Info from Config files.
        }

        /// <summary>
        /// Adds the module, then works out usage for the new item alone by passing a one-element
        /// list to the manager. The other items keep their existing usage values.
        /// </summary>
        public void AddModule(AMDBModuleInfo Modcontent)
        {
            CustomModuleInfoDatabase objCustomModules = CustomModuleInfoDatabase.GetInstance();
            objCustomModules.AddModule(Modcontent);
            this.ModConfigData = objCustomModules.GetModuleInfoDatabase();// Function to update the Module Info from Config files.
            // Here visibility changes only toward the populated state, since the list has just
            // grown. The empty state is set by DeleteModule.
            if (ModConfigData.Count > 0)
            {
                QCDataVisible = Visibility.Visible;
                QCDataVisibleInit = Visibility.Hidden;
            }

            ModuleManager objManagerInstance = ModuleManager.GetInstance();
            List<AMDBModuleInfo> obj = new List<AMDBModuleInfo>();
            obj.Add(Modcontent);
            Dictionary<uint, List<string>> usageinfo = objManagerInstance.GetModuleUsageInfo(obj);

            // The checks run in this order so the indexer is used only when the key is present.
            if (usageinfo.Count > 0 && usageinfo.ContainsKey(Modcontent.m_ID1) && Modcontent.m_Moduletype == 0)
            {
                Modcontent.m_ModuleUsage = "In " + usageinfo[Modcontent.m_ID1].Count.ToString() + " use cases";
                Modcontent.m_ModuleUsageContent = usageinfo[Modcontent.m_ID1];
                if (usageinfo[Modcontent.m_ID1].Count != 0)
                {
                    Modcontent.HyperLinkEnable = true;
                }
                else
                {
                    Modcontent.HyperLinkEnable = false;
                }
            }
            else if(Modcontent.m_Moduletype == 0)
            {
                Modcontent.m_ModuleUsage = "In 0 use cases";
                Modcontent.HyperLinkEnable = false;
            }
            else
            {
                Modcontent.m_ModuleUsage = "";
            }
            //console text
            ModulesNumberData = ModConfigData.Count.ToString() + " modules listed";
        }

        /// <summary>
        /// Returns whatever the database's FindModule reports for this module.
        /// </summary>
        public Boolean ModuleAlreadyExists(AMDBModuleInfo Modcontent)
        {
            CustomModuleInfoDatabase objCustomModules = CustomModuleInfoDatabase.GetInstance();
            return objCustomModules.FindModule(Modcontent);
        }

        /// <summary>
        /// Unlike AddModule, this sets both visibility states, so deleting the last module shows
        /// the empty panel again.
        /// </summary>
        public void DeleteModule(AMDBModuleInfo Modcontent)
        {
            CustomModuleInfoDatabase objCustomModules = CustomModuleInfoDatabase.GetInstance();
            objCustomModules.DeleteModule(Modcontent);
            // Function to update the Module Info from Config files.
            this.ModConfigData = objCustomModules.GetModuleInfoDatabase();
            //console text
            ModulesNumberData = ModConfigData.Count.ToString() + " modules listed";
            if (ModConfigData.Count > 0)
            {
                QCDataVisible = Visibility.Visible;
                QCDataVisibleInit = Visibility.Hidden;


            }
            else
            {
                QCDataVisible = Visibility.Hidden;
                QCDataVisibleInit = Visibility.Visible;
            }
        }
        
        #region fileds to implement INotifyPropertyChanged interface

        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
            {
    
                // Copying the handler to a local first means a handler removed after the null
                // check cannot cause a call on null.
                PropertyChangedEventHandler handler = this.PropertyChanged;
                
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }

        #endregion

        /// <summary>
        /// Throws if ModConfigData has not been assigned. The constructor assigns it before any
        /// read.
        /// </summary>
        internal int GetModulesCount()
        {
            return ModConfigData.Count;
        }

    }
}
