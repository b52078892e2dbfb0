/*
 * Decodes a GNSS receiver's binary frames and drives the receiver with text commands. SearchOne
 * scans the shared receive buffer for frames that begin with 0xAA 0x44 0x12 and a 28-byte header.
 * It checks each frame's length, time of week and CRC, stores each accepted body in a per-message
 * slot, and passes what is left to the base parser. Analyze then decodes the stored position,
 * visibility, tracking and base-station bodies into the shared message objects and empties every
 * slot, so SearchOne has to run before Analyze for each batch of input. The remaining methods send
 * configuration and logging command sequences, with every line paced by the WriteLine override.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using QUADATIA.CommunicationLibrary.Time;
using System.Windows.Forms;
using QUADATIA.CommunicationLibrary.Properties;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// Base-class parsing still runs on the same buffer and inside Analyze; this subclass adds the
    /// binary frame slots and its own command sequences on top.
    /// </summary>
    public class ProtocolUniCore : ProtocolGps
    {
        /// <summary>
        /// Array.IndexOf on this array gives the slot of an incoming message ID, or -1 when the ID
        /// is not decoded here. A frame carrying ushort.MaxValue maps to slot 0, where the maximum
        /// length of 0 rejects any non-empty body.
        /// </summary>
        private ushort[] _messageIds;
        /// <summary>
        /// Largest body length accepted per slot; SearchOne treats a longer body as corrupt. For
        /// slot 1 this is an exact size, because SearchOne forces that slot's length to 72.
        /// </summary>
        private ushort[] _messageMaxLengths;
        /// <summary>
        /// Holds one received body per slot and stays null until a frame passes every check. A
        /// later frame with the same ID replaces an earlier body that Analyze has not yet read, and
        /// Analyze sets all slots back to null.
        /// </summary>
        private byte[][] _messageData;

        /// <summary>
        /// Slot 1 BESTPOS (42), 2 TRACKSTAT (83), 3 SATVIS (48), 4 REFSTATION (175); slot 0 is unused.
        /// </summary>
        public ProtocolUniCore(ICommunication comm)
            : base(new UniCoreData(), comm)
        {
            _messageIds = new ushort[] { ushort.MaxValue, 42, 83, 48, 175 };
            _messageMaxLengths = new ushort[] { 0, 72, 2900, 2900, 48 };
            // Sized from the ID table, so every slot index is valid in all three arrays.
            _messageData = new byte[_messageIds.Length][];
        }
        /// <summary>
        /// CalculateBlockCRC32 starts at 0 with no final inversion, and CRC32Value uses this
        /// polynomial lowest bit first; together they produce the value checked against each
        /// frame's 4-byte trailer.
        /// </summary>
        private static readonly uint Crc32Polynomial = 3988292384u;

        /// <summary>
        /// Builds a new array on every read, so a caller that changes the returned array does not
        /// affect later reads.
        /// </summary>
        public override RefType[] SupportRefType
        {
            get
            {
                return new RefType[]
                {
                    RefType.RTCM32,RefType.RTCM30
                };
            }
        }

        /// <summary>
        /// Hides the base field with the receiver-specific type. The constructor passes a
        /// UniCoreData to the base, so the as cast yields that object; with any other type it would
        /// yield null.
        /// </summary>
        private new UniCoreData _msg
        {
            get
            {

                return base._msg as UniCoreData;
            }
        }

        /// <summary>
        /// Scans buf with a four-stage state machine for the sync bytes 0xAA, 0x44, 0x12 and a
        /// header length byte of 28. Accepted frames are removed from buf and their bodies stored
        /// in _messageData, and corrupt headers are removed so the scan can resync. An incomplete
        /// frame stops the scan so that its bytes wait for more input. For ID 42 with length 72, a
        /// frame spans 28 + 72 + 4 = 104 bytes, and the CRC covers the first 100 of them.
        /// </summary>
        public override void SearchOne(List<byte> buf)
        {
            // stage counts how many sync bytes have matched so far, and headerStart remembers
            // where the 0xAA of the current candidate sits.
            int index = 0;
            int stage = 0;
            int headerStart = 0;
            while (index < buf.Count)
            {
                // When fewer than 10 bytes remain from the scan position, the loop ends; those
                // bytes stay in buf for the next call after the base parser has seen them.
                if (buf.Count - index < 10)
                {
                    break;
                }
                switch (stage)
                {
                    case 0:
                        // Any byte other than 0xAA keeps the scan at stage 0, so stray bytes are
                        // stepped over one at a time.
                        if (buf[index] == 0xAA)
                        {
                            stage = 1;
                            headerStart = index;
                        }
                        break;
                    case 1:
                        if (buf[index] == 0x44)
                        {
                            stage = 2;
                        }
                        else
                        {
                            stage = 0;
                        }
                        break;
                    case 2:
                        if (buf[index] == 0x12)
                        {
                            stage = 3;
                        }
                        else
                        {
                            stage = 0;
                        }
                        break;
                    case 3:
                        // stage is reset first, so every path out of this case leaves the next
                        // search at stage 0.
                        stage = 0;
                        if (buf[index] == 28)//Header is always 28
                        {
                            // The whole header is not in buf yet, so the base parser looks at the
                            // buffer and the scan stops, keeping the partial frame for the next
                            // call.
                            if (buf.Count - headerStart < 28)
                            {
                                base.SearchOne(buf);
                                return;
                            }
                            // Byte 3 was just checked to be 28, so headerLength is 28 here. The
                            // header holds the ID at offset 4, the body length at 8, the week at
                            // 14 and the millisecond time of week at 16.
                            int headerLength = buf[headerStart + 3];
                            byte[] headerData = new byte[28];
                            buf.CopyTo(headerStart, headerData, 0, 28);
                            ushort messageID = BitConverter.ToUInt16(headerData, 4);
                            ushort messageLength = BitConverter.ToUInt16(headerData, 8);
                            // -1 when the ID is not one of the messages decoded here.
                            int dataIndex = Array.IndexOf(_messageIds, messageID);
                            // Slot 1 always takes 72 bytes, whatever length the header states,
                            // which also makes its max-length check below pass.
                            if(dataIndex==1&&messageLength!=72)
                            {
                                messageLength = 72;
                            }
                            // Header, body and the 4-byte CRC are not all in buf yet. The base
                            // parser gets the buffer first. If it removed nothing and the ID is
                            // not decoded here, the 28 header bytes are dropped and scanning
                            // continues; otherwise the scan stops to wait for more bytes.
                            if (buf.Count - headerStart < headerLength + messageLength + 4)
                            {
                                int length = buf.Count;
                                base.SearchOne(buf);
                                if (length == buf.Count && dataIndex == -1)//discard the wrong message
                                {
                                    buf.RemoveRange(headerStart, 28);
                                    // continue skips the index++ at the bottom, so the scan
                                    // resumes at the same index in the shortened list.
                                    continue;
                                }
                                return;

                            }
                            else
                            {
                                if (dataIndex == -1)//discard the wrong message
                                {
                                    buf.RemoveRange(headerStart, 28);
                                    continue;
                                }
                                else
                                {
                                    // A body longer than the slot allows is taken as a false sync.
                                    // The first 10 bytes of the candidate are removed, and
                                    // scanning goes on from the next index.
                                    if (messageLength > _messageMaxLengths[dataIndex])
                                    {
                                        //discard the wrong message
                                        buf.RemoveRange(headerStart, 10);
                                        break;
                                    }
                                    // Week and time of week feed both the range check and the
                                    // timestamp set below.
                                    ushort week = BitConverter.ToUInt16(headerData, 14);
                                    uint time = BitConverter.ToUInt32(headerData, 16);
                                    double gpstime = time / 1000;
                                    // A time of week beyond 604800 s (7 days) is out of range, so
                                    // the header is dropped. For example, a stored 700000000 ms
                                    // gives 700000 s and is rejected.
                                    if (gpstime > 7 * 24 * 60 * 60)
                                    {
                                        buf.RemoveRange(headerStart, 28);
                                        continue;
                                    }
                                    // length covers header plus body; the CRC is in the 4 bytes
                                    // right after it.
                                    int length = headerLength + messageLength;
                                    byte[] all = new byte[length + 4];
                                    buf.CopyTo(headerStart, all, 0, length + 4);
                                    // The checksum over header and body must equal the stored
                                    // trailer. On a mismatch the whole frame span is removed, and
                                    // the scan continues from the current index in the shortened
                                    // list.
                                    UInt32 crc = CalculateBlockCRC32(all, (uint)length);
                                    UInt32 dataCrc = BitConverter.ToUInt32(all, length);
                                    if (crc != dataCrc)
                                    {
                                        //discard the wrong message
                                        buf.RemoveRange(headerStart, length + 4);
                                    }
                                    else
                                    {
                                        // The header's week and seconds become a DateTime through
                                        // TimeTrans, and the int casts keep whole seconds only.
                                        TimeTrans.GPStime gps = new TimeTrans.GPStime();
                                        gps.s = (int)gpstime;
                                        gps.ds = gpstime - gps.s;
                                        gps.wn = week;
                                        TimeTrans.UTCtime UTC = TimeTrans.GPSTime2CMTime(gps);
                                        _msg.Time.Data = new DateTime((int)UTC.Y, (int)UTC.M, (int)UTC.D, (int)UTC.H, (int)UTC.Min, (int)UTC.s);
                                        _msg.Time.GetNew = true;
                                        // A new array is made for each frame, so a body already
                                        // stored for this slot is replaced rather than overwritten
                                        // in place.
                                        _messageData[dataIndex] = new byte[messageLength];
                                        buf.CopyTo(headerLength + headerStart, _messageData[dataIndex], 0, messageLength);
                                        buf.RemoveRange(headerStart, length + 4);
                                        // Balances the index++ at the end of the loop after the
                                        // frame bytes have been removed, so the scan goes on at the
                                        // frame's start.
                                        index = headerStart - 1;
                                    }
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
                index++;
            }
            // Whatever this scan left, including partial frames and non-binary bytes, is offered
            // to the base parser.
            base.SearchOne(buf);
        }

        /// <summary>
        /// Decodes the bodies SearchOne stored, after the base class has analyzed its own data, and
        /// handles each slot only if a frame arrived since the last call. Visibility (slot 3) runs
        /// before tracking (slot 2), because tracking writes SNR values into the ephemeris entries
        /// that visibility creates. All slots are cleared at the end, so each body is decoded once.
        /// </summary>
        public override void Analyze()
        {
            base.Analyze();
            if (_messageData[1] != null)
            {
                // Body offsets are: solution state at 0, position type at 4, latitude and
                // longitude in degrees at 8 and 16, height at 24, undulation at 32, RMS values at
                // 40 to 48, base ID at 52, ages at 56 and 60, satellite counts at 64 to 67, and
                // status bytes at 69 and 71. SearchOne fixes this body at 72 bytes, so every
                // offset is in range.
                _msg.Bestpos.Data.Solution = (BestposSolutionState)BitConverter.ToInt32(_messageData[1], 0);
                _msg.Bestpos.Data.PosType = (BestposPositionType)BitConverter.ToInt32(_messageData[1], 4);
                // With insufficient observations, the position type is overridden to NONE, so the
                // mapping below yields GpsPositionType.NONE.
                if (_msg.Bestpos.Data.Solution == BestposSolutionState.INSUFFICIENT_OBS)
                {
                    _msg.Bestpos.Data.PosType = BestposPositionType.NONE;
                }
                // Degrees are converted to radians; for example, 30.0 becomes about 0.5236.
                _msg.Bestpos.Data.Blh.B = BitConverter.ToDouble(_messageData[1], 8) * System.Math.PI / 180;
                _msg.Bestpos.Data.Blh.L = BitConverter.ToDouble(_messageData[1], 16) * System.Math.PI / 180;
                _msg.Bestpos.Data.Blh.H = BitConverter.ToDouble(_messageData[1], 24);
                _msg.Bestpos.Data.undulation = BitConverter.ToSingle(_messageData[1], 32);
                _msg.Bestpos.Data.XRms = BitConverter.ToSingle(_messageData[1], 40);
                _msg.Bestpos.Data.YRms = BitConverter.ToSingle(_messageData[1], 44);
                _msg.Bestpos.Data.HRms = BitConverter.ToSingle(_messageData[1], 48);
                _msg.Bestpos.Data.BaseID = string.Empty;
                // Each of the four bytes becomes one char, so a zero byte stays in the string as a
                // NUL character.
                for (int j = 0; j < 4; j++)
                {
                    _msg.Bestpos.Data.BaseID += (char)_messageData[1][52 + j];
                }
                // The float ages are truncated toward zero, so 2.9 s becomes 2.
                _msg.Bestpos.Data.Differential_age = (int)BitConverter.ToSingle(_messageData[1], 56);
                _msg.Bestpos.Data.Solution_age = (int)BitConverter.ToSingle(_messageData[1], 60);
                _msg.Bestpos.Data.TrackedSatellite = _messageData[1][64];
                _msg.Bestpos.Data.SolutionUsedSatellite = _messageData[1][65];
                _msg.Bestpos.Data.obs = _messageData[1][66];
                _msg.Bestpos.Data.multi = _messageData[1][67];
                // Bit 0 of byte 69 marks the solution as verified, and this flag decides the
                // NARROW_INT mapping below.
                Msg.Position.Data.IsVerified = (_messageData[1][69] & 1) == 1;
                _msg.Bestpos.Data.SatelliteStatus = _messageData[1][71];
                _msg.Bestpos.GetNew = true;

                Msg.Position.Data.Blh84.B = _msg.Bestpos.Data.Blh.B;
                Msg.Position.Data.Blh84.L = _msg.Bestpos.Data.Blh.L;
                // The position height adds the undulation to the body's height; 50.0 m with an
                // undulation of -10.5 m stores an H of 39.5 m.
                Msg.Position.Data.Blh84.H = _msg.Bestpos.Data.Blh.H + _msg.Bestpos.Data.undulation;
                Msg.Position.Data.XRms = _msg.Bestpos.Data.XRms;
                Msg.Position.Data.YRms = _msg.Bestpos.Data.YRms;
                Msg.Position.Data.HRms = _msg.Bestpos.Data.HRms;
                Msg.Position.Data.undulation = _msg.Bestpos.Data.undulation;
                // Only element 0 of the per-system count arrays is written here.
                Msg.Position.Data.TrackNum[0] = _msg.Bestpos.Data.TrackedSatellite;
                Msg.Position.Data.SolutionUsedNum[0] = _msg.Bestpos.Data.SolutionUsedSatellite;
                Msg.Position.Data.SharedNum = _msg.Bestpos.Data.obs;
                Msg.Position.Data.log = _msg.Bestpos.Data.Differential_age;
                // Mask 48 tests bits 4 and 5 of the status byte, and either one set turns
                // UseGlonass on.
                Msg.Position.Data.UseGlonass = ((_msg.Bestpos.Data.SatelliteStatus & 48) != 0);
                // Maps the receiver's position type to the shared enum; a value not listed leaves
                // the previous PositionType in place.
                switch (_msg.Bestpos.Data.PosType)
                {
                    case BestposPositionType.NONE:
                        Msg.Position.Data.PositionType = GpsPositionType.NONE;
                        break;
                    case BestposPositionType.FIXEDPOS:
                    case BestposPositionType.FIXEDHEIGHT:
                        // Fixed-position types map to the shared enum's zero value.
                        Msg.Position.Data.PositionType = default(GpsPositionType);
                        break;
                    case BestposPositionType.SINGLE:
                        Msg.Position.Data.PositionType = GpsPositionType.SINGLE;
                        break;
                    case BestposPositionType.PSRDIFF:
                        Msg.Position.Data.PositionType = GpsPositionType.PSRDIFF;
                        break;
                    case BestposPositionType.WAAS:
                    case BestposPositionType.OMNISTAR:
                    case BestposPositionType.CDGPS:
                        Msg.Position.Data.PositionType = GpsPositionType.RAIM_FIXED;
                        break;
                    case BestposPositionType.PROPAGATED:
                    case BestposPositionType.INS:
                    case BestposPositionType.INS_PSRSP:
                    case BestposPositionType.INS_PSRDIFF:
                        Msg.Position.Data.PositionType = GpsPositionType.INS;
                        break;
                    case BestposPositionType.NARROW_INT:
                        // Narrow-lane integer is reported as RTK_FIXED, unless verification is
                        // required (Msg.IsVerified) and bit 0 of byte 69 is clear; in that case it
                        // drops to RTK_FLOAT.
                        Msg.Position.Data.PositionType = (!Msg.IsVerified || Msg.Position.Data.IsVerified) ?
                            GpsPositionType.RTK_FIXED : GpsPositionType.RTK_FLOAT;
                        break;
                    case BestposPositionType.L1_INT:
                    case BestposPositionType.WIDE_INT:
                    case BestposPositionType.L1_FLOAT:
                    case BestposPositionType.IONOFREE_FLOAT:
                    case BestposPositionType.NARROW_FLOAT:
                        Msg.Position.Data.PositionType = GpsPositionType.RTK_FLOAT;
                        break;
                    default:
                        break;
                }
                Msg.Position.GetNew = true;
            }
            // The first two int32 words must both be 1. Otherwise the visibility body is skipped,
            // and the tracking and base data are still decoded.
            if (_messageData[3] != null && BitConverter.ToInt32(_messageData[3], 0) == 1 && BitConverter.ToInt32(_messageData[3], 4) == 1)
            {
                // Past the two words just checked, a further 4-byte field is skipped.
                int index = 8;
                index += 4;
                // The visibility lists and the ephemeris map are rebuilt from scratch each time
                // this body arrives.
                _msg.Satvis.Data.ResetData();
                Msg.Ephemeris.Data.Clear();
                // One item is filled for every satellite. SatVisItem is a struct, so each Add keeps
                // its own copy.
                SatVisItem satItem = new SatVisItem();
                // Each record is 40 bytes: PRN at +0, elevation at +8, azimuth at +16, and the
                // doubles read into TDop and ADop at +24 and +32.
                while (index < _messageData[3].Length)
                {
                    satellite sat = new satellite();
                    ushort prn = BitConverter.ToUInt16(_messageData[3], index);
                    satItem.Prn = prn;
                    // The ephemeris map is keyed by the standard PRN, as the tracking records are.
                    sat.Prn = GetStandardPrn(prn);
                    satItem.Elevation = BitConverter.ToDouble(_messageData[3], index + 8);
                    satItem.Azimuth = BitConverter.ToDouble(_messageData[3], index + 16);
                    satItem.TDop = BitConverter.ToDouble(_messageData[3], index + 24);
                    satItem.ADop = BitConverter.ToDouble(_messageData[3], index + 32);
                    sat.Elevation = (int)satItem.Elevation;
                    sat.Azimuth = (int)satItem.Azimuth;
                    // PRN ranges pick the system list: 1-32 GPS, 120-138 SBAS, 38-61 GLONASS and
                    // 161-197 BD2. A PRN outside all of these joins no list but still gets an
                    // ephemeris entry.
                    if (satItem.Prn >= 1 && satItem.Prn <= 32)
                    {
                        satItem.svType = SvType.GPS;
                        _msg.Satvis.Data.GpsItems.Add(satItem);
                    }
                    else if (satItem.Prn >= 120 && satItem.Prn <= 138)
                    {
                        satItem.svType = SvType.SBAS;
                        _msg.Satvis.Data.SbasItems.Add(satItem);
                    }
                    else if (satItem.Prn >= 38 && satItem.Prn <= 61)
                    {
                        satItem.svType = SvType.GLONASS;
                        _msg.Satvis.Data.GlonassItems.Add(satItem);
                    }
                    else if (satItem.Prn >= 161 && satItem.Prn <= 197)
                    {
                        satItem.svType = SvType.BD2;
                        _msg.Satvis.Data.Bd2Items.Add(satItem);
                    }
                    // The entry is keyed by standard PRN; for example, GLONASS 40 is stored under
                    // 67.
                    Msg.Ephemeris.Data.Add(sat.Prn, sat);
                    index += 40;
                    // Stops before reading past the end of the body.
                    if (index >= _messageData[3].Length)
                    {
                        break;
                    }
                    // When the next record repeats the same raw PRN, it is skipped, so a satellite
                    // listed twice in a row is counted once.
                    if (BitConverter.ToUInt16(_messageData[3], index) == satItem.Prn)
                    {
                        index += 40;
                    }
                }
                _msg.Satvis.GetNew = true;
            }
            // Tracking records are 44 bytes, starting at offset 4, with the raw PRN at +0 and the
            // SNR as a float at +32. Two consecutive records with the same standard PRN are read
            // as the L1 and then the L2 entry of one satellite; for example, two PRN 5 records
            // fill L1Snr and then L2Snr.
            if (_messageData[2] != null)
            {
                _msg.TrackSts.Data.Clear();
                int index = 4;
                while (index + 2 < _messageData[2].Length)
                {
                    TrackStatus track = new TrackStatus();
                    track.Prn = BitConverter.ToUInt16(_messageData[2], index);
                    // Records with PRN 0 are skipped. If the skip reaches the end of the body, the
                    // inner loop stops and the length check below ends the outer loop.
                    while (track.Prn == 0)
                    {
                        index += 44;
                        if (index + 2 >= _messageData[2].Length)
                        {
                            break;
                        }
                        track.Prn = BitConverter.ToUInt16(_messageData[2], index);
                    }
                    if (index + 4 >= _messageData[2].Length)
                    {
                        break;
                    }
                    track.L1Snr = BitConverter.ToSingle(_messageData[2], index + 32);
                    // The system is chosen from the raw PRN before conversion, using the same
                    // ranges as the visibility list.
                    if (track.Prn >= 1 && track.Prn <= 32)
                    {
                        track.svType = SvType.GPS;
                    }
                    else if (track.Prn >= 38 && track.Prn <= 61)
                    {
                        track.svType = SvType.GLONASS;
                    }
                    else if (track.Prn >= 120 && track.Prn <= 138)
                    {
                        track.svType = SvType.SBAS;
                    }
                    else if (track.Prn >= 161 && track.Prn <= 197)
                    {
                        track.svType = SvType.BD2;
                    }
                    // Converted so that tracking entries match the ephemeris keys set from the
                    // visibility list.
                    track.Prn = GetStandardPrn(track.Prn);
                    index += 44;
                    // If the next record carries the same standard PRN, its SNR becomes L2 and
                    // that record is consumed; otherwise L2Snr keeps its default.
                    if (index + 2 < _messageData[2].Length
                        && GetStandardPrn(BitConverter.ToUInt16(_messageData[2], index)) == track.Prn)
                    {
                        track.L2Snr = BitConverter.ToSingle(_messageData[2], index + 32);
                        index += 44;
                    }
                    _msg.TrackSts.Data.Add(track);
                }
                // SNRs are written only to ephemeris entries with a matching key, and the float
                // SNRs are truncated to ints, so 44.8 becomes 44.
                foreach (TrackStatus sts in _msg.TrackSts.Data)
                {
                    if (Msg.Ephemeris.Data.ContainsKey(sts.Prn))
                    {
                        Msg.Ephemeris.Data[sts.Prn].SignalToNoiseL1 = (int)sts.L1Snr;
                        Msg.Ephemeris.Data[sts.Prn].SignalToNoiseL2 = (int)sts.L2Snr;
                    }
                }
                // Iterates over a copy because the loop removes entries from the map; satellites
                // with neither an L1 nor an L2 SNR are dropped.
                foreach (KeyValuePair<int, satellite> sat in new Dictionary<int, satellite>(Msg.Ephemeris.Data))
                {
                    if (sat.Value.SignalToNoiseL1 == 0 && sat.Value.SignalToNoiseL2 == 0)
                    {
                        Msg.Ephemeris.Data.Remove(sat.Key);
                    }
                }
                Msg.Ephemeris.GetNew = true;
                _msg.TrackSts.GetNew = true;
            }
            // Base-station body: a flags word at 0 whose bit 0 sets valid, X, Y and Z doubles at
            // 4, 12 and 20, a type code at 32, and a 5-byte ID at 36.
            if (_messageData[4] != null)
            {
                int type = BitConverter.ToInt32(_messageData[4], 0);
                Msg.BasePos.Data.valid = ((type & 0x1) != 0);
                // The position is given as X, Y and Z, so IsBLH is cleared.
                Msg.BasePos.Data.IsBLH = false;
                Msg.BasePos.Data.posXYZ.X = BitConverter.ToDouble(_messageData[4], 4);
                Msg.BasePos.Data.posXYZ.Y = BitConverter.ToDouble(_messageData[4], 12);
                Msg.BasePos.Data.posXYZ.Z = BitConverter.ToDouble(_messageData[4], 20);
                type = BitConverter.ToInt32(_messageData[4], 32);
                // Type codes: 1 is RTCM23, 3 is CMR and 4 is RTCM30; 0, 2 and any other value fall
                // back to RTCA.
                switch (type)
                {
                    case 2:
                        Msg.BasePos.Data.BaseType = RefType.RTCA;
                        break;
                    case 0:
                        Msg.BasePos.Data.BaseType = RefType.RTCA;
                        break;
                    case 3:
                        Msg.BasePos.Data.BaseType = RefType.CMR;
                        break;
                    case 1:
                        Msg.BasePos.Data.BaseType = RefType.RTCM23;
                        break;
                    case 4:
                        Msg.BasePos.Data.BaseType = RefType.RTCM30;
                        break;
                    default:
                        Msg.BasePos.Data.BaseType = RefType.RTCA;
                        break;
                }
                for (int j = 0; j < 5; j++)
                {
                    // Writes into the existing ID array, which must hold at least 5 chars.
                    Msg.BasePos.Data.ID[j] = (char)_messageData[4][36 + j];
                }
                Msg.BasePos.GetNew = true;
            }
            // Every slot is emptied, so the next Analyze decodes only frames received after this
            // call.
            for (int i = 0; i < _messageData.Length; i++)
            {
                _messageData[i] = null;
            }
        }

        /// <summary>
        /// Picks the command string for the requested output type and sends it inside the
        /// RefTypeSet template. RTCM30 and RTCM32 send the same string, and any other type except
        /// UNICORE sends the template with an empty string.
        /// </summary>
        public override void SetRefType(RefType newType)
        {
            string source;
            switch (newType)
            {
                case RefType.UNICORE:
                    source = Parse.Protocol.UniCoreSet;
                    break;
                case RefType.RTCM30:
                    source = Parse.Protocol.RTCMSetRTCM32;
                    break;
                case RefType.RTCM32:
                    source = Parse.Protocol.RTCMSetRTCM32;
                    break;
                default:
                    source = string.Empty;
                    break;
            }
            WriteLine("");
            WriteLine(string.Format(Parse.Protocol.RefTypeSet, source));
        }

        /// <summary>
        /// Configures the receiver as a base. A height outside -1000 to 18294 m is refused with a
        /// message box and a return of false; by then only the leading empty line has gone out.
        /// Otherwise the steps run in a fixed order: static position init, elevation cutoff, mode
        /// and base mode, output type, position, the optional RTK logs, the reference choice and
        /// the interface mode. Once this sequence has been sent, the method returns true.
        /// </summary>
        public override bool SetBase(BaseProperty baseProperty, ref string LastErrorString)
        {
            WriteLine("");
            string refString = string.Empty;
            if (baseProperty.BLH84.H < -1000)
            {
                MessageBox.Show(Resources.Msg_SetBase_H_Error);
                return false;
            }
            else if (baseProperty.BLH84.H > 18294)
            {
                MessageBox.Show(Resources.Msg_SetBase_H_Error);
                return false;
            }
            WriteLine(Parse.Protocol.StaticPOSInit);
            SetEcutoff(baseProperty.ecutoff);
            WriteLine(Parse.Protocol.UniCoreModeSet);
            WriteLine(Parse.Protocol.BaseModeSet);
            // Every output type except UNICORE selects the RTCM string.
            switch (baseProperty.RefType_Out)
            {
                case RefType.UNICORE:
                    refString = Parse.Protocol.UniCoreSet;
                    break;
                default:
                    refString = Parse.Protocol.RTCMSetRTCM32;
                    break;
            }
            string refCommand = string.Format(Parse.Protocol.BaseSetRefType, refString);
            SendCommand(refCommand, string.Format(Parse.Protocol.UniCoreMask, refCommand), RegexOptions.None, 3, 500);
            string baseSave;
            // Latitude and longitude go out in degrees. The height sent is the BLH84 height minus
            // the undulation, so 120.0 m with an undulation of 25.0 m sends 95.0.
            baseSave = string.Format(Parse.Protocol.StaticPOS,
                baseProperty.BLH84.B * 180 / System.Math.PI,
                baseProperty.BLH84.L * 180 / System.Math.PI,
                baseProperty.BLH84.H - baseProperty.UndulationHeight);
            // A firmware version that parses to 3 or lower gets a 1 s pause before the position
            // line. If parsing throws, the exception is ignored and there is no pause.
            try
            {
                if (Trans.ParseDouble(Msg.GpsInformation.Data.Firmware) <= 3)
                {
                    System.Threading.Thread.Sleep(1000);
                }
            }
            catch
            {
            }
            WriteLine(baseSave);
            // The six RTK log commands are sent only for an RTK base with RTCM30 or RTCM32 output,
            // and each is checked against the same reply pattern.
            if (baseProperty.BaseType == BaseType.RTK
                && (baseProperty.RefType_Out == RefType.RTCM30 || baseProperty.RefType_Out == RefType.RTCM32))
            {
                SendCommand(Parse.Protocol.BaseRTKLog1, Parse.Protocol.BaseRTKLogReply, RegexOptions.None, 5, 200);
                SendCommand(Parse.Protocol.BaseRTKLog2, Parse.Protocol.BaseRTKLogReply, RegexOptions.None, 5, 200);
                SendCommand(Parse.Protocol.BaseRTKLog3, Parse.Protocol.BaseRTKLogReply, RegexOptions.None, 5, 200);
                SendCommand(Parse.Protocol.BaseRTKLog4, Parse.Protocol.BaseRTKLogReply, RegexOptions.None, 5, 200);
                SendCommand(Parse.Protocol.BaseRTKLog5, Parse.Protocol.BaseRTKLogReply, RegexOptions.None, 5, 200);
                SendCommand(Parse.Protocol.BaseRTKLog6, Parse.Protocol.BaseRTKLogReply, RegexOptions.None, 5, 200);
            }
            if (baseProperty.IsUsingGpsRef)
            {
                WriteLine(Parse.Protocol.GpsRefInit);
                WriteLine(Parse.Protocol.RoverGPS_RTK);
            }
            else
            {
                WriteLine(Parse.Protocol.RoverGPS);
                WriteLine(Parse.Protocol.NoGpsRefInit);
            }
            WriteLine(Parse.Protocol.Log_InterfaceModeConvert);
            return true;
        }

        /// <summary>
        /// Configures rover mode in a fixed order: receiver mode, solution mask, baud rate 115200,
        /// output type, optional GGA at the given interval, elevation cutoff, reference choice,
        /// rover set and interface mode. The two SendCommand calls share sendCount, which starts at
        /// -1, and the method returns true in every case.
        /// </summary>
        public override bool SetRover(RoverProperty roverProperty)
        {
            WriteLine("");
            string command = "";
            int sendCount = -1;
            string refString = string.Empty;
            switch (roverProperty.RefType_Out)
            {
                case RefType.UNICORE:
                    refString = Parse.Protocol.UniCoreSet;
                    break;
                default:
                    refString = Parse.Protocol.RTCMSetRTCM32;
                    break;
            }
            WriteLine(Parse.Protocol.UniCoreModeSet);
            command = Parse.Protocol.UniCoreNoneSolutionMask;
            SendCommand(command, string.Format(Parse.Protocol.UniCoreMask, command), 5, 200, ref sendCount);
            command = string.Format(Parse.Protocol.BaudRateSet, 115200);
            SendCommand(command, string.Format(Parse.Protocol.UniCoreMask, command), 5, 200, ref sendCount);
            WriteLine(string.Format(Parse.Protocol.RefTypeSet, refString));
            if (roverProperty.GgaNeed)
            {
                WriteLine(string.Format(Parse.Protocol.Rover_GGA, roverProperty.GgaInterval));
            }
            SetEcutoff(roverProperty.ecutoff);
            if (roverProperty.IsUsingGps)
            {
                WriteLine(Parse.Protocol.GpsRefInit);
                WriteLine(Parse.Protocol.RoverGPS_RTK);
            }
            else
            {
                WriteLine(Parse.Protocol.RoverGPS);
                WriteLine(Parse.Protocol.NoGpsRefInit);
            }
            WriteLine(Parse.Protocol.RoverSet);
            WriteLine(Parse.Protocol.Log_InterfaceModeConvert);
            return true;
        }

        /// <summary>
        /// Sends the reset line, then a background thread waits 3.5 s and sends the restart line,
        /// so Reset returns without waiting. IsBackground lets the process exit while that thread
        /// is still sleeping.
        /// </summary>
        public override void Reset()
        {
            WriteLine("");
            WriteLine(Parse.Protocol.ComReset);
            Thread thread = new Thread(DelayedRestart);
            thread.IsBackground = true;
            thread.Start();
        }

        private void DelayedRestart()
        {
            Thread.Sleep(3500);
            WriteLine(Parse.Protocol.ComRestart);
        }

        public override void ResetRTK()
        {
            WriteLine("");
            WriteLine(Parse.Protocol.BoardResetRTK);
        }

        /// <summary>
        /// Sends a remote base setup sequence as plain lines, with no reply checks. The RTK log
        /// lines are added only for an RTK base type.
        /// </summary>
        public void SetRemoteBase(BaseProperty baseProperty)
        {
            WriteLine("");
            WriteLine(Parse.Protocol.RemoteBaseFixStatic);
            WriteLine(Parse.Protocol.RemoteBaseClear);
            WriteLine(Parse.Protocol.RemoteBaseInterface);
            // refSet is indexed by the numeric value of RefType_Out, so that value has to be 0
            // (the RTCM string) or 1 (the UniCore string); any other value makes the lookup throw
            // IndexOutOfRangeException.
            string[] refSet = new string[] { Parse.Protocol.RTCMSetRTCM32, Parse.Protocol.UniCoreSet };
            WriteLine(string.Format(Parse.Protocol.RTCM, refSet[(int)baseProperty.RefType_Out]));
            WriteLine(string.Format(Parse.Protocol.SetBaseEcutoff, baseProperty.ecutoff));
            WriteLine(string.Format(Parse.Protocol.SetBaseEcutoffEx, baseProperty.ecutoff));
            WriteLine(string.Format(Parse.Protocol.BasePos,
                baseProperty.BLH84.B * 180 / System.Math.PI,
                baseProperty.BLH84.L * 180 / System.Math.PI,
                baseProperty.BLH84.H));
            if (baseProperty.BaseType == BaseType.RTK)
            {
                WriteLine(Parse.Protocol.RemoteBaseRTKLog1);
                WriteLine(Parse.Protocol.RemoteBaseRTKLog2);
                WriteLine(Parse.Protocol.RemoteBaseRTKLog3);
                WriteLine(Parse.Protocol.RemoteBaseRTKLog4);
                WriteLine(Parse.Protocol.RemoteBaseRTKLog5);
            }
            WriteLine(Parse.Protocol.RemoteBaseExit);
        }

        public override void FixNone()
        {
            WriteLine(Parse.Protocol.UniCoreNoneSolutionMask);
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override string GetTestCode()
        {
            return Parse.Protocol.UniCoreTest;
        }

        /// <summary>
        /// Sends two cutoff commands, each expected to be echoed back inside the UniCoreMask
        /// pattern; both share one sendCount that starts at -1.
        /// </summary>
        public override void SetEcutoff(int ecutoff)
        {
            string cmd;
            int sendCount;
            WriteLine("");
            cmd = "";
            sendCount = -1;
            cmd = string.Format(Parse.Protocol.Ecutoff, ecutoff);
            SendCommand(cmd, string.Format(Parse.Protocol.UniCoreMask, cmd), 10, 200, ref sendCount);
            cmd = string.Format(Parse.Protocol.EcutoffEx, ecutoff);
            SendCommand(cmd, string.Format(Parse.Protocol.UniCoreMask, cmd), 10, 200, ref sendCount);
        }

        /// <summary>
        /// Queries the elevation mask, then the reference types, then the version. The &amp;&amp;
        /// short-circuits, so a failed elevation query skips both later queries, and a failed
        /// reference query skips the version query. Whatever OemInfo holds, even values from
        /// earlier calls, is then copied into GpsInfo, and a clone of GpsInfo rather than the same
        /// reference goes to Msg. The result is whether the version query matched.
        /// </summary>
        public override bool GetBoardInformation(ref GpsInformation GpsInfo)
        {
            bool hasOEMVersion;
            // The constellation support flags are fixed values here and do not depend on the
            // receiver's replies.
            GpsInfo.Bd2 = true;
            GpsInfo.Glonass = false;
            GpsInfo.Sbas = true;
            if (GetElevMask() != -1 && LogRefType())
            {
                hasOEMVersion = LogVersion();
            }
            else
            {
                hasOEMVersion = false;
            }
            GpsInfo.Ecutoff = (int)_msg.OemInfo.Data.Ecutoff;
            GpsInfo.DiffBaudrate =_msg.OemInfo.Data.DiffBaudRate;
            GpsInfo.InType = _msg.OemInfo.Data.InType;
            GpsInfo.OutType = _msg.OemInfo.Data.OutType;
            GpsInfo.Firmware =_msg.OemInfo.Data.FirmWareVersion;
            Msg.GpsInformation.Data = (GpsInformation)GpsInfo.Clone();
            Msg.GpsInformation.GetNew = true;
            return hasOEMVersion;
        }


        /// <summary>
        /// Fills the shared board information from the supplied settings without sending any
        /// command. InType and OutType both take GpsDataType, SBAS is always marked as supported,
        /// and the result is always true.
        /// </summary>
        public override bool GetBordInformationNoCmd(GPSProperty GpsInfo, string firmware)
        {
            Msg.GpsInformation.Data.Ecutoff = GpsInfo.EcutOff;
            Msg.GpsInformation.Data.Bd2=GpsInfo.SupportBD2;
            Msg.GpsInformation.Data.UseGlonass = GpsInfo.IsUseGLONASS;
            Msg.GpsInformation.Data.InType = GpsInfo.GpsDataType;
            Msg.GpsInformation.Data.UseBd2  = GpsInfo.IsUseBD2;
            Msg.GpsInformation.Data.Glonass = GpsInfo.SupportGLONASS;
            Msg.GpsInformation.Data.OutType = GpsInfo.GpsDataType;
            Msg.GpsInformation.Data.UseGPS = GpsInfo.IsUseGPS;
            Msg.GpsInformation.Data.Firmware = firmware;
            Msg.GpsInformation.Data.Sbas = true;
            return true;
        }

        public override void LogClear()
        {
            WriteLine("");
            WriteLine(Parse.Protocol.LogClearBin);
        }

        /// <summary>
        /// Each log method sends a leading empty line, then the command for the chosen LogType (the
        /// interval form formatted with intervalSecond), then the interface-mode line. A LogType
        /// not listed sends only the two framing lines.
        /// </summary>
        public override void LogPos(LogType logType, float intervalSecond)
        {
            WriteLine("");
            switch (logType)
            {
                case LogType.once:
                    WriteLine(Parse.Protocol.LogPosOnceBin);
                    break;
                case LogType.interval:
                    WriteLine(string.Format(Parse.Protocol.LogPosIntervalBin, intervalSecond));
                    break;
                case LogType.onchanged:
                    WriteLine(Parse.Protocol.LogPosOnchangedBin);
                    break;
                case LogType.cancel:
                    WriteLine(Parse.Protocol.LogPosClearBin);
                    break;
                default:
                    break;
            }
            WriteLine(Parse.Protocol.Log_InterfaceModeConvert);
        }

        /// <summary>
        /// Every log type sends a pair of commands here: the base command and its Ex counterpart.
        /// </summary>
        public override void LogEphemeris(LogType logType, float intervalSecond)
        {
            WriteLine("");
            switch (logType)
            {
                case LogType.once:
                    WriteLine(Parse.Protocol.LogEphemerisOnceBin);
                    WriteLine(Parse.Protocol.LogEphemerisOnceBinEx);
                    break;
                case LogType.interval:
                    WriteLine(string.Format(Parse.Protocol.LogEphemerisIntervalBin, intervalSecond));
                    WriteLine(string.Format(Parse.Protocol.LogEphemerisIntervalBinEx, intervalSecond));
                    break;
                case LogType.onchanged:
                    WriteLine(Parse.Protocol.LogEphemerisOnchangedBin);
                    WriteLine(Parse.Protocol.LogEphemerisOnchangedBinEx);
                    break;
                case LogType.cancel:
                    WriteLine(Parse.Protocol.LogEphemerisClear);
                    WriteLine(Parse.Protocol.LogEphemerisClearEx);
                    break;
                default:
                    break;
            }
            WriteLine(Parse.Protocol.Log_InterfaceModeConvert);
        }

        public override void LogPdop(LogType logType, float intervalSecond)
        {
            WriteLine("");
            switch (logType)
            {
                case LogType.once:
                    WriteLine(Parse.Protocol.LogPdopOnce);
                    break;
                case LogType.interval:
                    WriteLine(string.Format(Parse.Protocol.LogPdopInterval, intervalSecond));
                    break;
                case LogType.onchanged:
                    WriteLine(Parse.Protocol.LogPdopOnchanged);
                    break;
                case LogType.cancel:
                    WriteLine(Parse.Protocol.LogPdopClear);
                    break;
                default:
                    break;
            }
            WriteLine(Parse.Protocol.Log_InterfaceModeConvert);
        }

        /// <summary>
        /// Every line sent through this class waits 100 ms after the base write, so each command
        /// sequence takes at least 100 ms per line. For example, LogEphemeris with an interval
        /// sends four lines and blocks for 400 ms or more.
        /// </summary>
        public override void WriteLine(string text)
        {
            base.WriteLine(text);
            Thread.Sleep(100);
        }

        /// <summary>
        /// The once and interval requests use the text form of the base-position command.
        /// </summary>
        public override void LogBasePos(LogType logType, float intervalSecond, bool hold)
        {
            WriteLine("");
            switch (logType)
            {
                case LogType.onchanged:
                    WriteLine(Parse.Protocol.LogBasePosOnchanged);
                    break;
                case LogType.cancel:
                    WriteLine(Parse.Protocol.LogBasePosClear);
                    break;
                case LogType.once:
                    WriteLine(Parse.Protocol.LogBasePosOnceText);
                    break;
                case LogType.interval:
                    WriteLine(string.Format(Parse.Protocol.LogBasePosIntervalText, intervalSecond));
                    break;
                default:
                    break;
            }
            WriteLine(Parse.Protocol.Log_InterfaceModeConvert);
        }

        public override void LogDateTime(LogType logType, float intervalSecond)
        {
            WriteLine("");
            switch (logType)
            {
                case LogType.once:
                    WriteLine(Parse.Protocol.LogDateTimeOnceBin);
                    break;
                case LogType.onchanged:
                    WriteLine(Parse.Protocol.LogDateTimeOnChangedBin);
                    break;
                case LogType.interval:
                    WriteLine(string.Format(Parse.Protocol.LogDateTimeIntervalBin, intervalSecond));
                    break;
                case LogType.cancel:
                    WriteLine(Parse.Protocol.LogDateTimeClearBin);
                    break;
                default:
                    break;
            }
            WriteLine(Parse.Protocol.Log_InterfaceModeConvert);
        }

        /// <summary>
        /// Sends the board test command and parses the version line of the reply into OemInfo. The
        /// pattern requires, in order: the model after IE:, HW, SW, a numeric build, release and
        /// R_B_C versions, build date and time, bootloader version, and the serial number after
        /// Auth. Fields are written only when the pattern matches.
        /// </summary>
        public bool LogVersion()
        {
            WriteLine("");
            Match match = SendCommand(Parse.Protocol.BoardTest, @".OM Version IE: (?<Model>\S*) HW: (?<Hw>\S*) SW: (?<Fw>\S*) Build: \d+ ReleaseVersion: (?<FwV>\S*) R_B_C Version: (?<FwB>\S*)\s+FW Build Date: (?<FwD>\S*), (?<FwT>\S*)\s+BTLDR Version: (?<BootV>\S*).*Auth(?<Sn>\S+)", RegexOptions.Compiled, 5, 1200);
            if (match.Success)
            {
                _msg.OemInfo.Data.Model = match.Groups["Model"].Value;
                _msg.OemInfo.Data.SN = match.Groups["Sn"].Value;
                _msg.OemInfo.Data.HardWareVersion = match.Groups["Hw"].Value;
                _msg.OemInfo.Data.FirmWareVersion = match.Groups["Fw"].Value;
                _msg.OemInfo.Data.BootCodeVersion = match.Groups["BootV"].Value;
                _msg.OemInfo.Data.FirmWareCompileDate = match.Groups["FwD"].Value;
                _msg.OemInfo.Data.FirmWareCompileTime = match.Groups["FwT"].Value;
            }
            return match.Success;
        }

        /// <summary>
        /// Returns the cutoff that follows FIX USERDEFINED, or -1 when no reply matches. If the
        /// matched digits fail to parse, OemInfo's cutoff becomes 0 but -1 is still returned, so
        /// callers see failure either way.
        /// </summary>
        public override int GetElevMask()
        {
            int ecutoff = -1;
            WriteLine("");
            Match match = SendCommand(Parse.Protocol.UniCoreElevMask, @"FIX USERDEFINED (\d+)\s+", RegexOptions.None, 10, 500);
            if (match.Success)
            {
                try
                {
                    ecutoff = (int)MyParse(match.Groups[1].Value);
                    _msg.OemInfo.Data.Ecutoff = ecutoff;
                }
                catch
                {
                    _msg.OemInfo.Data.Ecutoff = 0;
                }
            }
            return ecutoff;
        }

        /// <summary>
        /// Looks up the reply's third and fourth numbers in OemVersion.RefTypeStrings and uses
        /// their positions as the input and output types; a string not in that list gives -1 cast
        /// to RefType. The fourth number is also parsed as the baud rate. Any exception returns
        /// false, and fields set before it keep their new values.
        /// </summary>
        public bool LogRefType()
        {
            WriteLine("");
            Match match = SendCommand(Parse.Protocol.UniCoreTest, @"SendRate\([2460563]\)=(\d+),(\d+),(?<ref1>\d+),(?<ref2>\d+)\s+?", RegexOptions.None, 5, 2000);
            if (match.Success)
            {
                try
                {
                    _msg.OemInfo.Data.InType = (RefType)((IList)OemVersion.RefTypeStrings).IndexOf(match.Groups["ref1"].Value);
                    _msg.OemInfo.Data.OutType = (RefType)((IList)OemVersion.RefTypeStrings).IndexOf(match.Groups["ref2"].Value);
                    _msg.OemInfo.Data.DiffBaudRate = ulong.Parse(match.Groups["ref2"].Value);
                }
                catch
                {
                    return false;
                }
            }
            return match.Success;
        }

        /// <summary>
        /// When both a Location and a Time request are present, the Time request is dropped before
        /// the base call; otherwise the array passes through unchanged. The search stops as soon as
        /// both have been seen, so with [Time, Time, Location] timeIndex is 1 and only that entry
        /// is removed, leaving the first Time in place.
        /// </summary>
        public override void MixLog(RequestLog[] rs)
        {
            int locationIndex = -1;
            int timeIndex = -1;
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
                {
                    break;
                }
            }
            if (timeIndex > -1 && locationIndex > -1)
            {
                List<RequestLog> logs = new List<RequestLog>();
                for (int i = 0; i < rs.Length; i++)
                {
                    if (i != timeIndex)
                    {
                        logs.Add(rs[i]);
                    }
                }
                base.MixLog(logs.ToArray());
            }
            else
            {
                base.MixLog(rs);
            }
        }

        /// <summary>
        /// Sends one line per requested type, in list order, formatted with the port and interval;
        /// types other than Clear, GGA and ZDA send nothing.
        /// </summary>
        public override void LogMixData(int comPort, double intervalSec, List<LogDataType> requestData)
        {
            foreach (LogDataType dataType in requestData)
            {
                switch (dataType)
                {
                    case LogDataType.Clear:
                        WriteLine(string.Format(Parse.Protocol.LogMixClear, comPort));
                        break;
                    case LogDataType.GGA:
                        WriteLine(string.Format(Parse.Protocol.LogMixGGA, comPort, intervalSec));
                        break;
                    case LogDataType.ZDA:
                        WriteLine(string.Format(Parse.Protocol.LogMixZDA, comPort, intervalSec));
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the empty line straight to Comm, which skips the 100 ms pause of this class's
        /// WriteLine, then sends the connect test and reports whether the expected reply matched.
        /// </summary>
        public override bool TestConnect()
        {
            Comm.WriteLine("");
            Match match = SendCommand(Parse.Protocol.ConnectTest, Parse.Protocol.ConnectTestReply, RegexOptions.None, 5, 500);
            return match.Success;
        }

        /// <summary>
        /// Runs the 8 bit steps for one byte value. Each step shifts right and, when the bit
        /// shifted out was 1, XORs in the polynomial. The result is the entry a table-driven CRC
        /// would look up for that value.
        /// </summary>
        private static uint CRC32Value(uint a)
        {
            uint i;
            for (i = 8u; i > 0u; i--)
            {
                if ((a & 1u) != 0u)
                {
                    a = a >> 1 ^ Crc32Polynomial;
                }
                else
                {
                    a >>= 1;
                }
            }
            return a;
        }

        /// <summary>
        /// Folds len bytes of buf into a CRC that starts at 0 and gets no final inversion, which is
        /// the value SearchOne compares with a frame's trailing 4 bytes. Each byte is XORed into
        /// the low 8 bits, which select the CRC32Value term, while the rest of the CRC shifts right
        /// by 8. len must not exceed buf.Length, and len 0 gives 0.
        /// </summary>
        public static uint CalculateBlockCRC32(byte[] buf, uint len)
        {
            uint ulTemp1 = 0u;
            uint ulTemp2 = 0u;
            uint ulCRC = 0u;
            for (long i = 0; i < len; i++)
            {
                ulTemp1 = ulCRC >> 8 & 16777215u;
                ulTemp2 = CRC32Value((ulCRC ^ buf[i]) & 255u);
                ulCRC = ulTemp1 ^ ulTemp2;
            }
            return ulCRC;
        }

        /// <summary>
        /// Reverses the byte order; for example, 0x11223344 becomes 0x44332211.
        /// </summary>
        public static uint ByteSwap(uint n)
        {
            return (n & 255u) << 24 | (n & 65280u) << 8 | (n & 16711680u) >> 8 | (n & 4278190080u) >> 24;
        }

     

        #region UniCore系统卫星编号转换标准RTK编号
        /// <summary>
        /// Maps the receiver's PRN numbering to the numbering used for the tracking list and the
        /// ephemeris keys. GLONASS 38-61 becomes 65-88 and SBAS 120-138 becomes 33-51, while every
        /// other value, GPS and BD2 included, is returned unchanged.
        /// </summary>
        protected int GetStandardPrn(int prn)
        {
            if (prn >= 38 && prn <= 61)//GLONASS
            {
                return prn + 27;
            }
            else if (prn >= 120 && prn <= 138)//SBAS
            {
                return prn - 87;
            }
            else
            {
                return prn;
            }
        }
        #endregion

    }
}
