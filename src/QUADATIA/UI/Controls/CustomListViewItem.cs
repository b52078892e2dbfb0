/*
 * Holds a back color and an ordered list of Item texts for one row; a row can start empty or with
 * one first text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace QUADATIA.UI.Controls
{
    public class CustomListViewItem
    {

        private Color _BackColor;

        private List<Item> _SubItems;

        public CustomListViewItem()
        {
            // new Color() is the default, empty color until BackColor is set.
            _BackColor = new Color();
            _SubItems = new List<Item>();
        }

        public CustomListViewItem(string item)
        {
            _BackColor = new Color();
            _SubItems = new List<Item>();
            _SubItems.Add(new Item(item));
        }

        public Color BackColor
        {
            get
            {
                return _BackColor;
            }
            set
            {
                _BackColor = value;
            }
        }


        /// <summary>
        /// Returns the live list, so changes made through it alter this row directly.
        /// </summary>
        public List<Item> SubItems
        {
            get
            {
                return _SubItems;
            }
        }

        /// <summary>
        /// Getting copies the list into a new array. Setting clears the list and then adds the
        /// given items, so a null value leaves the list empty when AddRange throws.
        /// </summary>
        public Item[] zSubItems
        {
            get
            {
                return _SubItems.ToArray();
            }
            set
            {
                _SubItems.Clear();
                _SubItems.AddRange(value);
            }
        }



        /// <summary>
        /// Returns the count after adding, not the new index: on a row built with one text, Add
        /// returns 2.
        /// </summary>
        public int Add(string value)
        {
            _SubItems.Add(new Item(value));
            return _SubItems.Count;
        }
    }
}
