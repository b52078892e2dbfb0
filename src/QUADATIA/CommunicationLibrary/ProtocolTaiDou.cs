/*
 * Adapts the ProtocolGps base to one receiver type by overriding its commands. Several setters do
 * nothing, SetBase and SetRover report failure, and TestConnect always succeeds. Board information
 * is not read from the device; instead a GpsInformation object is flagged with Bd2 and published
 * through Msg. Each logging request becomes one or two fixed text commands sent with WriteLine,
 * while Reset and MixLog pass straight to the base class.
 */
using System.Runtime.CompilerServices;
using QUADATIA.CommunicationLibrary;

using System.Windows.Forms;

namespace QUADATIA.CommunicationLibrary
{
    public class ProtocolTaiDou : ProtocolGps
    {
        public ProtocolTaiDou(ICommunication comm)
            : base(comm)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetRefType(RefType newType)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetEcutoff(int ecutoff)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool SetBase(BaseProperty baseSet, ref string strLastErr)
        {
            // Returns false without setting strLastErr, so the caller sees a failure carrying
            // whatever error text it passed in.
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool SetRover(RoverProperty roverProperty)
        {
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Reset()
        {
            base.Reset();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ResetRTK()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetBoardInformation(ref GpsInformation GpsInfo)
        {
            // Bd2 is set on the caller's object before Clone, so both the caller's object and the
            // copy stored in Msg carry the flag.
            GpsInfo.Bd2 = true;
            Msg.GpsInformation.Data = (GpsInformation)GpsInfo.Clone();
            // GetNew is raised only after Data is assigned, so a reader that checks the flag finds
            // Data already in place.
            Msg.GpsInformation.GetNew = true;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetBordInformationNoCmd(GPSProperty GpsInfo, string firmware)
        {
            // Edits the stored Msg data in place rather than assigning a new object, so
            // Msg.GpsInformation.Data must already exist; GetNew is left as it was.
            Msg.GpsInformation.Data.Bd2 = true;
            Msg.GpsInformation.Data.UseBd2 = true;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LogClear()
        {
            WriteLine("MODE,L,F,C,0,1");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LogPos(LogType logType, float intervalSecond)
        {
            // The MODE line goes out before the MBOX line on every call.
            WriteLine("MODE,L,3,C,0,1");
            WriteLine("MBOX,3,W,6,FF,31,0,43,7,1000,1,0,0,0,0,0,0,0,0,0");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LogEphemeris(LogType logType, float intervalSecond)
        {
            // Only an interval of exactly 1 takes this branch; any other value, such as 0.5 or 5,
            // sends the second command.
            if (intervalSecond == 1f)
            {
                WriteLine("MBOX,1,W,6,FF,31,0,50,7,1000,1,0,0,0,0,0,0,0,0,0");
            }
            else
            {
                WriteLine("MBOX,1,W,8,FF,31,0,50,7,4000,4,0,0,0,0,0,0,0,0,0");
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LogPdop(LogType logType, float intervalSecond)
        {
            WriteLine("MBOX,1,W,6,FF,31,0,47,7,1000,1,0,0,0,0,0,0,0,0,0");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LogBasePos(LogType logType, float intervalSecond,bool hold)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LogDateTime(LogType logType, float intervalSecond)
        {
            WriteLine("MBOX,1,W,6,FF,31,0,46,7,1000,1,0,0,0,0,0,0,0,0,0");
        }
        /// <summary>
        /// Mix log
        /// </summary>
        /// <param name="rs"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void MixLog(RequestLog[] rs)
        {
            base.MixLog(rs);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool TestConnect()
        {
            // Reports success without any exchange with the device.
            return true;
        }
    }
}
