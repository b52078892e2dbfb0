/*
 * Reads binary frames from a GNSS receiver's byte stream and sends the board its text commands.
 * SearchOne looks for frames of three sync bytes, a 28-byte header, a body and a 4-byte CRC. It
 * checks each frame's CRC and week time, stamps Time from the header and files the body in
 * _Protocol by message ID. Analyze then turns each filed body into the shared Msg and NovAtelData
 * records, sets their GetNew flags and empties every slot, so SearchOne must run first for any
 * data to show up. The other methods send command lines through WriteLine, or send a query through
 * SendCommand and read the reply with a regular expression.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace QUADATIA.CommunicationLibrary
{
    using static Time.TimeTrans;

    /// <summary>
    /// Protocol handler whose decoded results go into the NovAtelData object given to the base
    /// constructor, so every NovAtelMsg() call reaches that shared object.
    /// </summary>
    public class ProtocolNovatel : ProtocolGps
    {
        #region 参考站类型

        /// <summary>
        /// Reference-station formats offered when the board's IsOEM615 flag is false;
        /// SupportRefType picks between this list and the one below.
        /// </summary>
        private readonly RefType[] SupportRefTypes = new[]
        {
            RefType.CMR,
            RefType.RTCM23,
            RefType.RTCM30,
            RefType.RTCA,
            RefType.RTCM32,
            RefType.NovAtel,
            RefType.NovAtelx,
            RefType.sCMRx
        };
        
        /// <summary>
        /// Same list as SupportRefTypes plus the two BD2 variants, offered only when IsOEM615 is
        /// true.
        /// </summary>
        private readonly RefType[] SupportRefTypes615=
        {
             RefType.CMR,
            RefType.RTCM23,
            RefType.RTCM30,
            RefType.RTCA,
            RefType.RTCM32,
            RefType.NovAtel,
            RefType.NovAtelx,
            RefType.sCMRx,
            RefType.RTCM23BD2,
            RefType.RTCM30BD2
        };

        /// <summary>
        /// Message IDs that SearchOne accepts; the position of an ID in this array is the _Protocol
        /// slot its body is stored in and the index into SupportLogLen.
        /// </summary>
        private ushort[] SupportLog;
        /// <summary>
        /// Largest body length accepted for each slot; a frame that declares a longer body loses
        /// only its first 10 bytes from the buffer, and scanning goes on.
        /// </summary>
        private ushort[] SupportLogLen;
        /// <summary>
        /// Latest body bytes per slot, written by SearchOne and read then set to null by Analyze; a
        /// second frame with the same ID arriving before Analyze replaces the first.
        /// </summary>
        private byte[][] _Protocol;

        /// <summary>
        /// Slot 1 BESTPOS (42), 2 SATVIS (48), 3 TRACKSTAT (83), 4 REFSTATION (175), 5 RANGECMP (140),
        /// 6 PSRDOP (174); slot 0 is unused.
        /// </summary>
        public ProtocolNovatel(ICommunication comm)
            : base(new NovAtelData(), comm)
        {
            SupportLog = new ushort[] { ushort.MaxValue, 42, 48, 83, 175, 140, 174 };
            // BESTPOS is capped at 72 bytes because Analyze reads that body up to offset 71; the
            // variable-length logs get the larger cap of 2900.
            SupportLogLen = new ushort[] { 0, 72, 2900, 2900, 48, 2900, 300 };
            // One entry per slot, all null until a matching frame passes its CRC check.
            _Protocol = new byte[SupportLog.Length][];
        }
        
        /// <summary>
        /// Looks at the OEM615 flag on every read, so the list changes as soon as OemInfo is
        /// updated.
        /// </summary>
        public override RefType[] SupportRefType => NovAtelMsg().OemInfo.Data.IsOEM615? SupportRefTypes615:SupportRefTypes;
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private NovAtelData NovAtelMsg()
        {
            // The constructor hands a NovAtelData to the base, so this cast returns that object as
            // long as _msg still holds it.
            return _msg as NovAtelData;
        }

        #endregion

        #region override

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void SearchOne(List<byte> buf)
        {
            // index is the scan position, flag counts how many leading frame bytes have matched so
            // far (0 to 3), and start marks where the candidate frame begins.
            int index = 0;
            int flag = 0;
            int start = 0;
            // Runs until the scan reaches the end of the buffer; frames that are handled are
            // removed from buf, so the list shrinks while it is walked.
            while (index < buf.Count)
            {
                // Stops once fewer than 10 bytes lie ahead of index; those bytes stay in buf for a
                // later call.
                if ((buf.Count - index) < 10)//接收缓存中数据不合法
                    break;

                // State machine over the three sync bytes and the header-length byte; a byte that
                // does not match resets flag to 0.
                switch (flag)
                {
                    case 0:
                        if (buf[index] == 0xAA)
                            flag = 1;
                        else
                            flag = 0;
                        // start is written for every byte seen in state 0, so when 0xAA matches it
                        // points at that byte.
                        start = index;
                        break;
                    case 1:
                        if (buf[index] == 0x44)
                            flag = 2;
                        else
                            flag = 0;
                        break;
                    case 2:
                        // Third sync byte; only after all three match does the next byte get read
                        // as a header length.
                        if (buf[index] == 0x12)
                            flag = 3;
                        else
                            flag = 0;
                        break;
                    case 3://0x1C=28，28表示这个需要28 + 头长度
                        // flag is reset first, so whatever happens below, the scan looks for a
                        // fresh sync pattern next.
                        flag = 0;
                        if (buf[index] == 0x1C)
                        {
                            // The full 28-byte header must be present before its fields can be
                            // read; otherwise the base class gets the buffer and this call ends,
                            // leaving the partial frame in place.
                            if ((buf.Count - start) < 28)//接收到防止超出数组下标
                            {
                                base.SearchOne(buf);
                                return;
                            }

                            // Header length taken from byte 3 (28 here); it is the body's offset
                            // in the frame and part of the total frame length.
                            uint messagelen = buf[start + 3];
                            byte[] heard = new byte[28];
                            buf.CopyTo(start, heard, 0, 28);

                            // Message ID at header offset 4 and body length at offset 8, both read
                            // in the machine's byte order by BitConverter.
                            ushort MessageID = BitConverter.ToUInt16(heard, 4);
                            ushort Messagelength = BitConverter.ToUInt16(heard, 8);


                            // Maps the ID to its slot, or to -1 if this class does not decode that
                            // log.
                            int logindex = Array.FindIndex(SupportLog, m => m == MessageID);
                            if (logindex == -1)
                            {
                                // Unknown log: only the 28 header bytes are removed, and continue
                                // skips index++, so the scan resumes on the shifted buffer and the
                                // unknown body is scanned like any other bytes.
                                buf.RemoveRange(start, 28);
                                continue;//跳出switch语句,再次执行while
                            }
                            // For example, a BESTPOS header declaring an 80-byte body is over its
                            // 72-byte cap, so the first 10 bytes from start are removed and the
                            // scan carries on.
                            if (Messagelength > SupportLogLen[logindex])//日志的长度大于规定长度
                            {
                                buf.RemoveRange(start, 10);
                                break;
                            }
                            // A whole frame is header + body + 4 CRC bytes, e.g. 28 + 72 + 4 = 104
                            // for BESTPOS; if buf holds fewer bytes from start, the base class
                            // gets the buffer and the method returns to wait for more data.
                            if ((buf.Count - start) < (Messagelength + messagelen + 4))//接收到防止超出数组下标
                            {
                                var 本次接收数量 = buf.Count;
                                base.SearchOne(buf);
                                if (buf.Count == 本次接收数量 && logindex == -1)
                                {
                                    buf.RemoveRange(start, 28);
                                    continue;
                                }
                                return;
                            }
                            else
                            {
                                // GPS week at header offset 14 and milliseconds of week at offset
                                // 16.
                                ushort WeekNumber = BitConverter.ToUInt16(heard, 14);
                                uint MilliSeconds = BitConverter.ToUInt32(heard, 16);
                                // The division is between integers, so s holds whole seconds, e.g.
                                // 345600500 ms gives 345600.
                                double s = MilliSeconds / 1000;

                                // A week has 604800 seconds (7 × 86400); a larger value marks the
                                // header as bad, so its 28 bytes are removed and the scan resumes.
                                if (s > 604800d)
                                {
                                    buf.RemoveRange(start, 28);
                                    continue;
                                }

                                // Header plus body, which is exactly the span the CRC covers; for
                                // BESTPOS, 28 + 72 = 100.
                                int 所有数据长度 = (int)(messagelen + Messagelength);

                                // The copy includes the 4 trailing CRC bytes so the stored value
                                // can be read right after the covered span.
                                byte[] data = new byte[所有数据长度 + 4];
                                buf.CopyTo(start, data, 0, 所有数据长度 + 4);
                                // The CRC is computed over the first 所有数据长度 bytes and compared
                                // with the little-endian word that follows them.
                                uint filecrc = CalculateBlockCRC32(data, (uint)所有数据长度);
                                uint getvalcrv = BitConverter.ToUInt32(data, 所有数据长度);
                                if (filecrc != getvalcrv)
                                {
                                    // On a CRC mismatch the whole frame, CRC included, is removed,
                                    // so this sync pattern is not matched again.
                                    buf.RemoveRange(start, 所有数据长度 + 4);
                                }
                                else
                                {
                                    // GPS time built from the header's week and seconds.
                                    GPStime GPS = new GPStime
                                    {
                                        s = (int)s,
                                        ds = s - (int)s,
                                        wn = WeekNumber
                                    };
                                    // The statically imported TimeTrans helper turns GPS week time
                                    // into calendar fields, which then become a DateTime truncated
                                    // to whole seconds.
                                    UTCtime UTC = GPSTime2CMTime(GPS);
                                    DateTime dt = new DateTime((int) UTC.Y, (int) UTC.M, (int) UTC.D, (int) UTC.H, (int) UTC.Min, (int) UTC.s);

                                    // Every frame that passes the CRC check updates Time,
                                    // whichever supported log it carries.
                                    NovAtelMsg().Time.Data = dt;
                                    NovAtelMsg().Time.GetNew = true;

                                    // The body starts right after the header (offset messagelen
                                    // from start) and fills a new array sized to the declared body
                                    // length.
                                    _Protocol[logindex] = new byte[Messagelength];
                                    buf.CopyTo((int)messagelen + start, _Protocol[logindex], 0, Messagelength);
                                    // The whole frame, CRC included, is removed once its body has
                                    // been copied out.
                                    buf.RemoveRange(start, 所有数据长度 + 4);

                                    // Offsets the index++ below so the scan restarts at the frame's
                                    // start, which now holds the bytes that followed the removed
                                    // frame.
                                    index = start - 1;
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
                // Steps to the next byte; the branches that use continue skip this line on
                // purpose.
                index++;
            }
            // Whatever is left in buf after the binary scan is also handed to the base class.
            base.SearchOne(buf);
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Analyze()
        {
            #region Log的解析内容

            // Cleared before the base analysis runs, so a GGA result from an earlier call is not
            // kept.
            nmeaGGA = null;
            base.Analyze();

            //当前坐标
            if (_Protocol[1] != null)
            {
                // BESTPOS body: solution status int at 0 and position type int at 4.
                NovAtelMsg().Bestpos.Data.Solution = (BestposSolutionState)BitConverter.ToInt32(_Protocol[1], 0);
                NovAtelMsg().Bestpos.Data.PosType = (BestposPositionType)BitConverter.ToInt32(_Protocol[1], 4);
                // When there are too few observations the position type is forced to NONE, which
                // the switch below turns into Disable.
                if (NovAtelMsg().Bestpos.Data.Solution == BestposSolutionState.INSUFFICIENT_OBS)
                    NovAtelMsg().Bestpos.Data.PosType = BestposPositionType.NONE;
                // Latitude and longitude arrive in degrees and are stored in radians, e.g. 30°
                // becomes about 0.5236; the height double sits at offset 24.
                NovAtelMsg().Bestpos.Data.Blh.B = BitConverter.ToDouble(_Protocol[1], 8) * Math.PI / 180;
                NovAtelMsg().Bestpos.Data.Blh.L = BitConverter.ToDouble(_Protocol[1], 16) * Math.PI / 180;
                NovAtelMsg().Bestpos.Data.Blh.H = BitConverter.ToDouble(_Protocol[1], 24);
                // Undulation float at 32, then the three RMS floats at 40, 44 and 48; bytes 36 to
                // 39 are not read.
                NovAtelMsg().Bestpos.Data.undulation = BitConverter.ToSingle(_Protocol[1], 32);
                NovAtelMsg().Bestpos.Data.XRms = BitConverter.ToSingle(_Protocol[1], 40);
                NovAtelMsg().Bestpos.Data.YRms = BitConverter.ToSingle(_Protocol[1], 44);
                NovAtelMsg().Bestpos.Data.HRms = BitConverter.ToSingle(_Protocol[1], 48);

                //解析基站ID
                NovAtelMsg().Bestpos.Data.BaseID = string.Empty;
                // Base-station ID is the four bytes at 52–55, each turned into one char, zero
                // bytes included.
                for (int iFlag = 0; iFlag < 4; iFlag++)
                {
                    NovAtelMsg().Bestpos.Data.BaseID += (char)_Protocol[1][52 + iFlag];
                }

                // Differential and solution ages are floats that get truncated to whole numbers.
                NovAtelMsg().Bestpos.Data.Differential_age = (int)BitConverter.ToSingle(_Protocol[1], 56);
                NovAtelMsg().Bestpos.Data.Solution_age = (int)BitConverter.ToSingle(_Protocol[1], 60);
                // Bytes 64 to 67 hold satellite counts: tracked, used in the solution, and two
                // more stored as obs and multi.
                NovAtelMsg().Bestpos.Data.TrackedSatellite = _Protocol[1][64];
                NovAtelMsg().Bestpos.Data.SolutionUsedSatellite = _Protocol[1][65];
                NovAtelMsg().Bestpos.Data.obs = _Protocol[1][66];
                NovAtelMsg().Bestpos.Data.multi = _Protocol[1][67];
                // Bit 0 of byte 69 sets Position.IsVerified, which the NARROW_INT case below
                // checks.
                Msg.Position.Data.IsVerified = (_Protocol[1][69] & 0x01) == 0x01 ? true : false;
                // Byte 71 holds the signal flags that UseGlonass tests below.
                NovAtelMsg().Bestpos.Data.SatelliteStatus = _Protocol[1][71];
                NovAtelMsg().Bestpos.GetNew = true;

                //位置坐标
                Msg.Position.Data.Blh84.B = NovAtelMsg().Bestpos.Data.Blh.B;
                Msg.Position.Data.Blh84.L = NovAtelMsg().Bestpos.Data.Blh.L;
                // Height plus undulation, e.g. 25.0 + 10.0 = 35.0; the same undulation is
                // subtracted again in SetBase and SetRemoteBase.
                Msg.Position.Data.Blh84.H = NovAtelMsg().Bestpos.Data.Blh.H + NovAtelMsg().Bestpos.Data.undulation;

                //精度
                Msg.Position.Data.XRms = NovAtelMsg().Bestpos.Data.XRms;
                Msg.Position.Data.YRms = NovAtelMsg().Bestpos.Data.YRms;
                Msg.Position.Data.HRms = NovAtelMsg().Bestpos.Data.HRms;
                Msg.Position.Data.undulation = NovAtelMsg().Bestpos.Data.undulation;

                // Only element 0 of TrackNum and SolutionUsedNum is written here.
                Msg.Position.Data.TrackNum[0] = NovAtelMsg().Bestpos.Data.TrackedSatellite;
                Msg.Position.Data.SolutionUsedNum[0] = NovAtelMsg().Bestpos.Data.SolutionUsedSatellite;
                Msg.Position.Data.SharedNum = NovAtelMsg().Bestpos.Data.obs;
                // The log field gets the differential age in whole seconds.
                Msg.Position.Data.log = NovAtelMsg().Bestpos.Data.Differential_age;

                //是否格洛纳斯
                Msg.Position.Data.UseGlonass = (NovAtelMsg().Bestpos.Data.SatelliteStatus & 0x30) > 0;

                //状态
                switch (NovAtelMsg().Bestpos.Data.PosType)
                {
                    case BestposPositionType.NONE:
                        Msg.Position.Data.PositionType = GpsPositionType.Disable;
                        break;
                    // Fixed-position, fixed-height and single solutions also zero SharedNum, since
                    // no shared satellites are reported for them.
                    case BestposPositionType.FIXEDPOS:
                        {
                            Msg.Position.Data.PositionType = GpsPositionType.Static;
                            Msg.Position.Data.SharedNum = 0;
                            break;
                        }
                    case BestposPositionType.FIXEDHEIGHT:
                        {
                            Msg.Position.Data.PositionType = GpsPositionType.Static;
                            Msg.Position.Data.SharedNum = 0;
                            break;
                        }
                    case BestposPositionType.SINGLE:
                        {
                            Msg.Position.Data.PositionType = GpsPositionType.SINGLE;
                            Msg.Position.Data.SharedNum = 0;
                            break;
                        }
                    case BestposPositionType.PSRDIFF:
                        {
                            Msg.Position.Data.PositionType = GpsPositionType.PSR;
                            break;
                        }
                    case BestposPositionType.WAAS:
                    case BestposPositionType.OMNISTAR:
                    case BestposPositionType.CDGPS:
                        {
                            Msg.Position.Data.PositionType = GpsPositionType.F5;
                            break;
                        }
                    case BestposPositionType.L1_FLOAT:
                    case BestposPositionType.IONOFREE_FLOAT:
                    case BestposPositionType.NARROW_FLOAT:
                        {
                            Msg.Position.Data.PositionType = GpsPositionType.Float;
                            break;
                        }

                    // Propagated and INS solutions are shown as Wait.
                    case BestposPositionType.PROPAGATED:
                    case BestposPositionType.INS:
                    case BestposPositionType.INS_PSRSP:
                    case BestposPositionType.INS_PSRDIFF:
                        {
                            Msg.Position.Data.PositionType = GpsPositionType.Wait;
                            break;
                        }
                    // L1 and wide-lane integer solutions are reported as Float; only NARROW_INT
                    // can turn into Fixed.
                    case BestposPositionType.L1_INT:
                    case BestposPositionType.WIDE_INT:
                        {
                            Msg.Position.Data.PositionType = GpsPositionType.Float;
                            break;
                        }
                    // NARROW_INT gives Fixed unless Msg.IsVerified is set and bit 0 of byte 69 is
                    // clear, in which case it gives Float.
                    case BestposPositionType.NARROW_INT:
                        {
                            if (!Msg.IsVerified)
                            {
                                Msg.Position.Data.PositionType = GpsPositionType.Fixed;
                                break;
                            }
                            if (!Msg.Position.Data.IsVerified)
                            {
                                Msg.Position.Data.PositionType = GpsPositionType.Float;
                                break;
                            }
                            Msg.Position.Data.PositionType = GpsPositionType.Fixed;
                            break;
                        }
                    default:
                        break;
                }
                Msg.Position.GetNew = true;
            }

            //可见星
            // Visible-satellite body: two int flags, then records start at offset 12. A log whose
            // flags are not both 1 is skipped, and the logs after it are still decoded.
            if (_Protocol[2] != null && BitConverter.ToInt32(_Protocol[2], 0) == 1 && BitConverter.ToInt32(_Protocol[2], 4) == 1)
            {
                int index = 12;

                // The satellite lists are reset before this log's records are added, so satellites
                // missing from this log are dropped.
                NovAtelMsg().Satvis.Data.ResetData();
                // A single SatVisItem is filled again for every record before it is added.
                SatVisItem temp = new SatVisItem();

                // Each record is 40 bytes, starting at offset 12; a 132-byte body has records at
                // 12, 52 and 92.
                while (index + 40 <= _Protocol[2].Length)
                {
                    // Record layout: PRN ushort at 0, elevation double at 8, azimuth at 16, and
                    // two more doubles at 24 and 32.
                    temp.Prn = BitConverter.ToUInt16(_Protocol[2], index);
                    temp.Elevation = BitConverter.ToDouble(_Protocol[2], index + 8);
                    temp.Azimuth = BitConverter.ToDouble(_Protocol[2], index + 16);
                    temp.TDop = BitConverter.ToDouble(_Protocol[2], index + 24);
                    temp.ADop = BitConverter.ToDouble(_Protocol[2], index + 32);

                    // PRN 1–32 goes to GPS, 120–138 to SBAS and 38–61 to GLONASS; any other PRN is
                    // not stored.
                    if (0 < temp.Prn && temp.Prn <= 32)
                    {
                        temp.svType = SvType.GPS;
                        NovAtelMsg().Satvis.Data.GpsItems.Add(temp);
                    }
                    else if (120 <= temp.Prn && temp.Prn <= 138)
                    {
                        temp.svType = SvType.SBAS;
                        NovAtelMsg().Satvis.Data.SbasItems.Add(temp);
                    }
                    else if (38 <= temp.Prn && temp.Prn <= 61)
                    {
                        temp.svType = SvType.GLONASS;
                        NovAtelMsg().Satvis.Data.GlonassItems.Add(temp);
                    }

                    // Moves to the next record; if it has the same PRN, that record is skipped, so
                    // only the first of two adjacent records for a satellite is used.
                    index += 40;
                    if (index >= _Protocol[2].Length)
                        break;
                    //同一卫星的第二条记录
                    if (BitConverter.ToUInt16(_Protocol[2], index) == temp.Prn)
                        index += 40;
                }

                // Ephemeris is rebuilt from the GPS entries only, with elevation and azimuth
                // truncated to whole degrees and the PRN used as the key.
                Msg.Ephemeris.Data.Clear();
                int i = 0;
                while (i < NovAtelMsg().Satvis.Data.GpsItems.Count)
                {
                    satellite l1 = new satellite();
                    l1.Prn = NovAtelMsg().Satvis.Data.GpsItems[i].Prn;
                    l1.Elevation = (int)NovAtelMsg().Satvis.Data.GpsItems[i].Elevation;
                    l1.Azimuth = (int)NovAtelMsg().Satvis.Data.GpsItems[i].Azimuth;
                    Msg.Ephemeris.Data.Add(l1.Prn, l1);
                    i++;
                }
                Msg.Ephemeris.GetNew = true;
                NovAtelMsg().Satvis.GetNew = true;
            }

            //当前状态
            if (_Protocol[3] != null)
            {
                // Cleared before filling, so the list holds only channels from this TRACKSTAT
                // body.
                NovAtelMsg().TrackSts.Data.Clear();

                // Channel records start at offset 16 and are 40 bytes long.
                int index = 16;
                // After a GLONASS channel has followed a GPS one, later PRNs 1–32 are taken as
                // BD2; the next* pair follows the same rule for the look-ahead record.
                bool glonassAfterGps = false;
                bool gpsFound = false;
                bool nextGlonassAfterGps = false;
                bool nextGpsFound = false;

                while (index <= _Protocol[3].Length && index + 2 < _Protocol[3].Length)
                {
                    // Each channel starts empty, so no L2 value is carried over from the one before.
                    TrackStatus temp = new TrackStatus();
                    temp.Prn = BitConverter.ToUInt16(_Protocol[3], index);
                    // PRN 0 marks an empty channel, which is skipped.
                    if (temp.Prn == 0)
                    {
                        index += 40;
                        continue;
                    }
                    if (index + 4 >= _Protocol[3].Length)
                        break;

                    // L1 signal-to-noise float at +20 and lock status int at +32 of the record.
                    temp.L1Snr = BitConverter.ToSingle(_Protocol[3], index + 20);
                    temp.L1LockStatus = (TrackLockStatus)BitConverter.ToInt32(_Protocol[3], index + 32);

                    // E.g. channels GPS 5, GLONASS 40, then PRN 3: the third becomes BD2 with PRN
                    // 163.
                    if (1 <= temp.Prn && temp.Prn <= 32)
                    {
                        temp.svType = SvType.GPS;
                        gpsFound = true;
                        if (glonassAfterGps)
                        {
                            temp.svType = SvType.BD2;
                            temp.Prn += 160;
                        }
                    }
                    else if (38 <= temp.Prn && temp.Prn <= 61)
                    {
                        temp.svType = SvType.GLONASS;
                        if (gpsFound)
                            glonassAfterGps = true;
                    }
                    else if (120 <= temp.Prn && temp.Prn <= 138)
                    {
                        temp.svType = SvType.SBAS;
                    }
                    else if (160 <= temp.Prn && temp.Prn <= 200)
                    {
                        temp.svType = SvType.BD2;
                    }
                    // Changes GLONASS and SBAS numbers into the shared numbering, e.g. GLONASS 40
                    // becomes 67, so ephemeris lookups and the next-record check use the same
                    // numbers.
                    temp.Prn = GetStandardPrn(temp.Prn);

                    index += 40;
                    // The last channel has no record after it, and is kept as it is.
                    if (index + 2 >= _Protocol[3].Length)
                    {
                        NovAtelMsg().TrackSts.Data.Add(temp);
                        break;
                    }

                    // The look-ahead PRN is standardized first, which is why its GLONASS test
                    // below uses 65–88 rather than 38–61.
                    int nextPrn = GetStandardPrn(BitConverter.ToUInt16(_Protocol[3], index));
                    if (1 <= nextPrn && nextPrn <= 32)
                    {
                        nextGpsFound = true;
                        if (nextGlonassAfterGps)
                            nextPrn += 160;
                    }
                    else if (65 <= nextPrn && nextPrn <= 88)
                    {
                        if (nextGpsFound)
                            nextGlonassAfterGps = true;
                    }

                    //L2记录
                    if (nextPrn == temp.Prn)
                    {
                        // When the next record has the same standardized PRN, it supplies the L2
                        // SNR and lock status and is used up, so GPS 5 followed by GPS 5 yields
                        // one entry with both bands.
                        temp.L2Snr = BitConverter.ToSingle(_Protocol[3], index + 20);
                        temp.L2LockStatus = (TrackLockStatus)BitConverter.ToInt32(_Protocol[3], index + 32);
                        index += 40;
                    }
                    NovAtelMsg().TrackSts.Data.Add(temp);
                }

                foreach (TrackStatus track in NovAtelMsg().TrackSts.Data)
                {
                    // Both SNRs are copied into the ephemeris entries.
                    if (Msg.Ephemeris.Data.ContainsKey(track.Prn))
                    {
                        Msg.Ephemeris.Data[track.Prn].SignalToNoiseL1 = (int)track.L1Snr;
                        Msg.Ephemeris.Data[track.Prn].SignalToNoiseL2 = (int)track.L2Snr;
                    }
                }
                // A copy of the dictionary is enumerated so entries can be removed from the
                // original during the loop without breaking its enumeration.
                Dictionary<int, satellite> keys = new Dictionary<int, satellite>(Msg.Ephemeris.Data);

                foreach (var key in keys)
                {
                    // Satellites with zero SNR on both bands are removed, so the ephemeris keeps
                    // only satellites with a signal reading.
                    if (key.Value.SignalToNoiseL1 == 0 && key.Value.SignalToNoiseL2 == 0)
                        Msg.Ephemeris.Data.Remove(key.Key);
                }
                Msg.Ephemeris.GetNew = true;
                NovAtelMsg().TrackSts.GetNew = true;
            }

            //基站
            if (_Protocol[4] != null)
            {
                // REFSTATION body: status int at 0 whose bit 0 sets valid.
                int status = BitConverter.ToInt32(_Protocol[4], 0);
                Msg.BasePos.Data.valid = (status & 1) != 0;
                // Base coordinates in this log are Cartesian X, Y, Z, so the BLH flag is cleared.
                Msg.BasePos.Data.IsBLH = false;

                // X, Y and Z doubles at offsets 4, 12 and 20; bytes 28 to 31 are not read.
                Msg.BasePos.Data.posXYZ.X = BitConverter.ToDouble(_Protocol[4], 4);
                Msg.BasePos.Data.posXYZ.Y = BitConverter.ToDouble(_Protocol[4], 12);
                Msg.BasePos.Data.posXYZ.Z = BitConverter.ToDouble(_Protocol[4], 20);

                //基站协议
                switch (BitConverter.ToInt32(_Protocol[4], 32))
                {
                    case 1:
                        Msg.BasePos.Data.BaseType = RefType.RTCM23;
                        break;
                    case 3:
                        Msg.BasePos.Data.BaseType = RefType.CMR;
                        break;
                    case 4:
                        Msg.BasePos.Data.BaseType = RefType.RTCM30;
                        break;
                    case 5:
                        Msg.BasePos.Data.BaseType = RefType.NovAtelx;
                        break;
                    default:
                        Msg.BasePos.Data.BaseType = RefType.RTCA;
                        break;
                }

                // The station ID is the five bytes at 36–40, written one char each into ID, which
                // must therefore hold at least five entries.
                for (int pos = 0; pos < 5; pos++)
                {
                    Msg.BasePos.Data.ID[pos] = (char)_Protocol[4][36 + pos];
                }
                Msg.BasePos.GetNew = true;
            }

            //通道跟踪状态
            if (_Protocol[5] != null)
            {
                // This clears the list again, so when slots 3 and 5 both hold bodies in the same
                // call, the RANGECMP channels replace the TRACKSTAT ones.
                NovAtelMsg().TrackSts.Data.Clear();

                // Compressed records start at offset 4 and are 24 bytes long, with the PRN in the
                // byte at +17; one TrackStatus is filled again for each record.
                int index = 4;
                TrackStatus temp = new TrackStatus();

                while (index <= _Protocol[5].Length && index + 17 < _Protocol[5].Length)
                {
                    temp.Prn = _Protocol[5][index + 17];
                    // Skips records whose PRN byte is zero, stopping if no further PRN byte fits
                    // in the body.
                    while (temp.Prn == 0)
                    {
                        index += 24;
                        if (index + 17 >= _Protocol[5].Length)
                            break;
                        temp.Prn = _Protocol[5][index + 17];
                    }
                    // The record must reach offset +22 so the 32-bit word read at +18 fits inside
                    // the body.
                    if (index + 22 >= _Protocol[5].Length)
                        break;

                    // Channel status word of the record found: bits 16–18 give the system and
                    // bits 21–25 the signal type.
                    uint word = BitConverter.ToUInt32(_Protocol[5], index);
                    // system and signal are the bit fields described above, taken from the word at
                    // the record's start.
                    uint system = (word >> 16) & 0x07;
                    uint signal = (word >> 21) & 0x1F;

                    // SNR is 20 plus the 6-bit field at bit 21 of the word at +18, giving 20 to
                    // 83; a field of 25 gives 45.
                    temp.L2Snr = 20 + ((BitConverter.ToUInt32(_Protocol[5], index + 18) >> 21) & 63);
                    index += 24;

                    // Signal 9, or signal 5 with system 0, keeps the PRN; system 4 with signal 1,
                    // or signal 5 with another system, adds 160 for BD2; all other records are
                    // left out.
                    if (signal == 9 || (system == 0 && signal == 5))
                    {
                        NovAtelMsg().TrackSts.Data.Add(temp);
                    }
                    else if ((system == 4 && signal == 1) || signal == 5)
                    {
                        temp.Prn += 160;
                        NovAtelMsg().TrackSts.Data.Add(temp);
                    }
                }

                // Only the L2 SNR is copied here; the L1 values already in the ephemeris stay as
                // they were.
                foreach (TrackStatus track in NovAtelMsg().TrackSts.Data)
                {
                    if (Msg.Ephemeris.Data.ContainsKey(track.Prn))
                        Msg.Ephemeris.Data[track.Prn].SignalToNoiseL2 = (int)track.L2Snr;
                }
                Dictionary<int, satellite> keys = new Dictionary<int, satellite>(Msg.Ephemeris.Data);

                foreach (var key in keys)
                {
                    if (key.Value.SignalToNoiseL1 == 0 && key.Value.SignalToNoiseL2 == 0)
                        Msg.Ephemeris.Data.Remove(key.Key);
                }
                Msg.Ephemeris.GetNew = true;
                NovAtelMsg().TrackSts.GetNew = true;
            }

            //Dop
            if (_Protocol[6] != null)
            {
                // PSRDOP body: PDOP float at 4, stored both in Pdop and in DOP, and HDOP at 8;
                // offset 0 is not read.
                Msg.Pdop.Data = Msg.DOP.Data.PDop = BitConverter.ToSingle(_Protocol[6], 4);
                Msg.DOP.Data.HDop = BitConverter.ToSingle(_Protocol[6], 8);
                Msg.Pdop.GetNew = true;
                Msg.DOP.GetNew = true;
            }

            // Every slot is set back to null, so each stored body is decoded only once and the
            // next call sees only frames that arrived since.
            for (int i = 0; i < _Protocol.Length; i++)
            {
                _Protocol[i] = null;
            }
            #endregion
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void SetRefType(RefType newType)
        {
            // Formats with no case leave s empty, and the command is still sent with blank mode
            // words.
            string s = string.Empty;
            switch (newType)
            {
                case RefType.NovAtel:
                    s = "novatelx";
                    break;

                case RefType.RTCM23:
                case RefType.RTCM23BD2:
                    s = "rtcm23";
                    break;

                case RefType.RTCM30:
                case RefType.RTCM32:
                case RefType.RTCM30BD2:
                    s = "rtcm32";
                    break;

                case RefType.CMR:
                case RefType.sCMRx:
                    s = "cmr";
                    break;

                case RefType.NovAtelx:
                    s = "novatelx";
                    break;

                case RefType.RTCA:
                    s = "rtca";
                    break;

                default:
                    break;
            }
            // A blank line goes out before the command, as in the other command methods here.
            WriteLine("");
            // The same mode fills both the input and output positions, e.g. RTCM30 sends
            // "interfacemode com1 rtcm32 rtcm32 off".
            WriteLine(string.Format(@"interfacemode com1 {0} {0} off", s));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool SetBase(BaseProperty baseProperty, ref string LastErrorString)
        {
            WriteLine("");
            // Heights above 18294 are refused: COM3 logging is still switched off, the resource
            // error text is returned through LastErrorString, and nothing is saved.
            if (baseProperty.BLH84.H > 18294)
            {
                WriteLine("log com3off");
                LastErrorString = Properties.Resources.Msg_SetBase_H_Error;
                return false;
            }
            WriteLine("log com3off");
            // The UHF mode uses port 2, otherwise port 1; the port number goes into the lock-reset
            // and RTD log commands.
            int com = baseProperty.IsUHFMode ? 2 : 1;
            switch (baseProperty.BaseType)
            {
                case BaseType.RTK:
                    // The position text is name, "Base at", latitude and longitude converted from
                    // radians to degrees, and height minus undulation; B = 0.5236 rad becomes
                    // about 30°.
                    string s = string.Format("{0},Base at {1},{2},{3}",
                    baseProperty.BaseName,
                    baseProperty.BLH84.B * 180 / Math.PI,
                    baseProperty.BLH84.L * 180 / Math.PI,
                    baseProperty.BLH84.H - baseProperty.UndulationHeight);
                    WriteLine("psrdiffsource novatelx");
                    WriteLine("fix position " + s);
                    // The BD2 setup needs both board support and the property flag; otherwise the
                    // GLONASS flag, then the GPS flag, picks the differential source and
                    // smoothing.
                    if (Msg.GpsInformation.Data.Bd2 && baseProperty.IsUsingBD2Ref)
                    {
                        WriteLine("lock reset com" + com);
                        WriteLine("dynamics air");
                        WriteLine("smooth bd2l5 10");
                        WriteLine("psrdiffsource novatelx bdb1b188");
                        WriteLine("interfacemode com1 NOVATELX novatelx on");
                    }
                    else if (baseProperty.IsUsingGlonassRef)
                    {
                        WriteLine("psrdiffsource novatelx glonassl1");
                        WriteLine("smooth l1 90");
                    }
                    else if (baseProperty.IsUsingGpsRef)
                    {
                        WriteLine("smooth l1glclc 90");
                    }
                    WriteLine("cmr19200");
                    WriteLine("cmrrefnum 1 0x12");
                    WriteLine("gpsephemdecode");
                    WriteLine("icomconfig com1 tcp :3002");
                    WriteLine("gpgga com3 ontime 1");
                    WriteLine("log com3 rtkdata ontime 1");
                    // The firmware text is parsed with Convert.ToDecimal; for versions up to 3 the
                    // thread sleeps one second before the final blank line, and a parse failure
                    // just skips the wait.
                    float version = 0;
                    try
                    {
                        version = (float)Convert.ToDecimal(Msg.GpsInformation.Data.Firmware);
                        if ((decimal)version <= 3)
                        {
                            System.Threading.Thread.Sleep(1000);
                        }
                    }
                    catch
                    { }
                    WriteLine("");//发CR
                    break;
                case BaseType.RTD:
                    // The RTD differential source is named by Convert2String; RTCM23 and CMR get
                    // one log at 1 s, RTCM30 three logs and RTCA two, with 10 s on the extra ones,
                    // and other formats get none.
                    WriteLine("log com3off");
                    WriteLine(string.Format(@"psrdiffsource {0}", Convert2String(baseProperty.RefType_Out)));
                    switch (baseProperty.RefType_Out)
                    {
                        case RefType.RTCM23:
                            WriteLine(string.Format(@"log com{0} rtcm1 ontime {1}", com, 1));
                            break;
                        case RefType.RTCM30:
                            WriteLine(string.Format(@"log com{0} rtcm1 ontime {1}", com, 1));
                            WriteLine(string.Format(@"log com{0} rtcm3 ontime {1}", com, 10));
                            WriteLine(string.Format(@"log com{0} rtcm22 ontime {1}", com, 10));
                            break;
                        case RefType.RTCA:
                            WriteLine(string.Format(@"log com{0} rtca1 ontime {1}", com, 1));
                            WriteLine(string.Format(@"log com{0} rtca ontime {1}", com, 10));
                            break;
                        case RefType.CMR:
                            WriteLine(string.Format(@"log com{0} cmrdata ontime {1}", com, 1));
                            break;
                    }
                    break;
                case BaseType.RT20:
                    WriteLine("log com3off");
                    // RT20 only stops COM3 logging and removes the logs on this port.
                    WriteLine("unlogall thisport");
                    break;
                default:
                    // An unknown base type returns false before saveconfig, so nothing written in
                    // this call is saved.
                    return false;
            }
            // Saves the board configuration after any of the three known base types.
            WriteLine("saveconfig");
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool SetRover(RoverProperty roverProperty)
        {
            WriteLine("");
            string refType;
            // COM3 logging is stopped before the rover settings are sent; refType is the mode word
            // used only in the interfacemode line below.
            WriteLine(@"log com3off");
            switch (roverProperty.RefType_Out)
            {
                case RefType.NovAtel:
                    refType = "novatelx";
                    break;
                case RefType.RTCM23:
                    refType = "rtcm23";
                    break;
                case RefType.RTCM30:
                case RefType.RTCM32:
                    refType = "rtcm32";
                    break;
                case RefType.CMR:
                case RefType.sCMRx:
                    refType = "cmr";
                    break;
                case RefType.RTCA:
                    refType = "rtca";
                    break;
                case RefType.NovAtelx:
                    refType = "novatelx";
                    break;
                default:
                    refType = string.Empty;
                    break;
            }

            // Timeouts are sent before the source commands; the same timeout command is sent again
            // later with 60 300.
            WriteLine(string.Format(@"psrdiffsourcetimeout  5 300"));
            WriteLine(string.Format(@"dgpstimeout 60 300"));
            WriteLine(@"unlog rtkdata");
            WriteLine(string.Format(@"baud {0}", roverProperty.RefCommBaudRate));
            // Boards flagged OEM615 or with BD2 get the BD2 source, smoothing and dynamics
            // commands instead of the interfacemode line.
            if (NovAtelMsg().OemInfo.Data.IsOEM615 || Msg.GpsInformation.Data.Bd2)
            {
                WriteLine(@"psrdiffsource novatelx bdb1b188");
                WriteLine(@"smooth bd2l5 10");
                WriteLine(@"dynamics air");
            }
            else
            {
                WriteLine(string.Format(@"interfacemode com1 {0} {0} off", refType));
            }

            // A GGA output on COM1 is added only when asked for, at the interval given in the
            // property.
            if (roverProperty.GgaNeed)
                WriteLine(string.Format(@"log com1 gpgga ontime {0}", roverProperty.GgaInterval));
            // SetEcutoff writes its own blank line and cutoff commands between the rover settings.
            SetEcutoff(roverProperty.ecutoff);
            WriteLine(@"psrdiffsourcetimeout 60 300");
            // For OEM615 or BD2 boards, the GPS, GLONASS and BD2 flags each choose their own
            // lines, and the last psrdiffsource sent is bdb1b188 or l1 depending on IsUsingBD2.
            if (NovAtelMsg().OemInfo.Data.IsOEM615 || Msg.GpsInformation.Data.Bd2)
            {
                WriteLine(@"psrdiffsource novatelx");
                if (roverProperty.IsUsingGps)
                {
                    WriteLine(@"smooth l1 90");
                    WriteLine(@"smooth l1glclc 90");
                }
                else
                {
                    WriteLine(@"system gpsglossonly");
                    WriteLine(@"reset thissystem");
                }
                if (roverProperty.IsUsingGlonass)
                    WriteLine(@"psrdiffsource novatelx glonassl1");
                else
                    WriteLine(@"system gpsonly");
                if (roverProperty.IsUsingBD2)
                    WriteLine(@"psrdiffsource novatelx bdb1b188");
                else
                    WriteLine(@"psrdiffsource novatelx l1");
            }
            else
            {
                if (roverProperty.IsUsingGlonass)
                    WriteLine(@"psrdiffsource novatelx glonassl1");
                else
                    WriteLine(@"psrdiffsource novatelx l1");
            }
            WriteLine(string.Format(@"dgpstimeout 60 300"));
            WriteLine("saveconfig");

            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool SetRover(RoverProperty roverProperty, double firmwareVersion)
        {
            WriteLine("");
            if (roverProperty.IsUsingGlonass)
            {
                WriteLine(@"psrdiffsource novatelx glonassl1");
            }
            else
            {
                // After switching to the BD2 source the thread waits 6 s before sending more
                // commands.
                WriteLine(@"psrdiffsource novatelx bdb1b188");//重要！！切换接收机数据源
                System.Threading.Thread.Sleep(6000);
                // Firmware 3.8 or later only needs the L1 source; older firmware, e.g. 3.7, gets
                // the full GPS-only reset and setup list.
                if (firmwareVersion >= 3.8)
                {
                    WriteLine(@"psrdiffsource novatelx l1");
                }
                else
                {
                    WriteLine(@"system gpsonly");
                    WriteLine(@"reset thissystem");
                    WriteLine(@"psrdiffsourcetimeout 60 300");
                    WriteLine(@"dgpstimeout 60 300");
                    WriteLine(@"smooth l1 90");
                    WriteLine(@"smooth l1glclc 90");
                    WriteLine(@"unlog com1 gpgga");
                    WriteLine(@"gpsephemdecode");
                    WriteLine(@"cmr19200");
                    WriteLine(@"cmrrefnum 1 0x12");
                    WriteLine(@"dynamics air");
                    WriteLine(@"smooth bd2l5 10");
                }
            }

            // Unlike the override, every format including the BD2 variants maps to a word, and the
            // interfacemode line is always sent.
            string refType = string.Empty;
            WriteLine(@"log com3off");
            switch (roverProperty.RefType_Out)
            {
                case RefType.NovAtel:
                case RefType.NovAtelx:
                    refType = "novatelx";
                    break;
                case RefType.RTCM30:
                case RefType.RTCM32:
                case RefType.RTCM30BD2:
                    refType = "rtcm32";
                    break;
                case RefType.RTCM23:
                case RefType.RTCM23BD2:
                    refType = "rtcm23";
                    break;
                case RefType.CMR:
                case RefType.sCMRx:
                    refType = "cmr";
                    break;
                case RefType.RTCA:
                    refType = "rtca";
                    break;
                default:
                    break;
            }

            WriteLine(string.Format(@"psrdiffsourcetimeout  5 300"));
            WriteLine(string.Format(@"dgpstimeout 60 300"));
            WriteLine(@"unlog rtkdata");
            WriteLine(string.Format(@"baud {0}", roverProperty.RefCommBaudRate));
            WriteLine(string.Format(@"interfacemode com1 {0} {0} off", refType));
            if (roverProperty.GgaNeed)
                WriteLine(string.Format(@"log com1 gpgga ontime {0}", roverProperty.GgaInterval));
            SetEcutoff(roverProperty.ecutoff);
            WriteLine(@"psrdiffsourcetimeout 60 300");
            WriteLine("saveconfig");
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Reset()
        {
            WriteLine("");
            WriteLine("reset");
            // The board is reset, then a background thread waits 3.5 s and asks for the COM3
            // refresh log; the method returns at once, and the thread does not keep the process
            // alive.
            var temp = new System.Threading.Thread(() =>
            {
                System.Threading.Thread.Sleep(3500);
                this.WriteLine(@"log com3ontime 5 COM3Refresh");
            });
            temp.IsBackground = true;
            temp.Start();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ResetRTK()
        {
            WriteLine("");
            // Only stops the RTK data log.
            WriteLine("unlog rtkdata");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetRemoteBase(BaseProperty baseProperty)
        {
            WriteLine("");
            WriteLine(string.Format("log com3off"));
            WriteLine(string.Format("unlogall thisport"));
            WriteLine(string.Format("datumzone 2"));

            // Lookup by the RefType number; RefType_Out must not be numbered above RTCM30BD2, the
            // array's last index, and any type given no name here is null and prints as empty.
            var refNames = new string[(int)RefType.RTCM30BD2 + 1];
            refNames[(int)RefType.CMR] = refNames[(int)RefType.sCMRx] = "cmr";
            refNames[(int)RefType.RTCM23] = refNames[(int)RefType.RTCM23BD2] = "rtcm23";
            refNames[(int)RefType.RTCM30] = refNames[(int)RefType.RTCM30BD2] = "rtcm32";
            refNames[(int)RefType.RTCA] = "rtca";
            refNames[(int)RefType.RTCM32] = "rtcm32";
            refNames[(int)RefType.NovAtel] = refNames[(int)RefType.NovAtelx] = "novatelx";
            WriteLine(string.Format("psrdiffsource {0}", refNames[(int)baseProperty.RefType_Out]));

            // The cutoff value is sent three times under two command spellings, as SetEcutoff also
            // does.
            WriteLine(string.Format("elevationcutoff {0}", baseProperty.ecutoff));
            WriteLine(string.Format("elevationcutoffecutoff {0}", baseProperty.ecutoff));
            WriteLine(string.Format("elevationcutoff {0}", baseProperty.ecutoff));
            // Sends the rtksventries setting from baseProperty before the RTK log is stopped.
            WriteLine(string.Format("rtksventries {0}", baseProperty.rtksventries));
            WriteLine(string.Format("unlog rtkdata"));
            // As in SetBase, the undulation is removed so the board gets the height above the geoid.
            WriteLine(string.Format("fix position {0} {1} {2}", baseProperty.BLH84.B * 180 / Math.PI, baseProperty.BLH84.L * 180 / Math.PI, baseProperty.BLH84.H - baseProperty.UndulationHeight));

            // RTK picks COM3 logs by output format, with RTCA data for any format not listed; RTD
            // adds a GGA line; RT20 clears logs and switches COM1 mode; any other base type writes
            // only saveconfig after this.
            BaseType bType = baseProperty.BaseType;
            switch (bType)
            {
                case BaseType.RTK:
                    switch (baseProperty.RefType_Out)
                    {
                        case RefType.RTCM23:
                            WriteLine(string.Format("log com3 rtcm1 ontime 1"));
                            WriteLine(string.Format("log com3 rtcm3 ontime 10"));
                            WriteLine(string.Format("log com3 RTKDATA ontime 1"));
                            break;
                        case RefType.RTCM30:
                            WriteLine(string.Format("log com3 rtcm1 ontime 1"));
                            WriteLine(string.Format("log com3 rtcm3 ontime 10"));
                            WriteLine(string.Format("log com3 rtcm22 ontime 10"));
                            WriteLine(string.Format("log com3 GPGSV ontime 1"));
                            WriteLine(string.Format("log com3 RTKDATA ontime 1"));
                            break;
                        case RefType.CMR:
                            WriteLine(string.Format("log com3 cmrdata ontime 1"));
                            WriteLine(string.Format("log com3 RTKDATA ontime 1"));
                            break;
                        default:
                            WriteLine(string.Format("log com3 RTCADATA1 ontime 1"));
                            WriteLine(string.Format("log com3 RTKDATA ontime 1"));
                            break;
                    }
                    break;

                case BaseType.RTD:
                    WriteLine(string.Format("gpgga com3 ontime 1"));
                    break;

                case BaseType.RT20:
                    WriteLine(string.Format("log com3off "));
                    WriteLine(string.Format("unlogall thisport "));
                    WriteLine(string.Format("interfacemode com1 NOVATELX novatelx off"));
                    WriteLine(string.Format("log com3 gpgga ontime 1"));
                    WriteLine(string.Format("unlog com1 gpgga"));
                    break;
            }
            WriteLine(string.Format("saveconfig"));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void FixNone()
        {
            // Stops the RTK data log, as ResetRTK does but without a leading blank line.
            WriteLine(string.Format("unlog rtkdata"));
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Initialize()
        {
            // All logs are removed and a 1 s GGA log on COM1 is set up before the base
            // initialization runs.
            WriteLine(string.Format("unlogall true"));
            WriteLine(@"log com1 gpgga ontime 1");
            base.Initialize();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string GetTestCode()
        {
            // Two COM1 NMEA log commands at one-second intervals, GLL then GGA.
            return @"log com1 GPGLL ontime 1\r\nlog com1 GPGGA ontime 1";
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void SetEcutoff(int ecutoff)
        {
            // Writes a blank line, then the cutoff three times with the two spellings alternating.
            WriteLine("");
            WriteLine(string.Format("elevationcutoffecutoff {0}", ecutoff));
            WriteLine(string.Format("elevationcutoff {0}", ecutoff));
            WriteLine(string.Format("elevationcutoffecutoff {0}", ecutoff));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool GetBoardInformation(ref GpsInformation GpsInfo)
        {
            bool result;
            // If GetElevMask fails, LogRefType is not called, and if either fails, LogVersion is
            // skipped and the result is false; the stored OemInfo fields are copied either way.
            if (GetElevMask() == -1 || LogRefType() == false)
                result = false;
            else
                result = LogVersion();
            GpsInfo.Ecutoff = (int)NovAtelMsg().OemInfo.Data.Ecutoff;
            GpsInfo.DiffBaudrate = NovAtelMsg().OemInfo.Data.DiffBaudRate;
            GpsInfo.InType = NovAtelMsg().OemInfo.Data.InType;
            GpsInfo.OutType = NovAtelMsg().OemInfo.Data.OutType;
            GpsInfo.Firmware = NovAtelMsg().OemInfo.Data.FirmWareVersion;
            GpsInfo.Glonass = NovAtelMsg().OemInfo.Data.SupportGlonass;
            // SBAS is always reported, and Bd2 keeps whatever the shared information already held.
            GpsInfo.Sbas = true;
            GpsInfo.Bd2 = Msg.GpsInformation.Data.Bd2;
            // A clone of the filled object is stored in the shared message.
            Msg.GpsInformation.Data = (GpsInformation)GpsInfo.Clone();
            Msg.GpsInformation.GetNew = true;
            return result;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool GetBordInformationNoCmd(GPSProperty GpsInfo, string firmware)
        {
            // Fills the shared information from the given properties without sending any command;
            // input and output both get GpsDataType, and SBAS is set to true.
            Msg.GpsInformation.Data.InType = GpsInfo.GpsDataType;
            Msg.GpsInformation.Data.OutType = GpsInfo.GpsDataType;
            Msg.GpsInformation.Data.UseGlonass = GpsInfo.IsUseGLONASS;
            Msg.GpsInformation.Data.Sbas = true;
            Msg.GpsInformation.Data.Bd2 = GpsInfo.SupportBD2;
            Msg.GpsInformation.Data.UseBd2 = GpsInfo.IsUseBD2;
            Msg.GpsInformation.Data.Glonass = GpsInfo.SupportGLONASS;
            Msg.GpsInformation.Data.Ecutoff = GpsInfo.EcutOff;
            Msg.GpsInformation.Data.Firmware = firmware;
            return true;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void LogClear()
        {
            WriteLine("");
            // COM3 logging is always stopped; all logs are removed only when isPDAGPRS is set.
            WriteLine(@"log com3off	");
            if (isPDAGPRS)
            {
                WriteLine(@"unlogall true");
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void LogPos(LogType logType, float intervalSecond)
        {
            WriteLine("");
            LogType log = logType;
            // once and onchanged use Convert2String for the trigger word, interval sends ontime
            // with the given seconds, and cancel unlogs; every path, default included, ends with
            // saveconfig.
            switch (log)
            {
                case LogType.once:
                    {
                        WriteLine(string.Format(@"log com3 bestposa {0}", Convert2String(log)));
                        break;
                    }
                case LogType.interval:
                    {
                        WriteLine(string.Format(@"log com3 bestposa ontime {0}", intervalSecond));
                        break;
                    }
                case LogType.onchanged:
                    {
                        WriteLine(string.Format(@"log com3 bestposa {0}", Convert2String(log)));
                        break;
                    }
                case LogType.cancel:
                    {
                        WriteLine(string.Format(@"unlog bestposa"));
                        break;
                    }
                default:
                    break;
            }
            WriteLine("saveconfig");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void LogEphemeris(LogType logType, float intervalSecond)
        {
            WriteLine("");
            LogType log = logType;
            // GSV and GSA are always set together; once asks for them at 1 s rather than for a
            // single output.
            switch (log)
            {
                case LogType.once:
                    {
                        WriteLine(string.Format(@"log com3 GPGSVa ontime 1"));
                        WriteLine(string.Format(@"log com3 GPGSAa  ontime 1"));
                        break;
                    }
                case LogType.interval:
                    {
                        WriteLine(string.Format(@"log com3 GPGSVa ontime {0}", intervalSecond));
                        WriteLine(string.Format(@"log com3 GPGSAa  ontime {0}", intervalSecond));
                        break;
                    }
                case LogType.onchanged:
                    {
                        WriteLine(string.Format(@"log com3 GPGSVa onchanged"));
                        WriteLine(string.Format(@"log com3 GPGSAa  onchanged"));
                        break;
                    }
                case LogType.cancel:
                    {
                        WriteLine(string.Format(@"unlog GPGSVa"));
                        WriteLine(string.Format(@"unlog GPGSAa"));
                        break;
                    }
                default:
                    break;
            }
            WriteLine("saveconfig");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void LogPdop(LogType logType, float intervalSecond)
        {
            WriteLine("");
            LogType log = logType;
            // PDOP is asked for through the GST log, with the same once, interval, onchanged and
            // cancel rules as the other log methods.
            switch (log)
            {
                case LogType.once:
                    {
                        WriteLine(string.Format(@"log com3 GPGST ontime 1"));
                        break;
                    }
                case LogType.interval:
                    {
                        WriteLine(string.Format(@"log com3 GPGST ontime {0}", intervalSecond));
                        break;
                    }
                case LogType.onchanged:
                    {
                        WriteLine(string.Format(@"log com3 GPGST onchanged"));
                        break;
                    }
                case LogType.cancel:
                    {
                        WriteLine(string.Format(@"unlog GPGST"));
                        break;
                    }
                default:
                    break;
            }
            WriteLine("saveconfig");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void LogBasePos(LogType logType, float intervalSecond, bool hold)
        {
            WriteLine("");
            LogType log = logType;
            // The reference-station log on COM3 follows the same trigger rules; hold does not
            // change the commands.
            switch (log)
            {
                case LogType.once:
                    {
                        WriteLine(string.Format(@"log com3 referencestation ontime 1"));
                        break;
                    }
                case LogType.interval:
                    {
                        WriteLine(string.Format(@"log com3 referencestation ontime {0}", intervalSecond));
                        break;
                    }
                case LogType.onchanged:
                    {
                        WriteLine(string.Format(@"log com3 referencestation onchanged"));
                        break;
                    }
                case LogType.cancel:
                    {
                        WriteLine(string.Format(@"unlog referencestation"));
                        break;
                    }
                default:
                    break;
            }
            WriteLine("saveconfig");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void LogDateTime(LogType logType, float intervalSecond)
        {
            WriteLine("");
            LogType log = logType;
            // Time comes from the ZDA log on COM3, with once again meaning a 1 s rate.
            switch (log)
            {
                case LogType.once:
                    {
                        WriteLine(string.Format(@"log com3 GPZDAa ontime 1"));
                        break;
                    }
                case LogType.interval:
                    {
                        WriteLine(string.Format(@"log com3 GPZDAa ontime {0}", intervalSecond));
                        break;
                    }
                case LogType.onchanged:
                    {
                        WriteLine(string.Format(@"log com3 GPZDAa onchanged"));
                        break;
                    }
                case LogType.cancel:
                    {
                        WriteLine(string.Format(@"unlog GPZDAa"));
                        break;
                    }
                default:
                    break;
            }
            WriteLine("saveconfig");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LogTrackStatus(LogType logType, float intervalSecond)
        {
            WriteLine("");
            LogType log = logType;
            switch (log)
            {
                case LogType.once:
                    {
                        WriteLine(string.Format(@"log com3 trackstat ontime 1"));
                        break;
                    }
                case LogType.interval:
                    {
                        WriteLine(string.Format(@"log com3 trackstat ontime {0}", intervalSecond));
                        break;
                    }
                case LogType.onchanged:
                    {
                        WriteLine(string.Format(@"log com3 trackstat onchanged"));
                        break;
                    }
                case LogType.cancel:
                    {
                        WriteLine(string.Format(@"unlog trackstat"));
                        break;
                    }
                default:
                    break;
            }
            WriteLine("saveconfig");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void MixLog(RequestLog[] rs)
        {
            int locationIndex = -1;
            int timeIndex = -1;
            // Finds a Location and a Time request, stopping as soon as both have been seen.
            for (int i = 0; i < rs.Length; i++)
            {
                switch (rs[i].RT)
                {
                    case LogData.Location:
                        locationIndex = i;
                        break;
                    case LogData.Time:
                        timeIndex = i;
                        break;
                    default:
                        break;
                }
                if (timeIndex > -1 && locationIndex > -1)
                    break;
            }

            // When both are present, the Time request at timeIndex is left out, e.g. [Location,
            // Time, X] becomes [Location, X]; otherwise the array goes on unchanged.
            if (timeIndex > -1 && locationIndex > -1)
            {
                List<RequestLog> logs = new List<RequestLog>();
                for (int i = 0; i < rs.Length; i++)
                {
                    if (i == timeIndex)
                        continue;
                    logs.Add(rs[i]);
                }
                base.MixLog(logs.ToArray());
            }
            else
            {
                base.MixLog(rs);
            }

            // The configuration is saved only in PDAGPRS mode.
            if (isPDAGPRS)
                WriteLine("saveconfig");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void LogMixData(int comPort, double intervalSec, List<LogDataType> requestData)
        {
            // One command per requested type in list order, each on the given port at the given
            // interval, e.g. port 2 at 1.0 with GGA gives "log com2 gpgga ontime 1"; Clear removes
            // every log on that port.
            foreach (LogDataType dataType in requestData)
            {
                switch (dataType)
                {
                    case LogDataType.Clear:
                        WriteLine(string.Format("unlogall com{0}", comPort));
                        break;
                    case LogDataType.GGA:
                        WriteLine(string.Format("log com{0} gpgga ontime {1}", comPort, intervalSec));
                        break;
                    case LogDataType.GST:
                        WriteLine(string.Format("log com{0} gpgst ontime {1}", comPort, intervalSec));
                        break;
                    case LogDataType.GSV:
                        WriteLine(string.Format("log com{0} gpgsv ontime {1}", comPort, intervalSec));
                        break;
                    case LogDataType.RMC:
                        WriteLine(string.Format("log com{0} gprmc ontime {1}", comPort, intervalSec));
                        break;
                    case LogDataType.VTG:
                        WriteLine(string.Format("log com{0} gpvtg ontime {1}", comPort, intervalSec));
                        break;
                    case LogDataType.ZDA:
                        WriteLine(string.Format("log com{0} gpzda ontime {1}", comPort, intervalSec));
                        break;
                    case LogDataType.GLL:
                        WriteLine(string.Format("log com{0} gpgll ontime {1}", comPort, intervalSec));
                        break;
                    case LogDataType.GSA:
                        WriteLine(string.Format("log com{0} gpgsa ontime {1}", comPort, intervalSec));
                        break;
                }
            }
        }


        #endregion

        #region 获取板卡信息

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool LogVersion()
        {
            WriteLine("");
            Match m = null;
            try
            {
                // The model number is taken from the text after "ModelNumber:" in the version
                // reply.
                m = SendCommand("version a", @"ModelNumber:(?<Version>.*)", RegexOptions.None, 2, 1000);
                NovAtelMsg().OemInfo.Data.Model = m.Groups["Version"].Value;
                m = SendCommand("version a", @"(?<Type>EVALUATION VERSION)", RegexOptions.None, 2, 1000);
                //匹配板卡内部固件版本号
                m = SendCommand("getfirmwareversion", @"ReceiverFWVersion (?<ReceiverFWVersion>.*)", RegexOptions.None, 2);
                var firmwareVer = m.Groups["ReceiverFWVersion"].Value;
                var firmwareList = firmwareVer.Split('.');

                // A "2.x.y" version becomes x / 10000 − 2.2 with two decimals, e.g. "2.56000.3"
                // gives 3.40; a middle part that is not a number throws, and the method returns
                // false.
                if (firmwareList.Length >= 3 && firmwareList[0] == "2")
                {
                    int firmware = int.Parse(firmwareList[1] ?? "920");
                    NovAtelMsg().OemInfo.Data.FirmWareVersion = ((firmware/10000d)-2.2).ToString("f2");
                }                
                else if (m.Success == false)
                {
                    m = SendCommand("show version", @"Bootcode ver.:(?<BootCodeVersion>.*)", RegexOptions.Compiled, 2, 1000);
                    if (m.Success == false)
                    {
                        m = SendCommand("version", @"Firmware ver.:(?<FirmWareVersion>.*)", RegexOptions.Compiled, 2, 1000);
                        NovAtelMsg().OemInfo.Data.FirmWareVersion = m.Groups["FirmWareVersion"].Value;
                    }
                    else
                    {
                        NovAtelMsg().OemInfo.Data.FirmWareVersion = m.Groups["BootCodeVersion"].Value;
                    }
                }
                else
                {
                    // A matching reply that is not in the three-part "2." form is stored as it
                    // stands.
                    NovAtelMsg().OemInfo.Data.FirmWareVersion = m.Groups["ReceiverFWVersion"].Value;
                }
                // Compile date, compile time and board serial come from three more queries, each
                // taking the named group of its own match.
                m = SendCommand("version a", @"FirmwareVersion:(?<FirmwareCompileTimeDate>.*)", RegexOptions.None, 2, 1000);
                NovAtelMsg().OemInfo.Data.FirmWareCompileDate = m.Groups["FirmwareCompileTimeDate"].Value;
                m = SendCommand("version", @"CompTime:(?<CompTime>.*)", RegexOptions.None, 2, 1000);
                NovAtelMsg().OemInfo.Data.FirmWareCompileTime = m.Groups["CompTime"].Value;
                m = SendCommand("mode", @"HwBoardSnID:(?<HWVersion>.*)", RegexOptions.None, 2, 1000);
                NovAtelMsg().OemInfo.Data.HardWareVersion = m.Groups["HWVersion"].Value;
                // When BD2 is flagged, a COM2 version log is asked for, and the flag stays set
                // only if the receiver text holds a 'C'.
                if (Msg.GpsInformation.Data.Bd2)
                {
                    m = SendCommand("log com2 version", @"COM2B2\S+\s[0-9]+\s(?<Receiver>.*)", RegexOptions.Compiled, 2, 1000);
                    Msg.GpsInformation.Data.Bd2 = m.Groups["Receiver"].Value.IndexOf('C') != -1;
                }
                // For OEM615 boards the result is LogRefType's, which also refreshes the interface
                // modes.
                if (NovAtelMsg().OemInfo.Data.IsOEM615)
                    return LogRefType();

            }
            catch
            {
                // Any exception during the queries makes the whole check fail.
                return false;
            }
            // The result reflects only the last query sent, the board serial or the COM2 version
            // reply.
            return m.Success;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override int GetElevMask()
        {
            WriteLine("");

            Match m = null;
            // Stays -1 unless the reply parses, and -1 is what GetBoardInformation treats as
            // failure.
            int i = -1;
            try
            {
                // Captures up to 10 characters after the keyword; MyParse turns them into a
                // number, which is truncated to int.
                m = SendCommand("Elevationcutoff", @"ELEVATIONCUTOFF (?<elemask1>.{1,10})", RegexOptions.None, 1, 2000);
                try
                {
                    i = (int)MyParse(m.Groups[1].ToString());
                    NovAtelMsg().OemInfo.Data.Ecutoff = i;
                }
                catch
                {
                    // A reply that does not parse sets the stored cutoff to 0 while the method
                    // still returns -1.
                    NovAtelMsg().OemInfo.Data.Ecutoff = 0;
                }
            }
            catch
            {
            }
            return i;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool LogRefType()
        {
            WriteLine("");
            Match m = null;
            int i = -1, j = -1;
            try
            {
                // The greedy groups split the reply's last two words before OFF, e.g.
                // "INTERFACEMODE COM1 RTCM RTCM OFF" gives InType and OutType "RTCM".
                m = SendCommand("Interfacemode com1", @"INTERFACEMODE COM1 (?<InType>.*) (?<OutType>.*) OFF", RegexOptions.None);

                // The position of the name in RefTypeStrings is used as the RefType number, so
                // that array must follow the enum's order.
                i = Array.IndexOf(OemVersion.RefTypeStrings, m.Groups["InType"].Value);
                if (i == -1)
                {
                    // An unknown input name triggers the REC1 query, and OutType is then read from
                    // that newer reply.
                    m = SendCommand("Interfacemode rec1", @"INTERFACEMODE REC1 (?<InType>.*) (?<OutType>.*) OFF", RegexOptions.None, 2, 1000);
                    i = Array.IndexOf(OemVersion.RefTypeStrings, m.Groups["InType"].Value);
                }
                j = Array.IndexOf(OemVersion.RefTypeStrings, m.Groups["OutType"].Value);
                if (j == -1)
                {
                    m = SendCommand("Interfacemode rec2", @"INTERFACEMODE REC2 (?<InType>.*) (?<OutType>.*) OFF", RegexOptions.None, 2, 1000);
                    j = Array.IndexOf(OemVersion.RefTypeStrings, m.Groups["OutType"].Value);
                }
                // A name not found in either reply falls back to RTCM23.
                NovAtelMsg().OemInfo.Data.InType = (RefType)(i == -1 ? (int)RefType.RTCM23 : i);
                NovAtelMsg().OemInfo.Data.OutType = (RefType)(j == -1 ? (int)RefType.RTCM23 : j);

                //通过命令来匹配传输频率文本信息
                // The interface-mode reply carries no baud rate, so the stored one stays unless a
                // reply gives it.
                ulong diffBaudRate;
                if (ulong.TryParse(m.Groups["DiffBaudRate"].Value, out diffBaudRate))
                    NovAtelMsg().OemInfo.Data.DiffBaudRate = diffBaudRate;
            }
            catch
            {
                return false;
            }
            // Success of the last command sent, which may be the REC1 or REC2 query.
            return m.Success;
        }
        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected int GetStandardPrn(int prn)
        {
            // GLONASS 38–61 becomes 65–88 (38 → 65) and SBAS 120–138 becomes 33–51 (120 → 33);
            // other numbers pass through unchanged.
            if (38 <= prn && prn <= 61)
            {
                return prn + 27;
            }
            if (120 <= prn && prn <= 138)
            {
                return prn = prn - 87;
            }

            return prn;
        }

        #region CRC32校验
        /// <summary>
        /// CRC32  的除数
        /// </summary>
        private static readonly UInt32 Polynomial = 0xEDB88320;

        /// <summary>
        /// CRC32  除去对应的余数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static UInt32 CRC32Value(UInt32 value)
        {

            // Eight shift-and-XOR rounds with the reflected polynomial give the CRC table value
            // for one byte, computed on each call instead of being looked up.
            UInt32 c;
            c = value;
            for (uint i = 8; i > 0; i--)
            {
                if ((c & 1) > 0)
                    c = (c >> 1) ^ Polynomial;
                else
                    c = c >> 1;
            }
            return c;
        }

        /// <summary>
        /// CRC32 校验计算
        /// </summary>
        /// <param name="buf"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static UInt32 CalculateBlockCRC32(byte[] buf, UInt32 len)
        {
            UInt32 i;
            UInt32 temp1;
            // Starts from zero with no final XOR, the same form as the stored frame CRC it is
            // compared with; len 0 returns 0.
            UInt32 crc = 0;

            for (i = 0; i < len; i++)
            {
                // The low byte of crc XOR the data byte selects the table value, which is XORed
                // into crc shifted right by one byte.
                temp1 = CRC32Value((crc ^ buf[i]) & 0xff);
                crc = (crc >> 8 & 0x00ffffff) ^ temp1;
            }
            return crc;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static UInt32 ByteSwap(UInt32 n)
        {
            // Reverses the four bytes of n, e.g. 0x12345678 becomes 0x78563412.
            return ((n & 0xFF) << 24) + ((n & 0xFF00) << 8) + ((n & 0xFF0000) >> 8) + ((n & 0xFF000000) >> 24);
        }
        #endregion
    }
}
