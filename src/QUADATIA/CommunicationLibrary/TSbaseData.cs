/*
 * Holds observation results. A shared base carries a validity state that starts as Invalid, and
 * the subclasses hold either an angle pair or a distance that ValueString formats through
 * ToString.
 */
using BrabeRo.Data;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 观测数据状态：无效、有效、演示。
    /// </summary>
    public enum TSObsdataType
    {
        Invalid,
        Valid,
        Demo
    }

    public abstract class TSbaseData : IDataType
    {
        public TSObsdataType ObsType = TSObsdataType.Invalid;

        /// <summary>
        /// Reset is empty, so ObsType keeps its current state.
        /// </summary>
        public void Reset()
        {
        }
    }
    public class TSAngleData : TSbaseData
    {
        public HR_V AngleValue;

        public string ValueString()
        {
            return AngleValue.ToString();
        }
    }
    public class TSDistData : TSbaseData
    {
        public double DistValue;

        public string ValueString()
        {
            return DistValue.ToString();
        }
    }
}
