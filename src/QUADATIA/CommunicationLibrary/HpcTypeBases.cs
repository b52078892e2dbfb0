using System;
using System.Collections.Generic;
using System.Drawing;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 在Init中给出连接方式、图片和说明的控制器型号。
    /// </summary>
    public class InitHpcType : HpcType
    {
        public InitHpcType()
        {
            Init();
        }

        public virtual void Init()
        {
        }

        /// <summary>
        /// 型号图片，即HpcImage。
        /// </summary>
        public Bitmap Options
        {
            get { return HpcImage; }
            set { HpcImage = value; }
        }

        /// <summary>
        /// 型号说明，即HpcDescription。
        /// </summary>
        public string Txt_Options
        {
            get { return HpcDescription; }
            set { HpcDescription = value; }
        }
    }

    /// <summary>
    /// 以type/txtType属性给出图片和说明的控制器型号。
    /// </summary>
    public class TypedHpcType : HpcType
    {
        public TypedHpcType()
        {
            HpcImage = type as Bitmap;
            HpcDescription = txtType;
        }

        protected List<ConnectType> __connectTypes
        {
            get { return ConnectTypes; }
        }

        protected virtual Image type
        {
            get { return null; }
        }

        protected virtual string txtType
        {
            get { return string.Empty; }
        }

        public virtual bool SupportBDS
        {
            get { return false; }
        }

        public virtual bool IsSupportBTBox
        {
            get { return false; }
        }

        protected virtual void DoDispose()
        {
        }
    }

    /// <summary>
    /// 以界面图片属性给出图片和说明的控制器型号。
    /// </summary>
    public class UIHpcType : HpcType
    {
        public UIHpcType()
        {
            Clear();
            HpcImage = InuseImageUI as Bitmap;
            HpcDescription = ConnectImageUI;
        }

        /// <summary>
        /// 连接方式表，即ConnectTypes。
        /// </summary>
        public object ConnectTable
        {
            get { return ConnectTypes; }
        }

        public virtual void Clear()
        {
        }

        public virtual Image InuseImageUI
        {
            get { return null; }
        }

        public virtual string ConnectImageUI
        {
            get { return string.Empty; }
        }

        public virtual bool IsSupportBaseRover
        {
            get { return false; }
        }

        public virtual bool IsSupportCasterTable
        {
            get { return false; }
        }
    }

    /// <summary>
    /// 以连接方式标志、图片和说明书文字描述的控制器型号。
    /// </summary>
    public class ManualHpcType : HpcType
    {
        [Flags]
        public new enum ConnectType
        {
            Usb = 1,
            Wifi = 2,
            Bluetooth = 4,
            Setting = 8
        }

        protected List<ConnectType> connectLists = new List<ConnectType>();

        public ManualHpcType()
        {
            SetConnectType();
            foreach (ConnectType c in connectLists)
            {
                if ((c & ConnectType.Usb) != 0)
                    ConnectTypes.Add(HpcType.ConnectType.USB);
                if ((c & ConnectType.Bluetooth) != 0)
                    ConnectTypes.Add(HpcType.ConnectType.BlueTooth);
            }
            HpcImage = GetImage() as Bitmap;
            HpcDescription = GetManual();
        }

        public virtual void SetConnectType()
        {
        }

        public virtual object GetImage()
        {
            return null;
        }

        public virtual string GetManual()
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// 以Get方法描述自己的控制器型号（测深仪对接PC机）。
    /// </summary>
    public class DescribedHpcType : HpcType
    {
        public DescribedHpcType()
        {
            // PC机经串口或网络连接接收机；连接设置窗口把网络放在第二项。
            m_Tyeps.Add(ConnectType.USB);
            ConnectType network = new ConnectType();
            network.commType = GpsCfg.CommType.GPRS;
            network.ports = new List<int>();
            m_Tyeps.Add(network);
            HpcImage = GetImage() as Bitmap;
            HpcDescription = GetDiscription();
        }

        /// <summary>
        /// 连接方式表，即ConnectTypes。
        /// </summary>
        protected List<ConnectType> m_Tyeps
        {
            get { return ConnectTypes; }
        }

        public virtual List<ConnectType> GetConnectTypes()
        {
            return ConnectTypes;
        }

        public virtual string GetDiscription()
        {
            return string.Empty;
        }

        public virtual object GetImage()
        {
            return null;
        }

        public virtual object GetImage24()
        {
            return null;
        }

        public virtual string GetPriority()
        {
            return "0";
        }

        public virtual bool IsChineseSupport()
        {
            return false;
        }

        public virtual bool SendAutoLocation()
        {
            return false;
        }

        public virtual bool SupportSB()
        {
            return false;
        }

        public virtual bool SupportSS()
        {
            return false;
        }

        public virtual bool SupportTide()
        {
            return false;
        }
    }

    /// <summary>
    /// 以图标方法给出图片和说明的控制器型号。
    /// </summary>
    public class IconHpcType : HpcType
    {
        public IconHpcType()
        {
            ClearConnectType(ConnectTypes);
            HpcImage = GetIcon() as Bitmap;
            HpcDescription = GetImageIcon() as string;
        }

        public virtual bool UploadCorrectionFeature
        {
            get { return false; }
        }

        public virtual void ClearConnectType(List<ConnectType> connectTypes)
        {
        }

        public virtual object GetIcon()
        {
            return null;
        }

        public virtual object GetImageIcon()
        {
            return null;
        }
    }

    /// <summary>
    /// 以序列号、波特率和天线/外挂电台连接表描述的控制器型号。
    /// </summary>
    public class SerialHpcType : HpcType
    {
        public enum ConnectTypeEnum
        {
            ANT_RADIO_TN_RS422,
            EXT_RADIO_TN_RS232,
            EXT_TN_BASE_RS232
        }

        public enum ExtIOType
        {
            Rs232_Port1
        }

        public static class EnumDef
        {
            public enum DelivType
            {
                ANTENNA,
                EXT
            }

            public enum DeviceType
            {
                UHF_DATA,
                RADIO,
                UHF_RECEIVER
            }
        }

        public static class HCXUtils
        {
            /// <summary>
            /// 数据线（连接图片）的资源名。
            /// </summary>
            public static string PathMappingToDataLine(string name)
            {
                return name;
            }
        }

        /// <summary>
        /// 一个天线或外挂连接。
        /// </summary>
        public new class ConnectType
        {
            public ConnectTypeEnum Type;
            public EnumDef.DelivType Deliv;
            public EnumDef.DeviceType Device;
            public string ConfigFileName;
            public string DataLine;
            public string ConfigString;
            public int Port;
            public int BaudRate;
            public ExtIOType IOType;
            public string[] Infos;
            public string Label;

            public ConnectType(ConnectTypeEnum type, EnumDef.DelivType deliv, EnumDef.DeviceType device, string configFileName,
                string dataLine, string configString, int port, int baudRate, string[] infos, string label)
            {
                Type = type;
                Deliv = deliv;
                Device = device;
                ConfigFileName = configFileName;
                DataLine = dataLine;
                ConfigString = configString;
                Port = port;
                BaudRate = baudRate;
                Infos = infos;
                Label = label;
            }

            public ConnectType(ConnectTypeEnum type, EnumDef.DelivType deliv, EnumDef.DeviceType device, string configFileName,
                string dataLine, string configString, int port, int baudRate, ExtIOType ioType, string[] infos, string label)
                : this(type, deliv, device, configFileName, dataLine, configString, port, baudRate, infos, label)
            {
                IOType = ioType;
            }
        }

        public string SerialNumber_V1 = string.Empty;
        public string SerialProduct_V1 = string.Empty;
        public string SerialNumber_V2_ROVER = string.Empty;
        public string SerialProduct_V2_ROVER = string.Empty;
        public string SerialNumber_V2_BASE = string.Empty;
        public string SerialProduct_V2_BASE = string.Empty;
        public int SerialBaudRate_Ant;
        public int SerialBaudRate_Console;
        public int SerialBaudRate_Ext;
        public int SerialPort_Ant;
        public int SerialPort_Ext;
        public string ConfigFileName_V1 = string.Empty;
        public string ConfigFileName_V2_ROVER = string.Empty;
        public string ConfigStringToSave_V1_ROVER = string.Empty;
        public string ConfigStringToSave_V2_ROVER = string.Empty;
        public string[] AntennaInfos = new string[0];
        public string[] ReceiverInfos = new string[0];
        public List<ConnectType> ConnectionList = new List<ConnectType>();

        public virtual HpcType CreateInstance()
        {
            return new SerialHpcType();
        }
    }
}
