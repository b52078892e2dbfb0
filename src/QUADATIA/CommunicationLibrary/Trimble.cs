/*
 * Builds the byte records and framed packets that configure a GNSS receiver over a serial link.
 * Each settings class implements ITrimbleSerialize, and its GetBytes returns one record: a fixed
 * leading byte, then a byte that counts how many bytes follow. CreateApplicationFile joins the
 * records of a list, in order, into one application file. GetAppFileCommand splits that file into
 * pages with GetApplicationFilePagedBytes and wraps each page with CreateTrimbleCommand under
 * message ID 0x64. ParseCommandFrequency turns a period in milliseconds into the CommandFrequency
 * code that Command records carry.
 */
using System;
using System.Collections.Generic;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 接收机指令，含序列化(Serializing)功能
    /// </summary>
    public static partial class Trimble
    {
        /// <summary>
        /// CreateApplicationFile appends each returned array as it is, so an implementer that
        /// returns an empty array adds nothing to the file.
        /// </summary>
        public interface ITrimbleSerialize
        {
            Byte[] GetBytes();
        }

        /// <summary>
        /// These values are codes sent as a single byte, not rates, and their order is not the rate
        /// order: BR_300 is 8, which is above BR_115200.
        /// </summary>
        public enum Baudrate : byte
        {
            BR_default9600 = 0,
            BR_2400 = 1,
            BR_4800 = 2,
            BR_9600 = 3,
            BR_19200 = 4,
            BR_38400 = 5,
            BR_57600 = 6,
            BR_115200 = 7,
            BR_300 = 8,
            BR_600 = 9,
            BR_1200 = 10
        }

        public enum Parity : byte
        {
            None = 0,
            Odd = 1,
            Even = 2
        }

        /// <summary>
        /// Declared as Int32, but GeneralControlRecord narrows it to one byte; the same holds for
        /// Positioning_Solution_Filter and MeasurementRate.
        /// </summary>
        public enum RtkMode : Int32
        {
            SYNCHRONOUS = 0,
            LOW_LATENCY = 1,
        }

        public enum Positioning_Solution_Filter : Int32
        {
            ALL_TYPE = 0,
            DGPS_ONLY = 1,
            FLOAT_ONLY = 2,
            RTK_FIX_ONLY = 3,
        }

        public enum MeasurementRate : Int32
        {
            Hz1 = 0,
            Hz5 = 1,
            Hz10 = 2
        }

        /// <summary>
        /// The numeric codes do not follow the period (MS____500 is 11, MS_____50 is 13), so
        /// ParseCommandFrequency maps with explicit thresholds rather than arithmetic.
        /// </summary>
        public enum CommandFrequency :
            byte
        {
            MS_OFF = 0,
            MS____100 = 1,
            MS____200 = 2,
            MS___1000 = 3,
            MS___2000 = 4,
            MS___5000 = 5,
            MS__10000 = 6,
            MS__30000 = 7,
            MS__60000 = 8,
            MS_300000 = 9,
            MS_600000 = 10,
            MS____500 = 11,
            MS__15000 = 12,
            MS_____50 = 13,
            MS_ONCE = 255,
        }

        public enum CommandTypes : byte
        {
            ALLMSG_ALLPORTS = 0x00,//发送所有数据
            CMR = 0x02,//载波相位修正数据CMR
            RTCM2 = 0x03,//载波相位修正数据RTCM 2.x
            RT17 = 0x04,//载波相位修正数据RTCM 3.0
            NMEA_GGA = 0x06,//标准GGA格式数据
            NMEA_GGK = 0x07,//GGK数据
            NMEA_ZDA = 0x08,//时间数据
            GSOF = 0x0A,//测量数据格式（用于向PC传输GNSS数据）
            OnePPS = 0x0B,
            NMEA_VTG = 0x0C,//真北方向，速度数据
            NMEA_GST = 0x0D,//标准GST格式数据
            NMEA_PJK = 0x0E,//天宝自定义格式，当前投影方式为高斯投影时有效
            NMEA_PJT = 0x0F,//天宝自定义格式，当前投影方式为横轴墨卡托投影时有效
            NMEA_VGK = 0x10,//天宝自定义格式，创建当地坐标
            NMEA_VHD = 0x11,//天宝自定义格式，基线矢量数据
            NMEA_GSV = 0x12,//标准GSV格式数据
            NMEA_GGK_SNC = 0x17,//GGK带基站ID (SNC)数据
            NMEA_GGK_AVR = 0x1D,//GGK带姿态(AVR)数据
            NMEA_GGK_HDT = 0x1F,//GGK带航向HDT数据
            NMEA_GGK_ROT = 0x20,//GGK带姿态ROT数据
            NMEA_GLL = 0x2C,//理论坐标数据（标准）
            NMEA_GSA = 0x26,//理论坐标数据，自定义
            NMEA_RMC = 0x28,//理论坐标数据
            NMEA_ADV = 0x21,
            ALLMSG = 0xFF,
        }

        /// <summary>
        /// 天宝指令发射频率转换为枚举
        /// </summary>
        /// <param name="rate">发送频率：毫秒，0为关闭</param>
        /// <returns></returns>
        static public CommandFrequency ParseCommandFrequency(int rate)
        {
            // Returns the smallest listed period at or above rate by testing thresholds in rising
            // order, so 750 gives MS___1000 and 1001 gives MS___2000. Only exactly 0 turns output
            // off, any negative rate falls into the first threshold and yields MS_____50, and
            // anything above 600000 yields MS_ONCE.
            if (rate == 0) return CommandFrequency.MS_OFF;          //  Turns the indicated output off, set rate to 0.
            if (rate <= 50) return CommandFrequency.MS_____50;      //  On time change, outputs message every 50 ms.
            if (rate <= 100) return CommandFrequency.MS____100;     //  On time change, outputs message every 100 ms.
            if (rate <= 200) return CommandFrequency.MS____200;     //  On time change, outputs message every 200 ms.
            if (rate <= 500) return CommandFrequency.MS____500;     //  On time change, outputs message every 500 ms.
            if (rate <= 1000) return CommandFrequency.MS___1000;    //  On time change, outputs message every 1 s.
            if (rate <= 2000) return CommandFrequency.MS___2000;    //  On time change, outputs message every 2 s.
            if (rate <= 5000) return CommandFrequency.MS___5000;    //  On time change, outputs message every 5 s.
            if (rate <= 10000) return CommandFrequency.MS__10000;   //  On time change, outputs message every 10 s.
            if (rate <= 15000) return CommandFrequency.MS__15000;   //  On time change, outputs message every 15 s.
            if (rate <= 30000) return CommandFrequency.MS__30000;   //  On time change, outputs message every 30 s.
            if (rate <= 60000) return CommandFrequency.MS__60000;   //  On time change, outputs message every 60 s.
            if (rate <= 300000) return CommandFrequency.MS_300000;  //  On time change, outputs message every 300 s.
            if (rate <= 600000) return CommandFrequency.MS_600000;  //  On time change, outputs message every 600 s.
            return CommandFrequency.MS_ONCE;                        //  Outputs the message, even if its time is off.
        }

        /// <summary>
        /// 天宝通用接收机与电台的指令接口
        /// </summary>
        public class GeneralControlRecord : ITrimbleSerialize
        {
            /// <summary>
            /// RtkMode and Pse are not set here and keep their zero members, SYNCHRONOUS and
            /// ALL_TYPE.
            /// </summary>
            public GeneralControlRecord()
            {
                MeasurementRate = MeasurementRate.Hz1;
                ElevlationMask = 13;
                PdopMask = 99;
            }

            public MeasurementRate MeasurementRate;
            /// <summary>
            /// Sent as the raw byte at position 2 with no range check.
            /// </summary>
            public Byte ElevlationMask;
            public Byte PdopMask;
            public RtkMode RtkMode;
            public Positioning_Solution_Filter Pse;

            public Byte[] GetBytes()
            {
                // A 10-byte record whose byte 1 is 8, the count of bytes after it. Then come the
                // elevation mask, measurement rate, PDOP mask, two zero bytes, RTK mode, solution
                // filter and a closing zero.
                Byte[] ret = new Byte[10];
                ret[0] = 1;
                ret[1] = 8;
                ret[2] = ElevlationMask;
                ret[3] = (Byte)MeasurementRate;
                ret[4] = PdopMask;
                ret[5] = 0;
                ret[6] = 0;
                ret[7] = (Byte)RtkMode;
                ret[8] = (Byte)Pse;
                ret[9] = 0;
                return ret;
            }
        }

        public class SerialPortSetting : ITrimbleSerialize
        {
            /// <summary>
            /// Parity is not set and keeps None, its zero value.
            /// </summary>
            public SerialPortSetting()
            {
                this.Baudrate = Baudrate.BR_19200;
                this.Port = 1;
            }

            public Baudrate Baudrate;
            public Parity Parity;
            /// <summary>
            /// 1-based; GetBytes sends Port - 1, so port 1 goes out as 0.
            /// </summary>
            public Byte Port;

            public Byte[] GetBytes()
            {
                // An 8-byte record whose length byte 6 matches the six bytes after it: the
                // zero-based port, baud code, parity code and three zero bytes.
                Byte[] ret = new Byte[8];
                ret[0] = 2;
                ret[1] = 6;
                ret[2] = (Byte)(Port - 1);
                ret[3] = (Byte)Baudrate;
                ret[4] = (Byte)Parity;
                ret[5] = 0;
                ret[6] = 0;
                ret[7] = 0;
                return ret;
            }
        }

        /// <summary>
        /// Base相位站坐标设置
        /// </summary>
        public class BaseNode : ITrimbleSerialize
        {
            public BaseNode()
            {
                this.Name = "";
                this.Latitude = 0.0;
                this.Longitude = 0.0;
                this.Altitude = 0.0;
                this.RtkID = 0;
                this.StationID = 0;
            }

            /// <summary>
            /// A fixed 8-char store. Name always reads back as an 8-character string, with '\0'
            /// padding after shorter names, and GetBytes relies on this when it indexes Name[0]
            /// through Name[7].
            /// </summary>
            char[] base_name = new char[8];

            public string Name
            {
                get
                {
                    return new string(base_name);
                }
                set
                {
                    // Short names clear the store first so that characters from a longer earlier
                    // name don't remain. Names over 8 characters keep only their first 8 and
                    // overwrite every slot, so they need no clear. A null value throws at
                    // value.Length.
                    if (value.Length <= 8)
                    {
                        Array.Clear(base_name, 0, 8);
                        Array.Copy(value.ToCharArray(), base_name, value.Length);
                    }
                    else
                    {
                        Array.Copy(value.ToCharArray(), base_name, 8);
                    }
                }
            }
            public Double Latitude;
            public Double Longitude;
            public Double Altitude;
            public UInt16 StationID;
            public Byte RtkID;

            public Byte[] GetBytes()
            {
                // A 39-byte record whose byte 1 is 37, the count after it. Bytes 2–3 are zero,
                // 4–11 hold the name, 12–19 latitude, 20–27 longitude, 28–35 altitude, 36–37 the
                // station ID and 38 the RTK ID.
                Byte[] buffer = new Byte[39];
                buffer[0] = 3;
                buffer[1] = 37;
                buffer[2] = 0;
                buffer[3] = 0;

                // BitConverter emits host byte order, so reversing it gives big-endian output on a
                // little-endian host. The UInt16 station ID is treated the same way, so 258
                // (0x0102) is written as 01 02.
                Byte[] d = BitConverter.GetBytes(this.Latitude);
                Array.Reverse(d);
                Array.Copy(d, 0, buffer, 12, 8);

                d = BitConverter.GetBytes(this.Longitude);
                Array.Reverse(d);
                Array.Copy(d, 0, buffer, 20, 8);

                d = BitConverter.GetBytes(this.Altitude);
                Array.Reverse(d);
                Array.Copy(d, 0, buffer, 28, 8);

                d = BitConverter.GetBytes(this.StationID);
                Array.Reverse(d);
                Array.Copy(d, 0, buffer, 36, 2);

                // Each char is cast to a byte, which keeps only its low 8 bits; the '\0' padding
                // becomes zero bytes.
                for (int i = 0; i < 8; i++) buffer[i + 4] = (Byte)(this.Name[i]);
                buffer[38] = this.RtkID;
                return buffer;
            }
        }

        public class Command : ITrimbleSerialize
        {
            /// <summary>
            /// Frequency is not set and keeps MS_OFF, its zero value.
            /// </summary>
            public Command()
            {
                ID = CommandTypes.ALLMSG;
                port = 1;
            }

            public CommandTypes ID;
            public CommandFrequency Frequency;
            /// <summary>
            /// 1-based; GetBytes sends port - 1.
            /// </summary>
            public Byte port;

            public virtual Byte[] GetBytes()
            {
                // A 10-byte record with length byte 8, holding the message type, zero-based port,
                // frequency code and a zero. Bytes 6–9 stay zero here, and the subclasses write
                // their flag into byte 6.
                Byte[] _cmd = new Byte[10];
                _cmd[0] = 7;
                _cmd[1] = 8;
                _cmd[2] = (Byte)ID;
                _cmd[3] = (Byte)(port - 1);
                _cmd[4] = (Byte)Frequency;
                _cmd[5] = 0;
                return _cmd;
            }
        }

        public class CommandRtcm :
            Command
        {
            /// <summary>
            /// These members share bits: RTCM_3 is 0x21 and RTCM3_2 is 0x31, and both contain 0x01,
            /// the value of RTK. A bit test for RTK would therefore match all three, while GetBytes
            /// compares with == instead.
            /// </summary>
            public enum RTCM_FLAG : byte
            {
                RTK = 0x01,
                DGPS = 0x02,
                Type_9_Groups_of_3 = 0x04,
                RTCM2_3 = 0x08,
                RTCM_3 = 0x20 + 0x01,
                RTCM3_2 = 0x20 + 0x10 + 0x01,
            }

            /// <summary>
            /// 修正信号发射标志
            /// </summary>
            public RTCM_FLAG Flag;

            public override Byte[] GetBytes()
            {
                Byte[] s = base.GetBytes();
                s[6] = (Byte)Flag;

                // Only RTCM3_2 lengthens the record. Four bytes are added after the 10-byte base,
                // and byte 1 becomes 12 to count the 12 bytes after it, for 14 bytes in total.
                // Every other flag returns the 10-byte record.
                if (Flag == RTCM_FLAG.RTCM3_2)
                {
                    List<Byte> li = new List<byte>();
                    li.AddRange(s);
                    li.Add(0xFF);
                    li.Add(0xFF);
                    li.Add(0x26);
                    li.Add(0);
                    s = li.ToArray();
                    s[1] = 12;

                    return s;
                }
                else
                {
                    return s;
                }
            }
        }

        public class CommandCmr :
            Command
        {
            public enum CMR_FLAG : byte
            {
                Standard = 0,             //标准API模式
                HighSpeed = 1,            //高性能数据包
                Compatiable4000 = 2,      //与系统4000兼容数据包
                sCMRx = 3                 //支持sCMRx数据，可与标准CMRP兼容
            }

            /// <summary>
            /// 设置CMR的扩展数据包类型
            /// </summary>
            public CMR_FLAG Flag;

            public override Byte[] GetBytes()
            {
                // Any byte above sCMRx cast into the enum gives an empty array instead of a
                // record, so CreateApplicationFile adds nothing for this command.
                if (Flag <= CMR_FLAG.sCMRx)
                {
                    Byte[] s = base.GetBytes();
                    s[6] = (Byte)Flag;
                    return s;
                }
                else
                {
                    return new Byte[0];
                }
            }
        }

        public class CommandGSOF :
            Command
        {
            public enum GSOF_FLAG : byte
            {
                POSITIONING_TIME = 0x01,
                BLH = 0x02,
                ECEF = 0x03,
                LOCAL_DATUM_BLH = 0x04,
                LOCAL_ZONE_POSITION = 0x05,
                ECEF_DELTA = 0x06,
                TANGENT_PLANE_DELTA = 0x07,
                VELOCITY = 0x08,
                PDOP = 0x09,
                CLOCK = 0x0A,
                VCV = 0x0B,
                SIGMA = 0x0C,
                SV_BRIEF_INFO = 0x21,
                SV_DETAILED_INFO = 0x22,
                RECEIVER_SERIAL_NUMBER = 0x0F,
                CURRENT_TIME = 0x10,
                ATTITUDE_INFO = 0x1B,
                BASEINFO = 0x23,
                SV_MUTIPLE_INFO = 0x30,
            }

            public GSOF_FLAG Flag;

            public override Byte[] GetBytes()
            {
                // For a defined member, ToString gives its name, which differs from its number
                // text. An undefined value such as (GSOF_FLAG)0x40 prints as "64" both ways, so
                // the comparison rejects it and an empty array is returned.
                if (((Byte)Flag).ToString() != Flag.ToString())
                {
                    Byte[] s = base.GetBytes();
                    s[6] = (Byte)Flag;
                    return s;
                }
                else
                {
                    return new Byte[0];
                }
            }
        }


        public class CommandSatelite : ITrimbleSerialize
        {
            public enum SVSTATES_FLAG : byte
            {
                HeedHealth = 0,
                Disable = 1,
                Enable = 2,
            }

            /// <summary>
            /// A single state that the subclasses copy into every satellite slot.
            /// </summary>
            public SVSTATES_FLAG SVFlag = SVSTATES_FLAG.HeedHealth;

            /// <summary>
            /// This base version returns null; CommandGPS, CommandGLONASS and CommandBD override it
            /// to build real records.
            /// </summary>
            public virtual Byte[] GetBytes()
            {
                return null;
            }
        }

        public class CommandGPS :
            CommandSatelite
        {
            public override Byte[] GetBytes()
            {
                // A 34-byte record: the leading byte 0x06, then byte 1 = 32 slots, then SVFlag
                // written into all 32 slots, so every GPS slot gets the same state.
                Byte[] s = new Byte[2 + 32];
                s[0] = 0x06;
                s[1] = 32;
                for (Int32 i = 2; i < 34; i++)
                {
                    s[i] = (Byte)SVFlag;
                }
                return s;
            }
        }
        public class CommandGLONASS :
            CommandSatelite
        {
            public override Byte[] GetBytes()
            {
                // The same pattern with 24 slots: the leading byte 0x37, a count of 24, then
                // SVFlag in each slot.
                Byte[] s = new Byte[2 + 24];
                s[0] = 0x37;
                s[1] = 24;
                for (Int32 i = 2; i < 26; i++)
                {
                    s[i] = (Byte)SVFlag;
                }
                return s;
            }

        }
        public class CommandBD :
           CommandSatelite
        {
            public override Byte[] GetBytes()
            {
                // The same pattern with 30 slots: the leading byte 0x50, a count of 30, then
                // SVFlag in each slot.
                Byte[] s = new Byte[2 + 30];
                s[0] = 0x50;
                s[1] = 30;
                for (Int32 i = 2; i < 32; i++)
                {
                    s[i] = (Byte)SVFlag;
                }
                return s;
            }

        }

        public partial class CommandSBAS :
            ITrimbleSerialize
        {
            public enum SBASMODE_FLAG : byte
            {
                OFF = 00,
                TRACK_NOUSE = 0x02,
                TRACK_USE = 0x03,
            }

            public SBASMODE_FLAG SVFlag;

            /// <summary>
            /// Replaces the zero default, OFF, with TRACK_USE.
            /// </summary>
            public CommandSBAS()
            {
                SVFlag = SBASMODE_FLAG.TRACK_USE;
            }
        }

        /// <summary>
        /// 测量工作模式设置命令
        /// </summary>
        public partial class SurveyMode :
            ITrimbleSerialize
        {
            public enum SurveyModeType : byte
            {
                Rover = 0x00,   //流动站工作模式（默认值）
                Base = 0x01,    //基站工作模式
                MovingBase = 0x02,   //运动基站工作模式
                Heading = 0x03,   //航向工作模式，用于RTK或DGPS修正信号工作模式
            }

            public SurveyModeType SMT;

            /// <summary>
            /// Rover is also the enum's zero value, so this assignment matches what an unset field
            /// would hold.
            /// </summary>
            public SurveyMode()
            {
                this.SMT = SurveyModeType.Rover;
            }
        }

        /// <summary>
        /// 卫星跟踪设置命令
        /// <para>当主机接收机重启后，无论采用何种跟踪方式，L1信号都会启用。</para>
        /// </summary>
        public partial class Tracking :
            ITrimbleSerialize
        {
            public enum GpsL2CSMode : int
            {
                None = 0,
                CL = 1,
                CMandCL = 2,
            }

            public enum GpsL5Mode : int
            {
                None = 0,
                I = 1,
                IandQ = 2,
            }

            public enum GlonassL2CAMode : int
            {
                None = 0,
                CAorP = 1,
                CAandP = 2,
            }

            public bool GpsL2_CT;
            public GpsL2CSMode Gps_L2_CS_Mode;
            public GpsL5Mode Gps_L5_Mode;
            public GlonassL2CAMode GlonassL2P_Mode;
            public bool GlonassL1_CA;
            public bool GlonassL1_P;
            public bool GlonassL2_CAM;
            public bool BD_B1;
            public bool BD_B2;

            /// <summary>
            /// By default every bool band is enabled, and each mode enum takes its value-2 member,
            /// the one that names two signals.
            /// </summary>
            public Tracking()
            {
                this.GpsL2_CT = true;
                this.Gps_L2_CS_Mode = GpsL2CSMode.CMandCL;
                this.Gps_L5_Mode = GpsL5Mode.IandQ;
                this.GlonassL2P_Mode = GlonassL2CAMode.CAandP;

                this.GlonassL1_CA = true;
                this.GlonassL1_P = true;
                this.GlonassL2_CAM = true;
                this.BD_B1 = true;
                this.BD_B2 = true;
            }
        }



        #region CreateTrimbleCommand

        /// <summary>
        /// The frame is: byte 2, a zero byte, msg_id, payload length, payload, checksum, byte 3.
        /// The checksum sums everything after the opening byte, modulo 256; for example, msg_id
        /// 0x64 with payload {1, 2} sums 0+100+2+1+2 = 105. The length is stored in one byte, so
        /// lengths over 255 wrap, and a null payload gives length 0 and no data.
        /// </summary>
        public static Byte[] CreateTrimbleCommand(Byte msg_id, Byte[] data)
        {
            List<Byte> ret = new List<Byte>();
            ret.Add(2);
            ret.Add(0);
            ret.Add(msg_id);
            ret.Add((Byte)(data == null ? 0 : data.Length));
            if (data != null) ret.AddRange(data);

            UInt32 checksum = 0;
            for (int i = 1; i < ret.Count; i++)
            {
                checksum += ret[i];
            }
            checksum = checksum % 256;
            ret.Add((Byte)checksum);
            ret.Add(3);
            return ret.ToArray();
        }

        #endregion

        #region ApplicationFile
        /// <summary>
        /// Application Fidle Record(AF（0x60）, 2)
        /// </summary>
        /// <param name="TsoList"></param>
        /// <returns></returns>
        public static Byte[] CreateApplicationFile(List<ITrimbleSerialize> TsoList)
        {
            // Records are appended in list order with no separator; each record's own length byte
            // marks where it ends.
            List<Byte> boList = new List<byte>();
            foreach (ITrimbleSerialize tso in TsoList)
            {
                boList.AddRange(tso.GetBytes());
            }
            return boList.ToArray();
        }

        /// <summary>
        /// Get ApplicationFile Page Count That Needed For Fill ApplicationFile
        /// </summary>
        /// <param name="Afile"></param>
        /// <returns></returns>
        public static Byte GetApplicationFilePageCount(Byte[] Afile)
        {
            // Files under 245 bytes take one page. Otherwise the page count is the length plus the
            // four first-page header bytes, divided by 245, rounded up by adding 0.999999: 487
            // bytes give 3, while 486 gives exactly 2.
            // The result is cast to a byte, so more than 255 pages wrap.
            return Afile.Length < 245 ? (Byte)1 : (Byte)((Double)(Afile.Length + 4) / 245 + 0.999999);
        }

        /// <summary>
        /// Get Paged Bytes that need For AppFile Software Download
        /// </summary>
        /// <param name="Afile">AppFile Data Include Header And Checksum Bytes</param>
        /// <param name="nPage">Page Serial Number</param>
        /// <returns></returns>
        public static Byte[] GetApplicationFilePagedBytes(Byte[] Afile, Byte nPage)
        {
            // Each page starts with its length byte, page index and page count. Page 0 then adds a
            // 4-byte header (3, 0, 1, 0) and 241 file bytes, so every page before the last carries
            // 245 payload bytes. Page n ≥ 1 reads the file from offset n*245 − 4.
            Byte[] bs = null;
            if (Afile.Length >= 245)
            {
                Byte pCount = GetApplicationFilePageCount(Afile);
                // The last page is tested before page 0. Files of 245 bytes or more always need at
                // least 2 pages, so page 0 is never the last one. For a 300-byte file, page 1 gets
                // Tlength = 300 + 7 − 245 = 62 and copies the remaining 59 bytes from offset 241.
                if (nPage == pCount - 1)
                {
                    //写最后一个包
                    Byte Tlength = (Byte)(Afile.Length + 7 - nPage * 245);
                    bs = new Byte[Tlength];
                    bs[0] = Tlength;
                    bs[1] = nPage;
                    bs[2] = pCount;
                    Array.Copy(Afile, nPage * 245 - 4, bs, 3, Tlength - 3);
                }
                else if (nPage == 0)
                {
                    //写第一个包
                    bs = new Byte[248];
                    // 0xF8 is 248, the full page length.
                    bs[0] = 0xF8;
                    bs[1] = nPage;
                    bs[2] = pCount;
                    bs[3] = 3;
                    bs[4] = 0;
                    bs[5] = 0x01;
                    bs[6] = 0x00;
                    Array.Copy(Afile, 0, bs, 7, 241);
                }
                else
                {
                    //写中间的数据包
                    bs = new Byte[248];
                    bs[0] = 0xF8;
                    bs[1] = nPage;
                    bs[2] = pCount;
                    // Copies 245 bytes from n*245 − 4; for n = 1 that is offset 241, right after
                    // page 0's share.
                    Array.Copy(Afile, nPage * 245 - 4, bs, 3, 245);
                }
            }
            else
            {
                //Only Single Packet
                bs = new Byte[Afile.Length + 7];
                // Files under 245 bytes leave the length, index and count bytes at 0, then carry
                // the same 4-byte header as page 0 of a larger file, followed by the whole file.
                bs[0] = 0;
                bs[1] = 0;
                bs[2] = 0;
                bs[3] = 3;
                bs[4] = 0;
                bs[5] = 0x01;//software datagram loaded
                bs[6] = 0;
                Array.Copy(Afile, 0, bs, 7, Afile.Length);
            }

            return bs;
        }

        /// <summary>
        /// Get AppFile Download Command Bytes
        /// </summary>
        /// <param name="Afile">Software Byte Array, Include Header And Checksum</param>
        /// <returns>返回装载APP文件的命令集合</returns>
        public static Byte[] GetAppFileCommand(Byte[] Afile)
        {
            // Each page becomes its own framed 0x64 packet, and the packets are joined in page
            // order, so the result can be sent as one stream.
            Byte maxpage = GetApplicationFilePageCount(Afile);

            List<Byte> bs = new List<byte>();
            for (Byte i = 0; i < maxpage; i++)
            {
                Byte[] bsnt = GetApplicationFilePagedBytes(Afile, i);
                bs.AddRange(Trimble.CreateTrimbleCommand(0x64, bsnt));
            }
            return bs.ToArray();
        }
        #endregion
    }

}
