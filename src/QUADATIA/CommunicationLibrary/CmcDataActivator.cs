/*
 * Converts between colon-separated degree, minute and second text and radians, and builds hex
 * strings for byte-level messages. deg parses "d:m:s" into radians, and dms formats radians back
 * into that form. strTobyt turns hex text into bytes. checkSum adds up hex byte pairs through
 * Hex2Byte. Hex2 writes a number in hex with its low byte first.
 */
using System;

namespace QUADATIA.CommunicationLibrary
{
    public static class CmcDataActivator
    {
        #region 方法
        /// <summary>
        /// 度分秒转角度
        /// </summary>
        public static double deg(string str)
        {
            // At least three colon-separated parts are needed; degrees go through Convert.ToInt32,
            // so a fractional degree field throws, while minutes and seconds may have fractions;
            // "30:30:0" gives 30.5 degrees, about 0.5323 radians.
            string[] strs = str.Split(':');
            string s1 = strs[0];
            string s2 = strs[1];
            string s3 = strs[2];
            int jiao = Convert.ToInt32(s1);
            double fen = double.Parse(s2);
            double miao = double.Parse(s3);
            double du = (jiao + fen / 60 + (miao / 3600)) * Math.PI / 180;
            return du;
        }
        /// <summary>
        /// 角度转度分秒
        /// </summary>
        public static string dms(double duFen)
        {
            string dms = "";
            double du = duFen * 180 / Math.PI;
            // Floor takes whole degrees, the remainder times 60 gives minutes, and that remainder
            // times 60 gives seconds; exactly 30.5 degrees gives d=30, f=30, m=0.
            int d = (int)Math.Floor(du);
            double fen = (du - d) * 60;
            int f = (int)Math.Floor(fen);
            double m = (fen - f) * 60;
            // The seconds text uses the invariant culture and gets ".0" when it has no fraction,
            // so s[1] always exists.
            string mStr = m.ToString(System.Globalization.CultureInfo.InvariantCulture);
            string[] s = (mStr.Contains(".") ? mStr : mStr + ".0").Split('.');
            dms = d + ":" + f + ":" + s[0] + "." + s[1];
            // Only the whole seconds are padded to two digits, never degrees or minutes, so
            // exactly 30.5 degrees gives "30:30:00.0".
            if (s[0].Length < 2)
            {
                s[0] = "0"+s[0];
                dms = d + ":" + f + ":" + s[0] + "." + s[1];
            }
            return dms; 
        }
        /// <summary>
        /// 将字符串转为byte数组
        /// </summary>
        public static byte[] strTobyt(string command)
        {
            // An odd trailing character is dropped, so "0A1" gives the single byte 0x0A.
            int len = command.Length / 2;
            byte[] ch = new byte[len];
            for (int i = 0; i < len; i++)
            {
                string str = command.Substring(i * 2, 2);
                ch[i] = byte.Parse(str, System.Globalization.NumberStyles.AllowHexSpecifier, null);
            }
            return ch;
        }
        /// <summary> 
        /// CheckSum校验
        /// </summary>
        /// <param name="binStr">待校验的16进制字符串</param>
        public static string checkSum(string binStr)
        {
            int size = 0;
            string by;
            // Each pair adds a value from 0 to 255; an odd length makes the last Substring throw.
            for (int i = 0; i < binStr.Length; i += 2)
            {
                by = binStr.Substring(i, 2);
                size += Hex2Byte(by);
            }
            // Shifting left 24 and then right 24 as unsigned keeps only the sum's low 8 bits.
            int lowBytes = size << 24;
            lowBytes = (int)((uint)lowBytes >> 24);
            // The low byte is removed before shifting, so this is the sum's upper bits; a sum of
            // 0x1A3 gives low "A3" and high "01", output "A301" with each part padded to two digits.
            int tempCheckSum = (size ^ lowBytes) >> 8;
            string CheckSum = lowBytes.ToString("X2") + tempCheckSum.ToString("X2");
            return CheckSum;
        }
        /// <summary>
        /// 16进制字符串转byte
        /// </summary>
        /// <param name="HexStr">16进制字符串;必须为2的倍数</param>
        public static int Hex2Byte(string HexStr)
        {
            string M = "";
            string N = "";
            int b;
            // Only the first two characters are read, so "1A" gives 1*16+10 = 26.
            char cM = HexStr[0];
            M = cM.ToString();
            char cN = HexStr[1];
            N = cN.ToString();
            b = Convert.ToInt32(M, 16) * 16 + Convert.ToInt32(N, 16); //16进制转为10进制
            return b;
        }
        /// <summary>
        /// 十进制转16进制高低位转换
        /// </summary>
        public static string Hex2(int Num)
        {
            string tempStr = Convert.ToString(Num, 16);
            while (tempStr.Length < 2)
            {
                tempStr = "0" + tempStr;
            }
            // Three or four hex digits are reordered low byte first: 0x1A3 becomes "a301" and
            // 0x1234 becomes "3412", while two digits, or more than four, come back unchanged in
            // lowercase.
            if (tempStr.Length==3)
            { 
                return tempStr.Substring(1, 2) + "0" + tempStr.Substring(0, 1);
            }
            else if (tempStr.Length == 4)
            {
                return tempStr.Substring(2, 2) + tempStr.Substring(0, 2);
            }
            else
            { 
                return tempStr;
            }
        }
        #endregion
    }
}
