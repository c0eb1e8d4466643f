using System;
using System.Linq;

namespace obviro.mm.avt.IIRCustomControls.MaskControls
{
    /// <summary>
    /// Holds the chart settings for one path. Minimum and Maximum form a range in dB, and the
    /// setters keep it ordered.
    /// </summary>
    public class GraphicParameter
    {
        public static int default_minimum_value = -20;
        public static int default_maximun_value = 10;
        public static int default_y_axis_divison = 15;
        public string name;

        /// <summary>
        /// number of y axis divisions
        /// </summary>
        public int Y_axis_division;

        /// <summary>
        /// minimum value of y axis in dB;
        /// </summary>
        public int Minimum
        {
            get
            {
                return mMinimum;
            }
            set
            {
                // A value above the current Maximum is dropped silently rather than clamped. From
                // the defaults (-20..10), setting Minimum to 15 leaves it at -20.
                if (value > mMaximum)
                {
                    return;
                }
                mMinimum = value;
            }
        }

        /// <summary>
        /// maximum value of y axis in dB
        /// </summary>
        public int Maximum
        {
            get
            {
                return mMaximum;
            }
            set
            {
                // This mirrors the Minimum setter: a value below the current Minimum is ignored,
                // so the range never inverts.
                if (value < mMinimum)
                    return;
                else
                    mMaximum = value;
            }
        }
        private int mMinimum;
        private int mMaximum;

        public GraphicParameter(string arg_name)
        {
            name = arg_name;
            Y_axis_division = default_y_axis_divison;
            // The backing fields are set directly here, because going through the setters would
            // compare each value against the other field while it is still 0.
            mMinimum = default_minimum_value;
            mMaximum = default_maximun_value;
        }

        public override string ToString()
        {
            string returnstring = "";
            returnstring += name + ": \r\n";
            returnstring += "Y_axis_division: " + Y_axis_division + " \r\n";
            returnstring += "Minimum: " + Minimum + " \r\n";
            returnstring += "Maximum: " + Maximum + " \r\n";
            return returnstring;
        }

        /// <summary>
        /// Parses a line from File
        /// </summary>
        /// <param name="line"></param>
        public void ParseLine(string line)
        {
            // Lines look like "Key: value", as ToString writes them. Only the text between the
            // first and second ':' is read as the value.
            string[] values = line.Split(new char[] { ':' });
            int val;
            // A line with no ':' is skipped, such as the "Receive: " header when it is fed here.
            if (values.Length <= 1)
            {
                return;
            }
            try
            {
                val = int.Parse(values[1].Trim());
            }
            catch (Exception)
            {
                return;
            }
            // Keys are matched by substring, and the first match wins.
            if (values[0].IndexOf("Y_axis_division") >= 0)
            {
                Y_axis_division = val;
            }
            else if (values[0].IndexOf("Maximum") >= 0)
            {
                // Each line goes through the setters, so the order of lines in the file matters.
                // A "Minimum" line above the current maximum raises the maximum first, so
                // "Minimum: 15" then "Maximum: 20" from -20..10 gives 15..20.
                Maximum = val;
            }
            else if (values[0].IndexOf("Minimum") >= 0)
            {
                if (val > mMaximum)
                {
                    mMaximum = val;
                }
                Minimum = val;
            }
        }
    }
}
