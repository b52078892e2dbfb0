/*
 * Talks to a GPS receiver along one of two paths chosen by FromNmea: binary frames wrapped in A0
 * A2 … B0 B3, or text sentences with an XOR checksum. SearchOne scans the shared receive buffer
 * and removes each complete binary frame. It keeps the latest payload of two message kinds in
 * m_bzSVData and m_bzPTData. Analyze later decodes those payloads into Msg time, position,
 * velocity, DOP and satellite entries, then clears them, so new data appears only after SearchOne
 * has run before Analyze. The Log* methods and MixLog turn log requests into outgoing commands,
 * framed by SendBinaryMessage or WriteNmea.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;




namespace QUADATIA.CommunicationLibrary
{
    public partial class ProtocolSiRF : ProtocolGps
    {
        /// <summary>
        /// Selects the path for every method here: when true, commands go out as text sentences and
        /// SearchOne/Analyze also hand over to the base parser; when false, binary messages are
        /// used.
        /// </summary>
        public bool FromNmea = false;
        /// <summary>
        /// Payload of the latest frame whose identifier byte is 0x04, starting at that byte;
        /// Analyze consumes it and sets it back to null.
        /// </summary>
        protected byte[] m_bzSVData = null;
        /// <summary>
        /// Payload of the latest frame whose identifier byte is 41; Analyze decodes it and sets it
        /// back to null.
        /// </summary>
        protected byte[] m_bzPTData = null;
        /// <summary>
        /// Satellite IDs whose bit is set in the bitmask of the last decoded m_bzPTData. It lives
        /// across calls, so satellite data arriving alone is filtered with the previous mask.
        /// </summary>
        private List<int> dtIds = new List<int>();
        /// <summary>
        /// Extracts binary frames from buf in place, leaving partial frames and unmatched bytes for
        /// the next call. A frame is header (2), big-endian length (2), payload, two checksum bytes
        /// and trailer B0 B3, so it spans length + 8 bytes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        override public void SearchOne(List<byte> buf)
        {
            for (int i = 0; i < buf.Count; ++i)
            {
                
                //判断可用缓冲是否小于8
                if (buf.Count - i < 8)
                {
                    // Fewer than 8 bytes cannot hold even an empty frame, so scanning stops and
                    // the tail stays in buf.
                    break;
                }
              
                    
                        
                if ((buf[i] == 0xA0) &&
                            buf[i + 1] == 0xA2)
                {
                    // The length is big-endian on the wire; swapping it into blength lets
                    // BitConverter read it, e.g. bytes 00 BC give 188.
                    byte[] blength = new byte[2];
                    blength[0] = buf[i + 3];
                    blength[1] = buf[i + 2];
                    int length = BitConverter.ToUInt16(blength,0);

                    // An incomplete frame stops the scan without removing anything, so its bytes
                    // wait for more data to arrive.
                    if ((buf.Count - i) < (length + 8))
                    {
                        break;
                    }

                    // If the trailer is not where the length says, this A0 A2 was not a frame
                    // start; the loop moves on by one byte and nothing is removed.
                    if ((buf[i + length + 6] == 0xB0) &&
                                    buf[i + length + 7] == 0xB3)
                    {
                        // The copy starts at i + 4, so idata[0] is the identifier byte and
                        // Analyze's offsets count from it.
                        byte[] idata = new byte[length];
                        buf.CopyTo(i + 4, idata, 0, length);

                        // Each kind is kept only if it is long enough for every index Analyze
                        // reads: 187 bytes cover the satellite slots up to index 178, and 90
                        // covers index 89. A newer frame of a kind replaces the stored one; frames
                        // with other identifiers are removed and dropped.
                        if (buf[i + 4] == 0x04 && length >= 8 + 11 * 15 + 13 + 1)
                            m_bzSVData = idata;
                        else if (buf[i + 4] == 41 && length >= 90)
                            m_bzPTData = idata;
                        buf.RemoveRange(i, length + 8);
                        // The loop's ++i then looks at the byte that followed the frame.
                        --i;
                    }
                    
                }
            }
            // In NMEA mode the bytes left after binary frames are removed go on to the base
            // parser.
            if (FromNmea)
            {
                base.SearchOne(buf);
            }

        }
         /// <summary>
         /// Decodes whatever payloads SearchOne stored into Msg fields and sets each matching
         /// GetNew flag. The 41 payload is handled first because it refreshes dtIds, which filters
         /// the satellites taken from the 0x04 payload.
         /// </summary>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        override public void Analyze()
        {
            int nSv = 0;
            int iYear, iMonth, iDate, iHour, iMinute, iSec;
            bool bHas = true;
            bool bNextDay = false;
            satellite stlke;

            // Base (NMEA) results are written first, so binary values decoded below overwrite the
            // same Msg fields.
            if (FromNmea)
                base.Analyze();

            if (m_bzPTData != null)
            {
                #region NAV-TIME
                // Date and time sit at fixed payload offsets; seconds arrive as a big-endian
                // millisecond count, so 59500 becomes 59 by integer division.
                iYear = GetUInt16(m_bzPTData, 11);
                iMonth = m_bzPTData[13];
                iDate = m_bzPTData[14];
                iHour = m_bzPTData[15];
                iMinute = m_bzPTData[16];
                iSec = GetUInt16(m_bzPTData, 17) / 1000;

                // Each out-of-range field is replaced by a fixed value so that the DateTime can
                // still be built. bHas is cleared, so Time.Data is still written but Time.GetNew
                // is not set.
                if (iYear < 1981)
                {
                    iYear = 1981;
                    bHas = false;
                }
                else if (iYear > 2100)
                {
                    iYear = 2100;
                    bHas = false;
                }
                if (iMonth < 1)
                {
                    iMonth = 1;
                    bHas = false;
                }
                else if (iMonth > 12)
                {
                    iMonth = 12;
                    bHas = false;
                }
                if (iDate < 1)
                {
                    iDate = 1;
                    bHas = false;
                }
                else if (iDate > 31)
                {
                    iDate = 20;
                    bHas = false;
                }
                if (iHour < 0)
                {
                    iHour = 0;
                    bHas = false;
                }
                else if (iHour > 24)
                {
                    iHour = 20;
                    bHas = false;
                }
                if (iMinute < 0)
                {
                    iMinute = 0;
                    bHas = false;
                }
                else if (iMinute > 60)
                {
                    iMinute = 20;
                    bHas = false;
                }
                if (iSec < 0)
                {
                    iSec = 0;
                    bHas = false;
                }
                else if (iSec > 60)
                {
                    iSec = 20;
                    bHas = false;
                }

                // Carries a full 60 upward: 23:59 with 60000 ms becomes 23:60:00, then 24:00:00,
                // then 00:00:00 with bNextDay set, and AddDays(1) moves the date on.
                if (iSec == 60)
                {
                    iSec = 0;
                    iMinute++;
                }
                if (iMinute == 60)
                {
                    iMinute = 0;
                    iHour++;
                }
                if (iHour == 24)
                {
                    iHour = 0;
                    bNextDay = true;
                }

                Msg.Time.Data = new DateTime(iYear, iMonth, iDate, iHour, iMinute, iSec);
                if (bNextDay)
                {
                    Msg.Time.Data = Msg.Time.Data.AddDays(1);
                }
                if (bHas)
                {
                    Msg.Time.GetNew = true;
                }
                #endregion NAV-TIME

                // Bytes 22 down to 19 form a satellite bitmask: byte 22 holds IDs 1–8, with bit 0
                // giving ID 1. E.g. byte 22 = 0x05 adds IDs 1 and 3.
                dtIds.Clear();
                for (int nByte = 0; nByte < 4; nByte++)
                {
                    for (int nBit = 0; nBit < 8; nBit++)
                    {
                        if (((m_bzPTData[22 - nByte] >> nBit) & 1) == 1)
                        {
                            dtIds.Add(nByte * 8 + nBit + 1);
                        }
                    }
                }
                // TrackNum[0] is set three times in order: the bitmask count, then byte 88, then
                // the satellite count when m_bzSVData is present. The last one that runs wins.
                Msg.Position.Data.TrackNum[0] = dtIds.Count;

                #region NAV-POSLLH
                // The low three bits of byte 4 pick unknown (0–3) or autonomous (4–7); bit 7 set
                // overrides either with differential.
                if ((m_bzPTData[4] & 7) <= 3)
                {
                    Msg.Position.Data.PositionType = GpsPositionType.UnknownPos;
                }
                else
                {
                    Msg.Position.Data.PositionType = GpsPositionType.AutonomousPos;
                }
                if (((m_bzPTData[4] & 128) >> 7) == 1)
                {
                    Msg.Position.Data.PositionType = GpsPositionType.DifferentialPos;
                }
                // Latitude and longitude are signed big-endian values in 1e-7 degrees, converted
                // to radians: 300000000 gives 30° ≈ 0.5236. Height is stored in hundredths.
                Msg.Position.Data.Blh84.B = GetInt32(m_bzPTData, 23) * Math.PI / 180 / 10000000;
                Msg.Position.Data.Blh84.L = GetInt32(m_bzPTData, 27) * Math.PI / 180 / 10000000;
                Msg.Position.Data.Blh84.H = (double)GetInt32(m_bzPTData, 31) / 100;
                // The single horizontal value at offset 50 is split equally between X and Y by
                // dividing by √2: 1414 gives 14.14, then 10.0 each.
                Msg.Position.Data.YRms = GetUInt32(m_bzPTData, 50) / 100.0 / Math.Sqrt(2);
                Msg.Position.Data.XRms = GetUInt32(m_bzPTData, 50) / 100.0 / Math.Sqrt(2);
                Msg.Position.Data.HRms = GetUInt32(m_bzPTData, 54) / 100.0;
                Msg.Position.Data.TrackNum[0] = m_bzPTData[88];
                Msg.Position.GetNew = true;
                #endregion NAV-POSLLH

                #region NAV-VELNED
                // Speed and true heading are big-endian hundredths; no magnetic heading is
                // decoded, so it is set to 0.
                Msg.Velocity.Data.dVel = GetUInt16(m_bzPTData, 40) / 100.0;
                Msg.Velocity.Data.dAziTrueNorth = GetUInt16(m_bzPTData, 42) / 100.0;
                Msg.Velocity.Data.dAziMagneticNorth = 0;
                Msg.Velocity.GetNew = true;
                #endregion NAV-VELNED
                #region NAV-DOP
                // The single byte 89 is HDOP × 5; it is used for both HDop and PDop.
                Msg.DOP.Data.HDop = Msg.DOP.Data.PDop = (double)m_bzPTData[89] / 5;
                // Pdop mirrors the value just written to DOP, so both outputs report the same
                // number.
                Msg.Pdop.Data = Msg.DOP.Data.PDop;
                Msg.DOP.GetNew = true;
                Msg.Pdop.GetNew = true;
                #endregion NAV-DOP

                // Cleared so the same frame is not decoded again on the next Analyze when no new
                // one has arrived.
                m_bzPTData = null;
            }

            // Without satellite data, Ephemeris is left as it was and dtIds is kept for the next
            // frame.
            if (m_bzSVData == null)
            {
                return;
            }

            // The dictionary is rebuilt from scratch on every satellite frame, so satellites
            // missing from this frame disappear.
            Msg.Ephemeris.Data.Clear();
            for (nSv = 0; nSv < 12; nSv++)
            {
                stlke = new satellite();

                // Twelve 15-byte slots start at offset 8: ID at +0, azimuth +1, elevation +2,
                // signal at +5. A zero ID marks an empty slot.
                stlke.Prn = m_bzSVData[8 + nSv * 15];

                if (stlke.Prn == 0)
                    continue;
                // IDs 1–32 must also be set in the last bitmask; IDs above 32 are kept without
                // that check.
                if (stlke.Prn <= 32 && !dtIds.Contains(stlke.Prn))
                    continue;

                // Azimuth is scaled by 1.5 and elevation halved by integer division: bytes 120 and
                // 91 give 180 and 45.
                stlke.Azimuth = (int)(m_bzSVData[9 + nSv * 15] * 1.5);
                stlke.Elevation = (m_bzSVData[10 + nSv * 15]) / 2;
                stlke.SignalToNoiseL1 = m_bzSVData[13 + nSv * 15];
                stlke.SignalToNoiseL2 = 0;

                // Because Data was cleared above, the update branch runs only when the same ID
                // appears twice in one frame; the later slot's values win.
                if (!Msg.Ephemeris.Data.ContainsKey(stlke.Prn))
                    Msg.Ephemeris.Data.Add(stlke.Prn, stlke);
                else
                {
                    Msg.Ephemeris.Data[stlke.Prn].Elevation = stlke.Elevation;
                    Msg.Ephemeris.Data[stlke.Prn].Azimuth = stlke.Azimuth;
                    Msg.Ephemeris.Data[stlke.Prn].SignalToNoiseL1 = stlke.SignalToNoiseL1;
                    Msg.Ephemeris.Data[stlke.Prn].SignalToNoiseL2 = stlke.SignalToNoiseL2;
                }
            }

            // The visible satellite count replaces whatever TrackNum[0] got from the position
            // payload.
            Msg.Position.Data.TrackNum[0] = Msg.Ephemeris.Data.Count;
            Msg.Ephemeris.GetNew = true;
            m_bzSVData = null;
        }
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        override public void SetRefType(RefType newType)
        {
        }
         /// <summary>
         /// In binary mode, sends a five-byte command whose last two bytes are ecutoff × 10,
         /// big-endian. NMEA mode sends nothing.
         /// </summary>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        override public void SetEcutoff(int ecutoff)
        {
            if (FromNmea)
            {
                return;
            }
            byte[] block = new byte[5];
            block[0] = 0x8B;
            block[1] = 0;
            block[2] = 0x32;
            // E.g. ecutoff 15 gives 150 = 0x0096, so block[3] = 0x00 and block[4] = 0x96; only the
            // low 16 bits of the product are sent.
            byte[] bs = BitConverter.GetBytes(ecutoff * 10);
            block[3] = bs[1];
            block[4] = bs[0];
            SendBinaryMessage(block);
        }

        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        override public bool SetBase(BaseProperty baseSet, ref string strLastErr)
        {
            return false;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        override public bool SetRover(RoverProperty roverProperty)
        {
            return false;
        }
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        override public void Reset()
        {
               
            base.Reset();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        override public void ResetRTK()
        {
        }


        /// <summary>
        /// Sends a mode-specific start-up command before base.Initialize runs: a framed two-byte
        /// binary message in NMEA mode, otherwise the same text sentence three times.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        override public void Initialize()
        {
            if (FromNmea)
            {
                byte[] llArr = new byte[2];
                llArr[0] = 0x87; llArr[1] = 0x02;
                byte[] unLoad = llArr;
                SendBinaryMessage(unLoad);
            }
            else
            {
                // Blocks the calling thread for five seconds before the three writes.
                Thread.Sleep(5000);
                WriteNmea("$pashrst,0000,31,187");
                WriteNmea("$pashrst,0000,31,187");
                WriteNmea("$pashrst,0000,31,187");
            }
            base.Initialize();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        override public bool GetBoardInformation(ref GpsInformation GpsInfo)
        {
            return false;
        }
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        override public bool GetBordInformationNoCmd(GPSProperty GpsInfo, string firmware)
        {
            return false;
        }
         /// <summary>
         /// Maps a position log request to commands. Text mode uses GGA and VTG; binary mode uses
         /// message number 41 through SiRFMixLogB. The interval is truncated to whole seconds.
         /// </summary>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        override public void LogPos(LogType logType, float intervalSecond)
        {
            // An empty line is written before each set of commands, even when the request type
            // then sends nothing.
            WriteLine("");
            switch (logType)
            {
                case LogType.once:
                    // A one-off request is sent only in text mode; in binary mode "once" writes
                    // just the empty line.
                    if (FromNmea)
                    {
                        WriteNmea(string.Format("PASHQ,GGA,W,{0},{1}", 0, (int)intervalSecond));
                        WriteNmea(string.Format("PASHQ,VTG,W,{0},{1}", 5, (int)intervalSecond));
                    }
                    break;

                case LogType.cancel:
                    // Cancelling sends the same commands as an interval request, with an interval
                    // of 0.
                    if (FromNmea)
                    {
                        SiRFMixLog(ProtocolSiRF.SiRFLogType.GGA, 0);
                        SiRFMixLog(ProtocolSiRF.SiRFLogType.VTG, 0);
                    }
                    else
                    {
                        SiRFMixLogB(41, 0);
                    }
                    break;
                case LogType.interval:
                    if (FromNmea)
                    {
                        SiRFMixLog(ProtocolSiRF.SiRFLogType.GGA, (int)intervalSecond);
                        SiRFMixLog(ProtocolSiRF.SiRFLogType.VTG, (int)intervalSecond);
                    }
                    else
                    {
                        SiRFMixLogB(41, (int)intervalSecond);
                    }
                    break;
                case LogType.onchanged:
                default:
                    break;
            }
        }
         /// <summary>
         /// Same pattern as LogPos, for GSV in text mode and message number 4 in binary mode.
         /// </summary>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        override public void LogEphemeris(LogType logType, float intervalSecond)
        {
            WriteLine("");
            switch (logType)
            {
                case LogType.once:
                    if (FromNmea)
                    {
                        WriteNmea(string.Format("PASHQ,GSV,W,{0},{1}", 3, (int)intervalSecond));
                    }
                    break;

                case LogType.cancel:
                    if (FromNmea)
                    {
                        SiRFMixLog(ProtocolSiRF.SiRFLogType.GSV, 0);
                    }
                    else
                    {
                        SiRFMixLogB(4, 0);
                    }
                    break;
                case LogType.interval:
                    if (FromNmea)
                    {
                        SiRFMixLog(ProtocolSiRF.SiRFLogType.GSV, (int)intervalSecond);
                    }
                    else
                    {
                        SiRFMixLogB(4, (int)intervalSecond);
                    }
                    break;
                case LogType.onchanged:
                default:
                    break;
            }
        }
         /// <summary>
         /// Same pattern as LogPos for GSA. In binary mode it uses message number 41, the same as
         /// LogPos and LogDateTime, so cancelling here also stops that message for them.
         /// </summary>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        override public void LogPdop(LogType logType, float intervalSecond)
        {
            WriteLine("");
            switch (logType)
            {
                case LogType.once:
                    if (FromNmea)
                    {
                        WriteNmea(string.Format("PASHQ,GSA,W,{0},{1}", 2, (int)intervalSecond));
                    }
                    break;

                case LogType.cancel:
                    if (FromNmea)
                    {
                        SiRFMixLog(ProtocolSiRF.SiRFLogType.GSA, 0);
                    }
                    else
                    {
                        SiRFMixLogB(41, 0);
                    }
                    break;
                case LogType.interval:
                    if (FromNmea)
                    {
                        SiRFMixLog(ProtocolSiRF.SiRFLogType.GSA, (int)intervalSecond);
                    }
                    else
                    {
                        SiRFMixLogB(41, (int)intervalSecond);
                    }
                    break;
                case LogType.onchanged:
                default:
                    break;
            }
        }
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        override public void LogBasePos(LogType logType, float intervalSecond, bool hold)
        {
        }
         /// <summary>
         /// Same pattern as LogPos, for ZDA in text mode and message number 41 in binary mode.
         /// </summary>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        override public void LogDateTime(LogType logType, float intervalSecond)
        {
            WriteLine("");
            switch (logType)
            {
                case LogType.once:
                    if (FromNmea)
                    {
                        WriteNmea(string.Format("PASHQ,ZDA,W,{0},{1}", 8, (int)intervalSecond));
                    }
                    break;
                case LogType.cancel:
                    if (FromNmea)
                    {
                        SiRFMixLog(ProtocolSiRF.SiRFLogType.ZDA, 0);
                    }
                    else
                    {
                        SiRFMixLogB(41, 0);
                    }
                    break;
                case LogType.interval:
                    if (FromNmea)
                    {
                        SiRFMixLog(ProtocolSiRF.SiRFLogType.ZDA, (int)intervalSecond);
                    }
                    else
                    {
                        SiRFMixLogB(41, (int)intervalSecond);
                    }
                    break;
                case LogType.onchanged:
                default:
                    break;
            }
        }

         /// <summary>
         /// LogClear runs first, then each request is applied in array order. BaseLocation and
         /// unknown kinds are skipped, and a later request for the same message can override an
         /// earlier one.
         /// </summary>
         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        override public void MixLog(RequestLog[] rs)
        {
            LogClear();
            foreach (RequestLog r in rs)
            {
                switch (r.RT)
                {
                    case LogData.Time:
                        this.LogDateTime(r.LT, r.nInt);
                        break;
                    case LogData.Location:
                        this.LogPos(r.LT, r.nInt);
                        break;
                    case LogData.BaseLocation:
                        break;
                    case LogData.Ephemeris:
                        this.LogEphemeris(r.LT, r.nInt);
                        break;
                    case LogData.Dop:
                        this.LogPdop(r.LT, r.nInt);
                        break;
                    default:
                        break;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SiRFMixLog(ProtocolSiRF.SiRFLogType mlt, int interval)
        {
            // The enum's number is sent rather than its name: GSV with interval 5 writes
            // "$PASHQ,3,W,5*" followed by the checksum.
            WriteNmea(string.Format("PASHQ,{0},W,{1}", (int)mlt, interval));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void WriteNmea(string sentence)
        {
            // The sentence goes out with its "$" (callers pass it with or without one); the
            // checksum covers every character after the "$", as two lowercase hex digits.
            sentence = sentence.TrimStart('$');
            WriteLine(string.Concat("$", sentence, "*", GetNmeaChecksum(sentence)));
        }

        /// <summary>
        /// Wraps a payload in a complete frame and writes it: a 2-byte payload {0x87, 0x02} becomes
        /// 10 bytes, A0 A2 00 02 87 02 00 89 B0 B3.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SendBinaryMessage(byte[] payload)
        {
            //标志头在0,1固定 a0 a2，标志尾在倒数第二、倒数第一固定 b0 b3
            byte[] block = new byte[payload.Length + 8];
            block[0] = 0xA0;
            block[1] = 0xA2;
            // Only the low 16 bits of the length go out, big-endian, in the same order SearchOne
            // reads them back.
            byte[] bodyLen = BitConverter.GetBytes(payload.Length);
            block[2] = bodyLen[1];
            block[3] = bodyLen[0];
            Array.Copy(payload, 0, block, 4, payload.Length);
            // The checksum covers the payload only, not the header or length.
            Array.Copy(GetBinaryChecksum(payload), 0, block, 4 + payload.Length, 2);
            block[6 + payload.Length] = 0xB0;
            block[7 + payload.Length] = 0xB3;
            Write(block, 0, block.Length);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        override public bool TestConnect()
        {
            return true;
        }

        /// <summary>
        /// XOR of every character code, truncated to a byte and formatted as two lowercase hex
        /// digits: "AB" gives 0x41 ^ 0x42 = "03".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetNmeaChecksum(string text)
        {
            int dt = 0;
            char[] cd = text.ToCharArray();
            for (int de = 0; de < cd.Length; de++)
            {
                dt ^= Convert.ToInt32(cd[de]);
            }
            byte by = (byte)dt;
            return by.ToString("x2");
        }
        /// <summary>
        /// Sums the payload bytes, keeps the low 15 bits and returns them big-endian. E.g. payload
        /// 87 02 sums to 137 = 0x0089, so the result is 00 89.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private byte[] GetBinaryChecksum(byte[] payload)
        {
            int dt = 0;
            for (int dy = 0; dy < payload.Length; dy++)
            {
                dt += Convert.ToInt32(payload[dy]);
            }
            int dde = dt & 32767;
            byte[] cd = BitConverter.GetBytes(dde);
            byte[] bts = new byte[2];
            bts[0] = cd[1];
            bts[1] = cd[0];
            return bts;
        }
        /// <summary>
        /// The Get* helpers read a big-endian value at index by reversing the bytes before
        /// BitConverter. E.g. 01 2C read by GetUInt16 gives 300. Array.Copy throws if fewer bytes
        /// remain than the value needs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public static double GetDouble(byte[] buf, int index)
         {
            byte[] bts = new byte[8];
            Array.Copy(buf, index, bts, 0, 8);
            Array.Reverse(bts);
            return BitConverter.ToDouble(bts, 0);
         }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public static float GetSingle(byte[] buf, int index)
         {
            byte[] bts = new byte[4];
            Array.Copy(buf, index, bts, 0, 4);
            Array.Reverse(bts);
            return BitConverter.ToSingle(bts, 0);
         }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public static int GetInt32(byte[] buf, int index)
         {
            byte[] bts = new byte[4];
            Array.Copy(buf, index, bts, 0, 4);
            Array.Reverse(bts);
            return BitConverter.ToInt32(bts, 0);
         }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public static uint GetUInt32(byte[] buf, int index)
         {
            byte[] bts = new byte[4];
            Array.Copy(buf, index, bts, 0, 4);
            Array.Reverse(bts);
            return BitConverter.ToUInt32(bts, 0);
         }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
         public static UInt16 GetUInt16(byte[] buf, int index)
         {
            byte[] temp = new byte[2];
            Array.Copy(buf, index, temp, 0, 2);
            Array.Reverse(temp);
            return BitConverter.ToUInt16(temp, 0);
         }

        /// <summary>
        /// The values are the numbers SiRFMixLog puts into the PASHQ sentence, so the gap between 5
        /// and 8 must stay.
        /// </summary>
        public enum SiRFLogType : int
        {
            GGA = 0,
            GLL = 1,
            GSA = 2,
            GSV = 3,
            RMC = 4,
            VTG = 5,
            ZDA = 8,
        }
    }
}
