using System;

namespace obviro.mm.avt.GenericControls.Editors
{
    /// <summary>
    /// Carries the text before and after a commit of an EditableTextControl.
    /// </summary>
    public class TextModifiedEventArgs : EventArgs
    {
        private string _previousText;
        private string _newText;

        public string PreviousText
        {
            get { return _previousText; }
        }

        public string NewText
        {
            get { return _newText; }
        }

        public TextModifiedEventArgs(string previousText, string newText)
        {
            _previousText = previousText;
            _newText = newText;
        }
    }
}
