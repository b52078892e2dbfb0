// Stand-in for the UniCore command-text table Parse.Protocol, which is not in the first commit:
// each entry gives a placeholder token made from its name ("#" and the name). It holds none of the
// table's texts.

namespace Parse
{
    public static class Protocol
    {
        public static string BaseModeSet { get { return "#BaseModeSet"; } }
        public static string BasePos { get { return "#BasePos"; } }
        public static string BaseRTKLog1 { get { return "#BaseRTKLog1"; } }
        public static string BaseRTKLog2 { get { return "#BaseRTKLog2"; } }
        public static string BaseRTKLog3 { get { return "#BaseRTKLog3"; } }
        public static string BaseRTKLog4 { get { return "#BaseRTKLog4"; } }
        public static string BaseRTKLog5 { get { return "#BaseRTKLog5"; } }
        public static string BaseRTKLog6 { get { return "#BaseRTKLog6"; } }
        public static string BaseRTKLogReply { get { return "#BaseRTKLogReply"; } }
        public static string BaseSetRefType { get { return "#BaseSetRefType"; } }
        public static string BaudRateSet { get { return "#BaudRateSet"; } }
        public static string BoardResetRTK { get { return "#BoardResetRTK"; } }
        public static string BoardTest { get { return "#BoardTest"; } }
        public static string ComReset { get { return "#ComReset"; } }
        public static string ComRestart { get { return "#ComRestart"; } }
        public static string ConnectTest { get { return "#ConnectTest"; } }
        public static string ConnectTestReply { get { return "#ConnectTestReply"; } }
        public static string Ecutoff { get { return "#Ecutoff"; } }
        public static string EcutoffEx { get { return "#EcutoffEx"; } }
        public static string GpsRefInit { get { return "#GpsRefInit"; } }
        public static string LogBasePosClear { get { return "#LogBasePosClear"; } }
        public static string LogBasePosIntervalText { get { return "#LogBasePosIntervalText"; } }
        public static string LogBasePosOnceText { get { return "#LogBasePosOnceText"; } }
        public static string LogBasePosOnchanged { get { return "#LogBasePosOnchanged"; } }
        public static string LogClearBin { get { return "#LogClearBin"; } }
        public static string LogDateTimeClearBin { get { return "#LogDateTimeClearBin"; } }
        public static string LogDateTimeIntervalBin { get { return "#LogDateTimeIntervalBin"; } }
        public static string LogDateTimeOnChangedBin { get { return "#LogDateTimeOnChangedBin"; } }
        public static string LogDateTimeOnceBin { get { return "#LogDateTimeOnceBin"; } }
        public static string LogEphemerisClear { get { return "#LogEphemerisClear"; } }
        public static string LogEphemerisClearEx { get { return "#LogEphemerisClearEx"; } }
        public static string LogEphemerisIntervalBin { get { return "#LogEphemerisIntervalBin"; } }
        public static string LogEphemerisIntervalBinEx { get { return "#LogEphemerisIntervalBinEx"; } }
        public static string LogEphemerisOnceBin { get { return "#LogEphemerisOnceBin"; } }
        public static string LogEphemerisOnceBinEx { get { return "#LogEphemerisOnceBinEx"; } }
        public static string LogEphemerisOnchangedBin { get { return "#LogEphemerisOnchangedBin"; } }
        public static string LogEphemerisOnchangedBinEx { get { return "#LogEphemerisOnchangedBinEx"; } }
        public static string LogMixClear { get { return "#LogMixClear"; } }
        public static string LogMixGGA { get { return "#LogMixGGA"; } }
        public static string LogMixZDA { get { return "#LogMixZDA"; } }
        public static string LogPdopClear { get { return "#LogPdopClear"; } }
        public static string LogPdopInterval { get { return "#LogPdopInterval"; } }
        public static string LogPdopOnce { get { return "#LogPdopOnce"; } }
        public static string LogPdopOnchanged { get { return "#LogPdopOnchanged"; } }
        public static string LogPosClearBin { get { return "#LogPosClearBin"; } }
        public static string LogPosIntervalBin { get { return "#LogPosIntervalBin"; } }
        public static string LogPosOnceBin { get { return "#LogPosOnceBin"; } }
        public static string LogPosOnchangedBin { get { return "#LogPosOnchangedBin"; } }
        public static string Log_InterfaceModeConvert { get { return "#Log_InterfaceModeConvert"; } }
        public static string NoGpsRefInit { get { return "#NoGpsRefInit"; } }
        public static string RTCM { get { return "#RTCM"; } }
        public static string RTCMSetRTCM32 { get { return "#RTCMSetRTCM32"; } }
        public static string RefTypeSet { get { return "#RefTypeSet"; } }
        public static string RemoteBaseClear { get { return "#RemoteBaseClear"; } }
        public static string RemoteBaseExit { get { return "#RemoteBaseExit"; } }
        public static string RemoteBaseFixStatic { get { return "#RemoteBaseFixStatic"; } }
        public static string RemoteBaseInterface { get { return "#RemoteBaseInterface"; } }
        public static string RemoteBaseRTKLog1 { get { return "#RemoteBaseRTKLog1"; } }
        public static string RemoteBaseRTKLog2 { get { return "#RemoteBaseRTKLog2"; } }
        public static string RemoteBaseRTKLog3 { get { return "#RemoteBaseRTKLog3"; } }
        public static string RemoteBaseRTKLog4 { get { return "#RemoteBaseRTKLog4"; } }
        public static string RemoteBaseRTKLog5 { get { return "#RemoteBaseRTKLog5"; } }
        public static string RoverGPS { get { return "#RoverGPS"; } }
        public static string RoverGPS_RTK { get { return "#RoverGPS_RTK"; } }
        public static string RoverSet { get { return "#RoverSet"; } }
        public static string Rover_GGA { get { return "#Rover_GGA"; } }
        public static string SetBaseEcutoff { get { return "#SetBaseEcutoff"; } }
        public static string SetBaseEcutoffEx { get { return "#SetBaseEcutoffEx"; } }
        public static string StaticPOS { get { return "#StaticPOS"; } }
        public static string StaticPOSInit { get { return "#StaticPOSInit"; } }
        public static string UniCoreElevMask { get { return "#UniCoreElevMask"; } }
        public static string UniCoreMask { get { return "#UniCoreMask"; } }
        public static string UniCoreModeSet { get { return "#UniCoreModeSet"; } }
        public static string UniCoreNoneSolutionMask { get { return "#UniCoreNoneSolutionMask"; } }
        public static string UniCoreSet { get { return "#UniCoreSet"; } }
        public static string UniCoreTest { get { return "#UniCoreTest"; } }
    }
}
