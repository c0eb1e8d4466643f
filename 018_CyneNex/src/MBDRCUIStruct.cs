/*
 * Holds the full parameter set for a five-band dynamics processor with a global limiter. It covers
 * enable flags, channel mode, sample rate, band count, four crossover frequencies, per-band
 * expander, upward and downward compressor settings, and single limiter values. The constructor
 * allocates each per-band array at five entries and the crossover array at four, and no setter
 * ever replaces those arrays; setters copy the caller's values into them element by element. Array
 * setters refuse an input longer than the stored array, update only the leading entries supplied,
 * and skip or clamp individual values outside each setting's range. Array getters hand back the
 * stored array itself, so callers that write into it bypass every check.
 */
using System;

namespace CyneNex
{
   public class MBDRCUIStruct
   {
      /// <summary>
      /// Sets every starting value, and each default lies inside the range its setter enforces;
      /// per-band defaults differ by band, e.g. the downward threshold runs -32, -19, -5, -5, -5
      /// from band 0 to band 4.
      /// </summary>
      public MBDRCUIStruct()
      {
         m_drcMBEnable = false;
         m_drcMBChannelMode = 2;
         // SampleRate later accepts any value, while Channel accepts only 1 or 2.
         m_drcMBSampleRate = 48000;
         m_drcMBNumBands = 5;
         m_isDRC = false;
         // Four crossover values sit beside five entries in each per-band array; XOverFreqs
         // refuses inputs longer than four.
         m_drcMBXoverFreqs = new ushort[4] {250, 400, 700, 4000};
         MBDRCSubBandEnable = new bool[5] { true, true, true, true, true };
         m_drcMBSubSolo = new bool[5] { false, false, false, false, false };
         m_drcStereoLinked = new bool[5] { true, true, true, true, true };
         m_drcMBDownSampleLevel = new ushort[5] { 1, 1, 1, 1, 1 };

         m_drcMBDRCDelay = new float[5] { 10, 10, 10, 10, 10 };
         m_drcMBMakeupGain = new float[5] { 0, 3, 3, 0, 0 };
         m_drcCompRmsTav = new float[5] { 8, 2, 0.6f, 0.6f, 0.6f };

         m_drcMBExpThreshold = new float[5] { -32, -19, -5, -5, -5 };
         m_drcMBExpRatio = new float[5] { 0.5f, 0.5f, 0.5f, 0.5f, 0.5f };
         m_drcMBExpAttack = new float[5] { 5, 2, 1, 1, 1 };
         m_drcMBExpRelease = new float[5] { 100, 100, 100, 100, 100 };
         m_drcMBExpHysterisis = new float[5] { 1.22f, 1.22f, 1.22f, 1.22f, 1.22f };
         m_drcMBExpMinGain = new float[5] { -20, -20, -20, -20, -20};


         m_drcMBUpCompThreshold = new float[5] { -32f, -19f, -5f, -5f, -5f };
         m_drcMBUpCompRatio = new float[5] { 25f, 20f, 10f, 10f, 10f };
         m_drcMBUpCompAttack = new float[5] { 5, 2, 1, 1, 1 };
         m_drcMBUpCompRelease = new float[5] { 100, 100, 100, 100, 100 };
         m_drcMBUpCompHysterisis = new float[5] { 1.22f, 1.22f, 1.22f, 1.22f, 1.22f };

         m_drcMBDnCompThreshold = new float[5] { -32, -19, -5, -5, -5 };
         m_drcMBDnCompRatio = new float[5] { 25, 20, 10, 10, 10 };
         m_drcMBDnCompAttack = new float[5] { 5, 2, 1, 1, 1 };
         m_drcMBDnCompRelease = new float[5] { 100, 100, 100, 100, 100 };
         m_drcMBDnCompHysterisis = new float[5] { 1.22f, 1.22f, 1.22f, 1.22f, 1.22f };

         // The limiter starts at threshold 0 with zero gain, recovery, delay and wait, all inside
         // their setters' ranges.
         m_limThreshold = 0f;
         m_limMakeUpGain = 0f;
         m_limGc = 0f;
         m_limDelay = 0;
         m_limMaxWait = 0;
         // Starting bounds for LimThreshold's clamping; they are plain fields that the
         // LimThresholdMin and LimThresholdMax properties can overwrite.
         m_limThresholdMin = -72f;
         m_limThresholdMax = 18f;
      }

