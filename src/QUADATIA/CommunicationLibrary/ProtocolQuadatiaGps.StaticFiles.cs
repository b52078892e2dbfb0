/*
 * Queries and controls a GPS board's static recording and file storage over a request/reply
 * protocol. Each method builds a packet with ConstructCommand, sends it with SendQuadatiaCommand,
 * and then reads fixed byte offsets from the shared receiveBuffer. Every command overwrites that
 * buffer, so a reply must be read before the next command is sent. When sending fails, each method
 * returns false, and most of them leave their ref outputs unchanged. GetID writes Setting.ID, and
 * snLen selects which command it uses.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace QUADATIA.CommunicationLibrary
{
    public partial class ProtocolQuadatiaGps : Protocol<QuadatiaGpsData>
    {
        /// <summary>
        /// 获取静态文件夹信息列表的方法
        /// </summary>
        /// <param name="startIndex">从第startIndex开始读取</param>
        /// <param name="length">长度为length的信息列表</param>
        /// <returns></returns>
        public bool Static_GetFileList(uint startIndex, int length, ref List<string> fileNameList, ref List<DateTime> fileCreateList, ref List<int> fileSizeList, ref uint len)
        {
            string filename;
            byte[] sloadreq;
            char[] basename;
            char[] extname;
            int i;
            int j;
            uint buffer;
            int year;
            uint mon;
            uint day;
            uint hour;
            uint min;
            uint sec;
            //从静态数据中获取文件列表具体流程：
            //指定开始下载的序号和需要下载的长度，发送命令到GPS板，
            //板会返回文件列表长度以及各个文件的列表信息
            sloadreq = new byte[3];
            // The payload is byte 0 = entry count (cast to byte, so 300 becomes 44), then the
            // first two bytes of BitConverter output for startIndex. On a little-endian host these
            // are the low 16 bits.
            sloadreq[0] = (byte)(length);
            Buffer.BlockCopy(BitConverter.GetBytes(startIndex), 0, sloadreq, 1, 2);
            byte[] sreq = ConstructCommand(CMD_STATIC_FILE_LIST, sloadreq);
            // On failure, len and the three lists are left as the caller passed them.
            if (!SendQuadatiaCommand(sreq, receiveBuffer, 5000, 2000))
            {
                return false;
            }
            // Bytes 4-5 are a little-endian byte count, and each entry is 32 bytes. For example,
            // 0x0140 = 320 bytes gives 10 entries.
            len = (uint)((receiveBuffer[5]<<8 | receiveBuffer[4])/32);//接下来要下载的文件列表长度
            // Caps the count so entry reads, which start at offset 6, never run past the end of
            // receiveBuffer.
            uint maxLen = receiveBuffer.Length > 6 ? (uint)((receiveBuffer.Length - 6) / 32) : 0;
            if (len > maxLen)
            {
                len = maxLen;
            }
            // Each 32-byte entry at 6+i*32 follows the FAT directory layout: name 0-7, extension
            // 8-10, time 14-15, date 16-17, size 28-31. The lists are appended to, never cleared.
            for (i = 0; i < len; i++)
            {
                basename = new char[8];
                extname = new char[3];
                for (j = 0; j < 8; j++)
                {
                    basename[j] = (char)receiveBuffer[6 + i * 32 + j];
                }
                for (j = 0; j < 3; j++)
                {
                    extname[j] = (char)receiveBuffer[14 + i * 32 + j];
                }
                // Bytes are copied as chars unchanged, so space padding stays in the name, for
                // example "LOG     .DAT".
                filename = new string(basename) + "." + new string(extname);
                fileNameList.Add(filename);

                // The size is read from entry offset 28 in host byte order.
                fileSizeList.Add((int)BitConverter.ToUInt32(receiveBuffer, 6 + i * 32 + 28));

                byte[] sloadreq2 = new byte[2];
                sloadreq2[0] = receiveBuffer[6 + i * 32 + 16];
                sloadreq2[1] = receiveBuffer[6 + i * 32 + 17];
                // Packed DOS date: day in bits 0-4, month in bits 5-8, year in bits 9-15. Month is
                // clamped to 1..12 and day is raised to at least 1, but day has no upper clamp.
                buffer = BitConverter.ToUInt16(sloadreq2, 0);
                mon = (buffer >> 5) & 0x000F;
                if (mon < 1) mon = 1;
                else if (mon > 12) mon = 12;
                day = buffer & 0x001F;
                if (day < 1) day = 1;

                buffer = 0;
                sloadreq2[0] = receiveBuffer[6 + i * 32 + 14];
                sloadreq2[1] = receiveBuffer[6 + i * 32 + 15];
                buffer = BitConverter.ToUInt16(sloadreq2, 0);
                // Packed DOS time: seconds/2 in bits 0-4, minutes in bits 5-10, hours in bits
                // 11-15. For example, 0x6A3C gives 13:17:56. Out-of-range fields become 0.
                sec = (buffer & 0x001F) * 2;
                if (sec < 0) sec = 0;
                else if (sec > 58) sec = 0;
                min = (buffer >> 5) & 0x003F;
                if (min < 0) min = 0;
                else if (min > 59) min = 0;
                hour = buffer >> 11;
                if (hour < 0) hour = 0;
                else if (hour > 23) hour = 0;
                buffer = 0;
                sloadreq2[0] = receiveBuffer[6 + i * 32 + 16];
                sloadreq2[1] = receiveBuffer[6 + i * 32 + 17];
                buffer = BitConverter.ToUInt16(sloadreq2, 0);
                // The masked field is already 0..127, so the modulo and the else branch never
                // change it. Years fall in 1980..2107.
                year = (int)((buffer & 0xFE00) >> 9) % 128;
                if (year <= 127) year += 1980;
                else year = 1980;
                // A day invalid for its month, such as 31 in month 2, throws. The fields are then
                // printed and no date is added, so fileCreateList can end up shorter than
                // fileNameList and the indexes stop lining up.
                try
                {
                    fileCreateList.Add(new DateTime(year, (int)mon, (int)day, (int)hour, (int)min, (int)sec));
                }
                catch (System.ArgumentOutOfRangeException)
                {
                    Console.WriteLine(year + "" + mon + "" + day + "" + hour + "" + min + "" + sec);
                }
                //ok，文件信息被读取
            }
            return true;
        }

        public bool Static_DeleteFile(string[] files, out int lastError)
        {
            // 指定静态文件目录名
            byte[] sload;
            // An empty or missing array, or more than 8 names, returns false with lastError 0 and
            // sends nothing.
            if (files == null || files.Length <= 0)
            {
                lastError = 0;
                return false;
            }
            if (files.Length > 8) // 最多只支持8个文件
            {
                lastError = 0;
                return false;
            }
            else
            {
                // Each name occupies exactly 8 bytes of the payload.
                sload = new byte[files.Length * 8];
            }
            for (int j = 0; j < files.Length; j++)
            {
                string filename = files[j];
                // Encoding uses the system default code page, so a multibyte character may be cut
                // off at the 8-byte boundary.
                int len = Encoding.Default.GetBytes(filename).Length;
                byte[] sstr = Encoding.Default.GetBytes(filename);

                // 长度大于8则取前8个字节
                for (int i = 0; i < (len > 8 ? 8 : len); i++)
                {
                    sload[j * 8 + i] = sstr[i];
                }
                // 长度小于8则补空格
                for (int i = len; i < 8; i++)
                {
                    sload[j * 8 + i] = 32; // ASCII码的空格
                }
            }
            // 构造带长度的字节命令
            byte[] sreq = ConstructCommand(CMD_DELETE_STATIC_FILE, sload);
            // Deletion is given 60-second timeouts. lastError is taken from reply byte 6 whether
            // or not the send succeeded.
            if (!SendQuadatiaCommand(sreq, receiveBuffer, 60000, 60000))
            {
                lastError = receiveBuffer[6];
                return false;
            }
            lastError = receiveBuffer[6];
            return true;
        }

        /// <summary>
        /// 获取静态状态
        /// </summary>
        public bool Static_IsRecording(ref bool isRecording)
        {
            // Uses the same reply that Static_RecordingState parses, but reads only the status
            // byte.
            byte[] sreq = ConstructCommand(CMD_GET_STATIC_STATE, new byte[0]);
            if (!SendQuadatiaCommand(sreq, receiveBuffer, 4000, 2000))
            {
                return false;
            }
            byte buffer = receiveBuffer[14];
            // Recording counts only when byte 14 is 1.
            if (buffer == 1)
            {
                isRecording = true;
            }
            else
            {
                isRecording = false;
            }
            return true;
        }

        public bool Static_SetStatic(int interval, int cutoff)
        {
            byte[] sreq1 = new byte[2];
            // Both values are cast to byte, so only their low 8 bits are sent.
            sreq1[0] = (byte)interval; //采样间隔
            sreq1[1] = (byte)cutoff; //截止高度角
            byte[] sReq = ConstructCommand(CMD_STATIC_SET, sreq1);
            return SendQuadatiaCommand(sReq, receiveBuffer, 4000, 2000);
        }

        public bool Static_GetStatic(ref int interval, ref int cutoff)
        {
            // Uses the same command code as Static_SetStatic but with an empty payload. Reply byte
            // 6 is the interval and byte 7 is the cutoff angle.
            byte[] sreq = ConstructCommand(CMD_STATIC_SET, new byte[0]);
            if (!SendQuadatiaCommand(sreq, receiveBuffer, 4000, 2000))
            {
                return false;
            }
            interval = receiveBuffer[6];
            cutoff = receiveBuffer[7];
            return true;
        }

        public bool Static_RecordingState(ref string filename, ref DateTime create_time, ref uint record_seconds, ref uint file_size, ref bool is_recording)
        {
            byte[] sloadreq = new byte[2];
            char[] basename;
            int i;
            ushort buffer;
            int year = 0;
            int mon;
            int day;
            int hour;
            int min;
            int sec;
            byte[] sreq = ConstructCommand(CMD_GET_STATIC_STATE, new byte[0]);
            if (!SendQuadatiaCommand(sreq, receiveBuffer, 4000, 2000))
            {
                return false;
            }
            //文件名
            basename = new char[8];
            // Bytes 6-13 hold the name. ".dat" is always appended, and any padding is kept.
            for (i = 0; i < 8; i++)
            {
                basename[i] = (char)receiveBuffer[6 + i];
            }
            filename = new string(basename) + ".dat";
            // 当前文件的建立时间
            sloadreq[0] = receiveBuffer[20];
            sloadreq[1] = receiveBuffer[19];
            // Byte 19 becomes the high byte on a little-endian host, the opposite order from
            // Static_GetFileList. The DOS date packing is the same.
            buffer = BitConverter.ToUInt16(sloadreq, 0);
            mon = (buffer & 0x01E0) >> 5;
            if (mon < 1) mon = 1;
            else if (mon > 12) mon = 12;
            day = buffer & 0x001F;
            if (day < 1) day = 1;

            buffer = 0;
            sloadreq[0] = receiveBuffer[22];
            sloadreq[1] = receiveBuffer[21];
            buffer = BitConverter.ToUInt16(sloadreq, 0);
            // The time word comes from bytes 21 (high) and 22 (low), using the same DOS time
            // packing as the file list.
            sec = (buffer & 0x001F) * 2;
            if (sec < 0) sec = 0;
            else if (sec > 58) sec = 0;
            min = (buffer & 0x07E0) >> 5;
            if (min < 0) min = 0;
            else if (min > 59) min = 0;
            hour = (buffer & 0xF800) >> 11;
            if (hour < 0) hour = 0;
            else if (hour > 23) hour = 0;
            buffer = 0;
            sloadreq[0] = receiveBuffer[20];
            sloadreq[1] = receiveBuffer[19];
            buffer = BitConverter.ToUInt16(sloadreq, 0);
            // The "+0" has no effect, so this is a plain shift by 9. The year is 1980..2107.
            year = ((buffer & 0xFE00) >> 9+0) % 128;
            if (year <= 127) year += 1980;
            else year = 1980;
            // The time is shifted forward 8 hours, and the date moves with it past midnight.
            // If the fields form no valid date, create_time keeps whatever the caller passed in.
            try
            {
                create_time = new DateTime(year, mon, day, hour, min, sec).AddHours(8);
            }
            catch (System.ArgumentOutOfRangeException)
            {
            }


            //已经录制的时间
            record_seconds = (uint)receiveBuffer[23] * 256 * 256 * 256 + (uint)receiveBuffer[24] * 256 * 256 + (uint)receiveBuffer[25] * 256 + receiveBuffer[26];

            //当前文件大小
            file_size = (uint)receiveBuffer[15] * 256 * 256 * 256 + (uint)receiveBuffer[16] * 256 * 256 + (uint)receiveBuffer[17] * 256 + receiveBuffer[18];

            //录制状态
            if (receiveBuffer[14] == 1)
                is_recording = true;
            else
                is_recording = false;
            // record_seconds (bytes 23-26) and file_size (bytes 15-18) are assembled big-endian,
            // for example 00 00 01 2C = 300. is_recording is true only when byte 14 equals 1.
            return true;
        }

        /// <summary>
        /// 获取无线模式状态的方法
        /// </summary>
        public bool GetNetConnectStatus(ref byte netType, ref byte netConnectStep, ref byte netConnectStatus)
        {
            // Connection type, step and status are copied raw from reply bytes 6, 7 and 8.
            byte[] sreq = ConstructCommand(CMD_GET_NETCONNECT_STATE, new byte[0]);
            if (!SendQuadatiaCommand(sreq, receiveBuffer, 4000, 2000))
            {
                return false;
            }
            int index = 6;
            netType = receiveBuffer[index];
            netConnectStep = receiveBuffer[index + 1];
            netConnectStatus = receiveBuffer[index + 2];
            return true;
        }

        public bool GetID()
        {
            byte[] sreq;
            byte[] decoded;
            int start;
            int i;
            // With an 8-byte serial length, the ID is read from config reply bytes 6-13, one char
            // per byte.
            if (snLen == 8)
            {
                sreq = ConstructCommand(CMD_CONFIG_GET, new byte[0]);
                if (!SendQuadatiaCommand(sreq, receiveBuffer, 4000, 2000))
                {
                    return false;
                }
                start = 6;
                Setting.ID = String.Empty;
                for (i = start; i < (start + snLen); i++)
                {
                    Setting.ID += (char)receiveBuffer[i];
                }
                return true;
            }
            // Otherwise a heartbeat is sent. Reply bytes 7-25 are XORed with 0xAA into a 19-byte
            // array, and the ID is built from the first 7 of those bytes.
            sreq = ConstructCommand(CMD_GPS_HEARTBEAT, new byte[0]);
            if (!SendQuadatiaCommand(sreq, receiveBuffer, 4000, 2000))
            {
                return false;
            }
            decoded = new byte[19];
            for (i = 7; i < 26; i++)
            {
                decoded[i - 7] = (byte)(receiveBuffer[i] ^ 0xAA);
            }
            Setting.ID = Encoding.Default.GetString(decoded, 0, 7);
            // Setting.ID has already been overwritten at this point. false is returned only when
            // the decoded string is empty.
            if (Setting.ID == String.Empty)
            {
                return false;
            }
            return true;
        }
    }
}
