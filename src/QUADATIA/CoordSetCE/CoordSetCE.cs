/*
 * Loads, shows, edits and saves datum parameter files through a tabbed WinForms control. The host
 * sets GeoPath and SysPath and then calls InitControl. That call fills every combo from the
 * ellipse table and the grid files in SysPath. Setting each combo's index raises its handler,
 * which rebuilds the matching list rows from datumPar. A click on a list row opens a floating text
 * box or true/false combo over the value cell; its value goes back into datumPar when the
 * selection clears, the mode or tab changes, or EnterValue runs before a save. ReadDatum,
 * LoadDatum and the comboBox1 handler bring in a datum, ShowDatum pushes datumPar into the
 * controls, and the save methods write it with DataTextOut and copy it into ProjPath when that
 * folder exists.
 */
using System;
using System.IO;

using System.Windows.Forms;

using CoordinateConverter;
using QUADATIA.CoordLib;
namespace QUADATIA.CoordSetCE
{
	/// <summary>
	/// Settings panel that edits one QUADATIADatumPar (datumPar) across tabs for ellipsoids,
	/// projection, datum conversion, plane correction, height correction, extra grid files and
	/// formula options. It reads and writes "&lt;name&gt;.dam" files in GeoPath. Combo indices map
	/// straight onto the Coord enums, so the order of items added in the InitList_* methods must
	/// match those enums.
	/// </summary>
	public class CoordSetCE : UserControl
	{
		/// <summary>
		/// Raised after a datum picked from comboBox1 or from a menu item has been read and shown.
		/// It is not raised when that read fails, nor by LoadDatum or LoadDatumFile.
		/// </summary>
		public event EventHandler OnLoadNewFile;
		public int cBCountrysSelectedIndex;
		/// <summary>
		/// True after a save that wrote the file. ReadDatum, LoadDatumFile and the handlers that
		/// change datumPar set it to false, including the handlers fired while InitControl or
		/// ShowDatum set combo indices, so a freshly shown datum reads as unsaved.
		/// </summary>
		public bool IsSaved;

		/// <summary>
		/// The one parameter set that every tab edits. ReadDatum and the failure path of comboBox1
		/// replace the object, so a reference to the old object sees no later edits; the convert
		/// and pane editors are handed its sub-objects again each time their mode is shown.
		/// </summary>
		public QUADATIADatumPar datumPar;
		/// <summary>
		/// Holds the ellipse table read from SysPath. InitList_ellipse and both ellipse handlers
		/// index it with the combo's SelectedIndex, so combo order must stay table order.
		/// </summary>
		public QUADATIATempPar tempPar;

		public String[] ArrayCountry;

		/// <summary>
		/// Backing field of DatumName; the cBCountrys and comboBox1 handlers write it directly
		/// before reading the file.
		/// </summary>
		String datumname;
		String EllipsePath;
		String datumFileName;
		String DatumPath;
		/// <summary>
		/// Backing field of SysPath: the folder holding Ellipse.csv and the .ggf, .zgf, .bin and
		/// .grd grid files that the grid combos list and whose headers are read on selection.
		/// </summary>
		String SatellitePath;
		/// <summary>
		/// Backing field of ProjPath; after a save the written .dam file is copied here when the
		/// folder exists.
		/// </summary>
		String ProjectPath;
		/// <summary>
		/// Row index of the open editor, shared by the projection, pane and height lists. Each list
		/// handler commits into this row when its selection goes empty. The tab-change handler
		/// resets it to -1, so a row number from one list is not used on another.
		/// </summary>
		int IndxOfListYGrid;
		/// <summary>
		/// Projection row that the text box or true/false combo was opened on; getprojinputvalue
		/// commits to this row when the projection model or the tab changes.
		/// </summary>
		int IndxOfInputY;
		int IndxOfListHFix;
		/// <summary>
		/// Pane row that the value editor was opened on, used by getpaneInputvalue.
		/// </summary>
		int IndxOfInputX;
		/// <summary>
		/// Height row that the value editor was opened on, used by gethfixinputvalue.
		/// </summary>
		int IndxOfInputHFix;
		/// <summary>
		/// Set by SaveDatumFromUI when it stops on an empty name or a declined overwrite;
		/// buttonSave_Click reads it to decide whether to show a failure message.
		/// </summary>
		bool IsInSaveWarining;
		/// <summary>
		/// Set when the user declines to overwrite an existing file. SaveDatumFromUI still returns
		/// true then, and buttonSave_Click uses this flag to skip the saved message.
		/// </summary>
		bool IsExistFile;
		bool IsReadyForTestData;

		private System.ComponentModel.IContainer components = null;
		private TabControl tabCtrlPar;
		private TabPage tabEllips;
		private TabPage tabProj;
		private TabPage tabConvert;
		private TabPage tabPane;
		private TabPage tabHFix;
		private Label label1;
		private ComboBox cBSEllipse;
		private Label label3;
		private Label label2;
		private TextBox textDF;
		private TextBox textDA;
		private Label label4;
		private Label label5;
		private Label label6;
		private ComboBox cBDEllipse;
		private TextBox textSF;
		private TextBox textSA;
		private Label label7;
		private ComboBox cBProjection;
		private Label label16;
		private ComboBox cBConvert;
		private Label label28;
		private ComboBox cBPane;
		private Label labelPane;
		private ComboBox cBXYGridFile;
		private ListView listXYGrid;
		private ColumnHeader cHName;
		private ColumnHeader cHData;
		private ListView listProjection;
		private Label labelHModel;
		private ComboBox cBHCaluse;
		private Label label9;
		private ComboBox cBHeightFix;
		private ListView listHFix;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private ColumnHeader columnName;
		private ColumnHeader columnInfo;
		private TextBox textInput;
		private TextBox textPInput;
		private TextBox textHInput;
		private ComboBox cBHFixFile;
		private Panel panel1;
		public Button buttonSave;
		private Label label29;
		private Panel panel2;
		private ComboBox cbTrueOrFlase;
		private TextBox tbDatumNames;
		private TabPage tabPage1;
		private Label label10;
		private Label label8;
		private RadioButton rbIsUseSimpleFormula;
		private RadioButton rbIsUseFullFormula;
		private RadioButton rbIsUseabFormula;
		private RadioButton rbIsUse1fFormula;
		private Panel panel3;
		private Panel panel4;
		private CheckBox cbIsHdpowerProcessingmode;
		private Label label15;
		private TabPage tabPane2;
		private ComboBox cBXYGridFile2;
		private CheckBox cbIsenable2ndXYGrid;
		private CheckBox cbIsEncrypted;
		private Panel panel5;
		private RadioButton rbmorph;
		private RadioButton rbtranslation;
		private RadioButton rbexpand;
		private Label label12;
		private ctl7ParaEditor ctl7ParaEditor1;
		private ctlParaPolyRegressionEditor ctlParaPolyRegressionEditor1;
		private ctlParaPolyFitEditor ctlParaPolyFitEditor1;
		private RadioButton rbunknow;
		private CheckBox cbIsenableLGrid;
		private CheckBox cbIsenableBGrid;
		private ComboBox cbLGridFile;
		private ComboBox cbBGridFile;
		private ComboBox comboBox1;

        /// <summary>
        /// Name without folder or extension; the load and save methods build GeoPath\name.dam from
        /// it.
        /// </summary>
        public string DatumName
        {
            get
            {
                string strDatumName = datumname;
                return strDatumName;
            }
            set { datumname = value; }

        }
        /// <summary>
        /// Folder of the .dam files, used by the readers, the save methods and the comboBox1 file
        /// list; it must be set before InitControl.
        /// </summary>
        public string GeoPath
        {
            get
            {
                string dPath = DatumPath;
                return dPath;
            }
            set { DatumPath = value; }
        }
        /// <summary>
        /// Folder of Ellipse.csv and the grid files; it must be set before InitControl, which reads
        /// the ellipse table and lists grid files from it.
        /// </summary>
        public string SysPath
        {
            get
            {
                string sPath = SatellitePath;
                return sPath;
            }
            set { SatellitePath = value; }
        }
        /// <summary>
        /// Optional second folder; when it exists, a save copies the written .dam file there and
        /// overwrites a file of the same name.
        /// </summary>
        public string ProjPath
        {
            get
            {
                string pPath = ProjectPath;
                return pPath;
            }
            set { ProjectPath = value; }
        }

