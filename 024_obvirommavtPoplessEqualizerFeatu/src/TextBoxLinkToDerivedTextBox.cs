/*
 * A Windows Forms TextBox that adds public fields for a second label, a second text box and a
 * flag; the constructor sets none of them.
 */
using System.Windows.Forms;

namespace obviro.mm.avt.PoplessEqualizerFeaturePlugin
{
    public class TextBoxLinkToDerivedTextBox : TextBox
    {
        public System.Windows.Forms.Label label2;
        public bool labelBehindText = false;
        public TextBox textBox2;
        public TextBoxLinkToDerivedTextBox()
            : base()
        {
        }
    }
}
