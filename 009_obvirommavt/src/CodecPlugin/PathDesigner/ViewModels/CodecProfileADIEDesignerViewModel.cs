/*
 * Backs an editor for the list of actions stored in a codec profile's payload. When a profile is
 * selected, its payload bytes are fetched through a callback and parsed by CodecMetaInfo into
 * ActionCdc items. Those items are turned into ActionEntryInfo rows in an observable list that the
 * view sees read-only. Add, insert, modify and delete commands edit that list through one modal
 * dialog, and SetData rebuilds the payload from the rows and reports the profile back through the
 * update callback. SelectedCodecProfileChanged has to run before Get or Set, because both use the
 * current profile it stores.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using System.Collections.ObjectModel;
using static obviro.mm.avt.UtilityLib.Common;
using System.Collections.Generic;
using obviro.mm.avt.CodecPlugin.PathDesigner.Views;
using System.Linq;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;

namespace obviro.mm.avt.CodecPlugin.PathDesigner.ViewModels
{
    class CodecProfileADIEDesignerViewModel : INotifyPropertyChanged, ICodecProfileModifier
    {

        /// <summary>
        /// Converts raw payload bytes to ActionCdc items and back, and turns each item into a
        /// display row; the dialog's view model is built from the same instance.
        /// </summary>
        CodecMetaInfo m_codecMetaInfo;

        private CodecProfileUpdated OnCodecProfileUpdated;
        private Func<CodecProfile, byte[]> OnGetCodecProfileData;
        /// <summary>
        /// Holds the profile being edited; it is assigned only by SelectedCodecProfileChanged and
        /// is null until then.
        /// </summary>
        private CodecProfile m_currentCodecProfile;

        /// <summary>
        /// The dialog and its view model are created once in the constructor and reused by every
        /// add, insert and modify.
        /// </summary>
        private AddProfileEntryDialog m_addProfileEntryDialog;
        private AddProfileEntryDialogViewModel m_addProfileEntryDialogViewModel;


        /// <summary>
        /// The only list this class changes; the view is given the read-only wrapper below, which
        /// tracks the same items.
        /// </summary>
        private ObservableCollection<ActionEntryInfo> m_actionEntryInfosList;
        public ReadOnlyObservableCollection<ActionEntryInfo> ActionEntryInfosList
        {
            get { return m_readOnlyActionEntryInfosList; }
        }

        ReadOnlyObservableCollection<ActionEntryInfo> m_readOnlyActionEntryInfosList;

        ActionEntryInfo m_selectedActionEntryInfo;
        /// <summary>
        /// Insert, delete and modify can only execute while this is non-null (see IsEntrySelected).
        /// </summary>
        public ActionEntryInfo SelectedActionEntryInfo
        {
            get { return m_selectedActionEntryInfo; }
            set
            {
                m_selectedActionEntryInfo = value;
                this.RaisePropertyChanged("SelectedActionEntryInfo");
            }
        }

        ICommand m_addEntryCommand;
        public ICommand AddEntryCommand
        {
            get { return m_addEntryCommand; }
        }

        ICommand m_insertEntryCommand;
        public ICommand InsertEntryCommand
        {
            get { return m_insertEntryCommand; }
        }
        ICommand m_deleteEntryCommand;
        public ICommand DeleteEntryCommand
        {
            get { return m_deleteEntryCommand; }
        }
        ICommand m_modifyEntryCommand;
        public ICommand ModifyEntryCommand
        {
            get { return m_modifyEntryCommand; }
        }

        ICommand m_GetCommand;
        public ICommand GetCommand
        {
            get { return m_GetCommand; }
            set
            {
                m_GetCommand = value;
                this.RaisePropertyChanged("GetCommand");
            }
        }

        ICommand m_SetCommand;
        public ICommand SetCommand
        {
            get { return m_SetCommand; }
            set
            {
                m_SetCommand = value;
                this.RaisePropertyChanged("SetCommand");
            }
        }

        private ICommand m_BatchCopyCommand;
        public ICommand BatchCopyCommand
        {
            get { return m_BatchCopyCommand; }
            set
            {
                m_BatchCopyCommand = value;
                this.RaisePropertyChanged("BatchCopyCommand");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// All collaborators arrive as callbacks, so this class never reads or writes a profile's
        /// storage directly.
        /// </summary>
        public CodecProfileADIEDesignerViewModel(CodecMetaInfo codecMetaInfo, CodecProfileUpdated codecProfileUpdated, Func<CodecProfile, byte[]> getCodecProfileData, Action<object> OnBatchCopyRequested)
        {
            m_codecMetaInfo = codecMetaInfo;

            OnCodecProfileUpdated = codecProfileUpdated;
            OnGetCodecProfileData = getCodecProfileData;

            m_actionEntryInfosList = new ObservableCollection<ActionEntryInfo>();
            m_readOnlyActionEntryInfosList = new ReadOnlyObservableCollection<ActionEntryInfo>(m_actionEntryInfosList);

            m_addProfileEntryDialog = new AddProfileEntryDialog();

            m_addProfileEntryDialogViewModel = new AddProfileEntryDialogViewModel(codecMetaInfo);
            m_addProfileEntryDialog.DataContext = m_addProfileEntryDialogViewModel;

            m_addEntryCommand = new RelayCommand(AddEntry);
            // These three commands act on the selected row, so their can-execute is tied to there
            // being a selection.
            m_insertEntryCommand = new RelayCommand(InsertEntry, IsEntrySelected);
            m_deleteEntryCommand = new RelayCommand(DeleteEntry, IsEntrySelected);
            m_modifyEntryCommand = new RelayCommand(ModifyEntry, IsEntrySelected);
            m_GetCommand = new RelayCommand(GetData);
            m_SetCommand = new RelayCommand(SetData);
            // Batch copy is handled entirely by the caller's delegate.
            m_BatchCopyCommand = new RelayCommand(OnBatchCopyRequested);
        }

        /// <summary>
        /// Collects the row actions in display order and lets GeneratePayload combine them with the
        /// existing payload. The result replaces the profile's payload before the update callback
        /// is raised.
        /// </summary>
        void SetData(object obj)
        {
            List<ActionCdc> actionsData = new List<ActionCdc>();

            foreach(var item in m_readOnlyActionEntryInfosList)
            {
                actionsData.Add(item.Action);
            }

            byte[] newPayload = m_codecMetaInfo.GeneratePayload(m_currentCodecProfile.ProfilePayload, actionsData);
            m_currentCodecProfile.ProfilePayload = newPayload;

            OnCodecProfileUpdated(m_currentCodecProfile);
        }

        void GetData(object obj)
        {
            List<ActionCdc> actionCdcList = null;
            // Fresh bytes are stored on the profile before parsing, so a later SetData builds on
            // this payload rather than an older one.
            m_currentCodecProfile.ProfilePayload = OnGetCodecProfileData(m_currentCodecProfile);
            m_codecMetaInfo.ParsePayload(m_currentCodecProfile.ProfilePayload, out actionCdcList);

            // The rows are replaced wholesale, and the selection is not reset here.
            m_actionEntryInfosList.Clear();
            foreach(var actionCdc in actionCdcList)
            {
                ActionEntryInfo newInfo = m_codecMetaInfo.GetInfoFromActionEntry(actionCdc);
                m_actionEntryInfosList.Add(newInfo);
            }
        }

        bool IsEntrySelected(object obj)
        {
            if (this.SelectedActionEntryInfo != null)
                return true;

            return false;

        }

        void AddEntry(object obj)
        {
            // After the modal dialog closes, a null CurrentActionEntryInfo means nothing is added.
            m_addProfileEntryDialogViewModel.ResetView();

            m_addProfileEntryDialog.ShowDialog();

            if (m_addProfileEntryDialogViewModel.CurrentActionEntryInfo != null)
            {
                m_actionEntryInfosList.Add(m_addProfileEntryDialogViewModel.CurrentActionEntryInfo);
                // The appended row is the last one, so it becomes the selection.
                SelectedActionEntryInfo = m_actionEntryInfosList[m_actionEntryInfosList.Count-1];
            }
        }

        void InsertEntry(object obj)
        {
            m_addProfileEntryDialogViewModel.ResetView();

            m_addProfileEntryDialog.ShowDialog();

            if (m_addProfileEntryDialogViewModel.CurrentActionEntryInfo != null)
            {
                // The new row goes in front of the selected one. For example, with rows A,B,C and
                // B selected (index 1), inserting X gives A,X,B,C, and X becomes selected.
                int selectedEntryIndex = m_actionEntryInfosList.IndexOf(SelectedActionEntryInfo);

                m_actionEntryInfosList.Insert(selectedEntryIndex, m_addProfileEntryDialogViewModel.CurrentActionEntryInfo);
                SelectedActionEntryInfo = m_actionEntryInfosList[selectedEntryIndex];
            }
        }

        void DeleteEntry(object obj)
        {
            // After removal, selection falls back to the first remaining row or to null, which
            // also disables the selection-based commands.
            m_actionEntryInfosList.Remove(SelectedActionEntryInfo);

            // If any entries remain after the delete, the first one becomes selected; otherwise
            // the selection is cleared.
            if (m_actionEntryInfosList.Count > 0)
                SelectedActionEntryInfo = m_actionEntryInfosList[0];
            else
                SelectedActionEntryInfo = null;
        }

        void ModifyEntry(object obj)
        {
            // The dialog is filled with the selected row so it opens as an edit rather than a
            // blank entry.
            m_addProfileEntryDialogViewModel.UpdateView(SelectedActionEntryInfo);

            m_addProfileEntryDialog.ShowDialog();

            if (m_addProfileEntryDialogViewModel.CurrentActionEntryInfo != null)
            {
                // The index is taken before removal so the replacement lands in the same place.
                // For example, with A,B,C and B selected, index 1 is kept, removing B gives A,C,
                // and inserting X gives A,X,C.
                int selectedEntryIndex = m_actionEntryInfosList.IndexOf(SelectedActionEntryInfo);
                m_actionEntryInfosList.Remove(SelectedActionEntryInfo);
                m_actionEntryInfosList.Insert(selectedEntryIndex, m_addProfileEntryDialogViewModel.CurrentActionEntryInfo);
                SelectedActionEntryInfo = m_actionEntryInfosList[selectedEntryIndex];

            }
        }

        public void CopyActionsDataToClipboard()
        {
            // This is a deferred query, enumerated only when GenerateClipboardText walks it.
            var actionList = from item in m_actionEntryInfosList
                             select item.Action;

            System.Windows.Clipboard.SetText(ADIESequenceActionUnitParser.GenerateClipboardText(actionList));
        }

        public void AddActionsDataFromClipboard()
        {
            // The clipboard rows replace all current rows rather than being appended. The profile
            // payload stays unchanged until Set is executed.
            List<ActionCdc> actionCdcList = ADIESequenceActionUnitParser.ParseFromClipboardText(System.Windows.Clipboard.GetText());

            m_actionEntryInfosList.Clear();
            foreach (var actionCdc in actionCdcList)
            {
                ActionEntryInfo newInfo = m_codecMetaInfo.GetInfoFromActionEntry(actionCdc);
                m_actionEntryInfosList.Add(newInfo);
            }
        }

        public void SelectedCodecProfileChanged(CodecProfile codecProfileDefinition)
        {
            // Switching profiles immediately reloads the rows from the new profile's data.
            m_currentCodecProfile = codecProfileDefinition;
            GetData(null);
        }
    }
}
