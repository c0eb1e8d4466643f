/*
 * Converts one EQ stage's fixed-point coefficients to decimals for editing and back again. The
 * constructor copies up to five incoming values, builds a label and a text box for each
 * coefficient and enables only the first numCoefs boxes. OK parses all five boxes, scales each by
 * 2^qFormat and stores them only if every value fits in an int. After the dialog closes, the
 * caller checks UseRaw and reads GetRAWCoefficients. On Cancel the copied starting values come
 * back unchanged.
 */
namespace obviro.mm.avt.OBPM_Controls.EQView
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// Dialog in which EQSpecView takes the raw coefficients b0, b1, b2, a1, a2 of one stage. The
    /// values are shown and typed as decimals; stored values are those decimals times 2^qFormat.
    /// </summary>
    public class EQRawInputForm : Form
    {
        private static readonly string[] COEFF_NAMES = { "b0", "b1", "b2", "a1", "a2" };

        private readonly int m_qFormat;
        private readonly int[] m_coeffs;
        private readonly TextBox[] m_txtCoeffs;

        /// <summary>
        /// True once OK was clicked with valid values.
        /// </summary>
        public bool UseRaw { get; private set; }

        /// <summary>
        /// Creates the dialog for stage stagesIndex (zero-based) showing the first numCoefs of coeffs.
        /// </summary>
        public EQRawInputForm(int stagesIndex, int[] coeffs, int numCoefs, int qFormat)
        {
            m_qFormat = qFormat;
            m_coeffs = new int[COEFF_NAMES.Length];
            m_txtCoeffs = new TextBox[COEFF_NAMES.Length];
            // Copies no more than numCoefs, the array's length or five values; with numCoefs 3 the
            // a1 and a2 slots stay 0.
            Array.Copy(coeffs, m_coeffs, Math.Min(Math.Min(numCoefs, coeffs.Length), m_coeffs.Length));

            Text = "RAW coefficients - Stage " + (stagesIndex + 1).ToString();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            // Height is 40 for the format label, 30 for each coefficient row and 40 for the
            // buttons.
            ClientSize = new Size(260, 40 + (30 * COEFF_NAMES.Length) + 40);

            Label lblFormat = new Label { Text = "Q format: " + qFormat.ToString(), Location = new Point(12, 12), AutoSize = true };
            Controls.Add(lblFormat);
            for (int i = 0; i < COEFF_NAMES.Length; i++)
            {
                Controls.Add(new Label { Text = COEFF_NAMES[i], Location = new Point(12, 43 + (30 * i)), AutoSize = true });
                // The shown value is the stored value divided by 2^qFormat: 4194304 with qFormat
                // 23 shows 0.5. The R format lets the text parse back to the same double.
                m_txtCoeffs[i] = new TextBox
                {
                    Location = new Point(60, 40 + (30 * i)),
                    Width = 185,
                    Enabled = i < numCoefs,
                    Text = (m_coeffs[i] / Math.Pow(2, qFormat)).ToString("R", CultureInfo.InvariantCulture)
                };
                Controls.Add(m_txtCoeffs[i]);
            }

            int buttonTop = 40 + (30 * COEFF_NAMES.Length) + 5;
            Button btnOk = new Button { Text = "OK", Location = new Point(89, buttonTop), Width = 75 };
            Button btnCancel = new Button { Text = "Cancel", Location = new Point(170, buttonTop), Width = 75, DialogResult = DialogResult.Cancel };
            btnOk.Click += OnOkClick;
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            // Enter runs OnOkClick. Escape or Cancel close the dialog with DialogResult.Cancel and
            // leave UseRaw false.
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// The coefficients as accepted, in fixed point: b0, b1, b2, a1, a2.
        /// </summary>
        public void GetRAWCoefficients(out int b0, out int b1, out int b2, out int a1, out int a2)
        {
            b0 = m_coeffs[0];
            b1 = m_coeffs[1];
            b2 = m_coeffs[2];
            a1 = m_coeffs[3];
            a2 = m_coeffs[4];
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            int[] values = new int[COEFF_NAMES.Length];
            for (int i = 0; i < COEFF_NAMES.Length; i++)
            {
                double value;
                double scaled = 0;
                // scaled is assigned only when the parse succeeds; 0.25 with qFormat 23 rounds to
                // 2097152. Disabled boxes are parsed too, so they must still hold a number.
                if (!double.TryParse(m_txtCoeffs[i].Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                    || (scaled = Math.Round(value * Math.Pow(2, m_qFormat))) > int.MaxValue || scaled < int.MinValue)
                {
                    MessageBox.Show(this, COEFF_NAMES[i] + " must be a number that fits in Q format " + m_qFormat.ToString() + ".",
                        Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    m_txtCoeffs[i].Focus();
                    return;
                }
                values[i] = (int)scaled;
            }
            // Copied only after all five values pass, so a rejected entry leaves the previous
            // coefficients in place.
            Array.Copy(values, m_coeffs, values.Length);
            UseRaw = true;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
