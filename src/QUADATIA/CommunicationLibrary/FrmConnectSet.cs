/*
 * Lets the user pick a handheld device, connection type, port, baud rate and GPS receiver, saves
 * the choice as one comma-separated line, and turns it into a QuadatiaGps. The constructor reads
 * the saved line into shared fields, fills the lists, and selects the saved entries. Selection
 * events chain from the device list through init_udTypeAll to the port list, and each step
 * rebuilds the next list from the HpcType held in newHpc. btnOk_Click reads the controls back into
 * the same fields, writes the files, and builds NewGps through QuadatiaGpsFactory. The parent form
 * is hidden while the dialog is active and shown again when it closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// Dialog that picks the handheld model, connection type, port, baud rate and GPS receiver,
    /// saves the choice and builds the matching QuadatiaGps in NewGps when OK is pressed.
    /// </summary>
    public class FrmConnectSet : Form
    {
        /// <summary>
        /// Hidden on the first activation and shown again, moved to this dialog's location, when
        /// the dialog closes; when null, neither happens.
        /// </summary>
        public Form parentForm;
        /// <summary>
        /// Makes sure the parent is hidden only on the first activation, not every time the dialog
        /// regains focus.
        /// </summary>
        private bool FrmLoad = false;
        /// <summary>
        /// Set only by btnOk_Click, so it stays null after Cancel, or when OK returns early on the
        /// separator entry of the GPS list.
        /// </summary>
        public QuadatiaGps NewGps;

        /// <summary>
        /// Describes the selected device: its connection types with their ports, image, description
        /// and GPS defaults. init_udTypeAll and DefaultHpcConfig replace it, and the port list and
        /// btnOk_Click index into its ConnectTypes.
        /// </summary>
        private HpcType newHpc;

        /// <summary>
        /// Device names in list order. Index 7 is the generic fallback used off Windows CE or for
        /// unknown saved names. The switches in init_udTypeAll and cmbCommType_SelectedIndexChanged
        /// branch on positions in this array.
        /// </summary>
        private readonly string[] TypeString = new string[8]
        {
            StringTable.Get(862),
            StringTable.Get(884),
            StringTable.Get(906),
            StringTable.Get(934),
            StringTable.Get(962),
            StringTable.Get(992),
            StringTable.Get(1022),
            StringTable.Get(0)
        };

        string hpcName = StringTable.Get(0);
        GpsCfg.CommType commType = GpsCfg.CommType.BlueTooth_Q5;
        GpsCfg.OEM_Type oemType;
        GpsCfg.QUADATIA_Type quadatiaType;
        int baudrate = 19200;
        int commPortIndex = 1;
        bool isHaveInnerGps = true;

        string fileName = string.Empty;
        Bitmap hpcImage = null;
        string hpcDescription = string.Empty;
        string appDirectory = string.Empty;

        #region 实例化一个HPC类

        /// <summary>
        /// 实例化一个HPC类
        /// </summary>
        /// <param name="pForm"></param>
        public FrmConnectSet(Form pForm)
            : this(pForm, true)
        {
        }

        /// <summary>
        /// 重载构造函数
        /// </summary>
        /// <param name="pForm"></param>
        /// <param name="isShowHpcDialog"></param>
        public FrmConnectSet(Form pForm, bool isShowHpcDialog)
        {
            InitializeComponent();

            parentForm = pForm;
            // The assembly CodeBase is cut down by the regex and its separators are replaced,
            // giving the assembly's folder (the whole match).
            string path = Regex.Match(Assembly.GetExecutingAssembly().GetName().CodeBase, StringTable.Get(70)).Groups[0].Value.Replace(StringTable.Get(108), StringTable.Get(114));
            // Where the CodeBase does not match (Mono's file:/// form), there is no folder (null,
            // which the walk below leaves as it is), so the file name alone keeps the
            // configuration in the working folder.
            if (path.Length == 0)
                path = null;
            appDirectory = path;
            fileName = path;
            // Walks up one folder at a time until the parent is the root. For example, C:\Prog\App
            // becomes C:\Prog, whose parent C:\ is the root, so the loop stops with the top-level
            // folder.
            while (Path.GetPathRoot(fileName) != Path.GetDirectoryName(fileName))
            {
                fileName = Path.GetDirectoryName(fileName);
            }
            fileName += StringTable.Get(120);
            // Uses the folder that holds the computed path, falling back to the configuration file
            // path when there is no assembly folder.
            appDirectory = new FileInfo(appDirectory ?? fileName).Directory.FullName;

            // Runs before the lists exist, so it only sets fields; the selections below turn those
            // fields into control state.
            LoadConfig();

            // cmbGpsType is laid out as all QUADATIA types, then one extra entry at index
            // QUADATIA_Type_String.Length, then all OEM types. btnOk_Click and the index arithmetic
            // below depend on this layout.
            foreach (string item in TypeString)
            {
                cmbHpcType.Items.Add(item);
            }
            foreach (string item in GpsCfg.QUADATIA_Type_String)
            {
                cmbGpsType.Items.Add(item);
            }
            cmbGpsType.Items.Add(StringTable.Get(1062));
            foreach (string item in GpsCfg.OEM_String)
            {
                cmbGpsType.Items.Add(item);
            }

            // The handlers are attached after the items are added, so setting SelectedIndex below
            // runs them: the device change rebuilds the connection list, which in turn rebuilds
            // the port list.
            cmbCommType.SelectedIndexChanged += new EventHandler(cmbCommType_SelectedIndexChanged);
            cmbHpcType.SelectedIndexChanged += new EventHandler(cmbHpcType_SelectedIndexChanged);

            // Kept aside before the selections below, which run the list handlers, so the loaded
            // values are the ones used afterwards.
            GpsCfg.CommType savedCommType = commType;
            int savedPort = commPortIndex;

            // Off Windows CE the generic entry is always used, whatever name was saved.
            if (Array.IndexOf(TypeString, hpcName) == -1 || Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                hpcName = TypeString[7];
            }
            cmbHpcType.SelectedIndex = Array.IndexOf(TypeString, hpcName);

            commType = savedCommType;
            // Runs again with the loaded connection type so that its entry is selected, instead of
            // the default first entry picked by the device change.
            init_udTypeAll((int)savedCommType);

            if (!isHaveInnerGps)
            {
                // The +1 skips the extra entry between the two groups. For example, with 5 QUADATIA
                // names the OEM value 2 is at index 8.
                cmbGpsType.SelectedIndex = (int)oemType + GpsCfg.Quadatia_Types.Length + 1;
            }
            else
            {
                cmbGpsType.SelectedIndex = Array.IndexOf(GpsCfg.Quadatia_Types, quadatiaType);
            }
            // Baud rate and port are set last because the connection handler has already set its
            // own baud index and selected port 0. A value missing from a list gives IndexOf -1,
            // which leaves no selection.
            cmbBaudrate.SelectedIndex = cmbBaudrate.Items.IndexOf(baudrate.ToString());
            cmbPort.SelectedIndex = cmbPort.Items.IndexOf(savedPort.ToString());

            // Without the dialog, the loaded settings are confirmed at once so that NewGps is
            // built and the files are rewritten.
            if (!isShowHpcDialog)
            {
                btnOk_Click(new object(), new EventArgs());
            }
        }

        #endregion

        #region Windows Forms 设计器支持的字段
        private IContainer components = null;
        private ComboBox cmbHpcType;
        private Label label1;
        private PictureBox picHpc;
        private TextBox txtDescription;
        private Label label2;
        private Label label3;
        private Label label4;
        private Button btnOk;
        private Button btnCancel;
        private ComboBox cmbPort;
        private ComboBox cmbBaudrate;
        private ComboBox cmbCommType;
        private Button btnHpcHelp;
        private Button btnBaudrateHelp;
        private Button btnCommTypeHelp;
        private Label lblGpsType;
        private ComboBox cmbGpsType;
        private Button btnOemHelp;
        private Label label5;
        private Label label6;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FrmConnectSet));
            this.cmbHpcType = new ComboBox();
            this.label1 = new Label();
            this.picHpc = new PictureBox();
            this.txtDescription = new TextBox();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.cmbPort = new ComboBox();
            this.cmbBaudrate = new ComboBox();
            this.cmbCommType = new ComboBox();
            this.btnHpcHelp = new Button();
            this.btnBaudrateHelp = new Button();
            this.btnCommTypeHelp = new Button();
            this.lblGpsType = new Label();
            this.cmbGpsType = new ComboBox();
            this.btnOemHelp = new Button();
            this.label5 = new Label();
            this.label6 = new Label();
            this.SuspendLayout();
            // 
            // cmbHpcType
            // 
            resources.ApplyResources(this.cmbHpcType, StringTable.Get(1172));
            this.cmbHpcType.Name = StringTable.Get(1172);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, StringTable.Get(1186));
            this.label1.Name = StringTable.Get(1186);
            // 
            // picHpc
            // 
            resources.ApplyResources(this.picHpc, StringTable.Get(1202));
            this.picHpc.Name = StringTable.Get(1202);
            // 
            // txtDescription
            // 
            resources.ApplyResources(this.txtDescription, StringTable.Get(1222));
            this.txtDescription.Name = StringTable.Get(1222);
            this.txtDescription.ReadOnly = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, StringTable.Get(1252));
            this.label2.Name = StringTable.Get(1252);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, StringTable.Get(1268));
            this.label3.Name = StringTable.Get(1268);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, StringTable.Get(1284));
            this.label4.Name = StringTable.Get(1284);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, StringTable.Get(1300));
            this.btnOk.Name = StringTable.Get(1300);
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, StringTable.Get(1314));
            this.btnCancel.Name = StringTable.Get(1314);
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // cmbPort
            // 
            resources.ApplyResources(this.cmbPort, StringTable.Get(1336));
            this.cmbPort.Name = StringTable.Get(1336);
            // 
            // cmbBaudrate
            // 
            this.cmbBaudrate.Items.Add(resources.GetString(StringTable.Get(1352)));
            this.cmbBaudrate.Items.Add(resources.GetString(StringTable.Get(1388)));
            this.cmbBaudrate.Items.Add(resources.GetString(StringTable.Get(1426)));
            this.cmbBaudrate.Items.Add(resources.GetString(StringTable.Get(1464)));
            this.cmbBaudrate.Items.Add(resources.GetString(StringTable.Get(1502)));
            resources.ApplyResources(this.cmbBaudrate, StringTable.Get(1540));
            this.cmbBaudrate.Name = StringTable.Get(1540);
            // 
            // cmbCommType
            // 
            resources.ApplyResources(this.cmbCommType, StringTable.Get(1564));
            this.cmbCommType.Name = StringTable.Get(1564);
            // 
            // btnHpcHelp
            // 
            resources.ApplyResources(this.btnHpcHelp, StringTable.Get(1594));
            this.btnHpcHelp.Name = StringTable.Get(1594);
            this.btnHpcHelp.Click += new EventHandler(this.btnHpcHelp_Click);
            // 
            // btnBaudrateHelp
            // 
            resources.ApplyResources(this.btnBaudrateHelp, StringTable.Get(1620));
            this.btnBaudrateHelp.Name = StringTable.Get(1620);
            this.btnBaudrateHelp.Click += new EventHandler(this.btnHelp_Click);
            // 
            // btnCommTypeHelp
            // 
            resources.ApplyResources(this.btnCommTypeHelp, StringTable.Get(1654));
            this.btnCommTypeHelp.Name = StringTable.Get(1654);
            this.btnCommTypeHelp.Click += new EventHandler(this.btnHelp_Click);
            // 
            // lblGpsType
            // 
            resources.ApplyResources(this.lblGpsType, StringTable.Get(1688));
            this.lblGpsType.Name = StringTable.Get(1688);
            // 
            // cmbGpsType
            // 
            resources.ApplyResources(this.cmbGpsType, StringTable.Get(1704));
            this.cmbGpsType.Name = StringTable.Get(1704);
            // 
            // btnOemHelp
            // 
            resources.ApplyResources(this.btnOemHelp, StringTable.Get(1718));
            this.btnOemHelp.Name = StringTable.Get(1718);
            this.btnOemHelp.Click += new EventHandler(this.btnHelp_Click);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, StringTable.Get(1742));
            this.label5.ForeColor = Color.Black;
            this.label5.Name = StringTable.Get(1742);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, StringTable.Get(1758));
            this.label6.Name = StringTable.Get(1758);
            // 
            // FrmConnectSet
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            resources.ApplyResources(this, StringTable.Get(1774));
            this.ControlBox = false;
            this.Controls.Add(this.label5);
            this.Controls.Add(this.btnOemHelp);
            this.Controls.Add(this.btnCommTypeHelp);
            this.Controls.Add(this.btnBaudrateHelp);
            this.Controls.Add(this.cmbGpsType);
            this.Controls.Add(this.btnHpcHelp);
            this.Controls.Add(this.cmbCommType);
            this.Controls.Add(this.cmbBaudrate);
            this.Controls.Add(this.cmbPort);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lblGpsType);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.picHpc);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbHpcType);
            this.Controls.Add(this.label6);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.Get(1788);
            this.ResumeLayout(false);
        }
        #endregion

        #region 事件
        /// <summary>
        /// 当窗体第一次显示时发生。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            if (parentForm != null)
            {
                if (Environment.OSVersion.Platform == PlatformID.WinCE)
                {
                    FormBorderStyle = FormBorderStyle.None;
                    ControlBox = false;
                }
                else
                {
                    // Hides the form while its border style changes on the desktop, then restores
                    // the earlier visibility.
                    bool visible = Visible;
                    Visible = false;
                    FormBorderStyle = FormBorderStyle.FixedSingle;
                    ControlBox = true;
                    MaximizeBox = false;
                    MinimizeBox = true;
                    Visible = visible;
                }

                // Takes the parent's position and size so the dialog covers the parent while the
                // parent is hidden.
                this.Location = parentForm.Location;
                this.Size = parentForm.Size;
            }

            base.OnLoad(e);
        }


        /// <summary>
        /// 当窗口被激活时发生激活事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnActivated(EventArgs e)
        {
            if (FrmLoad == false)
            {
                FrmLoad = true;
                if (parentForm != null)
                    parentForm.Hide();
            }
            base.OnActivated(e);
        }

        /// <summary>
        /// 当窗体正要关闭时发生。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (parentForm != null)
            {
                // Copies the dialog's position back so the parent reappears where the dialog was.
                parentForm.Location = this.Location;
                parentForm.Show();
            }

            base.OnClosing(e);
        }

        private void cmbHpcType_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // -1 matches no connection type, so the device's default entry is selected.
            init_udTypeAll(-1);
        }

        /// <summary>
        /// c_index is a CommType value to preselect, or -1 for none. Creates the HpcType for the
        /// chosen device name, lists its connection types in ConnectTypes order, then picks a list
        /// position from the device and c_index. A position beyond the list falls back to 0.
        /// </summary>
        private void init_udTypeAll(Int32 c_index)
        {
            Int32 index = 0;
            Int32 typeIndex;
            bool isHaveCommType = false;
            bool isDefaultDescription = true;

            hpcName = cmbHpcType.Text;
            cmbCommType.Items.Clear();
            // Restored here because the Serial_Q_Inner branch below hides these controls.
            cmbGpsType.Visible = btnOemHelp.Visible = lblGpsType.Visible = true;

            typeIndex = Array.IndexOf(TypeString, hpcName);
            switch (typeIndex)
            {
                case 0:
                    newHpc = new Recon_1();
                    break;

                case 1:
                    newHpc = new Recon_2();
                    break;

                case 2:
                    newHpc = new Psion_7525_1();
                    break;

                case 3:
                    newHpc = new Psion_7525_2();
                    break;

                case 4:
                    newHpc = new Dolphin9500_1();
                    break;

                case 5:
                    newHpc = new Dolphin9500_2();
                    break;

                case 6:
                    // On Windows CE the device object comes from ZCore, and the baud list index
                    // depends on the Q series model.
                    if (Environment.OSVersion.Platform == PlatformID.WinCE)
                    {
                        newHpc = ZCore.Instance.Hpctype;
                        ZCore.QType qType = ZCore.Instance.QSeriesType;
                        if (qType == ZCore.QType.QStar5 || qType == ZCore.QType.QStar6 || qType == ZCore.QType.QStar8)
                        {
                            cmbBaudrate.SelectedIndex = 1;
                        }
                        else
                        {
                            cmbBaudrate.SelectedIndex = 2;
                        }
                    }
                    else
                    {
                        newHpc = new General();
                        hpcDescription = StringTable.Get(1166);
                        isDefaultDescription = false;
                    }
                    break;

                default:
                    newHpc = new General();
                    break;
            }

            hpcImage = newHpc.HpcImage;
            if (isDefaultDescription)
                hpcDescription = newHpc.HpcDescription;

            // The connection list is filled in ConnectTypes order; both btnOk_Click and the port
            // handler map list positions straight back to ConnectTypes.
            for (int i = 0; i < newHpc.ConnectTypes.Count; i++)
            {
                cmbCommType.Items.Add(GpsCfg.CommType_String[(int)newHpc.ConnectTypes[i].commType]);
                if (c_index == (int)newHpc.ConnectTypes[i].commType)
                    isHaveCommType = true;
            }

            switch (typeIndex)
            {
                case 0:
                    if ((GpsCfg.CommType)c_index == GpsCfg.CommType.Serial)
                        index = 1;
                    break;

                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    break;

                // The position is computed from the device's flags, not looked up in the list, so
                // it relies on ConnectTypes being ordered to match. For example, Serial on a
                // device with a serial port and inner GPS gives 1 + 1 = 2.
                case 6:
                    if (isHaveCommType)
                    {
                        switch ((GpsCfg.CommType)c_index)
                        {
                            case GpsCfg.CommType.Serial:
                                if (newHpc.IsHaveSerial)
                                {
                                    index = 1;
                                    if (newHpc.IsHaveInnerGPS)
                                        index++;
                                }
                                break;

                            case GpsCfg.CommType.Serial_Q_Inner:
                                index = 1;
                                cmbGpsType.Visible = btnOemHelp.Visible = lblGpsType.Visible = false;
                                break;

                            case GpsCfg.CommType.GPRS:
                                index = 1;
                                if (newHpc.IsHaveInnerGPS)
                                    index++;
                                if (newHpc.IsHaveSerial)
                                    index++;
                                break;
                        }
                    }
                    break;

                default:
                    // Covers the generic device and unknown names: a c_index of 6 selects the
                    // second entry.
                    if (c_index == 6)
                        index = 1;
                    break;
            }

            if (index < cmbCommType.Items.Count)
                cmbCommType.SelectedIndex = index;
            else
                cmbCommType.SelectedIndex = 0;

            txtDescription.Text = hpcDescription;
            picHpc.Image = hpcImage;
            // Repaints the background so OnPaintBackground draws the new device image.
            Invalidate();
        }

        /// <summary>
        /// 选择类型时发生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbCommType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebuilds the port list from the ConnectTypes entry at the selected connection
            // position, then selects the first port.
            Int32 i = 0;

            cmbPort.Items.Clear();
            cmbGpsType.Visible = btnOemHelp.Visible = lblGpsType.Visible = true;

            switch (Array.IndexOf(TypeString, hpcName))
            {
                // The first device offers only the first port of each of its two connection
                // entries.
                case 0:
                    switch (cmbCommType.SelectedIndex)
                    {
                        case 0:
                            cmbPort.Items.Add(newHpc.ConnectTypes[0].ports[0].ToString());
                            break;

                        case 1:
                            cmbPort.Items.Add(newHpc.ConnectTypes[1].ports[0].ToString());
                            break;
                    }
                    break;

                // These two devices offer only the first port of their first entry, whatever
                // connection is selected.
                case 2:
                case 5:
                    cmbPort.Items.Add(newHpc.ConnectTypes[0].ports[0].ToString());
                    break;

                case 6:
                    switch (cmbCommType.SelectedIndex)
                    {
                        case 0:
                            for (i = 0; i < newHpc.ConnectTypes[0].ports.Count; i++)
                            {
                                cmbPort.Items.Add(newHpc.ConnectTypes[0].ports[i].ToString());
                            }
                            break;

                        // The second connection entry of this device hides the GPS type controls,
                        // and its baud index depends on the Q series model reported by ZCore.
                        case 1:
                            for (i = 0; i < newHpc.ConnectTypes[1].ports.Count; i++)
                            {
                                cmbPort.Items.Add(newHpc.ConnectTypes[1].ports[i].ToString());
                            }

                            cmbGpsType.Visible = btnOemHelp.Visible = lblGpsType.Visible = false;

                            ZCore.QType qType = ZCore.Instance.QSeriesType;
                            if (qType == ZCore.QType.QStar5 || qType == ZCore.QType.QStar6 || qType == ZCore.QType.QStar8)
                            {
                                cmbBaudrate.SelectedIndex = 1;
                            }
                            else if (qType == ZCore.QType.QminiM3B)
                            {
                                cmbBaudrate.SelectedIndex = 3;
                            }
                            else
                            {
                                cmbBaudrate.SelectedIndex = 2;
                            }
                            break;

                        case 2:
                            for (i = 0; i < newHpc.ConnectTypes[2].ports.Count; i++)
                            {
                                cmbPort.Items.Add(newHpc.ConnectTypes[2].ports[i].ToString());
                            }
                            break;

                        case 3:
                            for (i = 0; i < newHpc.ConnectTypes[3].ports.Count; i++)
                            {
                                cmbPort.Items.Add(newHpc.ConnectTypes[3].ports[i].ToString());
                            }
                            break;
                    }
                    break;

                // Also covers devices 1, 3, 4 and the generic one: every port of the first
                // connection entry is listed.
                default:
                    for (i = 0; i < newHpc.ConnectTypes[0].ports.Count; i++)
                    {
                        cmbPort.Items.Add(newHpc.ConnectTypes[0].ports[i].ToString());
                    }
                    break;
            }

            // An empty port list keeps no selection, so Int32.Parse of the port text in
            // btnOk_Click throws and its catch applies defaults.
            if (cmbPort.Items.Count > 0)
            {
                cmbPort.SelectedIndex = 0;
            }
        }


        #endregion

        #region 公共方法
        /// <summary>
        /// 保存窗口设置
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // The entry between the QUADATIA and OEM groups cannot be chosen; the dialog stays
            // open and nothing is saved.
            if (cmbGpsType.SelectedIndex == GpsCfg.Quadatia_Types.Length)
                return;

            try
            {
                // A non-numeric baud or port text, or no selected connection, throws here and
                // lands in the catch below.
                baudrate = Int32.Parse(cmbBaudrate.Text);
                commPortIndex = Int32.Parse(cmbPort.Text);
                commType = newHpc.ConnectTypes[cmbCommType.SelectedIndex].commType;
                // For connection value 0 the GPS types come from the device, not from the GPS
                // list.
                if (commType == 0)
                {
                    isHaveInnerGps = true;
                    oemType = newHpc.OEMType;
                    quadatiaType = newHpc.QUADATIAType;
                }
                else if (cmbGpsType.SelectedIndex <= GpsCfg.Quadatia_Types.Length)
                {
                    quadatiaType = GpsCfg.Quadatia_Types[cmbGpsType.SelectedIndex];
                    isHaveInnerGps = true;
                    oemType = GpsCfg.ToOemType(quadatiaType);
                }
                else
                {
                    isHaveInnerGps = false;
                    quadatiaType = GpsCfg.QUADATIA_Type.unknow;
                    // Turns the list index back into an OEM value. For example, with 5 QUADATIA
                    // names, index 7 gives OEM value 1.
                    oemType = (GpsCfg.OEM_Type)(cmbGpsType.SelectedIndex - GpsCfg.Quadatia_Types.Length - 1);
                }
            }
            catch
            {
                // Any failure falls back to fixed GPS defaults, and DefaultHpcConfig resets the
                // device, connection type and port.
                isHaveInnerGps = true;
                quadatiaType = GpsCfg.QUADATIA_Type.V8;
                oemType = GpsCfg.OEM_Type.NovAtel;
                baudrate = 19200;
                DefaultHpcConfig();
            }

            // Saved before NewGps is built, so the files hold the values the new object receives.
            SaveConfig();

            NewGps = GetGps();
            NewGps.CommPort = commPortIndex;
            NewGps.CommunicationBy = commType;
            NewGps.Baudrate = baudrate;
            NewGps.HpcName = hpcName;
            // Static, so the name is shared by every QuadatiaGps, not just this instance.
            QuadatiaGps.s_HpcName = hpcName;
            NewGps._commType = commType;
            // Setting DialogResult closes a modal dialog, which runs OnClosing and shows the
            // parent again.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 取消修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }


        /// <summary>
        /// 获得gps对象
        /// </summary>
        /// <returns></returns>
        public QuadatiaGps GetGps()
        {
            // Built from the shared fields, so it reflects whatever LoadConfig or btnOk_Click last
            // set.
            QuadatiaGps NewGps = QuadatiaGpsFactory.CreateQuadatiaGps(quadatiaType, commType, oemType);
            return NewGps;
        }

        /// <summary>
        /// 显示帮助窗口
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            // One handler serves three help buttons and tells them apart by sender.
            if (sender == btnCommTypeHelp)
            {
                MessageBox.Show(QUADATIA.CommunicationLibrary.Properties.Resources.TXT_HPC_Help_CommType);
            }
            else if (sender == btnOemHelp)
            {
                MessageBox.Show(QUADATIA.CommunicationLibrary.Properties.Resources.TXT_HPC_Help_Oem);
            }
            else if (sender == btnBaudrateHelp)
            {
                MessageBox.Show(QUADATIA.CommunicationLibrary.Properties.Resources.TXT_HPC_Help_Baudrate);
            }
        }

        /// <summary>
        /// 显示帮助窗口
        /// </summary>
        private void btnHpcHelp_Click(object sender, EventArgs e)
        {
            // Only devices 1, 3, 4 and 6 have help text; other selections show nothing.
            switch (cmbHpcType.SelectedIndex)
            {
                case 1:
                    MessageBox.Show(QUADATIA.CommunicationLibrary.Properties.Resources.TXT_HPC_Help_Recon2);
                    break;

                case 3:
                    MessageBox.Show(QUADATIA.CommunicationLibrary.Properties.Resources.TXT_HPC_Help_Psion2);
                    break;

                case 4:
                    MessageBox.Show(QUADATIA.CommunicationLibrary.Properties.Resources.TXT_HPC_Help_Dophin9500_1);
                    break;

                case 6:
                    MessageBox.Show(QUADATIA.CommunicationLibrary.Properties.Resources.TXT_HPC_Help_Q5);
                    break;
            }
        }

        /// <summary>
        /// 从设备取得设置信息
        /// </summary>
        public void LoadConfig()
        {
            LoadConfig(fileName);
        }

        /// <summary>
        /// 从设备取得设置信息
        /// </summary>
        /// <param name="path"></param>
        public void LoadConfig(string path)
        {
            // With no saved file, the GPS defaults apply and DefaultHpcConfig picks the device by
            // platform.
            if (!File.Exists(path))
            {
                isHaveInnerGps = true;
                quadatiaType = GpsCfg.QUADATIA_Type.V8;
                oemType = GpsCfg.OEM_Type.NovAtel;
                DefaultHpcConfig();
                return;
            }

            StreamReader sr = null;
            try
            {
                sr = File.OpenText(path);
                // Expects seven comma-separated fields in SaveConfig's order: name, OEM value,
                // connection value, baud, port, QUADATIA value, and a flag. An empty file or too
                // few fields throws and is caught below.
                string[] deviceName = sr.ReadLine().Split(new char[] { ',' });
                hpcName = deviceName[0];
                oemType = (GpsCfg.OEM_Type)(int.Parse(deviceName[1]));
                if (oemType == GpsCfg.OEM_Type.unknow)
                {
                    oemType = GpsCfg.OEM_Type.NovAtel;
                }
                commType = (GpsCfg.CommType)(int.Parse(deviceName[2]));
                baudrate = int.Parse(deviceName[3]);
                commPortIndex = int.Parse(deviceName[4]);
                quadatiaType = (GpsCfg.QUADATIA_Type)(int.Parse(deviceName[5]));
                // Any flag other than the exact text True reads as false.
                isHaveInnerGps = deviceName[6] == "True";

                sr.Close();
                // The image and description are still their initial values here. The constructor
                // replaces this object through init_udTypeAll once the device list is selected.
                newHpc = new HpcType(commPortIndex, baudrate, hpcName, commType, hpcImage, hpcDescription);
            }
            catch
            {
                // A malformed file gets the same defaults as a missing one, plus a baud rate of
                // 19200.
                isHaveInnerGps = true;
                quadatiaType = GpsCfg.QUADATIA_Type.V8;
                oemType = GpsCfg.OEM_Type.NovAtel;
                baudrate = 19200;
                DefaultHpcConfig();
            }
            finally
            {
                if (sr != null)
                    sr.Close();
            }
        }

        public void DefaultHpcConfig()
        {
            // Off Windows CE the generic device is used. On Windows CE the device depends on
            // whether a particular folder exists: ZCore's device when it does not, the
            // Dolphin9500_2 entry when it does.
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                newHpc = new General();
                hpcName = TypeString[7];
            }
            else if (!Directory.Exists(StringTable.Get(1088)))
            {
                newHpc = ZCore.Instance.Hpctype;
                hpcName = TypeString[6];
            }
            else
            {
                newHpc = new Dolphin9500_2();
                hpcName = TypeString[5];
            }

            // Takes the first connection entry and its first port, so the chosen device must have
            // at least one of each.
            commType = newHpc.ConnectTypes[0].commType;
            commPortIndex = newHpc.ConnectTypes[0].ports[0];
        }

        /// <summary>
        /// 将设置保存到设备
        /// </summary>
        public void SaveConfig()
        {
            // Writes the configuration line first, then the device file, which is only written for
            // some connection types.
            SaveConfig(fileName);
            SaveHpcDeviceFile();
        }

        private void SaveHpcDeviceFile()
        {
            // Only Serial and connection value 0 produce the device file; other types return
            // without touching it.
            if (commType != GpsCfg.CommType.Serial && commType != 0)
                return;

            string path = Assembly.GetExecutingAssembly().GetName().CodeBase;
            // Keeps everything up to the last backslash. With none, LastIndexOf gives -1, the
            // prefix is empty, and the file goes to the working folder.
            path = path.Substring(0, path.LastIndexOf('\\') + 1);
            using (StreamWriter sw = new StreamWriter(path + "HPCDevice.cfg", false))
            {
                //写入Txt文件
                String DType = String.Empty;

                switch (commType)
                {
                    case GpsCfg.CommType.Serial:
                        DType = StringTable.Get(1130);
                        break;
                    case GpsCfg.CommType.Serial_Q_Inner:
                        DType = StringTable.Get(1136);
                        break;

                    default:
                        DType = StringTable.Get(1142);
                        break;
                }
                // Three lines: the connection label, the baud rate, and the port number behind a
                // fixed prefix.
                sw.WriteLine(DType);
                sw.WriteLine(baudrate.ToString());
                sw.WriteLine(StringTable.Get(1150) + commPortIndex.ToString());
            }
        }

        /// <summary>
        /// 将设置保存到设备
        /// </summary>
        public void SaveConfig(string path)
        {
            StreamWriter sw;
            // Overwrites any earlier file; the single line is read back by LoadConfig(string).
            sw = File.CreateText(path);
            sw.WriteLine(hpcName + "," + ((int)oemType) + "," + ((int)commType) + "," + baudrate + "," + commPortIndex + "," + ((int)quadatiaType) + "," + (isHaveInnerGps ? "True" : StringTable.Get(1160)));
            sw.Close();
        }


        #region 重绘窗口背景
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            // Draws the device image over the picture box area, with the colour of its top-left
            // pixel made transparent.
            if (hpcImage != null)
            {
                ImageAttributes attr = new ImageAttributes();
                attr.SetColorKey(hpcImage.GetPixel(0, 0), hpcImage.GetPixel(0, 0));
                e.Graphics.DrawImage(hpcImage, new Rectangle(picHpc.Left, picHpc.Top, picHpc.Width, picHpc.Height), 0, 0, hpcImage.Width, hpcImage.Height, GraphicsUnit.Pixel, attr);
            }
        }
        #endregion
        #endregion
    }
}
