/*
 * Meets the IDataType contract with a check that always passes and an empty reset.
 */
namespace QUADATIA.CommunicationLibrary
{
    public class GprsData : IDataType
    {
        #region IDataType 成员

        public bool RealTimeCheck()
        {
            return true;
        }

        public void Reset()
        {
        }

        #endregion
    }
}
