/*
 * Declares plain value structs for profile, road offset, sampling and transection points; none has
 * methods, so all logic lives in their callers.
 */
namespace RoadAlgorithm
{
    public struct ProfPoints
    {
        public double X0;
        public double Y0;

        public double ProfileX;
        public double ProfileY;
    }

    public struct RoadPoints
    {
        public double X0;
        public double Y0;

        public double RoadOffsetX;
        public double RoadOffsetY;
    }

    public struct RoadSamplingPoints
    {
        public string Name;

        public double X0;
        public double Y0;
    }

    /// <summary>
    /// Holds distance and slope beside two coordinate pairs, X, Y and LocalX, LocalY; nothing here
    /// converts between them.
    /// </summary>
    public struct Transection
    {
        public double distance;
        public double slope;

        public double X;
        public double Y;

        public double LocalX;
        public double LocalY;
    }
}
