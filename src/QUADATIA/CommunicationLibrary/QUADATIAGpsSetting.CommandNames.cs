using System;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 接收机指令（ProtocolQuadatiaGps）使用的名称：多数是本类已有成员的别名，其余为指令读写的字段。
    /// </summary>
    public partial class QuadatiaGpsSetting
    {
        /// <summary>
        /// 小区围栏名称等中文文本的编码。
        /// </summary>
        public const string ENCODENAME = "GB2312";

        #region 已有成员的别名

        public string ID
        {
            get { return Id; }
            set { Id = value; }
        }

        public WorkMode Mode
        {
            get { return WorkMode; }
            set { WorkMode = value; }
        }

        public DataLinKMode DataLink
        {
            get { return DateLink; }
            set { DateLink = value; }
        }

        public DataLinKMode DataLinkMode
        {
            get { return DateLink; }
            set { DateLink = value; }
        }

        public int Channel
        {
            get { return RadioChannel; }
            set { RadioChannel = value; }
        }

        public V30Module MU
        {
            get { return V30CurrentModule; }
        }

        public V30Module V30Module
        {
            get { return V30CurrentModule; }
        }

        public SkyBaute Sky
        {
            get { return SkyBauteRate; }
            set { SkyBauteRate = value; }
        }

        public SkyBaute SkyBaud
        {
            get { return SkyBauteRate; }
            set { SkyBauteRate = value; }
        }

        public SkyBaute SkyBaute
        {
            get { return SkyBauteRate; }
            set { SkyBauteRate = value; }
        }

        public IRTKServiceInfo RTKServiceInfo
        {
            get { return ServiceInfo; }
        }

        public GPSBordType BordType
        {
            get { return GpsBordType; }
            set { GpsBordType = value; }
        }

        public GPSBordType BoardType
        {
            get { return GpsBordType; }
            set { GpsBordType = value; }
        }

        /// <summary>
        /// 硬件版本号（产品号），如5.1为V8、6为V30、8以上为IRTK平台。
        /// </summary>
        public double VersionType
        {
            get { return HardwareVersion; }
            set { HardwareVersion = value; }
        }

        public double HandleTime
        {
            get { return HardwareVersion; }
            set { HardwareVersion = value; }
        }

        public double ProductId
        {
            get { return HardwareVersion; }
            set { HardwareVersion = value; }
        }

        public double GetVersion()
        {
            return HardwareVersion;
        }

        /// <summary>
        /// 注册截止日，即RegistedDate。
        /// </summary>
        public DateTime EndDay
        {
            get { return RegistedDate; }
            set { RegistedDate = value; }
        }

        public ProductVerByLang LanguageVersion
        {
            get { return ProductLangVer; }
            set { ProductLangVer = value; }
        }

        public SupportCommand Support
        {
            get { return SupportCmd; }
        }

        public SupportCommand CommandSet
        {
            get { return SupportCmd; }
        }

        /// <summary>
        /// 已读到接收机支持的指令集。
        /// </summary>
        public bool HasSupport
        {
            get { return SupportCmd.data0 != 0 || SupportCmd.data1 != 0 || SupportCmd.data2 != 0; }
        }

        public UpdateMsg CurrentWorkPrameter
        {
            get { return UpdateMessage; }
        }

        public GPSProperty GPSParameter
        {
            get { return GpsProperty; }
        }

        public bool RTKServiceSupported
        {
            get { return isIRTKPlatform(); }
        }

        public bool IsIRTKReceiver
        {
            get { return isIRTK(); }
        }

        public BRCReturnStatus data
        {
            get { return NoiseFilterStatus; }
            set { NoiseFilterStatus = value; }
        }

        public int data4
        {
            get { return NoiseFilterLevel; }
            set { NoiseFilterLevel = value; }
        }

        #endregion

        #region 指令读写的字段

        public bool IsH32 { get; set; }
        public string RegistCode { get; set; } = string.Empty;
        public double ProductId_L { get; set; }
        public bool IsNewModel { get; set; }
        public string SerialNumber { get; set; } = string.Empty;
        public int GPSInterval { get; set; }
        public int UploadInterval { get; set; }
        public int RecordInterval { get; set; }
        public double Interval { get; set; }
        public double Rate { get; set; }
        public double Angle { get; set; }
        public double Dop { get; set; }
        public int DiffFormat { get; set; }
        public int GPSAntenna { get; set; }
        public int Frequency { get; set; }
        public int SH { get; set; }
        public int FH { get; set; }
        public int Power { get; set; }
        public BRCReturnStatus NoiseFilterStatus { get; set; }
        public int NoiseFilterLevel { get; set; }
        public double NoiseFilterValue { get; set; }
        public int BartAntHeat { get; set; }
        public bool PermitCorrect { get; set; }
        public bool AlarmType { get; set; }
        public int AlarmBelow { get; set; }
        public bool UseAutoPowerOff { get; set; }
        public bool IsCellMessage4G { get; set; }
        public string CellFenceName { get; set; } = string.Empty;
        public char CellMessageFrequency { get; set; }
        public byte EnableBluetooth { get; set; }
        public bool EnableIRTK { get; set; }
        public bool IsEnglish { get; set; }
        public bool IsLowVersion { get; set; }

        /// <summary>
        /// 单频板卡：主板为CMC（L1单频主板）。
        /// </summary>
        public bool GNSSCardIsSinleFrequency()
        {
            return GpsBordType == GPSBordType.CMC;
        }

        #endregion
    }
}
