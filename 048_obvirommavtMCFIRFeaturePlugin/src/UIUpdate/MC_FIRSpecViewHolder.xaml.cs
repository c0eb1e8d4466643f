namespace obviro.mm.avt.MC_FIR_FeaturePlugin.UIUpdate
{
    /// <summary>
    /// WPF holder of the multichannel FIR spec view: the controller puts the WinForms view into
    /// winFormHost and disposes the host when the view closes.
    /// </summary>
    public partial class MC_FIRSpecViewHolder : System.Windows.Controls.UserControl
    {
        public MC_FIRSpecViewHolder()
        {
            InitializeComponent();
        }
    }
}
