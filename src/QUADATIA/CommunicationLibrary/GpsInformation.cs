/*
 * Describes a receiver's capabilities and settings: firmware and serial strings, supported and
 * enabled satellite-system flags, base/rover roles, differential baud rate and input/output
 * RefType values. The constructor sets the defaults, and Clone copies each field into a new
 * instance.
 */
using System;

namespace QUADATIA.CommunicationLibrary
{
    public class GpsInformation : ICloneable
    {
        public int Ecutoff;
        public RefType InType;
        public RefType OutType;
        public ulong DiffBaudrate;
        public string Firmware;
        public string SN;
        //Support Gps Sbas Glonass Bd models
        public bool Gps;
        public bool Glonass;
        public bool Sbas;
        public bool Bd2;
        //Use Gps Sbas Glonass Bd models
        public bool UseGlonass;
        public bool UseBd2;
        public bool UseGPS;
        //base and rover confignation 
        public bool CanBeBase;
        public bool CanBeRover;
        #region ICloneable 成员
        public object Clone()
        {
            // Copies field by field. Strings are immutable, so sharing Firmware and SN does not
            // let one object change the other.
            GpsInformation obj = new GpsInformation();
            obj.Ecutoff = this.Ecutoff;
            obj.InType = InType;
            obj.OutType = OutType;
            obj.DiffBaudrate = DiffBaudrate;
            obj.Firmware = Firmware;
            obj.SN = SN;
            //Support Gps Sbas Glonass Bd models
            obj.Gps = Gps;
            obj.Glonass = Glonass;
            obj.Sbas = Sbas;
            obj.Bd2 = Bd2;
            //Use Gps Sbas Glonass Bd models
            obj.UseGlonass = UseGlonass;
            obj.UseBd2 = UseBd2;
            obj.UseGPS = UseGPS;
            //base and rover confignation 
            obj.CanBeBase = CanBeBase;
            obj.CanBeRover = CanBeRover;
            return obj;
        }
        #endregion

        public GpsInformation()
        {
            // Only GPS support is set, while Glonass, Sbas and Bd2 support stay false. Every Use
            // flag starts true, even for systems not marked as supported.
            Gps = true;//默认支持GPS
            Firmware = string.Empty;
            SN = string.Empty;
            CanBeBase = true;
            CanBeRover = true;
            UseGlonass = true;
            UseBd2 = true;
            UseGPS = true;
            DiffBaudrate = 19200;
            InType = RefType.CMR;
            OutType = RefType.CMR;
        }
    }
}
