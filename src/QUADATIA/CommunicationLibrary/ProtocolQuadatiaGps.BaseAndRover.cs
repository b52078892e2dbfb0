/*
 * Exchanges configuration, upgrade-message, IRTK and shutdown commands with the receiver, and
 * switches it between base and rover roles. Each exchange builds a frame with ConstructCommand and
 * sends it through SendQuadatiaCommand, which writes the reply into the shared receiveBuffer (or a
 * caller's buffer). Replies are then decoded at fixed byte offsets into Setting. Most commands
 * first check Setting.HandleTime and, below 8, return success without sending anything. SetBase
 * and SetRover only fill Setting and WirelessData, then rely on SetSetting, SetDataLink and
 * SetVPNLink to push the values to the device.
 */
using System;
using System.Text;
using QUADATIA.Data;

namespace QUADATIA.CommunicationLibrary
{
    public partial class ProtocolQuadatiaGps : Protocol<QuadatiaGpsData>
    {
        /// <summary>
        /// 获取GPS接收机配置
        /// </summary>
        /// <returns></returns>
        public bool GetGPSSetting()
        {
            // Returns true untouched when HandleTime is below 8, so callers cannot tell a skipped
            // read from a real one.
            byte[] command;
            BLH pos = new BLH();
            if (Setting.HandleTime < 8)
                return true;

            command = ConstructCommand(DataType.GET_STATIC_PARAMETER_EXT2, new byte[0]);
            // The reply lands in receiveBuffer; the payload offsets read below count from the start
            // of the whole reply frame, so the frame layout before byte 6 must stay as
            // ConstructCommand and the receiver define it.
            if (!SendQuadatiaCommand(command, receiveBuffer, 4000, 2000))
                return false;

            // IsProduce is true only when byte 6 is zero. Flag byte 10 packs three booleans in
            // bits 0–2; for example 0x05 gives IsGnGGa true, IsAutoPowerOn false and
            // IsGetHPosByLPos true.
            Setting.GPSParameter.IsProduce = receiveBuffer[6] == 0;
            Setting.GPSParameter.Interval = (BaseType)receiveBuffer[7];
            Setting.GPSParameter.UpdateType = (RefType)receiveBuffer[8];
            Setting.GPSParameter.Reset = receiveBuffer[9];
            Setting.GPSParameter.IsGnGGa = (receiveBuffer[10] & 0x01) == 1;
            Setting.GPSParameter.IsAutoPowerOn = (receiveBuffer[10] & 0x02) == 0x02;
            Setting.GPSParameter.IsGetHPosByLPos = (receiveBuffer[10] & 0x04) == 0x04;
            Setting.GPSParameter.Cutangle = receiveBuffer[11];
            // Five 8-byte doubles follow back to back at offsets 12, 20, 28, 36 and 44.
            // BitConverter reads them in the host's byte order. A fresh BLH is filled on each call
            // and then assigned as BasePos.
            pos.B = System.BitConverter.ToDouble(receiveBuffer, 12);
            pos.L = System.BitConverter.ToDouble(receiveBuffer, 20);
            pos.H = System.BitConverter.ToDouble(receiveBuffer, 28);
            Setting.GPSParameter.BasePos = pos;
            Setting.GPSParameter.Undulation = System.BitConverter.ToDouble(receiveBuffer, 36);
            Setting.GPSParameter.AntennaHeight = System.BitConverter.ToDouble(receiveBuffer, 44);
            Setting.IsEnglish = receiveBuffer[52] == 1;
            // The serial number is exactly the 10 ASCII bytes at 53–62, including any padding the
            // receiver sends. Byte 63 then carries two more flags in bits 0 and 1.
            Setting.SerialNumber = System.Text.Encoding.ASCII.GetString(receiveBuffer, 53, 10);
            Setting.GPSParameter.Gpgsv = (receiveBuffer[63] & 1) == 1;
            Setting.GPSParameter.IsSendPBLH = (receiveBuffer[63] & 2) == 2; //发送园弧坐标
            return true;
        }

        /// <summary>
        /// 发送基站坐标
        /// </summary>
        /// <param name="basePos"></param>
        /// <returns></returns>
        public bool SendBasePos(BLH basePos, double undulation)
        {
            // Packs B, L, H and undulation as doubles at offsets 0, 8, 16 and 24 of a 40-byte
            // payload, so bytes 32–39 stay zero. No HandleTime check is made here, and the reply
            // is not inspected beyond SendQuadatiaCommand's result.
            byte[] all, B, H, L, Undulation, command;
            all = new byte[40];
            B = System.BitConverter.GetBytes(basePos.B);
            L = System.BitConverter.GetBytes(basePos.L);
            H = System.BitConverter.GetBytes(basePos.H);
            Undulation =System.BitConverter.GetBytes(undulation);
            System.Buffer.BlockCopy(B, 0, all, 0, B.Length);
            System.Buffer.BlockCopy(L, 0, all, 8, L.Length);
            System.Buffer.BlockCopy(H, 0, all, 16, H.Length);
            System.Buffer.BlockCopy(Undulation, 0, all, 24, Undulation.Length);
            command = ConstructCommand(DataType.FACTORY_BASE_CM, all);
            return SendQuadatiaCommand(command, receiveBuffer, 4000, 2000);
        }

