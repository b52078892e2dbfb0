/*
 * Gives the GPS protocol class a flat set of static wrappers, each forwarding its arguments to one
 * framework member or one member of QuadatiaGpsSetting, GPSProperty, WirelessSetting, V30Module,
 * HDPoint, ICommunication or the base protocol, and returning that member's result unchanged. No
 * state is kept here, so the methods share only the objects callers pass in, and null, range and
 * format failures are those of the wrapped member. Several getters return object instead of the
 * property's own type, so callers must cast the result. The regex wrappers combine as MatchAll,
 * GetMatchEnumerator, a MoveNext/GetCurrent loop, GetGroups, GetGroup, then IsGroupSuccess before
 * GetCaptureValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.CompilerServices;
using QUADATIA.Data;
using System.Text.RegularExpressions;
using System.Text;

namespace QUADATIA.CommunicationLibrary
{
    public partial class ProtocolQuadatiaGps : Protocol<QuadatiaGpsData>
    {
        /// <summary>
        /// BitConverter reads in the machine's byte order, so on a little-endian host the bytes
        /// 0x34, 0x12 at startIndex give 0x1234. It throws if fewer than two bytes remain after
        /// startIndex.
        /// </summary>
        internal static ushort ReadUInt16(byte[] buffer, int startIndex)
        {
            return BitConverter.ToUInt16(buffer, startIndex);
        }

        /// <summary>
        /// Array.Copy copies length elements starting at sourceIndex into destination at
        /// destinationIndex. It handles overlap within one array as if through a temporary buffer,
        /// and throws if either range runs past its array's end.
        /// </summary>
        internal static void CopyArray(Array source, int sourceIndex, Array destination, int destinationIndex, int length)
        {
            Array.Copy(source, sourceIndex, destination, destinationIndex, length);
        }

        /// <summary>
        /// Array.Clear resets length elements from index to their type's default value, so a byte
        /// buffer gets zeros there. It throws if index plus length passes the end.
        /// </summary>
        internal static void ClearArray(Array array, int index, int length)
        {
            Array.Clear(array, index, length);
        }

        /// <summary>
        /// This overload always starts at index 0 in both arrays, so both must hold at least length
        /// elements.
        /// </summary>
        internal static void CopyArray(Array source, Array destination, int length)
        {
            Array.Copy(source, destination, length);
        }

        internal static void SetWirelessUrl(WirelessSetting setting, string url)
        {
            setting.Url = url;
        }

        internal static bool GetIsUsingSC(QuadatiaGpsSetting setting)
        {
            return setting.IsUsingSC;
        }

        internal static object GetSupportCmd(QuadatiaGpsSetting setting)
        {
            return setting.SupportCmd;
        }

        /// <summary>
        /// Reads the localized resource string, so the text depends on the current UI culture.
        /// </summary>
        internal static string GetUserNameLengthOverText()
        {
            return Properties.Resources.Txt_UserNameLengthOver;
        }

        /// <summary>
        /// RuntimeHelpers.InitializeArray fills array from the static data block behind
        /// fieldHandle. The array's element type and size must match that block.
        /// </summary>
        internal static void InitializeArray(Array array, RuntimeFieldHandle fieldHandle)
        {
            RuntimeHelpers.InitializeArray(array, fieldHandle);
        }

        internal static void ClearDoubleList(List<double> list)
        {
            list.Clear();
        }

        /// <summary>
        /// Signed counterpart of ReadUInt16: in little-endian order the bytes 0xFF, 0xFF give -1
        /// here but 65535 there.
        /// </summary>
        internal static short ReadInt16(byte[] buffer, int startIndex)
        {
            return BitConverter.ToInt16(buffer, startIndex);
        }

        internal static void SetBestRadioChannel(QuadatiaGpsSetting setting, int value)
        {
            setting.BestRadioChannel = value;
        }

        internal static void SetBestChannelSN(QuadatiaGpsSetting setting, double value)
        {
            setting.BestChannelSN = value;
        }

        internal static void SetBrcStatus(QuadatiaGpsSetting setting, BRCReturnStatus value)
        {
            setting.BrcStatus = value;
        }

        internal static void SetProductLangVer(QuadatiaGpsSetting setting, ProductVerByLang value)
        {
            setting.ProductLangVer = value;
        }

        internal static object GetV30CurrentModule(QuadatiaGpsSetting setting)
        {
            return setting.V30CurrentModule;
        }

        internal static void ResetModule(V30Module module)
        {
            module.Reset();
        }

        internal static bool IsIRTKPlatform(QuadatiaGpsSetting setting)
        {
            return setting.isIRTKPlatform();
        }

        internal static object GetServiceInfo(QuadatiaGpsSetting setting)
        {
            return setting.ServiceInfo;
        }

        /// <summary>
        /// The == operator on strings compares values ordinally and case-sensitively, and two nulls
        /// compare equal instead of throwing.
        /// </summary>
        internal static bool StringEquals(string left, string right)
        {
            return left == right;
        }

        internal static int GetLength(string text)
        {
            return text.Length;
        }

        internal static int Min(int first, int second)
        {
            return Math.Min(first, second);
        }

        internal static Encoding GetAsciiEncoding()
        {
            return Encoding.ASCII;
        }

        /// <summary>
        /// string.Format places arg0 at {0} and arg1 at {1}. A placeholder of {2} or higher throws
        /// FormatException.
        /// </summary>
        internal static string FormatString(string format, object arg0, object arg1)
        {
            return string.Format(format, arg0, arg1);
        }

        /// <summary>
        /// Needs four bytes from startIndex and uses machine byte order, as ReadUInt16 does.
        /// </summary>
        internal static uint ReadUInt32(byte[] buffer, int startIndex)
        {
            return BitConverter.ToUInt32(buffer, startIndex);
        }

        internal static string GetStaticDeleteErrorText()
        {
            return Properties.Resources.MSG_STATIC_DELETE_ERROR1;
        }

        /// <summary>
        /// TrimEnd strips every trailing character found in trimChars; a null or empty array makes
        /// it strip trailing whitespace instead.
        /// </summary>
        internal static string TrimStringEnd(string text, char[] trimChars)
        {
            return text.TrimEnd(trimChars);
        }

        internal static string TrimTextEnd(string text, char[] trimChars)
        {
            return text.TrimEnd(trimChars);
        }

        /// <summary>
        /// Decodes count bytes from index with the given encoding. With ASCII, bytes above 0x7F
        /// come back as '?'.
        /// </summary>
        internal static string DecodeString(Encoding encoding, byte[] bytes, int index, int count)
        {
            return encoding.GetString(bytes, index, count);
        }

        internal static void SetRegistedDate(QuadatiaGpsSetting setting, DateTime value)
        {
            setting.RegistedDate = value;
        }

        internal static DateTime GetRegistedDate(QuadatiaGpsSetting setting)
        {
            return setting.RegistedDate;
        }

        /// <summary>
        /// Replace swaps every occurrence of oldValue, matched ordinally. An empty oldValue throws
        /// ArgumentException, while a null newValue removes the matches.
        /// </summary>
        internal static string ReplaceText(string text, string oldValue, string newValue)
        {
            return text.Replace(oldValue, newValue);
        }

        /// <summary>
        /// Substring throws ArgumentOutOfRangeException unless startIndex + length is within
        /// text.Length, so callers must clamp first, for example with Min and GetLength.
        /// </summary>
        internal static string SubstringOf(string text, int startIndex, int length)
        {
            return text.Substring(startIndex, length);
        }

        /// <summary>
        /// byte.Parse accepts only 0 to 255 in the current culture: "255" gives 255, "256" throws
        /// OverflowException and "" throws FormatException.
        /// </summary>
        internal static byte ParseByte(string text)
        {
            return byte.Parse(text);
        }

        internal static double GetHardwareVersion(QuadatiaGpsSetting setting)
        {
            return setting.HardwareVersion;
        }

        /// <summary>
        /// DateTime.Parse follows the current culture, so the same text can parse differently or
        /// fail on machines with other regional settings.
        /// </summary>
        internal static DateTime ParseDateTime(string text)
        {
            return DateTime.Parse(text);
        }

        /// <summary>
        /// Encoding.Default depends on the platform: on .NET Framework it is the system ANSI code
        /// page, on .NET Core and later it is UTF-8.
        /// </summary>
        internal static Encoding GetDefaultEncoding()
        {
            return Encoding.Default;
        }

        internal static object GetPointName(HDPoint point)
        {
            return point.PointName;
        }

        internal static double GetFirmwareVersion(QuadatiaGpsSetting setting)
        {
            return setting.FirmwareVersion;
        }

        internal static string GetVpnAnalyseFailedText()
        {
            return Properties.Resources.Msg_VPNUserNameAndPasswordAnalyseFailed;
        }

        /// <summary>
        /// Returns the clone as object, so the caller must cast it back to WirelessSetting.
        /// </summary>
        internal static object CloneWirelessSetting(WirelessSetting setting)
        {
            return setting.Clone();
        }

        internal static void SetVoiceType(QuadatiaGpsSetting setting, IRTKVoiceType value)
        {
            setting.VoiceType = value;
        }

        internal static void SetIsStoreRenix(QuadatiaGpsSetting setting, bool value)
        {
            setting.IsStoreRenix = value;
        }

        internal static void SetIsShowUpdateMsg(QuadatiaGpsSetting setting, bool value)
        {
            setting.IsShowUpdateMsg = value;
        }

        internal static void SetIsRemoteConnection(QuadatiaGpsSetting setting, bool value)
        {
            setting.IsRemoteConnection = value;
        }

        internal static void SetIsDynStatic(QuadatiaGpsSetting setting, bool value)
        {
            setting.IsDynStatic = value;
        }

        internal static void SetServerIP(QuadatiaGpsSetting setting, string value)
        {
            setting.ServerIP = value;
        }

        internal static void SetVolume(QuadatiaGpsSetting setting, byte value)
        {
            setting.Volume = value;
        }

        internal static void SetServerPort(QuadatiaGpsSetting setting, int value)
        {
            setting.ServerPort = value;
        }

        internal static IRTKVoiceType GetVoiceType(QuadatiaGpsSetting setting)
        {
            return setting.VoiceType;
        }

        internal static bool GetIsStoreRenix(QuadatiaGpsSetting setting)
        {
            return setting.IsStoreRenix;
        }

        internal static bool GetIsShowUpdateMsg(QuadatiaGpsSetting setting)
        {
            return setting.IsShowUpdateMsg;
        }

        internal static bool GetIsRemoteConnection(QuadatiaGpsSetting setting)
        {
            return setting.IsRemoteConnection;
        }

        internal static bool GetIsDynStatic(QuadatiaGpsSetting setting)
        {
            return setting.IsDynStatic;
        }

        internal static object GetServerIP(QuadatiaGpsSetting setting)
        {
            return setting.ServerIP;
        }

        internal static int GetServerPort(QuadatiaGpsSetting setting)
        {
            return setting.ServerPort;
        }

        internal static byte GetVolume(QuadatiaGpsSetting setting)
        {
            return setting.Volume;
        }

        internal static object GetGpsProperty(QuadatiaGpsSetting setting)
        {
            return setting.GpsProperty;
        }

        internal static void SetIsBase(GPSProperty property, bool value)
        {
            property.IsBase = value;
        }

        internal static void SetRTKType(GPSProperty property, BaseType value)
        {
            property.RTKType = value;
        }

        internal static void SetGpsDataType(GPSProperty property, RefType value)
        {
            property.GpsDataType = value;
        }

        internal static void SetEcutOff(GPSProperty property, int value)
        {
            property.EcutOff = value;
        }

        internal static void SetIsUseGLONASS(GPSProperty property, bool value)
        {
            property.IsUseGLONASS = value;
        }

        internal static void SetIsUseBD2(GPSProperty property, bool value)
        {
            property.IsUseBD2 = value;
        }

        internal static void SetIsUseGPS(GPSProperty property, bool value)
        {
            property.IsUseGPS = value;
        }

        internal static void SetGGAInterval(GPSProperty property, int value)
        {
            property.GGAInterval = value;
        }

        /// <summary>
        /// Reads eight bytes as an IEEE 754 double in machine byte order and throws if fewer than
        /// eight remain after startIndex.
        /// </summary>
        internal static double ReadDouble(byte[] buffer, int startIndex)
        {
            return BitConverter.ToDouble(buffer, startIndex);
        }

        internal static void SetBasePosition(GPSProperty property, BLH value)
        {
            property.BasePosition = value;
        }

        internal static void SetUndulationHeight(GPSProperty property, double value)
        {
            property.UndulationHeight = value;
        }

        internal static void SetAntH(GPSProperty property, double value)
        {
            property.AntH = value;
        }

        internal static void SetIsHaveMsg(QuadatiaGpsSetting setting, bool value)
        {
            setting.IsHaveMsg = value;
        }

        internal static void SetGpsFirmWare(QuadatiaGpsSetting setting, string value)
        {
            setting.GpsFirmWare = value;
        }

        internal static void SetSupportGLONASS(GPSProperty property, bool value)
        {
            property.SupportGLONASS = value;
        }

        internal static void SetSupportBD2(GPSProperty property, bool value)
        {
            property.SupportBD2 = value;
        }

        internal static BLH GetBasePosition(GPSProperty property)
        {
            return property.BasePosition;
        }

        internal static double GetUndulationHeight(GPSProperty property)
        {
            return property.UndulationHeight;
        }

        internal static double GetAntH(GPSProperty property)
        {
            return property.AntH;
        }

        internal static bool GetIsBase(GPSProperty property)
        {
            return property.IsBase;
        }

        internal static BaseType GetRTKType(GPSProperty property)
        {
            return property.RTKType;
        }

        internal static RefType GetGpsDataType(GPSProperty property)
        {
            return property.GpsDataType;
        }

        internal static int GetEcutOff(GPSProperty property)
        {
            return property.EcutOff;
        }

        internal static bool GetIsUseGPS(GPSProperty property)
        {
            return property.IsUseGPS;
        }

        internal static bool GetIsUseBD2(GPSProperty property)
        {
            return property.IsUseBD2;
        }

        internal static bool GetIsUseGLONASS(GPSProperty property)
        {
            return property.IsUseGLONASS;
        }

        internal static int GetGGAInterval(GPSProperty property)
        {
            return property.GGAInterval;
        }

        internal static bool GetIsUHFMode(GPSProperty property)
        {
            return property.IsUHFMode;
        }

        internal static object GetUpdateMessage(QuadatiaGpsSetting setting)
        {
            return setting.UpdateMessage;
        }

        /// <summary>
        /// Encoding.GetEncoding throws for an unknown or unsupported code page number.
        /// </summary>
        internal static Encoding GetEncodingByCodePage(int codePage)
        {
            return Encoding.GetEncoding(codePage);
        }

        internal static bool IsSupportHpcNetwork(QuadatiaGpsSetting setting)
        {
            return setting.isSupportHpcNetwork();
        }

        internal static string GetUnsupportCommandText()
        {
            return Properties.Resources.Exception_UnsupportCommand;
        }

        internal static bool IsIRTK(QuadatiaGpsSetting setting)
        {
            return setting.isIRTK();
        }

        internal static bool IsA10(QuadatiaGpsSetting setting)
        {
            return setting.isA10();
        }

        internal static bool IsV60(QuadatiaGpsSetting setting)
        {
            return setting.isV60();
        }

        internal static void SetIsUsingSC(QuadatiaGpsSetting setting, bool value)
        {
            setting.IsUsingSC = value;
        }

        /// <summary>
        /// Environment.TickCount counts milliseconds since system start and wraps to a negative
        /// value after about 24.9 days, so elapsed time should be taken as a difference of two
        /// readings, which still comes out right across the wrap.
        /// </summary>
        internal static int GetTickCount()
        {
            return Environment.TickCount;
        }

        /// <summary>
        /// Reports how many received bytes the communication object currently holds.
        /// </summary>
        internal static int GetBytesToRead(ICommunication communication)
        {
            return communication.BytesToRead;
        }

        /// <summary>
        /// Returns the count actually read into buffer from offset, which can be less than count.
        /// </summary>
        internal static int ReadFrom(Protocol<QuadatiaGpsData> protocol, byte[] buffer, int offset, int count)
        {
            return protocol.Read(buffer, offset, count);
        }

        internal static int GetByteCount(List<byte> list)
        {
            return list.Count;
        }

        internal static void ClearByteList(List<byte> list)
        {
            list.Clear();
        }

        /// <summary>
        /// Forwards the whole buffer to CalcCheckSum and returns its single byte result.
        /// </summary>
        internal static byte GetChecksum(byte[] buffer)
        {
            return CalcCheckSum(buffer);
        }

        /// <summary>
        /// RemoveRange drops count bytes from index and shifts the rest down, so a parse loop can
        /// discard consumed bytes from the front of a receive list. It throws if the range passes
        /// Count.
        /// </summary>
        internal static void RemoveBytes(List<byte> list, int index, int count)
        {
            list.RemoveRange(index, count);
        }

        /// <summary>
        /// Passes timeout straight to the protocol's wait and returns its bool result.
        /// </summary>
        internal static bool WaitSignal(Protocol<QuadatiaGpsData> protocol, int timeout)
        {
            return protocol.WaitCommSingel(timeout);
        }

        internal static void SleepFor(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }

        /// <summary>
        /// IndexOf(string) compares by the current culture, returns -1 when value is absent and 0
        /// when value is empty.
        /// </summary>
        internal static int IndexOfText(string text, string value)
        {
            return text.IndexOf(value);
        }

        /// <summary>
        /// Regex.Matches evaluates lazily, so the pattern runs only when the collection is counted
        /// or enumerated.
        /// </summary>
        internal static MatchCollection MatchAll(string input, string pattern)
        {
            return Regex.Matches(input, pattern);
        }

        internal static int GetMatchCount(MatchCollection matches)
        {
            return matches.Count;
        }

        /// <summary>
        /// The enumerator starts before the first match, so MoveNext must return true before
        /// GetCurrent is called.
        /// </summary>
        internal static IEnumerator GetMatchEnumerator(MatchCollection matches)
        {
            return matches.GetEnumerator();
        }

        /// <summary>
        /// Current is typed object. For a MatchCollection enumerator it is a Match, which the
        /// caller must cast before GetGroups.
        /// </summary>
        internal static object GetCurrent(IEnumerator enumerator)
        {
            return enumerator.Current;
        }

        internal static GroupCollection GetGroups(Match match)
        {
            return match.Groups;
        }

        /// <summary>
        /// Looking up a group name the pattern does not define does not throw; it returns a group
        /// whose Success is false.
        /// </summary>
        internal static Group GetGroup(GroupCollection groups, string name)
        {
            return groups[name];
        }

        /// <summary>
        /// For a group that did not take part in the match, Value is the empty string, so check
        /// IsGroupSuccess first when an empty capture is valid data.
        /// </summary>
        internal static string GetCaptureValue(Capture capture)
        {
            return capture.Value;
        }

        internal static bool MoveNext(IEnumerator enumerator)
        {
            return enumerator.MoveNext();
        }

        /// <summary>
        /// Called directly on the argument, so a null argument throws NullReferenceException here.
        /// </summary>
        internal static void DisposeObject(IDisposable disposable)
        {
            disposable.Dispose();
        }

        internal static void WriteLineTo(Protocol<QuadatiaGpsData> protocol, string line)
        {
            protocol.WriteLine(line);
        }

        /// <summary>
        /// Forwards the command text, response pattern, regex options, timeout and retry count
        /// unchanged and returns the protocol's result as object.
        /// </summary>
        internal static object SendCommandTo(Protocol<QuadatiaGpsData> protocol, string command, string pattern, RegexOptions options, int timeout, int retryCount)
        {
            return protocol.SendCommand(command, pattern, options, timeout, retryCount);
        }

        internal static bool IsGroupSuccess(Group group)
        {
            return group.Success;
        }
    }
}
