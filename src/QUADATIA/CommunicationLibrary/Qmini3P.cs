/*
 * Describes one device type for HpcType. The constructor empties the inherited ConnectTypes list,
 * then fills HpcImage and HpcDescription from the HPC_Q5 image resource and the Txt_HPC_Q5 text
 * resource. Each static helper wraps one of these steps and returns or takes object values.
 */
namespace QUADATIA.CommunicationLibrary {
    
    using System.Collections.Generic;
    
    
    public class Qmini3P : HpcType {
        public Qmini3P() {
            // Leaves the inherited list empty, whatever the base class put in it.
            ClearConnectTypes(ConnectTypes);
            // The resource comes back typed as object and is cast to Bitmap here, so a resource of
            // another type throws InvalidCastException.
            HpcImage = (System.Drawing.Bitmap)GetDeviceImage();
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
        /// Returns a constant and touches no state.
        /// </summary>
        internal static bool ReturnTrue() {
            return true;
        }
        
        internal static bool ReturnFalse() {
            return false;
        }
    }
}
