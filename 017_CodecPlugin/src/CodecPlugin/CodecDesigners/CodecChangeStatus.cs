/*
 * Marks an item as unchanged, added, deleted or edited.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace CodecPlugin.CodecDesigners
{
    public enum CodecChangeStatus
    {
        None,
        Added,
        Deleted,
        Edited

    }
}
