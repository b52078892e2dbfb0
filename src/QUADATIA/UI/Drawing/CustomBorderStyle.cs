namespace QUADATIA.UI.Drawing
{
    /// <summary>
    /// 边框样式
    /// </summary>
    public enum CustomBorderStyle
    {
        /// <summary>
        /// 标准
        /// </summary>
        Standard,
        /// <summary>
        /// 细
        /// </summary>
        Thin,
        /// <summary>
        /// 单线
        /// </summary>
        SingleLine,
        /// <summary>
        /// 双线
        /// </summary>
        DoubleLine
    }
}
