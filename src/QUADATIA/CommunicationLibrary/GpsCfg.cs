/*
 * Maps receiver hardware to parsing code for the communication library. The static CommLib mode
 * picks which board models are offered. QUADATIA_Type_String gives their display names, and
 * Quadatia_Types gives the matching enum values at the same indices. ToOemType turns a chosen name
 * into a board vendor, first by its position in those lists and then by fixed model groups.
 * GetProtocol builds that vendor's ProtocolGps around an ICommunication link, and GetOemType maps
 * a protocol object back to its vendor.
 */
using System;
 

using System.Globalization;
using System.Windows.Forms;
 



using  QUADATIA.CommunicationLibrary.Properties;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// All members are static and shared across the process; CommLib is the only state that changes
    /// which lists and names come back.
    /// </summary>
    public static class GpsCfg
    {
        //解析库模式
        public enum CommLibMode
        {
            /// <summary>
            /// Full offers all twenty-five display models, RTK the first nine of them and Beacon a
            /// separate thirteen, as the arrays below lay out.
            /// </summary>
            Full,
            RTK,
            Beacon
        }

        public enum CommType
        {
            /// <summary>
            /// Serial_Q_Inner is pinned to 0, so the following members number 1 to 6 and match the
            /// seven slots of CommType_String.
            /// </summary>
            Serial_Q_Inner=0,
            Serial,
            BlueTooth_CF,
            BlueTooth_IC,
            BlueTooth_Q5,
            BlueTooth_Stollmann,
            GPRS,
            /// <summary>
            /// 控制器内置接收机的串口，即Serial_Q_Inner。
            /// </summary>
            CP = Serial_Q_Inner,
        }

        /// <summary>
        /// 解析库模块
        /// </summary>
        public enum OEM_Type
        {
            /// <summary>
            /// Values count up from 0, so unknow is 5 and Septentrio is 14; these numbers index
            /// OEM_String and appear in the GetProtocol message for an unsupported board.
            /// </summary>
            NovAtel = 0,
            Cmc,
            Csi,
            K5,
            ISuite,
            unknow,
            Magellan,
            Trimble,
            UniCore,
            SiRF,
            SiRF_IT600,
            Ublox,
            TaiDou,
            BlueStar,
            Septentrio,
            /// <summary>
            /// Unicoq shares UniCore's value 8, so both reach the same case in GetProtocol, and
            /// GetOemType returns UniCore for either.
            /// </summary>
            Unicoq = UniCore,
        }

        /// <summary>
        /// 我们的GPS主板类型
        /// </summary>
        public enum QUADATIA_Type
        {
            /// <summary>
            /// Enum values differ from display positions: QRTK_Q6H is 7 here but sits at index 10
            /// of the Full display list, so lookups must go through Quadatia_Types and never cast a
            /// display index to this enum.
            /// </summary>
            V8 = 0,
            V9,
            V30,
            IRTK,
            H32,
            QRTK_Q9H,
            QRTK_Q8H,
            QRTK_Q6H,
            QRTK_Q5H,
            HD5800,
            HD6000,
            Q3Q5,
            GisPlus,
            HD8500,
            HD8500E,
            HD8600,
            K2,
            K3,
            K5,
            K7,
            K8,
            K10,
            Qmini,
            QminiM,
            HD8000x,
            iHand18B,
            /// <summary>
            /// unknow (26), Q_Series and Q5 are in no mode list and in no vendor group, so
            /// ToOemType returns OEM_Type.unknow for them.
            /// </summary>
            unknow ,
            Q_Series,
            Q5,
        }

        /// <summary>
        /// Read on every access to the two list properties, so changing it switches names and types
        /// together; a value outside the three defined modes makes both properties throw.
        /// </summary>
        public static CommLibMode CommLib = CommLibMode.Full;

        public static String[] OEM_String
        {
            get
            {
                // Five slots, one per vendor value 0 to 4; vendors from unknow upward have no
                // slot, so indexing the result by them throws IndexOutOfRangeException.
                String[] ss = new String[5];
                ss[(int)OEM_Type.NovAtel] = Resources.GpsBoard_Novatel;
                ss[(int)OEM_Type.Cmc] = Resources.GpsBoard_Cmc;
                ss[(int)OEM_Type.Csi] = Resources.GpsBoard_Csi;
                ss[(int)OEM_Type.K5] = Resources.GpsBoard_K5;
                ss[(int)OEM_Type.ISuite] = Resources.GpsBoard_ISuite;
                return ss;
            }
        }

        /// <summary>
        /// Display names for the current CommLib mode, one per entry of Quadatia_Types at the same
        /// index. A new array is built on every read, so callers may change the result freely. An
        /// undefined mode throws.
        /// </summary>
        public static string[] QUADATIA_Type_String
        {
            get
            {
                String cultureName;
                switch (GpsCfg.CommLib)
                {
                    case CommLibMode.Full:
                        cultureName = CultureInfo.CurrentCulture.Name;
                        // A culture name that starts with the prefix, other than the one excluded
                        // name, takes this branch; it returns the same names as the default path
                        // below.
                        if (cultureName.StartsWith("CULTURE_PREFIX") && cultureName != "CULTURE_NAME")
                        {
                            return new String[] {
                                "Q8", "V9", "V30", "IRTK", "H32",
                                "Q9H", "Q8H", "HD5800", "HD6000", "Q3Q5",
                                "Q6H", "Q5H", "Qmini", "QminiM", "GisPlus",
                                "HD8500", "HD8500E", "HD8600", "K2", "K3",
                                "K5", "K7", "K8", "K10", "HD8000x" };
                        }
                        return new String[] {
                            "Q8", "V9", "V30", "IRTK", "H32",
                            "Q9H", "Q8H", "HD5800", "HD6000", "Q3Q5",
                            "Q6H", "Q5H", "Qmini", "QminiM", "GisPlus",
                            "HD8500", "HD8500E", "HD8600", "K2", "K3",
                            "K5", "K7", "K8", "K10", "HD8000x" };

                    case CommLibMode.RTK:
                        cultureName = CultureInfo.CurrentCulture.Name;
                        if (cultureName.StartsWith("CULTURE_PREFIX") && cultureName != "CULTURE_NAME")
                        {
                            return new String[] {
                                "Q8", "V9", "V30", "IRTK",
                                "H32", "Q9H", "Q8H", "HD5800", "HD6000" };
                        }
                        return new String[] {
                            "Q8", "V9", "V30", "IRTK",
                            "H32", "Q9H", "Q8H", "HD5800", "HD6000" };

                    // Beacon mode reads no culture and has a single name list.
                    case CommLibMode.Beacon:
                        return new String[] {
                            "Q3Q5", "Q6H", "Q5H", "Qmini", "QminiM",
                            "GisPlus", "HD8500", "HD8500E", "HD8600", "K2",
                            "K3", "K5", "K8" };
                    default:
                        // ToOemType(string) reads this getter, so an undefined CommLib value makes
                        // name lookups throw as well.
                        throw new Exception("Unknown Controller Type!");
                }
            }
        }

        /// <summary>
        /// Must line up with the Full display names item by item; for example, index 0 is shown as
        /// "Q8" but stands for V8.
        /// </summary>
        private static QUADATIA_Type[] FullTypes =
        {
            QUADATIA_Type.V8,
            QUADATIA_Type.V9,
            QUADATIA_Type.V30,
            QUADATIA_Type.IRTK,
            QUADATIA_Type.H32,
            QUADATIA_Type.QRTK_Q9H,
            QUADATIA_Type.QRTK_Q8H,
            QUADATIA_Type.HD5800,
            QUADATIA_Type.HD6000,
            QUADATIA_Type.Q3Q5,
            QUADATIA_Type.QRTK_Q6H,
            QUADATIA_Type.QRTK_Q5H,
            QUADATIA_Type.Qmini,
            QUADATIA_Type.QminiM,
            QUADATIA_Type.GisPlus,
            QUADATIA_Type.HD8500,
            QUADATIA_Type.HD8500E,
            QUADATIA_Type.HD8600,
            QUADATIA_Type.K2,
            QUADATIA_Type.K3,
            QUADATIA_Type.K5,
            QUADATIA_Type.K7,
            QUADATIA_Type.K8,
            QUADATIA_Type.K10,
            QUADATIA_Type.HD8000x
        };

        /// <summary>
        /// RTK mode keeps the first nine Full mode models in the same order, matching the nine
        /// names of the RTK display list.
        /// </summary>
        private static QUADATIA_Type[] RtkTypes =
        {
            QUADATIA_Type.V8,
            QUADATIA_Type.V9,
            QUADATIA_Type.V30,
            QUADATIA_Type.IRTK,
            QUADATIA_Type.H32,
            QUADATIA_Type.QRTK_Q9H,
            QUADATIA_Type.QRTK_Q8H,
            QUADATIA_Type.HD5800,
            QUADATIA_Type.HD6000
        };

        /// <summary>
        /// Takes Full entries 9 through 22 minus K7, thirteen in all, in the same order as the
        /// thirteen Beacon names.
        /// </summary>
        private static QUADATIA_Type[] BeaconTypes =
        {
            QUADATIA_Type.Q3Q5,
            QUADATIA_Type.QRTK_Q6H,
            QUADATIA_Type.QRTK_Q5H,
            QUADATIA_Type.Qmini,
            QUADATIA_Type.QminiM,
            QUADATIA_Type.GisPlus,
            QUADATIA_Type.HD8500,
            QUADATIA_Type.HD8500E,
            QUADATIA_Type.HD8600,
            QUADATIA_Type.K2,
            QUADATIA_Type.K3,
            QUADATIA_Type.K5,
            QUADATIA_Type.K8
        };

        /// <summary>
        /// Returns the model list for the current CommLib mode, in the same order as
        /// QUADATIA_Type_String. Adding a model means adding it at the same position in both places.
        /// </summary>
        public static QUADATIA_Type[] Quadatia_Types
        {
            get
            {
                switch (GpsCfg.CommLib)
                {
                    case CommLibMode.Full:
                        // Returns the stored array itself, not a copy, so a caller that writes
                        // into it changes what every later read sees.
                        return GpsCfg.FullTypes;
                    case CommLibMode.RTK:
                        return GpsCfg.RtkTypes;
                    case CommLibMode.Beacon:
                        return GpsCfg.BeaconTypes;
                    default:
                        throw new Exception("Unknown Controller Type!");
                }

            }
        }

        public static String[] CommType_String
        {
            get
            {
                // Seven slots for values 0 to 6; CP equals Serial_Q_Inner and so shares slot 0.
                String[] s = new String[7];
                s[(int)CommType.Serial_Q_Inner] = Resources.CommType_SerialPort_Q;
                s[(int)CommType.Serial] = Resources.CommType_SerialPort;
                s[(int)CommType.BlueTooth_CF] = Resources.CommType_BluetoothCF;
                s[(int)CommType.BlueTooth_IC] = Resources.CommType_BluetoothIC;
                s[(int)CommType.BlueTooth_Q5] = Resources.CommType_BluetoothQ5;
                s[(int)CommType.BlueTooth_Stollmann] = Resources.CommType_BluetoothQ5;
                s[(int)CommType.GPRS] = Resources.Txt_NetMode;
                return s;
            }
        }

        /// <summary>
        /// Maps a display name to its board vendor by position: the index found in
        /// QUADATIA_Type_String is used to read Quadatia_Types, so both lists must keep the same
        /// length and order for every mode. For example, in Full mode "Q9H" sits at index 5, picks
        /// QRTK_Q9H and yields Trimble. A name absent from the current mode's list, or null, gives
        /// unknow.
        /// </summary>
        public static OEM_Type ToOemType(String quadatiaType)
        {
            //返回类型
            int index = Array.IndexOf(QUADATIA_Type_String, quadatiaType);

            // Array.IndexOf returns -1 for a missing or null name, which sends control to unknow;
            // each read of QUADATIA_Type_String builds a fresh array from the current mode.
            if (index >= 0 && index < QUADATIA_Type_String.Length)
            {
                return ToOemType(Quadatia_Types[index]);
            }
            else
            {
                return OEM_Type.unknow;
            }
        }

        /// <summary>
        /// Tests fixed model groups in turn and returns the first vendor whose group holds the
        /// model. No model is in more than one group, so their order does not change the result;
        /// HD8000x, for instance, lands in the Csi group. Only nine vendors plus unknow can come
        /// back, never UniCore, SiRF_IT600, Septentrio, TaiDou or BlueStar.
        /// </summary>
        public static OEM_Type ToOemType(QUADATIA_Type zType)
        {

            //K5模块
            QUADATIA_Type[] k5 = { QUADATIA_Type.K5, QUADATIA_Type.K7 };

            // Array.IndexOf over an enum array compares by value and yields -1 when the model is
            // absent.
            if (Array.IndexOf(k5, zType) >= 0)
            {
                return OEM_Type.K5;
            }

            //IsuiteKernel模块
            QUADATIA_Type[] isuite = { QUADATIA_Type.GisPlus, QUADATIA_Type.QminiM };

            if (Array.IndexOf(isuite, zType) >= 0)
            {
                return OEM_Type.ISuite;
            }

            QUADATIA_Type[] trimble = { QUADATIA_Type.QRTK_Q9H };

            if (Array.IndexOf(trimble, zType) >= 0)
            {
                return OEM_Type.Trimble;
            }

            QUADATIA_Type[] magellan = { QUADATIA_Type.QRTK_Q6H };

            if (Array.IndexOf(magellan, zType) >= 0)
            {
                return OEM_Type.Magellan;
            }

            //CSI模块
            QUADATIA_Type[] csi = {
                QUADATIA_Type.HD8600,
                QUADATIA_Type.HD8000x,
                QUADATIA_Type.K2,
                QUADATIA_Type.K3,
                QUADATIA_Type.Q3Q5,
                QUADATIA_Type.QRTK_Q5H
            };

            if (Array.IndexOf(csi, zType) >= 0)
            {
                return OEM_Type.Csi;
            }

            //novatel模块
            QUADATIA_Type[] novAtel = {
                QUADATIA_Type.HD5800,
                QUADATIA_Type.HD6000,
                QUADATIA_Type.V8,
                QUADATIA_Type.V9,
                QUADATIA_Type.V30,
                QUADATIA_Type.IRTK,
                QUADATIA_Type.H32,
                QUADATIA_Type.QRTK_Q8H,
                QUADATIA_Type.K8,
                QUADATIA_Type.K10
            };
            // K8 and K10 join the V-series and HD5800/HD6000 here, while K5 and K7 went to the K5
            // vendor above.
            if (Array.IndexOf(novAtel, zType) >= 0)
            {
                return OEM_Type.NovAtel;
            }

            QUADATIA_Type[] cmc = { QUADATIA_Type.HD8500, QUADATIA_Type.HD8500E };
            if (Array.IndexOf(cmc, zType) >= 0)
            {
                return OEM_Type.Cmc;
            }

            QUADATIA_Type[] ublox = { QUADATIA_Type.iHand18B };

            if (Array.IndexOf(ublox, zType) >= 0)
            {
                return OEM_Type.Ublox;
            }

            QUADATIA_Type[] sirf = { QUADATIA_Type.Qmini };
            if (Array.IndexOf(sirf, zType) >= 0)
            {
                return OEM_Type.SiRF;
            }
            // Reached by unknow, Q_Series and Q5, which sit in no group.
            return OEM_Type.unknow;
        }
         
        /// <summary>
        /// Creates a new protocol object wrapping the given link on each call; nothing is cached.
        /// Each vendor with a case here has a matching type test in GetOemType.
        /// </summary>
        public static ProtocolGps GetProtocol(OEM_Type ot, ICommunication comm)
        {
            switch (ot)
            {
                case OEM_Type.NovAtel:
                    return new ProtocolNovatel(comm); ;
                case OEM_Type.Trimble:
                    return new ProtocolTrimble(comm); ;
                case OEM_Type.Magellan:
                    return new ProtocolMagellan(comm); ;
                case OEM_Type.Cmc:
                    return new ProtocolCMC(comm); ;

                case OEM_Type.Csi:
                    return new ProtocolCSI(comm); ;
                case OEM_Type.K5:
                    return new ProtocolK5(comm);//K5
                case OEM_Type.ISuite:
                    return new ProtocolISuite(comm);
                case OEM_Type.SiRF:
                    return new ProtocolSiRF(comm);
                case OEM_Type.SiRF_IT600:
                    return new ProtocolSiRF_IT600(comm);
                case OEM_Type.UniCore:
                    return new ProtocolUniCore(comm);
                case OEM_Type.Septentrio:
                    return new ProtocolSeptentrio(comm);
                case OEM_Type.Ublox:
                    return new ProtocolUblox(comm);
                case OEM_Type.TaiDou:
                    return new ProtocolTaiDou(comm);
                case OEM_Type.unknow:
                // Reached by unknow and by BlueStar, the one vendor without its own case. A
                // message box shows the numeric value, for example 13 for BlueStar or 5 for
                // unknow, and null is returned, so callers must check the result before using it.
                default:
                    {
                        MessageBox.Show(string.Format("{0} {1}", Resources.Exception_UnsupportGpsBoard, (int)ot));
                    }
                    return null;
            }
        }

        /// <summary>
        /// Checks run in this order with the is operator, so an object whose class derives from
        /// several listed protocol types gets the first match. A null argument fails every is test
        /// and yields unknow.
        /// </summary>
        public static OEM_Type GetOemType(ProtocolGps pg)
        {
            if (pg is ProtocolNovatel)
            {
                return OEM_Type.NovAtel;
            }
            if (pg is ProtocolMagellan)
            {
                return OEM_Type.Magellan;
            }
            if (pg is ProtocolCMC)
            {
                return OEM_Type.Cmc;
            }
            if (pg is ProtocolCSI)
            {
                return OEM_Type.Csi;
            }
            if (pg is ProtocolUblox)
            {
                return OEM_Type.Ublox;
            }
            if (pg is ProtocolISuite)
            {
                return OEM_Type.ISuite;
            }
            if (pg is ProtocolK5)
            {
                return OEM_Type.K5;
            }
            if (pg is ProtocolTrimble)
            {
                return OEM_Type.Trimble;
            }
            if (pg is ProtocolSiRF)
            {
                return OEM_Type.SiRF;
            }
            if (pg is ProtocolSiRF_IT600)
            {
                return OEM_Type.SiRF_IT600;
            }
            if (pg is ProtocolUniCore)
            {
                return OEM_Type.UniCore;
            }
            if (pg is ProtocolSeptentrio)
            {
                return OEM_Type.Septentrio;
            }
            if (pg is ProtocolTaiDou)
            {
                return OEM_Type.TaiDou;
            }

            return OEM_Type.unknow;


        }

        /// <summary>
        /// Public and writable, so any caller can replace its entries, and later readers see the
        /// change.
        /// </summary>
        public static String[] HpcWithKeyboard = { "CE 4.2", "Windows Mobile 5.0.",
                                       "Windows Mobile 6.0","Windows Mobile 6.1.",
                                       "Windows Mobile 6.5"};

    }
}
