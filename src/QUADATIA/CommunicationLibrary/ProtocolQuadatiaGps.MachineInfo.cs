/*
 * Sends configuration and control commands to a GPS receiver and reads back its replies. Each
 * method builds a payload, frames it with ConstructCommand, sends it through SendQuadatiaCommand
 * into the shared receiveBuffer, and then reads reply fields at fixed byte offsets. Getmachineinfo
 * fills WirelessData and sets ThisIsNewGC. SendQuadatiaData2 writes WirelessData back using the
 * same field layout and reads ThisIsNewGC to choose its frame size, so the 190-byte form is only
 * chosen after a read has set that flag. The other methods switch the module's power, send an hour
 * value, and start or stop static observation.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace QUADATIA.CommunicationLibrary
{
    public partial class ProtocolQuadatiaGps : Protocol<QuadatiaGpsData>
    {
        // 读取仪器开机信息
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool Getmachineinfo()
        {
            // Reads the receiver's start-up network settings into WirelessData; the reply lands in
            // receiveBuffer and fields are taken at fixed offsets from it.
            byte[] cmdb = ConstructCommand(FunctionType.FT_GET_CONFIG, new byte[0]);
            if (!SendQuadatiaCommand(cmdb, receiveBuffer, 4000, 2000))
            {
                // If the send fails, WirelessData and ThisIsNewGC keep their earlier values.
                return false;
            }
            else
            {
                byte[] Temp;
                char[] UserNameAndPassword;
                char[] UrlChars;

                // The payload starts at offset 6, so each reply offset here is the writer's pData
                // index plus 6; for example, Server is reply byte 6 and pData[0]. BitConverter
                // reads this length in host byte order.
                int dataLength = BitConverter.ToInt16(receiveBuffer, 4);
                WirelessData.Server = (WirelessSetting.ServerType)receiveBuffer[6];
                WirelessData.Wireless = (WirelessSetting.WirelessType)receiveBuffer[7];
                // The two bytes are swapped so that BitConverter on a little-endian host reads
                // them big-endian, matching how SendQuadatiaData2 writes them. For example, bytes
                // 0x01,0x2C give 300.
                Temp = new byte[2];
                Temp[0] = receiveBuffer[9];
                Temp[1] = receiveBuffer[8];
                WirelessData.CityNumber[0] = BitConverter.ToInt16(Temp, 0);
                WirelessData.CityNumber[1] = receiveBuffer[10];
                WirelessData.WorkGroup = receiveBuffer[11];
                Buffer.BlockCopy(receiveBuffer, 12, WirelessData.IP, 0, 4);
                // Port is big-endian at 16..17. Values above 32767 come back negative from
                // ToInt16, but the writer's UInt16 cast restores the same two bytes.
                Temp[0] = receiveBuffer[17];
                Temp[1] = receiveBuffer[16];
                WirelessData.Port = BitConverter.ToInt16(Temp, 0);
                WirelessData.ThisIsBase = (receiveBuffer[18] == 1);
                // CallNumber occupies reply bytes 19..34, with each byte widened to a char.
                for (int i = 0; i < 16; i++)
                {
                    WirelessData.CallNumber[i] = (char)receiveBuffer[i + 19];
                }
                Array.Clear(WirelessData._Apn, 0, 30);
                UserNameAndPassword = new char[30];
                // Three 30-byte fields sit back to back: APN at 35..64, credentials at 65..94, and
                // CORS node at 95..124.
                for (int i = 0; i < 30; i++)
                {
                    WirelessData._Apn[i] = (char)receiveBuffer[i + 35];
                    UserNameAndPassword[i] = (char)receiveBuffer[i + 65];
                    WirelessData.CorsNode[i] = (char)receiveBuffer[i + 95];
                }
                // A payload longer than 160 bytes means the longer layout, which SendQuadatiaData2
                // later relies on to pick a 190-byte frame.
                ThisIsNewGC = dataLength > 160;
                // A zero byte 28 with 170 in byte 29 marks extended credentials (as the writer puts
                // them): the first 28 chars stay and 30 more are read from offset 166, giving 58
                // chars in all.
                if ((UserNameAndPassword[28] == 0) && (UserNameAndPassword[29] == 170))
                {
                    WirelessData.UserNameAndPassword = new char[58];
                    // This copy includes chars 28 and 29, which hold the marker, but the loop
                    // below overwrites them from index 28 onward.
                    Array.Copy(UserNameAndPassword, WirelessData.UserNameAndPassword, 30);
                    for (int i = 0; i < 30; i++)
                    {
                        WirelessData.UserNameAndPassword[i + 28] = (char)receiveBuffer[i + 166];
                    }
                }
                else
                {
                    WirelessData.UserNameAndPassword = new char[30];
                    Array.Copy(UserNameAndPassword, WirelessData.UserNameAndPassword, 30);
                }
                // When the length is 125 or less, UseUrl and Url keep whatever they held before.
                // Url keeps any trailing zero chars, because new string does not trim them.
                if (dataLength > 125)
                {
                    WirelessData.UseUrl = (receiveBuffer[125] == 1);
                    UrlChars = new char[40];
                    for (int i = 126; i < 166; i++)
                    {
                        UrlChars[i - 126] = (char)receiveBuffer[i];
                    }
                    WirelessData.Url = new string(UrlChars);
                }
                return true;
            }
        }

        // 设置开机配置信息
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SendQuadatiaData2()
        {
            WirelessSetting _wirelessSetting = WirelessData;
            byte[] pData;
            bool UseOrNO = true;
            // A receiver that reports GS_COMMAND gets a 190-byte frame when ThisIsNewGC is set.
            // Otherwise it gets a 160-byte frame, but only if the credentials fit in 30 chars; if
            // they do not, nothing is sent and the method returns false.
            if (Setting.HasSupport && (Setting.Support.data2 & SupportCommand.SCL2.GS_COMMAND) == SupportCommand.SCL2.GS_COMMAND)
            {
                if (ThisIsNewGC)
                {
                    pData = new byte[190];
                }
                else if (WirelessData.UserNameAndPassword.Length <= 30)
                {
                    pData = new byte[160];
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Without GS_COMMAND the frame stops after the CORS node at byte 118, and UseOrNO
                // blocks the extended-credential block.
                pData = new byte[119];
                UseOrNO = false;
            }
            // This layout mirrors Getmachineinfo's offsets minus 6. City number and port are
            // written high byte first.
            pData[0] = (byte)_wirelessSetting.Server;
            pData[1] = (byte)_wirelessSetting.Wireless;
            pData[2] = (byte)(_wirelessSetting.CityNumber[0] >> 8);
            pData[3] = (byte)_wirelessSetting.CityNumber[0];
            pData[4] = (byte)_wirelessSetting.CityNumber[1];
            pData[5] = (byte)_wirelessSetting.WorkGroup;
            Buffer.BlockCopy(_wirelessSetting.IP, 0, pData, 6, 4);
            pData[10] = (byte)((UInt16)_wirelessSetting.Port >> 8);
            pData[11] = (byte)_wirelessSetting.Port;
            pData[12] = (byte)(_wirelessSetting.ThisIsBase ? 1 : 0);
            for (int i = 0; i < 16; i++)
            {
                pData[i + 13] = (byte)WirelessData.CallNumber[i];
            }
            for (int i = 0; i < 30; i++)
            {
                pData[i + 29] = (byte)WirelessData._Apn[i];
                pData[i + 89] = (byte)WirelessData.CorsNode[i];
            }
            // Only 29 credential chars go to bytes 59..87, and byte 88 is zeroed, so the field
            // ends with a zero byte.
            for (int i = 0; i < 29; i++)
            {
                pData[i + 59] = (byte)WirelessData.UserNameAndPassword[i];
            }
            pData[88] = 0;
            if (Setting.HasSupport && (Setting.Support.data2 & SupportCommand.SCL2.GS_COMMAND) == SupportCommand.SCL2.GS_COMMAND)
            {
                // The URL flag at 119 and 40 URL chars at 120..159 are written only in the 160-
                // and 190-byte frames. The chars come from _url, not from Url.
                pData[119] = (byte)(WirelessData.UseUrl ? 1 : 0);
                for (int i = 0; i < 40; i++)
                {
                    pData[i + 120] = (byte)WirelessData._url[i];
                }
            }
            // This writes the marker that Getmachineinfo checks: 0 at byte 87 and 170 at byte 88.
            // Chars 28..56 then go to bytes 160..188, so for a 58-char array index 28 lands at
            // 160, and byte 189 ends with zero.
            if (WirelessData.UserNameAndPassword.Length > 30 && UseOrNO)
            {
                pData[87] = 0;
                pData[88] = 170;
                for (int i = 0; i < 29; i++)
                {
                    pData[i + 160] = (byte)WirelessData.UserNameAndPassword[i + 28];
                }
                pData[189] = 0;
            }

            // The write uses the same function code as the read in Getmachineinfo, but here it
            // carries a payload.
            byte[] command = ConstructCommand(FunctionType.FT_GET_CONFIG, pData);
            return SendQuadatiaCommand(command, receiveBuffer, 4000, 3000);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SendQuadatiaData1(bool isOpen)
        {
            byte[] pUndefined;
            // The single payload byte is 0 to switch the module off and 1 to switch it on.
            if (!isOpen)
            {
                byte[] cData = new byte[1];
                cData[0] = 0;
                pUndefined = ConstructCommand(FunctionType.FT_MODEL_POWER_ONOFF, cData);
            }
            else
            {
                byte[] cData = new byte[1];
                cData[0] = 1;
                pUndefined = ConstructCommand(FunctionType.FT_MODEL_POWER_ONOFF, cData);
            }
            return SendQuadatiaCommand(pUndefined, receiveBuffer, 1500, 5000);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SendQuadatiaData3(int hourvalue)
        {
            // Both values are reset to -1 so they stay -1 unless a reply with a status other than
            // 1 supplies them.
            Setting.data4 = -1;
            Setting.BartAntHeat = -1;
            byte[] cData = new byte[4];

            // Only the low byte of hourvalue is sent, so 300 becomes 44. The other three bytes are
            // sent as 0xFF.
            cData[0] = (byte)hourvalue;
            cData[1] = 0xff;
            cData[2] = 0xff;
            cData[3] = 0xff;
            byte[] command = ConstructCommand(FunctionType.FT_SET_MACH_ID, cData);
            if (SendQuadatiaCommand(command, receiveBuffer, 2000, 70000))
            {
                // The status comes from reply byte 7. Bytes 8 and 9 are stored only when the
                // status is not 1.
                Setting.data = (BRCReturnStatus)receiveBuffer[7];
                if (receiveBuffer[7] != 1)
                {
                    Setting.data4 = receiveBuffer[8];
                    Setting.BartAntHeat = receiveBuffer[9];
                }
            }
            else return false;

            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Static_Start(UInt16 antH_MM, string filename, out int lastError)//静态观测
        {
            byte[] cData;
            byte[] Filename;

            lastError = 0;
            cData = new byte[10];

            // An empty name makes the first eight bytes 0xFF. Bytes 8 and 9 are still overwritten
            // with the antenna height below. filename must not be null, because the else branch
            // reads filename.Length.
            if (filename == string.Empty)
            {
                for (int j = 0; j < cData.Length; j++)
                {
                    cData[j] = 0xff;
                }
            }
            else
            {
                // The name is cut to 8 chars and padded with spaces (32), so "AB" becomes A, B and
                // six spaces. ASCII encoding turns non-ASCII chars into '?'.
                int len = Math.Min(filename.Length, 8);
                Filename = System.Text.Encoding.ASCII.GetBytes(filename);

                for (int i = 0; i < len; i++)
                {
                    cData[i] = Filename[i];
                }

                for (int j = len; j < 8; j++)
                {
                    cData[j] = 32;
                }
            }

            // GetBytes uses host order, so on a little-endian host 1500 mm (0x05DC) is sent as
            // 0xDC,0x05. Unlike the configuration fields above, this value is not swapped.
            byte[] tempAnt = BitConverter.GetBytes(antH_MM);

            for (int j = 0; j < 2; j++)
            {
                cData[8 + j] = tempAnt[j];
            }

            byte[] command = ConstructCommand(FunctionType.FT_STATIC_START, cData);
            if (SendQuadatiaCommand(command, receiveBuffer, 5000, 2000))
            {
                // The device's code from reply byte 6 is returned through lastError, and the
                // method still returns true when that code is nonzero. On a failed send lastError
                // stays 0.
                lastError = receiveBuffer[6];
            }
            else
            {
                return false;
            }
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Static_Stop()//静态观测停止
        {
            byte[] cData;
            cData = new byte[0];
            // Stopping needs no parameters, so the payload is empty.
            byte[] command = ConstructCommand(FunctionType.FT_STATIC_STOP, cData);
            return SendQuadatiaCommand(command, receiveBuffer, 4000, 2000);
        }

    }
}
