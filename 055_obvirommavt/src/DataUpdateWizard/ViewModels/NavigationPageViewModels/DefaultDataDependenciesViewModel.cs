namespace obviro.mm.avt.DataUpdateWizard.ViewModels.NavigationPageViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Collections.ObjectModel;
    using System.Windows.Media;
    using System.Windows.Controls;
    using System.Linq;
    using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
    using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
    using obviro.mm.avt.UtilityLib.DefaultDataNS;

    ///<summary>
    ///This class is a ViewModel for Default data Dependencies Associated with a param
    ///</summary>
    internal class DefaultDataDependenciesViewModel : INotifyPropertyChanged
    {
        #region Private Members

        /// <summary>
        /// private member variable to hold DUWController object.
        /// </summary>
        private IMDW_ControllerHost m_duwController;

        /// <summary>
        /// private member variable to hold param id for a param definition.
        /// </summary>
        private UInt32 m_ParamID;

        /// <summary>
        /// private member variable to hold module id for a module definition.
        /// </summary>
        private UInt32 m_ModuleID;

        /// <summary>
        /// private member variable to hold the param Data Compare View Control.
        /// </summary>
        private Control m_paramDataCompareViewControl;

        /// <summary>
        /// private member variables to hold the session and reference param definitions.
        /// </summary>
        private IParamDefinition m_sessionParamDefinition;
        private IParamDefinition m_referenceParamDefinition;

        #endregion



        #region Events

        /// <summary>
        /// This event is raised in order to notify the updation of the UCs to be presented, once a default dependency row is selected from the list.
        /// </summary>
        public event Action<KeyValuePair<Control, Control>> OnControlUpdateRequested;


        /// <summary>
        /// This event notifies the listeners that a certain property has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Use to raise the PropertyChanged event 
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion



        #region Public Properties

        /// <summary>
        /// Public property for the private member 'm_DefaultDataDependenciesList'
        /// </summary>
        private ObservableCollection<KeyValuePair<SolidColorBrush, DefaultDataDependencies>>
            m_DefaultDataDependenciesList;
        private ReadOnlyObservableCollection<KeyValuePair<SolidColorBrush, DefaultDataDependencies>>
            m_ReadOnlyDefaultDataDependenciesList;
        public ReadOnlyObservableCollection<KeyValuePair<SolidColorBrush, DefaultDataDependencies>>
            DefaultDataDependenciesList { get { return m_ReadOnlyDefaultDataDependenciesList; } }

        /// <summary>
        /// Public Property for the private member 'm_SelectedDefaultDataDependencies'
        /// </summary>
        private KeyValuePair<SolidColorBrush, DefaultDataDependencies> m_SelectedDefaultDataDependencies;
        /// <summary>
        /// Defaults to a pair whose Value is null until a row is selected.
        /// OnControlUpdateRequested_UpdateGenericTreeView checks for this.
        /// </summary>
        public KeyValuePair<SolidColorBrush, DefaultDataDependencies> SelectedDefaultDataDependencies
        {
            get
            {
                return m_SelectedDefaultDataDependencies;
            }
            set
            {
                m_SelectedDefaultDataDependencies = value;
                RaisePropertyChanged("SelectedDefaultDataDependencies");
            }
        }


        public bool NoDependenciesExist
        {
            get
            {
                // Only meaningful after the constructor has built the read-only wrapper. No change
                // notification is raised for it.
                return (m_ReadOnlyDefaultDataDependenciesList.Count == 0) ? true : false;
            }
        }

        #endregion



        #region Constructor

        /// <summary>
        /// constructor for DefaultDataDependenciesViewModel object
        /// </summary>
        /// <param name="duwController">Object of type IMDW_ControllerHost.</param>
        public DefaultDataDependenciesViewModel(IMDW_ControllerHost duwController, UInt32 paramId, UInt32 moduleId, Control paramDataCompareViewControl, Action<DefaultDataDependencies> AddColumns)
        {
            IModuleDefinition sessionModuleDefinition = null;
            IModuleDefinition referenceModuleDefinition = null;

            // The cast throws unless duwController is a ControllerHost, so other
            // IMDW_ControllerHost implementations cannot be passed here.
            ControllerHost controllerHost = (ControllerHost)duwController;

            controllerHost.GetSessionAndReferenceModuleDefinition(moduleId, paramId, out sessionModuleDefinition, out referenceModuleDefinition);

            // The casts throw unless the matched definitions are DSPParamDefinition. When a module
            // definition is null or has no param with this id, the field stays null, and
            // CompareDependencies treats it as an empty dependency list. The callee's out
            // parameters come in the order reference, session, so each local holds the other
            // definition than its name says, and each field is filled from the other local.
            if (referenceModuleDefinition != null)
                m_sessionParamDefinition = (DSPParamDefinition)referenceModuleDefinition.ParamDefinitions.FirstOrDefault(paramDef => paramDef.ParamId == paramId);

            if (sessionModuleDefinition != null)
                m_referenceParamDefinition = (DSPParamDefinition)sessionModuleDefinition.ParamDefinitions.FirstOrDefault(paramDef => paramDef.ParamId == paramId);


            m_duwController = duwController;
            m_paramDataCompareViewControl = paramDataCompareViewControl;
            m_ParamID = paramId;
            m_ModuleID = moduleId;



            // Must exist before CompareDependencies runs, because that method only appends to it.
            m_DefaultDataDependenciesList = new ObservableCollection<KeyValuePair<SolidColorBrush, DefaultDataDependencies>>();



            // Fills the list before the read-only wrapper and the AddColumns calls below, so both
            // see the complete comparison result.
            CompareDependencies();

            // The wrapper is a live view of the same collection, so the binding cannot modify it
            // but would see later additions.
            m_ReadOnlyDefaultDataDependenciesList = new ReadOnlyObservableCollection<KeyValuePair<SolidColorBrush, DefaultDataDependencies>>(m_DefaultDataDependenciesList);


            // AddColumns is called once per dependency, in the order CompareDependencies added
            // them.
            foreach (KeyValuePair<SolidColorBrush, DefaultDataDependencies> dependency in m_ReadOnlyDefaultDataDependenciesList)
            {
                AddColumns(dependency.Value);
            }


        }

        #endregion



        #region Private functions

        /// <summary>
        /// This function compares the default dependency lists and populates the DefaultDataDependenciesList appropriately
        /// For created dependencies a corresponding value of SolidColorBrush is added and for deleted dependencies a corresponding 
        /// value of SolidColorBrush is added. For unchanged or edited dependencies, the payload is compared and corredponding value is added 
        /// in DefaultDataDependenciesList
        /// </summary>
        private void CompareDependencies()
        {
            // Start empty so that a null param definition behaves like a definition with no
            // dependencies.
            List<DefaultDataDependencies> referenceDependencyList = new List<DefaultDataDependencies>();
            List<DefaultDataDependencies> sessionDependencyList = new List<DefaultDataDependencies>();


            if (m_referenceParamDefinition != null)
                referenceDependencyList = ((DSPParamDefinition)m_referenceParamDefinition).DefaultDependencyList.ToList<DefaultDataDependencies>();

            if (m_sessionParamDefinition != null)
                sessionDependencyList = ((DSPParamDefinition)m_sessionParamDefinition).DefaultDependencyList.ToList<DefaultDataDependencies>();




            //if reference dependency list is empty that means previous dependency were deleted and only new dependencies are there in Session Dependency List
            if (referenceDependencyList.Count == 0)
            {
                // Both lists empty takes this branch and adds nothing. Otherwise every session
                // entry is marked gray and the payload comparison is skipped.
                foreach (DefaultDataDependencies dependency in sessionDependencyList)
                {
                    m_DefaultDataDependenciesList.Add(new KeyValuePair<SolidColorBrush, DefaultDataDependencies>(Brushes.Gray, dependency));
                }

                return;
            }

            // if session dependency is empty that means everything in Reference Dependency list has been deleted or all new dependencies have been deleted in session.

            if (sessionDependencyList.Count == 0)
            {
                // Only reached when the reference list is not empty. Every reference entry is
                // marked blue.
                foreach (DefaultDataDependencies dependency in referenceDependencyList)
                {
                    m_DefaultDataDependenciesList.Add(new KeyValuePair<SolidColorBrush, DefaultDataDependencies>(Brushes.Blue, dependency));
                }

                return;
            }


            // if session dependency is greater than reference dependency, that means there are new dependencies added.
            // if reference dependency is greater than session dependency then there are deleted dependencies.




            if (referenceDependencyList.Count > sessionDependencyList.Count)
            {

                // Walks the reference list when it is strictly longer. Each entry is black if
                // payloads match, red if they differ, and blue if the session list lacks it.
                foreach (DefaultDataDependencies dependency in referenceDependencyList)
                {
                    // Contains uses the default equality of DefaultDataDependencies, so the colour
                    // depends on how that type defines equality.
                    if (sessionDependencyList.Contains(dependency))
                    {
                        byte[] sessionParamPayload = null;
                        byte[] referenceParamPayload = null;

                        // Each definition fills its own payload for the same dependency key. The
                        // two arrays are then compared byte by byte.
                        m_sessionParamDefinition.GetDefaultPayload(dependency, out sessionParamPayload);
                        m_referenceParamDefinition.GetDefaultPayload(dependency, out referenceParamPayload);

                        // True means the payloads differ, so the negation below selects black for
                        // identical data.
                        bool payloadsDifferent = ComparePayloads(sessionParamPayload, referenceParamPayload);

                        if (!payloadsDifferent)
                        {
                            m_DefaultDataDependenciesList.Add(new KeyValuePair<SolidColorBrush, DefaultDataDependencies>(Brushes.Black, dependency));
                        }
                        else
                        {
                            m_DefaultDataDependenciesList.Add(new KeyValuePair<SolidColorBrush, DefaultDataDependencies>(Brushes.Red, dependency));
                        }

                    }

                    else
                    {
                        m_DefaultDataDependenciesList.Add(new KeyValuePair<SolidColorBrush, DefaultDataDependencies>(Brushes.Blue, dependency));

                    }
                }

            }

            else
            {
                // Also taken when the counts are equal. Session entries found in the reference
                // list get black or red, and the others get gray. Reference entries missing from
                // the session list then get blue.
                foreach (DefaultDataDependencies dependency in sessionDependencyList)
                {
                    if (referenceDependencyList.Contains(dependency))
                    {
                        byte[] sessionParamPayload = null;
                        byte[] referenceParamPayload = null;

                        m_sessionParamDefinition.GetDefaultPayload(dependency, out sessionParamPayload);
                        m_referenceParamDefinition.GetDefaultPayload(dependency, out referenceParamPayload);

                        bool payloadsDifferent = ComparePayloads(sessionParamPayload, referenceParamPayload);

                        if (!payloadsDifferent)
                        {
                            m_DefaultDataDependenciesList.Add(new KeyValuePair<SolidColorBrush, DefaultDataDependencies>(Brushes.Black, dependency));
                        }
                        else
                        {
                            m_DefaultDataDependenciesList.Add(new KeyValuePair<SolidColorBrush, DefaultDataDependencies>(Brushes.Red, dependency));
                        }

                    }

                    else
                    {
                        m_DefaultDataDependenciesList.Add(new KeyValuePair<SolidColorBrush, DefaultDataDependencies>(Brushes.Gray, dependency));

                    }
                }

                foreach (DefaultDataDependencies dependency in referenceDependencyList)
                {
                    if (!sessionDependencyList.Contains(dependency))
                    {
                        m_DefaultDataDependenciesList.Add(new KeyValuePair<SolidColorBrush, DefaultDataDependencies>(Brushes.Blue, dependency));
                    }
                }

            }



        }



        /// <summary>
        /// This function returns true if two byte payloads are different else false.
        /// </summary>
        /// <param name="sessionParamPayload">Session Payload.</param>
        /// <param name="referenceParamPayload">Reference Payload.</param>
        /// <returns>Returns either a boolean value indicating whether the two byte arrays are different or not.</returns>
        private bool ComparePayloads(byte[] sessionParamPayload, byte[] referenceParamPayload)
        {

            // Different lengths count as different without reading any bytes. For example, {1,2}
            // against {1,2,3} returns true.
            if (sessionParamPayload.Length != referenceParamPayload.Length)
            {
                return true;
            }


            // Stops at the first mismatching byte. For example, {1,2} against {1,3} returns true
            // at index 1.
            for (int i = 0; i < sessionParamPayload.Length; i++)
            {
                if (sessionParamPayload[i] != referenceParamPayload[i])
                {
                    return true;
                }
            }

            // Equal length and equal bytes, including two empty arrays, count as unchanged.
            return false;
        }


        /// <summary>
        /// This function updates the views in order to show the changes when a different dependency value is selected from the datagrid.
        /// </summary>
        /// <param name="oldToNewUCMap">The collection of old UC to be replaced with new UC.</param>
        public void OnControlUpdateRequested_UpdateGenericTreeView(KeyValuePair<Control, Control> oldToNewUCMap)
        {

            // Nothing is done while no dependency row is selected, because the default pair has a
            // null Value.
            if (SelectedDefaultDataDependencies.Value != null)
            {
                Control parentControl = null;


                // Builds a fresh compare control for the same module and param, restricted to the
                // selected dependency.
                m_duwController.GetParamDataCompareControl(m_ModuleID, m_ParamID, out parentControl, SelectedDefaultDataDependencies.Value);

                // The alignment is set on the control being replaced, before it is paired with the
                // new one.
                m_paramDataCompareViewControl.VerticalContentAlignment = System.Windows.VerticalAlignment.Stretch;



                // The raised pair always holds the control shown until now and the control just
                // built.
                oldToNewUCMap = new KeyValuePair<Control, Control>(m_paramDataCompareViewControl, parentControl);

                // The field now tracks the new control, so the next selection replaces it rather
                // than the first one.
                m_paramDataCompareViewControl = parentControl;



                // Listeners perform the actual swap in the view. Without a subscriber, the new
                // control is built but never shown.
                if (OnControlUpdateRequested != null)
                {
                    OnControlUpdateRequested(oldToNewUCMap);
                }


            }

        }




        #endregion


    }

}
