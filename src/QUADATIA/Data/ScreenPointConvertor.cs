using System;

namespace QUADATIA.Data
{
    /// <summary>
    /// 测量坐标与屏幕坐标的换算：视口中心对应测量点(CenterX, CenterY)，Scale为每测量单位的像素数。
    /// X向右，Y向上（屏幕y向下）。
    /// </summary>
    public class ScreenPointConvertor : ICloneable
    {
        public int ParentWidth;
        public int ParentHeight;
        public double Scale = 1;
        public double CenterX;
        public double CenterY;

        /// <summary>
        /// 屏幕点(x, y)对应的测量坐标。
        /// </summary>
        public void ToSurveyPoint(int x, int y, ref double X, ref double Y)
        {
            X = CenterX + (x - ParentWidth / 2.0) / Scale;
            Y = CenterY - (y - ParentHeight / 2.0) / Scale;
        }

        /// <summary>
        /// 测量坐标(X, Y)对应的屏幕点；比例无效时为NaN。
        /// </summary>
        public void ToClientPoint(double X, double Y, ref double x, ref double y)
        {
            x = ParentWidth / 2.0 + (X - CenterX) * Scale;
            y = ParentHeight / 2.0 - (Y - CenterY) * Scale;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
