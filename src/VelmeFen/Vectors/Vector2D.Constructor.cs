namespace VelmeFen.Vectors
{
    partial class Vector2D
    {
        public Vector2D(double x, double y)
            : this()
        {
            X = x;
            Y = y;
        }
    }
}
