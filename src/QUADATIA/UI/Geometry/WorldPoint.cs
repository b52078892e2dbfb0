namespace QUADATIA.UI.Geometry
{
    /// <summary>
    /// 图表世界坐标中的一点：X向上（北），Y向右（东）。
    /// </summary>
    public struct WorldPoint
    {
        public double X;
        public double Y;

        public WorldPoint(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
