/*
 * Wraps a device link for GPS data: the two constructors pass either an ICommunication or a
 * SerialPort to the ProtocolISuite base and then run InitializeRuntime. The remaining static
 * helpers take untyped object arguments, cast them to ICommunication, Protocol<GpsData>, string or
 * byte[], and forward to one member each. A wrong argument type therefore raises
 * InvalidCastException at run time, not at compile time.
 */
namespace QUADATIA.CommunicationLibrary {
    using System;
    using System.IO.Ports;
    using System.Windows.Forms;
    
    public class ProtocolUblox : ProtocolISuite {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ProtocolUblox(ICommunication comm) : 
        base(comm) {
            // Runs only after the base constructor has returned, so the base part of the object is
            // already built.
            InitializeRuntime();
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ProtocolUblox(System.IO.Ports.SerialPort comm) : 
        base(comm) {
            // Same step as the other constructor, so both ways of building the object end in the
            // same call.
            InitializeRuntime();
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InitializeRuntime() {
            g1ehZDuSwymkg2CkjP.DcEsj98ufARAXcNrWl.PLFJmLtRudK3x();
        }
        
        /// <summary>
        /// Returns a constant; it reads no input and changes no state.
        /// </summary>
        internal static bool ReturnTrue() {
            return true;
        }
        
        internal static bool ReturnFalse() {
            return false;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static GpsCfg.CommType GetCommunicationBy(object a) {
            // The argument must be a Protocol<GpsData>; null passes the cast and then throws
            // NullReferenceException on the property read.
            return ((Protocol<GpsData>)(a)).CommunicationBy;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetComm(object a) {
            return ((Protocol<GpsData>)(a)).Comm;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool CloseComm(object a) {
            // Passes back whatever Close reports, with no retry or error handling added here.
            return ((ICommunication)(a)).Close();
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetDeviceSetting(object a) {
            return ((ICommunication)(a)).DeviceSetting;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ConcatStrings(object a, object b) {
            // With string concatenation, a null on either side counts as empty: "COM" and "3" give
            // "COM3", and null and "3" give "3".
            return (string)(a) + (string)(b);
        }
        
        /// <summary>
        /// The cast of b to string happens before the assignment, so a non-string value throws and
        /// the setting stays unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetDeviceSetting(object a, object b) {
            ((ICommunication)(a)).DeviceSetting = ((string)(b));
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool OpenComm(object a) {
            // Passes back the result of Open unchanged.
            return ((ICommunication)(a)).Open();
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SleepFor(int a) {
            // Blocks the calling thread for a milliseconds; 0 only gives up the rest of the time
            // slice, and a negative value other than -1 throws ArgumentOutOfRangeException.
            System.Threading.Thread.Sleep(a);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void WriteLineToComm(object a, object b) {
            ((ICommunication)(a)).WriteLine(((string)(b)));
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InitializeArray(object a, System.RuntimeFieldHandle b) {
            // Fills the array from the static data tied to field handle b; the element type and
            // length must match that data.
            System.Runtime.CompilerServices.RuntimeHelpers.InitializeArray(((System.Array)(a)), b);
        }
        
        /// <summary>
        /// Sends count bytes of b starting at startPos: startPos 2 with count 3 sends b[2], b[3]
        /// and b[4].
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void WriteBytes(object a, object b, int startPos, int count) {
            ((ICommunication)(a)).Write(((byte[])(b)), startPos, count);
        }
    }
}
