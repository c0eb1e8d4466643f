/*
 * Holds the per-line data a graph list row binds to, plus two WPF value converters for those
 * bindings. LineGraphProperties carries a display name, a lookup key, a brush built from the given
 * colour and a show/hide state. The converters map that state to and from a bool for a bool-typed
 * binding target, and pass other values through as strings.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace obviro.mm.avt.GenericControls.GraphViewV2
{
    public class LineGraphProperties
    {

        public enum LINE_VISIBILITY { SHOW = 0, HIDE };
        #region Member Variables
        /// <summary>
        /// Not set by the constructor, so a new entry starts at SHOW, the enum's zero value.
        /// </summary>
        private LINE_VISIBILITY m_LineVisibility;
        private SolidColorBrush m_LineColor;
        private string m_PlotName = "";
        private string m_PlotKey = "";
        #endregion

        #region Constructor
        public LineGraphProperties(string plotName, string plotKey, Color lineColor)
        {
            m_PlotName = plotName;
            m_PlotKey = plotKey;
            // Each entry gets its own new brush made from the colour.
            m_LineColor = new SolidColorBrush(lineColor);
        }
        #endregion

        #region Properties
        public LINE_VISIBILITY LineVisibility
        {
            get { return m_LineVisibility; }
            set { m_LineVisibility = value; }
        }
        public SolidColorBrush LineColor
        {
            get { return m_LineColor; }
            set { m_LineColor = value; }
        }
        public string PlotName
        {
            get { return m_PlotName; }
            set { m_PlotName = value; }
        }
        public string PlotKey
        {
            get { return m_PlotKey; }
            set { m_PlotKey = value; }
        }
        #endregion
    }

    /// <summary>
    /// Converts LINE_VISIBILTY to boolean value - used for displaying 'show' (true) / 'hide' (false) values
    /// </summary>
    [ValueConversion(typeof(LineGraphProperties.LINE_VISIBILITY), typeof(bool))]

    public class LineVisibilityEnumToBoolConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool boolValue = false;
            // A null value makes the unboxing cast throw. Values other than SHOW and HIDE leave
            // boolValue false.
            LineGraphProperties.LINE_VISIBILITY inValue = (LineGraphProperties.LINE_VISIBILITY)value;
            switch (inValue)
            {
                case LineGraphProperties.LINE_VISIBILITY.SHOW:
                    boolValue = true;
                    break;
                case LineGraphProperties.LINE_VISIBILITY.HIDE:
                    boolValue = false;
                    break;
            }
            return boolValue;

        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // value must be a boxed bool; false maps to HIDE and true to SHOW.
            bool boolValue = (bool)value;
            LineGraphProperties.LINE_VISIBILITY lineVisibility = LineGraphProperties.LINE_VISIBILITY.SHOW;
            if (boolValue == false)
                lineVisibility = LineGraphProperties.LINE_VISIBILITY.HIDE;
            else if (boolValue == true)
                lineVisibility = LineGraphProperties.LINE_VISIBILITY.SHOW;
            return lineVisibility;
        }
    }

    /// <summary>
    /// Converts an object to its string value
    /// </summary>
    [ValueConversion(typeof(object), typeof(string))]

    public class ObjectToStringConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // as string returns the value only when it already is a string; any other object, such
            // as a boxed number, becomes null rather than its text.
            return value as string;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Hands the value back unchanged.
            return value;

        }
    }
}
