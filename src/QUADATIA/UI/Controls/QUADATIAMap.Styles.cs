namespace QUADATIA.UI.Controls
{
    /// <summary>
    /// 地图控件的边框样式。
    /// </summary>
    public enum CustomBorderStyle1
    {
        None,
        Single,
        Standard,
        Thin,
        Flat
    }

    /// <summary>
    /// 当前位置光标的形状。
    /// </summary>
    public enum CursorStyles
    {
        Triangle,
        Arrow
    }
}
