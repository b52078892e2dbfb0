/*
 * Declares enums shared by the communication library for satellite systems, signal kinds, output
 * messages, broadcast data formats and product language. Some fix explicit integer values, while
 * others number members from zero in declaration order, so reordering those changes their numbers.
 */
namespace QUADATIA.CommunicationLibrary
{
    //卫星类型
    public enum SvType
    {
        GPS,
        SBAS,
        GLONASS,
        GALILEO,
        GEO,
        BD2,
        UnKnown,
    }

    //信号类型
    public enum SignalType
    {
        //GPS信号
        GPS_L1CA = 0,
        GPS_L1PY = 1,
        GPS_L2PY = 2,
        GPS_L2C = 3,
        GPS_L5=4,
        //GLONASS信号
        GLO_L1CA = 8,
        GLO_L1P = 9,
        GLO_L2P = 10,
        GLO_L2CA = 11,
        //GALILEO信号
        GAL_L1A = 16,
        GAL_L1BC = 17,
        GAL_E6A = 18,
        GAL_E6BC = 19,
        GAL_E5a = 20,
        GAL_E5b = 21,
        GAL_E5 = 22,
        //SBAS信号
        GEO_L1CA = 24,
    }

    //卫星波段
    public enum SkyBaute
    {
        //低噪声
        HIGH = 1,
        //低损耗
        LOW = 2,
    }

    //发送数据类型
    public enum LogDataType
    {
        /// <summary>
        /// Clear is 0 and each later member takes the next value, so ADV is 9.
        /// </summary>
        Clear,
        //GPGGA
        GGA,
        //Degree and Distance data(Only vary GNSS Receiver)
        GST,
        //GPZDA
        ZDA,
        //GPSVTG
        VTG,
        //GPRMC
        RMC,
        //GPGSV
        GSV,
        //GPGLL
        GLL,
        //GPGSA
        GSA,
        //GGADV
        ADV,
    }

    //发送数据类型
    public enum LogData
    {
        //NONE
        None = 0,
        //位置数据
        Location = 1,
        //基准站位置数据
        BaseLocation = 2,
        //时间数据
        Time = 3,
        //DOP数据
        Dop = 4,
        //星历数据
        Ephemeris = 5,
        //GNSS速度
        SpeedAzi = 6,
        //工程之星专用
        VGK=7,
    }

    //播发数据格式
    public enum RefType
    {
        RTCA = 0,
        RTCM23 = 1,
        RTCM30 = 2,
        CMR = 3,
        NovAtel = 4,
        sCMRx = 5,
        NovAtelx = 6,
        RTCM32 = 7,
        UNICORE = 8,
        CMD = 9,
        /// <summary>
        /// These values name combinations of the formats above as plain numbers, not bit flags.
        /// </summary>
        RTCM23_30=10,
        RTCM23_CMR=11,
        RTCM30_CMR=12,
        RTCM23_30_CMR=13,
        RTCM23BD2=14,
        RTCM30BD2=15,
    }

    //产品出语言
    public enum ProductVerByLang
    {
        English = 0,
        Chinese = 1,
        /// <summary>
        /// Other is 100, so 2 to 99 match no member.
        /// </summary>
        Other = 100,
    }
}
