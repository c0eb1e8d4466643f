/*
 * Backs the view that shows and edits the payload of an existing codec profile.
 * SelectedCodecProfileChanged stores the profile and decodes its payload with ParsePayload into an
 * Id, a gateway type, input and output connection types and one value per configuration element.
 * These values select matching entries from the DIRANA3 meta info lists. Changing a connection
 * type through its dependency property rebuilds that side's element view models. Get reloads
 * everything from the stored profile, and Set encodes the current selections into a new payload on
 * that profile and reports it through the update callback.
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
	/// Has the same layout as the editor view model, but without a profile name and with Get and
	/// Set in place of Add and Discard. It is a DependencyObject so the connection selections can
	/// carry change callbacks.
	/// </summary>
	public class CodecProfileViewModel : DependencyObject, INotifyPropertyChanged, ICodecProfileModifier
    {
        //
        //  Member variables
        //
        private CodecProfile m_currentCodecProfile;
        /// <summary>
        /// Created in the constructor; GatewayTypes and ConnectionTypes return its list fields.
        /// </summary>
        private CodecMetaInfo m_codecMetaInfo;
        /// <summary>
        /// Receives the stored profile after Set has replaced its payload.
        /// </summary>
        private CodecProfileUpdated OnCodecProfileUpdated;

        private uint m_Id;
        private CodecParameter m_SelectedGatewayType;

        private BindingList<ConfigElementStructureViewModel> m_InputConfigElements;
        private BindingList<ConfigElementStructureViewModel> m_OutputConfigElements;

        private ICommand m_GetCommand;
        private ICommand m_SetCommand;

        //
        //  for data binding
        //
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
        /// The callback fires only when the value changes, so reselecting the current connection
        /// leaves InputConfigElements as it is.
        /// </summary>
        public static readonly DependencyProperty SelectedInputConnectionTypeProperty = DependencyProperty.Register("SelectedInputConnectionType", typeof(DIRANA3Connection), typeof(CodecProfileViewModel), new PropertyMetadata(OnSelectedInputConnectionTypeChangedPropertyChanged));

        private static void OnSelectedInputConnectionTypeChangedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CodecProfileViewModel opts = d as CodecProfileViewModel;
            if (opts != null)
            {
                DIRANA3Connection oldDIRANA3Connection = e.OldValue as DIRANA3Connection;
                DIRANA3Connection newDIRANA3Connection = e.NewValue as DIRANA3Connection;
                opts.SelectedInputConnectionTypeChanged(oldDIRANA3Connection, newDIRANA3Connection);
            }
        }

        /// <summary>
        /// Reads the new value back through the property. A non-null connection gets a fresh list
        /// in which each element preselects its first parameter; a null connection clears the list.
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

        public static readonly DependencyProperty SelectedOutputConnectionTypeProperty = DependencyProperty.Register("SelectedOutputConnectionType", typeof(DIRANA3Connection), typeof(CodecProfileViewModel), new PropertyMetadata(OnSelectedOutputConnectionTypeChangedPropertyChanged));

        private static void OnSelectedOutputConnectionTypeChangedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CodecProfileViewModel opts = d as CodecProfileViewModel;
            if (opts != null)
            {
                DIRANA3Connection oldDIRANA3Connection = e.OldValue as DIRANA3Connection;
                DIRANA3Connection newDIRANA3Connection = e.NewValue as DIRANA3Connection;
                opts.SelectedOutputConnectionTypeChanged(oldDIRANA3Connection, newDIRANA3Connection);
            }
        }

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


        /// <summary>
        /// Unlike the editor's commands, these setters raise PropertyChanged, so a replaced command
        /// reaches bound controls.
        /// </summary>
        public ICommand GetCommand
        {
            get
            {
                return m_GetCommand;
            }
            set
            {
                m_GetCommand = value;
                RaisePropertyChanged("GetCommand");
            }
        }

        public ICommand SetCommand
        {
            get
            {
                return m_SetCommand;
            }
            set
            {
                m_SetCommand = value;
                RaisePropertyChanged("SetCommand");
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
        /// Instances can only be created within this assembly. The meta info is built here because
        /// GatewayTypes and ConnectionTypes dereference it as soon as bindings read them.
        /// </summary>
        internal CodecProfileViewModel(CodecProfileUpdated codecProfileUpdated)
            : base()
        {
            m_codecMetaInfo = new CodecDIRANA3MetaInfo();
            OnCodecProfileUpdated = codecProfileUpdated;
            m_GetCommand = new RelayCommand(this.GetData);
            m_SetCommand = new RelayCommand(this.SetData);
        }


        /// <summary>
        /// Must be called before either command runs, since both work on the stored profile.
        /// </summary>
        public void SelectedCodecProfileChanged(CodecProfile codecProfileDefinition)
        {
            m_currentCodecProfile = codecProfileDefinition;
            UpdateControlsFromCodecProfile(codecProfileDefinition);
        }

        /// <summary>
        /// Every selection comes from the payload; this method has no default branch. Connection
        /// types are set first, which fires callbacks that build default element lists, and those
        /// lists are then rebuilt with the parsed values.
        /// </summary>
        private void UpdateControlsFromCodecProfile(CodecProfile codecProfile)
        {
            uint pid = 0;
            uint gatewayType = 0;
            uint inputConnectionType = 0;
            uint outputConnectionType = 0;
            uint[] inputConfigurationList = null;
            uint[] outputConfigurationList = null;
            DIRANA3CodecProfileUtility.ParsePayload(codecProfile.ProfilePayload, ref pid, ref gatewayType, 
                ref inputConnectionType, ref outputConnectionType, ref inputConfigurationList, ref outputConfigurationList);

            // The Id shown in the view is the PID stored inside the payload, not the profile's own
            // ProfilePID.
            Id = pid;

            foreach (CodecParameter obj in this.GatewayTypes)
            {
                if (obj.Value == gatewayType)
                {
                    this.SelectedGatewayType = obj;
                }
            }

            // Neither loop breaks: the last matching entry wins, and without a match the earlier
            // selection stays, so a value from a previously shown profile can remain.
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

            // Applies the parsed per-element values; for example, outputConfigurationList {3}
            // selects the parameter with Value 3 in a single output element.
            if (this.SelectedInputConnectionType != null)
            {
                this.InputConfigElements = ConfigElementStructureViewModel.GetViewModelsList(this.SelectedInputConnectionType.ConfigElements, inputConfigurationList);
            }
            if (this.SelectedOutputConnectionType != null)
            {
                this.OutputConfigElements = ConfigElementStructureViewModel.GetViewModelsList(this.SelectedOutputConnectionType.ConfigElements, outputConfigurationList);
            }

        }

        /// <summary>
        /// Discards unsaved changes by decoding the stored profile's payload again.
        /// </summary>
        private void GetData(object obj)
        {
            UpdateControlsFromCodecProfile(m_currentCodecProfile);
        }

        /// <summary>
        /// Both element lists and every selection must be non-null. Values are gathered by index so
        /// that position i in each array matches element i, which GetViewModelsList relies on when
        /// reading them back.
        /// </summary>
        private void SetData(object obj)
        {
            uint[] inputConfigurations = new uint[this.InputConfigElements.Count];
            for (int i = 0; i < inputConfigurations.Length; i++)
            {
                inputConfigurations[i] = this.InputConfigElements[i].SelectedCodecParamter.Value;
            }

            uint [] outputConfigurations = new uint[this.OutputConfigElements.Count];
            for (int i = 0; i < outputConfigurations.Length; i++)
            {
                outputConfigurations[i] = this.OutputConfigElements[i].SelectedCodecParamter.Value;
            }

            // Id holds the PID read from the payload, so an unchanged Id is written back as it
            // was.
            byte []payload = DIRANA3CodecProfileUtility.GeneratePayload(this.Id, this.SelectedGatewayType.Value,
                this.SelectedInputConnectionType.Value, this.SelectedOutputConnectionType.Value, 
                inputConfigurations, outputConfigurations);
            // Only the payload changes; the profile's name and PID are left alone, and the same
            // object is passed to the callback.
            m_currentCodecProfile.ProfilePayload = payload;
            OnCodecProfileUpdated.Invoke(m_currentCodecProfile);
        }
    
    }
}
