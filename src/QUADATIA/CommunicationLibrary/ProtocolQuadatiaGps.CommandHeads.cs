using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using QUADATIA.CommunicationLibrary.Properties;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// The members the other pieces call that are in none of them: the constructor, the helpers,
    /// and the command heads. A head is a 4-character hidden string: the int forms are
    /// string-table ids (the XOR constants in ProtocolQuadatiaGps.GpsSetting.cs are such ids),
    /// looked up through StringStore.
    /// </summary>
    public partial class ProtocolQuadatiaGps : Protocol<QuadatiaGpsData>
    {
        public ProtocolQuadatiaGps(ICommunication comm)
            : base(new QuadatiaGpsData(), comm)
        {
            receiveBuffer = new byte[1024];
        }

        public static byte[] ConstructCommand(int head, byte[] data)
        {
            return ConstructCommand(StringStore.Get(head), data);
        }

        #region 指令头（字符串表中的编号）

        private static class EnumProtocol
        {
            public const int GetParameterEx = FunctionType.FT_GET_CONFIG;
            public const int SetParameterEx = FunctionType.FT_GET_CONFIG;
            public const int SetLcFlag = FunctionType.FT_MODEL_POWER_ONOFF;
            public const int SetNoiseFilter = FunctionType.FT_SET_MACH_ID;
        }

        private static class FunctionType
        {
            public const int FT_GET_CONFIG = 3860;
            public const int FT_MODEL_POWER_ONOFF = 3872;
            public const int FT_SET_MACH_ID = 3884;
            public const int FT_STATIC_START = 3896;
            public const int FT_STATIC_STOP = 3908;
        }

        private const int CMD_STATIC_FILE_LIST = 3920;
        private const int CMD_DELETE_STATIC_FILE = 3932;
        private const int CMD_GET_STATIC_STATE = 3944;
        private const int CMD_STATIC_SET = 3956;
        private const int CMD_GET_NETCONNECT_STATE = 3968;
        private const int CMD_CONFIG_GET = 3980;
        private const int CMD_GPS_HEARTBEAT = 3992;
        private const int CMD_DISCONNECT = 4004;
        private const int CMD_RADIO_FREQUENCY = 4016;
        private const int CMD_BEST_RADIO_CHANNEL = 4028;

        private static class COMMAND
        {
            public const int QUAT_NET = 4040;
            public const int QIRTK_PARA = 4052;
            public const int UIRTK_PARA = 4064;
        }

        private static class DataType
        {
            public const int GET_STATIC_PARAMETER_EXT2 = 4076;
            public const int FACTORY_BASE_CM = 4088;
            public const int UPGRADE_MESSAGE_CM = 3776;
            public const int IRTKCFG = 3764;
            public const int SET_SHUTDOWN_CM = 3752;
            public const int LOW2SHUTDOWN_MASS = 3740;
        }

        /// <summary>
        /// 网络模块的指令头与文本指令（均为隐藏字符串）。
        /// </summary>
        private static class World
        {
            public static readonly string CmdSupport = StringStore.Get(3728);
            public static readonly string CmdGPRSStatus = StringStore.Get(3716);
            public static readonly string CmdNet = StringStore.Get(3704);
            public static readonly string SetNetStatus = StringStore.Get(3692);
            public static readonly string idcmdmode = StringStore.Get(3680);
            public static readonly string GPRSCmdMode = StringStore.Get(3668);
            public static readonly string ok = StringStore.Get(3656);
            public static readonly string CmdGPRSUserSet = StringStore.Get(3644);
            public static readonly string CmdGPRSAPNSet = StringStore.Get(3632);
            public static readonly string CmdGPRSReset = StringStore.Get(3620);
            public static readonly string CmdGPRSPort = StringStore.Get(3608);
        }

        private static class Messages
        {
            public const string ReadIdFailed = "Reading the receiver ID failed.";
            public const string ReadWorkModeFailed = "Reading the work mode failed.";
            public const string ReadIntervalFailed = "Reading the intervals failed.";
        }

        private static class TextResource
        {
            public static string UserNameAndPasswordTooLong
            {
                get { return Resources.Txt_UserNameLengthOver; }
            }
        }

        private static class MessageDialog
        {
            public static DialogResult Show(string text)
            {
                return MessageBox.Show(text);
            }
        }

        #endregion

        #region 辅助方法

        /// <summary>
        /// 最近一条文本指令，REX以它为发送内容（空串时只等待回复）。
        /// </summary>
        private string TempString = string.Empty;

        private bool WaitRunning(int timeout)
        {
            return WaitCommSingel(timeout);
        }

        private bool WaitRtkLock(int timeout)
        {
            return WaitCommSingel(timeout);
        }

        private void WriteLog(string text)
        {
            if (text != string.Empty)
                Logger.Instance.GetLogger("ProtocolQuadatiaGps").Error(text + "\r\n");
        }

        /// <summary>
        /// 发送一行文本指令。
        /// </summary>
        private void TD(string text)
        {
            TempString = text;
            WriteLine(text);
        }

        private Match REX(string command, string pattern, RegexOptions options, int tryTime, int timeOut)
        {
            return SendCommand(command, pattern, options, tryTime, timeOut);
        }

        private static bool REXSuccess(Match match)
        {
            return match.Success;
        }

        private static int BoxToInt(string text)
        {
            int value;
            int.TryParse(text, out value);
            return value;
        }

        /// <summary>
        /// 帧长：头4字节、2字节长度、数据、校验字节（不含回车换行）。
        /// </summary>
        private static int BytesToInt(List<byte> buffer, int start)
        {
            return GetBufferRequestLen(buffer, start);
        }

        private static int AvailableBytes(ICommunication comm)
        {
            return comm.BytesToRead;
        }

        private int Recevice(byte[] buffer, int offset, int count)
        {
            return Read(buffer, offset, count);
        }

        private void SendBytes(byte[] data, int offset, int count)
        {
            Write(data, offset, count);
        }

        private void Send(byte[] data, int offset, int count)
        {
            Write(data, offset, count);
        }

        private static class TDX
        {
            public static double GetTickCount()
            {
                return Environment.TickCount;
            }

            public static void CopyBytes(byte[] source, int sourceIndex, byte[] destination, int destinationIndex, int length)
            {
                Array.Copy(source, sourceIndex, destination, destinationIndex, length);
            }

            /// <summary>
            /// 帧的异或校验（从第3字节到校验字节之前）。
            /// </summary>
            public static byte CalcXor(byte[] frame)
            {
                return CheckBcc1(frame);
            }

            public static int Min(int first, int second)
            {
                return Math.Min(first, second);
            }
        }

        private static byte CalcCheckSum(byte[] frame)
        {
            return CheckBcc1(frame);
        }

        #endregion

        #region 各型号的设置与数据链（都用通用的设置指令和数据链指令）

        private bool GetSetting_V5() { return ReadGpsSetting(); }
        private bool GetSetting_V51() { return ReadGpsSetting(); }
        private bool H32_GetSetting() { return ReadGpsSetting(); }
        private bool GetGpsVol_V5() { return ReadGpsSetting(); }
        private bool SetSetting_V5() { return WriteGpsSetting(); }
        private bool SetSetting_V51() { return WriteGpsSetting(); }
        private bool H32_SetSetting() { return WriteGpsSetting(); }
        private bool GetDataLink_V5() { return GetProtocolPara(); }
        private bool SiRFIII_GetDataLink() { return GetProtocolPara(); }
        private bool H32_GetDataLink() { return GetProtocolPara(); }
        private bool SetDataLink_V5() { return SetProtocolPara(); }
        private bool SiRFIII_SetDataLink() { return SetProtocolPara(); }
        private bool H32_SetDataLink() { return SetProtocolPara(); }
        private bool GetRadioFrq_V5() { return ReadRadioFrequencies(); }
        private bool GetRadioFrq_V51() { return ReadRadioFrequencies(); }
        private bool H32_GetRadioFrq() { return ReadRadioFrequencies(); }
        private bool GetBestRadoChannel_V5(int channel) { return ReadBestRadioChannel(channel); }
        private bool GetBestRadioChannel_V51(int channel) { return ReadBestRadioChannel(channel); }
        private bool H32_GetBestRadioChannel(int channel) { return ReadBestRadioChannel(channel); }

        /// <summary>
        /// 读电台频率表：回复第6字节为个数，其后每个频率2字节（高字节在前，单位10 kHz）。
        /// </summary>
        private bool ReadRadioFrequencies()
        {
            byte[] command = ConstructCommand(CMD_RADIO_FREQUENCY, new byte[0]);
            if (!SendQuadatiaCommand(command, receiveBuffer, 4000, 2000))
                return false;
            Setting.RadioFrq.Clear();
            for (int i = 0; i < receiveBuffer[6]; i++)
                Setting.RadioFrq.Add((receiveBuffer[7 + 2 * i] * 256 + receiveBuffer[8 + 2 * i]) / 100d);
            return true;
        }

        /// <summary>
        /// 从给定频道起找信噪比最好的频道：回复第6字节为状态（1表示没有电台模块），第7字节为频道，第8字节为信噪比。
        /// </summary>
        private bool ReadBestRadioChannel(int channel)
        {
            byte[] command = ConstructCommand(CMD_BEST_RADIO_CHANNEL, new byte[] { (byte)channel });
            if (!SendQuadatiaCommand(command, receiveBuffer, 4000, 2000))
                return false;
            Setting.BrcStatus = (BRCReturnStatus)receiveBuffer[6];
            if (Setting.BrcStatus == BRCReturnStatus.NO_MODUEL)
                return false;
            Setting.BestRadioChannel = receiveBuffer[7];
            Setting.BestChannelSN = receiveBuffer[8];
            return true;
        }

        /// <summary>
        /// 手簿直连（接收机用手簿的网络）：数据链设为手簿网络或外挂数据链后写入设置。
        /// </summary>
        private bool SetDirectLink(bool direct)
        {
            Setting.DataLinkMode = direct ? DataLinKMode.HandleInternet : DataLinKMode.OuterDataLink;
            return WriteGpsSetting();
        }

        private bool SetDirectNtrip(bool direct) { return SetDirectLink(direct); }
        private bool SetDirect_GPRS(bool direct) { return SetDirectLink(direct); }
        private bool SetDirect_4G(bool direct) { return SetDirectLink(direct); }

        /// <summary>
        /// 旧固件打开网络模式：即手簿直连。
        /// </summary>
        private void EnableNetMode()
        {
            SetDirectLink(true);
        }

        /// <summary>
        /// 通知接收机手簿将断开，不等待回复。
        /// </summary>
        public void SetDisConnectMsg()
        {
            byte[] command = ConstructCommand(CMD_DISCONNECT, new byte[0]);
            Write(command, 0, command.Length);
        }

        #endregion
    }
}
