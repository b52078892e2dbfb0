using System;

namespace QUADATIA.Data
{
    /// <summary>
    /// 点基类: a named point with a code and an order class.
    /// </summary>
    public class HDPoint : ICloneable
    {
        /// <summary>
        /// Column mode shared by all points: true shows x/y/h, false N/E/Z.
        /// </summary>
        public static bool Isxyh = true;

        /// <summary>
        /// 点名
        /// </summary>
        public string PointName = "";

        /// <summary>
        /// 编码
        /// </summary>
        public string Code = "";

        /// <summary>
        /// 序数
        /// </summary>
        public string Order = "";

        /// <summary>
        /// 克隆
        /// </summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// 带坐标的点
    /// </summary>
    public class TSHDPoint : HDPoint
    {
        /// <summary>
        /// 坐标
        /// </summary>
        public XYH Xyh;
    }
}
