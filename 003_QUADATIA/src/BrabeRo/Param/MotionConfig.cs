using QUADATIA.Data;

namespace BrabeRo.Param
{
    /// <summary>
    /// 补偿器模式
    /// </summary>
    public enum CompensationMode { Closed, Single_Axle, Dual_Axle }
    /// <summary>
    /// 竖盘测量方式
    /// </summary>
    public enum VertAngleMode { Vertical, Zenith, Upright, Gradient }
    /// <summary>
    /// 测距模式
    /// </summary>
    public enum DistSurveyMode { None, PR_ONCE, PR_TIMES, PR_CONTINUE, PR_TRACKING }
    /// <summary>
    /// 测距类型
    /// </summary>
    public enum TargetType { None, Prism, Reflector }
    /// <summary>
    /// 激光指向状态
    /// </summary>
    public enum LaserAlignment { Close, Open }
}
