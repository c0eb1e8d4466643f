/*
 * Holds eight dynamics values: makeup gain, downward and upward compressor threshold and ratio,
 * and expander threshold, ratio and minimum gain. It raises a separate notification whenever one
 * of them is changed through its property. Each setter compares the incoming value with fixed
 * bounds from the constants and returns silently if the value falls outside them. Otherwise it
 * stores the value and then invokes that value's event with no arguments. The constructors write
 * the backing fields directly, so values given there are neither range-checked nor announced; only
 * later property writes go through the checks.
 */
namespace CyneNex
{
   public class MBDRCGraphPoint
   {
      /// <summary>
      /// Shared by the downward, upward and expander threshold setters, each accepting -96 through
      /// 0 inclusive.
      /// </summary>
      private const float m_dblMinThresh = -96;
      private const float m_dblMaxThresh = 0;

      /// <summary>
      /// Makeup gain bounds are inclusive: 24 is stored, 24.5 is dropped.
      /// </summary>
      private const float m_dblMinGain = -24;
      private const float m_dblMaxGain = 24;

      /// <summary>
      /// Both compressor ratio setters accept 1 through 100.
      /// </summary>
      private const float m_dblMinRatio = 1;
      private const float m_dblMaxRatio = 100;

      /// <summary>
      /// ExpMinGain, not ExpThreshhold, is checked against this pair, which gives it the same -96
      /// to 0 range.
      /// </summary>
      private const float m_dblMinExpThresh = -96;
      private const float m_dblMaxExpThresh = 0;

      /// <summary>
      /// ExpRatio accepts values from this small positive bound up to 1, so 0 and negatives are
      /// refused.
      /// </summary>
      private const float m_dblMinExpRatio = 0.0078f;
      private const float m_dblMaxExpRatio = 1;

      private const float m_dblMinExpMinGain = -96;
      private const float m_dblMaxExpMinGain = 0;


      private float m_dblGain;
      private float m_dblDnCompThreshhold;
      private float m_dblDnCompRatio;
      private float m_dblUpCompThreshhold;
      private float m_dblUpCompRatio;
      private float m_dblExpThreshhold;
      private float m_dblExpRatio;
      private float m_dblExpMinGain;

      /// <summary>
      /// Raised after an in-range write, even when the new value equals the old one; a refused
      /// write raises nothing.
      /// </summary>
      public event NotifyValueChange2 NotifyGainChange;

      public event NotifyValueChange2 NotifyDnCompThreshholdChange;
      public event NotifyValueChange2 NotifyDnCompRatioChange;

      public event NotifyValueChange2 NotifyUpCompThreshholdChange;
      public event NotifyValueChange2 NotifyUpCompRatioChange;

      public event NotifyValueChange2 NotifyExpThreshholdChange;
      public event NotifyValueChange2 NotifyExpRatioChange;
      public event NotifyValueChange2 NotifyExpMinGainChange;


      public float MakeupGain
      {
         get
         {
            return m_dblGain;
         }

         set
         {
            // Returning before the assignment keeps the previous gain and skips the event, so
            // setting 30 on a point at 0 leaves it at 0.
            if (value < m_dblMinGain || value > m_dblMaxGain)
                return;

            m_dblGain = value;

            // With no handler attached the event field is null, and this check skips the call.
            if (NotifyGainChange != null)
               NotifyGainChange();
         }
      }
      public float DnCompThreshhold
      {
         get
         {
            return m_dblDnCompThreshhold;
         }

         set
         {
            if (value < m_dblMinThresh || value > m_dblMaxThresh)
               return;

            m_dblDnCompThreshhold = value;

            if (NotifyDnCompThreshholdChange != null)
               NotifyDnCompThreshholdChange();
         }
      }
      public float DnCompRatio
      {
         get
         {
            return m_dblDnCompRatio;
         }

         set
         {
            if (value < m_dblMinRatio || value > m_dblMaxRatio)
               return;

            m_dblDnCompRatio = value;

            if (NotifyDnCompRatioChange != null)
               NotifyDnCompRatioChange();
         }
      }
      public float UpCompThreshhold
      {
         get
         {
            return m_dblUpCompThreshhold;
         }

         set
         {
            if (value < m_dblMinThresh || value > m_dblMaxThresh)
               return;

            m_dblUpCompThreshhold = value;

            if (NotifyUpCompThreshholdChange != null)
               NotifyUpCompThreshholdChange();
         }
      }
      public float UpCompRatio
      {
         get
         {
            return m_dblUpCompRatio;
         }

         set
         {
            if (value < m_dblMinRatio || value > m_dblMaxRatio)
               return;

            m_dblUpCompRatio = value;

            if (NotifyUpCompRatioChange != null)
               NotifyUpCompRatioChange();
         }
      }
      public float ExpThreshhold
      {
         get
         {
            return m_dblExpThreshhold;
         }
         set
         {
            if (value < m_dblMinThresh || value > m_dblMaxThresh)
               return;

            m_dblExpThreshhold = value;

            if (NotifyExpThreshholdChange != null)
               NotifyExpThreshholdChange();
         }
      }
      public float ExpRatio
      {
         get
         {
            return m_dblExpRatio;
         }

         set
         {
            if (value < m_dblMinExpRatio || value > m_dblMaxExpRatio)
               return;

            m_dblExpRatio = value;

            if (NotifyExpRatioChange != null)
               NotifyExpRatioChange();
         }
      }
      public float ExpMinGain
      {
         get
         {
            return m_dblExpMinGain;
         }
         set
         {
            if (value < m_dblMinExpThresh || value > m_dblMaxExpThresh)
               return;

            m_dblExpMinGain = value;

            if (NotifyExpMinGainChange != null)
               NotifyExpMinGainChange();
         }
      }


      /// <summary>
      /// Starts both ratios at 1 and both thresholds and the gain at 0; the three expander fields
      /// are not assigned and keep the float default of 0.
      /// </summary>
      public MBDRCGraphPoint()
      {
         m_dblDnCompRatio = 1.0f;
         m_dblDnCompThreshhold = 0.0f;
         m_dblUpCompRatio = 1.0f;
         m_dblUpCompThreshhold = 0.0f;
         m_dblGain = 0.0f;
      }

      /// <summary>
      /// Arguments are copied straight into the fields with no range checks and no events, so
      /// values the setters would refuse can be set here.
      /// </summary>
      public MBDRCGraphPoint(float dblGain, float dblDnCompThreshhold, float dblDnCompRatio, float dblUpCompThreshhold, float dblUpCompRatio, float dblExpThreshhold, float dblExpRatio, float dblExpMinGain)
      {
         m_dblDnCompRatio = dblDnCompRatio;
         m_dblDnCompThreshhold = dblDnCompThreshhold;
         m_dblUpCompRatio = dblUpCompRatio;
         m_dblUpCompThreshhold = dblUpCompThreshhold;
         m_dblGain = dblGain;

         m_dblExpRatio = dblExpRatio;
         m_dblExpThreshhold = dblExpThreshhold;
         m_dblExpMinGain = dblExpMinGain;
      }

   }
}
