namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 测深仪一次水深：高频SS1、低频SS2（米）及有效标志。
    /// </summary>
    public struct SeaDepth
    {
        public double SS1;
        public double SS2;
        public bool Valid;
    }

    /// <summary>
    /// 测深仪协议解析出的数据。
    /// </summary>
    public class SeaData : IDataType
    {
        public RealTimeData<SeaDepth> SS = new RealTimeData<SeaDepth>();

        public void Reset()
        {
            SS.GetNew = false;
        }
    }
}
