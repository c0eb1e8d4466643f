/*
 * Shows one device as a node in the navigation tree, with its modules as child nodes. The modules
 * sit in a private writable list, and the base class only gets a read-only view of it. That means
 * modules can be added or cleared only through the methods here. Each module is stored as a new
 * node whose parent is this device, and module IDs are kept unique by checking the list before
 * each add.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using obviro.mm.avt.GenericControls.PanelView.ViewModels;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;

namespace obviro.mm.avt.CodecPlugin.Dirana3.DataCalibration.ViewModels
{
    public class DeviceViewModel : BaseNavigationNodeViewModel
    {
        
        #region Public Properties
        /// <summary>
        /// The automation identifier is the node's display text, so it changes whenever the device
        /// name changes.
        /// </summary>
        public string AutomationID
        {
            get { return this.DisplayText; }
        }
        #endregion

        /// <summary>
        /// This is the writable list behind ChildNodes. Outside code only sees the read-only
        /// wrapper handed to the base class.
        /// </summary>
        private ObservableCollection<INavigationNodeViewModel> m_ModuleDefinitionsInternalList;
        #region Constructors
        public DeviceViewModel(string deviceName, uint deviceId, BaseNavigationNodeViewModel parentNode)
            : base(deviceName, deviceId, null, parentNode)
        {
            m_ModuleDefinitionsInternalList = new ObservableCollection<INavigationNodeViewModel>();
            // The read-only wrapper passes on the inner list's change notifications, so bound
            // views update after each Add or Clear.
            base.Initialize(new ReadOnlyObservableCollection<INavigationNodeViewModel>(m_ModuleDefinitionsInternalList));
        }

        #endregion

        #region Public APIs
        
        /// <summary>
        /// Gets the module definition for the particular moduleId.
        /// </summary>
        /// <param name="moduleId"></param>
        /// <returns></returns>
        public ModuleDefinitionViewModel GetModuleDefinition(uint moduleId)
        {
            // This is a linear search over the children. The first node with a matching ID is
            // returned, and null is returned when there is none.
            foreach (ModuleDefinitionViewModel modDef in this.ChildNodes)
            {
                if (modDef.ID == moduleId)
                {
                    return modDef;
                }
            }
            return null;
        }
        /// <summary>
        /// Adds a module to the local device.
        /// </summary>
        /// <param name="moduleDefinition"></param>
        /// <returns></returns>
        public Boolean AddModuleDefinition(ModuleDefinitionViewModel moduleDefinition)
        {
            //make sure that this module is not present already.
            if (this.GetModuleDefinition(moduleDefinition.ID) != null)
            {
                return false;
            }

            // The argument itself is not stored. A new node is built from its name and ID, with
            // this device as the parent.
            m_ModuleDefinitionsInternalList.Add(new ModuleDefinitionViewModel(moduleDefinition.DisplayText, moduleDefinition.ID, this));
            return true;
        }

        public Boolean InitializeModuleDefinitionList(IList<ModuleDefinition> moduleDefinitionsList)
        {
            Boolean returnStatus = false;
            // The list is cleared first, so afterwards it holds only the modules from the input
            // list, in input order.
            this.ClearModulesList();
            foreach (ModuleDefinition moduleDefinition in moduleDefinitionsList)
            {
                //append 
                if (this.AddModuleDefinition(new ModuleDefinitionViewModel(moduleDefinition.ModuleName,
                                                                moduleDefinition.ModuleID, this)) == false)
                {
                    //if adding failed, then return false at the end.
                    returnStatus = true;
                }
            }
            // The result is false if any module ID appears more than once in the input. For IDs
            // [4, 7, 4], modules 4 and 7 are kept, the second 4 is dropped, and the method returns
            // false.
            if(returnStatus)
            {
                return false;
            }
            return true;
        }
        public void ClearModulesList()
        {
            m_ModuleDefinitionsInternalList.Clear();
        }
        #endregion
    }
}
