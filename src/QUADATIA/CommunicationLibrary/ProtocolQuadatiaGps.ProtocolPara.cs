/*
 * Reads and writes the device's wireless and network parameter block over the command channel, and
 * sends two one-value settings. GetProtocolPara sends a GetParameterEx request and copies fixed
 * offsets of the shared receiveBuffer into WirelessData. It also sets ThisIsNewGC from the
 * reported length. SetProtocolPara packs the same fields back at the same positions, shifted down
 * by six bytes. Its payload size depends on GS_COMMAND support and on ThisIsNewGC, so reading
 * before writing decides the layout. SetLc and SetNoiseFilter each send a small payload and read
 * any reply from the same receiveBuffer.
 */
using System;

namespace QUADATIA.CommunicationLibrary
{
    public partial class ProtocolQuadatiaGps : Protocol<QuadatiaGpsData>
    {
        /// <summary>
        /// 获取参数
        /// </summary>
        /// <returns></returns>
        bool GetProtocolPara()
        {
            byte[] cmd = ConstructCommand(EnumProtocol.GetParameterEx, new byte[0]);
            if (!SendQuadatiaCommand(cmd, receiveBuffer, 1500, 500))
            {
                return false;
            }
            // The length is read from bytes 4–5. The payload starts at byte 6, which is offset 0
            // of the block SetProtocolPara builds; for example, IP is at 12 here and at 6 there.
            int length = BitConverter.ToUInt16(receiveBuffer, 4);
            WirelessData.Server = (WirelessSetting.ServerType)receiveBuffer[6];
            WirelessData.Wireless = (WirelessSetting.WirelessType)receiveBuffer[7];
            // City number and port arrive high byte first. The two bytes are swapped so
            // BitConverter on a little-endian host gives the right value; for example, bytes 0x12,
            // 0x34 give 0x1234.
            byte[] value = new byte[2];
            value[0] = receiveBuffer[9];
            value[1] = receiveBuffer[8];
            WirelessData.CityNumber[0] = BitConverter.ToUInt16(value, 0);
            WirelessData.CityNumber[1] = receiveBuffer[10];
            WirelessData.WorkGroup = receiveBuffer[11];
            Array.Copy(receiveBuffer, 12, WirelessData.IP, 0, 4);
            value[0] = receiveBuffer[17];
            value[1] = receiveBuffer[16];
            WirelessData.Port = BitConverter.ToUInt16(value, 0);
            WirelessData.ThisIsBase = receiveBuffer[18] == 1 ? true : false;
            for (int i = 0; i < 16; i++)
            {
                WirelessData.CallNumber[i] = (char)receiveBuffer[i + 19];
            }
            Array.Clear(WirelessData._Apn, 0, 30);
            char[] userNameAndPassword = new char[30];
            for (int i = 0; i < 30; i++)
            {
                WirelessData._Apn[i] = (char)receiveBuffer[i + 35];
                userNameAndPassword[i] = (char)receiveBuffer[i + 65];
                WirelessData.CorsNode[i] = (char)receiveBuffer[i + 95];
            }
            // A reply longer than 160 bytes marks the newer layout. That layout makes
            // SetProtocolPara send a 190-byte payload with room for a longer credential.
            if (length > 160)
            {
                ThisIsNewGC = true;
            }
            else
            {
                ThisIsNewGC = false;
            }

            // A zero at position 28 followed by 0xAA means the credential continues at bytes
            // 166–195. The 58-char result keeps chars 0–27, and the loop overwrites the two marker
            // slots with the continuation (28 + 30 = 58).
            if (userNameAndPassword[28] == 0 && userNameAndPassword[29] == 0xAA)
            {
                WirelessData.UserNameAndPassword = new char[58];
                Array.Copy(userNameAndPassword, WirelessData.UserNameAndPassword, 30);
                for (int i = 0; i < 30; i++)
                {
                    WirelessData.UserNameAndPassword[i + 28] = (char)receiveBuffer[i + 166];
                }
            }
            else
            {
                WirelessData.UserNameAndPassword = new char[30];
                Array.Copy(userNameAndPassword, WirelessData.UserNameAndPassword, 30);
            }
            // The URL fields are read only from replies longer than 125 bytes. Shorter replies
            // leave UseUrl and Url with their previous values.
            if (length > 125)
            {
                WirelessData.UseUrl = receiveBuffer[125] == 1 ? true : false;
                char[] url = new char[40];
                for (int i = 0; i < 40; i++)
                {
                    url[i] = (char)receiveBuffer[i + 126];
                }
                WirelessData.Url = new string(url);
            }

            return true;
        }
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <returns></returns>
        bool SetProtocolPara()
        {
            WirelessSetting ws = WirelessData;
            byte[] data = null;
            bool extended = true;
            byte[] cmd;
            // The payload is 119 bytes without GS_COMMAND support, with no URL or extended
            // credential. It is 160 bytes with the URL, and 190 bytes on the newer layout. A
            // credential longer than 30 chars on the older layout is refused with a message.
            if (SupportCommand.Exsit(Setting, SupportCommand.SCL2.GS_COMMAND))
            {
                if (ThisIsNewGC)
                {
                    data = new byte[190];
                }
                else if (WirelessData.UserNameAndPassword.Length <= 30)
                {
                    data = new byte[160];
                }
                else
                {
                    MessageDialog.Show(TextResource.UserNameAndPasswordTooLong);
                    return false;
                }
            }
            else
            {
                data = new byte[119];
                extended = false;
            }
            data[0] = (byte)ws.Server;
            data[1] = (byte)ws.Wireless;
            data[2] = (byte)(ws.CityNumber[0] >> 8);
            data[3] = (byte)ws.CityNumber[0];
            data[4] = (byte)ws.CityNumber[1];
            data[5] = (byte)ws.WorkGroup;
            Array.Copy(ws.IP, 0, data, 6, 4);
            data[10] = (byte)((ushort)ws.Port >> 8);
            data[11] = (byte)ws.Port;
            data[12] = ws.ThisIsBase ? (byte)1 : (byte)0;
            for (int i = 0; i < 16; i++)
            {
                data[i + 13] = (byte)WirelessData.CallNumber[i];
            }
            for (int i = 0; i < 30; i++)
            {
                data[i + 29] = (byte)WirelessData._Apn[i];
                data[i + 89] = (byte)WirelessData.CorsNode[i];
            }
            // Only 29 chars go in; byte 88 is zeroed next as the terminator of the 59–88 field.
            for (int i = 0; i < 29; i++)
            {
                data[i + 59] = (byte)WirelessData.UserNameAndPassword[i];
            }
            data[88] = 0;
            if (SupportCommand.Exsit(Setting, SupportCommand.SCL2.GS_COMMAND))
            {
                data[119] = WirelessData.UseUrl ? (byte)1 : (byte)0;
                for (int i = 0; i < 40; i++)
                {
                    data[i + 120] = (byte)WirelessData._url[i];
                }
            }
            // For a split credential, bytes 87–88 carry the 0/0xAA marker that GetProtocolPara
            // checks. The continuation from char 28 goes to byte 160. For example, a 58-char
            // credential puts chars 0–27 at 59–86 and chars 28–57 at 160–189, and byte 189 is then
            // forced to zero.
            if (WirelessData.UserNameAndPassword.Length >= 30 && extended)
            {
                data[87] = 0;
                data[88] = 0xAA;
                for (int i = 0; i < 30 && i + 28 < WirelessData.UserNameAndPassword.Length; i++)
                {
                    data[i + 160] = (byte)WirelessData.UserNameAndPassword[i + 28];
                }
                data[189] = 0;
            }
            cmd = ConstructCommand(EnumProtocol.SetParameterEx, data);
            return SendQuadatiaCommand(cmd, receiveBuffer, 4000, 3000);
        }
        /// <summary>
        /// Sends a single byte, 1 for true and 0 for false.
        /// </summary>
        bool SetLc(bool value)
        {
            byte[] data = new byte[1];
            if (value)
            {
                data[0] = 1;
            }
            else
            {
                data[0] = 0;
            }
            byte[] cmd = ConstructCommand(EnumProtocol.SetLcFlag, data);
            return SendQuadatiaCommand(cmd, receiveBuffer, 1500, 5000);
        }
        bool SetNoiseFilter(int value)
        {
            // Level and value are reset to -1 first, so a failed send or a status-1 reply leaves
            // these sentinels in place.
            Setting.NoiseFilterLevel = -1;
            Setting.NoiseFilterValue = -1d;
            byte[] data = new byte[4];
            // The level is cut to its low byte, and the three 0xFF bytes fill the rest of the
            // payload.
            data[0] = (byte)value;
            data[1] = 0xFF;
            data[2] = 0xFF;
            data[3] = 0xFF;
            byte[] cmd = ConstructCommand(EnumProtocol.SetNoiseFilter, data);
            if (!SendQuadatiaCommand(cmd, receiveBuffer, 2000, 70000))
            {
                return false;
            }
            Setting.NoiseFilterStatus = (BRCReturnStatus)receiveBuffer[7];
            // Status 1 returns without reading bytes 8–9. Any other status stores the reported
            // level and value.
            if (receiveBuffer[7] == 1)
            {
                return true;
            }
            Setting.NoiseFilterLevel = receiveBuffer[8];
            Setting.NoiseFilterValue = receiveBuffer[9];
            return true;
        }
    }
}
