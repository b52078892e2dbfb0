/*
 * Keeps a list of subItem entries and raises DataChanged after each change made through its
 * redeclared members, so a listener sees the list already in its new state. These members hide
 * List members instead of overriding them. A call made through a List<subItem> reference, or
 * through an inherited member such as AddRange or Insert, changes the list without raising the
 * event.
 */
using System;
using System.Collections.Generic;

namespace QUADATIA.UI.Controls
{
    public class ColHeadItemCollection : List<subItem>
    {
        public event DataChangedEventHandler DataChanged;

        public delegate void DataChangedEventHandler();

        public new void Add(subItem item)
        {
            base.Add(item);
            if (DataChanged != null)
            {
                DataChanged();
            }
        }

        public new void Remove(subItem item)
        {
            // Remove returns false when the item is absent, yet DataChanged is still raised.
            base.Remove(item);
            if (DataChanged != null)
            {
                DataChanged();
            }
        }

        public new void RemoveAt(int index)
        {
            // An out-of-range index makes base.RemoveAt throw before the event is raised.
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

        public new void RemoveAll(Predicate<subItem> mc)
        {
            base.RemoveAll(mc);
            if (DataChanged != null)
            {
                DataChanged();
            }
        }

        public new subItem this[int index]
        {
            get
            {
                return base[index];
            }
            set
            {
                base[index] = value;
                if (DataChanged != null)
                {
                    DataChanged();
                }
            }
        }
    }
}
