namespace Indexing
{
    /// <summary>
    /// Bounding box of an indexed item.
    /// </summary>
    public class Envelope
    {
        public double MinX;
        public double MaxX;
        public double MinY;
        public double MaxY;

        public Envelope(double minX, double maxX, double minY, double maxY)
        {
            MinX = minX;
            MaxX = maxX;
            MinY = minY;
            MaxY = maxY;
        }
    }
}
