/*
 * Markup extension that resolves XAML type names written as Outer+Inner. A name without a plus
 * goes straight to the XAML type resolver. Otherwise the part before the first plus is resolved,
 * prefix included, and the nested type is looked up by CLR name in that type's assembly, e.g.
 * local:Outer+Inner becomes Ns.Outer+Inner, giving null if no such type exists.
 */
using System;
using System.Windows.Markup;

namespace QACT_v3.Batchcopy.MVVMUtility.View
{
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
            IXamlTypeResolver typeResolver = (IXamlTypeResolver)serviceProvider.GetService(typeof(IXamlTypeResolver));

            int Pos = TypeName.IndexOf('+');
            if (Pos < 0)
            {
                return typeResolver.Resolve(TypeName);
            }
            else
            {
                Type OuterType = typeResolver.Resolve(TypeName.Substring(0, Pos));
                return OuterType.Assembly.GetType(OuterType.FullName + "+" + TypeName.Substring(Pos + 1));
            }
        }
    }
}
