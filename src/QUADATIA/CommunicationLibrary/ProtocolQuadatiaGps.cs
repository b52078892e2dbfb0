/*
 * Talks to a GNSS receiver over a command-and-reply protocol: it reads its ID, work mode,
 * intervals and full setting block into the shared Setting object, and writes mode, interval and
 * setting blocks back. Each command is built by ConstructCommand from a stored command string plus
 * a payload and sent with SendQuadatiaCommand, whose reply lands in the single receiveBuffer. The
 * parsers then read fixed byte positions from that buffer, starting at index 6. The setting block
 * comes in two layouts, told apart by the first reply byte. ReadReceiverSetting records which
 * layout it saw in snLen, and WriteReceiverSetting later uses that to choose the command.
 */
namespace QUADATIA.CommunicationLibrary
{
    using System.Windows.Forms;

    public partial class ProtocolQuadatiaGps : Protocol<QUADATIA.CommunicationLibrary.QuadatiaGpsData>
    {
        /// <summary>
        /// Reply buffer shared by every send in this class; each SendQuadatiaCommand call
        /// overwrites it, so a reply must be parsed before the next command is sent.
        /// </summary>
        private byte[] receiveBuffer;
        private bool isConnectCors;
        /// <summary>
        /// Serial number length found by ReadReceiverSetting: 8 for the newer setting layout, 7 for
        /// the older one, and 0 until a read has succeeded.
        /// </summary>
        private int snLen;
        public static bool SupportQuadatiaCommand;
        public static bool ThisIsNewGC;

        public int SNLen
        {
            get
            {
                return this.snLen;
            }
        }

        /// <summary>
        /// Setting, AT_Command and WirelessData return the objects held by Msg, so changes made
        /// through them affect that shared state.
        /// </summary>
        public QuadatiaGpsSetting Setting
        {
            get
            {
                return Msg.Setting;
            }
        }

        public AT_Command AT_Command
        {
            get
            {
                return Msg.AT_Command;
            }
        }

        public WirelessSetting WirelessData
        {
            get
            {
                return Msg.WirelessData;
            }
            private set
            {
                Msg.WirelessData = value;
            }
        }

        public bool IsConnectCors
        {
            get
            {
                return this.isConnectCors;
            }
            private set
            {
                this.isConnectCors = value;
            }
        }

