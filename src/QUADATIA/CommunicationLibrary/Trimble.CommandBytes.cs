using System;

namespace QUADATIA.CommunicationLibrary
{
    public static partial class Trimble
    {
        public partial class CommandSBAS
        {
            public Byte[] GetBytes()
            {
                // Record type 0x16 with one data byte: the SBAS tracking flag.
                return new Byte[] { 0x16, 1, (Byte)SVFlag };
            }
        }

        public partial class SurveyMode
        {
            public Byte[] GetBytes()
            {
                // Record type 0x25 with one data byte: the survey mode.
                return new Byte[] { 0x25, 1, (Byte)SMT };
            }
        }

        public partial class Tracking
        {
            public Byte[] GetBytes()
            {
                // Record type 0x29 with six data bytes: GPS L2 CT flag, L2 CS mode, L5 mode,
                // GLONASS L2 P mode, GLONASS flags (bit 0 L1 C/A, bit 1 L1 P, bit 2 L2 C/A) and
                // BeiDou flags (bit 0 B1, bit 1 B2).
                return new Byte[]
                {
                    0x29, 6,
                    (Byte)(GpsL2_CT ? 1 : 0),
                    (Byte)Gps_L2_CS_Mode,
                    (Byte)Gps_L5_Mode,
                    (Byte)GlonassL2P_Mode,
                    (Byte)((GlonassL1_CA ? 1 : 0) | (GlonassL1_P ? 2 : 0) | (GlonassL2_CAM ? 4 : 0)),
                    (Byte)((BD_B1 ? 1 : 0) | (BD_B2 ? 2 : 0))
                };
            }
        }
    }
}
