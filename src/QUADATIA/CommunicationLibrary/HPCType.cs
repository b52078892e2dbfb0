/*
 * Describes a controller model through factory-fixed attributes: a name, controller and OEM type
 * enums from GpsCfg, an optional picture and description, a list of allowed connection methods
 * with their port numbers, and four capability flags. The parameterless constructor fills neutral
 * defaults. The parameterized constructor builds a one-entry connection list from a single port
 * and comm type, and derives at most one capability flag from that type. Derived model classes
 * rely on the parameterless constructor running first, then overwrite the fields they need.
 * ConnectType's static presets give ready-made entries covering COM1 to COM9.
 */
using System.Collections.Generic;
using System.Drawing;
using QUADATIA.CommunicationLibrary.Properties;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 控制器的“类型”，是控制器本身在生产时就确定好的属性。
    /// </summary>
    public class HpcType
    {
        private string hpcName;

        /// <summary>
        /// 控制器型号
        /// </summary>
        public string HpcName
        {
            get
            {
                return hpcName;
            }
            set
            {
                hpcName = value;
            }
        }

        private GpsCfg.QUADATIA_Type hpcQUADATIATpye;

        /// <summary>
        /// 控制器类型。
        /// </summary>
        public GpsCfg.QUADATIA_Type QUADATIAType
        {
            get
            {
                return hpcQUADATIATpye;
            }
            set
            {
                hpcQUADATIATpye = value;
            }
        }

        private GpsCfg.OEM_Type hpcOEMType;

        /// <summary>
        /// 此GPS是由哪个厂商生产的模块。
        /// </summary>
        public GpsCfg.OEM_Type OEMType
        {
            get
            {
                return hpcOEMType;
            }
            set
            {
                hpcOEMType = value;
            }
        }

        private Bitmap hpcImage;
        /// <summary>
        /// 一个如果选中将在AutoConnect中显示的图片。
        /// 为null的时候不显示。
        /// </summary>
        public Bitmap HpcImage
        {
            get
            {
                return hpcImage;
            }
            set
            {
                hpcImage = value;
            }
        }

        private string hpcDescription;
        /// <summary>
        /// 一个如果选中将在AutoConnect中显示的描述信息。
        /// </summary>
        public string HpcDescription
        {
            get
            {
                return hpcDescription;
            }
            set
            {
                hpcDescription = value;
            }
        }

        /// <summary>
        /// Both constructors start this as an empty list, so it is non-null unless a caller assigns
        /// null through the setter. Elements are structs, so an item read from the list is a copy,
        /// but its ports list is still the same shared reference.
        /// </summary>
        private List<ConnectType> connectTypes;
        /// <summary>
        /// 合法连接类型中所有连接方式的列表。
        /// </summary>
        public List<ConnectType> ConnectTypes
        {
            get
            {
                return connectTypes;
            }
            set
            {
                connectTypes = value;
            }
        }

        /// <summary>
        /// Pairs one comm type with the port numbers it may use. A default instance has ports null
        /// until it is assigned, as OnPorts and the constructor below do.
        /// </summary>
        public struct ConnectType
        {
            public GpsCfg.CommType commType;
            /// <summary>
            /// 此连接方式所用的端口号列表。
            /// </summary>
            public List<int> ports;

            /// <summary>
            /// 蓝牙虚拟串口连接，端口COM1至COM9。
            /// </summary>
            public static ConnectType BlueTooth
            {
                // Each read builds a new entry tagged BlueTooth_CF rather than returning a cached
                // instance.
                get { return OnPorts(GpsCfg.CommType.BlueTooth_CF); }
            }

            /// <summary>
            /// USB（同步线）串口连接，端口COM1至COM9。
            /// </summary>
            public static ConnectType USB
            {
                // Maps to the Serial comm type, so this preset and a plain serial port share one
                // comm type value.
                get { return OnPorts(GpsCfg.CommType.Serial); }
            }

            /// <summary>
            /// Builds a fresh entry with ports 1 through 9 in ascending order. A new list is
            /// created on every call, so editing one preset's ports does not affect the next preset
            /// read.
            /// </summary>
            private static ConnectType OnPorts(GpsCfg.CommType type)
            {
                ConnectType t = new ConnectType();
                t.commType = type;
                t.ports = new List<int>();
                for (int port = 1; port <= 9; port++)
                    t.ports.Add(port);
                return t;
            }
        }

        private bool isHaveInnerGPS;

        /// <summary>
        /// 此控制器是否内置了GPS。
        /// </summary>
        public bool IsHaveInnerGPS
        {
            get
            {
                return isHaveInnerGPS;
            }
            set
            {
                isHaveInnerGPS = value;
            }
        }

        private bool isHaveSerial;

        /// <summary>
        /// 此设备是否有功能齐全的串口。
        /// </summary>
        public bool IsHaveSerial
        {
            get
            {
                return isHaveSerial;
            }
            set
            {
                isHaveSerial = value;
            }
        }

        private bool isHaveBlooth;

        /// <summary>
        /// 此设备是否内置了蓝牙。
        /// </summary>
        public bool IsHaveBlooth
        {
            get
            {
                return isHaveBlooth;
            }
            set
            {
                isHaveBlooth = value;
            }
        }

        private bool isHaveGPRS;
        /// <summary>
        /// 此设备是否内置了GPRS。
        /// </summary>
        public bool IsHaveGPRS
        {
            get
            {
                return isHaveGPRS;
            }
            set
            {
                isHaveGPRS = value;
            }
        }

        /// <summary>
        /// Neutral state: empty strings, unknow for both enums, no image, an empty connection list
        /// and all four flags false.
        /// </summary>
        public HpcType()
        {
            HpcName = "";
            QUADATIAType = GpsCfg.QUADATIA_Type.unknow;
            OEMType = GpsCfg.OEM_Type.unknow;
            HpcDescription = "";
            HpcImage = null;
            ConnectTypes = new List<ConnectType>();
            IsHaveInnerGPS = false;
            IsHaveSerial = false;
            IsHaveBlooth = false;
            IsHaveGPRS = false;
        }

        /// <summary>
        /// 构造简单的控制器类型。
        /// </summary>
        /// <param name="comID">类型大部分应该是什么端口连接它呢？</param>
        /// <param name="hpcDescription">一个关于控制器的描述。</param>
        public HpcType(int comID,int burd,string name,GpsCfg.CommType comType,Bitmap hpcImage, string hpcDescription)
        {
            // Resets the same defaults as the parameterless constructor first, so every property
            // not set further down keeps a neutral value.
            HpcName = "";
            HpcDescription = "";
            ConnectTypes = new List<ConnectType>();
            QUADATIAType = GpsCfg.QUADATIA_Type.unknow;
            OEMType = GpsCfg.OEM_Type.unknow;
            IsHaveInnerGPS = false;
            IsHaveSerial = false;
            IsHaveBlooth = false;
            IsHaveGPRS = false;
            ConnectTypes.Clear();

            HpcName = name;
            // When hpcImage is null, the HpcImage property is never assigned and keeps the field's
            // default of null.
            if (hpcImage != null)
            {
                HpcImage = hpcImage;
            }
            else
                hpcImage = null;

            // A null description is not equal to string.Empty, so it is stored as null, while an
            // empty string is stored as an empty string.
            if (hpcDescription != string.Empty)
            {
                HpcDescription = hpcDescription;
            }
            else 
                HpcDescription = "";

            // The connection list gets exactly one entry holding only comID; for example, comID 3
            // with Serial yields one entry of Serial with ports [3].
            ConnectType t = new ConnectType();
            t.commType = comType;
            t.ports = new List<int>();
            t.ports.Add(comID);
            ConnectTypes.Add(t);

            // Each matched comm type returns at once, so only one flag is set: the four Bluetooth
            // variants set IsHaveBlooth, GPRS sets IsHaveGPRS and Serial sets IsHaveSerial.
            if (comType == GpsCfg.CommType.BlueTooth_CF)
            {
                IsHaveBlooth = true;
                return;
            }

            if (comType == GpsCfg.CommType.BlueTooth_Q5)
            {
                IsHaveBlooth = true;
                return;
            }
            if (comType == GpsCfg.CommType.BlueTooth_Stollmann)
            {
                IsHaveBlooth = true;
                return;
            }
            if (comType == GpsCfg.CommType.BlueTooth_IC)
            {
                IsHaveBlooth = true;
                return;
            }

            if (comType == GpsCfg.CommType.GPRS)
            {
                IsHaveGPRS = true;
                return;
            }

            if (comType == GpsCfg.CommType.Serial)
            {
                IsHaveSerial = true;
                return;
            }

            // Reached only when no earlier branch matched. The enum's zero value marks a built-in
            // receiver, and any other unmatched type leaves all four flags false.
            if (comType == default(GpsCfg.CommType))
            {
                IsHaveInnerGPS = true;
            }
        }
    }
}
