using QUADATIA.Data;
using Dms = QUADATIA.Data.Dms;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 基产信息
    /// </summary>
    public class BaseProperty
    {
        /// <summary>
        /// This converts an angle in radians to text through Dms, using the given format and mark
        /// options. isLat is passed on so Dms can handle latitude and longitude differently.
        /// </summary>
        public static string RadianToString(double radian,Dms.StringType stringType,bool showMark,bool isLat)
        {
            QUADATIA.Data.Dms dsm = new Dms();
            dsm.Radian = radian;
            return dsm.ToString(stringType,showMark,isLat);
        }

        /// <summary>
        /// 大地坐标
        /// </summary>
        public BLH BLH84;
        /// <summary>
        /// 大地起伏
        /// </summary>
        public double UndulationHeight;
        /// <summary>
        /// 截止高度角
        /// </summary>
        public int ecutoff = 10;
        /// <summary>
        /// 使用GLONAMSS
        /// </summary>
        public bool IsUsingGlonassRef = true;
        /// <summary>
        /// 使用Beidou2
        /// </summary>
        public bool IsUsingBD2Ref = false;
        /// <summary>
        /// 使用Gps
        /// </summary>
        public bool IsUsingGpsRef = true;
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
        /// 基准站工作方式
        /// </summary>
        public BaseType BaseType;
        /// <summary>
        /// 基准站ID号
        /// </summary>
        public string ID=System.Text.Encoding.ASCII.GetString(Win32.Constant.BaseID);
        /// <summary>
        /// Base UHF Work Mode
        /// </summary>
        public bool IsUHFMode=false;
        /// <summary>
        /// 基准站名称
        /// </summary>
        public string BaseName = string.Empty;
    }
}
