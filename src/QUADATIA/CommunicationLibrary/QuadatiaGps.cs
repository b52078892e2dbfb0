namespace QUADATIA.CommunicationLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using QUADATIA.Data;

    public class QuadatiaGps : Receive<ProtocolGps, GpsData>
    {
        public const string IRTK_TAG = "iRTK";
        public const string A10_TAG = "A10";
        public const string V60_TAG = "V60";
        public GpsCfg.QUADATIA_Type _gpsTypeName;
        public GpsCfg.CommType _commType;
        private ProtocolQuadatiaGps _quadatiaCmd;
        private ProtocolGprs _Gprs;
        private ConnectStatus _connectStatus;
        private static GetNextPointHandler getNextPointDg;
        private BLH msgData;
        private System.Threading.Timer _tmUpdateView;
        private static byte[] NmeaBuffer;
        private static Random rnd;
        private Dictionary<int, satellite> _demoSatellites;
        private int _demoTick;
        public static string s_HpcName;

        public static event GpsConnectedEventhandler GpsConnected;

        public bool IsConnected
        {
            get
            {
                return ((base.IsOpened && base.m_comm.IsOpen));
            }
        }

        public bool IsDemo
        {
            get
            {
                return (this._connectStatus == ConnectStatus.Demo);
            }
        }

        public ConnectStatus Status
        {
            get
            {
                return this._connectStatus;
            }
        }

        public ProtocolQuadatiaGps QuadatiaCmd
        {
            get
            {
                return this._quadatiaCmd;
            }
        }

        public ProtocolGprs Gprs
        {
            get
            {
                return this._Gprs;
            }
        }

        public QuadatiaGps(ICommunication comm, ProtocolGps dataAnalyzer, ProtocolQuadatiaGps quadatiaCmd, ProtocolGprs gprs, GpsCfg.QUADATIA_Type gpsTypeName)
            : base(comm, dataAnalyzer)
        {
            this._quadatiaCmd = quadatiaCmd;
            this._Gprs = gprs;
            this._gpsTypeName = gpsTypeName;
            this._demoSatellites = new Dictionary<int, satellite>();
            this._tmUpdateView = new System.Threading.Timer(new System.Threading.TimerCallback(this.UpdateDemoView), null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
        }

        public override void Dispose()
        {
            if (this._connectStatus == ConnectStatus.Demo)
            {
                this.StopDemo();
            }
            base.Dispose();
        }

        public bool RunDemo(GetNextPointHandler gnp, double B, double L, double H)
        {
            CommLibGlobal.isDemo_temp = true;
            this._connectStatus = ConnectStatus.Demo;
            if (gnp != null)
            {
                getNextPointDg = gnp;
            }
            else
            {
                // rnd is static and is reseeded again just below. DefaultGnp reads the same
                // instance.
                rnd = new Random(Environment.TickCount);
                getNextPointDg = new GetNextPointHandler(DefaultGnp);
            }
            this.msgData.B = B;
            this.msgData.L = L;
            this.msgData.H = H;
            this._demoSatellites.Clear();
            rnd = new Random(Environment.TickCount);
            // Each PRN band is filled with distinct keys: 10 from 1..31, 2 from 33..63 and 5 from
            // 65..95. Random.Next excludes its upper bound, so the last PRN of each band is never
            // drawn. Each band has more free values than it needs, so the retry loops always end.
            for (int i = 0; i < 10; i++)
            {
                satellite item = new satellite {
                    Prn = rnd.Next(1, 32)
                };
                // Redraw until the PRN is unused, because Dictionary.Add would throw on a
                // duplicate key.
                while (this._demoSatellites.ContainsKey(item.Prn))
                {
                    item.Prn = rnd.Next(1, 32);
                }
                item.Elevation = rnd.Next(5, 90);
                item.Azimuth = rnd.Next(0, 360);
                // The L1 signal-to-noise ratio grows with elevation using integer division. For
                // example, elevation 45 gives 20 + 1800/90 = 40, plus a jitter of -2 to +1,
                // because Random.Next's upper bound is exclusive.
                item.SignalToNoiseL1 = ((20 + ((40 * item.Elevation) / 90)) + rnd.Next(-2, 2));
                item.SignalToNoiseL2 = ((20 + ((35 * item.Elevation) / 90)) + rnd.Next(-2, 2));
                this._demoSatellites.Add(item.Prn, item);
            }
            for (int j = 0; j < 2; j++)
            {
                satellite item2 = new satellite {
                    Prn = rnd.Next(33, 64)
                };
                while (this._demoSatellites.ContainsKey(item2.Prn))
                {
                    item2.Prn = rnd.Next(33, 64);
                }
                item2.Elevation = rnd.Next(5, 90);
                item2.Azimuth = rnd.Next(0, 360);
                item2.SignalToNoiseL1 = ((20 + ((35 * item2.Elevation) / 90)) + rnd.Next(-2, 2));
                item2.SignalToNoiseL2 = ((20 + ((30 * item2.Elevation) / 90)) + rnd.Next(-2, 2));
                this._demoSatellites.Add(item2.Prn, item2);
            }
            for (int k = 0; k < 5; k++)
            {
                satellite item3 = new satellite {
                    Prn = rnd.Next(65, 96)
                };
                while (this._demoSatellites.ContainsKey(item3.Prn))
                {
                    item3.Prn = rnd.Next(65, 96);
                }
                item3.Elevation = rnd.Next(5, 90);
                item3.Azimuth = rnd.Next(0, 360);
                item3.SignalToNoiseL1 = ((20 + ((40 * item3.Elevation) / 90)) + rnd.Next(-2, 2));
                item3.SignalToNoiseL2 = ((20 + ((35 * item3.Elevation) / 90)) + rnd.Next(-2, 2));
                this._demoSatellites.Add(item3.Prn, item3);
            }
            this._demoTick = 0;
            // Start the simulation timer: fire at once, then every 1000 ms. StopDemo passes a
            // period of -1 to halt it.
            this._tmUpdateView.Change(0, 1000);
            return true;
        }

        public void StopDemo()
        {
            CommLibGlobal.isDemo_temp = false;
            this._connectStatus = ConnectStatus.OffLine;
            // Both times infinite: no further callback refills what is cleared below.
            this._tmUpdateView.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            // Clear the demo position flag and the satellite list, so consumers do not keep
            // showing simulated data after the demo ends.
            DataAnalyzer.Msg.Position.Data.log = 0.0;
            DataAnalyzer.Msg.Ephemeris.Data.Clear();
        }

        public static void DefaultGnp(ref double B, ref double L, ref double H)
        {
            // Each call adds a nonnegative random step of up to 3 × 1.5678e-7 to B and L and up to
            // 10 to H, so the demo track only moves in one direction on each axis.
            B += ((1.567855942887398E-07 * rnd.NextDouble()) * 3.0);
            L += ((1.567855942887398E-07 * rnd.NextDouble()) * 3.0);
            H += rnd.NextDouble() * 10.0;
        }

        private void UpdateDemoView(object state)
        {
            // The timer callback can run before an analyzer exists or after the demo is cleared,
            // so it quits quietly in those cases.
            if (base.DataAnalyzer == null)
            {
                return;
            }
            if (getNextPointDg == null)
            {
                return;
            }
            GpsData msg = base.DataAnalyzer.Msg;
            double b = this.msgData.B;
            double o = this.msgData.L;
            double h = this.msgData.H;
            getNextPointDg(ref b, ref o, ref h);
            this.msgData.B = b;
            this.msgData.L = o;
            this.msgData.H = h;
            msg.Position.Data.PositionType = GpsPositionType.RTD_FIXED;
            msg.Position.Data.log = 1.0;
            msg.Position.Data.Blh84.B = b;
            msg.Position.Data.Blh84.L = o;
            msg.Position.Data.Blh84.H = h;
            msg.Position.GetNew = true;

            // The base position is the rover position plus up to 0.0092593 on B and L and up to 1
            // on H. It is derived after the rover values are already stored in msgData, so it does
            // not drift into them.
            b += rnd.NextDouble() * 0.0092593;
            o += rnd.NextDouble() * 0.0092593;
            h += rnd.NextDouble();
            msg.BasePos.Data.IsBLH = true;
            msg.BasePos.Data.valid = true;
            msg.BasePos.Data.BaseType = RefType.RTCA;
            msg.BasePos.Data.posBLH.B = b;
            msg.BasePos.Data.posBLH.L = o;
            msg.BasePos.Data.posBLH.H = h;
            msg.BasePos.GetNew = true;

            this._demoTick++;
            msg.Ephemeris.Data.Clear();
            // The generator is reseeded from TickCount on every tick.
            rnd = new Random(Environment.TickCount);
            foreach (KeyValuePair<int, satellite> kvp in this._demoSatellites)
            {
                if (!msg.Ephemeris.Data.ContainsKey(kvp.Key))
                {
                    msg.Ephemeris.Data.Add(kvp.Key, kvp.Value);
                }
            }
            foreach (KeyValuePair<int, satellite> kvp in this._demoSatellites)
            {
                satellite satty = kvp.Value;
                // Every 12th tick, which is every 12 seconds at the 1000 ms period, each satellite
                // drops one degree of elevation. Below 15 degrees it is swapped for a new PRN from
                // the same band, at a new random elevation and azimuth.
                if ((this._demoTick % 12) == 0)
                {
                    satty.Elevation--;
                    if (satty.Elevation < 15)
                    {
                        // Remove the old key before GetNewPrn runs, so the new PRN is checked
                        // against the current set and the later Add cannot hit a duplicate.
                        msg.Ephemeris.Data.Remove(satty.Prn);
                        satty.Prn = this.GetNewPrn(msg.Ephemeris.Data, satty.Prn);
                        satty.Elevation = rnd.Next(5, 90);
                        satty.Azimuth = rnd.Next(0, 360);
                        msg.Ephemeris.Data.Add(satty.Prn, satty);
                    }
                }
                this.UpdateSignalToNoise(satty);
            }
            // Rebuild the demo set from the ephemeris, so the PRNs swapped in above become the
            // keys used on the next tick.
            this._demoSatellites.Clear();
            foreach (KeyValuePair<int, satellite> kvp in msg.Ephemeris.Data)
            {
                this._demoSatellites.Add(kvp.Key, kvp.Value);
            }
            msg.Position.Data.TrackNum[0] = msg.Ephemeris.Data.Count;
            msg.Ephemeris.GetNew = true;

            // PDOP is truncated to one decimal between 0.1 and 1.0. For example, a draw of 0.57
            // gives (int)(1 + 5.7) = 6, which is 0.6.
            msg.Pdop.Data = ((int)(1.0 + (rnd.NextDouble() * 10.0))) / 10.0;
            msg.Pdop.GetNew = true;
            msg.DOP.Data.PDop = msg.Pdop.Data;
            // HDOP is PDOP/2 - 0.12, and VDOP is chosen so that HDOP² + VDOP² = PDOP². For PDOP
            // 0.6 this gives HDOP 0.18 and VDOP sqrt(0.36 - 0.0324), which is about 0.572.
            msg.DOP.Data.HDop = (msg.Pdop.Data / 2.0) - 0.12;
            msg.DOP.Data.VDop = Math.Sqrt((msg.Pdop.Data * msg.Pdop.Data) - (msg.DOP.Data.HDop * msg.DOP.Data.HDop));
            msg.DOP.GetNew = true;
            msg.Rms.Data.xrms = 0.0;
            msg.Rms.Data.yrms = 0.0;
            msg.Rms.Data.hrms = 0.0;
            msg.Rms.GetNew = true;
            msg.Time.Data = DateTime.Now;
            msg.Time.GetNew = true;
            NovAtelData novData = msg as NovAtelData;
            if (novData != null)
            {
                novData.OemInfo.Data.FirmWareVersion = "firmware";
                novData.OemInfo.GetNew = true;
            }
            // An empty payload only triggers the data event, so listeners read the fields filled
            // in above.
            base.RaiseEventOnData(new byte[0]);
        }

        private int GetUnusedPrn(Dictionary<int, satellite> d, int a, int b)
        {
            int item = rnd.Next(a, b);
            while (d.ContainsKey(item))
            {
                item = rnd.Next(a, b);
            }
            return item;
        }

        /// <summary>
        /// Keep a replacement PRN in the same band as the one it replaces. A PRN outside 1..96
        /// throws NotSupportedException.
        /// </summary>
        private int GetNewPrn(Dictionary<int, satellite> d, int a)
        {
            if ((a >= 1) && (a <= 32))
            {
                return this.GetUnusedPrn(d, 1, 32);
            }
            if ((a >= 33) && (a <= 64))
            {
                return this.GetUnusedPrn(d, 33, 64);
            }
            if ((a < 65) || (a > 96))
            {
                throw new NotSupportedException("PRN=" + a);
            }
            return this.GetUnusedPrn(d, 65, 96);
        }

        private void UpdateSignalToNoise(satellite a)
        {
            if (a != null)
            {
                // Signal-to-noise is recomputed each tick from elevation, with a band-specific
                // slope. A satellite with PRN 1 gets no elevation term, because the first
                // condition starts above 1.
                a.SignalToNoiseL1 = 20 + rnd.Next(-2, 2);
                a.SignalToNoiseL2 = 20 + rnd.Next(-2, 2);
                if ((a.Prn >= 1) && (a.Prn <= 32))
                {
                    a.SignalToNoiseL1 += (40 * a.Elevation) / 90;
                    a.SignalToNoiseL2 += (35 * a.Elevation) / 90;
                }
                else if ((a.Prn >= 33) && (a.Prn <= 64))
                {
                    a.SignalToNoiseL1 += (35 * a.Elevation) / 90;
                    a.SignalToNoiseL2 += (30 * a.Elevation) / 90;
                }
                else if ((a.Prn >= 65) && (a.Prn <= 96))
                {
                    a.SignalToNoiseL1 += (40 * a.Elevation) / 90;
                    a.SignalToNoiseL2 += (35 * a.Elevation) / 90;
                }
            }
        }

        private void UnlogAll(object state)
        {
            if (base.m_comm.IsOpen)
            {
                base.m_comm.Write("unlogall com1 \r\n");
            }
        }

        public bool Open()
        {
            return this.Open(null, null);
        }

        public override bool Open(System.Windows.Forms.Form parent, EventHandler preOpen)
        {
            // Share the port's CTS with the command helpers before opening.
            this._quadatiaCmd.CTS = base.CTS;
            this._Gprs.CTS = base.CTS;
            bool isOpened = base.Open(parent, preOpen);
            if (isOpened)
            {
                this._connectStatus = ConnectStatus.OnLine;
            }
            return isOpened;
        }

        public override bool Open(System.Windows.Forms.Form parent, EventHandler preOpen, string setting, GpsCfg.CommType ct)
        {
            this._quadatiaCmd.CTS = base.CTS;
            this._Gprs.CTS = base.CTS;
            bool isOpened = base.Open(parent, preOpen, setting, ct);
            if (isOpened)
            {
                this._connectStatus = ConnectStatus.OnLine;
            }
            return isOpened;
        }

        public override bool Close()
        {
            if (base.m_comm.IsOpen)
            {
                this._quadatiaCmd.SetDisConnectMsg();
                this._quadatiaCmd.SetAutoRequestMode(false);
                // Send the disconnect command and switch off auto-request before the port closes.
                // Closing a port that is not open counts as success.
                // Receive.Close gives whether the link is still open.
                bool isClosed = !base.Close();
                this._connectStatus = ConnectStatus.OffLine;
                this._quadatiaCmd.Setting.Reset();
                return isClosed;
            }
            return true;
        }

        public bool TestQUADATIAGps(System.Windows.Forms.Form frm, bool mustbe)
        {
            return this.TestQUADATIAGps(frm, null, mustbe);
        }

        private bool IsQSeriesBuiltIn()
        {
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                return false;
            }
            if (base.CommunicationBy != GpsCfg.CommType.CP)
            {
                return false;
            }
            switch (ZCore.Instance.QSeriesType)
            {
                case ZCore.QType.Q5H:
                case ZCore.QType.Q6H:
                case ZCore.QType.Q8H:
                case ZCore.QType.Q9H:
                case ZCore.QType.QStar5:
                case ZCore.QType.QStar6:
                case ZCore.QType.QStar8:
                case ZCore.QType.QminiM3B:
                    return true;
                default:
                    return false;
            }
        }

        public bool TestQUADATIAGps(System.Windows.Forms.Form frm, EventHandler preOpen, bool mustbe)
        {
            if (!mustbe)
            {
                // When no connection check is required, the registration is treated as lasting to
                // 2100 and the check succeeds without touching the port.
                DateTime unlimitedDate = new DateTime(2100, 1, 1, 23, 59, 59);
                this._quadatiaCmd.Setting.RegistedDate = unlimitedDate;
                CommLibGlobal.RegistedDate = unlimitedDate;
                return true;
            }
            // The handler removes itself after its first call, so each check that raises
            // GpsConnected uses it only once.
            GpsConnected += new GpsConnectedEventhandler(this.OnGpsConnected);
            if (!base.m_comm.IsOpen)
            {
                if (GpsConnected != null)
                {
                    GpsConnected(this, false);
                }
                return false;
            }
            if (CommLibGlobal.Encrypt == EncryptMode.HandledPC_TimeLimited)
            {
                bool checkedOk = this.CheckReceiverId(mustbe);
                if (GpsConnected != null)
                {
                    GpsConnected(this, checkedOk);
                }
                return checkedOk;
            }
            if ((CommLibGlobal.Encrypt == EncryptMode.HandledPC) || (this._commType == GpsCfg.CommType.CP))
            {
                string id = string.Empty;
                // If the receiver id query fails, report the connection as lost, without trying to
                // reach the board.
                if (!BTSerial.TestQ5(ref id))
                {
                    if (GpsConnected != null)
                    {
                        GpsConnected(this, false);
                    }
                    return false;
                }
                this._quadatiaCmd.Setting.Id = id;
                int year = 0;
                int month = 0;
                int day = 0;
                ZCore.CheckRegisterStatus(ref year, ref month, ref day);
                try
                {
                    // An out-of-range registration date from ZCore falls back to a fixed past date
                    // rather than throwing.
                    this._quadatiaCmd.Setting.RegistedDate = new DateTime(year, month, day);
                    CommLibGlobal.RegistedDate = new DateTime(year, month, day);
                }
                catch
                {
                    this._quadatiaCmd.Setting.RegistedDate = new DateTime(1999, 9, 9);
                    CommLibGlobal.RegistedDate = new DateTime(1999, 9, 9);
                }
                int tryCount = 3;
                bool connected = false;
                GpsInformation info = new GpsInformation();
                // Up to 3 tries. If a NovAtel parser gets no answer, a Trimble parser is tried on
                // the same port in the same round, and NovAtel is put back only if that also
                // fails.
                while (tryCount-- > 0)
                {
                    if (this.IsQSeriesBuiltIn())
                    {
                        connected = this.DataAnalyzer.GetBoardInformation(ref info);
                    }
                    else
                    {
                        connected = this.DataAnalyzer.TestConnect();
                    }
                    if (!connected && (this.DataAnalyzer is ProtocolNovatel))
                    {
                        ProtocolNovatel novatel = this.DataAnalyzer as ProtocolNovatel;
                        ProtocolTrimble trimble = new ProtocolTrimble(base.m_comm);
                        trimble.CTS = base.CTS;
                        this.ChangeAnalyzer(trimble);
                        if (this.IsQSeriesBuiltIn())
                        {
                            connected = this.DataAnalyzer.GetBoardInformation(ref info);
                        }
                        else
                        {
                            connected = this.DataAnalyzer.TestConnect();
                        }
                        if (!connected)
                        {
                            this.ChangeAnalyzer(novatel);
                        }
                    }
                    if (connected)
                    {
                        break;
                    }
                }
                if (!connected)
                {
                    this.Close();
                    if (GpsConnected != null)
                    {
                        GpsConnected(this, false);
                    }
                    return false;
                }
                blOverDay = false;
                if (GpsConnected != null)
                {
                    GpsConnected(this, connected);
                }
                return connected;
            }

            bool isOk = false;
            this._quadatiaCmd.Setting.Reset();
            if (base.CommunicationBy == GpsCfg.CommType.CP)
            {
                bool checkedOk = this.CheckReceiverId(mustbe);
                if (checkedOk && this.IsQSeriesBuiltIn())
                {
                    GpsInformation boardInfo = new GpsInformation();
                    this.DataAnalyzer.GetBoardInformation(ref boardInfo);
                }
                if (GpsConnected != null)
                {
                    GpsConnected(this, checkedOk);
                }
                if (!checkedOk)
                {
                    this.Close();
                }
                return checkedOk;
            }

            // Allow the receiver-specific commands for the test dialog, and turn them off again if
            // the test is not accepted.
            ProtocolQuadatiaGps.SupportQuadatiaCommand = true;
            frmTestQuadatiaGPS testForm = new frmTestQuadatiaGPS(frm, this);
            if (preOpen != null)
            {
                preOpen(testForm, new EventArgs());
            }
            isOk = (testForm.ShowDialog() == DialogResult.OK);
            if (!isOk)
            {
                ProtocolQuadatiaGps.SupportQuadatiaCommand = false;
            }
            else if (this._quadatiaCmd.isIRTKPlatform() && this._quadatiaCmd.Setting.IsHaveMsg && this._quadatiaCmd.GetUpdateMsg())
            {
                if (this._quadatiaCmd.Setting.ServiceInfo.RemoteUpdateOn && this._quadatiaCmd.Setting.IsShowUpdateMsg
                    && (this._quadatiaCmd.Setting.UpdateMessage.GPSMsg.Length > 0))
                {
                    // Line feeds are removed before the notice texts are shown.
                    frmAdvancedMsgBox gpsMsgBox = new frmAdvancedMsgBox(frm, this._quadatiaCmd.Setting.UpdateMessage.GPSMsg.Replace("\n", string.Empty));
                    if (preOpen != null)
                    {
                        preOpen(gpsMsgBox, new EventArgs());
                    }
                    if (gpsMsgBox.ShowDialog() == DialogResult.OK)
                    {
                        this._quadatiaCmd.SetUpdateMsg_GPS(1, gpsMsgBox.IsShowAgain);
                    }
                }
                if (this._quadatiaCmd.Setting.ServiceInfo.RemoteRemindOn && (this._quadatiaCmd.Setting.UpdateMessage.ADMsg.Length > 0))
                {
                    frmAdvancedMsgBox adMsgBox = new frmAdvancedMsgBox(frm, this._quadatiaCmd.Setting.UpdateMessage.ADMsg.Replace("\n", string.Empty));
                    if (preOpen != null)
                    {
                        preOpen(adMsgBox, new EventArgs());
                    }
                    if (adMsgBox.ShowDialog() == DialogResult.OK)
                    {
                        this._quadatiaCmd.SetUpdateMsg_GPS(2, adMsgBox.IsShowAgain);
                    }
                }
                if (this._quadatiaCmd.Setting.ServiceInfo.RemoteUpdateOn && this._quadatiaCmd.Setting.IsShowUpdateMsg
                    && (this._quadatiaCmd.Setting.UpdateMessage.QUADATIAMsg.Length > 0))
                {
                    frmMsgBox updateMsgBox = new frmMsgBox(frm, this._quadatiaCmd.Setting.UpdateMessage.QUADATIAMsg.Replace("\n", string.Empty),
                        Properties.Resources.Msg_Update_Now, Properties.Resources.Msg_Update_NextTime, Properties.Resources.Msg_Update_No);
                    if (preOpen != null)
                    {
                        preOpen(updateMsgBox, new EventArgs());
                    }
                    DialogResult answer = updateMsgBox.ShowDialog();
                    if (answer == DialogResult.Cancel)
                    {
                        this._quadatiaCmd.SetUpdateMsg_QUADATIA_QuickReturn(false, false);
                    }
                    else if (answer == DialogResult.Yes)
                    {
                        // Pump messages before and after setting the wait cursor, so the dialog
                        // can close and the cursor can show before the blocking update call.
                        int waitCount = 0;
                        for (; waitCount < 5; waitCount++)
                        {
                            Application.DoEvents();
                        }
                        Cursor.Current = Cursors.WaitCursor;
                        for (; waitCount < 8; waitCount++)
                        {
                            Application.DoEvents();
                        }
                        int updateResult = this._quadatiaCmd.SetUpdateMsg_QUADATIA(true, true);
                        Cursor.Current = Cursors.Default;
                        // A result of 0 counts as success. Any other value is reported as a
                        // timeout.
                        if (updateResult == 0)
                        {
                            MessageBox.Show(Properties.Resources.Msg_Update_Sucess);
                        }
                        else
                        {
                            MessageBox.Show(Properties.Resources.Msg_Update_TimeOut);
                        }
                    }
                    else if (answer == DialogResult.No)
                    {
                        this._quadatiaCmd.SetUpdateMsg_QUADATIA_QuickReturn(false, true);
                    }
                }
            }
            // A failed test closes the port only when the connection was required.
            if (!isOk && mustbe)
            {
                this.Close();
            }
            if (GpsConnected != null)
            {
                GpsConnected(this, isOk);
            }
            return isOk;
        }

        private void OnGpsConnected(QuadatiaGps a, bool b)
        {
            TrimbleData td = a.DataAnalyzer.Msg as TrimbleData;
            if (td != null)
            {
                td.m_bl_IsBase = (a.QuadatiaCmd.Setting.WorkMode == WorkMode.BaseStation);
            }
            GpsConnected -= new GpsConnectedEventhandler(this.OnGpsConnected);
        }

        private bool CheckReceiverId(bool mustbe)
        {
            if (!this.DataAnalyzer.TestConnect())
            {
                this.Close();
                MessageBox.Show(Properties.Resources.MSG_OEM_Wrong);
                return false;
            }
            string id = string.Empty;
            bool isQ5 = BTSerial.TestQ5(ref id);
            if (!Regex.Match(id, "RECEIVER_ID_PATTERN_1").Success && !Regex.Match(id, "RECEIVER_ID_PATTERN_2").Success)
            {
                MessageBox.Show("RECEIVER_ID_INVALID");
                this.Close();
                return false;
            }
            this._quadatiaCmd.Setting.Id = id;
            this._quadatiaCmd.Setting.WorkMode = WorkMode.RoverStation;
            int year = 0;
            int month = 0;
            int day = 0;
            ZCore.CheckRegisterStatus(ref year, ref month, ref day);
            // Out-of-range register values are pinned to valid defaults. If the day is still past
            // the end of the month, the catch below falls back to day 1.
            if (year == 0)
            {
                year = 1980;
            }
            if ((month < 1) || (month > 12))
            {
                month = 1;
            }
            if ((day < 1) || (day > 31))
            {
                day = 1;
            }
            try { this._quadatiaCmd.Setting.RegistedDate = new DateTime(year, month, day); CommLibGlobal.RegistedDate = new DateTime(year, month, day); }
            catch { this._quadatiaCmd.Setting.RegistedDate = new DateTime(year, month, 1); CommLibGlobal.RegistedDate = new DateTime(year, month, 1); }
            // When the receiver check is required, a failed check closes the port. Otherwise the
            // result is only returned.
            if (mustbe && !isQ5)
            {
                this.Close();
                return false;
            }
            return isQ5;
        }

        public bool SetBase(BaseProperty baseProperty, QuadatiaBaseProperty quadatiaBaseProperty, ref string ErrorMessage)
        {
            this.DataAnalyzer.LogClear();
            bool isQuadatiaBase = this._quadatiaCmd.SetBase(quadatiaBaseProperty);
            bool isTrimbleBase = false;
            // Hardware below version 8.0 is set up through the data parser. From 8.0 on, the
            // receiver's own GPS setting command is used.
            if (this._quadatiaCmd.Setting.HardwareVersion < 8.0)
            {
                isTrimbleBase = this.DataAnalyzer.SetBase(baseProperty, ref ErrorMessage);
            }
            else if (this._quadatiaCmd.Setting.HardwareVersion >= 8.0)
            {
                isTrimbleBase = this._quadatiaCmd.SetGPSSetting();
                if ((this._quadatiaCmd.Setting.GpsBordType == GPSBordType.Trimble) && isQuadatiaBase && isTrimbleBase)
                {
                    (this.DataAnalyzer.Msg as TrimbleData).m_bl_IsBase = true;
                    TrimbleData.BasePosition = _quadatiaCmd.Setting.GpsProperty.BasePosition;
                }
            }
            // Error text is built from both sides: "IRTK:" is appended after and "TRIMBLE:" is
            // prepended before. Success needs both steps to pass.
            if (!isQuadatiaBase)
            {
                ErrorMessage = ErrorMessage + "IRTK:";
            }
            if (!isTrimbleBase)
            {
                ErrorMessage = "TRIMBLE:" + ErrorMessage;
            }
            if (isQuadatiaBase)
            {
                return isTrimbleBase;
            }
            return false;
        }

        public bool SetRover(RoverProperty roverProperty, QuadatiaRoverProperty quadatiaRoverProperty)
        {
            Cursor.Current = Cursors.WaitCursor;
            this.DataAnalyzer.LogClear();
            bool isQuadatiaRover = this._quadatiaCmd.SetRover(quadatiaRoverProperty);
            bool SetRoverSucc = false;
            if (this._quadatiaCmd.Setting.HardwareVersion < 8.0)
            {
                SetRoverSucc = this.DataAnalyzer.SetRover(roverProperty);
            }
            else if (this._quadatiaCmd.Setting.HardwareVersion >= 8.0)
            {
                SetRoverSucc = this._quadatiaCmd.SetGPSSetting();
                // On 8.0+ hardware using the handheld's internet link, the parser's rover setup
                // also runs, and its result replaces the earlier one.
                if ((quadatiaRoverProperty.DataLinkMode == DataLinKMode.HandleInternet) && this._quadatiaCmd.Setting.isHpcNetworkOffIB())
                {
                    SetRoverSucc = this.DataAnalyzer.SetRover(roverProperty);
                }
                if ((this._quadatiaCmd.Setting.GpsBordType == GPSBordType.Trimble) && isQuadatiaRover && SetRoverSucc)
                {
                    (this.DataAnalyzer.Msg as TrimbleData).m_bl_IsBase = false;
                }
                if (isQuadatiaRover && SetRoverSucc)
                {
                    this.DataAnalyzer.isPPPMode = roverProperty.isPPPMode;
                }
            }
            if (isQuadatiaRover && SetRoverSucc)
            {
                this.DataAnalyzer.isPDAGPRS = roverProperty.IsPDAGPRSMode;
            }
            Cursor.Current = Cursors.Default;
            if (isQuadatiaRover)
            {
                return SetRoverSucc;
            }
            return false;
        }

        public void Reset()
        {
            this.DataAnalyzer.Reset();
        }

        public void ResetRTK()
        {
            DataAnalyzer.ResetRTK();
        }

        public void CheckRefType()
        {
            if (this.DataAnalyzer.Msg.BasePos.Data.valid && (this.DataAnalyzer.Msg.GpsInformation.Data.InType != this.DataAnalyzer.Msg.BasePos.Data.BaseType) &&
                (System.Windows.Forms.MessageBox.Show(QUADATIA.CommunicationLibrary.Properties.Resources.MSG_RefTypeChangeAsk, QUADATIA.CommunicationLibrary.Properties.Resources.MSG_Title_Alert, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes))
            {
                this.DataAnalyzer.SetRefType(this.DataAnalyzer.Msg.BasePos.Data.BaseType);
            }
        }

        public void ChangeAnalyzer(ProtocolGps newAnalyzer)
        {
            this.DataAnalyzer = newAnalyzer;
            this.DataAnalyzer.CTS = base.CTS;
        }

        public override string ToString()
        {
            return (((int)this._gpsTypeName).ToString() + "\r\n" + ((int)GpsCfg.GetOemType(base.DataAnalyzer)).ToString());
        }

        public bool TryParse(string line)
        {
            // Split on CR and LF with the empty entries between them dropped, so "a\r\nb" gives
            // "a", "b": the type and the OEM code, mirroring ToString. Input with fewer than two
            // entries throws.
            string[] strArray = line.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            this._gpsTypeName = (GpsCfg.QUADATIA_Type)this.ParseInt(strArray[strArray.Length - 2]);
            base.DataAnalyzer = GpsCfg.GetProtocol((GpsCfg.OEM_Type)this.ParseInt(strArray[strArray.Length - 1]), base.m_comm);
            return true;
        }

        /// <summary>
        /// Text that cannot be parsed maps to 0 instead of throwing.
        /// </summary>
        private int ParseInt(string a)
        {
            try
            {
                return int.Parse(a);
            }
            catch
            {
                return 0;
            }
        }

        public enum ConnectStatus
        {
            OffLine = 0,
            OnLine = 1,
            Demo = 2,
        }

        public delegate void GetNextPointHandler(ref double B, ref double L, ref double H);

        public delegate void GpsConnectedEventhandler(QuadatiaGps gps, bool connected);
    }
}