      private bool m_drcMBEnable;
      private ushort m_drcMBChannelMode;
      private UInt32 m_drcMBSampleRate;
      private ushort m_drcMBNumBands;
      private ushort[] m_drcMBXoverFreqs;

      private bool m_isDRC;

      /// <summary>
      /// These arrays are allocated once in the constructor and never swapped by a setter, so their
      /// lengths never change and references returned by getters stay current.
      /// </summary>
      private bool[] MBDRCSubBandEnable;
      private bool[] m_drcMBSubSolo;
      private bool[] m_drcStereoLinked;

      private ushort[] m_drcMBDownSampleLevel;

      //expander
      private float[] m_drcMBDRCDelay;
      private float[] m_drcMBMakeupGain;
      private float[] m_drcCompRmsTav;

      private float[] m_drcMBExpThreshold;
      private float[] m_drcMBExpRatio;
      private float[] m_drcMBExpAttack;
      private float[] m_drcMBExpRelease;
      private float[] m_drcMBExpHysterisis;
      private float[] m_drcMBExpMinGain;

      //up-ward compressor
      private float[] m_drcMBUpCompThreshold;
      private float[] m_drcMBUpCompRatio;
      private float[] m_drcMBUpCompAttack;
      private float[] m_drcMBUpCompRelease;
      private float[] m_drcMBUpCompHysterisis;

      //down-ward compressor
      private float[] m_drcMBDnCompThreshold;
      private float[] m_drcMBDnCompRatio;
      private float[] m_drcMBDnCompAttack;
      private float[] m_drcMBDnCompRelease;
      private float[] m_drcMBDnCompHysterisis;

      //Global Limiter
      private float m_limThreshold;
      private float m_limMakeUpGain;
      private float m_limGc;				
      private float m_limDelay;			
      private float m_limMaxWait;			
      private float m_limThresholdMin;	
      private float m_limThresholdMax;		

      public float[] MBDRCDelay
      {
         get
         {
            return m_drcMBDRCDelay;
         }
         set
         {
            // A longer array is refused as a whole; there is no null check here, so a null input
            // throws a NullReferenceException from GetLength.
            if (value.GetLength(0) > 5)
            {
               return;
            }

            // nTemp is the smaller of the two lengths, so a shorter input updates only its leading
            // bands; three values change bands 0 to 2 and leave bands 3 and 4 as they were.
            int nTemp = value.GetLength(0) > m_drcMBDRCDelay.GetLength(0) ? m_drcMBDRCDelay.GetLength(0) : value.GetLength(0);

            // An empty array changes nothing.
            if (nTemp == 0)
               return;

            for (int i = 0; i < nTemp; i++)
            {
               // Each element is tested on its own: {600, 20} keeps band 0's delay, since 600
               // exceeds 500, and sets band 1 to 20.
               if (value[i] >= 0.0f && value[i] <= 500.0f)
               {
                  m_drcMBDRCDelay[i] = value[i];
               }
            }
         }
      }
      public ushort[] MBDRCDownSampleLevel
      {
         get
         {
            // MBDRCDownSampleLevel and DownSampleLevel return and write the same array, so a
            // change made through either is seen by both.
            return m_drcMBDownSampleLevel;
         }

         set
         {
            if (value.GetLength(0) > 5)
            {
               return;
            }

            int nTemp = value.GetLength(0) > m_drcMBDownSampleLevel.GetLength(0) ? m_drcMBDownSampleLevel.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            // Levels of 0 are skipped, so through this property a stored level never drops below
            // 1.
            for (int i = 0; i < nTemp; i++)
               if(value[i] >= 1)
                m_drcMBDownSampleLevel[i] = value[i];


         }
      }
      #region Exposed Properties

      public bool MBEnable
      {
         get
         {
            return m_drcMBEnable;
         }
         set
         {
            // Stored with no check and no effect on any other field.
            m_drcMBEnable = value;
         }
      }

      public bool IsDRC
      {
         get
         {
            return m_isDRC;
         }
         set
         {
            m_isDRC = value;
         }
      }

      /// <summary>
      /// Only 1 or 2 is stored; any other value leaves the mode unchanged.
      /// </summary>
      public ushort Channel
      {
         get
         {
            return m_drcMBChannelMode;
         }
         set
         {
            if (value < 1 || value > 2)
            {
               return;
            }
            m_drcMBChannelMode = value;
         }
      }

