/*
 * Defines a GpsData subclass that adds only an empty public constructor.
 */
namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// SiRF控制命令消息类
    /// </summary>
    public class SiRFData : GpsData
    {
        #region 构造函数
        public SiRFData()
        { }
        #endregion
    }
}
