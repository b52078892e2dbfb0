namespace QUADATIAConfigTool
{
    partial class ProductListSel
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
            this.components = new System.ComponentModel.Container();
            this.customTreeView1 = new QUADATIA.UI.Controls.CustomTreeView();
            this.SuspendLayout();
            // 
            // customTreeView1
            // 
            this.customTreeView1.AutoExpandTagNode = false;
            this.customTreeView1.CheckByMouseSelect = false;
            this.customTreeView1.CloseIcon = null;
            this.customTreeView1.CloseNodeImageIndex = 1;
            this.customTreeView1.ConvertSelectedToCheckedNode = false;
            this.customTreeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.customTreeView1.DrawDotLine = false;
            this.customTreeView1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.customTreeView1.Location = new System.Drawing.Point(0, 0);
            this.customTreeView1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.customTreeView1.Name = "customTreeView1";
            this.customTreeView1.OpenIcon = null;
            this.customTreeView1.OpenNodeImageIndex = 0;
            this.customTreeView1.Size = new System.Drawing.Size(120, 150);
            this.customTreeView1.TabIndex = 0;
            this.customTreeView1.TabStop = false;
            // 
            // ProductListSel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.customTreeView1);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Name = "ProductListSel";
            this.Size = new System.Drawing.Size(120, 150);
            this.ResumeLayout(false);

        }

        #endregion

        private QUADATIA.UI.Controls.CustomTreeView customTreeView1;
    }
}
