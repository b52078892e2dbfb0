using System;
using System.Windows.Forms;
using QUADATIA.CommunicationLibrary;
using System.Reflection;
using System.Text.RegularExpressions;
using System.IO;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// Builds a QuadatiaGps from a receiver type: picks the link from the connection kind and the
    /// board protocol from the maker, or asks the user through the settings dialog.
    /// </summary>
    public static class QuadatiaGpsFactory
    {
        /// <summary>
        /// 根据GPS类型名字 新建一个ZhdGps对象
        /// </summary>
        /// <param name="zt">QUADATIA_Type 一个GPS类型名字</param>
        /// <returns>一个GPS对象</returns>
        public static QuadatiaGps FromGpsType(GpsCfg.QUADATIA_Type zt)
        {
            // The one-argument overload always connects over a serial port.
            return FromGpsType(zt, GpsCfg.CommType.Serial);
        }

        /// <summary>
        /// 根据GPS类型名字和连接方式 新建一个ZhdGps对象
        /// </summary>
        /// <param name="zt">QUADATIA_Type 一个GPS类型名字</param>
        /// <returns>一个GPS对象</returns>
        public static QuadatiaGps FromGpsType(GpsCfg.QUADATIA_Type zt, GpsCfg.CommType ct)
        {

            //************用硬件型号ZHD_Type进行解析*************//
            //获得GPS板卡品牌(原始厂商）

            GpsCfg.OEM_Type oemType = GpsCfg.ToOemType(zt);
            // The maker is derived from the receiver type, so the protocol is fixed by the type
            // alone.
            return CreateQuadatiaGps(zt, ct, oemType);
        }

        public static QuadatiaGps CreateQuadatiaGps(GpsCfg.QUADATIA_Type GpsTypeName,
                                          GpsCfg.CommType commType,
                                          GpsCfg.OEM_Type oemType)
        {
            ProtocolGps zpg; //某厂家的板卡的通讯协议类型
            ICommunication ic_c;
            // GPRS means mobile data over a socket; every other connection kind falls back to a
            // serial port.
            if (commType == GpsCfg.CommType.GPRS)
                ic_c = CommLibGlobal.CreateSocketInstance();
            else
                ic_c = CommLibGlobal.CreateSerialPortInstance();
            // One link object is shared by the board protocol and every other protocol built
            // below, so they all talk over the same port or socket.
            switch (oemType)
            {
                case GpsCfg.OEM_Type.Trimble:
                    zpg = new ProtocolTrimble(ic_c);
                    break;
                case GpsCfg.OEM_Type.SiRF:
                    zpg = new ProtocolSiRF(ic_c);
                    break;
                case GpsCfg.OEM_Type.NovAtel:
                    zpg = new ProtocolNovatel(ic_c);
                    break;
                case GpsCfg.OEM_Type.TaiDou:
                    zpg = new ProtocolTaiDou(ic_c);
                    break;
                case GpsCfg.OEM_Type.ISuite:
                    zpg = new ProtocolISuite(ic_c);
                    break;
                case GpsCfg.OEM_Type.Cmc:
                    zpg = new ProtocolCMC(ic_c);
                    break;
                case GpsCfg.OEM_Type.Ublox:
                    zpg = new ProtocolUblox(ic_c);
                    break;
                case GpsCfg.OEM_Type.K5:
                    zpg = new ProtocolK5(ic_c);
                    break;
                case GpsCfg.OEM_Type.Csi:
                    zpg = new ProtocolCSI(ic_c);
                    break;
                case GpsCfg.OEM_Type.Magellan:
                    zpg = new ProtocolMagellan(ic_c);
                    break;
                case GpsCfg.OEM_Type.SiRF_IT600:
                    zpg = new ProtocolSiRF_IT600(ic_c);
                    break;
                // Unknown and UniCore boards get a message box and a null result; callers must
                // check for null.
                case GpsCfg.OEM_Type.UniCore:
                    zpg = new ProtocolUniCore(ic_c);
                    break;
                case GpsCfg.OEM_Type.Septentrio:
                    zpg = new ProtocolSeptentrio(ic_c);
                    break;
                case GpsCfg.OEM_Type.unknow:
                default:
                    System.Windows.Forms.MessageBox.Show(
                                           string.Format(
        Properties.Resources.Exception_UnsupportGpsBoard, GpsTypeName, oemType));
                    return null;
            }
            // Besides the board protocol, every receiver also gets the QuadatiaGps and GPRS
            // protocols on the same link.
            QuadatiaGps gps = new QuadatiaGps(ic_c, zpg, new ProtocolQuadatiaGps(ic_c), new ProtocolGprs(ic_c), GpsTypeName);
            gps.CommunicationBy = commType;
            gps._commType = commType;
            return gps;

        }
        /// <summary>
        /// Returns null when the user cancels the dialog; perCreate may adjust the form before it
        /// is shown.
        /// </summary>
        public static QuadatiaGps CreateByForm(Form parent, EventHandler perCreate)
        {
            FrmConnectSet cs = new FrmConnectSet(parent);
            if (perCreate != null)
                perCreate(cs, new EventArgs());
            if (cs.ShowDialog() == DialogResult.OK)
            {
                return cs.NewGps;
            }
            else
                return null;
        }

        public static QuadatiaGps CreateByForm(Form parent, EventHandler perCreate, bool isShowHpcConfig)
        {
            String filePath = Assembly.GetExecutingAssembly().GetName().CodeBase;
            Match match = Regex.Match(filePath, "file:///(?<path>[\\w:/]*)");
            filePath = match.Groups[1].Value.Replace("/", @"\");
            // Walks up the directory chain until the parent is the root, leaving the top-level
            // folder, for example file:///Storage/App/Lib.dll becomes Storage (handheld).
            while (Path.GetPathRoot(filePath) != Path.GetDirectoryName(filePath))
                filePath = Path.GetDirectoryName(filePath);
            // Off the handheld (Mono), where backslashes separate nothing, that is no folder: as
            // in FrmConnectSet, the file name alone finds the settings in the working folder.
            if (Path.DirectorySeparatorChar != '\\')
                filePath = null;
            // Without the connection dialog's saved settings at that root the dialog is forced on.
            // The file name follows the folder directly, as FrmConnectSet builds its path.
            if (!File.Exists(filePath + StringTable.Get(120)))
                isShowHpcConfig = true;

            FrmConnectSet cs = new FrmConnectSet(parent, isShowHpcConfig);
            if (perCreate != null)
                perCreate(cs, new EventArgs());
            // Without the dialog, NewGps is read from the form as built, with the user seeing
            // nothing.
            if (!isShowHpcConfig)
            {
                return cs.NewGps;
            }
            if (cs.ShowDialog() == DialogResult.OK)
            {
                return cs.NewGps;
            }
            else
                return null;
        }

    }
}
