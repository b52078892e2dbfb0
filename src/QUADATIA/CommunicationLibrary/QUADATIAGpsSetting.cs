/*
 * Holds the state of a connected GPS receiver board: identity, hardware and firmware versions,
 * power readings, radio and data-link settings, and server defaults. The hardware version number
 * also selects the model. The is-model methods compare it against fixed values, and the feature
 * checks pair a model match with a minimum firmware version. The constructor fills each
 * object-valued property with a fresh instance. Reset returns the readings and version fields to
 * their start values, so every model and feature check reports false until new versions are
 * stored.
 */
using System;
using System.Collections.Generic;

namespace QUADATIA.CommunicationLibrary
{
    public partial class QuadatiaGpsSetting
    {
        public GPSBordType GpsBordType
        {
            get { return _gT; }
            set { _gT = value; }
        }
        public bool IsUsingSC
        {
            get;
            set;
        }
        public DateTime RegistedDate
        {
            get;
            set;
        }
        public DataLinKMode DateLink
        {
            get;
            set;
        }
        public int Speaker
        {
            get;
            set;
        }
        public int RadioChannel
        {
            get;
            set;
        }
        public double VoltageValue
        {
            // Reads and writes are not symmetric: the setter stores the raw value and the getter
            // divides it by ten, so setting 125 reads back as 12.5.
            get { return _v/10; }
            set { _v = value; }
        }
        public double VoltagePresent
        {
            get { return _v2; }
            set { _v2 = value; }
        }
        
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public double HardwareVersion
        {
            get { return _hwVer; }
            set { _hwVer = value; }
        }
        public ProductVerByLang ProductLangVer
        {
            get { return _langVer; }
            set { _langVer = value; }
        }
        public double FirmwareVersion
        {
            get { return _fmVer; }
            set { _fmVer = value; }
        }
        public WorkMode WorkMode
        {
            get { return _gWKM; }
            set { _gWKM = value; }
        }
        public double RadioSignalToNoise
        {
            get { return _grSSN; }
            set { _grSSN = value; }
        }
        
        public SkyBaute SkyBauteRate
        {
            get { return _rHL; }
            set { _rHL = value; }
        }

        public List<double> RadioFrq
        {
            get;
            set;
        }
        public int BestRadioChannel
        {
            get;
            set;
        }
        public double BestChannelSN
        {
            get;
            set;
        }
        public BRCReturnStatus BrcStatus
        {
            get;
            set;
        }

        public SupportCommand SupportCmd
        {
            get;
            set;
        }


        public V30Module V30CurrentModule
        {
            get;
            set;
        }

        public IRTKServiceInfo ServiceInfo
        {
            get;
            set;
        }

        public IRTKVoiceType VoiceType
        {
            get;
            set;
        }
        public byte Volume
        {
            get { return _volume; }
            // Values above 10 are stored as 10, so the setter keeps the volume within 0 to 10; for
            // example, setting 200 stores 10.
            set {
                if (value < 0)
                    _volume = 10;
                else if (value > 10)
                    _volume = 10;
                else
                    _volume = value;
            }
        }

        public bool IsStoreRenix
        {
            get;
            set;
        }

        public bool IsShowUpdateMsg
        {
            get;
            set;
        }
        public bool IsRemoteConnection
        {
            get;
            set;
        }
        public bool IsDynStatic
        {
            get;
            set;
        }
        public GPSProperty GpsProperty
        {
            get;
            set;
        }
        public bool IsHaveMsg
        {
            get;
            set;
        }

        public UpdateMsg UpdateMessage
        {
            get;
            set;
        }

        public string ServerIP 
        { 
            get; 
            set; 
        } 

        public int ServerPort 
        { 
            get; 
            set; 
        }

        public string GpsFirmWare
        {
            get;
            set;
        }

        private GPSBordType _gT = GPSBordType.NovAtel;     // 主板版本號(對應硬件版本號)

        private string _id=string.Empty;   // 主板ID號

        /// <summary>
        /// The start value of -1 is below every value the is-model methods test, isIRTKPlatform's
        /// lower bound of 8 included, so a setting without a hardware version matches no model.
        /// </summary>
        private double _hwVer = -1;     // 硬件版本號
        private ProductVerByLang _langVer = ProductVerByLang.Chinese;
        private double _fmVer = -1; // 固件版本號

        private double _v;              // 電源電流

        private byte _volume = 255; // 音量

        private double _v2 = 0.0;   // 當前電源電壓

        private WorkMode _gWKM; // 當前工作模式
        private double _grSSN = 0.0;                 // 電台S/N

        private SkyBaute _rHL = SkyBaute.HIGH;

