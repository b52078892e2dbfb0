using QUADATIA.Data;

namespace BrabeRo.Param
{
    /// <summary>
    /// 补偿器模式
    /// </summary>
    public enum CompensationMode { Closed, Single_Axle, Dual_Axle, Single = Single_Axle, Double = Dual_Axle }
    /// <summary>
    /// 竖盘测量方式
    /// </summary>
    public enum VertAngleMode { Vertical, Zenith, Upright, Gradient, Nadir, Horizontal }
    /// <summary>
    /// 测距模式
    /// </summary>
    public enum DistSurveyMode
    {
        None, PR_ONCE, PR_TIMES, PR_CONTINUE, PR_TRACKING,
        // 全站仪驱动的测距方式
        MediumSeparate, FastSeparate, MednSeparat2s, MednSeparat3s, MeanSeparate,
        // 测距仪的观测方式
        RPTracking, Thicken, Average, FastTicken
    }
    /// <summary>
    /// 测距类型
    /// </summary>
    public enum TargetType { None, Prism, Reflector }
    /// <summary>
    /// 激光指向状态
    /// </summary>
    public enum LaserAlignment { Close, Open }
}
