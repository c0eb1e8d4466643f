/*
 * Backs the form that creates or edits a single codec profile. SelectedCodecProfileChanged or
 * UpdateBindings decodes a profile's payload through ParsePayload and selects the matching gateway
 * type, connection types and per-element parameters. A profile without a payload gets the first
 * entry of each list instead. Setting either connection type, a dependency property, rebuilds that
 * side's configuration element list. Add encodes the selections into a payload, stores it with the
 * name and PID on the held profile and passes that profile to the constructor's callback. Discard
 * passes null to the same callback.
 */
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using obviro.mm.avt.CodecPlugin.Dirana3;  

namespace obviro.mm.avt.CodecPlugin.Dirana3.PathDesigner.ViewModels
{
    /// <summary>
    /// The class derives from DependencyObject so the two connection selections can be dependency
    /// properties with change callbacks. Its other bindable properties report changes through
    /// PropertyChanged.
    /// </summary>
    public class CodecProfileEditorViewModel : DependencyObject, INotifyPropertyChanged, ICodecProfileModifier
    {
        //
        //  Member variables
        //
        private CodecProfile m_currentCodecProfile;
        /// <summary>
        /// Created once in the constructor. GatewayTypes and ConnectionTypes return this object's
        /// own list fields.
        /// </summary>
        private CodecMetaInfo m_codecMetaInfo;
        /// <summary>
        /// Receives the finished profile on Add and null on Discard.
        /// </summary>
        private CodecProfileAdded OnCodecProfileAdded;

        private string m_CodecProfileName;
        private uint m_Id;
        private CodecParameter m_SelectedGatewayType;

        private BindingList<ConfigElementStructureViewModel> m_InputConfigElements;
        private BindingList<ConfigElementStructureViewModel> m_OutputConfigElements;

        private ICommand m_AddCommand;
        private ICommand m_DiscardCommand;

        //
        //  for data binding
        //
        public string CodecProfileName
        {
            get
            {
                return m_CodecProfileName;
            }
            set
            {
                m_CodecProfileName = value;
                RaisePropertyChanged("CodecProfileName");
            }
        }

        public uint Id
        {
            get
            {
                return m_Id;
            }
            set
            {
                m_Id = value;
                RaisePropertyChanged("Id");
            }
        }

        public List<CodecParameter> GatewayTypes
        {
            get
            {
                return m_codecMetaInfo.m_gateway_types;
            }
        }

        public CodecParameter SelectedGatewayType
        {
            get
            {
                return m_SelectedGatewayType;
            }
            set
            {
                m_SelectedGatewayType = value;
                RaisePropertyChanged("SelectedGatewayType");
            }
        }

        public List<DIRANA3Connection> ConnectionTypes
        {
            get
            {
                return m_codecMetaInfo.m_connection_types;
            }
        }

        public DIRANA3Connection SelectedInputConnectionType
        {
            get
            {
                return (DIRANA3Connection)GetValue(SelectedInputConnectionTypeProperty);
            }
            set
            {
                SetValue(SelectedInputConnectionTypeProperty, value);
            }
        }

        /// <summary>
        /// WPF invokes this change callback only when the stored value actually changes, so
        /// selecting the connection that is already selected does not rebuild InputConfigElements.
        /// </summary>
        public static readonly DependencyProperty SelectedInputConnectionTypeProperty = DependencyProperty.Register("SelectedInputConnectionType", typeof(DIRANA3Connection), typeof(CodecProfileEditorViewModel), new PropertyMetadata(OnSelectedInputConnectionTypeChangedPropertyChanged));

        private static void OnSelectedInputConnectionTypeChangedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CodecProfileEditorViewModel opts = d as CodecProfileEditorViewModel;
            if (opts != null)
            {
                DIRANA3Connection oldDIRANA3Connection = e.OldValue as DIRANA3Connection;
                DIRANA3Connection newDIRANA3Connection = e.NewValue as DIRANA3Connection;
                opts.SelectedInputConnectionTypeChanged(oldDIRANA3Connection, newDIRANA3Connection);
            }
        }

        /// <summary>
        /// Reads the new selection back through the property. A non-null connection gets a fresh
        /// element list in which each element preselects its first parameter; a null connection
        /// clears the list.
        /// </summary>
        private void SelectedInputConnectionTypeChanged(DIRANA3Connection oldDIRANA3Connection, DIRANA3Connection newDIRANA3Connection)
        {
            if (SelectedInputConnectionType != null)
            {
                InputConfigElements = ConfigElementStructureViewModel.GetViewModelsList(SelectedInputConnectionType.ConfigElements);
            }
            else
            {
                InputConfigElements = null;
            }
        }

