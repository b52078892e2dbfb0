/*
 * Declares the supported communication types and returns their display names from resource
 * strings, in an array whose index equals each enum member's numeric value.
 */
namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 通讯框架
    /// </summary>
    public class CommFrame
    {

        /// <summary>
        /// 通讯类型
        /// </summary>
        public enum CommType
        {
            /// <summary>
            /// 串口通讯
            /// </summary>
            Serial = 0,
            /// <summary>
            /// 蓝牙通讯
            /// </summary>
            BlueTooth_CF=1,
            BlueTooth_IC=2,
            BlueTooth_Q5=3,
        }

        public CommFrame()
        {
            
        }

        public static string[] SupportTypeName
        {
            get
            {
                // Builds a new array on every read, so callers may change it freely; adding a
                // CommType member means growing this array and keeping each slot at the matching
                // enum value.
                string[] val = new string[4];
                val[0] = Properties.Resources.CommType_SerialPort;
                val[1] = Properties.Resources.CommType_BluetoothCF;
                val[2] = Properties.Resources.CommType_BluetoothIC;
                val[3] = Properties.Resources.CommType_BluetoothQ5;
                return val;
            }
        }
    }
}
