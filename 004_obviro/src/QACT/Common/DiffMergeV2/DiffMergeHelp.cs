/*
 * Shows a help window that explains how to load the two files, what each node colour and the green
 * frame mean in the comparison trees, and what the two merge buttons and Save do. It holds no
 * state and takes nothing from the caller; the whole text is built once in the constructor.
 */
namespace QACT.Common.DiffMergeV2
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// The help dialog of the DiffMerge window: what the node colours and the buttons mean.
    /// </summary>
    public class DiffMergeHelp : Window
    {
        public DiffMergeHelp()
        {
            Title = "Diff Merge Help";
            Width = 520;
            // Only the height follows the text, and the width stays at 520, so long lines wrap
            // instead of widening the window.
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Content = new TextBlock
            {
                Margin = new Thickness(10),
                TextWrapping = TextWrapping.Wrap,
                Text = "Load a .acdb or .qwsp file on each side, then press Compare.\r\n\r\n" +
                       "Black: the data is the same on both sides.\r\n" +
                       "Red: the data differs between the two sides.\r\n" +
                       "Blue: the entry exists on this side only.\r\n" +
                       "Gray: the entry is absent on this side.\r\n" +
                       "Purple: the node holds both additions and differences.\r\n" +
                       "Green frame: data merged into this side.\r\n\r\n" +
                       "Tick the red or purple entries to merge, then press \"Merge >>\" to copy them from left to right " +
                       "or \"<< Merge\" to copy them from right to left. Save writes the changed file."
            };
        }
    }
}
