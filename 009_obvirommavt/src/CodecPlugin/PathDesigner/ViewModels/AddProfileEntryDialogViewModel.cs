/*
 * Backs the dialog that builds or edits one codec profile entry from a command, element, event and
 * parameter picked from the codec meta info. The constructor selects the first item at each level
 * through ResetView, or a caller can load an existing entry with UpdateView. The command and event
 * selections are dependency properties whose change callbacks toggle ParamComboBoxVisible. The Add
 * command turns the selections and typed text into an ActionEntryInfo with a computed ActionCdc
 * and closes the window, while Cancel clears the entry and closes it. Callers read
 * CurrentActionEntryInfo after the window closes, and null there means nothing was built.
 */
using static obviro.mm.avt.UtilityLib.Common;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;

namespace obviro.mm.avt.CodecPlugin.PathDesigner.ViewModels
{
    public class AddProfileEntryDialogViewModel : DependencyObject,
                                                    INotifyPropertyChanged
    {
        #region CTOR
        public AddProfileEntryDialogViewModel(CodecMetaInfo codecMetaInfo)
        {
            this.m_codecMetaInfo = codecMetaInfo;
            // ResetView reads m_codecMetaInfo.Commands, so the assignment above must come first.
            ResetView();
            this.m_addCommand = new RelayCommand(
                param => this.AddActionEntryInfo(param)
                );
            this.m_cancelCommand = new RelayCommand(
                param => this.ExitWindow(param)
                );
        }
        #endregion CTOR
        #region Members
        private CodecMetaInfo m_codecMetaInfo;
        /// <summary>
        /// Result of the dialog: built by AddActionEntryInfo, and set back to null by ResetView,
        /// UpdateView, ExitWindow and every failed add.
        /// </summary>
        private ActionEntryInfo m_CurrentActionEntryInfo;
        /// <summary>
        /// Raw text typed for the parameter; it is parsed only when Add runs, as a DELAY value or
        /// an INPUT value.
        /// </summary>
        private string m_paramValueStr;
        /// <summary>
        /// Bound flag set by the selection callbacks: false for DELAY commands and INPUT events,
        /// true for other commands and for DROPDOWN or BOOLEAN events.
        /// </summary>
        private bool m_paramComboBoxVisible;
        private CodecElement m_selectedCodecElement;
        private CodecParameter m_selectedCodecParameter;
        private ICommand m_addCommand;
        private ICommand m_cancelCommand;
        #endregion Members
        #region Properties
        public ActionEntryInfo CurrentActionEntryInfo
        {
            get { return m_CurrentActionEntryInfo; }
        }
        /// <summary>
        /// Exposes the meta info's own list, so the dialog offers exactly the commands it holds.
        /// </summary>
        public List<CodecCommandType> CodecCommands
        {
            get { return m_codecMetaInfo.Commands; }
        }
        /// <summary>
        /// Registered as a dependency property so that WPF calls
        /// OnSelectedCodecCommandTypeChangedPropertyChanged whenever the selected command changes.
        /// </summary>
        public static readonly DependencyProperty SelectedCodecCommandTypeProperty
            = DependencyProperty.Register("SelectedCodecCommandType",
                                          typeof(CodecCommandType),
                                          typeof(AddProfileEntryDialogViewModel),
                                          new PropertyMetadata(OnSelectedCodecCommandTypeChangedPropertyChanged)
                                          );
        public CodecCommandType SelectedCodecCommandType
        {
            get { return (CodecCommandType)GetValue(SelectedCodecCommandTypeProperty); }
            set { SetValue(SelectedCodecCommandTypeProperty, value); }
        }
        /// <summary>
        /// Static callback required by the registration; it casts the sender back to this view
        /// model and forwards both values. WPF invokes it only when the new value differs from the
        /// old one, so re-selecting the same command does not recompute visibility.
        /// </summary>
        static void OnSelectedCodecCommandTypeChangedPropertyChanged(DependencyObject d,
                                              DependencyPropertyChangedEventArgs e)
        {
            AddProfileEntryDialogViewModel viewModel = d as AddProfileEntryDialogViewModel;
            if (viewModel != null)
            {
                CodecCommandType oldCodecCommandType = e.OldValue as CodecCommandType;
                CodecCommandType newCodecCommandType = e.NewValue as CodecCommandType;
                viewModel.SelectedCodecCommandTypeChanged(oldCodecCommandType, newCodecCommandType);
            }
        }
        /// <summary>
        /// Only the new command matters: DELAY takes a plain typed number, so the combo box is
        /// hidden, and any other command shows it. A later event change can override this, since
        /// SelectedCodecEventChanged writes the same flag.
        /// </summary>
        private void SelectedCodecCommandTypeChanged(CodecCommandType oldCodecCommandType,
                                                     CodecCommandType newCodecCommandType)
        {
            if (newCodecCommandType.CmdType == CommandID.DELAY)
            {
                ParamComboBoxVisible = false;
            }
            else
            {
                ParamComboBoxVisible = true;
            }
        }
        public string ParamValueStr
        {
            get { return m_paramValueStr; }
            set
            {
                m_paramValueStr = value;
                RaisePropertyChanged("ParamValueStr");
            }
        }
        public bool ParamComboBoxVisible
        {
            get { return m_paramComboBoxVisible; }
            set
            {
                m_paramComboBoxVisible = value;
                RaisePropertyChanged("ParamComboBoxVisible");
            }
        }
        public CodecElement SelectedCodecElement
        {
            get { return m_selectedCodecElement; }
            set
            {
                m_selectedCodecElement = value;
                RaisePropertyChanged("SelectedCodecElement");
            }
        }
        public static readonly DependencyProperty SelectedCodecEventProperty
           = DependencyProperty.Register("SelectedCodecEvent",
                                          typeof(CodecEvent),
                                          typeof(AddProfileEntryDialogViewModel),
                                          new PropertyMetadata(OnSelectedCodecEventChangedPropertyChanged)
                                          );
        public CodecEvent SelectedCodecEvent
        {
            get { return (CodecEvent)GetValue(SelectedCodecEventProperty); }
            set { SetValue(SelectedCodecEventProperty, value); }
        }
        /// <summary>
        /// Same forwarding pattern as the command callback, applied to the event selection.
        /// </summary>
        static void OnSelectedCodecEventChangedPropertyChanged(DependencyObject d,
                                               DependencyPropertyChangedEventArgs e)
        {
            AddProfileEntryDialogViewModel viewModel = d as AddProfileEntryDialogViewModel;
            if (viewModel != null)
            {
                CodecEvent oldCodecEvent = e.OldValue as CodecEvent;
                CodecEvent newCodecEvent = e.NewValue as CodecEvent;
                viewModel.SelectedCodecEventChanged(oldCodecEvent, newCodecEvent);
            }
        }
        /// <summary>
        /// A null event leaves visibility untouched; INPUT hides the combo box for typed entry,
        /// DROPDOWN and BOOLEAN show it, and any other parameter type keeps the current state.
        /// </summary>
        private void SelectedCodecEventChanged(CodecEvent oldCodecEvent,
                                              CodecEvent newCodecEvent)
        {
            if (newCodecEvent != null)
            {
                if (newCodecEvent.Paramtype == ParameterType.INPUT)
                {
                    ParamComboBoxVisible = false;
                }
                else if (
                        (newCodecEvent.Paramtype == ParameterType.DROPDOWN)
                        ||
                        (newCodecEvent.Paramtype == ParameterType.BOOLEAN)
                        )
                {
                    ParamComboBoxVisible = true;
                }
            }
        }
        public CodecParameter SelectedCodecParameter
        {
            get { return m_selectedCodecParameter; }
            set
            {
                m_selectedCodecParameter = value;
                RaisePropertyChanged("SelectedCodecParameter");
            }
        }
        public ICommand AddCommand
        {
            get { return m_addCommand; }
        }
        public ICommand CancelCommand
        {
            get { return m_cancelCommand; }
        }
        #endregion Properties
        #region INotifyPropertyChanged Implementation
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this,
                                     new PropertyChangedEventArgs(propertyName)
                                     );
            }
        }
        #endregion INotifyPropertyChanged Implementation
        #region Command Methods
        /// <summary>
        /// Cancel path: clearing the entry first means a caller that reads CurrentActionEntryInfo
        /// after the dialog closes sees null. Only a Window passed as the command parameter is
        /// closed.
        /// </summary>
        private void ExitWindow(object obj)
        {
            this.m_CurrentActionEntryInfo = null;
            Window window = obj as Window;
            if (window != null)
            {
                window.Close();
            }
        }
        /// <summary>
        /// Builds the entry from the current selections, then closes the window passed as the
        /// command parameter. The DELAY check comes first, so a DELAY command ignores the selected
        /// event. Validation failures show a message, reset the entry to null and return before
        /// closing, so the dialog stays open for correction.
        /// </summary>
        private void AddActionEntryInfo(object obj)
        {
            this.m_CurrentActionEntryInfo = new ActionEntryInfo();
            double paramValue, qvalue;
            this.m_CurrentActionEntryInfo.Command = this.SelectedCodecCommandType;
            this.m_CurrentActionEntryInfo.Element = this.SelectedCodecElement;
            this.m_CurrentActionEntryInfo.Event = this.SelectedCodecEvent;
            // GetActionValue sees the entry with only Command, Element and Event set; Parameter is
            // filled in by the branches below.
            uint ActionType = m_codecMetaInfo.GetActionValue(this.m_CurrentActionEntryInfo);
            if (this.SelectedCodecCommandType.CmdType == CommandID.DELAY)
            {
                // The converted number becomes both the parameter value and the ActionCdc payload,
                // unscaled.
                uint value = ConverterUtils.ConvertStringToUI32(this.ParamValueStr);
                // The DELAY name is the value as 8-digit hex, e.g. 500 gives "0x000001F4".
                // UpdateView shows Value in the same form, so it reads back as hex.
                m_CurrentActionEntryInfo.Parameter = new CodecParameter("0x" + value.ToString("X8"), value);
                m_CurrentActionEntryInfo.Action = new ActionCdc(ActionType, value);
            }
            else if (this.SelectedCodecEvent != null)
            {
                if (this.SelectedCodecEvent.Paramtype == ParameterType.DROPDOWN)
                {
                    m_CurrentActionEntryInfo.Parameter = this.SelectedCodecParameter;
                    // For a dropdown the chosen CodecParameter is stored as it is, and its Value
                    // is the payload.
                    m_CurrentActionEntryInfo.Action = new ActionCdc(ActionType, this.SelectedCodecParameter.Value);
                }
                else if (this.SelectedCodecEvent.Paramtype == ParameterType.BOOLEAN)
                {
                    // BOOLEAN events send a payload of 0 and leave Parameter unassigned.
                    m_CurrentActionEntryInfo.Action = new ActionCdc(ActionType, 0);
                }
                else if (this.SelectedCodecEvent.Paramtype == ParameterType.INPUT)
                {
                    try
                    {
                        // Text starting with "0x" goes through ConvertStringToI32; anything else
                        // is parsed as a double with the invariant culture, so "1.5" uses a dot
                        // whatever the system locale. A null ParamValueStr throws here and is
                        // handled by the catch below.
                        if (this.ParamValueStr.ToString().StartsWith("0x"))
                        {
                            paramValue = ConverterUtils.ConvertStringToI32(this.ParamValueStr);
                        }
                        else
                        {
                            paramValue = Double.Parse(this.ParamValueStr.ToString(), CultureInfo.InvariantCulture);
                        }

                        // Both bounds are inclusive: with Min 0 and Max 100, the value 100 passes
                        // and 100.5 is rejected.
                        if (paramValue >= this.SelectedCodecEvent.Min && paramValue <= this.SelectedCodecEvent.Max)
                        {
                            // A nonzero Qfactor scales the value to fixed point by 2^Qfactor
                            // before sending. Example: Qfactor 3 and input 1.5 give qvalue 8, so
                            // the payload is (uint)12, while the stored Parameter takes its name
                            // from paramValue.ToString() and its value is (uint)1.5, which is 1.
                            if (SelectedCodecEvent.Qfactor != 0)
                            {
                                qvalue = 0;
                                qvalue = Math.Pow(2, this.SelectedCodecEvent.Qfactor);
                                m_CurrentActionEntryInfo.Parameter = new CodecParameter(paramValue.ToString(), (uint) paramValue);
                                m_CurrentActionEntryInfo.Action = new ActionCdc(ActionType, (uint)(paramValue * qvalue));
                            }
                            else
                            {
                                // Without a Qfactor the value is sent unscaled, and its name is
                                // the 8-digit hex form, e.g. 255 gives "0x000000FF"; the cast to
                                // uint drops any fraction.
                                m_CurrentActionEntryInfo.Parameter = new CodecParameter("0x" + ((uint)paramValue).ToString("X8"), (uint)paramValue);
                                m_CurrentActionEntryInfo.Action = new ActionCdc(ActionType, (uint) paramValue);
                            }
                        }
                        else
                        {
                            MessageBox.Show("Please provide the Parameter Value between " + this.SelectedCodecEvent.Min + " and " + this.SelectedCodecEvent.Max, "Add / Edit Codec Profile Entry");
                            this.m_CurrentActionEntryInfo = null;
                            return;
                        }
                    }
                    catch (Exception)
                    {
                        // Any parse or conversion exception lands here and is handled like an
                        // out-of-range value: a message, a null entry, and the window left open.
                        MessageBox.Show("Please provide a valid Parameter Value", "Add / Edit Codec Profile Entry");
                        this.m_CurrentActionEntryInfo = null;
                        return;
                    }
                }
            }
            else
            {
                // A non-DELAY command with no event selected still yields an entry, with payload
                // 0.
                m_CurrentActionEntryInfo.Action = new ActionCdc(ActionType, 0);
            }
            // Reached only on success; closing here lets the caller pick up
            // CurrentActionEntryInfo.
            Window window = obj as Window;
            if (window != null)
            {
                window.Close();
            }
        }
        #endregion Command Methods
        #region Methods
        /// <summary>
        /// Seeds the cascade with the first command, its first element, that element's first event
        /// and that event's first parameter. Each level is assigned only when its list is
        /// non-empty; otherwise the previous selection remains, and the next level reads from
        /// whatever is selected. Setting the command and then the event runs both visibility
        /// callbacks, when the values change, in that order, so the event's type decides the final
        /// combo box state.
        /// </summary>
        public void ResetView()
        {
            this.m_CurrentActionEntryInfo = null;
            if (m_codecMetaInfo.Commands.Count > 0)
            {
                this.SelectedCodecCommandType = m_codecMetaInfo.Commands[0];
            }
            if (this.SelectedCodecCommandType.Elements.Count > 0)
            {
                this.SelectedCodecElement = this.SelectedCodecCommandType.Elements[0];
            }
            if (this.SelectedCodecElement.Events.Count > 0)
            {
                this.SelectedCodecEvent = this.SelectedCodecElement.Events[0];
            }
            if (this.SelectedCodecEvent.Parameters.Count > 0)
            {
                this.SelectedCodecParameter = this.SelectedCodecEvent.Parameters[0];
            }
        }

        /// <summary>
        /// Loads an existing entry for editing and stops at the first of Command, Element or Event
        /// that is null, so deeper selections keep their earlier values; Parameter is applied only
        /// when present. For UPDATE_VAL entries with a Qfactor or an INPUT event, the stored
        /// Parameter.Name is shown again, e.g. "0x000000FF" from an unscaled input, which the "0x"
        /// branch of AddActionEntryInfo can parse back.
        /// </summary>
        public void UpdateView(ActionEntryInfo actionEntryInfo)
        {
            this.m_CurrentActionEntryInfo = null;
            if (actionEntryInfo.Command != null)
            {
                this.SelectedCodecCommandType = actionEntryInfo.Command;
                if (this.SelectedCodecCommandType.CmdType == CommandID.DELAY)
                {
                    this.ParamValueStr = "0x" + actionEntryInfo.Parameter.Value.ToString("X8");
                }
                else if (
                            (this.SelectedCodecCommandType.CmdType == CommandID.UPDATE_VAL)
                            &&
                            (actionEntryInfo.Event.Qfactor != 0)
                            )
                {
                    this.ParamValueStr = actionEntryInfo.Parameter.Name.ToString();
                }
                else if (
                            (this.SelectedCodecCommandType.CmdType == CommandID.UPDATE_VAL)
                            &&
                            (actionEntryInfo.Event.Paramtype == ParameterType.INPUT)
                            )
                {
                    this.ParamValueStr = actionEntryInfo.Parameter.Name.ToString();
                }
            }
            else
            {
                return;
            }
            if (actionEntryInfo.Element != null)
            {
                this.SelectedCodecElement = actionEntryInfo.Element;
            }
            else
            {
                return;
            }
            if (actionEntryInfo.Event != null)
            {
                this.SelectedCodecEvent = actionEntryInfo.Event;
            }
            else
            {
                return;
            }
            if (actionEntryInfo.Parameter != null)
            {
                this.SelectedCodecParameter = actionEntryInfo.Parameter;
            }
        }
        #endregion Methods
    }
}
