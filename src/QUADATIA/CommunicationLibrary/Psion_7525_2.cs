using System.Windows.Forms;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// Hpc對象類型定義為 Psion_7525_2
    /// </summary>
    public class Psion_7525_2 : TypedHpcType
    {
        #region 構造函數
        /// <summary>
        /// 構造函數
        /// </summary>
        public Psion_7525_2()
        {
            // Empties the connection type list at creation, so this model begins with no
            // connection types; any entries the base type supplies are removed here.
            this.__connectTypes.Clear();
        }

        /// <summary>
        /// 解構函數
        /// </summary>
        ~Psion_7525_2()
        {

        }
        #endregion

        #region private/protected field
        //description: type
        //label: HPC類型
        //designable:hpc
        //default: HPC_Psion7525
        protected override System.Drawing.Image type { get { return QUADATIA.CommunicationLibrary.Properties.Resources.HPC_Psion7525; } }
        /// <summary>
        /// HPC英語類型 (代號) ，如：HPC_Q5。
        /// </summary>
        protected override string txtType { get { return QUADATIA.CommunicationLibrary.Properties.Resources.Txt_HPC_Psion7525_2; } }
        #endregion

        #region interface
        /// <summary>
        /// 所使用的內置GPS芯片是否支持BDS
        /// </summary>
        public override bool SupportBDS
        {
            // Always true, so this model is reported as able to use BeiDou signals.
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
