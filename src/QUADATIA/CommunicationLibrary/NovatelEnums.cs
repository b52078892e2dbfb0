using System;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// NovAtel BESTPOS解算状态（日志中的32位值）。
    /// </summary>
    public enum BestposSolutionState
    {
        SOL_COMPUTED = 0,
        INSUFFICIENT_OBS = 1,
        NO_CONVERGENCE = 2,
        SINGULARITY = 3,
        COV_TRACE = 4,
        TEST_DIST = 5,
        COLD_START = 6,
        V_H_LIMIT = 7,
        VARIANCE = 8,
        RESIDUALS = 9,
        INTEGRITY_WARNING = 13,
        PENDING = 18,
        INVALID_FIX = 19
    }

    /// <summary>
    /// NovAtel BESTPOS定位类型（日志中的32位值）。
    /// </summary>
    public enum BestposPositionType
    {
        NONE = 0,
        FIXEDPOS = 1,
        FIXEDHEIGHT = 2,
        DOPPLER_VELOCITY = 8,
        SINGLE = 16,
        PSRDIFF = 17,
        WAAS = 18,
        PROPAGATED = 19,
        OMNISTAR = 20,
        L1_FLOAT = 32,
        IONOFREE_FLOAT = 33,
        NARROW_FLOAT = 34,
        L1_INT = 48,
        WIDE_INT = 49,
        NARROW_INT = 50,
        INS = 52,
        INS_PSRSP = 53,
        INS_PSRDIFF = 54,
        CDGPS = 66
    }

    /// <summary>
    /// NovAtel TRACKSTAT通道跟踪状态字的标志位。
    /// </summary>
    [Flags]
    public enum TrackLockStatus
    {
        PhaseLock = 0x400,
        ParityKnown = 0x800,
        CodeLocked = 0x1000
    }

    /// <summary>
    /// NovAtel BESTPOS中参与解算的信号掩码。
    /// </summary>
    [Flags]
    public enum SingleUseMask : byte
    {
        GpsL1 = 0x01,
        GpsL2 = 0x02,
        GpsL5 = 0x04,
        GlonassL1 = 0x10,
        GlonassL2 = 0x20
    }
}
