/*
 * Extends the base GPS data with real-time holders for tracking status, satellite visibility, best
 * position and OEM version, each created in the constructor. Reset runs the base reset, then
 * clears the GetNew flag on tracking status, satellite visibility and Velocity, leaving the
 * Bestpos and OemInfo flags unchanged.
 */
using System.IO.Ports;
using System.Security.Cryptography;


namespace QUADATIA.CommunicationLibrary
{
    public class UniCoreData : GpsData
    {
        ///<summary>Tracking status</summary>
        public RealTimeData<TrackStatusCollection> TrackSts;
        ///<summary>Satellite vis</summary>
        public RealTimeData<SatVis> Satvis;
        ///<summary>Bestpos information</summary>
        public RealTimeData<Bestpos> Bestpos;
        ///<summary>OemInfo</summary>
        public RealTimeData<OemVersion> OemInfo;

        public UniCoreData()
        {
            TrackSts = new RealTimeData<TrackStatusCollection>();
            Satvis = new RealTimeData<SatVis>();
            Bestpos = new RealTimeData<Bestpos>();
            OemInfo = new RealTimeData<OemVersion>();
        }
        /// <summary>
        /// RTK data reset
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            var Spd = Velocity;
            var Sts = TrackSts;
            Sts.GetNew = Satvis.GetNew = false;
            // Runs after the chained assignment above, so it copies the value false that was just
            // set on tracking status.
            Spd.GetNew = Sts.GetNew;
        }
    }
}
