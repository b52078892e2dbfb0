/*
 * Opens and closes Bluetooth serial links to devices through an ICommunication port, with separate
 * routines for several hardware setups. Each open routine sends text commands and waits for a
 * reply string. Some replies are matched inline by SendCommand, and others arrive through a
 * data-received handler that appends incoming text to a shared static buffer and raises a static
 * flag. The open routine polls that flag once a second until it is set or a retry limit runs out.
 * Because all state is static, only one open sequence should run at a time.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using QUADATIA;

namespace QUADATIA.CommunicationLibrary
{
    public sealed class BTSerialNoUI
    {
        /// <summary>
        /// Tracks the STM connect handshake; OnSTMDataReceived does nothing while this is None.
        /// </summary>
        private enum SerialState
        {
            None = 0,
            Opened = 1,
            Closed = 2,
            Connecting = 3
        }

        /// <summary>
        /// Tracks the IC handshake; OnICDataReceived moves a Wait value to its matching acked value
        /// when a reply arrives.
        /// </summary>
        private enum SerialStep
        {
            None = 0,
            WaitCommandAck = 1,
            CommandAcked = 2,
            WaitSettingAck = 4,
            SettingAcked = 5,
            WaitConnect = 6,
            Connected = 7
        }

        private static SerialState m_serialState;
        private static int m_retryCount;
        private static string device;
        private static bool bIsWM;
        private static string m_address;
        /// <summary>
        /// Receive buffer shared by both data handlers; each open routine clears it before handing
        /// it to a handler.
        /// </summary>
        private static StringBuilder m_StrReceived;
        private static ICommunication m_commDev;
        /// <summary>
        /// Set to true by a data handler and polled by the open routines; m_connectFailed is the
        /// STM handler's give-up signal.
        /// </summary>
        private static bool m_connected;
        private static bool m_connectFailed;
        private static SerialStep m_lastreceivestep;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SendCommand(ICommunication comm, string send, string ack, int sendtime, int waitackms, CommTransStatus cts)
        {
            StringBuilder builder;
            double tickCount;
            try
            {
                CommTransStatus.RunMode mode = cts.Mode;
                cts.Mode = CommTransStatus.RunMode.Command;
                // Does not send while another read is still in progress; gives up after 500 ms.
                if (!WaitCommSingel(500, cts))
                {
                    cts.Mode = mode;
                    return false;
                }
                builder = new StringBuilder(0x400);
                for (int num2 = 0; num2 < sendtime; num2++)
                {
                    comm.Write(send);
                    tickCount = Environment.TickCount;
                    while ((Environment.TickCount - tickCount) < waitackms)
                    {
                        builder.Append(comm.ReadExisting());
                        // Searches the whole accumulated text, so an ack split across reads, or
                        // one that arrived after an earlier write, still counts.
                        if (builder.ToString().IndexOf(ack) != -1)
                        {
                            return true;
                        }
                        Thread.Sleep(10);
                    }
                }
                return false;
            }
            finally
            {
                // Runs on every exit, including the early return above, so the status always ends
                // in Data mode.
                cts.Mode = CommTransStatus.RunMode.Data;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Open_IC(ICommunication comm, CommTransStatus cts, string address)
        {
            bool flag = false;
            int num;
            CommTransStatus.RunMode mode;
            ZCore.CloseBT();
            ZCore.OpenBT();
            m_address = address;
            m_commDev = comm;
            // Appends "RFCOMM" to the port and keeps the rate. For example, "COM5,9600" becomes
            // "COM5RFCOMM,9600".
            string[] setting = m_commDev.DeviceSetting.Split(",".ToCharArray());
            m_commDev.DeviceSetting = setting[0] + "RFCOMM," + setting[1];
            for (num = 0; num < 2; num++)
            {
                m_commDev.Open();
                if (!m_commDev.IsOpen)
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    ZCore.CloseBT();
                    return false;
                }
                // Removes the handler so that SendCommand reads the port directly, without the
                // handler also consuming the data.
                m_commDev.DataReceived -= new DataReceiveEventHandler(OnICDataReceived);
                // Waits 3 s after opening before sending S32; each S32 attempt allows 3 writes of
                // 1.5 s each.
                Thread.Sleep(0xbb8);
                if (SendCommand(m_commDev, "S32", "OK", 3, 0x5dc, cts))
                {
                    flag = true;
                    break;
                }
                m_commDev.Close();
            }
            if (!flag)
            {
                m_commDev.Close();
                ZCore.CloseBT();
                return false;
            }
            mode = cts.Mode;
            cts.Mode = CommTransStatus.RunMode.Command;
            if (!WaitCommSingel(500, cts))
            {
                cts.Mode = mode;
                m_commDev.Close();
                ZCore.CloseBT();
                return false;
            }
            m_lastreceivestep = SerialStep.WaitConnect;
            m_connected = false;
            // The buffer is cleared before the handler is attached, so an OK left over from S32
            // cannot count as a connect reply.
            m_StrReceived.Remove(0, m_StrReceived.Length);
            m_commDev.DataReceived += new DataReceiveEventHandler(OnICDataReceived);
            Thread.Sleep(0x3e8);
            m_commDev.Write(string.Format("{0}", m_address));
            int wait = 0;
            // Polls once a second; the loop exits after 10 sleeps when wait reaches 11.
            while (!m_connected)
            {
                wait++;
                if (wait > 10)
                {
                    break;
                }
                Thread.Sleep(0x3e8);
            }
            if (!m_connected)
            {
                m_commDev.Close();
                ZCore.CloseBT();
                return false;
            }
            m_commDev.DataReceived -= new DataReceiveEventHandler(OnICDataReceived);
            cts.Mode = CommTransStatus.RunMode.Data;
            if (!SendCommand(m_commDev, "SM,1", "OK", 1, 0x3e8, cts))
            {
                m_commDev.Close();
                ZCore.CloseBT();
                return false;
            }
            // Reset so that a later handshake does not start out as already connected.
            m_connected = false;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Open_STM_BT(ICommunication comm, CommTransStatus cts, string address)
        {
            bool flag;
            int num;
            m_address = address;
            m_commDev = comm;
            m_commDev.Open();
            BTSerial.ResetBT();
            if (!m_commDev.IsOpen)
            {
                return false;
            }
            // Up to 6 writes with 1 s each for the OK.
            flag = SendCommand(m_commDev, "DA,A000", "OK", 6, 0x3e8, cts);
            if (!flag)
            {
                return false;
            }
            if (!SendCommand(m_commDev, "ST,10", "OK", 3, 0x3e8, cts))
            {
                return false;
            }
            BTSerial.ResetBT();
            m_commDev.DataReceived += new DataReceiveEventHandler(OnSTMDataReceived);
            Thread.Sleep(0x3e8);
            ConnectSTMBT(address);
            num = 0;
            // Non-short-circuit & evaluates both flags; the loop ends when either flag is set or
            // the count passes 15.
            while (!m_connected & !m_connectFailed)
            {
                num++;
                if (num > 15)
                {
                    break;
                }
                Thread.Sleep(0x3e8);
            }
            if (m_connected)
            {
                return true;
            }
            if (m_connectFailed)
            {
                m_connectFailed = false;
            }
            else
            {
                m_serialState = SerialState.None;
                m_commDev.DataReceived -= new DataReceiveEventHandler(OnSTMDataReceived);
                m_StrReceived.Remove(0, m_StrReceived.Length);
                m_commDev.Close();
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ConnectSTMBT(string address)
        {
            m_serialState = SerialState.Connecting;
            m_connected = false;
            m_connectFailed = false;
            m_retryCount = 0;
            // An empty line goes first, ahead of the command.
            m_commDev.WriteLine("");
            if (!bIsWM)
            {
                m_commDev.WriteLine("AT+CONN1," + address);
                return;
            }
            m_commDev.WriteLine("ATD1" + address);
            Thread.Sleep(0x3e8);
            m_commDev.WriteLine("AT+OPEN");
            Thread.Sleep(0x3e8);
            m_commDev.WriteLine("AT+DISC");
            Thread.Sleep(0x3e8);
            m_commDev.WriteLine("AT+FACT");
            Thread.Sleep(0x3e8);
            BTSerial.ResetBT();
            Thread.Sleep(0x3e8);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnSTMDataReceived(object sender, int count)
        {
            int start;
            int index;
            string strReceived;
            if (m_serialState == SerialState.None)
            {
                return;
            }
            start = 0;
            m_StrReceived.Append(m_commDev.ReadExisting());
            strReceived = m_StrReceived.ToString();
            // Text that arrives outside Connecting is still buffered but not examined.
            if (m_serialState != SerialState.Connecting)
            {
                return;
            }
            if (bIsWM)
            {
                index = strReceived.IndexOf("999");
            }
            else
            {
                start = strReceived.IndexOf("AT+CONN1," + m_address);
                if (start == -1)
                {
                    return;
                }
                index = strReceived.IndexOf("999", start);
            }
            if (index != -1)
            {
                m_retryCount = 0;
                m_connected = true;
                m_StrReceived.Remove(0, m_StrReceived.Length);
                m_commDev.DataReceived -= new DataReceiveEventHandler(OnSTMDataReceived);
                return;
            }
            // The search starts at the echo position, so an error marker from before the command
            // is ignored.
            index = strReceived.IndexOf(": ", start);
            if (index == -1)
            {
                return;
            }
            m_retryCount++;
            m_StrReceived.Remove(0, m_StrReceived.Length);
            // Retries 1 to 8 resend the connect command (bIsWM only waits). The ninth failure sets
            // m_connectFailed, which ends the poll in Open_STM_BT.
            if (m_retryCount <= 8)
            {
                if (!bIsWM)
                {
                    m_commDev.WriteLine("AT+CONN1," + m_address);
                }
                return;
            }
            m_serialState = SerialState.None;
            m_connectFailed = true;
            m_StrReceived.Remove(0, m_StrReceived.Length);
            m_commDev.DataReceived -= new DataReceiveEventHandler(OnSTMDataReceived);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnICDataReceived(object sender, int count)
        {
            string strReceived;
            int index;
            if (m_lastreceivestep == SerialStep.None)
            {
                return;
            }
            m_StrReceived.Append(m_commDev.ReadExisting());
            strReceived = m_StrReceived.ToString();
            index = strReceived.IndexOf("OK");
            if (index == -1)
            {
                index = strReceived.IndexOf("END");
            }
            if (index == -1)
            {
                return;
            }
            switch (m_lastreceivestep)
            {
                case SerialStep.WaitCommandAck:
                    m_lastreceivestep = SerialStep.CommandAcked;
                    break;

                case SerialStep.WaitSettingAck:
                    m_lastreceivestep = SerialStep.SettingAcked;
                    break;

                case SerialStep.WaitConnect:
                    m_lastreceivestep = SerialStep.Connected;
                    m_connected = true;
                    m_commDev.DataReceived -= new DataReceiveEventHandler(OnICDataReceived);
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Close_STM_BT(ICommunication comm, CommTransStatus cts)
        {
            BTSerial.ResetBT();
            Thread.Sleep(0x3e8);
            SendCommand(comm, "ST,10", "OK", 5, 0xbb8, cts);
            Thread.Sleep(0x3e8);
            BTSerial.CloseBT();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool WaitCommSingel(int timeout, CommTransStatus cts)
        {
            int tickCount = Environment.TickCount;
            while (cts.Status == CommTransStatus.RunStatus.Reading)
            {
                if ((Environment.TickCount - tickCount) >= timeout)
                {
                    break;
                }
                Thread.Sleep(10);
            }
            return (cts.Status != CommTransStatus.RunStatus.Reading);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Open_Q5(ICommunication comm, CommTransStatus cts)
        {
            ZCore.OpenBT();
            BTSerial.Open_IC(comm, cts);
            if (!comm.IsOpen)
            {
                ZCore.CloseBT();
            }
            return comm.IsOpen;
        }

        /// <summary>
        /// 打开CF卡蓝牙：它是一个虚拟串口，按设置直接打开即可。
        /// </summary>
        public static bool Open_CF(ICommunication comm)
        {
            // An already-open port is kept as it is and not reopened.
            if (!comm.IsOpen)
                comm.Open();
            return comm.IsOpen;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Close_Q5()
        {
            // Always returns true; only the Bluetooth power is switched off.
            ZCore.CloseBT();
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TestQ5(ref string ID)
        {
            try
            {
                ID = ZCore.Instance.ID;
                return (ZCore.Instance.ID.Length > 0);
            }
            catch (Exception exception)
            {
                QUADATIA_IO.AppendStringToFile(QUADATIA_IO.CurrentPath + @"\Debug.txt", "BTSerialNoUI:" + exception.Message + "\r\n" + exception.StackTrace + "\r\n");
                return false;
            }
        }

        static BTSerialNoUI()
        {
            m_serialState = SerialState.None;
            m_retryCount = 0;
            device = string.Empty;
            bIsWM = true;
            m_address = string.Empty;
            m_StrReceived = new StringBuilder(0x800);
            m_connected = false;
            m_connectFailed = false;
            m_lastreceivestep = SerialStep.None;
        }
    }
}
