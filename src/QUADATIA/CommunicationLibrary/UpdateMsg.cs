namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 更新信息
    /// </summary>
    public class UpdateMsg
    {
        /// <summary>
        /// 智能手簿更新信息
        /// </summary>
	    public string QUADATIAMsg;

        /// <summary>
        /// RTK更新信息
        /// </summary>
	    public string GPSMsg;

        /// <summary>
        /// 模块更新信息
        /// </summary>
        public string ADMsg;

        /// <summary>
        /// 构造函数
        /// </summary>
	    public UpdateMsg()
		{
		    // Empty strings instead of null let callers compare or concatenate the messages
		    // without null checks.
		    QUADATIAMsg = string.Empty;
		    GPSMsg = string.Empty;
            ADMsg = string.Empty;
		}
	}
}
