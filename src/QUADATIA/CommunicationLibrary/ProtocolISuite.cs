/*
 * Adapts the shared GPS protocol base to a receiver driven by plain-text "set ..." commands, and
 * turns its NMEA GGA sentences into position and time data in Msg. Initialize must run first on
 * serial or Bluetooth links: it reopens the port at 9600 to switch GSOF output on, then goes back
 * to the configured BaudRate. The logging methods build command lines and send them through the
 * base WriteLine. Analyze reads the stored GGA bytes, fills Msg.Position and Msg.Time, clears the
 * buffer and then hands on to base.Analyze. Most base, rover, RTK and board-information operations
 * are overridden to do nothing, or to return a fixed result.
 */
using System;
using QUADATIA.Data;
using System.Text;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
namespace QUADATIA.CommunicationLibrary
{
	public class ProtocolISuite : ProtocolGps
	{
        public ProtocolISuite(ICommunication comm)
            : base(comm)
        {
        }

        public ProtocolISuite(System.IO.Ports.SerialPort comm)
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
			// Only the base reset runs; there is no receiver-specific reset step.
			base.Reset();
		}
        
        [MethodImpl(MethodImplOptions.NoInlining)]
		public override void ResetRTK()
		{
		}
        
        [MethodImpl(MethodImplOptions.NoInlining)]
		public override void Initialize()
		{
            // Other link types skip the reconfiguration, so the port keeps its current settings.
            if (this.CommunicationBy == GpsCfg.CommType.Serial || this.CommunicationBy == GpsCfg.CommType.BlueTooth_CF)
            {
                // The port is closed before DeviceSetting changes so the new speed takes effect on
                // the next Open.
                this.Comm.Close();
                // Only the port part before the comma is kept and the speed is appended.
                this.Comm.DeviceSetting = this.Comm.DeviceSetting.Split(',')[0] + ",9600";
                this.Comm.Open();
                // These commands are sent at 9600, so the receiver must be listening at that speed
                // when Initialize runs.
                this.Comm.WriteLine("set port input gsof on");
                this.Comm.WriteLine("set com1 output gsof on");
                this.Comm.Close();
                // Reopening at BaudRate leaves the link at the speed the rest of the protocol
                // uses.
                this.Comm.DeviceSetting = this.Comm.DeviceSetting.Split(',')[0] + ("," + BaudRate.ToString());
                this.Comm.Open();
            }
		}
        
