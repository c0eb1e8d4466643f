/*
 * Holds one named statistic with a text value for a module view model, and compares it with other
 * statistics by name alone. Only Visibility raises PropertyChanged; Value and ParentModule change
 * without notification.
 */
namespace OBPM.OBPMView.GraphEditorControls
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;



    /// <summary>
    /// Encapsulates a specific type of wrapper for studying of change of a graph Module,
    /// represents the statistic
    /// </summary>
    public class StatisticModel : IStatistic
    {
        #region Fields (1)

        Visibility _visibility;

        #endregion Fields

        #region Constructors (1)

        public StatisticModel(string name)
        {
            this.Name = name;
            // Visible is the enum's zero value, so the field already holds it; the equality check
            // returns early and no PropertyChanged is raised here.
            Visibility = System.Windows.Visibility.Visible;
        }
        #endregion Constructors
        #region Properties (4)


        public string Name
        { get; private set; }





        public string Value
        { get; set; }


        public OBPMModuleViewModel ParentModule
        { get; internal set; }

        public Visibility Visibility
        {
            get { return _visibility; }

            private set
            {
                // Assigning the current value again raises no event.
                if (_visibility == value)
                    return;

                _visibility = value;
                this.RaisePropertyChanged("Visibility");
            }
        }

        #endregion Properties


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so the raise is skipped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }

        #endregion

        #region IComparable<IStatistic> Members

        /// <summary>
        /// Value is not compared, so two statistics with the same name but different values give
        /// SAME.
        /// </summary>
        public DIFF_CODE CompareTo(IStatistic other)
        {
            if (Name != other.Name)
            {
                return DIFF_CODE.MODULE_NAME;
            }


            return DIFF_CODE.SAME;
        }
        #endregion
    }

}
