/*
 * Turns requests for receiver output into Trimble output-configuration commands and writes them to
 * the device port. Each method fills a list of ITrimbleSerialize commands.
 * Trimble.CreateApplicationFile turns the list into an application file, Trimble.GetAppFileCommand
 * wraps it, and the resulting bytes are sent in one Write call. MixLog chooses between NMEA
 * sentences and GSOF records using FromNmea, and it adds an all-messages-off command at the head
 * of the list. LogMixData takes the port, interval and message list from the caller instead of
 * from this.Port. LogClear sends only the all-off command.
 */
using System.Collections.Generic;
using static QUADATIA.CommunicationLibrary.Trimble;
using System.Runtime.CompilerServices;

namespace QUADATIA.CommunicationLibrary
{
    public partial class ProtocolTrimble : ProtocolGps
    {
        /// <summary>
        /// Sends one combined application file for all requests in rs. Each request's RT picks the
        /// messages to enable, and nInt picks the rate for most of them. Requests are handled in
        /// array order and nothing is de-duplicated, so a repeated RT adds another set of the same
        /// commands.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void MixLog(RequestLog[] rs)
        {
            // A null or empty array returns before anything is built, so not even the all-off
            // command is sent.
            if (rs == null || rs.Length == 0)
                return;
            List<ITrimbleSerialize> commands = new List<ITrimbleSerialize>();
            // These two variables are reused for every command created below; each one is a new
            // instance once it has been added to the list.
            CommandGSOF nmeaCommandGSOF = null;
            Command nmeaCommand = null;
            // The ALLMSG / MS_OFF entry is added before the loop, so it comes ahead of every
            // enabling command in the application file.
            nmeaCommand = new Command();
            nmeaCommand.ID = CommandTypes.ALLMSG;
            nmeaCommand.port = this.Port;
            nmeaCommand.Frequency = CommandFrequency.MS_OFF;
            commands.Add(nmeaCommand);
            // This scan runs over the whole array before the main loop because a Location request
            // must know whether an Ephemeris request appears anywhere, including later in the
            // array.
            bool hasEphemeris = false;
            for (int i = 0; i < rs.Length; i++)
            {
                if (rs[i].RT == LogData.Ephemeris)
                {
                    hasEphemeris = true;
                    break;
                }
            }
            // In NMEA mode most data types map to NMEA sentences at the requested rate.
            // BaseLocation and Ephemeris still use GSOF records.
            if (FromNmea)
            {
                RequestLog[] log = rs;
                for (int i = 0; i < log.Length; i++)
                {
                    RequestLog parameter = log[i];
                    // An onchanged request ignores the nInt it came with and is given an interval
                    // of 1. It is set before the switch so that every frequency below is computed
                    // from that value.
                    if (parameter.LT == LogType.onchanged)
                        parameter.nInt = 1;
                    switch (parameter.RT)
                    {
                        case LogData.SpeedAzi:
                            {
                                nmeaCommand = new Command();
                                nmeaCommand.ID = CommandTypes.NMEA_VTG;
                                // The interval is scaled by 1000 before
                                // Trimble.ParseCommandFrequency maps it; for example, nInt 2
                                // passes 2000.
                                nmeaCommand.Frequency = Trimble.ParseCommandFrequency(parameter.nInt * 1000);
                                nmeaCommand.port = this.Port;
                                commands.Add(nmeaCommand);
                                break;
                            }
                        case LogData.Time:
                            {
                                nmeaCommand = new Command();
                                nmeaCommand.ID = CommandTypes.NMEA_ZDA;
                                nmeaCommand.Frequency = Trimble.ParseCommandFrequency(parameter.nInt * 1000);
                                nmeaCommand.port = this.Port;
                                commands.Add(nmeaCommand);
                                break;
                            }
                        case LogData.Location:
                            {
                                // Location turns on three sentences (GGA, GGK and GST), all at the
                                // same rate taken from nInt.
                                nmeaCommand = new Command();
                                nmeaCommand.ID = CommandTypes.NMEA_GGA;
                                nmeaCommand.Frequency = Trimble.ParseCommandFrequency(parameter.nInt * 1000);
                                nmeaCommand.port = this.Port;
                                commands.Add(nmeaCommand);
                                nmeaCommand = new Command();
                                nmeaCommand.ID = CommandTypes.NMEA_GGK;
                                nmeaCommand.Frequency = Trimble.ParseCommandFrequency(parameter.nInt * 1000);
                                nmeaCommand.port = this.Port;
                                commands.Add(nmeaCommand);
                                nmeaCommand = new Command();
                                nmeaCommand.ID = CommandTypes.NMEA_GST;
                                nmeaCommand.Frequency = Trimble.ParseCommandFrequency(parameter.nInt * 1000);
                                nmeaCommand.port = this.Port;
                                commands.Add(nmeaCommand);
                                // Brief satellite info is added at a fixed 5000 only when no
                                // Ephemeris request is present, since Ephemeris adds its own
                                // satellite record. Two Location requests without Ephemeris add
                                // this record twice.
                                if (!hasEphemeris)
                                {
                                    nmeaCommandGSOF = new CommandGSOF();
                                    nmeaCommandGSOF.port = this.Port;
                                    nmeaCommandGSOF.Flag = CommandGSOF.GSOF_FLAG.SV_BRIEF_INFO;
                                    nmeaCommandGSOF.Frequency = Trimble.ParseCommandFrequency(5000);
                                    commands.Add(nmeaCommandGSOF);
                                }
                                break;
                            }
                        case LogData.BaseLocation:
                            {
                                // Base information uses a GSOF record even in NMEA mode, at the
                                // requested rate.
                                nmeaCommandGSOF = new CommandGSOF();
                                nmeaCommandGSOF.port = this.Port;
                                nmeaCommandGSOF.Flag = CommandGSOF.GSOF_FLAG.BASEINFO;
                                nmeaCommandGSOF.Frequency = Trimble.ParseCommandFrequency(parameter.nInt * 1000);
                                commands.Add(nmeaCommandGSOF);
                                break;
                            }
                        case LogData.Dop:
                            {
                                nmeaCommand = new Command();
                                nmeaCommand.ID = CommandTypes.NMEA_GSA;
                                nmeaCommand.Frequency = Trimble.ParseCommandFrequency(parameter.nInt * 1000);
                                nmeaCommand.port = this.Port;
                                commands.Add(nmeaCommand);
                                break;
                            }
                        case LogData.VGK:
                            {
                                nmeaCommand = new Command();
                                nmeaCommand.ID = CommandTypes.NMEA_VGK;
                                nmeaCommand.Frequency = Trimble.ParseCommandFrequency(parameter.nInt * 1000);
                                nmeaCommand.port = this.Port;
                                commands.Add(nmeaCommand);
                                break;
                            }
                        case LogData.Ephemeris:
                            {
                                nmeaCommandGSOF = new CommandGSOF();
                                nmeaCommandGSOF.port = this.Port;
                                // The DEabeqHaAJ field decides which satellite record is
                                // requested: SV_MUTIPLE_INFO when it is true, SV_DETAILED_INFO
                                // when it is false.
                                if (DEabeqHaAJ)
                                    nmeaCommandGSOF.Flag = CommandGSOF.GSOF_FLAG.SV_MUTIPLE_INFO;
                                else
                                    nmeaCommandGSOF.Flag = CommandGSOF.GSOF_FLAG.SV_DETAILED_INFO;
                                nmeaCommandGSOF.Frequency = Trimble.ParseCommandFrequency(parameter.nInt * 1000);
                                commands.Add(nmeaCommandGSOF);
                                break;
                            }
                        // Data types with no case here add nothing; the request is silently
                        // skipped.
                        default:
                            break;
                    }
                }
            }
            else
            {
                // In GSOF mode only Location, BaseLocation and Ephemeris produce commands.
                // SpeedAzi, Time, Dop and VGK fall to the default and are ignored. The onchanged
                // adjustment of nInt is not applied in this branch.
                RequestLog[] log = rs;
                for (int i = 0; i < log.Length; i++)
                {
                    RequestLog parameter = log[i];
                    switch (parameter.RT)
                    {
                        case LogData.Location:
                            {
                                // Location enables four GSOF records (positioning time, BLH, PDOP
                                // and sigma). All four are fixed at 1000 whatever nInt holds.
                                nmeaCommandGSOF = new CommandGSOF();
                                nmeaCommandGSOF.port = this.Port;
                                nmeaCommandGSOF.Flag = CommandGSOF.GSOF_FLAG.POSITIONING_TIME;
                                nmeaCommandGSOF.Frequency = Trimble.ParseCommandFrequency(1000);
                                commands.Add(nmeaCommandGSOF);
                                nmeaCommandGSOF = new CommandGSOF();
                                nmeaCommandGSOF.port = this.Port;
                                nmeaCommandGSOF.Flag = CommandGSOF.GSOF_FLAG.BLH;
                                nmeaCommandGSOF.Frequency = Trimble.ParseCommandFrequency(1000);
                                commands.Add(nmeaCommandGSOF);
                                nmeaCommandGSOF = new CommandGSOF();
                                nmeaCommandGSOF.port = this.Port;
                                nmeaCommandGSOF.Flag = CommandGSOF.GSOF_FLAG.PDOP;
                                nmeaCommandGSOF.Frequency = Trimble.ParseCommandFrequency(1000);
                                commands.Add(nmeaCommandGSOF);
                                nmeaCommandGSOF = new CommandGSOF();
                                nmeaCommandGSOF.port = this.Port;
                                nmeaCommandGSOF.Flag = CommandGSOF.GSOF_FLAG.SIGMA;
                                nmeaCommandGSOF.Frequency = Trimble.ParseCommandFrequency(1000);
                                commands.Add(nmeaCommandGSOF);
                                // The same rule as in NMEA mode: brief satellite info at 5000 only
                                // when no Ephemeris request is in rs.
                                if (!hasEphemeris)
                                {
                                    nmeaCommandGSOF = new CommandGSOF();
                                    nmeaCommandGSOF.port = this.Port;
                                    nmeaCommandGSOF.Flag = CommandGSOF.GSOF_FLAG.SV_BRIEF_INFO;
                                    nmeaCommandGSOF.Frequency = Trimble.ParseCommandFrequency(5000);
                                    commands.Add(nmeaCommandGSOF);
                                }
                                break;
                            }
                        case LogData.BaseLocation:
                            {
                                nmeaCommandGSOF = new CommandGSOF();
                                nmeaCommandGSOF.port = this.Port;
                                nmeaCommandGSOF.Flag = CommandGSOF.GSOF_FLAG.BASEINFO;
                                // Base information is fixed at 1000 here, unlike NMEA mode, which
                                // uses nInt.
                                nmeaCommandGSOF.Frequency = Trimble.ParseCommandFrequency(1000);
                                commands.Add(nmeaCommandGSOF);
                                break;
                            }
                        case LogData.Ephemeris:
                            {
                                nmeaCommandGSOF = new CommandGSOF();
                                nmeaCommandGSOF.port = this.Port;
                                // This branch always asks for detailed satellite info and does not
                                // read DEabeqHaAJ. The rate still comes from nInt times 1000.
                                nmeaCommandGSOF.Flag = CommandGSOF.GSOF_FLAG.SV_DETAILED_INFO;
                                nmeaCommandGSOF.Frequency = Trimble.ParseCommandFrequency(parameter.nInt * 1000);
                                commands.Add(nmeaCommandGSOF);
                                break;
                            }
                        default:
                            break;
                    }
                }
            }
            // The command list is serialized in list order, so the all-off entry stays at the
            // front. The wrapped bytes are then written out in full.
            byte[] idata = Trimble.CreateApplicationFile(commands);
            byte[] bytes = Trimble.GetAppFileCommand(idata);
            Write(bytes, 0, bytes.Length);
        }
        /// <summary>
        /// Builds NMEA sentence commands for an explicit port and one shared interval. No all-off
        /// command is added unless requestData contains Clear, and it takes effect at whatever
        /// position Clear has in the list. A null requestData makes the foreach throw a
        /// NullReferenceException. An empty list still builds, wraps and writes an application file
        /// that contains no commands.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LogMixData(int comPort, double intervalSec, List<LogDataType> requestData)
        {
            List<ITrimbleSerialize> commands = new List<ITrimbleSerialize>();
            Command command = null;
            foreach (LogDataType item in requestData)
            {
                switch (item)
                {
                    case LogDataType.Clear:
                        {
                            command = new Command();
                            command.ID = CommandTypes.ALLMSG;
                            // The cast to byte keeps only the low 8 bits of comPort in an
                            // unchecked context; for example, 257 becomes 1.
                            command.port = (byte)comPort;
                            command.Frequency = CommandFrequency.MS_OFF;
                            commands.Add(command);
                            break;
                        }
                    case LogDataType.GGA:
                        {
                            command = new Command();
                            command.ID = CommandTypes.NMEA_GGA;
                            // The seconds value is multiplied by 1000 and then truncated toward
                            // zero by the int cast. For example, 0.25 becomes 250, and 1.0009
                            // becomes 1000.
                            command.Frequency = Trimble.ParseCommandFrequency((int)(intervalSec * 1000));
                            command.port = (byte)comPort;
                            commands.Add(command);
                            break;
                        }
                    case LogDataType.GST:
                        {
                            command = new Command();
                            command.ID = CommandTypes.NMEA_GST;
                            command.Frequency = Trimble.ParseCommandFrequency((int)(intervalSec * 1000));
                            command.port = (byte)comPort;
                            commands.Add(command);
                            break;
                        }
                    case LogDataType.GSV:
                        {
                            command = new Command();
                            command.ID = CommandTypes.NMEA_GSV;
                            command.Frequency = Trimble.ParseCommandFrequency((int)(intervalSec * 1000));
                            command.port = (byte)comPort;
                            commands.Add(command);
                            break;
                        }
                    case LogDataType.RMC:
                        {
                            command = new Command();
                            command.ID = CommandTypes.NMEA_RMC;
                            command.Frequency = Trimble.ParseCommandFrequency((int)(intervalSec * 1000));
                            command.port = (byte)comPort;
                            commands.Add(command);
                            break;
                        }
                    case LogDataType.VTG:
                        {
                            command = new Command();
                            command.ID = CommandTypes.NMEA_VTG;
                            command.Frequency = Trimble.ParseCommandFrequency((int)(intervalSec * 1000));
                            command.port = (byte)comPort;
                            commands.Add(command);
                            break;
                        }
                    case LogDataType.ZDA:
                        {
                            command = new Command();
                            command.ID = CommandTypes.NMEA_ZDA;
                            command.Frequency = Trimble.ParseCommandFrequency((int)(intervalSec * 1000));
                            command.port = (byte)comPort;
                            commands.Add(command);
                            break;
                        }
                    case LogDataType.ADV:
                        {
                            command = new Command();
                            command.ID = CommandTypes.NMEA_ADV;
                            command.Frequency = Trimble.ParseCommandFrequency((int)(intervalSec * 1000));
                            command.port = (byte)comPort;
                            commands.Add(command);
                            break;
                        }
                    case LogDataType.GLL:
                        {
                            command = new Command();
                            command.ID = CommandTypes.NMEA_GLL;
                            command.Frequency = Trimble.ParseCommandFrequency((int)(intervalSec * 1000));
                            command.port = (byte)comPort;
                            commands.Add(command);
                            break;
                        }
                    case LogDataType.GSA:
                        {
                            command = new Command();
                            command.ID = CommandTypes.NMEA_GSA;
                            command.Frequency = Trimble.ParseCommandFrequency((int)(intervalSec * 1000));
                            command.port = (byte)comPort;
                            commands.Add(command);
                            break;
                        }
                    // Entries with no case here, including repeated ones, add nothing; each
                    // matching entry adds its own command, so duplicates are kept.
                    default:
                        break;
                }
            }
            // The list is turned into the application file and its wrapper exactly as in MixLog.
            // The bytes written do not depend on what follows, only on the commands collected
            // above.
            byte[] idata = Trimble.CreateApplicationFile(commands);
            byte[] bytes = Trimble.GetAppFileCommand(idata);
            string transStr = string.Empty;
            for (int i = 0; i < bytes.Length; i++)
                transStr += bytes[i].ToString("X2") + " ";
            int strLen = transStr.Length;
            Write(bytes, 0, bytes.Length);
        }
        /// <summary>
        /// Sends a single ALLMSG / MS_OFF command on this.Port. This is the same entry MixLog
        /// places at the head of its list, sent here on its own without enabling anything.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LogClear()
        {
            List<ITrimbleSerialize> commands = new List<ITrimbleSerialize>();
            Command command = new Command();
            command.ID = CommandTypes.ALLMSG;
            command.Frequency = CommandFrequency.MS_OFF;
            command.port = this.Port;
            commands.Add(command);
            byte[] appFile = Trimble.CreateApplicationFile(commands);
            byte[] bytes = Trimble.GetAppFileCommand(appFile);
            Write(bytes, 0, bytes.Length);
        }
    }
}
