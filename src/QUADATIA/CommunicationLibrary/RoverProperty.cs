using System.Text;
using QUADATIA.Data;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 流动站信息
    /// </summary>
    public class RoverProperty
    {
        /// <summary>
        /// 截止高度角
        /// </summary>
        public int ecutoff = 10;
        /// <summary>
        /// 使用GLONAMSS
        /// </summary>
        public bool IsUsingGlonass = true;
        /// <summary>
        /// 使用Beidou2
        /// </summary>
        public bool IsUsingBD2 = false;

        /// <summary>
        /// 使用Gps
        /// </summary>
        public bool IsUsingGps = true;
        /// <summary>
        /// RTKS电台数
        /// </summary>
        public int rtksventries = 12;

        /// <summary>
        /// 基准站串口波特率
        /// </summary>
        public int RefCommBaudRate = 19200;
        /// <summary>
        /// 基准站输出类型
        /// </summary>
        public RefType RefType_Out = RefType.CMR;
        /// <summary>
        /// GPGGA是否需要发给基站
        /// </summary>
        public bool GgaNeed = false;
        /// <summary>
        /// GPGGA时间间隔
        /// </summary>
        public int GgaInterval = 1;
        /// <summary>
        /// 移动站ID号
        /// </summary>
        public string ID = System.Text.Encoding.ASCII.GetString(Win32.Constant.BaseID);
        /// <summary>
        /// PDA TCP GPRS 模式
        /// </summary>
        public bool IsPDAGPRSMode = false;
        /// <summary>
        /// PPP模式
        /// </summary>
        public bool isPPPMode;
    }
}
