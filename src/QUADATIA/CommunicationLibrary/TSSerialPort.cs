using System;
using System.Collections.Generic;
using System.IO.Ports;
using BrabeRo.Param;

namespace QUADATIA.CommunicationLibrary
{
    public class TSSerialPort
    {
        // 通信串口定义
        private SerialPort m_SerialPort;
        //通信参数定义
        private CommunicateParam m_Param;
        //是否应答数据
        private bool _NeedAck;
        //下位机的一些响应
        private List<string> PackageType;
        //ACK应答消息
        private byte[] ack;
        //NAK应答消息
        private byte[] nak;
        //尚未成包的数据
        private string received = string.Empty;
        //串口数据回调函数定义
        public delegate void SerialPortData(string data);
        //串口数据回调函数
        public event SerialPortData GetSerialPort;

        /// <summary>
        /// 获取通信参数
        /// </summary>
        public CommunicateParam Tpp
        {
            get { return m_Param; }

        }

        /// <summary>
        /// 串口接收事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sp_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // ReadExisting returns whatever has arrived so far, so it is added to the text not yet
            // taken. Every package ends with ';': each whole one is taken in turn, and a part of
            // one waits for the rest.
            received += m_SerialPort.ReadExisting();
            int end;
            while ((end = received.IndexOf(';')) != -1)
            {
                string temp = received.Substring(0, end + 1).Trim();
                received = received.Substring(end + 1);
                if (PackageType.Contains(temp))
                {
                    //处理已经接收到的包数据
                    if (this._NeedAck)
                    {
                        //回复ack信息
                        m_SerialPort.Write(ack, 0, ack.Length);
                    }
                    // Copying the event to a local before the null check keeps a listener removed on
                    // another thread from causing a null call.
                    SerialPortData handler = GetSerialPort;
                    if (handler != null && handler.GetInvocationList().Length >= 1)
                    {

                        handler.Invoke(temp);
                    }
                    else
                    {
                        // NAK is sent only when no listener is attached. If acknowledgement is on, the
                        // device has already received an ACK for the same message just before it.
                        m_SerialPort.Write(nak, 0, nak.Length);
                    }
                }
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="portName">串口号</param>
        public TSSerialPort(string portName)
        {
            //串口初始化-设置串口名
            m_SerialPort = new SerialPort(portName);
            //串口初始化参数
            m_Param = new CommunicateParam();
            PackageType = new List<string>();
            PackageType.Add("PAC#7001;");
            PackageType.Add("PAC#7002;");
            PackageType.Add("PAC#7003;");
            PackageType.Add("PAC#7004;");
            PackageType.Add("PAC#7005;");
            PackageType.Add("PAC#7006;");
            PackageType.Add("PAC#7007;");
            PackageType.Add("PAC#7008;");
            PackageType.Add("PAC#7009;");
            PackageType.Add("PAC#7012;");
            this.ack = new byte[1];
            this.ack[0] = 0x06;
            this.nak = new byte[1];
            this.nak[0] = 0x15;
            SetSerialPort();
            //串口绑定接收回调函数
            m_SerialPort.DataReceived += new SerialDataReceivedEventHandler(sp_DataReceived);
            // A failed open is ignored here. The object is still built, and Write returns without
            // sending until Open succeeds.
            Open();//打开串口
        }

        /// <summary>
        /// 设置串口参数
        /// </summary>
        private void SetSerialPort()
        {
            // The settings from CommunicateParam are applied before the port is opened.
            m_SerialPort.Parity = m_Param.Parity;
            m_SerialPort.BaudRate = m_Param.BaudRate;
            m_SerialPort.DataBits = m_Param.DataBits;
            m_SerialPort.StopBits = m_Param.StopBits;
            _NeedAck = m_Param.Ack;

        }

        /// <summary>
        /// 设置串口参数
        /// </summary>
        /// <param name="param"></param>
        public void SetParameter(CommunicateParam param)
        {
            m_SerialPort.Parity = param.Parity;
            m_SerialPort.BaudRate = param.BaudRate;
            m_SerialPort.DataBits = param.DataBits;
            m_SerialPort.StopBits = param.StopBits;
            _NeedAck = param.Ack;

        }

        /// <summary>
        /// 打开串口
        /// </summary>
        /// <returns>创建串口的 是否成功</returns>
        public bool Open()
        {
            if (m_SerialPort == null)
            {
                return false;
            }
            if (m_SerialPort.IsOpen)
            {
                return true;
            }
            try
            {
                m_SerialPort.Open();
                // Close takes the receive handler off, so it is put back on each open, once.
                m_SerialPort.DataReceived -= new SerialDataReceivedEventHandler(sp_DataReceived);
                m_SerialPort.DataReceived += new SerialDataReceivedEventHandler(sp_DataReceived);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        /// <returns>关闭串口 是否成功</returns>
        public bool Close()
        {
            if (m_SerialPort != null)
            {
                // A new delegate for the same method still removes the existing subscription; Open
                // attaches it again.
                m_SerialPort.DataReceived -= new SerialDataReceivedEventHandler(sp_DataReceived);
                if (m_SerialPort.IsOpen)
                {
                    m_SerialPort.Close();
                }
            }
            return true;
        }

        /// <summary>
        /// 通过串口写数据
        /// </summary>
        /// <param name="data"></param>
        public void Write(string data)
        {
            // A closed port makes Write return without sending rather than throw, so callers
            // cannot tell that nothing was sent.
            if (!m_SerialPort.IsOpen)
            {
                return;
            }
            m_SerialPort.Write(data);
        }

    }

}
