#region
using System;

using System.Windows.Forms;
using QUADATIA.Data;
using Trimble;
#endregion

namespace QUADATIA.CommunicationLibrary
{
    public partial class ProtocolTrimble : ProtocolGps
    {	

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
        /// RMS数据是否从GST语句获取
        /// </summary>
        public override RealTimeData<GpsPoint> Position
        {
            get
            {
                if (!m_bl_IsBase)
                {
                    // For a non-base device the flag is set only for the duration of
                    // base.Position, so the base getter takes RMS accuracy from GST sentences.
                    m_rms_from_gst = true;               
                }
                RealTimeData<GpsPoint> p = base.Position;


                // Reset after every read so the flag never stays set between reads.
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
          return string.Format("{0}_{1}", Address, Alias);
      }

      /// <summary>
      /// 解析
      /// </summary>
      public static bool TryParse(string Setting, double version, out BluetoothItem item)
      {
          // Only format version 1.0 is parsed; any other version, a null setting or a line without
          // a comma yields false and a null item.
          if (version == 1.0)
          {
              if (Setting != null)
              {
                  string[] values = Setting.Split(',');
                  if (values.Length >= 2)
                  {
                      item = new BluetoothItem();
                      item.Address = values[0];
                      // Alias is everything after the first comma, so aliases containing commas
                      // stay whole; trailing CR/LF from the stored line is removed.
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
