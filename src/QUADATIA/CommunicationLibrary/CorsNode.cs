using System;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// Vari节点
    /// </summary>
   
    public class CorsNode
    {
        /// <summary>
        /// 设置名称
        /// </summary>
        public String Name;
        /// <summary>
        /// 设置类型
        /// </summary>
        public String RefTypeString;
         /// <summary>
        /// 设置可用值
        /// </summary>
        public String Description;

        #region 
        /// <summary>
        /// 初始化
        /// </summary>
        public CorsNode()
        {
            // All three fields start as empty strings, not null, so a new node can be read without
            // null checks. They are public fields, though, so callers can still set them to null
            // later.
            Name = String.Empty;
            RefTypeString = String.Empty;
            Description = String.Empty;
        }
        #endregion 
    }
}
