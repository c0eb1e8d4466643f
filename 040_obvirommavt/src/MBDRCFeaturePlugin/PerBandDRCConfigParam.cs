/*
 * Holds the editable dynamics-processing parameters of one band and reports every change to
 * listeners. Each public setter stores the new value, raises PropertyChanged with the property's
 * name and then raises OnDataModified. The setters for makeup gain and for the threshold, slope
 * and minimum-gain values also call the OnDRCDataChanged delegate between those two steps.
 * DRCDelay is not kept here: it is read and written through the SharedSubBandDRCConfig passed to
 * the constructor, so every instance built with the same object sees one delay. The internal Set_
 * methods change the same fields as those notifying setters but skip the OnDRCDataChanged call.
 */
using System;
using System.ComponentModel;

namespace obviro.mm.avt.MBDRCFeaturePlugin
{
    public class PerBandDRCConfigParam : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing delegate for OnDRCDataChanged. The setters call it directly after a null check,
        /// because it is null until a handler is added and becomes null again once every handler
        /// has been removed.
        /// </summary>
        private MBDRCv4ModelView.NotifyDRCDataChangeDelegate m_notifyDRCDataChangeDelegate;

        /// <summary>
        /// The explicit add and remove accessors combine handlers into
        /// m_notifyDRCDataChangeDelegate so the setters can invoke the private field. Handlers are
        /// called with no arguments, so a listener learns that some value changed but not which one
        /// or on which band, and must read the properties itself.
        /// </summary>
        public event MBDRCv4ModelView.NotifyDRCDataChangeDelegate OnDRCDataChanged
        {
            add { m_notifyDRCDataChangeDelegate += value; }
            remove { m_notifyDRCDataChangeDelegate -= value; }
        }
        // Constructor
        public PerBandDRCConfigParam(uint bandNum, SharedSubBandDRCConfig sharedConfig)
        {
            // BandNum comes from the argument alone and is not compared with sharedConfig.BandNum.
            // sharedConfig is stored without a check; if it is null, construction succeeds, but
            // any later read or write of DRCDelay throws NullReferenceException.
            BandNum = bandNum;
            m_sharedConfig = sharedConfig;
        }

        /// <summary>
        /// May be shared with other instances; it holds the only copy of the value that DRCDelay
        /// exposes.
        /// </summary>
        private SharedSubBandDRCConfig m_sharedConfig;

        /// <summary>
        /// No setter compares the new value with the old one, so assigning an equal value still
        /// raises PropertyChanged and OnDataModified. This setter, like the hysteresis, attack and
        /// release ones, never calls OnDRCDataChanged.
        /// </summary>
        public short Drc_down_sample_level
        {
            get
            {
                return m_drc_down_sample_level;
            }
            set
            {
                m_drc_down_sample_level = value;
                RaisePropertyChanged("Drc_down_sample_level");
                RaiseDataModified();
            }
        }

        public double Drc_rms_time_avg_const
        {
            get
            {
                return m_drc_rms_time_avg_const;
            }
            set
            {
                m_drc_rms_time_avg_const = value;
                RaisePropertyChanged("Drc_rms_time_avg_const");
                RaiseDataModified();
            }
        }

        /// <summary>
        /// This is one of the eight setters that also notify OnDRCDataChanged. The order is
        /// PropertyChanged, then OnDRCDataChanged, then OnDataModified, so a DRC-change handler
        /// already sees the new value and runs before any data-modified listener.
        /// </summary>
        public double Drc_makeup_gain
        {
            get
            {
                return m_drc_makeup_gain;
            }
            set
            {
                m_drc_makeup_gain = value;
                RaisePropertyChanged("Drc_makeup_gain");
                // The null check skips the call when no handler is attached. If a handler throws,
                // the exception leaves the setter after the field has already changed and before
                // OnDataModified is raised.
                if (m_notifyDRCDataChangeDelegate != null)
                {
                    m_notifyDRCDataChangeDelegate();
                }
                RaiseDataModified();
            }
        }
        private double m_drc_makeup_gain;

        public double Down_expdr_threshold
        {
            get
            {
                return m_down_expdr_threshold;
            }
            set
            {
                m_down_expdr_threshold = value;
                RaisePropertyChanged("Down_expdr_threshold");
                if (m_notifyDRCDataChangeDelegate != null)
                {
                    m_notifyDRCDataChangeDelegate();
                }
                RaiseDataModified();
            }
        }
        private double m_down_expdr_threshold;

        public double Down_expdr_slope
        {
            get
            {
                return m_down_expdr_slope;
            }
            set
            {
                m_down_expdr_slope = value;
                RaisePropertyChanged("Down_expdr_slope");
                if (m_notifyDRCDataChangeDelegate != null)
                {
                    m_notifyDRCDataChangeDelegate();
                }
                RaiseDataModified();
            }
        }
        private double m_down_expdr_slope;

