/*
 * Holds a text, a width clamped at zero and a clickable flag; width defaults to 60 and clickable
 * to true.
 */
namespace QUADATIA.UI.Controls
{
    public class subItem
    {
        public subItem()
        {
            _Width = 60;
            _Clickable = true;
        }

        public subItem(string text, int width)
        { 
            // Defaults are set first so that this constructor matches the parameterless one before
            // Width is applied through its clamping setter.
            _Width = 60;
            _Clickable = true;
            Text = text;
            Width = width;
        }

        private string _Text;
        public string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                _Text = value;
            }
        }

        private int _Width;
        public int Width
        {
            get
            {
                return _Width;
            }
            set
            {
                // Negative widths are clamped, so setting -5 stores 0.
                if (value < 0)
                {
                    value = 0;
                }
                _Width = value;
            }
        }

        private bool _Clickable;
        public bool Clickable
        {
            get
            {
                return _Clickable;
            }
            set
            {
                _Clickable = value;
            }
        }
    }
}
