/*
 * Wraps one area for data binding, exposing its type and name as read-only values plus a selection
 * flag that notifies listeners whenever it is set. One constructor takes a bare name and type and
 * keeps no area definition, so AreaDefinition stays null; the other copies type and name from an
 * IAreaDefinition and keeps a reference to it. IsSelectionEditable is fixed at construction and
 * defaults to true.
 */
using System;
using System.ComponentModel;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using System.Windows;
namespace obviro.mm.avt.ObteRa.DnDDesigners
{
    internal class AreaInfoViewModel : INotifyPropertyChanged
    {
        private AREA _areaType;
        private String _areaName;
        private bool _isSelected;
        private IAreaDefinition _areaDefinition;
        private bool _isSelectionEditable;
        public AREA AreaType
        {
            get { return _areaType; }
        }
        public String AreaName
        {
            get { return _areaName; }
        }
        public bool IsSelected
        {
            get { return _isSelected; }
            // Raises the notification on every assignment, even when the value is unchanged.
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
        public IAreaDefinition AreaDefinition
        {
            get
            {
                return _areaDefinition;
            }
        }
        public bool IsSelectionEditable
        {
            get { return _isSelectionEditable; }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Leaves _areaDefinition null and _isSelected false.
        /// </summary>
        public AreaInfoViewModel(string areaName, AREA areaType, bool isSelectionEditable = true)
        {
            _areaName = areaName;
            _areaType = areaType;
            _isSelectionEditable = isSelectionEditable;

        }
        public AreaInfoViewModel(IAreaDefinition areaDefinition, bool isSelectionEditable = true)
        {
            IntializeViewModel(areaDefinition);
            _isSelectionEditable = isSelectionEditable;
        }
        /// <summary>
        /// Reading AreaType and AreaName here throws NullReferenceException if areaDefinition is
        /// null. Assigning _isSelected directly raises no event, which is harmless because no
        /// handler can be attached during construction.
        /// </summary>
        private void IntializeViewModel(IAreaDefinition areaDefinition)
        {
            _areaDefinition = areaDefinition;
            _isSelected = false;
            _areaType = areaDefinition.AreaType;
            _areaName = areaDefinition.AreaName;
        }
    }
}
