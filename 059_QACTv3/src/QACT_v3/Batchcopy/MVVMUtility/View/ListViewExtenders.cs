/*
 * Adds an attached AutoScrollToTop property for ListBox controls that, while true, selects and
 * scrolls to the first item each time the bound collection changes. Turning it on subscribes a
 * handler to the items' source collection and stores that handler in a private attached property,
 * so turning it off can find and detach the same handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Specialized;


namespace QACT_v3.Batchcopy.MVVMUtility.View
{
    public class ListViewExtenders : DependencyObject
    {
        //-- attached dependency property. Usage: local:ListViewExtenders.AutoScrollToTop="True"
        public static readonly DependencyProperty AutoScrollToTopProperty =
            DependencyProperty.RegisterAttached("AutoScrollToTop", typeof(bool), typeof(ListViewExtenders),
            new UIPropertyMetadata(false, OnAutoScrollToTopChanged));

        /// <summary>
        /// Holds the handler subscribed for each ListBox; without it there would be no reference
        /// left to unsubscribe with.
        /// </summary>
        private static readonly DependencyProperty AutoScrollHandlerProperty =
            DependencyProperty.RegisterAttached("AutoScrollHandler", typeof(NotifyCollectionChangedEventHandler), typeof(ListViewExtenders));

        public static bool GetAutoScrollToTop(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoScrollToTopProperty);
        }

        public static void SetAutoScrollToTop(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoScrollToTopProperty, value);
        }



        //add a listbox extension to scroll the listview to top, it will scroll to top when a new item arrived into the data collection.
        public static void OnAutoScrollToTopChanged(DependencyObject s, DependencyPropertyChangedEventArgs e)
        {
            // Works only on a ListBox whose items come from a source that raises collection change
            // events, such as an ObservableCollection; otherwise listBox or collection is null and
            // the setup throws.
            ListBox listBox = s as ListBox;
            ItemCollection listBoxItems = listBox.Items;
            INotifyCollectionChanged collection = listBoxItems.SourceCollection as INotifyCollectionChanged;
            NotifyCollectionChangedEventHandler handler = new NotifyCollectionChangedEventHandler
                (
                  (object s1, NotifyCollectionChangedEventArgs e1) =>
                  {
                     if (listBox.Items.Count > 0)
                     {
                      object item = listBox.Items[0];
                      listBoxItems.MoveCurrentTo(item);
                      listBox.ScrollIntoView(item);
                    }
                }
             );

            // WPF calls this only when the value actually changes, so setting True twice does not
            // subscribe twice.
            if ((bool)e.NewValue)
            {
                collection.CollectionChanged += handler;
                listBox.SetValue(AutoScrollHandlerProperty, handler);
            }
            else
            {
                NotifyCollectionChangedEventHandler oldHandler = listBox.GetValue(AutoScrollHandlerProperty) as NotifyCollectionChangedEventHandler;
                if (oldHandler != null) collection.CollectionChanged -= oldHandler;
            }
        }
    }
}
