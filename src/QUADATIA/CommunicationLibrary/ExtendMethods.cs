/*
 * Writes an object to a file as XML with XmlSerializer and reads it back, and turns a DateTime's
 * time of day into milliseconds. Serial<T> and Deserial<T> are a matched pair: a file written for
 * a type can be read back as the same type.
 */
using System.IO;
using System.Xml.Serialization;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 包含通讯类的辅助扩展方法。
    /// </summary>
    public static class ExtendMethods
    {
        /// <summary>
        /// 用XmlSerializer 序列化到path指定的文件 
        /// </summary>
        public static void Serial<T>(this T items, string path) {
            var srz = new XmlSerializer(typeof(T));
            // This StreamWriter creates the file, or overwrites one already at path.
            TextWriter tw = new StreamWriter(path);

            try
            {
                srz.Serialize(tw, items);
            }
            finally
            {
                // Closing in finally flushes and releases the file even when Serialize throws.
                tw.Close();
            }
        }
        /// <summary>
        /// 当天已过的时间，单位毫秒（指令超时以毫秒计）。
        /// </summary>
        public static double TimeOfDayInMilliseconds(this System.DateTime time)
        {
            // For example, 01:00:00.5 gives 3600500.
            return time.TimeOfDay.TotalMilliseconds;
        }

        /// <summary>
        /// 从path指定的文件中 反序列化一个类型
        /// </summary>
        public static T Deserial<T>(string path)
        {
            // A missing file gives default(T), which is null for reference types, rather than an
            // exception.
            if (!File.Exists(path)) return default(T);
            var srz = new XmlSerializer(typeof(T));
             
            
                FileStream fs=new FileStream(path,FileMode.Open);
                try
                {
                    return (T)srz.Deserialize(fs);
                }
                finally
                {

                    fs.Close();

                }
             
        }
      
    }
}