        /// <summary>
        /// 设置接收机GPS相关配置
        /// </summary>
        /// <returns></returns>
        public bool SetGPSSetting()
        {
            byte[] data, b, l, h, command,undulation, antennaHeight;
            if (Setting.HandleTime < 8)
                return true;

            // Builds a 60-byte payload with the same command type GetGPSSetting sends empty. Byte
            // 0 is the inverse of IsEdite, and bytes 1–3 and 5 take the enum and numeric fields
            // truncated to a byte.
            data = new byte[60];
            data[0] = Setting.GPSParameter.IsEdite ? (byte)0 : (byte)1;
            data[1] = (byte)Setting.GPSParameter.Interval;
            data[2] = (byte)Setting.GPSParameter.UpdateType;
            data[3] = (byte)Setting.GPSParameter.Cutangle;
            data[5] = (byte)Setting.GPSParameter.Reset;
            // Bit 2 carries IsAutoCase, bit 1 IsAutoPowerOn and bit 0 IsGnGGa. For example, true,
            // false and true give 4 + 0 + 1 = 5.
            data[4] = (byte)(((Setting.GPSParameter.IsAutoCase ? 1 : 0) << 2)
                + ((Setting.GPSParameter.IsAutoPowerOn ? 1 : 0) << 1)
                + (Setting.GPSParameter.IsGnGGa ? 1 : 0));
            b = System.BitConverter.GetBytes(Setting.GPSParameter.BasePos.B);
            l = System.BitConverter.GetBytes(Setting.GPSParameter.BasePos.L);
            h = System.BitConverter.GetBytes(Setting.GPSParameter.BasePos.H);
            undulation = System.BitConverter.GetBytes(Setting.GPSParameter.Undulation);
            antennaHeight = System.BitConverter.GetBytes(Setting.GPSParameter.AntennaHeight);
            // The five doubles sit at offsets 6, 14, 22, 30 and 38, 8 bytes each. Bytes 46–57 and
            // 59 are left zero, and byte 58 holds IsSendPBLH.
            System.Buffer.BlockCopy(b, 0, data, 6, b.Length);
            System.Buffer.BlockCopy(l, 0, data, 14, l.Length);
            System.Buffer.BlockCopy(h, 0, data, 22, h.Length);
            System.Buffer.BlockCopy(undulation, 0, data, 30, undulation.Length);
            System.Buffer.BlockCopy(antennaHeight, 0, data, 38, antennaHeight.Length);
            data[58] = Setting.GPSParameter.IsSendPBLH ? (byte)1 : (byte)0;
            command = ConstructCommand(DataType.GET_STATIC_PARAMETER_EXT2, data);
            return SendQuadatiaCommand(command, receiveBuffer, 4000, 2000);
        }

        /// <summary>
        /// 获取更新消息
        /// </summary>
        /// <returns></returns>
        public bool GetUpdateMsg()
        {
            byte[] command;
            int len = 0;
            string[] msg = null;
            if (Setting.HandleTime < 8)
                return true;

            command = ConstructCommand(DataType.UPGRADE_MESSAGE_CM, new byte[0]);
            if (!SendQuadatiaCommand(command, receiveBuffer, 3000, 2000))
                return false;
            // Byte 6 is a status byte; any non-zero value is treated as failure, and Setting is
            // left unchanged.
            if (receiveBuffer[6] != 0)
                return false;

            // The frame length is little-endian in bytes 4–5. For example, 0x2A and 0x01 give 42 +
            // 256 = 298, so 293 bytes of text are decoded starting at offset 11.
            len = receiveBuffer[4] + receiveBuffer[5] * 256;
            msg = GetEncodingByte().GetString(this.receiveBuffer, 11, len - 5).Split('&');
            // The text must split on '&' into exactly three parts, in the order device, GPS and AD
            // messages. Any other count leaves all three fields unchanged.
            if (msg.Length != 3)
                return false;

            Setting.CurrentWorkPrameter.QUADATIAMsg = msg[0];
            Setting.CurrentWorkPrameter.GPSMsg = msg[1];
            Setting.CurrentWorkPrameter.ADMsg = msg[2];
            return true;
        }

