using System.Windows;

namespace obviro.mm.avt.HelpWindowUtilsNS.WPFUtility
{
    /// <summary>
    /// Manages the Tooltip for an arbitary object based on its ToolTipKeyword.
    /// </summary>
    public class ToolTipKeywordManager : DependencyObject
    {
        /// <summary>
        /// ToolTipKeyword - Dependency Property
        /// </summary>
        public static readonly DependencyProperty ToolTipKeywordProperty = DependencyProperty.RegisterAttached(
          "ToolTipKeyword", typeof(string), typeof(ToolTipKeywordManager)
          );

        /// <summary>
        /// Sets the help keyword.
        /// It is used to get the help from the Help file. It should much the Section name in the help file.
        /// Eg: If the help file contains the sections Algorithm, Module and Projects
        /// then the Keywords shloud be Algorithm, Module and Projects respectively.
        /// </summary>
        /// <param name="element">The element to which the property has to be attached.</param>
        /// <param name="value">The value of the keyword for the give element.</param>
        public static void SetToolTipKeyword(DependencyObject element, string value)
        {
            element.SetValue(ToolTipKeywordProperty, value);
        }

        /// <summary>
        /// Returns the ToolTipKeyword for the given element.
        /// </summary>
        /// <param name="element">The element for which the keyword has to be retrieved.</param>
        /// <returns></returns>
        public static string GetToolTipKeyword(DependencyObject element)
        {
            return (string)element.GetValue(ToolTipKeywordProperty);
        }
    }
}
