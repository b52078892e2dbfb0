/*
 * Reads and writes a device's expiry date and registration code, reads its product number, and
 * switches a few device modes by exchanging command frames. Each method builds a frame with
 * ConstructCommand from a command string and a payload, sends it with SendQuadatiaCommand, and
 * reads the reply from the shared receiveBuffer, so two calls must not run at the same time. snLen
 * chooses between two layouts: when it is 8, date fields are masked by XOR with 170 and guarded by
 * an XOR byte and a 16-bit sum; otherwise they are plain. Results go into Setting. SetEndDay's
 * other-layout path reads Setting.RegistCode, so GetEndDay must fill it first.
 */
namespace QUADATIA.CommunicationLibrary
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Text;

    public partial class ProtocolQuadatiaGps : Protocol<QuadatiaGpsData>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetEndDay()
        {
            int year;
            int month;
            int day;
            if (this.snLen != 8)
            {
                byte[] buffer = ConstructCommand(f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(3800), new byte[0]);
                if (!this.SendQuadatiaCommand(buffer, this.receiveBuffer, 4000, 2000))
                {
                    return false;
                }
                // Unmasks reply bytes 7 to 25 in place; every later read in this branch sees the
                // plain values.
                for (int i = 7; i < 0x1a; i++)
                {
                    this.receiveBuffer[i] = (byte) (this.receiveBuffer[i] ^ 170);
                }
                char[] chars = new char[7];
                chars[0] = (char) this.receiveBuffer[7];
                // After unmasking, 170 here means the raw byte was zero, and it is shown as the
                // character '0'.
                if (chars[0] == 170)
                {
                    chars[0] = '0';
                }
                chars[1] = (char) this.receiveBuffer[8];
                chars[2] = (char) this.receiveBuffer[9];
                chars[3] = (char) this.receiveBuffer[10];
                chars[4] = (char) this.receiveBuffer[11];
                chars[5] = (char) this.receiveBuffer[12];
                chars[6] = (char) this.receiveBuffer[13];
                this.Setting.RegistCode = new string(chars);
                // The XOR and the sum cover bytes 7 to 17: seven code bytes, two year bytes, month
                // and day. RegistCode is already stored before these checks, so it stays updated
                // even when they fail.
                byte check = 0;
                uint sum = 0;
                for (int i = 7; i < 0x12; i++)
                {
                    check = (byte) (check ^ this.receiveBuffer[i]);
                    sum += this.receiveBuffer[i];
                }
                // The expected sum is big-endian in bytes 19 and 20; for example 0x01 and 0x2C
                // give 300.
                uint expected = (this.receiveBuffer[0x13] * 0x100u) + this.receiveBuffer[20];
                if (check != this.receiveBuffer[0x12])
                {
                    return false;
                }
                if (sum != expected)
                {
                    return false;
                }
                // The year is big-endian, so 0x07 and 0xE8 give 2024.
                year = (this.receiveBuffer[14] * 0x100) + this.receiveBuffer[15];
                month = this.receiveBuffer[0x10];
                day = this.receiveBuffer[0x11];
            }
            else
            {
                byte[] buffer = ConstructCommand(f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(3650), new byte[0]);
                if (!this.SendQuadatiaCommand(buffer, this.receiveBuffer, 4000, 2000))
                {
                    return false;
                }
                // The code starts at byte 6 and is snLen bytes long. The four bytes after it are
                // year high, year low, month and day.
                int start = 6;
                this.Setting.RegistCode = string.Empty;
                for (int i = start; i < start + this.snLen; i++)
                {
                    this.Setting.RegistCode = this.Setting.RegistCode + (char) this.receiveBuffer[i];
                }
                // The year is built in base 100, so 20 and 24 give 2024.
                year = (this.receiveBuffer[start + this.snLen] * 100) + this.receiveBuffer[start + this.snLen + 1];
                month = this.receiveBuffer[start + this.snLen + 2];
                day = this.receiveBuffer[start + this.snLen + 3];
            }
            // Out-of-range parts fall back to 1970, 1 and 1 (0xbb7 is 2999). A day such as 31 in a
            // 30-day month still passes these checks and is handled by the catch below.
            if ((year < 1970) || (year > 0xbb7))
            {
                year = 1970;
            }
            if ((month < 1) || (month > 12))
            {
                month = 1;
            }
            if ((day < 1) || (day > 0x1f))
            {
                day = 1;
            }
            try
            {
                // Sets the expiry to 23:59:59 on the decoded day.
                this.Setting.EndDay = new DateTime(year, month, day, 0x17, 0x3b, 0x3b);
            }
            catch
            {
                // An impossible date falls back to DateTime's default value, and the method still
                // returns true.
                this.Setting.EndDay = new DateTime();
            }
            CommLibGlobal.EndDay_Old = this.Setting.EndDay;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetVersion()
        {
            byte[] buffer = ConstructCommand(f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(3590), new byte[0]);
            if (!this.SendQuadatiaCommand(buffer, this.receiveBuffer, 0xfa0, 0x7d0))
            {
                return false;
            }
            // Byte 7 holds the product number in tenths, so 51 gives 5.1. A zero byte fails the
            // call, but ProductId has already been overwritten with 0.
            this.Setting.ProductId = this.receiveBuffer[7] / 10.0;
            if (this.Setting.ProductId == 0.0)
            {
                return false;
            }
            // Only 5.0 sets ProductId_L; any other value leaves ProductId_L as it was.
            if (this.Setting.ProductId == 5.0)
            {
                this.Setting.ProductId_L = 1.0;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TestCSQ()
        {
            // Sends payload 3 and ignores both the send result and the reply.
            byte[] bytes = new byte[] { 3 };
            byte[] buffer = ConstructCommand(f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(3674), bytes);
            this.SendQuadatiaCommand(buffer, this.receiveBuffer, 0x7d0, 0x7d0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogRTCMTrans()
        {
            byte[] bytes = new byte[] { 1 };
            byte[] buffer3 = ConstructCommand(f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(0xefc), bytes);
            this.SendQuadatiaCommand(buffer3, this.receiveBuffer, 0x7d0, 0x3e8);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogRTCMTransOff()
        {
            // Uses the same command as LogRTCMTrans, but new byte[1] sends a single zero byte
            // instead of 1.
            byte[] buffer = ConstructCommand(f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(0xefc), new byte[1]);
            this.SendQuadatiaCommand(buffer, this.receiveBuffer, 0x7d0, 0x3e8);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetAutoRequestMode(bool isAuto)
        {
            byte[] bArray2 = new byte[1];
            bArray2[0] = isAuto ? ((byte) 1) : ((byte) 0);
            byte[] buffer = ConstructCommand(f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(0xf08), bArray2);
            if (!this.SendQuadatiaCommand(buffer, this.receiveBuffer, 0x3e8, 500))
            {
                return false;
            }
            // Success needs both a completed exchange and a zero in reply byte 6.
            return this.receiveBuffer[6] == 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetEndDay(string registCode, ref int errorCode)
        {
            // The error codes are -2 for a wrong length, -3 for a code mismatch, -4 for a bad
            // format, failed check or rejected reply, and -5 for a stored code that is not 7
            // characters. errorCode stays -1 on success and when the send itself fails.
            errorCode = -1;
            // The removal happens before the length checks, so they apply to the stripped string.
            registCode = registCode.Replace(f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(0x48e), "");
            byte[] buf = null;
            if (this.snLen == 8)
            {
                // In the 8 layout, the 24 characters are sent unchanged as ASCII bytes.
                if (registCode.Length != 0x18)
                {
                    errorCode = -2;
                    return false;
                }
                try
                {
                    buf = Encoding.ASCII.GetBytes(registCode);
                }
                catch
                {
                    errorCode = -4;
                    return false;
                }
            }
            else
            {
                // The other layout expects seven 3-digit decimal groups. Convert.ToByte throws on
                // non-digits or values above 255, and the catch turns that into -4.
                if (registCode.Length != 0x15)
                {
                    errorCode = -2;
                    return false;
                }
                try
                {
                    byte[] ab = new byte[7];
                    for (int i = 0; i < 7; i++)
                    {
                        ab[i] = Convert.ToByte(registCode.Substring(i * 3, 3));
                    }
                    byte[] arr0 = new byte[7];
                    for (int i = 0; i < 7; i++)
                    {
                        // Each of the seven stored RegistCode characters must be a single digit.
                        arr0[i] = Convert.ToByte(this.Setting.RegistCode.Substring(i, 1));
                    }
                    // The first group must equal a weighted sum of the stored digits at positions
                    // 0, 2, 4 and 6. For digits 1234567 that is 1+9+25+49=84, and the second group
                    // must then be 4+16+36=56.
                    if (ab[0] != (((arr0[0] + (3 * arr0[2])) + (5 * arr0[4])) + (7 * arr0[6])))
                    {
                        errorCode = -3;
                        return false;
                    }
                    if (ab[1] != (((2 * arr0[1]) + (4 * arr0[3])) + (6 * arr0[5])))
                    {
                        errorCode = -3;
                        return false;
                    }
                    // Group 6 must equal the XOR of groups 0 to 5, XORed again with 10.
                    uint check = 0;
                    for (int i = 0; i < 6; i++)
                    {
                        check ^= ab[i];
                    }
                    check ^= 10u;
                    if (ab[6] != check)
                    {
                        errorCode = -4;
                        return false;
                    }
                    // Year, month and day come from XORing groups 2 to 5 with group 0 or 1 and
                    // dividing. They are then clamped as in GetEndDay.
                    int year = (ab[2] ^ ab[0]) / 0x12 * 0x100 + ab[3] ^ ab[1];
                    int month = (ab[4] ^ ab[0]) / 0x13;
                    int day = (ab[5] ^ ab[1]) / 8;
                    if ((year < 1970) || (year > 0xbb7))
                    {
                        year = 1970;
                    }
                    if ((month < 1) || (month > 12))
                    {
                        month = 1;
                    }
                    if ((day < 1) || (day > 0x1f))
                    {
                        day = 1;
                    }
                    // EndDay is stored before anything is sent, so it stays set even if the device
                    // later rejects the frame.
                    this.Setting.EndDay = new DateTime(year, month, day, 0x17, 0x3b, 0x3b);
                    buf = new byte[20];
                    // Byte 0 is 0 for product 5.1, product 6.0 or a new model, and 0x52 otherwise.
                    // It is never masked.
                    if ((this.Setting.ProductId == 5.1) || (this.Setting.ProductId == 6.0) || this.Setting.IsNewModel)
                    {
                        buf[0] = 0;
                    }
                    else
                    {
                        buf[0] = 0x52;
                    }
                    if (this.Setting.RegistCode.Length != 7)
                    {
                        errorCode = -5;
                        return false;
                    }
                    // The frame uses the same layout as the GetEndDay reply: code in bytes 1 to 7,
                    // big-endian year in 8 and 9, month, day, XOR byte 12, and sum in 13 and 14.
                    byte[] registBytes = Encoding.ASCII.GetBytes(this.Setting.RegistCode);
                    Array.Copy(registBytes, 0, buf, 1, registBytes.Length);
                    buf[8] = (byte) (year / 0x100);
                    buf[9] = (byte) (year % 0x100);
                    buf[10] = (byte) month;
                    buf[11] = (byte) day;
                    buf[12] = 0;
                    uint counter = 0;
                    for (int i = 1; i <= 11; i++)
                    {
                        buf[12] = (byte) (buf[12] ^ buf[i]);
                        counter += buf[i];
                    }
                    buf[13] = (byte) (counter >> 8);
                    buf[14] = (byte) (counter & 0xff);
                    // The filler bytes 15 to 19 become zero after the masking that follows.
                    for (int i = 15; i <= 0x13; i++)
                    {
                        buf[i] = 170;
                    }
                    for (int i = 1; i <= 0x13; i++)
                    {
                        buf[i] = (byte) (buf[i] ^ 170);
                    }
                }
                catch
                {
                    errorCode = -4;
                    return false;
                }
            }
            byte[] command = ConstructCommand(f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(3812), buf);
            bool flag = this.SendQuadatiaCommand(command, this.receiveBuffer, 0xfa0, 0x7d0);
            // Only the 8 layout inspects the reply; the other layout returns the send result
            // alone.
            if ((this.snLen != 8) || !flag)
            {
                return flag;
            }
            // Bytes 4 to 7 are read as a little-endian int. Zero fails, and so does a positive
            // value with a nonzero byte 6.
            int status = BitConverter.ToInt32(this.receiveBuffer, 4);
            if (status == 0)
            {
                errorCode = -4;
                return false;
            }
            if ((status > 0) && (this.receiveBuffer[6] > 0))
            {
                errorCode = -4;
                return false;
            }
            return true;
        }
    }
}
