namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// The names the receiver commands (GPSParameter) and the Trimble parser use: aliases of the
    /// members above, and the flags the receiver's static-parameter reply carries.
    /// </summary>
    public partial class GPSProperty
    {
        public BaseType Interval
        {
            get { return RTKType; }
            set { RTKType = value; }
        }

        public RefType UpdateType
        {
            get { return GpsDataType; }
            set { GpsDataType = value; }
        }

        public RefType InType
        {
            get { return GpsDataType; }
            set { GpsDataType = value; }
        }

        public RefType OutType
        {
            get { return GpsDataType; }
            set { GpsDataType = value; }
        }

        public int Cutangle
        {
            get { return EcutOff; }
            set { EcutOff = value; }
        }

        public int Ecutoff
        {
            get { return EcutOff; }
            set { EcutOff = value; }
        }

        public bool Bd2
        {
            get { return SupportBD2; }
            set { SupportBD2 = value; }
        }

        public bool Glonass
        {
            get { return SupportGLONASS; }
            set { SupportGLONASS = value; }
        }

        public bool UseBd2
        {
            get { return IsUseBD2; }
            set { IsUseBD2 = value; }
        }

        public bool UseGlonass
        {
            get { return IsUseGLONASS; }
            set { IsUseGLONASS = value; }
        }

        public QUADATIA.Data.BLH BasePos
        {
            get { return BasePosition; }
            set { BasePosition = value; }
        }

        public double Undulation
        {
            get { return UndulationHeight; }
            set { UndulationHeight = value; }
        }

        public double AntennaHeight
        {
            get { return AntH; }
            set { AntH = value; }
        }

        public bool IsProduce { get; set; }
        public bool IsEdite { get; set; }
        public int Reset { get; set; }
        public bool IsGnGGa { get; set; }
        public bool IsAutoPowerOn { get; set; }
        public bool IsAutoCase { get; set; }
        public bool IsGetHPosByLPos { get; set; }
        public bool Gpgsv { get; set; }
        public bool IsSendPBLH { get; set; }
    }
}
