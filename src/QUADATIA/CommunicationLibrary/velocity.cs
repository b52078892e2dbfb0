using System;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 速度
    /// </summary>
    public class velocity:ICloneable
    {
        /// <summary>
        /// 正北方向方位角
        /// </summary>
        public double dAziTrueNorth;
        /// <summary>
        /// 磁北方向方位角
        /// </summary>
        public double dAziMagneticNorth;
        /// <summary>
        /// 速度
        /// </summary>
        public double dVel;
        /// <summary>
        /// 速度构造函数
        /// </summary>
        public velocity()
        {
        }
        /// <summary>
        /// 速度构造函数
        /// </summary>
        /// <param name="aNorth">真北方向方位角</param>
        /// <param name="aMagnetic">磁北方向方位角</param>
        /// <param name="v">速度</param>
        public velocity(double aNorth,double aMagnetic,double v)
        {
            // Both bearings and the speed are stored exactly as passed, with no range check or
            // unit conversion.
            dAziTrueNorth = aNorth;
            dAziMagneticNorth = aMagnetic;
            dVel = v;
        }
        #region ICloneable 成员
        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns>速度</returns>
        public object Clone()
        {
            // All three fields are value types, so this copy shares no state with the source.
            velocity d = new velocity(this.dAziTrueNorth, this.dAziMagneticNorth, this.dVel);
            return d;
        }
        #endregion
    }
}