        /// <summary>
        /// Mirrors tbDatumNames.ReadOnly; when true, SaveDatumFromUI writes over an existing file
        /// without asking.
        /// </summary>
        public bool IsReadOnlyDatumName
        {
            get
            {
                bool bIsReadOnlyDatumName = tbDatumNames.ReadOnly;
                return bIsReadOnlyDatumName;
            }
            set { tbDatumNames.ReadOnly = value; }
        }
		/// <summary>
		/// Sets empty paths and -1 row indices before the designer builds the controls. The combos
		/// stay empty until the host sets GeoPath and SysPath and calls InitControl.
		/// </summary>
		public CoordSetCE()
		{
			cBCountrysSelectedIndex = -1;

			IsSaved = true;
			datumPar = new QUADATIADatumPar();
			tempPar = new QUADATIATempPar();
			datumname = String.Empty;
			EllipsePath = String.Empty;
			datumFileName = String.Empty;

			DatumPath = String.Empty;
			SatellitePath = String.Empty;

			ProjectPath = String.Empty;

			IndxOfListYGrid = -1;
			IndxOfInputY = -1;
			IndxOfListHFix = -1;
			IndxOfInputX = -1;
			IndxOfInputHFix = -1;

			IsInSaveWarining = false;
			IsExistFile = false;
			IsReadyForTestData = true;

			components = null;
			InitializeComponent();
		}
        /// <summary>
        /// Fills every list in a fixed order. The ellipse table is read only while
        /// tempPar.pEllipser is null and is reused on later calls. cBHFixModel_init must run before
        /// InitList_Height, because setting the height mode raises cBHFix_SelectedIndexChanged,
        /// which sets the model combo's index in the parameter mode. Any exception from these
        /// steps, such as a missing folder or a stored index out of range, shows one generic
        /// message and leaves the later lists unfilled.
        /// </summary>
        public void InitControl()
        {
            try
            {

                EllipsePath = SysPath + "\\Ellipse.csv";
                if (tempPar.pEllipser == null)
                {
                    tempPar.pEllipser = DatumReader.ReadEllipses(EllipsePath);
                }
                InitList_ellipse();
                InitList_Projection();
                InitList_Convert();
                InitList_Pane();
                cBHFixModel_init();
                InitList_Height();
                InitDatumFile("*.dam");
                
            }
            catch (Exception)
            {
                MessageBox.Show("Sorry ,but failed to init CoordSetCE,contact to your software supplier !");
            }
        }
        /// <summary>
        /// Fills comboBox1 with the names of GeoPath files that match the pattern, cutting the last
        /// four characters, so "abc.dam" appears as "abc". The list is cleared only after GetFiles
        /// succeeds, so a missing folder shows the exception text and leaves the old list in place.
        /// </summary>
        private void InitDatumFile(String ss)
        {
            try
            {
                DirectoryInfo hdir = new DirectoryInfo(GeoPath);
                FileInfo[] aDatFiles = hdir.GetFiles(ss);


                comboBox1.Items.Clear();
                foreach (FileInfo FilNext in aDatFiles)
                {


                    comboBox1.Items.Add(FilNext.Name.Substring(0, FilNext.Name.Length - 4));


                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("InitDatumFile" + ex.Message);
            }
        }
		/// <summary>
		/// Fills the source and local ellipse combos with the same names in table order, so each
		/// index is both a combo position and a pEllipser index. Setting SelectedIndex from
		/// datumPar raises the ellipse handlers, which fill the A and F boxes.
		/// </summary>
		private void InitList_ellipse()
		{
			
				cBSEllipse.Items.Clear();
				cBDEllipse.Items.Clear();
				for (int nIndex = 0; nIndex < tempPar.pEllipser.Length; nIndex++)
				{
					cBSEllipse.Items.Add(tempPar.pEllipser[nIndex].Name);
					cBDEllipse.Items.Add(tempPar.pEllipser[nIndex].Name);
				}
				cBSEllipse.SelectedIndex = datumPar.SouceEllips;
				cBDEllipse.SelectedIndex = datumPar.LocalEllips;

		}
	    /// <summary>
	    /// Reads GeoPath\&lt;name&gt;.dam into datumPar. The return value is whatever the reader
	    /// leaves in rvalue. If an exception occurs, datumPar falls back to defaults and false is
	    /// returned.
	    /// </summary>
	    public bool ReadDatum(string szDatumName)
	    {
            bool rvalue = true;
	        String ss;
	        try
	        {
	            ss = GeoPath + "\\" + szDatumName + ".dam";

	           datumPar = DatumReader.ReadDatumPar(ss, ref rvalue, GeoPath);

                // DatumName changes whenever the reader does not throw, even if it reported
                // failure through rvalue.
                DatumName = szDatumName;
                IsSaved = false;
	        }
            catch (Exception)
	        {
	           datumPar = new QUADATIADatumPar();
	           rvalue = false;

              
	        }
	        return rvalue;
	    }

	    /// <summary>
	    /// Pushes datumPar into every control. If any combo step throws, it shows the stack trace
	    /// and returns false, and the name box, formula radios, flags and extra grid combos keep
	    /// their previous values.
	    /// </summary>
	    public bool ShowDatum()
	    {
			// Hiding all three editors first matters. The mode handlers fired below commit any
			// open editor into datumPar; with the editors hidden, no value from the previous datum
			// is written into the new one.
			textHInput.Visible = false;
			textPInput.Visible = false;
			textInput.Visible = false;
	        cbTrueOrFlase.Visible = false;

            textHInput.Text = "";
            textPInput.Text = "";
            textInput.Text = "";
			try
			{
				cBSEllipse.SelectedIndex = datumPar.SouceEllips;
				cBDEllipse.SelectedIndex = datumPar.LocalEllips;
				// Setting an unchanged index raises no event, so the handler is called by hand to
				// rebuild the projection rows from the new datumPar; a changed index raises it
				// through the assignment.
				if (cBProjection.SelectedIndex == datumPar.ProjModel)
				{

					EventArgs eventSender = new EventArgs();

					cBProjection_SelectedIndexChanged(this, eventSender);
				}
				else
				{
					cBProjection.SelectedIndex = datumPar.ProjModel;
				}

				// For convert and pane, the Modify methods refresh the editors or row values. They
				// cover the case where the index did not change, so the handler that rebuilds the
				// rows did not run.
				cBConvert.SelectedIndex = datumPar.ConvertModel;
				Modify_Modle_listConvert();

				cBPane.SelectedIndex = datumPar.PaneModel;
                Modify_Modle_listPane();
				// Index 3 is the grid-file pane mode. The stored name is compared with each listed
				// file by CompareTo. If it is not in the SysPath list, the combo falls back to
				// None at index 0; the file handler ignores that index, so datumPar.XYGridFile
				// keeps the stored name.
				if (cBPane.SelectedIndex == 3)
				{
                    bool blFileExiste = false;
                    foreach (string szfilename in cBXYGridFile.Items)
				    {
				        if (szfilename.CompareTo(datumPar.XYGridFile) == 0)
				        {
				            cBXYGridFile.SelectedItem = datumPar.XYGridFile;
				            blFileExiste = true;
				            break;
				        }
				    }
                    if(!blFileExiste)
				    cBXYGridFile.SelectedIndex = 0;
				}
				// The height handler is called by hand after the index is set, so it runs twice
				// when the index changed; both runs build the same rows from datumPar.
				cBHeightFix.SelectedIndex = datumPar.HeightModel;
				EventArgs e = new EventArgs();
				cBHFix_SelectedIndexChanged(this, e);

				cBHCaluse.SelectedIndex = datumPar.HFixModel;
			    cBHCaluse.Refresh();
				Modify_Modle_listHFix();

				// A read-only .dam file disables Save and the editing controls through
				// ChangeButtonStaues(true), and a writable one enables them again. When the file
				// does not exist, the controls keep the state the previous datum left.
				bool blIssaveTmp = false;
				String strDatumName = GeoPath + "\\" + DatumName + ".dam";
				FileInfo fi = new FileInfo(strDatumName);
				if (File.Exists(strDatumName))
				{
					if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
					{
						blIssaveTmp = true;
					}
					else
					{
						blIssaveTmp = false;
                        ChangeButtonStaues(blIssaveTmp);
					}
					if (blIssaveTmp)
					{
                        ChangeButtonStaues(blIssaveTmp);

					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("ShowDatum:" + ex.StackTrace);
				return false;
			}
		    tbDatumNames.Text = DatumName;
		    // The stored flags are read as zero or nonzero: any value other than 0 selects the
		    // second option, and EnterValue writes 1 for it.
		    if (datumPar.helmertformula == 0)
		    {
		        rbIsUseSimpleFormula.Checked = true;
		    }
		    else
		    {
		        rbIsUseFullFormula.Checked = true;
		    }
            if (datumPar.e2formula == 0)
		    {
		        rbIsUse1fFormula.Checked = true;
		    }
		    else
		    {
                rbIsUseabFormula.Checked = true;
		    }
		    if (datumPar.processingmode == 0)
		    {
		        cbIsHdpowerProcessingmode.Checked = false;
		    }
		    else
		    {
		        cbIsHdpowerProcessingmode.Checked = true;
		    }
		    if (datumPar.IsEncrypted == 0)
		    {
		        cbIsEncrypted.Checked = false;
		    }
		    else
		    {
		        cbIsEncrypted.Checked = true;
		    }
            if (datumPar.IsEnable2ndXYGrid == 0)
            {
                cbIsenable2ndXYGrid.Checked = false;
            }
            else
            {
                cbIsenable2ndXYGrid.Checked = true;
            }
            if (datumPar.IsEnableBGrid == 0)
            {
                cbIsenableBGrid.Checked = false;
            }
            else
            {
                cbIsenableBGrid.Checked = true;
            }
            if (datumPar.IsEnableLGrid == 0)
            {
                cbIsenableLGrid.Checked = false;
            }
            else
            {
                cbIsenableLGrid.Checked = true;
            }
            // An empty stored name leaves the combo as InitList_Pane set it. A fallback to index 0
            // raises the extra-grid handler, which stores the None item's text; EnterValue turns
            // index 0 back into an empty name before a save.
            if (datumPar.XYGridFile2 != "")
            {
                bool blFileExiste = false;
                foreach (string szfilename in cBXYGridFile2.Items)
                {
                    if (szfilename.CompareTo(datumPar.XYGridFile2) == 0)
                    {
                        cBXYGridFile2.SelectedItem = datumPar.XYGridFile2;
                        blFileExiste = true;
                        break;
                    }
                }
                if (!blFileExiste)
                    cBXYGridFile2.SelectedIndex = 0;
            }
            if (datumPar.BGridFile != "")
            {
                bool blFileExiste = false;
                foreach (string szfilename in cbBGridFile.Items)
                {
                    if (szfilename.CompareTo(datumPar.BGridFile) == 0)
                    {
                        cbBGridFile.SelectedItem = datumPar.BGridFile;
                        blFileExiste = true;
                        break;
                    }
                }
                if (!blFileExiste)
                    cbBGridFile.SelectedIndex = 0;
            }
            if (datumPar.LGridFile != "")
            {
                bool blFileExiste = false;
                foreach (string szfilename in cbLGridFile.Items)
                {
                    if (szfilename.CompareTo(datumPar.LGridFile) == 0)
                    {
                        cbLGridFile.SelectedItem = datumPar.LGridFile;
                        blFileExiste = true;
                        break;
                    }
                }
                if (!blFileExiste)
                    cbLGridFile.SelectedIndex = 0;
            }
		    // Checking a radio raises the group handlers, which write expandmethod back from
		    // whichever radio is now checked. A value that matches none of the four tests leaves
		    // the radios as they were.
		    if(datumPar.expandmethod == ExpandMethod.ExpandMethodOf_Default)
		    {
		        rbexpand.Checked = true;
		    }
		    else if(datumPar.expandmethod == ExpandMethod.ExpandMethodOf_Translation)
		    {
		        rbtranslation.Checked = true;
		    }
		     else if(datumPar.expandmethod == ExpandMethod.ExpandMethodOf_Morph)
		    {
		        rbmorph.Checked = true;
		    }
		    else if((int)datumPar.expandmethod == -1)
		    {
		        rbunknow.Checked = true;
		    }
		
	        return true;
	    }

	    /// <summary>
	    /// Fills the existing datumPar from GeoPath\name.dam with the same DataTextOut call the
	    /// saves use, here given a reader, a null writer and false. Unlike ReadDatum, it keeps the
	    /// datumPar object rather than replacing it. Any exception returns false, and the result of
	    /// ShowDatum is not checked.
	    /// </summary>
	    public bool LoadDatumFile(string szDatumName)
	    {
            if(!IsDatumNameLegal(szDatumName))
            {
                return false;
            }
            String strDatumFile = GeoPath + "\\" + szDatumName + ".dam";
            try
            {
                StreamReader inDatumFile = new StreamReader(strDatumFile);
                StreamWriter tmpStream = null;
                datumPar.DataTextOut(tmpStream, inDatumFile, false);
                inDatumFile.Close();
                DatumName = szDatumName;
                IsSaved = false;
                ShowDatum();
                return true;
            }
            catch (Exception)
            {
                return false;
            }

	    }
		/// <summary>
		/// Reads the datum and then shows it. It returns false for an empty name or when ReadDatum
		/// reports failure. The result of ShowDatum is ignored, so true means only that the read
		/// succeeded.
		/// </summary>
		public bool LoadDatum(String szDatumName)
		{
			try
			{
				if (szDatumName == "")
				{
					return false;
				}
				bool blReadSuccess = false;
				if (ReadDatum(szDatumName))
				{
					ShowDatum();
					blReadSuccess = true;
				}
				if (!blReadSuccess)
				{
					return false;
				}

				return true;
			}
			catch
			{
				return false;
			}

		}


		/// <summary>
		/// Commits the UI through EnterValue, checks the name, asks before overwriting, writes the
		/// file and then copies it. The outcomes are: false with IsInSaveWarining for an empty
		/// name; true with IsExistFile when the user cancels the overwrite and nothing is written;
		/// false after a message when the write fails; true with IsSaved after a write. The
		/// overwrite question defaults to Cancel and is skipped when the name box is read-only.
		/// </summary>
		public bool SaveDatumFromUI()
		{
			IsInSaveWarining = false;
			IsExistFile = false;
			try
			{
				if (!EnterValue())
					return false;
                if (!IsDatumNameLegal(tbDatumNames.Text))
                {
                    MessageBox.Show(ConverterStrings.SelectCountry(), "Datum");
                    IsInSaveWarining = true;
                    return false;
                }
				String szDatumName = tbDatumNames.Text;

				String strOutputDatumFile = GeoPath + "\\" + szDatumName + ".dam";

				bool blIssaveTmp = false;


				blIssaveTmp = File.Exists(strOutputDatumFile);
				if (blIssaveTmp &&(!IsReadOnlyDatumName))
				{
					String strWarning = this.tbDatumNames.Text + ConverterStrings.FileExists();
					IsExistFile = false;
                    if (MessageBox.Show(strWarning, ConverterStrings.Overwrite(), MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Cancel)
					{
                        IsInSaveWarining = true;
                        IsExistFile = true;

                        return true;
					}
				}


				try
				{
					StreamWriter tmpStream;
					tmpStream = new StreamWriter(strOutputDatumFile);
					StreamReader tmpStreamR = null;
					                     
					datumPar.DataTextOut(tmpStream, tmpStreamR, true);
					                     
					tmpStream.Close();
				}
				catch (Exception)
				{
                    MessageBox.Show(ConverterStrings.SaveFail(), "Dataum", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    return false;
				}
				DatumName = tbDatumNames.Text;
				// The copy is skipped when ProjPath is the same string as GeoPath. A copy failure
				// is shown, but the save still counts as done.
				if (Directory.Exists(ProjPath) && (ProjPath != GeoPath))
				{
					try
					{
						File.Copy(strOutputDatumFile, ProjPath + "\\" + DatumName + ".dam", true);
					}
					catch (Exception ex1)
					{
						MessageBox.Show("File.Copy" + ex1.Message);
					}
				}

				IsSaved = true;
				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show("SaveDatumFromUI" + ex.Message);
				return false;
			}
		}

        /// <summary>
        /// Writes datumPar as it stands. There is no EnterValue call, so open editors and the
        /// option tab are not read, and an existing file is overwritten without a question. The
        /// copy to ProjPath runs whenever that folder exists, and its errors are ignored.
        /// </summary>
        public bool SaveDatumWithoutCheck()
        {
            
            
            try
            {
                if (!IsDatumNameLegal(tbDatumNames.Text))
                {
                    MessageBox.Show(ConverterStrings.SelectCountry(), "Datum");
                    return false;
                }
                String szDatumName = tbDatumNames.Text;

                String strOutputDatumFile = GeoPath + "\\" + szDatumName + ".dam";

                try
                {
                    StreamWriter tmpStream;
                    tmpStream = new StreamWriter(strOutputDatumFile);
                    StreamReader tmpStreamR = null;

                    datumPar.DataTextOut(tmpStream, tmpStreamR, true);

                    tmpStream.Close();
                }
                catch (Exception)
                {
                    MessageBox.Show(ConverterStrings.SaveFail(), "Dataum", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    return false;
                }
                DatumName = tbDatumNames.Text;
                if (Directory.Exists(ProjPath))
                {
                    try
                    {
                        File.Copy(strOutputDatumFile, ProjPath + "\\" + DatumName + ".dam", true);
                    }
                    catch (Exception)
                    {

                    }
                }

                IsSaved = true;
                return true;
            }
            catch
            {
                return false;
            }
        }

		/// <summary>
		/// Writes to the current DatumName, not to the name in the box, with no EnterValue call and
		/// no name check, and it leaves IsSaved unchanged. A copy failure is shown, but the method
		/// still returns true.
		/// </summary>
		public bool SaveDatum()
		{
			try
			{
				String strOutputDatumFile = GeoPath + "\\" + DatumName + ".dam";
				try
				{
					StreamWriter tmpStream;
					tmpStream = new StreamWriter(strOutputDatumFile);
					StreamReader tmpStreamR = null;
					
					datumPar.DataTextOut(tmpStream, tmpStreamR, true);
					
					tmpStream.Close();
				}
				catch (Exception)
				{
                    MessageBox.Show(ConverterStrings.SaveFail(), "Dataum", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					return false;
				}
				if (Directory.Exists(ProjPath))
				{
					try
					{
						File.Copy(strOutputDatumFile, ProjPath + "\\" + DatumName + ".dam", true);
					}
					catch (Exception ex)
					{
						MessageBox.Show("SaveDatum File.Copy" + ex.Message);
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show("SaveDatum File.Copy" + ex.Message);
				return false;
			}
		}

	    /// <summary>
	    /// Only the empty string is rejected; names with spaces or path characters pass here. The
	    /// character test is in EnterValue and buttonSave_Click.
	    /// </summary>
	    public bool IsDatumNameLegal(string strName)
	    {
	        if (strName == "")
	        {
	            return false;
	        }
            return true;
	    }
		/// <summary>
		/// Saves under a name given by the caller. EnterValue first sets DatumName from the name
		/// box, and DatumName becomes the new name only after the write. Declining the overwrite
		/// returns false, unlike SaveDatumFromUI, and IsSaved is not changed.
		/// </summary>
		public bool SaveDatumAs(String szFullDatumName)
		{
			try
			{
				if (!EnterValue())
					return false;
				if (!IsDatumNameLegal(szFullDatumName))
				{
				    MessageBox.Show(ConverterStrings.SelectCountry(), "Datum");
				    return false;
				}
				String strOutputDatumFile = GeoPath + "\\" + szFullDatumName + ".dam";

				if (File.Exists(strOutputDatumFile))
				{
					String strWarning = szFullDatumName + ConverterStrings.FileExists();
					if (MessageBox.Show(strWarning, "Datum", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Cancel)
					{
						return false;
					}
				}

				try
				{
					StreamWriter tmpStream;
					tmpStream = new StreamWriter(strOutputDatumFile);
					StreamReader tmpStreamR = null;
					
					datumPar.DataTextOut(tmpStream, tmpStreamR, true);
					
					tmpStream.Close();
				}
				catch (Exception)
				{
                    MessageBox.Show(ConverterStrings.SaveFail(), "Dataum", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					return false;
				}

				DatumName = szFullDatumName;
				if (Directory.Exists(ProjPath))
				{
					try
					{
						File.Copy(strOutputDatumFile, ProjPath + "\\" + DatumName + ".dam", true);
					}
					catch (Exception)
					{

					}

				}
				return true;
			}
			catch
			{
				return false;
			}

		}

	    /// <summary>
	    /// Stores the index and shows A and F for that ellipse. The index is also a pEllipser
	    /// position, which InitList_ellipse keeps true by adding names in table order.
	    /// </summary>
	    private void cBSEllipse_SelectedIndexChanged(object sender, EventArgs e)
	    {
	        datumPar.SouceEllips = cBSEllipse.SelectedIndex;

	        textSA.Text = tempPar.pEllipser[cBSEllipse.SelectedIndex].A.ToString();
	        textSF.Text = tempPar.pEllipser[cBSEllipse.SelectedIndex].F.ToString();
	        IsSaved = false;
	    }

		private void cBDEllipse_SelectedIndexChanged(object sender, EventArgs e)
		{
			datumPar.LocalEllips = cBDEllipse.SelectedIndex;
			textDA.Text = tempPar.pEllipser[cBDEllipse.SelectedIndex].A.ToString();
			textDF.Text = tempPar.pEllipser[cBDEllipse.SelectedIndex].F.ToString();
			IsSaved = false;
		}

		/// <summary>
		/// Commits the open editor against the old rows first, then rebuilds the rows for the new
		/// projection from datumPar.PPs. The rows differ per projection, but the Add, North and
		/// East flag rows always come last; UTM gives Lo, NF, EF, Bc and Ko plus those three, 8
		/// rows. The two oblique B rows show szB1 and szB2, the same fields as the Lambert B1 and
		/// B2 rows.
		/// </summary>
		private void cBProjection_SelectedIndexChanged(object sender, EventArgs e)
		{
            getprojinputvalue();
            textInput.Visible = false;
            cbTrueOrFlase.Visible = false;

			listProjection.Items.Clear();
			ListViewItem litem1 = new ListViewItem(ConverterStrings.ProjParLo());
			litem1.SubItems.Add(datumPar.PPs.szLo);

			ListViewItem litem2 = new ListViewItem(ConverterStrings.ProjParBc());
			litem2.SubItems.Add(datumPar.PPs.szBc);

			ListViewItem litem3 = new ListViewItem(ConverterStrings.ProjParNf());
			litem3.SubItems.Add(datumPar.PPs.NF.ToString());

			ListViewItem litem4 = new ListViewItem(ConverterStrings.ProjParEf());
			litem4.SubItems.Add(datumPar.PPs.EF.ToString());

			ListViewItem litem5 = new ListViewItem(ConverterStrings.ProjParKo());
			litem5.SubItems.Add(datumPar.PPs.Ko.ToString());

			ListViewItem litem6 = new ListViewItem(ConverterStrings.ProjParPh());
			litem6.SubItems.Add(datumPar.PPs.PH.ToString());

			ListViewItem litem7 = new ListViewItem(ConverterStrings.ProjParBo());
			litem7.SubItems.Add(datumPar.PPs.szBo);

			ListViewItem litem8 = new ListViewItem(ConverterStrings.ProjParB1());
			litem8.SubItems.Add(datumPar.PPs.szB1);

			ListViewItem litem9 = new ListViewItem(ConverterStrings.ProjParB2());
			litem9.SubItems.Add(datumPar.PPs.szB2);

			ListViewItem litem81 = new ListViewItem(ConverterStrings.ProjParB1Oblique());
			litem81.SubItems.Add(datumPar.PPs.szB1);

			ListViewItem litem91 = new ListViewItem(ConverterStrings.ProjParB2Oblique());
			litem91.SubItems.Add(datumPar.PPs.szB2);



			ListViewItem litem10 = new ListViewItem(ConverterStrings.ProjParAdd());
			litem10.SubItems.Add(datumPar.PPs.bAdd.ToString());

			ListViewItem litem11 = new ListViewItem(ConverterStrings.ProjParNorth());
			litem11.SubItems.Add(datumPar.PPs.North.ToString());

			ListViewItem litem12 = new ListViewItem(ConverterStrings.ProjParEath());
			litem12.SubItems.Add(datumPar.PPs.Eath.ToString());

			switch ((Coord.ProjectionEnum)cBProjection.SelectedIndex)
			{
				case Coord.ProjectionEnum.Gauss3:
				case Coord.ProjectionEnum.Gauss6:
				case Coord.ProjectionEnum.GaussUser:
					listProjection.Items.Add(litem1);
					listProjection.Items.Add(litem3);
					listProjection.Items.Add(litem4);
					listProjection.Items.Add(litem6);
					listProjection.Items.Add(litem2);
					listProjection.Items.Add(litem5);
					break;

				case Coord.ProjectionEnum.Mercator:
					listProjection.Items.Add(litem1);
					listProjection.Items.Add(litem3);
					listProjection.Items.Add(litem4);
					listProjection.Items.Add(litem6);
					listProjection.Items.Add(litem7);
					listProjection.Items.Add(litem2);
					listProjection.Items.Add(litem5);
					break;

				case Coord.ProjectionEnum.UTM:
				case Coord.ProjectionEnum.STM:
					listProjection.Items.Add(litem1);
					listProjection.Items.Add(litem3);
					listProjection.Items.Add(litem4);
					listProjection.Items.Add(litem2);
					listProjection.Items.Add(litem5);
					break;

				case Coord.ProjectionEnum.Lambert1:
					listProjection.Items.Add(litem1);
					listProjection.Items.Add(litem3);
					listProjection.Items.Add(litem4);
					listProjection.Items.Add(litem7);
					listProjection.Items.Add(litem5);
					break;

				case Coord.ProjectionEnum.Lambert2:
					listProjection.Items.Add(litem1);
					listProjection.Items.Add(litem3);
					listProjection.Items.Add(litem4);
					listProjection.Items.Add(litem7);
					listProjection.Items.Add(litem8);
					listProjection.Items.Add(litem9);
					listProjection.Items.Add(litem5);
					break;

				case Coord.ProjectionEnum.Stereo:
				case Coord.ProjectionEnum.DoubleStereo:
				case Coord.ProjectionEnum.CassiniSoldner:
					listProjection.Items.Add(litem1);
					listProjection.Items.Add(litem3);
					listProjection.Items.Add(litem4);
					listProjection.Items.Add(litem7);
					listProjection.Items.Add(litem5);
					break;

				case Coord.ProjectionEnum.MercatorOblique:
				case Coord.ProjectionEnum.MercatorHotineOblique:
					listProjection.Items.Add(litem1);
					listProjection.Items.Add(litem3);
					listProjection.Items.Add(litem4);
					listProjection.Items.Add(litem7);
					listProjection.Items.Add(litem5);
					listProjection.Items.Add(litem81);
					listProjection.Items.Add(litem91);
					break;

				case Coord.ProjectionEnum.WebMercator:
					listProjection.Items.Add(litem1);
					listProjection.Items.Add(litem3);
					listProjection.Items.Add(litem4);
					break;
			}
			listProjection.Items.Add(litem10);
			listProjection.Items.Add(litem11);
			listProjection.Items.Add(litem12);
			listProjection.Refresh();
			datumPar.ProjModel = cBProjection.SelectedIndex;
			IsSaved = false;
		}

		/// <summary>
		/// Saves both editors from their UI into the objects they were last given and hides them.
		/// Then it hands the editor for the new mode the matching object from datumPar. The three
		/// Cartesian modes share the seven-parameter editor, and noUse shows neither editor.
		/// </summary>
		private void cBConvert_SelectedIndexChanged(object sender, EventArgs e)
		{
			ctl7ParaEditor1.SaveFromUI();
			ctlParaPolyRegressionEditor1.SaveFromUI();
			ctl7ParaEditor1.Visible = false;
			ctlParaPolyRegressionEditor1.Visible = false;
			switch ((Coord.ConvertEnum)cBConvert.SelectedIndex)
			{
				case Coord.ConvertEnum.noUse:
					break;
				case Coord.ConvertEnum.SevenParameterCartesianYuSuan:
				case Coord.ConvertEnum.WgsCartesianYuSuan:
				case Coord.ConvertEnum.PassiveFourParameterCartesian:
					ctl7ParaEditor1.Visible = true;
					ctl7ParaEditor1.SPs = datumPar.SPs;
					ctl7ParaEditor1.Show2UI();
					break;
				case Coord.ConvertEnum.PolynomialRegression:
					ctlParaPolyRegressionEditor1.Visible = true;
					ctlParaPolyRegressionEditor1.PolyRegression = datumPar.PolyRegression;
					ctlParaPolyRegressionEditor1.Show2UI();
					break;
			}
			datumPar.ConvertModel = cBConvert.SelectedIndex;
			IsSaved = false;
		}

		/// <summary>
		/// On Windows CE the factor is the primary screen width over 240, so a 480-pixel-wide
		/// screen gives 2; on other platforms it is 1.
		/// </summary>
		double GetInputScale()
		{
			double mul = 1;
			if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				mul = Screen.PrimaryScreen.Bounds.Width / 240d;
			}
			return mul;
		}

		/// <summary>
		/// Places the editor over the value column of row si. Its x is the list's left edge plus
		/// the name column width plus 7. Its y is the list top plus 6 plus (si+1)*15*mul, the extra
		/// step being for the header row. With si=2 and mul=1, the box sits 51 pixels below the
		/// list top.
		/// </summary>
		void MoveInputBox(Control ctlInput, ListView list, int si, double mul)
		{
			ctlInput.Width = list.Columns[1].Width - 5;
			ctlInput.Location = new System.Drawing.Point(list.Location.X + list.Columns[0].Width + 7, list.Location.Y + 6 + (int)((si + 1) * 15 * mul));
		}

		/// <summary>
		/// Rows edited with the free text box, matched by their displayed label; both numeric and
		/// text rows belong here.
		/// </summary>
		bool IsProjTextPara(String szName)
		{
			return szName == ConverterStrings.ProjParLo() ||
				szName == ConverterStrings.ProjParBo() ||
				szName == ConverterStrings.ProjParBc() ||
				szName == ConverterStrings.ProjParNf() ||
				szName == ConverterStrings.ProjParEf() ||
				szName == ConverterStrings.ProjParKo() ||
				szName == ConverterStrings.ProjParB1() ||
				szName == ConverterStrings.ProjParB2() ||
				szName == ConverterStrings.ProjParB1Oblique() ||
				szName == ConverterStrings.ProjParB2Oblique() ||
				szName == ConverterStrings.ProjParPh();
		}

		/// <summary>
		/// Rows edited with the true/false combo, matched by label.
		/// </summary>
		bool IsProjBoolPara(String szName)
		{
			return szName == ConverterStrings.ProjParAdd() ||
				szName == ConverterStrings.ProjParNorth() ||
				szName == ConverterStrings.ProjParEath();
		}

		/// <summary>
		/// Writes the editor's value into PPs for the row whose label matches. Numeric rows go
		/// through Convert_String2_Double, so unreadable text becomes 0, and angle rows keep the
		/// text as typed. For the three flag rows, combo index 0 means true and any other index, -1
		/// included, means false.
		/// </summary>
		void SetProjPara(String szName)
		{
			if (szName == ConverterStrings.ProjParLo())
			{
				datumPar.PPs.szLo = textInput.Text;
			}
			else if (szName == ConverterStrings.ProjParBo())
			{
				datumPar.PPs.szBo = textInput.Text;
			}
			else if (szName == ConverterStrings.ProjParBc())
			{
				datumPar.PPs.szBc = textInput.Text;
			}
			else if (szName == ConverterStrings.ProjParNf())
			{
				datumPar.PPs.NF = Convert_String2_Double(textInput.Text);
			}
			else if (szName == ConverterStrings.ProjParEf())
			{
				datumPar.PPs.EF = Convert_String2_Double(textInput.Text);
			}
			else if (szName == ConverterStrings.ProjParKo())
			{
				datumPar.PPs.Ko = Convert_String2_Double(textInput.Text);
			}
			else if (szName == ConverterStrings.ProjParB1())
			{
				datumPar.PPs.szB1 = textInput.Text;
			}
			else if (szName == ConverterStrings.ProjParB2())
			{
				datumPar.PPs.szB2 = textInput.Text;
			}
			else if (szName == ConverterStrings.ProjParB1Oblique())
			{
				datumPar.PPs.szB1 = textInput.Text;
			}
			else if (szName == ConverterStrings.ProjParB2Oblique())
			{
				datumPar.PPs.szB2 = textInput.Text;
			}
			else if (szName == ConverterStrings.ProjParPh())
			{
				datumPar.PPs.PH = Convert_String2_Double(textInput.Text);
			}
			else if (szName == ConverterStrings.ProjParAdd())
			{
				if (cbTrueOrFlase.SelectedIndex == 0)
				{
					datumPar.PPs.bAdd = true;
				}
				else
				{
					datumPar.PPs.bAdd = false;
				}
			}
			else if (szName == ConverterStrings.ProjParNorth())
			{
				if (cbTrueOrFlase.SelectedIndex == 0)
				{
					datumPar.PPs.North = true;
				}
				else
				{
					datumPar.PPs.North = false;
				}
			}
			else if (szName == ConverterStrings.ProjParEath())
			{
				if (cbTrueOrFlase.SelectedIndex == 0)
				{
					datumPar.PPs.Eath = true;
				}
				else
				{
					datumPar.PPs.Eath = false;
				}
			}
		}

		/// <summary>
		/// datumPar is updated before the row text, and the row then shows the raw text or the
		/// combo text. A row of neither kind is neither stored nor changed.
		/// </summary>
		void SaveProjInput(int nIndex)
		{
			String szName = listProjection.Items[nIndex].SubItems[0].Text;
			SetProjPara(szName);
			if (IsProjTextPara(szName))
			{
				listProjection.Items[nIndex].SubItems[1].Text = textInput.Text;
				textInput.Text = "";
				textInput.Visible = false;
				IsSaved = false;
			}
			else if (IsProjBoolPara(szName))
			{
				listProjection.Items[nIndex].SubItems[1].Text = cbTrueOrFlase.Text;
				cbTrueOrFlase.Visible = false;
				IsSaved = false;
			}
		}

		/// <summary>
		/// A click on another row raises this event first with nothing selected and then with the
		/// new row. The first run commits the open editor into the remembered row, and the second
		/// opens the editor that fits the new row's kind.
		/// </summary>
		private void listProjection_SelectedIndexChanged(object sender, EventArgs e)
		{
			double mul = GetInputScale();
			try
			{
                bool blIsLayout = false;
                // blIsLayout is true when no editor was open, so a plain deselect commits nothing.
                // An empty text box is committed as 0.
                if (!(textInput.Visible || cbTrueOrFlase.Visible))
                {
                    blIsLayout = true;
                }
                textInput.Visible = false;
                cbTrueOrFlase.Visible = false;

				if (IndxOfListYGrid >= 0 && IndxOfListYGrid < listProjection.Items.Count && listProjection.SelectedIndices.Count == 0)
				{
					if (!blIsLayout)
					{
						if (textInput.Text == "")
						{
							textInput.Text = "0";
						}
						SaveProjInput(IndxOfListYGrid);
					}
				}

				if (listProjection.SelectedIndices.Count > 0)
				{
					int si = listProjection.SelectedIndices[0];
					IndxOfListYGrid = si;
					IndxOfInputY = si;
					String szName = listProjection.Items[IndxOfListYGrid].SubItems[0].Text;
					if (IsProjTextPara(szName))
					{
						cbTrueOrFlase.Visible = false;
						textInput.Visible = true;

						MoveInputBox(textInput, listProjection, si, mul);

						textInput.Text = listProjection.Items[si].SubItems[1].Text;
						textInput.Focus();
						textInput.SelectAll();
					}
					else if (IsProjBoolPara(szName))
					{
						cbTrueOrFlase.Visible = true;
						textInput.Visible = false;

						MoveInputBox(cbTrueOrFlase, listProjection, si, mul);
						// The row text is matched against four spellings of true; any other text
						// opens the combo on its second item, false.
						if (listProjection.Items[si].SubItems[1].Text == "True" || listProjection.Items[si].SubItems[1].Text == "true" || listProjection.Items[si].SubItems[1].Text == "t" || listProjection.Items[si].SubItems[1].Text == "T")
						{
							cbTrueOrFlase.SelectedIndex = 0;
						}
						else
						{
							cbTrueOrFlase.SelectedIndex = 1;
						}
					}
				}

			}
			catch (Exception)
			{
				// On a parse or index error the text box is reset to the remembered row's current
				// value.
				MessageBox.Show(ConverterStrings.ErrorDatFormat());
				textInput.Text = listProjection.Items[IndxOfListYGrid].SubItems[1].Text;
			}
		}

		/// <summary>
		/// Commits the open pane editor, hides every pane widget and clears the rows. Then it
		/// builds the rows for the new mode from the matching set: FPs for translation, TFPs for
		/// transition, FFPs for the four-parameter mode, or the grid header for grid files. The
		/// order of the Add calls fixes the row positions that Modify_Modle_listPane and
		/// Modify_listXYGrid2original write to, so these must change together.
		/// </summary>
		private void cBPane_SelectedIndexChanged(object sender, EventArgs e)
		{
			getpaneInputvalue();
			listXYGrid.Visible = false;
			ctlParaPolyFitEditor1.Visible = false;
			labelPane.Visible = false;
			cBXYGridFile.Visible = false;
			listXYGrid.Items.Clear();
			textPInput.Visible = false;
			textPInput.Text = "";

			switch ((Coord.PaneEnum)cBPane.SelectedIndex)
			{
				case Coord.PaneEnum.SevenParapara:
					break;
				case Coord.PaneEnum.TranslationParameters:
					
					ListViewItem litem6 = null;
					litem6 = new ListViewItem(ConverterStrings.PaneParDx());
					litem6.SubItems.Add(datumPar.FPs.DX.ToString());
					ListViewItem litem7 = null;
					litem7 = new ListViewItem(ConverterStrings.PaneParDy());
					litem7.SubItems.Add(datumPar.FPs.DY.ToString());
					ListViewItem litem9 = null;
					litem9 = new ListViewItem(ConverterStrings.PaneParK());
					litem9.SubItems.Add(datumPar.FPs.K.ToString());
					ListViewItem litem8 = null;
					litem8 = new ListViewItem(ConverterStrings.PaneParT());
					litem8.SubItems.Add(datumPar.FPs.szT);
					
					listXYGrid.Items.Add(litem6);
					listXYGrid.Items.Add(litem7);
					
					listXYGrid.Items.Add(litem8);
					listXYGrid.Items.Add(litem9);
					listXYGrid.Visible = true;
					break;
				case Coord.PaneEnum.TransitionParameters:
					
					
					ListViewItem litem10 = null;
					litem10 = new ListViewItem(ConverterStrings.PaneTgoPaneDx());
					litem10.SubItems.Add(datumPar.TFPs.DX.ToString());
					ListViewItem litem11 = null;
					litem11 = new ListViewItem(ConverterStrings.PaneTgoPaneDy());
					litem11.SubItems.Add(datumPar.TFPs.DY.ToString());
					ListViewItem litem12 = null;
					litem12 = new ListViewItem(ConverterStrings.PaneTgoPaneK());
					litem12.SubItems.Add(datumPar.TFPs.K.ToString());
					ListViewItem litem13 = null;
					litem13 = new ListViewItem(ConverterStrings.PaneTgoPaneT());
					litem13.SubItems.Add(datumPar.TFPs.szT);
					ListViewItem litem14 = null;
					litem14 = new ListViewItem(ConverterStrings.PaneTgoPaneX0());
					litem14.SubItems.Add(datumPar.TFPs.X0.ToString());

					ListViewItem litem15 = null;
					litem15 = new ListViewItem(ConverterStrings.PaneTgoPaneY0());
					litem15.SubItems.Add(datumPar.TFPs.Y0.ToString());

					listXYGrid.Items.Add(litem10);
					listXYGrid.Items.Add(litem11);
					listXYGrid.Items.Add(litem13);
					listXYGrid.Items.Add(litem12);
					listXYGrid.Items.Add(litem14);
					listXYGrid.Items.Add(litem15);
					listXYGrid.Visible = true;
					break;
				case Coord.PaneEnum.UseGridFile:
					{
						ListViewItem litem16 = null;
						litem16 = new ListViewItem(ConverterStrings.PaneGridName());
						// The grid rows start from pXYGrid's values.
						litem16.SubItems.Add(datumPar.pXYGrid.Name);
						
						ListViewItem litem17 = null;
						litem17 = new ListViewItem(ConverterStrings.PaneGridGlamn());
						litem17.SubItems.Add(datumPar.pXYGrid.GLAMN.ToString());
						ListViewItem litem18 = null;
						litem18 = new ListViewItem(ConverterStrings.PaneGridGlamx());
						litem18.SubItems.Add(datumPar.pXYGrid.GLAMX.ToString());
						ListViewItem litem19 = null;
						litem19 = new ListViewItem(ConverterStrings.PaneGridGlomn());
						litem19.SubItems.Add(datumPar.pXYGrid.GLOMN.ToString());
						ListViewItem litem20 = null;
						litem20 = new ListViewItem(ConverterStrings.PaneGridGlomx());
						litem20.SubItems.Add(datumPar.pXYGrid.GLOMX.ToString());
						ListViewItem litemNLA = null;
						litemNLA = new ListViewItem(ConverterStrings.PaneGridNla());
						litemNLA.SubItems.Add(datumPar.pXYGrid.NLA.ToString());
						ListViewItem litemNLO = null;
						litemNLO = new ListViewItem(ConverterStrings.PaneGridNlo());
						litemNLO.SubItems.Add(datumPar.pXYGrid.NLO.ToString());
						ListViewItem litem21 = null;
						litem21 = new ListViewItem(ConverterStrings.PaneGridDla());
						litem21.SubItems.Add(datumPar.pXYGrid.DLA.ToString());
						ListViewItem litem22 = null;
						litem22 = new ListViewItem(ConverterStrings.PaneGridDlo());
						litem22.SubItems.Add(datumPar.pXYGrid.DLO.ToString());
						
						listXYGrid.Items.Add(litem16);
						listXYGrid.Items.Add(litem17);
						listXYGrid.Items.Add(litem18);
						listXYGrid.Items.Add(litem19);
						listXYGrid.Items.Add(litem20);
						listXYGrid.Items.Add(litem21);
						listXYGrid.Items.Add(litem22);
						listXYGrid.Items.Add(litemNLA);
						listXYGrid.Items.Add(litemNLO);

						// Resets the combo to None. The file handler ignores index 0, so this does
						// not clear datumPar.XYGridFile, and ShowDatum selects the stored file
						// afterwards.
						if (cBXYGridFile.Items.Count > 0)
							cBXYGridFile.SelectedIndex = 0;
						listXYGrid.Visible = true;
						labelPane.Visible = true;
						cBXYGridFile.Visible = true;
						break;
					}
				case Coord.PaneEnum.UseFourParapara:
					ListViewItem litem611 = null;
					litem611 = new ListViewItem(ConverterStrings.PaneTgoPaneDx());
					litem611.SubItems.Add(datumPar.FFPs.DX.ToString());
					ListViewItem litem711 = null;
					litem711 = new ListViewItem(ConverterStrings.PaneTgoPaneDy());
					litem711.SubItems.Add(datumPar.FFPs.DY.ToString());
					ListViewItem litem911 = null;
					litem911 = new ListViewItem(ConverterStrings.PaneTgoPaneK());
					litem911.SubItems.Add(datumPar.FFPs.K.ToString());
					ListViewItem litem811 = null;
					litem811 = new ListViewItem(ConverterStrings.PaneTgoPaneT());
					litem811.SubItems.Add(datumPar.FFPs.szT);

					ListViewItem litem821 = null;
					litem821 = new ListViewItem(ConverterStrings.PaneTgoPaneX0());
					litem821.SubItems.Add(datumPar.FFPs.X0.ToString());

					ListViewItem litem921 = null;
					litem921 = new ListViewItem(ConverterStrings.PaneTgoPaneY0());
					litem921.SubItems.Add(datumPar.FFPs.Y0.ToString());
					listXYGrid.Items.Add(litem611);
					listXYGrid.Items.Add(litem711);
					listXYGrid.Items.Add(litem811);
					listXYGrid.Items.Add(litem911);
					listXYGrid.Items.Add(litem821);
					listXYGrid.Items.Add(litem921);
					listXYGrid.Visible = true;
					break;
				case Coord.PaneEnum.UsePolyFit:
					ctlParaPolyFitEditor1.PolyFit = datumPar.PolyFit;
					ctlParaPolyFitEditor1.Show2UI();
					ctlParaPolyFitEditor1.Visible = true;
					break;
			}
			listXYGrid.Refresh();
			datumPar.PaneModel = cBPane.SelectedIndex;
			IsSaved = false;
		}

	    /// <summary>
	    /// Commits the open height editor, clears the rows and shows the widgets of the new height
	    /// mode. The parameter mode leaves the rows to the model handler and calls it by hand,
	    /// because setting an unchanged model index raises nothing. The Tgo and Free modes list
	    /// THPs and FHPs, and the grid mode lists the grid header in the order
	    /// Modify_Modle_listHFix2original writes to.
	    /// </summary>
	    private void cBHFix_SelectedIndexChanged(object sender, EventArgs e)
	    {
	        gethfixinputvalue();
	        listHFix.Items.Clear();
	        textHInput.Visible = false;
	        textHInput.Text = "";
	        switch ((Coord.HighEnum)cBHeightFix.SelectedIndex)
	        {
	            case Coord.HighEnum.noUse:
	                labelHModel.Visible = false;
	                cBHCaluse.Visible = false;
	                cBHFixFile.Visible = false;
	                break;
	            case Coord.HighEnum.Parameters:
	                labelHModel.Visible = true;
	                cBHCaluse.Visible = true;
	                cBHCaluse.SelectedIndex = datumPar.HFixModel;
	                cBHFixModel_SelectedIndexChanged(this, e);
	                cBHFixFile.Visible = false;
	                break;
	            case Coord.HighEnum.Tgo:
	                {
	                    ListViewItem litem6 = new ListViewItem(ConverterStrings.HfixTgoH0());
	                    litem6.SubItems.Add(datumPar.THPs.H0.ToString());
	                    ListViewItem litem7 = new ListViewItem(ConverterStrings.HfixTgoKb());
	                    litem7.SubItems.Add(datumPar.THPs.Kb.ToString());
	                    ListViewItem litem8 = new ListViewItem(ConverterStrings.HfixTgoKl());
	                    litem8.SubItems.Add(datumPar.THPs.Kl.ToString());
	                    ListViewItem litem9 = new ListViewItem(ConverterStrings.HfixTgoN0());
	                    litem9.SubItems.Add(datumPar.THPs.N0.ToString());
	                    ListViewItem litem10 = new ListViewItem(ConverterStrings.HfixTgoE0());
	                    litem10.SubItems.Add(datumPar.THPs.E0.ToString());
	                    labelHModel.Visible = false;
	                    cBHCaluse.Visible = false;
	                    cBHFixFile.Visible = false;
	                    listHFix.Items.Add(litem6);
	                    listHFix.Items.Add(litem7);
	                    listHFix.Items.Add(litem8);
	                    listHFix.Items.Add(litem9);
	                    listHFix.Items.Add(litem10);
	                    break;
	                }
	            case Coord.HighEnum.Grid:
	                {
	                    ListViewItem litem6 = new ListViewItem(ConverterStrings.HGridName());
	                    litem6.SubItems.Add(datumPar.pHFixGrid.Name);
	                    ListViewItem litem7 = new ListViewItem(ConverterStrings.HGridGlamn());
	                    litem7.SubItems.Add(datumPar.pHFixGrid.szGLAMN);
	                    ListViewItem litem8 = new ListViewItem(ConverterStrings.HGridGlamx());
	                    litem8.SubItems.Add(datumPar.pHFixGrid.szGLAMX);
	                    ListViewItem litem9 = new ListViewItem(ConverterStrings.HGridGlomn());
	                    litem9.SubItems.Add(datumPar.pHFixGrid.szGLOMN);
	                    ListViewItem litem10 = new ListViewItem(ConverterStrings.HGridGlomx());
	                    litem10.SubItems.Add(datumPar.pHFixGrid.szGLOMX);
	                    ListViewItem litem11 = new ListViewItem(ConverterStrings.HGridNla());
	                    litem11.SubItems.Add(datumPar.pHFixGrid.NLA.ToString());
	                    ListViewItem litem12 = new ListViewItem(ConverterStrings.HGridNlo());
	                    litem12.SubItems.Add(datumPar.pHFixGrid.NLO.ToString());
	                    ListViewItem litem13 = new ListViewItem(ConverterStrings.HGridDla());
	                    litem13.SubItems.Add(datumPar.pHFixGrid.szDLA);
	                    ListViewItem litem14 = new ListViewItem(ConverterStrings.HGridDlo());
	                    litem14.SubItems.Add(datumPar.pHFixGrid.szDLO);
	                    labelHModel.Visible = true;
	                    cBHCaluse.Visible = false;
	                    cBHFixFile.Visible = true;

	                    listHFix.Items.Add(litem6);
	                    listHFix.Items.Add(litem7);
	                    listHFix.Items.Add(litem8);
	                    listHFix.Items.Add(litem9);
	                    listHFix.Items.Add(litem10);
	                    listHFix.Items.Add(litem13);
	                    listHFix.Items.Add(litem14);
	                    listHFix.Items.Add(litem11);
	                    listHFix.Items.Add(litem12);
	                    if (cBHFixFile.Items.Count > 0)
	                    {
	                        // A stored grid name is put into the combo text, and the file handler
	                        // is called by hand so the header rows are filled. With no stored name
	                        // the combo is set to None, which the file handler treats as no file.
	                        if (datumPar.HGridFile != "")
	                        {
	                            cBHFixFile.Text = datumPar.HGridFile;
	                            cBHFixFile_SelectedIndexChanged(sender, e);
	                        }
	                        else
	                        {
	                            cBHFixFile.SelectedIndex = 0;
	                        }
	                    }
	                    break;
	                }
	            case Coord.HighEnum.Free:
	                {
	                    ListViewItem litem6 = new ListViewItem(ConverterStrings.HfixFreeH0());
	                    litem6.SubItems.Add(datumPar.FHPs.H0.ToString());
	                    ListViewItem litem7 = new ListViewItem(ConverterStrings.HfixFreeKb());
	                    litem7.SubItems.Add(datumPar.FHPs.Kb.ToString());
	                    ListViewItem litem8 = new ListViewItem(ConverterStrings.HfixFreeKl());
	                    litem8.SubItems.Add(datumPar.FHPs.Kl.ToString());
	                    ListViewItem litem9 = new ListViewItem(ConverterStrings.HfixFreeB0());
	                    litem9.SubItems.Add(datumPar.FHPs.szB0);
	                    ListViewItem litem10 = new ListViewItem(ConverterStrings.HfixFreeL0());
	                    litem10.SubItems.Add(datumPar.FHPs.szL0);
	                    labelHModel.Visible = false;
	                    cBHCaluse.Visible = false;
	                    cBHFixFile.Visible = false;

	                    listHFix.Items.Add(litem6);
	                    listHFix.Items.Add(litem7);
	                    listHFix.Items.Add(litem8);
	                    listHFix.Items.Add(litem9);
	                    listHFix.Items.Add(litem10);
	                    break;
	                }
	        }
	        listHFix.Refresh();
	        datumPar.HeightModel = cBHeightFix.SelectedIndex;
	        IsSaved = false;
	    }

	    /// <summary>
	    /// Acts only in the parameter height mode, index 1. It builds eight coefficient rows with
	    /// the literal labels A to F, X0 and Y0, which SetHFixPara matches. Then it adds the rows
	    /// the chosen model uses: one row for oneParameter, A to C plus X0 and Y0 for
	    /// threeParameterHname, and all eight for sevenParameter.
	    /// </summary>
	    private void cBHFixModel_SelectedIndexChanged(object sender, EventArgs e)
	    {
	        
	        if (cBHeightFix.SelectedIndex == 1)
	        {
				listHFix.Items.Clear();
                ListViewItem litem6 = new ListViewItem("A");
                litem6.SubItems.Add(datumPar.HPs.A.ToString());
                ListViewItem litem7 = new ListViewItem("B");
                litem7.SubItems.Add(datumPar.HPs.B.ToString());
                ListViewItem litem8 = new ListViewItem("C");
                litem8.SubItems.Add(datumPar.HPs.C.ToString());
                ListViewItem litem9 = new ListViewItem("D");
                litem9.SubItems.Add(datumPar.HPs.D.ToString());
                ListViewItem litem10 = new ListViewItem("E");
                litem10.SubItems.Add(datumPar.HPs.E.ToString());
                ListViewItem litem11 = new ListViewItem("F");
                litem11.SubItems.Add(datumPar.HPs.F.ToString());
                ListViewItem litem12 = new ListViewItem("X0");
                litem12.SubItems.Add(datumPar.HPs.X0.ToString());

                ListViewItem litem13 = new ListViewItem("Y0");
                litem13.SubItems.Add(datumPar.HPs.Y0.ToString());
                textHInput.Visible = false;
                textHInput.Text = "";
	            // Each model shows the coefficients it uses; the curve line uses A, B and C.
	            switch ((Coord.HFixEnum)cBHCaluse.SelectedIndex)
	            {
	                case Coord.HFixEnum.noUse:
	                    break;
	                case Coord.HFixEnum.oneParameter:
	                    listHFix.Items.Add(litem6);
	                    break;
	                case Coord.HFixEnum.threeParameterHname:
	                    listHFix.Items.Add(litem6);
	                    listHFix.Items.Add(litem7);
	                    listHFix.Items.Add(litem8);
	                    listHFix.Items.Add(litem12);
	                    listHFix.Items.Add(litem13);
	                    break;
	                case Coord.HFixEnum.sevenParameter:
	                    listHFix.Items.Add(litem6);
	                    listHFix.Items.Add(litem7);
	                    listHFix.Items.Add(litem8);
	                    listHFix.Items.Add(litem9);
	                    listHFix.Items.Add(litem10);
	                    listHFix.Items.Add(litem11);
	                    listHFix.Items.Add(litem12);
	                    listHFix.Items.Add(litem13);
	                    break;
	                case Coord.HFixEnum.threeParameterOName:
	                    listHFix.Items.Add(litem6);
	                    listHFix.Items.Add(litem7);
	                    listHFix.Items.Add(litem8);
	                    break;
	            }
	            listHFix.Refresh();
	            datumPar.HFixModel = cBHCaluse.SelectedIndex;
	            IsSaved = false;
	        }
	    }

		/// <summary>
		/// Writes the pane editor's text into the set that matches the pane mode: FPs for 1, TFPs
		/// for 2 and FFPs for 4; other modes write nothing. Rows are found by label, and modes 2
		/// and 4 share the same labels.
		/// </summary>
		void SetPanePara(int nIndex)
		{
			String szName = listXYGrid.Items[nIndex].SubItems[0].Text;
			if (cBPane.SelectedIndex == 1)
			{
				if (szName == ConverterStrings.PaneParDx())
				{
					datumPar.FPs.DX = Convert_String2_Double(textPInput.Text);
				}
				else if (szName == ConverterStrings.PaneParDy())
				{
					datumPar.FPs.DY = Convert_String2_Double(textPInput.Text);
				}
				else if (szName == ConverterStrings.PaneParK())
				{
					datumPar.FPs.K = Convert_String2_Double(textPInput.Text);
				}
				else if (szName == ConverterStrings.PaneParT())
				{
					datumPar.FPs.szT = textPInput.Text;
				}
			}
			else if (cBPane.SelectedIndex == 2)
			{
				if (szName == ConverterStrings.PaneTgoPaneDx())
				{
					datumPar.TFPs.DX = Convert_String2_Double(textPInput.Text);
				}
				else if (szName == ConverterStrings.PaneTgoPaneDy())
				{
					datumPar.TFPs.DY = Convert_String2_Double(textPInput.Text);
				}
				else if (szName == ConverterStrings.PaneTgoPaneK())
				{
					datumPar.TFPs.K = Convert_String2_Double(textPInput.Text);
				}
				else if (szName == ConverterStrings.PaneTgoPaneT())
				{
					// The converted angle is discarded. The call comes before szT is assigned, so
					// if it throws, szT keeps its old value and the exception reaches the caller's
					// catch.
					QUADATIA.CoordLib.Coord.GetRadian(1, textPInput.Text, true);
					datumPar.TFPs.szT = textPInput.Text;
				}
				else if (szName == ConverterStrings.PaneTgoPaneX0())
				{
					datumPar.TFPs.X0 = Convert_String2_Double(textPInput.Text);
				}
				else if (szName == ConverterStrings.PaneTgoPaneY0())
				{
					datumPar.TFPs.Y0 = Convert_String2_Double(textPInput.Text);
				}
			}
			else if (cBPane.SelectedIndex == 4)
			{
				if (szName == ConverterStrings.PaneTgoPaneDx())
				{
					datumPar.FFPs.DX = Convert_String2_Double(textPInput.Text);
				}
				else if (szName == ConverterStrings.PaneTgoPaneDy())
				{
					datumPar.FFPs.DY = Convert_String2_Double(textPInput.Text);
				}
				else if (szName == ConverterStrings.PaneTgoPaneK())
				{
					datumPar.FFPs.K = Convert_String2_Double(textPInput.Text);
				}
				else if (szName == ConverterStrings.PaneTgoPaneT())
				{
					QUADATIA.CoordLib.Coord.GetRadian(1, textPInput.Text, true);
					datumPar.FFPs.szT = textPInput.Text;
				}
				else if (szName == ConverterStrings.PaneTgoPaneX0())
				{
					datumPar.FFPs.X0 = Convert_String2_Double(textPInput.Text);
				}
				else if (szName == ConverterStrings.PaneTgoPaneY0())
				{
					datumPar.FFPs.Y0 = Convert_String2_Double(textPInput.Text);
				}
			}
		}

		/// <summary>
		/// Uses the same commit-then-open pattern as the projection list, for pane modes 1, 2 and
		/// 4; grid-file rows in mode 3 cannot be edited. In mode 1 an empty box is committed as 0.
		/// In modes 2 and 4 an empty box reaches SetPanePara, where numeric rows store 0 while the
		/// row text stays empty.
		/// </summary>
		private void listView2_SelectedIndexChanged(object sender, EventArgs e)
		{
			double mul = GetInputScale();
			try
			{
				if (cBPane.SelectedIndex == 1 || cBPane.SelectedIndex == 2 || cBPane.SelectedIndex == 4)
				{
					textPInput.Visible = false;
					if (IndxOfListYGrid >= 0 && IndxOfListYGrid < listXYGrid.Items.Count && listXYGrid.SelectedIndices.Count == 0)
					{
						if (cBPane.SelectedIndex == 1 && textPInput.Text == "")
						{
							textPInput.Text = "0";
						}
						SetPanePara(IndxOfListYGrid);
						listXYGrid.Items[IndxOfListYGrid].SubItems[1].Text = textPInput.Text;
						textPInput.Text = "";
						textPInput.Visible = false;
						IsSaved = false;
					}
					if (listXYGrid.SelectedIndices.Count > 0)
					{
						textPInput.Visible = true;
						int si = listXYGrid.SelectedIndices[0];
						MoveInputBox(textPInput, listXYGrid, si, mul);
						textPInput.Text = listXYGrid.Items[si].SubItems[1].Text;
						IndxOfListYGrid = si;
						IndxOfInputX = si;
					}
				}
				else if (cBPane.SelectedIndex == 3)
				{
					textPInput.Visible = false;
				}
			}
			catch (Exception)
			{
				MessageBox.Show(ConverterStrings.ErrorDatFormat());
			}
		}

		/// <summary>
		/// In height mode 1 it writes HPs by the literal labels from the model handler. Modes 2 and
		/// 4 write THPs and FHPs by their label strings, keeping B0 and L0 as text. Other modes
		/// write nothing.
		/// </summary>
		void SetHFixPara(int nIndex)
		{
			String szName = listHFix.Items[nIndex].SubItems[0].Text;
			if (cBHeightFix.SelectedIndex == 1)
			{
				switch (szName)
				{
					case "A":
						datumPar.HPs.A = Convert_String2_Double(textHInput.Text);
						break;
					case "B":
						datumPar.HPs.B = Convert_String2_Double(textHInput.Text);
						break;
					case "C":
						datumPar.HPs.C = Convert_String2_Double(textHInput.Text);
						break;
					case "D":
						datumPar.HPs.D = Convert_String2_Double(textHInput.Text);
						break;
					case "E":
						datumPar.HPs.E = Convert_String2_Double(textHInput.Text);
						break;
					case "F":
						datumPar.HPs.F = Convert_String2_Double(textHInput.Text);
						break;
					case "X0":
						datumPar.HPs.X0 = Convert_String2_Double(textHInput.Text);
						break;
					case "Y0":
						datumPar.HPs.Y0 = Convert_String2_Double(textHInput.Text);
						break;
				}
			}
			else if (cBHeightFix.SelectedIndex == 2)
			{
				if (szName == ConverterStrings.HfixTgoH0())
				{
					datumPar.THPs.H0 = Convert_String2_Double(textHInput.Text);
				}
				else if (szName == ConverterStrings.HfixTgoKb())
				{
					datumPar.THPs.Kb = Convert_String2_Double(textHInput.Text);
				}
				else if (szName == ConverterStrings.HfixTgoKl())
				{
					datumPar.THPs.Kl = Convert_String2_Double(textHInput.Text);
				}
				else if (szName == ConverterStrings.HfixTgoN0())
				{
					datumPar.THPs.N0 = Convert_String2_Double(textHInput.Text);
				}
				else if (szName == ConverterStrings.HfixTgoE0())
				{
					datumPar.THPs.E0 = Convert_String2_Double(textHInput.Text);
				}
			}
			else if (cBHeightFix.SelectedIndex == 4)
			{
				if (szName == ConverterStrings.HfixFreeH0())
				{
					datumPar.FHPs.H0 = Convert_String2_Double(textHInput.Text);
				}
				else if (szName == ConverterStrings.HfixFreeKb())
				{
					datumPar.FHPs.Kb = Convert_String2_Double(textHInput.Text);
				}
				else if (szName == ConverterStrings.HfixFreeKl())
				{
					datumPar.FHPs.Kl = Convert_String2_Double(textHInput.Text);
				}
				else if (szName == ConverterStrings.HfixFreeB0())
				{
					datumPar.FHPs.szB0 = textHInput.Text;
				}
				else if (szName == ConverterStrings.HfixFreeL0())
				{
					datumPar.FHPs.szL0 = textHInput.Text;
				}
			}
		}

		/// <summary>
		/// Editing is allowed in mode 1 when a model other than none is chosen, and in modes 2 and
		/// 4; otherwise the editor is hidden. Commit and open follow the projection list's pattern,
		/// and empty text is turned into 0 only in mode 1.
		/// </summary>
		private void listView3_SelectedIndexChanged(object sender, EventArgs e)
		{
			double mul = GetInputScale();
			try
			{
				if ((cBHeightFix.SelectedIndex == 1 && cBHCaluse.SelectedIndex != 0) || cBHeightFix.SelectedIndex == 2 || cBHeightFix.SelectedIndex == 4)
				{
					textHInput.Visible = false;
					if (IndxOfListYGrid >= 0 && IndxOfListYGrid < listHFix.Items.Count && listHFix.SelectedIndices.Count == 0)
					{
						if (cBHeightFix.SelectedIndex == 1 && textHInput.Text == "")
						{
							textHInput.Text = "0";
						}
						SetHFixPara(IndxOfListYGrid);
						listHFix.Items[IndxOfListYGrid].SubItems[1].Text = textHInput.Text;
						textHInput.Text = "";
						textHInput.Visible = false;
						IsSaved = false;
					}
					if (listHFix.SelectedIndices.Count > 0)
					{
						textHInput.Visible = true;
						int si = listHFix.SelectedIndices[0];
						MoveInputBox(textHInput, listHFix, si, mul);
						textHInput.Text = listHFix.Items[si].SubItems[1].Text;
						IndxOfListYGrid = si;
						IndxOfInputHFix = si;
					}
				}
				else
				{
					textHInput.Visible = false;
				}

			}
			catch (Exception)
			{
				MessageBox.Show(ConverterStrings.ErrorDatFormat());
			}

		}

		/// <summary>
		/// Handles the XY grid file list. It ignores a cleared selection, the "None" entry and
		/// modes other than 3, so filling the list during init does not overwrite datumPar.
		/// </summary>
		private void cBHFileEditor_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (cBXYGridFile.SelectedIndex <= 0 || cBPane.SelectedIndex != 3)
				return;
		    datumPar.XYGridFile = cBXYGridFile.SelectedItem.ToString();
			// The header is read from SatellitePath, the folder the list was built from.
			DatumReader.GetXYGridHead(SatellitePath, ref datumPar);
			// Rewrites the nine rows by position, so the rows built by the grid-file pane mode
			// must already be in place.
			Modify_listXYGrid2original();
			IsSaved = false;
		}

        /// <summary>
        /// Acts only in the grid height mode, index 3. A real file stores its name, reads its
        /// header from SysPath into datumPar and shows it in the nine rows. The None item blanks
        /// the value column and clears HGridFile.
        /// </summary>
        private void cBHFixFile_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cBHeightFix.SelectedIndex == 3)
            {
                if (cBHFixFile.SelectedIndex > 0)
                {
                    datumPar.HGridFile = cBHFixFile.SelectedItem.ToString();
                    DatumReader.GetHGridHead(SatellitePath, ref datumPar);
                    Modify_Modle_listHFix2original();
                    IsSaved = false;
                }
                else
                {
					for (int i = 0; i < listHFix.Items.Count; i++)
                    {
                        listHFix.Items[i].SubItems[1].Text = "";
                    }
                    datumPar.HGridFile = "";
                    IsSaved = false;
                }
            }
        }
		/// <summary>
		/// Commits an open pane editor into the row it was opened on, IndxOfInputX, for modes 1, 2
		/// and 4. Unlike a row click, an empty box commits nothing here.
		/// </summary>
		void getpaneInputvalue()
		{
			try
			{
				if (textPInput.Visible && textPInput.Text != "")
				{
					if (cBPane.SelectedIndex == 1)
					{
						textPInput.Visible = false;
						if (IndxOfInputX >= 0 && IndxOfInputX < listXYGrid.Items.Count)
						{
							SetPanePara(IndxOfInputX);
							listXYGrid.Items[IndxOfInputX].SubItems[1].Text = textPInput.Text;
							textPInput.Visible = false;
						}
						IsSaved = false;
					}
					else if (cBPane.SelectedIndex == 2 || cBPane.SelectedIndex == 4)
					{
						textPInput.Visible = false;
						if (IndxOfInputX >= 0 && IndxOfInputX < listXYGrid.Items.Count)
						{
							SetPanePara(IndxOfInputX);
							listXYGrid.Items[IndxOfInputX].SubItems[1].Text = textPInput.Text;
							textPInput.Visible = false;
							IsSaved = false;
						}
					}
				}
			}
			catch (Exception)
			{
				// An angle the parser cannot read (such as a lone hemisphere letter in the T row) is
				// not committed, and the message is shown as when a row click commits it.
				MessageBox.Show(ConverterStrings.ErrorDatFormat());
			}
		}
		/// <summary>
		/// Commits an open height editor into IndxOfInputHFix under the same mode rules as the
		/// height list. An empty box commits nothing.
		/// </summary>
		void gethfixinputvalue()
		{
			if (textHInput.Visible && textHInput.Text != "")
			{
				if ((cBHeightFix.SelectedIndex == 1 && cBHCaluse.SelectedIndex != 0) || cBHeightFix.SelectedIndex == 2 || cBHeightFix.SelectedIndex == 4)
				{
					textHInput.Visible = false;
					if (IndxOfInputHFix >= 0 && IndxOfInputHFix < listHFix.Items.Count)
					{
						SetHFixPara(IndxOfInputHFix);
						listHFix.Items[IndxOfInputHFix].SubItems[1].Text = textHInput.Text;
						textHInput.Visible = false;
						IsSaved = false;
					}
				}
			}

		}
		/// <summary>
		/// Commits whichever projection editor is open, empty text included, so an empty numeric
		/// value becomes 0.
		/// </summary>
		void getprojinputvalue()
		{
			if (textInput.Visible || cbTrueOrFlase.Visible)
			{
				if (IndxOfInputY >= 0 && IndxOfInputY < listProjection.Items.Count)
				{
					SaveProjInput(IndxOfInputY);
				}
			}
		}

		/// <summary>
		/// Saves both convert editors from their UI and stores the results of their Clone calls in
		/// datumPar.
		/// </summary>
		void saveParaPara()
		{
			ctl7ParaEditor1.SaveFromUI();
			datumPar.SPs = ctl7ParaEditor1.SPs.Clone();
			ctlParaPolyRegressionEditor1.SaveFromUI();
			datumPar.PolyRegression = ctlParaPolyRegressionEditor1.PolyRegression.Clone();
		}

		/// <summary>
		/// Rejects a trimmed name that contains * \ / : ? " | &lt; &gt;, tab, bell or backspace.
		/// The untrimmed text is what later names the file, so " abc " passes as "abc" but is saved
		/// as " abc .dam". After SaveDatumFromUI, the saved message appears only for a real write.
		/// A false result shows SaveFail only when IsInSaveWarining is set, which here means the
		/// name was empty. The file list is refreshed whenever the character check passes.
		/// </summary>
		private void buttonSave_Click(object sender, EventArgs e)
		{

			string strOKDatumName = tbDatumNames.Text.Trim();
			char[] sz = { '*', '\\', '/', ':', '?', '"', '|', '<', '>', '"', '\\', '\t', '\a', '\b' };
			if (strOKDatumName.IndexOfAny(sz)>=0)
			{
				MessageBox.Show(ConverterStrings.InvalidInput());
				return;
			}
			if (SaveDatumFromUI())
			{
				if (!IsExistFile)
				{
					MessageBox.Show(ConverterStrings.FileSaved());
					IsSaved = true;
				}
			}
			else
			{
				if (IsInSaveWarining)
				{
					MessageBox.Show(ConverterStrings.SaveFail());
				}
			}
			InitDatumFile("*.dam");
		}

		/// <summary>
		/// On any tab change it resets the shared row index and commits every pending edit: the
		/// convert editors, then the height, projection and pane editors. Values typed on the tab
		/// being left therefore reach datumPar.
		/// </summary>
		private void tabCtrlPar_SelectedIndexChanged(object sender, EventArgs e)
		{
			IndxOfListYGrid = -1;
			saveParaPara();
			gethfixinputvalue();
			getprojinputvalue();
			getpaneInputvalue();
			gethfixinputvalue();
		}
		
		/// <summary>
		/// Copies into datumPar every control value not yet committed, before a save. This covers
		/// the extra-grid flags and names, formula choices, processing and encryption flags, open
		/// editors and the poly-fit editor. It returns false only for a bad character in the name,
		/// and it also sets DatumName from the box.
		/// </summary>
		public bool EnterValue()
		{
			string strOKDatumName = tbDatumNames.Text.Trim();

			char[] sz = { '*', '\\', '/', ':', '?', '"', '|', '<', '>', '"', '\\', '\t', '\a', '\b' };
			if (strOKDatumName.IndexOfAny(sz) >= 0)
			{
				MessageBox.Show(ConverterStrings.InvalidInput());
				return false;
			}

			if(cbIsenable2ndXYGrid.Checked)
           {
               datumPar.IsEnable2ndXYGrid = 1;
           }
                else
                {
                    datumPar.IsEnable2ndXYGrid = 0;
                }
                if(cbIsenableBGrid.Checked)
                {
                    datumPar.IsEnableBGrid = 1;
                }
                else
                {
                    datumPar.IsEnableBGrid = 0;
                }
                if(cbIsenableLGrid.Checked)
                {
                    datumPar.IsEnableLGrid = 1;
                }
                else
                {
                    datumPar.IsEnableLGrid = 0;
                }
                // The "None" entry (index 0) counts as no file.
                if(cBXYGridFile2.SelectedIndex > 0)
                {
                    datumPar.XYGridFile2 = cBXYGridFile2.Text;
                }
                else
                {
                    datumPar.XYGridFile2 = "";
                }
                if(cbBGridFile.SelectedIndex > 0)
                {
                    datumPar.BGridFile = cbBGridFile.Text;
                }
                else
                {
                    datumPar.BGridFile = "";
                }
                if(cbLGridFile.SelectedIndex > 0)
                {
                    datumPar.LGridFile = cbLGridFile.Text;
                }
                else
                {
                    datumPar.LGridFile = "";
                }
			// Each formula and mode flag is also written to a static member of Coord at this
			// point, before the save that follows and whether or not it succeeds.
			if (rbIsUseSimpleFormula.Checked == true)
			{
				datumPar.helmertformula = 0;
				Coord.helmertformula = 0;
			}
			else
			{
				datumPar.helmertformula = 1;
				Coord.helmertformula = 1;
			}
            if (rbIsUse1fFormula.Checked == true)
            {
                datumPar.e2formula = 0;
                Coord.e2formula = 0;
            }
            else
            {
                datumPar.e2formula = 1;
                Coord.e2formula = 1;
            }
			if (cbIsHdpowerProcessingmode.Checked == true)
			{
				datumPar.processingmode = 1;
                Coord.processingmode = 1;
			}
			else
			{
				datumPar.processingmode = 0;
                Coord.processingmode = 0;
			}


			
			if (cbIsEncrypted.Checked == true)
			{
				datumPar.IsEncrypted = 1;
				Coord.IsEncrypted = 1;
			}
			else
			{
				datumPar.IsEncrypted = 0;
				Coord.IsEncrypted =0;
			}

			DatumName = tbDatumNames.Text;
			saveParaPara();
			gethfixinputvalue();
			getprojinputvalue();
			getpaneInputvalue();
			ctlParaPolyFitEditor1.SaveFromUI();
            datumPar.PolyFit = ctlParaPolyFitEditor1.PolyFit.Clone();

			gethfixinputvalue();
			Coord.expandmethod = datumPar.expandmethod;
			return true;
		}
		double Convert_String2_Double(String str)
		{
			try
			{
				return Convert.ToDouble(str);
			}
			catch
			{
				return 0;
			}
		}

	
		/// <summary>
		/// The argument means read-only: true disables Save and the editing controls of the
		/// ellipse, projection, convert, pane and height tabs, and false enables them.
		/// </summary>
		void ChangeButtonStaues(bool enable)
		{
			buttonSave.Enabled = !enable;
			
			cBSEllipse.Enabled = !enable;
			cBDEllipse.Enabled = !enable;
			cBProjection.Enabled = !enable;
			cBConvert.Enabled = !enable;
			cBPane.Enabled = !enable;
			cBHeightFix.Enabled = !enable;
			cBHCaluse.Enabled = !enable;
			cBXYGridFile.Enabled = !enable;
			cBHFixFile.Enabled = !enable;
			listProjection.Enabled = !enable;
			listHFix.Enabled = !enable;
			listXYGrid.Enabled = !enable;
			textSF.Enabled = !enable;
			textDF.Enabled = !enable;
			textSA.Enabled = !enable;
			textDA.Enabled = !enable;
			textHInput.Enabled = !enable;
			textInput.Enabled = !enable;
			textPInput.Enabled = !enable;
		}
	    /// <summary>
	    /// Adds fourteen entries whose positions are the projection numbers stored in datumPar and
	    /// cast to Coord.ProjectionEnum. Setting the index raises the projection handler, which
	    /// builds the rows.
	    /// </summary>
	    private void InitList_Projection()
	    {
	        cBProjection.Items.Clear();
	        cBProjection.Items.Add(ConverterStrings.ProjectGauss3());
	        cBProjection.Items.Add(ConverterStrings.ProjectGauss6());
	        cBProjection.Items.Add(ConverterStrings.ProjectGaussUser());
	        cBProjection.Items.Add(ConverterStrings.ProjectMecator());
	        cBProjection.Items.Add(ConverterStrings.ProjectUtm());
	        cBProjection.Items.Add(ConverterStrings.ProjectStm());
	        cBProjection.Items.Add(ConverterStrings.ProjectLabert1Ccp());
	        cBProjection.Items.Add(ConverterStrings.ProjectLabert2Ccp());
	        cBProjection.Items.Add(ConverterStrings.ProjectStero());
	        cBProjection.Items.Add(ConverterStrings.ProjectMecatorOblique());
	        cBProjection.Items.Add(ConverterStrings.ProjectMecatorHotineOblique());
	        cBProjection.Items.Add(ConverterStrings.ProjectDoubleStero());
	        cBProjection.Items.Add(ConverterStrings.ProjectCassiniSoldner());
	        cBProjection.Items.Add(ConverterStrings.ProjectWebMecator());
	        cBProjection.SelectedIndex = datumPar.ProjModel;
	    }
	    /// <summary>
	    /// Adds five entries whose positions are the convert model numbers cast to
	    /// Coord.ConvertEnum.
	    /// </summary>
	    private void InitList_Convert()
	    {
	        cBConvert.Items.Clear();
			cBConvert.Items.Add(ConverterStrings.None());
			cBConvert.Items.Add(ConverterStrings.ConvertBursa());
			cBConvert.Items.Add(ConverterStrings.ConvertModensky());
			cBConvert.Items.Add(ConverterStrings.ConvertOnetouch());
			cBConvert.Items.Add(ConverterStrings.ConvertPolyRegression());

	        cBConvert.SelectedIndex = datumPar.ConvertModel;
	   }
	    /// <summary>
	    /// Adds the six pane modes, then builds the grid lists from SysPath. The main grid combo
	    /// offers None, then .ggf, .zgf, .bin and .grd files in that group order. The second XY, B
	    /// and L grid combos offer None plus .grd files only.
	    /// </summary>
	    private void InitList_Pane()
	    {
	        cBPane.Items.Clear();
			cBPane.Items.Add(ConverterStrings.None());
			cBPane.Items.Add(ConverterStrings.PaneFour());
			cBPane.Items.Add(ConverterStrings.PaneTgoPane());
			cBPane.Items.Add(ConverterStrings.PaneGrid());
	        cBPane.Items.Add(ConverterStrings.PaneFreePane());
			cBPane.Items.Add(ConverterStrings.PanePolyFit());
	        cBPane.SelectedIndex = datumPar.PaneModel;
	        // The grid lists are rebuilt from SysPath on each call, so files added later appear
	        // only after InitControl runs again.
	        DirectoryInfo hdir = new DirectoryInfo(SatellitePath);
	        FileInfo[] aGridFile = hdir.GetFiles("*.zgf");
	        FileInfo[] aGridFile1 = hdir.GetFiles("*.ggf");
	        FileInfo[] aGridFile2 = hdir.GetFiles("*.bin");
	        FileInfo[] aGridFile3 = hdir.GetFiles("*.grd");
	        cBXYGridFile.Items.Clear();
			cBXYGridFile.Items.Add(ConverterStrings.None());
	        foreach (FileInfo fiNext in aGridFile1)
	        {
                cBXYGridFile.Items.Add(fiNext.Name);
	        }
	        foreach (FileInfo fiNext in aGridFile)
	        {
                cBXYGridFile.Items.Add(fiNext.Name);
	        }
	        foreach (FileInfo fiNext in aGridFile2)
	        {
                cBXYGridFile.Items.Add(fiNext.Name);
	        }
	        foreach (FileInfo fiNext in aGridFile3)
	        {
                cBXYGridFile.Items.Add(fiNext.Name);
	        }
	        if (cBXYGridFile.Items.Count > 0)
                cBXYGridFile.SelectedIndex = 0;
            cBXYGridFile2.Items.Clear();
            cbBGridFile.Items.Clear();
            cbLGridFile.Items.Clear();
            cBXYGridFile2.Items.Add(ConverterStrings.None());
            cbBGridFile.Items.Add(ConverterStrings.None());
            cbLGridFile.Items.Add(ConverterStrings.None());
            foreach (FileInfo fiNext in aGridFile3)
            {
                cBXYGridFile2.Items.Add(fiNext.Name);
                 cbBGridFile.Items.Add(fiNext.Name);
                 cbLGridFile.Items.Add(fiNext.Name);
            }
	        // A count of at least 2 means at least one .grd file besides None, which is the only
	        // case where a stored extra-grid name is put into the combo.
	        if (cBXYGridFile2.Items.Count >= 2)
	        {
	            if (datumPar.XYGridFile2 != "")
	            {
                    cBXYGridFile2.Text = datumPar.XYGridFile2;
	            }
	            else
	            {
					cBXYGridFile2.SelectedIndex = 0;
	            }
	        }
            if (cbBGridFile.Items.Count >= 2)
            {
                if (datumPar.BGridFile != "")
                {
                    cbBGridFile.Text = datumPar.BGridFile;
                }
                else
                {
                    cbBGridFile.SelectedIndex = 0;
                }
            }
            if (cbLGridFile.Items.Count >= 2)
            {
                if (datumPar.LGridFile != "")
                {
                    cbLGridFile.Text = datumPar.LGridFile;
                }
                else
                {
                    cbLGridFile.SelectedIndex = 0;
                }
            }
	    }
	    /// <summary>
	    /// Adds five height modes, then fills the height grid combo with None and the same four
	    /// file types as the pane grid list. A stored HGridFile is put into the combo text;
	    /// otherwise None is selected.
	    /// </summary>
	    private void InitList_Height()
	    {

	        cBHeightFix.Items.Clear();
			cBHeightFix.Items.Add(ConverterStrings.None());
			cBHeightFix.Items.Add(ConverterStrings.HfixPars());
			cBHeightFix.Items.Add(ConverterStrings.HfixTgo());
			cBHeightFix.Items.Add(ConverterStrings.HfixGrid());
			cBHeightFix.Items.Add(ConverterStrings.HfixFree());
	        cBHeightFix.SelectedIndex = datumPar.HeightModel;

	        DirectoryInfo hdir = new DirectoryInfo(SatellitePath);
	        FileInfo[] aGridFile = hdir.GetFiles("*.zgf");
	        FileInfo[] aGridFile1 = hdir.GetFiles("*.ggf");
	        FileInfo[] aGridFile2 = hdir.GetFiles("*.bin");
	        FileInfo[] aGridFile3 = hdir.GetFiles("*.grd");
	        cBHFixFile.Items.Clear();
			cBHFixFile.Items.Add(ConverterStrings.None());
	        foreach (FileInfo fiNext in aGridFile1)
	        {
	            cBHFixFile.Items.Add(fiNext.Name);
	        }
	        foreach (FileInfo fiNext in aGridFile)
	        {
	            cBHFixFile.Items.Add(fiNext.Name);
	        }
	        foreach (FileInfo fiNext in aGridFile2)
	        {
	            cBHFixFile.Items.Add(fiNext.Name);
	        }
	        foreach (FileInfo fiNext in aGridFile3)
	        {
	            cBHFixFile.Items.Add(fiNext.Name);
	        }
	        if (cBHFixFile.Items.Count > 0)
	        {
	            if (datumPar.HGridFile != "")
	            {
	                cBHFixFile.Text = datumPar.HGridFile;
	            }
	            else
	            {
	                cBHFixFile.SelectedIndex = 0;
	            }
	        }
	    }
	    /// <summary>
	    /// Adds five model entries whose positions are cast to Coord.HFixEnum by the model handler.
	    /// </summary>
	    private void cBHFixModel_init()
	    {
	        cBHCaluse.Items.Clear();
			cBHCaluse.Items.Add(ConverterStrings.None());
			cBHCaluse.Items.Add(ConverterStrings.HfixConstant());
			cBHCaluse.Items.Add(ConverterStrings.HfixPane());
			cBHCaluse.Items.Add(ConverterStrings.HfixCurve());
			cBHCaluse.Items.Add(ConverterStrings.HfixCurveLine());
	        cBHCaluse.SelectedIndex = datumPar.HFixModel;
	    }
	    /// <summary>
	    /// Writes PPs values into projection rows by fixed position, so it depends on the row order
	    /// that cBProjection_SelectedIndexChanged builds. For Lambert2 that order is Lo, NF, EF,
	    /// Bo, B1, B2 and Ko at rows 0 to 6.
	    /// </summary>
	    private void Modify_Modle_listProj()
	    {
	        switch ((Coord.ProjectionEnum)cBProjection.SelectedIndex)
	        {
	            case Coord.ProjectionEnum.Gauss3:
	                listProjection.Items[0].SubItems[1].Text = datumPar.PPs.szLo;
	                break;
	            case Coord.ProjectionEnum.Gauss6:
	                listProjection.Items[0].SubItems[1].Text = datumPar.PPs.szLo;
	                break;
	            case Coord.ProjectionEnum.GaussUser:
	                listProjection.Items[0].SubItems[1].Text = datumPar.PPs.szLo;
	                listProjection.Items[1].SubItems[1].Text = datumPar.PPs.NF.ToString();
	                listProjection.Items[2].SubItems[1].Text = datumPar.PPs.EF.ToString();
	                listProjection.Items[3].SubItems[1].Text = datumPar.PPs.PH.ToString();
	                listProjection.Items[4].SubItems[1].Text = datumPar.PPs.szBc;
	                listProjection.Items[5].SubItems[1].Text = datumPar.PPs.Ko.ToString();
	                break;
	            case Coord.ProjectionEnum.Mercator:
	                listProjection.Items[0].SubItems[1].Text = datumPar.PPs.szLo;
	                listProjection.Items[1].SubItems[1].Text = datumPar.PPs.NF.ToString();
	                listProjection.Items[2].SubItems[1].Text = datumPar.PPs.EF.ToString();
	                listProjection.Items[3].SubItems[1].Text = datumPar.PPs.PH.ToString();
	                listProjection.Items[4].SubItems[1].Text = datumPar.PPs.szBo;
	                listProjection.Items[5].SubItems[1].Text = datumPar.PPs.Ko.ToString();
	                break;
	            case Coord.ProjectionEnum.UTM:
	            case Coord.ProjectionEnum.STM:
	                listProjection.Items[0].SubItems[1].Text = datumPar.PPs.szLo;
	                listProjection.Items[1].SubItems[1].Text = datumPar.PPs.NF.ToString();
	                listProjection.Items[2].SubItems[1].Text = datumPar.PPs.EF.ToString();
	                listProjection.Items[3].SubItems[1].Text = datumPar.PPs.szBc;
	                listProjection.Items[4].SubItems[1].Text = datumPar.PPs.Ko.ToString();
	                break;
	            case Coord.ProjectionEnum.Lambert1:
	                listProjection.Items[0].SubItems[1].Text = datumPar.PPs.szLo;
	                listProjection.Items[1].SubItems[1].Text = datumPar.PPs.NF.ToString();
	                listProjection.Items[2].SubItems[1].Text = datumPar.PPs.EF.ToString();
	                listProjection.Items[3].SubItems[1].Text = datumPar.PPs.szBo;
	                listProjection.Items[4].SubItems[1].Text = datumPar.PPs.Ko.ToString();
	                break;
	            case Coord.ProjectionEnum.Lambert2:
	                listProjection.Items[0].SubItems[1].Text = datumPar.PPs.szLo;
	                listProjection.Items[1].SubItems[1].Text = datumPar.PPs.NF.ToString();
	                listProjection.Items[2].SubItems[1].Text = datumPar.PPs.EF.ToString();
	                listProjection.Items[3].SubItems[1].Text = datumPar.PPs.szBo;
	                listProjection.Items[4].SubItems[1].Text = datumPar.PPs.szB1;
	                listProjection.Items[5].SubItems[1].Text = datumPar.PPs.szB2;
	                listProjection.Items[6].SubItems[1].Text = datumPar.PPs.Ko.ToString();
	                break;
	            case Coord.ProjectionEnum.Stereo:
	                listProjection.Items[0].SubItems[1].Text = datumPar.PPs.szLo;
	                listProjection.Items[1].SubItems[1].Text = datumPar.PPs.NF.ToString();
	                listProjection.Items[2].SubItems[1].Text = datumPar.PPs.EF.ToString();
	                listProjection.Items[3].SubItems[1].Text = datumPar.PPs.szBo;
	                listProjection.Items[4].SubItems[1].Text = datumPar.PPs.Ko.ToString();
	                break;
	        }
	    }
	    /// <summary>
	    /// Hands the current datumPar objects to the convert editor for the selected mode and
	    /// redraws it. ShowDatum uses it for the case where the convert index did not change.
	    /// </summary>
	    private void Modify_Modle_listConvert()
	    {
	        switch ((Coord.ConvertEnum)cBConvert.SelectedIndex)
	        {
	            case Coord.ConvertEnum.noUse:
	                break;
	            case Coord.ConvertEnum.SevenParameterCartesianYuSuan:
	            case Coord.ConvertEnum.WgsCartesianYuSuan:
	            case Coord.ConvertEnum.PassiveFourParameterCartesian:
	                ctl7ParaEditor1.SPs = datumPar.SPs;
	                ctl7ParaEditor1.Show2UI();
					break;
	            case Coord.ConvertEnum.PolynomialRegression:
					ctlParaPolyRegressionEditor1.PolyRegression =  datumPar.PolyRegression;
                    ctlParaPolyRegressionEditor1.Show2UI();
                    break;
	        }
	    }
	    /// <summary>
	    /// Shows the widgets of the current pane mode and writes values into existing rows by
	    /// position, in the order the pane handler builds. With fewer rows than the mode expects,
	    /// the index access throws, and ShowDatum's catch reports it.
	    /// </summary>
	    private void Modify_Modle_listPane()
	    {
	        listXYGrid.Visible = false;
	        ctlParaPolyFitEditor1.Visible = false;
	        labelPane.Visible = false;
	        cBXYGridFile.Visible = false;
	        switch ((Coord.PaneEnum)cBPane.SelectedIndex)
	        {
	            case Coord.PaneEnum.SevenParapara:
					break;
	            case Coord.PaneEnum.TranslationParameters:
	                listXYGrid.Items[0].SubItems[1].Text = datumPar.FPs.DX.ToString();
	                listXYGrid.Items[1].SubItems[1].Text = datumPar.FPs.DY.ToString();
	                listXYGrid.Items[2].SubItems[1].Text = datumPar.FPs.szT;
	                listXYGrid.Items[3].SubItems[1].Text = datumPar.FPs.K.ToString();
	                listXYGrid.Visible = true;
					break;
	            case Coord.PaneEnum.TransitionParameters:
	                listXYGrid.Items[0].SubItems[1].Text = datumPar.TFPs.DX.ToString();
	                listXYGrid.Items[1].SubItems[1].Text = datumPar.TFPs.DY.ToString();
	                listXYGrid.Items[2].SubItems[1].Text = datumPar.TFPs.szT;
	                listXYGrid.Items[3].SubItems[1].Text = datumPar.TFPs.K.ToString();
	                listXYGrid.Items[4].SubItems[1].Text = datumPar.TFPs.X0.ToString();
	                listXYGrid.Items[5].SubItems[1].Text = datumPar.TFPs.Y0.ToString();
	                listXYGrid.Visible = true;

	                break;
	            case Coord.PaneEnum.UseGridFile:
	                listXYGrid.Visible = true;
	                labelPane.Visible = true;
	                cBXYGridFile.Visible = true;
	                break;
	            case Coord.PaneEnum.UseFourParapara:
	                listXYGrid.Items[0].SubItems[1].Text = datumPar.FFPs.DX.ToString();
	                listXYGrid.Items[1].SubItems[1].Text = datumPar.FFPs.DY.ToString();
	                listXYGrid.Items[2].SubItems[1].Text = datumPar.FFPs.szT;
	                listXYGrid.Items[3].SubItems[1].Text = datumPar.FFPs.K.ToString();
	                listXYGrid.Items[4].SubItems[1].Text = datumPar.FFPs.X0.ToString();
	                listXYGrid.Items[5].SubItems[1].Text = datumPar.FFPs.Y0.ToString();
					listXYGrid.Visible = true;
	                break;
	            case Coord.PaneEnum.UsePolyFit:
	                ctlParaPolyFitEditor1.PolyFit = datumPar.PolyFit;
	                ctlParaPolyFitEditor1.Show2UI();
                    ctlParaPolyFitEditor1.Visible = true;
	                break;
	        }
	    }
	    /// <summary>
	    /// Refreshes coefficient values by position in the parameter height mode. An empty list
	    /// returns early, and any other error is swallowed. For threeParameterHname only rows 0 to
	    /// 2 are refreshed, and the X0 and Y0 rows keep what the model handler put there.
	    /// </summary>
	    private void Modify_Modle_listHFix()
	    {
	        try
	        {
	            if (cBHeightFix.SelectedIndex == 1)
	            {
	                switch ((Coord.HFixEnum)cBHCaluse.SelectedIndex)
					{
						case Coord.HFixEnum.noUse:
							break;
						case Coord.HFixEnum.oneParameter:
							if (listHFix.Items.Count <= 0)
								return;
							listHFix.Items[0].SubItems[1].Text = datumPar.HPs.A.ToString();
							break;

						case Coord.HFixEnum.threeParameterHname:
							if (listHFix.Items.Count <= 0)
								return;
							listHFix.Items[0].SubItems[1].Text = datumPar.HPs.A.ToString();
							listHFix.Items[1].SubItems[1].Text = datumPar.HPs.B.ToString();
							listHFix.Items[2].SubItems[1].Text = datumPar.HPs.C.ToString();
							break;

						case Coord.HFixEnum.sevenParameter:
							if (listHFix.Items.Count <= 0)
								return;
							listHFix.Items[0].SubItems[1].Text = datumPar.HPs.A.ToString();
							listHFix.Items[1].SubItems[1].Text = datumPar.HPs.B.ToString();
							listHFix.Items[2].SubItems[1].Text = datumPar.HPs.C.ToString();
							listHFix.Items[3].SubItems[1].Text = datumPar.HPs.D.ToString();
							listHFix.Items[4].SubItems[1].Text = datumPar.HPs.E.ToString();
							listHFix.Items[5].SubItems[1].Text = datumPar.HPs.F.ToString();
							break;   
						
						case Coord.HFixEnum.threeParameterOName:
							if (listHFix.Items.Count <= 0)
								return;
							listHFix.Items[0].SubItems[1].Text = datumPar.HPs.A.ToString();
							listHFix.Items[1].SubItems[1].Text = datumPar.HPs.B.ToString();
							listHFix.Items[2].SubItems[1].Text = datumPar.HPs.C.ToString();
							break;
					}
	            }
	        }
	        catch
	        {
	        }
	    }
	    /// <summary>
	    /// Shows the XY grid header in the nine rows built by the grid-file pane mode, in the same
	    /// order: Name, GLAMN, GLAMX, GLOMN, GLOMX, DLA, DLO, NLA, NLO.
	    /// </summary>
	    private void Modify_listXYGrid2original()
	    {
	        listXYGrid.Items[0].SubItems[1].Text = datumPar.pXYGrid.Name;
	        listXYGrid.Items[1].SubItems[1].Text = datumPar.pXYGrid.GLAMN.ToString();
	        listXYGrid.Items[2].SubItems[1].Text = datumPar.pXYGrid.GLAMX.ToString();
	        listXYGrid.Items[3].SubItems[1].Text = datumPar.pXYGrid.GLOMN.ToString();
	        listXYGrid.Items[4].SubItems[1].Text = datumPar.pXYGrid.GLOMX.ToString();
	        listXYGrid.Items[5].SubItems[1].Text = datumPar.pXYGrid.DLA.ToString();
	        listXYGrid.Items[6].SubItems[1].Text = datumPar.pXYGrid.DLO.ToString();
	        listXYGrid.Items[7].SubItems[1].Text = datumPar.pXYGrid.NLA.ToString();
	        listXYGrid.Items[8].SubItems[1].Text = datumPar.pXYGrid.NLO.ToString();

			listXYGrid.Refresh();
	    }
	    /// <summary>
	    /// Shows the height grid header in the nine rows built by the grid height mode, in the same
	    /// order. Bounds and DLA/DLO use the header's string forms, and NLA/NLO its numbers.
	    /// </summary>
	    private void Modify_Modle_listHFix2original()
	    {
	        listHFix.Items[0].SubItems[1].Text = datumPar.pHFixGrid.Name;
	        listHFix.Items[1].SubItems[1].Text = datumPar.pHFixGrid.szGLAMN;
	        listHFix.Items[2].SubItems[1].Text = datumPar.pHFixGrid.szGLAMX;
	        listHFix.Items[3].SubItems[1].Text = datumPar.pHFixGrid.szGLOMN;
	        listHFix.Items[4].SubItems[1].Text = datumPar.pHFixGrid.szGLOMX;
	        listHFix.Items[5].SubItems[1].Text = datumPar.pHFixGrid.szDLA;
	        listHFix.Items[6].SubItems[1].Text = datumPar.pHFixGrid.szDLO;
	        listHFix.Items[7].SubItems[1].Text = datumPar.pHFixGrid.NLA.ToString();
	        listHFix.Items[8].SubItems[1].Text = datumPar.pHFixGrid.NLO.ToString();
	        listHFix.Refresh();
	    }

	    /// <summary>
	    /// Loads the datum named by the sender's text; the sender must be a MenuItem, or the cast
	    /// gives null and reading Text throws. On success it shows the datum and raises
	    /// OnLoadNewFile. On failure the screen is left unchanged.
	    /// </summary>
	    private void cBCountrys_SelectedIndexChanged(object sender, EventArgs e)
	    {
	        String sDatumName = (sender as MenuItem).Text;
	        datumname = sDatumName;
	        bool ssr = ReadDatum(sDatumName);
	        if (ssr)
	        {
	            ShowDatum();
	            IsSaved = false;
	            if(OnLoadNewFile != null)
	            {
	                OnLoadNewFile(sender,e);
	            }
	        }
	    }
		#region 已创建的事件
		private void textBox12_TextChanged(object sender, EventArgs e)
		{

		} 
		#endregion

		/// <summary>
		/// Stores the picked item for any index except -1, including the None text at index 0;
		/// EnterValue maps index 0 back to an empty name.
		/// </summary>
		private void cBXYGridFile2_SelectedIndexChanged(object sender, EventArgs e)
		{
            if (cBXYGridFile2.SelectedIndex == -1)
                return;
            else
            {
                datumPar.XYGridFile2 = cBXYGridFile2.SelectedItem.ToString();
                IsSaved = false;
            }
		}

		/// <summary>
		/// The expand radio handlers share this logic. Whichever radio raised the event, the value
		/// comes from the radio that is checked now, so the order in which the group raises its
		/// events does not change the result.
		/// </summary>
		private void rbexpand_CheckedChanged(object sender, EventArgs e)
		{
		    if(rbexpand.Checked)
		    {
		        datumPar.expandmethod = ExpandMethod.ExpandMethodOf_Default;
		    }
            else if(rbtranslation.Checked)
		    {
                datumPar.expandmethod = ExpandMethod.ExpandMethodOf_Translation;
		    }
            else if(rbmorph.Checked)
		    {
                datumPar.expandmethod = ExpandMethod.ExpandMethodOf_Morph;
		    }
            else if(rbunknow.Checked)
		    {
                datumPar.expandmethod = ExpandMethod.ExpandMethodOf_Unknow;
		    }
		}

        /// <summary>
        /// Wired to rbunknow and rbmorph; it uses the same logic as the rbexpand handler.
        /// </summary>
        private void rbExpand2_CheckedChanged(object sender, EventArgs e)
        {
            if (rbexpand.Checked)
            {
                datumPar.expandmethod = ExpandMethod.ExpandMethodOf_Default;
            }
            else if (rbtranslation.Checked)
            {
                datumPar.expandmethod = ExpandMethod.ExpandMethodOf_Translation;
            }
            else if (rbmorph.Checked)
            {
                datumPar.expandmethod = ExpandMethod.ExpandMethodOf_Morph;
            }
            else if (rbunknow.Checked)
            {
                datumPar.expandmethod = ExpandMethod.ExpandMethodOf_Unknow;
            }
        }

        /// <summary>
        /// Wired to rbtranslation; it uses the same logic as the other expand radio handlers.
        /// </summary>
        private void rbtranslation_CheckedChanged(object sender, EventArgs e)
        {
            if (rbexpand.Checked)
            {
                datumPar.expandmethod = ExpandMethod.ExpandMethodOf_Default;
            }
            else if (rbtranslation.Checked)
            {
                datumPar.expandmethod = ExpandMethod.ExpandMethodOf_Translation;
            }
            else if (rbmorph.Checked)
            {
                datumPar.expandmethod = ExpandMethod.ExpandMethodOf_Morph;
            }
            else if (rbunknow.Checked)
            {
                datumPar.expandmethod = ExpandMethod.ExpandMethodOf_Unknow;
            }
        }

        /// <summary>
        /// The encryption box is read in EnterValue, not in this handler.
        /// </summary>
        private void cbIsEncrypted_CheckStateChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Follows the same rule as the cBXYGridFile2 handler, for the B grid name.
        /// </summary>
        private void cbBGridFile_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbBGridFile.SelectedIndex == -1)
                return;
            else
            {
                datumPar.BGridFile = cbBGridFile.SelectedItem.ToString();
                IsSaved = false;
            }
        }

        /// <summary>
        /// Follows the same rule as the cBXYGridFile2 handler, for the L grid name.
        /// </summary>
        private void cbLGridFile_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbLGridFile.SelectedIndex == -1)
                return;
                    else
                    {
                        datumPar.LGridFile = cbLGridFile.SelectedItem.ToString();
                        IsSaved = false;
                    }
        }

        /// <summary>
        /// Picking a file name copies it into the name box and reads that file. On failure,
        /// datumPar is reset to defaults and a message is shown, but the controls keep showing the
        /// previous datum until ShowDatum runs again.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            tbDatumNames.Text = comboBox1.Text;
            String sDatumName = tbDatumNames.Text;
            datumname = sDatumName;
            bool ssr = ReadDatum(sDatumName);
            if (ssr)
            {
                ShowDatum();
                IsSaved = false;
                if (OnLoadNewFile != null)
                {
                    OnLoadNewFile(sender, e);
                }
            }
            else
            {
                datumPar = new QUADATIADatumPar();
                MessageBox.Show(ConverterStrings.FailedToRead());
            }
        }

		/// <summary>
		/// Disposes the designer container when disposing is true, then the base control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the controls and wires the handlers. Sizes, texts and the two items of
		/// cbTrueOrFlase come from the resource file, and SetProjPara takes item 0 as true.
		/// rbIsUseSimpleFormula, rbIsUse1fFormula and rbunknow start checked, and ShowDatum later
		/// sets the radios from datumPar.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CoordSetCE));
			this.tabCtrlPar = new TabControl();
			this.tabEllips = new TabPage();
			this.textDF = new TextBox();
			this.textDA = new TextBox();
			this.label4 = new Label();
			this.label5 = new Label();
			this.label6 = new Label();
			this.cBDEllipse = new ComboBox();
			this.textSF = new TextBox();
			this.textSA = new TextBox();
			this.label3 = new Label();
			this.label2 = new Label();
			this.label1 = new Label();
			this.cBSEllipse = new ComboBox();
			this.tabProj = new TabPage();
			this.cbTrueOrFlase = new ComboBox();
			this.textInput = new TextBox();
			this.listProjection = new ListView();
			this.columnName = new ColumnHeader();
			this.columnInfo = new ColumnHeader();
			this.cBProjection = new ComboBox();
			this.label7 = new Label();
			this.tabConvert = new TabPage();
			this.cBConvert = new ComboBox();
			this.label16 = new Label();
			this.ctl7ParaEditor1 = new ctl7ParaEditor();
			this.ctlParaPolyRegressionEditor1 = new ctlParaPolyRegressionEditor();
			this.tabPane = new TabPage();
			this.textPInput = new TextBox();
			this.cBPane = new ComboBox();
			this.label28 = new Label();
			this.ctlParaPolyFitEditor1 = new ctlParaPolyFitEditor();
			this.listXYGrid = new ListView();
			this.cHName = new ColumnHeader();
			this.cHData = new ColumnHeader();
			this.cBXYGridFile = new ComboBox();
			this.labelPane = new Label();
			this.tabHFix = new TabPage();
			this.textHInput = new TextBox();
			this.listHFix = new ListView();
			this.columnHeader1 = new ColumnHeader();
			this.columnHeader2 = new ColumnHeader();
			this.cBHeightFix = new ComboBox();
			this.label9 = new Label();
			this.cBHFixFile = new ComboBox();
			this.cBHCaluse = new ComboBox();
			this.labelHModel = new Label();
			this.tabPane2 = new TabPage();
			this.cbLGridFile = new ComboBox();
			this.cbBGridFile = new ComboBox();
			this.cBXYGridFile2 = new ComboBox();
			this.cbIsenableLGrid = new CheckBox();
			this.cbIsenableBGrid = new CheckBox();
			this.cbIsenable2ndXYGrid = new CheckBox();
			this.tabPage1 = new TabPage();
			this.panel4 = new Panel();
			this.rbIsUseFullFormula = new RadioButton();
			this.rbIsUseSimpleFormula = new RadioButton();
			this.panel5 = new Panel();
			this.rbunknow = new RadioButton();
			this.rbmorph = new RadioButton();
			this.rbtranslation = new RadioButton();
			this.rbexpand = new RadioButton();
			this.cbIsHdpowerProcessingmode = new CheckBox();
			this.cbIsEncrypted = new CheckBox();
			this.label12 = new Label();
			this.label15 = new Label();
			this.panel3 = new Panel();
			this.rbIsUse1fFormula = new RadioButton();
			this.rbIsUseabFormula = new RadioButton();
			this.label10 = new Label();
			this.label8 = new Label();
			this.panel1 = new Panel();
			this.tbDatumNames = new TextBox();
			this.buttonSave = new Button();
			this.label29 = new Label();
			this.comboBox1 = new ComboBox();
			this.panel2 = new Panel();
			this.tabCtrlPar.SuspendLayout();
			this.tabEllips.SuspendLayout();
			this.tabProj.SuspendLayout();
			this.tabConvert.SuspendLayout();
			this.tabPane.SuspendLayout();
			this.tabHFix.SuspendLayout();
			this.tabPane2.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panel5.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabCtrlPar
			// 
			resources.ApplyResources(this.tabCtrlPar, "tabCtrlPar");
			this.tabCtrlPar.Controls.Add(this.tabEllips);
			this.tabCtrlPar.Controls.Add(this.tabProj);
			this.tabCtrlPar.Controls.Add(this.tabConvert);
			this.tabCtrlPar.Controls.Add(this.tabPane);
			this.tabCtrlPar.Controls.Add(this.tabHFix);
			this.tabCtrlPar.Controls.Add(this.tabPane2);
			this.tabCtrlPar.Controls.Add(this.tabPage1);
			this.tabCtrlPar.Name = "tabCtrlPar";
			this.tabCtrlPar.SelectedIndex = 0;
			this.tabCtrlPar.TabStop = false;
			this.tabCtrlPar.SelectedIndexChanged += new System.EventHandler(this.tabCtrlPar_SelectedIndexChanged);
			// 
			// tabEllips
			// 
			resources.ApplyResources(this.tabEllips, "tabEllips");
			this.tabEllips.Controls.Add(this.textDF);
			this.tabEllips.Controls.Add(this.textDA);
			this.tabEllips.Controls.Add(this.label4);
			this.tabEllips.Controls.Add(this.label5);
			this.tabEllips.Controls.Add(this.label6);
			this.tabEllips.Controls.Add(this.cBDEllipse);
			this.tabEllips.Controls.Add(this.textSF);
			this.tabEllips.Controls.Add(this.textSA);
			this.tabEllips.Controls.Add(this.label3);
			this.tabEllips.Controls.Add(this.label2);
			this.tabEllips.Controls.Add(this.label1);
			this.tabEllips.Controls.Add(this.cBSEllipse);
			this.tabEllips.Name = "tabEllips";
			// 
			// textDF
			// 
			resources.ApplyResources(this.textDF, "textDF");
			this.textDF.Name = "textDF";
			this.textDF.ReadOnly = true;
			// 
			// textDA
			// 
			resources.ApplyResources(this.textDA, "textDA");
			this.textDA.Name = "textDA";
			this.textDA.ReadOnly = true;
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// cBDEllipse
			// 
			resources.ApplyResources(this.cBDEllipse, "cBDEllipse");
			this.cBDEllipse.Name = "cBDEllipse";
			this.cBDEllipse.SelectedIndexChanged += new System.EventHandler(this.cBDEllipse_SelectedIndexChanged);
			// 
			// textSF
			// 
			resources.ApplyResources(this.textSF, "textSF");
			this.textSF.Name = "textSF";
			this.textSF.ReadOnly = true;
			// 
			// textSA
			// 
			resources.ApplyResources(this.textSA, "textSA");
			this.textSA.Name = "textSA";
			this.textSA.ReadOnly = true;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// cBSEllipse
			// 
			resources.ApplyResources(this.cBSEllipse, "cBSEllipse");
			this.cBSEllipse.Name = "cBSEllipse";
			this.cBSEllipse.SelectedIndexChanged += new System.EventHandler(this.cBSEllipse_SelectedIndexChanged);
			// 
			// tabProj
			// 
			resources.ApplyResources(this.tabProj, "tabProj");
			this.tabProj.Controls.Add(this.cbTrueOrFlase);
			this.tabProj.Controls.Add(this.textInput);
			this.tabProj.Controls.Add(this.listProjection);
			this.tabProj.Controls.Add(this.cBProjection);
			this.tabProj.Controls.Add(this.label7);
			this.tabProj.Name = "tabProj";
			// 
			// cbTrueOrFlase
			// 
			resources.ApplyResources(this.cbTrueOrFlase, "cbTrueOrFlase");
			this.cbTrueOrFlase.Items.Add(resources.GetString("cbTrueOrFlase.Items"));
			this.cbTrueOrFlase.Items.Add(resources.GetString("cbTrueOrFlase.Items1"));
			this.cbTrueOrFlase.Name = "cbTrueOrFlase";
			// 
			// textInput
			// 
			resources.ApplyResources(this.textInput, "textInput");
			this.textInput.BackColor = System.Drawing.Color.LightBlue;
			this.textInput.BorderStyle = BorderStyle.None;
			this.textInput.Name = "textInput";
			// 
			// listProjection
			// 
			resources.ApplyResources(this.listProjection, "listProjection");
			this.listProjection.Columns.Add(this.columnName);
			this.listProjection.Columns.Add(this.columnInfo);
			this.listProjection.FullRowSelect = true;
			this.listProjection.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this.listProjection.Name = "listProjection";
			this.listProjection.View = View.Details;
			this.listProjection.SelectedIndexChanged += new System.EventHandler(this.listProjection_SelectedIndexChanged);
			// 
			// columnName
			// 
			resources.ApplyResources(this.columnName, "columnName");
			// 
			// columnInfo
			// 
			resources.ApplyResources(this.columnInfo, "columnInfo");
			// 
			// cBProjection
			// 
			resources.ApplyResources(this.cBProjection, "cBProjection");
			this.cBProjection.Name = "cBProjection";
			this.cBProjection.SelectedIndexChanged += new System.EventHandler(this.cBProjection_SelectedIndexChanged);
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// tabConvert
			// 
			resources.ApplyResources(this.tabConvert, "tabConvert");
			this.tabConvert.Controls.Add(this.cBConvert);
			this.tabConvert.Controls.Add(this.label16);
			this.tabConvert.Controls.Add(this.ctl7ParaEditor1);
			this.tabConvert.Controls.Add(this.ctlParaPolyRegressionEditor1);
			this.tabConvert.Name = "tabConvert";
			// 
			// cBConvert
			// 
			resources.ApplyResources(this.cBConvert, "cBConvert");
			this.cBConvert.Name = "cBConvert";
			this.cBConvert.SelectedIndexChanged += new System.EventHandler(this.cBConvert_SelectedIndexChanged);
			// 
			// label16
			// 
			resources.ApplyResources(this.label16, "label16");
			this.label16.Name = "label16";
			// 
			// ctl7ParaEditor1
			// 
			resources.ApplyResources(this.ctl7ParaEditor1, "ctl7ParaEditor1");
			this.ctl7ParaEditor1.Name = "ctl7ParaEditor1";
			// 
			// ctlParaPolyRegressionEditor1
			// 
			resources.ApplyResources(this.ctlParaPolyRegressionEditor1, "ctlParaPolyRegressionEditor1");
			this.ctlParaPolyRegressionEditor1.Name = "ctlParaPolyRegressionEditor1";
			// 
			// tabPane
			// 
			resources.ApplyResources(this.tabPane, "tabPane");
			this.tabPane.Controls.Add(this.textPInput);
			this.tabPane.Controls.Add(this.cBPane);
			this.tabPane.Controls.Add(this.label28);
			this.tabPane.Controls.Add(this.ctlParaPolyFitEditor1);
			this.tabPane.Controls.Add(this.listXYGrid);
			this.tabPane.Controls.Add(this.cBXYGridFile);
			this.tabPane.Controls.Add(this.labelPane);
			this.tabPane.Name = "tabPane";
			// 
			// textPInput
			// 
			resources.ApplyResources(this.textPInput, "textPInput");
			this.textPInput.BackColor = System.Drawing.Color.LightBlue;
			this.textPInput.BorderStyle = BorderStyle.None;
			this.textPInput.Name = "textPInput";
			// 
			// cBPane
			// 
			resources.ApplyResources(this.cBPane, "cBPane");
			this.cBPane.Name = "cBPane";
			this.cBPane.SelectedIndexChanged += new System.EventHandler(this.cBPane_SelectedIndexChanged);
			// 
			// label28
			// 
			resources.ApplyResources(this.label28, "label28");
			this.label28.Name = "label28";
			// 
			// ctlParaPolyFitEditor1
			// 
			resources.ApplyResources(this.ctlParaPolyFitEditor1, "ctlParaPolyFitEditor1");
			this.ctlParaPolyFitEditor1.Name = "ctlParaPolyFitEditor1";
			// 
			// listXYGrid
			// 
			resources.ApplyResources(this.listXYGrid, "listXYGrid");
			this.listXYGrid.Columns.Add(this.cHName);
			this.listXYGrid.Columns.Add(this.cHData);
			this.listXYGrid.FullRowSelect = true;
			this.listXYGrid.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this.listXYGrid.Name = "listXYGrid";
			this.listXYGrid.View = View.Details;
			this.listXYGrid.SelectedIndexChanged += new System.EventHandler(this.listView2_SelectedIndexChanged);
			// 
			// cHName
			// 
			resources.ApplyResources(this.cHName, "cHName");
			// 
			// cHData
			// 
			resources.ApplyResources(this.cHData, "cHData");
			// 
			// cBXYGridFile
			// 
			resources.ApplyResources(this.cBXYGridFile, "cBXYGridFile");
			this.cBXYGridFile.Name = "cBXYGridFile";
			this.cBXYGridFile.SelectedIndexChanged += new System.EventHandler(this.cBHFileEditor_SelectedIndexChanged);
			// 
			// labelPane
			// 
			resources.ApplyResources(this.labelPane, "labelPane");
			this.labelPane.Name = "labelPane";
			// 
			// tabHFix
			// 
			resources.ApplyResources(this.tabHFix, "tabHFix");
			this.tabHFix.Controls.Add(this.textHInput);
			this.tabHFix.Controls.Add(this.listHFix);
			this.tabHFix.Controls.Add(this.cBHeightFix);
			this.tabHFix.Controls.Add(this.label9);
			this.tabHFix.Controls.Add(this.cBHFixFile);
			this.tabHFix.Controls.Add(this.cBHCaluse);
			this.tabHFix.Controls.Add(this.labelHModel);
			this.tabHFix.Name = "tabHFix";
			// 
			// textHInput
			// 
			resources.ApplyResources(this.textHInput, "textHInput");
			this.textHInput.BackColor = System.Drawing.Color.LightBlue;
			this.textHInput.BorderStyle = BorderStyle.None;
			this.textHInput.Name = "textHInput";
			// 
			// listHFix
			// 
			resources.ApplyResources(this.listHFix, "listHFix");
			this.listHFix.Columns.Add(this.columnHeader1);
			this.listHFix.Columns.Add(this.columnHeader2);
			this.listHFix.FullRowSelect = true;
			this.listHFix.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this.listHFix.Name = "listHFix";
			this.listHFix.View = View.Details;
			this.listHFix.SelectedIndexChanged += new System.EventHandler(this.listView3_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// columnHeader2
			// 
			resources.ApplyResources(this.columnHeader2, "columnHeader2");
			// 
			// cBHeightFix
			// 
			resources.ApplyResources(this.cBHeightFix, "cBHeightFix");
			this.cBHeightFix.Name = "cBHeightFix";
			this.cBHeightFix.SelectedIndexChanged += new System.EventHandler(this.cBHFix_SelectedIndexChanged);
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// cBHFixFile
			// 
			resources.ApplyResources(this.cBHFixFile, "cBHFixFile");
			this.cBHFixFile.Name = "cBHFixFile";
			this.cBHFixFile.SelectedIndexChanged += new System.EventHandler(this.cBHFixFile_SelectedIndexChanged);
			// 
			// cBHCaluse
			// 
			resources.ApplyResources(this.cBHCaluse, "cBHCaluse");
			this.cBHCaluse.Name = "cBHCaluse";
			this.cBHCaluse.SelectedIndexChanged += new System.EventHandler(this.cBHFixModel_SelectedIndexChanged);
			// 
			// labelHModel
			// 
			resources.ApplyResources(this.labelHModel, "labelHModel");
			this.labelHModel.Name = "labelHModel";
			// 
			// tabPane2
			// 
			resources.ApplyResources(this.tabPane2, "tabPane2");
			this.tabPane2.Controls.Add(this.cbLGridFile);
			this.tabPane2.Controls.Add(this.cbBGridFile);
			this.tabPane2.Controls.Add(this.cBXYGridFile2);
			this.tabPane2.Controls.Add(this.cbIsenableLGrid);
			this.tabPane2.Controls.Add(this.cbIsenableBGrid);
			this.tabPane2.Controls.Add(this.cbIsenable2ndXYGrid);
			this.tabPane2.Name = "tabPane2";
			// 
			// cbLGridFile
			// 
			resources.ApplyResources(this.cbLGridFile, "cbLGridFile");
			this.cbLGridFile.Name = "cbLGridFile";
			this.cbLGridFile.SelectedIndexChanged += new System.EventHandler(this.cbLGridFile_SelectedIndexChanged);
			// 
			// cbBGridFile
			// 
			resources.ApplyResources(this.cbBGridFile, "cbBGridFile");
			this.cbBGridFile.Name = "cbBGridFile";
			this.cbBGridFile.SelectedIndexChanged += new System.EventHandler(this.cbBGridFile_SelectedIndexChanged);
			// 
			// cBXYGridFile2
			// 
			resources.ApplyResources(this.cBXYGridFile2, "cBXYGridFile2");
			this.cBXYGridFile2.Name = "cBXYGridFile2";
			this.cBXYGridFile2.SelectedIndexChanged += new System.EventHandler(this.cBXYGridFile2_SelectedIndexChanged);
			// 
			// cbIsenableLGrid
			// 
			resources.ApplyResources(this.cbIsenableLGrid, "cbIsenableLGrid");
			this.cbIsenableLGrid.Name = "cbIsenableLGrid";
			// 
			// cbIsenableBGrid
			// 
			resources.ApplyResources(this.cbIsenableBGrid, "cbIsenableBGrid");
			this.cbIsenableBGrid.Name = "cbIsenableBGrid";
			// 
			// cbIsenable2ndXYGrid
			// 
			resources.ApplyResources(this.cbIsenable2ndXYGrid, "cbIsenable2ndXYGrid");
			this.cbIsenable2ndXYGrid.Name = "cbIsenable2ndXYGrid";
			// 
			// tabPage1
			// 
			resources.ApplyResources(this.tabPage1, "tabPage1");
			this.tabPage1.Controls.Add(this.panel4);
			this.tabPage1.Controls.Add(this.panel5);
			this.tabPage1.Controls.Add(this.cbIsHdpowerProcessingmode);
			this.tabPage1.Controls.Add(this.cbIsEncrypted);
			this.tabPage1.Controls.Add(this.label12);
			this.tabPage1.Controls.Add(this.label15);
			this.tabPage1.Controls.Add(this.panel3);
			this.tabPage1.Controls.Add(this.label10);
			this.tabPage1.Controls.Add(this.label8);
			this.tabPage1.Name = "tabPage1";
			// 
			// panel4
			// 
			resources.ApplyResources(this.panel4, "panel4");
			this.panel4.Controls.Add(this.rbIsUseFullFormula);
			this.panel4.Controls.Add(this.rbIsUseSimpleFormula);
			this.panel4.Name = "panel4";
			// 
			// rbIsUseFullFormula
			// 
			resources.ApplyResources(this.rbIsUseFullFormula, "rbIsUseFullFormula");
			this.rbIsUseFullFormula.Name = "rbIsUseFullFormula";
			this.rbIsUseFullFormula.TabStop = false;
			// 
			// rbIsUseSimpleFormula
			// 
			resources.ApplyResources(this.rbIsUseSimpleFormula, "rbIsUseSimpleFormula");
			this.rbIsUseSimpleFormula.Checked = true;
			this.rbIsUseSimpleFormula.Name = "rbIsUseSimpleFormula";
			// 
			// panel5
			// 
			resources.ApplyResources(this.panel5, "panel5");
			this.panel5.Controls.Add(this.rbunknow);
			this.panel5.Controls.Add(this.rbmorph);
			this.panel5.Controls.Add(this.rbtranslation);
			this.panel5.Controls.Add(this.rbexpand);
			this.panel5.Name = "panel5";
			// 
			// rbunknow
			// 
			resources.ApplyResources(this.rbunknow, "rbunknow");
			this.rbunknow.Checked = true;
			this.rbunknow.Name = "rbunknow";
			this.rbunknow.CheckedChanged += new System.EventHandler(this.rbExpand2_CheckedChanged);
			// 
			// rbmorph
			// 
			resources.ApplyResources(this.rbmorph, "rbmorph");
			this.rbmorph.Name = "rbmorph";
			this.rbmorph.TabStop = false;
			this.rbmorph.CheckedChanged += new System.EventHandler(this.rbExpand2_CheckedChanged);
			// 
			// rbtranslation
			// 
			resources.ApplyResources(this.rbtranslation, "rbtranslation");
			this.rbtranslation.Name = "rbtranslation";
			this.rbtranslation.TabStop = false;
			this.rbtranslation.CheckedChanged += new System.EventHandler(this.rbtranslation_CheckedChanged);
			// 
			// rbexpand
			// 
			resources.ApplyResources(this.rbexpand, "rbexpand");
			this.rbexpand.Name = "rbexpand";
			this.rbexpand.TabStop = false;
			this.rbexpand.CheckedChanged += new System.EventHandler(this.rbexpand_CheckedChanged);
			// 
			// cbIsHdpowerProcessingmode
			// 
			resources.ApplyResources(this.cbIsHdpowerProcessingmode, "cbIsHdpowerProcessingmode");
			this.cbIsHdpowerProcessingmode.Name = "cbIsHdpowerProcessingmode";
			// 
			// cbIsEncrypted
			// 
			resources.ApplyResources(this.cbIsEncrypted, "cbIsEncrypted");
			this.cbIsEncrypted.Name = "cbIsEncrypted";
			this.cbIsEncrypted.CheckStateChanged += new System.EventHandler(this.cbIsEncrypted_CheckStateChanged);
			// 
			// label12
			// 
			resources.ApplyResources(this.label12, "label12");
			this.label12.Name = "label12";
			// 
			// label15
			// 
			resources.ApplyResources(this.label15, "label15");
			this.label15.Name = "label15";
			// 
			// panel3
			// 
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Controls.Add(this.rbIsUse1fFormula);
			this.panel3.Controls.Add(this.rbIsUseabFormula);
			this.panel3.Name = "panel3";
			// 
			// rbIsUse1fFormula
			// 
			resources.ApplyResources(this.rbIsUse1fFormula, "rbIsUse1fFormula");
			this.rbIsUse1fFormula.Checked = true;
			this.rbIsUse1fFormula.Name = "rbIsUse1fFormula";
			// 
			// rbIsUseabFormula
			// 
			resources.ApplyResources(this.rbIsUseabFormula, "rbIsUseabFormula");
			this.rbIsUseabFormula.Name = "rbIsUseabFormula";
			this.rbIsUseabFormula.TabStop = false;
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Controls.Add(this.tbDatumNames);
			this.panel1.Controls.Add(this.buttonSave);
			this.panel1.Controls.Add(this.label29);
			this.panel1.Controls.Add(this.comboBox1);
			this.panel1.Name = "panel1";
			// 
			// tbDatumNames
			// 
			resources.ApplyResources(this.tbDatumNames, "tbDatumNames");
			this.tbDatumNames.Name = "tbDatumNames";
			this.tbDatumNames.TextChanged += new System.EventHandler(this.textBox12_TextChanged);
			// 
			// buttonSave
			// 
			resources.ApplyResources(this.buttonSave, "buttonSave");
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			// 
			// label29
			// 
			resources.ApplyResources(this.label29, "label29");
			this.label29.Name = "label29";
			// 
			// comboBox1
			// 
			resources.ApplyResources(this.comboBox1, "comboBox1");
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			// 
			// panel2
			// 
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Controls.Add(this.tabCtrlPar);
			this.panel2.Name = "panel2";
			// 
			// CoordSetCE
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.BorderStyle = BorderStyle.FixedSingle;
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Name = "CoordSetCE";
			this.tabCtrlPar.ResumeLayout(false);
			this.tabEllips.ResumeLayout(false);
			this.tabProj.ResumeLayout(false);
			this.tabConvert.ResumeLayout(false);
			this.tabPane.ResumeLayout(false);
			this.tabHFix.ResumeLayout(false);
			this.tabPane2.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}

	}
}
