/*
 * Chains two value converters for one-way bindings, and extends the XAML type extension so it can
 * resolve nested types written as Outer+Inner.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows;

namespace OBPM.OBPMView
{
    public class CombiningConverter : IValueConverter
    {
        public IValueConverter Converter1 { get; set; }
        public IValueConverter Converter2 { get; set; }

        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // The first converter is always asked for a bool, whatever type the binding wants;
            // only the second converter sees the real target type, and both get the same parameter
            // and culture.
            object intermediate = Converter1.Convert(value, typeof(bool),
                parameter, culture);
            return Converter2.Convert(intermediate, targetType,
                parameter, culture);
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // Converting back is not supported, so a two-way binding that uses this converter will
            // throw here.
            throw new NotImplementedException();
        }
    }

    public class Type2Extension : TypeExtension
    {
        public Type2Extension()
        {
        }

        public Type2Extension(string typeName)
        {
            this.TypeName = typeName;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Obtain an IXamlTypeResolver instance from the service provider.
            IXamlTypeResolver xamlTypeResolver =
            (IXamlTypeResolver)serviceProvider.GetService(typeof(IXamlTypeResolver));

            // Only the first plus sign splits the name: for "Outer+Inner" the index is 5, "Outer"
            // is resolved through XAML, and "Inner" is then looked up in that type's assembly
            // under the outer type's full name.
            int index = TypeName.IndexOf('+');
            if (index < 0)
            {
                // It's a top–level class.
                return xamlTypeResolver.Resolve(TypeName);
            }
            else
            {
                // It's a nested class. Find the outer class, then use reflection.
                Type outerClass = xamlTypeResolver.Resolve(TypeName.Substring(0, index));
                return outerClass.Assembly.GetType(outerClass.FullName + "+" + TypeName.Substring(index + 1));
            }
        }
    }
}