      /// <summary>
      /// Any value is stored; no rate is checked.
      /// </summary>
      public UInt32 SampleRate
      {
         get
         {
            return m_drcMBSampleRate;
         }
         set
         {
            m_drcMBSampleRate = value;
         }
      }

      public ushort Bands
      {
         get
         {
            return m_drcMBNumBands;

         }
         // Accepts 1 to 5 and ignores others, but does not resize or clear the per-band arrays,
         // which remain five entries long whatever the band count.
         set
         {
            if (value < 1 || value > 5)
            {
               return;
            }
            m_drcMBNumBands = value;
         }
      }

      public bool[] SubBandEnable
      {
         get
         {
            return MBDRCSubBandEnable;
         }
         // Flags are copied as given, with the same length rule as the other array setters but no
         // per-element test.
         set
         {
            if (value.GetLength(0) > 5)
            {
               return;
            }

            int nTemp = value.GetLength(0) > MBDRCSubBandEnable.GetLength(0) ? MBDRCSubBandEnable.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            for (int i = 0; i < nTemp; i++)
            {
               MBDRCSubBandEnable[i] = value[i];
            }
         }
      }

      public bool[] Solo
      {
         get
         {
            return m_drcMBSubSolo;
         }
         // Same length and copy rule as SubBandEnable: at most five flags, leading bands only.
         set
         {
            if (value.GetLength(0) > 5)
            {
               return;
            }

            int nTemp = value.GetLength(0) > m_drcMBSubSolo.GetLength(0) ? m_drcMBSubSolo.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            for (int i = 0; i < nTemp; i++)
            {
               m_drcMBSubSolo[i] = value[i];
            }
         }
      }

      public bool[] StereoLinked
      {
         get
         {
            return m_drcStereoLinked;
         }
         set
         {
            if (value.GetLength(0) > 5)
            {
               return;
            }

            int nTemp = value.GetLength(0) > m_drcStereoLinked.GetLength(0) ? m_drcStereoLinked.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            for (int i = 0; i < nTemp; i++)
            {
               m_drcStereoLinked[i] = value[i];
            }
         }
      }


      public ushort[] XOverFreqs
      {
         get
         {
            return m_drcMBXoverFreqs;
         }
         set
         {
            // This setter checks for null first, so null is ignored rather than thrown on.
            if (value == null)
            {
               return;
            }

            if (value.GetLength(0) > 4)
            {
               return;
            }

            // Frequencies are copied without range or ordering checks; two values update only the
            // first two crossovers.
            int nTemp = value.GetLength(0) > m_drcMBXoverFreqs.GetLength(0) ? m_drcMBXoverFreqs.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            for (int i = 0; i < nTemp; i++)
            {
               m_drcMBXoverFreqs[i] = value[i];
            }
         }
      }

      /// <summary>
      /// This property writes the same array as MBDRCDownSampleLevel. Unlike that setter, it checks
      /// for null and stores 0 without complaint.
      /// </summary>
      public ushort[] DownSampleLevel
      {
         get
         {
            return m_drcMBDownSampleLevel;
         }
         set
         {
            if (value == null)
            {
               return;
            }

            if (value.GetLength(0) > 5)
            {
               return;
            }

            int nTemp = value.GetLength(0) > m_drcMBDownSampleLevel.GetLength(0) ? m_drcMBDownSampleLevel.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            for (int i = 0; i < nTemp; i++)
            {
               m_drcMBDownSampleLevel[i] = value[i];
            }
         }
      }
          
      public float[] MakeupGain
      {
         get
         {
            // Returns the stored array itself, so writing MakeupGain[0] = 50 on the result skips
            // the ±24 check.
            return m_drcMBMakeupGain;
         }
         set
         {
            if (value.GetLength(0) > 5)
            {
               return;
            }

            int nTemp = value.GetLength(0) > m_drcMBMakeupGain.GetLength(0) ? m_drcMBMakeupGain.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            for (int i = 0; i < nTemp; i++)
            {
               // Out-of-range gains are skipped one by one: {30, 2, -5} keeps band 0's gain, sets
               // band 1 to 2 and band 2 to -5, and leaves bands 3 and 4 untouched.
               if (value[i] >= -24.0f && value[i] <= 24.0f)
                  m_drcMBMakeupGain[i] = value[i];
            }
         }
      }

