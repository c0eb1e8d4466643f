/*
 * Shows the PID definitions that belong to the selected module. SelectedModuleChanged looks up the
 * module's PID IDs in the PID database and replaces SelectedModulePIDDefinitions with the result,
 * or sets it to null when no module is given. The setter raises PropertyChanged so the bound list
 * redraws.
 */
using obviro.mm.avt.CodecPlugin.Dirana3.Models;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
using System.ComponentModel;
using System.Windows;
using System.Collections.ObjectModel;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    public class ModuleDetailsBrowserViewModel : DependencyObject, INotifyPropertyChanged, IModuleModifier
    {
        PIDDataBase m_pIdDataBase;
        ObservableCollection<PIDDefinition> m_SelectedModulePIDDefinitions;

        ///////////////////////////////////////////////
        ///            Interface Methods              ///
        ////////////////////////////////////////////////
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        ///////////////////////////////////
        /////    INTERFACE PROPERTY    /////
        /////////////////////////////////
        public ObservableCollection<PIDDefinition> SelectedModulePIDDefinitions
        {
            set
            {
                m_SelectedModulePIDDefinitions = value;
                RaisePropertyChanged("SelectedModulePIDDefinitions");
            }
            get { return m_SelectedModulePIDDefinitions; }
        }

        internal ModuleDetailsBrowserViewModel(PIDDataBase pIdDataBase)
        {
            m_pIdDataBase = pIdDataBase;
        }

        /// <summary>
        /// Replaces the whole collection on each call instead of editing it, so the view always
        /// gets a fresh list; a null module clears the display.
        /// </summary>
        public void SelectedModuleChanged(ModuleDefinition moduleDefinition)
        {
            if (moduleDefinition != null)
            {
                SelectedModulePIDDefinitions = m_pIdDataBase.GetPIDByID(moduleDefinition.PIDList);

            }
            else
            {
                SelectedModulePIDDefinitions = null;
            }
        }

    }
}
