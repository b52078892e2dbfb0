/*
 * Handles the receiver's cellular network link: reading the controller's command set, polling link
 * status, fetching and choosing correction source nodes, reading signal quality, setting up the
 * APN and server, and switching network mode. Binary commands are built by ConstructCommand and
 * send an empty or small payload. A reply counts only if it repeats the sent command's first four
 * header bytes, has its full length in the buffer and passes the XOR check on its last byte.
 * Text-mode steps go through SendCommand, TD and regex matches on TempString. All binary exchanges
 * share and overwrite receiveBuffer, and Setting.GetVersion() at 5.1 splits the binary path from
 * the older text path.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace QUADATIA.CommunicationLibrary
{
    public partial class ProtocolQuadatiaGps : Protocol<QuadatiaGpsData>
    {
        /// <summary>
        /// 是否是A0以及后续的彩屏设备
        /// </summary>
        /// <returns></returns>
        public bool isA10()
        {
            // A missing Setting is reported as not an A10 device instead of throwing.
            if (Setting == null)
            {
                return false;
            }
            return Setting.isA10();
        }

        /// <summary>
        /// 是否台电V60,用于屏幕导航模式
        /// </summary>
        /// <returns></returns>
        public bool isV60()
        {
            // Same null guard as isA10, so callers can ask before the device settings are loaded.
            if (Setting == null)
            {
                return false;
            }
            return Setting.isV60();
        }
        /// <summary>
        /// 获取主机报告的控制器支持的指令列表
        /// </summary>
        /// <returns></returns>
        public bool GetSupportCmdList()
        {
            // Setting must already be set here. Firmware below 5.1 is not queried and counts as
            // success, leaving CommandSet unchanged.
            if (Setting.GetVersion() < 5.1)
            {
                return true;
            }
            //获取命令集版本
            byte[] cmd = ConstructCommand(World.CmdSupport, new byte[] { });
            if (!SendQuadatiaCommand(cmd, receiveBuffer, 4000, 2000))
            {
                return false;
            }
            // Reply bytes 6 to 8 hold the three support-flag groups. They are read only after
            // SendQuadatiaCommand has filled receiveBuffer with a reply.
            Setting.CommandSet.data0 = (SupportCommand.SCL0)receiveBuffer[6];
            Setting.CommandSet.data1 = (SupportCommand.SCL1)receiveBuffer[7];
            Setting.CommandSet.data2 = (SupportCommand.SCL2)receiveBuffer[8];
            Setting.IsLowVersion = true;
            return true;
        }
        /// <summary>
        /// 查询GPRS链接状态
        /// </summary>
        /// <returns></returns>
        public bool Gprs_GetLinkStatus()
        {
            try
            {
                List<byte> lstBuffer = new List<byte>(4096);

                int StartIndex = 0;
                int CommandLength = 0;
                byte[] buffer = null;
                byte[] CommandRecv = ConstructCommand(World.CmdGPRSStatus, new byte[] { });
                // The outer loop only checks its 30 s limit between passes, and each pass can poll
                // for up to 20 s. A second send at about 20 s can therefore run until about 40 s
                // in all.
                double dStart = TDX.GetTickCount();
                double d;

                while (TDX.GetTickCount() - dStart < 30 * 1000)
                {
                    // The status command is sent again at the start of each pass. Bytes already
                    // gathered in lstBuffer are kept, so a late reply to an earlier send can still
                    // be matched.
                    SendBytes(CommandRecv, 0, CommandRecv.Length);

                    d = TDX.GetTickCount();

                    while (TDX.GetTickCount() - d < 20 * 1000)
                    {
                        // The loop polls without sleeping while no bytes are waiting.
                        int availableCount = AvailableBytes(_comm);
                        if (availableCount <= 0)
                        {
                            continue;
                        }

                        buffer = new byte[availableCount];
                        Recevice(buffer, 0, availableCount);
                        lstBuffer.AddRange(buffer);

                        // Each new chunk restarts the scan from index 0 over everything gathered
                        // so far. A candidate needs at least 6 bytes left, so a partial header
                        // waits for more data.
                        for (StartIndex = 0; StartIndex < lstBuffer.Count; StartIndex++)
                        {
                            if (lstBuffer.Count - StartIndex < 6)
                            {
                                break;
                            }
                            if (lstBuffer[StartIndex] == CommandRecv[0] && lstBuffer[StartIndex + 1] == CommandRecv[1]
                                && lstBuffer[StartIndex + 2] == CommandRecv[2] && lstBuffer[StartIndex + 3] == CommandRecv[3])
                            {
                                // The frame length comes from the bytes at the header start. A
                                // value over 666 is treated as a corrupt frame and everything
                                // gathered is dropped.
                                CommandLength = BytesToInt(lstBuffer, StartIndex);

                                if (CommandLength > 666)
                                {
                                    lstBuffer.Clear();
                                    break;
                                }
                                if (lstBuffer.Count - StartIndex >= CommandLength)
                                {
                                    Array.Clear(receiveBuffer, 0, receiveBuffer.Length);
                                    TDX.CopyBytes(lstBuffer.ToArray(), StartIndex, receiveBuffer, 0, CommandLength);

                                    // The XOR over the copied frame must equal its last byte.
                                    // Example: CommandLength 10 compares against receiveBuffer[9].
                                    if (TDX.CalcXor(receiveBuffer) == receiveBuffer[CommandLength - 1])
                                    {
                                        // Status byte 6 equal to 1 means the link is up. Any other
                                        // valid reply is removed together with the bytes before
                                        // it, and scanning goes on in case a later reply follows.
                                        if (receiveBuffer[6] == 0x01)
                                            return true;
                                        lstBuffer.RemoveRange(0, StartIndex + CommandLength);
                                        continue;
                                    }
                                    Array.Clear(receiveBuffer, 0, receiveBuffer.Length);
                                }
                            }
                        }
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        public bool Gprs_GetSourcenodes(ref List<CorsNode> corsNodes)
        {
            try
            {
                // Without binary command support the list is left untouched and the call still
                // reports success.
                if (!SupportQuadatiaCommand)
                    return true;
                byte[] cmd = ConstructCommand(World.CmdNet, new byte[] { });
                bool result = false;
                //启用
                CommTransStatus.RunMode old = CTS.Mode;
                // The transport is switched to Command mode so incoming bytes come here rather
                // than to data handling. If the lock is not taken within 500 ms, the earlier mode
                // is restored.
                CTS.Mode = CommTransStatus.RunMode.Command;
                //等待
                if (!WaitRtkLock(500))
                {

                    CTS.Mode = old;
                    return false;
                }
                bool isConnected = false;
                List<byte> lstBuffer = new List<byte>(4096);
                double dStart = TDX.GetTickCount();
                while (TDX.GetTickCount() - dStart < 30 * 1000)
                {
                    bool resend = false;

                    // Each resend starts with an empty buffer, but isConnected carries over. After
                    // a first acknowledgement, later passes read every received byte as list text.
                    lstBuffer.Clear();
                    SendBytes(cmd, 0, cmd.Length);

                    Thread.Sleep(300);
                    double d = TDX.GetTickCount();
                    byte[] buffer = null;
                    while (TDX.GetTickCount() - d < 15 * 1000)
                    {
                        int availableCount = AvailableBytes(_comm);
                        if (availableCount > 0)
                        {

                            buffer = new byte[availableCount];
                            Recevice(buffer, 0, availableCount);
                            lstBuffer.AddRange(buffer);

                            // Phase one looks for the acknowledgement frame with the same header,
                            // length and XOR rules as Gprs_GetLinkStatus. Status 1 moves on to
                            // phase two and drops the frame. Any other status breaks out to send
                            // the command again.
                            if (!isConnected)
                            {
                                for (int StartIndex = 0; StartIndex < lstBuffer.Count; StartIndex++)
                                {
                                    if (lstBuffer.Count - StartIndex < 6)
                                    {
                                        break;
                                    }
                                    if (lstBuffer[StartIndex] == cmd[0] && lstBuffer[StartIndex + 1] == cmd[1]
                                        && lstBuffer[StartIndex + 2] == cmd[2] && lstBuffer[StartIndex + 3] == cmd[3])
                                    {
                                        int CommandLength = BytesToInt(lstBuffer, StartIndex);

                                        if (CommandLength > 666)
                                        {
                                            lstBuffer.Clear();
                                            break;
                                        }
                                        if (lstBuffer.Count - StartIndex >= CommandLength)
                                        {
                                            Array.Clear(receiveBuffer, 0, receiveBuffer.Length);
                                            TDX.CopyBytes(lstBuffer.ToArray(), StartIndex, receiveBuffer, 0, CommandLength);

                                            if (TDX.CalcXor(receiveBuffer) == receiveBuffer[CommandLength - 1])
                                            {
                                                if (receiveBuffer[6] != 0x01)
                                                {
                                                    resend = true;
                                                    break;
                                                }
                                                isConnected = true;

                                                lstBuffer.RemoveRange(0, StartIndex + CommandLength);
                                                break;
                                            }
                                            Array.Clear(receiveBuffer, 0, receiveBuffer.Length);
                                        }
                                    }
                                }
                                if (resend)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                // Phase two decodes everything gathered since the acknowledgement
                                // as text. Bytes left over from the acknowledgement chunk are read
                                // only when another chunk arrives.
                                string remotes = ASCIIEncoding.Default.GetString(lstBuffer.ToArray(), 0, lstBuffer.Count);

                                // The list counts as complete only once both "STATION" and "EO"
                                // appear. Until then the text is decoded again on each new chunk.
                                if (remotes.IndexOf("STATION") != -1 && remotes.IndexOf("EO") != -1)
                                {

                                    // result is set before the match count is checked, so a
                                    // complete list with no STATION lines still returns true with
                                    // no nodes added.
                                    result = true;
                                    //解析
                                    MatchCollection mc = Regex.Matches(remotes, @"STATION,[^\n]*");
                                    if (mc.Count <= 0)
                                        break;
                                    foreach (Match match in mc)
                                    {
                                        CorsNode item = new CorsNode();
                                        corsNodes.Add(item);
                                        // Fields 1, 4 and 8 of each comma-separated STATION line
                                        // give the name, description and reference type. Each node
                                        // is added to the list before its fields are filled in.
                                        item.Name = match.Value.Split(',')[1];
                                        item.Description = match.Value.Split(',')[4];
                                        item.RefTypeString = match.Value.Split(',')[8];
                                    }
                                    break;
                                }
                            }

                            Thread.Sleep(100);
                        }
                    }
                    if (result)
                    {
                        break;
                    }

                }

                // On this path and in the catch, the transport ends in Data mode, not the mode
                // saved before the call.
                IsConnectCors = isConnected;
                CTS.Mode = CommTransStatus.RunMode.Data;
                TD("");
                return result;
            }
            catch
            {
                CTS.Mode = CommTransStatus.RunMode.Data;
                return false;
            }
        }

        #region 设置并行服务器源
        public bool Gprs_SetSourceNode()
        {
            // Payload byte 0 stays zero and bytes 1 to 30 carry the node name.
            // WirelessData.CorsNode must have at least 30 characters, and each char is cut to its
            // low 8 bits.
            byte[] cmd = new byte[31];
            for (int i = 0; i < 30; i++)
            {
                cmd[i + 1] = (byte)WirelessData.CorsNode[i];
            }
            byte[] quadatiaCmd = ConstructCommand(World.CmdNet, cmd);
            return SendQuadatiaCommand(quadatiaCmd, receiveBuffer, 4000, 2000);
        }

        public bool Gprs_SetSourceNode(string sourceCode)
        {
            byte[] cmd = new byte[31];
            int length = 0;
            char[] chars = sourceCode.ToCharArray();
            // Longer names are cut to 30 characters, and shorter ones leave the rest zero.
            // Example: "ABC" fills bytes 1 to 3 with 0x41, 0x42 and 0x43, and bytes 4 to 30 stay
            // 0.
            length = TDX.Min(30, chars.Length);
            for (int i = 0; i < length; i++)
            {
                cmd[i + 1] = (byte)chars[i];
            }
            byte[] quadatiaCmd = ConstructCommand(World.CmdNet, cmd);
            return SendQuadatiaCommand(quadatiaCmd, receiveBuffer, 4000, 2000);
        }
        #endregion

        #region 数据链路
        /// <summary>
        /// 查询信噪比
        /// </summary>
        /// <returns></returns>
        public bool Gprs_GetSnr()
        {
            // Looks in TempString for a line starting "SOL,1,". The fields after it are split on
            // '|'.
            Match r = REX(TempString, @"SOL,1,[^\n]*", RegexOptions.Compiled, 2, 600);
            if (REXSuccess(r))
            {
                // The first lookbehind takes the text between "SOL,1," and the first '|', and the
                // second takes the text between the first and second '|'. Example: "SOL,1,23|99|"
                // gives rssi 23 and ber 99.
                AT_Command.SNR_rssi = BoxToInt(Regex.Match(r.Value, "(?<=SOL,1,).[^|]*").Value);
                AT_Command.SNR_ber = BoxToInt(Regex.Match(r.Value, @"(?<=SOL,1,[^|]*\|)[^|]*").Value);
            }
            // The stored values change only on a match. Otherwise the last values stay and false
            // is returned.
            return REXSuccess(r);
        }
        #endregion

        #region 链路设置
        /// <summary>
        /// 设置链路A9网络参数
        /// </summary>
        /// <param name="wireless"></param>
        /// <returns></returns>
        public bool Gprs_SetLink(WirelessSetting wireless)
        {
            int iant = -1;
            // Tries one command-mode entry and falls back to the GPRS one. Only if both fail does
            // setup stop.
            if (!SendCommand(World.idcmdmode, World.ok, 1, 10000, ref iant))
            {
                if (!SendCommand(World.GPRSCmdMode, World.ok, 1, 10000, ref iant))
                {
                    return false;
                }
            }
            // The steps must run in this order, and any failure returns false at once without
            // sending the later ones.
            if (!SendCommand(World.CmdGPRSUserSet, World.ok, 1, 50000, ref iant))
            {
                return false;
            }
            // The APN command is formatted with wireless.ISP.
            if (!SendCommand(string.Format(World.CmdGPRSAPNSet, wireless.ISP), World.ok, 10000, 10000, ref iant))
            {
                return false;
            }
            if (!SendCommand(World.CmdGPRSReset, World.ok, 1, 50000, ref iant))
            {
                return false;
            }
            // After the reset, setup waits until a line starting "EER," shows up in TempString.
            // Only then are the server IP and port sent.
            if (!REXSuccess(REX(TempString, @"EER,[^\n]*", RegexOptions.Compiled, 1, 30000)))
            {
                return false;
            }
            if (!SendCommand(string.Format(World.CmdGPRSPort, wireless.IP, wireless.Port), World.ok, 1, 50000, ref iant))
            {
                return false;
            }
            return true;
        }

        public bool SetNetStatusV8HD6K(bool status)
        {
            // Firmware 5.1 or later takes a one-byte binary payload, 1 to enable and 0 to disable.
            // The result is the exchange's success.
            if (Setting.GetVersion() >= 5.1)
            {
                string strCMD = World.SetNetStatus;
                byte[] buf = new byte[1];
                buf[0] = (status ? (byte)1 : (byte)0);

                byte[] cmd = ConstructCommand(strCMD, buf);
                return SendQuadatiaCommand(cmd, receiveBuffer, 1500, 500);
            }
            else
            {
                // Older firmware uses text commands instead, and the replies are not checked.
                // Example: version 5.0 with status false sends the three TD lines and returns
                // true.
                if (status)
                {
                    EnableNetMode();
                }
                else
                {
                    TD("radio off");
                    TD("AT+EMODE=\"rover\"");
                    TD("AT+GMR");
                }
                return true;
            }

        }
        #endregion
    }
}
