/*
 * Handles board-level work for the Trimble protocol: resetting RTK, setting the elevation cutoff
 * and reading board information. Commands are built as lists of ITrimbleSerialize records, wrapped
 * by CreateApplicationFile and GetAppFileCommand, then written to the port. GetBoardInformation
 * puts the shared CTS run mode into Command, sends commands 74 and 6, and parses reply packets of
 * types 75 and 7 from a growing byte buffer until both arrive or 2000 ms pass. Results go into
 * Msg.GpsInformation.Data, which other parts of the class also read.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using static QUADATIA.CommunicationLibrary.Trimble;

namespace QUADATIA.CommunicationLibrary
{
    public partial class ProtocolTrimble:ProtocolGps
    {
        #region override
        /// <summary>
        /// Sends two application files. The first disables the GPS, GLONASS and BeiDou systems, and
        /// the second sets all three back to HeedHealth. The same three objects are reused, so
        /// after the list is cleared and refilled, the second file differs only in its flags.
        /// </summary>
        public override void ResetRTK()
        {
            List<ITrimbleSerialize> TrimbleCommand = new List<ITrimbleSerialize>();
            CommandGPS GnssCom = new CommandGPS();
            GnssCom.SVFlag = CommandSatelite.SVSTATES_FLAG.Disable;
            CommandGLONASS GlonassCom = new CommandGLONASS();
            GlonassCom.SVFlag = CommandSatelite.SVSTATES_FLAG.Disable;
            CommandBD BeidouCom = new CommandBD();
            BeidouCom.SVFlag = CommandSatelite.SVSTATES_FLAG.Disable;
            TrimbleCommand.Add(GnssCom);
            TrimbleCommand.Add(GlonassCom);
            TrimbleCommand.Add(BeidouCom);
            byte[] temp = Trimble.CreateApplicationFile(TrimbleCommand);
            byte[] data = Trimble.GetAppFileCommand(temp);
            Write(data, 0, data.Length);
            TrimbleCommand.Clear();
            Thread.Sleep(500);
            GnssCom.SVFlag = CommandSatelite.SVSTATES_FLAG.HeedHealth;
            GlonassCom.SVFlag = CommandSatelite.SVSTATES_FLAG.HeedHealth;
            BeidouCom.SVFlag = CommandSatelite.SVSTATES_FLAG.HeedHealth;
            TrimbleCommand.Add(GnssCom);
            TrimbleCommand.Add(GlonassCom);
            TrimbleCommand.Add(BeidouCom);
            temp = Trimble.CreateApplicationFile(TrimbleCommand);
            data = Trimble.GetAppFileCommand(temp);
            Write(data, 0, data.Length);
        }

        public override void Reset()
        {
            ResetTrimble(this);
        }

        /// <summary>
        /// Stores the cutoff in Msg and sends one general control record. Apart from the cutoff,
        /// its settings are fixed: 1 Hz rate, PDOP mask 7, all solution types and low-latency RTK.
        /// </summary>
        public override void SetEcutoff(int ecutoff)
        {
            List<ITrimbleSerialize> TrimbleCommand = new List<ITrimbleSerialize>();
            Msg.GpsInformation.Data.Ecutoff = ecutoff;
            GeneralControlRecord Gps = new GeneralControlRecord();
            // The cast keeps only the low byte. For example, 15 stays 15, but 300 becomes 44.
            Gps.ElevlationMask = (byte)ecutoff;
            Gps.MeasurementRate = MeasurementRate.Hz1;
            Gps.PdopMask = 7;
            Gps.Pse = Positioning_Solution_Filter.ALL_TYPE;
            Gps.RtkMode = RtkMode.LOW_LATENCY;
            TrimbleCommand.Add(Gps);
            byte[] temp = Trimble.CreateApplicationFile(TrimbleCommand);
            byte[] data = Trimble.GetAppFileCommand(temp);
            Write(data, 0, data.Length);
        }

        public override void SetRefType(RefType newType)
        {

        }

        /// <summary>
        /// 获取主板基本信息
        /// </summary>
        /// <param name="GpsInfo">基本信息对象</param>
        /// <returns>成功读取返回true,失败返回false</returns>
        public override bool GetBoardInformation(ref GpsInformation GpsInfo)
        {
            if (!_comm.IsOpen)
                return false;
            // Clears stale input so that the parser below starts from the replies to these
            // commands.
            DiscardReceivedData();
            Msg.GpsInformation.Data.Glonass = true;
            // The previous mode is restored only if command mode is not reached within 500 ms.
            // Every other exit sets Data mode.
            CommTransStatus.RunMode lastRunMode = CTS.Mode;
            CTS.Mode = CommTransStatus.RunMode.Command;
            if (!WaitForCommandMode(500))
            {
                CTS.Mode = lastRunMode;
                return false;
            }
            Msg.GpsInformation.Data.Sbas = true;
            // Both requests go out in one write. The loop below expects their replies as packet
            // types 75 and 7.
            byte[] cmd74 = Trimble.CreateTrimbleCommand(74, null);
            byte[] cmd6 = Trimble.CreateTrimbleCommand(6, null);
            List<byte> Data = new List<byte>();
            Data.AddRange(cmd74);
            Data.AddRange(cmd6);
            byte[] datas = Data.ToArray();
            int lngStand = Environment.TickCount;
            List<byte> blockBytes = new List<byte>();
            _comm.Write(datas, 0, datas.Length);
            bool ecutoffReceived = false;
            bool versionReceived = false;
            // One 2000 ms window, measured with Environment.TickCount, covers all reading and
            // parsing.
            while (Environment.TickCount - lngStand < 2000)
            {
                int count = _comm.BytesToRead;
                if (count == 0)
                {
                    Thread.Sleep(100);
                    continue;
                }
                byte[] recbyte = new byte[count];
                _comm.Read(recbyte, 0, count);
                blockBytes.AddRange(recbyte);
                while (true)
                {
                    // In a frame, byte 0 is the start value 2, byte 2 is the type and byte 3 is
                    // the payload length n. The whole frame is n+6 bytes and ends with 3 at index
                    // n+5. For example, n = 20 gives a 26-byte frame with its end marker at index
                    // 25.
                    if (blockBytes.Count <= 3)
                    {
                        Thread.Sleep(100);
                        break;
                    }
                    // Resynchronises by dropping bytes until a start value is at the front.
                    if (blockBytes[0] != 2)
                    {
                        blockBytes.RemoveAt(0);
                        continue;
                    }
                    byte packetLength = blockBytes[3];
                    // A type 75 reply carries the cutoff at byte 4. It is also handed to
                    // ParseOptionRecord with offset 16.
                    if (blockBytes[2] == 75 && blockBytes.Count >= packetLength + 6)
                    {
                        // A frame of full length without its end marker is kept, and the loop
                        // waits for more bytes instead of dropping it.
                        if (blockBytes[packetLength + 5] != 3)
                        {
                            Thread.Sleep(100);
                            break;
                        }
                        GpsInfo.Ecutoff = blockBytes[4];
                        Msg.GpsInformation.Data.Ecutoff = blockBytes[4];
                        ParseOptionRecord(blockBytes.ToArray(), 16);
                        blockBytes.RemoveRange(0, packetLength + 6);
                        ecutoffReceived = true;
                        // If a complete version frame already follows in the buffer, it is
                        // consumed here, so both replies can be handled in one pass.
                        if (blockBytes.Count > 3 && blockBytes[0] == 2)
                        {
                            packetLength = blockBytes[3];
                            if (blockBytes[2] == 7
                                && blockBytes.Count >= packetLength + 6
                                && blockBytes[packetLength + 5] == 3)
                            {
                                ReadVersionRecord(blockBytes, packetLength);
                                versionReceived = true;
                            }
                        }
                    }
                    else if (blockBytes[2] == 7 && blockBytes.Count >= packetLength + 6)
                    {
                        if (blockBytes[packetLength + 5] != 3)
                        {
                            Thread.Sleep(100);
                            break;
                        }
                        ReadVersionRecord(blockBytes, packetLength);
                        versionReceived = true;
                    }
                    else if (blockBytes[2] != 75 && blockBytes[2] != 7)
                    {
                        blockBytes.RemoveAt(0);
                        continue;
                    }
                    else
                    {
                        Thread.Sleep(100);
                        break;
                    }
                    // Returns true only after both the cutoff and version replies have been
                    // parsed.
                    if (ecutoffReceived && versionReceived)
                    {
                        CTS.Mode = CommTransStatus.RunMode.Data;
                        return true;
                    }
                }
            }
            // Timed out without both replies.
            CTS.Mode = CommTransStatus.RunMode.Data;
            return false;
        }

        /// <summary>
        /// Reads 8 serial-number characters starting at index 4 and 5 version digits starting at
        /// index 20. The digits are read as a number divided by 100, so "00450" becomes 4.5. The
        /// Bd2 flag and DEabeqHaAJ are set from that version. The frame is then removed from the
        /// buffer.
        /// </summary>
        private void ReadVersionRecord(List<byte> blockBytes, byte packetLength)
        {
            char[] SN2 = new char[8];
            for (int i = 0; i < 8; i++)
            {
                SN2[i] = (char)blockBytes[i + 4];     //序列号
            }
            Msg.GpsInformation.Data.SN = new string(SN2);
            char[] SN = new char[5];
            for (int i = 0; i < 5; i++)
            {
                SN[i] = (char)blockBytes[i + 20];
            }
            double dbVersion = Convert.ToDouble(new string(SN)) / 100.0d;
            Msg.GpsInformation.Data.Firmware = dbVersion.ToString("");
            //确认为3S主板
            if (dbVersion >= FW_3SYSTEM
                || dbVersion == 0.18
                || (dbVersion >= FW_3SYSTEM_TEST && dbVersion < 1d))
            {
                DEabeqHaAJ = dbVersion >= FW_GSOF48;
                Msg.GpsInformation.Data.Bd2 = true;
            }
            blockBytes.RemoveRange(0, packetLength + 6);
        }

        /// <summary>
        /// Fills Msg from an already known GPSProperty and firmware string without sending anything
        /// to the board. Sbas is always set to true, and the method always returns true.
        /// </summary>
        public override bool GetBordInformationNoCmd(GPSProperty GpsInfo, string firmWare)
        {
            Msg.GpsInformation.Data.InType = GpsInfo.InType;
            Msg.GpsInformation.Data.Firmware = firmWare;
            Msg.GpsInformation.Data.OutType = GpsInfo.OutType;
            Msg.GpsInformation.Data.Ecutoff = GpsInfo.Ecutoff;
            Msg.GpsInformation.Data.Bd2 = GpsInfo.Bd2;
            Msg.GpsInformation.Data.Sbas = true;
            Msg.GpsInformation.Data.Glonass = GpsInfo.Glonass;
            Msg.GpsInformation.Data.UseBd2 = GpsInfo.UseBd2;
            Msg.GpsInformation.Data.UseGlonass = GpsInfo.UseGlonass;
            return true;
        }
        #endregion override
    }
}