        public BindingList<ConfigElementStructureViewModel> InputConfigElements
        {
            get
            {
                return m_InputConfigElements;
            }
            set
            {
                m_InputConfigElements = value;
                RaisePropertyChanged("InputConfigElements");
            }
        }

        public DIRANA3Connection SelectedOutputConnectionType
        {
            get
            {
                return (DIRANA3Connection)GetValue(SelectedOutputConnectionTypeProperty);
            }
            set
            {
                SetValue(SelectedOutputConnectionTypeProperty, value);
            }
        }

        public static readonly DependencyProperty SelectedOutputConnectionTypeProperty = DependencyProperty.Register("SelectedOutputConnectionType", typeof(DIRANA3Connection), typeof(CodecProfileEditorViewModel), new PropertyMetadata(OnSelectedOutputConnectionTypeChangedPropertyChanged));

        private static void OnSelectedOutputConnectionTypeChangedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CodecProfileEditorViewModel opts = d as CodecProfileEditorViewModel;
            if (opts != null)
            {
                DIRANA3Connection oldDIRANA3Connection = e.OldValue as DIRANA3Connection;
                DIRANA3Connection newDIRANA3Connection = e.NewValue as DIRANA3Connection;
                opts.SelectedOutputConnectionTypeChanged(oldDIRANA3Connection, newDIRANA3Connection);
            }
        }

        /// <summary>
        /// Mirrors the input side for OutputConfigElements.
        /// </summary>
        private void SelectedOutputConnectionTypeChanged(DIRANA3Connection oldDIRANA3Connection, DIRANA3Connection newDIRANA3Connection)
        {
            if (SelectedOutputConnectionType != null)
            {
                OutputConfigElements = ConfigElementStructureViewModel.GetViewModelsList(SelectedOutputConnectionType.ConfigElements);
            }
            else
            {
                OutputConfigElements = null;
            }
        }


        public BindingList<ConfigElementStructureViewModel> OutputConfigElements
        {
            get
            {
                return m_OutputConfigElements;
            }
            set
            {
                m_OutputConfigElements = value;
                RaisePropertyChanged("OutputConfigElements");
            }
        }


        public ICommand AddCommand
        {
            get
            {
                return m_AddCommand;
            }
            set
            {
                m_AddCommand = value;
            }
        }

        public ICommand DiscardCommand
        {
            get
            {
                return m_DiscardCommand;
            }
            set
            {
                m_DiscardCommand = value;
            }
        }


        //
        // event
        //
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }




        /// <summary>
        /// GatewayTypes and ConnectionTypes dereference the meta info, so it is created here before
        /// any binding reads them. The two commands wrap the private Add and Discard handlers.
        /// </summary>
        public CodecProfileEditorViewModel(CodecProfileAdded codecProfileAdded)
            : base()
        {
            m_codecMetaInfo = new CodecDIRANA3MetaInfo();
            this.OnCodecProfileAdded = codecProfileAdded;
            m_AddCommand = new RelayCommand(this.AddCodecProfile);
            m_DiscardCommand = new RelayCommand(this.DiscardCodecProfile);
        }

        /// <summary>
        /// Loads the name and PID from the profile, then decodes the payload; when a payload is
        /// present, Id is overwritten with the PID stored inside it. Unlike
        /// SelectedCodecProfileChanged, this method does not change the profile that
        /// AddCodecProfile writes into.
        /// </summary>
        public void UpdateBindings(CodecProfile codecProfile)
        {
            Id = codecProfile.ProfilePID;
            CodecProfileName = codecProfile.Name;
            UpdateControlsFromCodecProfile(codecProfile);
        }

        /// <summary>
        /// Selections are made in a fixed order: gateway, then connection types, then element
        /// lists. Setting a connection type fires its dependency property callback, which rebuilds
        /// that side's elements with default choices, so the explicit rebuild with the parsed
        /// values must come last.
        /// </summary>
        private void UpdateControlsFromCodecProfile(CodecProfile codecProfile)
        {
            // ParsePayload fills these locals through the ref parameters below.
            uint pid = 0;
            uint gatewayType = 0;
            uint inputConnectionType = 0;
            uint outputConnectionType = 0;
            uint[] inputConfigurationList = null; 
            uint[] outputConfigurationList = null; 
            // A profile without a payload is treated as new and gets default selections in the
            // else branch.
            if (codecProfile.ProfilePayload != null)
            {
                DIRANA3CodecProfileUtility.ParsePayload(codecProfile.ProfilePayload, ref pid, ref gatewayType,
                    ref inputConnectionType, ref outputConnectionType, ref inputConfigurationList, ref outputConfigurationList);

                Id = pid;

                // The loop has no break, so if several gateway types share a Value the last one
                // wins. If none matches, the previous selection stays.
                foreach (CodecParameter obj in this.GatewayTypes)
                {
                    if (obj.Value == gatewayType)
                    {
                        this.SelectedGatewayType = obj;
                    }
                }

                // One pass serves both sides, and both may resolve to the same object; for
                // example, input and output values of 2 each select the entry whose Value is 2.
                foreach (DIRANA3Connection connections in this.ConnectionTypes)
                {
                    if (connections.Value == inputConnectionType)
                    {
                        this.SelectedInputConnectionType = connections;
                    }
                    if (connections.Value == outputConnectionType)
                    {
                        this.SelectedOutputConnectionType = connections;
                    }
                }

                // Rebuilds each list with the parsed values, replacing the default list the
                // property callback may just have produced. For example, inputConfigurationList
                // {1, 0} makes the first element select its parameter with Value 1 and the second
                // its parameter with Value 0.
                if (this.SelectedInputConnectionType != null)
                {
                    this.InputConfigElements = ConfigElementStructureViewModel.GetViewModelsList(this.SelectedInputConnectionType.ConfigElements, inputConfigurationList);
                }
                if (this.SelectedOutputConnectionType != null)
                {
                    this.OutputConfigElements = ConfigElementStructureViewModel.GetViewModelsList(this.SelectedOutputConnectionType.ConfigElements, outputConfigurationList);
                }
            }
            else
            {
                // For a new profile, the first gateway and the first connection type are chosen,
                // and the connection callbacks then build element lists using each element's first
                // parameter. If the first connection is already selected, no callback fires and
                // the existing element lists remain.
                if (this.GatewayTypes.Count > 0)
                {
                    this.SelectedGatewayType = this.GatewayTypes[0];
                }


                if (this.ConnectionTypes.Count > 0)
                {
                    this.SelectedInputConnectionType = this.ConnectionTypes[0];
                    this.SelectedOutputConnectionType = this.ConnectionTypes[0];
                }
            }
        }

        /// <summary>
        /// Collects each element's chosen parameter Value in list order, so index i of each array
        /// matches element i. GetViewModelsList uses the same order when it matches parsed values
        /// back by index.
        /// </summary>
        private void AddCodecProfile(object obj)
        {
            // Without a callback, nothing is encoded or stored.
            if (OnCodecProfileAdded != null)
            {
                // Both element lists and every selection must be set. For example, three input
                // elements choosing Values 0, 4 and 1 give inputConfigurations {0, 4, 1}.
                uint[] inputConfigurations = new uint[this.InputConfigElements.Count];
                for (int i = 0; i < inputConfigurations.Length; i++)
                {
                    inputConfigurations[i] = this.InputConfigElements[i].SelectedCodecParamter.Value;
                }

                uint[] outputConfigurations = new uint[this.OutputConfigElements.Count];
                for (int i = 0; i < outputConfigurations.Length; i++)
                {
                    outputConfigurations[i] = this.OutputConfigElements[i].SelectedCodecParamter.Value;
                }

                byte[] payload = DIRANA3CodecProfileUtility.GeneratePayload(this.Id, this.SelectedGatewayType.Value,
                    this.SelectedInputConnectionType.Value, this.SelectedOutputConnectionType.Value,
                    inputConfigurations, outputConfigurations);
                // Writes into the profile last passed to SelectedCodecProfileChanged, so that call
                // must come before Add. The same object, now updated, goes to the callback.
                m_currentCodecProfile.ProfilePayload = payload;
                m_currentCodecProfile.Name = this.CodecProfileName;
                m_currentCodecProfile.SetCodecProfilePId(this.Id);
                OnCodecProfileAdded.Invoke(m_currentCodecProfile);
            }
        }

        /// <summary>
        /// A discard is signalled to the receiver by passing null through the add callback.
        /// </summary>
        private void DiscardCodecProfile(object obj)
        {
            OnCodecProfileAdded.Invoke(null);
        }

        /// <summary>
        /// Called when another profile is chosen. It records that profile as the target of later
        /// Add commands, copies its name and PID, then loads the remaining selections from its
        /// payload.
        /// </summary>
        public void SelectedCodecProfileChanged(CodecProfile codecProfileDefinition)
        {
            this.Id = codecProfileDefinition.ProfilePID;
            this.CodecProfileName = codecProfileDefinition.Name;
            this.m_currentCodecProfile = codecProfileDefinition;
            UpdateControlsFromCodecProfile(codecProfileDefinition);
        }
    }
}