      public float[] UpCompThreshhold
      {
         get
         {
            return m_drcMBUpCompThreshold;
         }
         set
         {
            if (value.GetLength(0) > 5)
            {
               return;
            }

            int nTemp = value.GetLength(0) > m_drcMBUpCompThreshold.GetLength(0) ? m_drcMBUpCompThreshold.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            for (int i = 0; i < nTemp; i++)
            {
               // The threshold must lie in -96 to 0 inclusive; 1 is skipped, 0 is stored.
               if (value[i] >= -96.0f && value[i] <= 0.0f)
                  m_drcMBUpCompThreshold[i] = value[i];
            }
         }
      }
      public float[] UpCompRatio
      {
         get
         {
            return m_drcMBUpCompRatio;
         }
         set
         {
            if (value.GetLength(0) > 5)
            {
               return;
            }

            int nTemp = value.GetLength(0) > m_drcMBUpCompRatio.GetLength(0) ? m_drcMBUpCompRatio.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            for (int i = 0; i < nTemp; i++)
            {
               // The ratio bounds of 1 to 100 match DWCompRatio and the single-point ratio
               // setters.
               if (value[i] >= 1.0f && value[i] <= 100.0f)
                  m_drcMBUpCompRatio[i] = value[i];
            }
         }
      }
      public float[] UpCompAttack
      {
         get
         {
            return m_drcMBUpCompAttack;
         }
         set
         {
            if (value.GetLength(0) > 5)
            {
               return;
            }

            int nTemp = value.GetLength(0) > m_drcMBUpCompAttack.GetLength(0) ? m_drcMBUpCompAttack.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            for (int i = 0; i < nTemp; i++)
            {
               // Attack accepts 0 to 500, the same span as the delay setter.
               if (value[i] >= 0.0f && value[i] <= 500.0f)
                  m_drcMBUpCompAttack[i] = value[i];
            }
         }
      }
      public float[] UpCompRelease
      {
         get
         {
            return m_drcMBUpCompRelease;
         }
         set
         {
            if (value.GetLength(0) > 5)
            {
               return;
            }

            int nTemp = value.GetLength(0) > m_drcMBUpCompRelease.GetLength(0) ? m_drcMBUpCompRelease.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            for (int i = 0; i < nTemp; i++)
            {
               // Release must be at least 1 here and in DWCompRelease, whereas ExpRelease also
               // accepts 0.
               if (value[i] >= 1.0f && value[i] <= 5000.0f)
                  m_drcMBUpCompRelease[i] = value[i];
            }
         }
      }
      public float[] UpCompHysterisis
      {
         get
         {
            return m_drcMBUpCompHysterisis;
         }
         set
         {
            if (value.GetLength(0) > 5)
            {
               return;
            }

            int nTemp = value.GetLength(0) > m_drcMBUpCompHysterisis.GetLength(0) ? m_drcMBUpCompHysterisis.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            for (int i = 0; i < nTemp; i++)
            {
               // The hysterisis value accepts 0 to 6; the 1.22 default falls inside.
               if (value[i] >= 0.0f && value[i] <= 6.0f)
                  m_drcMBUpCompHysterisis[i] = value[i];
            }
         }
      }

