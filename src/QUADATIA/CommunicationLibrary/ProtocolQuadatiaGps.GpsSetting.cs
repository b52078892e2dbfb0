/*
 * Reads the receiver's settings into Setting and writes a subset of them back, using one of two
 * reply layouts. ReadGpsSetting sends the first command and checks the first data byte of the
 * reply (offset 6). If that byte is nonzero, it parses a 7-character ID layout. If it is zero, it
 * sends the second command and parses an 8-character ID layout whose later fields sit further
 * along. The layout is kept in snLen, and WriteGpsSetting uses it to pick the matching command, so
 * a read should come before a write.
 */
using System;

namespace QUADATIA.CommunicationLibrary
{
    public partial class ProtocolQuadatiaGps : Protocol<QuadatiaGpsData>
    {
        private bool ReadGpsSetting()
        {
            // The request carries an empty payload, and the reply is placed in the shared
            // receiveBuffer, which every parse below indexes into.
            byte[] array = ConstructCommand(0xE323 ^ 0xE3a7, new byte[0]);
            if (!SendQuadatiaCommand(array, this.receiveBuffer, 4000, 2000))
            {
                return false;
            }
            // Reply data starts at byte 6, and every field offset below counts from there.
            int offset = 6;
            // A nonzero first data byte means this reply already holds the settings; zero means
            // the second command must be sent and its reply parsed instead.
            if (this.receiveBuffer[offset] != 0)
            {
                snLen = 7;
                Setting.ID = string.Empty;
                for (int i = offset; i < offset + snLen; i++)
                {
                    // Each byte becomes one char, so the ID is exactly snLen characters long,
                    // including any zero bytes.
                    Setting.ID += (char)this.receiveBuffer[i];
                }
                int index = offset + snLen;
                // Interval and Rate are stored in tenths; a byte of 15 becomes 1.5.
                Setting.Interval = (double)(this.receiveBuffer[index] / 10d);
                Setting.Rate = (double)(this.receiveBuffer[index + 1] / 10d);
                Setting.BordType = (GPSBordType)this.receiveBuffer[index + 2];
                Setting.Mode = (WorkMode)this.receiveBuffer[index + 3];
                Setting.DataLinkMode = (DataLinKMode)this.receiveBuffer[index + 4];
                Setting.Frequency = this.receiveBuffer[index + 5];
                Setting.SH = this.receiveBuffer[index + 6];
                Setting.FH = this.receiveBuffer[index + 7];
                Setting.Power = this.receiveBuffer[index + 8];
                Setting.Channel = this.receiveBuffer[index + 9];
                // The module status byte is read before the module fields at index+10..20 because
                // it decides whether those bytes are parsed at all.
                Setting.MU.StatusMark = (V30Module.ErrorMark)this.receiveBuffer[index + 21];
                // Only 1 and 2 are taken as sky values; any other byte, such as 0 or 3, falls back
                // to HIGH.
                if (this.receiveBuffer[index + 22] == 1 || this.receiveBuffer[index + 22] == 2)
                {
                    Setting.Sky = (SkyBaute)this.receiveBuffer[index + 22];
                }
                else
                {
                    Setting.Sky = SkyBaute.HIGH;
                }
                // When the status is None, the module bytes are ignored and defaults are applied
                // instead.
                if (Setting.MU.StatusMark == V30Module.ErrorMark.None)
                {
                    Setting.MU.SetDefaultError();
                }
                else
                {
                    Setting.MU.ID = string.Empty;
                    // The module ID is the 7 bytes at index+10 through index+16.
                    for (int k = index + 10; k < index + 17; k++)
                    {
                        Setting.MU.ID += (char)this.receiveBuffer[k];
                    }
                    Setting.MU.FirmwareVersion = this.receiveBuffer[index + 17] / 10d;
                    Setting.MU.HardwareVersion = this.receiveBuffer[index + 18] / 10d;
                    Setting.MU.Type = (V30Module.ModuleAllType)this.receiveBuffer[index + 19];
                    Setting.MU.Power = (V30Module.RadioPower)this.receiveBuffer[index + 20];
                }
                // Without RTK service support the flag bytes are not read, and RTKServiceInfo
                // keeps whatever it held before.
                if (!Setting.RTKServiceSupported)
                {
                    return true;
                }
                // The flags byte sits at index+25 and the device byte at index+26; bytes index+23
                // and index+24 are not read.
                int flags = index + 25;
                int device = index + 26;
                IRTKServiceInfo service = Setting.RTKServiceInfo;
                // Bits 0–4 of the flags byte map to five switches; for example, 0x05 turns on
                // diagnosis and update only.
                service.RemoteDiagnosisOn = ((this.receiveBuffer[flags] & 1) == 1);
                service.RemoteRemindOn = ((this.receiveBuffer[flags] & 2) == 2);
                service.RemoteUpdateOn = ((this.receiveBuffer[flags] & 4) == 4);
                service.RemoteRegistOn = ((this.receiveBuffer[flags] & 8) == 8);
                service.UsePPP = ((this.receiveBuffer[flags] & 16) == 16);
                // The low nibble is the device version, 0–15, and the high four bits are switches;
                // for example, 0x93 gives device 3 with SoundDIY and 3G on.
                service.Device = (IRTKServiceInfo.DeviceVersion)(this.receiveBuffer[device] & 15);
                service.SoundDIYOn = ((this.receiveBuffer[device] & 16) == 16);
                service.RemoteAssistOn = ((this.receiveBuffer[device] & 32) == 32);
                service.RemoteDownloadOn = ((this.receiveBuffer[device] & 64) == 64);
                service.CommunicateBy3GOn = ((this.receiveBuffer[device] & 128) == 128);
                return true;
            }
            else
            {
                // Set before the send, so snLen is 8 even if this second command then fails.
                snLen = 8;
                // This reply overwrites receiveBuffer, so every offset below refers to the second
                // reply, not the first.
                array = ConstructCommand(0xE327 ^ 0xE2FF, new byte[0]);
                if (!SendQuadatiaCommand(array, this.receiveBuffer, 4000, 2000))
                {
                    return false;
                }
                Setting.ID = string.Empty;
                for (int c = offset; c < offset + snLen; c++)
                {
                    Setting.ID += (char)this.receiveBuffer[c];
                }
                int index = offset + snLen;
                // In this layout bytes index..index+4 are skipped, and Interval and Rate are at
                // index+5 and index+6, again in tenths.
                Setting.Interval = (double)(this.receiveBuffer[index + 5] / 10d);
                Setting.Rate = (double)(this.receiveBuffer[index + 6] / 10d);
                // The language byte follows the rate, at index + 7.
                byte language = this.receiveBuffer[offset + snLen + 7];
                // 0 maps to English, 1 to Chinese, and every other value to Other.
                if (language == 0)
                {
                    Setting.LanguageVersion = ProductVerByLang.English;
                }
                else if (language == 1)
                {
                    Setting.LanguageVersion = ProductVerByLang.Chinese;
                }
                else
                {
                    Setting.LanguageVersion = ProductVerByLang.Other;
                }
                Setting.BordType = (GPSBordType)this.receiveBuffer[index + 9];
                Setting.Mode = (WorkMode)this.receiveBuffer[index + 15];
                Setting.DataLinkMode = (DataLinKMode)this.receiveBuffer[index + 16];
                Setting.Frequency = this.receiveBuffer[index + 17];
                Setting.SH = this.receiveBuffer[index + 18];
                Setting.FH = this.receiveBuffer[index + 19];
                Setting.Power = this.receiveBuffer[index + 20];
                Setting.Channel = this.receiveBuffer[index + 21];
                // The module block, sky byte and RTK flags sit 12 bytes later than in the first
                // layout; for example, status is at index+33 instead of index+21.
                Setting.MU.StatusMark = (V30Module.ErrorMark)this.receiveBuffer[index + 33];
                if (this.receiveBuffer[index + 34] == 1 || this.receiveBuffer[index + 34] == 2)
                {
                    Setting.Sky = (SkyBaute)this.receiveBuffer[index + 34];
                }
                else
                {
                    Setting.Sky = SkyBaute.HIGH;
                }
                if (Setting.MU.StatusMark == V30Module.ErrorMark.None)
                {
                    Setting.MU.SetDefaultError();
                }
                else
                {
                    Setting.MU.ID = string.Empty;
                    // The module ID is the 7 bytes at index+22 through index+28.
                    for (int k = index + 22; k < index + 29; k++)
                    {
                        Setting.MU.ID += (char)this.receiveBuffer[k];
                    }
                    Setting.MU.FirmwareVersion = this.receiveBuffer[index + 29] / 10d;
                    Setting.MU.HardwareVersion = this.receiveBuffer[index + 30] / 10d;
                    Setting.MU.Type = (V30Module.ModuleAllType)this.receiveBuffer[index + 31];
                    Setting.MU.Power = (V30Module.RadioPower)this.receiveBuffer[index + 32];
                }
                if (!Setting.RTKServiceSupported)
                {
                    return true;
                }
                // The flags byte is at index+37 and the device byte at index+38, with the same bit
                // meanings as in the first layout.
                int flags = index + 37;
                int device = index + 38;
                IRTKServiceInfo service = Setting.RTKServiceInfo;
                service.RemoteDiagnosisOn = ((this.receiveBuffer[flags] & 1) == 1);
                service.RemoteRemindOn = ((this.receiveBuffer[flags] & 2) == 2);
                service.RemoteUpdateOn = ((this.receiveBuffer[flags] & 4) == 4);
                service.RemoteRegistOn = ((this.receiveBuffer[flags] & 8) == 8);
                service.UsePPP = ((this.receiveBuffer[flags] & 16) == 16);
                service.Device = (IRTKServiceInfo.DeviceVersion)(this.receiveBuffer[device] & 15);
                service.SoundDIYOn = ((this.receiveBuffer[device] & 16) == 16);
                service.RemoteAssistOn = ((this.receiveBuffer[device] & 32) == 32);
                service.RemoteDownloadOn = ((this.receiveBuffer[device] & 64) == 64);
                service.CommunicateBy3GOn = ((this.receiveBuffer[device] & 128) == 128);
                return true;
            }
        }
        /// <summary>
        /// Sends a 7-byte payload; Frequency, Channel, SH, FH, Sky and the RTK flags are not part
        /// of it.
        /// </summary>
        private bool WriteGpsSetting()
        {
            byte[] array = new byte[7];
            // The double is truncated to a whole number before the byte cast, so 2.7 is written as
            // 2.
            array[0] = (byte)(int)Setting.Interval;
            array[1] = (byte)(int)Setting.Rate;
            array[2] = (byte)((int)Setting.BordType);
            array[3] = (byte)((int)Setting.Mode);
            // Slot 4 carries the module's radio power, not Setting.Power.
            array[4] = (byte)((int)Setting.MU.Power);
            array[5] = (byte)((int)Setting.DataLinkMode);
            // The last payload byte is always 255.
            array[6] = 255;
            // snLen is set only by ReadGpsSetting: 8 means the newer layout was detected, so
            // the write uses the same command as that read. Any other value, including the unset
            // default, falls back to the older command.
            if (snLen == 8)
            {
                byte[] array2 = ConstructCommand(0xE327 ^ 0xE2FF, array);
                // Returns only whether the send succeeded; the reply lands in receiveBuffer but is
                // not parsed.
                return SendQuadatiaCommand(array2, this.receiveBuffer, 4000, 2000);
            }
            byte[] array3 = ConstructCommand(0xE323 ^ 0xE3a7, array);
            return SendQuadatiaCommand(array3, this.receiveBuffer, 4000, 2000);
        }
    }
}
