/*
 * Static helpers that power the Bluetooth module on and off through ZCore and drive it over a
 * serial link with a send-and-wait-for-acknowledgement pattern. The receiver type from
 * ZCore.Instance.QSeriesType decides whether the module may be switched at all; other types throw
 * NotSupportedException. SendCommand is the core step: it puts the shared CommTransStatus into
 * Command mode, waits for any read in progress to end, resends until the ack text appears, and
 * leaves the mode as Data. Open_IC, Open_STM_BT and Close_STM_BT chain these commands with search
 * dialogs in a fixed order: open port, get an acknowledged command, show the dialog, then send the
 * closing command.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Threading;


namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 蓝牙串口
    /// </summary>
   public sealed class BTSerial
    {
        /// <summary>
        /// 重置蓝牙
        /// </summary>
        /// <returns></returns>
        public static int ResetBT()
        {
            ZCore.QType LType = ZCore.Instance.QSeriesType;
            // Only the first group of types is closed, paused 500 ms and reopened; every other
            // value, listed or not, reaches default and throws.
            switch (LType)
            {
                case ZCore.QType.Q5B:
                case ZCore.QType.Q1B:
                case ZCore.QType.QM1:
                case ZCore.QType.QM3:
                case ZCore.QType.QM3P:
                case ZCore.QType.IH10:
                case ZCore.QType.Q6:
                case ZCore.QType.Q8:
                case ZCore.QType.A8:
                case ZCore.QType.Q9H:
                case ZCore.QType.Q8H:
                case ZCore.QType.Q6H:
                case ZCore.QType.Q5H:
                case ZCore.QType.Q1H:
                case ZCore.QType.QM1H:
                case ZCore.QType.QM3H:
                case ZCore.QType.QMPH:
                case ZCore.QType.QStar5:
                case ZCore.QType.QStar6:
                case ZCore.QType.QStar8:
                case ZCore.QType.iHand18B:
                    ZCore.CloseBT();
                    Thread.Sleep(500);
                    ZCore.OpenBT();
                    break;
                // These cases add nothing over default; each of them throws the same exception.
                case ZCore.QType.Init:
                case ZCore.QType.Unknow:
                case ZCore.QType.QSeries:
                case ZCore.QType.Q1A:
                case ZCore.QType.QminiM1:
                case ZCore.QType.QminiM3:
                case ZCore.QType.QminiMR:
                case ZCore.QType.QminiML:
                case ZCore.QType.QminiMT:
                case ZCore.QType.QminiMD:
                case ZCore.QType.QminiMP:
                case ZCore.QType.QminiM1E:
                case ZCore.QType.QminiM3E:
                case ZCore.QType.QminiMTE:
                case ZCore.QType.QminiMPE:
                case ZCore.QType.QminiMGG1:
                case ZCore.QType.QminiMGG3:
                case ZCore.QType.QminiMGGR:
                case ZCore.QType.QminiMGGL:
                case ZCore.QType.QminiMTGG:
                case ZCore.QType.QminiMGGD:
                case ZCore.QType.QCoolI3:
                case ZCore.QType.QCoolI5:
                case ZCore.QType.QCoolI7:
                case ZCore.QType.QpadX3:
                case ZCore.QType.QpadXR:
                case ZCore.QType.QpadXT:
                default: throw new NotSupportedException("新型接收机无需使用蓝牙模块");
            }
            // The result is always 1; failure is reported only by the exception.
            return 1;
        }

        /// <summary>
        /// 关闭蓝牙
        /// </summary>
        /// <returns></returns>
        public static int CloseBT()
        {
            ZCore.QType LType = ZCore.Instance.QSeriesType;
            // Same type split as ResetBT, but the module is only closed, not reopened.
            switch (LType)
            {
                case ZCore.QType.Q5B:
                case ZCore.QType.Q1B:
                case ZCore.QType.QM1:
                case ZCore.QType.QM3:
                case ZCore.QType.QM3P:
                case ZCore.QType.IH10:
                case ZCore.QType.Q6:
                case ZCore.QType.Q8:
                case ZCore.QType.A8:
                case ZCore.QType.Q9H:
                case ZCore.QType.Q8H:
                case ZCore.QType.Q6H:
                case ZCore.QType.Q5H:
                case ZCore.QType.Q1H:
                case ZCore.QType.QM1H:
                case ZCore.QType.QM3H:
                case ZCore.QType.QMPH:
                case ZCore.QType.QStar5:
                case ZCore.QType.QStar6:
                case ZCore.QType.QStar8:
                case ZCore.QType.iHand18B:
                    ZCore.CloseBT();
                    break;
                case ZCore.QType.Init:
                case ZCore.QType.Unknow:
                case ZCore.QType.QSeries:
                case ZCore.QType.Q1A:
                case ZCore.QType.QminiM1:
                case ZCore.QType.QminiM3:
                case ZCore.QType.QminiMR:
                case ZCore.QType.QminiML:
                case ZCore.QType.QminiMT:
                case ZCore.QType.QminiMD:
                case ZCore.QType.QminiMP:
                case ZCore.QType.QminiM1E:
                case ZCore.QType.QminiM3E:
                case ZCore.QType.QminiMTE:
                case ZCore.QType.QminiMPE:
                case ZCore.QType.QminiMGG1:
                case ZCore.QType.QminiMGG3:
                case ZCore.QType.QminiMGGR:
                case ZCore.QType.QminiMGGL:
                case ZCore.QType.QminiMTGG:
                case ZCore.QType.QminiMGGD:
                case ZCore.QType.QCoolI3:
                case ZCore.QType.QCoolI5:
                case ZCore.QType.QCoolI7:
                case ZCore.QType.QpadX3:
                case ZCore.QType.QpadXR:
                case ZCore.QType.QpadXT:
                default: throw new NotSupportedException("新型接收机无需使用蓝牙模块");
            }
            return 1;
        }

        /// <summary>
        /// 发送命令并等待特征串应答
        /// </summary>
        /// <param name="comm">串口</param>
        /// <param name="send">准备发送的字符串</param>
        /// <param name="ack">应答字符串</param>
        /// <param name="sendtime">尝试发送的次数</param>
        /// <param name="waitackms">每次发送命令后的等待时间(毫秒)</param>
        /// <param name="cts">串口通讯状态</param>
        /// <returns>指令应答正确返回true,其他情况(超出最大尝试次数,超出最大等待时间,应答字符串与期望不同)返回false</returns>
        public static bool SendCommand(ICommunication comm, string send, string ack, int sendtime, int waitackms, CommTransStatus cts)
        {
            bool reval = false;
            try
            {
                CommTransStatus.RunMode oldmod = cts.Mode;
                StringBuilder ReceiverString;
                int times;
                double tickcount;
                cts.Mode = CommTransStatus.RunMode.Command;
                // If a read is still running after 500 ms, nothing is sent and false is returned.
                if (!WaitCommSingel(500, cts))
                {
                    cts.Mode = oldmod;
                    return false;
                }
                // The buffer is never cleared between attempts, so replies from earlier sends
                // still count. With sendtime 3 and waitackms 1500 there are at most 3 writes, each
                // polled every 10 ms for up to 1500 ms, about 4.5 s in the worst case.
                ReceiverString = new StringBuilder(1024);
                times = 0;
                while (times < sendtime)
                {
                    comm.Write(send);//发送数
                    tickcount = Environment.TickCount;
                    while (Environment.TickCount - tickcount < waitackms)
                    {
                        ReceiverString.Append(comm.ReadExisting());
                        // An empty ack matches on the first poll, since IndexOf of an empty string
                        // returns 0.
                        if (ReceiverString.ToString().IndexOf(ack) != -1)
                        {
                            reval = true;
                            break;//找到正确的返回字符
                        }
                        Thread.Sleep(10);
                    }
                    if (reval)
                        break;
                    times++;
                }
            }
            finally
            {
                // Runs on every exit, including the early return above, so the mode always ends as
                // Data rather than the saved oldmod.
                cts.Mode = CommTransStatus.RunMode.Data;
            }
            return reval;
        }

        /// <summary>
        /// 蓝牙搜索操作
        /// </summary>
        /// <param name="comm">电子手簿接收机串口</param>
        /// <param name="cts">串口状态</param>
        /// <returns></returns>
        public static bool Open_IC(ICommunication comm, CommTransStatus cts)
        {
            bool reValu;
            CommTransStatus.RunMode oldmod;

            // The cursor is reset on the return paths below that follow a failed open or
            // handshake.
            Cursor.Current = Cursors.WaitCursor;
            // Keeps only the port of the setting and forces the rate to 9600, e.g. "COM5,115200"
            // becomes "COM5,9600".
            comm.DeviceSetting = comm.DeviceSetting.Split(GPSXml.Split_s.ToCharArray())[0] + GPSXml.Split_s + "9600";
            reValu = false;
            // Up to two rounds: open the port, wait 3 s, then try the XD0 handshake up to 3 times
            // at 1500 ms each. The port is closed before the next round.
            int cnt = 0;
            while (cnt < 2)
            {
                comm.Open();//打开端口
                // If the port cannot be opened, there is no second round.
                if (!comm.IsOpen)
                {
                    Cursor.Current = Cursors.Default;
                    return false;
                }
                Thread.Sleep(3000);
                if (SendCommand(comm, "!$%XD0", "#!$OK", 3, 1500, cts))
                {
                    reValu = true;
                    break;
                }
                comm.Close();
                cnt++;
            }
            if (!reValu)
            {
                Cursor.Current = Cursors.Default;
                return false;
            }

            // Command mode is held while the search dialog runs, once any pending read has ended.
            oldmod = cts.Mode;
            cts.Mode = CommTransStatus.RunMode.Command;
            if (!WaitCommSingel(500, cts))
            {
                cts.Mode = oldmod;
                return false;
            }
            Cursor.Current = Cursors.Default;

            using (frmBTSearch gfrmBTSearch = new frmBTSearch(comm))
            {
                // A cancelled search closes the port and returns to Data mode.
                if (gfrmBTSearch.ShowDialog() != DialogResult.OK)
                {
                    comm.Close();
                    cts.Mode = CommTransStatus.RunMode.Data;
                    return false;
                }
            }
            // Set to Data first; SendCommand switches to Command itself and back to Data when
            // done.
            cts.Mode = CommTransStatus.RunMode.Data;
            // A single XD3 attempt with 1000 ms to reply; on success the port stays open for the
            // caller.
            if (SendCommand(comm, "!$%XD3", "#!$OK", 1, 1000, cts))
            {
                return true;
            }

            comm.Close();
            return false;
        }

        /// <summary>
        /// 连接Q5蓝牙打印机
        /// </summary>
        /// <param name="comm"></param>
        /// <param name="cts"></param>
        /// <returns></returns>
        public static bool Open_Q5(ICommunication comm, CommTransStatus cts)
        {
            //直接打开指定蓝牙打印机
            ZCore.OpenBT();
            //打开指定蓝牙打印机
            Open_IC(comm, cts);
            // The result of Open_IC is not used; success is judged only by whether the port ended
            // up open.
            if (!comm.IsOpen)
            {
                //关闭蓝牙打印机
                ZCore.CloseBT();
            }
            return comm.IsOpen;
        }

        /// <summary>
        /// 打开CF卡蓝牙：它是一个虚拟串口，按设置直接打开即可。
        /// </summary>
        public static bool Open_CF(ICommunication comm)
        {
            // Opening happens only when needed, so a call on an already open port just reports
            // true.
            if (!comm.IsOpen)
                comm.Open();
            return comm.IsOpen;
        }

        /// <summary>
        /// Always returns true; the close call gives no result to report.
        /// </summary>
        public static bool Close_Q5()
        {
            ZCore.CloseBT();
            return true;
        }

        public static bool TestQ5(ref string ID)
        {
            ID = ZCore.Instance.ID;
            // A null ID would throw here; an empty ID gives false.
            return ZCore.Instance.ID.Length > 0 ? true : false;
        }

        /// <summary>
        /// 打开内置蓝牙
        /// </summary>
        /// <param name="comm"></param>
        /// <param name="cts"></param>
        /// <returns></returns>
        public static bool Open_STM_BT(ICommunication comm, CommTransStatus cts)
        {
            // The port is opened before ResetBT, and ResetBT throws for receiver types without the
            // module.
            bool reValu = false;
            Cursor.Current = Cursors.WaitCursor;
            comm.Open();//打开端口
            ResetBT();
            Cursor.Current = Cursors.Default;
            if (!comm.IsOpen)
                return false;

            // The padded command is "!$%BD000". It gets up to 6 tries, each with 1000 ms to reply.
            reValu = SendCommand(comm, "!$%BD".PadRight(8, '0'), "#!$OK", 6, 1000, cts);//搜索连接的蓝牙设备
            if (!reValu)
                return false;
            // On either failed command the method returns false with the port still open.
            if (!SendCommand(comm, "!$%BR", "#!$OK", 3, 1000, cts))
                return false;

            // The module is reset again before the search dialog, and the dialog's OK decides the
            // result.
            ResetBT();
            using (frmBTSearch_STM gfrmBTSearch = new frmBTSearch_STM(comm))
            {
                return gfrmBTSearch.ShowDialog() == DialogResult.OK;
            }
        }

        /// <summary>
        /// 关闭内置蓝牙
        /// </summary>
        /// <param name="comm"></param>
        /// <param name="cts"></param>
        public static void Close_STM_BT(ICommunication comm, CommTransStatus cts)
        {
            // The BR command is sent only if the port is still open. It gets up to 5 tries of 3000
            // ms, and its reply is ignored. The port itself is not closed here.
            ResetBT();
            Thread.Sleep(1000);
            if (comm.IsOpen)
            {
                SendCommand(comm, "!$%BR", "#!$OK", 5, 3000, cts);
            }
            Thread.Sleep(1000);
            CloseBT();
        }

        #region 专用工具过程

        /// <summary>
        /// 关闭GPRS通讯
        /// </summary>
        public static void CloseGPRS()
        {
            // On any other platform this does nothing.
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
                ZCore.CloseGprs();
        }

        /// <summary>
        /// 等待通讯状态到达Reading后,等待完成信息包
        /// </summary>
		/// <param name="timeout">超时时间</param>
        /// <param name="cts">串口状态</param>
        public static bool WaitCommSingel(int timeout, CommTransStatus cts)
        {
            // Polls every 10 ms. With timeout 500 this is about 50 checks before giving up. If the
            // status is not Reading at the start, it returns true at once.
            int count = Environment.TickCount;
            while (cts.Status == CommTransStatus.RunStatus.Reading)
            {
                if (Environment.TickCount - count >= timeout)
                    break;
                Thread.Sleep(10);
            }
            // True only when the status has left Reading. A timeout of 0 returns false at once
            // while a read is active.
            return (cts.Status != CommTransStatus.RunStatus.Reading);
        }
        #endregion
    }
}
