/*
 * Declares a three-value line state enum and a named point struct, with no behavior.
 */
namespace CoordinateGeometry
{
    public enum LineState
    {
        Empty,
        SegFirst,
        Second
    }
    public struct Node
    {
        public string Name;
        public double X;
        public double Y;
    }
}
