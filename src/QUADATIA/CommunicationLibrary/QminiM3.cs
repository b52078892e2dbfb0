/*
 * Describes one device type for HpcType. Construction clears the inherited ConnectTypes list and
 * sets HpcImage and HpcDescription from the HPC_Q5 image and Txt_HPC_Q5 text resources, the same
 * resources Qmini3P uses.
 */
namespace QUADATIA.CommunicationLibrary {
    
    using System.Collections.Generic;    


    public class QminiM3 : HpcType {
        public QminiM3() {
            // After this call the inherited list has no entries, even if the base class added
            // some.
            ClearConnectTypes(ConnectTypes);
            HpcImage = (System.Drawing.Bitmap)GetDeviceImage();
            // The text resource comes back as object, and the string cast turns it back into the
            // description.
            HpcDescription = (string)GetDeviceText();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InitializeRuntime() {
            g1ehZDuSwymkg2CkjP.DcEsj98ufARAXcNrWl.PLFJmLtRudK3x();
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ClearConnectTypes(object a) {
            ((System.Collections.Generic.List<HpcType.ConnectType>)(a)).Clear();
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetDeviceImage() {
            return QUADATIA.CommunicationLibrary.Properties.Resources.HPC_Q5;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetDeviceText() {
            return QUADATIA.CommunicationLibrary.Properties.Resources.Txt_HPC_Q5;
        }
        
        /// <summary>
        /// Constant result with no side effects.
        /// </summary>
        internal static bool ReturnTrue() {
            return true;
        }
        
        internal static bool ReturnFalse() {
            return false;
        }
    }
}
