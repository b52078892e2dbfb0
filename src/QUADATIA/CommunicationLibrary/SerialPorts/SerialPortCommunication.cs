/*
 * Wraps an OpenNETCF serial port behind the ICommunication interface: bytes are written by
 * assigning Output and read by taking Input, and the string overloads decode or encode them as
 * ASCII. The constructor sets RTS, a one-byte receive threshold and a 2048-byte input length. Open
 * attaches OnPortDataReceived, which passes port data events on to DataReceived subscribers with
 * the count of waiting bytes. DeviceSetting packs the port name and baud rate into one string,
 * which lets Open rebuild the port after a failed open. The static helpers at the end are thin
 * casting wrappers over the port, delegate, array and string calls that the instance members use.
 */
using System;
using System.Runtime.CompilerServices;
using QUADATIA.CommunicationLibrary;

namespace QUADATIA.CommunicationLibrary.SerialPorts
{
	public partial class OpenNetCFSerialPort : ICommunication
	{
		/// <summary>
		/// Replaced by a new object when Open fails and by LoadConfig, so settings live only on
		/// whichever object this field currently holds.
		/// </summary>
		private OpenNETCF14.IO.Serial.Port port;

		/// <summary>
		/// Multicast list behind DataReceived; it is null while there are no subscribers, which
		/// OnPortDataReceived checks before invoking it.
		/// </summary>
		private DataReceiveEventHandler dataReceived;

		/// <summary>
		/// The terminator that WriteLine appends; it is compared with string.EndsWith, so a null
		/// value makes WriteLine throw.
		/// </summary>
		private string newLine;

		private string configPath;

		public event DataReceiveEventHandler DataReceived
		{
			// Synchronized locks on this instance, so a concurrent add and remove cannot lose a
			// handler while the combined delegate is rebuilt.
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			add
			{
				dataReceived = (DataReceiveEventHandler)CombineDelegates(dataReceived, value);
			}
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			remove
			{
				dataReceived = (DataReceiveEventHandler)RemoveDelegate(dataReceived, value);
			}
		}

