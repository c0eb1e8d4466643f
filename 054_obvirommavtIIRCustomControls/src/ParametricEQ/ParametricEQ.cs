using System;
using System.Collections.Generic;
using System.Linq;
using GraphControl;


namespace obviro.mm.avt.IIRCustomControls.ParametricEQ
{
    public class PEQStruct
    {
        //default values
        public UInt32 m_SampleRate;
        public UInt16 m_MBNumBands;
        public UInt16 m_minX;

        public PEQStruct()
        {
            m_SampleRate = 16000;
            m_MBNumBands = 0;
            m_minX = 20;
        }
    }

    public class PEBandData
    {
        public bool m_bEnable;
        public Double m_MBGainPoints;
        public Int32 m_MBFrePoints;
        public Single m_MBQFactor;
        public Int32 m_PreGain;
        public Int16 m_FilterType;
        public List<Int32> m_NumCoef;
        public List<Int32> m_DenCoef;
        public List<Int16> m_ShiftFactor;

        public PEBandData()
        {
            m_bEnable = true;
            m_MBGainPoints = 0;
            m_MBFrePoints = 0;
            m_MBQFactor = 0;
            m_PreGain = 0;
            m_FilterType = 0;
            m_NumCoef = new List<Int32>();
            m_DenCoef = new List<Int32>();
            m_ShiftFactor = new List<Int16>();
        }

    }

    public class PEData
    {
        public Boolean[] m_bEnable;         // One Enable flag for each filter band.
        /// <summary>Sampling Rate</summary>
        public Int32 m_SampleRate;           // Sampling Rate.
        /// <summary>Total (MB)No. of Bands </summary>
        public Int32 m_MBNumBands;          // No. of Parametric Bands.
        /// <summary>(MB) Gain Point</summary>
        public Double[] m_MBGainPoints;          // Gain for each filter band.
        /// <summary>(MB) Frequency points </summary>
        public Int32[] m_MBFrePoints;          // Frequency for each filter band.
        /// <summary>(MB) QFactor</summary>
        public Single[] m_MBQFactor;           // QFactor for each filter band.
        /// <summary>Pre Gain</summary>
        public Int32[] m_PreGain;             // PreGain for each filter band.
        /// <summary>Filter Type List</summary>
        public Int16[] m_FilterType;          // Filter type for each filter band.

        public List<Int32>[] m_NumCoef;         // NumCoefs for IIR filter (B0,B1,B2)
        public List<Int32>[] m_DenCoef;         // DenCoefs for IIR filter
        public List<Int16>[] m_ShiftFactor;     // NumShiftFactor for IIR filter


        /// <summary>
        /// A count of zero or less leaves every array null, the sample rate 0 and the band count 0;
        /// UpdateBandCount can still grow such an object, because Array.Resize on a null array
        /// allocates a new one.
        /// </summary>
        public PEData(Int16 NoBands)
        {
            if (NoBands > 0)
            {
                m_bEnable = new Boolean[NoBands];
                m_SampleRate = 16000;
                m_MBNumBands = NoBands;
                m_MBGainPoints = new Double[NoBands];
                m_MBFrePoints = new Int32[NoBands];
                m_MBQFactor = new Single[NoBands];
                m_PreGain = new Int32[NoBands];
                m_FilterType = new Int16[NoBands];

                m_NumCoef = new List<Int32>[NoBands];
                m_DenCoef = new List<Int32>[NoBands];
                m_ShiftFactor = new List<Int16>[NoBands];

                // Every band gets three numerator, three denominator and ten shift entries;
                // UpdateBandCount uses the same values, so change both places together.
                Int32[] defNum = new Int32[] { 0x40000000, 0, 0 };
                Int32[] defDen = new Int32[] { 0, 0, 0 };
                Int16[] defShift = new Int16[] { 2, 0, 0, 0, 0, 0, 0, 0, 0, 0  };

                for (int i = 0; i < NoBands; i++)
                {
                    // New bands start disabled, unlike PEBandData, which starts enabled.
                    m_bEnable[i] = false;
                    // Each band gets its own lists; AddRange copies the default values in, so
                    // editing one band never changes another.
                    m_NumCoef[i] = new List<Int32>();
                    m_DenCoef[i] = new List<Int32>();
                    m_ShiftFactor[i] = new List<Int16>();
                    m_NumCoef[i].AddRange(defNum);
                    m_DenCoef[i].AddRange(defDen);
                    m_ShiftFactor[i].AddRange(defShift);
                }
            }
       }

        /// <summary>
        /// Shrinking drops the trailing bands and their values; growing keeps existing bands
        /// unchanged. A negative count makes Array.Resize throw before any field is changed.
        /// </summary>
        public void UpdateBandCount(Int16 newBandCount)
        {
            // If the band count remains the same, do nothing.
            if (m_MBNumBands == newBandCount)
            {
                return;
            }
            // otherwise Resize all the arrays
            Array.Resize(ref m_bEnable, newBandCount);
            Array.Resize(ref m_MBGainPoints, newBandCount);
            Array.Resize(ref m_MBFrePoints, newBandCount);
            Array.Resize(ref m_MBQFactor, newBandCount);
            Array.Resize(ref m_PreGain, newBandCount);
            Array.Resize(ref m_FilterType, newBandCount);

            Array.Resize(ref m_NumCoef, newBandCount);
            Array.Resize(ref m_DenCoef, newBandCount);
            Array.Resize(ref m_ShiftFactor, newBandCount);
            // If number of bands were increased, add the default values for the new bands
            if (m_MBNumBands < newBandCount)
            {
                Int32[] defNum = new Int32[] { 0x40000000, 0, 0 };
                Int32[] defDen = new Int32[] { 0, 0, 0 };
                Int16[] defShift = new Int16[] { 2, 0, 0, 0, 0, 0, 0, 0, 0, 0 };

                // The loop starts at the old count, so only the added bands are filled; for
                // example, going from 3 to 5 bands fills indices 3 and 4.
                for (int i = m_MBNumBands; i < newBandCount; i++)
                {
                    m_bEnable[i] = false;
                    m_NumCoef[i] = new List<Int32>();
                    m_DenCoef[i] = new List<Int32>();
                    m_ShiftFactor[i] = new List<Int16>();
                    m_NumCoef[i].AddRange(defNum);
                    m_DenCoef[i].AddRange(defDen);
                    m_ShiftFactor[i].AddRange(defShift);
                }
            }

            // This is set only after the loop, because the loop needs the old count as its start.
            m_MBNumBands = newBandCount;
        }


        /// <summary>
        /// Returns a copy of this object with copied arrays
        /// </summary>
        public PEData DeepCopy()
        {
            // MemberwiseClone copies the scalar fields; the arrays are then replaced with copies
            // so that resizing or editing the copy's arrays leaves this object unchanged.
            PEData myNewData = (PEData)this.MemberwiseClone();

            myNewData.m_bEnable = m_bEnable?.ToArray();
            myNewData.m_MBGainPoints = m_MBGainPoints?.ToArray();
            myNewData.m_MBFrePoints = m_MBFrePoints?.ToArray();
            myNewData.m_PreGain = m_PreGain?.ToArray();
            myNewData.m_MBQFactor = m_MBQFactor?.ToArray();
            myNewData.m_FilterType = m_FilterType?.ToArray();
            myNewData.m_NumCoef = m_NumCoef?.ToArray();
            myNewData.m_DenCoef = m_DenCoef?.ToArray();
            myNewData.m_ShiftFactor = m_ShiftFactor?.ToArray();

            return myNewData;
        }
    }
}