        /// <summary>
        /// Tries code page 936 first. If GetEncoding throws, for example because that code page is
        /// not available on the platform, it falls back to Encoding.Default.
        /// </summary>
        private System.Text.Encoding GetEncodingByte()
        {
            System.Text.Encoding temp = null;
            try
            {
                temp = System.Text.Encoding.GetEncoding(936);
            }
            catch
            {
                temp = System.Text.Encoding.Default;
            }
            return temp;
        }

        //设置系统启动是否自动更新信息 （GPS升级消息）
        //是否强制更新 0为强制 1为可选
        //是否再次弹出 0为每次刷新 1为不再弹出
        public bool SetUpdateMsg_GPS(byte type, bool isShowAgain)
        {
            byte[] data, command;

            if (Setting.HandleTime < 8) //低于8的固件不支持命令4004指令 也不支持GPS升级消息
                return true;

            // Payload layout: byte 0 is 1, byte 1 stays 0, byte 2 carries the caller's type, and
            // byte 3 is the inverse of isShowAgain. Byte 4 is unused.
            data = new byte[5];
            data[0] = 0x01;
            data[2] = type;
            data[3] = isShowAgain ? (byte)0 : (byte)1;
            command = ConstructCommand(DataType.UPGRADE_MESSAGE_CM, data);
            return SendQuadatiaCommand(command, receiveBuffer, 2000, 2000);

        }
        /// <summary>
        /// 设置接收机升级信息
        /// </summary>
        /// <param name="isUpdate">是否立刻升级</param>
        /// <param name="isShowAgain">是否显示不再弹出</param>
        /// <returns>0为设置失败；1为设置成功；2为接收机不支持</returns>
        public int SetUpdateMsg_QUADATIA(bool isUpdate, bool isShowAgain)
        {
            byte[] data, command;
            if (Setting.HandleTime < 8) //低于8的固件不支持命令4004指令 也不支持GPS升级消息
                return 1;

            // Same layout as SetUpdateMsg_GPS, except byte 1 carries isUpdate and byte 2 is fixed
            // at 0. The 40-second timeouts leave room for the receiver's answer.
            data = new byte[5];
            data[0] = 0x01;
            data[1] = (byte)(isUpdate ? 1 : 0);
            data[2] = 0;
            data[3] = isShowAgain ? (byte)0 : (byte)1;
            command = ConstructCommand(DataType.UPGRADE_MESSAGE_CM, data);
            // A failed send is reported as 2, the same code as an explicit unsupported reply. If
            // byte 6 of the reply is not 2, the call counts as success (1). Otherwise byte 10
            // decides: 0 maps to 0, 2 maps to 2, and anything else maps to 1.
            if (!SendQuadatiaCommand(command, receiveBuffer, 40000, 40000))
                return 2;

            if (receiveBuffer[6] != 2)
                return 1;
            if (receiveBuffer[10] == 0)
                return 0;
            if (receiveBuffer[10] == 2)
                return 2;
            return 1;
            
        }

        /// <summary>
        /// 设置接收机升级信息
        /// </summary>
        /// <param name="isUpdate">是否立刻升级</param>
        /// <param name="isShowAgain">是否显示不再弹出</param>
        /// <returns></returns>
        public bool SetUpdateMsg_QUADATIA_QuickReturn(bool isUpdate, bool isShowAgain)
        {
            byte[] data, command;
            if (Setting.HandleTime < 8) //低于8的固件不支持命令4004指令 也不支持GPS升级消息
                return true;

            // Sends the same payload as SetUpdateMsg_QUADATIA but with 2-second timeouts, and
            // reports only whether the send succeeded, without reading the reply.
            data = new byte[5];
            data[0] = 0x01;
            data[1] = (byte)(isUpdate ? 1 : 0);
            data[2] = 0;
            data[3] = isShowAgain ? (byte)0 : (byte)1;
            command = ConstructCommand(DataType.UPGRADE_MESSAGE_CM, data);
            return SendQuadatiaCommand(command, receiveBuffer, 2000, 2000);

        }


        public bool GetIRTKCfg(ref byte[] ack)
        {
            byte[] command;
            if (Setting.HandleTime < 8)
                return true;

            command = ConstructCommand(DataType.IRTKCFG, new byte[0]);
            // The reply is written into the caller's buffer rather than receiveBuffer, so ack must be
            // large enough for the whole frame.
            return SendQuadatiaCommand(command, ack, 2000, 2000);
        }

        public bool SetIRTKCfg(byte[] data)
        {
            byte[] command;
            if (Setting.HandleTime < 8)
                return true;

            // The caller's bytes are sent unchecked as the payload, so their layout must match
            // what the receiver expects for IRTKCFG.
            command = ConstructCommand(DataType.IRTKCFG, data);
            return SendQuadatiaCommand(command, receiveBuffer, 2000, 2000);
        }

