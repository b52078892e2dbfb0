/*
 * Wraps a native ZCore library with P/Invoke declarations for licence registration and expiry
 * checks, device-ID reading, model detection, and power switching of GPRS, Bluetooth, Wi-Fi and
 * GPS. A lazily created shared instance calls the native Initialize when it is constructed. The
 * first read of QSeriesType or Hpctype runs CheckStatus. CheckStatus asks the native CheckType for
 * a short byte tag, retrying up to three times, and matches the tag by prefix against known model
 * tags. It caches a QType value and a matching HpcType object, so later reads return the same
 * pair. ID fetches and caches the device ID string, and GetOemInfo reads the system OEM string
 * only when running on Windows CE.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// D720台式机解锁功能
    /// </summary>
    public class ZCore
    {
        #region 静态函数
        /// <summary>
        /// Native setup entry point; the constructor calls it and ignores its int result.
        /// </summary>
        [DllImport("ZCore.dll")]
        public static extern int Initialize();

        /// <summary>
        /// Year, month and day are passed by reference, so the native side can read the caller's
        /// values and write new ones back into them.
        /// </summary>
        [DllImport("ZCore.dll")]
        public static extern int CheckRegisterStatus(ref int year, ref int month, ref int day);

        /// <summary>
        /// Fills the caller's byte buffer with a device ID string of at most maxstrlen bytes; ID
        /// passes a 256-byte buffer and decodes it as ASCII.
        /// </summary>
        [DllImport("ZCore.dll")]
        public static extern int GetDisplayDeviceIdString(byte[] pstring, int maxstrlen);

        /// <summary>
        /// Takes the registration data as a raw byte array; no encoding or length is passed, so the
        /// native side works out the length from the buffer contents.
        /// </summary>
        [DllImport("ZCore.dll")]
        public static extern int Register(byte[] pstring);

        /// <summary>
        /// Takes the date by value, unlike CheckRegisterStatus, so nothing is written back.
        /// </summary>
        [DllImport("ZCore.dll")]
        public static extern int IsExpired(int year, int month, int day);

        /// <summary>
        /// 获得类型
        /// </summary>
        [DllImport("ZCore.dll", EntryPoint = "CheckType")]
        public static extern int CheckQType(byte[] p10);

        /// <summary>
        /// Writes its result through a single byte passed by reference.
        /// </summary>
        [DllImport("ZCore.dll")]
        public static extern int GetLibraryGrade(ref byte p10);

        /// <summary>
        /// The power functions come in open, close and get-state triples per radio; the open and
        /// close calls return nothing, so success can only be seen through the matching get-state
        /// call.
        /// </summary>
        [DllImport("ZCore.dll")]
        public static extern void OpenGprs();

        [DllImport("ZCore.dll")]
        public static extern void CloseGprs();

        [DllImport("ZCore.dll")]
        public static extern bool GetGPRSPowerState();

        [DllImport("ZCore.dll")]
        public static extern void OpenBT();

        [DllImport("ZCore.dll")]
        public static extern void CloseBT();

        [DllImport("ZCore.dll")]
        public static extern bool GetBTPowerState();

        [DllImport("ZCore.dll")]
        public static extern void OpenWifi();

        [DllImport("ZCore.dll")]
        /// <summary>
        /// 使WiFi终端关闭 
        /// </summary>
        public static extern void CloseWifi();

        /// <summary>
        /// The attribute sits above the comments, but it still applies to this declaration.
        /// </summary>
        [DllImport("ZCore.dll")]
        //获取 wifi 电源状态
        //返回true为开启,返回false为关闭
        public static extern bool GetWifiPowerState();

        [DllImport("ZCore.dll")]
        public static extern void OpenGPS();

        [DllImport("ZCore.dll")]
        public static extern void CloseGPS();

        [DllImport("ZCore.dll")]
        public static extern bool GetGPSPowerState();

        /// <summary>
        /// Binds to the Unicode entry point in coredll.dll, the Windows CE core library, so the
        /// StringBuilder is marshalled as a wide-character buffer that the callee can write into.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SystemParametersInfoW", CharSet = CharSet.Unicode)]
        private static extern int SystemParametersInfo(uint uiAction, uint uiParam, StringBuilder lpvParam, uint fWinIni);
        #endregion

        #region 静态变量
        /// <summary>
        /// Holds the shared instance; it stays null until Instance is first read.
        /// </summary>
        private static ZCore m_Instance = null;
        /// <summary>
        /// Set once CheckStatus has finished, after which CheckStatus returns at once and the
        /// cached type is never detected again.
        /// </summary>
        private bool b_Register = false;
        /// <summary>
        /// Starts as Init, which is the value CheckStatus tests to decide whether detection still
        /// has to run.
        /// </summary>
        private QType m_SQtype = QType.Init;
        /// <summary>
        /// Empty until ID first succeeds; an empty native result keeps it empty, so the native call
        /// is repeated on the next read.
        /// </summary>
        private string m_id = "";
        /// <summary>
        /// Defaults to General, so code that reads the field before detection still sees a usable
        /// object.
        /// </summary>
        private HpcType hpctype = new General();
        #endregion

        #region 枚举
        /// <summary>
        /// 平板机解锁类型
        /// </summary>
        public enum QType
        {
            /// <summary>
            /// 初始化
            /// </summary>
            Init,
            /// <summary>
            /// 未知类型
            /// </summary>
            Unknow,
            /// <summary>
            /// QSeries
            /// </summary>
            QSeries,
            /// <summary>
            /// Qseries，1A
            /// </summary>
            Q1A,
            /// <summary>
            /// Qseries，5B
            /// </summary>
            Q5B,
            /// <summary>
            /// Qseries，1B
            /// </summary>
            Q1B,
            /// <summary>
            /// Qseries，M1
            /// </summary>
            QM1,
            /// <summary>
            /// Qseries，M3
            /// </summary>
            QM3,
            /// <summary>
            /// Qseries，M3P
            /// </summary>
            QM3P,
            /// <summary>
            ///  Qseries，IH10
            /// </summary>
            IH10,
            /// <summary>
            /// Qseries，Q6
            /// </summary>
            Q6,
            /// <summary>
            /// Qseries，Q8
            /// </summary>
            Q8,
            /// <summary>
            /// Qseries，A8
            /// </summary>
            A8,
            /// <summary>
            /// Qseries，Q9H
            /// </summary>
            Q9H,
            /// <summary>
            /// Qseries，Q8H
            /// </summary>
            Q8H,
            /// <summary>
            /// Qseries，Q6H
            /// </summary>
            Q6H,
            /// <summary>
            /// Qseries，Q5H
            /// </summary>
            Q5H,
            /// <summary>
            ///  Qseries，Q1H
            /// </summary>
            Q1H,
            /// <summary>
            /// Qseries，M1H
            /// </summary>
            QM1H,
            /// <summary>
            /// Qseries，M3H
            /// </summary>
            QM3H,
            /// <summary>
            /// Qseries，MPH
            /// </summary>
            QMPH,
            /// <summary>
            /// 1
            /// </summary>
            QminiM1,
            /// <summary>
            /// 3
            /// </summary>
            QminiM3,
            /// <summary>
            /// 伴侣
            /// </summary>
            QminiMR,
            /// <summary>
            /// 轻量
            /// </summary>
            QminiML,
            QminiMT,
            QminiMD,
            /// <summary>
            /// 抛光
            /// </summary>
            QminiMP,
            /// <summary>
            /// 1E
            /// </summary>
            QminiM1E,
            /// <summary>
            /// 3E
            /// </summary>
            QminiM3E,
            /// <summary>
            /// 坡路
            /// </summary>
            QminiMTE,
            /// <summary>
            /// 抛光E
            /// </summary>
            QminiMPE,
            /// <summary>
            /// 公共版：工规QMINIMM1工业版本license、工规QMINIMM3工业版本license
            /// </summary>
            QminiMGG1,
            QminiMGG3,
            /// <summary>
            /// 工规QMINIMRC工业版本license
            /// </summary>
            QminiMGGR,
            /// <summary>
            /// 工规QMINIMLC工业版本license
            /// </summary>
            QminiMGGL,
            QminiMTGG,
            QminiMGGD,
            /// <summary>
            /// 工控一体机：QCOOL3一体台式机I3版license
            /// </summary>
            QCoolI3,
            QCoolI5,
            QCoolI7,
            /// <summary>
            /// 平板计算机：QPADX3平板计算机I3版license
            /// </summary>
            QpadX3,
            QpadXR,
            QpadXT,
            QStar5,
            QStar6,
            QStar8,
            iHand18B,
            QminiM3B,
            QminiM3G,
            QminiM3T,
            /// <summary>
            /// 伴侣(工业)
            /// </summary>
            QminiMRB,
            /// <summary>
            /// QMINIMTB
            /// </summary>
            QminiMTB
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// Qseries工具类
        /// </summary>
        public ZCore()
        {
            // Each construction runs the native initialization; going through Instance means it
            // happens once for the shared object.
            Initialize();
        }
        #endregion

        #region 静态方法
        /// <summary>
        /// 单例
        /// </summary>
        public static ZCore Instance
        {
            get
            {
                // Creates the object on first access and returns the same reference on every later
                // access.
                if (m_Instance == null)
                {
                    m_Instance = new ZCore();
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// 获取当前主机型号
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetOemInfo()
        {
            ///CE
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                // The buffer has room for 50 characters, and its capacity is also passed as the
                // size argument, so the system writes no more than that.
                StringBuilder sb = new StringBuilder(50);
                // Passes the action code, the buffer size and the buffer, with 0 as the last flag
                // argument; the int result is not checked.
                SystemParametersInfo(0x00000102, (uint)sb.Capacity, sb, 0);
                return sb.ToString();
            }
            // On any platform other than Windows CE the OEM string is empty, so the OEM name
            // checks in CheckStatus find nothing.
            return "";
        }
        #endregion

        #region 属性
        /// <summary>
        /// 系列解锁
        /// </summary>
        public QType QSeriesType
        {
            get
            {
                // Detection runs on the first read only; after that this returns the cached value.
                CheckStatus();
                return m_SQtype;
            }
        }

        public string ID
        {
            get
            {
                // Reads the native ID only while the cache is empty.
                if (m_id.Length == 0)
                {
                    // A fresh 256-byte buffer starts zeroed, so any bytes the native call leaves
                    // unwritten stay NUL.
                    byte[] str = new byte[256];
                    GetDisplayDeviceIdString(str, str.Length);
                    // Decodes all 256 bytes and then strips the trailing NULs, so "ABC" followed
                    // by 253 zero bytes becomes "ABC".
                    m_id = Encoding.ASCII.GetString(str, 0, str.Length).TrimEnd('\0');
                }
                return m_id;
            }
        }

        public HpcType Hpctype
        {
            // Runs the same one-time detection as QSeriesType, so the type and the HpcType object
            // always come from the same pass.
            get { CheckStatus(); return hpctype; }
        }
        #endregion

        #region 辅助函数
        /// <summary>
        /// 比较类型标识
        /// </summary>
        private static bool IsType(byte[] hpcType, string name)
        {
            // Compares only the first name.Length bytes, so this is a prefix test: a tag starting
            // "Q8H" also passes for "Q8". The chain in CheckStatus therefore tests longer tags
            // before their shorter prefixes, for example Q8H before Q8, A8C before A8, and QM3H,
            // QM3P and QM3B before QM3. The caller's 10-byte buffer is longer than any name used,
            // so indexing stays in range.
            for (int i = 0; i < name.Length; i++)
            {
                // Each byte is compared with the character's UTF-16 code, which matches the ASCII
                // tag bytes for the plain letters and digits used here.
                if (hpcType[i] != name[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 检测类型
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckStatus()
        {
            // Once a pass has completed, every later call costs only this test.
            if (b_Register)
                return;

            // m_SQtype changes only inside this block, so on the first call it is still Init and
            // detection runs.
            if (m_SQtype == QType.Init)
            {
                // Upper-cases the OEM string so the name checks below match regardless of case.
                string oem = GetOemInfo().ToUpper();
                if (oem.IndexOf("OEM_NAME_1") != -1
                    || oem.IndexOf("OEM_NAME_2") != -1
                    || oem.IndexOf("OEM_NAME_3") != -1
                    || oem.IndexOf("OEM_NAME_4") != -1
                    || oem.IndexOf("OEM_NAME_5") != -1
                    || oem.IndexOf("OEM_NAME_6") != -1)
                {
                    // This marks the device as unknown with the General implementation.
                    m_SQtype = QType.Unknow;
                    hpctype = new General();
                }

                byte[] hpcType;
                // Allows at most three native calls. A result of 0 means another try is needed:
                // three zero results stop after the third call, and a nonzero first result stops
                // after one.
                int retry = 3;
                int result = 0;
                do
                {
                    // Uses a fresh zeroed 10-byte buffer for each attempt, so bytes from a failed
                    // call do not carry over into the next one.
                    hpcType = new byte[10];
                    result = CheckQType(hpcType);
                    retry--;
                } while (result == 0 && retry > 0);

                if (result == 0)
                {
                    // After three failed calls the device is marked unknown and given General.
                    m_SQtype = QType.Unknow;
                    hpctype = new General();
                }

                // A first byte of 255, or the tag "Q5" followed by a third byte of 0 or 255, means
                // the generic QSeries. For example, bytes 'Q','5',0 land here, while 'Q','5','H'
                // fall through to the Q5H branch below.
                if (hpcType[0] == 255 || (IsType(hpcType, "Q5") && (hpcType[2] == 0 || hpcType[2] == 255)))
                {
                    m_SQtype = QType.QSeries;
                    hpctype = new Qseries();
                }
                else if (IsType(hpcType, "Q9H"))
                {
                    // The Q9H tag reuses the Q6H implementation object.
                    m_SQtype = QType.Q9H;
                    hpctype = new Q6H();
                }
                else if (IsType(hpcType, "Q8H"))
                {
                    m_SQtype = QType.Q8H;
                    hpctype = new Q8H();
                }
                else if (IsType(hpcType, "Q6H"))
                {
                    m_SQtype = QType.Q6H;
                    hpctype = new Q6H();
                }
                else if (IsType(hpcType, "Q5H"))
                {
                    m_SQtype = QType.Q5H;
                    hpctype = new Q5H();
                }
                else if (IsType(hpcType, "Q1H"))
                {
                    m_SQtype = QType.Q1H;
                    hpctype = new Q1H();
                }
                else if (IsType(hpcType, "QM1H"))
                {
                    // The four-letter tags starting "QM" are tested before "QM1" and "QM3" further
                    // down, because those shorter prefixes would also match them.
                    m_SQtype = QType.QM1H;
                    hpctype = new Qmini1H();
                }
                else if (IsType(hpcType, "QM3H"))
                {
                    m_SQtype = QType.QM3H;
                    hpctype = new Qmini3H();
                }
                else if (IsType(hpcType, "QMPH"))
                {
                    m_SQtype = QType.QMPH;
                    hpctype = new QminiHP();
                }
                else if (IsType(hpcType, "QM3P"))
                {
                    m_SQtype = QType.QM3P;
                    hpctype = new Qmini3P();
                }
                else if (IsType(hpcType, "QM3B"))
                {
                    m_SQtype = QType.QminiM3B;
                    hpctype = new QminiM3B();
                }
                else if (IsType(hpcType, "QM3G"))
                {
                    m_SQtype = QType.QminiM3G;
                    hpctype = new QminiM3G();
                }
                else if (IsType(hpcType, "QM3T"))
                {
                    m_SQtype = QType.QminiM3T;
                    hpctype = new QminiM3T();
                }
                else if (IsType(hpcType, "QMRB"))
                {
                    m_SQtype = QType.QminiMRB;
                    hpctype = new QminiMRB();
                }
                else if (IsType(hpcType, "QMTB"))
                {
                    m_SQtype = QType.QminiMTB;
                    hpctype = new QminiMTB();
                }
                else if (IsType(hpcType, "IH10"))
                {
                    m_SQtype = QType.IH10;
                    hpctype = new IHandl10();
                }
                else if (IsType(hpcType, "QM1E"))
                {
                    m_SQtype = QType.QminiM1E;
                    hpctype = new QminiM1E();
                }
                else if (IsType(hpcType, "QM3E"))
                {
                    m_SQtype = QType.QminiM3E;
                    hpctype = new QminiM3E();
                }
                else if (IsType(hpcType, "QMTE"))
                {
                    m_SQtype = QType.QminiMTE;
                    // QMTE and QMPE share one implementation class but keep separate QType values.
                    hpctype = new QminiMEOther();
                }
                else if (IsType(hpcType, "QMPE"))
                {
                    m_SQtype = QType.QminiMPE;
                    hpctype = new QminiMEOther();
                }
                else if (IsType(hpcType, "Q1A"))
                {
                    // The three-character Q1A, Q1B and Q5B tags come after all the longer "Q…"
                    // tags, and Q6 and Q8 come after Q6H and Q8H, so the prefix test picks the
                    // most specific tag.
                    m_SQtype = QType.Q1A;
                    hpctype = new Q1A();
                }
                else if (IsType(hpcType, "Q1B"))
                {
                    m_SQtype = QType.Q1B;
                    hpctype = new Q1B();
                }
                else if (IsType(hpcType, "Q5B"))
                {
                    m_SQtype = QType.Q5B;
                    hpctype = new Q5B();
                }
                else if (IsType(hpcType, "QM1"))
                {
                    m_SQtype = QType.QM1;
                    hpctype = new Qmini1();
                }
                else if (IsType(hpcType, "QM3"))
                {
                    m_SQtype = QType.QM3;
                    hpctype = new Qmini3();
                }
                else if (IsType(hpcType, "Q6"))
                {
                    m_SQtype = QType.Q6;
                    hpctype = new Q6();
                }
                else if (IsType(hpcType, "Q8"))
                {
                    m_SQtype = QType.Q8;
                    hpctype = new Q8();
                }
                else if (IsType(hpcType, "A8C"))
                {
                    // A8C must be tested before A8, since any tag starting "A8C" also starts with
                    // "A8".
                    m_SQtype = QType.iHand18B;
                    hpctype = new Ihanl18B();
                }
                else if (IsType(hpcType, "A8"))
                {
                    m_SQtype = QType.A8;
                    hpctype = new Ihanl18();
                }
                else if (IsType(hpcType, "QMM1"))
                {
                    m_SQtype = QType.QminiM1;
                    hpctype = new QminiM1();
                }
                else if (IsType(hpcType, "QMM3"))
                {
                    m_SQtype = QType.QminiM3;
                    hpctype = new QminiM3();
                }
                else if (IsType(hpcType, "QMMR"))
                {
                    // The QMMR, QMML, QMMD, QMMT and QMMP tags all map to the same QminiMOther
                    // implementation but keep distinct QType values.
                    m_SQtype = QType.QminiMR;
                    hpctype = new QminiMOther();
                }
                else if (IsType(hpcType, "QMML"))
                {
                    m_SQtype = QType.QminiML;
                    hpctype = new QminiMOther();
                }
                else if (IsType(hpcType, "QMMD"))
                {
                    m_SQtype = QType.QminiMD;
                    hpctype = new QminiMOther();
                }
                else if (IsType(hpcType, "QMMT"))
                {
                    m_SQtype = QType.QminiMT;
                    hpctype = new QminiMOther();
                }
                else if (IsType(hpcType, "QMMP"))
                {
                    m_SQtype = QType.QminiMP;
                    hpctype = new QminiMOther();
                }
                else if (IsType(hpcType, "QGM1"))
                {
                    // The QGM1 tag reuses the QminiM1 implementation, while the other QGM tags use
                    // QminiMOther.
                    m_SQtype = QType.QminiMGG1;
                    hpctype = new QminiM1();
                }
                else if (IsType(hpcType, "QGM3"))
                {
                    m_SQtype = QType.QminiMGG3;
                    hpctype = new QminiMOther();
                }
                else if (IsType(hpcType, "QGMR"))
                {
                    m_SQtype = QType.QminiMGGR;
                    hpctype = new QminiMOther();
                }
                else if (IsType(hpcType, "QGML"))
                {
                    m_SQtype = QType.QminiMGGL;
                    hpctype = new QminiMOther();
                }
                else if (IsType(hpcType, "QGMD"))
                {
                    m_SQtype = QType.QminiMGGD;
                    hpctype = new QminiMOther();
                }
                else if (IsType(hpcType, "QCI3"))
                {
                    // The three QCI tags share the Qcool implementation and differ only in their
                    // QType.
                    m_SQtype = QType.QCoolI3;
                    hpctype = new Qcool();
                }
                else if (IsType(hpcType, "QCI5"))
                {
                    m_SQtype = QType.QCoolI5;
                    hpctype = new Qcool();
                }
                else if (IsType(hpcType, "QCI7"))
                {
                    m_SQtype = QType.QCoolI7;
                    hpctype = new Qcool();
                }
                else if (IsType(hpcType, "QPD3"))
                {
                    // The QPD tags get the General implementation, the same one used for unknown
                    // devices.
                    m_SQtype = QType.QpadX3;
                    hpctype = new General();
                }
                else if (IsType(hpcType, "QPDR"))
                {
                    m_SQtype = QType.QpadXR;
                    hpctype = new General();
                }
                else if (IsType(hpcType, "QPDT"))
                {
                    m_SQtype = QType.QpadXT;
                    hpctype = new General();
                }
                else if (IsType(hpcType, "QS5"))
                {
                    // The QS tags are three characters long, so a tag such as "QS5" followed by
                    // further bytes still matches here.
                    m_SQtype = QType.QStar5;
                    hpctype = new QStar5();
                }
                else if (IsType(hpcType, "QS6"))
                {
                    m_SQtype = QType.QStar6;
                    hpctype = new QStar6();
                }
                else if (IsType(hpcType, "QS8"))
                {
                    m_SQtype = QType.QStar8;
                    hpctype = new QStar8();
                }
                else
                {
                    // Any tag not matched above becomes Unknow with General.
                    m_SQtype = QType.Unknow;
                    hpctype = new General();
                }
            }

            // Set after the whole pass, so a later call returns at once even when the device ended
            // up as Unknow.
            b_Register = true;
        }
        #endregion
    }
}
