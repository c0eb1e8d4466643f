/*
 * Declares two enums: a fixed set of named colours and a font style that is either normal or
 * italic.
 */
namespace QACT.Common.DiffMergeV2
{
    using System.Windows;
    using System.Windows.Markup;
    using System.Windows.Controls;

    public enum ColorVal { Transparent, Black, White, Red, Blue, Purple, Gray, Brown, Green, Yellow, Orange };

    public enum FontStyleEnum { Normal, Italic };
}
