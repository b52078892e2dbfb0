using System.Windows.Forms;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// Hpc對象類型定義為Q6H
    /// </summary>
    public class Q6H : TypedHpcType
    {
        #region 構造函數
        /// <summary>
        /// 構造函數
        /// </summary>
        public Q6H()
        {
            // Empties the connection type list at creation, so this model offers no connection
            // types unless something adds them afterwards.
            this.__connectTypes.Clear();
        }

        /// <summary>
        /// 解構函數
        /// </summary>
        ~Q6H()
        {

        }
        #endregion

        #region private/protected field
        //description: type
        //label: HPC類型
        //designable:hpc
        //default: HPC_Q5
        protected override System.Drawing.Image type { get { return QUADATIA.CommunicationLibrary.Properties.Resources.HPC_Q5; } }
        /// <summary>
        /// HPC英語類型 (代號) ，如：HPC_Q5。
        /// </summary>
        protected override string txtType { get { return QUADATIA.CommunicationLibrary.Properties.Resources.Txt_HPC_Q5; } }
        #endregion

        #region interface
        /// <summary>
        /// 所使用的內置GPS芯片是否支持BDS
        /// </summary>
        public override bool SupportBDS
        {
            // Always true, so this model is reported as supporting BeiDou for every configuration.
            get { return true; }
        }
        /// <summary>
        /// 是否支持和包子BTBOX通訊
        /// </summary>
        public override bool IsSupportBTBox
        {
            // Always false, so this model is never offered communication through the Bluetooth
            // relay box.
            get { return false; }
        }

        /// <summary>
        /// 釋放
        /// </summary>
        protected override void DoDispose()
        {
        }
        #endregion
    }
}
