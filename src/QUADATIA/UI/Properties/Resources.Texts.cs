namespace QUADATIA.UI.Properties
{
    using System.Runtime.CompilerServices;

    /// <summary>
    /// The RMS chart's font name and zoom texts, under plain keys.
    /// </summary>
    internal partial class Resources
    {
        internal static string FONTS_TAHOMA
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (string)GetResourceString(GetResourceManager(), "FONTS_TAHOMA", resourceCulture); }
        }

        internal static string TXT_ZOOM_IN
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (string)GetResourceString(GetResourceManager(), "TXT_ZOOM_IN", resourceCulture); }
        }

        internal static string TXT_ZOOM_OUT
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (string)GetResourceString(GetResourceManager(), "TXT_ZOOM_OUT", resourceCulture); }
        }
    }
}
