/*
 * Keeps a list of CustomListViewItem rows and raises DataChanged after each change made through
 * its redeclared Add, Remove, RemoveAt, Clear, RemoveAll and indexer setter. These members hide
 * List members instead of overriding them. A caller that holds the collection as
 * List<CustomListViewItem>, or uses inherited members such as AddRange or Insert, changes it
 * without any event.
 */
using System;
using System.Collections.Generic;

namespace QUADATIA.UI.Controls
{
    public class CustomListViewItemCollection : List<CustomListViewItem>
    {
        public event DataChangedEventHandler DataChanged;

        public delegate void DataChangedEventHandler();

        public new void Add(CustomListViewItem item)
        {
            base.Add(item);
            if (DataChanged != null)
            {
                DataChanged();
            }
        }

        public new void Remove(CustomListViewItem item)
        {
            base.Remove(item);
            if (DataChanged != null)
            {
                DataChanged();
            }
        }

        public new void RemoveAt(int index)
        {
            base.RemoveAt(index);
            if (DataChanged != null)
            {
                DataChanged();
            }
        }

        public new void Clear()
        {
            base.Clear();
            if (DataChanged != null)
            {
                DataChanged();
            }
        }

        public new void RemoveAll(Predicate<CustomListViewItem> mc)
        {
            // The event is raised even when the predicate matched nothing, because the removed
            // count is not checked.
            base.RemoveAll(mc);
            if (DataChanged != null)
            {
                DataChanged();
            }
        }

        public new CustomListViewItem this[int index]
        {
            get
            {
                return base[index];
            }
            set
            {
                // Only setting an index raises the event; a change to a row's own SubItems list is
                // not seen by this collection.
                base[index] = value;
                if (DataChanged != null)
                {
                    DataChanged();
                }
            }
        }
    }
}
