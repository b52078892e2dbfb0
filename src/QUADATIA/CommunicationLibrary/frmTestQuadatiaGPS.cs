/*
 * Runs a small borderless progress dialog that checks a connected receiver through a fixed
 * sequence of device queries on a background thread, lighting one of six indicator images as each
 * stage passes. OnLoad sizes and centres the form, sets the shared step and running flag, then
 * starts ThreadProc, which loops on m_Analyst until the data-link stage succeeds or m_Running is
 * cleared by the close button. Stages that fail leave the step unchanged, so they are retried
 * every pass. All control changes from the worker go through Invoke, and the loop ends by setting
 * DialogResult to OK or Cancel.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;

namespace QUADATIA.CommunicationLibrary
{
    public partial class frmTestQuadatiaGPS : Form
    {
        /// <summary>
        /// Size multiplier applied in OnLoad; stays 1 except on Windows CE, where it is the screen
        /// width divided by the 240-pixel design width.
        /// </summary>
        public double scale = 1;

        public frmTestQuadatiaGPS(Form frmParent, QuadatiaGps hostGpsObject)
        {
            InitializeComponent();

            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                RectangleF rectF = Screen.PrimaryScreen.Bounds;
                // For example, a 480-pixel-wide screen gives scale 2, so OnLoad makes the form 440
                // by 200.
                scale = rectF.Width / 240d;
            }

            m_FrmParent = frmParent;
            m_hostObject = hostGpsObject;

            // All six indicators start in the off image; the worker switches them on one by one as
            // stages pass.
            Line1.Image = Line3.Image = Line4.Image = Line5.Image = pxbClose.Image = Line2.Image = Properties.Resources.off;
            pxbCloseMin.Image = Properties.Resources.Cancel;
        }

        /// <summary>
        /// Centres the form over the parent's bounds, or over the primary screen's working area
        /// when there is no parent. With a parent at 0,0 sized 480 by 640 and a 440 by 200 form,
        /// Left becomes (480-440)/2 = 20 and Top (640-200)/2 = 220.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            Rectangle rect;
            if (m_FrmParent == null)
            {
                rect = Screen.PrimaryScreen.WorkingArea;
            }
            else
            {
                rect = new Rectangle(m_FrmParent.Left, m_FrmParent.Top, m_FrmParent.Width, m_FrmParent.Height);
            }

            this.Size = new Size((int)(220 * scale), (int)(100 * scale));
            this.Left = (rect.Width - this.Width) / 2 + rect.Left;
            this.Top = (rect.Height - this.Height) / 2 + rect.Top;

            // The flag and step must be set before the thread starts, since ThreadProc reads both
            // immediately.
            m_Running = true;
            m_Analyst = AnalystStep.Start;

            Thread thread = new Thread(ThreadProc);
            // As a background thread it does not keep the process alive if the application exits
            // while a stage is still retrying.
            thread.IsBackground = true;
            thread.Start();

            base.OnLoad(e);
        }

        /// <summary>
        /// Stage order is Start, CheckVersion, CheckSetting, CheckEndDay, ChangeAnalyzer,
        /// BoardInformation, CheckCommandList, CheckDataLink; it follows the assignments here, not
        /// the enum's numeric values.
        /// </summary>
        private void ThreadProc()
        {
            // With no host object there is nothing to query, so the worker ends at once.
            if (m_hostObject == null)
                return;

            while (m_Running)
            {
                switch (m_Analyst)
                {
                    case AnalystStep.Start:
                        try
                        {
                            // Invoke marshals the image change to the UI thread; any exception it
                            // raises is swallowed so the stage sequence carries on.
                            this.Invoke(new EventHandler(delegate { Line1.Image = Properties.Resources.on; }));
                        }
                        catch { }
                        m_Analyst = AnalystStep.CheckVersion;
                        break;
                    case AnalystStep.CheckVersion:
                        if (m_hostObject.QuadatiaCmd.GetVersion())
                        {
                            try
                            {
                                this.Invoke(new EventHandler(delegate { Line2.Image = Properties.Resources.on; }));
                            }
                            catch { }
                            m_Analyst = AnalystStep.CheckSetting;
                        }
                        break;
                    case AnalystStep.CheckEndDay:
                        if (m_hostObject.QuadatiaCmd.GetEndDay())
                        {
                            DateTime registedDate = m_hostObject.QuadatiaCmd.Setting.RegistedDate;
                            // The stage passes only when the device reports a registered date
                            // whose year reaches this threshold; otherwise GetEndDay is repeated
                            // on the next pass.
                            if (registedDate.Year >= 2009)
                            {
                                try
                                {
                                    this.Invoke(new EventHandler(delegate { Line3.Image = Properties.Resources.on; }));
                                }
                                catch { }
                                m_Analyst = AnalystStep.ChangeAnalyzer;
                            }
                        }
                        break;
                    case AnalystStep.CheckSetting:
                        if (m_hostObject.QuadatiaCmd.GetSetting())
                        {
                            double HardVersion = m_hostObject.QuadatiaCmd.Setting.HardwareVersion;
                            double FirmVersion = m_hostObject.QuadatiaCmd.Setting.FirmwareVersion;
                            // Only hardware versions from 8 to 8.2 with firmware above 3.2 are
                            // switched to auto-request mode; if that command fails, the break
                            // leaves the step at CheckSetting, so GetSetting is also repeated.
                            if (HardVersion >= 8 && HardVersion <= 8.2 && FirmVersion > 3.2)
                            {
                                if (!m_hostObject.QuadatiaCmd.SetAutoRequestMode(true))
                                    break;
                            }
                            m_Analyst = AnalystStep.CheckEndDay;
                        }
                        break;
                    case AnalystStep.CheckCommandList:
                        if (m_hostObject.QuadatiaCmd.GetSupportCmdList())
                        {
                            try
                            {
                                this.Invoke(new EventHandler(delegate { Line5.Image = Properties.Resources.on; }));
                            }
                            catch { }
                            m_Analyst = AnalystStep.CheckDataLink;
                        }
                        break;
                    case AnalystStep.CheckDataLink:
                        if (m_hostObject.QuadatiaCmd.GetDataLink())
                        {
                            m_hostObject.QuadatiaCmd.GetVPNLink();
                            // PPP mode is set only for a rover station using a GPRS or
                            // third-generation link whose wireless server type is PPP; every other
                            // combination clears it.
                            if ((m_hostObject.QuadatiaCmd.Setting.WorkMode == WorkMode.RoverStation) &&
                                (m_hostObject.QuadatiaCmd.Setting.DateLink == DataLinKMode.GPRS || m_hostObject.QuadatiaCmd.Setting.DateLink == DataLinKMode.ThirdGeneration) &&
                                (m_hostObject.QuadatiaCmd.Msg.Wireless.Server == WirelessSetting.ServerType.PPP))
                                m_hostObject.DataAnalyzer.isPPPMode = true;
                            else
                                m_hostObject.DataAnalyzer.isPPPMode = false;

                            try
                            {
                                this.Invoke(new EventHandler(delegate { pxbClose.Image = Properties.Resources.on; }));
                            }
                            catch { }
                            m_Analyst = AnalystStep.Finished;
                            Application.DoEvents();
                            try
                            {
                                // Setting DialogResult closes the form when it is shown as a
                                // dialog, and OK tells the caller that every stage passed.
                                this.Invoke(new EventHandler(delegate { this.DialogResult = DialogResult.OK; }));
                            }
                            catch { }
                            return;
                        }
                        break;
                    case AnalystStep.Finished:
                        break;
                    case AnalystStep.ChangeAnalyzer:
                        // The step is set before the switch so every board type, including those
                        // that keep the current analyzer, moves on to BoardInformation after this
                        // single pass.
                        m_Analyst = AnalystStep.BoardInformation;
                        switch (m_hostObject.QuadatiaCmd.Setting.GpsBordType)
                        {
                            case GPSBordType.NovAtel:
                                // Each new analyzer is built on the host's Comm object and given
                                // the host's CTS value before ChangeAnalyzer installs it.
                                ProtocolNovatel novatelAnalyzer = new ProtocolNovatel(m_hostObject.Comm);
                                novatelAnalyzer.CTS = m_hostObject.CTS;
                                m_hostObject.ChangeAnalyzer(novatelAnalyzer);
                                m_Analyst = AnalystStep.BoardInformation;
                                break;
                            case GPSBordType.Javad:
                                break;
                            case GPSBordType.CMC:
                                break;
                            case GPSBordType.Trimble:
                                ProtocolTrimble trimbleAnalyzer = new ProtocolTrimble(m_hostObject.Comm);
                                trimbleAnalyzer.CTS = m_hostObject.CTS;
                                m_hostObject.ChangeAnalyzer(trimbleAnalyzer);
                                m_Analyst = AnalystStep.BoardInformation;
                                break;
                            case GPSBordType.MB500:
                                ProtocolMagellan magellanAnalyzer = new ProtocolMagellan(m_hostObject.Comm);
                                magellanAnalyzer.CTS = m_hostObject.CTS;
                                m_hostObject.ChangeAnalyzer(magellanAnalyzer);
                                m_Analyst = AnalystStep.BoardInformation;
                                break;
                            case GPSBordType.CSI:
                                ProtocolCSI csiAnalyzer = new ProtocolCSI(m_hostObject.Comm);
                                csiAnalyzer.CTS = m_hostObject.CTS;
                                m_hostObject.ChangeAnalyzer(csiAnalyzer);
                                break;
                            case GPSBordType.UNICORE:
                                ProtocolUniCore unicoreAnalyzer = new ProtocolUniCore(m_hostObject.Comm);
                                unicoreAnalyzer.CTS = m_hostObject.CTS;
                                m_hostObject.ChangeAnalyzer(unicoreAnalyzer);
                                break;
                            case GPSBordType.AsteRx_mc:
                                ProtocolSeptentrio septentrioAnalyzer = new ProtocolSeptentrio(m_hostObject.Comm);
                                septentrioAnalyzer.CTS = m_hostObject.CTS;
                                m_hostObject.ChangeAnalyzer(septentrioAnalyzer);
                                break;
                            default:
                                break;
                        }
                        break;
                    case AnalystStep.BoardInformation:
                        // The analyzer log is cleared before reading board details, so the log
                        // holds only this stage's exchange.
                        m_hostObject.DataAnalyzer.LogClear();
                        GpsInformation gpsInfo = new GpsInformation();
                        bool bRet = false;
                        // Hardware version 8 or later reads GPS and IRTK settings through device
                        // commands and hands the stored property and firmware to the analyzer
                        // without board commands; only the two command results decide bRet. Older
                        // hardware lets the analyzer query the board directly.
                        if (m_hostObject.QuadatiaCmd.Setting.HardwareVersion >= 8)
                        {
                            bRet = m_hostObject.QuadatiaCmd.GetGPSSetting() && m_hostObject.QuadatiaCmd.GetIRTKSetting();
                            m_hostObject.DataAnalyzer.GetBordInformationNoCmd(m_hostObject.QuadatiaCmd.Setting.GpsProperty, m_hostObject.QuadatiaCmd.Setting.GpsFirmWare);
                        }
                        else
                            bRet = m_hostObject.DataAnalyzer.GetBoardInformation(ref gpsInfo);

                        if (bRet)
                        {
                            try
                            {
                                this.Invoke(new EventHandler(delegate { Line4.Image = Properties.Resources.on; }));
                            }
                            catch { }
                            m_Analyst = AnalystStep.CheckCommandList;
                        }
                        break;
                    default:
                        break;
                }
                // A step that did not pass is retried after a pause.
                Thread.Sleep(50);
            }

            try
            {
                // Reached only when m_Running is cleared, so the dialog result becomes Cancel.
                this.Invoke(new EventHandler(delegate { this.DialogResult = DialogResult.Cancel; }));
            }
            catch { }
        }

        /// <summary>
        /// Numeric values are labels only; the worker never compares or orders them.
        /// </summary>
        private enum AnalystStep
        {
            None = 0,
            Start = 1,
            CheckVersion = 2,
            CheckEndDay = 3,
            CheckSetting = 4,
            CheckCommandList = 5,
            CheckDataLink = 6,
            Finished = 7,
            ChangeAnalyzer = 8,
            BoardInformation = 9
        }

        /// <summary>
        /// Null means OnLoad centres on the primary screen's working area instead of the parent.
        /// </summary>
        Form m_FrmParent;
        QuadatiaGps m_hostObject;
        /// <summary>
        /// Set by the close image's MouseDown and cleared on MouseUp, so MouseMove shows the
        /// pressed image only while the button is held over it.
        /// </summary>
        bool mouseDown;
        /// <summary>
        /// Written by the UI thread in cmdClose_Click and read by the worker loop; clearing it ends
        /// the loop at its next pass.
        /// </summary>
        bool m_Running;
    }
}
