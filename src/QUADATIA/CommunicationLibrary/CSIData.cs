/*
 * Defines a GpsData subtype with no fields of its own. Its constructor only runs
 * InitializeRuntime, which forwards to g1ehZDuSwymkg2CkjP.DcEsj98ufARAXcNrWl.PLFJmLtRudK3x. Two
 * helpers return fixed booleans.
 */
namespace QUADATIA.CommunicationLibrary
{
    public class CSIData : GpsData
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CSIData()
        {
            InitializeRuntime();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InitializeRuntime()
        {
            g1ehZDuSwymkg2CkjP.DcEsj98ufARAXcNrWl.PLFJmLtRudK3x();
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
