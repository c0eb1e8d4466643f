/*
 * Keeps a configuration element's minimum and maximum as plain strings for data binding, with no
 * parsing or range check. Each property setter stores the new text and then raises PropertyChanged
 * with that property's name, so a bound view refreshes. The child-element query succeeds without
 * supplying any elements.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;
using obviro.mm.avt.UtilityLib;

#endregion

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ConfigurableViews.ViewModels {
    /// <summary>
    ///     Holds the minimum and maximum values of a configuration element as text.
    /// </summary>
    internal class MinMaxConfigPropertiesViewModel : INotifyPropertyChanged, IConfigElementPropertiesViewModel {

        #region Instance Fields

        /// <summary>
        /// Both start as empty strings rather than null, so a freshly built instance binds as blank
        /// text.
        /// </summary>
        private string _minValueStr = String.Empty;
        private string _maxValueStr = String.Empty;

        #endregion Instance Fields

        #region Properties

        public string MinValueStr {
            get { return _minValueStr; }
            set {
                // No equality check precedes the notification, so assigning the same text still
                // raises PropertyChanged.
                _minValueStr = value;
                RaisePropertyChanged("MinValueStr");
            }
        }

        public string MaxValueStr {
            get { return _maxValueStr; }
            set {
                _maxValueStr = value;
                RaisePropertyChanged("MaxValueStr");
            }
        }

        #endregion Properties

        #region Constructors

        public MinMaxConfigPropertiesViewModel() {
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Returns true with a null list and an empty message, so callers receive success alongside
        /// no list.
        /// </summary>
        public bool GetChildElementsList(out IList<XElement> childrensList, out string errorMsg) {
            childrensList = null;
            errorMsg = String.Empty;
            return true;
        }

        #endregion Public Methods

        #region INotifyPropertyChanged implementation

        /// <summary>
        ///     Raised when a property on this object has a new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(
            string propertyName) {
            // The event stays null until a handler subscribes, so raising is skipped when nothing
            // listens.
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion INotifyPropertyChanged implementation
    }
}
