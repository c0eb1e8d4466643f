/*
 * A numeric entry box with an optional caption label and units label, kept within a min/max range
 * and shown to a fixed number of decimal places. RedrawControl lays out the three child controls
 * whenever the text or size changes. Typed text is filtered key by key and committed through
 * ValidateData into the Data setter on Enter or when focus leaves. The Data setter is the single
 * place that stores the value, raises TextDataChanged and rewrites the box text. Arrow keys step
 * the value while the box is read-only, which is the state it takes on gaining focus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace CyneNex
{
    public partial class DataTextControl : UserControl
    {
        /// <summary>
        /// Only matters when both the unit and the caption are non-empty; it puts the caption to
        /// the left of the box or above it.
        /// </summary>
        public enum DataPos
        {
            LEFT,
            TOP
        }

        /// <summary>
        /// NUMERIC parses whole numbers with Int64.Parse, blocks the '.' key and steps by 1.
        /// DECIMAL parses with the invariant culture, shows Precision digits and steps by one unit
        /// in the last digit.
        /// </summary>
        public enum DataType
        {
            NUMERIC,
            DECIMAL
        }

        // backing store
        private string m_strDataUnits;
        /// <summary>
        /// Kept in step with m_dataLable.Text by the DataLable setter; RedrawControl tests the
        /// property, not the label text.
        /// </summary>
        private string m_strDataLable;    // lable
        private DataPos m_dataPos;
        private DataType m_dataType;
        /// <summary>
        /// Last accepted value. It changes only through the Data setter, so it is always rounded
        /// and within range at the time it was set.
        /// </summary>
        private double m_dblVal;
        /// <summary>
        /// The defaults span the whole double range, so no value is rejected until DataMin or
        /// DataMax is set.
        /// </summary>
        private double m_dblMinVal = double.MinValue;
        private double m_dblMaxVal = double.MaxValue;
        /// <summary>
        /// Never below 1, because the Precision setter ignores 0. It is also the rounding digit
        /// count for Data, DataMin and DataMax.
        /// </summary>
        private uint m_intPrecision;

        /// <summary>
        /// Integer codes compared against KeyChar in KeyPress and against KeyValue in KeyDown. The
        /// same list filters both events.
        /// </summary>
        private List<Int32> m_ValidKeys;
        /// <summary>
        /// Set by every TextChanged, including text written by the Data setter. Cleared only after
        /// an Enter commit.
        /// </summary>
        private bool m_blnValModified;

        public DataTextControl()
        {
            InitializeComponent();

            // init valid keys
            m_ValidKeys = new List<int>();

            // Digit keys, '-' and '.' for typing, and the editing and navigation keys used by
            // KeyDown and KeyPress.
            int[] validkeys = {   (Int32)(Keys.D0),
                                  (Int32)(Keys.D1),
                                  (Int32)(Keys.D2),
                                  (Int32)(Keys.D3),
                                  (Int32)(Keys.D4),
                                  (Int32)(Keys.D5),
                                  (Int32)(Keys.D6),
                                  (Int32)(Keys.D7),
                                  (Int32)(Keys.D8),
                                  (Int32)(Keys.D9),
                                  '-',
                                  '.',
                                  (Int32)(Keys.Back),
                                  (Int32)(Keys.Enter),
                                  (Int32)(Keys.Escape),
                                  (Int32)(Keys.Up),
                                  (Int32)(Keys.Right),
                                  (Int32)(Keys.Left),
                                  (Int32)(Keys.Down),
                                  (Int32)(Keys.Home),
                                  (Int32)(Keys.End)
            };
            m_ValidKeys.AddRange(validkeys);

            m_strDataLable = "";
            m_strDataUnits = "";
            m_dataPos = DataPos.TOP;
            m_dataType = DataType.NUMERIC;
            m_intPrecision = 1;

            // Both strings are empty at this point, so the box fills the control and the labels
            // are hidden.
            RedrawControl();
        }

        /// <summary>
        /// Raised only from the Data setter, and only when the stored value actually changes.
        /// </summary>
        public event DataChanged TextDataChanged;

        [CategoryAttribute("Custom Text Properties"),
        Description("Sets or gets the min value of text box")]
        public double DataMin
        {
            get { return m_dblMinVal; }
            // Rounded with the precision in force at the moment of the call, so set Precision
            // before DataMin. For example, precision 1 turns 2.46 into 2.5.
            set { m_dblMinVal = Math.Round(value, (Int32)m_intPrecision); }
        }

        [CategoryAttribute("Custom Text Properties"),
        Description("Sets or gets the max value of text box")]
        public double DataMax
        {
            get { return m_dblMaxVal; }
            // Rounded the same way as DataMin, so its value also depends on the order in which
            // Precision is set.
            set { m_dblMaxVal = Math.Round(value, (Int32)m_intPrecision); }
        }

        [CategoryAttribute("Custom Text Properties"),
        Description("Sets or gets the text units string value")]
        public string DataUnit
        {
            get { return m_strDataUnits; }
            set
            {
                m_strDataUnits = value;
                m_dataUnit.Text = value;
                // Redraws so the layout can switch between the unit and no-unit cases.
                RedrawControl();
            }
        }

        [CategoryAttribute("Custom Text Properties"),
        Description("Sets or gets the text lable string value")]
        public string DataLable
        {
            get { return m_strDataLable; }
            set
            {
                m_strDataLable = value;
                m_dataLable.Text = value;
                RedrawControl();
            }
        }

        [CategoryAttribute("Custom Text Properties"),
        Description("Sets or gets the position of text lable")]
        public DataPos DataPosition
        {
            get { return m_dataPos; }
            set { m_dataPos = value; RedrawControl(); }
        }

        [CategoryAttribute("Custom Text Properties"),
        Description("Sets or gets the type of data that will be represented in text box")]
        public DataType Type
        {
            get { return m_dataType; }
            // Does not reformat the current text; the new format shows the next time Data is set.
            set { m_dataType = value; }
        }

        [CategoryAttribute("Custom Text Properties"),
        Description("Sets or gets the value of text box")]
        public double Data
        {
            get { return m_dblVal; }
            set
            {
                // Rounding comes before the range check. For example, with precision 1, max 5.0
                // and input 5.04, the value rounds to 5.0 and is accepted.
                value = Math.Round(value, (Int32)m_intPrecision);

                // An out-of-range value is dropped silently: the stored value stays, and the box
                // text below is rewritten from it.
                if ((value >= m_dblMinVal) && (value <= m_dblMaxVal))
                {
                    if (m_dblVal != value)
                    {
                        m_dblVal = value;

                        if (TextDataChanged != null)
                        {
                            TextDataChanged(this, new DataTextEventArgs(m_dblVal));
                        }
                    }
                }

                // The text is always rebuilt from the stored value, so rejected input in the box
                // is replaced.
                if (m_dataType == DataType.DECIMAL)
                {
                    string prec = "";
                    for (int i = 0; i < m_intPrecision; i++)
                    {
                        prec += "0";
                    }
                    // For precision 2 the format is "0.00", so 3.1 is shown as "3.10", always with
                    // '.' as the separator.
                    m_txtData.Text = m_dblVal.ToString("0." + prec, CultureInfo.InvariantCulture);
                }
                else
                {
                    // Uses the current culture and the default format, with no fixed digit count.
                    m_txtData.Text = m_dblVal.ToString();
                }
            }
        }

        [CategoryAttribute("Custom Text Properties"),
        Description("Sets or gets the precision of data that will be represented in text box")]
        public uint Precision
        {
            get { return m_intPrecision; }
            set 
            {
                // A value of 0 is ignored, so the old precision stays.
                if (value > 0)
                {
                    m_intPrecision = value;
                }
            }
        }

		#region helper functions

		/// <summary>
		/// Chooses one of four layouts by whether the unit and caption strings are empty. The
		/// control's Height is then set from the text box height, plus the caption height when the
		/// caption is on top.
		/// </summary>
		private void RedrawControl()
        {

            // Every dock is reset first so that a layout left from an earlier call does not carry
            // over.
            m_txtData.Dock = DockStyle.None;
            m_dataLable.Dock = DockStyle.None;
            m_dataUnit.Dock = DockStyle.None;

            if ((DataUnit == "") && (DataLable == ""))
            {
                m_dataLable.Visible = false;
                m_dataUnit.Visible = false;
                m_txtData.Dock = DockStyle.Fill;
                Height = m_txtData.Height;
            }
            else if ((DataUnit != "") && (DataLable == ""))
            {
                m_dataLable.Visible = false;
                m_dataUnit.Visible = true;
                m_dataUnit.Dock = DockStyle.Right;
                m_dataUnit.TextAlign = ContentAlignment.MiddleCenter;
                m_txtData.Location = new Point(0, 0);
                // The box takes the width the unit label leaves. For example, a control width of
                // 200 and a unit width of 35 leave 165.
                m_txtData.Width = Width - m_dataUnit.Width;
                Height = m_txtData.Height;
            }
            else if ((DataUnit == "") && (DataLable != ""))
            {
                m_dataLable.Visible = true;
                m_dataUnit.Visible = false;
                m_dataLable.Dock = DockStyle.Top;
                m_dataLable.TextAlign = ContentAlignment.MiddleCenter;
                m_txtData.Location = new Point(m_dataLable.Left, m_dataLable.Bottom); ;
                m_txtData.Width = Width;
                Height = m_txtData.Height + m_dataLable.Height;
            }
            else if ((DataUnit != "") && (DataLable != ""))
            {
                if (m_dataPos == DataPos.LEFT)
                {
                    m_dataLable.Visible = true;
                    m_dataUnit.Visible = true;
                    m_dataUnit.Dock = DockStyle.Right;
                    m_dataUnit.TextAlign = ContentAlignment.MiddleCenter;
                    m_dataLable.Dock = DockStyle.Left;
                    m_dataLable.TextAlign = ContentAlignment.MiddleCenter;
                    m_txtData.Location = new Point(m_dataLable.Right, m_dataLable.Top);
                    // The box sits between the two docked labels and gets the width that remains
                    // after both.
                    m_txtData.Width = Width - m_dataUnit.Width - m_dataLable.Width;
                    Height = m_txtData.Height;
                }
                else if (m_dataPos == DataPos.TOP)
                {
                    m_dataLable.Visible = true;
                    m_dataUnit.Visible = true;
                    m_dataLable.Dock = DockStyle.Top;
                    m_dataLable.TextAlign = ContentAlignment.MiddleCenter;
                    m_txtData.Location = new Point(m_dataLable.Left, m_dataLable.Bottom);
                    m_txtData.Width = Width - m_dataUnit.Width;

                    // The unit is not docked here; it is placed to the right of the box, level
                    // with it, below the caption.
                    m_dataUnit.Dock = DockStyle.None;
                    m_dataUnit.Location = new Point(m_txtData.Right, m_txtData.Top);
                    m_dataUnit.TextAlign = ContentAlignment.MiddleCenter;
                    Height = m_txtData.Height + m_dataLable.Height;
                }
            }
        }

        /// <summary>
        /// Turns the box text into a number and passes it through Data, which checks the range and
        /// rewrites the text.
        /// </summary>
        private void ValidateData(string strVal)
        {
            try
            {
                double newData = 0;
                if (Type == DataType.DECIMAL)
                {
                    newData = Double.Parse(strVal, CultureInfo.InvariantCulture);
                    newData = Math.Round(newData, (Int32)m_intPrecision);
                }
                else
                {
                    // With NUMERIC, text such as "1.5" fails to parse and goes to the catch block.
                    newData = Int64.Parse(strVal);
                }

                Data = newData;
            }
            catch (Exception )
            {
                // Empty text, a lone "-", or a number too large for Int64 ends here, and the last
                // stored value is shown again.
                if (Type == DataType.DECIMAL)
                {
                    m_txtData.Text = Data.ToString("0." + new string('0', (Int32)m_intPrecision), CultureInfo.InvariantCulture);
                }
                else
                {
                    m_txtData.Text = Data.ToString();
                }
            }
        }

		#endregion

		#region event handlers

		private void DataTextControl_Resize(object sender, EventArgs e)
        {
            RedrawControl();
        }

        private void m_txtData_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Drops any character whose code is not in m_ValidKeys, so letters never reach the
            // box.
            if (!m_ValidKeys.Contains(e.KeyChar))
            {
                e.Handled = true;
                return;
            }

            if((Type == DataType.NUMERIC) && (e.KeyChar == '.'))
            {
                e.Handled = true;
                return;
            }

            // Enter commits the text. Moving focus to the unit label takes it away from the box,
            // so the Leave handlers run as well.
            if (e.KeyChar == (Int32)(Keys.Enter))
            {
                ValidateData(m_txtData.Text);
                m_blnValModified = false;
                m_txtData.ReadOnly = true;
                e.Handled = true;
                m_dataUnit.Focus();
            }
			// borrowing this event to set readonly back to flase after enter pressed
			m_txtData.ReadOnly = false;
        }

        /// <summary>
        /// On focus the box becomes read-only with all text selected, so the arrow keys step the
        /// value until a typed key switches to editing.
        /// </summary>
        private void m_txtData_Enter(object sender, EventArgs e)
        {
            m_txtData.ReadOnly = true;
            m_txtData.SelectAll();
        }

        private void m_txtData_Leave(object sender, EventArgs e)
        {
            // Text is committed on focus loss only if it changed after the last Enter commit.
            if (m_blnValModified)
            {
                ValidateData(m_txtData.Text);
            }
        }

        private void m_txtData_KeyDown(object sender, KeyEventArgs e)
        {
            if (!m_ValidKeys.Contains(e.KeyValue))
            {
                e.Handled = true;
                return;
            }

            // For DECIMAL with precision 2, the step is 10^-2 taken as a Single. The Data setter
            // rounds the sum, so 1.25 becomes 1.26 exactly. A step past DataMax leaves the value
            // unchanged.
            if ((m_txtData.ReadOnly == true) && (e.KeyValue == (Int32)(Keys.Up) || e.KeyValue == (Int32)(Keys.Right)))
            {   // edit mode is off and we hit the Up, Right key

                if (Type == DataType.DECIMAL)
                {
                    Data = m_dblVal + (Single)Math.Pow(10.0f, -m_intPrecision);
                }
                else
                {
                    Data = Data + 1;
                }

                m_txtData.SelectAll();
                e.Handled = true;
                return;
            }

            if ((m_txtData.ReadOnly == true) && (e.KeyValue == (Int32)(Keys.Left) || (e.KeyValue == (Int32)(Keys.Down))))
            {   // edit mode is off and we hit the Down, Left key

                if (Type == DataType.DECIMAL)
                {
                    Data = m_dblVal - (Single)Math.Pow(10.0f, -m_intPrecision);
                }
                else
                {
                    Data = Data - 1;
                }
                e.Handled = true;
                m_txtData.SelectAll();
                return;
            }

            // Any other allowed key takes the box out of stepping mode, so later keys edit the
            // text.
            m_txtData.ReadOnly = false;
        }

        private void m_txtData_TextChanged(object sender, EventArgs e)
        {
            // This flag makes the Leave handlers commit the text.
            m_blnValModified = true;
        }

        #endregion


    }
}
