/*
 * Mutable value pair holding X and Y coordinates as doubles.
 */
namespace VelmeFen.Points
{
    struct PointD
    {
        public double X;
        public double Y;
        public PointD(double x, double y)
        {
            QfiN5FT7E4NUcVPTDV.OYUtqNw3mq803Jskbx.m7YRIpdYPgJeX();
            X = x;
            Y = y;
        }
    }
}