        [MethodImpl(MethodImplOptions.NoInlining)]
		public override bool GetBoardInformation(ref GpsInformation GpsInfo)
		{
			return false;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public override bool GetBordInformationNoCmd(GPSProperty GpsInfo, string firmware)
		{
			return false;
		}
        
        [MethodImpl(MethodImplOptions.NoInlining)]
		public override void LogClear()
		{
            base.WriteLine("set com1 output gsof off");
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public override void LogPos(LogType logType, float intervalSecond)
		{
            base.WriteLine("set com1 output gsof on > set output field GPVTG ON");
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public override void LogEphemeris(LogType logType, float intervalSecond)
		{
            base.WriteLine("set com1 output gsof on > set output field GPGSA ON");
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public override void LogPdop(LogType logType, float intervalSecond)
		{
            base.WriteLine("set com1 output gsof on > set output field GPGSA ON");
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public override void LogBasePos(LogType logType, float intervalSecond, bool hold)
		{
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public override void LogDateTime(LogType logType, float intervalSecond)
		{
            base.WriteLine("set com1 output gsof on > SETTING TIMEGAP ");
		}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SuiteMixLog(ProtocolISuite.SuiteLogType mlt)
        {
            base.WriteLine(string.Format("set com1 output gsof on > set output field {0} ON", (int)mlt));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
		public override void MixLog(RequestLog[] rs)
		{
            this.LogClear();
            // Starts with no flags, so an empty request array sends field 0.
            ProtocolISuite.SuiteLogType mlt = 0;
			RequestLog[] array = rs;
			for (int i = 0; i < array.Length; i++)
			{
				RequestLog requestLog = array[i];
				switch (requestLog.RT)
				{
				case LogData.Location:
					mlt |= ProtocolISuite.SuiteLogType.GGA;
					break;
				// Base location requests add no flag.
				case LogData.BaseLocation:
					break;
				case LogData.Time:
					mlt |= ProtocolISuite.SuiteLogType.ZDA;
					break;
				case LogData.Dop:
					mlt |= ProtocolISuite.SuiteLogType.GSA;
					break;
				case LogData.Ephemeris:
					mlt |= ProtocolISuite.SuiteLogType.GSV;
					break;
				}
			}
            this.SuiteMixLog(mlt);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public override bool TestConnect()
		{
			return true;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Analyze()
        {
            // Splitting on '*' as well as ',' puts the checksum in its own element, so it does not
            // stick to the last data field.
            char[] chArray = { ',', '*' };
            string[] strArray;
            string TestStr;
            if (this.nmeaGGA != null)
            {
                TestStr = System.Text.Encoding.ASCII.GetString(this.nmeaGGA, 0, this.nmeaGGA.Length);
                strArray = TestStr.Split(chArray);

                // Field 1 is the GGA UTC time hhmmss.ss. The date is taken from the current
                // Msg.Time value, because GGA carries no date.
                if (strArray[1] != string.Empty)
                {
                    int year;
                    int month;
                    int day;
                    int hour;
                    int minute;
                    int second;
                    int millisecond;
                    bool valid;
                    bool nextDay;

                    hour = (int)MyParse(strArray[1].Substring(0, 2));
                    minute = (int)MyParse(strArray[1].Substring(2, 2));
                    // If MyParse turns "56.78" into 56.78, second becomes 56 and millisecond
                    // becomes (0.78*1000+0.1) = 780. The +0.1 stops a value like 779.999 from
                    // truncating to 779.
                    second = (int)MyParse(strArray[1].Substring(4));
                    millisecond = (int)((MyParse(strArray[1].Substring(4)) - second) * 1000 + 0.1);
                    year = this.Msg.Time.Data.Year;
                    month = this.Msg.Time.Data.Month;
                    day = this.Msg.Time.Data.Day;
                    valid = true;

                    // Out-of-range parts are replaced with fixed values so the DateTime
                    // constructor can succeed. Clearing valid keeps Msg.Time.GetNew unset for that
                    // sentence.
                    if (year < 1981) { year = 1981; valid = false; }
                    if (year > 2100) { year = 2100; valid = false; }
                    if (month < 1) { month = 1; valid = false; }
                    if (month > 12) { month = 12; valid = false; }
                    if (day < 1) { day = 1; valid = false; }
                    if (day > 31) { day = 20; valid = false; }
                    if (hour < 0) { hour = 0; valid = false; }
                    if (hour > 24) { hour = 20; valid = false; }
                    if (minute < 0) { minute = 0; valid = false; }
                    if (minute > 60) { minute = 20; valid = false; }
                    if (second < 0) { second = 0; valid = false; }
                    if (second > 60) { second = 20; valid = false; }
                    if (millisecond < 0) { millisecond = 0; valid = false; }
                    if (millisecond > 1000) { millisecond = 20; valid = false; }

                    nextDay = false;
                    // Carries propagate upward. For example, 23:59:60 becomes second 0, then
                    // minute 60 becomes 0, then hour 24 becomes 0, and nextDay adds one day after
                    // construction.
                    if (millisecond == 1000) { millisecond = 0; second++; }
                    if (second == 60) { second = 0; minute++; }
                    if (minute == 60) { minute = 0; hour++; }
                    if (hour == 24) { hour = 0; nextDay = true; }

                    this.Msg.Time.Data = new DateTime(year, month, day, hour, minute, second, millisecond);
                    if (nextDay)
                    {
                        this.Msg.Time.Data = this.Msg.Time.Data.AddDays(1);
                    }
                    if (valid)
                    {
                        this.Msg.Time.GetNew = true;
                    }
                }

                if (strArray[2] != string.Empty)
                {
                    // Field 2 holds latitude as ddmm.mmmm. A south hemisphere in field 3 makes it
                    // negative, and an empty field sets it to 0.
                    Dms.FromString(strArray[2], Dms.StringType.ddmminter, true, out Msg.Position.Data.Blh84.B);
                    if (strArray[3] == "S" || strArray[3] == "s") Msg.Position.Data.Blh84.B *= -1;
                }
                else
                {
                    Msg.Position.Data.Blh84.B = 0;
                }
                if (strArray[4] != string.Empty)
                {
                    // Field 4 holds longitude as dddmm.mmmm, and a west hemisphere in field 5
                    // makes it negative.
                    Dms.FromString(strArray[4], Dms.StringType.ddmminter, false, out Msg.Position.Data.Blh84.L);
                    if (strArray[5] == "W" || strArray[5] == "w") Msg.Position.Data.Blh84.L *= -1;
                }
                else
                {
                    Msg.Position.Data.Blh84.L = 0;
                }

                // Field 9 is the altitude above the geoid. The geoid separation from field 11 is
                // added to it further down.
                Msg.Position.Data.Blh84.H = strArray[9] == string.Empty ? 0 : Trans.ParseDouble(strArray[9]);

                // Field 6 is the GGA fix quality. Codes 2, 5 and 7 all map to DGPS, and any code
                // not listed maps to None.
                switch (strArray[6])
                {
                    case "0":
                        Msg.Position.Data.PositionType = GpsPositionType.Invalid;
                        break;
                    case "1":
                        Msg.Position.Data.PositionType = GpsPositionType.SPP;
                        break;
                    case "2":
                        Msg.Position.Data.PositionType = GpsPositionType.DGPS;
                        break;
                    case "3":
                        Msg.Position.Data.PositionType = GpsPositionType.Float;
                        break;
                    case "4":
                        Msg.Position.Data.PositionType = GpsPositionType.Fixed;
                        break;
                    case "5":
                        Msg.Position.Data.PositionType = GpsPositionType.DGPS;
                        break;
                    case "6":
                        Msg.Position.Data.PositionType = GpsPositionType.Static;
                        break;
                    case "7":
                        Msg.Position.Data.PositionType = GpsPositionType.DGPS;
                        break;
                    default:
                        Msg.Position.Data.PositionType = GpsPositionType.None;
                        break;
                }

                // Field 7 is the satellite count, field 8 the HDOP (stored in XRms), field 11 the
                // geoid separation and field 13 the differential age (stored in log).
                Msg.Position.Data.TrackNum[0] = (int)MyParse(strArray[7]);
                Msg.Position.Data.XRms = MyParse(strArray[8]);
                Msg.Position.Data.undulation = MyParse(strArray[11]);
                Msg.Position.Data.log = MyParse(strArray[13]);
                // GGA gives no per-axis accuracy, so YRms and HRms are set to zero.
                Msg.Position.Data.YRms = Msg.Position.Data.HRms = 0;
                // Adding the separation turns the geoid height into an ellipsoid height. For
                // example, 50.0 m plus 30.0 m gives 80.0 m.
                Msg.Position.Data.Blh84.H = Msg.Position.Data.Blh84.H + Msg.Position.Data.undulation;
                Msg.Position.GetNew = true;
                // Clearing the buffer stops the same sentence from being parsed again on the next
                // Analyze call.
                this.nmeaGGA = null;
            }
            // Runs on every call, whether or not a GGA sentence was waiting.
            base.Analyze();
        }

		/// <summary>
		/// Flag values that MixLog combines with bitwise OR, so each one occupies a separate bit.
		/// </summary>
		public enum SuiteLogType
		{
			GSV = 1,
			GSA = 2,
			ZDA = 4,
			GLL = 4096,
			GGA = 8192,
			VTG = 16384,
			RMC = 32768
		}
	}
}
