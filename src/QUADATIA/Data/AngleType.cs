namespace QUADATIA.Data
{
    /// <summary>
    /// 角度单位
    /// </summary>
    public enum AngleType
    {
        /// <summary>
        /// Members carry no explicit values, so their order fixes the stored numbers; append new
        /// formats at the end.
        /// </summary>
        Radian,
        Degree,
        DDMMSS,
        DDMM,
        /// <summary>
        /// 度分秒
        /// </summary>
        DMS,
        /// <summary>
        /// 度°分秒
        /// </summary>
        DpMS,
        /// <summary>
        /// 度°分′
        /// </summary>
        DpM
    }
}
