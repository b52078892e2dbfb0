namespace QUADATIA.Data
{
    /// <summary>
    /// WGS84地心坐标系坐标
    /// </summary>
    public struct XYZ
    {
        /// <summary>
        /// X坐标分量
        /// </summary>
        public double X;
        /// <summary>
        /// Y坐标分量
        /// </summary>
        public double Y;
        /// <summary>
        /// Z坐标分量
        /// </summary>
        public double Z;
    }
    /// <summary>
    /// Geodetic latitude, longitude and ellipsoidal height, the counterpart of the Earth-centred
    /// XYZ; the angle unit is not fixed by this struct.
    /// </summary>
    public struct BLH
    {
        /// <summary>
        /// 纬度
        /// </summary>
        public double B;//纬度
        /// <summary>
        /// 经度
        /// </summary>
        public double L;//经度
        /// <summary>
        /// 椭球高
        /// </summary>
        public double H;//大地高
    }
    /// <summary>
    /// Grid coordinates: x north, y east, h height.
    /// </summary>
    public struct XYH
    {
        /// <summary>
        /// 北坐标
        /// </summary>
        public double x;
        /// <summary>
        /// 东坐标
        /// </summary>
        public double y;
        /// <summary>
        /// 高程
        /// </summary>
        public double h;
    }
}
