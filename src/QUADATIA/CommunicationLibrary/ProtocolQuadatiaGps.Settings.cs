/*
 * Reads and writes receiver configuration over the Quadatia command protocol, sending each public
 * call to a handler chosen by Setting.VersionType (5, 5.1, 6) or Setting.IsH32. When no handler
 * matches, a dispatcher calls GetVersion and checks once more. It returns false if GetVersion
 * fails or the second check also misses. The VPN and IRTK methods build commands directly with
 * ConstructCommand and SendQuadatiaCommand, and every exchange reads its reply from the shared
 * receiveBuffer. SetDataLink(ws) puts a clone of the new wireless settings in place, writes the
 * link and VPN settings, and restores the previous settings if either write fails.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;

namespace QUADATIA.CommunicationLibrary
{
    public partial class ProtocolQuadatiaGps : Protocol<QuadatiaGpsData>
    {
        /// <summary>
        /// 读取GPS配置时，对不同类型的GPS采取不同的读取方式，获取GPS版本号并记录在Setting.VersionType
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean GetSetting()
        {
            // The loop makes two passes. The first uses the cached VersionType. If nothing
            // matches, GetVersion is called and the second pass checks the version again. If there
            // is still no match, the method falls through to false.
            for (int i = 0; i < 2; i++)
            {
                if (Setting.VersionType == 5)
                    return GetSetting_V5();
                if (Setting.VersionType == 5.1)
                    return GetSetting_V51();
                // This is tested after 5 and 5.1, so IsH32 only chooses the H32 handler when
                // VersionType is neither of those.
                if (Setting.VersionType == 6 || Setting.IsH32)
                    return H32_GetSetting();
                if (!GetVersion())
                    return false;
            }
            return false;
        }

        /// <summary>
        /// 读GPS电台音量
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean GetGpsVol()
        {
            for (int i = 0; i < 2; i++)
            {
                // Only version 5 has a dedicated volume reader.
                if (Setting.VersionType == 5)
                    return GetGpsVol_V5();
                if (Setting.VersionType == 5.1)
                    return GetSetting_V51();
                if (Setting.VersionType == 6 || Setting.IsH32)
                    return H32_GetSetting();
                if (!GetVersion())
                    return false;
            }
            return false;
        }

        /// <summary>
        /// 设置GPS配置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean SetSetting()
        {
            for (int i = 0; i < 2; i++)
            {
                if (Setting.VersionType == 5)
                    return SetSetting_V5();
                if (Setting.VersionType == 5.1)
                    return SetSetting_V51();
                if (Setting.VersionType == 6 || Setting.IsH32)
                    return H32_SetSetting();
                if (!GetVersion())
                    return false;
            }
            return false;
        }

        /// <summary>
        /// 读GPS电台频段
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean GetRadioFrq()
        {
            for (int i = 0; i < 2; i++)
            {
                if (Setting.VersionType == 5)
                    return GetRadioFrq_V5();
                if (Setting.VersionType == 5.1)
                    return GetRadioFrq_V51();
                if (Setting.VersionType == 6 || Setting.IsH32)
                    return H32_GetRadioFrq();
                if (!GetVersion())
                    return false;
            }
            return false;
        }

        /// <summary>
        /// 根据电台频道设置发射频率
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetBestRadioChannel(int channel)
        {
            for (int i = 0; i < 2; i++)
            {
                if (Setting.VersionType == 5)
                    return GetBestRadoChannel_V5(channel);
                if (Setting.VersionType == 5.1)
                    return GetBestRadioChannel_V51(channel);
                if (Setting.VersionType == 6 || Setting.IsH32)
                    return H32_GetBestRadioChannel(channel);
                if (!GetVersion())
                    return false;
            }
            return false;
        }

        /// <summary>
        /// 读取数据链路
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetDataLink()
        {
            for (int i = 0; i < 2; i++)
            {
                if (Setting.VersionType == 5)
                    return GetDataLink_V5();
                // Version 5.1 receivers use the SiRFIII data-link reader.
                if (Setting.VersionType == 5.1)
                    return SiRFIII_GetDataLink();
                if (Setting.VersionType == 6 || Setting.IsH32)
                    return H32_GetDataLink();
                if (!GetVersion())
                    return false;
            }
            return false;
        }
       
        /// <summary>
        /// 读取VPN网络
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetVPNLink()
        {
            Byte[] hexData;            
            Int32 index;

            // VPN credentials exist only on version 5.1 or 6 with hardware 3.7 or newer, or on
            // H32. Other receivers return true without any I/O.
            if (((Setting.VersionType == 5.1 || Setting.VersionType == 6) && Setting.HardwareVersion >= 3.7)
                || Setting.IsH32)
            {
                // An empty payload makes QUAT_NET a query. SetVPNLink sends the same command with
                // a 100-byte payload to write.
                hexData = new Byte[0];
                hexData = ConstructCommand(COMMAND.QUAT_NET, hexData);

                if (!SendQuadatiaCommand(hexData, receiveBuffer, 4000, 2000))
                    return false;

                // The reply length is little-endian in bytes 4–5. For example, [4]=0x64 and
                // [5]=0x00 give 100. Shorter replies are rejected because the username and
                // password together need 100 bytes starting at offset 6.
                index = receiveBuffer[5] * 256 + receiveBuffer[4];

                if (index < 100)
                    return false;

                try
                {
                    // Each 50-byte field is decoded as UTF-8 and copied into a 50-char array. If
                    // decoding yields fewer than 50 chars, Array.Copy throws and the catch returns
                    // false.
                    Array.Copy(Encoding.UTF8.GetString(receiveBuffer, 6, 50).ToCharArray(),
                        WirelessData.NetUserName, 50);
                    Array.Copy(Encoding.UTF8.GetString(receiveBuffer, 56, 50).ToCharArray(),
                        WirelessData.NetPassword, 50);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 设置数据链路
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean SetDataLink(WirelessSetting ws)
        {
            // If the settings are equal, no command is sent at all.
            if (WirelessData.Equals(ws))
                return true;

            // A clone is kept so that the in-memory settings can be rolled back if the device
            // rejects the new ones.
            WirelessSetting backUpSetting = (WirelessSetting)WirelessData.Clone();
            WirelessData = (WirelessSetting)ws.Clone();

            Boolean result = SetDataLink();
            // The non-short-circuit &= means SetVPNLink still runs even when SetDataLink has
            // failed.
            result &= SetVPNLink();

            if (!result)
            {
                // Only the in-memory copy is restored. A write that succeeded on the device is not
                // undone.
                WirelessData = backUpSetting;
            }
            return result;
        }

        /// <summary>
        /// 设置数据链路
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean SetDataLink()
        {
            for (int i = 0; i < 2; i++)
            {
                if (Setting.VersionType == 5)
                    return SetDataLink_V5();
                if (Setting.VersionType == 5.1)
                    return SiRFIII_SetDataLink();
                if (Setting.VersionType == 6 || Setting.IsH32)
                    return H32_SetDataLink();
                if (!GetVersion())
                    return false;
            }
            return false;
        }

        /// <summary>
        /// 设置GSM VPN 网络
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean SetVPNLink()
        {
            Byte[] hexData;

            if (((Setting.VersionType == 5.1 || Setting.VersionType == 6) && Setting.HardwareVersion >= 3.7)
                || Setting.IsH32)
            {
                // Payload layout: bytes 0–49 hold the username and bytes 50–99 the password, one
                // byte per char with only its low 8 bits kept. Both arrays must hold at least 50
                // chars.
                hexData = new Byte[100];

                for (int i = 0; i < 50; i++)
                {
                    hexData[i] = (Byte)WirelessData.NetUserName[i];
                    hexData[i + 50] = (Byte)WirelessData.NetPassword[i];
                }

                hexData = ConstructCommand(COMMAND.QUAT_NET, hexData);

                return SendQuadatiaCommand(hexData, receiveBuffer, 4000, 2000);
            }

            return true;
        }

        /// <summary>
        /// 读取智能手簿‘智能工具’配置信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean GetIRTKSetting()
        {
            Byte[] hexData = new Byte[0];
            Byte[] buf = new byte[2];
            Int32 index;

            // Receivers below version 8 have no IRTK parameters. The method reports success
            // without any I/O.
            if (Setting.VersionType < 8)
                return true;
         
            hexData = ConstructCommand(COMMAND.QIRTK_PARA, hexData);

            if (!SendQuadatiaCommand(hexData, receiveBuffer, 4000, 2000))
                return false;

            // The reply payload starts at offset 6: voice type, correction permit, alarm, auto
            // power-off, then the 4G flag. The fence name follows as 20 encoded bytes at offsets
            // 11–30.
            Setting.VoiceType = (IRTKVoiceType)receiveBuffer[6];
            Setting.PermitCorrect = receiveBuffer[7] == 1;
            Setting.AlarmType = receiveBuffer[8] == 1;
            Setting.UseAutoPowerOff = receiveBuffer[9] == 1;
            Setting.IsCellMessage4G = receiveBuffer[10] == 1;
            Setting.CellFenceName = Encoding.GetEncoding(QuadatiaGpsSetting.ENCODENAME).GetString(receiveBuffer, 11, 20);

            // The payload length is in bytes 4–5. Byte 36 is read only when the length is above
            // 30, so shorter replies leave EnableBluetooth unchanged.
            index = receiveBuffer[4] + receiveBuffer[5] * 256;
            if (index > 30)
            {
                Setting.EnableBluetooth = receiveBuffer[36];
            }
            // The frequency is stored big-endian at bytes 31–32. The bytes are swapped so that
            // BitConverter reads it correctly on a little-endian machine. For example, [31]=0x01
            // and [32]=0x2C give 300.
            buf[1] = receiveBuffer[31];
            buf[0] = receiveBuffer[32];
            Setting.CellMessageFrequency = BitConverter.ToChar(buf, 0);

            return true;
        }

        /// <summary>
        /// 设置智能手簿‘智能工具’配置信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetIRTKSetting()
        {
            Byte[] hexData;
            Int32 i;
            byte[] cellNames;

            if (Setting.VersionType < 8)
                return true;

            // The payload is pre-filled with 0xFF. This leaves bytes 27–29, byte 31 and any unused
            // fence-name bytes set to 0xFF.
            hexData = new byte[32];
            for (i = 0; i < hexData.Length; i++)
            {
                hexData[i] = 0xFF;
            }

            hexData[0] = (Byte)Setting.VoiceType;
            hexData[1] = (Byte)(Setting.AlarmType ? 1 : 0);
            hexData[2] = (Byte)(Setting.PermitCorrect ? 1 : 0);
            hexData[3] = (Byte)(Setting.EnableIRTK ? 1 : 0);
            hexData[4] = (Byte)(Setting.IsCellMessage4G ? 1 : 0);

            // The name uses the same encoding that GetIRTKSetting uses to decode it.
            cellNames = Encoding.GetEncoding(QuadatiaGpsSetting.ENCODENAME).GetBytes(Setting.CellFenceName);
            // Names are cut to 20 bytes, and a multi-byte character can be split. Shorter names
            // keep the 0xFF padding.
            Array.Copy(cellNames, 0, hexData, 5, (cellNames.Length > 20) ? 20 : cellNames.Length);
            // The high byte is written first, so 300 becomes 0x01, 0x2C. This matches the order
            // GetIRTKSetting reads.
            hexData[25] = (Byte)(Setting.CellMessageFrequency >> 8);
            hexData[26] = (Byte)Setting.CellMessageFrequency;
            // The cast keeps only the low 8 bits of AlarmBelow.
            hexData[30] = (Byte)Setting.AlarmBelow;

            hexData = ConstructCommand(COMMAND.UIRTK_PARA, hexData);
            // The reply in receiveBuffer is not inspected. A completed exchange counts as success.
            if (!SendQuadatiaCommand(hexData, receiveBuffer, 4000, 2000))
                return false;

            return true;
        }
    }
}
