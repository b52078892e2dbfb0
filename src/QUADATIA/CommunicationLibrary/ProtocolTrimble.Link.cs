/*
 * Implements the Trimble side of the GPS protocol and its data, plus a small Bluetooth entry type.
 * The protocol's constructor hands ProtocolGps a new TrimbleData and the communication channel.
 * Private helpers discard input, write bytes, wait for command mode, reset pending parse state and
 * read receiver option bits. TrimbleData keeps one static base coordinate shared under three
 * property names, and it flags RMS as coming from GST while a rover position is read.
 * BluetoothItem converts between an "address,alias" string and its two fields.
 */
#region
using System;

using System.Windows.Forms;
using QUADATIA.Data;
using static QUADATIA.CommunicationLibrary.Trimble;
#endregion

namespace QUADATIA.CommunicationLibrary
{
    public partial class ProtocolTrimble : ProtocolGps
    {	
        /// <summary>
        /// 板卡固件支持GSOF48（多系统卫星信息）。
        /// </summary>
        private bool DEabeqHaAJ;

        /// <summary>
        /// 刚由GGK给出解状态，下一条GGA不再改写它。
        /// </summary>
        private bool ggkPositionTypeSet;

        /// <summary>
        /// Each protocol instance gets its own TrimbleData, which ProtocolGps receives together
        /// with the channel.
        /// </summary>
        public ProtocolTrimble(ICommunication comm)
            : base(new TrimbleData(), comm)
        {
        }

        private bool WaitForCommandMode(int timeout)
        {
            return WaitCommSingel(timeout);
        }

        /// <summary>
        /// 所有来源处理完后按解状态整理定位结果（基准站取其坐标）。
        /// </summary>
        protected override void UpdateCoordinates(GpsPoint point)
        {
            CheckPointQuality(point);
        }

        private void DiscardReceivedData()
        {
            _comm.DiscardInBuffer();
        }

        private void SendDatas(byte[] data, int offset, int count)
        {
            Write(data, offset, count);
        }

        /// <summary>
        /// 丢弃尚未解析的帧和语句，并清除数据的更新标志。
        /// </summary>
        private static void ResetTrimble(ProtocolTrimble protocol)
        {
            // Nulling the held records and clearing both lists means the next parse starts with no
            // records left over from before the reset.
            protocol.m_bz40h_1 = protocol.m_bz40h_2 = protocol.m_bz40h_5 = protocol.m_bz40h_6 = null;
            protocol.m_bz40h_9 = protocol.m_bz40h_12 = protocol.m_bz40h_33 = protocol.m_bz40h_34 = null;
            protocol.m_bz40h_16 = protocol.m_bz40h_35 = null;
            protocol.m_bz40h_48List.Clear();
            protocol.m_bz40h_All.Clear();
            protocol.nmeaGGA = protocol.ptnlGGK = null;
            protocol.Msg.Reset();
        }

        /// <summary>
        /// 接收机选项回复（75）中offset处的选项字节：位0可作移动站，位1可作基准站。
        /// </summary>
        private void ParseOptionRecord(byte[] record, int offset)
        {
            // If the reply is too short to hold the option byte, CanBeRover and CanBeBase keep
            // their earlier values. For example, a byte of 3 sets both, and a byte of 2 sets only
            // CanBeBase.
            if (record.Length <= offset)
                return;
            Msg.GpsInformation.Data.CanBeRover = (record[offset] & 1) == 1;
            Msg.GpsInformation.Data.CanBeBase = (record[offset] & 2) == 2;
        }
    }	
   
   public class TrimbleData:GpsData
    {
        /// <summary>
        /// 是否基站
        /// </summary>
        public bool m_bl_IsBase;


        /// <summary>
        /// 存储基站坐标
        /// </summary>
        internal static BLH m_blh_BaseXyz;

        /// <summary>
        /// 基站坐标，即m_blh_BaseXyz（另两个名称BLH84、BasePosition同指此值）。
        /// </summary>
        public static BLH BaseBlh84
        {
            get { return m_blh_BaseXyz; }
            set { m_blh_BaseXyz = value; }
        }

        public static BLH BLH84
        {
            get { return m_blh_BaseXyz; }
            set { m_blh_BaseXyz = value; }
        }

        public static BLH BasePosition
        {
            get { return m_blh_BaseXyz; }
            set { m_blh_BaseXyz = value; }
        }
        /// <summary>
        /// RMS数据是否从GST语句获取
        /// </summary>
        public override RealTimeData<GpsPoint> Position
        {
            get
            {
                // The flag is true only while base.Position runs for a non-base receiver. It is
                // then forced back to false, even if it was true before the read.
                if (!m_bl_IsBase)
                {
                    m_rms_from_gst = true;               
                }
                RealTimeData<GpsPoint> p = base.Position;


                m_rms_from_gst = false;    
                
                return p;
            }
            protected set
            {

                base.Position = value;
            }
        }

       
    }

  public  class BluetoothItem
    {
      public string Address;
      public string Alias;

      public override string ToString()
      {
          // The output is in the form TryParse reads back with version 1.0, provided Address
          // itself contains no comma.
          return string.Format("{0},{1}", Address, Alias);
      }

      /// <summary>
      /// 解析
      /// </summary>
      public static bool TryParse(string Setting, double version, out BluetoothItem item)
      {
          // The version is compared exactly with 1.0. Any other version, or a string with no
          // comma, returns false and leaves item null.
          if (version == 1.0)
          {
              if (Setting != null)
              {
                  string[] values = Setting.Split(',');
                  if (values.Length >= 2)
                  {
                      item = new BluetoothItem();
                      item.Address = values[0];
                      // The alias is everything after the first comma, so it can contain commas.
                      // For example, "AA:BB,My,Phone\r\n" gives Address "AA:BB" and Alias
                      // "My,Phone". Trailing CR/LF is trimmed only from the alias.
                      item.Alias = Setting.Substring(values[0].Length + 1).TrimEnd('\r', '\n');
                      return true;
                  }
              }
          }

          item = null;
          return false;
      }
    
    }


}
