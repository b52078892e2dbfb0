/*
 * Holds one text value for a row's sub-item; the parameterless constructor leaves Text null.
 */
namespace QUADATIA.UI.Controls
{
    public class Item
    {

        public Item() 
          
        { 
        
        }
        

        public Item(string value)
        {
            Text = value;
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

    }
}
