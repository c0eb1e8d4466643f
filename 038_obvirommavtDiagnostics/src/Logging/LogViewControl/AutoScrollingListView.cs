using System.Collections.Specialized;
using System.Windows.Controls;

namespace obviro.mm.avt.Diagnostics.Logging.LogViewControl
{
    /// <summary>
    /// ListView that brings the newest log message into view as it is added.
    /// </summary>
    public class AutoScrollingListView : ListView
    {
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);

            if (e.Action == NotifyCollectionChangedAction.Add && Items.Count > 0)
            {
                ScrollIntoView(Items[Items.Count - 1]);
            }
        }
    }
}