        /// <summary>
        /// The hysteresis, attack and release setters here and for both compressors raise only
        /// PropertyChanged and OnDataModified. None of them has an internal Set_ counterpart.
        /// </summary>
        public double Down_expdr_hysteresis
        {
            get
            {
                return m_down_expdr_hysteresis;
            }
            set
            {
                m_down_expdr_hysteresis = value;
                RaisePropertyChanged("Down_expdr_hysteresis");
                RaiseDataModified();
            }
        }
        private double m_down_expdr_hysteresis;

        public double Down_expdr_attack
        {
            get
            {
                return m_down_expdr_attack;
            }
            set
            {
                m_down_expdr_attack = value;
                RaisePropertyChanged("Down_expdr_attack");
                RaiseDataModified();
            }
        }
        private double m_down_expdr_attack;

        public double Down_expdr_release
        {
            get
            {
                return m_down_expdr_release;
            }
            set
            {
                m_down_expdr_release = value;
                RaisePropertyChanged("Down_expdr_release");
                RaiseDataModified();
            }
        }
        private double m_down_expdr_release;

        public double Down_expdr_min_gain_db
        {
            get
            {
                return m_down_expdr_min_gain_db;
            }
            set
            {
                m_down_expdr_min_gain_db = value;
                RaisePropertyChanged("Down_expdr_min_gain_db");
                if (m_notifyDRCDataChangeDelegate != null)
                {
                    m_notifyDRCDataChangeDelegate();
                }
                RaiseDataModified();
            }
        }
        private double m_down_expdr_min_gain_db;

        public double Up_compr_threshold
        {
            get
            {
                return m_up_compr_threshold;
            }
            set
            {
                m_up_compr_threshold = value;
                RaisePropertyChanged("Up_compr_threshold");
                if (m_notifyDRCDataChangeDelegate != null)
                {
                    m_notifyDRCDataChangeDelegate();
                }
                RaiseDataModified();
            }
        }
        private double m_up_compr_threshold;

        public double Up_compr_slope
        {
            get
            {
                return m_up_compr_slope;
            }
            set
            {
                m_up_compr_slope = value;
                RaisePropertyChanged("Up_compr_slope");
                if (m_notifyDRCDataChangeDelegate != null)
                {
                    m_notifyDRCDataChangeDelegate();
                }
                RaiseDataModified();
            }
        }
        private double m_up_compr_slope;

        public double Up_compr_hysteresis
        {
            get
            {
                return m_up_compr_hysteresis;
            }
            set
            {
                m_up_compr_hysteresis = value;
                RaisePropertyChanged("Up_compr_hysteresis");
                RaiseDataModified();
            }
        }
        private double m_up_compr_hysteresis;

        public double Up_compr_attack
        {
            get
            {
                return m_up_compr_attack;
            }
            set
            {
                m_up_compr_attack = value;
                RaisePropertyChanged("Up_compr_attack");
                RaiseDataModified();
            }
        }
        private double m_up_compr_attack;

        public double Up_compr_release
        {
            get
            {
                return m_up_compr_release;
            }
            set
            {
                m_up_compr_release = value;
                RaisePropertyChanged("Up_compr_release");
                RaiseDataModified();
            }
        }
        private double m_up_compr_release;

        public double Down_compr_threshold
        {
            get
            {
                return m_down_compr_threshold;
            }
            set
            {
                m_down_compr_threshold = value;
                RaisePropertyChanged("Down_compr_threshold");
                if (m_notifyDRCDataChangeDelegate != null)
                {
                    m_notifyDRCDataChangeDelegate();
                }
                RaiseDataModified();
            }
        }
        private double m_down_compr_threshold;

        public double Down_compr_slope
        {
            get
            {
                return m_down_compr_slope;
            }
            set
            {
                m_down_compr_slope = value;
                RaisePropertyChanged("Down_compr_slope");
                if (m_notifyDRCDataChangeDelegate != null)
                {
                    m_notifyDRCDataChangeDelegate();
                }
                RaiseDataModified();
            }
        }
        private double m_down_compr_slope;

        public double Down_compr_hysteresis
        {
            get
            {
                return m_down_compr_hysteresis;
            }
            set
            {
                m_down_compr_hysteresis = value;
                RaisePropertyChanged("Down_compr_hysteresis");
                RaiseDataModified();
            }
        }
        private double m_down_compr_hysteresis;

        public double Down_compr_attack
        {
            get
            {
                return m_down_compr_attack;
            }
            set
            {
                m_down_compr_attack = value;
                RaisePropertyChanged("Down_compr_attack");
                RaiseDataModified();
            }
        }
        private double m_down_compr_attack;

        public double Down_compr_release
        {
            get
            {
                return m_down_compr_release;
            }
            set
            {
                m_down_compr_release = value;
                RaisePropertyChanged("Down_compr_release");
                RaiseDataModified();
            }
        }
        private double m_down_compr_release;

        /// <summary>
        /// Plain auto-property: changing it raises neither PropertyChanged nor OnDataModified.
        /// </summary>
        public uint BandNum
        {
            get;
            set;
        }

        /// <summary>
        /// Reads and writes the shared config's drc_delay directly.
        /// </summary>
        public double DRCDelay
        {
            get
            {
                return m_sharedConfig.drc_delay;
            }
            set
            {
                // Only the instance whose setter ran raises PropertyChanged and OnDataModified.
                // Other instances holding the same SharedSubBandDRCConfig return the new value on
                // their next read but notify nobody.
                m_sharedConfig.drc_delay = value;
                RaisePropertyChanged("DRCDelay");
                RaiseDataModified();
            }
        }

