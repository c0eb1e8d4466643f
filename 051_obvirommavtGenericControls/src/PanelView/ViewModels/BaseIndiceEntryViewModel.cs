using System;
using System.ComponentModel;
using System.Windows.Input;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;

namespace obviro.mm.avt.GenericControls.PanelView.ViewModels
{
    /// <summary>
    /// Base class where all common properties and logic are added 
    /// </summary>
    public class BaseIndiceEntryViewModel : IIndiceEntryViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Parent indice filter view model to which this indice entry belongs to
        /// </summary>
        protected IIndiceViewModel m_parentIndiceViewModel;

        /// <summary>
        /// false: unselected. true: selected
        /// </summary>
        protected bool m_isSelected;

        /// <summary>
        /// UI text which will be displayed for the seleced or unselected items.
        /// </summary>
        protected string m_displayText;

        /// <summary>
        /// Indice value for this entry
        /// </summary>
        protected int m_indiceValue;

        /// <summary>
        /// Click command for this indice entry
        /// </summary>
        private ICommand m_clickCommand;
        #region private methods

        /// <summary>
        /// UI click event handler for the text associated with a particular indice. 
        /// If the indice entry is unselected, it will be selected
        /// If the corresponding indice entry is already seleced, then OnIndiceSelectionChanged() event is raised
        /// </summary>
        /// <param name="obj">object returned by the click event in the XAML file</param>
        protected virtual void MenuItemClicked(object obj)
        {
            // Existing selected Id should not be remove on second selection also. once the selection is added It should
            // never be removed.
            if (!IsSelected)
            {
                // A first click only flags this entry. It neither clears the other entries nor
                // tells the parent, so several entries can be flagged at once.
                IsSelected = true;
            }
            else
            {
                // A click on an already flagged entry makes it the only selection and invokes the
                // parent's callback. This path needs a non-null parent.
                m_parentIndiceViewModel.ChangeSelectedIndiceEntry(this);
            }
        }

        /// <summary>
        /// Method to be called by the subclasses whenever a property value has been changed
        /// </summary>
        /// <param name="propertyName">property name where it was changed</param>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        #region protected methods
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="displayText">Text which will be displayed for the seleced or unselected items. </param>
        /// <param name="indiceValue">Indice value for this entry</param>
        /// <param name="parentIndiceViewModel">Parent indice filter view model to which this indice entry belongs to</param>
        protected BaseIndiceEntryViewModel(string displayText, int indiceValue, IIndiceViewModel parentIndiceViewModel)
        {
            // Display text and indice value have no setters, so they stay fixed after
            // construction. IndiceValue is also the key the parent uses to reject duplicates.
            m_displayText = displayText;
            m_indiceValue = indiceValue;
            // One command per entry, created here. The clickable-text view binds it to a left
            // click on the entry's text.
            m_clickCommand = new RelayCommand(new Action<object>(MenuItemClicked));
            this.m_parentIndiceViewModel = parentIndiceViewModel;
        }
        #endregion
        #region public methods

        /// <summary>
        /// Called when this entry has been chosen outside the click command (for example in a
        /// combo box): it becomes the parent indice's only selected entry, and the parent reports
        /// the change. An entry with no parent only flags itself.
        /// </summary>
        public virtual void OnSelectionChanged()
        {
            if (m_parentIndiceViewModel != null)
            {
                m_parentIndiceViewModel.ChangeSelectedIndiceEntry(this);
            }
            else
            {
                IsSelected = true;
            }
        }
        #endregion
        #region public properties

        /// <summary>
        /// Selection property. false: unselected. true: selected
        /// </summary>
        public virtual bool IsSelected
        {
            get { return m_isSelected; }
            set 
            {
                // This always raises PropertyChanged, and the view's bold trigger follows it.
                // Setting it directly bypasses the parent's single-selection logic.
                m_isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// UI text which will be displayed for the seleced or unselected items.
        /// </summary>
        public virtual string DisplayText
        {
            get
            {
                return m_displayText;
            }
        }

        /// <summary>
        /// Indice value for this entry
        /// </summary>
        public virtual int IndiceValue
        {
            get
            {
                return m_indiceValue;
            }
        }

        /// <summary>
        /// Click command for this indice filter
        /// </summary>
        public ICommand OnClickCommand
        {
            get
            {
                return m_clickCommand;
            }
        }

        #endregion

        #region Property Changed event

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
