namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// CSI信标接收机$PCSI通道状态。
    /// </summary>
    public class PCSIData
    {
        /// <summary>通道：0为A，1为B</summary>
        public int Channel;
        /// <summary>频率（kHz）</summary>
        public float Frequency;
        /// <summary>跟踪方式：0 MSK，1 RTCM，255 其他</summary>
        public int TrackMode;
        public int MSKRate;
        public string RTCMRate;
        public float SignalStrength;
        public float SignalNoiseRatio;
        public float MessageThroughput;
        public float Quality;
        public string StationID;
    }

    /// <summary>
    /// CSI接收机的差分来源。
    /// </summary>
    public enum Csi_Refrance_Mode
    {
        Radio,
        Gprs,
        Beacon,
        Rtk,
        Sbase
    }
}
