/*
 * Adds an attachable AutoScrollToTop flag for list boxes. When the flag turns true, a handler is
 * hooked to the change event of the list's source collection; on every change it makes the first
 * item current and scrolls it into view. The handler is kept in a private attached property on the
 * same list, so turning the flag false can unhook that exact instance.
 */
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Windows;

namespace OBPM.OBPMView
{
    public class ListViewExtenders : DependencyObject
    {
        public static readonly DependencyProperty AutoScrollToTopProperty =
            DependencyProperty.RegisterAttached("AutoScrollToTop", typeof(bool),
            typeof(ListViewExtenders), new UIPropertyMetadata(false, new PropertyChangedCallback(OnAutoScrollToTopChanged)));

        /// <summary>
        /// Holds the subscribed delegate for each list; a newly built lambda would not equal it, so
        /// this stored instance is the only way to unsubscribe.
        /// </summary>
        private static readonly DependencyProperty AutoScrollToTopHandlerProperty =
            DependencyProperty.RegisterAttached("AutoScrollToTopHandler", typeof(NotifyCollectionChangedEventHandler),
            typeof(ListViewExtenders));

        public static bool GetAutoScrollToTop(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoScrollToTopProperty);
        }

        public static void SetAutoScrollToTop(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoScrollToTopProperty, value);
        }

        public static void OnAutoScrollToTopChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {

            ListBox autoScrollToTopListView = s as ListBox;
            ItemCollection items = autoScrollToTopListView.Items;
            INotifyCollectionChanged observableData = items.SourceCollection as INotifyCollectionChanged;
            // A source that raises no change notifications, such as a plain list, gets no handler
            // and nothing is stored.
            if (observableData == null)
            {
                return;
            }

            NotifyCollectionChangedEventHandler Handler =
                   new NotifyCollectionChangedEventHandler((s1, e1) =>
                   {
                       // If the list is empty after the change, there is nothing to show, so it is
                       // left alone.
                       if (autoScrollToTopListView.Items.Count > 0)
                       {
                           object Item = autoScrollToTopListView.Items[0];
                           items.MoveCurrentTo(Item);
                           autoScrollToTopListView.ScrollIntoView(Item);
                       }
                   });

            // The callback runs only when the value actually changes, so setting true twice does
            // not subscribe twice.
            if ((bool)e.NewValue == true)
            {
                observableData.CollectionChanged += Handler;
                autoScrollToTopListView.SetValue(AutoScrollToTopHandlerProperty, Handler);
            }
            else
            {
                NotifyCollectionChangedEventHandler oldHandler =
                    (NotifyCollectionChangedEventHandler)autoScrollToTopListView.GetValue(AutoScrollToTopHandlerProperty);
                if (oldHandler != null)
                {
                    observableData.CollectionChanged -= oldHandler;
                    autoScrollToTopListView.ClearValue(AutoScrollToTopHandlerProperty);
                }
            }
        }
    }
}
