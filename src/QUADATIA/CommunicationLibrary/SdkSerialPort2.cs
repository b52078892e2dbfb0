/*
 * Wraps a MySerialPort behind ICommunication, forwarding reads, writes, buffer clearing and
 * settings to the single _serialPort instance that every member shares. Port name and baud rate
 * travel together as one "port,baud" string through DeviceSetting. Open attaches the internal
 * receive handler, which raises DataReceived with the pending byte count. LoadConfig replaces the
 * port instance, so Open must follow it before the new instance raises events.
 */
using System;
using System.Windows.Forms;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 设备串口通讯（新）
    /// </summary>
    public class SdkSerialPort2 : ICommunication
    {
        /// <summary>
        /// Replaced wholesale by LoadConfig and by the recovery path in Open, so no reference to it
        /// should be cached elsewhere.
        /// </summary>
        private MySerialPort _serialPort;
        /// <summary>
        /// Backing delegate for the DataReceived event, kept as a field so _serialPort_DataReceived
        /// can invoke it directly.
        /// </summary>
        private DataReceiveEventHandler dataReceived;
        private string configPath;

        /// <summary>
        /// 串口数据接收事件
        /// </summary>
        public event DataReceiveEventHandler DataReceived
        {
            add { dataReceived += value; }
            remove { dataReceived -= value; }
        }

        /// <summary>
        /// 设置或获取串口参数.格式"串口,波特率";例"COM1,19200"
        /// </summary>
        public string DeviceSetting
        {
            get
            {
                // Produces the same "port,baud" shape the setter parses, e.g. "COM1,19200" for the
                // constructor defaults.
                return _serialPort.PortName + "," + _serialPort.BaudRate;
            }

            set
            {
                // "COM3,9600" splits into ["COM3","9600"]; a value without a comma leaves
                // strValue[1] out of range and throws.
                var strValue = value.Split(",".ToCharArray());
                _serialPort.PortName = strValue[0];
                // uint.Parse throws on non-numeric or negative text, and in that case PortName has
                // already been changed.
                _serialPort.BaudRate = uint.Parse(strValue[1]);
            }
        }

        /// <summary>
        /// 获取或设置输入流 buffer 大小(byte 为单位)
        /// </summary>
        public int SetBufferSize
        {
            get
            {
                return (int)_serialPort.ReadBufferSize;
            }

            set
            {
                // The signed value is cast to the port's unsigned buffer size.
                _serialPort.ReadBufferSize = (uint)value;
            }
        }

        /// <summary>
        /// 获取或设置行结束符
        /// </summary>
        public string NewLine
        {
            get
            {
                return _serialPort.NewLine;
            }

            set
            {
                _serialPort.NewLine = value;
            }
        }

        /// <summary>
        /// 获取或设置阻塞写超时时间
        /// </summary>
        public int WriteTimeout
        {
            get
            {
                // A fixed 1000 is reported whatever is assigned, because the setter stores
                // nothing.
                return 1000;
            }

            set
            {
            }
        }

        /// <summary>
        /// 获取或设置阻塞读超时时间
        /// </summary>
        public int ReadTimeout
        {
            get
            {
                return 1000;
            }

            set
            {
            }
        }

        /// <summary>
        /// 获取是否已连接
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return _serialPort.IsOpen;
            }
        }

        /// <summary>
        /// 获取或设置配置信息路径
        /// </summary>
        public string ConfigPath
        {
            set
            {
                configPath = value;
            }
            get
            {
                return configPath;
            }
        }

        /// <summary>
        /// 打开串口
        /// </summary>
        /// <returns>返回布尔值类型，true为成功，false为失败</returns>
        public bool Open()
        {
            // Captured before opening so the catch block can reapply it to a rebuilt port.
            string strSettings = this.DeviceSetting; // Save the settings.
            try
            {
                _serialPort.Open();
                // Removing first keeps repeated Open calls from subscribing the handler twice; -=
                // matches an equal delegate with the same target and method.
                _serialPort.DataReceived -= new MySerialPort.SerialDataReceivedEventHandler(_serialPort_DataReceived);
                _serialPort.DataReceived += new MySerialPort.SerialDataReceivedEventHandler(_serialPort_DataReceived);
            }
            catch
            {
                // On failure the port object is rebuilt from its own name and baud, and the return
                // value then reflects the new instance's IsOpen.
                this._serialPort = new MySerialPort(_serialPort.PortName, (int)_serialPort.BaudRate);
                this.DeviceSetting = strSettings; // Reinstate the settings.
            }

            return _serialPort.IsOpen;
        }

        private void _serialPort_DataReceived()
        {
            // Copying to a local means a handler removed between the null check and the call
            // cannot cause a null invocation.
            DataReceiveEventHandler handler = dataReceived;
            if (handler != null)
            {
                handler(this, _serialPort.BytesToRead);
            }
        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        /// <returns>返回布尔值类型，true为成功，false为失败</returns>
        public bool Close()
        {
            _serialPort.Close();
            // Success is judged by the port reporting itself closed afterwards.
            return !_serialPort.IsOpen;
        }

        /// <summary>
        /// 获取输入流的字节数
        /// </summary>
        public int BytesToRead
        {
            get
            {
                return _serialPort.BytesToRead;
            }
        }

        /// <summary>
        /// 串口数据读取方法
        /// </summary>
        public string ReadExisting()
        {
            return _serialPort.ReadExisting();
        }

        /// <summary>
        /// 串口数据读取方法
        /// </summary>
        public int Read(byte[] buffer, int startPos, int count)
        {
            return _serialPort.Read(buffer, startPos, count);
        }

        /// <summary>
        /// 串口数据写入方法
        /// </summary>
        public void Write(byte[] buffer, int startPos, int count)
        {
            _serialPort.Write(buffer, startPos, count);
        }

        /// <summary>
        /// 串口数据读取方法
        /// </summary>
        public int Read(ref string strRead)//读取字符
        {
            strRead = _serialPort.ReadExisting();
            // The count is the length of the string read, in characters rather than bytes.
            return strRead.Length;
        }

        /// <summary>
        /// 串口数据写入方法
        /// </summary>
        public void Write(string strSend)//写入数据
        {
            _serialPort.Write(strSend);
        }

        /// <summary>
        /// 串口数据写入方法
        /// </summary>
        public void WriteLine(string strSend)//写入数据
        {
            _serialPort.WriteLine(strSend);
        }

        /// <summary>
        /// 清除缓存中未处理的字符
        /// </summary>
        public void Clear()
        {
            _serialPort.DiscardInBuffer();
        }
        /// <summary>
        /// 保存串口配置信息
        /// </summary>
        /// <param name="path">配置文件路径</param>
        public void SaveConfig(String path)
        {
            _serialPort.Serial(path);
        }
        /// <summary>
        /// 加载串口配置信息
        /// </summary>
        /// <param name="path">配置文件路径</param>
        public void LoadConfig(String path)
        {
            // The old instance, and any DataReceived subscription made on it by Open, is discarded
            // here.
            _serialPort = ExtendMethods.Deserial<MySerialPort>(path);
        }

        /// <summary>
        /// 丢弃来自串行驱动程序的接收缓冲区的数据
        /// </summary>
        public void DiscardInBuffer()
        {
            _serialPort.DiscardInBuffer();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public SdkSerialPort2()
        {
            // Defaults to COM1 at 19200 until DeviceSetting or LoadConfig changes them.
            _serialPort = new MySerialPort("COM1", 19200);
        }
    }
}