        /// <summary>
        /// Runs three reads in a fixed order and stops at the first one that fails, logging which
        /// step it was; later steps are skipped, so Setting may be only partly refreshed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ReadReceiverInfo()
        {
            if (!this.GetID())
            {
                Logger.Write(Messages.ReadIdFailed);
                return false;
            }
            if (!this.ReadWorkMode())
            {
                Logger.Write(Messages.ReadWorkModeFailed);
                return false;
            }
            if (!this.ReadIntervals())
            {
                Logger.Write(Messages.ReadIntervalFailed);
                return false;
            }
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ReadWorkMode()
        {
            byte[] command = ConstructCommand(StringStore.Get(3590), new byte[0]);
            if (!this.SendQuadatiaCommand(command, this.receiveBuffer, 1500, 500))
            {
                return false;
            }
            // Byte 6 is the first payload byte of the reply; the value packs work mode and data
            // link together.
            switch (this.receiveBuffer[6])
            {
                case 0:
                    this.Setting.DataLink = DataLinKMode.GPRS;
                    this.Setting.Mode = WorkMode.BaseStation;
                    break;

                case 1:
                    this.Setting.DataLink = DataLinKMode.OuterDataLink;
                    this.Setting.Mode = WorkMode.BaseStation;
                    break;

                case 2:
                    this.Setting.DataLink = DataLinKMode.InnerUHF;
                    this.Setting.Mode = WorkMode.RoverStation;
                    break;

                case 3:
                    this.Setting.DataLink = DataLinKMode.GPRS;
                    this.Setting.Mode = WorkMode.RoverStation;
                    break;

                // Static mode carries no data link, so DataLink keeps whatever value it had. A raw
                // 6 or any value above 7 matches no case and leaves both Mode and DataLink
                // unchanged.
                case 4:
                    this.Setting.Mode = WorkMode.StaticStation;
                    break;

                case 5:
                    this.Setting.DataLink = DataLinKMode.OuterDataLink;
                    this.Setting.Mode = WorkMode.RoverStation;
                    break;

                case 7:
                    this.Setting.DataLink = DataLinKMode.InnerUHF;
                    this.Setting.Mode = WorkMode.BaseStation;
                    break;
            }
            // Only the low four bits hold the interval, e.g. a byte of 0x25 gives 5; the angle
            // byte is in tenths, so 125 becomes 12.5.
            this.Setting.GPSInterval = this.receiveBuffer[8] & 15;
            this.Setting.Angle = this.receiveBuffer[7] / 10d;
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ReadIntervals()
        {
            byte[] command = ConstructCommand(StringStore.Get(3602), new byte[0]);
            if (!this.SendQuadatiaCommand(command, this.receiveBuffer, 1500, 500))
            {
                return false;
            }
            // Both intervals are taken as raw byte values, 0 to 255.
            this.Setting.UploadInterval = this.receiveBuffer[6];
            this.Setting.RecordInterval = this.receiveBuffer[7];
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ApplyWorkMode()
        {
            // Both writes always run, since they are called before the results are combined; the
            // method returns true only when both report success.
            bool intervalSent = this.WriteGpsInterval();
            bool modeSent = this.WriteWorkMode();
            if (intervalSent)
            {
                return modeSent;
            }
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool WriteGpsInterval()
        {
            byte[] buffer = new byte[1];
            // The cast keeps only the low byte, so an interval of 260 would be sent as 4.
            buffer[0] = (byte) this.Setting.GPSInterval;
            byte[] command = ConstructCommand(StringStore.Get(3614), buffer);
            // Sent without waiting for a reply, so this method reports success whatever the
            // receiver does.
            this.Write(command, 0, command.Length);
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool WriteWorkMode()
        {
            byte[] buffer = new byte[1];
            // Base station with the internal UHF link uses code 7, as reading maps raw 7 to that
            // pair; any combination not listed leaves the byte at zero, which the
            // receiver reads as base station with GPRS.
            switch (this.Setting.Mode)
            {
                // Here mode and link are packed into one code, unlike WriteReceiverSetting, which
                // sends the enum values separately.
                case WorkMode.RoverStation:
                    switch (this.Setting.DataLink)
                    {
                        case DataLinKMode.OuterDataLink:
                            buffer[0] = 5;
                            break;

                        case DataLinKMode.InnerUHF:
                            buffer[0] = 2;
                            break;

                        case DataLinKMode.GPRS:
                            buffer[0] = 3;
                            break;
                    }
                    break;

                case WorkMode.StaticStation:
                    buffer[0] = 4;
                    break;

                case WorkMode.BaseStation:
                    switch (this.Setting.DataLink)
                    {
                        case DataLinKMode.GPRS:
                            buffer[0] = 0;
                            break;

                        case DataLinKMode.OuterDataLink:
                            buffer[0] = 1;
                            break;

                        case DataLinKMode.InnerUHF:
                            buffer[0] = 7;
                            break;
                    }
                    break;
            }
            byte[] command = ConstructCommand(StringStore.Get(3626), buffer);
            return this.SendQuadatiaCommand(command, this.receiveBuffer, 1500, 500);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ReservedCheckA()
        {
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ReservedCheckB()
        {
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ReservedFlag(bool value)
        {
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ReservedQuery()
        {
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ReservedValue(int value)
        {
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ReadReceiverSetting()
        {
            byte[] command = ConstructCommand(StringStore.Get(3638), new byte[0]);
            if (!this.SendQuadatiaCommand(command, this.receiveBuffer, 1500, 500))
            {
                return false;
            }
            // Payload data starts at byte 6 of every reply parsed in this class.
            int start = 6;
            // A zero first payload byte marks the newer layout; the full block is then fetched
            // with a second command, whose reply replaces the first one in receiveBuffer.
            bool newFormat = this.receiveBuffer[start] == 0;
            if (newFormat)
            {
                this.snLen = 8;
                command = ConstructCommand(StringStore.Get(3650), new byte[0]);
                if (!this.SendQuadatiaCommand(command, this.receiveBuffer, 4000, 2000))
                {
                    return false;
                }
            }
            else
            {
                this.snLen = 7;
            }
            // Each serial byte becomes one char. For example, with the old layout bytes 6 to 12
            // form the serial; with the new layout bytes 6 to 13 do.
            this.Setting.SerialNumber = string.Empty;
            for (int index = start; index < start + this.snLen; index++)
            {
                QuadatiaGpsSetting setting = this.Setting;
                setting.SerialNumber = setting.SerialNumber + (char) this.receiveBuffer[index];
            }
            // Old layout: offset 13, so Dop is at byte 13 and GPSAntenna at byte 22. New layout:
            // offset 14, so Dop is at byte 19, Mode at 29 and GPSAntenna at 35.
            int offset = start + this.snLen;
            byte skyBaud;
            if (newFormat)
            {
                this.Setting.Dop = this.receiveBuffer[offset + 5] / 10d;
                this.Setting.Angle = this.receiveBuffer[offset + 6] / 10d;
                this.Setting.BoardType = (GPSBordType) this.receiveBuffer[offset + 9];
                // Mode and DataLink are cast directly from their bytes, not decoded through the
                // packed codes used by ReadWorkMode.
                this.Setting.Mode = (WorkMode) this.receiveBuffer[offset + 15];
                this.Setting.DataLink = (DataLinKMode) this.receiveBuffer[offset + 16];
                this.Setting.DiffFormat = this.receiveBuffer[offset + 17];
                this.Setting.GPSInterval = this.receiveBuffer[offset + 18];
                this.Setting.UploadInterval = this.receiveBuffer[offset + 19];
                this.Setting.RecordInterval = this.receiveBuffer[offset + 20];
                this.Setting.GPSAntenna = this.receiveBuffer[offset + 21];
                // The sky baud byte sits at offset + 34, which is byte 48. If the buffer cannot
                // hold it, the method still succeeds and SkyBaud keeps its previous value.
                if (this.receiveBuffer.Length < offset + 35)
                {
                    return true;
                }
                skyBaud = this.receiveBuffer[offset + 34];
            }
            else
            {
                this.Setting.Dop = this.receiveBuffer[offset] / 10d;
                this.Setting.Angle = this.receiveBuffer[offset + 1] / 10d;
                this.Setting.BoardType = (GPSBordType) this.receiveBuffer[offset + 2];
                this.Setting.Mode = (WorkMode) this.receiveBuffer[offset + 3];
                this.Setting.DataLink = (DataLinKMode) this.receiveBuffer[offset + 4];
                this.Setting.DiffFormat = this.receiveBuffer[offset + 5];
                this.Setting.GPSInterval = this.receiveBuffer[offset + 6];
                this.Setting.UploadInterval = this.receiveBuffer[offset + 7];
                this.Setting.RecordInterval = this.receiveBuffer[offset + 8];
                this.Setting.GPSAntenna = this.receiveBuffer[offset + 9];
                // In the old layout the sky baud byte is at the fixed index 35, which equals
                // offset + 22.
                if (this.receiveBuffer.Length < 36)
                {
                    return true;
                }
                skyBaud = this.receiveBuffer[35];
            }
            // Only 1 and 2 are taken as they are; any other value, including 0, is replaced by
            // HIGH.
            if ((skyBaud == 1) || (skyBaud == 2))
            {
                this.Setting.SkyBaud = (SkyBaute) skyBaud;
            }
            else
            {
                this.Setting.SkyBaud = SkyBaute.HIGH;
            }
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool WriteReceiverSetting()
        {
            // The first four payload bytes carry Mode, DataLink, DiffFormat and GPSInterval in the
            // same order the old layout stores them; positions 4 and 6 are always sent as 0xff.
            byte[] buffer = new byte[7];
            buffer[0] = (byte) this.Setting.Mode;
            buffer[1] = (byte) this.Setting.DataLink;
            buffer[2] = (byte) this.Setting.DiffFormat;
            buffer[3] = (byte) this.Setting.GPSInterval;
            buffer[4] = 0xff;
            buffer[5] = (byte) this.Setting.SkyBaud;
            buffer[6] = 0xff;
            // The command must match the layout seen by the last ReadReceiverSetting. If no read
            // has succeeded, snLen is 0 and the old-layout command is used.
            if (this.snLen == 8)
            {
                byte[] newCommand = ConstructCommand(StringStore.Get(3650), buffer);
                // The setting-block commands pass 4000 and 2000 to SendQuadatiaCommand, larger
                // than the 1500 and 500 used for single-value reads.
                return this.SendQuadatiaCommand(newCommand, this.receiveBuffer, 4000, 2000);
            }
            byte[] command = ConstructCommand(StringStore.Get(3638), buffer);
            return this.SendQuadatiaCommand(command, this.receiveBuffer, 4000, 2000);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool SetV8SkyBuate()
        {
            // Builds the same payload as WriteReceiverSetting but always sends the old-layout
            // command, whatever snLen holds.
            byte[] buffer = new byte[7];
            buffer[0] = (byte) this.Setting.Mode;
            buffer[1] = (byte) this.Setting.DataLink;
            buffer[2] = (byte) this.Setting.DiffFormat;
            buffer[3] = (byte) this.Setting.GPSInterval;
            buffer[4] = 0xff;
            buffer[5] = (byte) this.Setting.SkyBaud;
            buffer[6] = 0xff;
            byte[] command = ConstructCommand(StringStore.Get(3638), buffer);
            return this.SendQuadatiaCommand(command, this.receiveBuffer, 4000, 2000);
        }
    }
}
