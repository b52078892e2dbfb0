using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using QUADATIA.CommunicationLibrary;

namespace QUADATIA.Tests
{
    /// <summary>
    /// Receiver frames built from the receivers' public formats, and a link that carries them
    /// through a pseudo-terminal into a parser the way the program opens one.
    /// </summary>
    public static class ReceiverFrames
    {
        /// <summary>Opens the parser's link on a pseudo-terminal, sends each frame, and closes.</summary>
        public static T Feed<T>(Func<ICommunication, T> make, params byte[][] frames) where T : ProtocolGps
        {
            using (PseudoTerminal pty = new PseudoTerminal())
            {
                CommLibGlobal.SerialPortType = SerialPortType.OpenNetCF;
                ICommunication comm = CommLibGlobal.CreateSerialPortInstance();
                T protocol = make(comm);
                Receive<ProtocolGps, GpsData> link = new Receive<ProtocolGps, GpsData>(comm, protocol);
                link.IsMessageMode = false;
                int events = 0;
                link.OnData += (m, raw) => events++;
                if (!link.Open(null, null, pty.SlavePath + ",115200", GpsCfg.CommType.Serial))
                    throw new InvalidOperationException("link did not open");
                foreach (byte[] frame in frames)
                {
                    int before = events;
                    pty.Send(frame);
                    PseudoTerminal.WaitFor(() => events > before, 2000);
                    Thread.Sleep(30);
                }
                Thread.Sleep(100);
                link.Close();
                return protocol;
            }
        }

        public static byte[] Nmea(string body)
        {
            int sum = 0;
            foreach (char c in body)
                sum ^= c;
            return Encoding.ASCII.GetBytes("$" + body + "*" + sum.ToString("X2") + "\r\n");
        }

        public static byte[] Concat(params byte[][] parts)
        {
            List<byte> all = new List<byte>();
            foreach (byte[] part in parts)
                all.AddRange(part);
            return all.ToArray();
        }

        /// <summary>Little-endian fields written at offsets of a body.</summary>
        public static byte[] Body(int length, params object[] offsetValue)
        {
            byte[] body = new byte[length];
            for (int i = 0; i < offsetValue.Length; i += 2)
            {
                int at = (int)offsetValue[i];
                object v = offsetValue[i + 1];
                byte[] b = v is double ? BitConverter.GetBytes((double)v)
                    : v is float ? BitConverter.GetBytes((float)v)
                    : v is ushort ? BitConverter.GetBytes((ushort)v)
                    : v is byte ? new[] { (byte)v }
                    : v is string ? Encoding.ASCII.GetBytes((string)v)
                    : BitConverter.GetBytes((int)v);
                Array.Copy(b, 0, body, at, b.Length);
            }
            return body;
        }

        /// <summary>NovAtel OEM binary log: AA 44 12 1C, 28-byte header (id, length, week, ms), body, CRC-32.</summary>
        public static byte[] NovAtel(ushort messageId, ushort week, uint milliseconds, byte[] body)
        {
            byte[] header = Body(28, 0, (byte)0xAA, 1, (byte)0x44, 2, (byte)0x12, 3, (byte)28,
                4, messageId, 8, (ushort)body.Length, 14, week, 16, (int)milliseconds);
            byte[] frame = Concat(header, body);
            uint crc = 0;
            foreach (byte b in frame)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return Concat(frame, BitConverter.GetBytes(crc));
        }

        /// <summary>Septentrio SBF block: "$@", CRC-16 (CCITT) of the rest, id, length, TOW (ms), week, body.</summary>
        public static byte[] Sbf(ushort id, uint tow, ushort week, byte[] body)
        {
            byte[] rest = Concat(BitConverter.GetBytes(id), BitConverter.GetBytes((ushort)(14 + body.Length)),
                BitConverter.GetBytes(tow), BitConverter.GetBytes(week), body);
            ushort crc = 0;
            foreach (byte b in rest)
            {
                crc ^= (ushort)(b << 8);
                for (int k = 0; k < 8; k++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return Concat(new[] { (byte)'$', (byte)'@' }, BitConverter.GetBytes(crc), rest);
        }

        /// <summary>Big-endian bytes of a value (Trimble GSOF and SiRF are big-endian).</summary>
        public static byte[] BE(object v)
        {
            byte[] b = v is double ? BitConverter.GetBytes((double)v)
                : v is float ? BitConverter.GetBytes((float)v)
                : v is ushort ? BitConverter.GetBytes((ushort)v)
                : v is short ? BitConverter.GetBytes((short)v)
                : BitConverter.GetBytes((int)v);
            Array.Reverse(b);
            return b;
        }

        /// <summary>Trimble GSOF report (02 status 40 length, transmission/page/pages, records, checksum, 03).</summary>
        public static byte[] Gsof(params byte[][] records)
        {
            byte[] data = Concat(new byte[] { 1, 0, 0 }, Concat(records));
            byte[] head = { 0x02, 0x00, 0x40, (byte)data.Length };
            int sum = 0;
            for (int i = 1; i < head.Length; i++)
                sum += head[i];
            foreach (byte b in data)
                sum += b;
            return Concat(head, data, new[] { (byte)sum, (byte)0x03 });
        }

        public static byte[] Record(byte type, params byte[][] fields)
        {
            byte[] body = Concat(fields);
            return Concat(new[] { type, (byte)body.Length }, body);
        }

        /// <summary>SiRF binary message: A0 A2, length, payload, 15-bit checksum, B0 B3 (big-endian).</summary>
        public static byte[] Sirf(byte[] payload)
        {
            int sum = 0;
            foreach (byte b in payload)
                sum += b;
            sum &= 0x7FFF;
            return Concat(new byte[] { 0xA0, 0xA2, (byte)(payload.Length >> 8), (byte)payload.Length }, payload,
                new[] { (byte)(sum >> 8), (byte)sum, (byte)0xB0, (byte)0xB3 });
        }

        /// <summary>CMC binary message: 01, id, ~id, length, payload, 16-bit sum of all before it.</summary>
        public static byte[] Cmc(byte id, byte[] payload)
        {
            byte[] head = Concat(new[] { (byte)1, id, (byte)(0xFF - id), (byte)payload.Length }, payload);
            int sum = 0;
            foreach (byte b in head)
                sum += b;
            return Concat(head, BitConverter.GetBytes((ushort)sum));
        }

        /// <summary>The frame with one byte changed, so its check fails.</summary>
        public static byte[] Corrupt(byte[] frame, int at)
        {
            byte[] copy = (byte[])frame.Clone();
            copy[at] ^= 0x5A;
            return copy;
        }

        public static double Deg(double rad)
        {
            return rad * 180 / Math.PI;
        }
    }
}
