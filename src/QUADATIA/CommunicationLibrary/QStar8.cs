/*
 * Sets up one controller model as a device type. The constructor first empties the ConnectTypes
 * list inherited from HpcType. It then fills HpcImage and HpcDescription from the HPC_Q5 and
 * Txt_HPC_Q5 resources. The static helpers return object, so the constructor casts the values
 * back.
 */
using System.Runtime.CompilerServices;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// Device-type entry for this controller model. The constructor takes the picture and text from
    /// the static helpers, which return fixed resources or flags.
    /// </summary>
    public class QStar8 : HpcType
    {
        public QStar8()
        {
            // ConnectTypes is passed as object and cast back to List<HpcType.ConnectType> inside
            // the helper, so a list of any other type throws InvalidCastException; afterwards this
            // model has no connection types.
            ClearConnectTypes(ConnectTypes);
            HpcImage = (System.Drawing.Bitmap)GetImage();
            HpcDescription = (string)GetText();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeRuntime()
        {
            RuntimeSupport.Loader.Initialize();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearConnectTypes(object list)
        {
            ((System.Collections.Generic.List<HpcType.ConnectType>)list).Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetImage()
        {
            return QUADATIA.CommunicationLibrary.Properties.Resources.HPC_Q5;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetText()
        {
            return QUADATIA.CommunicationLibrary.Properties.Resources.Txt_HPC_Q5;
        }

        internal static bool AlwaysTrue()
        {
            return true;
        }

        internal static bool AlwaysFalse()
        {
            return false;
        }
    }
}
