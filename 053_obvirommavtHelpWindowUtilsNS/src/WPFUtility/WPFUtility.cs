using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace obviro.mm.avt.HelpWindowUtilsNS.WPFUtility
{
    public interface IToolTipProvider
    {
        /// <summary>
        /// Gets the ToolTip for a given string. 
        /// </summary>
        /// <param name="keyword">The keyword for which the tooltip is requested.</param>
        /// <returns>The Tooltip for the given keyword.</returns>
        string GetToolTip(string keyword);
    }
    /// <summary>
    /// Contains some useful WPF Utilities.
    /// </summary>
    public static class WPFUtils
    {
        /// <summary>
        /// Returns the closest DependencyObject for which the ToolTipKeyword is set.
        /// </summary>
        /// <param name="dependencyObject">THe object to begin the search with.</param>
        /// <returns>The closest DependencyObject for which the ToolTipKeyword is set.</returns>
        public static DependencyObject GetUIElementWithToolTipKeyword(DependencyObject dependencyObject)
        {
            DependencyObject inputObject = dependencyObject;
            while (inputObject != null)
            {
                if (ToolTipKeywordManager.GetToolTipKeyword(inputObject) != null)
                {
                    return inputObject;
                }

                // move up in the hierarchy
                inputObject = VisualTreeHelper.GetParent(inputObject);
            }
            // Reached when no element up to the root has a keyword set, or when the input itself
            // is null.
            return null;
        }
    }
}