        /// <summary>
        /// 设置基站
        /// </summary>
        /// <param name="quadatiaBaseProperty"></param>
        /// <returns></returns>
        public bool SetBase(QuadatiaBaseProperty quadatiaBaseProperty)
        {
            // Only updates local state here; the device is configured by the three calls below.
            // SetDataLink runs only if SetSetting succeeded, and SetVPNLink only if both did.
            Setting.WorkMode = WorkMode.BaseStation;
            Setting.SkyBaute = quadatiaBaseProperty.SkyBaute;
            Setting.Channel = quadatiaBaseProperty.Channel;
            Setting.DataLinkMode = quadatiaBaseProperty.DataLinkMode;
            Setting.V30Module.Power = quadatiaBaseProperty.RadioPower;
            // WirelessData is replaced by the Clone() result and marked as base, so SetDataLink
            // and SetVPNLink see the base role.
            WirelessData = (WirelessSetting)quadatiaBaseProperty.WirelessSetting.Clone();
            WirelessData.ThisIsBase = true; //表示是基准站
            if (SetSetting() && SetDataLink())
                return SetVPNLink();
            return false;
        }

        /// <summary>
        /// 设置流动站
        /// </summary>
        /// <param name="quadatiaRoverProperty"></param>
        /// <returns></returns>
        public bool SetRover(QuadatiaRoverProperty quadatiaRoverProperty)
        {
            bool isSetSettingSuccess, isSetDataLinkSuccess, isSetVPN;
            Setting.WorkMode = WorkMode.RoverStation;
            // Single-frequency cards keep the requested link mode. Other cards have HandleInternet
            // replaced by OuterDataLink, and every other mode passes through unchanged.
            if (Setting.GNSSCardIsSinleFrequency())
            {
                Setting.DataLinkMode = quadatiaRoverProperty.DataLinkMode;
            }
            else
            {
                if (quadatiaRoverProperty.DataLinkMode == DataLinKMode.HandleInternet)
                {
                    Setting.DataLinkMode = DataLinKMode.OuterDataLink;
                }
                else
                {
                    Setting.DataLinkMode = quadatiaRoverProperty.DataLinkMode;
                }
            }

            Setting.Channel = quadatiaRoverProperty.Channel;
            Setting.SkyBaute = quadatiaRoverProperty.SkyBaute;
            WirelessData = (WirelessSetting)quadatiaRoverProperty.WirelessSetting.Clone();
            WirelessData.ThisIsBase = false;

            // Unlike SetBase, all three steps run even if an earlier one fails. The result is true
            // only when every step succeeded.
            isSetSettingSuccess = SetSetting();

            isSetDataLinkSuccess = SetDataLink();

            isSetVPN = SetVPNLink();

            return isSetSettingSuccess && isSetDataLinkSuccess && isSetVPN;
        }

        /// <summary>
        /// 设置手簿接收机工作模式
        /// </summary>
        /// <param name="Direct"></param>
        /// <returns></returns>
        public bool SetDirect(bool Direct)
        {
            // Versions are matched by exact equality in this order: 5.1, 5 and 6, then the IRTK
            // check. Any other HandleTime returns false without sending.
            if (Setting.HandleTime == 5.1)
                return SetDirectNtrip(Direct);
            else if (Setting.HandleTime == 5)
                return SetDirect_GPRS(Direct);
            else if (Setting.HandleTime == 6)
                return SetDirect_4G(Direct);
            else if (Setting.isIRTK())
                return SetDirect_4G(Direct);
            else
                return false;
        }

        /// <summary>
        /// 断开手簿与接收机连接,关机
        /// </summary>
        public void Shutdown()
        {
            byte[] leaveData;
            int count = 0;
            // Only a negative HandleTime selects SET_SHUTDOWN_CM. All other values, including 0,
            // use LOW2SHUTDOWN_MASS.
            if (Setting.HandleTime < 0)
                leaveData = ConstructCommand(DataType.SET_SHUTDOWN_CM, new byte[0]);
            else
                leaveData = ConstructCommand(DataType.LOW2SHUTDOWN_MASS, new byte[0]);
            // The frame is sent three times with plain Send and no reply is awaited, so the method
            // cannot report whether the receiver shut down.
            for (; count < 3; count++)
            {
                Send(leaveData, 0, leaveData.Length);
            }
        }


        /// <summary>
        /// 判断接收机类型是否是IRTK
        /// </summary>
        public bool isIRTK()
        {
            // A missing Setting yields false rather than throwing. Otherwise the result is the
            // stored IsIRTKReceiver flag.
            if (Setting == null)
                return false;
            else
                return Setting.IsIRTKReceiver;
        }
        /// <summary>
        /// Also returns false when Setting is null, but otherwise delegates to Setting.isIRTK(),
        /// the same check SetDirect uses, rather than the IsIRTKReceiver flag.
        /// </summary>
        public bool isIRTKPlatform()
        {
            if (Setting == null)
                return false;
            else
                return Setting.isIRTK();
        }
    }
}
