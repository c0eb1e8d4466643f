namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.Views.ViewControls
{
    /// <summary>
    /// One row of the ERLE table of FFVSpecViewRTC: the row name (a delay or an Rx channel) and the
    /// ERLE measured on each of up to eight Tx channels, as text. The rows are filled before they
    /// are added to the grid.
    /// </summary>
    public class ErleMatrixViewModel
    {
        public ErleMatrixViewModel(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public string ErleValue1 { get; set; }

        public string ErleValue2 { get; set; }

        public string ErleValue3 { get; set; }

        public string ErleValue4 { get; set; }

        public string ErleValue5 { get; set; }

        public string ErleValue6 { get; set; }

        public string ErleValue7 { get; set; }

        public string ErleValue8 { get; set; }
    }
}
