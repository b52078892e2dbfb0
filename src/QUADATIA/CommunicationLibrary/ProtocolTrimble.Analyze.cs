/*
 * Decodes the receiver data buffered since the last call and copies it into the shared Msg fields.
 * Analyze handles NMEA GGA and PTNL GGK text first, then calls base.Analyze, then handles the
 * binary packet buffers one after another. Each buffer is set to null, or the list is cleared,
 * once it is read, so a message is used once even when it is too short to decode. The
 * ggkPositionTypeSet flag passes state from a GGK sentence to the next GGA sentence. The local
 * updated flag decides whether coordinates are recomputed and the position is published at the
 * end.
 */
using System;
using System.Text;
using QUADATIA.CommunicationLibrary.Time;
using System.Runtime.CompilerServices;
using QUADATIA.Data;

namespace QUADATIA.CommunicationLibrary
{
    public partial class ProtocolTrimble : ProtocolGps
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Analyze()
        {
            // Set by the GGA, 40h_1, 40h_2, 40h_12 and 40h_34 branches; when true, the final step
            // recomputes coordinates and publishes Msg.Position.
            bool updated = false;
            // Outside PPP mode isFromPPP is forced false, so the NMEA blocks and the
            // satellite-count updates below are never held back by a stale value.
            if (!isPPPMode)
            {
                isFromPPP = false;
            }
            #region GGA解析
            // GGA is skipped while isFromPPP is true, so NMEA text does not overwrite a position
            // taken from PPP.
            if (nmeaGGA != null && FromNmea && !isFromPPP)
            {
                string text = Encoding.ASCII.GetString(nmeaGGA, 0, nmeaGGA.Length);
                // Splitting on commas gives the sentence name at index 0 and the GGA fields at 1
                // to 14, so at least 15 items are needed before any index below is read.
                string[] items = text.Split(",".ToCharArray());
                if (items.Length >= 15)
                {
                    #region 时间解析
                    // The UTC field has the form hhmmss.sss. For "123456.78": hour 12, minute 34,
                    // second 56, and millisecond (56.78 - 56) * 1000 + 0.1 = 780.1, truncated to
                    // 780.
                    if (items[1] != string.Empty)
                    {
                        int hour = (int)ToDouble(items[1].Substring(0, 2));
                        int minute = (int)ToDouble(items[1].Substring(2, 2));
                        int second = (int)ToDouble(items[1].Substring(4));
                        // The added 0.1 keeps a fraction such as 0.78, stored as 779.999…, from
                        // truncating to 779.
                        int millisecond = (int)((ToDouble(items[1].Substring(4)) - second) * 1000d + 0.1);
                        // GGA carries no date, so year, month and day come from the time already
                        // in Msg.Time.
                        int year = Msg.Time.Data.Year;
                        int month = Msg.Time.Data.Month;
                        int day = Msg.Time.Data.Day;
                        // A value out of range is replaced with an in-range value so the DateTime
                        // constructor cannot throw. timeValid is then cleared, so the time is
                        // stored but Msg.Time.Update is not called.
                        bool timeValid = true;
                        if (year < 1981)
                        {
                            year = 1981;
                            timeValid = false;
                        }
                        if (year > 2100)
                        {
                            year = 2100;
                            timeValid = false;
                        }
                        if (month < 1)
                        {
                            month = 1;
                            timeValid = false;
                        }
                        if (month > 12)
                        {
                            month = 12;
                            timeValid = false;
                        }
                        if (day < 1)
                        {
                            day = 1;
                            timeValid = false;
                        }
                        if (day > 31)
                        {
                            day = 20;
                            timeValid = false;
                        }
                        if (hour < 0)
                        {
                            hour = 0;
                            timeValid = false;
                        }
                        if (hour > 24)
                        {
                            hour = 20;
                            timeValid = false;
                        }
                        if (minute < 0)
                        {
                            minute = 0;
                            timeValid = false;
                        }
                        if (minute > 60)
                        {
                            minute = 20;
                            timeValid = false;
                        }
                        if (second < 0)
                        {
                            second = 0;
                            timeValid = false;
                        }
                        if (second > 60)
                        {
                            second = 20;
                            timeValid = false;
                        }
                        if (millisecond < 0)
                        {
                            millisecond = 0;
                            timeValid = false;
                        }
                        if (millisecond > 1000)
                        {
                            millisecond = 20;
                            timeValid = false;
                        }
                        // Hour 24, minute 60, second 60 and millisecond 1000 pass the checks above
                        // and are carried upward here. For example, 23:59:59 plus 1000 ms becomes
                        // 00:00:00 with nextDay set.
                        bool nextDay = false;
                        if (millisecond == 1000)
                        {
                            millisecond = 0;
                            second++;
                        }
                        if (second == 60)
                        {
                            second = 0;
                            minute++;
                        }
                        if (minute == 60)
                        {
                            minute = 0;
                            hour++;
                        }
                        if (hour == 24)
                        {
                            hour = 0;
                            nextDay = true;
                        }
                        // DateTime rejects hour 24. The carried day is therefore added after
                        // construction instead of being passed in.
                        Msg.Time.Data = new DateTime(year, month, day, hour, minute, second, millisecond);
                        if (nextDay)
                        {
                            Msg.Time.Data = Msg.Time.Data.AddDays(1d);
                        }
                        if (timeValid)
                        {
                            Msg.Time.Update(true);
                        }
                    }
                    #endregion
                    #region 经纬度解析
                    // Dms.FromString writes the parsed DDMM latitude straight into Blh84.B. A
                    // south hemisphere flag makes it negative, and an empty field gives 0.
                    if (items[2] != string.Empty)
                    {
                        Dms.FromString(items[2], Dms.StringType.DDMM, true, out Msg.Position.Data.Blh84.B);
                        if (items[3] == "S" || items[3] == "s")
                        {
                            Msg.Position.Data.Blh84.B *= -1d;
                        }
                    }
                    else
                    {
                        Msg.Position.Data.Blh84.B = 0d;
                    }
                    // Longitude is handled in the same way, and a west hemisphere flag makes it
                    // negative.
                    if (items[4] != string.Empty)
                    {
                        Dms.FromString(items[4], Dms.StringType.DDMM, false, out Msg.Position.Data.Blh84.L);
                        if (items[5] == "W" || items[5] == "w")
                        {
                            Msg.Position.Data.Blh84.L *= -1d;
                        }
                    }
                    else
                    {
                        Msg.Position.Data.Blh84.L = 0d;
                    }
                    Msg.Position.Data.Blh84.H = items[9] == string.Empty ? 0d : Convert.ToDouble(items[9]);
                    #endregion
                    #region 解状态
                    // Fix quality codes 3 and 6 map to the same types as codes 2 and 1. An unknown
                    // code gives UNKNOWN, and an empty field gives NONE.
                    GpsPositionType posType = GpsPositionType.NONE;
                    // GGA fix quality: 0 none, 1 autonomous, 2 differential, 3 PPS, 4 RTK fixed,
                    // 5 RTK float, 6 estimated, 9 SBAS.
                    switch (items[6])
                    {
                        case "":
                        case "0":
                            posType = GpsPositionType.NONE;
                            break;
                        case "1":
                            posType = GpsPositionType.SINGLE;
                            break;
                        case "2":
                            posType = GpsPositionType.DIFF;
                            break;
                        case "4":
                            posType = GpsPositionType.RTK;
                            break;
                        case "5":
                            posType = GpsPositionType.FLOAT;
                            break;
                        case "3":
                            posType = GpsPositionType.DIFF;
                            break;
                        case "9":
                            posType = GpsPositionType.WAAS;
                            break;
                        case "6":
                            posType = GpsPositionType.SINGLE;
                            break;
                        default:
                            posType = GpsPositionType.UNKNOWN;
                            break;
                    }
                    // When a GGK sentence has already set the position type, this GGA keeps that
                    // type and clears the flag. GGK is parsed after GGA within one call, so it
                    // affects the GGA of the next call.
                    if (ggkPositionTypeSet)
                    {
                        ggkPositionTypeSet = false;
                    }
                    else
                    {
                        Msg.Position.Data.PositionType = posType;
                    }
                    #endregion
                    // The satellite count is taken from GGA only when posType is ordered below
                    // GpsPositionType.PPP in the enum.
                    if (posType < GpsPositionType.PPP)
                    {
                        Msg.Position.Data.SharedNum = (int)ToDouble(items[7]);
                    }
                    // TrackNum[0] is seeded from the GGA count only while it is 0. Counts from the
                    // binary satellite packets written later replace it.
                    if (Msg.Position.Data.TrackNum[0] == 0)
                    {
                        Msg.Position.Data.TrackNum[0] = Msg.Position.Data.SharedNum;
                    }
                    // GGA provides only HDOP, so PDOP and VDOP are reset to 0 rather than left
                    // from an earlier fix.
                    Msg.Position.Data.Vdop = Msg.Position.Data.Pdop = 0d;
                    Msg.Position.Data.Hdop = ToDouble(items[8]);
                    Msg.Position.Data.undulation = ToDouble(items[11]);
                    // Adding the geoid undulation (field 11) to the mean-sea-level height gives
                    // the ellipsoidal height in Blh84.H.
                    Msg.Position.Data.Blh84.H += Msg.Position.Data.undulation;
                    Msg.Position.Data.log = ToDouble(items[13]);
                    Msg.Position.Data.ReferenceStationID = items[14];
                    updated = true;
                }
                // The buffer is released even when the sentence had fewer than 15 fields.
                nmeaGGA = null;
            }
            #endregion
            #region GGK解析
            // GGK only sets the position type. It then sets ggkPositionTypeSet so that the next
            // GGA does not overwrite it.
            if (ptnlGGK != null && FromNmea && !isFromPPP)
            {
                try
                {
                    string text = Encoding.ASCII.GetString(ptnlGGK, 0, ptnlGGK.Length);
                    // Field 8 is the GGK fix quality. A short sentence throws
                    // IndexOutOfRangeException, which the catch below logs.
                    string[] items = text.Split(",".ToCharArray());
                    // GGK fix quality: 0 none, 1 autonomous, 2/6/8 RTK float (single base, 3D and
                    // 2D network), 10 OmniSTAR HP/XP, 12 location RTK, 15 xFill, 3/7 RTK fixed,
                    // 4 DGPS, 5 SBAS, 13 beacon DGPS, 14 RTX (PPP).
                    switch (items[8])
                    {
                        case "":
                        case "0":
                            Msg.Position.Data.PositionType = GpsPositionType.NONE;
                            break;
                        case "1":
                            Msg.Position.Data.PositionType = GpsPositionType.SINGLE;
                            break;
                        case "2":
                        case "6":
                        case "8":
                        case "10":
                        case "12":
                        case "15":
                            Msg.Position.Data.PositionType = GpsPositionType.FLOAT;
                            break;
                        case "3":
                        case "7":
                            Msg.Position.Data.PositionType = GpsPositionType.RTK;
                            break;
                        case "4":
                        case "5":
                        case "13":
                            Msg.Position.Data.PositionType = GpsPositionType.DIFF;
                            break;
                        case "14":
                            Msg.Position.Data.PositionType = GpsPositionType.PPP;
                            break;
                        default:
                            Msg.Position.Data.PositionType = GpsPositionType.UNKNOWN;
                            break;
                    }
                    ggkPositionTypeSet = true;
                }
                catch (Exception ex)
                {
                    Logger.Instance.GetLogger("ProtocolTrimble").Error(DateTime.Now.ToString() + " GGK解析错误：" + ex.Message + "\r\n" + ex.StackTrace + "\r\n");
                }
                finally
                {
                    // The finally block clears the buffer whether or not parsing succeeded, so a
                    // bad sentence is not parsed again on every call.
                    ptnlGGK = null;
                }
            }
            #endregion
            // base.Analyze runs after the Trimble NMEA blocks and before the binary packets, so
            // those packets can overwrite what it sets.
            if (FromNmea)
            {
                base.Analyze();
            }
            #region 位置时间
            if (m_bz40h_1 != null)
            {
                // Length above 10 ensures the flag bytes at indexes 9 and 10 exist. Offset 2 holds
                // the time of week in milliseconds, offset 6 the week number, and offset 8 the
                // satellite count.
                if (m_bz40h_1.Length > 10)
                {
                    updated = true;
                    uint timeOfWeek = GetUInt32(m_bz40h_1, 2);
                    uint week = GetUInt16(m_bz40h_1, 6);
                    // For 345600500 ms this gives 345600.5 s: s = 345600 and ds = 0.5. The
                    // DateTime built from the UTC result keeps whole seconds only.
                    double seconds = timeOfWeek / 1000d;
                    TimeTrans.GPStime gpsTime = new TimeTrans.GPStime();
                    gpsTime.s = (int)seconds;
                    gpsTime.ds = seconds - gpsTime.s;
                    gpsTime.wn = (int)week;
                    TimeTrans.UTCtime utcTime = TimeTrans.GPSToUTC(gpsTime);
                    Msg.Time.Data = new DateTime((int)utcTime.Y, (int)utcTime.M, (int)utcTime.D, (int)utcTime.H, (int)utcTime.Min, (int)utcTime.s);
                    Msg.Time.Update(true);

                    byte flags1 = m_bz40h_1[9];
                    byte flags2 = m_bz40h_1[10];
                    byte flag1Bit0 = (byte)(flags1 & 0x01);
                    byte flag1Bit4 = (byte)(flags1 & 0x10);
                    byte flag1Bit5 = (byte)(flags1 & 0x20);
                    byte flag1Bit6 = (byte)(flags1 & 0x40);
                    byte flag1Bit7 = (byte)(flags1 & 0x80);
                    byte flag2Bit0 = (byte)(flags2 & 0x01);
                    byte flag2Bit1 = (byte)(flags2 & 0x02);
                    byte flag2Bit2 = (byte)(flags2 & 0x04);
                    byte flag2Bit3 = (byte)(flags2 & 0x08);
                    byte flag2Bit4 = (byte)(flags2 & 0x10);
                    // When bit 0 of the second flag byte is set, the type rises with bits 1 to 3.
                    // Bit 1 clear gives DIFF, bit 1 set with bit 2 clear gives FLOAT, bits 1 and 2
                    // set with bit 3 clear gives RTK, and all three set gives FLOAT.
                    if (flag2Bit0 != 0)
                    {
                        if (flag2Bit1 == 0)
                        {
                            Msg.Position.Data.PositionType = GpsPositionType.DIFF;
                        }
                        else if (flag2Bit2 == 0)
                        {
                            Msg.Position.Data.PositionType = GpsPositionType.FLOAT;
                        }
                        else if (flag2Bit3 == 0)
                        {
                            Msg.Position.Data.PositionType = GpsPositionType.RTK;
                        }
                        else
                        {
                            Msg.Position.Data.PositionType = GpsPositionType.FLOAT;
                        }
                        Msg.Position.Data.SharedNum = m_bz40h_1[8];
                        // Bit 4 of the second flag byte overrides the type chosen above with WAAS.
                        if (flag2Bit4 != 0)
                        {
                            Msg.Position.Data.PositionType = GpsPositionType.WAAS;
                        }
                    }
                    else
                    {
                        // Without bit 0 of the second flag byte, the type depends only on bit 0 of
                        // the first flag byte. Any of bits 4 to 7 of the first flag byte turns the
                        // result into UNKNOWN, and SharedNum is not updated.
                        Msg.Position.Data.PositionType = flag1Bit0 != 0 ? GpsPositionType.SINGLE : GpsPositionType.NONE;
                        if (flag1Bit4 != 0 || flag1Bit5 != 0 || flag1Bit6 != 0 || flag1Bit7 != 0)
                        {
                            Msg.Position.Data.PositionType = GpsPositionType.UNKNOWN;
                        }
                    }
                    Msg.Position.Update(true);
                }
                m_bz40h_1 = null;
            }
            #endregion
            #region 经纬度高
            if (m_bz40h_2 != null)
            {
                // Three 8-byte doubles start at offset 2, so at least 26 bytes are needed.
                if (m_bz40h_2.Length >= 26)
                {
                    Msg.Position.Data.Blh84.B = GetDouble(m_bz40h_2, 2);
                    Msg.Position.Data.Blh84.L = GetDouble(m_bz40h_2, 10);
                    Msg.Position.Data.Blh84.H = GetDouble(m_bz40h_2, 18);
                    updated = true;
                    Msg.Position.Update(true);
                }
                m_bz40h_2 = null;
            }
            #endregion
            if (m_bz40h_5 != null)
            {
                // Three doubles start at offset 18, so 42 bytes are needed. This branch does not
                // set updated, so the local values are published only when another branch triggers
                // Msg.Position.Update.
                if (m_bz40h_5.Length >= 42)
                {
                    Msg.Position.Data.LocalNEH.x = GetDouble(m_bz40h_5, 18);
                    Msg.Position.Data.LocalNEH.y = GetDouble(m_bz40h_5, 26);
                    Msg.Position.Data.LocalNEH.h = GetDouble(m_bz40h_5, 34);
                }
                m_bz40h_5 = null;
            }
            #region 基站XYZ数据解析
            if (m_bz40h_6 != null)
            {
                // Base values X, Y and Z are read as three doubles starting at offset 2, which
                // needs 26 bytes.
                if (m_bz40h_6.Length >= 26)
                {
                    Msg.BaseDistance.Data.X = GetDouble(m_bz40h_6, 2);
                    Msg.BaseDistance.Data.Y = GetDouble(m_bz40h_6, 10);
                    Msg.BaseDistance.Data.Z = GetDouble(m_bz40h_6, 18);
                    Msg.BaseDistance.Update(true);
                }
                m_bz40h_6 = null;
            }
            #endregion
            #region 解析DOP值
            if (m_bz40h_9 != null)
            {
                // Three 4-byte floats start at offset 2, so 14 bytes are needed. Each is rounded
                // to 4 decimal places.
                if (m_bz40h_9.Length >= 14)
                {
                    Msg.DOP.Data.PDop = Math.Round(GetSingle(m_bz40h_9, 2), 4);
                    Msg.DOP.Data.HDop = Math.Round(GetSingle(m_bz40h_9, 6), 4);
                    Msg.DOP.Data.VDop = Math.Round(GetSingle(m_bz40h_9, 10), 4);
                    // A PDOP of 0 or less is kept in Msg.DOP but not published, and Msg.Pdop stays
                    // unchanged.
                    if (Msg.DOP.Data.PDop > 0d)
                    {
                        Msg.Pdop.Data = Msg.DOP.Data.PDop;
                        Msg.DOP.Update(true);
                        Msg.Pdop.Update(true);
                    }
                }
                m_bz40h_9 = null;
            }
            #endregion
            #region 解析Rms
            if (m_bz40h_12 != null)
            {
                // yrms is read from offset 6, xrms from 10 and hrms from 18, and the float at
                // offset 14 is not read. Reading offset 18 needs 22 bytes.
                if (m_bz40h_12.Length >= 22)
                {
                    Msg.Rms.Data.yrms = GetSingle(m_bz40h_12, 6);
                    Msg.Rms.Data.xrms = GetSingle(m_bz40h_12, 10);
                    Msg.Rms.Data.hrms = GetSingle(m_bz40h_12, 18);
                    updated = true;
                    Msg.Rms.Update(true);
                }
                m_bz40h_12 = null;
            }
            #endregion
            if (m_bz40h_33 != null)
            {
                if (m_bz40h_33.Length > 1)
                {
                    // Byte 1 is turned into a count of 4-byte entries after one byte. For example,
                    // 49 gives (49 - 1) / 4 = 12 satellites.
                    int satCount = (m_bz40h_33[1] - 1) / 4;
                    if (!isFromPPP)
                    {
                        Msg.Position.Data.TrackNum[0] = satCount;
                    }
                }
                m_bz40h_33 = null;
            }
            #region 卫星信息
            if (m_bz40h_34 != null)
            {
                // After a 3-byte header come 10-byte records, so a 123-byte packet gives (123 - 3)
                // / 10 = 12 channels. Trailing bytes that do not fill a record are ignored.
                if (m_bz40h_34.Length > 3)
                {
                    // The satellite table is rebuilt from this packet alone, so satellites not
                    // listed here disappear.
                    Msg.Ephemeris.Data.Clear();
                    int chNum = (m_bz40h_34.Length - 3) / 10;
                    if (!isFromPPP)
                    {
                        Msg.Position.Data.TrackNum[0] = chNum;
                        updated = true;
                    }
                    for (int i = 0; i < chNum; i++)
                    {
                        satellite ephdata = new satellite();
                        ephdata.Prn = m_bz40h_34[i * 10 + 3];
                        // The system byte adjusts the PRN so that satellites from different
                        // systems get distinct keys. Type 1 moves PRNs 120 to 138 down by 87 (120
                        // becomes 33) and marks SBAS as present, type 2 adds 64, type 5 adds 160,
                        // and other types keep the raw PRN.
                        switch (m_bz40h_34[i * 10 + 4])
                        {
                            case 1:
                                if (ephdata.Prn >= 120 && ephdata.Prn <= 138)
                                    ephdata.Prn -= 87;
                                Msg.GpsInformation.Data.Sbas = true;
                                break;
                            case 2:
                                ephdata.Prn += 64;
                                break;
                            case 5:
                                ephdata.Prn += 160;
                                break;
                        }
                        ephdata.Elevation = m_bz40h_34[i * 10 + 7];
                        ephdata.Azimuth = GetUInt16(m_bz40h_34, i * 10 + 8);
                        // The signal-to-noise bytes are in quarter units and are rounded to the
                        // nearest integer. For example, 170 / 4 + 0.5 = 43.
                        ephdata.SignalToNoiseL1 = (int)((m_bz40h_34[i * 10 + 10] / 4.0) + 0.5);
                        ephdata.SignalToNoiseL2 = (int)((m_bz40h_34[i * 10 + 11] / 4.0) + 0.5);
                        // A PRN that repeats within the packet updates the existing entry, because
                        // Dictionary.Add would throw on a duplicate key.
                        if (!Msg.Ephemeris.Data.ContainsKey(ephdata.Prn))
                        {
                            Msg.Ephemeris.Data.Add(ephdata.Prn, ephdata);
                        }
                        else
                        {
                            Msg.Ephemeris.Data[ephdata.Prn].Elevation = ephdata.Elevation;
                            Msg.Ephemeris.Data[ephdata.Prn].Azimuth = ephdata.Azimuth;

                            Msg.Ephemeris.Data[ephdata.Prn].SignalToNoiseL1 = ephdata.SignalToNoiseL1;
                            Msg.Ephemeris.Data[ephdata.Prn].SignalToNoiseL2 = ephdata.SignalToNoiseL2;
                        }
                    }
                    Msg.Ephemeris.Update(true);
                }
                m_bz40h_34 = null;
            }
            #endregion
            #region 多系统卫星信息
            // Each list entry is one packet with a 5-byte header followed by the same 10-byte
            // records, with every field 2 bytes further on. The entries are merged into one
            // satellite table.
            if (m_bz40h_48List.Count > 0)
            {
                int satTotal = -1;
                for (int i = 0; i < m_bz40h_48List.Count; i++)
                {
                    byte[] m_b = m_bz40h_48List[i];
                    if (m_b.Length <= 5)
                        continue;
                    int satNum = (m_b.Length - 5) / 10;
                    // The table is cleared only when the first list entry is read, so later
                    // entries add to it and satTotal sums the records across entries. For example,
                    // entries of 125 and 65 bytes give 12 + 6 = 18.
                    if (i == 0)
                    {
                        Msg.Ephemeris.Data.Clear();
                        satTotal = satNum;
                    }
                    else
                    {
                        satTotal += satNum;
                    }
                    for (int j = 0; j < satNum; j++)
                    {
                        satellite ephdata = new satellite();
                        ephdata.Prn = m_b[j * 10 + 5];
                        switch (m_b[j * 10 + 6])
                        {
                            case 1:
                                if (ephdata.Prn >= 120 && ephdata.Prn <= 138)
                                    ephdata.Prn -= 87;
                                Msg.GpsInformation.Data.Sbas = true;
                                break;
                            case 2:
                                ephdata.Prn += 64;
                                break;
                            case 5:
                                ephdata.Prn += 160;
                                break;
                        }
                        ephdata.Elevation = m_b[j * 10 + 9];
                        ephdata.Azimuth = GetUInt16(m_b, j * 10 + 10);
                        ephdata.SignalToNoiseL1 = (int)((m_b[j * 10 + 12] / 4.0) + 0.5);
                        ephdata.SignalToNoiseL2 = (int)((m_b[j * 10 + 13] / 4.0) + 0.5);
                        if (!Msg.Ephemeris.Data.ContainsKey(ephdata.Prn))
                        {
                            Msg.Ephemeris.Data.Add(ephdata.Prn, ephdata);
                        }
                        else
                        {
                            Msg.Ephemeris.Data[ephdata.Prn].Elevation = ephdata.Elevation;
                            Msg.Ephemeris.Data[ephdata.Prn].Azimuth = ephdata.Azimuth;

                            Msg.Ephemeris.Data[ephdata.Prn].SignalToNoiseL1 = ephdata.SignalToNoiseL1;
                            Msg.Ephemeris.Data[ephdata.Prn].SignalToNoiseL2 = ephdata.SignalToNoiseL2;
                        }
                    }
                }
                // If no entry holds a full record, satTotal stays at -1 or 0, so neither the
                // satellite table nor the tracked count is published.
                if (satTotal > 0)
                {
                    Msg.Ephemeris.Update(true);
                }
                if (!isFromPPP && satTotal > 0)
                {
                    Msg.Position.Data.TrackNum[0] = satTotal;
                }
                // The list is cleared after use so the same packets are not merged again on the
                // next call.
                m_bz40h_48List.Clear();
            }
            #endregion
            // This packet is dropped without being decoded.
            if (m_bz40h_16 != null)
            {
                m_bz40h_16 = null;
            }
            #region 基站坐标
            if (m_bz40h_35 != null)
            {
                // Bit value 4 of byte 2 marks the base position as valid. Three doubles start at
                // offset 13, so 37 bytes are needed.
                if (m_bz40h_35.Length >= 37)
                {
                    Msg.BasePos.Data.valid = (m_bz40h_35[2] & 4) == 4;
                    Msg.BasePos.Data.posBLH.B = GetDouble(m_bz40h_35, 13);
                    Msg.BasePos.Data.posBLH.L = GetDouble(m_bz40h_35, 21);
                    Msg.BasePos.Data.posBLH.H = GetDouble(m_bz40h_35, 29);
                    Msg.BasePos.Data.IsBLH = true;
                    Msg.BasePos.Update(true);
                }
                m_bz40h_35 = null;
            }
            #endregion
            // UpdateCoordinates runs before the final Update, so the published position already
            // holds the coordinates derived from the new fix.
            if (updated)
            {
                UpdateCoordinates(Msg.Position.Data);
                Msg.Position.Update(true);
            }
        }
    }
}
