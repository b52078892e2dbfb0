/*
 * Enumerates the kinds of input a field can take, stored as a byte, from plain text to
 * registration codes.
 */
namespace QUADATIA.CoordSetCE
{
    /// <summary>
    /// 输入类型。
    /// </summary>
    public enum InputType : byte
    {
        Text = 0,
        Angle = 1,
        Latitude = 2,
        Longitude = 3,
        Numeric = 4,
        Int = 5,
        /// <summary>
        /// 注册码，由RegeditCodeInput处理。
        /// </summary>
        RegistCode = 6,
    }
}
