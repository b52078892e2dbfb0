namespace QUADATIA.LormeZa {
    /// <summary>
    /// 空间对象类型
    /// </summary>
    public enum ShapeType:byte {
       /// <summary>
       /// 空对象
       /// </summary>
      None=0,
      /// <summary>
      /// 点
      /// </summary>
      Point=1,
      /// <summary>
      /// 线
      /// </summary>
      PolyLine=2,
      /// <summary>
      /// 面
      /// </summary>
      Polygon=3,
      /// <summary>
      /// 文本
      /// </summary>
      Text=4,
    }
}
