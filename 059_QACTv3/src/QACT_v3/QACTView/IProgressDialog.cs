using System;

namespace QACT_v3.QACTView
{
    /// <summary>
    /// Progress contract for long operations. Call BeginProgress first and EndProgress last, with
    /// SetProgress values inside the given range.
    /// </summary>
    public interface IProgressDialog
    {
        /// <summary>
        /// To begin progress
        /// </summary>
        /// <param name="minimum">minimum progress value</param>
        /// <param name="maximum">maximum progress value</param>
        void BeginProgress(int minimum, int maximum);

        /// <summary>
        /// Set progress text
        /// </summary>
        /// <param name="text">Text to be displayed</param>
        void SetText(string text);

        /// <summary>
        /// Set progress value
        /// </summary>
        /// <param name="val">Progress value</param>
        void SetProgress(int val);

        /// <summary>
        /// Whether the operation abortion is requested
        /// </summary>
        bool IsAborting { get; }

        /// <summary>
        /// Enable/Disable 'Cancel' button
        /// </summary>
        void EnableCancel(bool isAllowedToCancel);

        /// <summary>
        /// To notify the end of progress
        /// </summary>
        void EndProgress();
    }
}
