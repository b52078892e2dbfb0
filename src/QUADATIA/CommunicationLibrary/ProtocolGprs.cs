/*
 * Drives a GPRS modem over an ICommunication port to open a UDP link, then uses that link to fetch
 * an NTRIP caster's source table and to test one mount point. Connect runs first; GetSourceTable
 * and TestNode then switch the port to Command mode, write a request and poll raw replies with
 * ReadExisting. Every step reports through WritePresentStatus, which stores the text for Status
 * and raises notify, and the last report of an operation has runover set to true. All three
 * operations poll the static Protocol<GprsData>.Running flag, which Stop clears to cancel them, so
 * that flag is shared by every Protocol<GprsData> instance.
 */
namespace QUADATIA.CommunicationLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using QUADATIA.CommunicationLibrary.Properties;

    public class ProtocolGprs : Protocol<GprsData>
    {
        /// <summary>
        /// Backing delegate for the notify event; null until a handler is added.
        /// </summary>
        private NotifyHandler notifyHandler;
        /// <summary>
        /// Outcome of the last operation. Connect always sets it, while GetSourceTable and TestNode
        /// change it only when cancelled.
        /// </summary>
        private bool result;
        /// <summary>
        /// Filled by GetSourceTable. It is cleared only after the port wait succeeds, so a failed
        /// wait leaves the previous list in place.
        /// </summary>
        private List<CorsNode> corsNodes;
        private string status;

        public ProtocolGprs(ICommunication comm)
            : base(new GprsData(), comm)
        {
            corsNodes = new List<CorsNode>();
        }

        /// <summary>
        /// runover is false for progress messages and true for the final one. result is true only
        /// on a final success, so a failure or a cancel arrives as runover true with result false.
        /// </summary>
        public delegate void NotifyHandler(string currentstatus, bool runover, bool result);

        /// <summary>
        /// Custom accessors combine and remove handlers on notifyHandler, so several listeners can
        /// subscribe and each one receives every status.
        /// </summary>
        public event NotifyHandler notify
        {
            add
            {
                this.notifyHandler = (NotifyHandler) Delegate.Combine(this.notifyHandler, value);
            }
            remove
            {
                this.notifyHandler = (NotifyHandler) Delegate.Remove(this.notifyHandler, value);
            }
        }

        /// <summary>
        /// Never returns null: it gives an empty string until the first status is written.
        /// </summary>
        public string Status
        {
            get
            {
                if (this.status != null)
                {
                    return this.status;
                }
                return string.Empty;
            }
        }

        public List<CorsNode> CorsNodes
        {
            get
            {
                return this.corsNodes;
            }
            protected set
            {
                this.corsNodes = value;
            }
        }

        public bool Result
        {
            get
            {
                return this.result;
            }
        }

        /// <summary>
        /// Each step first reports its status text and then sends its command. Cancellation is
        /// checked before the command's result, so a Stop during a step reports TXT_GPRS_CANCEL
        /// even if that command succeeded. The first failing step ends the method with
        /// TXT_GPRS_FAILD.
        /// </summary>
        public void Connect(WirelessSetting ws)
        {
            int num = 0;
            // Sets the shared flag, so a Stop issued before this call does not carry over.
            Protocol<GprsData>.Running = true;
            this.result = false;
            num = -1;

            this.WritePresentStatus(Resources.TXT_GPRS_CONNECT_STEP1, false, false);
            // This step succeeds if either AT+CIPCLOSE or the fallback AT+CIPSHUT returns OK, and
            // fails only when both fail.
            this.result = this.SendCommand("AT+CIPCLOSE", @"OK", 3, 0x3e8, ref num);
            if (!Protocol<GprsData>.Running)
            {
                this.WritePresentStatus(Resources.TXT_GPRS_CANCEL, true, false);
                this.result = false;
                return;
            }
            if (!this.result)
            {
                this.result = this.SendCommand("AT+CIPSHUT", @"OK", 3, 0x3e8, ref num);
            }
            if (!this.result)
            {
                this.WritePresentStatus(Resources.TXT_GPRS_FAILD + "", true, false);
                return;
            }
            if (!Protocol<GprsData>.Running)
            {
                this.WritePresentStatus(Resources.TXT_GPRS_CANCEL, true, false);
                this.result = false;
                return;
            }

            this.WritePresentStatus(Resources.TXT_GPRS_CONNECT_STEP2, false, false);
            // AT+CGATT=1 attaches the modem to the packet service.
            this.result = this.SendCommand(@"AT+CGATT=1", @"OK", "", 2, 0x7d0, ref num);
            if (!Protocol<GprsData>.Running)
            {
                this.WritePresentStatus(Resources.TXT_GPRS_CANCEL, true, false);
                this.result = false;
                return;
            }
            if (!this.result)
            {
                this.WritePresentStatus(Resources.TXT_GPRS_FAILD + "", true, false);
                return;
            }

            this.WritePresentStatus(Resources.TXT_GPRS_CONNECT_STEP3, false, false);
            // Sets the access point from ws.ISP. The value is placed inside quotes without
            // escaping, so it must not contain a quote.
            this.result = this.SendCommand(string.Format("AT+CSTT=\"{0}\"", ws.ISP), @"OK", 2, 0x3e8, ref num);
            if (!Protocol<GprsData>.Running)
            {
                this.WritePresentStatus(Resources.TXT_GPRS_CANCEL, true, false);
                this.result = false;
                return;
            }
            if (!this.result)
            {
                this.WritePresentStatus(Resources.TXT_GPRS_FAILD + "", true, false);
                return;
            }

            this.WritePresentStatus(Resources.TXT_GPRS_CONNECT_STEP4, false, false);
            this.result = this.SendCommand("AT+CIICR", @"OK", 8, 0x7d0, ref num);
            if (!Protocol<GprsData>.Running)
            {
                this.WritePresentStatus(Resources.TXT_GPRS_CANCEL, true, false);
                this.result = false;
                return;
            }
            if (!this.result)
            {
                this.WritePresentStatus(Resources.TXT_GPRS_FAILD + "", true, false);
                return;
            }

            this.WritePresentStatus(Resources.TXT_GPRS_CONNECT_STEP5, false, false);
            this.result = this.SendCommand("", @"OK", "", 2, 0x3e8, ref num);
            if (!Protocol<GprsData>.Running)
            {
                this.WritePresentStatus(Resources.TXT_GPRS_CANCEL, true, false);
                this.result = false;
                return;
            }
            if (!this.result)
            {
                this.WritePresentStatus(Resources.TXT_GPRS_FAILD + "", true, false);
                return;
            }

            this.WritePresentStatus(Resources.TXT_GPRS_CONNECT_STEP5, false, false);
            // Opens the UDP link to ws.IPString and ws.Port. This step waits for "CONNECT OK"
            // rather than "OK", and its final report is the only one that passes result true.
            this.result = this.SendCommand(string.Format("AT+CIPSTART=\"UDP\",\"{0}\",\"{1}\"", ws.IPString, ws.Port), @"CONNECT OK", 1, 0x1770, ref num);
            if (!Protocol<GprsData>.Running)
            {
                this.WritePresentStatus(Resources.TXT_GPRS_CANCEL, true, false);
                this.result = false;
                return;
            }
            if (!this.result)
            {
                this.WritePresentStatus(Resources.TXT_GPRS_FAILD + "", true, false);
                return;
            }
            this.result = true;
            this.WritePresentStatus(Resources.TXT_GPRS_CORRECT, true, true);
        }

        /// <summary>
        /// Sends the request, then collects replies for up to 20000 ms of Environment.TickCount
        /// time. It stops at the first buffer that passes the header check, and it parses the
        /// records from that buffer only.
        /// </summary>
        public void GetSourceTable(WirelessSetting ws)
        {
            CommTransStatus.RunMode mode;
            string str;
            bool flag;
            double num;
            StringBuilder builder;
            string text;

            mode = CTS.Mode;
            CTS.Mode = CommTransStatus.RunMode.Command;
            // Returns without any status report when the port wait fails, after restoring the mode
            // that was saved.
            if (!this.WaitCommSingel(500))
            {
                CTS.Mode = mode;
                return;
            }
            this.CorsNodes.Clear();
            this.WritePresentStatus(Resources.TXT_GPRS_GETSOURCETABLE, false, false);
            str = "";
            // Discards stale input first so that leftover modem output cannot satisfy the reply
            // check.
            base._comm.DiscardInBuffer();
            this.Write(str);
            flag = false;
            num = Environment.TickCount;
            builder = new StringBuilder(0x400);
            while (Protocol<GprsData>.Running && (Environment.TickCount - num) < 20000.0)
            {
                // Read errors are ignored, and polling goes on until a reply arrives, the time
                // runs out or Running is cleared.
                try
                {
                    builder.Append(base._comm.ReadExisting());
                }
                catch
                {
                }
                text = builder.ToString();
                if (text.IndexOf("ICY 200 OK") == -1 || text.IndexOf("") == -1)
                {
                    continue;
                }
                // flag is set before parsing, so a reply with no STR records still ends as success
                // with an empty CorsNodes list.
                flag = true;
                // Each STR record gives one node: the mount point, its identifier and its data format.
                // For example, "STR;ABC;Abc city;RTCM 3.2;" gives Name "ABC", Description
                // "Abc city" and RefTypeString "RTCM 3.2".
                MatchCollection matches = Regex.Matches(text, @"(?<=STR;)(?<Name>.*?);(?<Description>.*?);(?<RefType>.*?)(?=;)");
                if (matches.Count > 0)
                {
                    foreach (Match m in matches)
                    {
                        CorsNode node = new CorsNode();
                        node.Name = m.Groups["Name"].Value;
                        node.RefTypeString = m.Groups["RefType"].Value;
                        node.Description = m.Groups["Description"].Value;
                        this.CorsNodes.Add(node);
                    }
                }
                break;
            }
            if (!Protocol<GprsData>.Running)
            {
                this.WritePresentStatus(Resources.TXT_GPRS_CANCEL, true, false);
                this.result = false;
                return;
            }
            if (!flag)
            {
                this.WritePresentStatus(Resources.TXT_GPRS_GETSOURCETABLE + Resources.TXT_ERROR, true, false);
                return;
            }
            this.WritePresentStatus(Resources.TXT_GPRS_GETSOURCETABLE_DONE, true, true);
        }

        /// <summary>
        /// Sends an NTRIP request for ws.CorsNodeString and waits up to 10000 ms. The result is
        /// success on "ICY 200 OK" and failure on the other marker or on timeout.
        /// </summary>
        public void TestNode(WirelessSetting ws)
        {
            CommTransStatus.RunMode mode;
            string str;
            bool flag;
            double num;
            StringBuilder builder;
            string text;
            string[] argptr1;

            mode = CTS.Mode;
            CTS.Mode = CommTransStatus.RunMode.Command;
            if (!this.WaitCommSingel(500))
            {
                CTS.Mode = mode;
                return;
            }
            this.WritePresentStatus(Resources.TXT_GPRS_NODETEST, false, false);
            // ws.UserAndPassword sits between the request line and User-Agent, so it must be empty
            // or complete header lines ending in CRLF. The trailing blank line ends the request
            // headers.
            argptr1 = new string[] { @"NTRIP ", ws.CorsNodeString, " HTTP/1.1\r\n", ws.UserAndPassword, "User-Agent: NTRIP GNSSInternetRadio/1.4.10\r\n\r\n" };
            str = string.Concat(argptr1);
            base._comm.DiscardInBuffer();
            this.Write(str);
            flag = false;
            num = Environment.TickCount;
            builder = new StringBuilder(0x400);
            while (Protocol<GprsData>.Running && (Environment.TickCount - num) < 10000.0)
            {
                try
                {
                    builder.Append(base._comm.ReadExisting());
                }
                catch
                {
                }
                text = builder.ToString();
                // The success marker is checked first, so a buffer holding both markers counts as
                // success.
                if (text.IndexOf(@"ICY 200 OK") != -1)
                {
                    flag = true;
                    break;
                }
                if (text.IndexOf("ST0020002600550035003000") != -1)
                {
                    flag = false;
                    break;
                }
            }
            if (!Protocol<GprsData>.Running)
            {
                this.WritePresentStatus(Resources.TXT_GPRS_CANCEL, true, false);
                this.result = false;
                return;
            }
            if (!flag)
            {
                this.WritePresentStatus(Resources.TXT_GPRS_NODETEST + Resources.TXT_GPRS_INCORRECT, true, false);
                return;
            }
            this.WritePresentStatus(Resources.TXT_GPRS_NODETEST + Resources.TXT_GPRS_CORRECT, true, true);
        }

        /// <summary>
        /// Only clears the flag and pauses 100 ms. The running loops then see the flag, report
        /// TXT_GPRS_CANCEL and set Result to false themselves.
        /// </summary>
        public void Stop()
        {
            Protocol<GprsData>.Running = false;
            Thread.Sleep(100);
        }

        /// <summary>
        /// Status is stored before handlers run, so a handler reading Status sees the same text it
        /// was passed. Handlers run on the calling thread.
        /// </summary>
        private void WritePresentStatus(string presentstatus, bool runover, bool result)
        {
            this.status = presentstatus;
            if (this.notifyHandler != null)
            {
                this.notifyHandler(presentstatus, runover, result);
            }
        }

        /// <summary>
        /// Left empty: this protocol reads replies directly in its own methods instead of searching
        /// frames.
        /// </summary>
        public override void SearchOne(List<byte> buf)
        {
        }

        public override void Analyze()
        {
        }

        public override void Initialize()
        {
        }
    }
}
