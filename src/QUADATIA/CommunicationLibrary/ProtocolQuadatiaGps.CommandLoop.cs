/*
 * Sends a command frame over the serial link and waits for a matching reply, resending the command
 * until a valid reply arrives or the overall time runs out. Two frame styles are handled. Quadatia
 * frames carry a four-byte header, a little-endian length at offsets 4 and 5, data and an XOR
 * check byte. Radio frames carry a one-byte length at offset 1 and an XOR over all preceding
 * bytes. Both send methods switch CTS.Mode to Command and, once past WaitRunning, finish in Data
 * mode, copying a matched reply into the caller's ack array. ConstructCommand builds outgoing
 * Quadatia frames with the same length and check-byte helpers used to validate replies.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace QUADATIA.CommunicationLibrary
{
    public partial class ProtocolQuadatiaGps : Protocol<QuadatiaGpsData>
    {
        /// <summary>
        /// Send command to instrument
        /// </summary>
        /// <param name="command">command data</param>
        /// <param name="ack">ack data</param>
        /// <param name="cmdMaxMillisecond">time during which the command is sent again, -1 for no limit</param>
        /// <param name="ackMillisecond">time to wait for the ack after each send, -1 for no limit</param>
        /// <returns></returns>
        public bool SendQuadatiaCommand(byte[] command, byte[] ack, int cmdMaxMillisecond, int ackMillisecond)
        {
            // Without Quadatia command support the call reports success without sending anything,
            // and ack is left untouched.
            if (!SupportQuadatiaCommand)
                return true;

            var oldMode = CTS.Mode;
            CTS.Mode = CommTransStatus.RunMode.Command;
            // If WaitRunning(500) returns false, the previous mode is put back and nothing is
            // sent.
            if (!WaitRunning(500))
            {
                CTS.Mode = oldMode;
                return false;
            }
            Running = true;
            List<byte> buffer = new List<byte>(4096);
            double startTemp = DateTime.Now.TimeOfDayInMilliseconds();
            // Each pass resends the command; the loop ends when Running becomes false or
            // cmdMaxMillisecond has elapsed, with -1 meaning retry without a time limit.
            while (Running && (DateTime.Now.TimeOfDayInMilliseconds() - startTemp < cmdMaxMillisecond || cmdMaxMillisecond == -1))
            {
                // Stale input is dropped before each send so bytes from an earlier attempt cannot
                // be taken as the reply.
                _comm.DiscardInBuffer();
                Write(command, 0, command.Length);
                double ackStartTime = DateTime.Now.TimeOfDayInMilliseconds();
                buffer.Clear();
                // Waits up to ackMillisecond for a reply to this send; when nothing is buffered it
                // checks BytesToRead again at once.
                while (Running && (DateTime.Now.TimeOfDayInMilliseconds() - ackStartTime < ackMillisecond || ackMillisecond == -1))
                {
                    int len = _comm.BytesToRead;
                    if (len <= 0)
                        continue;
                    byte[] arrBakBuf = new byte[len];
                    Read(arrBakBuf, 0, len);
                    buffer.AddRange(arrBakBuf);
                    // Scanning restarts from offset 0 after every read because the buffer keeps
                    // all bytes since this send, including ones already rejected.
                    int pos = 0;
                    while (pos < buffer.Count)
                    {
                        // Six bytes are needed to read the four header bytes and the two length
                        // bytes.
                        if (buffer.Count - pos < 6)
                            break;
                        // A reply must echo the first four bytes of the command; any mismatch
                        // slides the scan one byte forward.
                        if (buffer[pos] != command[0])
                        {
                            pos++;
                            continue;
                        }
                        if (buffer[pos + 1] != command[1])
                        {
                            pos++;
                            continue;
                        }
                        if (buffer[pos + 2] != command[2])
                        {
                            pos++;
                            continue;
                        }
                        if (buffer[pos + 3] != command[3])
                        {
                            pos++;
                            continue;
                        }
                        // Frame length is the little-endian value at offsets 4 and 5 plus 7, so
                        // bytes 0x03 0x00 give 10.
                        ushort requestLen = GetBufferRequestLen(buffer, pos);
                        // A declared length above 666 discards everything received so far and
                        // waits for new bytes.
                        if (requestLen > 666)
                        {
                            buffer.Clear();
                            break;
                        }
                        // A frame that would not fit in ack is skipped rather than truncated.
                        if (requestLen > ack.Length)
                        {
                            pos++;
                            continue;
                        }
                        // The frame is not fully received yet, so leave the scan and read more.
                        if (buffer.Count - pos < requestLen)
                            break;
                        Array.Clear(ack, 0, ack.Length);
                        Array.Copy(buffer.ToArray(), pos, ack, 0, requestLen);
                        // The frame's last byte must equal CheckBcc1 over the copied frame; on a
                        // match ack holds the reply.
                        if (CheckBcc1(ack) == ack[requestLen - 1])
                        {
                            CTS.Mode = CommTransStatus.RunMode.Data;
                            WriteLog("");
                            return true;
                        }
                        // On a bad check byte ack is cleared and the scan moves one byte on; the
                        // mode is already Data though waiting continues.
                        Array.Clear(ack, 0, ack.Length);
                        CTS.Mode = CommTransStatus.RunMode.Data;
                        WriteLog("");
                        pos++;
                    }
                }
            }
            // Reached when Running drops or the overall time runs out.
            CTS.Mode = CommTransStatus.RunMode.Data;
            WriteLog("");
            return false;
        }

        /// <summary>
        /// Same send-and-wait scheme as SendQuadatiaCommand for radio frames, without the support
        /// check or logging.
        /// </summary>
        public bool SendRadioCommand(byte[] command, byte[] ack, int cmdMaxMillisecond, int ackMillisecond)
        {
            var oldMode = CTS.Mode;
            CTS.Mode = CommTransStatus.RunMode.Command;
            if (!WaitRunning(500))
            {
                CTS.Mode = oldMode;
                return false;
            }
            Running = true;
            List<byte> buffer = new List<byte>(4096);
            double startTemp = DateTime.Now.TimeOfDayInMilliseconds();
            while (Running && (DateTime.Now.TimeOfDayInMilliseconds() - startTemp < cmdMaxMillisecond || cmdMaxMillisecond == -1))
            {
                _comm.DiscardInBuffer();
                Write(command, 0, command.Length);
                double expectedArriveTime = DateTime.Now.TimeOfDayInMilliseconds();
                buffer.Clear();
                while (Running && (DateTime.Now.TimeOfDayInMilliseconds() - expectedArriveTime < ackMillisecond || ackMillisecond == -1))
                {
                    int len = _comm.BytesToRead;
                    if (len <= 0)
                        continue;
                    byte[] arrBakBuf = new byte[len];
                    Read(arrBakBuf, 0, len);
                    buffer.AddRange(arrBakBuf);
                    int pos = 0;
                    while (pos < buffer.Count)
                    {
                        if (buffer.Count - pos < 7)
                            break;
                        // A radio reply matches bytes 0 and 2 of the command, and its byte 3 must
                        // be the command's byte 3 plus one; byte 1 is not compared because it
                        // holds the reply length.
                        if (buffer[pos] != command[0])
                        {
                            pos++;
                            continue;
                        }
                        if (buffer[pos + 2] != command[2])
                        {
                            pos++;
                            continue;
                        }
                        if (buffer[pos + 3] != command[3] + 1)
                        {
                            pos++;
                            continue;
                        }
                        // Frame size is len1 + 2, so len1 = 5 means a 7-byte frame whose check
                        // byte sits at index 6.
                        int len1 = buffer[pos + 1];
                        if (len1 + 2 > ack.Length)
                        {
                            pos++;
                            continue;
                        }
                        if (buffer.Count - pos < len1 + 2)
                            break;
                        Array.Clear(ack, 0, ack.Length);
                        Array.Copy(buffer.ToArray(), pos, ack, 0, len1 + 2);
                        // CheckBcc XORs bytes 0 through len1 and must equal the byte after them.
                        if (CheckBcc(ack) == ack[len1 + 1])
                        {
                            CTS.Mode = CommTransStatus.RunMode.Data;
                            return true;
                        }
                        Array.Clear(ack, 0, ack.Length);
                        CTS.Mode = CommTransStatus.RunMode.Data;
                        pos++;
                    }
                }
            }
            CTS.Mode = CommTransStatus.RunMode.Data;
            return false;
        }
        static ushort GetRequestLen(byte[] a, int b)
        {
            // Adds 7 for header, length bytes and check byte, giving the frame length up to and
            // including the check byte.
            ushort retLen = (ushort)((a[b + 4] + (a[b + 5] * 0x100)) + 7);
            return retLen;
        }
        /// <summary>
        /// List form of GetRequestLen so replies can be measured inside the receive buffer.
        /// </summary>
        static ushort GetBufferRequestLen(List<byte> buf, int a)
        {
            ushort retLen = (ushort)((buf[a + 4] + (buf[a + 5] * 0x100)) + 7);
            return retLen;
        }
        static byte CheckBcc1(byte[] arr)
        {
            byte bcc = 0;
            // XOR covers index 2 up to the check byte: for a 10-byte frame len is 9 and bytes 2 to
            // 8 are combined; if the declared length is too large for arr, 0 is returned.
            ushort len = (ushort)(GetRequestLen(arr, 0) - 1);
            if (len - 1 > arr.Length)
                return bcc;
            for (int i = 2; i < len; i++)
            {
                bcc ^= arr[i];
            }
            return bcc;
        }
        /// <summary>
        /// XOR of bytes 0 through arr[1]; returns 0 when arr[1] is 0 or len + 2 exceeds arr.Length.
        /// </summary>
        static byte CheckBcc(byte[] arr)
        {
            int len = arr[1];
            if (len < 1)
                return 0;
            if (len + 2 <= arr.Length)
            {
                byte bcc = 0;
                for (int i = 0; i < len + 1; i++)
                {
                    bcc = (byte)(bcc ^ arr[i]);
                }
                return bcc;
            }
            return 0;
        }
        /// <summary>
        /// Writes CheckBcc1 at the declared frame end and returns the frame length, or 0 when that
        /// position fails the range test.
        /// </summary>
        static ushort SetBcc(byte[] a)
        {
            ushort num = GetRequestLen(a, 0);
            if ((num - 1 <= a.Length) && ((num - 1) >= 0))
            {
                a[num - 1] = CheckBcc1(a);
                return num;
            }
            return 0;
        }
        /// <summary>
        /// Compares the byte at the declared frame end with CheckBcc1, returning false when index -
        /// 1 exceeds a.Length.
        /// </summary>
        static bool IsBccValid(byte[] a)
        {
            ushort index = GetRequestLen(a, 0);
            if (index - 1 < 0)
                return false;
            if (index - 1 > a.Length)
                return false;
            if (a[index - 1] == CheckBcc1(a))
                return true;
            return false;
        }
        /// <summary>
        /// Lays out header, two length bytes, data, check byte, CR and LF in data.Length + 9 bytes,
        /// which lines up with GetRequestLen when strHead is four ASCII characters; with 3 data
        /// bytes, length sits at 4-5, data at 6-8, check byte at 9, CR at 10, LF at 11.
        /// </summary>
        public static byte[] ConstructCommand(string strHead, byte[] data)
        {
            byte[] command = new byte[data.Length + 9];
            var head = Encoding.ASCII.GetBytes(strHead);
            Array.Copy(head, command, head.Length);
            if (data.Length > 0)
            {
                // Length goes low byte first, as GetRequestLen reads it.
                command[head.Length] = (byte)(data.Length - 0x100);
                command[head.Length + 1] = (byte)(data.Length / 0x100);
                Array.Copy(data, 0, command, head.Length + 2, data.Length);
            }
            else
            {
                command[head.Length + 0] = 0;
                command[head.Length + 1] = 0;
            }
            // Must run after length and data are written, since CheckBcc1 reads the length to find
            // its range.
            SetBcc(command);
            command[data.Length + 7] = 13;
            command[data.Length + 8] = 10;
            return command;
        }

        public override void Analyze()
        {

        }

        public override void SearchOne(List<byte> buf)
        {

        }

        public override void Initialize()
        {

        }
    }
}
