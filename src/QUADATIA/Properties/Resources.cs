namespace QUADATIA.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("QUADATIA.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to V.
        /// </summary>
        internal static string Txt_File_TitleLeft {
            get { return ResourceManager.GetString("Txt_File_TitleLeft", resourceCulture); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ;.
        /// </summary>
        internal static string Txt_File_TitleRight {
            get { return ResourceManager.GetString("Txt_File_TitleRight", resourceCulture); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to stk.
        /// </summary>
        internal static string Txt_Stake_Ext {
            get { return ResourceManager.GetString("Txt_Stake_Ext", resourceCulture); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name,X,Y,H,Code,Order,Staked.
        /// </summary>
        internal static string Txt_Stake_Title {
            get { return ResourceManager.GetString("Txt_Stake_Title", resourceCulture); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name,N,E,Z,Code,Order,Staked.
        /// </summary>
        internal static string Txt_Stake_TitleNEZ {
            get { return ResourceManager.GetString("Txt_Stake_TitleNEZ", resourceCulture); }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name,X,Y,H,Code,Order,Reference 1,Reference 2.
        /// </summary>
        internal static string Txt_TSStake_Title {
            get { return ResourceManager.GetString("Txt_TSStake_Title", resourceCulture); }
        }
    }
}
