/*
 * Drives a GNSS receiver over a text command link and parses what it sends back. SearchOne scans
 * the shared receive buffer for binary blocks that start with '$' '@'. It checks each block's
 * header, length and CRC, stamps Msg.Time from the block's week and millisecond fields, and parks
 * the payload in BlockBuf; everything else is left for the base class. Analyze reads the pending
 * GGA sentence into time and position, runs base.Analyze, decodes the parked blocks into
 * per-satellite SNR and base position, and then empties BlockBuf so each block is used once. Most
 * configuration methods send a command through SendCommand with the command prefixed by CRLF as
 * the reply pattern, and many finish by sending "Nmo,DGPS".
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using QUADATIA.Data;
using QUADATIA.CommunicationLibrary.Time;
using QUADATIA.CommunicationLibrary.Properties;
namespace QUADATIA.CommunicationLibrary
{
	/// <summary>
	/// Receiver protocol built on ProtocolGps. Parsed values go into the data object reached
	/// through Msg, and SearchOne and Analyze share the BlockBuf slots.
	/// </summary>
	public class ProtocolSeptentrio : ProtocolGps
	{
		/// <summary>
		/// Output intervals for stream commands. Callers use ParseCommandFrequency(...).ToString(),
		/// which gives the member name rather than the byte value, so a 1 s interval puts "sec1"
		/// into the command text.
		/// </summary>
		public enum CommandFrequency : byte
		{
			off = 0,
			msec10 = 1,
			msec20 = 2,
			msec40 = 3,
			msec50 = 4,
			msec100 = 5,
			msec200 = 6,
			msec500 = 7,
			sec1 = 8,
			sec2 = 9,
			sec5 = 10,
			sec10 = 11,
			sec15 = 12,
			sec30 = 13,
			sec60 = 14,
			min2 = 15,
			min5 = 16,
			min10 = 17,
			min15 = 18,
			min30 = 19,
			min60 = 20
		}

		/// <summary>
		/// Accepted block IDs, compared after masking to the low 13 bits. The position of an ID
		/// here is the index into BlockLengthAllow and BlockBuf, so the three arrays must keep the
		/// same length and order.
		/// </summary>
		private ushort[] BlockIdAllow = { 4096, 4097, 4015, 4100, 4109 };
		/// <summary>
		/// Maximum total block length per ID, counting the 8-byte header. For example, ID 4100
		/// (index 3) is accepted only when 14 &lt;= Length &lt;= 50.
		/// </summary>
		private ushort[] BlockLengthAllow = { 182, 386, 4198, 50, 146 };
		/// <summary>
		/// Holds the bytes after the 14-byte prefix of the latest good block of each ID. SearchOne
		/// writes these slots, and Analyze reads them and resets them to null. A second block with
		/// the same ID arriving before Analyze replaces the first.
		/// </summary>
		private byte[][] BlockBuf = { null, null, null, null, null };
		/// <summary>
		/// CRC lookup table with 256 entries. NextCrc16 indexes it with the accumulator's high byte
		/// XOR the data byte, so the index always falls in 0..255.
		/// </summary>
		private static ushort[] _Crc16Table = { 
					0x0000, 0x1021, 0x2042, 0x3063, 0x4084, 0x50a5, 0x60c6, 0x70e7,
					0x8108, 0x9129, 0xa14a, 0xb16b, 0xc18c, 0xd1ad, 0xe1ce, 0xf1ef,
					0x1231, 0x0210, 0x3273, 0x2252, 0x52b5, 0x4294, 0x72f7, 0x62d6,
					0x9339, 0x8318, 0xb37b, 0xa35a, 0xd3bd, 0xc39c, 0xf3ff, 0xe3de,
					0x2462, 0x3443, 0x0420, 0x1401, 0x64e6, 0x74c7, 0x44a4, 0x5485,
					0xa56a, 0xb54b, 0x8528, 0x9509, 0xe5ee, 0xf5cf, 0xc5ac, 0xd58d,
					0x3653, 0x2672, 0x1611, 0x0630, 0x76d7, 0x66f6, 0x5695, 0x46b4,
					0xb75b, 0xa77a, 0x9719, 0x8738, 0xf7df, 0xe7fe, 0xd79d, 0xc7bc,
					0x48c4, 0x58e5, 0x6886, 0x78a7, 0x0840, 0x1861, 0x2802, 0x3823,
					0xc9cc, 0xd9ed, 0xe98e, 0xf9af, 0x8948, 0x9969, 0xa90a, 0xb92b,
					0x5af5, 0x4ad4, 0x7ab7, 0x6a96, 0x1a71, 0x0a50, 0x3a33, 0x2a12,
					0xdbfd, 0xcbdc, 0xfbbf, 0xeb9e, 0x9b79, 0x8b58, 0xbb3b, 0xab1a,
					0x6ca6, 0x7c87, 0x4ce4, 0x5cc5, 0x2c22, 0x3c03, 0x0c60, 0x1c41,
					0xedae, 0xfd8f, 0xcdec, 0xddcd, 0xad2a, 0xbd0b, 0x8d68, 0x9d49,
					0x7e97, 0x6eb6, 0x5ed5, 0x4ef4, 0x3e13, 0x2e32, 0x1e51, 0x0e70,
					0xff9f, 0xefbe, 0xdfdd, 0xcffc, 0xbf1b, 0xaf3a, 0x9f59, 0x8f78,
					0x9188, 0x81a9, 0xb1ca, 0xa1eb, 0xd10c, 0xc12d, 0xf14e, 0xe16f,
					0x1080, 0x00a1, 0x30c2, 0x20e3, 0x5004, 0x4025, 0x7046, 0x6067,
					0x83b9, 0x9398, 0xa3fb, 0xb3da, 0xc33d, 0xd31c, 0xe37f, 0xf35e,
					0x02b1, 0x1290, 0x22f3, 0x32d2, 0x4235, 0x5214, 0x6277, 0x7256,
					0xb5ea, 0xa5cb, 0x95a8, 0x8589, 0xf56e, 0xe54f, 0xd52c, 0xc50d,
					0x34e2, 0x24c3, 0x14a0, 0x0481, 0x7466, 0x6447, 0x5424, 0x4405,
					0xa7db, 0xb7fa, 0x8799, 0x97b8, 0xe75f, 0xf77e, 0xc71d, 0xd73c,
					0x26d3, 0x36f2, 0x0691, 0x16b0, 0x6657, 0x7676, 0x4615, 0x5634,
					0xd94c, 0xc96d, 0xf90e, 0xe92f, 0x99c8, 0x89e9, 0xb98a, 0xa9ab,
					0x5844, 0x4865, 0x7806, 0x6827, 0x18c0, 0x08e1, 0x3882, 0x28a3,
					0xcb7d, 0xdb5c, 0xeb3f, 0xfb1e, 0x8bf9, 0x9bd8, 0xabbb, 0xbb9a,
					0x4a75, 0x5a54, 0x6a37, 0x7a16, 0x0af1, 0x1ad0, 0x2ab3, 0x3a92,
					0xfd2e, 0xed0f, 0xdd6c, 0xcd4d, 0xbdaa, 0xad8b, 0x9de8, 0x8dc9,
					0x7c26, 0x6c07, 0x5c64, 0x4c45, 0x3ca2, 0x2c83, 0x1ce0, 0x0cc1,
					0xef1f, 0xff3e, 0xcf5d, 0xdf7c, 0xaf9b, 0xbfba, 0x8fd9, 0x9ff8,
					0x6e17, 0x7e36, 0x4e55, 0x5e74, 0x2e93, 0x3eb2, 0x0ed1, 0x1ef0
			};

		/// <summary>
		/// Doubles the inherited MyBufCapacity. Unlike the other constructor, this one passes no
		/// data object to the base class.
		/// </summary>
		public ProtocolSeptentrio()
		{
			MyBufCapacity = MyBufCapacity * 2;
		}

		/// <summary>
		/// Gives the base a new SeptentrioData, which Msg casts _msg back to. It also doubles
		/// MyBufCapacity; SearchOne keeps a block in the buffer until all Length bytes are there,
		/// which can be up to 4198 for ID 4015.
		/// </summary>
		public ProtocolSeptentrio(ICommunication comm)
			: base(new SeptentrioData(), comm)
		{
			MyBufCapacity = MyBufCapacity * 2;
		}
		/// <summary>
		/// A new array is built on every read, so callers may change it freely.
		/// </summary>
		public override RefType[] SupportRefType
		{
			get
			{
				RefType[] types = new RefType[3];
				types[0] = RefType.RTCM23;
				types[1] = RefType.RTCM30;
				types[2] = RefType.CMR;

				return types;
			}
		}

		/// <summary>
		/// Uses the 'as' cast, so this is null if _msg holds some other type.
		/// </summary>
		private SeptentrioData Msg
		{
			get
			{
				return _msg as SeptentrioData;
			}
		}

		/// <summary>
		/// Sends the Resources.Com_SBF command before the base initialisation runs.
		/// </summary>
		public override void Initialize()
		{
			WriteLine(Resources.Com_SBF);

			base.Initialize();
		}
		/// <summary>
		/// The link counts as up only when the reply matches the pattern "SBS".
		/// </summary>
		public override bool TestConnect()
		{
			System.Text.RegularExpressions.Match match = SendCommand("SSSSSSSSSS", "SBS", RegexOptions.Compiled, 1, 500);

			return match.Success;
		}

		/// <summary>
		/// Folds one byte into the running CRC. The accumulator is shifted left 8, with the top
		/// byte dropped by the ushort cast, and XORed with the table entry at (high byte XOR c).
		/// </summary>
		private static ushort NextCrc16(ushort CRCaccum, byte c)
		{
			return (ushort)((CRCaccum << 8) ^ _Crc16Table[(CRCaccum >> 8) ^ c]);
		}

		/// <summary>
		/// Starts at 0 and folds in the first count bytes in order. A count of 0 returns 0, and a
		/// count larger than the array throws. SearchOne compares this value with the CRC field in
		/// the block header.
		/// </summary>
		public static ushort CalculateBlockCRC16(byte[] bufout, int count)
		{
			ushort CRCvalue = 0;

			for (int i = 0; i < count; i++)
			{
				CRCvalue = NextCrc16(CRCvalue, bufout[i]);
			}
			return CRCvalue;
		}

		/// <summary>
		/// Shifts two receiver PRN ranges and leaves every other number alone. For example, 38..61
		/// become 65..88 (40 gives 67), and 120..138 become 33..51 (120 gives 33).
		/// </summary>
		protected int GetStandardPrn(int prn)
		{
			if (prn >= 38 && prn <= 61)
			{
				return prn + 27;
			}
			else if (prn >= 120 && prn <= 138)
			{
				// The assignment only changes the local parameter; the returned value is prn - 87.
				return prn -= 87;
			}
			else
			{
				return prn;
			}
		}

		/// <summary>
		/// A two-state scan. State 0 looks for '$' and remembers its position in k. State 1 checks
		/// whether the next byte is '@', and either way goes back to state 0 afterwards. Accepted,
		/// rejected and bad-CRC blocks are cut out of buf in place, so i is re-aimed after each
		/// removal rather than simply advanced.
		/// </summary>
		public override void SearchOne(List<byte> buf)
		{
			int i = 0;
			int j = 0;
			int k = 0;

			while (i < buf.Count)
			{
				// Stops when fewer than 10 bytes remain from i on, so a sync pattern near the tail
				// waits for more data on a later call.
				if (buf.Count - i < 10)
				{
					break;
				}

				switch (j)
				{
					case 0:
					default:
						if (buf[i] == '$')
						{
							j = 1;
							k = i;
						}
						break;

					case 1:
						j = 0;
						if (buf[i] == '@') //sync2  sbf
						{
							// If the header or, further down, the whole block has not fully
							// arrived, the bytes are left in buf and control passes to the base
							// scanner at once.
							if (buf.Count - k < 8)
							{
								base.SearchOne(buf);
								return;
							}
							byte[] header = new byte[8];
							buf.CopyTo(k, header, 0, 8);
							// Header layout: bytes 0-1 are the sync pattern, 2-3 the CRC, 4-5 the
							// ID and 6-7 the total length. All fields are read with BitConverter
							// in host byte order.
							ushort CRC = BitConverter.ToUInt16(header, 2);
							ushort Id = BitConverter.ToUInt16(header, 4);
							// Only the low 13 bits pick the block type, so raw IDs 0x1000 and
							// 0x3000 both give 4096.
							ushort IdMain = (ushort)(Id & 0x1FFF);//取低13位
							ushort Length = BitConverter.ToUInt16(header, 6);

							// Length is counted from k and includes the header, so the block is
							// complete once buf holds Length bytes from the '$'.
							if (buf.Count - k < Length)
							{
								base.SearchOne(buf);
								return;
							}

							// This index selects the matching slot in BlockLengthAllow and
							// BlockBuf.
							int index = Array.IndexOf(BlockIdAllow, IdMain);

							if (index == -1)
							{
								// For an unknown ID only the 8 header bytes are dropped.
								// 'continue' skips the i += 1, so the scan looks again at position
								// i, which now holds a later byte.
								buf.RemoveRange(k, 8);
								continue;
							}
							else if (Length < 14 || Length > BlockLengthAllow[index])
							{
								// If the length is too short to hold the 14-byte prefix, or longer
								// than allowed for this ID, only the header is dropped and the
								// body bytes are scanned as ordinary data.
								buf.RemoveRange(k, 8);
							}
							else
							{
								///SBF帧: SBF Block是通过Id为块头的(4096, 4097, 4015, 4100, 4109)来判断的, 
								///crc校验从Header的第4bytes开始,一直到整个Block的结束为止
								int len = Length - 4;
								// block_b starts at the ID field, so block_b[4..7] are block bytes
								// 8..11 and block_b[8..9] are bytes 12..13.
								byte[] block_b = new byte[len];

								buf.CopyTo(k + 4, block_b, 0, len);

								ushort compCrc = CalculateBlockCRC16(block_b, len);
								if (compCrc != CRC)
								{
									// On a CRC mismatch the whole claimed block is removed, and
									// the scan then carries on from the next index.
									buf.RemoveRange(k, Length);
								}
								else
								{
									//ReceiverTime
									uint msec = BitConverter.ToUInt32(block_b, 4);
									uint week = BitConverter.ToUInt16(block_b, 8);
									// The check is true only when a field equals its type's
									// maximum. Such blocks lose just their 14-byte prefix, and the
									// scan restarts at i without advancing.
									if (msec >= uint.MaxValue || week >= ushort.MaxValue)
									{
										buf.RemoveRange(k, 14);
										continue;
									}
									// This is an integer division done before the conversion to
									// double, so only whole seconds remain. For example, 345600500
									// ms gives 345600, and time.ds stays 0.
									double rcv_gps_seconds = msec / 1000;

									TimeTrans.GPStime time = new TimeTrans.GPStime();
									time.s = (int)rcv_gps_seconds;
									time.ds = rcv_gps_seconds - time.s;
									time.wn = (int)week;
									TimeTrans.UTCtime t1 = TimeTrans.GPSTime2CMTime(time);
									// The date and time from the week and seconds become Msg.Time,
									// with no sub-second part. Analyze later takes only the date
									// from this value.
									Msg.Time.Data = new DateTime((int)t1.Y, (int)t1.M, (int)t1.D, (int)(t1.H), (int)t1.Min, (int)t1.s);
									Msg.Time.GetNew = true;
									// Keeps the bytes after the 14-byte prefix (8 header bytes, 4
									// msec bytes and 2 week bytes). This length is never negative
									// because Length >= 14 was checked above.
									BlockBuf[index] = new byte[Length - 14];
									buf.CopyTo(k + 14, BlockBuf[index], 0, Length - 14);
									buf.RemoveRange(k, Length);
									// After the removal, later bytes shift down to k. Setting i =
									// k - 1 means the i += 1 below resumes scanning exactly there.
									i = k - 1;
								}
							}
						}
						break;
				}

				i += 1;
			}

			// Whatever is left, including an incomplete block, goes to the base class's scan.
			base.SearchOne(buf);
		}

		/// <summary>
		/// The order matters. The GGA sentence is parsed first and takes its date from the Msg.Time
		/// that SearchOne set, then base.Analyze runs, then the buffered blocks are decoded.
		/// BlockBuf is cleared at the end.
		/// </summary>
		public override void Analyze()
		{
			bool getNew = false;
			string str = null;
			string[] words = null;
			int year = 1981, month = 1, day = 1, hour = 0, minute = 0, second = 0, ms = 0;
			bool timeValid = false;
			bool nextDay = false;
			int index = 0;

			//Position解析
			if (nmeaGGA != null)
			{
				string s = Encoding.ASCII.GetString(nmeaGGA, 0, nmeaGGA.Length);
				str = s;
				// Splitting on ',' and '*' makes the checksum a separate field. Standard GGA
				// positions are used: 1 time, 2-5 latitude and longitude with hemispheres, 6
				// quality, 7 satellites, 8 HDOP, 9 altitude, 11 geoid separation, 13 differential
				// age, 14 station ID. A sentence with fewer than 15 fields throws at words[14].
				words = s.Split(",*".ToCharArray());

				// Parses hhmmss.ss from field 1. For "123519.50" this gives 12:35:19 and ms =
				// (19.5 - 19) * 1000 + 0.1 = 500.1, which truncates to 500. The 0.1 keeps values
				// like 0.4999 from dropping a millisecond.
				if (words[1] != string.Empty)
				{
					//Time
					hour = (int)MyParse(words[1].Substring(0, 2));
					minute = (int)MyParse(words[1].Substring(2, 2));
					second = (int)MyParse(words[1].Substring(4));
					ms = (int)((MyParse(words[1].Substring(4)) - second) * 1000 + 0.1);

					// GGA carries only the time of day, so the year, month and day come from the
					// block time stamp stored by SearchOne.
					year = Msg.Time.Data.Year;
					month = Msg.Time.Data.Month;
					day = Msg.Time.Data.Day;
					timeValid = true;

					// Each out-of-range part is replaced and timeValid is cleared. The DateTime is
					// still built, but Time.GetNew is not raised for it. The limits let hour 24,
					// minute 60, second 60 and ms 1000 through for the carry step below.
					if (year < 1981)
					{
						year = 1981;
						timeValid = false;
					}
					if (year > 2100)
					{
						year = 2100;
						timeValid = false;
					}
					if (month < 1)
					{
						month = 1;
						timeValid = false;
					}
					if (month > 12)
					{
						month = 12;
						timeValid = false;
					}
					if (day < 1)
					{
						day = 1;
						timeValid = false;
					}
					if (day > 31)
					{
						day = 20;
						timeValid = false;
					}
					if (hour < 0)
					{
						hour = 0;
						timeValid = false;
					}
					if (hour > 24)
					{
						hour = 20;
						timeValid = false;
					}
					if (minute < 0)
					{
						minute = 0;
						timeValid = false;
					}
					if (minute > 60)
					{
						minute = 20;
						timeValid = false;
					}
					if (second < 0)
					{
						second = 0;
						timeValid = false;
					}
					if (second > 60)
					{
						second = 20;
						timeValid = false;
					}
					if (ms < 0)
					{
						ms = 0;
						timeValid = false;
					}
					if (ms > 1000)
					{
						ms = 20;
						timeValid = false;
					}

					nextDay = false;
					// The carries run in order from ms up to hour. For example, 23:59:59 with ms
					// 1000 becomes hour 24, which turns into 00:00:00 with nextDay set, and
					// AddDays(1) then moves the date forward.
					if (ms == 1000)
					{
						ms = 0;
						second++;
					}
					if (second == 60)
					{
						second = 0;
						minute++;
					}
					if (minute == 60)
					{
						minute = 0;
						hour++;
					}
					if (hour == 24)
					{
						hour = 0;
						nextDay = true;
					}

					Msg.Time.Data = new DateTime(year, month, day, hour, minute, second, ms);
					if (nextDay)
					{
						Msg.Time.Data = Msg.Time.Data.AddDays(1);
					}
					if (timeValid)
					{
						Msg.Time.GetNew = true;
					}
				}

				//纬度
				if (words[2] != string.Empty)
				{
					// Field 2 is read as DDMM text into Blh84.B and negated for 'S' or 's'. An
					// empty field sets the latitude to 0.
					Dms.FromString(words[2], Dms.StringType.DDMM, true, out Msg.Position.Data.Blh84.B);
					if (words[3] == "S" || words[3] == "s")
					{
						Msg.Position.Data.Blh84.B *= -1;
					}
				}
				else
				{
					Msg.Position.Data.Blh84.B = 0;
				}

				//经度
				if (words[4] != string.Empty)
				{
					// Longitude is handled the same way from fields 4 and 5, negated for 'W' or
					// 'w', and set to 0 when empty.
					Dms.FromString(words[4], Dms.StringType.DDMM, false, out Msg.Position.Data.Blh84.L);
					if (words[5] == "W" || words[5] == "w")
					{
						Msg.Position.Data.Blh84.L *= -1;
					}
				}
				else
				{
					Msg.Position.Data.Blh84.L = 0;
				}

				//高度值
				Msg.Position.Data.Blh84.H = (words[9] == String.Empty) ? 0 : Trans.ParseDouble(words[9]);

				// Maps the GGA quality field. Empty, "4" and "5" give FloatRtk; "1" gives
				// SingleGPS; "2" gives DiffGPS; "6" and "9" give SPP; "3" and "8" give Inertial;
				// "7" gives RtkFloat; anything else gives Invalid.
				switch (words[6])
				{
					case "":
					case "5":
					case "4":
						{
							//根据config文件需要，暂时处理为浮动解
							Msg.Position.Data.PositionType = GpsPositionType.FloatRtk;
						}
						break;
					case "8":
						{
							Msg.Position.Data.PositionType = GpsPositionType.Inertial;
						}
						break;
					case "6":
						{
							Msg.Position.Data.PositionType = GpsPositionType.SPP;
						}
						break;
					case "2":
						{
							Msg.Position.Data.PositionType = GpsPositionType.DiffGPS;
						}
						break;
					case "1":
						{
							Msg.Position.Data.PositionType = GpsPositionType.SingleGPS;
						}
						break;
					case "9":
						{
							Msg.Position.Data.PositionType = GpsPositionType.SPP;
						}
						break;
					case "7":
						{
							Msg.Position.Data.PositionType = GpsPositionType.RtkFloat;
						}
						break;
					case "3":
						{
							Msg.Position.Data.PositionType = GpsPositionType.Inertial;
						}
						break;
					default:
						{
							Msg.Position.Data.PositionType = GpsPositionType.Invalid;
						}
						break;
				}

				if (Msg.Position.Data.PositionType == GpsPositionType.DiffGPS ||
					Msg.Position.Data.PositionType == GpsPositionType.SingleGPS ||
					Msg.Position.Data.PositionType == GpsPositionType.SPP)
				{
					// The satellite count is taken only for these three types; for the others
					// SharedNum keeps its previous value.
					Msg.Position.Data.SharedNum = (int)MyParse(words[7]);
				}

				Msg.Position.Data.XRms = MyParse(words[8]);
				Msg.Position.Data.undulation = MyParse(words[11]);
				Msg.Position.Data.log = MyParse(words[13]);
				Msg.Position.Data.HRms = 0;
				Msg.Position.Data.YRms = 0;

				// GGA altitude is above the geoid, so adding field 11 gives the height above the
				// ellipsoid. For example, 50.0 plus -12.0 gives 38.0.
				Msg.Position.Data.Blh84.H += Msg.Position.Data.undulation;

				Msg.Position.Data.ReferenceStationID = words[14];
				getNew = true;
				// Clearing nmeaGGA stops the same sentence being parsed again, while getNew still
				// raises Position.GetNew further down.
				nmeaGGA = null;
			}

			base.Analyze();

			//SNR值
			if (BlockBuf[0] != null)
			{
				// Layout of block 0 (ID 4096): byte 0 is N1, bytes 1 and 2 give the entry sizes
				// SB1_L and SB2_L, and entries start at 6. Each main entry is followed by N2
				// sub-entries of SB2_L bytes, with N2 held at entry offset 19. With SB1_L = 20,
				// SB2_L = 12 and N2 = 2, one satellite spans 44 bytes.
				Msg.MeasEpochs.Data.Clear();
				byte N1 = BlockBuf[0][0];
				Msg.Position.Data.TrackNum[0] = N1;
				getNew = true;

				if (N1 > 0)
				{
					byte SB1_L = BlockBuf[0][1];
					byte SB2_L = BlockBuf[0][2];
					index = 6;

					// N1 is not used as a loop count; the loop ends when the next main entry would
					// run past the end of the payload.
					while (index <= BlockBuf[0].Length)
					{
						MeasEpoch measEpoch = new MeasEpoch();
						if (index + SB1_L > BlockBuf[0].Length)
						{
							break;
						}

						// The signal type is the low 5 bits of entry byte 1, and the PRN is byte
						// 2.
						SignalType signaltype = (SignalType)(BlockBuf[0][index + 1] & 0x1F);
						//记录卫星prn
						measEpoch.Prn = BlockBuf[0][index + 2];
						int N2 = BlockBuf[0][index + 19];

						if (measEpoch.Prn == 0 || measEpoch.Prn == 62)
						{
							// An entry with PRN 0 or 62 is skipped whole, sub-entries included,
							// and the PRN of the following entry is read instead.
							index += SB1_L + SB2_L * N2;
							if (index + SB1_L > BlockBuf[0].Length)
							{
								break;
							}
							measEpoch.Prn = BlockBuf[0][index + 2];
						}

						// PRNs outside these ranges leave svType at the MeasEpoch default.
						if (measEpoch.Prn >= 1 && measEpoch.Prn <= 32)
						{
							measEpoch.svType = SvType.GPS;
						}
						else if (measEpoch.Prn >= 38 && measEpoch.Prn <= 61)
						{
							measEpoch.svType = SvType.GLONASS;
						}
						else if (measEpoch.Prn >= 71 && measEpoch.Prn <= 106)
						{
							measEpoch.svType = SvType.GALILEO;
						}
						else if (measEpoch.Prn >= 120 && measEpoch.Prn <= 138)
						{
							measEpoch.svType = SvType.SBAS;
						}
						// Converts to the numbering used elsewhere; for example, GLONASS 38
						// becomes 65 and SBAS 120 becomes 33.
						measEpoch.Prn = GetStandardPrn(measEpoch.Prn);

						//记录信号类型及其信噪比cn0 of obstypes
						if (BlockBuf[0][index + 15] == 0xFF)
						{
							// A CN0 byte of 0xFF means no value. The entry and its sub-entries are
							// skipped, but the MeasEpoch is still added without an SNR.
							index += SB1_L + SB2_L * N2;
							if (index + SB1_L > BlockBuf[0].Length)
							{
								break;
							}
						}
						else
						{
							// CN0 is the raw byte times 0.25, so 180 gives 45.0.
							measEpoch.SetSnr(signaltype, BlockBuf[0][index + 15] * 0.25);//cn0=byte*0.25
							index += SB1_L;
							if (index + N2 * SB2_L > BlockBuf[0].Length)
							{
								break;
							}
							// Each sub-entry adds another signal: the type is the low 5 bits of
							// byte 0 and CN0 is byte 2 times 0.25.
							while (N2 > 0)
							{
								signaltype = (SignalType)(BlockBuf[0][index] & 0x1F);
								measEpoch.SetSnr(signaltype, BlockBuf[0][index + 2] * 0.25);
								index += SB2_L;
								N2--;
							}
						}

						Msg.MeasEpochs.Data.Add(measEpoch);
					}

					foreach (MeasEpoch me in Msg.MeasEpochs.Data)
					{
						// Only satellites that already have an ephemeris entry get their L2 SNR
						// copied in.
						if (!Msg.Ephemeris.Data.ContainsKey(me.Prn))
						{
							continue;
						}
						Msg.Ephemeris.Data[me.Prn].SignalToNoiseL2 = (int)me.L2Snr;
					}

					// The loop runs over a copy because removing keys from a Dictionary while
					// enumerating it throws. Satellites with both SNRs at zero are dropped.
					var tmpEphem = new Dictionary<int, satellite>(Msg.Ephemeris.Data);
					foreach (var item in tmpEphem)
					{
						if (item.Value.SignalToNoiseL1 == 0 && item.Value.SignalToNoiseL2 == 0)
						{
							Msg.Ephemeris.Data.Remove(item.Key);
						}
					}

					Msg.Ephemeris.GetNew = true;
					Msg.MeasEpochs.GetNew = true;
				}
			}

			// Set when the GGA sentence was parsed or block 0 was present.
			if (getNew)
			{
				Msg.Position.GetNew = true;
			}

			if (BlockBuf[1] != null)
			{
				//PVTCartesian
				Msg.BasePos.Data.valid = (BlockBuf[1][2] == 0);
				Msg.BasePos.Data.IsBLH = false;
				Msg.BasePos.Data.posXYZ.X = BitConverter.ToDouble(BlockBuf[1], 6);
				Msg.BasePos.Data.posXYZ.Y = BitConverter.ToDouble(BlockBuf[1], 14);
				Msg.BasePos.Data.posXYZ.Z = BitConverter.ToDouble(BlockBuf[1], 22);

				// Codes 4 and 10 give CMR, 8 and 9 give RTCM30, and any other code gives RTCM23.
				switch (BlockBuf[1][3])
				{
					case 4:
					case 10:
						Msg.BasePos.Data.BaseType = RefType.CMR;
						break;
					case 8:
					case 9:
						Msg.BasePos.Data.BaseType = RefType.RTCM30;
						break;
					default:
						Msg.BasePos.Data.BaseType = RefType.RTCM23;
						break;
				}

				Array.Clear(Msg.BasePos.Data.ID, 0, 5);
				// The first five ID characters are cleared, then ID[0] is set from payload bytes
				// 0-1 read as one UTF-16 char.
				Msg.BasePos.Data.ID[0] = BitConverter.ToChar(BlockBuf[1], 0);
				Msg.BasePos.GetNew = true;
			}

			// Every slot is reset whether or not it was decoded, so the next Analyze only sees
			// blocks stored since this one.
			for (int i = 0; i < BlockBuf.Length; i++)
			{
				BlockBuf[i] = null;
			}
		}

		/// <summary>
		/// Sends an empty line first, then the input format code: RTCM23 "0", RTCM30 and CMD "2",
		/// CMR "4". Any other type sends an empty code.
		/// </summary>
		public override void SetRefType(RefType newType)
		{
			string s;
			WriteLine("");
			switch (newType)
			{
				case RefType.RTCM23:
					s = "0";
					break;
				case RefType.RTCM30:
					s = "2";
					break;
				case RefType.CMR:
					s = "4";
					break;
				case RefType.CMD:
					s = "2";
					break;
				default:
					s = string.Empty;
					break;
			}
			WriteLine(string.Format("sdio,%noport%,,{0}", s));
		}

		/// <summary>
		/// A height outside -1000..18294 shows a message box and returns false before any command
		/// is sent. Otherwise outputs are stopped, the elevation mask and output format are set,
		/// the station position is sent, then the mode and constellation settings follow, and NMEA
		/// is turned back on. LastErrorString is not changed.
		/// </summary>
		public override bool SetBase(BaseProperty baseProperty, ref string LastErrorString)
		{
			string commandstring = "";
			int num = -1;
			string s = string.Empty;
			string line;

			if (baseProperty.BLH84.H < -1000 || baseProperty.BLH84.H > 18294)
			{
				MessageBox.Show(Resources.Msg_SetBase_H_Error);
				return false;
			}

			WriteLine("NPV,Off");
			commandstring = "NTR,Off";
			SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
			SetEcutoff(baseProperty.ecutoff);
			WriteLine("Nmo,DGPS,off");
			WriteLine("SBF,GGA,%noport%,On");

			// RTD and RT20 always use format "0", whatever RefType_Out is. An output type not
			// listed below leaves s empty.
			if (baseProperty.BaseType == BaseType.RTD || baseProperty.BaseType == BaseType.RT20)
			{
				s = "0";
			}
			else
			{
				switch (baseProperty.RefType_Out)
				{
					case RefType.RTCM30:
						s = "2";
						break;
					case RefType.RTCM23:
						s = "0";
						break;
					case RefType.CMR:
						s = "4";
						break;
				}
			}

			//基准站数据格式
			commandstring = string.Format("ddio,%noport%,,{0}", s);
			SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);

			// BLH84 latitude and longitude are in radians and are sent as degrees, so 0.5236 rad
			// becomes about 30.0. The height sent is BLH84.H minus UndulationHeight.
			line = string.Format(Resources.SetBase_Line_RTD, baseProperty.BLH84.B * 180 / Math.PI, baseProperty.BLH84.L * 180 / Math.PI, baseProperty.BLH84.H - baseProperty.UndulationHeight);
			SendCommand(line, "\r\n", 100, 500, ref num);
			WriteLine("ste,off");

			// Mode-specific commands. For RTK the set of commands depends on the output format;
			// RTK output types other than RTCM30 and CMR get the default branch.
			switch (baseProperty.BaseType)
			{
				case BaseType.RT20:
					//常规模式
					commandstring = "ddio,DSK1,,2";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					commandstring = "sli,off";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					commandstring = "snt,maxcmr 40";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					commandstring = "eth,%noport%,on";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					commandstring = "sghl,MX,On";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					commandstring = "ddio,sbf1,,2";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					break;
				case BaseType.RTD:
					commandstring = "ddio,DSK1,,2";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					commandstring = "SMM,CSPACE,1";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					commandstring = "snt,maxcmr 40";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					break;
				case BaseType.RTK:
					switch (baseProperty.RefType_Out)
					{
						case RefType.RTCM30:
							commandstring = "spar,maxsvpperconst 0 0 23 13 12 13 63 24 98 0 0 0 124 6 124 0";
							SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
							commandstring = "sghl,MX,On";
							SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
							commandstring = "sqzss,L1,On";
							SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
							commandstring = "sqzss,L2,On";
							SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
							commandstring = "sli,off";
							SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
							commandstring = "ste,off";
							SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
							break;
						case RefType.CMR:
							commandstring = "spar,maxsvpperconst 0 0 23 13 12 13 63 24 98 0 0 0 124 6 124 0";
							SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
							commandstring = "sghl,MX,On";
							SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
							commandstring = "sqzss,L1,On";
							SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
							commandstring = "sqzss,L2,On";
							SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
							commandstring = "sli,off";
							SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
							break;
						default:
							commandstring = "spm,Baseplate";
							SendCommand(commandstring, "\r\n" + commandstring, 200, 500, ref num);
							commandstring = "eth,%noport%,on";
							SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
							commandstring = "sghl,MX,On";
							SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
							commandstring = "snt,maxcmr 40";
							SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
							commandstring = "spar,maxsvpperconst 0 14 15 6 16 6 63 39 62 11 70 6 124 4 124 7";
							SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
							commandstring = "sli,off";
							SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
							break;
					}
					break;
			}

			// This block is sent after the mode block, so its spar line is the last one the
			// receiver gets in every mode.
			if (baseProperty.IsUsingGlonassRef)
			{
				commandstring = "spar,maxsvpperconst 0 0 23 13 12 13 63 24 98 0 0 0 124 0 124 0";
				SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
				commandstring = "sqzss,L1,On";
				SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
			}
			else
			{
				commandstring = "spar,maxsvpperconst 0 14 15 6 16 6 63 39 62 11 70 6 124 4 124 0";
				SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
				commandstring = "sqzss,L2,On";
				SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
			}

			WriteLine("Nmo,DGPS");
			return true;
		}

		/// <summary>
		/// Same order as SetBase without the position step: stop outputs, choose the output format,
		/// turn off the listed outputs, optionally enable GGA+ZDA, set the elevation mask and
		/// constellations, then re-enable NMEA. It always returns true.
		/// </summary>
		public override bool SetRover(RoverProperty roverProperty)
		{
			string commandstring = "";
			int num = -1;
			string s = string.Empty;
			string rate;

			WriteLine("NPV,Off");
			commandstring = "SBF,RAW,%noport%,On";
			SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);

			switch (roverProperty.RefType_Out)
			{
				case RefType.CMR:
					s = "4";
					break;
				case RefType.RTCM30:
					s = "2";
					break;
				case RefType.RTCM23:
					s = "0";
					break;
				case RefType.CMD:
					s = "2";
					break;
				default:
					break;
			}

			commandstring = string.Format("SDIO,%noport%,,{0}", s);
			SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
			commandstring = "NTR,Off";
			SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
			WriteLine("Nmo,DGPS,off");
			WriteLine(string.Format("SBF,GGA,%noport%,On", roverProperty.RefCommBaudRate));

			if (roverProperty.GgaNeed == true)
			{
				// GgaInterval is turned into milliseconds and then into a frequency name, so 5
				// becomes 5000 and then "sec5".
				rate = ParseCommandFrequency(roverProperty.GgaInterval * 1000).ToString();
				commandstring = "sso,%noport%,Stream1,GGA+ZDA," + rate;
				SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
			}

			SetEcutoff(roverProperty.ecutoff);

			if (roverProperty.IsUsingGlonass == true)
			{
				commandstring = "spar,maxsvpperconst 0 0 23 13 12 13 63 24 98 0 0 0 124 0 124 0";
				SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
				commandstring = "sqzss,L1,On";
				SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
			}
			else
			{
				commandstring = "spar,maxsvpperconst 0 14 15 6 16 6 63 39 62 11 70 6 124 4 124 0";
				SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
				commandstring = "sqzss,L2,On";
				SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
			}

			WriteLine("Nmo,DGPS");
			return true;
		}

		/// <summary>
		/// Like ResetRTK and FixNone, this writes an empty line before the reset command.
		/// </summary>
		public override void Reset()
		{
			WriteLine("");
			WriteLine("RESET,soft,STD");
		}

		public override void ResetRTK()
		{
			WriteLine("");
			WriteLine("RESET,receiver,RTK");
		}

		public override void FixNone()
		{
			WriteLine("");
			WriteLine("RESET,receiver,RTK_NMEA");
		}

		/// <summary>
		/// Only returns the text; nothing is sent here.
		/// </summary>
		public override string GetTestCode()
		{
			return "$PASHOTST,,,II";
		}

		/// <summary>
		/// For example, 10 sends "emt,10".
		/// </summary>
		public override void SetEcutoff(int ecutoff)
		{
			string commandstring;
			int num = -1;
			commandstring = string.Format("emt,{0}", ecutoff);
			SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
		}

		/// <summary>
		/// All three queries always run because their results are stored before being tested.
		/// GpsInfo is then filled from OemInfo even if a query failed, so fields can hold older
		/// values. A copy goes into Msg. The result is false when the elevation or reference query
		/// failed, and otherwise the version query's result.
		/// </summary>
		public override bool GetBoardInformation(ref GpsInformation GpsInfo)
		{
			bool flag = GetElevMask() != -1;
			bool source = LogRefType();
			bool result = this.LogVersion();
			GpsInfo.Ecutoff = (int)this.Msg.OemInfo.Data.Ecutoff;
			GpsInfo.DiffBaudrate = this.Msg.OemInfo.Data.DiffBaudRate;
			GpsInfo.InType = this.Msg.OemInfo.Data.InType;
			GpsInfo.OutType = this.Msg.OemInfo.Data.OutType;
			GpsInfo.Firmware = this.Msg.OemInfo.Data.FirmWareVersion;
			GpsInfo.Glonass = true;
			GpsInfo.Sbas = true;
			this.Msg.GpsInformation.Data = ((GpsInformation)GpsInfo.Clone());
			this.Msg.GpsInformation.GetNew = true;
			if (!flag || !source)
			{
				return false;
			}
			return result;
		}

		/// <summary>
		/// Sends no command. It copies the given properties into Msg and always returns true.
		/// </summary>
		public override bool GetBordInformationNoCmd(GPSProperty GpsInfo, string firmware)
		{
			this.Msg.GpsInformation.Data.Firmware = firmware;
			this.Msg.GpsInformation.Data.OutType = GpsInfo.GpsDataType;
			this.Msg.GpsInformation.Data.InType = GpsInfo.GpsDataType;
			this.Msg.GpsInformation.Data.Glonass = GpsInfo.SupportGLONASS;
			this.Msg.GpsInformation.Data.Ecutoff = GpsInfo.EcutOff;
			this.Msg.GpsInformation.Data.Sbas = true;
			return true;
		}

		public override void LogClear()
		{
			string commandstring = "";
			int num = -1;
			WriteLine("sso,%noport%,Stream1,none");
			commandstring = "out,%noport%,None";
			SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
		}

		/// <summary>
		/// Each case sends its stream command. The final "Nmo,DGPS" goes out for every logType,
		/// including the cases that send "Nmo,off" and values not listed.
		/// </summary>
		public override void LogPos(LogType logType, float intervalSecond)
		{
			string commandstring = "";
			int num = -1;

			switch (logType)
			{
				case LogType.once:
					commandstring = "SSO,%noport%,Stream1,GGA+RAW,OnChanged";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					commandstring = "NTR,Off";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					break;
				case LogType.onchanged:
					commandstring = "SSO,%noport%,Stream1,GGA+RAW,OnChanged";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					commandstring = "Nmo,off";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					break;
				case LogType.interval:
					// The interval in seconds becomes milliseconds and then a frequency name, so
					// 0.2 s gives 200 ms and then "msec200".
					string s = ParseCommandFrequency((int)(intervalSecond * 1000)).ToString();

					commandstring = "SSO,%noport%,Stream1,GGA+RAW," + s;
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					commandstring = "sso,%noport%,Stream1,GGA," + s;
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					break;
				case LogType.cancel:
					commandstring = "sso,%noport%,Stream1,none";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					commandstring = "out,%noport%,None";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					break;
			}

			commandstring = "Nmo,DGPS";
			SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
		}

		/// <summary>
		/// Follows the same pattern as LogPos, with the raw navigation messages added to the stream
		/// instead of RAW.
		/// </summary>
		public override void LogEphemeris(LogType logType, float intervalSecond)
		{
			string commandstring = "";
			int num = -1;
			switch (logType)
			{
				case LogType.once:
					commandstring = "sso,%noport%,Stream1,GGA+RALRAW+GALRAW+GLORAW,OnChanged";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					commandstring = "NTR,Off";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					break;
				case LogType.onchanged:
					commandstring = "sso,%noport%,Stream1,GGA+RALRAW+GALRAW+GLORAW,OnChanged";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					commandstring = "Nmo,off";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					break;
				case LogType.interval:
					string s = ParseCommandFrequency((int)(intervalSecond * 1000)).ToString();

					commandstring = "sso,%noport%,Stream1,GGA+RALRAW+GALRAW+GLORAW," + s;
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					commandstring = "sso,%noport%,Stream1,GGA," + s;
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					break;
				case LogType.cancel:
					commandstring = "sso,%noport%,Stream1,none";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					commandstring = "out,%noport%,None";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					break;
			}

			commandstring = "Nmo,DGPS";
			SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
		}

		/// <summary>
		/// Uses GGA as the stream content; as in the other Log methods, "Nmo,DGPS" is sent at the
		/// end in every case.
		/// </summary>
		public override void LogPdop(LogType logType, float intervalSecond)
		{
			string commandstring = "";
			int num = -1;
			switch (logType)
			{
				case LogType.once:
					commandstring = "ssoutput off ngl";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					break;
				case LogType.onchanged:
					commandstring = "sso,%noport%,Stream1,GGA,onchanged";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					break;
				case LogType.interval:
					string s = ParseCommandFrequency((int)(intervalSecond * 1000)).ToString();

					commandstring = "sso,%noport%,Stream1,GGA," + s;
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					break;
				case LogType.cancel:
					commandstring = "sso,%noport%,Stream1,none";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					break;
			}

			commandstring = "Nmo,DGPS";
			SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
		}

		/// <summary>
		/// The same pattern as LogPdop, with ZDA as the stream content.
		/// </summary>
		public override void LogDateTime(LogType logType, float intervalSecond)
		{
			string commandstring = "";
			int num = -1;
			switch (logType)
			{
				case LogType.once:
					commandstring = "ssoutput off ngl";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					break;
				case LogType.onchanged:
					commandstring = "sso,%noport%,Stream1,ZDA,onchanged";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					break;
				case LogType.interval:
					string s = ParseCommandFrequency((int)(intervalSecond * 1000)).ToString();

					commandstring = "sso,%noport%,Stream1,ZDA," + s;
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					break;
				case LogType.cancel:
					commandstring = "sso,%noport%,Stream1,none";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					break;
			}

			commandstring = "Nmo,DGPS";
			SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
		}

		public override void LogBasePos(LogType logType, float intervalSecond, bool hold)
		{
			string commandstring = "";
			int num = -1;
			switch (logType)
			{
				case LogType.once:
					commandstring = "ssoutput off ngl";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					break;
				case LogType.onchanged:
					commandstring = "SSO,%noport%,Stream1,PVTCartesian,OnChanged";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					break;
				case LogType.interval:
					string s = ParseCommandFrequency((int)(intervalSecond * 1000)).ToString();

					// The frequency name is appended after "D", so 1 s produces "ssoutput interval
					// ngl Dsec1".
					commandstring = "ssoutput interval ngl D" + s;
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					break;
				case LogType.cancel:
					commandstring = "sso,%noport%,Stream1,none";
					SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
					break;
			}

			commandstring = "Nmo,DGPS";
			SendCommand(commandstring, "\r\n" + commandstring, 100, 200, ref num);
		}

		/// <summary>
		/// On a match, the first capture group is stored as the firmware version.
		/// </summary>
		public bool LogVersion()
		{
			System.Text.RegularExpressions.Match match;
			match = SendCommand("SSSSSSSSSS", "Config", RegexOptions.Compiled, 2, 1000);

			if (match.Success)
			{
				Msg.OemInfo.Data.FirmWareVersion = match.Groups[1].Value;
			}

			return match.Success;
		}

		/// <summary>
		/// Returns -1 when nothing matches. If parsing the capture fails, Ecutoff is stored as 0
		/// but -1 is still returned, because value is assigned only after a successful parse.
		/// </summary>
		public override int GetElevMask()
		{
			int value = -1;
			System.Text.RegularExpressions.Match match;
			match = SendCommand("SLSLSLSLSLSLSSLLSLLS", "emt.*", RegexOptions.None, 1, 1500);

			if (match.Success == false)
			{
				return value;
			}
			try
			{
				value = (int)MyParse(match.Groups[1].Value);
				Msg.OemInfo.Data.Ecutoff = value;
			}
			catch
			{
				Msg.OemInfo.Data.Ecutoff = 0;
			}
			return value;
		}

		/// <summary>
		/// The first reply's group 1 becomes DiffBaudRate. The second reply's groups 1 and 2 are
		/// looked up in OemInfo.RefTypeStrings, and a name not in that list casts -1 to RefType. A
		/// parse exception returns false, and true needs both replies to match.
		/// </summary>
		public bool LogRefType()
		{
			System.Text.RegularExpressions.Match match;
			System.Text.RegularExpressions.Match match2;
			ulong outBaudrate;

			match = SendCommand("SSSSSSSSSS", "DDIO", RegexOptions.None, 1, 1000);
			if (match.Success)
			{
				try
				{
					outBaudrate = (ulong)MyParse(match.Groups[1].Value);
					Msg.OemInfo.Data.DiffBaudRate = outBaudrate;
				}
				catch
				{
					return false;
				}
			}

			match2 = SendCommand("SSSSSSSSSS", "DDIO", RegexOptions.None, 1, 1000);
			if (match2.Success)
			{
				try
				{
					Msg.OemInfo.Data.InType = (RefType)Array.IndexOf(OemInfo.RefTypeStrings, match2.Groups[1].Value);
					Msg.OemInfo.Data.OutType = (RefType)Array.IndexOf(OemInfo.RefTypeStrings, match2.Groups[2].Value);
				}
				catch
				{
					return false;
				}
			}

			if (match.Success == false)
			{
				return false;
			}
			return match2.Success;
		}

		public override void LogMixData(int comPort, double intervalSec, List<LogDataType> requestData)
		{
			// The interval is converted once, and every requested sentence uses the same frequency
			// name.
			string rate = ParseCommandFrequency((int)(intervalSec * 1000)).ToString();

			// Commands are written in list order, so a Clear entry placed first resets the port
			// before the sentences after it are enabled. Types not handled below send nothing.
			foreach (LogDataType data in requestData)
			{
				switch (data)
				{
					case LogDataType.Clear:
						WriteLine(string.Format("SSO, COM{0}, none", comPort));
						break;
					case LogDataType.GGA:
						WriteLine(string.Format("SSO, COM{0}, GGA, {1}", comPort, rate));
						break;
					case LogDataType.GSV:
						WriteLine(string.Format("SSO, COM{0}, GSV, {1}", comPort, rate));
						break;
					case LogDataType.ZDA:
						WriteLine(string.Format("SSO, COM{0}, ZDA, {1}", comPort, rate));
						break;
					case LogDataType.GST:
						WriteLine(string.Format("SSO, COM{0}, GST, {1}", comPort, rate));
						break;
					case LogDataType.RMC:
						WriteLine(string.Format("SSO, COM{0}, RMC, {1}", comPort, rate));
						break;
					case LogDataType.VTG:
						WriteLine(string.Format("SSO, COM{0}, VTG, {1}", comPort, rate));
						break;
					case LogDataType.GLL:
						WriteLine(string.Format("SSO, COM{0}, GLL, {1}", comPort, rate));
						break;
					case LogDataType.GSA:
						WriteLine(string.Format("SSO, COM{0}, GSA, {1}", comPort, rate));
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// rate is in milliseconds and maps to the smallest listed interval that is at least rate.
		/// For example, 750 gives sec1 and 1500 gives sec2. 0 and anything above 3600000 give off,
		/// and a negative rate falls into msec10.
		/// </summary>
		public static CommandFrequency ParseCommandFrequency(int rate)
		{
			if (rate == 0)
			{
				return CommandFrequency.off;
			}
			else if (rate <= 10)
			{
				return CommandFrequency.msec10;
			}
			else if (rate <= 20)
			{
				return CommandFrequency.msec20;
			}
			else if (rate <= 40)
			{
				return CommandFrequency.msec40;
			}
			else if (rate <= 50)
			{
				return CommandFrequency.msec50;
			}
			else if (rate <= 100)
			{
				return CommandFrequency.msec100;
			}
			else if (rate <= 200)
			{
				return CommandFrequency.msec200;
			}
			else if (rate <= 500)
			{
				return CommandFrequency.msec500;
			}
			else if (rate <= 1000)
			{
				return CommandFrequency.sec1;
			}
			else if (rate <= 2000)
			{
				return CommandFrequency.sec2;
			}
			else if (rate <= 5000)
			{
				return CommandFrequency.sec5;
			}
			else if (rate <= 10000)
			{
				return CommandFrequency.sec10;
			}
			else if (rate <= 15000)
			{
				return CommandFrequency.sec15;
			}
			else if (rate <= 30000)
			{
				return CommandFrequency.sec30;
			}
			else if (rate <= 60000)
			{
				return CommandFrequency.sec60;
			}
			else if (rate <= 120000)
			{
				return CommandFrequency.min2;
			}
			else if (rate <= 300000)
			{
				return CommandFrequency.min5;
			}
			else if (rate <= 600000)
			{
				return CommandFrequency.min10;
			}
			else if (rate <= 900000)
			{
				return CommandFrequency.min15;
			}
			else if (rate <= 1800000)
			{
				return CommandFrequency.min30;
			}
			else if (rate <= 3600000)
			{
				return CommandFrequency.min60;
			}
			else
			{
				return CommandFrequency.off;
			}
		}
	}
}
