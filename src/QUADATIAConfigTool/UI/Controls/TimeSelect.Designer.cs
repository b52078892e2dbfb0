namespace QUADATIAConfigTool.UI.Controls
{
    partial class TimeSelect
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
            this.dtp_time = new System.Windows.Forms.DateTimePicker();
            this.lb_1 = new System.Windows.Forms.Label();
            this.dtp_time_end = new System.Windows.Forms.DateTimePicker();
            this.lb_centen = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // dtp_time
            // 
            this.dtp_time.CustomFormat = "HH:mm";
            this.dtp_time.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtp_time.Location = new System.Drawing.Point(10, 28);
            this.dtp_time.Name = "dtp_time";
            this.dtp_time.ShowUpDown = true;
            this.dtp_time.Size = new System.Drawing.Size(200, 33);
            this.dtp_time.TabIndex = 0;
            // 
            // lb_1
            // 
            this.lb_1.AutoSize = true;
            this.lb_1.Location = new System.Drawing.Point(3, 0);
            this.lb_1.Name = "lb_1";
            this.lb_1.Size = new System.Drawing.Size(68, 25);
            this.lb_1.TabIndex = 2;
            this.lb_1.Text = "开始：";
            // 
            // dtp_time_end
            // 
            this.dtp_time_end.CustomFormat = "HH:mm";
            this.dtp_time_end.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dtp_time_end.Location = new System.Drawing.Point(10, 125);
            this.dtp_time_end.Name = "dtp_time_end";
            this.dtp_time_end.ShowUpDown = true;
            this.dtp_time_end.Size = new System.Drawing.Size(200, 33);
            this.dtp_time_end.TabIndex = 3;
            // 
            // lb_centen
            // 
            this.lb_centen.AutoSize = true;
            this.lb_centen.Location = new System.Drawing.Point(3, 97);
            this.lb_centen.Name = "lb_centen";
            this.lb_centen.Size = new System.Drawing.Size(68, 25);
            this.lb_centen.TabIndex = 4;
            this.lb_centen.Text = "结束：";
            // 
            // TimeSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lb_centen);
            this.Controls.Add(this.dtp_time_end);
            this.Controls.Add(this.lb_1);
            this.Controls.Add(this.dtp_time);
            this.Font = new System.Drawing.Font("微软雅黑", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "TimeSelect";
            this.Size = new System.Drawing.Size(220, 170);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.DateTimePicker dtp_time;
        private System.Windows.Forms.Label lb_1;
        private System.Windows.Forms.DateTimePicker dtp_time_end;
        private System.Windows.Forms.Label lb_centen;
    }
}
