using System;
using System.Globalization;

namespace QUADATIA.Data
{
    /// <summary>
    /// 度分格式的角度与弧度之间的转换，如NMEA的纬度"ddmm.mmmm"、经度"dddmm.mmmm"。
    /// </summary>
    public class Dms
    {
        public enum StringType
        {
            DDMM,
            ddmminter
        }

        /// <summary>
        /// 角度值，弧度
        /// </summary>
        public double Radian;

        /// <summary>
        /// 解析度分格式的无符号角度为弧度；无法解析或超出纬度/经度范围时返回false，radian为0。
        /// </summary>
        public static bool FromString(string text, StringType stringType, bool isLat, out double radian)
        {
            radian = 0.0;
            double value;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) || value < 0)
                return false;
            double degree = Math.Floor(value / 100.0);
            double minute = value - degree * 100.0;
            if (minute >= 60.0 || degree > (isLat ? 90 : 180))
                return false;
            radian = (degree + minute / 60.0) * Math.PI / 180.0;
            return true;
        }

        /// <summary>
        /// 输出为度分格式（纬度两位度、经度三位度）；showMark时以半球字母代替符号。
        /// </summary>
        public string ToString(StringType stringType, bool showMark, bool isLat)
        {
            double degrees = Math.Abs(Radian) * 180.0 / Math.PI;
            double degree = Math.Floor(degrees);
            string text = (degree * 100.0 + (degrees - degree) * 60.0).ToString(isLat ? "0000.0000000" : "00000.0000000", CultureInfo.InvariantCulture);
            if (showMark)
                return text + "," + (isLat ? (Radian < 0 ? "S" : "N") : (Radian < 0 ? "W" : "E"));
            return (Radian < 0 ? "-" : "") + text;
        }
    }
}
