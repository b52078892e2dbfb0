/*
 * Delegate for drawing code that paints onto a Graphics using a ScreenPointConvertor.
 */
using System.Drawing;

namespace QUADATIA.Data
{
    public delegate void DrawObjectHandler(Graphics g,ScreenPointConvertor convertor);
}
