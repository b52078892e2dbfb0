namespace BrabeRo.Data
{
    /// <summary>
    /// 全站仪一次观测的水平角、竖直角（弧度）与计算用的高度角。
    /// </summary>
    public struct HR_V
    {
        public double HorAngle;
        public double VertAngle;
        public double ComputAngle;

        public HR_V(double horAngle, double vertAngle)
        {
            HorAngle = horAngle;
            VertAngle = vertAngle;
            ComputAngle = 0;
        }
    }

    /// <summary>
    /// 水平角、竖直角、斜距与计算用高度角。斜距为-1时不显示。
    /// </summary>
    public struct HR_V_SD
    {
        public double HR;
        public double V;
        public double SlopeDist;
        public double CV;
    }
}
