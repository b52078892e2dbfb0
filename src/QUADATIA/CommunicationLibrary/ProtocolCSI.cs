/*
 * Drives a receiver over an ICommunication link. The receiver sends NMEA text, proprietary $PCSI
 * sentences and binary $BIN frames. SearchOne pulls at most one $PCSI sentence or checksum-valid
 * $BIN frame out of the shared receive buffer into fields, then hands the buffer to the base
 * parser. Analyze later turns those fields, and the inherited NMEA fields, into Msg values with
 * GetNew flags. The binary frames only add a second signal value to satellites that a GSV set
 * already placed in Msg.Ephemeris.Data. The remaining methods build receiver commands with
 * WriteLine or SendCommand, some pausing with Thread.Sleep, and SetBase asking the user through
 * message boxes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using QUADATIA.CommunicationLibrary;
using QUADATIA;
using QUADATIA.Data;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// Extends ProtocolGps, reusing its NMEA capture and command plumbing, and adds $PCSI and $BIN
    /// handling plus its own command strings.
    /// </summary>
    public class ProtocolCSI : ProtocolGps
    {
        /// <summary>
        /// Hands a new CSIData and the link to the base constructor; nothing else is set up here,
        /// so NeedInitializeGps keeps its default of true.
        /// </summary>
        public ProtocolCSI(ICommunication comm)
            : base(new CSIData(), comm)
        {
        }


        /// <summary>
        /// Raised from Analyze, once per subscriber, with a PCSIData built from the last captured
        /// $PCSI sentence; nothing is raised for sentences that fail the field-count or channel
        /// checks.
        /// </summary>
        public event GetPCSIInfoHandler GetPCSIInfo;

        /// <summary>
        /// Holds one complete $PCSI sentence, including its trailing CR LF, copied in by SearchOne
        /// and cleared by Analyze; a newer sentence overwrites one not yet analyzed.
        /// </summary>
        protected byte[] PCsiInfo;

        /// <summary>
        /// Payload bytes, then the two checksum bytes and two more trailing bytes, of the last $BIN
        /// frame of type 0x4C whose checksum matched; Analyze reads it and sets it back to null.
        /// </summary>
        private byte[] EPHEM_Bada;
        /// <summary>
        /// Same layout as EPHEM_Bada, for frame type 0x42; Analyze files its values under PRN + 64.
        /// </summary>
        private byte[] RCST65_Bada;

        /// <summary>
        /// Gates Initialize; starts true, and within this class only set clears it.
        /// </summary>
        public bool NeedInitializeGps = true;

        private void set()
        {
            // Clears NeedInitializeGps on any platform other than Windows CE, so Initialize sends
            // nothing there.
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                NeedInitializeGps = false;
            }
        }
        /// <summary>
        /// Adds up the first MsgLength bytes as unsigned values into a 32-bit total. The caller
        /// keeps the low 16 bits of this total and compares them with a 16-bit checksum.
        /// Example: bytes 0x01, 0x02, 0xFF give 0x102.
        /// </summary>
        private uint sumCheck(byte[] a, uint MsgLength)
        {
            uint re = 0;
            for (int i = 0; i < MsgLength; i++)
            {
                // Cannot overflow for any frame: the largest 16-bit length, 65535 bytes of 0xFF,
                // sums to 16,711,425, far below the uint limit.
                re += a[i];
            }
            return re;
        }

        /// <summary>
        /// Finds the start of a $PCSI sentence or $BIN frame in buf, removes at most one complete
        /// item into a field, and passes buf to base.SearchOne. j is the lookahead the loop needs
        /// before reading ahead: 10 while hunting for a start, 1 while looking for CR LF, and 0
        /// inside a frame.
        /// </summary>
        public override void SearchOne(List<byte> buf)
        {
            int i = 0;
            // Starting at 10 keeps i + 4 in range for the five-byte $PCSI test while searching.
            int j = 10;
            byte state = 0;
            int beg = -1;
            while (i + j < buf.Count)
            {
                if (state == 0)
                {
                    // On $BIN, state 2 runs on the next pass after i++ below, and it reads the
                    // header from beg rather than from i.
                    if ((buf[i] == 0x24) && (buf[i + 1] == 0x42) && (buf[i + 2] == 0x49) && (buf[i + 3] == 0x4E))//$BIN
                    {
                        state = 2;
                        beg = i;
                        j = 0;
                    }
                    // A $PCSI start switches to state 1, which needs one byte of lookahead to test
                    // the CR LF pair.
                    if ((buf[i] == 0x24) && (buf[i + 1] == 0x50) && (buf[i + 2] == 0x43) && (buf[i + 3] == 0x53) && (buf[i + 4] == 0x49))
                    {
                        state = 1;
                        beg = i;
                        j = 1;
                    }
                }
                else if (state == 1)
                {
                    // Walks forward until buf[i] is CR and buf[i + 1] is LF. If the buffer ends
                    // first, the loop exits with the partial sentence still in buf, to be
                    // completed by a later call.
                    if ((buf[i] != 0x0d) || buf[i + 1] != 0x0a)
                    {
                        i++;
                        continue;
                    }
                    state = 0;
                    // The length runs from beg through the LF: with beg 0 and the CR at index 20,
                    // the sentence is 22 bytes.
                    PCsiInfo = new byte[i + 1 - beg + 1];
                    buf.CopyTo(beg, PCsiInfo, 0, PCsiInfo.Length);
                    buf.RemoveRange(beg, PCsiInfo.Length);
                    break;
                }
                else if (state == 2)
                {
                    state = 0;
                    // Fewer than 8 bytes since beg means the header itself is not complete, so the
                    // frame stays in buf and only the base parser runs.
                    if (buf.Count - beg < 8)
                    {
                        base.SearchOne(buf);
                        return;
                    }
                    byte[] head = new byte[8];
                    buf.CopyTo(beg, head, 0, 8);
                    // The header is 8 bytes from beg; bytes 4–5 give the frame type and bytes 6–7
                    // the payload length, both read with BitConverter.
                    UInt16 Types = BitConverter.ToUInt16(head, 4);//frame type:0x4C=EPHEM; 0x42=rcst65
                    UInt16 MsgLength = BitConverter.ToUInt16(head, 6);

                    // A whole frame is 8 header bytes, MsgLength payload bytes and 4 trailing
                    // bytes; with MsgLength 100 it needs 112 bytes from beg.
                    if (buf.Count - beg < MsgLength + 12)
                    {
                        // While the frame is incomplete the base parser runs first. If it removed
                        // nothing and the type is neither 0x4C nor 0x42, the 8 header bytes are
                        // dropped and hunting resumes, so an unknown type cannot hold the buffer
                        // forever. Otherwise the method returns and waits for more data.
                        int count = buf.Count;
                        base.SearchOne(buf);
                        if ((buf.Count == count) && ((Types != 0x4C) && (Types != 0x42)))
                        {
                            buf.RemoveRange(beg, 8);
                            // Back to searching with 10 bytes of lookahead; i is not advanced, so
                            // scanning resumes at whatever byte now sits at i after the removal.
                            j = 10;
                            continue;
                        }
                        return;
                    }
                    // tmp holds the payload, then the 16-bit checksum, then two more bytes. The
                    // checksum is the low 16 bits of the payload byte sum, so a payload summing to
                    // 0x10102 must carry 0x0102.
                    byte[] tmp = new byte[MsgLength + 4];
                    buf.CopyTo(beg + 8, tmp, 0, MsgLength + 4);
                    uint nSum = sumCheck(tmp, MsgLength) & 0xFFFF;
                    uint nCkSum = BitConverter.ToUInt16(tmp, MsgLength);//check sum of message
                    // Only a frame whose checksum matches is kept; a matching frame of any other
                    // type is dropped without being stored.
                    if (nSum == nCkSum)
                    {
                        switch (Types)
                        {
                            case 0x42:
                                this.RCST65_Bada = tmp;
                                break;
                            case 0x4C://EPHEM
                                this.EPHEM_Bada = tmp;
                                break;
                            default:
                                break;
                        }
                    }

                    // The frame is removed whether or not the checksum matched, so a corrupt frame
                    // is discarded rather than scanned again.
                    buf.RemoveRange(beg, MsgLength + 12);


                    // One item per call: break skips straight to base.SearchOne below.
                    break;
                }
                i++;
            }
            // Also reached when the loop runs out of buffer, with state still 0 or 1 and nothing
            // extracted.
            base.SearchOne(buf);
        }

        /// <summary>
        /// Consumes every pending captured sentence or frame and publishes the results through Msg
        /// with GetNew flags. Each source is set to null after use so it is handled only once.
        /// Fields are split on ',' and '*', and the indices below depend on that split.
        /// </summary>
        public override void Analyze()
        {
            string str;
            string[] strs;
            int yearTmp;
            int monthTmp;
            int dayTmp;
            int hourTmp;
            int minTmp;
            int secTmp;
            int msecTmp;
            bool bUpdateTime;
            bool nextDay;
            bool ephemerisUpdated;

            if (nmeaGGA != null)
            {
                str = System.Text.Encoding.ASCII.GetString(nmeaGGA, 0, nmeaGGA.Length);
                strs = str.Split(",*".ToCharArray());
                // strs[1] holds hhmmss with an optional fraction; this sentence gives only the
                // time of day, and the date is taken from the current Msg.Time.Data.
                if (strs[1] != "")
                {
                    yearTmp = 1981;
                    monthTmp = 1;
                    dayTmp = 1;
                    hourTmp = (int)MyParse(strs[1].Substring(0, 2));
                    minTmp = (int)MyParse(strs[1].Substring(2, 2));
                    secTmp = (int)MyParse(strs[1].Substring(4));
                    // The fraction becomes milliseconds; the +0.1 stops a fraction computed a hair
                    // under .78 from truncating to 779. Example: 123456.78 gives 12:34:56 and 780
                    // ms.
                    msecTmp = (int)((MyParse(strs[1].Substring(4)) - secTmp) * 1000 + 0.1);
                    yearTmp = Msg.Time.Data.Year;
                    monthTmp = Msg.Time.Data.Month;
                    dayTmp = Msg.Time.Data.Day;
                    bUpdateTime = true;

                    // Each part outside the bounds tested here is replaced by a fixed value inside
                    // them, and bUpdateTime is cleared so the result is stored but not flagged as
                    // new.
                    if (yearTmp < 1981)
                    {
                        yearTmp = 1981;
                        bUpdateTime = false;
                    }
                    if (yearTmp > 2100)
                    {
                        yearTmp = 2100;
                        bUpdateTime = false;
                    }
                    if (monthTmp < 1)
                    {
                        monthTmp = 1;
                        bUpdateTime = false;
                    }
                    if (monthTmp > 12)
                    {
                        monthTmp = 12;
                        bUpdateTime = false;
                    }
                    if (dayTmp < 1)
                    {
                        dayTmp = 1;
                        bUpdateTime = false;
                    }
                    if (dayTmp > 31)
                    {
                        dayTmp = 20;
                        bUpdateTime = false;
                    }
                    if (hourTmp < 0)
                    {
                        hourTmp = 0;
                        bUpdateTime = false;
                    }
                    if (hourTmp > 24)
                    {
                        hourTmp = 20;
                        bUpdateTime = false;
                    }
                    if (minTmp < 0)
                    {
                        minTmp = 0;
                        bUpdateTime = false;
                    }
                    if (minTmp > 60)
                    {
                        minTmp = 20;
                        bUpdateTime = false;
                    }
                    if (secTmp < 0)
                    {
                        secTmp = 0;
                        bUpdateTime = false;
                    }
                    if (secTmp > 60)
                    {
                        secTmp = 20;
                        bUpdateTime = false;
                    }
                    if (msecTmp < 0)
                    {
                        msecTmp = 0;
                        bUpdateTime = false;
                    }
                    if (msecTmp > 1000)
                    {
                        msecTmp = 20;
                        bUpdateTime = false;
                    }
                    nextDay = false;
                    // Carries run upward: 1000 ms becomes a second, second 60 a minute, minute 60
                    // an hour, and hour 24 becomes 0 with the day advanced after construction.
                    // Example: 23:59:59 with 1000 ms ends as 00:00:00 on the next day.
                    if (msecTmp == 1000)
                    {
                        msecTmp = 0;
                        secTmp++;
                    }
                    if (secTmp == 60)
                    {
                        secTmp = 0;
                        minTmp++;
                    }
                    if (minTmp == 60)
                    {
                        minTmp = 0;
                        hourTmp++;
                    }
                    if (hourTmp == 24)
                    {
                        hourTmp = 0;
                        nextDay = true;
                    }
                    // The time is built with hour 0 and advanced with AddDays because the DateTime
                    // constructor rejects hour 24.
                    Msg.Time.Data = new DateTime(yearTmp, monthTmp, dayTmp, hourTmp, minTmp, secTmp, msecTmp);
                    if (nextDay == true)
                    {
                        // DateTime is immutable, so the result of AddDays is stored back.
                        Msg.Time.Data = Msg.Time.Data.AddDays(1);
                    }
                    // Time is flagged new only when no part needed clamping.
                    if (bUpdateTime)
                    {
                        Msg.Time.GetNew = true;
                    }
                }
                // Latitude comes from strs[2] in degrees-and-minutes form, and an empty field
                // stores 0.0; the hemisphere field after it decides whether the value is negated.
                if (strs[2] != "")
                {
                    Dms.FromString(strs[2], Dms.StringType.DDMM, true, out Msg.Position.Data.Blh84.B);
                    if ((strs[3] == "") || (strs[3] == ""))
                    {
                        Msg.Position.Data.Blh84.B *= -1.0;
                    }
                }
                else
                {
                    Msg.Position.Data.Blh84.B = 0.0;
                }
                // Longitude follows the same pattern, with strs[4] for the value and strs[5] for
                // the hemisphere test.
                if (strs[4] != "")
                {
                    Dms.FromString(strs[4], Dms.StringType.DDMM, false, out Msg.Position.Data.Blh84.L);
                    if ((strs[5] == "") || (strs[5] == ""))
                    {
                        Msg.Position.Data.Blh84.L *= -1.0;
                    }
                }
                else
                {
                    Msg.Position.Data.Blh84.L = 0.0;
                }
                // strs[9] is the height; the undulation from strs[11] is added to it further down,
                // once that field has been parsed.
                Msg.Position.Data.Blh84.H = (strs[9] == "") ? 0.0 : Trans.ParseDouble(strs[9]);

                // The quality field is matched against a fixed chain in which the first matching
                // branch wins; a value matching none gives Unknown.
                string quality = strs[6];
                if ((quality == "") || (quality == "") || (quality == ""))
                {
                    Msg.Position.Data.PositionType = GpsPositionType.Invalid;
                }
                else if (quality == "")
                {
                    Msg.Position.Data.PositionType = GpsPositionType.Estimated;
                }
                else if (quality == "")
                {
                    Msg.Position.Data.PositionType = GpsPositionType.Single;
                }
                else if (quality == "")
                {
                    Msg.Position.Data.PositionType = GpsPositionType.Float;
                }
                else if (quality == "")
                {
                    Msg.Position.Data.PositionType = GpsPositionType.Dgps;
                }
                else if (quality == "")
                {
                    Msg.Position.Data.PositionType = GpsPositionType.Single;
                }
                else if (quality == "")
                {
                    Msg.Position.Data.PositionType = GpsPositionType.Fixed;
                }
                else if (quality == "")
                {
                    Msg.Position.Data.PositionType = GpsPositionType.Sbas;
                }
                else
                {
                    Msg.Position.Data.PositionType = GpsPositionType.Unknown;
                }

                // Only the first TrackNum slot is written.
                Msg.Position.Data.TrackNum[0] = (int)MyParse(strs[7]);
                Msg.Position.Data.SharedNum = 0;
                // strs[8] goes to XRms, while YRms and HRms are zeroed on the next lines.
                Msg.Position.Data.XRms = MyParse(strs[8]);
                Msg.Position.Data.undulation = MyParse(strs[11]);
                Msg.Position.Data.log = MyParse(strs[13]);
                Msg.Position.Data.YRms = Msg.Position.Data.HRms = 0.0;
                // Must follow the undulation parse above, since H is raised here by that value.
                Msg.Position.Data.Blh84.H += Msg.Position.Data.undulation;
                Msg.Position.Data.ReferenceStationID = strs[14];
                // A reference station ID found in the SBAS PRN list overrides whatever type the
                // quality field gave.
                if (ProtocolGps.strSBASPrns.Contains(strs[14]))
                {
                    Msg.Position.Data.PositionType = GpsPositionType.Sbas;
                }
                Msg.Position.GetNew = true;
                nmeaGGA = null;
            }

            if (nmeaGSA != null)
            {
                str = System.Text.Encoding.ASCII.GetString(nmeaGSA, 0, nmeaGSA.Length);
                strs = str.Split(",*".ToCharArray());
                try
                {
                    // The DOP values are indexed from the end because the split leaves the
                    // checksum as the last element and the number of satellite fields before them
                    // varies. For a tail "...,1.8,1.0,1.5*33", PDOP is 1.8, HDOP 1.0 and VDOP 1.5.
                    Msg.Pdop.Data = MyParse(strs[strs.Length - 4]);
                    Msg.DOP.Data.PDop = MyParse(strs[strs.Length - 4]);
                    Msg.DOP.Data.HDop = MyParse(strs[strs.Length - 3]);
                    Msg.DOP.Data.VDop = MyParse(strs[strs.Length - 2]);
                }
                catch (Exception e)
                {
                    QUADATIA_IO.AppendStringToFile(QUADATIA_IO.CurrentPath + "Log\\Error.txt", "" + e.Message + "\r\n" + e.StackTrace + "\r\n");
                }
                // Set even when parsing threw, in which case the previous DOP values are flagged
                // again.
                Msg.Pdop.GetNew = true;
                Msg.DOP.GetNew = true;
                nmeaGSA = null;
            }
            ephemerisUpdated = false;

            // GSV sentences are processed only after the base parser marks the set complete; the
            // flag is cleared at once so the same set is not reconsidered.
            if ((nmeaGsvList.Count > 0) && IsNmeaGsvComplete)
            {
                IsNmeaGsvComplete = false;
                // Byte 7 of "$GPGSV,n,..." is the ASCII digit for the total sentence count, and
                // subtracting 48 ('0') yields it, so '3' gives 3. Only a single digit is read.
                int msgCount = nmeaGsvList[0][7] - 48;
                string[] gsvStrs = null;
                // With fewer stored sentences than that count, the list is left as it is, and the
                // cleared flag waits for the base parser to set it again.
                if (nmeaGsvList.Count >= msgCount)
                {
                    gsvStrs = new string[nmeaGsvList.Count];
                    for (int gsvIndex = 0; gsvIndex < nmeaGsvList.Count; gsvIndex++)
                    {
                        gsvStrs[gsvIndex] = System.Text.Encoding.ASCII.GetString(nmeaGsvList[gsvIndex], 0, nmeaGsvList[gsvIndex].Length);
                    }
                    nmeaGsvList.Clear();
                }
                if (gsvStrs != null)
                {
                    // The satellite table is rebuilt from this set alone, dropping satellites not
                    // in it together with their L2 values.
                    Msg.Ephemeris.Data.Clear();
                    for (int sentence = 0; sentence < gsvStrs.Length; sentence++)
                    {
                        string[] fields = gsvStrs[sentence].Split(",*".ToCharArray());
                        // After the 4 leading fields and the trailing checksum, each satellite
                        // takes 4 fields. A sentence with 4 satellites splits into 21 fields,
                        // giving (21 - 5) / 4 = 4.
                        int satCount = (fields.Length - 5) / 4;
                        for (int k = 0; k < satCount; k++)
                        {
                            satellite sat = new satellite();
                            // A blank PRN slot is skipped.
                            if (fields[4 * k + 4] == "")
                            {
                                continue;
                            }
                            sat.Prn = (int)MyParse(fields[4 * k + 4]);
                            sat.Elevation = (int)MyParse(fields[4 * k + 5]);
                            sat.Azimuth = (int)MyParse(fields[4 * k + 6]);
                            sat.SignalToNoiseL1 = (int)MyParse(fields[4 * k + 7]);
                            // A PRN repeated within the set updates the existing entry, since
                            // Dictionary.Add would throw on a duplicate key.
                            if (Msg.Ephemeris.Data.ContainsKey(sat.Prn))
                            {
                                Msg.Ephemeris.Data[sat.Prn].Elevation = sat.Elevation;
                                Msg.Ephemeris.Data[sat.Prn].Azimuth = sat.Azimuth;
                                Msg.Ephemeris.Data[sat.Prn].SignalToNoiseL1 = sat.SignalToNoiseL1;
                            }
                            else
                            {
                                Msg.Ephemeris.Data.Add(sat.Prn, sat);
                            }
                        }
                    }
                    ephemerisUpdated = true;
                }
            }

            // The 0x4C payload has 15 PRN words from byte 340 and 12 signal words from byte 16,
            // spaced 12 bytes apart; the low 8 and low 12 bits are used. The payload must reach
            // byte 400, or BitConverter throws and the error is logged.
            if (EPHEM_Bada != null)
            {
                try
                {
                    int Prn = 0;
                    int SN;
                    double angle = 0.0;
                    for (int i = 0; i < 15; i++)
                    {
                        Prn = (int)BitConverter.ToUInt32(EPHEM_Bada, 340 + 4 * i) & 0xFF;
                        // For i from 12 to 14 no signal word is read, so angle keeps the value
                        // computed at i = 11.
                        if (i < 12)
                        {
                            SN = (int)BitConverter.ToUInt32(EPHEM_Bada, 16 + 12 * i) & 0xFFF;

                            // Converts the raw count to decibels: SN 100 gives 10·log10(11.64) +
                            // 30, about 40.7, which is stored as 40. SN 0 gives log10(0), negative
                            // infinity, which the clamp turns into 0.
                            angle = 10.0 * Math.Log10(0.1164 * SN) + 30.0;
                            if (angle < 0.0)
                            {
                                angle = 0.0;
                            }
                        }
                        // Only PRNs 1 to 32 already present from a GSV set receive a value, so
                        // this frame never adds satellites.
                        if ((Prn > 0) && (Prn <= 32) && Msg.Ephemeris.Data.ContainsKey(Prn))
                        {
                            Msg.Ephemeris.Data[Prn].SignalToNoiseL2 = (int)angle;
                        }
                    }
                    ephemerisUpdated = true;

                }
                catch (Exception er)
                {
                    QUADATIA_IO.AppendStringToFile(QUADATIA_IO.CurrentPath + "Log\\Error.txt", "" + er.Message + "\r\n" + er.StackTrace + "\r\n");
                }
                finally
                {
                    // Cleared in finally, so a frame that failed to parse is not retried.
                    EPHEM_Bada = null;
                }
            }
            if (RCST65_Bada != null)
            {
                try
                {
                    int Prn = 0;
                    int SN;
                    double angle = 0.0;
                    for (int i = 0; i < 12; i++)
                    {
                        // The 0x42 payload has 12 entries: PRN words from byte 304 and signal
                        // words from byte 160 at 12-byte steps, so the payload must reach byte
                        // 352.
                        Prn = (int)BitConverter.ToUInt32(RCST65_Bada, 304 + 4 * i) & 0xFF;
                        SN = (int)BitConverter.ToUInt32(RCST65_Bada, 160 + 12 * i) & 0xFFF;

                        angle = 10.0 * Math.Log10(0.1164 * SN) + 30.0;
                        if (angle < 0.0)
                        {
                            angle = 0.0;
                        }
                        // Stored under PRN + 64, so PRN 5 updates key 69; that key must already
                        // exist from a GSV set.
                        if ((Prn > 0) && (Prn <= 32) && Msg.Ephemeris.Data.ContainsKey(Prn + 64))
                        {
                            Msg.Ephemeris.Data[Prn + 64].SignalToNoiseL2 = (int)angle;
                        }
                    }
                    ephemerisUpdated = true;
                }
                catch (Exception er)
                {
                    QUADATIA_IO.AppendStringToFile(QUADATIA_IO.CurrentPath + "Log\\Error.txt", "" + er.Message + "\r\n" + er.StackTrace + "\r\n");
                }
                finally
                {
                    RCST65_Bada = null;
                }
            }

            if (ephemerisUpdated)
            {
                // Iterates over a copy because removing from a Dictionary while enumerating it
                // throws InvalidOperationException. Satellites with both L1 and L2 values at zero
                // are dropped.
                foreach (KeyValuePair<int, satellite> item in new Dictionary<int, satellite>(Msg.Ephemeris.Data))
                {
                    if ((item.Value.SignalToNoiseL1 == 0) && (item.Value.SignalToNoiseL2 == 0))
                    {
                        Msg.Ephemeris.Data.Remove(item.Key);
                    }
                }
                Msg.Ephemeris.GetNew = true;
            }

            if (nmeaZDA != null)
            {
                str = System.Text.Encoding.ASCII.GetString(nmeaZDA, 0, nmeaZDA.Length);
                strs = str.Split(",*".ToCharArray());
                // Unlike GGA, ZDA supplies the full date, with day, month and year in strs[2],
                // strs[3] and strs[4]; the same clamping and carry rules follow.
                if (strs[1] != "")
                {
                    string[] timeParts = new string[3];
                    timeParts[0] = strs[1].Substring(0, 2);
                    timeParts[1] = strs[1].Substring(2, 2);
                    timeParts[2] = strs[1].Substring(4);
                    yearTmp = (int)MyParse(strs[4]);
                    monthTmp = (int)MyParse(strs[3]);
                    dayTmp = (int)MyParse(strs[2]);
                    hourTmp = (int)MyParse(timeParts[0]);
                    minTmp = (int)MyParse(timeParts[1]);
                    secTmp = (int)MyParse(timeParts[2]);
                    msecTmp = (int)((MyParse(timeParts[2]) - secTmp) * 1000 + 0.1);
                    bUpdateTime = true;

                    if (yearTmp < 1981)
                    {
                        yearTmp = 1981;
                        bUpdateTime = false;
                    }
                    if (yearTmp > 2100)
                    {
                        yearTmp = 2100;
                        bUpdateTime = false;
                    }
                    if (monthTmp < 1)
                    {
                        monthTmp = 1;
                        bUpdateTime = false;
                    }
                    if (monthTmp > 12)
                    {
                        monthTmp = 12;
                        bUpdateTime = false;
                    }
                    if (dayTmp < 1)
                    {
                        dayTmp = 1;
                        bUpdateTime = false;
                    }
                    if (dayTmp > 31)
                    {
                        dayTmp = 20;
                        bUpdateTime = false;
                    }
                    if (hourTmp < 0)
                    {
                        hourTmp = 0;
                        bUpdateTime = false;
                    }
                    if (hourTmp > 24)
                    {
                        hourTmp = 20;
                        bUpdateTime = false;
                    }
                    if (minTmp < 0)
                    {
                        minTmp = 0;
                        bUpdateTime = false;
                    }
                    if (minTmp > 60)
                    {
                        minTmp = 20;
                        bUpdateTime = false;
                    }
                    if (secTmp < 0)
                    {
                        secTmp = 0;
                        bUpdateTime = false;
                    }
                    if (secTmp > 60)
                    {
                        secTmp = 20;
                        bUpdateTime = false;
                    }
                    if (msecTmp < 0)
                    {
                        msecTmp = 0;
                        bUpdateTime = false;
                    }
                    if (msecTmp > 1000)
                    {
                        msecTmp = 20;
                        bUpdateTime = false;
                    }
                    nextDay = false;
                    if (msecTmp == 1000)
                    {
                        msecTmp = 0;
                        secTmp++;
                    }
                    if (secTmp == 60)
                    {
                        secTmp = 0;
                        minTmp++;
                    }
                    if (minTmp == 60)
                    {
                        minTmp = 0;
                        hourTmp++;
                    }
                    if (hourTmp == 24)
                    {
                        hourTmp = 0;
                        nextDay = true;
                    }
                    Msg.Time.Data = new DateTime(yearTmp, monthTmp, dayTmp, hourTmp, minTmp, secTmp, msecTmp);
                    if (nextDay == true)
                    {
                        Msg.Time.Data = Msg.Time.Data.AddDays(1);
                    }
                    if (bUpdateTime)
                    {
                        Msg.Time.GetNew = true;
                    }
                }
                nmeaZDA = null;
            }

            if (nmeaGST != null)
            {
                try
                {
                    str = System.Text.Encoding.ASCII.GetString(nmeaGST, 0, nmeaGST.Length);
                    strs = str.Split(",*".ToCharArray());
                    // strs[1] is stored whole as a number in Rms.utc, then reused for the time of
                    // day with the date from Msg.Time.Data, as in the GGA block.
                    if (string.Compare(strs[1], "") != 0)
                    {
                        Msg.Rms.Data.utc = MyParse(strs[1]);
                        {
                            yearTmp = 1981;
                            monthTmp = 1;
                            dayTmp = 1;
                            hourTmp = (int)MyParse(strs[1].Substring(0, 2));
                            minTmp = (int)MyParse(strs[1].Substring(2, 2));
                            secTmp = (int)MyParse(strs[1].Substring(4));
                            msecTmp = (int)((MyParse(strs[1].Substring(4)) - secTmp) * 1000 + 0.1);
                            yearTmp = Msg.Time.Data.Year;
                            monthTmp = Msg.Time.Data.Month;
                            dayTmp = Msg.Time.Data.Day;
                            bUpdateTime = true;

                            if (yearTmp < 1981)
                            {
                                yearTmp = 1981;
                                bUpdateTime = false;
                            }
                            if (yearTmp > 2100)
                            {
                                yearTmp = 2100;
                                bUpdateTime = false;
                            }
                            if (monthTmp < 1)
                            {
                                monthTmp = 1;
                                bUpdateTime = false;
                            }
                            if (monthTmp > 12)
                            {
                                monthTmp = 12;
                                bUpdateTime = false;
                            }
                            if (dayTmp < 1)
                            {
                                dayTmp = 1;
                                bUpdateTime = false;
                            }
                            if (dayTmp > 31)
                            {
                                dayTmp = 20;
                                bUpdateTime = false;
                            }
                            if (hourTmp < 0)
                            {
                                hourTmp = 0;
                                bUpdateTime = false;
                            }
                            if (hourTmp > 24)
                            {
                                hourTmp = 20;
                                bUpdateTime = false;
                            }
                            if (minTmp < 0)
                            {
                                minTmp = 0;
                                bUpdateTime = false;
                            }
                            if (minTmp > 60)
                            {
                                minTmp = 20;
                                bUpdateTime = false;
                            }
                            if (secTmp < 0)
                            {
                                secTmp = 0;
                                bUpdateTime = false;
                            }
                            if (secTmp > 60)
                            {
                                secTmp = 20;
                                bUpdateTime = false;
                            }
                            if (msecTmp < 0)
                            {
                                msecTmp = 0;
                                bUpdateTime = false;
                            }
                            if (msecTmp > 1000)
                            {
                                msecTmp = 20;
                                bUpdateTime = false;
                            }
                            nextDay = false;
                            if (msecTmp == 1000)
                            {
                                msecTmp = 0;
                                secTmp++;
                            }
                            if (secTmp == 60)
                            {
                                secTmp = 0;
                                minTmp++;
                            }
                            if (minTmp == 60)
                            {
                                minTmp = 0;
                                hourTmp++;
                            }
                            if (hourTmp == 24)
                            {
                                hourTmp = 0;
                                nextDay = true;
                            }
                            Msg.Time.Data = new DateTime(yearTmp, monthTmp, dayTmp, hourTmp, minTmp, secTmp, msecTmp);
                            if (nextDay == true)
                            {
                                Msg.Time.Data = Msg.Time.Data.AddDays(1);
                            }
                            if (bUpdateTime)
                            {
                                Msg.Time.GetNew = true;
                            }
                        }
                    }
                    // strs[6] to strs[8] give the three RMS values; an exception anywhere in this
                    // block skips the Rms flag and is logged.
                    Msg.Rms.Data.xrms = MyParse(strs[6]);
                    Msg.Rms.Data.yrms = MyParse(strs[7]);
                    Msg.Rms.Data.hrms = MyParse(strs[8]);
                    Msg.Rms.GetNew = true;
                }
                catch (Exception e)
                {
                    QUADATIA_IO.AppendStringToFile(QUADATIA_IO.CurrentPath + "Log\\Error.txt", "" + e.Message + "\r\n" + e.StackTrace + "\r\n");
                }
                finally
                {
                    // Cleared in finally, so a sentence that threw is not parsed again.
                    nmeaGST = null;
                }

            }

            if (PCsiInfo != null)
            {
                try
                {
                    str = System.Text.Encoding.ASCII.GetString(PCsiInfo, 0, PCsiInfo.Length);
                    strs = str.Split(",*".ToCharArray());
                    // A short sentence is abandoned. The return still runs the finally block, so
                    // PCsiInfo is cleared, and since this is the last block nothing else is
                    // skipped.
                    if (strs.Length < 12)
                    {
                        return;
                    }
                    PCSIData data = new PCSIData();
                    // Field 1 names the channel, compared case-insensitively; CHNLA maps to 0,
                    // CHNLB to 1, and any other channel discards the sentence.
                    if (string.Compare("CHNLA", strs[1], true) == 0)
                    {
                        data.Channel = 0;
                    }
                    else if (string.Compare("CHNLB", strs[1], true) == 0)
                    {
                        data.Channel = 1;
                    }
                    else
                    {
                        return;
                    }
                    data.Frequency = (float)MyParse(strs[4]);
                    // Track mode maps MSK to 0, RTCM to 1, and anything else to 255.
                    if (string.Compare("MSK", strs[5], true) == 0)
                    {
                        data.TrackMode = 0;
                    }
                    else if (string.Compare("RTCM", strs[5], true) == 0)
                    {
                        data.TrackMode = 1;
                    }
                    else
                    {
                        data.TrackMode = 255;
                    }
                    data.MSKRate = (int)MyParse(strs[6]);
                    // An empty rate field is shown as the placeholder "--.-"; the station ID below
                    // is handled the same way.
                    if (string.IsNullOrEmpty(strs[7]))
                    {
                        data.RTCMRate = "--.-";
                    }
                    else
                    {
                        data.RTCMRate = strs[7];
                    }
                    data.SignalStrength = (float)MyParse(strs[8]);
                    data.SignalNoiseRatio = (float)MyParse(strs[9]);
                    data.MessageThroughput = (float)MyParse(strs[10]);
                    data.Quality = (float)MyParse(strs[11]);
                    if (string.IsNullOrEmpty(strs[12]))
                    {
                        data.StationID = "--.-";
                    }
                    else
                    {
                        data.StationID = strs[12];
                    }
                    // Each subscriber is called in turn. The loop stops if the event becomes null
                    // midway, and a handler that throws ends the loop, with the error logged.
                    if ((this.GetPCSIInfo != null))
                    {
                        foreach (GetPCSIInfoHandler del in this.GetPCSIInfo.GetInvocationList())
                        {
                            if ((this.GetPCSIInfo == null))
                                break;
                            del(data);
                        }
                    }


                }
                catch (Exception e)
                {
                    QUADATIA_IO.AppendStringToFile(QUADATIA_IO.CurrentPath + "Log\\Error.txt", "" + e.Message + "\r\n" + e.StackTrace + "\r\n");
                }
                finally
                {
                    PCsiInfo = null;
                }
            }
        }

        /// <summary>
        /// Accepts any reference type without sending anything.
        /// </summary>
        public override void SetRefType(RefType newType)
        {
        }

        /// <summary>
        /// interval 0 sends a fixed two-line sequence starting with a $PCSIM,FCENLC command and
        /// stops. A negative interval sends nothing. A positive one sends the FBMSG command twice,
        /// with 0 and then 1 as its first parameter and the interval as its second.
        /// </summary>
        public virtual void SetBeaconInfo(int interval)
        {
            if (interval == 0)
            {
                WriteLine("$PCSIM,FCENLC,CHNLA,0000.0,DEFLT");
                WriteLine("");
                return;
            }
            if (interval <= 0)
                return;
            WriteLine("$PCSI,FBMSG,0," + interval.ToString());
            WriteLine("$PCSI,FBMSG,1," + interval.ToString());
        }

        public override void SetEcutoff(int ecutoff)
        {
            // ecutoff is passed unchanged as the only parameter of $PCSI,FSMSK, with no range
            // check.
            WriteLine("$PCSI,FSMSK," + ecutoff.ToString());
        }
        /// <summary>
        /// Both base types first need $PCSIM,RCVTYP,RTK to succeed; otherwise the method fails with
        /// the CSI_CLEAR text in LastErrorString. Any other base type returns true after that
        /// command alone.
        /// </summary>
        public override bool SetBase(BaseProperty baseProperty, ref string LastErrorString)
        {

            int i = 0;
            bool res;
            res = base.SendCommand("$PCSIM,RCVTYP,RTK", "$PCSI,ACK,RCVTYP", 2, 1000, ref i);
            if (!res)
            {
                LastErrorString = Properties.Resources.TXT_CSI_CLEAR;
                return false;
            }

            switch (baseProperty.BaseType)
            {
                case BaseType.RTK:
                    // If the mode command fails, a recovery line is written, and after a 2 s pause
                    // a further command is sent. If that succeeds, the user is told the mode is
                    // changing and setup continues.
                    if (!base.SendCommand("$PCSIM,FREFMD,I,RTK", "$PCSI,ACK,RTK", 2, 1000, ref i))
                    {
                        WriteLine("");
                        Thread.Sleep(2000);
                        res = base.SendCommand("", "", 2, 1000, ref i);
                        if (!res)
                        {
                            LastErrorString = "";
                            return false;
                        }
                        System.Windows.Forms.MessageBox.Show(Properties.Resources.TXT_CSI_CHANGING_RTK, Properties.Resources.MSG_Title_Alert, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    }
                    // The base position is sent until it succeeds, with B and L converted from
                    // radians to degrees (0.5236 rad gives about 30.0). After each failure,
                    // answering No returns false; answering Yes retries without limit.
                    do
                    {
                        res = base.SendCommand("" + Trans.DoubleToString(baseProperty.BLH84.B * 180.0 / Math.PI) + "" + Trans.DoubleToString(baseProperty.BLH84.L * 180.0 / Math.PI) + "" + Trans.DoubleToString(baseProperty.BLH84.H), "", 1, 1000, ref i);
                        if (!res && System.Windows.Forms.MessageBox.Show(Properties.Resources.TXT_CSI_BASE_POSITION_ERROR, Properties.Resources.MSG_Title_Alert, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
                        {
                            return false;
                        }
                    } while (!res);
                    // Three closing lines are sent 500 ms apart, and the method then reports
                    // success without checking any reply.
                    WriteLine("");
                    Thread.Sleep(500);
                    WriteLine("");
                    Thread.Sleep(500);
                    WriteLine("");
                    return true;
                case BaseType.RTD:
                    // Same recovery pattern as RTK, with its own error and notice texts.
                    if (!base.SendCommand("$PCSIM,FREFMD,I,RTD", "$PCSI,ACK,RTD", 2, 1000, ref i))
                    {
                        WriteLine("");
                        Thread.Sleep(2000);
                        res = base.SendCommand("", "", 2, 1000, ref i);
                        if (!res)
                        {
                            LastErrorString = Properties.Resources.TXT_CSI_RTD_ERROR;
                            return false;
                        }
                        System.Windows.Forms.MessageBox.Show(Properties.Resources.TXT_CSI_RTD_LOCKING, Properties.Resources.MSG_Title_Alert, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    }
                    do
                    {
                        // Same position loop as RTK, but with 3 and 2000 passed in place of 1 and
                        // 1000.
                        res = base.SendCommand("" + Trans.DoubleToString(baseProperty.BLH84.B * 180.0 / Math.PI) + "" + Trans.DoubleToString(baseProperty.BLH84.L * 180.0 / Math.PI) + "" + Trans.DoubleToString(baseProperty.BLH84.H), "", 3, 2000, ref i);
                        if (!res && System.Windows.Forms.MessageBox.Show(Properties.Resources.TXT_CSI_BASE_POSITION_ERROR, Properties.Resources.MSG_Title_Alert, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
                        {
                            return false;
                        }
                    } while (!res);
                    // A second confirm-or-abort loop follows, for RTD only.
                    do
                    {
                        res = base.SendCommand("", "", 3, 2000, ref i);
                        if (!res && System.Windows.Forms.MessageBox.Show(Properties.Resources.TXT_CSI_INIT_BASE_ERROR, Properties.Resources.MSG_Title_Alert, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
                        {
                            return false;
                        }
                    } while (!res);
                    WriteLine("");
                    Thread.Sleep(500);
                    WriteLine("");
                    Thread.Sleep(500);
                    WriteLine("");
                    return true;
                default:
                    return true;
            }
        }
        public override bool SetRover(RoverProperty roverProperty)
        {
            // roverProperty is not used, and the method returns true whatever happens on the link.
            WriteLine("");
            return true;
        }
        public override void Reset()
        {
            base.Reset();
        }
        /// <summary>
        /// Does nothing.
        /// </summary>
        public override void ResetRTK()
        {

        }
        public override void Initialize()
        {
            // When NeedInitializeGps is false nothing is sent; otherwise the receiver type is set
            // with the same command that SetBase and LogClear send.
            if (NeedInitializeGps == false) return;
            WriteLine("$PCSIM,RCVTYP,RTK");

        }

        /// <summary>
        /// Each mode sends one line, then three more with a pause between them (200 ms, or 300 ms
        /// for Gprs, none for Rtk), then two lines ending in interval. Sbase adds one more line and
        /// a 1 s pause. A value outside these five cases sends nothing.
        /// </summary>
        public void SetRefranceMode(Csi_Refrance_Mode rm, int interval)
        {
            int count1;
            int count2;
            int count3;
            int count4;
            switch (rm)
            {
                case Csi_Refrance_Mode.Radio:
                    WriteLine("");
                    for (count1 = 0; count1 < 3; count1++)
                    {
                        WriteLine("");
                        Thread.Sleep(200);
                    }
                    WriteLine("" + interval.ToString());
                    WriteLine("" + interval.ToString());
                    return;
                case Csi_Refrance_Mode.Gprs:
                    WriteLine("");
                    for (count2 = 0; count2 < 3; count2++)
                    {
                        WriteLine("");
                        Thread.Sleep(300);
                    }
                    WriteLine("" + interval.ToString());
                    WriteLine("" + interval.ToString());
                    return;
                case Csi_Refrance_Mode.Beacon:
                    WriteLine("");
                    for (count3 = 0; count3 < 3; count3++)
                    {
                        WriteLine("");
                        Thread.Sleep(200);
                    }
                    WriteLine("" + interval.ToString());
                    WriteLine("" + interval.ToString());
                    return;
                case Csi_Refrance_Mode.Rtk:
                    WriteLine("");
                    WriteLine("");
                    WriteLine("");
                    WriteLine("" + interval.ToString());
                    WriteLine("" + interval.ToString());
                    return;
                case Csi_Refrance_Mode.Sbase:
                    WriteLine("");
                    for (count4 = 0; count4 < 3; count4++)
                    {
                        WriteLine("");
                        Thread.Sleep(200);
                    }
                    WriteLine("" + interval.ToString());
                    WriteLine("" + interval.ToString());
                    WriteLine("");
                    Thread.Sleep(1000);
                    return;
            }
        }//set refereance mode

        public void SetAge(int n)
        {
            // n is appended as text with no range check.
            WriteLine("" + n.ToString());
        }

        public override void WaasSet(string first, string sencond)
        {
            // Both arguments are placed unchanged into $PCSIM,FWAAS,first,second.
            string cmd = string.Format("$PCSIM,FWAAS,{0},{1}", first, sencond);
            WriteLine(cmd);
        }

        public void SetBeacon(int i, string frequencyString)
        {
            // i 0 sends one fixed line; any other value sends a line with frequencyString
            // inserted.
            if (i == 0)
            {
                WriteLine("");
                return;
            }
            WriteLine("" + frequencyString + "");
        }
        public override bool GetBoardInformation(ref GpsInformation GpsInfo)
        {
            System.Text.RegularExpressions.Match tmp;
            WriteLine("");
            // The reply pattern captures the first two comma-separated fields after $PASHR,RID.
            // For example, a reply $PASHR,RID,AB12,1.0,X gives SN AB12 and firmware 1.0; values
            // are stored only when the pattern matches.
            tmp = SendCommand("$PASHQ,RID", @"\$PASHR,RID,(?<SN>[^,]*),(?<VerFirmware>[^,]*),(.*)", System.Text.RegularExpressions.RegexOptions.None, 1, 1000);
            if (!tmp.Success)
            {
                return false;
            }
            Msg.GpsInformation.Data.SN = tmp.Groups["SN"].Value;
            Msg.GpsInformation.Data.Firmware = tmp.Groups["VerFirmware"].Value;
            return tmp.Success;
        }
        /// <summary>
        /// 获取板卡信息无通信
        /// </summary>
        public override bool GetBordInformationNoCmd(GPSProperty GpsInfo, string firmware)
        {
            // Returns false for every input without using its arguments.
            return false;
        }
        public override void LogClear()
        {
            WriteLine("");
            // Re-sends $PCSIM,RCVTYP,RTK regardless of NeedInitializeGps.
            WriteLine("$PCSIM,RCVTYP,RTK");
        }
        public override void LogPos(LogType logType, float intervalSecond)
        {
            WriteLine("");
            switch (logType)
            {
                case LogType.interval:
                    // The rate is 1 / intervalSecond, so 0.2 s gives 5 and 2 s gives 0.5; this is
                    // float division, so 0 gives infinity rather than throwing. The interval case
                    // writes a rate line here and another after the switch, cancel writes two
                    // lines, and other types send only the first line.
                    WriteLine("" + Trans.DoubleToString(1 / intervalSecond));
                    break;
                case LogType.cancel:
                    WriteLine("");
                    WriteLine("");
                    return;
                default:
                    return;
            }
            WriteLine("" + Trans.DoubleToString(1 / intervalSecond));
        }
        public override void LogEphemeris(LogType logType, float intervalSecond)
        {
            string mdStr;
            WriteLine("");
            switch (logType)
            {
                case LogType.interval:
                    // The rate text is computed once and used in the four lines below; cancel
                    // sends four fixed lines, and other log types stop after the first line.
                    mdStr = Trans.DoubleToString(1 / intervalSecond);
                    break;
                case LogType.cancel:
                    WriteLine("");
                    WriteLine("");
                    WriteLine("");
                    WriteLine("");
                    return;
                default:
                    return;
            }
            WriteLine("" + mdStr);
            WriteLine("" + mdStr);
            WriteLine("" + mdStr);
            WriteLine("" + mdStr);
        }
        public override void LogPdop(LogType logType, float intervalSecond)
        {
            // Every log type sends this first line; interval adds one rate line, cancel adds one
            // fixed line, and any other type adds nothing.
            WriteLine("");
            switch (logType)
            {
                case LogType.interval:
                    WriteLine("" + Trans.DoubleToString(1 / intervalSecond));
                    break;
                case LogType.cancel:
                    WriteLine("");
                    return;
                default:
                    return;
            }
        }
        /// <summary>
        /// Sends nothing; hold and the other arguments are not used.
        /// </summary>
        public override void LogBasePos(LogType logType, float intervalSecond, bool hold)
        {

        }

        public override void LogDateTime(LogType logType, float intervalSecond)
        {
            // Same shape as LogPdop: one opening line, then a single rate line for interval or a
            // single fixed line for cancel.
            WriteLine("");
            switch (logType)
            {
                case LogType.interval:
                    WriteLine("" + Trans.DoubleToString(1 / intervalSecond));
                    break;
                case LogType.cancel:
                    WriteLine("");
                    return;
                default:
                    return;
            }
        }

        #region Test Connect
        public override bool TestConnect()
        {
            WriteLine("");
            // Sends the same RID query as GetBoardInformation; success means a matching reply
            // arrived, and the captured values are discarded.
            System.Text.RegularExpressions.Match tmp = SendCommand("$PASHQ,RID", @"\$PASHR,RID,(?<SN>[^,]*),(?<VerFirmware>[^,]*),(.*)", System.Text.RegularExpressions.RegexOptions.None, 1, 1000);
            return tmp.Success;
        }
        #endregion

        /// <summary>
        /// Signature of GetPCSIInfo subscribers, each of which receives the PCSIData built in
        /// Analyze.
        /// </summary>
        public delegate void GetPCSIInfoHandler(PCSIData pcsidata);

    }
}
