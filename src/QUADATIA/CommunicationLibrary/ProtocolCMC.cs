/*
 * Parses a binary receiver stream into position, time and satellite data. SearchOne scans the
 * shared byte buffer for frames that start with 0x01 and checks each frame's id/complement pair
 * and additive checksum. It keeps copies of the latest 0x14 and 0x21 frames in two fields and
 * removes consumed bytes from the buffer. Analyze, run after SearchOne, decodes those fields into
 * Msg and raises its GetNew flags. Most command and logging overrides do nothing or return a fixed
 * result, and static helpers wrap casts, BitConverter reads and calls on base protocol types.
 */
namespace QUADATIA.CommunicationLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    public class ProtocolCMC : ProtocolGps
    {
        public ProtocolCMC(ICommunication comm)
            : base(comm)
        {
        }

        /// <summary>
        /// Latest checksum-valid frame with id 0x14, including header and checksum (length + 6
        /// bytes). SearchOne replaces it and Analyze reads it; nothing here resets it to null, so
        /// Analyze decodes the same frame again until a newer one arrives.
        /// </summary>
        private byte[] positionFrame = null;
        /// <summary>
        /// Latest checksum-valid frame with id 0x21, stored the same way as positionFrame.
        /// </summary>
        private byte[] satelliteFrame = null;

        /// <summary>
        /// Consumes complete frames from buf in place, so bytes of a frame that has not fully
        /// arrived stay for the next call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void SearchOne(List<byte> buf)
        {
            base.SearchOne(buf);
            // With fewer than 10 bytes left, scanning stops and the bytes stay in buf, so a frame
            // shorter than 10 bytes is only taken once more data follows it.
            if (buf.Count < 10)
            {
                return;
            }
            int index = 0;

            while (index < buf.Count)
            {
                if ((buf.Count - index) < 10)
                {
                    return;
                }
                // Bytes other than 0x01 are stepped over by index++ but not removed, so they
                // remain in buf.
                if (buf[index] == 1)
                {
                    // Frame layout: [0]=0x01, [1]=id, [2]=complement of id, [3]=payload length,
                    // then payload from offset 4, then two checksum bytes. A length of 34 gives a
                    // 40-byte frame with the checksum at offsets 38 and 39.
                    int messageId = buf[index + 1];
                    int length = buf[index + 3];
                    // Id and complement must sum to 0xFF, e.g. 0x14 with 0xEB. On a mismatch only
                    // the 0x01 byte is dropped and the same index is rescanned, because the next
                    // byte may start a real frame.
                    if ((buf[index + 1] + buf[index + 2]) != 0xff)
                    {
                        buf.RemoveRange(index, 1);
                        continue;
                    }
                    // The whole frame must be present before its checksum can be read; otherwise
                    // the method waits for more data.
                    if (buf.Count < ((length + index) + 6))
                    {
                        return;
                    }
                    byte[] checksumBytes = new byte[2];
                    checksumBytes[0] = buf[(index + length) + 4];
                    checksumBytes[1] = buf[(index + length) + 5];
                    byte[] checksumData = checksumBytes;
                    // BitConverter uses host byte order, so on little-endian hosts the low byte
                    // comes first.
                    uint expectedSum = BitConverter.ToUInt16(checksumData, 0);
                    uint actualSum = 0;
                    // Sums the bytes from the 0x01 marker through the last payload byte. Example:
                    // 01 14 EB 02 10 20 sums to 0x132, so the checksum bytes must be 32 01.
                    for (int i = index; i < ((index + length) + 4); i++)
                    {
                        actualSum += buf[i];
                    }
                    if (actualSum != expectedSum)
                    {
                        // A bad checksum drops only the 6 bytes from the marker, not the whole
                        // frame, and scanning resumes at the same index.
                        buf.RemoveRange(index, 6);
                        continue;
                    }
                    // Frames with any other id pass the checks and are removed below without being
                    // kept.
                    switch (messageId)
                    {
                        case 0x14:
                            this.positionFrame = new byte[length + 6];
                            buf.CopyTo(index, this.positionFrame, 0, length + 6);
                            break;

                        case 0x21:
                            this.satelliteFrame = new byte[length + 6];
                            buf.CopyTo(index, this.satelliteFrame, 0, length + 6);
                            break;
                    }
                    // The frame has been taken, so its bytes leave the buffer.
                    buf.RemoveRange(index, length + 6);
                    continue;
                }
                index++;
            }
        }

        /// <summary>
        /// Decodes the stored frames into Msg; the base Analyze runs first.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Analyze()
        {
            base.Analyze();
            // Offsets used: hour 4, minute 5, seconds double 6–13, day 14, month 15, year 16–17,
            // latitude 18–25, longitude 26–33, height float 34–37. So 0x26 (38) bytes are needed,
            // meaning a payload length of at least 32.
            if ((this.positionFrame != null) && (this.positionFrame.Length >= 0x26))
            {
                int hour = this.positionFrame[4];
                int minute = this.positionFrame[5];
                double second = ReadDouble(this.positionFrame, 6);
                int day = this.positionFrame[14];
                int month = this.positionFrame[15];
                int year = ReadUInt16(this.positionFrame, 0x10);
                this.Msg.Position.Data.Blh84.B = ReadDouble(this.positionFrame, 0x12);
                this.Msg.Position.Data.Blh84.L = ReadDouble(this.positionFrame, 0x1a);
                this.Msg.Position.Data.Blh84.H = ReadSingle(this.positionFrame, 0x22);
                // The seconds are truncated, so 59.8 becomes 59. A frame sent before the first fix
                // has zero date fields and carries no time; out-of-range fields make the DateTime
                // constructor throw.
                if (year != 0 && month != 0 && day != 0)
                {
                    this.Msg.Time.Data = new DateTime(year, month, day, hour, minute, (int) second);
                    SetTimeGetNew(this.Msg.Time, true);
                }
                // The position is marked new even when the time was skipped for zero date fields.
                SetPositionGetNew(this.Msg.Position, true);
            }
            if (this.satelliteFrame == null)
            {
                return;
            }
            // The count is the low 4 bits of byte 4, so at most 15 records of 5 bytes each,
            // starting at offset 5.
            int satCount = this.satelliteFrame[4] & 15;
            // Cleared first so satellites from an earlier frame don't linger beside the new ones.
            ClearSatellites(this.Msg.Ephemeris.Data);
            for (int index = 0; index < satCount; index++)
            {
                // Record i spans bytes 5i+5 to 5i+9. For a 40-byte frame, record 6 needs 40 bytes
                // and is read, while record 7 needs 45 and ends the loop.
                if (((index * 5) + 10) > this.satelliteFrame.Length)
                {
                    break;
                }
                satellite item = new satellite();
                byte prnByte = this.satelliteFrame[(index * 5) + 5];
                // PRN is the low 5 bits and status the low 2 bits of the same byte; 0x4B gives PRN
                // 11 and status 3.
                item.Prn = prnByte & 31;
                item.Status = (SatelliteTrackStatus) (this.satelliteFrame[(index * 5) + 5] & 3);
                item.Elevation = this.satelliteFrame[(index * 5) + 6];
                item.Azimuth = ReadUInt16(this.satelliteFrame, (index * 5) + 7);
                item.SignalToNoiseL1 = this.satelliteFrame[(index * 5) + 9];
                // Dictionary.Add throws if two records in one frame carry the same PRN.
                this.Msg.Ephemeris.Data.Add(item.Prn, item);
            }
            // Set even when the count is zero, which leaves an empty satellite set marked new.
            SetEphemerisGetNew(this.Msg.Ephemeris, true);
        }

        /// <summary>
        /// Ignores the requested reference type; nothing is sent to the receiver.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void SetRefType(RefType newType)
        {
        }

        /// <summary>
        /// Ignores the elevation cutoff; nothing is sent.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void SetEcutoff(int ecutoff)
        {
        }

        /// <summary>
        /// Reports failure without touching GpsInfo.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool GetBoardInformation(ref GpsInformation GpsInfo)
        {
            return false;
        }

        /// <summary>
        /// Reports failure without reading GpsInfo or firmware.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool GetBordInformationNoCmd(GPSProperty GpsInfo, string firmware)
        {
            return false;
        }

        /// <summary>
        /// Reports success without sending anything and leaves LastErrorString unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool SetBase(BaseProperty baseProperty, ref string LastErrorString)
        {
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Reset()
        {
            base.Reset();
        }

        /// <summary>
        /// Does nothing for this receiver.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ResetRTK()
        {
        }

        /// <summary>
        /// Writes one fixed line through WriteLineTo; logType and intervalSecond are not used.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void LogPos(LogType logType, float intervalSecond)
        {
            WriteLineTo(this, f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(0x5ab6));
        }

        /// <summary>
        /// LogEphemeris, LogPdop, LogBasePos and LogDateTime all ignore their arguments and send
        /// nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void LogEphemeris(LogType logType, float intervalSecond)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void LogPdop(LogType logType, float intervalSecond)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void LogBasePos(LogType logType, float intervalSecond, bool hold)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void LogDateTime(LogType logType, float intervalSecond)
        {
        }

        /// <summary>
        /// Reports a live connection without exchanging any data.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool TestConnect()
        {
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InitializeRuntime()
        {
            g1ehZDuSwymkg2CkjP.DcEsj98ufARAXcNrWl.PLFJmLtRudK3x();
        }

        internal static bool AlwaysTrue()
        {
            return true;
        }

        internal static bool AlwaysFalse()
        {
            return false;
        }

        /// <summary>
        /// These readers cast buffer to byte[] and use BitConverter in host byte order; an offset
        /// too close to the end throws ArgumentException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static double ReadDouble(object buffer, int offset)
        {
            return BitConverter.ToDouble((byte[]) buffer, offset);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static ushort ReadUInt16(object buffer, int offset)
        {
            return BitConverter.ToUInt16((byte[]) buffer, offset);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static float ReadSingle(object buffer, int offset)
        {
            return BitConverter.ToSingle((byte[]) buffer, offset);
        }

        /// <summary>
        /// The GetNew setters cast to the expected RealTimeData type, so an object of another type
        /// throws InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetTimeGetNew(object data, bool value)
        {
            ((RealTimeData<DateTime>) data).GetNew = value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetPositionGetNew(object data, bool value)
        {
            ((RealTimeData<GpsPoint>) data).GetNew = value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ClearSatellites(object satellites)
        {
            ((Dictionary<int, satellite>) satellites).Clear();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetEphemerisGetNew(object data, bool value)
        {
            ((RealTimeData<Dictionary<int, satellite>>) data).GetNew = value;
        }

        /// <summary>
        /// Forwards to RuntimeHelpers.InitializeArray, which fills the array from the field's
        /// static data.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InitializeArray(object array, RuntimeFieldHandle field)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.InitializeArray((Array) array, field);
        }

        /// <summary>
        /// Writes count bytes of buffer from offset through the protocol's Write.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void WriteBytes(object protocol, object buffer, int offset, int count)
        {
            ((Protocol<GpsData>) protocol).Write((byte[]) buffer, offset, count);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SleepFor(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetComm(object protocol)
        {
            return ((Protocol<GpsData>) protocol).Comm;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetDeviceSetting(object communication)
        {
            return ((ICommunication) communication).DeviceSetting;
        }

        /// <summary>
        /// int.Parse throws FormatException on non-numeric text and OverflowException outside the
        /// int range.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int ParseInt(object text)
        {
            return int.Parse((string) text);
        }

        /// <summary>
        /// In C#, a null string operand concatenates as empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ConcatTwo(object first, object second)
        {
            return ((string) first) + ((string) second);
        }

        /// <summary>
        /// Delegates to CmcDataActivator.checkSum on the string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CheckSum(object text)
        {
            return CmcDataActivator.checkSum((string) text);
        }

        /// <summary>
        /// Convert.ToInt16 returns 0 for null text and throws OverflowException outside −32768 to
        /// 32767.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static short ToInt16(object text)
        {
            return Convert.ToInt16((string) text);
        }

        /// <summary>
        /// Delegates to CmcDataActivator.Hex2.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ToHex2(int Num)
        {
            return CmcDataActivator.Hex2(Num);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ConcatThree(object first, object second, object third)
        {
            return ((string) first) + ((string) second) + ((string) third);
        }

        /// <summary>
        /// These wrappers cast to ProtocolGps and make virtual calls, so on a ProtocolCMC the
        /// overrides above run; for example, CallLogPos writes the fixed line.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CallLogClear(object protocol)
        {
            ((ProtocolGps) protocol).LogClear();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CallLogBasePos(object protocol, LogType logType, float intervalSecond, bool hold)
        {
            ((ProtocolGps) protocol).LogBasePos(logType, intervalSecond, hold);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CallLogPdop(object protocol, LogType logType, float intervalSecond)
        {
            ((ProtocolGps) protocol).LogPdop(logType, intervalSecond);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CallLogEphemeris(object protocol, LogType logType, float intervalSecond)
        {
            ((ProtocolGps) protocol).LogEphemeris(logType, intervalSecond);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CallLogPos(object protocol, LogType logType, float intervalSecond)
        {
            ((ProtocolGps) protocol).LogPos(logType, intervalSecond);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CallLogDateTime(object protocol, LogType logType, float intervalSecond)
        {
            ((ProtocolGps) protocol).LogDateTime(logType, intervalSecond);
        }

        /// <summary>
        /// Casts line to string and sends it through ProtocolGps.WriteLine.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void WriteLineTo(object protocol, object line)
        {
            ((ProtocolGps) protocol).WriteLine((string) line);
        }
    }
}
