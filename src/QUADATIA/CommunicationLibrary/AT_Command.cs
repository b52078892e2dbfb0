namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 指令选项
    /// </summary>
   
    public class AT_Command
    {
        /// <summary>
        /// 星站信号强度
        /// </summary>
        public int SNR_rssi;
         /// <summary>
        /// 星站信号传输误码率
        /// </summary>
        public int SNR_ber;
     

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public AT_Command()
        {
            
        }
        #endregion 
    }
}
