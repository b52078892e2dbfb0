#pragma warning disable 1591

namespace CoordinateConverter {
    /// <summary>
    ///   Strongly typed access to the localized strings of the coordinate converter.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ConverterStrings {
        
        /// <summary>
        /// Shared cache of the manager. It stays null until ResourceManager is first read and is
        /// only assigned once after that, so every accessor reads from the same instance.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Culture handed to every GetString call. It is null by default, which makes
        /// ResourceManager use the current thread's CurrentUICulture at the moment of each lookup
        /// rather than a culture fixed here.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// All members are static, so an instance carries no state; internal access keeps
        /// construction inside this assembly.
        /// </summary>
        internal ConverterStrings() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Creation happens only on first use, so the resource set is not located until a
                // string or the manager itself is actually requested.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The manager looks up resources under this base name in the assembly that
                    // contains this class. If the name matches no embedded resource, the
                    // constructor does not complain; the failure surfaces later, when GetString
                    // throws MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MDhMR4eUdndqTFrLdE.0sUCTadUiv8IYpD4gg", typeof(ConverterStrings).Assembly);
                    // Assigned through a local so the field goes from null straight to a fully
                    // constructed manager.
                    resourceMan = temp;
                }
                // Every later call returns this cached instance unchanged.
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture for all resource lookups.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            // Returns null until something assigns a culture, meaning lookups follow the calling
            // thread.
            get {
                return resourceCulture;
            }
            set {
                // Because the field is static, setting it affects every later lookup in the
                // program, on every thread; assigning null returns to the per-thread
                // CurrentUICulture. When the chosen culture lacks a key, ResourceManager falls
                // back through parent cultures to the neutral resources before giving up.
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Each accessor below follows one pattern: a fixed key, looked up with the current Culture
        /// value. Matching is case-sensitive because the manager keeps the default IgnoreCase of
        /// false. A key absent from every culture in the fallback chain makes GetString return
        /// null, so callers receive null rather than an exception.
        /// </summary>
        internal static string ConvertBursa() {
            return ResourceManager.GetString("IDS_Convert_Bursa", resourceCulture);
        }

        internal static string ConvertModensky() {
            return ResourceManager.GetString("IDS_Convert_Modensky", resourceCulture);
        }

        internal static string ConvertOnetouch() {
            return ResourceManager.GetString("IDS_Convert_Onetouch", resourceCulture);
        }

        internal static string ConvertPolyRegression() {
            return ResourceManager.GetString("IDS_Convert_PolyRegression", resourceCulture);
        }

        /// <summary>
        /// This group shares the IDS_CONVERTPAR prefix. This accessor reads the bare key, and the
        /// ones after it append a suffix, so renaming the prefix in the resource file means
        /// changing every key in this run.
        /// </summary>
        internal static string ConvertParameters() {
            return ResourceManager.GetString("IDS_CONVERTPAR", resourceCulture);
        }

        internal static string ConvertParametersDx() {
            return ResourceManager.GetString("IDS_CONVERTPAR_DX", resourceCulture);
        }

        internal static string ConvertParametersDy() {
            return ResourceManager.GetString("IDS_CONVERTPAR_DY", resourceCulture);
        }

        internal static string ConvertParametersDz() {
            return ResourceManager.GetString("IDS_CONVERTPAR_DZ", resourceCulture);
        }

        /// <summary>
        /// Keys here and in the Na and Ua groups carry the suffixes 00, 01, 10 and 11. Each suffix
        /// is its own resource entry, so a missing one yields null for that accessor alone.
        /// </summary>
        internal static string ConvertParametersEa00() {
            return ResourceManager.GetString("IDS_CONVERTPAR_EA00", resourceCulture);
        }

        internal static string ConvertParametersEa01() {
            return ResourceManager.GetString("IDS_CONVERTPAR_EA01", resourceCulture);
        }

        internal static string ConvertParametersEa10() {
            return ResourceManager.GetString("IDS_CONVERTPAR_EA10", resourceCulture);
        }

        internal static string ConvertParametersEa11() {
            return ResourceManager.GetString("IDS_CONVERTPAR_EA11", resourceCulture);
        }

        internal static string ConvertParametersK() {
            return ResourceManager.GetString("IDS_CONVERTPAR_K", resourceCulture);
        }

        internal static string ConvertParametersNa00() {
            return ResourceManager.GetString("IDS_CONVERTPAR_NA00", resourceCulture);
        }

        internal static string ConvertParametersNa01() {
            return ResourceManager.GetString("IDS_CONVERTPAR_NA01", resourceCulture);
        }

        internal static string ConvertParametersNa10() {
            return ResourceManager.GetString("IDS_CONVERTPAR_NA10", resourceCulture);
        }

        internal static string ConvertParametersNa11() {
            return ResourceManager.GetString("IDS_CONVERTPAR_NA11", resourceCulture);
        }

        internal static string ConvertParametersUa00() {
            return ResourceManager.GetString("IDS_CONVERTPAR_UA00", resourceCulture);
        }

        internal static string ConvertParametersUa01() {
            return ResourceManager.GetString("IDS_CONVERTPAR_UA01", resourceCulture);
        }

        internal static string ConvertParametersUa10() {
            return ResourceManager.GetString("IDS_CONVERTPAR_UA10", resourceCulture);
        }

        internal static string ConvertParametersUa11() {
            return ResourceManager.GetString("IDS_CONVERTPAR_UA11", resourceCulture);
        }

        internal static string ConvertParametersWx() {
            return ResourceManager.GetString("IDS_CONVERTPAR_WX", resourceCulture);
        }

        internal static string ConvertParametersWy() {
            return ResourceManager.GetString("IDS_CONVERTPAR_WY", resourceCulture);
        }

        internal static string ConvertParametersWz() {
            return ResourceManager.GetString("IDS_CONVERTPAR_WZ", resourceCulture);
        }

        /// <summary>
        /// From here on the keys no longer share one prefix. Each string is fetched independently,
        /// so the order of methods in this class has no effect on lookup.
        /// </summary>
        internal static string CountryAll() {
            return ResourceManager.GetString("IDS_COUNTRY_ALL", resourceCulture);
        }

        internal static string Ellipsoid() {
            return ResourceManager.GetString("IDS_ELLIPSOID", resourceCulture);
        }

        /// <summary>
        /// The lookup runs on every call rather than being stored, so a change to Culture between
        /// two calls changes the language returned by the second.
        /// </summary>
        internal static string ErrorDatFormat() {
            return ResourceManager.GetString("IDS_ERR_DATFORMAT", resourceCulture);
        }

        internal static string FileExists() {
            return ResourceManager.GetString("IDS_FILE_EXIST", resourceCulture);
        }

        /// <summary>
        /// Key casing varies between entries, as in IDS_FILE_Saved here beside the uppercase
        /// IDS_FILE_EXIST. Since matching is case-sensitive, a key must be copied exactly as
        /// written when an entry is added or renamed in the resource file.
        /// </summary>
        internal static string FileSaved() {
            return ResourceManager.GetString("IDS_FILE_Saved", resourceCulture);
        }

        internal static string GridFile() {
            return ResourceManager.GetString("IDS_GRIDFILE", resourceCulture);
        }

        internal static string HfixConstant() {
            return ResourceManager.GetString("IDS_HFIX_CONSTANT", resourceCulture);
        }

        internal static string HfixCurve() {
            return ResourceManager.GetString("IDS_HFIX_CURVE", resourceCulture);
        }

        /// <summary>
        /// IDS_HFIX_CURVELine mixes case within one key, and it is a different entry from an
        /// all-uppercase spelling.
        /// </summary>
        internal static string HfixCurveLine() {
            return ResourceManager.GetString("IDS_HFIX_CURVELine", resourceCulture);
        }

        internal static string HfixFree() {
            return ResourceManager.GetString("IDS_HFIX_FREE", resourceCulture);
        }

        internal static string HfixFreeB0() {
            return ResourceManager.GetString("IDS_HFIX_FREE_B0", resourceCulture);
        }

        internal static string HfixFreeH0() {
            return ResourceManager.GetString("IDS_HFIX_FREE_H0", resourceCulture);
        }

        internal static string HfixFreeKb() {
            return ResourceManager.GetString("IDS_HFIX_FREE_Kb", resourceCulture);
        }

        internal static string HfixFreeKl() {
            return ResourceManager.GetString("IDS_HFIX_FREE_Kl", resourceCulture);
        }

        internal static string HfixFreeL0() {
            return ResourceManager.GetString("IDS_HFIX_FREE_L0", resourceCulture);
        }

        /// <summary>
        /// IDS_HFix_Grid and IDS_HFix_Pars capitalize the prefix differently from the surrounding
        /// IDS_HFIX keys. Changing them to match would stop the lookup from finding the stored
        /// entries unless the resource file changes too.
        /// </summary>
        internal static string HfixGrid() {
            return ResourceManager.GetString("IDS_HFix_Grid", resourceCulture);
        }

        internal static string HfixModel() {
            return ResourceManager.GetString("IDS_HFIX_MODEL", resourceCulture);
        }

        internal static string HfixPane() {
            return ResourceManager.GetString("IDS_HFIX_PANE", resourceCulture);
        }

        internal static string HfixPars() {
            return ResourceManager.GetString("IDS_HFix_Pars", resourceCulture);
        }

        /// <summary>
        /// These accessors and the PaneTgoPane ones further down are related only by name. No code
        /// here links them, and each reads its own key.
        /// </summary>
        internal static string HfixTgo() {
            return ResourceManager.GetString("IDS_HFIX_TGO", resourceCulture);
        }

        internal static string HfixTgoE0() {
            return ResourceManager.GetString("IDS_HFIX_TGO_E0", resourceCulture);
        }

        internal static string HfixTgoH0() {
            return ResourceManager.GetString("IDS_HFIX_TGO_H0", resourceCulture);
        }

        internal static string HfixTgoKb() {
            return ResourceManager.GetString("IDS_HFIX_TGO_Kb", resourceCulture);
        }

        internal static string HfixTgoKl() {
            return ResourceManager.GetString("IDS_HFIX_TGO_Kl", resourceCulture);
        }

        internal static string HfixTgoN0() {
            return ResourceManager.GetString("IDS_HFIX_TGO_N0", resourceCulture);
        }

        /// <summary>
        /// The HGRID group and the PANEGRID group below use the same suffixes but separate keys, so
        /// the two sets can hold different text.
        /// </summary>
        internal static string HGridDla() {
            return ResourceManager.GetString("IDS_HGRID_DLA", resourceCulture);
        }

        internal static string HGridDlo() {
            return ResourceManager.GetString("IDS_HGRID_DLO", resourceCulture);
        }

        internal static string HGridGlamn() {
            return ResourceManager.GetString("IDS_HGRID_GLAMN", resourceCulture);
        }

        internal static string HGridGlamx() {
            return ResourceManager.GetString("IDS_HGRID_GLAMX", resourceCulture);
        }

        internal static string HGridGlomn() {
            return ResourceManager.GetString("IDS_HGRID_GLOMN", resourceCulture);
        }

        internal static string HGridGlomx() {
            return ResourceManager.GetString("IDS_HGRID_GLOMX", resourceCulture);
        }

        internal static string HGridName() {
            return ResourceManager.GetString("IDS_HGRID_NAME", resourceCulture);
        }

        internal static string HGridNla() {
            return ResourceManager.GetString("IDS_HGRID_NLA", resourceCulture);
        }

        internal static string HGridNlo() {
            return ResourceManager.GetString("IDS_HGRID_NLO", resourceCulture);
        }

        /// <summary>
        /// A null result here means the key is missing, not that the stored text is empty; an empty
        /// stored value comes back as an empty string.
        /// </summary>
        internal static string None() {
            return ResourceManager.GetString("IDS_NONE", resourceCulture);
        }

        /// <summary>
        /// IDS_Pane_Four, IDS_Pane_Grid and IDS_Pane_PolyFit use mixed case, while
        /// IDS_PANE_FREEPANE and IDS_PANE_TGOPANE are uppercase. The spelling in each call has to
        /// match the resource file.
        /// </summary>
        internal static string PaneFour() {
            return ResourceManager.GetString("IDS_Pane_Four", resourceCulture);
        }

        internal static string PaneFreePane() {
            return ResourceManager.GetString("IDS_PANE_FREEPANE", resourceCulture);
        }

        internal static string PaneGrid() {
            return ResourceManager.GetString("IDS_Pane_Grid", resourceCulture);
        }

        internal static string PanePolyFit() {
            return ResourceManager.GetString("IDS_Pane_PolyFit", resourceCulture);
        }

        internal static string PaneTgoPane() {
            return ResourceManager.GetString("IDS_PANE_TGOPANE", resourceCulture);
        }

        internal static string PaneTgoPaneDx() {
            return ResourceManager.GetString("IDS_PANE_TGOPANE_DX", resourceCulture);
        }

        internal static string PaneTgoPaneDy() {
            return ResourceManager.GetString("IDS_PANE_TGOPANE_DY", resourceCulture);
        }

        internal static string PaneTgoPaneK() {
            return ResourceManager.GetString("IDS_PANE_TGOPANE_K", resourceCulture);
        }

        internal static string PaneTgoPaneT() {
            return ResourceManager.GetString("IDS_PANE_TGOPANE_T", resourceCulture);
        }

        internal static string PaneTgoPaneX0() {
            return ResourceManager.GetString("IDS_PANE_TGOPANE_X0", resourceCulture);
        }

        internal static string PaneTgoPaneY0() {
            return ResourceManager.GetString("IDS_PANE_TGOPANE_Y0", resourceCulture);
        }

        internal static string PaneGridDla() {
            return ResourceManager.GetString("IDS_PANEGRID_DLA", resourceCulture);
        }

        internal static string PaneGridDlo() {
            return ResourceManager.GetString("IDS_PANEGRID_DLO", resourceCulture);
        }

        internal static string PaneGridGlamn() {
            return ResourceManager.GetString("IDS_PANEGRID_GLAMN", resourceCulture);
        }

        internal static string PaneGridGlamx() {
            return ResourceManager.GetString("IDS_PANEGRID_GLAMX", resourceCulture);
        }

        internal static string PaneGridGlomn() {
            return ResourceManager.GetString("IDS_PANEGRID_GLOMN", resourceCulture);
        }

        internal static string PaneGridGlomx() {
            return ResourceManager.GetString("IDS_PANEGRID_GLOMX", resourceCulture);
        }

        internal static string PaneGridName() {
            return ResourceManager.GetString("IDS_PANEGRID_NAME", resourceCulture);
        }

        internal static string PaneGridNla() {
            return ResourceManager.GetString("IDS_PANEGRID_NLA", resourceCulture);
        }

        internal static string PaneGridNlo() {
            return ResourceManager.GetString("IDS_PANEGRID_NLO", resourceCulture);
        }

        /// <summary>
        /// These four read IDS_PANEPAR keys, which are entries distinct from the IDS_PANE_TGOPANE
        /// keys with the same suffixes above.
        /// </summary>
        internal static string PaneParDx() {
            return ResourceManager.GetString("IDS_PANEPAR_DX", resourceCulture);
        }

        internal static string PaneParDy() {
            return ResourceManager.GetString("IDS_PANEPAR_DY", resourceCulture);
        }

        internal static string PaneParK() {
            return ResourceManager.GetString("IDS_PANEPAR_K", resourceCulture);
        }

        internal static string PaneParT() {
            return ResourceManager.GetString("IDS_PANEPAR_T", resourceCulture);
        }

        /// <summary>
        /// Each method name mirrors its key after the IDS_Project_ prefix, so searching for the key
        /// text locates the accessor.
        /// </summary>
        internal static string ProjectCassiniSoldner() {
            return ResourceManager.GetString("IDS_Project_CassiniSoldner", resourceCulture);
        }

        /// <summary>
        /// The key writes doubleStero with a lowercase first letter, unlike the method name, and
        /// the lookup uses the key exactly as written.
        /// </summary>
        internal static string ProjectDoubleStero() {
            return ResourceManager.GetString("IDS_Project_doubleStero", resourceCulture);
        }

        internal static string ProjectGauss3() {
            return ResourceManager.GetString("IDS_Project_Gauss3", resourceCulture);
        }

        internal static string ProjectGauss6() {
            return ResourceManager.GetString("IDS_Project_Gauss6", resourceCulture);
        }

        internal static string ProjectGaussUser() {
            return ResourceManager.GetString("IDS_Project_GaussUser", resourceCulture);
        }

        /// <summary>
        /// The key ends in uppercase CCP while the method name uses Ccp; only the string literal
        /// matters for the lookup.
        /// </summary>
        internal static string ProjectLabert1Ccp() {
            return ResourceManager.GetString("IDS_Project_Labert1CCP", resourceCulture);
        }

        internal static string ProjectLabert2Ccp() {
            return ResourceManager.GetString("IDS_Project_Labert2CCP", resourceCulture);
        }

        internal static string ProjectMecator() {
            return ResourceManager.GetString("IDS_Project_Mecator", resourceCulture);
        }

        /// <summary>
        /// Both oblique keys extend the IDS_Project_Mecator key. Each is a separate entry, so the
        /// shorter key's text is never returned in place of a longer one.
        /// </summary>
        internal static string ProjectMecatorHotineOblique() {
            return ResourceManager.GetString("IDS_Project_Mecator_HotineOblique", resourceCulture);
        }

        internal static string ProjectMecatorOblique() {
            return ResourceManager.GetString("IDS_Project_Mecator_Oblique", resourceCulture);
        }

        internal static string ProjectStero() {
            return ResourceManager.GetString("IDS_Project_Stero", resourceCulture);
        }

        internal static string ProjectStm() {
            return ResourceManager.GetString("IDS_Project_STM", resourceCulture);
        }

        internal static string ProjectUtm() {
            return ResourceManager.GetString("IDS_Project_UTM", resourceCulture);
        }

        internal static string ProjectWebMecator() {
            return ResourceManager.GetString("IDS_Project_Web_Mecator", resourceCulture);
        }

        /// <summary>
        /// IDS_PROJECTION is its own entry, separate from the IDS_Project_ keys above.
        /// </summary>
        internal static string Projection() {
            return ResourceManager.GetString("IDS_PROJECTION", resourceCulture);
        }

        /// <summary>
        /// The IDS_PROJPAR group follows. Entries with the _Oblique suffix, read by
        /// ProjParB1Oblique and ProjParB2Oblique, are separate from the B1 and B2 keys they extend.
        /// </summary>
        internal static string ProjParAdd() {
            return ResourceManager.GetString("IDS_PROJPAR_ADD", resourceCulture);
        }

        internal static string ProjParB1() {
            return ResourceManager.GetString("IDS_PROJPAR_B1", resourceCulture);
        }

        internal static string ProjParB1Oblique() {
            return ResourceManager.GetString("IDS_PROJPAR_B1_Oblique", resourceCulture);
        }

        internal static string ProjParB2() {
            return ResourceManager.GetString("IDS_PROJPAR_B2", resourceCulture);
        }

        internal static string ProjParB2Oblique() {
            return ResourceManager.GetString("IDS_PROJPAR_B2_Oblique", resourceCulture);
        }

        internal static string ProjParBc() {
            return ResourceManager.GetString("IDS_PROJPAR_BC", resourceCulture);
        }

        internal static string ProjParBo() {
            return ResourceManager.GetString("IDS_PROJPAR_BO", resourceCulture);
        }

        internal static string ProjParEath() {
            return ResourceManager.GetString("IDS_PROJPAR_EATH", resourceCulture);
        }

        internal static string ProjParEf() {
            return ResourceManager.GetString("IDS_PROJPAR_EF", resourceCulture);
        }

        internal static string ProjParKo() {
            return ResourceManager.GetString("IDS_PROJPAR_KO", resourceCulture);
        }

        internal static string ProjParLo() {
            return ResourceManager.GetString("IDS_PROJPAR_LO", resourceCulture);
        }

        internal static string ProjParNf() {
            return ResourceManager.GetString("IDS_PROJPAR_NF", resourceCulture);
        }

        internal static string ProjParNorth() {
            return ResourceManager.GetString("IDS_PROJPAR_NORTH", resourceCulture);
        }

        internal static string ProjParPh() {
            return ResourceManager.GetString("IDS_PROJPAR_PH", resourceCulture);
        }

        internal static string SaveFail() {
            return ResourceManager.GetString("IDS_SAVE_FAIL", resourceCulture);
        }

        internal static string SelectCountry() {
            return ResourceManager.GetString("IDS_SELECT_COUNTRY", resourceCulture);
        }

        /// <summary>
        /// The str and Txt_ keys below follow naming patterns other than the IDS_ entries. The
        /// accessor names do not mirror them letter for letter; for example, strFailed2Read sits
        /// behind FailedToRead. Search by key when tracing a string back to its entry.
        /// </summary>
        internal static string FailedToRead() {
            return ResourceManager.GetString("strFailed2Read", resourceCulture);
        }

        internal static string InvalidInput() {
            return ResourceManager.GetString("strInvalidInput", resourceCulture);
        }

        /// <summary>
        /// Key stroverwrite is all lowercase, so a resource entry spelled with a capital letter
        /// after the prefix would not be found.
        /// </summary>
        internal static string Overwrite() {
            return ResourceManager.GetString("stroverwrite", resourceCulture);
        }

        /// <summary>
        /// If the resource set loads but lacks Txt_DCEllipsoidNotFind, this returns null rather
        /// than throwing.
        /// </summary>
        internal static string DcEllipsoidNotFound() {
            return ResourceManager.GetString("Txt_DCEllipsoidNotFind", resourceCulture);
        }

        /// <summary>
        /// These three return filter text as stored in the resource file; no parsing or validation
        /// happens here.
        /// </summary>
        internal static string FileFilter4Para() {
            return ResourceManager.GetString("Txt_FileFilter4para", resourceCulture);
        }

        internal static string FileFilter7Para() {
            return ResourceManager.GetString("Txt_FileFilter7para", resourceCulture);
        }

        /// <summary>
        /// This is the last accessor. Any new string follows the same one-line pattern, with a key
        /// that must exist in the embedded resources under the base name given in the
        /// ResourceManager property.
        /// </summary>
        internal static string FileFilterHPara() {
            return ResourceManager.GetString("Txt_FileFilterHpara", resourceCulture);
        }
    }
}
#pragma warning restore 1591
