using System.IO.Ports;

namespace BrabeRo.Param
{
    /// <summary>
    /// 全站仪通讯串口参数：9600，8位数据，无校验，1位停止位，应答。
    /// </summary>
    public class CommunicateParam
    {
        public Parity Parity = Parity.None;
        public int BaudRate = 9600;
        public int DataBits = 8;
        public StopBits StopBits = StopBits.One;
        public bool Ack = true;
    }
}
