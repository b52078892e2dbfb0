/*
 * Wraps a Windows serial port through the Win32 comm calls in Win32API, with Open, Read/Write and
 * a DataReceived event. Open creates the handle, sets timeouts, the event mask and the DCB line
 * settings, then starts a thread running CheckEvent. That thread blocks on the port and raises
 * DataReceived while bytes are queued. hPort is shared by every member, and its sentinel value
 * 0xffffffff means closed; IsOpen, the monitor loop and Close all depend on it. Handlers run on
 * the monitor thread, so they should read data with ReadExisting or Read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Runtime.CompilerServices;
using QUADATIA.Win32;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 串口类
    /// </summary>
    public class MySerialPort
    {
        private uint baudRate = 19200;
        /// <summary>
        /// Holds the sentinel 0xffffffff while no port is open. Open also compares the CreateFile
        /// result against it, so any other value counts as an open handle.
        /// </summary>
        private uint hPort = 0xffffffff;
        private uint ReadBuffSize = 4096;
        private string portName;
        private string newLine;
        public delegate void SerialDataReceivedEventHandler();
        private SerialDataReceivedEventHandler serialPortDataReceived;
        public event SerialDataReceivedEventHandler DataReceived
        {
            // Synchronized locks the instance, so concurrent add and remove calls cannot lose each
            // other's Delegate.Combine result.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.serialPortDataReceived = (SerialDataReceivedEventHandler)
                Delegate.Combine(this.serialPortDataReceived, value);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.serialPortDataReceived = (SerialDataReceivedEventHandler)
                Delegate.Remove(this.serialPortDataReceived,value);
            }
        }

        public MySerialPort(string portName, int baudrate)
        {
            // Goes through the property setter, so "COM3" is stored as "COM3:".
            this.PortName = portName;
            this.BaudRate = (uint)baudrate;
            this.newLine = "\r\n";
        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        public void Close()
        {
            // Clearing the mask lets a WaitCommEvent blocked in CheckEvent return. Resetting hPort
            // then ends that loop at its next IsOpen check.
            Win32API.SetCommMask(this.hPort, 0);
            Win32API.CloseHandle(this.hPort);
            this.hPort = 0xffffffff;
        }

        /// <summary>
        /// 监听线程方法(开启线程调用)
        /// </summary>
        private void CheckEvent()
        {
            uint eventValue = 0;
            uint errors = 0;
            Win32API.COMSTAT stat = new Win32API.COMSTAT();
            // Runs until Close resets hPort. Each pass blocks in WaitCommEvent until an event in
            // the mask set by Open arrives.
            while (this.IsOpen)
            {
                eventValue = 0;
                Win32API.WaitCommEvent(this.hPort, ref eventValue, IntPtr.Zero);
                stat = new Win32API.COMSTAT();
                // ClearCommError fills stat with the queue counts. The handler fires only when
                // cbInQue shows unread bytes, so an event with an empty queue is ignored.
                Win32API.ClearCommError(this.hPort, ref errors, ref stat);
                if (stat.cbInQue > 0 && this.serialPortDataReceived != null)
                {
                    this.serialPortDataReceived();
                }
            }
        }

        /// <summary>
        /// 配置串口流控等
        /// </summary>
        /// <param name="whichFlag"></param>
        /// <param name="setting"></param>
        /// <param name="dcb"></param>
        public static void SetDcbFlag(int whichFlag, int setting, ref Win32API.DCB dcb)
        {
            uint num;
            // The caller must pass a setting that fits the field's width, because it is shifted
            // but not masked before the OR.
            setting <<= whichFlag;
            // Widths are 2 bits at positions 4 and 12, 17 bits from position 15 (bits 15 to 31),
            // and 1 bit elsewhere. For example, SetDcbFlag(9, 1) clears bit 9 with ~(1 << 9) and
            // then ORs in 0x200.
            if (whichFlag == 4 || whichFlag == 12)
            {
                num = 0x3;
            }
            else if (whichFlag == 15)
            {
                num = 0x1ffff;
            }
            else
            {
                num = 0x1;
            }
            dcb.flags = dcb.flags & ~(num << whichFlag);
            dcb.flags = dcb.flags | (uint)setting;
        }

        /// <summary>
        /// 打开串口
        /// </summary>
        /// <returns></returns>
        public bool Open()
        {
            Win32API.DCB lpdcb = new Win32API.DCB();
            Win32API.COMMTIMEOUTS lpCommTimeouts = new Win32API.COMMTIMEOUTS();
            uint nError;
            uint temp;

            // On failure the user sees two message boxes, one naming the port and one with the
            // GetLastError code, and Open returns false.
            this.hPort = Win32API.CreateFile(this.PortName, 0xc0000000, 0, 0, 3, 0, 0);
            if (this.hPort == 0xffffffff)
            {
                MessageBox.Show("打开串口" + this.PortName);
                nError = Win32API.GetLastError();
                MessageBox.Show("Last Error:" + nError.ToString());
                return false;
            }

            Win32API.GetCommTimeouts(this.hPort, ref lpCommTimeouts);
            // Each total read or write timeout is a constant 1000 ms, because the per-byte
            // multiplier is 0.
            lpCommTimeouts.ReadTotalTimeoutConstant = 0x3e8;
            lpCommTimeouts.ReadTotalTimeoutMultiplier = 0;
            lpCommTimeouts.WriteTotalTimeoutMultiplier = 0;
            lpCommTimeouts.WriteTotalTimeoutConstant = 0x3e8;
            Win32API.SetCommTimeouts(this.hPort, ref lpCommTimeouts);
            Win32API.SetCommMask(this.hPort, 1);

            Win32API.GetCommState(this.hPort, ref lpdcb);
            // DCBlength must be the marshalled struct size before SetCommState will accept the
            // structure.
            lpdcb.DCBlength = Marshal.SizeOf(lpdcb);
            lpdcb.BaudRate = (int)this.BaudRate;
            // Starts from zero, so every flag not set below stays cleared. The values read by
            // GetCommState are discarded.
            lpdcb.flags = 0;
            lpdcb.ByteSize = 8;
            lpdcb.StopBits = 0;
            lpdcb.Parity = 0;
            SetDcbFlag(0, 1, ref lpdcb);
            SetDcbFlag(1, 0, ref lpdcb);
            SetDcbFlag(2, 0, ref lpdcb);
            SetDcbFlag(3, 0, ref lpdcb);
            SetDcbFlag(4, 0, ref lpdcb);
            SetDcbFlag(6, 0, ref lpdcb);
            SetDcbFlag(9, 1, ref lpdcb);
            SetDcbFlag(8, 0, ref lpdcb);
            SetDcbFlag(10, 0, ref lpdcb);
            SetDcbFlag(11, 0, ref lpdcb);
            SetDcbFlag(12, 0, ref lpdcb);
            SetDcbFlag(14, 0, ref lpdcb);
            lpdcb.wReserved = 0;
            lpdcb.XonLim = 0;
            lpdcb.XoffLim = 0;
            lpdcb.XonChar = 0;
            lpdcb.XoffChar = 0;
            lpdcb.ErrorChar = 0;
            lpdcb.EofChar = 0;
            lpdcb.EvtChar = 0;
            lpdcb.wReserved1 = 0;
            if (!Win32API.SetCommState(this.hPort, ref lpdcb))
            {
                temp = Win32API.GetLastError();
                MessageBox.Show("Last Error:" + temp.ToString());
                // The port was opened above; it is let go again, so it is neither held nor open.
                this.Close();
                return false;
            }
            //分配哨兵线程1用来接收数据
            Thread portMonitor = new Thread(new ThreadStart(this.CheckEvent));
            portMonitor.Start();
            return true;
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="startPos"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public int Read(byte[] buffer, int startPos, int count)
        {
            uint eventValue = 0;
            Win32API.COMSTAT comstat = new Win32API.COMSTAT();
            byte[] buff;
            Win32API.ClearCommError(this.hPort, ref eventValue, ref comstat);
            buff = new byte[count];
            // count is passed by ref, so it comes back as the number of bytes actually read, which
            // can be fewer after the 1000 ms timeout. Only that many bytes are copied to buffer at
            // startPos, and that number is returned.
            Win32API.ReadFile(this.hPort, buff, count, ref count, IntPtr.Zero);
            Array.Copy(buff, 0, buffer, startPos, count);
            return count;
        }

        /// <summary>
        /// 读取串口数据作为字符串返回
        /// </summary>
        /// <returns></returns>
        public string ReadExisting()
        {
            int bytesToRead = this.BytesToRead;
            byte[] buffer;
            if (bytesToRead > 0)
            {
                buffer = new byte[bytesToRead];
                // If fewer bytes arrive than BytesToRead reported, the partial data is dropped and
                // an empty string is returned.
                if (this.Read(buffer, 0, buffer.Length) == bytesToRead)
                {
                    return Encoding.ASCII.GetString(buffer, 0, buffer.Length);
                }
            }
            return string.Empty;
        }

        public void Write(string strWrite)
        {         
            // ASCII encoding turns any non-ASCII character into '?' before it is sent.
            byte[] buffer = Encoding.ASCII.GetBytes(strWrite);
            this.Write(buffer, 0, buffer.Length);
        }

        public void WriteLine(string line)
        {
            this.Write(line + this.NewLine);
        }

        public void Write(byte[] buffer, int startPos, int count)
        {
            uint eventValue = 0;
            Win32API.COMSTAT comstat;
            comstat = new Win32API.COMSTAT();
            Win32API.ClearCommError(this.hPort, ref eventValue, ref comstat);
            //向串口写数据
            Win32API.WriteFile(this.hPort, buffer, count, ref count, IntPtr.Zero);
        }

        public uint BaudRate
        {
            get
            {
                return this.baudRate;
            }
            set
            {
                this.baudRate = value;
            }
        }

        public int BytesToRead
        {
            get
            {
                uint eventValue = 0;
                Win32API.COMSTAT comstat = new Win32API.COMSTAT();
                // ClearCommError also clears any pending line error state. cbInQue is the count of
                // received bytes not yet read.
                Win32API.ClearCommError(this.hPort, ref eventValue, ref comstat);
                return comstat.cbInQue;
            }
        }

        public void DiscardInBuffer()
        {
            // Discards the driver's queued input using purge flag 8.
            Win32API.PurgeComm(this.hPort, 8);
        }

        public bool IsOpen
        {
            get
            {
                return (this.hPort != 0xffffffff);
            }
        }

        public string NewLine
        {
            get
            {
                return this.newLine;
            }
            set
            {
                this.newLine = value;
            }
        }

        public string PortName
        {
            get
            {
                return this.portName;
            }
            set
            {
                this.portName = value;
                // Ensures the trailing colon, so "COM1" and "COM1:" both end up as "COM1:". A null
                // value throws here at EndsWith.
                if (!this.portName.EndsWith(":"))
                {
                    this.portName = this.portName + ":";
                }
            }
        }
         //串口读入缓存大小
        public uint ReadBufferSize
        {
            set
            {
                this.ReadBuffSize = value;
                // Applies at once to the current handle, with the output queue fixed at 2048.
                // Since hPort holds the sentinel before Open, set this after opening.
                Win32API.SetupComm(this.hPort, this.ReadBuffSize,2048);
            }
            get
            {
                return this.ReadBuffSize;
            }
        }
    }
}
