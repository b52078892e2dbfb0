namespace QUADATIA.CommunicationLibrary
{
    public partial class ProtocolSiRF : ProtocolGps
    {
        public ProtocolSiRF(ICommunication comm)
            : base(new SiRFData(), comm)
        {
        }

        /// <summary>
        /// 设置二进制消息的输出间隔（消息166，Set Message Rate）：interval为秒，0为关闭。
        /// </summary>
        private void SiRFMixLogB(int msgId, int interval)
        {
            byte[] payload = new byte[8];
            payload[0] = 166;
            payload[1] = 0;
            payload[2] = (byte)msgId;
            payload[3] = (byte)interval;
            SendBinaryMessage(payload);
        }
    }
}
