/*
 * Drives a surveying instrument through separate angle and distance serial links plus a command
 * port, and can also produce random demo readings. Open checks that an angle reply arrives within
 * two seconds and then starts a thread-pool timer. Each tick reads or simulates angles, applies
 * the instrument error and orientation corrections, handles distance according to the current
 * survey mode, stores the results in TSData, and raises the level, angle and distance events.
 * GetSD starts a distance measurement: in MediumSeparate it waits for the result itself, and in
 * the other modes the timer collects the readings later. Strings arriving on the command port are
 * routed to these same methods. The survey mode, the averaging counters and the orientation offset
 * are shared between caller threads and the timer callback.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using QUADATIA.CommunicationLibrary;
using System.IO.Ports;
using QUADATIA.CommunicationLibrary.Properties;
using BrabeRo.Data;
using BrabeRo.Param;


namespace QUADATIA.CommunicationLibrary
{
    public class ProtocolTS
    {
        #region Public Properties

        public string INST;
        public string SerialNum;
        /// <summary>
        /// When false, AngleAdjust applies only the index error and skips tilt compensation.
        /// </summary>
        public bool IsUseTSAxisErr;
        /// <summary>
        /// Instrument constants and tilt values used by AngleAdjust and SDAdjust.
        /// GetTiltCompensation overwrites Vx and Vy with 0 on every real-instrument tick.
        /// </summary>
        public ErrorsVale Errs;
        /// <summary>
        /// While true, the CompensationMode setter ignores new values.
        /// </summary>
        public bool IsIndexErrCheck;
        /// <summary>
        /// Chooses which of VToG, VToZ or VToU AngleAdjust applies to the published vertical angle.
        /// Values outside these three leave the angle as CheckAngle returned it.
        /// </summary>
        public VertAngleMode VAType;
        /// <summary>
        /// Base angles for demo mode, in radians. Each demo tick adds a random 0 to 5 degrees to
        /// them.
        /// </summary>
        public double HorAngleDemo;
        public double VerAngleDemo;
        #endregion

        #region Private Fields

        /// <summary>
        /// Radians per degree, about 0.01745.
        /// </summary>
        private double _oneDegree = 1d / 180d * Math.PI;
        /// <summary>
        /// Horizontal orientation offset in radians, kept in [0, 2π] by SetHorAngle. AngleAdjust
        /// subtracts it from every corrected horizontal angle.
        /// </summary>
        private double betaA;
        /// <summary>
        /// Backing field of IsRunInTS. It is true only after Open has received an angle reply.
        /// </summary>
        private bool _isOpen;
        private bool _isDemo;
        /// <summary>
        /// Demo-only flag. GetSD sets it and StopDistanceObserve clears it. While it is set, the
        /// timer generates demo distances.
        /// </summary>
        private bool _m_bDistanceObserveing;
        /// <summary>
        /// Set whenever a new distance is stored. The timer clears it just before raising
        /// GetDistData, so each distance is raised at most once.
        /// </summary>
        private bool _m_bDistDataUpdated;
        private ProtocolTSAngle M_ProtocolTSAngle_OBJ;
        private ProtocolTSDistance M_ProtocolTSDistance_OBJ;
        protected TSSerialPort tsPort;
        private CompensationMode _compMode;
        //读角度的时间间隔，单位毫秒
        //默认为200
        //增加此参数主要考虑到某些老的型号仪器读取较慢，需要调整读取间隔的时间
        private int time_Interval;

        //在仪器支持的测距模式外，增加一种测距模式：
        //测量多次，求出平均值
        //在此设定模式的测量次数
        private System.Threading.Timer _m_pObsAngleTimer;//声明一个线程定时器
        /// <summary>
        /// Current distance survey mode, MediumSeparate by default. It decides whether GetSD waits
        /// for a result or leaves the readings to the timer.
        /// </summary>
        private DistSurveyMode _m_eLastAngleDistSurveyMode;
        /// <summary>
        /// Number of readings averaged in MednSeparat2s mode. The one-argument SetDistMode sets it
        /// to 3.
        /// </summary>
        private int LastAngleDistSurveyModeTimes;
        /// <summary>
        /// Count of readings summed so far for the MednSeparat2s average. GetSD resets it to 0, and
        /// the timer stops taking readings once it reaches LastAngleDistSurveyModeTimes.
        /// </summary>
        private int _distIntegrateTimes;
        /// <summary>
        /// Running sum for the MednSeparat2s average. Despite its name, it is used on the
        /// real-instrument path as well as in demo mode.
        /// </summary>
        private double _demo_distIntegrateSum;
        /// <summary>
        /// Corrected angle reading that is passed to GetAngleData subscribers. On the
        /// real-instrument path each tick replaces it with a new object.
        /// </summary>
        private TSAngleData _m_xAngle;
        private TSDistData _m_xDist;
        private Random mRnd;
        /// <summary>
        /// Combined horizontal, vertical and slope-distance result returned by TSData. A SlopeDist
        /// of -1 means no distance is to be shown.
        /// </summary>
        private HR_V_SD _m_xTSData;
        //参数_angleOverTimeMs
        //等待测距结果的最长时间，单位毫秒
        private int _angleOverTimeMs;
        /// <summary>
        /// Raw, uncorrected angle of the current tick. AngleAdjust always corrects from this value,
        /// so corrections are never applied twice.
        /// </summary>
        private HR_V cur_Angle;

        #endregion



        #region Public methods

        ///构造函数
        ///默认读取测角测距数据的时间间隔200毫秒
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProtocolTS()
            : this(200)
        {

        }
        ///构造函数
        ///timeInterval:读取测角测距数据的时间间隔，单位毫秒
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProtocolTS(int timeInterval)
        {

            _m_eLastAngleDistSurveyMode = DistSurveyMode.MediumSeparate;
            INST = string.Empty;
            SerialNum = string.Empty;
            LastAngleDistSurveyModeTimes = 1;
            _m_xAngle = new TSAngleData();
            _m_xDist = new TSDistData();
            mRnd = new Random();
            _angleOverTimeMs = 10000;
            IsUseTSAxisErr = true;
            Errs = new ErrorsVale();
            this.time_Interval = timeInterval;

            try
            {
                // Both links are created here but only opened by Open. The angle link runs at
                // 115200 baud and the distance link at 9600 baud.
                SerialPort anglePort = new SerialPort("ANGLE_PORT", 115200);
                SerialPort distPort = new SerialPort("DIST_PORT", 9600);
                M_ProtocolTSAngle_OBJ = new ProtocolTSAngle(new TSAngleData(), anglePort);
                M_ProtocolTSDistance_OBJ = new ProtocolTSDistance(new TSDistData(), distPort);
                tsPort = new TSSerialPort("TS_PORT");
                // Every string the command port delivers is handed to ProcessCommand.
                tsPort.GetSerialPort += new TSSerialPort.SerialPortData(OnSerialPortData);
            }
            catch
            {
            }

            // A due time of Infinite keeps the timer idle until Open or RunDemo calls Change. The
            // period is time_Interval.
            _m_pObsAngleTimer = new System.Threading.Timer(AngleObsTimerHandler, null, Timeout.Infinite, time_Interval);

        }//ProtocolTS(int timeInterval)

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSerialPortData(string cmd)
        {
            ProcessCommand(cmd);
        }

        public TSSerialPort TSPort
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return tsPort; }
        }
        /// <summary>
        /// 获取或设置倾斜改正模式
        /// </summary>
        public CompensationMode CompensationMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _compMode; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Index-error checking locks the compensation mode: assignments made during it are
                // silently dropped.
                if (IsIndexErrCheck)
                    return;
                _compMode = value;
            }
        }
        /// <summary>
        /// 获取通讯连接是否打开状态
        /// </summary>
        public bool IsOpen
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The connection counts as open only when both the angle and the distance links
                // are open.
                return M_ProtocolTSAngle_OBJ.Comm.IsOpen && M_ProtocolTSDistance_OBJ.Comm.IsOpen;
            }
        }

        /// <summary>
        /// 通讯连接打开
        /// </summary>
        /// <returns>操作是否成功</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Open()
        {
            // Reset first, so a failed attempt leaves IsRunInTS false and the cleanup below runs.
            IsRunInTS = false;
            try
            {
                //数据发送之后，会在这里等待直到读取到数据为止
                const int WaitingTimeMax_ms = 2000;

                const int TryTime_Max = 3;

                int i = 0;
                // Makes at most three attempts, and stops as soon as both links report open.
                for (i = 0; !IsOpen && i < TryTime_Max; i++)
                {
                    M_ProtocolTSAngle_OBJ.Comm.Open();
                    M_ProtocolTSDistance_OBJ.Comm.Open();
                }
                if (IsOpen)
                {
                    int tStart = System.Environment.TickCount;


                    // Polls every 10 ms for up to 2000 ms. Only a real angle reply proves the
                    // instrument is answering, so an open port alone is not enough.
                    while (System.Environment.TickCount - tStart < WaitingTimeMax_ms)
                    {
                        if (M_ProtocolTSAngle_OBJ.GetLastAngle())
                        {
                            IsRunInTS = true;
                            // GetInstrumentInfo fills INST and SerialNum from the distance
                            // module's version text. Its result is ignored here.
                            GetInstrumentInfo();
                            // Starts the periodic tick immediately, now that the instrument has
                            // answered.
                            _m_pObsAngleTimer.Change(0, time_Interval);
                            break;
                        }
                        System.Threading.Thread.Sleep(10);
                    }
                }
            }
            catch (Exception ec)
            {
                MessageBox.Show(ec.Message);
            }


            // Reached both after a timeout and after an exception. Either way the user is told,
            // and both links are closed again.
            if (IsRunInTS == false)
            {
                MessageBox.Show(QUADATIA.CommunicationLibrary.Properties.Resources.Txt_NotRunInTS);
                M_ProtocolTSAngle_OBJ.Comm.Close();
                M_ProtocolTSDistance_OBJ.Comm.Close();
            }

            return IsRunInTS;

        }//Open()

        /// <summary>
        /// 通讯连接关闭
        /// </summary>
        /// <returns>操作是否成功</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Close()
        {
            try
            {
                // Stops the periodic tick before the ports close, so later ticks do not read
                // closed links.
                _m_pObsAngleTimer.Change(Timeout.Infinite, time_Interval);

                M_ProtocolTSAngle_OBJ.Comm.Close();
                M_ProtocolTSDistance_OBJ.Comm.Close();
            }
            catch
            {
                return false;
            }
            return true;

        }//Close()

        /// <summary>
        /// 获取测量数据
        /// </summary>
        public HR_V_SD TSData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _m_xTSData; }
        }

        /// <summary>
        /// 获取是否运行在全站仪上
        /// </summary>
        public bool IsRunInTS
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isOpen; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _isOpen = value; }
        }


        /// <summary>
        /// 是否为演示模式
        /// </summary>
        public bool IsDemoMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return !IsRunInTS && _isDemo; }
        }

        /// <summary>
        /// 运行演示
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RunDemo()
        {
            _isDemo = true;

            // Starts ticking at once. The demo branch runs only while IsRunInTS is false.
            _m_pObsAngleTimer.Change(0, time_Interval);
        }

        /// <summary>
        /// 停止演示
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopDemo()
        {
            _isDemo = false;
            _m_pObsAngleTimer.Change(Timeout.Infinite, time_Interval);
        }

        /// <summary>
        /// 角度改正
        /// </summary>
        /// <returns>操作是否成功</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AngleAdjust()
        {
            // With axis errors turned off, only the index error i is applied, with C and H passed
            // as 0, and tilt compensation is skipped. The betaA offset, CheckAngle and the VAType
            // conversion below apply either way.
            if (!IsUseTSAxisErr)
            {
                // Passing 0 for C and H means only the index error i changes the reading.
                TSErrorAdjust.CommonAdjust(cur_Angle, 0, 0, Errs.i, ref _m_xAngle.AngleValue);
            }
            else
            {
                TSErrorAdjust.CommonAdjust(cur_Angle, Errs.C, Errs.H, Errs.i, ref _m_xAngle.AngleValue);
                //倾斜改正
                if (CompensationMode == CompensationMode.Single)
                {
                    // Single-axis compensation uses only Vy, and Double uses Vx and Vy. Both are 0
                    // on the instrument path because GetTiltCompensation runs just before this
                    // method.
                    TSErrorAdjust.SingleAdjust(cur_Angle, Errs.Vy, ref _m_xAngle.AngleValue);
                }
                else if (CompensationMode == CompensationMode.Double)
                {
                    TSErrorAdjust.DoubleAdjust(cur_Angle, Errs.Vx, Errs.Vy, ref _m_xAngle.AngleValue);
                }
            }
            // Applies the user's orientation from SetHorAngle. For example, a raw 1.0 rad with
            // betaA 0.5 gives 0.5 rad.
            _m_xAngle.AngleValue.HorAngle = _m_xAngle.AngleValue.HorAngle - betaA;
            // Both angles go through CheckAngle after the offset, because subtracting betaA can
            // move the horizontal angle out of its usual range.
            TSErrorAdjust.CheckAngle(ref _m_xAngle.AngleValue.VertAngle);
            TSErrorAdjust.CheckAngle(ref _m_xAngle.AngleValue.HorAngle);
            // ComputAngle is always derived from the vertical angle before the VAType conversion
            // below, so it does not depend on the display mode.
            _m_xAngle.AngleValue.ComputAngle = TSErrorAdjust.VToU(_m_xAngle.AngleValue.VertAngle);

            switch (VAType)
            {
                case VertAngleMode.Zenith:
                    {
                        //天顶距
                        _m_xAngle.AngleValue.VertAngle = TSErrorAdjust.VToG(_m_xAngle.AngleValue.VertAngle);
                        break;
                    }
                case VertAngleMode.Nadir:
                    {
                        //天底距
                        _m_xAngle.AngleValue.VertAngle = TSErrorAdjust.VToZ(_m_xAngle.AngleValue.VertAngle);
                        break;
                    }
                case VertAngleMode.Horizontal:
                    {
                        //水平角
                        _m_xAngle.AngleValue.VertAngle = TSErrorAdjust.VToU(_m_xAngle.AngleValue.VertAngle);
                        break;
                    }
            }
            return true;
        }
        //AngleAdjust()

        /// <summary>
        /// 仪器加乘常数改正
        /// </summary>
        /// <param name="dist">原始距离</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SDAdjust(ref double dist)
        {
            // Applies the instrument constants A, R, PPM and PSM to the raw distance in place.
            dist = TSErrorAdjust.DistErr(Errs.A, Errs.R, Errs.PPM, Errs.PSM, dist);
            return true;
        }        //SDAdjust()

        /// <summary>
        /// 处理串口收到的指令
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ProcessCommand(string cmd)
        {
            TSDistData dist;
            string str;
            // Unknown strings fall through without any action, and the method always returns true.
            switch (cmd)
            {
                case "平距":
                    {
                        SetDistMode(DistSurveyMode.MediumSeparate);
                        break;
                    }
                case "放样":
                    {
                        SetDistMode(DistSurveyMode.FastSeparate);
                        break;
                    }
                case "跟踪测量":
                    {
                        SetDistMode(DistSurveyMode.MednSeparat3s);
                        break;
                    }
                case "激光":
                    {
                        Laser();
                        break;
                    }
                case "镜常数":
                    {
                        SetPrismMode(true);
                        break;
                    }
                case "镜无棱":
                    {
                        SetPrismMode(false);
                        break;
                    }
                case "ESC":
                    {
                        StopDistanceObserve();
                        break;
                    }
                case "测量":
                    {
                        // A fresh object is measured and its text is written back to the command
                        // port. In MediumSeparate mode this call can block for up to
                        // _angleOverTimeMs.
                        dist = new TSDistData();
                        GetSD(dist);
                        tsPort.Write(dist.ValueString());
                        break;
                    }
                case "仪器信息":
                    {
                        str = string.Empty;
                        // Writes an empty string back if the version query fails.
                        if (GetInstrumentInfo())
                        {
                            str = M_ProtocolTSDistance_OBJ.Version;
                        }
                        tsPort.Write(str);
                        break;
                    }
                case "数字数据":
                    {
                        // Sends the latest combined reading that the timer stored.
                        tsPort.Write(TSData.ToString());
                        break;
                    }
            }

            return true;
        }
        /// <summary>
        /// 设置棱镜模式
        /// </summary>
        /// <param name="usePrism">true为使用，false为不使用</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetPrismMode(bool usePrism)
        {
            return M_ProtocolTSDistance_OBJ.SetPrismMode(usePrism);
        }        //SetPrismMode(bool usePrism)
        /// <summary>
        /// 停止测距
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool StopDistanceObserve()
        {
            // In demo mode, clearing the flag is enough, because the timer then stops generating
            // distances.
            if (_isDemo)
            {
                _m_bDistanceObserveing = false;
                return true;
            }
            // With no instrument connection there is nothing to stop, and the call reports
            // success.
            if (!IsRunInTS) return true;
            return M_ProtocolTSDistance_OBJ.StopDistanceObserve();
        }        //StopDistanceObserve()

        /// <summary>
        /// 设置丝网亮度
        /// </summary>
        /// <param name="lum">0为默认亮度；1为最亮</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetCrossLuminance(double lum)
        {
            // Accepts any value and returns true without sending anything to the instrument.
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetHorAngle(double angle, double curAngle)
        {
            // Only targets within [0, 2π] radians are accepted. Anything else is rejected before
            // betaA changes.
            if (angle < 0)
            {
                return false;
            }
            if (angle > 2 * Math.PI)
            {
                return false;
            }
            // curAngle is a displayed angle with the old betaA already subtracted. Adding betaA
            // back gives the raw angle, and subtracting the target gives the new offset. Example:
            // displayed 0.8 with betaA 0.2 gives raw 1.0, so a target of 0.5 makes betaA 0.5.
            double temp = curAngle + betaA;
            betaA = temp - angle;
            // Wraps the offset back into [0, 2π]. Example: raw 0.3 with a target of 1.0 gives
            // -0.7, which becomes about 5.583.
            if (betaA > 2 * Math.PI)
            {
                betaA -= 2 * Math.PI;
            }
            if (betaA < 0)
            {
                betaA += 2 * Math.PI;
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetHorAngle(double angle)
        {
            // Uses the latest published horizontal angle as curAngle. It returns true even if the
            // two-argument overload rejected the angle.
            SetHorAngle(angle, _m_xAngle.AngleValue.HorAngle);
            return true;
        }

        /// <summary>
        /// 开启瞄准光
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Laser()
        {
            // In demo mode, reports success without touching the distance link.
            if (_isDemo) return true;
            return M_ProtocolTSDistance_OBJ.Laser();
        }      //Laser()

        /// <summary>
        /// 测量斜距
        /// </summary>
        /// <param name="dist">斜距</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetSD(TSDistData dist)
        {
            int tStart;

            // In demo mode, MediumSeparate produces a complete random reading at once.
            // MednSeparat2s only restarts the average, which the timer then builds. For the other
            // modes, setting the observing flag is all that is needed.
            if (_isDemo)
            {
                _m_bDistanceObserveing = true;
                if (this._m_eLastAngleDistSurveyMode == DistSurveyMode.MediumSeparate)
                {
                    // Random slope distance in [0, 100). It shares the caller's object as
                    // _m_xDist, and TSData gets random angles in [0, 2π) and [0, π).
                    dist.DistValue = mRnd.NextDouble() * 100;
                    dist.ObsType = TSObsdataType.Demo;
                    _m_xDist = dist;
                    _m_xTSData = new HR_V_SD();
                    _m_xTSData.SlopeDist = dist.DistValue;
                    _m_xTSData.HR = mRnd.NextDouble() * Math.PI * 2;
                    _m_xTSData.V = mRnd.NextDouble() * Math.PI;
                    _m_bDistDataUpdated = true;
                }
                else if (this._m_eLastAngleDistSurveyMode == DistSurveyMode.MednSeparat2s)
                {
                    _demo_distIntegrateSum = 0.0;
                    _distIntegrateTimes = 0;
                }
                return true;
            }
            else
            {
                if (IsRunInTS)
                {
                    if (_m_eLastAngleDistSurveyMode == DistSurveyMode.MednSeparat2s)
                    {
                        // Restarts the running average for the timer, which adds readings until
                        // the configured count is reached.
                        _demo_distIntegrateSum = 0.0;
                        _distIntegrateTimes = 0;
                    }
                    // Discards bytes already buffered on the distance link, so an earlier reply is
                    // not taken as the result of this measurement.
                    M_ProtocolTSDistance_OBJ.Comm.ReadExisting();
                    M_ProtocolTSDistance_OBJ.SetObserveMode(this._m_eLastAngleDistSurveyMode);
                    // Hides the previous distance until a new one arrives.
                    _m_xTSData.SlopeDist = -1d;//不显示距离结果

                    // Only MediumSeparate waits here. The other modes return at once, and
                    // AngleObsTimerHandler collects their readings.
                    if (_m_eLastAngleDistSurveyMode != DistSurveyMode.MediumSeparate)
                        return true;

                    tStart = System.Environment.TickCount;

                    // Busy-waits for up to _angleOverTimeMs (10000 ms by default) without sleeping
                    // between polls.
                    while (System.Environment.TickCount - tStart < _angleOverTimeMs)
                    {
                        // A new reading gets the instrument constants, as on the timer path.
                        if (M_ProtocolTSDistance_OBJ.GetLastDistance())
                        {
                            SDAdjust(ref M_ProtocolTSDistance_OBJ.Msg.DistValue);
                            break;
                        }
                    }
                    // Runs after a timeout as well. The last message is then stored and published
                    // unchanged, and the return value shows whether it is valid.
                    _m_xDist = M_ProtocolTSDistance_OBJ.Msg;
                    dist.DistValue = _m_xDist.DistValue;
                    dist.ObsType = _m_xDist.ObsType;
                    _m_xTSData.SlopeDist = dist.DistValue;
                    _m_bDistDataUpdated = true;
                    return _m_xDist.ObsType == TSObsdataType.Valid;
                }
                return false;
            }
        }       //GetSD(TSDistData dist)

        /// <summary>
        /// 设置测距模式
        /// </summary>
        /// <param name="om">测距模式</param>
        /// <param name="times">多次测量时的测量次数</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDistMode(DistSurveyMode om, int times)
        {
            // Sets the mode and the averaging count together. The count only matters for
            // MednSeparat2s.
            _m_eLastAngleDistSurveyMode = om;
            LastAngleDistSurveyModeTimes = times;
        }        //SetDistMode(DistSurveyMode om,int times)


        /// <summary>
        /// 设置距离模式
        /// </summary>
        /// <param name="om">测距模式</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDistMode(DistSurveyMode om)
        {

            this._m_eLastAngleDistSurveyMode = om;
            // Only MednSeparat2s resets the count, to 3. Other modes leave the previous count in
            // place.
            if (om == DistSurveyMode.MednSeparat2s)
            {
                LastAngleDistSurveyModeTimes = (3);
            }
        }      //SetDistMode(DistSurveyMode om)


        /// <summary>
        /// 读取水平倾斜改正值
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetTiltCompensation()
        {
            // Tilt values are always 0, so Single and Double compensation in AngleAdjust get zero
            // input.
            Errs.Vx = 0.0;
            Errs.Vy = 0.0;

            return true;

        }//GetTiltCompensation()

        /// <summary>
        /// 读取水平xy倾斜值
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetLevelSlant(out double x, out double y)
        {
            // Always reports a level tilt of (0, 0), and RaiseLevelData publishes exactly that.
            x = 0.0;
            y = 0.0;
            return true;
        }        //GetLevelSlant(out double x,out double y)

        /// <summary>
        /// 读取丝网照明
        /// </summary>
        /// <param name="lum"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetCrossLuminance(out double lum)
        {
            // Always returns 0 and true, without querying the instrument.
            lum = 0;
            return true;
        }        //GetCrossLuminance(out double lum)

        /// <summary>
        /// 获取发射接收信号的灵敏度
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetSignalStrength()
        {
            return true;
        }       //GetSignalStrength()
        /// <summary>
        /// 取电池信息
        /// Level 0~10
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetElectricQuantity()
        {
            // Always reports level 5 on the 0 to 10 scale.
            return 5;
        }        //GetElectricQuantity()

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool GetInstrumentInfo()
        {
            bool rV;
            // Queries the distance module. On failure, INST and SerialNum keep their old values.
            rV = M_ProtocolTSDistance_OBJ.GetVersion();
            if (!rV)
                return rV;
            // The version text must contain a ':'. The part before it becomes INST and the part
            // after it SerialNum. Without a ':', reading tmp[1] throws IndexOutOfRangeException.
            string[] tmp = M_ProtocolTSDistance_OBJ.Version.Split(':');
            INST = tmp[0];
            SerialNum = tmp[1];
            return rV;
        }

        #endregion

        #region Events

        #region GetAngleData
        /// <summary>
        /// 定义一个为仪器取出角度外部调用的委托
        /// </summary>
        /// <param name="angleData">角度数据</param>
        public delegate void GetAngleDataHandler(TSAngleData angleData);
        /// <summary>
        /// 给定时器调用的委托
        /// </summary>
        public event GetAngleDataHandler GetAngleData;

        #endregion

        #region GetLevelData

        /// <summary>
        /// 定义一个为仪器取出倾斜数据外部调用的委托
        /// </summary>
        /// <param name="x">x值</param>
        /// <param name="y">y值</param>
        public delegate void GetLevelDataHandler(double x, double y);
        /// <summary>
        /// 给定时器调用的委托
        /// </summary>
        public event GetLevelDataHandler GetLevelData;

        #endregion

        #region GetDistData
        /// <summary>
        /// 定义一个为仪器取出距离外部调用的委托
        /// </summary>
        /// <param name="distData">距离数据</param>
        public delegate void GetDistDataHandler(TSDistData distData);

        /// <summary>
        /// 给定时器调用的委托
        /// </summary>
        public event GetDistDataHandler GetDistData;

        #endregion
        /// <summary>
        /// Runs on a thread-pool thread every time_Interval ms, so subscribers to the three events
        /// are called on that thread and not on the UI thread. It does nothing for angles when
        /// neither demo mode nor the instrument connection is active.
        /// </summary>
        private void AngleObsTimerHandler(object state)
        {
            if (IsDemoMode)
            {
                _m_xAngle.ObsType = TSObsdataType.Demo;
                // Each demo angle lies in [base, base + 5°). For example, HorAngleDemo 1.0 rad
                // gives values from 1.0 to about 1.0873 rad.
                _m_xAngle.AngleValue = new HR_V(mRnd.NextDouble() * 5 * _oneDegree + HorAngleDemo
                    , mRnd.NextDouble() * 5 * _oneDegree + VerAngleDemo);
                _m_xAngle.AngleValue.ComputAngle = TSErrorAdjust.VToU(_m_xAngle.AngleValue.VertAngle);

                if (_m_bDistanceObserveing)
                {
                    // Continuous modes get a fresh random distance in [0, 100) on every tick.
                    if (_m_eLastAngleDistSurveyMode == DistSurveyMode.MednSeparat3s
                        || _m_eLastAngleDistSurveyMode == DistSurveyMode.FastSeparate)
                    {
                        _m_bDistDataUpdated = true;
                        _m_xDist.ObsType = TSObsdataType.Demo;
                        _m_xTSData.SlopeDist = _m_xDist.DistValue = mRnd.NextDouble() * 100;
                    }
                    else if (_m_eLastAngleDistSurveyMode == DistSurveyMode.MednSeparat2s
                        && LastAngleDistSurveyModeTimes > _distIntegrateTimes)
                    {
                        // Adds one random reading per tick and publishes the running mean. With
                        // readings 10, 20 and 30 the published values are 10, 15 and 20. After
                        // LastAngleDistSurveyModeTimes readings the value stops changing.
                        _m_bDistDataUpdated = true;
                        _demo_distIntegrateSum += mRnd.NextDouble() * 100;
                        _distIntegrateTimes++;
                        _m_xDist.ObsType = TSObsdataType.Demo;
                        _m_xDist.DistValue = _demo_distIntegrateSum / _distIntegrateTimes;
                        _m_xTSData.SlopeDist = _m_xDist.DistValue;
                    }
                }
            }
            else if (IsRunInTS)
            {
                // The return value is ignored. Msg keeps the last reading received, so a tick with
                // no new data corrects the previous raw angle again.
                M_ProtocolTSAngle_OBJ.GetLastAngle();
                // The corrections go into a copy of the reading: a tick that brings no new reading
                // corrects the raw angles again, not the already corrected ones.
                _m_xAngle = new TSAngleData();
                _m_xAngle.ObsType = M_ProtocolTSAngle_OBJ.Msg.ObsType;
                _m_xAngle.AngleValue = M_ProtocolTSAngle_OBJ.Msg.AngleValue;
                // The raw value is kept apart from _m_xAngle, which AngleAdjust overwrites with
                // the corrected result.
                cur_Angle = _m_xAngle.AngleValue;
                // Zeroes the tilt values before AngleAdjust reads them.
                GetTiltCompensation();
                AngleAdjust();

                // Continuous modes take a new distance whenever the link has one, and apply the
                // instrument constants before publishing it.
                if (_m_eLastAngleDistSurveyMode == DistSurveyMode.MednSeparat3s
                    || _m_eLastAngleDistSurveyMode == DistSurveyMode.FastSeparate)
                {
                    if (M_ProtocolTSDistance_OBJ.GetLastDistance())
                    {
                        _m_bDistDataUpdated = true;
                        _m_xDist = M_ProtocolTSDistance_OBJ.Msg;
                        SDAdjust(ref _m_xDist.DistValue);
                        _m_xTSData.SlopeDist = _m_xDist.DistValue;
                    }
                }
                else if (_m_eLastAngleDistSurveyMode == DistSurveyMode.MednSeparat2s)
                {
                    // Once the configured number of readings is averaged, each later tick asks the
                    // instrument to stop measuring. The counter keeps its value until GetSD resets
                    // it.
                    if (LastAngleDistSurveyModeTimes <= _distIntegrateTimes)
                    {
                        StopDistanceObserve();
                    }
                    else if (M_ProtocolTSDistance_OBJ.GetLastDistance())
                    {
                        _m_bDistDataUpdated = true;
                        _m_xDist = M_ProtocolTSDistance_OBJ.Msg;
                        SDAdjust(ref _m_xDist.DistValue);
                        // Adds the reading to the running sum and publishes the mean of all
                        // readings so far in this measurement.
                        _demo_distIntegrateSum += M_ProtocolTSDistance_OBJ.Msg.DistValue;
                        _distIntegrateTimes++;
                        _m_xDist.DistValue = _demo_distIntegrateSum / _distIntegrateTimes;
                        _m_xTSData.SlopeDist = _m_xDist.DistValue;
                    }
                }
                else if (_m_eLastAngleDistSurveyMode == DistSurveyMode.MeanSeparate)
                {
                    // MeanSeparate hides the distance on every tick. MediumSeparate is not handled
                    // here because GetSD waits for its result directly.
                    _m_xTSData.SlopeDist = -1d;
                }
            }

            // An invalid angle leaves the previous HR, V and CV in TSData untouched. The angle
            // event below is still raised.
            if (_m_xAngle.ObsType != TSObsdataType.Invalid)
            {
                _m_xTSData.HR = _m_xAngle.AngleValue.HorAngle;
                _m_xTSData.V = _m_xAngle.AngleValue.VertAngle;
                _m_xTSData.CV = _m_xAngle.AngleValue.ComputAngle;
            }

            // Level and angle events fire on every tick. The distance event fires only when a new
            // distance was stored.
            RaiseLevelData();
            RaiseAngleData();
            if (_m_bDistDataUpdated)
            {
                _m_bDistDataUpdated = false;
                RaiseDistData();
            }
        }//AngleObsTimerHandler(object state)


        /// <summary>
        /// Publishes the fixed (0, 0) tilt from GetLevelSlant to each subscriber.
        /// </summary>
        private void RaiseLevelData()
        {
            double x = 0d;
            double y = 0d;
            GetLevelSlant(out x, out y);
            // Handlers that throw ObjectDisposedException are collected here and unsubscribed
            // after the loop. Any other exception is swallowed, so one failing handler does not
            // stop the rest or escape into the timer thread.
            List<GetLevelDataHandler> expList = new List<GetLevelDataHandler>();
            if (GetLevelData != null)
            {
                // Iterates a snapshot of the invocation list, so the removals below do not affect
                // this loop.
                foreach (GetLevelDataHandler getLevelData in GetLevelData.GetInvocationList())
                {
                    try
                    {

                        getLevelData(x, y);
                    }
                    catch (ObjectDisposedException)
                    {
                        expList.Add(getLevelData);
                    }
                    catch (Exception)
                    {
                    }
                }
                if (expList.Count > 0)
                    foreach (GetLevelDataHandler d in expList)
                    {
                        GetLevelData -= d;
                    }
            }
        }
        /// <summary>
        /// Passes the current _m_xAngle to each subscriber. Handlers that throw
        /// ObjectDisposedException are removed, and other exceptions are ignored.
        /// </summary>
        private void RaiseAngleData()
        {
            List<GetAngleDataHandler> expList = new List<GetAngleDataHandler>();
            if (GetAngleData != null)
            {
                foreach (GetAngleDataHandler getAngleData in GetAngleData.GetInvocationList())
                {
                    try
                    {
                        getAngleData(_m_xAngle);
                    }
                    catch (ObjectDisposedException)
                    {
                        expList.Add(getAngleData);
                    }
                    catch (Exception)
                    {
                    }
                }
                if (expList.Count > 0)
                    foreach (GetAngleDataHandler d in expList)
                    {
                        GetAngleData -= d;
                    }
            }
        }
        /// <summary>
        /// Passes the current _m_xDist to each subscriber, with the same removal rule for
        /// ObjectDisposedException and the same swallowing of other exceptions as the other two
        /// raise methods.
        /// </summary>
        private void RaiseDistData()
        {
            List<GetDistDataHandler> expList = new List<GetDistDataHandler>();
            if (GetDistData != null)
            {
                foreach (GetDistDataHandler getDistData in GetDistData.GetInvocationList())
                {
                    try
                    {
                        getDistData(_m_xDist);
                    }
                    catch (ObjectDisposedException)
                    {
                        expList.Add(getDistData);
                    }
                    catch (Exception)
                    {
                    }
                }
                if (expList.Count > 0)
                {
                    foreach (GetDistDataHandler d in expList)
                    {
                        GetDistData -= d;
                    }
                }
            }
        }
        #endregion
    }
}
