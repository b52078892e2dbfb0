/*
 * Converts doubles to and from text with the invariant culture, so the decimal separator is '.'
 * whatever the machine's regional settings are.
 */
using System.Security.Cryptography;


namespace QUADATIA.CommunicationLibrary
{
    public static class Trans
    {
        public static string DoubleToString(double d)
        {
            return d.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string DoubleToString(double d, string format)
        {
            return d.ToString(format, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static double ParseDouble(string text)
        {
            try
            {
                return double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                // Any parse failure, such as null, empty or malformed text, returns 0, which looks
                // the same as a real "0" input.
                return 0;
            }
        }

    }
}
