/*
 * Holds state for an attached module and for the IRTK service options. Each class has a Reset that
 * returns every field to an unset or off value, and each constructor calls it, so a new instance
 * starts in that state.
 */
using System;

namespace QUADATIA.CommunicationLibrary
{
    #region V30的模块，辅机或手簿
    public class V30Module
    {
        /// <summary>
        /// Power levels use explicit codes; Reset assigns Unknown.
        /// </summary>
        public enum RadioPower
        {
            Low = 128,
            Middle = 129,
            High = 130,
            Unknown = 0xFF //未知
        }
        /// <summary>
        /// Members after None take implicit values in order, so GPRS_GR64 is 1 and GPRS_GC864 is 6;
        /// inserting a member shifts the later ones, while Unknown stays at 0xFF.
        /// </summary>
        public enum ModuleAllType
        {
            None=0,
            GPRS_GR64,
            GPRS_UC864_E,
            Radio_Shenzhen,
            Radio_Xian,
            Radio_ADL,
            GPRS_GC864,
                                Unknown=0xFF,
        }
        public enum ErrorMark
        {
            Normal = 0x00,
            Unknown = 0x01,
            Baudrate_abnormal = 0x02,

            None = 0xFF
        }
        public string ID;//识别号
        public double HardwareVersion;//硬件版本号
        public double FirmwareVersion;//固件版本号
        public ModuleAllType Type;//类型代码
        public RadioPower Power;
        public ErrorMark StatusMark;//运行标记，0-正常，非0错误
        
        
        /// <summary>
        /// Versions become -1 and StatusMark becomes None rather than Normal, so a reset module
        /// does not read as a healthy one.
        /// </summary>
        public virtual void Reset()
        {
            ID = string.Empty;

            HardwareVersion = -1;
            FirmwareVersion = -1;

            Type = ModuleAllType.None;

            Power = RadioPower.Unknown;

            StatusMark = ErrorMark.None;
        }

        /// <summary>
        /// Reset is virtual, so a subclass override runs here, before the subclass constructor
        /// body.
        /// </summary>
        public V30Module()
        {
            Reset();
        }

        /// <summary>
        /// 没有模块时：识别号、版本、类型和功率回到未知值，状态保持为无。
        /// </summary>
        public void SetDefaultError()
        {
            Reset();
        }
    }
    #endregion


    #region IRTK服务信息
    public class IRTKServiceInfo
    {
        public enum DeviceVersion
        {
            Unknown=0,
            Standard=1,
            Classic=2,
            Deluxe=3,
            Compass=4
        }
        public DeviceVersion Device;
        public bool SoundDIYOn;
        public bool RemoteAssistOn;
        public bool RemoteDownloadOn;
        public bool CommunicateBy3GOn;
        public bool RemoteDiagnosisOn;
        public bool RemoteRemindOn;
        public bool RemoteUpdateOn;
        public bool RemoteRegistOn;
        public bool UsePPP;
        /// <summary>
        /// Device returns to Unknown, and every feature flag, UsePPP included, becomes false.
        /// </summary>
        public void Reset()
        {
            Device = DeviceVersion.Unknown;
            SoundDIYOn = false;
            RemoteAssistOn = false;
            RemoteDownloadOn = false;
            CommunicateBy3GOn = false;
            RemoteDiagnosisOn = false;
            RemoteRemindOn = false;
            RemoteUpdateOn = false;
            RemoteRegistOn = false;
            UsePPP = false;
        }
        public IRTKServiceInfo()
        {
            Reset();
        }
    }
    #endregion

}
