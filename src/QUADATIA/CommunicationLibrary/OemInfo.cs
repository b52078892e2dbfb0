/*
 * Carries receiver hardware, firmware and correction-link settings, and can copy itself through
 * Clone.
 */
using System;

namespace QUADATIA.CommunicationLibrary
{
  public class OemInfo : ICloneable
  {
    public string HWPlatformName;
    public string HWPlatformSN;
    public string FirmWareVersion;
    public string BootLoaderVersion;
    public double Ecutoff;
    public RefType InType;
    public RefType OutType;
    public ulong DiffBaudRate;
    public static readonly string[] RefTypeStrings = { "RTCA", "RTCMv2", "RTCMv3", "CMRv2", "NovAtel", "CMR+", "NovAtelX", "RTCMv3", "UniCore", "CMD" };

    /// <summary>
    /// Strings start empty rather than null, Ecutoff keeps its default 0.0, InType is CMD, OutType
    /// is RTCM23 and the baud rate is 19200.
    /// </summary>
    public OemInfo()
    {
      this.HWPlatformName = string.Empty;
      this.HWPlatformSN = string.Empty;
      this.FirmWareVersion = string.Empty;
      this.BootLoaderVersion = string.Empty;
      this.InType = RefType.CMD;
      this.OutType = RefType.RTCM23;
      this.DiffBaudRate = 19200UL;
    }

    public OemInfo(string platformName, string sn, string fwv, string blv, double eo, RefType i, RefType o, ulong b)
    {
      this.HWPlatformName = platformName;
      this.HWPlatformSN = sn;
      this.FirmWareVersion = fwv;
      this.BootLoaderVersion = blv;
      this.Ecutoff = eo;
      this.InType = i;
      this.OutType = o;
      this.DiffBaudRate = b;
    }

    /// <summary>
    /// Passes every field to the full constructor, so the copy starts equal to this one.
    /// Reassigning a field on either instance later leaves the other untouched.
    /// </summary>
    public object Clone()
    {
      return new OemInfo(this.HWPlatformName, this.HWPlatformSN, this.FirmWareVersion, this.BootLoaderVersion, this.Ecutoff, this.InType, this.OutType, this.DiffBaudRate);
    }
  }
}
