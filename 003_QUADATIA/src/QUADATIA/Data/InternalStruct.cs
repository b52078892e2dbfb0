namespace QUADATIA.Data
{
    /// <summary>
    /// WGS84地心坐标系坐标
    /// </summary>
    public struct Position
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
    /// Position; the angle unit is not fixed by this struct.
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
}
