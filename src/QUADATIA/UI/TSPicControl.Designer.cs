namespace QUADATIA.UI
{
    partial class TSPicControl
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.pb_disp = new System.Windows.Forms.PictureBox();
            this.TimerTst = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            // 
            // pb_disp
            // 
            this.pb_disp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pb_disp.Location = new System.Drawing.Point(0, 0);
            this.pb_disp.Name = "pb_disp";
            this.pb_disp.Size = new System.Drawing.Size(200, 100);
            // 
            // TimerTst
            // 
            this.TimerTst.Tick += new System.EventHandler(this.TimerTst_Tick);
            // 
            // TSPicControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pb_disp);
            this.Name = "TSPicControl";
            this.Size = new System.Drawing.Size(200, 100);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox pb_disp;
        private System.Windows.Forms.Timer TimerTst;
    }
}
