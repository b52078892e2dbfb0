/*
 * Configures a GPS receiver over the serial link in _comm and appends debug traces to text files
 * under the log folder. TestConnect puts the shared CTS mode into Command, sends the request built
 * by Trimble.CreateTrimbleCommand(6, null), then scans the incoming bytes for a framed 0x07 reply
 * that fills the serial number and firmware in Msg. SetBase and SetRover each build an ordered
 * list of Trimble records and serialize it with CreateApplicationFile and then GetAppFileCommand.
 * They write the result, set the base flag on Msg and return true without reading any reply. The
 * two logging helpers are called from nowhere in this code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;


namespace QUADATIA.CommunicationLibrary
{
    public partial class ProtocolTrimble : ProtocolGps
    {
        /// <summary>
        /// 写入文件
        /// </summary>
        /// <param name="header"></param>
        /// <param name="data"></param>
        private void SendFile(string header, byte[] data)
        {
            // The path is built by plain concatenation, so Env.HomeDir must end with a directory
            // separator for the file to land inside Log.
            string filepath = Env.HomeDir + @"Log\" + "Util.out";
            StreamWriter fs = null;
            // The file is appended to if it exists and created otherwise, so traces pile up across
            // calls.
            if (File.Exists(filepath))
            {
                fs = File.AppendText(filepath);
            }
            else
            {
                fs = File.CreateText(filepath);
            }
            fs.WriteLine(header);
            // Each byte goes on its own line in decimal, so the bytes {2, 255} become the lines
            // "2" and "255" under the header.
            foreach (byte b in data)
            {
                fs.WriteLine("{0}", b);
            }
            fs.Flush();
            fs.Close();
        }

        /// <summary>
        /// 发送追加文本文件
        /// </summary>
        /// <param name="content"></param>
        private void SendCheckString(string content)
        {
            // Same append-or-create pattern as SendFile, writing one line per call.
            string path = Env.HomeDir +@"Log\"+"Trimble.txt";
            StreamWriter fs = null;
            if (File.Exists(path))
            {
                fs = File.AppendText(path);
            }
            else
            {
                fs = File.CreateText(path);
            }
            fs.WriteLine("{0}", content);
            fs.Flush();
            fs.Close();
        }

        /// <summary>
        /// 探测GPS，获取序列号和固件版本。
        /// </summary>
        /// <returns></returns>
        public override bool TestConnect()
        {
            // A closed port fails at once, before the run mode is touched.
            if (!_comm.IsOpen)
            {
                return false;
            }

            // The old mode is kept only for the early exit below; the success and timeout paths
            // set Data instead of restoring it.
            CommTransStatus.RunMode oldMode = CTS.Mode;
            CTS.Mode = CommTransStatus.RunMode.Command;
            if (!WaitForCommandMode(500))
            {
                CTS.Mode = oldMode;
                return false;
            }

            byte[] rsp = Trimble.CreateTrimbleCommand(6, null);
            // The reply has a 2000 ms window measured from just before the request is written.
            int time0 = Environment.TickCount;

            // Bytes build up here across reads, so a reply split over several reads can still be
            // put together.
            List<byte> id41Msg = new List<byte>();

            _comm.Write(rsp, 0, rsp.Length);

            byte[] tempr;
            int s;

            while (Environment.TickCount - time0 < 2000)
            {
                // With nothing waiting, the loop sleeps 100 ms and polls again.
                s = _comm.BytesToRead;
                if (s == 0)
                {
                    Thread.Sleep(100);
                    continue;
                }
                tempr = new byte[s];
                _comm.Read(tempr, 0, s);

                id41Msg.AddRange(tempr);

                //找0x02
                while (id41Msg.Count > 3 && id41Msg[0] != 0x02)
                {
                    id41Msg.RemoveAt(0);
                }

                // As read here, a frame has 0x02 at index 0, its type at index 2 and a data length
                // len at index 3, with data from index 4 and 0x03 at index len+5. For len = 30 the
                // frame needs 36 bytes, with 0x03 at index 35.
                while (id41Msg.Count > 3)
                {
                    int len = id41Msg[3];
                    // Only a type 0x07 reply with its full length received and 0x03 in the end
                    // position is accepted; a partial one waits for more bytes, and anything else
                    // is dropped up to the next 0x02, until the 2000 ms window runs out.
                    if (id41Msg[2] == 0x07
                        && id41Msg.Count >= len + 6
                        && id41Msg[len + 5] == 0x03)
                    {
                        int n;
                        // The serial number is the first 8 data bytes, indices 4 to 11, with each
                        // byte cast straight to a char.
                        char[] sn = new char[8];
                        for (n = 0; n < 8; n++)
                        {
                            sn[n] = (char)id41Msg[n + 4];
                        }
                        Msg.GpsInformation.Data.SN = new string(sn);

                        // Firmware comes from indices 20 to 24, which must be five digits for
                        // int.Parse. For example "00312" parses to 312 and is stored as 3.12.
                        char[] VerSion = new char[5];
                        for (n = 0; n < 5; n++)
                        {
                            VerSion[n] = (char)id41Msg[n + 20];
                        }

                        Msg.GpsInformation.Data.Firmware = (int.Parse(new string(VerSion)) / 100d).ToString();
                        CTS.Mode = CommTransStatus.RunMode.Data;

                        return true;
                    }
                    // A 0x07 frame that is still incomplete breaks out of the inner loop, keeping
                    // its bytes so the next read can complete it.
                    if (id41Msg[2] == 0x07 && id41Msg.Count < len + 6)
                    {
                        break;
                    }
                    // Dropping the current 0x02 lets the scan below move on to the next 0x02.
                    id41Msg.RemoveAt(0);
                    while (id41Msg.Count > 3 && id41Msg[0] != 0x02)
                    {
                        id41Msg.RemoveAt(0);
                    }
                }
                Thread.Sleep(100);
            }
            // On timeout the mode goes to Data and the probe reports failure.
            CTS.Mode = CommTransStatus.RunMode.Data;
            return false;
        }

        /// <summary>
        /// 设置三代机的差分格式或基站
        /// </summary>
        public override bool SetBase(BaseProperty baseProperty, ref string LastErrorString)
        {
            // Records go into the list in this order: the ALLMSG command at MS_OFF on port 2, the
            // correction output record, the base position, general control, serial port, Base
            // survey mode and tracking.
            List<Trimble.ITrimbleSerialize> cmdList = new List<Trimble.ITrimbleSerialize>();

            Trimble.Command n = new Trimble.Command();
            n.Frequency = Trimble.CommandFrequency.MS_OFF;
            n.ID = Trimble.CommandTypes.ALLMSG;
            n.port = 2;

            Trimble.BaseNode bn = new Trimble.BaseNode();
            bn.Latitude = baseProperty.BLH84.B;
            bn.Longitude = baseProperty.BLH84.L;
            bn.Altitude = baseProperty.BLH84.H;

            Trimble.Command m = null;
            Trimble.CommandRtcm rtcm = null,
                rtcm30 = null,
                rtcm32 = null;
            Trimble.CommandCmr cmr = null,
                cmrx = null;

            Trimble.CommandFrequency fr;
            // Corrections are output every 1000 ms, or every 2000 ms in UHF mode.
            fr = Trimble.CommandFrequency.MS___1000;
            if (baseProperty.IsUHFMode)
            {
                fr = Trimble.CommandFrequency.MS___2000;
            }

            // Each case creates one record in m and sets its fields through a typed local. Only m
            // is added to the list. RTCM23, the NovAtel types and any other value fall to the
            // default RTCM record, whose flag depends on whether the base type is RTD.
            switch (baseProperty.RefType_Out)
            {
                case RefType.RTCM30:
                    m = new Trimble.CommandRtcm();
                    rtcm30 = (Trimble.CommandRtcm)m;
                    rtcm30.port = 2;
                    rtcm30.Frequency = fr;
                    rtcm30.Flag = Trimble.CommandRtcm.RTCM_FLAG.RTCM_3;
                    break;
                case RefType.CMR:
                    m = new Trimble.CommandCmr();
                    cmr = (Trimble.CommandCmr)m;
                    cmr.port = 2;
                    cmr.Frequency = fr;
                    // CMR uses the Standard flag in UHF mode and Compatiable4000 otherwise.
                    if (baseProperty.IsUHFMode)
                    {
                        cmr.Flag = Trimble.CommandCmr.CMR_FLAG.Standard;
                    }
                    else
                    {
                        cmr.Flag = Trimble.CommandCmr.CMR_FLAG.Compatiable4000;
                    }
                    break;
                case RefType.sCMRx:
                    m = new Trimble.CommandCmr();
                    cmrx = (Trimble.CommandCmr)m;
                    cmrx.port = 2;
                    cmrx.Frequency = fr;
                    cmrx.Flag = Trimble.CommandCmr.CMR_FLAG.sCMRx;
                    break;
                case RefType.RTCM32:
                    m = new Trimble.CommandRtcm();
                    rtcm32 = (Trimble.CommandRtcm)m;
                    rtcm32.port = 2;
                    rtcm32.Frequency = fr;
                    rtcm32.Flag = Trimble.CommandRtcm.RTCM_FLAG.RTCM3_2;
                    break;
                case RefType.RTCM23:
                case RefType.NovAtel:
                case RefType.NovAtelx:
                default:
                    m = new Trimble.CommandRtcm();
                    rtcm = (Trimble.CommandRtcm)m;
                    rtcm.port = 2;
                    rtcm.Frequency = fr;
                    if (baseProperty.BaseType == BaseType.RTD)
                    {
                        rtcm.Flag = (Trimble.CommandRtcm.RTCM_FLAG)10;
                    }
                    else
                    {
                        rtcm.Flag = (Trimble.CommandRtcm.RTCM_FLAG)9;
                    }
                    break;
            }

            Trimble.GeneralControlRecord gn = new Trimble.GeneralControlRecord();
            // ecutoff is cast to byte, so a value above 255 wraps; 256 becomes 0.
            gn.ElevlationMask = (byte)baseProperty.ecutoff;
            gn.MeasurementRate = Trimble.MeasurementRate.Hz1;
            gn.Pse = Trimble.Positioning_Solution_Filter.ALL_TYPE;
            gn.RtkMode = Trimble.RtkMode.LOW_LATENCY;

            Trimble.SerialPortSetting sp = new Trimble.SerialPortSetting();
            // Port 2 is set to 19200 baud with no parity, the same port the correction record
            // writes to.
            sp.Baudrate = Trimble.Baudrate.BR_19200;
            sp.Parity = Trimble.Parity.None;
            sp.Port = 2;

            Trimble.SurveyMode mode = new Trimble.SurveyMode();
            mode.SMT = Trimble.SurveyMode.SurveyModeType.Base;
            Trimble.Tracking tracking = new Trimble.Tracking();
            tracking.GlonassL1_CA = baseProperty.IsUsingGlonassRef;
            tracking.BD_B1 = tracking.BD_B2 = baseProperty.IsUsingBD2Ref;        //使用BD2

            cmdList.Add(n);
            cmdList.Add(m);
            cmdList.Add(bn);
            cmdList.Add(gn);
            cmdList.Add(sp);
            cmdList.Add(mode);
            cmdList.Add(tracking);

            // The records are serialized in list order into one application file, which
            // GetAppFileCommand then wraps for sending.
            byte[] content = Trimble.CreateApplicationFile(cmdList);

            byte[] rsp = Trimble.GetAppFileCommand(content);

            // Nothing is read back, so the method returns true as long as the write does not
            // throw.
            Write(rsp, 0, rsp.Length);

            ((TrimbleData)Msg).m_bl_IsBase = true;
            // BLH84 is set through the type name, so the base coordinates are kept at type level
            // rather than on Msg.
            TrimbleData.BLH84 = baseProperty.BLH84;

            return true;
        }

        /// <summary>
        /// 设置接收机工作在流动站模式
        /// </summary>
        /// <returns></returns>		
        public override bool SetRover(RoverProperty roverProperty)
        {
            // The order here is the ALLMSG command at MS_OFF, general control, serial port, Rover
            // survey mode, an optional GGA output, tracking and SBAS.
            List<Trimble.ITrimbleSerialize> cmdList = new List<Trimble.ITrimbleSerialize>();

            Trimble.Command n = new Trimble.Command();
            n.Frequency = Trimble.CommandFrequency.MS_OFF;
            n.ID = Trimble.CommandTypes.ALLMSG;
            n.port = 2;
            cmdList.Add(n);

            Trimble.GeneralControlRecord gn = new Trimble.GeneralControlRecord();
            gn.ElevlationMask = (byte)roverProperty.ecutoff;
            gn.MeasurementRate = Trimble.MeasurementRate.Hz1;
            gn.Pse = Trimble.Positioning_Solution_Filter.ALL_TYPE;
            gn.RtkMode = Trimble.RtkMode.LOW_LATENCY;

            Trimble.SerialPortSetting sp = new Trimble.SerialPortSetting();
            sp.Baudrate = Trimble.Baudrate.BR_19200;
            sp.Parity = Trimble.Parity.None;
            sp.Port = 2;

            Trimble.SurveyMode mode = new Trimble.SurveyMode();
            mode.SMT = Trimble.SurveyMode.SurveyModeType.Rover;

            cmdList.Add(gn); cmdList.Add(sp); cmdList.Add(mode);
            // A GGA output on port 2 is added only when GgaNeed is set; otherwise no message
            // output is enabled in this list.
            if (roverProperty.GgaNeed)
            {
                n = new Trimble.Command();
                n.ID = Trimble.CommandTypes.NMEA_GGA;
                n.port = 2;
                // The GGA interval in milliseconds is rounded up to a rate the frequency enum
                // offers, so 5 s gives MS___5000.
                n.Frequency = Trimble.ParseCommandFrequency(roverProperty.GgaInterval * 1000);
                cmdList.Add(n);
            }

            Trimble.Tracking tracking = new Trimble.Tracking();
            tracking.GlonassL1_CA = roverProperty.IsUsingGlonass;
            // BD_B1 and BD_B2 are both set from the single IsUsingBD2 flag.
            tracking.BD_B1 = tracking.BD_B2 = roverProperty.IsUsingBD2;      //使用BD2

            Trimble.CommandSBAS sbas = new Trimble.CommandSBAS();
            // SBAS is set to TRACK_NOUSE.
            sbas.SVFlag = Trimble.CommandSBAS.SBASMODE_FLAG.TRACK_NOUSE;

            cmdList.Add(tracking); cmdList.Add(sbas);

            byte[] content = Trimble.CreateApplicationFile(cmdList);
            // As in SetBase, the records are serialized in list order and sent with no reply
            // checked.
            byte[] rsp = Trimble.GetAppFileCommand(content);
            Write(rsp, 0, rsp.Length);

            ((TrimbleData)Msg).m_bl_IsBase = false;

            return true;
        }
    }
}
