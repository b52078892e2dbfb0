namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// Magellan主板：输出标准NMEA语句，由ProtocolGps解析，不发送指令。
    /// </summary>
    public class ProtocolMagellan : ProtocolGps
    {
        public ProtocolMagellan(ICommunication comm)
            : base(comm)
        {
        }
    }

    /// <summary>
    /// K5主板：输出标准NMEA语句，由ProtocolGps解析，不发送指令。
    /// </summary>
    public class ProtocolK5 : ProtocolGps
    {
        public ProtocolK5(ICommunication comm)
            : base(comm)
        {
        }
    }

    /// <summary>
    /// SiRF IT600主板：输出标准NMEA语句，由ProtocolGps解析到IT600的数据类，不发送指令。
    /// </summary>
    public class ProtocolSiRF_IT600 : ProtocolGps
    {
        public ProtocolSiRF_IT600(ICommunication comm)
            : base(new ProtocolSIRF_IT600Data(), comm)
        {
        }
    }
}
