/*
 * Generates pseudo-random numbers with a linear congruential step on the shared static seed r, and
 * uses that stream to shift printable ASCII characters in Encrypt and to undo the shifts in
 * Decrypt. Both cipher methods first set r to the password, so the same password replays the same
 * sequence of shifts. Every Next call advances r, so calls made between uses change the values
 * that follow.
 */
namespace QUADATIA.CoordLib
{
    public static class rand
    {
        /// <summary>
        /// 随机数
        /// </summary>
        public static double r = 10;

        /// <summary>
        /// 返回一个double型随机数
        /// </summary>
        public static double Nextdouble()
        {
            int z;
            double d = 65536;
            double a = 2053;
            double c = 13849;
            // Reduces r modulo 65536 before the multiply, so a seed from outside that range starts
            // inside it.
            z = (int)(r / d);
            r -= z * d;
            // With the initial seed 10, r becomes 2053*10+13849 = 34379, already under 65536, so
            // the first result is 34379/65536, about 0.525.
            r = a * r + c;
            z = (int)(r / d);
            r -= z * d;
            double sd = (double)r / d;
            double result = sd;
            return result;
        }

        /// <summary>
        /// 返回一个double型随机数
        /// </summary>
        public static double Nextdouble(double MaxValue)
        {
            int z;
            double d = 65536;
            double a = 2053;
            double c = 13849;
            z = (int)(r / d);
            r -= z * d;
            r = a * r + c;
            z = (int)(r / d);
            r -= z * d;
            double sd = (double)r / d;
            double result = ((double)sd) * MaxValue;
            return result;
        }

        /// <summary>
        /// 返回一个整数型随机数
        /// </summary>
        public static int NextInt(int MaxValue)
        {
            int z;
            double d = 65536;
            double a = 2053;
            double c = 13849;
            z = (int)(r / d);
            r -= z * d;
            r = a * r + c;
            z = (int)(r / d);
            r -= z * d;
            double sd = (double)r / d;
            // The cast truncates, so for a positive MaxValue the result runs from 0 to MaxValue-1.
            int result = (int)(sd * MaxValue);
            return result;
        }

        /// <summary>
        /// 加密
        /// </summary>
        public static string Encrypt(string str, double pwd)
        {
            r = pwd;
            int StartCode;
            int EndCode;
            int MaxValue;
            StartCode = 32;
            EndCode = 126;
            // There are 95 codes from space to tilde, and bytes outside that range pass through
            // unchanged.
            MaxValue = EndCode - StartCode + 1;
            byte[] bytes = StrToByte(str);
            for (int i = 0; i < bytes.Length; i++)
            {
                int n = (int )bytes[i];
                if (bytes[i] >= StartCode && bytes[i] <= EndCode)
                {
                    n -= StartCode;
                    // rnd runs from 0 to 95, and a shift of 95 wraps back to the same character.
                    int rnd = (int)((MaxValue + 1) * Nextdouble());
                    // For example, 'A' (65) gives n=33; with rnd 70, (33+70)%95 = 8, which is
                    // stored as 40.
                    n = (n + rnd) % MaxValue;
                    n += StartCode;
                    bytes[i] = (byte)n;
                }
            }
            string encryptReturn = ByteToStr(bytes);
            return encryptReturn;
        }

        /// <summary>
        /// 解密
        /// </summary>
        public static string Decrypt(string str, double pwd)
        {
            r = pwd;
            int StartCode;
            int EndCode;
            int MaxValue;
            StartCode = 32;
            EndCode = 126;
            MaxValue = EndCode - StartCode + 1;
            byte[] bytes = StrToByte(str);
            for (int i = 0; i < bytes.Length; i++)
            {
                int n = (int)bytes[i];
                if (bytes[i] >= StartCode && bytes[i] <= EndCode)
                {
                    n-= StartCode;
                    int rnd = (int)((MaxValue + 1) * Nextdouble());
                    // The C# remainder keeps the sign, so 8-70 gives -62, and adding 95 restores
                    // 33, which becomes 65 again.
                    n = (n - rnd) % MaxValue;
                    if (n < 0)
                    {
                        n += MaxValue;
                    }
                    n += StartCode;
                    bytes[i] = (byte)n;
                }
            }
            string encryptReturn = ByteToStr(bytes);
            return encryptReturn;
        }

        private static byte[] StrToByte(string a)
        {
            char[] c = a.ToCharArray();
            byte[] b = new byte[c.Length];
            for (int i = 0; i < c.Length; i++)
            {
                // Only the low 8 bits of each char are kept.
                b[i] = (byte)c[i];
            }
            return b;
        }

        private static string ByteToStr(byte[] a)
        {
            string b = "";
            for (int i = 0; i < a.Length; i++)
            {
                b += (char)a[i];
            }
            return b;
        }
    }
}