      /// <summary>
      /// The DW properties read and write the Dn fields, and their ranges match the upward set.
      /// </summary>
      public float[] DWCompThreshhold
      {
         get
         {
            return m_drcMBDnCompThreshold;
         }
         set
         {
            if (value.GetLength(0) > 5)
            {
               return;
            }

            int nTemp = value.GetLength(0) > m_drcMBDnCompThreshold.GetLength(0) ? m_drcMBDnCompThreshold.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            for (int i = 0; i < nTemp; i++)
            {
               // Same -96 to 0 window as the upward threshold; each band is tested separately.
               if (value[i] >= -96.0f && value[i] <= 0.0f)
                  m_drcMBDnCompThreshold[i] = value[i];
            }
         }
      }
      public float[] DWCompRatio
      {
         get
         {
            return m_drcMBDnCompRatio;
         }
         set
         {
            if (value.GetLength(0) > 5)
            {
               return;
            }

            int nTemp = value.GetLength(0) > m_drcMBDnCompRatio.GetLength(0) ? m_drcMBDnCompRatio.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            for (int i = 0; i < nTemp; i++)
            {
               // Ratios below 1 are skipped, so the defaults of 25, 20, 10, 10, 10 can only be
               // replaced by values from 1 to 100.
               if (value[i] >= 1.0f && value[i] <= 100.0f)
                  m_drcMBDnCompRatio[i] = value[i];
            }
         }
      }
      public float[] DWCompAttack
      {
         get
         {
            return m_drcMBDnCompAttack;
         }
         set
         {
            if (value.GetLength(0) > 5)
            {
               return;
            }

            int nTemp = value.GetLength(0) > m_drcMBDnCompAttack.GetLength(0) ? m_drcMBDnCompAttack.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            for (int i = 0; i < nTemp; i++)
            {
               // 0 to 500, like the upward attack.
               if (value[i] >= 0.0f && value[i] <= 500.0f)
                  m_drcMBDnCompAttack[i] = value[i];
            }
         }
      }
      public float[] DWCompRelease
      {
         get
         {
            return m_drcMBDnCompRelease;
         }
         set
         {
            if (value.GetLength(0) > 5)
            {
               return;
            }

            int nTemp = value.GetLength(0) > m_drcMBDnCompRelease.GetLength(0) ? m_drcMBDnCompRelease.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            for (int i = 0; i < nTemp; i++)
            {
               // 1 to 5000, matching UpCompRelease.
               if (value[i] >= 1.0f && value[i] <= 5000.0f)
                  m_drcMBDnCompRelease[i] = value[i];
            }
         }
      }
      public float[] DWCompHysterisis
      {
         get
         {
            return m_drcMBDnCompHysterisis;
         }
         set
         {
            if (value.GetLength(0) > 5)
            {
               return;
            }

            int nTemp = value.GetLength(0) > m_drcMBDnCompHysterisis.GetLength(0) ? m_drcMBDnCompHysterisis.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            for (int i = 0; i < nTemp; i++)
            {
               // 0 to 6, like the upward hysterisis.
               if (value[i] >= 0.0f && value[i] <= 6.0f)
                  m_drcMBDnCompHysterisis[i] = value[i];
            }
         }
      }
      public float[] RmsTav
      {
         get
         {
            return m_drcCompRmsTav;
         }
         set
         {
            if (value.GetLength(0) > 5)
            {
               return;
            }

            int nTemp = value.GetLength(0) > m_drcCompRmsTav.GetLength(0) ? m_drcCompRmsTav.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            // Unlike the other array setters, out-of-range values here are clamped to 0 or 500
            // instead of skipped.
            for (int i = 0; i < nTemp; i++)
            {
               // Clamping writes into the caller's array before the copy, so an input of {-1, 600}
               // is stored as 0 and 500, and the caller's array is left holding 0 and 500 as well.
               if (value[i] < 0.0f)
                  value[i] = 0.0f;
               else if (value[i] > 500.0f)
                  value[i] = 500.0f;
               m_drcCompRmsTav[i] = value[i];
            }
         }
      }

      public float LimThreshold
      {
         get
         {
            return m_limThreshold;
         }
         set
         {
            // Clamps against the current bounds: with the defaults -72 and 18, 25 becomes 18 and
            // -80 becomes -72. Bounds changed later do not re-clamp a stored threshold, so set
            // LimThresholdMin and LimThresholdMax first.
            if (value < m_limThresholdMin)
               value = m_limThresholdMin;
            else if (value > m_limThresholdMax)
               value = m_limThresholdMax;
            m_limThreshold = value;
         }
      }
      public float LimrMakeupGain
      {
         get
         {
            return m_limMakeUpGain;
         }
         set
         {
            // Clamped to -48 through 42 rather than refused: 50 becomes 42.
            if (value < -48)
               value = -48;
            else if (value > 42)
               value = 42;
            m_limMakeUpGain = value;
         }
      }
      public float LimGainRecoveryCoeff
      {
         get
         {
            return m_limGc;
         }
         set
         {
            // Refused rather than clamped: 1.5 leaves the coefficient as it was.
            if (value < 0 || value > 1)
            {
               return;
            }
            m_limGc = value;
         }
      }
      public float LimDealy
      {
         get
         {
            return m_limDelay;
         }
         set
         {
            // Accepts 0 to 10 inclusive; other values are ignored.
            if (value < 0 || value > 10)
            {
               return;
            }
            m_limDelay = value;
         }
      }
      public float LimMaxWait
      {
         get
         {
            return m_limMaxWait;
         }
         set
         {
            // Same 0 to 10 rule as LimDealy.
            if (value < 0 || value > 10)
            {
               return;
            }
            m_limMaxWait = value;
         }
      }

