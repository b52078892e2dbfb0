/*
 * Wraps a Win32Serial.Port behind the ICommunication interface and forwards configuration, reads,
 * writes and buffer clearing to it. The port name and baud rate travel as one "name,baud" string
 * through DeviceSetting. Open takes a copy of that string first, so that if opening fails it can
 * rebuild the port with the same settings. Open also hooks the port's own data event so it is
 * raised again to DataReceived subscribers, with this object as the sender. LoadConfig swaps in a
 * new port object, and that object has no relay handler until Open runs again.
 */
using System;
using QUADATIA.CommunicationLibrary.Win32Serial;
namespace QUADATIA.CommunicationLibrary
{
    public class SdkSerialPort : ICommunication
    {
        /// <summary>
        /// Starts bound to "COM3". DeviceSetting, LoadConfig and a failed Open can each change its
        /// name or replace the object.
        /// </summary>
        Win32Serial.Port serialPort=new Win32Serial.Port("COM3");
        DataReceiveEventHandler onDataReceived;
        public string ConfigPath { set; get; }
        /// <summary>
        /// 发生数据接受时引发此事件
        /// </summary>
        public event DataReceiveEventHandler DataReceived
        {
            add
            {
                onDataReceived += value;
            }
            remove
            {
                onDataReceived -= value;
            }
        }
        /// <summary>
        /// 设置串口类型参数，包括串口名和波特率(以"，"间隔)
        /// </summary>
        public string DeviceSetting
        {
            set
            {
                // For example, "COM5,9600" sets the name to COM5 and the baud rate to 9600. A
                // value with no comma throws on Cfgs[1]. A non-numeric second part makes int.Parse
                // throw after the name has already changed.
                string[] Cfgs = value.Split(",".ToCharArray());
                serialPort.PortName = Cfgs[0];
                serialPort.BaudRate = int.Parse(Cfgs[1]);
            }
            get => serialPort.PortName + "," + serialPort.BaudRate.ToString();
        }
        /// <summary>
        /// 从输入缓冲区读取字符的同步读取操作的字符数或向输出缓冲区写入的异步写操作的字符数。
        /// </summary>
        public int SetBufferSize
        {
            set
            {
                // The cast to uint turns a negative value into a large unsigned length.
                serialPort.InputLen =(uint) value;
            }
            get
            {
                return (int)serialPort.InputLen;
            }
        }
        /// <summary>
        /// 接受的字符串分隔符
        /// </summary>
        public string NewLine
        {
            set
            {
                serialPort.NewLine = value;
            }
            get
            {
                return serialPort.NewLine;
            }
        }
        /// <summary>
        /// 写超时
        /// </summary>
        public int WriteTimeout
        {
            // The setter ignores its value, and the getter below always reports 1000, whatever the
            // port uses.
            set
            {
            }
            get
            {
                return 1000;
            }
        }
        /// <summary>
        /// 读取数据超时
        /// </summary>
        public int ReadTimeout
        {
            // Like WriteTimeout, the value set here is dropped and the getter always returns 1000.
            set
            {
            }
            get
            {
                return 1000;
            }
        }



        
        /// <summary>
        /// 获取串口打开状态
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return serialPort.IsOpen;
            }
        }
        /// <summary>
        /// 打开一个串口
        /// </summary>
        /// <returns>是否打开</returns>
        public bool Open()
        {
            // Read before the try because the catch throws away the failed port and needs the old
            // name and baud rate to rebuild it.
            string s = DeviceSetting;
            try
            {
                serialPort.Open();
                // Removing before adding stops repeated Open calls from attaching the relay
                // handler more than once, so each arrival raises DataReceived once.
                serialPort.DataReceived -= new Win32Serial.Port.CommEvent(this.serialPort_DataReceived);
                serialPort.DataReceived += new Win32Serial.Port.CommEvent(this.serialPort_DataReceived);
            }
            catch
            {
                // A fresh port with the same name replaces the one that failed. DeviceSetting then
                // restores the saved baud rate, and the return value comes from this new port's
                // IsOpen.
                serialPort = new Win32Serial.Port(serialPort.PortName);
                DeviceSetting = s;
            }
            return serialPort.IsOpen;
        }
        void serialPort_DataReceived()
        {
            // With no subscribers, incoming data is ignored. The second argument passed to
            // subscribers is always 0.
            if (onDataReceived != null)
                onDataReceived(this, 0);
        }
        /// <summary>
        /// 关闭一个串口
        /// </summary>
        /// <returns>成功或失败</returns>
        public bool Close()
        {
            serialPort.Close();
            return  !serialPort.IsOpen;
        }
        /// <summary>
        ///获取端口输入缓冲区中的字节数
        /// </summary>
        public int BytesToRead
        {
            get
            {
                return serialPort.BytesToRead;
            }
        }
        /// <summary>
        /// 读取所有输入缓冲区中的信息（返回类型为字符串）
        /// </summary>
        /// <returns>所有数据</returns>
        public string ReadExisting()
        {
            return serialPort.ReadExisting();
        }
        /// <summary>
        /// 从指定位置开始，读取指定长度的字节
        /// </summary>
        /// <param name="buffer">存放的字节数组</param>
        /// <param name="startPos">起始位置</param>
        /// <param name="count">读取长度</param>
        /// <returns>读取到的字节数</returns>
        public int Read(byte[] buffer, int startPos, int count)
        {
            return serialPort.Read(buffer, startPos, count);
        }
        /// <summary>
        /// 从指定位置开始，写入指定长度的字节
        /// </summary>
        /// <param name="buffer">存放字节数组</param>
        /// <param name="startPos">起始位置</param>
        /// <param name="count">写入长度</param>
        public void Write(byte[] buffer, int startPos, int count)
        {
            serialPort.Write(buffer, startPos, count);
        }
        
        /// <summary>
        /// 读取所有输入缓冲区中的信息（返回类型为字符串）
        /// </summary>
        /// <param name="strRead">读取字符串</param>
        /// <returns>数据长度</returns>
        public int Read(ref string strRead)
        {
            strRead= serialPort.ReadExisting();
            // The count is the length in characters of the returned string, not a byte count.
            return strRead.Length;
        }
        /// <summary>
        /// 写入字符串
        /// </summary>
        /// <param name="strSend">字符串</param>
        public void Write(string strSend)
        {
            serialPort.Write(strSend);
        }
        /// <summary>
        /// 写入字符串，并加上换行符
        /// </summary>
        /// <param name="strSend">字符串</param>
        public void WriteLine(string strSend)
        {
            serialPort.WriteLine(strSend);
        }
        /// <summary>
        /// 清空所有缓存
        /// </summary>
        public void Clear()
        {
            // Empties both the receive and send buffers. DiscardInBuffer below clears only the
            // receive side.
            serialPort.DiscardInBuffer();
            serialPort.DiscardOutBuffer();
        }
        /// <summary>
        /// 保存当前的配置
        /// </summary>
        /// <param name="path">路径</param>
        public void SaveConfig(string path)
        {
            serialPort.Serial(path);
        }

        /// <summary>
        /// 加载已有配置
        /// </summary>
        /// <param name="path">路径</param>
        public void LoadConfig(string path)
        {
            // The port loaded here replaces the current object, including any open state and the
            // handler attached in Open.
            serialPort = ExtendMethods.Deserial<Win32Serial.Port>(path);
        }
        /// <summary>
        /// 清空输入缓存
        /// </summary>
        public void DiscardInBuffer()
        {
            serialPort.DiscardInBuffer();
        }
    }
}