		public string DeviceSetting
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The format is the port name, then the Split_s separator, then the baud rate as
				// its integer value; for a port at 9600 the text ends in 9600. The setter parses
				// the same shape back.
				return (string)Concat3(GetPortName(port), GPSXml.Split_s, ((int)((OpenNETCF14.IO.Serial.BasicPortSettings)GetSettings(port)).BaudRate).ToString());
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Splits on every character of Split_s; element 0 must be the port name and
				// element 1 the decimal baud rate, otherwise the indexing or int.Parse throws.
				string[] array = value.Split(GPSXml.Split_s.ToCharArray());
				SetPortName(port, array[0]);
				// A new settings object replaces the whole of Settings, so every field except
				// BaudRate takes the value of a fresh BasicPortSettings, not the previous one.
				OpenNETCF14.IO.Serial.BasicPortSettings basicPortSettings = new OpenNETCF14.IO.Serial.BasicPortSettings();
				// The parsed number is cast straight to the enum, the reverse of the getter's int
				// cast, so a round trip through DeviceSetting keeps the rate.
				basicPortSettings.BaudRate = (OpenNETCF14.IO.Serial.BaudRates)ParseInt(array[1]);
				SetSettings(port, basicPortSettings);
			}
		}

		/// <summary>
		/// Maps the interface's buffer size onto InputLen, which caps how many bytes one read of
		/// Input returns.
		/// </summary>
		int ICommunication.SetBufferSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return GetInputLength(port);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				SetInputLength(port, value);
			}
		}

		public string NewLine
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return newLine;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				newLine = value;
			}
		}

		public int WriteTimeout
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Timeouts cannot be set on this link: both getters report 0 and both setters
				// discard the value.
				return 0;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int ReadTimeout
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public bool IsOpen
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return GetIsOpen(port);
			}
		}

		public string ConfigPath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return configPath;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				configPath = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public OpenNetCFSerialPort()
		{
			// Runs before the port is built; the port name comes from a numbered lookup and is the
			// same default that Open falls back to.
			InitializeRuntime();
			string str = f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(152);
			port = new OpenNETCF14.IO.Serial.Port(str);
			XnwruKT4EoUGs7xHxGj(this);
			SetRtsEnable(port, true);
			SetReceiveThreshold(port, 1);
			// InputLen 2048 is the default read size for ReadExisting, Read(ref string) and
			// DiscardInBuffer.
			SetInputLength(port, 2048);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Open()
		{
			string deviceSetting = DeviceSetting;
			try
			{
				// The Boolean from Open is not used; success is judged by IsOpen at the end.
				OpenPort(port);
				// Removing the handler first stops repeated Open calls from subscribing
				// OnPortDataReceived twice; removing a handler that is not attached does nothing.
				port.DataReceived -= OnPortDataReceived;
				AddDataReceived(port, new OpenNETCF14.IO.Serial.Port.CommEvent(OnPortDataReceived));
			}
			catch
			{
				// Open failed, so the port is rebuilt from the fixed default name and the setting
				// string captured before the try is put back. This is why DeviceSetting must be
				// read before OpenPort: the fresh port would not keep the name and baud rate. RTS,
				// the receive threshold and the input length are set again as the constructor sets
				// them, so a retried Open still raises data events.
				int inputLength = GetInputLength(port);
				port = new OpenNETCF14.IO.Serial.Port(f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(152));
				DeviceSetting = deviceSetting;
				SetRtsEnable(port, true);
				SetReceiveThreshold(port, 1);
				SetInputLength(port, inputLength);
			}
			// After a failure this reads the rebuilt port, so a caller retries by calling Open
			// again.
			return GetIsOpen(port);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnPortDataReceived()
		{
			if (dataReceived != null)
			{
				// Subscribers get this wrapper as the sender and the count of bytes then waiting,
				// not the bytes themselves; they fetch the data with ReadExisting or Read.
				InvokeDataReceived(dataReceived, this, GetInBufferCount(port));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Close()
		{
			return ClosePort(port);
		}

		public int BytesToRead
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return GetInBufferCount(port);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string ReadExisting()
		{
			// Reading Input removes up to InputLen bytes (2048 by default) from the port buffer.
			byte[] input = port.Input;
			// Decoded as ASCII, like the other links, so text replies can be searched.
			return (string)DecodeString(GetAsciiEncoding(), input, 0, input.Length);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Read(byte[] buffer, int offset, int count)
		{
			// At most count bytes are taken from the port, so bytes beyond count stay buffered,
			// and they are copied to buffer at offset. With count 10 and 4 bytes buffered, 4 bytes
			// are copied and 4 is returned.
			int inputLen = GetInputLength(port);
			// InputLen is shrunk to count for this one read only and then restored, so
			// ReadExisting keeps its normal size.
			SetInputLength(port, count);
			byte[] array = port.Input;
			SetInputLength(port, inputLen);
			// buffer needs room for array.Length bytes from offset, or Array.Copy throws.
			CopyArray(array, 0, buffer, offset, array.Length);
			return array.Length;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Write(byte[] buffer, int offset, int count)
		{
			// Output takes a whole array, so the requested slice is copied out first; if offset
			// plus count runs past the end of buffer, Array.Copy throws.
			byte[] array = new byte[count];
			CopyArray(buffer, offset, array, 0, count);
			SetOutput(port, array);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Read(ref string str)
		{
			byte[] input = port.Input;
			// ASCII decoding yields one character per byte, so the returned count equals
			// str.Length.
			str = (string)DecodeString(GetAsciiEncoding(), input, 0, input.Length);
			return input.Length;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Write(string value)
		{
			// The text goes out as ASCII in one Output assignment, one byte per character.
			byte[] bytes = System.Text.Encoding.ASCII.GetBytes(value);
			Write(bytes, 0, bytes.Length);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteLine(string value)
		{
			// With NewLine set to CR LF, "AT" goes out as "AT" plus CR LF, and a value already
			// ending in CR LF goes out unchanged, so the terminator is not doubled.
			if (!EndsWith(value, NewLine))
			{
				value = (string)Concat2(value, NewLine);
			}
			Write(value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
			DiscardInBuffer();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SaveConfig(string path)
		{
			// Serializes the current port object to path; LoadConfig reads it back.
			ExtendMethods.Serial<OpenNETCF14.IO.Serial.Port>(port, path);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LoadConfig(string path)
		{
			// The port object is replaced, and Open attaches the data handler to whatever object
			// port holds, so call Open after LoadConfig to receive events on it.
			port = ExtendMethods.Deserial<OpenNETCF14.IO.Serial.Port>(path);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DiscardInBuffer()
		{
			// Reading Input takes and drops the bytes, at most InputLen per call, so any buffered
			// data beyond that stays.
			_ = port.Input;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InitializeRuntime()
		{
			g1ehZDuSwymkg2CkjP.DcEsj98ufARAXcNrWl.PLFJmLtRudK3x();
		}

		/// <summary>
		/// The helpers from here on take object and cast inside, so an argument of the wrong type
		/// fails with InvalidCastException at the call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetRtsEnable(object serialPort, bool value)
		{
			((OpenNETCF14.IO.Serial.Port)serialPort).RTSEnable = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetReceiveThreshold(object serialPort, int value)
		{
			((OpenNETCF14.IO.Serial.Port)serialPort).RThreshold = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetInputLength(object serialPort, int value)
		{
			((OpenNETCF14.IO.Serial.Port)serialPort).InputLen = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CombineDelegates(object value, object value2)
		{
			// Delegate.Combine treats null as empty, so the first subscriber joins a null list
			// without error; Delegate.Remove returns null when the last one leaves.
			return Delegate.Combine((Delegate)value, (Delegate)value2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object RemoveDelegate(object value, object value2)
		{
			return Delegate.Remove((Delegate)value, (Delegate)value2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetPortName(object serialPort)
		{
			return ((OpenNETCF14.IO.Serial.Port)serialPort).PortName;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetSettings(object serialPort)
		{
			return ((OpenNETCF14.IO.Serial.Port)serialPort).Settings;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object Concat3(object value, object value2, object value3)
		{
			return string.Concat((string)value, (string)value2, (string)value3);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetPortName(object serialPort, object value)
		{
			((OpenNETCF14.IO.Serial.Port)serialPort).PortName = (string)value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ParseInt(object value)
		{
			return int.Parse((string)value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSettings(object serialPort, object value)
		{
			((OpenNETCF14.IO.Serial.Port)serialPort).Settings = (OpenNETCF14.IO.Serial.BasicPortSettings)value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetInputLength(object serialPort)
		{
			return ((OpenNETCF14.IO.Serial.Port)serialPort).InputLen;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool GetIsOpen(object serialPort)
		{
			return ((OpenNETCF14.IO.Serial.Port)serialPort).IsOpen;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool OpenPort(object serialPort)
		{
			return ((OpenNETCF14.IO.Serial.Port)serialPort).Open();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddDataReceived(object serialPort, object value)
		{
			((OpenNETCF14.IO.Serial.Port)serialPort).DataReceived += (OpenNETCF14.IO.Serial.Port.CommEvent)value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetInBufferCount(object serialPort)
		{
			return ((OpenNETCF14.IO.Serial.Port)serialPort).InBufferCount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InvokeDataReceived(object handler, object sender, int count)
		{
			((DataReceiveEventHandler)handler)((ICommunication)sender, count);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ClosePort(object serialPort)
		{
			return ((OpenNETCF14.IO.Serial.Port)serialPort).Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object BytesToHex(object value, int value2)
		{
			// Gives hyphen-separated hex from index value2 on; for example, the bytes 0A and FF
			// from index 0 give "0A-FF".
			return BitConverter.ToString((byte[])value, value2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CopyArray(object value, int value2, object dstArray, int dstIndex, int value3)
		{
			Array.Copy((Array)value, value2, (Array)dstArray, dstIndex, value3);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CopyArrayPrefix(object value, object value2, int value3)
		{
			// Copies the first value3 elements, starting at index 0 of both arrays.
			Array.Copy((Array)value, (Array)value2, value3);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetOutput(object serialPort, object value)
		{
			((OpenNETCF14.IO.Serial.Port)serialPort).Output = (byte[])value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAsciiEncoding()
		{
			return System.Text.Encoding.ASCII;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object DecodeString(object encoding, object bytes, int index, int count)
		{
			return ((System.Text.Encoding)encoding).GetString((byte[])bytes, index, count);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object Concat2(object value, object value2)
		{
			return string.Concat((string)value, (string)value2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static char GetChar(object text, int index)
		{
			return ((string)text)[index];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetLength(object value)
		{
			return ((string)value).Length;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool EndsWith(object value, object value2)
		{
			// string.EndsWith(string) compares culture-sensitively and throws
			// ArgumentNullException when value2 is null.
			return ((string)value).EndsWith((string)value2);
		}
	}
}