        /// <summary>
        /// Typed Nullable&lt;Boolean&gt;, so null can be stored. The field starts at false, not
        /// null, and any value, null included, is stored as given without calling OnDRCDataChanged.
        /// </summary>
        public Nullable<Boolean> MuteFlag
        {
            get
            {
                return m_fMuteFlag;
            }
            set
            {
                m_fMuteFlag = value;
                RaisePropertyChanged("MuteFlag");
                RaiseDataModified();
            }
        }
        private Nullable<Boolean> m_fMuteFlag = false;

        public Nullable<Boolean> Drc_mode
        {
            get
            {
                return m_drc_mode;
            }
            set
            {
                m_drc_mode = value;
                RaisePropertyChanged("Drc_mode");
                RaiseDataModified();
            }
        }
        private Nullable<Boolean> m_drc_mode = false;

        public Nullable<Boolean> Drc_linked_flag
        {
            get
            {
                return m_drc_linked_flag;
            }
            set
            {
                m_drc_linked_flag = value;
                RaisePropertyChanged("Drc_linked_flag");
                RaiseDataModified();
            }
        }
        private Nullable<Boolean> m_drc_linked_flag = false;


        /// <summary>
        /// Starting value of Drc_down_sample_level before any setter runs. The setter enforces no
        /// range on later values.
        /// </summary>
        private short m_drc_down_sample_level = 1;

        /// <summary>
        /// Starting value of Drc_rms_time_avg_const. Like every double here it accepts any later
        /// value, including negative numbers or NaN. The other double fields start at 0.
        /// </summary>
        private double m_drc_rms_time_avg_const = 2936;

        /// <summary>
        /// Raised with no arguments after every public setter except BandNum's and after each
        /// internal Set_ method. It is therefore the single hook that sees every parameter change
        /// made through this class apart from BandNum.
        /// </summary>
        public event OnDataModifiedDelegate OnDataModified;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual, so a subclass can intercept every property notification, including those from
        /// the internal Set_ methods. The name passed is always the public property's name, which
        /// matters for bindings that match on it.
        /// </summary>
        protected virtual void RaisePropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Counterpart of RaisePropertyChanged for OnDataModified; it does nothing when no handler
        /// is attached.
        /// </summary>
        private void RaiseDataModified()
        {
            if (null != OnDataModified)
            {
                OnDataModified();
            }
        }

        /// <summary>
        /// Has the same effect as the Drc_makeup_gain setter without the OnDRCDataChanged call.
        /// Code that reacts to that delegate can therefore write a gain back through this method
        /// without triggering the delegate again through this instance.
        /// </summary>
        internal void SetMakeupGain(double value)
        {
            m_drc_makeup_gain = value;
            RaisePropertyChanged("Drc_makeup_gain");
            RaiseDataModified();
        }

        /// <summary>
        /// Each internal Set_ method follows the same order as the public setter for its field:
        /// store the value, raise PropertyChanged, then raise OnDataModified.
        /// </summary>
        internal void Set_Down_expdr_threshold(double value)
        {
            m_down_expdr_threshold = value;
            RaisePropertyChanged("Down_expdr_threshold");
            RaiseDataModified();
        }

        internal void Set_Down_expdr_slope(double value)
        {
            m_down_expdr_slope = value;
            RaisePropertyChanged("Down_expdr_slope");
            RaiseDataModified();
        }

        internal void Set_Down_expdr_min_gain_db(double value)
        {
            m_down_expdr_min_gain_db = value;
            RaisePropertyChanged("Down_expdr_min_gain_db");
            RaiseDataModified();
        }
        /// <summary>
        /// In these up-compressor variants, PropertyChanged still fires, so anything bound to the
        /// property refreshes even though OnDRCDataChanged stays silent.
        /// </summary>
        internal void Set_Up_compr_threshold(double value)
        {
            m_up_compr_threshold = value;
            RaisePropertyChanged("Up_compr_threshold");
            RaiseDataModified();
        }

        internal void Set_Up_compr_slope(double value)
        {
            m_up_compr_slope = value;
            RaisePropertyChanged("Up_compr_slope");
            RaiseDataModified();
        }

        /// <summary>
        /// These pair with the two down-compressor setters that call OnDRCDataChanged. Hysteresis,
        /// attack and release have no such method because their setters never call it.
        /// </summary>
        internal void Set_Down_compr_threshold(double value)
        {
            m_down_compr_threshold = value;
            RaisePropertyChanged("Down_compr_threshold");
            RaiseDataModified();
        }
        /// <summary>
        /// With this method, each of the eight setters that notify OnDRCDataChanged has exactly one
        /// silent internal counterpart.
        /// </summary>
        internal void Set_Down_compr_slope(double value)
        {
            m_down_compr_slope = value;
            RaisePropertyChanged("Down_compr_slope");
            RaiseDataModified();
        }
    }
}
