/*
 * Adapts the ProtocolGps interface to a receiver that only streams data, so nothing here writes
 * commands to the connection. Setting overrides return false, which reports failure to callers.
 * Information queries and TestConnect return true without doing any work. Reset and MixLog pass
 * through to the base class; every other override has an empty body, so callers may use this
 * protocol in place of any other ProtocolGps without special cases.
 */
using System.IO.Ports;
namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// Protocol for receivers that only stream standard position sentences, so configuration and
    /// logging overrides send no commands.
    /// </summary>
    public class ProtocolNMEA : ProtocolGps
    {
        /// <summary>
        /// Hands the connection to the base class, which keeps it; this class adds no state of its
        /// own.
        /// </summary>
        public ProtocolNMEA(ICommunication comm)
            : base(comm)
        {
        }

        /// <summary>
        /// Each override carries NoInlining, so the runtime keeps every one as a separate call
        /// rather than inlining it. The reference type requested here is dropped.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void SetRefType(RefType newType)
        {
        }
        /// <summary>
        /// The elevation cutoff is ignored, whatever its value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void SetEcutoff(int ecutoff)
        {
        }
        /// <summary>
        /// Returns false without assigning strLastErr, so the caller's error text stays as it was
        /// before the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool SetBase(BaseProperty baseSet, ref string strLastErr)
        {
            return false;
        }
        /// <summary>
        /// Returns false for any rover settings, including null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool SetRover(RoverProperty roverProperty)
        {
            return false;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Reset()
        {
            // Defers to the base reset, unlike ResetRTK, which does nothing here.
            base.Reset();
        }
        /// <summary>
        /// Nothing is sent, so any RTK state the receiver holds stays as it is.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ResetRTK()
        {
        }
        /// <summary>
        /// Reports success but never assigns GpsInfo, so the caller's object or null reference
        /// comes back unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool GetBoardInformation(ref GpsInformation GpsInfo)
        {
            return true;
        }
        /// <summary>
        /// Both arguments are ignored; the method reports success without reading the firmware
        /// string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool GetBordInformationNoCmd(GPSProperty GpsInfo, string firmware)
        {
            return true;
        }
        /// <summary>
        /// Clearing logs does nothing, since this protocol turns no logs on.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void LogClear()
        {
        }
        /// <summary>
        /// The log type and interval are ignored, so a zero or negative interval is accepted too.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void LogPos(LogType logType, float intervalSecond)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void LogEphemeris(LogType logType, float intervalSecond)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void LogPdop(LogType logType, float intervalSecond)
        {
        }

        /// <summary>
        /// The hold flag is ignored along with the other arguments.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void LogBasePos(LogType logType, float intervalSecond,bool hold)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void LogDateTime(LogType logType, float intervalSecond)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void MixLog(RequestLog[] rs)
        {
            // Mixed log requests go to the base handling, while every single Log method in this
            // class ignores its request.
            base.MixLog(rs);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool TestConnect()
        {
            // Always succeeds without touching the port, so a connection check passes even when no
            // receiver is attached or nothing is streaming.
            return true;
        }
    }
}
