namespace obviro.mm.avt.PBE.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using obviro.mm.avt.Diagnostics.Logging;

    /// <summary>
    /// ViewModel encapsulates properties of PBE 
    /// and exposes the properies for binding with the UI. User changes
    /// made via the UI are reflected in this class and raise the standard 
    /// PropertyChanged events so that the changes are broadcast.
    /// </summary>
    public class PBEViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Enumeration of datatype description of properties
        /// present in PBE
        /// 
        /// NUMERIC: Integer type property
        /// DECIMAL: Float type property
        /// 
        /// This enum has to be expanded if and when different type of
        /// properties are added to PBE
        /// </summary>
        public enum DataType
        {
            NUMERIC,
            DECIMAL
        }

        private bool m_PBEEnable;
        private ushort bassCutOffFreqHz;
        private float bassLevelDB;
        private float highLevelDB;
        private float realBassMix;
        private ushort mainChainDelaySmp;
        private float bassColorControl;
        private ushort xoverFilterOrder;
        private ushort bandpassFilterOrder;
        private float limDelayMs;
        private float limBassGRC;
        private float limHighGRC;
        private float bassSwellDB;
        private float highSwellDB;
        private float dnExpaThDB;
        private float dnExpaRatio;
        private float dnCompThDB;
        private float dnCompRatio;
        private float dnCompAtMs;
        private float dnCompRtMs;
        private float makeupGainDB;
        private float rmsTavMs;
        private float delayMs;
        private ushort m_downSampleLevel;
        private uint m_samplingRate;
        private float dnExpaAtMs;
        private float dnExpaRtMs;
        private float bassLevelDBMin;
        private float highLevelDBMin;

        /// <summary>
        /// Enable PBE
        /// </summary>
        public bool PBEEnable
        {
            get { return this.m_PBEEnable; }
            set
            {
                // The event is raised even when the value is unchanged.
                this.m_PBEEnable = value;
                this.RaisePropertyChanged("PBEEnable");
            }
        }

        /// <summary>
        /// BassCutOffFreqHz
        /// Data range: 100 to 1000
        /// </summary>
        public ushort BassCutOffFreqHz
        {
            get { return this.bassCutOffFreqHz; }
            set
            {
                // An out-of-range write is dropped silently. The old value stays and no event is
                // raised, so the screen keeps showing the previous value.
                if (value < 100 || value > 1000)
                {
                    return;
                }

                this.bassCutOffFreqHz = value;
                this.RaisePropertyChanged("BassCutOffFreqHz");
            }
        }

        /// <summary>
        /// BassLevelDB
        /// Data range: less than 0
        /// </summary>
        public float BassLevelDB
        {
            // Reads are rounded to two decimals while the field keeps full precision. A stored
            // -6.456 reads as -6.46. The same rounding applies to every float getter here.
            get { return (float)Math.Round(this.bassLevelDB, 2); }
            set
            {
                // Out-of-range levels are clamped rather than ignored. The range runs from the
                // swell-derived minimum up to 0. With a minimum of -45, writing -50 stores -45 and
                // writing 3 stores 0.
                if (value < this.bassLevelDBMin)
                {
                    value = this.bassLevelDBMin;
                }
                else if (value > 0)
                {
                    value = 0;
                }

                this.bassLevelDB = value;
                this.RaisePropertyChanged("BassLevelDB");
            }
        }

        /// <summary>
        /// HighLevelDB
        /// Data range: less than 0 
        /// </summary>
        public float HighLevelDB
        {
            get { return (float)Math.Round(this.highLevelDB, 2); }
            set
            {
                if (value < this.highLevelDBMin)
                {
                    value = this.highLevelDBMin;
                }
                else if (value > 0)
                {
                    value = 0;
                }

                this.highLevelDB = value;
                this.RaisePropertyChanged("HighLevelDB");
            }
        }

        /// <summary>
        /// RealBassMix
        /// Data range: 0 to 1
        /// </summary>
        public float RealBassMix
        {
            get { return (float)Math.Round(this.realBassMix, 2); }
            set
            {
                if (value < 0 || value > 1)
                {
                    return;
                }

                this.realBassMix = value;
                this.RaisePropertyChanged("RealBassMix");
            }
        }

        /// <summary>
        /// MainChainDelay
        /// Data range: 0 to 32
        /// </summary>
        public ushort MainChainDelay
        {
            get { return this.mainChainDelaySmp; }
            set
            {
                if (value < 0 || value > 32)
                {
                    return;
                }

                this.mainChainDelaySmp = value;
                this.RaisePropertyChanged("MainChainDelay");
            }
        }

        /// <summary>
        /// BassColorControl
        /// Data range from 0 to 1
        /// </summary>
        public float BassColorControl
        {
            get { return (float)Math.Round(this.bassColorControl, 2); }
            set
            {
                if (value < 0 || value > 1)
                {
                    return;
                }

                this.bassColorControl = value;
                this.RaisePropertyChanged("BassColorControl");
            }
        }

        /// <summary>
        /// XoverFilterOrder
        /// Data range from 1 to 3
        /// </summary>
        public ushort XoverFilterOrder
        {
            get { return this.xoverFilterOrder; }
            set
            {
                if (value < 1 || value > 3)
                {
                    return;
                }

                // This setter raises no PropertyChanged. A bound screen does not refresh when code
                // changes the value. The same is true of BandpassFilterOrder, the DnExpa and
                // DnComp settings, MakeupGainDB, RmsTavMs, DelayMs and DownSampleLevel.
                this.xoverFilterOrder = value;
            }
        }

        /// <summary>
        /// BandpassFilterOrder
        /// Data range from 1 to 3
        /// </summary>
        public ushort BandpassFilterOrder
        {
            get { return this.bandpassFilterOrder; }
            set
            {
                if (value < 1 || value > 3)
                {
                    return;
                }

                this.bandpassFilterOrder = value;
            }
        }

        /// <summary>
        /// LimDelay
        /// Data range: 0 to 10
        /// </summary>
        public float LimDelay
        {
            get { return (float)Math.Round(this.limDelayMs, 2); }
            set
            {
                if (value < 0 || value > 10)
                {
                    return;
                }

                this.limDelayMs = value;
                this.RaisePropertyChanged("LimDelay");
            }
        }

        /// <summary>
        /// LimBassGRC
        /// Data range from 0 to 1
        /// </summary>
        public float LimBassGRC
        {
            get { return (float)Math.Round(this.limBassGRC, 2); }
            set
            {
                if (value < 0 || value > 1)
                {
                    return;
                }

                this.limBassGRC = value;
                this.RaisePropertyChanged("LimBassGRC");
            }
        }

        /// <summary>
        /// LimHighGRC
        /// Data range from 0 to 1
        /// </summary>
        public float LimHighGRC
        {
            get { return (float)Math.Round(this.limHighGRC, 2); }
            set
            {
                if (value < 0 || value > 1)
                {
                    return;
                }

                this.limHighGRC = value;
                this.RaisePropertyChanged("LimHighGRC");
            }
        }

        /// <summary>
        /// BassSwell
        /// Data range from 0 to 42
        /// </summary>
        public float BassSwell
        {
            get { return (float)Math.Round(this.bassSwellDB, 2); }
            set
            {
                // Unlike most setters here, swell values outside 0..42 are clamped to the edge
                // instead of being ignored. PropertyChanged is raised in every case.
                if (value < 0)
                {
                    this.bassSwellDB = 0;
                }
                else if (value > 42)
                {
                    this.bassSwellDB = 42;
                }
                else
                {
                    this.bassSwellDB = value;
                }
                // The new BassLevelDB minimum is computed from the clamped swell, as
                // -72 + swell. A swell of 27 gives a minimum of -45. The stored bass
                // level is not re-clamped here. Only later BassLevelDB writes are checked against
                // the new minimum.
                this.bassLevelDBMin = -72 + this.bassSwellDB;
                this.RaisePropertyChanged("BassSwell");
            }
        }

        /// <summary>
        /// HighSwell
        /// Data range from 0 to 42
        /// </summary>
        public float HighSwell
        {
            get { return (float)Math.Round(this.highSwellDB, 2); }
            set
            {
                if (value < 0)
                {
                    this.highSwellDB = 0;
                }
                else if (value > 42)
                {
                    this.highSwellDB = 42;
                }
                else
                {
                    this.highSwellDB = value;
                }
                // The HighLevelDB minimum follows the same rule, -72 + swell. A swell of 6 gives
                // -66. The current high level is left as it is until it is written again.
                this.highLevelDBMin = -72 + this.highSwellDB;
                this.RaisePropertyChanged("HighSwell");
            }
        }

        /// <summary>
        /// DnExpaThDB
        /// Data range -96dB or 0
        /// </summary>
        public float DnExpaThDB
        {
            get { return (float)Math.Round(this.dnExpaThDB, 2); }
            set
            {
                // Values within 1 dB outside the range snap to the edge, and anything farther away
                // is ignored. -96.5 becomes -96 and 0.4 becomes 0, while -97 and 1 leave the old
                // value unchanged.
                if (value < -96)
                {
                    if (value > -97)
                    {
                        value = -96;
                    }
                    else
                    {
                        return;
                    }
                }
                else if (value > 0)
                {
                    if (value < 1)
                    {
                        value = 0;
                    }
                    else
                    {
                        return;
                    }
                }

                this.dnExpaThDB = value;
            }
        }

        /// <summary>
        /// DnExpaRatio
        /// Data range is 0 to 1
        /// </summary>
        public float DnExpaRatio
        {
            get { return (float)Math.Round(this.dnExpaRatio, 2); }
            set
            {
                if (value < 0 || value > 1)
                {
                    return;
                }

                this.dnExpaRatio = value;
            }
        }

        /// <summary>
        /// DnCompTh
        /// Data range -96dB or 0
        /// </summary>
        public float DnCompTh
        {
            get { return (float)Math.Round(this.dnCompThDB, 2); }
            set
            {
                if (value < -96)
                {
                    if (value > -97)
                    {
                        value = -96;
                    }
                    else
                    {
                        return;
                    }
                }
                else if (value > 0)
                {
                    if (value < 1)
                    {
                        value = 0;
                    }
                    else
                    {
                        return;
                    }
                }

                this.dnCompThDB = value;
            }
        }

        /// <summary>
        /// DnCompRatio
        /// Data range is 1 to 100
        /// </summary>
        public float DnCompRatio
        {
            get { return (float)Math.Round(this.dnCompRatio, 2); }
            set
            {
                // A ratio below 1 or above 100 is ignored. The default ratio is 10.
                if (value < 1 || value > 100)
                {
                    return;
                }

                this.dnCompRatio = value;
            }
        }

        /// <summary>
        /// DnCompAtMs
        /// Data range is 0 to 5000
        /// </summary>
        public float DnCompAtMs
        {
            get { return (float)Math.Round(this.dnCompAtMs, 2); }
            set
            {
                // Attack times outside 0..5000 ms are ignored. The release times and expander
                // times below follow the same rule.
                if (value < 0 || value > 5000)
                {
                    return;
                }

                this.dnCompAtMs = value;
            }
        }

        /// <summary>
        /// DnCompRtMs
        /// Data range is 0 to 5000
        /// </summary>
        public float DnCompRtMs
        {
            get { return (float)Math.Round(this.dnCompRtMs, 2); }
            set
            {
                if (value < 0 || value > 5000)
                {
                    return;
                }

                this.dnCompRtMs = value;
            }
        }

        /// <summary>
        /// DnExpaAtMs
        /// Data range is 0 to 5000
        /// </summary>
        public float DnExpaAtMs
        {
            get { return (float)Math.Round(this.dnExpaAtMs, 2); }
            set
            {
                if (value < 0 || value > 5000)
                {
                    return;
                }

                this.dnExpaAtMs = value;
            }
        }
        
        /// <summary>
        /// DnExpaRtMs
        /// Data range is 0 to 5000
        /// </summary>
        public float DnExpaRtMs
        {
            get { return (float)Math.Round(this.dnExpaRtMs, 2); }
            set
            {
                if (value < 0 || value > 5000)
                {
                    return;
                }

                this.dnExpaRtMs = value;
            }
        }

        /// <summary>
        /// MakeupGainDB
        /// Data range from -24 to 24
        /// </summary>
        public float MakeupGainDB
        {
            get { return (float)Math.Round(this.makeupGainDB, 2); }
            set
            {
                // Values within 1 dB outside -24..24 snap to the nearest edge, so -24.5 becomes
                // -24. Values of -25 or below, or 25 or above, are ignored.
                if (value < -24)
                {
                    if (value > -25)
                    {
                        value = -24;
                    }
                    else
                    {
                        return;
                    }
                }
                else if (value > 24)
                {
                    if (value < 25)
                    {
                        value = 24;
                    }
                    else
                    {
                        return;
                    }
                }

                this.makeupGainDB = value;
            }
        }

        /// <summary>
        /// RmsTavMs
        /// Data range is 0 to 500
        /// </summary>
        public float RmsTavMs
        {
            get { return (float)Math.Round(this.rmsTavMs, 2); }
            set
            {
                // Values within 1 ms outside 0..500 snap to the edge, so 500.7 becomes 500. Values
                // of -1 or below, or 501 or above, are ignored.
                if (value < 0)
                {
                    if (value > -1)
                    {
                        value = 0;
                    }
                    else
                    {
                        return;
                    }
                }
                else if (value > 500)
                {
                    if (value < 501)
                    {
                        value = 500;
                    }
                    else
                    {
                        return;
                    }
                }

                this.rmsTavMs = value;
            }
        }

        /// <summary>
        /// DelayMs
        /// Data range is 0 to 50 ms
        /// </summary>
        public float DelayMs
        {
            get { return (float)Math.Round(this.delayMs, 2); }
            set
            {
                if (value < 0 || value > 50)
                {
                    return;
                }

                this.delayMs = value;
            }
        }

        /// <summary>
        /// DownSampleLevel
        /// </summary>
        public ushort DownSampleLevel
        {
            get { return this.m_downSampleLevel; }
            set
            {
                // Zero is rejected, so the level is always at least 1. The constructor starts it
                // at 8.
                if (value < 1)
                {
                    return;
                }

                this.m_downSampleLevel = value;
            }
        }

        /// <summary>
        /// Sampling rate
        /// </summary>
        public uint SampleRate
        {
            get { return this.m_samplingRate; }
            // No range check is applied, and no event is raised.
            set { this.m_samplingRate = value; }
        }

        /// <summary>
        /// Min value of Bass Level, calculated from Bass Swell
        /// </summary>
        public float BassLevelMin
        {
            get { return (float)Math.Round(this.bassLevelDBMin, 2); }
            // This writes the minimum directly, without the -72 + swell rule. BassLevelDB is not
            // re-clamped and no event is raised.
            set { this.bassLevelDBMin = value; }
        }

        /// <summary>
        /// Min value of High Level, calculated from High Swell
        /// </summary>
        public float HighLevelMin
        {
            get { return (float)Math.Round(this.highLevelDBMin, 2); }
            // This is a direct write as well. HighLevelDB keeps its current value even if it is
            // now below the new minimum.
            set { this.highLevelDBMin = value; }
        }

        /// <summary>
        /// Initializes a new instance of the ViewModel class.
        /// </summary>
        public PBEViewModel()
        {
            // Defaults go straight into the fields. They bypass the setters' range checks and
            // raise no events, so each default must already lie within its setter's range.
            this.m_PBEEnable = false;
            this.bassCutOffFreqHz = 250;
            this.bassLevelDB = -6;
            this.highLevelDB = -6;
            this.realBassMix = 0.4f;
            this.mainChainDelaySmp = 15;
            this.bassColorControl = 0.3f;
            this.xoverFilterOrder = 2;
            this.bandpassFilterOrder = 2;
            this.limDelayMs = 10;
            this.limBassGRC = 0.99f;
            this.limHighGRC = 0.9f;
            this.bassSwellDB = 27;
            this.highSwellDB = 6;
            this.dnExpaThDB = -35;
            this.dnExpaRatio = 0.6f;
            this.dnCompThDB = -20;
            this.dnCompRatio = 10;
            this.dnCompAtMs = 10;
            this.dnCompRtMs = 100;
            this.makeupGainDB = 6;
            this.rmsTavMs = 2;
            this.delayMs = 2;
            this.m_downSampleLevel = 8;
            this.m_samplingRate = 48000;
            // Both minimums start at -72 regardless of the default swells above. They only take
            // the -72 + swell form once BassSwell or HighSwell is set.
            this.bassLevelDBMin = -72;
            this.highLevelDBMin = -72;
        }

        /// <summary>
        /// Property changed event for PBE properties
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raise an event when a property value changes.
        /// </summary>
        /// <param name="propertyName">The property name which has changed.</param>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // When nothing has subscribed, the event is null. Invoking it without this check would
            // throw NullReferenceException.
            if (null != this.PropertyChanged)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Exposes UI related data which is persisted
        /// </summary>
        /// <returns>
        /// persistence data as a byte array that should be persisted by 
        /// framework.
        /// </returns>
        public byte[] GetUIPersistenceData()
        {
            List<byte> uiPersistenceData = new List<byte>();

            // The layout is a single 2-byte unsigned cutoff and must match ParseUIPersistenceData.
            // BitConverter uses the machine's byte order, while BinaryReader always reads
            // little-endian. On little-endian machines, 250 is written as 0xFA 0x00. Any new field
            // must be appended in the same order in both methods.
            uiPersistenceData.AddRange(BitConverter.GetBytes(this.bassCutOffFreqHz));

            return uiPersistenceData.ToArray();
        }

        /// <summary>
        /// Method to parse the persistence data passed by framework to the
        /// UI library when called each time during initialization
        /// </summary>
        /// <param name="uiPersistenceData">persistence data to be parsed</param>
        /// <returns>true, if parsing is successful, false otherwise</returns>
        public bool ParseUIPersistenceData(byte[] uiPersistenceData)
        {
            // A null buffer counts as success and keeps the constructor defaults, such as a cutoff
            // of 250.
            if (null == uiPersistenceData)
            {
                return true;
            }

            MemoryStream memoryStream = new MemoryStream(uiPersistenceData);
            BinaryReader dataReader = new BinaryReader(memoryStream);

            bool parseSuccess = false;

            // Fewer than two bytes, including an empty array, make ReadUInt16 throw
            // EndOfStreamException. That is logged and the method returns false with the cutoff
            // unchanged. Bytes after the first two are ignored.
            try
            {
                // The field is written directly, so the 100..1000 check in BassCutOffFreqHz is
                // skipped and no PropertyChanged is raised. Any bound screen keeps showing the old
                // cutoff until it re-reads the property.
                this.bassCutOffFreqHz = dataReader.ReadUInt16();

                parseSuccess = true;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogMsgTypes.Error, "PBE", "Failed to parse persistence data. \nMessage:" + ex.Message + " \nStackTrace:" + ex.StackTrace);

                parseSuccess = false;
            }
            finally
            {
                // Closing the reader also closes the underlying stream, so the second close has no
                // further effect.
                memoryStream.Close();
                dataReader.Close();
            }

            return parseSuccess;
        }
   }
}