        private WirelessSetting _wirelessSetting = new WirelessSetting();

        /// <summary>
        /// Gives SupportCmd and V30CurrentModule live objects, so Reset can write into them
        /// directly; RegistedDate starts at DateTime.MinValue.
        /// </summary>
        public QuadatiaGpsSetting()
        {
            RadioFrq = new List<double>();
            BestRadioChannel = -1;
            BestChannelSN = -1;
            BrcStatus = BRCReturnStatus.NO_MODUEL;
            RegistedDate = new DateTime();
            SupportCmd = new SupportCommand();
            V30CurrentModule = new V30Module();
            ServiceInfo = new IRTKServiceInfo();
            VoiceType = IRTKVoiceType.Chinese;
            IsShowUpdateMsg = true;
            GpsProperty = new GPSProperty();
            UpdateMessage = new UpdateMsg();
            ServerIP = "203.0.113.10";
            ServerPort = 3800;
            GpsFirmWare = string.Empty;
        }
        
        public bool isV8()
        {
            // Uses exact floating-point equality, so the stored version must be exactly the double
            // 5.1; the is-model methods test distinct values, so at most one of them is true.
            return _hwVer == 5.1;
        }
        public bool isV30()
        {
            return _hwVer == 6;
        }

        public bool isIRTKPlatform()
        {
            // Covers every version from 8 upward, including the 8, 8.1, 8.2 and 9 tested by
            // isIRTK, isA10, isV60 and isIRTK2.
            return _hwVer >= 8;
        }
        public bool isIRTK2()
        {
            return _hwVer == 9;
        }
        public bool isIRTK()
        {
            return _hwVer == 8;
        }

        public bool isA10()
        {
            return _hwVer == 8.1;
        }
        public bool isV60()
        {
            return _hwVer == 8.2;
        }
        public bool IsSupportPPK()
        {
            // Only one branch can match because the model values differ. For example, hardware 8
            // with firmware 3.2 takes the isIRTK branch and returns false because 3.2 < 3.3. V8
            // boards have no branch here and fall through to false.
            if (isV30()) return FirmwareVersion >= 5;
            else if (isIRTK()) return FirmwareVersion >= 3.3;
            else if (isIRTK2()) return FirmwareVersion >= 3.2;
            else if (isA10()||isV60())  return FirmwareVersion >= 3.3;
            return false;
        }
        public bool isSupportHpcNetwork()
        {
            // Unlike IsSupportPPK, V8 boards qualify here from firmware 5.1, and IRTK2 needs 3.3
            // rather than 3.2.
            if (isV30()) return FirmwareVersion >= 5.1;
            else if (isV8()) return FirmwareVersion >= 5.1;
            else if (isIRTK2()) return FirmwareVersion >= 3.3;
            else if (isIRTK()) return FirmwareVersion >= 3.3;
            else if (isA10() || isV60()) return FirmwareVersion >= 3.4;
            return false;
        }
        public bool isHpcNetworkOffIB()
        {
            // Only the models at hardware version 8 and above are tested, so V30 and V8 boards
            // return false even when isSupportHpcNetwork is true for them.
            if (isIRTK2()) return FirmwareVersion >= 3.4;
            else if (isIRTK()) return FirmwareVersion >= 3.3;
            else if (isA10() || isV60()) return FirmwareVersion >= 3.4;
            return false;
        }
        /// <summary>
        /// Clears the readings, versions, channel, link mode, speaker and supported-command bits,
        /// and resets the V30 module. Board type, language version, volume, voice type, server
        /// endpoint, firmware string and the radio frequency list keep their values.
        /// </summary>
        public void Reset()
        {
            _gWKM = WorkMode.BaseStation;
            RegistedDate = new DateTime();
            _wirelessSetting = new WirelessSetting();
            IsUsingSC = false;

            #region Reset

            // ID
            _id = string.Empty;

            // 硬件版本號
            _hwVer = -1.0d;
            // 固件版本號
            _fmVer = -1;

            // 電源電流
            _v = 0.0d;

            RadioChannel = 0;

            // 當前電壓
            VoltagePresent = 0.0d;

            

            // 電台信噪比
            RadioSignalToNoise = 0.0d;

            DateLink = DataLinKMode.InnerUHF;
 
            Speaker = 0;

            // Writes into the existing SupportCmd object instead of replacing it, so SupportCmd
            // must be non-null here. With all three sets at zero, SupportCommand.Exsit returns
            // false for every non-zero command.
            SupportCmd.data0 = 0;
            SupportCmd.data1 = 0;
            SupportCmd.data2 = 0;

            V30CurrentModule.Reset();

            #endregion
        }

    }
}