      public float LimThresholdMin
      {
         get
         {
            return m_limThresholdMin;
         }
         set
         {
            // Stored without checks; the value takes effect only on the next LimThreshold write.
            m_limThresholdMin = value;
         }
      }
      public float LimThresholdMax
      {
         get
         {
            return m_limThresholdMax;
         }
         set
         {
            // Stored without checks, like LimThresholdMin; only later LimThreshold writes read it.
            m_limThresholdMax = value;
         }
      }

      public float[] ExpThreshhold
      {
         get
         {
            return m_drcMBExpThreshold;
         }
         set
         {
            // An input of six values changes no band at all, even if its first five are in range.
            if (value.GetLength(0) > 5)
            {
               return;
            }

            int nTemp = value.GetLength(0) > m_drcMBExpThreshold.GetLength(0) ? m_drcMBExpThreshold.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            for (int i = 0; i < nTemp; i++)
            {
               // The expander threshold window is -96 to 0 inclusive.
               if (value[i] >= -96.0f && value[i] <= 0.0f)
                  m_drcMBExpThreshold[i] = value[i];
            }
         }
      }
      public float[] ExpRatio
      {
         get
         {
            return m_drcMBExpRatio;
         }
         set
         {
            if (value.GetLength(0) > 5)
            {
               return;
            }

            int nTemp = value.GetLength(0) > m_drcMBExpRatio.GetLength(0) ? m_drcMBExpRatio.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            for (int i = 0; i < nTemp; i++)
            {
               // The ratio must be from 0.0078 up to 1, the same bounds as the single-point
               // ExpRatio; the 0.5 defaults fit, while 2 or 0 is skipped.
               if (value[i] >= 0.0078 && value[i] <= 1.0f)
                  m_drcMBExpRatio[i] = value[i];
            }
         }

      }
      public float[] ExpAttack
      {
         get
         {
            return m_drcMBExpAttack;
         }
         set
         {
            if (value.GetLength(0) > 5)
            {
               return;
            }

            int nTemp = value.GetLength(0) > m_drcMBExpAttack.GetLength(0) ? m_drcMBExpAttack.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            for (int i = 0; i < nTemp; i++)
            {
               // 0 to 500, like the compressor attack setters.
               if (value[i] >= 0.0f && value[i] <= 500.0f)
                  m_drcMBExpAttack[i] = value[i];
            }
         }
      }
      public float[] ExpRelease
      {
         get
         {
            return m_drcMBExpRelease;
         }
         set
         {
            if (value.GetLength(0) > 5)
            {
               return;
            }

            int nTemp = value.GetLength(0) > m_drcMBExpRelease.GetLength(0) ? m_drcMBExpRelease.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            for (int i = 0; i < nTemp; i++)
            {
               // The lower bound here is 0, not 1 as in the compressor release setters.
               if (value[i] >= 0.0f && value[i] <= 5000.0f)
                  m_drcMBExpRelease[i] = value[i];
            }
         }
      }
      public float[] ExpHysterisis
      {
         get
         {
            return m_drcMBExpHysterisis;
         }
         set
         {
            if (value.GetLength(0) > 5)
            {
               return;
            }

            int nTemp = value.GetLength(0) > m_drcMBExpHysterisis.GetLength(0) ? m_drcMBExpHysterisis.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            for (int i = 0; i < nTemp; i++)
            {
               // 0 to 6, like both compressor hysterisis setters.
               if (value[i] >= 0.0f && value[i] <= 6.0f)
                  m_drcMBExpHysterisis[i] = value[i];
            }
         }
      }
      public float[] ExpMinGain
      {
         get
         {
            return m_drcMBExpMinGain;
         }
         set
         {
            if (value.GetLength(0) > 5)
            {
               return;
            }

            int nTemp = value.GetLength(0) > m_drcMBExpMinGain.GetLength(0) ? m_drcMBExpMinGain.GetLength(0) : value.GetLength(0);

            if (nTemp == 0)
               return;

            for (int i = 0; i < nTemp; i++)
            {
               // Minimum gain shares the -96 to 0 window of the expander threshold.
               if (value[i] >= -96.0f && value[i] <= 0.0f)
                  m_drcMBExpMinGain[i] = value[i];
            }
         }
      }

      #endregion

   }
}
